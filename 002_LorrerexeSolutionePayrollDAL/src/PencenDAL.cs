/*
 * Returns SOCSO wages and combined contributions per employee and period from P_HTRX, with the
 * same HideWage flag rules as the checking report. The wage pay code is fixed as 'SOCSO_WAGE'
 * while @PayCode picks the contribution rows. Value is absolute AMT_EE plus AMT_ER, the two sets
 * are joined on both employee and period, and rows with a Value of 0 are dropped.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PencenDAL
    {
        public DataTable GetPencen(DbConnect dbconn, Dictionary<string, object> param, string tableName)
        {
            // TRIAL_RUN IS NULL is tested separately because NULL <> 'T' is unknown in SQL and
            // would otherwise drop rows without a trial-run mark. param["Query"] is placed before
            // the company test, so it must be empty or start with AND.
            string strQuery = @"SET NOCOUNT ON;

SELECT DISTINCT A.EMPCODE, A.PERIOD, A.AMT_EE, B.Value,

CASE
    WHEN @IsHideWage = 'Y' THEN 'H'
    WHEN @IsHideWage = 'N' THEN ''
    WHEN @IsHideWage = 'Q' THEN
        CASE
            WHEN EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + param["WQuery"].ToString() + @") THEN 'H' ELSE ''
        END
END AS HideWage

FROM
(
    SELECT EMPCODE, PERIOD, SUM(ISNULL(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @", 0)) AS AMT_EE FROM dbo.P_HTRX WHERE PAYCODE = 'SOCSO_WAGE'     AND (PERIOD BETWEEN @PeriodStart AND @PeriodEnd) AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)    AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    GROUP BY EMPCODE, PERIOD
-- AND EMPCODE IN ('0018568Z')
) AS A
INNER JOIN
(
    SELECT EMPCODE, PERIOD, SUM(ISNULL(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @"), 0)) + SUM(ISNULL(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @", 0)) AS [Value]     FROM dbo.P_HTRX WHERE PAYCODE = @PayCode AND (PERIOD BETWEEN @PeriodStart AND @PeriodEnd) AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)    AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    GROUP BY EMPCODE, PERIOD 
) AS B ON A.EMPCODE = B.EMPCODE AND A.PERIOD = B.PERIOD
INNER JOIN dbo.EMPLOYEE ON A.EMPCODE = dbo.EMPLOYEE.EMP_NO
INNER JOIN EMPSERV ON A.EMPCODE = EMPSERV.EMP_NO AND EMPSERV.PERIOD  BETWEEN @PeriodStart AND @PeriodEnd 
INNER JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO 
WHERE B.Value <> 0 
" + param["Query"].ToString() + @" 
 AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
ORDER BY A.EMPCODE, A.PERIOD

SET NOCOUNT OFF;";

            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(strQuery, false, ref dt, param);
            return dt;
        }
    }
}
