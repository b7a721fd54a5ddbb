/*
 * Builds the new-hire and resignation report by filling the Excel template
 * NewHiredResignReport.xls through FlexCelReport. It uses the period and department range that
 * EmpHeadCountIndex left in session. LoadData fills the shared DbConn dataset with HR and RESIGN
 * tables, and CreateReport adds that dataset and header values such as company name, run time,
 * user and date bounds. On the first request the filled workbook is shown in the page viewer. The
 * export buttons call CreateReport again and stream the result as an xls or A4-landscape pdf
 * attachment. GetBeginDate and GetEndDate turn a yyyyMM period into the first-day and last-day
 * strings placed in the heading.
 */
using FlexCel.AspNet;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;

namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class EmpHeadCountReport : EPayrollBasePage
    {
        /// <summary>
        /// Chooses the output in ExportReport; any value other than PDF takes the Excel path.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // These keys are written by EmpHeadCountIndex.btnPreview_Click; every one must be
            // present, since ToString is called on each session value.
            strPeriodFrom = Session["PeriodFrom"].ToString().Trim();
            strPeriodTo = Session["PeriodTo"].ToString().Trim();
            strDepFrom = Session["DepFrom"].ToString().Trim();
            strDepTo = Session["DepTo"].ToString().Trim();
            strDepFromDescr = Session["DepFromDescr"].ToString().Trim();
            strDepToDescr = Session["DepToDescr"].ToString().Trim();
            strUserId = Session["UserId"].ToString().Trim();
         

            // The report is built and shown only on the first request; postbacks from the export
            // buttons rebuild it inside ExportReport instead.
            if (!Page.IsPostBack)
            {
                ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so this shows the first sheet.
                    xls.ActiveSheet = 1;
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }

        CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        protected string strPeriodFrom = string.Empty;
        protected string strPeriodTo = string.Empty;
        protected string strUserId = string.Empty;
        protected string strDepFrom = string.Empty;
        protected string strDepTo = string.Empty;
        protected string strDepFromDescr = string.Empty;
        protected string strDepToDescr=string.Empty;
        protected string strPeriod=string.Empty;
        /// <summary>
        /// Returns the COMPANY value of the first company-profile row, or "" when the table cannot
        /// be opened.
        /// </summary>
        protected string GetCompanyName()
        {
            this.OpenDB();
            String CompName = String.Empty;
            if (!adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            {
                return "";
            }
            // Needs at least one company row; Rows[0] on an empty table throws, and CreateReport's
            // catch then reports the message.
            CompName = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            this.CloseDB();
            return CompName;
        }

        /// <summary>
        /// A fixed template name, resolved next to this page by Page.MapPath in CreateReport and
        /// also used by ExportReport.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "NewHiredResignReport.xls";
        }

        /// <summary>
        /// Opens the template, adds data and named values, and runs the report into the same
        /// workbook. It returns null after showing a message on any failure, so callers skip
        /// display or export.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                ExcelFile xls = new XlsFile(true);
                String fileName = GetGenerateFilename();

                if (!String.IsNullOrEmpty(fileName))
                {
                    xls.Open(Page.MapPath(fileName));

                    using (FlexCelReport rep = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();

                        // LoadData returns the connection's whole dataset; AddTable registers each
                        // table by its name (HR, RESIGN) so the template's named ranges can bind
                        // to them.
                        ds = LoadData();

                        if (ds != null)
                            rep.AddTable(ds);

                        // Each SetValue name is a report variable that the template refers to by
                        // that name.
                        rep.SetValue("CompanyName", GetCompanyName());

                        // Day, month and year are unpadded; for example, 5 March gives "5" and
                        // "3".
                        rep.SetValue("Days", DateTime.Now.Day.ToString());
                        rep.SetValue("Months", DateTime.Now.Month.ToString());
                        rep.SetValue("Years", DateTime.Now.Year.ToString());
                        rep.SetValue("Time", DateTime.Now.ToLongTimeString());
                        rep.SetValue("UserId", strUserId);
                        // For example, "From 202401 to 202406".
                        rep.SetValue("PeriodFromAndTo", "From " + strPeriodFrom + " to " + strPeriodTo);
                        // From "202401" this gives "01-Jan-2024"; DateTo from "202402" gives
                        // "29-Feb-2024".
                        rep.SetValue("DateFrom", GetBeginDate(strPeriodFrom));
                        rep.SetValue("DateTo", GetEndDate(strPeriodTo));
                        rep.SetValue("DepFrom", strDepFromDescr);
                        rep.SetValue("DepTo", strDepToDescr);         
                        // Run fills the opened template in place, so the same xls object is
                        // returned.
                        rep.Run(xls);
                        return xls;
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
                // The out-of-memory case is recognised only by the text of the message; it prompts
                // for a shorter range, while other errors show their own message.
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
        /// Copies the session ranges into one PayhisProfileItem, which both adapter calls use to
        /// fill the HR and RESIGN tables of DbConn.dbDataSet.
        /// </summary>
        private DataSet LoadData()
        {
            this.OpenDB();
            
            PayhisProfileItem objPayhisProfileItem = new PayhisProfileItem();
            PayhistoryAdapter adpPayhis = new PayhistoryAdapter();
            objPayhisProfileItem.PeriodFrom = strPeriodFrom;
            objPayhisProfileItem.PeriodTo = strPeriodTo;
            objPayhisProfileItem.DepFrom = strDepFrom;
            objPayhisProfileItem.DepTo = strDepTo;

         
            adpPayhis.NewHiredEmployeeTable(ref DbConn, false, "HR", objPayhisProfileItem);

            adpPayhis.ResignedEmployeeTable(ref DbConn, false, "RESIGN", objPayhisProfileItem);

            this.CloseDB();

            // The dataset is still returned after CloseDB, and its tables stay readable in memory.
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Rebuilds the report, renders it into a MemoryStream in the chosen format, and writes it
        /// as an attachment that replaces the page response.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream mem = new MemoryStream())
                {
                    String fileName = this.GetGenerateFilename();

                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            TPaperSize paperSize = new TPaperSize();
                            // A4 turned to landscape.
                            paperSize = TPaperSize.A4_Rotated;
                            pdf.PageSize = new TPaperDimensions(paperSize);
                            // Applies FlexCel's ReplaceAllFonts mapping to every font in the PDF.
                            pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.BeginExport(mem);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            // The stream is rewound after writing; Content-Length is taken from
                            // its full length.
                            mem.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=EmployeeHeadCount.pdf");
                            Response.AddHeader("Content-Length", mem.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(mem.ToArray());
                            Response.Flush();
                            // Ends the response so no page markup follows the file bytes.
                            Response.End();

                        }
                    }
                    else
                    {
                        // Autofits row heights across the workbook with an adjustment factor of 1
                        // before saving, so the downloaded file's rows fit their contents.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                        xls.Save(mem);
                        mem.Position = 0;

                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=EmployeeHeadCount.xls");
                        Response.AddHeader("Content-Length", mem.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(mem.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns to the selection page; the session values written there remain.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("EmpHeadCountIndex.aspx");
        }
        /// <summary>
        /// Takes characters 0–3 as the year and 4–5 as the month of a yyyyMM period; for example,
        /// "202403" gives "01-Mar-2024". A month outside 1–12 leaves gat empty, giving "-2024", and
        /// input shorter than six characters throws.
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            int iPeriodYear;
            int iPeriodMonth;
            string gat = string.Empty;

            //'get year and month
            iPeriodYear = int.Parse(sPeriod.Substring(0, 4));
            iPeriodMonth = int.Parse(sPeriod.Substring(4, 2));

            switch (iPeriodMonth)
            {
                case 1:
                    {
                        gat = "01-Jan";
                        break;
                    }

                case 2:
                    {
                        gat = "01-Feb";
                        break;
                    }

                case 3:
                    {
                        gat = "01-Mar";
                        break;
                    }

                case 4:
                    {
                        gat = "01-Apr";
                        break;
                    }


                case 5:
                    {
                        gat = "01-May";
                        break;
                    }

                case 6:
                    {
                        gat = "01-Jun";
                        break;
                    }

                case 7:
                    {
                        gat = "01-Jul";
                        break;
                    }

                case 8:
                    {
                        gat = "01-Aug";
                        break;
                    }


                case 9:
                    {
                        gat = "01-Sep";
                        break;
                    }

                case 10:
                    {
                        gat = "01-Oct";
                        break;
                    }

                case 11:
                    {
                        gat = "01-Nov";
                        break;
                    }

                case 12:
                    {
                        gat = "01-Dec";
                        break;
                    }

            }
            return gat + "-" + iPeriodYear.ToString();
        }
        /// <summary>
        /// Gives the last day of the period's month; for example, "202404" gives "30-Apr-2024".
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            int iPeriodYear;
            int iPeriodMonth;
            string gat = string.Empty;

            //''get year and month
            iPeriodYear = int.Parse(sPeriod.Substring(0, 4));
            iPeriodMonth = int.Parse(sPeriod.Substring(4, 2));

            switch (iPeriodMonth)
            {
                case 1:

                    {
                        gat = "31-Jan"; //            'Jan31
                        break;
                    }

                case 2:

                    {
                        // February's length follows the period year: "202402" gives "29-Feb-2024"
                        // and "202302" gives "28-Feb-2023".
                        if (DateTime.IsLeapYear(iPeriodYear) == true)
                        {
                            gat = "29-Feb"; //            'Feb29
                        }
                        else
                        {
                            gat = "28-Feb"; //            'Feb28
                        }
                        break;
                    }

                case 3:

                    {
                        gat = "31-Mar";
                        break;
                    }

                case 4:

                    {
                        gat = "30-Apr";
                        break;
                    }

                case 5:

                    {
                        gat = "31-May";
                        break;
                    }

                case 6:

                    {
                        gat = "30-Jun";
                        break;
                    }

                case 7:

                    {
                        gat = "31-Jul";
                        break;
                    }

                case 8:

                    {
                        gat = "31-Aug";
                        break;
                    }


                case 9:

                    {
                        gat = "30-Sep";
                        break;
                    }

                case 10:

                    {
                        gat = "31-Oct";
                        break;
                    }

                case 11:

                    {
                        gat = "30-Nov";
                        break;
                    }

                case 12:

                    {
                        gat = "31-Dec";
                        break;
                    }

            }


            return gat + "-" + iPeriodYear.ToString();
        }
        /// <summary>
        /// Reads only the last two characters as the month, so "202411" gives "November"; any value
        /// outside 1–12 gives "", and non-digits throw in Convert.ToInt32.
        /// </summary>
        public string GetMonthName(string strPeriod)
        {
            string strMthName;
            strMthName = Convert.ToString(strPeriod.Substring(strPeriod.Length - 2));

            switch (Convert.ToInt32(strMthName))
            {
                case 1:
                    {
                        strMthName = "January";
                        break;
                    }

                case 2:
                    {
                        strMthName = "February";
                        break;
                    }
                case 3:
                    {
                        strMthName = "March";
                        break;
                    }
                case 4:
                    {
                        strMthName = "April";
                        break;
                    }
                case 5:
                    {
                        strMthName = "May";
                        break;
                    }
                case 6:
                    {
                        strMthName = "June";
                        break;
                    }
                case 7:
                    {
                        strMthName = "July";
                        break;
                    }
                case 8:
                    {
                        strMthName = "August";
                        break;
                    }
                case 9:
                    {
                        strMthName = "September";
                        break;
                    }
                case 10:
                    {
                        strMthName = "October";
                        break;
                    }
                case 11:
                    {
                        strMthName = "November";
                        break;
                    }
                case 12:
                    {
                        strMthName = "December";
                        break;
                    }
                default:
                    {
                        strMthName = "";
                        break;
                    }
            }
            return strMthName;
        }
        /// <summary>
        /// Streams the report as an Excel attachment.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }
        /// <summary>
        /// Streams the report as a PDF attachment.
        /// </summary>
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }
    }
}
