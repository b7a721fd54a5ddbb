using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;

namespace IEpayroll
{
    /// <summary>
    /// Shared helpers of the IEpayroll builders and helpers: the debug log (appSettings DebugFilePath),
    /// number conversion and parameter dumps for that log.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Appends a time-stamped line to the file named by appSettings DebugFilePath; without that
        /// setting nothing is written. A logging failure never reaches the caller.
        /// </summary>
        public static void WriteToDebugLog(string message, Exception ex)
        {
            try
            {
                string logPath = ConfigurationManager.AppSettings["DebugFilePath"];
                if (string.IsNullOrEmpty(logPath))
                    return;

                using (StreamWriter sw = File.AppendText(logPath.Trim()))
                {
                    sw.WriteLine("\n" + DateTime.Now.ToString() + " >> " + message + (ex != null ? " >> " + ex : ""));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Null, DBNull, blank or non-numeric values give 0.
        /// </summary>
        public static double ConvertToDouble(object value)
        {
            double result;
            if (value == null || value == DBNull.Value || !double.TryParse(value.ToString().Trim(), out result))
                return 0;
            return result;
        }

        /// <summary>
        /// Lists the entries as "key=value" separated by ", " (for the debug log).
        /// </summary>
        public static string ConvertDictToString(Dictionary<string, object> param)
        {
            if (param == null)
                return string.Empty;
            return string.Join(", ", param.Select(p => p.Key + "=" + Convert.ToString(p.Value)).ToArray());
        }
    }
}
