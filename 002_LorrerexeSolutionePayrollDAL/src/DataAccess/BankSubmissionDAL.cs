/*
 * Composes T-SQL batches for payroll bank-submission, tax, EPF, SOCSO, zakat, KWSP, medical and
 * IBG listings and runs them through a DbConnect, plus one UPDATE of OUTDSK_IBG_D rows. Each read
 * method builds its SQL string, creates an empty DataTable, hands it by ref to dbconn.FillTable
 * together with the caller's param dictionary, and returns it. The @-named values come from that
 * dictionary. The CompanyIn, Query and EmpBnkQuery entries are instead pasted into the SQL text
 * itself, so they must already be valid fragments. The class keeps no state of its own;
 * IBG_MAYBANK_Query and IBG_MAYBANK_Query_Claim_Giro rewrite the caller's Query entry, and
 * GetTotalAmt adds a temporary entry and then removes it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace DataAccess
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls; everything a query needs comes
    /// from the DbConnect and the param dictionary passed in. Dictionary keys for @-parameters take
    /// the form dbconn.ParamSyntax plus the name, as GetTotalAmt and Update_OUTDSK_IBG_D_By_CODE
    /// show when they add their own entries.
    /// </summary>
    public class BankSubmissionDAL
    {
        /// <summary>
        /// Get the list of OUT_D_D based on the code.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing OUT_D_D by the Code.</returns>
        public System.Data.DataTable OUT_D_D_Get_By_CODE(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Filters on @CODE only. SELECT * hands back every OUT_D_D column, so code that reads
            // the result by column name follows the table's layout. SET NOCOUNT ON keeps
            // rows-affected messages out of the batch.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM dbo.OUT_D_D WHERE CODE = @CODE

SET NOCOUNT OFF;";

            // The table starts empty and goes to FillTable by ref, so FillTable may fill or
            // replace it; whatever it holds afterwards is what the caller receives. The other read
            // methods repeat this pattern.
            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get all records from OUT_D_H table by the IS_BANKSUB field.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing OUT_D_H.</returns>
        public System.Data.DataTable Get_OUT_D_H(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Rows are filtered on @IS_BANKSUB and sorted by CODE, so callers that show or iterate
            // the headers get them in CODE order.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM dbo.OUT_D_H WHERE IS_BANKSUB = @IS_BANKSUB ORDER BY [CODE];

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the total by allowance code.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing total sum by allowance code.</returns>
        public System.Data.DataTable GetAmountByAllowanceCode(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // The statement is assembled in pieces because two entries in param change its shape:
            // FormulaCode decides whether results are per employee, and Type picks which pay codes
            // are summed. param must hold FormulaCode, Type and Query, because indexing a missing
            // key throws KeyNotFoundException. It must also supply values for @LoginPeriod,
            // @LoginYear and @FORM_E.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT
";

            // With FormulaCode exactly NPCB (case-sensitive), the query returns one row per
            // EMPCODE; any other value gives a single total. The same test is repeated before the
            // GROUP BY below, and the two must stay in step, because selecting EMPCODE without
            // grouping by it makes SQL Server reject the statement.
            if (param["FormulaCode"].ToString() == "NPCB")
            {
                // EMPCODE carries its own trailing comma so that the SumAmount line can follow
                // unchanged in both shapes of the query.
                sqlStatement += "    dbo.P_HTRX.EMPCODE,\n";
            }

            // AMT_EE is cast to DECIMAL(10,2) before summing, so each amount must fit within
            // 99,999,999.99 or the cast overflows. Without grouping, an aggregate over no rows
            // still yields one row whose SUM is NULL; ISNULL turns that into 0, so the non-NPCB
            // form always returns exactly one row. The INNER JOIN to ALLOWNCE counts a transaction
            // only if its PAYCODE has an ALLOWNCE row for @LoginYear. The EMP_PAYITEM_MY join
            // limits the sum to employees whose ER_INCO_NO equals @FORM_E.
            sqlStatement += @"    ISNULL(SUM(CAST(dbo.P_HTRX.AMT_EE AS DECIMAL(10,2))), 0) SumAmount
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO AND EMPSERV.PERIOD = @LoginPeriod 
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
WHERE
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.P_HTRX.PERIOD = @LoginPeriod AND
    dbo.EMP_PAYITEM_MY.ER_INCO_NO = @FORM_E AND
";

            // Any Type other than the exact string PCB falls to the CP38 branch. The PCB branch
            // counts the CP39 and PCB pay codes plus any allowance flagged IS_TAX = 99; the other
            // branch counts CP38 alone. Each fragment ends in AND because the conditions that
            // follow continue the same WHERE.
            if (param["Type"].ToString() == "PCB")
            {
                sqlStatement += "    (dbo.P_HTRX.PAYCODE = 'CP39' OR dbo.P_HTRX.PAYCODE = 'PCB' OR dbo.ALLOWNCE.IS_TAX = 99) AND\n";
            }
            else
            {
                sqlStatement += "    P_HTRX.PAYCODE = 'CP38' AND\n";
            }

            // Zero amounts and trial-run rows (TRIAL_RUN = 'T') are excluded. The OR TRIAL_RUN IS
            // NULL keeps rows with no flag, which a plain <> test would drop because NULL <> 'T'
            // is not true. Query is placed on a new line after the commented-out USERID line; on
            // the same line, the -- comment would swallow it. It is joined without a connector, so
            // it must start with AND or be empty.
            sqlStatement += @"    P_HTRX.AMT_EE <> 0 AND
    (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) AND 
    dbo.EMPSERV.PERIOD = @LoginPeriod--AND
    --dbo.EMPSERV.USERID = @LoginUserId
    " + param["Query"].ToString() + @"
";
            // Example: with FormulaCode NPCB, an employee with matching rows of 120.50 and 30.00
            // gives one row with their EMPCODE and SumAmount 150.50. With any other FormulaCode,
            // those amounts are folded into the single SumAmount together with every other
            // employee's.
            if (param["FormulaCode"].ToString() == "NPCB")
            {
                // HAVING drops employees whose raw AMT_EE total is zero, so rows of 100 and -100
                // cancel and leave no row. It sums the uncast amounts, while SumAmount uses the
                // DECIMAL(10,2) cast.
                sqlStatement += @"
GROUP BY
    dbo.P_HTRX.EMPCODE
HAVING
    SUM(dbo.P_HTRX.AMT_EE) <> 0";
            }

            // The closing semicolon is appended last so it follows the optional GROUP BY/HAVING in
            // both shapes of the statement.
            sqlStatement += @";

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;                     
        }

        /// <summary>
        /// Get PAYPARA1 records by ProfileCode.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing records from PAYPARA1 table.</returns>
        public System.Data.DataTable PayPara1_Get_By_ProfileCode(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Unlike most queries here, the table name has no dbo prefix, so it resolves through
            // the connection user's default schema. The dictionary must supply @ProfileCode.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM PAYPARA1 WHERE PROFILECODE = @ProfileCode;

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        public System.Data.DataTable LHDNQuery(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // EmpBnkQuery is optional. When the key is absent, the extra filter is an empty string
            // and the WHERE is unchanged. When present, it is spliced verbatim after the non-zero
            // test and before Query, so it must begin with AND.
            string addCondition = string.Empty;
            if (param.ContainsKey("EmpBnkQuery"))
            {
                addCondition = param["EmpBnkQuery"].ToString();
            }

            // The PCB and CP38 derived tables each sum AMT_EE per EMPCODE for the period, skipping
            // trial-run rows. They are LEFT JOINed, so an employee found in only one gets NULL for
            // the other; ISNULL reports that as 0, and the WHERE still keeps the employee through
            // the other sum. Example: PCB rows 200 and 50 with no CP38 rows give SumPCB 250 and
            // SumCP38 0. CompanyIn sits between literal quotes, so C1','C2 yields IN ('C1','C2').
            // Each CODE subquery must return at most one METHOD, or SQL Server raises an error.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO,
    dbo.EMPLOYEE.OLD_IC,
    dbo.EMPLOYEE.NEW_IC,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.EMPLOYEE.PASSPORT_NO,
    dbo.EMPLOYEE.NATIONAL_CODE,
    ISNULL(PCB.SumPCB, 0) SumPCB,
    ISNULL(CP38.SumCP38, 0) SumCP38,
    dbo.EMP_PAYITEM_MY.IS_EA_OLD AS IS_EA_OLD,
    CASE WHEN EMPLOYEE.MARITAL_STATUS = 'M' THEN 'Married' ELSE 'Not Married' END AS MARITAL_STAT,
    CASE WHEN NATIONAL_CODE = 'MAL' THEN 'Y' WHEN NATIONAL_CODE = 'MY' THEN 'Y' ELSE 'N' END AS ISMALAYSIAN,
    CASE WHEN NATIONAL_CODE <> 'MAL' AND NATIONAL_CODE <> 'MY' THEN (SELECT METHOD FROM CODE WHERE CATEGORY = 'NAT' AND CODE = NATIONAL_CODE) ELSE '' END AS [NATIONAL],
    (SELECT METHOD FROM CODE WHERE CATEGORY = 'NAT' AND CODE = NATIONAL_CODE) as [CP39_COUNTRY_CODE]
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO AND PERIOD = @LoginPeriod
    LEFT JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
    LEFT JOIN
    (
        SELECT dbo.P_HTRX.EMPCODE, ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) SumPCB
        FROM dbo.P_HTRX INNER JOIN dbo.ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P_HTRX.PAYCODE AND YEAR = @LoginYear
        WHERE (dbo.P_HTRX.PAYCODE IN ('PCB','CP39') OR ALLOWNCE.IS_TAX = 99) AND dbo.P_HTRX.PERIOD = @LoginPeriod AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) 
        AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
        GROUP BY dbo.P_HTRX.EMPCODE
    ) AS PCB ON dbo.EMPSERV.EMP_NO = PCB.EMPCODE
    LEFT JOIN
    (
        SELECT dbo.P_HTRX.EMPCODE, ISNULL(SUM(dbo.P_HTRX.AMT_EE), 0) SumCP38
        FROM dbo.P_HTRX
        WHERE dbo.P_HTRX.PAYCODE = 'CP38' AND dbo.P_HTRX.PERIOD = @LoginPeriod AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) 
        AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
        GROUP BY dbo.P_HTRX.EMPCODE
    ) AS CP38 ON dbo.EMPSERV.EMP_NO = CP38.EMPCODE
WHERE
    --dbo.EMPSERV.USERID = @LoginUserId AND
    dbo.EMPSERV.PERIOD = @LoginPeriod AND
   dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
    (PCB.SumPCB <> 0 OR CP38.SumCP38 <> 0) 
    " + addCondition + @"
    " + param["Query"].ToString() + @"
GROUP BY
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO,
    dbo.EMPLOYEE.OLD_IC,
    dbo.EMPLOYEE.NEW_IC,
    dbo.EMPLOYEE.PASSPORT_NO,
    dbo.EMPLOYEE.NATIONAL_CODE,
    PCB.SumPCB,
    CP38.SumCP38,
    EMP_PAYITEM_MY.IS_EA_OLD,
    EMPLOYEE.MARITAL_STATUS
ORDER BY
    dbo.EMPLOYEE.EMP_NAME;

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the company bank and branch list by the company code.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing Companies_Banks data.</returns>
        public System.Data.DataTable Get_CompaniesBanks_By_CompanyCode(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Starts empty and is set in exactly one of the two branches below, so it always holds
            // a statement by the time FillTable runs.
            string sqlStatement = string.Empty;
            // ContainsKey is tested first, so a dictionary without Bank falls to the default query
            // instead of throwing. Only the exact codes MBBRCL and RHBBL take the employer-bank
            // route. The two branches return different column sets, so callers must know which one
            // they asked for.
            if (param.ContainsKey("Bank") && (param["Bank"].ToString() == "MBBRCL" || param["Bank"].ToString() == "RHBBL"))
            {
                // Joins COMPANY_EMPLOYER_BANK to BANKMASTER on both BANK_ID and BANK_BRANCH, so a
                // row with no matching branch in BANKMASTER is dropped. This branch needs
                // @CompanyCode, @Country and @EmpBank, and it exposes ACCOUNT_NO as AccountNumber.
                sqlStatement = @"SET NOCOUNT ON;

SELECT CEB.ER_BANK_CODE,CEB.BANK_ID,CEB.BANK_BRANCH,CEB.ACCOUNT_NO AS AccountNumber 
   FROM COMPANY_EMPLOYER_BANK CEB,BANKMASTER BM WHERE CEB.COMPANYCODE =@CompanyCode AND CEB.COUNTRY=@Country 
   AND ER_BANK_CODE =@EmpBank 
   AND CEB.BANK_ID = BM.BANK_ID AND CEB.BANK_BRANCH = BM.BANK_BRANCH

SET NOCOUNT OFF;";
            }
            else
            {
                // Default branch, used when Bank is missing or holds any other value: all
                // Companies_Banks columns for @CompanyCode, needing only that one parameter.
                sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM dbo.Companies_Banks WHERE CompanyCode = @CompanyCode;

SET NOCOUNT OFF;";
            }

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Generates the BNM EPF, Socso and Zakat report.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing EPF, Socso and Zakat report.</returns>
        public System.Data.DataTable EPFSOCSOZAKATQuery(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // First copies the period's non-trial P_HTRX rows into the table variable @TRX_TEMP,
            // limited to the company set, the cycles from dbo.GetCycle(@CYCLE) and the wanted pay
            // codes (the three paycode parameters, EPFVOL_EMP and every IS_ZAKAT allowance). The
            // per-code derived tables read only these rows. Each one sums one code per employee
            // and applies ABS, so stored rows of -120 and -30 become 150. The ISNULL fallback ''
            // converts to 0 because the expression is float. ZAKAT alone reads dbo.P_HTRX
            // directly, with the fixed cycles E, S, M and B and without the company or trial-run
            // filters.
            string sqlStatement = @"SET NOCOUNT ON;

DECLARE @TRX_TEMP AS TABLE ( EMPCODE NVARCHAR(12), PAYCODE NVARCHAR(100), PERIOD VARCHAR(6), CYCLE VARCHAR(1), AMT_EE FLOAT, AMT_ER FLOAT ) 
INSERT INTO @TRX_TEMP 
SELECT EMPCODE, PAYCODE, PERIOD, CYCLE, AMT_EE, AMT_ER FROM P_HTRX WHERE 
   P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
PERIOD = @LoginPeriod AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 
AND (PAYCODE IN (@PAYCOD_EMP, @TOTAL_PAYCODE,  'EPFVOL_EMP', @PAYCODE_WAGE) OR PAYCODE IN (SELECT DISTINCT ALLOW_CODE FROM dbo.ALLOWNCE WHERE IS_ZAKAT = 'T'))

SELECT DISTINCT
    TEMP.PERIOD,
    TEMP.EMPCODE,
    dbo.EMPLOYEE.EMP_NAME,
    ISNULL(PAYCODEEMPER.AMT_ER,0) AS EMPER,
    ISNULL(PAYCODEEMPEE.AMT_EE,0) AS EMPEE,
    TOTALPAYCODE.AMT_EE AS TOTAL,
    PAYCODEWAGE.AMT_EE AS WAGE,
    ISNULL(EPFVOLEMPEE.AMT_EE, 0) AS EPFVOLEMPEE,
    ISNULL(EPFVOLEMPER.AMT_ER, 0) AS EPFVOLEMPER,
    ISNULL(ZAKAT.AMT_EE, 0) AS ZAKATAMT,
    ISNULL(dbo.EMPLOYEE.IS_SOCSO_OLD, 'F') AS IS_SOCSO_OLD,
    ISNULL(dbo.EMPLOYEE.OLD_IC, '') AS OLD_IC,
    ISNULL(dbo.EMPLOYEE.NEW_IC, '') AS NEW_IC,
    ISNULL(dbo.EMPLOYEE.PASSPORT_NO, '') AS PASSPORT_NO,
    ISNULL(dbo.EMPLOYEE.FUND_AC_NO, '') AS FUND_AC_NO,
    ISNULL(dbo.EMPLOYEE.FUND_INITIAL, '') AS FUND_INITIAL,
    dbo.EMPLOYEE.HIRED_DATE,
    dbo.EMPLOYEE.TERMINATION_DATE,
    dbo.EMP_PAYITEM_MY.SOCSO_AC_NO AS EMPLOYEE_SOCSO_AC_NO, 
    dbo.EMP_PAYITEM_MY.EPF_AC_NO AS EMPLOYEE_EPF_AC_NO, 
    dbo.EMP_PAYITEM_MY.IS_EPF_OLD AS IS_EPF_OLD,
    dbo.EMP_PAYITEM_MY.IS_SOCSO_OLD AS SOCSO_OLD,
    dbo.EMP_PAYITEM_MY.SOCSO_SSFW AS SOCSO_SSFW,
    dbo.EMP_PAYITEM_MY.SOCSO_SSN AS SOCSO_SSN,
    dbo.EMP_PAYITEM_MY.IS_EIS_OLD AS IS_EIS_OLD,
    NATIONAL_CODE,
    CASE WHEN NATIONAL_CODE = 'MAL' THEN 'Y' WHEN NATIONAL_CODE = 'MY' THEN 'Y' ELSE 'N' END AS ISMALAYSIAN,
    (SELECT METHOD FROM CODE WHERE CATEGORY='NAT' AND CODE=NATIONAL_CODE) AS [NATIONAL],
    CASE WHEN NATIONAL_CODE <> 'MAL' AND NATIONAL_CODE <> 'MY' THEN (SELECT METHOD FROM CODE WHERE CATEGORY = 'NAT' AND CODE = NATIONAL_CODE) ELSE '' END AS [CP39_COUNTRY_CODE],
    CASE
        WHEN (((dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '1') OR (dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '2')) AND (SUBSTRING(CONVERT(VARCHAR(10), dbo.EMPLOYEE.HIRED_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), dbo.EMPLOYEE.HIRED_DATE, 103), 4, 2) = @LoginPeriod)
        AND (SUBSTRING(CONVERT(VARCHAR(10), dbo.EMPLOYEE.TERMINATION_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), dbo.EMPLOYEE.TERMINATION_DATE, 103), 4, 2) = @LoginPeriod)) 
        THEN REPLACE(CONVERT(VARCHAR(10), dbo.EMPLOYEE.HIRED_DATE, 103), '/', '')
        WHEN (dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL AND dbo.EMPLOYEE.TERMINATION_DATE <> '' ) THEN REPLACE(CONVERT(VARCHAR(10), dbo.EMPLOYEE.TERMINATION_DATE, 103), '/', '')
        WHEN (dbo.EMPLOYEE.HIRED_DATE IS NOT NULL AND dbo.EMPLOYEE.HIRED_DATE <> '' ) THEN REPLACE(CONVERT(VARCHAR(10), dbo.EMPLOYEE.HIRED_DATE, 103), '/', '')
        WHEN (dbo.EMPLOYEE.HIRED_DATE <> '' AND dbo.EMPLOYEE.TERMINATION_DATE <> '' ) THEN REPLACE(CONVERT(VARCHAR(10), dbo.EMPLOYEE.HIRED_DATE, 103), '/', '')
    END AS EMPLOYMENTDATE,
    CASE WHEN (dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '1') AND (MONTH(dbo.EMPLOYEE.HIRED_DATE) = SUBSTRING(@LoginPeriod, 5, 2)) AND (YEAR(dbo.EMPLOYEE.HIRED_DATE) = SUBSTRING(@LoginPeriod, 1, 4)) THEN 'B'
    WHEN (dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '1') AND (MONTH(dbo.EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@LoginPeriod, 5, 2)) AND (YEAR(dbo.EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@LoginPeriod, 1, 4)) THEN 'H'
    WHEN (dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '2') AND (MONTH(dbo.EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@LoginPeriod, 5, 2)) AND (YEAR(dbo.EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@LoginPeriod, 1, 4)) THEN 'M'
    WHEN dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '3' THEN 'S'
    WHEN dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '4' THEN 'T'
    ELSE '' END AS SOCSO_EMP_STATUS
FROM dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO AND EMPSERV.PERIOD = @LoginPeriod 
    LEFT JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
    LEFT JOIN @TRX_TEMP TEMP ON dbo.EMPLOYEE.EMP_NO = TEMP.EMPCODE AND TEMP.PERIOD = @LoginPeriod
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_ER)), '') AS AMT_ER FROM @TRX_TEMP WHERE PAYCODE = @PAYCOD_EMP GROUP BY EMPCODE
    ) AS PAYCODEEMPER ON dbo.EMPLOYEE.EMP_NO = PAYCODEEMPER.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM @TRX_TEMP WHERE PAYCODE = @PAYCOD_EMP GROUP BY EMPCODE
    ) AS PAYCODEEMPEE ON dbo.EMPLOYEE.EMP_NO = PAYCODEEMPEE.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM @TRX_TEMP WHERE PAYCODE = @TOTAL_PAYCODE GROUP BY EMPCODE
    ) AS TOTALPAYCODE ON dbo.EMPLOYEE.EMP_NO = TOTALPAYCODE.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM @TRX_TEMP WHERE PAYCODE = 'EPFVOL_EMP' GROUP BY EMPCODE
    ) AS EPFVOLEMPEE ON dbo.EMPLOYEE.EMP_NO = EPFVOLEMPEE.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_ER)), '') AS AMT_ER FROM @TRX_TEMP WHERE PAYCODE = 'EPFVOL_EMP' GROUP BY EMPCODE
    ) AS EPFVOLEMPER ON dbo.EMPLOYEE.EMP_NO = EPFVOLEMPER.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM @TRX_TEMP WHERE PAYCODE = @PAYCODE_WAGE GROUP BY EMPCODE
    ) AS PAYCODEWAGE ON dbo.EMPLOYEE.EMP_NO = PAYCODEWAGE.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ABS(SUM(AMT_EE)) AS AMT_EE FROM dbo.P_HTRX WHERE PAYCODE = @ZAKAT AND PERIOD = @LoginPeriod AND CYCLE IN ('E','S','M','B') GROUP BY EMPCODE
    ) AS ZAKAT ON dbo.EMPLOYEE.EMP_NO = ZAKAT.EMPCODE
WHERE
    (PAYCODEEMPEE.AMT_EE <> 0 OR PAYCODEEMPER.AMT_ER <> 0 OR TOTALPAYCODE.AMT_EE <> 0 OR EPFVOLEMPEE.AMT_EE <> 0 OR EPFVOLEMPER.AMT_ER <> 0 OR ZAKAT.AMT_EE <> 0) AND
    EMPSERV.PERIOD = @LoginPeriod
    AND ((
";

            // The outer WHERE keeps an employee when any of the six listed sums is non-zero. A
            // missing derived row gives NULL, which fails <> 0, and WAGE is not among the tests,
            // so a wage-only employee is left out. Joining every @TRX_TEMP row as TEMP repeats
            // each employee once per transaction; SELECT DISTINCT folds those copies back into one
            // row, since the other columns do not vary per transaction.
            sqlStatement += "   dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')) 
";

            // Together with the AND (( that ends the main text and the company line above, this
            // closes the group as AND (( dbo.EMPSERV.COMPANY IN ('…')) ). An edit to any one of
            // the three pieces must keep the brackets balanced. Query follows on its own line and
            // must start with AND or be empty.
            sqlStatement += @"    ) 
    " + param["Query"].ToString() + @"
ORDER BY
    dbo.EMPLOYEE.EMP_NAME;

SET NOCOUNT OFF;";

            // In the returned EMPLOYMENTDATE, style 103 renders a date as dd/mm/yyyy. Characters
            // 7–10 and 4–5 therefore form a yyyymm string compared with @LoginPeriod, and removing
            // the slashes yields ddmmyyyy. An employee with IS_CHG_SOCSO 1 or 2 who was both hired
            // and terminated in the period gets the hire date. Otherwise a termination date wins
            // when present, then the hire date, and the value is NULL when no branch matches.
            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            // SOCSO_EMP_STATUS is tested in order: IS_CHG_SOCSO 1 with a hire in the period gives
            // B; 1 with a termination in the period gives H; 2 with a termination in the period
            // gives M; 3 gives S; 4 gives T; anything else gives an empty string. Because B is
            // tested first, a status-1 employee hired and terminated in the same period gets B.
            // MONTH and YEAR are compared with characters 5–6 and 1–4 of @LoginPeriod, so the
            // period must be in yyyymm form.
            return outputTable;
        }

        public System.Data.DataTable EPFSOCSOZAKATQueryForZakatFormOnly(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Optional filter: an absent key leaves it empty. When present, it is pasted in before
            // Query inside the REPORT derived table, so it must start with AND.
            string addCondition = string.Empty;
            if (param.ContainsKey("EmpBnkQuery"))
            {
                addCondition = param["EmpBnkQuery"].ToString();
            }

            // @TRX_TEMP_2 repeats the load for @PREV_PERIOD but names @ZAKAT directly among its
            // pay codes, and PrevZAKAT sums that code from it. AMTDIFF is the absolute gap between
            // the periods: previous 50 and current 80 give 30, and a missing previous side counts
            // as 0, so current 80 alone gives 80. The current ZAKAT sum reads @TRX_TEMP, whose
            // codes come from the IS_ZAKAT = 'T' list and the codes named in the first load.
            // @ZAKAT therefore contributes only if it is one of those.
            string sqlStatement = @"SET NOCOUNT ON;

DECLARE @TRX_TEMP AS TABLE ( EMPCODE NVARCHAR(12), PAYCODE NVARCHAR(100), PERIOD VARCHAR(6), CYCLE VARCHAR(1), AMT_EE FLOAT, AMT_ER FLOAT ) 
INSERT INTO @TRX_TEMP 
SELECT EMPCODE, PAYCODE, PERIOD, CYCLE, AMT_EE, AMT_ER FROM P_HTRX WHERE 
   P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
PERIOD = @LoginPeriod AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 
AND (PAYCODE IN (@PAYCOD_EMP, @TOTAL_PAYCODE,  'EPFVOL_EMP', @PAYCODE_WAGE) OR PAYCODE IN (SELECT DISTINCT ALLOW_CODE FROM dbo.ALLOWNCE WHERE IS_ZAKAT = 'T'))

DECLARE @TRX_TEMP_2 AS TABLE ( EMPCODE NVARCHAR(12), PAYCODE NVARCHAR(100), PERIOD VARCHAR(6), CYCLE VARCHAR(1), AMT_EE FLOAT, AMT_ER FLOAT ) 
INSERT INTO @TRX_TEMP_2 
SELECT EMPCODE, PAYCODE, PERIOD, CYCLE, AMT_EE, AMT_ER FROM P_HTRX WHERE 
   P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
PERIOD = @PREV_PERIOD AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 
AND PAYCODE IN (@PAYCOD_EMP, @TOTAL_PAYCODE,  'EPFVOL_EMP', @PAYCODE_WAGE, @ZAKAT)

SELECT ROW_NUMBER() OVER (ORDER BY REPORT.EMPCODE) AS [RowNo], *
FROM (
SELECT DISTINCT
    TEMP.PERIOD,
    TEMP.EMPCODE,
    dbo.EMPLOYEE.EMP_NAME,
    PAYCODEEMPER.AMT_ER AS EMPER,
    PAYCODEEMPEE.AMT_EE AS EMPEE,
    TOTALPAYCODE.AMT_EE AS TOTAL,
    PAYCODEWAGE.AMT_EE AS WAGE,
    ISNULL(EPFVOLEMPEE.AMT_EE, 0) AS EPFVOLEMPEE,
    ISNULL(EPFVOLEMPER.AMT_ER, 0) AS EPFVOLEMPER,
    ISNULL(ZAKAT.AMT_EE, 0) AS ZAKATAMT,
    ISNULL(PrevZAKAT.AMT_EE, 0) AS PREVZAKATAMT,
    ISNULL(ABS(ISNULL(PrevZAKAT.AMT_EE, 0) - ISNULL(ZAKAT.AMT_EE, 0)), 0) AS AMTDIFF,
    ISNULL(dbo.EMPLOYEE.IS_SOCSO_OLD, 'F') AS IS_SOCSO_OLD,
    ISNULL(dbo.EMPLOYEE.OLD_IC, '') AS OLD_IC,
    ISNULL(dbo.EMPLOYEE.NEW_IC, '') AS NEW_IC,
    ISNULL(dbo.EMPLOYEE.PASSPORT_NO, '') AS PASSPORT_NO,
    ISNULL(dbo.EMPLOYEE.FUND_AC_NO, '') AS FUND_AC_NO,
    ISNULL(dbo.EMPLOYEE.FUND_INITIAL, '') AS FUND_INITIAL,
    dbo.EMPLOYEE.HIRED_DATE,
    dbo.EMPLOYEE.TERMINATION_DATE,
    dbo.EMP_PAYITEM_MY.SOCSO_AC_NO AS EMPLOYEE_SOCSO_AC_NO, 
    dbo.EMP_PAYITEM_MY.EPF_AC_NO AS EMPLOYEE_EPF_AC_NO, 
    dbo.EMP_PAYITEM_MY.IS_EPF_OLD AS IS_EPF_OLD,
    dbo.EMP_PAYITEM_MY.IS_SOCSO_OLD AS SOCSO_OLD,
    dbo.EMP_PAYITEM_MY.SOCSO_SSFW AS SOCSO_SSFW,
    dbo.EMP_PAYITEM_MY.SOCSO_SSN AS SOCSO_SSN,
    dbo.EMP_PAYITEM_MY.IS_EIS_OLD AS IS_EIS_OLD,
    NATIONAL_CODE,
    CASE WHEN NATIONAL_CODE = 'MAL' THEN 'Y' WHEN NATIONAL_CODE = 'MY' THEN 'Y' ELSE 'N' END AS ISMALAYSIAN,
    (SELECT METHOD FROM CODE WHERE CATEGORY='NAT' AND CODE=NATIONAL_CODE) AS [NATIONAL],
    CASE
        WHEN (((dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '1') OR (dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '2')) AND (SUBSTRING(CONVERT(VARCHAR(10), dbo.EMPLOYEE.HIRED_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), dbo.EMPLOYEE.HIRED_DATE, 103), 4, 2) = @LoginPeriod)
        AND (SUBSTRING(CONVERT(VARCHAR(10), dbo.EMPLOYEE.TERMINATION_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), dbo.EMPLOYEE.TERMINATION_DATE, 103), 4, 2) = @LoginPeriod)) 
        THEN REPLACE(CONVERT(VARCHAR(10), dbo.EMPLOYEE.HIRED_DATE, 103), '/', '')
        WHEN (dbo.EMPLOYEE.TERMINATION_DATE IS NOT NULL AND dbo.EMPLOYEE.TERMINATION_DATE <> '' ) THEN REPLACE(CONVERT(VARCHAR(10), dbo.EMPLOYEE.TERMINATION_DATE, 103), '/', '')
        WHEN (dbo.EMPLOYEE.HIRED_DATE IS NOT NULL AND dbo.EMPLOYEE.HIRED_DATE <> '' ) THEN REPLACE(CONVERT(VARCHAR(10), dbo.EMPLOYEE.HIRED_DATE, 103), '/', '')
        WHEN (dbo.EMPLOYEE.HIRED_DATE <> '' AND dbo.EMPLOYEE.TERMINATION_DATE <> '' ) THEN REPLACE(CONVERT(VARCHAR(10), dbo.EMPLOYEE.HIRED_DATE, 103), '/', '')
    END AS EMPLOYMENTDATE,
    CASE WHEN (dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '1') AND (MONTH(dbo.EMPLOYEE.HIRED_DATE) = SUBSTRING(@LoginPeriod, 5, 2)) AND (YEAR(dbo.EMPLOYEE.HIRED_DATE) = SUBSTRING(@LoginPeriod, 1, 4)) THEN 'B'
    WHEN (dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '1') AND (MONTH(dbo.EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@LoginPeriod, 5, 2)) AND (YEAR(dbo.EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@LoginPeriod, 1, 4)) THEN 'H'
    WHEN (dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '2') AND (MONTH(dbo.EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@LoginPeriod, 5, 2)) AND (YEAR(dbo.EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@LoginPeriod, 1, 4)) THEN 'M'
    WHEN dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '3' THEN 'S'
    WHEN dbo.EMP_PAYITEM_MY.IS_CHG_SOCSO = '4' THEN 'T'
    ELSE '' END AS SOCSO_EMP_STATUS
FROM dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO AND EMPSERV.PERIOD = @LoginPeriod 
    LEFT JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
    LEFT JOIN @TRX_TEMP TEMP ON dbo.EMPLOYEE.EMP_NO = TEMP.EMPCODE AND TEMP.PERIOD = @LoginPeriod
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_ER)), '') AS AMT_ER FROM @TRX_TEMP WHERE PAYCODE = @PAYCOD_EMP GROUP BY EMPCODE
    ) AS PAYCODEEMPER ON dbo.EMPLOYEE.EMP_NO = PAYCODEEMPER.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM @TRX_TEMP WHERE PAYCODE = @PAYCOD_EMP GROUP BY EMPCODE
    ) AS PAYCODEEMPEE ON dbo.EMPLOYEE.EMP_NO = PAYCODEEMPEE.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM @TRX_TEMP WHERE PAYCODE = @TOTAL_PAYCODE GROUP BY EMPCODE
    ) AS TOTALPAYCODE ON dbo.EMPLOYEE.EMP_NO = TOTALPAYCODE.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM @TRX_TEMP WHERE PAYCODE = 'EPFVOL_EMP' GROUP BY EMPCODE
    ) AS EPFVOLEMPEE ON dbo.EMPLOYEE.EMP_NO = EPFVOLEMPEE.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_ER)), '') AS AMT_ER FROM @TRX_TEMP WHERE PAYCODE = 'EPFVOL_EMP' GROUP BY EMPCODE
    ) AS EPFVOLEMPER ON dbo.EMPLOYEE.EMP_NO = EPFVOLEMPER.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM @TRX_TEMP WHERE PAYCODE = @PAYCODE_WAGE GROUP BY EMPCODE
    ) AS PAYCODEWAGE ON dbo.EMPLOYEE.EMP_NO = PAYCODEWAGE.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ABS(SUM(AMT_EE)) AS AMT_EE FROM @TRX_TEMP WHERE PAYCODE = @ZAKAT GROUP BY EMPCODE
    ) AS ZAKAT ON dbo.EMPLOYEE.EMP_NO = ZAKAT.EMPCODE
    LEFT JOIN
    (
        SELECT EMPCODE, ABS(SUM(AMT_EE)) AS AMT_EE FROM @TRX_TEMP_2 WHERE PAYCODE = @ZAKAT GROUP BY EMPCODE
    ) AS PrevZAKAT ON dbo.EMPLOYEE.EMP_NO = PrevZAKAT.EMPCODE
WHERE
    (PAYCODEEMPEE.AMT_EE <> 0 OR PAYCODEEMPER.AMT_ER <> 0 OR TOTALPAYCODE.AMT_EE <> 0 OR EPFVOLEMPEE.AMT_EE <> 0 OR EPFVOLEMPER.AMT_ER <> 0 OR ZAKAT.AMT_EE <> 0) AND
    EMPSERV.PERIOD = @LoginPeriod
    AND ((
";

            // CompanyIn is used a third time here, after the two table-variable loads, so all
            // three restrict to the same company set. As in EPFSOCSOZAKATQuery, this piece and the
            // next complete AND (( … IN ('…')) ), and the brackets must stay balanced across them.
            sqlStatement += "   dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')) 
";

            // The whole SELECT DISTINCT becomes the derived table REPORT, so its computed ZAKATAMT
            // can be filtered by name; the outer WHERE keeps only employees with non-zero current
            // zakat. RowNo is numbered by EMPCODE over the surviving rows, while rows are returned
            // by EMP_NAME, so RowNo need not rise down the result.
            sqlStatement += @"    ) 
    " + addCondition + @"
    " + param["Query"].ToString() + @"
) [REPORT]
WHERE REPORT.ZAKATAMT != 0
ORDER BY
    REPORT.EMP_NAME;

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Gets the zakat account number by company code.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing zakat account number.</returns>
        public System.Data.DataTable GetZakatAccountNumberByCompanyCode(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            string sqlStatement = string.Empty;

            // Reads STATUTORY.TRANSVALUE as ZakatAcc for the @TransType and @CompanyCode pair; if
            // several rows match, all are returned. The leading whitespace inside the verbatim
            // string does not affect the SQL.
            sqlStatement = @"
                       SET NOCOUNT ON;

                       SELECT TRANSVALUE AS ZakatAcc
                       FROM dbo.STATUTORY 
                       WHERE 
                       TRANSTYPE = @TransType
                       AND 
                       COMPANYCODE = @CompanyCode
                    
                       SET NOCOUNT OFF;
                    ";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the Table containing the list of EMPCODE and TOTALAMT using the specified type and paycode.
        /// </summary>
        /// <param name="type">Type to calculate the total amount.</param>
        /// <param name="paycode">Pay code</param>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing the list of EMPCODE and TOTALAMT using the specified type and paycode.</returns>
        public System.Data.DataTable GetTotalAmt(BankSubmissionDAL.TotalType type, string paycode, Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Stays empty for a TotalType value outside the two cases, such as default(TotalType),
            // which is 0 and not a declared member.
            string sqlStatement = string.Empty;

            // Both cases sum one pay code per employee for @LoginPeriod and the cycles from
            // dbo.GetCycle(@CYCLE), excluding trial-run rows. They differ only in summing AMT_EE
            // or AMT_ER. ABS makes each total positive whatever the stored sign, and ISNULL maps
            // an all-NULL sum to 0.
            switch (type)
            {
                case TotalType.EmployeeOnly:
                    // Query is pasted between the company and trial-run filters and the GROUP BY,
                    // so it must start with AND. Because EMPLOYEE is joined in, it can refer to
                    // employee columns. Example: pay-code rows of -80 and -20 for one employee
                    // give TOTALAMT 100.
                    sqlStatement += "SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), 0) AS TOTALAMT FROM EMPLOYEE INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE WHERE PERIOD = @LoginPeriod AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) AND PAYCODE = @sqlParaPayCode \n   AND P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + "') \n AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)\n    " + param["Query"].ToString() + "\n    GROUP BY EMPCODE \n";
                    break;
                case TotalType.EmployerOnly:
                    // Same as the employee case but summing AMT_ER. The trial-run and company
                    // conditions appear in the opposite order, which does not change the result.
                    sqlStatement += "SELECT EMPCODE, ISNULL(ABS(SUM(AMT_ER)), 0) AS TOTALAMT FROM EMPLOYEE INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE WHERE PERIOD = @LoginPeriod AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) AND PAYCODE = @sqlParaPayCode \n  AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)\n   AND P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + "') \n    " + param["Query"].ToString() + "\n    GROUP BY EMPCODE \n";
                    break;
            }
            
            // The pay code travels as a parameter rather than being pasted into the text, under
            // the ParamSyntax-prefixed key form used elsewhere. Add throws ArgumentException if
            // the caller's dictionary already holds this key. The Remove after the fill takes the
            // entry out again, so the same dictionary can be used for another pay code.
            param.Add(dbconn.ParamSyntax + "sqlParaPayCode", paycode);
            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);
            param.Remove(dbconn.ParamSyntax + "sqlParaPayCode");

            return outputTable;
        }

        /// <summary>
        /// Generates the BNM EPF report.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing EPF report.</returns>
        public System.Data.DataTable EPFQuery_Copy(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Each of the six amount derived tables is joined with INNER JOIN, so an employee
            // appears only with EPF_EMP, TOTAL_EPF, EPFVOL_EMP and EPF_WAGE rows in the period and
            // cycles. Joining every P_HTRX row and every EMPSERV row of the employee repeats the
            // result row; SELECT DISTINCT folds the copies into one. The '' fallbacks in ISNULL
            // convert to 0 for the numeric sums. From param it needs only @LoginPeriod and @CYCLE.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT DISTINCT
    dbo.P_HTRX.PERIOD,
    dbo.P_HTRX.EMPCODE,
    dbo.EMPLOYEE.EMP_NAME,
    EPFEMPER.AMT_ER AS EPFEMPER,
    EPFEMPEE.AMT_EE AS EPFEMPEE,
    TOTALEPF.AMT_EE AS TOTALEPF,
    EPFWAGE.AMT_EE AS EPFWAGE,
    EPFVOLEMPEE.AMT_EE AS EPFVOLEMPEE,
    EPFVOLEMPER.AMT_ER AS EPFVOLEMPER,
    ISNULL(dbo.EMPLOYEE.OLD_IC, '') AS OLD_IC,
    ISNULL(dbo.EMPLOYEE.NEW_IC, '') AS NEW_IC,
    ISNULL(dbo.EMPLOYEE.PASSPORT_NO, '') AS PASSPORT_NO,
    ISNULL(dbo.EMPLOYEE.FUND_AC_NO, '') AS FUND_AC_NO,
    ISNULL(dbo.EMPLOYEE.FUND_INITIAL, '') AS FUND_INITIAL
FROM dbo.EMPLOYEE
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_ER)), '') AS AMT_ER FROM dbo.P_HTRX WHERE PAYCODE = 'EPF_EMP' AND PERIOD = @LoginPeriod AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) GROUP BY EMPCODE
    ) AS EPFEMPER ON dbo.EMPLOYEE.EMP_NO = EPFEMPER.EMPCODE
    INNER JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM dbo.P_HTRX WHERE PAYCODE = 'EPF_EMP' AND PERIOD = @LoginPeriod AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) GROUP BY EMPCODE
    ) AS EPFEMPEE ON dbo.EMPLOYEE.EMP_NO = EPFEMPEE.EMPCODE
    INNER JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM dbo.P_HTRX WHERE PAYCODE = 'TOTAL_EPF' AND PERIOD = @LoginPeriod AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) GROUP BY EMPCODE
    ) AS TOTALEPF ON dbo.EMPLOYEE.EMP_NO = TOTALEPF.EMPCODE
    INNER JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM dbo.P_HTRX WHERE PAYCODE = 'EPFVOL_EMP' AND PERIOD = @LoginPeriod AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) GROUP BY EMPCODE
    ) AS EPFVOLEMPEE ON dbo.EMPLOYEE.EMP_NO = EPFVOLEMPEE.EMPCODE
    INNER JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_ER)), '') AS AMT_ER FROM dbo.P_HTRX WHERE PAYCODE = 'EPFVOL_EMP' AND PERIOD = @LoginPeriod AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) GROUP BY EMPCODE
    ) AS EPFVOLEMPER ON dbo.EMPLOYEE.EMP_NO = EPFVOLEMPER.EMPCODE
    INNER JOIN
    (
        SELECT EMPCODE, ISNULL(ABS(SUM(AMT_EE)), '') AS AMT_EE FROM dbo.P_HTRX WHERE PAYCODE = 'EPF_WAGE' AND PERIOD = @LoginPeriod AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) GROUP BY EMPCODE
    ) AS EPFWAGE ON dbo.EMPLOYEE.EMP_NO = EPFWAGE.EMPCODE
WHERE
    (EPFEMPEE.AMT_EE <> 0 OR EPFEMPER.AMT_ER <> 0 OR TOTALEPF.AMT_EE <> 0 OR EPFVOLEMPEE.AMT_EE <> 0 OR EPFVOLEMPER.AMT_ER <> 0) AND
    dbo.P_HTRX.CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) AND
    --dbo.EMPSERV.USERID = @LoginUserId AND
    dbo.P_HTRX.PERIOD = @LoginPeriod
    AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 
ORDER BY
    dbo.EMPLOYEE.EMP_NAME;

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Generates the IBG-Maybank report.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing IBG-Maybank report.</returns>
        public System.Data.DataTable IBG_MAYBANK_Query(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Rewrites the caller's Query entry in place, turning every EMP. into EMPLOYEE.,
            // because this query uses the bare EMPLOYEE table name rather than the EMP alias of
            // the IBG_Details queries. Example: AND EMP.PAY_GROUP = 'A' becomes AND
            // EMPLOYEE.PAY_GROUP = 'A'. The caller sees the rewritten string afterwards. A second
            // call finds no EMP. left and changes nothing, and EMP_BNK. is untouched because no
            // dot follows EMP.
            param["Query"] = param["Query"].ToString().Replace("EMP.", "EMPLOYEE.");

            // Lists one row per employee bank account with a positive BANKTRX amount for the
            // period, the cycles and @EmployerBank, excluding CASH and CHEQ accounts. BANKTRX
            // matches EMP_BNK by BANK_ID and TRXID = TRANSACTIONID, and BankMaster by BANK_ID and
            // branch, so accounts without a BankMaster row drop out. IBG_ROUTE_CODE is LEFT JOINed
            // on @IBG_BANK_GROUP and gives NULL when no route exists. When BENEFICIARY is set, the
            // name and ID columns come from EMP_BNK (ID_TYPE 1, 2 or 3 picks the column) and
            // IS_BNK_OLD becomes 4.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM
(
    SELECT * FROM
    (
        SELECT
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, BANKTRX.PERIOD, RTRIM(BANKTRX.EMP_NO) AS EMPCODE, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN RTRIM(EMPLOYEE.EMP_NAME) ELSE EMP_BNK.BENEFICIARY END AS EMP_NAME, 
            EMPLOYEE.FUND_AC_NO, CONVERT(DECIMAL(25,2),BANKTRX.TRAN_AMT) [TRAN_AMT],EMPLOYEE.ER_BANK_CODE,
            CASE WHEN (EMP_BNK.BANK_ID = 'CASH' OR EMP_BNK.BANK_ID = 'CHEQ') THEN EMP_BNK.BANK_ID ELSE 'NETT_WAGE' END AS BankCashCheq,
            EMP_BNK.BANK_ID, EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE, EMP_BNK.IS_DEFAULT, EMP_BNK.BANK_BRANCH, EMPLOYEE.PAY_GROUP, 
            (SELECT CompanyName from dbo.COMPANIES WHERE CompanyCode = EMPLOYEE.COMPANY_CODE) [CompanyNames],
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMPLOYEE.NEW_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '1'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS NEW_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMPLOYEE.OLD_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '2'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS OLD_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMPLOYEE.PASSPORT_NO, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '3'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS PASSPORT_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL OR EMP_BNK.BENEFICIARY != '' THEN ISNULL(EMP_BNK.ID_NUMBER, '') ELSE '' END AS BENEFICIARY_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN '' ELSE EMP_BNK.ID_TYPE END AS ID_TYPE,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY != '' THEN '4' ELSE EMP_PAYITEM_MY.IS_BNK_OLD END AS IS_BNK_OLD,  
            EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE,
            EMPLOYEE.HIRED_DATE, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.REFERENCE_NO,
            EMPLOYEE.MOBILE_PHONE, EMPLOYEE.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMPLOYEE.NATIONAL_CODE, EMPLOYEE.MARITAL_STATUS, EMPLOYEE.ADDR1, EMPLOYEE.ADDR2, EMPLOYEE.ADDR3,
            EMPLOYEE.POSTAL_CODE, EMPSERV.EMP_STATUS AS EMP_STATUS, EMPSERV.USERID, SUM(EMP_BNK.[PERCENT_]) AS [PERCENT],
            BankMaster.IBG_BANKCODE
        FROM
            EMPLOYEE
            INNER JOIN EMP_BNK ON EMPLOYEE.EMP_NO = EMP_BNK.EMP_NO
            INNER JOIN BANKTRX ON EMPLOYEE.EMP_NO = BANKTRX.EMP_NO AND BANKTRX.BANK_ID = EMP_BNK.BANK_ID AND BANKTRX.TRXID = EMP_BNK.TRANSACTIONID
            --INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE
            INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO
            INNER JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO
            INNER JOIN BankMaster ON BANKTRX.BANK_ID = BankMaster.BANK_ID AND EMP_BNK.BANK_BRANCH = BankMaster.BANK_BRANCH
            LEFT JOIN IBG_ROUTE_CODE ON IBG_ROUTE_CODE.BANK_CODE = @IBG_BANK_GROUP AND IBG_ROUTE_CODE.IBG_CODE = BankMaster.IBG_BANKCODE
        WHERE
            --P_HTRX.PERIOD = @LoginPeriod AND
            BANKTRX.PERIOD = @LoginPeriod AND BANKTRX.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) AND
            EMPSERV.PERIOD = @LoginPeriod AND
            --EMPSERV.USERID = @LoginUserId AND
            BANKTRX.TRAN_AMT > 0
            AND EMP_BNK.BANK_ID NOT IN ('CHEQ', 'CASH') 
            --EMPSERV.EMP_STATUS = 'A'
            AND EMPLOYEE.ER_BANK_CODE = @EmployerBank
            " + param["Query"].ToString() + @"
        GROUP BY
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, BANKTRX.PERIOD, BANKTRX.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.FUND_AC_NO, BANKTRX.TRAN_AMT,EMPLOYEE.ER_BANK_CODE, EMP_BNK.BANK_ID,
            EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE,EMP_BNK.IS_DEFAULT, EMP_BNK.BANK_BRANCH, EMPLOYEE.PAY_GROUP,EMPLOYEE.COMPANY_CODE, EMPLOYEE.NEW_IC, EMPLOYEE.OLD_IC,
            EMPLOYEE.PASSPORT_NO, EMP_PAYITEM_MY.IS_BNK_OLD, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE,
            EMPLOYEE.HIRED_DATE, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.REFERENCE_NO,
            EMPLOYEE.MOBILE_PHONE, EMPLOYEE.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMPLOYEE.NATIONAL_CODE, EMPLOYEE.MARITAL_STATUS, EMPLOYEE.ADDR1, EMPLOYEE.ADDR2, EMPLOYEE.ADDR3,
            EMPLOYEE.POSTAL_CODE, EMPSERV.EMP_STATUS, EMPSERV.USERID, EMP_BNK.BENEFICIARY, EMP_BNK.ID_NUMBER, EMP_BNK.ID_TYPE,
            BankMaster.IBG_BANKCODE  
        --HAVING
        --    SUM(BANKTRX.BANK_AMT) > 0
    ) AS D
    PIVOT
    (
        SUM(TRAN_AMT)
        FOR BankCashCheq IN (NETT_WAGE, CASH, CHEQ)
    ) AS PIV
) Pivoted
ORDER BY
    Pivoted.BANK_ID,
    Pivoted.BANK_BRANCH,
    Pivoted.PERIOD,
    Pivoted.EMP_NAME,
    Pivoted.BANK_AC_NO

SET NOCOUNT OFF;";

            // The PIVOT spreads TRAN_AMT over NETT_WAGE, CASH and CHEQ columns and groups
            // implicitly by every other column of D. With CASH and CHEQ accounts filtered out,
            // every row lands in NETT_WAGE and the CASH and CHEQ columns come back NULL. Output is
            // ordered by bank, branch, period, name and account number.
            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Generates the IBG-Maybank report for claim giro.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing IBG-Maybank report.</returns>
        public System.Data.DataTable IBG_MAYBANK_Query_Claim_Giro(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Same in-place EMP. to EMPLOYEE. rewrite of the caller's Query as in
            // IBG_MAYBANK_Query, because this query also uses the bare EMPLOYEE table name.
            param["Query"] = param["Query"].ToString().Replace("EMP.", "EMPLOYEE.");

            // Amounts come from MEDICAL rows with ALLW_DED_CODE $CLMGIRO whose PERIOD_TO_TRANSFER
            // is the period. Each amount is split across accounts as EMPLOYER_AMOUNT × PERCENT_ /
            // TOTAL_PERCENT, where TOTAL_PERCENT sums PERCENT_ over all the employee's EMP_BNK
            // rows, CASH and CHEQ included. Example: 300 with a bank share of 40 and a cash share
            // of 60 gives 120 on the bank row, and the cash row is filtered out. Accounts with
            // PERCENT_ of 0 or less are skipped. Distinct claim amounts form separate D rows,
            // which the PIVOT sums back together.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM
(
    SELECT * FROM
    (
        SELECT
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, MEDICAL.PERIOD_TO_TRANSFER [PERIOD], RTRIM(EMPLOYEE.EMP_NO) AS EMPCODE, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN RTRIM(EMPLOYEE.EMP_NAME) ELSE EMP_BNK.BENEFICIARY END AS EMP_NAME, 
            EMPLOYEE.FUND_AC_NO, CONVERT(DECIMAL(25,2),SUM(MEDICAL.EMPLOYER_AMOUNT * EMP_BNK.[PERCENT_] / BNK_TOTAL.TOTAL_PERCENT)) [TRAN_AMT],EMPLOYEE.ER_BANK_CODE,
            CASE WHEN (EMP_BNK.BANK_ID = 'CASH' OR EMP_BNK.BANK_ID = 'CHEQ') THEN EMP_BNK.BANK_ID ELSE 'NETT_WAGE' END AS BankCashCheq,
            EMP_BNK.BANK_ID, EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE, EMP_BNK.IS_DEFAULT, EMP_BNK.BANK_BRANCH, EMPLOYEE.PAY_GROUP, 
            (SELECT CompanyName from dbo.COMPANIES WHERE CompanyCode = EMPLOYEE.COMPANY_CODE) [CompanyNames],
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMPLOYEE.NEW_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '1'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS NEW_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMPLOYEE.OLD_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '2'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS OLD_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMPLOYEE.PASSPORT_NO, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '3'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS PASSPORT_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL OR EMP_BNK.BENEFICIARY != '' THEN ISNULL(EMP_BNK.ID_NUMBER, '') ELSE '' END AS BENEFICIARY_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN '' ELSE EMP_BNK.ID_TYPE END AS ID_TYPE,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY != '' THEN '4' ELSE EMP_PAYITEM_MY.IS_BNK_OLD END AS IS_BNK_OLD,  
            EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE,
            EMPLOYEE.HIRED_DATE, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.REFERENCE_NO,
            EMPLOYEE.MOBILE_PHONE, EMPLOYEE.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMPLOYEE.NATIONAL_CODE, EMPLOYEE.MARITAL_STATUS, EMPLOYEE.ADDR1, EMPLOYEE.ADDR2, EMPLOYEE.ADDR3,
            EMPLOYEE.POSTAL_CODE, EMPSERV.EMP_STATUS AS EMP_STATUS, EMPSERV.USERID,
            BankMaster.IBG_BANKCODE
        FROM
            EMPLOYEE
            INNER JOIN EMP_BNK ON EMPLOYEE.EMP_NO = EMP_BNK.EMP_NO
            INNER JOIN MEDICAL ON MEDICAL.EMPCODE = EMPLOYEE.EMP_NO
            INNER JOIN (SELECT EMP_NO, SUM([PERCENT_]) AS TOTAL_PERCENT FROM EMP_BNK GROUP BY EMP_NO) BNK_TOTAL ON BNK_TOTAL.EMP_NO = EMP_BNK.EMP_NO
            INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO
            INNER JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO
            INNER JOIN BankMaster ON EMP_BNK.BANK_ID = BankMaster.BANK_ID AND EMP_BNK.BANK_BRANCH = BankMaster.BANK_BRANCH
            LEFT JOIN IBG_ROUTE_CODE ON IBG_ROUTE_CODE.BANK_CODE = @IBG_BANK_GROUP AND IBG_ROUTE_CODE.IBG_CODE = BankMaster.IBG_BANKCODE
        WHERE
            MEDICAL.PERIOD_TO_TRANSFER = @LoginPeriod AND MEDICAL.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) AND
            EMPSERV.PERIOD = @LoginPeriod AND
            EMP_BNK.[PERCENT_] > 0
            AND MEDICAL.ALLW_DED_CODE = '$CLMGIRO'
            AND EMP_BNK.BANK_ID NOT IN ('CHEQ', 'CASH') 
            AND EMPLOYEE.ER_BANK_CODE = @EmployerBank
            " + param["Query"].ToString() + @"
        GROUP BY
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, MEDICAL.PERIOD_TO_TRANSFER, EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.FUND_AC_NO, MEDICAL.EMPLOYER_AMOUNT,EMPLOYEE.ER_BANK_CODE, EMP_BNK.BANK_ID,
            EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE,EMP_BNK.IS_DEFAULT, EMP_BNK.BANK_BRANCH, EMPLOYEE.PAY_GROUP,EMPLOYEE.COMPANY_CODE, EMPLOYEE.NEW_IC, EMPLOYEE.OLD_IC,
            EMPLOYEE.PASSPORT_NO, EMP_PAYITEM_MY.IS_BNK_OLD, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE,
            EMPLOYEE.HIRED_DATE, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.REFERENCE_NO,
            EMPLOYEE.MOBILE_PHONE, EMPLOYEE.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMPLOYEE.NATIONAL_CODE, EMPLOYEE.MARITAL_STATUS, EMPLOYEE.ADDR1, EMPLOYEE.ADDR2, EMPLOYEE.ADDR3,
            EMPLOYEE.POSTAL_CODE, EMPSERV.EMP_STATUS, EMPSERV.USERID, EMP_BNK.BENEFICIARY, EMP_BNK.ID_NUMBER, EMP_BNK.ID_TYPE,
            BankMaster.IBG_BANKCODE  
        --HAVING
        --    SUM(BANKTRX.BANK_AMT) > 0
    ) AS D
    PIVOT
    (
        SUM(TRAN_AMT)
        FOR BankCashCheq IN (NETT_WAGE, CASH, CHEQ)
    ) AS PIV
) Pivoted
ORDER BY
    Pivoted.BANK_ID,
    Pivoted.BANK_BRANCH,
    Pivoted.PERIOD,
    Pivoted.EMP_NAME,
    Pivoted.BANK_AC_NO

SET NOCOUNT OFF;";

            // Result shape matches IBG_MAYBANK_Query except that there is no PERCENT column.
            // PERIOD comes from MEDICAL.PERIOD_TO_TRANSFER, and the pivot again leaves CASH and
            // CHEQ as NULL.
            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Generates the IBG Details report.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing IBG Details report.</returns>
        public System.Data.DataTable IBG_Details_RHB_Query(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Uses the alias EMP for EMPLOYEE and does not rewrite Query, so the caller's filter
            // must name EMP. columns; Query sits before the fixed AND conditions and must start
            // with AND. Besides the per-account filter on EMP_BNK.BANK_ID, the employee's own
            // EMPLOYEE.BANK_ID must be RHB or RHIB. EMPLOYEE_NAME always carries the employee's
            // name, even when EMP_NAME shows a beneficiary. RowNo orders by BANK_ID only, so ties
            // within one bank are numbered in no fixed order and need not follow the final ORDER
            // BY.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT ROW_NUMBER() OVER (ORDER BY Pivoted.BANK_ID) [RowNo], * FROM
(
    SELECT * FROM
    (
        SELECT
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, BANKTRX.PERIOD, RTRIM(BANKTRX.EMP_NO) AS EMPCODE, 
            RTRIM(EMP.EMP_NAME) AS EMPLOYEE_NAME, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN RTRIM(EMP.EMP_NAME) ELSE EMP_BNK.BENEFICIARY END AS EMP_NAME, 
            EMP.FUND_AC_NO, CONVERT(DECIMAL(25,2),BANKTRX.TRAN_AMT) [TRAN_AMT],
            CASE WHEN (EMP_BNK.BANK_ID = 'CASH' OR EMP_BNK.BANK_ID = 'CHEQ') THEN EMP_BNK.BANK_ID ELSE 'NETT_WAGE' END AS BankCashCheq,
            EMP_BNK.BANK_ID, EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE, EMP_BNK.BANK_BRANCH, EMP.PAY_GROUP, 
            (SELECT BANKNAME FROM BANKMASTER WHERE BANK_ID = EMP_BNK.BANK_ID and BANK_BRANCH = EMP_BNK.BANK_BRANCH) AS BANKNAME, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.NEW_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '1'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS NEW_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.OLD_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '2'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS OLD_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.PASSPORT_NO, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '3'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS PASSPORT_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL OR EMP_BNK.BENEFICIARY != '' THEN ISNULL(EMP_BNK.ID_NUMBER, '') ELSE '' END AS BENEFICIARY_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN '' ELSE EMP_BNK.ID_TYPE END AS ID_TYPE,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY != '' THEN '4' ELSE EMP_PAYITEM_MY.IS_BNK_OLD END AS IS_BNK_OLD,  
            EMP.TERMINATION_DATE, EMP.LAST_PAYMENT_DATE,
            EMP.HIRED_DATE, EMP.DEPARTMENT_CODE, EMP.COST_CENTRE_CODE, EMP.REFERENCE_NO,
            EMP.MOBILE_PHONE, EMP.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMP.NATIONAL_CODE, EMP.MARITAL_STATUS, EMP.ADDR1, EMP.ADDR2, EMP.ADDR3,
            (SELECT METHOD FROM CODE WHERE CATEGORY = 'NAT' AND CODE = EMP.NATIONAL_CODE) AS CP39_COUNTRY_CODE,
            EMP.POSTAL_CODE, EMPSERV.EMP_STATUS AS EMP_STATUS, EMPSERV.USERID, SUM(EMP_BNK.[PERCENT_]) AS [PERCENT],
            EMP.BANKRESIDENTSTATUS
        FROM
            EMPLOYEE EMP
            INNER JOIN EMP_BNK ON EMP.EMP_NO = EMP_BNK.EMP_NO
            INNER JOIN BANKTRX ON EMP.EMP_NO = BANKTRX.EMP_NO AND BANKTRX.BANK_ID = EMP_BNK.BANK_ID AND BANKTRX.TRXID = EMP_BNK.TRANSACTIONID
            --INNER JOIN P_HTRX ON EMP.EMP_NO = P_HTRX.EMPCODE
            INNER JOIN EMPSERV ON EMP.EMP_NO = EMPSERV.EMP_NO
            INNER JOIN EMP_PAYITEM_MY ON EMP.EMP_NO = EMP_PAYITEM_MY.EMP_NO
            INNER JOIN BankMaster ON BANKTRX.BANK_ID = BankMaster.BANK_ID AND EMP_BNK.BANK_BRANCH = BankMaster.BANK_BRANCH
            LEFT JOIN IBG_ROUTE_CODE ON IBG_ROUTE_CODE.BANK_CODE = @IBG_BANK_GROUP AND IBG_ROUTE_CODE.IBG_CODE = BankMaster.IBG_BANKCODE
        WHERE
            --P_HTRX.PERIOD = @LoginPeriod AND
            BANKTRX.PERIOD = @LoginPeriod AND BANKTRX.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) AND
            EMPSERV.PERIOD = @LoginPeriod AND
            --EMPSERV.USERID = @LoginUserId AND
            BANKTRX.TRAN_AMT > 0
            AND EMP_BNK.BANK_ID NOT IN ('CHEQ', 'CASH') 
            --EMPSERV.EMP_STATUS = 'A'
            " + param["Query"].ToString() + @"
            AND EMP.ER_BANK_CODE  = @EmployerBank 
            AND EMP.BANK_ID IN ('RHB','RHIB')
        GROUP BY
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, BANKTRX.PERIOD, BANKTRX.EMP_NO, EMP.EMP_NAME, EMP.FUND_AC_NO, BANKTRX.TRAN_AMT, EMP_BNK.BANK_ID,
            EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE, EMP_BNK.BANK_BRANCH, EMP.PAY_GROUP, EMP.NEW_IC, EMP.OLD_IC,
            EMP.PASSPORT_NO, EMP_PAYITEM_MY.IS_BNK_OLD, EMP.TERMINATION_DATE, EMP.LAST_PAYMENT_DATE,
            EMP.HIRED_DATE, EMP.DEPARTMENT_CODE, EMP.COST_CENTRE_CODE, EMP.REFERENCE_NO,
            EMP.MOBILE_PHONE, EMP.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMP.NATIONAL_CODE, EMP.MARITAL_STATUS, EMP.ADDR1, EMP.ADDR2, EMP.ADDR3,
            EMP.POSTAL_CODE, EMPSERV.EMP_STATUS, EMPSERV.USERID, EMP_BNK.BENEFICIARY, EMP_BNK.ID_NUMBER, EMP_BNK.ID_TYPE, EMP.BANKRESIDENTSTATUS  
        --HAVING
        --    SUM(BANKTRX.BANK_AMT) > 0
    ) AS D
    PIVOT
    (
        SUM(TRAN_AMT)
        FOR BankCashCheq IN (NETT_WAGE, CASH, CHEQ)
    ) AS PIV
) Pivoted
ORDER BY
    Pivoted.BANK_ID,
    Pivoted.BANK_BRANCH,
    Pivoted.PERIOD,
    Pivoted.EMP_NAME,
    Pivoted.BANK_AC_NO

SET NOCOUNT OFF;";

            // The BANKNAME and CP39_COUNTRY_CODE subqueries must each return at most one row per
            // key, or SQL Server raises an error for the whole batch and no table is filled.
            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Generates the IBG Details RHB report for claim giro.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing IBG Details report.</returns>
        public System.Data.DataTable IBG_Details_RHB_Query_Claim_Giro(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Combines the RHB filters of IBG_Details_RHB_Query with the MEDICAL $CLMGIRO share
            // split of IBG_MAYBANK_Query_Claim_Giro; for example, 200 split over two bank accounts
            // with shares of 50 each gives 100 on each row. There is no PERCENT column. Query
            // again uses the EMP alias and must start with AND.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT ROW_NUMBER() OVER (ORDER BY Pivoted.BANK_ID) [RowNo], * FROM
(
    SELECT * FROM
    (
        SELECT
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, MEDICAL.PERIOD_TO_TRANSFER [PERIOD], RTRIM(EMP.EMP_NO) AS EMPCODE, 
            RTRIM(EMP.EMP_NAME) AS EMPLOYEE_NAME, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN RTRIM(EMP.EMP_NAME) ELSE EMP_BNK.BENEFICIARY END AS EMP_NAME, 
            EMP.FUND_AC_NO, CONVERT(DECIMAL(25,2),SUM(MEDICAL.EMPLOYER_AMOUNT * EMP_BNK.[PERCENT_] / BNK_TOTAL.TOTAL_PERCENT)) [TRAN_AMT],
            CASE WHEN (EMP_BNK.BANK_ID = 'CASH' OR EMP_BNK.BANK_ID = 'CHEQ') THEN EMP_BNK.BANK_ID ELSE 'NETT_WAGE' END AS BankCashCheq,
            EMP_BNK.BANK_ID, EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE, EMP_BNK.BANK_BRANCH, EMP.PAY_GROUP, 
            (SELECT BANKNAME FROM BANKMASTER WHERE BANK_ID = EMP_BNK.BANK_ID and BANK_BRANCH = EMP_BNK.BANK_BRANCH) AS BANKNAME, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.NEW_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '1'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS NEW_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.OLD_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '2'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS OLD_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.PASSPORT_NO, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '3'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS PASSPORT_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL OR EMP_BNK.BENEFICIARY != '' THEN ISNULL(EMP_BNK.ID_NUMBER, '') ELSE '' END AS BENEFICIARY_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN '' ELSE EMP_BNK.ID_TYPE END AS ID_TYPE,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY != '' THEN '4' ELSE EMP_PAYITEM_MY.IS_BNK_OLD END AS IS_BNK_OLD,  
            EMP.TERMINATION_DATE, EMP.LAST_PAYMENT_DATE,
            EMP.HIRED_DATE, EMP.DEPARTMENT_CODE, EMP.COST_CENTRE_CODE, EMP.REFERENCE_NO,
            EMP.MOBILE_PHONE, EMP.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMP.NATIONAL_CODE, EMP.MARITAL_STATUS, EMP.ADDR1, EMP.ADDR2, EMP.ADDR3,
            (SELECT METHOD FROM CODE WHERE CATEGORY = 'NAT' AND CODE = EMP.NATIONAL_CODE) AS CP39_COUNTRY_CODE,
            EMP.POSTAL_CODE, EMPSERV.EMP_STATUS AS EMP_STATUS, EMPSERV.USERID,
            EMP.BANKRESIDENTSTATUS
        FROM
            EMPLOYEE EMP
            INNER JOIN EMP_BNK ON EMP.EMP_NO = EMP_BNK.EMP_NO
            INNER JOIN MEDICAL ON MEDICAL.EMPCODE = EMP.EMP_NO
            INNER JOIN (SELECT EMP_NO, SUM([PERCENT_]) AS TOTAL_PERCENT FROM EMP_BNK GROUP BY EMP_NO) BNK_TOTAL ON BNK_TOTAL.EMP_NO = EMP_BNK.EMP_NO
            INNER JOIN EMPSERV ON EMP.EMP_NO = EMPSERV.EMP_NO
            INNER JOIN EMP_PAYITEM_MY ON EMP.EMP_NO = EMP_PAYITEM_MY.EMP_NO
            INNER JOIN BankMaster ON EMP_BNK.BANK_ID = BankMaster.BANK_ID AND EMP_BNK.BANK_BRANCH = BankMaster.BANK_BRANCH
            LEFT JOIN IBG_ROUTE_CODE ON IBG_ROUTE_CODE.BANK_CODE = @IBG_BANK_GROUP AND IBG_ROUTE_CODE.IBG_CODE = BankMaster.IBG_BANKCODE
        WHERE
            MEDICAL.PERIOD_TO_TRANSFER = @LoginPeriod AND MEDICAL.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) AND
            EMPSERV.PERIOD = @LoginPeriod AND
            EMP_BNK.[PERCENT_] > 0
            AND MEDICAL.ALLW_DED_CODE = '$CLMGIRO'
            AND EMP_BNK.BANK_ID NOT IN ('CHEQ', 'CASH') 
            " + param["Query"].ToString() + @"
            AND EMP.ER_BANK_CODE  = @EmployerBank 
            AND EMP.BANK_ID IN ('RHB','RHIB')
        GROUP BY
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, MEDICAL.PERIOD_TO_TRANSFER, EMP.EMP_NO, EMP.EMP_NAME, EMP.FUND_AC_NO, MEDICAL.EMPLOYER_AMOUNT, EMP_BNK.BANK_ID,
            EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE, EMP_BNK.BANK_BRANCH, EMP.PAY_GROUP, EMP.NEW_IC, EMP.OLD_IC,
            EMP.PASSPORT_NO, EMP_PAYITEM_MY.IS_BNK_OLD, EMP.TERMINATION_DATE, EMP.LAST_PAYMENT_DATE,
            EMP.HIRED_DATE, EMP.DEPARTMENT_CODE, EMP.COST_CENTRE_CODE, EMP.REFERENCE_NO,
            EMP.MOBILE_PHONE, EMP.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMP.NATIONAL_CODE, EMP.MARITAL_STATUS, EMP.ADDR1, EMP.ADDR2, EMP.ADDR3,
            EMP.POSTAL_CODE, EMPSERV.EMP_STATUS, EMPSERV.USERID, EMP_BNK.BENEFICIARY, EMP_BNK.ID_NUMBER, EMP_BNK.ID_TYPE, EMP.BANKRESIDENTSTATUS  
        --HAVING
        --    SUM(BANKTRX.BANK_AMT) > 0
    ) AS D
    PIVOT
    (
        SUM(TRAN_AMT)
        FOR BankCashCheq IN (NETT_WAGE, CASH, CHEQ)
    ) AS PIV
) Pivoted
ORDER BY
    Pivoted.BANK_ID,
    Pivoted.BANK_BRANCH,
    Pivoted.PERIOD,
    Pivoted.EMP_NAME,
    Pivoted.BANK_AC_NO

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Generates the IBG Details report.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing IBG Details report.</returns>
        public System.Data.DataTable IBG_Details_Query(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Like IBG_Details_RHB_Query but without the RHB/RHIB restriction. It joins
            // COMPANY_EMPLOYER_BANK on the employee's ER_BANK_CODE and COMPANY_CODE and keeps only
            // rows whose ACCOUNT_NO equals @CompanyAccNo. A call therefore returns only employees
            // whose company has an employer-bank row with that account number. COMPANY_CODE and
            // CompanyNames are added, and COMPANY_CODE is in the GROUP BY, so different companies
            // stay on separate rows.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT ROW_NUMBER() OVER (ORDER BY Pivoted.BANK_ID) [RowNo], * FROM
(
    SELECT * FROM
    (
        SELECT
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, BANKTRX.PERIOD, RTRIM(BANKTRX.EMP_NO) AS EMPCODE, 
            RTRIM(EMP.EMP_NAME) AS EMPLOYEE_NAME, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN RTRIM(EMP.EMP_NAME) ELSE EMP_BNK.BENEFICIARY END AS EMP_NAME, 
            EMP.FUND_AC_NO, CONVERT(DECIMAL(25,2),BANKTRX.TRAN_AMT) [TRAN_AMT],
            CASE WHEN (EMP_BNK.BANK_ID = 'CASH' OR EMP_BNK.BANK_ID = 'CHEQ') THEN EMP_BNK.BANK_ID ELSE 'NETT_WAGE' END AS BankCashCheq,
            EMP_BNK.BANK_ID, EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE, EMP_BNK.BANK_BRANCH, EMP.PAY_GROUP, 
            (SELECT BANKNAME FROM BANKMASTER WHERE BANK_ID = EMP_BNK.BANK_ID and BANK_BRANCH = EMP_BNK.BANK_BRANCH) AS BANKNAME, 
            EMP.COMPANY_CODE [COMPANY_CODE], (SELECT CompanyName from dbo.COMPANIES WHERE CompanyCode = EMP.COMPANY_CODE) [CompanyNames],
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.NEW_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '1'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS NEW_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.OLD_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '2'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS OLD_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.PASSPORT_NO, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '3'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS PASSPORT_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL OR EMP_BNK.BENEFICIARY != '' THEN ISNULL(EMP_BNK.ID_NUMBER, '') ELSE '' END AS BENEFICIARY_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN '' ELSE EMP_BNK.ID_TYPE END AS ID_TYPE,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY != '' THEN '4' ELSE EMP_PAYITEM_MY.IS_BNK_OLD END AS IS_BNK_OLD,  
            EMP.TERMINATION_DATE, EMP.LAST_PAYMENT_DATE,
            EMP.HIRED_DATE, EMP.DEPARTMENT_CODE, EMP.COST_CENTRE_CODE, EMP.REFERENCE_NO,
            EMP.MOBILE_PHONE, EMP.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMP.NATIONAL_CODE, EMP.MARITAL_STATUS, EMP.ADDR1, EMP.ADDR2, EMP.ADDR3,
            (SELECT METHOD FROM CODE WHERE CATEGORY = 'NAT' AND CODE = EMP.NATIONAL_CODE) AS CP39_COUNTRY_CODE,
            EMP.POSTAL_CODE, EMPSERV.EMP_STATUS AS EMP_STATUS, EMPSERV.USERID, SUM(EMP_BNK.[PERCENT_]) AS [PERCENT],
            EMP.BANKRESIDENTSTATUS
        FROM
            EMPLOYEE EMP
            INNER JOIN EMP_BNK ON EMP.EMP_NO = EMP_BNK.EMP_NO
            INNER JOIN BANKTRX ON EMP.EMP_NO = BANKTRX.EMP_NO AND BANKTRX.BANK_ID = EMP_BNK.BANK_ID AND BANKTRX.TRXID = EMP_BNK.TRANSACTIONID
            --INNER JOIN P_HTRX ON EMP.EMP_NO = P_HTRX.EMPCODE
            INNER JOIN EMPSERV ON EMP.EMP_NO = EMPSERV.EMP_NO
            INNER JOIN EMP_PAYITEM_MY ON EMP.EMP_NO = EMP_PAYITEM_MY.EMP_NO
            INNER JOIN BankMaster ON BANKTRX.BANK_ID = BankMaster.BANK_ID AND EMP_BNK.BANK_BRANCH = BankMaster.BANK_BRANCH
            INNER JOIN COMPANY_EMPLOYER_BANK CEB ON CEB.ER_BANK_CODE = EMP.ER_BANK_CODE AND CEB.COMPANYCODE IN(SELECT COMPANY_CODE FROM EMPLOYEE WHERE EMP_NO = EMP.EMP_NO)
            LEFT JOIN IBG_ROUTE_CODE ON IBG_ROUTE_CODE.BANK_CODE = @IBG_BANK_GROUP AND IBG_ROUTE_CODE.IBG_CODE = BankMaster.IBG_BANKCODE
        WHERE
            --P_HTRX.PERIOD = @LoginPeriod AND
            BANKTRX.PERIOD = @LoginPeriod AND BANKTRX.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) AND
            EMPSERV.PERIOD = @LoginPeriod AND
            --EMPSERV.USERID = @LoginUserId AND
            BANKTRX.TRAN_AMT > 0
            AND EMP_BNK.BANK_ID NOT IN ('CHEQ', 'CASH') 
            --EMPSERV.EMP_STATUS = 'A'
            " + param["Query"].ToString() + @"
            AND EMP.ER_BANK_CODE  = @EmployerBank 
            AND CEB.ACCOUNT_NO  = @CompanyAccNo 
        GROUP BY
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, BANKTRX.PERIOD, BANKTRX.EMP_NO, EMP.EMP_NAME, EMP.FUND_AC_NO, BANKTRX.TRAN_AMT, EMP_BNK.BANK_ID, EMP.COMPANY_CODE,
            EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE, EMP_BNK.BANK_BRANCH, EMP.PAY_GROUP, EMP.NEW_IC, EMP.OLD_IC,
            EMP.PASSPORT_NO, EMP_PAYITEM_MY.IS_BNK_OLD, EMP.TERMINATION_DATE, EMP.LAST_PAYMENT_DATE,
            EMP.HIRED_DATE, EMP.DEPARTMENT_CODE, EMP.COST_CENTRE_CODE, EMP.REFERENCE_NO,
            EMP.MOBILE_PHONE, EMP.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMP.NATIONAL_CODE, EMP.MARITAL_STATUS, EMP.ADDR1, EMP.ADDR2, EMP.ADDR3,
            EMP.POSTAL_CODE, EMPSERV.EMP_STATUS, EMPSERV.USERID, EMP_BNK.BENEFICIARY, EMP_BNK.ID_NUMBER, EMP_BNK.ID_TYPE, EMP.BANKRESIDENTSTATUS  
        --HAVING
        --    SUM(BANKTRX.BANK_AMT) > 0
    ) AS D
    PIVOT
    (
        SUM(TRAN_AMT)
        FOR BankCashCheq IN (NETT_WAGE, CASH, CHEQ)
    ) AS PIV
) Pivoted
ORDER BY
    Pivoted.BANK_ID,
    Pivoted.BANK_BRANCH,
    Pivoted.PERIOD,
    Pivoted.EMP_NAME,
    Pivoted.BANK_AC_NO

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Generates the IBG Details report for claim giro.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing IBG Details report.</returns>
        public System.Data.DataTable IBG_Details_Query_Claim_Giro(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Claim-giro form of IBG_Details_Query. MEDICAL $CLMGIRO amounts are split by PERCENT_
            // / TOTAL_PERCENT as in IBG_MAYBANK_Query_Claim_Giro and restricted by @CompanyAccNo
            // through COMPANY_EMPLOYER_BANK. Example: 90 over account shares of 1 and 2 gives 30
            // and 60. Query must use the EMP alias and start with AND.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT ROW_NUMBER() OVER (ORDER BY Pivoted.BANK_ID) [RowNo], * FROM
(
    SELECT * FROM
    (
        SELECT
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, MEDICAL.PERIOD_TO_TRANSFER [PERIOD], RTRIM(EMP.EMP_NO) AS EMPCODE, 
            RTRIM(EMP.EMP_NAME) AS EMPLOYEE_NAME, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN RTRIM(EMP.EMP_NAME) ELSE EMP_BNK.BENEFICIARY END AS EMP_NAME, 
            EMP.FUND_AC_NO, CONVERT(DECIMAL(25,2),SUM(MEDICAL.EMPLOYER_AMOUNT * EMP_BNK.[PERCENT_] / BNK_TOTAL.TOTAL_PERCENT)) [TRAN_AMT],
            CASE WHEN (EMP_BNK.BANK_ID = 'CASH' OR EMP_BNK.BANK_ID = 'CHEQ') THEN EMP_BNK.BANK_ID ELSE 'NETT_WAGE' END AS BankCashCheq,
            EMP_BNK.BANK_ID, EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE, EMP_BNK.BANK_BRANCH, EMP.PAY_GROUP, 
            (SELECT BANKNAME FROM BANKMASTER WHERE BANK_ID = EMP_BNK.BANK_ID and BANK_BRANCH = EMP_BNK.BANK_BRANCH) AS BANKNAME, 
            EMP.COMPANY_CODE [COMPANY_CODE], (SELECT CompanyName from dbo.COMPANIES WHERE CompanyCode = EMP.COMPANY_CODE) [CompanyNames],
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.NEW_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '1'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS NEW_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.OLD_IC, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '2'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS OLD_IC, 
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN ISNULL(EMP.PASSPORT_NO, '') WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY <> '' AND EMP_BNK.ID_TYPE = '3'  THEN ISNULL(EMP_BNK.ID_NUMBER, '')  ELSE '' END AS PASSPORT_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL OR EMP_BNK.BENEFICIARY != '' THEN ISNULL(EMP_BNK.ID_NUMBER, '') ELSE '' END AS BENEFICIARY_NO,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NULL OR EMP_BNK.BENEFICIARY  = '' THEN '' ELSE EMP_BNK.ID_TYPE END AS ID_TYPE,  
            CASE WHEN EMP_BNK.BENEFICIARY IS NOT NULL AND EMP_BNK.BENEFICIARY != '' THEN '4' ELSE EMP_PAYITEM_MY.IS_BNK_OLD END AS IS_BNK_OLD,  
            EMP.TERMINATION_DATE, EMP.LAST_PAYMENT_DATE,
            EMP.HIRED_DATE, EMP.DEPARTMENT_CODE, EMP.COST_CENTRE_CODE, EMP.REFERENCE_NO,
            EMP.MOBILE_PHONE, EMP.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMP.NATIONAL_CODE, EMP.MARITAL_STATUS, EMP.ADDR1, EMP.ADDR2, EMP.ADDR3,
            (SELECT METHOD FROM CODE WHERE CATEGORY = 'NAT' AND CODE = EMP.NATIONAL_CODE) AS CP39_COUNTRY_CODE,
            EMP.POSTAL_CODE, EMPSERV.EMP_STATUS AS EMP_STATUS, EMPSERV.USERID,
            EMP.BANKRESIDENTSTATUS
        FROM
            EMPLOYEE EMP
            INNER JOIN EMP_BNK ON EMP.EMP_NO = EMP_BNK.EMP_NO
            INNER JOIN MEDICAL ON MEDICAL.EMPCODE = EMP.EMP_NO
            INNER JOIN (SELECT EMP_NO, SUM([PERCENT_]) AS TOTAL_PERCENT FROM EMP_BNK GROUP BY EMP_NO) BNK_TOTAL ON BNK_TOTAL.EMP_NO = EMP_BNK.EMP_NO
            INNER JOIN EMPSERV ON EMP.EMP_NO = EMPSERV.EMP_NO
            INNER JOIN EMP_PAYITEM_MY ON EMP.EMP_NO = EMP_PAYITEM_MY.EMP_NO
            INNER JOIN BankMaster ON EMP_BNK.BANK_ID = BankMaster.BANK_ID AND EMP_BNK.BANK_BRANCH = BankMaster.BANK_BRANCH
            INNER JOIN COMPANY_EMPLOYER_BANK CEB ON CEB.ER_BANK_CODE = EMP.ER_BANK_CODE AND CEB.COMPANYCODE IN(SELECT COMPANY_CODE FROM EMPLOYEE WHERE EMP_NO = EMP.EMP_NO)
            LEFT JOIN IBG_ROUTE_CODE ON IBG_ROUTE_CODE.BANK_CODE = @IBG_BANK_GROUP AND IBG_ROUTE_CODE.IBG_CODE = BankMaster.IBG_BANKCODE
        WHERE
            --P_HTRX.PERIOD = @LoginPeriod AND
            MEDICAL.PERIOD_TO_TRANSFER = @LoginPeriod AND MEDICAL.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) AND
            EMPSERV.PERIOD = @LoginPeriod AND
            EMP_BNK.[PERCENT_] > 0
            AND MEDICAL.ALLW_DED_CODE = '$CLMGIRO'
            AND EMP_BNK.BANK_ID NOT IN ('CHEQ', 'CASH') 
            " + param["Query"].ToString() + @"
            AND EMP.ER_BANK_CODE  = @EmployerBank 
            AND CEB.ACCOUNT_NO  = @CompanyAccNo 
        GROUP BY
            IBG_ROUTE_CODE.IBG_ROUTE_CODE, MEDICAL.PERIOD_TO_TRANSFER, EMP.EMP_NO, EMP.EMP_NAME, EMP.FUND_AC_NO, MEDICAL.EMPLOYER_AMOUNT, EMP_BNK.BANK_ID, EMP.COMPANY_CODE,
            EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_CODE, EMP_BNK.BANK_BRANCH, EMP.PAY_GROUP, EMP.NEW_IC, EMP.OLD_IC,
            EMP.PASSPORT_NO, EMP_PAYITEM_MY.IS_BNK_OLD, EMP.TERMINATION_DATE, EMP.LAST_PAYMENT_DATE,
            EMP.HIRED_DATE, EMP.DEPARTMENT_CODE, EMP.COST_CENTRE_CODE, EMP.REFERENCE_NO,
            EMP.MOBILE_PHONE, EMP.EMAIL_AC_NO, EMP_PAYITEM_MY.IS_FOREIGN_TAX,
            EMP.NATIONAL_CODE, EMP.MARITAL_STATUS, EMP.ADDR1, EMP.ADDR2, EMP.ADDR3,
            EMP.POSTAL_CODE, EMPSERV.EMP_STATUS, EMPSERV.USERID, EMP_BNK.BENEFICIARY, EMP_BNK.ID_NUMBER, EMP_BNK.ID_TYPE, EMP.BANKRESIDENTSTATUS  
        --HAVING
        --    SUM(BANKTRX.BANK_AMT) > 0
    ) AS D
    PIVOT
    (
        SUM(TRAN_AMT)
        FOR BankCashCheq IN (NETT_WAGE, CASH, CHEQ)
    ) AS PIV
) Pivoted
ORDER BY
    Pivoted.BANK_ID,
    Pivoted.BANK_BRANCH,
    Pivoted.PERIOD,
    Pivoted.EMP_NAME,
    Pivoted.BANK_AC_NO

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the list from Emp_Bnk based on the EMP_NO.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing the list from Emp_Bnk.</returns>
        public System.Data.DataTable Get_EMP_BNK_By_EMP_NO(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Keyed by @EMPCODE although the column is EMP_NO, so the dictionary entry must use
            // the EMPCODE name. Every account row of the employee is returned, CASH and CHEQ
            // included.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM EMP_BNK WHERE EMP_NO = @EMPCODE;

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get all records from EMP_BNK.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing the records from EMP_BNK.</returns>
        public System.Data.DataTable Get_Allowance(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Returns every EMP_BNK row, unfiltered. The SQL names no parameters, so none need to
            // be in param.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM EMP_BNK;

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the list of Zakat allowance.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing the list of allowance.</returns>
        public System.Data.DataTable GetZakatAllowance(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Builds a display label per zakat allowance: ALLOW_CODE Z1 with DESC '  Fund A '
            // gives 'Z1 [Fund A]'. Only @LoginYear allowances flagged IS_ZAKAT = 'T' are listed. A
            // NULL DESC makes the whole label NULL, since string concatenation with NULL yields
            // NULL.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT ALLOW_CODE, ALLOW_CODE + ' [' + LTRIM(RTRIM([DESC])) + ']' AS [DESC] FROM dbo.ALLOWNCE WHERE [YEAR] = @LoginYear AND [IS_ZAKAT] = 'T';

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Generates the KWSP report.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing KWSP report.</returns>
        public System.Data.DataTable GetKWSP(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Loads P_HTRX rows for periods @Period1 to @Period2 inclusive and the codes EPF_EMP,
            // TOTAL_EPF and EPFVOL_EMP into @TRX_TEMP. EMPLOYEE is joined in so Query, pasted into
            // that WHERE and starting with AND, can filter on employee columns. @TEMP1 to @TEMP3
            // hold one summed row per employee per code; EE sums are made positive with ABS, while
            // ER sums keep their sign, and TOTAL_EPF comes from AMT_ER. Example: EPF_EMP rows with
            // AMT_EE -100 and AMT_ER 130 in two periods give EPF_EMP_EE 200 and EPF_EMP_ER 260.
            // Missing codes report 0.
            string sqlStatement = @"SET NOCOUNT ON;

DECLARE @TRX_TEMP AS TABLE ( EMPCODE NVARCHAR(12), PAYCODE NVARCHAR(100), PERIOD VARCHAR(6), CYCLE VARCHAR(1), AMT_EE FLOAT, AMT_ER FLOAT ) 
INSERT INTO @TRX_TEMP 
SELECT EMPCODE, PAYCODE, PERIOD, CYCLE, AMT_EE, AMT_ER FROM P_HTRX INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE WHERE 
   P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
PERIOD BETWEEN @Period1 AND @Period2 AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 
AND PAYCODE IN ('EPF_EMP', 'TOTAL_EPF',  'EPFVOL_EMP')
 " + param["Query"].ToString() + @"

DECLARE @TEMP1 AS TABLE ( EMPCODE NVARCHAR(12), AMT_EE FLOAT, AMT_ER FLOAT ) 
INSERT INTO @TEMP1
SELECT EMPCODE, ABS(SUM(AMT_EE)) AS EPF_EMP_EE, SUM(AMT_ER) AS EPF_EMP_ER FROM @TRX_TEMP WHERE PAYCODE IN('EPF_EMP') AND(AMT_EE <> 0 OR AMT_ER <> 0) GROUP BY EMPCODE

DECLARE @TEMP2 AS TABLE ( EMPCODE NVARCHAR(12), AMT_EE FLOAT, AMT_ER FLOAT ) 
INSERT INTO @TEMP2
SELECT EMPCODE, ABS(SUM(AMT_EE)) AS EPFVOL_EMP_EE, SUM(AMT_ER) AS EPFVOL_EMP_ER FROM @TRX_TEMP WHERE PAYCODE IN('EPFVOL_EMP') AND(AMT_EE <> 0 OR AMT_ER <> 0) GROUP BY EMPCODE

DECLARE @TEMP3 AS TABLE ( EMPCODE NVARCHAR(12), AMT_ER FLOAT ) 
INSERT INTO @TEMP3
SELECT EMPCODE, SUM(AMT_ER) AS TOTAL_EPF FROM @TRX_TEMP WHERE PAYCODE IN ('TOTAL_EPF') AND (AMT_ER <> 0) GROUP BY EMPCODE

SELECT
    RTRIM(P.EMPCODE) AS EMPCODE, ISNULL(A.AMT_EE, 0) AS EPF_EMP_EE, ISNULL(A.AMT_ER, 0) AS EPF_EMP_ER, ISNULL(B.AMT_EE, 0) AS EPFVOL_EMP_EE, ISNULL(B.AMT_ER, 0) AS EPFVOL_EMP_ER, ISNULL(C.AMT_ER, 0) AS TOTAL_EPF
FROM
    @TRX_TEMP AS P
    LEFT JOIN @TEMP1 AS A ON A.EMPCODE = P.EMPCODE
    LEFT JOIN @TEMP2 AS B ON B.EMPCODE = P.EMPCODE
    LEFT JOIN @TEMP3 AS C ON C.EMPCODE = P.EMPCODE
GROUP BY
    P.EMPCODE, A.AMT_EE, A.AMT_ER, B.AMT_EE, B.AMT_ER, C.AMT_ER;

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);
            return outputTable;
        }

        /// <summary>
        /// Generates the Medical report.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing Medical report.</returns>
        public System.Data.DataTable GetMedical(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Sums AMT_EE per employee, keeping its sign, over periods @Period1 to @Period2 for
            // pay codes whose ALLOWNCE row for @LoginYear has IS_TAX = 51, skipping zero amounts;
            // EMPCODE is right-trimmed. Query follows the AND-joined conditions and must start
            // with AND. The EMPLOYEE join lets it filter on employee columns.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    SUM(dbo.P_HTRX.AMT_EE) AS MEDICAL
FROM
    dbo.P_HTRX
    INNER JOIN dbo.ALLOWNCE ON dbo.P_HTRX.PAYCODE = dbo.ALLOWNCE.ALLOW_CODE
    INNER JOIN dbo.EMPLOYEE ON dbo.P_HTRX.EMPCODE = dbo.EMPLOYEE.EMP_NO
WHERE
    dbo.P_HTRX.PERIOD BETWEEN @Period1 AND @Period2 AND P_HTRX.COMPANY IN  ('" + param["CompanyIn"].ToString() + @"') AND
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.ALLOWNCE.IS_TAX = 51 AND
    dbo.P_HTRX.AMT_EE <> 0
  " + param["Query"].ToString() + @"
GROUP BY
    dbo.P_HTRX.EMPCODE;

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the list of OUTDSK_IBG_D based on the code.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing OUTDSK_IBG_D by the Code.</returns>
        public System.Data.DataTable OUTDSK_IBG_D_Get_By_CODE(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Detail rows for one @CODE, with no ORDER BY, so row order is whatever the server
            // returns.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM dbo.OUTDSK_IBG_D WHERE CODE = @CODE

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the list of OUTDSK_IBG_D based on the code and field type.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing OUTDSK_IBG_D by the Code and field type.</returns>
        public System.Data.DataTable OUTDSK_IBG_D_Get_By_CODEAndFieldType(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Narrows the detail rows of @CODE to one @FIELDTYPE. Both values must be present in
            // param.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM dbo.OUTDSK_IBG_D WHERE CODE = @CODE AND FIELDTYPE = @FIELDTYPE

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Update the OUTDSK_IBG_D record.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="columns">List of columns for update.</param>
        /// <param name="conditions">List of conditions for update.</param>
        public void Update_OUTDSK_IBG_D_By_CODE(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> columns, Dictionary<string, object> conditions)
        {
            // Collects the parameter values for both the SET and WHERE parts. Keys are
            // dbconn.ParamSyntax plus the column name, so a name appearing in both columns and
            // conditions makes Add throw ArgumentException.
            Dictionary<string, object> updateParam = new Dictionary<string, object>();

            string strSQL = @"UPDATE OUTDSK_IBG_D 
   SET ";

            // Each column becomes [name]= @name followed by a comma and space. The brackets let a
            // reserved word such as DESC be used as a column name.
            foreach (KeyValuePair<string, object> column in columns)
            {
                strSQL += "\r\n      [" + column.Key + @"]= @" + column.Key + ", ";
                updateParam.Add(dbconn.ParamSyntax + column.Key, column.Value);
            }

            // Strips the final ", " left by the loop. With no columns, the text has no ", " and
            // stays as a bare SET, which SQL Server rejects when run.
            if (strSQL.Contains(", "))
                strSQL = strSQL.Substring(0, strSQL.Length - 2);

            // Conditions are joined with AND. Columns DESC and LEN with conditions CODE and
            // FIELDTYPE produce UPDATE OUTDSK_IBG_D SET [DESC]= @DESC, [LEN]= @LEN WHERE [CODE] =
            // @CODE AND [FIELDTYPE] = @FIELDTYPE. With no conditions, the statement has no WHERE
            // and applies to every row of the table.
            foreach (KeyValuePair<string, object> condition in conditions)
            {
                // The first condition opens the WHERE clause, and every later one adds an AND line
                // instead.
                if (!strSQL.ToUpper().Contains("WHERE"))
                    strSQL += "\r\n WHERE [" + condition.Key + @"] = @" + condition.Key;
                else
                    strSQL += "\r\n  AND  [" + condition.Key + @"] = @" + condition.Key;

                updateParam.Add(dbconn.ParamSyntax + condition.Key, condition.Value);
            }

            // The placeholders were written with @. Swapping every @ for dbconn.ParamSyntax makes
            // them match the dictionary keys built above; when ParamSyntax is @, the text is
            // unchanged.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            try
            {
                // Runs with dbconn.dbTrans, so the change joins whatever transaction that
                // connection holds; this method neither commits nor rolls back.
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, updateParam);

                // A failure reported through dbconn.ErrMsg rather than thrown is turned into an
                // exception carrying the trimmed message, so the caller receives an exception in
                // both cases.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                updateParam = null;
            }
        }

        /// <summary>
        /// Get the list of OUTDSK_IBG_H ordered by description.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing list of OUTDSK_IBG_H ordered by description.</returns>
        public System.Data.DataTable Get_OUTDSK_IBG_H(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // [DESC] is bracketed because DESC is a reserved word; the headers come back sorted by
            // that description.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM dbo.OUTDSK_IBG_H ORDER BY [DESC];

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the OUTDSK_IBG_H record by code.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing OUTDSK_IBG_H by code.</returns>
        public System.Data.DataTable Get_OUTDSK_IBG_H_By_Code(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // One header for @CODE; the caller handles an empty table when no header matches.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM dbo.OUTDSK_IBG_H WHERE CODE = @CODE;

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the list of OUTDSK_IBG_D based on the code and a fixed set of field types.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing OUTDSK_IBG_D.</returns>
        public System.Data.DataTable OUTDSK_IBG_D_Get_By_FieldType(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // The four FIELDTYPE values are fixed in the SQL text, so changing the set means
            // editing this literal; only @CODE comes from param.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM dbo.OUTDSK_IBG_D WHERE CODE = @CODE AND FIELDTYPE IN ('A14','A16','H15','H12')

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the records for the EONS report.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing the records for EONS report.</returns>
        public System.Data.DataTable EONSQuery(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // SOCSO_TBL is a UNION ALL of two branches with the same twelve identity columns plus
            // ERSOCSO and SOCSO, in matching order; the second branch supplies DECIMAL(18,2) zeros
            // to fit. In the first branch, the derived tables sum SOCSO_EMP AMT_EE and AMT_ER per
            // employee for @LoginPeriod and the company set. SOCSO is negated, so a stored -24.75
            // reports as 24.75. EMPSERV is pre-filtered to the period, and the COMPANY test then
            // drops employees without such a row. The outer WHERE keeps non-zero rows; Query must
            // start with AND.
            string sqlStatement = @"SET NOCOUNT ON;

 SELECT 
       EMPCODE,  
       SOCSO_TBL.EMP_NAME,  
       SOCSO_TBL.TERMINATION_DATE,  
       SOCSO_TBL.HIRED_DATE,  
       SOCSO_TBL.IS_SOCSO_OLD,  
       SOCSO_TBL.SOCSO_AC_NO,  
       SOCSO_TBL.NEW_IC,  
       SOCSO_TBL.OLD_IC,  
       SOCSO_TBL.PASSPORT_NO,   
       SOCSO_TBL.SOCSO_SSN,  
       SOCSO_TBL.SOCSO_SSFW,  
       SOCSO_TBL.PAY_GROUP,  
       --SOCSO_STATUS,  
       --SOCSO_BENEFIT_FROM,  
       --SOCSO_BENEFIT_TO,  
       ERSOCSO,  
       SOCSO  
 FROM EMPLOYEE INNER JOIN (  
       SELECT  
           EMPLOYEE.EMP_NO AS EMPCODE,  
           EMPLOYEE.EMP_NAME,  
           EMPLOYEE.TERMINATION_DATE,  
           EMPLOYEE.HIRED_DATE,  
           EMP_PAYITEM_MY.IS_SOCSO_OLD,  
           EMP_PAYITEM_MY.SOCSO_AC_NO,  
           EMPLOYEE.NEW_IC,  
           EMPLOYEE.OLD_IC,  
           EMPLOYEE.PASSPORT_NO,  
           EMP_PAYITEM_MY.SOCSO_SSN,  
           EMP_PAYITEM_MY.SOCSO_SSFW,  
           EMPLOYEE.PAY_GROUP,  
           --EMPLOYEE.SOCSO_STATUS,  
           --EMPLOYEE.SOCSO_BENEFIT_FROM,  
           --EMPLOYEE.SOCSO_BENEFIT_TO,  
           SUM( P_HTRX1.ERSOCSO ) AS ERSOCSO,  
           SUM( P_HTRX.SOCSO * -1 ) AS SOCSO
       FROM 
           EMPLOYEE   
       LEFT JOIN 
	    ( 
		    SELECT SUM(AMT_EE)AS SOCSO,EMPCODE FROM P_HTRX  
		    WHERE P_HTRX.PERIOD = @LoginPeriod AND PAYCODE = 'SOCSO_EMP' 
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
		    GROUP BY EMPCODE 
	    )P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
       LEFT JOIN 
	    ( 
		    SELECT SUM(AMT_ER)AS ERSOCSO,EMPCODE FROM P_HTRX 
		    WHERE P_HTRX.PERIOD = @LoginPeriod AND PAYCODE = 'SOCSO_EMP' 
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
		    GROUP BY EMPCODE 
	    )P_HTRX1 ON EMPLOYEE.EMP_NO = P_HTRX1.EMPCODE 
       LEFT JOIN ( SELECT * FROM EMPSERV WHERE PERIOD = @LoginPeriod)EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO 
       LEFT JOIN ( SELECT * FROM EMP_PAYITEM_MY )EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO 
       WHERE 
            EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
	    -- EMPLOYEE.SOCSO_STATUS NOT IN ('S','T') 
	    -- OR ( EMPLOYEE.SOCSO_BENEFIT_FROM > @LoginPeriod OR EMPLOYEE.SOCSO_BENEFIT_TO < @LoginPeriod ) )  
       --  AND ( 
		--	P_HTRX.SOCSO <> 0  
		--	OR P_HTRX.ERSOCSO <> 0  
		--	OR P_HTRX.TOTAL_SOCSO <> 0 
		--	OR P_HTRX.SOCSO_WAGE <> 0 
		--)  
       GROUP BY 
       EMPLOYEE.EMP_NO,  
       EMPLOYEE.EMP_NAME,  
       EMP_PAYITEM_MY.IS_SOCSO_OLD,  
       EMP_PAYITEM_MY.SOCSO_AC_NO,  
       EMPLOYEE.NEW_IC,  
       EMPLOYEE.OLD_IC,  
       EMPLOYEE.PASSPORT_NO,  
       EMP_PAYITEM_MY.SOCSO_SSN,  
       EMP_PAYITEM_MY.SOCSO_SSFW,  
       EMPLOYEE.PAY_GROUP,  
       EMPLOYEE.HIRED_DATE,  
       EMPLOYEE.TERMINATION_DATE
       --EMPLOYEE.SOCSO_STATUS,  
       --EMPLOYEE.SOCSO_BENEFIT_FROM,  
       --EMPLOYEE.SOCSO_BENEFIT_TO 
UNION ALL  
       SELECT  
           EMPLOYEE.EMP_NO AS EMPCODE,  
           EMPLOYEE.EMP_NAME,  
           EMPLOYEE.TERMINATION_DATE,  
           EMPLOYEE.HIRED_DATE,  
           EMP_PAYITEM_MY.IS_SOCSO_OLD,  
           EMPLOYEE.SOCSO_AC_NO,  
           EMPLOYEE.NEW_IC,  
           EMPLOYEE.OLD_IC,  
           EMPLOYEE.PASSPORT_NO,  
           EMP_PAYITEM_MY.SOCSO_SSN,  
           EMP_PAYITEM_MY.SOCSO_SSFW,  
           EMPLOYEE.PAY_GROUP,  
           --EMPLOYEE.SOCSO_STATUS,  
           --EMPLOYEE.SOCSO_BENEFIT_FROM,  
           --EMPLOYEE.SOCSO_BENEFIT_TO,  
           CONVERT(DECIMAL(18,2),0.00) AS ERSOCSO,
           CONVERT(DECIMAL(18,2),0.00) AS SOCSO 
       FROM  
           EMPLOYEE 
       LEFT JOIN ( SELECT * FROM EMPSERV WHERE PERIOD = @LoginPeriod)EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO 
       LEFT JOIN ( SELECT * FROM EMP_PAYITEM_MY )EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO 
       WHERE 
            EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')  
       --   ( EMPLOYEE.SOCSO_STATUS IN (''S'', ''T'') )  
       --  AND ( EMPLOYEE.SOCSO_BENEFIT_FROM <= :PERIOD )  
       --  AND ( EMPLOYEE.SOCSO_BENEFIT_TO >= :PERIOD )  
       --  AND ( EMPSERV.USERID = :USERID )  
       --SQL.Add( syspay.cOpsQuery ); 
       --SQL.Add( syspay.cQuery ); 
       --SQL.Add( QueryRepHideWage(syspay.isHideWage) ); 
 )AS SOCSO_TBL ON EMPLOYEE.EMP_NO = SOCSO_TBL.EMPCODE
 WHERE ( SOCSO_TBL.ERSOCSO <> 0 OR  SOCSO_TBL.SOCSO <> 0 )  
" + param["Query"].ToString() + " ORDER BY SOCSO_TBL.EMP_NAME " + @"
 SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the list of CP39AHeaderAmount.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing the list of CP39AHeaderAmount.</returns>
        public System.Data.DataTable CP39AHeaderAmountQuery(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Sums AMT_EE per employee over non-zero CP39A rows of @LoginPeriod, ordered by
            // EMP_NO. Although EMPSERV is a LEFT JOIN, the following INNER JOIN on EMPSERV.EMP_NO
            // requires an EMPSERV row, and EMPSERV is not filtered by period. param must hold
            // @LoginPeriod and @YEAR.
            string sqlStatement = @"SET NOCOUNT ON;

 SELECT 
       EMPLOYEE.EMP_NO 
       ,EMPLOYEE.FUND_AC_NO
       ,EMPLOYEE.OLD_IC
       ,EMPLOYEE.NEW_IC
       ,EMPLOYEE.EMP_NAME
       ,ISNULL(SUM(P_HTRX.AMT_EE),0) AS  SUM_OF_AMOUNT
FROM
       EMPLOYEE
 LEFT JOIN ( SELECT * FROM EMPSERV)EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO
 INNER JOIN ( SELECT * FROM P_HTRX WHERE PAYCODE='CP39A' AND PERIOD = @LoginPeriod AND P_HTRX.AMT_EE <> 0 )P_HTRX ON P_HTRX.EMPCODE = EMPSERV.EMP_NO
 LEFT JOIN ( SELECT * FROM ALLOWNCE WHERE [YEAR] = @YEAR )ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P_HTRX.PAYCODE  
 GROUP BY 
    EMPLOYEE.EMP_NO
   ,EMPLOYEE.FUND_AC_NO
   ,EMPLOYEE.OLD_IC
   ,EMPLOYEE.NEW_IC
   ,EMPLOYEE.EMP_NAME
 ORDER BY EMPLOYEE.EMP_NO  
 SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the list of CP39AHeaderCP38Amount.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing the list of CP39AHeaderCP38Amount.</returns>
        public System.Data.DataTable CP39AHeaderCP38AmountQuery(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Same shape for CP38A rows, without the non-zero pre-filter. HAVING keeps only
            // employees whose CP38A total is below zero: -40 and 15 give -25 and are kept, while
            // -10 and 10 give 0 and are dropped. There is no ORDER BY, and only @LoginPeriod is
            // needed.
            string sqlStatement = @"SET NOCOUNT ON;

 SELECT 
       EMPLOYEE.EMP_NO 
       ,EMPLOYEE.FUND_AC_NO
       ,EMPLOYEE.OLD_IC
       ,EMPLOYEE.NEW_IC
       ,EMPLOYEE.EMP_NAME
       ,SUM(P_HTRX.AMT_EE) AS  SUM_OF_AMOUNT
FROM
       EMPLOYEE
 LEFT JOIN ( SELECT * FROM EMPSERV)EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO
 INNER JOIN ( SELECT * FROM P_HTRX WHERE (PAYCODE='CP38A' ) AND PERIOD = @LoginPeriod )P_HTRX ON P_HTRX.EMPCODE = EMPSERV.EMP_NO
 GROUP BY 
    EMPLOYEE.EMP_NO
   ,EMPLOYEE.FUND_AC_NO
   ,EMPLOYEE.OLD_IC
   ,EMPLOYEE.NEW_IC
   ,EMPLOYEE.EMP_NAME
   HAVING SUM(P_HTRX.AMT_EE) < 0
 SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the list of CP39A.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing the list of CP39A.</returns>
        public System.Data.DataTable CP39AQuery(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Adds CP38A and CP39A together into one SUM_OF_AMOUNT per employee, so -50 and -20
            // give -70. It adds tax account, passport and nationality columns and sorts by name.
            // Zero-amount rows are included, and param must hold @LoginPeriod and @YEAR.
            string sqlStatement = @"SET NOCOUNT ON;

 SELECT 
       EMPLOYEE.EMP_NO 
       ,EMPLOYEE.INCOME_TAX_AC_NO
       ,EMPLOYEE.OLD_IC
       ,EMPLOYEE.NEW_IC
       ,EMPLOYEE.EMP_NAME
       ,EMPLOYEE.PASSPORT_NO
       ,EMPLOYEE.NATIONAL_CODE
       ,SUM(P_HTRX.AMT_EE) AS  SUM_OF_AMOUNT
FROM
       EMPLOYEE
 LEFT JOIN ( SELECT * FROM EMPSERV)EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO
 INNER JOIN ( SELECT * FROM P_HTRX WHERE (PAYCODE='CP38A' OR PAYCODE='CP39A') AND PERIOD = @LoginPeriod )P_HTRX ON P_HTRX.EMPCODE = EMPSERV.EMP_NO
 LEFT JOIN ( SELECT * FROM ALLOWNCE WHERE [YEAR] = @YEAR )ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P_HTRX.PAYCODE
 GROUP BY 
    EMPLOYEE.EMP_NO
   ,EMPLOYEE.INCOME_TAX_AC_NO
   ,EMPLOYEE.OLD_IC
   ,EMPLOYEE.NEW_IC
   ,EMPLOYEE.EMP_NAME
   ,EMPLOYEE.PASSPORT_NO
   ,EMPLOYEE.NATIONAL_CODE
 ORDER BY EMPLOYEE.EMP_NAME
 SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the list of DBSIReport.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing the list of DBSIReport.</returns>
        public System.Data.DataTable DBSIReport_Get(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Only EMP_BNK rows whose BANK_ID is the literal '9999' take part, matched to BANKTRX
            // by TRANSACTIONID = TRXID and employee, and NET_WAGES sums BANK_AMT over each group.
            // The period comes from @PERIOD, not @LoginPeriod. Settlement is LEFT JOINed on bank
            // and branch, so SettlementAcNo is NULL where no row exists. EMPSERV is joined without
            // a period, and its EMP_STATUS and USERID are grouping columns, so EMPSERV rows that
            // differ in those give separate rows.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT
    BANKTRX.PERIOD 
   ,BANKTRX.EMP_NO 
   ,BANKTRX.TRXID 
   ,SUM(BANKTRX.BANK_AMT) AS NET_WAGES 
   ,EMPLOYEE.EMP_NO 
   ,EMPLOYEE.EMP_NAME 
   ,EMPLOYEE.PAY_GROUP 
   ,EMPLOYEE.NEW_IC 
   ,EMPLOYEE.FUND_LEVY 
   ,BANKTRX.CURR_CODE 
   ,EMPLOYEE.IS_SOCSO_OLD 
   ,EMPLOYEE.EMAIL_AC_NO 
   ,EMPLOYEE.PR_APPROVE_DATE 
   ,EMPLOYEE.DEPARTMENT_CODE 
   ,EMPLOYEE.COST_CENTRE_CODE 
   ,EMPLOYEE.TERMINATION_DATE 
   ,EMPLOYEE.LAST_PAYMENT_DATE 
   ,EMPLOYEE.HIRED_DATE 
   ,BANKTRX.BANK_ID 
   ,BANKTRX.BANK_AC_NO 
   ,EMP_BNK.BANK_CODE 
   ,EMP_BNK.BANK_BRANCH 
   ,EMPSERV.EMP_STATUS 
   ,EMPSERV.USERID 
   ,RTRIM(Settlement.SettlementAcNo) AS SettlementAcNo
FROM 
   EMPLOYEE 
       INNER JOIN BANKTRX ON BANKTRX.EMP_NO = EMPLOYEE.EMP_NO 
       INNER JOIN (SELECT * FROM EMP_BNK WHERE BANK_ID = '9999') EMP_BNK ON EMP_BNK.TRANSACTIONID = BANKTRX.TRXID AND BANKTRX.EMP_NO = EMP_BNK.EMP_NO 
       INNER JOIN EMPSERV ON  EMPSERV.EMP_NO = EMPLOYEE.EMP_NO
       LEFT JOIN Settlement ON Settlement.BankCode = EMP_BNK.BANK_ID AND Settlement.BankBranch = EMP_BNK.BANK_BRANCH
   WHERE 
       BANKTRX.PERIOD = @PERIOD 
 GROUP BY 
    BANKTRX.PERIOD 
   ,BANKTRX.EMP_NO 
   ,BANKTRX.TRXID 
   ,EMPLOYEE.EMP_NO 
   ,EMPLOYEE.EMP_NAME 
   ,EMPLOYEE.PAY_GROUP 
   ,EMPLOYEE.NEW_IC 
   ,EMPLOYEE.FUND_LEVY 
   ,BANKTRX.CURR_CODE
   ,EMPLOYEE.IS_SOCSO_OLD 
   ,EMPLOYEE.EMAIL_AC_NO 
   ,EMPLOYEE.PR_APPROVE_DATE 
   ,EMPLOYEE.DEPARTMENT_CODE
   ,EMPLOYEE.COST_CENTRE_CODE 
   ,EMPLOYEE.TERMINATION_DATE 
   ,EMPLOYEE.LAST_PAYMENT_DATE 
   ,EMPLOYEE.HIRED_DATE 
   ,BANKTRX.BANK_ID 
   ,BANKTRX.BANK_AC_NO 
   ,EMP_BNK.BANK_CODE 
   ,EMP_BNK.BANK_BRANCH 
   ,EMPSERV.EMP_STATUS 
   ,EMPSERV.USERID 
   ,Settlement.SettlementAcNo
SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the list of EMPBNK.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing the list of EMPBNK.</returns>
        public System.Data.DataTable EMPBNK_Get(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Every EMP_BNK row with the owner's EMP_NAME placed first. Accounts whose EMP_NO has
            // no EMPLOYEE row are left out by the INNER JOIN.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT EMPLOYEE.EMP_NAME, EMP_BNK.* FROM EMP_BNK INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = EMP_BNK.EMP_NO;

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Get the list of SETTLEMENT.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing the list of SETTLEMENT.</returns>
        public System.Data.DataTable SETTLEMENT_Get(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // All SETTLEMENT rows, unfiltered and in no fixed order.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM SETTLEMENT 

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }


        /// <summary>
        /// Get the list of OUTDSK_D based on the code.
        /// </summary>
        /// <param name="dbconn">DBconnection object</param>
        /// <param name="param">List of sql parameters</param>
        /// <returns>Table containing OUTDSK_D by the Code.</returns>
        public System.Data.DataTable OUTDSK_D_Get_By_CODE(Lorrerex.DbUtil.DbConnect dbconn, Dictionary<string, object> param)
        {
            // Detail rows of OUTDSK_D for one @CODE; like the other detail lookups, it has no
            // ORDER BY.
            string sqlStatement = @"SET NOCOUNT ON;

SELECT * FROM dbo.OUTDSK_D WHERE CODE = @CODE

SET NOCOUNT OFF;";

            System.Data.DataTable outputTable = new System.Data.DataTable();
            dbconn.FillTable(sqlStatement, false, ref outputTable, param);

            return outputTable;
        }

        /// <summary>
        /// Chooses which side GetTotalAmt sums: EmployeeOnly reads AMT_EE, and EmployerOnly reads
        /// AMT_ER. Members start at 1, so default(TotalType) is 0, matches neither case and leaves
        /// that method's SQL empty.
        /// </summary>
        public enum TotalType
        {
            EmployeeOnly = 1,
            EmployerOnly = 2,
        }
    }
}
