/*
 * Date helpers for payroll periods and month bounds. Period strings are read as a four-digit year
 * followed by a two-digit month, so "202402" means February 2024. Shorter or non-numeric text
 * makes Substring or int.Parse throw. Month-bound results are at midnight, with no time of day.
 */
namespace Enterprise.PayrollApp.Common.Extensions
{
    public static class DateExtension
    {
        /// <summary>
        /// Inclusive at both ends, comparing full date-time values, so a time after midnight on
        /// EndDate falls outside.
        /// </summary>
        public static bool BewteenDate(this DateTime date, DateTime StartDate, DateTime EndDate)
        {
            if (date >= StartDate && date <= EndDate)
                return true;
            else
                return false;
        }
        public static DateTime FirstDayInMonth(this string Period)
        {
            int year = int.Parse(Period.Substring(0, 4));
            int month = int.Parse(Period.Substring(4, 2));
            DateTime FirstDay = new DateTime(year, month, 1);
            return FirstDay;
        }
        public static DateTime CurrentEndDate(this string Period)
        {
            int year = int.Parse(Period.Substring(0, 4));
            int month = int.Parse(Period.Substring(4, 2));
            int CurrMonth = System.Globalization.CultureInfo.InvariantCulture.Calendar.
            GetDaysInMonth(year, month);
            DateTime LastDay = new DateTime(year, month, CurrMonth);
            return LastDay;
        }

        public static decimal CalendarDaysInMonth(this int nYear, int nMonth)
        {
            decimal nCalendarDays = (decimal)System.Globalization.CultureInfo.InvariantCulture.Calendar.GetDaysInMonth(nYear, nMonth);
            return nCalendarDays;
        }
        public static DateTime LastDayofMonth(this DateTime Dt)
        {
            int nDays = DateTime.DaysInMonth(Dt.Year, Dt.Month);
            DateTime LastDay = new DateTime(Dt.Year, Dt.Month, nDays);
            return LastDay;
        }
        public static DateTime FirstDayofMonth(this DateTime Dt)
        {
            DateTime FirstDay = new DateTime(Dt.Year, Dt.Month, 1);
            return FirstDay;
        }
        public static DateTime LastDayofPreviousMonth(this DateTime Dt)
        {
            // AddMonths clamps the day, so 31 Mar 2024 becomes 29 Feb 2024 before the month end is
            // taken.
            Dt = Dt.AddMonths(-1);
            int nDays = DateTime.DaysInMonth(Dt.Year, Dt.Month);
            DateTime LastDay = new DateTime(Dt.Year, Dt.Month, nDays);
            return LastDay;
        }
        /// <summary>
        /// Whole days from StartDate to EndDate with the end day not counted: 1 Jan to 31 Jan gives
        /// 30. The result is negative when EndDate is earlier.
        /// </summary>
        public static decimal GetCalendarDays(this DateTime StartDate, DateTime EndDate)
        {
            return (EndDate - StartDate).Days;
        }
    }
}
