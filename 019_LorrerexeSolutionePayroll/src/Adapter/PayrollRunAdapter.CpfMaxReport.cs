/*
 * Builds a CPF maximum report with one row per employee per period. Each GetCPFMaxReport overload
 * loads summed year-to-date wage rows that carry zeroed placeholder columns. For every row it
 * looks up the latest salary with GetCPFMaxNewSalary and then fills the placeholders through
 * CalculateOtherCPFMAXFields, which edits the row it is given in place. For payroll types T and S
 * in mid-year, that calculation projects the rest of the year's ordinary wages by calling
 * GetOWRecurAlwByPeriod month by month. Before calculating, the report may overwrite
 * IS_MALAYSIA_PAYROLL with "DEC" to force the year-end path, and with sIsVariance "T" it removes
 * rows whose variance comes to zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollScript;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    #region Class PayrollRunAdapter - (for Payroll Run Process).

    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Sums the non-negative AMT of an employee's allowances whose ALLOWNCE entry has IS_FUND
        /// 'O' and that are active in the month named by owPeriod. owPeriod must be yyyyMM of at
        /// least six characters, or Substring throws. A lastPaymentDate of 1900-01-01 means no
        /// cutoff; otherwise months starting after it contribute nothing.
        /// </summary>
        public Double GetOWRecurAlwByPeriod(string empNo, string owPeriod, DateTime lastPaymentDate)
        {
            Double d = 0;
            DataTable dt = new System.Data.DataTable();
            // The ALLOWNCE join is limited to the year of owPeriod, and allowances that ended
            // before January 1 of that year are dropped in SQL. Start dates are checked row by row
            // below.
            string selectSQL = @"SELECT EMP_ALW.EMP_NO, EMP_ALW.ALLOWANCEID, EMP_ALW.ALLOW_CODE," + Query.Decrypt("EMP_ALW.AMT", EPayrollSession.IsEncrypt) + " AMT," + Query.Decrypt("EMP_ALW.TAMT", EPayrollSession.IsEncrypt) +
                                 @" TAMT,EMP_ALW.STARTDATE, EMP_ALW.ENDDATE, EMP_ALW.EFFDATE,EMP_ALW.CURR_CODE, EMP_ALW.[DESCRIPTION],
                                 ALLOWNCE.IS_FUND FROM EMP_ALW INNER JOIN ALLOWNCE ON EMP_ALW.ALLOW_CODE = ALLOWNCE.ALLOW_CODE AND [YEAR] = @YEAR WHERE EMP_NO = @EMP_NO
                                 AND (ENDDATE IS NULL OR ENDDATE >= @BEGINDATE)
                                 AND ALLOWNCE.IS_FUND = 'O' ";

            System.Collections.Generic.Dictionary<string, Object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            // All year and date parameters are cut from the first four characters of owPeriod, so
            // "202405" gives YEAR 2024 and BEGINDATE 2024-01-01.
            parameters.Add(DB.ParamSyntax + "YEAR", owPeriod.Substring(0, 4));
            parameters.Add(DB.ParamSyntax + "EMP_NO", empNo);
            parameters.Add(DB.ParamSyntax + "BEGINDATE", owPeriod.Substring(0, 4) + "-01-01");
            parameters.Add(DB.ParamSyntax + "ENDDATE", owPeriod.Substring(0, 4) + "-12-31");
            try
            {
                DB.FillTable(selectSQL, false, ref dt, parameters);
                dt.TableName = "OWRecurrAlw";
                // A non-empty DB.ErrMsg after FillTable is raised as an exception instead of
                // yielding a zero total.
                if (!string.IsNullOrEmpty(DB.ErrMsg.Trim()))
                    throw new Exception(DB.ErrMsg.Trim());

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Negative amounts are skipped entirely rather than reducing the sum.
                        double dAmount = double.Parse(dr["AMT"].ToString());
                        if (dAmount < 0)
                        { continue; }
                        // onwardDay is the first day of the target month. The row's start and end
                        // are clamped to that calendar year, and rows lying wholly in another year
                        // are skipped.
                        DateTime onwardDay = DateTime.Parse(owPeriod.Substring(0, 4) + "-" + owPeriod.Substring(4, 2) + "-01");
                        DateTime BeginDay = dr["STARTDATE"] == DBNull.Value ? DateTime.Parse(owPeriod.Substring(0, 4) + "-01-01") : DateTime.Parse(dr["STARTDATE"].ToString());
                        DateTime EndDay = dr["ENDDATE"] == DBNull.Value ? DateTime.Parse(owPeriod.Substring(0, 4) + "-12-31") : DateTime.Parse(dr["ENDDATE"].ToString());

                        // Example: owPeriod 202405 with STARTDATE 2023-11-15 and no ENDDATE clamps
                        // to 2024-01-01 through 2024-12-31, so May is counted.
                        if (BeginDay.Year < onwardDay.Year)
                            BeginDay = DateTime.Parse(onwardDay.Year.ToString() + "-01-01");
                        else if (BeginDay.Year > onwardDay.Year)
                        { continue; }

                        if (EndDay.Year > onwardDay.Year)
                            EndDay = DateTime.Parse(onwardDay.Year.ToString() + "-12-31");
                        else if (EndDay.Year < onwardDay.Year)
                        { continue; }
                        // Only months are compared, so an allowance starting 2024-05-20 counts in
                        // full for May. The second test drops months that begin after the last
                        // payment date: lastPaymentDate 2024-08-15 admits 2024-08-01 but not
                        // 2024-09-01.
                        if (onwardDay.Month >= BeginDay.Month && onwardDay.Month <= EndDay.Month && (lastPaymentDate == DateTime.Parse("1900-01-01") || onwardDay <= lastPaymentDate))
                        {
                            d = d + dAmount;
                        }
                    }
                }
                // Returns 0 when no rows match.
                return d;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameters = null;
            }
        }
        /// <summary>
        /// Fills the derived CPF columns of the given row in place and returns that same row. It
        /// returns null, with the row untouched, when the row's PERIOD is empty. PERIOD is the
        /// yyyyMM being calculated, and the row must carry the columns produced by GetCPFMaxReport.
        /// </summary>
        public DataRow CalculateOtherCPFMAXFields(DataRow dr1, string PERIOD, string CYCLE,bool IsCpfMax)
        {
            DataRow dr = dr1;
            Library M = new Library();
            // A missing or non-numeric NEW_SALARY becomes 0, so the T/S projection below then adds
            // only recurring allowances.
            double ADJ_SALARY = dr["NEW_SALARY"] != null && !String.IsNullOrEmpty(dr["NEW_SALARY"].ToString()) && M.isNumeric(dr["NEW_SALARY"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(dr["NEW_SALARY"].ToString()) : 0;
            string IS_MALAYSIA_PAYROLL = dr["IS_MALAYSIA_PAYROLL"] != null && !String.IsNullOrEmpty(dr["IS_MALAYSIA_PAYROLL"].ToString()) ? dr["IS_MALAYSIA_PAYROLL"].ToString() : "";
            if (dr["PERIOD"] == null || String.IsNullOrEmpty(dr["PERIOD"].ToString()))
                return null;
            // Empty dates fall back to 01/01/1900, which every later comparison treats as "no
            // date". A stored value of "01/01/1900" is treated the same way.
            DateTime TERMINATION_DATE = dr["TERMINATION_DATE"] != null && !String.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) ? Convert.ToDateTime(dr["TERMINATION_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
            DateTime LAST_PAYMENT_DATE = dr["LAST_PAYMENT_DATE"] != null && !String.IsNullOrEmpty(dr["LAST_PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(dr["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
            // PAY_PERIOD is the month taken from the row's own PERIOD, for example 9 for "202409";
            // the projection loop below starts after it.
            int PAY_PERIOD = dr["PERIOD"] != null && !String.IsNullOrEmpty(dr["PERIOD"].ToString()) && dr["PERIOD"].ToString().Length >= 6 ? Convert.ToInt32(dr["PERIOD"].ToString().Substring(4, 2)) : 0;
            string YTD_END_PERIOD = PERIOD.Substring(0, 4);
            string PREVIOUS_YEAR = (Convert.ToInt32(PERIOD.Substring(0, 4)) - 1).ToString();
            // CPFMAX is reset, and YTDOW, YTDAW and ACCUMAW are fetched through GetValue for the
            // report year before any branch reads them.
            dr["CPFMAX"] = 0;
            dr["YTDOW"] = GetValue("CPFOWWAGE", YTD_END_PERIOD, dr);
            dr["YTDAW"] = GetValue("CPFAWWAGE", YTD_END_PERIOD, dr);
            dr["ACCUMAW"] = GetValue("ACTUAL_AW_PAID", YTD_END_PERIOD, dr);
            // From 2004 on, YTDOWLIMIT depends on the payroll type. December or the "DEC" flag
            // uses January through the row's period. T and S use the same span and, unless the row
            // is the last payment month, add projected later months. F without a termination uses
            // the whole previous year, and anything else uses January through the row's period.
            if (Convert.ToInt32(YTD_END_PERIOD) >= Convert.ToInt32("2004"))
            {
                if (PERIOD.Substring(4, 2) == "12" || IS_MALAYSIA_PAYROLL == "DEC")
                    dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", YTD_END_PERIOD + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
                else if (IS_MALAYSIA_PAYROLL == "T" || IS_MALAYSIA_PAYROLL == "S")
                {
                    // Builds yyyyMM from LAST_PAYMENT_DATE, so 2024-09-30 gives "202409". The 1900
                    // default gives "190001", which no report period matches.
                    if (dr["PERIOD"].ToString() == (LAST_PAYMENT_DATE.Year + LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0')))
                    {
                        dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", YTD_END_PERIOD + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
                    }
                    else
                    {
                        Double d = GetOWLIMIT(true, "CPFOWWAGE", YTD_END_PERIOD + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
                        // Adds each remaining month of the year. For row period 202409 it covers
                        // 202410, 202411 and 202412, each adding GetOW of salary plus that month's
                        // recurring allowances. For period 12 nothing is added.
                        for (int i2 = PAY_PERIOD + 1; i2 <= 12; i2++)
                        {
                            string period = YTD_END_PERIOD;
                            if (i2 < 10)
                                period = period + "0" + i2.ToString();
                            else
                                period = period + i2.ToString();
                            Double dRecur = GetOWRecurAlwByPeriod(dr["EMP_NO"].ToString(), period, LAST_PAYMENT_DATE);
                            d = d + GetOW(ADJ_SALARY + dRecur, period, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE);
                        }
                        dr["YTDOWLIMIT"] = d;
                    }
                }
                else if (IS_MALAYSIA_PAYROLL == "F" && TERMINATION_DATE == Convert.ToDateTime("01/01/1900"))
                    dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", PREVIOUS_YEAR + "01", PREVIOUS_YEAR + "12", PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
                else
                    dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", YTD_END_PERIOD + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
            }
            else
                dr["YTDOWLIMIT"] = GetOWLIMIT(false, "CPFOWWAGE", YTD_END_PERIOD + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
            // CPFWAGE is the sum of ADVCPFWAGE, YTDAW and YTDOW. The pre-2004 branch compares it
            // against the OWAW ceiling.
            dr["ADVCPFWAGE"] = GetValue2("ADJCPFWAGE", dr);
            dr["CPFWAGE"] = Convert.ToDouble(dr["ADVCPFWAGE"].ToString()) + Convert.ToDouble(dr["YTDAW"].ToString()) + Convert.ToDouble(dr["YTDOW"].ToString());
            // PERIOD is compared as a number, so 200312 takes the pre-2004 branch and 200401 the
            // later one.
            if (Convert.ToDouble(PERIOD) >= Convert.ToDouble("200401"))
            {
                // For T and S, IsCpfMax chooses whether the OWAW ceiling is reduced by the
                // projected YTDOWLIMIT or by the actual YTDOW. Other payroll types subtract
                // YTDOWLIMIT.
                if (IS_MALAYSIA_PAYROLL == "T" || IS_MALAYSIA_PAYROLL == "S") 
                {
                    if (IsCpfMax) {
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOWLIMIT"].ToString());
                    } else
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOW"].ToString());
                }

                else
                {
                    if (PERIOD.Substring(4, 2) == "12" || TERMINATION_DATE != Convert.ToDateTime("01/01/1900"))
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOWLIMIT"].ToString());
                    else
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOWLIMIT"].ToString());
                }
                // Variance stays 0 except in December or for a terminated employee. If ACCUMAW
                // differs from YTDAW, variance is ACCUMAW minus CPFMAX and may be negative. When
                // the two agree, only a positive excess is reported: CPFMAX 20000 and ACCUMAW
                // 25000 give 5000, while ACCUMAW 18000 leaves 0.
                dr["VARIANCE"] = 0;
                if (PERIOD.Substring(4, 2) == "12" || TERMINATION_DATE != Convert.ToDateTime("01/01/1900"))
                {
                    if (Convert.ToDouble(dr["ACCUMAW"].ToString()) != Convert.ToDouble(dr["YTDAW"].ToString()))
                        dr["VARIANCE"] = Convert.ToDouble(dr["ACCUMAW"].ToString()) - Convert.ToDouble(dr["CPFMAX"].ToString());
                    else
                    {
                        if (Convert.ToDouble(dr["ACCUMAW"])> Convert.ToDouble(dr["CPFMAX"])) {
                            dr["VARIANCE"] = Convert.ToDouble(dr["ACCUMAW"]) - Convert.ToDouble(dr["CPFMAX"]);
                        }
                    }
                }
            }
            else
            {
                // Before 2004, CPFMAX is recalculated only when CPFWAGE exceeds the OWAW ceiling.
                // Otherwise CPFMAX keeps the 0 set above, and the variance is the row's
                // ACTUAL_AW_PAID minus CPFAWWAGE.
                if (Convert.ToDouble(dr["CPFWAGE"].ToString()) > GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE))
                {
                    // If ordinary plus advance wages exceed the OW parameter, CPFMAX is that sum
                    // times PERCENT/100, rounded to two places, so 80000 at 20 percent gives
                    // 16000. Otherwise it is OWAW minus YTDOW plus ADVCPFWAGE.
                    if (Convert.ToDouble(dr["YTDOW"].ToString()) + Convert.ToDouble(dr["ADVCPFWAGE"].ToString()) > GetCPFParameter(PERIOD, "OW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE))
                        dr["CPFMAX"] = (M.FltRound(((Convert.ToDouble(dr["YTDOW"].ToString()) + Convert.ToDouble(dr["ADVCPFWAGE"].ToString())) * GetCPFParameter(PERIOD, "PERCENT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) / 100), 2));
                    else
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOW"].ToString()) + Convert.ToDouble(dr["ADVCPFWAGE"].ToString());
                    dr["VARIANCE"] = Convert.ToDouble(dr["ACCUMAW"].ToString()) - Convert.ToDouble(dr["CPFMAX"].ToString());
                    // The variance is cleared when ACCUMAW equals YTDAW.
                    if (Convert.ToDouble(dr["ACCUMAW"].ToString()) == Convert.ToDouble(dr["YTDAW"].ToString()))
                        dr["VARIANCE"] = 0;
                }
                else
                {
                    dr["VARIANCE"] = Convert.ToDouble(dr["ACTUAL_AW_PAID"].ToString()) - Convert.ToDouble(dr["CPFAWWAGE"].ToString());
                }
            }
            return dr;
        }
        /// <summary>
        /// Returns the NEW_SALARY of the employee's latest EMP_PROS record that is effective on or
        /// before the end of the row's pay month. A row without PERIOD uses the current month.
        /// </summary>
        public double GetCPFMaxNewSalary(DataRow dr)
        {
            Library M = new Library();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            double d = 0;
            string EMP_NO = dr["EMP_NO"] != null && !String.IsNullOrEmpty(dr["EMP_NO"].ToString()) ? dr["EMP_NO"].ToString().Trim() : "";
            string PERIOD = dr["PERIOD"] != null && !String.IsNullOrEmpty(dr["PERIOD"].ToString()) ? dr["PERIOD"].ToString().Trim() : (DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0'));
            int PAY_PERIOD = Convert.ToInt32(PERIOD.Substring(4, 2));
            int PAY_YEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
            // ENDING_DATE is built from the pay month, the day count DaysInMonth gives for that
            // month, and the year.
            DateTime ENDING_DATE = M.ResetDateTime(PAY_PERIOD.ToString(), M.DaysInMonth(PAY_PERIOD, PAY_YEAR).ToString(), PAY_YEAR.ToString());
            parameters.Add("EMP_NO", EMP_NO);
            parameters.Add("ENDING_DATE", ENDING_DATE);
            // Ordering by PAY_EFFECTIVE_DATE and then CAREERID, both descending, makes TOP 1 pick
            // the latest record. Among records effective on the same day, the higher CAREERID
            // wins.
            string sqlNewSalary = "SELECT TOP 1 " + Query.Decrypt("NEW_SALARY", EPayrollSession.IsEncrypt) + " NEW_SALARY FROM EMP_PROS WHERE PAY_EFFECTIVE_DATE <= " + DB.GetParamSyntax() + "ENDING_DATE AND EMP_NO=" + DB.GetParamSyntax() + "EMP_NO ORDER BY EMP_NO, PAY_EFFECTIVE_DATE DESC, CAREERID DESC; ";
            // d starts at 0 and is passed by reference for ExecuteScalar to fill.
            bool isSuccess = DB.ExecuteScalar(sqlNewSalary, false, ref d, parameters);
            return d;
        }
        /// <summary>
        /// Builds the report for employee numbers between FromEmployee and ToEmployee, with one row
        /// per employee and YTDEMPL period from STARTPERIOD to ENDPERIOD. Only employees with a
        /// CPFMAX record for YEAR are included. ENDPERIOD must be yyyyMM, since its month digits
        /// are read below.
        /// </summary>
        public DataTable GetCPFMaxReport(string FromEmployee, string ToEmployee, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE, string COUNTRY, string sIsVariance, bool IsCpfMax)
        {
            DataTable rTable = new DataTable();
            DataTable dt1 = new DataTable();
            // Dates come back as dd/mm/yyyy strings. ISNULL with '' turns a missing date into
            // 1900-01-01, so it arrives as "01/01/1900" and matches the sentinel used in code.
            // IS_MALAYSIA_PAYROLL comes from the company's country profile and defaults to 'F'.
            // The 0.00 columns are placeholders filled for each row.
            String strSQL = @"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, 
 SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", EPayrollSession.IsEncrypt) + ") AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", EPayrollSession.IsEncrypt) + @") AS CPFOWWAGE, 
 SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", EPayrollSession.IsEncrypt) + ") AS EMPLOYEECPF, SUM(" + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) + @") AS EMPLOYERCPF, 
 SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + @") AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY=" + DB.ParamSyntax + @"COUNTRY AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO BETWEEN " + DB.ParamSyntax + @"FROMEMPLOYEE AND " + DB.ParamSyntax + @"TOEMPLOYEE 
 AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= " + DB.ParamSyntax + @"STARTPERIOD AND YTDEMPL.PERIOD  <= " + DB.ParamSyntax + @"ENDPERIOD 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = " + DB.ParamSyntax + @"YEAR 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD,EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD; ";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Null filters are passed as empty strings.
            parameters.Add(DB.ParamSyntax + "COUNTRY", COUNTRY ?? "");
            parameters.Add(DB.ParamSyntax + "FROMEMPLOYEE", FromEmployee ?? "");
            parameters.Add(DB.ParamSyntax + "TOEMPLOYEE", ToEmployee ?? "");
            parameters.Add(DB.ParamSyntax + "STARTPERIOD", STARTPERIOD ?? "");
            parameters.Add(DB.ParamSyntax + "ENDPERIOD", ENDPERIOD ?? "");
            parameters.Add(DB.ParamSyntax + "YEAR", YEAR ?? "");
            DB.FillTable(strSQL, false, ref dt1, parameters);
            DataRow dr = dt1.NewRow();
            List<DataRow> rlist = new List<DataRow>();
            for (int i = 0; dt1 != null && i < dt1.Rows.Count; i++)
            {
                if (dt1.Rows[i] != null)
                {
                    // NEW_SALARY must be set before CalculateOtherCPFMAXFields runs, because its
                    // projection is built on that salary.
                    dt1.Rows[i]["NEW_SALARY"] = GetCPFMaxNewSalary(dt1.Rows[i]);
                    DateTime LAST_PAYMENT_DATE = dt1.Rows[i]["LAST_PAYMENT_DATE"] != null && !String.IsNullOrEmpty(dt1.Rows[i]["LAST_PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(dt1.Rows[i]["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                    // A row is switched to "DEC" when the last payment month is on or before
                    // ENDPERIOD's month, or when the report ends in December. This sends
                    // CalculateOtherCPFMAXFields down its year-end path instead of the T/S/F
                    // rules. Only months are compared: last payment 2024-06-30 with ENDPERIOD
                    // 202409 gives "DEC".
                    if (LAST_PAYMENT_DATE != Convert.ToDateTime("01/01/1900"))
                    {
                        int ENDING_PERIOD = Convert.ToInt32(ENDPERIOD.Substring(4, 2));
                        if (LAST_PAYMENT_DATE.Month <= ENDING_PERIOD)
                            dt1.Rows[i]["IS_MALAYSIA_PAYROLL"] = "DEC";
                    }
                    if (ENDPERIOD.Substring(4, 2) == "12")
                        dt1.Rows[i]["IS_MALAYSIA_PAYROLL"] = "DEC";
                    // Each row is calculated with its own PERIOD, not with ENDPERIOD.
                    dr = CalculateOtherCPFMAXFields(dt1.Rows[i], dt1.Rows[i]["PERIOD"].ToString(), LOGIN_CYCLE, IsCpfMax);
                    // With sIsVariance "T", rows whose VARIANCE converts to integer 0 are queued
                    // for removal. Convert.ToInt32 rounds, so a variance of 0.40 also counts as
                    // zero. The rows are removed after the loop, because removing them inside this
                    // indexed loop would skip the next row.
                    if (sIsVariance == "T" && Convert.ToInt32(dr["VARIANCE"]) == 0) { rlist.Add(dt1.Rows[i]); continue; }
                    dt1.Rows[i]["CPFMAX"] = dr["CPFMAX"];
                    dt1.Rows[i]["VARIANCE"] = dr["VARIANCE"];
                    dt1.Rows[i]["CPFWAGE"] = dr["CPFWAGE"];
                    dt1.Rows[i]["ADVCPFWAGE"] = dr["ADVCPFWAGE"];
                    dt1.Rows[i]["YTDOWLIMIT"] = dr["YTDOWLIMIT"];
                    dt1.Rows[i]["ACCUMAW"] = dr["ACCUMAW"];
                    dt1.Rows[i]["YTDAW"] = dr["YTDAW"];
                    dt1.Rows[i]["YTDOW"] = dr["YTDOW"];
                    // AcceptChanges commits the table's pending edits after each kept row.
                    dt1.AcceptChanges();
                }
            }
            foreach (DataRow r in rlist)
            {
                dt1.Rows.Remove(r);
            }
            return dt1;
        }
        /// <summary>
        /// Produces the same report as the range overload, but the employees come from EMPLIST,
        /// which is placed as-is inside an IN clause and must already be a valid SQL value list.
        /// When bHideWageQuery is true, employees matched by the session's WQUERY condition are
        /// left out.
        /// </summary>
        public DataTable GetCPFMaxReport(string EMPLIST, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE, string COUNTRY, bool bHideWageQuery, string sIsVariance, bool IsCpfMax)
        {
            DataTable rTable = new DataTable();
            DataTable dt1 = new DataTable();
            // The session must hold an EPayrollToken, since WQUERY is read even when
            // bHideWageQuery is false.
            string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            String strSQL = @"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, 
 SUM("+ Query.Decrypt("YTDEMPL.CPFAWWAGE", EPayrollSession.IsEncrypt) + " ) AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", EPayrollSession.IsEncrypt) + @") AS CPFOWWAGE, 
 SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", EPayrollSession.IsEncrypt) + ") AS EMPLOYEECPF, SUM(" + Query.Decrypt("YTDEMPL.EMPLOYERCPF", EPayrollSession.IsEncrypt) + @" ) AS EMPLOYERCPF, 
 SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + @" ) AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY=" + DB.ParamSyntax + @"COUNTRY AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO IN (" + EMPLIST + ")";
            if (bHideWageQuery)
            {
                // WQUERY is appended directly after EMP_NO<>'', so it has to be a condition
                // fragment that continues that WHERE clause.
                strSQL = strSQL + " AND YTDEMPL.EMP_CODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQUERY + ")";
            }
            // The joins, period range, grouping and order are appended after the optional
            // exclusion, so both overloads share them.
            strSQL = strSQL + @" AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= " + DB.ParamSyntax + @"STARTPERIOD AND YTDEMPL.PERIOD  <= " + DB.ParamSyntax + @"ENDPERIOD 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = " + DB.ParamSyntax + @"YEAR 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD,EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD; ";
            // No employee parameters are added here, because the employee filter is part of the
            // SQL text.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(DB.ParamSyntax + "COUNTRY", COUNTRY ?? "");
            parameters.Add(DB.ParamSyntax + "STARTPERIOD", STARTPERIOD ?? "");
            parameters.Add(DB.ParamSyntax + "ENDPERIOD", ENDPERIOD ?? "");
            parameters.Add(DB.ParamSyntax + "YEAR", YEAR ?? "");
            DB.FillTable(strSQL, false, ref dt1, parameters);
            DataRow dr = dt1.NewRow();
            List<DataRow> rlist = new List<DataRow>();
            for (int i = 0; dt1 != null && i < dt1.Rows.Count; i++)
            {
                if (dt1.Rows[i] != null)
                {
                    // Each row follows the same steps as in the range overload: salary lookup,
                    // optional "DEC" override, calculation with the row's own PERIOD, then
                    // variance filtering.
                    dt1.Rows[i]["NEW_SALARY"] = GetCPFMaxNewSalary(dt1.Rows[i]);
                    DateTime LAST_PAYMENT_DATE = dt1.Rows[i]["LAST_PAYMENT_DATE"] != null && !String.IsNullOrEmpty(dt1.Rows[i]["LAST_PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(dt1.Rows[i]["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                    if (LAST_PAYMENT_DATE != Convert.ToDateTime("01/01/1900"))
                    {
                        int ENDING_PERIOD = Convert.ToInt32(ENDPERIOD.Substring(4, 2));
                        if (LAST_PAYMENT_DATE.Month <= ENDING_PERIOD)
                            dt1.Rows[i]["IS_MALAYSIA_PAYROLL"] = "DEC";
                    }
                    if (ENDPERIOD.Substring(4, 2) == "12")
                        dt1.Rows[i]["IS_MALAYSIA_PAYROLL"] = "DEC";
                    dr = CalculateOtherCPFMAXFields(dt1.Rows[i], dt1.Rows[i]["PERIOD"].ToString(), LOGIN_CYCLE, IsCpfMax);
                    if (sIsVariance == "T")//只显示差异
                    {
                        // A VARIANCE that rounds to integer 0 queues the row for removal after the
                        // loop.
                        if (Convert.ToInt32(dr["VARIANCE"]) == 0)
                        {
                            rlist.Add(dt1.Rows[i]);
                            continue;
                        }
                    }
                    dt1.Rows[i]["CPFMAX"] = dr["CPFMAX"];
                    dt1.Rows[i]["VARIANCE"] = dr["VARIANCE"];
                    dt1.Rows[i]["CPFWAGE"] = dr["CPFWAGE"];
                    dt1.Rows[i]["ADVCPFWAGE"] = dr["ADVCPFWAGE"];
                    dt1.Rows[i]["YTDOWLIMIT"] = dr["YTDOWLIMIT"];
                    dt1.Rows[i]["ACCUMAW"] = dr["ACCUMAW"];
                    dt1.Rows[i]["YTDAW"] = dr["YTDAW"];
                    dt1.Rows[i]["YTDOW"] = dr["YTDOW"];
                    dt1.AcceptChanges();
                }
            }
            // Queued rows are removed only after iteration has finished.
            if (rlist.Count > 0)
            {
                foreach (DataRow r in rlist)
                {
                    dt1.Rows.Remove(r);
                }
            }
            return dt1;
        }
    }
    #endregion
}
