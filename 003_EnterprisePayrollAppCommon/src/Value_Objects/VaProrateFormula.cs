/*
 * Maps an integer code from 1 to 4 to a ProrateMethod and records whether the code was recognised.
 */
using Enterprise.PayrollApp.Common.Enums;

namespace Enterprise.PayrollApp.Common.Value_Objects
{
   public class VaProrateFormula
   {
  public static VaProrateFormula Set(int ProrateFormula)
      {
         VaProrateFormula VaProrateFormula = new()
         { ValidationResult = new ValidationResult( ResultModel.OK, "OK", "Passed!") };

         // The integer is compared as text, so only the exact values 1 to 4 match. For example, 3
         // gives DailyRatedFormulaLessNPL, while 0, negative numbers and 5 fall to the default
         // branch.
         switch (ProrateFormula.ToString().Trim())
         {
            case "1":
               VaProrateFormula.ProrateMethod = ProrateMethod.DailyRatedFormula;
               break;

            case "2":
               VaProrateFormula.ProrateMethod = ProrateMethod.WorkingDayFormula;
               break;

            case "3":
               VaProrateFormula.ProrateMethod = ProrateMethod.DailyRatedFormulaLessNPL;
               break;

            case "4":
               VaProrateFormula.ProrateMethod = ProrateMethod.WorkingDayFormulaLessNPL;
               break;

            // An unrecognised code sets UnKnown and Failed T0001 rather than throwing, so callers
            // must check ValidationResult before using Value().
            default:
               VaProrateFormula.ProrateMethod = ProrateMethod.UnKnown;
               VaProrateFormula.ValidationResult = new ValidationResult(
                ResultModel.Failed, "T0001", $"The Prorate Formula is unknown.  Value : {ProrateFormula}");
               break;

         }
         return VaProrateFormula;
      }

      private VaProrateFormula() { }
      private ProrateMethod ProrateMethod { get; set; }
      public ValidationResult ValidationResult { get; set; }
      public override string ToString()
      {
         return ProrateMethod.ToString();
      }

      /// <summary>
      /// Returns UnKnown when Set did not recognise the code.
      /// </summary>
      public ProrateMethod Value()
      {
         return ProrateMethod;
      }
 }
}
