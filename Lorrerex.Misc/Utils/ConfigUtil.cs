using System.Configuration;

namespace Lorrerex.Misc.Utils
{
    public static class ConfigUtil
    {
        /// <summary>
        /// The appSettings value of name, or "" when it is not set.
        /// </summary>
        public static string Key(string name)
        {
            return ConfigurationManager.AppSettings[name] ?? string.Empty;
        }
    }
}
