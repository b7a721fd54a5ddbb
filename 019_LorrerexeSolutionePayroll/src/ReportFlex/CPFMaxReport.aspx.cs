/*
 * Builds the CPF max report by filling a spreadsheet template with employee and CPF rows, shows it
 * in a FlexCel HTML viewer, and lets the user download it as Excel or PDF. The criteria come from
 * session keys that CPFMaxReportIndex sets before it redirects here. On the first request
 * Page_Load calls CreateReport, which calls LoadData; LoadData fills the shared DbConn.dbDataSet
 * through CPFMaxAdapter, and Clear_Employee then prunes EMPTABLE against CPFMAX. The finished
 * workbook is kept in Session["CPFMax_Report"]. The export buttons read it back from there, so an
 * export only produces a file after a first load has built the workbook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Text;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class CPFMaxReport : EPayrollBasePage
    {
        /// <summary>
        /// Kept as a field and used only by GetCompanyName.
        /// </summary>
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        /// <summary>
        /// Selects which branch ExportReport takes.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 };
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request. Export-button postbacks reuse the
            // workbook stored in session and do not query the database again.
            if (!IsPostBack)
            {
                #region Load report into flexcelViewer (Generate report)
                FlexCel.Core.ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    // The viewer keeps no workbook between requests, so the session copy is what
                    // ExportReport reads on later postbacks.
                    Session["CPFMax_Report"] = xls;
                    xls.ActiveSheet = 1; //set the sheet tab that will be shown in html mode to sheet 1.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
                #endregion Load report into flexcelViewer (Generate report)
            }
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Opens the page connection and loads the company profile into the "CompanyTable" table.
        /// It then reads the trimmed COMPANY column of the first row. It returns "" when the
        /// adapter reports failure.
        /// </summary>
        protected string GetCompanyName()
        {
            this.OpenDB();
            string Companyname = string.Empty;
            bool comapnyinfo = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (comapnyinfo == false)
                return "";
            DataRow comRow = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            Companyname = comRow["COMPANY"].ToString().Trim();
            this.CloseDB();
            return Companyname;
        }

        /// <summary>
        /// Maps a numeric month string to its English name, for example "7" to "July". Numbers
        /// outside 1–12 give "". A non-numeric string makes int.Parse throw, and CreateReport's
        /// catch then shows that message.
        /// </summary>
        protected string GetMonth(string sMonth)
        {
            int month = int.Parse(sMonth);
            switch (month)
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
        /// The path is relative to this page and is resolved with MapPath, both here and in
        /// ExportReport.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "Template/CPFMaxReport.xls";
        }

        /// <summary>
        /// Opens the template, registers the loaded data set and named values with a FlexCelReport,
        /// and runs the report into the workbook. Failures are shown through MsgBox and return
        /// null, so Page_Load leaves the viewer without a workbook.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string sTemp = GetGenerateFilename();
                if (!string.IsNullOrEmpty(sTemp))
                {
                    xls.Open(MapPath(sTemp));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        // The empty DataSet is replaced at once by the one LoadData returns.
                        DataSet Rptds = new DataSet();
                        Rptds = LoadData();
                        if (Rptds != null)
                        {
                            // The tables of the data set, such as EMPTABLE and CPFMAX, are handed
                            // to the report under their table names.
                            fr.AddTable(Rptds);
                        }

                        fr.SetValue("CompanyName", GetCompanyName());

                        // Joins the month name and the year, for example sMonth "7" gives "July"
                        // followed by a space and the session year.
                        fr.SetValue("Period", GetMonth(Session["sMonth"].ToString()) + " " + Session["sYear"].ToString());
                        // The generation date is passed as separate day, month and year values,
                        // with the time as a long time string.
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                        fr.SetValue("UserId", Session["sUserId"].ToString());

                        // sPage is "0" when the group checkbox on the index page was unchecked,
                        // and that gives an empty Paging value. Any other value gives "P".
                        if (Session["sPage"].ToString().Trim() == "0")
                            fr.SetValue("Paging", "");
                        else
                            fr.SetValue("Paging", "P");

                        // Fills the opened template in place, so the same xls object is the
                        // finished report.
                        fr.Run(xls);

                        return xls;
                    }
                }

                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;

            }
            catch (Exception ex)
            {
                // The test looks for the text "OutOfMemoryException" in the message, not at the
                // exception type. On a match it forces a collection and asks for a shorter range.
                // Every other error shows its own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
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
        /// Loads the report data into the shared connection data set. It builds an employee-number
        /// range from session, loads employees into EMPTABLE, and then loads CPFMAX rows in summary
        /// or detail form. Clear_Employee prunes the employees before the data set itself, not a
        /// copy, is returned.
        /// </summary>
        private DataSet LoadData()
        {
            // Empties the rows of every table already in the shared data set, so rows from earlier
            // loads do not reach the report.
            DbConn.dbDataSet.Clear();
            this.OpenDB();

            EmployeeProfileItem listCriteria = new EmployeeProfileItem();

            listCriteria.EmpNoFrom = Session["sEmpNoFrom"].ToString();
            listCriteria.EmpNoTo = Session["sEmpNoTo"].ToString();

            CPFMaxAdapter adpCPFMax = new CPFMaxAdapter();
            adpCPFMax.OpenEmployeeTable(ref DbConn, false, listCriteria, "EMPTABLE");

            // sOption comes from ddlOption on the index page. "S" loads the summary form and "D"
            // loads the detail form.
            if (Session["sOption"].ToString().Trim() == "S")
            {
                adpCPFMax.OpenCPFbySummary(ref DbConn, false, Session["sYear"].ToString(), Session["sMonth"].ToString(), listCriteria, "CPFMAX", "Temp");
            }
            if (Session["sOption"].ToString().Trim() == "D")
            {
                adpCPFMax.OpenCPFbyDetail(ref DbConn, false, Session["sYear"].ToString(), Session["sMonth"].ToString(), listCriteria, "CPFMAX", "Temp");
            }

            // Must run after CPFMAX is loaded, because the pruning looks up each employee in that
            // table.
            Clear_Employee(ref DbConn);

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Streams the session workbook as a file download. If the session holds no workbook,
        /// nothing is written and the page simply posts back.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = Session["CPFMax_Report"] as ExcelFile;
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string sTemp = GetGenerateFilename();

                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:

                            // Row heights are refit across the whole workbook before saving, with
                            // a factor parsed from "1".
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xls.Save(stream);

                            stream.Position = 0;

                            // Clears any buffered page output so that the response carries only
                            // the file bytes.
                            Response.Clear();

                            Response.AddHeader("Content-Disposition", "attachment; filename=CPFMaxReport.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = @"application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());

                            Response.Flush();
                            // Response.End stops the page after the file is sent, so no page HTML
                            // is added to the download. In ASP.NET it does this by throwing a
                            // ThreadAbortException.
                            Response.End();

                            break;
                        case ReportFormat.PDF:

                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {
                                // PDF output is set to rotated A4, which is landscape.
                                pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                pdfExport.FontMapping = TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1; //set the sheet that will be exported
                                pdfExport.Workbook = xls;

                                // Once created, you must call BeginExport.
                                pdfExport.BeginExport(stream);
                                // Only sheet 1 goes into the PDF, because ActiveSheet was set to 1
                                // just above.
                                pdfExport.ExportSheet(); // This exports the active sheet
                                pdfExport.EndExport();

                                stream.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=CPFMaxReport.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = @"application/pdf";
                                Response.BinaryWrite(stream.ToArray());

                                Response.Flush();
                                Response.End();
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns to the criteria page, where a new selection can be made.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("CPFMaxReportIndex.aspx");
        }
        
        /// <summary>
        /// Keeps only the EMPTABLE rows that have at least one CPFMAX row whose EMP_CODE equals the
        /// trimmed EMP_NO, and whose FUND_LEVY, trimmed and upper-cased, is CLASS1, PR or PR_ER. A
        /// kept row gets ROW_COUNT set to its number of CPFMAX matches. For example, an employee
        /// with three CPFMAX rows and FUND_LEVY "pr " stays with ROW_COUNT "3".
        /// </summary>
        private void Clear_Employee(ref DbConnect DbConn)
        {
            DataTable dtEmployee = DbConn.dbDataSet.Tables["EMPTABLE"];
            DataTable DTCPFMax = DbConn.dbDataSet.Tables["CPFMAX"];

            DataRow[] dEmp = null;

            for (int i = 0; i < dtEmployee.Rows.Count; i++)
            {
                DataRow dr = dtEmployee.Rows[i];
                // Apostrophes are doubled so that an EMP_NO containing a quote still forms a valid
                // Select filter literal.
                dEmp = DTCPFMax.Select("EMP_CODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                if (dEmp.Length == 0)
                {
                    dtEmployee.Rows.Remove(dr);
                    // Removing a row shifts the next row into index i. Stepping back makes the
                    // loop examine that row instead of skipping it.
                    i--;
                }
                else
                {
                    if (dr["FUND_LEVY"].ToString().Trim().ToUpper() != "CLASS1" &&
                        dr["FUND_LEVY"].ToString().Trim().ToUpper() != "PR" &&
                        dr["FUND_LEVY"].ToString().Trim().ToUpper() != "PR_ER")
                    {
                        dtEmployee.Rows.Remove(dr);
                        i--;
                    }
                    else
                    {
                        dr["ROW_COUNT"] = dEmp.Length.ToString();
                    }
                }
            }

            // Commits the removals and ROW_COUNT edits, so the rows no longer show as modified.
            dtEmployee.AcceptChanges();           
            // Removing EMPTABLE and adding the same table object back moves it to the end of the
            // data set's table collection.
            DbConn.dbDataSet.Tables.Remove("EMPTABLE");           
            DbConn.dbDataSet.Tables.Add(dtEmployee);

        }

    }
}
