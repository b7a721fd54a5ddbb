/*
 * Appends timestamped messages to the text file named by the DebugFilePath app setting, optionally
 * with an exception and its full inner-exception chain. Logging is off when the setting is missing
 * or blank. Any failure while logging is swallowed, so callers are never interrupted.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Service.Utitlities
{
    public static class LogService
    {
        public static void LogMessage(string msg, Exception Err = null)
        {
            try
            {
                // The value is trimmed, so a setting of only spaces also turns logging off.
                String debugfile = ConfigurationManager.AppSettings["DebugFilePath"] != null
                  ? ConfigurationManager.AppSettings["DebugFilePath"].ToString().Trim()
                    : "";

                if (debugfile.Length > 0)
                {
                    // open/create log file
                    string current = DateTime.Now.ToString("yyyyMMddHHmmss");
                    // Append mode creates the file if it is absent. The using block closes the
                    // file after each message, so no handle stays open between calls.
                    using (StreamWriter w = new StreamWriter(debugfile, true))
                    {
                        // Each entry starts with a compact yyyyMMddHHmmss stamp, followed by the
                        // date and time in the current culture's formats.
                        w.WriteLine(current + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + msg);
                        if (Err != null)
                        {
                            if (Err.Message != null)
                                w.WriteLine("Exception Message >> " + Err.Message);
                            if (Err.StackTrace != null)
                                w.WriteLine("Exception Stack Trace >> " + Err.StackTrace);

                            if (Err.InnerException != null)
                            {
                                Exception innerEx = Err.InnerException;
                                // Walks from the first inner exception down to the innermost,
                                // writing one line for each.
                                do
                                {
                                    w.WriteLine("Inner Exception >> " + innerEx.Message + " >> " + (innerEx.StackTrace != null ? innerEx.StackTrace : ""));
                                    if (innerEx.InnerException != null)
                                        innerEx = innerEx.InnerException;
                                    else
                                        innerEx = null;
                                }
                                while (innerEx != null);
                            }
                        }
                        w.WriteLine("");
                    }
                }

            }
            catch (Exception Ex)
            {
                //do nth
            }
        }
    }
}
