/*
 * Builds the grouped versions of several pay history report figures: annual leave days, average
 * gross wage and overtime per month, plus filling the leave figures into a result table. Each
 * method with isGrpByCompany false hands the work to the overload of the same name that takes no
 * flag. Otherwise, the query methods build SQL keyed by the Printby code, run it through the
 * DbConnect, and store the result in a class-level table (dtAnnualLeaveCount, dtAverageGrossWage,
 * dtTotalOT), setting ErrMsg on failure. AverageGrossWageByPeriod also divides its sums by the
 * matching rows of dtEmployeeCount, so that table must be filled first. The Fill methods then copy
 * dtSickLeaveCount or dtAnnualLeaveCount rows into the month columns of dt2, so their source
 * tables must be filled before they run.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.ExceptionServices;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.PayrollScript;
using Lorrerex.WebUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
	public partial class PayhistoryAdapter
	{
		#region MAIN FUNCTION ==================================================

        /// <summary>
        /// Fills dtAnnualLeaveCount with approved annual leave days per month column (AMOUNT) and
        /// group (GB, plus GB2 in the employee modes). If Printby matches none of the six codes, no
        /// SELECT is appended and only the DECLARE and INSERT part of the batch runs.
        /// </summary>
        private void AnnualLeaveCountByPeriodRalvitor(DbConnect DbConn, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            // Without company grouping, the result comes entirely from the three-argument
            // overload.
            if (!isGrpByCompany)
                AnnualLeaveCountByPeriodRalvitor(DbConn, itmPayhis);
            else
            {
                string sql = string.Empty;

                // PeriodFrom and PeriodTo are read as yyyyMM text, so 202403 gives "2024" and
                // "03"; a value shorter than six characters makes Substring throw
                // ArgumentOutOfRangeException.
                string PeriodFromYear = itmPayhis.PeriodFrom.ToString().Trim().Substring(0,4);
                string PeriodFromMonth = itmPayhis.PeriodFrom.ToString().Trim().Substring(4,2);
                string PeriodToYear = itmPayhis.PeriodTo.ToString().Trim().Substring(0,4);
                string PeriodToMonth = itmPayhis.PeriodTo.ToString().Trim().Substring(4,2);

                // The batch fills the table variable @RESULTS with approved ANNU leave rows whose
                // zero-padded yyyyMM text lies in the range. Padding keeps text order equal to
                // date order. AMOUNT is "AMOUNT" plus the unpadded month, so March gives
                // "AMOUNT3", the column name FillAnnualLeaveCount writes into. XQuery and UQUERY
                // come from the session's EPayrollToken, so a missing token throws
                // NullReferenceException here.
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

                // Y groups by company, D by department and C by cost centre. DD, CD and E build
                // the same text, putting the employee code in GB and the company in GB2.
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
                    // Same shape as the Y case, with DEPARTMENT as GB.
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
                    // Same shape as the Y case, with COSTCENTER as GB.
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
                    // Keeping COMPANY as GB2 makes one employee code that appears under two
                    // companies produce separate rows.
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
                    // Text identical to the DD case.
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
                    // Text identical to the DD case.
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

                // On a false result, the connection's error message is copied to ErrMsg and the
                // method stops.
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
        /// Fills dtAverageGrossWage with GROSS_WAGE totals per group and month, then divides each
        /// total by the employee count for the same GB, AMOUNT and, when both tables have it, GB2
        /// from dtEmployeeCount. The result is written back into the AverageGrossWage column.
        /// </summary>
        private void AverageGrossWageByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, bool isGrpByCompany, string sqlTempEmp = null)
        {
			if (!isGrpByCompany) 
                AverageGrossWageByPeriod(DbConn, itmPayhis);
            else
            {
                string sql = string.Empty;
                // sqlTempEmp goes in front of the SELECT in the same batch, so any statements it
                // holds run first and the query can use what they set up.
                if (!string.IsNullOrEmpty(sqlTempEmp))
                    sql += sqlTempEmp + "\r\n ";

                // The inner query sums per employee, period and group; the outer one sums those
                // per period and group, as DECIMAL(18,2), with 0 for an empty sum. AMOUNT takes
                // characters 5–6 of the period through NUMERIC to drop the leading zero: "202403"
                // gives "03", then 3, then "AMOUNT3". SQLForCount supplies the FROM and WHERE text
                // that " AND P_HTRX.PAYCODE" is appended to.
                switch (itmPayhis.Printby)
                {
                    case "Y":
                        sql +=
@"SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COMPANY GB FROM (select P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY, SUM(" + 
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @") AMT_EE  " + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE'" + 
@"GROUP BY P_HTRX.EMPCODE, PERIOD, COMPANY)A GROUP BY A.PERIOD, A.COMPANY ORDER BY GB, AMOUNT";
                        break;
                    case "D":
                        sql +=
@"SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.DEPARTMENT GB FROM (select P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT,  SUM(" +
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @") AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE'" +
@"GROUP BY P_HTRX.EMPCODE, PERIOD, DEPARTMENT)A GROUP BY A.PERIOD, A.DEPARTMENT ORDER BY GB, AMOUNT";
                        break;
                    case "DD":
                        sql +=
@"SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD, SUM(" +
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @") AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE'" +
@"GROUP BY P_HTRX.EMPCODE, PERIOD, COMPANY)A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB, GB2, AMOUNT";
                        break;
                    case "C":
                        sql +=
@"SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COSTCENTER GB FROM (select P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER, SUM(" +
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @") AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE'" +
@"GROUP BY P_HTRX.EMPCODE, PERIOD, COSTCENTER)A GROUP BY A.PERIOD, A.COSTCENTER ORDER BY GB, AMOUNT";
                        break;
                    case "CD":
                        sql +=
@"SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD, SUM(" +
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @") AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE'" +
@"GROUP BY P_HTRX.EMPCODE, PERIOD, COMPANY)A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB, GB2, AMOUNT";
                        break;
                    case "E":
                        sql +=
@"SELECT ISNULL(CONVERT(DECIMAL(18,2), SUM(A.AMT_EE )),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD, SUM(" +
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @") AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE'" +
@"GROUP BY P_HTRX.EMPCODE, PERIOD, COMPANY)A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB, GB2, AMOUNT";
                        break;
                }

                // In multi-currency mode "L", amounts come from the CV_ columns. Replace matches
                // exact text only, so the outer "SUM(A.AMT_EE )" with its alias and space is left
                // unchanged.
                if (isMultiCurrency && itmPayhis.MultiCurrency == "L")
                {
                    sql = sql.Replace("SUM(AMT_EE)", "SUM(CV_AMT_EE)");
                    sql = sql.Replace("SUM(AMT_ER)", "SUM(CV_AMT_ER)");
                    // The batch is opened into a named table of DbConn.dbDataSet, and that table
                    // becomes dtAverageGrossWage. ErrMsg is cleared on success and set to the
                    // connection's message on failure.
                    bool rs = DbConn.OpenTable(sql, false, "dtAverageGrossWageTemp");
                    ErrMsg = !rs ? DbConn.ErrMsg : "";
                    dtAverageGrossWage = DbConn.dbDataSet.Tables["dtAverageGrossWageTemp"];
                }
                else
                {
                    // Outside multi-currency mode "L", a failed open stores the error and returns
                    // before any division.
                    if (!MultiCurrencyHelper.OpenTable(DbConn, sql, ref dtAverageGrossWage))
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return;
                    }
                }
                
                // The DataTableIndex setting chooses how wage rows are matched to count rows: "1"
                // uses a prebuilt dictionary, anything else uses DataTable.Select per count row.
                // Both divide the same way.
                if (ConfigurationManager.AppSettings["DataTableIndex"] != null && 
                    ConfigurationManager.AppSettings["DataTableIndex"].ToString() == "1")
                {
                    // with this parameter, take average gross wage = amounts \ employee count

                    bool byGb2 = dtAverageGrossWage.Columns.Contains("GB2") && dtEmployeeCount.Columns.Contains("GB2");
                    // One pass indexes the wage rows by key, so each count row then costs one
                    // dictionary lookup instead of a scan of the table.
                    var sums = new Dictionary<string, List<DataRow>>();
                    foreach (DataRow dr in dtAverageGrossWage.Rows)
                    {
                        // The key is GB and AMOUNT joined by "//", for example "D01//AMOUNT3",
                        // followed by "//" and GB2 when both tables carry GB2.
                        // DBNull becomes "<NULL>", so null groups still match between the two
                        // tables.
                        string key = ((dr["GB"] == DBNull.Value) ? "<NULL>" : dr["GB"]?.ToString()) + "//"
                                    + ((dr["AMOUNT"] == DBNull.Value) ? "<NULL>" : dr["AMOUNT"]?.ToString())
                                    + (byGb2 ? "//" + dr["GB2"]?.ToString() : "");

                        // Rows with the same key are kept together in order; only the first one is
                        // divided later.
                        if (sums.ContainsKey(key))
                            sums[key].Add(dr);
                        else
                        {
                            sums.Add(key, new List<DataRow>());
                            sums[key].Add(dr);
                        }
                    }

                    List<DataRow> drList = new List<DataRow>();
                    // dt1 and dt2 time the matching loop for the optional debug log.
                    DateTime dt1 = DateTime.Now;
                    foreach (DataRow drr in dtEmployeeCount.Rows)
                    {
                        string key = ((drr["GB"] == DBNull.Value) ? "<NULL>" : drr["GB"]?.ToString()) + "//"
                                    + ((drr["AMOUNT"] == DBNull.Value) ? "<NULL>" : drr["AMOUNT"]?.ToString())
                                    + (byGb2 ? "//" + drr["GB2"]?.ToString() : "");

                        // Count rows with no wage row are skipped. Wage rows with no count row
                        // keep their undivided total.
                        if (sums.ContainsKey(key))
                            drList = sums[key];
                        else
                            continue;

                        // The value is replaced by total divided by count, formatted to two
                        // decimals, so 9000.00 with EMPCOUNT 3 becomes "3000.00". An EMPCOUNT of 0
                        // throws DivideByZeroException.
                        if (drList.Count() > 0)
                            drList[0]["AverageGrossWage"] = Convert.ToDouble(Convert.ToDecimal(drList[0]["AverageGrossWage"].ToString()) / 
                                                        Convert.ToDecimal(drr["EMPCOUNT"].ToString())).ToString("0.00");
                    }
                    // The elapsed time is appended to the file only when RptStatusDebugLog is "1";
                    // DebugFilePath must then be set, or Trim throws NullReferenceException.
                    // File.AppendText creates the file if it does not exist.
                    DateTime dt2 = DateTime.Now;
                    double totalSeconds = (dt2 - dt1).TotalSeconds;
                    if (ConfigurationManager.AppSettings["RptStatusDebugLog"] != null && ConfigurationManager.AppSettings["RptStatusDebugLog"].ToString() == "1")
                    {
                        var logfile = ConfigurationManager.AppSettings["DebugFilePath"].Trim();

                        using (StreamWriter w = File.AppendText(logfile))
                        {
                            w.WriteLine($"{DateTime.Now} >> Pay History Report Generation (ForEach1) from {dt1} to {dt2}. Total seconds: {totalSeconds}");
                        }
                    }
                }
                else
                {
                    // This is the main way to calculate, take average gross wage = amounts \ employee count

                    DataRow[] drArray = null;
                    // GB2 takes part in the match only when both tables have that column, as in
                    // the dictionary path.
                    bool byGb2 = dtAverageGrossWage.Columns.Contains("GB2") && dtEmployeeCount.Columns.Contains("GB2");
                    DateTime dt1 = DateTime.Now;
                    foreach (DataRow drr in dtEmployeeCount.Rows)
                    {
                        // Single quotes in values are doubled so they stay inside the filter
                        // literal. Here a DBNull GB becomes the empty text and the filter GB=''
                        // does not match null rows, while the dictionary path matches nulls
                        // through "<NULL>".
                        drArray = dtAverageGrossWage.Select("GB='" + drr["GB"]?.ToString().Replace("'", "''") + "' AND AMOUNT='" + drr["AMOUNT"]?.ToString().Replace("'", "''") + "'"
                                  + (byGb2 ? " AND GB2='" + drr["GB2"]?.ToString().Replace("'", "''") + "'" : ""));
                        // Only the first matching wage row is divided; the arithmetic is the same
                        // as in the dictionary path.
                        if (drArray.Length == 0)
                            continue;
                        else
                            drArray[0]["AverageGrossWage"] = Convert.ToDouble(Convert.ToDecimal(drArray[0]["AverageGrossWage"].ToString()) / Convert.ToDecimal(drr["EMPCOUNT"].ToString())).ToString("0.00");
                    }
                    // Both paths write the same "(ForEach1)" log text, so the log line does not
                    // show which path ran.
                    DateTime dt2 = DateTime.Now;
                    double totalSeconds = (dt2 - dt1).TotalSeconds;
                    if (ConfigurationManager.AppSettings["RptStatusDebugLog"] != null && ConfigurationManager.AppSettings["RptStatusDebugLog"].ToString() == "1")
                    {
                        var logfile = ConfigurationManager.AppSettings["DebugFilePath"].Trim();

                        using (StreamWriter w = File.AppendText(logfile))
                        {
                            w.WriteLine($"{DateTime.Now} >> Pay History Report Generation (ForEach1) from {dt1} to {dt2}. Total seconds: {totalSeconds}");
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Fills dtTotalOT with OTAMT amounts summed per group and month, using the same AMOUNT
        /// column naming as the gross wage query. The inner select is DISTINCT over employee,
        /// period, group and amount, with no per-employee SUM as in AverageGrossWageByPeriod.
        /// </summary>
        private void TotalOTByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, bool isGrpByCompany, string sqlTempEmp = null)
        {
			if (!isGrpByCompany) 
                TotalOTByPeriod(DbConn, itmPayhis);
            else
            {
                string sql = string.Empty;
                // As in AverageGrossWageByPeriod, sqlTempEmp runs ahead of the SELECT in the same
                // batch.
                if (!string.IsNullOrEmpty(sqlTempEmp))
                    sql += sqlTempEmp + "\r\n ";

                // Same Printby codes and GB/GB2 layout as the other queries. Any other code leaves
                // only the sqlTempEmp text, or an empty string.
                switch (itmPayhis.Printby)
                {
                    case "Y":
                        sql +=
@"SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COMPANY GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY, " + 
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" AMT_EE  " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.COMPANY ORDER BY GB, AMOUNT";
                        break;
                    case "D":
                        sql +=
@"SELECT ISNULL(SUM( A.AMT_EE) ,0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.DEPARTMENT GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT,  " +
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.DEPARTMENT ORDER BY GB, AMOUNT";
                        break;
                    case "DD":
                        sql +=
@"SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select DISTINCT P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD, " +
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB, GB2, AMOUNT";
                        break;
                    case "C":
                        sql +=
@"SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COSTCENTER GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER," +
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.COSTCENTER ORDER BY GB, AMOUNT";
                        break;
                    case "CD":
                        sql +=
@"SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select DISTINCT P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD, " +
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB, GB2, AMOUNT";
                        break;
                    case "E":
                        sql +=
@"SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select DISTINCT P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD, " +
Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" AMT_EE " + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB, GB2, AMOUNT";
                        break;
                }

                // On a false result, ErrMsg takes the connection's message and the method returns.
                if (!MultiCurrencyHelper.OpenTable(DbConn, sql, ref dtTotalOT))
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
        /// Copies each dtSickLeaveCount row into the dt2 row with the same group and PAYCODE 'Sick
        /// Leave': it sets that row's month column and adds to its TAMOUNT. Without company
        /// grouping, the overload without the flag does the work.
        /// </summary>
        private void FillSickLeaveCount(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
			if (!isGrpByCompany) 
                FillSickLeaveCount(ref dt2, EmployeeCount, itmPayhis);
            else
            {
                // Condition names the dt2 column matched against GB. Y, D and C map to COMPANY,
                // DEPARTMENT and COSTCENTER.
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y") Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D") Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C") Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    // For E, DD and CD, GB holds the employee code, matched against EMP_NO, and
                    // GB2 the company. Condition2 is a shared field and is not cleared for the
                    // other codes, which do not read it.
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                string sql = string.Empty;
                DataRow[] drArray = null;

                // GB and GB2 are trimmed and single quotes are doubled before being placed in the
                // Select filter text.
                foreach (DataRow dr1 in dtSickLeaveCount.Rows)
                {
                    drArray = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ?
                               dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr1["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Sick Leave'") :
                               dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Sick Leave'");
                    
                    // A leave row with no matching dt2 row is dropped.
                    if (drArray.Length == 0) continue;

                    // The month column is named by AMOUNT, for example "AMOUNT3", so dt2 must
                    // contain that column or the indexer throws ArgumentException.
                    drArray[0][dr1["AMOUNT"].ToString()] = dr1["LeaveTaken"];

                    // TAMOUNT keeps a running total: "2" plus LeaveTaken 1.5 gives 3.5. A DBNull
                    // TAMOUNT becomes "" and decimal.Parse throws FormatException, so dt2 must
                    // start with a number there.
                    drArray[0]["TAMOUNT"] = decimal.Parse(drArray[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["LeaveTaken"].ToString());
                }
            }
		}
        /// <param name="dt2">Result data table.</param>
        private void FillAnnualLeaveCount(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {	if (!isGrpByCompany) 
                FillAnnualLeaveCount(ref dt2, EmployeeCount, itmPayhis);
            else
            {
                // Does the same as FillSickLeaveCount for 'Annual Leave' rows, reading
                // dtAnnualLeaveCount as built by AnnualLeaveCountByPeriodRalvitor, whose AMOUNT
                // values name the dt2 month columns. The Printby mapping to Condition and
                // Condition2 is identical.
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y") Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D") Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C") Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                string sql = string.Empty;
                DataRow[] drArray = null;

                // Each annual leave row holds one group's days for one month column, already
                // summed per employee and period in SQL.
                foreach (DataRow dr1 in dtAnnualLeaveCount.Rows)
                {
                    drArray = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ?
                               dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr1["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Annual Leave'") :
                               dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Annual Leave'");
                    
                    // Groups that have leave but no 'Annual Leave' row in dt2 are skipped.
                    if (drArray.Length == 0)
                    {
                        continue;
                    }
                    // Only the first matching dt2 row receives the value; a later row for the same
                    // month and group overwrites it.
                    drArray[0][dr1["AMOUNT"].ToString()] = dr1["LeaveTaken"];

                    // The days are added to TAMOUNT even when the month column was overwritten, so
                    // TAMOUNT sums every leave row that matched.
                    drArray[0]["TAMOUNT"] = decimal.Parse(drArray[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["LeaveTaken"].ToString());
                }
            }
		}
        #endregion =============================================================
    }
}
