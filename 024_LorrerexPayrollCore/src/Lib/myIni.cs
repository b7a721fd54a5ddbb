using System.Text;
using System.Runtime.InteropServices;

namespace Lorrerex.PayrollCore.Lib
{
    /// <summary>
    /// Wraps the Win32 profile API for reading and writing INI files.
    /// </summary>
    public static class myINI
    {
        //Declare The Prototyp Of The API Function for Reading
        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        //Declare The Prototyp Of The API Function For Write
        [DllImport("kernel32.dll")]
        private static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        public static string GetIniValue(string section, string key, string filename)
        {
            // Values longer than 255 characters come back truncated.
            int capacity = 256;
            StringBuilder buffer = new StringBuilder(capacity);

            string defaultValue = "";
            //Get value from inifor conection destination 
            if (GetPrivateProfileString(section, key, defaultValue, buffer, capacity, filename) != 0)
            {
                return buffer.ToString();
            }
            else
            {
                // Returns null when the value is empty or missing; an empty value cannot be told
                // apart from an absent one.
                return null;
            }
        }

        public static bool WriteIniValue(string section, string key, string value, string filename)
        {
            // Passing null as the key deletes the whole section, and null as the value deletes the
            // key, under the Win32 API rules.
            return WritePrivateProfileString(section, key, value, filename);
        }
    }
}
