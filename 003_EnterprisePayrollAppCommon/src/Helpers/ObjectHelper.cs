/*
 * Small reflection and conversion helpers. They copy a stream into a byte array, format a value by
 * its runtime type, and read a named property from an object through a given CLR type.
 */
using System.Reflection;


namespace Enterprise.PayrollApp.Common.Helpers
{
    public static class ObjectHelper
    {

        /// <summary>
        /// Copies from the stream's current position to its end. The stream stays open, and
        /// disposing it is left to the caller.
        /// </summary>
        public static byte[] StreamToByteArray(Stream stream)
        {
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }


        /// <summary>
        /// Value must be non-null because GetType is called on it. DateTime uses dd/MM/yyyy with a
        /// 12-hour hh. A double keeps two decimals in the current culture, so 3.456 becomes 3.46.
        /// Any type not listed returns null.
        /// </summary>
        public static string ObjectString(this object Value)
        {
            Type type = Value.GetType();
            string result = null;

            if (type.Equals(typeof(DateTime)))
            {
                DateTime _Value = (DateTime)Value;
                result = _Value.ToString("dd/MM/yyyy hh:mm:ss");
            }
            else if (type.Equals(typeof(int)))
            {
                result = ((int)Value).ToString();
            }
            else if (type.Equals(typeof(double)))
            {
                result = ((double)Value).ToString("0.00");
            }
            else if (type.Equals(typeof(DateTime?)))
            {
                DateTime? _Value = (DateTime?)Value;
                if (_Value.HasValue) result = _Value?.ToString("yyyy/MM/dd");
            }
            else if (type.Equals(typeof(DateTimeOffset?)))
            {
                DateTimeOffset? _Value = (DateTimeOffset?)Value;
                if (_Value.HasValue) result = _Value?.ToString("yyyy/MM/dd");
            }
            else if (type.Equals(typeof(string)))
            {
                result = ((string)Value).ToString();
            }
            return result;
        }

        /// <summary>
        /// Returns the value of the clrType property named fieldName, or null
        /// when clrType has no such property.
        /// </summary>
        public static object GetEntityFieldValue(this object entityInstance, Type clrType, string fieldName)
        {
            object result = null;

            PropertyInfo[] properties = entityInstance.GetType().GetProperties();

            foreach (PropertyInfo property in properties)
            {
                // The property is found on clrType but read from entityInstance, so clrType must
                // be the instance's type or a base of it; otherwise GetValue throws
                // TargetException.
                result = clrType.GetProperty(fieldName)?.GetValue(entityInstance);
                break;
            }

            return result;
        }


        /// <summary>
        /// True only when that same fieldName lookup yields a non-null value.
        /// </summary>
        public static bool IsEntityFieldExist(this object entityInstance, Type clrType, string fieldName)
        {
            object result = null;
            PropertyInfo[] properties = entityInstance.GetType().GetProperties();

            foreach (PropertyInfo property in properties)
            {
                result = clrType.GetProperty(fieldName)?.GetValue(entityInstance);
                break;
            }

            // A property that exists but holds null gives false, the same as a missing property.
            return result != null;
        }
    }
}
