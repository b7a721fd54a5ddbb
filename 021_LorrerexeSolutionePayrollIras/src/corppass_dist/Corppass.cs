/*
 * Fetches a login URL and a token for a given id from remote REST endpoints whose addresses and
 * client credentials are stored as parameter rows in the database. Both public flows read those
 * rows through GetClient between OpenDB and CloseDB, so the page's database connection must be
 * usable. login first sends a registration GET, then a GET carrying the client id and secret
 * headers, and returns the url field from the JSON reply. GetToken returns the token field. When
 * the IRAS_CorpassLog setting is "1", each step appends timestamped lines to the file named by
 * DebugFilePath.
 */
using System;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Configuration;
using RestSharp;
using System.Net;
using Newtonsoft.Json.Linq;
using System.IO;

namespace corppass_dist
{
    /// <summary>
    /// Inherits OpenDB, CloseDB and the DbConn connection from EPayrollBasePage; GetClient needs
    /// all three.
    /// </summary>
    public class Corppass : EPayrollBasePage
    {
        /// <summary>
        /// Read only in GetClient, where it changes the login url, never the token url; set it
        /// before calling login.
        /// </summary>
        public bool IsTaxAgentSubmit = false;
        /// <summary>
        /// Returns the string found at data.url in the JSON body, for example "x" from
        /// {"data":{"url":"x"}}. The registration response is not inspected, so this request is
        /// sent whatever Register received.
        /// </summary>
        public string login(string id)
        {
            try
            {
                // ServicePointManager is static, so this applies process-wide; each public method
                // sets it again so any of them works when called first.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                //setup debug file path
                string debugFilePath = "";
                bool writeDebug = false;
                // Logging is on only when the setting is exactly "1"; any other value, or a
                // missing key, leaves writeDebug false and debugFilePath empty.
                if (ConfigurationManager.AppSettings["IRAS_CorpassLog"] != null && ConfigurationManager.AppSettings["IRAS_CorpassLog"].ToString() == "1")
                {
                    debugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].Trim();
                    writeDebug = true;
                    using (StreamWriter sw = File.AppendText(debugFilePath))
                    {
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> Start Login function");
                    }
                }

                string url = String.Empty;
                string clientId = String.Empty;
                string clientsecret = String.Empty;
                string registerUrl = String.Empty;
                string tokenUrl = String.Empty;
                string proxyUrl = String.Empty;

                // GetClient passes DbConn by ref to the adapter, so the connection is opened
                // before it and closed straight after.
                OpenDB();
                GetClient(ref url, ref clientId, ref clientsecret, ref registerUrl, ref tokenUrl, ref proxyUrl);
                CloseDB();

                // Sends the registration call ahead of the login request.
                Register(id, registerUrl, proxyUrl);

                var client = new RestClient(String.Format(url, id));

                if (!string.IsNullOrEmpty(proxyUrl))
                {
                    IWebProxy proxy = new WebProxy(proxyUrl);
                    client.Proxy = proxy;
                }

                var request = new RestRequest(Method.GET);
                request.AddHeader("accept", "application/json");
                request.AddHeader("X-IBM-Client-Id", clientId);
                request.AddHeader("X-IBM-Client-Secret", clientsecret);
                request.AddHeader("Content-Type", "application/json");
                // The status code is not checked here; an empty or non-JSON body makes
                // JObject.Parse throw and ends in the catch below.
                IRestResponse response = client.Execute(request);

                if (writeDebug)
                {
                    using (StreamWriter sw = File.AppendText(debugFilePath))
                    {
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.StatusCode: " + response.StatusCode.ToString());
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.Content: " + response.Content);
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.ErrorMessage: " + response.ErrorMessage);
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.ErrorException: " + response.ErrorException?.ToString());
                    }
                }
                dynamic data = JObject.Parse(response.Content);
                return data.data.url;
            }
            catch (Exception er)
            {
                // Only the message text of the original exception is carried into the new one,
                // with a line appended.
                throw new Exception(er.Message + "\r\nThere has an error when getting CorpPass Url");
            }
        }

