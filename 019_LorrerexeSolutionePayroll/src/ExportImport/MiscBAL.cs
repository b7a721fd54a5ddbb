/*
 * Appends a line of text to a log file in a Log folder under the given path, creating the folder
 * when needed.
 */
using System;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public class MiscBAL
    {
        public static void LogFile(string text, string filename, string path)
        {
            try
            {
                // The file name gets a yyyyMMddHHmmss prefix, so calls with the same name within
                // one second append to one file; any error is ignored.
                string sDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                filename = sDateTime + filename;

                path += @"\Log";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                StreamWriter sw = new StreamWriter(path + @"\" + filename, true);
                sw.WriteLine(text);
                sw.Close();
            }
            catch (Exception)
            {
            }
        }
       
    }
}
