using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace Lorrerex.Misc2.Utils
{
    public static class ScrambleUtil
    {
        /// <summary>
        /// The administrator's code of the day that the head-count screens ask for: today's date
        /// scrambled with the secret in appSettings "ScrambleKey". Without that setting there is no
        /// code and this throws, so those screens let nothing through.
        /// </summary>
        public static string Encrypt()
        {
            string key = ConfigurationManager.AppSettings["ScrambleKey"];
            if (string.IsNullOrEmpty(key))
                throw new ConfigurationErrorsException("The appSettings key 'ScrambleKey' is not set.");

            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(DateTime.Now.ToString("yyyyMMdd")));
                return BitConverter.ToString(hash, 0, 4).Replace("-", string.Empty);
            }
        }
    }
}
