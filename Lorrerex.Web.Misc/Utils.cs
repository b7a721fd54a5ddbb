using System;
using System.Collections.Generic;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Web.Misc.Utils
{
    /// <summary>
    /// The name/value pairs a page reads from its query string; a name that is not there reads
    /// as null.
    /// </summary>
    public class RequestUtil
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string this[string key]
        {
            get
            {
                string value;
                return key != null && _values.TryGetValue(key, out value) ? value : null;
            }
            set { _values[key] = value; }
        }
    }

    public static class StrUtil
    {
        /// <summary>
        /// True for text that may be one of the program's encrypted (Base64) values.
        /// </summary>
        public static bool IsBase64String(string text)
        {
            return EncryptUtil.IsBase64String(text);
        }
    }
}
