/*
 * Sends one JSON payload as an HTTPS POST to an endpoint whose URL, bearer token, API key and
 * optional proxy come from the param dictionary. It parses the JSON reply, which may come from a
 * normal response or from the body of a failed one, and takes a status code and a message from it.
 * From these it builds a readable report, stores the status and report on obj, and saves obj
 * through IrasApiDAL.UpdateHeader. The caller shares MainStatusCode and IsFail by ref. Once IsFail
 * is "T" it stays "T" across calls, so a batch loop can tell that any item failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web.Script.Serialization;
using System.Net.Http;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class IrasApiBAL : BaseBAL, EpayrollServiceLibrary.IIrasApiBAL
    {
        /// <summary>
        /// Returns a two-item list: the status code, then the report text. The param dictionary
        /// must contain the keys url, auth, apiid, proxyUrl, proxyUser and proxyPassword. A missing
        /// key throws KeyNotFoundException, which this method does not catch.
        /// </summary>
        private List<string> CallApexApi(string jsonData, Dictionary<string, string> param, ePayroll.BO.IrasApi obj, ref string MainStatusCode, ref string IsFail)
        {
            var result = new List<string>();

            var readText = string.Empty;

            // This setting is process-wide, so it affects every later ServicePointManager-based
            // connection in the application, not only this request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            #region "API call per individual"

            try
            {
                // Create a request using the URL that can receive a post
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(param["url"]);
                //Set the Method property of the request to POST.
                httpRequest.ContentType = "application/json;";
                httpRequest.Method = "POST";
                httpRequest.Headers["Authorization"] = "Bearer " + param["auth"];
                httpRequest.Headers["x-apex-apikey"] = param["apiid"];

                string proxyUrl = param["proxyUrl"];
                string proxyUser = param["proxyUser"];
                string proxyPassword = param["proxyPassword"];

                // A proxy is used only when proxyUrl is non-blank. Credentials are attached only
                // when both the user and the password are non-empty.
                if (proxyUrl != null)
                {
                    if (proxyUrl.ToString().Trim() != string.Empty)
                    {
                        var proxy = new WebProxy(proxyUrl);
                        if (proxyUser != string.Empty && proxyPassword != string.Empty)
                            proxy.Credentials = new NetworkCredential(proxyUser, proxyPassword);
                        httpRequest.Proxy = proxy;
                    }
                }

                // The whole body must be written before GetResponse. A non-success HTTP status
                // makes GetResponse throw WebException, and that sends control to the error path
                // below.
                using (var requestStream = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    requestStream.Write(jsonData);
                    requestStream.Flush();
                    requestStream.Close();
                }

                HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();

                // wrap response stream in a using block, since it implements IDisposable
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    readText = streamReader.ReadToEnd();
                }
                var serializer = new JavaScriptSerializer();
                // For a JSON object, DeserializeObject returns a string-keyed dictionary, which is
                // why ContainsKey and indexing work on res. The matched values are assigned to
                // strings, so they must be JSON strings. A numeric value fails at runtime and is
                // not caught here.
                dynamic res = serializer.DeserializeObject(readText);

                var message = string.Empty;
                var output = string.Empty;

                // Status keys are checked in the order returnCode, statusCode, output, and the
                // last one present wins. For example, a reply with returnCode "10" and statusCode
                // "200" ends with "200". If none is present, MainStatusCode keeps the value the
                // caller passed in.
                if (res.ContainsKey("returnCode"))
                {
                    MainStatusCode = res["returnCode"];
                }

                if (res.ContainsKey("Info"))
                {
                    if (res["Info"].ContainsKey("message"))
                    {
                        message = res["Info"]["message"];
                    }
                }

                if (res.ContainsKey("statusCode"))
                {
                    MainStatusCode = res["statusCode"];
                }

                // If both are present, msgError replaces Info.message.
                if (res.ContainsKey("msgError"))
                {
                    message = res["msgError"];
                }

                if (res.ContainsKey("output"))
                {
                    MainStatusCode = res["output"];
                }

                // The raw JSON text is dropped at this point. The detail section below is built
                // from the parsed object res instead.
                readText = "API Provider: APEX\r\n" +
                            "Status Code: " + MainStatusCode + "\r\n" +
                            "Status Message: " + GetRemarksByStatusCode(MainStatusCode) + "\r\n" +
                            "Batch: " + obj.BATCH.ToString() + "\r\n" +
                            "Error: " + message + "\r\n" +
                            "Output: " + output + "\r\n";

                readText += "\r\nDetail Message\r\n--------------------\r\n";
                readText += ConvertHumanReadableMessage(serializer, res, readText);

                obj.IRAS_STATUSCODE = MainStatusCode;
                // Only "200" and "10" count as success. Any other code, including a leftover
                // caller value, marks this header as failed.
                if (MainStatusCode != "200" && MainStatusCode != "10")
                    obj.SUB_STATUS = "F";

                // The outer check keeps IsFail set once it is "T", even after a later success.
                if (IsFail != "T")
                    if (MainStatusCode != "200" && MainStatusCode != "10")
                        IsFail = "T";

                obj.IRAS_MESSAGE = readText;

                IrasApiDAL objIrasApiDAL = new IrasApiDAL();
                // The header is saved before returning, so the stored status and message match the
                // values returned to the caller.
                objIrasApiDAL.UpdateHeader(obj, zo);

                result.Add(MainStatusCode);
                result.Add(readText);
            }
            catch (WebException ex)
            {
                // The error report starts with the exception message, and the details parsed from
                // the response body are appended after it.
                var errorText = string.Empty;
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    errorText = "Exception - " + ex.Message;
                }

                // A WebException without a response, such as a connection failure, skips body
                // parsing. Its report then holds only the exception message.
                if (ex.Response != null)
                {
                    // Any failure while reading or parsing the error body is caught here and
                    // appended to the report, so the header is still saved as failed.
                    try
                    {
                        var errorStream = ex.Response.GetResponseStream();
                        var errorReader = new StreamReader(errorStream, Encoding.UTF8);
                        var errorResponse = errorReader.ReadToEnd();

                        if (errorResponse != string.Empty)
                        {
                            var errorSerializer = new JavaScriptSerializer();
                            dynamic errorRes = errorSerializer.DeserializeObject(errorResponse.ToString());

                            if (errorRes != null)
                            {
                                var errorMessage = string.Empty;
                                var errorOutput = string.Empty;

                                // The key precedence matches the success path: returnCode, then
                                // statusCode, then output.
                                if (errorRes.ContainsKey("returnCode"))
                                {
                                    MainStatusCode = errorRes["returnCode"];
                                }

                                if (errorRes.ContainsKey("Info"))
                                {
                                    if (errorRes["Info"].ContainsKey("message"))
                                    {
                                        errorMessage = errorRes["Info"]["message"];
                                    }
                                }

                                if (errorRes.ContainsKey("statusCode"))
                                {
                                    MainStatusCode = errorRes["statusCode"];
                                }

                                if (errorRes.ContainsKey("msgError"))
                                {
                                    errorMessage = errorRes["msgError"];
                                }

                                if (errorRes.ContainsKey("output"))
                                {
                                    MainStatusCode = errorRes["output"];
                                }

                                // IRAS_STATUSCODE is updated only when the error body parsed.
                                // Otherwise the list returned below carries whatever value obj
                                // already held.
                                obj.IRAS_STATUSCODE = MainStatusCode;

                                errorText += "API Provider: APEX\r\n" +
                                            "Status Code: " + MainStatusCode + "\r\n" +
                                            "Status Message: " + GetRemarksByStatusCode(MainStatusCode) + "\r\n" +
                                            "Batch: " + obj.BATCH.ToString() + "\r\n" +
                                            "Error: " + errorMessage + "\r\n" +
                                            "Output: " + errorOutput + "\r\n";

                                errorText += "\r\nDetail Message\r\n--------------------\r\n";
                                errorText += ConvertHumanReadableMessage(errorSerializer, errorRes, readText);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        if (e.Message != null)
                            errorText = errorText + "\r\nException Message >> " + e.Message;
                        if (e.StackTrace != null)
                            errorText = errorText + "\r\nException Stack Trace >> " + e.StackTrace;
                    }
                }

                IrasApiDAL errorIrasApiDAL = new IrasApiDAL();
                // Every WebException marks the header as failed and sets IsFail, whatever status
                // code the body reported.
                obj.SUB_STATUS = "F";
                IsFail = "T";
                obj.IRAS_MESSAGE = errorText;
                errorIrasApiDAL.UpdateHeader(obj, zo);

                result.Add(obj.IRAS_STATUSCODE);
                result.Add(errorText);
            }

            #endregion
            return result;
        }
    }
}
