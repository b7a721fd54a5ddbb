using System;

namespace Lorrerex.DataUtil
{
    /// <summary>
    /// Lenient conversions of database and screen values: null, DBNull and text that does not
    /// parse give the type's empty value (0, "" or DateTime.MinValue).
    /// </summary>
    public static class ConvertUtil
    {
        public static DateTime ConvertObjToDateTime(object obj)
        {
            if (obj == null || obj == DBNull.Value) return DateTime.MinValue;
            if (obj is DateTime) return (DateTime)obj;
            DateTime value;
            return DateTime.TryParse(obj.ToString().Trim(), out value) ? value : DateTime.MinValue;
        }

        public static double ConvertObjToDouble(object obj)
        {
            if (obj == null || obj == DBNull.Value) return 0;
            return ConvertStrToDouble(obj.ToString());
        }

        public static double ConvertStrToDouble(string text)
        {
            double value;
            return double.TryParse((text ?? string.Empty).Trim(), out value) ? value : 0;
        }

        public static int ConvertObjToInt(object obj)
        {
            if (obj == null || obj == DBNull.Value) return 0;
            int value;
            if (int.TryParse(obj.ToString().Trim(), out value)) return value;
            double number;
            return double.TryParse(obj.ToString().Trim(), out number) ? (int)number : 0;
        }

        public static string ConvertObjToStr(object obj)
        {
            if (obj == null || obj == DBNull.Value) return string.Empty;
            return obj.ToString();
        }
    }
}
