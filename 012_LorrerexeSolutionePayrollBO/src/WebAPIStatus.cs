/*
 * Records the outcome of one web API call: the API type, client and API name, the returned status
 * code, status, messages, argument and response JSON, request and response times, timeout and
 * retrigger flags, and the period, cycle selection and user the call ran for. Unlike the other
 * classes in this namespace it has no data contract attributes and uses auto-properties. The two
 * constructors fill the same properties, the second also taking ApiName and ResponseJson.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.BO
{
    public class WebAPIStatus
    {
        public string WebApiType { get; set; }
        public string ClientName { get; set; }
        public string ApiName{get; set; }
        public string StatusCode { get; set; }
        public string Status{get; set; }
        public string Message { get; set; }
        public string DetailedMessage { get; set; }
        public string Argument { get; set; }
        public string ResponseJson { get; set; }
        public DateTime TriggerOn { get; set; }
        public DateTime ResponseOn { get; set; }
        public bool IsTimeOut { get; set; }
        public bool IsRetriggerRequired { get; set; }
        public string Period { get; set; }
        public string CycleSelection { get; set; }
        public string UserId { get; set; }

        /// <summary>
        /// Leaves every string null, both dates at DateTime.MinValue and both flags false, for
        /// callers that set properties one by one.
        /// </summary>
        public WebAPIStatus() { }

        /// <summary>
        /// This overload leaves ApiName and ResponseJson null. Status, Message, DetailedMessage and
        /// Argument turn null into an empty string, so passing a null status gives Status == "";
        /// type, clientName, statusCode, period, cycles and userId are stored as given and may be
        /// null.
        /// </summary>
        public WebAPIStatus(string type, string clientName, 
            string statusCode, string status, string message,
            string detailedMessage, string argument,DateTime requestTriggerOn,
            DateTime ResponseReceivedOn, bool isTimeOut, bool isRetrigerRequired,
            string period, string cycles, string userId)
        {
            WebApiType = type;
            ClientName = clientName;
            StatusCode = statusCode;
            Status = string.IsNullOrEmpty(status) ? "" : status;
            Message = string.IsNullOrEmpty(message) ? "" : message;
            DetailedMessage = string.IsNullOrEmpty(detailedMessage) ? "" : detailedMessage;
            Argument = string.IsNullOrEmpty(argument) ? "" : argument;
            TriggerOn = requestTriggerOn;
            ResponseOn = ResponseReceivedOn;
            IsTimeOut = isTimeOut;
            IsRetriggerRequired = isRetrigerRequired;
            Period = period;
            CycleSelection = cycles;
            UserId = userId;
        }

        /// <summary>
        /// Works like the shorter overload, with ResponseJson also turned from null into an empty
        /// string, while apiName is stored as given and may be null.
        /// </summary>
        public WebAPIStatus(string type, string clientName,string apiName,
            string statusCode, string status, string message,
            string detailedMessage, string argument,string responseJson, DateTime requestTriggerOn,
            DateTime ResponseReceivedOn, bool isTimeOut, bool isRetrigerRequired,
            string period, string cycles, string userId)
        {
            WebApiType = type;
            ClientName = clientName;
            ApiName = apiName;
            StatusCode = statusCode;
            Status = string.IsNullOrEmpty(status) ? "" : status;
            Message = string.IsNullOrEmpty(message) ? "" : message;
            DetailedMessage = string.IsNullOrEmpty(detailedMessage) ? "" : detailedMessage;
            Argument = string.IsNullOrEmpty(argument) ? "" : argument;
            ResponseJson = string.IsNullOrEmpty(responseJson) ? "" : responseJson;
            TriggerOn = requestTriggerOn;
            ResponseOn = ResponseReceivedOn;
            IsTimeOut = isTimeOut;
            IsRetriggerRequired = isRetrigerRequired;
            Period = period;
            CycleSelection = cycles;
            UserId = userId;
        }
    }

}
