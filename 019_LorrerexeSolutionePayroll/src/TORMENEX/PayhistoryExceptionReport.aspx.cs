/*
 * Builds the pay-history exception report from a FlexCel template and either shows it in the
 * page's HTML viewer or sends it as an Excel, PDF or fixed-width text download. Page_Load copies
 * the period range, the employee-number range and the user id from the session into fields on
 * every request. CreateReport feeds those values, the company name and the PAYEX rows read by
 * LoadData into the template. All database reads go through the inherited DbConn, whose dataset
 * the report code and the text export keep reading after LoadData returns, so the order of the
 * OpenDB and CloseDB calls matters. ExportReport and the text export end the response once the
 * file is written.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using EO.Web;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.AspNet;
using FlexCel.Pdf;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using PayhistoryAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter;


namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class PayhistoryExceptionReport : EPayrollBasePage
    {
        /// <summary>
        /// Reads the company profile, of which GetCompanyName uses only the first row.
        /// </summary>
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Fills the PAYEX table in DbConn's dataset from the period and employee range.
        /// </summary>
        private PayhistoryAdapter adpPayhistory = new PayhistoryAdapter();
 
        /// <summary>
        /// These report criteria are copied from the session on every request, postbacks included,
        /// so an export clicked later reuses the same range the viewer showed.
        /// </summary>
        protected string strPeriodFrom = string.Empty;
        protected string strPeriodTo = string.Empty;
        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strUserId = string.Empty;

        /// <summary>
        /// Every session key read here must be present, or ToString throws before any report is
        /// built. The viewer is only filled on the first request; the export buttons rebuild the
        /// report themselves on their postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            strEmpNoFrom = Session["EmpNoFrom"].ToString().Trim();
            strEmpNoTo = Session["EmpNoTo"].ToString().Trim();
            strPeriodFrom = Session["PeriodFrom"].ToString().Trim();
            strPeriodTo = Session["PeriodTo"].ToString().Trim();
            strUserId = Session["UserId"].ToString().Trim();

            if (!Page.IsPostBack)
            {
                ExcelFile xls = CreateReport();

                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so the viewer shows the first sheet.
                    xls.ActiveSheet = 1;
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }

        /// <summary>
        /// Opens the connection, loads the company profile into CompanyTable and returns the
        /// trimmed COMPANY value of its first row, or an empty string when the adapter reports
        /// failure.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string strCompanyName = string.Empty;

            if (!adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            { return ""; }
            else
            {
                strCompanyName = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            }

            CloseDB();

            return strCompanyName;
        }

        /// <summary>
        /// MapPath in CreateReport resolves this name against the page's own folder, so the
        /// template must sit beside the page.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "PayhistoryExceptionReport.xls";
        }

        /// <summary>
        /// Opens the template, fills it and returns the workbook. When anything throws, it shows a
        /// message box and returns null, so every caller must check for null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string s_Filename = GetGenerateFilename();

                if (!string.IsNullOrEmpty(s_Filename))
                {
                    xls.Open(MapPath(s_Filename));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        // The company name is read first: GetCompanyName's OpenDB gives DbConn a new
                        // dataset, so after LoadData it would drop the PAYEX table read below.
                        fr.SetValue("CompanyName", GetCompanyName());
                        // LoadData hands back DbConn's own dataset, and AddTable exposes every
                        // table in it to the template, PAYEX included.
                        DataSet dsExport = new DataSet();
                        dsExport = LoadData();
                        if (dsExport != null)
                        {
                            fr.AddTable(dsExport);
                        }
                        // The date parts are unpadded numbers: the fifth of March gives Days "5"
                        // and Months "3", not "05" and "03".
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fr.SetValue("UserId", strUserId);
                        // For example, periods 202401 and 202403 give "From 202401 to 202403".
                        fr.SetValue("Period", "From " + strPeriodFrom + " to " + strPeriodTo);
                        fr.SetValue("EmpNoFrom", strEmpNoFrom);
                        fr.SetValue("EmpNoTo", strEmpNoTo);
                        // The count is read straight from DbConn's dataset, which still holds the
                        // PAYEX table that LoadData filled.
                        fr.SetValue("Count", DbConn.dbDataSet.Tables["PAYEX"].Rows.Count.ToString());

                        // Run expands the template in place, so the xls returned below is the
                        // filled report.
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
                // The out-of-memory case is found by searching the message text, and the user is
                // asked for a shorter range. Any other error shows its own message. Both paths
                // return null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                }
                return null;
            }
       }

        /// <summary>
        /// Loads PAYEX into DbConn's dataset for the period and employee range and returns that
        /// same dataset object, so later reads of DbConn.dbDataSet see these rows. Returns null
        /// when the adapter reports failure.
        /// </summary>
        private DataSet LoadData()
        {
            OpenDB();
            PayhisProfileItem pfItem = new PayhisProfileItem();
            pfItem.PeriodFrom = strPeriodFrom;
            pfItem.PeriodTo = strPeriodTo;
            pfItem.EmpNoFrom = strEmpNoFrom;
            pfItem.EmpNoTo = strEmpNoTo;
            if (!adpPayhistory.OpenPayExceptionTable(ref DbConn, false, "PAYEX", pfItem))
            {
                return null;
            }

            CloseDB();

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Excel is 1, so PDF is 2.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF }

        /// <summary>
        /// Rebuilds the report from scratch and streams it as a download, doing nothing when
        /// CreateReport returned null. Response.End stops the page so that no page HTML is appended
        /// to the file. In ASP.NET it does this by throwing ThreadAbortException, so no code after
        /// it in the request runs.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string s_Filename = GetGenerateFilename();
                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // The PDF uses A4 pages, and FontMapping lets FlexCel substitute the
                            // standard PDF fonts.
                            TPaperSize letter = TPaperSize.A4;
                            pdf.PageSize = new FlexCel.Core.TPaperDimensions(letter);
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            // Only the first sheet is exported to the PDF.
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.BeginExport(stream);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "PayhistoryExceptionReport.pdf");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/pdf";

                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                        }
                    }
                    else
                    {
                        // Row heights are autofitted across the workbook with an adjustment factor
                        // of 1, meaning no extra scaling, before the file is saved.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(stream);
                        stream.Position = 0;

                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + "PayhistoryExceptionReport.xls");
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("PayhistoryExceptionIndex.aspx");
        }

        /// <summary>
        /// Expects the period to start with four year digits followed by two month digits. For
        /// example, "202402" gives year 2024 and month 2 and returns "01-Feb-2024". A month outside
        /// 1 to 12 returns only "-2024". A string shorter than six characters makes Substring
        /// throw, and non-digits make int.Parse throw.
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            int iYear = int.Parse(sPeriod.Substring(0, 4));
            int iMonth = int.Parse(sPeriod.Substring(4, 2));

            string sBeginDate = string.Empty;

            switch (iMonth)
            {
                case 1: sBeginDate = "01-Jan";
                    break;
                case 2: sBeginDate = "01-Feb";
                    break;
                case 3: sBeginDate = "01-Mar";
                    break;
                case 4: sBeginDate = "01-Apr";
                    break;
                case 5: sBeginDate = "01-May";
                    break;
                case 6: sBeginDate = "01-Jun";
                    break;
                case 7: sBeginDate = "01-Jul";
                    break;
                case 8: sBeginDate = "01-Aug";
                    break;
                case 9: sBeginDate = "01-Sep";
                    break;
                case 10: sBeginDate = "01-Oct";
                    break;
                case 11: sBeginDate = "01-Nov";
                    break;
                case 12: sBeginDate = "01-Dec";
                    break;
            }

            return sBeginDate + "-" + iYear.ToString();
        }

        /// <summary>
        /// Reads the period the same way as GetBeginDate but returns the month's last day. February
        /// depends on the year: "202402" gives "29-Feb-2024" because 2024 is a leap year, while
        /// "202302" gives "28-Feb-2023".
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            int iYear = int.Parse(sPeriod.Substring(0, 4));
            int iMonth = int.Parse(sPeriod.Substring(4, 2));

            string sEndDate = string.Empty;

            switch (iMonth)
            {
                case 1: sEndDate = "31-Jan";
                    break;
                case 2:
                    if (DateTime.IsLeapYear(iYear))
                    { sEndDate = "29-Feb"; }
                    else
                    { sEndDate = "28-Feb"; }
                    break;
                case 3: sEndDate = "31-Mar";
                    break;
                case 4: sEndDate = "30-Apr";
                    break;
                case 5: sEndDate = "31-May";
                    break;
                case 6: sEndDate = "30-Jun";
                    break;
                case 7: sEndDate = "31-Jul";
                    break;
                case 8: sEndDate = "31-Aug";
                    break;
                case 9: sEndDate = "30-Sep";
                    break;
                case 10: sEndDate = "31-Oct";
                    break;
                case 11: sEndDate = "30-Nov";
                    break;
                case 12: sEndDate = "31-Dec";
                    break;
            }

            return sEndDate + "-" + iYear.ToString();
        }

        /// <summary>
        /// Reads only the last two characters, so "202411" and "11" both give "November". A value
        /// outside 1 to 12 gives an empty string, and a string shorter than two characters throws.
        /// </summary>
        public string GetMonthName(string strPeriod)
        {
            string month = strPeriod.Substring(strPeriod.Length - 2);
            switch (int.Parse(month))
            {
                case 1: month = "January";
                    break;
                case 2: month = "February";
                    break;
                case 3: month = "March";
                    break;
                case 4: month = "April";
                    break;
                case 5: month = "May";
                    break;
                case 6: month = "June";
                    break;
                case 7: month = "July";
                    break;
                case 8: month = "August";
                    break;
                case 9: month = "September";
                    break;
                case 10: month = "October";
                    break;
                case 11: month = "November";
                    break;
                case 12: month = "December";
                    break;
                default: month = "";
                    break;
            }
            return month;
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
        /// Builds the report only so that DbConn's dataset is refilled. It then writes the first
        /// table as fixed-width text: a header row of column labels, then every data row, each line
        /// ending in CRLF.
        /// </summary>
        protected void btnTXTExport_Click(object sender, EventArgs e)
        {
            CreateReport();

            StringBuilder stringBuilder = new StringBuilder();

            string itemvalue = "";
            string space = "";
            int width = 0;
            DataTable dataTable = new DataTable();
            // Clone copies the columns but no rows, so the labels can go in as the first row. The
            // table needs at least seven columns for the assignments below.
            dataTable = DbConn.dbDataSet.Tables[0].Clone();
            DataRow dr = dataTable.NewRow();
            dr[0] = "DEPARTMENT";
            dr[1] = "EMP_NO";
            dr[2] = "EMP_NAME";
            dr[3] = "NEW_SALARY";
            dr[4] = "SUPERFIELD03";
            dr[5] = "SUPERFIELD01";
            dr[6] = "HIRED_DATE";
            dataTable.Rows.Add(dr);
            foreach (DataRow row in DbConn.dbDataSet.Tables[0].Rows)
            {
                dataTable.ImportRow(row);
            }

            // Column widths are 45 characters for columns 0 and 2, 12 for column 1 and 30 for
            // columns 3 to 6. Any column past the seventh keeps the last width set, 30. Values are
            // padded with spaces up to the width but never cut, so a longer value pushes the later
            // columns right. For example, EMP_NO "E001" has 4 characters, so in width 12 it gets 8
            // spaces.
            for (int i = 0; i <= dataTable.Rows.Count - 1; i++)
            {
                for (int j = 0; j <= dataTable.Columns.Count - 1; j++)
                {
                    itemvalue = dataTable.Rows[i][j].ToString().Trim();
                    if (j == 0)
                    {
                        width = 45;
                    }
                    else if (j == 1)
                    {
                        width = 12;
                    }
                    else if (j == 2)
                    {
                        width = 45;
                    }
                    else if (j == 3)
                    {
                        width = 30;
                    }
                    else if (j == 4)
                    {
                        width = 30;
                    }
                    else if (j == 5)
                    {
                        width = 30;
                    }
                    else if (j == 6)
                    {
                        width = 30;
                    }

                    if (itemvalue.Length < width)
                    {
                        for (int k = 0; k < width - itemvalue.Length; k++)
                        {
                            space += " ";
                        }
                    }

                    stringBuilder.Append(itemvalue + space);
                    // Reset so the next cell's padding starts empty.
                    space = "";
                }
                stringBuilder.Append("\r\n");
            }

            Response.Clear();
            // The response was cleared just before, so only the text goes out, and Response.End
            // then keeps the page from rendering after it.
            Response.AddHeader("content-disposition", "attachment;filename=" + "PayException.txt");
            Response.Charset = "UTF8"; //UTF Encoding       
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.ContentType = "application/vnd.text";
            HtmlTextWriter htmlTextWriter = new HtmlTextWriter(new StringWriter());
            Response.Write(stringBuilder.ToString());
            Response.End();
        }
    }

}
