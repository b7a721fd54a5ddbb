/*
 * Fetches a CorpPass login URL and token over HTTP GET, using endpoints and client credentials
 * read from a database parameter table. Both login and GetToken open the database, load five
 * parameters through GetClient, then close it before any HTTP call. login first calls the register
 * endpoint, then calls the main URL with client id and secret headers and returns data.url from
 * the JSON reply. GetToken calls the token URL and returns data.token, or "" when the reply body
 * is empty. Errors are rethrown as new exceptions whose message adds a context line after the
 * original one.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;

namespace IR21.corppass_dist
{
    public class Corppass : EPayrollBasePage
    {
        public string login(string id)
        {
            dynamic product = null;
            try
            {
                string url = string.Empty;
                string clientId = string.Empty;
                string clientSecret = string.Empty;
                string registerUrl = string.Empty;
                string tokenUrl = string.Empty;

                // GetClient reads through DbConn, so the connection must be open before it runs.
                OpenDB();
                GetClient(ref url, ref clientId, ref clientSecret, ref registerUrl, ref tokenUrl);
                CloseDB();

                // Register runs before the login URL request, and its reply is never read, so only
                // an exception from the call itself stops login.
                Register(id, registerUrl);

                // The stored URL is a format string whose {0} takes the id; a stored value "x/{0}"
                // with id "A1" becomes "x/A1".
                var client = new RestClient(string.Format(url, id));
                var request = new RestRequest(Method.GET);
                request.AddHeader("accept", "application/json");
                request.AddHeader("X-IBM-Client-Id", clientId);
                request.AddHeader("X-IBM-Client-Secret", clientSecret);
                request.AddHeader("Content-Type", "application/json");

                IRestResponse response = client.Execute(request);
                // JObject.Parse throws on empty or non-JSON content, and that exception is wrapped
                // by the catch below.
                product = JObject.Parse(response.Content);

                return product.data.url;
            }
            catch(Exception ex)
            {
                // Only the original message is kept; the original exception is not attached as an
                // inner exception.
                throw new Exception($"{ex.Message}\r\nThere has an error when getting CorpPass Url");
            }
        }

        public void Register(string id, string url)
        {
            try
            {
                var client = new RestClient(string.Format(url, id));
                var request = new RestRequest(Method.GET);
                IRestResponse response = client.Execute(request);
            }
            catch (Exception ex)
            {
                throw new Exception($"{ex.Message}\r\nThere has an error when register Corppass Id and Url.");
            }
        }

        public string GetToken(string id)
        {
            try
            {
                string url = string.Empty;
                string clientId = string.Empty;
                string clientSecret = string.Empty;
                string registerUrl = string.Empty;
                string tokenUrl = string.Empty;

                OpenDB();
                GetClient(ref url, ref clientId, ref clientSecret, ref registerUrl, ref tokenUrl);
                CloseDB();

                var client = new RestClient(string.Format(tokenUrl, id));
                var request = new RestRequest(Method.GET);
                IRestResponse corppassResponse = client.Execute(request);

                // Only an exactly empty body returns ""; any other text, including an error page,
                // is passed to JObject.Parse.
                if(corppassResponse.Content != string.Empty)
                {
                    dynamic product = JObject.Parse(corppassResponse.Content);
                    return product.data.token;
                }

                return "";
            }
            catch (Exception ex)
            {
                throw new Exception($"{ex.Message}\r\nThere has an error when getting the CorpPass token.");
            }
        }

        /// <summary>
        /// Fills the five ref values from the parameter table and throws if the table is null or
        /// empty, or if any value is still empty after the loop.
        /// </summary>
        private void GetClient(ref string url, ref string clientId, ref string clientsecret, ref string registerUrl, ref string tokenUrl)
        {
            CommonAdapter adapter = new CommonAdapter();

            DataTable dtParameter = adapter.GetCorpPassParameter(ref DbConn);
            if (dtParameter == null || dtParameter.Rows.Count == 0)
            {
                throw new Exception("Api / Corp Pass parameter missing. Please contact to Contoso Labs.");
            }

            // Each row is compared against all five codes; rows with other codes are ignored, and
            // a later row with a repeated code overwrites the earlier value.
            for (int i = 0; i < dtParameter.Rows.Count; i++)
            {
                if (dtParameter.Rows[i]["CODE"].ToString() == "CORPPASS_URL")
                    url = dtParameter.Rows[i]["PARAMETER"].ToString().Trim();
                if (dtParameter.Rows[i]["CODE"].ToString() == "CORPPASS_CLIENTID")
                    clientId = dtParameter.Rows[i]["PARAMETER"].ToString().Trim();
                if (dtParameter.Rows[i]["CODE"].ToString() == "CORPPASS_CLIENTSECRET")
                    clientsecret = dtParameter.Rows[i]["PARAMETER"].ToString().Trim();
                if (dtParameter.Rows[i]["CODE"].ToString() == "CORPPASS_REGISTER_URL")
                    registerUrl = dtParameter.Rows[i]["PARAMETER"].ToString().Trim();
                if (dtParameter.Rows[i]["CODE"].ToString() == "CORPPASS_TOKEN_URL")
                    tokenUrl = dtParameter.Rows[i]["PARAMETER"].ToString().Trim();
            }

            // Checked in this order, so only the first missing parameter is named in the
            // exception.
            if (url == string.Empty) throw new Exception("Corp Pass URL is missing.");
            if (clientId == string.Empty) throw new Exception("Corp Pass Client ID is missing.");
            if (clientsecret == string.Empty) throw new Exception("Corp Pass Client Secret is missing.");
            if (registerUrl == string.Empty) throw new Exception("Corp Pass register URL is missing");
            if (tokenUrl == string.Empty) throw new Exception("Corp Pass token URL is missing");
        }
    }
}
