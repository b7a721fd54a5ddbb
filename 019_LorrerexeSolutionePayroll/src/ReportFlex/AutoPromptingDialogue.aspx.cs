/*
 * Builds an auto-prompt payroll report page with FlexCel. Every request reads the user and period
 * from session and queries the prompt data into the shared DbConn.dbDataSet. Unless the chosen
 * template is the child-care one, the adapter then writes an Excel file at the template path. On
 * first load the template is filled with that dataset and header values and shown in the HTML
 * viewer; the export buttons rebuild the same report and stream it as PDF or XLS. GetSubTableCount
 * sets the child-care title and count, which later decide the template, the sheets shown and
 * exported, and extra report values.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class AutoPromptingDialogue : EPayrollBasePage
    {
        private AutoPromptAdapter adpAutoPrompt = new AutoPromptAdapter();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        protected string sUserId = string.Empty;
        protected string sPeriod = string.Empty;
        private EMSGlobal EMS = new EMSGlobal();
        /// <summary>
        /// Filled by GetSubTableCount from the REPDESC of the ECHILDDATE row; sent to the template
        /// only when ChildCareCount is above zero.
        /// </summary>
        private string ChildCareTitle = string.Empty;
        /// <summary>
        /// Row count of the ECHILDDATE table; any value above zero switches viewing and PDF export
        /// from the active sheet to all visible sheets.
        /// </summary>
        private int ChildCareCount = 0;
        /// <summary>
        /// ExportReport handles PDF in its own branch and sends every other value, Excel included,
        /// to the XLS branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Runs on every request, button postbacks included, so the dataset is reloaded before an
        /// export handler runs; the EPayrollToken and LoginToken session entries must exist or the
        /// casts throw.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            {
                Session["UserId"] = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                this.sUserId = Session["UserId"].ToString();
                this.sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();

                base.OpenDB();

                AutoPromptProfileItem item = new AutoPromptProfileItem();
                item.UserId = this.sUserId;
                item.Period = this.sPeriod;
                item.UQUERY = EMS.EmsGlobalQuery();
                item.XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                item.SelectParam = Request.QueryString["param"];

                int numRows = 0;
                // GetGenerateFilename reads TempTable1 from DbConn.dbDataSet just below, so this
                // query must run before it.
                bool getTable = adpAutoPrompt.OpenDataTablebyDateField_Thet(ref base.DbConn, false, item, ref numRows, null) != null;
                // The template choice controls the write step: the child-care template skips it,
                // and any other template is written by the Singapore or non-Singapore adapter
                // method.
                string getFilename = Server.MapPath(GetGenerateFilename());
                if (!getFilename.Contains("_ChildCare"))
                {
                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        adpAutoPrompt.WriteToExcel_Thet(item, ref this.DbConn, getFilename);
                    }
                    else
                    {
                        adpAutoPrompt.WriteToExcel_NonChildCare(item, ref this.DbConn, getFilename);
                    }
                }

                // The loaded DataSet stays in memory after the connection closes, and CreateReport
                // reads it from there; GetCompanyName opens its own connection.
                base.CloseDB();

                // The viewer is set up only on first load; on button postbacks ExportReport builds
                // its own copy of the report.
                if (!this.Page.IsPostBack)
                {
                    ExcelFile reportTmp = CreateReport();
                    if (reportTmp != null)
                    {
                        this.FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                        // Child-care data makes the report span several sheets, so every visible
                        // sheet is rendered, separated by line breaks.
                        if (ChildCareCount > 0)
                        {
                            this.FlexCelAspViewer1.SheetExport = FlexCel.AspNet.THtmlSheetExport.AllVisibleSheets;
                            this.FlexCelAspViewer1.SheetSeparator = "<br>";
                        }
                        else
                        {
                            this.FlexCelAspViewer1.SheetExport = FlexCel.AspNet.THtmlSheetExport.ActiveSheet;
                        }
                        this.FlexCelAspViewer1.HtmlExport.Workbook = reportTmp;
                    }
                }
            }
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Loads CompanyTable through the adapter and returns the trimmed COMPANY value of its
        /// first row, or an empty string when the adapter reports no data.
        /// </summary>
        protected string GetCompanyName()
        {
            this.OpenDB();

            string companyName = string.Empty;
            bool isFetchComp = adpCompanyname.OpenTableCompanyProfile(ref this.DbConn, false, "CompanyTable");

            if (!isFetchComp)
            {
                return "";
            }
            DataRow row = this.DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            companyName = row["COMPANY"].ToString().Trim();
            this.CloseDB();
            return companyName;
        }

        /// <summary>
        /// Picks the relative template path. For Singapore, with 5 standard rows and 0 child-care
        /// rows the result is Standard; 0 and 3 gives ChildCare; 5 and 3 gives Standard; 0 and 0
        /// gives Standard. Every other country gets NonChildCare. Each call also runs
        /// GetSubTableCount, which updates the child-care fields.
        /// </summary>
        private string GetGenerateFilename()
        {
            string filename = string.Empty;

            DataTable dtTemp = new DataTable();

            dtTemp = GetSubTableCount(DbConn.dbDataSet.Tables["TempTable1"]);

            if (EPayrollSession.Country == "SINGAPORE")
            {
                // Rows whose DTTABLE is ECHILDDATE count as child-care, and every other table
                // counts as standard.
                int cntSTD = dtTemp.Compute("Sum(RowCount)", @"DTTABLE<>'ECHILDDATE'").ToInt();
                int cntCC = dtTemp.Compute("Sum(RowCount)", @"DTTABLE='ECHILDDATE'").ToInt();

                if ((cntSTD > 0) && (cntCC == 0) || (cntSTD == 0 && cntCC == 0))
                    filename = "../Upload/ReportFlex/AutoPromptReport_Standard.xls";
                else if ((cntCC > 0) && (cntSTD == 0))
                    filename = "../Upload/ReportFlex/AutoPromptReport_ChildCare.xls";
                else
                    filename = "../Upload/ReportFlex/AutoPromptReport_Standard.xls";
            }
            else
            {
                filename = "../Upload/ReportFlex/AutoPromptReport_NonChildCare.xls";
            }

            return filename;
        }

        /// <summary>
        /// Builds one row per TempTable1 row, holding the table name (FIELDNAME with underscores
        /// removed) and that table's row count in the dataset. A table that is not in the dataset
        /// counts as 0, and duplicate FIELDNAMEs give duplicate rows, which the Sum in
        /// GetGenerateFilename adds together.
        /// </summary>
        private DataTable GetSubTableCount(DataTable dtTemp)
        {
            DataTable rtnDT = new DataTable();
            rtnDT.Columns.Add("DTTABLE", typeof(string));   // Field Name
            rtnDT.Columns.Add("RowCount", typeof(int)); // Count Row

            int iRowCnt = 0;
            DataRow rNew;

            foreach (DataRow r in dtTemp.Rows)
            {
                rNew = rtnDT.NewRow();
                // HIREDDATE data sits in a table keyed by report code: FIELDNAME "HIRED_DATE" with
                // REPCODE "01 " looks up "HIREDDATE01", but DTTABLE still records just
                // "HIREDDATE".
                if (r["FIELDNAME"].ToString().Replace("_", "") == "HIREDDATE")
                {
                    if (DbConn.dbDataSet.Tables.Contains(r["FIELDNAME"].ToString().Replace("_", "") + r["REPCODE"].ToString().Trim()))
                        iRowCnt = DbConn.dbDataSet.Tables[r["FIELDNAME"].ToString().Replace("_", "") + r["REPCODE"].ToString().Trim()].Rows.Count;
                    else
                        iRowCnt = 0;
                }
                else
                {
                    if (DbConn.dbDataSet.Tables.Contains(r["FIELDNAME"].ToString().Replace("_", "")))
                    {
                        iRowCnt = DbConn.dbDataSet.Tables[r["FIELDNAME"].ToString().Replace("_", "")].Rows.Count;

                        // The child-care fields are set only when the ECHILDDATE table exists;
                        // otherwise they keep their empty and zero initial values.
                        if (r["FIELDNAME"].ToString().Replace("_", "") == "ECHILDDATE")
                        {
                            ChildCareTitle = r["REPDESC"].ToStringTrim();
                            ChildCareCount = iRowCnt;
                        }
                    }
                    else
                        iRowCnt = 0;
                }

                rNew["DTTABLE"] = r["FIELDNAME"].ToString().Replace("_", "");
                rNew["RowCount"] = iRowCnt;

                rtnDT.Rows.Add(rNew);
            }

            return rtnDT;
        }


        /// <summary>
        /// Opens the chosen template and runs FlexCel over the whole dataset, so template ranges
        /// bind to tables by name, then sets the header values. It returns null after showing a
        /// message when the path is empty, the dataset is null or an exception occurs.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile report = new XlsFile(true);
                //tao path cho bao cao
                string filename = GetGenerateFilename();
                if (!string.IsNullOrEmpty(filename))
                {
                    report.Open(MapPath(filename));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsData = new DataSet();
                        dsData = LoadData();
                        if (dsData != null)
                        {
                            fr.AddTable(dsData);
                            // Both child-care values are set only when there are child-care rows,
                            // matching the multi-sheet layout used for that case.
                            if (ChildCareCount > 0)
                            {
                                fr.SetValue("ChildCareTitle", ChildCareTitle);
                                fr.SetValue("ChildCareCount", ChildCareCount);
                            }
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Period", LoginSession.Period.ToStringTrim());
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            // An empty or blank query code is shown as "ALL".
                            fr.SetValue("QuerySelection", (!string.IsNullOrEmpty(EPayrollSession.QueryCode.ToStringTrim()) ? EPayrollSession.QueryCode.ToStringTrim() : "ALL"));
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", this.sUserId);
                            fr.Run(report);
                            return report;
                        }
                        return null;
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
                // Out-of-memory failures are spotted by searching the exception message text; the
                // user is then asked to narrow the date range instead of seeing the raw error.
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

        /// <summary>
        /// Returns the shared dataset itself, so the report sees every table loaded in this
        /// request, TempTable1 included.
        /// </summary>
        public DataSet LoadData()
        {
            return DbConn.dbDataSet;
        }

        //tao ra file bao cao
        public void ExportReport(ReportFormat reportFormat)
        {
            // Rebuilds the report from the data Page_Load reloaded on this postback; nothing is
            // sent when the build returns null.
            ExcelFile reportExtention = CreateReport();
            if (reportExtention != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string filename = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Pages are A4 landscape, and standard PDF fonts are replaced
                                // through FontMapping.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                            
                                pdf.Workbook = reportExtention;
                                pdf.BeginExport(ms);
                                // With child-care rows every visible sheet goes into one PDF;
                                // otherwise only the active sheet is exported.
                                if (ChildCareCount > 0)
                                    pdf.ExportAllVisibleSheets(false, "REPORT");
                                else
                                    pdf.ExportSheet();
                                pdf.EndExport();

                                // The stream is rewound after writing, before its bytes are copied
                                // into the response.
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", @"attachment; filename=AutoPromptReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops the page here, so the download is the whole
                                // response.
                                Response.End();
                            }
                            break;
                        default:
                            // Rows are autofitted across the workbook before saving; the factor 1
                            // is parsed with the invariant culture.
                            reportExtention.AutofitRowsOnWorkbook(true, true, float.Parse("1", System.Globalization.CultureInfo.InvariantCulture));
                            reportExtention.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", @"attachment; filename=AutoPromptReport.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Goes back to the auto-prompt index page without rebuilding the report.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("AutoPromptingIndex.aspx");
        }
    }
}
