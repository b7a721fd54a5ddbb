/*
 * Renders the cost-centre GL error log as a FlexCel report. CreateReport opens the .xls template
 * and fills it with the GL error log rows from LoadData. It also sets header values for the
 * company, date parts, time and user, then returns the workbook. On first load Page_Load shows
 * that workbook in the FlexCelAspViewer. The export buttons call ExportReport, which builds the
 * workbook again and streams it back as a PDF or .xls download. Each database helper opens and
 * closes the page's DbConn itself and leaves its results in DbConn.dbDataSet.
 */
using System;
using System.Data;
using System.Web;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.IO;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class CostCenterErrorLogReport : EPayrollBasePage
    {
        /// <summary>
        /// User ID from the session's EPayrollToken, printed in the report header as UserId; it is
        /// set on every request, postbacks included, before CreateReport can read it.
        /// </summary>
        protected string sUserId = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Expects an EPayrollToken in session; the ID is uppercased, so "abc" is printed as
            // "ABC".
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // The viewer is filled only on the first request; export postbacks build their own
            // workbook in ExportReport instead.
            if (!IsPostBack)
            {
                ExcelFile xls = CreateReport();
                // Null means no data or an error already shown to the user, so the viewer stays
                // empty.
                if (xls == null) return;
                // FlexCel sheet indexes start at 1, so this shows the first sheet.
                xls.ActiveSheet = 1;
                // Images produced by the viewer's HTML export are placed under the solution's
                // images/Flexcel folder.
                FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }

        // Create the report
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string templatePath = "Template/CostCenterErrorLogReport.xls";

                if (templatePath != "")
                {
                    // MapPath resolves the relative template path against this page's folder.
                    xls.Open(MapPath(templatePath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        // Load data into dataset
                        DataSet dsResult = new DataSet();

                        // LoadData returns the connection's DataSet, which holds the "Result"
                        // table.
                        dsResult = LoadData();

                        // Not null
                        if (dsResult != null)
                        {
                            // Registers every table of the DataSet, so template ranges bind to
                            // them by table name, such as "Result".
                            fr.AddTable(dsResult);
                            fr.SetValue("CompanyName", this.GetCompanyName());
                            // Date parts are not zero-padded: 5 March gives Days "5" and Months
                            // "3".
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            // Run must come after all AddTable and SetValue calls, because it
                            // fills the template from what is registered at that moment.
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
            catch (Exception err)
            {
                // The exception is matched by its message text. Any exception whose message
                // contains "OutOfMemoryException" gets the shorter-date-range prompt, and every
                // other one shows its own message. Both paths return null.
                if (err.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, err.Message);
                    return null;
                }
            }
        }

        // Load the data into dataset
        private DataSet LoadData()
        {
            // GLErrorLogReport_GetAll fills table "Result" in DbConn.dbDataSet and reports failure
            // through DbConn.ErrMsg.
            this.OpenDB();

            GLAdapter glAdapter = new GLAdapter();
            if (!glAdapter.GLErrorLogReport_GetAll(ref DbConn, "Result"))
            {
                MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                this.CloseDB();
            }

            this.CloseDB();
            // The DataSet is returned after the connection is closed, so the caller reads rows
            // already held in memory.
            return DbConn.dbDataSet;
        }

        // Export to excel
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        // Export to pdf
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Output chosen in ExportReport; any value other than PDF produces the Excel file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Redirect to index page.
            Response.Redirect("CostCenterErrorLogReport.aspx");
        }

        // Export report
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls;

            // Builds a new workbook, since Page_Load keeps no reference to the one it showed; a
            // null result ends the export with nothing sent.
            xls = CreateReport();

            if (xls == null) return;

            using (MemoryStream stream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        {
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Pages are A4 landscape, and ReplaceAllFonts swaps the workbook's
                                // fonts for standard PDF fonts.
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(TPaperSize.A4_Rotated);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;   //Set the active sheet value to show the correct sheet
                                pdf.Workbook = xls;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                stream.Position = 0;

                                //prompt a download window
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLErrorLogReport.pdf");
                                // Content-Length is the full stream length, matching the bytes
                                // written by BinaryWrite.
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End stops the request by throwing ThreadAbortException,
                                // so nothing else is rendered after the download.
                                Response.End();
                            }
                            break;
                        }
                    default:
                        {

                            // Autofits row heights on every sheet before saving, with an
                            // adjustment factor of 1.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xls.Save(stream);

                            stream.Position = 0;

                            //prompt a download window
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLErrorLogReport.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();

                            break;
                        }
                }
            }
        }

        // Get company name
        protected string GetCompanyName()
        {
            // Loads the company profile into DbConn.dbDataSet as "CompanyTable" and takes the
            // COMPANY column from its first row.
            this.OpenDB();
            string CompanyName = string.Empty;

            CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
            bool rst = CompanynameAdapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            // On failure an empty name is returned, so the report header shows no company.
            if (!rst) return "";

            // Only the first row is read; any further rows are ignored.
            DataRow rowCompany = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            CompanyName = rowCompany["COMPANY"].ToString().Trim();

            this.CloseDB();

            return CompanyName;
        }
    }
}
