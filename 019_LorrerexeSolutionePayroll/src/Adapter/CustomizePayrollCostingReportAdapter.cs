/*
 * Builds a project costing report that spreads each employee's monthly pay items across the jobs
 * they worked on, in proportion to the days worked on each job. getFinalTable drives the work: it
 * calls getEmployeeTable, getTMSTable and getPayMethodTable in turn on one DbConnect, and then
 * merges the three tables in memory. Each of those three methods sends one T-SQL batch and loads
 * the result into that connection's dbDataSet under a given name. All three build the same
 * employee filter from the EPayrollToken in the current HTTP session, so that token must be in the
 * session before any call. On a failed load the methods copy DbConn.ErrMsg into ErrMsg and return
 * false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Its only state is the last error message, so an instance can run several reports in
    /// sequence; every other input comes from method arguments or the session token.
    /// </summary>
    public class CustomizePayrollCostingReportAdapter
    {
        /// <summary>
        /// Set only when a database call fails and never cleared on success, so it is meaningful
        /// only after a method has returned false.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }
            set
            {
                sErrMsg = value;
            }
        }

        /// <summary>
        /// Loads one row per selected employee, with that employee's pay items for the period, into
        /// DbConn's data set under sTableName. The rows also carry the overtime rate, shift
        /// frequency and other allowance and deduction totals. Returns the result of OpenTable.
        /// </summary>
        public bool getEmployeeTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Class.ProjectCostingProfileItem itemTotalPaidOut, string sTableName)
        {
            string SQLStmt = string.Empty;
            // The XQuery fragment is spliced raw into the WHERE clause after the fixed filters, so
            // it must read as a continuation of that clause. It is trimmed and ended with a line
            // break; null or empty becomes "" so the splice adds nothing.
            string QUERYEPayroll = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (!string.IsNullOrEmpty(QUERYEPayroll))
                QUERYEPayroll = QUERYEPayroll.Trim() + " \r\n";
            else
                QUERYEPayroll = "";

            // The WQUERY fragment gets the same treatment and is used twice: inside the "Q"
            // subquery below and again in the main WHERE clause.
            string QUERYEPayrollWHERE = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (!string.IsNullOrEmpty(QUERYEPayrollWHERE))
                QUERYEPayrollWHERE = QUERYEPayrollWHERE.Trim() + " \r\n";
            else
                QUERYEPayrollWHERE = "";

            // "Y" adds a condition that only an empty EMP_NO can meet. "Q" excludes, through a NOT
            // IN subquery on EMPLOYEE, the employees that the WQUERY fragment selects. "N" adds
            // nothing.
            string SWhereIsWageHide = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (SWhereIsWageHide == "Y")
                SWhereIsWageHide = " AND EMPLOYEE.EMP_NO = '' \r\n";
            else if (SWhereIsWageHide == "Q")
                SWhereIsWageHide = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + QUERYEPayrollWHERE + ") \r\n";
            else if (SWhereIsWageHide == "N")
                SWhereIsWageHide = "";

            // The company filter applies to P_HTRX.COMPANY unless the session company code is
            // empty or "ALL"; SqlText doubles any quotes in the code.
            string SWhereCompany = string.Empty;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                SWhereCompany = " AND P_HTRX.COMPANY='" + SqlText(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";

            // PeriodFrom is matched against PERIOD and also, with '01' appended, cast to DATE as
            // the first day of the month. It must therefore be a six-character year-month that SQL
            // Server parses once day digits are added. Cycle ends up as the single literal inside
            // CYCLE IN ('...').
            string SPeriodFrom = SqlText(itemTotalPaidOut.PeriodFrom);
            string SCycle = SqlText(itemTotalPaidOut.Cycle);

            // The batch first fills @TEMP_EMP with D1, SE and SN employees who have P_HTRX rows
            // for the period and cycle. They must fall in the EmpNoFrom–EmpNoTo range, not be
            // terminated before the month began, and pass the session filters. Daily (D1) and
            // monthly (SE, SN) staff are then pivoted separately; monthly staff put BASIC into the
            // DAILY_RATE column, so both temp tables have one shape for the final UNION. Missing
            // pay codes become 0, and DEPARTMENT is the code followed by its CODE-table
            // description in brackets.
            SQLStmt = @"DECLARE @TEMP_EMP TABLE (EMP_NO NVARCHAR(30),EMP_NAME NVARCHAR(80), PAY_TYPE NVARCHAR(20), IS_SEMI_MTH NVARCHAR(20)) 
INSERT INTO @TEMP_EMP 
SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, PAY_TYPE, IS_SEMI_MTH FROM EMPLOYEE INNER JOIN P_HTRX ON P_HTRX.EMPCODE = EMPLOYEE.EMP_NO 
WHERE P_HTRX.PERIOD = '" + SPeriodFrom + @"' 
AND EMPLOYEE.PAY_TYPE IN ('D1','SE','SN') 
AND P_HTRX.CYCLE IN ('" + SCycle + @"') 
AND (LAST_PAYMENT_DATE IS NULL OR TERMINATION_DATE IS NULL OR TERMINATION_DATE >= CAST('" + SPeriodFrom + @"'+'01' AS DATE)) 
AND EMPLOYEE.EMP_NO BETWEEN '" + SqlText(itemTotalPaidOut.EmpNoFrom) + @"' AND '" + SqlText(itemTotalPaidOut.EmpNoTo) + @"' 
" + SWhereIsWageHide + QUERYEPayroll + QUERYEPayrollWHERE + SWhereCompany + @"GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, PAY_TYPE, IS_SEMI_MTH 

--Daily Employee 
DECLARE @TEMP_DAILY_PHTRX TABLE (EMP_NO NVARCHAR(30), EMP_NAME NVARCHAR(80), PAYTYPE NVARCHAR(20), DEPARTMENT NVARCHAR(MAX), DAILY_RATE FLOAT, [ANL_AL] FLOAT, HPALLOW FLOAT, TRANSR FLOAT, INC FLOAT, MED FLOAT) 
INSERT INTO @TEMP_DAILY_PHTRX 
SELECT PivotTable.EMPCODE, E.EMP_NAME AS EMPNAME, RTRIM(E.PAY_TYPE) AS PAYTYPE, RTRIM(E.DEPARTMENT_CODE) + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'DEP' AND CODE = E.DEPARTMENT_CODE) + ')' AS DEPARTMENT, 
ISNULL([DAILY_RATE], 0) AS [DAILY_RATE], 
ISNULL([&ANL], 0) + ISNULL([AL],0) AS [ANL_AL], 
ISNULL([HPALLOW], 0) AS [HPALLOW], 
ISNULL([TRANSR], 0) AS [TRANSR], 
ISNULL([INC], 0) AS [INC], 
ISNULL([MED], 0) AS [MED] 
FROM 
(SELECT P.EMPCODE, P.PAYCODE, P.AMT_EE FROM P_HTRX P WHERE PERIOD = '" + SPeriodFrom + @"' AND CYCLE IN ('" + SCycle + @"') GROUP BY P.EMPCODE, P.PAYCODE, P.AMT_EE) AS SourceTable 
PIVOT 
(SUM(AMT_EE) FOR PAYCODE IN ([&ANL], [AL], [DAILY_RATE], [HPALLOW], [TRANSR], [INC], [MED])) AS PivotTable 
JOIN EMPLOYEE E ON PivotTable.EMPCODE = E.EMP_NO 
WHERE E.EMP_NO IN (SELECT DISTINCT(EMP_NO) FROM @TEMP_EMP WHERE PAY_TYPE IN ('D1')) ORDER BY EMP_NO 

--Monthly Employee 
DECLARE @TEMP_MONTHLY_PHTRX TABLE (EMP_NO NVARCHAR(30), EMP_NAME NVARCHAR(80), PAYTYPE NVARCHAR(20), DEPARTMENT NVARCHAR(MAX), DAILY_RATE FLOAT, [ANL_AL] FLOAT, HPALLOW FLOAT, TRANSR FLOAT, INC FLOAT, MED FLOAT) 
INSERT INTO @TEMP_MONTHLY_PHTRX 
SELECT PivotTable.EMPCODE, E.EMP_NAME AS EMPNAME, RTRIM(E.PAY_TYPE) AS PAYTYPE, RTRIM(E.DEPARTMENT_CODE) + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'DEP' AND CODE = E.DEPARTMENT_CODE) + ')' AS DEPARTMENT, 
ISNULL([BASIC], 0) AS [DAILY_RATE], 
ISNULL([&ANL], 0) + ISNULL([AL],0) AS [ANL_AL], 
ISNULL([HPALLOW], 0) AS [HPALLOW], 
ISNULL([TRANSR], 0) AS [TRANSR], 
ISNULL([INC], 0) AS [INC], 
ISNULL([MED], 0) AS [MED] 
FROM 
(SELECT P.EMPCODE, P.PAYCODE, P.AMT_EE FROM P_HTRX P WHERE PERIOD = '" + SPeriodFrom + @"' AND CYCLE IN ('" + SCycle + @"') GROUP BY P.EMPCODE, P.PAYCODE, P.AMT_EE) AS SourceTable 
PIVOT 
(SUM(AMT_EE) FOR PAYCODE IN ([&ANL], [AL], [BASIC], [HPALLOW], [TRANSR], [INC], [MED])) AS PivotTable 
JOIN EMPLOYEE E ON PivotTable.EMPCODE = E.EMP_NO 
WHERE E.EMP_NO IN (SELECT DISTINCT(EMP_NO) FROM @TEMP_EMP WHERE PAY_TYPE IN ('SE','SN')) ORDER BY EMP_NO
DECLARE @TEMP_OT_RATE TABLE (EMP_NO NVARCHAR(30), RATE FLOAT)
INSERT INTO @TEMP_OT_RATE 
SELECT EMPCODE, RATE FROM P_HTRX WHERE PAYCODE = 'OT1.5C' AND PERIOD = '" + SPeriodFrom + "' AND CYCLE IN ('" + SCycle + "') AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND EMPCODE IN (SELECT DISTINCT(EMP_NO) FROM @TEMP_EMP) AND RATE <> 0 GROUP BY EMPCODE, RATE \r\n" +
@"
DECLARE @TEMP_PRODALLW_SHIFT TABLE (EMP_NO NVARCHAR(30), [SHIFT] FLOAT)
INSERT INTO @TEMP_PRODALLW_SHIFT 
SELECT EMPCODE, FREQUENCY FROM P_HTRX WHERE PAYCODE = 'PRODALLW' AND PERIOD = '" + SPeriodFrom + "' AND CYCLE IN ('" + SCycle + "') AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND EMPCODE IN (SELECT DISTINCT(EMP_NO) FROM @TEMP_EMP) AND FREQUENCY <> 0 GROUP BY EMPCODE, FREQUENCY \r\n" +
@"
DECLARE @TEMP_PHTRX_OTHERS_ALLOW TABLE (EMP_NO NVARCHAR(30), PERIOD NVARCHAR(6), OTHERS FLOAT) 
INSERT INTO @TEMP_PHTRX_OTHERS_ALLOW 
SELECT EMPCODE, PERIOD, SUM(AMT_EE) AS OTHERS FROM P_HTRX WHERE PERIOD = '" + SPeriodFrom + @"' AND AMT_EE > 0 AND TRANSTYPE = 'ALLOW' 
AND PAYCODE NOT IN ('DAILY_RATE', 'BASIC', '&ANL', 'AL', 'INC', 'PRODALLOW', 'HPALLOW', 'TRANSR', 'MEAL', 'MED') 
AND EMPCODE IN (SELECT DISTINCT(EMP_NO) FROM @TEMP_EMP) 
GROUP BY EMPCODE, PERIOD 
DECLARE @TEMP_PHTRX_DEDUCT_ALLOW TABLE (EMP_NO NVARCHAR(30), PERIOD NVARCHAR(6), DEDUCT FLOAT) 
INSERT INTO @TEMP_PHTRX_DEDUCT_ALLOW 
SELECT EMPCODE, PERIOD, SUM(AMT_EE) AS DEDUCT FROM P_HTRX WHERE PERIOD = '" + SPeriodFrom + @"' AND AMT_EE < 0 AND TRANSTYPE = 'ALLOW' 
AND PAYCODE NOT IN ('DAILY_RATE', 'BASIC', '&ANL', 'AL', 'INC', 'PRODALLOW', 'HPALLOW', 'TRANSR', 'MEAL', 'MED') 
AND EMPCODE IN (SELECT DISTINCT(EMP_NO) FROM @TEMP_EMP) 
GROUP BY EMPCODE, PERIOD 
" +
@"
SELECT TDP.*, ISNULL(TOR.RATE,0) RATE, ISNULL(TPF.[SHIFT],0) FREQ, ISNULL(TPOA.OTHERS,0) OTHERS, ISNULL(TPDA.DEDUCT,0) DEDUCT 
FROM @TEMP_DAILY_PHTRX TDP 
LEFT JOIN @TEMP_OT_RATE TOR ON TOR.EMP_NO = TDP.EMP_NO 
LEFT JOIN @TEMP_PRODALLW_SHIFT TPF ON TPF.EMP_NO = TDP.EMP_NO 
LEFT JOIN @TEMP_PHTRX_OTHERS_ALLOW TPOA ON TPOA.EMP_NO = TDP.EMP_NO 
LEFT JOIN @TEMP_PHTRX_DEDUCT_ALLOW TPDA ON TPDA.EMP_NO = TDP.EMP_NO 
UNION 
SELECT TMP.*, ISNULL(TOR.RATE,0) RATE, ISNULL(TPF.[SHIFT],0) FREQ, ISNULL(TPOA.OTHERS,0) OTHERS, ISNULL(TPDA.DEDUCT,0) DEDUCT 
FROM @TEMP_MONTHLY_PHTRX TMP 
LEFT JOIN @TEMP_OT_RATE TOR ON TOR.EMP_NO = TMP.EMP_NO 
LEFT JOIN @TEMP_PRODALLW_SHIFT TPF ON TPF.EMP_NO = TMP.EMP_NO 
LEFT JOIN @TEMP_PHTRX_OTHERS_ALLOW TPOA ON TPOA.EMP_NO = TMP.EMP_NO 
LEFT JOIN @TEMP_PHTRX_DEDUCT_ALLOW TPDA ON TPDA.EMP_NO = TMP.EMP_NO 
ORDER BY EMP_NO "; 
            // The result also carries RATE, FREQ, OTHERS and DEDUCT, each 0 through ISNULL in the
            // final LEFT JOINs when absent. RATE is the nonzero OT1.5C rate from non-trial rows
            // and FREQ the nonzero PRODALLW frequency. OTHERS and DEDUCT are sums of positive and
            // negative ALLOW amounts outside the pivoted codes. An employee with two distinct OT
            // rates comes back on two rows.
            bool bRet = DbConn.OpenTable(SQLStmt, bWithTrans, sTableName);
            // ErrMsg is updated only on failure, keeping the connection's message.
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        //TMS Trans table...
        public bool getTMSTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Class.ProjectCostingProfileItem itemTotalPaidOut, string sTableName)
        {
            // Loads time-sheet totals with one row per employee and job: days worked, first-half
            // overtime (M_OT2), second-half overtime (E_OT2) and MEAL from _ALW2. The employee
            // filter is built exactly as in getEmployeeTable, so @TEMP_EMP picks the same staff
            // and these rows can be matched to that table by EMP_NO.
            string SQLStmt = string.Empty;
            string QUERYEPayroll = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (!string.IsNullOrEmpty(QUERYEPayroll))
                QUERYEPayroll = QUERYEPayroll.Trim() + " \r\n";
            else
                QUERYEPayroll = "";

            string QUERYEPayrollWHERE = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (!string.IsNullOrEmpty(QUERYEPayrollWHERE))
                QUERYEPayrollWHERE = QUERYEPayrollWHERE.Trim() + " \r\n";
            else
                QUERYEPayrollWHERE = "";

            string SWhereIsWageHide = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (SWhereIsWageHide == "Y")
                SWhereIsWageHide = " AND EMPLOYEE.EMP_NO = '' \r\n";
            else if (SWhereIsWageHide == "Q")
                SWhereIsWageHide = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + QUERYEPayrollWHERE + ") \r\n";
            else if (SWhereIsWageHide == "N")
                SWhereIsWageHide = "";

            string SWhereCompany = string.Empty;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                SWhereCompany = " AND P_HTRX.COMPANY='" + SqlText(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";

            string SPeriodFrom = SqlText(itemTotalPaidOut.PeriodFrom);
            string SCycle = SqlText(itemTotalPaidOut.Cycle);

            string SQueryOT2 = string.Empty;
            string SPeriodTo = string.Empty;
            // Cycle "M" covers only days 1 to 15, so E_OT2 is fixed at 0 and the date range ends
            // on the 15th. Any other cycle runs to EOMONTH and sums _OT2 for day 16 onward into
            // E_OT2. For example, with cycle "M" an _OT2 value dated on the 20th falls outside the
            // WHERE range and is not counted at all.
            if (itemTotalPaidOut.Cycle.ToString().Trim() == "M")
            {
                SQueryOT2 = "0 AS E_OT2, \r\n";
                SPeriodTo = "CAST('" + SPeriodFrom + @"'+'15' AS DATE)";
            }
            else
            {
                SQueryOT2 = @"SUM(CASE WHEN TJ.DATE BETWEEN CAST('" + SPeriodFrom + @"'+'16' AS DATE) AND EOMONTH(CAST('" + SPeriodFrom + @"'+'01' AS DATE)) THEN TJ._OT2 ELSE 0 END) AS E_OT2, 
";
                SPeriodTo = "EOMONTH(CAST('" + SPeriodFrom + @"'+'01' AS DATE))";
            }
            // The inner query groups by employee, job and date. WORKED_DAY counts the joined rows
            // that have hours, and the outer query sums those counts per employee and job. Only
            // job rows with a job number, both TIMEIN and TIMEOUT, and an empty ODD are kept, and
            // monthly pay types also skip rows whose WDAY is 'SUN'. Because the WHERE keeps only
            // rows with hours, every output row has WORKED_DAY of at least 1, which getFinalTable
            // relies on as a divisor.
            SQLStmt = @"DECLARE @TEMP_EMP TABLE (EMP_NO NVARCHAR(30),EMP_NAME NVARCHAR(80), PAY_TYPE NVARCHAR(20), IS_SEMI_MTH NVARCHAR(20)) 
INSERT INTO @TEMP_EMP 
SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, PAY_TYPE, IS_SEMI_MTH FROM EMPLOYEE INNER JOIN P_HTRX ON P_HTRX.EMPCODE = EMPLOYEE.EMP_NO 
WHERE P_HTRX.PERIOD = '" + SPeriodFrom + @"' 
AND EMPLOYEE.PAY_TYPE IN ('D1','SE','SN') 
AND P_HTRX.CYCLE IN ('" + SCycle + @"') 
AND (LAST_PAYMENT_DATE IS NULL OR TERMINATION_DATE IS NULL OR TERMINATION_DATE >= CAST('" + SPeriodFrom + @"'+'01' AS DATE)) 
AND EMPLOYEE.EMP_NO BETWEEN '" + SqlText(itemTotalPaidOut.EmpNoFrom) + @"' AND '" + SqlText(itemTotalPaidOut.EmpNoTo) + @"' 
" + SWhereIsWageHide + QUERYEPayroll + QUERYEPayrollWHERE + SWhereCompany + @"GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, PAY_TYPE, IS_SEMI_MTH 

SELECT A.EMP_NO, A.JOB_NO, SUM(A.WORKED_DAY) AS WORKED_DAY, SUM(M_OT2) AS M_OT2, SUM(E_OT2) AS E_OT2, SUM(MEAL) AS MEAL FROM ( 
SELECT TT.EMP_NO, JOB_NO, TT.[DATE], COUNT(CASE WHEN TT.WK_HRS > 0 OR TT.NM_HRS > 0 THEN 1 END) AS WORKED_DAY, 
SUM(CASE WHEN TJ.DATE BETWEEN CAST('" + SPeriodFrom + @"'+'01' AS DATE) AND CAST('" + SPeriodFrom + @"'+'15' AS DATE) THEN TJ._OT2 ELSE 0 END) AS M_OT2, 
" + SQueryOT2 + "SUM(TJ._ALW2) AS MEAL \r\n" +
@"FROM TMS_TRANS TT LEFT JOIN TMS_TRANS_JOB TJ ON TJ.LINK_ID = TT.ID 
WHERE TT.DATE BETWEEN CAST('" + SPeriodFrom + @"'+'01' AS DATE) AND " + SPeriodTo + @" 
AND (TT.WK_HRS > 0 OR TT.NM_HRS > 0) AND TJ.JOB_NO IS NOT NULL AND TT.ODD = '' 
AND TT.EMP_NO IN (SELECT DISTINCT(EMP_NO) FROM @TEMP_EMP WHERE PAY_TYPE IN ('D1')) 
AND (TJ.TIMEIN IS NOT NULL AND TJ.TIMEOUT IS NOT NULL) 
GROUP BY TT.EMP_NO, JOB_NO, TT.[DATE] 
) A GROUP BY A.EMP_NO, A.JOB_NO 
UNION 
SELECT A.EMP_NO, A.JOB_NO, SUM(A.WORKED_DAY) AS WORKED_DAY, SUM(M_OT2) AS M_OT2, SUM(E_OT2) AS E_OT2, SUM(MEAL) AS MEAL FROM ( 
SELECT TT.EMP_NO, JOB_NO, TT.[DATE], COUNT(CASE WHEN TT.WK_HRS > 0 OR TT.NM_HRS > 0 THEN 1 END) AS WORKED_DAY, 
SUM(CASE WHEN TJ.DATE BETWEEN CAST('" + SPeriodFrom + @"'+'01' AS DATE) AND CAST('" + SPeriodFrom + @"'+'15' AS DATE) THEN TJ._OT2 ELSE 0 END) AS M_OT2, 
" + SQueryOT2 + "SUM(TJ._ALW2) AS MEAL \r\n" +
@"FROM TMS_TRANS TT LEFT JOIN TMS_TRANS_JOB TJ ON TJ.LINK_ID = TT.ID 
WHERE TT.DATE BETWEEN CAST('" + SPeriodFrom + @"'+'01' AS DATE) AND " + SPeriodTo + @" 
AND (TT.WK_HRS > 0 OR TT.NM_HRS > 0) AND TT.WDAY <> 'SUN' AND TJ.JOB_NO IS NOT NULL AND TT.ODD = '' 
AND TT.EMP_NO IN (SELECT DISTINCT(EMP_NO) FROM @TEMP_EMP WHERE PAY_TYPE IN ('SE','SN')) 
AND (TJ.TIMEIN IS NOT NULL AND TJ.TIMEOUT IS NOT NULL) 
GROUP BY TT.EMP_NO, JOB_NO, TT.[DATE] 
) A GROUP BY A.EMP_NO, A.JOB_NO ORDER BY A.EMP_NO ";
            // The result is stored in DbConn.dbDataSet under sTableName, where getFinalTable reads
            // it back.
            bool bRet = DbConn.OpenTable(SQLStmt, bWithTrans, sTableName);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        //Get payment method table...
        public bool getPayMethodTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Class.ProjectCostingProfileItem itemTotalPaidOut, string sTableName)
        {
            // Loads each selected employee's payment method for the period and cycle, using the
            // same employee filter as the other two queries.
            string SQLStmt = string.Empty;
            string QUERYEPayroll = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (!string.IsNullOrEmpty(QUERYEPayroll))
                QUERYEPayroll = QUERYEPayroll.Trim() + " \r\n";
            else
                QUERYEPayroll = "";

            string QUERYEPayrollWHERE = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (!string.IsNullOrEmpty(QUERYEPayrollWHERE))
                QUERYEPayrollWHERE = QUERYEPayrollWHERE.Trim() + " \r\n";
            else
                QUERYEPayrollWHERE = "";

            string SWhereIsWageHide = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (SWhereIsWageHide == "Y")
                SWhereIsWageHide = " AND EMPLOYEE.EMP_NO = '' \r\n";
            else if (SWhereIsWageHide == "Q")
                SWhereIsWageHide = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + QUERYEPayrollWHERE + ") \r\n";
            else if (SWhereIsWageHide == "N")
                SWhereIsWageHide = "";

            string SWhereCompany = string.Empty;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                SWhereCompany = " AND P_HTRX.COMPANY='" + SqlText(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";

            string SPeriodFrom = SqlText(itemTotalPaidOut.PeriodFrom);
            string SCycle = SqlText(itemTotalPaidOut.Cycle);

            // BANK_ID values other than CHEQ or CASH are reported as BANK. Rows where TRAN_AMT or
            // BANK_AMT is zero are dropped, and an employee can still return several rows.
            SQLStmt = @"DECLARE @TEMP_EMP TABLE (EMP_NO NVARCHAR(30),EMP_NAME NVARCHAR(80), PAY_TYPE NVARCHAR(20), IS_SEMI_MTH NVARCHAR(20)) 
INSERT INTO @TEMP_EMP 
SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, PAY_TYPE, IS_SEMI_MTH FROM EMPLOYEE INNER JOIN P_HTRX ON P_HTRX.EMPCODE = EMPLOYEE.EMP_NO 
WHERE P_HTRX.PERIOD = '" + SPeriodFrom + @"' 
AND EMPLOYEE.PAY_TYPE IN ('D1','SE','SN') 
AND P_HTRX.CYCLE IN ('" + SCycle + @"') 
AND (LAST_PAYMENT_DATE IS NULL OR TERMINATION_DATE IS NULL OR TERMINATION_DATE >= CAST('" + SPeriodFrom + @"'+'01' AS DATE)) 
AND EMPLOYEE.EMP_NO BETWEEN '" + SqlText(itemTotalPaidOut.EmpNoFrom) + @"' AND '" + SqlText(itemTotalPaidOut.EmpNoTo) + @"' 
" + SWhereIsWageHide + QUERYEPayroll + QUERYEPayrollWHERE + SWhereCompany + @"GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, PAY_TYPE, IS_SEMI_MTH 

SELECT EMP_NO, CASE WHEN BANK_ID NOT IN ('CHEQ', 'CASH') THEN 'BANK' ELSE BANK_ID END AS P_METHOD 
FROM BANKTRX WHERE PERIOD = '" + SPeriodFrom + @"' 
AND (TRAN_AMT <> 0 AND BANK_AMT <> 0) 
AND CYCLE IN ('" + SCycle + @"') 
AND EMP_NO IN (SELECT DISTINCT(EMP_NO) FROM @TEMP_EMP) 
ORDER BY EMP_NO";
            bool bRet = DbConn.OpenTable(SQLStmt, bWithTrans, sTableName);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Runs the three loads in this order, each with false for the transaction flag whatever
        /// bWithTrans holds, and stops at the first failure. The loads use the fixed names
        /// EmployeeTable, TMSTable and PayMethodTable. The merged, department-sorted result is then
        /// added to the data set as sTableName, so that name must not already be present there.
        /// </summary>
        public bool getFinalTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Class.ProjectCostingProfileItem itemTotalPaidOut, string sTableName)
        {
            bool bRet = getEmployeeTable(ref DbConn, false, itemTotalPaidOut, "EmployeeTable");
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // The table is read back by name from the connection's data set, where OpenTable
            // placed it.
            System.Data.DataTable dtEmployee = DbConn.dbDataSet.Tables["EmployeeTable"];

            //Get TMS_TRANS table before looping...
            bRet = getTMSTable(ref DbConn, false, itemTotalPaidOut, "TMSTable");
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            System.Data.DataTable dtTMS = DbConn.dbDataSet.Tables["TMSTable"];

            //Get payment method from banktrx...
            bRet = getPayMethodTable(ref DbConn, false, itemTotalPaidOut, "PayMethodTable");
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            System.Data.DataTable dtPayMethod = DbConn.dbDataSet.Tables["PayMethodTable"];

            System.Data.DataTable dtEmployeeFinal = new System.Data.DataTable();

            // The time-sheet rows, one per employee and job, form the report's base, so an
            // employee with no qualifying time-sheet row does not appear. The added columns stay
            // DBNull on rows whose employee is missing from dtEmployee.
            dtEmployeeFinal = dtTMS.Copy();
            dtEmployeeFinal.TableName = sTableName;

            dtEmployeeFinal.Columns.Add("EMP_NAME", typeof(string));
            dtEmployeeFinal.Columns.Add("PAYTYPE", typeof(string));
            dtEmployeeFinal.Columns.Add("DEPARTMENT", typeof(string));
            dtEmployeeFinal.Columns.Add("DAILY_RATE", typeof(double));
            dtEmployeeFinal.Columns.Add("ANL_AL", typeof(double));
            dtEmployeeFinal.Columns.Add("HPALLOW", typeof(double));
            dtEmployeeFinal.Columns.Add("TRANSR", typeof(double));
            dtEmployeeFinal.Columns.Add("INC", typeof(double));
            dtEmployeeFinal.Columns.Add("MED", typeof(double));
            dtEmployeeFinal.Columns.Add("RATE", typeof(double));
            dtEmployeeFinal.Columns.Add("FREQ", typeof(double));
            dtEmployeeFinal.Columns.Add("OTHERS", typeof(double));
            dtEmployeeFinal.Columns.Add("DEDUCT", typeof(double));
            dtEmployeeFinal.Columns.Add("PAYMETHOD", typeof(string));

            //For tracking and rounding off...
            Dictionary<string, double> dictWORK_DAY = new Dictionary<string, double>();
            Dictionary<string, double> dictANL_AL = new Dictionary<string, double>();
            Dictionary<string, double> dictHPALLOW = new Dictionary<string, double>();
            Dictionary<string, double> dictTRANSR = new Dictionary<string, double>();
            Dictionary<string, double> dictINC = new Dictionary<string, double>();
            Dictionary<string, double> dictMED = new Dictionary<string, double>();
            Dictionary<string, double> dictOTHERS = new Dictionary<string, double>();
            Dictionary<string, double> dictDEDUCT = new Dictionary<string, double>();

            //First loop to calculate total worked days per employee...
            foreach (System.Data.DataRow dr in dtEmployeeFinal.Rows)
            {
                string SEmpNo = dr["EMP_NO"].ToString().Trim();
                if (!dictWORK_DAY.ContainsKey(SEmpNo))
                {
                    dictWORK_DAY[SEmpNo] = 0;
                    dictANL_AL[SEmpNo] = 0;
                    dictHPALLOW[SEmpNo] = 0;
                    dictTRANSR[SEmpNo] = 0;
                    dictINC[SEmpNo] = 0;
                    dictMED[SEmpNo] = 0;
                    dictOTHERS[SEmpNo] = 0;
                    dictDEDUCT[SEmpNo] = 0;
                }
                dictWORK_DAY[SEmpNo] += Convert.ToDouble(dr["WORKED_DAY"]);
            }

            //Second loop, logic...
            foreach (System.Data.DataRow dr in dtEmployeeFinal.Rows)
            {
                string SEmpNo = dr["EMP_NO"].ToString().Trim();
                // SqlText doubles quotes, so an EMP_NO containing an apostrophe still forms a
                // valid DataTable.Select filter literal.
                System.Data.DataRow[] rowFinal = dtEmployee.Select("EMP_NO = '" + SqlText(SEmpNo) + "'");
                System.Data.DataRow[] rowPayMethod = dtPayMethod.Select("EMP_NO = '" + SqlText(SEmpNo) + "'");

                if (rowFinal.Length > 0)
                {
                    // The current row is last when it is the final row that the filter returns for
                    // this employee. An employee with a single job row is therefore always last
                    // and receives the whole amount, minus the 0 already tracked.
                    bool isLast = dtEmployeeFinal.Select("EMP_NO = '" + SqlText(SEmpNo) + "'").Last() == dr;

                    //Direct assignments
                    dr["EMP_NAME"] = rowFinal[0]["EMP_NAME"];
                    dr["PAYTYPE"] = rowFinal[0]["PAYTYPE"];
                    dr["DEPARTMENT"] = rowFinal[0]["DEPARTMENT"];
                    dr["DAILY_RATE"] = rowFinal[0]["DAILY_RATE"];
                    dr["RATE"] = rowFinal[0]["RATE"];

                    if (isLast)
                    {
                        //Assign remaining to last row
                        dr["ANL_AL"] = Math.Round(Convert.ToDouble(Convert.ToDouble(rowFinal[0]["ANL_AL"]) - dictANL_AL[SEmpNo]), 2);
                        dr["HPALLOW"] = Math.Round(Convert.ToDouble(Convert.ToDouble(rowFinal[0]["HPALLOW"]) - dictHPALLOW[SEmpNo]), 2);
                        dr["TRANSR"] = Math.Round(Convert.ToDouble(Convert.ToDouble(rowFinal[0]["TRANSR"]) - dictTRANSR[SEmpNo]), 2);
                        dr["INC"] = Math.Round(Convert.ToDouble(Convert.ToDouble(rowFinal[0]["INC"]) - dictINC[SEmpNo]), 2);
                        dr["MED"] = Math.Round(Convert.ToDouble(Convert.ToDouble(rowFinal[0]["MED"]) - dictMED[SEmpNo]), 2);
                        dr["OTHERS"] = Math.Round(Convert.ToDouble(Convert.ToDouble(rowFinal[0]["OTHERS"]) - dictOTHERS[SEmpNo]), 2);
                        dr["DEDUCT"] = Math.Round(Convert.ToDouble(Convert.ToDouble(rowFinal[0]["DEDUCT"]) - dictDEDUCT[SEmpNo]), 2);
                    }
                    else
                    {
                        //Normal rounding
                        dr["ANL_AL"] = Math.Round(Convert.ToDouble(rowFinal[0]["ANL_AL"]) * (Convert.ToDouble(dr["WORKED_DAY"]) / dictWORK_DAY[SEmpNo]), 2);
                        dr["HPALLOW"] = Math.Round(Convert.ToDouble(rowFinal[0]["HPALLOW"]) * (Convert.ToDouble(dr["WORKED_DAY"]) / dictWORK_DAY[SEmpNo]), 2);
                        dr["TRANSR"] = Math.Round(Convert.ToDouble(rowFinal[0]["TRANSR"]) * (Convert.ToDouble(dr["WORKED_DAY"]) / dictWORK_DAY[SEmpNo]), 2);
                        dr["INC"] = Math.Round(Convert.ToDouble(rowFinal[0]["INC"]) * (Convert.ToDouble(dr["WORKED_DAY"]) / dictWORK_DAY[SEmpNo]), 2);
                        dr["MED"] = Math.Round(Convert.ToDouble(rowFinal[0]["MED"]) * (Convert.ToDouble(dr["WORKED_DAY"]) / dictWORK_DAY[SEmpNo]), 2);
                        dr["OTHERS"] = Math.Round(Convert.ToDouble(rowFinal[0]["OTHERS"]) * (Convert.ToDouble(dr["WORKED_DAY"]) / dictWORK_DAY[SEmpNo]), 2);
                        dr["DEDUCT"] = Math.Round(Convert.ToDouble(rowFinal[0]["DEDUCT"]) * (Convert.ToDouble(dr["WORKED_DAY"]) / dictWORK_DAY[SEmpNo]), 2);

                        //Track assigned totals
                        dictANL_AL[SEmpNo] += Convert.ToDouble(dr["ANL_AL"]);
                        dictHPALLOW[SEmpNo] += Convert.ToDouble(dr["HPALLOW"]);
                        dictTRANSR[SEmpNo] += Convert.ToDouble(dr["TRANSR"]);
                        dictINC[SEmpNo] += Convert.ToDouble(dr["INC"]);
                        dictMED[SEmpNo] += Convert.ToDouble(dr["MED"]);
                        dictOTHERS[SEmpNo] += Convert.ToDouble(dr["OTHERS"]);
                        dictDEDUCT[SEmpNo] += Convert.ToDouble(dr["DEDUCT"]);
                    }
                }
                
                // When several BANKTRX rows match, the first one's method is used; employees
                // without one keep DBNull.
                if (rowPayMethod.Length > 0)
                {
                    dr["PAYMETHOD"] = rowPayMethod[0]["P_METHOD"];
                }
            }

            //Order by department for better reading...
            DataView dv = new DataView(dtEmployeeFinal);
            dv.Sort = "Department ASC";
            dtEmployeeFinal = dv.ToTable();

            // DataTableCollection.Add rejects a name that is already in the data set, and the
            // three intermediate tables remain there alongside this one.
            DbConn.dbDataSet.Tables.Add(dtEmployeeFinal);

            // Every failure has returned earlier, so this is true here.
            return bRet;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL or filter literal; null
        /// gives "".
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
