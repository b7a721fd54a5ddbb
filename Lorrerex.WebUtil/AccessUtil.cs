using System.Configuration;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// The database login kept apart from web.config: the reports' connection (csReportFlex) takes it
    /// when the appSettings DBUserFilePath and DBUser are set, and SqlUser/SqlPassword otherwise.
    /// </summary>
    public class AccessUtil
    {
        /// <summary>
        /// The login user and its password from the file at filePath, a configuration file whose
        /// appSettings hold the password under the user's name: { user, password }; the password is
        /// empty when the file holds no entry for the user.
        /// </summary>
        public string[] GetAccessPathInfo(string filePath, string user)
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = filePath };
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            KeyValueConfigurationElement entry = config.AppSettings.Settings[user];
            return new string[] { user, entry == null ? string.Empty : entry.Value };
        }
    }
}
