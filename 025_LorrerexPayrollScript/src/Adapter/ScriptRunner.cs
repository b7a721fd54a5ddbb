/*
 * Evaluates payroll formulas by substituting values from a hashtable into the formula text,
 * compiling that text as a C# method in memory and invoking it. CheckExp drives the flow: it
 * rewrites FLTROUND2( into a Math.Round call, replaces each key with its value and passes the text
 * to EvaluateExpression. When FLTROUND2 was present, it then raises any fractional result to the
 * next whole number. The E and D helpers encrypt and decrypt with Rijndael, using key and IV bytes
 * derived from the Key field. The static FltRound, IntPow and FltEqualZero are numeric helpers for
 * scripts.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;
using System.Text;
using System.Security.Cryptography;
using System.Runtime;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Lorrerex.PayrollScript.Adapter
{
    public class ScriptRunner
    {
        /// <summary>
        /// Shared by E and D, which read its LegalKeySizes to shape the key and IV before creating
        /// a transform.
        /// </summary>
        private RijndaelManaged rj = new RijndaelManaged();
        private String Key = "<encryption-key>"; 
        /// <summary>
        /// Tolerance for FltEqualZero: magnitudes strictly below it count as zero.
        /// </summary>
        static double FLTZERO = 0.00000001;

        public ScriptRunner()
        {
        }

        #region Script Method

        /// <summary>
        /// Any exception yields 0. That includes a compile error in the built expression and a
        /// hashtable value that is null, whose ToString call throws.
        /// </summary>
        public double CheckExp(Hashtable ht, string sFormula)
        {
            double Val = 0;

            string sAry = String.Empty;
            
            try
            {
                string newFormula = String.Empty;

                sAry = sFormula;

                // Replacement is plain substring matching in hashtable enumeration order, with no
                // word boundaries around keys.
                foreach (string key in ht.Keys)
                {
                    // The FLTROUND2 rewrite happens only inside this loop. With an empty
                    // hashtable, FLTROUND2( stays in the text, compilation fails and the result is
                    // 0.
                    if (sFormula.ToUpper().Contains("FLTROUND2("))
                    {
                        // For example, "FLTROUND2(a)" becomes "System.Math.Round((double)a)". The
                        // cast makes an integer operand resolve to the double overload.
                        sAry = Regex.Replace(sAry, "FLTROUND2\\(", "System.Math.Round((double)"
                                      , RegexOptions.IgnoreCase);
                    }

                    // An empty value removes the key from the formula text entirely.
                    sAry = sAry.Replace(key, !string.IsNullOrEmpty(ht[key].ToString()) ? ht[key].ToString().Trim() : "");
                }

                // The caller argument is the encrypted name of the method one stack frame up,
                // which is the method that called CheckExp.
                Val = this.EvaluateExpression(sAry, this.E(new StackFrame(1, true).GetMethod().Name));

                // A fractional result is raised by keeping the text before the decimal point and
                // adding 1. For example, 12.3 gives "12" and then 13, while -12.3 gives "-12" and
                // then -11.
                if (sFormula.ToUpper().Contains("FLTROUND2("))
                {
                    if (!(System.Math.Abs(Val % (Double)1.0) < System.Double.Epsilon))
                    {
                        string[] values = Val.ToString().Split('.');

                        Val = System.Convert.ToDouble(values[0].ToString()) + 1;
                    }
                }

            }
            catch (Exception)
            {
                Val = 0;
            }

            return Val;
        }

        /// <summary>
        /// Compiles the source into an in-memory class library with the C# CodeDom provider.
        /// Compile errors come back in the returned results rather than being thrown.
        /// </summary>
        private CompilerResults CompileScript(string source)
        {
            CompilerParameters cp = new CompilerParameters();
            cp.GenerateExecutable = false; // Generate a class library.    
            cp.GenerateInMemory = true;  // Generate an in-memory assembly.    
            cp.IncludeDebugInformation = false;
            
            CodeDomProvider provider = CodeDomProvider.CreateProvider("CSharp");
            
            return provider.CompileAssemblyFromSource(cp, source);
        }

        /// <summary>
        /// Reverses E by Base64-decoding the input, decrypting it with the key and IV derived from
        /// Key, and reading the plain text. On failure it writes the message to the console and
        /// returns an empty string.
        /// </summary>
        private String D(string Source)
        {
            string DecryptKey = "";

            MemoryStream ms = null;
            ICryptoTransform decryptor = null;
            CryptoStream cs = null;
            StreamReader sr = null;

            try
            {
                byte[] enc1 = Convert.FromBase64String(Source);
                ms = new MemoryStream(enc1 , 0 , enc1.Length);
                byte[] legalKey = GetLegalKey(Key);
                byte[] IV = GetLegalIVKey(Key);
                decryptor = rj.CreateDecryptor(legalKey , IV);
                cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
                sr = new StreamReader(cs);

                DecryptKey = sr.ReadToEnd();

                if( sr != null)
                    sr.Close();

                if(ms != null)
                    ms.Close();
                
                if(decryptor != null)
                    decryptor.Dispose();

                if(cs != null)
                    cs.Close();

                ms = null;
                decryptor = null;
                cs = null;
                

            }
            catch (System.Exception e)
            {
                String err = e.Source + " " + e.Message;
                Console.WriteLine(err);
            }
            finally
            {
            }

            return DecryptKey;
        }

        /// <summary>
        /// Encrypts the ASCII bytes of Source with Rijndael and returns them as Base64. On failure
        /// it writes to the console and returns an empty string.
        /// </summary>
        private string E(string Source)
        {
            String EncryptKey = "";

            MemoryStream ms = null;
            ICryptoTransform encryptor = null;
            CryptoStream cs = null;
            
            try
            {
                byte[] keyB = System.Text.Encoding.ASCII.GetBytes(Source);
                ms = new MemoryStream();
                byte[] legalKey = GetLegalKey(Key);
                byte[] IV = GetLegalIVKey(Key);
                encryptor = rj.CreateEncryptor(legalKey , IV);
                cs = new CryptoStream(ms , encryptor , CryptoStreamMode.Write);
                cs.Write(keyB,0,keyB.Length);
                cs.FlushFinalBlock();
                byte[] buf = ms.GetBuffer();
                int k = Array.IndexOf(buf, (byte)0x00);
                EncryptKey = Convert.ToBase64String(buf, 0, k);
            }
            catch (System.Exception ex)
            {
                String err = ex.Source + " " + ex.Message;
                Console.WriteLine("Encrypting " + err);
            }
            finally
            {
                if (ms != null)
                    ms.Close();

                if (encryptor != null)
                    encryptor.Dispose();

                if (cs != null)
                    cs.Close();

                ms = null;
                encryptor = null;
                cs = null;
            }

            return EncryptKey;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double EvaluateExpression(string expression, string caller)
        {
            // Wraps the expression as the return value of a static Func.func method, so the text
            // must be a single C# expression convertible to double. A compile error becomes an
            // InvalidOperationException, which CheckExp turns into 0.
            var lines = expression.ToString();

            //Make a method
            CompilerResults cr = this.CompileScript(string.Format("public static class Func{{ public static double func(){{ return {0};}}}}", lines));

            if (cr.Errors.HasErrors == true)
            {
                throw new InvalidOperationException("Expression has a syntax error.");
            }

              Assembly a = cr.CompiledAssembly;

              MethodInfo mi = a.GetType("Func").GetMethod("func");

              // Invokes the static method with no instance and no arguments, then unboxes the
              // result as a double.
              return (double)mi.Invoke(null, null);
        }

        /// <summary>
        /// Builds the IV from the key string, padded with spaces or truncated to the smallest legal
        /// key size in bytes. For Rijndael's 128-bit minimum, that is 16 characters.
        /// </summary>
        private byte[] GetLegalIVKey(string sKey)
        {
            string temp;

            if (rj.LegalKeySizes.Length == 0)
            {
                temp = sKey.PadRight(16,' ');
            }
            else
            {
                int iSKeySize = (int)rj.LegalKeySizes[0].MinSize / 8;

                temp = (sKey.Length <= iSKeySize)
  ? sKey.PadRight(iSKeySize, ' ') : sKey.Substring(0, iSKeySize);
            }

            int Len = temp.Length;

            Console.WriteLine("LenghtIVKey " + Len.ToString());

            return Encoding.ASCII.GetBytes(temp);
        }

        /// <summary>
        /// Picks a key length from the first legal size range. Keys longer than the maximum are cut
        /// to it, keys between the minimum and the next step are padded to that step, and all
        /// others are padded toward the minimum. With Rijndael's 128 to 256-bit range and 64-bit
        /// step, a 20-character key is padded to 24 and a 40-character key is cut to 32.
        /// </summary>
        private byte[] GetLegalKey(string sKey)
        {
            string temp;

            if (rj.LegalKeySizes.Length == 0)
            {
                temp = sKey;
            }
            else
            {
                int iMaxKeySize = (int)rj.LegalKeySizes[0].MaxSize / 8;
                int iMinKeySize = (int)rj.LegalKeySizes[0].MinSize / 8;
                int iKeySizeSkip = (int)rj.LegalKeySizes[0].SkipSize / 8;

                if (sKey.Length > iMaxKeySize)
                {
                    temp = sKey.Substring(0, iMaxKeySize);
                }
                else
                {
                    if (sKey.Length > iMinKeySize && sKey.Length < iKeySizeSkip + iMinKeySize)
                    {
                        temp = sKey.PadRight(iKeySizeSkip + iMinKeySize, ' ');
                    }
                    else
                    {
                        temp = sKey.PadRight(iMinKeySize, ' ');
                    }

                }
            }

            int Len = temp.Length;

            Console.WriteLine("LenghtKey " + Len.ToString());

            return Encoding.ASCII.GetBytes(temp);
        }

        #endregion Script Method

        #region Support Function((((( For Script)))

        /// <summary>
        /// Scales P by 10^Decimals and compares the formatted fractional part against 0.5. It then
        /// takes the ceiling or floor of the formatted scaled value and divides back. Results
        /// within FLTZERO of zero become exactly 0.
        /// </summary>
        public static double FltRound(double P, int Decimals)
        {
            long iD10 = IntPow10(Decimals);
            double fP2 = P * iD10;
            long P1 = Convert.ToInt64(System.Math.Floor(fP2));
            double fOver = fP2 - P1;

            string sDecfmt = "0";
            string sFormat;
            String sFltValue;
            double Result;

            if (Decimals > 0)
            {
                sDecfmt += ".";
                sDecfmt.PadRight(Decimals, '0');
            }

            fOver = System.Convert.ToDouble(String.Format("{0:" + sDecfmt + "}", fOver));
            sFormat = String.Format("{0:" + sDecfmt + "}", fP2);

            if (fOver >= 0.5)
                Result = Math.Ceiling(double.Parse(sFormat));
            else
                Result = Math.Floor(double.Parse(sFormat));

            Result = Result / iD10;

            if (FltEqualZero(Result))
                Result = 0;

            return Result;
        }
        /// <summary>
        /// Returns an int, which FltRound widens to long.
        /// </summary>
        public static int IntPow10(int Exponent)
        {
            return IntPow(10, Exponent);
        }
        public static bool FltEqualZero(double P)
        {
            return ((P > -FLTZERO) && (P < FLTZERO));
        }

        /// <summary>
        /// Multiplies Base into the result Expo times, so a zero or negative Expo returns 1. For
        /// example, IntPow(10, 3) gives 1000.
        /// </summary>
        public static int IntPow(int Base, int Expo)
        {
            int temp;
            int Result = 1;

            for (temp = 1; temp <= Expo; temp++)
                Result = Result * Base;

            return Result;
        }
        #endregion
    }
}
