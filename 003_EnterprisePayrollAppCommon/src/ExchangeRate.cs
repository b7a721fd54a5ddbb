/*
 * Two decimal wrappers that are created through a static Set and carry a ValidationResult.
 * VaExchangeMoney only holds an amount with an OK result. VaMoney adds a field name used in
 * messages and fluent Min and Max bounds. CheckRange compares the amount against whatever bounds
 * were set before it is called.
 */
using Enterprise.PayrollApp.Common.Enums;
using Enterprise.PayrollApp.Common.Value_Objects;

namespace Enterprise.PayrollApp.Common
{
  public class VaExchangeMoney
  {
    public static VaExchangeMoney Set(decimal nAmount)
    {
      // The ValidationResult is always OK here because no check is made on the amount.
      return new() { ResultValue = nAmount, ValidationResult = new ValidationResult(ResultModel.OK, "", "") };
    }

    public ValidationResult ValidationResult { get; private set; }
    private decimal ResultValue { get; set; }
    private VaExchangeMoney() { }

    public decimal Value
    {
        get
        { return ResultValue; }
    }
  }

  public class VaMoney
    {
        public static VaMoney Set(decimal nAmount,string FieldName)
        {
         return new() { _FieldName = FieldName , _ResultValue = nAmount, ValidationResult = new ValidationResult(ResultModel.OK, "", "") };
        }

        /// <summary>
        /// Both bounds start at 0, so call SetMinimum and SetMaximum before this. For example, with
        /// Min 0 and Max 1000, an amount of 1500 gives Failed T0011 with the Max message. A passing
        /// check leaves the existing ValidationResult untouched and does not reset it to OK.
        /// </summary>
        public VaMoney CheckRange()
        {
         // The Min test runs first, so an amount below Min is reported as a Min failure even if
         // the bounds are inverted.
         if (_ResultValue < MinValue)
            ValidationResult = new ValidationResult
               (ResultModel.Failed,"T0011", $"Property Name : {_FieldName}  The Value is out of Min range.  Value : {Value} " );
         else if (_ResultValue > MaxValue)
            ValidationResult = new ValidationResult
               (ResultModel.Failed, "T0011", $"Property Name : {_FieldName}  The Value is out of Max range.  Value : {Value}");

         return this;
        }

        /// <summary>
        /// Returns this so that calls can be chained: Set(x,
        /// "Pay").SetMinimum(0).SetMaximum(1000).CheckRange().
        /// </summary>
        public VaMoney SetMinimum(decimal Min)
        {
            MinValue = Min;
            return this;
        }
      public VaMoney SetMaximum(decimal Max)
      {
       MaxValue = Max;
         return this;
      }
      public ValidationResult ValidationResult { get; private set; }       
        private decimal _ResultValue { get; set; }
        private string  _FieldName { get; set; }
        public decimal MinValue { get; private set; }
        public decimal MaxValue { get; private set; }
        private VaMoney() { }

        public decimal Value
        {
            get
            { return _ResultValue; }
        }
    }
}
