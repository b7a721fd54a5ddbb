/*
 * Builds the tables behind the CPF maximum reports and provides two lookups that open their own
 * database connection. The detail report sums YTDEMPL amounts into one row per employee per
 * period. It then fills the zero placeholder columns from GetCPFMaxNewSalary and
 * CalculateOtherCPFMAXFields, and can drop rows whose variance is zero. The two summary overloads
 * first select one row per employee, then call GetCPFMaxReport for that single employee and add up
 * its nine computed columns into the summary row. CheckPeriod maps an employee's last payment and
 * termination dates onto pay-group periods to pick a one-letter fund code. Every method depends on
 * the current HTTP session holding an EPayrollToken or DbToken.
 */
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    using System;
    using System.Data;
    using System.Data.SqlTypes;
    using System.Collections.Generic;
    using System.Web;
    using System.Globalization;
    using System.Security.AccessControl;
    using TS;
    using FlexCel.Core;
    using FlexCel.Report;
    using Lorrerex.PayrollCore;
    using Lorrerex.PayrollCore.Connection;
    using Lorrerex.DbUtil;
    using Lorrerex.Misc;
    using Lorrerex.Misc.AppSetting;
    using Lorrerex.DataUtil;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.WebUtil;
    using Newtonsoft.Json;
    using Lorrerex.PayrollCore.Lib;
    using EWSoftware.Web;
    using Microsoft.Win32;
    using System.Collections.Concurrent;
    using System.Security.Cryptography;
    using System.IO.Compression;
    using System.Web.UI;
    using Lorrerex.eSolution.Class;
    using System.Data.SqlClient;
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, so O'Neil
        /// becomes O''Neil. A null passes through unchanged, and string concatenation then turns it
        /// into an empty literal.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// EMPLIST is placed inside IN (...) exactly as given, so the caller must pass a ready-made
        /// list of quoted employee codes. The result keeps one row per employee and period, sorted
        /// by name and then period.
        /// </summary>
        public DataTable GetCPFMaxReport(string EMPLIST, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE, string COUNTRY, bool bHideWageQuery, string sIsVariance)
        {
            // The session token supplies WQUERY, the extra condition that the optional wage filter
            // below uses; a missing token makes this line throw.
            EPayrollToken token = (EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"];
            DataTable dtReport = new DataTable();
            DataTable dt = new DataTable();

            string strWageQuery = token.WQUERY;

            // Each amount column is summed over the expression that Query.Decrypt returns for the
            // PayrollSession.IsEncrypt setting. Date style 103 gives dd/mm/yyyy, and a null date
            // becomes 01/01/1900 because an empty string converts to 1900-01-01.
            // IS_MALAYSIA_PAYROLL falls back to 'F' when the company has no profile for COUNTRY.
            // The nine columns set to 0.00 are placeholders that the loop fills later.
            string sql = @"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, 
 SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", PayrollSession.IsEncrypt) + @" ) AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", PayrollSession.IsEncrypt) + @") AS CPFOWWAGE, 
 SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", PayrollSession.IsEncrypt) + @") AS EMPLOYEECPF, SUM(" + Query.Decrypt("YTDEMPL.EMPLOYERCPF", PayrollSession.IsEncrypt) + @" ) AS EMPLOYERCPF, 
 SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @" ) AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY='" + EscapeSqlText(COUNTRY) + @"' AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO IN (" + EMPLIST + ")";
            // WQUERY is appended directly after EMP_NO<>'' inside the subquery, so it must read as
            // a continuation of that WHERE clause; matching employees are excluded.
            if (bHideWageQuery)
            {
                sql += " AND YTDEMPL.EMP_CODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + strWageQuery + ")";
            }
            // The period bounds are compared as strings, which orders correctly only for
            // fixed-width period codes. The CPFMAX join adds no columns: it limits the result to
            // employees that have a CPFMAX row for YEAR.
            sql += @" AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= '" + EscapeSqlText(STARTPERIOD) + @"' AND YTDEMPL.PERIOD  <= '" + EscapeSqlText(ENDPERIOD) + @"' 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = '" + EscapeSqlText(YEAR) + @"' 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD,EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD; ";
            DB.FillTable(sql, false, ref dt);
            DataRow dr = dt.NewRow();

            List<DataRow> dtToRemove = new List<DataRow>();
            // Rows are only edited or queued inside this loop. Removing them here would shift the
            // indexes and skip the row after each one removed.
            for (int i = 0; dt != null && i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i] != null)
                {
                    // NEW_SALARY is stored on the row before CalculateOtherCPFMAXFields runs, so
                    // that call sees the new value on the same row.
                    dt.Rows[i]["NEW_SALARY"] = GetCPFMaxNewSalary(dt.Rows[i]);

                    // The returned row supplies the eight remaining computed columns; it is read
                    // only for the columns copied below.
                    dr = CalculateOtherCPFMAXFields(dt.Rows[i], dt.Rows[i]["PERIOD"].ToString(), LOGIN_CYCLE);

                    // With sIsVariance "T" only rows with a variance are kept. The value is
                    // converted to an integer before the test, so the comparison is made on the
                    // whole-number result.
                    if (sIsVariance == "T")
                    {
                        if (Convert.ToInt32(dr["VARIANCE"]) == 0)
                        {
                            dtToRemove.Add(dt.Rows[i]);
                            // Skipping the copy leaves the queued row with only NEW_SALARY
                            // changed; it is removed after the loop anyway.
                            continue;
                        }
                    }

                    dt.Rows[i]["CPFMAX"] = dr["CPFMAX"];
                    dt.Rows[i]["VARIANCE"] = dr["VARIANCE"];
                    dt.Rows[i]["CPFWAGE"] = dr["CPFWAGE"];
                    dt.Rows[i]["ADVCPFWAGE"] = dr["ADVCPFWAGE"];
                    dt.Rows[i]["YTDOWLIMIT"] = dr["YTDOWLIMIT"];
                    dt.Rows[i]["ACCUMAW"] = dr["ACCUMAW"];
                    dt.Rows[i]["YTDAW"] = dr["YTDAW"];
                    dt.Rows[i]["YTDOW"] = dr["YTDOW"];

                    // Committing each row means the later Rows.Remove calls delete rows that are
                    // in the Unchanged state.
                    dt.AcceptChanges();
                }
            }

            // Rows are removed only after the loop has finished, so the indexes used during the
            // pass stayed stable.
            if (dtToRemove.Count > 0)
            {
                foreach (DataRow drr in dtToRemove)
                {
                    dt.Rows.Remove(drr);
                }
            }

            return dt;
        }

        /// <summary>
        /// Produces one summary row per employee whose code lies between FromEmployee and
        /// ToEmployee, comparing codes as strings. Every computed column is the sum of that
        /// employee's detail rows for the same period range.
        /// </summary>
        public DataTable GetCPFMaxSummaryReport(string FromEmployee, string ToEmployee, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE, string COUNTRY, string sIsVariance)
        {
            DataTable dtReport = new DataTable();
            DataTable dt = new DataTable();

            Library LibraryEx = new Library();

            // This is the detail query without PERIOD in the GROUP BY: amounts are summed across
            // the whole period range, and PERIOD shows the latest period found.
            string sql = @"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, MAX(YTDEMPL.PERIOD) PERIOD, 
 SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", PayrollSession.IsEncrypt) + @" ) AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", PayrollSession.IsEncrypt) + @" ) AS CPFOWWAGE, 
 SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", PayrollSession.IsEncrypt) + @" ) AS EMPLOYEECPF, SUM(" + Query.Decrypt("YTDEMPL.EMPLOYERCPF", PayrollSession.IsEncrypt) + @" ) AS EMPLOYERCPF, 
 SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @" ) AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY='" + EscapeSqlText(COUNTRY) + @"' AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO BETWEEN '" + EscapeSqlText(FromEmployee) + @"' AND '" + EscapeSqlText(ToEmployee) + @"' 
 AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= '" + EscapeSqlText(STARTPERIOD) + @"' AND YTDEMPL.PERIOD  <= '" + EscapeSqlText(ENDPERIOD) + @"' 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = '" + EscapeSqlText(YEAR) + @"' 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME; ";
            DB.FillTable(sql, false, ref dt);
            DataRow dr = dtReport.NewRow();

            for (int i = 0; dt != null && i < dt.Rows.Count; i++)
            {
                // An empty or missing EMP_NO becomes an empty string, which is passed on as both
                // ends of the range.
                string empcode = (dt.Rows[i]["EMP_NO"] != null && !string.IsNullOrEmpty(dt.Rows[i]["EMP_NO"].ToString())) ? dt.Rows[i]["EMP_NO"].ToString() : "";
                // The detail rows come from GetCPFMaxReport called with this one employee code as
                // both range bounds and with the same periods, year, cycle, country and variance
                // flag.
                dtReport = GetCPFMaxReport(empcode, empcode, STARTPERIOD, ENDPERIOD, YEAR, LOGIN_CYCLE, COUNTRY, sIsVariance);

                Double NEW_SALARY = 0.00;
                Double CPFMAX = 0.00;
                Double VARIANCE = 0.00;
                Double CPFWAGE = 0.00;
                Double ADVCPFWAGE = 0.00;
                Double YTDOWLIMIT = 0.00;
                Double ACCUMAW = 0.00;
                Double YTDAW = 0.00;
                Double YTDOW = 0.00;

                // Each computed column adds up over the detail rows. For example, CPFWAGE values
                // of 1000 and 1200 give a summary CPFWAGE of 2200.
                for (int j = 0; dtReport != null && j < dtReport.Rows.Count; j++)
                {
                    dr = dtReport.Rows[j];

                    // A value counts only when it is non-empty and isNumeric accepts it as a
                    // float; anything else adds 0.00, so a bad cell never stops the sum.
                    NEW_SALARY += (dr["NEW_SALARY"] != null && !string.IsNullOrEmpty(dr["NEW_SALARY"].ToString()) && LibraryEx.isNumeric(dr["NEW_SALARY"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["NEW_SALARY"].ToString()) : 0.00;
                    CPFMAX += (dr["CPFMAX"] != null && !string.IsNullOrEmpty(dr["CPFMAX"].ToString()) && LibraryEx.isNumeric(dr["CPFMAX"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["CPFMAX"].ToString()) : 0.00;
                    VARIANCE += (dr["VARIANCE"] != null && !string.IsNullOrEmpty(dr["VARIANCE"].ToString()) && LibraryEx.isNumeric(dr["VARIANCE"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["VARIANCE"].ToString()) : 0.00;
                    CPFWAGE += (dr["CPFWAGE"] != null && !string.IsNullOrEmpty(dr["CPFWAGE"].ToString()) && LibraryEx.isNumeric(dr["CPFWAGE"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["CPFWAGE"].ToString()) : 0.00;
                    ADVCPFWAGE += (dr["ADVCPFWAGE"] != null && !string.IsNullOrEmpty(dr["ADVCPFWAGE"].ToString()) && LibraryEx.isNumeric(dr["ADVCPFWAGE"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["ADVCPFWAGE"].ToString()) : 0.00;
                    YTDOWLIMIT += (dr["YTDOWLIMIT"] != null && !string.IsNullOrEmpty(dr["YTDOWLIMIT"].ToString()) && LibraryEx.isNumeric(dr["YTDOWLIMIT"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["YTDOWLIMIT"].ToString()) : 0.00;
                    ACCUMAW += (dr["ACCUMAW"] != null && !string.IsNullOrEmpty(dr["ACCUMAW"].ToString()) && LibraryEx.isNumeric(dr["ACCUMAW"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["ACCUMAW"].ToString()) : 0.00;
                    YTDAW += (dr["YTDAW"] != null && !string.IsNullOrEmpty(dr["YTDAW"].ToString()) && LibraryEx.isNumeric(dr["YTDAW"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["YTDAW"].ToString()) : 0.00;
                    YTDOW += (dr["YTDOW"] != null && !string.IsNullOrEmpty(dr["YTDOW"].ToString()) && LibraryEx.isNumeric(dr["YTDOW"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["YTDOW"].ToString()) : 0.00;
                }

                // The sums overwrite the 0.00 placeholders from the query. The SQL amount sums
                // such as CPFAWWAGE are left as selected.
                dt.Rows[i]["NEW_SALARY"] = NEW_SALARY;
                dt.Rows[i]["CPFMAX"] = CPFMAX;
                dt.Rows[i]["VARIANCE"] = VARIANCE;
                dt.Rows[i]["CPFWAGE"] = CPFWAGE;
                dt.Rows[i]["ADVCPFWAGE"] = ADVCPFWAGE;
                dt.Rows[i]["YTDOWLIMIT"] = YTDOWLIMIT;
                dt.Rows[i]["ACCUMAW"] = ACCUMAW;
                dt.Rows[i]["YTDAW"] = YTDAW;
                dt.Rows[i]["YTDOW"] = YTDOW;
            }

            // Here AcceptChanges runs once after all rows are updated, because this overload
            // removes no rows.
            dt.AcceptChanges();
            return dt;
        }
        /// <summary>
        /// Takes a quoted employee list instead of a code range. It reports only ENDPERIOD and
        /// keeps the wage filter and the variance filter, which here is applied to the summed
        /// totals.
        /// </summary>
        public DataTable GetCPFMaxSummaryReport(
            string EMPLIST, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE, string COUNTRY, bool bHideWageQuery, string sIsVariance)
        {
            DataTable dtReport = new DataTable();
            DataTable dt = new DataTable();

            // Reads WQUERY from the session token up front; the cast fails if the session holds no
            // EPayrollToken.
            string strWageQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            Library LibraryEx = new Library();

            string sql = @"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, MAX(YTDEMPL.PERIOD) PERIOD, 
 SUM( " + Query.Decrypt("YTDEMPL.CPFAWWAGE", PayrollSession.IsEncrypt) + @" ) AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", PayrollSession.IsEncrypt) + @" ) AS CPFOWWAGE, 
 SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", PayrollSession.IsEncrypt) + @" ) AS EMPLOYEECPF, SUM(" + Query.Decrypt("YTDEMPL.EMPLOYERCPF", PayrollSession.IsEncrypt) + @" ) AS EMPLOYERCPF, 
 SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @" ) AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY='" + EscapeSqlText(COUNTRY) + @"' AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO IN (" + EMPLIST + ")";
            if (bHideWageQuery)
            {
                sql += " AND YTDEMPL.EMP_CODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + strWageQuery + ")";
            }
            // Both period bounds use ENDPERIOD, so only that single period is selected and
            // MAX(PERIOD) equals ENDPERIOD.
            sql += @"  AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= '" + EscapeSqlText(ENDPERIOD) + @"' AND YTDEMPL.PERIOD  <= '" + EscapeSqlText(ENDPERIOD) + @"' 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = '" + EscapeSqlText(YEAR) + @"' 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME; ";
            DB.FillTable(sql, false, ref dt);

            DataRow dr = dtReport.NewRow();

            List<DataRow> dtToRemove = new List<DataRow>();
            for (int i = 0; dt != null && i < dt.Rows.Count; i++)
            {
                string empcode = (dt.Rows[i]["EMP_NO"] != null && !string.IsNullOrEmpty(dt.Rows[i]["EMP_NO"].ToString())) ? dt.Rows[i]["EMP_NO"].ToString() : "";
                // Fetches the detail rows for this employee for ENDPERIOD only, which matches the
                // period selected by the summary query.
                dtReport = GetCPFMaxReport(empcode, empcode, ENDPERIOD, ENDPERIOD, YEAR, LOGIN_CYCLE, COUNTRY, sIsVariance);

                Double NEW_SALARY = 0.00;
                Double CPFMAX = 0.00;
                Double VARIANCE = 0.00;
                Double CPFWAGE = 0.00;
                Double ADVCPFWAGE = 0.00;
                Double YTDOWLIMIT = 0.00;
                Double ACCUMAW = 0.00;
                Double YTDAW = 0.00;
                Double YTDOW = 0.00;

                for (int j = 0; dtReport != null && j < dtReport.Rows.Count; j++)
                {
                    dr = dtReport.Rows[j];

                    NEW_SALARY += (dr["NEW_SALARY"] != null && !string.IsNullOrEmpty(dr["NEW_SALARY"].ToString()) && LibraryEx.isNumeric(dr["NEW_SALARY"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["NEW_SALARY"].ToString()) : 0.00;
                    CPFMAX += (dr["CPFMAX"] != null && !string.IsNullOrEmpty(dr["CPFMAX"].ToString()) && LibraryEx.isNumeric(dr["CPFMAX"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["CPFMAX"].ToString()) : 0.00;
                    VARIANCE += (dr["VARIANCE"] != null && !string.IsNullOrEmpty(dr["VARIANCE"].ToString()) && LibraryEx.isNumeric(dr["VARIANCE"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["VARIANCE"].ToString()) : 0.00;
                    CPFWAGE += (dr["CPFWAGE"] != null && !string.IsNullOrEmpty(dr["CPFWAGE"].ToString()) && LibraryEx.isNumeric(dr["CPFWAGE"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["CPFWAGE"].ToString()) : 0.00;
                    ADVCPFWAGE += (dr["ADVCPFWAGE"] != null && !string.IsNullOrEmpty(dr["ADVCPFWAGE"].ToString()) && LibraryEx.isNumeric(dr["ADVCPFWAGE"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["ADVCPFWAGE"].ToString()) : 0.00;
                    YTDOWLIMIT += (dr["YTDOWLIMIT"] != null && !string.IsNullOrEmpty(dr["YTDOWLIMIT"].ToString()) && LibraryEx.isNumeric(dr["YTDOWLIMIT"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["YTDOWLIMIT"].ToString()) : 0.00;
                    ACCUMAW += (dr["ACCUMAW"] != null && !string.IsNullOrEmpty(dr["ACCUMAW"].ToString()) && LibraryEx.isNumeric(dr["ACCUMAW"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["ACCUMAW"].ToString()) : 0.00;
                    YTDAW += (dr["YTDAW"] != null && !string.IsNullOrEmpty(dr["YTDAW"].ToString()) && LibraryEx.isNumeric(dr["YTDAW"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["YTDAW"].ToString()) : 0.00;
                    YTDOW += (dr["YTDOW"] != null && !string.IsNullOrEmpty(dr["YTDOW"].ToString()) && LibraryEx.isNumeric(dr["YTDOW"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(dr["YTDOW"].ToString()) : 0.00;
                }

                // The test uses the summed variance, so an employee whose variance of 5 in one row
                // is cancelled by -5 in another totals 0.00 and is dropped.
                if (sIsVariance == "T")
                {
                    if (VARIANCE == 0.00)
                    {
                        dtToRemove.Add(dt.Rows[i]);
                        continue;
                    }
                }

                dt.Rows[i]["NEW_SALARY"] = NEW_SALARY;
                dt.Rows[i]["CPFMAX"] = CPFMAX;
                dt.Rows[i]["VARIANCE"] = VARIANCE;
                dt.Rows[i]["CPFWAGE"] = CPFWAGE;
                dt.Rows[i]["ADVCPFWAGE"] = ADVCPFWAGE;
                dt.Rows[i]["YTDOWLIMIT"] = YTDOWLIMIT;
                dt.Rows[i]["ACCUMAW"] = ACCUMAW;
                dt.Rows[i]["YTDAW"] = YTDAW;
                dt.Rows[i]["YTDOW"] = YTDOW;
            }

            // Changes are committed before the removals, so queued rows are deleted outright
            // rather than being marked Deleted.
            dt.AcceptChanges();

            if (dtToRemove.Count > 0)
            {
                foreach (DataRow drr in dtToRemove)
                {
                    dt.Rows.Remove(drr);
                }
            }

            return dt;
        }

        /// <summary>
        /// Check Fund Upload Period.
        /// </summary>
        /// <param name="bWithTrans">Whether to run within the current transaction.</param>
        /// <param name="PERIOD">Period.</param>
        /// <param name="CYCLE">Cycle.</param>
        /// <param name="EMPCODE">Employee Code.</param>
        /// <param name="PERIODSTARTDATE">Start date of the period.</param>
        /// <returns>Fund status code.</returns>
        protected string CheckPeriod(bool bWithTrans, string PERIOD, string CYCLE, string EMPCODE, DateTime PERIODSTARTDATE)
        {
            int iPeriod = 0, iStartPeriod = 0, iEndPeriod = 0;
            string strFund = string.Empty, strSQLQuery = string.Empty, sPayGroup = string.Empty;
            IDataReader reader = null;
            IDataReader reader2 = null;
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            DateTime startdate = DEFAULT_DATE, enddate = DEFAULT_DATE;
            // Turns a yyyyMM period into a month count, year times 12 plus month, so consecutive
            // months differ by one even across years: 202312 gives 24288 and 202401 gives 24289.
            // Periods shorter than six characters throw here.
            iPeriod = (Convert.ToInt32(PERIOD.Substring(0, 4)) * 12) + Convert.ToInt32(PERIOD.Substring(4, 2));

            // Only one employee is read, and only when both EMP_NO and FUND_AC_NO are non-empty.
            // Otherwise dt stays empty and the method returns an empty string.
            strSQLQuery = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.FUND_LEVY, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.PAY_GROUP, EMPLOYEE.IS_SOCSO_OLD, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.NTL_DATE, EMPLOYEE.FUND_AC_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.FUND_CLASS, EMPLOYEE.LAST_PAYMENT_DATE FROM  EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.FUND_AC_NO <> '' AND EMPLOYEE.EMP_NO = '" + EscapeSqlText(EMPCODE) + @"' ORDER BY EMPLOYEE.FUND_AC_NO ";
            DB.FillReader(strSQLQuery, bWithTrans, ref reader);
            dt.Load(reader);
            // A missing employee or blank pay group leaves sPayGroup empty, so the PGRP_TRX lookup
            // searches for an empty pay group.
            sPayGroup = (dt != null && dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0]["PAY_GROUP"].ToString())) ? dt.Rows[0]["PAY_GROUP"].ToString().Trim().ToUpper() : "";

            // get the start and end date based pay group
            strSQLQuery = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP='" + EscapeSqlText(sPayGroup) + @"' ";
            DB.FillReader(strSQLQuery, bWithTrans, ref reader2);
            dt2.Load(reader2);

            // These two parses lie outside the try block, so a value that DateTime.Parse rejects
            // reaches the caller. A missing date stands in as 1 January 1900.
            DateTime LAST_PAYMENT_DATE = (dt.Rows.Count > 0 && dt.Rows[0]["LAST_PAYMENT_DATE"] != null && dt.Rows[0]["LAST_PAYMENT_DATE"] != DBNull.Value) ? DateTime.Parse(dt.Rows[0]["LAST_PAYMENT_DATE"].ToString()) : DateTime.Parse("01/01/1900");
            DateTime TERMINATION_DATE = (dt.Rows.Count > 0 && dt.Rows[0]["TERMINATION_DATE"] != null && dt.Rows[0]["TERMINATION_DATE"] != DBNull.Value) ? DateTime.Parse(dt.Rows[0]["TERMINATION_DATE"].ToString()) : DateTime.Parse("01/01/1900");

            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    try
                    {
                        // Every pay-group row whose date range contains the last payment date sets
                        // iStartPeriod, and every row containing the termination date sets
                        // iEndPeriod. A later matching row overwrites an earlier one, and no match
                        // leaves the value at 0.
                        for (int i = 0; i < dt2.Rows.Count; i++)
                        {
                            // A DBNull date turns into an empty string, which DateTime.Parse
                            // rejects. The exception goes to the catch below, and the method
                            // returns whatever strFund held at that point, which is empty inside
                            // this loop.
                            startdate = (dt2.Rows.Count > 0 && dt2.Rows[i]["START_DATE"] != null) ? DateTime.Parse(dt2.Rows[i]["START_DATE"].ToString()) : DateTime.Parse("01/01/1900");
                            enddate = (dt2.Rows.Count > 0 && dt2.Rows[i]["END_DATE"] != null) ? DateTime.Parse(dt2.Rows[i]["END_DATE"].ToString()) : DateTime.Parse("01/01/1900");

                            // assign the start period of the current pay group
                            if (LAST_PAYMENT_DATE != DEFAULT_DATE)
                            {
                                if (LAST_PAYMENT_DATE >= startdate && LAST_PAYMENT_DATE <= enddate)
                                    iStartPeriod = (Convert.ToInt32(dt2.Rows[i]["PERIOD"].ToString().Substring(0, 4)) * 12) + Convert.ToInt32(dt2.Rows[i]["PERIOD"].ToString().Substring(4, 2));
                            }

                            // assign the end period of the current pay group
                            if (TERMINATION_DATE >= startdate && TERMINATION_DATE <= enddate)
                                iEndPeriod = (Convert.ToInt32(dt2.Rows[i]["PERIOD"].ToString().Substring(0, 4)) * 12) + Convert.ToInt32(dt2.Rows[i]["PERIOD"].ToString().Substring(4, 2));
                        }

                        // When the last payment comes before the period start, "L" is returned
                        // only for the chain end, start, period in consecutive months. For
                        // example, an end of 24288, a start of 24289 and a period of 24290 give
                        // "L"; any other combination gives "F".
                        if (LAST_PAYMENT_DATE < PERIODSTARTDATE)
                        {
                            if (iStartPeriod == 0 || iEndPeriod == 0)
                                strFund = "F";
                            else if (((iPeriod - iStartPeriod) == 1) && ((iStartPeriod - iEndPeriod) == 1))
                                strFund = "L";
                            else
                                strFund = "F";
                        }
                        else
                        {
                            // When the last payment is on or after the period start and no
                            // termination period was found, strFund stays empty. Otherwise the
                            // checks run in order, and the first one that matches wins: no start
                            // period gives "F", the month after termination gives "N", the start
                            // period gives "Z", the termination period gives "L", and anything
                            // else gives "E".
                            if (iEndPeriod != 0)
                            {
                                if (iStartPeriod == 0)
                                    strFund = "F";
                                else if ((iPeriod - iEndPeriod) == 1)
                                    strFund = "N";
                                else if ((iPeriod - iStartPeriod) == 0)
                                    strFund = "Z";
                                else if ((iPeriod - iEndPeriod) == 0)
                                    strFund = "L";
                                else
                                    strFund = "E";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception message is only kept in a local variable, so a failure
                        // inside the try ends with the code assigned so far, or an empty string.
                        string strexcep = ex.Message;
                    }
                }
            }

            return strFund;
        }

        /// <summary>
        /// Returns the trimmed REPORTTYPE for a report ID and falls back to "T" when the value is
        /// empty or the lookup fails.
        /// </summary>
        public static String GetReportTypeFinancial(int iReportID)
        {
            string strPage = string.Empty;
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
            string strSQLQuery = string.Empty;
            IDataReader reader = null;
            try
            {
                // If the connection cannot be opened the method returns null instead of the "T"
                // fallback. The finally block still closes and disposes the connection.
                if (!dbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken))
                    return null;

                strSQLQuery = "SELECT LTRIM(RTRIM(REPORTTYPE)) RTYPE FROM REPORTMAIN WHERE REPORTID='" + iReportID.ToString() + "'; ";
                // ExecuteScalar writes the scalar result into strPage. Any exception is swallowed
                // by the empty catch, which leaves strPage empty so the method returns "T".
                dbConn.ExecuteScalar(strSQLQuery, false, ref strPage);
            }
            catch
            {
            }
            finally
            {
                dbConn.CloseConnection();
                dbConn.Dispose();
                dbConn = null;

                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                    reader = null;
                }
            }

            return (!String.IsNullOrEmpty(strPage) ? strPage : "T");
        }

        /// <summary>
        /// Lists the employees that have P_HTRX rows for the given period and cycle, one "EMP_NO -
        /// EMP_NAME" line each, ordered by code. It returns an empty string when none match and
        /// null when the connection fails or an exception is thrown.
        /// </summary>
        public static string GetEmployeeSearchID(string TrialRun, string Period, string Cycle, string Query, string WageQuery)
        {
            string strSQLQuery = string.Empty;
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
            IDataReader reader = null;
            string strRetStr = string.Empty;
            try
            {
                if (!dbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken))
                    return null;

                // The non-trial query reads P_HTRX rows whose TRIAL_RUN is not 'T'. WageQuery,
                // when not blank, excludes matching employees through a NOT IN subquery, and Query
                // is appended as-is as a further condition, so both must be SQL fragments that
                // continue the WHERE clause.
                strSQLQuery = @"SELECT LTRIM(RTRIM(EMPLOYEE.EMP_NO)) EMP_NO, LTRIM(RTRIM(EMPLOYEE.EMP_NAME)) EMP_NAME FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + (WageQuery.Trim() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WageQuery + ")" : "") +
                    @"AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD='" + EscapeSqlText(Period) + @"' AND X.CYCLE='" + EscapeSqlText(Cycle) + @"' AND TRIAL_RUN <> 'T' GROUP BY EMPCODE) " + Query +
                    @" ORDER BY EMPLOYEE.EMP_NO ";

                // TrialRun "T" replaces the query with the same statement, except that it reads
                // only P_HTRX rows where TRIAL_RUN is 'T'.
                if (TrialRun == "T")
                    strSQLQuery = @"SELECT LTRIM(RTRIM(EMPLOYEE.EMP_NO)) EMP_NO, LTRIM(RTRIM(EMPLOYEE.EMP_NAME)) EMP_NAME FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + (WageQuery.Trim() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WageQuery + ")" : "") +
                    @"AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD='" + EscapeSqlText(Period) + @"' AND X.CYCLE='" + EscapeSqlText(Cycle) + @"' AND TRIAL_RUN = 'T' GROUP BY EMPCODE) " + Query +
                    @" ORDER BY EMPLOYEE.EMP_NO ";

                string strname = string.Empty;
                if (dbConn.FillReader(strSQLQuery, false, ref reader))
                {
                    while (reader.Read())
                    {
                        // Each line ends with Environment.NewLine, so the returned text also ends
                        // with a line break after the last employee.
                        strname = ConvertUtil.ConvertObjToStr(reader["EMP_NO"]).Trim() + " - " + ConvertUtil.ConvertObjToStr(reader["EMP_NAME"]);
                        strRetStr += strname + System.Environment.NewLine;
                    }
                }
            }
            catch
            {
                // Any failure, including a null WageQuery reaching Trim, returns null; the finally
                // block still releases the connection and reader.
                return null;
            }
            finally
            {
                dbConn.CloseConnection();
                dbConn.Dispose();
                dbConn = null;

                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                    reader = null;
                }
            }

            return strRetStr;
        }
    }
}
