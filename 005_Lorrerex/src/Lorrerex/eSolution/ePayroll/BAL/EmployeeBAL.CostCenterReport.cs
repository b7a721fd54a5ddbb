using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.eSolution.ePayroll.Class;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {

        /// <summary>
        /// Returns a DataSet whose tables the report layer finds by name. emplst must hold at least
        /// two entries, because emplst[0] and emplst[1] give the from and to employee. deplst[0]
        /// and cstlst[0] supply the department and cost-centre filter codes. Shorter lists throw
        /// ArgumentOutOfRangeException inside the try block, and that exception is logged and
        /// rethrown. The newer path returns GLERRORLOG, dtDetail, dtADDetail, dtCompanyTotal and
        /// dtCompanyTotalAD. The other path returns EMPTABLE for detail reports only, then
        /// GLERRORLOG, Transaction, AllowanceAndDeduction, the count tables, the company tables and
        /// GBSummary.
        /// </summary>
        public System.Data.DataSet GetCostCenterReport(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken)
        {
            // The token is built on every call, but it is only used when zo still has to be
            // opened.
            DbToken pdt = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL eDAL = new EmployeeDAL();
            ESETUP0DAL setupDAL = new ESETUP0DAL();
            DataSet dsDetailReport = new DataSet();
            bool boolMultiLevelCostCentre = false;
            int intNoOfcolumn = 0;
            int intNoOfFund = 0;
            string isf = string.Empty;

            // zo is opened once and then reused by later calls on the same instance. Both branches
            // copy the token's IsEncrypt flag onto zo, because Query.Decrypt and the IsEncrypt
            // parameters below read zo.IsEncrypt. A later call made with a different token
            // therefore still gets its own flag.
            if (zo == null)
            {
                OpenDB(pdt);
                zo.IsEncrypt = accesstoken.IsEncrypt;
            }
            else
            {
                zo.IsEncrypt = accesstoken.IsEncrypt;
            }

            // This read happens before the try block, so a failure here reaches the caller without
            // being written to the GL error log. Only the exact text 1 selects the newer path. Any
            // other value, including an empty one, runs the longer path in the else branch.
            string Custom1 = setupDAL.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "CostCentreReport_New" }, zo);


            try
            {
                // This is set once on zo before the first query, so every DAL call that follows in
                // this method receives zo with this value.
                zo.Timeout = 0;
                GLErrorLogDAL glerrLogDAL = new GLErrorLogDAL();
                // This runs before any report query. GLErrorLogReport_GetAll is called only after
                // the queries, so the GLERRORLOG table in the result is read after this method's
                // own queries have run.
                glerrLogDAL.GLErrorLog_Delete(zo);

                if (Custom1 == "1")
                {
                    // groupBy2 stays empty unless the trimmed GroupBy2 matches one of the five
                    // names. An unmatched name still reaches the DAL unchanged through GB2CODE,
                    // while GB2CAT is sent empty.
                    String groupBy2 = string.Empty;
                    #region normal

                    if (reportUtil.GroupBy2 != string.Empty)
                    {
                        switch (reportUtil.GroupBy2.Trim())
                        {
                            case "DEPARTMENT":
                                groupBy2 = "DEP";
                                break;

                            case "CATEGORY":
                                groupBy2 = "CAT";
                                break;

                            // Both spellings are normalised. reportUtil.GroupBy2 itself is
                            // rewritten to COST_CENTRE, so both GB2CODE and the caller see that
                            // form. For example, COST CENTER gives GB2CAT CST and GB2CODE
                            // COST_CENTRE.
                            case "COSTCENTER":
                            case "COST CENTER":
                                reportUtil.GroupBy2 = "COST_CENTRE";
                                groupBy2 = "CST";
                                break;

                            case "COMPANY":
                                groupBy2 = "COM";
                                break;

                            case "SECTION":
                                groupBy2 = "SEC";
                                break;
                        }
                    }

                    // These empty tables are placeholders, and each one is replaced by the table
                    // its DAL query returns.
                    DataTable dtDetail = new DataTable();
                    DataTable dtADDetail = new DataTable();
                    DataTable dtCompanyTotal = new DataTable();

                    DataTable dtCompanyTotalAD = new DataTable();
                    string EmployeeIn = GetEmployeeInQuery(period.Value, emplst[0].Value, emplst[1].Value, query);
                    // One dictionary feeds all four _New queries, so they all apply the same
                    // filters. Each key is added exactly once, because Dictionary.Add throws on a
                    // repeated key. The key spelling, with or without the @ prefix, has to match
                    // the name the DAL reads.
                    Dictionary<string, object> paraParameters = new Dictionary<string, object>();
                    paraParameters.Add("FromEmployee", emplst[0].Value);
                    paraParameters.Add("ToEmployee", emplst[1].Value);
                    paraParameters.Add("FROMTODEP", deplst[0].Code);
                    paraParameters.Add("FROMTOCST", cstlst[0].Code);
                    paraParameters.Add("Period", period.Value);
                    paraParameters.Add("Cycle", cycle.sCycle);
                    paraParameters.Add("@HideWage", query.WQuery);
                    paraParameters.Add("@XQuery", query.XQuery);
                    paraParameters.Add("@UQuery", query.UQuery);
                    paraParameters.Add("GB2CAT", groupBy2);
                    paraParameters.Add("GB2CODE", reportUtil.GroupBy2);
                    paraParameters.Add("strOrderBy", reportUtil.OrderBy);
                    paraParameters.Add("IncludePayItem", reportUtil.IsNonPayItem);
                    paraParameters.Add("isEncrypt", zo.IsEncrypt);
                    // In this path ZeroPayFilter carries the boolean option itself. The older path
                    // below sends a ready-made SQL fragment under the same key.
                    paraParameters.Add("ZeroPayFilter", reportUtil.PrintZeroPayEmployee);

                    // An exact match on D picks the detail query. Any other value, including
                    // lower-case d or D with surrounding spaces, gets the summary query.
                    if (reportUtil.ReportType == "D")

                        dtDetail = eDAL.GetCostCentreDetailGroupBy_New(paraParameters, zo);

                    else
                        dtDetail = eDAL.GetCostCentreSummaryGroupBy_New(paraParameters, zo);

                    // The three remaining queries run for both report types with the same
                    // parameters, so their tables do not depend on ReportType.
                    dtADDetail = eDAL.GetCostCentreADDetailGroupBy_New(paraParameters, zo);
                    dtCompanyTotal = eDAL.GetCostCentreCompanyTotalDetail_New(paraParameters, zo);

                    dtCompanyTotalAD = eDAL.GetCostCentreCompanyTotalAD_New(paraParameters, zo);

                    // ErrMsg is checked only after all four queries, so a failure in an earlier
                    // call does not stop the later ones. A non-empty message becomes an exception
                    // and goes through the catch block below.
                    if (!string.IsNullOrEmpty(zo.ErrMsg)) throw new Exception(zo.ErrMsg);

                    // The names are fixed so the report layer can find each table by name.
                    // DataSet.Tables.Add throws DuplicateNameException if two tables in the set
                    // share a name.
                    dtDetail.TableName = "dtDetail";
                    dtADDetail.TableName = "dtADDetail";
                    dtCompanyTotal.TableName = "dtCompanyTotal";
                    dtCompanyTotalAD.TableName = "dtCompanyTotalAD";

                    DataTable dtGLErrorLog = glerrLogDAL.GLErrorLogReport_GetAll(zo);
                    dtGLErrorLog.TableName = "GLERRORLOG";
                    // GLERRORLOG is added first, ahead of the four data tables, so it is the first
                    // table in this path's DataSet.
                    dsDetailReport.Tables.Add(dtGLErrorLog);

                    dsDetailReport.Tables.Add(dtDetail);
                    dsDetailReport.Tables.Add(dtADDetail);
                    dsDetailReport.Tables.Add(dtCompanyTotal);
                    dsDetailReport.Tables.Add(dtCompanyTotalAD);

                    #endregion

                }
                else
                {
                    // This stays empty when PrintZeroPayEmployee is false. Its only use is as an
                    // argument to OpenEmployeeTableByFilter further down.
                    string strWhereZeroPayFilter = string.Empty;
                    if (reportUtil.PrintZeroPayEmployee)
                    {
                        // The text defines a CTE named ZEROEMP. Five correlated subqueries over
                        // P_HTRX sum the AMT_EE expression produced by Query.Decrypt for the same
                        // employee, period, cycle and trial-run flag. GROSS_WAGE, NETT_WAGE and
                        // BASIC sum their own paycodes. TOTAL_ALLOWANCE sums positive ALLOW rows
                        // whose paycode does not contain BONU, and TOTAL_DEDUCTION sums negative
                        // ALLOW rows. The outer query keeps non-trial rows of the given period,
                        // with the listed fixed and leave paycodes excluded.
                        strWhereZeroPayFilter = @"WITH ZEROEMP
 AS 
( 
    SELECT * FROM
    (
       SELECT EMPCODE,SUM(GROSS_WAGE)GROSS_WAGE,SUM(TOTAL_ALLOWANCE)TOTAL_ALLOWANCE,
       SUM(TOTAL_DEDUCTION)TOTAL_DEDUCTION,SUM(NETT_WAGE)NETT_WAGE,SUM([BASIC])[BASIC] 
       FROM
       (
           SELECT DISTINCT P.EMPCODE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'GROSS_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) GROSS_WAGE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE NOT LIKE '%BONU%' AND TRANSTYPE = 'ALLOW' AND AMT_EE>0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_ALLOWANCE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND TRANSTYPE = 'ALLOW' AND AMT_EE< 0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_DEDUCTION,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'NETT_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) NETT_WAGE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'BASIC' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) [BASIC]
           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + period.Year + @"'
           WHERE EMPLOYEE.EMP_NO=P.EMPCODE
           AND P.PERIOD='" + period.Value + @"'
           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')
           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') 
";

                        // Single quotes in the employee codes are doubled so each code stays
                        // inside its SQL literal. The department code is inserted as-is between
                        // the IN parentheses, so deplst[0].Code must already be valid list text.
                        strWhereZeroPayFilter = strWhereZeroPayFilter + @"           AND P.EMPCODE >= '" + emplst[0].Value.Replace("'", "''") + "' AND P.EMPCODE <= '" + emplst[1].Value.Replace("'", "''") + @"' 
           AND EMPLOYEE.DEPARTMENT_CODE IN (" + deplst[0].Code + ")";
                        // The wage-hiding, user and extra fragments are appended raw after the
                        // cycle test, so each non-empty fragment has to start with its own
                        // connector. In UQuery, EMPSERV is replaced with P so its column
                        // references point at the P_HTRX alias used here.
                        strWhereZeroPayFilter = strWhereZeroPayFilter + @"and P.CYCLE in ('" + cycle.sCycle + "') " + query.WQuery + query.UQuery.Replace("EMPSERV", "P") + query.XQuery;
                        // After the per-employee sums are grouped by EMPCODE, only employees whose
                        // five totals are all zero stay in ZEROEMP. For example, an employee with
                        // GROSS_WAGE 0 but BASIC 500 is left out.
                        strWhereZeroPayFilter = strWhereZeroPayFilter + @"        )A
       GROUP BY EMPCODE
    )Result
WHERE (GROSS_WAGE = 0 AND TOTAL_ALLOWANCE = 0 AND TOTAL_DEDUCTION = 0 AND NETT_WAGE = 0 AND [BASIC]=0)
)";
                    }

                    // GroupBy1 has no SECTION case, so GroupBy1 SECTION leaves groupBy1 empty.
                    // After the overwrite further down, that sends the run to the single-level
                    // branch.
                    string groupBy1 = string.Empty, groupBy2 = string.Empty, strAmountQuery = string.Empty, strEmployeeNameQuery = string.Empty;
                    if (reportUtil.GroupBy1 != string.Empty)
                    {
                        switch (reportUtil.GroupBy1.Trim())
                        {
                            case "DEPARTMENT":
                                groupBy1 = "DEP";
                                break;

                            case "CATEGORY":
                                groupBy1 = "CAT";
                                break;

                            case "COSTCENTER":
                            case "COST CENTER":
                                // The rewrite happens before Code1 is built from
                                // reportUtil.GroupBy1, so Code1 becomes EMPSERV.COST_CENTRE and
                                // not EMPSERV.COST CENTER.
                                reportUtil.GroupBy1 = "COST_CENTRE";
                                groupBy1 = "CST";
                                break;

                            case "COMPANY":
                                groupBy1 = "COM";
                                break;
                        }
                    }

                    if (reportUtil.GroupBy2 != string.Empty)
                    {
                        // This mapping matches the newer path, including SECTION. It runs again
                        // here because the two paths do not share their local variables.
                        switch (reportUtil.GroupBy2.Trim())
                        {
                            case "DEPARTMENT":
                                groupBy2 = "DEP";
                                break;

                            case "CATEGORY":
                                groupBy2 = "CAT";
                                break;

                            case "COSTCENTER":
                            case "COST CENTER":
                                reportUtil.GroupBy2 = "COST_CENTRE";
                                groupBy2 = "CST";
                                break;

                            case "COMPANY":
                                groupBy2 = "COM";
                                break;

                            case "SECTION":
                                groupBy2 = "SEC";
                                break;
                        }
                    }

                    // Holds allowances, deductions and contributions side by side per GB1 group.
                    // Row n of a group carries that group's nth allowance, nth deduction and nth
                    // contribution. Columns with no nth entry stay null.
                    DataTable dtAllowanceAndDeduction = new DataTable("AllowanceAndDeduction");

                    dtAllowanceAndDeduction.Columns.Add("AllowDescription");
                    dtAllowanceAndDeduction.Columns.Add("AllowAmount", typeof(double));
                    dtAllowanceAndDeduction.Columns.Add("AllowIsFund");
                    dtAllowanceAndDeduction.Columns.Add("DeductDescription");
                    dtAllowanceAndDeduction.Columns.Add("DeductAmount", typeof(double));
                    dtAllowanceAndDeduction.Columns.Add("DeductIsFund");
                    dtAllowanceAndDeduction.Columns.Add("GB1");

                    // Only MALAYSIA and INDONESIA get contribution columns. The pivot loops for
                    // other countries never write ContriDescription or ContriAmount, because those
                    // columns would not exist.
                    if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                    {
                        dtAllowanceAndDeduction.Columns.Add("ContriDescription");
                        dtAllowanceAndDeduction.Columns.Add("ContriAmount", typeof(double));
                    }

                    // This has the same side-by-side layout as the per-group table, but without
                    // GB1, and is filled from the company-wide allowance, deduction and
                    // contribution queries.
                    DataTable dtCompanyTotalAllowAndDeduct = new DataTable("CompanyTotalAllowAndDeduct");
                    dtCompanyTotalAllowAndDeduct.Columns.Add("AllowDescription");
                    dtCompanyTotalAllowAndDeduct.Columns.Add("AllowAmount", typeof(double));
                    dtCompanyTotalAllowAndDeduct.Columns.Add("AllowIsFund");
                    dtCompanyTotalAllowAndDeduct.Columns.Add("DeductDescription");
                    dtCompanyTotalAllowAndDeduct.Columns.Add("DeductAmount", typeof(double));
                    dtCompanyTotalAllowAndDeduct.Columns.Add("DeductIsFund");

                    if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                    {
                        dtCompanyTotalAllowAndDeduct.Columns.Add("ContriDescription");
                        dtCompanyTotalAllowAndDeduct.Columns.Add("ContriAmount", typeof(double));
                    }

                    // Most of these tables are replaced by DAL results. That is why their names
                    // are set again just before they are added to the DataSet.
                    DataTable dtTransaction = new DataTable("Transaction");
                    DataTable dtMainCount = new DataTable("MainCount");
                    DataTable dtSubCount = new DataTable("SubCount");
                    DataTable dtSubCount2 = new DataTable("SubCount2");
                    DataTable dtAllowance = new DataTable("Allowance");
                    DataTable dtDeduction = new DataTable("Deduction");
                    DataTable dtContribution = new DataTable("Contribution");
                    DataTable dtCompanyTotal = new DataTable("CompanyTotal");
                    DataTable dtCompanyTotalAllowance = new DataTable("CompanyTotalAllowance");
                    DataTable dtCompanyTotalDeduction = new DataTable("CompanyTotalDeduction");
                    DataTable dtCompanyTotalContribution = new DataTable("CompanyTotalContribution");
                    DataTable dtAllEmployeeCount = new DataTable("AllEmployeeCount");
                    DataTable dtAllDepartmentCount = new DataTable("AllDepartmentCount");
                    DataTable dtTheWholeEmployeeCount = new DataTable("TheWholeEmployeeCount");
                    // GBSummary is filled only for SINGAPORE, but it is added to the DataSet for
                    // every country. Other countries get it with its columns and no rows.
                    DataTable dtGBSummary = new DataTable("GBSummary");
                    dtGBSummary.Columns.Add("GB1");
                    dtGBSummary.Columns.Add("sumBasic", typeof(decimal));
                    dtGBSummary.Columns.Add("sumNpl", typeof(decimal));
                    dtGBSummary.Columns.Add("sumOt", typeof(decimal));
                    dtGBSummary.Columns.Add("sumShiftRestDay", typeof(decimal));
                    dtGBSummary.Columns.Add("sumBonus", typeof(decimal));
                    dtGBSummary.Columns.Add("sumAllowances", typeof(decimal));
                    dtGBSummary.Columns.Add("sumGrossWage", typeof(decimal));
                    dtGBSummary.Columns.Add("sumDeductions", typeof(decimal));
                    dtGBSummary.Columns.Add("sumCPFEE", typeof(decimal));
                    dtGBSummary.Columns.Add("sumNettPay", typeof(decimal));
                    dtGBSummary.Columns.Add("sumCPFER", typeof(decimal));
                    dtGBSummary.Columns.Add("sumFWL", typeof(decimal));
                    dtGBSummary.Columns.Add("sumSDF", typeof(decimal));
                    dtGBSummary.Columns.Add("sumCPFWages", typeof(decimal));
                    dtGBSummary.Columns.Add("sumActualSDF", typeof(decimal));


                    // Both tables get exactly one row near the end of the method, built from
                    // dtTransaction.
                    DataTable dtTotalCostCenterCount = new DataTable("TotalCostCenterCount");
                    dtTotalCostCenterCount.Columns.Add("COSTCTR_COUNT");

                    DataTable dtAllEmployeeGrossHeadCount = new DataTable("AllEmployeeGrossHeadCount");
                    dtAllEmployeeGrossHeadCount.Columns.Add("EMP_GROSS_HEADCOUNT");
                    dtAllEmployeeGrossHeadCount.Columns.Add("EMP_TOTAL_PERCENT");



                    // queryParameters feeds the transaction queries and the sub-count queries, so
                    // it is the only dictionary here that carries both grouping levels and the
                    // ordering.
                    Dictionary<string, object> queryParameters = new Dictionary<string, object>();
                    queryParameters.Add("FromEmployee", emplst[0].Value);
                    queryParameters.Add("ToEmployee", emplst[1].Value);
                    queryParameters.Add("FROMTODEP", deplst[0].Code);
                    queryParameters.Add("FROMTOCST", cstlst[0].Code);
                    // When PrintZeroPayEmployee is true, the fragment keeps a row only if at least
                    // one of GrossWage, NetPay, Allowances, Deductions or BASIC on alias A is
                    // non-zero. For example, an employee with all five at zero is dropped. When
                    // the option is false, the value is an empty string and nothing is filtered.
                    if (reportUtil.PrintZeroPayEmployee == false)
                    { queryParameters.Add("ZeroPayFilter", ""); }
                    else { queryParameters.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.[BASIC] <> 0)"); }
                    queryParameters.Add("Period", period.Value);
                    queryParameters.Add("@HideWage", query.WQuery);
                    queryParameters.Add("@XQuery", query.XQuery);
                    queryParameters.Add("@UQuery", query.UQuery);
                    queryParameters.Add("Cycle", cycle.sCycle);
                    // Code1 and Code2 use the grouping names, while CodeType1 and CodeType2 use
                    // the short codes. They must be built before reportUtil.GroupBy1 and GroupBy2
                    // are overwritten below. For example, DEPARTMENT gives Code1
                    // EMPSERV.DEPARTMENT and CodeType1 DEP.
                    queryParameters.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);
                    queryParameters.Add("Code2", "EMPSERV." + reportUtil.GroupBy2);
                    queryParameters.Add("CodeType2", groupBy2);
                    queryParameters.Add("CodeType1", groupBy1);
                    queryParameters.Add("strOrderby", reportUtil.OrderBy);
                    queryParameters.Add("IsEncrypt", zo.IsEncrypt);
                    queryParameters.Add("IncludePayItem", reportUtil.IsNonPayItem);
                    // Only SINGAPORE passes the multi-level cost-centre setting. For other
                    // countries the key is absent, not empty.
                    if (reportUtil.Country == "SINGAPORE") queryParameters.Add("multiLevelCST", reportUtil.multi_level_costctr);
                        queryParameters.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);

                    // dodParameters feeds the per-group allowance, deduction and contribution
                    // queries. It carries only the first grouping level, which the pivot below
                    // reads back as GB1.
                    Dictionary<string, object> dodParameters = new Dictionary<string, object>();
                    dodParameters.Add("FromEmployee", emplst[0].Value);
                    dodParameters.Add("ToEmployee", emplst[1].Value);
                    dodParameters.Add("FROMTODEP", deplst[0].Code);
                    dodParameters.Add("FROMTOCST", cstlst[0].Code);
                    if (reportUtil.PrintZeroPayEmployee == false)
                    { dodParameters.Add("ZeroPayFilter", ""); }
                    else { dodParameters.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.[BASIC] <> 0)"); }
                    dodParameters.Add("Period", period.Value);
                    dodParameters.Add("Cycle", cycle.sCycle);
                    dodParameters.Add("@HideWage", query.WQuery);
                    dodParameters.Add("@XQuery", query.XQuery);
                    dodParameters.Add("@UQuery", query.UQuery);
                    dodParameters.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);
                    dodParameters.Add("CodeType1", groupBy1);
                    dodParameters.Add("IsEncrypt", zo.IsEncrypt);
                    dodParameters.Add("IncludePayItem", reportUtil.IsNonPayItem);
                        dodParameters.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);

                    // cptParameters feeds the company-wide contribution query, so it has no
                    // grouping or zero-pay keys.
                    Dictionary<string, object> cptParameters = new Dictionary<string, object>();
                    cptParameters.Add("FromEmployee", emplst[0].Value);
                    cptParameters.Add("ToEmployee", emplst[1].Value);
                    cptParameters.Add("FROMTODEP", deplst[0].Code);
                    cptParameters.Add("FROMTOCST", cstlst[0].Code);
                    cptParameters.Add("Period", period.Value);
                    cptParameters.Add("Cycle", cycle.sCycle);
                    cptParameters.Add("@HideWage", query.WQuery);
                    cptParameters.Add("@XQuery", query.XQuery);
                    cptParameters.Add("@UQuery", query.UQuery);
                    cptParameters.Add("IsEncrypt", zo.IsEncrypt);
                        cptParameters.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);

                    // cttParameters feeds the main count and the employee count queries. It has
                    // the first grouping level and the zero-pay fragment.
                    Dictionary<string, object> cttParameters = new Dictionary<string, object>();
                    cttParameters.Add("FromEmployee", emplst[0].Value);
                    cttParameters.Add("ToEmployee", emplst[1].Value);
                    cttParameters.Add("FROMTODEP", deplst[0].Code);
                    cttParameters.Add("FROMTOCST", cstlst[0].Code);
                    if (reportUtil.PrintZeroPayEmployee == false)
                    { cttParameters.Add("ZeroPayFilter", ""); }
                    else { cttParameters.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0  OR A.[BASIC] <> 0)"); }
                    cttParameters.Add("Period", period.Value);
                    cttParameters.Add("Cycle", cycle.sCycle);
                    cttParameters.Add("@HideWage", query.WQuery);
                    cttParameters.Add("@XQuery", query.XQuery);
                    cttParameters.Add("@UQuery", query.UQuery);
                    cttParameters.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);
                    cttParameters.Add("CodeType1", groupBy1);
                    cttParameters.Add("IsEncrypt", zo.IsEncrypt);
                    cttParameters.Add("IncludePayItem", reportUtil.IsNonPayItem);
                        cttParameters.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);

                    // ctcpParameters feeds the company total, the company allowance and deduction
                    // totals, the department count and the whole-employee count. Keys are added to
                    // it and removed from it between those calls.
                    Dictionary<string, object> ctcpParameters = new Dictionary<string, object>();
                    ctcpParameters.Add("FromEmployee", emplst[0].Value);
                    ctcpParameters.Add("ToEmployee", emplst[1].Value);
                    ctcpParameters.Add("FROMTODEP", deplst[0].Code);
                    ctcpParameters.Add("FROMTOCST", cstlst[0].Code);
                    ctcpParameters.Add("Period", period.Value);
                    ctcpParameters.Add("Cycle", cycle.sCycle);
                    ctcpParameters.Add("@HideWage", query.WQuery);
                    ctcpParameters.Add("@XQuery", query.XQuery);
                    ctcpParameters.Add("@UQuery", query.UQuery);
                    ctcpParameters.Add("IsEncrypt", zo.IsEncrypt);
                    ctcpParameters.Add("IncludePayItem", reportUtil.IsNonPayItem);
                    // For SINGAPORE and INDONESIA this key is added with an empty value. It is
                    // removed again before the department count query.
                    if (reportUtil.Country == "SINGAPORE" || reportUtil.Country == "INDONESIA") ctcpParameters.Add("ExcludeFund", "");//Remove fund;
                    ctcpParameters.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);

                    Dictionary<string, object> ctctParameters = new Dictionary<string, object>();
                    ctctParameters.Add("FromEmployee", emplst[0].Value);
                    ctctParameters.Add("ToEmployee", emplst[1].Value);
                    ctctParameters.Add("FROMTODEP", deplst[0].Code);
                    ctctParameters.Add("FROMTOCST", cstlst[0].Code);
                    if (reportUtil.PrintZeroPayEmployee == false)
                    { ctctParameters.Add("ZeroPayFilter", ""); }
                    else { ctctParameters.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.[BASIC] <> 0)"); }
                    ctctParameters.Add("Period", period.Value);
                    ctctParameters.Add("@HideWage", query.WQuery);
                    ctctParameters.Add("@XQuery", query.XQuery);
                    ctctParameters.Add("@UQuery", query.UQuery);
                    ctctParameters.Add("Cycle", cycle.sCycle);
                    ctctParameters.Add("Code1", "EMPSERV." + reportUtil.GroupBy1);
                    ctctParameters.Add("Code2", "EMPSERV." + reportUtil.GroupBy2);
                    ctctParameters.Add("CodeType2", groupBy2);
                    ctctParameters.Add("CodeType1", groupBy1);
                    ctctParameters.Add("strOrderby", reportUtil.OrderBy);
                    ctctParameters.Add("IsEncrypt", zo.IsEncrypt);
                        ctctParameters.Add("@MultiCurrency", reportUtil.MultiCurrencyFAMOUNT);

                    String strSqlQuery = string.Empty;
                    // The grouping names are kept here because reportUtil is overwritten with
                    // codes on the next lines. The single-level branch needs the names to rebuild
                    // Code1.
                    string groupByName1 = reportUtil.GroupBy1, groupByName2 = reportUtil.GroupBy2;

                    // From here on reportUtil holds the short codes, such as DEP or CST, for
                    // OpenEmployeeTableByFilter and every later test, and the caller's object
                    // keeps them too. A name that matched no case becomes empty, which changes
                    // which branch runs below.
                    reportUtil.GroupBy1 = groupBy1;
                    reportUtil.GroupBy2 = groupBy2;

                    // This loads the employee rows for the filters. The ZEROEMP text is passed
                    // along, and is empty when PrintZeroPayEmployee is false.
                    DataTable dtEmployee = eDAL.OpenEmployeeTableByFilter(period, cycle, reportUtil,
                deplst, emplst, cstlst, query, strWhereZeroPayFilter, zo);

                    // The employee list query text is computed once and shared by the non-Malaysia
                    // count queries and the Indonesian contribution queries.
                    string EmployeeIn = GetEmployeeInQuery(period.Value, emplst[0].Value, emplst[1].Value, query);

                    // Both levels set, after the mapping to codes, takes the two-level GB2
                    // queries. If either level is empty, the single-level GB1 queries run in the
                    // else branch.
                    if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                    {
                        // The report type is trimmed here, so a padded D still picks the detail
                        // transaction query.
                        if (reportUtil.ReportType.Trim() == "D")
                            dtTransaction = eDAL.GetCostCenter_Protrait_Detail_Trx_GB2(queryParameters, zo);
                        else
                            dtTransaction = eDAL.GetCostCenter_Protrait_Trx_GB2(queryParameters, zo);

                        if (reportUtil.ReportType.ToString() == "D")
                        {
                            reportUtil.GroupBy1 = groupBy1;
                            reportUtil.GroupBy2 = groupBy2;

                            // PAYMENT_LABEL and PAYMENT exist only in detail reports, and only
                            // these detail rows are shown next to the transactions in EMPTABLE.
                            dtEmployee.Columns.Add("PAYMENT_LABEL", typeof(string));
                            dtEmployee.Columns.Add("PAYMENT", typeof(string));
                            // Each employee row costs three DAL calls: two payment lookups and the
                            // PYM lookup. The time taken grows with the number of employees in the
                            // range.
                            for (int i = 0; i < dtEmployee.Rows.Count; i++)
                            {
                                var drCheck = dtEmployee.Rows[i];
                                if (!string.IsNullOrEmpty(reportUtil.ReportType) && (reportUtil.ReportType.ToString() == "D"))
                                {
                                    DataTable dtResignedTermPayment = eDAL.GetPayrollPayment1(drCheck["EMP_NO"].ToString().Trim(), period, zo);
                                    DataTable dtRehiredPayment = eDAL.GetPayrollPayment2(drCheck["EMP_NO"].ToString().Trim(), period, zo);
                                    string currentPeriod = period.Value;
                                    string currentPeriodMonth = period.Month;
                                    string currentPeriodYear = period.Year;
                                    // These DateTime.Now values are only placeholders. Each date
                                    // is replaced from its own lookup table before it is compared
                                    // or printed, and it is read only when that table has a row.
                                    DateTime payEffectiveDateResignedTerm = DateTime.Now;
                                    DateTime progressionDateResignedTerm = DateTime.Now;
                                    DateTime payEffectiveDateReHired = DateTime.Now;
                                    DateTime progressionDateReHired = DateTime.Now;
                                    // The period bounds go through ConvertDateToLocalizeString and
                                    // back to DateTime. They serve as the inclusive window for the
                                    // new-hire test below.
                                    DateTime periodStartDateCheck = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(period.StartDate));
                                    DateTime periodEndDateCheck = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(period.EndDate));
                                    if (dtResignedTermPayment.Rows.Count > 0 || dtRehiredPayment.Rows.Count > 0)
                                    {
                                        if (dtResignedTermPayment.Rows.Count > 0)
                                        {
                                            // Only the first row of each lookup result is read, so
                                            // any further rows from the DAL have no effect on the
                                            // label.
                                            payEffectiveDateResignedTerm = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(dtResignedTermPayment.Rows[0]["PAY_EFFECTIVE_DATE"]));
                                            progressionDateResignedTerm = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(dtResignedTermPayment.Rows[0]["PROGRESSION_DATE"]));
                                        }
                                        if (dtRehiredPayment.Rows.Count > 0)
                                        {
                                            payEffectiveDateReHired = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(dtRehiredPayment.Rows[0]["PAY_EFFECTIVE_DATE"]));
                                            progressionDateReHired = Convert.ToDateTime(ConvertUtility.ConvertDateToLocalizeString(dtRehiredPayment.Rows[0]["PROGRESSION_DATE"]));
                                        }

                                        // RESIGNED, TERMINATED and PURGE count as leaving. FJOIN
                                        // and FSTART count as joining, but only when the pay
                                        // effective date falls inside the period. Any other code
                                        // leaves both columns untouched.
                                        if (dtResignedTermPayment.Rows.Count > 0)
                                        {
                                            if (dtResignedTermPayment.Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || dtResignedTermPayment.Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || dtResignedTermPayment.Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                            {
                                                // When the pay effective and progression dates are
                                                // equal, for example both on the 15th, the label is
                                                // **Resigned : and PAYMENT is the date with a
                                                // leading space. Otherwise only PAYMENT is set, to
                                                // **Last Payment : followed by the date in
                                                // dd/MM/yyyy form.
                                                if (DateTime.Compare(payEffectiveDateResignedTerm, progressionDateResignedTerm) == 0)
                                                {
                                                    drCheck["PAYMENT_LABEL"] = "**Resigned :";
                                                    drCheck["PAYMENT"] = " " + payEffectiveDateResignedTerm.ToString("dd/MM/yyyy");
                                                }
                                                else
                                                    drCheck["PAYMENT"] = "**Last Payment : " + payEffectiveDateResignedTerm.ToString("dd/MM/yyyy");
                                            }
                                            else if ((dtResignedTermPayment.Rows[0]["CODE"].ToString().Trim() == "FJOIN" || dtResignedTermPayment.Rows[0]["CODE"].ToString().Trim() == "FSTART") && (DateTime.Compare(payEffectiveDateResignedTerm, periodStartDateCheck) >= 0 && DateTime.Compare(payEffectiveDateResignedTerm, periodEndDateCheck) <= 0))
                                            {
                                                // This is reached only when the date lies between
                                                // the period start and end, both ends included. A
                                                // join effective on the period's first day counts,
                                                // and one effective the day after the period end
                                                // does not.
                                                drCheck["PAYMENT_LABEL"] = "**New Hired :";
                                                drCheck["PAYMENT"] = " " + payEffectiveDateResignedTerm.ToString("dd/MM/yyyy");
                                            }
                                            else
                                            {
                                                //do nothing
                                            }
                                        }
                                        // The rehire lookup is evaluated after the first lookup,
                                        // so for the fields it sets its result replaces what the
                                        // first lookup wrote.
                                        if (dtRehiredPayment.Rows.Count > 0)
                                        {
                                            if (dtRehiredPayment.Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || dtRehiredPayment.Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || dtRehiredPayment.Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                            {
                                                if (DateTime.Compare(payEffectiveDateReHired, progressionDateReHired) == 0)
                                                {
                                                    drCheck["PAYMENT_LABEL"] = "**Resigned :";
                                                    drCheck["PAYMENT"] = " " + payEffectiveDateReHired.ToString("dd/MM/yyyy");
                                                }
                                                else
                                                    drCheck["PAYMENT"] = "**Last Payment : " + payEffectiveDateReHired.ToString("dd/MM/yyyy");
                                            }
                                            else if ((dtRehiredPayment.Rows[0]["CODE"].ToString().Trim() == "FJOIN" || dtRehiredPayment.Rows[0]["CODE"].ToString().Trim() == "FSTART") && (DateTime.Compare(payEffectiveDateReHired, periodStartDateCheck) >= 0 && DateTime.Compare(payEffectiveDateReHired, periodEndDateCheck) <= 0))
                                            {
                                                drCheck["PAYMENT_LABEL"] = "**New Hired :";
                                                drCheck["PAYMENT"] = " " + payEffectiveDateReHired.ToString("dd/MM/yyyy");
                                            }
                                            else
                                            {
                                                //do nothing
                                            }
                                        }
                                    }

                                    // The PYM lookup runs for every employee row. Its result is
                                    // used only when PAYMENT already holds text, and a DBNull
                                    // PAYMENT converts to an empty string and is skipped.
                                    DataTable dtEmpPayrollReport = eDAL.GetPayrollReportPayment(drCheck["EMP_NO"].ToString().Trim(), zo);

                                    if (dtEmpPayrollReport.Rows.Count > 0 && !string.IsNullOrEmpty(drCheck["PAYMENT"].ToString()))
                                    {
                                        var drUpdate = drCheck;
                                        // The first column of the first row is appended after two
                                        // spaces, giving for example **Last Payment : date  **PYM
                                        // : value.
                                        drUpdate["PAYMENT"] = drUpdate["PAYMENT"].ToString() + "  **PYM : " + dtEmpPayrollReport.Rows[0][0].ToString();
                                    }
                                }
                            }
                            // Employees with no matching EMPCODE in dtTransaction are removed, so
                            // EMPTABLE lists only people who appear in the transaction table.
                            foreach (DataRow dr in dtEmployee.Rows)
                            {
                                // Single quotes are doubled because DataTable.Select parses this
                                // as a filter expression with quoted string literals.
                                DataRow[] selected = dtTransaction.Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                                if (selected.Length == 0)
                                {
                                    dr.Delete();
                                }
                            }
                            // AcceptChanges removes the rows that Delete marked, so the deleted
                            // employees are gone from the table added to the DataSet.
                            dtEmployee.AcceptChanges();
                            dtEmployee.TableName = "EMPTABLE";
                            // EMPTABLE goes into the DataSet here, before GLERRORLOG. In detail
                            // reports it is therefore the first table.
                            dsDetailReport.Tables.Add(dtEmployee);
                        }
                        // MALAYSIA runs skip the EmployeeIn key, so their count and company
                        // queries receive the dictionaries without it.
                        if (reportUtil.Country != "MALAYSIA")
                        {
                            cttParameters.Add("EmployeeIn", EmployeeIn);
                            ctcpParameters.Add("EmployeeIn", EmployeeIn);
                            ctctParameters.Add("EmployeeIn", EmployeeIn);
                        }

                        // The counts run while ZeroPayFilter is still in cttParameters, so they
                        // honour PrintZeroPayEmployee.
                        dtMainCount = eDAL.GetPayrollMainCount(cttParameters, zo);
                        dtSubCount = eDAL.GetCostCenterSubCount_GB2(queryParameters, zo);
                        // SubCount2 is filled only in the two-level branch. The single-level
                        // branch leaves it as an empty table named SubCount2.
                        dtSubCount2 = eDAL.GetCostCenterSubCount2_GB2(queryParameters, zo);
                        dtAllEmployeeCount = eDAL.GetPayrollEmployeeCountNew(cttParameters, zo);

                        // ZeroPayFilter is removed before the allowance and deduction queries, so
                        // those per-group lines include employees with zero pay even when
                        // PrintZeroPayEmployee is set.
                        dodParameters.Remove("ZeroPayFilter");
                        cttParameters.Remove("ZeroPayFilter");
                        dtAllowance = eDAL.GetCostCenterAllowance(dodParameters, zo);
                        dtDeduction = eDAL.GetCostCenterDeduction(dodParameters, zo);
                        string DAL_Method = string.Empty;

                        // Contributions are fetched only for MALAYSIA and INDONESIA.
                        // IncludePayItem is removed first, so the contribution query does not
                        // receive that key.
                        if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                        {
                            dodParameters.Remove("IncludePayItem");

                            // The DAL method name is passed as text: MALAYSIA uses the portrait
                            // contribution query, and INDONESIA uses the landscape one. INDONESIA
                            // also adds EmployeeIn, which dodParameters did not hold until now.
                            DAL_Method = reportUtil.Country == "MALAYSIA" ? "PayrollReport_Portrait_GetContribution" : "PayrollReport_Landscape2_GetContribution";
                            if (reportUtil.Country == "INDONESIA") dodParameters.Add("EmployeeIn", EmployeeIn);
                            dtContribution = eDAL.GetContribution(dodParameters, zo, DAL_Method);
                        }

                        // For the company total, company references in UQuery are switched from
                        // EMPSERV.COMPANY to P.COMPANY before the call.
                        ctcpParameters["@UQuery"] = query.UQuery.Replace("EMPSERV.COMPANY", "P.COMPANY").ToString();
                        dtCompanyTotal = eDAL.GetPayrollCompanyTotal(ctcpParameters, zo);

                        // This rebuilds from the original UQuery rather than from the rewritten
                        // value, so the allowance and deduction totals get the EMPSERV.COMPANY
                        // form.
                        ctcpParameters["@UQuery"] = query.UQuery.Replace("P.COMPANY", "EMPSERV.COMPANY").ToString();
                        dtCompanyTotalAllowance = eDAL.GetPayrollCompanyTotalAllowance(ctcpParameters, zo);
                        dtCompanyTotalDeduction = eDAL.GetPayrollCompanyTotalDeduction(ctcpParameters, zo);

                        if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                        {
                            ctcpParameters.Remove("IncludePayItem");
                            DAL_Method = reportUtil.Country == "MALAYSIA" ? "PayrollReport_Portrait_GetCompanyTotalContribution" : "PayrollReport_Landscape2_GetCompanyTotalContribution";
                            // For INDONESIA, the company contribution query gets the same
                            // EmployeeIn text as the other Indonesian queries. The DAL method is
                            // chosen as for the per-group contributions.
                            if (reportUtil.Country == "INDONESIA") cptParameters.Add("EmployeeIn", EmployeeIn);
                            dtCompanyTotalContribution = eDAL.GetCompanyTotalContribution(cptParameters, zo, DAL_Method);
                        }
                        // This lists employees whose decrypted amounts over BASIC, GROSS_WAGE,
                        // NETT_WAGE, TOTAL_ALLOWANCE and TOTAL_DEDUCTION add up to zero. The five
                        // codes are summed together into one AMOUNT. For example, BASIC 1000 and
                        // NETT_WAGE 800 give AMOUNT 1800, so that employee is not listed.
                        strSqlQuery = "SELECT DISTINCT EMPCODE FROM( SELECT EMPCODE,ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + ")," +
                            "0)AMOUNT FROM P_HTRX WHERE PERIOD = '" + period.Value + "' AND CYCLE IN ('" + cycle.sCycle + "') AND TRIAL_RUN <>'T' \r\n" +
                            " AND PAYCODE IN('BASIC','GROSS_WAGE','NETT_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION') GROUP BY EMPCODE  )A WHERE A.AMOUNT=0";

                        // ctcpParameters had no ZeroPayFilter key until now, so this Add cannot
                        // collide. When PrintZeroPayEmployee is true, the employees found by the
                        // subquery above are left out of the department and whole-employee counts.
                        ctcpParameters.Add("ZeroPayFilter", reportUtil.PrintZeroPayEmployee == true ? " AND EMPLOYEE.EMP_NO NOT IN (" + strSqlQuery + ")" : "");
                        // Dictionary.Remove returns false without throwing when the key is absent,
                        // so these two lines are harmless for countries that never added
                        // ExcludeFund.
                        ctcpParameters.Remove("IncludePayItem");
                        ctcpParameters.Remove("ExcludeFund");

                        dtAllDepartmentCount = eDAL.GetPayrollDepartmentCount(ctcpParameters, zo);

                        cptParameters.Add("@StartDate", period.StartDate);
                        cptParameters.Add("@EndDate", period.EndDate);
                        dtTheWholeEmployeeCount = eDAL.GetPayrollTheWholeEmployeeCount(ctcpParameters, zo);

                        if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                        {
                            // The distinct GB1 values are collected from the allowance, deduction
                            // and contribution tables. Merge appends rows because these tables
                            // have no primary key, so the second ToTable(true) removes the
                            // duplicates.
                            DataTable dtDetail = dtAllowance.DefaultView.ToTable(true, new string[] { "GB1" });
                            DataTable dtAD = dtDeduction.DefaultView.ToTable(true, new string[] { "GB1" });
                            dtDetail.Merge(dtAD);
                            DataTable dtADC = dtContribution.DefaultView.ToTable(true, new string[] { "GB1" });
                            dtDetail.Merge(dtADC);
                            DataTable dtStaffNo = dtDetail.DefaultView.ToTable(true, new string[] { "GB1" });

                            // Each group's lines are selected by GB1 with quotes doubled, and then
                            // laid out side by side in rows of dtAllowanceAndDeduction.
                            foreach (DataRow staff in dtStaffNo.Rows)
                            {
                                DataRow[] rowAllowance = dtAllowance.Select("GB1 = '" + staff["GB1"].ToString().Replace("'", "''") + "'");
                                DataRow[] rowDeduction = dtDeduction.Select("GB1 = '" + staff["GB1"].ToString().Replace("'", "''") + "'");
                                DataRow[] rowContribution = dtContribution.Select("GB1 = '" + staff["GB1"].ToString().Replace("'", "''") + "'");

                                // The nested comparisons pick the largest of the three counts. For
                                // example, 3 allowances, 1 deduction and 2 contributions give 3,
                                // and a tie such as 2, 2, 2 falls through to the contribution
                                // count, which is also 2.
                                if (rowAllowance.Length > rowDeduction.Length)
                                {
                                    if (rowAllowance.Length > rowContribution.Length)
                                        intNoOfcolumn = rowAllowance.Length;
                                    else
                                        intNoOfcolumn = rowContribution.Length;
                                }
                                else if (rowAllowance.Length < rowDeduction.Length)
                                {
                                    if (rowDeduction.Length > rowContribution.Length)
                                        intNoOfcolumn = rowDeduction.Length;
                                    else
                                        intNoOfcolumn = rowContribution.Length;
                                }
                                else
                                {
                                    if (rowAllowance.Length > rowContribution.Length)
                                        intNoOfcolumn = rowAllowance.Length;
                                    else
                                        intNoOfcolumn = rowContribution.Length;
                                }

                                // Row n takes the nth entry of each list that is long enough. With
                                // counts 3, 1 and 2, row 0 has all three kinds, row 1 has an
                                // allowance and a contribution, and row 2 has only an allowance.
                                for (int intCount = 0; intCount < intNoOfcolumn; intCount++)
                                {
                                    DataRow dr = dtAllowanceAndDeduction.NewRow();

                                    if (rowAllowance.Length > intCount)
                                    {
                                        dr["AllowDescription"] = rowAllowance[intCount]["Description"];
                                        dr["AllowIsFund"] = rowAllowance[intCount]["IS_FUND"];
                                        // An empty or DBNull amount is written as 0. The text is
                                        // converted into the double column on assignment, so a
                                        // non-numeric amount would throw.
                                        dr["AllowAmount"] = string.IsNullOrEmpty(rowAllowance[intCount]["Amount"].ToString()) ? "0" : rowAllowance[intCount]["Amount"].ToString();
                                    }

                                    if (rowDeduction.Length > intCount)
                                    {
                                        dr["DeductDescription"] = rowDeduction[intCount]["Description"];
                                        dr["DeductIsFund"] = rowDeduction[intCount]["IS_FUND"];
                                        dr["DeductAmount"] = string.IsNullOrEmpty(rowDeduction[intCount]["Amount"].ToString()) ? "0" : rowDeduction[intCount]["Amount"].ToString();
                                    }

                                    if (rowContribution.Length > intCount)
                                    {
                                        dr["ContriDescription"] = rowContribution[intCount]["Description"];
                                        dr["ContriAmount"] = string.IsNullOrEmpty(rowContribution[intCount]["Amount"].ToString()) ? "0" : rowContribution[intCount]["Amount"].ToString();
                                    }

                                    // GB1 is repeated on every row of the group so the report can
                                    // regroup the side-by-side lines.
                                    dr["GB1"] = staff["GB1"];
                                    dtAllowanceAndDeduction.Rows.Add(dr);
                                }
                                // This check sits inside the group loop, so the zero row is added
                                // only while the table is still empty. If there are no groups at
                                // all, the loop never runs and no zero row is added.
                                if (dtAllowanceAndDeduction.Rows.Count == 0)
                                {
                                    dtAllowanceAndDeduction.Rows.Add();
                                    dtAllowanceAndDeduction.Rows[0]["AllowAmount"] = "0";
                                    dtAllowanceAndDeduction.Rows[0]["DeductAmount"] = "0";
                                    dtAllowanceAndDeduction.Rows[0]["ContriAmount"] = "0";
                                }
                            }

                            if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                            {
                                // The company-wide lists are laid out the same way: the number of
                                // rows is the largest of the allowance, deduction and contribution
                                // counts, and a tie between allowance and deduction falls back to
                                // comparing with the contribution count.
                                if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                                {
                                    if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                        intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                    else
                                        intNoOfcolumn = dtCompanyTotalContribution.Rows.Count;
                                }
                                else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                                {
                                    if (dtCompanyTotalDeduction.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                        intNoOfcolumn = dtCompanyTotalDeduction.Rows.Count;
                                    else
                                        intNoOfcolumn = dtCompanyTotalContribution.Rows.Count;
                                }
                                else
                                {
                                    if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                        intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                    else
                                        intNoOfcolumn = dtCompanyTotalContribution.Rows.Count;
                                }

                                DataRow drAllowDeduct = null;
                                for (int intCount = 0; intCount < intNoOfcolumn; intCount++)
                                {
                                    // A new row is made for each index. Allowance, deduction and
                                    // contribution columns are filled only where their list
                                    // reaches that index.
                                    drAllowDeduct = dtCompanyTotalAllowAndDeduct.NewRow();
                                    if (dtCompanyTotalAllowance.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["AllowDescription"] = dtCompanyTotalAllowance.Rows[intCount]["Description"];
                                        drAllowDeduct["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["AllowIsFund"] = dtCompanyTotalAllowance.Rows[intCount]["IS_FUND"];
                                    }

                                    if (dtCompanyTotalDeduction.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["DeductDescription"] = dtCompanyTotalDeduction.Rows[intCount]["Description"];
                                        drAllowDeduct["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["DeductIsFund"] = dtCompanyTotalDeduction.Rows[intCount]["IS_FUND"];
                                    }

                                    if (dtCompanyTotalContribution.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["ContriDescription"] = dtCompanyTotalContribution.Rows[intCount]["Description"];
                                        drAllowDeduct["ContriAmount"] = string.IsNullOrEmpty(dtCompanyTotalContribution.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalContribution.Rows[intCount]["Amount"].ToString();
                                    }

                                    dtCompanyTotalAllowAndDeduct.Rows.Add(drAllowDeduct);
                                }

                                // When all three company lists are empty, a single row of zero
                                // amounts is added so the company section is not empty.
                                if (dtCompanyTotalAllowAndDeduct.Rows.Count == 0)
                                {
                                    dtCompanyTotalAllowAndDeduct.Rows.Add();
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["AllowAmount"] = "0";
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["DeductAmount"] = "0";
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["ContriAmount"] = "0";
                                }
                            }

                            else
                            {
                                if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                                {
                                    intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                }
                                else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                                {
                                    intNoOfcolumn = dtCompanyTotalDeduction.Rows.Count;
                                }
                                else
                                {
                                    intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                }

                                DataRow drAllowDeduct = null;
                                for (int intCount = 0; intCount < intNoOfcolumn; intCount++)
                                {
                                    drAllowDeduct = dtCompanyTotalAllowAndDeduct.NewRow();
                                    if (dtCompanyTotalAllowance.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["AllowDescription"] = dtCompanyTotalAllowance.Rows[intCount]["Description"];
                                        drAllowDeduct["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["AllowIsFund"] = dtCompanyTotalAllowance.Rows[intCount]["IS_FUND"];
                                    }

                                    if (dtCompanyTotalDeduction.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["DeductDescription"] = dtCompanyTotalDeduction.Rows[intCount]["Description"];
                                        drAllowDeduct["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["DeductIsFund"] = dtCompanyTotalDeduction.Rows[intCount]["IS_FUND"];
                                    }
                                    dtCompanyTotalAllowAndDeduct.Rows.Add(drAllowDeduct);
                                }

                                if (dtCompanyTotalAllowAndDeduct.Rows.Count == 0)
                                {
                                    dtCompanyTotalAllowAndDeduct.Rows.Add();
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["AllowAmount"] = "0";
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["DeductAmount"] = "0";
                                }
                            }
                        }
                        else
                        {
                            // For other countries only allowances and deductions are paired,
                            // because the per-group table has no contribution columns here.
                            DataTable dtDetail = dtAllowance.DefaultView.ToTable(true, new string[] { "GB1" });
                            DataTable dtAD = dtDeduction.DefaultView.ToTable(true, new string[] { "GB1" });
                            dtDetail.Merge(dtAD);
                            DataTable dtStaffNo = dtDetail.DefaultView.ToTable(true, new string[] { "GB1" });

                            foreach (DataRow staff in dtStaffNo.Rows)
                            {
                                DataRow[] rowAllowance = dtAllowance.Select("GB1 = '" + staff["GB1"].ToString().Replace("'", "''") + "'");
                                DataRow[] rowDeduction = dtDeduction.Select("GB1 = '" + staff["GB1"].ToString().Replace("'", "''") + "'");

                                // This is the two-way maximum: 4 allowances and 2 deductions give
                                // 4 rows, and equal counts use the allowance count.
                                if (rowAllowance.Length > rowDeduction.Length)
                                {
                                    intNoOfcolumn = rowAllowance.Length;
                                }
                                else if (rowAllowance.Length < rowDeduction.Length)
                                {
                                    intNoOfcolumn = rowDeduction.Length;
                                }
                                else
                                {
                                    intNoOfcolumn = rowAllowance.Length;
                                }

                                for (int intCount = 0; intCount < intNoOfcolumn; intCount++)
                                {
                                    DataRow dr = dtAllowanceAndDeduction.NewRow();

                                    if (rowAllowance.Length > intCount)
                                    {
                                        dr["AllowDescription"] = rowAllowance[intCount]["Description"];
                                        dr["AllowIsFund"] = rowAllowance[intCount]["IS_FUND"];
                                        dr["AllowAmount"] = string.IsNullOrEmpty(rowAllowance[intCount]["Amount"].ToString()) ? "0" : rowAllowance[intCount]["Amount"].ToString();
                                    }

                                    if (rowDeduction.Length > intCount)
                                    {
                                        dr["DeductDescription"] = rowDeduction[intCount]["Description"];
                                        dr["DeductIsFund"] = rowDeduction[intCount]["IS_FUND"];
                                        dr["DeductAmount"] = string.IsNullOrEmpty(rowDeduction[intCount]["Amount"].ToString()) ? "0" : rowDeduction[intCount]["Amount"].ToString();
                                    }

                                    dr["GB1"] = staff["GB1"];
                                    dtAllowanceAndDeduction.Rows.Add(dr);
                                }
                            }

                            // The company-wide layout for other countries uses the larger of the
                            // allowance and deduction counts.
                            if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                            {
                                intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                            }
                            else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                            {
                                intNoOfcolumn = dtCompanyTotalDeduction.Rows.Count;
                            }
                            else
                            {
                                intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                            }

                            DataRow drAllowDeduct = null;
                            // These rows have no GB1, since the company section covers every
                            // group.
                            for (int intCount = 0; intCount < intNoOfcolumn; intCount++)
                            {
                                drAllowDeduct = dtCompanyTotalAllowAndDeduct.NewRow();
                                if (dtCompanyTotalAllowance.Rows.Count > intCount)
                                {
                                    drAllowDeduct["AllowDescription"] = dtCompanyTotalAllowance.Rows[intCount]["Description"];
                                    drAllowDeduct["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString();
                                    drAllowDeduct["AllowIsFund"] = dtCompanyTotalAllowance.Rows[intCount]["IS_FUND"];
                                }

                                if (dtCompanyTotalDeduction.Rows.Count > intCount)
                                {
                                    drAllowDeduct["DeductDescription"] = dtCompanyTotalDeduction.Rows[intCount]["Description"];
                                    drAllowDeduct["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString();
                                    drAllowDeduct["DeductIsFund"] = dtCompanyTotalDeduction.Rows[intCount]["IS_FUND"];
                                }
                                dtCompanyTotalAllowAndDeduct.Rows.Add(drAllowDeduct);
                            }

                            // If both company lists are empty, one zero row is added so the
                            // company section has a row to print.
                            if (dtCompanyTotalAllowAndDeduct.Rows.Count == 0)
                            {
                                dtCompanyTotalAllowAndDeduct.Rows.Add();
                                dtCompanyTotalAllowAndDeduct.Rows[0]["AllowAmount"] = "0";
                                dtCompanyTotalAllowAndDeduct.Rows[0]["DeductAmount"] = "0";
                            }
                        }
                    }

                    else
                    {
                        // In the single-level branch the second-level keys are dropped from
                        // queryParameters and ctctParameters, and Code1 is rebuilt from the saved
                        // grouping names.
                        queryParameters.Remove("Code1");
                        queryParameters.Remove("Code2");
                        queryParameters.Remove("CodeType2");
                        ctctParameters.Remove("Code1");
                        ctctParameters.Remove("Code2");
                        ctctParameters.Remove("CodeType2");

                        // Whichever level is set supplies Code1. For example, if GroupBy1 is empty
                        // and GroupBy2 was DEPARTMENT, Code1 becomes EMPSERV.DEPARTMENT, while
                        // CodeType1 keeps the value groupBy1 had.
                        if (reportUtil.GroupBy1 != string.Empty)
                        {
                            queryParameters.Add("Code1", "EMPSERV." + groupByName1);
                            ctctParameters.Add("Code1", "EMPSERV." + groupByName1);
                        }
                        else
                        {
                            queryParameters.Add("Code1", "EMPSERV." + groupByName2);
                            ctctParameters.Add("Code1", "EMPSERV." + groupByName2);
                        }
                        // These GB1 transaction queries use the rebuilt Code1, and the trimmed
                        // report type chooses between detail and summary.
                        if (reportUtil.ReportType.Trim() == "D")
                            dtTransaction = eDAL.GetCostCenter_Protrait_Detail_Trx_GB1(queryParameters, zo);
                        else
                            dtTransaction = eDAL.GetCostCenter_Protrait_Trx_GB1(queryParameters, zo);

                        if (reportUtil.ReportType.ToString() == "D")
                        {
                            reportUtil.GroupBy1 = groupBy1;
                            reportUtil.GroupBy2 = groupBy2;

                            // This labelling repeats the two-level branch: the same codes, the
                            // same date window and the same PYM suffix.
                            dtEmployee.Columns.Add("PAYMENT_LABEL", typeof(string));
                            dtEmployee.Columns.Add("PAYMENT", typeof(string));
                            for (int i = 0; i < dtEmployee.Rows.Count; i++)
                            {
                                var drCheck = dtEmployee.Rows[i];
                                if (!string.IsNullOrEmpty(reportUtil.ReportType) && (reportUtil.ReportType.ToString() == "D"))
                                {
                                    DataTable dtResignedTermPayment = eDAL.GetPayrollPayment1(drCheck["EMP_NO"].ToString().Trim(), period, zo);
                                    DataTable dtRehiredPayment = eDAL.GetPayrollPayment2(drCheck["EMP_NO"].ToString().Trim(), period, zo);
                                    string currentPeriod = period.Value;
                                    string currentPeriodMonth = period.Month;
                                    string currentPeriodYear = period.Year;
                                    DateTime payEffectiveDateResignedTerm = DateTime.Now;
                                    DateTime progressionDateResignedTerm = DateTime.Now;
                                    DateTime payEffectiveDateReHired = DateTime.Now;
                                    DateTime progressionDateReHired = DateTime.Now;
                                    // In this branch the period bounds are used as they are,
                                    // without the localise-and-parse step used in the two-level
                                    // branch.
                                    DateTime periodStartDateCheck = period.StartDate;
                                    DateTime periodEndDateCheck = period.EndDate;
                                    if (dtResignedTermPayment.Rows.Count > 0 || dtRehiredPayment.Rows.Count > 0)
                                    {
                                        if (dtResignedTermPayment.Rows.Count > 0)
                                        {
                                            // Here the dates are parsed from the cells' string
                                            // form with Convert.ToDateTime, so they depend on the
                                            // current culture's date format.
                                            payEffectiveDateResignedTerm = Convert.ToDateTime(dtResignedTermPayment.Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
                                            progressionDateResignedTerm = Convert.ToDateTime(dtResignedTermPayment.Rows[0]["PROGRESSION_DATE"].ToString());
                                        }
                                        if (dtRehiredPayment.Rows.Count > 0)
                                        {
                                            payEffectiveDateReHired = Convert.ToDateTime(dtRehiredPayment.Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
                                            progressionDateReHired = Convert.ToDateTime(dtRehiredPayment.Rows[0]["PROGRESSION_DATE"].ToString());
                                        }

                                        if (dtResignedTermPayment.Rows.Count > 0)
                                        {
                                            if (dtResignedTermPayment.Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || dtResignedTermPayment.Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || dtResignedTermPayment.Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                            {
                                                if (DateTime.Compare(payEffectiveDateResignedTerm, progressionDateResignedTerm) == 0)
                                                {
                                                    drCheck["PAYMENT_LABEL"] = "**Resigned :";
                                                    drCheck["PAYMENT"] = " " + payEffectiveDateResignedTerm.ToString("dd/MM/yyyy");
                                                }
                                                else
                                                    drCheck["PAYMENT"] = "**Last Payment : " + payEffectiveDateResignedTerm.ToString("dd/MM/yyyy");
                                            }
                                            else if ((dtResignedTermPayment.Rows[0]["CODE"].ToString().Trim() == "FJOIN" || dtResignedTermPayment.Rows[0]["CODE"].ToString().Trim() == "FSTART") && (DateTime.Compare(payEffectiveDateResignedTerm, periodStartDateCheck) >= 0 && DateTime.Compare(payEffectiveDateResignedTerm, periodEndDateCheck) <= 0))
                                            {
                                                drCheck["PAYMENT_LABEL"] = "**New Hired :";
                                                drCheck["PAYMENT"] = " " + payEffectiveDateResignedTerm.ToString("dd/MM/yyyy");
                                            }
                                            else
                                            {
                                                //do nothing
                                            }
                                        }
                                        if (dtRehiredPayment.Rows.Count > 0)
                                        {
                                            if (dtRehiredPayment.Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || dtRehiredPayment.Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || dtRehiredPayment.Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                            {
                                                if (DateTime.Compare(payEffectiveDateReHired, progressionDateReHired) == 0)
                                                {
                                                    drCheck["PAYMENT_LABEL"] = "**Resigned :";
                                                    drCheck["PAYMENT"] = " " + payEffectiveDateReHired.ToString("dd/MM/yyyy");
                                                }
                                                else
                                                    drCheck["PAYMENT"] = "**Last Payment : " + payEffectiveDateReHired.ToString("dd/MM/yyyy");
                                            }
                                            else if ((dtRehiredPayment.Rows[0]["CODE"].ToString().Trim() == "FJOIN" || dtRehiredPayment.Rows[0]["CODE"].ToString().Trim() == "FSTART") && (DateTime.Compare(payEffectiveDateReHired, periodStartDateCheck) >= 0 && DateTime.Compare(payEffectiveDateReHired, periodEndDateCheck) <= 0))
                                            {
                                                drCheck["PAYMENT_LABEL"] = "**New Hired :";
                                                drCheck["PAYMENT"] = " " + payEffectiveDateReHired.ToString("dd/MM/yyyy");
                                            }
                                            else
                                            {
                                                //do nothing
                                            }
                                        }
                                    }

                                    DataTable dtEmpPayrollReport = eDAL.GetPayrollReportPayment(drCheck["EMP_NO"].ToString().Trim(), zo);


                                    if (dtEmpPayrollReport.Rows.Count > 0 && !string.IsNullOrEmpty(drCheck["PAYMENT"].ToString()))
                                    {
                                        var drUpdate = drCheck;
                                        drUpdate["PAYMENT"] = drUpdate["PAYMENT"].ToString() + "  **PYM : " + dtEmpPayrollReport.Rows[0][0].ToString();
                                    }
                                }
                            }
                            // As in the two-level branch, employees without transaction rows are
                            // dropped before EMPTABLE is added.
                            foreach (DataRow dr in dtEmployee.Rows)
                            {
                                DataRow[] selected = dtTransaction.Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                                if (selected.Length == 0)
                                {
                                    dr.Delete();
                                }
                            }
                            dtEmployee.AcceptChanges();
                            dtEmployee.TableName = "EMPTABLE";
                            dsDetailReport.Tables.Add(dtEmployee);
                        }

                        if (reportUtil.Country != "MALAYSIA")
                        {
                            cttParameters.Add("EmployeeIn", EmployeeIn);
                            ctcpParameters.Add("EmployeeIn", EmployeeIn);
                            ctctParameters.Add("EmployeeIn", EmployeeIn);
                        }

                        dtMainCount = eDAL.GetPayrollMainCount(cttParameters, zo);
                        // Only the first-level sub-count runs in this branch.
                        dtSubCount = eDAL.GetCostCenterSubCount_GB1(queryParameters, zo);
                        dtAllEmployeeCount = eDAL.GetPayrollEmployeeCountNew(cttParameters, zo);
                        // As above, zero-pay filtering is removed before the per-group allowance
                        // and deduction queries.
                        dodParameters.Remove("ZeroPayFilter");
                        cttParameters.Remove("ZeroPayFilter");
                        dtAllowance = eDAL.GetCostCenterAllowance(dodParameters, zo);
                        dtDeduction = eDAL.GetCostCenterDeduction(dodParameters, zo);

                        string DAL_Method = string.Empty;

                        if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                        {
                            dodParameters.Remove("IncludePayItem");

                            DAL_Method = reportUtil.Country == "MALAYSIA" ? "PayrollReport_Portrait_GetContribution" : "PayrollReport_Landscape2_GetContribution";
                            if (reportUtil.Country == "INDONESIA") dodParameters.Add("EmployeeIn", EmployeeIn);
                            dtContribution = eDAL.GetContribution(dodParameters, zo, DAL_Method);
                        }

                        // The UQuery switch for the company total is the same as in the two-level
                        // branch.
                        ctcpParameters["@UQuery"] = query.UQuery.Replace("EMPSERV.COMPANY", "P.COMPANY").ToString();
                        dtCompanyTotal = eDAL.GetPayrollCompanyTotal(ctcpParameters, zo);

                        ctcpParameters["@UQuery"] = query.UQuery.Replace("P.COMPANY", "EMPSERV.COMPANY").ToString();
                        dtCompanyTotalAllowance = eDAL.GetPayrollCompanyTotalAllowance(ctcpParameters, zo);
                        dtCompanyTotalDeduction = eDAL.GetPayrollCompanyTotalDeduction(ctcpParameters, zo);


                        if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                        {
                            cptParameters.Remove("IncludePayItem");
                            DAL_Method = reportUtil.Country == "MALAYSIA" ? "PayrollReport_Portrait_GetCompanyTotalContribution" : "PayrollReport_Landscape2_GetCompanyTotalContribution";
                            if (reportUtil.Country == "INDONESIA") cptParameters.Add("EmployeeIn", EmployeeIn);
                            dtCompanyTotalContribution = eDAL.GetCompanyTotalContribution(cptParameters, zo, DAL_Method);
                        }

                        // This builds the same zero-amount employee subquery as the two-level
                        // branch, for the department and whole-employee counts.
                        strSqlQuery = "SELECT DISTINCT EMPCODE FROM( SELECT EMPCODE,ISNULL(SUM(" + Query.Decrypt("AMT_EE", zo.IsEncrypt) + ")," +
                            "0)AMOUNT FROM P_HTRX WHERE PERIOD = '" + period.Value + "' AND CYCLE IN ('" + cycle.sCycle + "') AND TRIAL_RUN <>'T' \r\n" +
                            " AND PAYCODE IN('BASIC','GROSS_WAGE','NETT_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION') GROUP BY EMPCODE  )A WHERE A.AMOUNT=0";

                        // The key is added here for the first time in this branch too, so the Add
                        // does not collide.
                        ctcpParameters.Add("ZeroPayFilter", reportUtil.PrintZeroPayEmployee == true ? " AND EMPLOYEE.EMP_NO NOT IN (" + strSqlQuery + ")" : "");
                        ctcpParameters.Remove("IncludePayItem");
                        ctcpParameters.Remove("ExcludeFund");
                        


                        dtAllDepartmentCount = eDAL.GetPayrollDepartmentCount(ctcpParameters, zo);

                        cptParameters.Add("@StartDate", period.StartDate);
                        cptParameters.Add("@EndDate", period.EndDate);
                        dtTheWholeEmployeeCount = eDAL.GetPayrollTheWholeEmployeeCount(ctcpParameters, zo);

                        if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                        {
                            // This builds the same distinct GB1 list from the three per-group
                            // tables as the two-level branch.
                            DataTable dtDetail = dtAllowance.DefaultView.ToTable(true, new string[] { "GB1" });
                            DataTable dtAD = dtDeduction.DefaultView.ToTable(true, new string[] { "GB1" });
                            dtDetail.Merge(dtAD);
                            DataTable dtADC = dtContribution.DefaultView.ToTable(true, new string[] { "GB1" });
                            dtDetail.Merge(dtADC);
                            DataTable dtStaffNo = dtDetail.DefaultView.ToTable(true, new string[] { "GB1" });

                            // Unlike the two-level branch, this loop adds no zero placeholder row
                            // when the per-group table stays empty.
                            foreach (DataRow staff in dtStaffNo.Rows)
                            {
                                DataRow[] rowAllowance = dtAllowance.Select("GB1 = '" + staff["GB1"].ToString().Replace("'", "''") + "'");
                                DataRow[] rowDeduction = dtDeduction.Select("GB1 = '" + staff["GB1"].ToString().Replace("'", "''") + "'");
                                DataRow[] rowContribution = dtContribution.Select("GB1 = '" + staff["GB1"].ToString().Replace("'", "''") + "'");

                                if (rowAllowance.Length > rowDeduction.Length)
                                {
                                    if (rowAllowance.Length > rowContribution.Length)
                                        intNoOfcolumn = rowAllowance.Length;
                                    else
                                        intNoOfcolumn = rowContribution.Length;
                                }
                                else if (rowAllowance.Length < rowDeduction.Length)
                                {
                                    if (rowDeduction.Length > rowContribution.Length)
                                        intNoOfcolumn = rowDeduction.Length;
                                    else
                                        intNoOfcolumn = rowContribution.Length;
                                }
                                else
                                {
                                    if (rowAllowance.Length > rowContribution.Length)
                                        intNoOfcolumn = rowAllowance.Length;
                                    else
                                        intNoOfcolumn = rowContribution.Length;
                                }

                                for (int intCount = 0; intCount < intNoOfcolumn; intCount++)
                                {
                                    DataRow dr = dtAllowanceAndDeduction.NewRow();

                                    if (rowAllowance.Length > intCount)
                                    {
                                        dr["AllowDescription"] = rowAllowance[intCount]["Description"];
                                        dr["AllowIsFund"] = rowAllowance[intCount]["IS_FUND"];
                                        dr["AllowAmount"] = string.IsNullOrEmpty(rowAllowance[intCount]["Amount"].ToString()) ? "0" : rowAllowance[intCount]["Amount"].ToString();
                                    }

                                    if (rowDeduction.Length > intCount)
                                    {
                                        dr["DeductDescription"] = rowDeduction[intCount]["Description"];
                                        dr["DeductIsFund"] = rowDeduction[intCount]["IS_FUND"];
                                        dr["DeductAmount"] = string.IsNullOrEmpty(rowDeduction[intCount]["Amount"].ToString()) ? "0" : rowDeduction[intCount]["Amount"].ToString();
                                    }

                                    if (rowContribution.Length > intCount)
                                    {
                                        dr["ContriDescription"] = rowContribution[intCount]["Description"];
                                        dr["ContriAmount"] = string.IsNullOrEmpty(rowContribution[intCount]["Amount"].ToString()) ? "0" : rowContribution[intCount]["Amount"].ToString();
                                    }

                                    dr["GB1"] = staff["GB1"];
                                    dtAllowanceAndDeduction.Rows.Add(dr);
                                }
                            }

                            if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                            {
                                // The company-wide three-way layout is the same as in the
                                // two-level branch.
                                if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                                {
                                    if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                        intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                    else
                                        intNoOfcolumn = dtCompanyTotalContribution.Rows.Count;
                                }
                                else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                                {
                                    if (dtCompanyTotalDeduction.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                        intNoOfcolumn = dtCompanyTotalDeduction.Rows.Count;
                                    else
                                        intNoOfcolumn = dtCompanyTotalContribution.Rows.Count;
                                }
                                else
                                {
                                    if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                        intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                    else
                                        intNoOfcolumn = dtCompanyTotalContribution.Rows.Count;
                                }

                                DataRow drAllowDeduct = null;
                                for (int intCount = 0; intCount < intNoOfcolumn; intCount++)
                                {
                                    drAllowDeduct = dtCompanyTotalAllowAndDeduct.NewRow();
                                    if (dtCompanyTotalAllowance.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["AllowDescription"] = dtCompanyTotalAllowance.Rows[intCount]["Description"];
                                        drAllowDeduct["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["AllowIsFund"] = dtCompanyTotalAllowance.Rows[intCount]["IS_FUND"];
                                    }

                                    if (dtCompanyTotalDeduction.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["DeductDescription"] = dtCompanyTotalDeduction.Rows[intCount]["Description"];
                                        drAllowDeduct["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["DeductIsFund"] = dtCompanyTotalDeduction.Rows[intCount]["IS_FUND"];
                                    }

                                    if (dtCompanyTotalContribution.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["ContriDescription"] = dtCompanyTotalContribution.Rows[intCount]["Description"];
                                        drAllowDeduct["ContriAmount"] = string.IsNullOrEmpty(dtCompanyTotalContribution.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalContribution.Rows[intCount]["Amount"].ToString();
                                    }

                                    dtCompanyTotalAllowAndDeduct.Rows.Add(drAllowDeduct);
                                }

                                // When all three company lists are empty, one row of zeros keeps
                                // the company section printable.
                                if (dtCompanyTotalAllowAndDeduct.Rows.Count == 0)
                                {
                                    dtCompanyTotalAllowAndDeduct.Rows.Add();
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["AllowAmount"] = "0";
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["DeductAmount"] = "0";
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["ContriAmount"] = "0";
                                }
                            }

                            else
                            {
                                if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                                {
                                    intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                }
                                else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                                {
                                    intNoOfcolumn = dtCompanyTotalDeduction.Rows.Count;
                                }
                                else
                                {
                                    intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                }

                                DataRow drAllowDeduct = null;
                                for (int intCount = 0; intCount < intNoOfcolumn; intCount++)
                                {
                                    drAllowDeduct = dtCompanyTotalAllowAndDeduct.NewRow();
                                    if (dtCompanyTotalAllowance.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["AllowDescription"] = dtCompanyTotalAllowance.Rows[intCount]["Description"];
                                        drAllowDeduct["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["AllowIsFund"] = dtCompanyTotalAllowance.Rows[intCount]["IS_FUND"];
                                    }

                                    if (dtCompanyTotalDeduction.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["DeductDescription"] = dtCompanyTotalDeduction.Rows[intCount]["Description"];
                                        drAllowDeduct["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["DeductIsFund"] = dtCompanyTotalDeduction.Rows[intCount]["IS_FUND"];
                                    }
                                    dtCompanyTotalAllowAndDeduct.Rows.Add(drAllowDeduct);
                                }

                                if (dtCompanyTotalAllowAndDeduct.Rows.Count == 0)
                                {
                                    dtCompanyTotalAllowAndDeduct.Rows.Add();
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["AllowAmount"] = "0";
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["DeductAmount"] = "0";
                                }
                            }
                        }
                        else
                        {
                            // For other countries in the single-level branch, only allowances and
                            // deductions are paired per group.
                            DataTable dtDetail = dtAllowance.DefaultView.ToTable(true, new string[] { "GB1" });
                            DataTable dtAD = dtDeduction.DefaultView.ToTable(true, new string[] { "GB1" });
                            dtDetail.Merge(dtAD);
                            DataTable dtStaffNo = dtDetail.DefaultView.ToTable(true, new string[] { "GB1" });

                            foreach (DataRow staff in dtStaffNo.Rows)
                            {
                                DataRow[] rowAllowance = dtAllowance.Select("GB1 = '" + staff["GB1"].ToString().Replace("'", "''") + "'");
                                DataRow[] rowDeduction = dtDeduction.Select("GB1 = '" + staff["GB1"].ToString().Replace("'", "''") + "'");

                                // The number of rows per group is the larger of its allowance and
                                // deduction counts.
                                if (rowAllowance.Length > rowDeduction.Length)
                                {
                                    intNoOfcolumn = rowAllowance.Length;
                                }
                                else if (rowAllowance.Length < rowDeduction.Length)
                                {
                                    intNoOfcolumn = rowDeduction.Length;
                                }
                                else
                                {
                                    intNoOfcolumn = rowAllowance.Length;
                                }

                                for (int intCount = 0; intCount < intNoOfcolumn; intCount++)
                                {
                                    DataRow dr = dtAllowanceAndDeduction.NewRow();

                                    if (rowAllowance.Length > intCount)
                                    {
                                        dr["AllowDescription"] = rowAllowance[intCount]["Description"];
                                        dr["AllowIsFund"] = rowAllowance[intCount]["IS_FUND"];
                                        dr["AllowAmount"] = string.IsNullOrEmpty(rowAllowance[intCount]["Amount"].ToString()) ? "0" : rowAllowance[intCount]["Amount"].ToString();
                                    }

                                    if (rowDeduction.Length > intCount)
                                    {
                                        dr["DeductDescription"] = rowDeduction[intCount]["Description"];
                                        dr["DeductIsFund"] = rowDeduction[intCount]["IS_FUND"];
                                        dr["DeductAmount"] = string.IsNullOrEmpty(rowDeduction[intCount]["Amount"].ToString()) ? "0" : rowDeduction[intCount]["Amount"].ToString();
                                    }

                                    dr["GB1"] = staff["GB1"];
                                    dtAllowanceAndDeduction.Rows.Add(dr);
                                }
                            }

                            if (reportUtil.Country == "MALAYSIA" || reportUtil.Country == "INDONESIA")
                            {
                                if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                                {
                                    if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                        intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                    else
                                        intNoOfcolumn = dtCompanyTotalContribution.Rows.Count;
                                }
                                else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                                {
                                    if (dtCompanyTotalDeduction.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                        intNoOfcolumn = dtCompanyTotalDeduction.Rows.Count;
                                    else
                                        intNoOfcolumn = dtCompanyTotalContribution.Rows.Count;
                                }
                                else
                                {
                                    if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                        intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                    else
                                        intNoOfcolumn = dtCompanyTotalContribution.Rows.Count;
                                }

                                DataRow drAllowDeduct = null;
                                for (int intCount = 0; intCount < intNoOfcolumn; intCount++)
                                {
                                    drAllowDeduct = dtCompanyTotalAllowAndDeduct.NewRow();
                                    if (dtCompanyTotalAllowance.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["AllowDescription"] = dtCompanyTotalAllowance.Rows[intCount]["Description"];
                                        drAllowDeduct["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["AllowIsFund"] = dtCompanyTotalAllowance.Rows[intCount]["IS_FUND"];
                                    }

                                    if (dtCompanyTotalDeduction.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["DeductDescription"] = dtCompanyTotalDeduction.Rows[intCount]["Description"];
                                        drAllowDeduct["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["DeductIsFund"] = dtCompanyTotalDeduction.Rows[intCount]["IS_FUND"];
                                    }

                                    if (dtCompanyTotalContribution.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["ContriDescription"] = dtCompanyTotalContribution.Rows[intCount]["Description"];
                                        drAllowDeduct["ContriAmount"] = string.IsNullOrEmpty(dtCompanyTotalContribution.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalContribution.Rows[intCount]["Amount"].ToString();
                                    }

                                    dtCompanyTotalAllowAndDeduct.Rows.Add(drAllowDeduct);
                                }

                                if (dtCompanyTotalAllowAndDeduct.Rows.Count == 0)
                                {
                                    dtCompanyTotalAllowAndDeduct.Rows.Add();
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["AllowAmount"] = "0";
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["DeductAmount"] = "0";
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["ContriAmount"] = "0";
                                }
                            }
                            else
                            {
                                // The company-wide pairing for other countries uses the larger of
                                // the two company list counts.
                                if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                                {
                                    intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                }
                                else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                                {
                                    intNoOfcolumn = dtCompanyTotalDeduction.Rows.Count;
                                }
                                else
                                {
                                    intNoOfcolumn = dtCompanyTotalAllowance.Rows.Count;
                                }

                                DataRow drAllowDeduct = null;
                                for (int intCount = 0; intCount < intNoOfcolumn; intCount++)
                                {
                                    drAllowDeduct = dtCompanyTotalAllowAndDeduct.NewRow();
                                    if (dtCompanyTotalAllowance.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["AllowDescription"] = dtCompanyTotalAllowance.Rows[intCount]["Description"];
                                        drAllowDeduct["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["AllowIsFund"] = dtCompanyTotalAllowance.Rows[intCount]["IS_FUND"];
                                    }

                                    if (dtCompanyTotalDeduction.Rows.Count > intCount)
                                    {
                                        drAllowDeduct["DeductDescription"] = dtCompanyTotalDeduction.Rows[intCount]["Description"];
                                        drAllowDeduct["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[intCount]["Amount"].ToString();
                                        drAllowDeduct["DeductIsFund"] = dtCompanyTotalDeduction.Rows[intCount]["IS_FUND"];
                                    }
                                    dtCompanyTotalAllowAndDeduct.Rows.Add(drAllowDeduct);
                                }

                                // If both company lists are empty, a single zero row is added.
                                if (dtCompanyTotalAllowAndDeduct.Rows.Count == 0)
                                {
                                    dtCompanyTotalAllowAndDeduct.Rows.Add();
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["AllowAmount"] = "0";
                                    dtCompanyTotalAllowAndDeduct.Rows[0]["DeductAmount"] = "0";
                                }
                            }
                        }
                    }
                    // The error log is read once all queries have run. Its table is named
                    // GLERRORLOG, so it cannot be added twice to the same DataSet.
                    DataTable dtGLErrorLog2 = glerrLogDAL.GLErrorLogReport_GetAll(zo);
                    dtGLErrorLog2.TableName = "GLERRORLOG";
                    dsDetailReport.Tables.Add(dtGLErrorLog2);
                    // The names are reset because the DAL calls replaced the tables that were
                    // created with these names.
                    dtTransaction.TableName = "Transaction";
                    dtAllowanceAndDeduction.TableName = "AllowanceAndDeduction";
                    dtMainCount.TableName = "MainCount";
                    dtSubCount.TableName = "SubCount";
                    dtSubCount2.TableName = "SubCount2";
                    dtCompanyTotal.TableName = "CompanyTotal";
                    dtCompanyTotalAllowAndDeduct.TableName = "CompanyTotalAllowAndDeduct";
                    dtGBSummary.TableName = "GBSummary";


                    // The tables are added before the SINGAPORE post-processing, and the DataSet
                    // holds these same objects. Later changes to rows therefore appear in the
                    // returned result.
                    dsDetailReport.Tables.Add(dtTransaction);
                    dsDetailReport.Tables.Add(dtAllowanceAndDeduction);
                    dsDetailReport.Tables.Add(dtMainCount);
                    dsDetailReport.Tables.Add(dtSubCount);
                    dsDetailReport.Tables.Add(dtSubCount2);
                    dsDetailReport.Tables.Add(dtCompanyTotal);
                    dsDetailReport.Tables.Add(dtCompanyTotalAllowAndDeduct);
                    dsDetailReport.Tables.Add(dtGBSummary);

                    // TotalPercent has no declared type, so it is a string column. For example, a
                    // Count of 25 is stored as 2500, and only the first row gets a value.
                    if (dtAllEmployeeCount != null)
                    {
                        dtAllEmployeeCount.Columns.Add("TotalPercent");
                        if (dtAllEmployeeCount.Rows.Count > 0)
                            dtAllEmployeeCount.Rows[0]["TotalPercent"] = (Convert.ToInt32(dtAllEmployeeCount.Rows[0]["Count"]) * 100);
                    }

                    // For SINGAPORE, groups not present in dtEmployee are removed from the
                    // transaction, per-group line and sub-count tables, and the company figures
                    // are then rebuilt from what remains. dtEmployee needs a string GB1 column for
                    // this.
                    if(reportUtil.Country == "SINGAPORE")
                    {
                        //start filter cost centre
                        HashSet<string> validStaffNos = new HashSet<string>(dtEmployee.AsEnumerable().Select(row => row.Field<string>("GB1")));

                        // Create a list of DataRow objects to delete for each table
                        List<DataTable> tables = new List<DataTable> { dtTransaction, dtAllowanceAndDeduction, dtSubCount, dtSubCount2 };

                        // Rows are collected first and removed afterwards, because removing rows
                        // while enumerating DataTable.Rows would break the enumeration.
                        foreach (DataTable table in tables)
                        {
                            List<DataRow> rowsToRemove = new List<DataRow>();

                            foreach (DataRow row in table.Rows)
                            {
                                string staffNo = row.Field<string>("GB1");
                                if (!validStaffNos.Contains(staffNo))
                                {
                                    rowsToRemove.Add(row);
                                }
                            }

                            // Remove the invalid rows after iteration
                            foreach (DataRow row in rowsToRemove)
                            {
                                // DataRowCollection.Remove takes the row out at once, so no
                                // AcceptChanges call is needed afterwards.
                                table.Rows.Remove(row);
                            }
                        }
                        //end filter cost centre

                        var results = dtTransaction.AsEnumerable()
                      .GroupBy(row => row.Field<string>("GB1"))
                      .Select(grp => new
                      {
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
                      });

                        // Process or add the results to another DataTable if needed
                        foreach (var item in results)
                        {
                            // The grouped query is evaluated lazily while this loop runs, over the
                            // filtered transaction rows. Field<double> throws if any summed cell
                            // is DBNull or of another type, so every listed column must be a
                            // non-null double.
                            var newRow = dtGBSummary.NewRow();
                            newRow["GB1"] = item.GB1;
                            newRow["sumBasic"] = item.sumBasic;
                            newRow["sumNpl"] = item.sumNpl;
                            newRow["sumOt"] = item.sumOt;
                            newRow["sumShiftRestDay"] = item.sumShiftRestDay;
                            newRow["sumBonus"] = item.sumBonus;
                            newRow["sumAllowances"] = item.sumAllowances;
                            newRow["sumGrossWage"] = item.sumGrossWage;
                            newRow["sumDeductions"] = item.sumDeductions;
                            newRow["sumCPFEE"] = item.sumCPFEE;
                            newRow["sumNettPay"] = item.sumNettPay;
                            newRow["sumCPFER"] = item.sumCPFER;
                            newRow["sumFWL"] = item.sumFWL;
                            newRow["sumSDF"] = item.sumSDF;
                            newRow["sumCPFWages"] = item.sumCPFWages;
                            // Math.Round on a decimal rounds a half to the nearest even number, so
                            // an SDF sum of 12.5 gives 12 and 13.5 gives 14.
                            newRow["sumActualSDF"] = item.sumActualSDF;
                            dtGBSummary.Rows.Add(newRow);
                        }

                        // These company-wide sums start at zero and cover only the transaction
                        // rows left after filtering. Convert.ToDecimal throws on DBNull, so every
                        // listed column must hold a value.
                        decimal sumBasic = 0, sumNpl = 0, sumOt = 0, sumCPFEE = 0, sumCPFER = 0, sumSDF = 0, sumGrossWage = 0;
                        decimal sumAllowances = 0, sumDeductions = 0, sumBonus = 0, sumShiftRestDay = 0;
                        decimal sumShift = 0, sumRestDay = 0, sumNetPay = 0, sumFWL = 0, sumCPFWage = 0, sumNsp = 0, sumCpfWage1 = 0;
                        decimal sumCdac = 0, sumEucf = 0, sumSinda = 0, sumMosq = 0, sumMso = 0;


                        foreach (DataRow row in dtTransaction.Rows)
                        {
                            sumBasic += Convert.ToDecimal(row["BASIC"]);
                            sumNpl += Convert.ToDecimal(row["NPL"]);
                            sumOt += Convert.ToDecimal(row["OT"]);
                            sumCPFEE += Convert.ToDecimal(row["CPFEE"]);
                            sumCPFER += Convert.ToDecimal(row["CPFER"]);
                            sumNetPay += Convert.ToDecimal(row["NetPay"]);
                            sumFWL += Convert.ToDecimal(row["FWL"]);
                            sumSDF += Convert.ToDecimal(row["SDF"]);
                            sumGrossWage += Convert.ToDecimal(row["GrossWage"]);
                            sumAllowances += Convert.ToDecimal(row["Allowances"]);
                            sumDeductions += Convert.ToDecimal(row["Deductions"]);
                            sumBonus += Convert.ToDecimal(row["Bonus"]);
                            sumShiftRestDay += Convert.ToDecimal(row["Shift_RestDay"]);
                            sumShift += Convert.ToDecimal(row["Shift"]);
                            sumRestDay += Convert.ToDecimal(row["RestDay"]);
                            sumCPFWage += Convert.ToDecimal(row["CPFWage"]);
                            sumNsp += Convert.ToDecimal(row["NSP"]);
                            sumCpfWage1 += Convert.ToDecimal(row["CPFWage"]);
                            sumCdac += Convert.ToDecimal(row["CDAC"]);
                            sumEucf += Convert.ToDecimal(row["EUCF"]);
                            sumSinda += Convert.ToDecimal(row["SINDA"]);
                            sumMosq += Convert.ToDecimal(row["MOSQ"]);
                            sumMso += Convert.ToDecimal(row["MSO"]);
                        }
                        // The first row of the company total is overwritten, so the DAL's own
                        // totals are replaced by sums over the remaining rows. dtCompanyTotal must
                        // have at least one row with all these columns.
                        dtCompanyTotal.Rows[0]["BASIC"] = sumBasic;
                        dtCompanyTotal.Rows[0]["NPL"] = sumNpl;
                        dtCompanyTotal.Rows[0]["OT"] = sumOt;
                        dtCompanyTotal.Rows[0]["CPFEE"] = sumCPFEE;
                        dtCompanyTotal.Rows[0]["CPFER"] = sumCPFER;
                        dtCompanyTotal.Rows[0]["FWL"] = sumFWL;
                        dtCompanyTotal.Rows[0]["SDF"] = sumSDF;
                        // The total uses Math.Floor, unlike the per-group Math.Round: an SDF sum
                        // of 12.9 gives 12 here, while the group figure would be 13.
                        dtCompanyTotal.Rows[0]["ActualSDF"] = Math.Floor(sumSDF);
                        dtCompanyTotal.Rows[0]["GrossWage"] = sumGrossWage;
                        dtCompanyTotal.Rows[0]["Allowances"] = sumAllowances;
                        dtCompanyTotal.Rows[0]["Deductions"] = sumDeductions;
                        dtCompanyTotal.Rows[0]["Bonus"] = sumBonus;
                        dtCompanyTotal.Rows[0]["ShiftRestDay"] = sumShiftRestDay;
                        dtCompanyTotal.Rows[0]["Shift"] = sumShift;
                        dtCompanyTotal.Rows[0]["RestDay"] = sumRestDay;
                        dtCompanyTotal.Rows[0]["CPFWage"] = sumCPFWage;
                        dtCompanyTotal.Rows[0]["NSP"] = sumNsp;
                        // CPFWAGE1 gets the same sum as CPFWage, because both totals accumulate
                        // the CPFWage column.
                        dtCompanyTotal.Rows[0]["CPFWAGE1"] = sumCpfWage1;
                        dtCompanyTotal.Rows[0]["CDAC"] = sumCdac;
                        dtCompanyTotal.Rows[0]["EUCF"] = sumEucf;
                        dtCompanyTotal.Rows[0]["SINDA"] = sumSinda;
                        dtCompanyTotal.Rows[0]["MOSQ"] = sumMosq;
                        dtCompanyTotal.Rows[0]["MSO"] = sumMso;
                        // The company allowance and deduction amounts are reset to zero before
                        // they are rebuilt from the filtered per-group rows, so amounts from
                        // removed groups drop out.
                        foreach (DataRow row in dtCompanyTotalAllowAndDeduct.Rows)
                        {
                            if (!string.IsNullOrEmpty(row["AllowDescription"].ToString()) && !string.IsNullOrEmpty(row["AllowAmount"].ToString()))
                            {
                                row["AllowAmount"] =0;
                            }
                            if (!string.IsNullOrEmpty(row["DeductDescription"].ToString()) && !string.IsNullOrEmpty(row["DeductAmount"].ToString()))
                            {
                                row["DeductAmount"] =0;
                            }
                        }

                        // The combined effect of the allowance loop is that each company allowance
                        // amount becomes the sum of the group amounts with the same description
                        // and IS_FUND value. For example, groups with Transport 50 and 70 give a
                        // company Transport of 120.
                        decimal totalAllow = 0;
                        decimal totalDeduct = 0;
                        foreach (DataRow row1 in dtAllowanceAndDeduction.Rows)
                        {
                            if (row1["AllowDescription"] == row1["AllowDescription"] && row1["AllowIsFund"].ToString() == row1["AllowIsFund"].ToString())
                            {
                                if (!string.IsNullOrEmpty(row1["AllowDescription"].ToString()) && !string.IsNullOrEmpty(row1["AllowAmount"].ToString()))
                                {
                                    totalAllow = Convert.ToDecimal(row1["AllowAmount"]);
                                }
                            }

                            // A company row is updated only when both its description and its
                            // amount are non-empty and both the description and the fund flag
                            // match the group row.
                            foreach (DataRow row2 in dtCompanyTotalAllowAndDeduct.Rows)
                            {
                                if (!string.IsNullOrEmpty(row2["AllowDescription"].ToString()) && !string.IsNullOrEmpty(row2["AllowAmount"].ToString()))
                                {
                                    if (row1["AllowDescription"].ToString() == row2["AllowDescription"].ToString() && row1["AllowIsFund"].ToString() == row2["AllowIsFund"].ToString())
                                    {
                                        decimal allow = Convert.ToDecimal(row2["AllowAmount"]);
                                        row2["AllowAmount"] =allow + totalAllow;
                                    }
                                }
                            }
                        }

                        // Deductions are rebuilt the same way: each company deduction becomes the
                        // sum of the matching group deduction amounts.
                        foreach (DataRow row1 in dtAllowanceAndDeduction.Rows)
                        {
                            if (row1["DeductDescription"] == row1["DeductDescription"] && row1["DeductIsFund"].ToString() == row1["DeductIsFund"].ToString())
                            {
                                if (!string.IsNullOrEmpty(row1["DeductDescription"].ToString()) && !string.IsNullOrEmpty(row1["DeductAmount"].ToString()))
                                {
                                    totalDeduct = Convert.ToDecimal(row1["DeductAmount"]);
                                }
                            }

                            foreach (DataRow row2 in dtCompanyTotalAllowAndDeduct.Rows)
                            {
                                if (!string.IsNullOrEmpty(row2["DeductDescription"].ToString()) && !string.IsNullOrEmpty(row2["DeductAmount"].ToString()))
                                {
                                    if (row1["DeductDescription"].ToString() == row2["DeductDescription"].ToString() && row1["DeductIsFund"].ToString() == row2["DeductIsFund"].ToString() )
                                    {
                                        decimal deduct = Convert.ToDecimal(row2["DeductAmount"]);
                                        row2["DeductAmount"]=deduct + totalDeduct;
                                    }
                                }
                            }
                        }

                    }
                    // These count tables are added after the SINGAPORE block, but they come from
                    // the DAL and are not adjusted by the cost-centre filtering.
                    dtAllEmployeeCount.TableName = "AllEmployeeCount";
                    dsDetailReport.Tables.Add(dtAllEmployeeCount);
                    dtAllDepartmentCount.TableName = "AllDepartmentCount";
                    dsDetailReport.Tables.Add(dtAllDepartmentCount);
                    dtTheWholeEmployeeCount.TableName = "TheWholeEmployeeCount";
                    dsDetailReport.Tables.Add(dtTheWholeEmployeeCount);

                    //For Cost Centre Count
                    DataRow drCostCenterCount = dtTotalCostCenterCount.NewRow();
                    // The count is the number of distinct GB1 values in dtTransaction. For
                    // example, five rows spread over two groups give 2, and an empty table gives
                    // 0.
                    drCostCenterCount["COSTCTR_COUNT"] = (dtTransaction != null && dtTransaction.Rows.Count > 0) ? new DataView(dtTransaction).ToTable(true, new string[] { "GB1" }).Rows.Count : 0;
                    dtTotalCostCenterCount.Rows.Add(drCostCenterCount);
                    dsDetailReport.Tables.Add(dtTotalCostCenterCount);

                    DataRow drGrossCount = dtAllEmployeeGrossHeadCount.NewRow();
                    // The head count is the number of rows in dtTransaction after any SINGAPORE
                    // filtering.
                    drGrossCount["EMP_GROSS_HEADCOUNT"] = (dtTransaction != null && dtTransaction.Rows.Count > 0) ? dtTransaction.Rows.Count : 0;
                    dtAllEmployeeGrossHeadCount.Rows.Add(drGrossCount);
                    dsDetailReport.Tables.Add(dtAllEmployeeGrossHeadCount);
                }
            }
            catch (Exception ex)
            {
                GL Logs = new GL();
                GLErrorLogDAL logErr = new GLErrorLogDAL();
                // Only the text after the last :line marker in the stack trace is logged, which is
                // the number at the end of the last frame. If the marker is absent, LastIndexOf
                // returns -1, so Substring(4) keeps all but the first four characters.
                logErr.GLErrorLog_Insert(ex.StackTrace.Substring(ex.StackTrace.LastIndexOf(":line") + 5).ToString(), zo); //log error

                // The same exception object is rethrown after logging, so the caller sees the
                // failure and gets no DataSet.
                throw ex;
            }

            // This is reached only when nothing threw, with every table added along whichever path
            // ran.
            return dsDetailReport;
        }
    }
}
