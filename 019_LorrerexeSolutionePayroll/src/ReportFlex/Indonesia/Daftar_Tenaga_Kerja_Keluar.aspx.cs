/*
 * Serves a web page that fills a template with the employees who left, filtered by a chosen
 * department and the session's query and period, and sends it as an .xls or PDF download. On the
 * first request PageLoad fills the department list from the active DEP codes, unless the company
 * code is ALL, in which case Page_Load only opens the data-selection dialog and returns. Each
 * export button calls ExportReport, which gets the workbook from CreateReport and writes it to the
 * response. CreateReport reads the selected department and the session tokens, loads the exit
 * rows, looks up the company name and stamps the current date and time into the template.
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
    public class Daftar_Tenaga_Kerja_Keluar : EPayrollBasePage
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
        protected DropDownList ddlDeparment;
        protected Label lblCompanySelect;
        protected Label lblXQuery;
        protected Button btnGeneratePDF;
        protected Button btnGenerateExcel;
        protected Label lblFooterMsg;
        protected Button btnEmploeeLoadData;

        /// <summary>
        /// Runs on every request, postbacks included, before the button handlers of the same
        /// request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            DivReportSelection.Visible = true;

            _ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            if (Session["EPayrollToken"] != null)
            {
                _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();

                // When the company is ALL the return also skips PageLoad, so the department list
                // is not filled on that request.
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


            // The department list is bound only on the first request, so a button postback reads
            // the selection made on the page rather than rebinding it.
            if (!IsPostBack)
            {
                PageLoad();
            }
        }
        /// <summary>
        /// Binds the department list and shows the selection area; calling it again rebinds the
        /// list and replaces its items.
        /// </summary>
        protected void PageLoad()
        {
            LoadDepartment();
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
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("DAFTAR TENAGA KERJA KELUAR.pdf")));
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
                        Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("DAFTAR TENAGA KERJA KELUAR.xls")));
                        Response.AddHeader("Content-Length", stream.Length.ToString(CultureInfo.InvariantCulture));
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.End();
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the filled template, or null after showing a message when the path is empty or
        /// any step, the company-name lookup included, throws.
        /// </summary>
        public ExcelFile CreateReport()
        {

            try
            {
                XlsFile xfile = new XlsFile(true);
                string FlexPath = Server.MapPath("~/epayroll/upload/reportflex/indonesia/Keluar.xls");
                _employeeBAL = new EmployeeService.EmployeeBALClient();
                _companyBAL = new CompanyService.CompanyBALClient();

                BO.AccessToken accessToken = GetAccessToken();
                BO.Query query = new BO.Query();
                Adapters.EMSGlobal emsglobal = new Adapters.EMSGlobal();
                query.UQuery = emsglobal.EmsGlobalQuery();
                query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                // The query filters and the wage-hiding flag come from the EPayrollToken, and the
                // period from the LoginToken.
                query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

                BO.Period period = new BO.Period
                {
                    Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period
                };
                BO.Company com = new BO.Company
                {
                    Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.TrimEnd()
                };
                BO.Department dep = new BO.Department
                {
                    Code = ddlDeparment.SelectedValue
                };

                if (!string.IsNullOrEmpty(FlexPath))
                {
                    xfile.Open(FlexPath);
                    using (FlexCelReport Fr = new FlexCelReport())
                    {
                        DataSet ds = _employeeBAL.LoadManPowerExitbyDepartmentandQueryandPeriod(dep, query, period, accessToken);
                        // When no DataSet or no table comes back, no values are set, but the
                        // template is still run and returned.
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            ds.Tables[0].TableName = "Details";
                            Fr.SetValue("Department", dep.Code);
                            Fr.SetValue("Company", _companyBAL.LoadNamebyCode(com, accessToken));
                            Fr.SetValue("Period", period.Value);
                            // The date parts are not zero-padded, so 5 March gives Days 5 and
                            // Months 3; the time uses the server's current culture.
                            Fr.SetValue("Days", DateTime.Now.Day.ToString());
                            Fr.SetValue("Months", DateTime.Now.Month.ToString());
                            Fr.SetValue("Years", DateTime.Now.Year.ToString());
                            Fr.SetValue("Time", DateTime.Now.ToLongTimeString());





                            // The first table was renamed Details above so that the template's
                            // Details range binds to it.
                            Fr.AddTable(ds);
                        }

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
        /// <summary>
        /// Loads the active codes of category DEP into the department list, sorted by the second
        /// column in ascending order.
        /// </summary>
        private void LoadDepartment()
        {
            BO.Code codeBO = new BO.Code
            {
                Category = new BO.Category
                {
                    Code = "DEP"
                },
                IsActive = 1

            };
            CodeService.CodeBALClient codeBAL = new CodeService.CodeBALClient();
            BO.AccessToken accessToken = GetAccessToken();
            // The first table of the result is used, so the call must return at least one table.
            DataTable dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(codeBO, accessToken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // The sort is set on DefaultView, which is what a DataTable binds through, so the
                // list items appear in that order.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddlDeparment.DataSource = dt;
                ddlDeparment.DataBind();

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
        /// than ALL it also calls PageLoad, which reloads the department list and so resets the
        /// selection.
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
