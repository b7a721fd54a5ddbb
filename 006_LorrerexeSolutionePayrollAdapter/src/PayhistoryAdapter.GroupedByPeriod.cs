/*
 * Builds the grouped, month-by-month figures for the pay history report: approved annual leave,
 * average gross wage, overtime totals and sick leave. When isGrpByCompany is false, each method
 * hands the call to an overload or a sibling method. Otherwise it assembles a SQL batch as one
 * string, runs it through MultiCurrencyHelper.OpenTable into a class-level DataTable, and copies
 * DbConn.ErrMsg into ErrMsg if the query fails. Printby chooses the grouping column, which comes
 * back as GB; employee modes also return the company as GB2, and months come back as labels such
 * as AMOUNT3. dtEmployeeCount and dtSickLeaveCount are read here but filled elsewhere, so they
 * must be loaded before AverageGrossWageByPeriod and FillSickLeaveCount run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Configuration;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        #region Annual Leave Count by Period

        /// <summary>
        /// Turns any value into text for a quoted SQL literal. It trims the text and doubles each
        /// single quote, so O'Neil becomes O''Neil and cannot close the literal early. A null value
        /// throws NullReferenceException from ToString.
        /// </summary>
        private static string ToSqlString(object value)
        {
            return value.ToString().Trim().Replace("'", "''");
        }

        /// <summary>
        /// Fills dtAnnualLeaveCount with approved annual leave per month and per group. When
        /// isGrpByCompany is false, the whole job goes to the two-argument overload and nothing is
        /// built here.
        /// </summary>
        private void AnnualLeaveCountByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
                AnnualLeaveCountByPeriod(DbConn, itmPayhis);

            else
            {
                string sql = string.Empty;
                // Both bounds are escaped once and reused in the INSERT filter and again in the
                // outer WHERE of each Printby query.
                string periodFrom = ToSqlString(itmPayhis.PeriodFrom);
                string periodTo = ToSqlString(itmPayhis.PeriodTo);

                // The batch first loads @RESULTS with one row per approved ANNU leave line in the
                // period range. The month of the leave date becomes the label, so a leave on 14
                // March yields AMOUNT3, and DAY is stored as LeaveTaken. The SELECT appended below
                // must stay in the same batch, because a table variable exists only for that
                // batch.
                sql = @"DECLARE @RESULTS TABLE
 (EMPCODE varchar(30), AMOUNT VARCHAR(100), LeaveTaken FLOAT,[DATE] DATE, PERIOD varchar(100),[AM_PM] char(2))
 INSERT INTO @RESULTS
 SELECT EMPCODE, 'AMOUNT' + CONVERT(VARCHAR(2), MONTH([DATE])) AS[AMOUNT],DAY,[DATE],
 PERIOD,[AM_PM]
 FROM LEAV_TRX WHERE PERIOD BETWEEN '" + periodFrom + "' AND '" + periodTo + @"' AND LEAV_TRX.LEAVE_CODE='ANNU'
 AND LEAV_TRX.APPROVED='Y' 
 group by DAY, EMPCODE,PERIOD, [DATE],[AM_PM] ORDER BY PERIOD, AMOUNT, EMPCODE, [DATE]";

                #region Print By

                // Each case appends the SELECT that returns LeaveTaken, AMOUNT and the group
                // column aliased GB. P_HTRX is joined on period and employee to supply the
                // company, department or cost center. For any other Printby value nothing is
                // appended.
                switch (itmPayhis.Printby)
                {
                    case "Y":
                        // The correlated subquery totals one employee's leave for one period, and
                        // the outer GROUP BY adds those totals per period, group and month label.
                        sql = sql + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COMPANY AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COMPANY, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COMPANY, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN '" + periodFrom + @"' AND '" + periodTo + @"'
 GROUP BY PERIOD,COMPANY,X.AMOUNT";
                        break;
                    case "D":
                        sql = sql + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,DEPARTMENT AS GB FROM(
 SELECT DISTINCT(R.PERIOD), DEPARTMENT, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + @"'
 GROUP BY PERIOD,AMOUNT,DEPARTMENT";
                        break;
                    case "C":
                        sql = sql + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COSTCENTER AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COSTCENTER, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COSTCENTER, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + @"'
 GROUP BY PERIOD,AMOUNT,COSTCENTER";
                        break;
                    case "E":
                        // In employee mode GB is the employee code and GB2 the company. EMPLOYEE
                        // is joined so that the session token's XQuery and UQUERY text, placed
                        // after WHERE 1=1, can filter rows, which means that text has to begin
                        // with a connective such as AND.
                        sql = sql + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB, COMPANY AS GB2 FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE, COMPANY, 
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 WHERE 1=1" + ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).XQuery + ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).UQUERY + @"
 GROUP BY R.PERIOD, R.AMOUNT, R.EMPCODE, COMPANY, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + @"'
 GROUP BY PERIOD, AMOUNT, EMPCODE, COMPANY";
                        break;
                }
                #endregion

                // On failure the database error is copied to ErrMsg and the method returns early.
                if (!MultiCurrencyHelper.OpenTable(DbConn, sql, ref dtAnnualLeaveCount))
                {
                    ErrMsg = DbConn.ErrMsg; return;
                }
            }
        }

        /// <summary>
        /// Same job as the method above, but the ungrouped case goes to
        /// AnnualLeaveCountByPeriodRalvitor. Here the leave rows are joined to EMPLOYEE and
        /// filtered by the session token's XQuery and UQUERY text already in the INSERT, so every
        /// Printby mode sees only the employees that filter admits.
        /// </summary>
        private void AnnualLeaveCountByPeriodKhin(DbConnect DbConn, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
                AnnualLeaveCountByPeriodRalvitor(DbConn, itmPayhis);
            else
            {
                string sql = string.Empty;
                string periodFrom = ToSqlString(itmPayhis.PeriodFrom);
                string periodTo = ToSqlString(itmPayhis.PeriodTo);
                // The comma join on EMP_NO drops leave lines whose employee code has no EMPLOYEE
                // row before anything is grouped.
                sql = @"DECLARE @RESULTS TABLE
 (EMPCODE varchar(30), AMOUNT VARCHAR(100), LeaveTaken FLOAT,[DATE] DATE, PERIOD varchar(100),[AM_PM] char(2))
 INSERT INTO @RESULTS
 SELECT EMPCODE, 'AMOUNT' + CONVERT(VARCHAR(2), MONTH([DATE])) AS[AMOUNT],DAY,[DATE],
 PERIOD,[AM_PM]
 FROM LEAV_TRX,EMPLOYEE WHERE LEAV_TRX.EMPCODE=EMPLOYEE.EMP_NO AND PERIOD BETWEEN '" + periodFrom + "' AND '" + periodTo + @"' AND LEAV_TRX.LEAVE_CODE='ANNU'
 AND LEAV_TRX.APPROVED='Y' " + ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).XQuery + ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).UQUERY + @"
 group by DAY, EMPCODE,PERIOD, [DATE],[AM_PM] ORDER BY PERIOD, AMOUNT, EMPCODE, [DATE]";

                #region Print By

                // Besides Y, D and C, this switch accepts DD and CD, and both return the same
                // employee-and-company rows as E.
                switch (itmPayhis.Printby)
                {
                    case "Y":
                        sql = sql + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COMPANY AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COMPANY, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R 
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH  
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COMPANY, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN '" + periodFrom + @"' AND '" + periodTo + @"'
 GROUP BY PERIOD,COMPANY,X.AMOUNT";
                        break;
                    case "D":
                        sql = sql + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,DEPARTMENT AS GB FROM(
 SELECT DISTINCT(R.PERIOD), DEPARTMENT, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + @"'
 GROUP BY PERIOD,AMOUNT,DEPARTMENT";
                        break;
                    case "C":
                        sql = sql + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COSTCENTER AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COSTCENTER, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COSTCENTER, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + @"'
 GROUP BY PERIOD,AMOUNT,COSTCENTER";
                        break;
                    // DD, CD and E append the same SQL text, so a change to one of them must be
                    // copied to the other two.
                    case "DD":
                        sql = sql + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB, COMPANY AS GB2 FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE, COMPANY, 
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY R.PERIOD, R.AMOUNT, R.EMPCODE, COMPANY, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + @"'
 GROUP BY PERIOD, AMOUNT, EMPCODE, COMPANY";
                        break;
                    case "CD":
                        sql = sql + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB, COMPANY AS GB2 FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE, COMPANY, 
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY R.PERIOD, R.AMOUNT, R.EMPCODE, COMPANY, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + @"'
 GROUP BY PERIOD, AMOUNT, EMPCODE, COMPANY";
                        break;
                    case "E":
                        sql = sql + @"
 SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB, COMPANY AS GB2 FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE, COMPANY, 
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  
 LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE
 LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY R.PERIOD, R.AMOUNT, R.EMPCODE, COMPANY, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + @"'
 GROUP BY PERIOD, AMOUNT, EMPCODE, COMPANY";
                        break;
                }
                #endregion

                // A query error leaves ErrMsg set and dtAnnualLeaveCount as OpenTable left it.
                if (!MultiCurrencyHelper.OpenTable(DbConn, sql, ref dtAnnualLeaveCount))
                {
                    ErrMsg = DbConn.ErrMsg; return;
                }
            }
        }
        #endregion


        #region Average Gross Wage By Period

        /// <summary>
        /// Fills dtAverageGrossWage with summed GROSS_WAGE per month and group, then divides each
        /// sum by the matching EMPCOUNT from dtEmployeeCount. That table must already hold GB,
        /// AMOUNT and EMPCOUNT, plus GB2 for employee modes, before this runs.
        /// </summary>
        private void AverageGrossWageByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, bool isGrpByCompany, String sqlTempEmp = null)
        {
            if (!isGrpByCompany)
                AverageGrossWageByPeriod(DbConn, itmPayhis);
            else
            {
                string sql = string.Empty;

                // When sqlTempEmp is given, it is placed before the SELECT in the same batch,
                // separated by a line break, so its statements run first.
                if (!String.IsNullOrEmpty(sqlTempEmp))
                    sql += sqlTempEmp + "\r\n ";

                #region Print By

                // Each query takes characters 5 and 6 of the trimmed PERIOD as the month and
                // converts them through NUMERIC(2) to drop the leading zero: 202403 gives 03, then
                // 3, then AMOUNT3. SQLForCount is spliced in after the select list, so it must
                // supply the FROM and a WHERE clause that the appended AND PAYCODE condition can
                // extend. AMT_EE is wrapped by Query.Decrypt according to
                // PayrollSession.IsEncrypt.
                switch (itmPayhis.Printby)
                {
                    case "Y":
                        sql = sql + @"SELECT ISNULL(SUM(A.AMT_EE ),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COMPANY GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY, " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" AMT_EE  " + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.COMPANY ORDER BY GB, AMOUNT";
                        break;
                    case "D":
                        sql = sql + @"SELECT ISNULL(SUM( A.AMT_EE) ,0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.DEPARTMENT GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT,  " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.DEPARTMENT ORDER BY GB, AMOUNT";
                        break;
                    case "C":
                        sql = sql + @"SELECT ISNULL(SUM(A.AMT_EE ),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COSTCENTER GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER," + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.COSTCENTER ORDER BY GB, AMOUNT";
                        break;
                    // Employee mode totals each employee's gross wage per period and company in
                    // the inner query. GB is then the employee code and GB2 the company, and rows
                    // are ordered by both.
                    case "E":
                        sql = sql + @"SELECT ISNULL(SUM(A.AMT_EE ),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD, SUM(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @") AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE'GROUP BY P_HTRX.EMPCODE, PERIOD, COMPANY)A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB, GB2, AMOUNT";
                        break;
                }

                #endregion

                // An error sets ErrMsg and returns before any averaging, so dtAverageGrossWage
                // then holds no averaged values.
                if (!MultiCurrencyHelper.OpenTable(DbConn, sql, ref dtAverageGrossWage)) { ErrMsg = DbConn.ErrMsg; return; }
                // By employee the company (GB2) is part of the key, as one employee can be paid under two companies.
                bool byGb2 = dtAverageGrossWage.Columns.Contains("GB2") && dtEmployeeCount.Columns.Contains("GB2");

                #region StringBoolder Option

                // Both branches perform the same division. DataTableIndex set to 1 uses a
                // dictionary built once over the wage rows; any other value runs a
                // DataTable.Select for each count row.
                if (ConfigurationManager.AppSettings["DataTableIndex"] != null && ConfigurationManager.AppSettings["DataTableIndex"].ToString() == "1")
                {
                    // Wage rows are bucketed under a text key of GB//AMOUNT, plus //GB2 when byGb2
                    // is true. For example, GB HQ, AMOUNT AMOUNT3 and GB2 C01 give
                    // HQ//AMOUNT3//C01. A DBNull GB reduces the first part to <NULL> whatever the
                    // AMOUNT is.
                    Dictionary<String, List<DataRow>> dictAverageGrossWage = new Dictionary<string, List<DataRow>>();

                    foreach (DataRow drAverageGrossWage in dtAverageGrossWage.Rows)
                    {
                        String keys = (drAverageGrossWage["GB"] != DBNull.Value ? drAverageGrossWage["GB"]?.ToString() + "//" + (drAverageGrossWage["AMOUNT"] == DBNull.Value ? "<NULL>" : drAverageGrossWage["AMOUNT"])?.ToString() : "<NULL>") + (byGb2 ? "//" + drAverageGrossWage["GB2"]?.ToString() : "");

                        if (dictAverageGrossWage.ContainsKey(keys))
                            dictAverageGrossWage[keys].Add(drAverageGrossWage);
                        else
                        {
                            dictAverageGrossWage.Add(keys, new List<DataRow>());
                            dictAverageGrossWage[keys].Add(drAverageGrossWage);
                        }
                    }

                    List<DataRow> selectedRows = new List<DataRow>();

                    // The timestamps only feed the optional debug log written after the loop.
                    DateTime debug_start = DateTime.Now;
                    foreach (DataRow drEmployeeCount in dtEmployeeCount.Rows)
                    {
                        // The count row's key is built exactly like the wage key, so any change to
                        // one key format must be made to the other.
                        String keys = (drEmployeeCount["GB"] != DBNull.Value ? drEmployeeCount["GB"]?.ToString() + "//" + (drEmployeeCount["AMOUNT"] == DBNull.Value ? "<NULL>" : drEmployeeCount["AMOUNT"])?.ToString() : "<NULL>") + (byGb2 ? "//" + drEmployeeCount["GB2"]?.ToString() : "");

                        if (dictAverageGrossWage.ContainsKey(keys))
                            selectedRows = dictAverageGrossWage[keys];
                        else
                            selectedRows = new List<DataRow>();

                        // Only the first row under a key is changed, and in place: its total is
                        // divided by EMPCOUNT and stored back as text with two decimals, so 9000
                        // over 4 becomes 2250.00. Dividing a decimal by an EMPCOUNT of zero throws
                        // DivideByZeroException.
                        if (selectedRows.Count() > 0)
                            selectedRows[0]["AverageGrossWage"] = Convert.ToDouble(Convert.ToDecimal(selectedRows[0]["AverageGrossWage"].ToString()) / Convert.ToDecimal(drEmployeeCount["EMPCOUNT"].ToString())).ToString("0.00");
                    }

                    DateTime debug_end = DateTime.Now;
                    double debug_diff = (debug_end - debug_start).TotalSeconds;

                    // When RptStatusDebugLog is 1, the elapsed seconds are appended to the file
                    // named by DebugFilePath, so that setting must also be present.
                    if (ConfigurationManager.AppSettings["RptStatusDebugLog"] != null && ConfigurationManager.AppSettings["RptStatusDebugLog"].ToString() == "1")
                    {
                        string path = ConfigurationManager.AppSettings["DebugFilePath"].Trim();

                        using (StreamWriter sw = File.AppendText(path))
                        {
                            sw.WriteLine(DateTime.Now.ToString() + " >> Pay History Report Generation (ForEach1) from " +
                                                debug_start.ToString() + " to " + debug_end.ToString() + ". Total seconds: " + debug_diff.ToString());
                        }
                    }
                }
                #endregion
                #region Prev Loop Solution
                else
                {
                    DataRow[] selectedRows = null;
                    DateTime debug_start = DateTime.Now;

                    foreach (DataRow drEmployeeCount in dtEmployeeCount.Rows)
                    {
                        // Single quotes are doubled for DataTable expression syntax. A DBNull GB
                        // or AMOUNT becomes an empty string here and matches '', unlike the <NULL>
                        // key used by the dictionary branch.
                        selectedRows = dtAverageGrossWage.Select("GB='" + drEmployeeCount["GB"]?.ToString().Replace("'", "''") + "' AND AMOUNT='" + drEmployeeCount["AMOUNT"]?.ToString().Replace("'", "''") + "'"
                                       + (byGb2 ? " AND GB2='" + drEmployeeCount["GB2"]?.ToString().Replace("'", "''") + "'" : ""));

                        // Same in-place division of the first matching row as in the indexed
                        // branch.
                        if (selectedRows.Length != 0)
                            selectedRows[0]["AverageGrossWage"] = Convert.ToDouble(Convert.ToDecimal(selectedRows[0]["AverageGrossWage"].ToString()) / Convert.ToDecimal(drEmployeeCount["EMPCOUNT"].ToString())).ToString("0.00");
                    }

                    DateTime debug_end = DateTime.Now;
                    double debug_diff = (debug_end - debug_start).TotalSeconds;

                    if (ConfigurationManager.AppSettings["RptStatusDebugLog"] != null && ConfigurationManager.AppSettings["RptStatusDebugLog"].ToString() == "1")
                    {
                        string path = ConfigurationManager.AppSettings["DebugFilePath"].Trim();

                        using (StreamWriter sw = File.AppendText(path))
                        {
                            sw.WriteLine(DateTime.Now.ToString() + " >> Pay History Report Generation (ForEach1) from " +
                                                debug_start.ToString() + " to " + debug_end.ToString() + ". Total seconds: " + debug_diff.ToString());
                        }
                    }
                }
                #endregion
            }
        }

        #endregion
        #region TOTAL OT By Period

        /// <summary>
        /// Fills dtTotalOT with summed OTAMT per month and group, with no averaging afterwards. DD,
        /// CD and E all return the employee code as GB and the company as GB2, and the month label
        /// is derived from PERIOD as in the gross wage queries.
        /// </summary>
        private void TotalOTByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, bool isGrpByCompany, String sqlTempEmp = null)
        {
            if (!isGrpByCompany)
                TotalOTByPeriod(DbConn, itmPayhis);
            else
            {
                string sql = string.Empty;

                // Any sqlTempEmp text runs first in the same batch, as in
                // AverageGrossWageByPeriod.
                if (!String.IsNullOrEmpty(sqlTempEmp))
                    sql += sqlTempEmp + "\r\n ";

                #region Print By

                switch (itmPayhis.Printby)
                {
                    case "Y":
                        sql = sql + @"SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COMPANY GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY, " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" AMT_EE  " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.COMPANY ORDER BY GB, AMOUNT";
                        break;
                    case "D":
                        sql = sql + @"SELECT ISNULL(SUM( A.AMT_EE) ,0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.DEPARTMENT GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT,  " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.DEPARTMENT ORDER BY GB, AMOUNT";
                        break;
                    case "DD":
                        sql = sql + @"SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select DISTINCT P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD, " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB, GB2, AMOUNT";
                        break;
                    case "C":
                        sql = sql + @"SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COSTCENTER GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER," + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.COSTCENTER ORDER BY GB, AMOUNT";
                        break;
                    case "CD":
                        sql = sql + @"SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select DISTINCT P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD, " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB, GB2, AMOUNT";
                        break;
                    case "E":
                        sql = sql + @"SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select DISTINCT P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD, " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB, GB2, AMOUNT";
                        break;
                }
                #endregion

                // A query error copies the database message to ErrMsg and returns.
                if (!MultiCurrencyHelper.OpenTable(DbConn, sql, ref dtTotalOT)) { ErrMsg = DbConn.ErrMsg; return; }
            }
        }

        #endregion
        /// <summary>
        /// Writes per-month sick leave from dtSickLeaveCount into the Sick Leave rows of dt2.
        /// EmployeeCount is only passed on to the three-argument overload used when isGrpByCompany
        /// is false.
        /// </summary>
        private void FillSickLeaveCount(ref DataTable dt2, Int32 EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
                FillSickLeaveCount(ref dt2, EmployeeCount, itmPayhis);
            else
            {
                // Condition and Condition2 are class fields naming the dt2 columns that GB and GB2
                // are matched against. Condition2 is set only in employee modes and is otherwise
                // left as it was.
                Condition = string.Empty;

                #region Condition
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D")
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C")
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }
                #endregion

                string sql = string.Empty;

                DataRow[] drs = null;
                // For each leave row, the first dt2 row with the same group value, the same
                // company in employee modes, and PAYCODE Sick Leave is updated. Leave rows without
                // a match are skipped.
                foreach (DataRow dr1 in dtSickLeaveCount.Rows)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        drs = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr1["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Sick Leave'");
                    else
                        drs = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Sick Leave'");

                    if (drs.Length == 0) continue;

                    // AMOUNT names the dt2 column to fill, so dt2 needs a column for every month
                    // label. For example, GB HQ, AMOUNT AMOUNT3 and LeaveTaken 2.5, matched to a
                    // row with TAMOUNT 4, set AMOUNT3 to 2.5 and TAMOUNT to 6.5. Both values must
                    // parse as decimals.
                    drs[0][dr1["AMOUNT"].ToString()] = dr1["LeaveTaken"];
                    drs[0]["TAMOUNT"] = decimal.Parse(drs[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["LeaveTaken"].ToString());
                }
            }

        }
    }
}
