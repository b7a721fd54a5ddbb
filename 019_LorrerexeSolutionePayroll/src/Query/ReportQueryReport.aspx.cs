/*
 * Builds a query report from an Excel template with FlexCel and shows it in a browser viewer or
 * sends it as a download. The report id is read from Session["ReportId"], and LoadData fills the
 * shared DbConn dataset through the report-writer adapter. CreateReport runs the template over
 * that dataset, adding the company name and the current day, month, year and time. Page_Load puts
 * the resulting workbook in the viewer. The export buttons build the workbook again and stream it
 * as an Excel file or as an A4 landscape PDF. A failure while building shows a prompt and returns
 * null, which every caller treats as nothing to show.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using FlexCel.Report;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Microsoft.SqlServer.Server;
using System.Drawing.Printing;
using FlexCel.AspNet;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;



namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportQueryReport : EPayrollBasePage
    {
        public enum ReportFormat
        {
            Excel = 1, PDF = 2
        }
        ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        protected int iReportId = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // int.Parse throws if Session["ReportId"] is missing or not numeric, so this page
            // needs that value to be set before it is reached.
            iReportId = int.Parse((Session["ReportId"]).ToString());
            ReportWriterProfileItem item = new ReportWriterProfileItem();
            item.ReportId = iReportId;

            OpenDB();
            string strQueryCondition = adpReportWriter.GetQueryCondition(ref DbConn, false, item);
            ExcelFile xls = CreateReport();
            // This also runs on export postbacks, so an export click builds the workbook here and
            // again in ExportReport.
            if (xls != null)
            {
                // FlexCel numbers sheets from 1, so this shows the first sheet.
                xls.ActiveSheet = 1;
                FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }

        protected string GetCompanyName()
        {
            OpenDB();
            string CompanyName = string.Empty;
            // When the company profile table cannot be opened, an empty name is returned.
            // Otherwise the COMPANY value of the first row is used.
            bool b = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!b)
            {
                return "";
            }
            DataRow row = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            CompanyName = row["COMPANY"].ToString().Trim();
            CloseDB();
            return CompanyName;
        }

        private string GetGenerateFilename()
        {
            // This is a relative path, so MapPath resolves it against the page's own folder.
            return "Template/ReportQuery.xls";
        }

        private ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new XlsFile(true);
                string strTemplateFile = GetGenerateFilename();
                if (!string.IsNullOrEmpty(strTemplateFile))
                {
                    xls.Open(MapPath(strTemplateFile));


                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet MyDS = new DataSet();
                        // LoadData returns null when the adapter fails, and in that case no report
                        // is produced.
                        MyDS = LoadData();
                        if (MyDS != null)
                        {
                            fr.AddTable(MyDS);
                            fr.SetValue("CompanyName", GetCompanyName());
                            // Day and month are not padded, so the seventh day is written as "7".
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.Run(xls);
                            return xls;
                        }
                        else
                        {
                            return null;
                        }
                    } //release fr to resource when complete
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {

                // An out-of-memory error is recognised by its message text; it forces a garbage
                // collection and asks the user for a smaller range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                }
                return null;
            }
        }

        private DataSet LoadData()
        {
            OpenDB();
            ReportWriterProfileItem value = new ReportWriterProfileItem();
            value.ReportId = int.Parse((Session["ReportId"]).ToString());
            // The whole DbConn dataset is returned, so every table in it, including "QueryTable",
            // is handed to the template.
            bool b = adpReportWriter.OpenQueryReport(ref DbConn, false, value, "QueryTable");
            if (!b)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('Invalid Parameters!')</script>");
                return null;
            }
            return DbConn.dbDataSet;
        }

        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    string strTemplateFile = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Rows are autofitted across the workbook before saving, so the
                            // downloaded file's row heights follow the filled content.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
    
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            // Response.End stops the request here, so the page's normal HTML is
                            // not appended to the downloaded file.
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {
                                // The PDF is landscape A4, and standard fonts are replaced through
                                // FlexCel's font mapping.
                                TPaperSize paperSize = TPaperSize.A4_Rotated;
                                pdfExport.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                                pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet=1;
                                pdfExport.Workbook = xls;
                                // The export must run as BeginExport, ExportSheet, EndExport.
                                // ExportSheet writes only the active sheet, which is set to the
                                // first one above.
                                pdfExport.BeginExport(stream);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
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
