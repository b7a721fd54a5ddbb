/*
 * Builds a payroll report-writer page that turns a user-defined query into a FlexCel workbook,
 * shows it in a web viewer and lets the user download it as Excel, PDF or fixed-width text. On the
 * first load the page reads the report profile from session and loads the data set. When a data
 * set comes back, Aspose.Cells rewrites a template workbook on disk with header, detail, group and
 * total rows, and FlexCel then opens and fills that same file. When no data set comes back, an
 * error-log template is filled instead. The filled workbook is kept in session, so the export
 * buttons on later postbacks render it without rebuilding. Text export skips the workbook and lays
 * out the Result and ReportDTL tables of the page's connection as fixed-width columns.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;


using Lorrerex.PayrollCore.Lib;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.AspNet;

using DataAccess;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Aspose.Cells;
using System.Diagnostics;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;


namespace Lorrerex.eSolution.ePayroll.Query
{
    /// <summary>
    /// Every request reloads the report profile from session in Page_Load, so members that read
    /// itemReportWriter depend on Page_Load having run first in the same request.
    /// </summary>
    public class ReportWriterReportNew : EPayrollBasePage
    {
        private ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
        /// <summary>
        /// Used only by GetCompanyName to read the company profile table.
        /// </summary>
        private  CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        private FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        /// <summary>
        /// Supplies the DataSet for the report in LoadData_Thet.
        /// </summary>
        private ReportWriterAdapterNew ReportWriterAdapterNew = new ReportWriterAdapterNew();
        /// <summary>
        /// Profile of the report being run, taken from Session["ReportWriterProfileItem"] at the
        /// start of each request. FilePath, WriteToExcel, CreateReport_Thet and CreateTextFile all
        /// read its fields and throw NullReferenceException if the session entry is missing.
        /// </summary>
        private ReportWriterProfileItem itemReportWriter;
        /// <summary>
        /// Static, so one lock is shared by every request in the application. It keeps one request
        /// from rewriting a template file while another request is rewriting or opening it.
        /// </summary>
        private static readonly object TemplateFileLock = new object();

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager;
        protected AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;
        protected Panel Panel1;
        protected Button btnExcel;
        protected Button btnPDF;
        protected Button btnSaveText;
        protected Button btnBack;
        protected FlexCelAspViewer FlexCelAspViewer1;
        /// <summary>
        /// Shows the message of any exception caught while building the report; Page_Load hides it
        /// when it is empty.
        /// </summary>
        protected TextBox txtMessage;

        /// <summary>
        /// Builds the report only on the first request. Postbacks from the export buttons reuse the
        /// workbook stored in session, so for them the data is not reloaded and the template is not
        /// rewritten.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on each request so a message from an earlier request is not shown again.
            txtMessage.Text = string.Empty;

            // Read on every request, postbacks included, because the text export in ExportReport
            // goes through CreateTextFile, which uses this profile.
            itemReportWriter = Session["ReportWriterProfileItem"] as ReportWriterProfileItem;
            ExcelFile xls = null;
            try
            {
                if (!Page.IsPostBack)
                {

                    //open the excel file
                     xls = CreateReport_Thet();
                    //Destroy the previously created excel.
                    Session["ReportWriter_xls"] = null;
                    // ExportReport reads this entry. When CreateReport_Thet returns the error-log
                    // workbook, that workbook is stored here too, but its export buttons have been
                    // hidden.
                    Session["ReportWriter_xls"] = xls;

                    if (xls != null)
                    {
                        //Loads the first sheet initially.
                        xls.ActiveSheet = 1;      

                        // Physical folder under the solution root that the viewer uses for the
                        // image files of the HTML view.
                        FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                        FlexCelAspViewer1.HtmlExport.Workbook = xls; 
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading data or building the workbook is shown on the page
                // instead of raising an error page; the viewer then has no workbook.
                txtMessage.Text = ex.Message;
            }

            // Shown only when a message was set above, so the box appears only after an error.
            this.txtMessage.Visible = !string.IsNullOrEmpty(this.txtMessage.Text);
        }

        /// <summary>
        /// Returns the trimmed COMPANY value from the first row of the company profile table. It
        /// returns an empty string when OpenTableCompanyProfile reports failure. When the open
        /// succeeds, the table must hold at least one row or Rows[0] throws.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string companyName = string.Empty;
            if (adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            {
                companyName = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            }
            else
            {
                return "";
            }

            CloseDB();

            return companyName;
        }

        /// <summary>
        /// Ends every running process with the given name. Each process is first asked to close its
        /// main window and is killed only when CloseMainWindow returns false, for example when it
        /// has no main window. Any exception, such as access being denied, is swallowed so the
        /// caller carries on.
        /// </summary>
        public void KillProcess(string processName)
        {
            Process myproc = new Process();
            try
            {
                foreach (Process thisproc in Process.GetProcessesByName(processName))
                {
                    if (!thisproc.CloseMainWindow())
                        thisproc.Kill();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Selects the output in ExportReport. Excel has no case label of its own and is handled by
        /// the switch's default case, so any value other than PDF or Text produces an .xls file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
            Text = 3,
        }

        /// <summary>
        /// Renders the session workbook in the chosen format and writes it to the response as a
        /// download. Nothing is sent when the session holds no workbook. Each branch ends with
        /// Response.End, which stops further processing of the request once the bytes are flushed.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = Session["ReportWriter_xls"] as ExcelFile;
            OpenDB();
            // Replaces the connection that OpenDB set up with the one kept in session. The Text
            // branch reads the Result and ReportDTL tables through the page's DbConn field, so
            // both tables must be in this connection's dataset.
            DbConn = Session["ReportWriter_DbConn"] as DbConnect;

            if (xls != null)
            {

                // Holds the rendered PDF or xls bytes before they are copied to the response; the
                // Text branch reads its bytes from a file and does not use this stream.
                using (MemoryStream stream = new MemoryStream())
                {


                    // Render the spreadsheet.
                    switch (reportFormat)
                    {
                        case ReportWriterReportNew.ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // A4 rotated gives landscape pages, which fit wide report rows.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                // FlexCel numbers sheets from 1, so this is the first sheet.
                                // ExportSheet below exports only the active sheet.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                               
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();              // Exports the visible sheet                            
                                pdf.EndExport();
                                // ToArray copies the whole buffer whatever the Position, so the
                                // Content-Length header and the body both equal the full PDF size.
                                stream.Position = 0;

                                // Send it as Document
                                Response.Clear();
                                // The attachment disposition makes the browser download the file
                                // as Report.pdf instead of showing it inside the page.
                                Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;

                        case ReportWriterReportNew.ReportFormat.Text:
                           
                            // CreateTextFile writes the text to a new temp file and returns its
                            // path. The bytes are read into memory here so both temp files can be
                            // deleted before the response is sent.
                            string textPath = CreateTextFile(DbConn);
                            FileStream fileStream = new FileStream(textPath, FileMode.Open);
                            long bytes = fileStream.Length;
                            byte[] Buffer = new byte[(int)bytes];
                            fileStream.Read(Buffer, 0, (int)bytes);
                            fileStream.Close();
                            File.Delete(textPath);
                            // Path.GetTempFileName creates an empty file, and CreateTextFile
                            // writes to a second file whose name adds ".txt". Stripping that
                            // four-character suffix gives the path of the first, empty file, which
                            // is deleted as well. Example: a temp name "tmpA1B2.tmp" leads to the
                            // written file "tmpA1B2.tmp.txt", and both are removed.
                            File.Delete(textPath.Substring(0, textPath.Length - ".txt".Length));
                            
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.txt");
                            Response.AddHeader("Content-Length", Buffer.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.Unicode;
                            Response.ContentType = "text/plain";
                            Response.BinaryWrite(Buffer);
                            Response.Flush();
                            Response.End();

                            break;
                        default:
                            // Row heights are recalculated across the whole workbook before it is
                            // saved into the stream.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(stream);
                            stream.Position = 0;

                            // Send it as Document
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.ASCII;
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
        /// Writes the report as fixed-width ASCII text to a new temp file and returns that path;
        /// ExportReport reads the file and deletes it. Column order, widths and headers come from
        /// the ReportDTL rows, and values come from the Result rows of DbConn.dbDataSet, matched by
        /// each ReportDTL ColumnName. Every cell is cut or space-padded to exactly its Width: with
        /// Width 8, "ABCDEFGHIJ" becomes "ABCDEFGH" and "AB" becomes "AB" followed by six spaces.
        /// When ReportType is "F", nothing is written and the file is empty.
        /// </summary>
        private string CreateTextFile(DbConnect dbConn)
        {    
            Library lib = new Library();
            string temp = string.Empty;
            string tempHdr = string.Empty;
            string temp1 = string.Empty;
            string temp2 = string.Empty;
            string temp3 = string.Empty;
            string temp4 = string.Empty;
            string tempStr = string.Empty;
            string tempData = string.Empty;
           
            StreamWriter sw;
            int txtLength = 0;
            // GetTempFileName already creates an empty file at the name it returns. This text goes
            // to a second file with ".txt" added, which is why ExportReport deletes both files.
            string tempFile = Path.GetTempFileName() + ".txt";

            // Minimum line length. Header and rule lines below are cut or padded to lineLen, which
            // becomes the sum of the column widths when that sum exceeds 120.
            int lineLen = 120;
            string Company = "";

            DataTable ResultReport = DbConn.dbDataSet.Tables["ReportDTL"];
            DataTable Result = DbConn.dbDataSet.Tables["Result"];
           
            int Reportwidth = 0;

            for (int i = 0; i < ResultReport.Rows.Count; i++)
            {
                // Throws FormatException if a Width is empty or is not a whole number.
                Reportwidth = Reportwidth + Convert.ToInt32(ResultReport.Rows[i]["Width"].ToString());
            }

            // Example: widths 30, 40 and 60 sum to 130, so lineLen becomes 130; widths 20 and 30
            // sum to 50, so lineLen stays 120.
            lineLen = Reportwidth > lineLen ? Reportwidth : lineLen;

            // The ASCII encoding writes any character outside 7-bit ASCII as '?'.
            sw = new StreamWriter(File.Create(tempFile), System.Text.Encoding.ASCII);        

            //Check Invalid Report Type
            if (string.IsNullOrEmpty(itemReportWriter.ReportType) || itemReportWriter.ReportType != "F")
            {
                //Write Report Header
                if (!string.IsNullOrEmpty(itemReportWriter.ExcludeExportHeader) && itemReportWriter.ExcludeExportHeader != "1")
                {
                    #region Company Name

                    // The header block runs only when ExcludeExportHeader has a value other than
                    // "1"; an empty value also leaves it out.
                    Company = !string.IsNullOrEmpty(Company) ? Company.Trim() : "";

                    Reportwidth = Company.Length;

                    // Same cut-or-pad rule as every header line: longer text is truncated to
                    // lineLen, and shorter text is padded with spaces to lineLen.
                    if (Reportwidth > lineLen)
                        sw.WriteLine(Company.Substring(0, lineLen));
                    else
                        sw.WriteLine(Company.PadRight(lineLen));

                    #endregion

                    // Assigns the result back to the profile's Period, so anything that reads it
                    // afterwards sees the padded 95-character form.
                    itemReportWriter.Period = !string.IsNullOrEmpty(itemReportWriter.Period) ? itemReportWriter.Period.Trim() : "";

                    // Fixes the period field at 95 characters so the timestamp always starts at
                    // column 96.
                    itemReportWriter.Period = itemReportWriter.Period.Length > 95 ? itemReportWriter.Period.Substring(0, 95) : itemReportWriter.Period.PadRight(95);

                    // The timestamp fills the rest of the line. With lineLen 120 it is padded to
                    // 25 characters, and the "dd/MM/yyyy hh:mm:ss tt" text takes roughly 22 of
                    // them. hh is the 12-hour clock, and tt adds the AM/PM marker.
                    temp = System.DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt").PadRight(lineLen - 95);

                    Reportwidth = itemReportWriter.Period.Length + temp.Length;

                    tempStr = itemReportWriter.Period + temp;

                    if (Reportwidth > lineLen)
                        sw.WriteLine(tempStr.Substring(0, lineLen));
                    else
                        sw.WriteLine(tempStr.PadRight(lineLen));

                    tempStr = string.Empty;

                    // Title line layout: 70 characters of title, then 25 of cycle, then the user
                    // ID. At lineLen 120 this leaves 25 characters for "User ID: ..." before the
                    // line is cut.
                    tempHdr = Session["ReportTitle"] != null ? "REPORT TITLE: " + Session["ReportTitle"].ToString().Trim() : "REPORT TITLE: ";

                    tempHdr = tempHdr.Length > 70 ? tempHdr.Substring(0, 70) : tempHdr.PadRight(70);

                    temp1 = Session["sCycleText"] != null ? "CYCLE: " + Session["sCycleText"].ToString().Trim() : "CYCLE: ";

                    temp1 = temp1.Length > 25 ? temp1.Substring(0, 25) : temp1.PadRight(25);

                    temp2 = Session["sUserId"] != null ? "User ID: " + Session["sUserId"].ToString().Trim() : "User ID: ";

                    Reportwidth = tempHdr.Length + temp1.Length + temp2.Length;
                    tempStr = tempHdr + temp1 + temp2;

                    if (Reportwidth > lineLen)
                        sw.WriteLine(tempStr.Substring(0, lineLen));
                    else
                        sw.WriteLine(tempStr.PadRight(lineLen));

                    tempStr = string.Empty;
              
                    //Write result column headers
                    for (int i = 0; i < ResultReport.Rows.Count; i++)
                    {
                        txtLength = Convert.ToInt32(ResultReport.Rows[i]["Width"].ToString());
                        // An empty header prints as "-" so the column is still marked. The header
                        // line is not padded to lineLen, so it can be shorter than the dashed
                        // rules around it.
                        tempHdr = ResultReport.Rows[i]["Header"] != null && ResultReport.Rows[i]["Header"].ToString().Length > 0 ? ResultReport.Rows[i]["Header"].ToString() : "-";
                        tempHdr = tempHdr.Length > txtLength ? tempHdr.Substring(0, txtLength) : tempHdr.PadRight(txtLength);
                        tempStr = tempStr + tempHdr;
                    }
                    sw.WriteLine(tempStr);
                    tempStr = string.Empty;

                    // tempStr was just emptied, so padding it gives a full line of lineLen dashes.
                    tempStr = tempStr.PadRight(lineLen, '-');
                    sw.WriteLine(tempStr);
                }

                

                // Writes one output line per Result row. Each ReportDTL row picks a column by
                // name, and its value is trimmed and then cut or padded to that row's Width.
                for (int j = 0; j < Result.Rows.Count; j++)
                {
                    tempStr = string.Empty;

                    for (int i = 0; i < ResultReport.Rows.Count; i++)
                    {
                        txtLength = Convert.ToInt32(ResultReport.Rows[i]["Width"].ToString());

                        tempHdr = ResultReport.Rows[i]["ColumnName"] != null && ResultReport.Rows[i]["ColumnName"].ToString().Length > 0 ? ResultReport.Rows[i]["ColumnName"].ToString().Trim() : "";

                        // DBNull values print as empty strings because DBNull.ToString returns "".
                        // A ColumnName that is not a column of Result throws ArgumentException.
                        tempData = Result.Rows[j][tempHdr] != null ? Result.Rows[j][tempHdr].ToString().Trim() : "";

                        tempData = tempData.Length > txtLength ? tempData.Substring(0, txtLength) : tempData.PadRight(txtLength);

                        tempStr = tempStr + tempData;
                    }

                    sw.WriteLine(tempStr);
                }


                //Write Report Footer
                if (!string.IsNullOrEmpty(itemReportWriter.ExcludeExportHeader) && itemReportWriter.ExcludeExportHeader != "1")
                {
                    // The footer uses the same condition as the header: it is written only when
                    // ExcludeExportHeader is non-empty and not "1".
                    tempStr = string.Empty;

                    tempStr = tempStr.PadRight(lineLen, '-');
                    sw.WriteLine(tempStr);

                    tempStr = string.Empty;

                    // Counts every row of Result, which matches the number of data lines written
                    // above.
                    tempStr = "Total Count: " + Result.Rows.Count.ToString();

                    sw.WriteLine(tempStr);
                }

                // A line holding one space ends the output of every non-"F" report, whether or not
                // the header and footer were written.
                tempStr = " ";
                sw.WriteLine(tempStr);
            }

            // Closing flushes the writer and releases the file, so ExportReport can reopen it and
            // then delete it.
            sw.Close();
            return tempFile;
        }

        /// <summary>
        /// Writes the stream's bytes to a new temp file with a .pdf extension. The finally block
        /// closes the stream whatever the outcome, so callers must not use it afterwards. Any
        /// exception is swallowed.
        /// </summary>
        private string CreateFile(MemoryStream s)
        {
            string _fileName = string.Empty;
            string tempPath = string.Empty;
            if (s != null)
            {
                try
                {
                    tempPath = System.IO.Path.GetTempFileName();
                    string extn = ".pdf";
                    // Renaming the file that GetTempFileName created, rather than creating a
                    // second file, leaves no extension-less temp file behind.
                    System.IO.File.Move(tempPath, tempPath + extn);
                    tempPath = tempPath + extn;
                    byte[] thumbnailPlus40Bytes = s.ToArray();
                    System.IO.File.WriteAllBytes(tempPath, thumbnailPlus40Bytes);
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (s != null)
                        s.Close();
                }
            }
            return _fileName;
        }

        /// <summary>
        /// Reads a stream and writes it to another stream.
        /// </summary>
        /// <param name="input">The stream you want to read.</param>
        /// <param name="output">The stream to which you want to write.</param>
        private void CopyStream(Stream input, Stream output)
        {
            // The cast throws InvalidCastException unless input is a MemoryStream. The buffer is
            // as long as the whole stream, so the loop normally copies everything in one Read from
            // input's current position. An empty stream gives a zero-length buffer, and the loop
            // exits at once.
            int iSize = ((MemoryStream)input).ToArray().Length;

            byte[] bytes = new byte[iSize];

            int length;
            while ((length = input.Read(bytes, 0, iSize)) > 0)
            {
                output.Write(bytes, 0, length);
            }
        }

        /// <summary>
        /// Each export button calls ExportReport with its format. The workbook comes from session
        /// and is not rebuilt on this request.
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
        /// Chooses the template by how many leading group-by fields are filled. Groupby1 and
        /// Groupby2 both empty gives ReportWriter.xls; 1 to 4 filled gives GroupBy4, 1 to 3 gives
        /// GroupBy3, 1 and 2 give GroupBy2, and anything else gives GroupBy1. Example: Groupby1
        /// "DEPT", Groupby2 "" and Groupby3 "X" gives GroupBy1, because the later tests all need
        /// Groupby2. The comparison is with string.Empty, so a null field counts as filled.
        /// WriteToExcel's branches use the same tests and must stay in step with this property.
        /// </summary>
        private string FilePath
        {
            get
            {
                if (itemReportWriter.Groupby1 == string.Empty
                && itemReportWriter.Groupby2 == string.Empty)
                    return "../Upload/Query/ReportWriter.xls";

                if (itemReportWriter.Groupby1 != string.Empty
                && itemReportWriter.Groupby2 != string.Empty
                && itemReportWriter.Groupby3 != string.Empty
                && itemReportWriter.Groupby4 != string.Empty)
                    return "../Upload/Query/ReportWriterGroupBy4.xls";

                if (itemReportWriter.Groupby1 != string.Empty
                && itemReportWriter.Groupby2 != string.Empty
                && itemReportWriter.Groupby3 != string.Empty)
                    return "../Upload/Query/ReportWriterGroupBy3.xls";

                if (itemReportWriter.Groupby1 != string.Empty
                && itemReportWriter.Groupby2 != string.Empty)
                    return "../Upload/Query/ReportWriterGroupBy2.xls";

                return "../Upload/Query/ReportWriterGroupBy1.xls";
            }
        }

        /// <summary>
        /// Builds the workbook that the viewer shows. With no data set, it fills the error-log
        /// template from the ErrorLog table of DbConn's dataset and hides the export buttons.
        /// Otherwise it regenerates the layout template, opens it, and runs FlexCel over every
        /// table of the loaded data set with the header values set below.
        /// </summary>
        private ExcelFile CreateReport_Thet()
        {
            DataSet ds = LoadData_Thet();

           
            // The true argument lets FlexCel overwrite existing files when this workbook is saved.
            XlsFile xls = new XlsFile(true);

            if (ds == null)
            {
                // Hidden so the error-log workbook, which is still stored in session, is not
                // offered for download.
                btnExcel.Visible = false;
                btnPDF.Visible = false;
                btnSaveText.Visible = false;

                xls.Open(MapPath("Template/ReportWriterErrorLog.xls"));

                using (FlexCelReport flexCelReport = new FlexCelReport())
                {

                    // The ErrorLog table is read from the page's connection dataset, because there
                    // is no loaded DataSet in this branch.
                    flexCelReport.AddTable("ErrorLog", DbConn.dbDataSet.Tables["ErrorLog"]);

                    // Header values are bound by name to tags in the template. The date is passed
                    // as separate day, month and year strings without padding, for example 5
                    // rather than 05.
                    flexCelReport.SetValue("CompanyName", GetCompanyName());
                    flexCelReport.SetValue("Days", DateTime.Now.Day.ToString());
                    flexCelReport.SetValue("Months", DateTime.Now.Month.ToString());
                    flexCelReport.SetValue("Years", DateTime.Now.Year.ToString());

                    flexCelReport.SetValue("Cycle", itemReportWriter.CycleText);
                    flexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                    flexCelReport.SetValue("UserId", itemReportWriter.UserId);
                    flexCelReport.SetValue("ReportTitle", Session["ReportTitle"].ToString().Trim().ToUpper());

                    flexCelReport.Run(xls);
  
                }
            }
            else
            {

                // This must run before xls.Open. WriteToExcel rewrites the template file at
                // FilePath on disk, and FlexCel then opens that same file, so swapping the two
                // calls would run the report on the previous layout; one request at a time does both.
                lock (TemplateFileLock)
                {
                    WriteToExcel(ds);

                    xls.Open(MapPath(FilePath));
                }

                using (FlexCelReport flexCelReport = new FlexCelReport())
                {
                    // Adds every table of the loaded DataSet under its own name. This is how the
                    // named ranges that WriteToExcel wrote, such as __Result__, __Main__, __Sub__,
                    // __EMPTRAXSUM__ and __GTotal__, are expected to find their tables.
                    flexCelReport.AddTable(ds);

                    flexCelReport.SetValue("CompanyName", GetCompanyName());
                    flexCelReport.SetValue("Days", DateTime.Now.Day.ToString());
                    flexCelReport.SetValue("Months", DateTime.Now.Month.ToString());
                    flexCelReport.SetValue("Years", DateTime.Now.Year.ToString());
                    
                    // The three checks run in sequence, and setting a name that is already set
                    // replaces its earlier value, so each name's final text comes from the last
                    // block that matched. Example: Groupby1 "DEPT" and Groupby2 "SECTION" set
                    // Groupby1 to the first description plus " AND " and Groupby2 to the second
                    // description. With only Groupby1 set, the else branch gives its description
                    // alone.
                    if (!string.IsNullOrEmpty(itemReportWriter.Groupby1) && !string.IsNullOrEmpty(itemReportWriter.Groupby2) && !string.IsNullOrEmpty(itemReportWriter.Groupby3) && !string.IsNullOrEmpty(itemReportWriter.Groupby4))
                    {
                        flexCelReport.SetValue("Groupby1", itemReportWriter.Group1Descr + " AND ");
                        flexCelReport.SetValue("Groupby2", itemReportWriter.Group2Descr + " AND ");
                        flexCelReport.SetValue("Groupby3", itemReportWriter.Group3Descr + " AND ");
                        flexCelReport.SetValue("Groupby4", itemReportWriter.Group4Descr);
                    }

                    if (!string.IsNullOrEmpty(itemReportWriter.Groupby1) && !string.IsNullOrEmpty(itemReportWriter.Groupby2) && !string.IsNullOrEmpty(itemReportWriter.Groupby3))
                    {
                        flexCelReport.SetValue("Groupby1", itemReportWriter.Group1Descr + " AND ");
                        flexCelReport.SetValue("Groupby2", itemReportWriter.Group2Descr + " AND ");
                        flexCelReport.SetValue("Groupby3", itemReportWriter.Group3Descr);
                    }

                    if (!string.IsNullOrEmpty(itemReportWriter.Groupby1) && !string.IsNullOrEmpty(itemReportWriter.Groupby2))
                    {
                        flexCelReport.SetValue("Groupby1", itemReportWriter.Group1Descr + " AND ");
                        flexCelReport.SetValue("Groupby2", itemReportWriter.Group2Descr);
                    }
                    else
                    {
                        flexCelReport.SetValue("Groupby1", itemReportWriter.Group1Descr);
                    }

                    flexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                    flexCelReport.SetValue("Period", itemReportWriter.Period);
                    flexCelReport.SetValue("Cycle", itemReportWriter.CycleText);
                    flexCelReport.SetValue("UserId", itemReportWriter.UserId);
                    flexCelReport.SetValue("ReportTitle", itemReportWriter.ReportTitle);

                    // PagingGBn holds "P" when a page break is requested after group level n. The
                    // template formulas that WriteToExcel writes test whether this value trims to
                    // empty, and place a page break where it does not.
                    if (!string.IsNullOrEmpty(itemReportWriter.NewPage1))
                        flexCelReport.SetValue("PagingGB1", "P");
                    if (!string.IsNullOrEmpty(itemReportWriter.NewPage2))
                        flexCelReport.SetValue("PagingGB2", "P");
                    if (!string.IsNullOrEmpty(itemReportWriter.NewPage3))
                        flexCelReport.SetValue("PagingGB3", "P");
                    if (!string.IsNullOrEmpty(itemReportWriter.NewPage4))
                        flexCelReport.SetValue("PagingGB4", "P");

                    flexCelReport.Run(xls);
                }
            }

            return xls;
        }

        /// <summary>
        /// Fills a DataSet through OpenTempTransTable using the profile and "EMPTRAX", and the
        /// connection is opened only for this call. CreateReport_Thet treats a null result as the
        /// error case.
        /// </summary>
        protected DataSet LoadData_Thet()
        {
            OpenDB();
            DataSet ds = ReportWriterAdapterNew.OpenTempTransTable(DbConn, itemReportWriter, "EMPTRAX");
            CloseDB();
            return ds;
        }

        /// <summary>
        /// Rewrites the template chosen by FilePath so its rows hold FlexCel tags for this report's
        /// columns, then saves it over the same file for CreateReport_Thet to open. Aspose.Cells
        /// numbers rows and columns from 0, so cells[4, j] is Excel row 5. ReportDTL row j
        /// describes the Result column at the same index j: header text, FieldType and Width come
        /// from ReportDTL, while names and CLR types come from Result. The shared file is why this
        /// runs under TemplateFileLock.
        /// </summary>
        private void WriteToExcel(DataSet DS)
        {
            // A "Y" in the session token's SIsWageHIde makes every subtotal and grand-total cell
            // below print the literal "0.00" instead of a sum tag. A missing token or value leaves
            // the string empty.
            string stUIsWageHide = (EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";

            DataTable dt = DS.Tables["Result"];
            DataTable reportDT = DS.Tables["ReportDTL"];

            //Open and Read an Excel Template File
            string sPath = Server.MapPath(FilePath);

            //Create a workbook object
            Workbook workbook = new Workbook();

            //Open a template XLS file
            workbook.Open(sPath);

            //Acess First Worksheet
            Worksheet worksheet = workbook.Worksheets[0];

            //Access cell collections of the worksheet
            Cells cells = worksheet.Cells;

            // Removes 500 rows starting at index 4, which are Excel rows 5 to 504. This clears the
            // layout written by an earlier run before new rows are placed there; template rows 1
            // to 4 stay.
            cells.DeleteRows(4, 500, true);

          
            int j;
            Aspose.Cells.Style myStyle;
            Aspose.Cells.Style myStyle2;

            // Row 1, columns F and G of the template carry the styles copied onto numeric and
            // total cells (column F) and onto count cells (column G).
            myStyle = cells[0, 5].GetStyle();
            myStyle2 = cells[0, 6].GetStyle();


            // No grouping: the header is at row index 4, one detail band at index 5, and totals at
            // index 7.
            if (itemReportWriter.Groupby1 == string.Empty
                && itemReportWriter.Groupby2 == string.Empty)
            {

                #region No Grouping

                // The loop runs over ReportDTL rows but indexes Result columns by the same j, so
                // Result must have at least as many columns as ReportDTL has rows.
                for (j = 0; j < reportDT.Rows.Count; j++)
                {
                    string columnHeader = reportDT.Rows[j]["Header"].ToString().Trim();
                    string dataType = reportDT.Rows[j]["FieldType"].ToString().Trim();
                    DataColumn dc = dt.Columns[j];

                    // GB1 and GB2 hold group keys rather than report columns, so they get no
                    // header, width or total.
                    if (dc.ColumnName == "GB1" || dc.ColumnName == "GB2")
                        continue;

                    // Initial width is the header length plus 5; for example "Basic Pay" (9
                    // characters) gives 14. The second loop replaces it for date and non-numeric
                    // columns.
                    cells.SetColumnWidth(j, columnHeader.Length + 5);

                    // Headers are written only when ExcludeExportHeader is exactly "0"; any other
                    // value leaves Excel row 5 empty.
                    if (itemReportWriter.ExcludeExportHeader == "0")
                    {
                        cells[4, j].PutValue(columnHeader);
                        cells[4, j].Style.Font.IsBold = true;
                        cells[4, j].Style.HorizontalAlignment = TextAlignmentType.Left;
                        cells[4, j].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cells[4, j].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;

                    }

                    // This branch turns on the grand total with "1", while the grouped branches
                    // compare GrandTotal with "TRUE" ignoring case.
                    if (itemReportWriter.GrandTotal == "1")
                    {

                        // A column counts as numeric when ReportDTL's FieldType or Result's CLR
                        // type says so. Names containing "AGE" are left out unless the name is
                        // exactly "NETT_WAGE". So "AGE" and "BASIC_WAGE" get no total or number
                        // style, while "NETT_WAGE" and "SALARY" do.
                        if (dataType == "DECIMAL" || dataType == "DOUBLE" || dataType == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                        {
                            if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                            {
                                if (stUIsWageHide == "Y")
                                {
                                    cells[7, j].PutValue("0.00");
                                }
                                else
                                {
                                    // Writes a FlexCel aggregate tag that sums this column over
                                    // every Result row when the report runs, for example
                                    // "<#Aggregate(sum;Result.NETT_WAGE)>".
                                    cells[7, j].PutValue("<#Aggregate(sum;Result." + dt.Columns[j].ColumnName + ")>");
                                }
                                cells[7, j].SetStyle(myStyle);
                                cells[7, j].Style.Font.IsBold = true;
                            }
                        }
                    }

                }

                // This second pass over Result's columns writes the detail tags. It reads
                // ReportDTL row j again, so ReportDTL needs a row for every non-skipped Result
                // column index.
                for (j = 0; j < dt.Columns.Count; j++)
                {
                    DataColumn dc = dt.Columns[j];

                    if (dc.ColumnName == "GB1" || dc.ColumnName == "GB2")
                        continue;

                    string dataType = reportDT.Rows[j]["FieldType"].ToString().Trim();

                    // This tag is filled with the column's value for each Result row when FlexCel
                    // expands the __Result__ band.
                    cells[5, j].PutValue("<#Result." + dc.ColumnName + ">");


                    if (dc.DataType == typeof(DateTime))
                    {

                        // Date columns get the shared UI date format and a fixed width of 12.13,
                        // and skip the numeric and Width handling below.
                        cells[5, j].Style.Custom = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UIDateFormat;
                        cells.SetColumnWidth(j, 12.13);
                        continue;
                    }

                    // Numeric columns keep the header-based width from the first loop; all other
                    // columns take ReportDTL's Width.
                    if (dataType == "DECIMAL" || dataType == "DOUBLE" || dataType == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                    {
                        if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                        {
                            cells[5, j].SetStyle(myStyle);
                        }
                    }
                    else
                        cells.SetColumnWidth(j, Convert.ToDouble(reportDT.Rows[j]["Width"]));

                }

                // Written after the column loops, so it replaces any total value that column 0
                // received on this row.
                cells[7, 0].PutValue("Total Count is <#Result.#RowCount>");
                cells[7, 0].SetStyle(myStyle2);
                cells[7, 0].Style.Font.IsBold = true;

                // j now equals Result's column count, so the band spans every column. FlexCel
                // repeats a range named __Result__ once for each row of the Result table.
                worksheet.Cells.CreateRange(5, 0, 1, j).Name = "__Result__";

                // A PageTitle of "1" repeats Excel row 5, the header row, at the top of every
                // printed page.
                if (this.PageTitle == "1")
                {
                    worksheet.PageSetup.PrintTitleRows = "$5:$5";
                }

                #endregion No Grouping
            }
            else if (itemReportWriter.Groupby1 != string.Empty
                    && itemReportWriter.Groupby2 != string.Empty
                    && itemReportWriter.Groupby3 != string.Empty
                    && itemReportWriter.Groupby4 != string.Empty)
            {
                #region Groupby 1,2,3,4

                // Layout rows, counted from 0: 5 to 8 hold the GB1 to GB4 headings, 9 the detail,
                // 10 the subtotal and count, 11 to 13 the page-break slots, and 14 the grand
                // total.
                for (j = 0; j < reportDT.Rows.Count; j++)
                {
                    string columnHeader = reportDT.Rows[j]["Header"].ToString().Trim();
                    string dataType = reportDT.Rows[j]["FieldType"].ToString().Trim();
                    DataColumn dc = dt.Columns[j];

                    if (dc.ColumnName == "GB1" || dc.ColumnName == "GB2" || dc.ColumnName == "GB3" || dc.ColumnName == "GB4")
                        continue;

                    cells.SetColumnWidth(j, columnHeader.Length + 5);

                    if (itemReportWriter.ExcludeExportHeader == "0")
                    {
                        cells[4, j].PutValue(columnHeader);
                        cells[4, j].Style.Font.IsBold = true;
                        cells[4, j].Style.HorizontalAlignment = TextAlignmentType.Left;
                        cells[4, j].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cells[4, j].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    }

                    if (dataType == "DECIMAL" || dataType == "DOUBLE" || dataType == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                    {
                        if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                        {
                            // Subtotal cells take their value from the EMPTRAXSUM table's column
                            // of the same name, and grand totals from the GTotal table; no formula
                            // sums them here.
                            if (stUIsWageHide == "Y") 
                                cells[10, j].PutValue("0.00");
                            else
                                cells[10, j].PutValue("<#EMPTRAXSUM." + dt.Columns[j].ColumnName + ">");
                            cells[10, j].SetStyle(myStyle);
                            cells[10, j].Style.Font.IsBold = true;

                            if (itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                            {
                                if (stUIsWageHide == "Y")
                                    cells[14, j].PutValue("0.00");
                                else
                                    cells[14, j].PutValue("<#GTotal." + dt.Columns[j].ColumnName + ">");
                                cells[14, j].SetStyle(myStyle);
                                cells[14, j].Style.Font.IsBold = true;

                            }
                        }

                    }
                }

                // Group headings: each one shows the key column of the table for its own band
                // (Main, Mid1, Mid2, Mid3).
                cells[5, 0].PutValue("<#Main.GB1>");
                cells[5, 0].Style.Font.IsBold = true;

                cells[6, 0].PutValue("<#Mid1.GB2>");
                cells[6, 0].Style.Font.IsBold = true;

                cells[7, 0].PutValue("<#Mid2.GB3>");
                cells[7, 0].Style.Font.IsBold = true;

                cells[8, 0].PutValue("<#Mid3.GB4>");
                cells[8, 0].Style.Font.IsBold = true;

                for (j = 0; j < dt.Columns.Count; j++)
                {
                    DataColumn dc = dt.Columns[j];

                    if (dc.ColumnName == "GB1" || dc.ColumnName == "GB2" || dc.ColumnName == "GB3" || dc.ColumnName == "GB4")
                        continue;

                    string dataType = reportDT.Rows[j]["FieldType"].ToString().Trim();

                    // Detail values come from the Sub table inside the innermost group band, and
                    // numeric ones are right-aligned.
                    cells[9, j].PutValue("<#Sub." + dc.ColumnName + ">");

                    if (dc.DataType == typeof(DateTime))
                    {

                        cells[9, j].Style.Custom = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UIDateFormat;
                        cells.SetColumnWidth(j, 12.13);
                        continue;
                    }

                    if (dataType == "DECIMAL" || dataType == "DOUBLE" || dataType == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                    {
                        if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                        {
                            cells[9, j].SetStyle(myStyle);
                            cells[9, j].Style.HorizontalAlignment = TextAlignmentType.Right;
                        }
                    }
                    else
                        cells.SetColumnWidth(j, Convert.ToDouble(reportDT.Rows[j]["Width"]));

                }

                cells[10, 0].PutValue("Sub Total Count is <#Sub.#RowCount>");
                cells[10, 0].SetStyle(myStyle2);
                cells[10, 0].Style.Font.IsBold = true;

                // Only the deepest level with NewPage set gets a break slot, and its row decides
                // which band repeats it. Row 10 sits in __Mid3__ (once per GB4 group), row 11 in
                // __Mid2__, row 12 in __Mid1__ and row 13 in __Main__. With no level set, an
                // unconditional break on row 13 follows every GB1 group.
                if (!string.IsNullOrEmpty(itemReportWriter.NewPage4))
                {
                    cells[10, 1].PutValue("<#if(trim(<#PagingGB4>)=\"\";\" \";<#page break>)>");
                }
                else if (!string.IsNullOrEmpty(itemReportWriter.NewPage3))
                {
                    cells[11, 1].PutValue("<#if(trim(<#PagingGB3>)=\"\";\" \";<#page break>)>");
                }
                else if (!string.IsNullOrEmpty(itemReportWriter.NewPage2))
                {
                    cells[12, 1].PutValue("<#if(trim(<#PagingGB2>)=\"\";\" \";<#page break>)>");
                }
                else if (!string.IsNullOrEmpty(itemReportWriter.NewPage1))
                {
                    cells[13, 1].PutValue("<#if(trim(<#PagingGB1>)=\"\";\" \";<#page break>)>");
                }
                else
                {
                    cells[13, 1].PutValue("<#page break>");
                }

                cells[14, 0].PutValue("Total Count is <#Result.#RowCount>");
                cells[14, 0].SetStyle(myStyle2);
                cells[14, 0].Style.Font.IsBold = true;

                // Nested bands by row span: __Main__ covers 5 to 13, __Mid1__ 6 to 12, __Mid2__ 7
                // to 11 and __Mid3__ 8 to 10. Each sits inside the one before, so FlexCel repeats
                // the inner bands within each outer group. Example: __Mid3__ starts at 8 with 3
                // rows, so it ends at row 10, which holds the subtotal.
                worksheet.Cells.CreateRange(5, 0, 9, j).Name = "__Main__";
                worksheet.Cells.CreateRange(6, 0, 7, j).Name = "__Mid1__";
                worksheet.Cells.CreateRange(7, 0, 5, j).Name = "__Mid2__";
                worksheet.Cells.CreateRange(8, 0, 3, j).Name = "__Mid3__";
                worksheet.Cells.CreateRange(9, 0, 1, j).Name = "__Sub__";
                worksheet.Cells.CreateRange(10, 0, 1, j).Name = "__EMPTRAXSUM__";
                // The grand-total band is named only when a grand total is requested; otherwise
                // row 14 stays as plain cells.
                if (itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                {
                    worksheet.Cells.CreateRange(14, 0, 1, j).Name = "__GTotal__";
                }

                if (this.PageTitle == "1")
                {
                    worksheet.PageSetup.PrintTitleRows = "$5:$5";
                }

                #endregion Groupby 1,2,3,4                 
            }
            else if (itemReportWriter.Groupby1 != string.Empty
                    && itemReportWriter.Groupby2 != string.Empty
                    && itemReportWriter.Groupby3 != string.Empty)
            {
                #region Groupby 1,2,3

                // Same scheme with three levels: rows 5 to 7 hold the headings, 8 the detail, 9
                // the subtotal, 10 and 11 the break slots, and 12 the grand total.
                for (j = 0; j < reportDT.Rows.Count; j++)
                {
                    string columnHeader = reportDT.Rows[j]["Header"].ToString().Trim();
                    string dataType = reportDT.Rows[j]["FieldType"].ToString().Trim();
                    DataColumn dc = dt.Columns[j];

                    if (dc.ColumnName == "GB1" || dc.ColumnName == "GB2" || dc.ColumnName == "GB3")
                        continue;

                    cells.SetColumnWidth(j, columnHeader.Length + 5);

                    if (itemReportWriter.ExcludeExportHeader == "0")
                    {
                        cells[4, j].PutValue(columnHeader);
                        cells[4, j].Style.Font.IsBold = true;
                        cells[4, j].Style.HorizontalAlignment = TextAlignmentType.Left;
                        cells[4, j].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cells[4, j].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    }

                    if (dataType == "DECIMAL" || dataType == "DOUBLE" || dataType == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                    {
                        if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                        {
                            if (stUIsWageHide == "Y")
                                cells[9, j].PutValue("0.00");
                            else
                                cells[9, j].PutValue("<#EMPTRAXSUM." + dt.Columns[j].ColumnName + ">");
                            cells[9, j].SetStyle(myStyle);
                            cells[9, j].Style.Font.IsBold = true;

                            if (itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                            {
                                if (stUIsWageHide == "Y")
                                    cells[12, j].PutValue("0.00");
                                else
                                    cells[12, j].PutValue("<#GTotal." + dt.Columns[j].ColumnName + ">");
                                cells[12, j].SetStyle(myStyle);
                                cells[12, j].Style.Font.IsBold = true;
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

                for (j = 0; j < dt.Columns.Count; j++)
                {
                    DataColumn dc = dt.Columns[j];

                    if (dc.ColumnName == "GB1" || dc.ColumnName == "GB2" || dc.ColumnName == "GB3")
                        continue;

                    string dataType = reportDT.Rows[j]["FieldType"].ToString().Trim();

                    cells[8, j].PutValue("<#Sub." + dc.ColumnName + ">");

                    if (dc.DataType == typeof(DateTime))
                    {

                        cells[8, j].Style.Custom = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UIDateFormat;
                        cells.SetColumnWidth(j, 12.13);
                        continue;
                    }

                    if (dataType == "DECIMAL" || dataType == "DOUBLE" || dataType == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                    {
                        if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                        {
                            cells[8, j].SetStyle(myStyle);
                            cells[8, j].Style.HorizontalAlignment = TextAlignmentType.Right;
                        }
                    }
                    else
                        cells.SetColumnWidth(j, Convert.ToDouble(reportDT.Rows[j]["Width"]));

                }

                cells[9, 0].PutValue("Sub Total Count is <#Sub.#RowCount>");
                cells[9, 0].SetStyle(myStyle2);
                cells[9, 0].Style.Font.IsBold = true;

                // NewPage3 puts its break on subtotal row 9 inside __Mid2__. NewPage2 uses row 10
                // in __Mid1__ and NewPage1 uses row 11 in __Main__. With none set, row 11 gets an
                // unconditional break after each GB1 group.
                if (!string.IsNullOrEmpty(itemReportWriter.NewPage3))
                {
                    cells[9, 1].PutValue("<#if(trim(<#PagingGB3>)=\"\";\" \";<#page break>)>");
                }
                else if (!string.IsNullOrEmpty(itemReportWriter.NewPage2))
                {
                    cells[10, 1].PutValue("<#if(trim(<#PagingGB2>)=\"\";\" \";<#page break>)>");
                }
                else if (!string.IsNullOrEmpty(itemReportWriter.NewPage1))
                {
                    cells[11, 1].PutValue("<#if(trim(<#PagingGB1>)=\"\";\" \";<#page break>)>");
                }
                else
                {
                    cells[11, 1].PutValue("<#page break>");
                }

                cells[12, 0].PutValue("Total Count is <#Result.#RowCount>");
                cells[12, 0].SetStyle(myStyle2);
                cells[12, 0].Style.Font.IsBold = true;

                // __Main__ spans rows 5 to 11, __Mid1__ rows 6 to 10 and __Mid2__ rows 7 to 9; the
                // row counts of 7, 5 and 3 keep each band inside the one above it.
                worksheet.Cells.CreateRange(5, 0, 7, j).Name = "__Main__";
                worksheet.Cells.CreateRange(6, 0, 5, j).Name = "__Mid1__";
                worksheet.Cells.CreateRange(7, 0, 3, j).Name = "__Mid2__";
                worksheet.Cells.CreateRange(8, 0, 1, j).Name = "__Sub__";
                worksheet.Cells.CreateRange(9, 0, 1, j).Name = "__EMPTRAXSUM__";
                if (itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                {
                    worksheet.Cells.CreateRange(12, 0, 1, j).Name = "__GTotal__";
                }

                if (this.PageTitle == "1")
                {
                    worksheet.PageSetup.PrintTitleRows = "$5:$5";
                }

                #endregion Groupby 1,2,3

            }
            else if (itemReportWriter.Groupby1 != string.Empty
                    && itemReportWriter.Groupby2 != string.Empty)
            {
                #region Groupby 1,2

                // Two levels: rows 5 and 6 hold the headings, 7 the detail, 8 the subtotal, 9 the
                // break slot and 10 the grand total.
                for (j = 0; j < reportDT.Rows.Count; j++)
                {
                    string columnHeader = reportDT.Rows[j]["Header"].ToString().Trim();
                    string dataType = reportDT.Rows[j]["FieldType"].ToString().Trim();
                    DataColumn dc = dt.Columns[j];

                    if (dc.ColumnName == "GB1" || dc.ColumnName == "GB2")
                        continue;

                    cells.SetColumnWidth(j, columnHeader.Length + 5);

                    if (itemReportWriter.ExcludeExportHeader == "0")
                    {
                        cells[4, j].PutValue(columnHeader);
                        cells[4, j].Style.Font.IsBold = true;
                        cells[4, j].Style.HorizontalAlignment = TextAlignmentType.Left;
                        cells[4, j].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cells[4, j].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    }

                    if (dataType == "DECIMAL" || dataType == "DOUBLE" || dataType == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                    {
                        if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                        {
                            if (stUIsWageHide == "Y")
                                cells[8, j].PutValue("0.00");
                            else
                                cells[8, j].PutValue("<#EMPTRAXSUM." + dt.Columns[j].ColumnName + ">");
                            cells[8, j].SetStyle(myStyle);
                            cells[8, j].Style.Font.IsBold = true;

                            if (itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                            {
                                if (stUIsWageHide == "Y")
                                    cells[10, j].PutValue("0.00");
                                else
                                    cells[10, j].PutValue("<#GTotal." + dt.Columns[j].ColumnName + ">");
                                cells[10, j].SetStyle(myStyle);
                                cells[10, j].Style.Font.IsBold = true;
                            }
                        }
                    }
                }

                cells[5, 0].PutValue("<#Main.GB1>");
                cells[5, 0].Style.Font.IsBold = true;

                // The second-level table in this layout is Mid rather than Mid1, and its range
                // below is named __Mid__.
                cells[6, 0].PutValue("<#Mid.GB2>");
                cells[6, 0].Style.Font.IsBold = true;

                for (j = 0; j < dt.Columns.Count; j++)
                {
                    DataColumn dc = dt.Columns[j];

                    if (dc.ColumnName == "GB1" || dc.ColumnName == "GB2")
                        continue;

                    string dataType = reportDT.Rows[j]["FieldType"].ToString().Trim();

                    cells[7, j].PutValue("<#Sub." + dc.ColumnName + ">");

                    if (dc.DataType == typeof(DateTime))
                    {

                        cells[7, j].Style.Custom = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UIDateFormat;
                        cells.SetColumnWidth(j, 12.13);
                        continue;
                    }

                    if (dataType == "DECIMAL" || dataType == "DOUBLE" || dataType == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                    {
                        if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                        {
                            cells[7, j].SetStyle(myStyle);
                            cells[7, j].Style.HorizontalAlignment = TextAlignmentType.Right;
                        }
                    }
                    else
                        cells.SetColumnWidth(j, Convert.ToDouble(reportDT.Rows[j]["Width"]));

                }

                cells[8, 0].PutValue("Sub Total Count is <#Sub.#RowCount>");
                cells[8, 0].SetStyle(myStyle2);
                cells[8, 0].Style.Font.IsBold = true;

                // NewPage2 puts its break on row 8 inside __Mid__. NewPage1, or no setting at all,
                // uses row 9, the last row of __Main__; with no setting the break has no
                // condition.
                if (!string.IsNullOrEmpty(itemReportWriter.NewPage2))
                {
                    cells[8, 1].PutValue("<#if(trim(<#PagingGB2>)=\"\";\" \";<#page break>)>");
                }
                else if (!string.IsNullOrEmpty(itemReportWriter.NewPage1))
                {
                    cells[9, 1].PutValue("<#if(trim(<#PagingGB1>)=\"\";\" \";<#page break>)>");
                }
                else
                {
                    cells[9, 1].PutValue("<#page break>");
                }

                cells[10, 0].PutValue("Total Count is <#Result.#RowCount>");
                cells[10, 0].SetStyle(myStyle2);
                cells[10, 0].Style.Font.IsBold = true;

                // __Main__ covers rows 5 to 9 and __Mid__ covers rows 6 to 8, so the subtotal band
                // on row 8 repeats within each second-level group.
                worksheet.Cells.CreateRange(5, 0, 5, j).Name = "__Main__";
                worksheet.Cells.CreateRange(6, 0, 3, j).Name = "__Mid__";
                worksheet.Cells.CreateRange(7, 0, 1, j).Name = "__Sub__";
                worksheet.Cells.CreateRange(8, 0, 1, j).Name = "__EMPTRAXSUM__";
                if (itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                {
                    worksheet.Cells.CreateRange(10, 0, 1, j).Name = "__GTotal__";
                }

                if (this.PageTitle == "1")
                {
                    worksheet.PageSetup.PrintTitleRows = "$5:$5";
                }

                #endregion Groupby 1,2               
            }
            else
            {
                #region Groupby 1

                // This branch is also reached when Groupby1 is empty but Groupby2 is set, matching
                // FilePath's GroupBy1 fallback. Rows: 5 heading, 6 detail, 7 subtotal, 8 break and
                // 9 grand total.
                for (j = 0; j < reportDT.Rows.Count; j++)
                {
                    string columnHeader = reportDT.Rows[j]["Header"].ToString().Trim();
                    string dataType = reportDT.Rows[j]["FieldType"].ToString().Trim();
                    DataColumn dc = dt.Columns[j];

                    if (dc.ColumnName == "GB1" || dc.ColumnName == "GB2")
                        continue;

                    cells.SetColumnWidth(j, columnHeader.Length + 5);

                    if (itemReportWriter.ExcludeExportHeader == "0")
                    {
                        cells[4, j].PutValue(columnHeader);
                        cells[4, j].Style.Font.IsBold = true;
                        // Headers in this layout are centred, unlike the left alignment used in
                        // the other branches.
                        cells[4, j].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells[4, j].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cells[4, j].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    }

                    if (dataType == "DECIMAL" || dataType == "DOUBLE" || dataType == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                    {
                        if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                        {
                            if (stUIsWageHide == "Y")
                                cells[7, j].PutValue("0.00");
                            else
                                cells[7, j].PutValue("<#EMPTRAXSUM." + dt.Columns[j].ColumnName + ">");
                            cells[7, j].SetStyle(myStyle);
                            cells[7, j].Style.Font.IsBold = true;

                            if (itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                            {
                                if (stUIsWageHide == "Y")
                                    cells[9, j].PutValue("0.00");
                                else
                                    cells[9, j].PutValue("<#GTotal." + dt.Columns[j].ColumnName + ">");
                                cells[9, j].SetStyle(myStyle);
                                cells[9, j].Style.Font.IsBold = true;
                            }
                        }

                    }
                }

                cells[5, 0].PutValue("<#Main.GB1>");
                cells[5, 0].Style.Font.IsBold = true;

                for (j = 0; j < dt.Columns.Count; j++)
                {
                    DataColumn dc = dt.Columns[j];

                    if (dc.ColumnName == "GB1" || dc.ColumnName == "GB2")
                        continue;

                    string dataType = reportDT.Rows[j]["FieldType"].ToString().Trim();

                    cells[6, j].PutValue("<#Sub." + dc.ColumnName + ">");

                    if (dc.DataType == typeof(DateTime))
                    {

                        cells[6, j].Style.Custom = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UIDateFormat;
                        cells.SetColumnWidth(j, 12.13);
                        continue;
                    }

                    if (dataType == "DECIMAL" || dataType == "DOUBLE" || dataType == "FLOAT" || dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float))
                    {
                        if (!dc.ColumnName.Contains("AGE") || dc.ColumnName == "NETT_WAGE")
                        {
                            cells[6, j].SetStyle(myStyle);
                            cells[6, j].Style.HorizontalAlignment = TextAlignmentType.Right;
                        }
                    }
                    else
                        cells.SetColumnWidth(j, Convert.ToDouble(reportDT.Rows[j]["Width"]));

                }

                cells[7, 0].PutValue("Sub Total Count is <#Sub.#RowCount>");
                cells[7, 0].SetStyle(myStyle2);
                cells[7, 0].Style.Font.IsBold = true;

                // Unconditional: every GB1 group ends with a page break whatever NewPage1 holds,
                // and no PagingGB value is read in this layout.
                cells[8, 0].PutValue("<#page break>");

                cells[9, 0].PutValue("Total Count is <#Result.#RowCount>");
                cells[9, 0].SetStyle(myStyle2);
                cells[9, 0].Style.Font.IsBold = true;

                // __Main__ covers rows 5 to 8, so the break on row 8 repeats with each group while
                // the grand total on row 9 stays outside the band.
                worksheet.Cells.CreateRange(5, 0, 4, j).Name = "__Main__";
                worksheet.Cells.CreateRange(6, 0, 1, j).Name = "__Sub__";
                worksheet.Cells.CreateRange(7, 0, 1, j).Name = "__EMPTRAXSUM__";
                if (itemReportWriter.GrandTotal.ToUpper() == "TRUE")
                {
                    worksheet.Cells.CreateRange(9, 0, 1, j).Name = "__GTotal__";
                }

                if (this.PageTitle == "1")
                {
                    worksheet.PageSetup.PrintTitleRows = "$5:$5";
                }
                #endregion Groupby 1
            }

            //Save the resultant file
            workbook.Save(sPath);
            // The save above overwrites the template that CreateReport_Thet opens next. This call
            // then closes or kills every process named "Excel" on the server, not only any started
            // by this request.
            KillProcess("Excel");
        }
    }
}
