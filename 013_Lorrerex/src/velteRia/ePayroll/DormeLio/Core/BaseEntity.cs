using System;
using System.Reflection;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Core
{
    /// <summary>
    /// Base for all payroll models; gives each one a reflection-based trim of its text fields.
    /// </summary>
    public abstract class BaseEntity
    {
        /// <summary>
        /// Trims every public writable string property in place. Null and empty values are left
        /// untouched, so null is never turned into empty.
        /// </summary>
        public void TrimAllStringProperties()
        {
            //trim all string properties to remove spaces

            //get all properties
            PropertyInfo[] propertyInfos = this.GetType().GetProperties();

            // Uses the runtime type, so properties declared on derived models are included.
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                //skip non string and read only properties
                if (propertyInfo.PropertyType != typeof(string)
                    || (!propertyInfo.CanWrite))
                {
                    // Read-only and non-string properties are skipped because SetValue cannot
                    // write them or Trim does not apply.
                    continue;
                }

                string stringPropertyValue = (string)propertyInfo.GetValue(this);

                //if we have a value then trim and set back
                if (!string.IsNullOrEmpty(stringPropertyValue))
                {
                    // For example, "  A01 " becomes "A01"; a value of only spaces becomes empty,
                    // not null.
                    propertyInfo.SetValue(this, stringPropertyValue.Trim());
                }
            }
        }
    }
}
