/*
 * A base class for value objects whose equality and hash code come from the ordered sequence that
 * GetAtomicValues yields. Subclasses only list their parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Enterprise.PayrollApp.Common.Value_Objects
{
  public abstract class ValueObject : IEquatable<ValueObject>
    {
        public abstract IEnumerable<object> GetAtomicValues();

        /// <summary>
        /// The runtime type is not compared, so two different subclasses that yield equal sequences
        /// count as equal.
        /// </summary>
        public bool Equals(ValueObject other)
        {
            return other != null && ValueAreEqual(other);
        }
        public override bool Equals(object obj)
        {
            return obj is ValueObject valueObject && ValueAreEqual(valueObject);
        }

        public override int GetHashCode()
        {
            // The hash starts at 0 and folds each value in with HashCode.Combine, so the same
            // values in a different order give a different hash.
            return GetAtomicValues().Aggregate(0, HashCode.Combine);
        }

        public bool ValueAreEqual(ValueObject other)
        {
            // SequenceEqual compares the values in order using each element's Equals, so the order
            // of the parts matters.
            return GetAtomicValues().SequenceEqual(other.GetAtomicValues());
        }


   }
}
