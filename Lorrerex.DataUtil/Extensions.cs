using System;

namespace Lorrerex.DataUtil
{
    public static class Extensions
    {
        /// <summary>
        /// The value as trimmed text; null and DBNull give "".
        /// </summary>
        public static string ToStringTrim(this object obj)
        {
            if (obj == null || obj == DBNull.Value) return string.Empty;
            return obj.ToString().Trim();
        }
    }
}
