/*
 * Maps an integer code from 1 to 6 to a WorkDayFormula and records the outcome in
 * ValidationResult, in the same shape as VaProrateFormula.
 */
using Enterprise.PayrollApp.Common.Enums;
using Enterprise.PayrollApp.Models.Enum;

namespace Enterprise.PayrollApp.Common.Value_Objects
{
   public class VaWorkFormula
   {
  public static VaWorkFormula Set(int WorkFormula)
      {
         VaWorkFormula VaWorkFormula = new() 
         { ValidationResult = new ValidationResult( ResultModel.OK, "OK", "Passed!") } ;
         // Codes are compared as text. For example, 4 gives WorkingHourPerYear and 6 gives
         // UserDefined. Any other integer takes the default branch.
         switch (WorkFormula.ToString().Trim())
         {
            case "1":
               VaWorkFormula.WorkDayFormula = WorkDayFormula.WorkingDay;
               break;

            case "2":
               VaWorkFormula.WorkDayFormula = WorkDayFormula.CalendarDay;
               break;

            case "3":
               VaWorkFormula.WorkDayFormula = WorkDayFormula.WorkingDayPerWeek;
               break;

            case "4":
               VaWorkFormula.WorkDayFormula = WorkDayFormula.WorkingHourPerYear;
               break;

            case "5":
               VaWorkFormula.WorkDayFormula = WorkDayFormula.BasePayWorkCode;
               break;

            case "6":
               VaWorkFormula.WorkDayFormula = WorkDayFormula.UserDefined;
               break;

            // Sets None together with Failed T0001, so a caller reading Value() without checking
            // ValidationResult receives None instead of an exception.
            default:
               VaWorkFormula.WorkDayFormula = WorkDayFormula.None;
               VaWorkFormula.ValidationResult = new ValidationResult(
                ResultModel.Failed, "T0001", $"The Working Formula is unknown.  Value : {WorkFormula}");
               break;
         }
         return VaWorkFormula;
      }

      private VaWorkFormula() { }
      private WorkDayFormula WorkDayFormula { get; set; }
      public ValidationResult ValidationResult { get; set; }
      public override string ToString()
      {
         return WorkDayFormula.ToString();
      }

      /// <summary>
      /// Returns the mapped formula, or None when the code was not recognised.
      /// </summary>
      public WorkDayFormula Value()
      {
         return WorkDayFormula;
      }
   }
}
