/*
 * Produces a workforce registration report for the selected company and payroll period, and sends
 * it to the browser as an Excel or PDF download. Page_Load reads the company code from the session
 * token and picks which data-selection dialog to show. The export buttons call ExportReport, which
 * asks CreateReport for a filled workbook. CreateReport opens an XLS template, loads employee data
 * and statutory and company values through the service clients, and merges them into the template.
 * A null workbook means an error was already shown to the user, so nothing is written to the
 * response.
 */
using System;
using System.IO;

using System.Globalization;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class Pendaftaran_Tenaga_Kerja : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        public Pendaftaran_Tenaga_Kerja()
        {
        }
        /// <summary>
        /// These service clients and the statutory object are created fresh on every CreateReport
        /// call; they hold nothing between requests.
        /// </summary>
        EmployeeBALClient _employeeBAL;
        CompanyBALClient _companyBAL;
        StatutoryBALClient _statutoryBAL;
        Statutory StatutoryObj;
        private string _company = "";


        /// <summary>
        /// Cast from the session with as, so it is null when no token is stored, rather than
        /// throwing.
        /// </summary>
        Lorrerex.eSolution.ePayroll.EPayrollToken _ePayrollToken;
        public enum ReportType
        {
            GetStarted,
            MultipleSheet,
            PivotTable,
            ColumnGenerate
        }

        /// <summary>
        /// Chooses which branch ExportReport takes; the explicit values are 1 for Excel and 2 for
        /// PDF.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// With company code ALL, the page shows the dialog without arguments and returns early, so
        /// the labels and PageLoad are skipped. With no token at all, both dialog calls are
        /// skipped, and the company label shows NONE because _company stays empty.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.DivReportSelection.Visible = true;
            _ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            if (Session["EPayrollToken"] != null)
            {
                _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();

                if (_company.ToUpper() == "ALL")
                {
                    this.JQueryDialogDataSelection();
                    return;
                }
                else
                {
                    this.JQueryDialogDataSelection("opener");
                }               
            }
            if (_ePayrollToken != null)
                this.lblXQuery.Text = (_ePayrollToken.QueryCode == "") ? "All" : _ePayrollToken.QueryCode;
            this.lblCompanySelect.Text = string.IsNullOrEmpty(_company) ? "NONE" : _company;
            // The report selection area is set up only on the first request, not on postbacks.
            if (!IsPostBack)
            {
                this.PageLoad();
            }
        }
        //Load Page
        protected void PageLoad()
        {
            this.DivReportSelection.Visible = true;
        }
        /// <summary>
        /// The PDF page size is always A4.
        /// </summary>
        private TPaperSize GetTPaperSize()
        {
            return TPaperSize.A4;
        }
        private void ExportReport(ReportFormat reportFormat)
        {

            ExcelFile ef = this.CreateReport();

            // A null workbook means CreateReport has already shown a message, so no download is
            // sent.
            if (ef == null)
                return;

            using (MemoryStream ms = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                        ef.Save(ms);

                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName("PENDAFTARAN TENAGA KERJA.xls")));
                        // Invariant culture keeps the length as plain digits whatever the server
                        // locale is.
                        Response.AddHeader("Content-Length", ms.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        // Ending the response stops the page, so no page markup follows the binary
                        // file.
                        Response.End();
                        break;

                    case ReportFormat.PDF:
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            TPaperSize ts = GetTPaperSize();
                            pdf.PageSize = new TPaperDimensions(ts);
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            // Only sheet 1 is selected; ExportSheet writes just the active sheet
                            // to the PDF.
                            ef.ActiveSheet = 1;
                            pdf.Workbook = ef;

                            ef.PrintToFit = true;
                            // Zero vertical pages leaves the page count down the sheet unbounded
                            // while PrintToFit scales the width.
                            ef.PrintNumberOfVerticalPages = 0;
                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName("PENDAFTARAN TENAGA KERJA.pdf")));
                            Response.AddHeader("Content-Length", ms.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            Response.End();
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Returns the merged workbook, or null after showing a message box if the template path is
        /// empty or any step throws. If the data set is null or has no tables, the template still
        /// runs, but without the Details table and header values.
        /// </summary>
        public ExcelFile CreateReport()
        {
            ExcelFile ef;
            try
            {

                ef = new XlsFile(true);

                string _Template = Server.MapPath("~/epayroll/upload/reportflex/indonesia/Rekap_TK_Masuk.xls");
                _employeeBAL = new EmployeeBALClient();
                _companyBAL = new CompanyBALClient();
                _statutoryBAL = new StatutoryBALClient();
                StatutoryObj = new Statutory();  


                BO.AccessToken _accessToken = this.GetAccessToken();

                Query q = new Query();
                Adapters.EMSGlobal global = new Adapters.EMSGlobal();
                q.UQuery = global.EmsGlobalQuery();
                // The query filter and the wage-hiding flag come from the session token, so the
                // rows follow the user's current data selection.
                q.XQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
                q.WageQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

                Period p = new Period() { Value = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period };
                Company c = new Company() { Code = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.TrimEnd() };
                StatutoryObj.Company.Code = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                // The value stored for statutory code NPWP for this company is what later fills
                // com_jst_number.
                StatutoryObj.StatutoryCode.Code = "NPWP";


                if (!string.IsNullOrEmpty(_Template))
                {
                    ef.Open(_Template);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = _employeeBAL.LoadManPowerbyQueryandPeriod(q, p, _accessToken);

                        if (ds != null)
                        {
                            if (ds.Tables.Count > 0)
                            {
                                // FlexCel binds data by table name, so the first table must be
                                // named as the template expects.
                                ds.Tables[0].TableName = "Details";
                                // Passed by ref so the call can fill TransValue on the shared
                                // statutory object.
                                _statutoryBAL.LoadTransValuebyCompanyandStatutoryCode(ref StatutoryObj, _accessToken);
                                fr.SetValue("com_jst_number", StatutoryObj.TransValue);
                                fr.SetValue("Company", _companyBAL.LoadNamebyCode(c, _accessToken));
                                fr.SetValue("Period", p.Value);
                                fr.AddTable(ds);
                            }
                        }

                        // Runs even when no data was added, so the template's fixed content is
                        // still produced.
                        fr.Run(ef);
                        return ef;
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
                // The out-of-memory case is detected by text in the exception message, not by
                // exception type.
                if (ex.Message.IndexOf("OutOfMemoryException", StringComparison.Ordinal) >= 0)
                {
                    System.GC.Collect();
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

        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.Excel);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Re-reads the company code and repeats Page_Load's dialog choice; for a specific company
        /// it also reloads the report selection area.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            _company = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();

            if (_company.ToUpper() == "ALL")
            {
                this.JQueryDialogDataSelection();
            }
            else
            {
                this.JQueryDialogDataSelection("opener");
                this.PageLoad(); //Load back report
            }
        }
    }
}
