/*
 * Renders a query report into a FlexCel workbook from session parameters and shows it in
 * FlexCelAspViewer1, with buttons to download it as Excel or PDF. Each load reads ReportId,
 * QueryParam and QueryType from session. CreateReport then opens the fixed template, pulls
 * QueryTable through LoadData, adds the company name, the current date parts and time and the
 * parameter text, and runs the FlexCel report into the template. Every failure path in
 * CreateReport and LoadData shows a message and returns null, and callers skip display or export
 * on null. The export buttons build the report again and write it to the response.
 */
using System;
using System.Web;
using System.Web.UI;    
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.WebUtil;
using FlexCel.Core;
using System.Web.UI.HtmlControls;
using FlexCel.Render;
using FlexCel.Report;
using System.IO;
using FlexCel.Pdf;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;

namespace Lorrerex.eSolution.ePayroll.UserControls
{
    public partial class ucQueryReport : Lorrerex.eSolution.Class.BasePage
    {

        /// <summary>
        /// ExportReport switches on this value; any other value falls to the default case and
        /// nothing is written.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        private ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        private PayrollRunAdapter RunObj = new PayrollRunAdapter();
        protected Int32 iReportId = 0;
        protected String sQueryParam = "", sQueryType = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (RunObj == null) RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            // Each session entry must exist: a missing key makes ToString throw, and a non-numeric
            // ReportId makes int.Parse throw.
            iReportId = int.Parse(Session["ReportId"].ToString());
            sQueryParam = Session["QueryParam"].ToString();

            ReportWriterProfileItem item = new ReportWriterProfileItem();
            item.ReportId = iReportId;
            sQueryType = Session["QueryType"].ToString();
            if (sQueryType == "W")
            {
                item.Selection = "WQUERY";
            }
            else if (sQueryType == "U")
            {
                item.Selection = "UQUERY";
            }

            string strCondition = RunObj.GetQueryCondition(item, false);

            FlexCel.Core.ExcelFile file = this.CreateReport();
            if (file != null)
            {
                file.ActiveSheet = 1;
                // Image files for the HTML view go under images/Flexcel in the solution's virtual
                // root, mapped here to a physical path.
                this.FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");                
                ((FlexCelHtmlExport)this.FlexCelAspViewer1.HtmlExport).Workbook = file;                
            }

            RunObj.CloseDB();

        }

        /// <summary>
        /// Uses the base page connection rather than RunObj and reads COMPANY from the first row of
        /// CompanyTable, so an empty table throws on Rows[0]; if opening the table fails it returns
        /// an empty string.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();
            string strCompanyName = String.Empty;
            bool success = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (success == false)
            {
                return "";
            }
            DataRow dr;
            dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            strCompanyName = dr["COMPANY"].ToString().Trim();
            base.CloseDB();
            return strCompanyName;
        }

        private string GetGenerateFilename()
        {
            return "Template/HideWageReportQuery.xls";
        }

        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile file = new FlexCel.XlsAdapter.XlsFile(true);
                string s = GetGenerateFilename();

                // GetGenerateFilename returns a fixed non-empty path, so with the method as shown
                // this branch is always taken.
                if (!string.IsNullOrEmpty(s))
                {
                    file.Open(MapPath(s));
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();


                        if (ds != null)
                        {
                            // AddTable hands FlexCel every table in the dataset. EmpCount below
                            // needs QueryTable to exist; without it the lookup throws and lands in
                            // the catch.
                            report.AddTable(ds);
                            report.SetValue("CompanyName", GetCompanyName());
                            // Date parts are unpadded integers, so on 5 March Days is "5" and
                            // Months is "3"; Time uses the server's long time format.
                            report.SetValue("Days", System.DateTime.Now.Day.ToString());
                            report.SetValue("Months", System.DateTime.Now.Month.ToString());
                            report.SetValue("Years", System.DateTime.Now.Year.ToString());
                            report.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            report.SetValue("QueryParameter", sQueryParam);
                            report.SetValue("EmpCount", ds.Tables["QueryTable"].Rows.Count);                            
                            report.Run(file);
                            return file;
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
            catch (Exception ex)
            {
                // Out-of-memory failures are recognized by their message text and get a GC.Collect
                // and a shorter-range hint; every other exception shows its own message. Both
                // return null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        private DataSet LoadData()
        {
            if (RunObj == null) RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            bool Success = false;
            ReportWriterProfileItem RptItem = new ReportWriterProfileItem();
            RptItem.ReportId = int.Parse(Session["ReportId"].ToString());

            // Only "W" and "U" set a Selection, as in Page_Load; any other QueryType loads with the
            // default Selection.
            if (sQueryType == "W")
            {
                RptItem.Selection = "WQUERY";
            }
            else if (sQueryType == "U")
            {
                RptItem.Selection = "UQUERY";
            }

            RptItem.Period = ((LoginToken)Session["LoginToken"]).Period;

            try
            {
                // A thrown exception and a false result get the same "Invalid Parameters!" alert
                // and both return null.
                Success = RunObj.OpenQueryReport(RptItem, "QueryTable", false);
            }
            catch (Exception)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('Invalid Parameters!')</script>");
                return null;
            }


            if (Success == false)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('Invalid Parameters!')</script>");
                return null;
            }
            else
            {
                // Returns the adapter's whole dataset, not only QueryTable, so any other tables it
                // holds also reach the report.
                return RunObj.DB.dbDataSet;
            }
        }


        /// <summary>
        /// CreateReport runs again here, so each export click queries the data a second time after
        /// Page_Load has already built the on-screen copy.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile file = this.CreateReport();
            RunObj.CloseDB();
            if (file != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string s = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // For Excel, rows are autofitted, the workbook is saved to memory and
                            // sent as Report.xls with an explicit Content-Length.
                            file.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            file.Save(ms);
                            ms.Position = 0L;
                            this.Response.Clear();
                            this.Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                            this.Response.AddHeader("Content-Length", ms.Length.ToString());
                            this.Response.ContentEncoding = System.Text.Encoding.UTF8;
                            this.Response.ContentType = "application/ms-excel";
                            this.Response.BinaryWrite(ms.ToArray());
                            this.Response.Flush();
                            // Response.End stops the request after the flush, so no page markup is
                            // added to the file and the break below is not reached.
                            this.Response.End();

                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport xport = new FlexCelPdfExport())
                            {
                                xport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                // Sheet 1 is made active because ExportSheet writes the active
                                // sheet; the PDF is then sent as Report.pdf in the same way as the
                                // Excel file.
                                file.ActiveSheet = 1;
                                xport.Workbook = file;
                                xport.BeginExport(ms);
                                xport.ExportSheet();
                                xport.EndExport();
                                ms.Position = 0L;
                                this.Response.Clear();
                                this.Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                                this.Response.AddHeader("Content-Length", ms.Length.ToString());
                                this.Response.ContentEncoding = System.Text.Encoding.UTF8;
                                this.Response.ContentType = "application/pdf";
                                this.Response.BinaryWrite(ms.ToArray());
                                this.Response.Flush();
                                this.Response.End();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.PDF);
        }

    }
}
