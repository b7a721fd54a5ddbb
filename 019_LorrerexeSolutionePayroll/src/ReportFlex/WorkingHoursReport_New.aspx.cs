/*
 * Builds a working-hours payroll report, either detailed or summary, as an Excel file that the
 * user downloads afterwards. On the first page load the filter dropdowns are filled from code and
 * company lists. When the progress bar task runs, GetPageValue copies the filters into the
 * reportUtil field, and ExportReport then loads employee, pay, time-attendance, department,
 * allowance, pay-engine and leave data. ExportReport computes amounts for each time-attendance
 * row, sorts the rows, and for the summary type groups them per employee. GenerateFile fills a
 * FlexCel template and writes WorkingHour_<login employee number>.xlsx to the upload folder, and
 * btnHiddenLoadReport_Click later streams that same path and deletes it. GetPageValue must run
 * before ExportReport, because reportUtil is read all the way down to GetMonthAndYear.
 */
using AjaxControlToolkit;
using EO.Web;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BAL;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class New_WorkingHoursReport : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        User user = new User();
        /// <summary>
        /// Filter holder handed to every data loader. Page_Load refreshes its XQuery, UQuery and
        /// WQuery on each request, and ExportReport adds CompanyCode from the login session.
        /// </summary>
        Query query = new Query();
        Cycle cycle = new Cycle();
        Code code = new Code();
        EmployeeService.EmployeeBALClient employeeBAL = new EmployeeService.EmployeeBALClient();
        CompanyService.CompanyBALClient companyBAL = new CompanyService.CompanyBALClient();
        PeriodService.PeriodBALClient periodBAL = new PeriodService.PeriodBALClient();
        /// <summary>
        /// Both tokens are re-read in Page_Load on every request. accesstoken goes to the service
        /// clients and accesstokenDB goes to the pay engine.
        /// </summary>
        AccessTokenDB accesstokenDB;
        AccessToken accesstoken;
        /// <summary>
        /// Assigned only on the first load and not read elsewhere in this class.
        /// </summary>
        BO.Period periodObj;
        /// <summary>
        /// Created in BindDDL just before its single call.
        /// </summary>
        CodeService.CodeBALClient codeBAL;

        ReportService.ReportBALClient ReportBAL = new ReportService.ReportBALClient();
        List<Period> periodlst = new List<Period>();
        List<Employee> emplst = new List<Employee>();
        List<Department> deplst = new List<Department>();

        /// <summary>
        /// Created fresh by GetPageValue on each report run. ExportReport, GetMonthAndYear and
        /// GenerateFile all read it, so none of them may run before GetPageValue.
        /// </summary>
        private ReportUtility reportUtil;

        /// <summary>
        /// Tokens and query restrictions are refreshed on every request. Dropdown binding and the
        /// progress bar reset happen only on the first load, so user selections survive postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            accesstokenDB = GetAccessTokenDB();

            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = ReportEngine.UQuery();
            query.WQuery = ReportEngine.HideWage();

            if (!this.IsPostBack)
            {
                periodObj = new BO.Period();

                periodObj.Value = LoginSession.Period;

                // Maximum 100 is also the scale for the per-row percentage that ExportReport
                // computes.
                pbProcessStatus.Value = 0;
                pbProcessStatus.Maximum = 100;

                BindDDL();
            }
        }

        #region Select Value from DB

        /// <summary>
        /// Fetches the codes of all six categories in a single service call and hands the one table
        /// to LoadCodeAndBindDropDown once per category, then binds the company list.
        /// </summary>
        protected void BindDDL()
        {
            DataTable dt = new DataTable();

            BO.Code aCode = new BO.Code();
            codeBAL = new CodeService.CodeBALClient();
            // Six category codes joined by ',' so one LoadAllCodeByCategoryIn call returns the
            // rows for every dropdown. The CATEGORY column then tells them apart.
            aCode.Category.Code = "DEP','CST','DIV','SEC','CAT','OCU";

            dt = codeBAL.LoadAllCodeByCategoryIn(aCode, accesstoken).Tables[0];

            LoadCodeAndBindDropDown(dt, mtsddlDepartment, "DEP");
            LoadCodeAndBindDropDown(dt, mtsddlCostCentre, "CST");
            LoadCodeAndBindDropDown(dt, mtsddlDivision, "DIV");
            LoadCodeAndBindDropDown(dt, mtsddlSection, "SEC");
            LoadCodeAndBindDropDown(dt, mtsddlCategory, "CAT");
            LoadCodeAndBindDropDown(dt, mtsddlOccupation, "OCU");

            BindCompany();
        }

        /// <summary>
        /// Keeps only the rows whose trimmed, upper-cased CATEGORY equals CodeType, sets an
        /// ascending sort on the second column, removes "NONE" codes for CAT and CLS, and binds
        /// DESC as text and CODE as value. When no row matches, the dropdown is left unbound.
        /// </summary>
        private void LoadCodeAndBindDropDown(DataTable dt, MultiSelectDropDownList ddl, string CodeType)
        {
            EnumerableRowCollection<DataRow> query = dt.AsEnumerable()
                .Where(myRow => myRow.Field<string>("CATEGORY").Trim().ToUpper() == CodeType);

            // CopyToDataTable throws on an empty sequence, so it runs only when at least one row
            // matched.
            if(query != null && query.Count() > 0)
            {
                DataTable sortedTable = query.CopyToDataTable();

                if (sortedTable.Rows.Count > 0)
                {
                    sortedTable.DefaultView.Sort = sortedTable.Columns[1].ColumnName + " " + "ASC";

                    if (CodeType == "CAT" || CodeType == "CLS")
                    {
                        // Walks backwards so that removing a row does not shift the rows still to
                        // be checked.
                        for (int i = sortedTable.Rows.Count - 1; i >= 0; i--)
                        {
                            DataRow dr = sortedTable.Rows[i];
                            if (dr["CODE"].ToString().Trim().ToUpper() == "NONE") dr.Delete();
                        }
                    }

                    ddl.TextFieldName = "[DESC]";
                    ddl.ValueFieldName = "CODE";
                    ddl.DataBind(sortedTable);
                }
            }
        }

        /// <summary>
        /// Binds the company dropdown so each entry shows a name with its code in brackets while
        /// the value stays the company code.
        /// </summary>
        protected void BindCompany()
        {
            CompanyService.CompanyBALClient companyBAL = new CompanyService.CompanyBALClient();

            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";

            DataTable dt = companyBAL.LoadCodeandName(accesstoken).Tables[0];
            DataColumn dcCompany = dt.Columns.Add("Show");

            // Computed column made of the second column followed by the first column in brackets.
            // For example, first column "A01" and second column "Alpha" give "Alpha [A01]".
            dcCompany.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

            mtsddlCompany.DataBind(dt);
        }

        #endregion

        #region Save Value on Page
        /// <summary>
        /// Copies the page filters into a new ReportUtility. The date text is read by position as
        /// dd/MM/yyyy, and empty date fields fall back to the login session period and cycle.
        /// </summary>
        private void GetPageValue()
        {
            reportUtil = new ReportUtility();
            reportUtil.ReportType = ddlReportType.SelectedValue;
            reportUtil.ReportName = (ddlReportType.SelectedValue == "DETAILED") ? "WorkingHour" : "WorkingHour_Summary";
            // "16/03/2024" gives "2024" + "03" = "202403". With no From date, the session period
            // is used.
            reportUtil.PERIODFROMTO = !string.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? txtDateFrom.Text.Substring(6, 4) + txtDateFrom.Text.Substring(3, 2) : LoginSession.Period;
            reportUtil.PeriodFrom = !string.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? txtDateFrom.Text.Substring(6, 4) + txtDateFrom.Text.Substring(3, 2) : LoginSession.Period;
            // Holds only the year, for example "2024", or the first four characters of the session
            // period.
            reportUtil.PeriodTo = !string.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? txtDateFrom.Text.Substring(6, 4) : LoginSession.Period.Substring(0, 4);

            // An empty selection means no filter, so every item in the list is checked before its
            // value is read below.
            if (string.IsNullOrEmpty(mtsddlDepartment.Value))
                mtsddlDepartment.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCostCentre.Value))
                mtsddlCostCentre.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlDivision.Value))
                mtsddlDivision.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlSection.Value))
                mtsddlSection.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCategory.Value))
                mtsddlCategory.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlOccupation.Value))
                mtsddlOccupation.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCompany.Value))
                mtsddlCompany.ClickOnCheckAll(true);

            // The day picks the half-month cycle: days 1–15 give "M" and later days give "E". For
            // example, "16/03/2024" gives "E".
            reportUtil.Cycle = !string.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? Int32.Parse(txtDateFrom.Text.Substring(0, 2)) <= 15 ? "M" : "E" : LoginSession.Cycle;
            // Quotes are doubled first and commas are then turned into "','", so "A,B" becomes
            // "A','B". Reversing the order would double the quotes that were just inserted.
            reportUtil.DEPFROMTO = mtsddlDepartment.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.CSTFROMTO = mtsddlCostCentre.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.DIVFROMTO = mtsddlDivision.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.SECFROMTO = mtsddlSection.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.CATFROMTO = mtsddlCategory.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.OCUFROMTO = mtsddlOccupation.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.Company = mtsddlCompany.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.profilecode = "DEFAULT";
            // The summary type puts DEPARTMENT_CODE ahead of the chosen order column.
            reportUtil.OrderBy = (ddlReportType.SelectedValue == "DETAILED") ? ddlOrderBy.SelectedValue : " DEPARTMENT_CODE, " + ddlOrderBy.SelectedValue;
            // An empty date becomes DateTime.MinValue. Non-empty text goes through
            // Convert.ToDateTime.
            reportUtil.startDate = string.IsNullOrEmpty(txtDateFrom.Text) ? default(DateTime) : Convert.ToDateTime(txtDateFrom.Text);
            reportUtil.endDate = string.IsNullOrEmpty(txtDateTo.Text) ? default(DateTime) : Convert.ToDateTime(txtDateTo.Text);
        }

        #endregion

        #region Value
        /// <summary>
        /// Looks up the display name of the company in the session's EPayrollToken, with the code
        /// upper-cased, and returns it for the report header.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyService.CompanyBALClient browser = new CompanyService.CompanyBALClient();

            Company company = new Company();
            company.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return browser.LoadNamebyCode(company, accesstoken);
        }

        /// <summary>
        /// Relative template path chosen by report type. GenerateFile resolves it with MapPath.
        /// </summary>
        private string GetFileName()
        {
            return (ddlReportType.SelectedValue == "DETAILED") ? @"../upload/reportflex/WorkingHoursReport_New.xls" : @"../upload/reportflex/WorkingHoursReport_New_Summary.xls";
        }

        /// <summary>
        /// Turns PERIODFROMTO, whose first four characters are the year and last two the month,
        /// into words. For example, "202403" gives "MARCH 2024". A month outside 1–12 gives "
        /// 2024", and a non-numeric month makes int.Parse throw.
        /// </summary>
        private string GetMonthAndYear()
        {
            string year = reportUtil.PERIODFROMTO.Substring(0, 4);
            string month = reportUtil.PERIODFROMTO.Substring(reportUtil.PERIODFROMTO.Length - 2);
            int numberInMonth = int.Parse(month);
            string monthInWord;

            switch (numberInMonth)
            {
                case 1: monthInWord = "JANUARY"; break;
                case 2: monthInWord = "FEBRUARY"; break;
                case 3: monthInWord = "MARCH"; break;
                case 4: monthInWord = "APRIL"; break;
                case 5: monthInWord = "MAY"; break;
                case 6: monthInWord = "JUNE"; break;
                case 7: monthInWord = "JULY"; break;
                case 8: monthInWord = "AUGUST"; break;
                case 9: monthInWord = "SEPTEMBER"; break;
                case 10: monthInWord = "OCTOBER"; break;
                case 11: monthInWord = "NOVEMBER"; break;
                case 12: monthInWord = "DECEMBER"; break;
                default: monthInWord = ""; break;
            }

            return monthInWord + " " + year;
        }
        #endregion

        #region Export Report

        /// <summary>
        /// Runs the whole report. It loads each source table while reporting progress, builds one
        /// output row per time-attendance row, sorts the rows, aggregates them per employee for the
        /// summary type, and hands the data set to GenerateFile. Any failure is shown in the
        /// progress bar, logged with the timing log in sb, and rethrown.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ProgressTaskEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                DbConn.Timeout = 0;

                string ReportCreateTime = DateTime.Now.ToString("yyyyMMddHHmmss");

                DataSet ds = new DataSet();
                DataTable dtResult;
                // ReportName comes from GetPageValue and is either "WorkingHour" or
                // "WorkingHour_Summary". The "WorkingHourAudit" checks below are therefore true
                // for both types.
                bool isSummary = reportUtil.ReportName == "WorkingHour_Summary";
                // The connection opened here is shared by every loader and by the per-row PH
                // encash lookup. It is closed only after the row loop.
                OpenDB();

                Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter BAL = new Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter();
                LorrevexDAL lorrevexDAL = new LorrevexDAL();

                reportUtil.UserID = EPayrollSession.sUserId;
                query.CompanyCode = LoginSession.Company;

                DataTable dtEmpno;
                DataTable dtEmpInfo;
                DataTable dtLeave = new DataTable();
                DataTable dtPhtrx;

                DataTable dtTmsTrx;

                DataTable dtTmsTrxJob;

                DataTable dtEngineID;
                DataTable dtDep;
                DataTable dtLocAllw;
                IEnumerable<EmpRecurrentAmt> empRecur = null;

                // Start of the pay-transaction window. For a start date of 16/03/2024 this is
                // 16/09/2023, so periods "202309" to "202403" are loaded.
                DateTime sixMonthsAgo = reportUtil.startDate.AddMonths(-6);
                // One name per user and company, passed to every loader that takes it. For user
                // "AB C" and company "X1" the name is "#AB_CX1_EMP_WORKINGHOURS_LORREVEX".
                string tempTableName = "#" + reportUtil.UserID.Replace(" ", "_").Trim() + query.CompanyCode.Trim() + "_EMP_WORKINGHOURS_LORREVEX";

                dtEmpno = GetDataTableWithProgress(() => BAL.LoadEmpNoForWorkingHourReport(reportUtil, query, DbConn), e, "Employee", sb);
                // Employee numbers are trimmed and joined in the same quoted-list form as the
                // filters, for example "E1','E2".
                string EmpnoAll = string.Join("','", dtEmpno.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim()).ToArray());

                dtEmpInfo = GetDataTableWithProgress(() => BAL.GetEmployeeInfoForWorkingHourReport(EmpnoAll, reportUtil.PeriodFrom, tempTableName, DbConn), e, "Employee Info", sb);
                dtPhtrx = GetDataTableWithProgress(() => BAL.GetPhtxForWorkingHourReport(EmpnoAll, sixMonthsAgo.ToString("yyyyMM"), reportUtil.startDate.ToString("yyyyMM"), tempTableName, DbConn), e, "Pay Transaction", sb);
                dtTmsTrx = GetDataTableWithProgress(() => BAL.GetTmsTrxOrTmsTrxJobForWorkingHourReport("TMS_TRANS", EmpnoAll, reportUtil.startDate.ToString("yyyyMMdd"), reportUtil.endDate.ToString("yyyyMMdd"), tempTableName, DbConn), e, "TMS Transaction", sb);
                dtTmsTrxJob = GetDataTableWithProgress(() => BAL.GetTmsTrxOrTmsTrxJobForWorkingHourReport("TMS_TRANS_JOB", EmpnoAll, reportUtil.startDate.ToString("yyyyMMdd"), reportUtil.endDate.ToString("yyyyMMdd"), tempTableName, DbConn), e, "TMS Transaction Job", sb);
                dtDep = GetDataTableWithProgress(() => BAL.GetDepTableForWorkingHourReport(DbConn), e, "Department code", sb);
                dtLocAllw = GetDataTableWithProgress(() => lorrevexDAL.GetLocAllwRateLORREVEX(DbConn), e, "Location Allowance Rate", sb);

                SingaporePayEngineBAL EngineBAL = new SingaporePayEngineBAL();
                FilterBy filterBy = new FilterBy();

                filterBy.EmpNo = EmpnoAll;
                filterBy.Period.Value = reportUtil.PERIODFROMTO;
                filterBy.Period.Year = reportUtil.PERIODFROMTO.Substring(0, 4);
                filterBy.Period.sCycle = reportUtil.Cycle;
                filterBy.Code = reportUtil.profilecode;

                // The pay engine runs for the same employees, period, cycle and "DEFAULT" profile.
                // Its rows supply HOURLY_RATE, BASIC, OT15, OT10, RD10 and RE20 for the amount
                // formulas.
                dtEngineID = GetDataTableWithProgress(() => EngineBAL.ProcessForReport(filterBy, accesstokenDB, DbConn).Tables[0], e, "Pay Engine", sb);

                if (reportUtil.ReportName != "WorkingHourAudit")
                {
                    dtLeave = GetDataTableWithProgress(() => BAL.GetLeaveAmount(reportUtil, query, DbConn), e, "Leave Amount", sb);
                }

                if (isSummary)
                {
                    DataTable dtEmpAmt = GetDataTableWithProgress(() => BAL.GetRecurrentForWorkingHourReport(reportUtil, tempTableName, EmpnoAll, query, DbConn), e, "Recurrent Amount", sb);
                    // One entry per employee: AMT sums the non-negative amounts and AMT_DED sums
                    // the non-positive ones. For example, 100, -30 and 50 give AMT 150 and AMT_DED
                    // -30. The query is deferred, so it runs again each time empRecur is
                    // enumerated.
                    empRecur = dtEmpAmt.AsEnumerable()
                        .GroupBy(row => row.Field<string>("EMP_NO").Trim())
                        .Select(grp => new EmpRecurrentAmt
                        {
                            EMP_NO = grp.Key,
                            AMT = grp.Where(a => a.Field<double>("AMT") >= 0).Sum(a => Double.Parse(a["AMT"].ToString())),
                            AMT_DED = grp.Where(a => a.Field<double>("AMT") <= 0).Sum(a => Double.Parse(a["AMT"].ToString()))
                        });
                }

                // Sets the output columns. Only source columns with these names are copied into
                // each row, and RECUR_AMT and RECUR_AMT_DED exist only for the summary type.
                DataTable dtFinalResult = CreateDatatableForReportColumns(isSummary);

                LogTransaction("All Emp", "Sub E and M", e, sb, 0);

                // Pay transactions in cycle "E" of the start period are dropped before the SUB_E
                // and SUB_M totals are built, so they count in neither total. If every row is
                // dropped, an empty table with the same columns is used instead.
                EnumerableRowCollection<DataRow> PeriodPhtrx = dtPhtrx.AsEnumerable().Where(row => ISNULL(row["PERIOD"], "").Trim() == reportUtil.startDate.ToString("yyyyMM") && ISNULL(row["CYCLE"], "").Trim() == "E");

                // Except compares rows by their column values and yields each distinct row once,
                // so rows identical in every column are kept as one.
                IEnumerable<DataRow> remainingPhtrx = dtPhtrx.AsEnumerable().Except(PeriodPhtrx, DataRowComparer.Default).ToList();
                // CopyToDataTable throws on an empty sequence, so Clone supplies an empty table
                // with the same schema.
                dtPhtrx = remainingPhtrx.Any() ? remainingPhtrx.CopyToDataTable() : dtPhtrx.Clone();

                // One row per distinct EMPCODE. The new SUB_E and SUB_M columns start as DBNull.
                DataTable dtSubm = new DataView(dtPhtrx).ToTable(true, "EMPCODE");
                dtSubm.Columns.Add("SUB_E", typeof(decimal));
                dtSubm.Columns.Add("SUB_M", typeof(decimal));

                // Splits each remaining transaction between the two totals. With a start month of
                // 202403: a 202309 "M" row adds only to SUB_E, a 202403 "M" row adds only to
                // SUB_M, and any other row, such as 202312 "E", adds to both. So SUB_E and SUB_M
                // cover windows offset by one half-month cycle.
                foreach (DataRow phtrxRow in dtPhtrx.Rows)
                {
                    decimal addToSubE = 0;
                    decimal addToSubM = 0;
                    string period = ISNULL(phtrxRow["PERIOD"], String.Empty);
                    string phtrxCycle = ISNULL(phtrxRow["CYCLE"], String.Empty).Trim();
                    // A null AMT_EE counts as zero.
                    decimal amtEE = Convert.ToDecimal(ISNULL(phtrxRow["AMT_EE"], 0d));

                    if (period == sixMonthsAgo.ToString("yyyyMM") && phtrxCycle.ToUpper() == "M"){
                        addToSubE += amtEE;
                    }
                    else if (period == reportUtil.startDate.ToString("yyyyMM") && phtrxCycle.ToUpper() == "M")
                    {
                        addToSubM += amtEE;
                    }
                    else{
                        addToSubE += amtEE;
                        addToSubM += amtEE;
                    }

                    // dtSubm was built from these same rows, so each transaction finds its
                    // employee's row.
                    DataRow dr = dtSubm.AsEnumerable().SingleOrDefault(row => row["EMPCODE"].ToString().Trim() == ISNULL(phtrxRow["EMPCODE"], String.Empty).Trim());
                    // The DBNull starting value is treated as zero on the first addition.
                    dr["SUB_E"] = ISNULL(dr["SUB_E"], decimal.Zero) + addToSubE;
                    dr["SUB_M"] = ISNULL(dr["SUB_M"], decimal.Zero) + addToSubM;
                }

                LogTransaction("All Emp", "LON IDN", e, sb, 0);

                // Marks each job row "P" when its LON_STORE equals the employee's department and
                // "L" otherwise. This must happen before the Union below, which compares rows by
                // value and carries the flag into the combined rows.
                foreach (DataRow row in dtTmsTrxJob.Rows)
                {
                    DataRow selectedEmp = dtEmpInfo.AsEnumerable().FirstOrDefault(empRow => empRow["EMP_NO"].ToString().Trim() == row["EMP_NO"].ToString().Trim());

                    row["LON_IDN"] = (selectedEmp["DEPARTMENT_CODE"].ToString().Trim() == row["LON_STORE"].ToString().Trim()) ?
                        "P" : "L";
                }

                // Combines plain and job time rows. The plain rows come first, and a row whose
                // values are identical in every column appears once.
                IEnumerable<DataRow> TmsTrxCombine = dtTmsTrx.AsEnumerable().Union(dtTmsTrxJob.AsEnumerable(), DataRowComparer.Default);
                int totalTmsTrxCount = TmsTrxCombine.Count();
                int percentage = 0;
                int count = 0;
                Lorrerex.eSolution.ePayroll.Adapter.LORREVEXAdapter lorrevexAdapter = new Lorrerex.eSolution.ePayroll.Adapter.LORREVEXAdapter();
                // Based on the report start day, as in GetPageValue. It chooses between SUB_E and
                // SUB_M for every employee.
                string currentCycle = reportUtil.startDate.Day <= 15 ? "M" : "E";

                foreach (DataRow tmsRow in TmsTrxCombine)
                {
                    string empNo = ISNULL(tmsRow["EMP_NO"], string.Empty).Trim();
                    DataRow selectedEmp = dtEmpInfo.AsEnumerable().FirstOrDefault(empRow => empRow["EMP_NO"].ToString().Trim() == empNo);
                    DataRow selectedSubm = dtSubm.AsEnumerable().FirstOrDefault(subRow => subRow["EMPCODE"].ToString().Trim() == empNo);
                    DataRow selectedEngineEmp = dtEngineID.AsEnumerable().FirstOrDefault(engineRow => engineRow["EMP_NO"].ToString().Trim() == empNo);
                    // The department row's N2CLAIM is the location category code. That code
                    // selects the allowance row whose N1CLAIM holds the rate.
                    DataRow selectedDep = dtDep.AsEnumerable().FirstOrDefault(depRow => depRow["CODE"].ToString().Trim() == selectedEmp["DEPARTMENT_CODE"].ToString().Trim());

                    DataRow selectedLocAllw = (selectedDep != null) ? dtLocAllw.AsEnumerable().FirstOrDefault(drLocAllwRow => drLocAllwRow["CODE"].ToString().Trim() == selectedDep["N2CLAIM"].ToString().Trim()) : null;

                    decimal ot15Hours = Convert.ToDecimal(tmsRow["OT15"]);
                    decimal norHours = Convert.ToDecimal(tmsRow["NOR_HR"]);
                    DataView LeaveAmountDt = null;
                    count += 1;
                    // Progress scaled to the bar maximum. Row 50 of 200 gives 50/200 × 100 = 25.
                    // The loop body never runs when there are no rows, so the division is never by
                    // zero.
                    percentage = Convert.ToInt32((Convert.ToDecimal(count) / Convert.ToDecimal(totalTmsTrxCount)) * (pbProcessStatus.Maximum));

                    LogTransaction(empNo, "Location Category", e, sb, percentage);

                    string locationCategory = string.Empty;
                    locationCategory = (selectedDep != null) ? ISNULL(selectedDep["N2CLAIM"], "").Trim() : "";

                    if (reportUtil.ReportName != "WorkingHourAudit")
                    {
                        LeaveAmountDt = new DataView(dtLeave);
                        // Quotes in the employee number are doubled to fit the RowFilter
                        // expression syntax.
                        LeaveAmountDt.RowFilter = "EMP_NO = '" + tmsRow["EMP_NO"].ToString().Trim().Replace("'", "''") + "'";
                    }

                    decimal LneraminPhEncashAmt = 0;
                    decimal LocAllwAmt = 0;
                    decimal LevAmt = 0;
                    decimal LevAmtDed = 0;

                    decimal PHIndAmt = 0;
                    decimal NormalAmt = 0;
                    decimal OT15Amt = 0;
                    decimal PhAmt = 0;
                    decimal DpAmt = 0;

                    decimal RecurAmt = 0;
                    decimal RecurAmtDed = 0;

                    LogTransaction(empNo, "PH Encash and Location Allowance", e, sb, percentage);
                    // One adapter call per time row, made on the still-open connection.
                    LneraminPhEncashAmt = Convert.ToDecimal(lorrevexAdapter.GetPhEncashRate(tmsRow["EMP_NO"].ToString().Trim(), DbConn));
                    // Rate times normal plus OT 1.5 hours. A rate of 2 with 8 normal and 2
                    // overtime hours gives 20. Without a matching allowance row the amount is
                    // zero.
                    LocAllwAmt = (selectedLocAllw != null) ? Convert.ToDecimal(ISNULL(selectedLocAllw["N1CLAIM"], "").Trim()) * (ot15Hours + norHours) : decimal.Zero;

                    // PH Ind Amt
                    if (Array.Exists(new string[] { "HRRT", "HRFM", "HRCO", "HRNC", "HRGE" }, element => element == selectedEmp["EMPLOYMENT_TYPE_CODE"].ToString().Trim())) {
                        LogTransaction(empNo, "PH IND AMT", e, sb, percentage);

                        decimal selectedEmpSalary = Convert.ToDecimal(ISNULL(selectedEmp["NEW_SALARY"], 0d));
                        // selectedSubm is null for an employee with no remaining pay transactions,
                        // and such an employee gets a subm of zero. The cycle comes from the
                        // report start day, not from the transaction row.
                        decimal subm = (selectedSubm == null) ? decimal.Zero : (currentCycle == "E") ? ISNULL(selectedSubm["SUB_E"], decimal.Zero) : ISNULL(selectedSubm["SUB_M"], decimal.Zero);

                        // Uses subm/66 only when it lies strictly between 4× and 8× the salary,
                        // otherwise 4× salary. With salary 10, subm 3960 gives 60, which lies
                        // between 40 and 80, so 60 is used. Subm 6600 gives 100, which is above
                        // 80, so the result is 40.
                        PHIndAmt = (selectedEmpSalary * 8 > subm / 66 && selectedEmpSalary * 4 < subm / 66) ? subm / 66 : selectedEmpSalary * 4;
                    }

                    // Normal, OT15, PH and DP
                    if (selectedEngineEmp != null)
                    {
                        LogTransaction(empNo, "Normal Amount", e, sb, percentage);
                        // "HR" types are paid normal hours at HOURLY_RATE. Others are paid at
                        // BASIC × 12 / HRS_WORK_PERYEAR. For example, BASIC 2000 with 2400 hours a
                        // year gives 10 per hour, so 8 hours give 80.00. decimal.Round uses
                        // banker's rounding.
                        if (selectedEmp.Field<string>("EMPLOYMENT_TYPE_CODE").Trim().Substring(0, 2) == "HR")
                            NormalAmt = decimal.Round(Convert.ToDecimal(tmsRow["NOR_HR"]) * Convert.ToDecimal(selectedEngineEmp["HOURLY_RATE"]), 2);
                        else
                            NormalAmt = decimal.Round(Convert.ToDecimal(tmsRow["NOR_HR"]) * (Convert.ToDecimal(selectedEngineEmp["BASIC"]) * 12) / Convert.ToDecimal(selectedEmp["HRS_WORK_PERYEAR"]), 2);

                        LogTransaction(empNo, "OT 15", e, sb, percentage);
                        // The TOP, MGT and G&A categories are not paid for OT 1.5 hours.
                        if (Array.Exists(new string[] { "TOP", "MGT", "G&A" }, element => element == selectedEmp.Field<string>("CATEGORY_CODE").Trim()))
                        {
                            OT15Amt = 0;
                        }
                        else
                        {
                            // Rounds to 6 places, then to 2 places with midpoints away from zero.
                            // For example, 0.5 × 10.25 = 5.125 becomes 5.13, where decimal.Round
                            // would give 5.12.
                            OT15Amt = Math.Round(Math.Round(Convert.ToDecimal(tmsRow["OT15"]) * Convert.ToDecimal(selectedEngineEmp["OT15"]), 6), 2, MidpointRounding.AwayFromZero);
                        }

                        LogTransaction(empNo, "PH AMOUNT", e, sb, percentage);

                        // PH hours are paid at the OT10 rate and PH days at RD10. PHIndAmt is
                        // added when PH_IND is non-blank and positive.
                        PhAmt = decimal.Round(Convert.ToDecimal(tmsRow["PH_HRS1"]) * Convert.ToDecimal(selectedEngineEmp["OT10"])
                            + Convert.ToDecimal(tmsRow["PH_DAY1"]) * Convert.ToDecimal(selectedEngineEmp["RD10"])
                            + (tmsRow["PH_IND"].ToString().Trim() != string.Empty && Convert.ToDecimal(tmsRow["PH_IND"]) > decimal.Zero ? PHIndAmt : decimal.Zero), 2);

                        // Non-"HR" types, whose PHIndAmt is always zero, instead get one extra
                        // RD10 day rate when PH_IND is exactly "1". With RD10 = 120, the amount
                        // rises by 120.
                        if (tmsRow["PH_IND"].ToString().Trim() == "1" && selectedEmp.Field<string>("EMPLOYMENT_TYPE_CODE").Trim().Substring(0, 2) != "HR")
                            PhAmt = decimal.Round(PhAmt + Convert.ToDecimal(selectedEngineEmp["RD10"]), 2);

                        // Dedicated-pay amount: DP hours at OT10, DP_DAY1 days at RD10 and DP_DAY2
                        // days at RE20, rounded to 2 places.
                        DpAmt = decimal.Round(Convert.ToDecimal(tmsRow["DP_HRS1"]) * Convert.ToDecimal(selectedEngineEmp["OT10"])
                            + Convert.ToDecimal(tmsRow["DP_DAY1"]) * Convert.ToDecimal(selectedEngineEmp["RD10"])
                            + Convert.ToDecimal(tmsRow["DP_DAY2"]) * Convert.ToDecimal(selectedEngineEmp["RE20"])
                            , 2);
                    }

                    if (reportUtil.ReportName != "WorkingHourAudit")
                    {
                        if (LeaveAmountDt.Count > 0)
                        {
                            LogTransaction(empNo, "LEAVE AMOUNT", e, sb, percentage);
                            if (LeaveAmountDt.Count > 0)
                            {
                                // Looks for leave rows on the same DATE string. If several match,
                                // the last one's values remain, and a blank amount counts as zero.
                                for (int innerLoop = 0; innerLoop < LeaveAmountDt.Count; innerLoop++)
                                {
                                    if (tmsRow["DATE"].ToString().Trim() == LeaveAmountDt[innerLoop]["DATE"].ToString().Trim())
                                    {
                                        LevAmt = decimal.Round(LeaveAmountDt[innerLoop]["LEV_AMT"].ToString() == string.Empty ? decimal.Zero : Convert.ToDecimal(LeaveAmountDt[innerLoop]["LEV_AMT"]), 2);
                                        LevAmtDed = decimal.Round(LeaveAmountDt[innerLoop]["LEV_AMT_DED"].ToString() == string.Empty ? decimal.Zero : Convert.ToDecimal(LeaveAmountDt[innerLoop]["LEV_AMT_DED"]), 2);
                                    }
                                }
                            }
                            else
                            {
                                LevAmt = 0;
                            }
                        }
                    }

                    if (isSummary)
                    {
                        LogTransaction(empNo, "Recurrent Amount", e, sb, percentage);
                        // An employee with no recurrent entries keeps zero for both amounts.
                        var recurRow = (empRecur.Where(recur  => recur.EMP_NO == empNo)).FirstOrDefault();
                        if (recurRow != null)
                        {
                            RecurAmt = Convert.ToDecimal(recurRow.AMT);
                            RecurAmtDed = Convert.ToDecimal(recurRow.AMT_DED);
                        }
                    }

                    decimal PK1Amt = 0;
                    decimal PK2Amt = 0;
                    decimal PK3Amt = 0;
                    decimal PK4Amt = 0;
                    decimal PK5Amt = 0;
                    decimal PK6Amt = 0;
                    decimal PK7Amt = 0;
                    decimal EVEAmt = 0;
                    decimal PH1Amt = 0;
                    decimal PH2Amt = 0;
                    decimal PH3Amt = 0;
                    decimal pk1amtAmt = 0;
                    decimal pk2amtAmt = 0;
                    decimal pk3amtAmt = 0;
                    decimal pk4amtAmt = 0;
                    decimal pk5amtAmt = 0;
                    decimal pk6amtAmt = 0;
                    decimal pk7amtAmt = 0;
                    decimal EVEAmtAmt = 0;
                    decimal PH1AmtAmt = 0;
                    decimal PH2AmtAmt = 0;
                    decimal PH3AmtAmt = 0;

                    LogTransaction(empNo, "Peak Incentives", e, sb, percentage);

                    // For PK1–PK7 the four day columns are summed. For example, PK3 with "HRS"
                    // gives PK3_WKD_HRS + PK3_FRI_HRS + PK3_SAT_HRS + PK3_SUN_HRS. For EVE and
                    // PH1–PH3 the seven PK columns are summed, for example PK1_EVE_HRS to
                    // PK7_EVE_HRS.
                    PK1Amt = AddPeakIncentivesByReportCol(tmsRow, "HRS", "PK1");
                    PK2Amt = AddPeakIncentivesByReportCol(tmsRow, "HRS", "PK2");
                    PK3Amt = AddPeakIncentivesByReportCol(tmsRow, "HRS", "PK3");
                    PK4Amt = AddPeakIncentivesByReportCol(tmsRow, "HRS", "PK4");
                    PK5Amt = AddPeakIncentivesByReportCol(tmsRow, "HRS", "PK5");
                    PK6Amt = AddPeakIncentivesByReportCol(tmsRow, "HRS", "PK6");
                    PK7Amt = AddPeakIncentivesByReportCol(tmsRow, "HRS", "PK7");
                    EVEAmt = AddPeakIncentivesByReportCol(tmsRow, "HRS", "EVE");
                    PH1Amt = AddPeakIncentivesByReportCol(tmsRow, "HRS", "PH1");
                    PH2Amt = AddPeakIncentivesByReportCol(tmsRow, "HRS", "PH2");
                    PH3Amt = AddPeakIncentivesByReportCol(tmsRow, "HRS", "PH3");
                    pk1amtAmt = AddPeakIncentivesByReportCol(tmsRow, "AMT", "PK1");
                    pk2amtAmt = AddPeakIncentivesByReportCol(tmsRow, "AMT", "PK2");
                    pk3amtAmt = AddPeakIncentivesByReportCol(tmsRow, "AMT", "PK3");
                    pk4amtAmt = AddPeakIncentivesByReportCol(tmsRow, "AMT", "PK4");
                    pk5amtAmt = AddPeakIncentivesByReportCol(tmsRow, "AMT", "PK5");
                    pk6amtAmt = AddPeakIncentivesByReportCol(tmsRow, "AMT", "PK6");
                    pk7amtAmt = AddPeakIncentivesByReportCol(tmsRow, "AMT", "PK7");
                    EVEAmtAmt = AddPeakIncentivesByReportCol(tmsRow, "AMT", "EVE");
                    PH1AmtAmt = AddPeakIncentivesByReportCol(tmsRow, "AMT", "PH1");
                    PH2AmtAmt = AddPeakIncentivesByReportCol(tmsRow, "AMT", "PH2");
                    PH3AmtAmt = AddPeakIncentivesByReportCol(tmsRow, "AMT", "PH3");

                    LogTransaction(empNo, "assign final value", e, sb, percentage);
                    DataRow dr = dtFinalResult.NewRow();

                    // Copies the time row's columns that the output also has, such as DATE, WDAY,
                    // the hours and LON_IDN.
                    foreach (DataColumn col in tmsRow.Table.Columns)
                    {
                        if (dtFinalResult.Columns.Contains(col.ColumnName))
                            dr[col.ColumnName] = tmsRow[col.ColumnName];
                    }

                    // Runs after the time-row copy, so employee values win where both tables share
                    // a column name. Strings are trimmed, and a DBNull string value is skipped,
                    // leaving the cell as it was.
                    foreach (DataColumn col in selectedEmp.Table.Columns)
                    {
                        if (dtFinalResult.Columns.Contains(col.ColumnName))
                        {
                            if (col.DataType == typeof(string))
                            {
                                if (selectedEmp[col.ColumnName] is string value)
                                {
                                    dr[col.ColumnName] = value.Trim();
                                }
                            }
                            else
                            {
                                dr[col.ColumnName] = selectedEmp[col.ColumnName];
                            }
                        }
                    }

                    dr["LOCATION_CATEGORY"] = locationCategory;
                    dr["PH_ENCASH_RATE"] = LneraminPhEncashAmt;
                    // Rate times normal plus OT 1.5 hours. A rate of 1.5 over 10 hours gives 15.
                    dr["PH_ENCASH_AMT"] = (ot15Hours + norHours) * LneraminPhEncashAmt;
                    dr["LOC_ALLW_AMT"] = LocAllwAmt;
                    dr["NOR_AMT"] = NormalAmt;
                    dr["OT15_AMT"] = OT15Amt;
                    dr["PH_AMT"] = PhAmt;
                    dr["DP_AMT"] = DpAmt;
                    dr["LEV_AMT"] = LevAmt;
                    dr["LEV_AMT_DED"] = LevAmtDed;
                    if (isSummary) {
                        dr["RECUR_AMT"] = RecurAmt;
                        dr["RECUR_AMT_DED"] = RecurAmtDed;
                    }

                    // D1–D11 hold the incentive hours and D13–D23 the matching amounts. No D12
                    // column is created.
                    dr["D1"] = PK1Amt;
                    dr["D2"] = PK2Amt;
                    dr["D3"] = PK3Amt;
                    dr["D4"] = PK4Amt;
                    dr["D5"] = PK5Amt;
                    dr["D6"] = PK6Amt;
                    dr["D7"] = PK7Amt;
                    dr["D8"] = EVEAmt;
                    dr["D9"] = PH1Amt;
                    dr["D10"] = PH2Amt;
                    dr["D11"] = PH3Amt;
                    dr["D13"] = pk1amtAmt;
                    dr["D14"] = pk2amtAmt;
                    dr["D15"] = pk3amtAmt;
                    dr["D16"] = pk4amtAmt;
                    dr["D17"] = pk5amtAmt;
                    dr["D18"] = pk6amtAmt;
                    dr["D19"] = pk7amtAmt;
                    dr["D20"] = EVEAmtAmt;
                    dr["D21"] = PH1AmtAmt;
                    dr["D22"] = PH2AmtAmt;
                    dr["D23"] = PH3AmtAmt;

                    e.UpdateProgress(percentage, "Processing @" + count + " Employee Code : " + tmsRow["EMP_NO"] + " Work Day : " + tmsRow["WDAY"] + " - OK\r\n");
                    dtFinalResult.Rows.Add(dr);
                }

                string ReportCreateTime1 = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(ReportCreateTime1 + " >> " + "End Preparing All Column Logic...");

                if (dtFinalResult.Rows.Count > 0)
                {
                    // The first sort key is the ddlOrderBy value itself, so it must name a column
                    // of dtFinalResult. DATE is stored as a string and sorts as text.
                    dtResult = dtFinalResult.AsEnumerable()
                                .OrderBy(row => row[ddlOrderBy.SelectedValue])
                                .ThenBy(row => row["DEPARTMENT_CODE"])
                                .ThenBy(row => row["DATE"])
                                .CopyToDataTable();
                }
                else
                {
                    // Caught below, so the message appears in the progress bar and the log.
                    throw new Exception("No data has been generated.");
                }

                dtResult.TableName = "Result";
                ds.Tables.Add(dtResult);

                e.UpdateProgress(percentage, "Please wait, file generating in progress");
                // Safe to close here because every database read, including the per-row adapter
                // calls, is finished.
                CloseDB();

                if (isSummary) {
                    // Distinct employee and department pairs, counted per department in key order
                    // into DEP_EMPCOUNT, built from objects with Key and Count.
                    DataTable dtDepMapEmp = dtResult.DefaultView.ToTable("EMPTABLE", true, "EMP_NO", "DEPARTMENT_CODE");
                    var depList = dtDepMapEmp.AsEnumerable().GroupBy(row => row.Field<string>("DEPARTMENT_CODE"))
                        .OrderBy(department => department.Key)
                        .Select(department => new { Key = department.Key, Count = department.Count() });

                    DataTable depAndEmpCount = BO.CollectionHelper.ConvertTo(depList.AsEnumerable().ToList());
                    depAndEmpCount.TableName = "DEP_EMPCOUNT";
                    ds.Tables.Add(depAndEmpCount);

                    // Rows are first summed per employee and per combination of the listed
                    // attributes, so an employee who worked under different LON_IDN or LON_STORE
                    // values gets one row for each. The rows of each employee are then ordered "P"
                    // before "L" and numbered with SEQ. Recurrent amounts stay only on SEQ 1, so
                    // they are counted once per employee. For example, rows P, L and L get SEQ 1,
                    // 2 and 3, and only the first keeps RECUR_AMT.
                    var summary = dtResult.AsEnumerable()
                        .GroupBy(r => new
                        {
                            EMP_NO = r.Field<string>("EMP_NO"),
                            EMP_NAME = r.Field<string>("EMP_NAME"),
                            DEPARTMENT_CODE = r.Field<string>("DEPARTMENT_CODE"),
                            OCCUPATION_CODE = r.Field<string>("OCCUPATION_CODE"),
                            NEW_SALARY = r.Field<decimal>("NEW_SALARY"),
                            LON_IDN = r.Field<string>("LON_IDN"),
                            LON_STORE = r.Field<string>("LON_STORE"),
                            RECUR_AMT = r.Field<decimal>("RECUR_AMT"),
                            RECUR_AMT_DED = r.Field<decimal>("RECUR_AMT_DED"),
                            WORKGROUP = r.Field<string>("WORKGROUP"),
                            LOCATION_CATEGORY = r.Field<string>("LOCATION_CATEGORY"),
                            PH_ENCASH_RATE = r.Field<decimal>("PH_ENCASH_RATE")
                        },
                        (key, rr) => new {
                            key.EMP_NO,
                            key.EMP_NAME,
                            key.DEPARTMENT_CODE,
                            key.OCCUPATION_CODE,
                            key.NEW_SALARY,
                            key.LON_IDN,
                            key.LON_STORE,
                            key.WORKGROUP,
                            key.LOCATION_CATEGORY,
                            key.PH_ENCASH_RATE,
                            NOR_HR = rr.Sum(acs => acs.Field<decimal>("NOR_HR")),
                            NOR_AMT = rr.Sum(acs => acs.Field<decimal>("NOR_AMT")),
                            OT15 = rr.Sum(acs => acs.Field<decimal>("OT15")),
                            OT15_AMT = rr.Sum(acs => acs.Field<decimal>("OT15_AMT")),
                            PH_HRS1 = rr.Sum(acs => acs.Field<decimal>("PH_HRS1")),
                            PH_DAY1 = rr.Sum(acs => acs.Field<decimal>("PH_DAY1")),
                            PH_AMT = rr.Sum(acs => acs.Field<decimal>("PH_AMT")),
                            DP_HRS1 = rr.Sum(acs => acs.Field<decimal>("DP_HRS1")),
                            DP_AMT = rr.Sum(acs => acs.Field<decimal>("DP_AMT")),
                            SUB1_AMT = rr.Sum(acs => acs.Field<decimal>("SUB1_AMT")),
                            SUB2_AMT = rr.Sum(acs => acs.Field<decimal>("SUB2_AMT")),
                            LOC_ALLW_AMT = rr.Sum(acs => acs.Field<decimal>("LOC_ALLW_AMT")),
                            PH_ENCASH_AMT = rr.Sum(acs => acs.Field<decimal>("PH_ENCASH_AMT")),
                            D1 = rr.Sum(acs => acs.Field<decimal>("D1")),
                            D2 = rr.Sum(acs => acs.Field<decimal>("D2")),
                            D3 = rr.Sum(acs => acs.Field<decimal>("D3")),
                            D4 = rr.Sum(acs => acs.Field<decimal>("D4")),
                            D5 = rr.Sum(acs => acs.Field<decimal>("D5")),
                            D6 = rr.Sum(acs => acs.Field<decimal>("D6")),
                            D7 = rr.Sum(acs => acs.Field<decimal>("D7")),
                            D8 = rr.Sum(acs => acs.Field<decimal>("D8")),
                            D9 = rr.Sum(acs => acs.Field<decimal>("D9")),
                            D10 = rr.Sum(acs => acs.Field<decimal>("D10")),
                            D11 = rr.Sum(acs => acs.Field<decimal>("D11")),
                            D13 = rr.Sum(acs => acs.Field<decimal>("D13")),
                            D14 = rr.Sum(acs => acs.Field<decimal>("D14")),
                            D15 = rr.Sum(acs => acs.Field<decimal>("D15")),
                            D16 = rr.Sum(acs => acs.Field<decimal>("D16")),
                            D17 = rr.Sum(acs => acs.Field<decimal>("D17")),
                            D18 = rr.Sum(acs => acs.Field<decimal>("D18")),
                            D19 = rr.Sum(acs => acs.Field<decimal>("D19")),
                            D20 = rr.Sum(acs => acs.Field<decimal>("D20")),
                            D21 = rr.Sum(acs => acs.Field<decimal>("D21")),
                            D22 = rr.Sum(acs => acs.Field<decimal>("D22")),
                            D23 = rr.Sum(acs => acs.Field<decimal>("D23")),
                            LEV_AMT = rr.Sum(acs => acs.Field<decimal>("LEV_AMT")),
                            LEV_AMT_DED = rr.Sum(acs => acs.Field<decimal>("LEV_AMT_DED")),
                            key.RECUR_AMT,
                            key.RECUR_AMT_DED
                    })
                    .GroupBy(r => r.EMP_NO, (EMP_NO, rr) => rr
                    .OrderByDescending(r => r.LON_IDN)
                    .Select((r, i) => new
                    {
                        SEQ = i + 1,
                        r.EMP_NO,
                        r.EMP_NAME,
                        r.DEPARTMENT_CODE,
                        r.OCCUPATION_CODE,
                        r.NEW_SALARY,
                        r.LON_IDN,
                        r.LON_STORE,
                        r.WORKGROUP,
                        r.LOCATION_CATEGORY,
                        r.NOR_HR,
                        r.NOR_AMT,
                        r.OT15,
                        r.OT15_AMT,
                        r.PH_HRS1,
                        r.PH_DAY1,
                        r.PH_AMT,
                        r.DP_HRS1,
                        r.DP_AMT,
                        r.SUB1_AMT,
                        r.SUB2_AMT,
                        r.LOC_ALLW_AMT,
                        r.PH_ENCASH_AMT,
                        r.PH_ENCASH_RATE,
                        D1 = Convert.ToDecimal(r.D1),
                        D2 = Convert.ToDecimal(r.D2),
                        D3 = Convert.ToDecimal(r.D3),
                        D4 = Convert.ToDecimal(r.D4),
                        D5 = Convert.ToDecimal(r.D5),
                        D6 = Convert.ToDecimal(r.D6),
                        D7 = Convert.ToDecimal(r.D7),
                        D8 = Convert.ToDecimal(r.D8),
                        D9 = Convert.ToDecimal(r.D9),
                        D10 = Convert.ToDecimal(r.D10),
                        D11 = Convert.ToDecimal(r.D11),
                        D13 = Convert.ToDecimal(r.D13),
                        D14 = Convert.ToDecimal(r.D14),
                        D15 = Convert.ToDecimal(r.D15),
                        D16 = Convert.ToDecimal(r.D16),
                        D17 = Convert.ToDecimal(r.D17),
                        D18 = Convert.ToDecimal(r.D18),
                        D19 = Convert.ToDecimal(r.D19),
                        D20 = Convert.ToDecimal(r.D20),
                        D21 = Convert.ToDecimal(r.D21),
                        D22 = Convert.ToDecimal(r.D22),
                        D23 = Convert.ToDecimal(r.D23),
                        r.LEV_AMT,
                        r.LEV_AMT_DED,
                        RECUR_AMT = i + 1 == 1 ? Convert.ToDecimal(r.RECUR_AMT) : 0,
                        RECUR_AMT_DED = i + 1 == 1 ? Convert.ToDecimal(r.RECUR_AMT_DED) : 0
                    }))
                    .SelectMany(r => r);

                    DataTable dtResultSummary = ObjectModelCollectionHelper.ToDataTable(summary, "Result");

                    // The grouped table takes over the "Result" name that the template binds to.
                    if (ds.Tables.Contains("Result")) ds.Tables.Remove("Result");
                    ds.Tables.Add(dtResultSummary);
                }

                ReportCreateTime1 = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(ReportCreateTime1 + " >> " + "Start File Generation...");
                // Writes the workbook to the upload folder, where btnHiddenLoadReport_Click picks
                // it up.
                GenerateFile(ds, reportFormat);

                ReportCreateTime1 = DateTime.Now.ToString("yyyyMMddHHmmss");
                sb.Append(ReportCreateTime1 + " >> " + "End File Generation...");

                Log("WorkingHour report generated." + sb?.ToString());
            }
            catch (Exception ex)
            {
                // The progress bar shows the message and both logs are written before an Exception
                // carrying only that message is thrown.
                if(ex.Message != null) e.UpdateProgress(0, "File generation failed. Error:" + ex.Message.ToString());
                Log("WorkingHour Report Failed to generate", ex);
                Log(sb.ToString());
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reports 0 percent with the data name, runs the loader, and appends a timestamped entry
        /// to sb. It returns whatever the loader returns.
        /// </summary>
        private DataTable GetDataTableWithProgress(Func<DataTable> function, ProgressTaskEventArgs e, string name, StringBuilder sb)
        {
            e.UpdateProgress(0, "Preparing " + name + " Data...");
            DataTable result = function.Invoke();
            sb.Append(DateTime.Now.ToString("yyyyMMddHHmmss") + " >> " + "End Preparing " + name + " Data...");
            return result;
        }

        /// <summary>
        /// Shows the section in the progress message. The log entry in sb carries only the
        /// timestamp and employee number.
        /// </summary>
        private void LogTransaction(string empNo, string section, ProgressTaskEventArgs e, StringBuilder sb, int iXample)
        {
            e.UpdateProgress(iXample, empNo + ": Preparing Data for "+ section + "...");
            sb.Append(DateTime.Now.ToString("yyyyMMddHHmmss") + " >> " + "End Preparing " + empNo + " Data...");
        }

        /// <summary>
        /// Streams the workbook written by GenerateFile. The path is built the same way, including
        /// "general" when there is no login token. The file is deleted after the flush because
        /// Response.End ends the request by throwing, so later lines would not run. If the file
        /// does not exist, nothing is written.
        /// </summary>
        protected void btnHiddenLoadReport_Click(object sender, EventArgs e)
        {
            try
            {
                string empNo = "general";
                if (Session["LoginToken"] != null)
                {
                    empNo = ((LoginToken)Session["LoginToken"]).EmpNo;
                }
                string UploadFolderName = Server.MapPath("../upload/");
                string path = UploadFolderName + "WorkingHour_" + empNo + ".xlsx";

                if (File.Exists(path))
                {
                    long size = 0;
                    FileInfo file;
                    file = new FileInfo(path);
                    long fileSize = file.Length;

                    string fileName = ddlReportType.SelectedValue == "DETAILED" ? "WorkingHourReport.xlsx" : "WorkingHourReportSummary.xlsx";
                    string content = "attachment; filename=" + fileName;
                    Response.Clear();
                    // Sets a cookie named fileDownloadToken holding the TokenValue hidden field's
                    // value.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.AddHeader("Content-Disposition", content);
                    Response.AddHeader("Content-Length", fileSize.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.WriteFile(path, size, fileSize);
                    Response.Flush();
                    File.Delete(path);
                    Response.End();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Bind Datatable with columns
        /// <summary>
        /// Defines the output schema. The copy loops in ExportReport keep only source columns whose
        /// names appear here, and RECUR_AMT and RECUR_AMT_DED exist only for the summary type,
        /// which is why their writes are guarded by isSummary.
        /// </summary>
        private DataTable CreateDatatableForReportColumns(bool isSummary)
        {
            DataTable dt = new DataTable();
            dt.TableName = "Result";

            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("EMP_NAME", typeof(string));
            dt.Columns.Add("DIVISION_CODE", typeof(string));
            dt.Columns.Add("SECTION_CODE", typeof(string));
            dt.Columns.Add("DEPARTMENT_CODE", typeof(string));
            dt.Columns.Add("COSTCENTRE_CODE", typeof(string));
            dt.Columns.Add("LOCATION_CATEGORY", typeof(string));
            dt.Columns.Add("CATEGORY_CODE", typeof(string));
            dt.Columns.Add("EMPLOYMENT_TYPE_CODE", typeof(string));
            dt.Columns.Add("OCCUPATION_CODE", typeof(string));
            dt.Columns.Add("BATCH_NO", typeof(decimal));
            dt.Columns.Add("WORKGROUP", typeof(string));
            dt.Columns.Add("NEW_SALARY", typeof(decimal));
            dt.Columns.Add("PH_ENCASH_RATE", typeof(decimal));
            dt.Columns.Add("DATE", typeof(string));
            dt.Columns.Add("WDAY", typeof(string));
            dt.Columns.Add("LON_IDN", typeof(string));
            dt.Columns.Add("LON_STORE", typeof(string));
            dt.Columns.Add("NOR_HR", typeof(decimal));
            dt.Columns.Add("NOR_AMT", typeof(decimal));
            dt.Columns.Add("OT15", typeof(decimal));
            dt.Columns.Add("OT15_AMT", typeof(decimal));
            dt.Columns.Add("PH_HRS1", typeof(decimal));
            dt.Columns.Add("PH_DAY1", typeof(decimal));
            dt.Columns.Add("PH_IND", typeof(decimal));
            dt.Columns.Add("PH_AMT", typeof(decimal));
            dt.Columns.Add("DP_HRS1", typeof(decimal));
            dt.Columns.Add("DP_DAY1", typeof(decimal));
            dt.Columns.Add("DP_DAY2", typeof(decimal));
            dt.Columns.Add("DP_IND", typeof(decimal));
            dt.Columns.Add("DP_AMT", typeof(decimal));
            dt.Columns.Add("SUB1_AMT", typeof(decimal));
            dt.Columns.Add("SUB2_AMT", typeof(decimal));
            dt.Columns.Add("LOC_ALLW_AMT", typeof(decimal));
            dt.Columns.Add("PH_ENCASH_AMT", typeof(decimal));
            dt.Columns.Add("LEV_AMT", typeof(decimal));
            dt.Columns.Add("LEV_AMT_DED", typeof(decimal));
            dt.Columns.Add("D1", typeof(decimal));
            dt.Columns.Add("D2", typeof(decimal));
            dt.Columns.Add("D3", typeof(decimal));
            dt.Columns.Add("D4", typeof(decimal));
            dt.Columns.Add("D5", typeof(decimal));
            dt.Columns.Add("D6", typeof(decimal));
            dt.Columns.Add("D7", typeof(decimal));
            dt.Columns.Add("D8", typeof(decimal));
            dt.Columns.Add("D9", typeof(decimal));
            dt.Columns.Add("D10", typeof(decimal));
            dt.Columns.Add("D11", typeof(decimal));
            dt.Columns.Add("D13", typeof(decimal));
            dt.Columns.Add("D14", typeof(decimal));
            dt.Columns.Add("D15", typeof(decimal));
            dt.Columns.Add("D16", typeof(decimal));
            dt.Columns.Add("D17", typeof(decimal));
            dt.Columns.Add("D18", typeof(decimal));
            dt.Columns.Add("D19", typeof(decimal));
            dt.Columns.Add("D20", typeof(decimal));
            dt.Columns.Add("D21", typeof(decimal));
            dt.Columns.Add("D22", typeof(decimal));
            dt.Columns.Add("D23", typeof(decimal));
            if (isSummary) {
                dt.Columns.Add("RECUR_AMT", typeof(decimal));
                dt.Columns.Add("RECUR_AMT_DED", typeof(decimal));
            }
            return dt;
        }

        /// <summary>
        /// Fills the chosen template with every table in dsResult: Result, plus DEP_EMPCOUNT for
        /// the summary type. It sets the header values the template names and saves the result as
        /// xlsx to upload/WorkingHour_&lt;login employee number or "general"&gt;.xlsx, replacing
        /// any earlier file with that name.
        /// </summary>
        private void GenerateFile(DataSet dsResult, ReportFormat reportFormat)
        {
            try
            {
                XlsFile res = new XlsFile(true);
                string filenameXLS = GetFileName();
                string fileName = "general";
                if (Session["LoginToken"] != null) {
                    fileName = ((LoginToken)Session["LoginToken"]).EmpNo;
                }

                using (FlexCelReport flexReport = new FlexCelReport())
                {
                    if (dsResult != null)
                    {
                        res.Open(MapPath(filenameXLS));
                        flexReport.AddTable(dsResult);
                    }

                    string title = "WORKING HOURS ";
                    title += (ddlReportType.SelectedValue == "DETAILED" ? string.Empty : "SUMMARY");
                    // Detailed gives "WORKING HOURS  REPORT AS AT MARCH 2024" and summary gives
                    // "WORKING HOURS SUMMARY REPORT AS AT MARCH 2024".
                    title += " REPORT AS AT " + GetMonthAndYear();

                    if (ddlReportType.SelectedValue != "DETAILED")
                    {
                        flexReport.SetValue("DateFrom", txtDateFrom.Text.Trim());
                        flexReport.SetValue("DateTo", txtDateTo.Text.Trim());
                    }

                    flexReport.SetValue("CompanyName", GetCompanyName());
                    flexReport.SetValue("Title", title);
                    flexReport.SetValue("UserId", EPayrollSession.sUserId);
                    // Receives the half-month cycle code "M" or "E".
                    flexReport.SetValue("Month", reportUtil.Cycle);
                    flexReport.SetValue("Days", System.DateTime.Now.Day.ToString());
                    flexReport.SetValue("Months", System.DateTime.Now.Month.ToString());
                    flexReport.SetValue("Years", System.DateTime.Now.Year.ToString());
                    flexReport.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                    flexReport.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                    flexReport.Run(res);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        res.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        res.Save(ms, TFileFormats.Xlsx);
                        // Rewinds after Save so that CopyTo starts from the first byte.
                        ms.Position = 0;

                        string UploadFolderName = Server.MapPath("../upload/");
                        string path = UploadFolderName + "WorkingHour_" + fileName + ".xlsx";

                        if (File.Exists(path))
                            File.Delete(path);

                        using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write))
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

        #endregion

        /// <summary>
        /// Shows a warning and returns false when either date is empty or From is later than To.
        /// Otherwise it returns true.
        /// </summary>
        private bool CheckPage()
        {
            if (!string.IsNullOrEmpty(txtDateFrom.Text.ToString()) && !string.IsNullOrEmpty(txtDateTo.Text.ToString()))
            {
                if (Convert.ToDateTime(txtDateFrom.Text) > Convert.ToDateTime(txtDateTo.Text))
                {
                    MsgBoxPayroll((Page)this, MessageIcon.Warning, "[From Date] must be smaller than [To Date]! Retry!", false);
                    return false;
                }
                else
                    return true;
            }
            else
            {
                MsgBoxPayroll((Page)this, MessageIcon.Warning, "Please select Date. Retry!", false);
                return false;
            }
        }

        #region Button Event And OTHER event
        protected void btnExcel_Click(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// EO progress-bar task entry. It must call GetPageValue before ExportReport, which depends
        /// on reportUtil.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel, e);
        }

        /// <summary>
        /// Returns defaultValue for null or DBNull. Otherwise it unboxes to T, which requires the
        /// stored value to be exactly type T: a boxed decimal with a double default throws
        /// InvalidCastException.
        /// </summary>
        public T ISNULL<T>(object value, T defaultValue)
        {
            return (value == null || value == DBNull.Value) ? defaultValue : (T)value;
        }

        // Check in every row contain any value and summation. This is for peak incentives
        private decimal AddPeakIncentivesByReportCol(DataRow row, string suffix, string prefixOrCenter)
        {
            // Prefixes are PK1–PK7 and day groups are WKD, FRI, SAT and SUN. Column names follow
            // prefix_center_suffix. Any other prefixOrCenter returns 0.
            string[] prefix = { "PK1", "PK2", "PK3", "PK4", "PK5", "PK6", "PK7" };
            string[] center = { "WKD", "FRI", "SAT", "SUN" };
            string[] temp = { "EVE", "PH1", "PH2", "PH3" };
            string[] paytype = { "HRS", "AMT" };
            decimal cumulative = 0;

            if (Array.Exists(prefix, v => v == prefixOrCenter))
            {
                foreach (var val in center)
                {
                    cumulative += Convert.ToDecimal(ISNULL(row[prefixOrCenter + "_" + val + "_" + suffix], 0d));
                }
            }
            else if (Array.Exists(temp, v => v == prefixOrCenter))
            {
                foreach (var val in prefix)
                {
                    cumulative += Convert.ToDecimal(ISNULL(row[val + "_" + prefixOrCenter + "_" + suffix], 0d));
                }
            }

            return cumulative;
        }

        /// <summary>
        /// Per-employee recurrent sums from ExportReport. The doubles are converted to decimal when
        /// copied into output rows.
        /// </summary>
        private class EmpRecurrentAmt
        {
            public string EMP_NO { get; set; }
            public double AMT { get; set; }
            public double AMT_DED { get; set; }
        }

        /// <summary>
        /// pbProcessStatus_RunTask passes Excel, and GenerateFile saves xlsx.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
    }
}
