/*
 * Builds a project costing payroll report for an employee range and pay period taken from session
 * state. It shows the report in a FlexCel web viewer on first load and can send it as an Excel or
 * PDF download. CreateReport opens a detail or summary template with Aspose.Cells and writes
 * country-dependent column headers and number formats. It then saves that to a temporary file,
 * reopens it in FlexCel and fills it with LoadData's rows plus header values such as company name
 * and run time. The first page load and each export rebuild the workbook and query the database
 * again, using the page's DbConn through OpenDB and CloseDB.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

using CrystalDecisions.Shared;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;

using Aspose.Cells;
using System.Web.UI.WebControls;
using FlexCel.Render;



namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class ProjectCostingReport : EPayrollBasePage
    {

        /// <summary>
        /// Reads the company profile that supplies the report's CompanyName header value.
        /// </summary>
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Supplies the detail or summary cost-centre rows that LoadData places in the "TRXTABLE"
        /// table.
        /// </summary>
        private ProjectCostingAdapter adpTotalPaidOut = new ProjectCostingAdapter();

        /// <summary>
        /// When either bound is blank, the report header shows "ALL" instead of a range.
        /// </summary>
        protected string sEmpNoFrom = string.Empty;
        protected string sEmpNoTo = string.Empty;
        /// <summary>
        /// "D" selects the detail template and query, and "S" selects the summary query.
        /// GetGenerateFilename treats any value other than "D" as summary.
        /// </summary>
        protected string sPrintOption = string.Empty;
        


        protected void Page_Load(object sender, EventArgs e)
        {
            // These are read on every request, including button postbacks, so the export handlers
            // see them too. The session must already hold each key, or ToString on the null entry
            // throws.
            sEmpNoFrom = Session["EmpNoFrom"].ToString();
            sEmpNoTo = Session["EmpNoTo"].ToString();

            sPrintOption = Session["PrintOption"].ToString();


            // Only the first request builds the report for the viewer. Export postbacks rebuild it
            // themselves in ExportReport.
            if (!Page.IsPostBack)
            {
                ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so this selects the first sheet for
                    // display.
                    xls.ActiveSheet = 1;
                    // The viewer writes images for the HTML rendering into the application's
                    // images/Flexcel folder.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }

        /// <summary>
        /// to get the company name to display on the excel report
        /// </summary>
        /// <returns></returns>
        protected string GetCompanyName()
        {
            OpenDB();

            string sCompName = string.Empty;

            // Loads the profile into "CompanyTable" on DbConn's dataset. On failure, the report
            // simply gets an empty company name.
            bool bResult = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bResult)
            {
                return "";
            }
            // Takes the first profile row, so the table must hold at least one row.
            DataRow mySqlrw = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            sCompName = mySqlrw["COMPANY"].ToString().Trim();

            CloseDB();

            return sCompName;
        }

        /// <summary>
        /// to locate the template
        /// </summary>
        /// <returns></returns>
        private string GetGenerateFilename()
        {
            string sGenerateFilename;

            // Example: "D" gives ProjectCosting_D.xls, while "S" or any other value gives
            // ProjectCosting_S.xls.
            if (sPrintOption == "D")
            {
                sGenerateFilename = "Template/ProjectCosting_D.xls";
            }
            else
            {
                sGenerateFilename = "Template/ProjectCosting_S.xls";
            }

            return sGenerateFilename;
        }

        /// <summary>
        /// to create the excel template file
        /// </summary>
        /// <returns></returns>
        private ExcelFile CreateReport()
        {
            ExcelFile xls = null;

            try
            {
                xls = new XlsFile(true);

                string sGenerateFilename = GetGenerateFilename();

                Workbook wb = new Workbook();

                Aspose.Cells.Cells cells;
                Aspose.Cells.Worksheets worksheets;
                Aspose.Cells.Worksheet worksheet;
                StyleFlag styleFlag = new StyleFlag();
                // Only the number format is copied when a style is applied, so each row keeps its
                // template fonts, borders and fills.
                styleFlag.NumberFormat = true;
                Row rw = null;

                // The template path is relative to the page and is mapped to a physical file.
                wb.Open(MapPath(sGenerateFilename));
                worksheets = wb.Worksheets;
                worksheet = worksheets[0];
                cells = worksheet.Cells;

                // Cells B1 and C1 of the template serve as style samples. B1's format is used when
                // NoDecimal is "F", and C1's format otherwise.
                Aspose.Cells.Style NoDecimalStyle = cells["B1"].GetStyle();
                Aspose.Cells.Style DecimalStyle = cells["C1"].GetStyle();



                //Jamsostek Header
                if (EPayrollSession.Country == "INDONESIA")
                {
                    // The detail layout has one extra leading column, so its headers sit one
                    // column to the right: E4 to G4 instead of D4 to F4.
                    cells[sPrintOption == "D" ? "E4" : "D4"].PutValue("Er'Jamsostek");
                    cells[sPrintOption == "D" ? "F4" : "E4"].PutValue("Function");
                    cells[sPrintOption == "D" ? "G4" : "F4"].PutValue("JST");
                }
                else
                {
                    cells[sPrintOption == "D" ? "E4" : "D4"].PutValue("Er.CPF");
                    cells[sPrintOption == "D" ? "F4" : "E4"].PutValue("FWL");
                    cells[sPrintOption == "D" ? "G4" : "F4"].PutValue("SDF");
                }

                //for Summary Page
                rw = wb.Worksheets[0].Cells.Rows[5];
                // Row indexes are zero-based, so Rows[5] and Rows[7] are sheet rows 6 and 8.
                rw.ApplyStyle(EPayrollSession.NoDecimal == "F" ? NoDecimalStyle : DecimalStyle, styleFlag);
                rw = wb.Worksheets[0].Cells.Rows[7];
                rw.ApplyStyle(EPayrollSession.NoDecimal == "F" ? NoDecimalStyle : DecimalStyle, styleFlag);

                //for Detail Page
                if (sPrintOption == "D")
                {
                    // The detail template also formats sheet rows 9 and 11.
                    rw = wb.Worksheets[0].Cells.Rows[8];
                    rw.ApplyStyle(EPayrollSession.NoDecimal == "F" ? NoDecimalStyle : DecimalStyle, styleFlag);
                    rw = wb.Worksheets[0].Cells.Rows[10];
                    rw.ApplyStyle(EPayrollSession.NoDecimal == "F" ? NoDecimalStyle : DecimalStyle, styleFlag);

                }

                // Saves this request's number formats to its own temporary copy, so the shared
                // template on disk keeps its original styles.
                string sReportFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
                wb.Save(sReportFile);
 

                if (sGenerateFilename != string.Empty)
                {
                    try
                    {
                        // FlexCel reads the whole file into memory, so the temporary copy is
                        // deleted at once, even if opening it fails.
                        xls.Open(sReportFile);
                    }
                    finally
                    {
                        File.Delete(sReportFile);
                    }
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dtSet = new DataSet();

                        // A null result means the query failed, and CreateReport then returns null
                        // so no workbook is shown or exported.
                        dtSet = LoadData();

                        if (dtSet != null)
                        {
                            // Registers every table in the dataset by name, so the template can
                            // reference "TRXTABLE".
                            fr.AddTable(dtSet);
                            fr.SetValue("CompanyName", GetCompanyName());
                            // The date parts are not zero-padded. For example, 5 March gives "5"
                            // and "3".
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                            fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            fr.SetValue("PeriodFrom", Session["PeriodFrom"].ToString());
                            fr.SetValue("PeriodTo", Session["PeriodTo"].ToString());
                            fr.SetValue("UserId", Session["UserId"].ToString());

                            // Both bounds must be present. For example, "A001" and "A050" give
                            // "From A001 to A050".
                            if (sEmpNoFrom != "" && sEmpNoTo != "")
                            {
                                fr.SetValue("QueryEmpNo", "From " + sEmpNoFrom + " to " + sEmpNoTo);
                            }
                            else
                                fr.SetValue("QueryEmpNo", "ALL");


                            // Run fills the already opened template in place, and the same object
                            // is returned.
                            fr.Run(xls);
                            return xls;
                        }
                        else
                            return null;
                    }
                }
                else//invalid file path
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
                
            }
            catch (Exception ex) //for OutOfMemoryException of Flexcel
            {
                // Out-of-memory failures are recognised by their message text. A collection is
                // forced to release memory before the user is asked for a shorter date range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                }
                else
                    MsgBox.ErrPrompt(Page, ex.Message);
                
                // Every failure ends with null, which callers treat as no report.
                return null;
            }
        }

        /// <summary>
        /// to load the data to be pass into Flex C#
        /// </summary>
        /// <returns></returns>
        private DataSet LoadData()
        {
            ProjectCostingProfileItem eProjectCosting = new ProjectCostingProfileItem();
            // The filter values are re-read from session and trimmed, unlike the page fields.
            eProjectCosting.EmpNoFrom = Session["EmpNoFrom"].ToString().Trim();
            eProjectCosting.EmpNoTo = Session["EmpNoTo"].ToString().Trim();


            eProjectCosting.PeriodFrom = Session["PeriodFrom"].ToString().Trim();
            eProjectCosting.PeriodTo = Session["PeriodTo"].ToString().Trim();

            eProjectCosting.Orderby = Session["Orderby"].ToString().Trim();
            eProjectCosting.Cycle = Session["Cycle"].ToString().Trim();

            //for details and summary selection
            eProjectCosting.Printby = sPrintOption;

            // The detail query fills "TRXTABLE" on the shared connection's dataset. When the query
            // fails, the connection is closed and null is returned.
            if (sPrintOption == "D")
            {
                //to get the details report data
                OpenDB();
                if (!adpTotalPaidOut.OpenPaidOutByCostcentreDetail(ref DbConn, false, eProjectCosting, "TRXTABLE"))
                {
                    CloseDB();
                    return null;
                }
            }

            // The summary query uses the same table name, so the template code binds one name for
            // both options.
            if (sPrintOption == "S")
            {
                //to get the summary report data
                OpenDB();
                if (!adpTotalPaidOut.OpenPaidOutByCostcentreSummary(ref DbConn, false, eProjectCosting, "TRXTABLE"))
                {
                    CloseDB();
                    return null;
                }
            }

            // Returns the connection's whole dataset, which FlexCelReport then uses as its data
            // source.
            return DbConn.dbDataSet;
        }

        #region Export

        /// <summary>
        /// Selects the download format. Any value other than PDF falls through to Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        private void ExportReport(ReportFormat reportFormat)
        {
            // The report is rebuilt from the current session values rather than reused from the
            // viewer.
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string sGenerateFilename = GetGenerateFilename();

                    switch (reportFormat)
                    {
                        #region PDF
                        case ReportFormat.PDF:
                            using (var pdf = new FlexCelPdfExport())
                            {
                                // The PDF always uses A4 pages, whatever paper size the template
                                // specifies.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);

                                // Workbook fonts are replaced with the PDF standard fonts instead
                                // of embedding the originals.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;

                                // ExportSheet writes only the active sheet, so this selects the
                                // first sheet.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();                                                                
                                pdf.EndExport();

                                stream.Position = 0;
                                // Clearing discards the page markup so that the response body is
                                // only the file. End stops further page processing after the
                                // flush.
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=ProjectCosting.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        #endregion

                        default:
                        case ReportFormat.Excel:
                            // Row heights are recalculated across the workbook with a scale factor
                            // of 1 before saving.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            //save excel file 
                            xls.Save(stream);

                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=ProjectCosting.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            // Sends the saved workbook as an .xls attachment with its exact byte
                            // length.
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }


                }
            }
        }


        #endregion


        /// <summary>
        /// Export the report in excel format
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            // Triggers a full rebuild of the report and streams it as ProjectCosting.xls.
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Export the report in pdf format
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            // Triggers a full rebuild of the report and streams it as ProjectCosting.pdf.
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// to redirect to the index page to select the options
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnBack_Click(object sender, System.EventArgs e)
        {
            // Returns to the options page, where the session filter values can be chosen again.
            Response.Redirect("ProjectCostingIndex.aspx");
        }

    }

    
}
