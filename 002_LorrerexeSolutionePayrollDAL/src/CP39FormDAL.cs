/*
 * Builds three SQL Server queries that list tax deductions for one pay period and fills a
 * DataTable from each. The tax deductions are PCB and CP39 pay codes plus allowances with IS_TAX
 * 99, shown alongside CP38 deductions, and they are drawn from posted payroll transactions joined
 * to employee, service and payroll-item data. Every method reads the same parameter dictionary:
 * CompanyIn and Query are pasted into the SQL text, and Get also pastes SortBy and WQuery.
 * @Period, @Year, @StartDate, @EndDate and, for Get, @IsHideWage are resolved by FillTable from
 * that same dictionary. All three methods share the same employee, service, company and
 * last-payment-date filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
  #region CP39 Form

  /// <summary>
  /// Data access for the CP39 listing, the diskette header totals and the diskette detail lines; it
  /// holds no state between calls.
  /// </summary>
  public class CP39FormDAL
    {
        /// <summary>
        /// Fill datatable
        /// </summary>
        /// <param name="dbconn">Database connection</param>
        /// <param name="param">Parameter (Dictionary type)</param>
        /// <returns>DataTable</returns>
        public DataTable Get(DbConnect dbconn, Dictionary<String, object> param)
        {
            // RowNo uses the same SortBy text as the final ORDER BY, so the numbers follow the
            // output order. Each tblPCB or tblCP38 subquery sums AMT_EE per employee, wrapped by
            // Query.Decrypt according to dbconn.IsEncrypt, and skips rows whose TRIAL_RUN is 'T'
            // while keeping rows where it is NULL. ABS turns a summed -150.00 into 150.00, and
            // ISNULL gives 0 when an employee has no matching rows. CompanyIn is placed inside IN
            // ('...'), so a value of A','B becomes IN ('A','B').
            string sql = "SET NOCOUNT ON;\n" +
                        "\n" +
                        "SELECT\n" +
                        "    ROW_NUMBER() OVER (ORDER BY " + param["SortBy"].ToString() + ") [RowNo], RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO, RTRIM(EMP_NAME) AS EMP_NAME, ISNULL(RTRIM(dbo.EMPLOYEE.NEW_IC), '') AS NEW_IC,\n" +
                        "    ISNULL(RTRIM(dbo.EMPLOYEE.OLD_IC), '') AS OLD_IC, ISNULL(RTRIM(dbo.EMP_PAYITEM_MY.SOCSO_AC_NO), '') AS SOCSO_AC_NO, HIRED_DATE, TERMINATION_DATE, ISNULL(dbo.EMPLOYEE.SEX, '') AS SEX,\n" +
                        "    ISNULL(dbo.EMPLOYEE.MARITAL_STATUS, '') AS MARITAL_STATUS, ISNULL(RTRIM(dbo.EMPLOYEE.PASSPORT_NO), '') AS PASSPORT_NO,\n" +
                        "    ISNULL(ABS(tblPCB.AMT_EE), 0) AS PCB, ISNULL(ABS(tblCP38.AMT_EE), 0) AS CP38,\n" +
                        "    ISNULL(RTRIM(EMP_PAYITEM_MY.INCOME_TAX_AC_NO), '') AS INCOME_TAX_AC_NO,\n" +
                       "\n" +
                        "    CP39NATCODE.METHOD AS KODNEGARA, EMP_PAYITEM_MY.IS_EA_OLD,\n" +
                        "CASE\n" +
                        "    WHEN @IsHideWage = 'Y' THEN 'H'\n" +
                        "    WHEN @IsHideWage = 'N' THEN ''\n" +
                        "    WHEN @IsHideWage = 'Q' THEN\n" +
                        "        CASE\n" +
                        "            WHEN dbo.EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + param["WQuery"].ToString() + ") THEN 'H' ELSE ''\n" +
                        "        END\n" +
                        "END AS HideWage\n" +
                        "\n" +
                        "FROM\n" +
                        "    dbo.EMPLOYEE\n" +
                        "    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period\n" +
                        "    INNER JOIN dbo.EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO \n" +
                        "    LEFT JOIN\n" +
                        "    (\n" +
                        "        SELECT EMPCODE, SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + ") AS AMT_EE FROM dbo.P_HTRX\n" +
                        "        INNER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOW_CODE AND [YEAR] = @Year\n" +
                        "        WHERE PERIOD = @Period AND ( P_HTRX.PAYCODE IN ('PCB', 'CP39') OR ALLOWNCE.IS_TAX = 99) AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)         AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + "') \n" +
                        "        GROUP BY EMPCODE\n" +
                        "    ) AS tblPCB ON dbo.EMPLOYEE.EMP_NO = tblPCB.EMPCODE\n" +
                        "    LEFT JOIN\n" +
                        "    (\n" +
                        "        SELECT EMPCODE, SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + ") AS AMT_EE FROM dbo.P_HTRX WHERE PERIOD = @Period AND PAYCODE = 'CP38' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)         AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + "') \n" +
                        "        GROUP BY EMPCODE\n" +
                        "    ) AS tblCP38 ON dbo.EMPLOYEE.EMP_NO = tblCP38.EMPCODE\n" +
                        "   LEFT JOIN dbo.CODE AS CP39NATCODE ON EMPLOYEE.NATIONAL_CODE = CP39NATCODE.CODE AND CP39NATCODE.CATEGORY = 'NAT' \n" +
                        "WHERE\n" +
                        "    ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE))) AND\n" +
                        "    ((tblPCB.AMT_EE <> 0 OR tblCP38.AMT_EE <> 0) AND (tblPCB.AMT_EE IS NOT NULL OR tblCP38.AMT_EE IS NOT NULL) AND (tblPCB.AMT_EE <> '' OR tblCP38.AMT_EE <> ''))\n" +
                       "   AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + "') \n" +
                        "    " + param["Query"].ToString() + "\n" +
                        "ORDER BY\n" +
                        "    " + param["SortBy"].ToString() + ";\n" +
                        "\n" +
                        "SET NOCOUNT OFF;";
            // FillTable receives the same dictionary, which supplies the @-named values used in
            // the SQL.
            DataTable tbl = new DataTable();
            dbconn.FillTable(sql, false, ref tbl, param);

            return tbl;
        }

        /// <summary>
        /// Get CP39 diskette header.
        /// </summary>
        public DataTable GetCP39DisketteHeader(DbConnect dbconn, Dictionary<String, object> param)
        {
            // The outer SELECT has no GROUP BY, so it returns exactly one row even when nothing
            // matches, and that row then holds zeros. COUNT ignores the NULLs from the LEFT JOINs,
            // so PCBCount counts only employees that have a PCB sum, and CP38Count likewise. The
            // PCB subquery drops NULL and zero rows and, through HAVING, employees whose entries
            // net to zero. ABS applies after SUM, so per-employee sums of -100 and -50 total -150
            // and are reported as 150. The PCB total is converted to decimal(28,2) before ABS.
            string sql = "SET NOCOUNT ON;\n" +
                        "\n" +
                        "SELECT\n" +
                        "    ISNULL(COUNT(tblPCB.EMPCODE), 0) AS PCBCount, ISNULL(ABS(SUM(CONVERT(decimal(28,2),tblPCB.AMT_EE))), 0) AS PCBAmount, ISNULL(COUNT(tblCP38.EMPCODE), 0) AS CP38Count, ISNULL(ABS(SUM(tblCP38.AMT_EE)), 0) AS CP38Amount\n" +
                        "FROM\n" +
                        "    dbo.EMPLOYEE\n" +
                        "    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period\n" +
                        "    INNER JOIN dbo.EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO \n" +
                        "    LEFT JOIN\n" +
                        "    (\n" +
                        "        SELECT EMPCODE, SUM(AMT_EE) AS AMT_EE FROM dbo.P_HTRX INNER JOIN dbo.ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P_HTRX.PAYCODE AND YEAR = @YEAR\n" +
                        "        WHERE PERIOD = @Period AND (P_HTRX.PAYCODE IN ('PCB', 'CP39') OR ALLOWNCE.IS_TAX = 99) AND (AMT_EE IS NOT NULL AND AMT_EE <> 0) AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)         AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + "') \n" +
                        "        GROUP BY EMPCODE\n" +
                        "        HAVING  SUM(AMT_EE) <> 0\n" +
                        "    ) AS tblPCB ON dbo.EMPLOYEE.EMP_NO = tblPCB.EMPCODE\n" +
                        "    LEFT JOIN\n" +
                        "    (\n" +
                        "        SELECT EMPCODE, SUM(AMT_EE) AS AMT_EE FROM dbo.P_HTRX WHERE PERIOD = @Period AND PAYCODE = 'CP38' AND (AMT_EE IS NOT NULL AND AMT_EE <> 0) AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)         AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + "') \n" +
                        "        GROUP BY EMPCODE\n" +
                        "    ) AS tblCP38 ON dbo.EMPLOYEE.EMP_NO = tblCP38.EMPCODE\n" +
                        "WHERE\n" +
                        "    ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE)))\n" +
                        "   AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + "')  \n" +
                        "    " + param["Query"].ToString() + "\n" +
                        "\n" +
                        "SET NOCOUNT OFF;";

            // The single result row is filled the same way as in Get.
            DataTable tbl = new DataTable();
            dbconn.FillTable(sql, false, ref tbl, param);

            return tbl;
        }

        /// <summary>
        /// Fill datatable
        /// </summary>
        /// <param name="dbconn">Database connection</param>
        /// <param name="param">Parameter (Dictionary type)</param>
        /// <returns>DataTable</returns>
        public DataTable GetCP39DisketteDetail(DbConnect dbconn, Dictionary<String, object> param)
        {
            // Returns the same amounts as Get, one row per employee, always ordered by employee
            // name, so SortBy and WQuery are not read. METHOD comes from CODE rows in category
            // 'NAT' matched on NATIONAL_CODE, and is an empty string when there is no match. Like
            // Get, a row needs a nonzero PCB or CP38 sum, and Query is appended after the company
            // clause.
            string sql = "SET NOCOUNT ON;\n" +
                        "\n" +
                        "SELECT\n" +
                        "    RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO, RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME, ISNULL(RTRIM(dbo.EMPLOYEE.NEW_IC), '') AS NEW_IC,\n" +
                        "    ISNULL(RTRIM(dbo.EMPLOYEE.OLD_IC), '') AS OLD_IC, ISNULL(RTRIM(dbo.EMPLOYEE.PASSPORT_NO), '') AS PASSPORT_NO,\n" +
                        "    ISNULL(RTRIM(tblCode.METHOD), '') AS METHOD, ISNULL(RTRIM(dbo.EMP_PAYITEM_MY.INCOME_TAX_AC_NO), '') AS INCOME_TAX_AC_NO,\n" +
                        "    ISNULL(ABS(tblPCB.AMT_EE), 0) AS PCBAmount, ISNULL(ABS(tblCP38.AMT_EE), 0) AS CP38Amount, EMP_PAYITEM_MY.IS_EA_OLD\n" +
                        "FROM\n" +
                        "    dbo.EMPLOYEE\n" +
                        "    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period\n" +
                        "    INNER JOIN dbo.EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO \n" +
                        "    LEFT JOIN\n" +
                        "    (\n" +
                        "        SELECT EMPCODE, SUM(AMT_EE) AS AMT_EE FROM dbo.P_HTRX INNER JOIN dbo.ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P_HTRX.PAYCODE AND YEAR = @YEAR\n" +
                        "        WHERE PERIOD = @Period AND (P_HTRX.PAYCODE IN ('PCB', 'CP39') OR ALLOWNCE.IS_TAX = 99) AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)         AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + "')  \n" +
                        "        GROUP BY EMPCODE\n" +
                        "    ) AS tblPCB ON dbo.EMPLOYEE.EMP_NO = tblPCB.EMPCODE\n" +
                        "    LEFT JOIN\n" +
                        "    (\n" +
                        "        SELECT EMPCODE, SUM(AMT_EE) AS AMT_EE FROM dbo.P_HTRX WHERE PERIOD = @Period AND PAYCODE = 'CP38' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)         AND dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + "')  \n" +
                        "        GROUP BY EMPCODE\n" +
                        "    ) AS tblCP38 ON dbo.EMPLOYEE.EMP_NO = tblCP38.EMPCODE\n" +
                        "    LEFT JOIN\n" +
                        "    (\n" +
                        "        SELECT CODE, METHOD FROM [CODE] WHERE CATEGORY = 'NAT'\n" +
                        "    ) AS tblCode ON dbo.EMPLOYEE.NATIONAL_CODE = tblCode.CODE\n" +
                        "WHERE\n" +
                        "    ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE))) AND\n" +
                        "    ((tblPCB.AMT_EE <> 0 OR tblCP38.AMT_EE <> 0) AND (tblPCB.AMT_EE IS NOT NULL OR tblCP38.AMT_EE IS NOT NULL) AND (tblPCB.AMT_EE <> '' OR tblCP38.AMT_EE <> ''))\n" +
                        "   AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + "')  \n" +
                        "    " + param["Query"].ToString() + "\n" +
                        "ORDER BY\n" +
                        "    dbo.EMPLOYEE.EMP_NAME\n" +
                        "\n" +
                        "SET NOCOUNT OFF;";
            DataTable tbl = new DataTable();
            dbconn.FillTable(sql, false, ref tbl, param);

            return tbl;
        }
  }
   #endregion
}
