/*
 * Describes one configured API endpoint by client name, API name, URL and allowed request methods.
 * Authorization stays null until SetAuthorization is called. The other fields are fixed at
 * construction, except SupportedMethods, which has a public setter.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.BO
{
    public class WebAPIClient
    {
        public string ClientName { get; private set; }
        public string ApiName { get; private set; }
        public string URL { get; private set; }
        public WebApiAuth Authorization { get; private set; }
        public List<WebApiRequestMethod> SupportedMethods { get; set; }

        public WebAPIClient(string clientName, string apiName, string url, List<WebApiRequestMethod> supportedMethods)
        {
            ClientName = clientName;
            ApiName = apiName;
            URL = url;
            SupportedMethods = supportedMethods;
        }
        public void SetAuthorization(WebApiAuth auth)
        {
            Authorization = auth;
        }

    }
}
