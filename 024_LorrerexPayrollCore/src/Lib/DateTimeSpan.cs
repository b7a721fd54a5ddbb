using System;

namespace Lorrerex.PayrollCore.Lib
{
    /// <summary>
    /// Calendar difference between two dates, split into years, months and days plus the remaining
    /// time of day.
    /// </summary>
    public struct DateTimeSpan
    {
        private enum Phase { Years, Months, Days, Done }

        private readonly int years;
        private readonly int months;
        private readonly int days;
        private readonly int hours;
        private readonly int minutes;
        private readonly int seconds;
        private readonly int milliseconds;

        public DateTimeSpan(int years, int months, int days, int hours, int minutes, int seconds, int milliseconds)
        {
            this.years = years;
            this.months = months;
            this.days = days;
            this.hours = hours;
            this.minutes = minutes;
            this.seconds = seconds;
            this.milliseconds = milliseconds;
        }

        public int Years { get { return years; } }
        public int Months { get { return months; } }
        public int Days { get { return days; } }
        public int Hours { get { return hours; } }
        public int Minutes { get { return minutes; } }
        public int Seconds { get { return seconds; } }
        public int Milliseconds { get { return milliseconds; } }

        /// <summary>
        /// The order of the arguments does not matter; earlier dates are swapped first.
        /// </summary>
        public static DateTimeSpan CompareDates(DateTime startDate, DateTime endDate)
        {
            if (endDate < startDate)
            {
                DateTime tmp = startDate;
                startDate = endDate;
                endDate = tmp;
            }

            DateTime current = startDate;

            int years = 0;
            int months = 0;
            int days = 0;

            Phase phase = Phase.Years;
            DateTimeSpan span = new DateTimeSpan();
            // Keeps the start day so it can be restored after AddMonths clamps it. For example,
            // from 31 Jan, adding a month lands on 28 Feb.
            int officialDay = current.Day;

            while (phase != Phase.Done)
            {
                switch (phase)
                {
                    case Phase.Years:
                        // Counts whole years by stepping from the start date, then whole months,
                        // then whole days. Each step always stays at or before endDate.
                        if (current.AddYears(years + 1) > endDate)
                        {
                            phase = Phase.Months;
                            current = current.AddYears(years);
                        }
                        else
                        {
                            years++;
                        }
                        break;
                    case Phase.Months:
                        if (current.AddMonths(months + 1) > endDate)
                        {
                            phase = Phase.Days;
                            current = current.AddMonths(months);
                            // Moves back up to the original day when the target month has room for
                            // it, so month-end starts are not undercounted.
                            if (current.Day < officialDay && officialDay <= DateTime.DaysInMonth(current.Year, current.Month))
                                current = current.AddDays(officialDay - current.Day);
                        }
                        else
                        {
                            months++;
                        }
                        break;
                    case Phase.Days:
                        if (current.AddDays(days + 1) > endDate)
                        {
                            current = current.AddDays(days);
                            // Whatever is left after the whole days is below one day and fills the
                            // hours-to-milliseconds fields.
                            var timespan = endDate - current;
                            span = new DateTimeSpan(years, months, days, timespan.Hours, timespan.Minutes, timespan.Seconds, timespan.Milliseconds);
                            phase = Phase.Done;
                        }
                        else
                        {
                            days++;
                        }
                        break;
                }
            }

            return span;
        }
    }
}
