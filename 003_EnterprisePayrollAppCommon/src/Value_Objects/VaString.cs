/*
 * A string value object whose equality and hash code come from ValueObject, using Value as its
 * only atomic value, so two instances holding the same text compare equal.
 */
using Enterprise.PayrollApp.Common.Enums;

namespace Enterprise.PayrollApp.Common.Value_Objects
{
    public sealed class VAstring : ValueObject
    {
      public const int MaxLength = 100;
      public string Value { get; }

      public override IEnumerable<object> GetAtomicValues()
      {
         yield return Value;
      }
      public VAstring(string value) => Value = value;

      public static VAstring Set(string Value)
      { return new VAstring(Value); }
    }  

}
