/*
 * Builds a payroll report-writer workbook from a profile kept in session, shows it in a FlexCel
 * viewer and sends it back as an Excel, PDF or fixed-width text download. On the first request
 * Page_Load calls CreateReport_Thet, which gets a DataSet through LoadData. Under a shared lock,
 * WriteToExcel then rewrites the chosen template file with Aspose.Cells so it holds FlexCel tags
 * and named bands for the number of group-by levels, and FlexCel opens and runs that template. The
 * result is kept in Session["ReportWriter_xls"]. The export buttons post back and ExportReport
 * reads it from there; the text format is rebuilt from the ReportDTL and Result tables but still
 * needs the stored workbook to be present.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Net.Mail;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using System.Data.OracleClient;
using System.IO;
using System.Diagnostics;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterReport_NTL : Core.EPayrollBasePage
    {
        private Adapters.ReportWriterAdapter adpReportWriter = new Adapters.ReportWriterAdapter();
        /// <summary>
        /// Used only by GetCompanyName, to load the dataset table "CompanyTable".
        /// </summary>
        private Adapters.CompanynameAdapter adpCompanyname = new Adapters.CompanynameAdapter();
        private Adapter.FlexReportAdapter adpFlexReport = new Adapter.FlexReportAdapter();
        private Lorrerex.eSolution.ePayroll.BAL.ReportWriterBAL ReportWriterAdapterNew = new Lorrerex.eSolution.ePayroll.BAL.ReportWriterBAL();
        /// <summary>
        /// The report profile read from Session["ReportWriterProfileItem"] at the start of every
        /// request. FilePath, WriteToExcel, CreateReport_Thet, LoadData and CreateTextFile all read
        /// its group-by, paging, total and header settings, so it must be set before any of them
        /// runs.
        /// </summary>
        private BO.ReportWriter itemReportWriter;
        private BO.AccessToken accesstoken;
        /// <summary>
        /// Static, so one lock object is shared by every request in the application domain; it
        /// serializes the rewrite of the template files on disk, which all users share.
        /// </summary>
        private static readonly object TemplateFileLock = new object();
        /// <summary>
        /// Builds the report only on the first GET. The export buttons post back and work from the
        /// workbook stored in session, so a postback never calls CreateReport_Thet again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request so a message from an earlier failure does not stay on
            // screen after a later postback.
            txtMessage.Text = string.Empty;
            // A missing or differently typed session entry gives null here rather than an
            // exception; any exception that follows from it while building the report is caught
            // below and shown as text.
            itemReportWriter = Session["ReportWriterProfileItem"] as BO.ReportWriter;
            // The token every page hands the services (it names the SQL server they find the company's database by).
            accesstoken = GetAccessToken();
            try
            {
                if (!Page.IsPostBack)
                {
                    // Runs LoadData, the template rewrite and the FlexCel report in one call; any
                    // exception from them lands in the catch below.
                    FlexCel.Core.ExcelFile xls = CreateReport_Thet();
                    // The stored workbook is what ExportReport later exports. If CreateReport_Thet
                    // throws, these lines are skipped and any workbook stored by an earlier
                    // request stays in session.
                    Session["ReportWriter_xls"] = null;
                    Session["ReportWriter_xls"] = xls;
                    if (xls != null)
                    {
                        // FlexCel numbers sheets from 1, so this makes the first sheet the one the
                        // HTML viewer renders.
                        xls.ActiveSheet = 1;
                        FlexCelAspViewer1.HtmlExport.Workbook = xls;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception's message text is shown; the stack trace is dropped.
                txtMessage.Text = ex.Message;
            }
            // The message box appears only when something above wrote text into it.
            txtMessage.Visible = !String.IsNullOrEmpty(txtMessage.Text);
        }

        /// <summary>
        /// Opens the page's connection, asks the adapter to load the company profile into
        /// "CompanyTable" and returns the trimmed COMPANY value of its first row. It returns an
        /// empty string when the adapter reports failure, and Rows[0] throws if the table comes
        /// back with no rows.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();
            string data = string.Empty;
            if (!adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            {
                return "";
            }
            data = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            base.CloseDB();
            return data;
        }
        /// <summary>
        /// Ends every local process with the given name. Each one is first asked to close its main
        /// window, and only those for which CloseMainWindow returns false (for example a process
        /// with no main window) are killed; a process that accepted the close request is left to
        /// exit on its own. Any exception, such as access being denied, is swallowed, so the caller
        /// never learns whether a process survived.
        /// </summary>
        public void KillProcess(string processName)
        {
            Process myproc = new Process();
            try
            {
                //get the process
                foreach (Process thisproc in Process.GetProcessesByName(processName))
                {
                    //now we're going to see if the process closed properly or not
                    if (!thisproc.CloseMainWindow())
                        //kill the process if its still there after closing
                        thisproc.Kill();
                }
            }
            catch (Exception ex)
            {
                //if the process didn't close, catch the error
            }
        }
        /// <summary>
        /// Values 1 to 3 pick the download type in ExportReport. Any value other than PDF or Text,
        /// Excel included, falls through to the default .xls branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
            Text = 3
        }

        /// <summary>
        /// Sends the workbook built on the first request as a file download in the requested
        /// format. When the session no longer holds a workbook, nothing is written and the postback
        /// renders the page as usual. Each branch ends with Response.End, which aborts the rest of
        /// the request, so the break statements after it are not reached in a normal run.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = Session["ReportWriter_xls"] as FlexCel.Core.ExcelFile;
            // The connection is opened and then replaced by the object stored under
            // "ReportWriter_DbConn". The text export reads its ReportDTL and Result tables from
            // that object's dataset, while the PDF and Excel branches use only the workbook.
            base.OpenDB();
            DbConn = Session["ReportWriter_DbConn"] as DbUtil.DbConnect;
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // A4_Rotated gives a landscape A4 page for every exported page.
                                FlexCel.Core.TPaperSize paperSize;
                                paperSize = FlexCel.Core.TPaperSize.A4_Rotated;
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                                // ReplaceAllFonts maps the workbook's fonts to the fonts built
                                // into PDF instead of embedding them.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                // ExportSheet exports only the active sheet, so the first sheet is
                                // selected again here.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                // BeginExport, ExportSheet and EndExport must run in this order;
                                // the PDF bytes in ms are complete only after EndExport.
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
							    Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        case ReportFormat.Text:
                            // CreateTextFile returns the path of the ".txt" file. Reading the file
                            // fully into memory first lets both temporary files be deleted before
                            // the response starts.
                            string textPath = CreateTextFile(DbConn);
                            FileStream fs = new FileStream(textPath, FileMode.Open);
                            long length = fs.Length;
                            // The length is cast to int for the array, which limits this path to
                            // files smaller than 2 GB.
                            byte[] data = new byte[(int)length];
                            fs.Read(data, 0, (int)length);
                            fs.Close();
                            File.Delete(textPath);
                            // Removing the ".txt" suffix gives back the empty file that
                            // GetTempFileName created in CreateTextFile.
                            File.Delete(textPath.Substring(0, textPath.Length - ".txt".Length));

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.txt");
                            Response.AddHeader("Content-Length", data.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.Unicode;
							Response.ContentType = "text/plain";
                            Response.BinaryWrite(data);
                            Response.Flush();
                            Response.End();
                            break;
                        default:
                            // Row heights are recalculated across the whole workbook before
                            // saving; Single.Parse("1") yields 1.0, the factor applied to the
                            // computed heights.
                            xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
                            // Written into the same MemoryStream whose bytes are sent below as
                            // Report.xls.
                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.ASCII;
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
        /// Writes the report as fixed-width ASCII text into a temporary file and returns its path;
        /// the caller reads and deletes the file. Column order and widths come from the ReportDTL
        /// rows, and values come from the Result rows of the page's DbConn dataset. The ASCII
        /// encoding writes every character outside ASCII as '?'.
        /// </summary>
        private string CreateTextFile(DbUtil.DbConnect dbConn)
        {
            PayrollCore.Lib.Library objCore = new PayrollCore.Lib.Library();

            StreamWriter objStreamWriter;

            string lString = string.Empty;
            string sDateTime = string.Empty;
            string sReportTitle = string.Empty;
            string sCycleText = string.Empty;
            string sUserId = string.Empty;
            string sLine = string.Empty;
            string sHeader = string.Empty;
            string sColumnName = string.Empty;
            string sValues = string.Empty;
            int iWidth = 0;
            // GetTempFileName creates an empty file without the extension; the caller removes it
            // together with the second file, named with ".txt" added, that holds the data.
            string sFilePath = System.IO.Path.GetTempFileName() + ".txt";
            // 120 is the minimum line width; it grows to the sum of the column widths when that
            // sum is larger.
            int iMaxLine = 120;
            string sExportHeader = "";
            DataTable dtHeader = DbConn.dbDataSet.Tables["ReportDTL"];
            DataTable dtResult = DbConn.dbDataSet.Tables["Result"];
            int iLength = 0;
            // Width must hold an integer in every ReportDTL row, because Convert.ToInt32 throws on
            // anything else, an empty string included.
            for (int i = 0; i < dtHeader.Rows.Count; i++)
                iLength += Convert.ToInt32(dtHeader.Rows[i]["Width"].ToString());
            // For example, widths 10, 30 and 50 sum to 90, so padded lines stay 120 wide; widths
            // 60 and 80 sum to 140, which becomes the width. Only the banner and hyphen lines use
            // this width; heading and data lines are always exactly the sum of the widths.
            iMaxLine = iLength > iMaxLine ? iLength : iMaxLine;
            objStreamWriter = new StreamWriter(File.Create(sFilePath), System.Text.Encoding.ASCII);
            // A profile whose ReportType is "F" gets an empty file, because nothing is written
            // inside this block and the writer is only closed.
            if (string.IsNullOrEmpty(this.itemReportWriter.ReportType) || !(this.itemReportWriter.ReportType == "F"))
            {
                // The banner, column headings and hyphen rule are written only when
                // ExcludeExportHeader holds a value other than "1". A null or empty value leaves
                // them out, the same as "1".
                if (!string.IsNullOrEmpty(this.itemReportWriter.ExcludeExportHeader) && this.itemReportWriter.ExcludeExportHeader != "1")
                {
                    //Print Header Company
                    sExportHeader = !string.IsNullOrEmpty(sExportHeader) ? sExportHeader.Trim() : "";
                    iLength = sExportHeader.Length;
                    if (iLength > iMaxLine)
                        objStreamWriter.WriteLine(sExportHeader.Substring(0, iMaxLine));
                    else
                        objStreamWriter.WriteLine(sExportHeader.PadRight(iMaxLine));

                    //Print Time
                    this.itemReportWriter.Period = !string.IsNullOrEmpty(this.itemReportWriter.Period) ? this.itemReportWriter.Period.Trim() : "";
                    // This stores the 95-character form back into the profile object itself rather
                    // than into a local copy.
                    this.itemReportWriter.Period = this.itemReportWriter.Period.Length > 95 ? this.itemReportWriter.Period.Substring(0, 95) : this.itemReportWriter.Period.PadRight(95);
                    // The timestamp fills the rest of the line: with iMaxLine 120 it is padded to
                    // 25 characters. PadRight never shortens it, so the length check below cuts
                    // the joined line when needed.
                    sDateTime = System.DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt").PadRight(iMaxLine - 95);
                    iLength = this.itemReportWriter.Period.Length + sDateTime.Length;
                    lString = this.itemReportWriter.Period + sDateTime;
                    if (iLength > iMaxLine)
                        objStreamWriter.WriteLine(lString.Substring(0, iMaxLine));
                    else
                        objStreamWriter.WriteLine(lString.PadRight(iMaxLine));
                    lString = string.Empty;

                    //Print Header
                    sReportTitle = Session["ReportTitle"] != null ? "REPORT TITLE: " + Session["ReportTitle"].ToString().Trim() : "REPORT TITLE: ";
                    // Fixed slots: the title takes 70 characters and the cycle 25, the user ID is
                    // left unpadded, and the joined line is then cut or padded to iMaxLine. For
                    // instance, a title of "PAYROLL" becomes "REPORT TITLE: PAYROLL" padded with
                    // spaces to 70.
                    sReportTitle = sReportTitle.Length > 70 ? sReportTitle.Substring(0, 70) : sReportTitle.PadRight(70);
                    sCycleText = Session["sCycleText"] != null ? "CYCLE: " + Session["sCycleText"].ToString().Trim() : "CYCLE: ";
                    sCycleText = sCycleText.Length > 25 ? sCycleText.Substring(0, 25) : sCycleText.PadRight(25);
                    sUserId = Session["sUserId"] != null ? "User ID: " + Session["sUserId"].ToString().Trim() : "User ID: ";
                    iLength = sReportTitle.Length + sCycleText.Length + sUserId.Length;
                    lString = sReportTitle + sCycleText + sUserId;
                    if (iLength > iMaxLine)
                        objStreamWriter.WriteLine(lString.Substring(0, iMaxLine));
                    else
                        objStreamWriter.WriteLine(lString.PadRight(iMaxLine));
                    lString = string.Empty;
                    for (int i = 0; i < dtHeader.Rows.Count; i++)
                    {
                        iWidth = Convert.ToInt32(dtHeader.Rows[i]["Width"].ToString());
                        // An empty heading prints as "-" so the column still shows. A DBNull
                        // heading turns into an empty string through ToString and also becomes
                        // "-".
                        sHeader = dtHeader.Rows[i]["Header"] != null && dtHeader.Rows[i]["Header"].ToString().Length > 0 ? dtHeader.Rows[i]["Header"].ToString() : "-";
                        if (sHeader.Length > iWidth)
                            sHeader = sHeader.Substring(0, iWidth);
                        else
                            sHeader = sHeader.PadRight(iWidth);
                        lString += sHeader;
                    }
                    // Unlike the banner lines, this line is not padded to iMaxLine; its length is
                    // exactly the sum of the widths.
                    objStreamWriter.WriteLine(lString);
                    lString = string.Empty;

                    //Print Hyphen
                    lString = lString.PadRight(iMaxLine, '-');
                    objStreamWriter.WriteLine(lString);
                }

                // Writes one output line per Result row, built column by column in ReportDTL
                // order. Each value is trimmed, then cut or padded to its column's Width, so a
                // 12-character value in an 8-wide column keeps only its first 8 characters.
                for (int j = 0; j < dtResult.Rows.Count; j++)
                {
                    lString = string.Empty;
                    for (int i = 0; i < dtHeader.Rows.Count; i++)
                    {
                        iWidth = Convert.ToInt32(dtHeader.Rows[i]["Width"].ToString());
                        // An empty ColumnName makes the next line look up a column named "" in
                        // Result, which throws unless such a column exists.
                        sColumnName = dtHeader.Rows[i]["ColumnName"] != null && dtHeader.Rows[i]["ColumnName"].ToString().Length > 0 ? dtHeader.Rows[i]["ColumnName"].ToString().Trim() : "";
                        // A database null converts to an empty string through ToString, so it
                        // prints as blank padding.
                        sValues = dtResult.Rows[j][sColumnName] != null ? dtResult.Rows[j][sColumnName].ToString().Trim() : "";
                        if (sValues.Length > iWidth)
                            sValues = sValues.Substring(0, iWidth);
                        else
                            sValues = sValues.PadRight(iWidth);
                        lString += sValues;
                    }
                    objStreamWriter.WriteLine(lString);
                }

                // The closing rule and row count use the same ExcludeExportHeader test as the
                // banner, so the footer appears exactly when the header does.
                if (!string.IsNullOrEmpty(this.itemReportWriter.ExcludeExportHeader) && this.itemReportWriter.ExcludeExportHeader != "1")
                {
                    lString = string.Empty;
                    lString = lString.PadRight(iMaxLine, '-');
                    objStreamWriter.WriteLine(lString);
                    lString = string.Empty;
                    lString = "Total Count: " + dtResult.Rows.Count.ToString();
                    objStreamWriter.WriteLine(lString);
                }

                // A single-space line ends every file that passes the ReportType test, with or
                // without the footer.
                lString = " ";
                objStreamWriter.WriteLine(lString);
            }

            objStreamWriter.Close();

            return sFilePath;
        }

        /// <summary>
        /// Copies the stream's bytes into a new temporary file with a ".pdf" extension. Errors
        /// while writing are swallowed, and the stream is closed here in every case, so the caller
        /// cannot use it afterwards.
        /// </summary>
        private string CreateFile(MemoryStream s)
        {
            string sFilePath = string.Empty;
            string sFile = string.Empty;
            if (s != null)
            {
                try
                {
                    sFile = Path.GetTempFileName();
                    string extension = ".pdf";
                    // GetTempFileName creates an empty file; renaming that file, rather than
                    // writing a second one, leaves only the ".pdf" file on disk.
                    File.Move(sFile, sFile + extension);
                    string sTempFile = (sFile + extension);
                    byte[] bytes = s.ToArray();
                    File.WriteAllBytes(sTempFile, bytes);
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    if (s != null)
                        s.Close();
                }
            }
            return sFilePath;
        }

        /// <summary>
        /// The input must be a MemoryStream, since the cast throws otherwise. The buffer is as
        /// large as the whole content, so a copy from position 0 takes one Read and the next Read
        /// returns 0. Copying starts at the input's current position, so a stream already read to
        /// its end copies nothing.
        /// </summary>
        private void CopyStream(Stream input, Stream output)
        {
            int intBuffer = ((MemoryStream)input).ToArray().Length;
            byte[] buffer = new byte[intBuffer];
            int count;
            while ((count = input.Read(buffer, 0, intBuffer)) > 0)
            {
                output.Write(buffer, 0, count);
            }
        }

        /// <summary>
        /// Each export button posts back, and Page_Load skips the rebuild on postback, so the
        /// export uses the workbook stored in session by the first load.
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
        /// Picks the template by how many group-by fields are filled. If the first two are both
        /// empty, it uses the plain layout. All four filled gives GroupBy4, the first three
        /// GroupBy3, the first two GroupBy2, and anything else GroupBy1, including Groupby2 set
        /// without Groupby1. A null field is not equal to String.Empty, so it counts as filled
        /// here, unlike the IsNullOrEmpty tests in CreateReport_Thet. WriteToExcel tests the same
        /// conditions in the same order, so the layout it writes matches the file chosen here.
        /// </summary>
        private String FilePath
        {
            get
            {
                if (this.itemReportWriter.Groupby1 == String.Empty && this.itemReportWriter.Groupby2 == String.Empty)
                {
                    return "../Upload/Query/ReportWriter.xls";
                }
                else if (this.itemReportWriter.Groupby1 != String.Empty && this.itemReportWriter.Groupby2 != String.Empty && this.itemReportWriter.Groupby3 != String.Empty && this.itemReportWriter.Groupby4 != String.Empty)
                {
                    return "../Upload/Query/ReportWriterGroupBy4.xls";
                }
                else if (this.itemReportWriter.Groupby1 != String.Empty && this.itemReportWriter.Groupby2 != String.Empty && this.itemReportWriter.Groupby3 != String.Empty)
                {
                    return "../Upload/Query/ReportWriterGroupBy3.xls";
                }
                else if (this.itemReportWriter.Groupby1 != String.Empty && this.itemReportWriter.Groupby2 != String.Empty)
                {
                    return "../Upload/Query/ReportWriterGroupBy2.xls";
                }
                else
                {
                    return "../Upload/Query/ReportWriterGroupBy1.xls";
                }
            }
        }
        /// <summary>
        /// Returns a filled FlexCel workbook. A null DataSet from LoadData selects the error-log
        /// template, filled from the ErrorLog table of the page's connection, and hides the three
        /// export buttons. Otherwise the group-by template is rewritten, opened and run against
        /// every table of the DataSet.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport_Thet()
        {
            DataSet ds = this.LoadData();
            XlsFile xls = new XlsFile(true);
            if (ds == null)
            {
                btnExcel.Visible = false;
                btnPDF.Visible = false;
                btnSaveText.Visible = false;
                xls.Open(MapPath("Template/ReportWriterErrorLog.xls"));
                using (FlexCelReport report = new FlexCelReport())
                {
                    report.AddTable("ErrorLog", this.DbConn.dbDataSet.Tables["ErrorLog"]);
                    report.SetValue("CompanyName", this.GetCompanyName());
                    // Day, month and year are passed as separate unpadded numbers, so 5 March
                    // gives "5" and "3".
                    report.SetValue("Days", DateTime.Now.Day.ToString());
                    report.SetValue("Months", DateTime.Now.Month.ToString());
                    report.SetValue("Years", DateTime.Now.Year.ToString());
                    report.SetValue("Cycle", this.itemReportWriter.CycleText);
                    report.SetValue("Time", DateTime.Now.ToLongTimeString());
                    report.SetValue("UserId", this.itemReportWriter.UserId);
                    // This reads the title from session and throws when "ReportTitle" is not
                    // there; the data branch below takes the title from the profile instead.
                    report.SetValue("ReportTitle", Session["ReportTitle"].ToString().Trim().ToUpper());
                    report.Run(xls);
                    return xls;
                }
            }
            else
            {
                // WriteToExcel rewrites the template file on disk, so it has to run before
                // xls.Open below reads that same file. Swapping the two would run the report on
                // the layout from the previous request; one request at a time does both.
                lock (TemplateFileLock)
                {
                    this.WriteToExcel(ds);
                    xls.Open(MapPath(FilePath));
                }
                using (FlexCelReport report = new FlexCelReport())
                {
                    // AddTable(ds) registers each table under its own name, and the tags written
                    // by WriteToExcel refer to those names, such as <#Result.X>, <#Main.GB1>,
                    // <#Sub.X>, <#EMPTRAXSUM.X> and <#GTotal.X>. Each band named __Name__ repeats
                    // once per row of table Name.
                    report.AddTable(ds);
                    report.SetValue("CompanyName", this.GetCompanyName());
                    report.SetValue("Days", DateTime.Now.Day.ToString());
                    report.SetValue("Months", DateTime.Now.Month.ToString());
                    report.SetValue("Years", DateTime.Now.Year.ToString());
                    // Group descriptions get " AND " appended on every level except the last one
                    // set. With two levels, Group1Descr "Department" and Group2Descr "Branch" give
                    // "Department AND " and "Branch".
                    if (!string.IsNullOrEmpty(this.itemReportWriter.Groupby1) && !string.IsNullOrEmpty(this.itemReportWriter.Groupby2) && !string.IsNullOrEmpty(this.itemReportWriter.Groupby3) && !string.IsNullOrEmpty(this.itemReportWriter.Groupby4))
                    {
                        report.SetValue("Groupby1", this.itemReportWriter.Group1Descr + " AND ");
                        report.SetValue("Groupby2", this.itemReportWriter.Group2Descr + " AND ");
                        report.SetValue("Groupby3", this.itemReportWriter.Group3Descr + " AND ");
                        report.SetValue("Groupby4", this.itemReportWriter.Group4Descr);
                    }
                    else if (!string.IsNullOrEmpty(this.itemReportWriter.Groupby1) && !string.IsNullOrEmpty(this.itemReportWriter.Groupby2) && !string.IsNullOrEmpty(this.itemReportWriter.Groupby3))
                    {
                        report.SetValue("Groupby1", this.itemReportWriter.Group1Descr + " AND ");
                        report.SetValue("Groupby2", this.itemReportWriter.Group2Descr + " AND ");
                        report.SetValue("Groupby3", this.itemReportWriter.Group3Descr);
                    }
                    else if (!string.IsNullOrEmpty(this.itemReportWriter.Groupby1) && !string.IsNullOrEmpty(this.itemReportWriter.Groupby2))
                    {
                        report.SetValue("Groupby1", this.itemReportWriter.Group1Descr + " AND ");
                        report.SetValue("Groupby2", this.itemReportWriter.Group2Descr);
                    }
                    else
                    {
                        report.SetValue("Groupby1", this.itemReportWriter.Group1Descr);
                    }
                    report.SetValue("Time", DateTime.Now.ToLongTimeString());
                    report.SetValue("Period", this.itemReportWriter.Period);
                    report.SetValue("Cycle", this.itemReportWriter.CycleText);
                    report.SetValue("UserId", this.itemReportWriter.UserId);
                    report.SetValue("ReportTitle", this.itemReportWriter.ReportTitle);
                    // PagingGBn is set to "P" only when NewPagen is filled. WriteToExcel writes
                    // the matching <#PagingGBn> test only in that same case, so the tags it writes
                    // never refer to a value left unset here.
                    if (!string.IsNullOrEmpty(this.itemReportWriter.NewPage1))
                    {
                        report.SetValue("PagingGB1", "P");
                    }
                    if (!string.IsNullOrEmpty(this.itemReportWriter.NewPage2))
                    {
                        report.SetValue("PagingGB2", "P");
                    }
                    if (!string.IsNullOrEmpty(this.itemReportWriter.NewPage3))
                    {
                        report.SetValue("PagingGB3", "P");
                    }
                    if (!string.IsNullOrEmpty(this.itemReportWriter.NewPage4))
                    {
                        report.SetValue("PagingGB4", "P");
                    }
                    report.Run(xls);
                    return xls;
                }
            }
        }

        /// <summary>
        /// Fetches the report rows from the report-writer service for the payroll period of the
        /// logged-in user. WriteToExcel expects tables Result and ReportDTL in the returned
        /// DataSet, and a null result sends CreateReport_Thet down the error-log path.
        /// </summary>
        protected DataSet LoadData()
        {
            this.OpenDB();
            DataSet ds = new DataSet();
            BO.Query itemQuery = new BO.Query();
            itemQuery.WQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage();
            itemQuery.XQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.XQuery();
            itemQuery.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery();
            // The wage-hide flag is an empty string when there is no EPayrollToken in session or
            // its SIsWageHIde is empty; WriteToExcel reads the same flag the same way.
            itemQuery.WageQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]) != null && !String.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";
            ReportWriterService.ReportWriterBALClient serviceClient = new ReportWriterService.ReportWriterBALClient();
            BO.Period period = new BO.Period();
            // The period comes from the LoginToken in session; a missing token throws
            // NullReferenceException here.
            period.Value = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
            return serviceClient.OpenTempTransTable(period, this.itemReportWriter, itemQuery, this.accesstoken);
        }

        /// <summary>
        /// Turns the template workbook on disk into a FlexCel report template for the current
        /// profile and saves it back over the same file. It deletes the old layout below the top
        /// four rows and writes the column headings into row index 4, which is sheet row 5. It then
        /// writes FlexCel tags for group headers, detail rows, subtotals and totals, and names the
        /// bands that FlexCel repeats. Row and column indexes are zero-based, so cells[7, 0] is
        /// cell A8.
        /// </summary>
        private void WriteToExcel(DataSet DS)
        {
            string SIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]) != null && !String.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";
            DataTable dt = DS.Tables["Result"];
            DataTable dtReport = DS.Tables["ReportDTL"];
            string path = Server.MapPath(this.FilePath);
            Aspose.Cells.Workbook book = new Aspose.Cells.Workbook();
            book.Open(path);
            Aspose.Cells.Worksheet sheet = book.Worksheets[0];
            Aspose.Cells.Cells cells = sheet.Cells;
            // Removes sheet rows 5 to 504 (500 rows from index 4) so that tags from the previous
            // run are gone before the new layout is written; the top four rows stay untouched.
            cells.DeleteRows(4, 500, true);
            // Both styles come from cells F1 and G1 in the template's first row: styleCell is
            // applied to numeric detail and total cells, and styleText to the count labels.
            Aspose.Cells.Style styleCell = cells[0, 5].GetStyle();
            Aspose.Cells.Style styleText = cells[0, 6].GetStyle();
            // Each branch below matches one template chosen by FilePath, using the same tests in
            // the same order.
            if (this.itemReportWriter.Groupby1 == String.Empty && this.itemReportWriter.Groupby2 == String.Empty)
            {
                // ReportDTL row i describes Result column i, so this loop needs Result to have at
                // least as many columns as ReportDTL has rows. GB columns get no heading and no
                // total.
                for (int i = 0; i < dtReport.Rows.Count; i++)
                {
                    string col = dtReport.Rows[i]["Header"].ToString().Trim();
                    string fieldtype = dtReport.Rows[i]["FieldType"].ToString().Trim();
                    DataColumn dc = dt.Columns[i];
                    if (dc.ColumnName != "GB1" && dc.ColumnName != "GB2")
                    {
                        // The first width is the heading length plus 5, for example 18 for
                        // "Employee Name". The detail loop below overrides it for date and text
                        // columns, so numeric columns keep this width.
                        cells.SetColumnWidth(i, col.Length + 5);
                        // Headings are written only when ExcludeExportHeader is exactly "0", so a
                        // value such as "2" shows headings in the text export but not here.
                        if (this.itemReportWriter.ExcludeExportHeader == "0")
                        {
                            cells[4, i].PutValue(col);
                            cells[4, i].Style.Font.IsBold = true;
                            cells[4, i].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;
                            //To print boarder for headings
                            cells[4, i].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                            cells[4, i].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        }
                        // GrandTotal must be non-null, since ToUpper is called on it; only "TRUE",
                        // in any letter case, adds totals.
                        if (this.itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                        {
                            if (fieldtype == "DECIMAL" || fieldtype == "DOUBLE" || fieldtype == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                            {
                                // Numeric columns whose name contains "AGE" get no total or number
                                // style, except NETT_WAGE, which also contains "AGE". So WAGE_RATE
                                // is skipped, while BASIC_PAY and NETT_WAGE are summed.
                                if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                                {
                                    // With the wage-hide flag "Y", the total cell shows the
                                    // literal text 0.00 instead of a FlexCel sum over the Result
                                    // column.
                                    if (SIsWageHIde == "Y")
                                        cells[7,i].PutValue("0.00");
                                    else
                                        cells[7, i].PutValue("<#Aggregate(sum;Result." + dt.Columns[i].ColumnName + ")>");

                                    cells[7, i].SetStyle(styleCell);
                                    cells[7, i].Style.Font.IsBold = true;
                                }                                
                            }
                        }
                    }
                }
                // A second pass writes the detail row at index 5. For each non-group column it
                // reads ReportDTL row i, so such a row must exist for each of them.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    DataColumn dc = dt.Columns[i];
                    if (dc.ColumnName != "GB1" && dc.ColumnName != "GB2")
                    {
                        string fieldtype = dtReport.Rows[i]["FieldType"].ToString().Trim();
                        cells[5, i].PutValue("<#Result." + dt.Columns[i].ColumnName + ">");
                        if (dc.DataType == typeof(DateTime))
                        {
                            // Date cells take the custom number format from ReportEngine and a
                            // fixed width of 12.13.
                            cells[5, i].Style.Custom = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UIDateFormat;
                            cells.SetColumnWidth(i, 12.13);
                        }
                        else if (fieldtype == "DECIMAL" || fieldtype == "DOUBLE" || fieldtype == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                        {
                            if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                            {
                                cells[5, i].SetStyle(styleCell);
                            }
                        }
                        else
                        {
                            // Text columns take their width from Width in ReportDTL, the same
                            // figure the text export pads to.
                            cells.SetColumnWidth(i, Convert.ToDouble(dtReport.Rows[i]["Width"]));
                        }
                    }
                }
                // This is written after the totals loop, so when column 0 is numeric, its total in
                // this row is replaced by the count label; the count cells in column 0 of every
                // branch below behave the same way.
                cells[7, 0].PutValue("Total Count is <#Result.#RowCount>");
                cells[7, 0].SetStyle(styleText);
                cells[7, 0].Style.Font.IsBold = true;
                // A one-row band at index 5 named __Result__, so FlexCel repeats the detail row
                // once per Result row and pushes the totals row down.
                sheet.Cells.CreateRange(5, 0, 1, dt.Columns.Count).Name = "__Result__";
                // When PageTitle is "1", sheet row 5, which is the heading row written at index 4,
                // repeats at the top of each printed page.
                if (this.PageTitle == "1")
                {
                    sheet.PageSetup.PrintTitleRows = "$5:$5";
                }
            }
            else if (this.itemReportWriter.Groupby1 != String.Empty && this.itemReportWriter.Groupby2 != String.Empty
                && this.itemReportWriter.Groupby3 != String.Empty && this.itemReportWriter.Groupby4 != String.Empty)
            {
                // Four-level layout by row index: 4 headings, 5 to 8 the GB1 to GB4 headers, 9
                // detail, 10 subtotals and sub count, 11 to 13 page-break slots, and 14 grand
                // totals and total count.
                for (int i = 0; i < dtReport.Rows.Count; i++)
                {
                    string col = dtReport.Rows[i]["Header"].ToString().Trim();
                    string fieldtype = dtReport.Rows[i]["FieldType"].ToString().Trim();
                    DataColumn dc = dt.Columns[i];
                    if (dc.ColumnName != "GB1" && dc.ColumnName != "GB2" && dc.ColumnName != "GB3" && dc.ColumnName != "GB4")
                    {
                        cells.SetColumnWidth(i, col.Length + 5);
                        if (this.itemReportWriter.ExcludeExportHeader == "0")
                        {
                            cells[4, i].PutValue(col);
                            cells[4, i].Style.Font.IsBold = true;
                            cells[4, i].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;
                            //To print boarder for headings
                            cells[4, i].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                            cells[4, i].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        }
                        // Subtotals come from table EMPTRAXSUM and grand totals from table GTotal
                        // of the returned DataSet, rather than from a FlexCel aggregate.
                        if (fieldtype == "DECIMAL" || fieldtype == "DOUBLE" || fieldtype == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                        {
                            if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                            {
                                if (SIsWageHIde == "Y")
                                    cells[10, i].PutValue("0.00");
                                else
                                    cells[10, i].PutValue("<#EMPTRAXSUM." + dt.Columns[i].ColumnName + ">");

                                cells[10, i].SetStyle(styleCell);
                                cells[10, i].Style.Font.IsBold = true;
                                if (this.itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                                {
                                    if (SIsWageHIde == "Y")
                                        cells[14, i].PutValue("0.00");
                                    else
                                        cells[14, i].PutValue("<#GTotal." + dt.Columns[i].ColumnName + ">");

                                    cells[14, i].SetStyle(styleCell);
                                    cells[14, i].Style.Font.IsBold = true;
                                }
                            }
                        }
                    }
                }
                // Each group header reads the GB column of its own table: Main for level 1, and
                // Mid1 to Mid3 for levels 2 to 4.
                cells[5, 0].PutValue("<#Main.GB1>");
                cells[5, 0].Style.Font.IsBold = true;
                cells[6, 0].PutValue("<#Mid1.GB2>");
                cells[6, 0].Style.Font.IsBold = true;
                cells[7, 0].PutValue("<#Mid2.GB3>");
                cells[7, 0].Style.Font.IsBold = true;
                cells[8, 0].PutValue("<#Mid3.GB4>");
                cells[8, 0].Style.Font.IsBold = true;
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    DataColumn dc = dt.Columns[i];
                    if (dc.ColumnName != "GB1" && dc.ColumnName != "GB2" && dc.ColumnName != "GB3" && dc.ColumnName != "GB4")
                    {
                        string fieldtype = dtReport.Rows[i]["FieldType"].ToString().Trim();
                        cells[9, i].PutValue("<#Sub." + dt.Columns[i].ColumnName + ">");
                        if (dc.DataType == typeof(DateTime))
                        {
                            cells[9, i].Style.Custom = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UIDateFormat;
                            cells.SetColumnWidth(i, 12.13);
                        }
                        else if (fieldtype == "DECIMAL" || fieldtype == "DOUBLE" || fieldtype == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                        {
                            if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                            {
                                cells[9, i].SetStyle(styleCell);
                                cells[9, i].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                            }
                        }
                        else
                        {
                            cells.SetColumnWidth(i, Convert.ToDouble(dtReport.Rows[i]["Width"]));
                        }
                    }
                }
                cells[10, 0].PutValue("Sub Total Count is <#Sub.#RowCount>");
                cells[10, 0].SetStyle(styleText);
                cells[10, 0].Style.Font.IsBold = true;
                // Only the deepest level with NewPage set gets a page-break test, and the row it
                // sits in decides how often it fires. Index 10 lies inside __Mid3__ (GB4 groups),
                // 11 inside __Mid2__, 12 inside __Mid1__, and 13 inside __Main__ only. With no
                // NewPage set, row 13 breaks the page after every GB1 group unconditionally.
                if (!String.IsNullOrEmpty(this.itemReportWriter.NewPage4))
                {
                    cells[10, 1].PutValue("<#if(trim(<#PagingGB4>)=\"\";\" \";<#page break>)>");
                }
                else if (!String.IsNullOrEmpty(this.itemReportWriter.NewPage3))
                {
                    cells[11, 1].PutValue("<#if(trim(<#PagingGB3>)=\"\";\" \";<#page break>)>");
                }
                else if (!String.IsNullOrEmpty(this.itemReportWriter.NewPage2))
                {
                    cells[12, 1].PutValue("<#if(trim(<#PagingGB2>)=\"\";\" \";<#page break>)>");
                }
                else if (!String.IsNullOrEmpty(this.itemReportWriter.NewPage1))
                {
                    cells[13, 1].PutValue("<#if(trim(<#PagingGB1>)=\"\";\" \";<#page break>)>");
                }
                else
                {
                    cells[13, 1].PutValue("<#page break>");
                }
                cells[14, 0].PutValue("Total Count is <#Result.#RowCount>");
                cells[14, 0].SetStyle(styleText);
                cells[14, 0].Style.Font.IsBold = true;
                // The bands are nested, each starting one row lower and two rows shorter: __Main__
                // covers indexes 5 to 13, __Mid1__ 6 to 12, __Mid2__ 7 to 11, __Mid3__ 8 to 10,
                // and __Sub__ 9 alone. Each inner band therefore repeats inside every row of the
                // band around it.
                sheet.Cells.CreateRange(5, 0, 9, dt.Columns.Count).Name = "__Main__";
                sheet.Cells.CreateRange(6, 0, 7, dt.Columns.Count).Name = "__Mid1__";
                sheet.Cells.CreateRange(7, 0, 5, dt.Columns.Count).Name = "__Mid2__";
                sheet.Cells.CreateRange(8, 0, 3, dt.Columns.Count).Name = "__Mid3__";
                sheet.Cells.CreateRange(9, 0, 1, dt.Columns.Count).Name = "__Sub__";
                sheet.Cells.CreateRange(10, 0, 1, dt.Columns.Count).Name = "__EMPTRAXSUM__";
                // When GrandTotal is not TRUE, row 14 keeps its count label but is not made a band
                // for GTotal.
                if (this.itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                {
                    sheet.Cells.CreateRange(14, 0, 1, dt.Columns.Count).Name = "__GTotal__";
                }
                if (this.PageTitle == "1")
                {
                    sheet.PageSetup.PrintTitleRows = "$5:$5";
                }
            }
            else if (this.itemReportWriter.Groupby1 != String.Empty && this.itemReportWriter.Groupby2 != String.Empty
                && this.itemReportWriter.Groupby3 != String.Empty)
            {
                // The same scheme one level shorter: headers at 5 to 7, detail at 8, subtotals at
                // 9, break slots 9 to 11 and grand totals at 12.
                for (int i = 0; i < dtReport.Rows.Count; i++)
                {
                    string col = dtReport.Rows[i]["Header"].ToString().Trim();
                    string fieldtype = dtReport.Rows[i]["FieldType"].ToString().Trim();
                    DataColumn dc = dt.Columns[i];
                    if (dc.ColumnName != "GB1" && dc.ColumnName != "GB2" && dc.ColumnName != "GB3")
                    {
                        cells.SetColumnWidth(i, col.Length + 5);
                        if (this.itemReportWriter.ExcludeExportHeader == "0")
                        {
                            cells[4, i].PutValue(col);
                            cells[4, i].Style.Font.IsBold = true;
                            cells[4, i].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;
                            //To print boarder for headings
                            cells[4, i].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                            cells[4, i].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        }
                        if (fieldtype == "DECIMAL" || fieldtype == "DOUBLE" || fieldtype == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                        {
                            if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                            {
                                if (SIsWageHIde == "Y")
                                    cells[9, i].PutValue("0.00");
                                else
                                    cells[9, i].PutValue("<#EMPTRAXSUM." + dt.Columns[i].ColumnName + ">");

                                cells[9, i].SetStyle(styleCell);
                                cells[9, i].Style.Font.IsBold = true;
                                if (this.itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                                {
                                    if (SIsWageHIde == "Y")
                                        cells[12, i].PutValue("0.00");
                                    else
                                        cells[12, i].PutValue("<#GTotal." + dt.Columns[i].ColumnName + ">");

                                    cells[12, i].SetStyle(styleCell);
                                    cells[12, i].Style.Font.IsBold = true;
                                }
                            }
                        }
                    }
                }
                cells[5, 0].PutValue("<#Main.GB1>");
                cells[5, 0].Style.Font.IsBold = true;
                cells[6, 0].PutValue("<#Mid1.GB2>");
                cells[6, 0].Style.Font.IsBold = true;
                cells[7, 0].PutValue("<#Mid2.GB3>");
                cells[7, 0].Style.Font.IsBold = true;
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    DataColumn dc = dt.Columns[i];
                    if (dc.ColumnName != "GB1" && dc.ColumnName != "GB2" && dc.ColumnName != "GB3")
                    {
                        string fieldtype = dtReport.Rows[i]["FieldType"].ToString().Trim();
                        cells[8, i].PutValue("<#Sub." + dt.Columns[i].ColumnName + ">");
                        if (dc.DataType == typeof(DateTime))
                        {
                            cells[8, i].Style.Custom = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UIDateFormat;
                            cells.SetColumnWidth(i, 12.13);
                        }
                        else if (fieldtype == "DECIMAL" || fieldtype == "DOUBLE" || fieldtype == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                        {
                            if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                            {
                                cells[8, i].SetStyle(styleCell);
                                cells[8, i].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                            }
                        }
                        else
                        {
                            cells.SetColumnWidth(i, Convert.ToDouble(dtReport.Rows[i]["Width"]));
                        }
                    }
                }
                cells[9, 0].PutValue("Sub Total Count is <#Sub.#RowCount>");
                cells[9, 0].SetStyle(styleText);
                cells[9, 0].Style.Font.IsBold = true;
                // A break test at 9 sits in the subtotal row inside __Mid2__ (per GB3 group), one
                // at 10 inside __Mid1__ (per GB2), and one at 11 inside __Main__ only (per GB1).
                if (!String.IsNullOrEmpty(this.itemReportWriter.NewPage3))
                {
                    cells[9, 1].PutValue("<#if(trim(<#PagingGB3>)=\"\";\" \";<#page break>)>");
                }
                else if (!String.IsNullOrEmpty(this.itemReportWriter.NewPage2))
                {
                    cells[10, 1].PutValue("<#if(trim(<#PagingGB2>)=\"\";\" \";<#page break>)>");
                }
                else if (!String.IsNullOrEmpty(this.itemReportWriter.NewPage1))
                {
                    cells[11, 1].PutValue("<#if(trim(<#PagingGB1>)=\"\";\" \";<#page break>)>");
                }
                else
                {
                    cells[11, 1].PutValue("<#page break>");
                }
                cells[12, 0].PutValue("Total Count is <#Result.#RowCount>");
                cells[12, 0].SetStyle(styleText);
                cells[12, 0].Style.Font.IsBold = true;
                // __Main__ spans indexes 5 to 11, __Mid1__ 6 to 10, __Mid2__ 7 to 9, and __Sub__
                // 8.
                sheet.Cells.CreateRange(5, 0, 7, dt.Columns.Count).Name = "__Main__";
                sheet.Cells.CreateRange(6, 0, 5, dt.Columns.Count).Name = "__Mid1__";
                sheet.Cells.CreateRange(7, 0, 3, dt.Columns.Count).Name = "__Mid2__";
                sheet.Cells.CreateRange(8, 0, 1, dt.Columns.Count).Name = "__Sub__";
                sheet.Cells.CreateRange(9, 0, 1, dt.Columns.Count).Name = "__EMPTRAXSUM__";
                if (this.itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                {
                    sheet.Cells.CreateRange(12, 0, 1, dt.Columns.Count).Name = "__GTotal__";
                }
                if (this.PageTitle == "1")
                {
                    sheet.PageSetup.PrintTitleRows = "$5:$5";
                }
            }
            else if (this.itemReportWriter.Groupby1 != String.Empty && this.itemReportWriter.Groupby2 != String.Empty)
            {
                // Two levels: the GB1 header at 5 from Main, the GB2 header at 6 from table Mid
                // (not Mid1), detail at 7, subtotals at 8, break slots 8 and 9, and grand totals
                // at 10.
                for (int i = 0; i < dtReport.Rows.Count; i++)
                {
                    string col = dtReport.Rows[i]["Header"].ToString().Trim();
                    string fieldtype = dtReport.Rows[i]["FieldType"].ToString().Trim();
                    DataColumn dc = dt.Columns[i];
                    if (dc.ColumnName != "GB1" && dc.ColumnName != "GB2")
                    {
                        cells.SetColumnWidth(i, col.Length + 5);
                        if (this.itemReportWriter.ExcludeExportHeader == "0")
                        {
                            cells[4, i].PutValue(col);
                            cells[4, i].Style.Font.IsBold = true;
                            cells[4, i].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;
                            //To print boarder for headings
                            cells[4, i].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                            cells[4, i].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        }
                        if (fieldtype == "DECIMAL" || fieldtype == "DOUBLE" || fieldtype == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                        {
                            if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                            {
                                if (SIsWageHIde == "Y")
                                    cells[8, i].PutValue("0.00");
                                else
                                    cells[8, i].PutValue("<#EMPTRAXSUM." + dt.Columns[i].ColumnName + ">");

                                cells[8, i].SetStyle(styleCell);
                                cells[8, i].Style.Font.IsBold = true;
                                if (this.itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                                {
                                    if (SIsWageHIde == "Y")
                                        cells[10, i].PutValue("0.00");
                                    else
                                        cells[10, i].PutValue("<#GTotal." + dt.Columns[i].ColumnName + ">");

                                    cells[10, i].SetStyle(styleCell);
                                    cells[10, i].Style.Font.IsBold = true;
                                }
                            }
                        }

                    }
                }
                cells[5, 0].PutValue("<#Main.GB1>");
                cells[5, 0].Style.Font.IsBold = true;
                cells[6, 0].PutValue("<#Mid.GB2>");
                cells[6, 0].Style.Font.IsBold = true;
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    DataColumn dc = dt.Columns[i];
                    if (dc.ColumnName != "GB1" && dc.ColumnName != "GB2")
                    {
                        string fieldtype = dtReport.Rows[i]["FieldType"].ToString().Trim();
                        cells[7, i].PutValue("<#Sub." + dt.Columns[i].ColumnName + ">");
                        if (dc.DataType == typeof(DateTime))
                        {
                            cells[7, i].Style.Custom = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UIDateFormat;
                            cells.SetColumnWidth(i, 12.13);
                        }
                        else if (fieldtype == "DECIMAL" || fieldtype == "DOUBLE" || fieldtype == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                        {
                            if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                            {
                                cells[7, i].SetStyle(styleCell);
                                cells[7, i].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                            }
                        }
                        else
                        {
                            cells.SetColumnWidth(i, Convert.ToDouble(dtReport.Rows[i]["Width"]));
                        }
                    }
                }
                cells[8, 0].PutValue("Sub Total Count is <#Sub.#RowCount>");
                cells[8, 0].SetStyle(styleText);
                cells[8, 0].Style.Font.IsBold = true;
                // A break at 8 lies inside __Mid__ and fires per GB2 group; one at 9 lies inside
                // __Main__ only and fires per GB1 group.
                if (!String.IsNullOrEmpty(this.itemReportWriter.NewPage2))
                {
                    cells[8, 1].PutValue("<#if(trim(<#PagingGB2>)=\"\";\" \";<#page break>)>");
                }
                else if (!String.IsNullOrEmpty(this.itemReportWriter.NewPage1))
                {
                    cells[9, 1].PutValue("<#if(trim(<#PagingGB1>)=\"\";\" \";<#page break>)>");
                }
                else
                {
                    cells[9, 1].PutValue("<#page break>");
                }
                cells[10, 0].PutValue("Total Count is <#Result.#RowCount>");
                cells[10, 0].SetStyle(styleText);
                cells[10, 0].Style.Font.IsBold = true;
                // __Main__ spans indexes 5 to 9 and __Mid__ 6 to 8.
                sheet.Cells.CreateRange(5, 0, 5, dt.Columns.Count).Name = "__Main__";
                sheet.Cells.CreateRange(6, 0, 3, dt.Columns.Count).Name = "__Mid__";
                sheet.Cells.CreateRange(7, 0, 1, dt.Columns.Count).Name = "__Sub__";
                sheet.Cells.CreateRange(8, 0, 1, dt.Columns.Count).Name = "__EMPTRAXSUM__";
                if (this.itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                {
                    sheet.Cells.CreateRange(10, 0, 1, dt.Columns.Count).Name = "__GTotal__";
                }
                if (this.PageTitle == "1")
                {
                    sheet.PageSetup.PrintTitleRows = "$5:$5";
                }
            }
            else
            {
                // Reached with Groupby1 alone, and also with Groupby2 set but Groupby1 empty. It
                // builds one level: the GB1 header at 5, detail at 6, subtotals at 7, an
                // unconditional page break at 8 and totals at 9. Headings here are centred rather
                // than left-aligned.
                for (int i = 0; i < dtReport.Rows.Count; i++)
                {
                    string col = dtReport.Rows[i]["Header"].ToString().Trim();
                    string fieldtype = dtReport.Rows[i]["FieldType"].ToString().Trim();
                    DataColumn dc = dt.Columns[i];
                    if (dc.ColumnName != "GB1" && dc.ColumnName != "GB2")
                    {
                        cells.SetColumnWidth(i, col.Length + 5);
                        if (this.itemReportWriter.ExcludeExportHeader == "0")
                        {
                            cells[4, i].PutValue(col);
                            cells[4, i].Style.Font.IsBold = true;
                            cells[4, i].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                            //To print boarder for headings
                            cells[4, i].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                            cells[4, i].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        }
                        if (fieldtype == "DECIMAL" || fieldtype == "DOUBLE" || fieldtype == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                        {
                            if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                            {
                                if (SIsWageHIde == "Y")
                                    cells[7, i].PutValue("0.00");
                                else
                                    cells[7, i].PutValue("<#EMPTRAXSUM." + dt.Columns[i].ColumnName + ">");

                                cells[7, i].SetStyle(styleCell);
                                cells[7, i].Style.Font.IsBold = true;
                                if (this.itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                                {
                                    if (SIsWageHIde == "Y")
                                        cells[9, i].PutValue("0.00");
                                    else
                                        cells[9, i].PutValue("<#GTotal." + dt.Columns[i].ColumnName + ">");

                                    cells[9, i].SetStyle(styleCell);
                                    cells[9, i].Style.Font.IsBold = true;
                                }
                            }
                        }
                    }
                }
                cells[5, 0].PutValue("<#Main.GB1>");
                cells[5, 0].Style.Font.IsBold = true;
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    DataColumn dc = dt.Columns[i];
                    if (dc.ColumnName != "GB1" && dc.ColumnName != "GB2")
                    {
                        string fieldtype = dtReport.Rows[i]["FieldType"].ToString().Trim();
                        cells[6, i].PutValue("<#Sub." + dt.Columns[i].ColumnName + ">");
                        if (dc.DataType == typeof(DateTime))
                        {
                            cells[6, i].Style.Custom = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UIDateFormat;
                            cells.SetColumnWidth(i, 12.13);
                        }
                        else if (fieldtype == "DECIMAL" || fieldtype == "DOUBLE" || fieldtype == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                        {
                            if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                            {
                                cells[6, i].SetStyle(styleCell);
                                cells[6, i].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                            }
                        }
                        else
                        {
                            cells.SetColumnWidth(i, Convert.ToDouble(dtReport.Rows[i]["Width"]));
                        }
                    }
                }
                cells[7, 0].PutValue("Sub Total Count is <#Sub.#RowCount>");
                cells[7, 0].SetStyle(styleText);
                cells[7, 0].Style.Font.IsBold = true;
                // Row 8 lies inside __Main__ (indexes 5 to 8), so every GB1 group ends with a page
                // break, whatever the NewPage settings.
                cells[8, 0].PutValue("<#page break>");
                cells[9, 0].PutValue("Total Count is <#Result.#RowCount>");
                cells[9, 0].SetStyle(styleText);
                cells[9, 0].Style.Font.IsBold = true;
                sheet.Cells.CreateRange(5, 0, 4, dt.Columns.Count).Name = "__Main__";
                sheet.Cells.CreateRange(6, 0, 1, dt.Columns.Count).Name = "__Sub__";
                sheet.Cells.CreateRange(7, 0, 1, dt.Columns.Count).Name = "__EMPTRAXSUM__";
                if (this.itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                {
                    sheet.Cells.CreateRange(9, 0, 1, dt.Columns.Count).Name = "__GTotal__";
                }
                if (this.PageTitle == "1")
                {
                    sheet.PageSetup.PrintTitleRows = "$5:$5";
                }
            }
            // Saves over the shared template file that CreateReport_Thet opens next, inside the
            // same lock.
            book.Save(path);
            // Afterwards every process named "Excel" on the server is asked to close or is killed,
            // following the rules of KillProcess.
            KillProcess("Excel");
        }
    }
}
