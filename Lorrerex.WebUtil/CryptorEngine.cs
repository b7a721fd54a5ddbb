using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// TripleDES (ECB, PKCS7) encryption of values the program stores and reads back: user
    /// passwords, the subscribed head count, query-string values. The key is the secret in
    /// appSettings "SecurityKey", MD5-hashed when useHashing; without the setting this throws.
    /// One text always gives the same cipher text, so stored passwords are compared encrypted.
    /// </summary>
    public class CryptorEngine
    {
        public static string Encrypt(string toEncrypt, bool useHashing)
        {
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
            using (TripleDESCryptoServiceProvider tdes = CreateProvider(useHashing))
            {
                ICryptoTransform cTransform = tdes.CreateEncryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                return Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
        }

        public static string Decrypt(string cipherString, bool useHashing)
        {
            byte[] toDecryptArray = Convert.FromBase64String(cipherString);
            using (TripleDESCryptoServiceProvider tdes = CreateProvider(useHashing))
            {
                ICryptoTransform cTransform = tdes.CreateDecryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
                return UTF8Encoding.UTF8.GetString(resultArray);
            }
        }

        private static TripleDESCryptoServiceProvider CreateProvider(bool useHashing)
        {
            string key = ConfigurationManager.AppSettings["SecurityKey"];
            if (string.IsNullOrEmpty(key))
                throw new ConfigurationErrorsException("The appSettings key 'SecurityKey' is not set.");

            byte[] keyArray;
            if (useHashing)
            {
                using (MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider())
                    keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            return tdes;
        }
    }
}
