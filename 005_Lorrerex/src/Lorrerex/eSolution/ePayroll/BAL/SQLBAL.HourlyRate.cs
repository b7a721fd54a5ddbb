/*
 * Works out an employee's basic hourly rate for a pay period. GetEndDate turns the period value
 * into the last day of its month. GetEmpInfoForHourlyRateComputation uses that date to fetch the
 * employee's latest pay record together with the DEFAULT profile's hours per day and decimal
 * places. GetEmployeeBasicHourlyRate then picks a formula from the first letter of the pay type
 * and rounds the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, EpayrollServiceLibrary.ISQLBAL
    {
        /// <summary>
        /// Reads the first four characters of the period value as the year and the next two as the
        /// month, then steps to the last day of that month, e.g. "202402" gives 2024-02-01, then
        /// 2024-03-01, then 2024-02-29. A value shorter than six characters, or one that is not
        /// numeric, throws.
        /// </summary>
        private DateTime GetEndDate(BO.Period period)
        {
            DateTime payPeriodDate = new DateTime(Convert.ToInt32(period.Value.Substring(0, 4)),Convert.ToInt32(period.Value.Substring(4, 2)), 1);
            return payPeriodDate.AddMonths(1).AddDays(-1);
        }
        public double GetEmployeeBasicHourlyRate(BO.Period PayPeriod, string empNo, DbConnect dbconn)
        {
            DataTable dtEmpInfo = GetEmpInfoForHourlyRateComputation(empNo, GetEndDate(PayPeriod), dbconn);
            // When no row matches, the method returns 0 without reaching the rounding step.
            if (dtEmpInfo.Rows.Count == 0) return 0;

            double work_year = Convert.ToDouble(dtEmpInfo.Rows[0]["HRS_WORK_PERYEAR"]);
            double hrs_work_perday = Convert.ToDouble(dtEmpInfo.Rows[0]["HRS_WORK_PER_DAY"]);
            double sal = Convert.ToDouble(dtEmpInfo.Rows[0]["NEW_SALARY"]);
            // Only the first character of the pay type chooses the branch. The query has already
            // mapped HRW, D1W and SNW to HR1, D1 and SN.
            string pay_type = dtEmpInfo.Rows[0]["PAY_TYPE"].ToString().Trim();
            double mth = 12;
            int decimals = Convert.ToInt32(dtEmpInfo.Rows[0]["DECIMALS"]);
            double hourlyrate = 0;

            
            // A daily rate divided by hours per day, e.g. 200 / 8 = 25. Zero hours leaves the rate
            // at 0.
            if (pay_type.Length > 0 && pay_type.Substring(0, 1) == "D")
            {                
                try
                {
                    if (hrs_work_perday != 0)
                        hourlyrate = sal / hrs_work_perday;
                }
                catch
                {
                    hourlyrate = 0;
                }
            }
            else if (pay_type.Length > 0 && pay_type.Substring(0, 1) == "S")
            {
                try
                {
                    // Salaried rate annualises the monthly salary, e.g. 5000 * 12 / 2080 = 28.85.
                    // A zero work year leaves the rate at 0, since double division does not throw.
                    if (work_year != 0)
                        hourlyrate = (sal * mth / work_year);
                }
                catch
                {
                    hourlyrate = 0;
                }
            }
            else if (pay_type.Length > 0 && pay_type.Substring(0, 1) == "H")
            {
                // For hourly pay the stored salary already is the rate. A pay type starting with
                // any other letter, or an empty one, leaves the rate at 0.
                hourlyrate = sal;
            }

            // Rounds half to even at DECIMALS places, so 2.125 at two places becomes 2.12, not
            // 2.13.
            hourlyrate = Math.Round(hourlyrate, decimals, MidpointRounding.ToEven);
            return hourlyrate;
        }

        private DataTable GetEmpInfoForHourlyRateComputation(string empNo, DateTime LastDateOfPayCycle, DbConnect dbConn)
        {
            DataTable dtable = new DataTable();


            // Parameter keys are built with the connection's ParamSyntax prefix, and the date is
            // passed with its time part removed.
            Dictionary<string, object> @params = new Dictionary<string, object>()
            {
                {dbConn.ParamSyntax + "EMP_NO", empNo},
                {dbConn.ParamSyntax + "PAY_EFFECTIVE_DATE", LastDateOfPayCycle.Date}
            };

            // The inner query keeps the most recent pay record effective on or before the period
            // end, breaking ties by the highest CAREERID. The outer joins add DAILY_HOUR and CODE6
            // from the DEFAULT profile, so no row comes back if the pay type has no DEFAULT entry.
            string SQL_PARA_BASIC_HOURY = "SELECT TOP 1 PAYPARA1.CODE6 AS DECIMALS, PPARA_DR.DAILY_HOUR AS HRS_WORK_PER_DAY, EMP.* "
                + "FROM ( "
                + "SELECT TOP 1  "
                + "CASE EMPLOYEE.PAY_TYPE WHEN'HRW' THEN 'HR1' WHEN 'D1W' THEN 'D1' WHEN 'SNW' THEN 'SN' ELSE PAY_TYPE END "
                + "AS PAY_TYPE,  "
                + "NEW_SALARY, HRS_WORK_PERYEAR "
                + "FROM EMPLOYEE  "
                + "INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO  "
                + "WHERE EMPLOYEE.EMP_NO = @EMP_NO "
                + "AND PAY_EFFECTIVE_DATE <= @PAY_EFFECTIVE_DATE  "
                + "ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC  "
                + ") EMP "
                + "INNER JOIN PPARA_DR ON EMP.PAY_TYPE = PPARA_DR.DAY_DESC  "
                + "INNER JOIN PAYPARA1 ON PPARA_DR.PROFILECODE = PAYPARA1.PROFILECODE  "
                + "WHERE PPARA_DR.PROFILECODE = 'DEFAULT'";

            // Runs inside the connection's current transaction. Failures surface through ErrMsg,
            // so the message is checked and turned into an exception.
            dbConn.FillTable(SQL_PARA_BASIC_HOURY, zo.dbTrans, ref dtable, @params);
            if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
            {
                throw new Exception(dbConn.ErrMsg.Trim());
            }

            return dtable;
        }
    }
}
