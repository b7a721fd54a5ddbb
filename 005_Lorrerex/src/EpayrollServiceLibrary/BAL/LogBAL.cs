/*
 * Appends a line of text to a log file in a "Log" folder under the given path, creating that
 * folder first if it is absent.
 */
using System;
using System.Data.SqlClient;

using System.Net.Mail;
using System.IO;
using System.Net.NetworkInformation;
namespace EpayrollServiceLibrary.BAL
{
    public class LogBAL
    {
        public void LogFile(string text, string filename, string path)
        {
            try
            {
                string datetimenow = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                // The yyyyMMddHHmmss prefix makes calls in the same second share one file, and
                // append mode below keeps all their lines.
                filename = datetimenow + filename;

                path = path + "\\" + "Log";
                if (!System.IO.Directory.Exists(path))
                    System.IO.Directory.CreateDirectory(path);

                StreamWriter sw = new StreamWriter(path + "\\" + filename, true);
                sw.WriteLine(text);
                sw.Close();
            }
            catch (Exception ex)
            { 
                throw ex; 
            }
        }
    }
}
