/*
 * Maps a one-letter code to an EnumPayFrequency and records the outcome in ValidationResult.
 */
using Enterprise.PayrollApp.Common.Enums;

namespace Enterprise.PayrollApp.Common.Value_Objects
{
   public class VaPayFrequency
   {
  public static VaPayFrequency Set(string PayFrequency)
      {
         VaPayFrequency VaPayFrequency = new() { ValidationResult = new ValidationResult(ResultModel.OK, "", "") };

         // Matching is exact and case-sensitive. For example, "W" maps to Weekly, while "w", "W "
         // or null fall to the default branch.
         switch (PayFrequency)
         {
            case "T":
               VaPayFrequency.Value = EnumPayFrequency.SemiMonth;
               break;
            case "F":
               VaPayFrequency.Value = EnumPayFrequency.Month;
               break;
            case "W":
               VaPayFrequency.Value = EnumPayFrequency.Weekly;
               break;
            case "D":
               VaPayFrequency.Value = EnumPayFrequency.Daily;
               break;
            case "A":
               VaPayFrequency.Value = EnumPayFrequency.AdHoc;
               break;
            // An unknown code sets Value to Unknown and a Failed T0011 result, so callers must
            // check ValidationResult rather than relying on an exception.
            default:
               VaPayFrequency.Value = EnumPayFrequency.Unknown;
               VaPayFrequency.ValidationResult = new ValidationResult(
             ResultModel.Failed, "T0011", $"The PayFrequency is unknown.  Value : {PayFrequency}");
               break;
         }
         return VaPayFrequency;
      }

      private VaPayFrequency() { }

      public EnumPayFrequency Value { get; private set; }
      public ValidationResult ValidationResult { get; private set; }

      public override string ToString()
      {
         return $"{Value}";
      }
   }


}
