/*
 * Fills a spreadsheet template with tax amounts for every employee that the session query and
 * period match, then sends it to the browser as an Excel or PDF download. Page_Load reads the
 * payroll token from session and opens the selection dialog. The export buttons call ExportReport,
 * which takes the workbook from CreateReport and streams it. CreateReport builds its query and
 * period from session state and sets the company name, a statutory value and two year digits as
 * single values. It binds the data rows as a table named Details, and there is no per-employee
 * selection.
 */
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System;
using System.IO;
using System.Linq;
using System.Web;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.WebUtil;
using EmployeeBAL = Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    public partial class Bukti_Pemotongan_Pajak_Penghasilan_Pasal_21 : EPayrollBasePage
    {

        /// <summary>
        /// Employee service client for the tax amounts; it is created anew in CreateReport.
        /// </summary>
        private EmployeeBAL _employeeBAL;

        private EPayrollToken _ePayrollToken;
        /// <summary>
        /// Company service client used only for the company name.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient _companyBAL;
        /// <summary>
        /// Statutory service client that looks up the value stored under the code NPWP for the
        /// company.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.StatutoryService.StatutoryBALClient _statutoryBAL;
        /// <summary>
        /// Trimmed company code from the session token. The value ALL limits the page to the
        /// selection dialog, and an empty value shows NONE in the label.
        /// </summary>
        private string _company = "";



        /// <summary>
        /// The two export buttons pass this value to pick the Excel or PDF branch in ExportReport.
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
            ColumnGenerate = 3,

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            DivReportSelection.Visible = true;
            _ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            // The company code sets the dialog mode: ALL opens the dialog with no argument and
            // returns early, while any other code passes "opener" and carries on.
            if (Session["EPayrollToken"] != null)
            {
                _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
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


            // An empty query code is shown as All.
            if (_ePayrollToken != null) lblXQuery.Text = _ePayrollToken.QueryCode == string.Empty ? "All" : _ePayrollToken.QueryCode;
            lblCompanySelect.Text = string.IsNullOrEmpty(_company) ? "NONE" : _company;


            if (!IsPostBack)
            {
                PageLoad();
            }
        }


        /// <summary>
        /// Only re-shows the selection area; this page has no list to bind.
        /// </summary>
        protected void PageLoad()
        {
            DivReportSelection.Visible = true;
        }


        //Better for reuse
        private TPaperSize GetTPaperSize()
        {
            // Paper size used by the PDF branch; it is always A4.
            return TPaperSize.A4;
        }



        //Better for reuse
        private void ExportReport(ReportFormat reportFormat)
        {

            // A null result means CreateReport has already shown a prompt, so nothing is sent.
            ExcelFile xls = CreateReport();

            if (xls == null) return;

            using (var stream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                        {
                            // The workbook is saved to memory and rewound, then replaces the page
                            // output as an attachment sized by the stream length.
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("Bukti_Pemotongan_Pajak_Penghasilan_Pasal_21.xls")));
                            Response.AddHeader("Content-Length", stream.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            // Response.End ends the request, so the page HTML is not appended to
                            // the file.
                            Response.End();
                            break;
                        }
                    case ReportFormat.PDF:
                        {
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                TPaperSize paperSize = GetTPaperSize();

                                // Renders the first sheet on A4 with fully embedded fonts.
                                // Fit-to-page is on and the vertical page count is 0, which leaves
                                // the number of pages downward unconstrained.
                                pdf.PageSize = new TPaperDimensions(paperSize);

                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.FullEmbed;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("Bukti_Pemotongan_Pajak_Penghasilan_Pasal_21.pdf")));
                                Response.AddHeader("Content-Length", stream.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.End();
                            }
                            break;
                        }
                }
            }
        }


        /// <summary>
        /// Opens the 1721-A1 template, gathers the single values and the tax table, and runs the
        /// report. It returns null after showing a prompt on any error.
        /// </summary>
        public ExcelFile CreateReport()
        {
            try
            {
                var xlsFile = new XlsFile(true);

                string templatepath = Server.MapPath("~/epayroll/upload/reportflex/indonesia/Form 1721-A1.xlsx");
                _employeeBAL = new EmployeeBAL();
                _companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
                _statutoryBAL = new Lorrerex.eSolution.ePayroll.StatutoryService.StatutoryBALClient();
                var access = GetAccessToken();
                // Query filter made of the global query plus XQuery and the wage-hiding flag from
                // the session token.
                var query = new Lorrerex.eSolution.ePayroll.BO.Query();
                var uQueryCodeSetting = new Adapters.EMSGlobal();
                query.UQuery = uQueryCodeSetting.EmsGlobalQuery();
                query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

                // The period comes from the session login token; its Year supplies the two year
                // digits below.
                var period = new Lorrerex.eSolution.ePayroll.BO.Period { Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period };

                var company = new Lorrerex.eSolution.ePayroll.BO.Company { Code = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SCompanyCode.TrimEnd() };

                if (!string.IsNullOrEmpty(templatepath))
                {
                    xlsFile.Open(templatepath);

                    using (var fr = new FlexCel.Report.FlexCelReport())
                    {
                        // Loads tax amounts for all employees matching the query and period, not
                        // for a single employee.
                        var ds = _employeeBAL.LoadTaxAmountbyQueryandPeriod(query, period, access);
                        // Requires at least one table but no rows, so an empty first table is
                        // still bound and the template receives an empty Details table.
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            // The report binds tables by name, so the template's Details range
                            // reads from this table. Any other tables in the set are added under
                            // their own names.
                            ds.Tables[0].TableName = "Details";
                            var statutory = new Lorrerex.eSolution.ePayroll.BO.Statutory { StatutoryCode = { Code = "NPWP" }, Company = company };
                            // The service fills statutory.TransValue through the ref parameter,
                            // and that value becomes the NPWP report value.
                            _statutoryBAL.LoadTransValuebyCompanyandStatutoryCode(ref statutory, access);
                            fr.SetValue("Company", _companyBAL.LoadNamebyCode(company, access));
                            fr.SetValue("NPWP", statutory.TransValue);
                            // Year1 and Year2 are the third and fourth characters of the period
                            // year, so a year string of 1234 gives 3 and 4. A year shorter than
                            // four characters makes Substring throw, and the catch shows the
                            // error.
                            fr.SetValue("Year1", period.Year.Substring(2, 1));
                            fr.SetValue("Year2", period.Year.Substring(3, 1));
                            fr.AddTable(ds);
                        }
                        // Run executes even when no data set came back, in which case only the
                        // template's static content is returned.
                        fr.Run(xlsFile);
                        return xlsFile;
                    }
                }

                // Reached only when the mapped template path is null or empty.
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // An out-of-memory error is detected by its message text; a collection is forced
                // and a shorter range is suggested. Other errors show their own message, and both
                // paths return null.
                if (ex.Message.IndexOf("OutOfMemoryException", StringComparison.Ordinal) >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        protected void btnExportExcel_onclick(Object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnExportPDF_onclick(Object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Re-reads the company code: ALL only opens the dialog, while any other code opens it in
        /// opener mode and re-shows the selection area.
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
