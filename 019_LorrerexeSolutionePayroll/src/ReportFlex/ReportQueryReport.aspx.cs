/*
 * Renders a saved query report into a FlexCel workbook, shows it in an on-page HTML viewer and
 * lets the user download it as Excel or PDF. Page_Load reads the report id and query text from
 * session. On the first request, CreateReport opens the fixed template, fills it with LoadData's
 * query table plus the company name, current date parts and time, and hands the workbook to the
 * viewer. The export buttons rebuild the workbook through the same CreateReport path and stream it
 * as an attachment. LoadData and GetCompanyName both fill tables in the page's shared DbConn
 * dataset, and CreateReport reads the QueryTable row count from it after LoadData has run.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;

using System.IO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Core;
using System.Text;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public class ReportQueryReport : EPayrollBasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Panel pancelRpt;
        protected Button btnExportExcel;
        protected Button btnExportPDF;
        protected Button btnBack;
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;

        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        public enum ReportFormat { Excel = 1, PDF = 2 };
        ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
        /// <summary>
        /// Both are filled from session on every Page_Load; sQueryParam is printed in the report as
        /// the QueryParameter value.
        /// </summary>
        protected int iReportId = 0;
        protected string sQueryParam = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both session keys must be set before this page is reached. A missing key makes
            // ToString throw on null, and a non-numeric ReportId makes int.Parse throw, before
            // anything renders.
            this.iReportId = int.Parse(Session["ReportId"].ToString());
            this.sQueryParam = Session["QueryParam"].ToString();
            
            ReportWriterProfileItem Rpt = new ReportWriterProfileItem();
            Rpt.ReportId = this.iReportId;
            
            // Only the first request builds the preview; postbacks skip this, and the export
            // handlers call CreateReport again themselves.
            if (!this.Page.IsPostBack)
            {
                ExcelFile xls = CreateReport();

                if (xls != null)
                {
                    // FlexCel sheet indices start at 1, so this makes the first sheet the one the
                    // viewer shows.
                    xls.ActiveSheet = 1;

                    // Points the viewer's image output at the images/Flexcel folder under the
                    // solution's virtual folder, mapped to a physical path.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");

                    FlexCelAspViewer1.HtmlExport.Workbook = xls;

                }
            }
        }

        protected string GetCompanyName()
        {
            OpenDB();
            string strCompanyName = string.Empty;
            // Loads the company profile into CompanyTable of the shared dataset; when the adapter
            // reports no data, an empty string is returned.
            bool blnData = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");

            if (!blnData) return "";

            // Only the first row is used; its trimmed COMPANY column becomes the heading value.
            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];


            strCompanyName = dr["COMPANY"].ToString().Trim();


            CloseDB();

            return strCompanyName;
        }

        private string GetGenerateFilename()
        {
            string strfileName = "";

            // The path is relative to this page's folder; CreateReport maps it to a physical path
            // with MapPath.
            strfileName = "Template/ReportQuery.xls";

            return strfileName;
        }

        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string strTemplateFilePath = GetGenerateFilename();
                if (!String.IsNullOrEmpty(strTemplateFilePath))
                {
                    xls.Open(this.MapPath(strTemplateFilePath));

                    using (FlexCelReport flexReport = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        if (ds != null)
                        {

                            // Registers every table of the dataset with the report, QueryTable
                            // among them, so template ranges can name them.
                            flexReport.AddTable(ds);
                            flexReport.SetValue("CompanyName", GetCompanyName());
                            // Day, month, year and time come from the server clock at run time and
                            // are passed as separate tags for the template.
                            flexReport.SetValue("Days", DateTime.Now.Day.ToString());
                            flexReport.SetValue("Months", DateTime.Now.Month.ToString());
                            flexReport.SetValue("Years", DateTime.Now.Year.ToString());
                            flexReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                            flexReport.SetValue("QueryParameter", sQueryParam);
                            // Counts the rows LoadData has just put in QueryTable, which is the
                            // number of records the query returned.
                            flexReport.SetValue("EmpCount", DbConn.dbDataSet.Tables["QueryTable"].Rows.Count);

                            // Run expands the template tags in place, so xls now holds the filled
                            // report.
                            flexReport.Run(xls);

                            return xls;
                        }
                        return null;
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
                // Out-of-memory is detected by searching the exception message text; a collection
                // is then forced and the user is asked for a smaller range. Every other error
                // shows its own message. Both paths return null, which callers treat as nothing to
                // show or export.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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

        private DataSet LoadData()
        {

            bool blnData = false;

            OpenDB();
            ReportWriterProfileItem Rpt = new ReportWriterProfileItem();
            // Takes the report id straight from session, from the same key Page_Load parses.
            Rpt.ReportId = int.Parse(Session["ReportId"].ToString());
            try
            {
                // OpenQueryReport fills QueryTable in DbConn's dataset. An exception and a false
                // result both end with an 'Invalid Parameters!' alert script and a null dataset.
                blnData = this.adpReportWriter.OpenQueryReport(ref DbConn, false, Rpt, "QueryTable");
            }
            catch (Exception)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('Invalid Parameters!')</script>");
                return null;
            }


            if (!blnData) { this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('Invalid Parameters!')</script>"); return null; }


            // Returns the connection's whole dataset rather than QueryTable alone.
            return DbConn.dbDataSet;
        }

        

        /// <summary>
        /// Rebuilds the report from scratch and writes it to the response as a download. A null
        /// workbook, meaning any failure in CreateReport, sends nothing, and the page posts back
        /// normally.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xlsFile = CreateReport();
            if (xlsFile != null)
            {
                using (MemoryStream stream = new System.IO.MemoryStream())
                {
                    string strfileName = GetGenerateFilename();

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // The paper size is taken from numeric code 77 through a cast to
                                // TPaperSize.
                                TPaperSize CustomFrameOne = (TPaperSize)77;

                                pdf.PageSize = new TPaperDimensions(CustomFrameOne);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                xlsFile.ActiveSheet = 1;
                                pdf.Workbook = xlsFile;
                                // The sheet is written into the memory stream, which is then
                                // rewound so its full length can be sent as Content-Length.
                                pdf.BeginExport(stream); // or any stream
                                pdf.ExportSheet();
                                pdf.EndExport();
                                stream.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End stops the request once the file is sent, so the
                                // page's normal HTML does not follow the binary content.
                                Response.End();



                            }

                            break;
                        default:
                            // Before saving as .xls, row heights across the workbook are
                            // autofitted to the filled content with an adjustment factor of 1.
                            xlsFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xlsFile.Save(stream);
                            stream.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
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

            Response.Redirect("ReportQueryIndex.aspx");
        }
    }
}
