/*
 * Serves a web page that fills an Excel template with wage data for the session's query and period
 * and sends the result as an .xls or PDF download. Page_Load reads the EPayrollToken from session
 * to show the chosen company and query code, and when the company code is ALL it only opens the
 * data-selection dialog. Each export button calls ExportReport, which gets a filled workbook from
 * CreateReport and writes it to the response. CreateReport builds the query and period from the
 * EPayrollToken and LoginToken in session, loads the wage rows, splits their totals into two
 * groups by a flag column and runs the template with those values.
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
    public class Daftar_Bukti_Pemotongan_Penghasilan_Pasal_21_26 : EPayrollBasePage
    {
        /// <summary>
        /// Company code from the session token, trimmed; it stays empty when the token is missing,
        /// and the label then shows NONE.
        /// </summary>
        private string _company = "";
        private EmployeeService.EmployeeBALClient _employeeBAL;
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

                // The comparison ignores case through ToUpper, so "all" and "All" also match; the
                // return leaves both labels as they are and skips PageLoad.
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


            // PageLoad runs only on the first request, not on the postbacks made by the buttons.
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
        /// Gets the filled workbook from CreateReport and writes it to the response in the chosen
        /// format; a null workbook means CreateReport has already shown a message, so nothing is
        /// sent and the page renders as usual.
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
                            // ExportSheet exports only the active sheet, so making sheet 1 active
                            // puts only the first sheet of the template in the PDF.
                            xlsFile.ActiveSheet = 1;

                            pdfExport.Workbook = xlsFile;
                            // PrintToFit scales the sheet to the template's horizontal page count,
                            // and 0 vertical pages lets the height run over as many pages as
                            // needed.
                            pdfExport.Workbook.PrintToFit = true;
                            pdfExport.Workbook.PrintNumberOfVerticalPages = 0;

                            pdfExport.BeginExport(stream);
                            pdfExport.ExportSheet();
                            pdfExport.EndExport();

                            stream.Position = 0;
                            // Clearing the buffer drops any page output written so far, so the
                            // body holds only the file bytes.
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("Daftar_Bukti_Pemotongan_Penghasilan_Pasal_21_26.pdf")));
                            // The length is the full stream length, which matches the bytes from
                            // ToArray because ToArray copies the whole stream whatever its
                            // position.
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
                        Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("Daftar_Bukti_Pemotongan_Penghasilan_Pasal_21_26.xls")));
                        Response.AddHeader("Content-Length", stream.Length.ToString(CultureInfo.InvariantCulture));
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.End();
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the template filled with wage data, or null after showing a message when the
        /// template path is empty or any step throws; ExportReport depends on that null to send
        /// nothing.
        /// </summary>
        public ExcelFile CreateReport()
        {

            try
            {
                XlsFile xfile = new XlsFile(true);
                string FlexPath = Server.MapPath("~/epayroll/upload/reportflex/indonesia/Daftar_Bukti_Pemotongan_Penghasilan_Pasal_21_26.xls");
                _employeeBAL = new EmployeeService.EmployeeBALClient();


                BO.AccessToken accessToken = GetAccessToken();
                BO.Query query = new BO.Query();
                Adapters.EMSGlobal emsglobal = new Adapters.EMSGlobal();
                query.UQuery = emsglobal.EmsGlobalQuery();
                // The query filters and the wage-hiding flag come from the EPayrollToken, and the
                // period from the LoginToken, so both tokens must be in session before an export.
                query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

                BO.Period period = new BO.Period
                {
                    Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period
                };

                if (!string.IsNullOrEmpty(FlexPath))
                {
                    xfile.Open(FlexPath);
                    using (FlexCelReport Fr = new FlexCelReport())
                    {

                        DataSet ds = _employeeBAL.LoadWagesbyQueryandPeriod(query, period, accessToken);
                        // When no DataSet or no table comes back, no values are set and no table
                        // is added, but the template is still run and returned.
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            // The first table is renamed Details so that the template's Details
                            // range binds to it.
                            ds.Tables[0].TableName = "Details";
                            decimal MorePKTPB = 0;
                            decimal GrossPKTPB = 0;
                            decimal MorePKTPBTB = 0;
                            decimal GrossPKTPBTB = 0;
                            int cPKTPBTB = 0;

                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                // The flag is compared as text, so only "1" goes to the More
                                // totals; every other value, 0 included, goes to the Less totals
                                // and is counted. For example, rows flagged 1, 0, 0 with Income
                                // 100, 50 and 30 give MoreIncome 100, LessIncome 80 and count 2.
                                if (dr["isMorePKTP"].ToString() == "1")
                                {
                                    // Income and GrossWage are parsed from their string form with
                                    // the current culture.
                                    MorePKTPB += Convert.ToDecimal(dr["Income"].ToString());
                                    GrossPKTPB += Convert.ToDecimal(dr["GrossWage"].ToString());
                                }
                                else
                                {
                                    MorePKTPBTB += Convert.ToDecimal(dr["Income"].ToString());
                                    GrossPKTPBTB += Convert.ToDecimal(dr["GrossWage"].ToString());
                                    cPKTPBTB = cPKTPBTB + 1;

                                }
                            }

                            Fr.SetValue("count", cPKTPBTB);
                            Fr.SetValue("MoreIncome", MorePKTPB);
                            Fr.SetValue("LessIncome", MorePKTPBTB);
                            Fr.SetValue("MoreGrossWage", GrossPKTPB);
                            Fr.SetValue("LessGrossWage", GrossPKTPBTB);
                            // Year1 and Year2 are the third and fourth characters of the period's
                            // year, so 2024 gives 2 and 4.
                            Fr.SetValue("Year1", period.Year.Substring(2, 1));
                            Fr.SetValue("Year2", period.Year.Substring(3, 1));
                            Fr.AddTable(ds);
                        }

                        // Run replaces the template's tags with the values and the table set
                        // above, working on the opened file in memory.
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
                // The exception is recognised by the text of its message, not by its type; any
                // other message is shown as it is.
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
