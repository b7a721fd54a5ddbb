/*
 * Builds the two data tables behind a pay-history report from P_HTRX history rows, narrowed by the
 * print-by, period, cycle, company and session filters held in a PayhisProfileItem. When the
 * filtered path is not requested, it validates and hands off to the shorter OpenTempPaymentTable
 * overload. Otherwise it composes one grouped SQL statement, plus optional UNION ALL branches for
 * BONUSP rows, and loads that result and several parameter tables into DbConn.dbDataSet. Each
 * loaded row is routed through UpdateRecord into DBTable (payment lines) or TempTable
 * (supplementary lines), with the month taken from its period, and a second YTDEMPL-based query
 * adds CPF wage lines. Both tables are then sorted, given code descriptions and added to the data
 * set; class fields such as ErrMsg, SQLForCount, sPaycode_Wages and isMultiCurrency carry state
 * shared with the rest of the partial class.
 */
using Microsoft.VisualBasic;
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Windows.Forms;
using System.Data.SqlClient;

using System.Collections.Generic;
using Lorrerex.Solution.Shared.Script;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Universal;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Linq;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Returns false early only when GetExcludePaycode_Wages leaves DbConn.ErrMsg set or a
        /// required PPARA_RD or PPARA_LV table is empty. Otherwise it returns isOpenTable, which at
        /// the end holds the result of the TEMP1 load. Failures of earlier loads surface only
        /// through the ErrMsg field, and processing carries on after them. sTableName and
        /// sTableName2 become the names of the payment and supplementary tables added to
        /// DbConn.dbDataSet.
        /// </summary>
        public bool OpenTempPaymentTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sTableName2, PayhisProfileItem itemPayhis, bool isFilteredByEmpServ, bool isNonPivot = false, string sqlTempEmp = null, bool isNewPayHis = false, EO.Web.ProgressTaskEventArgs eo = null)
        {
            // Starting at DateTime.MinValue makes the first 20-second check in each
            // progress-throttled loop pass at once. The first row of a long loop therefore always
            // reports progress.
            DateTime timer = DateTime.MinValue;
            Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter BaseAdapter = new BaseAdapter();

            // isDisplayOT gates both TotalOTByPeriod before row processing and FillTotalOT
            // afterwards, so the two calls always run together or not at all.
            bool isDisplayOT = BaseAdapter.LoadSetupParam("SHOWOT", "ePayroll") == "1";
            // isMultiCurrency is a class field set fresh on every call, using a trimmed,
            // case-insensitive match of the session setting against "multi". Together with
            // itemPayhis.MultiCurrency == "L", it later switches both main queries to the CV_
            // amount columns.
            isMultiCurrency = EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi";

            // Every UpdateProgress call in this method passes a fixed stage number. The stage
            // numbers are not in rising order, so they mark stages rather than percentages.
            if (eo != null) eo.UpdateProgress(83);
            // Validation runs before the branch, so both the delegated path and the filtered path
            // see data that ValidatePhtrxData has already checked.
            ValidatePhtrxData(DbConn, bWithTrans, itemPayhis);
            if (eo != null) eo.UpdateProgress(84);

            // The unfiltered path passes only the first five arguments. isNonPivot, sqlTempEmp and
            // the progress argument therefore have no effect on that path.
            if (!isFilteredByEmpServ) { return OpenTempPaymentTable(ref DbConn, bWithTrans, sTableName, sTableName2, itemPayhis); }
            else
            {
                if (eo != null) eo.UpdateProgress(85);
                // When this setting is on and the country is SINGAPORE, the CPF percentage columns
                // of the TEMP1 query come from a separate CTE joined at the end rather than from
                // inline subqueries.
                var statusPoling = BaseAdapter.LoadSetupParam("rpt_status_polling", "ePayroll") == "1";

                DataTable DBTable = new System.Data.DataTable(sTableName);
                DBTable.Rows.Clear();
                // sPaycode_Wages is spliced in front of fixed literals inside NOT IN (...). It
                // must therefore be empty or a quoted list that already ends with a comma, or the
                // SQL built below will not parse.
                sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
                if (DbConn.ErrMsg != "")
                    return false;

                if (eo != null) eo.UpdateProgress(86);

                // DBTable holds the payment lines. Its twelve AMOUNTn columns line up with the
                // 1–12 month index that each row's period yields (characters five and six of a
                // yyyyMM string), which is handed to UpdateRecord.
                DBTable.Columns.Add("ID", typeof(Int32));
                DBTable.Columns.Add("EMP_NO", typeof(string));
                DBTable.Columns.Add("PAYCODE", typeof(string));
                DBTable.Columns.Add("CPF", typeof(string));
                DBTable.Columns.Add("TAX", typeof(string));
                DBTable.Columns.Add("AMOUNT1", typeof(double));
                DBTable.Columns.Add("AMOUNT2", typeof(double));
                DBTable.Columns.Add("AMOUNT3", typeof(double));
                DBTable.Columns.Add("AMOUNT4", typeof(double));
                DBTable.Columns.Add("AMOUNT5", typeof(double));
                DBTable.Columns.Add("AMOUNT6", typeof(double));
                DBTable.Columns.Add("AMOUNT7", typeof(double));
                DBTable.Columns.Add("AMOUNT8", typeof(double));
                DBTable.Columns.Add("AMOUNT9", typeof(double));
                DBTable.Columns.Add("AMOUNT10", typeof(double));
                DBTable.Columns.Add("AMOUNT11", typeof(double));
                DBTable.Columns.Add("AMOUNT12", typeof(double));

                // With a default of 0, any row added without a value for a month gets zero rather
                // than DBNull, so later sums and displays over the twelve columns need no null
                // checks.
                DBTable.Columns["AMOUNT1"].DefaultValue = 0;
                DBTable.Columns["AMOUNT2"].DefaultValue = 0;
                DBTable.Columns["AMOUNT3"].DefaultValue = 0;
                DBTable.Columns["AMOUNT4"].DefaultValue = 0;
                DBTable.Columns["AMOUNT5"].DefaultValue = 0;
                DBTable.Columns["AMOUNT6"].DefaultValue = 0;
                DBTable.Columns["AMOUNT7"].DefaultValue = 0;
                DBTable.Columns["AMOUNT8"].DefaultValue = 0;
                DBTable.Columns["AMOUNT9"].DefaultValue = 0;
                DBTable.Columns["AMOUNT10"].DefaultValue = 0;
                DBTable.Columns["AMOUNT11"].DefaultValue = 0;
                DBTable.Columns["AMOUNT12"].DefaultValue = 0;

                // DEPARTMENT, COSTCENTER and COMPANY start as raw codes. At the end they may be
                // rewritten to "code(description)", with the separate CODE and DESC columns
                // keeping the two parts apart.
                DBTable.Columns.Add("TAMOUNT", typeof(double));
                DBTable.Columns.Add("DEPARTMENT", typeof(string));
                DBTable.Columns.Add("DEPARTMENTCODE", typeof(string));
                DBTable.Columns.Add("DEPARTMENTDESC", typeof(string));
                DBTable.Columns.Add("COSTCENTER", typeof(string));
                DBTable.Columns.Add("COSTCENTERCODE", typeof(string));
                DBTable.Columns.Add("COSTCENTERDESC", typeof(string));
                DBTable.Columns.Add("COMPANY", typeof(string));
                DBTable.Columns.Add("COMPANYCODE", typeof(string));
                DBTable.Columns.Add("COMPANYDESC", typeof(string));
                DBTable.Columns.Add("CATEGORY_CODE", typeof(string));
                DBTable.Columns.Add("CATEGORY_DESCRIPTION", typeof(string));
                DBTable.Columns.Add("OCCUPATION_CODE", typeof(string));
                DBTable.Columns.Add("OCCUPATION_DESCRIPTION", typeof(string));
                DBTable.Columns.Add("SECTION", typeof(string));
                DBTable.Columns.Add("SECTION_DESC", typeof(string));
                // These three columns exist only for SINGAPORE. Every later read of
                // CPFEMPEE_PERCENT, CPFEMPER_PERCENT or EMPLOYER_CPF_AC is guarded by the same
                // country test, so the schema and the reads must change together.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    DBTable.Columns.Add("CPFEMPEE_PERCENT", typeof(string));
                    DBTable.Columns.Add("CPFEMPER_PERCENT", typeof(string));
                    DBTable.Columns.Add("EMPLOYER_CPF_AC", typeof(string));
                }
                // IDSORT orders TempTable at the end, while DBTable is ordered by INTSORT and
                // PAYCODE. TRANSTYPE, PAYCODE_SORT and INTSORT are added without a type, so they
                // are string columns and sort as text.
                DBTable.Columns.Add("IDSORT", typeof(Int32));
                DBTable.Columns.Add("TRANSTYPE");
                DBTable.Columns.Add("PAYCODE_SORT");
                DBTable.Columns.Add("INTSORT");

                // pk is reused to build a primary key for each table once the print-by mode is
                // known. Modes other than E, DD, CD, D, C and Y leave both tables without a key.
                DataColumn[] pk = null;

                // sQuery6 stays empty unless PrintRemark is "1" under print-by E, DD or CD. The
                // remark table is loaded only when it is non-empty.
                string sQuery6 = "";

                DataTable TempTable = new DataTable();
                // Clone copies the columns but no rows and no later changes. Primary keys are set
                // after this point, so they are assigned to DBTable and TempTable separately.
                TempTable = DBTable.Clone();
                TempTable.TableName = sTableName2;

                string SQLPayAmt = "";

                // These constants become itemDetails.Sort values and decide the order of
                // supplementary lines. Changing one reorders every report line that uses it.
                int SORT_BASIC = 1;
                int SORT_ALLOWANCE = 2;
                int SORT_GROSSWAGE = 3;
                int SORT_EISWAGE = 4;
                int SORT_CPFWAGE = 5;
                int SORT_EMPEIS = 6;
                int SORT_EMPCPF = 7;
                int SORT_EMPVOL = 8;
                int SORT_EMPSOCSO = 9;
                int SORT_NETTWAGE = 10;
                int SORT_EREIS = 11;
                int SORT_ERCPF = 12;
                int SORT_ERVOL = 13;
                int SORT_CPFOW = 14;
                int SORT_CPFAW = 15;
                int SORT_ERSOCSO = 16;
                int SORT_EARNEDOW = 17;
                int SORT_EARNEDAW = 18;
                int SORT_EARNEDTOTAL = 19;
                int SORT_TOTALFUND = 21;
                int SORT_SDF = 23;
                int SORT_FWL = 24;
                int SORT_MSO = 27;
                int SORT_NVC = 28;
                int SORT_BASICNVC = 29;
                int SORT_NPL = 30;
                int SORT_ABSENT = 31;
                int SORT_OVERTIME = 32;
                int SORT_SHIFT = 33;
                int SORT_RESTDAY = 34;

                // EX is passed unchanged to every Fill* call near the end. The two BONUSP values
                // become the Sort of the current-year and next-year bonus lines.
                int EX = 71;
                int BONUSP_NEXTYEAR = 72;
                int BONUSP_CURRYEAR = 73;

                // A non-empty sqlTempEmp is emitted ahead of the SELECT in the same batch. The
                // employee filters below select from @TEMPEMP whenever sqlTempEmp is given, so
                // this prefix must declare and fill a table variable of that name.
                if (!string.IsNullOrEmpty(sqlTempEmp))
                {
                    SQLPayAmt = SQLPayAmt + sqlTempEmp + "\r\n ";
                }
                // IS_FUND, IS_TAX, IS_TAX2, IS_GROSS and DESC are selected as empty placeholders
                // so that TEMP has these columns. assignTempDetail and assignIsTax2 are called on
                // each TEMP row before the row loop reads IS_FUND, IS_TAX and IS_TAX2.
                SQLPayAmt += @"select P_HTRX.EMPCODE,P_HTRX.PERIOD,'' as IS_FUND,
'' as IS_TAX,
'' as IS_TAX2,
'' as IS_GROSS,
TRANSTYPE,
";
                // For SINGAPORE the two percentages are 0 for any period before the month of
                // PR_APPROVE_DATE. A date of 2021-03-15 gives '202103', so period '202102' yields
                // 0 while '202103' and later query GET_CPFPERCENT_EMPEEER. These inputs are all
                // grouped columns, so the main GROUP BY stays valid.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    SQLPayAmt += "'0' SORT, EMPLOYER_CPF_REF AS EMPLOYER_CPF_AC, \r\n" +
                    " CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPEE_PERCENT,\r\n" +
                    "CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPER_PERCENT,\r\n";

                }
                // PAYCODE_SORT replaces four fixed codes with display texts and keeps every other
                // PAYCODE as it is. AMT_EE and AMT_ER go through Query.Decrypt when the session is
                // encrypted and are summed with ISNULL, so a group with no values still yields 0.
                SQLPayAmt = SQLPayAmt + @" EMPLOYEE.PR_APPROVE_DATE,
