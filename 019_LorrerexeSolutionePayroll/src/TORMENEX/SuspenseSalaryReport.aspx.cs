/*
 * Fills a spreadsheet template with suspense salary data and header values, then shows the result
 * in an in-page viewer or sends it as an Excel or PDF download. Page_Load copies the period,
 * employee number range and user id from session into fields, so it must run before CreateReport
 * or LoadData read them. On first load CreateReport opens the template, adds the tables from
 * LoadData and the company name, runs the report and hands the workbook to the viewer. The export
 * buttons call ExportReport, which builds the report again and writes it to the response, ending
 * the request.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class SuspenseSalaryReport :EPayrollBasePage
    {
        /// <summary>
        /// One adapter instance per page object, used by GetCompanyName each time the report is
        /// built.
        /// </summary>
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        /// <summary>
        /// Filled from session on every request in Page_Load; LoadData and the report header values
        /// read these fields.
        /// </summary>
        protected string strPeriod = string.Empty;
        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strUserId = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on postbacks too, and a missing session key makes ToString throw
            // NullReferenceException before any report work starts.
            strPeriod = Session["strPeriod"].ToString();           
            strEmpNoFrom = Session["strEmpNoFrom"].ToString();
            strEmpNoTo = Session["strEmpNoTo"].ToString();
            strUserId = Session["sUserId"].ToString();

            // The viewer is filled only on first load; export button postbacks build their own
            // workbook in ExportReport.
            if (!Page.IsPostBack)
            {
                ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so this selects the first sheet for
                    // display.
                    xls.ActiveSheet = 1;
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }

        protected string GetCompanyName()
        {
            OpenDB();
            string strCompanyname = string.Empty;
            if (!adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            {
                return "";
            }
            // Takes COMPANY from the first row only, trimmed; the table must hold at least one row
            // or Rows[0] throws.
            strCompanyname = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();

            CloseDB();
            return strCompanyname;
        }

        private string GetGenerateFilename()
        {            
                // A relative name that CreateReport resolves with MapPath against the page's
                // folder.
                return ("SuspenseSalaryReport.xls");         
        }

        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string strResourceName = GetGenerateFilename();

                // An empty name skips building and shows a template error instead.
                if (!String.IsNullOrEmpty(strResourceName))
                {
                    xls.Open(MapPath(strResourceName));
                    using (FlexCelReport frp = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        // LoadData returns the shared DbConn data set holding EMPTABLE and
                        // TRXTABLE; AddTable registers them for the template, and on null the
                        // report still runs without those tables.
                        ds = LoadData();
                        if (ds != null)
                            frp.AddTable(ds);
                        frp.SetValue("CompanyName", GetCompanyName());

                        // Date parts are passed as unpadded strings, so the fifth of March gives
                        // Days "5" and Months "3".
                        frp.SetValue("Days", DateTime.Now.Day.ToString());
                        frp.SetValue("Months", DateTime.Now.Month.ToString());
                        frp.SetValue("Years", DateTime.Now.Year.ToString());
                        frp.SetValue("Time", DateTime.Now.ToLongTimeString());
                        frp.SetValue("UserId", Session["sUserId"].ToString());
                        frp.SetValue("Period", strPeriod );
                        // A range of A001 to A050 appears as "A001 to A050".
                        frp.SetValue("EmpNo", strEmpNoFrom + " to " + strEmpNoTo);

                        // Paging is "P" only when the session value sPage trims to "1"; any other
                        // value gives an empty string.
                        if (Session["sPage"].ToString().Trim() == "1")
                        {
                            frp.SetValue("Paging", "P");
                        }
                        else
                        {
                            frp.SetValue("Paging", "");
                        }

                        // Run fills the opened template in place, so the same xls object is
                        // returned.
                        frp.Run(xls);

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
                // Out-of-memory is recognised only by the exception message containing the type
                // name; both branches show a prompt and return null, so callers must check for
                // null.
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

        /// <summary>
        /// Load the suspense salary data
        /// </summary>
        private DataSet LoadData()
        {
            OpenDB();
            PaymentProfileItem paymentProfileItem = new PaymentProfileItem();
            paymentProfileItem.PeriodTo = strPeriod;
            paymentProfileItem.EmpNoFrom = strEmpNoFrom;
            paymentProfileItem.EmpNoTo = strEmpNoTo;
             
            PaymentAdapter adpPayment = new PaymentAdapter();
            if (!adpPayment.OpenTableSuspenseSalaryTable(ref DbConn, false, paymentProfileItem, 
                "EMPTABLE", "TRXTABLE"))
            {
                return null;
            }
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Explicit values 1 and 2; ExportReport treats anything other than PDF as Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        public void ExportReport(ReportFormat reportFormat)
        {
            // Builds a fresh workbook from the current session-derived fields rather than reusing
            // the viewer's copy; null means CreateReport already showed a message.
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string strResourceName = this.GetGenerateFilename();

                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // Renders the first sheet onto A4 pages, mapping every font to a
                            // standard PDF font.
                            TPaperSize paperSize = TPaperSize.A4;
                            pdf.PageSize = new TPaperDimensions(paperSize);
                            pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            // The whole stream is written with a matching Content-Length, then
                            // Response.End stops the rest of the page from rendering into the
                            // download.
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=SuspenseSalary.pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                        }
                    }
                    else
                    {
                        // Row heights are refitted across the workbook before saving, with an
                        // adjustment factor of 1.
                        xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
                        xls.Save(ms);

                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=SuspenseSalary.xls");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }

        /// <summary>
        /// Returns to the index page, where the session values used here are chosen.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("SuspenseSalaryIndex.aspx");
        }

        /// <summary>
        /// Get Month Name
        /// </summary>
        /// <param name="strPeriod">Period ending with the two-digit month</param>
        /// <returns>The month's name, or an empty string</returns>
        public string GetMonthName(string strPeriod)
        {
            // Reads only the last two characters, so "P-07" gives "07", parsed to 7 and returned
            // as "July"; numbers outside 1 to 12 give "", a non-numeric ending throws
            // FormatException, and input shorter than two characters throws
            // ArgumentOutOfRangeException.
            string strMonth = strPeriod.Substring(strPeriod.Length - 2);
            switch (Int32.Parse(strMonth))
            {
                case 1:
                    strMonth = "January";
                    break;
                case 2:
                    strMonth = "February";
                    break;
                case 3:
                    strMonth = "March";
                    break;
                case 4:
                    strMonth = "April";
                    break;
                case 5:
                    strMonth = "May";
                    break;
                case 6:
                    strMonth = "June";
                    break;
                case 7:
                    strMonth = "July";
                    break;
                case 8:
                    strMonth = "August";
                    break;
                case 9:
                    strMonth = "September";
                    break;
                case 10:
                    strMonth = "October";
                    break;
                case 11:
                    strMonth = "November";
                    break;
                case 12:
                    strMonth = "December";
                    break;
                default:
                    strMonth = "";
                    break;
            }
            return strMonth;
        }

        /// <summary>
        /// Sends the workbook as an .xls download.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Sends the first sheet as an A4 PDF download.
        /// </summary>
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }
    }
}
