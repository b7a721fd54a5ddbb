using System;
using Lorrerex.Misc.Encryption;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// AES encryption of what the program writes and reads back itself: e-payslip passwords
    /// (pwd_encrypt "2") and the query strings between its pages. AesEncrypt uses the key in
    /// appSettings "AesKey"; AesEncrypt2, the second layer some redirects add, uses "AesKey2".
    /// </summary>
    public static class EncryptUtil
    {
        public static string AesEncrypt(this string plainText)
        {
            return Cipher.Encrypt(plainText, "AesKey", System.Text.Encoding.UTF8);
        }

        public static string AesDecrypt(this string cipherText)
        {
            return Cipher.Decrypt(cipherText, "AesKey", System.Text.Encoding.UTF8);
        }

        public static string AesEncrypt2(this string plainText)
        {
            return Cipher.Encrypt(plainText, "AesKey2", System.Text.Encoding.UTF8);
        }

        public static string AesDecrypt2(this string cipherText)
        {
            return Cipher.Decrypt(cipherText, "AesKey2", System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// True for non-empty text that decodes as Base64, i.e. that may be one of the values above.
        /// </summary>
        public static bool IsBase64String(this string text)
        {
            if (string.IsNullOrEmpty(text) || text.Trim().Length % 4 != 0) return false;
            try
            {
                Convert.FromBase64String(text.Trim());
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
