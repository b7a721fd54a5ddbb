// The members of PayhistoryAdapter that only the ePayroll web application's copy (019 src/Adapter/
// PayhistoryAdapter*.cs) held, joined here so that one PayhistoryAdapter serves the pay history reports;
// that copy stays out of the 019 build.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
using Crypt = Lorrerex.eSolution.ePayroll.BO.Query;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null value throws.
        /// </summary>
        private static string QuoteSqlText(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the same SQL as AnnualLeaveCountByPeriod and fills the same dtAnnualLeaveCount
        /// table. Whichever of the two runs last sets the table's contents.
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

        private void AnnualLeaveCountByPeriodRalvitor(DbConnect DbConn, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
                AnnualLeaveCountByPeriodRalvitor(DbConn, itmPayhis);
            else
            {
                string sql = string.Empty;

                // PeriodFrom and PeriodTo are read as yyyyMM text, so "202403" gives year "2024"
                // and month "03". A value shorter than six characters makes Substring throw
                // ArgumentOutOfRangeException.
                string PeriodFromYear = itmPayhis.PeriodFrom.ToString().Trim().Substring(0,4);
                string PeriodFromMonth = itmPayhis.PeriodFrom.ToString().Trim().Substring(4,2);
                string PeriodToYear = itmPayhis.PeriodTo.ToString().Trim().Substring(0,4);
                string PeriodToMonth = itmPayhis.PeriodTo.ToString().Trim().Substring(4,2);

                // @RESULTS holds one row per approved annual-leave day. AMOUNT is the report
                // column label taken from the leave date's month, so a date in March gives
                // "AMOUNT3". PERIOD is rebuilt as yyyyMM, so YEAR 2024 and MONTH 3 give "202403".
                // The two session query fragments are pasted straight into the WHERE clause before
                // GROUP BY, so they must be empty or a valid continuation of it.
                sql =
                 @"DECLARE @RESULTS TABLE
 (EMPCODE varchar(30), AMOUNT VARCHAR(100), LeaveTaken FLOAT,[DATE] DATE, PERIOD varchar(100),[AM_PM] char(2))
 INSERT INTO @RESULTS
 SELECT EMPCODE, 'AMOUNT' + CONVERT(VARCHAR(2), MONTH([DATE])) AS[AMOUNT],DAY,[DATE],
 FORMAT([YEAR], '0000') + FORMAT([MONTH], '00') AS PERIOD,[AM_PM]
 FROM LEAV_TRX,EMPLOYEE WHERE LEAV_TRX.EMPCODE=EMPLOYEE.EMP_NO 
 AND (FORMAT([YEAR], '0000') + FORMAT([MONTH], '00') BETWEEN '"+PeriodFromYear+PeriodFromMonth+"' AND '"+PeriodToYear+PeriodToMonth+"') AND LEAV_TRX.LEAVE_CODE='ANNU'" 
                 +"\r\n AND LEAV_TRX.APPROVED='Y' " + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY
                 + "\r\n group by DAY,EMPCODE,[YEAR],[MONTH],[DATE],[AM_PM] ORDER BY PERIOD, AMOUNT, EMPCODE, [DATE]";			

                // The report writes GB (and GB2 where present) into the matching columns. E, DD
                // and CD build identical SQL: they group by employee, with the company in GB2. Any
                // other Printby value appends no SELECT, so the batch only fills @RESULTS and
                // returns no result rows.
                switch (itmPayhis.Printby)
                {
                    case "Y":
                        // The inner query sums LeaveTaken per employee and period through the
                        // correlated subquery. The outer query adds those sums per group and month
                        // column. The outer WHERE compares the full yyyyMM text against the chosen
                        // range, which narrows the rows a second time after the same period test
                        // on the leave rows.
                        sql += @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COMPANY AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COMPANY, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R 
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH  
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COMPANY, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN '" + itmPayhis.PeriodFrom.ToString().Trim() + "' AND '" + itmPayhis.PeriodTo.ToString().Trim() + @"'
 GROUP BY PERIOD,COMPANY,X.AMOUNT";
                        break;
                    case "D":
                        sql += @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,DEPARTMENT AS GB FROM(
 SELECT DISTINCT(R.PERIOD), DEPARTMENT, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim() + "' AND '" + itmPayhis.PeriodTo.ToString().Trim() + @"'
 GROUP BY PERIOD,AMOUNT,DEPARTMENT";
                        break;
                    case "C":
                        sql += @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COSTCENTER AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COSTCENTER, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COSTCENTER, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim() + "' AND '" + itmPayhis.PeriodTo.ToString().Trim() + @"'
 GROUP BY PERIOD,AMOUNT,COSTCENTER";
                        break;
                    case "DD":
                        sql += @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB, COMPANY AS GB2 FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE, COMPANY, 
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY R.PERIOD, R.AMOUNT, R.EMPCODE, COMPANY, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim() + "' AND '" + itmPayhis.PeriodTo.ToString().Trim() + @"'
 GROUP BY PERIOD, AMOUNT, EMPCODE, COMPANY";
                        break;
                    case "CD":
                        sql += @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB, COMPANY AS GB2 FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE, COMPANY, 
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY R.PERIOD, R.AMOUNT, R.EMPCODE, COMPANY, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim() + "' AND '" + itmPayhis.PeriodTo.ToString().Trim() + @"'
 GROUP BY PERIOD, AMOUNT, EMPCODE, COMPANY";
                        break;
                    case "E":
                        sql += @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB, COMPANY AS GB2 FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE, COMPANY, 
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY R.PERIOD, R.AMOUNT, R.EMPCODE, COMPANY, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim() + "' AND '" + itmPayhis.PeriodTo.ToString().Trim() + @"'
 GROUP BY PERIOD, AMOUNT, EMPCODE, COMPANY";
                        break;
                }

                // When the query fails, ErrMsg takes the connection error and dtAnnualLeaveCount
                // keeps whatever it held before.
                if (!MultiCurrencyHelper.OpenTable(DbConn, sql, ref dtAnnualLeaveCount))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return;
                }
                else
                {
                    //do nothing
                }				
            }
        }

        /// <summary>
        /// Turns source rows (one per key and paycode, with AMOUNT1..AMOUNT12 month columns) into
        /// one row per key per period, with one double column per paycode. For example, paycode
        /// BASIC with sort 001 becomes column "BASIC_(001)", and with YTD also "YTD_BASIC_(001)".
        /// </summary>
        public DataTable GenerateTransposedTable(DataTable srcTable, string transposedTblName, string uniqueField, List<string> colNotRequired, string periodFrom, string periodTo, bool isYTDIncluded = false, bool isPrintRemark = false, DbConnect dbConn = null, EO.Web.ProgressTaskEventArgs eo = null)
        {
            Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter bs = new BaseAdapter();
            DateTime lastCall = DateTime.MinValue;

            DataTable transposedTable = new DataTable();
            transposedTable.TableName = transposedTblName;

            try
            {
                List<string> periods = ReportEngine.GetPeriods(periodFrom, periodTo);

                if (eo != null) eo.UpdateProgress(115);

                // Carries over every non-month, non-PAYCODE column as a string column. The month
                // columns AMOUNT1..AMOUNT12 are left out because their values are spread by period
                // instead.
                foreach (DataColumn dc in srcTable.Columns)
                {
                    if (colNotRequired.Contains(dc.ColumnName))
                    {
                        continue;
                    }
                    else
                    {
                        if (dc.ColumnName == "PAYCODE")
                        {
                            continue;
                        }

                        string monthlyColumn = GetPeriodMonthyColumnName(dc.ColumnName);

                        if (string.IsNullOrEmpty(monthlyColumn))
                            transposedTable.Columns.Add(dc.ColumnName.ToString());
                    }
                }
                if (eo != null) eo.UpdateProgress(116);

                DataView dvPaycode = new DataView(srcTable);
                // Distinct (PAYCODE, PAYCODE_SORT) pairs decide the paycode columns. The primary
                // key lets Rows.Contains test column membership further down.
                DataTable dtPaycode = dvPaycode.ToTable(true, new[] { "PAYCODE", "PAYCODE_SORT" });
                dtPaycode.PrimaryKey = new[] { dtPaycode.Columns["PAYCODE"], dtPaycode.Columns["PAYCODE_SORT"] };

                foreach (DataRow dr in dtPaycode.Rows)
                {
                    transposedTable.Columns.Add(dr["PAYCODE"].ToString().Trim() + "_(" + dr["PAYCODE_SORT"].ToString().Trim() + ")", typeof(double));

                    // A remark column is added only for employee reports, and only when the remark
                    // table holds any row for that sort code. It is keyed by PAYCODE_SORT, not
                    // PAYCODE.
                    if (isPrintRemark && uniqueField == "EMP_NO" && dbConn.dbDataSet.Tables["PAYROLL_REMARK"].Select("PAYCODE='" + dr["PAYCODE_SORT"].ToString().Trim() + "'").Count() > 0)
                    {
                        transposedTable.Columns.Add(dr["PAYCODE_SORT"].ToString().Trim() + "_REMARK", typeof(string));
                    }
                }

                if (eo != null) eo.UpdateProgress(117);

                if (isYTDIncluded)
                {
                    // YTD columns come after all monthly paycode columns, in the same pair order.
                    foreach (DataRow dr in dtPaycode.Rows)
                        transposedTable.Columns.Add("YTD_" + dr["PAYCODE"].ToString().Trim() + "_(" + dr["PAYCODE_SORT"].ToString().Trim() + ")", typeof(double));
                }

                // PERIOD is added last and is filled per output row.
                transposedTable.Columns.Add("PERIOD");

                if (eo != null) eo.UpdateProgress(118);

                DataView dvEmployee = new DataView(srcTable);
                DataTable dtEmployee = dvEmployee.ToTable(true, new[] { uniqueField });
                DataTable dtEmpTrxDet = new DataTable();
                lastCall = DateTime.MinValue;

                bool usaf = bs.LoadSetupParam("rpt_status_polling", "ePayroll") == "1";

                foreach (string period in periods)
                {
                    if (eo != null)
                    {
                        var now = DateTime.Now;
                        // Progress is reported at most once every 20 seconds.
                        if ((now - lastCall).TotalSeconds >= 20)
                        {
                            eo.UpdateProgress(119);
                            lastCall = now;
                        }
                    }

                    // Employee details are reloaded for each period, because department, company
                    // and rates are read per period.
                    if (uniqueField == "EMP_NO")
                        dtEmpTrxDet = GetEmpTrxDetail(dbConn, period);

                    // Every key gets a row for every period. If the key has no source rows, the
                    // row is added with all fields, PERIOD included, left null.
                    foreach (DataRow dr2 in dtEmployee.Rows)
                    {
                        DataRow dr = transposedTable.NewRow();

                        DataView v = new DataView(srcTable);
                        // Single quotes are doubled so the key value stays a valid RowFilter
                        // literal.
                        v.RowFilter = uniqueField + " = '" + dr2[uniqueField].ToString().Trim().Replace("'", "''") + "'";
                        DataTable v2 = v.ToTable();

                        // Both branches apply the same fill rules. This one parses column names
                        // and builds the lookups once per key instead of once per cell.
                        if (usaf)
                        {
                            // Splits each column name into a YTD flag, paycode and sort. For
                            // example, "YTD_BASIC_(001)" gives IsYTD true, Paycode BASIC,
                            // PaycodeSort 001. Names without "_(" get an empty sort.
                            var colMeta = transposedTable.Columns.Cast<DataColumn>().ToDictionary(                                                                                             dc => dc.ColumnName.Trim(), dc => {
                                                                                                                                                                                                    string colName = dc.ColumnName.Trim();
                                                                                                                                                                                                    bool isYtd = colName.StartsWith("YTD_", StringComparison.OrdinalIgnoreCase);
                                                                                                                                                                                                    string baseName = isYtd ? colName.Substring(4) : colName;
                                                                                                                                                                                                    int cut = baseName.IndexOf("_(");
                                                                                                                                                                                                    if (cut >= 0) baseName = baseName.Substring(0, cut);

                                                                                                                                                                                                    string sort = "";
                                                                                                                                                                                                    int openIdx = colName.IndexOf("_(");
                                                                                                                                                                                                    int closeIdx = colName.LastIndexOf(")");
                                                                                                                                                                                                    if (openIdx >= 0 && closeIdx > openIdx) sort = colName.Substring(openIdx + 2, closeIdx - openIdx - 2);
                                                                                                                                                                                                    return new { IsYTD = isYtd, Paycode = baseName.Trim(), PaycodeSort = sort.Trim() };
                                                                                                                                                                                                });
                            // Keys are "PAYCODE|SORT". This is how paycode columns are told apart
                            // from carried-over detail columns.
                            var validKeys = new HashSet<string>(dtPaycode.AsEnumerable().Select(r => r["PAYCODE"].ToString().Trim() + "|" + r["PAYCODE_SORT"].ToString().Trim()));
                            var empMetaMap = new Dictionary<string, DataRow>();
                            if (uniqueField == "EMP_NO" && dtEmpTrxDet != null && dtEmpTrxDet.Rows.Count > 0)
                            {
                                // If an employee has several detail rows for the period, only the
                                // first is used.
                                empMetaMap = dtEmpTrxDet.AsEnumerable().GroupBy(r => r[uniqueField].ToString().Trim()).ToDictionary(g => g.Key, g => g.First());
                            }

                            foreach (DataRow dr3 in v2.Rows)
                            {
                                foreach (DataColumn dc in transposedTable.Columns)
                                {
                                    var meta = colMeta[dc.ColumnName.Trim()];
                                    string paycodeKey = meta.Paycode + "|" + meta.PaycodeSort;
                                    bool isValid = validKeys.Contains(paycodeKey);
                                    string uniqueValue = dr2[uniqueField].ToString().Trim();

                                    // YTD column: sum paycode up to and including the period from the very first period
                                    if (meta.IsYTD && meta.Paycode == dr3["PAYCODE"].ToString().Trim() && meta.PaycodeSort == dr3["PAYCODE_SORT"].ToString().Trim())
                                    {
                                        // YTD adds up this paycode's month columns from the first
                                        // period in the range through the current one, inclusive.
                                        // With periods 202401..202403, at 202403 it sums
                                        // AMOUNT1+AMOUNT2+AMOUNT3. Only the month part of each
                                        // period picks the column.
                                        int periodIndex = periods.FindIndex(x => x.Equals(period));

                                        if (periodIndex > -1)
                                        {
                                            double sum = 0;

                                            for (int i = periodIndex; i >= 0; i--)
                                            {
                                                string columnForPeriod = GetColumnNameByPeriod(periods[i]);
                                                // A DBNull month counts as 0 here.
                                                sum += Convert.ToDouble(dr3[columnForPeriod] is DBNull ? 0 : dr3[columnForPeriod]);
                                            }

                                            // A zero sum never overwrites a nonzero total set by
                                            // an earlier source row for the same key.
                                            if ((string.IsNullOrWhiteSpace(dr[dc.ColumnName.Trim()]?.ToString()) || dr[dc.ColumnName.Trim()]?.ToString() == "0") || sum != 0)
                                                dr[dc.ColumnName.Trim()] = sum;
                                        }
                                    }
                                    else if (meta.Paycode == dr3["PAYCODE"].ToString().Trim() && meta.PaycodeSort == dr3["PAYCODE_SORT"].ToString().Trim())
                                    {
                                        // Only an empty or zero cell is filled, so the first
                                        // nonzero value among duplicate source rows is kept.
                                        if (string.IsNullOrWhiteSpace(dr[dc.ColumnName.Trim()]?.ToString()) || dr[dc.ColumnName.Trim()]?.ToString() == "0")
                                        {
                                            string monthToColumnForTransaction = GetColumnNameByPeriod(period);
                                            dr[dc.ColumnName.Trim()] = dr3[monthToColumnForTransaction];
                                        }
                                    }
                                    else if (isPrintRemark && uniqueField == "EMP_NO" && dc.ColumnName.Trim().Contains("_REMARK"))
                                    {
                                        string col = dc.ColumnName.Trim();
                                        string column = col.Replace("_REMARK", "");

                                        dr[dc.ColumnName.Trim()] = GetPayrollRemark(dbConn, uniqueValue, column, period);
                                    }
                                    else if (dc.ColumnName.Trim() == "PERIOD")
                                    {
                                        dr[dc.ColumnName.Trim()] = period;
                                    }
                                    else if (!isValid && string.IsNullOrWhiteSpace(dr[dc.ColumnName.Trim()]?.ToString()))
                                    {
                                        // Non-aggregate columns from employee/txn details.
                                        if (empMetaMap.TryGetValue(uniqueValue, out var empMetaRow))
                                            dr[dc.ColumnName.Trim()] = empMetaRow[dc.ColumnName.Trim()];
                                        else
                                            dr[dc.ColumnName.Trim()] = dr3[dc.ColumnName.Trim()];
                                    }
                                    else if (isValid && dc.DataType == typeof(double) && (dr[dc.ColumnName.Trim()] is DBNull || Convert.ToDouble(dr[dc.ColumnName.Trim()]) == 0))
                                    {
                                        // Valid aggregate paycodes must default to 0 for clean reporting.
                                        dr[dc.ColumnName.Trim()] = 0;
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (DataRow dr3 in v2.Rows)
                            {
                                foreach (DataColumn dc in transposedTable.Columns)
                                {
                                    // The column name is parsed per cell here. The result is the
                                    // same as the precomputed metadata in the other branch.
                                    bool ytd = dc.ColumnName.StartsWith("YTD_", StringComparison.OrdinalIgnoreCase);
                                    string paycode = dc.ColumnName.IndexOf("_(") >= 0 ? dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_(")) : "";
                                    if (dc.ColumnName.Contains("YTD_"))
                                    {
                                        paycode = dc.ColumnName.Substring(4);
                                        paycode = paycode.IndexOf("_(") >= 0 ? paycode.Substring(0, paycode.IndexOf("_(")) : "";
                                    }
                                    string sort = (dc.ColumnName.IndexOf("_(") >= 0 && dc.ColumnName.LastIndexOf(")") >= 0 && dc.ColumnName.LastIndexOf(")") > dc.ColumnName.IndexOf("_(")) ? dc.ColumnName.Substring(dc.ColumnName.IndexOf("_(") + 2, dc.ColumnName.LastIndexOf(")") - dc.ColumnName.IndexOf("_(") - 2) : "";
                                    if (dc.ColumnName.Contains("YTD_"))
                                    {
                                        sort = dc.ColumnName.Substring(4);
                                        sort = (sort.IndexOf("_(") >= 0 && sort.LastIndexOf(")") >= 0 && sort.LastIndexOf(")") > sort.IndexOf("_(")) ? sort.Substring(sort.IndexOf("_(") + 2, sort.LastIndexOf(")") - sort.IndexOf("_(") - 2) : "";
                                    }

                                    // Membership is looked up through the paycode table's
                                    // composite primary key.
                                    bool isPaycode = dtPaycode.Rows.Contains(new object[] { paycode.Trim(), sort.Trim() });

                                    if (ytd && paycode.Trim() == dr3["PAYCODE"].ToString().Trim() && sort.Trim() == dr3["PAYCODE_SORT"].ToString().Trim())
                                    {
                                        int currPeriodOrderNumber = periods.FindIndex(x => x.Equals(period));

                                        if (currPeriodOrderNumber > -1)
                                        {
                                            double pastAmount = 0;
                                            string col = string.Empty;

                                            for (int i = currPeriodOrderNumber; i >= 0; i--)
                                            {
                                                col = GetColumnNameByPeriod(periods[i]);
                                                // A DBNull month counts as 0 here, as in the other
                                                // branch.
                                                pastAmount = pastAmount + Convert.ToDouble(dr3[col] is DBNull ? 0 : dr3[col]);
                                            }

                                            if (dr[dc.ColumnName.Trim()].ToString().Trim() == "" || dr[dc.ColumnName.Trim()].ToString().Trim() == "0")
                                                dr[dc.ColumnName.Trim()] = pastAmount;
                                            else
                                            {
                                                // As in the other branch, a zero total never
                                                // replaces an existing nonzero total.
                                                if(pastAmount != 0)
                                                    dr[dc.ColumnName.Trim()] = pastAmount;
                                            }

                                        }
                                    }
                                    else if (paycode.Trim() == dr3["PAYCODE"].ToString().Trim() && sort.Trim() == dr3["PAYCODE_SORT"].ToString().Trim())
                                    {
                                        if (dr[dc.ColumnName.Trim()].ToString().Trim() == "" || dr[dc.ColumnName.Trim()].ToString().Trim() == "0")
                                        {
                                            string monthToColumnForTransaction = GetColumnNameByPeriod(period);
                                            dr[dc.ColumnName.Trim()] = dr3[monthToColumnForTransaction];
                                        }
                                    }
                                    else if (isPrintRemark && uniqueField == "EMP_NO" && dc.ColumnName.Trim().Contains("_REMARK"))
                                    {
                                        string colName = dc.ColumnName.Trim();
                                        string columnName = colName.Replace("_REMARK", "");

                                        dr[dc.ColumnName.Trim()] = GetPayrollRemark(dbConn, dr2["EMP_NO"].ToString().Trim(), columnName, period);
                                    }
                                    else if (dc.ColumnName.Trim() == "PERIOD")
                                        dr[dc.ColumnName.Trim()] = period;
                                    else if (!isPaycode && string.IsNullOrEmpty(dr[dc.ColumnName.Trim()].ToString().Trim()))
                                    {
                                        if (uniqueField == "EMP_NO" && dtEmpTrxDet != null && dtEmpTrxDet.Rows.Count > 0)
                                        {
                                            // The detail table is filtered again for every cell,
                                            // so this path scales with columns times rows.
                                            DataView dv = new DataView(dtEmpTrxDet);
                                            dv.RowFilter = uniqueField + " = '" + dr2[uniqueField].ToString().Trim().Replace("'", "''") + "'";
                                            DataTable dt = dv.ToTable();

                                            if (dt != null && dt.Rows.Count > 0)
                                                dr[dc.ColumnName.Trim()] = dt.Rows[0][dc.ColumnName.Trim()];
                                            else
                                                dr[dc.ColumnName.Trim()] = dr3[dc.ColumnName.Trim()];
                                        }
                                        else
                                            dr[dc.ColumnName.Trim()] = dr3[dc.ColumnName.Trim()];
                                    }
                                    else if (isPaycode && dc.DataType == typeof(double) && ((dr[dc.ColumnName.Trim()] is DBNull) || (double)dr[dc.ColumnName.Trim()] == 0))
                                    {
                                        dr[dc.ColumnName.Trim()] = 0;
                                    }
                                }
                            }
                        }

                        // The row is added once, after all source rows for this key and period
                        // have been merged into it.
                        transposedTable.Rows.Add(dr);
                    }
                }


            }
            catch (Exception ele)
            {
                throw ele;
            }

            return transposedTable;
        }

        public string GetPayrollRemark(DbConnect DbConn, string EmpCode, string paycode, string period)
        {
            string remarks = "";
            // Only the first matching remark is returned. If there is none, the result is an empty
            // string.
            DataRow[] dr = DbConn.dbDataSet.Tables["PAYROLL_REMARK"].Select("EMPCODE='" + EmpCode + "' AND PAYCODE='" + paycode + "' AND PERIOD='" + period + "'");
            if (dr.Length != 0)
                remarks = dr[0]["REMARKS"].ToString().Trim();

            return remarks;
        }

        /// <summary>
        /// Returns the name of the right-most column the predicate accepts, or null when none does.
        /// </summary>
        private static string FindLastMatch(DataTable dt, Func<string, bool> predicate) {
            // Search from the last column backwards to prefer the most recent duplicate/pattern match
            for (int i = dt.Columns.Count - 1; i >= 0; i--) {
				string name = dt.Columns[i].ColumnName;
                if (predicate(name)) {
                    return name;
				}
            }
            return null;
        }

        private static bool ContainsIgnoreCase(string source, string value) {
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(value))
                return false;

            return source.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public void AddAllowanceFrequencyColumns(DataSet processingDataSet, ref DataTable finalTable, 
            bool printByDepartmentView, bool printByCostCentreView, bool isShowYTD, 
            bool printbyWholeCompany, bool printbyAll, string reportFormat, string summaryReportGroupByOne = "") {
            DataTable dtTemp = processingDataSet.Tables["TEMP"];
            // DIVISION is backfilled from PAYTABLE2 when TEMP lacks it. A row matches only when
            // EMP_NO equals the upper-cased, trimmed EMPCODE exactly, so EMP_NO must already be
            // upper case with no padding. When several PAYTABLE2 rows match, the last one wins.
            if (!dtTemp.Columns.Contains("DIVISION"))
            {
                if (processingDataSet.Tables["PAYTABLE2"].Columns.Contains("DIVISION"))
                {
                    dtTemp.Columns.Add("DIVISION", typeof(string));
                    foreach (DataRow rowtemp in dtTemp.Rows)
                    {
                        foreach (DataRow rowpay2 in processingDataSet.Tables["PAYTABLE2"].Rows)
                        {
                            string source = Convert.ToString(rowtemp["EMPCODE"]);
                            string value = Convert.ToString(rowpay2["EMP_NO"]);
                            bool contains = source.ToUpper().Trim() == value;
                            if (contains)
                            {
                                rowtemp["DIVISION"] = rowpay2["DIVISION"];
                            }
                        }
                    }
                }
            }
            DataTable dtFinal = finalTable;
            #region Frequenecy Column 
            // These defaults apply to every format other than "EF" and "ES": rows are grouped per
            // employee, and new columns sit around "WORKING DAY".
            string groupByColumn = "EMP NO";
            string matchingColumn = "EMPCODE";
            string lastColumnName = "WORKING DAY";
            string lastColumnNameYTD = "YTD WORKING DAY";
            if (dtTemp == null || dtFinal == null) return;
            if (reportFormat == "EF")
            {
                if (printByDepartmentView)
                {
                    groupByColumn = "DEPARTMENT";
                    matchingColumn = "DEPARTMENT";
                    lastColumnName = "TOTAL OT (TOTAL OT)";
                    lastColumnNameYTD = "YTD TOTAL OT (TOTAL OT)";
                }
                else if (printByCostCentreView)
                {
                    groupByColumn = "COSTCENTER";
                    matchingColumn = "COSTCENTER";
                    lastColumnName = "TOTAL OT (TOTAL OT)";
                    lastColumnNameYTD = "YTD TOTAL OT (TOTAL OT)";
                }
                else if (printbyWholeCompany)
                {
                    groupByColumn = "COMPANY";
                    matchingColumn = "COMPANY";
                    lastColumnName = "TOTAL OT (TOTAL OT)";
                    lastColumnNameYTD = "YTD TOTAL OT (TOTAL OT)";
                }
                else if (printbyAll)
                {
                    groupByColumn = "COMPANY";
                    matchingColumn = "COMPANY";
                    lastColumnName = "TOTAL OT";
                    lastColumnNameYTD = "YTD TOTAL OT";
                }
                else
                {
                    if (!dtFinal.Columns.Contains("EMP NO"))
                    {
                        groupByColumn = "EMP_NO";
                    }
                }
            }
            else if (reportFormat == "ES")
            {

                // For the summary format, both spellings of cost centre map to the TEMP column
                // "COSTCENTER", and dtFinal rows are grouped on "GB1".
                if (summaryReportGroupByOne == "COSTCENTRE")
                {
                    summaryReportGroupByOne = "COSTCENTER";
                }

                matchingColumn = summaryReportGroupByOne;
                groupByColumn = "GB1";

            }

            // Check required columns exist
            if (!dtTemp.Columns.Contains("TRANSTYPE") ||
				 !dtTemp.Columns.Contains("Desc") ||
				 !dtTemp.Columns.Contains("EMPCODE") ||
				 !dtTemp.Columns.Contains("Frequency"))
                throw new InvalidOperationException("Adding allowance frequency columns - TEMP table must contain: TRANSTYPE, Desc, EMPCODE, Frequency.");

            // 1) Create a lookup: EMPCODE -> list of DataRows in dtFinal (avoid repeated scans)
            var empToDataRows = new Dictionary<object, List<DataRow>>();
            foreach (DataRow dr in dtFinal.Rows)
            {
                // Rows whose group value is null or DBNull are never filled with frequency values.
                // Rows that share a group value are collected together so the YTD pass can order
                // them.
                object key = dr[groupByColumn];
                if (key == null || key == DBNull.Value) continue;
                if (!empToDataRows.TryGetValue(key, out List<DataRow> list))
                {
                    list = new List<DataRow>();
                    empToDataRows[key] = list;
                }
                list.Add(dr);
            }

            // find the total column that precedes the first appended (Frequency) column
            int lastColumnIndex = -1;
            // An earlier call may already have added non-YTD frequency columns. When it has, new
            // ones go after the right-most of them; otherwise they go relative to lastColumnName.
            string found = FindLastMatch(dtFinal, name => ContainsIgnoreCase(name, "(Frequency)") && !ContainsIgnoreCase(name, "YTD"));
            if (!string.IsNullOrEmpty(found))
            {
                lastColumnName = found;
            }
            for (int i = 0; i < dtFinal.Columns.Count; i++)
            {
                if (string.Equals(dtFinal.Columns[i].ColumnName, lastColumnName, StringComparison.Ordinal))
                {
                    lastColumnIndex = i;
                    break;
                }
            }
            // When lastColumnName is absent, the last column is used as the anchor.
            if (lastColumnIndex == -1)
            {
                lastColumnIndex = dtFinal.Columns.Count - 1;
            }
            // Pick period column name from the dtTemp. 
            // Based on the numeric portion when comparing periods
            string periodColFinal = dtFinal.Columns.Contains("PERIOD") ? "PERIOD" : (dtFinal.Columns.Contains("Period") ? "Period" : null);
            string periodColTemp = dtTemp.Columns.Contains("PERIOD") ? "PERIOD" : (dtTemp.Columns.Contains("Period") ? "Period" : null);
            // 2) Collect columns to add and aggregate rows from dtTemp
            var columnsToAdd = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // allowance columns to add, EMPCODE => List of key allowance Frequency Total Amount field, amount
            var empToKeyAlloDesc = new List<Tuple<object, string, double>>();
            // EMPCODE => PERIOD => KEY ALLOWANCE + FREQUENCY COL =  TOTAL AMOUNT (allow for multiple periods)
            // Example stored structure: empToPeriodFreq[ EMP001 ][ 6 ][ "ALLOWANCE X (Frequency)" ] = 6
            var empToPeriodFreq = new Dictionary<string, Dictionary<long, Dictionary<string, double>>>(StringComparer.Ordinal);
            foreach (DataRow drTemp in dtTemp.Rows)
            {
                // `as string` yields null for DBNull, so rows with no TRANSTYPE are still
                // processed. Only rows whose TRANSTYPE is not "ALLOW" are skipped.
                var transType = drTemp["TRANSTYPE"] as string;
                if ((transType != null) && !string.Equals(transType.Trim(), "ALLOW", StringComparison.OrdinalIgnoreCase))
                    continue;
                string desc = Convert.ToString(drTemp["Desc"]);
                if (string.IsNullOrEmpty(desc)) continue;
                string freqColName = $"{desc} (Frequency)";
                columnsToAdd.Add(freqColName);
                // With printbyAll, every TEMP row is keyed "ALL". Values are then written only to
                // dtFinal rows whose group value trims to "ALL".
                object emp = printbyAll ? "ALL" : drTemp[matchingColumn];
                double freq = 0;
                object freqObj = drTemp["Frequency"];
                if (freqObj != null && freqObj != DBNull.Value) freq = Convert.ToDouble(freqObj);
                empToKeyAlloDesc.Add(Tuple.Create(emp, freqColName, freq));

                // Period-aware aggregate (ALLOW + Frequency only)
                if (periodColTemp != null && periodColFinal != null)
                {
                    // Keys are compared as trimmed strings. The dtFinal lookup at step 4 converts
                    // its object key the same way, so an int 5 and a string "5" meet.
                    string empKey = Convert.ToString(emp).Trim();
                    long periodKey = GetPeriodKey(drTemp, periodColTemp);

                    if (!empToPeriodFreq.TryGetValue(empKey, out var byPeriod))
                    {
                        byPeriod = new Dictionary<long, Dictionary<string, double>>();
                        empToPeriodFreq[empKey] = byPeriod;
                    }
                    if (!byPeriod.TryGetValue(periodKey, out var freqTotals))
                    {
                        freqTotals = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
                        byPeriod[periodKey] = freqTotals;
                    }

                    // Frequencies for the same key, period and allowance are summed. For example,
                    // two TEMP rows of 2 and 3 give 5.
                    if (freqTotals.TryGetValue(freqColName, out var existing))                    
                        freqTotals[freqColName] = existing + freq;                    
                    else
                        freqTotals[freqColName] =  freq;
                }
            }

            // 3) Add missing columns to dtFinal (one pass) and map their ordinals
            var toAdd = new List<DataColumn>();
            var columnToOrdinal = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase); // map column name -> ordinal in dtFinal

            // With no earlier frequency column, insertion starts one position before the anchor,
            // so the new columns sit in front of the total column. For example, with the total at
            // 10, the first new column goes to 9 and the next to 10. With earlier frequency
            // columns, insertion starts just after the last of them.
            int insertIndex = string.IsNullOrEmpty(found) ? lastColumnIndex - 1 : lastColumnIndex + 1; // e.g. total column

            foreach (string col in columnsToAdd)
            {
                DataColumn dc;
                // A column that already exists is reused rather than added again, so calling this
                // method twice does not duplicate columns. Reused columns are not candidates for
                // pruning.
                if (!dtFinal.Columns.Contains(col))
                {
                    dc = new DataColumn(col, typeof(double));
                    dc.DefaultValue = 0.0;
                    dtFinal.Columns.Add(dc);
                    dtFinal.Columns[col].SetOrdinal(insertIndex++);
                    toAdd.Add(dc);
                }
                else
                {
                    dc = dtFinal.Columns[col];
                }
                columnToOrdinal[col] = dc.Ordinal;
            }

            var toAddYTD = new List<DataColumn>();
            var columnToOrdinalYTD = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            if (isShowYTD)
            {

                // The YTD columns are placed the same way as above, anchored on existing YTD
                // frequency columns or on lastColumnNameYTD.
                int lastColumnIndexYTD = -1;
                // find the total column that precedes the first appended (Frequency) column
                found = FindLastMatch(dtFinal,
                    name => ContainsIgnoreCase(name, "(Frequency)") && ContainsIgnoreCase(name, "YTD"));
                if (!string.IsNullOrEmpty(found))
                {
                    lastColumnNameYTD = found;
                }
                for (int i = 0; i < dtFinal.Columns.Count; i++)
                {
                    if (string.Equals(dtFinal.Columns[i].ColumnName, lastColumnNameYTD, StringComparison.Ordinal))
                    {
                        lastColumnIndexYTD = i;
                        break;
                    }
                }
                if (lastColumnIndexYTD == -1)
                    lastColumnIndexYTD = dtFinal.Columns.Count - 1;
                int insertIndexYTD = string.IsNullOrEmpty(found)
                    ? lastColumnIndexYTD - 1
                    : lastColumnIndexYTD + 1;

                foreach (string col in columnsToAdd)
                {
                    var ytdCol = "YTD " + col;
                    DataColumn dc;
                    if (!dtFinal.Columns.Contains(ytdCol))
                    {
                        dc = new DataColumn(ytdCol, typeof(double)) { DefaultValue = 0.0 };
                        dtFinal.Columns.Add(dc);
                        dtFinal.Columns[ytdCol].SetOrdinal(insertIndexYTD++);
                        toAddYTD.Add(dc);
                    }
                    else
                    {
                        dc = dtFinal.Columns[ytdCol];
                    }
                    columnToOrdinalYTD[ytdCol] = dc.Ordinal;
                }
            }

            // 4) For each EMP row in dtFinal, set values by period & column
            dtFinal.BeginLoadData();
            try
            {
                foreach (var kv in empToDataRows)
                {
                    string empKey = Convert.ToString(kv.Key).Trim();
                    var listRows = kv.Value;
                    if (listRows == null || listRows.Count == 0) continue;

                    if (!empToPeriodFreq.TryGetValue(empKey, out var byPeriod))
                        continue; // no freq data for this emp

                    foreach (var drFinal in listRows)
                    {
                        long periodKey = GetPeriodKey(drFinal, periodColFinal);
                        // A row whose period has no frequency data keeps the default 0.0 in every
                        // new column.
                        if (!byPeriod.TryGetValue(periodKey, out var totalsThisRow)) continue;

                        foreach (var kvTotal in totalsThisRow)
                        {
                            if (!columnToOrdinal.TryGetValue(kvTotal.Key, out int colIdx)) continue;
                            drFinal[colIdx] = kvTotal.Value;
                        }
                    }
                }

                #region Setting YTD Values
                //set frequncy ytd value
                /*
                 * 



                 Column: PERIOD     Values: FREQ A (FREQUENCY)    FREQ B (FREQUENCY)          YTD FREQ A (FREQUENCY)      YTD FREQ B (FREQUENCY)
                    P1                  10                          5                           10                          5
                    P2                  1                           2                           11                          7
                    P3                  5                           0                           16                          7
                    P4                  20                          50                          36                          57



                 */
                if (isShowYTD)
                {
                    string periodCol = periodColFinal;
                    foreach (var kv in empToDataRows)
                    {
                        var listRows = kv.Value;
                        if (listRows == null || listRows.Count == 0) continue;

                        // sort rows by the numeric part of the period value
                        if (periodCol != null)
                        {
                            // The sort reorders only this in-memory list; the row order in dtFinal
                            // is unchanged. Rows with no digits in their period get long.MaxValue
                            // and accumulate last.
                            listRows.Sort((a, b) =>
                            {
                                long pa = GetPeriodKey(a, periodCol);
                                long pb = GetPeriodKey(b, periodCol);
                                if (pa == pb) return 0;
                                return pa < pb ? -1 : 1;
                            });
                        }

                        foreach (var fieldName in columnsToAdd)
                        {
                            string ytdFieldName = "YTD " + fieldName;
                            if (!columnToOrdinal.TryGetValue(fieldName, out int ordinal)) continue;
                            if (!columnToOrdinalYTD.TryGetValue(ytdFieldName, out int ordinalYTD)) continue;

                            double ytd = 0;
                            // A running total is written per row in period order. For example, 10,
                            // 1, 5 gives YTD values of 10, 11, 16.
                            for (int i = 0; i < listRows.Count; i++)
                            {
                                object val = listRows[i][ordinal];
                                double v = (val != null && val != DBNull.Value) ? Convert.ToDouble(val) : 0.0;
                                ytd += v;
                                listRows[i][ordinalYTD] = ytd;
                            }
                        }
                    }
                }
                #endregion

            }
            finally
            {
                dtFinal.EndLoadData();
            }

            // Prune zero-sum added columns (final pass once)
            // This is to ensure we don't put a huge number of loop of allow that no long exists, it can be expensive if many zero cols.
            if ((toAdd.Count > 0 || toAddYTD.Count > 0) && dtFinal.Rows.Count > 0)
            {
                var colsToRemove = new List<DataColumn>();
                foreach (var dc in toAdd)
                {
                    double sum = 0.0;
                    foreach (DataRow r in dtFinal.Rows)
                    {
                        object val = r[dc];
                        if (val != DBNull.Value && val != null) sum += Convert.ToDouble(val);
                    }
                    if (Math.Abs(sum) < 1e-7) colsToRemove.Add(dc);
                }
                foreach (DataColumn dc in toAddYTD)
                {
                    double sum = 0.0;
                    foreach (DataRow r in dtFinal.Rows)
                    {
                        object val = r[dc];
                        if (val != DBNull.Value && val != null) sum += Convert.ToDouble(val);
                    }
                    if (Math.Abs(sum) < 1e-7) colsToRemove.Add(dc);
                }

                foreach (var dc in colsToRemove) dtFinal.Columns.Remove(dc);
            }

            #endregion Frequency Column

        }

        /// <summary>
        /// Builds a sortable key from the digits in the period value, ignoring all other
        /// characters. For example, "P03" gives 3. Null, DBNull, a value with no digits, or digits
        /// too long for a long all give long.MaxValue.
        /// </summary>
        private long GetPeriodKey(DataRow row, string periodColName)
        {
            object v = row[periodColName];
            if (v == null || v == DBNull.Value) return long.MaxValue;

            string s = Convert.ToString(v).Trim();
            // Remove all non-digit characters:
            var digitsOnly = new System.Text.StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
                if (char.IsDigit(s[i])) digitsOnly.Append(s[i]);

            if (digitsOnly.Length > 0 && long.TryParse(digitsOnly.ToString(), out long lng))
                return lng;

            return long.MaxValue;
        }

        public void LoadEmpBankCashCheqAmt(ref DbConnect DbConn, PayhisProfileItem itemPayhis, ref DataTable results, string XQuery, string UQuery, bool isYTDIncluded = false, EO.Web.ProgressTaskEventArgs eo = null)
        {
            //YTD to be returned if found YTD column inside results
            DateTime checkTime = DateTime.MinValue;
            DataTable ytdTable = new DataTable();
            int ordinal = (results != null && results.Rows.Count > 0) ? results.Columns.Count - 2 : 0 ;
            if (isYTDIncluded)
            {
                ytdTable.Columns.Add(itemPayhis.fieldname, typeof(string));
                ytdTable.PrimaryKey = new DataColumn[] { ytdTable.Columns[itemPayhis.fieldname] };

                var col = results.Columns.Cast<DataColumn>().Where(column => column.ColumnName.Contains("YTD"));
                DataColumn dCol = col.FirstOrDefault();
                if (dCol != null) ordinal = dCol.Ordinal;
            }

            string sSQL;
            DataTable dtResult;
            string sCurr = string.Empty;

            bool bFoundBankAmt, bFoundCashAmt, bFoundCheqAmt, bFoundOtherAmt;
            double dBankAmt, dCashAmt, dCheqAmt, dOtherAmt;

            if (results != null && results.Rows.Count > 0)
            {
                //add new columns into results
                if (!results.Columns.Contains("BANK AMOUNT"))
                {
                    DataColumn dcBankAmt = new DataColumn("BANK AMOUNT", typeof(double));
                    results.Columns.Add(dcBankAmt);
                    results.Columns["BANK AMOUNT"].SetOrdinal(ordinal);
                    ordinal++;
                    if (isYTDIncluded)
                    {
                        dcBankAmt = new DataColumn("YTD BANK AMOUNT", typeof(double));
                        results.Columns.Add(dcBankAmt);
                        results.Columns["YTD BANK AMOUNT"].SetOrdinal(results.Columns.Count - 2);
                        ytdTable.Columns.Add("YTD BANK AMOUNT", typeof(double));
                    }
                }
                if (!results.Columns.Contains("CASH AMOUNT"))
                {
                    DataColumn dcCashAmt = new DataColumn("CASH AMOUNT", typeof(double));
                    results.Columns.Add(dcCashAmt);
                    results.Columns["CASH AMOUNT"].SetOrdinal(ordinal);
                    ordinal++;
                    if (isYTDIncluded)
                    {
                        dcCashAmt = new DataColumn("YTD CASH AMOUNT", typeof(double));
                        results.Columns.Add(dcCashAmt);
                        results.Columns["YTD CASH AMOUNT"].SetOrdinal(results.Columns.Count - 2);
                        ytdTable.Columns.Add("YTD CASH AMOUNT", typeof(double));
                    }
                }
                if (!results.Columns.Contains("CHEQ AMOUNT"))
                {
                    DataColumn dcCheqAmt = new DataColumn("CHEQ AMOUNT", typeof(double));
                    results.Columns.Add(dcCheqAmt);
                    results.Columns["CHEQ AMOUNT"].SetOrdinal(ordinal);
                    ordinal++;
                    if (isYTDIncluded)
                    {
                        dcCheqAmt = new DataColumn("YTD CHEQ AMOUNT", typeof(double));
                        results.Columns.Add(dcCheqAmt);
                        results.Columns["YTD CHEQ AMOUNT"].SetOrdinal(results.Columns.Count - 2);
                        ytdTable.Columns.Add("YTD CHEQ AMOUNT", typeof(double));
                    }
                }
                if (!results.Columns.Contains("OTHER AMOUNT"))
                {
                    DataColumn dcOtherAmt = new DataColumn("OTHER AMOUNT", typeof(double));
                    results.Columns.Add(dcOtherAmt);
                    results.Columns["OTHER AMOUNT"].SetOrdinal(ordinal);
                    ordinal++;
                    if (isYTDIncluded)
                    {
                        dcOtherAmt = new DataColumn("YTD OTHER AMOUNT", typeof(double));
                        results.Columns.Add(dcOtherAmt);
                        results.Columns["YTD OTHER AMOUNT"].SetOrdinal(results.Columns.Count - 2);
                        ytdTable.Columns.Add("YTD OTHER AMOUNT", typeof(double));
                    }
                }

                //Get local currency
                sSQL = "SELECT LOCAL_CURR_CODE FROM PAYPARA1\r\n" +
                    "WHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='" + QuoteSqlText(itemPayhis.Company) + "')";
                dtResult = new DataTable();
                sCurr = string.Empty;
                DbConn.ExecuteScalar(sSQL, false, ref sCurr);

                if (((itemPayhis.Printby == "E") || (itemPayhis.Printby == "DD")) || (itemPayhis.Printby == "CD"))
                {
                    //Add WORKING DAY   
                    if (PayrollSession.Country == "MALAYSIA")
                    {
                        if (!results.Columns.Contains("FREQUENCY (BASIC)"))
                        {
                            DataColumn dcBankAmt = new DataColumn("FREQUENCY (BASIC)", typeof(double));
                            results.Columns.Add(dcBankAmt);
                            results.Columns["FREQUENCY (BASIC)"].SetOrdinal(ordinal);
                            ordinal++;
                            if (isYTDIncluded)
                            {
                                dcBankAmt = new DataColumn("YTD FREQUENCY (BASIC)", typeof(double));
                                results.Columns.Add(dcBankAmt);
                                results.Columns["YTD FREQUENCY (BASIC)"].SetOrdinal(results.Columns.Count - 2);
                                ytdTable.Columns.Add("YTD FREQUENCY (BASIC)", typeof(double));
                            }
                        }
                    }
                    else
                    {
                        if (!results.Columns.Contains("WORKING DAY"))
                        {
                            DataColumn dcBankAmt = new DataColumn("WORKING DAY", typeof(double));
                            results.Columns.Add(dcBankAmt);
                            results.Columns["WORKING DAY"].SetOrdinal(ordinal);
                            ordinal++;
                            if (isYTDIncluded)
                            {
                                dcBankAmt = new DataColumn("YTD WORKING DAY", typeof(double));
                                results.Columns.Add(dcBankAmt);
                                results.Columns["YTD WORKING DAY"].SetOrdinal(results.Columns.Count - 2);
                                ytdTable.Columns.Add("YTD WORKING DAY", typeof(double));
                            }
                        }
                    }
                    //Add PAY TYPE
                    //Add other column if Malaysia 
                    if (PayrollSession.Country == "MALAYSIA")
                    {
                        if (!results.Columns.Contains("PAY TYPE"))
                        {
                            DataColumn dcBankAmt = new DataColumn("PAY TYPE", typeof(string));
                            results.Columns.Add(dcBankAmt);
                            results.Columns["PAY TYPE"].SetOrdinal(ordinal);
                            ordinal++;
                        }
                    }
                    //Emp Count
                    if (!results.Columns.Contains("Employee Count"))
                    {
                        DataColumn dcBankAmt = new DataColumn("Employee Count", typeof(int));
                        results.Columns.Add(dcBankAmt);
                        results.Columns["Employee Count"].SetOrdinal(ordinal);
                        ordinal++;
                        if (isYTDIncluded)
                        {
                            dcBankAmt = new DataColumn("YTD Employee Count", typeof(int));
                            results.Columns.Add(dcBankAmt);
                            results.Columns["YTD Employee Count"].SetOrdinal(results.Columns.Count - 2);
                            ytdTable.Columns.Add("YTD Employee Count", typeof(int));
                        }
                    }
                }

                bFoundBankAmt = true;
                bFoundCashAmt = true;
                bFoundCheqAmt = true;
                bFoundOtherAmt = true;

                dBankAmt = 0;
                dCashAmt = 0;
                dCheqAmt = 0;
                dOtherAmt = 0;

                checkTime = DateTime.MinValue;

                foreach (DataRow dr in results.Rows)
                {
                    if (eo != null)
                    {
                        DateTime newSavedTime = DateTime.Now;
                        var totalTime = (newSavedTime - checkTime).TotalSeconds;
                        if (totalTime >= 20)
                        {
                            eo.UpdateProgress(109);
                            checkTime = newSavedTime;
                        }
                    }
                    sSQL = string.Empty;
                    string sStaffID = string.Empty;
                    if (((itemPayhis.Printby == "E") || (itemPayhis.Printby == "DD")) || (itemPayhis.Printby == "CD"))
                    {
                        sStaffID = results.Columns.Contains(itemPayhis.fieldname) ? dr[itemPayhis.fieldname].ToString().Trim() : dr["EMPCODE"].ToString().Trim();
                    }
                    else
                    {
                        sStaffID = dr[itemPayhis.fieldname].ToString().Trim();

                        //Get EmpNo to be used for Security Query
                        sSQL = "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE PERIOD='" + QuoteSqlText(dr["PERIOD"].ToString().Trim()) + "'\r\n " +
                            XQuery.Replace("EMPLOYEE.DEPARTMENT_CODE", "EMPSERV.DEPARTMENT")
                                .Replace("EMPLOYEE.COST_CENTRE_CODE", "EMPSERV.COST_CENTRE")
                                .Replace("EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY")
                                .Replace("EMPLOYEE", "EMPSERV") + "\r\n " +
                            UQuery;
                    }

                    string sProcessPeriod = dr["PERIOD"].ToString().Trim();
                    string sProcessCycle = itemPayhis.Cycle;
                    string sFieldColumn = string.Empty;
                    string sAddedWhere = string.Empty;

                    sFieldColumn = "BANKAMT";
                    sAddedWhere = "AND BANKTRX.BANK_ID NOT IN ( 'CHEQ', 'CASH') ";

                    //Create sql for Bank Amount
                    string sBankAmtSQL = CreateBankCashCheqSqlQuery(
                                        itemPayhis.Printby,
                                        sStaffID,
                                        sFieldColumn,
                                        sAddedWhere,
                                        sProcessPeriod,
                                        itemPayhis.Cycle,
                                        XQuery,
                                        UQuery,
                                        itemPayhis.MultiCurrency,
                                        sCurr
                                        );

                    sFieldColumn = "CASHAMT";
                    sAddedWhere = "AND BANKTRX.BANK_ID = 'CASH' ";
                    string sCashAmtSQL = CreateBankCashCheqSqlQuery(
                                        itemPayhis.Printby,
                                        sStaffID,
                                        sFieldColumn,
                                        sAddedWhere,
                                        sProcessPeriod,
                                        itemPayhis.Cycle,
                                        XQuery,
                                        UQuery,
                                        itemPayhis.MultiCurrency,
                                        sCurr
                                        );

                    sFieldColumn = "CHEQAMT";
                    sAddedWhere = "AND BANKTRX.BANK_ID = 'CHEQ' ";
                    string sCheqAmtSQL = CreateBankCashCheqSqlQuery(
                                        itemPayhis.Printby,
                                        sStaffID,
                                        sFieldColumn,
                                        sAddedWhere,
                                        sProcessPeriod,
                                        itemPayhis.Cycle,
                                        XQuery,
                                        UQuery,
                                        itemPayhis.MultiCurrency,
                                        sCurr
                                        );

                    sFieldColumn = "OTHERAMT";
                    sAddedWhere = "";
                    string sOtherAmtSQL = CreateBankCashCheqSqlQuery(
                                        itemPayhis.Printby,
                                        sStaffID,
                                        sFieldColumn,
                                        sAddedWhere,
                                        sProcessPeriod,
                                        itemPayhis.Cycle,
                                        XQuery,
                                        UQuery,
                                        itemPayhis.MultiCurrency,
                                        sCurr
                                        );

                    string sWorkDaySQl = string.Empty;
                    Dictionary<string, object> workDayParams = new Dictionary<string, object>();
                    //Add Query for Working day
                    if (((itemPayhis.Printby == "E") || (itemPayhis.Printby == "DD")) || (itemPayhis.Printby == "CD"))
                    {
                        sWorkDaySQl = "SELECT EMPCODE, SUM(FREQUENCY) WORKINGDAY "
                                    + "FROM P_HTRX WHERE PERIOD = " + DbConn.ParamSyntax + "PERIOD "
                                    + "AND CYCLE IN ('" + itemPayhis.Cycle + "') AND EMPCODE = " + DbConn.ParamSyntax + "EMPCODE "
                                    + "AND PAYCODE = 'BASIC' "
                                    + "GROUP BY EMPCODE ";
                        workDayParams.Add(DbConn.ParamSyntax + "PERIOD", sProcessPeriod);
                        workDayParams.Add(DbConn.ParamSyntax + "EMPCODE", sStaffID);
                    }
                    //Query for Paytype
                    string sPayTypeSQL = string.Empty;
                    Dictionary<string, object> payTypeParams = new Dictionary<string, object>();
                    if (PayrollSession.Country == "MALAYSIA")
                    {
                        if (((itemPayhis.Printby == "E") || (itemPayhis.Printby == "DD")) || (itemPayhis.Printby == "CD"))
                        {
                            sPayTypeSQL = "SELECT EMP_NO, PAY_TYPE PAYTYPE FROM EMPLOYEE WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO "
                                        + "GROUP BY EMP_NO, PAY_TYPE";
                            payTypeParams.Add(DbConn.ParamSyntax + "EMP_NO", sStaffID);
                        }
                    }
                    dtResult = new DataTable();
                    //Get Bank Amount
                    DbConn.FillTable(sBankAmtSQL, false, ref dtResult);

                    DataRow dtYTDSRow = null;
                    DataRow newYTDRow = null;

                    if (isYTDIncluded)
                        dtYTDSRow = ytdTable.Rows.Find(new object[] { sStaffID });
                    if (dtResult != null)
                    {
                        if (dtResult.Rows.Count > 0)
                        {
                            dr["BANK AMOUNT"] = (dtResult.Rows[0]["BANKAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["BANKAMT"]);
                            dBankAmt = (dtResult.Rows[0]["ORIBANKAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["ORIBANKAMT"]);
                        }
                        else
                        {
                            dr["BANK AMOUNT"] = 0;
                            dBankAmt = 0;
                        }
                        if (isYTDIncluded)
                        {
                            if (dtYTDSRow == null)
                            {
                                if (newYTDRow == null)
                                {
                                    newYTDRow = ytdTable.NewRow();
                                    newYTDRow[itemPayhis.fieldname] = sStaffID;
                                }
                                newYTDRow["YTD BANK AMOUNT"] = dr["BANK AMOUNT"];
                                dr["YTD BANK AMOUNT"] = dr["BANK AMOUNT"];
                            }
                            else
                            {
                                dr["YTD BANK AMOUNT"] = (dtYTDSRow["YTD BANK AMOUNT"] == DBNull.Value ? (double)0 + (double)dr["BANK AMOUNT"] : (double)dtYTDSRow["YTD BANK AMOUNT"] + (double)dr["BANK AMOUNT"]);
                                dtYTDSRow["YTD BANK AMOUNT"] = dr["YTD BANK AMOUNT"];
                            }
                        }
                        if ((dBankAmt != 0) && bFoundBankAmt) bFoundBankAmt = false;
                    }

                    //Get Cash Amount
                    dtResult = new DataTable();
                    if (PayrollSession.sMultiCurrency.ToLower() == "multi") sCashAmtSQL = sCashAmtSQL.Replace("TRAN_AMT", "BANK_AMT");
                    DbConn.FillTable(sCashAmtSQL, false, ref dtResult);

                    if (dtResult != null)
                    {
                        if (dtResult.Rows.Count > 0)
                        {
                            dr["CASH AMOUNT"] = (dtResult.Rows[0]["CASHAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["CASHAMT"]);
                            dCashAmt = (dtResult.Rows[0]["ORICASHAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["ORICASHAMT"]);
                        }
                        else
                        {
                            dr["CASH AMOUNT"] = 0;
                            dCashAmt = 0;
                        }
                        if (isYTDIncluded)
                        {
                            if (dtYTDSRow == null)
                            {
                                if (newYTDRow == null)
                                {
                                    newYTDRow = ytdTable.NewRow();
                                    newYTDRow[itemPayhis.fieldname] = sStaffID;
                                }
                                newYTDRow["YTD CASH AMOUNT"] = dr["CASH AMOUNT"];
                                dr["YTD CASH AMOUNT"] = dr["CASH AMOUNT"];
                            }
                            else
                            {
                                dr["YTD CASH AMOUNT"] = (dtYTDSRow["YTD CASH AMOUNT"] == DBNull.Value ? (double)0 + (double)dr["CASH AMOUNT"] : (double)dtYTDSRow["YTD CASH AMOUNT"] + (double)dr["CASH AMOUNT"]);
                                dtYTDSRow["YTD CASH AMOUNT"] = dr["YTD CASH AMOUNT"];
                            }
                        }
                        if ((dCashAmt != 0) && bFoundCashAmt) bFoundCashAmt = false;
                    }

                    //Get Cheq Amount
                    dtResult = new DataTable();
                    if (PayrollSession.sMultiCurrency.ToLower() == "multi") sCheqAmtSQL = sCheqAmtSQL.Replace("TRAN_AMT", "BANK_AMT");
                    DbConn.FillTable(sCheqAmtSQL, false, ref dtResult);

                    if (dtResult != null)
                    {
                        if (dtResult.Rows.Count > 0)
                        {
                            dr["CHEQ AMOUNT"] = (dtResult.Rows[0]["CHEQAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["CHEQAMT"]);
                            dCheqAmt = (dtResult.Rows[0]["ORICHEQAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["ORICHEQAMT"]);
                        }
                        else
                        {
                            dr["CHEQ AMOUNT"] = 0;
                            dCheqAmt = 0;
                        }
                        if (isYTDIncluded)
                        {
                            if (dtYTDSRow == null)
                            {
                                if (newYTDRow == null)
                                {
                                    newYTDRow = ytdTable.NewRow();
                                    newYTDRow[itemPayhis.fieldname] = sStaffID;
                                }
                                newYTDRow["YTD CHEQ AMOUNT"] = dr["CHEQ AMOUNT"];
                                dr["YTD CHEQ AMOUNT"] = dr["CHEQ AMOUNT"];
                            }
                            else
                            {
                                dr["YTD CHEQ AMOUNT"] = (dtYTDSRow["YTD CHEQ AMOUNT"] == DBNull.Value ? (double)0 + (double)dr["CHEQ AMOUNT"] : (double)dtYTDSRow["YTD CHEQ AMOUNT"] + (double)dr["CHEQ AMOUNT"]);
                                dtYTDSRow["YTD CHEQ AMOUNT"] = dr["YTD CHEQ AMOUNT"];
                            }
                        }

                        if ((dCheqAmt != 0) && bFoundCheqAmt) bFoundCheqAmt = false;
                    }

                    //Get Other Amount
                    dtResult = new DataTable();
                    DbConn.FillTable(sOtherAmtSQL, false, ref dtResult);
                    if (dtResult != null)
                    {
                        if (dtResult.Rows.Count > 0)
                        {
                            dr["OTHER AMOUNT"] = (dtResult.Rows[0]["OTHERAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["OTHERAMT"]);
                            dOtherAmt = (dtResult.Rows[0]["ORIOTHERAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["ORIOTHERAMT"]);
                        }
                        else
                        {
                            dr["OTHER AMOUNT"] = 0;
                            dOtherAmt = 0;
                        }
                        if (isYTDIncluded)
                        {
                            if (dtYTDSRow == null)
                            {
                                if (newYTDRow == null)
                                {
                                    newYTDRow = ytdTable.NewRow();
                                    newYTDRow[itemPayhis.fieldname] = sStaffID;
                                }
                                newYTDRow["YTD OTHER AMOUNT"] = dr["OTHER AMOUNT"];
                                dr["YTD OTHER AMOUNT"] = dr["OTHER AMOUNT"];
                            }
                            else
                            {
                                dr["YTD OTHER AMOUNT"] = (dtYTDSRow["YTD OTHER AMOUNT"] == DBNull.Value ? (double)0 + (double)dr["OTHER AMOUNT"] : (double)dtYTDSRow["YTD OTHER AMOUNT"] + (double)dr["OTHER AMOUNT"]);
                                dtYTDSRow["YTD OTHER AMOUNT"] = dr["YTD OTHER AMOUNT"];
                            }
                        }
                        if ((dOtherAmt != 0) && bFoundOtherAmt) bFoundOtherAmt = false;
                    }

                    //Get Work day
                    if (((itemPayhis.Printby == "E") || (itemPayhis.Printby == "DD")) || (itemPayhis.Printby == "CD"))
                    {
                        dtResult = new DataTable();
                        DbConn.FillTable(sWorkDaySQl, DbConn.dbTrans, dtResult, workDayParams);
                        if (dtResult != null)
                        {
                            if (dtResult.Rows.Count > 0)
                            {
                                if (PayrollSession.Country == "MALAYSIA")
                                    dr["FREQUENCY (BASIC)"] = (dtResult.Rows[0]["WORKINGDAY"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["WORKINGDAY"]);
                                else
                                    dr["WORKING DAY"] = (dtResult.Rows[0]["WORKINGDAY"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["WORKINGDAY"]);
                            }
                            else
                            {
                                if (PayrollSession.Country == "MALAYSIA")
                                    dr["FREQUENCY (BASIC)"] = 0;
                                else
                                    dr["WORKING DAY"] = 0;
                            }
                            if (isYTDIncluded)
                            {
                                if (dtYTDSRow == null)
                                {
                                    if (newYTDRow == null)
                                    {
                                        newYTDRow = ytdTable.NewRow();
                                        newYTDRow[itemPayhis.fieldname] = sStaffID;
                                    }
                                    if (PayrollSession.Country == "MALAYSIA")
                                    {
                                        newYTDRow["YTD FREQUENCY (BASIC)"] = dr["FREQUENCY (BASIC)"];
                                        dr["YTD FREQUENCY (BASIC)"] = dr["FREQUENCY (BASIC)"];
                                    }
                                    else
                                    {
                                        newYTDRow["YTD WORKING DAY"] = dr["WORKING DAY"];
                                        dr["YTD WORKING DAY"] = dr["WORKING DAY"];
                                    }
                                }
                                else
                                {
                                    if (PayrollSession.Country == "MALAYSIA")
                                    {
                                        dr["YTD FREQUENCY (BASIC)"] = (dtYTDSRow["YTD FREQUENCY (BASIC)"] == DBNull.Value ? (double)0 + (double)dr["FREQUENCY (BASIC)"] : (double)dtYTDSRow["YTD FREQUENCY (BASIC)"] + (double)dr["FREQUENCY (BASIC)"]);
                                        dtYTDSRow["YTD FREQUENCY (BASIC)"] = dr["YTD FREQUENCY (BASIC)"];
                                    }
                                    else
                                    {
                                        dr["YTD WORKING DAY"] = (dtYTDSRow["YTD WORKING DAY"] == DBNull.Value ? (double)0 + (double)dr["WORKING DAY"] : (double)dtYTDSRow["YTD WORKING DAY"] + (double)dr["WORKING DAY"]);
                                        dtYTDSRow["YTD WORKING DAY"] = dr["YTD WORKING DAY"];
                                    }
                                }
                            }
                        }
                        //Get Pay Type
                        if (PayrollSession.Country == "MALAYSIA")
                        {
                            dtResult = new DataTable();
                            DbConn.FillTable(sPayTypeSQL, DbConn.dbTrans, dtResult, payTypeParams);
                            if (dtResult != null)
                            {
                                if (dtResult.Rows.Count > 0)
                                {
                                    dr["PAY TYPE"] = dtResult.Rows[0]["PAYTYPE"].ToString();
                                }
                            }
                        }
                        //getting employee count
                        if (dr.Table.Columns.Contains("Employee Count_(Employee Count)"))
                            dr["Employee Count"] = dr["Employee Count_(Employee Count)"];
                        else
                            dr["Employee Count"] = "0";
                        if (isYTDIncluded)
                        {
                            if (dtYTDSRow == null)
                            {
                                if (newYTDRow == null)
                                {
                                    newYTDRow = ytdTable.NewRow();
                                    newYTDRow[itemPayhis.fieldname] = sStaffID;
                                }
                                newYTDRow["YTD Employee Count"] = dr["Employee Count"];
                                dr["YTD Employee Count"] = dr["Employee Count"];
                            }
                            else
                            {
                                dr["YTD Employee Count"] = (dtYTDSRow["YTD Employee Count"] == DBNull.Value ? (int)dr["Employee Count"] : (int)dtYTDSRow["YTD Employee Count"] + (int)dr["Employee Count"]);
                                dtYTDSRow["YTD Employee Count"] = dr["YTD Employee Count"];
                            }
                        }
                    }

                    if (dtYTDSRow != null) dtYTDSRow.AcceptChanges(); else if (newYTDRow != null) ytdTable.Rows.Add(newYTDRow);
                }

                //If no amount found, remove column from report
                if (bFoundBankAmt)
                {
                    results.Columns.Remove("BANK AMOUNT");
                    if (isYTDIncluded)
                        results.Columns.Remove("YTD BANK AMOUNT");
                }
                if (bFoundCashAmt)
                {
                    results.Columns.Remove("CASH AMOUNT");
                    if (isYTDIncluded)
                        results.Columns.Remove("YTD CASH AMOUNT");
                }
                if (bFoundCheqAmt)
                {
                    results.Columns.Remove("CHEQ AMOUNT");
                    if (isYTDIncluded)
                        results.Columns.Remove("YTD CHEQ AMOUNT");
                }
                if (bFoundOtherAmt)
                {
                    results.Columns.Remove("OTHER AMOUNT");
                    if (isYTDIncluded)
                        results.Columns.Remove("YTD OTHER AMOUNT");
                }

            }
        }

        public void ComputeSumupTotalByGB1GB2(ref DataTable dtResult, PayhisProfileItem itemPayhis, DataTable dtPeriods, DataTable dtgroupby)
        {
            DataTable dtTemp = new DataTable();
            DataTable dtNew = new DataTable();
            dtNew = dtResult.Clone();
            DataTable dtOri = dtResult.Copy();
            dtResult.Clear();
            foreach (DataRow drGrp in dtgroupby.Rows)
            {
                dtTemp = dtOri.Select("GB1='" + QuoteSqlText(drGrp["GB1"].ToString().Trim())
                        + "' AND GB2='" + QuoteSqlText(drGrp["GB2"].ToString().Trim())
                        + "'").CopyToDataTable();

                foreach (DataRow drPer in dtPeriods.Rows)
                {
                    int index = 0;
                    DataRow drNew = dtNew.NewRow();
                    string sPeriod = drPer["PERIOD"].ToString();
                    double dtotrate = 0;
                    decimal dtotsholrs = 0;

                    foreach (DataColumn dcol in dtTemp.Columns)
                    {
                        if (dcol.DataType == typeof(double)
                            || dcol.DataType == typeof(int)
                            || dcol.DataType == typeof(decimal))
                        {
                            string origColName = dcol.ColumnName.ToString().Trim();
                            if (dcol.ColumnName.Contains("[")) dcol.ColumnName = dcol.ColumnName.Replace("[", "");
                            if (dcol.ColumnName.Contains("]")) dcol.ColumnName = dcol.ColumnName.Replace("]", "");
                            Object sum = dtTemp.Compute("Sum([" + dcol.ColumnName + "])", " PERIOD = '" + sPeriod + "'");
                            dcol.ColumnName = origColName;
                            if (!string.IsNullOrEmpty(sum.ToString()))
                            {
                                if (dcol.DataType == typeof(double))
                                {
                                    drNew[dcol.ColumnName] = Convert.ToDouble(sum);
                                    dtotrate += Convert.ToDouble(sum);
                                }
                                else if (dcol.DataType == typeof(int))
                                    drNew[dcol.ColumnName] = Convert.ToInt32(sum);
                                else if (dcol.DataType == typeof(decimal))
                                {
                                    drNew[dcol.ColumnName] = Convert.ToDecimal(sum);
                                    dtotsholrs += Convert.ToDecimal(sum);
                                }
                            }
                            else
                                drNew[dcol.ColumnName] = 0;
                        }
                        else if (dcol.ColumnName == "PERIOD")
                        {
                            drNew[dcol.ColumnName] = sPeriod;
                        }
                        else
                        {
                            drNew[dcol.ColumnName] = dtTemp.Rows[0][dcol.ColumnName].ToString().Trim();
                        }
                        index++;
                    }
                    if (dtotrate != 0.0 || dtotsholrs != decimal.Zero)
                    {
                        dtNew.Rows.Add(drNew);
                    }
                }
            }
            dtResult = dtNew.Copy();
        }

        public bool GET_DISPLAYPAYITEM(ref DbConnect DbConn, string sTableName, string loginyear)
        {
            string strSQL = "SELECT PAYITEM FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR]='" + QuoteSqlText(loginyear) + "' AND DISPLAY=1";
            if (!DbConn.OpenTable(strSQL, sTableName))
            {
                return false;
            }
                 
            return true;
        }

        public bool PAYITEM_SETUP_BYYEAR_GetAll(ref DbConnect DbConn, string sTableName, string loginyear)
        {
            string strSQL = "SELECT PAYITEM,[DESC],DISPLAY FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR]='" + QuoteSqlText(loginyear) + "'";
            if (!DbConn.OpenTable(strSQL, sTableName))
            {
                return false;
            }
            return true;
        }

        public bool PAYITEM_SETUP_BYYEAR_Reload(ref DbUtil.DbConnect DbConn)
        {
            try
            {
                //These statement is used to fill all pay items with it's year. (This is used to hold all pay items by year.)
                DataTable dtPAYITEM_SETUP_BYYEAR = new DataTable();
                string SQLAllPayItemRecord;
                SQLAllPayItemRecord = "SELECT YEAR,PAYITEM,[DESC],DISPLAY FROM PAYITEM_SETUP_BYYEAR WHERE YEAR='" + LoginSession.Year + "'";
                dtPAYITEM_SETUP_BYYEAR.TableName = "PAYITEM_SETUP_BYYEAR";
                bool bResult = DbConn.FillTable(SQLAllPayItemRecord, DbConn.dbTrans, dtPAYITEM_SETUP_BYYEAR);
                if (!bResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                DbConn.dbDataSet.Tables.Add(dtPAYITEM_SETUP_BYYEAR);

                //These are the query and code is used to merge the payitem from ALLOWNCE, Ppara_OT, Ppara_RD, Ppara_SF
                DataTable dtPAYITEM_CLONE = new DataTable();
                string SQLReloadQuery;
                SQLReloadQuery = "select ALLOW_CODE AS PAYITEM,[DESC]  from ALLOWNCE where [Year]='" + LoginSession.Year + "' AND IS_ACTIVE='T' AND ALLOW_CODE NOT IN ( 'CPFEE', 'CPFER', 'VOLEECPF', 'VOLERCPF') " +
                    "\r\n UNION ALL \r\n select OT_DESC AS PAYITEM, OT_DESC AS[DESC] FROM PPARA_OT where PROFILECODE = 'DEFAULT' " +
                    "\r\n UNION ALL \r\n select RD_DESC AS PAYITEM, RD_DESC AS[DESC] FROM PPARA_RD where PROFILECODE = 'DEFAULT' " +
                    "\r\n UNION ALL \r\n select SHIFT_DESC AS PAYITEM, SHIFT_DESC AS[DESC] FROM PPARA_SF where PROFILECODE = 'DEFAULT' " +
                    "\r\n UNION ALL \r\n select SHIFT_DESC AS PAYITEM, SHIFT_DESC AS[DESC] FROM PPARA_SF where PROFILECODE = 'DEFAULT'";
                bResult = DbConn.FillTable(SQLReloadQuery, DbConn.dbTrans, dtPAYITEM_CLONE);
                if (!bResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                /* PBI:-1526: "Add in" three new pay codes in configuration table under "Pay Item Field Labels"
                 * Absent-C, NPL Day-C & NPL Hr-C
                 * DATE: 2015-12-22*/
                /* PBI:-1526: "Add in" two new pay codes in configuration table under "Pay Item Field Labels"
                 * Absent-L, NPL Day-L & NPL Hr-L
                 * DATE: 2016-04-02*/
                /* PBI:-1526: "Add in" two new pay codes in configuration table under "Pay Item Field Labels"
                 * Absent-N & NPL Day-N
                 * DATE: 2016-06-20*/
                /* PBI:-1526: "Add in" two new pay codes in configuration table under "Pay Item Field Labels"
                 * Absent-O & NPL Day-O
                 * DATE: 2016-09-26*/
                // 20211005  SDF and FWL copy from manage pay period
                DataRow dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Day-C";
                dr["DESC"] = "NPL Day-C";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Hr-C";
                dr["DESC"] = "NPL Hr-C";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "Absent-C";
                dr["DESC"] = "Absent-C";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Day-L";
                dr["DESC"] = "NPL Day-L";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Hr-L";
                dr["DESC"] = "NPL Hr-L";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "Absent-L";
                dr["DESC"] = "Absent-L";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Day-N";
                dr["DESC"] = "NPL Day-N";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "Absent-N";
                dr["DESC"] = "Absent-N";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Day-O";
                dr["DESC"] = "NPL Day-O";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "Absent-O";
                dr["DESC"] = "Absent-O";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                if (dtPAYITEM_CLONE.Select("PAYITEM='SDF'").Count() == 0)
                {
                    dr["PAYITEM"] = "SDF";
                    dr["DESC"] = "SDF";
                    dtPAYITEM_CLONE.Rows.Add(dr);
                }

                dr = dtPAYITEM_CLONE.NewRow();
                if (dtPAYITEM_CLONE.Select("PAYITEM='FWL'").Count() == 0)
                {
                    dr["PAYITEM"] = "FWL";
                    dr["DESC"] = "FWL";
                    dtPAYITEM_CLONE.Rows.Add(dr);
                }
                /* END */

                /* PBI:-2013: "Add volunteer CPFEE and CPFER in Payitem Configuration"
                 * Date : 2016-05-31*/
                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "CPFEE";
                dr["DESC"] = "EMPLOYEE CPF";
                dtPAYITEM_CLONE.Rows.Add(dr);
                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "CPFER";
                dr["DESC"] = "EMPLOYER CPF";
                dtPAYITEM_CLONE.Rows.Add(dr);
                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "VOLCPF_EE";
                dr["DESC"] = "VOL EMPLOYEE CPF";
                dtPAYITEM_CLONE.Rows.Add(dr);
                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "VOLCPF_ER";
                dr["DESC"] = "VOL EMPLOYER CPF";
                dtPAYITEM_CLONE.Rows.Add(dr);
                /* END*/

                //These statement is used to distinct payitem which is contain in dtPAYITEM_CLONE. [We have two tables now to hold payitem :- dtPAYITEM_CLONE and PAYITEM_SETUP_BYYEAR.]                
                DataView view = new DataView(dtPAYITEM_CLONE);
                view.Sort = "PAYITEM";
                DataTable dtCLONE_DISTINCT = new DataTable();
                dtCLONE_DISTINCT = view.ToTable(true, "PAYITEM");
                /* 
                 * PBI : 1926
                 * DATE: 2016-01-05
                 */

                //step 2 will insert all paycode which is not contain in PAYITEM_SETUP_BYYEAR table.
                InsertIntoPAYITEM_SETUP_BYYEAR(ref DbConn, dtPAYITEM_CLONE);

                //Step 3: inserting PAYITEM_SETUP_BYYEAR table data to database.
                bool bResultIsFinal = false;
                FinalInsertIntoDatabase_PAYITEM_SETUP_BYYEAR(ref DbConn, ref bResultIsFinal);
                if (!bResultIsFinal)
                    return false;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }

            return true;
        }

        private void InsertIntoPAYITEM_SETUP_BYYEAR(ref DbUtil.DbConnect DbConn, DataTable dtPAYITEM)
        {
            DataTable dtPAYITEM_SETUP_BYYEAR = DbConn.dbDataSet.Tables["PAYITEM_SETUP_BYYEAR"];
            foreach (DataRow drPAYITEM in dtPAYITEM.Rows)
            {
                DataRow[] dr = dtPAYITEM_SETUP_BYYEAR.Select("PAYITEM='" + drPAYITEM["PAYITEM"].ToString().Trim().Replace("'", "''") + "'");
                // check this paycode is not available
                if (dr.Length == 0)
                {
                    // insert this record:
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add("YEAR", LoginSession.Period.Substring(0, 4));
                    data.Add("PAYITEM", drPAYITEM["PAYITEM"].ToString().Trim());
                    data.Add("DESC", drPAYITEM["DESC"].ToString().Trim());
                    data.Add("DISPLAY", "0");

                    InsertIntoTempDataTable(ref dtPAYITEM_SETUP_BYYEAR, data);
                }
            }
        }

        private void InsertIntoTempDataTable(ref DataTable dtPAYITEM_SETUP_BYYEAR, Dictionary<string, object> parameter)
        {
            if (dtPAYITEM_SETUP_BYYEAR != null)
            {
                DataRow dr = dtPAYITEM_SETUP_BYYEAR.NewRow();
                dr["YEAR"] = parameter["YEAR"].ToString().Trim();
                dr["PAYITEM"] = parameter["PAYITEM"].ToString().Trim();
                dr["DESC"] = parameter["DESC"].ToString().Trim();
                dr["DISPLAY"] = parameter["DISPLAY"].ToString().Trim() == "1";

                dtPAYITEM_SETUP_BYYEAR.Rows.Add(dr);
            }
        }

        private void FinalInsertIntoDatabase_PAYITEM_SETUP_BYYEAR(ref DbUtil.DbConnect DbConn, ref bool bResult)
        {

            string sSQLDeletePAYITEM_SETUP_BYYEARYearly;
            sSQLDeletePAYITEM_SETUP_BYYEARYearly = "DELETE FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR]='" + LoginSession.Year + "'";
            if (!DbConn.ExecuteNonQuery(sSQLDeletePAYITEM_SETUP_BYYEARYearly, true))
            {
                ErrMsg = DbConn.ErrMsg;
                bResult = false;
                return;
            }

            bResult = true;


            Dictionary<string, object> data = new Dictionary<string, object>();
            foreach (DataRow dtRow in DbConn.dbDataSet.Tables["PAYITEM_SETUP_BYYEAR"].Rows)
            {
                data.Add("YEAR", dtRow["YEAR"].ToString().Trim());
                data.Add("PAYITEM", dtRow["PAYITEM"].ToString().Trim());
                data.Add("DESC", dtRow["DESC"].ToString().Trim());
                data.Add("DISPLAY", dtRow["DISPLAY"].ToString().ToUpper().Trim() == "TRUE" ? 1 : 0);
                data.Add("CREATED_BY", "");

                data.Add("CREATED_DATE", GetTodayDateTimeFormat());

                if (!PAYITEM_SETUP_BYYEAR_SaveTable(ref DbConn, false, data))
                {
                    bResult = false;
                    return;
                }

                data.Clear();
            }
        }

        public bool PAYITEM_SETUP_BYYEAR_SaveTable(ref DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string strQuery = "";
            strQuery = "INSERT INTO PAYITEM_SETUP_BYYEAR (YEAR,PAYITEM,[DESC],DISPLAY,CREATED_BY, CREATED_DATE) VALUES ('" + parameter["YEAR"].ToString().Trim() + "', "
                +"'" + (parameter["PAYITEM"].ToString().Trim()).Replace("'", "''") + "', '" + (parameter["DESC"].ToString().Trim()).Replace("'", "''") + "', "
                + "'" + parameter["DISPLAY"].ToString().Trim() + "', '" + parameter["CREATED_BY"].ToString().Trim() + "', '" + parameter["CREATED_DATE"].ToString().Trim() + "')";
            bool bSave = DbConn.ExecuteNonQuery(strQuery, true);
            if (!bSave)
                ErrMsg = DbConn.ErrMsg;
            return bSave;
        }

        public void UpdateWithListObj(ref DbUtil.DbConnect DbConn, List<Allowance> listobj)
        {
            foreach (Allowance obj in listobj)
            {
                Dictionary<string, object> LocationWhere = new Dictionary<string, object>();
                LocationWhere.Add("YEAR", obj.Period.Year);
                LocationWhere.Add("PAYITEM", obj.PayCode.ToString().Trim());

                Dictionary<string, object> Data = new Dictionary<string, object>();
                Data.Add("DISPLAY", obj.Is_Active);
                Data.Add("CREATED_DATE",GetTodayDateTimeFormat());
                Data.Add("CHANGED_BY", "");
                Data.Add("CHANGED_DATE",GetTodayDateTimeFormat());

                string updateQuery = DbConn.PrepareUpdateStatement("PAYITEM_SETUP_BYYEAR", Data, LocationWhere);
                Dictionary<string, object> parametersList = DbConn.GetParamDictionary(Data, LocationWhere, DbConn.ConditionText);

                bool bUpdate = DbConn.ExecuteNonQuery(updateQuery, false, parametersList);
                if (!bUpdate)
                {
                    ErrMsg = DbConn.ErrMsg;
                }
            }
        }

        /// <summary>
        /// Get today date as string
        /// </summary>
        /// <returns></returns>
        public string GetTodayDateTimeFormat()
        {
            string sDate = System.DateTime.Now.Year.ToString() + "/" + System.DateTime.Now.Month.ToString() + "/" + System.DateTime.Now.Day.ToString();
            string sTime = System.DateTime.Now.ToString("HH") + ":" + System.DateTime.Now.Minute.ToString() + ":" + System.DateTime.Now.Second.ToString() + ":" + System.DateTime.Now.Millisecond.ToString();

            return sDate + " " + sTime;
        }

        public string GetSelectedPaycode(bool bWithTrans, ref DbUtil.DbConnect DbConn)
        {
            string selectPayhist = string.Empty;
            string allPayhist = string.Empty;
            DataTable dt_selpayhist = new DataTable();


            allPayhist = "SELECT PAYITEM FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR]='" + LoginSession.Year + "' AND DISPLAY=1 ";

            DbConn.FillTable(allPayhist, bWithTrans, ref dt_selpayhist);
            if (DbConn.ErrMsg != "")
                return null;

            int count = 0;
            foreach (DataRow dr in dt_selpayhist.Rows)
            {
                if (dt_selpayhist.Rows.Count == 1 || count == 0)
                    selectPayhist = dr["PAYITEM"].ToString().Trim().Replace("'", "''");
                else
                    selectPayhist = selectPayhist + "," + dr["PAYITEM"].ToString().Trim().Replace("'", "''");

                count++;
            }

            selectPayhist = selectPayhist.Replace(",", "','");
            
            //CPFEMP added to extract OT only (Fix OT for salary run)
            return "'" + selectPayhist + "','CPFEMP'";
        }

        public bool OpenEmpTableForDetailedPayrollReport(ref DbUtil.DbConnect DbConn, bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis)
        {
            string sqlWhere = string.Empty;
            string sqlWhereEmp = string.Empty;
            string SQLString = string.Empty;

            string sPeriodFrom = itemPayhis.PeriodFrom.Replace("'", "''");
            string sPeriodTo = itemPayhis.PeriodTo.Replace("'", "''");

            SQLString = SQLString + "DECLARE @EMPSERVTABLE AS TABLE \n"
                                        + "( \n"
                                        + "EMP_NO NVARCHAR(12), PERIOD NVARCHAR(6) \n"
                                        + ") \n\n"
                                        + "INSERT INTO @EMPSERVTABLE \n"
                                        + "SELECT EMP_NO, PERIOD FROM ( \n"
                                        + "SELECT EMP_NO, PERIOD, ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PERIOD DESC) AS RN FROM EMPSERV " +
                                        " WHERE PERIOD BETWEEN '" + sPeriodFrom + "' AND '" + sPeriodTo + "'\n"
                                        + ") SUB WHERE RN = 1 \n\n";

            SQLString = SQLString + "DECLARE @BANKPAYMENT AS TABLE ( EMP_NO NVARCHAR(12), BANK_ID NVARCHAR(10), " +
                                        "BANK_NAME NVARCHAR(MAX) ) \n" +
                                        ";WITH BKTRX AS ( \nSELECT * FROM ( \n" +
                                        "SELECT EMP_NO, BANK_ID, PERIOD, TRAN_AMT, BANK_AMT, MAX(PERIOD) OVER (PARTITION BY EMP_NO ) AS MAXPERIOD \n" +
                                        "FROM BANKTRX WHERE PERIOD BETWEEN '" + sPeriodFrom + "' AND '" + sPeriodTo +
                                        "' AND (TRAN_AMT <> 0 OR BANK_AMT <> 0) GROUP BY EMP_NO, BANK_ID, PERIOD, TRAN_AMT, BANK_AMT \n" +
                                        ") B WHERE PERIOD = MAXPERIOD \n) \n\n" +
                                        "INSERT INTO @BANKPAYMENT \n" +
                                        "SELECT EMP_NO, BANK_ID, BankName FROM ( \n" +
                                        "SELECT BKTRX.EMP_NO, BKTRX.BANK_ID, BankMaster.BankName, ROW_NUMBER() OVER (PARTITION BY BKTRX.EMP_NO ORDER BY BKTRX.BANK_ID ) AS RN FROM BKTRX \n" +
                                        "INNER JOIN EMP_BNK ON BKTRX.EMP_NO = EMP_BNK.EMP_NO AND BKTRX.BANK_ID = EMP_BNK.BANK_ID \n" +
                                        "INNER JOIN BANKMASTER ON BKTRX.BANK_ID = BankMaster.BANK_ID AND EMP_BNK.BANK_BRANCH = BANKMASTER.BANK_BRANCH \n" +
                                        ") BKP WHERE BKP.RN = 1 ORDER BY EMP_NO ASC \n\n";


            //displayed employee detailed(start)
            SQLString = SQLString + "SELECT DISTINCT rtrim(EMPLOYEE.EMP_NO)EMP_NO,rtrim(EMPLOYEE.EMP_NAME)EMP_NAME, " +
                " Case When convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103) = '01/01/1900' THEN NULL ELSE convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103) END TERMINATIONDATE," +
                "convert(varchar(12),EMPLOYEE.HIRED_DATE,103)HIRED_DATE,rtrim(B.DEPARTMENT)DEPARTMENT,B.OCCUPATION," +
                "(SELECT [DESC] FROM CODE WHERE CATEGORY = 'OCU' AND CODE = B.OCCUPATION) AS OCCUPATION_DESC,B.PERIOD " +
                "\r\n from EMPLOYEE," +
                " @EMPSERVTABLE TEMP INNER JOIN EMPSERV B ON TEMP.EMP_NO = B.EMP_NO AND TEMP.PERIOD = B.PERIOD " +
                "left outer join CODE C on B.DEPARTMENT=C.CODE and C.CATEGORY='DEP' LEFT JOIN @BANKPAYMENT BKP ON B.EMP_NO = BKP.EMP_NO " +
                (PayrollSession.Country == "SINGAPORE" ? "LEFT JOIN BANKALIAS BA on BKP.BANK_ID = BA.BANK_ID " : "") +
                "where EMPLOYEE.EMP_NO=TEMP.EMP_NO ";

            //convert range input string to valid SQL WHERE Condition String
            sqlWhere = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(), itemPayhis.PeriodTo.Trim());

            sqlWhereEmp = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

            //filter the extra condition selected in viewing Payhistory Records
            if (itemPayhis.EmpNoFrom != "")
                SQLString = SQLString + "AND EMPLOYEE.EMP_NO IN (" + sqlWhereEmp + ") ";

            SQLString = SQLString + " and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayhis.Department +") ";


            // 20160622 for Wage Hide
            string WageHideFlag = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WageHideCondition = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (WageHideFlag == "Y")
            {//hidden
                SQLString = SQLString + " and EMPLOYEE.EMP_NO='' ";
            }
            if (WageHideFlag == "Q")
            {
                SQLString = SQLString + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WageHideCondition + ") ";
            }
            if (WageHideFlag == "N")
            {
                //normal
            }

            EMSGlobal g = new EMSGlobal();
            string UQuery = ReportEngine.UQuery(new Dictionary<string, string> {
                {"EMPLOYEE.COMPANY_CODE", "B.COMPANY"},
                {"EMPLOYEE.COMPANYCODE", "B.COMPANY"}
            });
            SQLString += UQuery;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                SQLString += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

            //This function will return a table allowing sorting and displaying grid. Also, this will extend the existing MultiCurrencyHelper's dataTable.
            bool bResult = MultiCurrencyHelper.OpenTable(DbConn, SQLString, bWithTrans, sTableName);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        public bool OpenTempPaymentTableForDetailedPayrollReport(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sTableName2, PayhisProfileItem itemPayhis)
        {
            BaseAdapter oBaseAdapter = new BaseAdapter();
            bool bResult = false;

            isMultiCurrency = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.sMultiCurrency.Trim().ToLower() == "multi";

            DataTable tabPayment = new DataTable(sTableName);
            tabPayment.Rows.Clear();

            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            if (DbConn.ErrMsg != "")
            {
                return false;
            }

            tabPayment.Columns.Add("ID", typeof(int));
            tabPayment.Columns.Add("EMP_NO", typeof(string));
            tabPayment.Columns.Add("PAYCODE", typeof(string));
            tabPayment.Columns.Add("CPF", typeof(string));
            tabPayment.Columns.Add("TAX", typeof(string));
            tabPayment.Columns.Add("AMOUNT1", typeof(double));
            tabPayment.Columns["AMOUNT1"].DefaultValue = 0;
            tabPayment.Columns.Add("IDSORT", typeof(int));
            tabPayment.Columns.Add("TRANSTYPE");
            tabPayment.Columns.Add("PAYCODE_SORT");
            tabPayment.Columns.Add("INTSORT");

            
            DataColumn[] key = null;
            DataTable tabPayment2 = new DataTable();
            tabPayment2 = tabPayment.Clone();
            tabPayment2.TableName = sTableName2;
            string strSQL = "";
            int g = 1;
            int h = 2;
            int i = 3;
            int j = 4;
            int k = 5;
            int l = 6;
            int m = 7;
            int n = 8;
            int o = 9;
            int p = 10;
            int q = 11;
            int r = 12;
            int s = 13;
            int t = 14;
            int u = 15;
            int v = 16;
            int w = 17;
            int x = 18;
            int y = 19;
            int z = 20;
            int As = 21;
            int by = 22;
            int cc = 23;
            int ci = 24;
            int cl = 25;
            int cs = 26;
            int ct = 27;
            int cw = 28;
            int db = 29;
            int dc = 30;
            int di = 31;
            int dO = 32;
            int dr = 71;
            int ds = 72;
            int dt = 73;

            string sCompany = itemPayhis.Company == null ? null : itemPayhis.Company.Replace("'", "''");
            string sPeriodFrom = itemPayhis.PeriodFrom == null ? null : itemPayhis.PeriodFrom.Replace("'", "''");
            string sPeriodTo = itemPayhis.PeriodTo == null ? null : itemPayhis.PeriodTo.Replace("'", "''");

            strSQL = @"
select P_HTRX.EMPCODE,P_HTRX.PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" + sCompany + @"' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,IS_GROSS,TRANSTYPE,
ISNULL((select distinct RD_STATUS from PPARA_RD,Companies_Countries where CompanyCode = 'ALL' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE and RESTDAY_TYPE=P_HTRX.PAYCODE),0) SORT,
";
            strSQL = strSQL + " P_HTRX.PAYCODE,\r\n P_HTRX.PAYCODE PAYCODE_SORT,\r\n [DESC],\r\n CASE WHEN P_HTRX.PAYCODE='CPFEMP' THEN ISNULL(SUM(A.AMT_E),0) ELSE ISNULL(SUM(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @"), 0) END AMT_EE,  CASE WHEN P_HTRX.PAYCODE = 'CPFEMP' THEN ISNULL(SUM(A.AMT_R),0) ELSE ISNULL(SUM(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + @") ,0) END AMT_ER ";

            strSQL = strSQL + " FROM EMPLOYEE,P_HTRX \r\nleft outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) \r\n LEFT JOIN\r\n (SELECT T1.EMPCODE,T1.CYCLE,T1.PERIOD,\r\n CASE WHEN ISNULL(" + Query.Decrypt("T1.AMT_EE", PayrollSession.IsEncrypt) + @",0) >= 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_EE", PayrollSession.IsEncrypt) + @",0) - ISNULL(" + Query.Decrypt("T2.AMT_EE", PayrollSession.IsEncrypt) + @",0))
 WHEN ISNULL(" + Query.Decrypt("T1.AMT_EE", PayrollSession.IsEncrypt) + @",0) < 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_EE", PayrollSession.IsEncrypt) + @",0) + ISNULL(" + Query.Decrypt("T2.AMT_EE", PayrollSession.IsEncrypt) + @",0))
 ELSE 0 END AS AMT_E, 
 CASE WHEN ISNULL(" + Query.Decrypt("T1.AMT_ER", PayrollSession.IsEncrypt) + @",0) >= 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_ER", PayrollSession.IsEncrypt) + @",0) - ISNULL(" + Query.Decrypt("T2.AMT_ER", PayrollSession.IsEncrypt) + @",0))
 WHEN ISNULL(" + Query.Decrypt("T1.AMT_ER", PayrollSession.IsEncrypt) + @",0) < 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_ER", PayrollSession.IsEncrypt) + @",0) + ISNULL(" + Query.Decrypt("T2.AMT_ER", PayrollSession.IsEncrypt) + @",0))
 ELSE 0 END AS AMT_R
 FROM P_HTRX T1 FULL OUTER JOIN
 P_HTRX T2 ON T1.empcode = T2.EMPCODE and T1.PERIOD = T2.PERIOD and T1.cycle = T2.cycle
 WHERE T1.PAYCODE = 'CPFEMP' AND T2.PAYCODE = 'VOLCPF' AND (T1.TRIAL_RUN <> 'T' OR T1.TRIAL_RUN IS NULL) AND (T2.TRIAL_RUN <> 'T' OR T2.TRIAL_RUN IS NULL))A ON A.EMPCODE = P_HTRX.EMPCODE AND A.CYCLE = P_HTRX.CYCLE AND A.PERIOD=P_HTRX.PERIOD ";

            strSQL = strSQL + " where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' and P_HTRX.CYCLE in('" + EscapeSqlLiteralList(itemPayhis.Cycle) + "') \r\n";

            strSQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nAND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE','JHT_EE','JHT_ER', 'BONUS_PCB_WAGE', 'PCB_WAGE', 'TAX_WAGE_BONUS') ";

            string strPeriodRange = string.Empty;  //Period Limit
            string strEmpListUserSelect = string.Empty; // Employee List selected by user in UI
            strPeriodRange = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(), itemPayhis.PeriodTo.Trim());
            strEmpListUserSelect = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

            strSQL = strSQL + "AND EMPLOYEE.EMP_NO IN (" + strEmpListUserSelect + ") ";
            strSQL = strSQL + " and P_HTRX.DEPARTMENT IN (" + itemPayhis.Department + ") ";
            string isWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string wQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (isWageHide == "Y")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO='' ";
                SQLForCount = SQLForCount + " and EMPLOYEE.EMP_NO='' ";
            }
            if (isWageHide == "Q")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wQuery + ") ";
                SQLForCount = SQLForCount + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wQuery + ") ";
            }
            if (isWageHide == "N")
            {
            }
            strSQL = strSQL + ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

            strSQL = strSQL + " GROUP BY P_HTRX.EMPCODE,P_HTRX.PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,ALLOWNCE.IS_GROSS,P_HTRX.PAYCODE,P_HTRX.TRANSTYPE,ALLOWNCE.[DESC]";

            strSQL = strSQL + " order by EMPCODE";

            bool bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "TEMP");
            if (!bOpenTable) { ErrMsg = DbConn.ErrMsg; return false; }

            DataTable dtbTEMP = new DataTable("TEMP");
            dtbTEMP = ReportEngine.Sorting_PayHistory_DetailedPayroll(DbConn.dbDataSet.Tables["TEMP"], "PAYCODE_SORT");
            DbConn.dbDataSet.Tables.Remove("TEMP");
            DbConn.dbDataSet.Tables.Add(dtbTEMP);

            strSQL = @"select OT_DESC,IS_FUND,IS_TAX from PPARA_OT,Companies_Countries 
where CompanyCode = '" + sCompany + @"'  and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE ";
            bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_OT");

            strSQL = @"select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  
where CompanyCode = '" + sCompany + @"'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
            bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_SF");


            strSQL = @"select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  
where CompanyCode = '" + sCompany + @"'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
            bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_SF");



            if (PayrollSession.Country == "SINGAPORE")
            {
                strSQL = @"select RD_DESC,RESTDAY_DESC,RESTDAY_FUND,RESTDAY_TAX,RESTDAY_TYPE,RD_STATUS from PPARA_RD,Companies_Countries 
where CompanyCode = '" + sCompany + @"'  and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ";



                bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_RD");

                if (DbConn.dbDataSet.Tables["PPARA_RD"].Rows.Count == 0)
                {
                    DbConn.ErrMsg = "There is no data in [PPARA_RD] Table. Please contact support for assistance.";
                    return false;
                }
            }

            Dictionary<string, string> dictTableExists = new Dictionary<string, string>();
            dictTableExists.Add("PPARA_LV", "PPARA_LV");
            string strTableError = string.Empty;
            bool bIsPPARA_LV = ReportEngine.AreTableAndDataExists(dictTableExists, ref strTableError, ref DbConn);

            if (bIsPPARA_LV)
            {
                strSQL = @"select NPLCODE,IS_FUND from PPARA_LV,Companies_Countries 
where CompanyCode = '" + sCompany + @"'  and PPARA_LV.PROFILECODE=Companies_Countries.PROFILECODE ";



                bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_LV");

                if (DbConn.dbDataSet.Tables["PPARA_LV"].Rows.Count == 0)
                {
                    DbConn.ErrMsg = "There is no data in [PPARA_LV] Table. Please contact support for assistance.";
                    return false;
                }



            }

            strSQL = @"
SELECT RESTDAY_FUND,RESTDAY_TAX,MVC FROM PAYPARA1
WHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='" + sCompany + "')";

            bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_RS");

            string strMVC = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["MVC"].ToString().Trim() : null;



            CompanynameAdapter oCompanynameAdapter = new CompanynameAdapter();

            key = new DataColumn[2];
            key[0] = tabPayment.Columns["EMP_NO"];
            key[1] = tabPayment.Columns["PAYCODE_SORT"];
            tabPayment.PrimaryKey = key;

            key = new DataColumn[2];
            key[0] = tabPayment2.Columns["EMP_NO"];
            key[1] = tabPayment2.Columns["PAYCODE_SORT"];

            tabPayment2.PrimaryKey = key;
            DataRow[] foundRow;
          



            if (DbConn.dbDataSet.Tables["TEMP"].Rows.Count > 0)
            {

                foreach (DataRow Tn in DbConn.dbDataSet.Tables["TEMP"].Rows)
                {
                    if (itemPayhis.IsPPARA_LV)
                    {
                        if (Tn["TRANSTYPE"].ToString().Trim().ToUpper() == "ALLOW" && DbConn.dbDataSet.Tables["PPARA_LV"].Select("NPLCODE ='" + Tn["PAYCODE_SORT"].ToString().Trim().Replace("'", "''") + "'").Count() > 0)
                            Tn["PAYCODE_SORT"] = Tn["PAYCODE_SORT"].ToString().Trim() + "_ALLOW";

                    }
                    else
                    {
                        if (Tn["TRANSTYPE"].ToString().Trim().ToUpper() == "ALLOW" && (Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-C" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-L" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-N" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-O" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-C" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-L" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-N" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-O" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL HR-C" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL HR-L"))
                            Tn["PAYCODE_SORT"] = Tn["PAYCODE_SORT"].ToString().Trim() + "_ALLOW";
                    }

                    string strPAYCODE_SORT = Tn["PAYCODE_SORT"].ToString().Trim();
                    string strINTSORT = Tn["INTSORT"].ToString().Trim();
                    string strPERIOD = Tn["PERIOD"].ToString().Trim();
                    int iyear = 1;

                    string strTRANSTYPE = Tn["TRANSTYPE"].ToString().Trim();
                    string strEMPCODE = Tn["EMPCODE"].ToString().Trim();
                    string strPAYCODE = Tn["PAYCODE"].ToString().Trim();
                    string strIS_FUND = Tn["IS_FUND"].ToString().Trim();
                    string strIS_TAX = Tn["IS_TAX"].ToString().Trim();
                    double strAMT_EE = Tn["AMT_EE"].ToString().Trim() == "" ? 0 : Double.Parse(Tn["AMT_EE"].ToString().Trim());
                    double strAMT_ER = Tn["AMT_ER"].ToString().Trim() == "" ? 0 : Double.Parse(Tn["AMT_ER"].ToString().Trim());


                    if (strPAYCODE == "HOURLY_RATE" || strPAYCODE == "NPL_AMT" || strPAYCODE == "SHIFTAMT" || strPAYCODE == "ABSENT_AMT" || strPAYCODE == "LATENESS_AMT" || strPAYCODE == "ANLV_YTD" || strPAYCODE == "SICKLV_YTD" || strPAYCODE == "TOTAL_NPL"
                        || strPAYCODE == "DAILY_RATE" || strPAYCODE == "OTAMT" || strPAYCODE == "BANKAMT" || strPAYCODE == "CASHAMT" || strPAYCODE == "CHEQAMT" || strPAYCODE == "TOTAL_BONUS" || strPAYCODE == "RESTAMT" || strPAYCODE == "HOURLY_RATE" || strPAYCODE == "DAILY_RATE" || strPAYCODE == "TOTAL_ALLOWANCE" || strPAYCODE == "TOTAL_DEDUCTION" || (strPAYCODE == "BASICNVC" || strPAYCODE == "NVC") && (string.IsNullOrEmpty(strMVC) || strMVC == "0") || strPAYCODE == "TAX_WAGE_NORMAL" || strPAYCODE == "TOTAL_SOCSO_WAGE" || strPAYCODE == "TOTAL_TAX_WAGE" || strPAYCODE == "TOTAL_EIS_WAGE")
                    {

                    }
                    else
                    {
                        strPAYCODE = Tn["DESC"].ToString().Trim() == "" || strTRANSTYPE != "ALLOW" ? strPAYCODE.Trim().Replace('_', ' ').ToUpper() : Tn["DESC"].ToString().Trim();

                        PayhisProfileItem itemPayhisRep = new PayhisProfileItem();

                        itemPayhisRep.EmpNo = strEMPCODE;

                        foundRow = DbConn.dbDataSet.Tables["PPARA_OT"].Select("OT_DESC ='" + Tn["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                        DataRow[] foundRowShift = DbConn.dbDataSet.Tables["PPARA_SF"].Select("SHIFT_DESC ='" + Tn["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");

                        DataRow[] foundRowNPL = null;
                        if (itemPayhis.IsPPARA_LV)
                        {
                            foundRowNPL = DbConn.dbDataSet.Tables["PPARA_LV"].Select("NPLCODE ='" + Tn["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                        }
                        if (foundRow.Length != 0)
                        {

                            itemPayhisRep.CPF = foundRow == null || (foundRow.Length == 0) ? "" : foundRow[0]["IS_FUND"].ToString();
                            itemPayhisRep.Tax = foundRow == null || (foundRow.Length == 0) ? "" : foundRow[0]["IS_TAX"].ToString();

                        }
                        else if (foundRowShift.Length != 0)
                        {
                            itemPayhisRep.CPF = foundRowShift == null || (foundRowShift.Length == 0) ? "" : foundRowShift[0]["IS_FUND"].ToString();
                            itemPayhisRep.Tax = foundRowShift == null || (foundRowShift.Length == 0) ? "" : foundRowShift[0]["IS_TAX"].ToString();
                        }
                        else if (foundRowNPL != null && foundRowNPL.Length != 0)
                        {
                            itemPayhisRep.CPF = foundRowNPL == null || (foundRowNPL.Length == 0) ? "" : foundRowNPL[0]["IS_FUND"].ToString();
                            itemPayhisRep.Tax = strIS_TAX;
                            itemPayhisRep.IsPPARA_LV = true;
                        }

                        else if (PayrollSession.Country == "SINGAPORE" && strTRANSTYPE == "RESTDAY")
                        {

                            foundRow = DbConn.dbDataSet.Tables["PPARA_RD"].Select("RESTDAY_TYPE ='" + Tn["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");

                            if (foundRow.Length != 0)
                            {
                                itemPayhisRep.CPF = foundRow == null || (foundRow.Length == 0) ? strPAYCODE : foundRow[0]["RESTDAY_FUND"].ToString();
                                itemPayhisRep.Tax = foundRow == null || (foundRow.Length == 0) ? strPAYCODE_SORT : foundRow[0]["RESTDAY_TAX"].ToString();
                            }
                        }

                        else if (!itemPayhis.IsPPARA_LV && (strPAYCODE.Trim() == "NPL DAY-L" || strPAYCODE.Trim() == "NPL HR-L" || strPAYCODE.Trim() == "ABSENT-L" || strPAYCODE.Trim() == "NPL DAY-O" || strPAYCODE.Trim() == "ABSENT-O"))
                        {
                            itemPayhisRep.CPF = "A";
                            itemPayhisRep.Tax = strIS_TAX;
                        }
                        else
                        {
                            itemPayhisRep.CPF = strIS_FUND;
                            itemPayhisRep.Tax = strIS_TAX;
                        }

                        //Default for CPFEMP is_fund = 'O'
                        itemPayhisRep.CPF2 = "O";

                        if (PayrollSession.Country == "SINGAPORE" && strTRANSTYPE == "RESTDAY")
                        {
                            DataView dv = DbConn.dbDataSet.Tables["PPARA_RD"].DefaultView;
                            dv.RowFilter = "RESTDAY_TYPE ='" + Tn["PAYCODE"].ToString().Trim().Replace("'", "''") + "'";
                            if (dv.Count > 0)
                            {
                                itemPayhisRep.Paycode = dv == null || (dv.Count <= 0) ? strPAYCODE : dv[0]["RD_DESC"].ToString();
                                itemPayhisRep.PAYCODE_SORT = dv == null || dv.Count <= 0 ? strPAYCODE_SORT : dv[0]["RD_DESC"].ToString();
                                itemPayhisRep.INTSORT = (int.Parse(strINTSORT) + int.Parse(Tn["SORT"].ToString())).ToString();
                                itemPayhisRep.Sort = 4 + int.Parse(Tn["SORT"].ToString());

                            }
                        }
                        else
                        {
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.PAYCODE_SORT = strPAYCODE_SORT;
                            itemPayhisRep.INTSORT = strINTSORT;
                        }

                        itemPayhisRep.Transtype = strTRANSTYPE;

                        itemPayhisRep.Tax2 = strTRANSTYPE == "ABSENT" ? "1" : Tn["IS_TAX2"].ToString().Trim();

                        itemPayhisRep.Printby = itemPayhis.Printby;

                        if (!((strPAYCODE.ToUpper().Contains("BONUSP") && (strPAYCODE_SORT.Contains("CURRYEAR") || strPAYCODE_SORT.Contains("NEXTYEAR"))) || strPAYCODE == "FWL" || strPAYCODE == "ANLV BAL" ||
                                strPAYCODE == "TOTAL CPF" || strPAYCODE == "TOTAL EPF" || strPAYCODE == "TOTAL EIS" || strPAYCODE == "TOTAL SOCSO" || strTRANSTYPE == "OVERTIME" ||
                                (strTRANSTYPE.Length > 3 && strTRANSTYPE.Substring(0, 3) == "NPL") || strAMT_EE == 0)
                                || strPAYCODE == "GROSS WAGE" || strPAYCODE == "NETT WAGE" || strPAYCODE == "BASIC")
                        {


                            if (strPAYCODE == "BASIC")
                            {
                                itemPayhisRep.Paycode = "BASIC SALARY";
                                itemPayhisRep.Sort = g;
                                itemPayhisRep.Tax2 = "1";
                            }
                            else if (strPAYCODE == "GROSS WAGE")
                            {
                                itemPayhisRep.Paycode = "GROSS WAGES";
                                itemPayhisRep.Sort = z;
                            }
                            else if (strPAYCODE == "EIS WAGE")
                            {
                                itemPayhisRep.Paycode = "EIS WAGE";
                                itemPayhisRep.Sort = As;
                            }
                            else if (strPAYCODE == "CPF WAGE" || strPAYCODE == "EPF WAGE")
                            {
                                itemPayhisRep.Paycode = PayrollSession.Country == "INDONESIA" ? "TAXABLE INCOME" : strPAYCODE == "CPF WAGE" ? "CPF WAGES" : strPAYCODE;
                                itemPayhisRep.Sort = by;
                            }
                            else if (strPAYCODE == "NETT WAGE")
                            {
                                itemPayhisRep.Paycode = "NETT WAGES";
                                itemPayhisRep.Sort = dc;
                            }
                            else if (strPAYCODE == "CPFEMP")
                            {
                                itemPayhisRep.Paycode = PayrollSession.Country == "INDONESIA" ? "EMPLOYEE JHT" : "EMPLOYEE CPF";
                                itemPayhisRep.PAYCODE_SORT = "CPFEE";
                                itemPayhisRep.Sort = n;
                            }
                            else if (strPAYCODE == "EIS EMP")
                            {
                                itemPayhisRep.Paycode = "EMPLOYEE EIS";
                                itemPayhisRep.Sort = cc;
                            }
                            else if (strPAYCODE == "EPF EMP")
                            {
                                itemPayhisRep.Paycode = "EMPLOYEE EPF";
                                itemPayhisRep.Sort = n;
                            }
                            else if (strPAYCODE == "SOCSO EMP")
                            {
                                itemPayhisRep.Paycode = "EMPLOYEE SOCSO";
                                itemPayhisRep.Sort = r;
                            }
                            else if (strPAYCODE == "EPFVOL EMP")
                            {
                                itemPayhisRep.Paycode = "EMPLOYEE EPF VOL";
                                itemPayhisRep.Sort = o;
                            }
                            else
                            {
                                if (strPAYCODE == "NIGHT SHIFT") itemPayhisRep.Tax2 = "1";
                                itemPayhisRep.Sort = PayrollSession.Country == "SINGAPORE" && strTRANSTYPE == "RESTDAY" ? itemPayhisRep.Sort : k;
                            }
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            if (strPAYCODE != "BASICNVC" && strPAYCODE != "VOLCPF" && strPAYCODE != "JKN" && strPAYCODE != "JMP" && strPAYCODE != "JKK" && strPAYCODE != "JKM" && strPAYCODE != "JPK")
                                UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);

                            if (PayrollSession.Country == "INDONESIA")
                            {
                                if (strPAYCODE == "JKN")
                                {
                                    itemPayhisRep.Paycode = "EMPLOYEE JKN";
                                    itemPayhisRep.Sort = n;
                                    UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);
                                }
                                if (strPAYCODE == "JMP")
                                {
                                    itemPayhisRep.Paycode = "EMPLOYEE JP";
                                    itemPayhisRep.Sort = n;
                                    UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);
                                }
                            }


                        }

                        // insert OT OR NPL
                        bool flag = false;

                        if (strTRANSTYPE == "OVERTIME" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.Sort = h;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);
                            flag = true;
                        }

                        if (strTRANSTYPE.Length >= 3 && strTRANSTYPE.Substring(0, 3) == "NPL" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.Sort = l;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            itemPayhisRep.Tax2 = "1";
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);
                            flag = true;
                        }

                        //insert VOLCPF part under CPF layer (EE)
                        if (strPAYCODE == "VOLCPF" && PayrollSession.Country == "SINGAPORE" && strAMT_EE != 0)
                        {
                            itemPayhisRep.PAYCODE_SORT = "VOLCPF_EE";
                            itemPayhisRep.Paycode = "EMPLOYEE VOL CPF";
                            itemPayhisRep.Sort = o;
                            itemPayhisRep.Amount = strAMT_EE * (-1);


                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);
                            flag = true;
                        }

                        //insert VOLCPF under employer's layer (ER)
                        if (strPAYCODE == "VOLCPF" && PayrollSession.Country == "SINGAPORE" && strAMT_ER != 0)
                        {
                            itemPayhisRep.PAYCODE_SORT = "VOLCPF_ER";
                            itemPayhisRep.Paycode = "EMPLOYER VOL CPF";
                            itemPayhisRep.Sort = q;
                            itemPayhisRep.Amount = strAMT_ER;

                            itemPayhisRep.TotalAmount = strAMT_ER;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        if ((strPAYCODE == "TOTAL CPF" || strPAYCODE == "TOTAL EPF") && PayrollSession.Country != "INDONESIA" && strAMT_EE != 0)
                        {
                            if (PayrollSession.Country == "MALAYSIA")
                            {
                                foundRow = DbConn.dbDataSet.Tables["TEMP"].Select("PAYCODE='EPFVOL EMP' AND PERIOD='" + strPERIOD + "'");
                            }
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.Sort = db;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        if (strPAYCODE == "TOTAL EIS" && PayrollSession.Country == "MALAYSIA" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.Sort = db;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        if (strPAYCODE == "TOTAL SOCSO" && PayrollSession.Country == "MALAYSIA" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.Sort = db;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        if (strPAYCODE == "FWL" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = PayrollSession.Country == "INDONESIA" ? "FUNCTION" : "FWL";
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            itemPayhisRep.Sort = t;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        if (strPAYCODE == "ANLV BAL" && strAMT_EE != 0)
                        {
                            if (PayrollSession.Customize_Company == "STE")
                                itemPayhisRep.Paycode = "TAL Medisave";
                            else
                                itemPayhisRep.Paycode = "MSO";


                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            itemPayhisRep.Sort = u;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        if ((strPAYCODE == "SDF" || strPAYCODE == "HRD") && strAMT_ER != 0)
                        {

                            itemPayhisRep.Paycode = PayrollSession.Country == "INDONESIA" ? "JAMINAN KESEHATAN JST" : strPAYCODE;
                            itemPayhisRep.Amount = strAMT_ER;
                            itemPayhisRep.TotalAmount = strAMT_ER;
                            itemPayhisRep.Sort = s;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }


                        if (strPAYCODE == "CPFEMP")
                        {
                            if (strAMT_ER != 0)
                            {
                                itemPayhisRep.Paycode = PayrollSession.Country == "INDONESIA" ? "EMPLOYER JHT" : "EMPLOYER CPF";
                                itemPayhisRep.PAYCODE_SORT = "CPFER";
                                itemPayhisRep.Amount = strAMT_ER;
                                itemPayhisRep.Sort = p;
                                itemPayhisRep.TotalAmount = strAMT_ER;
                                UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                                flag = true;
                            }
                        }

                        if (strPAYCODE == "NVC" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = "MVC$";
                            itemPayhisRep.Sort = v;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                        }

                        if (strPAYCODE == "BASICNVC" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = "BASICNVC$";
                            itemPayhisRep.Sort = w;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                        }

                        // Singapore Bonus 1/12 Current Year
                        if (strPAYCODE.ToUpper().Contains("BONUSP") && (strPAYCODE_SORT.Contains("CURRYEAR") || strPAYCODE_SORT.Contains("NEXTYEAR")) && strAMT_EE != 0)
                        {
                            itemPayhisRep.Sort = itemPayhisRep.PAYCODE_SORT.Contains("CURRYEAR") ? dt : ds;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                        }


                    }
                }
            }

            strSQL = string.Empty;

            // -------------CPF Part  --------------
            // ORDDINARY WAGES
            strSQL = strSQL + @"select EMP_CODE,PERIOD,SUM(CPFOWWAGE)CPFOWWAGE,SUM(TOTALALLOWANCE)TotalAllowance,SUM(CPFAWWAGE)CPFAWWAGE,
SUM(ACTUAL_AW_PAID)ACTUAL_AW_PAID,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE
 FROM (SELECT DISTINCT a.EMP_CODE,P_HTRX.PERIOD,ISNULL(" + Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + @" ,0) CPFOWWAGE, 
ISNULL((select ISNULL(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" ,0) from P_HTRX P where P.EMPCODE=P_HTRX.EMPCODE 
AND P.PERIOD=P_HTRX.PERIOD and P.CYCLE=P_HTRX.CYCLE and P.PAYCODE='TOTAL_ALLOWANCE' and P.TRIAL_RUN=P_HTRX.TRIAL_RUN),0) TotalAllowance,
ISNULL(" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + @",0) CPFAWWAGE, ISNULL(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @" ,0) ACTUAL_AW_PAID, '' IS_FUND, '' IS_TAX,a.CYCLE,DEPARTMENT,COSTCENTER,COMPANY,P_HTRX.CATEGORY,EMPLOYEE.OCCUPATION_CODE from EMPLOYEE,YTDEMPL a,P_HTRX left outer join EMP_ALW c ON P_HTRX.PAYCODE=c.ALLOW_CODE and P_HTRX.EMPCODE=c.EMP_NO where a.CYCLE=P_HTRX.CYCLE and a.PERIOD = P_HTRX.PERIOD and a.EMP_CODE=P_HTRX.EMPCODE and EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " + (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "") + "and P_HTRX.PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' ";
            strSQL = strSQL + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";
            strSQL = strSQL + "AND P_HTRX.CYCLE IN ('" + EscapeSqlLiteralList(itemPayhis.Cycle) + "')\r\n";
            strSQL = strSQL + "AND P_HTRX.EMPCODE IN (" + strEmpListUserSelect + ") ";
            strSQL = strSQL + " and P_HTRX.DEPARTMENT IN (" + itemPayhis.Department + ") ";
            if (isWageHide == "Y")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO='' ";
            }
            if (isWageHide == "Q")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wQuery + ") ";
            }
            if (isWageHide == "N")
            {
            }
            strSQL = strSQL + ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });
            strSQL = strSQL + ")A GROUP BY EMP_CODE,PERIOD,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE";

            bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "TEMP1");
            foundRow = null;
            foreach (DataRow An in DbConn.dbDataSet.Tables["TEMP1"].Rows)
            {
                PayhisProfileItem itemPayhisRep = new PayhisProfileItem();
                string strPERIOD = An["PERIOD"].ToString();
                int iyear = 1;

                foundRow = tabPayment.Select("EMP_NO='" + itemPayhisRep.EmpNo + "' and PAYCODE='NETT WAGES'");

                itemPayhisRep.EmpNo = An["EMP_CODE"].ToString().Trim();
                itemPayhisRep.Paycode = "CPF Ordinary Wages".ToUpper().Trim();
                itemPayhisRep.PAYCODE_SORT = "CPF Ordinary Wages".ToUpper().Trim();
                itemPayhisRep.CPF = An["IS_FUND"].ToString().Trim();
                string strIS_TAX = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Tax = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Amount = Double.Parse(An["CPFOWWAGE"].ToString());
                itemPayhisRep.TotalAmount = Double.Parse(An["CPFOWWAGE"].ToString());
                itemPayhisRep.Sort = x;

                itemPayhisRep.Printby = itemPayhis.Printby;
                if (foundRow.Length != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["TotalAllowance"].ToString()) > 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["CPFOWWAGE"].ToString()) != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);

                itemPayhisRep.EmpNo = An["EMP_CODE"].ToString().Trim();
                itemPayhisRep.Paycode = "CPF Additional Wages".ToUpper().Trim();
                itemPayhisRep.PAYCODE_SORT = "CPF Additional Wages".ToUpper().Trim();
                itemPayhisRep.CPF = An["IS_FUND"].ToString().Trim();
                itemPayhisRep.Tax = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Amount = Double.Parse(An["CPFAWWAGE"].ToString());
                itemPayhisRep.TotalAmount = Double.Parse(An["CPFAWWAGE"].ToString());
                itemPayhisRep.Sort = y;

                itemPayhisRep.Printby = itemPayhis.Printby;
                if (foundRow.Length != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["TotalAllowance"].ToString()) > 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["CPFAWWAGE"].ToString()) != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);

                double Earned_CPFOW;
                if (Double.Parse(An["CPFOWWAGE"].ToString()) > GetCPFParameter(An["PERIOD"].ToString().Trim()))
                    Earned_CPFOW = GetCPFParameter(An["PERIOD"].ToString().Trim());
                else
                    Earned_CPFOW = Double.Parse(An["CPFOWWAGE"].ToString());

                itemPayhisRep.EmpNo = An["EMP_CODE"].ToString().Trim();
                itemPayhisRep.Paycode = "Earned CPF Ordinary Wages".ToUpper().Trim();
                itemPayhisRep.PAYCODE_SORT = "Earned CPF Ordinary Wages".ToUpper().Trim();
                itemPayhisRep.CPF = An["IS_FUND"].ToString().Trim();
                itemPayhisRep.Tax = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Amount = Earned_CPFOW;
                itemPayhisRep.TotalAmount = Earned_CPFOW;
                itemPayhisRep.Sort = cl;
                itemPayhisRep.Printby = itemPayhis.Printby;

                if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && foundRow.Length != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["TotalAllowance"].ToString()) > 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["CPFOWWAGE"].ToString()) != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);

                //add Earned CPF AW
                itemPayhisRep.EmpNo = An["EMP_CODE"].ToString().Trim();
                itemPayhisRep.Paycode = "Earned CPF Additional Wages".ToUpper().Trim();
                itemPayhisRep.PAYCODE_SORT = "Earned CPF Additional Wages".ToUpper().Trim();
                itemPayhisRep.CPF = An["IS_FUND"].ToString().Trim();
                itemPayhisRep.Tax = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Amount = Double.Parse(An["ACTUAL_AW_PAID"].ToString());
                itemPayhisRep.TotalAmount = Double.Parse(An["ACTUAL_AW_PAID"].ToString());
                itemPayhisRep.Sort = cs;
                itemPayhisRep.Printby = itemPayhis.Printby;
                if (foundRow.Length != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["TotalAllowance"].ToString()) > 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["ACTUAL_AW_PAID"].ToString()) != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);

                //add cpfwages OW + AW
                itemPayhisRep.EmpNo = An["EMP_CODE"].ToString().Trim();
                itemPayhisRep.Paycode = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                itemPayhisRep.PAYCODE_SORT = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                itemPayhisRep.CPF = An["IS_FUND"].ToString().Trim();
                itemPayhisRep.Tax = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Amount = Double.Parse(An["ACTUAL_AW_PAID"].ToString()) + Earned_CPFOW;
                itemPayhisRep.TotalAmount = Double.Parse(An["ACTUAL_AW_PAID"].ToString()) + Earned_CPFOW;
                itemPayhisRep.Sort = ct;
                itemPayhisRep.Printby = itemPayhis.Printby;
                if (foundRow.Length != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["TotalAllowance"].ToString()) > 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["ACTUAL_AW_PAID"].ToString()) != 0 || Double.Parse(An["CPFOWWAGE"].ToString()) != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);

            }

            DataTable tempTable = new DataTable(sTableName);
            DataView dv1 = new DataView(tabPayment);

            dv1.Sort = "INTSORT,PAYCODE";

            tempTable = dv1.ToTable();

            DataTable tempTable2 = new DataTable(sTableName2);
            DataView dv2 = new DataView(tabPayment2);

            dv2.Sort = "IDSORT";

            tempTable2 = dv2.ToTable();

            DbConn.dbDataSet.Tables.Add(tempTable);
            DbConn.dbDataSet.Tables.Add(tempTable2);

            return bOpenTable;
        }

        public void UpdateRecordForDetailedPayrollReport(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn, bool isGrpByCompany)
        {
            // Both branches do the same update. The flag only chooses which overload runs.
            if (!isGrpByCompany)
                UpdateRecordForDetailedPayrollReport(itmPayhisProfile, dts, iColumn);
            else
            {
                string sColumnName = "AMOUNT" + iColumn.ToString();
                string sPaycodeSortChar = string.Empty;
                sPaycodeSortChar = itmPayhisProfile.PAYCODE_SORT.Trim();
                // Rows.Find needs a primary key of exactly two columns, in this order: employee
                // number, then PAYCODE_SORT. Without it Find throws.
                DataRow dr = dts.Rows.Find(new string[] { itmPayhisProfile.EmpNo, sPaycodeSortChar });

                if (dr != null)
                {
                    // A blank cell counts as 0. Otherwise the stored text must parse as a double
                    // under the current culture.
                    double totalAmt = dr[sColumnName].ToString().Trim() == "" ? 0 : double.Parse(dr[sColumnName].ToString().Trim());
                    // Repeated items for the same employee and PAYCODE_SORT add into one AMOUNTn
                    // cell. TRANSTYPE and INTSORT keep the last item's values.
                    dr[sColumnName] = totalAmt + itmPayhisProfile.Amount;
                    dr["TRANSTYPE"] = itmPayhisProfile.Transtype;
                    dr["INTSORT"] = itmPayhisProfile.INTSORT;
                }
                else
                    InsertPaymentTableForDetailedPayrollReport(itmPayhisProfile, dts, iColumn);
            }
        }

        public void UpdateRecordForDetailedPayrollReport(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn)
        {
            string sColumnName = "AMOUNT" + iColumn.ToString();
            string sPaycodeSortChar = string.Empty;
            sPaycodeSortChar = itmPayhisProfile.PAYCODE_SORT.Trim();
            // Same lookup as the grouped branch. The table needs the two-column key (employee
            // number, PAYCODE_SORT).
            DataRow dr = dts.Rows.Find(new string[] { itmPayhisProfile.EmpNo, sPaycodeSortChar });

            if (dr != null)
            {
                double totalAmt = dr[sColumnName].ToString().Trim() == "" ? 0 : double.Parse(dr[sColumnName].ToString().Trim());
                dr[sColumnName] = totalAmt + itmPayhisProfile.Amount;
                dr["TRANSTYPE"] = itmPayhisProfile.Transtype;
                dr["INTSORT"] = itmPayhisProfile.INTSORT;
            }
            else
                InsertPaymentTableForDetailedPayrollReport(itmPayhisProfile, dts, iColumn);
        }

        public void InsertPaymentTableForDetailedPayrollReport(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn)
        {
            string sColumnName = "AMOUNT" + iColumn.ToString();

            DataRow dr = dts.NewRow();

            dr["EMP_NO"] = itmPayhisProfile.EmpNo;

            // On PAYTABLE2 these count-type items get a " (Frequency)" suffix. That makes a
            // paycode name different from the amount version, so each becomes its own column after
            // transposing.
            if (dts.TableName == "PAYTABLE2" && (itmPayhisProfile.Transtype == "ABSENT"
                || itmPayhisProfile.Transtype == "NPL_DAY"
                || itmPayhisProfile.Transtype == "NPL_HOUR"
                || itmPayhisProfile.Transtype == "OVERTIME"
                || itmPayhisProfile.Transtype == "RESTDAY"
                || itmPayhisProfile.Transtype == "SHIFT"
                || itmPayhisProfile.Paycode.ToUpper() == "0.5D DAY"
                || itmPayhisProfile.Paycode.ToUpper() == "0.5LDAY#"
                || itmPayhisProfile.Paycode.ToUpper() == "1.0LDAY#"
                || itmPayhisProfile.Paycode.ToUpper() == "1.0D DAY"
                || itmPayhisProfile.Paycode.ToUpper() == "2.0D DAY"
                || itmPayhisProfile.Paycode.ToUpper() == "2.0LDAY#"
                || itmPayhisProfile.Paycode.ToUpper() == "1.5D DAY"
                || itmPayhisProfile.Paycode.ToUpper() == "1.5LDAY#"))
            {
                dr["PAYCODE"] = itmPayhisProfile.Paycode + " (Frequency)";
            }
            else
                dr["PAYCODE"] = itmPayhisProfile.Paycode;

            // TAX and CPF are only filled for PAYTABLE. Other tables leave them at their defaults.
            if (dts.TableName == "PAYTABLE")
            {
                if (itmPayhisProfile.Transtype == "OVERTIME" || itmPayhisProfile.Transtype == "WAGES" || itmPayhisProfile.Transtype == "NPL_DAY" || itmPayhisProfile.Transtype == "NPL_HOUR" || itmPayhisProfile.Transtype == "ABSENT" || (itmPayhisProfile.Paycode == "NIGHT SHIFT" && itmPayhisProfile.Transtype == "SHIFT"))
                {
                    dr["TAX"] = itmPayhisProfile.Tax2;
                }
                else
                {
                    dr["TAX"] = itmPayhisProfile.Tax;
                }
                if (PayrollSession.Country != "INDONESIA"  && (itmPayhisProfile.Paycode == "BASIC SALARY" || itmPayhisProfile.Paycode == "NPL DAY-N" || itmPayhisProfile.Paycode == "NPL DAY-C" || itmPayhisProfile.Paycode == "NPL HR-C" || itmPayhisProfile.Paycode == "ABSENT-C" || itmPayhisProfile.Paycode == "ABSENT-N" || itmPayhisProfile.Paycode == "NIGHT SHIFT"))
                    dr["CPF"] = itmPayhisProfile.CPF2;
                else
                    dr["CPF"] = itmPayhisProfile.CPF;

                // This runs after the CPF choice above and overrides it. Keep this order, or the
                // Singapore IsPPARA_LV case would get CPF2.
                if (PayrollSession.Country == "SINGAPORE" && itmPayhisProfile.IsPPARA_LV && (itmPayhisProfile.Transtype == "ABSENT" || itmPayhisProfile.Transtype == "NPL_DAY" || itmPayhisProfile.Transtype == "NPL_HOUR"))
                    dr["CPF"] = itmPayhisProfile.CPF;
            }

            // Only the AMOUNTn column for this iColumn is set. Other amount columns stay unset on
            // a new row.
            dr[sColumnName] = itmPayhisProfile.Amount;
            dr["IDSORT"] = itmPayhisProfile.Sort;
            dr["TRANSTYPE"] = itmPayhisProfile.Transtype;
            dr["PAYCODE_SORT"] = itmPayhisProfile.PAYCODE_SORT;
            dr["INTSORT"] = itmPayhisProfile.INTSORT;

            dts.Rows.Add(dr);
        }

        /// <summary>
        /// Builds one row per distinct uniqueField value per period. It adds one double column per
        /// distinct PAYCODE, plus PERIOD. Columns that GetPeriodMonthyColumnName maps to a name,
        /// and any in colNotRequired, are dropped.
        /// </summary>
        public DataTable GenerateTransposedTableForDetailedPayrollReport(DataTable srcTable, string transposedTblName, string uniqueField, List<string> colNotRequired,
                                                                           string periodFrom, string periodTo, bool isYTDIncluded = false, DbConnect dbConn = null)
        {
            DataTable dtTransposedRecord = new DataTable();
            dtTransposedRecord.TableName = transposedTblName;

            List<string> a_periods = ReportEngine.GetPeriods(periodFrom, periodTo);

            foreach (DataColumn col in srcTable.Columns)
            {
                if (colNotRequired.Contains(col.ColumnName)) continue;
                if (col.ColumnName == "PAYCODE") continue;

                string genColName = GetPeriodMonthyColumnName(col.ColumnName);
                if (string.IsNullOrEmpty(genColName))
                    dtTransposedRecord.Columns.Add(col.ColumnName.ToString());
            }

            DataView dv = new DataView(srcTable);
            DataTable dtTotalPaycode = dv.ToTable(true, new string[] { "PAYCODE", "PAYCODE_SORT" });

            // The key on PAYCODE lets Rows.Contains tell paycode columns apart from descriptive
            // columns below.
            dtTotalPaycode.PrimaryKey = new DataColumn[] { dtTotalPaycode.Columns["PAYCODE"] };

            foreach (DataRow row in dtTotalPaycode.Rows)
                dtTransposedRecord.Columns.Add(row["PAYCODE"].ToString().Trim(), typeof(double));

            //Generate PERIOD record
            dtTransposedRecord.Columns.Add("PERIOD");

            DataView dv1 = new DataView(srcTable);
            DataTable dtRecords = dv1.ToTable(true, new string[] { uniqueField });

            DataTable dtTrxDetailEmp = new DataTable();

            // Saved employee details are reloaded for each period, and only when grouping by
            // EMP_NO.
            foreach (string p in a_periods)
            {
                if (uniqueField == "EMP_NO")
                    dtTrxDetailEmp = GetEmpTrxDetail(dbConn, p);

                foreach (DataRow row in dtRecords.Rows)
                {
                    DataRow dr = dtTransposedRecord.NewRow();

                    DataView dv2 = new DataView(srcTable);
                    // Single quotes are doubled so a value containing an apostrophe still parses
                    // as a RowFilter literal.
                    dv2.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                    DataTable dtResult = dv2.ToTable();

                    foreach (DataRow rw in dtResult.Rows)
                    {
                        foreach (DataColumn column in dtTransposedRecord.Columns)
                        {
                            string colName = column.ColumnName;
                            bool containCol = dtTotalPaycode.Rows.Contains(colName.Trim());

                            if (colName.Trim() == rw["PAYCODE"].ToString().Trim())
                            {
                                // Only the first non-zero AMOUNT1 for a paycode is kept. Later
                                // source rows with the same paycode do not add to it.
                                if (dr[column.ColumnName.Trim()].ToString().Trim() == "" ||
                                    dr[column.ColumnName.Trim()].ToString().Trim() == "0")
                                {
                                    string field = "AMOUNT1";
                                    dr[column.ColumnName.Trim()] = rw[field];
                                }
                            }
                            else if (column.ColumnName.Trim() == "PERIOD")
                                dr[column.ColumnName.Trim()] = p;
                            else if (!containCol && string.IsNullOrEmpty(dr[column.ColumnName.Trim()].ToString().Trim()))
                            {

                                // Descriptive columns prefer the saved per-period employee
                                // details. They fall back to the source row when none exist. A
                                // column is only filled while it is still empty.
                                if (uniqueField == "EMP_NO" && dtTrxDetailEmp != null && dtTrxDetailEmp.Rows.Count > 0)
                                {
                                    DataView dv0 = new DataView(dtTrxDetailEmp);
                                    dv0.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                                    DataTable dtSavedEmpResult = dv0.ToTable();
                                    if (dtSavedEmpResult != null && dtSavedEmpResult.Rows.Count > 0)
                                        dr[column.ColumnName.Trim()] = dtSavedEmpResult.Rows[0][column.ColumnName.Trim()];
                                    else
                                        dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                                }
                                else
                                    dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                            }
                            else if (containCol && column.DataType == typeof(double) && (dr[column.ColumnName.Trim()] is DBNull || (double)dr[column.ColumnName.Trim()] == 0))
                                dr[column.ColumnName.Trim()] = 0;
                        }
                    }
                    dtTransposedRecord.Rows.Add(dr);
                }
            }

            return dtTransposedRecord;
        }

        /// <summary>
        /// Same transposing as above, but with one column per distinct COST_CENTRE holding
        /// D_PERCENT. Only EMP_NO is carried from the source columns, and there is one row per
        /// record, not per period.
        /// </summary>
        public DataTable GenerateTransposedTableForDetailedPayrollReportStaffAllocationPercent(DataTable srcTable, string transposedTblName, string uniqueField, List<string> colNotRequired,
                                                                           string periodFrom, string periodTo, bool isYTDIncluded = false, DbConnect dbConn = null)
        {
            DataTable dtTransposedRecord = new DataTable();
            dtTransposedRecord.TableName = transposedTblName;

            foreach (DataColumn col in srcTable.Columns)
            {
                if (colNotRequired.Contains(col.ColumnName)) continue;
                if (col.ColumnName == "COST_CENTRE") continue;

                if (col.ColumnName == "EMP_NO")
                    dtTransposedRecord.Columns.Add(col.ColumnName.ToString());
            }

            DataView dv = new DataView(srcTable);
            DataTable dtTotalPaycode = dv.ToTable(true, new string[] { "COST_CENTRE" });

            dtTotalPaycode.PrimaryKey = new DataColumn[] { dtTotalPaycode.Columns["COST_CENTRE"] };

            foreach (DataRow row in dtTotalPaycode.Rows)
                dtTransposedRecord.Columns.Add(row["COST_CENTRE"].ToString().Trim(), typeof(double));

            DataView dv1 = new DataView(srcTable);
            DataTable dtRecords = dv1.ToTable(true, new string[] { uniqueField });

            DataTable dtTrxDetailEmp = new DataTable();

            // Saved details are read for periodFrom only; periodTo is not used here.
            if (uniqueField == "EMP_NO")
                dtTrxDetailEmp = GetEmpTrxDetail(dbConn, periodFrom);

            foreach (DataRow row in dtRecords.Rows)
            {
                DataRow dr = dtTransposedRecord.NewRow();

                DataView dv2 = new DataView(srcTable);
                dv2.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                DataTable dtResult = dv2.ToTable();

                foreach (DataRow rw in dtResult.Rows)
                {
                    foreach (DataColumn column in dtTransposedRecord.Columns)
                    {
                        string colName = column.ColumnName;
                        bool containCol = dtTotalPaycode.Rows.Contains(colName.Trim());

                        if (colName.Trim() == rw["COST_CENTRE"].ToString().Trim())
                        {
                            if (dr[column.ColumnName.Trim()].ToString().Trim() == "" ||
                                dr[column.ColumnName.Trim()].ToString().Trim() == "0")
                            {
                                string field = "D_PERCENT";
                                dr[column.ColumnName.Trim()] = rw[field];
                            }
                        }
                        else if (!containCol && string.IsNullOrEmpty(dr[column.ColumnName.Trim()].ToString().Trim()))
                        {

                            if (uniqueField == "EMP_NO" && dtTrxDetailEmp != null && dtTrxDetailEmp.Rows.Count > 0)
                            {
                                DataView dv0 = new DataView(dtTrxDetailEmp);
                                dv0.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                                DataTable dtSavedEmpResult = dv0.ToTable();
                                if (dtSavedEmpResult != null && dtSavedEmpResult.Rows.Count > 0)
                                    dr[column.ColumnName.Trim()] = dtSavedEmpResult.Rows[0][column.ColumnName.Trim()];
                                else
                                    dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                            }
                            else
                                dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                        }
                        else if (containCol && column.DataType == typeof(double) && (dr[column.ColumnName.Trim()] is DBNull || (double)dr[column.ColumnName.Trim()] == 0))
                            dr[column.ColumnName.Trim()] = 0;
                    }
                }
                dtTransposedRecord.Rows.Add(dr);
            }

            return dtTransposedRecord;
        }

        /// <summary>
        /// Same shape as the percentage version, but each cost centre column holds SplitAmount from
        /// SplitTotalAmountByCostCentre.
        /// </summary>
        public DataTable GenerateTransposedTableForDetailedPayrollReportStaffAllocationSplitAmount(DataTable srcTable, string transposedTblName, string uniqueField, List<string> colNotRequired,
                                                                           string periodFrom, string periodTo, bool isYTDIncluded = false, DbConnect dbConn = null)
        {
            DataTable dtTransposedRecord = new DataTable();
            dtTransposedRecord.TableName = transposedTblName;

            foreach (DataColumn col in srcTable.Columns)
            {
                if (colNotRequired.Contains(col.ColumnName)) continue;
                if (col.ColumnName == "COST_CENTRE") continue;

                if (col.ColumnName == "EMP_NO")
                    dtTransposedRecord.Columns.Add(col.ColumnName.ToString());
            }

            DataView dv = new DataView(srcTable);
            DataTable dtTotalPaycode = dv.ToTable(true, new string[] { "COST_CENTRE" });

            dtTotalPaycode.PrimaryKey = new DataColumn[] { dtTotalPaycode.Columns["COST_CENTRE"] };

            foreach (DataRow row in dtTotalPaycode.Rows)
                dtTransposedRecord.Columns.Add(row["COST_CENTRE"].ToString().Trim(), typeof(double));

            DataView dv1 = new DataView(srcTable);
            DataTable dtRecords = dv1.ToTable(true, new string[] { uniqueField });

            DataTable dtTrxDetailEmp = new DataTable();

            if (uniqueField == "EMP_NO")
                dtTrxDetailEmp = GetEmpTrxDetail(dbConn, periodFrom);

            foreach (DataRow row in dtRecords.Rows)
            {
                DataRow dr = dtTransposedRecord.NewRow();

                DataView dv2 = new DataView(srcTable);
                dv2.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                DataTable dtResult = dv2.ToTable();

                foreach (DataRow rw in dtResult.Rows)
                {
                    foreach (DataColumn column in dtTransposedRecord.Columns)
                    {
                        string colName = column.ColumnName;
                        bool containCol = dtTotalPaycode.Rows.Contains(colName.Trim());

                        if (colName.Trim() == rw["COST_CENTRE"].ToString().Trim())
                        {
                            if (dr[column.ColumnName.Trim()].ToString().Trim() == "" ||
                                dr[column.ColumnName.Trim()].ToString().Trim() == "0")
                            {
                                string field = "SplitAmount";
                                dr[column.ColumnName.Trim()] = rw[field];
                            }
                        }
                        else if (!containCol && string.IsNullOrEmpty(dr[column.ColumnName.Trim()].ToString().Trim()))
                        {

                            if (uniqueField == "EMP_NO" && dtTrxDetailEmp != null && dtTrxDetailEmp.Rows.Count > 0)
                            {
                                DataView dv0 = new DataView(dtTrxDetailEmp);
                                dv0.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                                DataTable dtSavedEmpResult = dv0.ToTable();
                                if (dtSavedEmpResult != null && dtSavedEmpResult.Rows.Count > 0)
                                    dr[column.ColumnName.Trim()] = dtSavedEmpResult.Rows[0][column.ColumnName.Trim()];
                                else
                                    dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                            }
                            else
                                dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                        }
                        else if (containCol && column.DataType == typeof(double) && (dr[column.ColumnName.Trim()] is DBNull || (double)dr[column.ColumnName.Trim()] == 0))
                            dr[column.ColumnName.Trim()] = 0;
                    }
                }
                dtTransposedRecord.Rows.Add(dr);
            }

            return dtTransposedRecord;
        }

        /// <summary>
        /// Appends one label row per period to dtResult. Numeric columns stay DBNull on that row.
        /// Non-numeric columns other than PERIOD, DEPARTMENT and OCCUPATION are set to an empty
        /// string.
        /// </summary>
        public void ComputeHeadCountTotal(ref DataTable dtResult, DataTable dtPeriods, PayhisProfileItem itemPayhis)
        {
            DataTable dtCopyResult = new DataTable();
            // Columns are read from a copy, so adding rows to dtResult does not affect the loop.
            dtCopyResult = dtResult.Copy();

            DataRow[] row = dtCopyResult.Select("EMPCODE <> ''");
            int total = row.Count();

            foreach (DataRow rw in dtPeriods.Rows)
            {
                int r1 = 0;

                string period = rw["PERIOD"].ToString();
                DataRow dr = dtResult.NewRow();

                foreach (DataColumn column in dtCopyResult.Columns)
                {
                    // Numeric columns are left empty.
                    if (column.DataType == typeof(double) || column.DataType == typeof(System.Int32) || column.DataType == typeof(decimal))
                        continue;

                    if (column.ColumnName == "PERIOD")
                        dr[column.ColumnName] = period;
                    else if (column.ColumnName == "DEPARTMENT")
                        dr[column.ColumnName] = "Total HeadCount :";
                    else if (column.ColumnName == "OCCUPATION")
                        dr[column.ColumnName] = "Total HeadCount :";
                    else
                        dr[column.ColumnName] = string.Empty;

                    r1 = r1 + 1;
                }
                dtResult.Rows.Add(dr);
            }
        }

        public DataTable GetCostCentre(ref DbConnect DbConn, PayhisProfileItem itemPayhis)
        {
            string empSelectionList = string.Empty;

            empSelectionList = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

            string sqlstr;
            // Percentages are summed per employee and cost centre, so duplicate rows in COSTCTR
            // merge. A NULL D_PERCENT counts as 0. Only PeriodFrom is queried.
            sqlstr = "select distinct EMPCODE,COST_CENTRE,(Select [DESC] from CODE where CATEGORY='CST' and ISACTIVE=1 and CODE=COST_CENTRE) COSTCENTRE_DESC ,SUM(ISNULL(D_PERCENT,0)) D_PERCENT from COSTCTR where Period='" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' and EMPCODE in (" + empSelectionList + ")\r\n" +
                     " GROUP BY EMPCODE,COST_CENTRE ORDER BY COST_CENTRE ";

            DataTable dtCostCentre = new DataTable();
            DbConn.FillTable(sqlstr, false, ref dtCostCentre);

            // FillTable reports failure through ErrMsg, not an exception, so the message is
            // checked and rethrown here.
            if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
            {
                throw new Exception(DbConn.ErrMsg.Trim());
            }

            return dtCostCentre;
        }

        /// <summary>
        /// Returns one row per matching cost centre per employee. Employees with no cost centre
        /// rows are left out entirely.
        /// </summary>
        public DataTable SplitTotalAmountByCostCentre(DataTable dtCostCentre, DataTable dtTotalPaymentAmount)
        {
            DataTable dtSource = new DataTable();
            dtSource.Columns.Add("EMP_NO", typeof(string));
            dtSource.Columns.Add("COST_CENTRE", typeof(string));
            dtSource.Columns.Add("D_PERCENT", typeof(decimal));
            dtSource.Columns.Add("SplitAmount", typeof(decimal));

            foreach (DataRow row in dtTotalPaymentAmount.Rows)
            {
                // The order of these rows decides which cost centre gets the remainder.
                // GetCostCentre returns them ordered by COST_CENTRE.
                DataRow[] dr = dtCostCentre.Select("EMPCODE='" + row["EMP_NO"].ToString().Trim() + "'");
                if (dr.Count() > 0)
                {
                    decimal _decTotalPayAmt = 0;
                    _decTotalPayAmt = default(decimal);

                    decimal _decTotalSplit = 0;
                    _decTotalSplit = default(decimal);

                    decimal _decRemainingAmt = 0;
                    _decRemainingAmt = default(decimal);

                    decimal _decDept_Percent = 0;
                    _decDept_Percent = default(decimal);

                    decimal[] _decSplitAmt = new decimal[dr.Count()];

                    for (int i = 0; i < dr.Count(); i++)
                    {
                        DataRow _drTable = dtSource.NewRow();

                        // Amount1 is the same for every cost centre of this employee. It must
                        // parse as a decimal, or Convert throws.
                        _decTotalPayAmt = Convert.ToDecimal(row["Amount1"].ToString().Trim());
                        _decDept_Percent = Convert.ToDecimal(dr[i]["D_PERCENT"].ToString());

                        _drTable["EMP_NO"] = dr[i]["EMPCODE"].ToString().Trim();
                        // COST_CENTRE holds the description, not the code. It comes out empty when
                        // the CODE lookup finds no active row.
                        _drTable["COST_CENTRE"] = dr[i]["COSTCENTRE_DESC"].ToString().Trim();
                        _drTable["D_PERCENT"] = dr[i]["D_PERCENT"].ToString().Trim();

                        if (i != dr.Count() - 1)
                        {
                            // Every cost centre except the last gets its percentage of the total,
                            // rounded to 2 places with midpoints away from zero. For example,
                            // 100.00 at 33.33% gives 33.33.
                            _decSplitAmt[i] = Math.Round((_decDept_Percent / 100) * _decTotalPayAmt, 2, MidpointRounding.AwayFromZero);
                            _decTotalSplit = _decTotalSplit + _decSplitAmt[i];


                            _drTable["SplitAmount"] = _decSplitAmt[i];
                        }
                        else
                        {
                            // The last cost centre takes whatever is left, so the split amounts
                            // always add up to the full total. For example, 100.00 split
                            // 33.33/33.33/33.33 gives 33.33, 33.33 and 34.34 - wait, 100.00 -
                            // 66.66 = 33.34 on the last. The leftover also absorbs any shortfall
                            // when the percentages do not sum to 100.
                            _decRemainingAmt = _decTotalPayAmt - _decTotalSplit;
                            _drTable["SplitAmount"] = _decRemainingAmt;
                        }
                        dtSource.Rows.Add(_drTable);
                    }
                }
            }
            return dtSource;
        }

        public void ValidatePhtrxData(DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis)
        {
            string _sql = string.Empty;
            bool _blnErrorEncounteredFlag = false;
            DataTable dtDataList = new DataTable();
            string empSelectionList = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

            // Finds employees with more than one TOTAL_ALLOWANCE row in the same period and cycle.
            // Trial runs are excluded, and a NULL TRIAL_RUN counts as a real run.
            _sql = "SELECT EMPCODE,CYCLE,PERIOD,COUNT(1) AS duplicated_count FROM P_HTRX WHERE paycode='TOTAL_ALLOWANCE' " +
                   "AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' " +
                   "AND P_HTRX.CYCLE IN('" + EscapeListValues(itemPayhis.Cycle) + "') \r\n" +
                   " AND P_HTRX.EMPCODE IN (" + empSelectionList + ") \r\n" +
                   " GROUP BY PERIOD ,EMPCODE,CYCLE HAVING COUNT(1)>1 ORDER BY PERIOD DESC";

            DbConn.FillTable(_sql, bWithTrans, ref dtDataList);

            // All duplicates are listed in one message before throwing, so a single run reports
            // every affected employee, cycle and period.
            if (dtDataList.Rows.Count > 0)
            {
                _blnErrorEncounteredFlag = true;
                ErrMsg = "Duplicated Total Allowance Found \r\n";

                foreach (DataRow r in dtDataList.Rows)
                {
                    ErrMsg = ErrMsg + "[EMP NO] = " + r["EMPCODE"].ToString().Trim() + " [CYCLE] = " + r["CYCLE"].ToString().Trim() + " [PERIOD] = " + r["PERIOD"].ToString().Trim() +  "\r\n";
                }
            }

            if (_blnErrorEncounteredFlag)
            {
                throw new Exception(ErrMsg.Trim());
            }
        }

        private void assignTempDetail(DataRow dr, ref DbConnect DbConn)
        {
            // The first four characters of PERIOD are used as the year. PERIOD shorter than four
            // characters makes Substring throw.
            DataRow[] allowance = DbConn.dbDataSet.Tables["ALLOWNCE"].Select("YEAR = '" + dr["PERIOD"].ToString().Trim().Substring(0, 4) + "' AND ALLOW_CODE ='" + dr["PAYCODE"].ToString().Trim() + "'");

            if (allowance.Length != 0)
            {
                dr["IS_FUND"] = allowance[0]["IS_FUND"].ToString().Trim();
                dr["IS_TAX"] = allowance[0]["IS_TAX"].ToString().Trim();
                dr["IS_GROSS"] = allowance[0]["IS_GROSS"].ToString().Trim();
                // DESC is only filled from the allowance table when the row has none of its own.
                if (dr["DESC"].ToString().Trim() == "") dr["DESC"] = allowance[0]["DESC"].ToString().Trim();
            }

            DataRow[] empserv = DbConn.dbDataSet.Tables["EMPSERV"].Select("PERIOD = '" + dr["PERIOD"].ToString().Trim() + "' AND EMP_NO ='" + dr["EMPCODE"].ToString().Trim().Replace("'", "''") + "'");

            if (empserv.Length != 0)
            {
                dr["OCCUPATION_CODE"] = empserv[0]["OCCUPATION"].ToString().Trim();
                dr["SECTION"] = empserv[0]["SECTION"].ToString().Trim();
            }
        }

        private void assignIsTax2(DataRow dr, ref DbConnect DbConn)
        {
            DataRow[] dr1 = DbConn.dbDataSet.Tables["PPARA_OT"].Select("OT_DESC ='" + dr["PAYCODE"].ToString().Trim() + "'");
            // IS_TAX2 is only set when an overtime entry with a matching description exists.
            // Otherwise the row is left as is.
            if (dr1.Length != 0) dr["IS_TAX2"] = dr1[0]["IS_TAX"].ToString().Trim();
        }

        /// <summary>
        /// Adjusts CPFEMP rows in TEMP for employees who also have a VOLCPF row in the same period.
        /// </summary>
        private void reprocessCpfEmpLogic(ref DbConnect DbConn)
        {
            DataTable dtPList = DbConn.dbDataSet.Tables["TEMP"];
            var rows = dtPList.AsEnumerable();
            List<DataRow> volCpfRows = rows.Where(row => row["PAYCODE"].ToString().Trim() == "VOLCPF").ToList();

            if (volCpfRows.Count < 0)
            {
                return;
            }

            List<string> volEntitledEmp = volCpfRows.Select(row => row["EMPCODE"].ToString().Trim()).Distinct().ToList();

            List<DataRow> cpfEmpRows = rows.Where(row => row["PAYCODE"].ToString().Trim() == "CPFEMP" && volEntitledEmp.Contains(row["EMPCODE"].ToString().Trim())).ToList();

            Dictionary<string, DataRow> cpfRowLookup = new Dictionary<string, DataRow>();

            foreach (DataRow cpfRow in volCpfRows)
            {
                string cpfEmpCode = cpfRow["EMPCODE"].ToString().Trim();
                string cpfPeriod = cpfRow["PERIOD"].ToString().Trim();
                // Employee and period together pair a CPFEMP row with its VOLCPF row. Only the
                // first VOLCPF row per pair is kept.
                string key = cpfEmpCode + "|" + cpfPeriod;  // Compose a composite key
                if (!cpfRowLookup.ContainsKey(key))
                {
                    cpfRowLookup.Add(key, cpfRow);
                }
            }

            foreach (DataRow cpfEmpRow in cpfEmpRows)
            {
                var empCode = cpfEmpRow["EMPCODE"].ToString().Trim();
                var period = cpfEmpRow["PERIOD"].ToString().Trim();

                string key = empCode + "|" + period;

                if (cpfRowLookup.ContainsKey(key))
                {
                    DataRow volCpfRow = cpfRowLookup[key];  // Retrieve the matching VOLCPF row
                    // Blank amounts count as 0. Non-blank text must parse as decimal under the
                    // current culture.
                    decimal cpfAmountEmp = string.IsNullOrWhiteSpace(cpfEmpRow["AMT_EE"].ToString()) ? decimal.Zero : decimal.Parse(cpfEmpRow["AMT_EE"].ToString());
                    decimal cpfAmountEmpr = string.IsNullOrWhiteSpace(cpfEmpRow["AMT_ER"].ToString()) ? decimal.Zero : decimal.Parse(cpfEmpRow["AMT_ER"].ToString());
                    decimal volAmountEmp = string.IsNullOrWhiteSpace(volCpfRow["AMT_EE"].ToString()) ? decimal.Zero : decimal.Parse(volCpfRow["AMT_EE"].ToString());
                    decimal volAmountEmpr = string.IsNullOrWhiteSpace(volCpfRow["AMT_ER"].ToString()) ? decimal.Zero : decimal.Parse(volCpfRow["AMT_ER"].ToString());
                    //update the cpfAmount.
                    cpfEmpRow["AMT_EE"] = cpfAmountEmp - (volAmountEmp * -1);
                    // The employer side subtracts the voluntary amount. For example, 150 with 30
                    // voluntary gives 120.
                    cpfEmpRow["AMT_ER"] = cpfAmountEmpr - volAmountEmpr;
                }
            }

        }

        private string CreateBankCashCheqSqlQuery(string printBy, string variable, string amtColumn, string condition, string period, string cycle, string xquery, string uquery, string multiCurrency, string companyCurrCode)
        {
            variable = (variable ?? string.Empty).Replace("'", "''");
            period = (period ?? string.Empty).Replace("'", "''");
            companyCurrCode = (companyCurrCode ?? string.Empty).Replace("'", "''");

            string selectHeaderQuery = string.Empty;
            string groupBy = string.Empty;

            string columnQuery1 = string.Empty;
            string columnQuery2 = string.Empty;

            string whereCondition = string.Empty;

            switch (printBy)
            {
                case "D":
                    groupBy = "DEPARTMENT";
                    columnQuery1 = ",EMPSERV.DEPARTMENT";
                    whereCondition = "AND EMPSERV.DEPARTMENT = '" + variable + "'";
                    columnQuery2 = ",EMPSERV.DEPARTMENT";
                    break;
                case "C":
                    groupBy = "COST_CENTRE";
                    columnQuery1 = ",EMPSERV.COST_CENTRE";
                    whereCondition = "AND EMPSERV.COST_CENTRE = '" + variable + "'";
                    columnQuery2 = ",EMPSERV.COST_CENTRE";
                    break;
                case "Y":
                    groupBy = "COMPANY";
                    columnQuery1 = ",CASE WHEN 'ALL' = '" + variable + "' THEN 'ALL' ELSE EMPSERV.COMPANY END COMPANY";
                    whereCondition = "AND (EMPSERV.COMPANY = '" + variable + "' OR ('ALL' = '" + variable + "') )";
                    columnQuery2 = ",CASE WHEN 'ALL' = '" + variable + "' THEN 'ALL' ELSE EMPSERV.COMPANY END";
                    break;
                default:
                    groupBy = "";
                    columnQuery1 = "";
                    whereCondition = "AND EMPSERV.EMP_NO = '" + variable + "'";
                    columnQuery2 = "";
                    break;
            }

            if (!string.IsNullOrEmpty(groupBy))
                selectHeaderQuery = "SELECT " + groupBy + ", SUM(" + amtColumn + ") " + amtColumn + ",SUM(ORI" + amtColumn + ") ORI" + amtColumn + " FROM(";

            string amtQuery = string.Empty;
            string currencyJoin = string.Empty;
            if (multiCurrency == "L")
            {
                amtQuery = "SUM(ISNULL(CASE WHEN ISNULL(BANKTRX.CURR_CODE, '') = '" + companyCurrCode + "' THEN " + Query.Decrypt("BANK_AMT", PayrollSession.IsEncrypt) + " ELSE " + Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + " * ISNULL(EXRATE.EX_RATE, 1)  END, 0) )";//for total amount             
                currencyJoin = "INNER JOIN EXRATE ON EXRATE.CURR = BANKTRX.CURR_CODE AND EXRATE.[PERIOD] = BANKTRX.[PERIOD] AND EXRATE.EXCODE = '" + companyCurrCode + "'";
            }
            else
            {
                amtQuery = "SUM(CASE WHEN " + Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + " > 0 THEN " + Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + " ELSE 0 END )";//for total amount                 
            }
            if (amtColumn == "OTHERAMT")
            {
                if (multiCurrency == "L")
                    amtQuery = "SUM(ISNULL(CASE WHEN ISNULL(BANKTRX.CURR_CODE, '') = '" + companyCurrCode + "' THEN (CASE WHEN " + Query.Decrypt("BANK_AMT", PayrollSession.IsEncrypt) + " < 0 THEN " + Query.Decrypt("BANK_AMT", PayrollSession.IsEncrypt) + "  ELSE 0 END) ELSE (CASE WHEN " + Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + " < 0 THEN " + Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + " ELSE 0 END) * ISNULL(EXRATE.EX_RATE, 1)  END, 0) )";//for different column name/sum
                else
                    amtQuery = "SUM(CASE WHEN " + Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + " < 0 THEN " + Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + " ELSE 0 END )";//for different column name/sum
            }

            string selectStatement =
            "SELECT EMPSERV.EMP_NO " + columnQuery1 + "\r\n" +
            "                            ," + amtQuery + " " + amtColumn + "\r\n" +
            "                            ," + amtQuery + " ORI" + amtColumn + " \r\n" +
            "\r\n" +
            "                            FROM BANKTRX \r\n" +
            "                            INNER JOIN EMPSERV ON EMPSERV.EMP_NO=BANKTRX.EMP_NO AND EMPSERV.PERIOD = BANKTRX.PERIOD\r\n" +
            "                            INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO \r\n" +
            "                            " + currencyJoin + "\r\n" +
            "\r\n" +
            "                            WHERE BANKTRX.PERIOD = '" + period + "' AND CYCLE IN ('" + cycle + "') \r\n" +
            "                            " + whereCondition + "\r\n" +
            "                            " + xquery + " " + uquery + "\r\n" +
            "                            " + condition + "\r\n" +
            "\r\n" +
            "                            GROUP BY EMPSERV.EMP_NO " + columnQuery2;

            string finalQuery = !string.IsNullOrEmpty(groupBy) ? " )FINALBANKTRX GROUP BY " + groupBy : "";

            return selectHeaderQuery + "\r\n" + selectStatement + "\r\n" + finalQuery;
        }

        public bool OpenTempPaymentTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sTableName2, PayhisProfileItem itemPayhis, bool isFilteredByEmpServ, bool isNonPivot = false, string sqlTempEmp = null, bool isNewPayHis = false, EO.Web.ProgressTaskEventArgs eo = null)
        {
            DateTime timer = DateTime.MinValue;
            Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter BaseAdapter = new BaseAdapter();

            bool isDisplayOT = BaseAdapter.LoadSetupParam("SHOWOT", "ePayroll") == "1";
            isMultiCurrency = PayrollSession.sMultiCurrency.Trim().ToLower() == "multi";

            if (eo != null) eo.UpdateProgress(83);
            ValidatePhtrxData(DbConn, bWithTrans, itemPayhis);
            if (eo != null) eo.UpdateProgress(84);

            if (!isFilteredByEmpServ) { return OpenTempPaymentTable(ref DbConn, bWithTrans, sTableName, sTableName2, itemPayhis); }
            else
            {
                if (eo != null) eo.UpdateProgress(85);
                var statusPoling = BaseAdapter.LoadSetupParam("rpt_status_polling", "ePayroll") == "1";

                DataTable DBTable = new System.Data.DataTable(sTableName);
                DBTable.Rows.Clear();
                sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
                if (DbConn.ErrMsg != "")
                    return false;

                if (eo != null) eo.UpdateProgress(86);

                DBTable.Columns.Add("ID", typeof(Int32));
                DBTable.Columns.Add("EMP_NO", typeof(string));
                DBTable.Columns.Add("PAYCODE", typeof(string));
                DBTable.Columns.Add("CPF", typeof(string));
                DBTable.Columns.Add("TAX", typeof(string));
                DBTable.Columns.Add("AMOUNT1", typeof(double));
                DBTable.Columns.Add("AMOUNT2", typeof(double));
                DBTable.Columns.Add("AMOUNT3", typeof(double));
                DBTable.Columns.Add("AMOUNT4", typeof(double));
                DBTable.Columns.Add("AMOUNT5", typeof(double));
                DBTable.Columns.Add("AMOUNT6", typeof(double));
                DBTable.Columns.Add("AMOUNT7", typeof(double));
                DBTable.Columns.Add("AMOUNT8", typeof(double));
                DBTable.Columns.Add("AMOUNT9", typeof(double));
                DBTable.Columns.Add("AMOUNT10", typeof(double));
                DBTable.Columns.Add("AMOUNT11", typeof(double));
                DBTable.Columns.Add("AMOUNT12", typeof(double));

                DBTable.Columns["AMOUNT1"].DefaultValue = 0;
                DBTable.Columns["AMOUNT2"].DefaultValue = 0;
                DBTable.Columns["AMOUNT3"].DefaultValue = 0;
                DBTable.Columns["AMOUNT4"].DefaultValue = 0;
                DBTable.Columns["AMOUNT5"].DefaultValue = 0;
                DBTable.Columns["AMOUNT6"].DefaultValue = 0;
                DBTable.Columns["AMOUNT7"].DefaultValue = 0;
                DBTable.Columns["AMOUNT8"].DefaultValue = 0;
                DBTable.Columns["AMOUNT9"].DefaultValue = 0;
                DBTable.Columns["AMOUNT10"].DefaultValue = 0;
                DBTable.Columns["AMOUNT11"].DefaultValue = 0;
                DBTable.Columns["AMOUNT12"].DefaultValue = 0;

                DBTable.Columns.Add("TAMOUNT", typeof(double));
                DBTable.Columns.Add("DEPARTMENT", typeof(string));
                DBTable.Columns.Add("DEPARTMENTCODE", typeof(string));
                DBTable.Columns.Add("DEPARTMENTDESC", typeof(string));
                DBTable.Columns.Add("COSTCENTER", typeof(string));
                DBTable.Columns.Add("COSTCENTERCODE", typeof(string));
                DBTable.Columns.Add("COSTCENTERDESC", typeof(string));
                DBTable.Columns.Add("COMPANY", typeof(string));
                DBTable.Columns.Add("COMPANYCODE", typeof(string));
                DBTable.Columns.Add("COMPANYDESC", typeof(string));
                DBTable.Columns.Add("CATEGORY_CODE", typeof(string));
                DBTable.Columns.Add("CATEGORY_DESCRIPTION", typeof(string));
                DBTable.Columns.Add("OCCUPATION_CODE", typeof(string));
                DBTable.Columns.Add("OCCUPATION_DESCRIPTION", typeof(string));
                DBTable.Columns.Add("SECTION", typeof(string));
                DBTable.Columns.Add("SECTION_DESC", typeof(string));
                if (PayrollSession.Country == "SINGAPORE")
                {
                    DBTable.Columns.Add("CPFEMPEE_PERCENT", typeof(string));
                    DBTable.Columns.Add("CPFEMPER_PERCENT", typeof(string));
                    DBTable.Columns.Add("EMPLOYER_CPF_AC", typeof(string));
                }
                DBTable.Columns.Add("IDSORT", typeof(Int32));
                DBTable.Columns.Add("TRANSTYPE");
                DBTable.Columns.Add("PAYCODE_SORT");
                DBTable.Columns.Add("INTSORT");

                DataColumn[] pk = null;

                string sQuery6 = "";

                DataTable TempTable = new DataTable();
                TempTable = DBTable.Clone();
                TempTable.TableName = sTableName2;

                string SQLPayAmt = "";

                int SORT_BASIC = 1;
                int SORT_ALLOWANCE = 2;
                int SORT_GROSSWAGE = 3;
                int SORT_EISWAGE = 4;
                int SORT_CPFWAGE = 5;
                int SORT_EMPEIS = 6;
                int SORT_EMPCPF = 7;
                int SORT_EMPVOL = 8;
                int SORT_EMPSOCSO = 9;
                int SORT_NETTWAGE = 10;
                int SORT_EREIS = 11;
                int SORT_ERCPF = 12;
                int SORT_ERVOL = 13;
                int SORT_CPFOW = 14;
                int SORT_CPFAW = 15;
                int SORT_ERSOCSO = 16;
                int SORT_EARNEDOW = 17;
                int SORT_EARNEDAW = 18;
                int SORT_EARNEDTOTAL = 19;
                int SORT_TOTALFUND = 21;
                int SORT_SDF = 23;
                int SORT_FWL = 24;
                int SORT_MSO = 27;
                int SORT_NVC = 28;
                int SORT_BASICNVC = 29;
                int SORT_NPL = 30;
                int SORT_ABSENT = 31;
                int SORT_OVERTIME = 32;
                int SORT_SHIFT = 33;
                int SORT_RESTDAY = 34;

                int EX = 71;
                int BONUSP_NEXTYEAR = 72;
                int BONUSP_CURRYEAR = 73;

                if (!string.IsNullOrEmpty(sqlTempEmp))
                {
                    SQLPayAmt = SQLPayAmt + sqlTempEmp + "\r\n ";
                }
                SQLPayAmt += @"select P_HTRX.EMPCODE,P_HTRX.PERIOD,'' as IS_FUND,
'' as IS_TAX,
'' as IS_TAX2,
'' as IS_GROSS,
TRANSTYPE,
";
                // The Singapore CPF columns, which the next year's and the IRAS module's bonus rows (SQLPayAmt2/3,
                // joined by UNION ALL) carry too, with EMPLOYEE.PR_APPROVE_DATE: else the union's column counts differ.
                string sCpfColumns = string.Empty;
                if (PayrollSession.Country == "SINGAPORE")
                {
                    SQLPayAmt += "'0' SORT, " + (sCpfColumns = "EMPLOYER_CPF_REF AS EMPLOYER_CPF_AC, \r\n" +
                    " CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPEE_PERCENT,\r\n" +
                    "CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPER_PERCENT,\r\n");

                }
                SQLPayAmt = SQLPayAmt + @" EMPLOYEE.PR_APPROVE_DATE,
P_HTRX.PAYCODE,
case when RTRIM(P_HTRX.PAYCODE)='JPK' THEN 'Iuran Kesehatan'
WHEN RTRIM(P_HTRX.PAYCODE)='JKK' THEN 'Jaminan Kecelakaan Kerja'
WHEN RTRIM(P_HTRX.PAYCODE)='JKM' THEN 'Jaminan Kematian'
WHEN RTRIM(P_HTRX.PAYCODE)='JHT' THEN 'JAMSOSTEK'
ELSE P_HTRX.PAYCODE END PAYCODE_SORT,
'' as [DESC],
P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,'' as OCCUPATION_CODE,'' as SECTION, ISNULL(SUM(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + ") ,0) AMT_EE, ISNULL(SUM(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + ") ,0) AMT_ER,ISNULL(SUM(FREQUENCY),0) FREQUENCY ";

                SQLPayAmt = SQLPayAmt + " FROM EMPLOYEE,P_HTRX \r\n where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE "
                    + (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "") +
 @"and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' and P_HTRX.CYCLE in('" + EscapeListValues(itemPayhis.Cycle) + "') \r\n";


                SQLForCount = " FROM EMPLOYEE,P_HTRX \r\nwhere EMPLOYEE.EMP_NO=P_HTRX.EMPCODE "
                    + (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "") +
                    "and PERIOD between '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' and CYCLE in('" + EscapeListValues(itemPayhis.Cycle) + "') \r\n";

                string SQLPayAmt2 = string.Empty;
                if (itemPayhis.IncludeNextYearBONUSP)
                {
                    SQLPayAmt2 += @"select P_HTRX.EMPCODE, '" + EscapeSqlLiteral(itemPayhis.PeriodFrom.Substring(0, 4)) + @"12' AS PERIOD,'' as IS_FUND,
'' as IS_TAX,
'' as IS_TAX2,
'' as IS_GROSS,
TRANSTYPE,
";
                    if (PayrollSession.Country == "SINGAPORE") SQLPayAmt2 += @"'0' SORT,
" + sCpfColumns;

                    SQLPayAmt2 += @"EMPLOYEE.PR_APPROVE_DATE, P_HTRX.PAYCODE,
RTRIM(P_HTRX.PAYCODE) + '_NEXTYEAR'  PAYCODE_SORT,
'BONUSP " + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1) +
                    @"' AS [DESC],
P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,'' as OCCUPATION_CODE,'' as SECTION, ISNULL(" +
                    Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @",0) AMT_EE,ISNULL(" +
                    Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + @" ,0) AMT_ER,ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
                    (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "") +
                        "and PERIOD between '" + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1) + "01' and '" + (int.Parse(itemPayhis.PeriodTo.Substring(0, 4)) + 1) + "06' and CYCLE in('" + EscapeListValues(itemPayhis.Cycle) + "') \r\n";

                }
                string SQLPayAmt3 = "";

                if (itemPayhis.Module == "IRAS")
                {

                    SQLPayAmt3 += @"select P_HTRX.EMPCODE,P_HTRX.PERIOD,'' as IS_FUND,
'' as IS_TAX,
'' as IS_TAX2,
'' as IS_GROSS,
TRANSTYPE,
'0' SORT, " + sCpfColumns + @"EMPLOYEE.PR_APPROVE_DATE,
P_HTRX.PAYCODE,
RTRIM(P_HTRX.PAYCODE) + '_CURRYEAR' PAYCODE_SORT,
'BONUSP " + EscapeSqlLiteral(itemPayhis.PeriodFrom.Substring(0, 4)) +
                        @"' AS [DESC],
P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,'' as OCCUPATION_CODE,'' as SECTION,  ISNULL(" +
                        Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @",0) AMT_EE, ISNULL(" +
                        Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + @" ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
                        (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "") +
                         "and PERIOD between '" + EscapeSqlLiteral(itemPayhis.PeriodFrom.Substring(0, 4)) + "01' and '" + EscapeSqlLiteral(itemPayhis.PeriodTo.Substring(0, 4)) + "06' and CYCLE in('" + EscapeListValues(itemPayhis.Cycle) + "') \r\n";

                }


                SQLPayAmt = SQLPayAmt + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                    "AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE','JHT_EE','JHT_ER', 'BONUS_PCB_WAGE', 'PCB_WAGE', 'TAX_WAGE_BONUS') ";

                SQLForCount = SQLForCount + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                    "AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE', 'BONUS_PCB_WAGE', 'PCB_WAGE', 'TAX_WAGE_BONUS') \r\n";

                if (itemPayhis.IncludeNextYearBONUSP)
                {
                    SQLPayAmt2 += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                    "AND P_HTRX.PAYCODE = 'BONUSP' \r\n";
                }

                if (itemPayhis.Module == "IRAS")
                {
                    SQLPayAmt3 += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                    "AND P_HTRX.PAYCODE = 'BONUSP' \r\n";
                }


                string sPeriodRangeQueryString = string.Empty, sEmployeeQueryString = string.Empty;
                switch (itemPayhis.Printby.Trim())
                {
                    case "E":
                        sPeriodRangeQueryString = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(),
                            itemPayhis.PeriodTo.Trim());

                        if (!string.IsNullOrEmpty(sqlTempEmp))
                        {
                            sEmployeeQueryString = !(string.IsNullOrEmpty(itemPayhis.EmpNoFrom) || string.IsNullOrEmpty(itemPayhis.EmpNoTo))
                                ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' AND '" +
                                    EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' "
                                : (!string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' " : "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP");
                        }
                        else { sEmployeeQueryString = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim()); }

                        SQLPayAmt = SQLPayAmt + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";
                        SQLForCount = SQLForCount + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") " : string.Empty);
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? "and EMPLOYEE.EMP_NO between '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' and  '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' " : string.Empty);


                        if (itemPayhis.PrintRemark == "1")
                            sQuery6 = @"SELECT EMPCODE,PERIOD,CYCLE,PAYCODE,REMARKS FROM P_HTRX_REMARK WHERE EMPCODE IN (" + sEmployeeQueryString + ") AND PERIOD IN ( " + sPeriodRangeQueryString + ") AND CYCLE IN (" + (itemPayhis.Cycle.Contains("E") ? "'E'" : (itemPayhis.Cycle.Contains("M") ? "'M'" : (itemPayhis.Cycle.Contains("S") ? "'S'" : (itemPayhis.Cycle.Contains("B") ? "'B'" : "'" + EscapeListValues(itemPayhis.Cycle) + "'")))) + ")";


                        break;

                    case "D":
                        String sDeptQueryString = HttpContext.Current.Session["PayHistory_Department"].ToString();

                        SQLPayAmt = SQLPayAmt + " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") ";
                        SQLForCount = SQLForCount + " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") ";

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") " : string.Empty);
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") " : string.Empty);

                        break;

                    case "C":
                        if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                        {
                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER='" + EscapeSqlLiteral(itemPayhis.CostcentreFrom) + "' ";
                            SQLForCount = SQLForCount + " and P_HTRX.COSTCENTER='" + EscapeSqlLiteral(itemPayhis.CostcentreFrom) + "' ";

                            SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COSTCENTER='" + EscapeSqlLiteral(itemPayhis.CostcentreFrom) + "' " : string.Empty);
                            SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and P_HTRX.COSTCENTER='" + EscapeSqlLiteral(itemPayhis.CostcentreFrom) + "' " : string.Empty);

                        }
                        else
                        {
                            string sCostCenQueryString = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();

                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") ";
                            SQLForCount = SQLForCount + " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") ";

                            SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") " : string.Empty);
                            SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") " : string.Empty);

                        }


                        if (itemPayhis.ExportFlag == "1")
                        {
                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER<>'' ";
                            SQLForCount = SQLForCount + " and P_HTRX.COSTCENTER<>'' ";

                            SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COSTCENTER<>'' " : string.Empty);
                            SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and P_HTRX.COSTCENTER<>'' " : string.Empty);

                        }

                        break;
                    case "DD":
                        sPeriodRangeQueryString = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(),
                            itemPayhis.PeriodTo.Trim());

                        if (!string.IsNullOrEmpty(sqlTempEmp))
                        {
                            sEmployeeQueryString = !(string.IsNullOrEmpty(itemPayhis.EmpNoFrom) || string.IsNullOrEmpty(itemPayhis.EmpNoTo))
                                ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' AND '" +
                                    EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' "
                                : (!string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' " : "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP");
                        }
                        else { sEmployeeQueryString = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim()); }

                        SQLPayAmt = SQLPayAmt + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";
                        SQLForCount = SQLForCount + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") " : string.Empty);
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? "and EMPLOYEE.EMP_NO between '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' and  '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' " : string.Empty);

                        if (itemPayhis.PrintRemark == "1")
                            sQuery6 = @"SELECT EMPCODE,PERIOD,CYCLE,PAYCODE,REMARKS FROM P_HTRX_REMARK WHERE EMPCODE IN (" + sEmployeeQueryString + ") AND PERIOD IN ( " + sPeriodRangeQueryString + ") AND CYCLE IN (" + (itemPayhis.Cycle.Contains("E") ? "'E'" : (itemPayhis.Cycle.Contains("M") ? "'M'" : (itemPayhis.Cycle.Contains("S") ? "'S'" : (itemPayhis.Cycle.Contains("B") ? "'B'" : "'" + EscapeListValues(itemPayhis.Cycle) + "'")))) + ")";


                        break;
                    case "CD":
                        sPeriodRangeQueryString = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(),
                            itemPayhis.PeriodTo.Trim());

                        if (!string.IsNullOrEmpty(sqlTempEmp))
                        {
                            sEmployeeQueryString = !(string.IsNullOrEmpty(itemPayhis.EmpNoFrom) || string.IsNullOrEmpty(itemPayhis.EmpNoTo))
                                ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' AND '" +
                                    EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' "
                                : (!string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' " : "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP");
                        }
                        else { sEmployeeQueryString = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim()); }

                        SQLPayAmt = SQLPayAmt + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";
                        SQLForCount = SQLForCount + "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") ";

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? "AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ") " : string.Empty);
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? "and EMPLOYEE.EMP_NO between '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' and  '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' " : string.Empty);

                        if (itemPayhis.PrintRemark == "1")
                            sQuery6 = @"SELECT EMPCODE,PERIOD,CYCLE,PAYCODE,REMARKS FROM P_HTRX_REMARK WHERE EMPCODE IN (" + sEmployeeQueryString + ") AND PERIOD IN ( " + sPeriodRangeQueryString + ") AND CYCLE IN (" + (itemPayhis.Cycle.Contains("E") ? "'E'" : (itemPayhis.Cycle.Contains("M") ? "'M'" : (itemPayhis.Cycle.Contains("S") ? "'S'" : (itemPayhis.Cycle.Contains("B") ? "'B'" : "'" + EscapeListValues(itemPayhis.Cycle) + "'")))) + ")";


                        break;

                    default:
                        break;
                }

                if (eo != null) eo.UpdateProgress(87);
                if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag != "1")
                {

                    SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY= '" + EscapeSqlLiteral(itemPayhis.Company) + "' ";
                    SQLForCount = SQLForCount + " and P_HTRX.COMPANY= '" + EscapeSqlLiteral(itemPayhis.Company) + "' ";

                    SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COMPANY= '" + EscapeSqlLiteral(itemPayhis.Company) + "' " : string.Empty);
                    SQLPayAmt3 += ((itemPayhis.Module == "IRAS") ? " and P_HTRX.COMPANY= '" + EscapeSqlLiteral(itemPayhis.Company) + "' " : string.Empty);
                }

                if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
                {
                    DataTable dtCompanyCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                    string ComColl = "";
                    if (dtCompanyCountry.Rows.Count > 0)
                    {
                        for (int k = 0; k < dtCompanyCountry.Rows.Count; k++)
                        {
                            ComColl = ComColl + dtCompanyCountry.Rows[k]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";
                        }
                        ComColl = ComColl.Substring(0, ComColl.Length - 3);

                        SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY IN ('" + ComColl + "') ";
                        SQLForCount = SQLForCount + " and P_HTRX.COMPANY IN ('" + ComColl + "') ";

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COMPANY IN ('" + ComColl + "') " : string.Empty);
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and P_HTRX.COMPANY IN ('" + ComColl + "') " : string.Empty);

                    }

                }
                if (BaseAdapter.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
                {
                    SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY='" + EscapeSqlLiteral(itemPayhis.Company) + "' ";
                }
                if (eo != null) eo.UpdateProgress(88);
                string _gldWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                string _gldWageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                if (_gldWageHide == "Y")
                {
                    SQLPayAmt = SQLPayAmt + " and EMPLOYEE.EMP_NO='' ";
                    SQLForCount = SQLForCount + " and EMPLOYEE.EMP_NO='' ";

                    SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and EMPLOYEE.EMP_NO='' " : string.Empty);
                    SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and EMPLOYEE.EMP_NO='' " : string.Empty);
                }
                if (_gldWageHide == "Q")
                {
                    SQLPayAmt = SQLPayAmt + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _gldWageQuery + ") ";
                    SQLForCount = SQLForCount + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _gldWageQuery + ") ";


                    SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _gldWageQuery + ")" : string.Empty);
                    SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _gldWageQuery + ")" : string.Empty);
                }

                SQLPayAmt = SQLPayAmt + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE","P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE","P_HTRX.COMPANY" } });
                SQLForCount = SQLForCount + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

                SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) : string.Empty);
                SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) : string.Empty);

                if (!itemPayhis.Printby.Trim().Equals("E") && !itemPayhis.Printby.Trim().Equals("DD") && !itemPayhis.Printby.Trim().Equals("CD"))
                {
                    if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                    {
                        SQLPayAmt = SQLPayAmt + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                        SQLForCount = SQLForCount + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

                        SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery : string.Empty);
                        SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery : string.Empty);
                    }
                }
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
                {
                    SQLPayAmt = SQLPayAmt + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;
                    SQLForCount = SQLForCount + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

                    SQLPayAmt2 += (itemPayhis.IncludeNextYearBONUSP ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP : string.Empty);
                    SQLPayAmt3 += (itemPayhis.Module == "IRAS" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP : string.Empty);
                }


                if (eo != null) eo.UpdateProgress(89);
                EmployeeCountByPeriod(DbConn, itemPayhis, sqlTempEmp);
                if (eo != null) eo.UpdateProgress(90);
                if (PayrollSession.Country == "SINGAPORE" & isNonPivot)
                    OWAWCPFEMPEEERByPeriod(DbConn, itemPayhis, sqlTempEmp);
                if (PayrollSession.Country == "SINGAPORE")
                    MSOANDMSOADDByPeriod(DbConn, itemPayhis, sqlTempEmp);

                if (PayrollSession.Country != "SINGAPORE" && !DbConn.dbDataSet.Tables.Contains("dtOWAWCPFEMPEEER"))
                    OTWAGEByPeriod(DbConn, itemPayhis, sqlTempEmp);

                if (eo != null) eo.UpdateProgress(91);
                if (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD"))
                {
                    NEW_SALARYByPeriod(DbConn, itemPayhis, sqlTempEmp);
                }
                if (eo != null) eo.UpdateProgress(92);
                if (!itemPayhis.ExcludeLeave)
                {
                    SickLeaveCountByPeriod(DbConn, itemPayhis, true, sqlTempEmp);
                    if (eo != null) eo.UpdateProgress(93);
                    AnnualLeaveCountByPeriodKhin(DbConn, itemPayhis, true);
                    if (eo != null) eo.UpdateProgress(94);
                }
                AverageGrossWageByPeriod(DbConn, itemPayhis, true, sqlTempEmp);
                if (eo != null) eo.UpdateProgress(95);
                if (isDisplayOT) TotalOTByPeriod(DbConn, itemPayhis, true, sqlTempEmp);
                if (eo != null) eo.UpdateProgress(112);
                SQLPayAmt = SQLPayAmt + " GROUP BY P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.PAYCODE,P_HTRX.TRANSTYPE,P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,EMPLOYEE.PR_APPROVE_DATE,EMPLOYER_CPF_REF";

                SQLPayAmt += (itemPayhis.IncludeNextYearBONUSP ? " UNION ALL \r\n " + SQLPayAmt2 : string.Empty);

                // A space before UNION: the GROUP BY above ends on a column name, which the UNION ran into.
                SQLPayAmt += (itemPayhis.Module == "IRAS" ? " UNION ALL \r\n " + SQLPayAmt3 : string.Empty);

                SQLPayAmt = SQLPayAmt + " order by EMPCODE";

                bool isOpenTable;
                if (isMultiCurrency && itemPayhis.MultiCurrency == "L")
                {
                    SQLPayAmt = SQLPayAmt.Replace("AMT_EE", "CV_AMT_EE");
                    SQLPayAmt = SQLPayAmt.Replace("AMT_ER", "CV_AMT_ER");
                    isOpenTable = DbConn.OpenTable(SQLPayAmt, bWithTrans, "TEMP");
                    DbConn.dbDataSet.Tables["TEMP"].Columns["CV_AMT_EE"].ColumnName = "AMT_EE";
                    DbConn.dbDataSet.Tables["TEMP"].Columns["CV_AMT_ER"].ColumnName = "AMT_ER";
                    ErrMsg = !isOpenTable ? DbConn.ErrMsg : "";
                }
                else
                {
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "TEMP");
                }

                if (!isOpenTable) ErrMsg = DbConn.ErrMsg;
                DataTable TempDt = new System.Data.DataTable("TEMP");

                string SQLAllowance = @"SELECT IS_FUND ,IS_TAX,IS_GROSS,YEAR,ALLOW_CODE,[DESC] FROM ALLOWNCE
