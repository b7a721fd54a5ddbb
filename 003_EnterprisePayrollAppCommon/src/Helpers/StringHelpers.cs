/*
 * String helpers: a formatter that prints doubles by en-US rules, a random identifier generator,
 * and a trim that turns blank input into an empty string.
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Enterprise.PayrollApp.Common.Helpers
{
    public static class StringHelpers
    {
        /// <summary>
        /// When an instance is passed to string.Format as the provider, GetFormat returns it for
        /// ICustomFormatter, so every argument is routed through Format.
        /// </summary>
        public class DoubleFormatter : IFormatProvider, ICustomFormatter
        {
            private CultureInfo enUsCulture = CultureInfo.GetCultureInfo("en-US");

            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if (arg is double)
                {
                    if (string.IsNullOrEmpty(format))
                    {
                        // Without a format a double gets one decimal and a dot separator whatever
                        // the current culture; 3.14159 gives "3.1".
                        return string.Format(enUsCulture, "{0:0.0}", arg);
                    }
                    else
                    {
                        return ((double)arg).ToString(format, enUsCulture);
                    }
                }
                if (arg is IFormattable)
                {
                    // This formatter supplies no culture data, so other formattable values fall
                    // back to the current culture.
                    return ((IFormattable)arg).ToString(format, formatProvider);
                }
                return arg.ToString();
            }

            public object GetFormat(Type formatType)
            {
                if (formatType != typeof(ICustomFormatter)) return null;
                return this;
            }
        }

        private static string GenerateRandomId(int length)
        {
            // Each character is drawn uniformly from these 62 by a cryptographic RNG whose upper
            // bound is exclusive, so every index is valid. A length of 0 gives an empty string.
            const string allowedChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            StringBuilder id = new StringBuilder(length);

            for (int i = 0; i < length; i++)
            {
                id.Append(allowedChars[RandomNumberGenerator.GetInt32(allowedChars.Length)]);
            }

            return id.ToString();
        }

        public static string TrimAll(this string Value)
        {
            string _result = "";
            // Null, empty and whitespace-only input all become string.Empty; other strings lose
            // their leading and trailing whitespace.
            if (string.IsNullOrWhiteSpace(Value))
            {
                _result = string.Empty;
            }
            else if (string.IsNullOrEmpty(Value))
            {
                _result = string.Empty;
            }
            else _result = Value.Trim();

            return _result;
        }

    }
}
