/*
 * Builds the man-hour report page and sends it back as an Excel or PDF download. On first load,
 * Page_Load fills the date range from the session period and binds the two group-by lists. An
 * export click runs Check, then GetValue, then ExportReport, and the order matters. GetValue
 * stores the filters in the page fields and loads ds from the report service. CreateReport reads
 * those fields: it picks a template, PutPaging rewrites one cell of it with Aspose.Cells, and
 * FlexCel fills it. Every field is rebuilt per request, so nothing survives between postbacks
 * except the control values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.Report;
using System.IO;
using Lorrerex.WebUtil;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.Core;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class ManHourReport : EPayrollBasePage
    {
        /// <summary>
        /// Set at the top of every Page_Load and passed to each service call, so Page_Load must run
        /// before any handler that calls a service.
        /// </summary>
        private AccessToken accesstoken;
        private BO.Period period;
        private BO.ReportUtility reportUtil;
        private BO.Profile profile;
        private ReportService.ReportBALClient ReportBAL;
        private BO.Query query;
        /// <summary>
        /// Filled by GetValue and read by CreateReport; BindGroupby declares its own local ds, so
        /// it never touches this field.
        /// </summary>
        private DataSet ds;
        /// <summary>
        /// Caption text built in GetValue, such as "by A and B" or "by A", and passed to the
        /// template as GroupBy.
        /// </summary>
        private string Groupby;

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            // Expects LoginSession.Period to start with a four-digit year and a two-digit month,
            // and builds the first day of that month; shorter or non-numeric text throws here.
            DateTime? sDate = new DateTime(Convert.ToInt32(LoginSession.Period.Substring(0, 4)), Convert.ToInt32(LoginSession.Period.Substring(4, 2)), 1);

            // Filled only on the first request, so dates the user typed and list choices survive
            // postbacks.
            if (!Page.IsPostBack)
            {
                txtFromDate.Text = sDate.Value.ToString("dd/MM/yyyy");
                // Adding one month and then taking off one day gives the last day of the period's
                // month, whether it has 28, 29, 30 or 31 days.
                txtToDate.Text = sDate.Value.AddMonths(1).AddDays(-1).ToString("dd/MM/yyyy");
                BindGroupby();
            }
        }

        /// <summary>
        /// Binds both lists from the same group-type table, then inserts a blank item at index 0 in
        /// each; Check and GetValue treat that blank value as "no grouping".
        /// </summary>
        private void BindGroupby()
        {
            ReportBAL = new ReportService.ReportBALClient();
            DataSet ds = new DataSet();
            ds = ReportBAL.LoadGroupType(accesstoken);
            ddlGroupby1.DataTextField = "Desc";
            ddlGroupby1.DataValueField = "Value";
            ddlGroupby1.DataSource = ds.Tables[0];
            ddlGroupby1.SelectedIndex = 0;
            ddlGroupby1.DataBind();

            ddlGroupby2.DataTextField = "Desc";
            ddlGroupby2.DataValueField = "Value";
            ddlGroupby2.DataSource = ds.Tables[0];
            ddlGroupby2.SelectedIndex = 2;
            ddlGroupby2.DataBind();

            ddlGroupby1.Items.Insert(0, new ListItem("", ""));
            ddlGroupby2.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Gathers the page filters into the period, profile, reportUtil and query fields and loads
        /// the report data into ds; CreateReport and GetFileName depend on these fields being set
        /// first.
        /// </summary>
        private void GetValue()
        {
            period = new BO.Period();

            period.Value = LoginSession.Period;

            profile = new BO.Profile();
            profile.Code = EPayrollSession.sProfileID;


            reportUtil = new BO.ReportUtility();
            reportUtil.startDate = Convert.ToDateTime(txtFromDate.Text.ToString());
            reportUtil.endDate = Convert.ToDateTime(txtToDate.Text.ToString());
            reportUtil.GroupBy1 = ddlGroupby1.SelectedValue;
            reportUtil.GroupBy2 = ddlGroupby2.SelectedValue;

            query = new BO.Query();

            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            query.IsHideWage = EPayrollSession.sIsWageHIde.Trim();
            query.WQuery = EPayrollSession.WQuery;

            string sGroupText1 = ddlGroupby1.SelectedItem.Text.ToString();
            // If only the second list is chosen, it is moved into the first slot. For example,
            // GroupBy1 "" with GroupBy2 "X" becomes GroupBy1 "X" with GroupBy2 "". This way
            // GetFileName picks the single-group template and LastGroup is taken from GB1.
            if (reportUtil.GroupBy1.Trim() == "" && reportUtil.GroupBy2.Trim() != "")
            {
                reportUtil.GroupBy1 = ddlGroupby2.SelectedValue;
                reportUtil.GroupBy2 = string.Empty;
                sGroupText1 = ddlGroupby2.SelectedItem.Text.ToString();
            }

            // With both groups set, the caption is "by <first text> and <second text>"; otherwise
            // it uses sGroupText1, which already holds the second list's text when the choice was
            // moved.
            Groupby = (!string.IsNullOrEmpty(reportUtil.GroupBy1.Trim()) && !string.IsNullOrEmpty(reportUtil.GroupBy2.Trim()))?
                "by " + ddlGroupby1.SelectedItem.Text.ToString() + " and " + ddlGroupby2.SelectedItem.Text.ToString():
                "by " + sGroupText1;

            reportUtil.ReportType = ddlReportType.SelectedValue;
            reportUtil.GroupFlag = chkboxGroup.Checked;
            reportUtil.IncludeFlag = chkExcludeOTHour.Checked;

            ReportBAL = new ReportService.ReportBALClient();
            // The returned DataSet may be null; CreateReport then returns null and no file is
            // sent.
            ds = ReportBAL.Load_MenPowerReport(period, reportUtil, profile, query, accesstoken);
        }

        protected string GetCompanyName()
        {
            string sCompanyName = string.Empty;
            CompanyBALClient CompanyBAL = new CompanyBALClient();
            BO.Company objCompany = new BO.Company();
            objCompany.Code = EPayrollSession.sCompanyCode.ToUpper();
            return CompanyBAL.LoadNamebyCode(objCompany, accesstoken);
        }

        /// <summary>
        /// Writes nothing if CreateReport returns null, so the page renders normally with any
        /// message CreateReport prompted. Both branches end the response with Response.End, which
        /// stops the rest of the request.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xlsFile;

            xlsFile = CreateReport();

            if (xlsFile != null)
            {
                using (var stream = new MemoryStream())
                {

                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Rows are autofitted only for the Excel output; the PDF branch
                            // renders the workbook as it is.
                            xlsFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xlsFile.Save(stream, TFileFormats.Xlsx);
                            stream.Position = 0;
                            Response.Clear();
                            // Sends the hidden TokenValue field's value back in a cookie named
                            // fileDownloadToken along with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=ManHourReport.xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();

                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4Rotated);
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;

                                // FlexCel sheet indexes start at 1, so this makes the first sheet
                                // active, and ExportSheet exports only that sheet.
                                xlsFile.ActiveSheet = 1;
                                pdf.Workbook = xlsFile;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();                              
                                pdf.EndExport();

                                stream.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=ManHourReport.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();

                                break;

                            }
                            
                    }
                }
            }

        }

        /// <summary>
        /// Summary templates are used when ReportType is "S" and detail templates otherwise; BY1 or
        /// BY2 follows how many group-bys are set. It returns "" when GroupBy1 is empty, which
        /// Check prevents by rejecting two blank lists.
        /// </summary>
        public string GetFileName()
        {
            string sFileName = "";
            if (reportUtil.ReportType == "S")
            {
                if (reportUtil.GroupBy1 != "" && reportUtil.GroupBy2 == "")
                    sFileName = "../upload/reportflex/ManHour_Summary_BY1_5_5_0.xls";
                if (!string.IsNullOrEmpty(reportUtil.GroupBy1) && !string.IsNullOrEmpty(reportUtil.GroupBy2))
                    sFileName = "../upload/reportflex/ManHour_Summary_BY2_5_5_0.xls";
            }
            else
            {
                if (reportUtil.GroupBy1 != "" && reportUtil.GroupBy2 == "")
                    sFileName = "../upload/reportflex/ManHour_Detail_BY1_5_5_0.xls";
                if (!string.IsNullOrEmpty(reportUtil.GroupBy1) && !string.IsNullOrEmpty(reportUtil.GroupBy2))
                    sFileName = "../upload/reportflex/ManHour_Detail_BY2_5_5_0.xls";
            }
            return sFileName;
        }

        /// <summary>
        /// Returns the filled workbook, or null after showing a message when the template name is
        /// empty, ds is null or any step throws.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string sFileName = GetFileName();
                if (!string.IsNullOrEmpty(sFileName))
                {
                    // The cell is written into the template file on disk before xls opens it, so
                    // the opened copy already holds the paging expression.
                    PutPaging(sFileName);
                    xls.Open(Page.MapPath(sFileName));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsTemp = new DataSet();
                        dsTemp = ds;

                        if (dsTemp != null)
                        {
                            fr.AddTable(dsTemp);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Period", period.Value);
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            // "ALL" is shown when no query code is in the session.
                            fr.SetValue("QuerySelection", string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode);
                            fr.SetValue("QueryString", "From " + txtFromDate.Text.ToString().Trim() + " To " + txtToDate.Text.ToString());
                            fr.SetValue("GroupBy", Groupby);
                            // Paging becomes "P" when the group checkbox is ticked and ""
                            // otherwise; the template expression written by PutPaging tests this
                            // value.
                            if (reportUtil.GroupFlag.ToString().Trim().ToString().ToUpper() == "FALSE")
                            {
                                fr.SetValue("Paging", "");
                            }
                            else
                            {
                                fr.SetValue("Paging", "P");
                            }
                            // LastGroup takes the GB1 value of the last "Result" row, so the
                            // template can skip the page break after the final group. This needs
                            // ds to hold a table named "Result" with a GB1 column; otherwise the
                            // exception lands in the catch below.
                            if (dsTemp.Tables["Result"].Rows.Count > 0 && !string.IsNullOrEmpty(reportUtil.GroupBy1))
                                fr.SetValue("LastGroup", dsTemp.Tables["Result"].Rows[dsTemp.Tables["Result"].Rows.Count - 1]["GB1"].ToString());
                            else
                                fr.SetValue("LastGroup", "");
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", EPayrollSession.sUserId);
                            fr.Run(xls);
                            return xls;
                        }
                        else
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
                // Out-of-memory is detected by searching the message text; the collection runs
                // before the user is told to narrow the date range.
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
        /// Picks a zero-based cell per template, so Summary BY1 writes to row 8, column 0, which is
        /// cell A9. It puts a FlexCel tag there that writes "." for the last group when Paging is
        /// "P" and for every group when Paging is blank, and a page break otherwise. The file is
        /// saved back over the same template path.
        /// </summary>
        private void PutPaging(String sFileName)
        {
            int n = 0;
            int k = 0;
            if (sFileName.ToString() == "../upload/reportflex/ManHour_Summary_BY1_5_5_0.xls")
            { n = 8; k = 0; }
            if (sFileName.ToString() == "../upload/reportflex/ManHour_Summary_BY2_5_5_0.xls")
            { n = 11; k = 0; }
            if (sFileName.ToString() == "../upload/reportflex/ManHour_Detail_BY1_5_5_0.xls")
            { n = 12; k = 0; }
            if (sFileName.ToString() == "../upload/reportflex/ManHour_Detail_BY2_5_5_0.xls")
            { n = 11; k = 0; }

            var pptApplication = new Aspose.Cells.Workbook();
            pptApplication.Open(Page.MapPath(sFileName));

            var Worksheets = pptApplication.Worksheets;

            var Worksheet = Worksheets[0];
            var Cells = Worksheet.Cells;

            Cells[n, k].PutValue("<#if(AND(<#LastGroup> = <#GB1TABLE.GB1>,trim(<#Paging>)=\"P\");\".\";<#if(trim(<#Paging>)=\"\";\".\";<#page break>)>;)>", true);
            pptApplication.Save(Page.MapPath(sFileName));
            // Ends every process named "Excel" on the server after the template is saved.
            KillProcess("Excel");
        }

        /// <summary>
        /// Asks each matching process to close its main window and kills it when CloseMainWindow
        /// returns false; any exception is swallowed, so a failure here never stops the export.
        /// </summary>
        public void KillProcess(string processName)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcessesByName(processName))
                {
                    if (!process.CloseMainWindow())
                    {
                        process.Kill();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #region "Get & Check piViewerQuery"
        /// <summary>
        /// Returns false, and registers an alert under the key "Script", when both lists hold the
        /// same non-blank value or both are blank. Any other mix passes, including only the second
        /// list being set, which GetValue then moves to the first slot.
        /// </summary>
        private bool Check()
        {
            if (ddlGroupby1.SelectedValue != "" && ddlGroupby2.SelectedValue != ""
               && ddlGroupby1.SelectedValue == ddlGroupby2.SelectedValue)
            {
                
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");

                return false;
            }
            else if (ddlGroupby1.SelectedValue == string.Empty && ddlGroupby2.SelectedValue == string.Empty)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "alert('Man Hour Report must be group by at least one.');", true);
                return false;
            }
            return true;
        }

        #region Process
        /// <summary>
        /// Check must pass before GetValue runs, and GetValue must fill the fields before
        /// ExportReport reads them.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                GetValue();
                ExportReport(ReportFormat.PDF);
            }
        }

        /// <summary>
        /// Same sequence as the PDF handler, differing only in the format passed to ExportReport.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                GetValue();
                ExportReport(ReportFormat.Excel);
            }
        }
        #endregion

        /// <summary>
        /// Chooses the output branch in ExportReport; its values are used only in that switch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #endregion
    }
}
