/*
 * Builds the cost-centre payroll report for one period and cycle as a DataSet of named tables for
 * the report layer. GetCostCenterReport clears the GL error log, turns the two group-by choices
 * into short codes, and builds six parameter dictionaries that feed the EmployeeDAL queries. It
 * then takes one of two mirrored branches, for two group-by levels or for one. Each branch fetches
 * transactions, head counts, allowances, deductions and, for MALAYSIA and INDONESIA,
 * contributions, and pivots them side by side into the AllowanceAndDeduction and
 * CompanyTotalAllowAndDeduct tables. For SINGAPORE it also filters rows by the employee table's
 * GB1 values and recomputes group and company totals from the transaction rows. Every query shares
 * the dbconn connection, which is opened here when it is null, and any exception is logged to the
 * GL error log and rethrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.Engine.Leave;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using GL = Lorrerex.eSolution.ePayroll.BO.GL;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class EmployeeAdapter
    {
        #region GetCostCenterReport(DataSet)
        /// <summary>
        /// emplst[0] and emplst[1] are used as the inclusive from/to employee codes, and
        /// deplst[0].Code and cstlst[0].Code as the department and cost-centre filters, so each
        /// list needs at least that many items or indexing throws. The caller's reportUtil is
        /// changed: GroupBy1 and GroupBy2 come back holding the short codes ("DEP", "CAT", "CST",
        /// "COM", "SEC" or empty), not the names passed in. The DataSet holds EMPTABLE (detail
        /// reports only), GLERRORLOG, Transaction, the pivot and total tables, the count tables,
        /// TotalCostCenterCount and AllEmployeeGrossHeadCount.
        /// </summary>
        public DataSet GetCostCenterReport(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken)
        {
            MiscBAL bal = new MiscBAL();
            // The token only matters when dbconn still has to be opened. When a connection already
            // exists it is reused as it stands, and only its IsEncrypt flag is refreshed.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dal = new EmployeeDAL();
            DataSet ReportData = new DataSet();
            bool CostCenterWise = false;
            int count = 0;
            // Holds the row count of each side-by-side pivot loop below. It is reassigned before
            // every loop, so no value carries over between the allowance/deduction and the company
            // pivots.
            int c = 0;//count 2
            // Stays empty unless PrintZeroPayEmployee is set. In that case it holds the ZEROEMP
            // common table expression, which goes to OpenEmployeeTableByFilter along with the
            // other filters.
            String WhereQuery = string.Empty;

            // dbconn is shared state of the partial class, so a connection opened here stays set
            // after the call. IsEncrypt is copied on both paths because every query string and
            // every parameter dictionary below reads dbconn.IsEncrypt to decide whether AMT_EE
            // must be wrapped by Query.Decrypt.
            if (dbconn == null)
            {
                OpenDB(dbToken);
                dbconn.IsEncrypt = accesstoken.IsEncrypt;
            }
            else
            {
                dbconn.IsEncrypt = accesstoken.IsEncrypt;
            }
            try
            {
                dbconn.Timeout = 0;
                Lorrerex.eSolution.ePayroll.DAL.GLErrorLogDAL GLErrorLoghdr = new Lorrerex.eSolution.ePayroll.DAL.GLErrorLogDAL();
                // Clearing the log before any report query runs means the GLERRORLOG table read
                // near the end does not carry entries left over from earlier runs.
                GLErrorLoghdr.GLErrorLog_Delete(dbconn);

                if (reportUtil.PrintZeroPayEmployee)
                {
                    // The CTE sums five figures per employee for the period from non-trial rows:
                    // GROSS_WAGE, positive ALLOW amounts whose pay code does not contain BONU,
                    // negative ALLOW amounts, NETT_WAGE and BASIC. It skips the listed fixed and
                    // total pay codes. Single quotes in the year and period are doubled so the
                    // values stay inside their string literals.
                    WhereQuery = @"WITH ZEROEMP
 AS 
( 
    SELECT * FROM
    (
       SELECT EMPCODE,SUM(GROSS_WAGE)GROSS_WAGE,SUM(TOTAL_ALLOWANCE)TOTAL_ALLOWANCE,
       SUM(TOTAL_DEDUCTION)TOTAL_DEDUCTION,SUM(NETT_WAGE)NETT_WAGE,SUM([BASIC])[BASIC] 
       FROM
       (
           SELECT DISTINCT P.EMPCODE,
           (SELECT ISNULL(SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'GROSS_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) GROSS_WAGE,
           (SELECT ISNULL(SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE NOT LIKE '%BONU%' AND TRANSTYPE = 'ALLOW' AND AMT_EE>0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_ALLOWANCE,
           (SELECT ISNULL(SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND TRANSTYPE = 'ALLOW' AND AMT_EE< 0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_DEDUCTION,
           (SELECT ISNULL(SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'NETT_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) NETT_WAGE,
           (SELECT ISNULL(SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'BASIC' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) [BASIC]
           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + period.Year?.Replace("'", "''") + @"'
           WHERE EMPLOYEE.EMP_NO=P.EMPCODE
           AND P.PERIOD='" + period.Value?.Replace("'", "''") + @"'
           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')
           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') 
";
                    // The employee range uses string comparison on EMPCODE, so "E001" to "E100"
                    // also takes in "E01" and any code that sorts between them. deplst[0].Code is
                    // placed inside IN ( ) as-is, so it has to be a ready comma-separated list of
                    // quoted codes.
                    WhereQuery += @"           AND P.EMPCODE >= '" + emplst[0].Value?.Replace("'", "''") + @"' AND P.EMPCODE <= '" + emplst[1].Value?.Replace("'", "''") + @"' 
           AND EMPLOYEE.DEPARTMENT_CODE IN (" + deplst[0].Code + @")";
                    // UQuery is written against the EMPSERV alias, which does not exist in this
                    // CTE, so EMPSERV is rewritten to P. The closing lines group by employee and
                    // keep only employees whose five sums are all exactly zero. For example, BASIC
                    // 0, GROSS_WAGE 0 and NETT_WAGE 0 with no allowance rows qualifies.
                    WhereQuery += @"and P.CYCLE in ('" + cycle.sCycle + @"') " + query.WQuery + query.UQuery.Replace("EMPSERV", "P") + query.XQuery + @"        )A
       GROUP BY EMPCODE
    )Result
WHERE (GROSS_WAGE = 0 AND TOTAL_ALLOWANCE = 0 AND TOTAL_DEDUCTION = 0 AND NETT_WAGE = 0 AND [BASIC]=0)
)";
                }


                // Short codes for the two grouping levels. They are passed to the queries as
                // CodeType1/CodeType2, and later they replace the names in reportUtil.
                string GBBy1Code = string.Empty;
                string GBBy2Code = string.Empty;
                string GBBy1CodeType = string.Empty;
                string GBBy2CodeType = string.Empty;

                // An unlisted or mistyped name leaves the code empty, and that level then counts
                // as absent when the one-level or two-level branch is chosen. "COSTCENTER" and
                // "COST CENTER" are also rewritten to the column name COST_CENTRE, so Code1
                // becomes "EMPSERV.COST_CENTRE" with CodeType1 "CST".
                if (reportUtil.GroupBy1 != string.Empty)
                {
                    switch (reportUtil.GroupBy1.Trim())
                    {
                        case "DEPARTMENT":
                            GBBy1Code = "DEP";
                            break;
                        case "CATEGORY":
                            GBBy1Code = "CAT";
                            break;
                        case "COSTCENTER":
                        case "COST CENTER":
                            reportUtil.GroupBy1 = "COST_CENTRE";
                            GBBy1Code = "CST";
                            break;
                        case "COMPANY":
                            GBBy1Code = "COM";
                            break;
                    }
                }
                // Same mapping for the second level, which also accepts SECTION. As the first
                // level has no SECTION case, a section grouping is only recognised when it is
                // chosen as the second level.
                if (reportUtil.GroupBy2 != string.Empty)
                {
                    switch (reportUtil.GroupBy2.Trim())
                    {
                        case "DEPARTMENT":
                            GBBy2Code = "DEP";
                            break;
                        case "CATEGORY":
                            GBBy2Code = "CAT";
                            break;
                        case "COSTCENTER":
                        case "COST CENTER":
                            reportUtil.GroupBy2 = "COST_CENTRE";
                            GBBy2Code = "CST";
                            break;
                        case "COMPANY":
                            GBBy2Code = "COM";
                            break;
                        case "SECTION":
                            GBBy2Code = "SEC";
                            break;
                    }
                }

                // Pivot table for the per-group section. Row i of a GB1 group pairs that group's
                // i-th allowance with its i-th deduction and, where the columns exist, its i-th
                // contribution, so the three lists print side by side.
                DataTable AMTemptable = new DataTable("AllowanceAndDeduction");
                AMTemptable.Columns.Add("AllowDescription");
                AMTemptable.Columns.Add("AllowAmount", typeof(double));
                AMTemptable.Columns.Add("AllowIsFund");
                AMTemptable.Columns.Add("DeductDescription");
                AMTemptable.Columns.Add("DeductAmount", typeof(double));
                AMTemptable.Columns.Add("DeductIsFund");
                AMTemptable.Columns.Add("GB1");
                // The contribution columns exist only for MALAYSIA and INDONESIA, and only those
                // branches write ContriDescription and ContriAmount. Writing them for any other
                // country would throw because the column is missing.
                if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                {
                    AMTemptable.Columns.Add("ContriDescription");
                    AMTemptable.Columns.Add("ContriAmount", typeof(double));
                }

                // Company-wide counterpart of the pivot table, with no GB1 column because it
                // covers every group at once.
                DataTable CompanyAmountTable = new DataTable("CompanyTotalAllowAndDeduct");
                CompanyAmountTable.Columns.Add("AllowDescription");
                CompanyAmountTable.Columns.Add("AllowAmount", typeof(double));
                CompanyAmountTable.Columns.Add("AllowIsFund");
                CompanyAmountTable.Columns.Add("DeductDescription");
                CompanyAmountTable.Columns.Add("DeductAmount", typeof(double));
                CompanyAmountTable.Columns.Add("DeductIsFund");
                if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                {
                    CompanyAmountTable.Columns.Add("ContriDescription");
                    CompanyAmountTable.Columns.Add("ContriAmount", typeof(double));
                }

                // Placeholders with the final table names. Most are replaced by DAL results, so
                // the names are set again before each table goes into ReportData. Any table a
                // branch never fills, such as SubCount2 in the one-level branch, is returned
                // empty.
                DataTable trxdt = new DataTable("Transaction");
                DataTable maindt = new DataTable("MainCount");
                DataTable subDt = new DataTable("SubCount");
                DataTable subDt2 = new DataTable("SubCount2");
                DataTable AllowDT = new DataTable("Allowance");
                DataTable DeductDT = new DataTable("Deduction");
                DataTable ContributionDT = new DataTable("Contribution");
                DataTable cmpDt = new DataTable("CompanyTotal");
                DataTable cmpallowDT = new DataTable("CompanyTotalAllowance");
                DataTable cmpdeductDT = new DataTable("CompanyTotalDeduction");
                DataTable cmpcontributionDt = new DataTable("CompanyTotalContribution");
                DataTable cntDt = new DataTable("AllEmployeeCount");
                DataTable cntDT1 = new DataTable("AllDepartmentCount");
                DataTable cntDT2 = new DataTable("TheWholeEmployeeCount");
                // Filled only for SINGAPORE, with one row of decimal sums per GB1 value taken from
                // the transaction rows. For other countries it is returned with columns and no
                // rows.
                DataTable gbsumDT = new DataTable("GBSummary");
                gbsumDT.Columns.Add("GB1");
                gbsumDT.Columns.Add("sumBasic", typeof(decimal));
                gbsumDT.Columns.Add("sumNpl", typeof(decimal));
                gbsumDT.Columns.Add("sumOt", typeof(decimal));
                gbsumDT.Columns.Add("sumShiftRestDay", typeof(decimal));
                gbsumDT.Columns.Add("sumBonus", typeof(decimal));
                gbsumDT.Columns.Add("sumAllowances", typeof(decimal));
                gbsumDT.Columns.Add("sumGrossWage", typeof(decimal));
                gbsumDT.Columns.Add("sumDeductions", typeof(decimal));
                gbsumDT.Columns.Add("sumCPFEE", typeof(decimal));
                gbsumDT.Columns.Add("sumNettPay", typeof(decimal));
                gbsumDT.Columns.Add("sumCPFER", typeof(decimal));
                gbsumDT.Columns.Add("sumFWL", typeof(decimal));
                gbsumDT.Columns.Add("sumSDF", typeof(decimal));
                gbsumDT.Columns.Add("sumCPFWages", typeof(decimal));
                gbsumDT.Columns.Add("sumActualSDF", typeof(decimal));
                // Gets a single row at the end giving the number of distinct GB1 values in the
                // transaction table.
                DataTable cstDT = new DataTable("TotalCostCenterCount");
                cstDT.Columns.Add("COSTCTR_COUNT");
                DataTable cntGrossDT = new DataTable("AllEmployeeGrossHeadCount");
                cntGrossDT.Columns.Add("EMP_GROSS_HEADCOUNT");
                cntGrossDT.Columns.Add("EMP_TOTAL_PERCENT");

                // _param is the full two-level set, with Code2, CodeType2 and the order-by. It
                // feeds the transaction and sub-count queries. Some keys carry an "@" prefix and
                // others do not, so the names must match what the DAL reads.
                Dictionary<string, object> _param = new Dictionary<string, object>();
                _param.Add("FromEmployee", emplst[0].Value);
                _param.Add("ToEmployee", emplst[1].Value);
                _param.Add("FROMTODEP", deplst[0].Code);
                _param.Add("FROMTOCST", cstlst[0].Code);
                // When PrintZeroPayEmployee is false the filter is an empty string. When it is
                // true, the clause keeps only rows where at least one of GrossWage, NetPay,
                // Allowances, Deductions or BASIC on alias A is non-zero. The same pair of choices
                // is repeated in the other dictionaries that carry this key.
                if (!reportUtil.PrintZeroPayEmployee)
                {
                    _param.Add("ZeroPayFilter", "");
                }
                else
                {
                    _param.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.[BASIC] <> 0)");
                }
                _param.Add("Period", period.Value);
                _param.Add("@HideWage", query.WQuery);
                _param.Add("@XQuery", query.XQuery);
                _param.Add("@UQuery", query.UQuery);
                _param.Add("Cycle", cycle.sCycle);
                _param.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);
                _param.Add("Code2", "EMPSERV." + reportUtil.GroupBy2);
                _param.Add("CodeType2", GBBy2Code);
                _param.Add("CodeType1", GBBy1Code);
                _param.Add("strOrderby", reportUtil.OrderBy);
                _param.Add("IsEncrypt", dbconn.IsEncrypt);
                _param.Add("IncludePayItem", reportUtil.IsNonPayItem);
                
                // The multi-level cost-centre flag is passed only for SINGAPORE, so queries for
                // other countries get no multiLevelCST key.
                if (reportUtil.Country == "SINGAPORE")
                    _param.Add("multiLevelCST", reportUtil.multi_level_costctr);

                // _param2 groups by the first level only. It feeds the per-group allowance,
                // deduction and contribution queries, and keys are later removed from it or added
                // to it depending on the country.
                Dictionary<string, object> _param2 = new Dictionary<string, object>();
                _param2.Add("FromEmployee", emplst[0].Value);
                _param2.Add("ToEmployee", emplst[1].Value);
                _param2.Add("FROMTODEP", deplst[0].Code);
                _param2.Add("FROMTOCST", cstlst[0].Code);
                if (!reportUtil.PrintZeroPayEmployee)
                {
                    _param2.Add("ZeroPayFilter", "");
                }
                else
                {
                    _param2.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.[BASIC] <> 0)");
                }
                _param2.Add("Period", period.Value);
                _param2.Add("Cycle", cycle.sCycle);
                _param2.Add("@HideWage", query.WQuery);
                _param2.Add("@XQuery", query.XQuery);
                _param2.Add("@UQuery", query.UQuery);
                _param2.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);
                _param2.Add("CodeType1", GBBy1Code);
                _param2.Add("IsEncrypt", dbconn.IsEncrypt);
                _param2.Add("IncludePayItem", reportUtil.IsNonPayItem);

                // _param3 has no grouping and no zero-pay filter. It is used only for the
                // company-total contribution query, which receives EmployeeIn only for INDONESIA.
                Dictionary<string, object> _param3 = new Dictionary<string, object>();
                _param3.Add("FromEmployee", emplst[0].Value);
                _param3.Add("ToEmployee", emplst[1].Value);
                _param3.Add("FROMTODEP", deplst[0].Code);
                _param3.Add("FROMTOCST", cstlst[0].Code);
                _param3.Add("Period", period.Value);
                _param3.Add("Cycle", cycle.sCycle);
                _param3.Add("@HideWage", query.WQuery);
                _param3.Add("@XQuery", query.XQuery);
                _param3.Add("@UQuery", query.UQuery);
                _param3.Add("IsEncrypt", dbconn.IsEncrypt);

                #region Allowance & Deduction By GB
                // _param4 feeds the main count and the employee count. Its ZeroPayFilter is
                // removed after those two calls.
                Dictionary<string, object> _param4 = new Dictionary<string, object>();
                _param4.Add("FromEmployee", emplst[0].Value);
                _param4.Add("ToEmployee", emplst[1].Value);
                _param4.Add("FROMTODEP", deplst[0].Code);
                _param4.Add("FROMTOCST", cstlst[0].Code);
                if (!reportUtil.PrintZeroPayEmployee)
                {
                    _param4.Add("ZeroPayFilter", "");
                }
                else
                {
                    _param4.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0  OR A.[BASIC] <> 0)");
                }
                _param4.Add("Period", period.Value);
                _param4.Add("Cycle", cycle.sCycle);
                _param4.Add("@HideWage", query.WQuery);
                _param4.Add("@XQuery", query.XQuery);
                _param4.Add("@UQuery", query.UQuery);
                _param4.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);
                _param4.Add("CodeType1", GBBy1Code);
                _param4.Add("IsEncrypt", dbconn.IsEncrypt);
                _param4.Add("IncludePayItem", reportUtil.IsNonPayItem);
                #endregion

                #region CompanyAmount
                // _param5 drives the company total, the company allowance/deduction totals and the
                // department and whole-employee counts. Its @UQuery and ZeroPayFilter entries
                // change between those calls, so call order matters here.
                Dictionary<string, object> _param5 = new Dictionary<string, object>();
                _param5.Add("FromEmployee", emplst[0].Value);
                _param5.Add("ToEmployee", emplst[1].Value);
                _param5.Add("FROMTODEP", deplst[0].Code);
                _param5.Add("FROMTOCST", cstlst[0].Code);
                _param5.Add("Period", period.Value);
                _param5.Add("Cycle", cycle.sCycle);
                _param5.Add("@HideWage", query.WQuery);
                _param5.Add("@XQuery", query.XQuery);
                _param5.Add("@UQuery", query.UQuery);
                _param5.Add("IsEncrypt", dbconn.IsEncrypt);
                _param5.Add("IncludePayItem", reportUtil.IsNonPayItem);

                // Only the presence of the ExcludeFund key carries meaning, since its value is
                // empty. MALAYSIA requests never contain the key.
                if (reportUtil.Country == "SINGAPORE" || reportUtil.Country == "INDONESIA")
                    _param5.Add("ExcludeFund", "");
                #endregion
                #region Allowance & Deduction By COMPANY
                // _param6 mirrors _param. In the one-level branch its grouping keys are reset the
                // same way, and outside MALAYSIA it receives the EmployeeIn list.
                Dictionary<string, object> _param6 = new Dictionary<string, object>();
                _param6.Add("FromEmployee", emplst[0].Value);
                _param6.Add("ToEmployee", emplst[1].Value);
                _param6.Add("FROMTODEP", deplst[0].Code);
                _param6.Add("FROMTOCST", cstlst[0].Code);
                if (!reportUtil.PrintZeroPayEmployee)
                {
                    _param6.Add("ZeroPayFilter", "");
                }
                else
                {
                    _param6.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.[BASIC] <> 0)");
                }
                _param6.Add("Period", period.Value);
                _param6.Add("@HideWage", query.WQuery);
                _param6.Add("@XQuery", query.XQuery);
                _param6.Add("@UQuery", query.UQuery);
                _param6.Add("Cycle", cycle.sCycle);
                _param6.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);
                _param6.Add("Code2", "EMPSERV." + reportUtil.GroupBy2);
                _param6.Add("CodeType2", GBBy2Code);
                _param6.Add("CodeType1", GBBy1Code);
                _param6.Add("strOrderby", reportUtil.OrderBy);
                _param6.Add("IsEncrypt", dbconn.IsEncrypt);
                // Added after all six dictionaries are built, so every query sees the same
                // multi-currency setting.
                _param.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);
                _param2.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);
                _param3.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);
                _param4.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);
                _param5.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);
                _param6.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);
                #endregion
                string Limitedlst = string.Empty;
                // From here on reportUtil.GroupBy1/GroupBy2 hold the short codes, not the names.
                // The branch test below and OpenEmployeeTableByFilter both see the codes. The
                // Code1/Code2 values already stored in the dictionaries still hold the column
                // names.
                reportUtil.GroupBy1 = GBBy1Code;
                reportUtil.GroupBy2 = GBBy2Code;
                // The employee rows are read before any branch runs. They become EMPTABLE in
                // detail reports, and for SINGAPORE their GB1 values decide which group rows
                // survive.
                DataTable empdt = dal.OpenEmployeeTableByFilter(period, cycle, reportUtil, deplst, emplst, cstlst, query, WhereQuery, dbconn);
                // Built from the period and the employee range plus the query filters. Outside
                // MALAYSIA it is passed as EmployeeIn to limit counts and totals to the same
                // employees.
                Limitedlst = GetEmployeeInQuery(period.Value, emplst[0].Value, emplst[1].Value, query);


                // Both levels mapped to a known code selects the two-level (GB2) queries. If
                // either one is empty, the one-level branch runs with whichever level is set.
                if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                {
                    #region ##### GB1 && GB2 (Trx)
                    //Normal cost center
                    if (reportUtil.ReportType.Trim() == "D")
                        trxdt = dal.GetCostCenter_Protrait_Detail_Trx_GB2(_param, dbconn);
                    else
                        trxdt = dal.GetCostCenter_Protrait_Trx_GB2(_param, dbconn);

                    // Detail report ("D") only. Each employee gets a status label and payment
                    // text, employees with no transaction row are dropped, and what remains is
                    // returned as EMPTABLE.
                    if (reportUtil.ReportType.ToString() == "D")
                    {
                        reportUtil.GroupBy1 = GBBy1Code;
                        reportUtil.GroupBy2 = GBBy2Code;
                        empdt.Columns.Add("PAYMENT_LABEL", typeof(string));
                        empdt.Columns.Add("PAYMENT", typeof(string));
                        // Each employee costs three extra round trips: two status lookups here and
                        // the payment lookup further down. Run time therefore grows with the
                        // number of employees in range.
                        for (int i = 0; i < empdt.Rows.Count; i++)
                        {
                            DataRow row = empdt.Rows[i];

                            if (!string.IsNullOrEmpty(reportUtil.ReportType) && reportUtil.ReportType.ToString() == "D")
                            {
                                DataTable paydt1 = dal.GetPayrollPayment1(row["EMP_NO"].ToString().Trim(), period, dbconn);
                                DataTable paydt2 = dal.GetPayrollPayment2(row["EMP_NO"].ToString().Trim(), period, dbconn);
                                String sPeriod = period.Value;
                                String sMonth = period.Month;
                                String sYear = period.Year;
                                DateTime dt1 = DateTime.Now;
                                DateTime dt2 = DateTime.Now;
                                DateTime dt3 = DateTime.Now;
                                DateTime dt4 = DateTime.Now;
                                // Period bounds go through the localized date-string helper before
                                // parsing, the same way as the status dates below. The hire-date
                                // window is compared against these parsed values.
                                DateTime periodSD = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(period.StartDate));
                                DateTime periodED = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(period.EndDate));

                                // The four dates default to the current time and are replaced only
                                // when a status row exists. If neither lookup returns a row,
                                // PAYMENT stays DBNull for this employee.
                                if (paydt1.Rows.Count > 0 || paydt2.Rows.Count > 0)
                                {
                                    if (paydt1.Rows.Count > 0)
                                    {
                                        dt1 = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(paydt1.Rows[0]["PAY_EFFECTIVE_DATE"])); //previous period
                                        dt2 = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(paydt1.Rows[0]["PROGRESSION_DATE"])); //previous period
                                    }

                                    if (paydt2.Rows.Count > 0)
                                    {
                                        dt4 = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(paydt2.Rows[0]["PAY_EFFECTIVE_DATE"])); //latest period
                                        dt3 = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(paydt2.Rows[0]["PROGRESSION_DATE"])); //latest period
                                    }

                                    //Latest Payment
                                    if (paydt1.Rows.Count > 0)
                                    {
                                        // A RESIGNED, TERMINATED or PURGE code whose effective
                                        // date equals its progression date gets the "**Resigned :"
                                        // label. If the dates differ, only the PAYMENT text
                                        // "**Last Payment : dd/MM/yyyy" is set and no label. FJOIN
                                        // or FSTART gets "**New Hired :" only when the date falls
                                        // within the period, inclusive at both ends. For example,
                                        // a period of 1–31 March with a join on 15 March
                                        // qualifies, and 1 April does not.
                                        if (paydt1.Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || paydt1.Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || paydt1.Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                        {
                                            if (DateTime.Compare(dt1, dt2) == 0)
                                            {
                                                row["PAYMENT_LABEL"] = "**Resigned :";
                                                row["PAYMENT"] = " " + dt1.ToString("dd/MM/yyyy");
                                            }
                                            else
                                            {
                                                row["PAYMENT"] = "**Last Payment : " + dt1.ToString("dd/MM/yyyy");
                                            }
                                        }
                                        else if ((paydt1.Rows[0]["CODE"].ToString().Trim() == "FJOIN" || paydt1.Rows[0]["CODE"].ToString().Trim() == "FSTART") && ((DateTime.Compare(dt1, periodSD) >= 0) && !(DateTime.Compare(dt1, periodED) > 0)))
                                        {
                                            row["PAYMENT_LABEL"] = "**New Hired :";
                                            row["PAYMENT"] = " " + dt1.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                        }
                                    }

                                    // The second lookup is applied after the first, so when both
                                    // match, its label and text overwrite what the first one
                                    // wrote.
                                    if (paydt2.Rows.Count > 0)
                                    {
                                        if (paydt2.Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || paydt2.Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || paydt2.Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                        {
                                            if (DateTime.Compare(dt4, dt3) == 0)
                                            {
                                                row["PAYMENT_LABEL"] = "**Resigned :";
                                                row["PAYMENT"] = " " + dt4.ToString("dd/MM/yyyy");
                                            }
                                            else
                                            {
                                                row["PAYMENT"] = "**Last Payment : " + dt4.ToString("dd/MM/yyyy");
                                            }
                                        }
                                        else if ((paydt2.Rows[0]["CODE"].ToString().Trim() == "FJOIN" || paydt2.Rows[0]["CODE"].ToString().Trim() == "FSTART") && ((DateTime.Compare(dt4, periodSD) >= 0) && !(DateTime.Compare(dt4, periodED) > 0)))
                                        {
                                            row["PAYMENT_LABEL"] = "**New Hired :";
                                            row["PAYMENT"] = " " + dt4.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                        }
                                    }
                                }

                                // The PYM value is appended only when a status text was already
                                // set. An employee with no status keeps an empty PAYMENT even when
                                // a payment row exists.
                                DataTable pymDT = dal.GetPayrollReportPayment(row["EMP_NO"].ToString().Trim(), dbconn);
                                if (pymDT.Rows.Count > 0 && !string.IsNullOrEmpty(row["PAYMENT"].ToString()))
                                {
                                    DataRow dr = row;
                                    dr["PAYMENT"] = dr["PAYMENT"]?.ToString() + "  **PYM : " + pymDT.Rows[0][0].ToString();
                                }
                            }
                        }
                        //Removing Row where transaction is not found
                        foreach (DataRow rw in empdt.Rows)
                        {
                            // The employee code is trimmed and its quotes doubled so the Select
                            // filter stays well-formed. An employee with no row in the transaction
                            // table is removed from EMPTABLE.
                            DataRow[] dr = trxdt.Select("EMPCODE='" + rw["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                            if (dr.Length == 0)
                            {
                                rw.Delete();
                            }
                        }
                        // Commits the deletions so the dropped employees are gone from the
                        // EMPTABLE handed to the report.
                        empdt.AcceptChanges();
                        empdt.TableName = "EMPTABLE";
                        ReportData.Tables.Add(empdt);
                    }
                    // MALAYSIA never gets an EmployeeIn restriction on these three dictionaries.
                    // Every other country has its counts and totals limited to the same employee
                    // list.
                    if (reportUtil.Country != "MALAYSIA")
                    {
                        _param4.Add("EmployeeIn", Limitedlst);
                        _param5.Add("EmployeeIn", Limitedlst);
                        _param6.Add("EmployeeIn", Limitedlst);
                    }
                    // Both counts read _param4 while its ZeroPayFilter is still present. The
                    // sub-counts read the full two-level _param.
                    maindt = dal.GetPayrollMainCount(_param4, dbconn);
                    subDt = dal.GetCostCenterSubCount_GB2(_param, dbconn);
                    subDt2 = dal.GetCostCenterSubCount2_GB2(_param, dbconn);

                    cntDt = dal.GetPayrollEmployeeCountNew(_param4, dbconn);

                    // The zero-pay filter is removed before the allowance and deduction queries,
                    // so those amounts are not narrowed by it. It is also removed from _param4,
                    // which is not used again afterwards.
                    _param2.Remove("ZeroPayFilter");
                    _param4.Remove("ZeroPayFilter");
                    AllowDT = dal.GetCostCenterAllowance(_param2, dbconn);
                    DeductDT = dal.GetCostCenterDeduction(_param2, dbconn);
                    string SQL = string.Empty;
                    // The contribution query differs by country: MALAYSIA uses the portrait
                    // procedure, INDONESIA the landscape one. IncludePayItem is dropped first, and
                    // only INDONESIA adds the EmployeeIn list.
                    if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                    {
                        _param2.Remove("IncludePayItem");
                        SQL = (reportUtil.Country == "MALAYSIA")? "PayrollReport_Portrait_GetContribution" : "PayrollReport_Landscape2_GetContribution";
                        if (reportUtil.Country == "INDONESIA")
                            _param2.Add("EmployeeIn", Limitedlst);
                        ContributionDT = dal.GetContribution(_param2, dbconn, SQL);
                    }


                    // The company-total query uses the alias P, so any EMPSERV.COMPANY condition
                    // in UQuery is rewritten for that call only. For example, "AND EMPSERV.COMPANY
                    // IN ('X')" becomes "AND P.COMPANY IN ('X')".
                    _param5["@UQuery"] = query.UQuery.Replace("EMPSERV.COMPANY", "P.COMPANY").ToString();
                    cmpDt = dal.GetPayrollCompanyTotal(_param5, dbconn);
                    // An empty ErEIS column is added for MALAYSIA, so the company total carries
                    // that column even though no value is computed here.
                    if (reportUtil.Country == "MALAYSIA")
                    {
                        DataColumn dc = new DataColumn("ErEIS", typeof(double));
                        cmpDt.Columns.Add(dc);
                    }


                    // @UQuery is rebuilt from the caller's original UQuery, which uses EMPSERV
                    // aliases, before the company allowance and deduction totals run. The P alias
                    // set up for the company total therefore does not leak into those queries.
                    _param5["@UQuery"] = query.UQuery.Replace("P.COMPANY", "EMPSERV.COMPANY").ToString();
                    cmpallowDT = dal.GetPayrollCompanyTotalAllowance(_param5, dbconn);
                    cmpdeductDT = dal.GetPayrollCompanyTotalDeduction(_param5, dbconn);

                    if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                    {
                        _param5.Remove("IncludePayItem");
                        SQL = (reportUtil.Country == "MALAYSIA") ? "PayrollReport_Portrait_GetCompanyTotalContribution" : "PayrollReport_Landscape2_GetCompanyTotalContribution";
                        if (reportUtil.Country == "INDONESIA")
                            _param3.Add("EmployeeIn", Limitedlst);
                        // The company contribution totals use _param3, which has no grouping or
                        // zero-pay filter. The procedure name again depends on whether the country
                        // is MALAYSIA or INDONESIA.
                        cmpcontributionDt = dal.GetCompanyTotalContribution(_param3, dbconn, SQL);
                    }

                    // Lists the employees whose combined BASIC, GROSS_WAGE, NETT_WAGE,
                    // TOTAL_ALLOWANCE and TOTAL_DEDUCTION amounts sum to zero for the period and
                    // cycle. The test uses the total across all five codes, not each code on its
                    // own. For example, BASIC 100 and TOTAL_DEDUCTION -100 add up to 0, so that
                    // employee is listed.
                    string sSQL = "SELECT DISTINCT EMPCODE FROM( SELECT EMPCODE,ISNULL(SUM("+ Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_EE",dbconn.IsEncrypt) + $"),0)AMOUNT FROM P_HTRX WHERE PERIOD = '{period.Value?.Replace("'", "''")}' AND CYCLE IN ('{cycle.sCycle}') AND TRIAL_RUN <>'T' " + @"
 AND PAYCODE IN('BASIC','GROSS_WAGE','NETT_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION') GROUP BY EMPCODE  )A WHERE A.AMOUNT=0";
                    // _param5 gets its ZeroPayFilter only now. The company totals above ran
                    // without it, while the department and whole-employee counts below exclude the
                    // zero-sum employees when PrintZeroPayEmployee is set.
                    _param5.Add("ZeroPayFilter", reportUtil.PrintZeroPayEmployee ? " AND EMPLOYEE.EMP_NO NOT IN (" + sSQL + ")" : "");
                    _param5.Remove("IncludePayItem");

                    // The department and whole-employee counts both read _param5 after the filter
                    // change above, so they share the same employee restriction.
                    cntDT1 = dal.GetPayrollDepartmentCount(_param5, dbconn);
                    _param3.Add("@StartDate", period.StartDate);
                    _param3.Add("@EndDate", period.EndDate);
                    cntDT2 = dal.GetPayrollTheWholeEmployeeCount(_param5, dbconn);

                    // MALAYSIA/INDONESIA pivot. Each GB1 group gets as many rows as its longest
                    // list among allowances, deductions and contributions.
                    if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                    {
                        // The distinct GB1 values of the three tables are merged and made distinct
                        // again, so a group that has only deductions or only contributions still
                        // gets pivot rows.
                        DataTable AllowDT_SectionGB = AllowDT.DefaultView.ToTable(true, new string[] { "GB1" });
                        DataTable DeductDT_SectionGB = DeductDT.DefaultView.ToTable(true, new string[] { "GB1" });
                        AllowDT_SectionGB.Merge(DeductDT_SectionGB);
                        DataTable ContributionDT_SectionGB = ContributionDT.DefaultView.ToTable(true, new string[] { "GB1" });
                        AllowDT_SectionGB.Merge(ContributionDT_SectionGB);

                        DataTable AMDT_Header = AllowDT_SectionGB.DefaultView.ToTable(true, new string[] { "GB1" });

                        foreach (DataRow rdr in AMDT_Header.Rows)
                        {
                            DataRow[] drallow = AllowDT.Select("GB1 = '" + rdr["GB1"].ToString().Replace("'", "''") + "'");
                            DataRow[] drdeduct = DeductDT.Select("GB1 = '" + rdr["GB1"].ToString().Replace("'", "''") + "'");
                            DataRow[] drcontribution = ContributionDT.Select("GB1 = '" + rdr["GB1"].ToString().Replace("'", "''") + "'");
                            // c becomes the largest of the three counts. For example, 3
                            // allowances, 1 deduction and 2 contributions give c = 3. Row 1 then
                            // holds all three sides, row 2 has an empty deduction side, and row 3
                            // has only an allowance.
                            if (drallow.Length > drdeduct.Length)
                            {
                                if (drallow.Length > drcontribution.Length) c = drallow.Length; else c = drcontribution.Length;
                            }
                            else if (drallow.Length < drdeduct.Length)
                            {
                                if (drdeduct.Length > drcontribution.Length) c = drdeduct.Length; else c = drcontribution.Length;
                            }
                            else
                            {
                                if (drallow.Length > drcontribution.Length) c = drallow.Length; else c = drcontribution.Length;
                            }

                            for (int i = 0; i < c; i++)
                            {
                                DataRow dr = AMTemptable.NewRow();
                                if (drallow.Length > i)
                                {
                                    dr["AllowDescription"] = drallow[i]["Description"];
                                    dr["AllowIsFund"] = drallow[i]["IS_FUND"];
                                    // An empty Amount is stored as "0", and any text is converted
                                    // to the double column type by the DataTable when assigned. A
                                    // description therefore never appears next to a blank amount.
                                    dr["AllowAmount"] = string.IsNullOrEmpty(drallow[i]["Amount"].ToString()) ? "0" : drallow[i]["Amount"].ToString();
                                }
                                if (drdeduct.Length > i)
                                {
                                    dr["DeductDescription"] = drdeduct[i]["Description"];
                                    dr["DeductIsFund"] = drdeduct[i]["IS_FUND"];
                                    dr["DeductAmount"] = string.IsNullOrEmpty(drdeduct[i]["Amount"].ToString()) ? "0" : drdeduct[i]["Amount"].ToString();
                                }
                                if (drcontribution.Length > i)
                                {
                                    dr["ContriDescription"] = drcontribution[i]["Description"];
                                    dr["ContriAmount"] = string.IsNullOrEmpty(drcontribution[i]["Amount"].ToString()) ? "0" : drcontribution[i]["Amount"].ToString();
                                }

                                dr["GB1"] = rdr["GB1"];
                                AMTemptable.Rows.Add(dr);
                            }
                            // A group whose three selections are all empty adds no rows. If the
                            // table is still empty at that point, one row without a GB1 and with
                            // zero amounts is added so the section has something to print.
                            if (AMTemptable.Rows.Count == 0)
                            {
                                AMTemptable.Rows.Add();
                                AMTemptable.Rows[0]["AllowAmount"] = "0";
                                AMTemptable.Rows[0]["DeductAmount"] = "0";
                                AMTemptable.Rows[0]["ContriAmount"] = "0";
                            }
                        }
                        if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                        {
                            // The company-wide pivot uses the same rule: c is the largest of the
                            // allowance, deduction and contribution row counts, and the rows are
                            // paired by position with no GB1.
                            if (cmpallowDT.Rows.Count > cmpdeductDT.Rows.Count)
                            {
                                if (cmpallowDT.Rows.Count > cmpcontributionDt.Rows.Count) c = cmpallowDT.Rows.Count; else c = cmpcontributionDt.Rows.Count;
                            }
                            else if (cmpallowDT.Rows.Count < cmpdeductDT.Rows.Count)
                            {
                                if (cmpdeductDT.Rows.Count > cmpcontributionDt.Rows.Count) c = cmpdeductDT.Rows.Count; else c = cmpcontributionDt.Rows.Count;
                            }
                            else
                            {
                                if (cmpallowDT.Rows.Count > cmpcontributionDt.Rows.Count) c = cmpallowDT.Rows.Count; else c = cmpcontributionDt.Rows.Count;
                            }
                            DataRow dr2 = null;
                            for (int i = 0; i < c; i++)
                            {
                                dr2 = CompanyAmountTable.NewRow();
                                if (cmpallowDT.Rows.Count > i)
                                {
                                    dr2["AllowDescription"] = cmpallowDT.Rows[i]["Description"];
                                    dr2["AllowAmount"] = string.IsNullOrEmpty(cmpallowDT.Rows[i]["Amount"].ToString()) ? "0" : cmpallowDT.Rows[i]["Amount"].ToString();
                                    dr2["AllowIsFund"] = cmpallowDT.Rows[i]["IS_FUND"];
                                }
                                if (cmpdeductDT.Rows.Count > i)
                                {
                                    dr2["DeductDescription"] = cmpdeductDT.Rows[i]["Description"];
                                    dr2["DeductAmount"] = string.IsNullOrEmpty(cmpdeductDT.Rows[i]["Amount"].ToString()) ? "0" : cmpdeductDT.Rows[i]["Amount"].ToString();
                                    dr2["DeductIsFund"] = cmpdeductDT.Rows[i]["IS_FUND"];
                                }
                                if (cmpcontributionDt.Rows.Count > i)
                                {
                                    dr2["ContriDescription"] = cmpcontributionDt.Rows[i]["Description"];
                                    dr2["ContriAmount"] = string.IsNullOrEmpty(cmpcontributionDt.Rows[i]["Amount"].ToString()) ? "0" : cmpcontributionDt.Rows[i]["Amount"].ToString();
                                }
                                CompanyAmountTable.Rows.Add(dr2);
                            }
                            // Ensures at least one company row, with zero amounts and empty
                            // descriptions, when all three company queries return nothing.
                            if (CompanyAmountTable.Rows.Count == 0)
                            {
                                CompanyAmountTable.Rows.Add();
                                CompanyAmountTable.Rows[0]["AllowAmount"] = "0";
                                CompanyAmountTable.Rows[0]["DeductAmount"] = "0";
                                CompanyAmountTable.Rows[0]["ContriAmount"] = "0";
                            }
                        }
                        else
                        {
                            if (cmpallowDT.Rows.Count > cmpdeductDT.Rows.Count)
                            {
                                c = cmpallowDT.Rows.Count;
                            }
                            else if (cmpallowDT.Rows.Count < cmpdeductDT.Rows.Count)
                            {
                                c = cmpdeductDT.Rows.Count;
                            }
                            else
                            {
                                c = cmpallowDT.Rows.Count;
                            }
                            DataRow dr2 = null;
                            for (int i = 0; i < c; i++)
                            {
                                dr2 = CompanyAmountTable.NewRow();
                                if (cmpallowDT.Rows.Count > i)
                                {
                                    dr2["AllowDescription"] = cmpallowDT.Rows[i]["Description"];
                                    dr2["AllowAmount"] = string.IsNullOrEmpty(cmpallowDT.Rows[i]["Amount"].ToString()) ? "0" : cmpallowDT.Rows[i]["Amount"].ToString();
                                    dr2["AllowIsFund"] = cmpallowDT.Rows[i]["IS_FUND"];
                                }
                                if (cmpdeductDT.Rows.Count > i)
                                {
                                    dr2["DeductDescription"] = cmpdeductDT.Rows[i]["Description"];
                                    dr2["DeductAmount"] = string.IsNullOrEmpty(cmpdeductDT.Rows[i]["Amount"].ToString()) ? "0" : cmpdeductDT.Rows[i]["Amount"].ToString();
                                    dr2["DeductIsFund"] = cmpdeductDT.Rows[i]["IS_FUND"];
                                }
                                CompanyAmountTable.Rows.Add(dr2);
                            }
                            if (CompanyAmountTable.Rows.Count == 0)
                            {
                                CompanyAmountTable.Rows.Add();
                                CompanyAmountTable.Rows[0]["AllowAmount"] = "0";
                                CompanyAmountTable.Rows[0]["DeductAmount"] = "0";
                            }
                        }
                    }
                    else
                    {
                        // For the other countries the pivot has no contribution side, so c per
                        // group is the larger of the allowance and deduction counts.
                        DataTable AllowDT_SectionGB = AllowDT.DefaultView.ToTable(true, new string[] { "GB1" });
                        DataTable DeductDT_SectionGB = DeductDT.DefaultView.ToTable(true, new string[] { "GB1" });
                        AllowDT_SectionGB.Merge(DeductDT_SectionGB);

                        DataTable AMDT_Header = AllowDT_SectionGB.DefaultView.ToTable(true, new string[] { "GB1" });

                        foreach (DataRow rdr in AMDT_Header.Rows)
                        {
                            DataRow[] drallow = AllowDT.Select("GB1 = '" + rdr["GB1"].ToString().Replace("'", "''") + "'");
                            DataRow[] drdeduct = DeductDT.Select("GB1 = '" + rdr["GB1"].ToString().Replace("'", "''") + "'");

                            // For example, a group with 2 allowances and 4 deductions gives 4
                            // rows, and the last two rows carry only deduction values.
                            if (drallow.Length > drdeduct.Length)
                            {
                                c = drallow.Length;
                            }
                            else if (drallow.Length < drdeduct.Length)
                            {
                                c = drdeduct.Length;
                            }
                            else
                            {
                                c = drallow.Length;
                            }
                            for (int i = 0; i < c; i++)
                            {
                                DataRow dr = AMTemptable.NewRow();
                                if (drallow.Length > i)
                                {
                                    dr["AllowDescription"] = drallow[i]["Description"];
                                    dr["AllowIsFund"] = drallow[i]["IS_FUND"];
                                    dr["AllowAmount"] = string.IsNullOrEmpty(drallow[i]["Amount"].ToString()) ? "0" : drallow[i]["Amount"].ToString();
                                }
                                if (drdeduct.Length > i)
                                {
                                    dr["DeductDescription"] = drdeduct[i]["Description"];
                                    dr["DeductIsFund"] = drdeduct[i]["IS_FUND"];
                                    dr["DeductAmount"] = string.IsNullOrEmpty(drdeduct[i]["Amount"].ToString()) ? "0" : drdeduct[i]["Amount"].ToString();
                                }
                                dr["GB1"] = rdr["GB1"];
                                AMTemptable.Rows.Add(dr);
                            }
                        }

                        // Company-wide pivot for these countries. It pairs the i-th company
                        // allowance with the i-th company deduction, and c is the larger of the
                        // two counts.
                        if (cmpallowDT.Rows.Count > cmpdeductDT.Rows.Count)
                        {
                            c = cmpallowDT.Rows.Count;
                        }
                        else if (cmpallowDT.Rows.Count < cmpdeductDT.Rows.Count)
                        {
                            c = cmpdeductDT.Rows.Count;
                        }
                        else
                        {
                            c = cmpallowDT.Rows.Count;
                        }
                        DataRow dr2 = null;
                        for (int i = 0; i < c; i++)
                        {
                            dr2 = CompanyAmountTable.NewRow();
                            if (cmpallowDT.Rows.Count > i)
                            {
                                dr2["AllowDescription"] = cmpallowDT.Rows[i]["Description"];
                                dr2["AllowAmount"] = string.IsNullOrEmpty(cmpallowDT.Rows[i]["Amount"].ToString()) ? "0" : cmpallowDT.Rows[i]["Amount"].ToString();
                                dr2["AllowIsFund"] = cmpallowDT.Rows[i]["IS_FUND"];
                            }
                            if (cmpdeductDT.Rows.Count > i)
                            {
                                dr2["DeductDescription"] = cmpdeductDT.Rows[i]["Description"];
                                dr2["DeductAmount"] = string.IsNullOrEmpty(cmpdeductDT.Rows[i]["Amount"].ToString()) ? "0" : cmpdeductDT.Rows[i]["Amount"].ToString();
                                dr2["DeductIsFund"] = cmpdeductDT.Rows[i]["IS_FUND"];
                            }
                            CompanyAmountTable.Rows.Add(dr2);
                        }
                        // This table has no ContriAmount column outside MALAYSIA and INDONESIA, so
                        // only the two existing amount columns are zeroed.
                        if (CompanyAmountTable.Rows.Count == 0)
                        {
                            CompanyAmountTable.Rows.Add();
                            CompanyAmountTable.Rows[0]["AllowAmount"] = "0";
                            CompanyAmountTable.Rows[0]["DeductAmount"] = "0";
                        }

                    }

                    #endregion
                }
                else
                {
                    #region ## Single GB (Trx & trans_t)
                    // One grouping level. The two-level keys are removed, and Code1 is re-added
                    // from whichever level is set. CodeType1 stays as the first level's code, so
                    // it is empty when only the second level is set.
                    _param.Remove("Code1");
                    _param.Remove("Code2");
                    _param.Remove("CodeType2");
                    _param6.Remove("Code1");
                    _param6.Remove("Code2");
                    _param6.Remove("CodeType2");
                    // GroupBy1 and GroupBy2 now hold the short codes, so Code1 is built from the
                    // code. For example, "DEP" gives "EMPSERV.DEP", while the dictionaries were
                    // first given column names such as "EMPSERV.COST_CENTRE".
                    if (reportUtil.GroupBy1 != string.Empty)
                    {
                        _param.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);
                        _param6.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);
                    }
                    else
                    {
                        _param.Add("Code1", "EMPSERV." + reportUtil.GroupBy2);
                        _param6.Add("Code1", "EMPSERV." + reportUtil.GroupBy2);
                    }

                    // GB1 versions of the transaction query. The detail version returns the
                    // per-employee rows that EMPTABLE is matched against below.
                    if (reportUtil.ReportType.Trim() == "D")
                        trxdt = dal.GetCostCenter_Protrait_Detail_Trx_GB1(_param, dbconn);
                    else
                        trxdt = dal.GetCostCenter_Protrait_Trx_GB1(_param, dbconn);

                    if (reportUtil.ReportType.ToString() == "D")
                    {
                        reportUtil.GroupBy1 = GBBy1Code;
                        reportUtil.GroupBy2 = GBBy2Code;
                        empdt.Columns.Add("PAYMENT_LABEL", typeof(string));
                        empdt.Columns.Add("PAYMENT", typeof(string));
                        for (int i = 0; i < empdt.Rows.Count; i++)
                        {
                            DataRow row = empdt.Rows[i];

                            if (!string.IsNullOrEmpty(reportUtil.ReportType) && reportUtil.ReportType.ToString() == "D")
                            {
                                DataTable paydt1 = dal.GetPayrollPayment1(row["EMP_NO"].ToString().Trim(), period, dbconn);
                                DataTable paydt2 = dal.GetPayrollPayment2(row["EMP_NO"].ToString().Trim(), period, dbconn);
                                String sPeriod = period.Value;
                                String sMonth = period.Month;
                                String sYear = period.Year;
                                DateTime dt1 = DateTime.Now;
                                DateTime dt2 = DateTime.Now;
                                DateTime dt3 = DateTime.Now;
                                DateTime dt4 = DateTime.Now;
                                // Unlike the two-level branch, this branch uses the period bounds
                                // directly and parses the status dates from their plain string
                                // form. Results can therefore differ when the localized and
                                // default date formats disagree.
                                DateTime periodSD = period.StartDate;
                                DateTime periodED = period.EndDate;

                                if (paydt1.Rows.Count > 0 || paydt2.Rows.Count > 0)
                                {
                                    if (paydt1.Rows.Count > 0)
                                    {
                                        dt1 = Convert.ToDateTime(paydt1.Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
                                        dt2 = Convert.ToDateTime(paydt1.Rows[0]["PROGRESSION_DATE"].ToString());
                                    }

                                    if (paydt2.Rows.Count > 0)
                                    {
                                        dt4 = Convert.ToDateTime(paydt2.Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
                                        dt3 = Convert.ToDateTime(paydt2.Rows[0]["PROGRESSION_DATE"].ToString());
                                    }

                                    //Latest Payment
                                    if (paydt1.Rows.Count > 0)
                                    {
                                        // Same status rules as in the two-level branch: equal
                                        // effective and progression dates give the resigned label,
                                        // different dates give "Last Payment" text only, and joins
                                        // inside the period give the new-hire label.
                                        if (paydt1.Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || paydt1.Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || paydt1.Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                        {
                                            if (DateTime.Compare(dt1, dt2) == 0)
                                            {
                                                row["PAYMENT_LABEL"] = "**Resigned :";
                                                row["PAYMENT"] = " " + dt1.ToString("dd/MM/yyyy");
                                            }
                                            else
                                            {
                                                row["PAYMENT"] = "**Last Payment : " + dt1.ToString("dd/MM/yyyy");
                                            }
                                        }
                                        else if ((paydt1.Rows[0]["CODE"].ToString().Trim() == "FJOIN" || paydt1.Rows[0]["CODE"].ToString().Trim() == "FSTART") && ((DateTime.Compare(dt1, periodSD) >= 0) && !(DateTime.Compare(dt1, periodED) > 0)))
                                        {
                                            row["PAYMENT_LABEL"] = "**New Hired :";
                                            row["PAYMENT"] = " " + dt1.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                        }
                                    }

                                    if (paydt2.Rows.Count > 0)
                                    {
                                        if (paydt2.Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || paydt2.Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || paydt2.Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                        {
                                            if (DateTime.Compare(dt4, dt3) == 0)
                                            {
                                                row["PAYMENT_LABEL"] = "**Resigned :";
                                                row["PAYMENT"] = " " + dt4.ToString("dd/MM/yyyy");
                                            }
                                            else
                                            {
                                                row["PAYMENT"] = "**Last Payment : " + dt4.ToString("dd/MM/yyyy");
                                            }
                                        }
                                        else if ((paydt2.Rows[0]["CODE"].ToString().Trim() == "FJOIN" || paydt2.Rows[0]["CODE"].ToString().Trim() == "FSTART") && ((DateTime.Compare(dt4, periodSD) >= 0) && !(DateTime.Compare(dt4, periodED) > 0)))
                                        {
                                            row["PAYMENT_LABEL"] = "**New Hired :";
                                            row["PAYMENT"] = " " + dt4.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                        }
                                    }
                                }

                                DataTable pymDT = dal.GetPayrollReportPayment(row["EMP_NO"].ToString().Trim(), dbconn);
                                if (pymDT.Rows.Count > 0 && !string.IsNullOrEmpty(row["PAYMENT"].ToString()))
                                {
                                    DataRow dr = row;
                                    dr["PAYMENT"] = dr["PAYMENT"]?.ToString() + "  **PYM : " + pymDT.Rows[0][0].ToString();
                                }
                            }
                        }
                        //Removing Row where transaction is not found
                        foreach (DataRow rw in empdt.Rows)
                        {
                            // As in the two-level branch, employees with no transaction row are
                            // dropped before EMPTABLE is added.
                            DataRow[] dr = trxdt.Select("EMPCODE='" + rw["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                            if (dr.Length == 0)
                            {
                                rw.Delete();
                            }
                        }
                        empdt.AcceptChanges();
                        empdt.TableName = "EMPTABLE";
                        ReportData.Tables.Add(empdt);
                    }
                    if (reportUtil.Country != "MALAYSIA")
                    {
                        _param4.Add("EmployeeIn", Limitedlst);
                        _param5.Add("EmployeeIn", Limitedlst);
                        _param6.Add("EmployeeIn", Limitedlst);
                    }
                    maindt = dal.GetPayrollMainCount(_param4, dbconn);
                    // This branch fetches only the first sub-count, so the SubCount2 table in the
                    // result keeps its empty placeholder.
                    subDt = dal.GetCostCenterSubCount_GB1(_param, dbconn);
                    cntDt = dal.GetPayrollEmployeeCountNew(_param4, dbconn);

                    _param2.Remove("ZeroPayFilter");
                    _param4.Remove("ZeroPayFilter");
                    AllowDT = dal.GetCostCenterAllowance(_param2, dbconn);
                    DeductDT = dal.GetCostCenterDeduction(_param2, dbconn);
                    string SQL = string.Empty;
                    if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                    {
                        _param2.Remove("IncludePayItem");
                        SQL = (reportUtil.Country == "MALAYSIA") ? "PayrollReport_Portrait_GetContribution" : "PayrollReport_Landscape2_GetContribution";
                        if (reportUtil.Country == "INDONESIA")
                            _param2.Add("EmployeeIn", Limitedlst);
                        ContributionDT = dal.GetContribution(_param2, dbconn, SQL);
                    }
                    // The same alias swap as in the two-level branch: P.COMPANY for the company
                    // total, then EMPSERV.COMPANY again for the allowance and deduction totals.
                    _param5["@UQuery"] = query.UQuery.Replace("EMPSERV.COMPANY", "P.COMPANY").ToString();
                    cmpDt = dal.GetPayrollCompanyTotal(_param5, dbconn);

                    _param5["@UQuery"] = query.UQuery.Replace("P.COMPANY", "EMPSERV.COMPANY").ToString();
                    cmpallowDT = dal.GetPayrollCompanyTotalAllowance(_param5, dbconn);
                    cmpdeductDT = dal.GetPayrollCompanyTotalDeduction(_param5, dbconn);

                    if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                    {
                        _param3.Remove("IncludePayItem");
                        SQL = (reportUtil.Country == "MALAYSIA") ? "PayrollReport_Portrait_GetCompanyTotalContribution" : "PayrollReport_Landscape2_GetCompanyTotalContribution";
                        if (reportUtil.Country == "INDONESIA")
                            _param3.Add("EmployeeIn", Limitedlst);
                        cmpcontributionDt = dal.GetCompanyTotalContribution(_param3, dbconn, SQL);
                    }


                    // The same zero-sum employee subquery as in the two-level branch. It is
                    // applied to _param5 only when PrintZeroPayEmployee is set.
                    string sSQL = "SELECT DISTINCT EMPCODE FROM( SELECT EMPCODE,ISNULL(SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + $"),0)AMOUNT FROM P_HTRX WHERE PERIOD = '{period.Value?.Replace("'", "''")}' AND CYCLE IN ('{cycle.sCycle}') AND TRIAL_RUN <>'T' " + @"
 AND PAYCODE IN('BASIC','GROSS_WAGE','NETT_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION') GROUP BY EMPCODE  )A WHERE A.AMOUNT=0";
                    _param5.Add("ZeroPayFilter", reportUtil.PrintZeroPayEmployee ? " AND EMPLOYEE.EMP_NO NOT IN (" + sSQL + ")" : "");
                    _param5.Remove("IncludePayItem");

                    cntDT1 = dal.GetPayrollDepartmentCount(_param5, dbconn);
                    _param3.Add("@StartDate", period.StartDate);
                    _param3.Add("@EndDate", period.EndDate);
                    cntDT2 = dal.GetPayrollTheWholeEmployeeCount(_param5, dbconn);

                    // MALAYSIA/INDONESIA pivot for one level, with the same rules as the two-level
                    // branch. Here no placeholder row is added inside the group loop, so an empty
                    // result leaves AllowanceAndDeduction with no rows.
                    if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                    {
                        DataTable AllowDT_SectionGB = AllowDT.DefaultView.ToTable(true, new string[] { "GB1" });
                        DataTable DeductDT_SectionGB = DeductDT.DefaultView.ToTable(true, new string[] { "GB1" });
                        AllowDT_SectionGB.Merge(DeductDT_SectionGB);
                        DataTable ContributionDT_SectionGB = ContributionDT.DefaultView.ToTable(true, new string[] { "GB1" });
                        AllowDT_SectionGB.Merge(ContributionDT_SectionGB);

                        DataTable AMDT_Header = AllowDT_SectionGB.DefaultView.ToTable(true, new string[] { "GB1" });

                        foreach (DataRow rdr in AMDT_Header.Rows)
                        {
                            DataRow[] drallow = AllowDT.Select("GB1 = '" + rdr["GB1"].ToString().Replace("'", "''") + "'");
                            DataRow[] drdeduct = DeductDT.Select("GB1 = '" + rdr["GB1"].ToString().Replace("'", "''") + "'");
                            DataRow[] drcontribution = ContributionDT.Select("GB1 = '" + rdr["GB1"].ToString().Replace("'", "''") + "'");
                            if (drallow.Length > drdeduct.Length)
                            {
                                if (drallow.Length > drcontribution.Length) c = drallow.Length; else c = drcontribution.Length;
                            }
                            else if (drallow.Length < drdeduct.Length)
                            {
                                if (drdeduct.Length > drcontribution.Length) c = drdeduct.Length; else c = drcontribution.Length;
                            }
                            else
                            {
                                if (drallow.Length > drcontribution.Length) c = drallow.Length; else c = drcontribution.Length;
                            }
                            for (int i = 0; i < c; i++)
                            {
                                DataRow dr = AMTemptable.NewRow();
                                if (drallow.Length > i)
                                {
                                    dr["AllowDescription"] = drallow[i]["Description"];
                                    dr["AllowIsFund"] = drallow[i]["IS_FUND"];
                                    dr["AllowAmount"] = string.IsNullOrEmpty(drallow[i]["Amount"].ToString()) ? "0" : drallow[i]["Amount"].ToString();
                                }
                                if (drdeduct.Length > i)
                                {
                                    dr["DeductDescription"] = drdeduct[i]["Description"];
                                    dr["DeductIsFund"] = drdeduct[i]["IS_FUND"];
                                    dr["DeductAmount"] = string.IsNullOrEmpty(drdeduct[i]["Amount"].ToString()) ? "0" : drdeduct[i]["Amount"].ToString();
                                }
                                if (drcontribution.Length > i)
                                {
                                    dr["ContriDescription"] = drcontribution[i]["Description"];
                                    dr["ContriAmount"] = string.IsNullOrEmpty(drcontribution[i]["Amount"].ToString()) ? "0" : drcontribution[i]["Amount"].ToString();
                                }
                                dr["GB1"] = rdr["GB1"];
                                AMTemptable.Rows.Add(dr);
                            }
                        }

                        if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                        {
                            if (cmpallowDT.Rows.Count > cmpdeductDT.Rows.Count)
                            {
                                if (cmpallowDT.Rows.Count > cmpcontributionDt.Rows.Count) c = cmpallowDT.Rows.Count; else c = cmpcontributionDt.Rows.Count;
                            }
                            else if (cmpallowDT.Rows.Count < cmpdeductDT.Rows.Count)
                            {
                                if (cmpdeductDT.Rows.Count > cmpcontributionDt.Rows.Count) c = cmpdeductDT.Rows.Count; else c = cmpcontributionDt.Rows.Count;
                            }
                            else
                            {
                                if (cmpallowDT.Rows.Count > cmpcontributionDt.Rows.Count) c = cmpallowDT.Rows.Count; else c = cmpcontributionDt.Rows.Count;
                            }
                            DataRow dr2 = null;
                            for (int i = 0; i < c; i++)
                            {
                                dr2 = CompanyAmountTable.NewRow();
                                if (cmpallowDT.Rows.Count > i)
                                {
                                    dr2["AllowDescription"] = cmpallowDT.Rows[i]["Description"];
                                    dr2["AllowAmount"] = string.IsNullOrEmpty(cmpallowDT.Rows[i]["Amount"].ToString()) ? "0" : cmpallowDT.Rows[i]["Amount"].ToString();
                                    dr2["AllowIsFund"] = cmpallowDT.Rows[i]["IS_FUND"];
                                }
                                if (cmpdeductDT.Rows.Count > i)
                                {
                                    dr2["DeductDescription"] = cmpdeductDT.Rows[i]["Description"];
                                    dr2["DeductAmount"] = string.IsNullOrEmpty(cmpdeductDT.Rows[i]["Amount"].ToString()) ? "0" : cmpdeductDT.Rows[i]["Amount"].ToString();
                                    dr2["DeductIsFund"] = cmpdeductDT.Rows[i]["IS_FUND"];
                                }
                                if (cmpcontributionDt.Rows.Count > i)
                                {
                                    dr2["ContriDescription"] = cmpcontributionDt.Rows[i]["Description"];
                                    dr2["ContriAmount"] = string.IsNullOrEmpty(cmpcontributionDt.Rows[i]["Amount"].ToString()) ? "0" : cmpcontributionDt.Rows[i]["Amount"].ToString();
                                }
                                CompanyAmountTable.Rows.Add(dr2);
                            }
                            // At least one company row is kept, with zero allowance, deduction and
                            // contribution amounts, when the company queries return nothing.
                            if (CompanyAmountTable.Rows.Count == 0)
                            {
                                CompanyAmountTable.Rows.Add();
                                CompanyAmountTable.Rows[0]["AllowAmount"] = "0";
                                CompanyAmountTable.Rows[0]["DeductAmount"] = "0";
                                CompanyAmountTable.Rows[0]["ContriAmount"] = "0";
                            }
                        }
                        else
                        {
                            if (cmpallowDT.Rows.Count > cmpdeductDT.Rows.Count)
                            {
                                c = cmpallowDT.Rows.Count;
                            }
                            else if (cmpallowDT.Rows.Count < cmpdeductDT.Rows.Count)
                            {
                                c = cmpdeductDT.Rows.Count;
                            }
                            else
                            {
                                c = cmpallowDT.Rows.Count;
                            }
                            DataRow dr2 = null;
                            for (int i = 0; i < c; i++)
                            {
                                dr2 = CompanyAmountTable.NewRow();
                                if (cmpallowDT.Rows.Count > i)
                                {
                                    dr2["AllowDescription"] = cmpallowDT.Rows[i]["Description"];
                                    dr2["AllowAmount"] = string.IsNullOrEmpty(cmpallowDT.Rows[i]["Amount"].ToString()) ? "0" : cmpallowDT.Rows[i]["Amount"].ToString();
                                    dr2["AllowIsFund"] = cmpallowDT.Rows[i]["IS_FUND"];
                                }
                                if (cmpdeductDT.Rows.Count > i)
                                {
                                    dr2["DeductDescription"] = cmpdeductDT.Rows[i]["Description"];
                                    dr2["DeductAmount"] = string.IsNullOrEmpty(cmpdeductDT.Rows[i]["Amount"].ToString()) ? "0" : cmpdeductDT.Rows[i]["Amount"].ToString();
                                    dr2["DeductIsFund"] = cmpdeductDT.Rows[i]["IS_FUND"];
                                }
                                CompanyAmountTable.Rows.Add(dr2);
                            }
                            if (CompanyAmountTable.Rows.Count == 0)
                            {
                                CompanyAmountTable.Rows.Add();
                                CompanyAmountTable.Rows[0]["AllowAmount"] = "0";
                                CompanyAmountTable.Rows[0]["DeductAmount"] = "0";
                            }
                        }

                    }
                    else
                    {
                        // Pivot without contributions for the other countries in the one-level
                        // case. Groups come from the merged distinct GB1 values of the allowance
                        // and deduction tables.
                        DataTable AllowDT_SectionGB = AllowDT.DefaultView.ToTable(true, new string[] { "GB1" });
                        DataTable DeductDT_SectionGB = DeductDT.DefaultView.ToTable(true, new string[] { "GB1" });
                        AllowDT_SectionGB.Merge(DeductDT_SectionGB);

                        DataTable AMDT_Header = AllowDT_SectionGB.DefaultView.ToTable(true, new string[] { "GB1" });

                        foreach (DataRow rdr in AMDT_Header.Rows)
                        {
                            DataRow[] drallow = AllowDT.Select("GB1 = '" + rdr["GB1"].ToString().Replace("'", "''") + "'");
                            DataRow[] drdeduct = DeductDT.Select("GB1 = '" + rdr["GB1"].ToString().Replace("'", "''") + "'");

                            if (drallow.Length > drdeduct.Length)
                            {
                                c = drallow.Length;
                            }
                            else if (drallow.Length < drdeduct.Length)
                            {
                                c = drdeduct.Length;
                            }
                            else
                            {
                                c = drallow.Length;
                            }
                            for (int i = 0; i < c; i++)
                            {
                                DataRow dr = AMTemptable.NewRow();
                                if (drallow.Length > i)
                                {
                                    dr["AllowDescription"] = drallow[i]["Description"];
                                    dr["AllowIsFund"] = drallow[i]["IS_FUND"];
                                    dr["AllowAmount"] = string.IsNullOrEmpty(drallow[i]["Amount"].ToString()) ? "0" : drallow[i]["Amount"].ToString();
                                }
                                if (drdeduct.Length > i)
                                {
                                    dr["DeductDescription"] = drdeduct[i]["Description"];
                                    dr["DeductIsFund"] = drdeduct[i]["IS_FUND"];
                                    dr["DeductAmount"] = string.IsNullOrEmpty(drdeduct[i]["Amount"].ToString()) ? "0" : drdeduct[i]["Amount"].ToString();
                                }
                                dr["GB1"] = rdr["GB1"];
                                AMTemptable.Rows.Add(dr);
                            }
                        }

                        if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                        {
                            if (cmpallowDT.Rows.Count > cmpdeductDT.Rows.Count)
                            {
                                if (cmpallowDT.Rows.Count > cmpcontributionDt.Rows.Count) c = cmpallowDT.Rows.Count; else c = cmpcontributionDt.Rows.Count;
                            }
                            else if (cmpallowDT.Rows.Count < cmpdeductDT.Rows.Count)
                            {
                                if (cmpdeductDT.Rows.Count > cmpcontributionDt.Rows.Count) c = cmpdeductDT.Rows.Count; else c = cmpcontributionDt.Rows.Count;
                            }
                            else
                            {
                                if (cmpallowDT.Rows.Count > cmpcontributionDt.Rows.Count) c = cmpallowDT.Rows.Count; else c = cmpcontributionDt.Rows.Count;
                            }
                            DataRow dr2 = null;
                            for (int i = 0; i < c; i++)
                            {
                                dr2 = CompanyAmountTable.NewRow();
                                if (cmpallowDT.Rows.Count > i)
                                {
                                    dr2["AllowDescription"] = cmpallowDT.Rows[i]["Description"];
                                    dr2["AllowAmount"] = string.IsNullOrEmpty(cmpallowDT.Rows[i]["Amount"].ToString()) ? "0" : cmpallowDT.Rows[i]["Amount"].ToString();
                                    dr2["AllowIsFund"] = cmpallowDT.Rows[i]["IS_FUND"];
                                }
                                if (cmpdeductDT.Rows.Count > i)
                                {
                                    dr2["DeductDescription"] = cmpdeductDT.Rows[i]["Description"];
                                    dr2["DeductAmount"] = string.IsNullOrEmpty(cmpdeductDT.Rows[i]["Amount"].ToString()) ? "0" : cmpdeductDT.Rows[i]["Amount"].ToString();
                                    dr2["DeductIsFund"] = cmpdeductDT.Rows[i]["IS_FUND"];
                                }
                                if (cmpcontributionDt.Rows.Count > i)
                                {
                                    dr2["ContriDescription"] = cmpcontributionDt.Rows[i]["Description"];
                                    dr2["ContriAmount"] = string.IsNullOrEmpty(cmpcontributionDt.Rows[i]["Amount"].ToString()) ? "0" : cmpcontributionDt.Rows[i]["Amount"].ToString();
                                }
                                CompanyAmountTable.Rows.Add(dr2);
                            }
                            if (CompanyAmountTable.Rows.Count == 0)
                            {
                                CompanyAmountTable.Rows.Add();
                                CompanyAmountTable.Rows[0]["AllowAmount"] = "0";
                                CompanyAmountTable.Rows[0]["DeductAmount"] = "0";
                                CompanyAmountTable.Rows[0]["ContriAmount"] = "0";
                            }
                        }
                        else
                        {
                            if (cmpallowDT.Rows.Count > cmpdeductDT.Rows.Count)
                            {
                                c = cmpallowDT.Rows.Count;
                            }
                            else if (cmpallowDT.Rows.Count < cmpdeductDT.Rows.Count)
                            {
                                c = cmpdeductDT.Rows.Count;
                            }
                            else
                            {
                                c = cmpallowDT.Rows.Count;
                            }
                            DataRow dr2 = null;
                            for (int i = 0; i < c; i++)
                            {
                                dr2 = CompanyAmountTable.NewRow();
                                if (cmpallowDT.Rows.Count > i)
                                {
                                    dr2["AllowDescription"] = cmpallowDT.Rows[i]["Description"];
                                    dr2["AllowAmount"] = string.IsNullOrEmpty(cmpallowDT.Rows[i]["Amount"].ToString()) ? "0" : cmpallowDT.Rows[i]["Amount"].ToString();
                                    dr2["AllowIsFund"] = cmpallowDT.Rows[i]["IS_FUND"];
                                }
                                if (cmpdeductDT.Rows.Count > i)
                                {
                                    dr2["DeductDescription"] = cmpdeductDT.Rows[i]["Description"];
                                    dr2["DeductAmount"] = string.IsNullOrEmpty(cmpdeductDT.Rows[i]["Amount"].ToString()) ? "0" : cmpdeductDT.Rows[i]["Amount"].ToString();
                                    dr2["DeductIsFund"] = cmpdeductDT.Rows[i]["IS_FUND"];
                                }
                                CompanyAmountTable.Rows.Add(dr2);
                            }
                            if (CompanyAmountTable.Rows.Count == 0)
                            {
                                CompanyAmountTable.Rows.Add();
                                CompanyAmountTable.Rows[0]["AllowAmount"] = "0";
                                CompanyAmountTable.Rows[0]["DeductAmount"] = "0";
                            }
                        }
                    }

                    #endregion
                }

                #region ErrorReport
                // Reads whatever the GL error log holds after all the report queries and returns
                // it as GLERRORLOG next to the report data.
                DataTable GLErrorReport = GLErrorLoghdr.GLErrorLogReport_GetAll(dbconn);
                GLErrorReport.TableName = "GLERRORLOG";
                ReportData.Tables.Add(GLErrorReport);
                #endregion

                // The DAL results replaced the named placeholders, so each table is renamed before
                // being added. The report layer finds the tables by these names.
                trxdt.TableName = "Transaction";
                ReportData.Tables.Add(trxdt);
                AMTemptable.TableName = "AllowanceAndDeduction";
                ReportData.Tables.Add(AMTemptable);
                maindt.TableName = "MainCount";
                ReportData.Tables.Add(maindt);
                subDt.TableName = "SubCount";
                ReportData.Tables.Add(subDt);
                subDt2.TableName = "SubCount2";
                ReportData.Tables.Add(subDt2);
                cmpDt.TableName = "CompanyTotal";
                ReportData.Tables.Add(cmpDt);
                CompanyAmountTable.TableName = "CompanyTotalAllowAndDeduct";
                ReportData.Tables.Add(CompanyAmountTable);
                gbsumDT.TableName = "GBSummary";
                ReportData.Tables.Add(gbsumDT);

                //Total Percentage DataTable
                if (cntDt != null)
                {
                    // The TotalPercent column is added whenever cntDt exists, but only the first
                    // row gets a value: Count multiplied by 100. For example, Count 25 gives 2500.
                    cntDt.Columns.Add("TotalPercent");
                    if (cntDt.Rows.Count > 0)
                        cntDt.Rows[0]["TotalPercent"] = Convert.ToInt32(cntDt.Rows[0]["Count"]) * 100;
                }

                // SINGAPORE post-processing: keep only groups present among the employees, build
                // per-group sums, and overwrite the company totals with sums of the remaining
                // transaction rows.
                if (reportUtil.Country == "SINGAPORE")
                {
                    // empdt must have a string GB1 column, or Field<string> throws. Only groups
                    // that appear on at least one employee row are kept.
                    var validGBs = new HashSet<string>(empdt.AsEnumerable().Select(row => row.Field<string>("GB1")));

                    var validationList = new List<DataTable>()
                    {
                        trxdt, AMTemptable, subDt, subDt2
                    };

                    // Rows are collected first and removed afterwards, because removing rows while
                    // enumerating the same collection would throw. The four tables lose every row
                    // whose GB1 is not in the employee set.
                    foreach (var dt in validationList)
                    {
                        var rowsToRemove = new List<DataRow>();
                        foreach (DataRow row in dt.Rows)
                        {
                            var value = row.Field<string>("GB1");
                            if (!validGBs.Contains(value))
                            {
                                rowsToRemove.Add(row);
                            }
                        }

                        foreach (var row in rowsToRemove)
                        {
                            dt.Rows.Remove(row);
                        }
                    }

                    // Groups the filtered transaction rows by GB1. Field<double> needs each listed
                    // column to be a non-null double, otherwise the sum throws. The values are
                    // converted to decimal so repeated addition stays exact.
                    var result = from row in trxdt.AsEnumerable()
                                 group row by row.Field<string>("GB1") into grp
                                 select new {
                                     GB1 = grp.Key,
                                     sumBasic = grp.Sum(row => Convert.ToDecimal(row.Field<double>("BASIC"))),
                                     sumNpl = grp.Sum(row => Convert.ToDecimal(row.Field<double>("NPL"))),
                                     sumOt = grp.Sum(row => Convert.ToDecimal(row.Field<double>("OT"))),
                                     sumShiftRestDay = grp.Sum(row => Convert.ToDecimal(row.Field<double>("Shift_RestDay"))),
                                     sumBonus = grp.Sum(row => Convert.ToDecimal(row.Field<double>("Bonus"))),
                                     sumAllowances = grp.Sum(row => Convert.ToDecimal(row.Field<double>("Allowances"))),
                                     sumGrossWage = grp.Sum(row => Convert.ToDecimal(row.Field<double>("GrossWage"))),
                                     sumDeductions = grp.Sum(row => Convert.ToDecimal(row.Field<double>("Deductions"))),
                                     sumCPFEE = grp.Sum(row => Convert.ToDecimal(row.Field<double>("CPFEE"))),
                                     sumNettPay = grp.Sum(row => Convert.ToDecimal(row.Field<double>("NetPay"))),
                                     sumCPFER = grp.Sum(row => Convert.ToDecimal(row.Field<double>("CPFER"))),
                                     sumFWL = grp.Sum(row => Convert.ToDecimal(row.Field<double>("FWL"))),
                                     sumSDF = grp.Sum(row => Convert.ToDecimal(row.Field<double>("SDF"))),
                                     sumCPFWages = grp.Sum(row => Convert.ToDecimal(row.Field<double>("CPFWage"))),
                                     sumActualSDF = Math.Round(grp.Sum(row => Convert.ToDecimal(row.Field<double>("SDF"))))
                                 };
                    foreach (var r in result)
                    {
                        DataRow rw = gbsumDT.NewRow();
                        rw["GB1"] = r.GB1;
                        rw["sumBasic"] = r.sumBasic;
                        rw["sumNpl"] = r.sumNpl;
                        rw["sumOt"] = r.sumOt;
                        rw["sumShiftRestDay"] = r.sumShiftRestDay;
                        rw["sumBonus"] = r.sumBonus;
                        rw["sumAllowances"] = r.sumAllowances;
                        rw["sumGrossWage"] = r.sumGrossWage;
                        rw["sumDeductions"] = r.sumDeductions;
                        rw["sumCPFEE"] = r.sumCPFEE;
                        rw["sumNettPay"] = r.sumNettPay;
                        rw["sumCPFER"] = r.sumCPFER;
                        rw["sumFWL"] = r.sumFWL;
                        rw["sumSDF"] = r.sumSDF;
                        rw["sumCPFWages"] = r.sumCPFWages;
                        rw["sumActualSDF"] = r.sumActualSDF;
                        gbsumDT.Rows.Add(rw);
                    }

                    // Running totals over every remaining transaction row. Convert.ToDecimal
                    // throws on DBNull, so each listed column must be present and filled in every
                    // row.
                    decimal sumBasicAll = 0;
                    decimal sumNplAll = 0;
                    decimal sumOtAll = 0;
                    decimal sumCPFEEAll = 0;
                    decimal sumCPFERAll = 0;
                    decimal sumNetPayAll = 0;
                    decimal sumFWLAll = 0;
                    decimal sumSDFAll = 0;
                    decimal sumGrossWageAll = 0;
                    decimal sumAllowancesAll = 0;
                    decimal sumDeductionsAll = 0;
                    decimal sumBonusAll = 0;
                    decimal sumShiftRestDayAll = 0;
                    decimal sumShiftAll = 0;
                    decimal sumRestDayAll = 0;
                    decimal sumCPFWagesAll = 0;
                    decimal sumNSPAll = 0;
                    decimal sumCPFWage1All = 0;
                    decimal sumCDACAll = 0;
                    decimal sumEUCFAll = 0;
                    decimal sumSINDAAll = 0;
                    decimal sumMOSQAll = 0;
                    decimal sumMSOAll = 0;

                    foreach (DataRow r in trxdt.Rows)
                    {
                        decimal ri = Convert.ToDecimal(r["BASIC"]);
                        sumBasicAll += ri;

                        decimal ri1 = Convert.ToDecimal(r["NPL"]);
                        sumNplAll += ri1;

                        decimal ri2 = Convert.ToDecimal(r["OT"]);
                        sumOtAll += ri2;

                        decimal ri3 = Convert.ToDecimal(r["CPFEE"]);
                        sumCPFEEAll += ri3;

                        decimal ri4 = Convert.ToDecimal(r["CPFER"]);
                        sumCPFERAll += ri4;

                        decimal ri5 = Convert.ToDecimal(r["NetPay"]);
                        sumNetPayAll += ri5;

                        decimal ri6 = Convert.ToDecimal(r["FWL"]);
                        sumFWLAll += ri6;

                        decimal ri7 = Convert.ToDecimal(r["SDF"]);
                        sumSDFAll += ri7;

                        decimal ri8 = Convert.ToDecimal(r["GrossWage"]);
                        sumGrossWageAll += ri8;

                        decimal ri9 = Convert.ToDecimal(r["Allowances"]);
                        sumAllowancesAll += ri9;

                        decimal ri10 = Convert.ToDecimal(r["Deductions"]);
                        sumDeductionsAll += ri10;

                        decimal ri11 = Convert.ToDecimal(r["Bonus"]);
                        sumBonusAll += ri11;

                        decimal ri12 = Convert.ToDecimal(r["Shift_RestDay"]);
                        sumShiftRestDayAll += ri12;

                        decimal ri13 = Convert.ToDecimal(r["Shift"]);
                        sumShiftAll += ri13;

                        decimal ri14 = Convert.ToDecimal(r["RestDay"]);
                        sumRestDayAll += ri14;

                        decimal ri15 = Convert.ToDecimal(r["CPFWage"]);
                        sumCPFWagesAll += ri15;

                        decimal ri16 = Convert.ToDecimal(r["NSP"]);
                        sumNSPAll += ri16;

                        // CPFWage is summed a second time into its own total, which is written to
                        // CPFWAGE1. Both company columns therefore end up with the same value.
                        decimal ri17 = Convert.ToDecimal(r["CPFWage"]);
                        sumCPFWage1All += ri17;

                        decimal ri18 = Convert.ToDecimal(r["CDAC"]);
                        sumCDACAll += ri18;

                        decimal ri19 = Convert.ToDecimal(r["EUCF"]);
                        sumEUCFAll += ri19;

                        decimal ri20 = Convert.ToDecimal(r["SINDA"]);
                        sumSINDAAll += ri20;

                        decimal ri21 = Convert.ToDecimal(r["MOSQ"]);
                        sumMOSQAll += ri21;

                        decimal ri22 = Convert.ToDecimal(r["MSO"]);
                        sumMSOAll += ri22;
                    }
                    // Overwrites the first company-total row with the sums of the filtered
                    // transaction rows, so the company line matches the groups kept above. cmpDt
                    // needs at least one row and every column named here, otherwise the assignment
                    // throws.
                    cmpDt.Rows[0]["BASIC"] = sumBasicAll;
                    cmpDt.Rows[0]["NPL"] = sumNplAll;
                    cmpDt.Rows[0]["OT"] = sumOtAll;
                    cmpDt.Rows[0]["CPFEE"] = sumCPFEEAll;
                    cmpDt.Rows[0]["CPFER"] = sumCPFERAll;
                    cmpDt.Rows[0]["NetPay"] = sumNetPayAll;
                    cmpDt.Rows[0]["FWL"] = sumFWLAll;
                    cmpDt.Rows[0]["SDF"] = sumSDFAll;
                    // The company figure rounds the total, not each group. For example, two groups
                    // with SDF 0.5 each show 0 and 0 per group under half-to-even rounding, while
                    // the company shows Math.Round(1.0) = 1.
                    cmpDt.Rows[0]["ActualSDF"] = Math.Round(sumSDFAll);
                    cmpDt.Rows[0]["GrossWage"] = sumGrossWageAll;
                    cmpDt.Rows[0]["Allowances"] = sumAllowancesAll;
                    cmpDt.Rows[0]["Deductions"] = sumDeductionsAll;
                    cmpDt.Rows[0]["Bonus"] = sumBonusAll;
                    cmpDt.Rows[0]["ShiftRestDay"] = sumShiftRestDayAll;
                    cmpDt.Rows[0]["Shift"] = sumShiftAll;
                    cmpDt.Rows[0]["RestDay"] = sumRestDayAll;
                    cmpDt.Rows[0]["CPFWage"] = sumCPFWagesAll;
                    cmpDt.Rows[0]["NSP"] = sumNSPAll;
                    cmpDt.Rows[0]["CPFWAGE1"] = sumCPFWage1All;
                    cmpDt.Rows[0]["CDAC"] = sumCDACAll;
                    cmpDt.Rows[0]["EUCF"] = sumEUCFAll;
                    cmpDt.Rows[0]["SINDA"] = sumSINDAAll;
                    cmpDt.Rows[0]["MOSQ"] = sumMOSQAll;
                    cmpDt.Rows[0]["MSO"] = sumMSOAll;


                    // Company allowance and deduction amounts that have a description are reset to
                    // zero before being rebuilt from the filtered per-group rows. Groups removed
                    // above therefore no longer count toward the company totals.
                    foreach (DataRow r in CompanyAmountTable.Rows)
                    {
                        if (!string.IsNullOrEmpty(r["AllowDescription"].ToString()) && !string.IsNullOrEmpty(r["AllowAmount"].ToString()))
                        {
                            r["AllowAmount"] = 0;
                        }
                        if (!string.IsNullOrEmpty(r["DeductDescription"].ToString()) && !string.IsNullOrEmpty(r["DeductAmount"].ToString()))
                        {
                            r["DeductAmount"] = 0;
                        }
                    }

                    decimal sumAllowanceAmount = 0;
                    decimal sumDeductAmount = 0;
                    // Each per-group row's allowance amount is added to every company row with the
                    // same description and IsFund value. For example, "Transport" 50 in group A
                    // and 30 in group B makes the company "Transport" 0 + 50 + 30 = 80. Company
                    // rows with an empty description are skipped, so group rows with an empty
                    // allowance side match nothing.
                    foreach (DataRow r in AMTemptable.Rows)
                    {
                        if (r["AllowDescription"] == r["AllowDescription"] && r["AllowIsFund"].ToString() == r["AllowIsFund"].ToString())
                        {
                            if (!string.IsNullOrEmpty(r["AllowDescription"].ToString()) && !string.IsNullOrEmpty(r["AllowAmount"].ToString()))
                            {
                                sumAllowanceAmount = Convert.ToDecimal(r["AllowAmount"]);
                            }
                        }
                        foreach(DataRow r1 in CompanyAmountTable.Rows)
                        {
                            if (!string.IsNullOrEmpty(r1["AllowDescription"].ToString()) && !string.IsNullOrEmpty(r1["AllowAmount"].ToString()))
                            {
                                if (r["AllowDescription"].ToString() == r1["AllowDescription"].ToString() && r["AllowIsFund"].ToString() == r1["AllowIsFund"].ToString())
                                {
                                    decimal sumComAllow = Convert.ToDecimal(r1["AllowAmount"]);
                                    r1["AllowAmount"] = sumComAllow + sumAllowanceAmount;
                                }
                            }
                        }
                    }



                    // The same rebuild for deductions: company deduction amounts become the sum of
                    // the per-group deduction amounts with the same description and IsFund value.
                    foreach (DataRow r in AMTemptable.Rows)
                    {
                        if (r["DeductDescription"] == r["DeductDescription"] && r["DeductIsFund"].ToString() == r["DeductIsFund"].ToString())
                        {
                            if (!string.IsNullOrEmpty(r["DeductDescription"].ToString()) && !string.IsNullOrEmpty(r["DeductAmount"].ToString()))
                            {
                                sumDeductAmount = Convert.ToDecimal(r["DeductAmount"]);
                            }
                        }
                        foreach (DataRow r1 in CompanyAmountTable.Rows)
                        {
                            if (!string.IsNullOrEmpty(r1["DeductDescription"].ToString()) && !string.IsNullOrEmpty(r1["DeductAmount"].ToString()))
                            {
                                if (r["DeductDescription"].ToString() == r1["DeductDescription"].ToString() && r["DeductIsFund"].ToString() == r1["DeductIsFund"].ToString())
                                {
                                    decimal sumComDeduct = Convert.ToDecimal(r1["DeductAmount"]);
                                    r1["DeductAmount"] = sumComDeduct + sumDeductAmount;
                                }
                            }
                        }
                    }
                }

                // The count tables are added after the SINGAPORE step, for every country.
                cntDt.TableName = "AllEmployeeCount";
                ReportData.Tables.Add(cntDt);
                cntDT1.TableName = "AllDepartmentCount";
                ReportData.Tables.Add(cntDT1);

                cntDT2.TableName = "TheWholeEmployeeCount";
                ReportData.Tables.Add(cntDT2);

                DataRow drowstc;
                drowstc = cstDT.NewRow();
                // Counts the distinct GB1 values left in the transaction table. For example, five
                // rows spread over groups "A" and "B" give 2, and an empty or null table gives 0.
                drowstc["COSTCTR_COUNT"] = (trxdt != null && trxdt.Rows.Count > 0) ? new DataView(trxdt).ToTable(true, new string[] { "GB1" }).Rows.Count : 0;

                cstDT.Rows.Add(drowstc);
                ReportData.Tables.Add(cstDT);

                DataRow drowstc1;
                drowstc1 = cntGrossDT.NewRow();
                // The head count is the number of transaction rows left after any SINGAPORE
                // filtering, and 0 when the table is null or empty.
                drowstc1["EMP_GROSS_HEADCOUNT"] = (trxdt != null && trxdt.Rows.Count > 0) ? trxdt.Rows.Count : 0;
                cntGrossDT.Rows.Add(drowstc1);
                ReportData.Tables.Add(cntGrossDT);


            }
            catch (Exception ex)
            {
                GL gl = new GL();
                Lorrerex.eSolution.ePayroll.DAL.GLErrorLogDAL glerrorlogdal = new Lorrerex.eSolution.ePayroll.DAL.GLErrorLogDAL();
                glerrorlogdal.GLErrorLog_Insert(ex.StackTrace.Substring(ex.StackTrace.LastIndexOf(@":line") + 5).ToString(), dbconn);
                throw ex;
            }
            // Reached only when no exception occurred. The DataSet then holds every table added on
            // the branch that ran.
            return ReportData;
        }
        #endregion
    }
}
