/*
 * Reads key/value pairs from the add elements of an XML config file and returns only the first
 * pair as a ConfigSetting.
 */
using System.Xml;
using System.Xml.Linq;

namespace Enterprise.PayrollApp.Common.Helpers
{
    public class XmlHelper
    {
        public ConfigSetting OpenXmlfile(string filePath)
        {
            XDocument xDoc;
            // DTDs are ignored and no resolver is set, so external references in the file are not
            // fetched.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (var reader = XmlReader.Create(filePath, settings))
            {
                xDoc = XDocument.Load(reader);
            }
            // Add elements at any depth are collected, and a missing key or value attribute
            // becomes null through the string cast. With no add elements both fields of the result
            // are null.
            List<KeyValuePair<string, string>> configSettings = xDoc.Descendants("add")
                .Select(x => new KeyValuePair<string, string>((string)x.Attribute("key"), (string)x.Attribute("value")))
                .ToList();

            if (configSettings.Any())
            {
                var config = configSettings.FirstOrDefault();
                return new ConfigSetting()
                {
                    key = config.Key,
                    value = config.Value
                };
            }
            return new ConfigSetting();
        }

        public class ConfigSetting
        {
            public string key;
            public string value;
        }
    }
}
