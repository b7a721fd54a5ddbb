using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lorrerex.Misc.Encryption
{
    /// <summary>
    /// The symmetric cipher behind the program's own encryption helpers (stored e-payslip
    /// passwords, query strings it writes and reads back). Key and IV are derived from the secret
    /// named by an appSettings key, so one text always encrypts to the same value: the stored
    /// forms are compared as they stand. Without the setting there is no key and the helpers throw.
    /// </summary>
    internal static class Cipher
    {
        private static readonly byte[] Salt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        internal static string Secret(string settingName)
        {
            string secret = ConfigurationManager.AppSettings[settingName];
            if (string.IsNullOrEmpty(secret))
                throw new ConfigurationErrorsException("The appSettings key '" + settingName + "' is not set.");
            return secret;
        }

        internal static string Encrypt(string plainText, string settingName, Encoding encoding)
        {
            byte[] data = encoding.GetBytes(plainText ?? string.Empty);
            return Convert.ToBase64String(Transform(data, settingName, true));
        }

        internal static string Decrypt(string cipherText, string settingName, Encoding encoding)
        {
            byte[] data = Convert.FromBase64String(cipherText.Trim());
            return encoding.GetString(Transform(data, settingName, false));
        }

        private static byte[] Transform(byte[] data, string settingName, bool encrypt)
        {
            PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(Secret(settingName), Salt);
            using (Rijndael alg = Rijndael.Create())
            {
                alg.Key = passwordBytes.GetBytes(32);
                alg.IV = passwordBytes.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encrypt ? alg.CreateEncryptor() : alg.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                    }
                    return ms.ToArray();
                }
            }
        }
    }
}
