/*
 * Lets the user pick a period, cycle, order and several multi-select filters, then exports the
 * recurrent transaction report as an Excel download. Page_Load refreshes the access token and
 * query strings on every request, and on first load it fills every dropdown from the code,
 * company, period and report services. On the Excel click, GetPageValue copies the selections into
 * a ReportUtility, turning empty selections into all and joining each list with quotes.
 * ExportReport then fetches the data with that object, fills the template with FlexCel, and
 * streams the result with a download cookie. GetPageValue must run before ExportReport.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Core;
using FlexCel.Pdf;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class RecurrentTransactionReport : EPayrollBasePage
    {
        /// <summary>
        /// Most of these fields are per-request page state. code is overwritten by each category
        /// binder, and accesstoken is set in Page_Load before any service call.
        /// </summary>
        private User user = new User();
        private Query query = new Query();
        private Cycle cycle = new Cycle();
        private Code code = new Code();
        private AccessToken accesstoken;

        private EmployeeBALClient employeeBAL = new EmployeeBALClient();
        private CompanyBALClient companyBAL = new CompanyBALClient();
        private PeriodBALClient periodBAL = new PeriodBALClient();
        private ReportBALClient ReportBAL = new ReportBALClient();
        private CodeBALClient codeBAL;

        private List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst = new List<Lorrerex.eSolution.ePayroll.BO.Period>();
        private List<Employee> emplst = new List<Employee>();
        private List<Department> deplst = new List<Department>();
        /// <summary>
        /// This is set only on first load, and BindPeriod reads it, so BindPeriod cannot run on a
        /// postback.
        /// </summary>
        private Period periodObj;
        /// <summary>
        /// Filled by GetPageValue and read by ExportReport.
        /// </summary>
        private ReportUtility reportUtil;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The token and query are reset on every request, postbacks included, because the
            // button handler's service calls need them.
            accesstoken = GetAccessToken();

            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = Adapters.ReportEngine.UQuery();

            if (!IsPostBack)
            {
                // periodObj must be set before BindDDL, since BindPeriod passes it to the period
                // service.
                periodObj = new Period();
                periodObj.Value = LoginSession.Period;
                BindDDL();
                // The cycle is chosen after binding, so the login cycle must be one of the
                // dropdown's items.
                ddlCycle.SelectedValue = LoginSession.Cycle.ToString().Trim();
            }
        }

        public enum ReportFormat
        {
            Excel = 1,
            PDF
        }

        /// <summary>
        /// Only BindPeriod depends on earlier state (periodObj). The other binders each call their
        /// own service independently.
        /// </summary>
        protected void BindDDL()
        {
            BindPeriod();
            BindDepartment();
            BindCostCenter();
            BindDivision();
            BindSection();
            BindCategory();
            BindOccupation();
            BindCompany();
            BindOrderBy();
        }

        /// <summary>
        /// The PERIOD column serves as both text and value. Setting SelectedValue to the login
        /// period needs that period to be among the returned rows.
        /// </summary>
        protected void BindPeriod()
        {
            DataSet dsPeriod = new DataSet();
            periodBAL = new PeriodBALClient();
            dsPeriod = periodBAL.BindDDLPeriod(periodObj, accesstoken);
            ddlPeriod.DataSource = dsPeriod;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();
            ddlPeriod.SelectedValue = LoginSession.Period;
        }

        /// <summary>
        /// Each category binder follows the same pattern: a fresh Code with IsActive -1 and a
        /// category code, bound to a multi-select with [DESC] as text and CODE as value.
        /// BindCostCenter through BindOccupation repeat it with CST, DIV, SEC, CAT and OCU.
        /// </summary>
        protected void BindDepartment()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DEP";
            codeBAL = new CodeBALClient();
            mtsddlDepartment.TextFieldName = "[DESC]";
            mtsddlDepartment.ValueFieldName = "CODE";
            mtsddlDepartment.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindCostCenter()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CST";
            codeBAL = new CodeBALClient();
            mtsddlCostCentre.TextFieldName = "[DESC]";
            mtsddlCostCentre.ValueFieldName = "CODE";
            mtsddlCostCentre.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindDivision()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DIV";
            codeBAL = new CodeBALClient();
            mtsddlDivision.TextFieldName = "[DESC]";
            mtsddlDivision.ValueFieldName = "CODE";
            mtsddlDivision.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindSection()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "SEC";
            codeBAL = new CodeBALClient();
            mtsddlSection.TextFieldName = "[DESC]";
            mtsddlSection.ValueFieldName = "CODE";
            mtsddlSection.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindCategory()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CAT";
            codeBAL = new CodeBALClient();
            mtsddlCategory.TextFieldName = "[DESC]";
            mtsddlCategory.ValueFieldName = "CODE";
            mtsddlCategory.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindOccupation()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "OCU";
            codeBAL = new CodeBALClient();
            mtsddlOccupation.TextFieldName = "[DESC]";
            mtsddlOccupation.ValueFieldName = "CODE";
            mtsddlOccupation.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        /// <summary>
        /// Adds a computed Show column built from the second column, a space, and the first column
        /// in brackets. A name "Main Office" with code "MO" shows as "Main Office [MO]". The code
        /// column must be first and the name second.
        /// </summary>
        protected void BindCompany()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();
            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";
            var dt = companyBAL.LoadCodeandName(accesstoken).Tables[0];
            var coloum = dt.Columns.Add("Show");
            coloum.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
            mtsddlCompany.DataBind(dt);
        }

        /// <summary>
        /// Each order option's Value is later prefixed with "V." in GetPageValue.
        /// </summary>
        private void BindOrderBy()
        {
            ReportBAL = new ReportBALClient();
            ddlOrderBy.DataTextField = "Desc";
            ddlOrderBy.DataValueField = "Value";
            ddlOrderBy.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];
            ddlOrderBy.DataBind();
        }

        /// <summary>
        /// Must run before ExportReport, because it creates the reportUtil that the report service
        /// receives.
        /// </summary>
        private void GetPageValue()
        {
            reportUtil = new ReportUtility();
            reportUtil.PeriodFrom = ddlPeriod.SelectedValue;
            // A filter with nothing selected is switched to all items, so its Value afterwards
            // lists every code instead of being empty.
            if (String.IsNullOrEmpty(mtsddlDepartment.Value)) mtsddlDepartment.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCostCentre.Value)) mtsddlCostCentre.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlDivision.Value)) mtsddlDivision.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlSection.Value)) mtsddlSection.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCategory.Value)) mtsddlCategory.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlOccupation.Value)) mtsddlOccupation.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCompany.Value)) mtsddlCompany.ClickOnCheckAll(true);

            // PeriodTo takes the Year from the session LoginToken, not from any dropdown.
            LoginToken tokenValue = Session["LoginToken"] as LoginToken;
            reportUtil.PeriodTo = tokenValue.Year;
            reportUtil.DEPFROMTO = ToQuotedList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToQuotedList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToQuotedList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToQuotedList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToQuotedList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToQuotedList(mtsddlOccupation.Value);
            reportUtil.Company = ToQuotedList(mtsddlCompany.Value);
            reportUtil.Cycle = ddlCycle.SelectedValue;

            // An order value X is sent as "V.X".
            reportUtil.OrderBy = "V." + ddlOrderBy.SelectedValue;
        }

        /// <summary>
        /// Doubles each single quote, then turns each comma into quote-comma-quote. "A,B" becomes
        /// A','B and "O'K,B" becomes O''K','B. No outer quotes are added.
        /// </summary>
        private static string ToQuotedList(string value)
        {
            return value.Replace("'", "''").Replace(",", "','");
        }

        /// <summary>
        /// The session company code is upper-cased before the name lookup.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();
            Company company = new Company();
            company.Code = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return companyBAL.LoadNamebyCode(company, accesstoken);
        }

        /// <summary>
        /// This is a relative path, resolved with Page.MapPath in ExportReport.
        /// </summary>
        private string GetFileName()
        {
            return "../upload/reportflex/recurrentReport.xls";
        }

        /// <summary>
        /// The period value must start with a four-digit year and end with a two-digit month.
        /// "202403" gives year "2024" and month 3, which returns "MARCH 2024". Non-numeric last two
        /// characters make int.Parse throw.
        /// </summary>
        private string GetMonthAndYear()
        {
            string year = ddlPeriod.SelectedItem.Value.ToString().Substring(0, 4);
            string month = ddlPeriod.SelectedItem.Value.ToString().Substring(ddlPeriod.SelectedItem.Value.ToString().Length - 2);
            int iMonth = int.Parse(month);
            switch (iMonth)
            {
                case 1:
                    month = "JANUARY";
                    break;
                case 2:
                    month = "FEBRUARY";
                    break;
                case 3:
                    month = "MARCH";
                    break;
                case 4:
                    month = "APRIL";
                    break;
                case 5:
                    month = "MAY";
                    break;
                case 6:
                    month = "JUNE";
                    break;
                case 7:
                    month = "JULY";
                    break;
                case 8:
                    month = "AUGUST";
                    break;
                case 9:
                    month = "SEPTEMBER";
                    break;
                case 10:
                    month = "OCTOBER";
                    break;
                case 11:
                    month = "NOVEMBER";
                    break;
                case 12:
                    month = "DECEMBER";
                    break;
                // A month outside 1 to 12 leaves the name empty, so the result is just a space and
                // the year.
                default:
                    month = "";
                    break;
            }
            return month + " " + year;
        }

        /// <summary>
        /// Asks the report service for data using reportUtil and query, fills the template with the
        /// title, company, cycle, print time and query values, then streams it as a download.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            #region
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            string name = GetFileName();
            using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
            {
                System.Data.DataSet Dt = ReportBAL.RecurrentReport(reportUtil, query, accesstoken);
                if (Dt != null)
                {
                    // The template is opened and the data added only when the service returns a
                    // data set.
                    xls.Open(Page.MapPath(name));
                    fr.AddTable(Dt);
                }

                fr.SetValue("CompanyName", GetCompanyName());
                fr.SetValue("Title", "RECURRENT TRANSACTION REPORT AS AT " + GetMonthAndYear());
                fr.SetValue("UserId", EPayrollSession.sUserId);
                fr.SetValue("Month", ddlCycle.SelectedItem.Text);
                fr.SetValue("Days", DateTime.Now.Day.ToString());
                fr.SetValue("Months", DateTime.Now.Month.ToString());
                fr.SetValue("Years", DateTime.Now.Year.ToString());
                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                // ALL is shown when no query code is set in the session.
                fr.SetValue("QuerySelection", string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode);
                fr.Run(xls);

                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {

                                    pdf.PageSize = new TPaperDimensions(FlexCel.Core.TPaperSize.A4_Rotated);
                                    pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                    // FlexCel sheet indexes start at 1, so this exports the first
                                    // sheet.
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;

                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();


                                    ms.Position = 0;
                                    Response.Clear();
                                    // The value of the hidden TokenValue field is returned as a
                                    // fileDownloadToken cookie along with the file.
                                    Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=RecurrentReport.pdf");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    Response.End();
                                }
                            }
                            break;
                        case ReportFormat.Excel:
                            {
                                // Rows are autofitted across the workbook with an adjustment
                                // factor of 1 before saving.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                // The file is saved as Xlsx to match the .xlsx file name in the
                                // header below.
                                xls.Save(ms, FlexCel.Core.TFileFormats.Xlsx);
                                ms.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=RecurrentReport.xlsx");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                                break;
                            }
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// The selections are collected before the export, since ExportReport reads reportUtil.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel);
        }
    }
}
