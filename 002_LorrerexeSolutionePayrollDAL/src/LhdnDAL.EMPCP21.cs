/*
 * Reads and writes the employee data behind several payroll tax listings. Two queries list
 * employees by termination or hire window along with a wage figure. A report query merges each
 * employee's stored EMP_CP21 values with benefit totals summed from EMPTP2. The remaining methods
 * read, insert, update and delete EMP_CP21 rows, keyed by employee and year, and their EMP_CP21C
 * detail rows. Every method takes an open DbConnect and a parameter dictionary: named SQL
 * parameters are passed through it, while the WQuery, Query and CompanyIn entries are pasted as
 * raw text into the SQL, so each must already be a valid SQL fragment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class LhdnDAL
    {
        public DataTable GetEmpForCP22A(DbConnect dbconn, Dictionary<string, Object> param)
        {
            // NETT_WAGE sums ABS(AMT_EE) for @PayCode in @Period, skipping trial-run rows marked
            // 'T'. ROUND with a third argument of 1 truncates, and CONVERT style 1 adds thousands
            // separators, so 1234.567 becomes "1,234.56". When no transactions match, SUM yields
            // NULL and ISNULL supplies 0.00. HideWage is 'H' for every row on 'Y', empty on 'N',
            // and on 'Q' it is 'H' only for employees matched by the WQuery filter; any other flag
            // leaves it NULL.
            string sql = @"SET NOCOUNT ON;

 SELECT RTRIM(dbo.EMPLOYEE.EMP_NO) AS [EMP_NO], RTRIM(dbo.EMPLOYEE.EMP_NAME) AS [EMP_NAME],

 ISNULL(CONVERT(VARCHAR,ROUND(CAST(

     (SELECT SUM(ABS(AMT_EE)) FROM dbo.P_HTRX 

      WHERE P_HTRX.EMPCODE = EMPLOYEE.EMP_NO AND P_HTRX.PERIOD = @Period AND PAYCODE = @PayCode AND (dbo.P_HTRX.TRIAL_RUN <> 'T' OR dbo.P_HTRX.TRIAL_RUN IS NULL)) AS MONEY), 2, 1), 1)

 ,0.00) AS [NETT_WAGE],
 CONVERT(VARCHAR(10),dbo.EMPLOYEE.TERMINATION_DATE,103) AS [TERMINATION_DATE], CONVERT(varchar(10),dbo.EMPLOYEE.LAST_PAYMENT_DATE, 103) AS [LAST_PAYMENT_DATE],
 CASE WHEN @IsHideWage = 'Y' THEN 'H'
      WHEN @IsHideWage = 'N' THEN ''
      WHEN @IsHideWage = 'Q' THEN CASE WHEN dbo.EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + param["WQuery"].ToString() + @") THEN 'H' ELSE '' END 
 END AS [HideWage]
 FROM dbo.EMPLOYEE
 INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO
 WHERE dbo.EMPLOYEE.COMPANY_CODE IN ('" + param["CompanyIn"].ToString() + @"') 
 " + param["Query"].ToString() + @"
 AND ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR 
      (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR
      (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE)))
 AND dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @TerminationDateStart AND @TerminationDateEnd
 AND TERMINATION_DATE IS NOT NULL AND TERMINATION_DATE <> '1900-01-01'
 GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE

 SET NOCOUNT OFF;";

            DataTable dt = new DataTable();

            // FillTable loads the result into dt, so an empty selection returns a table with
            // columns but no rows.
            dbconn.FillTable(sql, false, ref dt, param);

            return dt;
        }

        public DataTable GetEmpForCP22(DbConnect dbconn, Dictionary<string, Object> param)
        {
            // The innermost subquery finds, per employee, the latest PAY_EFFECTIVE_DATE among
            // EMP_PROS rows coded FJOIN or FSTART. The middle join returns to EMP_PROS at that
            // date to fetch NEW_SALARY. Employees with no such record drop out because of the
            // INNER JOIN. DISTINCT collapses the duplicates that the EMP_PAYITEM_MY join produces
            // when an employee has several pay-item rows. Blank identity numbers come back as
            // empty strings.
            string sql = @"SET NOCOUNT ON;

SELECT
    DISTINCT RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO, RTRIM(UPPER(dbo.EMPLOYEE.EMP_NAME)) AS EMP_NAME, Convert(varchar, dbo.EMPLOYEE.HIRED_DATE, 103) AS HIRED_DATE,
    ISNULL(RTRIM(dbo.EMPLOYEE.NEW_IC), '') AS NEW_IC,ISNULL(RTRIM(dbo.EMPLOYEE.PASSPORT_NO), '') AS PASSPORT_NO, ISNULL(CONVERT(VARCHAR, ROUND(CAST(ABS(A.NEW_SALARY) AS MONEY), 2, 1), 1), 0.00) AS NEW_SALARY,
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
    INNER JOIN
    (
        SELECT dbo.EMP_PROS.EMP_NO, dbo.EMP_PROS.NEW_SALARY
        FROM dbo.EMP_PROS
        INNER JOIN
        (
            SELECT EMP_NO, MAX(PAY_EFFECTIVE_DATE) AS PAY_EFFECTIVE_DATE
            FROM EMP_PROS
            WHERE EMP_PROS.CODE = 'FJOIN' OR EMP_PROS.CODE = 'FSTART'
            GROUP BY EMP_NO
        ) AS A ON dbo.EMP_PROS.EMP_NO = A.EMP_NO AND dbo.EMP_PROS.PAY_EFFECTIVE_DATE = A.PAY_EFFECTIVE_DATE
    ) AS A ON dbo.EMPLOYEE.EMP_NO = A.EMP_NO
    INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO
WHERE
   dbo.EMPLOYEE.COMPANYCODE IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @"
    AND ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE))) AND
    dbo.EMPLOYEE.HIRED_DATE BETWEEN @HiredDateStart AND @HiredDateEnd
    AND HIRED_DATE IS NOT NULL AND HIRED_DATE <> '1900-01-01'

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();

            dbconn.FillTable(sql, false, ref dt, param);

            return dt;
        }

        public DataTable Get_EMPCP21_Report(DbConnect dbconn, Dictionary<string, Object> param)
        {
            // The copy uses case-insensitive keys, so ContainsKey("YEAR") also finds "Year" or
            // "year". The Dictionary constructor throws if param holds two keys that differ only
            // by case.
            var newParam = new Dictionary<string, object>(param, StringComparer.OrdinalIgnoreCase);
            // Four table variables pre-sum EMPTP2 amounts per employee, which leaves each later
            // LEFT JOIN with at most one row per employee. Codes from B01 up to but excluding B17,
            // minus B11, B12 and B15, feed BENEFIT_IN_KIND; B12 feeds ACCOMMODATION, B15 feeds
            // OTHER_PAYMENTS and B11 feeds ALLOWANCES_IN_KIND. Code limits are string comparisons.
            // Periods are compared as yyyymm text: RIGHT('0'+month,2) turns month 3 into "03".
            string sql = @"DECLARE @tempTable TABLE (EMP_NO varchar(50), AMOUNT decimal(18,2))
INSERT INTO @tempTable
SELECT TP2A.EMP_NO, SUM(AMOUNT) FROM dbo.EMPTP2 [TP2A] INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = TP2A.EMP_NO
WHERE (TP2A.CODE >= 'B01' AND TP2A.CODE < 'B17') AND (TP2A.CODE  != 'B12' AND TP2A.CODE != 'B15' AND TP2A.CODE != 'B11') AND TP2A.[PERIOD] BETWEEN CONCAT(YEAR(@StartDate) ,RIGHT('0' + RTRIM(MONTH(@StartDate)), 2)) AND CONCAT(YEAR(@EndDate) ,RIGHT('0' + RTRIM(MONTH(@EndDate)), 2))
" + param["Query"].ToString() + @"
GROUP BY TP2A.EMP_NO

DECLARE @tempTable2 TABLE (EMP_NO varchar(50), AMOUNT decimal(18,2))
INSERT INTO @tempTable2
SELECT TP2B.EMP_NO, SUM(AMOUNT) FROM dbo.EMPTP2 [TP2B] INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = TP2B.EMP_NO
WHERE TP2B.CODE  = 'B12' AND TP2B.[PERIOD] BETWEEN CONCAT(YEAR(@StartDate) ,RIGHT('0' + RTRIM(MONTH(@StartDate)), 2)) AND CONCAT(YEAR(@EndDate) ,RIGHT('0' + RTRIM(MONTH(@EndDate)), 2))
" + param["Query"].ToString() + @"
GROUP BY TP2B.EMP_NO

DECLARE @tempTable3 TABLE (EMP_NO varchar(50), AMOUNT decimal(18,2))
INSERT INTO @tempTable3
SELECT TP2C.EMP_NO, SUM(AMOUNT) FROM dbo.EMPTP2 [TP2C] INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = TP2C.EMP_NO
WHERE TP2C.CODE  = 'B15' AND TP2C.[PERIOD] BETWEEN CONCAT(YEAR(@StartDate) ,RIGHT('0' + RTRIM(MONTH(@StartDate)), 2)) AND CONCAT(YEAR(@EndDate) ,RIGHT('0' + RTRIM(MONTH(@EndDate)), 2))
" + param["Query"].ToString() + @"
GROUP BY TP2C.EMP_NO

DECLARE @tempTable4 TABLE (EMP_NO varchar(50), AMOUNT decimal(18,2))
INSERT INTO @tempTable4
SELECT TP2D.EMP_NO, SUM(AMOUNT) FROM dbo.EMPTP2 [TP2D] INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = TP2D.EMP_NO
WHERE TP2D.CODE  = 'B11' AND TP2D.[PERIOD] BETWEEN CONCAT(YEAR(@StartDate) ,RIGHT('0' + RTRIM(MONTH(@StartDate)), 2)) AND CONCAT(YEAR(@EndDate) ,RIGHT('0' + RTRIM(MONTH(@EndDate)), 2))
" + param["Query"].ToString() + @"
GROUP BY TP2D.EMP_NO

SELECT EMPLOYEE.[EMP_NO], ISNULL(EMP_CP21.[YEAR],'') AS [YEAR], ISNULL(UPPER(EMP_CP21.[DEPARTURE_REASON]),'') AS [DEPARTURE_REASON],
Convert(varchar, EMP_CP21.[RETURN_DATE], 103) AS [RETURN_DATE], ISNULL(EMP_CP21.[SALARY],0) AS [SALARY], ISNULL(EMP_CP21.[LEAVE_PAY],0) AS [LEAVE_PAY],
ISNULL(EMP_CP21.[COMMISSION],0) AS [COMMISSION], ISNULL(EMP_CP21.[GRATUITY],0) AS [GRATUITY], ISNULL(EMP_CP21.[COMPENSATION],0) AS [COMPENSATION],
ISNULL(EMP_CP21.[ALLOWANCE],0) AS [ALLOWANCE], ISNULL(EMP_CP21.[ALLOWANCE_DESC],'') AS [ALLOWANCE_DESC], ISNULL(EMP_CP21.[PENSION],0) AS [PENSION], 
ISNULL((EMP_CP21.[BENEFIT_IN_KIND]),0) + ISNULL(SUM(TP2A.AMOUNT), 0) AS [BENEFIT_IN_KIND],
ISNULL((EMP_CP21.[ACCOMMODATION]),0) + ISNULL(SUM(TP2B.AMOUNT), 0) AS [ACCOMMODATION],
ISNULL(EMP_CP21.[ALLOWANCES_IN_KIND],0) + ISNULL(SUM(TP2D.AMOUNT), 0) AS [ALLOWANCES_IN_KIND], ISNULL(EMP_CP21.[OTHER_PAYMENTS_DESC],'') AS [OTHER_PAYMENTS_DESC], ISNULL(EMP_CP21.[OTHER_PAYMENTS],0) + ISNULL(SUM(TP2C.AMOUNT), 0) AS [OTHER_PAYMENTS],
ISNULL(EMP_CP21.[WITHHELD_SALARY],0) AS [WITHHELD_SALARY], Convert(varchar, EMP_CP21.[LEAVE_DATE], 103) AS [LEAVE_DATE], Convert(varchar, EMP_CP21.[RETURN_DATE], 103) AS [RETURN_DATE],
EMP_CP21.[ISCORRESSADD] AS [ISCORRESSADD], EMP_CP21.[PHONESELECT] AS [PHONESELECT],
(SELECT UPPER(Address1) FROM dbo.Addresses WHERE AddressType = '2' AND EMP_NO = EMPLOYEE.EMP_NO) AS SPOUSE_ADDRESS1,
(SELECT UPPER(Address2) FROM dbo.Addresses WHERE AddressType = '2' AND EMP_NO = EMPLOYEE.EMP_NO) AS SPOUSE_ADDRESS2,
(SELECT UPPER(Address3) FROM dbo.Addresses WHERE AddressType = '2' AND EMP_NO = EMPLOYEE.EMP_NO) AS SPOUSE_ADDRESS3,
(SELECT Postal FROM dbo.Addresses WHERE AddressType = '2' AND EMP_NO = EMPLOYEE.EMP_NO) AS SPOUSE_POSTAL,
SUBSTRING(CONVERT(VARCHAR, EMP_CP21.[LEAVE_DATE], 103), 1, 1) LEAVE_DATE_1, SUBSTRING(CONVERT(VARCHAR, EMP_CP21.[LEAVE_DATE], 103), 2, 1) LEAVE_DATE_2,
SUBSTRING(CONVERT(VARCHAR, EMP_CP21.[LEAVE_DATE], 103), 4, 1) LEAVE_DATE_3, SUBSTRING(CONVERT(VARCHAR, EMP_CP21.[LEAVE_DATE], 103), 5, 1) LEAVE_DATE_4,
SUBSTRING(CONVERT(VARCHAR, EMP_CP21.[LEAVE_DATE], 103), 9, 1) LEAVE_DATE_5, SUBSTRING(CONVERT(VARCHAR, EMP_CP21.[LEAVE_DATE], 103), 10, 1) LEAVE_DATE_6,
CASE
    WHEN @IsHideWage = 'Y' THEN 'H'
    WHEN @IsHideWage = 'N' THEN ''
    WHEN @IsHideWage = 'Q' THEN CASE WHEN EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + newParam["WQuery"].ToString() + @") THEN 'H' ELSE '' END
END AS HideWage
FROM EMPLOYEE LEFT JOIN EMP_CP21 ON EMPLOYEE.EMP_NO = EMP_CP21.EMP_NO
" + (newParam.ContainsKey("YEAR") ? "AND EMP_CP21.[YEAR] = @YEAR" : "") + @"
INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO
INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period
LEFT JOIN @tempTable [TP2A] ON TP2A.EMP_NO = EMPLOYEE.EMP_NO
LEFT JOIN @tempTable2 [TP2B] ON TP2B.EMP_NO = EMPLOYEE.EMP_NO
LEFT JOIN @tempTable3 [TP2C] ON TP2C.EMP_NO = EMPLOYEE.EMP_NO
LEFT JOIN @tempTable4 [TP2D] ON TP2D.EMP_NO = EMPLOYEE.EMP_NO
WHERE 1=1 AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"')
" + param["Query"].ToString() + @"
AND ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE)))
AND dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @TerminationDateStart AND @TerminationDateEnd
AND TERMINATION_DATE IS NOT NULL AND TERMINATION_DATE <> '1900-01-01'
GROUP BY
EMPLOYEE.EMP_NO, EMP_CP21.[YEAR], EMP_CP21.[DEPARTURE_REASON], EMP_CP21.[RETURN_DATE], EMP_CP21.[SALARY], EMP_CP21.[LEAVE_PAY],EMP_CP21.[COMMISSION],EMP_CP21.[GRATUITY],
EMP_CP21.[COMPENSATION], EMP_CP21.[ALLOWANCE], EMP_CP21.[ALLOWANCE_DESC],EMP_CP21.[PENSION],EMP_CP21.[BENEFIT_IN_KIND] ,EMP_CP21.[ACCOMMODATION],
EMP_CP21.[ALLOWANCES_IN_KIND],EMP_CP21.[OTHER_PAYMENTS_DESC],EMP_CP21.[OTHER_PAYMENTS],EMP_CP21.[WITHHELD_SALARY], EMP_CP21.[LEAVE_DATE],
EMP_CP21.[RETURN_DATE], EMP_CP21.[ISCORRESSADD], EMP_CP21.[PHONESELECT]";

            DataTable dt = new DataTable();

            // newParam rather than param is passed, so the parameter lookup sees the same
            // case-insensitive copy that decided whether the @YEAR condition was added.
            dbconn.FillTable(sql, false, ref dt, newParam);

            return dt;
        }

        /// <summary>
        /// Returns EMP_CP21 rows plus HideWage, filtered by EMP_NO and YEAR only when those keys
        /// are present. With neither key, every row in the table is returned.
        /// </summary>
        public DataTable Get_EMPCP21(DbConnect dbconn, Dictionary<string, Object> param)
        {
            var newParam = new Dictionary<string, object>(param, StringComparer.OrdinalIgnoreCase);

            // Each optional condition is appended after WHERE 1=1, which lets each filter start
            // with AND whether or not the other one is present.
            string sql = @"SELECT *, 
 CASE
    WHEN @IsHideWage = 'Y' THEN 'H'
    WHEN @IsHideWage = 'N' THEN ''
    WHEN @IsHideWage = 'Q' THEN
        CASE
            WHEN EMP_NO IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + newParam["WQuery"].ToString() + @") THEN 'H' ELSE ''
        END
 END AS HideWage

 FROM EMP_CP21 WHERE 1=1 

 " + (newParam.ContainsKey("EMP_NO") ? "AND [EMP_NO] = @EMP_NO" : "") + @"

 " + (newParam.ContainsKey("YEAR") ? " AND [YEAR] = @YEAR" : "");

            DataTable dt = new DataTable();

            dbconn.FillTable(sql, false, ref dt, newParam);

            return dt;
        }

        /// <summary>
        /// Returns EMP_CP21C detail rows, filtered the same way as Get_EMPCP21. RowNo numbers each
        /// employee's rows 1, 2, 3 in ascending ID order, restarting for each employee.
        /// </summary>
        public DataTable Get_EMPCP21C(DbConnect dbconn, Dictionary<string, Object> param)
        {
            var newParam = new Dictionary<string, object>(param, StringComparer.OrdinalIgnoreCase);
            // The totals are converted to DECIMAL(18,2) so they come back with two decimal places.
            // INCOME_TYPE is returned in upper case.
            string sql = @"SELECT ROW_NUMBER()  OVER(PARTITION BY [EMP_NO] ORDER BY [ID] ASC) AS [RowNo], [ID],[EMP_NO],[YEAR],UPPER([INCOME_TYPE]) AS INCOME_TYPE,[INCOME_YEAR],CONVERT(DECIMAL(18,2),[INCOME_TOTAL]) [INCOME_TOTAL],CONVERT(DECIMAL(18,2),[CONTRIBUTION])[CONTRIBUTION], 
CASE
     WHEN @IsHideWage = 'Y' THEN 'H'
    WHEN @IsHideWage = 'N' THEN ''
    WHEN @IsHideWage = 'Q' THEN
        CASE
             WHEN EMP_NO IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + newParam["WQuery"].ToString() + @") THEN 'H' ELSE ''
        END
 END AS HideWage

 FROM EMP_CP21C WHERE 1=1 

 " + (newParam.ContainsKey("EMP_NO") ? "AND [EMP_NO] = @EMP_NO" : "") + @"

 " + (newParam.ContainsKey("YEAR") ? " AND [YEAR] = @YEAR" : "");

            DataTable dt = new DataTable();

            dbconn.FillTable(sql, false, ref dt, newParam);

            return dt;
        }

        /// <summary>
        /// Adds one EMP_CP21 row. The dictionary is expected to supply every @ name in the VALUES
        /// list, including creation and modification stamps and ISCORRESSADD and PHONESELECT.
        /// </summary>
        public void Insert_EMPCP21(DbConnect dbconn, Dictionary<string, Object> param)
        {
            // SET NOCOUNT ON suppresses the row-count message for the statement; NOCOUNT is
            // switched back off at the end of the batch.
            string sql = @"SET NOCOUNT ON;

INSERT INTO
    [dbo].[EMP_CP21]
    (
        [EMP_NO], [YEAR], [LEAVE_DATE], [DEPARTURE_REASON], [RETURN_DATE], [SALARY], [LEAVE_PAY], [COMMISSION], [GRATUITY], [COMPENSATION], [ALLOWANCE], [ALLOWANCE_DESC], [PENSION], [BENEFIT_IN_KIND], [ACCOMMODATION], [ALLOWANCES_IN_KIND], [OTHER_PAYMENTS_DESC], [OTHER_PAYMENTS], [WITHHELD_SALARY], [CREATED_DATE], [CREATED_USER], [MODIFIED_DATE],[MODIFIED_USER], [ISCORRESSADD], [PHONESELECT]
    )
VALUES
    (
        @EMP_NO, @YEAR,@LEAVE_DATE, @DEPARTURE_REASON, @RETURN_DATE, @SALARY, @LEAVE_PAY, @COMMISSION, @GRATUITY, @COMPENSATION, @ALLOWANCE, @ALLOWANCE_DESC, @PENSION, @BENEFIT_IN_KIND, @ACCOMMODATION, @ALLOWANCES_IN_KIND, @OTHER_PAYMENTS_DESC, @OTHER_PAYMENTS, @WITHHELD_SALARY, @CREATED_DATE, @CREATED_USER, @MODIFIED_DATE, @MODIFIED_USER, @ISCORRESSADD, @PHONESELECT
    );

SET NOCOUNT OFF;";

            // No row count or identity is returned, so callers cannot tell from this call whether
            // a row was written.
            dbconn.ExecuteNonQuery(sql, false, param);
        }

        /// <summary>
        /// Adds one EMP_CP21C detail row for an employee and year. ID is not listed among the
        /// columns, so it is left for the database to fill; Update_EMPCP21C and
        /// Delete_EMPCP21C_ById later target that ID.
        /// </summary>
        public void Insert_EMPCP21C( DbConnect dbconn, Dictionary<string, Object> param )
        {
            string sql = @"SET NOCOUNT ON;

INSERT INTO
    [dbo].[EMP_CP21C]
    (
        [EMP_NO], [YEAR], [INCOME_TYPE], [INCOME_YEAR], [INCOME_TOTAL], [CONTRIBUTION], [CREATED_DATE], [CREATED_USER], [MODIFIED_DATE], [MODIFIED_USER]
    )
VALUES
    (
        @EMP_NO, @YEAR, @INCOME_TYPE, @INCOME_YEAR, @INCOME_TOTAL, @CONTRIBUTION, @CREATED_DATE, @CREATED_USER, @MODIFIED_DATE, @MODIFIED_USER
    );

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql, false, param);
        }

        /// <summary>
        /// Overwrites the editable EMP_CP21 fields of the row matching both EMP_NO and YEAR.
        /// CREATED_DATE and CREATED_USER are not touched, and EMP_NO and YEAR cannot change here.
        /// If no row matches, nothing happens and no error is raised.
        /// </summary>
        public void Update_EMPCP21(DbConnect dbconn, Dictionary<string, Object> param)
        {
            string sql = @"SET NOCOUNT ON;

UPDATE
    [dbo].[EMP_CP21]
SET
    [DEPARTURE_REASON] = @DEPARTURE_REASON, [RETURN_DATE] = @RETURN_DATE, [SALARY] = @SALARY, [ACCOMMODATION] = @ACCOMMODATION, [ALLOWANCES_IN_KIND] = @ALLOWANCES_IN_KIND, [LEAVE_PAY] = @LEAVE_PAY, [COMMISSION] = @COMMISSION, [GRATUITY] = @GRATUITY, [COMPENSATION] = @COMPENSATION, [ALLOWANCE] = @ALLOWANCE, [ALLOWANCE_DESC] = @ALLOWANCE_DESC, [PENSION] = @PENSION, [BENEFIT_IN_KIND] = @BENEFIT_IN_KIND, [OTHER_PAYMENTS_DESC] = @OTHER_PAYMENTS_DESC, [OTHER_PAYMENTS] = @OTHER_PAYMENTS, [WITHHELD_SALARY] = @WITHHELD_SALARY, [MODIFIED_DATE] = @MODIFIED_DATE, [MODIFIED_USER] = @MODIFIED_USER , [ISCORRESSADD] = @ISCORRESSADD,[LEAVE_DATE] = @LEAVE_DATE, [PHONESELECT] = @PHONESELECT
WHERE
    [EMP_NO] = @EMP_NO AND [YEAR] = @YEAR;

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql, false, param);
        }

        public void Update_EMPCP21C(DbConnect dbconn, Dictionary<string, Object> param)
        {
            string sql = @"SET NOCOUNT ON;

UPDATE
    [dbo].[EMP_CP21C]
SET
    [INCOME_TYPE] = @INCOME_TYPE, [INCOME_YEAR] = @INCOME_YEAR, [INCOME_TOTAL] = @INCOME_TOTAL, [CONTRIBUTION] = @CONTRIBUTION, [MODIFIED_DATE] = @MODIFIED_DATE, [MODIFIED_USER] = @MODIFIED_USER 
WHERE
    [ID] = @ID;

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql, false, param);
        }

        /// <summary>
        /// Removes the EMP_CP21 row for one employee and year. Its EMP_CP21C detail rows are not
        /// removed by this statement; Delete_EMPCP21C clears them by the same key.
        /// </summary>
        public void Delete_EMPCP21( DbConnect dbconn, Dictionary<string, Object> param )
        {
            string sql = @"SET NOCOUNT ON;

DELETE
    [dbo].[EMP_CP21]
WHERE
    [EMP_NO] = @EMP_NO AND [YEAR] = @YEAR;

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql, false, param);
        }

        /// <summary>
        /// Clears every EMP_CP21C detail row for the employee and year in one statement, so rows
        /// can be inserted again afterwards without old entries remaining.
        /// </summary>
        public void Delete_EMPCP21C(DbConnect dbconn, Dictionary<string, Object> param)
        {
            string sql = @"SET NOCOUNT ON;

DELETE
    [dbo].[EMP_CP21C]
WHERE
    [EMP_NO] = @EMP_NO AND [YEAR] = @YEAR;

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql, false, param);
        }

        /// <summary>
        /// Removes a single detail row by ID and leaves the employee's other rows in place. The
        /// RowNo values computed by Get_EMPCP21C close the gap on the next read.
        /// </summary>
        public void Delete_EMPCP21C_ById(DbConnect dbconn, Dictionary<string, Object> param)
        {
            string sql = @"SET NOCOUNT ON;

DELETE
    [dbo].[EMP_CP21C]
WHERE
    [ID] = @ID;

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql, false, param);
        }
    }
}
