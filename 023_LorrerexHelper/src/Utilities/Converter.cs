/*
 * Converts and formats values: "yyyyMM" period strings become a year, a month, a running month
 * count or the first and last day of that month. Dates are written as "yyyyMMdd" text, strings are
 * trimmed and cut, and decimals are rounded by a numbered mode. Each period method reads the year
 * from characters 0–3 and the month from characters 4–5, so a shorter or non-numeric string
 * throws.
 */
using System;

namespace Lorrerex.Helper.Utilities
{
    public static class Converter
    {
        public static int PeriodToYear(string period)
        {
            return Convert.ToInt16(period.Substring(0, 4));
        }

        public static int PeriodToMonth(string period)
        {
            return Convert.ToInt16(period.Substring(4, 2));
        }

        /// <summary>
        /// Counts months from year zero, so periods one apart in time differ by one, e.g. "001003"
        /// gives 10*12+3 = 123.
        /// </summary>
        public static int PeriodTotalMonth(string period)
        {
            return (PeriodToYear(period) * 12) + PeriodToMonth(period);
        }

        /// <summary>
        /// Gives both dates as "yyyyMMdd" with " - " between them.
        /// </summary>
        public static string PeriodDate(string country, DateTime dateFrom, DateTime dateTo)
        {
            return dateFrom.ToString("yyyyMMdd") + " - " + dateTo.ToString("yyyyMMdd");
        }

        public static string PeriodDate(string country, DateTime date)
        {
            return date.ToString("yyyyMMdd");
        }

        public static string PeriodGetStartDate(string period, string format)
        {
            DateTime d = new DateTime(PeriodToYear(period).ToInt(), PeriodToMonth(period).ToInt(), 1);
            return d.ToString(format);
        }

        /// <summary>
        /// The first day of the next month minus one day is the last day of the period's month,
        /// which covers 28, 29, 30 and 31-day months alike.
        /// </summary>
        public static string PeriodGetEndDate(string period, string format)
        {
            DateTime d = new DateTime(PeriodToYear(period).ToInt(), PeriodToMonth(period).ToInt(), 1);
            d = d.AddMonths(1);
            DateTime e = d.AddDays(-1);
            return e.ToString(format);
        }

        /// <summary>
        /// Convert.ToDateTime parses with the current culture and throws on text it cannot read;
        /// null or empty input returns "".
        /// </summary>
        public static string strDateFormat(string date, string format)
        {
            if (String.IsNullOrEmpty(date))
                return "";
            else
            {
                DateTime d = Convert.ToDateTime(date);
                return Convert.ToDateTime(date).ToString(format);
            }
        }

        /// <summary>
        /// Cuts only when the trimmed text is longer than length, e.g. "  abcdef " with start 1 and
        /// length 3 gives "bcd"; shorter text comes back trimmed and whole, whatever startIndex is.
        /// </summary>
        public static string strCutOff(string val, int startIndex, int length)
        {
            if (String.IsNullOrEmpty(val))
                return "";
            else
            {
                val = (val.Trim().Length > length) ? val.Trim().Substring(startIndex, length) : val.Trim();
                return val;
            }
        }

        /// <summary>
        /// Mode 0 truncates toward zero, 1 moves away from zero, 2 rounds half away from zero and 3
        /// keeps the value. Any other mode leaves dRet at 0, so a non-whole input then returns 0.
        /// </summary>
        public static decimal RoundNumber(decimal dNum, int roundType)
        {
            double dRet = 0;
            double dval = Convert.ToDouble(dNum);
            double dval_trunc = Math.Truncate(dval);
            // diff is the absolute fractional part, e.g. -2.7 gives 0.7, so each mode can treat
            // both signs alike.
            double diff = dval - dval_trunc;
            diff = Math.Abs(diff);
            if (diff == 0)
            {
                dRet = dval;
                return Convert.ToDecimal(dRet);
            }
            else
            {
                //Round Down
                if (roundType == 0)
                {
                    if (diff > 0)
                        dRet = dval_trunc;
                }

                //Round UP
                if (roundType == 1)
                {
                    // For negatives one is subtracted to move away from zero: -2.3 becomes -3.
                    if (diff > 0)
                        dRet = dval_trunc + (dval < 0 ? -1 : 1);
                }

                //Arithmetic Round
                if (roundType == 2)
                {
                    // Uses the absolute fraction, so -2.6 becomes -3.
                    if (diff >= 0.5)
                        dRet = dval_trunc + (dval < 0 ? -1 : 1);

                    // With 2.5 the fraction 0.5 takes the branch above and gives 3, while 2.4
                    // stays at 2.
                    if (diff < 0.5)
                        dRet = dval_trunc;
                }

                //No change
                if (roundType == 3)
                {
                    dRet = dval;
                }
                return Convert.ToDecimal(dRet);
            }
        }
    }
}