P_HTRX.PAYCODE,
case when RTRIM(P_HTRX.PAYCODE)='JPK' THEN 'Iuran Kesehatan'
WHEN RTRIM(P_HTRX.PAYCODE)='JKK' THEN 'Jaminan Kecelakaan Kerja'
WHEN RTRIM(P_HTRX.PAYCODE)='JKM' THEN 'Jaminan Kematian'
WHEN RTRIM(P_HTRX.PAYCODE)='JHT' THEN 'JAMSOSTEK'
ELSE P_HTRX.PAYCODE END PAYCODE_SORT,
'' as [DESC],
P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,'' as OCCUPATION_CODE,'' as SECTION, ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") ,0) AMT_EE, ISNULL(SUM(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ") ,0) AMT_ER,ISNULL(SUM(FREQUENCY),0) FREQUENCY ";

                // The main filter joins EMPLOYEE to P_HTRX on employee number, optionally drops
                // employees flagged IR21='1' in EMPMISC, and takes periods inclusively between
                // PeriodFrom and PeriodTo. Cycle is one escaped list placed inside a single quoted
                // IN.
                SQLPayAmt = SQLPayAmt + " FROM EMPLOYEE,P_HTRX \r\n where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE "
                    + (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "") +
 @"and P_HTRX.PERIOD between '" + QuoteSqlText(itemPayhis.PeriodFrom) + "' and '" + QuoteSqlText(itemPayhis.PeriodTo) + "' and P_HTRX.CYCLE in('" + EscapeListValues(itemPayhis.Cycle) + "') \r\n";


                // SQLForCount is a class field built alongside SQLPayAmt as a FROM/WHERE clause
                // with no SELECT. Each later filter appended to SQLPayAmt is mirrored here unless
                // noted, but its paycode exclusion list omits JHT_EE and JHT_ER.
                SQLForCount = " FROM EMPLOYEE,P_HTRX \r\nwhere EMPLOYEE.EMP_NO=P_HTRX.EMPCODE "
                    + (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "") +
                    "and PERIOD between '" + QuoteSqlText(itemPayhis.PeriodFrom) + "' and '" + QuoteSqlText(itemPayhis.PeriodTo) + "' and CYCLE in('" + EscapeListValues(itemPayhis.Cycle) + "') \r\n";

                // The bonus branches reuse the same SINGAPORE column block. UNION ALL requires
                // them to match the main SELECT column for column, so any column added to one
                // branch must be added to all three.
                string sBonusCpfColumns = EPayrollSession.Country == "SINGAPORE" ? "'0' SORT, EMPLOYER_CPF_REF AS EMPLOYER_CPF_AC, \r\n" +
                    " CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPEE_PERCENT,\r\n" +
                    "CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPER_PERCENT,\r\n" : "";
                string SQLPayAmt2 = string.Empty;
                // The next-year branch reads BONUSP rows paid from January to June of the
                // following year and reports them under December of the start year. PeriodFrom
                // 202301 and PeriodTo 202312 read periods 202401 to 202406, labelled PERIOD
                // '202312', PAYCODE_SORT 'BONUSP_NEXTYEAR' and DESC 'BONUSP 2024'. The rows are
                // not summed, and int.Parse throws if a period does not start with four digits.
                if (itemPayhis.IncludeNextYearBONUSP)
                {
                    SQLPayAmt2 += @"select P_HTRX.EMPCODE, '" + QuoteSqlText(itemPayhis.PeriodFrom.Substring(0, 4)) + @"12' AS PERIOD,'' as IS_FUND,
'' as IS_TAX,
'' as IS_TAX2,
'' as IS_GROSS,
TRANSTYPE,
";
                    SQLPayAmt2 += sBonusCpfColumns + @"EMPLOYEE.PR_APPROVE_DATE,
";

                    SQLPayAmt2 += @"P_HTRX.PAYCODE,
RTRIM(P_HTRX.PAYCODE) + '_NEXTYEAR'  PAYCODE_SORT,
'BONUSP " + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1) +
                    @"' AS [DESC],
P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,'' as OCCUPATION_CODE,'' as SECTION, ISNULL(" +
                    Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @",0) AMT_EE,ISNULL(" +
                    Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @" ,0) AMT_ER,ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
                    (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "") +
                        "and PERIOD between '" + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1) + "01' and '" + (int.Parse(itemPayhis.PeriodTo.Substring(0, 4)) + 1) + "06' and CYCLE in('" + EscapeListValues(itemPayhis.Cycle) + "') \r\n";

                }
                string SQLPayAmt3 = "";

                // For Module IRAS, a second branch reads BONUSP rows from January to June of the
                // report's own years. Each row keeps its own PERIOD, with PAYCODE_SORT
                // 'BONUSP_CURRYEAR' and DESC 'BONUSP' plus the start year.
                if (itemPayhis.Module == "IRAS")
                {

                    SQLPayAmt3 += @"select P_HTRX.EMPCODE,P_HTRX.PERIOD,'' as IS_FUND,
'' as IS_TAX,
'' as IS_TAX2,
'' as IS_GROSS,
TRANSTYPE,
" + sBonusCpfColumns + @"EMPLOYEE.PR_APPROVE_DATE,
P_HTRX.PAYCODE,
RTRIM(P_HTRX.PAYCODE) + '_CURRYEAR' PAYCODE_SORT,
'BONUSP " + QuoteSqlText(itemPayhis.PeriodFrom.Substring(0, 4)) +
                        @"' AS [DESC],
P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,'' as OCCUPATION_CODE,'' as SECTION,  ISNULL(" +
                        Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @",0) AMT_EE, ISNULL(" +
                        Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @" ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
                        (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "") +
                         "and PERIOD between '" + QuoteSqlText(itemPayhis.PeriodFrom.Substring(0, 4)) + "01' and '" + QuoteSqlText(itemPayhis.PeriodTo.Substring(0, 4)) + "06' and CYCLE in('" + EscapeListValues(itemPayhis.Cycle) + "') \r\n";

                }


                // Rows with TRIAL_RUN 'T' are excluded; NULL is tested explicitly because NULL <>
                // 'T' is not true in SQL. The NOT IN list keeps wage and running-balance codes out
                // of the payment lines.
                SQLPayAmt = SQLPayAmt + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                    "AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE','JHT_EE','JHT_ER', 'BONUS_PCB_WAGE', 'PCB_WAGE', 'TAX_WAGE_BONUS') ";

                SQLForCount = SQLForCount + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                    "AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE', 'BONUS_PCB_WAGE', 'PCB_WAGE', 'TAX_WAGE_BONUS') \r\n";

                // Both bonus branches use the same trial-run rule but keep only PAYCODE 'BONUSP'.
                // Every filter the main query receives after this point is also appended to each
                // active branch.
                if (itemPayhis.IncludeNextYearBONUSP)
                {
                    SQLPayAmt2 += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                    "AND P_HTRX.PAYCODE = 'BONUSP' \r\n";
                }

                if (itemPayhis.Module == "IRAS")
                {
                    SQLPayAmt3 += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                    "AND P_HTRX.PAYCODE = 'BONUSP' \r\n";
                }


                // The print-by code decides the row filter. E, DD and CD filter by employee, D by
                // department, C by cost centre and Y by company after the switch. Any other code
                // adds no filter here.
                string sPeriodRangeQueryString = string.Empty, sEmployeeQueryString = string.Empty;
                switch (itemPayhis.Printby.Trim())
                {
                    case "E":
                        // The period list is used only by the remark query, which is built only
                        // for the employee-based modes.
                        sPeriodRangeQueryString = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(),
                            itemPayhis.PeriodTo.Trim());

                        if (!string.IsNullOrEmpty(sqlTempEmp))
                        {
                            // With sqlTempEmp, both bounds give a BETWEEN on @TEMPEMP, only
                            // EmpNoFrom gives >=, and otherwise every @TEMPEMP employee is taken.
                            // An EmpNoTo given without EmpNoFrom is ignored. Without sqlTempEmp,
                            // ReportEngine builds the subquery from EmployeeList, and EmpNoFrom
                            // and EmpNoTo must be non-null there because they are trimmed.
                            sEmployeeQueryString = !(string.IsNullOrEmpty(itemPayhis.EmpNoFrom) || string.IsNullOrEmpty(itemPayhis.EmpNoTo))
                                ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + QuoteSqlText(itemPayhis.EmpNoFrom) + "' AND '" +
                                    QuoteSqlText(itemPayhis.EmpNoTo) + "' "
                                : (!string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + QuoteSqlText(itemPayhis.EmpNoFrom) + "' " : "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP");
                        }
                        else { sEmployeeQueryString = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim()); }

                        // The same employee subquery text is embedded in SQLPayAmt, SQLForCount,
                        // the next-year branch, the CTE and the TEMP1 query. The NVC query also
                        // uses it, because sEmployeeQueryString stays set after the switch.
                        SQLPayAmt = SQLPayAmt + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";
                        SQLForCount = SQLForCount + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") " : string.Empty);
                        // The IRAS branch filters on the raw EmpNoFrom–EmpNoTo range, not the
                        // subquery, so it is not narrowed by EmployeeList or @TEMPEMP.
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? "and EMPLOYEE.EMP_NO between '" + QuoteSqlText(itemPayhis.EmpNoFrom) + "' and  '" + QuoteSqlText(itemPayhis.EmpNoTo) + "' " : string.Empty);


                        // The remark query picks a single cycle by priority E, then M, S and B,
                        // and falls back to the whole escaped list. A cycle list holding both M
                        // and S reads only 'M' remarks.
                        if (itemPayhis.PrintRemark == "1")
                            sQuery6 = @"SELECT EMPCODE,PERIOD,CYCLE,PAYCODE,REMARKS FROM P_HTRX_REMARK WHERE EMPCODE IN (" + sEmployeeQueryString + ") AND PERIOD IN ( " + sPeriodRangeQueryString + ") AND CYCLE IN (" + (itemPayhis.Cycle.Contains("E") ? "'E'" : (itemPayhis.Cycle.Contains("M") ? "'M'" : (itemPayhis.Cycle.Contains("S") ? "'S'" : (itemPayhis.Cycle.Contains("B") ? "'B'" : "'" + EscapeListValues(itemPayhis.Cycle) + "'")))) + ")";


                        break;

                    case "D":
                        // The session value "PayHistory_Department" must already hold a ready SQL
                        // list, because it is inserted verbatim inside IN (...). If the key is
                        // missing, ToString throws.
                        String sDeptQueryString = HttpContext.Current.Session["PayHistory_Department"].ToString();

                        SQLPayAmt = SQLPayAmt + " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") ";
                        SQLForCount = SQLForCount + " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") ";

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") " : string.Empty);
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") " : string.Empty);

                        break;

                    case "C":
                        // When the from and to cost centres match after trimming, a single
                        // equality is used. Otherwise the session value "PayHistory_CostCentre"
                        // supplies a ready SQL list.
                        if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                        {
                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER='" + QuoteSqlText(itemPayhis.CostcentreFrom) + "' ";
                            SQLForCount = SQLForCount + " and P_HTRX.COSTCENTER='" + QuoteSqlText(itemPayhis.CostcentreFrom) + "' ";

                            SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COSTCENTER='" + QuoteSqlText(itemPayhis.CostcentreFrom) + "' " : string.Empty);
                            SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and P_HTRX.COSTCENTER='" + QuoteSqlText(itemPayhis.CostcentreFrom) + "' " : string.Empty);

                        }
                        else
                        {
                            string sCostCenQueryString = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();

                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") ";
                            SQLForCount = SQLForCount + " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") ";

                            SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") " : string.Empty);
                            SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") " : string.Empty);

                        }


                        // For exports by cost centre, rows with an empty COSTCENTER are dropped
                        // from every query.
                        if (itemPayhis.ExportFlag == "1")
                        {
                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER<>'' ";
                            SQLForCount = SQLForCount + " and P_HTRX.COSTCENTER<>'' ";

                            SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COSTCENTER<>'' " : string.Empty);
                            SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and P_HTRX.COSTCENTER<>'' " : string.Empty);

                        }

                        break;
                    // DD builds the same employee subquery, remark query and branch filters as E.
                    case "DD":
                        sPeriodRangeQueryString = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(),
                            itemPayhis.PeriodTo.Trim());

                        if (!string.IsNullOrEmpty(sqlTempEmp))
                        {
                            sEmployeeQueryString = !(string.IsNullOrEmpty(itemPayhis.EmpNoFrom) || string.IsNullOrEmpty(itemPayhis.EmpNoTo))
                                ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + QuoteSqlText(itemPayhis.EmpNoFrom) + "' AND '" +
                                    QuoteSqlText(itemPayhis.EmpNoTo) + "' "
                                : (!string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + QuoteSqlText(itemPayhis.EmpNoFrom) + "' " : "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP");
                        }
                        else { sEmployeeQueryString = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim()); }

                        SQLPayAmt = SQLPayAmt + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";
                        SQLForCount = SQLForCount + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") " : string.Empty);
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? "and EMPLOYEE.EMP_NO between '" + QuoteSqlText(itemPayhis.EmpNoFrom) + "' and  '" + QuoteSqlText(itemPayhis.EmpNoTo) + "' " : string.Empty);

                        if (itemPayhis.PrintRemark == "1")
                            sQuery6 = @"SELECT EMPCODE,PERIOD,CYCLE,PAYCODE,REMARKS FROM P_HTRX_REMARK WHERE EMPCODE IN (" + sEmployeeQueryString + ") AND PERIOD IN ( " + sPeriodRangeQueryString + ") AND CYCLE IN (" + (itemPayhis.Cycle.Contains("E") ? "'E'" : (itemPayhis.Cycle.Contains("M") ? "'M'" : (itemPayhis.Cycle.Contains("S") ? "'S'" : (itemPayhis.Cycle.Contains("B") ? "'B'" : "'" + EscapeListValues(itemPayhis.Cycle) + "'")))) + ")";


                        break;
                    // CD repeats the E logic exactly, so a change to one of the three employee
                    // modes has to be copied to the other two.
                    case "CD":
                        sPeriodRangeQueryString = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(),
                            itemPayhis.PeriodTo.Trim());

                        if (!string.IsNullOrEmpty(sqlTempEmp))
                        {
                            sEmployeeQueryString = !(string.IsNullOrEmpty(itemPayhis.EmpNoFrom) || string.IsNullOrEmpty(itemPayhis.EmpNoTo))
                                ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + QuoteSqlText(itemPayhis.EmpNoFrom) + "' AND '" +
                                    QuoteSqlText(itemPayhis.EmpNoTo) + "' "
                                : (!string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + QuoteSqlText(itemPayhis.EmpNoFrom) + "' " : "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP");
                        }
                        else { sEmployeeQueryString = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim()); }

                        SQLPayAmt = SQLPayAmt + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";
                        SQLForCount = SQLForCount + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") " : string.Empty);
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? "and EMPLOYEE.EMP_NO between '" + QuoteSqlText(itemPayhis.EmpNoFrom) + "' and  '" + QuoteSqlText(itemPayhis.EmpNoTo) + "' " : string.Empty);

                        if (itemPayhis.PrintRemark == "1")
                            sQuery6 = @"SELECT EMPCODE,PERIOD,CYCLE,PAYCODE,REMARKS FROM P_HTRX_REMARK WHERE EMPCODE IN (" + sEmployeeQueryString + ") AND PERIOD IN ( " + sPeriodRangeQueryString + ") AND CYCLE IN (" + (itemPayhis.Cycle.Contains("E") ? "'E'" : (itemPayhis.Cycle.Contains("M") ? "'M'" : (itemPayhis.Cycle.Contains("S") ? "'S'" : (itemPayhis.Cycle.Contains("B") ? "'B'" : "'" + EscapeListValues(itemPayhis.Cycle) + "'")))) + ")";


                        break;

                    default:
                        break;
                }

                if (eo != null) eo.UpdateProgress(87);
                // Print-by Y without export limits all queries to the single requested company.
                if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag != "1")
                {

                    SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY= '" + QuoteSqlText(itemPayhis.Company) + "' ";
                    SQLForCount = SQLForCount + " and P_HTRX.COMPANY= '" + QuoteSqlText(itemPayhis.Company) + "' ";

                    SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COMPANY= '" + QuoteSqlText(itemPayhis.Company) + "' " : string.Empty);
                    SQLPayAmt3 += ((itemPayhis.Module == "IRAS") ? " and P_HTRX.COMPANY= '" + QuoteSqlText(itemPayhis.Company) + "' " : string.Empty);
                }

                // For exports by company, the company list comes from ReportPaging in the session
                // token. Codes A and B build "A','B','", lose the trailing three characters to
                // give "A','B", and become IN ('A','B'). An empty table adds no company filter at
                // all.
                if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
                {
                    DataTable dtCompanyCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                    string ComColl = "";
                    if (dtCompanyCountry.Rows.Count > 0)
                    {
                        for (int k = 0; k < dtCompanyCountry.Rows.Count; k++)
                        {
                            ComColl = ComColl + dtCompanyCountry.Rows[k]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";
                        }
                        ComColl = ComColl.Substring(0, ComColl.Length - 3);

                        SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY IN ('" + ComColl + "') ";
                        SQLForCount = SQLForCount + " and P_HTRX.COMPANY IN ('" + ComColl + "') ";

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COMPANY IN ('" + ComColl + "') " : string.Empty);
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and P_HTRX.COMPANY IN ('" + ComColl + "') " : string.Empty);

                    }

                }
                // This setting narrows only SQLPayAmt. SQLForCount and the bonus branches do not
                // receive this company filter.
                if (BaseAdapter.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
                {
                    SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY='" + QuoteSqlText(itemPayhis.Company) + "' ";
                }
                if (eo != null) eo.UpdateProgress(88);
                // SIsWageHIde "Y" adds EMP_NO='', which drops every employee that has a number.
                // "Q" excludes employees matched by WQUERY, which is appended after "EMP_NO<>''"
                // and so must begin with a connector such as AND.
                string _gldWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                string _gldWageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                if (_gldWageHide == "Y")
                {
                    SQLPayAmt = SQLPayAmt + " and EMPLOYEE.EMP_NO='' ";
                    SQLForCount = SQLForCount + " and EMPLOYEE.EMP_NO='' ";

                    SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and EMPLOYEE.EMP_NO='' " : string.Empty);
                    SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and EMPLOYEE.EMP_NO='' " : string.Empty);
                }
                if (_gldWageHide == "Q")
                {
                    SQLPayAmt = SQLPayAmt + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _gldWageQuery + ") ";
                    SQLForCount = SQLForCount + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _gldWageQuery + ") ";


                    SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _gldWageQuery + ")" : string.Empty);
                    SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _gldWageQuery + ")" : string.Empty);
                }

                // Whatever ReportEngine.UQuery returns for this column mapping is appended to
                // every query. The TEMP1 query later receives the same mapping.
                SQLPayAmt = SQLPayAmt + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE","P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE","P_HTRX.COMPANY" } });
                SQLForCount = SQLForCount + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

                SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) : string.Empty);
                SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) : string.Empty);

                // XQuery from the session token is added only when print-by is not one of the
                // employee modes, which already carry their own employee subquery.
                if (!itemPayhis.Printby.Trim().Equals("E") && !itemPayhis.Printby.Trim().Equals("DD") && !itemPayhis.Printby.Trim().Equals("CD"))
                {
                    if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                    {
                        SQLPayAmt = SQLPayAmt + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                        SQLForCount = SQLForCount + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery : string.Empty);
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery : string.Empty);
                    }
                }
                // QueryParamEMP is appended in every mode whenever it is non-empty.
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
                {
                    SQLPayAmt = SQLPayAmt + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;
                    SQLForCount = SQLForCount + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

                    SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP : string.Empty);
                    SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP : string.Empty);
                }


                if (eo != null) eo.UpdateProgress(89);
                // These calls run before any rows are processed, and Fill* calls near the end
                // write into TempTable under the same guards. The exceptions are
                // FillEmployeeCount, which has its own print-by test, and FillOTWAGE, which runs
                // for every non-SINGAPORE country.
                EmployeeCountByPeriod(DbConn, itemPayhis, sqlTempEmp);
                if (eo != null) eo.UpdateProgress(90);
                if (EPayrollSession.Country == "SINGAPORE" & isNonPivot)
                    OWAWCPFEMPEEERByPeriod(DbConn, itemPayhis, sqlTempEmp);
                if (EPayrollSession.Country == "SINGAPORE")
                    MSOANDMSOADDByPeriod(DbConn, itemPayhis, sqlTempEmp);

                // The OT wage call is skipped when a dtOWAWCPFEMPEEER table is already in the data
                // set.
                if (EPayrollSession.Country != "SINGAPORE" && !DbConn.dbDataSet.Tables.Contains("dtOWAWCPFEMPEEER"))
                    OTWAGEByPeriod(DbConn, itemPayhis, sqlTempEmp);

                if (eo != null) eo.UpdateProgress(91);
                if (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD"))
                {
                    NEW_SALARYByPeriod(DbConn, itemPayhis, sqlTempEmp);
                }
                if (eo != null) eo.UpdateProgress(92);
                if (!itemPayhis.ExcludeLeave)
                {
                    SickLeaveCountByPeriod(DbConn, itemPayhis, true, sqlTempEmp);
                    if (eo != null) eo.UpdateProgress(93);
                    AnnualLeaveCountByPeriodKhin(DbConn, itemPayhis, true);
                    if (eo != null) eo.UpdateProgress(94);
                }
                AverageGrossWageByPeriod(DbConn, itemPayhis, true, sqlTempEmp);
                if (eo != null) eo.UpdateProgress(95);
                if (isDisplayOT) TotalOTByPeriod(DbConn, itemPayhis, true, sqlTempEmp);
                if (eo != null) eo.UpdateProgress(112);
                // GROUP BY must close the main SELECT before the UNION ALL branches are appended,
                // so the bonus rows stay unaggregated. The final ORDER BY EMPCODE then sorts the
                // combined result.
                SQLPayAmt = SQLPayAmt + " GROUP BY P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.PAYCODE,P_HTRX.TRANSTYPE,P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,EMPLOYEE.PR_APPROVE_DATE,EMPLOYER_CPF_REF \r\n";

                SQLPayAmt += (itemPayhis.IncludeNextYearBONUSP ? "UNION ALL \r\n " + SQLPayAmt2 : string.Empty);

                SQLPayAmt += (itemPayhis.Module == "IRAS" ? "UNION ALL \r\n " + SQLPayAmt3 : string.Empty);

                SQLPayAmt = SQLPayAmt + " order by EMPCODE";

                bool isOpenTable;
                // Replace rewrites every occurrence of AMT_EE and AMT_ER in the full SQL, aliases
                // included, which is why the two columns are renamed back after loading. Any new
                // SQL text here that happens to contain those substrings would be rewritten too.
                if (isMultiCurrency && itemPayhis.MultiCurrency == "L")
                {
                    SQLPayAmt = SQLPayAmt.Replace("AMT_EE", "CV_AMT_EE");
                    SQLPayAmt = SQLPayAmt.Replace("AMT_ER", "CV_AMT_ER");
                    isOpenTable = DbConn.OpenTable(SQLPayAmt, bWithTrans, "TEMP");
                    DbConn.dbDataSet.Tables["TEMP"].Columns["CV_AMT_EE"].ColumnName = "AMT_EE";
                    DbConn.dbDataSet.Tables["TEMP"].Columns["CV_AMT_ER"].ColumnName = "AMT_ER";
                    ErrMsg = !isOpenTable ? DbConn.ErrMsg : "";
                }
                else
                {
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "TEMP");
                }

                // A failed load only records ErrMsg and the method continues. Later lookups into
                // TEMP assume the table exists.
                if (!isOpenTable) ErrMsg = DbConn.ErrMsg;
                DataTable TempDt = new System.Data.DataTable("TEMP");

                // Allowance definitions are read for every year touched by the range, using the
                // first four characters of each trimmed period.
                string SQLAllowance = @"SELECT IS_FUND ,IS_TAX,IS_GROSS,YEAR,ALLOW_CODE,[DESC] FROM ALLOWNCE
