/*
 * Builds a general-ledger chart report for the year taken from the session's login period. It
 * shows the report in a FlexCel viewer on first load, and the export buttons stream it as an Excel
 * or PDF download. Each build loads the "Result" table through GLAdapter into the page's DbConnect
 * dataset. WriteToExcel then rewrites the shared template on disk with Aspose.Cells so it has one
 * header and one fill tag per result column. CreateReport opens that template with FlexCel and
 * fills it. The rewrite and the fill run together under a static lock.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

using System.Data;
using Aspose.Cells;
using System.IO;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Report;
using System.Drawing;
using FlexCel.Render;
using System.Text;
using System.Web.Configuration;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLChart : EPayrollBasePage
    {
        /// <summary>
        /// Connection created per page instance; GLAdapter and the company lookup put their tables
        /// into its dbDataSet, which WriteToExcel and CreateReport then read.
        /// </summary>
        private DbConnect DbConn = new DbConnect();
        GLAdapter glAdapter = new GLAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        public enum ReportFormat { Excel = 1, PDF = 2 };
        protected string sUserId = String.Empty;
        /// <summary>
        /// Static, so one lock is shared by every request in the application; it keeps one request
        /// from rewriting Template/GLChart.xls while another is reading or rewriting it.
        /// </summary>
        private static readonly object TemplateLock = new object();

        protected void Page_Load(object sender, EventArgs e)
        {
            // The user id is upper-cased here and later printed into the report's UserId field.
            sUserId = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            string fYear = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            // Only the first four characters of the period are passed on as the year; a period
            // shorter than four characters makes Substring throw before anything is built.
            fYear = fYear.Substring(0, 4);

            if (!Page.IsPostBack)
            {
                // The connection is opened only for the chart query and closed before the template
                // work, so the file and report steps do not hold it.
                OpenDB();
                bool status = glAdapter.GLChart_GetAll(ref DbConn, fYear);
                CloseDB();

                ExcelFile xls;
                // WriteToExcel must run before CreateReport: the fill tags it writes into the
                // template are what FlexCel expands, so the two calls stay inside one lock.
                lock (TemplateLock)
                {
                    WriteToExcel(ref DbConn);
                    xls = CreateReport(ref DbConn);
                }

                if (xls != null)
                {
                    // FlexCel numbers sheets from 1, so this selects the first sheet, the same one
                    // WriteToExcel edits as index 0 in Aspose.Cells.
                    xls.ActiveSheet = 1;
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }

        /// <summary>
        /// Returns the filled workbook, or null when there is no dataset or any step throws;
        /// callers skip display and export on null.
        /// </summary>
        private ExcelFile CreateReport(ref DbConnect DbConn)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                String filepath = "Template/GLChart.xls";

                if (!String.IsNullOrEmpty(filepath))
                {
                    // Opens the template just rewritten by WriteToExcel, so its tag row matches
                    // the columns of the current Result table.
                    xls.Open(MapPath(filepath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (DbConn.dbDataSet != null)
                        {
                            // Hands every table in the dataset to the report; the named range
                            // "__Result__" then repeats its row once per Result record.
                            fr.AddTable(DbConn.dbDataSet);
                            // These values fill the template's single-value fields; date parts
                            // come from the server clock at fill time, not from the data.
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                            fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);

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
            catch (Exception r)
            {
                // The out-of-memory case is recognised only by the exception message text; every
                // failure, this one included, shows a prompt and returns null.
                if (r.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, r.Message);
                    return null;
                }
            }
        }

        private void OpenDB()
        {
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }

        private void CloseDB()
        {
            DbConn.CloseConnection();
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A postback does not rebuild the report in Page_Load, so the export repeats the query,
        /// the template rewrite and the fill before writing the file.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            string fYear = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            fYear = fYear.Substring(0, 4);

            OpenDB();
            bool status = glAdapter.GLChart_GetAll(ref DbConn, fYear);
            CloseDB();

            ExcelFile xls;
            lock (TemplateLock)
            {
                WriteToExcel(ref DbConn);
                xls = CreateReport(ref DbConn);
            }

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:

                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                TPaperSize size = TPaperSize.A4;
                                pdf.PageSize = new TPaperDimensions(size);
                                // Standard PDF fonts replace the workbook's matching fonts, so
                                // those fonts are not embedded.
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(stream);
                                // Only the active sheet, the first one, is written into the PDF.
                                pdf.ExportSheet();
                                pdf.EndExport();

                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLChart.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End stops the request after the download, so no page
                                // markup follows the file bytes.
                                Response.End();
                            }

                            break;

                        case ReportFormat.Excel:

                            // Row heights are autofitted before saving so wrapped text in the
                            // filled rows shows in full in the downloaded workbook.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLChart.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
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
        /// Returns the trimmed COMPANY value of the first company-profile row, or an empty string
        /// when the profile cannot be loaded.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string strCompanyName = String.Empty;
            bool status = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (status == false)
            {
                CloseDB();
                return "";
            }
            
            DataRow objDataRow = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            strCompanyName = objDataRow["COMPANY"].ToString().Trim();
            CloseDB();

            return strCompanyName;
        }

        /// <summary>
        /// Rewrites the first sheet of the template so that row 6 holds one header per Result
        /// column from index 2 on, and row 7 holds the matching fill tags. Columns 0 and 1 always
        /// get the Type and Description tags. If the template cannot be opened, a message is shown
        /// and the file is left as it was.
        /// </summary>
        private void WriteToExcel(ref DbConnect DbConn)
        {
            string Path = Server.MapPath("Template/GLChart.xls");
            Workbook Book = new Workbook();
            try
            {
                Book.Open(Path);
            }
            catch (Exception er)
            {
                MsgBox.MsgPrompt(this, er.Message);
                return;
            }
            Worksheets worksheetCollection = Book.Worksheets;
            Worksheet sheet = worksheetCollection[0];
            Cells cells = sheet.Cells;

            // Clears rows 5 to 200 and columns 2 to 300 (zero-based) so headers and tags from an
            // earlier, wider result do not linger; columns 0 and 1 keep their content.
            cells.ClearContents(5, 2, 200, 300);

            cells[6, 0].PutValue("<#Result.Type>");
            cells[6, 1].PutValue("<#Result.Description>");

            //header
            string strHeader = "";
            string strField = "";
            int iCounter = 0;
            // Example: Result columns Type, Description, P01, P02 give i = 2 and 3, so headers P01
            // and P02 land in C6 and D6, tags in C7 and D7, and iCounter ends at 3.
            for (int i = 2; i < DbConn.dbDataSet.Tables["Result"].Columns.Count; i++)
            {
                strHeader = DbConn.dbDataSet.Tables["Result"].Columns[i].ToString();
                cells[5, i].PutValue(strHeader);

                cells[5, i].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Medium;

                strField = DbConn.dbDataSet.Tables["Result"].Columns[i].ToString();
                cells[6, i].PutValue("<#Result." + strField + ">");
                iCounter = i;
            }

            // The range spans row 7 from column A across iCounter + 1 columns (A to D in the
            // example). With two or fewer Result columns, iCounter stays 0 and the range covers
            // only column A.
            Range range = sheet.Cells.CreateRange(6, 0, 1, iCounter + 1);
            range.Name = "__Result__";
            // Saving overwrites the shared template file in place, which is why callers hold
            // TemplateLock.
            Book.Save(Path);
        }

        /// <summary>
        /// For each process with the given name, it first asks the process to close its main window
        /// and kills it only when that request is not accepted. Any error is shown as a prompt
        /// rather than thrown.
        /// </summary>
        public void KillProcess(string processName)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                foreach (System.Diagnostics.Process thisProc in System.Diagnostics.Process.GetProcessesByName(processName))
                {
                    if (!thisProc.CloseMainWindow())
                    {
                        thisProc.Kill();
                    }
                }
            }
            catch (Exception er)
            {
                MsgBox.MsgPrompt(this, er.Message);
            }
        }

    }
}
