using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// The password fields' encryption of the sign-in and password-change forms (appSetting
    /// LoginPasswordAsSilverLight): AES with its key and IV derived from the password
    /// (Rfc2898DeriveBytes, the password's UTF-8 bytes as salt), Base64 text.
    /// </summary>
    public static class EncryptionSilverlight
    {
        public static string Decrypt(string input, string password)
        {
            byte[] encryptBytes = Convert.FromBase64String(input);
            using (AesManaged aes = Create(password))
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(encryptBytes, 0, encryptBytes.Length);
                }
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        private static AesManaged Create(string password)
        {
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(password));
            AesManaged aes = new AesManaged();
            aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
            aes.KeySize = aes.LegalKeySizes[0].MaxSize;
            aes.Key = rfc.GetBytes(aes.KeySize / 8);
            aes.IV = rfc.GetBytes(aes.BlockSize / 8);
            return aes;
        }
    }
}
