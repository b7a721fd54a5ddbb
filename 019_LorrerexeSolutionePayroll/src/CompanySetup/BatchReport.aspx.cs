/*
 * Builds a batch query report from an Excel template and either shows it in a FlexCel web viewer
 * or sends it as an Excel or PDF download. Page_Load reads the report id, query parameter text and
 * query type from session, asks the payroll run adapter for the query condition, then calls
 * CreateReport. CreateReport opens the template, gets rows from LoadData and fills the template
 * with them, the company name, the current date parts and the row count. It returns the workbook,
 * or null when anything fails. The two export buttons call ExportReport, which builds the workbook
 * again and writes it to the response as an attachment.
 */
using System;
using System.Web.UI;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Pdf;
using System.IO;
using System.Data;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class BatchReport : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Payroll run adapter. Page_Load and LoadData open its connection, and its data set
        /// supplies the report rows.
        /// </summary>
        PayrollRunAdapter RunObj = new PayrollRunAdapter();
        protected int iReportId;
        protected string sQueryParam = "";
        protected string sQueryType = "";
        /// <summary>
        /// Excel is 1 and PDF is 2; ExportReport treats any value other than PDF as Excel.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (RunObj == null)
            {
                RunObj = new PayrollRunAdapter();
            }
            RunObj.OpenDB();            
            // ToString is called on each session value, so a missing ReportId, QueryParam or
            // QueryType throws here.
            iReportId = Int32.Parse(Session["ReportId"].ToString());
            sQueryParam = Session["QueryParam"].ToString();
            ReportWriterProfileItem pro = new ReportWriterProfileItem();
            pro.ReportId = iReportId;
            sQueryType = Session["QueryType"].ToString();
            // The "BQUERY" selection is also set on the profile in LoadData, so both calls work on
            // the same batch query definition.
            pro.Selection = "BQUERY";
            RunObj.GetQueryCondition(pro, false);

            // A null result leaves the viewer without a workbook.
            FlexCel.Core.ExcelFile pxls = CreateReport();
            if (pxls != null)
            {
                //Select the first sheet and show it.
                    pxls.ActiveSheet = 1;
                    //really shows the workbook on the web.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = pxls;
                
            }
            RunObj.CloseDB();
        }

        protected string GetCompanyName()
        {
            base.OpenDB();
            string CompanyName = string.Empty;
            // Fills "CompanyTable" in the base connection's data set; if that fails, the report
            // shows an empty company name.
            if (!adpCompanyname.OpenTableCompanyProfile(ref base.DbConn, false, "CompanyTable")) return "";

            // Reads the COMPANY column of the first row only, trimmed.
            CompanyName = base.DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();

            base.CloseDB();

            return CompanyName;
        }

        private string GetGenerateFilename()
        {
            // Fixed template path relative to the page; CreateReport resolves it with MapPath.
            string sFilePath = "../Upload/Query/BatchQuery.xls";
            return sFilePath;
        }

        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {

                FlexCel.XlsAdapter.XlsFile Result = new FlexCel.XlsAdapter.XlsFile(true);


                string sPath = GetGenerateFilename();
                if (!string.IsNullOrEmpty(sPath))
                {
                    // The template is opened first, so FlexCelReport fills its tags in place.
                    Result.Open(this.MapPath(sPath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {

                        System.Data.DataSet oDs = new System.Data.DataSet();
                        oDs = LoadData();
                        if (oDs != null)
                        {
                            //Setting for parameters;

                            fr.AddTable(oDs);
                            // The date parts come from the server clock as unpadded strings, so
                            // day 5 of month 3 gives "5" and "3".
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                            fr.SetValue("QueryParameter", sQueryParam);
                            // QueryTable is the table that LoadData asks OpenQueryReport to fill,
                            // so EmpCount is the number of returned rows.
                            fr.SetValue("EmpCount", oDs.Tables["QueryTable"].Rows.Count);

                            // Run writes the data into Result itself, and the same object is
                            // returned.
                            fr.Run(Result);
                            return Result;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception e)
            {
                // Out-of-memory is detected by searching the exception message text. It forces a
                // garbage collection and asks the user for a shorter date range.
                if (e.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                // Any other error shows its message. Returning null makes callers skip both
                // display and export.
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, e.Message);
                return null;

            }
        }

        private System.Data.DataSet LoadData()
        {
            if (RunObj == null)
            {
                RunObj = new PayrollRunAdapter();
            }
            RunObj.OpenDB();
            bool bResult = false;

            ReportWriterProfileItem profile = new ReportWriterProfileItem();
            profile.ReportId = Int32.Parse(Session["ReportId"].ToString());
            profile.Selection = "BQUERY";
            // The period comes from the login token stored in session and is passed to the query
            // with the report id.
            profile.Period = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Period;
            try
            {
                // A thrown exception and a false result lead to the same alert and a null data
                // set.
                bResult = RunObj.OpenQueryReport(profile, "QueryTable", false);
            }
            catch (Exception)
            {
                // The script is registered under the key "Script" for this type, so only the first
                // registration with that key in a request is emitted.
                this.Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Invalid Parameters!')</script>");
                return null;
            }

            if (!bResult)
            {
                this.Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Invalid Parameters!')</script>");
                return null;
            }
            else
            {
                // Returns the adapter's whole data set, which contains QueryTable.
                return RunObj.DB.dbDataSet;
            }

        }

        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile pxls = CreateReport();
            // The report is built before the connection is closed, because LoadData and the fill
            // both need it open.
            RunObj.CloseDB();

            if (pxls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string newFileName = GetGenerateFilename();
                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                        {
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            //Select the first sheet and show it.
                            pxls.ActiveSheet = 1;

                            //First, set the FlexCel objet with the workbook we want to export.
                            pdf.Workbook = pxls;

                            //Begin the export.
                            pdf.BeginExport(stream);

                            // Exports only the active sheet, which is set to 1 above.
                            pdf.ExportSheet();

                            //Finish the export.
                            pdf.EndExport();

                            // Rewound before writing; Content-Length uses stream.Length, the full
                            // byte count.
                            stream.Position = 0;


                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            // Response.End stops the rest of the page lifecycle, so the response
                            // body holds only the file bytes.
                            Response.End();
                        }
                    }
                    else
                    {
                        // Autofits rows across the whole workbook before saving; the last argument
                        // parses to the float 1.
                        pxls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        pxls.Save(stream);

                        stream.Position = 0;

                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        // Same response sequence as the PDF branch, but with the workbook saved in
                        // Excel format and named Report.xls.
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            // Excel download of the report.
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            // PDF download of the report.
            ExportReport(ReportFormat.PDF);
        }
    }
}
