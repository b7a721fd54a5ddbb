/*
 * Turns a WorkingDayDataModel into day counts and turns wages and day counts into rounded pay
 * figures. GetWorkingInDays gives the divisor for a period and GetWorkedDays the days counted,
 * both choosing their source by the model's WorkDayFormula. The rate and amount methods combine
 * such counts with a wage, each rounding half away from zero to a digit count taken from
 * DecimalPlaces.
 */
using Enterprise.PayrollApp.Common.Extensions;
using Enterprise.PayrollApp.Common.Models;
using Enterprise.PayrollApp.Models.Entity;
using Enterprise.PayrollApp.Models.Enum;

namespace Enterprise.PayrollApp.Common.Helpers
{
    public static class FormulaHelper
    {

        /// <summary>
        /// A formula matching no branch returns 0. CalendarDay takes the length of Month from the
        /// Year extension. WorkingDay sums Value over EMPS_CLDs rows dated StartDate to EndDate
        /// inclusive, so fractional rows give fractional days. The three remaining formulas return
        /// UDFDays unchanged.
        /// </summary>
        public static decimal GetWorkingInDays(WorkingDayDataModel Model)
        {
            decimal result = 0;
            if (Model.WorkDayFormula.Value().Equals(WorkDayFormula.CalendarDay))
            {
                result = Model.Year.CalendarDaysInMonth(Model.Month);
            }
            else if (Model.WorkDayFormula.Value().Equals(WorkDayFormula.WorkingDay))
            {

                EntityHelper<EMPS_CLD> helper = new EntityHelper<EMPS_CLD>(Model.EMPS_CLDs);
                result = helper.Gets(x => x.DATE >= Model.StartDate && x.DATE <= Model.EndDate).Sum(s => s.Value);

            }
            else if (Model.WorkDayFormula.Value().Equals(WorkDayFormula.WorkingHourPerYear))
            {
                result = Model.UDFDays;
            }
            else if (Model.WorkDayFormula.Value().Equals(WorkDayFormula.WorkingDayPerWeek))
            {
                result = Model.UDFDays;
            }
            else if (Model.WorkDayFormula.Value().Equals(WorkDayFormula.BasePayWorkCode))
            {
                result = Model.UDFDays;
            }
            return result;
        }

        /// <summary>
        /// Calendar mode counts whole days between the dates, both ends inclusive: the 1st to the 31st
        /// gives 31. Every other formula sums the calendar rows inclusively.
        /// </summary>
        public static decimal GetWorkedDays(WorkingDayDataModel Model)
        {
            decimal result = 0;
            if (Model.WorkDayFormula.Value().Equals(WorkDayFormula.CalendarDay))
            {
                TimeSpan difference = Model.EndDate.Subtract(Model.StartDate);
                // Days drops any partial day and can go negative: the 5th to the 3rd gives -2 + 1
                // = -1.
                result = difference.Days + 1;
            }
            else
            {
                if (Model.WorkDayFormula.Value().Equals(WorkDayFormula.WorkingDay))
                {
                    EntityHelper<EMPS_CLD> helpper = new EntityHelper<EMPS_CLD>(Model.EMPS_CLDs);
                    result = helpper.Gets(x => x.DATE >= Model.StartDate && x.DATE <= Model.EndDate).Sum(s => s.Value);
                }
                else
                {
                    EntityHelper<EMPS_CLD> helpper = new EntityHelper<EMPS_CLD>(Model.EMPS_CLDs);
                    result = helpper.Gets(x => x.DATE >= Model.StartDate && x.DATE <= Model.EndDate).Sum(s => s.Value);
                }
            }
            return result;
        }

        public static decimal CalculateDailyRate(GRPDataModel gRPDataModel)
        {
            return decimal.Zero;
        }


        /// <summary>
        /// Example: wage 3000, 12 months and divider 2080 give 36000 / 2080 = 17.307..., which is
        /// 17.31 at two places. A zero divider throws DivideByZeroException, and Math.Round needs
        /// DecimalPlaces.Id between 0 and 28.
        /// </summary>
        public static decimal HourlyRate(decimal nWage, decimal nMonth, decimal nDivider, DecimalPlaces DecimalPlaces)
        {
            return Math.Round((nWage * nMonth) / nDivider, DecimalPlaces.Id, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Example: 3000 / 26 = 115.3846... becomes 115.38 at two places.
        /// </summary>
        public static decimal DailyRate(decimal nWage, decimal nDivider, DecimalPlaces DecimalPlaces)
        {
            return Math.Round(nWage / nDivider, DecimalPlaces.Id, MidpointRounding.AwayFromZero);
        }

        public static decimal GetAmount(decimal nDailyRate, decimal DaysWorked, DecimalPlaces DecimalPlaces)
        {
            return Math.Round(nDailyRate * DaysWorked, DecimalPlaces.GetCharId, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The division runs first and the rounding absorbs its remainder: 10 of 30 days on 3000
        /// gives 0.3333... × 3000 = 999.999..., rounded to 1000.00.
        /// </summary>
        public static decimal GetAmount(decimal nWage, decimal DaysWorked, decimal WorkingDays, DecimalPlaces DecimalPlaces)
        {
            return Math.Round((DaysWorked / WorkingDays) * nWage, DecimalPlaces.Id, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Example: 26 of 260 days on 3000 over 12 months gives 0.1 × 36000 = 3600.
        /// </summary>
        public static decimal GetAmount(decimal nWage, decimal DaysWorked, decimal nMonth, decimal WorkingDaysPerYear, DecimalPlaces DecimalPlaces)
        {
            return Math.Round((DaysWorked / WorkingDaysPerYear) * nWage * nMonth, DecimalPlaces.Id, MidpointRounding.AwayFromZero);
        }

    }
}
