/*
 * Builds a per-department contribution detail workbook from a spreadsheet template and sends it to
 * the browser as an Excel or PDF download. On first load the department drop-down is filled from
 * active DEP codes, and Page_Load also opens the data selection dialog and sets the company and
 * query labels. The export buttons call ExportReport, which gets a filled workbook from
 * CreateReport. CreateReport loads wage and back-pay rows for the chosen department and logged-in
 * period, adds the company name and the NPWP value, and merges them into the template.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.IO;
using System.Web.UI;
using System.Globalization;
using FlexCel.Render;
using FlexCel.Pdf;

using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.StatutoryService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class Rincian_Iuran_Tenaga_Kerja : EPayrollBasePage
    {
        #region Point of interest
        /// <summary>
        /// ExportReport's switch handles exactly these two values; any other value leaves the
        /// response untouched.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        public enum ReportType
        {
            GetStarted,
            MultipleSheet,
            PivotTable,
            ColumnGenerate,
        }
        #endregion

        #region Local Variable Declaration
        /// <summary>
        /// These clients are created anew in CreateReport on each export; LoadDepartment uses its
        /// own local code client.
        /// </summary>
        private EmployeeBALClient _employeeBAL;
        private CompanyBALClient _companyBAL;
        private StatutoryBALClient _statutoryBAL;
        private EPayrollToken _ePayrollToken;
        private string _company = "";
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            this.DivReportSelection.Visible = true;

            this._ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            if (Session["EPayrollToken"] != null)
            {
                this._company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
                // ToUpper makes the ALL check case-insensitive, and returning here skips the
                // labels and PageLoad, so the department list is not filled on that request.
                if (this._company.ToUpper() == "ALL")
                {
                    this.JQueryDialogDataSelection();
                    return;
                }
                else
                {
                    this.JQueryDialogDataSelection("opener");
                }
            }
            if (this._ePayrollToken != null) this.lblXQuery.Text = this._ePayrollToken.QueryCode == string.Empty ? "All" : this._ePayrollToken.QueryCode;
            this.lblCompanySelect.Text = (string.IsNullOrEmpty(this._company)) ? ("NONE") : (this._company);
            // Departments are bound only on the first GET, so a postback does not rebind the list
            // and reset the user's selection.
            if (!IsPostBack)
            {
                this.PageLoad();
            }
        }
        protected void PageLoad()
        {
            this.LoadDepartment();
            this.DivReportSelection.Visible = true;
        }
        #region This is GetTPaperSize
        /// <summary>
        /// PDF exports use A4 whatever page size the template sets.
        /// </summary>
        private TPaperSize GetTPaperSize()
        {
            return TPaperSize.A4;
        }
        #endregion


        #region Export Function
        /// <summary>
        /// A null result from CreateReport means an error prompt has already been shown, so no
        /// download is written.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = this.CreateReport();
            if (xls == null) return;

            using (MemoryStream stream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            var papersize = this.GetTPaperSize();
                            pdf.PageSize = new TPaperDimensions(papersize);
                            pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                            // Only the first sheet is exported; with PrintToFit on, zero vertical
                            // pages puts no limit on pages down, so the scaling is bounded only
                            // across.
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.Workbook.PrintToFit = true;
                            pdf.Workbook.PrintNumberOfVerticalPages = 0;
                            pdf.BeginExport(stream);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            stream.Position = 0;
                            // Clearing drops buffered page markup so the body holds only the file,
                            // and Response.End stops the page from rendering further output into
                            // it.
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("Rincian Iuran Tenaga Kerja.pdf")));
                            Response.AddHeader("Content-Length", stream.Length.ToString(CultureInfo.InvariantCulture));
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());
                            Response.End();
                        }
                        break;

                    case ReportFormat.Excel:
                        xls.Save(stream);
                        stream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("Rincian Iuran Tenaga Kerja.xls")));
                        Response.AddHeader("Content-Length", stream.Length.ToString(CultureInfo.InvariantCulture));
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.End();
                        break;
                }
            }
        }
        #endregion

        #region CreateReport
        public ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string filePath = Server.MapPath("~/epayroll/upload/reportflex/indonesia/Rincian_Iuran_Tenaga_Kerja.xls");
                this._employeeBAL = new EmployeeBALClient();
                this._companyBAL = new CompanyBALClient();
                this._statutoryBAL = new StatutoryBALClient();
                AccessToken at = this.GetAccessToken();
                Query query = new Query();
                Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal ems = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                query.UQuery = ems.EmsGlobalQuery();
                query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                // Only the raw period value is set here; no start or end date is derived, unlike
                // the recap page.
                Period p = new Period()
                {
                    Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period
                };
                // Only trailing spaces are trimmed here, while Page_Load trims both ends.
                Company c = new Company()
                {
                    Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.TrimEnd()
                };
                // Takes the drop-down's current selection, which is an empty string if the list
                // was never bound.
                Department d = new Department()
                {
                    Code = this.ddlDeparment.SelectedValue
                };
                if (!string.IsNullOrEmpty(filePath))
                {
                    // The template is reopened on every call, so each export starts from an
                    // unfilled copy.
                    xls.Open(filePath);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = this._employeeBAL.LoadWagesandBackPaybyDepartmentandQueryandPeriod(d,query, p, at);
                        // Header values and the Details rows are added only when the service
                        // returns at least one table; otherwise the template is run with none of
                        // them set.
                        if (ds != null && ds.Tables.Count > 0)
                        {
                              // The nested initializer sets Code on the StatutoryCode object that
                              // the Statutory already holds rather than creating a new one, so it
                              // relies on that object existing after construction.
                              Statutory s = new Statutory()
                            {
                                StatutoryCode = { Code = "NPWP" },
                                Company = c
                            };
                              // Passed by ref so that the service can fill TransValue, which is
                              // then written to the NPP tag.
                              this._statutoryBAL.LoadTransValuebyCompanyandStatutoryCode(ref s, at);
                            // FlexCelReport exposes each added table under its TableName, so the
                            // first table is renamed to match the template's Details range; any
                            // further tables keep their own names.
                            ds.Tables[0].TableName = "Details";
                            fr.SetValue("NPP",s.TransValue);
                            fr.SetValue("Department", d.Code);
                            fr.SetValue("Company", this._companyBAL.LoadNamebyCode(c, at));
                            fr.SetValue("Period", p.Value);
                            fr.AddTable(ds);
                           
                        }
                        fr.Run(xls);
                        return xls;
                    }
                }
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the message text; then a collection is
                // forced and a shorter-range prompt is shown, while other exceptions show their
                // own message. Both paths return null, so nothing is downloaded.
                if (ex.Message.IndexOf("OutOfMemoryException", StringComparison.Ordinal) >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Fills the department list from active codes in the DEP category, sorted ascending on the
        /// second column. Binding a DataTable reads its DefaultView, which is why the sort is set
        /// there; with no rows the list is left unbound.
        /// </summary>
        private void LoadDepartment()
        {
            Code code = new Code()
            {
                Category = new Category() { Code = "DEP" },
                IsActive = 1
            };
            CodeBALClient codeBAL = new CodeBALClient();
            AccessToken at = this.GetAccessToken();
            DataTable dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, at).Tables[0];
            if (dt.Rows.Count > 0)
            {
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                this.ddlDeparment.DataSource = dt;
                this.ddlDeparment.DataBind();
            }
        }
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.Excel);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Rereads the company code from the session and opens the matching selection dialog; only
        /// for a single company does it rerun PageLoad and so rebind the departments.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            this._company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
            if (this._company.ToUpper() == "ALL")
            {
                this.JQueryDialogDataSelection();
            }
            else
            {
                this.JQueryDialogDataSelection("opener");
                this.PageLoad();
            }
        }
    }
}
