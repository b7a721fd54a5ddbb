using System.Text;

namespace Lorrerex.Misc.Encryption
{
    /// <summary>
    /// Rijndael encryption of passwords the program stores (e-payslip passwords when the
    /// company's pwd_encrypt setting is "1"); the key comes from appSettings "RijndaelKey".
    /// </summary>
    public class RijndaelEncrypt
    {
        public string Encrypting(string source)
        {
            return Cipher.Encrypt(source, "RijndaelKey", Encoding.Unicode);
        }

        public string Decrypting(string source)
        {
            return Cipher.Decrypt(source, "RijndaelKey", Encoding.Unicode);
        }
    }
}
