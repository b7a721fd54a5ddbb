/*
 * Provides static string helpers: stripping separator characters from a value, and password-based
 * Rijndael encryption between Unicode text and Base64. Encrypt and Decrypt(string) derive the key
 * and IV the same way from the password and a fixed salt, then pass the bytes to private
 * byte-level workers. Decrypt(DataTable) applies the string Decrypt to the chosen columns of every
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class MiscDAL
    {
        public MiscDAL()
        {

        }
        /// <summary>
        /// Removes commas, semicolons, spaces and apostrophes; for example "a, b;'c" becomes "abc".
        /// </summary>
        public static string RemoveAllKeyValue(string value)
        {
            value = value.Replace(",", "").Replace(";", "").Replace(" ","").Replace("'", "");
            return value;
        }
        //AES block cipher 256 bits
        public static string Encrypt(string clearText, string Password)
        {
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
            // The key and IV come from two successive GetBytes calls, 32 bytes then 16;
            // Decrypt(string) repeats the same password, salt and call order, so changing any of
            // them makes earlier ciphertext unreadable.
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,
                new byte[] { 0x00, 0x01, 0x02, 0x03, 
            0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });
            byte[] encryptedData = Encrypt(clearBytes,
                     pdb.GetBytes(32), pdb.GetBytes(16));
            return Convert.ToBase64String(encryptedData);
        }
        //encrypt/decrypt by Rijndael

        private static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms,
                alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            // Closing the CryptoStream writes the final padded block into ms, so ToArray must come
            // after it; two clear characters (4 UTF-16 bytes) give one 16-byte block, or 24 Base64
            // characters.
            cs.Close();
            byte[] encryptedData = ms.ToArray();
            return encryptedData;
        }
        private static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms,
                alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            // Close processes the last block and removes the padding before ms is read.
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            return decryptedData;
        }


        /// <summary>
        /// Decrypts the listed columns of every row in place and returns the same table; a cell
        /// that fails to decode or decrypt, or a column name the table lacks, throws inside the try
        /// and the cell keeps its old value.
        /// </summary>
        public static DataTable Decrypt(DataTable dt, List<string> columns, string Password)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < columns.Count; j++)
                {
                    try
                    {

                        dt.Rows[i][columns[j]] = Decrypt(dt.Rows[i][columns[j]].ToString(), Password);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return dt;
        }

        public static string Decrypt(string cipherText, string Password)
        {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,
                new byte[] { 0x00, 0x01, 0x02, 0x03, 
            0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });
            byte[] decryptedData = Decrypt(cipherBytes,
                pdb.GetBytes(32), pdb.GetBytes(16));
            return System.Text.Encoding.Unicode.GetString(decryptedData);
        }

    
    }


   

}
