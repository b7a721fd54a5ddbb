/*
 * Reads, reports on, inserts, updates and deletes rows of the EMP_CP22 table through a DbConnect.
 * Each method builds one SQL string and passes it, with the caller's parameter dictionary, to
 * FillTable for reads or ExecuteNonQuery for writes. The two read methods first copy the
 * dictionary into a case-insensitive one, so optional-filter checks such as "PERIOD" match any key
 * casing. Update and delete both locate a row by the pair EMP_NO and PERIOD, the same pair the
 * insert writes.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class LhdnDAL
    {
        /// <summary>
        /// Builds the report rows for one period by joining EMPLOYEE to its EMP_CP22 row, its type
        /// '7' address, its pay items and its service record. The keys WQuery, CompanyIn and Query
        /// are read with the indexer, so a missing key throws KeyNotFoundException before any SQL
        /// runs. CompanyIn and Query are read from the original dictionary, so their key casing
        /// must match exactly, unlike WQuery.
        /// </summary>
        public DataTable Get_EMPCP22_Report(DbConnect dbconn, Dictionary<string, object> param)
        {
            StringComparer ignoreCase = StringComparer.OrdinalIgnoreCase;
            // The copy constructor throws ArgumentException if two keys differ only by case, such
            // as "Period" and "PERIOD".
            var paramIgnore = new Dictionary<string, object>(param, ignoreCase);
            // Employees whose NATIONAL_CODE is MY, MAL, MSIA or MALA get empty passport columns,
            // and all others get the uppercased value or '' when NULL. HideWage is 'H' for every
            // row when @IsHideWage is 'Y' and '' when it is 'N'. When it is 'Q', HideWage is 'H'
            // only for employees matched by the WQuery fragment, and any other value gives NULL.
            // CompanyIn is placed inside quotes, so passing A','B yields IN ('A','B'). Without a
            // PERIOD key, the EMP_CP22 join is not limited by period, yet the EMPSERV join still
            // uses @Period. The inner joins drop employees with no pay-item row or no service row
            // for that period. An employee is kept if the last payment date is in the start/end
            // range, is NULL or the 1900-01-01 value, or falls in a year after @Year. Query is
            // appended after the period condition, so it must begin with AND. ORDER BY 2 sorts on
            // PERIOD.
            string sql = "SELECT EMPLOYEE.[EMP_NO], ISNULL(EMP_CP22.[PERIOD],'') AS [PERIOD],"
                        + "\nCASE"
                        + "\n    WHEN EMPLOYEE.NATIONAL_CODE = 'MY' THEN ''"
                        + "\n    WHEN EMPLOYEE.NATIONAL_CODE = 'MAL' THEN ''"
                        + "\n    WHEN EMPLOYEE.NATIONAL_CODE = 'MSIA' THEN '' "
                        + "\n    WHEN EMPLOYEE.NATIONAL_CODE = 'MALA' THEN '' "
                        + "\n    ELSE ISNULL(UPPER(EMP_CP22.[B4_PASSPORT_NO]),'')"
                        + "\nEND AS B4_PASSPORT_NO,"
                        + "\n\nCASE"
                        + "\n    WHEN EMPLOYEE.NATIONAL_CODE = 'MY' THEN ''"
                        + "\n    WHEN EMPLOYEE.NATIONAL_CODE = 'MAL' THEN ''"
                        + "\n    WHEN EMPLOYEE.NATIONAL_CODE = 'MSIA' THEN '' "
                        + "\n    WHEN EMPLOYEE.NATIONAL_CODE = 'MALA' THEN '' "
                        + "\n    ELSE ISNULL(UPPER(EMP_CP22.[B5_PASSPORT_NO]),'')"
                        + "\nEND AS B5_PASSPORT_NO,"
                        + "\n"
                        + "\nEMP_CP22.[B13_ISCORRESSADDR] AS [B13_ISCORRESSADDR], ISNULL(UPPER(Addresses.Address1),'') AS [B13_CORRESSADDR1],ISNULL(UPPER(Addresses.Address2),'') AS [B13_CORRESSADDR2],"
                        + "\nISNULL(UPPER(Addresses.Address3), '') AS [B13_CORRESSADDR3], ISNULL(Addresses.POSTAL,'') AS [B13_POSTCODE],ISNULL(Addresses.City,'') AS [B13_CITY],ISNULL(Addresses.STATE,'') AS [B13_STATE], ISNULL(UPPER(EMP_CP22.[B16_EXPECTED_DURATION]),'') AS [B16_EXPECTED_DURATION],"
                        + "\nISNULL(EMP_CP22.[D1_SALARY],0) AS [D1_SALARY], ISNULL(EMP_CP22.[D2_LEAVEPAY],0) AS [D2_LEAVEPAY], ISNULL(EMP_CP22.[D3_COMMISSION],0) AS [D3_COMMISSION], ISNULL(EMP_CP22.[D4_ALLOWANCE],0) AS [D4_ALLOWANCE],"
                        + "\nISNULL(UPPER(EMP_CP22.[D4_ALLOWANCE_TYPE]),'') AS [D4_ALLOWANCE_TYPE], ISNULL(EMP_CP22.[D5_BENEFIT_IN_KIND],0) AS [D5_BENEFIT_IN_KIND], ISNULL(EMP_CP22.[D6_ACCOMMODATION],0) AS [D6_ACCOMMODATION],"
                        + "\nISNULL(EMP_CP22.[D7_ALLOWANCE_IN_KIND],0) AS [D7_ALLOWANCE_IN_KIND], ISNULL(EMP_CP22.[D8_OTHER_PAYMENTS],0) AS [D8_OTHER_PAYMENTS], ISNULL(UPPER(EMP_CP22.[D8_OTHER_PAYMENTS_DESC]),'') AS [D8_OTHER_PAYMENTS_DESC],"
                        + "\nISNULL(UPPER(EMP_CP22.[E1_EMPLOYER_NAME1]),'') AS [E1_EMPLOYER_NAME1], ISNULL(UPPER(EMP_CP22.[E1_EMPLOYER_NAME2]),'') AS [E1_EMPLOYER_NAME2], ISNULL(UPPER(EMP_CP22.[E1_EMPLOYER_NAME3]),'') AS [E1_EMPLOYER_NAME3],"
                        + "\n ISNULL(UPPER(EMP_CP22.[E2_EMPLOYER_ADDR1]),'') AS [E2_EMPLOYER_ADDR1], ISNULL(UPPER(EMP_CP22.[E2_EMPLOYER_ADDR2]),'') AS [E2_EMPLOYER_ADDR2], ISNULL(UPPER(EMP_CP22.[E2_EMPLOYER_ADDR3]),'') AS [E2_EMPLOYER_ADDR3],"
                        + "\nCASE"
                        + "\n    WHEN @IsHideWage = 'Y' THEN 'H'"
                        + "\n    WHEN @IsHideWage = 'N' THEN ''"
                        + "\n    WHEN @IsHideWage = 'Q' THEN"
                        + "\n        CASE"
                        + "\n            WHEN EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + paramIgnore["WQuery"].ToString() + ") THEN 'H' ELSE ''"
                        + "\n        END"
                        + "\n END AS HideWage"
                        + "\n"
                        + "\n FROM EMPLOYEE LEFT JOIN EMP_CP22 ON EMPLOYEE.EMP_NO = EMP_CP22.EMP_NO " + (paramIgnore.ContainsKey("PERIOD") ? "AND EMP_CP22.[PERIOD] = @Period" : "")
                        + "\n LEFT JOIN dbo.Addresses ON Addresses.EMP_NO = EMPLOYEE.EMP_NO AND Addresses.AddressType = '7'"
                        + "\n     INNER JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO"
                        + "\n    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period"
                        + "\r\nWHERE 1=1 "
                        + "\n"
                        + "\n     AND dbo.EMPLOYEE.COMPANYCODE IN ('" + param["CompanyIn"].ToString() + "') AND "
                        + "\n    ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE))) AND"
                        + "\n    dbo.EMPLOYEE.HIRED_DATE BETWEEN @HiredDateStart AND @HiredDateEnd AND"
                        + "\n    HIRED_DATE IS NOT NULL AND HIRED_DATE <> '1900-01-01' AND"
                        + "\n    dbo.EMPSERV.PERIOD = @Period"
                        + "\n    " + param["Query"].ToString() + ""
                        + "\nORDER BY"
                        + "\n    2;"
                        + "\n"
                        + "\nSET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            // Passes the case-insensitive copy, so the SQL parameters are taken from that
            // dictionary.
            dbconn.FillTable(sql, false, ref dt, paramIgnore);

            return dt;
        }

        public DataTable Get_EMPCP22(DbConnect dbconn, Dictionary<string, object> param)
        {
            StringComparer ignoreCase = StringComparer.OrdinalIgnoreCase;
            // Lets ContainsKey below treat "emp_no" and "EMP_NO" alike.
            var paramIgnore = new Dictionary<string, object>(param, ignoreCase);
            // The EMP_NO and PERIOD filters are added only when their keys exist. With neither key
            // every row is returned, and with both at most the rows for one employee and period
            // are returned. HideWage follows the same 'Y'/'N'/'Q' rules as the report query.
            string sql = "SELECT *, "
		        + "\n CASE"
                + "\n    WHEN @IsHideWage = 'Y' THEN 'H'"
                + "\n    WHEN @IsHideWage = 'N' THEN ''"
                + "\n    WHEN @IsHideWage = 'Q' THEN"
                + "\n        CASE"
                + "\n            WHEN EMP_NO IN (SELECT EMP_NO FROM dbo.EMPLOYEE WHERE 1=1 " + paramIgnore["WQuery"].ToString() + ") THEN 'H' ELSE ''"
                + "\n        END"
                + "\n END AS HideWage"
                + "\n"
                + "\n FROM EMP_CP22 WHERE 1=1 "
                + "\n"
                + "\n " + (paramIgnore.ContainsKey("EMP_NO") ? "AND [EMP_NO] = @EMP_NO" : "") + "" 
                + "\n"
                + "\n " + (paramIgnore.ContainsKey("PERIOD") ? " AND [PERIOD] = @PERIOD" : "") + "" ;

            DataTable dt = new DataTable();
            dbconn.FillTable(sql, false, ref dt, paramIgnore);

            return dt;
        }

        /// <summary>
        /// Adds one EMP_CP22 row, and every @ name in the VALUES list must be supplied. The STATE,
        /// CITY, POSTAL and COUNTRY columns take their values from the CSTATE, CCITY, CPOSTAL and
        /// CCOUNTRY keys, not from keys named after the columns.
        /// </summary>
        public void Insert_EMPCP22(DbConnect dbconn, Dictionary<string, object> param)
        {
            // Both the created and modified audit columns are written here, while the update
            // rewrites only the modified pair.
            string sql = "SET NOCOUNT ON;"
                   + "\n"
                   + "\nINSERT INTO"
                   + "\n    [dbo].[EMP_CP22]"
                   + "\n    ("
                   + "\n        [EMP_NO], [PERIOD], [B4_PASSPORT_NO], [B5_PASSPORT_NO], [B13_ISCORRESSADDR], [B16_EXPECTED_DURATION], [D1_SALARY], [D2_LEAVEPAY], [D3_COMMISSION], [D4_ALLOWANCE], [D4_ALLOWANCE_TYPE], [D5_BENEFIT_IN_KIND],[D6_ACCOMMODATION], [D7_ALLOWANCE_IN_KIND], [D8_OTHER_PAYMENTS], [D8_OTHER_PAYMENTS_DESC], [E1_EMPLOYER_NAME1], [E1_EMPLOYER_NAME2], [E1_EMPLOYER_NAME3], [E2_EMPLOYER_ADDR1], [E2_EMPLOYER_ADDR2], [E2_EMPLOYER_ADDR3], [CREATED_DATE], [CREATED_USER], [MODIFIED_DATE], [MODIFIED_USER], [STATE], [CITY], [POSTAL], [COUNTRY], [D4_ALLOWANCE_TYPE_ID]"
                   + "\n    )"
                   + "\nVALUES"
                   + "\n    ("
                   + "\n        @EMP_NO, @PERIOD, @B4_PASSPORT_NO, @B5_PASSPORT_NO, @B13_ISCORRESSADDR, @B16_EXPECTED_DURATION, @D1_SALARY, @D2_LEAVEPAY, @D3_COMMISSION, @D4_ALLOWANCE, @D4_ALLOWANCE_TYPE, @D5_BENEFIT_IN_KIND, @D6_ACCOMMODATION, @D7_ALLOWANCE_IN_KIND, @D8_OTHER_PAYMENTS, @D8_OTHER_PAYMENTS_DESC, @E1_EMPLOYER_NAME1, @E1_EMPLOYER_NAME2, @E1_EMPLOYER_NAME3 , @E2_EMPLOYER_ADDR1, @E2_EMPLOYER_ADDR2, @E2_EMPLOYER_ADDR3, @CREATED_DATE, @CREATED_USER, @MODIFIED_DATE, @MODIFIED_USER, @CSTATE, @CCITY, @CPOSTAL, @CCOUNTRY, @D4_ALLOWANCE_TYPE_ID"
                   + "\n    );"
                   + "\n"
                   + "\nSET NOCOUNT OFF;";

            // The caller's dictionary goes through unchanged, without the case-insensitive copy
            // the read methods make.
            dbconn.ExecuteNonQuery(sql, false, param);
        }

        /// <summary>
        /// Rewrites the form fields, modified audit columns, address parts and allowance type id of
        /// the row matching EMP_NO and PERIOD. EMP_NO, PERIOD, CREATED_DATE and CREATED_USER are
        /// left as they are. Address values again come from the C-prefixed keys.
        /// </summary>
        public void Update_EMPCP22(DbConnect dbconn, Dictionary<string, object> param)
        {
            // If no row matches the key pair, the statement changes nothing and adds no row, so a
            // missing record must be created with the insert.
            string sql = "SET NOCOUNT ON;"
                   + "\n"
                   + "\nUPDATE"
                   + "\n    [dbo].[EMP_CP22]"
                   + "\nSET"
                   + "\n    [B4_PASSPORT_NO] = @B4_PASSPORT_NO, [B5_PASSPORT_NO] = @B5_PASSPORT_NO, [B13_ISCORRESSADDR] = @B13_ISCORRESSADDR, [B16_EXPECTED_DURATION] = @B16_EXPECTED_DURATION, "
                   + "\n    [D1_SALARY] = @D1_SALARY, [D2_LEAVEPAY] = @D2_LEAVEPAY, [D3_COMMISSION] = @D3_COMMISSION, [D4_ALLOWANCE] = @D4_ALLOWANCE, [D4_ALLOWANCE_TYPE] = @D4_ALLOWANCE_TYPE, [D5_BENEFIT_IN_KIND] = @D5_BENEFIT_IN_KIND, [D6_ACCOMMODATION] = @D6_ACCOMMODATION, [D7_ALLOWANCE_IN_KIND] = @D7_ALLOWANCE_IN_KIND, [D8_OTHER_PAYMENTS] = @D8_OTHER_PAYMENTS, [D8_OTHER_PAYMENTS_DESC] = @D8_OTHER_PAYMENTS_DESC, "
                   + "\n    [E1_EMPLOYER_NAME1] = @E1_EMPLOYER_NAME1, [E1_EMPLOYER_NAME2] = @E1_EMPLOYER_NAME2, [E1_EMPLOYER_NAME3] = @E1_EMPLOYER_NAME3, [E2_EMPLOYER_ADDR1] = @E2_EMPLOYER_ADDR1, [E2_EMPLOYER_ADDR2] = @E2_EMPLOYER_ADDR2, [E2_EMPLOYER_ADDR3] = @E2_EMPLOYER_ADDR3, "
                   + "\n    [MODIFIED_DATE] = @MODIFIED_DATE, [MODIFIED_USER] = @MODIFIED_USER, [CITY] = @CCITY, [POSTAL] = @CPOSTAL, [COUNTRY] = @CCOUNTRY, [STATE] = @CSTATE, [D4_ALLOWANCE_TYPE_ID] = @D4_ALLOWANCE_TYPE_ID"
                   + "\nWHERE"
                   + "\n    [EMP_NO] = @EMP_NO AND [PERIOD] = @PERIOD;"
                   + "\n"
                   + "\nSET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql, false, param);
        }

        /// <summary>
        /// Removes the EMP_CP22 rows matching both EMP_NO and PERIOD, and only those two keys are
        /// used from the dictionary.
        /// </summary>
        public void Delete_EMPCP22(DbConnect dbconn, Dictionary<string, object> param)
        {
            string sql = "SET NOCOUNT ON;"
                   + "\n"
                   + "\nDELETE"
                   + "\n    [dbo].[EMP_CP22]"
                   + "\nWHERE"
                   + "\n    [EMP_NO] = @EMP_NO AND [PERIOD] = @PERIOD;"
                   + "\n"
                   + "\nSET NOCOUNT OFF;";

            // As with the update, no matching row means nothing is deleted.
            dbconn.ExecuteNonQuery(sql, false, param);
        }
    }
}
