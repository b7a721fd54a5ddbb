/*
 * Posts one JSON batch to the IRAS web API and records the outcome on the batch header. callWebAPI
 * sends the request with the client id and secret headers, plus an access token for CorpPass
 * submissions. It then reads the JSON reply, picks a status code and an error text out of it, and
 * builds a multi-line report. That report and the status are written back through
 * IrasApiDAL.UpdateHeader on both the success path and the WebException path. The caller's IsFail
 * flag is raised on any failing status.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class IrasApiBAL : BaseBAL, EpayrollServiceLibrary.IIrasApiBAL
    {
        /// <summary>
        /// Returns a two-item list: the status code at index 0 and the report text at index 1.
        /// MainStatusCode and IsFail are passed by reference so the caller sees them. Only
        /// WebException is caught here, so any other exception leaves the method before the header
        /// is updated.
        /// </summary>
        public List<string> callWebAPI(string jsonData, string url, string ApiClientId, string ApiSecret, IrasApi obj, DbConnect dbconn, bool IsCorpPassSubmit,
             ref string MainStatusCode, ref string IsFail, string Proxyurl = null)
        {
            List<string> result = new List<string>();
            string responseText = string.Empty;
            // Resets the status at the start of each call, so a code from an earlier batch cannot
            // carry over into this one.
            MainStatusCode = string.Empty;
            ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)Delegate.Combine(ServicePointManager.ServerCertificateValidationCallback, (RemoteCertificateValidationCallback)((object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None));
            // ServicePointManager settings are process-wide, so this forces TLS 1.2 for every
            // later HttpWebRequest in the application, not just this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            try
            {
                IrasApiDAL irasApiDAL = new IrasApiDAL();

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = "application/json;";
                request.Method = "POST";
                // The proxy is used only when a non-blank URL is passed in. Credentials are
                // attached only when the batch object supplies both a proxy user and a password.
                if (Proxyurl != null && Proxyurl.ToString().Trim() != string.Empty)
                {
                    WebProxy proxy = new WebProxy(Proxyurl);
                    if (obj.ProxyUser != string.Empty && obj.ProxyPassword != string.Empty)
                    {
                        proxy.Credentials = new NetworkCredential(obj.ProxyUser, obj.ProxyPassword);
                    }
                    request.Proxy = proxy;
                }
                request.Headers["x-ibm-client-id"] = ApiClientId;
                request.Headers["x-ibm-client-secret"] = ApiSecret;
                // CorpPass submissions also carry the access token stored on the batch object.
                // Other submissions rely on the client id and secret alone.
                if (IsCorpPassSubmit) request.Headers["access_token"] = obj.CorpassAccessToken;

                using (var writer = new StreamWriter(request.GetRequestStream()))
                {
                    writer.Write(jsonData);
                    writer.Flush();
                    writer.Close();
                }

                // GetResponse throws a WebException for connection failures and for error HTTP
                // statuses, so those replies are handled in the catch block below.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    responseText = reader.ReadToEnd();
                }

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // DeserializeObject yields a dictionary for a JSON object, so the dynamic
                // ContainsKey and indexer calls below resolve against its keys at runtime.
                dynamic responseObj = serializer.DeserializeObject(responseText);

                string errorMessage = string.Empty;
                string output = string.Empty;
                // Each later key overrides the earlier ones: returnCode, then statusCode, then
                // output. For example, a reply with returnCode "10" and statusCode "400" leaves
                // MainStatusCode as "400".
                if (responseObj.ContainsKey("returnCode"))
                {
                    MainStatusCode = responseObj["returnCode"];
                }
                // Info.message supplies the error text, but a top-level msgError replaces it when
                // both are present.
                if (responseObj.ContainsKey("Info"))
                {
                    var info = responseObj["Info"];
                    if (info.ContainsKey("message"))
                    {
                        errorMessage = info["message"];
                    }
                }
                if (responseObj.ContainsKey("statusCode"))
                {
                    MainStatusCode = responseObj["statusCode"];
                }
                if (responseObj.ContainsKey("msgError"))
                {
                    errorMessage = responseObj["msgError"];
                }
                if (responseObj.ContainsKey("output"))
                {
                    MainStatusCode = responseObj["output"];
                }

                // responseText is reused here: the raw reply has already been parsed, so the
                // variable now holds the report that is stored on the header.
                responseText = "API Provider: IRAS\r\n";
                responseText = responseText + "Status Code: " + MainStatusCode + "\r\n";
                responseText = responseText + "Status Message: " + GetRemarksByStatusCode(MainStatusCode) + "\r\n";
                responseText = responseText + "Batch: " + obj.BATCH.ToString() + "\r\n";

                responseText = responseText + "Error: " + errorMessage + "\r\n";
                responseText = responseText + "Output: " + output + "\r\n";
                responseText += "\r\nDetail Message\r\n--------------------\r\n";

                responseText = responseText + ConvertHumanReadableMessage(serializer, responseObj, responseText);
                obj.IRAS_STATUSCODE = MainStatusCode;
                // Only "200" and "10" count as success. Any other code, such as "400" or an empty
                // string when none of the keys were present, marks this batch's SUB_STATUS as "F"
                // and raises IsFail.
                if (MainStatusCode != "200" && MainStatusCode != "10") obj.SUB_STATUS = "F";
                // IsFail is shared across calls and only ever set to "T", so one failed batch
                // keeps the whole run flagged.
                if (IsFail != "T" && (MainStatusCode != "200" && MainStatusCode != "10")) IsFail = "T";

                obj.IRAS_MESSAGE = responseText;
                // Saves the status code, the report and the sub-status set above to the batch
                // header before the result is returned.
                irasApiDAL.UpdateHeader(obj, dbconn);

                result.Add(MainStatusCode);
                result.Add(responseText);
            }
            catch (WebException ex)
            {
                string exceptionMessage = string.Empty;
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    exceptionMessage = "Exception - " + ex.Message;
                }
                // ex.Response is null for connection-level failures, such as DNS or TLS errors. In
                // that case only the "Exception - " text is stored.
                if (ex.Response != null)
                {
                    var errorStream = ex.Response.GetResponseStream();
                    var errorReader = new StreamReader(errorStream, Encoding.UTF8);
                    string errorText = errorReader.ReadToEnd();
                    if (errorText != string.Empty)
                    {
                        var errorSerializer = new JavaScriptSerializer();
                        dynamic errorObj = null;
                        try
                        {
                            errorObj = errorSerializer.DeserializeObject(errorText.ToString());
                        }
                        catch (ArgumentException)
                        {
                            // A body that is not JSON, such as an HTML error page, leaves errorObj null
                            // so only the exception text is stored.
                            errorObj = null;
                        }
                        if (errorObj != null)
                        {
                            string errorDetail = string.Empty;
                            string errorOutput = string.Empty;
                            // Applies the same key precedence as the success path, so error bodies
                            // are read the same way as normal replies.
                            if (errorObj.ContainsKey("returnCode"))
                            {
                                MainStatusCode = errorObj["returnCode"];
                            }
                            if (errorObj.ContainsKey("Info"))
                            {
                                var errorInfo = errorObj["Info"];
                                if (errorInfo.ContainsKey("message"))
                                {
                                    errorDetail = errorInfo["message"];
                                }
                            }
                            if (errorObj.ContainsKey("statusCode"))
                            {
                                MainStatusCode = errorObj["statusCode"];
                            }
                            if (errorObj.ContainsKey("msgError"))
                            {
                                errorDetail = errorObj["msgError"];
                            }
                            if (errorObj.ContainsKey("output"))
                            {
                                MainStatusCode = errorObj["output"];
                            }
                            // IRAS_STATUSCODE is updated only when the error body parsed as JSON.
                            // Otherwise it keeps whatever value the batch object already held.
                            obj.IRAS_STATUSCODE = MainStatusCode;
                            exceptionMessage += "API Provider: IRAS\r\n";
                            exceptionMessage = exceptionMessage + "Status Code: " + MainStatusCode + "\r\n";
                            exceptionMessage = exceptionMessage + "Status Message: " + GetRemarksByStatusCode(MainStatusCode) + "\r\n";
                            exceptionMessage = exceptionMessage + "Batch: " + obj.BATCH.ToString() + "\r\n";

                            exceptionMessage = exceptionMessage + "Error: " + errorDetail + "\r\n";
                            exceptionMessage = exceptionMessage + "Output: " + errorOutput + "\r\n";
                            exceptionMessage += "\r\nDetail Message\r\n--------------------\r\n";
                            exceptionMessage = exceptionMessage + ConvertHumanReadableMessage(errorSerializer, errorObj, responseText);
                        }
                    }
                }

                IrasApiDAL errorDAL = new IrasApiDAL();
                // Any WebException fails the batch and the run, whatever status code the error
                // body carried.
                obj.SUB_STATUS = "F";
                IsFail = "T";
                obj.IRAS_MESSAGE = exceptionMessage;
                errorDAL.UpdateHeader(obj, dbconn);

                // Index 0 comes from obj.IRAS_STATUSCODE rather than MainStatusCode, so an
                // unparsed error body returns the value the object held before this call.
                result.Add(obj.IRAS_STATUSCODE);
                result.Add(exceptionMessage);
            }

            return result;
        }
    }
}
