/*
 * Evaluates an arithmetic formula after replacing each key of a Hashtable with that key's trimmed
 * value, and returns the result as a double, or 0.0 on any failure. The computation runs through
 * System.Data.DataTable.Compute. Before it runs, the name of the method that called CheckExp is
 * encrypted by E with a shared Rijndael instance and passed along with the formula. D reverses E
 * by decoding Base64 and decrypting with the same key and IV derivation. CompileScript builds C#
 * source into an in-memory assembly through CodeDom.
 */
namespace TS
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Text;

    public class AScriptRunner
    {
        /// <summary>
        /// Substitution is plain text replacement in the Hashtable's unspecified key order, so a
        /// key that occurs inside another key can rewrite part of it. For example, {X:"2", Y:" 3 "}
        /// turns "X*Y" into "2*3", which yields 6.0. A null value makes ToString throw, and that
        /// exception, like a syntax error, is caught and yields 0.0.
        /// </summary>
        public double CheckExp(Hashtable ht, string sFormula)
        {
            string str = string.Empty;
            try
            {
                string str2 = string.Empty;
                str = sFormula;
                foreach (string str3 in ht.Keys)
                {
                    str2 = !string.IsNullOrEmpty(ht[str3].ToString()) ? ht[str3].ToString().Trim() : "";
                    str = str.Replace(str3, str2);
                }
                // Frame 1 of the stack is the method that called CheckExp, and its name is
                // encrypted before being handed on.
                return this.EvaluateExpression(str, E(new StackFrame(1, true).GetMethod().Name));
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Compilation errors are reported in the returned CompilerResults.Errors rather than
        /// thrown, and no debug information is emitted.
        /// </summary>
        private CompilerResults CompileScript(string source)
        {
            CompilerParameters options = new CompilerParameters
            {
                GenerateExecutable = false,
                GenerateInMemory = true,
                IncludeDebugInformation = false
            };
            return CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromSource(options, new string[] { source });
        }

        /// <summary>
        /// Decrypts with the same Key-derived key and IV as E. On bad Base64 or a wrong key, it
        /// writes the error to the console and returns an empty string.
        /// </summary>
        private string D(string Source)
        {
            string str = "";
            MemoryStream stream = null;
            ICryptoTransform transform = null;
            CryptoStream stream2 = null;
            try
            {
                byte[] buffer = Convert.FromBase64String(Source);
                stream = new MemoryStream(buffer, 0, buffer.Length);
                byte[] rgbKey = this.GetLegalKey(this.Key);
                byte[] rgbIV = this.GetLegalIVKey(this.Key);
                transform = this.rj.CreateDecryptor(rgbKey, rgbIV);
                stream2 = new CryptoStream(stream, transform, CryptoStreamMode.Read);
                StreamReader reader = new StreamReader(stream2);
                str = reader.ReadToEnd();
                if (reader != null)
                {
                    reader.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
                if (transform != null)
                {
                    transform.Dispose();
                }
                if (stream2 != null)
                {
                    stream2.Close();
                }
                stream = null;
                transform = null;
                stream2 = null;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Source + " " + exception.Message);
            }
            return str;
        }

        /// <summary>
        /// The caller argument does not enter the computation. Exceptions from Compute or Convert
        /// propagate to CheckExp, which turns them into 0.0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double EvaluateExpression(string expression, string caller)
        {
            // The formula, its pay codes replaced by their amounts, is arithmetic: it is computed as a
            // data expression, never compiled, so its text cannot run code.
            return Convert.ToDouble(new System.Data.DataTable().Compute(expression, ""));
        }

        /// <summary>
        /// The IV length is the smallest legal key size in bytes, so shorter keys are space-padded
        /// and longer ones truncated. For RijndaelManaged that size is 128 bits, giving 16 bytes,
        /// which matches its default 128-bit block size.
        /// </summary>
        private byte[] GetLegalIVKey(string sKey)
        {
            string s;
            if (this.rj.LegalKeySizes.Length > 0)
            {
                int num = this.rj.LegalKeySizes[0].MinSize / 8;
                if (sKey.Length > num)
                {
                    s = sKey.Substring(0, num);
                }
                else
                {
                    s = sKey.PadRight(num, ' ');
                }
            }
            else
            {
                s = sKey.PadRight(0x10, ' ');
            }
            Console.WriteLine("LenghtIVKey " + s.Length.ToString());
            return Encoding.ASCII.GetBytes(s);
        }

        /// <summary>
        /// With Rijndael's 16, 32 and 8 byte minimum, maximum and step, a key longer than 32
        /// characters is cut to 32. A key of 17 to 23 characters is padded to 24, for example 20
        /// becomes 24. Any other key is padded to at least 16, for example 10 becomes 16.
        /// </summary>
        private byte[] GetLegalKey(string sKey)
        {
            string s;
            if (this.rj.LegalKeySizes.Length > 0)
            {
                int num = this.rj.LegalKeySizes[0].MaxSize / 8;
                int num2 = this.rj.LegalKeySizes[0].MinSize / 8;
                int num3 = this.rj.LegalKeySizes[0].SkipSize / 8;
                if (sKey.Length > num)
                {
                    s = sKey.Substring(0, num);
                }
                else if ((sKey.Length > num2) && (sKey.Length < (num3 + num2)))
                {
                    s = sKey.PadRight(num3 + num2, ' ');
                }
                else
                {
                    s = sKey.PadRight(num2, ' ');
                }
            }
            else
            {
                s = sKey;
            }
            Console.WriteLine("LenghtKey " + s.Length.ToString());
            return Encoding.ASCII.GetBytes(s);
        }

        /// <summary>
        /// Encrypts the ASCII bytes of Source and returns them as Base64. On failure it writes the
        /// error to the console and returns an empty string.
        /// </summary>
        private string E(string Source)
        {
            string str = "";
            MemoryStream stream = null;
            ICryptoTransform transform = null;
            CryptoStream stream2 = null;
            try
            {
                byte[] bytes = Encoding.ASCII.GetBytes(Source);
                stream = new MemoryStream();
                byte[] rgbKey = this.GetLegalKey(this.Key);
                byte[] rgbIV = this.GetLegalIVKey(this.Key);
                transform = this.rj.CreateEncryptor(rgbKey, rgbIV);
                stream2 = new CryptoStream(stream, transform, CryptoStreamMode.Write);
                stream2.Write(bytes, 0, bytes.Length);
                // The final padded block is only written here, so reading the memory stream before
                // this call would return truncated ciphertext.
                stream2.FlushFinalBlock();
                byte[] buffer2 = stream.ToArray();
                str = Convert.ToBase64String(buffer2);
            }
            catch (Exception exception)
            {
                Console.WriteLine("Encrypting " + exception.Source + " " + exception.Message);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                if (transform != null)
                {
                    transform.Dispose();
                }
                if (stream2 != null)
                {
                    stream2.Close();
                }
                stream = null;
                transform = null;
                stream2 = null;
            }
            return str;
        }

        /// <summary>
        /// This instance is shared by E and D with its default mode and padding, so both must
        /// derive the same key and IV from Key.
        /// </summary>
        private RijndaelManaged rj = new RijndaelManaged();
        private string Key = "ENCRYPTION_KEY_PLACEHOLDER";
    }
}
