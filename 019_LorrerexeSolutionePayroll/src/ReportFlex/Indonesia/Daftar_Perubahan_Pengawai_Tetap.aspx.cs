/*
 * Serves a web page that fills a form template with three lists of permanent-employee changes for
 * one month and sends the result as an .xls or PDF download. Page_Load reads the EPayrollToken
 * from session to show the chosen company and query code, and when the company code is ALL it only
 * opens the data-selection dialog. Each export button calls ExportReport, which gets a filled
 * workbook from CreateReport and writes it to the response. CreateReport turns the LoginToken
 * period into the first and last day of that month, loads three tables for it and puts the month
 * and year digits into the template.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    public class Daftar_Perubahan_Pengawai_Tetap : EPayrollBasePage
    {
        /// <summary>
        /// Company code from the session token, trimmed; it stays empty when the token is missing,
        /// and the label then shows NONE.
        /// </summary>
        private string _company = "";
        private EmployeeService.EmployeeBALClient _employeeBAL;
        private CompanyService.CompanyBALClient _companyBAL;
        /// <summary>
        /// Set by a safe cast on every Page_Load, so it is null when the session has no
        /// EPayrollToken.
        /// </summary>
        private EPayrollToken _ePayrollToken;

        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl DivReportSelection;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel2;
        protected Label lblCompanySelect;
        protected Label lblXQuery;
        protected Button btnGeneratePDF;
        protected Button btnGenerateExcel;
        protected Label lblFooterMsg;
        protected Button btnEmploeeLoadData;

        /// <summary>
        /// Runs on every request, postbacks included, and so runs before the export button handlers
        /// on the same request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            DivReportSelection.Visible = true;

            _ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            if (Session["EPayrollToken"] != null)
            {
                _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();

                // The comparison ignores case through ToUpper; the return leaves both labels as
                // they are and skips PageLoad.
                if (_company.ToUpper() == "ALL")
                {
                    JQueryDialogDataSelection();
                    return;
                }
                else
                {
                    JQueryDialogDataSelection("opener");
                }
            }

            // An empty QueryCode is shown as All; any other value is shown as it is.
            if (_ePayrollToken != null)
                lblXQuery.Text = _ePayrollToken.QueryCode == string.Empty ? "All" : _ePayrollToken.QueryCode;

            lblCompanySelect.Text = string.IsNullOrEmpty(_company) ? "NONE" : _company;


            // PageLoad runs only on the first request, not on the button postbacks.
            if (!IsPostBack)
            {
                PageLoad();
            }
        }
        protected void PageLoad()
        {
            DivReportSelection.Visible = true;
        }
        /// <summary>
        /// The page size is fixed to A4 for every PDF export.
        /// </summary>
        private TPaperSize GetTPaperSize()
        {
            TPaperSize paperSize = TPaperSize.A4;
            return paperSize;
        }

        public enum ReportType
        {
            GetStarted,
            MultipleSheet,
            PivotTable,
            ColumnGenerate
        }

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Gets the filled workbook from CreateReport and writes it to the response; a null
        /// workbook means a message has already been shown, so nothing is sent.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {

            ExcelFile xlsFile = CreateReport();
            if (xlsFile == null) return;
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                        {
                            TPaperSize paper = GetTPaperSize();
                            pdfExport.PageSize = new TPaperDimensions(paper);
                            pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                            // ExportSheet exports only the active sheet, so only the first sheet
                            // of the template goes into the PDF.
                            xlsFile.ActiveSheet = 1;

                            pdfExport.Workbook = xlsFile;
                            // The sheet is scaled to the template's horizontal page count, and 0
                            // vertical pages lets the height run over as many pages as needed.
                            pdfExport.Workbook.PrintToFit = true;
                            pdfExport.Workbook.PrintNumberOfVerticalPages = 0;

                            pdfExport.BeginExport(stream);
                            pdfExport.ExportSheet();
                            pdfExport.EndExport();

                            stream.Position = 0;
                            // Clearing the buffer drops page output written so far, so the body
                            // holds only the file bytes.
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("DAFTAR PERUBAHAN PENGAWAI TETAP.pdf")));
                            Response.AddHeader("Content-Length", stream.Length.ToString(CultureInfo.InvariantCulture));
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());
                            // Ending the response stops the page from rendering its own HTML after
                            // the file.
                            Response.End();
                        }
                        break;
                    case ReportFormat.Excel:
                        xlsFile.Save(stream);
                        stream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("DAFTAR PERUBAHAN PENGAWAI TETAP.xls")));
                        Response.AddHeader("Content-Length", stream.Length.ToString(CultureInfo.InvariantCulture));
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.End();
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the filled template, or null after showing a message; a period that cannot be
        /// parsed also ends up in the catch block and is shown as an error.
        /// </summary>
        public ExcelFile CreateReport()
        {

            try
            {
                XlsFile xfile = new XlsFile(true);
                string FlexPath = Server.MapPath("~/epayroll/upload/reportflex/indonesia/Form 1721-II.xls");
                _employeeBAL = new EmployeeService.EmployeeBALClient();
                _companyBAL = new CompanyService.CompanyBALClient();

                BO.AccessToken accessToken = GetAccessToken();
                BO.Query query = new BO.Query();
                Adapters.EMSGlobal emsglobal = new Adapters.EMSGlobal();
                query.UQuery = emsglobal.EmsGlobalQuery();
                // The query filters and the wage-hiding flag come from the EPayrollToken, and the
                // period from the LoginToken.
                query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

                BO.Period period = new BO.Period
                {
                    Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period
                };
                // The new employees and new tax accounts are those of the month's first to last day.
                period.StartDate = DateTime.ParseExact(period.Value + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                // Parsing Value plus "01" as yyyyMMdd needs Value to be a six-digit year and
                // month. For example, 202402 gives a StartDate of 1 Feb 2024, and one month on,
                // less a day, gives an EndDate of 29 Feb 2024.
                period.EndDate = period.StartDate.AddMonths(1).AddDays(-1);

                if (!string.IsNullOrEmpty(FlexPath))
                {
                    xfile.Open(FlexPath);
                    using (FlexCelReport Fr = new FlexCelReport())
                    {
                        DataSet ds = _employeeBAL.LoadPermanentEmployeeChangesbyQueryandPeriod(query, period, accessToken);
                        // All three tables must be present; with fewer, none is renamed, no values
                        // are set and the template is still run and returned.
                        if (ds != null && ds.Tables.Count > 2)
                        {
                            // The table order matters: the first becomes Resign, the second New
                            // and the third NewAcc, matching the template's ranges.
                            ds.Tables[0].TableName = "Resign";
                            ds.Tables[1].TableName = "New";
                            ds.Tables[2].TableName = "NewAcc";

                            // Month1 and Month2 are the two characters of the period's month, so
                            // "03" gives 0 and 3; Year1 and Year2 are the third and fourth
                            // characters of the year, so 2024 gives 2 and 4.
                            Fr.SetValue("Month1", period.Month.Substring(0, 1));
                            Fr.SetValue("Month2", period.Month.Substring(1, 1));
                            Fr.SetValue("Year1", period.Year.Substring(2, 1));
                            Fr.SetValue("Year2", period.Year.Substring(3, 1));

                            Fr.AddTable(ds);
                        }

                        // Run replaces the template's tags with the values and tables set above,
                        // working on the opened file in memory.
                        Fr.Run(xfile);
                        return xfile;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }

            }
            catch (Exception genE)
            {
                // The exception is recognised by its message text, not by its type; any other
                // message is shown as it is.
                if (genE.Message.IndexOf("OutOfMemoryException", StringComparison.Ordinal) < 0)
                {
                    MsgBox.ErrPrompt(Page, genE.Message);
                    return null;
                }
                GC.Collect();
                //there is a memory issue for data size too big
                MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");

                return null;
            }
        }

        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Reads the session token again and opens the data-selection dialog; for a company other
        /// than ALL it also calls PageLoad, which here only shows the selection area.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
            if (_company.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                JQueryDialogDataSelection("opener");
                PageLoad();
            }
        }
    }
}
