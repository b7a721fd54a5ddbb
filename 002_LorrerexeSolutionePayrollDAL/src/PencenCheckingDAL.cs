/*
 * Builds two reports of SOCSO wage and contribution totals from P_HTRX: one with a row per
 * employee and period, and one with a row per employee summed over the period range. Both splice
 * caller text from param["WQuery"], param["CompanyIn"] and param["Query"] straight into the SQL.
 * They leave the other "@" placeholders as written, so the caller's dictionary must also hold
 * IsHideWage, PeriodStart, PeriodEnd, PayCodeWage and PayCodeEMP. Query.Decrypt wraps each amount
 * column according to dbconn.IsEncrypt before it is summed.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PencenCheckingDAL
    {
        /// <summary>
        /// Per employee and period, A sums AMT_EE under PayCodeWage, B sums absolute AMT_EE under
        /// PayCodeEMP, C sums AMT_ER under PayCodeEMP, and D is B plus C. HideWage is 'H' on every
        /// row for 'Y', empty for 'N', 'H' only for employees matched by WQuery for 'Q', and NULL
        /// for any other value. No, Month and Year come back empty for the caller to fill.
        /// </summary>
        public DataTable GetPencenChecking(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            // The four subqueries join on EMP_NO only, so an employee with 3 periods first expands
            // to 3×3×3×3 = 81 rows. The WHERE clause keeps only rows whose A, B, C and D periods
            // match, leaving 3. A NULL period never equals anything, so a LEFT JOIN that found
            // nothing also drops the row. CompanyIn sits inside IN ('...'), so several companies
            // must arrive already joined as A','B. Query is added after the company test and must
            // continue the WHERE clause, for example by starting with AND.
            string strQuery = @"SELECT DISTINCT '' AS [No], EMPLOYEE.EMP_NO AS EMPCODE, D.PERIOD, '' AS [Month], '' AS [Year], A.AMT_EE AS [SocsoWages], B.AMT_EE AS [SocsoEmployee], C.AMT_ER AS [SocsoEmployer], D.[SocsoTotal],

CASE
    WHEN @IsHideWage = 'Y' THEN 'H'
    WHEN @IsHideWage = 'N' THEN ''
    WHEN @IsHideWage = 'Q' THEN
        CASE
            WHEN EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + param["WQuery"].ToString() + @") THEN 'H' ELSE ''
        END
END AS HideWage FROM EMPLOYEE

INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD  BETWEEN @PeriodStart AND @PeriodEnd 
INNER JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO 
LEFT JOIN
(
    SELECT EMPCODE, PERIOD, SUM(ISNULL(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @", 0)) AS AMT_EE FROM dbo.P_HTRX WHERE PAYCODE = @PayCodeWage AND (PERIOD BETWEEN @PeriodStart AND @PeriodEnd)
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    GROUP BY EMPCODE, PERIOD
) AS A ON EMPLOYEE.EMP_NO = A.EMPCODE

LEFT JOIN
(
    SELECT EMPCODE, PERIOD, SUM(ISNULL(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @"), 0)) AS AMT_EE FROM dbo.P_HTRX WHERE PAYCODE = @PayCodeEMP AND (PERIOD BETWEEN @PeriodStart AND @PeriodEnd)
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    GROUP BY EMPCODE, PERIOD
) AS B ON EMPLOYEE.EMP_NO = B.EMPCODE

LEFT JOIN
(
    SELECT EMPCODE, PERIOD, SUM(ISNULL(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @", 0)) AS AMT_ER FROM dbo.P_HTRX WHERE PAYCODE = @PayCodeEMP AND (PERIOD BETWEEN @PeriodStart AND @PeriodEnd)
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    GROUP BY EMPCODE, PERIOD
) AS C ON EMPLOYEE.EMP_NO = C.EMPCODE

LEFT JOIN
(
    SELECT EMPCODE, PERIOD, SUM(ISNULL(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @"), 0)) + SUM(ISNULL(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @", 0)) AS [SocsoTotal] FROM dbo.P_HTRX WHERE PAYCODE = @PayCodeEMP AND (PERIOD BETWEEN @PeriodStart AND @PeriodEnd)
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    GROUP BY EMPCODE, PERIOD
) AS D ON EMPLOYEE.EMP_NO = D.EMPCODE

WHERE (A.AMT_EE <> 0 OR B.AMT_EE <> 0 OR C.AMT_ER <> 0 OR D.[SocsoTotal] <> 0)
AND (A.PERIOD = B.PERIOD) AND (A.PERIOD = C.PERIOD) AND (A.PERIOD = D.PERIOD)
  AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
" + param["Query"].ToString() + @"

GROUP BY EMPLOYEE.EMP_NO, D.PERIOD, A.AMT_EE, B.AMT_EE, C.AMT_ER, D.SocsoTotal

ORDER BY EMPLOYEE.EMP_NO, D.PERIOD";

            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(strQuery, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Gives the same four totals but grouped by EMPCODE alone, so each employee's amounts are
        /// summed from PeriodStart to PeriodEnd. Because these are INNER JOINs, an employee appears
        /// only with rows under both pay codes. SET NOCOUNT ON keeps row-count messages out of the
        /// batch's result.
        /// </summary>
        public DataTable GetPencenCheckingSubSummary(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            string strQuery = @"SET NOCOUNT ON;

SELECT DISTINCT A.EMPCODE, A.AMT_EE AS [SocsoWages], B.AMT_EE AS [SocsoEmployee], C.AMT_ER AS [SocsoEmployer], D.[SocsoTotal],

CASE
    WHEN @IsHideWage = 'Y' THEN 'H'
    WHEN @IsHideWage = 'N' THEN ''
    WHEN @IsHideWage = 'Q' THEN
        CASE
            WHEN A.EMPCODE IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + param["WQuery"].ToString() + @") THEN 'H' ELSE ''
        END
END AS HideWage FROM

(
    SELECT EMPCODE, SUM(ISNULL(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @", 0)) AS AMT_EE FROM dbo.P_HTRX WHERE PAYCODE = @PayCodeWage AND (PERIOD BETWEEN @PeriodStart AND @PeriodEnd) -- AND EMPCODE IN ('0228913Z')
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    GROUP BY EMPCODE
) AS A
INNER JOIN
(
    SELECT EMPCODE, SUM(ISNULL(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @"), 0)) AS AMT_EE FROM dbo.P_HTRX WHERE PAYCODE = @PayCodeEMP AND (PERIOD BETWEEN @PeriodStart AND @PeriodEnd) -- AND EMPCODE IN ('0228913Z')
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    GROUP BY EMPCODE
) AS B ON A.EMPCODE = B.EMPCODE
INNER JOIN
(
    SELECT EMPCODE, SUM(ISNULL(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @", 0)) AS AMT_ER FROM dbo.P_HTRX WHERE PAYCODE = @PayCodeEMP AND (PERIOD BETWEEN @PeriodStart AND @PeriodEnd) -- AND EMPCODE IN ('0228913Z')
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    GROUP BY EMPCODE
) AS C ON A.EMPCODE = C.EMPCODE
INNER JOIN
(
    SELECT EMPCODE, SUM(ISNULL(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @"), 0)) + SUM(ISNULL(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @", 0)) AS [SocsoTotal] FROM dbo.P_HTRX WHERE PAYCODE = @PayCodeEMP AND (PERIOD BETWEEN @PeriodStart AND @PeriodEnd) -- AND EMPCODE IN ('0228913Z')
   AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    GROUP BY EMPCODE
) AS D ON A.EMPCODE = D.EMPCODE
INNER JOIN dbo.EMPLOYEE ON A.EMPCODE = dbo.EMPLOYEE.EMP_NO
INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD  BETWEEN @PeriodStart AND @PeriodEnd 
INNER JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO 
WHERE (A.AMT_EE <> 0 OR B.AMT_EE <> 0 OR C.AMT_ER <> 0 OR D.[SocsoTotal] <> 0)
   AND EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
" + param["Query"].ToString() + @"
ORDER BY A.EMPCODE;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(strQuery, false, ref dt, param);
            return dt;
        }
    }
}
