/*
 * Builds two per-employee reports from allowance transactions in P_HTRX for one pay code, period
 * and company, leaving out trial-run rows. Get returns a numbered summary, and GetTextFile returns
 * the same kind of totals joined to the company's CPTPTN_NO value from STATUTORY. Both take one
 * caller-filled dictionary. It holds the SQL parameter values and the Query and WQuery text
 * fragments, which are spliced into the statement before FillTable runs it.
 */
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.Common;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PtptnDAL
    {
        /// <summary>
        /// Returns one row per employee, numbered by RowNo in EMP_NO order, with NEW_IC empty when
        /// null. An employee is kept when LAST_PAYMENT_DATE falls between StartDate and EndDate, is
        /// null or 1900-01-01, or lies in a year after Year. Query is inserted right after that
        /// parenthesised test, so it must begin with AND.
        /// </summary>
        public DataTable Get(DbConnect dbconn, Dictionary<string, object> param)
        {
            // Amount sums absolute AMT_EE values, so rows of -50.00 and 30.00 give 80.00. HideWage
            // is 'H' for everyone when IsHideWage is 'Y', empty for 'N', 'H' only for employees
            // matching WQuery for 'Q', and NULL for any other value. WHERE 1=1 lets WQuery be
            // empty or a chain of AND conditions. param must hold both keys, or the indexer
            // throws.
            string sql = @"SET NOCOUNT ON;

                   SELECT
                   ROW_NUMBER() OVER (ORDER BY dbo.EMPLOYEE.EMP_NO) AS [RowNo], RTRIM(EMP_NO) AS EMP_NO,
                   RTRIM(EMP_NAME) AS EMP_NAME, ISNULL(RTRIM(NEW_IC), '') AS NEW_IC, CAST(SUM(ABS(dbo.P_HTRX.AMT_EE)) as decimal(10,2)) AS Amount,
                   CASE 
                       WHEN @IsHideWage = 'Y' THEN 'H'
                       WHEN @IsHideWage = 'N' THEN ''
                       WHEN @IsHideWage = 'Q' THEN
                           CASE
                               WHEN dbo.EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + param["WQuery"].ToString() + @") THEN 'H' ELSE ''
                           END
                   END AS HideWage
                   FROM
                   dbo.EMPLOYEE   
                   INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
                   WHERE 
                   ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE)))
                   " + param["Query"].ToString() + @"
                   AND dbo.P_HTRX.PERIOD = @Period 
                   AND dbo.P_HTRX.PAYCODE = @PayCode AND TRANSTYPE = 'ALLOW'
                   AND P_HTRX.COMPANY = @COMPANYCODE 
                   AND(P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)
                   AND P_HTRX.AMT_EE != 0.00
                   GROUP BY EMP_NO, EMP_NAME, NEW_IC;
                   
                   SET NOCOUNT OFF;
                  ";

            DataTable dtResults = new DataTable();
            dbconn.FillTable(sql, false, ref dtResults, param);
            return dtResults;
        }

        /// <summary>
        /// Returns NEW_IC, EMP_NO, AMOUNT, CPTPTN_NO and EMP_NAME per employee under the same date
        /// and HideWage rules as Get, without RowNo. Because of the inner join, employees of a
        /// company with no CPTPTN_NO row in STATUTORY produce no rows.
        /// </summary>
        public DataTable GetTextFile(DbConnect dbconn, Dictionary<string, object> param)
        {
            // P_HTRX.TRANSTYPE is qualified because STATUTORY has a TRANSTYPE column too.
            // TRIAL_RUN IS NULL is listed because <> 'T' is not true for NULL, so untagged rows
            // would otherwise be dropped.
            string sql = @"SET NOCOUNT ON;

                   SELECT NEW_IC, EMP_NO, CAST(SUM(ABS(dbo.P_HTRX.AMT_EE)) as decimal(10,2)) AS AMOUNT, STATUTORY.TRANSVALUE [CPTPTN_NO], EMP_NAME,
                   CASE 
                   WHEN @IsHideWage = 'Y' THEN 'H'
                   WHEN @IsHideWage = 'N' THEN ''
                   WHEN @IsHideWage = 'Q' THEN
	                   CASE
		                   WHEN dbo.EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + param["WQuery"].ToString() + @") THEN 'H' ELSE ''
	                   END
                   END AS HideWage
                   FROM dbo.EMPLOYEE 
                   INNER JOIN dbo.P_HTRX ON P_HTRX.EMPCODE = EMPLOYEE.EMP_NO 
                   INNER JOIN dbo.STATUTORY ON P_HTRX.COMPANY = STATUTORY.COMPANYCODE
                   WHERE 
                   ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE)))
                   AND P_HTRX.PAYCODE = @PayCode 
                   AND P_HTRX.TRANSTYPE = 'ALLOW'
                   " + param["Query"].ToString() + @"
                   AND STATUTORY.TRANSTYPE = 'CPTPTN_NO'
                   AND P_HTRX.PERIOD = @Period
                   AND P_HTRX.COMPANY = @COMPANYCODE 
                   AND(P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)
                   AND P_HTRX.AMT_EE != 0.00
                   GROUP BY EMP_NO, EMP_NAME, NEW_IC, STATUTORY.TRANSVALUE; 

                   SET NOCOUNT OFF;
                    ";

            DataTable dtResults = new DataTable();
            dbconn.FillTable(sql, false, ref dtResults, param);
            return dtResults;
        }

    }
}
