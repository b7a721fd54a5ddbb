using System;
using System.Text;
using System.Data;
using System.Security.Cryptography;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public class psec
    {
        public static string Encrypting(string Source, string key)
        {
            //set to true if compute until it compatable with .Net TripleDESCryptoServiceProvider md5.
            bool UseHashing = true;

            byte[] keyArray;
            byte[] Arr;

            Arr = UTF8Encoding.UTF8.GetBytes(Source);

            //if hashing was set to true then
            if (UseHashing)
            {
                //Compute the MD5 hash. 
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));

                //after computing release all the resource used by MD5CryptoServiceProvider
                hashmd5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);

            //set the secret key for the tripleDES algorithm
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;

            //mode of operation. there are other 4 modes.
            //We choose ECB(Electronic code Book)
            tdes.Mode = CipherMode.ECB;

            //padding mode(if any extra byte added)
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateEncryptor();
            //transform the specified region of bytes array to resultArray
            byte[] resultArray = cTransform.TransformFinalBlock(Arr, 0, Arr.Length);

            //Release resources held by TripleDes Encryptor
            tdes.Clear();

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
    }

}
