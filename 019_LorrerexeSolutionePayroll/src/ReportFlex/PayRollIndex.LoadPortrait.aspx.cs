/*
 * Builds the data set behind the portrait payroll report for one period and cycle, using the
 * filters stored in page fields and Session. It stages the payroll data through the adapter and,
 * when zero-pay staff must be dropped, builds two SQL texts that find employees with nothing paid.
 * It then runs a fixed sequence of stored procedures, taking one branch when two group-by levels
 * are chosen and another when only one is chosen. Allowance and deduction rows from those results
 * are laid side by side per group and for the company total. Every table is added to
 * DbConn.dbDataSet between OpenDB and CloseDB, and that set is returned.
 */
using System;
using System.Data;
using System.Collections.Generic;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using System.Configuration;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayRollIndex : EPayrollBasePage
    {
        /// <summary>
        /// isNewMethod is passed only to PreparePayrollData. Every later choice between the
        /// per-user staging and the plain tables reads adpPayRoll.IsNewMethod instead. The returned
        /// set is DbConn.dbDataSet itself, so it also holds any tables the adapter loaded into it,
        /// such as EMPTABLE in detail mode.
        /// </summary>
        private DataSet LoadData_Portrait(bool isNewMethod)
        {
            bool bFlag = false;
            string copyTableValue = System.Configuration.ConfigurationManager.AppSettings["temp_table_copymethodnew"];
            if (copyTableValue == "1")
            {
                bFlag = true;
            }

            int loopCount = 0;
            // The connection opened here carries every query and procedure call below. It stays
            // open until CloseDB near the end, after all the tables have been attached.
            OpenDB();
            // The timeout is set to 0 before the run of stored procedures, and it applies to every
            // call made on this connection.
            DbConn.Timeout = 0;

            PayrollProfileItem payProfileItem = new PayrollProfileItem();
            payProfileItem.EmpNoFrom = strEmpNoFrom;
            payProfileItem.EmpNoTo = strEmpNoTo;
            // When Session["PayrollEmployeeList"] is absent, the profile keeps whatever
            // EmployeeList it already had rather than becoming null.
            payProfileItem.EmployeeList = Session["PayrollEmployeeList"] != null ? (List<System.Web.UI.WebControls.ListItem>)Session["PayrollEmployeeList"] : payProfileItem.EmployeeList;
            // Session["FROMTODEP"] and Session["FROMTOCST"] must be set before this runs, because
            // ToString is called on them directly. Their text is later pasted into SQL IN (...)
            // lists and passed to the procedures unchanged.
            payProfileItem.DepFromTo = Session["FROMTODEP"].ToString();
            payProfileItem.CstFromTo = Session["FROMTOCST"].ToString();
            payProfileItem.Period = strPeriod;
            payProfileItem.Cycle = strCycle;
            payProfileItem.GB1 = strGroupBy1;
            payProfileItem.GB2 = strGroupBy2;
            String strQueryEMPCODE = string.Empty;
            String strQueryPAYITEM = string.Empty;
            // Stored as "1" or "0" and not as a bool, because the same text is compared below and
            // sent to the procedures as IncludePayItem.
            payProfileItem.isNonPayrollItem = chkIncludeNonPayroll.Checked ? "1" : "0";

            // EmployeeIn is SQL text that goes inside IN (...) clauses in both zero-pay queries.
            // It is also sent as the EmployeeIn parameter for Singapore and Indonesia.
            payProfileItem.EmployeeIn = GetEmployeeInQuery(payProfileItem.Period, payProfileItem.EmpNoFrom, payProfileItem.EmpNoTo);  

            // The payroll data must be prepared before any of the queries below run. In the new
            // method the rows are kept per user, which is why later filters add USERID and why the
            // pay-item query switches to P_HTRX_TEMP.
            adpPayRoll.PreparePayrollData(ref DbConn, payProfileItem.Period, GetCycle_New(), EPayrollSession.sUserId, isNewMethod);

            // strQueryEMPCODE and strQueryPAYITEM are built only on this path and stay empty
            // otherwise. The ZeroPayFilter values below use strQueryPAYITEM only when
            // ExcludeZeroStaff is not "0", and strQueryEMPCODE reaches OpenEmployeeTableByFilter
            // as an empty string when this block is skipped.
            if (Session["ExcludeZeroStaff"].ToString() == "1")
            { // exclude zero pay staff
                string strWHIDE = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SIsWageHIde;
                string strWQUERY = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).WQUERY;
                // This query lists employees whose pay adds up to zero. The inner select takes
                // distinct EMPCODE/PAYCODE rows, using the employer amount for SDF and the
                // employee amount for everything else. The middle level sums the absolute values
                // per pay code, and the outer level keeps employees whose total is 0. Because ABS
                // is applied per row, +50 and -50 add up to 100 and keep the employee off the
                // list. The year for the ALLOWNCE join is the first four characters of Period, so
                // Period must be at least four characters long.
                strQueryEMPCODE = @"
    SELECT DISTINCT EMPCODE FROM
    (
       SELECT EMPCODE, CASE WHEN PAYCODE = 'SDF' THEN ISNULL(SUM(ABS(AMT_ER)), 0) ELSE ISNULL(SUM(ABS(AMT_EE)), 0) END AS PAY_AMT 
       FROM
       (
           SELECT DISTINCT P.EMPCODE, P.PAYCODE , " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" AMT_EE, " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @" AMT_ER  
           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + payProfileItem.Period.Substring(0, 4).Replace("'", "''") + @"'
           WHERE EMPLOYEE.EMP_NO=P.EMPCODE
           AND P.PERIOD='" + payProfileItem.Period.Replace("'", "''") + @"'
           AND (P.PAYCODE IN ('BASIC', 'GROSS_WAGE', 'NETT_WAGE', 'SDF', 'FWL') OR (P.TRANSTYPE = 'ALLOW' AND P.PAYCODE NOT LIKE ('%BONU%') AND " + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + @" <> 0)) 
           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')
           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') 
";
                // When non-payroll items are not wanted, allowances flagged IS_NPITEM = 'T' are
                // left out. Rows with no matching ALLOWNCE record are kept through the IS NULL
                // test.
                if (payProfileItem.isNonPayrollItem == "0")
                    strQueryEMPCODE += " AND (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL)  ";

                // Under the new method only staging rows written for the current user are counted.
                // A null user id becomes an empty string before its quotes are doubled.
                strQueryEMPCODE += adpPayRoll.IsNewMethod ? @"    AND P.USERID='" + (EPayrollSession.sUserId ?? string.Empty).Replace("'", "''") + @"'
 " : "";

                // "Y" appends EMP_NO='', so only employees with a blank number can match. "Q"
                // removes every employee that matches the token's extra WQUERY condition.
                if (strWHIDE == "Y")
                    strQueryEMPCODE += @"           AND EMPLOYEE.EMP_NO=''
";
                if (strWHIDE == "Q")
                    strQueryEMPCODE += @"           AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + strWQUERY + @")
";
                // The employee IN filter is added only when a starting employee number was given.
                // An empty EmpNoFrom leaves the employee range open.
                if (!string.IsNullOrEmpty(payProfileItem.EmpNoFrom))
                {
                    strQueryEMPCODE += @"AND P.EMPCODE IN (" + payProfileItem.EmployeeIn + @") ";
                }
                // DepFromTo and CstFromTo are inserted as they are, so they must already be
                // comma-separated, quoted code lists. An empty string skips the filter.
                if (payProfileItem.DepFromTo != "") strQueryEMPCODE += @"           AND EMPLOYEE.DEPARTMENT_CODE IN (" + payProfileItem.DepFromTo + ")";
                if (payProfileItem.CstFromTo != "") strQueryEMPCODE += @"           AND EMPLOYEE.COST_CENTRE_CODE IN (" + payProfileItem.CstFromTo + ")";
                // The result of GetCycle_New is placed between one pair of quotes. If it should
                // match several cycles, it must itself contain the "','" separators.
                strQueryEMPCODE += @"and P.CYCLE in ('" + GetCycle_New() + @"') ";
                // The company restriction is mapped onto P.COMPANY here, because the transaction
                // alias in this query is P.
                strQueryEMPCODE += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P.COMPANY" } });
                if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery != "") strQueryEMPCODE += ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery;
                // These lines close subqueries A and Result. HAVING SUM(PAY_AMT) = 0 is what
                // narrows the list to zero-pay employees.
                strQueryEMPCODE += @"        )A
       GROUP BY EMPCODE, PAYCODE 
    )Result GROUP BY EMPCODE HAVING SUM(PAY_AMT) = 0 
";
                // This second query also finds zero-pay employees, but it tests five sums that
                // must all be zero: BASIC, positive non-bonus allowances, negative allowances
                // (deductions), NETT_WAGE and GROSS_WAGE. For example, an employee with BASIC 0
                // and one deduction of -20 fails the deduction test and stays in the report. The
                // text is used only inside NOT IN (...) filters, so it must select a single
                // column.
                strQueryPAYITEM += @"SELECT EMPCODE FROM EMPLOYEE,P_HTRX WHERE EMPLOYEE.EMP_NO=P_HTRX.EMPCODE
 AND Period ='" + payProfileItem.Period.Replace("'", "''") + "'";
                strQueryPAYITEM += adpPayRoll.IsNewMethod ? @"
 AND P_HTRX.USERID='" + (EPayrollSession.sUserId ?? string.Empty).Replace("'", "''") + "'" : string.Empty;

                strQueryPAYITEM += @"
 AND ISNULL(TRIAL_RUN,'')<>'T' AND CYCLE in ('" + GetCycle_New() + @"')
 AND EMPCODE IN (" + payProfileItem.EmployeeIn + @") 
 GROUP BY EMPCODE
 HAVING SUM(CASE WHEN PAYCODE='BASIC' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" ELSE 0 END)=0  --BASIC
 AND SUM( case when PAYCODE NOT LIKE '%BONU%' AND TRANSTYPE = 'ALLOW' AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @">0 then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @",0) else 0 end)=0 -- ALLOW
 AND SUM(case when TRANSTYPE = 'ALLOW' AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" < 0 then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @",0) else 0 end)=0 -- DEDU
 AND SUM(case when PAYCODE = 'NETT_WAGE' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @",0) else 0 end)=0 -- NETT
 AND SUM( case when PAYCODE = 'GROSS_WAGE' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @",0) else 0 end)=0";

                
                // The string replace changes every occurrence of P_HTRX, including the
                // P_HTRX.USERID qualifier, so the table name and the column prefix stay consistent
                // against the per-user staging table.
                if (adpPayRoll.IsNewMethod)
                    strQueryPAYITEM = strQueryPAYITEM.Replace("P_HTRX", "P_HTRX_TEMP");
            }

            string strGB1 = string.Empty;
            string strGB2 = string.Empty;

            // The chosen group-by is mapped to a three-letter code type for the procedures.
            // COSTCENTER is also renamed to COST_CENTRE, because strGroupBy1 is later joined to
            // "EMPSERV." to form a column name. A value not listed leaves strGB1 empty while
            // strGroupBy1 keeps its text. Trim affects only the switch, not the stored field.
            if (strGroupBy1 != string.Empty)
            {
                switch (strGroupBy1.Trim())
                {
                    case "DEPARTMENT":
                        strGB1 = "DEP";
                        break;
                    case "CATEGORY":
                        strGB1 = "CAT";
                        break;
                    case "COSTCENTER":
                        strGroupBy1 = "COST_CENTRE";
                        strGB1 = "CST";
                        break;
                    case "SECTION":
                        strGB1 = "SEC";
                        break;
                    case "DIVISION":
                        strGB1 = "DIV";
                        break;
                    case "OCCUPATION":
                        strGB1 = "OCU";
                        break;
                    case "COMPANY":
                        strGB1 = "COM";
                        break;
                }
            }

            // The second group-by level uses the same mapping, and COSTCENTER is renamed the same
            // way for the "EMPSERV." + strGroupBy2 column name.
            if (strGroupBy2 != string.Empty)
            {
                switch (strGroupBy2.Trim())
                {
                    case "DEPARTMENT":
                        strGB2 = "DEP";
                        break;
                    case "CATEGORY":
                        strGB2 = "CAT";
                        break;
                    case "COSTCENTER":
                        strGroupBy2 = "COST_CENTRE";
                        strGB2 = "CST";
                        break;
                    case "SECTION":
                        strGB2 = "SEC";
                        break;
                    case "DIVISION":
                        strGB2 = "DIV";
                        break;
                    case "OCCUPATION":
                        strGB2 = "OCU";
                        break;
                    case "COMPANY":
                        strGB2 = "COM";
                        break;
                }
            }

            // Each row here pairs the i-th allowance with the i-th deduction of the same GB1
            // group, so the report can print both lists side by side. Amount columns are doubles,
            // and the text "0" assigned below is converted on store.
            DataTable dtAllowanceAndDeduction = new DataTable("AllowanceAndDeduction");
            dtAllowanceAndDeduction.Columns.Add("AllowDescription");
            dtAllowanceAndDeduction.Columns.Add("AllowAmount", typeof(double));
            dtAllowanceAndDeduction.Columns.Add("AllowIsFund");
            dtAllowanceAndDeduction.Columns.Add("DeductDescription");
            dtAllowanceAndDeduction.Columns.Add("DeductAmount", typeof(double));
            dtAllowanceAndDeduction.Columns.Add("DeductIsFund");
            dtAllowanceAndDeduction.Columns.Add("GB1");

            // This table gets columns only when all four conditions hold. The same test reappears
            // before filling it and before adding it to the data set, so all three copies must
            // stay identical. If they drift, a table with no columns could be filled or attached.
            DataTable dtAllowanceAndDeductionGB2 = new DataTable("AllowanceAndDeductionGB2");
            if (chkgroupby2AllowShow.Checked && Session["ReportType"].ToString() == "S" && strGroupBy1 != string.Empty && strGroupBy2 != string.Empty && ddlReportFormat.SelectedValue != "L")
            {
                dtAllowanceAndDeductionGB2.Columns.Add("AllowDescription");
                dtAllowanceAndDeductionGB2.Columns.Add("AllowAmount", typeof(double));
                dtAllowanceAndDeductionGB2.Columns.Add("AllowIsFund");
                dtAllowanceAndDeductionGB2.Columns.Add("DeductDescription");
                dtAllowanceAndDeductionGB2.Columns.Add("DeductAmount", typeof(double));
                dtAllowanceAndDeductionGB2.Columns.Add("DeductIsFund");
                dtAllowanceAndDeductionGB2.Columns.Add("GB1");
                dtAllowanceAndDeductionGB2.Columns.Add("GB2");
            }

            // Same side-by-side layout as the grouped table, but across the whole company, so it
            // has no group column.
            DataTable dtCompanyTotalAllowAndDeduct = new DataTable("CompanyTotalAllowAndDeduct");
            dtCompanyTotalAllowAndDeduct.Columns.Add("AllowDescription");
            dtCompanyTotalAllowAndDeduct.Columns.Add("AllowAmount", typeof(double));
            dtCompanyTotalAllowAndDeduct.Columns.Add("AllowIsFund");
            dtCompanyTotalAllowAndDeduct.Columns.Add("DeductDescription");
            dtCompanyTotalAllowAndDeduct.Columns.Add("DeductAmount", typeof(double));
            dtCompanyTotalAllowAndDeduct.Columns.Add("DeductIsFund");

            // These start empty. ExecuteStoredProcedure fills them by ref in the branches below,
            // and each one is added to the data set under the name given here.
            DataTable dtTransaction = new DataTable("Transaction");
            DataTable dtMainCount = new DataTable("MainCount");
            DataTable dtFcurrCount = new DataTable("FcurrCount");
            DataTable dtSubCount = new DataTable("SubCount");
            DataTable dtAllowance = new DataTable("Allowance");
            DataTable dtDeduction = new DataTable("Deduction");
            DataTable dtAllowanceGB2 = new DataTable("AllowanceGB2");
            DataTable dtDeductionGB2 = new DataTable("DeductionGB2");
            DataTable dtPayTable = new DataTable("PayTable");
            DataTable dtCompanyTotal = new DataTable("CompanyTotal");
            DataTable dtCompanyTotalAllowance = new DataTable("CompanyTotalAllowance");
            DataTable dtCompanyTotalDeduction = new DataTable("CompanyTotalDeduction");
            DataTable dtAllEmployeeCount = new DataTable("AllEmployeeCount");
            DataTable dtAllDepartmentCount = new DataTable("AllDepartmentCount");
            DataTable dtTheWholeEmployeeCount = new DataTable("TheWholeEmployeeCount");
            DataTable dtGroupByEmployeeCount = new DataTable("GroupByEmployeeCount");

            // The company restriction is mapped onto EMPSERV.COMPANY for the grouped and allowance
            // procedures. The company-total parameters build their own mapping onto P.COMPANY
            // further down.
            string UQuery = ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });

            // With two levels this branch runs; with one level, the else-if runs. With no group-by
            // at all, no procedure runs, and the data set gets only empty tables plus whatever
            // OpenDB and PreparePayrollData left in it.
            if (strGroupBy1 != string.Empty && strGroupBy2 != string.Empty)
            {
                // These are the parameters for the procedures that need both group levels and the
                // zero-pay filter. Code1/Code2 are EMPSERV column names, and CodeType1/CodeType2
                // are the short codes from the switches. EmployeeIn is sent only for Singapore and
                // Indonesia.
                Dictionary<string, object> htGroupIncZeroPay = new Dictionary<string, object>();
                htGroupIncZeroPay.Add("FromEmployee", strEmpNoFrom);
                htGroupIncZeroPay.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    htGroupIncZeroPay.Add("EmployeeIn", payProfileItem.EmployeeIn);
                htGroupIncZeroPay.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                htGroupIncZeroPay.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                // "0" sends an empty filter. Any other value embeds strQueryPAYITEM as a NOT IN
                // subquery, and that text was built only when ExcludeZeroStaff is "1".
                if (Session["ExcludeZeroStaff"].ToString() == "0")
                    htGroupIncZeroPay.Add("ZeroPayFilter", "");
                else
                    htGroupIncZeroPay.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + strQueryPAYITEM + ")");
                htGroupIncZeroPay.Add("Period", strPeriod);
                htGroupIncZeroPay.Add("@HideWage", ReportEngine.HideWage());
                htGroupIncZeroPay.Add("@XQuery", ReportEngine.XQuery());
                htGroupIncZeroPay.Add("@UQuery", UQuery);
                htGroupIncZeroPay.Add("Cycle", strCycle);
                htGroupIncZeroPay.Add("Code1", "EMPSERV." + strGroupBy1);
                htGroupIncZeroPay.Add("Code2", "EMPSERV." + strGroupBy2);
                htGroupIncZeroPay.Add("CodeType1", strGB1);
                htGroupIncZeroPay.Add("CodeType2", strGB2);
                htGroupIncZeroPay.Add("strOrderby", strOrderby);
                htGroupIncZeroPay.Add("IsEncrypt", EPayrollSession.IsEncrypt);
                htGroupIncZeroPay.Add("IncludePayItem", payProfileItem.isNonPayrollItem);

                // This is the single-level parameter set for counts, allowances and deductions.
                // Its keys are removed and re-added between calls below, so the order of those
                // calls matters.
                Dictionary<string, object> htGroupParam = new Dictionary<string, object>();
                htGroupParam.Add("FromEmployee", strEmpNoFrom);
                htGroupParam.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    htGroupParam.Add("EmployeeIn", payProfileItem.EmployeeIn);
                htGroupParam.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                htGroupParam.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                if (Session["ExcludeZeroStaff"].ToString() == "0")
                    htGroupParam.Add("ZeroPayFilter", "");
                else
                    htGroupParam.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + strQueryPAYITEM + ")");
                htGroupParam.Add("Period", strPeriod);
                htGroupParam.Add("Cycle", strCycle);
                htGroupParam.Add("@HideWage", ReportEngine.HideWage());
                htGroupParam.Add("@XQuery", ReportEngine.XQuery());
                htGroupParam.Add("@UQuery", UQuery);
                htGroupParam.Add("Code1", "EMPSERV." + strGroupBy1);
                htGroupParam.Add("CodeType1", strGB1);
                htGroupParam.Add("IsEncrypt", EPayrollSession.IsEncrypt);
                htGroupParam.Add("IncludePayItem", payProfileItem.isNonPayrollItem);

                // The allowance parameters have no ZeroPayFilter at first; one is added only
                // before the department and whole-employee counts. Key spelling differs between
                // sets ("@IsEncrypt" here, "IsEncrypt" in the group sets), and the keys are passed
                // exactly as written.
                Dictionary<string, object> htAllowanceParam = new Dictionary<string, object>();
                htAllowanceParam.Add("FromEmployee", strEmpNoFrom);
                htAllowanceParam.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    htAllowanceParam.Add("EmployeeIn", payProfileItem.EmployeeIn);
                htAllowanceParam.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                htAllowanceParam.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                htAllowanceParam.Add("Period", strPeriod);
                htAllowanceParam.Add("Cycle", strCycle);
                htAllowanceParam.Add("@HideWage", ReportEngine.HideWage());
                htAllowanceParam.Add("@XQuery", ReportEngine.XQuery());
                htAllowanceParam.Add("@UQuery", UQuery);
                htAllowanceParam.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
                htAllowanceParam.Add("IncludePayItem", payProfileItem.isNonPayrollItem);

                Dictionary<string, object> htCompanytotalParam = new Dictionary<string, object>();
                htCompanytotalParam.Add("FromEmployee", strEmpNoFrom);
                htCompanytotalParam.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    htCompanytotalParam.Add("EmployeeIn", payProfileItem.EmployeeIn);
                htCompanytotalParam.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                htCompanytotalParam.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                htCompanytotalParam.Add("Period", strPeriod);
                htCompanytotalParam.Add("Cycle", strCycle);
                htCompanytotalParam.Add("@HideWage", ReportEngine.HideWage());
                htCompanytotalParam.Add("@XQuery", ReportEngine.XQuery());
                // Company totals map the company restriction onto P.COMPANY rather than
                // EMPSERV.COMPANY, so this set carries its own UQuery.
                htCompanytotalParam.Add("@UQuery", ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANYCODE", "P.COMPANY" }, { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" } }));
                htCompanytotalParam.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
                htCompanytotalParam.Add("IncludePayItem", payProfileItem.isNonPayrollItem);


                // Under the new method all four sets get UserId, so each procedure reads only the
                // current user's staged rows.
                if (adpPayRoll.IsNewMethod)
                {
                    htGroupIncZeroPay.Add("UserId", EPayrollSession.sUserId);
                    htGroupParam.Add("UserId", EPayrollSession.sUserId);
                    htAllowanceParam.Add("UserId", EPayrollSession.sUserId);
                    htCompanytotalParam.Add("UserId", EPayrollSession.sUserId);
                }

                // When the Landscape2 setting is "1" and the report is multi-currency, the chosen
                // currency type is sent. Otherwise the bool is sent as "TRUE" or "FALSE"; for
                // example, isMultiCurrency false gives "FALSE".
                if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency)
                {
                    htGroupIncZeroPay.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    htGroupParam.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    htAllowanceParam.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    htCompanytotalParam.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                }
                else
                {
                    htGroupIncZeroPay.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper()); 
                    htGroupParam.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                    htAllowanceParam.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                    htCompanytotalParam.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                }

                // "D" selects the detail transaction procedure; any other report type uses the
                // summary one. Both fill dtTransaction from the two-level parameters.
                if (Session["ReportType"].ToString() == "D")
                    DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_Detail_GetTransaction_GB2", ref dtTransaction, htGroupIncZeroPay);
                else
                    DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetTransaction_GB2", ref dtTransaction, htGroupIncZeroPay);

                // In detail mode the adapter loads EMPTABLE into DbConn.dbDataSet, filtered by
                // strQueryEMPCODE. A false return is turned into an exception carrying
                // DbConn.ErrMsg, which stops the report before any counts run.
                if (Session["ReportType"].ToString() == "D")
                {
                    if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, payProfileItem, "EMPTABLE", strQueryEMPCODE))
                        throw new Exception(DbConn.ErrMsg);
                }

                // MainCount runs while htGroupParam still holds both IncludePayItem and
                // ZeroPayFilter. AllEmployeeCount runs after IncludePayItem is removed. Allowance
                // and deduction then run without ZeroPayFilter and with IncludePayItem back. The
                // Remove before each Add is needed, because Dictionary.Add throws on a key that is
                // already present.
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetMainCount", ref dtMainCount, htGroupParam);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetSubCount_GB2", ref dtSubCount, htGroupIncZeroPay);
                htGroupParam.Remove("IncludePayItem");
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllEmployeeCountNew", ref dtAllEmployeeCount, htGroupParam);
                htGroupParam.Remove("ZeroPayFilter");
                htGroupParam.Add("IncludePayItem", payProfileItem.isNonPayrollItem);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllowance", ref dtAllowance, htGroupParam);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetDeduction", ref dtDeduction, htGroupParam);
                // Code2/CodeType2 are added only for the two-level allowance and deduction calls.
                // They are removed afterwards, which returns htGroupParam to its single-level
                // shape.
                if (chkgroupby2AllowShow.Checked && Session["ReportType"].ToString() == "S" && strGroupBy1 != string.Empty && strGroupBy2 != string.Empty && ddlReportFormat.SelectedValue != "L")
                {
                    htGroupParam.Add("Code2", "EMPSERV." + strGroupBy2);
                    htGroupParam.Add("CodeType2", strGB2);
                    DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllowance_GB2", ref dtAllowanceGB2, htGroupParam);
                    DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetDeduction_GB2", ref dtDeductionGB2, htGroupParam);
                    htGroupParam.Remove("Code2");
                    htGroupParam.Remove("CodeType2");
                }
                // Company totals use their own parameter set, while the company allowance and
                // deduction totals share htAllowanceParam. That set is changed right after these
                // two calls, so they must run first.
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetCompanyTotal", ref dtCompanyTotal, htCompanytotalParam);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetCompanyTotalAllowance", ref dtCompanyTotalAllowance, htAllowanceParam);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetCompanyTotalDeduction", ref dtCompanyTotalDeduction, htAllowanceParam);
                // Outside Malaysia, the pay-table call gets @IsZeroPayStaff ("T" or "F" from the
                // checkbox) in place of IncludePayItem. In Malaysia, IncludePayItem stays and no
                // flag is sent.
                if (EPayrollSession.Country != "MALAYSIA")
                {
                    htAllowanceParam.Remove("IncludePayItem");
                    htAllowanceParam.Add("@IsZeroPayStaff", chkExcludeZero.Checked ? "T" : "F");
                }
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable", ref dtPayTable, htAllowanceParam);
                htAllowanceParam.Remove("GB1");
                // @IsZeroPayStaff is taken out again before the count procedures. IncludePayItem
                // is not restored, so outside Malaysia the counts run without it. ZeroPayFilter is
                // added here with the EMPLOYEE.EMP_NO prefix, and it is empty unless
                // ExcludeZeroStaff is "1".
                if (EPayrollSession.Country != "MALAYSIA")
                    htAllowanceParam.Remove("@IsZeroPayStaff");
                htAllowanceParam.Add("ZeroPayFilter", Session["ExcludeZeroStaff"].ToString() == "1" ? "AND EMPLOYEE.EMP_NO NOT IN (" + strQueryPAYITEM + ")" : "");
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllDepartmentCount", ref dtAllDepartmentCount, htAllowanceParam);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetTheWholeEmployeeCount", ref dtTheWholeEmployeeCount, htAllowanceParam);

                // This collects every GB1 value that has an allowance or a deduction.
                // ToTable(true, …) makes distinct values, Merge appends the second list, and a
                // final distinct pass removes the overlap. For example, allowances {A,B} and
                // deductions {B,C} merge to A,B,B,C and end as A,B,C.
                DataTable dtGroupByItem1 = dtAllowance.DefaultView.ToTable(true, new[] { "GB1" });

                DataTable dtGroupByItem2 = dtDeduction.DefaultView.ToTable(true, new[] { "GB1" });

                dtGroupByItem1.Merge(dtGroupByItem2);

                DataTable dtGroupBy = dtGroupByItem1.DefaultView.ToTable(true, new[] { "GB1" });

                foreach (DataRow drGB in dtGroupBy.Rows)
                {
                    // Quotes in the group value are doubled so the DataTable filter expression
                    // stays valid, for example for a name like O'Neil.
                    DataRow[] AllowanceSelectedRows = dtAllowance.Select("GB1 = '" + drGB["GB1"].ToString().Replace("'", "''") + "'");
                    DataRow[] DeductionSelectedRows = dtDeduction.Select("GB1 = '" + drGB["GB1"].ToString().Replace("'", "''") + "'");

                    // loopCount is the larger of the two counts. For 3 allowances and 1 deduction,
                    // 3 rows are written; rows 2 and 3 leave the deduction columns DBNull.
                    if (AllowanceSelectedRows.Length > DeductionSelectedRows.Length)
                        loopCount = AllowanceSelectedRows.Length;
                    else if (AllowanceSelectedRows.Length < DeductionSelectedRows.Length)
                        loopCount = DeductionSelectedRows.Length;
                    else
                        loopCount = AllowanceSelectedRows.Length;

                    for (int i = 0; i < loopCount; i++)
                    {
                        DataRow dataRow = dtAllowanceAndDeduction.NewRow();
                        if (AllowanceSelectedRows.Length > i)
                        {
                            dataRow["AllowDescription"] = AllowanceSelectedRows[i]["Description"];
                            dataRow["AllowIsFund"] = AllowanceSelectedRows[i]["IS_FUND"];
                            // A null or empty Amount gives an empty ToString, so "0" is stored
                            // instead. The column type converts the text to a double.
                            dataRow["AllowAmount"] = string.IsNullOrEmpty(AllowanceSelectedRows[i]["Amount"].ToString()) ? "0" : AllowanceSelectedRows[i]["Amount"].ToString();
                        }
                        if (DeductionSelectedRows.Length > i)
                        {
                            dataRow["DeductDescription"] = DeductionSelectedRows[i]["Description"];
                            dataRow["DeductIsFund"] = DeductionSelectedRows[i]["IS_FUND"];
                            dataRow["DeductAmount"] = string.IsNullOrEmpty(DeductionSelectedRows[i]["Amount"].ToString()) ? "0" : DeductionSelectedRows[i]["Amount"].ToString();
                        }
                        // Every paired row carries its group value, including rows that hold only
                        // an allowance or only a deduction.
                        dataRow["GB1"] = drGB["GB1"];
                        dtAllowanceAndDeduction.Rows.Add(dataRow);
                    }
                }

                // Same pairing as above, but keyed on GB1 and GB2 together, and only under the
                // same four conditions that gave this table its columns.
                if (chkgroupby2AllowShow.Checked && Session["ReportType"].ToString() == "S" && strGroupBy1 != string.Empty && strGroupBy2 != string.Empty && ddlReportFormat.SelectedValue != "L")
                {
                    // Distinct (GB1, GB2) pairs from both lists are merged and made distinct
                    // again, so each pair is written once.
                    DataTable dtGroupByItemGB2 = dtAllowanceGB2.DefaultView.ToTable(true, new[] { "GB1", "GB2" });

                    DataTable dtGroupByItemGB2_2 = dtDeductionGB2.DefaultView.ToTable(true, new[] { "GB1", "GB2" });

                    dtGroupByItemGB2.Merge(dtGroupByItemGB2_2);

                    DataTable dtGroupByGB2 = dtGroupByItemGB2.DefaultView.ToTable(true, new[] { "GB1", "GB2" });

                    foreach (DataRow drGB in dtGroupByGB2.Rows)
                    {
                        // Both group values have their quotes doubled before they go into the
                        // filter expression.
                        DataRow[] AllowanceSelectedGB2Rows = dtAllowanceGB2.Select("GB1 = '" + drGB["GB1"].ToString().Replace("'", "''") + "' AND GB2 = '" + drGB["GB2"].ToString().Replace("'", "''") + "'");
                        DataRow[] DeductionSelectedGB2Rows = dtDeductionGB2.Select("GB1 = '" + drGB["GB1"].ToString().Replace("'", "''") + "' AND GB2 = '" + drGB["GB2"].ToString().Replace("'", "''") + "'");

                        // loopCount is again the larger count; for example, 2 allowances and 4
                        // deductions give 4 rows.
                        if (AllowanceSelectedGB2Rows.Length > DeductionSelectedGB2Rows.Length)
                            loopCount = AllowanceSelectedGB2Rows.Length;
                        else if (AllowanceSelectedGB2Rows.Length < DeductionSelectedGB2Rows.Length)
                            loopCount = DeductionSelectedGB2Rows.Length;
                        else
                            loopCount = AllowanceSelectedGB2Rows.Length;

                        for (int i = 0; i < loopCount; i++)
                        {
                            DataRow dataRow = dtAllowanceAndDeductionGB2.NewRow();
                            if (AllowanceSelectedGB2Rows.Length > i)
                            {
                                dataRow["AllowDescription"] = AllowanceSelectedGB2Rows[i]["Description"];
                                dataRow["AllowIsFund"] = AllowanceSelectedGB2Rows[i]["IS_FUND"];
                                dataRow["AllowAmount"] = string.IsNullOrEmpty(AllowanceSelectedGB2Rows[i]["Amount"].ToString()) ? "0" : AllowanceSelectedGB2Rows[i]["Amount"].ToString();
                            }
                            if (DeductionSelectedGB2Rows.Length > i)
                            {
                                dataRow["DeductDescription"] = DeductionSelectedGB2Rows[i]["Description"];
                                dataRow["DeductIsFund"] = DeductionSelectedGB2Rows[i]["IS_FUND"];
                                dataRow["DeductAmount"] = string.IsNullOrEmpty(DeductionSelectedGB2Rows[i]["Amount"].ToString()) ? "0" : DeductionSelectedGB2Rows[i]["Amount"].ToString();
                            }
                            dataRow["GB1"] = drGB["GB1"];
                            dataRow["GB2"] = drGB["GB2"];
                            dtAllowanceAndDeductionGB2.Rows.Add(dataRow);
                        }
                    }

                }

                // The company totals are paired by row position alone, with no grouping. The
                // longer of the two lists sets the row count.
                if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                    loopCount = dtCompanyTotalAllowance.Rows.Count;
                else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                    loopCount = dtCompanyTotalDeduction.Rows.Count;
                else
                    loopCount = dtCompanyTotalAllowance.Rows.Count;

                DataRow drAllowDeductTotal = null;
                for (int i = 0; i < loopCount; i++)
                {
                    drAllowDeductTotal = dtCompanyTotalAllowAndDeduct.NewRow();
                    if (dtCompanyTotalAllowance.Rows.Count > i)
                    {
                        drAllowDeductTotal["AllowDescription"] = dtCompanyTotalAllowance.Rows[i]["Description"];
                        drAllowDeductTotal["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[i]["Amount"].ToString();
                        drAllowDeductTotal["AllowIsFund"] = dtCompanyTotalAllowance.Rows[i]["IS_FUND"];
                    }
                    if (dtCompanyTotalDeduction.Rows.Count > i)
                    {
                        drAllowDeductTotal["DeductDescription"] = dtCompanyTotalDeduction.Rows[i]["Description"];
                        drAllowDeductTotal["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[i]["Amount"].ToString();
                        drAllowDeductTotal["DeductIsFund"] = dtCompanyTotalDeduction.Rows[i]["IS_FUND"];
                    }
                    dtCompanyTotalAllowAndDeduct.Rows.Add(drAllowDeductTotal);
                }

                // If there are no company allowances or deductions, one row with both amounts at 0
                // is added, so the total section still has a row. Its descriptions and fund flags
                // stay DBNull.
                if (dtCompanyTotalAllowAndDeduct.Rows.Count == 0)
                {
                    dtCompanyTotalAllowAndDeduct.Rows.Add();
                    dtCompanyTotalAllowAndDeduct.Rows[0]["AllowAmount"] = "0";
                    dtCompanyTotalAllowAndDeduct.Rows[0]["DeductAmount"] = "0";
                }
            }
            else if (strGroupBy1 != string.Empty || strGroupBy2 != string.Empty)
            {
                Dictionary<string, object> htGroupIncZeroPay = new Dictionary<string, object>();
                htGroupIncZeroPay.Add("FromEmployee", strEmpNoFrom);
                htGroupIncZeroPay.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    htGroupIncZeroPay.Add("EmployeeIn", payProfileItem.EmployeeIn);
                htGroupIncZeroPay.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                htGroupIncZeroPay.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                // Same zero-pay rule as the two-level branch: empty for "0", otherwise a NOT IN
                // over strQueryPAYITEM.
                if (Session["ExcludeZeroStaff"].ToString() == "0")
                    htGroupIncZeroPay.Add("ZeroPayFilter", "");
                else
                    htGroupIncZeroPay.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + strQueryPAYITEM + ")");
                htGroupIncZeroPay.Add("Period", strPeriod);
                htGroupIncZeroPay.Add("@HideWage", ReportEngine.HideWage());
                htGroupIncZeroPay.Add("@XQuery", ReportEngine.XQuery());
                htGroupIncZeroPay.Add("@UQuery", UQuery);
                htGroupIncZeroPay.Add("Cycle", strCycle);
                htGroupIncZeroPay.Add("CodeType1", strGroupBy1 != string.Empty ? strGB1 : strGB2);
                if (strGroupBy1 != string.Empty)
                {
                    htGroupIncZeroPay.Add("Code1", "EMPSERV." + strGroupBy1);
                }
                else
                {
                    htGroupIncZeroPay.Add("Code1", "EMPSERV." + strGroupBy2);
                }
                htGroupIncZeroPay.Add("strOrderby", strOrderby);
                htGroupIncZeroPay.Add("IsEncrypt", EPayrollSession.IsEncrypt);
                htGroupIncZeroPay.Add("IncludePayItem", payProfileItem.isNonPayrollItem);

                // The single-level counts, allowances and deductions use this set. It resolves
                // Code1 and CodeType1 the same way as htGroupIncZeroPay.
                Dictionary<string, object> htGroupParam = new Dictionary<string, object>();
                htGroupParam.Add("FromEmployee", strEmpNoFrom);
                htGroupParam.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    htGroupParam.Add("EmployeeIn", payProfileItem.EmployeeIn);
                htGroupParam.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                htGroupParam.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                if (Session["ExcludeZeroStaff"].ToString() == "0")
                    htGroupParam.Add("ZeroPayFilter", "");
                else
                    htGroupParam.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + strQueryPAYITEM + ")");
                htGroupParam.Add("Period", strPeriod);
                htGroupParam.Add("Cycle", strCycle);
                htGroupParam.Add("@HideWage", ReportEngine.HideWage());
                htGroupParam.Add("@XQuery", ReportEngine.XQuery());
                htGroupParam.Add("@UQuery", UQuery);
                if (strGroupBy1 != string.Empty)
                {
                    htGroupParam.Add("Code1", "EMPSERV." + strGroupBy1);
                }
                else
                {
                    htGroupParam.Add("Code1", "EMPSERV." + strGroupBy2);
                }
                htGroupParam.Add("CodeType1", strGroupBy1 != string.Empty ? strGB1 : strGB2);
                htGroupParam.Add("IsEncrypt", EPayrollSession.IsEncrypt);
                htGroupParam.Add("IncludePayItem", payProfileItem.isNonPayrollItem);

                // Same allowance parameters as in the two-level branch. ZeroPayFilter is again
                // added only before the department and whole-employee counts.
                Dictionary<string, object> htAllowanceParam = new Dictionary<string, object>();
                htAllowanceParam.Add("FromEmployee", strEmpNoFrom);
                htAllowanceParam.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    htAllowanceParam.Add("EmployeeIn", payProfileItem.EmployeeIn);
                htAllowanceParam.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                htAllowanceParam.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                htAllowanceParam.Add("Period", strPeriod);
                htAllowanceParam.Add("Cycle", strCycle);
                htAllowanceParam.Add("@HideWage", ReportEngine.HideWage());
                htAllowanceParam.Add("@XQuery", ReportEngine.XQuery());
                htAllowanceParam.Add("@UQuery", UQuery);
                htAllowanceParam.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
                htAllowanceParam.Add("IncludePayItem", payProfileItem.isNonPayrollItem);

                Dictionary<string, object> htCompanytotalParam = new Dictionary<string, object>();
                htCompanytotalParam.Add("FromEmployee", strEmpNoFrom);
                htCompanytotalParam.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    htCompanytotalParam.Add("EmployeeIn", payProfileItem.EmployeeIn);
                htCompanytotalParam.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                htCompanytotalParam.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                htCompanytotalParam.Add("Period", strPeriod);
                htCompanytotalParam.Add("Cycle", strCycle);
                htCompanytotalParam.Add("@HideWage", ReportEngine.HideWage());
                htCompanytotalParam.Add("@XQuery", ReportEngine.XQuery());
                // As in the two-level branch, company totals map the company restriction onto
                // P.COMPANY.
                htCompanytotalParam.Add("@UQuery", ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANYCODE", "P.COMPANY" }, { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" } }));
                htCompanytotalParam.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
                htCompanytotalParam.Add("IncludePayItem", payProfileItem.isNonPayrollItem);
                

                if (adpPayRoll.IsNewMethod)
                {
                    htGroupIncZeroPay.Add("UserId", EPayrollSession.sUserId);
                    htGroupParam.Add("UserId", EPayrollSession.sUserId);
                    htAllowanceParam.Add("UserId", EPayrollSession.sUserId);
                    htCompanytotalParam.Add("UserId", EPayrollSession.sUserId);
                }
                
                // MultiCurrency follows the same rule as the two-level branch: the selected
                // currency type, or "TRUE"/"FALSE".
                if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency)
                {
                    htGroupIncZeroPay.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    htGroupParam.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    htAllowanceParam.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    htCompanytotalParam.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                }
                else
                {
                    htGroupIncZeroPay.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                    htGroupParam.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                    htAllowanceParam.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                    htCompanytotalParam.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                }

                // The detail and summary transaction procedures here are the single-level ones.
                if (Session["ReportType"].ToString() == "D")
                    DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_Detail_GetTransaction_GB1", ref dtTransaction, htGroupIncZeroPay);
                else
                    DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetTransaction_GB1", ref dtTransaction, htGroupIncZeroPay);

                // In detail mode EMPTABLE is loaded and then trimmed to employees who have at
                // least one transaction row. A failed load throws with DbConn.ErrMsg.
                if (Session["ReportType"].ToString() == "D")
                {
                    if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, payProfileItem, "EMPTABLE", strQueryEMPCODE))
                        throw new Exception(DbConn.ErrMsg);

                    // EMP_NO is trimmed and quote-doubled before matching EMPCODE in
                    // dtTransaction. Delete on a row that is not newly added only marks it, and
                    // AcceptChanges afterwards removes the marked rows so they do not reach the
                    // report.
                    foreach(DataRow drEmp in  DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                    {
                        DataRow[] empParam = dtTransaction.Select("EMPCODE='" + drEmp["EMP_NO"].ToString().Trim().Replace("'","''") + "'");
                        if (empParam.Length == 0)
                        {
                            drEmp.Delete();
                        }
                    }
                    DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
                }

                // Unlike the two-level branch, IncludePayItem is removed from htGroupIncZeroPay
                // before SubCount_GB1. The same remove/re-add order on htGroupParam then gives
                // AllEmployeeCount no IncludePayItem, and gives allowance and deduction no
                // ZeroPayFilter.
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetMainCount", ref dtMainCount, htGroupParam);
                htGroupIncZeroPay.Remove("IncludePayItem");
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetSubCount_GB1", ref dtSubCount, htGroupIncZeroPay);
                htGroupParam.Remove("IncludePayItem");
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllEmployeeCountNew", ref dtAllEmployeeCount, htGroupParam);
                htGroupParam.Remove("ZeroPayFilter");
                htGroupParam.Add("IncludePayItem", payProfileItem.isNonPayrollItem);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllowance", ref dtAllowance, htGroupParam);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetDeduction", ref dtDeduction, htGroupParam);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetCompanyTotal", ref dtCompanyTotal, htCompanytotalParam);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetCompanyTotalAllowance", ref dtCompanyTotalAllowance, htAllowanceParam);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetCompanyTotalDeduction", ref dtCompanyTotalDeduction, htAllowanceParam);
                // Outside Malaysia, @IsZeroPayStaff replaces IncludePayItem for the pay table. In
                // this branch it is bool.ToString(), so "True" or "False", not the "T"/"F" sent in
                // the two-level branch.
                if (EPayrollSession.Country != "MALAYSIA")
                {
                    htAllowanceParam.Remove("IncludePayItem");
                    htAllowanceParam.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());
                }
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable", ref dtPayTable, htAllowanceParam);
                htAllowanceParam.Remove("GB1");
                // The flag is removed again and ZeroPayFilter is added for the two count
                // procedures, as in the two-level branch.
                if (EPayrollSession.Country != "MALAYSIA")
                    htAllowanceParam.Remove("@IsZeroPayStaff");
                htAllowanceParam.Add("ZeroPayFilter", Session["ExcludeZeroStaff"].ToString() == "1" ? "AND EMPLOYEE.EMP_NO NOT IN (" + strQueryPAYITEM + ")" : "");
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllDepartmentCount", ref dtAllDepartmentCount, htAllowanceParam);
                DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetTheWholeEmployeeCount", ref dtTheWholeEmployeeCount, htAllowanceParam);


                // Distinct GB1 values from allowances and deductions are merged and made distinct
                // again, the same way as in the two-level branch.
                DataTable dtGroupByItem1 = dtAllowance.DefaultView.ToTable(true, new[] { "GB1" });

                DataTable dtGroupByItem2 = dtDeduction.DefaultView.ToTable(true, new[] { "GB1" });

                dtGroupByItem1.Merge(dtGroupByItem2);

                DataTable dtGroupBy = dtGroupByItem1.DefaultView.ToTable(true, new[] { "GB1" });

                foreach (DataRow drGB in dtGroupBy.Rows)
                {
                    DataRow[] AllowanceSelectedRows = dtAllowance.Select("GB1 = '" + drGB["GB1"].ToString().Replace("'", "''") + "'");
                    DataRow[] DeductionSelectedRows = dtDeduction.Select("GB1 = '" + drGB["GB1"].ToString().Replace("'", "''") + "'");

                    // loopCount is the larger count, so the shorter side leaves its columns DBNull
                    // on the extra rows.
                    if (AllowanceSelectedRows.Length > DeductionSelectedRows.Length)
                        loopCount = AllowanceSelectedRows.Length;
                    else if (AllowanceSelectedRows.Length < DeductionSelectedRows.Length)
                        loopCount = DeductionSelectedRows.Length;
                    else
                        loopCount = AllowanceSelectedRows.Length;

                    for (int i = 0; i < loopCount; i++)
                    {
                        DataRow dataRow = dtAllowanceAndDeduction.NewRow();
                        if (AllowanceSelectedRows.Length > i)
                        {
                            dataRow["AllowDescription"] = AllowanceSelectedRows[i]["Description"];
                            dataRow["AllowIsFund"] = AllowanceSelectedRows[i]["IS_FUND"];
                            // A null or empty amount becomes "0" before the column converts it to
                            // a double.
                            dataRow["AllowAmount"] = string.IsNullOrEmpty(AllowanceSelectedRows[i]["Amount"].ToString()) ? "0" : AllowanceSelectedRows[i]["Amount"].ToString();
                        }
                        if (DeductionSelectedRows.Length > i)
                        {
                            dataRow["DeductDescription"] = DeductionSelectedRows[i]["Description"];
                            dataRow["DeductIsFund"] = DeductionSelectedRows[i]["IS_FUND"];
                            dataRow["DeductAmount"] = string.IsNullOrEmpty(DeductionSelectedRows[i]["Amount"].ToString()) ? "0" : DeductionSelectedRows[i]["Amount"].ToString();
                        }
                        dataRow["GB1"] = drGB["GB1"];
                        dtAllowanceAndDeduction.Rows.Add(dataRow);
                    }
                }

                // Company totals are paired by position, and the longer list sets the number of
                // rows.
                if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                    loopCount = dtCompanyTotalAllowance.Rows.Count;
                else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                    loopCount = dtCompanyTotalDeduction.Rows.Count;
                else
                    loopCount = dtCompanyTotalAllowance.Rows.Count;

                DataRow drAllowDeductTotal = null;
                for (int i = 0; i < loopCount; i++)
                {
                    drAllowDeductTotal = dtCompanyTotalAllowAndDeduct.NewRow();
                    if (dtCompanyTotalAllowance.Rows.Count > i)
                    {
                        drAllowDeductTotal["AllowDescription"] = dtCompanyTotalAllowance.Rows[i]["Description"];
                        drAllowDeductTotal["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[i]["Amount"].ToString();
                        drAllowDeductTotal["AllowIsFund"] = dtCompanyTotalAllowance.Rows[i]["IS_FUND"];
                    }
                    if (dtCompanyTotalDeduction.Rows.Count > i)
                    {
                        drAllowDeductTotal["DeductDescription"] = dtCompanyTotalDeduction.Rows[i]["Description"];
                        drAllowDeductTotal["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[i]["Amount"].ToString();
                        drAllowDeductTotal["DeductIsFund"] = dtCompanyTotalDeduction.Rows[i]["IS_FUND"];
                    }
                    dtCompanyTotalAllowAndDeduct.Rows.Add(drAllowDeductTotal);
                }

                // At least one total row is kept, with zero amounts, when both company lists are
                // empty.
                if (dtCompanyTotalAllowAndDeduct.Rows.Count == 0)
                {
                    dtCompanyTotalAllowAndDeduct.Rows.Add();
                    dtCompanyTotalAllowAndDeduct.Rows[0]["AllowAmount"] = "0";
                    dtCompanyTotalAllowAndDeduct.Rows[0]["DeductAmount"] = "0";
                }
            }

            // All built tables join DbConn.dbDataSet under their constructor names, and later code
            // looks them up by those names ("CompanyTotal" below). Adding a table whose name
            // already exists in the set throws, so these names must differ from whatever the
            // adapter has loaded.
            DbConn.dbDataSet.Tables.Add(dtTransaction);
            DbConn.dbDataSet.Tables.Add(dtAllowanceAndDeduction);
            // Same four-part test as when the GB2 table got its columns, so only a table with
            // columns is attached.
            if (chkgroupby2AllowShow.Checked && Session["ReportType"].ToString() == "S" && strGroupBy1 != string.Empty && strGroupBy2 != string.Empty && ddlReportFormat.SelectedValue != "L")
                DbConn.dbDataSet.Tables.Add(dtAllowanceAndDeductionGB2);
            DbConn.dbDataSet.Tables.Add(dtMainCount);
            DbConn.dbDataSet.Tables.Add(dtFcurrCount);
            DbConn.dbDataSet.Tables.Add(dtSubCount);
            DbConn.dbDataSet.Tables.Add(dtCompanyTotal);
            DbConn.dbDataSet.Tables.Add(dtCompanyTotalAllowAndDeduct);
            DbConn.dbDataSet.Tables.Add(dtPayTable);
            DbConn.dbDataSet.Tables.Add(dtAllEmployeeCount);
            DbConn.dbDataSet.Tables.Add(dtAllDepartmentCount);
            DbConn.dbDataSet.Tables.Add(dtTheWholeEmployeeCount);
            DbConn.dbDataSet.Tables.Add(dtGroupByEmployeeCount);

            // The connection is closed once the tables are attached. The data set stays in memory
            // and is still used below.
            CloseDB();

            // Without multi-currency, an FCURR_CODE text column is added to CompanyTotal if it is
            // missing, so that column exists on both paths. The added column holds nulls.
            if (!isMultiCurrency)
            {
                DataTable dt = DbConn.dbDataSet.Tables["CompanyTotal"];
                if (!dt.Columns.Contains("FCURR_CODE"))
                {
                    dt.Columns.Add("FCURR_CODE", typeof(string));
                }
            }
            // Returns the shared data set, which now holds the report tables next to anything the
            // adapter placed in it.
            return DbConn.dbDataSet;
        }
    }
}
