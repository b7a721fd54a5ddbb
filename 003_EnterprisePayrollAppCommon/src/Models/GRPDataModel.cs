/*
 * A property bag that groups the validated pay group, pay type and work-day formula wrappers with
 * salary, day counts and a decimal-places setting; it holds no logic.
 */
using Enterprise.PayrollApp.Common.Value_Objects;
using Enterprise.PayrollApp.Models.Enum;

namespace Enterprise.PayrollApp.Common.Models
{
   public class GRPDataModel
   {
      public VaPay_Group VaPay_Group { get; set; }
      public VaPaytype VaPaytype { get; set; }
      public VaWorkFormula WorkDayFormula { get; set; }
      public decimal BaseSalary { get; set; }
      public decimal DaysWorked { get; set; }
      public decimal WorkingDays { get; set; }
      public DecimalPlaces DecimalPlaces { get; set; }
      public decimal UDFDays { get; set; }
   }
}
