/*
 * Builds a bank mode checking report from an Excel template and either shows it in the page viewer
 * or streams it back as an XLS or PDF download. Page_Load copies the filter values that
 * BankModeCheckingIndex stored in Session into the protected fields on every request, including
 * postbacks. CreateReport uses those fields: LoadData fetches the BANK table, GetCompanyName
 * fetches the header name, and FlexCelReport merges both into the template. On the first load the
 * workbook goes to FlexCelAspViewer1. The export buttons call ExportReport, which runs
 * CreateReport again and writes the result to the response.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.IO;
using System.Data;
using System.Data.OleDb;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Utility;
using Lorrerex.WebUtil;
using FlexCel;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using PayhistoryAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter;

namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class BankModeCheckReport : EPayrollBasePage
    {
        #region "private variables"

        /// <summary>
        /// Adapters are created once per page instance and only read data into DbConn's dataset
        /// under a table name that the caller chooses.
        /// </summary>
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        private PayhistoryAdapter adpPayhistory = new PayhistoryAdapter();

        #endregion

        #region "Protected variables"
        /// <summary>
        /// Each of these filter fields is filled from Session in Page_Load before any report code
        /// reads it.
        /// </summary>
        protected string strPeriodFrom = string.Empty;
        protected string strPeriodTo = string.Empty;
        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strUserId = string.Empty;
        protected string strCycle = string.Empty;
        protected string strMonth = string.Empty;
        /// <summary>
        /// Selects the branch in ExportReport: PDF takes the FlexCelPdfExport path, and any other
        /// value, Excel included, saves the workbook as XLS.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #endregion

        #region Page Load Event
        /// <summary>
        /// Description : Page Load Event
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //check from sesson in check
            strEmpNoFrom = Session["EmpNoFrom"].ToString().Trim();
            // Every key must already be in Session, which BankModeCheckingIndex.btnPreview_OnClick
            // sets before redirecting here; a missing key makes ToString throw on null.
            strEmpNoTo = Session["EmpNoTo"].ToString().Trim();
            strPeriodFrom = Session["PeriodFrom"].ToString().Trim();
            strPeriodTo = Session["PeriodTo"].ToString().Trim();
            strUserId = Session["UserId"].ToString().Trim();
            strCycle = Session["Cycle"].ToString().Trim();
            strMonth = Session["Month"].ToString().Trim();

            // The preview is built only on the first request; export postbacks rebuild the
            // workbook through ExportReport, so the data is queried again for each export.
            if (!Page.IsPostBack)
            {
                FlexCel.Core.ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so this shows the first sheet.
                    xls.ActiveSheet = 1;
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }
        #endregion

        #region "Get Company Name"
        /// <summary>
        /// Description : Get Company Name
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            // Loads the company profile into DbConn's dataset as CompanyTable; only the first
            // row's COMPANY column is used.
            if (!adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            {
                return "";
            }
            string sCompanyName = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            CloseDB();
            return sCompanyName;
        }
        #endregion

        #region "Get Generate Filename"
        /// <summary>
        /// Description : Get Generate Filename
        /// </summary>
        private string GetGenerateFilename()
        {
            // The template name is relative and is resolved with MapPath against this page's
            // folder, so the file must sit next to the page.
            return "BankModeCheckingReport.xls";
        }
        #endregion

        #region "Create Report to Preview"
        /// <summary>
        /// Returns the filled workbook, or null when the template path is empty or any step throws;
        /// in both cases a message box has already been queued on the page.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                //Reference flexcel library
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                //Get Template
                string filePath = GetGenerateFilename();
                if (!string.IsNullOrEmpty(filePath))
                {
                    xls.Open(MapPath(filePath));
                    // AddTable registers each table of the dataset by its own name, so BANK
                    // becomes a data source the template can use; the SetValue calls add single
                    // values that the template can reference by name.
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsResult = new DataSet();
                        // LoadData runs before GetCompanyName, so dsResult keeps the dataset
                        // holding BANK before the next connection is opened.
                        dsResult = LoadData();

                        if (dsResult != null)
                        {
                            fr.AddTable(dsResult);
                        }

                        fr.SetValue("CompanyName", GetCompanyName());
                        // Date and time come from the server clock at the moment the report is
                        // built; Days and Months are not zero-padded, so 5 March becomes "5" and
                        // "3".
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fr.SetValue("UserId", strUserId);
                        // For example, periods 202401 and 202403 give "From 202401 to 202403".
                        fr.SetValue("Period", "From " + strPeriodFrom + " to " + strPeriodTo);
                        fr.SetValue("EmpNoFrom", strEmpNoFrom);
                        fr.SetValue("EmpNoTo", strEmpNoTo);
                        fr.SetValue("Month", strMonth);
                        // Count is read from the dataset LoadData returned: GetCompanyName opens a
                        // new connection, whose dataset does not hold the BANK table.
                        fr.SetValue("Count", dsResult.Tables["BANK"].Rows.Count.ToString());
                        fr.Run(xls);
                        return xls;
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
                // The out-of-memory case is recognised by searching the message text for that
                // word, not by the exception type; it forces a garbage collection and asks the
                // user for a shorter range.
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
        #endregion
        /// <summary>
        /// Passes the Session filters to OpenBankModeTable through a PayhisProfileItem; the rows
        /// land in DbConn.dbDataSet as table BANK, and that dataset object is returned after the
        /// connection is closed.
        /// </summary>
        private DataSet LoadData()
        {
            OpenDB();
            PayhisProfileItem itmPayhis = new PayhisProfileItem();
            itmPayhis.PeriodFrom = strPeriodFrom;
            itmPayhis.PeriodTo = strPeriodTo;
            itmPayhis.EmpNoFrom = strEmpNoFrom;
            itmPayhis.EmpNoTo = strEmpNoTo;
            itmPayhis.Cycle = strCycle;

            if (!adpPayhistory.OpenBankModeTable(ref DbConn, false, "BANK",  itmPayhis))
            {
                return null;
            }
            CloseDB();
            return DbConn.dbDataSet;
        }

        #region ExportReport

        /// <summary>
        /// Called from both export buttons; when CreateReport returns null nothing is written, and
        /// the page renders normally with its error prompt.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            //Create template
            FlexCel.Core.ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    //Get Generate Filename
                    string fileName = GetGenerateFilename();
                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // PDF output uses A4 pages and replaces the standard fonts, and only
                            // the active sheet, set to 1 here, is exported.
                            TPaperSize paper = TPaperSize.A4;
                            pdf.PageSize = new TPaperDimensions(paper);
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;

                            //Export the data to pdf format.
                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            //Clear response and add header
                            ms.Position = 0;
                            // Response.Clear drops any page markup buffered so far, so the body
                            // holds only the file bytes written below.
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=BankModeCheckingReport.pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                        }
                    }
                    else
                    {
                        // Row heights are recalculated across the workbook before saving, so
                        // wrapped cells in the XLS keep the height their merged data needs.
                        xls.AutofitRowsOnWorkbook(true, true, 1f);

                        //Save to memory stream
                        xls.Save(ms);

                        //Clear response and add header
                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=BankModeCheckingReport.xls");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                    }


                    //Write the stream back to response  
                    Response.BinaryWrite(ms.ToArray());
                    Response.Flush();
                    // Response.End stops page processing after the flush, so the page's own HTML
                    // is not added to the downloaded file.
                    Response.End();
                }
            }
        }

        #endregion

        #region "Event button back click"
        /// <summary>
        /// Description : Back Button Event
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Goes back to the filter page; the Session values stay set, so opening this page
            // again reuses the same filters.
            Response.Redirect("BankModeCheckingIndex.aspx");
        }
        #endregion

        #region "Get Start Date of every month"
        /// <summary>
        /// Description : Check Month then Return Start Date
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            // The period must start with a four-digit year and a two-digit month; for example,
            // "201903" gives year 2019 and month 3 and returns "01-Mar-2019". Input shorter than
            // six characters throws ArgumentOutOfRangeException, and non-digit input throws
            // FormatException.
            int iYear = int.Parse(sPeriod.Substring(0, 4));
            int iMonth = int.Parse(sPeriod.Substring(4, 2));
            string sResult = string.Empty;

            // A month outside 1–12 matches no case, so only "-" plus the year is returned, for
            // example "-2019".
            switch (iMonth)
            {
                case 1:
                    sResult = "01-Jan";
                    break;
                case 2:
                    sResult = "01-Feb";
                    break;
                case 3:
                    sResult = "01-Mar";
                    break;
                case 4:
                    sResult = "01-Apr";
                    break;
                case 5:
                    sResult = "01-May";
                    break;
                case 6:
                    sResult = "01-Jun";
                    break;
                case 7:
                    sResult = "01-Jul";
                    break;
                case 8:
                    sResult = "01-Aug";
                    break;
                case 9:
                    sResult = "01-Sep";
                    break;
                case 10:
                    sResult = "01-Oct";
                    break;
                case 11:
                    sResult = "01-Nov";
                    break;
                case 12:
                    sResult = "01-Dec";
                    break;
            }

            return sResult + "-" + iYear.ToString();
        }
        #endregion

        #region "Get End Date of every month"
        /// <summary>
        /// Description : Check Month then Return End Date
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            int iYear = int.Parse(sPeriod.Substring(0, 4));
            int iMonth = int.Parse(sPeriod.Substring(4, 2));
            string sResult = string.Empty;
            

            switch (iMonth)
            {
                case 1:
                    sResult = "31-Jan";
                    break;
                case 2:
                    // February uses the leap-year rule on the parsed year: "202402" gives
                    // "29-Feb-2024", while "202302" gives "28-Feb-2023".
                    if (DateTime.IsLeapYear(iYear))
                    {
                        sResult = "29-Feb";
                    }
                    else
                    {
                        sResult = "28-Feb";
                    }
                    break;
                case 3:
                    sResult = "31-Mar";
                    break;
                case 4:
                    sResult = "30-Apr";
                    break;
                case 5:
                    sResult = "31-May";
                    break;
                case 6:
                    sResult = "30-Jun";
                    break;
                case 7:
                    sResult = "31-Jul";
                    break;
                case 8:
                    sResult = "31-Aug";
                    break;
                case 9:
                    sResult = "30-Sep";
                    break;
                case 10:
                    sResult = "31-Oct";
                    break;
                case 11:
                    sResult = "30-Nov";
                    break;
                case 12:
                    sResult = "31-Dec";
                    break;
            }
            return sResult + "-" + iYear.ToString();
        }
        #endregion

        #region "Get Month"
        /// <summary>
        /// Description : Check Month then Return Month Name
        /// </summary>
        public string GetMonthName(string strPeriod)
        {
            // Only the last two characters are read, so "201911" gives "November", while a
            // five-character "20191" reads "91" and falls to the default empty string.
            string strResult = strPeriod.Substring(strPeriod.Length -2);

            switch (int.Parse(strResult))
            {
                case 1:
                    strResult = "January";
                    break;
                case 2:
                    strResult = "February";
                    break;
                case 3:
                    strResult = "March";
                    break;
                case 4:
                    strResult = "April";
                    break;
                case 5:
                    strResult = "May";
                    break;
                case 6:
                    strResult = "June";
                    break;
                case 7:
                    strResult = "July";
                    break;
                case 8:
                    strResult = "August";
                    break;
                case 9:
                    strResult = "September";
                    break;
                case 10:
                    strResult = "October";
                    break;
                case 11:
                    strResult = "November";
                    break;
                case 12:
                    strResult = "December";
                    break;
                default:
                    strResult = "";
                    break;
            }

            return strResult;
        }
        #endregion

        #region Export Buttons
        /// <summary>
        /// Both export handlers run on postback, after Page_Load has reloaded the filter fields
        /// from Session.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }
        #endregion
    }
}
