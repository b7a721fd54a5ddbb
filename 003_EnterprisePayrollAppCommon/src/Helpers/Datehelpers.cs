/*
 * Strips times from dates, compares them and clips date ranges to a pay group's period. Several
 * checks treat a date in year 1, which is default(DateTime), as unset, so a null turned into a
 * default by GetValidDate fails LessThan, LessThanAndEqualTo and IsBewteen. GetStartDate,
 * GetEndDate and GetEffectiveDateRanges all rely on IsBewteen. The month helpers turn dates into
 * integers so that month spans can be found by subtraction.
 */
using Enterprise.PayrollApp.Common.Interfaces;
using Enterprise.PayrollApp.Common.Models;
using Enterprise.PayrollApp.Common.Value_Objects;
using Enterprise.Payroll.Common.SG;

namespace Enterprise.PayrollApp.Common.Helpers
{
    public static class Datehelpers
    {
        public static DateTime GetDate(DateTime dateTime)
        {
            // Keeps only the calendar day: the result has time 00:00 and DateTimeKind.Unspecified
            // whatever the input's kind.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
        }

        public static DateTime? GetValidDate(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                // A missing date becomes year 1, so the result is never null and later year-1
                // checks treat it as unset.
                return new DateTime();
            }
            return dateTime;
        }

        public static Func<DateTime, DateTime, DateTime> LargerDate = (x, y) => x >= y ? x : y;
        public static Func<DateTime, DateTime, DateTime> SmallerDate = (x, y) => x < y ? x : y;
        public static Func<DateTime, DateTime, bool> GreaterAndEqualTo = (x, y) => x >= y;
        public static Func<DateTime, DateTime, bool> GreaterThan = (x, y) => x > y;
        /// <summary>
        /// Both less-than checks fail when x is in year 1, so an unset date never counts as earlier
        /// than another; y gets no such check.
        /// </summary>
        public static Func<DateTime, DateTime, bool> LessThanAndEqualTo = (x, y) => { return x <= y && x.Year != 1 ? true : false; };
        public static Func<DateTime, DateTime, bool> LessThan = (x, y) => { return x < y && x.Year != 1 ? true : false; };
        public static Func<DateTime, DateTime, bool> EqualTo = (x, y) => x == y;
        public static Func<DateTime, DateTime, bool> NotEqualTo = (x, y) => x != y;

        /// <summary>
        /// Both ends are inclusive. The result is false if any argument is null or z is in year 1.
        /// With x and y as the first and last day of a month, z on the last day gives true.
        /// </summary>
        public static Func<DateTime?, DateTime?, DateTime?, bool> IsBewteen = (x, y, z) =>
        {
            if (!x.HasValue)
            {
                return false;
            }
            if (!y.HasValue)
            {
                return false;
            }

            if (!z.HasValue)
            {
                return false;
            }

            if (z.Value.Year == 1)
            {
                return false;
            }

            if (z >= x && z <= y)
            {
                return true;
            }

            return false;
        };

        public static int GetCalendarMonths(DateTime FromDt, DateTime ToDt)
        {
            // Counts both end months and ignores days: November to the following February gives
            // (12 + 2 - 11) + 1 = 4.
            return DateToInteger(ToDt) - DateToInteger(FromDt) + 1;
        }
        public static int DateToPeriod(this DateTime dateTime)
        {
            // Packs year*100+month, so going from December to January raises it by 89, not 1; span
            // arithmetic uses DateToInteger instead.
            return dateTime.Year * 100 + dateTime.Month;
        }
        public static int DateToInteger(this DateTime dateTime)
        {
            return dateTime.Year * 12 + dateTime.Month;
        }
        /// <summary>
        /// Returns effectiveDate only when it lies inside StartDate..EndDate inclusive and is not
        /// in year 1, otherwise StartDate. GetEndDate keeps the same rule but falls back to
        /// EndDate.
        /// </summary>
        public static DateTime GetStartDate(DateTime StartDate, DateTime EndDate, DateTime? effectiveDate)
        {
            if (!effectiveDate.HasValue)
            {
                return StartDate;
            }

            if (Datehelpers.IsBewteen(StartDate, EndDate, effectiveDate.Value))
            {
                return effectiveDate.Value;
            }

            return StartDate;
        }

        public static DateTime GetEndDate(DateTime StartDate, DateTime EndDate, DateTime? effectiveDate)
        {
            if (!effectiveDate.HasValue)
            {
                return EndDate;
            }

            if (Datehelpers.IsBewteen(StartDate, EndDate, effectiveDate.Value))
            {
                return effectiveDate.Value;
            }

            return EndDate;
        }

        public static bool Hasvalue(DateTime? Dt)
        {
            return Dt.HasValue;
        }

        /// <summary>
        /// The start comes from StartDate if it lies in the pay group's period, otherwise from the
        /// group start. The end likewise comes from EndDate or the group end. The matching
        /// _Property string records which source won.
        /// </summary>
        public static EffectiveDateModel GetEffectiveDateRanges(VaPay_Group vaPay_Group, VaDateTime HiredDate, VaDateTime ResignedDate, VaDateTime StartDate, VaDateTime EndDate)
        {
            DateTime AbsStartDate = default(DateTime);
            EffectiveDateModel effectiveDateModel = new EffectiveDateModel();
            if (Datehelpers.IsBewteen(vaPay_Group.PAY_GROUP.START_DATE, vaPay_Group.PAY_GROUP.END_DATE, StartDate.Date))
            {
                AbsStartDate = StartDate.Date.Value;
                effectiveDateModel.StartDate_Property = "EMPALW.START_DATE";
            }
            else
            {
                AbsStartDate = vaPay_Group.PAY_GROUP.START_DATE;
                effectiveDateModel.StartDate_Property = "PAY_GROUP.START_DATE";
            }
            // The hire date is taken only when it lies between the start chosen so far and the
            // group end, so it can move the start later but never earlier.
            if (Datehelpers.IsBewteen(AbsStartDate, vaPay_Group.PAY_GROUP.END_DATE, HiredDate.Date))
            {
                AbsStartDate = HiredDate.Date.Value;
                effectiveDateModel.StartDate_Property = "EMPLOYEE.HIRED_DATE";
            }
            DateTime AbsEndDate = default(DateTime);
            if (Datehelpers.IsBewteen(vaPay_Group.PAY_GROUP.START_DATE, vaPay_Group.PAY_GROUP.END_DATE, EndDate.Date))
            {
                AbsEndDate = EndDate.Date.Value;
                effectiveDateModel.EndDate_Property = "EMPALW.END_DATE";
            }
            else
            {
                AbsEndDate = vaPay_Group.PAY_GROUP.END_DATE;
                effectiveDateModel.EndDate_Property = "PAY_GROUP.END_DATE";
            }
            // The resignation date likewise can only pull the end earlier, since it is checked
            // against the group start and the end chosen so far.
            if (Datehelpers.IsBewteen(vaPay_Group.PAY_GROUP.START_DATE, AbsEndDate, ResignedDate.Date))
            {
                AbsEndDate = ResignedDate.Date.Value;
                effectiveDateModel.EndDate_Property = "EMPLOYEE.RESIGNATION_DATE";
            }

            effectiveDateModel.StartDate = AbsStartDate;
            effectiveDateModel.EndDate = AbsEndDate;


            return effectiveDateModel;
        }
    }
}
