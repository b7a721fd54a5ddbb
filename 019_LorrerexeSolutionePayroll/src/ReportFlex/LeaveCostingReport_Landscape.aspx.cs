/*
 * Builds a leave costing report for the session's period and sends it to the browser as a PDF or
 * Excel download. On an export click, GetPageValue gathers the page's drop-downs, check boxes and
 * session query fragments into the company, LeaveCostLandscape and query fields. The click handler
 * then checks the two group-by choices and calls ExportReport. CreateReport picks a template from
 * the report format and grouping, loads data through the service and fills the report variables.
 * ExportReport renders the filled workbook into memory and writes it to the response.
 * GetGenerateFilename, LoadData and CreateReport all read fields that GetPageValue sets, so
 * GetPageValue must run first.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.IO;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Data.OleDb;
using AjaxControlToolkit;
using Aspose.Cells;


using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class LeaveCostingReport_Landscape : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Code holds a SQL filter fragment, not a bare company code. It is set only when the
        /// session company is neither "" nor "ALL".
        /// </summary>
        Company company;
        LeaveCostLandscape LeaveCostLandscape = null;
        LeaveCostLandscapeService.LeaveCostLandscapeBALClient LeaveCostLandscapeBAL;
        ReportService.ReportBALClient ReportBAL = null;

        /// <summary>
        /// Page_Load replaces this instance on every request.
        /// </summary>
        Period period = new Period();
        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        String FileName = string.Empty;
        protected string strGroupBy1 = string.Empty;
        protected string strGroupBy2 = string.Empty;
        Query query;
        ReportFooterMsgAdapter FooterMsg = new ReportFooterMsgAdapter();
        /// <summary>
        /// Static, so one lock is shared by every request in the application. It makes opening and
        /// saving template files on disk happen one request at a time.
        /// </summary>
        private static readonly object templateLock = new object();

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            this.period = new Period();
            this.accesstoken = GetAccessToken();

            // The period comes from the session's login token. int.Parse throws when Year is not
            // numeric.
            this.period.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
            int year = int.Parse(this.period.Year) - 1;
            // XPeriod is month 12 of the year before the period's year: a Year of N gives (N-1)
            // followed by "12".
            this.period.XPeriod = year.ToString() + "12";

            if (!IsPostBack)
            {
                BindOrderBy();

                // A customization setting checks the exclude-resigned box by default, on the first
                // load only, so the user's later choice survives postbacks.
                if (EPayrollSession.Customize_Company == "MELRARA")
                    chkExcludeResignedStaff.Checked = true;  
            }

            JqueryConfirmDialog(85);
        }
        #endregion

        #region Combo Box

        /// <summary>
        /// Needs accesstoken, which Page_Load sets before calling this. The drop-down shows the
        /// Desc column and posts the Value column of the first table returned.
        /// </summary>
        private void BindOrderBy()
        {
            ReportBAL = new ReportService.ReportBALClient();

            ddlOrderBy.DataTextField = "Desc";
            ddlOrderBy.DataValueField = "Value";
            ddlOrderBy.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];
            ddlOrderBy.DataBind();
        }

        #endregion

        private void GetPageValue(string ViewType)
        {
            LeaveCostLandscape = new LeaveCostLandscape();
            company = new Company();

            // Only a specific session company adds a filter such as "and EMPSERV.COMPANY='X'",
            // with trailing spaces removed from the code.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                company.Code = "and EMPSERV.COMPANY='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd() + "'";

            this.strGroupBy1 = ddlFirstGroup.SelectedValue.Trim();
            this.strGroupBy2 = ddlSecondGroup.SelectedValue.Trim();
            LeaveCostLandscape.ViewType = ViewType;
            LeaveCostLandscape.GroupBy1 = this.strGroupBy1;
            LeaveCostLandscape.GroupBy2 = this.strGroupBy2;
            LeaveCostLandscape.OrderBy = ddlOrderBy.SelectedValue;
            LeaveCostLandscape.ReportFormat = ddlReportFormat.SelectedValue;

            // Check box states are stored as the strings "True" or "False".
            LeaveCostLandscape.IsServicePoint = chkIncludeServicePoint.Checked.ToString();
            LeaveCostLandscape.IsBroughtForward = chkIncludeBFLeave.Checked.ToString();
            LeaveCostLandscape.IsOffInLieu = chkIncludeOffInLieu.Checked.ToString();
            LeaveCostLandscape.IsExcludeResignedStaff = chkExcludeResignedStaff.Checked.ToString();
            query = new Query();
            query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // The session's WQuery must be read here first, because the "Q" branch below wraps it.
            query.WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            var global = new EMSGlobal();
            query.UQuery = global.EmsGlobalQuery();
            // "Y" gives a filter that matches only an empty EMP_NO. "Q" excludes the employees
            // that the session filter selects: a session WQuery of " AND X" becomes "AND
            // EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' AND X)". Any
            // other value clears the filter.
            if (query.WageQuery == "Y")
            {
                query.WQuery = @"
 AND EMPLOYEE.EMP_NO = ''
";
            }
            else if (query.WageQuery == "Q")
            {

                query.WQuery = @"
AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> ''" + query.WQuery + @")
";
            }
            else
            {
                query.WQuery = "";
            }
        }

        /// <summary>
        /// The button's text becomes the view type. The export runs only when the first group is
        /// set and the second is either empty or different from the first. Otherwise one of three
        /// warnings is shown.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            GetPageValue(btnExportPDF.Text);
            if (strGroupBy1 != "" && strGroupBy2 != "" && strGroupBy1 == strGroupBy2)
            {
                MsgBoxPayroll(Page, Core.EPayrollBasePage.MessageIcon.Warning, "The two [Group By] fields are same!Retry!", false, null);
            }
            else if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                MsgBoxPayroll(Page, Core.EPayrollBasePage.MessageIcon.Warning, "Please choose the 1st level!", false, null);
            }
            else if (strGroupBy1 == "" && strGroupBy2 == "")
            {
                MsgBoxPayroll(Page, Core.EPayrollBasePage.MessageIcon.Warning, "Report must have at least one group by.", false, null);
            }
            else
                ExportReport(ReportFormat.PDF);
        }
        /// <summary>
        /// Same checks as the PDF handler, ending in an Excel export.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetPageValue(btnExportExcel.Text);
            if (strGroupBy1 != "" && strGroupBy2 != "" && strGroupBy1 == strGroupBy2)
            {
                MsgBoxPayroll(Page, Core.EPayrollBasePage.MessageIcon.Warning, "The two [Group By] fields are same!Retry!", false, null);
            }
            else if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                MsgBoxPayroll(Page, Core.EPayrollBasePage.MessageIcon.Warning, "Please choose the 1st level!", false, null);
            }
            else if (strGroupBy1 == "" && strGroupBy2 == "")
            {
                MsgBoxPayroll(Page, Core.EPayrollBasePage.MessageIcon.Warning, "Report must have at least one group by.", false, null);
            }
            else
                ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Formats "1" and "2" map to a _BY1 or _BY2 template, depending on whether GroupBy2 is
        /// empty. Format "3" does the same for PDF, but any other export format uses the single
        /// Format3_Excel template whatever the grouping. The conditions exclude each other, so at
        /// most one branch sets the path. An unknown format or an empty GroupBy1 returns "".
        /// </summary>
        private string GetGenerateFilename(ReportFormat reportFormat)
        {
            string filePath = string.Empty;

            if (LeaveCostLandscape.ReportFormat == "1" && (!string.IsNullOrEmpty(LeaveCostLandscape.GroupBy1) && string.IsNullOrEmpty(LeaveCostLandscape.GroupBy2)))
            {
                filePath = "../upload/reportflex/LeaveCosting_Landscape_Format1_BY1.xls";
            }
            if (LeaveCostLandscape.ReportFormat == "2" && (!string.IsNullOrEmpty(LeaveCostLandscape.GroupBy1) && string.IsNullOrEmpty(LeaveCostLandscape.GroupBy2)))
            {
                filePath = "../upload/reportflex/LeaveCosting_Landscape_Format2_BY1.xls";
            }
            if (LeaveCostLandscape.ReportFormat == "3" && (!string.IsNullOrEmpty(LeaveCostLandscape.GroupBy1) && string.IsNullOrEmpty(LeaveCostLandscape.GroupBy2)))
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        filePath = "../upload/reportflex/LeaveCosting_Landscape_Format3_BY1.xls";
                        break;
                    default:
                        filePath = "../upload/reportflex/LeaveCosting_Landscape_Format3_Excel.xls";
                        break;
                }
            }

            if (LeaveCostLandscape.ReportFormat == "1" && (!string.IsNullOrEmpty(LeaveCostLandscape.GroupBy1) && !string.IsNullOrEmpty(LeaveCostLandscape.GroupBy2)))
            {
                filePath = "../upload/reportflex/LeaveCosting_Landscape_Format1_BY2.xls";
            }
            if (LeaveCostLandscape.ReportFormat == "2" && (!string.IsNullOrEmpty(LeaveCostLandscape.GroupBy1) && !string.IsNullOrEmpty(LeaveCostLandscape.GroupBy2)))
            {
                filePath = "../upload/reportflex/LeaveCosting_Landscape_Format2_BY2.xls";
            }
            if (LeaveCostLandscape.ReportFormat == "3" && (!string.IsNullOrEmpty(LeaveCostLandscape.GroupBy1) && !string.IsNullOrEmpty(LeaveCostLandscape.GroupBy2)))
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        filePath = "../upload/reportflex/LeaveCosting_Landscape_Format3_BY2.xls";
                        break;
                    default:
                        filePath = "../upload/reportflex/LeaveCosting_Landscape_Format3_Excel.xls";
                        break;
                }
            }

            return filePath;
        }

        /// <summary>
        /// Upper-cases the session company code and asks the company service for its name.
        /// </summary>
        protected string GetCompanyName()
        {
            var cmpBAL = new CompanyService.CompanyBALClient();
            BO.Company cmp = new BO.Company();
            cmp.Code = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return cmpBAL.LoadNamebyCode(cmp, accesstoken);
        }
        /// <summary>
        /// Relies on company, LeaveCostLandscape and query from GetPageValue, and on period and
        /// accesstoken from Page_Load.
        /// </summary>
        private DataSet LoadData()
        {
            DataSet ds = new DataSet();

            LeaveCostLandscapeBAL = new LeaveCostLandscapeService.LeaveCostLandscapeBALClient();

            ds = LeaveCostLandscapeBAL.LoadData(company, accesstoken, LeaveCostLandscape, period, query);

            return ds;
        }

        private ExcelFile CreateReport(ReportFormat reportFormat)
        {
            try
            {
                var xls = new XlsFile(true);
                string fileFullPath = GetGenerateFilename(reportFormat);


                Workbook wb = new Workbook();
                // While this lock is held, no other request opens or saves a template through this
                // page.
                lock (templateLock)
                {
                    wb.Open(MapPath(fileFullPath));

                    Cells cell;
                    Worksheets workSheets = wb.Worksheets;
                    Worksheet workSheet = workSheets[0];
                    cell = workSheet.Cells;
                    string temp = string.Empty;



                    wb.Save(MapPath(fileFullPath));
                }

                // A non-empty path runs the report. An empty one falls through to the
                // invalid-template message.
                if (!string.IsNullOrEmpty(fileFullPath))
                {
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsRemittance = new DataSet();
                        dsRemittance = this.LoadData();

                        // The data set must contain an "EmpDetails" table. When it has no rows, an
                        // info box is shown and null is returned, so nothing is downloaded.
                        if (dsRemittance.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            if (dsRemittance != null)
                            {
                                lock (templateLock)
                                {
                                    // The template is opened under the same lock, so another
                                    // request cannot save that file while it is being read.
                                    xls.Open(MapPath(fileFullPath));
                                }
                                // AddTable registers every table in the data set with the report,
                                // under the table names.
                                fr.AddTable(dsRemittance);
                            }

                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("UserId", EPayrollSession.sUserId);
                            fr.SetValue("GroupBy1", LeaveCostLandscape.GroupBy1);
                            fr.SetValue("GroupBy2", LeaveCostLandscape.GroupBy2);
                            // Year and Month are joined as strings, with no separator.
                            fr.SetValue("MonthAndYear", (this.period.Year + this.period.Month));
                            // Days, Months, Years and Time come from the server's local clock at
                            // generation time.
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            // This local string hides the query field for the rest of the block.
                            string query = !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL";


                            // For example, an empty QueryCode with groups "Dept" and "" gives "ALL
                            // by Dept". With a second group of "Sect", it gives "ALL by Dept and
                            // Sect".
                            query = query + " by " + ddlFirstGroup.SelectedItem.Text + (!string.IsNullOrEmpty(ddlSecondGroup.SelectedItem.Text) ? " and " + ddlSecondGroup.SelectedItem.Text : "");


                            fr.SetValue("query", query);
                            fr.SetValue("MESSAGES", FooterMsg.ADDFooterMessage());
                            // Run fills the template opened in xls with the tables and values
                            // added above.
                            fr.Run(xls);
                        }
                        else
                        {
                            MsgBoxPayroll(Page, Core.EPayrollBasePage.MessageIcon.Info, "No data generated.", false, null);
                            return null;
                        }

                        return xls;
                    }
                }

                MsgBoxPayroll(Page, Core.EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false, null);
                return null;
            }
            catch (Exception ex)
            {
                // The out-of-memory case is detected by searching the message text. A GC.Collect
                // is forced and a data-size warning is shown. Every failure path returns null, so
                // ExportReport writes nothing.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBoxPayroll(Page, Core.EPayrollBasePage.MessageIcon.Warning, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, Core.EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
                    return null;
                }
            }
        }

        /// <summary>
        /// Does nothing further when CreateReport returns null, which means a message box has
        /// already been shown.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            var xls = CreateReport(reportFormat);
            if (xls != null)
            {
                using (var ms = new MemoryStream())
                {
                    string fileFullPath = GetGenerateFilename(reportFormat);
                    // PDFs use landscape A4 paper.
                    TPaperSize pSize = TPaperSize.A4Rotated;
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (var pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(pSize);
                                xls.AutofitRowsOnWorkbook(true, false, 1);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                // FlexCel sheet indexes start at 1, so ExportSheet renders the
                                // first sheet.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                // The stream is rewound after writing, although ToArray below
                                // copies the whole buffer whatever the position.
                                ms.Position = 0;
                                Response.Clear();
                                // The hidden TokenValue field's value is sent back as a cookie
                                // along with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveCostingLandscape.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops page processing once the file is flushed, so
                                // no page markup follows the download.
                                Response.End();
                            }
                            break;
                        default:
                            // Rows are autofitted, then the workbook is saved as xlsx, although
                            // the source template files are .xls.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms, FlexCel.Core.TFileFormats.Xlsx);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=LeaveCostingLandscape.xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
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
        /// Any value other than PDF counts as Excel, both in ExportReport's switch and in the
        /// format "3" template choice.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }


    }

}
