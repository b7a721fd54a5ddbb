/*
 * Exports a report writer result, built earlier and kept in session as a FlexCel workbook plus a
 * database connection, as a download in Excel, PDF or fixed-width text form. Each export path
 * first drops the per-user temporary table, then streams the rendered bytes through the response
 * and ends the request. The text path rebuilds the output from the connection's "ColumnHead" and
 * "EMPTRAX" tables rather than from the workbook, but still runs only when a workbook is in
 * session. Saving stores a freshly built report with its name, description and format through the
 * flex report adapter, then drops the temporary table. It also holds the back navigation and a
 * helper that masks identity numbers.
 */
#region Import Statement
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Data;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Lib;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.Web.Misc;

using Lorrerex.DbUtil;


using FlexCel.Core;
using FlexCel.XlsAdapter;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;
#endregion

namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterReport : EPayrollBasePage
    {
        #region Variables

        /// <summary>
        /// Adapters are created per page instance; the report writer adapter drops temp tables and
        /// the flex report adapter allocates IDs and saves reports.
        /// </summary>
        ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        ReportFooterMsgAdapter FooterMsg = new ReportFooterMsgAdapter();

        protected string sFilteredDateCol = string.Empty;
        protected string sFilterHeading = string.Empty;

        protected string sCycle = string.Empty;
        protected string sPeriod = string.Empty;
        protected string sUserId = string.Empty;
        protected string sReportId = string.Empty;
        /// <summary>
        /// Compared against "F" in CreateTextFile: that value suppresses every line of the text
        /// export, leaving an empty file.
        /// </summary>
        protected string sReportType = string.Empty;
        /// <summary>
        /// Name of the temporary table that the export and save paths drop through
        /// DeleteAndDropTable; btnSave_Click builds it from the user ID and the current time.
        /// </summary>
        protected string sTempTable = string.Empty;

        protected string sGroupby1 = string.Empty;
        protected string sGroupby2 = string.Empty;
        protected string sGroupby3 = string.Empty;
        protected string sGroupby4 = string.Empty;
        protected string sGroupby1Desc = string.Empty;
        protected string sGroupby2Desc = string.Empty;
        protected string sGroupby3Desc = string.Empty;
        protected string sGroupby4Desc = string.Empty;

        protected string sGrandTotal = string.Empty;
        protected string sIncludeResign = string.Empty;

        protected string sPeriodFrom = string.Empty;
        protected string sPeriodTo = string.Empty;

        protected string sOrigCycle = string.Empty;

        /// <summary>
        /// Read as a flag by CreateTextFile: the header and footer blocks are written only when
        /// this is non-empty and not "1", so an empty value also leaves them out.
        /// </summary>
        protected string sExcludeExportHeader = string.Empty;

        /// <summary>
        /// Only Used for Sys Employee Listing
        /// </summary>
        protected string sRetrieveLatestRecord = string.Empty;

        protected string IncludeZero = string.Empty;
        protected string ExcludeZeroValue = string.Empty;
        protected string IncludeDataBeforeHired = string.Empty;
        protected string PrintAllEmployees = string.Empty;

        /// <summary>
        /// Selects the branch in ExportReport; Excel is the default branch, so any value other than
        /// PDF or Text produces an .xlsx.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
            Text = 3
        }

        protected string PrintRemark = string.Empty;
        protected string SubTotal = string.Empty;
        protected string sPageFlag = string.Empty;
        protected string sPageFlag2 = string.Empty;
        protected string sPageFlag3 = string.Empty;
        protected string sPageFlag4 = string.Empty;
        protected string sOrderbySeq = string.Empty;
        #endregion

        #region Methods
        #region Export Report
        /// <summary>
        /// Produces the download for the chosen format from the workbook cached under
        /// "ReportWriter_xls"; if that entry is missing, nothing is written and the page continues
        /// normally.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = Session["ReportWriter_xls"] as FlexCel.Core.ExcelFile;

            OpenDB();

            // The session connection replaces whatever OpenDB assigned, because CreateTextFile
            // needs the dataset tables loaded on that earlier connection.
            DbConn = Session["ReportWriter_DbConn"] as DbConnect;
            // The temp table is dropped before rendering, since every export branch reads only the
            // cached workbook or the dataset held in memory.
            adpReportWriter.DeleteAndDropTable(ref DbConn, false, sTempTable);

            #region Generate Report

            if (xls != null)
            {
                using (System.IO.MemoryStream ms = new MemoryStream())
                {
                    // These session entries are read with ToString, so each group-by key must
                    // already be present in session for any export to run.
                    string groupby1 = Session["sGroupby1"].ToString();
                    string groupby2 = Session["sGroupby2"].ToString();
                    string groupby3 = Session["sGroupby3"].ToString();
                    string groupby4 = Session["sGroupby4"].ToString();
                    string GenerateFilename = GetGenerateFilename(groupby1, groupby2, groupby3, groupby4);

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                            {

                                // A4 rotated gives a landscape page; replacing all fonts makes the
                                // PDF use standard fonts instead of embedding the workbook's own.
                                FlexCel.Core.TPaperSize papersize = FlexCel.Core.TPaperSize.A4Rotated;

                                pdfExport.PageSize = new FlexCel.Core.TPaperDimensions(papersize);
                                pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                // Only sheet 1 is exported, because ExportSheet renders the active
                                // sheet.
                                xls.ActiveSheet = 1;

                                pdfExport.Workbook = xls;
                                pdfExport.BeginExport(ms);

                                pdfExport.ExportSheet();

                                pdfExport.EndExport();

                                // Rewinding is required because BinaryWrite uses ToArray, but the
                                // length header and any later reads depend on a stream positioned
                                // at the start.
                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops page processing so no page markup is appended
                                // after the file bytes.
                                Response.End();
                            }
                            break;

                        case ReportFormat.Text:

                            FileStream fs;

                            // CreateTextFile returns the temp file path with ".txt" appended; the
                            // file without the suffix was also created by GetTempFileName, so both
                            // are deleted after reading.
                            string textPath = CreateTextFile(DbConn);
                            fs = new FileStream(textPath, FileMode.Open);

                            long lng = fs.Length;
                            // The whole file is read into memory in one buffer; its length is cast
                            // to int, so files over 2 GB would not fit.
                            byte[] b = new byte[(int)lng];

                            fs.Read(b, 0, (int)lng);
                            fs.Close();
                            File.Delete(textPath);
                            File.Delete(textPath.Substring(0, textPath.Length - ".txt".Length));

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.txt");
                            Response.AddHeader("Content-Length", b.Length.ToString());

                            // The file is written as ASCII, so its bytes are sent unchanged; the
                            // Unicode encoding setting affects only text written through the
                            // response, not BinaryWrite.
                            Response.ContentEncoding = System.Text.Encoding.Unicode;
                            Response.ContentType = "text/plain";
                            Response.BinaryWrite(b);
                            Response.Flush();
                            Response.End();
                            break;

                        default:
                            // Row heights are autofitted across the workbook before saving, so
                            // wrapped cell text is shown in full in the .xlsx.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms, FlexCel.Core.TFileFormats.Xlsx);

                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.xlsx");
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
            #endregion
        }
        #endregion

        #region Create Text File
        /// <summary>
        /// Writes a fixed-width text report to a new temp file and returns its path; the caller
        /// reads the file and deletes it.
        /// </summary>
        private string CreateTextFile(DbConnect dbConn)
        {
            Library lib = new Library();

            string adr1 = string.Empty;
            string adr2 = string.Empty;
            string adr3 = string.Empty;
            string adr4 = string.Empty;
            string adr5 = string.Empty;
            string hdrDetails = string.Empty;
            string colValue = string.Empty;
            string colName = string.Empty;
            int colWidth = 0;

            // GetTempFileName creates an empty file on disk; the returned path adds ".txt" so the
            // report goes to a second, separate file.
            string tempStr = System.IO.Path.GetTempFileName() + ".txt";

            #region prepare length of the file
            // The line width is at least 120 characters, or the sum of the column widths if that
            // is larger; for example, widths 30, 40 and 60 give 130.
            int lengthOfTheFile = 120;
            string line = "";
            string branchCode = "";

            DataTable dtHead = dbConn.dbDataSet.Tables["ColumnHead"];
            DataTable dtResult = dbConn.dbDataSet.Tables["EMPTRAX"];

            int printWidth = 0;
            // Each ColumnHead row must have a numeric Width, otherwise Convert.ToInt32 throws
            // before the file is created.
            for (int ix = 0; ix < dtHead.Rows.Count; ix++) printWidth += System.Convert.ToInt32(dtHead.Rows[ix]["Width"].ToString());
            lengthOfTheFile = (printWidth > lengthOfTheFile) ? printWidth : lengthOfTheFile;
            #endregion

            StreamWriter out1 = new StreamWriter(File.Create(tempStr), System.Text.Encoding.ASCII);

            if (string.IsNullOrEmpty(sReportType) || sReportType.Trim() != "F")
            {
                #region Export Report Header
                if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader.Trim() != "1")
                {
                    #region Data 1 - Company Name
                    // Every header line is padded or cut to exactly lengthOfTheFile characters, so
                    // the header block is aligned.
                    line = !string.IsNullOrEmpty(branchCode) ? branchCode.Trim() : "";
                    printWidth = line.Length;

                    if (printWidth > lengthOfTheFile)
                        out1.WriteLine(line.Substring(0, lengthOfTheFile));
                    else
                        out1.WriteLine(line.PadRight(lengthOfTheFile));// Data 1 - Company Name
                    #endregion

                    #region Data 2 - Date & Period
                    sPeriod = !string.IsNullOrEmpty(sPeriod) ? sPeriod.Trim() : "";
                    // The period takes a fixed 95 columns, and the timestamp fills the rest of the
                    // line; with a 120-wide line that leaves 25 columns for the 22-character
                    // timestamp.
                    sPeriod = sPeriod.Length > 95 ? sPeriod.Substring(0, 95) : sPeriod.PadRight(95);
                    hdrDetails = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt").PadRight(lengthOfTheFile - 95);
                    printWidth = sPeriod.Length + hdrDetails.Length;

                    line = sPeriod + hdrDetails;

                    if (printWidth > lengthOfTheFile)
                        out1.WriteLine(line.Substring(0, lengthOfTheFile));
                    else
                        out1.WriteLine(line.PadRight(lengthOfTheFile));// Data 2 - Date & Period
                    #endregion

                    #region Data 3 - Title, Cycle & User ID
                    line = string.Empty;

                    adr1 = (Session["ReportTitle"] != null) ? "REPORT TITLE: " + Session["ReportTitle"].ToString().Trim() : "REPORT TITLE: ";
                    // The title is fixed at 70 columns and the cycle at 25, so the user ID starts
                    // at column 96 and any overflow is cut by the width check below.
                    adr1 = (adr1.Length > 70) ? adr1.Substring(0, 70) : adr1.PadRight(70);
                    adr2 = (Session["sCycleText"] != null) ? "CYCLE: " + Session["sCycleText"].ToString().Trim() : "CYCLE: ";
                    adr2 = (adr2.Length > 25) ? adr2.Substring(0, 25) : adr2.PadRight(25);

                    adr3 = (Session["sUserId"] != null) ? "User ID: " + Session["sUserId"].ToString().Trim() : "User ID: ";
                    adr4 = "QUERY : " + EPayrollSession.QueryCode.ToString().Trim();
                    printWidth = adr1.Length + adr2.Length + adr3.Length;

                    line = adr1 + adr2 + adr3;

                    if (printWidth > lengthOfTheFile)
                        out1.WriteLine(line.Substring(0, lengthOfTheFile));
                    else
                        out1.WriteLine(line.PadRight(lengthOfTheFile));// Data 3 - Title, Cycle
                    #endregion

                    #region Data 4 - Column Head
                    line = string.Empty;

                    for (int colHead = 0; colHead < dtHead.Rows.Count; colHead++)  // write data
                    {
                        colWidth = System.Convert.ToInt32(dtHead.Rows[colHead]["Width"].ToString());

                        // Blank or DBNull headers print as "-" so each column still has a visible
                        // caption; each caption is then padded or cut to its column width.
                        colValue = ((dtHead.Rows[colHead]["Header"] != null) && (dtHead.Rows[colHead]["Header"].ToString().Length > 0)) ? dtHead.Rows[colHead]["Header"].ToString() : "-";

                        colValue = (colValue.Length > colWidth) ? colValue.Substring(0, colWidth) : colValue.PadRight(colWidth);
                        line += colValue;
                    }

                    // Unlike the lines above, the column heading line is not padded to
                    // lengthOfTheFile; its length is the sum of the column widths.
                    out1.WriteLine(line);
                    #endregion

                    #region Create the line
                    line = string.Empty;
                    line = line.PadRight(lengthOfTheFile, '-');
                    out1.WriteLine(line);
                    #endregion
                }
                #endregion

                #region Data
                // Each EMPTRAX row becomes one line, with each value placed in the ColumnHead
                // order and padded or cut to that column's width; DBNull values become blanks.
                for (int colRow = 0; colRow < dtResult.Rows.Count; colRow++)   // write data
                {
                    line = string.Empty;

                    for (int colHead = 0; colHead < dtHead.Rows.Count; colHead++)
                    {
                        colWidth = System.Convert.ToInt32(dtHead.Rows[colHead]["Width"].ToString());

                        colName = ((dtHead.Rows[colHead]["ColumnName"] != null) && (dtHead.Rows[colHead]["ColumnName"].ToString().Length > 0)) ? dtHead.Rows[colHead]["ColumnName"].ToString().Trim() : "";

                        colValue = (dtResult.Rows[colRow][colName] != null) ? dtResult.Rows[colRow][colName].ToString().Trim() : "";

                        colValue = (colValue.Length > colWidth) ? colValue.Substring(0, colWidth) : colValue.PadRight(colWidth);
                        line += colValue;
                    }

                    out1.WriteLine(line);
                }
                #endregion

                #region Create Footer
                if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader.Trim() != "1")
                {
                    line = string.Empty;

                    // write last border line
                    line = string.Empty;
                    line = line.PadRight(lengthOfTheFile, '-');

                    out1.WriteLine(line);
                    line = string.Empty;

                    // write footer
                    line = "Total Count: " + dtResult.Rows.Count.ToString();
                    out1.WriteLine(line);
                }

                // The footer message is fetched on every call, but it is written only when the
                // header flag allows it.
                adr5 = FooterMsg.ADDFooterMessage();

                if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader.Trim() != "1")
                {
                    line = string.Empty;
                    line = line.PadRight(lengthOfTheFile, '-');
                    out1.WriteLine(line);
                    line = string.Empty;

                    line = adr5;

                    out1.WriteLine(line);
                }

                line = " ";
                out1.WriteLine(line);
                #endregion
            }

            // Closing the writer flushes the buffered text; ExportReport opens the file
            // afterwards, so this must happen before returning.
            out1.Close();

            return tempStr;
        }
        #endregion

        /// <summary>
        /// Writes the stream's bytes to a new temp file with a ".pdf" extension and always closes
        /// the stream passed in, even when writing fails.
        /// </summary>
        private string CreateFile(System.IO.MemoryStream s)
        {
            string sFileName = string.Empty;
            string Menu = string.Empty;

            if (s != null)
            {
                try
                {
                    string codeBase = null;

                    codeBase = System.IO.Path.GetTempFileName();

                    string txt = ".pdf";
                    // The empty file made by GetTempFileName is renamed to carry the extension,
                    // and WriteAllBytes then overwrites it with the data.
                    File.Move(codeBase, codeBase + txt);
                    codeBase += txt;

                    byte[] data = s.ToArray();
                    File.WriteAllBytes(codeBase, data);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.ToString());
                }
                finally
                {
                    if (s != null) s.Close();
                }
            }

            return Menu;
        }

        /// <summary>
        /// The buffer is sized to the whole MemoryStream contents, but reading starts at the
        /// stream's current position, so input must be rewound first to copy everything.
        /// </summary>
        private void CopyStream(Stream input, Stream output)
        {
            MemoryStream mstr = (MemoryStream)input;
            int len = mstr.ToArray().Length;

            byte[] buffer = new byte[len];
            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, len)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }
        #endregion

        #region Button Events
        #region Button Click - Excel
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }
        #endregion

        #region Button Click - PDF
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }
        #endregion

        #region Button Click - Back
        protected void btnBack_Click(object sender, EventArgs e)
        {
            string sURL = "ReportWriterIndex.aspx";

            // The report ID and title are copied under "_Back" keys so the target page can restore
            // the selection; both must be in session, or ToString throws.
            Session["ReportId_Back"] = Session["sReportId"].ToString();
            Session["ReportTitle_Back"] = Session["ReportTitle"].ToString().Trim();

            if (Session["CallFromNewReportWriter"] != null)
            {
                // The flag is reset to "0" when used, so only the first Back after a call from the
                // new report writer returns there; every other case goes to the index page.
                if (Session["CallFromNewReportWriter"].ToString().Trim() == "1")
                {
                    Session["CallFromNewReportWriter"] = "0";
                    sURL = "N_ReportWriter.aspx";
                }
            }

            Response.Redirect(sURL);
        }
        #endregion

        #region Button Click - Save Text File
        protected void btnSaveText_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Text);
        }
        #endregion
        #endregion

        #region Button Events

        #region Button Click - Save
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // For example, user "U1" at minute 7 and millisecond 45 gives "U1745".
            sTempTable = sUserId + DateTime.Now.Minute.ToString() + DateTime.Now.Millisecond.ToString();

            ExcelFile CreatedReport = CreateReport();

            #region Write to DB
            FlexReportProfileItem item = new FlexReportProfileItem();

            OpenDB();

            // The report ID is taken on its own connection, which is closed before the form values
            // are read and reopened for the save.
            item.ReportID = adpFlexReport.GetReportID(ref DbConn, false);

            CloseDB();

            // Single quotes are doubled in the free-text fields, as SQL string literals require.
            item.ReportName = txtName.Text.ToString().Trim().Replace("'", "''");
            item.ReportDescr = txtDescr.Text.ToString().Trim().Replace("'", "''");
            item.ReportFormat = ddlFormat.SelectedValue.ToString().Trim();
            item.PaperSizes = "A4";
            item.Remarks = txtRemark.Text.ToString().Trim().Replace("'", "''");
            // The session must hold an EPayrollToken; its user ID is stored in upper case as the
            // creator.
            item.AddUser = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            item.AddDate = DateTime.Now.ToString();
            item.IsShare = "0";

            OpenDB();

            bool result = adpFlexReport.SaveReportToFile(ref DbConn, false, CreatedReport, item);

            // The temp table is dropped after the save, whatever SaveReportToFile returns.
            adpReportWriter.DeleteAndDropTable(ref DbConn, false, sTempTable);

            CloseDB();

            #endregion
        }
        #endregion

        #endregion

        #region Mask NRIC
        /// <summary>
        /// Keeps the first character and the last four and replaces the ones between with
        /// asterisks; "S1234567D" becomes "S****567D", while null, empty or values shorter than
        /// five characters are returned unchanged.
        /// </summary>
        private string MaskNRIC(string nric)
        {
            if (string.IsNullOrEmpty(nric) || nric.Length < 5)
                return nric;

            return nric[0] + new string('*', nric.Length - 5) + nric.Substring(nric.Length - 4);
        }
        #endregion
    }
}
