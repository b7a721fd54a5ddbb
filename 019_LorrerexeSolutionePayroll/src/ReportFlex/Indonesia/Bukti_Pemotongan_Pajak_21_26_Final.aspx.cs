/*
 * Fills the Form PPh-2126-final Excel template with the rows a payroll service returns for the
 * session's query and login month, then streams the result to the browser as an .xls or a PDF
 * download. Page_Load reads the session token to fill the company and query labels and opens the
 * data-selection dialog, stopping early when the company code is ALL. Each export button calls
 * ExportReport, which asks CreateReport for a filled workbook and writes it to the response.
 * CreateReport returns null after showing its own message when anything fails, and ExportReport
 * then sends nothing. The filter and the month come from the session tokens, not from controls on
 * the page.
 */
using System;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.WebUtil;
namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class Bukti_Pemotongan_Pajak_21_26_Final : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Enum

        /// <summary>
        /// Chooses the branch in ExportReport: Excel saves the whole workbook, while PDF renders
        /// only the first sheet.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }

        #endregion

        #region Variables

        /// <summary>
        /// Created anew in each CreateReport call; it supplies the report's data set.
        /// </summary>
        private EmployeeBALClient _employeeBAL;
        private EPayrollToken _ePayrollToken;
        /// <summary>
        /// Trimmed company code from the session token. It stays empty when the session holds no
        /// token, and the company label then shows NONE.
        /// </summary>
        private string _company = "";
        #endregion

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            DivReportSelection.Visible = true;
            _ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            if (Session["EPayrollToken"] != null)
            {
                _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
                // With company ALL the method returns here, so the labels are not refreshed and
                // PageLoad does not run for that request. Any other company opens the dialog with
                // the opener argument and carries on.
                if (_company.ToUpper() == "ALL") { JQueryDialogDataSelection(); return; } else { JQueryDialogDataSelection("opener"); }
            }
            if (_ePayrollToken != null)
                lblXQuery.Text = _ePayrollToken.QueryCode == string.Empty ? "All" : _ePayrollToken.QueryCode;
            lblCompanySelect.Text = string.IsNullOrEmpty(_company) ? "NONE" : _company;
            if (!IsPostBack)
            {
                PageLoad();
            }
        }

        #endregion

        #region Private Method

        protected void PageLoad()
        {
            DivReportSelection.Visible = true;
        }

        /// <summary>
        /// The one place that sets the PDF page size; every PDF export uses A4.
        /// </summary>
        private TPaperSize GetTPaperSize()
        {
            return TPaperSize.A4;
        }

        /// <summary>
        /// A null workbook means CreateReport has already shown a message, so the method returns
        /// without touching the response.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            var xlsFile = CreateReport();
            if (xlsFile == null) return;

            using (MemoryStream stream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (var pdfExport = new FlexCelPdfExport())
                        {
                            {
                                var tPaperSize = GetTPaperSize();

                                pdfExport.PageSize = new TPaperDimensions(tPaperSize);
                            }
                            pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;

                            // FlexCel numbers sheets from 1, so this makes the first sheet the one
                            // ExportSheet renders.
                            xlsFile.ActiveSheet = 1;
                            pdfExport.Workbook = xlsFile;
                            // Turns on fit-to-page scaling. A vertical page count of 0 sets no
                            // fixed number of pages down, so a long report can run over as many
                            // pages as it needs.
                            pdfExport.Workbook.PrintToFit = true;
                            pdfExport.Workbook.PrintNumberOfVerticalPages = 0;
                            pdfExport.BeginExport(stream);
                            pdfExport.ExportSheet();
                            pdfExport.EndExport();

                            stream.Position = 0;
                            Response.Clear();

                            Response.AddHeader("Content-Disposition",
                                               string.Format("attachment; filename = \"{0}\"",
                                                             Path.GetFileName("Bukti Pemotongan Pajak 21_26 Final.pdf")));
                            // The length is formatted with the invariant culture, so the header
                            // holds plain digits whatever the server's culture.
                            Response.AddHeader("Content-Length", stream.Length.ToString(CultureInfo.InvariantCulture));
                            Response.ContentType = "application/pdf";

                            Response.BinaryWrite(stream.ToArray());
                            // Response.End finishes the request straight after the bytes are
                            // written, so no page markup is appended to the downloaded file.
                            Response.End();
                        }
                        break;
                    case ReportFormat.Excel:

                        xlsFile.Save(stream);
                        stream.Position = 0;
                        Response.Clear();

                        Response.AddHeader("Content-Disposition",
                                           string.Format("attachment; filename = \"{0}\"",
                                                         Path.GetFileName("Bukti Pemotongan Pajak 21_26 Final.xls")));
                        Response.AddHeader("Content-Length", stream.Length.ToString(CultureInfo.InvariantCulture));
                        Response.ContentType = "application/ms-excel";

                        Response.BinaryWrite(stream.ToArray());
                        Response.End();


                        break;
                }
            }
        }

        /// <summary>
        /// Create the form using Excel Template
        /// </summary>
        public ExcelFile CreateReport()
        {
            // Any failure here, such as a missing template, a failing service call or a bad
            // period, is caught below, shown on the page and turned into a null result.
            try
            {
                XlsFile xlsFile = new XlsFile(true);
                string fileTemplate = Server.MapPath("~/epayroll/upload/reportflex/indonesia/Form PPh-2126-final.xls");
                _employeeBAL = new EmployeeBALClient();
                var accesstoken = GetAccessToken();
                Query query = new Query();
                Adapters.EMSGlobal _CommonBAL = new Adapters.EMSGlobal();
                // The service filter is assembled from three sources: a global user query, the
                // session's extra query and its wage-hiding setting.
                query.UQuery = _CommonBAL.EmsGlobalQuery();
                query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                Period Period = new Period() { Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period };
                // The evidence query reads the month's first and last days (its employment changes of the month).
                Period.StartDate = DateTime.ParseExact(Period.Value + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                // Example: a period of 202403 parses to 1 March 2024; adding a month and taking
                // away a day gives 31 March 2024, so DateTime handles month lengths and leap
                // years. The period must be six digits in yyyyMM form, or ParseExact throws.
                Period.EndDate = Period.StartDate.AddMonths(1).AddDays(-1);

                if (!string.IsNullOrEmpty(fileTemplate))
                {
                    xlsFile.Open(fileTemplate);
                    using (var fd = new FlexCelReport())
                    {
                        var _ds = _employeeBAL.LoadCutEvidencebyQueryandPeriod(query, Period, accesstoken);

                        if (_ds != null)
                        {
                            if (_ds.Tables.Count > 0)
                            {
                                // The first table is renamed Details so it binds to the template's
                                // Details range. AddTable below registers every table in the set.
                                _ds.Tables[0].TableName = "Details";
                                // Splits the two-digit month and the last two digits of the year
                                // into separate cells. For month 03 and year 2024 this sets Month1
                                // to 0, Month2 to 3, Year1 to 2 and Year2 to 4. Shorter values
                                // make Substring throw, and the catch turns that into a message.
                                fd.SetValue("Month1", Period.Month.Substring(0, 1));
                                fd.SetValue("Month2", Period.Month.Substring(1, 1));
                                fd.SetValue("Year1", Period.Year.Substring(2, 1));
                                fd.SetValue("Year2", Period.Year.Substring(3,1));

                                fd.AddTable(_ds);
                            }
                        }

                        // The template is run even when the service returned no data, so a
                        // download still goes out.
                        fd.Run(xlsFile);
                        return xlsFile;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception Ex)
            {
                // The exception is matched by its message text, not by its type. On a match,
                // memory is collected and the user is asked to narrow the range.
                if (Ex.Message.IndexOf("OutOfMemoryException", StringComparison.Ordinal) >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                }
                else
                    MsgBox.ErrPrompt(this.Page, Ex.Message);
                return null;
            }

        }

        #endregion

        #region Control Event
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Re-reads the company from the session token, so the token must be present. For ALL only
        /// the dialog opens; for any other company PageLoad also shows the report selection area.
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

        #endregion
    }
}
