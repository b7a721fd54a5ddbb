/*
 * Loads one client's Web API endpoints from the database when constructed, then sends HTTP
 * requests to them by API name and writes a status row for some calls. The constructor stores the
 * run details and calls GetClientInfo, which turns each returned row into a WebAPIClient with its
 * URL, allowed methods and credentials. SendRequest finds the client by name, builds a
 * WebApiRequest and passes it to Send. Send builds the HttpWebRequest, adds the auth header,
 * writes the body, and hands the reply, or the error reply, to RenderResponse. SendRequest then
 * calls LogStatus. The same DbConnect serves both the lookup and the logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Data;
using System.IO;

using Newtonsoft.Json;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The client list is filled only in the constructor, so SendRequest can reach only the APIs
    /// that were in the database at construction time.
    /// </summary>
    public class WebAPIAdapter
    {
        /// <summary>
        /// Holds the enum member name, for example WebApiType.ePAYROLL becomes "ePAYROLL", and is
        /// used both as the lookup key in GetInfo and as the type written into each status row.
        /// </summary>
        protected string Type { get; private set; }
        protected DbConnect dbconn { get; set; }
        /// <summary>
        /// LogStatus reads Token.User.UserID for every status row, so the token must carry a user.
        /// </summary>
        protected AccessToken Token { get; private set; }

        // Run details
        protected string Period { get; set; }
        /// <summary>
        /// Period and Cycle default to empty strings and are copied unchanged into each status row.
        /// </summary>
        protected string Cycle { get; set; }

        /// <summary>
        /// One entry per database row; SendRequest takes the first entry whose ApiName matches, so
        /// a later row with the same name is never used.
        /// </summary>
        private List<WebAPIClient> Client { get; set; }

        public WebAPIAdapter(string clientName, DbConnect dbconn, AccessToken token, string period = "", string cycle = "", WebApiType type = WebApiType.ePAYROLL)
        {
            this.Period = period;
            this.Cycle = cycle;

            this.Type = type.ToString();
            this.dbconn = dbconn;
            this.Token = token;

            // Runs last because it needs Type and dbconn already set; it throws when no rows are
            // found, so a constructed adapter always holds at least one client.
            GetClientInfo(clientName);
        }

        private void GetClientInfo(string clientName)
        {
            if (Client == null) Client = new List<WebAPIClient>();

            bool openNewConn = false;
            try
            {
                WebAPIDAL webAPIDAL = new WebAPIDAL(dbconn);

                DataTable clientInfo = webAPIDAL.GetInfo(Type, clientName, dbconn);
                if (clientInfo != null && clientInfo.Rows.Count > 0)
                {
                    foreach (DataRow info in clientInfo.Rows)
                    {
                        string url = info["URL"].ToString();
                        string apiName = info["API_NAME"].ToString();

                        List<string> requestMethods = new List<string>();
                        // API_METHODS is a comma-separated list, so "GET,POST" gives two entries;
                        // each part must name a WebApiRequestMethod member, or Enum.Parse throws
                        // and the catch below rethrows it.
                        requestMethods.AddRange(info["API_METHODS"].ToString().Split(',').ToList());

                        List<WebApiRequestMethod> lstRequestMethods = requestMethods.Select(x => (WebApiRequestMethod)Enum.Parse(typeof(WebApiRequestMethod), x)).ToList();

                        // On an unrecognised AUTH_METHOD, TryParse leaves authType at the enum's
                        // default value instead of failing.
                        Enum.TryParse(info["AUTH_METHOD"].ToString(), out WebApiAuthMethod authType);

                        WebAPIClient client = new WebAPIClient(clientName, apiName, url, lstRequestMethods);
                        WebApiAuth auth = new WebApiAuth(authType);

                        // Each case copies only the columns its method needs, under the same keys
                        // that Send reads back when it builds the header.
                        switch (authType)
                        {
                            case WebApiAuthMethod.BASIC:

                                auth.SetCredentials("USERNAME", info["USERNAME"].ToString());
                                auth.SetCredentials("PASSWORD", info["PASSWORD"].ToString());

                                break;
                            case WebApiAuthMethod.APIKEY:

                                auth.SetCredentials("APITOKEN", info["APITOKEN"].ToString());

                                break;
                            case WebApiAuthMethod.CUSTOM:

                                auth.SetCredentials("KEYNAME", info["KEYNAME"].ToString());
                                auth.SetCredentials("KEYVALUE", info["KEYVALUE"].ToString());

                                break;
                        }

                        client.SetAuthorization(auth);
                        Client.Add(client);
                    }
                }

                // Also covers a null or empty table; this exception is itself caught and rewrapped
                // by the catch below.
                if (Client == null || Client.Count == 0) throw new Exception("No Web API client [" + clientName + "] info found. Please contact` system administrator for further assistance.");
            }
            catch (Exception ex)
            {
                // Keeps the message and nests the original as the inner exception.
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                if (openNewConn == true && dbconn != null)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// The given headers and params replace the request's dictionaries only when they are not
        /// null; params are used only for GET.
        /// </summary>
        public WebApiResponse<TResponse> SendRequest<TObject, TResponse>(string apiName, WebApiRequestMethod httpMethod, TObject bodyContent = null, WebApiContentType contentType = WebApiContentType.JSON, Dictionary<string, object> headers = null, Dictionary<string, object> param = null)
            where TObject : class
            where TResponse : class
        {
            WebAPIClient currClient = null;

            // An unknown API name throws here, before any HTTP call is made.
            if (Client.Exists(c => c.ApiName == apiName))
            {
                currClient = Client.Find(c => c.ApiName == apiName);
            }
            else
            {
                throw new Exception("No Web API Name [" + apiName + "] found. Please contact` system administrator for further assistance.");
            }

            WebApiRequest<TObject> request = new WebApiRequest<TObject>(currClient.URL, httpMethod, currClient.Authorization);
            if (bodyContent != null) request.SetContent(bodyContent, contentType);

            if (param != null) request.Params = param;
            if (headers != null) request.Headers = headers;

            WebApiResponse<TResponse> response = Send<TObject, TResponse>(request);

            // Every non-GET call is logged; a GET is logged only when Errored is set. For example,
            // a GET that returns 200 is not logged, but a GET that returns 404 reaches the
            // WebException path in Send and is logged.
            if (httpMethod != WebApiRequestMethod.GET || response.Errored)
            {
                WebAPIStatus status = LogStatus(request, response, currClient);
            }

            return response;
        }

        private WebAPIStatus LogStatus<TObject, TResponse>(WebApiRequest<TObject> request, WebApiResponse<TResponse> response, WebAPIClient client)
            where TObject : class
            where TResponse : class
        {
            string responseJSON = response.Object != null ? ToJson(response.Object) : string.Empty;
            // Both sides are serialized for the status row, or left empty when absent; a
            // StatusCode of null, as when no HTTP reply arrived, is recorded as "500".
            string requestJSON = request.Content != null ? ToJson(request.Content) : string.Empty;

            // Assign new object
            WebAPIStatus apiStatus = new WebAPIStatus(
                Type, client.ClientName, client.ApiName, response.StatusCode ?? "500", response.Status, response.Message,
                response.DetailedMessage, requestJSON, responseJSON, request.TriggerOn, response.ResponseOn,
                response.IsTimeOut, response.IsRetriggeredRequired, this.Period, this.Cycle, Token.User.UserID);

            bool openNewConn = false;
            try
            {
                WebAPIStatusDAL dal = new WebAPIStatusDAL(dbconn);
                // An insert failure surfaces as an exception, so SendRequest throws even after the
                // HTTP call has finished.
                bool result = dal.Insert(apiStatus, dbconn);

                return apiStatus;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                if (openNewConn == true && dbconn != null)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        private WebApiResponse<TResponse> Send<TObject, TResponse>(WebApiRequest<TObject> request)
            where TObject : class
            where TResponse : class
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            // This empty response is what is returned when a WebException carries no server reply.
            WebApiResponse<TResponse> apiResponse = new WebApiResponse<TResponse>();
            try
            {
                string queryString = "";
                // Query parameters are appended only for GET. "host/api" becomes "host/api?a=1",
                // "host/api?x=2" becomes "host/api?x=2&a=1", and a URL ending in "?" or "&" gets
                // the pairs directly.
                if (request.Method == "GET")
                {
                    if (!request.URL.Contains('?'))
                    {
                        queryString = "?";
                    }
                    else if (!request.URL.EndsWith("?") && !request.URL.EndsWith("&"))
                    {
                        queryString = "&";
                    }
                    queryString += ToQueryString(request.Params);
                }

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(request.URL + queryString);
                req.ContentType = request.ContentType;
                req.Method = request.Method;

                // Access Key
                switch (request.Authorization.AuthMethod)
                {
                    // Base64 of "user:password" using Encoding.Default; for example "u" and "p"
                    // give "u:p", which gives the header value "Basic dTpw".
                    case WebApiAuthMethod.BASIC:

                        req.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(request.Authorization.Credentials["USERNAME"].ToString() + ":" + request.Authorization.Credentials["PASSWORD"].ToString()));

                        break;
                    case WebApiAuthMethod.APIKEY:

                        // The stored token becomes the whole Authorization value, with no scheme
                        // prefix added.
                        req.Headers["Authorization"] = request.Authorization.Credentials["APITOKEN"].ToString();

                        break;
                    case WebApiAuthMethod.CUSTOM:

                        // The header name itself comes from KEYNAME, so any header can carry the
                        // key.
                        req.Headers[request.Authorization.Credentials["KEYNAME"].ToString()] = request.Authorization.Credentials["KEYVALUE"].ToString();

                        break;
                }

                // Stamped before the body is written and logged as the request time.
                request.TriggerOn = DateTime.Now;
                // A body is written for POST, and for PUT or PATCH when content is set. Content set
                // on any other method is serialized for the log but never sent.
                if (request.Method == "POST" || ((request.Method == "PUT" || request.Method == "PATCH") && request.Content != null))
                {
                    // For a POST with no content, ToJson(null) yields the text "null", which is
                    // sent as the body.
                    string json = ToJson(request.Content);
                    using (var streamWriter = new StreamWriter(req.GetRequestStream()))
                    {
                        streamWriter.Write(json);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                }
                string strResponse = string.Empty;

                // Get response and render it into TResponse

                var httpResponse = (HttpWebResponse)req.GetResponse();
                req.Timeout = 30000;
                // A success status lands here; RenderResponse reads and parses the body.
                apiResponse = RenderResponse<TResponse>(ref httpResponse);
            }
            catch (WebException ex)
            {
                // HttpWebRequest raises WebException for error statuses such as 404 or 500;
                // ex.Response still holds the server's reply, so its status and body are parsed
                // the same way.
                string strResponse = string.Empty;
                if (ex.Response != null)
                {
                    HttpWebResponse wResponse = (HttpWebResponse)ex.Response;
                    apiResponse = RenderResponse<TResponse>(ref wResponse);
                }

                apiResponse.Errored = true;
                // A timeout is marked as not to be retried, and a connection failure as needing a
                // retry; other failure statuses leave IsRetriggeredRequired at its default.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    apiResponse.IsTimeOut = true;
                    apiResponse.IsRetriggeredRequired = false;
                }

                if (ex.Status == WebExceptionStatus.ConnectFailure) apiResponse.IsRetriggeredRequired = true;

                if (!string.IsNullOrEmpty(ex.Message))
                {
                    // Appended directly after any message parsed from the error body, with no
                    // separator between them.
                    apiResponse.Message = apiResponse.Message + "Exception - " + ex.Message;
                    apiResponse.DetailedMessage = "Stack Trace - " + ex.StackTrace;
                }
            }

            // When no object was parsed, the request content is cast with "as" to TResponse. This
            // gives null when the types differ. Argument becomes the request JSON, so a logged
            // response may echo the request.
            if (apiResponse.Object == null || string.IsNullOrEmpty(apiResponse.Argument))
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
        /// Keys and values are escaped with Uri.EscapeDataString, so {"a b": 1, "c": "x&amp;y"}
        /// gives "a%20b=1&amp;c=x%26y"; every value must be non-null for ToString.
        /// </summary>
        private string ToQueryString(Dictionary<string, object> parameters)
        {
            var queryString = new StringBuilder();

            foreach (var param in parameters)
            {
                if (queryString.Length > 0)
                {
                    queryString.Append("&");
                }

                string key = Uri.EscapeDataString(param.Key);
                string value = Uri.EscapeDataString(param.Value.ToString());

                queryString.Append(key + "=" + value);
            }

            return queryString.ToString();
        }

        private WebApiResponse<TResponse> RenderResponse<TResponse>(ref HttpWebResponse httpResponse) where TResponse : class
        {
            WebApiResponse<TResponse> apiResponse = new WebApiResponse<TResponse>();

            // The numeric code as text, for example HttpStatusCode.OK gives "200".
            apiResponse.StatusCode = ((int)httpResponse.StatusCode).ToString();
            apiResponse.Status = httpResponse.StatusDescription;

            apiResponse.ResponseOn = DateTime.Now;

            string strResponse = string.Empty;
            // Decoded as UTF-8 whatever charset the response declares.
            using (var streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8))
            {
                strResponse = streamReader.ReadToEnd();
            }

            // An empty body leaves Object null and Argument empty, so Send falls back to the
            // request content.
            if (string.IsNullOrEmpty(strResponse)) return apiResponse;

            dynamic r;
            try
            {
                // Text that is not JSON marks the response as errored, with Object left null.
                r = Newtonsoft.Json.JsonConvert.DeserializeObject(strResponse);
            }
            catch (JsonException)
            {
                apiResponse.Errored = true;
                return apiResponse;
            }

            // Only a top-level JSON object is checked for "error" or "message"; a top-level array
            // goes straight to typed deserialization.
            if (r is Newtonsoft.Json.Linq.JObject && r.ContainsKey("error"))
            {
                apiResponse.Errored = true;

                dynamic errResponse = r["error"];
                apiResponse.Message = errResponse["message"].ToString();
            }
            else
            {
                // Message Can be exist if Thirdparty use for increase/descrease/validate the value
                if (r is Newtonsoft.Json.Linq.JObject && r.ContainsKey("message")) apiResponse.Message = r["message"].ToString();

                // The body is parsed a second time into TResponse, and Argument is re-serialized
                // from that object, so it holds only the members TResponse maps.
                TResponse obj = JsonConvert.DeserializeObject<TResponse>(strResponse);

                apiResponse.Object = obj;
                apiResponse.Argument = apiResponse.Object != null ? ToJson(apiResponse.Object) : string.Empty;
            }

            return apiResponse;
        }

        /// <summary>
        /// Any serialization failure is replaced by one generic message, and the original exception
        /// is not kept.
        /// </summary>
        private string ToJson(Object obj)
        {
            try
            {
                string result = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
                return result;
            }
            catch (Exception)
            {
                throw new Exception("Unable to convert object to JSON since the object being passed is not serializable.");
            }
        }
    }
}
