using System;
using System.IO;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// Error log of the web pages: one line per message, appended to Log/yyyyMMdd.log under the
    /// application's folder. Writing the log never throws into the page.
    /// </summary>
    public static class LogUtil
    {
        private static readonly object Sync = new object();

        public static void WriteLog(string message)
        {
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                lock (Sync)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
