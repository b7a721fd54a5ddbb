/*
 * Encrypts a text file into Base64 text with Rijndael in CBC mode, and reverses that for
 * decryption. FileEncrypt and FileDecrypt build the key and IV the same way from the password
 * alone, so a file decrypts only with the password it was encrypted with. The encrypted copy goes
 * to an OUT subfolder of the given location, and decrypted text goes straight to the named output
 * file. GenerateSalt returns 32 fresh random bytes on its own.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public class AES
    {
        public static byte[] GenerateSalt()
        {
            byte[] salt = new byte[32];

            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(salt);
            }

            return salt;
        }

        public void FileEncrypt(string inputFullName, string Name, string password, string fileLocation, bool IsDeleteFile)
        {
            byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);

            // The salt depends only on the password length: a 6-character password gives the ASCII
            // text ",6,6,6,6,6,6,6,6" (16 bytes), and FileDecrypt must build it the same way.
            StringBuilder SaltKey = new StringBuilder();
            for (int i = 0; i < 8; i++)
            {
                SaltKey.Append("," + password.Length.ToString());
            }
            byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes(SaltKey.ToString());

            RijndaelManaged myRijndael = new RijndaelManaged();

            // RijndaelManaged defaults to a 256-bit key and 128-bit block, so the first GetBytes
            // call takes 32 key bytes. The second call continues the same PBKDF2 stream for 16 IV
            // bytes, so the two calls must stay in this order.
            var key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 50000);
            var keyBytes = key.GetBytes(myRijndael.KeySize / 8);
            var ivBytes = key.GetBytes(myRijndael.BlockSize / 8);

            myRijndael.Key = keyBytes;
            myRijndael.IV = ivBytes;
            myRijndael.Mode = CipherMode.CBC;


            string fileContentEncrypt = "", encrypted = "";
            using (MemoryStream msw = new MemoryStream())
            {
                using (CryptoStream csw = new CryptoStream(msw, myRijndael.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    using (StreamWriter sawr = new StreamWriter(csw))
                    {
                        using (StreamReader swr = new StreamReader(inputFullName, System.Text.Encoding.UTF8))
                        {
                            fileContentEncrypt = swr.ReadToEnd();
                        }
                        // Disposing the writer also closes the CryptoStream, which writes the
                        // final padded block before msw.ToArray, still usable on a closed
                        // MemoryStream, reads the bytes.
                        sawr.Write(fileContentEncrypt);
                    }
                    encrypted = Convert.ToBase64String(msw.ToArray());
                }
            }
            File.WriteAllText(inputFullName + ".aes", encrypted);
            // File.Move throws if fileLocation\OUT\Name.aes already exists.
            File.Move(inputFullName + ".aes", fileLocation + "\\OUT\\" + Name + ".aes");
            File.Delete(inputFullName + ".aes");
            if (IsDeleteFile)
            {
                // The plaintext source is removed only after the encrypted copy has been moved
                // into place.
                File.Delete(inputFullName);
            }
        }

        public void FileDecrypt(string inputFullName, string outputFileName, string password)
        {
            byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);

            StringBuilder SaltKey = new StringBuilder();
            for (int i = 0; i < 8; i++)
            {
                SaltKey.Append("," + password.Length.ToString());
            }
            byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes(SaltKey.ToString());

            RijndaelManaged myRijndael = new RijndaelManaged();
            var key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 50000);
            var keyBytes = key.GetBytes(myRijndael.KeySize / 8);
            var ivBytes = key.GetBytes(myRijndael.BlockSize / 8);

            myRijndael.Key = keyBytes;
            myRijndael.IV = ivBytes;
            myRijndael.Mode = CipherMode.CBC;

            string fileContentDecrypt = "", decrypted = "";
            using (MemoryStream msr = new MemoryStream())
            {
                using (CryptoStream csr = new CryptoStream(msr, myRijndael.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    using (StreamReader sarr = new StreamReader(csr))
                    {
                        using (StreamReader swr = new StreamReader(inputFullName, System.Text.Encoding.UTF8))
                        {
                            fileContentDecrypt = swr.ReadToEnd();
                        }
                        // The whole file must be Base64 text, otherwise FromBase64String throws a
                        // FormatException.
                        byte[] cipherBytes = Convert.FromBase64String(fileContentDecrypt);
                        msr.Write(cipherBytes, 0, cipherBytes.Length);
                        // After Write the position sits at the end, and the decrypting
                        // CryptoStream reads from the current position, so it would see no data
                        // without this rewind.
                        msr.Position = 0;
                        decrypted = sarr.ReadToEnd();
                    }
                }
            }
            File.WriteAllText(outputFileName, decrypted);
        }
    }
}
