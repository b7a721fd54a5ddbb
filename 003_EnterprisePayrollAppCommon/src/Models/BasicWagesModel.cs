/*
 * A mutable property bag for the inputs and result of a basic-wage calculation. It groups the pay
 * type, the daily-rate, work-day and GRP formula selectors, amounts, day and hour counts, and
 * decimal-place settings. It has no logic, so nothing checks that the counts are non-zero or that
 * the chosen formulas fit together.
 */
using Enterprise.PayrollApp.Common.Enums;
using Enterprise.PayrollApp.Common.Value_Objects;
using Enterprise.PayrollApp.Models.Enum;

namespace Enterprise.PayrollApp.Common.Models
{
   public class BasicWagesModel
   {
      public VaPaytype VaPaytype { get; set; }
      public DailyRatedFormula DailyRatedFormula { get; set; }
      public WorkDayFormula WorkDayFormula { get; set; }
      public GRPWageFormula GRPWageFormula { get; set; }
      public decimal EffectiveAmt { get; set; }
      public decimal BaseWages { get; set; }
      public decimal DaysWorked { get; set; }
      public decimal WorkingDaysInPeriod { get; set; }
      public decimal DaysWorkedPerWeek { get; set; }
      public decimal HoursWorkedPerYear { get; set; }
      public decimal WorkingHoursPerDay { get; set; }
      public decimal Value { get; set; }
      public int DecimalPlaces { get; set; }
      public int ResultDecimalPlaces { get; set; }
        public bool FixMidMonthAmount { get; set; }

    }
}
