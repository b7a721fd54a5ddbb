using System;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.BO
{
    public class WebApiAuth
    {
        public WebApiAuth()
        {
        }

        public WebApiAuth(WebApiAuthMethod authMethod)
        {
            AuthMethod = authMethod;
        }

        /// <summary>
        /// Stores one credential (USERNAME, PASSWORD, APITOKEN, KEYNAME, KEYVALUE, ...); a repeated key replaces the value.
        /// </summary>
        public void SetCredentials(string key, string value)
        {
            Credentials[key] = value;
        }

        public WebApiAuthMethod AuthMethod { get; set; }

        public Dictionary<string, string> Credentials { get; set; } = new Dictionary<string, string>();
    }
}