WHERE YEAR BETWEEN '" + QuoteSqlText(itemPayhis.PeriodFrom.Trim().Substring(0, 4)) + "' and '" + QuoteSqlText(itemPayhis.PeriodTo.Trim().Substring(0, 4)) + "'";

                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLAllowance, bWithTrans, "ALLOWNCE");
                if (!isOpenTable) ErrMsg = DbConn.ErrMsg;

                // EMPSERV rows are read for the same trimmed period range.
                string SQLEMPSERV = @"SELECT OCCUPATION,SECTION,EMP_NO,PERIOD FROM EMPSERV
WHERE PERIOD BETWEEN '" + QuoteSqlText(itemPayhis.PeriodFrom.Trim()) + "' and '" + QuoteSqlText(itemPayhis.PeriodTo.Trim()) + "'";

                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLEMPSERV, bWithTrans, "EMPSERV");
                if (!isOpenTable) ErrMsg = DbConn.ErrMsg;

                if (eo != null) eo.UpdateProgress(113);

                // For every Customize_Company value except the one excluded code, the NVC and
                // BASICNVC amounts in TEMP are recomputed from EMP_PROS, and rows after an
                // employee's termination month are zeroed.
                if (EPayrollSession.Customize_Company != "STE")
                {
                    // The CTE numbers each employee's EMP_PROS rows from the latest
                    // PAY_EFFECTIVE_DATE down. RowNum 1 is the single newest entry on or before
                    // the cutoff date.
                    string query = ";WITH CTE AS ("
                + "\r\n SELECT X.EMP_NO, X.CAREERID, X.NVCACCUM, X.NEW_SALARY, "
                + "\r\n ROW_NUMBER() OVER (PARTITION BY X.EMP_NO ORDER BY X.PAY_EFFECTIVE_DATE DESC) AS RowNum "
                + "\r\n FROM EMP_PROS X WHERE ";
                    if (!string.IsNullOrEmpty(sEmployeeQueryString))
                        query += "\r\n X.EMP_NO IN (" + sEmployeeQueryString + ") AND ";
                    // The cutoff is the last day of PeriodTo's month. PeriodFrom 202301 gives
                    // DAY('2023-02-01') = 1, and PeriodTo 202303 gives 2023-04-01; subtracting one
                    // day yields 2023-03-31. NVCAMT is NVCACCUM × summed BASIC ÷ NEW_SALARY, and
                    // BASICNVCAMT is the remainder, so NVCACCUM 300, NEW_SALARY 3000 and BASIC
                    // 2500 give 250.00 and 2250.00. The NEW_SALARY <> 0 condition keeps the
                    // division defined.
                    query += "\r\n X.PAY_EFFECTIVE_DATE <= DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, '" + QuoteSqlText(itemPayhis.PeriodFrom.Trim() + "01") + @"'))), DATEADD(MONTH, 1, '" + QuoteSqlText(itemPayhis.PeriodTo.Trim() + "01") + @"'))) 
 SELECT P_HTRX.EMPCODE, P_HTRX.[PERIOD], 
 CONVERT(DECIMAL(18,2), ISNULL(" + Query.Decrypt("L.NVCACCUM", EPayrollSession.IsEncrypt) + " * SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ") / " + Query.Decrypt("L.NEW_SALARY", EPayrollSession.IsEncrypt) + @", 0)) AS [NVCAMT], 
 CONVERT(DECIMAL(18,2), ISNULL(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + "), 0) - CONVERT(DECIMAL(18,2), ISNULL(" + Query.Decrypt("L.NVCACCUM", EPayrollSession.IsEncrypt) + " * SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ") / " + Query.Decrypt("L.NEW_SALARY", EPayrollSession.IsEncrypt) + @", 0))) AS [BASICNVCAMT] 
 FROM EMPLOYEE 
 INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
 LEFT JOIN CTE L ON L.EMP_NO = P_HTRX.EMPCODE AND L.RowNum = 1 
 WHERE P_HTRX.PERIOD BETWEEN '" + QuoteSqlText(itemPayhis.PeriodFrom.Trim()) + @"' AND '" + QuoteSqlText(itemPayhis.PeriodTo.Trim()) + @"' 
 AND P_HTRX.PAYCODE = 'BASIC' 
 AND ISNULL(" + Query.Decrypt("L.NVCACCUM", EPayrollSession.IsEncrypt) + @", 0) > 0 
 AND " +
                    Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" <> 0 
 AND P_HTRX.CYCLE IN ('" + EscapeListValues(itemPayhis.Cycle.Trim()) + @"') 
 AND ISNULL(P_HTRX.TRIAL_RUN, '') <> 'T' 
 AND " +
                     Query.Decrypt("L.NEW_SALARY", EPayrollSession.IsEncrypt) + @" <> 0 ";
                    if (!string.IsNullOrEmpty(sEmployeeQueryString))
                        query += "\r\n AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ")";
                    query += "\r\n GROUP BY P_HTRX.EMPCODE, L.NEW_SALARY, L.NVCACCUM, P_HTRX.PERIOD " +
                    "\r\n ORDER BY P_HTRX.EMPCODE, P_HTRX.PERIOD";

                    // EMP_PROS holds one row per employee and period, ordered by employee then
                    // period. The overwrite loop below depends on that order.
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, query, bWithTrans, "EMP_PROS");
                    if (!isOpenTable) ErrMsg = DbConn.ErrMsg;

                    if (eo != null) eo.UpdateProgress(114);

                    // The selected rows are references into TEMP, so assigning AMT_EE through them
                    // changes TEMP itself.
                    DataRow[] ResultNVCRows = DbConn.dbDataSet.Tables["TEMP"].Select("PAYCODE = 'NVC' or PAYCODE ='BASICNVC'");

                    timer = DateTime.MinValue;

                    // For each EMP_PROS period, every matching NVC or BASICNVC row of that
                    // employee at the same or a later period is overwritten. EMP_PROS rows for
                    // 202301 (250) and 202302 (260) leave a 202303 row at 260 and a 202301 row at
                    // 250, because the later period writes last.
                    foreach (DataRow erRow in DbConn.dbDataSet.Tables["EMP_PROS"].Rows)
                    {
                        // The progress argument is updated at most once every 20 seconds with a
                        // fixed stage value, so large loops do not flood the progress channel.
                        if (eo != null)
                        {
                            DateTime tmNow = DateTime.Now;
                            if ((tmNow - timer).TotalSeconds >= 20D)
                            {
                                eo.UpdateProgress(110);
                                timer = tmNow;
                            }
                        }

                        foreach (DataRow drNVC in ResultNVCRows)
                        {
                            if (erRow["EMPCODE"].ToString() == drNVC["EMPCODE"].ToString() && int.Parse(drNVC["PERIOD"].ToString()) >= int.Parse(erRow["PERIOD"].ToString()) && drNVC["PAYCODE"].ToString().Trim() == "NVC")
                                drNVC["AMT_EE"] = erRow["NVCAMT"];
                            if (erRow["EMPCODE"].ToString() == drNVC["EMPCODE"].ToString() && int.Parse(drNVC["PERIOD"].ToString()) >= int.Parse(erRow["PERIOD"].ToString()) && drNVC["PAYCODE"].ToString().Trim() == "BASICNVC")
                                drNVC["AMT_EE"] = erRow["BASICNVCAMT"];
                        }
                    }
                    //Resolve data for terminated employee
                    string SQLTerminated = string.Empty;
                    // FORMAT turns each TERMINATION_DATE into yyyyMM text so it can be compared
                    // numerically with the row's period.
                    SQLTerminated = "SELECT EMP_NO AS EMPCODE, FORMAT(CAST(TERMINATION_DATE AS DATETIME), 'yyyyMM') AS PERIOD FROM EMPLOYEE WHERE TERMINATION_DATE IS NOT NULL";
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLTerminated, bWithTrans, "TERMINATEDEMP");
                    if (!isOpenTable) ErrMsg = DbConn.ErrMsg;

                    timer = DateTime.MinValue;

                    foreach (DataRow TerminatedEmpRow in DbConn.dbDataSet.Tables["TERMINATEDEMP"].Rows)
                    {
                        if (eo != null)
                        {
                            DateTime tmNow = DateTime.Now;
                            if ((tmNow - timer).TotalSeconds >= 20D)
                            {
                                eo.UpdateProgress(111);
                                timer = tmNow;
                            }
                        }

                        // Only periods strictly after the termination month are zeroed. A
                        // termination on 2023-05-10 gives '202305', so rows from 202306 onwards
                        // get 0 and 202305 keeps its amount.
                        foreach (DataRow drNVC in ResultNVCRows)
                        {
                            if (TerminatedEmpRow["EMPCODE"].ToString() == drNVC["EMPCODE"].ToString()
                                && int.Parse(drNVC["PERIOD"].ToString()) > int.Parse(TerminatedEmpRow["PERIOD"].ToString())
                                && drNVC["PAYCODE"].ToString().Trim() == "NVC")
                                drNVC["AMT_EE"] = 0D;

                            if (TerminatedEmpRow["EMPCODE"].ToString() == drNVC["EMPCODE"].ToString()
                                && int.Parse(drNVC["PERIOD"].ToString()) > int.Parse(TerminatedEmpRow["PERIOD"].ToString())
                                && drNVC["PAYCODE"].ToString().Trim() == "BASICNVC")
                                drNVC["AMT_EE"] = 0D;
                        }

                    }
                }

                if (eo != null) eo.UpdateProgress(96);
                // assignTempDetail runs on every TEMP row and reprocessCpfEmpLogic runs once, both
                // before sorting. The sorted table then takes the place of TEMP, so every later
                // lookup by the name TEMP reads the sorted rows.
                foreach (DataRow drow in DbConn.dbDataSet.Tables["TEMP"].Rows)
                {
                    assignTempDetail(drow, ref DbConn);
                }
                reprocessCpfEmpLogic(ref DbConn);
                if (eo != null) eo.UpdateProgress(97);
                TempDt = ReportEngine.Sorting_PayHistory(DbConn.dbDataSet.Tables["TEMP"], "PAYCODE_SORT");
                DbConn.dbDataSet.Tables.Remove("TEMP");
                DbConn.dbDataSet.Tables.Add(TempDt);
                if (eo != null) eo.UpdateProgress(98);
                // The remark table is loaded only when the remark query was built, which happens
                // only for print-by E, DD or CD.
                if (itemPayhis.PrintRemark == "1" && sQuery6 != string.Empty)
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, sQuery6, bWithTrans, "PAYROLL_REMARK");
                if (eo != null) eo.UpdateProgress(99);
                // The OT and shift parameter tables belong to the requested company's profile
                // through Companies_Countries. The row loop uses them to find CPF and tax flags by
                // PAYCODE.
                SQLPayAmt = "select OT_DESC,IS_FUND,IS_TAX from PPARA_OT,Companies_Countries \r\nwhere CompanyCode = '" + QuoteSqlText(itemPayhis.Company) + "'  and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE ";
                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_OT");
                SQLPayAmt = "select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  \r\nwhere CompanyCode = '" + QuoteSqlText(itemPayhis.Company) + "'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_SF");
                SQLPayAmt = "select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  \r\nwhere CompanyCode = '" + QuoteSqlText(itemPayhis.Company) + "'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_SF");

                // PPARA_RD is loaded only for SINGAPORE and MALAYSIA, with different column sets.
                // Every later PPARA_RD lookup sits behind the matching country test, and an empty
                // table stops the method with an error.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    SQLPayAmt = "select RD_DESC,RESTDAY_DESC,RESTDAY_FUND,RESTDAY_TAX,RESTDAY_TYPE,RD_STATUS from PPARA_RD,Companies_Countries \r\nwhere CompanyCode = '" + QuoteSqlText(itemPayhis.Company) + "'  and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ";
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_RD");
                    if (DbConn.dbDataSet.Tables["PPARA_RD"].Rows.Count == 0)
                    {
                        DbConn.ErrMsg = "There is no data in [PPARA_RD] Table. Please contact support for assistance.";
                        return false;
                    }
                }
                else if (EPayrollSession.Country == "MALAYSIA")
                {
                    SQLPayAmt = "select RD_DESC,IS_FUND,IS_TAX,RD_TYPE,RD_STATUS from PPARA_RD,Companies_Countries \r\nwhere CompanyCode = '" + QuoteSqlText(itemPayhis.Company) + "'  and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ";
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_RD");
                    if (DbConn.dbDataSet.Tables["PPARA_RD"].Rows.Count == 0)
                    {
                        DbConn.ErrMsg = "There is no data in [PPARA_RD] Table. Please contact support for assistance.";
                        return false;
                    }
                }

                if (eo != null) eo.UpdateProgress(100);

                // PPARA_LV is loaded only when ReportEngine reports the table as present. Later
                // lookups into it are gated by itemPayhis.IsPPARA_LV instead, so that flag should
                // be set only where this table exists and has rows.
                Dictionary<string, string> tablesChecklist = new Dictionary<string, string> { { "PPARA_LV", "PPARA_LV" } };
                string errMessage = string.Empty;

                bool isPPARA_LVExists = ReportEngine.AreTableAndDataExists(tablesChecklist, ref errMessage, ref DbConn);
                if (isPPARA_LVExists)
                {
                    SQLPayAmt = "select NPLCODE,IS_FUND from PPARA_LV,Companies_Countries \r\nwhere CompanyCode = '" + QuoteSqlText(itemPayhis.Company) + "'  and PPARA_LV.PROFILECODE=Companies_Countries.PROFILECODE ";
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_LV");
                    if (DbConn.dbDataSet.Tables["PPARA_LV"].Rows.Count == 0)
                    {
                        DbConn.ErrMsg = "There is no data in [PPARA_LV] Table. Please contact support for assistance.";
                        return false;
                    }
                }

                if (eo != null) eo.UpdateProgress(101);

                // PAYPARA1 is loaded under the name PPARA_RS. Its RESTDAY_FUND and RESTDAY_TAX
                // values serve rest-day day codes outside SINGAPORE, and its MVC value is used
                // just below.
                SQLPayAmt = @"SELECT RESTDAY_FUND,RESTDAY_TAX,MVC FROM PAYPARA1
WHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='" + QuoteSqlText(itemPayhis.Company) + "')";

                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_RS");
                if (eo != null) eo.UpdateProgress(102);

                // sRestAmt is null when PPARA_RS has no row. NVC and BASICNVC rows pass the row
                // filter only when it is non-empty and not "0".
                string sRestAmt = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["MVC"].ToString().Trim() : null;
                CompanynameAdapter cnAdapter = new CompanynameAdapter();
                // The primary key decides which lines count as the same line in each table. By
                // employee the key is employee, company and PAYCODE_SORT, plus TRANSTYPE in
                // MALAYSIA, so two transtypes of one code stay separate there. With a key set,
                // adding a second row with the same key throws, so repeats must merge into the
                // existing row.
                if (itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD")
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        pk = new DataColumn[4];
                        pk[0] = DBTable.Columns["EMP_NO"];
                        pk[1] = DBTable.Columns["COMPANY"];
                        pk[2] = DBTable.Columns["PAYCODE_SORT"];
                        pk[3] = DBTable.Columns["TRANSTYPE"];

                        DBTable.PrimaryKey = pk;

                        pk = new DataColumn[4];
                        pk[0] = TempTable.Columns["EMP_NO"];
                        pk[1] = TempTable.Columns["COMPANY"];
                        pk[2] = TempTable.Columns["PAYCODE_SORT"];
                        pk[3] = TempTable.Columns["TRANSTYPE"];

                        TempTable.PrimaryKey = pk;
                    }
                    else
                    {
                        pk = new DataColumn[3];
                        pk[0] = DBTable.Columns["EMP_NO"];
                        pk[1] = DBTable.Columns["COMPANY"];
                        pk[2] = DBTable.Columns["PAYCODE_SORT"];

                        DBTable.PrimaryKey = pk;

                        pk = new DataColumn[3];
                        pk[0] = TempTable.Columns["EMP_NO"];
                        pk[1] = TempTable.Columns["COMPANY"];
                        pk[2] = TempTable.Columns["PAYCODE_SORT"];

                        TempTable.PrimaryKey = pk;
                    }
                }
                // By department, all employees' lines with the same PAYCODE_SORT in one department
                // share a key.
                if (itemPayhis.Printby == "D")
                {
                    pk = new DataColumn[2];
                    pk[0] = DBTable.Columns["DEPARTMENT"];
                    pk[1] = DBTable.Columns["PAYCODE_SORT"];

                    DBTable.PrimaryKey = pk;

                    pk = new DataColumn[2];
                    pk[0] = TempTable.Columns["DEPARTMENT"];
                    pk[1] = TempTable.Columns["PAYCODE_SORT"];

                    TempTable.PrimaryKey = pk;
                }
                // By cost centre, the key is cost centre plus PAYCODE_SORT.
                if (itemPayhis.Printby == "C")
                {
                    pk = new DataColumn[2];
                    pk[0] = DBTable.Columns["COSTCENTER"];
                    pk[1] = DBTable.Columns["PAYCODE_SORT"];

                    DBTable.PrimaryKey = pk;

                    pk = new DataColumn[2];
                    pk[0] = TempTable.Columns["COSTCENTER"];
                    pk[1] = TempTable.Columns["PAYCODE_SORT"];

                    TempTable.PrimaryKey = pk;
                }
                // By company, the key is company plus PAYCODE_SORT.
                if (itemPayhis.Printby == "Y")
                {
                    pk = new DataColumn[2];
                    pk[0] = DBTable.Columns["COMPANY"];
                    pk[1] = DBTable.Columns["PAYCODE_SORT"];

                    DBTable.PrimaryKey = pk;

                    pk = new DataColumn[2];
                    pk[0] = TempTable.Columns["COMPANY"];
                    pk[1] = TempTable.Columns["PAYCODE_SORT"];

                    TempTable.PrimaryKey = pk;
                }

                // Each TEMP row is classified into zero or more lines in DBTable and TempTable.
                // The same itemDetails object is mutated and passed on step by step, so the order
                // of the blocks below matters.
                if (DbConn.dbDataSet.Tables["TEMP"].Rows.Count > 0)
                {
                    timer = DateTime.MinValue;

                    foreach (DataRow Row in DbConn.dbDataSet.Tables["TEMP"].Rows)
                    {
                        if (eo != null)
                        {
                            DateTime tmNow = DateTime.Now;
                            if ((tmNow - timer).TotalSeconds >= 20D)
                            {
                                eo.UpdateProgress(102);
                                timer = tmNow;
                            }
                        }

                        assignIsTax2(Row, ref DbConn);

                        // An ALLOW row whose PAYCODE_SORT is also a leave code gets an "_ALLOW"
                        // suffix, which gives it a PAYCODE_SORT, and therefore a key, separate
                        // from the leave line of the same code. Without PPARA_LV, a fixed list of
                        // ten absence and NPL codes plays the same role.
                        if (itemPayhis.IsPPARA_LV)
                        {
                            if (Row["TRANSTYPE"].ToString().Trim().ToUpper() == "ALLOW"
                                && DbConn.dbDataSet.Tables["PPARA_LV"].Select("NPLCODE ='" + Row["PAYCODE_SORT"].ToString().Trim().Replace("'", "''") + "'").Count() > 0)
                                Row["PAYCODE_SORT"] = Row["PAYCODE_SORT"].ToString().Trim() + "_ALLOW";
                        }
                        else
                        {
                            if (Row["TRANSTYPE"].ToString().Trim().ToUpper() == "ALLOW"
                                && (Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-C"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-L"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-N"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-O"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-C"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-L"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-N"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-O"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL HR-C"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL HR-L"))
                                Row["PAYCODE_SORT"] = Row["PAYCODE_SORT"].ToString().Trim() + "_ALLOW";

                        }

                        string sPAYCODE_SORT = Row["PAYCODE_SORT"].ToString().Trim();
                        // FREQUENCY is wrapped in ISNULL(...,0) in every branch of the SQL, so
                        // this parse does not meet an empty value.
                        Double sFREQUENCY = double.Parse(Row["FREQUENCY"].ToString());
                        string sINT = Row["INTSORT"].ToString().Trim();
                        string sPeriod = Row["PERIOD"].ToString().Trim();
                        // The month index comes from the period text, so '202307' gives
                        // Substring(4,2) = "07" and the index 7. A period shorter than six
                        // characters throws here.
                        int iPeriod = int.Parse(sPeriod.Substring(4, 2));
                        string sTranstype = Row["TRANSTYPE"].ToString().Trim();
                        string sEmpNo = Row["EMPCODE"].ToString().Trim();

                        string sPayCode = Row["PAYCODE"].ToString().Trim();
                        string sIsFund = Row["IS_FUND"].ToString().Trim();
                        string sIsTax = Row["IS_TAX"].ToString().Trim();

                        // An empty AMT_EE or AMT_ER is treated as 0 rather than parsed.
                        double dSumAmt1 = Row["AMT_EE"].ToString().Trim() == "" ? 0D : double.Parse(Row["AMT_EE"].ToString().Trim());
                        double dSumAmt2 = Row["AMT_ER"].ToString().Trim() == "" ? 0D : double.Parse(Row["AMT_ER"].ToString().Trim());

                        string sDepartment = Row["DEPARTMENT"].ToString().Trim();
                        string sCostcenter = Row["COSTCENTER"].ToString().Trim();
                        string sCompany = Row["COMPANY"].ToString().Trim();
                        string sCategory = Row["CATEGORY"].ToString().Trim();
                        string sOccupation = Row["OCCUPATION_CODE"].ToString().Trim();
                        string sSection = Row["SECTION"].ToString().Trim();

                        double sCPFEMPEE = 0;
                        double sCPFEMPER = 0;
                        string sCPFEMPER_AC = string.Empty;
                        // The percentage columns exist only in SINGAPORE rows, matching the column
                        // block added to the query for that country.
                        if (EPayrollSession.Country == "SINGAPORE")
                        {
                            sCPFEMPEE = Convert.ToDouble(Row["CPFEMPEE_PERCENT"]);
                            sCPFEMPER = Convert.ToDouble(Row["CPFEMPER_PERCENT"]);
                            sCPFEMPER_AC = Row["EMPLOYER_CPF_AC"].ToString().Trim();
                        }
                        // Codes in this list never become report lines. NVC and BASICNVC are kept
                        // only when PPARA_RS supplied an MVC value other than empty or "0".
                        if (sPayCode != "HOURLY_RATE" && sPayCode != "NPL_AMT" && sPayCode != "SHIFTAMT" && sPayCode != "ABSENT_AMT" && sPayCode != "LATENESS_AMT" && sPayCode != "ANLV_YTD" && sPayCode != "SICKLV_YTD" & sPayCode != "TOTAL_NPL" && sPayCode != "DAILY_RATE" && sPayCode != "OTAMT" && sPayCode != "BANKAMT" && sPayCode != "CASHAMT" && sPayCode != "CHEQAMT" && sPayCode != "TOTAL_BONUS" && sPayCode != "RESTAMT" && sPayCode != "HOURLY_RATE" && sPayCode != "DAILY_RATE" && ((sPayCode != "BASICNVC" && sPayCode != "NVC") || (!string.IsNullOrEmpty(sRestAmt) && sRestAmt != "0")) && sPayCode != "TAX_WAGE_NORMAL" && sPayCode != "TOTAL_SOCSO_WAGE" && sPayCode != "TOTAL_TAX_WAGE" && sPayCode != "TOTAL_EIS_WAGE")
                        {
                            // TOTAL_ALLOWANCE and TOTAL_DEDUCTION appear only in the non-pivot
                            // layout.
                            if (!isNonPivot && (sPayCode == "TOTAL_ALLOWANCE" || sPayCode == "TOTAL_DEDUCTION"))
                            {
                                continue;
                            }
                            // An ALLOW row with a DESC uses the DESC as its display name. Any
                            // other row uses PAYCODE with underscores as spaces, in upper case, so
                            // "CPF_WAGE" becomes "CPF WAGE", which is the spaced form the
                            // comparisons below test for.
                            sPayCode = !(Row["DESC"].ToString().Trim() != "" && sTranstype == "ALLOW") ?
                                sPayCode.Trim().Replace('_', ' ').ToUpper() : Row["DESC"].ToString().Trim();
                            PayhisProfileItem itemDetails = new PayhisProfileItem();
                            itemDetails.EmpNo = sEmpNo;

                            // The lookups use the raw PAYCODE, not the display name. The MALAYSIA
                            // shift filter embeds the row's TRANSTYPE as a literal, so "'X' =
                            // 'SHIFT'" is evaluated by Select as a constant true or false for that
                            // row.
                            DataRow[] Result = DbConn.dbDataSet.Tables["PPARA_OT"].Select("OT_DESC ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                            DataRow[] Result2 = null;
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                Result2 = DbConn.dbDataSet.Tables["PPARA_SF"].Select("SHIFT_DESC ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + @"' AND '" + Row["TRANSTYPE"].ToString().Trim().Replace("'", "''") + @"' = 'SHIFT'");
                            }
                            else
                            {
                                Result2 = DbConn.dbDataSet.Tables["PPARA_SF"].Select("SHIFT_DESC ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                            }

                            DataRow[] Result3 = null;
                            if (itemPayhis.IsPPARA_LV)
                            {
                                Result3 = DbConn.dbDataSet.Tables["PPARA_LV"].Select("NPLCODE ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                            }
                            // CPF and tax flags are taken from the first source that matches, in
                            // this order: OT parameters, shift parameters, PPARA_LV, country
                            // rest-day parameters, PPARA_RS for fixed rest-day day codes outside
                            // SINGAPORE, CPF "A" for a fixed set of NPL and absence codes, and
                            // finally the row's own IS_FUND and IS_TAX.
                            if (Result.Length != 0)
                            {
                                itemDetails.CPF = Result != null && Result.Length != 0 ? Result[0]["IS_FUND"].ToString() : "";
                                itemDetails.Tax = Result != null && Result.Length != 0 ? Result[0]["IS_TAX"].ToString() : "";
                            }
                            else if (Result2.Length != 0)
                            {
                                itemDetails.CPF = Result2 != null && Result2.Length != 0 ? Result2[0]["IS_FUND"].ToString() : "";
                                itemDetails.Tax = Result2 != null && Result2.Length != 0 ? Result2[0]["IS_TAX"].ToString() : "";
                            }
                            else if (Result3 != null && Result3.Length != 0)
                            {
                                itemDetails.CPF = Result3 != null && Result3.Length != 0 ? Result3[0]["IS_FUND"].ToString() : "";
                                itemDetails.Tax = sIsTax;
                                itemDetails.IsPPARA_LV = true;
                            }
                            else if (EPayrollSession.Country == "SINGAPORE" && sTranstype == "RESTDAY")
                            {
                                // A SINGAPORE rest-day row is matched on RESTDAY_TYPE; when
                                // nothing matches, CPF and Tax stay unset.
                                DataRow[] Result4 = DbConn.dbDataSet.Tables["PPARA_RD"].Select("RESTDAY_TYPE ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                                if (Result4.Length != 0)
                                {
                                    itemDetails.CPF = Result4 != null && Result4.Length != 0 ? Result4[0]["RESTDAY_FUND"].ToString() : sPayCode;
                                    itemDetails.Tax = Result4 != null && Result4.Length != 0 ? Result4[0]["RESTDAY_TAX"].ToString() : sPAYCODE_SORT;
                                }
                            }
                            else if (EPayrollSession.Country == "MALAYSIA" && sTranstype == "RESTDAY")
                            {
                                DataRow[] Result4 = DbConn.dbDataSet.Tables["PPARA_RD"].Select("RD_DESC ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                                if (Result4.Length != 0)
                                {
                                    itemDetails.CPF = Result4 != null && Result4.Length != 0 ? Result4[0]["IS_FUND"].ToString() : sPayCode;
                                    itemDetails.Tax = Result4 != null && Result4.Length != 0 ? Result4[0]["IS_TAX"].ToString() : sPAYCODE_SORT;
                                }
                            }
                            else if (EPayrollSession.Country != "SINGAPORE" && (sPayCode.Trim() == "0.5D DAY" || sPayCode.Trim() == "1.0D DAY" || sPayCode == "2.0D DAY" || sPayCode.Trim() == "0.5LDAY#" || sPayCode.Trim() == "1.0LDAY#" || sPayCode == "2.0LDAY#" || sPayCode.Trim() == "1.5D DAY" || sPayCode == "1.5LDAY#"))
                            {
                                itemDetails.CPF = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["RESTDAY_FUND"].ToString() : "";
                                itemDetails.Tax = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["RESTDAY_TAX"].ToString() : "";
                            }
                            else if (!itemPayhis.IsPPARA_LV && (sPayCode.Trim() == "NPL DAY-L" || sPayCode.Trim() == "NPL HR-L" || sPayCode.Trim() == "ABSENT-L" || sPayCode.Trim() == "NPL DAY-O" || sPayCode.Trim() == "ABSENT-O"))
                            {
                                itemDetails.CPF = "A";
                                itemDetails.Tax = sIsTax;
                            }

                            else
                            {
                                itemDetails.CPF = sIsFund;
                                itemDetails.Tax = sIsTax;
                            }
                            // For INDONESIA, absence, NPL and BASIC lines always get CPF "T",
                            // overriding whatever the lookups above chose.
                            if (EPayrollSession.Country == "INDONESIA" && (sTranstype == "ABSENT" || sTranstype == "NPL_DAY" || sTranstype == "NPL_HOUR" || sPayCode == "BASIC"))
                                itemDetails.CPF = "T";

                            itemDetails.CPF2 = "O";
                            itemDetails.DepFrom = sDepartment;
                            itemDetails.CostcentreFrom = sCostcenter;
                            itemDetails.Company = sCompany;
                            itemDetails.Category = sCategory;
                            itemDetails.Occupation = sOccupation;
                            itemDetails.Section = sSection;

                            if (EPayrollSession.Country == "SINGAPORE")
                            {
                                itemDetails.CPFEMPEE_PERCENT = sCPFEMPEE;
                                itemDetails.CPFEMPER_PERCENT = sCPFEMPER;
                                itemDetails.EMPLOYER_CPF = sCPFEMPER_AC;
                            }

                            // RowFilter is set on the PPARA_RD DefaultView and stays in place
                            // after this row, so each rest-day row resets it before reading. The
                            // query selects SORT as '0', so Sort becomes 34 + 0 and INTSORT keeps
                            // its numeric value, for example "5" + 0 gives "5".
                            if (EPayrollSession.Country == "SINGAPORE" && sTranstype == "RESTDAY")
                            {
                                DataView dViewRd = DbConn.dbDataSet.Tables["PPARA_RD"].DefaultView;
                                dViewRd.RowFilter = "RESTDAY_TYPE ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'";
                                if (dViewRd.Count > 0)
                                {
                                    itemDetails.Paycode = dViewRd != null && dViewRd.Count > 0 ? dViewRd[0]["RD_DESC"].ToString() : sPayCode;
                                    itemDetails.PAYCODE_SORT = dViewRd != null && dViewRd.Count > 0 ? dViewRd[0]["RD_DESC"].ToString() : sPAYCODE_SORT;
                                    itemDetails.INTSORT = (int.Parse(sINT) + int.Parse(Row["SORT"].ToString())).ToString();
                                    itemDetails.Sort = SORT_RESTDAY + int.Parse(Row["SORT"].ToString());
                                }
                            }
                            else if (Row["PAYCODE"].ToString().Trim() == "BASIC" && sTranstype == "ALLOW")
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.PAYCODE_SORT = sPAYCODE_SORT;
                                itemDetails.INTSORT = "1000";

                            }
                            else
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.PAYCODE_SORT = sPAYCODE_SORT;
                                itemDetails.INTSORT = sINT;
                            }
                            itemDetails.Transtype = sTranstype;
                            // ABSENT lines always get Tax2 "1"; other lines copy IS_TAX2 from the
                            // row.
                            itemDetails.Tax2 = sTranstype == "ABSENT" ? "1" : Row["IS_TAX2"].ToString().Trim();
                            itemDetails.Printby = itemPayhis.Printby;


                            // A row goes to the payment path when it is not a year-tagged BONUSP
                            // line, not one of the listed totals, not OVERTIME, not an NPL
                            // transtype and has a non-zero employee amount. GROSS WAGE, NETT WAGE
                            // and BASIC always pass, even at zero.
                            if ((!(sPayCode.ToUpper().Contains("BONUSP") && (sPAYCODE_SORT.Contains("CURRYEAR") || sPAYCODE_SORT.Contains("NEXTYEAR")))
                                && (sPayCode != "FWL" && sPayCode != "ANLV BAL" && sPayCode != "TOTAL CPF" && sPayCode != "TOTAL EPF" && sPayCode != "TOTAL EIS" && sPayCode != "TOTAL SOCSO" && sTranstype != "OVERTIME" && !(sTranstype.Length > 3 && sTranstype.Substring(0, 3) == "NPL") && !(dSumAmt1 == 0))) || sPayCode == "GROSS WAGE" || sPayCode == "NETT WAGE"
                                || sPayCode == "BASIC")
                            {
                                // Known codes get a fixed label and sort value. Anything else
                                // sorts as an allowance, except SINGAPORE rest-day lines, which
                                // keep the sort value set above.
                                if (sPayCode == "BASIC")
                                {
                                    itemDetails.Paycode = "BASIC SALARY";
                                    itemDetails.Sort = SORT_BASIC;
                                    itemDetails.Tax2 = "1";
                                }
                                else if (sPayCode == "GROSS WAGE")
                                {
                                    itemDetails.Paycode = "GROSS WAGES";
                                    itemDetails.Sort = SORT_GROSSWAGE;
                                }
                                else if (sPayCode == "EIS WAGE")
                                {
                                    itemDetails.Paycode = "EIS WAGE";
                                    itemDetails.Sort = SORT_EISWAGE;
                                }
                                else if (sPayCode == "CPF WAGE" || sPayCode == "EPF WAGE")
                                {
                                    itemDetails.Paycode = EPayrollSession.Country == "INDONESIA" ? "TAXABLE INCOME" : sPayCode == "CPF WAGE" ? "CPF WAGES" : sPayCode;
                                    itemDetails.Sort = SORT_CPFWAGE;
                                }
                                else if (sPayCode == "NETT WAGE")
                                {
                                    itemDetails.Paycode = "NETT WAGES";
                                    itemDetails.Sort = SORT_NETTWAGE;
                                }
                                else if (sPayCode == "CPFEMP")
                                {
                                    itemDetails.Paycode = EPayrollSession.Country == "INDONESIA" ? "EMPLOYEE JHT" : "EMPLOYEE CPF";
                                    itemDetails.Sort = SORT_EMPCPF;
                                }
                                else if (sPayCode == "EIS EMP")
                                {
                                    itemDetails.Paycode = "EMPLOYEE EIS";
                                    itemDetails.Sort = SORT_EMPEIS;
                                }
                                else if (sPayCode == "EPF EMP")
                                {
                                    itemDetails.Paycode = "EMPLOYEE EPF";
                                    itemDetails.Sort = SORT_EMPCPF;
                                }
                                else if (sPayCode == "SOCSO EMP")
                                {
                                    itemDetails.Paycode = "EMPLOYEE SOCSO";
                                    itemDetails.Sort = SORT_EMPSOCSO;
                                }
                                else if (sPayCode == "EPFVOL EMP")
                                {
                                    itemDetails.Paycode = "EMPLOYEE EPF VOL";
                                    itemDetails.Sort = SORT_EMPVOL;
                                }

                                else
                                {
                                    if (sPayCode == "NIGHT SHIFT") itemDetails.Tax2 = "1";
                                    itemDetails.Sort = (EPayrollSession.Country == "SINGAPORE" && sTranstype == "RESTDAY") ? itemDetails.Sort : SORT_ALLOWANCE;
                                }


                                // Codes in this exclusion list skip the generic DBTable write
                                // because they are written under their own labels below.
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                if (sPayCode != "BASICNVC" && sPayCode != "VOLCPF" && sPayCode != "JKN" && sPayCode != "JMP" && sPayCode != "JKK" && sPayCode != "JKM" && sPayCode != "JPK") UpdateRecord(itemDetails, DBTable, iPeriod, true);

                                // The INDONESIA employee contribution lines for JKN and JMP go
                                // into DBTable under employee labels.
                                if (EPayrollSession.Country == "INDONESIA")
                                {
                                    if (sPayCode == "JKN")
                                    {
                                        itemDetails.Paycode = "EMPLOYEE JKN";
                                        itemDetails.Sort = SORT_EMPCPF;
                                        UpdateRecord(itemDetails, DBTable, iPeriod, true);
                                    }

                                    if (sPayCode == "JMP")
                                    {
                                        itemDetails.Paycode = "EMPLOYEE JP";
                                        itemDetails.Sort = SORT_EMPCPF;
                                        UpdateRecord(itemDetails, DBTable, iPeriod, true);
                                    }
                                }
                                // The INDONESIA lines for JPK, JKK and JKM go only to TempTable
                                // with the employer contribution sort value.
                                if (EPayrollSession.Country == "INDONESIA")
                                {
                                    if (sPayCode == "JPK")
                                    {
                                        itemDetails.Paycode = "IURAN KESEHATAN";
                                        itemDetails.Sort = SORT_ERCPF;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                    }
                                    if (sPayCode == "JKK")
                                    {
                                        itemDetails.Paycode = "JAMINAN KECELAKAAN KERJA";
                                        itemDetails.Sort = SORT_ERCPF;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                    }
                                    if (sPayCode == "JKM")
                                    {
                                        itemDetails.Paycode = "JAMINAN KEMATIAN";
                                        itemDetails.Sort = SORT_ERCPF;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                    }
                                }

                                // For ABSENT, SHIFT and RESTDAY, TempTable receives the FREQUENCY
                                // count as Amount, while TotalAmount still holds the money amount
                                // set above.
                                if (sTranstype == "ABSENT")
                                {
                                    itemDetails.Amount = sFREQUENCY;
                                    itemDetails.Sort = SORT_ABSENT;
                                    UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                }

                                if (sTranstype == "SHIFT")
                                {
                                    itemDetails.Amount = sFREQUENCY;
                                    itemDetails.Sort = SORT_SHIFT;
                                    if (itemDetails.Paycode == "NIGHT SHIFT" && itemDetails.Transtype == "SHIFT") itemDetails.Tax2 = "1";
                                    UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                }

                                if (sTranstype == "RESTDAY")
                                {
                                    itemDetails.Amount = sFREQUENCY;
                                    // Outside SINGAPORE a rest-day count line sorts as
                                    // SORT_RESTDAY; in SINGAPORE it keeps the sort value computed
                                    // from PPARA_RD.
                                    itemDetails.Sort = EPayrollSession.Country == "SINGAPORE" ? itemDetails.Sort : SORT_RESTDAY;
                                    UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                }
                            }


                            bool isRecordUpdated = false;

                            // Overtime writes its money amount to DBTable and then its FREQUENCY
                            // count to TempTable from the same itemDetails.
                            if (sTranstype == "OVERTIME" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.Sort = SORT_OVERTIME;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, DBTable, iPeriod, true);
                                itemDetails.Amount = sFREQUENCY;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }
                            // NPL transtypes follow the same pattern as overtime and are marked
                            // Tax2 "1".
                            if (sTranstype.Length >= 3 && sTranstype.Substring(0, 3) == "NPL" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.Sort = SORT_NPL;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                itemDetails.Tax2 = "1";
                                UpdateRecord(itemDetails, DBTable, iPeriod, true);
                                itemDetails.Amount = sFREQUENCY;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }

                            // SINGAPORE voluntary CPF is stored in DBTable with a negated Amount
                            // and an unchanged TotalAmount, so an employee amount of 50 gives
                            // Amount -50 and TotalAmount 50.
                            if (sPayCode == "VOLCPF" && EPayrollSession.Country == "SINGAPORE" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = "EMPLOYEE VOL CPF";
                                itemDetails.Sort = SORT_EMPVOL;
                                itemDetails.Amount = dSumAmt1 * -1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, DBTable, iPeriod, true);

                                isRecordUpdated = true;
                            }

                            // The employer side gets PAYCODE_SORT "VOLCPF_ER" and its employer
                            // amount, and is written only to TempTable.
                            if (sPayCode == "VOLCPF" && EPayrollSession.Country == "SINGAPORE" && dSumAmt2 != 0)
                            {
                                itemDetails.PAYCODE_SORT = "VOLCPF_ER";
                                itemDetails.Paycode = "EMPLOYER VOL CPF";
                                itemDetails.Sort = SORT_ERVOL;
                                itemDetails.Amount = dSumAmt2;
                                itemDetails.TotalAmount = dSumAmt2;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }

                            // In MALAYSIA, the total is raised by the absolute employee and
                            // employer amounts of the EPFVOL_EMP row found for the same period. A
                            // total of 1000 with EPFVOL amounts -50 and 30 becomes 1080.
                            if ((sPayCode == "TOTAL CPF" || sPayCode == "TOTAL EPF") && EPayrollSession.Country != "INDONESIA" && dSumAmt1 != 0)
                            {
                                if (EPayrollSession.Country == "MALAYSIA")
                                {
                                    double synceEPFEEVOL, synceEPFERVOL;
                                    DataRow[] SyncEPFVOLRow = DbConn.dbDataSet.Tables["TEMP"].Select("PAYCODE='EPFVOL_EMP' AND PERIOD='" + sPeriod + "'");
                                    if (SyncEPFVOLRow.Length != 0)
                                    {
                                        synceEPFEEVOL = Convert.ToDouble(SyncEPFVOLRow[0]["AMT_EE"].ToString());
                                        synceEPFERVOL = Convert.ToDouble(SyncEPFVOLRow[0]["AMT_ER"].ToString());

                                        dSumAmt1 = dSumAmt1 + Math.Abs(synceEPFEEVOL) + Math.Abs(synceEPFERVOL);
                                    }
                                }

                                itemDetails.Paycode = sPayCode;
                                itemDetails.Sort = SORT_TOTALFUND;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }
                            if (sPayCode == "TOTAL EIS" && EPayrollSession.Country == "MALAYSIA" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.Sort = SORT_TOTALFUND;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }

                            if (sPayCode == "TOTAL SOCSO" && EPayrollSession.Country == "MALAYSIA" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.Sort = SORT_TOTALFUND;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }

                            // FWL and ANLV BAL lines use the employee amount; the INDONESIA FWL
                            // line is labelled "FUNCTION".
                            if (sPayCode == "FWL" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = EPayrollSession.Country == "INDONESIA" ? "FUNCTION" : "FWL";
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                itemDetails.Sort = SORT_FWL;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }
                            if (sPayCode == "ANLV BAL" && dSumAmt1 != 0)
                            {
                                // ANLV BAL is relabelled MSO, or a customised label when
                                // Customize_Company matches its one code.
                                if (EPayrollSession.Customize_Company == "STE") itemDetails.Paycode = "TAL Medisave"; else itemDetails.Paycode = "MSO";
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                itemDetails.Sort = SORT_MSO;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                isRecordUpdated = true;
                            }
                            // SDF and HRD are employer-side charges, so they are driven by the
                            // employer amount and written only when it is non-zero.
                            if ((sPayCode == "SDF" || sPayCode == "HRD") && dSumAmt2 != 0)
                            {
                                itemDetails.Paycode = EPayrollSession.Country == "INDONESIA" ? "JAMINAN KESEHATAN JST" : sPayCode;
                                itemDetails.Amount = dSumAmt2;
                                itemDetails.TotalAmount = dSumAmt2;
                                itemDetails.Sort = SORT_SDF;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                isRecordUpdated = true;
                            }

                            // The employer half of CPFEMP uses the employer amount and is labelled
                            // JHT in INDONESIA.
                            if (sPayCode == "CPFEMP")
                            {
                                if (dSumAmt2 != 0)
                                {
                                    itemDetails.Paycode = EPayrollSession.Country == "INDONESIA" ? "EMPLOYER JHT" : "EMPLOYER CPF";
                                    itemDetails.Amount = dSumAmt2;
                                    itemDetails.Sort = SORT_ERCPF;
                                    itemDetails.TotalAmount = dSumAmt2;
                                    UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                    isRecordUpdated = true;
                                }
                            }
                            // INDONESIA employer JKN and JMP lines pair with the employee lines
                            // written to DBTable above.
                            if (EPayrollSession.Country == "INDONESIA")
                            {
                                if (sPayCode == "JKN")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER JKN";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_ERCPF;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }
                                if (sPayCode == "JMP")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER JP";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_ERCPF;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }
                            }

                            // The MALAYSIA employer halves of EIS, EPF, SOCSO and voluntary EPF
                            // each use the employer amount and their own sort value.
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                if (sPayCode == "EIS EMP")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER EIS";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_EREIS;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }

                                if (sPayCode == "EPF EMP")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER EPF";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_ERCPF;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }

                                if (sPayCode == "SOCSO EMP")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER SOCSO";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_ERSOCSO;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }

                                if (sPayCode == "EPFVOL EMP")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER EPF VOL";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_ERVOL;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }
                            }

                            // GROSS WAGE is written to TempTable here, and rows with that paycode
                            // are taken out of TempTable again after the Fill* calls. NETT WAGE is
                            // written even at zero.
                            if (sPayCode == "GROSS WAGE" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = "GROSS WAGE";
                                itemDetails.Sort = SORT_GROSSWAGE;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }
                            else if (sPayCode == "NETT WAGE")
                            {
                                itemDetails.Paycode = "NETT WAGES";
                                itemDetails.Sort = SORT_NETTWAGE;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }


                            // NVC and BASICNVC appear in TempTable under the labels "MVC$" and
                            // "BASICNVC$", using the recomputed amounts when the recomputation
                            // ran.
                            if (sPayCode == "NVC" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = "MVC$";
                                itemDetails.Sort = SORT_NVC;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }

                            if (sPayCode == "BASICNVC" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = "BASICNVC$";
                                itemDetails.Sort = SORT_BASICNVC;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }

                            // BASIC also gets a TempTable line, in addition to its DBTable line as
                            // BASIC SALARY.
                            if (sPayCode == "BASIC" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = "BASIC SALARY";
                                itemDetails.Sort = SORT_BASIC;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }

                            // The year-tagged bonus lines created by the UNION ALL branches sort
                            // as BONUSP_CURRYEAR or BONUSP_NEXTYEAR, depending on the tag in
                            // PAYCODE_SORT.
                            if (sPayCode.ToUpper().Contains("BONUSP") && (sPAYCODE_SORT.Contains("CURRYEAR") || sPAYCODE_SORT.Contains("NEXTYEAR")) && dSumAmt1 != 0)
                            {
                                itemDetails.Sort = itemDetails.PAYCODE_SORT.Contains("CURRYEAR") ? BONUSP_CURRYEAR : BONUSP_NEXTYEAR;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }
                        }
                    }
                }

                //CPF OW PIVOT
                SQLPayAmt = string.Empty;
                // The second query reuses the sqlTempEmp prefix, so @TEMPEMP is available to its
                // employee subquery.
                if (!string.IsNullOrEmpty(sqlTempEmp))
                {
                    SQLPayAmt = SQLPayAmt + sqlTempEmp + "\r\n\r\n ";
                }

                // When the CTE is used, it must be the first statement or follow a statement
                // ending in a semicolon, as T-SQL requires for WITH. It computes each employee's
                // two CPF percentages per period with the same rule as the main query and groups
                // them so each employee and period appears once.
                if (EPayrollSession.Country == "SINGAPORE" & statusPoling)
                {
                    SQLPayAmt = SQLPayAmt + "WITH CTE AS (SELECT EMPLOYEE.EMP_NO AS EMP_NO_CTE, P_HTRX.PERIOD AS PERIOD_CTE\r\n" +
                        "                        ,CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPEE_PERCENT\r\n" +
                        "                        ,CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPER_PERCENT\r\n" +
                        "                        FROM P_HTRX \r\n" +
                        "                        INNER JOIN EMPLOYEE \r\n" +
                        "                        ON P_HTRX.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                        "                        AND P_HTRX.PERIOD BETWEEN '" + QuoteSqlText(itemPayhis.PeriodFrom) + "' and '" + QuoteSqlText(itemPayhis.PeriodTo) + "'  \r\n";
                    // The filters inside the CTE mirror the ones applied to the outer TEMP1 query,
                    // so the INNER JOIN does not drop rows that pass the outer filters.
                    if (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD"))
                    {
                        SQLPayAmt = SQLPayAmt + "AND P_HTRX.EMPCODE IN (" + sEmployeeQueryString + ") ";
                    }
                    else
                    {
                        if (itemPayhis.Printby.Trim().Equals("D"))
                        {
                            if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                            {
                                SQLPayAmt = SQLPayAmt + " and P_HTRX.DEPARTMENT='" + QuoteSqlText(itemPayhis.DepFrom) + "' ";
                            }
                            else
                            {
                                string sDeptQueryString = HttpContext.Current.Session["PayHistory_Department"].ToString();

                                SQLPayAmt = SQLPayAmt + " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") ";
                            }
                        }
                        if (itemPayhis.Printby.Trim().Equals("C"))
                        {
                            if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                            {
                                SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER='" + QuoteSqlText(itemPayhis.CostcentreFrom) + "' ";
                            }
                            else
                            {
                                string sCostCenQueryString = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();

                                SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") ";
                            }
                        }
                    }
                    if (itemPayhis.Printby == "Y" && itemPayhis.ExportFlag != "1")
                    {
                        SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY= '" + QuoteSqlText(itemPayhis.Company) + "' ";
                    }

                    if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
                    {
                        DataTable dtCompanyCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                        string ComColl = "";
                        if (dtCompanyCountry.Rows.Count > 0)
                        {
                            for (int k = 0; k < dtCompanyCountry.Rows.Count; k++)
                            {
                                ComColl = ComColl + dtCompanyCountry.Rows[k]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";
                            }
                            ComColl = ComColl.Substring(0, ComColl.Length - 3);

                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY IN ('" + ComColl + "') ";
                        }
                    }
                    if (BaseAdapter.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
                    {
                        SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY='" + QuoteSqlText(itemPayhis.Company) + "' ";
                    }
                    SQLPayAmt = SQLPayAmt + " GROUP BY P_HTRX.PERIOD,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO,EMPLOYEE.PR_APPROVE_DATE \r\n";
                    SQLPayAmt = SQLPayAmt + ") \r\n";
                }


                // The derived table selects no PAYCODE, so every paycode row of one employee,
                // period and cycle repeats the same YTDEMPL wages. DISTINCT collapses those copies
                // before the outer SUM adds across cycles. TotalAllowance comes from the
                // TOTAL_ALLOWANCE row of the same employee, period, cycle and trial-run flag.
                SQLPayAmt = SQLPayAmt + "select EMP_CODE,PERIOD,SUM(CPFOWWAGE)CPFOWWAGE,SUM(TOTALALLOWANCE)TotalAllowance,SUM(CPFAWWAGE)CPFAWWAGE,\r\n"
                + "SUM(ACTUAL_AW_PAID)ACTUAL_AW_PAID,SUM(OTWAGE) OTWAGE,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE,SECTION,EMPLOYER_CPF_REF AS EMPLOYER_CPF_AC"
                + (EPayrollSession.Country == "SINGAPORE" ? ",CPFEMPEE_PERCENT,CPFEMPER_PERCENT\r\n" : "\r\n")
                + @" FROM (SELECT DISTINCT a.EMP_CODE,P_HTRX.PERIOD,ISNULL(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + @" ,0) CPFOWWAGE, 
ISNULL((select ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" ,0) from P_HTRX P where P.EMPCODE=P_HTRX.EMPCODE 
AND P.PERIOD=P_HTRX.PERIOD and P.CYCLE=P_HTRX.CYCLE and P.PAYCODE='TOTAL_ALLOWANCE' and P.TRIAL_RUN=P_HTRX.TRIAL_RUN),0) TotalAllowance,
ISNULL(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + @",0) CPFAWWAGE, ISNULL(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + @" ,0) ACTUAL_AW_PAID, ISNULL(" +
                Query.Decrypt("OTWAGE", EPayrollSession.IsEncrypt) + @" ,0) OTWAGE, '' IS_FUND, '' IS_TAX,a.CYCLE,P_HTRX.DEPARTMENT,COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,EMPLOYEE.OCCUPATION_CODE,EMPSERV.SECTION,EMPLOYEE.EMPLOYER_CPF_REF \r\n"
                + (EPayrollSession.Country == "SINGAPORE" & !statusPoling ? @",CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPEE_PERCENT \r\n" : "")
                + (EPayrollSession.Country == "SINGAPORE" & !statusPoling ? @",CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPER_PERCENT \r\n" : "")
                + @"from EMPLOYEE,YTDEMPL a,P_HTRX LEFT JOIN EMPSERV ON P_HTRX.PERIOD = EMPSERV.PERIOD AND P_HTRX.EMPCODE = EMPSERV.EMP_NO where a.CYCLE=P_HTRX.CYCLE and a.PERIOD = P_HTRX.PERIOD and a.EMP_CODE=P_HTRX.EMPCODE and EMPLOYEE.EMP_NO=P_HTRX.EMPCODE "
                    + (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "")
                    + "and P_HTRX.PERIOD between '" + QuoteSqlText(itemPayhis.PeriodFrom) + "' and '" + QuoteSqlText(itemPayhis.PeriodTo) + "' ";

                // The trial-run rule matches the main query; the exclusion list here also drops
                // RESTAMT.
                SQLPayAmt = SQLPayAmt + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                    " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";

                SQLPayAmt = SQLPayAmt + "AND P_HTRX.CYCLE IN ('" + EscapeListValues(itemPayhis.Cycle) + "')\r\n";

                // Unlike the main query, a single department is matched by equality on DepFrom,
                // and the session list is used only when DepFrom and DepTo differ.
                if (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD"))
                {
                    SQLPayAmt = SQLPayAmt + "AND P_HTRX.EMPCODE IN (" + sEmployeeQueryString + ") ";
                }
                else
                {
                    if (itemPayhis.Printby.Trim().Equals("D"))
                    {
                        if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                        {
                            SQLPayAmt = SQLPayAmt + " and P_HTRX.DEPARTMENT='" + QuoteSqlText(itemPayhis.DepFrom) + "' ";
                        }
                        else
                        {
                            string sDeptQueryString = HttpContext.Current.Session["PayHistory_Department"].ToString();

                            SQLPayAmt = SQLPayAmt + " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") ";
                        }
                    }
                    if (itemPayhis.Printby.Trim().Equals("C"))
                    {
                        if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                        {
                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER='" + QuoteSqlText(itemPayhis.CostcentreFrom) + "' ";
                        }
                        else
                        {
                            string sCostCenQueryString = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();

                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") ";
                        }
                    }
                }
                if (itemPayhis.Printby == "Y" && itemPayhis.ExportFlag != "1")
                {
                    SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY= '" + QuoteSqlText(itemPayhis.Company) + "' ";
                }

                if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
                {
                    DataTable dtCompanyCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                    string ComColl = "";
                    if (dtCompanyCountry.Rows.Count > 0)
                    {
                        for (int k = 0; k < dtCompanyCountry.Rows.Count; k++)
                        {
                            ComColl = ComColl + dtCompanyCountry.Rows[k]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";
                        }
                        ComColl = ComColl.Substring(0, ComColl.Length - 3);

                        SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY IN ('" + ComColl + "') ";
                    }

                }
                if (BaseAdapter.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
                {
                    SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY='" + QuoteSqlText(itemPayhis.Company) + "' ";
                }
                if (_gldWageHide == "Y")
                {
                    SQLPayAmt = SQLPayAmt + " and EMPLOYEE.EMP_NO='' ";
                }
                if (_gldWageHide == "Q")
                {
                    SQLPayAmt = SQLPayAmt + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _gldWageQuery + ") ";
                }
                SQLPayAmt = SQLPayAmt + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

                if (!itemPayhis.Printby.Trim().Equals("E") && !itemPayhis.Printby.Trim().Equals("DD") || !itemPayhis.Printby.Trim().Equals("CD"))
                {
                    if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                        SQLPayAmt = SQLPayAmt + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                }
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
                    SQLPayAmt = SQLPayAmt + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

                // The closing GROUP BY must match the columns that exist. The SINGAPORE variants
                // group by the percentage columns, which come either from the joined CTE or from
                // the inline subqueries.
                if (EPayrollSession.Country == "SINGAPORE" & statusPoling)
                    SQLPayAmt = SQLPayAmt + ")A INNER JOIN CTE AS C ON C.EMP_NO_CTE = A.EMP_CODE AND C.PERIOD_CTE = A.PERIOD GROUP BY EMP_CODE,PERIOD,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE,SECTION,EMPLOYER_CPF_REF,CPFEMPEE_PERCENT,CPFEMPER_PERCENT";
                else if (EPayrollSession.Country == "SINGAPORE")
                    SQLPayAmt = SQLPayAmt + ")A GROUP BY EMP_CODE,PERIOD,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE,SECTION,EMPLOYER_CPF_REF,CPFEMPEE_PERCENT,CPFEMPER_PERCENT";
                else
                    SQLPayAmt = SQLPayAmt + ")A GROUP BY EMP_CODE,PERIOD,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE,SECTION,EMPLOYER_CPF_REF";

                if (eo != null) eo.UpdateProgress(103);
                // In this query only the TotalAllowance subquery reads AMT_EE. Its alias is
                // unaffected by the rewrite, so unlike TEMP no column rename is needed after
                // loading.
                if (isMultiCurrency && itemPayhis.MultiCurrency == "L")
                {
                    SQLPayAmt = SQLPayAmt.Replace("AMT_EE", "CV_AMT_EE");
                    SQLPayAmt = SQLPayAmt.Replace("AMT_ER", "CV_AMT_ER");
                    isOpenTable = DbConn.OpenTable(SQLPayAmt, bWithTrans, "TEMP1");
                    ErrMsg = !isOpenTable ? DbConn.ErrMsg : "";
                }
                else
                {
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "TEMP1");
                }
                DataRow[] Result1 = null;

                timer = DateTime.MinValue;

                // Each TEMP1 row yields up to five CPF wage lines for one employee and period, all
                // written to TempTable.
                foreach (DataRow Row in DbConn.dbDataSet.Tables["TEMP1"].Rows)
                {
                    if (eo != null)
                    {
                        DateTime tmNow = DateTime.Now;
                        if ((tmNow - timer).TotalSeconds >= 20D)
                        {
                            eo.UpdateProgress(104);
                            timer = tmNow;
                        }
                    }

                    PayhisProfileItem itemDetails = new PayhisProfileItem();
                    itemDetails.DepFrom = Row["DEPARTMENT"].ToString().Trim();
                    itemDetails.CostcentreFrom = Row["COSTCENTER"].ToString().Trim();
                    itemDetails.Company = Row["COMPANY"].ToString().Trim();
                    itemDetails.Category = Row["CATEGORY"].ToString().Trim();
                    itemDetails.Occupation = Row["OCCUPATION_CODE"].ToString().Trim();
                    itemDetails.Section = Row["SECTION"].ToString().Trim();
                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        itemDetails.CPFEMPEE_PERCENT = Convert.ToDouble(Row["CPFEMPEE_PERCENT"]);
                        itemDetails.CPFEMPER_PERCENT = Convert.ToDouble(Row["CPFEMPER_PERCENT"]);
                        itemDetails.EMPLOYER_CPF = Row["EMPLOYER_CPF_AC"].ToString().Trim();
                    }
                    itemDetails.OTwage = Convert.ToDouble(Row["OTWAGE"]);
                    string sPeriod1 = Row["PERIOD"].ToString();
                    int iPeriod = int.Parse(sPeriod1.Substring(4, 2));


                    // Result1 holds the employee's NETT WAGES line in DBTable for the same
                    // company. The comparison uses raw company codes, which still holds because
                    // descriptions are appended only to the sorted copies. For other print-by
                    // modes Result1 stays null, and the && checks below never reach its Length.
                    if (itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") Result1 = DBTable.Select("EMP_NO='" + Row["EMP_CODE"].ToString().Trim().Replace("'", "''") + "' and COMPANY='" + itemDetails.Company.Replace("'", "''") + "' and PAYCODE='NETT WAGES'");

                    // CPF wage lines are produced only for countries other than INDONESIA and
                    // MALAYSIA.
                    if (EPayrollSession.Country != "INDONESIA" && EPayrollSession.Country != "MALAYSIA")
                    {
                        itemDetails.EmpNo = Row["EMP_CODE"].ToString().Trim();
                        itemDetails.Paycode = "CPF Ordinary Wages".ToUpper().Trim();
                        itemDetails.PAYCODE_SORT = "CPF Ordinary Wages".ToUpper().Trim();
                        itemDetails.CPF = Row["IS_FUND"].ToString().Trim();
                        string sIS_TAX1 = Row["IS_TAX"].ToString().Trim();
                        itemDetails.Tax = Row["IS_TAX"].ToString().Trim();
                        itemDetails.Amount = double.Parse(Row["CPFOWWAGE"].ToString());
                        itemDetails.TotalAmount = double.Parse(Row["CPFOWWAGE"].ToString());
                        itemDetails.Sort = SORT_CPFOW;
                        itemDetails.Printby = itemPayhis.Printby;

                        // Each CPF line is written when the employee has a nett wage line under an
                        // employee mode, else when TotalAllowance is positive, else when its own
                        // amount is non-zero.
                        if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && Result1.Length != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["TotalAllowance"].ToString()) > 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["CPFOWWAGE"].ToString()) != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);

                        itemDetails.EmpNo = Row["EMP_CODE"].ToString().Trim();
                        itemDetails.Paycode = "CPF Additional Wages".ToUpper().Trim();
                        itemDetails.PAYCODE_SORT = "CPF Additional Wages".ToUpper().Trim();
                        itemDetails.CPF = Row["IS_FUND"].ToString().Trim();
                        itemDetails.Tax = Row["IS_TAX"].ToString().Trim();
                        itemDetails.Amount = double.Parse(Row["CPFAWWAGE"].ToString());
                        itemDetails.TotalAmount = double.Parse(Row["CPFAWWAGE"].ToString());
                        itemDetails.Sort = SORT_CPFAW;
                        itemDetails.Printby = itemPayhis.Printby;

                        if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && Result1.Length != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["TotalAllowance"].ToString()) > 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["CPFAWWAGE"].ToString()) != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);

                        // Earned ordinary wages are capped at GetCPFParameter for the period, so
                        // 7000 against a cap of 6000 gives 6000, while 5000 stays 5000.
                        double sEARNED_CPF_OW_WAGE;
                        if (double.Parse(Row["CPFOWWAGE"].ToString()) > GetCPFParameter(Row["PERIOD"].ToString().Trim()))
                        {
                            sEARNED_CPF_OW_WAGE = GetCPFParameter(Row["PERIOD"].ToString().Trim());
                        }
                        else
                        {
                            sEARNED_CPF_OW_WAGE = double.Parse(Row["CPFOWWAGE"].ToString());
                        }
                        itemDetails.EmpNo = Row["EMP_CODE"].ToString().Trim();
                        itemDetails.Paycode = "Earned CPF Ordinary Wages".ToUpper().Trim();
                        itemDetails.PAYCODE_SORT = "Earned CPF Ordinary Wages".ToUpper().Trim();
                        itemDetails.CPF = Row["IS_FUND"].ToString().Trim();
                        itemDetails.Tax = Row["IS_TAX"].ToString().Trim();
                        itemDetails.Amount = sEARNED_CPF_OW_WAGE;
                        itemDetails.TotalAmount = sEARNED_CPF_OW_WAGE;
                        itemDetails.Sort = SORT_EARNEDOW;
                        itemDetails.Printby = itemPayhis.Printby;

                        if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && Result1.Length != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["TotalAllowance"].ToString()) > 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["CPFOWWAGE"].ToString()) != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);

                        itemDetails.EmpNo = Row["EMP_CODE"].ToString().Trim();
                        itemDetails.Paycode = "Earned CPF Additional Wages".ToUpper().Trim();
                        itemDetails.PAYCODE_SORT = "Earned CPF Additional Wages".ToUpper().Trim();
                        itemDetails.CPF = Row["IS_FUND"].ToString().Trim();
                        itemDetails.Tax = Row["IS_TAX"].ToString().Trim();
                        itemDetails.Amount = double.Parse(Row["ACTUAL_AW_PAID"].ToString());
                        itemDetails.TotalAmount = double.Parse(Row["ACTUAL_AW_PAID"].ToString());
                        itemDetails.Sort = SORT_EARNEDAW;
                        itemDetails.Printby = itemPayhis.Printby;

                        if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && Result1.Length != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["TotalAllowance"].ToString()) > 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["ACTUAL_AW_PAID"].ToString()) != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);

                        itemDetails.EmpNo = Row["EMP_CODE"].ToString().Trim();
                        itemDetails.Paycode = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                        itemDetails.PAYCODE_SORT = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                        itemDetails.CPF = Row["IS_FUND"].ToString().Trim();
                        itemDetails.Tax = Row["IS_TAX"].ToString().Trim();
                        // The combined line adds actual additional wages paid to the capped
                        // ordinary wage, so 6000 and 1500 give 7500. It is written when either
                        // part is non-zero.
                        itemDetails.Amount = double.Parse(Row["ACTUAL_AW_PAID"].ToString()) + sEARNED_CPF_OW_WAGE;
                        itemDetails.TotalAmount = double.Parse(Row["ACTUAL_AW_PAID"].ToString()) + sEARNED_CPF_OW_WAGE;
                        itemDetails.Sort = SORT_EARNEDTOTAL;
                        itemDetails.Printby = itemPayhis.Printby;

                        if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && Result1.Length != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["TotalAllowance"].ToString()) > 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["ACTUAL_AW_PAID"].ToString()) != 0 || double.Parse(Row["CPFOWWAGE"].ToString()) != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                    }
                }

                // DataView.ToTable keeps the source table's name, so the sorted copies carry
                // sTableName and sTableName2. INTSORT is a string column, so the order is textual.
                DataTable TempDt2 = new System.Data.DataTable(sTableName);
                DataView dViews = new DataView(DBTable);
                dViews.Sort = "INTSORT,PAYCODE";
                TempDt2 = dViews.ToTable();

                // The Fill* calls write into TempTable only after all row-driven lines are in
                // place, and each depends on data fetched by its matching call before row
                // processing.
                FillRowsInAdvance(ref TempTable, EX, itemPayhis, true);
                if ((itemPayhis.Printby != "E" & itemPayhis.Printby != "DD" & itemPayhis.Printby != "CD") | isNonPivot)
                    FillEmployeeCount(ref TempTable, EX, itemPayhis, true);

                if (itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD")
                {
                    FillNew_Salary(ref TempTable, EX, itemPayhis, true);
                }
                if (EPayrollSession.Country == "SINGAPORE" & isNonPivot)
                {
                    FillOWAWCPFEMPEEER(ref TempTable, EX, itemPayhis, true);
                }
                if (EPayrollSession.Country == "SINGAPORE") FillMSOANDMSOADD(ref TempTable, EX, itemPayhis, true);
                else FillOTWAGE(ref TempTable, EX, itemPayhis, true);

                if (!itemPayhis.ExcludeLeave)
                {
                    FillSickLeaveCount(ref TempTable, EX, itemPayhis, true);
                    FillAnnualLeaveCount(ref TempTable, EX, itemPayhis, true);
                }
                FillAverageGrossWage(ref TempTable, EX, itemPayhis, true);
                if (isDisplayOT) FillTotalOT(ref TempTable, EX, itemPayhis, true);

                // Rows with paycode GROSS WAGE are removed from TempTable after the Fill* calls
                // have run. The sort view below is a new DataView, so this RowFilter does not
                // affect it.
                DataView removeGrossWages = TempTable.DefaultView;
                removeGrossWages.RowFilter = "Paycode= 'GROSS WAGE'";

                if (removeGrossWages.Count > 0)
                {
                    foreach (DataRowView drw in removeGrossWages)
                    {
                        DataRow rw = drw.Row;
                        TempTable.Rows.Remove(rw);
                    }
                }

                DataTable TempDt1 = new System.Data.DataTable(sTableName2);

                DataView dView = new DataView(TempTable);
                dView.Sort = "IDSORT";
                TempDt1 = dView.ToTable();


                // In split mode under an employee print-by, the payment copy gets separate
                // description columns placed right after the code columns, instead of having the
                // codes rewritten.
                if (itemPayhis.IsSplitDescReq && (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD")))
                {
                    TempDt2.Columns.Add("COSTCENTER DESC", typeof(string));
                    TempDt2.Columns["COSTCENTER DESC"].SetOrdinal(TempDt2.Columns["COSTCENTER"].Ordinal + 1);

                    TempDt2.Columns.Add("DEPARTMENT DESC", typeof(string));
                    TempDt2.Columns["DEPARTMENT DESC"].SetOrdinal(TempDt2.Columns["DEPARTMENT"].Ordinal + 1);
                }


                // Both sorted copies are added under their table names. DataTableCollection.Add
                // throws if the data set already holds a table with either name.
                DbConn.dbDataSet.Tables.Add(TempDt2);
                DbConn.dbDataSet.Tables.Add(TempDt1);


                if (eo != null) eo.UpdateProgress(105);

                string sDescription = "";
                bool isDescTableOpen;
                // The description tables are opened without a transaction whatever bWithTrans
                // says, and a failure only sets ErrMsg.
                isDescTableOpen = cnAdapter.OpenDescriptionByCodeTable(ref DbConn, false, "DEP", "DEPTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;
                isDescTableOpen = cnAdapter.OpenDescriptionByCodeTable(ref DbConn, false, "CST", "CSTTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;
                isDescTableOpen = cnAdapter.OpenDescriptionByCodeTable(ref DbConn, false, "CAT", "CATTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;
                if (eo != null) eo.UpdateProgress(106);
                isDescTableOpen = cnAdapter.OpenDescriptionByCodeTable(ref DbConn, false, "OCU", "OCUTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;
                isDescTableOpen = cnAdapter.OpenDescriptionByCodeTable(ref DbConn, false, "SEC", "SECTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;

                //New Company Detail Update Using Company Name
                isDescTableOpen = cnAdapter.OpenCompanyDetailTable(ref DbConn, false, "COMTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;

                if (eo != null) eo.UpdateProgress(107);

                // Each view is sorted on its code column, and each row below sets a RowFilter and
                // reads the first match.
                DataView dvwDep = DbConn.dbDataSet.Tables["DEPTEMP"].DefaultView;
                dvwDep.Sort = "CODE";
                DataView dvwCst = DbConn.dbDataSet.Tables["CSTTEMP"].DefaultView;
                dvwCst.Sort = "CODE";
                DataView dvwCat = DbConn.dbDataSet.Tables["CATTEMP"].DefaultView;
                dvwCat.Sort = "CODE";
                DataView dvwOcu = DbConn.dbDataSet.Tables["OCUTEMP"].DefaultView;
                dvwOcu.Sort = "CODE";
                DataView dvwSec = DbConn.dbDataSet.Tables["SECTEMP"].DefaultView;
                dvwSec.Sort = "CODE";
                DataView dvwCom = DbConn.dbDataSet.Tables["COMTEMP"].DefaultView;
                dvwCom.Sort = "CompanyCode";

                // Without split mode, a department code "FIN" with description "Finance" keeps
                // "FIN" in DEPARTMENTCODE, "Finance" in DEPARTMENTDESC and becomes "FIN(Finance)".
                // An empty description leaves the row unchanged. Company is always combined this
                // way, while category, occupation and section only fill their description columns.
                foreach (DataRow dr in TempDt2.Rows)
                {
                    dvwDep.RowFilter = "CODE='" + dr["DEPARTMENT"].ToString().Trim() + "'";
                    if (dvwDep.Count > 0)
                    {
                        sDescription = dvwDep[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            if (itemPayhis.IsSplitDescReq && (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD"))) dr["DEPARTMENT DESC"] = sDescription;
                            else
                            {
                                dr["DEPARTMENTCODE"] = dr["DEPARTMENT"].ToString().Trim();
                                dr["DEPARTMENTDESC"] = sDescription;
                                dr["DEPARTMENT"] = dr["DEPARTMENT"].ToString().Trim() + "(" + sDescription + ")";
                            }
                        }
                    }

                    dvwCst.RowFilter = "CODE='" + dr["COSTCENTER"].ToString().Trim() + "'";
                    if (dvwCst.Count > 0)
                    {
                        sDescription = dvwCst[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            if (itemPayhis.IsSplitDescReq && (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD"))) dr["COSTCENTER DESC"] = sDescription;
                            else
                            {
                                dr["COSTCENTERCODE"] = dr["COSTCENTER"].ToString().Trim();
                                dr["COSTCENTERDESC"] = sDescription;
                                dr["COSTCENTER"] = dr["COSTCENTER"].ToString().Trim() + "(" + sDescription + ")";
                            }
                        }
                    }

                    dvwCom.RowFilter = "CompanyCode='" + dr["COMPANY"].ToString().Trim() + "'";
                    if (dvwCom.Count > 0)
                    {
                        sDescription = dvwCom[0]["CompanyName"].ToString();
                        if (sDescription != "")
                        {
                            dr["COMPANYCODE"] = dr["COMPANY"].ToString().Trim();
                            dr["COMPANYDESC"] = sDescription;
                            dr["COMPANY"] = dr["COMPANY"].ToString().Trim() + "(" + sDescription + ")";
                        }
                    }

                    dvwCat.RowFilter = "CODE='" + dr["CATEGORY_CODE"].ToString().Trim() + "'";
                    if (dvwCat.Count > 0)
                    {
                        sDescription = dvwCat[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["CATEGORY_DESCRIPTION"] = sDescription;
                        }
                    }

                    dvwOcu.RowFilter = "CODE='" + dr["OCCUPATION_CODE"].ToString().Trim() + "'";
                    if (dvwOcu.Count > 0)
                    {
                        sDescription = dvwOcu[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["OCCUPATION_DESCRIPTION"] = sDescription;
                        }
                    }

                    dvwSec.RowFilter = "CODE='" + dr["SECTION"].ToString().Trim() + "'";
                    if (dvwSec.Count > 0)
                    {
                        sDescription = dvwSec[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["SECTION_DESC"] = sDescription;
                        }
                    }
                }
                timer = DateTime.MinValue;

                // The supplementary copy gets the same code enrichment without split mode. Because
                // DEPARTMENT is rewritten in place, each row is processed once.
                foreach (DataRow dr in TempDt1.Rows)
                {
                    if (eo != null)
                    {
                        DateTime tmNow = DateTime.Now;
                        if ((tmNow - timer).TotalSeconds >= 20D)
                        {
                            eo.UpdateProgress(108);
                            timer = tmNow;
                        }
                    }

                    dvwDep.RowFilter = "CODE='" + dr["DEPARTMENT"].ToString().Trim() + "'";
                    if (dvwDep.Count > 0)
                    {
                        sDescription = dvwDep[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["DEPARTMENTCODE"] = dr["DEPARTMENT"].ToString().Trim();
                            dr["DEPARTMENTDESC"] = sDescription;
                            dr["DEPARTMENT"] = dr["DEPARTMENT"].ToString().Trim() + "(" + sDescription + ")";
                        }
                    }

                    dvwCst.RowFilter = "CODE='" + dr["COSTCENTER"].ToString().Trim() + "'";
                    if (dvwCst.Count > 0)
                    {
                        sDescription = dvwCst[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["COSTCENTERCODE"] = dr["COSTCENTER"].ToString().Trim();
                            dr["COSTCENTERDESC"] = sDescription;
                            dr["COSTCENTER"] = dr["COSTCENTER"].ToString().Trim() + "(" + sDescription + ")";
                        }
                    }

                    dvwCom.RowFilter = "CompanyCode='" + dr["COMPANY"].ToString().Trim() + "'";
                    if (dvwCom.Count > 0)
                    {
                        sDescription = dvwCom[0]["CompanyName"].ToString();
                        if (sDescription != "")
                        {
                            dr["COMPANYCODE"] = dr["COMPANY"].ToString().Trim();
                            dr["COMPANYDESC"] = sDescription;
                            dr["COMPANY"] = dr["COMPANY"].ToString().Trim() + "(" + sDescription + ")";
                        }
                    }

                    dvwCat.RowFilter = "CODE='" + dr["CATEGORY_CODE"].ToString().Trim() + "'";
                    if (dvwCat.Count > 0)
                    {
                        sDescription = dvwCat[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["CATEGORY_DESCRIPTION"] = sDescription;
                        }
                    }

                    dvwOcu.RowFilter = "CODE='" + dr["OCCUPATION_CODE"].ToString().Trim() + "'";
                    if (dvwOcu.Count > 0)
                    {
                        sDescription = dvwOcu[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["OCCUPATION_DESCRIPTION"] = sDescription;
                        }
                    }

                    dvwSec.RowFilter = "CODE='" + dr["SECTION"].ToString().Trim() + "'";
                    if (dvwSec.Count > 0)
                    {
                        sDescription = dvwSec[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["SECTION_DESC"] = sDescription;
                        }
                    }
                }
                // Reaching this point means the TEMP1 load decides the result; description-table
                // failures are reported only through ErrMsg.
                return isOpenTable;
            }
        }
    }
}
