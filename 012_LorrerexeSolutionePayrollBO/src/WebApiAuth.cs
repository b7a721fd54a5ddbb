using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class WebApiAuth
    {
        public WebApiAuth()
        {
        }

        public WebApiAuth(WebApiAuthMethod method)
        {
            Method = method;
        }

        /// <summary>
        /// Stores one credential (USERNAME, PASSWORD, APITOKEN, KEYNAME, KEYVALUE, ...); a repeated key replaces the value.
        /// </summary>
        public void SetCredentials(string key, string value)
        {
            Credentials[key] = value;
        }

        [DataMember]
        public Dictionary<string, string> Credentials { get; set; } = new Dictionary<string, string>();

        [DataMember]
        public WebApiAuthMethod Method { get; set; }
    }
}
