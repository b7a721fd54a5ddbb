/*
 * Generates the SPT Masa PPh Pasal 21/26 report by filling an Excel template with FlexCel and
 * streaming it to the browser as an Excel or PDF download. Page_Load and the load-data handler
 * read the company code from the session token and open the data-selection dialog, with a bare
 * call when the code is ALL and an "opener" argument otherwise. The two export buttons call
 * ExportReport, which asks CreateReport for a filled workbook. CreateReport reads the
 * EPayrollToken and LoginToken from session, queries employee groups, NPWP, company name and
 * address through the service clients, and binds them as named template values.
 */
#region ".....Using.....

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Collections.Generic;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.ReportService;


using FlexCel.Render;
using FlexCel.Core;
using FlexCel.Pdf;

using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using AjaxControlToolkit;

#endregion ".....Using....."

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Purpose: Code Behind for the SPT Masa PPh Pasal 21/26 report page.
    /// </summary>
    public class SPT_Masa_Pajak_Penghasilan_Pasal_21_26 : Core.EPayrollBasePage
    {
        #region "Global Variables"

        /// <summary>
        /// Service clients are created fresh inside CreateReport, so they are only usable after
        /// that method has run in the current request.
        /// </summary>
        private EmployeeBALClient _employeeBAL;
        private EPayrollToken _ePayrollToken;
        CompanyBALClient _companyBAL;
        StatutoryBALClient _statutoryBAL;
        /// <summary>
        /// Trimmed company code from the session token, set in Page_Load and the load-data handler;
        /// shown as NONE on the page when empty.
        /// </summary>
        string _company = "";

        #endregion "Global Variables"

        #region "Controls"

        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlInputHidden TokenValue;
        protected HtmlGenericControl DivReportSelection;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel2;
        protected Label lblCompanySelect;
        protected Label lblXQuery;
        protected Button btnGeneratePDF;
        protected Button btnGenerateExcel;
        protected Label lblFooterMsg;
        protected ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label2;
        protected Button btnEmploeeLoadData;

        #endregion "Controls"

        #region ".....Protected Event.....

        /// <summary>
        /// Runs on every request, postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            DivReportSelection.Visible = true;
            _ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            // With no token in session the dialog is not opened, and the page still renders with
            // company NONE.
            if (Session["EPayrollToken"] != null)
            {
                _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
                // When the company is ALL the method returns here, so the query and company labels
                // and the first-load PageLoad call are skipped for that request.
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
            // An empty QueryCode is displayed as "All".
            if (_ePayrollToken != null) lblXQuery.Text = _ePayrollToken.QueryCode == string.Empty ? "All" : _ePayrollToken.QueryCode;

            lblCompanySelect.Text = string.IsNullOrEmpty(_company) ? "NONE" : _company;
            if (!IsPostBack)
            {
                PageLoad();
            }
        }

        #endregion

        #region ".....Local Procedure and Function.....

        protected void PageLoad()
        {
            DivReportSelection.Visible = true;
        }

        /// <summary>
        /// Paper size used for the PDF export
        /// </summary>
        private TPaperSize GetTPaperSize()
        {
            return TPaperSize.A4;
        }

        /// <summary>
        /// Exports the report in a specified format
        /// </summary>
        /// <param name="reportFormat">The <see cref="ReportFormat"/> in which to export the report</param>
        private void ExportReport(ReportFormat reportFormat)
        {
            // CreateReport returns null after it has already shown an error or prompt to the user,
            // so nothing is written to the response in that case.
            ExcelFile xls = CreateReport();

            if (xls == null)
                return;

            using (MemoryStream ms = new MemoryStream())
            {
                // Any value other than PDF falls through to the Excel branch.
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            TPaperSize paperSize = this.GetTPaperSize();
                            pdf.PageSize = new TPaperDimensions(paperSize);

                            // ReplaceAllFonts has FlexCel substitute the workbook's fonts during
                            // rendering, so the PDF does not depend on the fonts installed on the
                            // server.
                            pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                            //여기서 Active 되있는 Sheet 를 출력
                            xls.ActiveSheet = 1;

                            //엑셀에 Print Range등 모든 정보를 출력하기 위해서 Set
                            pdf.Workbook = xls;

                            //xlsx(Excel2007) 관련 Printing 누락 방지 Set
                            pdf.Workbook.PrintToFit = true;                  // xlsx(Excel2007)
                            // With PrintToFit on and the vertical page count at 0, the sheet is
                            // fitted to one page wide and as many pages tall as the content needs.
                            pdf.Workbook.PrintNumberOfVerticalPages = 0;    // xlsx(Excel2007)

                            // BeginExport, ExportSheet and EndExport must run in this order;
                            // EndExport finishes writing the PDF into the memory stream before its
                            // length is read.
                            pdf.BeginExport(ms);

                            pdf.ExportSheet();

                            pdf.EndExport();
                            ms.Position = 0;

                            Response.Clear();
                            // The hidden TokenValue field's value is echoed back in a cookie named
                            // fileDownloadToken with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                            Response.AddHeader("Content-Disposition",
                                string.Format("attachment; filename = \"{0}\"", Path.GetFileName("SPT_Masa_Pajak_Penghasilan_Pasal_21_26.pdf")));
                            Response.AddHeader("Content-Length", ms.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            // Response.End stops the request here, so the break below is not
                            // reached on a normal export.
                            Response.End();
                        }
                        break;

                    case ReportFormat.Excel:
                    default:
                        // The workbook is saved in its default format into the stream, and the
                        // download is named with an .xls extension.
                        xls.Save(ms);
                        ms.Position = 0;

                        Response.Clear();
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                        Response.AddHeader("Content-Disposition",
                            string.Format("attachment; filename = \"{0}\"", Path.GetFileName("SPT_Masa_Pajak_Penghasilan_Pasal_21_26.xls")));
                        Response.AddHeader("Content-Length", ms.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.End();
                        break;
                }
            }                        
        }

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

        #region ".....CreateReport.....

        /// <summary>
        /// 레포트 뷰 생성
        /// </summary>
        public ExcelFile CreateReport()
        {
            // Any exception in building the report is turned into an on-page error message and a
            // null result instead of propagating to ExportReport.
            try
            {
                XlsFile xlsFile = new XlsFile(true);
                // The template is a fixed workbook under the upload folder; its named report tags
                // must match the keys passed to SetValue below.
                String url = Server.MapPath("~/epayroll/upload/reportflex/indonesia/Form 1721_2.xls");
                _employeeBAL = new EmployeeBALClient();
                _companyBAL = new CompanyBALClient();
                _statutoryBAL = new StatutoryBALClient();

                AccessToken objSecurityToken = GetAccessToken();
                Query objQuery = new Query();
                Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal part1 = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                objQuery.UQuery = part1.EmsGlobalQuery();
                // Query filter, wage-hiding flag and company code come from the EPayrollToken, and
                // the period from the LoginToken; a missing session token makes these casts fail,
                // which the catch reports as an error.
                objQuery.XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

                objQuery.WageQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                
                Period objPeriod = new Period { Value = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period };
                Company objCompany = new Company { Code = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.TrimEnd() };

                if (!string.IsNullOrEmpty(url))
                {
                    xlsFile.Open(url);

                    using (FlexCelReport report = new FlexCelReport())
                    {
                        List<EmployeeGroup> EmployeeGroups = _employeeBAL.LoadGrossWageandIncobyandQueryandPeriod(objQuery, objPeriod, objSecurityToken);

                        // With no employee groups none of the values below are set, yet the
                        // template is still run and returned.
                        if (EmployeeGroups.Count > 0)
                        {
                            foreach (var employeeTracking in EmployeeGroups)
                            {
                                // Keys are built by prefixing the tenure code, so a group whose
                                // code is "A" fills "ACount", "AGrossWage" and "AInco"; groups
                                // with the same code overwrite each other, and the last one wins.
                                report.SetValue(employeeTracking.TenureService.CODE + "Count", employeeTracking.Count);
                                report.SetValue(employeeTracking.TenureService.CODE + "GrossWage", employeeTracking.GrossWage);
                                report.SetValue(employeeTracking.TenureService.CODE + "Inco", employeeTracking.Income);
                            }

                            //***** LOAD NPWP
                            Statutory stat = new Statutory { StatutoryCode = { Code = "NPWP" }, Company = objCompany };
                            _statutoryBAL.LoadTransValuebyCompanyandStatutoryCode(ref stat, objSecurityToken);

                            // A stored NPWP shorter than 19 characters leaves all three NPWP
                            // fields blank.
                            if (stat.TransValue.Length < 19)
                            {
                                report.SetValue("NPWP1", "");
                                report.SetValue("NPWP2", "");
                                report.SetValue("NPWP3", "");
                            }
                            else
                            {
                                // The trimmed value is split into three fields: characters 0 to
                                // 11, characters 13 to 15 (skipping the separator at index 12),
                                // and the last three characters. For a 20-character value these
                                // are indexes 0 to 11, 13 to 15 and 17 to 19.
                                report.SetValue("NPWP1", stat.TransValue.ToString().Trim().Substring(0, 12));
                                report.SetValue("NPWP2", stat.TransValue.ToString().Trim().Substring(13, 3));
                                report.SetValue("NPWP3", stat.TransValue.ToString().Trim().Substring(stat.TransValue.ToString().Trim().Length - 3, 3));
                            }

                            String CompanyName = _companyBAL.LoadNamebyCode(objCompany, objSecurityToken);

                            report.SetValue("Company", CompanyName);

                            // This call fills the address, phone and email on objCompany through
                            // the ref parameter, and the values are read back from it below.
                            _companyBAL.LoadAddress1AndAddress2AndEmailandPhoneNumber(ref objCompany, objSecurityToken);
                            
                            report.SetValue("Address1", objCompany.Address.Address1);
                            report.SetValue("Address2", objCompany.Address.Address2);
                            report.SetValue("PhoneNumber", objCompany.Address.PhoneNumber);
                            report.SetValue("Email", objCompany.Address.Email);
                            report.SetValue("Year",  objPeriod.Year);
                            report.SetValue("Month", objPeriod.Month);
                        }

                        // Run replaces the template tags with the values set above and writes the
                        // result into xlsFile in place.
                        report.Run(xlsFile);

                        return xlsFile;
                    }
                }
               
                //To prevent exception handling, prompt the path is wrong
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are recognised by the exception text; the user gets a
                // request to narrow the date range and no file.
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

        #endregion CreateReport ".....

        #endregion "Local Procedure and function"

        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        #region "EPayroll V1"
        /// <summary>
        /// Repeats the Page_Load dialog choice when the load-data button is clicked, and for a
        /// single company also resets the report section to visible.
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
