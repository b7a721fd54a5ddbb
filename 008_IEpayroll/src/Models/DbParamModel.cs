/*
 * Carries one user ID, a template path, server name and login details, a report type, a country
 * and a company name, each as a plain string.
 */
namespace IEpayroll.Models
{
    public class DbParamModel
    {
        public string cUserID { get; set; }

        public string TemplateAndPath { get; set; }

        public string sServer { get; set; }

        public string sName { get; set; }

        public string sUser { get; set; }

        public string sPassword { get; set; }

        public string sRepoType { get; set; }

        public string sCountry { get; set; }

        public string sCompanyName { get; set; }
    }
}
