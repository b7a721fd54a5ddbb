/*
 * Builds a monthly contribution recap workbook from a spreadsheet template and sends it to the
 * browser as an Excel or PDF download. Page_Load reads the company code from the session token,
 * opens the data selection dialog and fills the company and query labels. The two export buttons
 * call ExportReport, which asks CreateReport for a filled workbook and writes it to the response.
 * CreateReport gets head counts, wages and company details for the logged-in period through the
 * employee and company service clients. It merges them into the template by named values, and
 * returns null after showing a prompt when anything fails.
 */
using System;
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
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.Report;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class Rekapitulasi_Rincian_Pembayaran_Iuran : EPayrollBasePage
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
        /// Both service clients are created anew inside CreateReport on each export, so they carry
        /// nothing between requests.
        /// </summary>
        private EmployeeBALClient _employeeBAL;
        private CompanyBALClient _companyBAL;
        private EPayrollToken _ePayrollToken;
        /// <summary>
        /// Trimmed company code from the session token; while it is empty, the company label shows
        /// NONE.
        /// </summary>
        private string _company = "";
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            this.DivReportSelection.Visible = true;

            this._ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            if (Session["EPayrollToken"] != null)
            {
                this._company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
                // ToUpper makes the ALL check case-insensitive, and this branch returns early, so
                // the labels and the first-load setup below are skipped whenever every company is
                // selected.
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
            // An empty query code is shown as All; with no session token this label keeps its
            // markup text.
            if (this._ePayrollToken != null) this.lblXQuery.Text = this._ePayrollToken.QueryCode == string.Empty ? "All" : this._ePayrollToken.QueryCode;
            this.lblCompanySelect.Text = (string.IsNullOrEmpty(this._company)) ? ("NONE") : (this._company);
            // First-load setup runs only on the initial GET, not on the button postbacks.
            if (!IsPostBack)
            {
                this.PageLoad();
            }
        }
        protected void PageLoad()
        {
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
                            // Clearing drops any page markup already buffered so the body holds
                            // only the file bytes, and Response.End then stops the rest of the
                            // page from rendering into it.
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("Rekapitulasi Rincian Pembayaran Iuran.pdf")));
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
                        Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("Rekapitulasi Rincian Pembayaran Iuran.xls")));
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
        /// <summary>
        /// Returns the filled workbook, or null on every failure path, each of which shows a prompt
        /// first.
        /// </summary>
        public ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string filePath = Server.MapPath("~/epayroll/upload/reportflex/indonesia/Rekapitulasi_Rincian.xls");

                this._employeeBAL = new EmployeeBALClient();
                this._companyBAL = new CompanyBALClient();
                AccessToken at = this.GetAccessToken();
                Query query = new Query();
                Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal ems = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                // The filter sent to the head count service combines the global query, the
                // session's extra query and its wage-hiding flag.
                query.UQuery = ems.EmsGlobalQuery();
                query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                Period p = new Period()
                {
                  Value  = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period
                };
                // The new, leaving and raised head counts read the month's first and last days.
                p.StartDate = DateTime.ParseExact(p.Value + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                // For a period of 202403 the start is 1 March 2024, and adding a month then
                // subtracting a day gives 31 March 2024, so month length and leap years need no
                // special case. A period not in yyyyMM form makes ParseExact throw, and the catch
                // block shows that message.
                p.EndDate = p.StartDate.AddMonths(1).AddDays(-1);
                // Only trailing spaces are trimmed here, while Page_Load trims both ends.
                Company c = new Company()
                {
                    Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.TrimEnd()
                };
                if (!string.IsNullOrEmpty(filePath))
                {
                    // The template is reopened on every call, so each export starts from an
                    // unfilled copy.
                    xls.Open(filePath);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        // One service call returns every figure for the sheet. Each SetValue name
                        // must match a tag in the template, and the groups cover current staff,
                        // new joiners, leavers, wage increases and the JKK amount.
                        HeadCount hc = this._employeeBAL.LoadHeadCountbyQueryandPeriod(query, p, c, at);
                        fr.SetValue("Company", this._companyBAL.LoadNamebyCode(c, at));
                        fr.SetValue("RegistrationNo", this._companyBAL.LoadRegistrationNumberbyCode(c, at));
                        fr.SetValue("Period", p.Value);
                        fr.SetValue("HeadCount", hc.Worker);
                        fr.SetValue("HeadCountWithFamily", hc.WorkerwithFamily);
                        fr.SetValue("HeadCountFamily", hc.Family);
                        fr.SetValue("WithFamilyWages", hc.WageswithFamily);
                        fr.SetValue("SingleWages", hc.WageswithoutFamily);

                        fr.SetValue("NewCount", hc.NewWorker);
                        fr.SetValue("NewCountWithFamily", hc.NewWorkerwithFamily);
                        fr.SetValue("NewCountFamily", hc.NewFamily);
                        fr.SetValue("NewWithFamilyWages", hc.NewWageswithFamily);
                        fr.SetValue("NewSingleWages", hc.NewWageswithoutFamily);

                        fr.SetValue("ResignCount", hc.ResignWorker);
                        fr.SetValue("ResignCountWithFamily", hc.ResignWorkerwithFamily);
                        fr.SetValue("ResignCountFamily", hc.ResignFamily);
                        fr.SetValue("ResignWithFamilyWages", hc.ResignWageswithFamily);
                        fr.SetValue("ResignSingleWages", hc.ResignWageswithoutFamily);

                        fr.SetValue("IncrementCount", hc.NewIncrementWorker);
                        fr.SetValue("IncrementCountWithFamily", hc.NewIncrementWorkerwithFamily);
                        fr.SetValue("IncrementCountFamily", hc.NewIncrementFamily);
                        fr.SetValue("IncrementWithFamilyWages", hc.NewIncrementWageswithFamily);
                        fr.SetValue("IncrementSingleWages", hc.NewIncrementWageswithoutFamily);

                        fr.SetValue("JKK", hc.JKK);

                        // Run expands the template tags into xls itself, which is why that same
                        // object is returned.
                        fr.Run(xls);
                        return xls;
                    }
                }
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the message text; in that case a
                // collection is forced and a shorter-range prompt is shown. Any other exception
                // shows its own message, and both paths return null, so ExportReport sends
                // nothing.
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
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.Excel);
        }

          protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.PDF);
        }

          /// <summary>
          /// Rereads the company code from the session and opens the matching selection dialog;
          /// only for a single company does it rerun PageLoad.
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