WHERE YEAR BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom.Trim().Substring(0, 4)) + "' and '" + EscapeSqlLiteral(itemPayhis.PeriodTo.Trim().Substring(0, 4)) + "'";

                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLAllowance, bWithTrans, "ALLOWNCE");
                if (!isOpenTable) ErrMsg = DbConn.ErrMsg;

                string SQLEMPSERV = @"SELECT OCCUPATION,SECTION,EMP_NO,PERIOD FROM EMPSERV
WHERE PERIOD BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom.Trim()) + "' and '" + EscapeSqlLiteral(itemPayhis.PeriodTo.Trim()) + "'";

                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLEMPSERV, bWithTrans, "EMPSERV");
                if (!isOpenTable) ErrMsg = DbConn.ErrMsg;

                if (eo != null) eo.UpdateProgress(113);

                if (PayrollSession.Customize_Company != "STE")
                {
                    string query = ";WITH CTE AS ("
                + "\r\n SELECT X.EMP_NO, X.CAREERID, X.NVCACCUM, X.NEW_SALARY, "
                + "\r\n ROW_NUMBER() OVER (PARTITION BY X.EMP_NO ORDER BY X.PAY_EFFECTIVE_DATE DESC) AS RowNum "
                + "\r\n FROM EMP_PROS X WHERE ";
                    if (!string.IsNullOrEmpty(sEmployeeQueryString))
                        query += "\r\n X.EMP_NO IN (" + sEmployeeQueryString + ") AND ";
                    query += "\r\n X.PAY_EFFECTIVE_DATE <= DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, '" + EscapeSqlLiteral(itemPayhis.PeriodFrom.Trim() + "01") + @"'))), DATEADD(MONTH, 1, '" + EscapeSqlLiteral(itemPayhis.PeriodTo.Trim() + "01") + @"'))) 
 SELECT P_HTRX.EMPCODE, P_HTRX.[PERIOD], 
 CONVERT(DECIMAL(18,2), ISNULL(" + Query.Decrypt("L.NVCACCUM", PayrollSession.IsEncrypt) + " * SUM(" + Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + ") / " + Query.Decrypt("L.NEW_SALARY", PayrollSession.IsEncrypt) + @", 0)) AS [NVCAMT], 
 CONVERT(DECIMAL(18,2), ISNULL(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + "), 0) - CONVERT(DECIMAL(18,2), ISNULL(" + Query.Decrypt("L.NVCACCUM", PayrollSession.IsEncrypt) + " * SUM(" + Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + ") / " + Query.Decrypt("L.NEW_SALARY", PayrollSession.IsEncrypt) + @", 0))) AS [BASICNVCAMT] 
 FROM EMPLOYEE 
 INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
 LEFT JOIN CTE L ON L.EMP_NO = P_HTRX.EMPCODE AND L.RowNum = 1 
 WHERE P_HTRX.PERIOD BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom.Trim()) + @"' AND '" + EscapeSqlLiteral(itemPayhis.PeriodTo.Trim()) + @"' 
 AND P_HTRX.PAYCODE = 'BASIC' 
 AND ISNULL(" + Query.Decrypt("L.NVCACCUM", PayrollSession.IsEncrypt) + @", 0) > 0 
 AND " +
                    Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + @" <> 0 
 AND P_HTRX.CYCLE IN ('" + EscapeListValues(itemPayhis.Cycle.Trim()) + @"') 
 AND ISNULL(P_HTRX.TRIAL_RUN, '') <> 'T' 
 AND " +
                     Query.Decrypt("L.NEW_SALARY", PayrollSession.IsEncrypt) + @" <> 0 ";
                    if (!string.IsNullOrEmpty(sEmployeeQueryString))
                        query += "\r\n AND EMPLOYEE.EMP_NO IN (" + sEmployeeQueryString + ")";
                    query += "\r\n GROUP BY P_HTRX.EMPCODE, L.NEW_SALARY, L.NVCACCUM, P_HTRX.PERIOD " +
                    "\r\n ORDER BY P_HTRX.EMPCODE, P_HTRX.PERIOD";

                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, query, bWithTrans, "EMP_PROS");
                    if (!isOpenTable) ErrMsg = DbConn.ErrMsg;

                    if (eo != null) eo.UpdateProgress(114);

                    DataRow[] ResultNVCRows = DbConn.dbDataSet.Tables["TEMP"].Select("PAYCODE = 'NVC' or PAYCODE ='BASICNVC'");

                    timer = DateTime.MinValue;

                    foreach (DataRow erRow in DbConn.dbDataSet.Tables["EMP_PROS"].Rows)
                    {
                        if (eo != null)
                        {
                            DateTime tmNow = DateTime.Now;
                            if ((tmNow - timer).TotalSeconds >= 20D)
                            {
                                eo.UpdateProgress(110);
                                timer = tmNow;
                            }
                        }

                        foreach (DataRow drNVC in ResultNVCRows)
                        {
                            if (erRow["EMPCODE"].ToString() == drNVC["EMPCODE"].ToString() && int.Parse(drNVC["PERIOD"].ToString()) >= int.Parse(erRow["PERIOD"].ToString()) && drNVC["PAYCODE"].ToString().Trim() == "NVC")
                                drNVC["AMT_EE"] = erRow["NVCAMT"];
                            if (erRow["EMPCODE"].ToString() == drNVC["EMPCODE"].ToString() && int.Parse(drNVC["PERIOD"].ToString()) >= int.Parse(erRow["PERIOD"].ToString()) && drNVC["PAYCODE"].ToString().Trim() == "BASICNVC")
                                drNVC["AMT_EE"] = erRow["BASICNVCAMT"];
                        }
                    }
                    //Resolve data for terminated employee
                    string SQLTerminated = string.Empty;
                    SQLTerminated = "SELECT EMP_NO AS EMPCODE, FORMAT(CAST(TERMINATION_DATE AS DATETIME), 'yyyyMM') AS PERIOD FROM EMPLOYEE WHERE TERMINATION_DATE IS NOT NULL";
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLTerminated, bWithTrans, "TERMINATEDEMP");
                    if (!isOpenTable) ErrMsg = DbConn.ErrMsg;

                    timer = DateTime.MinValue;

                    foreach (DataRow TerminatedEmpRow in DbConn.dbDataSet.Tables["TERMINATEDEMP"].Rows)
                    {
                        if (eo != null)
                        {
                            DateTime tmNow = DateTime.Now;
                            if ((tmNow - timer).TotalSeconds >= 20D)
                            {
                                eo.UpdateProgress(111);
                                timer = tmNow;
                            }
                        }

                        foreach (DataRow drNVC in ResultNVCRows)
                        {
                            if (TerminatedEmpRow["EMPCODE"].ToString() == drNVC["EMPCODE"].ToString()
                                && int.Parse(drNVC["PERIOD"].ToString()) > int.Parse(TerminatedEmpRow["PERIOD"].ToString())
                                && drNVC["PAYCODE"].ToString().Trim() == "NVC")
                                drNVC["AMT_EE"] = 0D;

                            if (TerminatedEmpRow["EMPCODE"].ToString() == drNVC["EMPCODE"].ToString()
                                && int.Parse(drNVC["PERIOD"].ToString()) > int.Parse(TerminatedEmpRow["PERIOD"].ToString())
                                && drNVC["PAYCODE"].ToString().Trim() == "BASICNVC")
                                drNVC["AMT_EE"] = 0D;
                        }

                    }
                }

                if (eo != null) eo.UpdateProgress(96);
                foreach (DataRow drow in DbConn.dbDataSet.Tables["TEMP"].Rows)
                {
                    assignTempDetail(drow, ref DbConn);
                }
                reprocessCpfEmpLogic(ref DbConn);
                if (eo != null) eo.UpdateProgress(97);
                TempDt = ReportEngine.Sorting_PayHistory(DbConn.dbDataSet.Tables["TEMP"], "PAYCODE_SORT");
                DbConn.dbDataSet.Tables.Remove("TEMP");
                DbConn.dbDataSet.Tables.Add(TempDt);
                if (eo != null) eo.UpdateProgress(98);
                if (itemPayhis.PrintRemark == "1" && sQuery6 != string.Empty)
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, sQuery6, bWithTrans, "PAYROLL_REMARK");
                if (eo != null) eo.UpdateProgress(99);
                SQLPayAmt = "select OT_DESC,IS_FUND,IS_TAX from PPARA_OT,Companies_Countries \r\nwhere CompanyCode = '" + EscapeSqlLiteral(itemPayhis.Company) + "'  and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE ";
                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_OT");
                SQLPayAmt = "select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  \r\nwhere CompanyCode = '" + EscapeSqlLiteral(itemPayhis.Company) + "'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_SF");
                SQLPayAmt = "select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  \r\nwhere CompanyCode = '" + EscapeSqlLiteral(itemPayhis.Company) + "'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_SF");

                if (PayrollSession.Country == "SINGAPORE")
                {
                    SQLPayAmt = "select RD_DESC,RESTDAY_DESC,RESTDAY_FUND,RESTDAY_TAX,RESTDAY_TYPE,RD_STATUS from PPARA_RD,Companies_Countries \r\nwhere CompanyCode = '" + EscapeSqlLiteral(itemPayhis.Company) + "'  and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ";
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_RD");
                    if (DbConn.dbDataSet.Tables["PPARA_RD"].Rows.Count == 0)
                    {
                        DbConn.ErrMsg = "There is no data in [PPARA_RD] Table. Please contact support for assistance.";
                        return false;
                    }
                }
                else if (PayrollSession.Country == "MALAYSIA")
                {
                    SQLPayAmt = "select RD_DESC,IS_FUND,IS_TAX,RD_TYPE,RD_STATUS from PPARA_RD,Companies_Countries \r\nwhere CompanyCode = '" + EscapeSqlLiteral(itemPayhis.Company) + "'  and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ";
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_RD");
                    if (DbConn.dbDataSet.Tables["PPARA_RD"].Rows.Count == 0)
                    {
                        DbConn.ErrMsg = "There is no data in [PPARA_RD] Table. Please contact support for assistance.";
                        return false;
                    }
                }

                if (eo != null) eo.UpdateProgress(100);

                Dictionary<string, string> tablesChecklist = new Dictionary<string, string> { { "PPARA_LV", "PPARA_LV" } };
                string errMessage = string.Empty;

                bool isPPARA_LVExists = ReportEngine.AreTableAndDataExists(tablesChecklist, ref errMessage, ref DbConn);
                if (isPPARA_LVExists)
                {
                    SQLPayAmt = "select NPLCODE,IS_FUND from PPARA_LV,Companies_Countries \r\nwhere CompanyCode = '" + EscapeSqlLiteral(itemPayhis.Company) + "'  and PPARA_LV.PROFILECODE=Companies_Countries.PROFILECODE ";
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_LV");
                    if (DbConn.dbDataSet.Tables["PPARA_LV"].Rows.Count == 0)
                    {
                        DbConn.ErrMsg = "There is no data in [PPARA_LV] Table. Please contact support for assistance.";
                        return false;
                    }
                }

                if (eo != null) eo.UpdateProgress(101);

                SQLPayAmt = @"SELECT RESTDAY_FUND,RESTDAY_TAX,MVC FROM PAYPARA1
WHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='" + EscapeSqlLiteral(itemPayhis.Company) + "')";

                isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "PPARA_RS");
                if (eo != null) eo.UpdateProgress(102);

                string sRestAmt = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["MVC"].ToString().Trim() : null;
                CompanynameAdapter cnAdapter = new CompanynameAdapter();
                if (itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD")
                {
                    if (PayrollSession.Country == "MALAYSIA")
                    {
                        pk = new DataColumn[4];
                        pk[0] = DBTable.Columns["EMP_NO"];
                        pk[1] = DBTable.Columns["COMPANY"];
                        pk[2] = DBTable.Columns["PAYCODE_SORT"];
                        pk[3] = DBTable.Columns["TRANSTYPE"];

                        DBTable.PrimaryKey = pk;

                        pk = new DataColumn[4];
                        pk[0] = TempTable.Columns["EMP_NO"];
                        pk[1] = TempTable.Columns["COMPANY"];
                        pk[2] = TempTable.Columns["PAYCODE_SORT"];
                        pk[3] = TempTable.Columns["TRANSTYPE"];

                        TempTable.PrimaryKey = pk;
                    }
                    else
                    {
                        pk = new DataColumn[3];
                        pk[0] = DBTable.Columns["EMP_NO"];
                        pk[1] = DBTable.Columns["COMPANY"];
                        pk[2] = DBTable.Columns["PAYCODE_SORT"];

                        DBTable.PrimaryKey = pk;

                        pk = new DataColumn[3];
                        pk[0] = TempTable.Columns["EMP_NO"];
                        pk[1] = TempTable.Columns["COMPANY"];
                        pk[2] = TempTable.Columns["PAYCODE_SORT"];

                        TempTable.PrimaryKey = pk;
                    }
                }
                if (itemPayhis.Printby == "D")
                {
                    pk = new DataColumn[2];
                    pk[0] = DBTable.Columns["DEPARTMENT"];
                    pk[1] = DBTable.Columns["PAYCODE_SORT"];

                    DBTable.PrimaryKey = pk;

                    pk = new DataColumn[2];
                    pk[0] = TempTable.Columns["DEPARTMENT"];
                    pk[1] = TempTable.Columns["PAYCODE_SORT"];

                    TempTable.PrimaryKey = pk;
                }
                if (itemPayhis.Printby == "C")
                {
                    pk = new DataColumn[2];
                    pk[0] = DBTable.Columns["COSTCENTER"];
                    pk[1] = DBTable.Columns["PAYCODE_SORT"];

                    DBTable.PrimaryKey = pk;

                    pk = new DataColumn[2];
                    pk[0] = TempTable.Columns["COSTCENTER"];
                    pk[1] = TempTable.Columns["PAYCODE_SORT"];

                    TempTable.PrimaryKey = pk;
                }
                if (itemPayhis.Printby == "Y")
                {
                    pk = new DataColumn[2];
                    pk[0] = DBTable.Columns["COMPANY"];
                    pk[1] = DBTable.Columns["PAYCODE_SORT"];

                    DBTable.PrimaryKey = pk;

                    pk = new DataColumn[2];
                    pk[0] = TempTable.Columns["COMPANY"];
                    pk[1] = TempTable.Columns["PAYCODE_SORT"];

                    TempTable.PrimaryKey = pk;
                }

                if (DbConn.dbDataSet.Tables["TEMP"].Rows.Count > 0)
                {
                    timer = DateTime.MinValue;

                    foreach (DataRow Row in DbConn.dbDataSet.Tables["TEMP"].Rows)
                    {
                        if (eo != null)
                        {
                            DateTime tmNow = DateTime.Now;
                            if ((tmNow - timer).TotalSeconds >= 20D)
                            {
                                eo.UpdateProgress(102);
                                timer = tmNow;
                            }
                        }

                        assignIsTax2(Row, ref DbConn);

                        if (itemPayhis.IsPPARA_LV)
                        {
                            if (Row["TRANSTYPE"].ToString().Trim().ToUpper() == "ALLOW"
                                && DbConn.dbDataSet.Tables["PPARA_LV"].Select("NPLCODE ='" + Row["PAYCODE_SORT"].ToString().Trim().Replace("'", "''") + "'").Count() > 0)
                                Row["PAYCODE_SORT"] = Row["PAYCODE_SORT"].ToString().Trim() + "_ALLOW";
                        }
                        else
                        {
                            if (Row["TRANSTYPE"].ToString().Trim().ToUpper() == "ALLOW"
                                && (Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-C"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-L"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-N"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-O"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-C"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-L"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-N"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-O"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL HR-C"
                                || Row["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL HR-L"))
                                Row["PAYCODE_SORT"] = Row["PAYCODE_SORT"].ToString().Trim() + "_ALLOW";

                        }

                        string sPAYCODE_SORT = Row["PAYCODE_SORT"].ToString().Trim();
                        Double sFREQUENCY = double.Parse(Row["FREQUENCY"].ToString());
                        string sINT = Row["INTSORT"].ToString().Trim();
                        string sPeriod = Row["PERIOD"].ToString().Trim();
                        int iPeriod = int.Parse(sPeriod.Substring(4, 2));
                        string sTranstype = Row["TRANSTYPE"].ToString().Trim();
                        string sEmpNo = Row["EMPCODE"].ToString().Trim();

                        string sPayCode = Row["PAYCODE"].ToString().Trim();
                        string sIsFund = Row["IS_FUND"].ToString().Trim();
                        string sIsTax = Row["IS_TAX"].ToString().Trim();

                        double dSumAmt1 = Row["AMT_EE"].ToString().Trim() == "" ? 0D : double.Parse(Row["AMT_EE"].ToString().Trim());
                        double dSumAmt2 = Row["AMT_ER"].ToString().Trim() == "" ? 0D : double.Parse(Row["AMT_ER"].ToString().Trim());

                        string sDepartment = Row["DEPARTMENT"].ToString().Trim();
                        string sCostcenter = Row["COSTCENTER"].ToString().Trim();
                        string sCompany = Row["COMPANY"].ToString().Trim();
                        string sCategory = Row["CATEGORY"].ToString().Trim();
                        string sOccupation = Row["OCCUPATION_CODE"].ToString().Trim();
                        string sSection = Row["SECTION"].ToString().Trim();

                        double sCPFEMPEE = 0;
                        double sCPFEMPER = 0;
                        string sCPFEMPER_AC = string.Empty;
                        if (PayrollSession.Country == "SINGAPORE")
                        {
                            sCPFEMPEE = Convert.ToDouble(Row["CPFEMPEE_PERCENT"]);
                            sCPFEMPER = Convert.ToDouble(Row["CPFEMPER_PERCENT"]);
                            sCPFEMPER_AC = Row["EMPLOYER_CPF_AC"].ToString().Trim();
                        }
                        if (sPayCode != "HOURLY_RATE" && sPayCode != "NPL_AMT" && sPayCode != "SHIFTAMT" && sPayCode != "ABSENT_AMT" && sPayCode != "LATENESS_AMT" && sPayCode != "ANLV_YTD" && sPayCode != "SICKLV_YTD" & sPayCode != "TOTAL_NPL" && sPayCode != "DAILY_RATE" && sPayCode != "OTAMT" && sPayCode != "BANKAMT" && sPayCode != "CASHAMT" && sPayCode != "CHEQAMT" && sPayCode != "TOTAL_BONUS" && sPayCode != "RESTAMT" && sPayCode != "HOURLY_RATE" && sPayCode != "DAILY_RATE" && ((sPayCode != "BASICNVC" && sPayCode != "NVC") || (!string.IsNullOrEmpty(sRestAmt) && sRestAmt != "0")) && sPayCode != "TAX_WAGE_NORMAL" && sPayCode != "TOTAL_SOCSO_WAGE" && sPayCode != "TOTAL_TAX_WAGE" && sPayCode != "TOTAL_EIS_WAGE")
                        {
                            if (!isNonPivot && (sPayCode == "TOTAL_ALLOWANCE" || sPayCode == "TOTAL_DEDUCTION"))
                            {
                                continue;
                            }
                            sPayCode = !(Row["DESC"].ToString().Trim() != "" && sTranstype == "ALLOW") ?
                                sPayCode.Trim().Replace('_', ' ').ToUpper() : Row["DESC"].ToString().Trim();
                            PayhisProfileItem itemDetails = new PayhisProfileItem();
                            itemDetails.EmpNo = sEmpNo;

                            DataRow[] Result = DbConn.dbDataSet.Tables["PPARA_OT"].Select("OT_DESC ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                            DataRow[] Result2 = null;
                            if (PayrollSession.Country == "MALAYSIA")
                            {
                                Result2 = DbConn.dbDataSet.Tables["PPARA_SF"].Select("SHIFT_DESC ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + @"' AND '" + Row["TRANSTYPE"].ToString().Trim().Replace("'", "''") + @"' = 'SHIFT'");
                            }
                            else
                            {
                                Result2 = DbConn.dbDataSet.Tables["PPARA_SF"].Select("SHIFT_DESC ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                            }

                            DataRow[] Result3 = null;
                            if (itemPayhis.IsPPARA_LV)
                            {
                                Result3 = DbConn.dbDataSet.Tables["PPARA_LV"].Select("NPLCODE ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                            }
                            if (Result.Length != 0)
                            {
                                itemDetails.CPF = Result != null && Result.Length != 0 ? Result[0]["IS_FUND"].ToString() : "";
                                itemDetails.Tax = Result != null && Result.Length != 0 ? Result[0]["IS_TAX"].ToString() : "";
                            }
                            else if (Result2.Length != 0)
                            {
                                itemDetails.CPF = Result2 != null && Result2.Length != 0 ? Result2[0]["IS_FUND"].ToString() : "";
                                itemDetails.Tax = Result2 != null && Result2.Length != 0 ? Result2[0]["IS_TAX"].ToString() : "";
                            }
                            else if (Result3 != null && Result3.Length != 0)
                            {
                                itemDetails.CPF = Result3 != null && Result3.Length != 0 ? Result3[0]["IS_FUND"].ToString() : "";
                                itemDetails.Tax = sIsTax;
                                itemDetails.IsPPARA_LV = true;
                            }
                            else if (PayrollSession.Country == "SINGAPORE" && sTranstype == "RESTDAY")
                            {
                                DataRow[] Result4 = DbConn.dbDataSet.Tables["PPARA_RD"].Select("RESTDAY_TYPE ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                                if (Result4.Length != 0)
                                {
                                    itemDetails.CPF = Result4 != null && Result4.Length != 0 ? Result4[0]["RESTDAY_FUND"].ToString() : sPayCode;
                                    itemDetails.Tax = Result4 != null && Result4.Length != 0 ? Result4[0]["RESTDAY_TAX"].ToString() : sPAYCODE_SORT;
                                }
                            }
                            else if (PayrollSession.Country == "MALAYSIA" && sTranstype == "RESTDAY")
                            {
                                DataRow[] Result4 = DbConn.dbDataSet.Tables["PPARA_RD"].Select("RD_DESC ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                                if (Result4.Length != 0)
                                {
                                    itemDetails.CPF = Result4 != null && Result4.Length != 0 ? Result4[0]["IS_FUND"].ToString() : sPayCode;
                                    itemDetails.Tax = Result4 != null && Result4.Length != 0 ? Result4[0]["IS_TAX"].ToString() : sPAYCODE_SORT;
                                }
                            }
                            else if (PayrollSession.Country != "SINGAPORE" && (sPayCode.Trim() == "0.5D DAY" || sPayCode.Trim() == "1.0D DAY" || sPayCode == "2.0D DAY" || sPayCode.Trim() == "0.5LDAY#" || sPayCode.Trim() == "1.0LDAY#" || sPayCode == "2.0LDAY#" || sPayCode.Trim() == "1.5D DAY" || sPayCode == "1.5LDAY#"))
                            {
                                itemDetails.CPF = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["RESTDAY_FUND"].ToString() : "";
                                itemDetails.Tax = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["RESTDAY_TAX"].ToString() : "";
                            }
                            else if (!itemPayhis.IsPPARA_LV && (sPayCode.Trim() == "NPL DAY-L" || sPayCode.Trim() == "NPL HR-L" || sPayCode.Trim() == "ABSENT-L" || sPayCode.Trim() == "NPL DAY-O" || sPayCode.Trim() == "ABSENT-O"))
                            {
                                itemDetails.CPF = "A";
                                itemDetails.Tax = sIsTax;
                            }

                            else
                            {
                                itemDetails.CPF = sIsFund;
                                itemDetails.Tax = sIsTax;
                            }
                            if (PayrollSession.Country == "INDONESIA" && (sTranstype == "ABSENT" || sTranstype == "NPL_DAY" || sTranstype == "NPL_HOUR" || sPayCode == "BASIC"))
                                itemDetails.CPF = "T";

                            itemDetails.CPF2 = "O";
                            itemDetails.DepFrom = sDepartment;
                            itemDetails.CostcentreFrom = sCostcenter;
                            itemDetails.Company = sCompany;
                            itemDetails.Category = sCategory;
                            itemDetails.Occupation = sOccupation;
                            itemDetails.Section = sSection;

                            if (PayrollSession.Country == "SINGAPORE")
                            {
                                itemDetails.CPFEMPEE_PERCENT = sCPFEMPEE;
                                itemDetails.CPFEMPER_PERCENT = sCPFEMPER;
                                itemDetails.EMPLOYER_CPF = sCPFEMPER_AC;
                            }

                            if (PayrollSession.Country == "SINGAPORE" && sTranstype == "RESTDAY")
                            {
                                DataView dViewRd = DbConn.dbDataSet.Tables["PPARA_RD"].DefaultView;
                                dViewRd.RowFilter = "RESTDAY_TYPE ='" + Row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'";
                                if (dViewRd.Count > 0)
                                {
                                    itemDetails.Paycode = dViewRd != null && dViewRd.Count > 0 ? dViewRd[0]["RD_DESC"].ToString() : sPayCode;
                                    itemDetails.PAYCODE_SORT = dViewRd != null && dViewRd.Count > 0 ? dViewRd[0]["RD_DESC"].ToString() : sPAYCODE_SORT;
                                    itemDetails.INTSORT = (int.Parse(sINT) + int.Parse(Row["SORT"].ToString())).ToString();
                                    itemDetails.Sort = SORT_RESTDAY + int.Parse(Row["SORT"].ToString());
                                }
                            }
                            else if (Row["PAYCODE"].ToString().Trim() == "BASIC" && sTranstype == "ALLOW")
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.PAYCODE_SORT = sPAYCODE_SORT;
                                itemDetails.INTSORT = "1000";

                            }
                            else
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.PAYCODE_SORT = sPAYCODE_SORT;
                                itemDetails.INTSORT = sINT;
                            }
                            itemDetails.Transtype = sTranstype;
                            itemDetails.Tax2 = sTranstype == "ABSENT" ? "1" : Row["IS_TAX2"].ToString().Trim();
                            itemDetails.Printby = itemPayhis.Printby;


                            if ((!(sPayCode.ToUpper().Contains("BONUSP") && (sPAYCODE_SORT.Contains("CURRYEAR") || sPAYCODE_SORT.Contains("NEXTYEAR")))
                                && (sPayCode != "FWL" && sPayCode != "ANLV BAL" && sPayCode != "TOTAL CPF" && sPayCode != "TOTAL EPF" && sPayCode != "TOTAL EIS" && sPayCode != "TOTAL SOCSO" && sTranstype != "OVERTIME" && !(sTranstype.Length > 3 && sTranstype.Substring(0, 3) == "NPL") && !(dSumAmt1 == 0))) || sPayCode == "GROSS WAGE" || sPayCode == "NETT WAGE"
                                || sPayCode == "BASIC")
                            {
                                if (sPayCode == "BASIC")
                                {
                                    itemDetails.Paycode = "BASIC SALARY";
                                    itemDetails.Sort = SORT_BASIC;
                                    itemDetails.Tax2 = "1";
                                }
                                else if (sPayCode == "GROSS WAGE")
                                {
                                    itemDetails.Paycode = "GROSS WAGES";
                                    itemDetails.Sort = SORT_GROSSWAGE;
                                }
                                else if (sPayCode == "EIS WAGE")
                                {
                                    itemDetails.Paycode = "EIS WAGE";
                                    itemDetails.Sort = SORT_EISWAGE;
                                }
                                else if (sPayCode == "CPF WAGE" || sPayCode == "EPF WAGE")
                                {
                                    itemDetails.Paycode = PayrollSession.Country == "INDONESIA" ? "TAXABLE INCOME" : sPayCode == "CPF WAGE" ? "CPF WAGES" : sPayCode;
                                    itemDetails.Sort = SORT_CPFWAGE;
                                }
                                else if (sPayCode == "NETT WAGE")
                                {
                                    itemDetails.Paycode = "NETT WAGES";
                                    itemDetails.Sort = SORT_NETTWAGE;
                                }
                                else if (sPayCode == "CPFEMP")
                                {
                                    itemDetails.Paycode = PayrollSession.Country == "INDONESIA" ? "EMPLOYEE JHT" : "EMPLOYEE CPF";
                                    itemDetails.Sort = SORT_EMPCPF;
                                }
                                else if (sPayCode == "EIS EMP")
                                {
                                    itemDetails.Paycode = "EMPLOYEE EIS";
                                    itemDetails.Sort = SORT_EMPEIS;
                                }
                                else if (sPayCode == "EPF EMP")
                                {
                                    itemDetails.Paycode = "EMPLOYEE EPF";
                                    itemDetails.Sort = SORT_EMPCPF;
                                }
                                else if (sPayCode == "SOCSO EMP")
                                {
                                    itemDetails.Paycode = "EMPLOYEE SOCSO";
                                    itemDetails.Sort = SORT_EMPSOCSO;
                                }
                                else if (sPayCode == "EPFVOL EMP")
                                {
                                    itemDetails.Paycode = "EMPLOYEE EPF VOL";
                                    itemDetails.Sort = SORT_EMPVOL;
                                }

                                else
                                {
                                    if (sPayCode == "NIGHT SHIFT") itemDetails.Tax2 = "1";
                                    itemDetails.Sort = (PayrollSession.Country == "SINGAPORE" && sTranstype == "RESTDAY") ? itemDetails.Sort : SORT_ALLOWANCE;
                                }


                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                if (sPayCode != "BASICNVC" && sPayCode != "VOLCPF" && sPayCode != "JKN" && sPayCode != "JMP" && sPayCode != "JKK" && sPayCode != "JKM" && sPayCode != "JPK") UpdateRecord(itemDetails, DBTable, iPeriod, true);

                                if (PayrollSession.Country == "INDONESIA")
                                {
                                    if (sPayCode == "JKN")
                                    {
                                        itemDetails.Paycode = "EMPLOYEE JKN";
                                        itemDetails.Sort = SORT_EMPCPF;
                                        UpdateRecord(itemDetails, DBTable, iPeriod, true);
                                    }

                                    if (sPayCode == "JMP")
                                    {
                                        itemDetails.Paycode = "EMPLOYEE JP";
                                        itemDetails.Sort = SORT_EMPCPF;
                                        UpdateRecord(itemDetails, DBTable, iPeriod, true);
                                    }
                                }
                                if (PayrollSession.Country == "INDONESIA")
                                {
                                    if (sPayCode == "JPK")
                                    {
                                        itemDetails.Paycode = "IURAN KESEHATAN";
                                        itemDetails.Sort = SORT_ERCPF;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                    }
                                    if (sPayCode == "JKK")
                                    {
                                        itemDetails.Paycode = "JAMINAN KECELAKAAN KERJA";
                                        itemDetails.Sort = SORT_ERCPF;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                    }
                                    if (sPayCode == "JKM")
                                    {
                                        itemDetails.Paycode = "JAMINAN KEMATIAN";
                                        itemDetails.Sort = SORT_ERCPF;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                    }
                                }

                                if (sTranstype == "ABSENT")
                                {
                                    itemDetails.Amount = sFREQUENCY;
                                    itemDetails.Sort = SORT_ABSENT;
                                    UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                }

                                if (sTranstype == "SHIFT")
                                {
                                    itemDetails.Amount = sFREQUENCY;
                                    itemDetails.Sort = SORT_SHIFT;
                                    if (itemDetails.Paycode == "NIGHT SHIFT" && itemDetails.Transtype == "SHIFT") itemDetails.Tax2 = "1";
                                    UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                }

                                if (sTranstype == "RESTDAY")
                                {
                                    itemDetails.Amount = sFREQUENCY;
                                    itemDetails.Sort = PayrollSession.Country == "SINGAPORE" ? itemDetails.Sort : SORT_RESTDAY;
                                    UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                }
                            }


                            bool isRecordUpdated = false;

                            if (sTranstype == "OVERTIME" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.Sort = SORT_OVERTIME;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, DBTable, iPeriod, true);
                                itemDetails.Amount = sFREQUENCY;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }
                            if (sTranstype.Length >= 3 && sTranstype.Substring(0, 3) == "NPL" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.Sort = SORT_NPL;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                itemDetails.Tax2 = "1";
                                UpdateRecord(itemDetails, DBTable, iPeriod, true);
                                itemDetails.Amount = sFREQUENCY;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }

                            if (sPayCode == "VOLCPF" && PayrollSession.Country == "SINGAPORE" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = "EMPLOYEE VOL CPF";
                                itemDetails.Sort = SORT_EMPVOL;
                                itemDetails.Amount = dSumAmt1 * -1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, DBTable, iPeriod, true);

                                isRecordUpdated = true;
                            }

                            if (sPayCode == "VOLCPF" && PayrollSession.Country == "SINGAPORE" && dSumAmt2 != 0)
                            {
                                itemDetails.PAYCODE_SORT = "VOLCPF_ER";
                                itemDetails.Paycode = "EMPLOYER VOL CPF";
                                itemDetails.Sort = SORT_ERVOL;
                                itemDetails.Amount = dSumAmt2;
                                itemDetails.TotalAmount = dSumAmt2;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }

                            if ((sPayCode == "TOTAL CPF" || sPayCode == "TOTAL EPF") && PayrollSession.Country != "INDONESIA" && dSumAmt1 != 0)
                            {
                                if (PayrollSession.Country == "MALAYSIA")
                                {
                                    double synceEPFEEVOL, synceEPFERVOL;
                                    DataRow[] SyncEPFVOLRow = DbConn.dbDataSet.Tables["TEMP"].Select("PAYCODE='EPFVOL_EMP' AND PERIOD='" + sPeriod + "'");
                                    if (SyncEPFVOLRow.Length != 0)
                                    {
                                        synceEPFEEVOL = Convert.ToDouble(SyncEPFVOLRow[0]["AMT_EE"].ToString());
                                        synceEPFERVOL = Convert.ToDouble(SyncEPFVOLRow[0]["AMT_ER"].ToString());

                                        dSumAmt1 = dSumAmt1 + Math.Abs(synceEPFEEVOL) + Math.Abs(synceEPFERVOL);
                                    }
                                }

                                itemDetails.Paycode = sPayCode;
                                itemDetails.Sort = SORT_TOTALFUND;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }
                            if (sPayCode == "TOTAL EIS" && PayrollSession.Country == "MALAYSIA" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.Sort = SORT_TOTALFUND;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }

                            if (sPayCode == "TOTAL SOCSO" && PayrollSession.Country == "MALAYSIA" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = sPayCode;
                                itemDetails.Sort = SORT_TOTALFUND;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }

                            if (sPayCode == "FWL" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = PayrollSession.Country == "INDONESIA" ? "FUNCTION" : "FWL";
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                itemDetails.Sort = SORT_FWL;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);

                                isRecordUpdated = true;
                            }
                            if (sPayCode == "ANLV BAL" && dSumAmt1 != 0)
                            {
                                if (PayrollSession.Customize_Company == "STE") itemDetails.Paycode = "TAL Medisave"; else itemDetails.Paycode = "MSO";
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                itemDetails.Sort = SORT_MSO;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                isRecordUpdated = true;
                            }
                            if ((sPayCode == "SDF" || sPayCode == "HRD") && dSumAmt2 != 0)
                            {
                                itemDetails.Paycode = PayrollSession.Country == "INDONESIA" ? "JAMINAN KESEHATAN JST" : sPayCode;
                                itemDetails.Amount = dSumAmt2;
                                itemDetails.TotalAmount = dSumAmt2;
                                itemDetails.Sort = SORT_SDF;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                isRecordUpdated = true;
                            }

                            if (sPayCode == "CPFEMP")
                            {
                                if (dSumAmt2 != 0)
                                {
                                    itemDetails.Paycode = PayrollSession.Country == "INDONESIA" ? "EMPLOYER JHT" : "EMPLOYER CPF";
                                    itemDetails.Amount = dSumAmt2;
                                    itemDetails.Sort = SORT_ERCPF;
                                    itemDetails.TotalAmount = dSumAmt2;
                                    UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                    isRecordUpdated = true;
                                }
                            }
                            if (PayrollSession.Country == "INDONESIA")
                            {
                                if (sPayCode == "JKN")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER JKN";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_ERCPF;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }
                                if (sPayCode == "JMP")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER JP";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_ERCPF;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }
                            }

                            if (PayrollSession.Country == "MALAYSIA")
                            {
                                if (sPayCode == "EIS EMP")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER EIS";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_EREIS;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }

                                if (sPayCode == "EPF EMP")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER EPF";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_ERCPF;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }

                                if (sPayCode == "SOCSO EMP")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER SOCSO";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_ERSOCSO;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }

                                if (sPayCode == "EPFVOL EMP")
                                {
                                    if (dSumAmt2 != 0)
                                    {
                                        itemDetails.Paycode = "EMPLOYER EPF VOL";
                                        itemDetails.Amount = dSumAmt2;
                                        itemDetails.Sort = SORT_ERVOL;
                                        itemDetails.TotalAmount = dSumAmt2;
                                        UpdateRecord(itemDetails, TempTable, iPeriod, true);
                                        isRecordUpdated = true;
                                    }
                                }
                            }

                            if (sPayCode == "GROSS WAGE" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = "GROSS WAGE";
                                itemDetails.Sort = SORT_GROSSWAGE;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }
                            else if (sPayCode == "NETT WAGE")
                            {
                                itemDetails.Paycode = "NETT WAGES";
                                itemDetails.Sort = SORT_NETTWAGE;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }


                            if (sPayCode == "NVC" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = "MVC$";
                                itemDetails.Sort = SORT_NVC;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }

                            if (sPayCode == "BASICNVC" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = "BASICNVC$";
                                itemDetails.Sort = SORT_BASICNVC;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }

                            if (sPayCode == "BASIC" && dSumAmt1 != 0)
                            {
                                itemDetails.Paycode = "BASIC SALARY";
                                itemDetails.Sort = SORT_BASIC;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }

                            if (sPayCode.ToUpper().Contains("BONUSP") && (sPAYCODE_SORT.Contains("CURRYEAR") || sPAYCODE_SORT.Contains("NEXTYEAR")) && dSumAmt1 != 0)
                            {
                                itemDetails.Sort = itemDetails.PAYCODE_SORT.Contains("CURRYEAR") ? BONUSP_CURRYEAR : BONUSP_NEXTYEAR;
                                itemDetails.Amount = dSumAmt1;
                                itemDetails.TotalAmount = dSumAmt1;
                                UpdateRecord(itemDetails, TempTable, iPeriod, true);
                            }
                        }
                    }
                }

                //CPF OW PIVOT
                SQLPayAmt = string.Empty;
                if (!string.IsNullOrEmpty(sqlTempEmp))
                {
                    SQLPayAmt = SQLPayAmt + sqlTempEmp + "\r\n\r\n ";
                }

                if (PayrollSession.Country == "SINGAPORE" & statusPoling)
                {
                    SQLPayAmt = SQLPayAmt + "WITH CTE AS (SELECT EMPLOYEE.EMP_NO AS EMP_NO_CTE, P_HTRX.PERIOD AS PERIOD_CTE\r\n" +
                        "                        ,CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPEE_PERCENT\r\n" +
                        "                        ,CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPER_PERCENT\r\n" +
                        "                        FROM P_HTRX \r\n" +
                        "                        INNER JOIN EMPLOYEE \r\n" +
                        "                        ON P_HTRX.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                        "                        AND P_HTRX.PERIOD BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "'  \r\n";
                    if (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD"))
                    {
                        SQLPayAmt = SQLPayAmt + "AND P_HTRX.EMPCODE IN (" + sEmployeeQueryString + ") ";
                    }
                    else
                    {
                        if (itemPayhis.Printby.Trim().Equals("D"))
                        {
                            if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                            {
                                SQLPayAmt = SQLPayAmt + " and P_HTRX.DEPARTMENT='" + EscapeSqlLiteral(itemPayhis.DepFrom) + "' ";
                            }
                            else
                            {
                                string sDeptQueryString = HttpContext.Current.Session["PayHistory_Department"].ToString();

                                SQLPayAmt = SQLPayAmt + " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") ";
                            }
                        }
                        if (itemPayhis.Printby.Trim().Equals("C"))
                        {
                            if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                            {
                                SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER='" + EscapeSqlLiteral(itemPayhis.CostcentreFrom) + "' ";
                            }
                            else
                            {
                                string sCostCenQueryString = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();

                                SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") ";
                            }
                        }
                    }
                    if (itemPayhis.Printby == "Y" && itemPayhis.ExportFlag != "1")
                    {
                        SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY= '" + EscapeSqlLiteral(itemPayhis.Company) + "' ";
                    }

                    if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
                    {
                        DataTable dtCompanyCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                        string ComColl = "";
                        if (dtCompanyCountry.Rows.Count > 0)
                        {
                            for (int k = 0; k < dtCompanyCountry.Rows.Count; k++)
                            {
                                ComColl = ComColl + dtCompanyCountry.Rows[k]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";
                            }
                            ComColl = ComColl.Substring(0, ComColl.Length - 3);

                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY IN ('" + ComColl + "') ";
                        }
                    }
                    if (BaseAdapter.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
                    {
                        SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY='" + EscapeSqlLiteral(itemPayhis.Company) + "' ";
                    }
                    SQLPayAmt = SQLPayAmt + " GROUP BY P_HTRX.PERIOD,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO,EMPLOYEE.PR_APPROVE_DATE \r\n";
                    SQLPayAmt = SQLPayAmt + ") \r\n";
                }


                SQLPayAmt = SQLPayAmt + "select EMP_CODE,PERIOD,SUM(CPFOWWAGE)CPFOWWAGE,SUM(TOTALALLOWANCE)TotalAllowance,SUM(CPFAWWAGE)CPFAWWAGE,\r\n"
                + "SUM(ACTUAL_AW_PAID)ACTUAL_AW_PAID,SUM(OTWAGE) OTWAGE,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE,SECTION,EMPLOYER_CPF_REF AS EMPLOYER_CPF_AC"
                + (PayrollSession.Country == "SINGAPORE" ? ",CPFEMPEE_PERCENT,CPFEMPER_PERCENT\r\n" : "\r\n")
                + @" FROM (SELECT DISTINCT a.EMP_CODE,P_HTRX.PERIOD,ISNULL(" + Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + @" ,0) CPFOWWAGE, 
ISNULL((select ISNULL(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" ,0) from P_HTRX P where P.EMPCODE=P_HTRX.EMPCODE 
AND P.PERIOD=P_HTRX.PERIOD and P.CYCLE=P_HTRX.CYCLE and P.PAYCODE='TOTAL_ALLOWANCE' and P.TRIAL_RUN=P_HTRX.TRIAL_RUN),0) TotalAllowance,
ISNULL(" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + @",0) CPFAWWAGE, ISNULL(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @" ,0) ACTUAL_AW_PAID, ISNULL(" +
                Query.Decrypt("OTWAGE", PayrollSession.IsEncrypt) + @" ,0) OTWAGE, '' IS_FUND, '' IS_TAX,a.CYCLE,P_HTRX.DEPARTMENT,COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,EMPLOYEE.OCCUPATION_CODE,EMPSERV.SECTION,EMPLOYEE.EMPLOYER_CPF_REF "
                + (PayrollSession.Country == "SINGAPORE" & !statusPoling ? ",CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPEE_PERCENT \r\n" : "")
                + (PayrollSession.Country == "SINGAPORE" & !statusPoling ? ",CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPER_PERCENT \r\n" : "")
                + @"from EMPLOYEE,YTDEMPL a,P_HTRX LEFT JOIN EMPSERV ON P_HTRX.PERIOD = EMPSERV.PERIOD AND P_HTRX.EMPCODE = EMPSERV.EMP_NO where a.CYCLE=P_HTRX.CYCLE and a.PERIOD = P_HTRX.PERIOD and a.EMP_CODE=P_HTRX.EMPCODE and EMPLOYEE.EMP_NO=P_HTRX.EMPCODE "
                    + (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "")
                    + "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' ";

                SQLPayAmt = SQLPayAmt + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                    " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";

                SQLPayAmt = SQLPayAmt + "AND P_HTRX.CYCLE IN ('" + EscapeListValues(itemPayhis.Cycle) + "')\r\n";

                if (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD"))
                {
                    SQLPayAmt = SQLPayAmt + "AND P_HTRX.EMPCODE IN (" + sEmployeeQueryString + ") ";
                }
                else
                {
                    if (itemPayhis.Printby.Trim().Equals("D"))
                    {
                        if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                        {
                            SQLPayAmt = SQLPayAmt + " and P_HTRX.DEPARTMENT='" + EscapeSqlLiteral(itemPayhis.DepFrom) + "' ";
                        }
                        else
                        {
                            string sDeptQueryString = HttpContext.Current.Session["PayHistory_Department"].ToString();

                            SQLPayAmt = SQLPayAmt + " and P_HTRX.DEPARTMENT IN (" + sDeptQueryString + ") ";
                        }
                    }
                    if (itemPayhis.Printby.Trim().Equals("C"))
                    {
                        if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                        {
                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER='" + EscapeSqlLiteral(itemPayhis.CostcentreFrom) + "' ";
                        }
                        else
                        {
                            string sCostCenQueryString = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();

                            SQLPayAmt = SQLPayAmt + " and P_HTRX.COSTCENTER IN (" + sCostCenQueryString + ") ";
                        }
                    }
                }
                if (itemPayhis.Printby == "Y" && itemPayhis.ExportFlag != "1")
                {
                    SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY= '" + EscapeSqlLiteral(itemPayhis.Company) + "' ";
                }

                if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
                {
                    DataTable dtCompanyCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                    string ComColl = "";
                    if (dtCompanyCountry.Rows.Count > 0)
                    {
                        for (int k = 0; k < dtCompanyCountry.Rows.Count; k++)
                        {
                            ComColl = ComColl + dtCompanyCountry.Rows[k]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";
                        }
                        ComColl = ComColl.Substring(0, ComColl.Length - 3);

                        SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY IN ('" + ComColl + "') ";
                    }

                }
                if (BaseAdapter.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
                {
                    SQLPayAmt = SQLPayAmt + " and P_HTRX.COMPANY='" + EscapeSqlLiteral(itemPayhis.Company) + "' ";
                }
                if (_gldWageHide == "Y")
                {
                    SQLPayAmt = SQLPayAmt + " and EMPLOYEE.EMP_NO='' ";
                }
                if (_gldWageHide == "Q")
                {
                    SQLPayAmt = SQLPayAmt + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _gldWageQuery + ") ";
                }
                SQLPayAmt = SQLPayAmt + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

                if (!itemPayhis.Printby.Trim().Equals("E") && !itemPayhis.Printby.Trim().Equals("DD") || !itemPayhis.Printby.Trim().Equals("CD"))
                {
                    if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                        SQLPayAmt = SQLPayAmt + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                }
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
                    SQLPayAmt = SQLPayAmt + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

                if (PayrollSession.Country == "SINGAPORE" & statusPoling)
                    SQLPayAmt = SQLPayAmt + ")A INNER JOIN CTE AS C ON C.EMP_NO_CTE = A.EMP_CODE AND C.PERIOD_CTE = A.PERIOD GROUP BY EMP_CODE,PERIOD,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE,SECTION,EMPLOYER_CPF_REF,CPFEMPEE_PERCENT,CPFEMPER_PERCENT";
                else if (PayrollSession.Country == "SINGAPORE")
                    SQLPayAmt = SQLPayAmt + ")A GROUP BY EMP_CODE,PERIOD,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE,SECTION,EMPLOYER_CPF_REF,CPFEMPEE_PERCENT,CPFEMPER_PERCENT";
                else
                    SQLPayAmt = SQLPayAmt + ")A GROUP BY EMP_CODE,PERIOD,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE,SECTION,EMPLOYER_CPF_REF";

                if (eo != null) eo.UpdateProgress(103);
                if (isMultiCurrency && itemPayhis.MultiCurrency == "L")
                {
                    SQLPayAmt = SQLPayAmt.Replace("AMT_EE", "CV_AMT_EE");
                    SQLPayAmt = SQLPayAmt.Replace("AMT_ER", "CV_AMT_ER");
                    isOpenTable = DbConn.OpenTable(SQLPayAmt, bWithTrans, "TEMP1");
                    ErrMsg = !isOpenTable ? DbConn.ErrMsg : "";
                }
                else
                {
                    isOpenTable = MultiCurrencyHelper.OpenTable(DbConn, SQLPayAmt, bWithTrans, "TEMP1");
                }
                DataRow[] Result1 = null;

                timer = DateTime.MinValue;

                foreach (DataRow Row in DbConn.dbDataSet.Tables["TEMP1"].Rows)
                {
                    if (eo != null)
                    {
                        DateTime tmNow = DateTime.Now;
                        if ((tmNow - timer).TotalSeconds >= 20D)
                        {
                            eo.UpdateProgress(104);
                            timer = tmNow;
                        }
                    }

                    PayhisProfileItem itemDetails = new PayhisProfileItem();
                    itemDetails.DepFrom = Row["DEPARTMENT"].ToString().Trim();
                    itemDetails.CostcentreFrom = Row["COSTCENTER"].ToString().Trim();
                    itemDetails.Company = Row["COMPANY"].ToString().Trim();
                    itemDetails.Category = Row["CATEGORY"].ToString().Trim();
                    itemDetails.Occupation = Row["OCCUPATION_CODE"].ToString().Trim();
                    itemDetails.Section = Row["SECTION"].ToString().Trim();
                    if (PayrollSession.Country == "SINGAPORE")
                    {
                        itemDetails.CPFEMPEE_PERCENT = Convert.ToDouble(Row["CPFEMPEE_PERCENT"]);
                        itemDetails.CPFEMPER_PERCENT = Convert.ToDouble(Row["CPFEMPER_PERCENT"]);
                        itemDetails.EMPLOYER_CPF = Row["EMPLOYER_CPF_AC"].ToString().Trim();
                    }
                    itemDetails.OTwage = Convert.ToDouble(Row["OTWAGE"]);
                    string sPeriod1 = Row["PERIOD"].ToString();
                    int iPeriod = int.Parse(sPeriod1.Substring(4, 2));


                    if (itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") Result1 = DBTable.Select("EMP_NO='" + Row["EMP_CODE"].ToString().Trim().Replace("'", "''") + "' and COMPANY='" + itemDetails.Company.Replace("'", "''") + "' and PAYCODE='NETT WAGES'");

                    if (PayrollSession.Country != "INDONESIA" && PayrollSession.Country != "MALAYSIA")
                    {
                        itemDetails.EmpNo = Row["EMP_CODE"].ToString().Trim();
                        itemDetails.Paycode = "CPF Ordinary Wages".ToUpper().Trim();
                        itemDetails.PAYCODE_SORT = "CPF Ordinary Wages".ToUpper().Trim();
                        itemDetails.CPF = Row["IS_FUND"].ToString().Trim();
                        string sIS_TAX1 = Row["IS_TAX"].ToString().Trim();
                        itemDetails.Tax = Row["IS_TAX"].ToString().Trim();
                        itemDetails.Amount = double.Parse(Row["CPFOWWAGE"].ToString());
                        itemDetails.TotalAmount = double.Parse(Row["CPFOWWAGE"].ToString());
                        itemDetails.Sort = SORT_CPFOW;
                        itemDetails.Printby = itemPayhis.Printby;

                        if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && Result1.Length != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["TotalAllowance"].ToString()) > 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["CPFOWWAGE"].ToString()) != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);

                        itemDetails.EmpNo = Row["EMP_CODE"].ToString().Trim();
                        itemDetails.Paycode = "CPF Additional Wages".ToUpper().Trim();
                        itemDetails.PAYCODE_SORT = "CPF Additional Wages".ToUpper().Trim();
                        itemDetails.CPF = Row["IS_FUND"].ToString().Trim();
                        itemDetails.Tax = Row["IS_TAX"].ToString().Trim();
                        itemDetails.Amount = double.Parse(Row["CPFAWWAGE"].ToString());
                        itemDetails.TotalAmount = double.Parse(Row["CPFAWWAGE"].ToString());
                        itemDetails.Sort = SORT_CPFAW;
                        itemDetails.Printby = itemPayhis.Printby;

                        if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && Result1.Length != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["TotalAllowance"].ToString()) > 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["CPFAWWAGE"].ToString()) != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);

                        double sEARNED_CPF_OW_WAGE;
                        if (double.Parse(Row["CPFOWWAGE"].ToString()) > GetCPFParameter(Row["PERIOD"].ToString().Trim()))
                        {
                            sEARNED_CPF_OW_WAGE = GetCPFParameter(Row["PERIOD"].ToString().Trim());
                        }
                        else
                        {
                            sEARNED_CPF_OW_WAGE = double.Parse(Row["CPFOWWAGE"].ToString());
                        }
                        itemDetails.EmpNo = Row["EMP_CODE"].ToString().Trim();
                        itemDetails.Paycode = "Earned CPF Ordinary Wages".ToUpper().Trim();
                        itemDetails.PAYCODE_SORT = "Earned CPF Ordinary Wages".ToUpper().Trim();
                        itemDetails.CPF = Row["IS_FUND"].ToString().Trim();
                        itemDetails.Tax = Row["IS_TAX"].ToString().Trim();
                        itemDetails.Amount = sEARNED_CPF_OW_WAGE;
                        itemDetails.TotalAmount = sEARNED_CPF_OW_WAGE;
                        itemDetails.Sort = SORT_EARNEDOW;
                        itemDetails.Printby = itemPayhis.Printby;

                        if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && Result1.Length != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["TotalAllowance"].ToString()) > 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["CPFOWWAGE"].ToString()) != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);

                        itemDetails.EmpNo = Row["EMP_CODE"].ToString().Trim();
                        itemDetails.Paycode = "Earned CPF Additional Wages".ToUpper().Trim();
                        itemDetails.PAYCODE_SORT = "Earned CPF Additional Wages".ToUpper().Trim();
                        itemDetails.CPF = Row["IS_FUND"].ToString().Trim();
                        itemDetails.Tax = Row["IS_TAX"].ToString().Trim();
                        itemDetails.Amount = double.Parse(Row["ACTUAL_AW_PAID"].ToString());
                        itemDetails.TotalAmount = double.Parse(Row["ACTUAL_AW_PAID"].ToString());
                        itemDetails.Sort = SORT_EARNEDAW;
                        itemDetails.Printby = itemPayhis.Printby;

                        if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && Result1.Length != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["TotalAllowance"].ToString()) > 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["ACTUAL_AW_PAID"].ToString()) != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);

                        itemDetails.EmpNo = Row["EMP_CODE"].ToString().Trim();
                        itemDetails.Paycode = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                        itemDetails.PAYCODE_SORT = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                        itemDetails.CPF = Row["IS_FUND"].ToString().Trim();
                        itemDetails.Tax = Row["IS_TAX"].ToString().Trim();
                        itemDetails.Amount = double.Parse(Row["ACTUAL_AW_PAID"].ToString()) + sEARNED_CPF_OW_WAGE;
                        itemDetails.TotalAmount = double.Parse(Row["ACTUAL_AW_PAID"].ToString()) + sEARNED_CPF_OW_WAGE;
                        itemDetails.Sort = SORT_EARNEDTOTAL;
                        itemDetails.Printby = itemPayhis.Printby;

                        if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && Result1.Length != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["TotalAllowance"].ToString()) > 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                        else if (double.Parse(Row["ACTUAL_AW_PAID"].ToString()) != 0 || double.Parse(Row["CPFOWWAGE"].ToString()) != 0) UpdateRecord(itemDetails, TempTable, iPeriod, true);
                    }
                }

                DataTable TempDt2 = new System.Data.DataTable(sTableName);
                DataView dViews = new DataView(DBTable);
                dViews.Sort = "INTSORT,PAYCODE";
                TempDt2 = dViews.ToTable();

                FillRowsInAdvance(ref TempTable, EX, itemPayhis, true);
                if ((itemPayhis.Printby != "E" & itemPayhis.Printby != "DD" & itemPayhis.Printby != "CD") | isNonPivot)
                    FillEmployeeCount(ref TempTable, EX, itemPayhis, true);

                if (itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD")
                {
                    FillNew_Salary(ref TempTable, EX, itemPayhis, true);
                }
                if (PayrollSession.Country == "SINGAPORE" & isNonPivot)
                {
                    FillOWAWCPFEMPEEER(ref TempTable, EX, itemPayhis, true);
                }
                if (PayrollSession.Country == "SINGAPORE") FillMSOANDMSOADD(ref TempTable, EX, itemPayhis, true);
                else FillOTWAGE(ref TempTable, EX, itemPayhis, true);

                if (!itemPayhis.ExcludeLeave)
                {
                    FillSickLeaveCount(ref TempTable, EX, itemPayhis, true);
                    FillAnnualLeaveCount(ref TempTable, EX, itemPayhis, true);
                }
                FillAverageGrossWage(ref TempTable, EX, itemPayhis, true);
                if (isDisplayOT) FillTotalOT(ref TempTable, EX, itemPayhis, true);

                DataView removeGrossWages = TempTable.DefaultView;
                removeGrossWages.RowFilter = "Paycode= 'GROSS WAGE'";

                if (removeGrossWages.Count > 0)
                {
                    foreach (DataRowView drw in removeGrossWages)
                    {
                        DataRow rw = drw.Row;
                        TempTable.Rows.Remove(rw);
                    }
                }

                DataTable TempDt1 = new System.Data.DataTable(sTableName2);

                DataView dView = new DataView(TempTable);
                dView.Sort = "IDSORT";
                TempDt1 = dView.ToTable();


                if (itemPayhis.IsSplitDescReq && (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD")))
                {
                    TempDt2.Columns.Add("COSTCENTER DESC", typeof(string));
                    TempDt2.Columns["COSTCENTER DESC"].SetOrdinal(TempDt2.Columns["COSTCENTER"].Ordinal + 1);

                    TempDt2.Columns.Add("DEPARTMENT DESC", typeof(string));
                    TempDt2.Columns["DEPARTMENT DESC"].SetOrdinal(TempDt2.Columns["DEPARTMENT"].Ordinal + 1);
                }


                DbConn.dbDataSet.Tables.Add(TempDt2);
                DbConn.dbDataSet.Tables.Add(TempDt1);


                if (eo != null) eo.UpdateProgress(105);

                string sDescription = "";
                bool isDescTableOpen;
                isDescTableOpen = cnAdapter.OpenDescriptionByCodeTable(ref DbConn, false, "DEP", "DEPTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;
                isDescTableOpen = cnAdapter.OpenDescriptionByCodeTable(ref DbConn, false, "CST", "CSTTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;
                isDescTableOpen = cnAdapter.OpenDescriptionByCodeTable(ref DbConn, false, "CAT", "CATTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;
                if (eo != null) eo.UpdateProgress(106);
                isDescTableOpen = cnAdapter.OpenDescriptionByCodeTable(ref DbConn, false, "OCU", "OCUTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;
                isDescTableOpen = cnAdapter.OpenDescriptionByCodeTable(ref DbConn, false, "SEC", "SECTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;

                //New Company Detail Update Using Company Name
                isDescTableOpen = cnAdapter.OpenCompanyDetailTable(ref DbConn, false, "COMTEMP");
                if (!isDescTableOpen) ErrMsg = DbConn.ErrMsg;

                if (eo != null) eo.UpdateProgress(107);

                DataView dvwDep = DbConn.dbDataSet.Tables["DEPTEMP"].DefaultView;
                dvwDep.Sort = "CODE";
                DataView dvwCst = DbConn.dbDataSet.Tables["CSTTEMP"].DefaultView;
                dvwCst.Sort = "CODE";
                DataView dvwCat = DbConn.dbDataSet.Tables["CATTEMP"].DefaultView;
                dvwCat.Sort = "CODE";
                DataView dvwOcu = DbConn.dbDataSet.Tables["OCUTEMP"].DefaultView;
                dvwOcu.Sort = "CODE";
                DataView dvwSec = DbConn.dbDataSet.Tables["SECTEMP"].DefaultView;
                dvwSec.Sort = "CODE";
                DataView dvwCom = DbConn.dbDataSet.Tables["COMTEMP"].DefaultView;
                dvwCom.Sort = "CompanyCode";

                foreach (DataRow dr in TempDt2.Rows)
                {
                    dvwDep.RowFilter = "CODE='" + dr["DEPARTMENT"].ToString().Trim() + "'";
                    if (dvwDep.Count > 0)
                    {
                        sDescription = dvwDep[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            if (itemPayhis.IsSplitDescReq && (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD"))) dr["DEPARTMENT DESC"] = sDescription;
                            else
                            {
                                dr["DEPARTMENTCODE"] = dr["DEPARTMENT"].ToString().Trim();
                                dr["DEPARTMENTDESC"] = sDescription;
                                dr["DEPARTMENT"] = dr["DEPARTMENT"].ToString().Trim() + "(" + sDescription + ")";
                            }
                        }
                    }

                    dvwCst.RowFilter = "CODE='" + dr["COSTCENTER"].ToString().Trim() + "'";
                    if (dvwCst.Count > 0)
                    {
                        sDescription = dvwCst[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            if (itemPayhis.IsSplitDescReq && (itemPayhis.Printby.Trim().Equals("E") || itemPayhis.Printby.Trim().Equals("DD") || itemPayhis.Printby.Trim().Equals("CD"))) dr["COSTCENTER DESC"] = sDescription;
                            else
                            {
                                dr["COSTCENTERCODE"] = dr["COSTCENTER"].ToString().Trim();
                                dr["COSTCENTERDESC"] = sDescription;
                                dr["COSTCENTER"] = dr["COSTCENTER"].ToString().Trim() + "(" + sDescription + ")";
                            }
                        }
                    }

                    dvwCom.RowFilter = "CompanyCode='" + dr["COMPANY"].ToString().Trim() + "'";
                    if (dvwCom.Count > 0)
                    {
                        sDescription = dvwCom[0]["CompanyName"].ToString();
                        if (sDescription != "")
                        {
                            dr["COMPANYCODE"] = dr["COMPANY"].ToString().Trim();
                            dr["COMPANYDESC"] = sDescription;
                            dr["COMPANY"] = dr["COMPANY"].ToString().Trim() + "(" + sDescription + ")";
                        }
                    }

                    dvwCat.RowFilter = "CODE='" + dr["CATEGORY_CODE"].ToString().Trim() + "'";
                    if (dvwCat.Count > 0)
                    {
                        sDescription = dvwCat[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["CATEGORY_DESCRIPTION"] = sDescription;
                        }
                    }

                    dvwOcu.RowFilter = "CODE='" + dr["OCCUPATION_CODE"].ToString().Trim() + "'";
                    if (dvwOcu.Count > 0)
                    {
                        sDescription = dvwOcu[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["OCCUPATION_DESCRIPTION"] = sDescription;
                        }
                    }

                    dvwSec.RowFilter = "CODE='" + dr["SECTION"].ToString().Trim() + "'";
                    if (dvwSec.Count > 0)
                    {
                        sDescription = dvwSec[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["SECTION_DESC"] = sDescription;
                        }
                    }
                }
                timer = DateTime.MinValue;

                foreach (DataRow dr in TempDt1.Rows)
                {
                    if (eo != null)
                    {
                        DateTime tmNow = DateTime.Now;
                        if ((tmNow - timer).TotalSeconds >= 20D)
                        {
                            eo.UpdateProgress(108);
                            timer = tmNow;
                        }
                    }

                    dvwDep.RowFilter = "CODE='" + dr["DEPARTMENT"].ToString().Trim() + "'";
                    if (dvwDep.Count > 0)
                    {
                        sDescription = dvwDep[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["DEPARTMENTCODE"] = dr["DEPARTMENT"].ToString().Trim();
                            dr["DEPARTMENTDESC"] = sDescription;
                            dr["DEPARTMENT"] = dr["DEPARTMENT"].ToString().Trim() + "(" + sDescription + ")";
                        }
                    }

                    dvwCst.RowFilter = "CODE='" + dr["COSTCENTER"].ToString().Trim() + "'";
                    if (dvwCst.Count > 0)
                    {
                        sDescription = dvwCst[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["COSTCENTERCODE"] = dr["COSTCENTER"].ToString().Trim();
                            dr["COSTCENTERDESC"] = sDescription;
                            dr["COSTCENTER"] = dr["COSTCENTER"].ToString().Trim() + "(" + sDescription + ")";
                        }
                    }

                    dvwCom.RowFilter = "CompanyCode='" + dr["COMPANY"].ToString().Trim() + "'";
                    if (dvwCom.Count > 0)
                    {
                        sDescription = dvwCom[0]["CompanyName"].ToString();
                        if (sDescription != "")
                        {
                            dr["COMPANYCODE"] = dr["COMPANY"].ToString().Trim();
                            dr["COMPANYDESC"] = sDescription;
                            dr["COMPANY"] = dr["COMPANY"].ToString().Trim() + "(" + sDescription + ")";
                        }
                    }

                    dvwCat.RowFilter = "CODE='" + dr["CATEGORY_CODE"].ToString().Trim() + "'";
                    if (dvwCat.Count > 0)
                    {
                        sDescription = dvwCat[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["CATEGORY_DESCRIPTION"] = sDescription;
                        }
                    }

                    dvwOcu.RowFilter = "CODE='" + dr["OCCUPATION_CODE"].ToString().Trim() + "'";
                    if (dvwOcu.Count > 0)
                    {
                        sDescription = dvwOcu[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["OCCUPATION_DESCRIPTION"] = sDescription;
                        }
                    }

                    dvwSec.RowFilter = "CODE='" + dr["SECTION"].ToString().Trim() + "'";
                    if (dvwSec.Count > 0)
                    {
                        sDescription = dvwSec[0]["DESC"].ToString();
                        if (sDescription != "")
                        {
                            dr["SECTION_DESC"] = sDescription;
                        }
                    }
                }
                return isOpenTable;
            }
        }

        public void GetPayTransactionForEVVIRIOCostAllocation(ref DbConnect DbConn, ref DataTable resultTable,
                                                          string fromPeriod, string toPeriod, string cycleList)
        {
            EMSGlobal clsEMSGlobal = new EMSGlobal();
            string strEMSGlobal = clsEMSGlobal.EmsGlobalQuery();
            string globalFilter = strEMSGlobal;

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
            {
                globalFilter += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }
            globalFilter += " " + ReportEngine.HideWage();

            var parameters = new System.Collections.Generic.Dictionary<string, object>();
            parameters.Add(DbConn.ParamSyntax + "strPERIODFROM", fromPeriod);
            parameters.Add(DbConn.ParamSyntax + "strPERIODTO", toPeriod);
            parameters.Add(DbConn.ParamSyntax + "strCYCLE", cycleList);
            parameters.Add(DbConn.ParamSyntax + "strGlobalFilter", globalFilter);
            parameters.Add(DbConn.ParamSyntax + "strIsWageHide", ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde);

            bool success = DbConn.ExecuteStoredProcedure("SP_Get_EVVIRIO_CostAllocationData", ref resultTable, parameters);
            if (!success)
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }

        private static string EscapeListValues(string sValues)
        {
            string[] parts = (sValues ?? "").Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++) parts[i] = parts[i].Replace("'", "''");
            return string.Join("','", parts);
        }

        private static string EscapeSqlLiteralList(string value)
        {
            if (value == null)
                return null;
            string[] parts = value.Split(new string[] { "','" }, StringSplitOptions.None);
            return string.Join("','", Array.ConvertAll(parts, EscapeSqlLiteral));
        }

        private void OTWAGEByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, string sqlTempEmp = null)
        {
            string strSQL = string.Empty;
            if (!string.IsNullOrEmpty(sqlTempEmp)) strSQL += sqlTempEmp + "\r\n ";

            switch (itmPayhis.Printby)
            {
                case "Y":
                    string sCompany = " and P_HTRX.COMPANY = '" + EscapeSqlLiteral(itmPayhis.Company) + "' ";

                    strSQL +=
                        "SELECT SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", PayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.COMPANY GB, P_HTRX.COMPANY GB2 " +
                        "FROM EMPLOYEE, YTDEMPL, P_HTRX " +
                        "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                        ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                        ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                        }) +
                        "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                        "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                        "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                        "Group by  P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                        "ORDER BY GB,GB2, AMOUNT";
                    break;
                case "E":
                    string sEmpNoSelected = ReportEngine.GetEmployeeListQueryString(
                        itmPayhis.EmployeeList,
                        itmPayhis.EmpNoFrom.Trim(),
                        itmPayhis.EmpNoTo.Trim());

                    strSQL += "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", PayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 " +

                          "from EMPLOYEE,YTDEMPL,P_HTRX " +
                          "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                          "AND YTDEMPL.EMP_CODE IN (" + sEmpNoSelected + ") " +
                          ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                          ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                          }) +
                          "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                          "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                          "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          "Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                          "ORDER BY GB,GB2, AMOUNT";
                    break;
                case "DD":
                    string sEmpNoSelectedDD = ReportEngine.GetEmployeeListQueryString(
                        itmPayhis.EmployeeList,
                        itmPayhis.EmpNoFrom.Trim(),
                        itmPayhis.EmpNoTo.Trim());

                    strSQL += "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", PayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 " +

                          "from EMPLOYEE,YTDEMPL,P_HTRX " +
                          "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                          "AND YTDEMPL.EMP_CODE IN (" + sEmpNoSelectedDD + ") " +
                          ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                          ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                          }) +
                          "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                          "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                          "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          "Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                          "ORDER BY GB,GB2, AMOUNT";
                    break;
                case "CD":
                    string sEmpNoSelectedCD
          = ReportEngine.GetEmployeeListQueryString(
                          itmPayhis.EmployeeList,
                          itmPayhis.EmpNoFrom.Trim(),
                          itmPayhis.EmpNoTo.Trim());

                    strSQL += "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", PayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 " +
                          "from EMPLOYEE,YTDEMPL,P_HTRX " +
                          "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                          "AND YTDEMPL.EMP_CODE IN (" + sEmpNoSelectedCD + ") " +
                          ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                          ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                          }) +
                          "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                          "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                          "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          "Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                          "ORDER BY GB,GB2, AMOUNT";
                    break;
                case "D":
                    string sDepartment = HttpContext.Current.Session["PayHistory_Department"].ToString();

                    strSQL += "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", PayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.DEPARTMENT GB, P_HTRX.COMPANY GB2 " +
                          "from EMPLOYEE,YTDEMPL,P_HTRX " +
                          "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                          "AND P_HTRX.DEPARTMENT IN (" + sDepartment + ") " +
                          ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                          ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                          }) +
                          "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                          "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                          "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          "Group by P_HTRX.DEPARTMENT, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                          "ORDER BY GB,GB2, AMOUNT";
                    break;
                case "C":
                    string sCost = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();

                    strSQL += "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", PayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.COSTCENTER GB, P_HTRX.COMPANY GB2 " +
                          "from EMPLOYEE,YTDEMPL,P_HTRX " +
                          "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                          "AND P_HTRX.COSTCENTER IN (" + sCost + ") " +
                          ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                          ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                          }) +
                          "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                          "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                          "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          "Group by P_HTRX.COSTCENTER, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                          "ORDER BY GB,GB2, AMOUNT";
                    break;
            }

            if (!this.MultiCurrencyHelper.OpenTable(DbConn, strSQL, ref dtOWAWCPFEMPEEER))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }

        private void FillOTWAGE(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            Condition = string.Empty;

            if (itmPayhis.Printby.Trim() == "Y") Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D") Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C") Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
            {
                Condition = "EMP_NO";
                Condition2 = "COMPANY";
            }

            string Comp = string.Empty;
            string EMP = string.Empty;
            DataRow[] rowsWC = null;
            DataRow rowOTWAGE = null;

            for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
            {
                DataRow row = dtOWAWCPFEMPEEER.Rows[i];

                if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    rowsWC = dt2.Select(Condition + "='" + row["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + row["GB2"].ToString().Trim().Replace("'", "''") + "'");
                }
                else
                {
                    rowsWC = dt2.Select(Condition + "='" + row["GB"].ToString().Trim().Replace("'", "''") + "'");
                }


                if (i == 0)
                {
                    Comp = row["GB"].ToString().Trim();
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") EMP = row["GB2"].ToString().Trim();
                }

                if (rowsWC.Length > 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if ((i == 0 || Comp != row["GB"].ToString().Trim()) || EMP != row["GB2"].ToString().Trim())
                        {
                            rowOTWAGE = dt2.NewRow();

                            for (int j = 0; j < dt2.Columns.Count; j++)
                            {

                                if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                                {
                                    rowOTWAGE[j] = rowsWC[0][j];
                                }
                            }

                            rowOTWAGE[row["AMOUNT"].ToString()] = (row["OTWAGE"]);
                            rowOTWAGE["PAYCODE"] = "OTWAGE";
                            rowOTWAGE["PAYCODE_SORT"] = "OTWAGE";
                            rowOTWAGE["IDSORT"] = EmployeeCount;
                            rowOTWAGE["TAMOUNT"] = decimal.Parse(row["OTWAGE"].ToString());

                            dt2.Rows.Add(rowOTWAGE);
                        }
                        else
                        {
                            rowOTWAGE[row["AMOUNT"].ToString()] = (row["OTWAGE"]);
                            rowOTWAGE["TAMOUNT"] = decimal.Parse(rowOTWAGE["TAMOUNT"].ToString()) + decimal.Parse(row["OTWAGE"].ToString());
                        }
                    }
                    else
                    {
                        if (i == 0 || Comp != row["GB"].ToString().Trim())
                        {
                            rowOTWAGE = dt2.NewRow();

                            for (int j = 0; j < dt2.Columns.Count; j++)
                            {
                                if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                                {
                                    rowOTWAGE[j] = rowsWC[0][j];
                                }
                            }

                            rowOTWAGE[row["AMOUNT"].ToString()] = (row["OTWAGE"]);
                            rowOTWAGE["PAYCODE"] = "OTWAGE";
                            rowOTWAGE["PAYCODE_SORT"] = "OTWAGE";
                            rowOTWAGE["IDSORT"] = EmployeeCount;
                            rowOTWAGE["TAMOUNT"] = decimal.Parse(row["OTWAGE"].ToString());

                            dt2.Rows.Add(rowOTWAGE);
                        }
                        else
                        {
                            rowOTWAGE[row["AMOUNT"].ToString()] = (row["OTWAGE"]);
                            rowOTWAGE["TAMOUNT"] = decimal.Parse(rowOTWAGE["TAMOUNT"].ToString()) + decimal.Parse(row["OTWAGE"].ToString());
                        }
                    }
                }


                if (rowsWC.Length > 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {

                        if (i == 0 || Comp != row["GB"].ToString().Trim() || EMP != row["GB2"].ToString().Trim())
                        {

                            Comp = row["GB"].ToString().Trim();
                            EMP = row["GB2"].ToString().Trim();
                        }
                    }
                    else
                    {
                        if (i == 0 || Comp != row["GB"].ToString().Trim())
                        {

                            Comp = row["GB"].ToString().Trim();
                        }
                    }
                }
            }
        }

        public bool OpenEmpTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, string sTableName,
            PayhisProfileItem itemPayhis, bool isFilteredByEmpServ, string sqlTempEmp = null, bool isNewPayHis = false , EO.Web.ProgressTaskEventArgs eo = null)
        {
            DateTime progressTimer = DateTime.MinValue;

            if (isFilteredByEmpServ == false)
                return OpenEmpTable(ref DbConn, bWithTrans, sTableName, itemPayhis);

            else
            {
                string Condition = "";
                string tableWhere = "";
                string sql = "";

                // TO USE EMPSERV INSTEAD OF TEMP TABLE
                if (!string.IsNullOrEmpty(sqlTempEmp)) {
                    sql += sqlTempEmp + "\r\n ";
                }

                sql += "DECLARE @EMPSERVTABLE AS TABLE \n" +
                           "( \n" +
                                "EMP_NO NVARCHAR(12), PERIOD NVARCHAR(6), PERIOD_A NVARCHAR(6) \n" +
                           ") \n" +
                           "\n" +
                           "INSERT INTO @EMPSERVTABLE \n" +
                           "SELECT EMP_NO, MAX(PERIOD) AS PERIOD, MIN(PERIOD) AS PERIOD_A FROM ( \n" +
                                    "SELECT EMP_NO, PERIOD, ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PERIOD DESC) AS RN FROM EMPSERV " +
                                    " WHERE PERIOD BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "'\n" +
                           ") SUB GROUP BY EMP_NO\n\n";



                sql += "DECLARE @BANKPAYMENT AS TABLE ( EMP_NO NVARCHAR(12), BANK_ID NVARCHAR(10), BANK_NAME NVARCHAR(MAX) ) \n" +
                       ";WITH BKTRX AS ( \n" +
                            "SELECT * FROM ( \n" +

                                "SELECT EMP_NO, BANK_ID, PERIOD, TRAN_AMT, BANK_AMT, MAX(PERIOD) OVER (PARTITION BY EMP_NO ) AS MAXPERIOD \n" +
                                "FROM BANKTRX WHERE PERIOD BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' AND (TRAN_AMT <> 0 OR BANK_AMT <> 0) GROUP BY EMP_NO, BANK_ID, PERIOD, TRAN_AMT, BANK_AMT \n" +
                            ") B WHERE PERIOD = MAXPERIOD \n" +
                       ") \n" +
                       "\n" +
                       "INSERT INTO @BANKPAYMENT \n" +
                       "SELECT EMP_NO, BANK_ID, BankName FROM ( \n" +
                            "SELECT BKTRX.EMP_NO, BKTRX.BANK_ID, BankMaster.BankName, ROW_NUMBER() OVER (PARTITION BY BKTRX.EMP_NO ORDER BY BKTRX.BANK_ID ) AS RN FROM BKTRX \n" +
                            "INNER JOIN EMP_BNK ON BKTRX.EMP_NO = EMP_BNK.EMP_NO AND BKTRX.BANK_ID = EMP_BNK.BANK_ID \n" +
                            "INNER JOIN BANKMASTER ON BKTRX.BANK_ID = BankMaster.BANK_ID AND EMP_BNK.BANK_BRANCH = BANKMASTER.BANK_BRANCH \n" +
                       ") BKP WHERE BKP.RN = 1 ORDER BY EMP_NO ASC \n" +
                       "\n";

                sql +=      "SELECT DISTINCT rtrim(EMPLOYEE.EMP_NO)EMP_NO,rtrim(EMPLOYEE.EMP_NAME)EMP_NAME, rtrim(EMPLOYEE.NEW_IC)NRIC, " +
                            "Case When convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103) = '01/01/1900' THEN NULL ELSE convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103) END TERMINATIONDATE," +
                            "convert(varchar(12),EMPLOYEE.DOB,103)DOB,FUND_LEVY,convert(varchar(12),EMPLOYEE.HIRED_DATE,103)HIRED_DATE,rtrim(B.DEPARTMENT)DEPARTMENT," +
                            "B.OCCUPATION,B.COMPANY AS COMPANYCODE,(SELECT COMPANYNAME FROM Companies WHERE B.COMPANY=CompanyCode) AS COMPANYNAME,rtrim(C.[DESC]) [CODEDESC], BKP.BANK_ID, ";

                sql +=      " RTRIM(B.SECTION) SECTION, " + 
                            " B.DIVISION, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'DIV' AND CODE = B.DIVISION) AS DIVISION_DESC, " +
                            " B.JOB_GRADE, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'JOB' AND CODE = B.JOB_GRADE) AS JOB_GRADE_DESC, ";

                sql += PayrollSession.Country == "SINGAPORE" ? "BA.BANK_ALIAS AS BANK_NAME " : 
                    "CASE WHEN CHARINDEX('(', BKP.BANK_NAME) = 0 THEN RTRIM(BKP.BANK_NAME) ELSE LEFT(BKP.BANK_NAME, CHARINDEX('(', BKP.BANK_NAME )- 1 ) END AS BANK_NAME ";
                
                sql += (PayrollSession.Country=="MALAYSIA" ?
                            ",ISNULL(C1,0) C1,ISNULL(C3,0) C3,ISNULL(C4,0) C4,ISNULL(C5,0) C5,ISNULL(Travel,0) Travel,ISNULL(Childcare,0) Childcare," +
                            "ISNULL(Goods,0) [Goods],ISNULL(Awards,0) [Awards],ISNULL(Passage,0) [Passage], " +
                            "(SELECT ISNULL(SOCSO_CLASS, '') AS SOCSO_CLASS FROM dbo.EMP_PAYITEM_MY WHERE EMP_NO = EMPLOYEE.EMP_NO) AS [SocsoClass]\r\n"
                       :"");

                sql += "\r\n ,FCURR_CODE";

                sql +=  
                    (PayrollSession.Country == "SINGAPORE" && itemPayhis.ShowCPFEEERPercent == "1")?
                            ",CASE WHEN TEMP.PERIOD_A < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (TEMP.EMP_NO, TEMP.PERIOD_A)),0) END AS [CPFEMPEE_PERCENT] " +
                      "\r\n,CASE WHEN TEMP.PERIOD_A < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (TEMP.EMP_NO, TEMP.PERIOD_A)),0) END AS [CPFEMPER_PERCENT] \r\n"
                       : "";
                
                if (itemPayhis.Module == "IRAS")
                {
                    sql += ",RTRIM(E_PASS)E_PASS";
                }

                sql += "\r\n from EMPLOYEE, @EMPSERVTABLE TEMP INNER JOIN EMPSERV B ON TEMP.EMP_NO = B.EMP_NO AND TEMP.PERIOD = B.PERIOD " +
                         "left outer join CODE C on B.DEPARTMENT=C.CODE and C.CATEGORY='DEP' LEFT JOIN @BANKPAYMENT BKP ON B.EMP_NO = BKP.EMP_NO ";
                sql += PayrollSession.Country == "SINGAPORE" ? "LEFT JOIN BANKALIAS BA on BKP.BANK_ID = BA.BANK_ID " : "";
                sql += (PayrollSession.Country == "MALAYSIA" ? "left outer join (\r\n" +
                            "select EMPCODE,SUM(isnull([C1],0))[C1],SUM(isnull([C3],0))[C3],SUM(isnull([C4],0))[C4],SUM(isnull([C5],0))[C5],\r\n" +
                            "       SUM(isnull([Travel],0))[Travel],SUM(isnull([Childcare],0))[Childcare],SUM(isnull([Goods],0))[Goods],SUM(isnull([Awards],0))[Awards],SUM(isnull([Passage],0))[Passage]\r\n" +
                            "from(\r\n" +
                            "    select EMPCODE,PERIOD,CYCLE,\r\n" +
                            "           TAX_WAGE [C1],EPF_RELIEF [C3],CUR_ZAKAT_AMT [C4],NETT_TAX_AMT [C5],P02 [Travel],P04 [Childcare],P05 [Goods],P06 [Awards],P07 [Passage]\r\n" +
                            "    from TAXCAL_F\r\n" +
                            "    where  PERIOD = '" + EscapeSqlLiteral(itemPayhis.PeriodFrom.Substring(0,4))+ "00'\r\n" +
                            "    and CYCLE in('" + EscapeSqlLiteralList(itemPayhis.Cycle) +"')\r\n" +
                            "    )a group by EMPCODE\r\n" +
                            ")TAXCAL_F on TAXCAL_F.EMPCODE=B.EMP_NO " : "") +
                       "where EMPLOYEE.EMP_NO=TEMP.EMP_NO ";

                switch (itemPayhis.Printby.Trim())
                {
                    case "E":
                        Condition = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(), itemPayhis.PeriodTo.Trim());
                        if (!string.IsNullOrEmpty(sqlTempEmp)) {
                            tableWhere = string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? 
                                         "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP" : 
                                         string.IsNullOrEmpty(itemPayhis.EmpNoTo) ?
                                         "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' " :
                                         "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
                        } else   tableWhere = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

                            if (itemPayhis.EmpNoFrom != "" || !string.IsNullOrEmpty(sqlTempEmp))
                                sql += "AND EMPLOYEE.EMP_NO IN (" + tableWhere + ") ";
                        break;

                    case "D":   //To handle single Dept to avoid GetDepartmentQueryString
                        if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                        {
                            sql += " and EMPLOYEE.DEPARTMENT_CODE='" + EscapeSqlLiteral(itemPayhis.DepFrom) + "' ";
                        }
                        else
                        {
                            string DepCondition = HttpContext.Current.Session["PayHistory_Department"].ToString();
                            sql += " and EMPLOYEE.DEPARTMENT_CODE IN (" + DepCondition + ") ";
                        }
                        break;

                    case "C":   //To handle single cost Centre to avoid GetCostCentreQueryString
                        if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                        {
                            sql += " and EMPLOYEE.COST_CENTRE_CODE='" + EscapeSqlLiteral(itemPayhis.CostcentreFrom) + "' ";
                        }
                        else
                        {
                            string CostCenter = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                            sql += " and EMPLOYEE.COST_CENTRE_CODE IN (" + CostCenter + ") ";
                        }
                        break;

                    case "DD":
                        Condition = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(), itemPayhis.PeriodTo.Trim());
                        if (!string.IsNullOrEmpty(sqlTempEmp)) {
                            tableWhere = string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? 
                                           "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP" : 
                                           string.IsNullOrEmpty(itemPayhis.EmpNoTo) ?
                                           "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' " :
                                           "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
                        } else   tableWhere = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

                            if (itemPayhis.EmpNoFrom != "" || !string.IsNullOrEmpty(sqlTempEmp))
                                sql += "AND EMPLOYEE.EMP_NO IN (" + tableWhere + ") ";
                        break;
                    case "CD":
                        Condition = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(), itemPayhis.PeriodTo.Trim());
                        if (!string.IsNullOrEmpty(sqlTempEmp)) {
                            tableWhere = string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? 
                                            "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP" : 
                                            string.IsNullOrEmpty(itemPayhis.EmpNoTo) ?
                                            "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' " :
                                            "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
                        } else   tableWhere = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

                            if (itemPayhis.EmpNoFrom != "" || !string.IsNullOrEmpty(sqlTempEmp))
                                sql += "AND EMPLOYEE.EMP_NO IN (" + tableWhere + ") ";
                        break;                       
                }

                string isWagesHide, WQUERY;
                isWagesHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                if (isWagesHide == "Y")
                {
                    sql +=
                        @" and EMPLOYEE.EMP_NO='' ";
                }
                if (isWagesHide == "Q")
                {
                    sql = sql +
                        @" and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
                }

                BaseAdapter Adpt = new BaseAdapter();
                string flterCompid= Adpt.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll");
                if (flterCompid == "1")
                    sql += " and EMPLOYEE.COMPANYCODE='" + EscapeSqlLiteral(itemPayhis.Company.Trim()) + "' ";
                if (!itemPayhis.Printby.Trim().Equals("E") && !itemPayhis.Printby.Trim().Equals("DD") && !itemPayhis.Printby.Trim().Equals("CD"))
                {
                    EMSGlobal cm = new EMSGlobal();
                    string query = ReportEngine.UQuery(new Dictionary<string, string>
                    {
                        {"EMPLOYEE.COMPANY_CODE", "B.COMPANY"},
                        {"EMPLOYEE.COMPANYCODE", "B.COMPANY"}
                    });
                    sql += query;

                    if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                        sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                }

                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
                    sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

                if(itemPayhis.ExcludeIR21 == "1")
                    sql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPMISC where IR21='1')";

                bool blnResult = MultiCurrencyHelper.OpenTable(DbConn, sql, bWithTrans, sTableName);
                progressTimer = DateTime.MinValue;

                if (DbConn.dbDataSet != null && DbConn.dbDataSet.Tables[sTableName] != null)
                {
                    foreach (DataRow dr in DbConn.dbDataSet.Tables[sTableName].Rows)
                    {
                        if (eo != null)
                        {
                            DateTime now = DateTime.Now;
                            if ((now - progressTimer).TotalSeconds >= 20)
                            {
                                eo.UpdateProgress(82);
                                progressTimer = now;
                            }
                        }

                        string sDesc = adpCompany.GetDescription(ref DbConn, bWithTrans, dr["OCCUPATION"].ToString().Trim(), "OCU");
                        dr["OCCUPATION"] = (sDesc == "" ? dr["OCCUPATION"].ToString().Trim() : dr["OCCUPATION"].ToString().Trim() + "(" + sDesc + ")");

                        if (itemPayhis.ShowNRIC.Trim() == "0" && PayrollSession.Country == "SINGAPORE")
                        {
                            if (dr["NRIC"].ToString().Trim() != "")
                            {
                                if (dr["NRIC"].ToString().Trim().Length < 4)
                                {

                                }
                                else
                                {
                                    string newStr = dr["NRIC"].ToString().Trim().Substring(dr["NRIC"].ToString().Trim().Length - 4, 4);
                                    string newNRIC = FillPAD((1), dr["NRIC"].ToString().Trim().Length, dr["NRIC"].ToString().Trim().Length, "L", "*", newStr);
                                    dr["NRIC"] = newNRIC;
                                }
                            }
                        }
                    }
                }
                if (!blnResult)
                    this.ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
        }

    }
}
