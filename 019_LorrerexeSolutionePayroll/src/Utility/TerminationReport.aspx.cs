/*
 * Builds the termination report from an Excel template with FlexCel, as an on-page HTML preview
 * and as Excel or PDF downloads. Page_Load reads the user, the login period and the sort options
 * from the query string. On first load it builds the workbook through CreateReport and gives sheet
 * 1 to the viewer. CreateReport fills the template from LoadData and GetCompanyName; LoadData
 * queries staff for the period and adds per-department counts and a grand total. The export
 * buttons rebuild the same workbook and stream it to the browser.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.WebUtil.Crystal;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;

using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class TerminationReport : EPayrollBasePage
    {
        GlobalSetting_TORMENEX adtGlobTormenex = new GlobalSetting_TORMENEX();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        protected string sUserId = string.Empty;
        protected string sPeriod = String.Empty;
        protected string sSortBy = String.Empty;
        /// <summary>
        /// Sort field and direction from the query string, passed unchanged to the staff query.
        /// </summary>
        protected string sorting = String.Empty;
        /// <summary>
        /// Running total of department counts; LoadData adds to it, and each request builds the
        /// report at most once.
        /// </summary>
        int iTcount = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Needs an e-payroll token in session; the upper-cased id is later set as the report's
            // UserId value.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            if (Session["LoginToken"] != null)
            {
                sPeriod = ((LoginToken)Session["LoginToken"]).Period;
            }

            // sorting is read only when sortby is present; the print button on the terminate page
            // always sends both.
            if (Request.QueryString["sortby"] != null)
            {
                sSortBy = Request.QueryString["sortby"].ToString();
                sorting = Request.QueryString["sorting"].ToString();
            }

            if (!IsPostBack)
            {
                OpenDB();

                FlexCel.Core.ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    // Load excel file sheet index
                    // 1 : Report Sheet
                    xls.ActiveSheet = 1;
                    // Viewer images go under the solution's images/Flexcel folder.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
                
                CloseDB();
            }
        }
        /// <summary>
        /// Opens the template, fills it and returns the workbook. It returns null when LoadData
        /// gives nothing or any error occurs; errors are shown as prompts rather than thrown.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            
            try
            {
                // Load Excel File Template
                XlsFile xls = new XlsFile(true);
                string filePath = "Template/TerminationReport.xls";
                if (!string.IsNullOrEmpty(filePath))
                {
                    String TemplatePath = MapPath(filePath); ;
                    xls.Open(TemplatePath);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        if (ds != null)
                        {
                            // AddTable registers every table in the dataset, so the template can
                            // use dtGroup with its added Count column.
                            fr.AddTable(ds);
                            fr.SetValue("CompanyName", GetCompanyName());
                            // Print date and time come from the server clock when the report is
                            // built.
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                            fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            fr.SetValue("TotalCount", iTcount);

                            // Fills and processes the template in a single step.
                            fr.Run(xls);

                            return xls;
                        }
                        else
                        {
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
                // Error message box
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }

            }
        }
        /// <summary>
        /// Runs the status query for the login period and sort options, which fills
        /// DbConn.dbDataSet with dtGroup and dtSubCount. Each dtSubCount row copies its count into
        /// the dtGroup row with the same DEPARTMENT_CODE and adds it to iTcount: counts 3 and 2
        /// give a TotalCount of 5.
        /// </summary>
        private DataSet LoadData()
        {
            bool bPass = adtGlobTormenex.GetInActiviceStaffByStatus(ref DbConn, "", sPeriod, sSortBy, sorting);
            if (!bPass)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }

            DataTable dtGroup = DbConn.dbDataSet.Tables["dtGroup"];
            DataTable dtSubCount = DbConn.dbDataSet.Tables["dtSubCount"];
            dtGroup.Columns.Add("Count");
            for (int i = 0; i < dtSubCount.Rows.Count; i++)
            {
                // Single quotes are doubled so a code such as O'NEIL stays a valid Select literal;
                // only the first matching group row is updated.
                DataRow[] drsub = dtGroup.Select("DEPARTMENT_CODE = '" + dtSubCount.Rows[i]["DEPARTMENT_CODE"].ToString().Replace("'", "''") + "'");
                drsub[0]["Count"] = dtSubCount.Rows[i]["Count"].ToString();
                iTcount += drsub[0]["Count"].ToInt();
            }
            return DbConn.dbDataSet;
        }
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            OpenDB();
            try
            {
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
                ExportReport(ReportFormat.PDF);
            }
            finally
            {
                CloseDB();
            }
        }

        #region Export Button Action

        /// <summary>
        /// Chooses which branch of ExportReport runs.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 }

        /// <summary>
        /// Streams the report as a download. Response.End stops the request, so callers close the
        /// connection in a finally block.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:

                            // Important : AutofitRows is used to show all text as normal mode. So this function
                            // must be called before save to stream.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xls.Save(ms);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "TerminationStaff.xls");
                            // Content-Length is taken from the stream, so the browser knows the
                            // full file size.
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";

                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;

                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                xls.ActiveSheet = 1; // 1 is the sheet index. Active the report sheet

                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);

                                // ExportSheet writes only the active report sheet, not the whole
                                // workbook.
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + "TerminationStaff.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";

                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }

        
        #endregion

        /// <summary>
        /// Returns the trimmed COMPANY value from the first row of the company profile table, or an
        /// empty string when that table cannot be opened.
        /// </summary>
        protected string GetCompanyName()
        {
            string companyname = string.Empty;
            bool bPass = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bPass)
            {
                return "";
            }
            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            companyname = dr["COMPANY"].ToString().Trim();

            return companyname;
        }
    }
}
