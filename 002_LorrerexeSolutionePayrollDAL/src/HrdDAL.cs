/*
 * Builds and runs one of four SQL reports of HRD wages and HRD contributions for a period and
 * company, with the report's shape chosen by param["SortBy"]. Per-employee sums come from YTDEMPL,
 * passed through Query.Decrypt according to dbconn.IsEncrypt, and only employees whose wage and
 * contribution are both non-zero are kept. Sorting by DEPARTMENT_CODE or COST_CENTRE_CODE gives
 * one total row per code with a head count. Any other SortBy lists one row per employee, ordered
 * by that EMPLOYEE column. The caller's dictionary supplies both text spliced into the SQL and the
 * values for @Period and @COMPANYCODE.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class HrdDAL
    {
        /// <summary>
        /// param must contain SortBy and Query. The department and cost-centre modes also read
        /// WQuery2 and, respectively, Department or CostCentre. A missing key makes the Dictionary
        /// indexer throw KeyNotFoundException.
        /// </summary>
        public DataTable Get(DbConnect dbconn, Dictionary<string, object> param, string tableName)
        {
            string strSQL = string.Empty;
            if (param["SortBy"].ToString() == "DEPARTMENT_CODE")
            {
                // DEPT receives the code's CODE and DEPT_CODE its DESC. HeadCount is B.DEPT_COUNT,
                // the number of EMPLOYEE rows per department that pass the WQuery2 filter, counted
                // without regard to period, company or HRD amounts. For example, a department with
                // 10 such employees, of whom 4 have HRD in the period, shows HeadCount 10 beside
                // the sums of those 4. WQuery2 is spliced inside NOT (EMPLOYEE.EMP_NO = '' ...),
                // so whatever it adds to that parenthesis is negated together with the
                // blank-number test.
                strSQL = 
$@"SET NOCOUNT ON;

SELECT
    ROW_NUMBER() OVER (ORDER BY EMPLOYEE.{param["SortBy"].ToString()}) AS [RowNo],
    (SELECT [CODE] FROM dbo.Code WHERE [CODE] = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY = 'DEP') AS DEPT,
    (SELECT [DESC] FROM dbo.Code WHERE [CODE] = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY = 'DEP') AS DEPT_CODE,
    ISNULL(SUM(A.HRD_WAGE), 0) AS HRDWages, ISNULL(SUM(A.HRD), 0) AS HRDContribution, '' AS HideWage,
    B.DEPT_COUNT AS HeadCount
FROM
    dbo.EMPLOYEE
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period 
    INNER JOIN
    (
        SELECT EMP_CODE, ISNULL(SUM({Query.Decrypt("HRD_WAGE", dbconn.IsEncrypt)}), 0) AS HRD_WAGE, ISNULL(SUM({Query.Decrypt("HRD", dbconn.IsEncrypt)}), 0) AS HRD
        FROM dbo.YTDEMPL
        WHERE PERIOD = @Period
        GROUP BY EMP_CODE
    ) AS A ON dbo.EMPLOYEE.EMP_NO = A.EMP_CODE
    INNER JOIN
    (
        Select Count(DEPARTMENT_CODE) AS DEPT_COUNT, DEPARTMENT_CODE from dbo.EMPLOYEE
       WHERE NOT (EMPLOYEE.EMP_NO = '' {param["WQuery2"].ToString()})
       GROUP BY DEPARTMENT_CODE
    ) AS B ON dbo.EMPLOYEE.DEPARTMENT_CODE = B.DEPARTMENT_CODE
WHERE
    ((A.HRD_WAGE <> 0) AND (A.HRD <> 0)) AND
    EMPLOYEE.DEPARTMENT_CODE IN ({BenefitDAL.QuoteEmpList(param["Department"].ToString())}) AND
    dbo.EMPSERV.COMPANY = @COMPANYCODE
    AND NOT (EMPLOYEE.EMP_NO = '' {param["WQuery2"].ToString()})
    {param["Query"].ToString()}
    GROUP BY EMPLOYEE.DEPARTMENT_CODE, B.DEPT_COUNT

SET NOCOUNT OFF;";
            }
            else if (param["SortBy"].ToString() == "COST_CENTRE_CODE")
            {
                // Has the same structure as the department report, but is keyed on
                // COST_CENTRE_CODE, looks codes up under category 'CST', and filters by the
                // CostCentre list.
                strSQL = 
$@"SET NOCOUNT ON;

SELECT
    ROW_NUMBER() OVER (ORDER BY EMPLOYEE.{param["SortBy"].ToString()}) AS [RowNo],
    (SELECT [CODE] FROM dbo.Code WHERE [CODE] = EMPLOYEE.COST_CENTRE_CODE AND CATEGORY = 'CST') AS Cost_Centre,
    (SELECT [DESC] FROM dbo.Code WHERE [CODE] = EMPLOYEE.COST_CENTRE_CODE AND CATEGORY = 'CST') AS Cost_Centre_Code,
    ISNULL(SUM(A.HRD_WAGE), 0) AS HRDWages, ISNULL(SUM(A.HRD), 0) AS HRDContribution, '' AS HideWage,
    B.Cost_Centre_Count AS HeadCount
FROM
    dbo.EMPLOYEE
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period 
    INNER JOIN
    (
        SELECT EMP_CODE, ISNULL(SUM({Query.Decrypt("HRD_WAGE", dbconn.IsEncrypt)}), 0) AS HRD_WAGE, ISNULL(SUM({Query.Decrypt("HRD", dbconn.IsEncrypt)}), 0) AS HRD
        FROM dbo.YTDEMPL
        WHERE PERIOD = @Period
        GROUP BY EMP_CODE
    ) AS A ON dbo.EMPLOYEE.EMP_NO = A.EMP_CODE
    INNER JOIN
    (
      Select Count(Cost_Centre_Code) AS Cost_Centre_Count, Cost_Centre_Code from dbo.EMPLOYEE 
      WHERE NOT (EMPLOYEE.EMP_NO = '' {param["WQuery2"].ToString()})
      GROUP BY Cost_Centre_Code
    ) AS B ON dbo.EMPLOYEE.COST_CENTRE_CODE = B.Cost_Centre_Code
WHERE
    ((A.HRD_WAGE <> 0) AND (A.HRD <> 0)) AND
    EMPLOYEE.COST_CENTRE_CODE IN ({BenefitDAL.QuoteEmpList(param["CostCentre"].ToString())}) AND
    dbo.EMPSERV.COMPANY = @COMPANYCODE
    AND NOT (EMPLOYEE.EMP_NO = '' {param["WQuery2"].ToString()})
    {param["Query"].ToString()}
    GROUP BY EMPLOYEE.COST_CENTRE_CODE, B.Cost_Centre_Count

SET NOCOUNT OFF;";
            }
            else if (param["SortBy"].ToString() == "EMP_NAME")
            {
                // Returns per-employee rows with no grouping, so WQuery2 and the head-count
                // subquery are not used. WORKER_TYPE is EMP_PASS_AC_NO, or '' when that is null,
                // and HideWage is always an empty string.
                strSQL =
$@"SET NOCOUNT ON;

SELECT
    ROW_NUMBER() OVER (ORDER BY EMPLOYEE.{param["SortBy"].ToString()}) AS [RowNo], dbo.EMPLOYEE.EMP_NO, dbo.EMPLOYEE.EMP_NAME, ISNULL(dbo.EMPLOYEE.EMP_PASS_AC_NO, '') AS WORKER_TYPE,
    A.HRD_WAGE AS HRDWages, A.HRD AS HRDContribution, '' AS HideWage
FROM
    dbo.EMPLOYEE
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period 
    INNER JOIN
    (
        SELECT EMP_CODE, ISNULL(SUM({Query.Decrypt("HRD_WAGE", dbconn.IsEncrypt)}), 0) AS HRD_WAGE, ISNULL(SUM({Query.Decrypt("HRD", dbconn.IsEncrypt)}), 0) AS HRD
        FROM dbo.YTDEMPL
        WHERE PERIOD = @Period
        GROUP BY EMP_CODE
    ) AS A ON dbo.EMPLOYEE.EMP_NO = A.EMP_CODE
WHERE
    ((A.HRD_WAGE <> 0) AND (A.HRD <> 0)) AND
    dbo.EMPSERV.COMPANY = @COMPANYCODE
    {param["Query"].ToString()}

SET NOCOUNT OFF;";
            }
            else
            {
                // Uses the same SQL as the EMP_NAME branch. The SortBy text lands directly in
                // ORDER BY EMPLOYEE.<SortBy>, so it must name an EMPLOYEE column or the query
                // fails.
                strSQL =
$@"SET NOCOUNT ON;

SELECT
    ROW_NUMBER() OVER (ORDER BY EMPLOYEE.{param["SortBy"].ToString()}) AS [RowNo], dbo.EMPLOYEE.EMP_NO, dbo.EMPLOYEE.EMP_NAME, ISNULL(dbo.EMPLOYEE.EMP_PASS_AC_NO, '') AS WORKER_TYPE,
    A.HRD_WAGE AS HRDWages, A.HRD AS HRDContribution, '' AS HideWage
FROM
    dbo.EMPLOYEE
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period 
    INNER JOIN
    (
        SELECT EMP_CODE, ISNULL(SUM({Query.Decrypt("HRD_WAGE", dbconn.IsEncrypt)}), 0) AS HRD_WAGE, ISNULL(SUM({Query.Decrypt("HRD", dbconn.IsEncrypt)}), 0) AS HRD
        FROM dbo.YTDEMPL
        WHERE PERIOD = @Period
        GROUP BY EMP_CODE
    ) AS A ON dbo.EMPLOYEE.EMP_NO = A.EMP_CODE
WHERE
    ((A.HRD_WAGE <> 0) AND (A.HRD <> 0)) AND
    dbo.EMPSERV.COMPANY = @COMPANYCODE
    {param["Query"].ToString()}

SET NOCOUNT OFF;";
            }

            // The result table takes the caller's tableName. FillTable receives the whole
            // dictionary, including the keys that were only spliced into the text.
            DataTable dtHRD = new DataTable(tableName);
            dbconn.FillTable(strSQL, false, ref dtHRD, param);
            return dtHRD;
        }
    }
}
