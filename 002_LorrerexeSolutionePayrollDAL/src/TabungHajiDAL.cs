/*
 * Lists, for one company, pay code and period, each employee's absolute AMT_EE from non-trial
 * P_HTRX ALLOW rows, numbered in EMP_NO order and marked with a HideWage flag.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class TabungHajiDAL
    {
        public DataTable Get(DbConnect dbconn, Dictionary<string, object> param)
        {
            // HideWage is 'H' for everyone when @IsHideWage is 'Y' and '' for 'N'. For 'Q' it is
            // 'H' only for employees matched by param["WQuery"], which follows WHERE 1=1, and any
            // other value gives NULL. Query sits between the payment-date test and AND
            // P_HTRX.PERIOD, so it must be empty or start with AND. TRIAL_RUN NULL is kept on
            // purpose, because <> 'T' alone rejects NULL.
            string varSQL =
                    @"SET NOCOUNT ON;

SELECT
    ROW_NUMBER() OVER (ORDER BY dbo.EMPLOYEE.EMP_NO) AS [RowNo],
    RTRIM(EMP_NO) AS EMP_NO, RTRIM(EMP_NAME) AS EMP_NAME, ISNULL(RTRIM(NEW_IC), '') AS NEW_IC, ABS(dbo.P_HTRX.AMT_EE) AS Amount,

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
    AND dbo.P_HTRX.PERIOD = @Period AND
    dbo.P_HTRX.PAYCODE = @PayCode AND TRANSTYPE = 'ALLOW'
    AND P_HTRX.COMPANY = @COMPANYCODE 
    AND(P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL); 

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(varSQL, false, ref dt, param);
            return dt;
        }
    }
}
