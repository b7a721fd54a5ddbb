/*
 * Builds a demographic payroll report as an Excel workbook for a chosen period, cycle, company and
 * set of code filters. On first load the page fills its filter lists from the code, period,
 * company and grouping services. The progress bar's RunTask event then calls GetPageValue, which
 * copies the selections into reportUtil, and ExportReport, which loads employee, code, position,
 * misc, termination, hours and transaction tables through PayrollAdapter and folds each employee's
 * transactions into per-column totals. GenerateFile fills a FlexCel template with those rows and a
 * header table and writes an .xlsx named after the logged-in employee number under the upload
 * folder. A separate hidden-button click streams that file back to the browser and deletes it.
 */
using AjaxControlToolkit;
using EO.Web;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.WebUtil;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using BaseAdapter = Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class New_DemographicReport : EPayrollBasePage
    {
        #region DECLARE GLOBAL VARIABLE

        User user = new User();
        /// <summary>
        /// Both tokens are reassigned on every Page_Load. accesstokenDB goes only to the
        /// template-header call in ExportReport; accesstoken goes to the code, period, company,
        /// grouping and company-name service calls.
        /// </summary>
        AccessTokenDB accesstokenDB;
        AccessToken accesstoken;
        /// <summary>
        /// Carries XQuery and UQuery from Page_Load and CompanyCode from ExportReport, and is
        /// handed whole to LoadEmpNoForDemographicReport to pick the employee set.
        /// </summary>
        Query query = new Query();
        Cycle cycle = new Cycle();
        Code code = new Code();

        EmployeeBALClient employeeBAL = new EmployeeBALClient();
        CompanyBALClient companyBAL = new CompanyBALClient();
        PeriodBALClient periodBAL = new PeriodBALClient();
        ReportBALClient ReportBAL = new ReportBALClient();
        /// <summary>
        /// Not created at declaration; BindDDL creates it just before loading the code categories.
        /// </summary>
        CodeBALClient codeBAL;

        List<Period> periodlst = new List<Period>();
        List<Employee> emplst = new List<Employee>();
        List<Department> deplst = new List<Department>();

        /// <summary>
        /// Assigned only on the first, non-postback load, with Value set to the login period.
        /// BindPeriod passes it to BindDDLPeriod, and BindPeriod runs only from BindDDL on that
        /// same first load.
        /// </summary>
        Period periodObj;
        /// <summary>
        /// Created by GetPageValue and read by ExportReport, which also sets its UserID.
        /// ExportReport therefore depends on GetPageValue having run first in the same request.
        /// </summary>
        ReportUtility reportUtil;

        #endregion DECLARE GLOBAL VARIABLE

        #region PAGE ONLOAD

        /// <summary>
        /// PAGE ONLOAD EVENT TO FILL DATA
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The tokens and query strings are set before the IsPostBack check, so they are also
            // in place on the postback that runs the export task.
            accesstoken = GetAccessToken();
            accesstokenDB = GetAccessTokenDB();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery();

            // On the first request only, the page seeds the period object, selects the session
            // cycle, resets the progress bar and binds every list. On postbacks the lists keep
            // their bound items and selections.
            if (!IsPostBack)
            {
                periodObj = new Period();
                periodObj.Value = Lorrerex.WebUtil.LoginSession.Period;
                ddlCycle.SelectedValue = Lorrerex.WebUtil.LoginSession.Cycle.ToString().Trim();
                pbProcessStatus.Value = 0;
                // With Maximum at 100, the intPercent that ExportReport computes is a plain
                // percentage from 0 to 100.
                pbProcessStatus.Maximum = 100;
                BindDDL();
            }
        }

        /// <summary>
        /// BIND ALL DROPDOWNLIST
        /// </summary>
        protected void BindDDL()
        {
            DataTable dt = new DataTable();
            Code c = new Code();
            codeBAL = new CodeBALClient();
            // The six category codes are joined with quote-comma-quote, the same list-body shape
            // ToQuotedList produces. One service call returns the rows for all six categories, and
            // LoadCodeAndBindDropDown splits them by CATEGORY below.
            c.Category.Code = "DEP','CST','DIV','SEC','CAT','OCU";
            dt = codeBAL.LoadAllCodeByCategoryIn(c, accesstoken).Tables[0];
            // BindPeriod is called here because it relies on periodObj, which Page_Load has just
            // set.
            BindPeriod();
            // Each call filters the shared table down to one category. A category with no rows
            // leaves its list unbound rather than empty-bound.
            LoadCodeAndBindDropDown(dt, mtsddlDepartment, "DEP");

            LoadCodeAndBindDropDown(dt, mtsddlCostCentre, "CST");

            LoadCodeAndBindDropDown(dt, mtsddlDivision, "DIV");

            LoadCodeAndBindDropDown(dt, mtsddlSection, "SEC");

            LoadCodeAndBindDropDown(dt, mtsddlCategory, "CAT");

            LoadCodeAndBindDropDown(dt, mtsddlOccupation, "OCU");

            BindCompany();
            BindOrderBy();
        }

        /// <summary>
        ///  LOAD CODE BY CATEGORY AND BIND TO DROPDOWNLIST
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="ddl"></param>
        /// <param name="CodeType"></param>
        private void LoadCodeAndBindDropDown(DataTable dt, MultiSelectDropDownList ddl, string CodeType)
        {
            // CATEGORY is trimmed and uppercased before comparison, but CodeType is compared as
            // given, so callers must pass the code in uppercase.
            var dataRows = dt.AsEnumerable().Where(myRow => myRow.Field<string>("CATEGORY").Trim().ToUpper() == CodeType);
            // CopyToDataTable throws InvalidOperationException on an empty sequence. The count
            // check keeps a category without rows from reaching that call.
            if (dataRows != null && dataRows.Count() > 0)
            {
                DataTable tt = dataRows.CopyToDataTable<DataRow>();
                if (tt.Rows.Count > 0)
                {
                    // Sorts the default view on the second column, chosen by position rather than
                    // by name.
                    tt.DefaultView.Sort = tt.Columns[1].ColumnName + " ASC";

                    // Of the categories BindDDL passes, only CAT enters this branch.
                    if (CodeType == "CAT" || CodeType == "CLS")
                    {
                        // The loop walks from the last row to the first. If Delete removes a row
                        // from the collection, that shift then touches only rows already visited.
                        for (int i = tt.Rows.Count - 1; i >= 0; i--)
                        {
                            DataRow currentRow = tt.Rows[i];
                            // A row whose CODE is NONE, in any case and with surrounding spaces,
                            // is deleted so it is not offered as a choice.
                            if (currentRow["CODE"].ToString().Trim().ToUpper() == "NONE") currentRow.Delete();
                        }
                    }
                    // The text comes from the DESC column, named with its brackets, and the value
                    // comes from CODE. GetPageValue later reads those CODE values back through the
                    // list's Value.
                    ddl.TextFieldName = "[DESC]";
                    ddl.ValueFieldName = "CODE";
                    ddl.DataBind(tt);
                }
            }
        }

        /// <summary>
        /// BIND PERIOD
        /// </summary>
        protected void BindPeriod()
        {
            DataSet ds = new DataSet();
            periodBAL = new PeriodBALClient();
            // periodObj carries the login period as its Value. The returned DataSet's first table
            // supplies the PERIOD column, used for both text and value.
            ds = periodBAL.BindDDLPeriod(periodObj, accesstoken);
            ddlPeriod.DataSource = ds;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            // After binding, the login-session period is preselected, and GetMonthAndYear and
            // ExportReport later read that selection.
            ddlPeriod.DataBind();

            //add on 06/01/2021 --> default pre-select current period of trasfer to Payroll.
            ddlPeriod.SelectedValue = Lorrerex.WebUtil.LoginSession.Period;
        }

        /// <summary>
        /// BIND COMPANY
        /// </summary>
        protected void BindCompany()
        {
            // This local client shadows the companyBAL field of the same name.
            CompanyBALClient companyBAL = new CompanyBALClient();
            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";

            DataTable dt = companyBAL.LoadCodeandName(accesstoken).Tables[0];
            DataColumn newcol = dt.Columns.Add("Show");
            // Builds the display text as the second column, a space and bracket, the first column
            // and a closing bracket. For example, a row with first column A01 and second column
            // Alpha shows as Alpha [A01], while the list value stays CompanyCode.
            newcol.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

            mtsddlCompany.DataBind(dt);
        }

        /// <summary>
        /// BIND ORDER BY DROPDOWNLIST
        /// </summary>
        private void BindOrderBy()
        {
            ReportBAL = new ReportBALClient();
            ddlOrderBy.DataTextField = "Desc";
            ddlOrderBy.DataValueField = "Value";
            // The first table of GroupType supplies Desc as text and Value as value. The selected
            // Value becomes reportUtil.OrderBy.
            ddlOrderBy.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];
            ddlOrderBy.DataBind();
        }

        /// <summary>
        /// GET PAGE VALUE
        /// </summary>
        private void GetPageValue()
        {
            // A fresh ReportUtility is made on each export, so no filter carries over from an
            // earlier run.
            reportUtil = new ReportUtility();
            reportUtil.PeriodFrom = ddlPeriod.SelectedValue;

            // A filter with nothing selected is switched to a full selection before its Value is
            // read. An untouched list then stands for all codes rather than for none.
            if (string.IsNullOrEmpty(mtsddlDepartment.Value)) mtsddlDepartment.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCostCentre.Value)) mtsddlCostCentre.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlDivision.Value)) mtsddlDivision.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlSection.Value)) mtsddlSection.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCategory.Value)) mtsddlCategory.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlOccupation.Value)) mtsddlOccupation.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCompany.Value)) mtsddlCompany.ClickOnCheckAll(true);

            // Cycle F is sent as E and M joined in the quoted list-body shape, E','M. Other cycles
            // pass through as selected. ExportReport separately checks ddlCycle for F when it
            // combines the two PH encash amounts.
            reportUtil.Cycle = ddlCycle.SelectedValue == "F" ? "E','M" : ddlCycle.SelectedValue;
            // Each comma-separated selection is turned into a quoted list body. Apostrophes inside
            // codes are doubled along the way.
            reportUtil.DEPFROMTO = ToQuotedList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToQuotedList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToQuotedList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToQuotedList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToQuotedList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToQuotedList(mtsddlOccupation.Value);
            reportUtil.Company = ToQuotedList(mtsddlCompany.Value);

            // Taken as it stands from ddlOrderBy, whose values come from the GroupType table.
            reportUtil.OrderBy = ddlOrderBy.SelectedValue;//Order By Field
        }

        /// <summary>
        /// TURN A COMMA SEPARATED LIST INTO A QUOTED SQL LIST BODY
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string ToQuotedList(string values)
        {
            // Apostrophes are doubled first and commas replaced second. Done the other way round,
            // the quotes added for commas would be doubled too. Example: D1,O'N becomes D1','O''N,
            // and null becomes an empty string.
            return (values ?? string.Empty).Replace("'", "''").Replace(",", "','");
        }

        /// <summary>
        /// GET COMPANY NAME BY CODE
        /// </summary>
        /// <returns></returns>
        protected string GetCompanyName()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();
            Company company = new Company();
            // The company comes from the session's EPayrollToken, not from the company filter. A
            // missing session entry gives NullReferenceException, and an entry of another type
            // gives InvalidCastException.
            company.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();

            return companyBAL.LoadNamebyCode(company, accesstoken);
        }

        /// <summary>
        /// GET FILE NAME
        /// </summary>
        /// <returns></returns>
        private string GetFileName()
        {
            //get path for template used
            string filename = "../upload/reportflex/DemographicReport.xls";
            // The path is relative to this page, and GenerateFile resolves it with MapPath. The
            // template is an .xls file even though the output is saved as .xlsx.
            return filename;
        }

        /// <summary>
        /// get month and year of selected period
        /// </summary>
        /// <returns></returns>
        private string GetMonthAndYear()
        {
            // The selected period value is read as four year characters at the start and two month
            // digits at the end. A value shorter than four characters makes Substring throw, and
            // non-digit month characters make int.Parse throw.
            string Year = ddlPeriod.SelectedItem.Value.ToString().Substring(0, 4);

            string Month = ddlPeriod.SelectedItem.Value.ToString().Substring(ddlPeriod.SelectedItem.Value.ToString().Length - 2);

            int intMth = int.Parse(Month);
            // Months 1 to 12 become their uppercase English names. Any other number falls to the
            // default, which yields an empty name. For a period ending in 03, the result is MARCH
            // followed by a space and the year.
            switch (intMth)
            {
                case 1:
                    Month = "JANUARY";
                    break;

                case 2:
                    Month = "FEBRUARY ";
                    break;

                case 3:
                    Month = "MARCH";
                    break;

                case 4:
                    Month = "APRIL";
                    break;

                case 5:
                    Month = "MAY";
                    break;

                case 6:
                    Month = "JUNE";
                    break;

                case 7:
                    Month = "JULY";
                    break;

                case 8:
                    Month = "AUGUST";
                    break;

                case 9:
                    Month = "SEPTEMBER";
                    break;

                case 10:
                    Month = "OCTOBER";
                    break;

                case 11:
                    Month = "NOVEMBER";
                    break;

                case 12:
                    Month = "DECEMBER";
                    break;

                default:
                    Month = "";
                    break;
            }
            return Month + " " + Year;
        }

        /// <summary>
        /// Gives age in years as the days elapsed since dob divided by 365, truncated down to two
        /// decimals. Example: 10000 days gives 27.3972…, times 100 is 2739.72, floored to 2739, so
        /// the result is 27.39. It uses the server's local current time.
        /// </summary>
        public double GetAgeLORREVEX(System.DateTime dob)
        {
            TimeSpan ts = DateTime.Now - dob;
            double days = ts.TotalDays;
            double d_years = days / 365;
            return Math.Floor(d_years * 100) / 100;
        }

        /// <summary>
        /// Renames the table to Result and appends the computed columns after the cloned employee
        /// columns, then returns the same table. ExportReport relies on that order when it copies
        /// the additional-data columns by index. The name Result is the name under which the table
        /// reaches the FlexCel template through AddTable.
        /// </summary>
        private DataTable CreateAdditionalDataColumn(DataTable dtReport)
        {
            dtReport.TableName = "Result";
            // Numeric totals are typed Double so the double accumulators in ExportReport can be
            // stored directly.
            dtReport.Columns.Add("GrossWage", typeof(System.Double));
            dtReport.Columns.Add("TRANSPORT_ALW", typeof(System.Double));
            dtReport.Columns.Add("Bonus", typeof(System.Double));
            dtReport.Columns.Add("HOUSING_ALW", typeof(System.Double));
            dtReport.Columns.Add("CPFER", typeof(System.Double));
            dtReport.Columns.Add("CPFEE", typeof(System.Double));
            dtReport.Columns.Add("TOTALCPF", typeof(System.Double));
            dtReport.Columns.Add("SDF", typeof(System.Double));
            dtReport.Columns.Add("OT", typeof(System.Double));
            dtReport.Columns.Add("OT_HR", typeof(System.Double));
            dtReport.Columns.Add("PH_AMT", typeof(System.Double));
            dtReport.Columns.Add("PH_HR", typeof(System.Double));
            dtReport.Columns.Add("SPLIT_SHIFT_AMT", typeof(System.Double));
            dtReport.Columns.Add("SHIFT", typeof(System.Double));
            dtReport.Columns.Add("RIDER_ALLDAY_ALW", typeof(System.Double));
            dtReport.Columns.Add("FT_ALW", typeof(System.Double));
            dtReport.Columns.Add("GEL3ALW", typeof(System.Double));
            dtReport.Columns.Add("GEL4ALW", typeof(System.Double));
            dtReport.Columns.Add("PREM_AMT", typeof(System.Double));
            dtReport.Columns.Add("ADD_ALW", typeof(System.Double));
            dtReport.Columns.Add("PRODUCTIVITY_INC_ALW", typeof(System.Double));
            dtReport.Columns.Add("CORE_CREW_INC_ALW", typeof(System.Double));
            dtReport.Columns.Add("SUNSET_ALW", typeof(System.Double));
            dtReport.Columns.Add("INSURANCE_SUBSIDY_FULL", typeof(System.Double));
            dtReport.Columns.Add("INSURANCE_SUBSIDY_NON_FULL", typeof(System.Double));
            dtReport.Columns.Add("TRANSPORT_SUBSIDY_NON_FULL", typeof(System.Double));
            dtReport.Columns.Add("D10", typeof(System.Double));
            dtReport.Columns.Add("D11", typeof(System.Double));
            dtReport.Columns.Add("D12", typeof(System.Double));
            dtReport.Columns.Add("D13", typeof(System.Double));
            dtReport.Columns.Add("D14", typeof(System.Double));
            dtReport.Columns.Add("D15", typeof(System.Double));
            dtReport.Columns.Add("D16", typeof(System.Double));
            dtReport.Columns.Add("D17", typeof(System.Double));
            dtReport.Columns.Add("DEDUCTIONS", typeof(System.Double));
            dtReport.Columns.Add("LEAVE_AMOUNT", typeof(System.Double));
            dtReport.Columns.Add("REF_ALW", typeof(System.Double));
            dtReport.Columns.Add("CASH_ALW", typeof(System.Double));
            dtReport.Columns.Add("FMOMO_ALW", typeof(System.Double));
            dtReport.Columns.Add("RIDER_ALW", typeof(System.Double));
            dtReport.Columns.Add("DOCKET_VAR", typeof(System.Double));
            dtReport.Columns.Add("NORMAL_AMT", typeof(System.Double));
            dtReport.Columns.Add("RCIP", typeof(System.Double));
            dtReport.Columns.Add("NETT_WAGE", typeof(System.Double));
            dtReport.Columns.Add("LEVY", typeof(System.Double));
            // These four string columns receive looked-up text from the misc, termination and code
            // tables rather than sums.
            dtReport.Columns.Add("SOURCE_OF_HIRE", typeof(System.String));
            dtReport.Columns.Add("MUSLIM_REPRESETATIVE", typeof(System.String));
            dtReport.Columns.Add("TERRESON", typeof(System.String));
            dtReport.Columns.Add("TERREMARK", typeof(System.String));
            // NORMAL_HR is filled from the NM_HRS column of the hours table, not from any
            // transaction.
            dtReport.Columns.Add("NORMAL_HR", typeof(System.Double));
            // Filled with descriptions from the NAT, RAC, EDU and DEP code rows.
            dtReport.Columns.Add("NATIONALITY", typeof(System.String));
            dtReport.Columns.Add("RACE", typeof(System.String));
            dtReport.Columns.Add("EDUCATION", typeof(System.String));
            dtReport.Columns.Add("LOCATION_CATEGORY", typeof(System.String));
            dtReport.Columns.Add("PH_ENCASH_RATE", typeof(System.Double));
            dtReport.Columns.Add("OTH_PH_PEAK_AMT", typeof(System.Double));
            dtReport.Columns.Add("CNY_PEAK_AMT", typeof(System.Double));
            dtReport.Columns.Add("HARIRAYA_AMT", typeof(System.Double));
            dtReport.Columns.Add("PH_ENCASH_AMT", typeof(System.Double));
            dtReport.Columns.Add("LOCATION_AMT", typeof(System.Double));
            dtReport.Columns.Add("FMRP", typeof(System.Double));
            dtReport.Columns.Add("GELRP", typeof(System.Double));
            dtReport.Columns.Add("TRANSFER_ALW", typeof(System.Double));

            return dtReport;
        }

        #endregion PAGE ONLOAD

        #region EXPORT

        /// <summary>
        /// Passed from the RunTask handler through ExportReport into GenerateFile. The handler
        /// supplies Excel.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 };

        /// <summary>
        /// EXPORT EXCEL
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ProgressTaskEventArgs e)
        {
            // For Performance checking
            StringBuilder sb = new StringBuilder();

            // Any failure inside this block is reported on the progress bar, logged with the
            // timing trace so far, and rethrown as a new Exception that carries only the message.
            try
            {

                // The timeout is cleared before the long series of adapter queries below.
                DbConn.Timeout = 0;

                // When the MOM gross-wage option is chosen, the setup parameter grosswage_mom
                // supplies a comma-separated list of pay codes. Their AMT_EE is summed per
                // employee and subtracted from GROSS_WAGE. A missing or empty parameter leaves the
                // list empty, so gross is unchanged.
                List<string> listPaycode_MOM = new List<string>();
                //Add @ OCT2019
                if (rdoGrossWageMOM.Checked)
                {
                    BaseAdapter adptBase = new BaseAdapter();
                    string xx = adptBase.LoadSetupParamDesc("grosswage_mom", "ePayroll");
                    if (!string.IsNullOrEmpty(xx)) listPaycode_MOM = xx.Split(',').ToList();
                }

                // sb collects a timestamped mark for each stage. It is written to the log after
                // the file is generated, or in the catch on failure.
                string strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> Start Preparing Data...");

                // The percentage stays at 0 through all data preparation; only the employee loop
                // advances it.
                e.UpdateProgress(0, "Preparing data. Please wait...");

                DataSet dsResult = new DataSet();
                // The template header is fetched before the database is opened, and its Header
                // table is copied into the result set at the end.
                DataSet dsTemplate = ReportBAL.ETSTemplateHeader("S", accesstokenDB);
                strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> End Preparing Template Data...");
                // The adapter calls below all use base.DbConn, so the connection must be opened
                // here. CloseDB runs after the employee loop.
                base.OpenDB();

                PayrollAdapter adpPayroll = new PayrollAdapter();
                LORREVEXAdapter adpLORREVEX = new LORREVEXAdapter();

                reportUtil.UserID = EPayrollSession.sUserId;
                query.CompanyCode = Lorrerex.WebUtil.LoginSession.Company;

                DataTable dtReport = new DataTable();
                DataTable dtEmpHours = new DataTable();

                // The table name starts with # and joins the user id, with spaces turned into
                // underscores, to the company code. Example: user ab c and company X1 give
                // #ab_cX1_EMP_DEMOGRAPHIC_LORREVEX. The same name goes to every adapter call that
                // takes the employee list.
                string tmp_tbl_main = "#" + reportUtil.UserID.Replace(" ", "_").Trim() + query.CompanyCode.Trim() + "_EMP_DEMOGRAPHIC_LORREVEX";

                e.UpdateProgress(0, "Preparing Employee Data...");
                // This table fixes which employees are processed and in what order. It is driven
                // by the filters in reportUtil and by query.
                DataTable dtMainEmp = adpPayroll.LoadEmpNoForDemographicReport(reportUtil, query, base.DbConn);
                strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> End Preparing Employee Data...");

                // Builds the employee list body with apostrophes doubled. For example, employees
                // E1 and O'K give E1','O''K. With no employees it is an empty string.
                string Tmp_EmpNos = string.Join("','", dtMainEmp.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray<string>());

                #region Additional Employee Data - Preparing Data

                e.UpdateProgress(0, "Preparing Additional Employee Data...");
                // Its schema is cloned to form the report table, and its row for each employee is
                // copied into the output column by column.
                DataTable dtEmpAdditional = adpPayroll.GetEmployeeInfoForDemographicReport(Tmp_EmpNos, reportUtil.PeriodFrom, reportUtil.Cycle, tmp_tbl_main, base.DbConn);
                strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> End Preparing Additional Employee Data...");

                e.UpdateProgress(0, "Preparing Additional Employee POS Data...");
                DataTable dtEmpPOS = adpPayroll.GetEmployeePOSLenNIncrReviewDateForDemographicReport(Tmp_EmpNos, reportUtil.PeriodFrom, reportUtil.Cycle, tmp_tbl_main, base.DbConn);
                strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> End Preparing Additional Employee POS Data...");

                e.UpdateProgress(0, "Preparing Code Data...");
                // A single code table serves every lookup in the loop. Rows are told apart by
                // CATEGORY: NAT, RAC, EDU, DEP, HOL and TER.
                DataTable dtCode = adpPayroll.GetCodeTableForDemographicReport(base.DbConn);
                strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> End Preparing Code Data...");

                e.UpdateProgress(0, "Preparing Misc Data...");
                DataTable dtEmpMisc = adpPayroll.GetEmpMiscForDemographicReport(Tmp_EmpNos, tmp_tbl_main, base.DbConn);
                strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> End Preparing Misc Data...");

                e.UpdateProgress(0, "Preparing Termination Data...");
                DataTable dtEmpTer = adpPayroll.GetEmpTerminationForDemographicReport(Tmp_EmpNos, tmp_tbl_main, base.DbConn);
                strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> End Preparing Termination Data...");

                e.UpdateProgress(0, "Preparing Payroll Data...");
                // Transaction rows, matched to employees on EMPCODE rather than EMP_NO. Their
                // PAYCODE, CYCLE, TRANSTYPE, AMT_EE, AMT_ER and FREQUENCY drive all the totals
                // below.
                dtReport = adpPayroll.GetSelectedDataForDemographicReport(Tmp_EmpNos, reportUtil.PeriodFrom, reportUtil.Cycle, tmp_tbl_main, base.DbConn);
                strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> End Preparing Payroll Data...");

                e.UpdateProgress(0, "Preparing TMS Transaction Data...");
                // Hours rows keyed on EMP_NO. The first match supplies NM_HRS for NORMAL_HR and,
                // for pay type SN, WK_HRS2 for PH_HR.
                dtEmpHours = adpPayroll.GetSelectedEmployeeWeekHoursForDemographicReport(Tmp_EmpNos, reportUtil.PeriodFrom, reportUtil.Cycle, tmp_tbl_main, base.DbConn);
                strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> End Preparing TMS Transaction Data...");

                #endregion Additional Employee Data - Preparing Data

                #region Loop Through Employees
                int iTotalRecords = dtMainEmp.Rows.Count;
                int intPercent = 0;
                int intRecordCount = 0;

                // Clone copies columns only, with no rows, so dtMain starts empty with the
                // additional-data schema.
                DataTable dtMain = dtEmpAdditional.Clone();//Maintable

                dtMain = CreateAdditionalDataColumn(dtMain);

                foreach (DataRow drEmp in dtMainEmp.Rows)
                {
                    // Every accumulator is reset for each employee. f15 and m9 are assigned rather
                    // than added to.
                    double gross = 0, trans = 0, bon = 0, hou = 0, cpfer = 0, cpfee = 0, totalcpf = 0, sdf = 0,
                    ot = 0, othrs = 0, ph = 0, split = 0, shift = 0, raalw = 0, ftalw = 0, gel3 = 0,
                    gel4 = 0, prem = 0, add = 0, pi = 0, cc = 0, sunset = 0, insfull = 0, insnfull = 0, tspnfull = 0,
                    d10 = 0, d11 = 0, d12 = 0, d13 = 0, d14 = 0, d15 = 0, d16 = 0, d17 = 0, deduct = 0, lea = 0,
                    refalw = 0, cash = 0, fmom = 0, rider = 0, temp = 0, docket = 0, normal_amt = 0, RCIP = 0, NETT_WAGE = 0,
                    levy = 0, nrhrsam = 0, phhrs = 0, phtotalhrs = 0, f15 = 0, m9 = 0, phencash = 0, phpeakamt = 0, otphpeakamt = 0, cnypeakamt = 0, hariamt = 0, locallowance = 0, FMRP = 0, GELRP = 0, TRANSFER_ALW = 0;

                    intRecordCount++;
                    // Example: the 3rd of 8 employees gives 3/8 × 100 = 37.5, which
                    // Convert.ToInt32 rounds to the even value 38. With no employees the loop body
                    // never runs, so there is no division by zero.
                    intPercent = Convert.ToInt32((Convert.ToDecimal(intRecordCount) / Convert.ToDecimal(iTotalRecords)) * pbProcessStatus.Maximum);

                    // An employee with transactions is expected to have a row here: drMain[0] is
                    // read below without a length check.
                    DataRow[] drMain = dtEmpAdditional.Select("EMP_NO='" + drEmp["EMP_NO"].ToString() + "'");
                    DataRow drFinal = dtMain.NewRow();

                    DataTable dtTrans = new DataTable();

                    #region Calculate the Transactions
                    // Copies this employee's transactions into their own table. CopyToDataTable is
                    // called only when there are matches, since it throws on an empty array.
                    DataRow[] drTran = dtReport.Select("EMPCODE='" + drEmp["EMP_NO"].ToString() + "'");
                    if (drTran.Length > 0)
                        dtTrans = drTran.CopyToDataTable();
                    #endregion

                    // An employee with no transactions in the period gets no report row, but still
                    // gets a progress update below.
                    if (dtTrans.Rows.Count > 0)
                    {
                        #region Generate Additional Employee Info

                        // Copies by position. This works because dtMain's leading columns are the
                        // clone of dtEmpAdditional, with the added columns after them.
                        for (int c = 0; c < dtEmpAdditional.Columns.Count; c++)
                        {
                            drFinal[c] = drMain[0][c];
                        }

                        //ADD 21-07-2019
                        drFinal["Age"] = GetAgeLORREVEX(Convert.ToDateTime(drFinal["DOB"]));

                        DataRow[] drCode = dtCode.Select("CODE='" + drFinal["NATIONAL_CODE"].ToString() + "' AND CATEGORY = 'NAT'");
                        if (drCode.Length > 0) drFinal["NATIONALITY"] = drCode[0]["DESC"];

                        drCode = dtCode.Select("CODE='" + drFinal["RACE_CODE"].ToString() + "' AND CATEGORY = 'RAC'");
                        // Race is shown as code and description together. For example, code X1
                        // with description Sample becomes X1 (Sample).
                        if (drCode.Length > 0) drFinal["RACE"] = drCode[0]["CODE"].ToString().Trim() + " (" + drCode[0]["DESC"].ToString().Trim() + ")";

                        drCode = dtCode.Select("CODE='" + drFinal["EDUCATION_CODE"].ToString() + "' AND CATEGORY = 'EDU'");
                        if (drCode.Length > 0) drFinal["EDUCATION"] = drCode[0]["DESC"];

                        drCode = dtCode.Select("CODE='" + drFinal["DEPARTMENT"].ToString() + "' AND CATEGORY = 'DEP'");
                        // A missing field holds DBNull rather than null, so the null test does not
                        // catch it and a DBNull N2CLAIM is copied through as it is.
                        if (drCode.Length > 0) drFinal["LOCATION_CATEGORY"] = drCode[0]["N2CLAIM"] == null ? "" : drCode[0]["N2CLAIM"];

                        DataRow[] drPOS = dtEmpPOS.Select("EMP_NO='" + drEmp["EMP_NO"].ToString() + "'");
                        if (drPOS.Length > 0)
                        {
                            // As with N2CLAIM, a DBNull value passes the null test and is stored
                            // as DBNull. When there is no position row at all, both columns are
                            // set to DBNull.
                            drFinal["INCRE_REVIEW_DATE"] = drPOS[0]["INCRE_REVIEW_DATE"] == null ? "" : drPOS[0]["INCRE_REVIEW_DATE"];
                            drFinal["POS_LENGTH"] = drPOS[0]["POS_LENGTH"] == null ? "" : drPOS[0]["POS_LENGTH"];
                        }
                        else
                        {
                            drFinal["INCRE_REVIEW_DATE"] = DBNull.Value;
                            drFinal["POS_LENGTH"] = DBNull.Value;
                        }

                        // WP_TYPE is replaced in place by its HOL description. When no code
                        // matches, the raw code stays.
                        drCode = dtCode.Select("CODE='" + drFinal["WP_TYPE"].ToString() + "' AND CATEGORY = 'HOL'");
                        if (drCode.Length > 0) drFinal["WP_TYPE"] = drCode[0]["DESC"];

                        // The drCode variable is reused here for misc rows. With no misc row, both
                        // columns keep their default DBNull.
                        drCode = dtEmpMisc.Select("EMP_NO='" + drEmp["EMP_NO"].ToString() + "'");
                        if (drCode.Length > 0)
                        {
                            drFinal["SOURCE_OF_HIRE"] = drCode[0]["SOURCE_OF_HIRE"];
                            drFinal["MUSLIM_REPRESETATIVE"] = drCode[0]["MUSLIM_REPRESETATIVE"];
                        }

                        drCode = dtEmpTer.Select("EMP_NO='" + drEmp["EMP_NO"].ToString() + "'");
                        string strReason = "";
                        if (drCode.Length > 0)
                        {
                            drFinal["TERREMARK"] = drCode[0]["REMARK"];
                            // DBNull is not null, so a DBNull reason code reaches ToString and
                            // becomes an empty string.
                            strReason = drCode[0]["REASON_TERMINATE_CODE"] == null ? "" : drCode[0]["REASON_TERMINATE_CODE"].ToString();
                        }

                        // TERRESON is filled only when the reason matches a TER code row.
                        drCode = dtCode.Select("CODE='" + strReason + "' AND CATEGORY = 'TER'");
                        if (drCode.Length > 0) drFinal["TERRESON"] = drCode[0]["DESC"];

                        DataRow[] drEmpHr = dtEmpHours.Select("EMP_NO='" + drEmp["EMP_NO"].ToString() + "'");
                        // Takes NM_HRS from the first hours row. A blank value counts as 0, and
                        // non-numeric text makes double.Parse throw.
                        if (drEmpHr.Length > 0) nrhrsam = drEmpHr[0]["NM_HRS"].ToString().Trim() == "" ? 0 : double.Parse(drEmpHr[0]["NM_HRS"].ToString().Trim());

                        // One adapter call is made per employee, using the shared connection. The
                        // value ends up in PH_ENCASH_RATE, not in any peak-amount column.
                        phpeakamt = adpLORREVEX.GetPhEncashRate(drEmp["EMP_NO"].ToString().Trim(), base.DbConn);

                        #endregion Generate Additional Employee Info

                        // Each test below is independent, so one transaction can feed several
                        // totals. For example, PH1.0C adds to ph and phhrs but is kept out of ot,
                        // while 7D1.0C goes to add and not to ot. Blank amounts count as 0.
                        foreach (DataRow dr in dtTrans.Rows)
                        {

                            string strPayCode = dr["PAYCODE"].ToString().Trim();
                            string strCycle = dr["CYCLE"].ToString().Trim();

                            #region ADD @ OCT2019 MOM REPORT
                            // temp sums AMT_EE for the pay codes listed in grosswage_mom; it is
                            // subtracted from gross after the loop.
                            if (rdoGrossWageMOM.Checked)
                            {
                                if (listPaycode_MOM.Contains(strPayCode))
                                    temp += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }
                            #endregion

                            if (strPayCode == "GROSS_WAGE")
                            {
                                gross += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "21" || strPayCode == "70")
                            {
                                trans += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            // Bonus takes codes starting with BONU, and PB, when TRANSTYPE is
                            // ALLOW, plus RETBONUS whatever its type. The BONU test reads the
                            // untrimmed PAYCODE.
                            if (((dr["PAYCODE"].ToString().StartsWith("BONU") || strPayCode == "PB") && dr["TRANSTYPE"].ToString().Trim() == "ALLOW") || strPayCode == "RETBONUS")
                            {
                                bon += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "95")
                            {
                                hou += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            // The CPFEMP row supplies the employer share from AMT_ER here and the
                            // employee share from AMT_EE in the next test.
                            if (strPayCode == "CPFEMP")
                            {
                                cpfer += dr["AMT_ER"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_ER"].ToString().Trim());
                            }

                            if (strPayCode == "CPFEMP")
                            {
                                cpfee += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "TOTAL_CPF")
                            {
                                totalcpf += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            // SDF is taken from the employer amount, AMT_ER, not from AMT_EE.
                            if (strPayCode == "SDF")
                            {
                                sdf += dr["AMT_ER"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_ER"].ToString().Trim());
                            }

                            // Overtime amounts and their FREQUENCY hours are summed for every
                            // OVERTIME row except PH1.0C and 7D1.0C.
                            if (dr["TRANSTYPE"].ToString().Trim() == "OVERTIME" && strPayCode != "PH1.0C" && strPayCode != "7D1.0C")
                            {
                                ot += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                                othrs += dr["FREQUENCY"].ToString().Trim() == "" ? 0 : double.Parse(dr["FREQUENCY"].ToString().Trim());
                            }

                            if (strPayCode == "PH" || strPayCode == "PH1.0C" || strPayCode == "&PHDAY1")
                            {
                                ph += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            // PH hours come only from PH1.0C frequencies, and they are used for
                            // PH_HR only when PAY_TYPE is HR1.
                            if (strPayCode == "PH1.0C")
                            {
                                phhrs += dr["FREQUENCY"].ToString().Trim() == "" ? 0 : double.Parse(dr["FREQUENCY"].ToString().Trim());
                            }

                            if (strPayCode == "19")
                            {
                                split += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "73")
                            {
                                shift += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "PREMIUM" || strPayCode == "PRE_BREAKF" || strPayCode == "PRE_CLOSING" || strPayCode == "PRE_DINNER" || strPayCode == "PRE_LUNCH"
                                || strPayCode == "PRE_OPENING" || strPayCode == "PRE_SPECIAL")
                            {
                                prem += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "INC_WEEKEND" || strPayCode == "INC_FRIDAY" || strPayCode == "INC_EVEPH" || strPayCode == "INC_SUNDAY" || strPayCode == "INC_EVENING"
                                || strPayCode == "INC_MIDNIGHT" || strPayCode == "7D1.0C" || strPayCode == "1.0D Day" || strPayCode == "2.0D Day")
                            {
                                add += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "05" || strPayCode == "18")
                            {
                                refalw += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "11" || strPayCode == "16" || strPayCode == "93")
                            {
                                cash += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "23")
                            {
                                fmom += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "72")
                            {
                                rider += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "105")
                            {
                                docket += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "BASIC")
                            {
                                normal_amt += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "FWL")
                            {
                                levy += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "48")
                            {
                                pi += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "116")
                            {
                                cc += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "SUNSETALW")
                            {
                                sunset += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "INS_SUB_FT")
                            {
                                insfull += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "INS_SUB_NFT")
                            {
                                insnfull += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "TPT_SUB_NFT")
                            {
                                tspnfull += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            // D10 to D16 each group one code stem across its WKD, FRI, SAT and SUN
                            // suffixes, and D17 groups the EVE variant of every stem.
                            if (strPayCode == "PK_OPEN_WKD" || strPayCode == "PK_OPEN_FRI" || strPayCode == "PK_OPEN_SAT" || strPayCode == "PK_OPEN_SUN")
                            {
                                d10 += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "PK_BREA_WKD" || strPayCode == "PK_BREA_FRI" || strPayCode == "PK_BREA_SAT" || strPayCode == "PK_BREA_SUN")
                            {
                                d11 += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "PK_LUNC_WKD" || strPayCode == "PK_LUNC_FRI" || strPayCode == "PK_LUNC_SAT" || strPayCode == "PK_LUNC_SUN")
                            {
                                d12 += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "PK_TEA_WKD" || strPayCode == "PK_TEA_FRI" || strPayCode == "PK_TEA_SAT" || strPayCode == "PK_TEA_SUN")
                            {
                                d13 += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "PK_DINN_WKD" || strPayCode == "PK_DINN_FRI" || strPayCode == "PK_DINN_SAT" || strPayCode == "PK_DINN_SUN")
                            {
                                d14 += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "PK_SUPP_WKD" || strPayCode == "PK_SUPP_FRI" || strPayCode == "PK_SUPP_SAT" || strPayCode == "PK_SUPP_SUN")
                            {
                                d15 += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "PK_CLOS_WKD" || strPayCode == "PK_CLOS_FRI" || strPayCode == "PK_CLOS_SAT" || strPayCode == "PK_CLOS_SUN")
                            {
                                d16 += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "PK_OPEN_EVE" || strPayCode == "PK_BREA_EVE" || strPayCode == "PK_LUNC_EVE" || strPayCode == "PK_TEA_EVE" || strPayCode == "PK_DINN_EVE"
                                || strPayCode == "PK_SUPP_EVE" || strPayCode == "PK_CLOS_EVE")
                            {
                                d17 += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            // Only negative AMT_EE values count, from NPL_DAY rows or ALLOW rows
                            // other than CDAC, SINDA, MOSQ, EUCF, PB and BONU codes. DEDUCTIONS is
                            // therefore zero or negative: for example, -12.5 and -7.5 give -20.
                            if (dr["AMT_EE"].ToString().Trim() != "" && double.Parse(dr["AMT_EE"].ToString().Trim()) < 0)
                            {
                                if (dr["TRANSTYPE"].ToString().Trim() == "NPL_DAY" || (dr["TRANSTYPE"].ToString().Trim() == "ALLOW" && strPayCode != "CDAC" && strPayCode != "SINDA"
                                    && strPayCode != "MOSQ" && strPayCode != "EUCF" && strPayCode != "PB" && !dr["PAYCODE"].ToString().StartsWith("BONU")))
                                    deduct += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "LEAVEAMT")
                            {
                                lea += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "32")
                            {
                                RCIP += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "FTALW")
                            {
                                ftalw += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "GEL3ALW")
                            {
                                gel3 += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "GEL4ALW")
                            {
                                gel4 += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "124")
                            {
                                raalw += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "NETT_WAGE")
                            {
                                NETT_WAGE += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            // These three groups sum the same seven code stems under the OTH, CNY
                            // and HR suffixes, for OTH_PH_PEAK_AMT, CNY_PEAK_AMT and HARIRAYA_AMT.
                            if (strPayCode == "PK_BREA_OTH" || strPayCode == "PK_CLOS_OTH" || strPayCode == "PK_DINN_OTH" || strPayCode == "PK_LUNC_OTH" || strPayCode == "PK_OPEN_OTH"
                                || strPayCode == "PK_SUPP_OTH" || strPayCode == "PK_TEA_OTH")
                            {
                                otphpeakamt += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "PK_BREA_CNY" || strPayCode == "PK_CLOS_CNY" || strPayCode == "PK_DINN_CNY" || strPayCode == "PK_LUNC_CNY" || strPayCode == "PK_OPEN_CNY"
                                || strPayCode == "PK_SUPP_CNY" || strPayCode == "PK_TEA_CNY")
                            {
                                cnypeakamt += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }

                            if (strPayCode == "PK_BREA_HR" || strPayCode == "PK_CLOS_HR" || strPayCode == "PK_DINN_HR" || strPayCode == "PK_LUNC_HR" || strPayCode == "PK_OPEN_HR"
                                || strPayCode == "PK_SUPP_HR" || strPayCode == "PK_TEA_HR")
                            {
                                hariamt += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                            }


                            // The amount is kept separately by transaction cycle and overwritten
                            // rather than summed, so with several rows in one cycle the last one
                            // read wins.
                            if (strPayCode == "PH_ENCAS_NFT")
                            {
                                if (strCycle == "E")
                                {
                                    f15 = dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                                }

                                if (strCycle == "M")
                                {
                                    m9 = dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim());
                                }
                            }

                            if (strPayCode == "LOC_SUB_NFT")
                            {
                                locallowance += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim()); ;
                            }

                            if (strPayCode == "37") //FMRP
                            {
                                FMRP += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim()); ;
                            }

                            if (strPayCode == "131") //GELRP
                            {
                                GELRP += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim()); ;
                            }

                            if (strPayCode == "TRFALW")
                            {
                                TRANSFER_ALW += dr["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(dr["AMT_EE"].ToString().Trim()); ;
                            }
                        }//loop through trancation
                        // A DBNull PAY_TYPE becomes an empty string, so neither branch runs and
                        // PH_HR stays 0.
                        string strPayType = drFinal["PAY_TYPE"] == null ? "" : drFinal["PAY_TYPE"].ToString().Trim();
                        if (strPayType == "SN")
                        {
                            //Add @ Jun2020 - get Shiftworker PH Normal hours
                            if (drEmpHr.Length > 0)
                                if (drEmpHr[0]["WK_HRS2"] != null && drEmpHr[0]["WK_HRS2"] != DBNull.Value)
                                    phtotalhrs += Convert.ToDouble(drEmpHr[0]["WK_HRS2"]);
                        }
                        else if (strPayType == "HR1")
                        {
                            // For HR1 pay types, PH_HR is the total of the PH1.0C frequencies
                            // gathered in the loop.
                            phtotalhrs += phhrs;
                        }



                        // Example: GROSS_WAGE of 2000 with MOM-listed codes totalling 300 gives
                        // 1700; without the MOM option it stays 2000.
                        if (rdoGrossWageMOM.Checked)
                            drFinal["GrossWage"] = gross - temp;
                        else
                            drFinal["GrossWage"] = gross;

                        // Every computed column is written, so zero totals appear as 0 rather than
                        // DBNull.
                        drFinal["TRANSPORT_ALW"] = trans;
                        drFinal["Bonus"] = bon;
                        drFinal["HOUSING_ALW"] = hou;
                        drFinal["CPFER"] = cpfer;
                        drFinal["CPFEE"] = cpfee;
                        drFinal["TOTALCPF"] = totalcpf;
                        drFinal["SDF"] = sdf;
                        drFinal["OT"] = ot;
                        drFinal["OT_HR"] = othrs;
                        drFinal["PH_AMT"] = ph;
                        drFinal["PH_HR"] = phtotalhrs;
                        drFinal["SPLIT_SHIFT_AMT"] = split;
                        drFinal["SHIFT"] = shift;
                        drFinal["RIDER_ALLDAY_ALW"] = raalw;
                        drFinal["FT_ALW"] = ftalw;
                        drFinal["GEL3ALW"] = gel3;
                        drFinal["GEL4ALW"] = gel4;
                        drFinal["PREM_AMT"] = prem;
                        drFinal["ADD_ALW"] = add;
                        drFinal["PRODUCTIVITY_INC_ALW"] = pi;
                        drFinal["CORE_CREW_INC_ALW"] = cc;
                        drFinal["SUNSET_ALW"] = sunset;
                        drFinal["INSURANCE_SUBSIDY_FULL"] = insfull;
                        drFinal["INSURANCE_SUBSIDY_NON_FULL"] = insnfull;
                        drFinal["TRANSPORT_SUBSIDY_NON_FULL"] = tspnfull;
                        drFinal["D10"] = d10;
                        drFinal["D11"] = d11;
                        drFinal["D12"] = d12;
                        drFinal["D13"] = d13;
                        drFinal["D14"] = d14;
                        drFinal["D15"] = d15;
                        drFinal["D16"] = d16;
                        drFinal["D17"] = d17;
                        drFinal["DEDUCTIONS"] = deduct;
                        drFinal["LEAVE_AMOUNT"] = lea;
                        drFinal["REF_ALW"] = refalw;
                        drFinal["CASH_ALW"] = cash;
                        drFinal["FMOMO_ALW"] = fmom;
                        drFinal["RIDER_ALW"] = rider;
                        drFinal["DOCKET_VAR"] = docket;
                        drFinal["NORMAL_AMT"] = normal_amt;
                        drFinal["RCIP"] = RCIP;
                        drFinal["NETT_WAGE"] = NETT_WAGE;
                        drFinal["LEVY"] = levy;

                        drFinal["NORMAL_HR"] = nrhrsam;
                        // The page's cycle picks the PH encash amount: M uses m9, E uses f15, and
                        // F adds both. For example, 50 and 30 give 80. Any other value leaves it
                        // 0.
                        if (ddlCycle.SelectedItem.Value == "M")
                        {
                            phencash = m9;
                        }
                        else if (ddlCycle.SelectedItem.Value == "F" || ddlCycle.SelectedItem.Value == "E")
                        {
                            if (ddlCycle.SelectedItem.Value == "F") phencash = m9 + f15;
                            else phencash = f15;
                        }

                        drFinal["PH_ENCASH_AMT"] = phencash;
                        drFinal["PH_ENCASH_RATE"] = phpeakamt;
                        drFinal["OTH_PH_PEAK_AMT"] = otphpeakamt;
                        drFinal["CNY_PEAK_AMT"] = cnypeakamt;
                        drFinal["HARIRAYA_AMT"] = hariamt;
                        drFinal["LOCATION_AMT"] = locallowance;
                        drFinal["FMRP"] = FMRP;
                        drFinal["GELRP"] = GELRP;
                        drFinal["TRANSFER_ALW"] = TRANSFER_ALW;

                        // Only employees that reached this branch get a row in the report.
                        dtMain.Rows.Add(drFinal);
                    }


                    // Sent for every employee, including those skipped for having no transactions.
                    e.UpdateProgress(intPercent, "Processing @" + intRecordCount.ToString() + " Employee Code : " + drEmp["EMP_NO"].ToString() + " - OK\r\n");

                }//foreach
                #endregion
                e.UpdateProgress(intPercent, "Please wait, file generating in progress");

                // dtMain is added under the name Result, which CreateAdditionalDataColumn gave it.
                dsResult.Tables.Add(dtMain);

                // The connection is closed before file generation, which needs no further queries.
                base.CloseDB();

                //generate teamplate template details
                if (dsResult != null)
                {
                    // A copy is added because a DataTable can belong to only one DataSet, and the
                    // original still belongs to dsTemplate.
                    DataTable dt = dsTemplate.Tables["Header"].Copy();
                    dt.TableName = "Header";
                    dsResult.Tables.Add(dt);
                }

                strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> Start File Generation...");
                // Writes the workbook to the user's file under upload. Nothing is returned to the
                // browser here.
                GenerateFile(dsResult, reportFormat);
                strCurTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(strCurTime + " >> End File Generation...");
                Log("Demo report generated." + sb, null);

            }
            catch (Exception ex)
            {
                // The original exception is passed to Log, so its type and stack are recorded
                // there, while the rethrown exception keeps only the message.
                if (ex.Message != null) e.UpdateProgress(0, "File generation failed. Error:" + ex.Message.ToString());
                Log("Demo Report Failed to generate", ex);
                Log(sb.ToString(), null);
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region GENERATE EXPORT FILE

        /// <summary>
        /// download the generated excel file
        /// </summary>
        protected void btnHiddenLoadReport_Click(object sender, EventArgs e)
        {
            try
            {

                // The file name must match the one GenerateFile used, including the general
                // fallback when there is no LoginToken.
                string strUserLogin = "general";
                if (Session["LoginToken"] != null)
                {
                    strUserLogin = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
                }

                string upload = Server.MapPath("../upload/");
                string ActualFilePath = upload + "Demographic_" + strUserLogin + ".xlsx";

                // If no generated file exists, nothing is written and the normal page response
                // goes out.
                if (File.Exists(ActualFilePath))
                {
                    long strStart = 0;
                    FileInfo toDownload = new FileInfo(ActualFilePath);
                    long lngFileLength = toDownload.Length;
                    // Clearing removes any buffered page output, so only the workbook goes to the
                    // browser. The next statement returns TokenValue as a fileDownloadToken
                    // cookie.
                    Response.Clear();

                    //set CK on fileDownloadToken
                    Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "DemographicReport.xlsx");
                    Response.AddHeader("Content-Length", lngFileLength.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    // Sends the whole file from offset 0 up to its measured length.
                    Response.WriteFile(ActualFilePath, strStart, lngFileLength);
                    Response.Flush();
                    // The file is deleted after flushing, so a repeat click finds nothing until
                    // the report is generated again.
                    File.Delete(ActualFilePath); //delete existing
                    // Response.End stops the request by raising ThreadAbortException, which passes
                    // through the catch below.
                    Response.End();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// GENERATE EXCEL FILE
        /// </summary>
        /// <param name="dsResult">dataset</param>
        /// <param name="reportFormat">report format</param>
        private void GenerateFile(DataSet dsResult, ReportFormat reportFormat)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string path = GetFileName();
                string strUserLogin = "general";
                if (Session["LoginToken"] != null)
                {
                    strUserLogin = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
                }

                // The template is opened and the tables registered only when dsResult is non-null.
                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (dsResult != null)
                    {
                        xls.Open(MapPath(path));
                        // AddTable with a DataSet exposes each table under its own name, here
                        // Result and Header.
                        fr.AddTable(dsResult);
                    }

                    // The company name comes from the session company, and the title from the
                    // selected period. Month gets the cycle's display text, Days, Months, Years
                    // and Time come from the server clock, and QuerySelection falls back to ALL.
                    fr.SetValue("CompanyName", GetCompanyName());
                    fr.SetValue("Title", "DEMOGRAPHIC REPORT AS AT " + GetMonthAndYear());
                    fr.SetValue("UserId", EPayrollSession.sUserId);
                    fr.SetValue("Month", ddlCycle.SelectedItem.Text);
                    fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                    fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                    fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                    fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                    fr.SetValue("QuerySelection", (!string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL"));

                    // Run fills the opened template in memory.
                    fr.Run(xls);

                    using (MemoryStream pdfMemoryStream = new MemoryStream())
                    {
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        // The workbook is saved as .xlsx regardless of the .xls template it was
                        // opened from.
                        xls.Save(pdfMemoryStream, TFileFormats.Xlsx);
                        // Save leaves the stream at its end, so the position is reset or CopyTo
                        // would write nothing.
                        pdfMemoryStream.Position = 0;
                        string upload = Server.MapPath("../upload/");
                        // Each logged-in employee number gets its own file, for example
                        // Demographic_E001.xlsx. Sessions without a LoginToken share
                        // Demographic_general.xlsx.
                        string ActualFilePath = upload + "Demographic_" + strUserLogin + ".xlsx";

                        //overwriter
                        if (File.Exists(ActualFilePath))
                            File.Delete(ActualFilePath);

                        // FileMode.Create truncates any file still present, in addition to the
                        // delete just above.
                        using (FileStream file = new FileStream(ActualFilePath, FileMode.Create, FileAccess.Write))
                        {
                            pdfMemoryStream.CopyTo(file);
                            file.Close();
                        }
                        pdfMemoryStream.Close();
                        pdfMemoryStream.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region USER EVENT

        /// <summary>
        /// BUTTON EXPORT CLICK EVENT
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs the whole export as the progress bar's task. GetPageValue comes first because
        /// ExportReport reads the reportUtil it creates, and any exception is passed on to the
        /// progress bar's caller.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            try
            {
                GetPageValue();
                ExportReport(ReportFormat.Excel, e);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
