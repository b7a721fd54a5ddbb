/*
 * Builds a staff movement report from a FlexCel spreadsheet template and sends it to the browser
 * as an Excel or PDF download. An export button handler stores the option and method dropdown
 * values, then ExportReport calls CreateReport. CreateReport opens the template and calls
 * LoadData, which queries the database for the previous and current payroll month and also sets
 * the month-name and group-by label fields. CreateReport then passes those fields and the session
 * data to the template as named values and runs it. The finished workbook is written to a memory
 * stream and returned as an attachment together with a download cookie.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using System.Data.SqlClient;
using System.Text;
using System.IO;
using System.Web.Services;
using System.Web.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class StaffMovementReport : EPayrollBasePage
    {
        /// <summary>
        /// Fills a "StaffMovement" table into the connection's shared DbConn.dbDataSet, which
        /// LoadData hands to the report.
        /// </summary>
        private StaffMovementAdapter adpStaffMove = new StaffMovementAdapter();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        /// <summary>
        /// Instance fields start empty on every request, so the button handlers and LoadData must
        /// fill them before CreateReport reads them.
        /// </summary>
        protected string sUserId = string.Empty;
        protected string sMonth1 = string.Empty;
        protected string sMonth2 = string.Empty;
        protected string sGB1 = string.Empty;
        protected string sGB2 = string.Empty;
        protected bool Exclude0GrossWage = false;
        protected string sOption = string.Empty;
        protected string sMethod = string.Empty;

        /// <summary>
        /// ExportReport handles only PDF as its own case, so Excel and any other value produce an
        /// .xlsx file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #region EVENT HANDLING

        protected void Page_Load(object sender, EventArgs e)
        {
            // The user id is stored upper-cased and later passed to the template as "UserId".
            sUserId = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper().ToString();

            if (!Page.IsPostBack)
            {
                divMain.Visible = true;
            }
        }

        protected void btnPreview_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Makes the main form section visible again after it has been hidden.
        /// </summary>
        protected void btnShowDialog_Click(object sender, EventArgs e)
        {
            divMain.Visible = true;
        }

        #endregion

        #region CRUD FUNCTIONS

        #region Get Company name
        /// <summary>
        /// Reads the trimmed COMPANY column from the first row of the company profile table, or
        /// returns an empty string if the table cannot be opened.
        /// </summary>
        protected String GetCompanyName()
        {
            OpenDB();
            String sCpyName = String.Empty;
            bool bSucceed = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bSucceed) { return ""; }
            DataRow drRose;
            drRose = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            sCpyName = drRose["COMPANY"].ToString().Trim();
            CloseDB();
            return sCpyName;
        }
        #endregion

        #region GET MONTH

        /// <summary>
        /// Converts a month number string to its English name, for example "03" to 3 to "March".
        /// Values outside 1 to 12 give an empty string, and non-numeric text throws from int.Parse.
        /// </summary>
        protected string GetMonth(string sMonth)
        {
            int iMonth = int.Parse(sMonth);
            switch (iMonth)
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

        #endregion

        #region Generate & Export Staff Movement
        /// <summary>
        /// The path is relative to the page and is resolved with Page.MapPath before the template
        /// is opened.
        /// </summary>
        private string GetGenerateFilename()
        {
            String sFilename = "../upload/reportflex/StaffMovementReport.xls";
            return sFilename;
        }
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string sTemplateFile = GetGenerateFilename();
                string sQryCode = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).QueryCode;
                // An empty query code is shown in the report as "ALL".
                sQryCode = sQryCode == "" ? "ALL" : sQryCode;
                if (!string.IsNullOrEmpty(sTemplateFile))
                {
                    xls.Open(Page.MapPath(sTemplateFile));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dtSet = new DataSet();
                        // LoadData must run before the SetValue calls below, because it fills
                        // sMonth1, sMonth2, sGB1 and sGB2.
                        dtSet = LoadData();
                        if (dtSet != null)
                        {
                            fr.AddTable(dtSet);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                            string sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.ToString().Trim();
                            string sMonth = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month.ToString().Trim();
                            fr.SetValue("Period", LoginSession.Period);
                            fr.SetValue("Query", sQryCode);
                            fr.SetValue("GB1", sGB1);
                            fr.SetValue("GB2", sGB2);
                            fr.SetValue("Month1", sMonth1);
                            fr.SetValue("Month2", sMonth2);
                            fr.SetValue("UserId", sUserId);
                            fr.SetValue("sOption", sOption);
                            fr.SetValue("sMethod", sMethod);

                            // The title joins the visible dropdown texts, for example "Option
                            // (Method)".
                            fr.SetValue("Title", ddlOption.SelectedItem.Text + " (" + ddlMethod.SelectedItem.Text + ")");

                            // Month3 is the current month name for method "C" and the previous one
                            // for "L". Any other method leaves Month3 unset in the template.
                            if (sMethod == "C")
                            {
                                fr.SetValue("Month3", sMonth2);
                            }
                            else if (sMethod == "L")
                            {
                                fr.SetValue("Month3", sMonth1);
                            }

                            // Merges the dataset tables and the named values into the opened
                            // template workbook.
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
                // Out-of-memory errors are detected by their message text and get a shorter-range
                // hint. Every failure returns null, and ExportReport then sends nothing.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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
        private DataSet LoadData()
        {
            OpenDB();

            EmployeeProfileItem EmployeeProfileItem = new EmployeeProfileItem();

            EmployeeProfileItem.Groupby1 = ddlGroupby1.SelectedItem.Value.ToString().Trim();
            EmployeeProfileItem.Groupby2 = ddlGroupby2.SelectedItem.Value.ToString().Trim();

            //Get Year & Month
            string sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            string sMonth = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month;
            // Builds the yyyyMM range from the month before the session month up to the session
            // month. For month "05", iMonth1 is 4, DateFrom is year + "04", sMonth1 is "April",
            // DateTo is year + "05" and sMonth2 is "May".
            if (sMonth != "01")
            {
                int iMonth1 = int.Parse(sMonth) - 1;
                sMonth1 = GetMonth(iMonth1.ToString());
                // Pads single-digit months with a leading zero so that DateFrom always has six
                // characters.
                if (iMonth1 < 10)
                {
                    EmployeeProfileItem.DateFrom = sYear + "0" + iMonth1.ToString();
                }
                else
                {
                    EmployeeProfileItem.DateFrom = sYear + iMonth1.ToString();
                }
            }
            else
            {
                // January rolls back to December of the previous year. For month "01", DateFrom is
                // (year - 1) + "12" and sMonth1 is "December".
                int iYear = int.Parse(sYear) - 1;
                EmployeeProfileItem.DateFrom = iYear.ToString() + "12";
                sMonth1 = GetMonth("12");
            }

            // The session month is appended as it is, so the code expects it to already be two
            // digits.
            EmployeeProfileItem.DateTo = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + sMonth;
            sMonth2 = GetMonth(sMonth);

            sGB1 = ddlGroupby1.SelectedItem.Text.ToString().Trim();
            sGB2 = ddlGroupby2.SelectedItem.Text.ToString().Trim();

            Exclude0GrossWage = chbExclude.Checked;

            // The dataset returned is the connection's whole dataset, and this includes the
            // "StaffMovement" table that the adapter has just filled.
            adpStaffMove.OpenStaffMovement(ref DbConn, false, EmployeeProfileItem, "StaffMovement", sOption, sMethod, Exclude0GrossWage);
            return DbConn.dbDataSet;
        }
        /// <summary>
        /// Does nothing when CreateReport returns null, so the user sees only the error prompt.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string sFilename = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Exports to A4 and replaces all fonts with the exporter's
                                // standard fonts.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                // Only the first sheet is exported to PDF.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;

                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                // Rewinds the stream after writing. The body itself is sent from
                                // stream.ToArray(), and Content-Length is taken from the stream
                                // length.
                                stream.Position = 0;

                                Response.Clear();
                                // Sends the value of the hidden TokenValue field back as the
                                // "fileDownloadToken" cookie, together with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=StaffMovement.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End ends the request, so nothing else is rendered after
                                // the file.
                                Response.End();
                            }
                            break;
                        default:
                            // Fits the row heights to their content across the workbook before
                            // saving as .xlsx.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(stream, TFileFormats.Xlsx);
                            stream.Position = 0;

                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=StaffMovement.xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// The option and method must be set before exporting, because LoadData, the title and
        /// Month3 all read them.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            sOption = ddlOption.SelectedItem.Value.ToString();
            sMethod = ddlMethod.SelectedItem.Value.ToString();
            ExportReport(ReportFormat.Excel);
        }
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            sOption = ddlOption.SelectedItem.Value.ToString();
            sMethod = ddlMethod.SelectedItem.Value.ToString();
            ExportReport(ReportFormat.PDF);
        }
       #endregion

        #endregion
    }
}
