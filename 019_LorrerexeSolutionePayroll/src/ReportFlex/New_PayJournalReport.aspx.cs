/*
 * Builds a payroll journal workbook from filters chosen on the page. On first load the page fills
 * the period, organisational-code, company and sort drop-downs. When the progress-bar task runs,
 * GetPageValue copies the selections into a ReportUtility. ExportReport then loads the employee
 * list plus employee, payroll, mid-month, bank, termination and code tables through PayrollAdapter
 * on one open connection, and folds each employee's pay-code rows into a single row of totals.
 * GenerateFile merges that "Result" table and a "Header" table into an Excel template with FlexCel
 * and saves it to a per-user .xlsx under upload. A separate hidden-button postback streams that
 * same file to the browser and deletes it.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Data.SqlClient;
using System.Collections.Generic;
using EO.Web;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using System.Data.SqlClient;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class New_PayJournalReport : EPayrollBasePage
    {
        /// <summary>
        /// Per-request page state: a new page instance is built for every request, so these objects
        /// do not carry values from one postback to the next.
        /// </summary>
        private User user = new User();
        /// <summary>
        /// Query filters are assigned in Page_Load on every request. ExportReport adds the company
        /// code before handing the query to the adapter.
        /// </summary>
        private Query query = new Query();
        private Cycle cycle = new Cycle();
        private Code code = new Code();

        /// <summary>
        /// Service clients are created with the page. Several bind methods replace or shadow them
        /// with fresh instances before use.
        /// </summary>
        private EmployeeBALClient employeeBAL = new EmployeeBALClient();
        private CompanyBALClient companyBAL = new CompanyBALClient();
        private PeriodBALClient periodBAL = new PeriodBALClient();
        private ReportService.ReportBALClient ReportBAL = new ReportService.ReportBALClient();
        /// <summary>
        /// Both access tokens are refreshed in Page_Load on every request. The service calls below
        /// use accesstoken, while the template header call in ExportReport uses accesstokenDB.
        /// </summary>
        private AccessTokenDB accesstokenDB;
        private AccessToken accesstoken;
        private List<Period> periodlst = new List<Period>();
        private List<Employee> emplst = new List<Employee>();
        private List<Department> deplst = new List<Department>();
        /// <summary>
        /// Only assigned on the first, non-postback load, just before BindDDL, so BindPeriod sees
        /// it set. On postbacks it stays null.
        /// </summary>
        private Period periodObj;
        /// <summary>
        /// Built by GetPageValue and read by ExportReport, so GetPageValue must run first within
        /// the same request.
        /// </summary>
        ReportUtility reportUtil;
        /// <summary>
        /// Output format passed from the progress task through ExportReport into GenerateFile. The
        /// task always passes Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }
        
        CodeBALClient codeBAL;
        /// <summary>
        /// Runs on every request. It sets the tokens and query filters first, because the
        /// progress-task and download postbacks rely on them as well as the initial bind.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            accesstokenDB = GetAccessTokenDB();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = ReportEngine.UQuery();

            if (!IsPostBack)
            {
                // The period object carries the login-session period into BindPeriod, which passes
                // it to BindDDLPeriod to build the period list.
                periodObj = new Period();
                periodObj.Value = Lorrerex.WebUtil.LoginSession.Period;

                // The cycle list is not rebound by BindDDL, so the session cycle is selected among
                // whatever items the control already holds.
                ddlCycle.SelectedValue = Lorrerex.WebUtil.LoginSession.Cycle.ToString().Trim();
                // The bar runs from 0 to 100, and ExportReport scales its per-employee percentage
                // against this Maximum.
                pbProcessStatus.Value = 0;
                pbProcessStatus.Maximum = 100;
                BindDDL();
            }
        }

        /// <summary>
        /// Fetches the codes for all six organisational filters in one service call, then splits
        /// them per drop-down. Period, company and sort lists come from their own calls.
        /// </summary>
        protected void BindDDL()
        {
            DataTable dtCode = new DataTable();
            Code code = new Code();
            codeBAL = new CodeBALClient();
            // The value embeds quote-comma separators so that a single string carries six category
            // codes, the same convention that ToQuotedInList and the pay-code list in ExportReport
            // follow.
            code.Category.Code = "DEP','CST','DIV','SEC','CAT','OCU";
            dtCode = codeBAL.LoadAllCodeByCategoryIn(code, accesstoken).Tables[0];
            BindPeriod();
            // Each filter gets the rows of its own category from the shared table. A category with
            // no rows leaves its control unbound.
            LoadCodeAndBindDropDown(dtCode, mtsddlDepartment, "DEP");
            LoadCodeAndBindDropDown(dtCode, mtsddlCostCentre, "CST");
            LoadCodeAndBindDropDown(dtCode, mtsddlDivision, "DIV");
            LoadCodeAndBindDropDown(dtCode, mtsddlSection, "SEC");
            LoadCodeAndBindDropDown(dtCode, mtsddlCategory, "CAT");
            LoadCodeAndBindDropDown(dtCode, mtsddlOccupation, "OCU");
            BindCompany();
            BindOrderBy();
        }

        /// <summary>
        /// Selects rows whose trimmed, upper-cased CATEGORY equals CodeType, copies them into a new
        /// table and binds it with CODE as value and the [DESC] column as text. The count check
        /// matters because CopyToDataTable throws on an empty sequence.
        /// </summary>
        private void LoadCodeAndBindDropDown(DataTable dt, MultiSelectDropDownList ddl, string CodeType)
        {
            var DR = from myRow in dt.AsEnumerable()
                     where (myRow.Field<string>("CATEGORY").Trim().ToUpper() == CodeType)
                     select myRow;
            if (DR != null && DR.Count() > 0)
            {
                DataTable dtResult = DR.CopyToDataTable();
                if (dtResult.Rows.Count > 0)
                {
                    // Sorts the table's default view ascending on its second column, so the column
                    // order returned by LoadAllCodeByCategoryIn matters here.
                    dtResult.DefaultView.Sort = dtResult.Columns[1].ColumnName + " ASC";
                    // For these categories the placeholder code NONE (compared trimmed and
                    // upper-cased) is taken out of the list.
                    if (CodeType == "CAT" || CodeType == "CLS")
                    {
                        // Walks backwards because rows made by CopyToDataTable are in the Added
                        // state, and Delete removes such rows from the collection at once. A
                        // forward loop would skip the row after each deletion.
                        for (int i = dtResult.Rows.Count - 1; i >= 0; i--)
                        {
                            DataRow dr = dtResult.Rows[i];
                            if (dr["CODE"].ToString().Trim().ToUpper() == "NONE") dr.Delete();
                        }
                    }
                    // The text field is given with square brackets exactly as written; the value
                    // field is the plain CODE column.
                    ddl.TextFieldName = "[DESC]";
                    ddl.ValueFieldName = "CODE";
                    ddl.DataBind(dtResult);
                }
            }
        }

        /// <summary>
        /// Text and value are both the PERIOD column. The login-session period is then preselected;
        /// assigning a value that is not among the bound items makes DropDownList throw.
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
            ddlPeriod.SelectedValue = Lorrerex.WebUtil.LoginSession.Period;
        }

        /// <summary>
        /// Adds a computed Show column so that each company appears as "name [code]". The
        /// expression takes the second column as the name and the first as the code, for example
        /// "ALPHA" and "01" give "ALPHA [01]". It relies on the column order returned by
        /// LoadCodeandName.
        /// </summary>
        protected void BindCompany()
        {
            CompanyBALClient company = new CompanyBALClient();
            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";
            DataTable dt = company.LoadCodeandName(accesstoken).Tables[0];
            DataColumn dc = dt.Columns.Add("Show");
            dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
            mtsddlCompany.DataBind(dt);
        }

        /// <summary>
        /// The selected Value of this list is passed on unchanged as reportUtil.OrderBy.
        /// </summary>
        private void BindOrderBy()
        {
            ReportBAL = new ReportService.ReportBALClient();
            ddlOrderBy.DataTextField = "Desc";
            ddlOrderBy.DataValueField = "Value";
            ddlOrderBy.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];
            ddlOrderBy.DataBind();

        }

        /// <summary>
        /// Takes a yyyyMM period and returns the period six months earlier, which becomes
        /// PeriodFrom. For example 202406 gives 202312, 202412 gives 202406 and 202401 gives
        /// 202307. A month outside 1–12 returns an empty string, and input shorter than six
        /// characters makes Substring throw.
        /// </summary>
        private string getPeriodFrom(string word)
        {
            {
                string strfrom = string.Empty;
                int year = Extensions.ToInt(word.Substring(0, 4));
                int month = Extensions.ToInt(word.Substring(4, 2));
                if (month <= 6)
                {
                    if (month == 6) strfrom = (year - 1).ToString().Trim() + "12";
                    else if (month == 5) strfrom = (year - 1).ToString().Trim() + "11";
                    else if (month == 4) strfrom = (year - 1).ToString().Trim() + "10";
                    else if (month == 3) strfrom = (year - 1).ToString().Trim() + "09";
                    else if (month == 2) strfrom = (year - 1).ToString().Trim() + "08";
                    else if (month == 1) strfrom = (year - 1).ToString().Trim() + "07";
                }
                else
                {
                    if (month == 12) strfrom = year.ToString() + "06";
                    else if (month == 11) strfrom = year.ToString() + "05";
                    else if (month == 10) strfrom = year.ToString() + "04";
                    else if (month == 9) strfrom = year.ToString() + "03";
                    else if (month == 8) strfrom = year.ToString() + "02";
                    else if (month == 7) strfrom = year.ToString() + "01";
                }
                return strfrom;
            }
        }

        /// <summary>
        /// Copies every page selection into a new ReportUtility. It must run before ExportReport in
        /// the same request, and the progress task calls the two in that order.
        /// </summary>
        private void GetPageValue()
        {
            reportUtil = new ReportUtility();
            // PeriodTo is the chosen yyyyMM period. PeriodFrom is derived from it six months back.
            reportUtil.PeriodTo = ddlPeriod.SelectedValue;
            reportUtil.PeriodFrom = getPeriodFrom(ddlPeriod.SelectedValue);
            // Any multi-select left with an empty Value gets ClickOnCheckAll(true) before its
            // Value is read, so an untouched filter is not passed on empty.
            if (string.IsNullOrEmpty(mtsddlDepartment.Value)) mtsddlDepartment.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCostCentre.Value)) mtsddlCostCentre.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlDivision.Value)) mtsddlDivision.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlSection.Value)) mtsddlSection.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCategory.Value)) mtsddlCategory.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlOccupation.Value)) mtsddlOccupation.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCompany.Value)) mtsddlCompany.ClickOnCheckAll(true);

            // With end-cycle-only ticked, the cycle comes from the hidden field and is written
            // back into ddlCycle. Both reportUtil.Cycle here and the template's Month value in
            // GenerateFile then read that same selection.
            ddlCycle.SelectedValue = chkShowEndCycleOnly.Checked ? hidSelectedCycle.Value : ddlCycle.SelectedValue;

            reportUtil.Cycle = ddlCycle.SelectedValue;
            // Each comma-separated selection becomes a quoted-list fragment (see ToQuotedInList).
            reportUtil.DEPFROMTO = ToQuotedInList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToQuotedInList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToQuotedInList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToQuotedInList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToQuotedInList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToQuotedInList(mtsddlOccupation.Value);
            reportUtil.Company = ToQuotedInList(mtsddlCompany.Value);
            reportUtil.OrderBy = ddlOrderBy.SelectedValue;
            reportUtil.ShowEndCycleOnly = chkShowEndCycleOnly.Checked;
        }

        /// <summary>
        /// Doubles every single quote, then turns each comma into quote-comma-quote. For example
        /// "A01,B'2" becomes "A01','B''2", with no outer quotes added. The order matters: replacing
        /// commas first would make the quote doubling also double the new separators. A null value
        /// throws.
        /// </summary>
        private static string ToQuotedInList(string value)
        {
            return value.Replace("'", "''").Replace(",", "','");
        }

        /// <summary>
        /// Reads the company code from the EPayrollToken session entry, upper-cases it and looks up
        /// the company name for the template header. A missing session entry raises a null
        /// reference.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyBALClient company = new CompanyBALClient();
            Company companyInfo = new Company();
            companyInfo.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return company.LoadNamebyCode(companyInfo, accesstoken);
        }

        /// <summary>
        /// Relative path of the .xls template. GenerateFile resolves it with Page.MapPath and saves
        /// the result as .xlsx.
        /// </summary>
        private string GetFileName()
        {          
            return @"../upload/reportflex/PayJournalReport.xls";
        }

        /// <summary>
        /// Takes the first four characters of the selected period as the year and the last two as
        /// the month. For example 202403 gives "MARCH 2024". A month outside 1–12 gives a
        /// leading-space " 2024", and non-digits make int.Parse throw.
        /// </summary>
        private string GetMonthAndYear()
        {
            string year = ddlPeriod.SelectedItem.Value.ToString().Substring(0, 4);
            string month = ddlPeriod.SelectedItem.Value.ToString().Substring(ddlPeriod.SelectedItem.Value.ToString().Length - 2);

            int iMonth = int.Parse(month);
            switch (iMonth)
            {
                case 1:
                    month = "JANUARY"; break;
                case 2:
                    month = "FEBRUARY"; break;
                case 3:
                    month = "MARCH"; break;
                case 4:
                    month = "APRIL"; break;
                case 5:
                    month = "MAY"; break;
                case 6:
                    month = "JUNE"; break;
                case 7:
                    month = "JULY"; break;
                case 8:
                    month = "AUGUST"; break;
                case 9:
                    month = "SEPTEMBER"; break;
                case 10:
                    month = "OCTOBER"; break;
                case 11:
                    month = "NOVEMBER"; break;
                case 12:
                    month = "DECEMBER"; break;
                default:
                    month = ""; break;
            }
            return month + " " + year;
        }

        /// <summary>
        /// Counts whole calendar months between two dates, ignoring days, and returns the absolute
        /// value. For example 31 Jan 2020 and 1 Feb 2020 give 1, and the order of the arguments
        /// does not matter.
        /// </summary>
        public int GetMonthDifference(DateTime startDate, DateTime endDate)
        {
            int monthsApart = 12 * (startDate.Year - endDate.Year) + startDate.Month - endDate.Month;
            return Math.Abs(monthsApart);
        }

        /// <summary>
        /// Turns the month gap from dob to today into years with two decimals, counting the current
        /// month as started. A gap of 30 months gives 2 years and 7 months, 31/12 = 2.58. A gap of
        /// 35 has remainder 11, so it becomes 3 years and 0 months, 3.0. separation / 12 is integer
        /// division before it is stored as a double.
        /// </summary>
        public double GetAgeLORREVEX(DateTime dob)
        {

            DateTime now = DateTime.Today;
            double years, months;
            int separation = GetMonthDifference(dob, now);

            int Month = separation % 12;
            if (Month == 11)
            {
                years = separation / 12 + 1;
                months = 0;
            }
            else
            {
                years = separation / 12;
                months = (separation % 12) + 1;
            }


            double age = ((years * 12) + months) / 12;
            return Math.Round(age, 2);
        }

        /// <summary>
        /// Appends the computed columns after the employee-info columns and names the table
        /// "Result". FlexCel exposes a dataset's tables by name, so the template's Result ranges
        /// and field names must match these names. Because the new columns come after the existing
        /// ones, ExportReport can copy the employee-info values by position into the leading
        /// columns.
        /// </summary>
        private DataTable CreateAdditionalDataColumn(DataTable dtReport)
        {
            dtReport.TableName = "Result";
            dtReport.Columns.Add("BANKACC", typeof(string));
            dtReport.Columns.Add("MIDMTH", typeof(Double));
            dtReport.Columns.Add("HRLYRATE", typeof(Double));
            dtReport.Columns.Add("BASICRATE", typeof(Double));
            dtReport.Columns.Add("AVG", typeof(Double));
            dtReport.Columns.Add("EFF", typeof(Double));
            dtReport.Columns.Add("NORMAL_AMT", typeof(Double));
            dtReport.Columns.Add("OT_AMT", typeof(Double));
            dtReport.Columns.Add("HOLIDAY_AMT", typeof(Double));
            dtReport.Columns.Add("PREMIUM_AMT", typeof(Double));
            dtReport.Columns.Add("INCENTIVE_AMT", typeof(Double));
            dtReport.Columns.Add("BONUS", typeof(Double));
            dtReport.Columns.Add("ALLOW_AMT", typeof(Double));
            dtReport.Columns.Add("DEDUC_AMT", typeof(Double));
            dtReport.Columns.Add("LEV_AMT", typeof(Double));
            dtReport.Columns.Add("GROSS_PAY", typeof(Double));
            dtReport.Columns.Add("CPFEE", typeof(Double));
            dtReport.Columns.Add("CPFER", typeof(Double));
            dtReport.Columns.Add("SDF", typeof(Double));
            dtReport.Columns.Add("CDAC", typeof(Double));
            dtReport.Columns.Add("MOSQ", typeof(Double));
            dtReport.Columns.Add("SINDA", typeof(Double));
            dtReport.Columns.Add("EURA", typeof(Double));
            dtReport.Columns.Add("NETPAY_TAKE_HOME_PAY", typeof(Double));
            dtReport.Columns.Add("SUNSET_ALW", typeof(Double));
            dtReport.Columns.Add("FT_ALW", typeof(Double));
            dtReport.Columns.Add("INSURANCE_SUBSIDY_FULL", typeof(Double));
            dtReport.Columns.Add("INSURANCE_SUBSIDY_NON_FULL", typeof(Double));
            dtReport.Columns.Add("TRANSPORT_SUBSIDY_NON_FULL", typeof(Double));
            dtReport.Columns.Add("D10", typeof(Double));
            dtReport.Columns.Add("D11", typeof(Double));
            dtReport.Columns.Add("D12", typeof(Double));
            dtReport.Columns.Add("D13", typeof(Double));
            dtReport.Columns.Add("D14", typeof(Double));
            dtReport.Columns.Add("D15", typeof(Double));
            dtReport.Columns.Add("D16", typeof(Double));
            dtReport.Columns.Add("D17", typeof(Double));
            dtReport.Columns.Add("TIER", typeof(String));
            dtReport.Columns.Add("TERREMARK", typeof(String));
            dtReport.Columns.Add("TERRESON", typeof(String));
            dtReport.Columns.Add("LOCATION_CATEGORY", typeof(String));
            dtReport.Columns.Add("OTH_PH_PEAK_AMT", typeof(Double));
            dtReport.Columns.Add("CNY_PEAK_AMT", typeof(Double));
            dtReport.Columns.Add("HARIRAYA_AMT", typeof(Double));
            dtReport.Columns.Add("PH_ENCASH_AMT", typeof(Double));
            dtReport.Columns.Add("LOC_ALLW_AMT", typeof(Double));


            return dtReport;
        }
        /// <summary>
        /// Runs inside the progress task. It opens the connection, loads all source tables once,
        /// and loops over the employee list, folding each employee's pay-code rows into one interim
        /// row. It then closes the connection, adds the template header table and calls
        /// GenerateFile. sbDebug collects timestamped step markers that are logged on success or
        /// after a failure.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, EO.Web.ProgressTaskEventArgs e)
        {
            StringBuilder sbDebug = new StringBuilder();

            try
            {
                // The timeout is set to 0 before the long data loads that follow.
                DbConn.Timeout = 0;

                string strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> Start Preparing Data...");
                e.UpdateProgress(0, "Preparing data. Please wait...");
                DataSet dsResult = new DataSet();
                // Template header values are fetched before the connection is opened, using the DB
                // access token. Their "Header" table is copied into the result near the end.
                DataSet dsParams = ReportBAL.ETSTemplateHeader("S", accesstokenDB);

                strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> End Preparing Template Data...");

                // Every adapter call below shares DbConn, which is closed again after the employee
                // loop, before the file is built.
                base.OpenDB();
                PayrollAdapter adapter = new PayrollAdapter();
                reportUtil.UserID = EPayrollSession.sUserId;
                query.CompanyCode = Lorrerex.WebUtil.LoginSession.Company;
                // The leading # makes this a SQL Server local temporary table name, which exists
                // only on the connection that creates it. That is why every call passing
                // strTempTblName uses the same open DbConn. For example user "AB C" with company
                // "01" gives "#AB_C01_EMP_PAYJOURNAL_LORREVEX".
                string strTempTblName = "#" + reportUtil.UserID.Replace(" ", "_") + query.CompanyCode + "_EMP_PAYJOURNAL_LORREVEX";

                e.UpdateProgress(0, "Preparing Employee Data...");
                // The employees selected by the filters. Their rows drive the loop, and their
                // count is the base of the progress percentage.
                DataTable dtResult = adapter.LoadEmpNoForPayJournalReport(reportUtil, query, DbConn);

                strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> End Preparing Employee Data...");

                // Joins the trimmed employee numbers with quote-comma-quote and no outer quotes,
                // for example E1 and E2 give "E1','E2". An empty list yields an empty string.
                string empNos = string.Join("','", dtResult.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim()).ToArray());

                e.UpdateProgress(0, "Preparing Additional Employee Data...");
                DataTable dtEmployeeInfo = adapter.GetEmployeeInfoForPayJournalReport(empNos, reportUtil.PeriodTo, strTempTblName, DbConn);
                strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> End Preparing Additional Employee Data...");

                e.UpdateProgress(0, "Preparing Payroll Data...");
                DataTable dtpayroll = adapter.GetPhtxForEmpNos_LORREVEX(empNos, reportUtil.PeriodTo, reportUtil.Cycle, strTempTblName, DbConn);
                strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> End Preparing Payroll Data...");

                e.UpdateProgress(0, "Preparing Payroll Data (Mid Month)...");
                // Uses the same quoted-list convention as ToQuotedInList. These codes are read
                // from cycle "M" whatever cycle the user chose, for the mid-month columns and for
                // folding into end-of-month totals.
                string paycodeList = "CPFEMP','SDF','CDAC','MOSQ','SINDA','EUCF','HOURLY_RATE','GROSS_WAGE";
                DataTable dtpayroll_midmth = adapter.GetPhtxForEmpNosNPayCode_LORREVEX(empNos, reportUtil.PeriodTo, "M", paycodeList, strTempTblName, DbConn);
                strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> End Preparing Payroll Data (Mid Month)...");

                e.UpdateProgress(0, "Preparing Employee Bank Data...");
                // Bank rows are fetched for the selected cycle and matched again on cycle inside
                // the loop.
                DataTable dtBankInfo = adapter.GetEmpBankForPayJournalReport(empNos, reportUtil.PeriodTo, reportUtil.Cycle, DbConn);
                strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> End Preparing Employee Bank Data...");

                e.UpdateProgress(0, "Preparing Employee Termination Data...");
                DataTable dtTermination = adapter.GetEmpTerminationForDemographicReport(empNos, strTempTblName, DbConn);
                strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> End Preparing Employee Termination Data...");

                e.UpdateProgress(0, "Preparing Code Data...");
                // The whole code table serves lookups of termination reasons (category TER) and
                // department location categories (category DEP).
                DataTable dtCode = adapter.GetCodeTableForDemographicReport(DbConn);
                strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> End Preparing Code Data...");

                //START ASSEMBLING REPORT PAGING DATA

                //GET TOTAL RECORDS
                int recordCount = dtResult.Rows.Count;
                // perc persists after the loop and is reused for the final "file generating"
                // progress message.
                int perc = 0;
                int i = 0;

                // Clone copies only the schema of the employee-info table. The extra computed
                // columns are then appended for the interim rows.
                DataTable dtInterim = dtEmployeeInfo.Clone();
                dtInterim = CreateAdditionalDataColumn(dtInterim);

                foreach (DataRow row in dtResult.Rows)
                {
                    // The period is reparsed on each iteration. The 1st (EndDate15Mth) and 15th
                    // (EndDate15Start) of the report month bound the window in which a mid-month
                    // hourly rate counts for a semi-monthly leaver.
                    int YYYY = Convert.ToInt32(reportUtil.PeriodTo.Substring(0, 4));
                    int MM = Convert.ToInt32(reportUtil.PeriodTo.Substring(4, 2));
                    DateTime EndDate15Start = new DateTime(YYYY, MM, 15);
                    DateTime EndDate15Mth = new DateTime(YYYY, MM, 1);

                    // Every accumulator is reset per employee, so each interim row holds only that
                    // employee's totals.
                    double CONTRA_MID_END_MTH = 0;
                    double CONTRA_RATE_TOTAL = 0;
                    double CONTRB_RATE_BASIC = 0;
                    double CONTRC1_RATE_AVERAGE = 0;
                    double CONTR_RATE_EFFECTIVE = 0;
                    double CONTRD1_NORMAL_TOTAL = 0;
                    double CONTRE1_OT_TOTAL = 0;
                    double CONTRF1_PH_TOTAL = 0;
                    double CONTRG1_PREMIUM_TOTAL = 0;
                    double CONTRH = 0;
                    double LEVPAY_TOTAL = 0;
                    double ALLOWAMT_TOTAL = 0;
                    double DEDAMT_TOTAL = 0;
                    double LEVAMT_TOTAL = 0;
                    double GROSSPAY = 0;
                    double CPFEMP_TOTAL = 0;
                    double CPFEMP_ER_TOTAL = 0;
                    double SDF_TOTAL = 0;
                    double CDAC_TOTAL = 0;
                    double MOSQ_TOTAL = 0;
                    double SINDA_TOTAL = 0;
                    double EUCF_TOTAL = 0;
                    double NET_PAY_TOTAL = 0;
                    double SUNSETALW_TOTAL = 0;
                    double FTALW_TOTAL = 0;
                    double INS_SUB_FT_TOTAL = 0;
                    double INS_SUB_NFT_TOTAL = 0;
                    double TPT_SUB_NFT_TOTAL = 0;
                    double PK_OPEN_TOTAL = 0;
                    double PK_BREAKFAST_TOTAL = 0;
                    double PK_LUNCH_TOTAL = 0;
                    double PK_TEA_TOTAL = 0;
                    double PK_DINNER_TOTAL = 0;
                    double PK_SUPPER_TOTAL = 0;
                    double PK_CLOSE_TOTAL = 0;
                    double PK_DUTY_TOTAL = 0;
                    double PK_PUBLIC_TOTAL = 0;
                    double PK_CNY_TOTAL = 0;
                    double HARIRAYA_TOTAL = 0;
                    double PH_ENCASH_TOTAL = 0;
                    double LOC_ALLW_TOTAL = 0;

                    // The row is created for every employee but only added when the employee has
                    // current-cycle payroll rows.
                    DataRow dr = dtInterim.NewRow();

                    i++; //Number of Iteration
                    // The decimal ratio is scaled to the bar Maximum and rounded by
                    // Convert.ToInt32, for example employee 1 of 3 gives 33.33, which becomes 33.
                    // With no employees the loop never runs, so recordCount is never zero here.
                    perc = Convert.ToInt32(Convert.ToDecimal(i) / Convert.ToDecimal(recordCount) * pbProcessStatus.Maximum);
                    // Any employee who has payroll rows must also have a row here, because
                    // filteredRows[0] is indexed without a length check.
                    DataRow[] filteredRows = dtEmployeeInfo.Select("EMP_NO='" + row["EMP_NO"].ToString() + "'");
                    DataTable dtPayroll = new DataTable();

                    // An employee with no rows for the selected cycle leaves dtPayroll empty. That
                    // employee is skipped and adds no report row, though the progress still
                    // advances.
                    DataRow[] filteredCommRows = dtpayroll.Select("EMPCODE='" + row["EMP_NO"].ToString() + "'");
                    if (filteredCommRows.Length != 0) dtPayroll = filteredCommRows.CopyToDataTable();


                    DataRow[] filteredPayCodeRows = dtpayroll_midmth.Select("EMPCODE='" + row["EMP_NO"].ToString() + "'");
                    // The first GROSS_WAGE mid-month row for the employee supplies the mid-month
                    // gross shown in MIDMTH.
                    DataRow[] filteredGrossRows = dtpayroll_midmth.Select("EMPCODE='" + row["EMP_NO"].ToString() + "' AND PAYCODE='GROSS_WAGE'");
                    if (dtPayroll.Rows.Count > 0)
                    {
                        // Copies the employee-info values by column position into the leading
                        // columns of the interim row. This works because the interim table was
                        // cloned from dtEmployeeInfo.
                        for (int x = 0; x < dtEmployeeInfo.Columns.Count; x++)
                        {
                            dr[x] = filteredRows[0][x];
                        }

                        // Units and MISC_ALW splits feed the average and effective rates computed
                        // after the pay-code loop.
                        double dBasicUNIT = 0;
                        double dCommissionUNIT = 0;
                        double dBasicCON = 0;
                        double dCommissionCON = 0;
                        foreach (DataRow row1 in dtPayroll.Rows)
                        {
                            string sPayCode = row1["PAYCODE"].ToString().Trim();
                            string sTransType = row1["TRANSTYPE"].ToString().Trim();
                            // Blank amounts and frequencies count as 0. Any other text is parsed
                            // with double.Parse under the current culture and throws if it is not
                            // numeric.
                            double dEE = row1["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(row1["AMT_EE"].ToString().Trim());
                            double dER = row1["AMT_ER"].ToString().Trim() == "" ? 0 : double.Parse(row1["AMT_ER"].ToString().Trim());
                            double dUNIT = row1["FREQUENCY"].ToString().Trim() == "" ? 0 : double.Parse(row1["FREQUENCY"].ToString().Trim());

                            // Every GROSS_WAGE row adds its employee amount. The mid-month gross
                            // is taken only when the cycle is not M and end-cycle-only is off. It
                            // is assigned rather than summed, and added to GROSSPAY once after the
                            // loop.
                            if (row1["PAYCODE"].ToString().Trim() == "GROSS_WAGE")
                            {
                                GROSSPAY += dEE;                   
                           
                                if (reportUtil.Cycle == "M")
                                    CONTRA_MID_END_MTH = 0;
                                else
                                    if (reportUtil.ShowEndCycleOnly)
                                {
                                    CONTRA_MID_END_MTH = 0;
                                }
                                else 
                                {
                                    if (filteredGrossRows.Length != 0)
                                    {
                                        CONTRA_MID_END_MTH = filteredGrossRows[0]["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(filteredGrossRows[0]["AMT_EE"].ToString().Trim());
                                    }
                                }
                                 
                            }

                            // The checks below are independent ifs, not an else chain, so one row
                            // can feed several totals. For example a positive MISC_ALW row with
                            // TRANSTYPE ALLOW adds to dBasicCON, to the allowance total and to the
                            // commission units.
                            if (sPayCode == "HOURLY_RATE")
                                CONTRA_RATE_TOTAL += row1["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(row1["AMT_EE"].ToString().Trim());

                            // BASIC rows give both the units and the amount behind the average
                            // rate.
                            if (sPayCode == "BASIC")
                            {
                                dBasicUNIT += dUNIT;
                                CONTRD1_NORMAL_TOTAL += dEE;
                            }

                            // Units of every ALLOW row except the bonus codes BONU*, PB and
                            // RETBONUS count as commission units in the effective-rate divisor.
                            if (!sPayCode.StartsWith("BONU") && sPayCode != "PB" && sPayCode != "RETBONUS" && sTransType == "ALLOW")
                                dCommissionUNIT += dUNIT;

                            if (sPayCode.StartsWith("PRE_"))
                                CONTRG1_PREMIUM_TOTAL += dEE;

                            // MISC_ALW is split by sign: positives go to dBasicCON and negatives
                            // to dCommissionCON. The effective rate subtracts the negative part,
                            // so for +50 and −20 the numerator gains 50 − (−20) = 70.
                            if (sPayCode == "MISC_ALW" && dEE > 0)
                                dBasicCON += dEE;

                            if (sPayCode == "MISC_ALW" && dEE < 0)
                                dCommissionCON += dEE;

                            if (sPayCode == "OT1.5C" || sPayCode == "OT1.5L")
                                CONTRE1_OT_TOTAL += dEE;

                            if (sPayCode == "PH1.0C" || sPayCode == "&PHDAY1" || sPayCode == "PH")
                                CONTRF1_PH_TOTAL += dEE;

                            if (sPayCode.StartsWith("INC_") || sPayCode == "INCENTIV" || sPayCode == "7D1.0C" || sPayCode == "1.0D Day" || sPayCode == "2.0D Day")
                                CONTRH += dEE;

                            // Bonus codes are summed here and written to the BONUS column.
                            if (sPayCode.StartsWith("BONU") || sPayCode == "PB" || sPayCode == "RETBONUS")
                                LEVPAY_TOTAL += dEE;                           

                            // Counts positive ALLOW rows other than bonus, incentive, premium,
                            // holiday, leave, subsidy, encashment, location and PK_* codes. Codes
                            // not excluded here, such as OT1.5C or MISC_ALW, still count when they
                            // are ALLOW and positive.
                            if (!sPayCode.StartsWith("BONU") && sPayCode != "PB" && sPayCode != "RETBONUS"
                                 && !sPayCode.StartsWith("INC_") && sPayCode != "INCENTIV"
                                 && !sPayCode.StartsWith("PRE_")
                                 && sPayCode != "PH1.0C" && sPayCode != "&PHDAY1" && sPayCode != "PH"
                                 && sPayCode != "LEAVEAMT" && sPayCode != "SUNSETALW" && sPayCode != "FTALW" && sPayCode != "INS_SUB_FT" && sPayCode != "INS_SUB_NFT"
                                 && sPayCode != "TPT_SUB_NFT" 
                                 && sPayCode != "PH_ENCAS_NFT" && sPayCode != "LOC_SUB_NFT"
                                 && sTransType == "ALLOW" && dEE > 0 && !sPayCode.StartsWith("PK_"))
                                ALLOWAMT_TOTAL += dEE;

                            // Because && binds tighter than ||, this reads (non-bonus,
                            // non-CDAC/SINDA/MOSQ/EUCF ALLOW row, or any NPL_DAY row) and a
                            // negative amount. A negative NPL_DAY row is therefore counted
                            // whatever its pay code.
                            if ((!sPayCode.StartsWith("BONU") && sPayCode != "PB" && sPayCode != "RETBONUS"
                                  && sPayCode != "CDAC" && sPayCode != "SINDA" && sPayCode != "MOSQ" && sPayCode != "EUCF"
                                && sTransType == "ALLOW" || sTransType == "NPL_DAY") && dEE < 0)
                                DEDAMT_TOTAL += dEE;

                            if (sPayCode == "LEAVEAMT")
                                LEVAMT_TOTAL += dEE;

                            // CPFEMP is the only code here whose employer amount is also kept, in
                            // CPFER.
                            if (sPayCode == "CPFEMP")
                            {
                                CPFEMP_TOTAL += dEE;
                                CPFEMP_ER_TOTAL += dER;
                            }

                            // SDF is summed from the employer amount, unlike the other
                            // contribution codes, which use the employee amount.
                            if (sPayCode == "SDF")
                                SDF_TOTAL += dER;

                            if (sPayCode == "CDAC")
                                CDAC_TOTAL += dEE;

                            if (sPayCode == "MOSQ")
                                MOSQ_TOTAL += dEE;

                            if (sPayCode == "SINDA")
                                SINDA_TOTAL += dEE;

                            if (sPayCode == "EUCF")
                                EUCF_TOTAL += dEE;

                            if (sPayCode == "NETT_WAGE")
                                NET_PAY_TOTAL += dEE;

                            if (sPayCode == "SUNSETALW")
                                SUNSETALW_TOTAL += dEE;

                            if (sPayCode == "FTALW")
                                FTALW_TOTAL += dEE;

                            if (sPayCode == "INS_SUB_FT")
                                INS_SUB_FT_TOTAL += dEE;

                            if (sPayCode == "INS_SUB_NFT")
                                INS_SUB_NFT_TOTAL += dEE;

                            if (sPayCode == "TPT_SUB_NFT")
                                TPT_SUB_NFT_TOTAL += dEE;

                            // The PK_ codes are grouped by their middle part (OPEN, BREA, LUNC,
                            // TEA, DINN, SUPP, CLOS) for the weekday, Friday, Saturday and Sunday
                            // suffixes. The EVE, OTH, CNY and HR suffixes each get their own total
                            // further down, whatever the middle part.
                            if (sPayCode == "PK_OPEN_WKD" || sPayCode == "PK_OPEN_FRI" || sPayCode == "PK_OPEN_SAT" || sPayCode == "PK_OPEN_SUN")
                                PK_OPEN_TOTAL += dEE;

                            if (sPayCode == "PK_BREA_WKD" || sPayCode == "PK_BREA_FRI" || sPayCode == "PK_BREA_SAT" || sPayCode == "PK_BREA_SUN")
                                PK_BREAKFAST_TOTAL += dEE;

                            if (sPayCode == "PK_LUNC_WKD" || sPayCode == "PK_LUNC_FRI" || sPayCode == "PK_LUNC_SAT" || sPayCode == "PK_LUNC_SUN")
                                PK_LUNCH_TOTAL += dEE;

                            if (sPayCode == "PK_TEA_WKD" || sPayCode == "PK_TEA_FRI" || sPayCode == "PK_TEA_SAT" || sPayCode == "PK_TEA_SUN")
                                PK_TEA_TOTAL += dEE;

                            if (sPayCode == "PK_DINN_WKD" || sPayCode == "PK_DINN_FRI" || sPayCode == "PK_DINN_SAT" || sPayCode == "PK_DINN_SUN")
                                PK_DINNER_TOTAL += dEE;

                            if (sPayCode == "PK_SUPP_WKD" || sPayCode == "PK_SUPP_FRI" || sPayCode == "PK_SUPP_SAT" || sPayCode == "PK_SUPP_SUN")
                                PK_SUPPER_TOTAL += dEE;

                            if (sPayCode == "PK_CLOS_WKD" || sPayCode == "PK_CLOS_FRI" || sPayCode == "PK_CLOS_SAT" || sPayCode == "PK_CLOS_SUN")
                                PK_CLOSE_TOTAL += dEE;

                            if (sPayCode == "PK_OPEN_EVE" || sPayCode == "PK_BREA_EVE" || sPayCode == "PK_LUNC_EVE" || sPayCode == "PK_TEA_EVE" || 
                                sPayCode == "PK_DINN_EVE" || sPayCode == "PK_SUPP_EVE" || sPayCode == "PK_CLOS_EVE")
                                PK_DUTY_TOTAL += dEE;

                            if (sPayCode == "PK_BREA_OTH" || sPayCode == "PK_CLOS_OTH" || sPayCode == "PK_DINN_OTH" || sPayCode == "PK_LUNC_OTH"
                                || sPayCode == "PK_OPEN_OTH" || sPayCode == "PK_SUPP_OTH" || sPayCode == "PK_TEA_OTH")
                                PK_PUBLIC_TOTAL += dEE;

                            if (sPayCode == "PK_BREA_CNY" || sPayCode == "PK_CLOS_CNY" || sPayCode == "PK_DINN_CNY" || sPayCode == "PK_LUNC_CNY"
                                || sPayCode == "PK_OPEN_CNY" || sPayCode == "PK_SUPP_CNY" || sPayCode == "PK_TEA_CNY")
                                PK_CNY_TOTAL += dEE;

                            if (sPayCode == "PK_BREA_HR" || sPayCode == "PK_CLOS_HR" || sPayCode == "PK_DINN_HR" || sPayCode == "PK_LUNC_HR"
                                || sPayCode == "PK_OPEN_HR" || sPayCode == "PK_SUPP_HR" || sPayCode == "PK_TEA_HR")
                                HARIRAYA_TOTAL += dEE;

                            if (sPayCode == "PH_ENCAS_NFT")
                                PH_ENCASH_TOTAL += dEE;

                            if (sPayCode == "LOC_SUB_NFT")
                                LOC_ALLW_TOTAL += dEE;

                        }

                        //READ MID MONTH PAYROLL IF PAYROLL IS ENDMTH
                        if (reportUtil.Cycle == "E")
                        {
                            // For the end-of-month cycle, the employee's mid-month rows are folded
                            // into the same totals. With end-cycle-only ticked, only HOURLY_RATE
                            // rows are read, so the mid-month contributions are left out.
                            if (filteredPayCodeRows.Length != 0)
                            {
                                DataTable dtPayroll_midmth = filteredPayCodeRows.CopyToDataTable();

                                DataRow[] fPayCodeRows;

                                if (!reportUtil.ShowEndCycleOnly)
                                    fPayCodeRows = dtPayroll_midmth.Select("EMPCODE='" + row["EMP_NO"].ToString() + "'");
                                else
                                    fPayCodeRows = dtPayroll_midmth.Select("EMPCODE='" + row["EMP_NO"].ToString() + "' AND PAYCODE = 'HOURLY_RATE'");

                                DataTable dtPayCode = fPayCodeRows.Length != 0 ? fPayCodeRows.CopyToDataTable() : new DataTable();
                                foreach (DataRow rowPayCode in dtPayCode.Rows)
                                {

                                    string sPayCode = rowPayCode["PAYCODE"].ToString().Trim();
                                    string sTransType = rowPayCode["TRANSTYPE"].ToString().Trim();
                                    double dEE = rowPayCode["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(rowPayCode["AMT_EE"].ToString().Trim());
                                    double dER = rowPayCode["AMT_ER"].ToString().Trim() == "" ? 0 : double.Parse(rowPayCode["AMT_ER"].ToString().Trim());
                                    double dUNIT = rowPayCode["FREQUENCY"].ToString().Trim() == "" ? 0 : double.Parse(rowPayCode["FREQUENCY"].ToString().Trim());

                                    // A blank termination date becomes DateTime's default value,
                                    // which is always before the 1st of the month, so that
                                    // employee never gets the mid-month hourly rate.
                                    DateTime TERM_DATE = filteredRows[0]["TERMINATION_DATE"].ToString() == "" ? new DateTime() : Convert.ToDateTime(filteredRows[0]["TERMINATION_DATE"].ToString());
                                    string IS_SEMI_MTH = filteredRows[0]["IS_SEMI_MTH"].ToString().Trim();

                                    // Mid-month contribution amounts add to the end-of-month
                                    // totals. A mid-month HOURLY_RATE counts only for IS_SEMI_MTH
                                    // "T" with a termination from the 1st to the 15th inclusive:
                                    // for period 202403, a leaver on 10 Mar 2024 adds it and one
                                    // on 20 Mar 2024 does not. Mid-month GROSS_WAGE is not matched
                                    // here.
                                    if (sPayCode == "CPFEMP")
                                    { CPFEMP_TOTAL += dEE; CPFEMP_ER_TOTAL += dER; }
                                    else if (sPayCode == "SDF")
                                        SDF_TOTAL += dER;
                                    else if (sPayCode == "CDAC")
                                        CDAC_TOTAL += dEE;
                                    else if (sPayCode == "MOSQ")
                                        MOSQ_TOTAL += dEE;
                                    else if (sPayCode == "SINDA")
                                        SINDA_TOTAL += dEE;
                                    else if (sPayCode == "EUCF")
                                        EUCF_TOTAL += dEE;

                                    else if (sPayCode == "HOURLY_RATE" && IS_SEMI_MTH == "T" && TERM_DATE >= EndDate15Mth && TERM_DATE <= EndDate15Start)
                                        CONTRA_RATE_TOTAL += dEE;
                                }
                            }
                        }
                        //END READ MID MONTH PAYROLL IF PAYROLL IS ENDMTH


                        string TADA_PAY_TYPE = filteredRows[0]["PAY_TYPE"].ToString().Trim();
                        string EMPLOYMENT_TYPE = filteredRows[0]["EMPLOYMENT_TYPE"].ToString().Trim();
                        // A blank NEW_SALARY counts as 0. BASICRATE then takes the hourly-rate
                        // total for pay type HR1 with the listed HR* employment types, or SN with
                        // the listed MR* types. Otherwise it takes NEW_SALARY for any employment
                        // type starting with S, and the hourly-rate total for everything else.
                        double NEW_SALARY = filteredRows[0]["NEW_SALARY"].ToString() == "" ? 0 : double.Parse(filteredRows[0]["NEW_SALARY"].ToString());
                        //RATE A

                        if ((TADA_PAY_TYPE == "HR1" && (EMPLOYMENT_TYPE == "HRRT" || EMPLOYMENT_TYPE == "HRIC" || EMPLOYMENT_TYPE == "HRCA" ||
                                                         EMPLOYMENT_TYPE == "HRFM" || EMPLOYMENT_TYPE == "HRCO" || EMPLOYMENT_TYPE == "HRNC" || EMPLOYMENT_TYPE == "HRGE")) ||
                                                        (TADA_PAY_TYPE == "SN" && (EMPLOYMENT_TYPE == "MRRT" || EMPLOYMENT_TYPE == "MRPE" || EMPLOYMENT_TYPE == "MRPO"
                                                                                    || EMPLOYMENT_TYPE == "MRGE")))
                            CONTRB_RATE_BASIC = CONTRA_RATE_TOTAL;
                        else
                                if (TADA_PAY_TYPE == "SE" && (EMPLOYMENT_TYPE == "SAGA" || EMPLOYMENT_TYPE == "SATM" || EMPLOYMENT_TYPE == "SAEE"))
                            CONTRB_RATE_BASIC = NEW_SALARY;
                        else if (EMPLOYMENT_TYPE.StartsWith("S"))
                            CONTRB_RATE_BASIC = NEW_SALARY;
                        else
                            CONTRB_RATE_BASIC = CONTRA_RATE_TOTAL;

                        //effective
                        CONTRC1_RATE_AVERAGE = dBasicUNIT == 0 ? 0 : CONTRD1_NORMAL_TOTAL / dBasicUNIT;

                        // AVG is BASIC amount ÷ BASIC units. EFF adds premium, allowances and the
                        // MISC_ALW split to the BASIC amount and divides by BASIC plus commission
                        // units, with either rate set to 0 when its divisor is 0. For example 1600
                        // over 160 units gives AVG 10; adding 100 premium, 200 allowance and 20
                        // commission units gives 1900/180 = 10.56.
                        if (dBasicUNIT + dCommissionUNIT == 0)
                            CONTR_RATE_EFFECTIVE = 0;
                        else
                            CONTR_RATE_EFFECTIVE = (CONTRD1_NORMAL_TOTAL + CONTRG1_PREMIUM_TOTAL + ALLOWAMT_TOTAL + dBasicCON - dCommissionCON) / (dBasicUNIT + dCommissionUNIT);

                        //mid month gross

                        GROSSPAY += CONTRA_MID_END_MTH;

                        // When a termination record exists, its remark is shown and its reason
                        // code is kept for the description lookup. A DBNull reason becomes ""
                        // through ToString.
                        DataRow[] filteredTerminationReturn = dtTermination.Select("EMP_NO='" + row["EMP_NO"].ToString() + "'");
                        string reason = "";
                        if (filteredTerminationReturn.Length != 0)
                        {
                            dr["TERREMARK"] = filteredTerminationReturn[0]["REMARK"];
                            reason = filteredTerminationReturn[0]["REASON_TERMINATE_CODE"] == null ? "" : filteredTerminationReturn[0]["REASON_TERMINATE_CODE"].ToString();
                        }

                        // The variable is reused for code-table lookups. TERRESON gets the
                        // description of the reason code under category TER.
                        filteredTerminationReturn = dtCode.Select("CODE='" + reason + "' AND CATEGORY = 'TER'");
                        if (filteredTerminationReturn.Length != 0)
                            dr["TERRESON"] = filteredTerminationReturn[0]["DESC"];

                        // LOCATION_CATEGORY comes from the N2CLAIM field of the employee's
                        // department code under category DEP.
                        filteredTerminationReturn = dtCode.Select("CODE='" + dr["DEPARTMENT"].ToString() + "' AND CATEGORY = 'DEP'");
                        if (filteredTerminationReturn.Length != 0)
                            dr["LOCATION_CATEGORY"] = filteredTerminationReturn[0]["N2CLAIM"] == null ? "" : filteredTerminationReturn[0]["N2CLAIM"];

                        // The bank row must match both the employee and the selected cycle. CASH
                        // or CHEQ is shown alone. Otherwise bank, branch (taken from the
                        // employee-info row) and account number are joined, for example
                        // "B1-002-12345". With no match BANKACC stays empty.
                        filteredTerminationReturn = dtBankInfo.Select("EMP_NO='" + row["EMP_NO"].ToString() + "' AND CYCLE='" + reportUtil.Cycle + "'");
                        if (filteredTerminationReturn.Length != 0)
                        {
                            string BANK = filteredTerminationReturn[0]["BANK_ID"].ToString().Trim();
                            string BRANCH = dr["BANK_BRANCH_CODE"].ToString().Trim();
                            string ACCNO = filteredTerminationReturn[0]["BANK_AC_NO"].ToString().Trim();
                            if (BANK == "CASH" || BANK == "CHEQ")
                                dr["BANKACC"] = BANK;
                            else
                                dr["BANKACC"] = BANK + "-" + BRANCH + "-" + ACCNO;
                        }
                        // Writes the totals into the template columns. D10–D16 hold the PK_
                        // weekday group totals and D17 the EVE total.
                        dr["MIDMTH"] = CONTRA_MID_END_MTH;
                        dr["HRLYRATE"] = CONTRA_RATE_TOTAL;
                        dr["BASICRATE"] = CONTRB_RATE_BASIC;
                        dr["AVG"] = CONTRC1_RATE_AVERAGE;
                        dr["EFF"] = CONTR_RATE_EFFECTIVE;
                        dr["NORMAL_AMT"] = CONTRD1_NORMAL_TOTAL;
                        dr["OT_AMT"] = CONTRE1_OT_TOTAL;
                        dr["HOLIDAY_AMT"] = CONTRF1_PH_TOTAL;
                        dr["PREMIUM_AMT"] = CONTRG1_PREMIUM_TOTAL;
                        dr["INCENTIVE_AMT"] = CONTRH;
                        dr["BONUS"] = LEVPAY_TOTAL;
                        dr["ALLOW_AMT"] = ALLOWAMT_TOTAL;
                        dr["DEDUC_AMT"] = DEDAMT_TOTAL;
                        dr["LEV_AMT"] = LEVAMT_TOTAL;
                        dr["GROSS_PAY"] = GROSSPAY;
                        dr["CPFEE"] = CPFEMP_TOTAL;
                        dr["CPFER"] = CPFEMP_ER_TOTAL;
                        dr["SDF"] = SDF_TOTAL;
                        dr["CDAC"] = CDAC_TOTAL;
                        dr["MOSQ"] = MOSQ_TOTAL;
                        dr["SINDA"] = SINDA_TOTAL;
                        dr["EURA"] = EUCF_TOTAL;
                        dr["NETPAY_TAKE_HOME_PAY"] = NET_PAY_TOTAL;
                        dr["SUNSET_ALW"] = SUNSETALW_TOTAL;
                        dr["FT_ALW"] = FTALW_TOTAL;
                        dr["INSURANCE_SUBSIDY_FULL"] = INS_SUB_FT_TOTAL;
                        dr["INSURANCE_SUBSIDY_NON_FULL"] = INS_SUB_NFT_TOTAL;
                        dr["TRANSPORT_SUBSIDY_NON_FULL"] = TPT_SUB_NFT_TOTAL;
                        dr["D10"] = PK_OPEN_TOTAL;
                        dr["D11"] = PK_BREAKFAST_TOTAL;
                        dr["D12"] = PK_LUNCH_TOTAL;
                        dr["D13"] = PK_TEA_TOTAL;
                        dr["D14"] = PK_DINNER_TOTAL;
                        dr["D15"] = PK_SUPPER_TOTAL;
                        dr["D16"] = PK_CLOSE_TOTAL;
                        dr["D17"] = PK_DUTY_TOTAL;
                        dr["OTH_PH_PEAK_AMT"] = PK_PUBLIC_TOTAL;
                        dr["CNY_PEAK_AMT"] = PK_CNY_TOTAL;
                        dr["HARIRAYA_AMT"] = HARIRAYA_TOTAL;
                        dr["PH_ENCASH_AMT"] = PH_ENCASH_TOTAL;
                        dr["LOC_ALLW_AMT"] = LOC_ALLW_TOTAL;


                        dtInterim.Rows.Add(dr);
                    }
                    // Reported for every employee, including those skipped for having no payroll
                    // rows, so the bar reaches 100 at the last one.
                    e.UpdateProgress(perc, "Processing @" + i.ToString() + " Employee Code : " + row["EMP_NO"].ToString() + " - OK\r\n");
                }

                strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> End Preparing Additional Column Logic...");

                e.UpdateProgress(perc, "Please wait, file generating in progress");
                // The interim table keeps the name "Result" given in CreateAdditionalDataColumn,
                // and the template reads it under that name.
                dsResult.Tables.Add(dtInterim);

                // The connection is closed once all database work is done. File generation needs
                // only the in-memory tables.
                base.CloseDB();
                if (dsResult != null)
                {
                    // Copy is needed because a DataTable can belong to only one DataSet, and the
                    // original still belongs to dsParams. A missing "Header" table raises a null
                    // reference here.
                    DataTable dtHeader = dsParams.Tables["Header"].Copy();
                    dtHeader.TableName = "Header";
                    dsResult.Tables.Add(dtHeader);
                }

                strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> Start File Generation...");
                GenerateFile(dsResult, reportFormat);

                strCurrentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sbDebug.Append(strCurrentDateTime + " >> End File Generation...");

                Log("PayJournal report generated." + sbDebug?.ToString());
            }
            catch (Exception ex)
            {
                // The message is shown on the progress bar and the full exception plus step
                // markers are logged. The exception rethrown to the task carries only the message
                // text.
                if (ex.Message != null)
                    e.UpdateProgress(0, "File generation failed. Error:" + ex.Message.ToString());

                Log("PayJournal Report Failed to generate", ex);
                Log(sbDebug.ToString());

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Streams the workbook that GenerateFile saved, located by the same rule: the upload
        /// folder plus "PayJournal_" plus the session EmpNo, or "general" when there is no login
        /// token. If the file does not exist, nothing is written and the postback completes
        /// normally.
        /// </summary>
        protected void btnHiddenLoadReport_Click(object sender, EventArgs e)
        {
            try
            {
                string strFileName = "general";
                if (((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]) != null)
                {
                    strFileName = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
                }

                string savePath = Server.MapPath("../upload/");
                string fullPath = savePath + "PayJournal_" + strFileName + ".xlsx";
                if (File.Exists(fullPath))
                {
                    FileInfo TheFile;
                    long StartBytes = 0;
                    TheFile = new FileInfo(fullPath);
                    long FileSize = TheFile.Length;

                    Response.Clear();
                    // The cookie carries the hidden TokenValue field's value back with the
                    // download response.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.AddHeader("Content-Disposition", "attachment; filename=PayJournalReport.xlsx");
                    Response.AddHeader("Content-Length", FileSize.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    // The whole file is sent from byte 0 with an explicit length, then flushed to
                    // the client.
                    Response.WriteFile(fullPath, StartBytes, FileSize);
                    Response.Flush();
                    // The file is deleted after the flush and before Response.End, because
                    // Response.End stops page processing and nothing after it would run.
                    File.Delete(fullPath);
                    Response.End();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Opens the template, registers every table of dsResult, sets the header values, runs the
        /// report into the workbook, autofits the rows and saves it as Xlsx. The result goes to the
        /// per-user file that btnHiddenLoadReport_Click later streams. An existing file with that
        /// name is replaced.
        /// </summary>
        private void GenerateFile(DataSet dsResult, ReportFormat reportFormat)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string fileToLoad = GetFileName();

                string strFileName = "general";
                if (((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]) != null)
                {
                    strFileName = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
                }

                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (dsResult != null)
                    {
                        xls.Open(Page.MapPath(fileToLoad));

                        fr.AddTable(dsResult);
                    }
                    // These names must match the template's tags. Title reads, for example, "PAY
                    // JOURNAL REPORT AS AT MARCH 2024", and Month carries the cycle drop-down's
                    // display text.
                    fr.SetValue("CompanyName", GetCompanyName());
                    fr.SetValue("Title", "PAY JOURNAL REPORT AS AT " + GetMonthAndYear());
                    fr.SetValue("UserId", EPayrollSession.sUserId);
                    fr.SetValue("Month", (ddlCycle.SelectedItem.Text));
                    // The day, month and year are written as plain numbers without padding, for
                    // example 5 rather than 05.
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                    // Shows the session query code, or "ALL" when none is set.
                    fr.SetValue("QuerySelection", (!string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL"));

                    // Run fills the opened template in place inside the xls object, which is then
                    // saved below.
                    fr.Run(xls);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(ms, TFileFormats.Xlsx);

                        // Save leaves the stream position at the end, so it is rewound before
                        // CopyTo. Without this no bytes would be copied to the file.
                        ms.Position = 0;

                        string savePath = Server.MapPath("../upload/");
                        string fullPath = savePath + "PayJournal_" + strFileName + ".xlsx";
                        if (File.Exists(fullPath))
                            File.Delete(fullPath);

                        using (FileStream file = new FileStream(fullPath, FileMode.Create, System.IO.FileAccess.Write))
                        {
                            ms.CopyTo(file);
                            file.Close();
                        }
                        ms.Close();
                        ms.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The progress-bar task entry point. It reads the page selections first, because
        /// ExportReport needs reportUtil, and passes e so that each step can update the bar.
        /// Exceptions from ExportReport leave this handler unhandled.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel, e);
        }
    }
}
