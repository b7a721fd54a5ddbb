/*
 * Turns an EnumPayCycle into a numeric cycle code and records whether the mapping succeeded.
 * Construction goes only through Set, because the constructor is private. Set starts every
 * instance with an OK ValidationResult, and the switch replaces it only for an unrecognised enum
 * value. Callers read the code through Value(), the outcome through ValidationResult, and the enum
 * name through ToString. When the result is Failed, Value() returns 0, because Cycle is never
 * assigned on that path.
 */
using Enterprise.PayrollApp.Common.Enums;
using Enterprise.PayrollApp.Common.Value_Objects;

namespace Enterprise.Payroll.Common.SG.Value_Objects
{
    public class VaPayCycleX
    {
        public static VaPayCycleX Set(EnumPayCycle EnumPayCycle)
        {
            // The result starts as OK so that each recognised case only has to set Cycle.
            VaPayCycleX VaPayCycle = new() 
            { EnumPayCycle = EnumPayCycle,
              ValidationResult = new ValidationResult(ResultModel.OK, "OK", "Passed!")
            };

            switch (EnumPayCycle)
            {
                case EnumPayCycle.Mid:
                    VaPayCycle.Cycle = 1;
                    break;
                case EnumPayCycle.End:
                    VaPayCycle.Cycle = 2;
                    break;
                case EnumPayCycle.Bonus:
                    VaPayCycle.Cycle = 3;
                    break;
                case EnumPayCycle.Special:
                    VaPayCycle.Cycle = 4;
                    break;
                case EnumPayCycle.Claim1:
                    VaPayCycle.Cycle = 5;
                    break;
                case EnumPayCycle.Claim2:
                    VaPayCycle.Cycle = 6;
                    break;
                // Weekly cycles use a separate range starting at 11, so week n maps to 10 + n:
                // Week3 gives 13.
                case EnumPayCycle.Week1:
                    VaPayCycle.Cycle = 11;
                    break;
                case EnumPayCycle.Week2:
                    VaPayCycle.Cycle = 12;
                    break;
                case EnumPayCycle.Week3:
                    VaPayCycle.Cycle = 13;
                    break;
                case EnumPayCycle.Week4:
                    VaPayCycle.Cycle = 14;
                    break;
                case EnumPayCycle.Week5:
                    VaPayCycle.Cycle = 15;
                    break;

                // Cycle stays at its default of 0 here, and ValidationResult is the only signal
                // that the value was not recognised.
                default:
                    VaPayCycle.ValidationResult = new ValidationResult( ResultModel.Failed, "T0001", $"The PayCycle is unknown.  Value : {EnumPayCycle}" );
                    break ;
            }
            return VaPayCycle;
        }
      
      public override string ToString()
      {
         return EnumPayCycle.ToString() ?? "";
      }

      private VaPayCycleX() { }

      private EnumPayCycle EnumPayCycle { get; set; }
      private int  Cycle { get; set; }
      public int Value()
      {
         return Cycle;
      }

      /// <summary>
      /// The setter is public, so callers can overwrite the outcome after Set has run.
      /// </summary>
      public ValidationResult ValidationResult { get; set; }
   }
}
