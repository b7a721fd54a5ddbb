/*
 * Runs one SQL query that lists, per employee, the summed amount for a given pay code and period.
 * Each row also carries the identity number, the hire or termination date falling in that period,
 * a status letter and a row number ordered by name. Companies are limited by param's CompanyIn
 * list, and param's Query text is appended to the filter.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class Form8ADAL
    {
        public DataTable Get(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            // CONVERT style 103 gives dd/mm/yyyy, so characters 7–10 plus 4–5 form yyyymm for
            // comparison with @Period. HT_DATE prefers the termination date only when IS_CHG_SOCSO
            // is '2' and both dates fall in the period; otherwise the hire date wins. SocsoStatus
            // gives B or H for code 1 with a hire or termination month, M for code 2 with a
            // termination month, and S or T for codes 3 and 4. The INNER JOINs keep only employees
            // with nonzero PlusVal and an EMP_PAYITEM_MY row.
            string sql = @"SET NOCOUNT ON;

SELECT
    RTRIM(LTRIM(COMPANYCODE)) AS COMPANYCODE, EMPLOYEE.EMP_NO, RTRIM(LTRIM(EMP_NAME)) AS EMP_NAME, 
   CASE WHEN PAY.IS_SOCSO_OLD = '1' Then LTRIM(RTRIM(EMPLOYEE.NEW_IC)) WHEN PAY.IS_SOCSO_OLD = '2' Then LTRIM(RTRIM(EMPLOYEE.OLD_IC)) WHEN PAY.IS_SOCSO_OLD = '3' Then LTRIM(RTRIM(PAY.SOCSO_SSN)) WHEN PAY.IS_SOCSO_OLD = 'W' Then LTRIM(RTRIM(PAY.SOCSO_SSFW)) ELSE  EMPLOYEE.NEW_IC  END AS NEW_IC, 
   LTRIM(RTRIM(EMPLOYEE.OLD_IC)) AS OLD_IC,
    CASE WHEN ((PAY.IS_CHG_SOCSO = '2') AND (SUBSTRING(CONVERT(VARCHAR(10), HIRED_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), HIRED_DATE, 103), 4, 2) = @Period) 
    AND (SUBSTRING(CONVERT(VARCHAR(10), TERMINATION_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), TERMINATION_DATE, 103), 4, 2) = @Period)) THEN TERMINATION_DATE     WHEN SUBSTRING(CONVERT(VARCHAR(10), HIRED_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), HIRED_DATE, 103), 4, 2) = @Period THEN HIRED_DATE 
    WHEN SUBSTRING(CONVERT(VARCHAR(10), TERMINATION_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), TERMINATION_DATE, 103), 4, 2) = @Period THEN TERMINATION_DATE END AS 'HT_DATE',
    CASE
        WHEN (PAY.IS_CHG_SOCSO = '1') AND (MONTH(EMPLOYEE.HIRED_DATE) = SUBSTRING(@Period, 5, 2)) AND (YEAR(EMPLOYEE.HIRED_DATE) = SUBSTRING(@Period, 1, 4)) THEN 'B'
        WHEN (PAY.IS_CHG_SOCSO = '1') AND (MONTH(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 5, 2)) AND (YEAR(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 1, 4)) THEN 'H'
        WHEN (PAY.IS_CHG_SOCSO = '2') AND (MONTH(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 5, 2)) AND (YEAR(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 1, 4)) THEN 'M'
        WHEN PAY.IS_CHG_SOCSO = '3' THEN 'S'
        WHEN PAY.IS_CHG_SOCSO = '4' THEN 'T'
        ELSE ''
    END AS SocsoStatus,

    PlusSocsco.PlusVal, ROW_NUMBER() OVER (ORDER BY EMP_NAME) AS [RowNo]
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN
    (
        SELECT EMPCODE, SUM(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + ")) + SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + ") AS [PlusVal] FROM dbo.P_HTRX WHERE PAYCODE = @PayCode AND PERIOD = @Period        AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
       AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) GROUP BY EMPCODE
    ) AS PlusSocsco ON EMPLOYEE.EMP_NO = PlusSocsco.EMPCODE
   JOIN dbo.EMP_PAYITEM_MY PAY ON dbo.EMPLOYEE.EMP_NO = PAY.EMP_NO 
WHERE
    PlusSocsco.PlusVal <> 0 " + param["Query"].ToString() + @" AND
   dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
GROUP BY
    COMPANYCODE, EMPLOYEE.EMP_NO, EMP_NAME, EMPLOYEE.NEW_IC, EMPLOYEE.OLD_IC, HIRED_DATE, TERMINATION_DATE, PlusSocsco.PlusVal,PAY.IS_SOCSO_OLD,PAY.SOCSO_SSFW,PAY.SOCSO_SSN,PAY.IS_CHG_SOCSO;

SET NOCOUNT OFF;";
            // The result table is named tableName and is filled by reference.
            DataTable resultTable = new DataTable(tableName);
            dbconn.FillTable(sql, false, ref resultTable, param);

            return resultTable;
        }
    }
}
