using System.Text;

namespace Lorrerex.Misc.Encryption
{
    /// <summary>
    /// Reads back a password the sign-in page encrypted in the browser before posting it
    /// (appSettings CyptoEncrypt = "1"); the page and this class share the secret in appSettings
    /// "CyptoKey".
    /// </summary>
    public static class AESDecrypt
    {
        public static string DecryptStringAES(string cipherText)
        {
            return Cipher.Decrypt(cipherText, "CyptoKey", Encoding.UTF8);
        }
    }
}
