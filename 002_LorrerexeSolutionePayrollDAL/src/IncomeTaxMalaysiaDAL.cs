/*
 * Reads income-tax calculation rows from SQL Server and returns them as DataTables. Each of the
 * four public methods builds one T-SQL batch that joins EMPLOYEE, EMPSERV, EMP_PAYITEM_MY and
 * TAXCAL_F. Each batch keeps only TAXCAL_F rows with STATUS 'A', within an employee-number range
 * and a company list, and adds a HideWage flag. The methods differ in which periods they read and
 * which derived columns they compute. Caller-built fragments from param (WQuery, CompanyIn, Query,
 * SortBy) are pasted into the SQL text. The text and the same dictionary then go to
 * DbConnect.FillTable, which fills a new DataTable, and the class holds no state, so calls can
 * come in any order.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Keeps no fields, so one instance can serve any number of calls. The join, the
    /// last-payment-date filter, the employee range, the company list and the HideWage CASE are
    /// repeated verbatim in every query. A change to any of them has to be made in each method to
    /// keep their rows consistent.
    /// </summary>
    public class IncomeTaxMalaysiaDAL
    {
        public DataTable GetIncomeTaxSummary(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            // WQuery and Query are pasted after an existing condition, so each must be empty or
            // begin with AND. CompanyIn sits inside one pair of quotes, so a list is passed as
            // C01','C02 to yield IN ('C01','C02'). SortBy becomes the whole ORDER BY list and must
            // not be empty. A row passes the date test if LAST_PAYMENT_DATE lies between
            // @StartDate and @EndDate, is null, equals the literal date in the filter, or has a
            // year after @Year. HideWage is 'H' for 'Y', '' for 'N', 'H' under 'Q' only for
            // employees that WQuery matches, and NULL for any other value.
            string strSQL = @"SET NOCOUNT ON;

SELECT
    dbo.EMPLOYEE.EMP_NO, dbo.EMPLOYEE.EMP_NAME,
    dbo.TAXCAL_F.TAX_CATEGORY, dbo.TAXCAL_F.PERIOD, dbo.TAXCAL_F.TAX_TYPE, dbo.TAXCAL_F.TAX_WAGE, dbo.TAXCAL_F.F_D, dbo.TAXCAL_F.F_DU, dbo.TAXCAL_F.F_S, dbo.TAXCAL_F.F_SU,
    dbo.TAXCAL_F.F_C, dbo.TAXCAL_F.F_P, dbo.TAXCAL_F.F_M, dbo.TAXCAL_F.F_R, dbo.TAXCAL_F.F_B, dbo.TAXCAL_F.F_Z, dbo.TAXCAL_F.F_X, dbo.TAXCAL_F.F_N,
    dbo.TAXCAL_F.GROSS_TAX_AMT, dbo.TAXCAL_F.CUR_ZAKAT_AMT, dbo.TAXCAL_F.NETT_TAX_AMT,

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
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period
    INNER JOIN dbo.EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO 
    INNER JOIN dbo.TAXCAL_F ON dbo.EMPLOYEE.EMP_NO = dbo.TAXCAL_F.EMPCODE
WHERE
    ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE))) AND
    dbo.EMPLOYEE.EMP_NO BETWEEN @EmpFrom AND @EmpTo AND
    dbo.TAXCAL_F.PERIOD = @Period AND 
    dbo.TAXCAL_F.[STATUS] = 'A' 

   AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @"
ORDER BY
    " + param["SortBy"].ToString() + @";

SET NOCOUNT OFF;";

            DataTable dt = new DataTable(tableName);
            // FillTable gets the finished text and the same dictionary. The batch refers to
            // @IsHideWage, @Period, @StartDate, @EndDate, @Year, @EmpFrom and @EmpTo without
            // declaring them, so they have to be supplied when it executes. The returned table is
            // whatever FillTable placed in dt.
            dbconn.FillTable(strSQL, false, ref dt, param);
            return dt;
        }

        public DataTable GetIncomeTaxCalculation(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            // RowNo numbers the rows that share one value of the SortBy expression 1, 2, ... in
            // PERIOD order. P worked through: F_Y 5,000, F_K 500, F_Y2 5,000, F_K2 500, F_N 2 and
            // all else 0 gives 4,500 + (4,500 × 2) = 13,500. Current with F_P 50,000, F_M 35,000,
            // F_R / 100 at 0.08, F_B 600, F_X 1,000, F_Z 0 and F_N 5 is (1,200 + 600 − 1,000) / 6
            // ≈ 133.33. The F_N = 0 branch divides by 0 + 1, which equals F_N + 1, so both
            // branches give the same figure.
            string strSQL = @"SET NOCOUNT ON;

SELECT
    ROW_NUMBER() OVER (PARTITION BY QUOTENAME(" + param["SortBy"]?.ToString() + @") ORDER BY QUOTENAME(" + param["SortBy"]?.ToString() + @"), TAXCAL_F.PERIOD) AS [RowNo],
    dbo.TAXCAL_F.[STATUS], dbo.TAXCAL_F.[DESCRIPTION], RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO, RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    dbo.TAXCAL_F.PERIOD, dbo.TAXCAL_F.CYCLE, dbo.TAXCAL_F.TAX_TYPE, dbo.TAXCAL_F.TAX_WAGE, dbo.TAXCAL_F.EPF_RELIEF, dbo.TAXCAL_F.TP1_RELIEF, dbo.TAXCAL_F.CUR_RELIEF,
    RTRIM(dbo.TAXCAL_F.TAX_CATEGORY) AS TAX_CATEGORY, dbo.TAXCAL_F.F_Y, dbo.TAXCAL_F.F_K, dbo.TAXCAL_F.F_Y1, dbo.TAXCAL_F.F_K1, dbo.TAXCAL_F.F_Y2, dbo.TAXCAL_F.F_K2, dbo.TAXCAL_F.F_YT, dbo.TAXCAL_F.F_KT,
    dbo.TAXCAL_F.F_N, dbo.TAXCAL_F.F_D, dbo.TAXCAL_F.F_S, dbo.TAXCAL_F.F_DU, dbo.TAXCAL_F.F_SU, dbo.TAXCAL_F.F_C, dbo.TAXCAL_F.F_ELP, dbo.TAXCAL_F.F_LP1, dbo.TAXCAL_F.F_P,
    dbo.TAXCAL_F.F_M, dbo.TAXCAL_F.F_R, dbo.TAXCAL_F.F_B, dbo.TAXCAL_F.F_Z, dbo.TAXCAL_F.F_X, dbo.TAXCAL_F.GROSS_TAX_AMT, dbo.TAXCAL_F.CUR_ZAKAT_AMT, dbo.TAXCAL_F.NETT_TAX_AMT,
    dbo.TAXCAL_F.F_Y - dbo.TAXCAL_F.F_K AS TotalE, dbo.TAXCAL_F.F_N + 1 AS NPlus1,
    ((dbo.TAXCAL_F.F_Y - dbo.TAXCAL_F.F_K) + (dbo.TAXCAL_F.F_Y1 - dbo.TAXCAL_F.F_K1) + ((dbo.TAXCAL_F.F_Y2 - dbo.TAXCAL_F.F_K2) * dbo.TAXCAL_F.F_N) + (dbo.TAXCAL_F.F_YT - dbo.TAXCAL_F.F_KT)) -
    (dbo.TAXCAL_F.F_D + dbo.TAXCAL_F.F_S + dbo.TAXCAL_F.F_DU + dbo.TAXCAL_F.F_SU + dbo.TAXCAL_F.F_C + dbo.TAXCAL_F.F_ELP + dbo.TAXCAL_F.F_LP1) AS P,
    '[ ( ' + FORMAT(F_Y, '#,0.00') + ' - ' + FORMAT(F_K, '#,0.00') + ' ) + ( ' + FORMAT(F_Y1, '#,0.00') + ' - ' + FORMAT(F_K1, '#,0.00') + ' ) ' + ' + [ ( ' + FORMAT(F_Y2, '#,0.00') + ' - ' + FORMAT(F_K2, '#,0.00') + ' ) x ' + FORMAT(F_N, '#0') + ' ] +' AS PText1,
    '( ' + FORMAT(dbo.TAXCAL_F.F_YT, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_KT, '#,0.00') + ' ) ] - [ ' + FORMAT(dbo.TAXCAL_F.F_D, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_S, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_DU, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_SU, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_C, '#,0.00') + ' + ( ' + FORMAT(dbo.TAXCAL_F.F_ELP, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_LP1, '#,0.00') + ' ) ]'  AS PText2,

    -- To avoid ""Divided by zero error""
    CASE
        WHEN dbo.TAXCAL_F.F_N = 0 THEN
            ((dbo.TAXCAL_F.F_P - dbo.TAXCAL_F.F_M) * (dbo.TAXCAL_F.F_R / 100) + (dbo.TAXCAL_F.F_B) - (dbo.TAXCAL_F.F_Z + dbo.TAXCAL_F.F_X)) / (0 + 1)
        ELSE
            ((dbo.TAXCAL_F.F_P - dbo.TAXCAL_F.F_M) * (dbo.TAXCAL_F.F_R / 100) + (dbo.TAXCAL_F.F_B) - (dbo.TAXCAL_F.F_Z + dbo.TAXCAL_F.F_X)) / (dbo.TAXCAL_F.F_N + 1)
    END AS [Current],

    -- This is original
    --((dbo.TAXCAL_F.F_P - dbo.TAXCAL_F.F_M) * dbo.TAXCAL_F.F_R + (dbo.TAXCAL_F.F_B)) - (((dbo.TAXCAL_F.F_Z + dbo.TAXCAL_F.F_X) / dbo.TAXCAL_F.F_N) + 1) AS [Current],

    '[ ( ' + FORMAT(dbo.TAXCAL_F.F_P, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_M, '#,0.00') + ' ) x ' + FORMAT(dbo.TAXCAL_F.F_R / 100, '#,0.00') + ' + ' + '( ' + FORMAT(dbo.TAXCAL_F.F_B, '#,0.00') + ' ) - ( ' + FORMAT(dbo.TAXCAL_F.F_Z, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_X, '#,0.00') + ' ) ] / ( ' + FORMAT(dbo.TAXCAL_F.F_N, '#0') + ' + ' + '1 )' AS CurrentText,
    ((F_P - F_M) * (F_R / 100) + (F_B) - (F_Z + F_X)) / (F_N + 1) AS CurrentValue,
    dbo.TAXCAL_F.GROSS_TAX_AMT - dbo.TAXCAL_F.CUR_ZAKAT_AMT AS NetMTD, dbo.TAXCAL_F.NETT_TAX_AMT, dbo.TAXCAL_F.TAX_YEAR_AMT,
    'Current Month MTD - ( ' + FORMAT(0, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.CUR_ZAKAT_AMT, '#,0.00') + ' )' AS NetMTDText,

    CASE
        WHEN dbo.TAXCAL_F.TAX_TYPE = 'N' THEN dbo.TAXCAL_F.NETT_TAX_AMT
        WHEN dbo.TAXCAL_F.TAX_TYPE = 'X' THEN dbo.TAXCAL_F.TAX_YEAR_AMT
    END AS MTD,

    CASE
        WHEN dbo.TAXCAL_F.TAX_TYPE = 'X' THEN FORMAT(dbo.TAXCAL_F.F_X, '#,0.00') + ' + [(' + FORMAT(dbo.TAXCAL_F.GROSS_TAX_AMT, '#,0.00') + ' x (' + FORMAT(dbo.TAXCAL_F.F_N, '#,0.00') + ' + 1)]'
        ELSE ''
    END AS MTDText,

    CASE
        WHEN dbo.TAXCAL_F.TAX_TYPE = 'X' THEN '( ' + FORMAT(dbo.TAXCAL_F.F_X, '#,0.00') + ' ) + [ ' + FORMAT(dbo.TAXCAL_F.GROSS_TAX_AMT, '#,0.00') + ' x ( ' + FORMAT(dbo.TAXCAL_F.F_N, '#0') + ' + 1 ) ]'
        ELSE ''
    END AS MTDBText,

    CASE
        WHEN dbo.TAXCAL_F.TAX_TYPE = 'X' THEN
            dbo.TAXCAL_F.F_X + (dbo.TAXCAL_F.GROSS_TAX_AMT * (dbo.TAXCAL_F.F_N + 1))
        ELSE
            0
    END AS MTDBValue,

    '[(' + FORMAT(dbo.TAXCAL_F.F_Y, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_K, '#,0.00') + ') + (' + FORMAT(dbo.TAXCAL_F.F_Y1, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_K1, '#,0.00') + ') + [(' + FORMAT(dbo.TAXCAL_F.F_Y2, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_K2, '#,0.00') + ') x ' + FORMAT(dbo.TAXCAL_F.F_N, '#0') + '] +' AS CSText1,
    '(' + FORMAT(dbo.TAXCAL_F.F_YT, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_KT, '#,0.00') + ')] - (' + FORMAT(dbo.TAXCAL_F.F_D, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_S, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_DU, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_SU, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_C, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_ELP, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_LP1, '#,0.00') + ')]' AS CSText2,
    '(' + FORMAT(dbo.TAXCAL_F.F_P, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_M, '#,0.00') + ') x ' + FORMAT((dbo.TAXCAL_F.F_R/100), '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_B, '#,0.00') AS CSText3,
    '' AS MTD4CText, 0.00 AS MTD4CValue, '' AS MTD5Text, 0.00 AS MTD5Value, 0.00 AS MTDCurrent, 0.00 AS MTDAdditional,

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
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period
    INNER JOIN dbo.EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO 
    INNER JOIN dbo.TAXCAL_F ON dbo.EMPLOYEE.EMP_NO = dbo.TAXCAL_F.EMPCODE
WHERE
    ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE))) AND
    dbo.EMPLOYEE.EMP_NO BETWEEN @EmpFrom AND @EmpTo AND
    dbo.TAXCAL_F.PERIOD IN (SELECT * FROM dbo.GetCycle(@Period)) AND
    dbo.TAXCAL_F.[STATUS] = 'A' 

    AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @"
ORDER BY
    " + param["SortBy"].ToString() + @";

SET NOCOUNT OFF;";

            // MTD in the loaded rows is NETT_TAX_AMT for TAX_TYPE 'N', TAX_YEAR_AMT for 'X' and
            // NULL for any other type. MTDBValue is F_X + GROSS_TAX_AMT × (F_N + 1) for 'X' and 0
            // otherwise. With F_X 1,000, GROSS_TAX_AMT 133.33 and F_N 5 it is 1,000 + 799.98 =
            // 1,799.98.
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(strSQL, false, ref dt, param);
            return dt;
        }

        public DataTable GetIncomeTaxDetailCalculation(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            // K2 reads the first four characters of @PERIOD as a year: above 2018 it starts from
            // 4,000, otherwise from 6,000. It then subtracts F_K + F_K1 + F_KT and divides by F_N,
            // or by 1 when F_N is 0. A 2020 period with F_K 1,000, F_K1 200, F_KT 0 and F_N 4
            // gives (4,000 − 1,200) / 4 = 700, and a null F_N matches no branch and gives NULL.
            // PCBValueBefore keeps four decimals. PCBValueAfter uses ROUND with a non-zero third
            // argument, which truncates, so 133.339 becomes 133.33 rather than 133.34.
            string strSQL = @"SET NOCOUNT ON;

SELECT
(CASE WHEN SUBSTRING(@PERIOD,1,4)>2018 
THEN   '[ [ 4,000.00 - ( ' + FORMAT(dbo.TAXCAL_F.F_K, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_K1, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_KT, '#,0.00') + ' ) ] / ' + FORMAT(dbo.TAXCAL_F.F_N, '#0') 

ELSE
   '[ [ 6,000.00 - ( ' + FORMAT(dbo.TAXCAL_F.F_K, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_K1, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_KT, '#,0.00') + ' ) ] / ' + FORMAT(dbo.TAXCAL_F.F_N, '#0')

END ) AS K2Text ,

    -- To avoid ""Divided by zero error""
    CASE
        WHEN (dbo.TAXCAL_F.F_N = 0 AND SUBSTRING(@PERIOD,1,4)>2018 )  THEN
            (4000 - (dbo.TAXCAL_F.F_K + dbo.TAXCAL_F.F_K1 + dbo.TAXCAL_F.F_KT)) / 1
        WHEN (dbo.TAXCAL_F.F_N = 0 AND SUBSTRING(@PERIOD,1,4)<2019 )  THEN

            (6000 - (dbo.TAXCAL_F.F_K + dbo.TAXCAL_F.F_K1 + dbo.TAXCAL_F.F_KT)) / 1
        WHEN (dbo.TAXCAL_F.F_N <> 0 AND SUBSTRING(@PERIOD,1,4)>2018 )  THEN

            (4000 - (dbo.TAXCAL_F.F_K + dbo.TAXCAL_F.F_K1 + dbo.TAXCAL_F.F_KT)) / dbo.TAXCAL_F.F_N
        -- This is original
        WHEN (dbo.TAXCAL_F.F_N <> 0 AND SUBSTRING(@PERIOD,1,4)<2019 )  THEN

            (6000 - (dbo.TAXCAL_F.F_K + dbo.TAXCAL_F.F_K1 + dbo.TAXCAL_F.F_KT)) / dbo.TAXCAL_F.F_N
    END AS K2Value,

    --(6000 - (dbo.TAXCAL_F.F_K + dbo.TAXCAL_F.F_K1 + dbo.TAXCAL_F.F_KT)) / dbo.TAXCAL_F.F_N AS K2Value,
    FORMAT(dbo.TAXCAL_F.F_K, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_K1, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_K2, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_KT, '#,0.00') AS K2WhereText,
    dbo.TAXCAL_F.F_K + dbo.TAXCAL_F.F_K1 + dbo.TAXCAL_F.F_K2 + dbo.TAXCAL_F.F_KT AS K2WhereValue,
    '[ ( ' + FORMAT(dbo.TAXCAL_F.F_Y, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_K, '#,0.00')  + ') + (' + FORMAT(dbo.TAXCAL_F.F_Y1, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_K1, '#,0.00') + ') + [ ( ' + FORMAT(dbo.TAXCAL_F.F_Y2, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_K2, '#,0.00')  + ') x ' + FORMAT(dbo.TAXCAL_F.F_N, '#0') + ' ] + ( ' +  FORMAT(dbo.TAXCAL_F.F_YT, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_KT, '#,0.00') + ' ) ] - ' AS PText1,
    '[ ' + FORMAT(dbo.TAXCAL_F.F_D, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_S, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_DU, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_SU, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_C, '#,0.00') + ' + ( ' + FORMAT(dbo.TAXCAL_F.F_ELP, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_LP1, '#,0.00') + ' ) ]' AS PText2,
    ((dbo.TAXCAL_F.F_Y - dbo.TAXCAL_F.F_K) + (dbo.TAXCAL_F.F_Y1 - dbo.TAXCAL_F.F_K1) + ((dbo.TAXCAL_F.F_Y2 - dbo.TAXCAL_F.F_K2) * dbo.TAXCAL_F.F_N) + (dbo.TAXCAL_F.F_YT - dbo.TAXCAL_F.F_KT)) - (dbo.TAXCAL_F.F_D + dbo.TAXCAL_F.F_S + dbo.TAXCAL_F.F_DU + dbo.TAXCAL_F.F_SU + dbo.TAXCAL_F.F_C + (dbo.TAXCAL_F.F_ELP + dbo.TAXCAL_F.F_LP1)) AS PValue,
    '[ ( ' + FORMAT(dbo.TAXCAL_F.F_P, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_M, '#,0.00') + ' ) x ' + FORMAT(dbo.TAXCAL_F.F_R, '#0') + '% + ( ' + FORMAT(dbo.TAXCAL_F.F_B, '#,0.00') + ' ) ] - ( ' + FORMAT(dbo.TAXCAL_F.F_Z, '#,0.00') + ' + ' + FORMAT(dbo.TAXCAL_F.F_X, '#,0.00') + ' )' AS PCBUpperText,
    F_N + 1 AS PCBLowerText,
    NEGATIVE_KT, NEGATIVE_YT,
    (((dbo.TAXCAL_F.F_P - dbo.TAXCAL_F.F_M) * (dbo.TAXCAL_F.F_R / 100) + (dbo.TAXCAL_F.F_B)) - (dbo.TAXCAL_F.F_Z + dbo.TAXCAL_F.F_X)) / (dbo.TAXCAL_F.F_N + 1) AS PCBValue,
    CAST((((dbo.TAXCAL_F.F_P - dbo.TAXCAL_F.F_M) * (dbo.TAXCAL_F.F_R / 100) + (dbo.TAXCAL_F.F_B)) - (dbo.TAXCAL_F.F_Z + dbo.TAXCAL_F.F_X)) / (dbo.TAXCAL_F.F_N + 1) AS DECIMAL(18, 4)) AS PCBValueBefore,
    CAST(ROUND((((dbo.TAXCAL_F.F_P - dbo.TAXCAL_F.F_M) * (dbo.TAXCAL_F.F_R / 100) + (dbo.TAXCAL_F.F_B)) - (dbo.TAXCAL_F.F_Z + dbo.TAXCAL_F.F_X)) / (dbo.TAXCAL_F.F_N + 1) ,2,1) AS DECIMAL(18, 2)) AS PCBValueAfter,
    FORMAT(dbo.TAXCAL_F.GROSS_TAX_AMT, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.CUR_ZAKAT_AMT, '#,0.00') AS NetMTDText,

    CASE
        WHEN EXISTS(SELECT 1 FROM dbo.TAXCAL_F WHERE PERIOD=@Period AND EMPCODE=dbo.EMPLOYEE.EMP_NO AND TAX_TYPE='X' AND STATUS = 'A') THEN
            (SELECT dbo.TAXCAL_F.GROSS_TAX_AMT - dbo.TAXCAL_F.CUR_ZAKAT_AMT FROM dbo.TAXCAL_F WHERE PERIOD=@Period AND EMPCODE=dbo.EMPLOYEE.EMP_NO AND TAX_TYPE='X' AND STATUS = 'A') --AS NetMTDValue,
        ELSE
            dbo.TAXCAL_F.GROSS_TAX_AMT - dbo.TAXCAL_F.CUR_ZAKAT_AMT
    END AS NetMTDValue,

    '( ' + FORMAT(dbo.TAXCAL_F.F_X, '#,0.00') + ' ) + [ ' + FORMAT(dbo.TAXCAL_F.GROSS_TAX_AMT, '#,0.00') + ' x ( ' + FORMAT(dbo.TAXCAL_F.F_N, '#0') + ' + 1 ) ]' AS PCBDText,
    CAST(dbo.TAXCAL_F.F_X + (dbo.TAXCAL_F.GROSS_TAX_AMT * (dbo.TAXCAL_F.F_N + 1)) AS DECIMAL(18, 2)) AS PCBDValue,
    '( ' + FORMAT(dbo.TAXCAL_F.F_P, '#,0.00') + ' - ' + FORMAT(dbo.TAXCAL_F.F_M, '#,0.00') + ' ) x ' + FORMAT(dbo.TAXCAL_F.F_R, '#0.') + '% + ( ' + FORMAT(dbo.TAXCAL_F.F_B, '#,0.00') + ' )' AS Step3PCBText,
    CAST(((F_P - F_M) * F_R) / 100 + (F_B) AS DECIMAL(18, 2)) AS Step3PCBValue,

    0.00 AS Gross_Yearly_PCB_Difference,

    FORMAT(dbo.TAXCAL_F.TAX_YEAR_AMT, '#,0.00') + ' - ( ' +
    CASE
        WHEN EXISTS(SELECT 1 FROM dbo.TAXCAL_F WHERE dbo.TAXCAL_F.PERIOD=@Period AND EMPCODE=dbo.EMPLOYEE.EMP_NO AND dbo.TAXCAL_F.TAX_TYPE='X' AND STATUS = 'A') THEN
            (SELECT FORMAT(TAX_YEAR_AMT, '#,0.00') FROM dbo.TAXCAL_F WHERE PERIOD=@Period AND EMPCODE=dbo.EMPLOYEE.EMP_NO AND dbo.TAXCAL_F.TAX_TYPE='X' AND STATUS = 'A')
        ELSE
            '0.00'
    END
    + ' + ' + FORMAT(dbo.TAXCAL_F.F_Z, '#,0.00') + ' )' AS Step4Text,
    dbo.TAXCAL_F.TAX_YEAR_AMT - (
    CASE
        WHEN EXISTS(SELECT 1 FROM dbo.TAXCAL_F WHERE dbo.TAXCAL_F.PERIOD=@Period AND EMPCODE=dbo.EMPLOYEE.EMP_NO AND dbo.TAXCAL_F.TAX_TYPE='X' AND STATUS = 'A') THEN
            (SELECT ISNULL(TAX_YEAR_AMT, 0) FROM dbo.TAXCAL_F WHERE PERIOD=@Period AND EMPCODE=dbo.EMPLOYEE.EMP_NO AND dbo.TAXCAL_F.TAX_TYPE='X' AND STATUS = 'A')
        ELSE
            0
    END
    + dbo.TAXCAL_F.F_Z)
    AS Step4Value,

    CASE
        WHEN EXISTS(SELECT 1 FROM dbo.TAXCAL_F WHERE PERIOD=@Period AND EMPCODE=dbo.EMPLOYEE.EMP_NO AND TAX_TYPE='X' AND STATUS = 'A') THEN
            (SELECT ISNULL(TAX_YEAR_AMT, 0) FROM dbo.TAXCAL_F WHERE PERIOD=@Period AND EMPCODE=dbo.EMPLOYEE.EMP_NO AND TAX_TYPE='X' AND STATUS = 'A')
        ELSE
            0
    END AS Gross_Yearly_PCB_BonusTempNormal,







    dbo.TAXCAL_F.[STATUS], dbo.TAXCAL_F.[DESCRIPTION], RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO, RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME,
    dbo.TAXCAL_F.PERIOD, dbo.TAXCAL_F.CYCLE, dbo.TAXCAL_F.TAX_TYPE, dbo.TAXCAL_F.TAX_WAGE, dbo.TAXCAL_F.EPF_RELIEF, dbo.TAXCAL_F.TP1_RELIEF, dbo.TAXCAL_F.CUR_RELIEF,
    RTRIM(dbo.TAXCAL_F.TAX_CATEGORY) AS TAX_CATEGORY, dbo.TAXCAL_F.F_Y, dbo.TAXCAL_F.F_K, dbo.TAXCAL_F.F_Y1, dbo.TAXCAL_F.F_K1, dbo.TAXCAL_F.F_Y2, dbo.TAXCAL_F.F_K2, dbo.TAXCAL_F.F_YT, dbo.TAXCAL_F.F_KT,
    dbo.TAXCAL_F.F_N, dbo.TAXCAL_F.F_D, dbo.TAXCAL_F.F_S, dbo.TAXCAL_F.F_DU, dbo.TAXCAL_F.F_SU, dbo.TAXCAL_F.F_C, dbo.TAXCAL_F.F_ELP, dbo.TAXCAL_F.F_LP1, dbo.TAXCAL_F.F_P,
    dbo.TAXCAL_F.F_M, dbo.TAXCAL_F.F_R, dbo.TAXCAL_F.F_B, ISNULL(CAST(dbo.TAXCAL_F.F_Z AS DECIMAL(18, 2)), 0) AS F_Z, dbo.TAXCAL_F.F_X, dbo.TAXCAL_F.GROSS_TAX_AMT, dbo.TAXCAL_F.CUR_ZAKAT_AMT, dbo.TAXCAL_F.NETT_TAX_AMT,
    ((F_P - F_M) * (F_R / 100) + (F_B) - (F_Z + F_X)) / (F_N + 1) AS CurrentValue,
    dbo.TAXCAL_F.NETT_TAX_AMT, ISNULL(dbo.TAXCAL_F.TAX_YEAR_AMT, 0) AS TAX_YEAR_AMT,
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
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period
    INNER JOIN dbo.EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO 
    INNER JOIN dbo.TAXCAL_F ON dbo.EMPLOYEE.EMP_NO = dbo.TAXCAL_F.EMPCODE
WHERE
    ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE))) AND
    dbo.EMPLOYEE.EMP_NO BETWEEN @EmpFrom AND @EmpTo AND
    dbo.TAXCAL_F.PERIOD IN (SELECT * FROM dbo.GetCycle(@Period)) AND
    dbo.TAXCAL_F.[STATUS] = 'A' 

    AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @"
ORDER BY
    " + param["SortBy"].ToString() + @", TAX_TYPE DESC;

SET NOCOUNT OFF;";

            // In the loaded rows, the ISNULL on F_Z changes only the returned F_Z column.
            // Select-list aliases are not visible to sibling expressions, so CurrentValue and the
            // PCB formulas read the raw column and turn NULL when F_Z is null. Within one SortBy
            // value, rows come out with TAX_TYPE descending, so an 'X' row precedes an 'N' row.
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(strSQL, false, ref dt, param);
            return dt;
        }
        public DataTable GetIncomeTaxHistory(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            // RowNo restarts at 1 for each employee and counts in SortBy, then PERIOD, CYCLE and
            // descending TAX_TYPE order. SortBy must therefore be valid inside the window ORDER BY
            // as well as the final one. The outer ORDER BY uses SortBy alone, so rows with equal
            // SortBy values have no fixed order among themselves.
            string strSQL = @"SET NOCOUNT ON;

SELECT
    ROW_NUMBER() OVER (PARTITION BY EMPLOYEE.EMP_NO ORDER BY " + param["SortBy"].ToString() + @", TAXCAL_F.PERIOD, CYCLE, TAX_TYPE DESC) AS [RowNo], RTRIM(dbo.EMPLOYEE.EMP_NO) AS EMP_NO, RTRIM(dbo.EMPLOYEE.EMP_NAME) AS EMP_NAME, dbo.EMPLOYEE.HIRED_DATE, dbo.EMPLOYEE.TERMINATION_DATE, dbo.EMPLOYEE.SEX, dbo.EMPLOYEE.MARITAL_STATUS,
    RTRIM(dbo.TAXCAL_F.TAX_CATEGORY) AS TAX_CATEGORY, dbo.TAXCAL_F.PERIOD, dbo.TAXCAL_F.TAX_TYPE, dbo.TAXCAL_F.TAX_WAGE, dbo.TAXCAL_F.EPF_RELIEF, dbo.TAXCAL_F.TP1_RELIEF, dbo.TAXCAL_F.CUR_RELIEF, dbo.TAXCAL_F.F_K, dbo.TAXCAL_F.F_K1, dbo.TAXCAL_F.F_K2, dbo.TAXCAL_F.F_KT, dbo.TAXCAL_F.F_N, dbo.TAXCAL_F.F_Y, dbo.TAXCAL_F.F_Y1, dbo.TAXCAL_F.F_Y2, dbo.TAXCAL_F.F_YT, dbo.TAXCAL_F.F_D, dbo.TAXCAL_F.F_DU, dbo.TAXCAL_F.F_S, dbo.TAXCAL_F.F_SU, dbo.TAXCAL_F.F_C, dbo.TAXCAL_F.F_ELP, dbo.TAXCAL_F.F_LP1, dbo.TAXCAL_F.F_P, dbo.TAXCAL_F.F_M, dbo.TAXCAL_F.F_R, dbo.TAXCAL_F.F_B, dbo.TAXCAL_F.F_Z, dbo.TAXCAL_F.F_X,
    dbo.TAXCAL_F.F_C, dbo.TAXCAL_F.F_P, dbo.TAXCAL_F.F_M, dbo.TAXCAL_F.F_R, dbo.TAXCAL_F.F_B, dbo.TAXCAL_F.F_Z, dbo.TAXCAL_F.F_X, dbo.TAXCAL_F.F_N,
    dbo.TAXCAL_F.GROSS_TAX_AMT, dbo.TAXCAL_F.CUR_ZAKAT_AMT, dbo.TAXCAL_F.NETT_TAX_AMT, dbo.TAXCAL_F.TAX_YEAR_AMT,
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
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period
    INNER JOIN dbo.EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO 
    INNER JOIN dbo.TAXCAL_F ON dbo.EMPLOYEE.EMP_NO = dbo.TAXCAL_F.EMPCODE
WHERE
    ((dbo.EMPLOYEE.LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate) OR (dbo.EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR dbo.EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01') OR (@Year <YEAR(dbo.EMPLOYEE.LAST_PAYMENT_DATE))) AND
    dbo.EMPLOYEE.EMP_NO BETWEEN @EmpFrom AND @EmpTo AND
    dbo.TAXCAL_F.PERIOD BETWEEN @FromPeriod AND @ToPeriod AND
    dbo.TAXCAL_F.[STATUS] = 'A' 

    AND dbo.EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @"
ORDER BY
    " + param["SortBy"].ToString() + @";

SET NOCOUNT OFF;";

            DataTable dt = new DataTable(tableName);
            // Besides the values the shared filter reads, this batch refers to @FromPeriod and
            // @ToPeriod, so both have to be available when FillTable runs it.
            dbconn.FillTable(strSQL, false, ref dt, param);
            return dt;
        }
    }
}