        /// <summary>
        /// Sends a plain GET with no headers to the registration URL, formatted with id in the same
        /// way as login; the reply is only logged, and nothing is returned.
        /// </summary>
        public void Register(string id, string url, string proxyUrl)
        {
            try
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                var client = new RestClient(String.Format(url, id));

                if (!string.IsNullOrEmpty(proxyUrl))
                {
                    IWebProxy proxy = new WebProxy(proxyUrl);
                    client.Proxy = proxy;
                }

                var request = new RestRequest(Method.GET);

                IRestResponse response = client.Execute(request);

                // The setting is checked inline here because this method keeps no writeDebug flag
                // of its own.
                if (ConfigurationManager.AppSettings["IRAS_CorpassLog"] != null && ConfigurationManager.AppSettings["IRAS_CorpassLog"].ToString() == "1")
                {
                    string debugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].Trim();

                    using (StreamWriter sw = File.AppendText(debugFilePath))
                    {
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> Register function");
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.StatusCode: " + response.StatusCode.ToString());
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.Content: " + response.Content);
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.ErrorMessage: " + response.ErrorMessage);
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.ErrorException: " + response.ErrorException?.ToString());
                    }
                }
            }
            catch (Exception er)
            {
                throw new Exception(er.Message + "\r\nThere has an error when register Corppass Id and Url.");
            }
        }

        /// <summary>
        /// Returns data.data.token from the JSON reply, or an empty string when the body is empty.
        /// </summary>
        public string GetToken(string id)
        {
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            //setup debug file path
            string debugFilePath = "";
            bool writeDebug = false;
            // This block runs before the try, so an exception here, such as a missing
            // DebugFilePath key, reaches the caller without the appended token message.
            if (ConfigurationManager.AppSettings["IRAS_CorpassLog"] != null && ConfigurationManager.AppSettings["IRAS_CorpassLog"].ToString() == "1")
            {
                debugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].Trim();
                writeDebug = true;
                using (StreamWriter sw = File.AppendText(debugFilePath))
                {
                    sw.WriteLine(System.DateTime.Now.ToString() + " >> Start GetToken function");
                }
            }

            try
            {
                string url = string.Empty;
                string clientId = string.Empty;
                string clientsecret = string.Empty;
                string registerUrl = string.Empty;
                string tokenUrl = string.Empty;
                string proxyUrl = string.Empty;


                OpenDB();
                GetClient(ref url, ref clientId, ref clientsecret, ref registerUrl, ref tokenUrl, ref proxyUrl);
                CloseDB();

                if (writeDebug)
                {
                    using (StreamWriter sw = File.AppendText(debugFilePath))
                    {
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> url: " + url);
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> clientId: " + clientId);
                        // The secret is replaced with asterisks while the other five values are
                        // written as read.
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> clientsecret: ********");
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> registerUrl: " + registerUrl);
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> tokenUrl: " + tokenUrl);
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> proxyUrl: " + proxyUrl);
                    }
                }

                // Uses tokenUrl rather than url, so IsTaxAgentSubmit has no effect on this
                // request.
                var client = new RestClient(String.Format(tokenUrl, id));
                if (!string.IsNullOrEmpty(proxyUrl))
                {
                    if (writeDebug)
                    {
                        using (StreamWriter sw = File.AppendText(debugFilePath))
                        {
                            sw.WriteLine(System.DateTime.Now.ToString() + " >> Assign Proxy: " + proxyUrl);
                        }
                    }
                    IWebProxy proxy = new WebProxy(proxyUrl);
                    client.Proxy = proxy;
                }

                var request = new RestRequest(Method.GET);

                IRestResponse response = client.Execute(request);

                if (writeDebug)
                {
                    using (StreamWriter sw = File.AppendText(debugFilePath))
                    {
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.StatusCode: " + response.StatusCode.ToString());
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.Content: " + response.Content);
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.ErrorMessage: " + response.ErrorMessage);
                        sw.WriteLine(System.DateTime.Now.ToString() + " >> response.ErrorException: " + response.ErrorException?.ToString());
                    }
                }

                // A 500 reply writes its status and body to DebugFilePath whenever that path is
                // non-empty, even with IRAS_CorpassLog off. The exception thrown here is caught
                // below and rethrown with the token message appended.
                if (response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    if (ConfigurationManager.AppSettings["DebugFilePath"].Trim() != "")
                    {
                        using (StreamWriter sw = File.AppendText(ConfigurationManager.AppSettings["DebugFilePath"].Trim()))
                        {
                            sw.WriteLine(System.DateTime.Now.ToString() + " >> response.StatusCode: " + response.StatusCode.ToString());
                            sw.WriteLine(System.DateTime.Now.ToString() + " >> response.Content: " + response.Content);
                        }
                    }

                    throw new Exception("Please check error detail in Debug File.");
                }

                // Other statuses are not checked: a non-empty body is parsed as JSON, while an
                // empty one returns "".
                if (response.Content != String.Empty)
                {
                    dynamic data = JObject.Parse(response.Content);
                    return data.data.token;
                }
                return "";
            }
            catch (Exception er)
            {
                throw new Exception(er.Message + "\r\nThere has an error when getting the CorpPass token.");
            }
        }

        /// <summary>
        /// Fills the six ref values from CODE/PARAMETER rows and trims each value. It throws when
        /// the table is missing or empty, or when any value other than proxyUrl is still empty.
        /// </summary>
        private void GetClient(ref string url, ref string clientId, ref string clientsecret, ref string registerUrl, ref string tokenUrl, ref string proxyUrl)
        {
            CommonAdapter adapter = new CommonAdapter();
            // Requires DbConn to be open, which is why both callers wrap this call in OpenDB and
            // CloseDB.
            System.Data.DataTable dt = adapter.GetCorpPassParameter(ref DbConn);

            if (dt == null || dt.Rows.Count == 0)
            {
                throw new Exception("Api / Corp Pass parameter missing. Please contact to Northwind Systems.");
            }

            // Each row is tested against every code, and rows with unknown codes are skipped. When
            // a code appears twice, the later row overwrites the earlier value.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if(dt.Rows[i]["CODE"].ToString() == "CORPPASS_URL") url = dt.Rows[i]["PARAMETER"].ToString().Trim();
                if(dt.Rows[i]["CODE"].ToString() == "CORPPASS_CLIENTID") clientId = dt.Rows[i]["PARAMETER"].ToString().Trim();
                if(dt.Rows[i]["CODE"].ToString() == "CORPPASS_CLIENTSECRET") clientsecret = dt.Rows[i]["PARAMETER"].ToString().Trim();
                if(dt.Rows[i]["CODE"].ToString() == "CORPPASS_REGISTER_URL") registerUrl = dt.Rows[i]["PARAMETER"].ToString().Trim();
                if(dt.Rows[i]["CODE"].ToString() == "CORPPASS_TOKEN_URL") tokenUrl = dt.Rows[i]["PARAMETER"].ToString().Trim();
                if(dt.Rows[i]["CODE"].ToString() == "PROXY_URL") proxyUrl = dt.Rows[i]["PARAMETER"].ToString().Trim();
            }

            // proxyUrl is not checked here: an empty proxy means requests go out without one.
            if (url == string.Empty) throw new Exception("Corp Pass URL is missing.");
            if (clientId == string.Empty) throw new Exception("Corp Pass Client ID is missing.");
            if (clientsecret == string.Empty) throw new Exception("Corp Pass Client Secret is missing.");
            if (registerUrl == string.Empty) throw new Exception("Corp Pass register URL is missing");
            if (tokenUrl == string.Empty) throw new Exception("Corp Pass token URL is missing");
            // The swap only matches when the parameter has "&" on both sides.
            // "...&tax_agent=false&x=1" becomes "...&tax_agent=true&x=1", but a trailing
            // "&tax_agent=false" is left unchanged.
            if (IsTaxAgentSubmit) url = url.Replace("&tax_agent=false&", "&tax_agent=true&");
        }
    }
}
