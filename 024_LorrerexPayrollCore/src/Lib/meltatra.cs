using System;

namespace Lorrerex.PayrollCore.Lib
{
    /// <summary>
    /// Null-tolerant conversions of setting values (objects that may be null or DBNull), as the
    /// CPF stage uses them on APP_INFO.SETTINGS_FINAL.
    /// </summary>
    public static class meltatra
    {
        /// <summary>
        /// The value as text; null or DBNull gives "".
        /// </summary>
        public static string _nulltochar(object value)
        {
            if (value == null || value == DBNull.Value)
                return "";
            return value.ToString();
        }

        /// <summary>
        /// The value as a number; null, DBNull or text that is no number gives 0.
        /// </summary>
        public static double _ntodouble(object value)
        {
            double result = 0;
            if (value == null || value == DBNull.Value)
                return 0;
            if (double.TryParse(value.ToString().Trim(), out result))
                return result;
            return 0;
        }

        /// <summary>
        /// The value as a flag: "T", "Y", "1" or "True" give true; anything else, null included,
        /// gives false.
        /// </summary>
        public static bool _ntochar_false(object value)
        {
            string text = _nulltochar(value).Trim().ToUpper();
            return text == "T" || text == "Y" || text == "1" || text == "TRUE";
        }
    }

    /// <summary>
    /// General number helpers of the CPF stage.
    /// </summary>
    public static class GeneralFunction
    {
        /// <summary>
        /// Null value check for a number: NaN or an infinity reads as 0, any other value as itself.
        /// </summary>
        public static double _NVC(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return 0;
            return value;
        }
    }
}
