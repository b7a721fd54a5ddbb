/*
 * Builds CPF maximum and shortfall report tables, and classifies an employee's pay month for a
 * period. Each report method first loads employee rows through DB.FillTable. It then calls
 * GetCPFMaxReport once per employee and totals that result's numeric columns into a per-employee
 * row. The two GetCPFMaxSummaryReport overloads differ in how employees are chosen (an EMP_NO
 * range versus a verbatim IN list), in whether amounts pass through Query.Decrypt, and in which
 * periods are summed. CheckPeriod stands apart: it maps the last-payment and termination dates
 * onto pay-group periods and returns a one-letter month code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data;
using System.Transactions;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : Lorrerex.eSolution.Class.BasePage
    {
        #region CPF - By Employee
        /// <summary>
        /// Builds one summary row per employee whose EMP_NO lies between FromEmployee and
        /// ToEmployee. YTDEMPL totals are summed over STARTPERIOD to ENDPERIOD, and CPF figures are
        /// totalled from GetCPFMaxReport. Columns are read as stored, with no Query.Decrypt
        /// wrapping. sIsVariance is only passed on, so employees with zero variance stay in this
        /// result.
        /// </summary>
        public DataTable GetCPFMaxSummaryReport(string FromEmployee, string ToEmployee, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE, string COUNTRY, string sIsVariance, bool IsCpfMax)
        {
            DataTable dtCPFMaxHistoryDetail = new DataTable();
            DataTable dtEmployee = new DataTable();
            DataRow row;
            Library oLib = new Library();

            // Sums YTDEMPL amounts per employee. Because of the join to CPFMAX, an employee
            // appears only with a CPFMAX row for @YEAR. IS_MALAYSIA_PAYROLL falls back to 'F' when
            // no PAYPARA1 profile matches the employee's company in @COUNTRY. The 0.00 literal
            // columns exist so the filled table already has NEW_SALARY through VARIANCE; without
            // them the assignments after the inner loop would throw. Style 103 renders the dates
            // as dd/mm/yyyy text.
            string sQuery = @"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, MAX(YTDEMPL.PERIOD) PERIOD, 
 SUM(YTDEMPL.CPFAWWAGE) AS CPFAWWAGE, SUM(YTDEMPL.CPFOWWAGE) AS CPFOWWAGE, 
 SUM(YTDEMPL.EMPLOYEECPF) AS EMPLOYEECPF, SUM(YTDEMPL.EMPLOYERCPF) AS EMPLOYERCPF, 
 SUM(YTDEMPL.ACTUAL_AW_PAID) AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY=@COUNTRY AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO BETWEEN @FROMEMPLOYEE AND @TOEMPLOYEE 
 AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= @STARTPERIOD AND YTDEMPL.PERIOD  <= @ENDPERIOD 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = @YEAR 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME; ";

            // Null arguments are replaced with empty strings so every @ name used in the SQL gets
            // a value.
            Dictionary<string, object> oRecordParam = new Dictionary<string, object>();
            oRecordParam.Add("COUNTRY", COUNTRY ?? "");
            oRecordParam.Add("FROMEMPLOYEE", FromEmployee ?? "");
            oRecordParam.Add("TOEMPLOYEE", ToEmployee ?? "");
            oRecordParam.Add("STARTPERIOD", STARTPERIOD ?? "");
            oRecordParam.Add("ENDPERIOD", ENDPERIOD ?? "");
            oRecordParam.Add("YEAR", YEAR ?? "");
            DB.FillTable(sQuery, false, ref dtEmployee, oRecordParam);

            row = dtCPFMaxHistoryDetail.NewRow();

            // The detail is fetched per employee, so there is one GetCPFMaxReport call for each
            // summary row.
            for (int i = 0; dtEmployee != null && i < dtEmployee.Rows.Count; i++)
            {
                string sEMP_NO = (dtEmployee.Rows[i]["EMP_NO"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[i]["EMP_NO"].ToString()) ? dtEmployee.Rows[i]["EMP_NO"].ToString() : "");

                // Passing the same EMP_NO as both bounds limits the detail to this one employee.
                // The returned table replaces the previous employee's detail on each pass.
                dtCPFMaxHistoryDetail = GetCPFMaxReport(sEMP_NO, sEMP_NO, STARTPERIOD, ENDPERIOD, YEAR, LOGIN_CYCLE, COUNTRY, sIsVariance, IsCpfMax);

                // Totals restart at zero for every employee.
                double dSUM_NEW_SALARY = 0.0, dSUM_CPFMAX = 0.0, dSUM_VARIANCE = 0.0, dSUM_CPFWAGE = 0.0, dSUM_ADVCPFWAGE = 0.0, dSUM_YTDOWLIMIT = 0.0, dSUM_ACCUMAW = 0.0, dSUM_YTDAW = 0.0, dSUM_YTDOW = 0.0;

                for (int j = 0; dtCPFMaxHistoryDetail != null && j < dtCPFMaxHistoryDetail.Rows.Count; j++)
                {
                    row = dtCPFMaxHistoryDetail.Rows[j];

                    // A column adds 0 when its cell is null, empty (a DBNull cell's ToString is
                    // empty) or rejected by oLib.isNumeric with NumberStyles.Float. Example:
                    // detail CPFMAX cells 1200, empty and 800 total 2000.
                    dSUM_NEW_SALARY += (row["NEW_SALARY"] != null && !string.IsNullOrEmpty(row["NEW_SALARY"].ToString()) && oLib.isNumeric(row["NEW_SALARY"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["NEW_SALARY"].ToString()) : 0);
                    dSUM_CPFMAX += (row["CPFMAX"] != null && !string.IsNullOrEmpty(row["CPFMAX"].ToString()) && oLib.isNumeric(row["CPFMAX"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["CPFMAX"].ToString()) : 0);
                    dSUM_VARIANCE += (row["VARIANCE"] != null && !string.IsNullOrEmpty(row["VARIANCE"].ToString()) && oLib.isNumeric(row["VARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["VARIANCE"].ToString()) : 0);
                    dSUM_CPFWAGE += (row["CPFWAGE"] != null && !string.IsNullOrEmpty(row["CPFWAGE"].ToString()) && oLib.isNumeric(row["CPFWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["CPFWAGE"].ToString()) : 0);
                    dSUM_ADVCPFWAGE += (row["ADVCPFWAGE"] != null && !string.IsNullOrEmpty(row["ADVCPFWAGE"].ToString()) && oLib.isNumeric(row["ADVCPFWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["ADVCPFWAGE"].ToString()) : 0);
                    dSUM_YTDOWLIMIT += (row["YTDOWLIMIT"] != null && !string.IsNullOrEmpty(row["YTDOWLIMIT"].ToString()) && oLib.isNumeric(row["YTDOWLIMIT"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOWLIMIT"].ToString()) : 0);
                    dSUM_ACCUMAW += (row["ACCUMAW"] != null && !string.IsNullOrEmpty(row["ACCUMAW"].ToString()) && oLib.isNumeric(row["ACCUMAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["ACCUMAW"].ToString()) : 0);
                    dSUM_YTDAW += (row["YTDAW"] != null && !string.IsNullOrEmpty(row["YTDAW"].ToString()) && oLib.isNumeric(row["YTDAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDAW"].ToString()) : 0);
                    dSUM_YTDOW += (row["YTDOW"] != null && !string.IsNullOrEmpty(row["YTDOW"].ToString()) && oLib.isNumeric(row["YTDOW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOW"].ToString()) : 0);
                }

                // The sums overwrite the 0.00 placeholder columns. The SUM(...) columns from
                // YTDEMPL keep the values the query returned.
                dtEmployee.Rows[i]["NEW_SALARY"] = dSUM_NEW_SALARY;
                dtEmployee.Rows[i]["CPFMAX"] = dSUM_CPFMAX;
                dtEmployee.Rows[i]["VARIANCE"] = dSUM_VARIANCE;
                dtEmployee.Rows[i]["CPFWAGE"] = dSUM_CPFWAGE;
                dtEmployee.Rows[i]["ADVCPFWAGE"] = dSUM_ADVCPFWAGE;
                dtEmployee.Rows[i]["YTDOWLIMIT"] = dSUM_YTDOWLIMIT;
                dtEmployee.Rows[i]["ACCUMAW"] = dSUM_ACCUMAW;
                dtEmployee.Rows[i]["YTDAW"] = dSUM_YTDAW;
                dtEmployee.Rows[i]["YTDOW"] = dSUM_YTDOW;
            }

            // AcceptChanges marks the edited rows Unchanged, so the totals become the table's
            // committed values.
            dtEmployee.AcceptChanges();
            return dtEmployee;
        }
        #endregion

        #region CPF

        /// <summary>
        /// Builds the same summary as the range overload, with three differences. Employees come
        /// from EMPLIST, and YTDEMPL amounts go through Query.Decrypt according to
        /// EPayrollSession.IsEncrypt. Only the ENDPERIOD period is used, both in the SQL and in the
        /// detail call. When sIsVariance is "T", employees whose variance totals exactly zero are
        /// dropped from the result.
        /// </summary>
        public DataTable GetCPFMaxSummaryReport(string EMPLIST, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE, string COUNTRY,bool bHideWageQuery, string sIsVariance, bool IsCpfMax)
        {
            DataTable dtCPFMaxHistoryDetail = new DataTable();
            DataTable dtEmployee = new DataTable();
            // The token is read before bHideWageQuery is checked, so an EPayrollToken must be in
            // HttpContext.Current.Session even when no wage filter applies. If it is missing, the
            // cast gives null and reading WQUERY throws.
            string sWQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            Library oLib = new Library();

            // string.Format inserts EMPLIST verbatim inside IN (...), so it must already be a
            // comma-separated list of SQL literals such as 'E001','E002'. Query.Decrypt supplies
            // the SQL expression for each summed column.
            string sQuery = string.Format(@"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, MAX(YTDEMPL.PERIOD) PERIOD, 
 SUM( " + Query.Decrypt("YTDEMPL.CPFAWWAGE", EPayrollSession.IsEncrypt) + @" ) AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", EPayrollSession.IsEncrypt) + @" ) AS CPFOWWAGE, 
 SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", EPayrollSession.IsEncrypt) + @" ) AS EMPLOYEECPF, SUM(" + Query.Decrypt("YTDEMPL.EMPLOYERCPF", EPayrollSession.IsEncrypt) + @" ) AS EMPLOYERCPF, 
 SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + @" ) AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY=@COUNTRY AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO IN ({0})", EMPLIST);

            // With bHideWageQuery set, employees matched by the token's WQUERY fragment are
            // excluded. The fragment follows EMP_NO<>'' directly, so it must begin with a
            // connective such as AND.
            if (bHideWageQuery) { sQuery = sQuery + " AND YTDEMPL.EMP_CODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sWQUERY + ")"; }

            // Both bounds are @ENDPERIOD, so only YTDEMPL rows of exactly that period are summed.
            sQuery = sQuery + @"  AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= @ENDPERIOD AND YTDEMPL.PERIOD  <= @ENDPERIOD 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = @YEAR 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME; ";

            // Only the three parameters this SQL refers to are supplied.
            Dictionary<string, object> oRecordParam = new Dictionary<string, object>();
            oRecordParam.Add("COUNTRY", COUNTRY ?? "");
            oRecordParam.Add("ENDPERIOD", ENDPERIOD ?? "");
            oRecordParam.Add("YEAR", YEAR ?? "");
            DB.FillTable(sQuery, false, ref dtEmployee, oRecordParam);

            DataRow row = dtCPFMaxHistoryDetail.NewRow();
            // Rows to drop are collected here and removed after the loop. Removing from
            // dtEmployee.Rows while indexing it by i would shift later rows and skip one.
            List<DataRow> RemovedDataRowList = new List<DataRow>();

            for (int i = 0; dtEmployee != null && i < dtEmployee.Rows.Count; i++)
            {
                string sEMP_NO = (dtEmployee.Rows[i]["EMP_NO"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[i]["EMP_NO"].ToString()) ? dtEmployee.Rows[i]["EMP_NO"].ToString() : "");
                // The detail call uses ENDPERIOD for both period bounds, matching the single
                // period summed in the SQL.
                dtCPFMaxHistoryDetail = GetCPFMaxReport(sEMP_NO, sEMP_NO, ENDPERIOD, ENDPERIOD, YEAR, LOGIN_CYCLE, COUNTRY, sIsVariance, IsCpfMax);

                double dSUM_NEW_SALARY = 0.0, dSUM_CPFMAX = 0.0, dSUM_VARIANCE = 0.0, dSUM_CPFWAGE = 0.0, dSUM_ADVCPFWAGE = 0.0, dSUM_YTDOWLIMIT = 0.0, dSUM_ACCUMAW = 0.0, dSUM_YTDAW = 0.0, dSUM_YTDOW = 0.0;

                for (int j = 0; dtCPFMaxHistoryDetail != null && j < dtCPFMaxHistoryDetail.Rows.Count; j++)
                {
                    row = dtCPFMaxHistoryDetail.Rows[j];

                    dSUM_NEW_SALARY += (row["NEW_SALARY"] != null && !string.IsNullOrEmpty(row["NEW_SALARY"].ToString()) && oLib.isNumeric(row["NEW_SALARY"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["NEW_SALARY"].ToString()) : 0);
                    dSUM_CPFMAX += (row["CPFMAX"] != null && !string.IsNullOrEmpty(row["CPFMAX"].ToString()) && oLib.isNumeric(row["CPFMAX"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["CPFMAX"].ToString()) : 0);
                    dSUM_VARIANCE += (row["VARIANCE"] != null && !string.IsNullOrEmpty(row["VARIANCE"].ToString()) && oLib.isNumeric(row["VARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["VARIANCE"].ToString()) : 0);
                    dSUM_CPFWAGE += (row["CPFWAGE"] != null && !string.IsNullOrEmpty(row["CPFWAGE"].ToString()) && oLib.isNumeric(row["CPFWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["CPFWAGE"].ToString()) : 0);
                    dSUM_ADVCPFWAGE += (row["ADVCPFWAGE"] != null && !string.IsNullOrEmpty(row["ADVCPFWAGE"].ToString()) && oLib.isNumeric(row["ADVCPFWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["ADVCPFWAGE"].ToString()) : 0);
                    dSUM_YTDOWLIMIT += (row["YTDOWLIMIT"] != null && !string.IsNullOrEmpty(row["YTDOWLIMIT"].ToString()) && oLib.isNumeric(row["YTDOWLIMIT"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOWLIMIT"].ToString()) : 0);
                    dSUM_ACCUMAW += (row["ACCUMAW"] != null && !string.IsNullOrEmpty(row["ACCUMAW"].ToString()) && oLib.isNumeric(row["ACCUMAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["ACCUMAW"].ToString()) : 0);
                    dSUM_YTDAW += (row["YTDAW"] != null && !string.IsNullOrEmpty(row["YTDAW"].ToString()) && oLib.isNumeric(row["YTDAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDAW"].ToString()) : 0);
                    dSUM_YTDOW += (row["YTDOW"] != null && !string.IsNullOrEmpty(row["YTDOW"].ToString()) && oLib.isNumeric(row["YTDOW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOW"].ToString()) : 0);
                }

                // In variance mode, an employee whose variance totals exactly 0 (a double
                // comparison) is queued for removal, and its totals are not written. Example:
                // variances 150 and -150 sum to 0, so that employee is dropped.
                if (sIsVariance == "T")
                {
                    if (dSUM_VARIANCE == 0)
                    {
                        RemovedDataRowList.Add(dtEmployee.Rows[i]);
                        continue;
                    }
                }
                dtEmployee.Rows[i]["NEW_SALARY"] = dSUM_NEW_SALARY;
                dtEmployee.Rows[i]["CPFMAX"] = dSUM_CPFMAX;
                dtEmployee.Rows[i]["VARIANCE"] = dSUM_VARIANCE;
                dtEmployee.Rows[i]["CPFWAGE"] = dSUM_CPFWAGE;
                dtEmployee.Rows[i]["ADVCPFWAGE"] = dSUM_ADVCPFWAGE;
                dtEmployee.Rows[i]["YTDOWLIMIT"] = dSUM_YTDOWLIMIT;
                dtEmployee.Rows[i]["ACCUMAW"] = dSUM_ACCUMAW;
                dtEmployee.Rows[i]["YTDAW"] = dSUM_YTDAW;
                dtEmployee.Rows[i]["YTDOW"] = dSUM_YTDOW;
            }

            // AcceptChanges commits the written totals. The queued rows are then taken out with
            // Rows.Remove, which removes them from the collection rather than leaving them marked
            // Deleted.
            dtEmployee.AcceptChanges();

            if(RemovedDataRowList.Count >0)
            {
                foreach(DataRow dr in RemovedDataRowList)
                {
                    dtEmployee.Rows.Remove(dr);
                }
            }
            return dtEmployee;
        }
        #endregion

        #region ShortFall
        /// <summary>
        /// Lists employees with CPFTRX rows for Period, one row per EMPCODE and name. QueryAll is
        /// appended as raw SQL after the base conditions, so it must be empty or begin with a
        /// connective such as AND.
        /// </summary>
        public DataTable GetShortFallEmployeeList(string QueryAll, string Period, bool bHideWageQuery)
        {
            DataTable dtEmployee = new DataTable();

            string sQuery = @"SELECT CPFTRX.EMPCODE,EMPLOYEE.EMP_NAME FROM CPFTRX,EMPLOYEE 
 WHERE PERIOD = @PERIOD 
 AND EMPLOYEE.EMP_NO = CPFTRX.EMPCODE 
 AND EMPLOYEE.EMP_NO <> '' " + QueryAll;

            // Unlike the other two report methods, this one reads the session token only when the
            // wage filter is requested.
            if (bHideWageQuery)
            {
                string sWQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                sQuery = sQuery + " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sWQUERY + ")";
            }

            // GROUP BY collapses an employee's several CPFTRX rows in one period into a single
            // row. It is appended with no leading space, so the text before it must end in a space
            // or a closing bracket.
            sQuery = sQuery + @"GROUP BY CPFTRX.EMPCODE,EMPLOYEE.EMP_NAME";

            Dictionary<string, object> oRecordParamDisp = new Dictionary<string, object>();
            // Period is passed without a ?? fallback, so a null value reaches DB.FillTable
            // unchanged.
            oRecordParamDisp.Add("PERIOD", Period);
            DB.FillTable(sQuery, false, ref dtEmployee, oRecordParamDisp);

            return dtEmployee;
        }
        /// <summary>
        /// Returns a DataSet with two tables: dtSfHeader holds one row of CPF totals per employee,
        /// and dtSfDetail holds the raw CPFTRX rows for Period. Here EMPLIST is a SQL condition
        /// placed after AND, not the value list the overload above takes. Period must have at least
        /// four characters, because its first four are used as the year.
        /// </summary>
        public DataSet GetShortFallSummaryReport(string EMPLIST, string Period, string Cycle, bool bHideWageQuery)
        {
            string sQuery = string.Empty;
            DataSet dsCPFMaxHistoryDetail = new DataSet();
            DataTable dtEmployeeHeader = new DataTable();
            DataTable dtEmployeeDetail = new DataTable();
            DataTable dtSfHeader = new DataTable("dtSfHeader");
            DataTable dtSfDetail = new DataTable("dtSfDetail");

            // The token is read unconditionally, as in the EMPLIST summary overload, so it must
            // exist in the session.
            string sWQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            Library oLib = new Library();

            sQuery = @"SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DOB,EMPLOYEE.TERMINATION_DATE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND " + EMPLIST;
            if (bHideWageQuery) { sQuery = sQuery + " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sWQUERY + ")"; }

            // The header query has no @ parameters, so no parameter dictionary is passed.
            DB.FillTable(sQuery, false, ref dtEmployeeHeader);

            // Each detail row carries the stored CPF inputs and results: wages, rates, FORMULA,
            // CPFEE and CPFER. FORMULA goes through DecryptStringMax, the other columns through
            // Decrypt.
            sQuery = @"SELECT EMPLOYEE.EMP_NO,PPERIOD,PERIOD,CPFTRX.FUND_LEVY,CPFTRX.AGE,CPFGROUP, 
" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + @" AS CPFOWWAGE,
" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + @" AS CPFAWWAGE,
" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + @" AS ACTUAL_AW_PAID,
" + Query.Decrypt("CPF_RATE_EE", EPayrollSession.IsEncrypt) + @" AS CPF_RATE_EE,
" + Query.Decrypt("CPF_RATE_ER", EPayrollSession.IsEncrypt) + @" AS CPF_RATE_ER,
" + Query.Decrypt("CPFWAGE", EPayrollSession.IsEncrypt) + @" AS CPFWAGE,
" + Query.DecryptStringMax("FORMULA", EPayrollSession.IsEncrypt) + @" AS FORMULA,
" + Query.Decrypt("CPFEE", EPayrollSession.IsEncrypt) + @" AS CPFEE,
" + Query.Decrypt("CPFER", EPayrollSession.IsEncrypt) + @" AS CPFER 
 FROM EMPLOYEE, CPFTRX
 WHERE EMPLOYEE.EMP_NO <>'' AND " + EMPLIST;
            // The wage filter here tests CPFTRX.EMPCODE, which the join below ties to
            // EMPLOYEE.EMP_NO.
            if (bHideWageQuery) { sQuery = sQuery + " AND CPFTRX.EMPCODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sWQUERY + ")"; }

            // Both bounds are @PERIOD, so only rows whose PPERIOD equals Period are returned,
            // ordered by CPFTRX.PERIOD and then by employee name.
            sQuery = sQuery + @"  AND EMPLOYEE.EMP_NO = CPFTRX.EMPCODE 
 AND CPFTRX.PPERIOD >= @PERIOD AND CPFTRX.PPERIOD  <= @PERIOD 
 ORDER BY CPFTRX.PERIOD,EMPLOYEE.EMP_NAME; ";

            Dictionary<string, object> oRecordParam = new Dictionary<string, object>();
            oRecordParam.Add("PERIOD", Period ?? "");
            DB.FillTable(sQuery, false, ref dtSfDetail, oRecordParam);

            DataRow row = dtEmployeeDetail.NewRow();

            // dtSfHeader is built by hand with text dates and decimal amounts, so the double
            // totals are converted to decimal when assigned.
            dtSfHeader.Columns.Add(new DataColumn("EMP_NO", typeof(System.String)));
            dtSfHeader.Columns.Add(new DataColumn("EMP_NAME", typeof(System.String)));
            dtSfHeader.Columns.Add(new DataColumn("DOB", typeof(System.String)));
            dtSfHeader.Columns.Add(new DataColumn("TERMINATION_DATE", typeof(System.String)));
            dtSfHeader.Columns.Add(new DataColumn("CPFMAX", typeof(System.Decimal)));
            dtSfHeader.Columns.Add(new DataColumn("VARIANCE", typeof(System.Decimal)));
            dtSfHeader.Columns.Add(new DataColumn("YTDOWLIMIT", typeof(System.Decimal)));
            dtSfHeader.Columns.Add(new DataColumn("ACCUMAW", typeof(System.Decimal)));
            dtSfHeader.Columns.Add(new DataColumn("YTDAW", typeof(System.Decimal)));
            dtSfHeader.Columns.Add(new DataColumn("YTDOW", typeof(System.Decimal)));

            for (int i = 0; dtEmployeeHeader != null && i < dtEmployeeHeader.Rows.Count; i++)
            {
                string sEMP_NO = (dtEmployeeHeader.Rows[i]["EMP_NO"] != null && !string.IsNullOrEmpty(dtEmployeeHeader.Rows[i]["EMP_NO"].ToString()) ? dtEmployeeHeader.Rows[i]["EMP_NO"].ToString() : "");
                // Each employee's detail is fetched for the single period Period. The year is
                // Period's first four characters, the country is fixed to SINGAPORE, variance mode
                // is "F" and IsCpfMax is false.
                dtEmployeeDetail = GetCPFMaxReport(sEMP_NO, sEMP_NO, Period, Period, Period.Substring(0, 4), Cycle, "SINGAPORE", "F", false);

                // Only six of the nine columns totalled by the summary overloads are summed here;
                // NEW_SALARY, CPFWAGE and ADVCPFWAGE have no place in this header.
                double dSUM_CPFMAX = 0.0, dSUM_VARIANCE = 0.0, dSUM_YTDOWLIMIT = 0.0, dSUM_ACCUMAW = 0.0, dSUM_YTDAW = 0.0, dSUM_YTDOW = 0.0;

                for (int j = 0; dtEmployeeDetail != null && j < dtEmployeeDetail.Rows.Count; j++)
                {
                    row = dtEmployeeDetail.Rows[j];
                    dSUM_CPFMAX += (row["CPFMAX"] != null && !string.IsNullOrEmpty(row["CPFMAX"].ToString()) && oLib.isNumeric(row["CPFMAX"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["CPFMAX"].ToString()) : 0);
                    dSUM_VARIANCE += (row["VARIANCE"] != null && !string.IsNullOrEmpty(row["VARIANCE"].ToString()) && oLib.isNumeric(row["VARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["VARIANCE"].ToString()) : 0);
                    dSUM_YTDOWLIMIT += (row["YTDOWLIMIT"] != null && !string.IsNullOrEmpty(row["YTDOWLIMIT"].ToString()) && oLib.isNumeric(row["YTDOWLIMIT"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOWLIMIT"].ToString()) : 0);
                    dSUM_ACCUMAW += (row["ACCUMAW"] != null && !string.IsNullOrEmpty(row["ACCUMAW"].ToString()) && oLib.isNumeric(row["ACCUMAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["ACCUMAW"].ToString()) : 0);
                    dSUM_YTDAW += (row["YTDAW"] != null && !string.IsNullOrEmpty(row["YTDAW"].ToString()) && oLib.isNumeric(row["YTDAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDAW"].ToString()) : 0);
                    dSUM_YTDOW += (row["YTDOW"] != null && !string.IsNullOrEmpty(row["YTDOW"].ToString()) && oLib.isNumeric(row["YTDOW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOW"].ToString()) : 0);
                }

                DataRow r = dtSfHeader.NewRow();
                r["EMP_NO"] = (dtEmployeeHeader.Rows[i]["EMP_NO"] != null && !string.IsNullOrEmpty(dtEmployeeHeader.Rows[i]["EMP_NO"].ToString()) ? dtEmployeeHeader.Rows[i]["EMP_NO"].ToString() : "");
                r["EMP_NAME"] = (dtEmployeeHeader.Rows[i]["EMP_NAME"] != null && !string.IsNullOrEmpty(dtEmployeeHeader.Rows[i]["EMP_NO"].ToString()) ? dtEmployeeHeader.Rows[i]["EMP_NAME"].ToString() : "");
                // DOB and TERMINATION_DATE become short date strings in the current culture. An
                // empty cell gives an empty string.
                r["DOB"] = (dtEmployeeHeader.Rows[i]["DOB"] != null && !string.IsNullOrEmpty(dtEmployeeHeader.Rows[i]["DOB"].ToString()) ? Convert.ToDateTime(dtEmployeeHeader.Rows[i]["DOB"]).ToShortDateString() : "");
                r["TERMINATION_DATE"] = (dtEmployeeHeader.Rows[i]["TERMINATION_DATE"] != null && !string.IsNullOrEmpty(dtEmployeeHeader.Rows[i]["TERMINATION_DATE"].ToString()) ? Convert.ToDateTime(dtEmployeeHeader.Rows[i]["TERMINATION_DATE"]).ToShortDateString() : "");
                r["CPFMAX"] = dSUM_CPFMAX;
                r["VARIANCE"] = dSUM_VARIANCE;
                r["YTDOWLIMIT"] = dSUM_YTDOWLIMIT;
                r["ACCUMAW"] = dSUM_ACCUMAW;
                r["YTDAW"] = dSUM_YTDAW;
                r["YTDOW"] = dSUM_YTDOW;
                dtSfHeader.Rows.Add(r);
            }

            dtSfHeader.AcceptChanges();

            // The header is added first and the detail second, so Tables[0] and Tables[1], or the
            // names dtSfHeader and dtSfDetail, reach them.
            dsCPFMaxHistoryDetail.Tables.Add(dtSfHeader);
            dsCPFMaxHistoryDetail.Tables.Add(dtSfDetail);

            return dsCPFMaxHistoryDetail;
        }


        #endregion

        #region Check for 1st Month/Normal Month/Termination Month/Last Payment Month

        /// <summary>
        /// Returns a one-letter code (F, L, N, Z or E) for EMPCODE in PERIOD (yyyyMM), or an empty
        /// string when no case applies. It compares three month counts: PERIOD, the pay-group
        /// period that contains the employee's LAST_PAYMENT_DATE, and the one that contains
        /// TERMINATION_DATE.
        /// </summary>
        protected string CheckPeriod(bool bWithTrans, string PERIOD, string CYCLE, string EMPCODE, DateTime PERIODSTARTDATE)
        {
            System.Int32 iCheckConfigPeriod = 0, iLP_Period = 0, iTERM_Period = 0;
            System.String sNN_Month = System.String.Empty, sQuery = System.String.Empty, sPAYGRP = System.String.Empty;
            System.Data.IDataReader iEmployeReader = null, iPayGrpTrxReader = null;
            System.Data.DataTable dtEmployee = new System.Data.DataTable(), dtPayGrpTrx = new System.Data.DataTable();
            DateTime dtPayGrpStart = DEFAULT_DATE, dtPayGrpStop = DEFAULT_DATE;

            //---CURRENT PERIOD IN NUM E.G. 11/2014 = 2014*12+11
            iCheckConfigPeriod = System.Convert.ToInt32(PERIOD.Substring(0, 4)) * 12 + System.Convert.ToInt32(PERIOD.Substring(4, 2));

            // An employee with an empty FUND_AC_NO is not returned. That leaves dtEmployee empty,
            // so the method returns an empty code.
            sQuery = @"SELECT 
            DISTINCT 
			EMPLOYEE.EMP_NO, 
			EMPLOYEE.FUND_LEVY, 
			EMPLOYEE.HIRED_DATE, 
			EMPLOYEE.TERMINATION_DATE, 
			EMPLOYEE.PAY_GROUP, 
			EMPLOYEE.IS_SOCSO_OLD,
			EMPLOYEE.PR_APPROVE_DATE, 
			EMPLOYEE.NTL_DATE, 
			EMPLOYEE.FUND_AC_NO, 
			EMPLOYEE.EMP_NAME, 
			EMPLOYEE.FUND_CLASS,
			EMPLOYEE.LAST_PAYMENT_DATE
			FROM
			EMPLOYEE
            WHERE 
            EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.FUND_AC_NO <> '' AND EMPLOYEE.EMP_NO = @EMPCODE ORDER BY EMPLOYEE.FUND_AC_NO ";

            Dictionary<string, object> oEmployeeParam = new Dictionary<string, object>();
            oEmployeeParam.Add("EMPCODE", EMPCODE ?? "");
            DB.FillTable(sQuery, bWithTrans, ref dtEmployee, oEmployeeParam);

            // The pay group is trimmed and upper-cased before the lookup. When no employee row was
            // found it is empty.
            sPAYGRP = dtEmployee != null && dtEmployee.Rows.Count > 0 && !string.IsNullOrEmpty(dtEmployee.Rows[0]["PAY_GROUP"].ToString()) ? dtEmployee.Rows[0]["PAY_GROUP"].ToString().Trim().ToUpper() : "";

            // PGRP_TRX supplies the pay group's periods, each with START_DATE, END_DATE and a
            // yyyyMM PERIOD.
            sQuery = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP=@PAY_GROUP ";

            Dictionary<string, object> oPayGrpParam = new Dictionary<string, object>();
            oPayGrpParam.Add("PAY_GROUP", sPAYGRP);
            DB.FillTable(sQuery, bWithTrans, ref dtPayGrpTrx, oPayGrpParam);

            // dtHireDate is filled from LAST_PAYMENT_DATE, not HIRED_DATE, and a missing date
            // falls back to a fixed default. These parses and the PERIOD substrings above run
            // outside the try block, so a malformed value throws to the caller.
            DateTime dtHireDate = dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["LAST_PAYMENT_DATE"] != null && dtEmployee.Rows[0]["LAST_PAYMENT_DATE"].ToString() != string.Empty ? DateTime.Parse(dtEmployee.Rows[0]["LAST_PAYMENT_DATE"].ToString()) : DateTime.Parse("01/01/1900");
            DateTime dtTerminateDate = dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["TERMINATION_DATE"] != null && dtEmployee.Rows[0]["TERMINATION_DATE"].ToString() != string.Empty ? DateTime.Parse(dtEmployee.Rows[0]["TERMINATION_DATE"].ToString()) : DateTime.Parse("01/01/1900");
            
            // Classification runs only when both the employee and at least one pay-group period
            // exist; otherwise the code stays empty.
            if (dtEmployee != null && dtEmployee.Rows.Count > 0 && dtPayGrpTrx != null && dtPayGrpTrx.Rows.Count > 0)
            {
                try
                {
                    // Every pay-group period is checked. When several periods contain the same
                    // date, the last one in table order wins.
                    for (int i = 0; i < dtPayGrpTrx.Rows.Count; i++)
                    {
                        dtPayGrpStart = (dtPayGrpTrx.Rows.Count > 0 && dtPayGrpTrx.Rows[i]["START_DATE"] != null && dtPayGrpTrx.Rows[i]["START_DATE"].ToString() != string.Empty) ? DateTime.Parse(dtPayGrpTrx.Rows[i]["START_DATE"].ToString()) : DateTime.Parse("01/01/1900");

                        dtPayGrpStop = (dtPayGrpTrx.Rows.Count > 0 && dtPayGrpTrx.Rows[i]["END_DATE"] != null && dtPayGrpTrx.Rows[i]["END_DATE"].ToString() != string.Empty) ? DateTime.Parse(dtPayGrpTrx.Rows[i]["END_DATE"].ToString()) : DateTime.Parse("01/01/1900");

                        // Example: a last payment date inside the row whose PERIOD is 201411 sets
                        // iLP_Period to 2014*12+11 = 24179. A date equal to DEFAULT_DATE never
                        // sets it.
                        if (dtHireDate != DEFAULT_DATE && dtHireDate >= dtPayGrpStart && dtHireDate <= dtPayGrpStop)
                            iLP_Period = System.Convert.ToInt32(dtPayGrpTrx.Rows[i]["PERIOD"].ToString().Substring(0, 4)) * 12 + System.Convert.ToInt32(dtPayGrpTrx.Rows[i]["PERIOD"].ToString().Substring(4, 2));
                        // iTERM_Period stays 0 when no period contains the termination date.
                        if (dtTerminateDate >= dtPayGrpStart && dtTerminateDate <= dtPayGrpStop)
                            iTERM_Period = System.Convert.ToInt32(dtPayGrpTrx.Rows[i]["PERIOD"].ToString().Substring(0, 4)) * 12 + System.Convert.ToInt32(dtPayGrpTrx.Rows[i]["PERIOD"].ToString().Substring(4, 2));
                    }

                    // When the last payment falls before the period start, the code is L only if
                    // the months step back by one each: current, then last payment, then
                    // termination. Otherwise it is F.
                    if (dtHireDate < PERIODSTARTDATE)
                    {
                        // Example: current 24180, last payment 24179 and termination 24178 give
                        // differences of 1 and 1, so L. A zero in either month count means F.
                        if (iLP_Period == 0 || iTERM_Period == 0)
                            sNN_Month = "F";
                        else if ((iCheckConfigPeriod - iLP_Period) == 1 && (iLP_Period - iTERM_Period) == 1)
                            sNN_Month = "L";
                        else
                            sNN_Month = "F";
                    }
                    else
                    {
                        // When the last payment is on or after the period start and no termination
                        // period was found, the code stays empty.
                        if (iTERM_Period != 0)
                        {
                            // The tests run in order and the first match wins. Examples with
                            // current 24180: termination 24179 gives N. Termination 24180 with
                            // last payment 24180 gives Z, because that test comes before the L
                            // test. Termination 24180 with last payment 24181 gives L. Termination
                            // 24170 with any last payment other than 24180 gives E.
                            if (iLP_Period == 0)
                                sNN_Month = "F";
                            else if ((iCheckConfigPeriod - iTERM_Period) == 1)
                                sNN_Month = "N"; //1 month diff is NORMAL
                            else if ((iCheckConfigPeriod - iLP_Period) == 0)
                                sNN_Month = "Z";
                            else if ((iCheckConfigPeriod - iTERM_Period) == 0)
                                sNN_Month = "L";  //same period is LEAVE
                            else
                                sNN_Month = "E"; //more then 1 mth diff is ERROR
                        }
                    }
                }
                catch (System.Exception Exc)
                {
                    // Exceptions in the block are caught and their message discarded, for example
                    // an unparseable pay-group date or a pay-group PERIOD shorter than six
                    // characters. The method then returns whatever code was set before the
                    // failure, usually empty.
                    string sExc = Exc.Message;
                }
            }
            return sNN_Month;
        }

        #endregion
    }
}
