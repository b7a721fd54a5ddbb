/*
 * Builds and runs the SQL Server queries for the SOCSO/EIS contribution listing of one employer
 * account and one payroll period, and returns the rows as a DataTable. Both methods follow the
 * same path. GenerateType chooses which identity-number CASE goes into the select list and which
 * extra columns join the GROUP BY. The caller's Query text is added to the WHERE clause, and the
 * batch goes to DbConnect.FillTable with the same parameter dictionary. GetSocsoDiskReturn gives
 * one combined total per employee, while GetSocsoEisDiskReturn keeps the SOCSO shares separate and
 * adds EIS amounts and a wage figure.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class SocsoDiskReturnDAL
    {
        public DataTable GetSocsoDiskReturn(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            #region Initialize
            // varST gets the SOCSO_ID CASE text, trailing comma included, that goes into the
            // select list. varG_ gets the GROUP BY additions that CASE needs. The branch below
            // sets both on every path.
            string varST = string.Empty;
            string varG_ = string.Empty;          
            #endregion            

            #region SQL - Select
            // Only "SOCSO", after trimming and with exact case, picks the IS_SOCSO_OLD mapping,
            // and every other GenerateType picks IS_EIS_OLD. Here '1' takes NEW_IC, '2' OLD_IC,
            // '3' SOCSO_SSN and 'W' SOCSO_SSFW, each without dashes or spaces. Any other code
            // leaves SOCSO_ID NULL, because the CASE has no ELSE.
            if (param["GenerateType"].ToString().Trim() == "SOCSO") { varST =
                @"    CASE
        WHEN (EMP_PAYITEM_MY.IS_SOCSO_OLD = '1') THEN REPLACE(REPLACE(EMPLOYEE.NEW_IC, '-', ''), ' ', '')
        WHEN (EMP_PAYITEM_MY.IS_SOCSO_OLD = '2') THEN REPLACE(REPLACE(EMPLOYEE.OLD_IC, '-', ''), ' ', '')
        WHEN (EMP_PAYITEM_MY.IS_SOCSO_OLD = '3') THEN REPLACE(REPLACE(EMP_PAYITEM_MY.SOCSO_SSN, '-', ''), ' ', '')
        WHEN (EMP_PAYITEM_MY.IS_SOCSO_OLD = 'W') THEN REPLACE(REPLACE(EMP_PAYITEM_MY.SOCSO_SSFW, '-', ''), ' ', '')
    END AS SOCSO_ID,
";

            // SQL Server requires the columns that a non-aggregated select CASE reads to be
            // grouped, so the flag column is added to GROUP BY. SOCSO_SSN and SOCSO_SSFW are
            // already in the fixed GROUP BY list.
            varG_ = @",EMP_PAYITEM_MY.IS_SOCSO_OLD";
            }

            else { varST = @"    CASE
        WHEN (EMP_PAYITEM_MY.IS_EIS_OLD = '1') THEN REPLACE(REPLACE(EMPLOYEE.NEW_IC, '-', ''), ' ', '')
        WHEN (EMP_PAYITEM_MY.IS_EIS_OLD = '2') THEN REPLACE(REPLACE(EMPLOYEE.OLD_IC, '-', ''), ' ', '')
        WHEN (EMP_PAYITEM_MY.IS_EIS_OLD = '3') THEN REPLACE(REPLACE(EMPLOYEE.PASSPORT_NO, '-', ''), ' ', '')
    END AS SOCSO_ID,
";
                // The EIS mapping reads PASSPORT_NO for code '3', so that column joins the GROUP
                // BY with IS_EIS_OLD. Codes other than '1' to '3' give a NULL SOCSO_ID.
                varG_ = @",EMP_PAYITEM_MY.IS_EIS_OLD, EMPLOYEE.PASSPORT_NO";
            }

            // Derived table B keeps a hire or termination date only when it falls in @Period.
            // Style 103 formats as dd/mm/yyyy, so SUBSTRING 7,4 plus SUBSTRING 4,2 gives yyyymm to
            // compare with @Period, and dates outside the period become NULL. EmploymentDate
            // checks these cases in order: the termination date when IS_CHG_SOCSO is '2' and both
            // dates are in the period; the termination date when no hire date is left; the hire
            // date when no termination date is left; otherwise the hire date. The result is
            // ddmmyyyy without slashes, or NULL when neither date is in the period.
            string varSQL = @"SET NOCOUNT ON;

SELECT
    CASE
        WHEN ((EMP_PAYITEM_MY.IS_CHG_SOCSO = '2') AND (SUBSTRING(CONVERT(VARCHAR(10), B.HIRED_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), B.HIRED_DATE, 103), 4, 2) = @Period)
        AND (SUBSTRING(CONVERT(VARCHAR(10), B.TERMINATION_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), B.TERMINATION_DATE, 103), 4, 2) = @Period)) 
        THEN REPLACE(CONVERT(VARCHAR(10), B.TERMINATION_DATE, 103), '/', '')
        WHEN (B.HIRED_DATE IS NULL OR B.HIRED_DATE = '' ) THEN REPLACE(CONVERT(VARCHAR(10), B.TERMINATION_DATE, 103), '/', '')
        WHEN ( B.TERMINATION_DATE IS NULL OR B.TERMINATION_DATE = '' ) THEN REPLACE(CONVERT(VARCHAR(10), B.HIRED_DATE, 103), '/', '')
        WHEN ( B.HIRED_DATE <> '' AND B.TERMINATION_DATE <> '' ) THEN REPLACE(CONVERT(VARCHAR(10), B.HIRED_DATE, 103), '/', '')
    END AS EmploymentDate,
    EMPLOYEE.EMP_NO,
    UPPER(EMPLOYEE.EMP_NAME) AS EMP_NAME,
    SUBSTRING(P.PERIOD, 5, 2) + SUBSTRING(P.PERIOD, 1, 4) AS PERIOD,
    CASE
        WHEN (EMPLOYEE.NEW_IC IS NOT NULL AND EMPLOYEE.NEW_IC <> '') THEN REPLACE(REPLACE(EMPLOYEE.NEW_IC, '-', ''), ' ', '')
        WHEN (EMPLOYEE.NEW_IC IS NULL OR EMPLOYEE.NEW_IC = '') THEN REPLACE(REPLACE(EMPLOYEE.OLD_IC, '-', ''), ' ', '')
        WHEN (EMPLOYEE.OLD_IC IS NULL OR EMPLOYEE.OLD_IC = '') THEN REPLACE(REPLACE(EMPLOYEE.NEW_IC, '-', ''), ' ', '')
    END AS IC,
" + varST + @"    REPLACE(EMPLOYEE.SOCSO_AC_NO, ' ', '')  AS SOCSO_AC_NO,
    REPLACE(P.CPFREFERENCE, ' ', '') AS CPFREFERENCE,
    A.TotalSocso, RTRIM(EMP_PAYITEM_MY.ER_SOCSO_AC_NO) AS ER_SOCSO_AC_NO, REPLACE(REPLACE(RTRIM(Companies.RegistrationNumber), '-', ''), ' ', '') AS RegistrationNumber,

    CASE
        WHEN (EMP_PAYITEM_MY.IS_CHG_SOCSO = '1') AND (MONTH(EMPLOYEE.HIRED_DATE) = SUBSTRING(@Period, 5, 2)) AND (YEAR(EMPLOYEE.HIRED_DATE) = SUBSTRING(@Period, 1, 4)) THEN 'B'
        WHEN (EMP_PAYITEM_MY.IS_CHG_SOCSO = '1') AND (MONTH(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 5, 2)) AND (YEAR(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 1, 4)) THEN 'H'
        WHEN (EMP_PAYITEM_MY.IS_CHG_SOCSO = '2') AND (MONTH(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 5, 2)) AND (YEAR(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 1, 4)) THEN 'M'
        WHEN EMP_PAYITEM_MY.IS_CHG_SOCSO = '3' THEN 'S'
        WHEN EMP_PAYITEM_MY.IS_CHG_SOCSO = '4' THEN 'T'
        ELSE ''
    END AS SocsoStatus

FROM
    dbo.EMPLOYEE
    INNER JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO
    INNER JOIN Companies ON EMPLOYEE.COMPANY_CODE = Companies.CompanyCode
    INNER JOIN dbo.P_HTRX AS P ON EMPLOYEE.EMP_NO = P.EMPCODE
    INNER JOIN
    (
        SELECT
            EMPCODE,
            SUM(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + ")) + SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @") AS TotalSocso
        FROM
            dbo.P_HTRX
        WHERE
            PAYCODE = @PayCode
            AND PERIOD = @Period
        GROUP BY
            EMPCODE
    ) AS A ON EMPLOYEE.EMP_NO = A.EMPCODE
    INNER JOIN
    (
        SELECT
            EMP_NO,
            CASE WHEN SUBSTRING(CONVERT(VARCHAR(10), HIRED_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), HIRED_DATE, 103), 4, 2) = @Period THEN HIRED_DATE END AS HIRED_DATE,
            CASE WHEN SUBSTRING(CONVERT(VARCHAR(10), TERMINATION_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), TERMINATION_DATE, 103), 4, 2) = @Period THEN TERMINATION_DATE END AS TERMINATION_DATE
        FROM
            dbo.EMPLOYEE
    ) AS B ON EMPLOYEE.EMP_NO = B.EMP_NO
WHERE
    P.PERIOD = @Period 
    AND EMP_PAYITEM_MY.ER_SOCSO_AC_NO = @CSOCSO_NO 
AND TotalSocso <> 0
" + param["Query"].ToString() + @"
GROUP BY
    EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, P.PERIOD, EMPLOYEE.NEW_IC, EMPLOYEE.OLD_IC, EMPLOYEE.SOCSO_AC_NO, P.CPFREFERENCE, A.TotalSocso, B.HIRED_DATE, B.TERMINATION_DATE, EMP_PAYITEM_MY.ER_SOCSO_AC_NO, Companies.RegistrationNumber, EMP_PAYITEM_MY.IS_CHG_SOCSO, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE,EMP_PAYITEM_MY.SOCSO_SSN,EMP_PAYITEM_MY.SOCSO_SSFW" + varG_ + @"
ORDER BY
    EMPLOYEE.EMP_NAME;

SET NOCOUNT OFF;";

            #endregion           

            // In the rows filled here, IC uses NEW_IC when it is not empty and otherwise OLD_IC,
            // both without dashes and spaces. PERIOD turns yyyymm into mmyyyy. SocsoStatus is 'B'
            // when IS_CHG_SOCSO is '1' and the hire month matches @Period, 'H' for '1' with a
            // termination in the period, 'M' for '2' with a termination in the period, 'S' for
            // '3', 'T' for '4', and '' otherwise.
            DataTable dt = new DataTable(tableName);
            // The param dictionary goes to FillTable with this SQL, which uses @Period, @PayCode
            // and @CSOCSO_NO. P joins every P_HTRX row of the period, so an employee shows up once
            // per transaction until GROUP BY merges the copies. Rows that differ in CPFREFERENCE
            // or another grouped column stay separate.
            dbconn.FillTable(varSQL, false, ref dt, param);

            return dt;

        }

        public DataTable GetSocsoEisDiskReturn(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            #region Initialize
            string varST = string.Empty;
            string varG_ = string.Empty;
            #endregion

            #region SQL - Select
            // The match is trimmed and case-sensitive, and any value other than "SOCSO" picks the
            // EIS identity mapping.
            if (param["GenerateType"].ToString().Trim() == "SOCSO")
            {
                varST =
                    @"    CASE
        WHEN (EMP_PAYITEM_MY.IS_SOCSO_OLD = '1') THEN REPLACE(REPLACE(EMPLOYEE.NEW_IC, '-', ''), ' ', '')
        WHEN (EMP_PAYITEM_MY.IS_SOCSO_OLD = '2') THEN REPLACE(REPLACE(EMPLOYEE.OLD_IC, '-', ''), ' ', '')
        WHEN (EMP_PAYITEM_MY.IS_SOCSO_OLD = '3') THEN REPLACE(REPLACE(EMP_PAYITEM_MY.SOCSO_SSN, '-', ''), ' ', '')
        WHEN (EMP_PAYITEM_MY.IS_SOCSO_OLD = 'W') THEN REPLACE(REPLACE(EMP_PAYITEM_MY.SOCSO_SSFW, '-', ''), ' ', '')
    END AS SOCSO_ID,
";

                varG_ = @",EMP_PAYITEM_MY.IS_SOCSO_OLD";
            }

            else
            {
                varST = @"    CASE
        WHEN (EMP_PAYITEM_MY.IS_EIS_OLD = '1') THEN REPLACE(REPLACE(EMPLOYEE.NEW_IC, '-', ''), ' ', '')
        WHEN (EMP_PAYITEM_MY.IS_EIS_OLD = '2') THEN REPLACE(REPLACE(EMPLOYEE.OLD_IC, '-', ''), ' ', '')
        WHEN (EMP_PAYITEM_MY.IS_EIS_OLD = '3') THEN REPLACE(REPLACE(EMPLOYEE.PASSPORT_NO, '-', ''), ' ', '')
    END AS SOCSO_ID,
";
                varG_ = @",EMP_PAYITEM_MY.IS_EIS_OLD, EMPLOYEE.PASSPORT_NO";
            }
            // The WHERE keeps a row when any of the four sums is above 0, while the combined
            // method tests <> 0. All-zero or negative sums drop the row, and a missing EIS row is
            // NULL here, which never counts as above 0. EIS_EE, EIS_ER and SOCSO_WAGE are in GROUP
            // BY because they are selected without aggregation. Query again must be empty or start
            // with AND.
            string varSQL = @"SET NOCOUNT ON;

SELECT
    CASE
        WHEN ((EMP_PAYITEM_MY.IS_CHG_SOCSO = '2') AND (SUBSTRING(CONVERT(VARCHAR(10), B.HIRED_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), B.HIRED_DATE, 103), 4, 2) = @Period)
        AND (SUBSTRING(CONVERT(VARCHAR(10), B.TERMINATION_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), B.TERMINATION_DATE, 103), 4, 2) = @Period)) 
        THEN REPLACE(CONVERT(VARCHAR(10), B.TERMINATION_DATE, 103), '/', '')
        WHEN (B.HIRED_DATE IS NULL OR B.HIRED_DATE = '' ) THEN REPLACE(CONVERT(VARCHAR(10), B.TERMINATION_DATE, 103), '/', '')
        WHEN ( B.TERMINATION_DATE IS NULL OR B.TERMINATION_DATE = '' ) THEN REPLACE(CONVERT(VARCHAR(10), B.HIRED_DATE, 103), '/', '')
        WHEN ( B.HIRED_DATE <> '' AND B.TERMINATION_DATE <> '' ) THEN REPLACE(CONVERT(VARCHAR(10), B.HIRED_DATE, 103), '/', '')
    END AS EmploymentDate,
    EMPLOYEE.EMP_NO,
    UPPER(EMPLOYEE.EMP_NAME) AS EMP_NAME,
    SUBSTRING(P.PERIOD, 5, 2) + SUBSTRING(P.PERIOD, 1, 4) AS PERIOD,
    CASE
        WHEN (EMPLOYEE.NEW_IC IS NOT NULL AND EMPLOYEE.NEW_IC <> '') THEN REPLACE(REPLACE(EMPLOYEE.NEW_IC, '-', ''), ' ', '')
        WHEN (EMPLOYEE.NEW_IC IS NULL OR EMPLOYEE.NEW_IC = '') THEN REPLACE(REPLACE(EMPLOYEE.OLD_IC, '-', ''), ' ', '')
        WHEN (EMPLOYEE.OLD_IC IS NULL OR EMPLOYEE.OLD_IC = '') THEN REPLACE(REPLACE(EMPLOYEE.NEW_IC, '-', ''), ' ', '')
    END AS IC,
" + varST + @"    REPLACE(EMPLOYEE.SOCSO_AC_NO, ' ', '')  AS SOCSO_AC_NO,
    REPLACE(P.CPFREFERENCE, ' ', '') AS CPFREFERENCE,
    A.SOCSO_EE, A.SOCSO_ER, ISNULL(E.EIS_EE, 0) AS EIS_EE, ISNULL(E.EIS_ER, 0) AS EIS_ER, ISNULL(SW.SOCSO_WAGE, 0) AS SOCSO_WAGE, RTRIM(EMP_PAYITEM_MY.ER_SOCSO_AC_NO) AS ER_SOCSO_AC_NO, REPLACE(REPLACE(RTRIM(Companies.RegistrationNumber), '-', ''), ' ', '') AS RegistrationNumber,

    CASE
        WHEN (EMP_PAYITEM_MY.IS_CHG_SOCSO = '1') AND (MONTH(EMPLOYEE.HIRED_DATE) = SUBSTRING(@Period, 5, 2)) AND (YEAR(EMPLOYEE.HIRED_DATE) = SUBSTRING(@Period, 1, 4)) THEN 'B'
        WHEN (EMP_PAYITEM_MY.IS_CHG_SOCSO = '1') AND (MONTH(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 5, 2)) AND (YEAR(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 1, 4)) THEN 'H'
        WHEN (EMP_PAYITEM_MY.IS_CHG_SOCSO = '2') AND (MONTH(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 5, 2)) AND (YEAR(EMPLOYEE.TERMINATION_DATE) = SUBSTRING(@Period, 1, 4)) THEN 'M'
        WHEN EMP_PAYITEM_MY.IS_CHG_SOCSO = '3' THEN 'S'
        WHEN EMP_PAYITEM_MY.IS_CHG_SOCSO = '4' THEN 'T'
        ELSE ''
    END AS SocsoStatus

FROM
    dbo.EMPLOYEE
    INNER JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO
    INNER JOIN Companies ON EMPLOYEE.COMPANY_CODE = Companies.CompanyCode
    INNER JOIN dbo.P_HTRX AS P ON EMPLOYEE.EMP_NO = P.EMPCODE
    INNER JOIN
    (
        SELECT
            EMPCODE,
            SUM(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @")) AS SOCSO_EE,
            SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @") AS SOCSO_ER
        FROM
            dbo.P_HTRX
        WHERE
            PAYCODE = @PayCode
            AND PERIOD = @Period
        GROUP BY
            EMPCODE
    ) AS A ON EMPLOYEE.EMP_NO = A.EMPCODE
    LEFT JOIN
    (
        SELECT
            EMPCODE,
            SUM(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @")) AS EIS_EE,
            SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @") AS EIS_ER
        FROM
            dbo.P_HTRX
        WHERE
            PAYCODE = @PayCode2
            AND PERIOD = @Period
        GROUP BY
            EMPCODE
    ) AS E ON EMPLOYEE.EMP_NO = E.EMPCODE
    LEFT JOIN
    (
        SELECT
            EMPCODE,
            SUM(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @")) AS SOCSO_WAGE
        FROM
            dbo.P_HTRX
        WHERE
            PAYCODE = @PayCode3
            AND PERIOD = @Period
        GROUP BY
            EMPCODE
    ) AS SW ON EMPLOYEE.EMP_NO = SW.EMPCODE
    INNER JOIN
    (
        SELECT
            EMP_NO,
            CASE WHEN SUBSTRING(CONVERT(VARCHAR(10), HIRED_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), HIRED_DATE, 103), 4, 2) = @Period THEN HIRED_DATE END AS HIRED_DATE,
            CASE WHEN SUBSTRING(CONVERT(VARCHAR(10), TERMINATION_DATE, 103), 7, 4) + SUBSTRING(CONVERT(VARCHAR(10), TERMINATION_DATE, 103), 4, 2) = @Period THEN TERMINATION_DATE END AS TERMINATION_DATE
        FROM
            dbo.EMPLOYEE
    ) AS B ON EMPLOYEE.EMP_NO = B.EMP_NO
WHERE
    P.PERIOD = @Period 
    AND EMP_PAYITEM_MY.ER_SOCSO_AC_NO = @CSOCSO_NO 
    AND (A.SOCSO_EE > 0 OR A.SOCSO_ER > 0 OR E.EIS_EE > 0 OR E.EIS_ER > 0)
" + param["Query"].ToString() + @"
GROUP BY
    EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, P.PERIOD, EMPLOYEE.NEW_IC, EMPLOYEE.OLD_IC, EMPLOYEE.SOCSO_AC_NO, P.CPFREFERENCE, A.SOCSO_EE, A.SOCSO_ER, E.EIS_EE, E.EIS_ER, SW.SOCSO_WAGE, B.HIRED_DATE, B.TERMINATION_DATE, EMP_PAYITEM_MY.ER_SOCSO_AC_NO, Companies.RegistrationNumber, EMP_PAYITEM_MY.IS_CHG_SOCSO, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE,EMP_PAYITEM_MY.SOCSO_SSN,EMP_PAYITEM_MY.SOCSO_SSFW" + varG_ + @"
ORDER BY
    EMPLOYEE.EMP_NAME;

SET NOCOUNT OFF;";
            #endregion

            DataTable dt = new DataTable(tableName);
            // param must also hold values for @PayCode2 and @PayCode3, which only this SQL uses.
            dbconn.FillTable(varSQL, false, ref dt, param);

            return dt;
        }
    }
}
