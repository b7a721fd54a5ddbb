/*
 * Builds the CPF return report for the logged-in period from FlexCel templates, previews it in the
 * page and exports it as Excel or PDF. Page_Load reads the period, user, CPF reference,
 * late-interest figures and FWL flag from session. On the first request it fills either the blank
 * template, when the wage-hide flag is "Y", or the full template. It then loads the error log and,
 * when that log has rows, stores it in Session["dtErrorLog"] and opens CPFReturn_ErrorLog.aspx as
 * a popup. Both builders call LoadData, which counts active, resigned and new-hire rows in the
 * shared DbConn data set; those counts decide whether the full report counts as empty. The export
 * buttons run GenerateEmpStatus and then ExportReport on a freshly opened connection.
 */
using System;
using System.Data;
using System.Linq;
using S = System.Web.SessionState;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Text;

using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Solution.Shared;

using AjaxControlToolkit;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.AspNet;
using ObjectLayer;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class CPFReturn_Flexcel : EPayrollBasePage
    {
        private GlobalSetting_TORMENEX adtGlobTormenex = new GlobalSetting_TORMENEX();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        private CPFReturnReportAdapter adtCpfReturnRpt = new CPFReturnReportAdapter();

        protected string sUserId = string.Empty;
        protected string sCpfReference = string.Empty;
        protected string sPeriod = string.Empty;
        protected string sMonthLong = string.Empty;
        protected string sCpfLate = string.Empty;
        protected string sFwlLate = string.Empty;
        /// <summary>
        /// GetTotalSDF truncates dTotalSDF into dTotalSDF_WholeNum, and CreateReport passes both to
        /// the template.
        /// </summary>
        protected double dTotalSDF = 0.0;
        protected double dTotalSDF_WholeNum = 0.0;
        protected int iEmpCount = 0;
        protected int iFWLEmpCount = 0;
        protected double dTotalFWL = 0.0;
        protected bool bIsFWL = false;
        private string sYear = string.Empty;
        protected int zeroContrubutionCount = 0;
        /// <summary>
        /// LoadData sets these row counts. Their sum is the report's CPF employee count, and a sum
        /// of zero after CreateReport is the no-data case in Page_Load.
        /// </summary>
        private int AC = 0, RE = 0, NH = 0;
        string sIsHideWage = "";

        /// <summary>
        /// The value passed to ExportReport selects its Excel or PDF branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // These are read on every request, postbacks included, so the export handlers work
            // with the same user, period and reference as the preview.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            sIsHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            int monNum = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month.ToInt();
            sMonthLong = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.GetMonthName(monNum);
            sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            // Session["CPF_CLPI"], ["FWL_LPI"], ["sCpfReference"], ["sPeriod"] and ["IsFWL"] must
            // already be set. ToString on a missing entry throws NullReferenceException, and so
            // does unboxing a missing IsFWL to bool.
            sCpfLate = Session["CPF_CLPI"].ToString();
            sFwlLate = Session["FWL_LPI"].ToString();
            sCpfReference = Session["sCpfReference"].ToString();
            sPeriod = Session["sPeriod"].ToString();
            bIsFWL = (bool)Session["IsFWL"];

            if (!Page.IsPostBack)
            {
                OpenDB();
                
                // The comparison is exact, so any other value, including null or "y", builds the
                // full report.
                if (sIsHideWage == "Y")
                {
                    
                    ExcelFile xls = CreateEmptyReport();
                    
                    if (xls != null)
                    {
                        xls.ActiveSheet = 1;
                        // The viewer is given a physical folder for its images, mapped from the
                        // site root plus the solution name.
                        this.FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                        this.FlexCelAspViewer1.HtmlExport.Workbook = xls;
                    }

                }
                else {
                    
                    ExcelFile xls = CreateReport();
                    
                    // AC, RE and NH are set only inside LoadData, so a CreateReport that fails
                    // before reaching it leaves them at 0, and a template error also ends here
                    // with the no-data message. Returning here also skips setting up the viewer
                    // and looking up the error log.
                    if (AC + RE + NH == 0) {
                        MsgBox.MsgPrompt(this.Page, "No CPF Return data for period " + sMonthLong.ToUpper());
                        btnExportExcel.Visible = false;
                        btnExportPDF.Visible = false;
                        return;
                    }

                    if (xls != null)
                    {
                        xls.ActiveSheet = 1;
                        this.FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                        this.FlexCelAspViewer1.HtmlExport.Workbook = xls;
                    }
                }

                // The error log is fetched by CPF reference and period after the report has been
                // built.
                bool ret = adtCpfReturnRpt.GetErrorLog(ref DbConn, false, sCpfReference, sPeriod);
                if (!ret)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                }
                CloseDB();

                // The popup opens only when the table exists and has at least one row. The table
                // object itself goes into session, and CPFReturn_ErrorLog adds a copy of it to its
                // own data set.
                if (DbConn.dbDataSet.Tables["dtErrorLog"] != null && DbConn.dbDataSet.Tables["dtErrorLog"].Rows.Count > 0)
                {
                    Session["dtErrorLog"] = DbConn.dbDataSet.Tables["dtErrorLog"];
                    string sUrl = "CPFReturn_ErrorLog.aspx?";
                    ShowDialogPopup(this.Page, sUrl, true, true, true, true, true, 800, 400);
                }
            }
        }

        private ExcelFile CreateEmptyReport()
        {
            try
            {
                XlsFile Template = new XlsFile(true);

                // The blank template is used for the wage-hidden case, and only the heading values
                // are set on it.
                string fileNameFullPath = "Template/CPFReturnReport_Template_Blank.xls";

                if (!string.IsNullOrEmpty(fileNameFullPath))
                {
                    Template.Open(this.MapPath(fileNameFullPath));

                    using (FlexCelReport Report = new FlexCelReport())
                    {
                        System.Data.DataSet ds = new System.Data.DataSet();
                        ds = LoadData();
                        GetTotalSDF();

                        // GetTotalFWL is called only when the FWL flag is false.
                        if (!bIsFWL)
                        {
                            GetTotalFWL();
                        }

                        if (ds != null)
                        {
                            Report.AddTable(ds);
                            Report.SetValue("CompanyName", GetCompanyName());
                            Report.SetValue("Date", System.DateTime.Now.ToShortDateString());
                            // The time is formatted with the server's current culture.
                            Report.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            Report.SetValue("UserId", sUserId);
                            Report.SetValue("Years", sYear);
                            Report.SetValue("MonthName", sMonthLong.ToUpper());

                            Report.Run(Template);

                            return Template;
                        }
                        else {
                            return null;
                        }
                        
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile Template = new XlsFile(true);

                // The full template gets the heading values plus every total and count below.
                string fileNameFullPath = "Template/CPFReturnReport_Template.xls";

                if (!string.IsNullOrEmpty(fileNameFullPath))
                {
                    Template.Open(this.MapPath(fileNameFullPath));
                    using (FlexCelReport Report = new FlexCelReport())
                    {
                        System.Data.DataSet ds = new System.Data.DataSet();
                        ds = LoadData();

                        GetTotalSDF();
                        
                        if (!bIsFWL)
                        {
                            GetTotalFWL();
                        }

                        if (ds != null)
                        {
                            //bind data to FlexCel Report
                            Report.AddTable(ds);

                            //set data
                            Report.SetValue("CompanyName", GetCompanyName());
                            Report.SetValue("Date", System.DateTime.Now.ToShortDateString());
                            Report.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            Report.SetValue("UserId", sUserId);
                            Report.SetValue("Years", sYear);
                            Report.SetValue("MonthName", sMonthLong.ToUpper());
                            // Each total is the row count of the named table, so all seven tables
                            // must exist in the data set. A missing table makes Rows throw
                            // NullReferenceException, which the catch below shows before it
                            // returns null.
                            Report.SetValue("TotalCDAC", ds.Tables["dtCDAC"].Rows.Count.ToString());
                            Report.SetValue("TotalEUCF", ds.Tables["dtEUCF"].Rows.Count.ToString());
                            Report.SetValue("TotalMOSQ", ds.Tables["dtMOSQ"].Rows.Count.ToString());
                            Report.SetValue("TotalSINDA", ds.Tables["dtSINDA"].Rows.Count.ToString());
                            Report.SetValue("TotalCOMC", ds.Tables["dtCOMC"].Rows.Count.ToString());
                            Report.SetValue("TotalOPTOUT", ds.Tables["dtOPTOUT"].Rows.Count.ToString());
                            Report.SetValue("TotalUNI", ds.Tables["dtUNI"].Rows.Count.ToString());
                            // For example, 10 active, 2 resigned and 3 new-hire rows give 15.
                            Report.SetValue("TotalCPFCount", (AC + RE + NH).ToString());
                            Report.SetValue("TotalZeroContribute", (zeroContrubutionCount).ToString());
                            // The late-interest values are strings from session, converted with
                            // ToInt before they are placed in the template.
                            Report.SetValue("CPFLateInterest", sCpfLate.ToInt() );
                            Report.SetValue("FWLLateInterest", sFwlLate.ToInt() );
                            Report.SetValue("TotalSDF", dTotalSDF);
                            Report.SetValue("TotalSDF_WholeNum", dTotalSDF_WholeNum);
                            Report.SetValue("SDF_EmpCount", iEmpCount);
                            Report.SetValue("TotalFWL", dTotalFWL);
                            Report.SetValue("FWL_EMPCount", iFWLEmpCount);
                            // Reference "REF01" and company "NAME" give "REF01 (NAME)"; this is a
                            // second GetCompanyName call through the adapter.
                            Report.SetValue("EmpRef_ComCode", sCpfReference + " (" + GetCompanyName() + ")");

                            Report.Run(Template);

                            return Template;
                        }
                        else {
                            return null;
                        }

                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }

            }
            catch (Exception ex)
            {
                // As with the blank template, the failure is classified by message text, and null
                // is returned so Page_Load and ExportReport skip the workbook.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        private DataSet LoadData()
        {
            bool ret = false;

            if (!ret)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            if (!ret)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }

            // Rows.Count on a missing table throws NullReferenceException, so the three employee
            // tables must already be on the connection. On export, GenerateEmpStatus runs first on
            // the same DbConn.
            AC = DbConn.dbDataSet.Tables["dtACTIVE_EMP"].Rows.Count;
            RE = DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows.Count;
            NH = DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"].Rows.Count;

            DataView AC_dv = new DataView(DbConn.dbDataSet.Tables["dtACTIVE_EMP"]);
            DataView RE_dv = new DataView(DbConn.dbDataSet.Tables["dtRESIGNED_EMP"]);
            DataView NH_dv = new DataView(DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"]);
            
            //count zero contribution
            AC_dv.RowFilter = "TOTAL_CONTRIBUTION = 0";             
            zeroContrubutionCount = AC_dv.Count;             

            RE_dv.RowFilter = "TOTAL_CONTRIBUTION = 0";
            zeroContrubutionCount += RE_dv.Count;

            NH_dv.RowFilter = "TOTAL_CONTRIBUTION = 0";
            zeroContrubutionCount += NH_dv.Count;


            return DbConn.dbDataSet;
        }

        protected void GetTotalSDF()
        {
            // Math.Truncate drops the fraction toward zero: 1234.56 gives 1234 and -5.7 gives -5.
            dTotalSDF_WholeNum = Math.Truncate(dTotalSDF);
        }

        protected void GetTotalFWL()
        {
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            OpenDB();
            try
            {
                // Employee status is generated on the connection that was just opened, before
                // ExportReport rebuilds the workbook from it.
                GenerateEmpStatus();
                ExportReport(ReportFormat.Excel);
            }
            finally
            {
                CloseDB();
            }
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            OpenDB();
            try
            {
                GenerateEmpStatus();
                ExportReport(ReportFormat.PDF);
            }
            finally
            {
                CloseDB();
            }
        }

        private void GenerateEmpStatus()
        {
            // Page_Load reassigns sCpfReference from session on every request, so the ViewState
            // fallback applies only when that session value is empty. A missing "cpfref" entry
            // throws NullReferenceException.
            if (String.IsNullOrEmpty(sCpfReference))
            sCpfReference = this.ViewState["cpfref"].ToString().Trim();
            bool ret = adtCpfReturnRpt.GenerateEmployeeStatus(ref DbConn, sPeriod, sCpfReference, "CPF");
            if (!ret)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
        }

        /// <summary>
        /// Rebuilds the full report and streams it as a download. Response.End ends the request, so
        /// the calling handler runs CloseDB in a finally block.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            // Exports always use the full template, even when the wage-hide flag is "Y".
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        //Exporting to Excel
                        case ReportFormat.Excel:
                            {
                                // An adjustment of 1 keeps the fitted row heights unscaled.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(stream);
                                stream.Position = 0;

                                Response.Clear();
                                Response.ContentType = "application/ms-excel";
                                Response.AddHeader("Content-Disposition", "attachment; filename=CPFReturn.xls");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                                break;
                            }

                        //Exporting to PDF
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.FontMapping = TFontMapping.ReplaceStandardFonts; //You can increase performance by disabling this feature. 

                                    // FlexCel numbers sheets from 1, so the first sheet is
                                    // exported.
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;

                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    stream.Position = 0;

                                    Response.Clear();
                                    Response.ContentType = "application/pdf";
                                    Response.AddHeader("Content-Disposition", "attachment; filename=CPFReturn.pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.BinaryWrite(stream.ToArray());
                                    Response.Flush();
                                    Response.End();
                                }

                                break;
                            }
                    }
                }

            }
        }

        /// <summary>
        /// Rows[0] assumes at least one company row; if the adapter call fails, an empty name is
        /// returned and the report still runs.
        /// </summary>
        protected string GetCompanyName()
        {
            string sCompanyName = string.Empty;

            // Company Name            
            bool ret = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!ret)
            {
                return "";
            }
            else
            {
                DataRow drCompanyRow = (DbConn.dbDataSet.Tables["CompanyTable"]).Rows[0];
                sCompanyName = drCompanyRow["COMPANY"].ToString().Trim();
                return sCompanyName;
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Redirect ends the current request and returns to CPFReturnReport.aspx without
            // rebuilding anything here.
            Response.Redirect("CPFReturnReport.aspx");
        }
    }
}
