/*
 * Renders the DataTable left in Session["dt_Preview"] through a spreadsheet template with FlexCel,
 * shows it in an on-page viewer and offers Excel or PDF download. CreateReport opens the template,
 * merges the data from LoadData with user, company and current date and time values, and returns
 * the filled workbook. It returns null after showing a message when the data or template is
 * missing or an exception occurs. Page_Load and each export button call CreateReport separately,
 * so the workbook is rebuilt on every request.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.IO;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.WebUtil;
using System.Text;
using Lorrerex.DataUtil;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;

namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class QueryReport : EPayrollBasePage
    {
        /// <summary>
        /// Chooses the output branch in ExportReport; any value other than PDF is written as a
        /// spreadsheet.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        protected int iReportId = 0;
        PayrollRunAdapter RunObj = new PayrollRunAdapter();
        protected string sQueryParam = "";

        /// <summary>
        /// Runs on every request, postbacks included, so the viewer always shows a freshly built
        /// workbook.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ExcelFile excelFile = CreateReport();
            if (excelFile != null)
            {
                excelFile.ActiveSheet = 1;
                FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/"+PathUtil.GetSolutionName()+"/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = excelFile;
            }
            RunObj.CloseDB();
        }

       

        /// <summary>
        /// Reads the COMPANY column from the first row of the company profile table; an empty
        /// string is returned if the read fails.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string strDate = string.Empty;
            if (!adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            {
                return "";
            }
            string strCompName = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            CloseDB();
            return strCompName;
        }


        /// <summary>
        /// Template path relative to this page, resolved to a physical path with MapPath in
        /// CreateReport.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "../Upload/Query/ReportQuery.xls";
        }

        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                XlsFile workbook = new XlsFile(true);
                string sFile = GetGenerateFilename();
                if (!string.IsNullOrEmpty(sFile))
                {
                    workbook.Open(MapPath(sFile));
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();

                        if (ds != null)
                        {
                            // Each table in the DataSet is exposed to the template under its table
                            // name, here QueryTable.
                            report.AddTable(ds);
                            report.SetValue("UserID", EPayrollSession.sUserId);
                            report.SetValue("CompanyName", GetCompanyName());
                            report.SetValue("Days", DateTime.Now.Day.ToString());
                            report.SetValue("Months", DateTime.Now.Month.ToString());
                            report.SetValue("Years", DateTime.Now.Year.ToString());
                            report.SetValue("Time", DateTime.Now.ToLongTimeString());
                            report.SetValue("QueryParameter", sQueryParam);
                            // Record count taken from the same table that fills the report body.
                            report.SetValue("EmpCount", ds.Tables["QueryTable"].Rows.Count);
                            report.Run(workbook);
                            return workbook;
                        }
                        else
                            return null;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception eErr)
            {

                // Out-of-memory is recognised by searching the exception message text, not by the
                // exception type.
                if (eErr.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, eErr.Message);
                    return null;
                }

            }
        }


        /// <summary>
        /// Returns a DataSet holding a copy of the session table named QueryTable, or null after
        /// queuing a client alert when no table is in the session or reading it throws.
        /// </summary>
        private DataSet LoadData()
        {
            bool IsHead = false;
            DataSet dsData = new DataSet();
            DataTable dt;
            try
            {
                if (Session["dt_Preview"] != null)
                {
                    IsHead = true;
                    dt = (DataTable)Session["dt_Preview"];
                    // Renames the session's own table before copying, so the copy carries the name
                    // the template expects.
                    dt.TableName = "QueryTable";
                    // A copy is added because a DataTable can belong to only one DataSet at a
                    // time.
                    dsData.Tables.Add(dt.Copy());
                }
            }
            catch (Exception)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('Invalid Parameters!')</script>");
                return null;
            }

            if (!IsHead)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('Invalid Parameters!')</script>");
                return null;
            }
            return dsData;
        }

        /// <summary>
        /// Builds the report again and streams it as an attachment; the memory stream is rewound to
        /// position 0 before its bytes are written.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile excelFile = CreateReport();
            if (excelFile != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string sFile = GetGenerateFilename();
                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                        {
                            // PDF output uses landscape A4 pages.
                            TPaperSize paper = TPaperSize.A4_Rotated;

                            pdfExport.PageSize = new TPaperDimensions(paper);
                            pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;

                            excelFile.ActiveSheet = 1;

                            pdfExport.Workbook = excelFile;
                            pdfExport.BeginExport(ms);
                            pdfExport.ExportSheet();
                            pdfExport.EndExport();

                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Response.End stops the rest of the page from running, so only the
                            // file bytes are sent.
                            Response.End();
                        }
                    }
                    else
                    {
                        // Row heights are refitted before saving so that wrapped cell text fits in
                        // the downloaded spreadsheet.
                        excelFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        excelFile.Save(ms);

                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        Response.End();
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
            Response.Redirect("QueryExpert.aspx");
        }
    }
}
