/*
 * Builds a salary reconciliation report comparing the current payroll period with the one before
 * it, and sends it as an Excel or PDF download. Page_Load sets up report paging for the company
 * and derives the two periods from the login token and the adapter's previous-month lookup. On
 * export, CreateReport first rewrites number formats in the chosen template on disk according to
 * the decimal setting, then opens the template in FlexCel and fills it with LoadData's tables plus
 * period labels and totals. ExportReport then streams the result. LoadData runs before the totals
 * are set, because it computes dAmt1, dAmt2 and dAmt3, which the report then reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Core;
using System.Text;

using System.IO;
using Aspose.Cells;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public class SalaryReconciliationReport : EPayrollBasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected HtmlInputHidden TokenValue;
        protected UpdatePanel upSalaryRecon;
        protected HtmlGenericControl divMain;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel3;
        protected Label Label1;
        protected DropDownList ddlFormat;
        protected Label Label2;
        protected RadioButtonList rdoSortBy;
        protected Button btnPreview;
        protected Button btnExportPDF;
        protected Button btnExportExcel;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label3;

        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        SalaryReconciliationAdapter adpSalary = new SalaryReconciliationAdapter();
        public enum ReportFormat { Excel = 1, PDF = 2 };

        /// <summary>
        /// Per-request state: Page_Load sets sUserId and the two periods, and LoadData sets the
        /// amounts: dAmt1 is the last period's total, dAmt2 the current total and dAmt3 their
        /// difference.
        /// </summary>
        protected string sUserId = string.Empty;
        protected string sPeriod1 = string.Empty;
        protected string sPeriod2 = string.Empty;
        protected decimal dAmt1 = 0;
        protected decimal dAmt2 = 0;
        protected decimal dAmt3 = 0;

        ReportFooterMsgAdapter FooterMsg = new ReportFooterMsgAdapter();

        protected void Page_Load(object sender, EventArgs e)
        {

            // Runs on every request, postbacks included, applying the company's report page
            // settings through a short-lived connection.
            FlexReportAdapter flexReport = new FlexReportAdapter();
            OpenDB();
            flexReport.InitializeReportPagebyCompany(ref DbConn);
            CloseDB();

            // Both session tokens must exist, otherwise the cast or member access throws; the user
            // id is upper-cased for display.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            sPeriod2 = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
            // sPeriod1 is the period before sPeriod2 as GetLastMonth computes it. Later code
            // expects both to be strings whose first four characters are the year and whose next
            // two are the month.
            sPeriod1 = this.adpSalary.GetLastMonth(sPeriod2);
        }

        protected void btnPreview_Click(object sender, EventArgs e)
        {

        }

        protected string GetCompanyName()
        {
            OpenDB();
            string strCompanyName = string.Empty;
            bool blnData = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");

            if (!blnData) return "";

            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];


            strCompanyName = dr["COMPANY"].ToString().Trim();


            CloseDB();

            return strCompanyName;
        }
        /// <summary>
        /// Turns a two-digit month such as '03' into 'March' through int.Parse. Numbers outside
        /// 1–12 give an empty string, and non-numeric text throws.
        /// </summary>
        protected string GetMonth(string sMonth)
        {
            switch (int.Parse(sMonth))
            {
                case 1:
                    sMonth = "January";
                    break;
                case 2:
                    sMonth = "February";
                    break;
                case 3:
                    sMonth = "March";
                    break;
                case 4:
                    sMonth = "April";
                    break;
                case 5:
                    sMonth = "May";
                    break;
                case 6:
                    sMonth = "June";
                    break;
                case 7:
                    sMonth = "July";
                    break;
                case 8:
                    sMonth = "August";
                    break;
                case 9:
                    sMonth = "September";
                    break;
                case 10:
                    sMonth = "October";
                    break;
                case 11:
                    sMonth = "November";
                    break;
                case 12:
                    sMonth = "December";
                    break;
                default:
                    sMonth = "";
                    break;
            }
            return sMonth;
        }


        /// <summary>
        /// Picks the template by layout code: S and J have their own files, and any other value, L
        /// included, falls back to the L template.
        /// </summary>
        private string GetGenerateFilename(string sOption)
        {

            if (sOption == "S")
                return "../upload/reportflex/SalaryReconciliationReport_S.xls";
            else if (sOption == "J")
                return "../upload/reportflex/SalaryReconciliationReport_J.xls";
            else
                return "../upload/reportflex/SalaryReconciliationReport_L.xls";

        }


        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                // The layout dropdown value chooses the template here, and the same value later
                // chooses the data query and the PDF paper size.
                string strTemplateFilePath = GetGenerateFilename(ddlFormat.SelectedItem.Value);


                Workbook wb = new Workbook();
                Cells cells;
                Worksheets worksheets;
                Worksheet worksheet;
                // With only NumberFormat set in the flag, ApplyStyle below copies the number
                // format and leaves each row's other style settings as they are.
                StyleFlag styleFlag = new StyleFlag();
                styleFlag.NumberFormat = true;
                Aspose.Cells.Row r1 = null;


                wb.Open(this.MapPath(strTemplateFilePath));
                worksheets = wb.Worksheets;
                worksheet = worksheets[0];
                cells = worksheet.Cells;
                // Cells C1 and D1 of the template's first sheet serve as format samples: C1 holds
                // the decimal format and D1 the whole-number format.
                Aspose.Cells.Style DecStyle = cells[0, 2].GetStyle();  //decimal place 
                Aspose.Cells.Style NoDecStyle = cells[0, 3].GetStyle();  //no decimal place          

                int i = 0;


                r1 = wb.Worksheets[0].Cells.Rows[3];
                // When NoDecimal is 'F', the rows get the decimal format, otherwise the
                // whole-number one. The rows set this way are 3, 4, 5, 9, 11 and 13 (zero-based),
                // which are spreadsheet rows 4, 5, 6, 10, 12 and 14.
                r1.ApplyStyle((EPayrollSession.NoDecimal == "F") ? DecStyle : NoDecStyle, styleFlag);

                r1 = wb.Worksheets[0].Cells.Rows[4];
                r1.ApplyStyle((EPayrollSession.NoDecimal == "F") ? DecStyle : NoDecStyle, styleFlag);

                r1 = wb.Worksheets[0].Cells.Rows[5];
                r1.ApplyStyle((EPayrollSession.NoDecimal == "F") ? DecStyle : NoDecStyle, styleFlag);

                r1 = wb.Worksheets[0].Cells.Rows[9];
                r1.ApplyStyle((EPayrollSession.NoDecimal == "F") ? DecStyle : NoDecStyle, styleFlag);

                r1 = wb.Worksheets[0].Cells.Rows[11];
                r1.ApplyStyle((EPayrollSession.NoDecimal == "F") ? DecStyle : NoDecStyle, styleFlag);

                r1 = wb.Worksheets[0].Cells.Rows[13];
                r1.ApplyStyle((EPayrollSession.NoDecimal == "F") ? DecStyle : NoDecStyle, styleFlag);

                // The styled workbook is saved over the template file itself, and only then does
                // FlexCel open that path. The report therefore picks up this request's number
                // format, and the file on disk keeps that format until the next export rewrites
                // it.
                wb.Save(this.MapPath(strTemplateFilePath));


                // Stores the selected sort option in session before LoadData runs.
                Session["SortBy"] = rdoSortBy.SelectedValue.ToString();


                if (!String.IsNullOrEmpty(strTemplateFilePath))
                {
                    xls.Open(this.MapPath(strTemplateFilePath));

                    using (FlexCelReport flexReport = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        if (ds != null)
                        {

                            flexReport.AddTable(ds);
                            flexReport.SetValue("CompanyName", GetCompanyName());
                            flexReport.SetValue("Days", DateTime.Now.Day.ToString());
                            flexReport.SetValue("Months", DateTime.Now.Month.ToString());
                            flexReport.SetValue("Years", DateTime.Now.Year.ToString());
                            flexReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                            flexReport.SetValue("UserId", sUserId);
                            // Uses the session's query code when one is set, otherwise prints ALL.
                            flexReport.SetValue("query", (!String.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL") );
                            // Each period string is split into month and year: characters 5–6 go
                            // through GetMonth and characters 1–4 follow, so a period whose month
                            // part is '03' prints as 'March' followed by its year.
                            flexReport.SetValue("CurrentPeriod", GetMonth(sPeriod2.Substring(4, 2)) + " " + sPeriod2.Substring(0, 4));
                            flexReport.SetValue("LastPeriod", GetMonth(sPeriod1.Substring(4, 2)) + " " + sPeriod1.Substring(0, 4));
                            flexReport.SetValue("LastMonth", GetMonth(sPeriod1.Substring(4, 2)));
                            // These sums were set by LoadData earlier in this same call.
                            flexReport.SetValue("LastSum", dAmt1);
                            flexReport.SetValue("CurrentSum", dAmt2);
                            flexReport.SetValue("AdjustSum", dAmt3);
                            flexReport.SetValue("MESSAGES", FooterMsg.ADDFooterMessage());
                            flexReport.Run(xls);

                            return xls;
                        }
                        return null;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Invalid file path for template!");
                    return null;

                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected from the message text and answered with a request to
                // shorten the date range. Other errors are shown with any text in the
                // SalaryReconciliation_Error session entry placed in front, and that entry is then
                // removed.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, (Session["SalaryReconciliation_Error"] != null ? Session["SalaryReconciliation_Error"].ToString() : "") + " " + ex.Message, false);
                    Session.Remove("SalaryReconciliation_Error");
                    return null;
                }
            }
        }

        private DataSet LoadData()
        {
            // Clears leftover error text so a message from an earlier request is not put in front
            // of a new failure.
            Session.Remove("SalaryReconciliation_Error");
            OpenDB();


            // A null table shows an info message, and the null return makes CreateReport return
            // null, so no file is sent.
            DataTable dt = this.adpSalary.GetRegularPaybyPeriod(ref DbConn, false, sPeriod1, sPeriod2);

            if (dt == null)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "No Data Generated!", false);
                return null;
            }

            // The first row's sPeriod and sLastPeriod columns hold the two totals, and blank
            // values count as 0. The table needs at least one row, otherwise Rows[0] throws and
            // CreateReport's catch shows the error.
            dAmt2 = Convert.ToDecimal(string.IsNullOrEmpty(dt.Rows[0]["sPeriod"].ToString()) ? "0" : dt.Rows[0]["sPeriod"]);
            dAmt1 = Convert.ToDecimal(string.IsNullOrEmpty(dt.Rows[0]["sLastPeriod"].ToString()) ? "0" : dt.Rows[0]["sLastPeriod"]);


            // The adjustment is current minus last: with 1,200 now and 1,000 before, dAmt3 is 200,
            // and a drop gives a negative value.
            dAmt3 = dAmt2 - dAmt1;

            // Fills SalaryTable with the query matching the chosen layout; a value other than S, L
            // or J loads no salary table.
            if (ddlFormat.SelectedItem.Value == "S")
                this.adpSalary.OpenSalaryReconciliationbyStandard(ref DbConn, false, sPeriod1, sPeriod2, "SalaryTable");
            else if (ddlFormat.SelectedItem.Value == "L")
                this.adpSalary.OpenSalaryReconciliationbyLanscape(ref DbConn, false, sPeriod1, sPeriod2, "SalaryTable");
            else if (ddlFormat.SelectedItem.Value == "J")
                this.adpSalary.OpenSalaryReconciliationbyLanscapeJoinEMP(ref DbConn, false, sPeriod1, sPeriod2, "SalaryTable");

            // The whole connection dataset is returned and added to the report, so the template
            // reaches SalaryTable by name.
            return DbConn.dbDataSet;
        }

        private void ExportReport(ReportFormat reportFormat)
        {
            // A null workbook from CreateReport, whose message has already been shown, means no
            // download is written.
            ExcelFile xlsFile = CreateReport();
            if (xlsFile != null)
            {

                using (MemoryStream stream = new System.IO.MemoryStream())
                {
                    string strfileName = GetGenerateFilename(ddlFormat.SelectedItem.Value);

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                // The exporter is disposed in the finally block, which still runs
                                // when Response.End ends the request by aborting the thread.
                                FlexCelPdfExport pdf = new FlexCelPdfExport();
                                TPaperSize PaperSize;

                                try
                                {


                                    // Layouts L and J use paper size code 77 and S uses A4. The
                                    // single | evaluates both comparisons but gives the same
                                    // result as ||.
                                    if (ddlFormat.SelectedItem.Value == "L" | ddlFormat.SelectedItem.Value == "J")
                                        PaperSize = (TPaperSize)77;
                                    else
                                        PaperSize = TPaperSize.A4;
                                   

                                    // Row heights are autofitted to the filled content before the
                                    // sheet is laid out into PDF pages.
                                    xlsFile.AutofitRowsOnWorkbook(true, false, 1f);
                                    pdf.PageSize = new TPaperDimensions(PaperSize);
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                    xlsFile.ActiveSheet = 1;
                                    pdf.Workbook = xlsFile;
                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    stream.Position = 0;
                                    Response.Clear();
                                    // The hidden TokenValue field's value is sent back with the
                                    // file as a cookie named fileDownloadToken.
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Salary_Reconciliation.pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(stream.ToArray());
                                    Response.Flush();
                                    Response.End();
                                }
                                finally
                                {
                                    if (pdf != null) pdf.Dispose();
                                }
                            }

                            break;
                        default:


                            xlsFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            // Although the template is an .xls file, the download is saved in Xlsx
                            // format, matching the .xlsx file name below.
                            xlsFile.Save(stream, TFileFormats.Xlsx);
                            stream.Position = 0;
                            Response.Clear();

                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=Salary_Reconciliation.xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            // Response.End stops the page here, so no HTML follows the file bytes.
                            Response.End();
                            break;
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
    }
}
