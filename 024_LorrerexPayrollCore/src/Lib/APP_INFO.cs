using System;
using System.Collections;
using System.Configuration;

namespace Lorrerex.PayrollCore
{
    /// <summary>
    /// Process-wide engine settings. SETTINGS_FINAL is what the CPF stage reads once when it is
    /// built: the application's appSettings, laid over the engine's defaults for the switches that
    /// CPF reads without a null check (IS_MALAYSIA_PAYROLL, BATCH_GROUP, SALARYMODE). A key that
    /// neither names reads as null.
    /// </summary>
    public static class APP_INFO
    {
        public static Hashtable SETTINGS_FINAL = LoadSettings();

        private static Hashtable LoadSettings()
        {
            Hashtable settings = new Hashtable();
            settings["IS_MALAYSIA_PAYROLL"] = "F";
            settings["BATCH_GROUP"] = "";
            settings["SALARYMODE"] = "";
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
                settings[key] = ConfigurationManager.AppSettings[key];
            return settings;
        }
    }
}
