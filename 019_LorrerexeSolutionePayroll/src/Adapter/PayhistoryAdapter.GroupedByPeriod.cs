/*
 * Builds SQL Server queries that total payroll history figures per month over a period range and
 * loads each result into a class-level DataTable through MultiCurrencyHelper.OpenTable. The
 * Printby code picks the grouping: company for "Y", department for "D", cost centre for "C", and
 * employee for "E", "DD" and "CD". Every query labels each row with a month name such as AMOUNT3
 * and returns the grouping value as GB, so each value can be matched to a group and a month
 * column. Annual leave comes from LEAV_TRX, while gross wage and overtime come from P_HTRX through
 * the shared SQLForCount clause. The average gross wage step and FillEmployeeCount both read
 * dtEmployeeCount, so that table must be filled first; any query failure is recorded in ErrMsg.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using System.Web.UI.WebControls;
using Newtonsoft.Json.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        #region Period
        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL or DataTable.Select
        /// literal, e.g. O'Neil becomes O''Neil; a null input returns null.
        /// </summary>
        private static string QuoteSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Loads approved annual leave ("ANNU") per month and group into dtAnnualLeaveCount, using
        /// the period range and Printby code from itmPayhis.
        /// </summary>
        private void AnnualLeaveCountByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis)
        {
            string SQL = string.Empty;

            // Both period texts are expected as YYYYMM; shorter than six characters after
            // trimming, the Substring calls below throw ArgumentOutOfRangeException.
            string PeriodFrom = itmPayhis.PeriodFrom.ToString().Trim();
            string PeriodTo = itmPayhis.PeriodTo.ToString().Trim();

            // The year and month are split out from the period text, e.g. "202403" gives year
            // "2024" and month "03".
            string PeriodFromYear = QuoteSqlText(PeriodFrom.Substring(0, 4));
            string PeriodFromMonth = QuoteSqlText(PeriodFrom.Substring(4, 2));

            string PeriodToYear = QuoteSqlText(PeriodTo.Substring(0, 4));
            string PeriodToMonth = QuoteSqlText(PeriodTo.Substring(4,2));

            PeriodFrom = QuoteSqlText(PeriodFrom);
            PeriodTo = QuoteSqlText(PeriodTo);

            // First statement of the batch: fills the table variable @RESULTS with one row per
            // employee, date and AM/PM entry in range, carrying DAY as LeaveTaken and a month
            // label built from the date, e.g. a March date gives AMOUNT3. YEAR and MONTH are
            // padded to 'YYYYMM' so the text BETWEEN compares in calendar order, e.g. '202402'
            // falls between '202401' and '202403'.
            SQL = "DECLARE @RESULTS TABLE\r\n (EMPCODE varchar(30), AMOUNT VARCHAR(100), LeaveTaken FLOAT,[DATE] DATE, PERIOD varchar(100),[AM_PM] char(2))\r\n INSERT INTO @RESULTS\r\n SELECT EMPCODE, 'AMOUNT' + CONVERT(VARCHAR(2), MONTH([DATE])) AS[AMOUNT],DAY,[DATE],\r\n FORMAT([YEAR], '0000') + FORMAT([MONTH], '00') AS PERIOD,[AM_PM]\r\n FROM LEAV_TRX,EMPLOYEE WHERE LEAV_TRX.EMPCODE=EMPLOYEE.EMP_NO \r\n AND (FORMAT([YEAR], '0000') + FORMAT([MONTH], '00') BETWEEN '" + PeriodFrom + @"' AND '" + PeriodTo + @"') AND LEAV_TRX.LEAVE_CODE='ANNU'
               AND LEAV_TRX.APPROVED='Y' 
               group by DAY,EMPCODE,[YEAR],[MONTH],[DATE],[AM_PM] ORDER BY PERIOD, AMOUNT, EMPCODE, [DATE]";



            // Appends a second SELECT that produces the result set. The inner query joins each
            // leave row to P_HTRX for its grouping column and attaches, through the correlated
            // subquery, that employee's total leave for the period. The outer query sums these per
            // period, month label and group.
            switch (itmPayhis.Printby)
            {
                case "Y":
                    // Company grouping; because of the LEFT JOIN, leave with no matching P_HTRX
                    // row is kept with a null COMPANY and so forms its own null GB group.
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COMPANY AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COMPANY, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COMPANY, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN '" + PeriodFrom + "' AND '" + PeriodTo + @"'
 GROUP BY PERIOD,COMPANY,X.AMOUNT";
                    break;
                case "D":
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,DEPARTMENT AS GB FROM(
 SELECT DISTINCT(R.PERIOD), DEPARTMENT, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + PeriodFrom + "' AND '" + PeriodTo + "'" +
" GROUP BY PERIOD,AMOUNT,DEPARTMENT";
                    break;
                case "C":
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COSTCENTER AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COSTCENTER, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COSTCENTER, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + PeriodFrom + "' AND '" + PeriodTo + "'" +
" GROUP BY PERIOD,AMOUNT,COSTCENTER";
                    break;
                case "E":
                    // "E", "DD" and "CD" all return EMPCODE as GB, so these three codes give the
                    // same employee-level result.
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + PeriodFrom + "' AND '" + PeriodTo + "'" +
" GROUP BY PERIOD, AMOUNT, EMPCODE";
                    break;
                case "DD":
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + PeriodFrom + "' AND '" + PeriodTo + "'" +
" GROUP BY PERIOD, AMOUNT, EMPCODE";
                    break;
                case "CD":
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + PeriodFrom + "' AND '" + PeriodTo + "'" +
" GROUP BY PERIOD, AMOUNT, EMPCODE";
                    break;
                // With an unknown Printby no SELECT is appended, so the batch only fills @RESULTS
                // and yields no summary rows.
                default:
                    break;
            }

            // On failure the connection's message is copied to ErrMsg, and the method ends without
            // throwing.
            if (!MultiCurrencyHelper.OpenTable(DbConn, SQL, ref dtAnnualLeaveCount))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }
        /// <summary>
        /// Builds and runs the same leave batch as AnnualLeaveCountByPeriod, including the same
        /// Printby cases, and writes into the same dtAnnualLeaveCount field. Either method replaces
        /// the other's result.
        /// </summary>
        private void AnnualLeaveCountByPeriodKhin(DbConnect DbConn, PayhisProfileItem itmPayhis)
        {
            string SQL = string.Empty;

            string PeriodFrom = itmPayhis.PeriodFrom.ToString().Trim();
            string PeriodTo = itmPayhis.PeriodTo.ToString().Trim();

            string PeriodFromYear = QuoteSqlText(PeriodFrom.Substring(0, 4));
            string PeriodFromMonth = QuoteSqlText(PeriodFrom.Substring(4, 2));

            string PeriodToYear = QuoteSqlText(PeriodTo.Substring(0, 4));
            string PeriodToMonth = QuoteSqlText(PeriodTo.Substring(4,2));

            PeriodFrom = QuoteSqlText(PeriodFrom);
            PeriodTo = QuoteSqlText(PeriodTo);

            SQL = "DECLARE @RESULTS TABLE\r\n (EMPCODE varchar(30), AMOUNT VARCHAR(100), LeaveTaken FLOAT,[DATE] DATE, PERIOD varchar(100),[AM_PM] char(2))\r\n INSERT INTO @RESULTS\r\n SELECT EMPCODE, 'AMOUNT' + CONVERT(VARCHAR(2), MONTH([DATE])) AS[AMOUNT],DAY,[DATE],\r\n FORMAT([YEAR], '0000') + FORMAT([MONTH], '00') AS PERIOD,[AM_PM]\r\n FROM LEAV_TRX,EMPLOYEE WHERE LEAV_TRX.EMPCODE=EMPLOYEE.EMP_NO \r\n AND (FORMAT([YEAR], '0000') + FORMAT([MONTH], '00') BETWEEN '" + PeriodFrom + @"' AND '" + PeriodTo + @"') AND LEAV_TRX.LEAVE_CODE='ANNU'
               AND LEAV_TRX.APPROVED='Y' 
               group by DAY,EMPCODE,[YEAR],[MONTH],[DATE],[AM_PM] ORDER BY PERIOD, AMOUNT, EMPCODE, [DATE]";



            switch (itmPayhis.Printby)
            {
                case "Y":
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COMPANY AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COMPANY, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COMPANY, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN '" + PeriodFrom + "' AND '" + PeriodTo + @"'
 GROUP BY PERIOD,COMPANY,X.AMOUNT";
                    break;
                case "D":
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,DEPARTMENT AS GB FROM(
 SELECT DISTINCT(R.PERIOD), DEPARTMENT, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + PeriodFrom + "' AND '" + PeriodTo + "'" +
" GROUP BY PERIOD,AMOUNT,DEPARTMENT";
                    break;
                case "C":
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COSTCENTER AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COSTCENTER, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COSTCENTER, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + PeriodFrom + "' AND '" + PeriodTo + "'" +
" GROUP BY PERIOD,AMOUNT,COSTCENTER";
                    break;
                case "E":
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + PeriodFrom + "' AND '" + PeriodTo + "'" +
" GROUP BY PERIOD, AMOUNT, EMPCODE";
                    break;
                case "DD":
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + PeriodFrom + "' AND '" + PeriodTo + "'" +
" GROUP BY PERIOD, AMOUNT, EMPCODE";
                    break;
                case "CD":
                    SQL = SQL + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + PeriodFrom + "' AND '" + PeriodTo + "'" +
" GROUP BY PERIOD, AMOUNT, EMPCODE";
                    break;
                default:
                    break;
            }

            if (!MultiCurrencyHelper.OpenTable(DbConn, SQL, ref dtAnnualLeaveCount))
            {
                ErrMsg = DbConn.ErrMsg;
            }

        }
        /// <summary>
        /// Loads gross wage totals per month and group into dtAverageGrossWage, then divides each
        /// total by that group's headcount from dtEmployeeCount, so the stored value is an average.
        /// </summary>
        private void AverageGrossWageByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis)
        {
            string SQL = string.Empty;

            switch (itmPayhis.Printby)
            {
                case "Y":
                    // SQLForCount comes right after the column list, so it must supply the FROM
                    // and WHERE clauses that the trailing AND extends. Query.Decrypt supplies the
                    // AMT_EE expression, which depends on EPayrollSession.IsEncrypt. The month
                    // label comes from characters 5–6 of PERIOD, converted through NUMERIC to drop
                    // the leading zero, e.g. '202403' gives AMOUNT3. ISNULL turns a group whose
                    // amounts are all null into 0.
                    SQL = "SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COMPANY GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY, " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE  "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.COMPANY ORDER BY GB, AMOUNT";
                    break;
                case "D":
                    SQL = "SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.DEPARTMENT GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT,  " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.DEPARTMENT ORDER BY GB, AMOUNT";
                    break;
                case "C":
                    SQL = "SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COSTCENTER GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.COSTCENTER ORDER BY GB, AMOUNT";
                    break;
                case "E":
                    SQL = "SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD, " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.EMPCODE ORDER BY GB, AMOUNT";
                    break;
                case "DD":
                    SQL = "SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD, " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.EMPCODE ORDER BY GB, AMOUNT";
                    break;
                case "CD":
                    SQL = "SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD, " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.EMPCODE ORDER BY GB, AMOUNT";
                    break;
                default:
                    break;
            }

            // The division below runs only when the query succeeded, so a failed load leaves
            // ErrMsg set and no averages.
            if (!MultiCurrencyHelper.OpenTable(DbConn, SQL, ref dtAverageGrossWage))
            {
                ErrMsg = DbConn.ErrMsg;
            }
            else
            {
                DataRow[] dr = null;
                // Each headcount row is matched by GB and month label. For example, a total of
                // 9000 for group D1 in AMOUNT3 with an EMPCOUNT of 3 becomes 3000.
                foreach (DataRow item in this.dtEmployeeCount.Rows)
                {
                    // Only GB is quote-doubled; the month label is an AMOUNT name built by the
                    // queries, so it is used as it stands.
                    dr = dtAverageGrossWage.Select("GB='" + QuoteSqlText(item["GB"].ToString()) + "' AND AMOUNT='" + item["AMOUNT"].ToString() + "'");
                    // Only the first matching row is updated, and the result is written back as a
                    // double into the table's own column.
                    dr[0]["AverageGrossWage"] = Convert.ToDouble(dr[0]["AverageGrossWage"].ToString()) / Convert.ToDouble(item["EMPCOUNT"].ToString());
                }
            }
        }
        /// <summary>
        /// Loads overtime totals ("OTAMT") per month and group into dtTotalOT; unlike gross wage,
        /// no headcount division follows.
        /// </summary>
        private void TotalOTByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis)
        {
            string SQL = string.Empty;

            switch (itmPayhis.Printby)
            {
                case "Y":
                    // Same layout as the gross wage query, without the DECIMAL(18,2) rounding, so
                    // TOTALOT keeps whatever precision the decrypted expression returns.
                    SQL = "SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COMPANY GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY, " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE  "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.COMPANY ORDER BY GB, AMOUNT";
                    break;
                case "D":
                    SQL = "SELECT ISNULL(SUM( A.AMT_EE) ,0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.DEPARTMENT GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT,  " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.DEPARTMENT ORDER BY GB, AMOUNT";
                    break;
                case "C":
                    SQL = "SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COSTCENTER GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.COSTCENTER ORDER BY GB, AMOUNT";
                    break;
                case "E":
                    SQL = "SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD, " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE ORDER BY GB, AMOUNT";
                    break;
                case "DD":
                    SQL = "SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD, " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE ORDER BY GB, AMOUNT";
                    break;
                case "CD":
                    SQL = "SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB FROM "
                            + "(select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD, " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE ORDER BY GB, AMOUNT";
                    break;
                default:
                    break;
            }

            if (!MultiCurrencyHelper.OpenTable(DbConn, SQL, ref dtTotalOT))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }

        #endregion

        #region Others
        /// <summary>
        /// Adds "Employee Count" rows to the report table dt2, one per group that already has rows
        /// there. The month columns are filled from dtEmployeeCount, and TAMOUNT holds the sum of
        /// those counts.
        /// </summary>
        private void FillEmployeeCount(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            // Condition is a class field; it is reset here and set to the dt2 column that
            // corresponds to the Printby grouping.
            Condition = string.Empty;

            // Employee grouping matches on EMP_NO in dt2, while the other groupings use the same
            // column name that the queries return as GB.
            if (itmPayhis.Printby.Trim() == "Y") Condition = "COMPANY"; 
            else if (itmPayhis.Printby.Trim() == "D") Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C") Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") Condition = "EMP_NO";

            string GB = string.Empty;
            DataRow[] drr = null;
            DataRow dr = null;
            // dtEmployeeCount is read in row order, and consecutive rows with the same GB build
            // one output row. Rows for a group must therefore be adjacent, or that group gets a
            // second Employee Count row.
            for (int i = 0; i < dtEmployeeCount.Rows.Count; i++)
            {
                DataRow dr1 = dtEmployeeCount.Rows[i];
                // The group value is placed inside a quoted DataTable.Select filter with its
                // single quotes doubled.
                drr = dt2.Select(Condition + "" + "='" + QuoteSqlText(dr1["GB"].ToString().Trim()) + "'");
                // Seeds GB from the first row so the group-change test below has a starting value.
                if (i == 0)
                {
                    GB = dr1["GB"].ToString().Trim();
                }
                if (drr.Length == 0)
                {

                }
                else
                {
                    // A new row is started on the first record or whenever GB changes. For
                    // example, (D1, AMOUNT1, 4) then (D1, AMOUNT2, 5) give one row with AMOUNT1=4,
                    // AMOUNT2=5 and TAMOUNT=9.
                    if ((i == 0 || GB != dr1["GB"].ToString().Trim()))
                    {
                        dr = dt2.NewRow();
                        // Copies the first matching dt2 row's values except month columns,
                        // recognised as a column at index m named AMOUNT(m-4), e.g. AMOUNT1 at
                        // index 5. That keeps the group's descriptive columns and leaves the other
                        // months empty until counts arrive.
                        for (int m = 0; m < dt2.Columns.Count; m++)
                        {
                            if (dt2.Columns[m].ColumnName != "AMOUNT" + (m - 4).ToString())
                            {
                                dr[m] = drr[0][m];
                            }
                        }
                        // The month label from dtEmployeeCount is used directly as the dt2 column
                        // name, so dt2 must have a column for every label that appears.
                        dr[dr1["AMOUNT"].ToString()] = dr1["EMPCOUNT"];
                        dr["PAYCODE"] = "Employee Count";
                        dr["PAYCODE_SORT"] = "Employee Count";
                        // IDSORT takes the caller's EmployeeCount value, which sets where this row
                        // sorts among the pay code rows.
                        dr["IDSORT"] = EmployeeCount;
                        dr["TAMOUNT"] = int.Parse(dr1["EMPCOUNT"].ToString());
                        dt2.Rows.Add(dr);
                        GB = dr1["GB"].ToString().Trim();
                    }
                    else
                    {
                        // Continuing the same group: fills this month's column on the row started
                        // earlier and adds the count to its running TAMOUNT.
                        dr[dr1["AMOUNT"].ToString()] = dr1["EMPCOUNT"];
                        dr["TAMOUNT"] = int.Parse(dr["TAMOUNT"].ToString()) + int.Parse(dr1["EMPCOUNT"].ToString());
                    }

                }
            }

        }
        #endregion
    }
}
