using System;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Conversions of the FlexCel report pages (beside Extensions) that keep an empty value empty.
    /// </summary>
    public static class FlexExtensions
    {
        /// <summary>
        /// The date of a database or screen value; null, DBNull and text that does not parse give null.
        /// </summary>
        public static DateTime? ToDateTimeNull(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return null;
            if (obj is DateTime) return (DateTime)obj;
            DateTime dt;
            if (DateTime.TryParse(obj.ToString().Trim(), out dt)) return dt;
            return null;
        }

        /// <summary>
        /// The amount as a double; no amount stays null (a blank report cell).
        /// </summary>
        public static double? ToDoubleNull(this decimal? value)
        {
            if (!value.HasValue) return null;
            return (double)value.Value;
        }
    }
}
