/*
 * Builds a report-writer report on the fly from the column definitions stored for the session's
 * report id. WriteToExcel uses Aspose.Cells to rewrite the shared Template/Fanatical.xls:
 * zero-based row 4 gets the headers, row 5 gets FlexCel <#EMPTRAX.column> tags and row 6 gets
 * total tags. CreateReport runs that rewrite and opens the template inside a static lock. It then
 * has LoadData fill EMPTRAX, career data and EMPTRAXSUM, and FlexCelReport merges them with header
 * values into the workbook. Page_Load shows the result in the FlexCel viewer on first load. The
 * Excel, PDF and text buttons rebuild the report and stream it as a download, and the text form is
 * laid out in fixed-width columns from the ColumnHead and EMPTRAX tables.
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

using System.Diagnostics;
using Lorrerex.Solution.Shared.Helpers;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using System.Data.SqlClient;
using System.Text;
using System.IO;
using EpayrollServiceLibrary;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.AspNet;
using FlexCel.Pdf;
using Lorrerex.Solution.Shared.Services;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Misc;
using Lorrerex.PayrollCore.Lib;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;

namespace Lorrerex.eSolution.ePayroll.Query
{
    public class ReportWriterReportF : EPayrollBasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Button btnExcel;
        protected Button btnPDF;
        protected Button btnSaveText;
        protected Button btnBack;
        protected FlexCelAspViewer FlexCelAspViewer1;

        /// <summary>
        /// Being static, this one lock is shared by every request in the application domain. It
        /// serializes the rewrite and reopen of the single template file on disk.
        /// </summary>
        private static readonly object templateLock = new object();

        ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        /// <summary>
        /// Selects the branch in ExportReport; Excel has no case of its own and falls to the
        /// default.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
            Text = 3
        }

        /// <summary>
        /// Of these settings, only sUserId and sReportId are read from session in this class.
        /// sExcludeExportHeader is forced to "0" in CreateTextFile, while sPeriod and sReportType
        /// are read with whatever value they hold, and an empty sReportType lets the text body be
        /// written.
        /// </summary>
        protected string sCycle = string.Empty;
        protected string sPeriod = string.Empty;
        protected string sUserId = string.Empty;
        protected string sReportId = string.Empty;
        protected string sReportType = string.Empty;
        protected string sTempTable = string.Empty;
        protected string sGroupby1 = string.Empty;
        protected string sGroupby2 = string.Empty;
        protected string sGroupby1Desc = string.Empty;
        protected string sGroupby2Desc = string.Empty;
        protected string sGrandTotal = string.Empty;
        protected string sIncludeResign = string.Empty;
        protected string sPeriodFrom = string.Empty;
        protected string sPeriodTo = string.Empty;
        protected string sOrigCycle = string.Empty;
        protected string sExcludeExportHeader = string.Empty;
        protected string sRetrieveLatestCareer = string.Empty;

        /// <summary>
        /// Session sUserId and sReportId must be set before this page is requested, because
        /// ToString on a missing key throws. The report is built here only on the first request;
        /// button postbacks rebuild it through ExportReport.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sUserId = Session["sUserId"].ToString();
            sReportId = Session["sReportId"].ToString();

            if (!Page.IsPostBack)
            {
                ExcelFile xls = CreateReport();

                try
                {
                    if (xls != null)
                    {
                        // FlexCel sheet numbers start at 1, so this selects the first sheet.
                        xls.ActiveSheet = 1;

                        // Images produced for the HTML rendering are placed under the
                        // application's images/Flexcel folder, built from the solution name.
                        FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");

                        FlexCelAspViewer1.HtmlExport.Workbook = xls;
                    }
                }
                catch (Exception ex)
                {
                    MsgBox.MsgPrompt(Page, ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Opens DbConn, loads the company profile into CompanyTable and returns the trimmed
        /// COMPANY value of its first row. It returns an empty string when the adapter reports
        /// failure, and a successful load is expected to have at least one row.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();

            string CompanyName = string.Empty;
            bool Check = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!Check)
            {
                return "";
            }

            DataRow Dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            CompanyName = Dr["COMPANY"].ToString().Trim();

            CloseDB();

            return CompanyName;
        }

        /// <summary>
        /// This path is relative to the page folder. CreateReport maps it with Page.MapPath and
        /// WriteToExcel maps the same text with Server.MapPath, so both address the one template
        /// file.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "Template/Fanatical.xls";
        }

        /// <summary>
        /// Returns a merged workbook, or null after any message has been shown; callers treat null
        /// as nothing to display or send. The template must be rewritten by WriteToExcel before it
        /// is opened. Both steps sit under templateLock so another request cannot rewrite the file
        /// between this request's write and open. The merge then works on the opened xls object
        /// outside the lock.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                // Create Excel file object
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                // WriteToExcel rewrites the shared template, so writing and opening it are done
                // by one request at a time.

                //Load Excel template and copy to Excel file object
                string sFileName = GetGenerateFilename();

                if (sFileName != "")
                {
                    lock (templateLock)
                    {
                        try
                        {
                            // Write Report to the Temp Excel
                            WriteToExcel();
                        }
                        catch (Exception exp)
                        {
                            // Any failure while rewriting the template, including a bad report id
                            // or width, is reported as a busy message. Report creation then stops
                            // without opening the file.
                            ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('System busy.Please try again later!')</script>");
                            return null;
                        }

                        xls.Open(Page.MapPath(sFileName));
                    }

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ReportDataSet = new DataSet();

                        // LoadData returns null when the EMPTRAX table cannot be opened. That path
                        // returns null here without a message.
                        ReportDataSet = LoadData();

                        if (ReportDataSet != null)
                        {
                            fr.AddTable(ReportDataSet);

                            // The following are the report header info
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                            // TOTAL feeds the "Total: <#TOTAL>" text that WriteToExcel places in
                            // the first cell of the totals row. For example, 42 EMPTRAX rows print
                            // "Total: 42". The EMPTRAX table must exist for this check.
                            if (ReportDataSet != null && ReportDataSet.Tables["EMPTRAX"].Rows.Count > 0) fr.SetValue("TOTAL", ReportDataSet.Tables["EMPTRAX"].Rows.Count);
                            else fr.SetValue("TOTAL", 0);
                            fr.SetValue("UserId", sUserId);

                            // Run expands the tag row written by WriteToExcel once per EMPTRAX row
                            // and resolves the sum tags from EMPTRAXSUM.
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
            catch (Exception exp)
            {
                // Failures whose message mentions OutOfMemoryException trigger a garbage
                // collection and a prompt to narrow the date range. Any other message is shown as
                // it is.
                if (exp.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, exp.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Zero-based rows 4, 5 and 6 are the header, detail-tag and totals rows, which are sheet
        /// rows 5 to 7. Each ColumnHead row for the report fills one column, or two for CPFEMP. The
        /// workbook is saved back over the template only when at least one column row exists.
        /// </summary>
        public void WriteToExcel()
        {
            string absFilePath = string.Empty;

            int headerRow = 4;
            int rowIndex = 5;
            int totalRow = 6;
            absFilePath = Server.MapPath("Template/Fanatical.xls");

            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();

            workbook.Open(absFilePath);

            // Sheet 1
            Aspose.Cells.Worksheets worksheets = workbook.Worksheets;
            Aspose.Cells.Worksheet worksheet = worksheets[0];
            Aspose.Cells.Cells cells = worksheet.Cells;

            // Columns 0 to 49 of the three rows are emptied and their borders removed before the
            // new layout is written. This keeps a layout left by an earlier report from showing
            // through.
            for (int col = 0; col < 50; col++)
            {
                cells[headerRow, col].PutValue("", true);
                cells[headerRow, col].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.None;

                cells[rowIndex, col].PutValue("", true);
                cells[rowIndex, col].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.None;

                cells[totalRow, col].PutValue("", true);
                cells[totalRow, col].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.None;
            }

            ReportWriterProfileItem Report_Item = new ReportWriterProfileItem();
            // int.Parse throws on a non-numeric session report id. The exception reaches
            // CreateReport, which shows the busy message.
            Report_Item.ReportId = int.Parse(sReportId);

            OpenDB();
            // This loads the report's column definitions into DbConn's dataset under the name
            // ColumnHead, which the following code reads directly.
            bool Check = adpReportWriter.OpenReportDetailTable(ref DbConn, false, Report_Item, "ColumnHead");

            int iColumnHeadRowCount = DbConn.dbDataSet.Tables["ColumnHead"].Rows.Count;
            // This is written before the column loop, so column 0 of the totals row holds the
            // count label. If the first report column comes from P_HTRX, its sum tag replaces that
            // label.
            cells[totalRow, 0].PutValue("Total: <#TOTAL>");

            if (iColumnHeadRowCount > 0)
            {
                // isCPF turns true at the CPFEMP column and stays true, shifting every later
                // column one cell right to make room for the second CPF column. For example,
                // columns NAME, CPFEMP and BASIC land in columns 0, 1–2 and 3.
                bool isCPF = false;
                for (int j = 0; j < DbConn.dbDataSet.Tables["ColumnHead"].Rows.Count; j++)
                {
                    DataRow Dr = DbConn.dbDataSet.Tables["ColumnHead"].Rows[j];

                    // WIDTH must parse as a float; an empty or non-numeric value throws and ends
                    // in the busy message.
                    float width = float.Parse(Dr["WIDTH"].ToString());
                    string header = Dr["Header"].ToString().Trim();

                    if (Dr["COLUMNNAME"].ToString().Trim() != "CPFEMP")
                    {
                        if (isCPF)
                        {
                            worksheet.Cells.SetColumnWidth(j + 1, width);
                            cells[headerRow, j + 1].PutValue(header, true);
                            cells[headerRow, j + 1].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                            // Hyphens and spaces in the column name become underscores to form the
                            // tag, so GROSS PAY-1 becomes <#EMPTRAX.GROSS_PAY_1>. The text export
                            // applies the same mapping when it looks up values.
                            cells[rowIndex, j + 1].PutValue("<#EMPTRAX." + Dr["COLUMNNAME"].ToString().Trim().Replace("-", "_").Replace(" ", "_") + ">", true);

                            // Columns from P_HTRX are laid out as amounts: a centered header, a
                            // right-aligned value and a <#EMPTRAXSUM.name_SUM> tag in the totals
                            // row. Other columns are left-aligned and get no total.
                            if (Dr["TABLENAME"].ToString() == "P_HTRX")
                            {
                                cells[headerRow, j + 1].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;

                                cells[rowIndex, j + 1].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;

                                cells[totalRow, j + 1].PutValue("<#EMPTRAXSUM." + Dr["COLUMNNAME"].ToString().Trim().Replace("-", "_").Replace(" ", "_") + "_SUM>", true);
                            }
                            else
                            {
                                cells[headerRow, j + 1].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;

                                cells[rowIndex, j + 1].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;
                            }

                            cells[totalRow, j + 1].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                            cells[headerRow, j + 1].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        }
                        else
                        {
                            // This is the unshifted placement for columns that come before any
                            // CPFEMP column.
                            worksheet.Cells.SetColumnWidth(j, width);
                            cells[headerRow, j].PutValue(header, true);
                            cells[headerRow, j].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                            cells[rowIndex, j].PutValue("<#EMPTRAX." + Dr["COLUMNNAME"].ToString().Trim().Replace("-", "_").Replace(" ", "_") + ">", true);

                            if (Dr["TABLENAME"].ToString() == "P_HTRX")
                            {
                                cells[headerRow, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;

                                cells[rowIndex, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;

                                cells[totalRow, j].PutValue("<#EMPTRAXSUM." + Dr["COLUMNNAME"].ToString().Trim().Replace("-", "_").Replace(" ", "_") + "_SUM>", true);
                            }
                            else
                            {
                                cells[headerRow, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;

                                cells[rowIndex, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;
                            }

                            cells[totalRow, j].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                            cells[headerRow, j].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        }
                    }

                    // CPFEMP expands into two columns of the same width: Employee CPF bound to
                    // CPF_EE and Employer CPF bound to CPF_ER in the next cell. Each gets its own
                    // sum tag whatever its table name; the table name only sets alignment.
                    if (Dr["COLUMNNAME"].ToString().Trim() == "CPFEMP")
                    {
                        isCPF = true;

                        worksheet.Cells.SetColumnWidth(j, width);
                        cells[headerRow, j].PutValue("Employee CPF", true);
                        cells[headerRow, j].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells[rowIndex, j].PutValue("<#EMPTRAX.CPF_EE>", true);

                        cells[totalRow, j].PutValue("<#EMPTRAXSUM.CPF_EE_SUM>", true);
                        cells[totalRow, j].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                        if (Dr["TABLENAME"].ToString() == "P_HTRX")
                        {
                            cells[headerRow, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;

                            cells[rowIndex, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                        }
                        else
                        {
                            cells[headerRow, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;

                            cells[rowIndex, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;
                        }
                        cells[headerRow, j].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                        worksheet.Cells.SetColumnWidth(j + 1, width);
                        cells[headerRow, j + 1].PutValue("Employer CPF", true);
                        cells[headerRow, j + 1].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells[rowIndex, j + 1].PutValue("<#EMPTRAX.CPF_ER>", true);

                        cells[totalRow, j + 1].PutValue("<#EMPTRAXSUM.CPF_ER_SUM>", true);
                        cells[totalRow, j + 1].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                        if (Dr["TABLENAME"].ToString() == "P_HTRX")
                        {
                            cells[headerRow, j + 1].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;

                            cells[rowIndex, j + 1].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                        }
                        else
                        {
                            cells[headerRow, j + 1].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;

                            cells[rowIndex, j + 1].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;
                        }
                        cells[headerRow, j + 1].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    }
                }

                // Saving over the template produces the file that CreateReport opens next. With no
                // ColumnHead rows nothing is saved, so the file keeps the layout it last had.
                workbook.Save(absFilePath);
            }

            // Every process named Excel on the server is first asked to close its main window and
            // is killed if that request returns false.
            KillProcess("Excel");
        }

        /// <summary>
        /// Any exception stops the loop at the process that raised it and is discarded, so report
        /// creation carries on.
        /// </summary>
        public void KillProcess(string processName)
        {
            Process p = new Process();
            try
            {
                foreach (Process pr in Process.GetProcessesByName(processName))
                {
                    if (!pr.CloseMainWindow())
                    {
                        pr.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Fills DbConn's dataset in order. First comes EMPTRAX for report type F, then the career
        /// data the adapter reads through the two DataTables, then EMPTRAXSUM computed from the
        /// loaded EMPTRAX table. The return value depends only on the first call: null if EMPTRAX
        /// could not be opened, otherwise the whole DbConn dataset.
        /// </summary>
        protected DataSet LoadData()
        {
            OpenDB();


            ReportWriterProfileItem Report_Item = new ReportWriterProfileItem();
            Report_Item.ReportId = int.Parse(Session["sReportId"].ToString());
            Report_Item.ReportType = "F";
            DataTable dtCareerInfo = new DataTable();
            DataTable CareerInfoData = new DataTable();
            bool CheckMain = adpReportWriter.OpenTempTransTable(dtCareerInfo, CareerInfoData, ref DbConn, false, Report_Item, "", "", "", "", "EMPTRAX");
            if (CheckMain == false) return null;
            bool CheckCareer = adpReportWriter.OpenEmpTraxTable(dtCareerInfo, CareerInfoData, ref DbConn, false, Report_Item, "EMPTABLE", "", "", "", "", "", "", "", "", "F");

            // EMPTRAXSUM supplies the values for the <#EMPTRAXSUM.*_SUM> tags written into the
            // totals row.
            bool CheckSum = adpReportWriter.OpenTranSumTable(ref DbConn, false, "EMPTRAXSUM", DbConn.dbDataSet.Tables["EMPTRAX"]);
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Runs the full CreateReport pipeline again for the postback, then streams the result in
        /// the chosen format. When CreateReport returns null nothing is sent, and the page
        /// re-renders with any message already registered. Each branch ends with Response.End,
        /// which stops the request once the download is written.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            // Create Excel file object
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream s = new MemoryStream())
                {
                    string FileName = GetGenerateFilename();

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            // Export Excel to PDF
                            using (FlexCelPdfExport p = new FlexCelPdfExport())
                            {
                                // A4 landscape; only the active sheet, the first one, goes into
                                // the PDF.
                                p.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                p.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                p.Workbook = xls;
                                // ExportFull the excel file to PDF in memory stream
                                p.BeginExport(s);
                                p.ExportSheet();
                                p.EndExport();

                                // Give the PDF to the user
                                s.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                                Response.AddHeader("Content-Length", s.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(s.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;

                        case ReportFormat.Text:
                            // The text file is built from the ColumnHead and EMPTRAX tables left
                            // in DbConn by the CreateReport call above.
                            string textPath = CreateTextFile(DbConn);
                            FileStream fss = new FileStream(textPath, FileMode.Open);
                            long FileSize = fss.Length;

                            byte[] bytes = new byte[(int) FileSize];
                            fss.Read(bytes, 0, (int) FileSize);
                            fss.Close();
                            File.Delete(textPath);
                            // The text file's name is a temp name plus .txt, and creating that
                            // temp name also created an empty file. Deleting the path without .txt
                            // removes that empty file too.
                            File.Delete(textPath.Substring(0, textPath.Length - ".txt".Length));

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.txt");
                            Response.AddHeader("Content-Length", bytes.Length.ToString());
                            Response.ContentEncoding = Encoding.Unicode;
                            Response.ContentType = "text/plain";

                            // BinaryWrite sends the bytes exactly as read from the file.
                            Response.BinaryWrite(bytes);

                            Response.Flush();
                            Response.End();

                            break;

                        default:
                            // Row heights are autofitted across the workbook before saving. This
                            // is also the path for any format other than PDF or Text.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            // Give the excel file to the user
                            xls.Save(s);
                            s.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                            Response.AddHeader("Content-Length", s.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";

                            Response.BinaryWrite(s.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes a fixed-width text file in which each ColumnHead row gives a column width and
        /// every value is padded or cut to fit. The line width red is the larger of 120 and the sum
        /// of all widths. Widths of 30, 40 and 20 sum to 90, so lines are 120 wide, while widths
        /// totalling 150 make them 150. Returns the .txt path, which the caller reads and deletes.
        /// </summary>
        private string CreateTextFile(DbConnect dbConn)
        {
            StreamWriter tw;
            Library payrollLib = new Library();
            string sDateTime = string.Empty;
            string sTemp = string.Empty;
            string ReportTitle = string.Empty;
            string CycleText = string.Empty;
            string UserText = string.Empty;
            string sHeader = string.Empty;
            string ColumnName = string.Empty;
            string sValue = string.Empty;
            int Totals = 0;
            // GetTempFileName already creates an empty file under that name, so appending .txt
            // names a second file, and that second file is the one written.
            string FileName = System.IO.Path.GetTempFileName() + ".txt";
            // Minimum width for reports without width setting
            int red = 120;
            string ReportHeader = GetCompanyName();
            // With this forced to "0", the header block and the footer are both written whenever
            // the body is.
            sExcludeExportHeader = "0";

            // Get Text and Line table
            System.Data.DataTable ColumnHead_Table = dbConn.dbDataSet.Tables["ColumnHead"];
            System.Data.DataTable EMPTRAX_Table = dbConn.dbDataSet.Tables["EMPTRAX"];

            //Calculate total report char width
            int Total_Width = 0;
            for (int i = 0; i < ColumnHead_Table.Rows.Count; i++)
                Total_Width += Convert.ToInt32(ColumnHead_Table.Rows[i]["Width"].ToString());

            red = Total_Width > red ? Total_Width : red;
            tw = new StreamWriter(File.Create(FileName), Encoding.ASCII);

            // Header, rows and footer are written only when sReportType is empty or not F.
            // Otherwise the file is created empty and its path is still returned.
            if (string.IsNullOrEmpty(sReportType) || sReportType.Trim() != "F")
            {
                if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader.Trim() != "1")
                {
                    // First Line: Report Header
                    ReportHeader = !string.IsNullOrEmpty(ReportHeader) ? ReportHeader.Trim() : "";
                    Total_Width = ReportHeader.Length;
                    if (Total_Width > red)
                        tw.WriteLine(ReportHeader.Substring(0, red));
                    else
                        tw.WriteLine(ReportHeader.PadRight(red));

                    // Second Line: Period and print date/time
                    sPeriod = !string.IsNullOrEmpty(sPeriod) ? sPeriod.Trim() : "";
                    // The period takes 95 characters and the print time fills the remaining red
                    // minus 95. At the minimum width of 120, the time gets 25 characters: the
                    // 22-character dd/MM/yyyy hh:mm:ss tt text plus 3 spaces.
                    sPeriod = sPeriod.Length > 95 ? sPeriod.Substring(0, 95) : sPeriod.PadRight(95);
                    sDateTime = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt").PadRight(red - 95);
                    Total_Width = sPeriod.Length + sDateTime.Length;
                    sTemp = sPeriod + sDateTime;
                    if (Total_Width > red)
                        tw.WriteLine(sTemp.Substring(0, red));
                    else
                        tw.WriteLine(sTemp.PadRight(red));

                    // Third Line: Report Title, Cycle, User
                    sTemp = string.Empty;
                    ReportTitle = Session["ReportTitle"] != null ? "REPORT TITLE: " + Session["ReportTitle"].ToString().Trim() : "REPORT TITLE: ";
                    // The title is fixed at 70 characters and the cycle at 25. The user text is
                    // left as it is, and the joined line is then cut or padded to red.
                    ReportTitle = ReportTitle.Length > 70 ? ReportTitle.Substring(0, 70) : ReportTitle.PadRight(70);
                    CycleText = Session["sCycleText"] != null ? "CYCLE: " + Session["sCycleText"].ToString().Trim() : "CYCLE: ";
                    CycleText = CycleText.Length > 25 ? CycleText.Substring(0, 25) : CycleText.PadRight(25);
                    UserText = Session["sUserId"] != null ? "User ID: " + Session["sUserId"].ToString().Trim() : "User ID: ";
                    Total_Width = ReportTitle.Length + CycleText.Length + UserText.Length;
                    sTemp = ReportTitle + CycleText + UserText;
                    if (Total_Width > red)
                        tw.WriteLine(sTemp.Substring(0, red));
                    else
                        tw.WriteLine(sTemp.PadRight(red));

                    // Fourth Line Print Columns Heading
                    sTemp = string.Empty;
                    for (int i = 0; i < ColumnHead_Table.Rows.Count; i++)
                    {
                        // Get width for current columns
                        Totals = Convert.ToInt32(ColumnHead_Table.Rows[i]["Width"].ToString());

                        // Get value from heading table
                        sHeader = !(ColumnHead_Table.Rows[i]["Header"] == null || ColumnHead_Table.Rows[i]["Header"].ToString().Length <= 0)
                                              ? ColumnHead_Table.Rows[i]["Header"].ToString()
                                              : "-";

                        // Combine the header into Line
                        sHeader = sHeader.Length > Totals ? sHeader.Substring(0, Totals) : sHeader.PadRight(Totals);
                        sTemp += sHeader;
                    }

                    // -- Write heading Line to file --
                    tw.WriteLine(sTemp);

                    // Separator line
                    sTemp = string.Empty;
                    // The separator is a run of red hyphens.
                    sTemp = sTemp.PadRight(red, '-');
                    tw.WriteLine(sTemp);
                }

                // Second Lines and more line from current resultset (dataset)
                for (int resultCount = 0; resultCount < EMPTRAX_Table.Rows.Count; resultCount++)
                {
                    sTemp = string.Empty;
                    for (int i = 0; i < ColumnHead_Table.Rows.Count; i++)
                    {
                        // Get total display length from 'heading Table'
                        Totals = Convert.ToInt32(ColumnHead_Table.Rows[i]["Width"].ToString());

                        // Get column name from 'heading Table'
                        ColumnName = !(ColumnHead_Table.Rows[i]["ColumnName"] == null ||
                        ColumnHead_Table.Rows[i]["ColumnName"].ToString().Length <= 0)
                            ? ColumnHead_Table.Rows[i]["ColumnName"].ToString().Trim().Replace("-", "_").Replace(" ", "_")
                            : "";
                        // CPFEMP maps only to CPF_EE, so the text output shows the employee amount
                        // in that one column. Unlike the Excel layout, no employer column is
                        // added.
                        if (ColumnName == "CPFEMP")
                            ColumnName = "CPF_EE";

                        // Get value based on column name and fit to column width
                        sValue = EMPTRAX_Table.Rows[resultCount][ColumnName] != null ? EMPTRAX_Table.Rows[resultCount][ColumnName].ToString().Trim() : "";
                        // With width 8, ABCDEFGHIJ becomes ABCDEFGH and ABC becomes ABC followed
                        // by five spaces.
                        sValue = sValue.Length > Totals ? sValue.Substring(0, Totals) : sValue.PadRight(Totals);
                        sTemp += sValue;
                    }

                    // Print this line info to file
                    tw.WriteLine(sTemp);
                }

                // Footer format
                if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader.Trim() != "1")
                {
                    sTemp = string.Empty;
                    sTemp = sTemp.PadRight(red, '-');
                    tw.WriteLine(sTemp);

                    //Total Count
                    sTemp = string.Empty;
                    // The footer ends with the EMPTRAX row count; after the if, a single-space
                    // line closes the body.
                    sTemp = "Total Count: " + EMPTRAX_Table.Rows.Count.ToString();
                    tw.WriteLine(sTemp);
                }
                sTemp = " ";
                tw.WriteLine(sTemp);
            }

            // Close file
            tw.Close();

            // Return file path
            return FileName;
        }

        /// <summary>
        /// Renames a fresh temp file to carry a .pdf extension and writes the stream's bytes into
        /// it. The stream is closed in every case, and any exception goes only to debug output.
        /// </summary>
        private String CreateFile(MemoryStream s)
        {
            string TempFileName = string.Empty;
            string FilePath = string.Empty;

            if (s != null)
            {
                try
                {
                    // Create temp file
                    TempFileName = System.IO.Path.GetTempFileName();

                    // Append PDF to temp file name
                    string strExtension = ".pdf";
                    System.IO.File.Move(TempFileName, TempFileName + strExtension);
                    TempFileName += strExtension;

                    // Write PDF stream to file
                    Byte[] bytes = s.ToArray();
                    System.IO.File.WriteAllBytes(TempFileName, bytes);
                }
                catch (Exception exp)
                {
                    System.Diagnostics.Debug.WriteLine(exp.ToString());
                }
                finally
                {
                    if (s != null)
                        s.Close();
                }
            }

            return FilePath;
        }

        /// <summary>
        /// Each export button rebuilds the report from scratch through ExportReport with its own
        /// format.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnSaveText_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Text);
        }

        /// <summary>
        /// Copies the current report id and trimmed title into the _Back session keys, then
        /// redirects to the index page. Both source keys must be set, or ToString throws.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Session["ReportId_Back"] = Session["sReportId"].ToString();
            Session["ReportTitle_Back"] = Session["ReportTitle"].ToString().Trim();
            Response.Redirect("ReportWriterIndex.aspx");
        }
    }
}
