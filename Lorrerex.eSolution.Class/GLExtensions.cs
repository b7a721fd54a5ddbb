using System;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Conversions of the GL output code (beside Extensions).
    /// </summary>
    public static class GLExtensions
    {
        /// <summary>
        /// The value's text, trimmed (an enum gives its name); null and DBNull give the empty string.
        /// </summary>
        public static string ToTrimString(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return string.Empty;
            return obj.ToString().Trim();
        }
    }
}
