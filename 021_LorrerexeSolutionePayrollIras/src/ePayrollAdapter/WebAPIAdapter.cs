/*
 * Loads the Web API client settings for one client name from the database, gives each one an
 * authorization (basic, API key, custom header, an Azure AD bearer token read through Key Vault,
 * or a locally signed HS256 JWT), then sends JSON HTTP requests to a named API and logs the
 * outcome. The constructor must run GetClientInfo before any send, because SendRequest and
 * SendRequestIras look clients up by ApiName in the shared Client list. Send builds the
 * HttpWebRequest, and RenderResponse turns the reply or error body into a WebApiResponse.
 * LogStatus or LogIrasStatus then writes a status row through the shared dbconn.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;
using Azure.Core;
using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Api;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Misc.Utils;
using AccessToken = Lorrerex.eSolution.ePayroll.BO.AccessToken;

namespace Lorrerex.eSolution.ePayroll.Iras.ePayrollAdapter
{

    /// <summary>
    /// An instance is tied to one client name, one access token and one period/cycle pair, and
    /// these are stamped on the status rows LogStatus writes.
    /// </summary>
    public class WebAPIAdapter
    {

        #region Public Properties
        /// <summary>
        /// Holds the WebApiType enum name as text. It is the lookup key when client rows are read
        /// and the type column on logged status rows.
        /// </summary>
        protected string Type { get; private set; }
        protected DbConnect dbconn { get; set; }
        protected AccessToken Token { get; private set; }
        protected string Period { get; set; }
        protected string Cycle { get; set; }
        #endregion

        #region Private Propeties
        /// <summary>
        /// Has one entry per database row found for the client name. When several entries share an
        /// ApiName, Find returns the first one added.
        /// </summary>
        private List<WebAPIClient> Client { get; set; }

        /// <summary>
        /// Shared by all instances and used only to serialize the JWT header and payload; every
        /// other JSON conversion goes through Newtonsoft.
        /// </summary>
        private static readonly JavaScriptSerializer _serializer = new JavaScriptSerializer();

        #endregion

        #region Private Methods

        /// <summary>
        /// Type, dbconn and Token are assigned before GetClientInfo because it reads Type and
        /// dbconn, including on the JWT credential path. Construction throws when no client row
        /// exists for clientName.
        /// </summary>
        public WebAPIAdapter(string clientName, DbConnect dbconn, AccessToken token, string period = "", string cycle = "", WebApiType type = WebApiType.ApiClient)
        {
            Period = period;
            Cycle = cycle;
            Type = type.ToString();
            this.dbconn = dbconn;
            Token = token;
            GetClientInfo(clientName);
        }

        private void GetClientInfo(string clientName)
        {
            // Rows are appended to the list, so calling this again would add duplicate entries
            // next to the existing ones.
            if (Client == null) Client = new List<WebAPIClient>();
            bool disposeDB = false;
            try
            {
                //get web client api info from database
                IRASAdapter adapter = new IRASAdapter();
                // The returned rows must carry URL, API_NAME, API_METHODS and AUTH_METHOD, plus
                // the credential columns that the chosen auth method reads below.
                DataTable dt = adapter.GetInfoFromWebApi(dbconn, Type, clientName);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        //get client url
                        string clientURL = row["URL"].ToString();

                        string clientApiName = row["API_NAME"].ToString();

                        //get client api methods
                        List<string> methods = new List<string>();
                        // API_METHODS is a comma list: "Get,Post" yields two entries. Each entry
                        // must name a WebApiRequestMethod member, otherwise Enum.Parse throws and
                        // the catch below rewraps the error.
                        methods.AddRange(row["API_METHODS"].ToString().Split(',').ToList());
                        List<WebApiRequestMethod> reqMethods = methods.Select(m => (WebApiRequestMethod)Enum.Parse(typeof(WebApiRequestMethod), m)).ToList();

                        WebApiAuthMethod authmethod;
                        // When the text does not parse, authmethod keeps the enum's default value,
                        // and the switch below stores credentials only if that value matches one
                        // of its cases.
                        bool parsed = Enum.TryParse(row["AUTH_METHOD"].ToString(), out authmethod);

                        var client = new WebAPIClient(clientName, clientApiName, clientURL, reqMethods);

                        var clientAuth = new WebApiAuth(authmethod);

                        //get credentials
                        switch (authmethod)
                        {
                            // Credentials are stored under the fixed keys USERNAME, PASSWORD,
                            // APITOKEN, KEYNAME and KEYVALUE, which Send and LogHttpWebRequest
                            // read back by the same names. Renaming a key here means renaming it
                            // there too.
                            case WebApiAuthMethod.Basic:
                                clientAuth.SetCredentials("USERNAME", row["USERNAME"].ToString());
                                clientAuth.SetCredentials("PASSWORD", row["PASSWORD"].ToString());
                                break;

                            case WebApiAuthMethod.APIKey:
                                clientAuth.SetCredentials("APITOKEN", row["APITOKEN"].ToString());
                                break;

                            case WebApiAuthMethod.CustomHeader:
                                clientAuth.SetCredentials("KEYNAME", row["KEYNAME"].ToString());
                                clientAuth.SetCredentials("KEYVALUE", row["KEYVALUE"].ToString());
                                break;

                            // The bearer token is fetched once, while the adapter is built, and
                            // every later request of this instance reuses it.
                            case WebApiAuthMethod.TokenClient:
                                string token6 = GetTokenClientCredential(clientName, clientApiName);
                                clientAuth.SetCredentials("APITOKEN", token6);

                                break;

                            // GetJWTCredential returns null when no credential row exists, in
                            // which case APITOKEN is stored as null.
                            case WebApiAuthMethod.JWT:
                                string token7 = GetJWTCredential(clientName, clientApiName);
                                clientAuth.SetCredentials("APITOKEN", token7);

                                break;
                        }

                        client.SetAuthorization(clientAuth);

                        Client.Add(client);
                    }
                }

                // This throw sits inside the try, so the catch below rewraps it with the same
                // message.
                if (Client == null || Client.Count == 0) throw new Exception("No Web API client [" + clientName + "] info found. Please contact` system administrator for further assistance.");

            }
            catch (Exception ex)
            {
                // Every failure in this method comes out as a plain Exception that keeps the
                // original message and holds the cause as InnerException.
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                if (disposeDB)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Resolves the client by apiName, builds and sends the request, then writes a status row
        /// through LogStatus. Successful GETs are not logged; every other method is logged, and so
        /// is any errored response. An unknown apiName throws before anything is sent.
        /// </summary>
        public WebApiResponse<TResponse> SendRequest<TObject, TResponse>(string apiName, WebApiRequestMethod httpMethod, TObject bodyContent = null, WebApiContentType contentType = WebApiContentType.Json, Dictionary<string, object> headers = null, Dictionary<string, object> param = null)
            where TObject : class
            where TResponse : class
        {
            WebAPIClient client = null;

            // ApiName matching is exact and case-sensitive.
            if (Client.Exists(c => c.ApiName == apiName))
            {
                client = Client.Find(c => c.ApiName == apiName);
            }
            else
            {
                throw new Exception("No Web API Name [" + apiName + "] found. Please contact` system administrator for further assistance.");
            }

            //build request
            var request = new WebApiRequest<TObject>(client.URL, httpMethod, client.Authorization);

            //add body content
            if (bodyContent != null) request.SetContent(bodyContent, contentType);

            //add params
            if (param != null) request.Params = param;

            // Caller headers and params replace whatever the request held; they are not merged
            // into it.
            if (headers != null) request.Headers = headers;

            WebApiResponse<TResponse> response = this.Send<TObject, TResponse>(request);
            if (httpMethod != WebApiRequestMethod.Get || response.Errored)
            {
                var output = LogStatus<TObject, TResponse>(request, response, client);
            }

            return response;
        }

        /// <summary>
        /// Same lookup and send as SendRequest, but every call is logged through LogIrasStatus,
        /// whatever the HTTP method or outcome.
        /// </summary>
        public WebApiResponse<TResponse> SendRequestIras<TObject, TResponse>(string apiName, WebApiRequestMethod httpMethod, TObject bodyContent = null, WebApiContentType contentType = WebApiContentType.Json, Dictionary<string, object> headers = null, Dictionary<string, object> param = null)
            where TObject : class
            where TResponse : class
        {
            WebAPIClient client = null;

            if (Client.Exists(c => c.ApiName == apiName))
            {
                client = Client.Find(c => c.ApiName == apiName);
            }
            else
            {
                throw new Exception("No Web API Name [" + apiName + "] found. Please contact` system administrator for further assistance.");
            }

            //build request
            var request = new WebApiRequest<TObject>(client.URL, httpMethod, client.Authorization);

            //add body content
            if (bodyContent != null) request.SetContent(bodyContent, contentType);

            //add params
            if (param != null) request.Params = param;

            if (headers != null) request.Headers = headers;

            WebApiResponse<TResponse> response = this.Send<TObject, TResponse>(request);

            // A logging failure propagates, so the call throws even though the HTTP request has
            // already been sent.
            this.LogIrasStatus<TObject, TResponse>(request, response, client);

            return response;
        }

        /// <summary>
        /// Stores the response object and the request content as JSON, together with timing,
        /// timeout and retrigger flags, and period, cycle and user. When no HTTP status was
        /// received, StatusCode is null and "500" is recorded instead.
        /// </summary>
        private WebAPIStatus LogStatus<TObject, TResponse>(WebApiRequest<TObject> request, WebApiResponse<TResponse> response, WebAPIClient client) 
            where TObject : class
            where TResponse : class
        {
            //record output json
            string outputJson = response.Object != null ? ToJson(response.Object) : string.Empty;

            //serialize argument json
            string inputJson = request.Content != null ? ToJson(request.Content) : string.Empty;

            //create status object
            var status = new WebAPIStatus(Type, client.ClientName, client.ApiName,
                response.StatusCode ?? "500", response.Status,
                response.Message, response.DetailedMessage,
                inputJson, outputJson,
                request.TriggerOn, response.ResponseOn,
                response.IsTimeOut, response.IsRetriggeredRequired,
                Period, Cycle, Token.User.UserID);

            //log status
            bool disposeDB = false;
            try
            {
                IRASAdapter adapter = new IRASAdapter();
                // An insert failure surfaces as an exception, which the catch below rewraps; the
                // status object is returned only after the insert call.
                bool result = adapter.InsertApiStatus(dbconn, status);

                return status;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                if (disposeDB)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

        }

        /// <summary>
        /// Builds an IrasApi log record from the response status, the user id, the request JSON as
        /// the argument, and the request and response times, then inserts it through
        /// IrasApiAdapter.
        /// </summary>
        private void LogIrasStatus<TObject, TResponse>(WebApiRequest<TObject> request, WebApiResponse<TResponse> response, WebAPIClient client)
            where TObject : class
            where TResponse : class
        {
            //record output json
            string outputJson = response.Object != null ? ToJson(response.Object) : string.Empty;

            //serialize argument json
            string inputJson = request.Content != null ? ToJson(request.Content) : string.Empty;
            //log status
            bool disposeDB = false;
            try
            {
                IrasApi excutionApi = new IrasApi();
                excutionApi.apiLog.STATUS = response.Status;
                excutionApi.USERID = Token.User.UserID;
                excutionApi.apiLog.ARGUMENT = inputJson;
                excutionApi.apiLog.RUN_DATETIME = request.TriggerOn;
                excutionApi.apiLog.COMPLETE_DATETIME = response.ResponseOn;
                IrasApiAdapter adapter = new IrasApiAdapter();
                int irasId = adapter.InsertApiLog(excutionApi, dbconn);


            }
            catch (Exception ex)
            {
                // Database errors are rewrapped and passed on to SendRequestIras.
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                if (disposeDB)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }


        }

        /// <summary>
        /// Performs the HTTP exchange. Only WebException is caught here, so serialization errors
        /// and other failures propagate. On any outcome the result has an Argument: the parsed
        /// reply, or failing that the request content.
        /// </summary>
        private WebApiResponse<TResponse> Send<TObject, TResponse>(WebApiRequest<TObject> request)
            where TObject : class
            where TResponse : class
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // ServicePointManager is process-wide, so this line forces TLS 1.2 for every
            // HttpWebRequest in the application, not just this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // Created up front so that a WebException carrying no response still has an object to
            // flag as errored.
            WebApiResponse<TResponse> apiResponse = new WebApiResponse<TResponse>();
            try
            { 
                string qs = "";
                // Params reach the URL only for GET; for other methods they are not sent.
                if (request.Method == "GET")
                {
                    // The parameters are appended to an existing query after a joining "&", so a
                    // URL already holding "?x=1" gives "?x=1&a=2".
                    if (!request.URL.Contains('?'))
                    {
                        // With no '?' in the URL the query starts fresh: ".../x" plus {a:2}
                        // becomes ".../x?a=2". A URL already ending in '?' or '&' gets no extra
                        // separator.
                        qs = "?";
                    }
                    else if (!request.URL.EndsWith("?") && !request.URL.EndsWith("&"))
                    {
                        qs = "&";
                    }
                    // An empty Params dictionary adds only the separator, for example ".../x?".
                    qs += ToQueryString(request.Params);
                }

                HttpWebRequest httpRequest = WebRequest.Create(request.URL + qs) as HttpWebRequest;
                httpRequest.ContentType = request.ContentType;
                httpRequest.Method = request.Method;
                if (request.Headers != null)
                {
                    foreach (var header in request.Headers)
                    {
                        // Caller headers are written before the auth switch, so an "Authorization"
                        // entry supplied here is overwritten for the Basic, APIKey, TokenClient
                        // and JWT methods.
                        httpRequest.Headers[header.Key] = header.Value.ToString();
                    }
                }

                httpRequest.PreAuthenticate = true;
                // Whatever content type the request carried is replaced here, so every call goes
                // out as JSON.
                httpRequest.ContentType = "application/json";
                httpRequest.Accept = "application/json";


                switch (request.Authorization.AuthMethod)
                {
                    case WebApiAuthMethod.Basic:
                        // "user:pass" is encoded with Encoding.Default, the system code page,
                        // before base64. For example "u:p" becomes "Basic dTpw".
                        httpRequest.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(request.Authorization.Credentials["USERNAME"].ToString() + ":" + request.Authorization.Credentials["PASSWORD"].ToString()));
                        break;

                    case WebApiAuthMethod.APIKey:
                        // The API key is sent as the raw Authorization value, with no scheme
                        // prefix.
                        httpRequest.Headers["Authorization"] = request.Authorization.Credentials["APITOKEN"].ToString();
                        break;

                    case WebApiAuthMethod.CustomHeader:
                        // The configured KEYNAME becomes the header name and KEYVALUE its value.
                        httpRequest.Headers[request.Authorization.Credentials["KEYNAME"].ToString()] = request.Authorization.Credentials["KEYVALUE"].ToString();
                        break;

                    case WebApiAuthMethod.TokenClient:
                    case WebApiAuthMethod.JWT:
                        // Both the Key Vault client token and the locally signed JWT are sent with
                        // the Bearer scheme.
                        httpRequest.Headers["Authorization"] = "Bearer " + request.Authorization.Credentials["APITOKEN"].ToString();
                        break;
                        
                }

                //start time
                request.TriggerOn = DateTime.Now;

                //write post http content, and a put or patch one when content is set
                if (request.Method == "POST" || ((request.Method == "PUT" || request.Method == "PATCH") && request.Content != null))
                {
                    // POST always sends a body; with null content, SerializeObject yields the text
                    // "null". PUT and PATCH send a body only when content is set, and GET or
                    // DELETE content is never written.
                    string content = ToJson(request.Content);
                    // The length must be set before GetRequestStream. It counts UTF-8 bytes to
                    // match the StreamWriter's default UTF-8 encoding, so "é" counts as 2.
                    httpRequest.ContentLength = Encoding.UTF8.GetByteCount(content);

                    using (var writer = new StreamWriter(httpRequest.GetRequestStream()))
                    {
                        writer.Write(content);
                        writer.Flush();
                        writer.Close();
                    }
                }

                // Writes the request line and headers to the debug file only when DebugFilePath is
                // configured.
                LogHttpWebRequest(httpRequest);

                string result = string.Empty;
                //send, get and parse response
                HttpWebResponse httpResponse = httpRequest.GetResponse() as HttpWebResponse;
                httpRequest.Timeout = 30000;
                //response received
                apiResponse = RenderResponse<TResponse>(ref httpResponse);
            }
            catch (WebException ex)
            {
                // GetResponse throws a WebException for non-success statuses as well as for
                // network failures, so error bodies are handled here.
                string jsonError = string.Empty;
                if (ex.Response != null)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)ex.Response;
                    // An HTTP error such as 400 still has its body read, so the status code,
                    // status text and any JSON error message are kept.
                    apiResponse = RenderResponse<TResponse>(ref httpResponse);
                }

                // Every WebException marks the response errored, even when RenderResponse did not.
                apiResponse.Errored = true;
                // A timeout is flagged but not marked for retrigger, while a connection failure
                // below is marked for retrigger.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    apiResponse.IsTimeOut = true;
                    apiResponse.IsRetriggeredRequired = false;
                }

                if (ex.Status == WebExceptionStatus.ConnectFailure) apiResponse.IsRetriggeredRequired = true;

                if (!string.IsNullOrEmpty(ex.Message))
                {
                    // Appended without a separator, so a parsed message "Bad input" becomes "Bad
                    // inputException - The remote server returned an error: (400) Bad Request."
                    apiResponse.Message += "Exception - " + ex.Message;
                    apiResponse.DetailedMessage = "Stack Trace - " + ex.StackTrace;
                }

                
            }
            // When nothing usable came back, the request content is reused: Object gets it only if
            // its runtime type is a TResponse, otherwise null, and Argument holds the request
            // JSON, so the log shows what was sent.
            if (apiResponse.Object == null || string.IsNullOrEmpty(apiResponse.Argument)) //exception
            {
                if (request.Content != null)
                {
                    apiResponse.Object = request.Content as TResponse;
                    apiResponse.Argument = ToJson(request.Content);
                }
                else apiResponse.Argument = string.Empty;
            }

            return apiResponse;
        }

        /// <summary>
        /// Escapes each key and value with Uri.EscapeDataString and joins the pairs with '&amp;' in
        /// dictionary order. For example {"a b":"x&amp;y"} gives "a%20b=x%26y". An empty dictionary
        /// gives an empty string.
        /// </summary>
        private string ToQueryString(Dictionary<string, object> parameters)
        {
            var result = new StringBuilder();

            foreach (KeyValuePair<string, object> entry in parameters)
            {
                if (result.Length > 0)
                {
                    result.Append("&");
                }

                var encodedKey = Uri.EscapeDataString(entry.Key);
                var encodedValue = Uri.EscapeDataString(entry.Value.ToString());

                result.Append(encodedKey + "=" + encodedValue);
            }

            return result.ToString();
        }

        /// <summary>
        /// Copies the numeric status (404 becomes "404"), the status text and the receive time,
        /// then reads the whole body as UTF-8. An empty body returns with Object null, and Send
        /// then falls back to the request content.
        /// </summary>
        private WebApiResponse<TResponse> RenderResponse<TResponse>(ref HttpWebResponse httpResponse)
            where TResponse : class
        {
            WebApiResponse<TResponse> apiResponse = new WebApiResponse<TResponse>();

            apiResponse.StatusCode = ((int)httpResponse.StatusCode).ToString();
            apiResponse.Status = httpResponse.StatusDescription;
            apiResponse.ResponseOn = DateTime.Now;

            string result = string.Empty;
            using (var readStream = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8))
            {
                result = readStream.ReadToEnd();
            }

            if (string.IsNullOrEmpty(result)) return apiResponse;
            try
            {
                var obj = JsonConvert.DeserializeObject(result);
                // A top-level JSON object with an "error" key counts as an error even on HTTP 200.
                // {"error":{"message":"x"}} gives "x", and {"error":"bad"} gives "bad". A JSON
                // array is not a JObject and takes the else branch.
                if (obj is JObject && ((JObject)obj).ContainsKey("error"))
                {
                    apiResponse.Errored = true;
                    JToken _element = ((JObject)obj)["error"];
                    apiResponse.Message = (_element is JObject && _element["message"] != null) ? _element["message"].ToString() : _element.ToString();
                }
                else
                {
                    if (obj is JObject && ((JObject)obj).ContainsKey("message"))
                        apiResponse.Message = ((JObject)obj)["message"].ToString();

                    // The body is deserialized into TResponse and Argument is re-serialized from
                    // that typed object, so fields TResponse lacks do not appear in Argument.
                    TResponse objT = JsonConvert.DeserializeObject<TResponse>(result);

                    apiResponse.Object = objT;
                    apiResponse.Argument = (apiResponse.Object != null) ? ToJson(apiResponse.Object) : string.Empty;
                }
            }
            catch (JsonException ex)
            {
                // Non-JSON bodies, such as an HTML error page, become the message as raw text.
                apiResponse.Errored = true;
                apiResponse.Message = result;
            }

            return apiResponse;
        }

        /// <summary>
        /// Any serializer failure is replaced by a fixed message, and the original exception is not
        /// attached to it.
        /// </summary>
        private string ToJson(object obj)
        {
            try
            {
                string json = JsonConvert.SerializeObject(obj);

                return json;
            }
            catch (Exception)
            {
                throw new Exception("Unable to convert object to JSON since the object being passed is not serializable.");
            }
        }


        /// <summary>
        /// Builds a text dump of the method, URI and headers, plus an optional body, and appends it
        /// to the file named by DebugFilePath, creating the file if it is missing. Each entry is
        /// preceded by a local timestamp line.
        /// </summary>
        private void LogHttpWebRequest(HttpWebRequest request, string body = null)
        {
            if (request == null) return;

            var sb = new StringBuilder();
            sb.AppendLine("====== HTTP REQUEST LOG ======");
            sb.AppendLine($"{request.Method} {request.RequestUri}");

            foreach (string key in request.Headers)
            {
                // The Authorization value and any CustomHeader key value are masked.
                bool masked = string.Equals(key, "Authorization", StringComparison.OrdinalIgnoreCase)
                    || Client.Exists(c => c.Authorization != null && c.Authorization.AuthMethod == WebApiAuthMethod.CustomHeader && string.Equals(c.Authorization.Credentials["KEYNAME"].ToString(), key, StringComparison.OrdinalIgnoreCase));
                // A masked header is written as "Authorization: ***". CustomHeader names are
                // checked against every client of this adapter, ignoring case.
                string headerValue = masked ? "***" : request.Headers[key];
                sb.AppendLine($"{key}: {headerValue}");
            }

            if (!string.IsNullOrEmpty(body))
            {
                sb.AppendLine("\nBODY:");
                sb.AppendLine(body);
            }

            sb.AppendLine("==============================");
            if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
            {
                string LogPath = ConfigurationManager.AppSettings["DebugFilePath"].Trim();
                using (StreamWriter w = File.AppendText(LogPath))
                {
                    w.WriteLine(DateTime.Now.ToString() + " >> ");
                    w.WriteLine(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Reads the secret "iras-credential" with DefaultAzureCredential from the vault named by
        /// IRAS_KV_NAME, or from the built-in default vault when that setting is absent. The secret
        /// must be four ';'-separated fields: tenant id, client id, client secret and scope.
        /// "t;c;s;sc" works, while any other count, for instance from a ';' inside the secret,
        /// throws.
        /// </summary>
        private string GetTokenClientCredential(string clientName, string apiName)
        {
            string accessToken = string.Empty;
            var client = new SecretClient(new Uri("https://payroll-vault.example/"), new DefaultAzureCredential());
            if (ConfigurationManager.AppSettings["IRAS_KV_NAME"] != null)
            {
                client = new SecretClient(new Uri("https://"+ ConfigurationManager.AppSettings["IRAS_KV_NAME"].ToString() + ".vault.azure.net/"), new DefaultAzureCredential());
            }
            // Define the name of the secret to consume
            string secretName = "iras-credential";

            // Retrieve the secret from the Key Vault
            var secret = client.GetSecret(secretName).Value;

            //convert the string to array of string
            string[] parts = secret.Value.Split(';');

            if (parts.Length == 4)
            {
                // Extract each value from the array
                string tenantId = parts[0];
                string clientId = parts[1];
                string clientSecret = parts[2];
                string scope = parts[3];

                // Construct the credential object
                var credential = new ClientSecretCredential(tenantId, clientId, clientSecret);

                // Generate bearer token with specified scopes
                var tokenRequestContext = new TokenRequestContext(new[] { scope });
                // Requests a token synchronously for the single scope read from the secret; only
                // the token string is kept, not its expiry.
                var bearerToken = credential.GetToken(tokenRequestContext);

                accessToken = bearerToken.Token;
            }
            else
            {
                throw new Exception("Key Vault not set secret properly.");
            }

            return accessToken;
        }

        /// <summary>
        /// Takes CLIENT_SECRET from the first credential row, trims it, decrypts it with
        /// EncryptUtil.AesDecrypt, and signs a token with fixed subject "USER", role "Appuser", a
        /// fixed issuer and audience, and a 60-minute lifetime. Returns null when no row exists.
        /// </summary>
        private string GetJWTCredential(string clientName, string apiName)
        {
            IRASAdapter adapter = new IRASAdapter();
            DataTable dt = adapter.GetCredentialFromWebApi(dbconn, apiName,clientName);
            if (dt == null||dt.Rows.Count == 0) return null;
            string value = dt.Rows[0]["CLIENT_SECRET"].ToString().Trim();
            string secretKey = string.Empty;
            try
            {
                secretKey = EncryptUtil.AesDecrypt(value);
            }
            catch (Exception ex)
            {
                // The decrypt error text is appended directly after the fixed prefix, with no
                // separator.
                throw new Exception("JWT key not setup properly" + ex.Message);
            }
            var jwt = new JwtSettings
            {
                SecretKey = secretKey,
                Issuer = "Sample Vendor IRASApis",
                Audience = "ApiUsers",
                ExpiryMinutes = 60
            };

            // 1. Generate token
            string token = GenerateJWTToken("USER", "Appuser", jwt);
            
            return token;
            
        }
        /// <summary>
        /// Rejects keys under 16 UTF-8 bytes, so 15 ASCII characters fail. It base64url-encodes the
        /// header and claims JSON and appends an HMAC-SHA256 signature over "header.payload". With
        /// ExpiryMinutes 60, exp is about iat + 3600. UtcNow is read separately for exp, iat and
        /// nbf, so they can differ by a second.
        /// </summary>
        private string GenerateJWTToken(string username, string role, JwtSettings jwt)
        {
            if (string.IsNullOrEmpty(jwt.SecretKey) || Encoding.UTF8.GetByteCount(jwt.SecretKey) < 16)
                throw new Exception("SecretKey must be at least 16 bytes (128 bits).");
            // 1. Header
            var header = new
            {
                alg = "HS256",
                typ = "JWT"
            };

            // 2. Payload (claims)
            var payload = new
            {
                sub = username,          // Subject: username
                role = role,             // Custom claim: role
                iss = jwt.Issuer,        // Issuer
                aud = jwt.Audience,      // Audience
                exp = GetUnixTimestamp(DateTime.UtcNow.AddMinutes(jwt.ExpiryMinutes)), // Expiration
                iat = GetUnixTimestamp(DateTime.UtcNow), // Issued At
                nbf = GetUnixTimestamp(DateTime.UtcNow)  // Not Before
            };

            // Serialize header and payload
            string headerJson = _serializer.Serialize(header);
            string payloadJson = _serializer.Serialize(payload);

            // Base64Url encode header and payload
            string headerBase64 = Base64UrlEncode(Encoding.UTF8.GetBytes(headerJson));
            string payloadBase64 = Base64UrlEncode(Encoding.UTF8.GetBytes(payloadJson));

            // Create signature
            string unsignedToken = headerBase64 + "." + payloadBase64;

            // The signature covers the exact encoded text of header and payload, so any change to
            // the serialized claims changes the signature.
            byte[] signature = Sign(unsignedToken, jwt.SecretKey);
            string signatureBase64 = Base64UrlEncode(signature);

            // Return JWT: header.payload.signature
            return $"{unsignedToken}.{signatureBase64}";
        }

        /// <summary>
        /// The key is the UTF-8 bytes of the secret text, and the HMAC instance is disposed after
        /// one hash.
        /// </summary>
        private byte[] Sign(string data, string secret)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            {
                return hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
            }
        }

        /// <summary>
        /// Produces unpadded URL-safe base64: bytes {0xFB,0xFF} give "+/8=" in standard base64 and
        /// "-_8" here.
        /// </summary>
        private string Base64UrlEncode(byte[] input)
        {
            return Convert.ToBase64String(input)
                .TrimEnd('=')
                .Replace('+', '-')
                .Replace('/', '_');
        }

        /// <summary>
        /// Returns whole seconds since the Unix epoch, truncated; 1970-01-01 00:01:30 UTC gives 90.
        /// The input is subtracted as is, so it must already be UTC, which the callers' UtcNow
        /// values are.
        /// </summary>
        private long GetUnixTimestamp(DateTime date)
        {
            return (long)(date - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
        #endregion
    }
}
