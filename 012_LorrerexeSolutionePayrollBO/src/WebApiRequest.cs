using System;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// One call to an external API endpoint: URL, HTTP method, credentials, body and its content
    /// type, query parameters and headers. TriggerOn is set by the sender when the call goes out.
    /// </summary>
    public class WebApiRequest<T> where T : class
    {
        public string URL { get; private set; }
        /// <summary>
        /// The HTTP verb in upper case ("GET", "POST", ...), as the senders compare it.
        /// </summary>
        public string Method { get; private set; }
        public WebApiAuth Authorization { get; private set; }
        public T Content { get; private set; }
        public string ContentType { get; private set; }
        public Dictionary<string, object> Params { get; set; }
        public Dictionary<string, object> Headers { get; set; }
        public DateTime TriggerOn { get; set; }

        public WebApiRequest(string url, WebApiRequestMethod method, WebApiAuth authorization)
        {
            URL = url;
            Method = method.ToString().ToUpper();
            Authorization = authorization;
            ContentType = "application/json";
            Params = new Dictionary<string, object>();
            Headers = new Dictionary<string, object>();
        }

        /// <summary>
        /// Sets the body and the matching MIME type ("application/json" or "application/xml").
        /// </summary>
        public void SetContent(T content, WebApiContentType contentType)
        {
            Content = content;
            ContentType = contentType == WebApiContentType.application_xml ? "application/xml" : "application/json";
        }
    }
}
