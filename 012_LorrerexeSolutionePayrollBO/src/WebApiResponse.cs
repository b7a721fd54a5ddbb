using System;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// The outcome of one external API call: HTTP status, messages, the response object and its
    /// JSON (Argument), and the flags the status log keeps (error, time-out, retrigger).
    /// </summary>
    public class WebApiResponse<T> where T : class
    {
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
        public string DetailedMessage { get; set; }
        public T Object { get; set; }
        public string Argument { get; set; }
        public bool Errored { get; set; }
        public bool IsTimeOut { get; set; }
        public bool IsRetriggeredRequired { get; set; }
        public DateTime ResponseOn { get; set; }
    }
}
