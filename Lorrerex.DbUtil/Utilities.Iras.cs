using System;

namespace Lorrerex.DbUtil
{
    /// <summary>
    /// A record's values as the IR21 record pages show them in text boxes: no value (null or
    /// DBNull) is an empty text, a date is its short date in the culture the pages parse it back with.
    /// </summary>
    public static class Utilities
    {
        public static string DBString(object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }

        public static string ShortDateString(object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : Convert.ToDateTime(value).ToShortDateString();
        }
    }
}
