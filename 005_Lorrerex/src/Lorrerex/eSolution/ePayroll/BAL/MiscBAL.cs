using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Data;
using System.Configuration;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;



namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class MiscBAL
    {
        #region string constant

        //new implementation
        private static string GetAuth(string key)
        {
            string textData = "";
            string textLine = "";
            using (System.IO.StreamReader file = new System.IO.StreamReader(AppDomain.CurrentDomain.BaseDirectory + "/bin/auth.config"))
            {
                while (!file.EndOfStream)
                {
                    textLine = file.ReadLine();

                    if (!textLine.Contains("!--"))
                    {
                        if (textLine.ToUpper().Contains("<ADD KEY=\"DB_" + key.ToUpper()))
                        {
                            int front = textLine.ToUpper().IndexOf("VALUE=") + 7;
                            textData = textData + textLine.Substring(front, textLine.Length - front);
                            textData = textData.Replace("\" />", "");
                            textData = textData.Trim();
                            textData = textData + Environment.NewLine;

                        }
                        else
                        {
                            textLine = "";
                        }

                    }
                    else
                    {
                        textLine = "";
                    }

                }
                
            }
            return textData;
        }

        private string GetAuthVoid(string key)
        {
            string textData = "";
            string textLine = "";
            using (System.IO.StreamReader file = new System.IO.StreamReader(AppDomain.CurrentDomain.BaseDirectory + "/bin/auth.config"))
            {
                while (!file.EndOfStream)
                {
                    textLine = file.ReadLine();

                    if (!textLine.Contains("!--"))
                    {
                        if (textLine.ToUpper().Contains("<ADD KEY=\"DB_" + key.ToUpper()))
                        {
                            int front = textLine.ToUpper().IndexOf("VALUE=") + 7;
                            textData = textData + textLine.Substring(front, textLine.Length - front);
                            textData = textData.Replace("\" />", "");
                            textData = textData.Trim();
                            textData = textData + Environment.NewLine;
                        }
                        else
                        {
                            textLine = "";
                        }
                    }
                    else
                    {
                        textLine = "";
                    }

                }

                
            
            }
            return textData;
        }


        public static void NewAuth(AccessToken accesstoken)
        {
            try
            {
                DbToken Logindb = initsqlserverDbToken(accesstoken);

                #region encode public key to getMd5 format

                string textData = string.Empty;
                string newkey = getMd5Hash(accesstoken.SqlServer);
                textData = GetAuth(newkey);

                if (string.IsNullOrEmpty(textData)) throw new Exception("No DB Found");

                #endregion

                #region decrypt full string and append line break

                string plainData = string.Empty;
                using (StringReader reader = new StringReader(textData))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        plainData += Decrypt(line, newkey);
                        plainData += Environment.NewLine;
                    }

                }

                #endregion

                #region get the decrypted data

                string[] stringSeparators = new string[] { "\r\n", "\n" };
                string[] splittedtext = plainData.Split(stringSeparators, StringSplitOptions.None);
                string Token = "";

                foreach (string item in splittedtext)
                {
                    if (item.Contains(";")? item.Split(';')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper(): item.Split(',')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper())
                    {
                        Token = item.Trim();
                        Token = Token.Replace("DATABASE", accesstoken.CompanyKey);
                        break;
                    }
                }
                #endregion

              
                #region check user count
                DbConnect.SetDbVarwithConnectionString(Token);
                

                string CheckToken = Token.Contains(";") ? Token.Split(';')[7].ToString() : Token.Split(',')[7].ToString();

                if (CheckToken == "true")
                {
                    DbUtil.DbConnect dq = new DbUtil.DbConnect();
                    UserDAL udl = new UserDAL();
                    try
                    {
                        dq.OpenConnection(Logindb);
                        
                            if (udl.UserIDCount(accesstoken.User, dq) <= 0)
                            {
                                throw new Exception("Unauthorized User");
                            }
                     
                    }
                    catch (Exception exp)
                    {
                        throw new Exception("Unable to connect to Database. Please check your network and Token Configuration. Details:" + exp.Message);
                    }
                    finally
                    {
                        dq.CloseConnection();
                        dq = null;
                        udl = null;
                    }

                }
                #endregion
            }
            catch (Exception exp)
            {

                throw new Exception("Unauthorized Auth Key. Details:" + exp.Message);
            }
        }

        public void NewAuthVoid(AccessToken accesstoken)
        {
            try
            {
                DbToken Logindb = initsqlserverDbToken(accesstoken);

                #region encode public key to getMd5 format

                string textData = string.Empty;
               
                string newkey = getMd5HashVoid(accesstoken.SqlServer);
                textData = GetAuthVoid(newkey);

                if (string.IsNullOrEmpty(textData)) throw new Exception("No DB Found");

                #endregion

                #region decrypt full string and append line break

                string plainData = string.Empty;
                using (StringReader reader = new StringReader(textData))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        plainData += DecryptString(line, newkey);
                        plainData += Environment.NewLine;
                    }

                }

                #endregion

                #region get the decrypted data

                string[] stringSeparators = new string[] { "\r\n", "\n" };
                string[] splittedtext = plainData.Split(stringSeparators, StringSplitOptions.None);
                string Token = "";

                foreach (string item in splittedtext)
                {
                    if (item.Contains(";") ? item.Split(';')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper() : item.Split(',')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper())
                    {
                        Token = item.Trim();
                        Token = Token.Replace("DATABASE", accesstoken.CompanyKey);
                        break;
                    }
                }

                #endregion

                DbConnect DB = new DbConnect();

                string CheckToken = Token.Contains(";") ? Token.Split(';')[7].ToString() : Token.Split(',')[7].ToString();

                if (CheckToken == "true")
                {
                    UserDAL udl = new UserDAL();
                    try
                    {
                        DB.OpenConnection(Logindb);

                        if (udl.UserIDCount(accesstoken.User, DB) <= 0)
                        {
                            throw new Exception("Unauthorized User");
                        }

                    }
                    catch (Exception exp)
                    {
                        throw new Exception("Unable to connect to Database. Please check your network and Token Configuration. Details:" + exp.Message);
                    }
                    finally
                    {
                        DB.CloseConnection();
                        DB = null;
                        udl = null;
                    }

                }
                
            }
            catch (Exception exp)
            {
                throw new Exception("Unauthorized Auth Key. Details:" + exp.Message);
            }
        }

        public static void NewAuth(AccessTokenDB accesstokendb)
        {
            try
            {
                DbToken Logindb = initsqlserverDbToken(accesstokendb);

                #region encode public key to getMd5 format

                string textData = string.Empty;
                string newkey = getMd5Hash(accesstokendb.SqlServer);
                textData =GetAuth(newkey);

                if (string.IsNullOrEmpty(textData)) throw new Exception("No DB Found");

                #endregion

                #region decrypt full string and append line break

                string plainData = string.Empty;
                using (StringReader reader = new StringReader(textData))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        plainData += Decrypt(line, newkey);
                        plainData += Environment.NewLine;
                    }

                }

                #endregion

                #region get the decrypted data

                string[] stringSeparators = new string[] { "\r\n", "\n" };
                string[] splittedtext = plainData.Split(stringSeparators, StringSplitOptions.None);
                string Token = "";

                foreach (string item in splittedtext)
                {
                    if (item.Contains(";") ? item.Split(';')[0].ToString().ToUpper() == accesstokendb.SqlServer.ToUpper() : item.Split(',')[0].ToString().ToUpper() == accesstokendb.SqlServer.ToUpper())
                    {
                        Token = item.Trim();
                        Token = Token.Replace("DATABASE", accesstokendb.CompanyKey);
                        break;
                    }
                }
                #endregion


                #region check user count
                DbConnect.SetDbVarwithConnectionString(Token);


                string CheckToken = Token.Contains(";") ? Token.Split(';')[7].ToString() : Token.Split(',')[7].ToString();

                if (CheckToken == "true")
                {
                    DbUtil.DbConnect dq = new DbUtil.DbConnect();
                    UserDAL udl = new UserDAL();
                    try
                    {
                        dq.OpenConnection(Logindb);

                        if (udl.UserIDCount(accesstokendb.User, dq) <= 0)
                        {
                            throw new Exception("Unauthorized User");
                        }

                    }
                    catch (Exception exp)
                    {
                        throw new Exception("Unable to connect to Database. Please check your network and Token Configuration. Details:" + exp.Message);
                    }
                    finally
                    {
                        dq.CloseConnection();
                        dq = null;
                        udl = null;
                    }

                }
                #endregion
            }
            catch (Exception exp)
            {

                throw new Exception("Unauthorized Auth Key. Details:" + exp.Message);
            }
        }


        //Old Implementation
        public static void OldAuth(AccessToken accesstoken)
        {
            try
            {
                DbToken Logindb = initsqlserverDbToken(accesstoken);

                #region encode public key to getMd5 format


                string newkey = getMd5Hash(accesstoken.CompanyKey);
                string textData = GetAuth(newkey);

                string plainData = string.Empty;

                using (StringReader reader = new StringReader(textData))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        plainData += Decrypt(line, newkey);
                        plainData += Environment.NewLine;
                    }

                }


                if (string.IsNullOrEmpty(plainData)) throw new Exception("No DB Found");
                #endregion

                #region get the decrypted data

                string[] stringSeparators = new string[] { "\r\n", "\n" };
                string[] splittedtext = plainData.Split(stringSeparators, StringSplitOptions.None);
                string Token = "";

                foreach (string item in splittedtext)
                {
                    if (string.IsNullOrEmpty(accesstoken.SqlServer))
                    {
                        Token = item.Trim();
                        break;
                    }
                    if (item.Contains(";")? item.Split(';')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper(): item.Split(',')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper())
                    {
                        Token = item.Trim();
                        break;
                    }
                }

                #endregion


                #region check user count
                DbConnect.SetDbVarwithConnectionString(Token);

                string CheckToken = Token.Contains(";")? Token.Split(';')[7].ToString() :Token.Split(',')[7].ToString();

                if (CheckToken == "true")
                {
                    DbConnect dq = new DbConnect();

                    UserDAL udl = new UserDAL();
                    try
                    {
                        dq.OpenConnection(Logindb);
                        if (udl.UserIDCount(accesstoken.User, dq) <= 0)
                        {
                            throw new Exception("Unauthorized User");
                        }

                    }
                    catch (Exception exp)
                    {
                        throw new Exception("Unable to connect to Database. Please check your network and Token Configuration. Details:" + exp.Message);
                    }
                    finally
                    {
                        dq.CloseConnection();
                        dq = null;
                        udl = null;

                    }

                }
                #endregion
            }
            catch (Exception exp)
            {

                throw new Exception("Unauthorized Auth Key. Details:" + exp.Message);
            }
        }

        public static void OldAuth(AccessTokenDB accesstokendb)
        {
            try
            {
                DbToken Logindb = initsqlserverDbToken(accesstokendb);

                #region encode public key to getMd5 format

                string newkey = getMd5Hash(accesstokendb.CompanyKey);
                string textData = GetAuth(newkey);

                string plainData = string.Empty;

                using (StringReader reader = new StringReader(textData))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        plainData += Decrypt(line, newkey);
                        plainData += Environment.NewLine;
                    }

                }

                #endregion

                #region get the decrypted data

                string[] stringSeparators = new string[] { "\r\n", "\n" };
                string[] splittedtext = plainData.Split(stringSeparators, StringSplitOptions.None);
                string Token = "";

                foreach (string item in splittedtext)
                {
                    if (string.IsNullOrEmpty(accesstokendb.SqlServer))
                    {
                        Token = item.Trim();
                        break;
                    }

                    if (item.Contains(";") ? item.Split(';')[0].ToString().ToUpper() == accesstokendb.SqlServer.ToUpper() : item.Split(',')[0].ToString().ToUpper() == accesstokendb.SqlServer.ToUpper())
                    {
                        Token = item.Trim();
                        break;
                    }
                }

                #endregion


                #region check user count
                DbConnect.SetDbVarwithConnectionString(Token);

                string CheckToken = Token.Contains(";") ? Token.Split(';')[7].ToString() : Token.Split(',')[7].ToString();

                if (CheckToken == "true")
                {
                    DbConnect dq = new DbConnect();

                    UserDAL udl = new UserDAL();
                    try
                    {
                        dq.OpenConnection(Logindb);
                        if (udl.UserIDCountDB(accesstokendb.User, dq) <= 0)
                        {
                            throw new Exception("Unauthorized User");
                        }

                    }
                    catch (Exception exp)
                    {
                        throw new Exception("Unable to connect to Database. Please check your network and Token Configuration. Details:" + exp.Message);
                    }
                    finally
                    {
                        dq.CloseConnection();
                        dq = null;
                        udl = null;

                    }

                }
                #endregion
            }
            catch (Exception exp)
            {

                throw new Exception("Unauthorized Auth Key. Details:" + exp.Message);
            }
        }

        #endregion

        public static void initsqlserver(AccessToken accesstoken)
        {
            if (ConfigurationManager.AppSettings["NewAuth"] != null && ConfigurationManager.AppSettings["NewAuth"].ToString().Trim() == "T") NewAuth(accesstoken);
            else OldAuth(accesstoken);
        }

        public static DbToken initsqlserverDbToken(AccessTokenDB accesstoken)
        {
            if (ConfigurationManager.AppSettings["NewAuth"] != null && ConfigurationManager.AppSettings["NewAuth"].ToString().Trim() == "T") return NewAuthDbToken(accesstoken);
            else return OldAuthDbToken(accesstoken);


        }

        public static DbToken initsqlserverDbToken(AccessToken accesstoken)
        {
            if (ConfigurationManager.AppSettings["NewAuth"] != null && ConfigurationManager.AppSettings["NewAuth"].ToString().Trim() == "T") return NewAuthDbToken(accesstoken);
            else return OldAuthDbToken(accesstoken);


        }

        public static void initsqlserver(AccessTokenDB accesstokendb)
        {
            if (ConfigurationManager.AppSettings["NewAuth"] != null && ConfigurationManager.AppSettings["NewAuth"].ToString().Trim() == "T") NewAuth(accesstokendb);
            else OldAuth(accesstokendb);
        }


        public static string[] RemoveDuplicates(string[] myList)
        {
            System.Collections.ArrayList newList = new System.Collections.ArrayList();

            foreach (string str in myList)
                if (!newList.Contains(str))
                    newList.Add(str);
            return (string[])newList.ToArray(typeof(string));

        }

        public static string ProcessFileName(string filename, string fileextension)
        {
            if (filename.Contains("\\"))
            {
                if (filename.Split('\\')[filename.Split('\\').Length - 1].Contains("."))
                {
                    filename = filename.Replace(filename.Split('\\')[filename.Split('\\').Length - 1].Split('.')[filename.Split('\\')[filename.Split('\\').Length - 1].Split('.').Length - 1].ToString(), "").Replace(".", "") + '_' + System.DateTime.Now.ToString("dd_MM_yyyy_ssmmhh") + "." + fileextension;
                }
                else
                {
                    filename = filename + '_' + System.DateTime.Now.ToString("dd_MM_yyyy_ssmmhh") + "." + fileextension;
                }

            }
            else
            {
                if (filename.Contains("."))
                {
                    filename = "\\output\\" + filename.Replace(filename.Split('.')[filename.Split('.').Length - 1].ToString(), "").Replace(".", "") + '_' + System.DateTime.Now.ToString("dd_MM_yyyy_ssmmhh") + "." + fileextension;
                }
                else
                {
                    filename = filename + '_' + System.DateTime.Now.ToString("dd_MM_yyyy_ssmmhh") + "." + fileextension;
                    filename = "\\output\\" + filename;
                }
            }

            return filename;
        }

        public static string getMd5Hash(string input)
        {
            // Create a new instance of the MD5CryptoServiceProvider object.
            MD5 md5Hasher = MD5.Create();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        public string getMd5HashVoid(string input)
        {
            // Create a new instance of the MD5CryptoServiceProvider object.
            MD5 md5Hasher = MD5.Create();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        private static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();

            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            return decryptedData;

        }

        private byte[] DecryptByte(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();

            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            return decryptedData;

        }


        private static string Decrypt(string cipherText, string Password)
        {
            // Get the bytes of the string
            byte[] bytesToBeDecrypted = Convert.FromBase64String(cipherText);

            PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

            byte[] bytesDecrypted = Decrypt(bytesToBeDecrypted, passwordBytes.GetBytes(32), passwordBytes.GetBytes(16));

            return Encoding.Unicode.GetString(bytesDecrypted);
        }

        private string DecryptString(string cipherText, string Password)
        {
            // Get the bytes of the string
            byte[] bytesToBeDecrypted = Convert.FromBase64String(cipherText);

            PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

            byte[] bytesDecrypted = DecryptByte(bytesToBeDecrypted, passwordBytes.GetBytes(32), passwordBytes.GetBytes(16));

            return Encoding.Unicode.GetString(bytesDecrypted);
        }

        public static string Decrypting(string Source, string key)
        {
            bool useHashing = true;
            byte[] keyArray;
            byte[] toEncryptArray = Convert.FromBase64String(Source);

            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(System.Text.UTF8Encoding.UTF8.GetBytes(key));

                hashmd5.Clear();
            }
            else
                keyArray = System.Text.UTF8Encoding.UTF8.GetBytes(key);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            UTF8Encoding myutf = new UTF8Encoding();
            return myutf.GetString(resultArray);
        }

        #region number to words

        private static readonly string[] IncrementsOfOneEnglish = new[] { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };
        private static readonly string[] IncrementsOfTenEnglish = new[] { "", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };

		private static readonly string[] IncrementsOfOneIndonesia = new[] { "Nol", "Satu", "Dua", "Tiga", "Empat", "Lima", "Enam", "Tujuh", "Delapan", "Sembilan", "Sepuluh", "Sebelas", "Dua Belas", "Tiga Belas", "Empat Belas", "Lima Belas", "Enam Belas", "Tujuh Belas", "Delapan Belas", "Sembilan Belas" };
		private static readonly string[] IncrementsOfTenIndonesia = new[] { "", "", "Dua Puluh", "Tiga Puluh", "Empat Puluh", "Lima Puluh", "Enam Puluh", "Tujuh Puluh", "Delapan Puluh", "Sembilan Puluh" };


		private const string BillionNameEnglish = "billion";
        private const string MillionNameEnglish = "million";
        private const string ThousandNameEnglish = "thousand";
        private const string HundredNameEnglish = "hundred";
        private const string AndNameEnglish = "and";

		private const string BillionNameIndonesia = "Miliar";
		private const string MillionNameIndonesia = "Juta";
		private const string ThousandNameIndonesia = "Ribu";
		private const string HundredNameIndonesia = "Ratus";
		private const string AndNameIndonesia = "lanvodex";

		public static string GetName(long i, int languange) //languange 0=English 1=Indo
        {
            string ret = "";

			string BillionName;
			string MillionName;
			string ThousandName;


            switch (languange)
            {
				case 1:
					BillionName = BillionNameIndonesia;
					MillionName = MillionNameIndonesia;
					ThousandName = ThousandNameIndonesia;
					break;
				default:
					BillionName = BillionNameEnglish;
					MillionName = MillionNameEnglish;
					ThousandName = ThousandNameEnglish;
					break;
			}



			if (i >= 1000000000)
			{
				ret = ret + ParseTriplet(i / 1000000000, languange) + " " + BillionName;
				i %= 1000000000;
				if (i == 0)
					return ret;
			}

			if (i >= 1000000)
			{
				if (ret.Length > 0)
				{
					ret += ", ";
				}

				ret = ret + ParseTriplet(i / 1000000, languange) + " " + MillionName;
				i %= 1000000;
				if (i == 0)
					return ret;
			}

			if (i >= 1000)
			{
				if (ret.Length > 0)
				{
					ret += ", ";
				}

				ret = ret + ParseTriplet(i / 1000, languange) + " " + ThousandName;
				i %= 1000;
				if (i == 0)
					return ret;
			}

			if (ret.Length > 0)
			{
				ret += ", ";
			}
			ret += ParseTriplet(i, languange);
			return ret;
        }

        private static string ParseTriplet(long i, int languange)
        {
			string[] IncrementsOfOne;
			string HundredName;
			string AndName;
			string[] IncrementsOfTen;
			switch (languange) //languange 0=English 1=Indo
            {
				case 1:
					IncrementsOfOne = IncrementsOfOneIndonesia;
					HundredName = HundredNameIndonesia;
					AndName = AndNameIndonesia;
					IncrementsOfTen = IncrementsOfTenIndonesia;
					break;
				default:
					IncrementsOfOne = IncrementsOfOneEnglish;
					HundredName = HundredNameEnglish;
					AndName = AndNameEnglish;
					IncrementsOfTen = IncrementsOfTenEnglish;
					break;
			}

			string ret = "";



            if (i >= 100)
            {
                ret = ret + IncrementsOfOne[i / 100] + " " + HundredName;
                i %= 100;
				if (i == 0)
					return ret;
            }


            if (ret.Length > 0)
            {
                ret = ret + " " + AndName + " ";
            }


            if (i >= 20)
            {
                ret += IncrementsOfTen[i / 10];
                i %= 10;

                if (i == 0)
                    return ret;
            }

            if (ret.Length > 0)
            {
                ret += " ";
            }

            ret += IncrementsOfOne[i];
            return ret;

        }
        #endregion

        public static string EncryptEpayroll(string toEncrypt, bool useHashing)
        {
            byte[] keyArray;
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);
            string epayrollkey = "EPAYROLL_KEY_PLACEHOLDER";
            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(epayrollkey));

                hashmd5.Clear();
            }
            else
                keyArray = System.Text.Encoding.UTF8.GetBytes(epayrollkey);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
            tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            System.Security.Cryptography.ICryptoTransform cTransform = tdes.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string DecryptEpayroll(string cipherString, bool useHashing)
        {
            byte[] keyArray;
            byte[] toEncryptArray = Convert.FromBase64String(cipherString);
            string epayrollkey = "EPAYROLL_KEY_PLACEHOLDER";

            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(epayrollkey));

                hashmd5.Clear();
            }
            else
                keyArray = System.Text.Encoding.UTF8.GetBytes(epayrollkey);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
            tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return System.Text.Encoding.UTF8.GetString(resultArray);
        }


        #region private function

        //new implementation
        protected static DbToken NewAuthDbToken(AccessTokenDB accesstoken)
        {
            DbToken logindb = new DbToken();
           
            try
            {

                #region encode public key to getMd5 format

                string textData = string.Empty;
                string newkey = getMd5Hash(accesstoken.SqlServer);
                textData = GetAuth(newkey);

                if (string.IsNullOrEmpty(textData)) throw new Exception("No DB Found");

                #endregion

                #region decrypt full string and append line break

                string plainData = string.Empty;
                using (StringReader reader = new StringReader(textData))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        plainData += Decrypt(line, newkey);
                        plainData += Environment.NewLine;
                    }

                }

                #endregion

                #region get the decrypted data

                string[] stringSeparators = new string[] { "\r\n", "\n" };
                string[] splittedtext = plainData.Split(stringSeparators, StringSplitOptions.None);
                string Token = "";

                foreach (string item in splittedtext)
                {
                    if (item.Contains(";") ? item.Split(';')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper() : item.Split(',')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper())
                    {
                        Token = item.Trim();
                        Token = Token.Replace("DATABASE", accesstoken.CompanyKey);
                        break;
                    }
                }
                #endregion

                string[] tokensplitter = Token.Contains(";") ? Token.Split(';') : Token.Split(',');

                logindb.Server = tokensplitter[0].ToString();
                logindb.Database = tokensplitter[1].ToString();
                logindb.User = tokensplitter[2].ToString();
                logindb.Id = tokensplitter[3].ToString();
                logindb.DbSource = Convert.ToInt32(tokensplitter[4].ToString());
                logindb.PromptDebugInfo = tokensplitter[5].ToString();
                logindb.DebugFilePath = tokensplitter[6].ToString();
                logindb.ParamSyntax = "@";

                if (accesstoken.CompanyKey.Trim().ToUpper() != logindb.Database.Trim().ToUpper()) //check login database name with auth database
                {
                    throw new Exception("Auth key database and login database name not match. Connection Fail.");
                }
                #region check user count
                string CheckToken = Token.Contains(";") ? Token.Split(';')[7].ToString() : Token.Split(',')[7].ToString();

                if (CheckToken == "true")
                {
                    DbUtil.DbConnect dq = new DbUtil.DbConnect();

                    UserDAL udl = new UserDAL();
                    try
                    {
                        dq.OpenConnection(logindb);
                      
                            if (udl.UserIDCount(accesstoken.User, dq) <= 0)
                            {
                                throw new Exception("Unauthorized User");
                            }
                        
                    }
                    catch (Exception exp)
                    {
                        throw new Exception("Unable to connect to Database. Please check your network and Token Configuration. Details:" + exp.Message);
                    }
                    finally
                    {
                        dq.CloseConnection();
                        dq = null;
                        udl = null;

                    }

                }
                #endregion
            }
            catch (Exception exp)
            {

                throw new Exception("Unauthorized Auth Key. Details:" + exp.Message);
            }

            return logindb;
        }

        protected static DbToken NewAuthDbToken(AccessToken accesstoken)
        {
            DbToken logindb = new DbToken();

            try
            {

                #region encode public key to getMd5 format

                string textData = string.Empty;
                string newkey = getMd5Hash(accesstoken.SqlServer);
                textData = GetAuth(newkey);

                if (string.IsNullOrEmpty(textData)) throw new Exception("No DB Found");

                #endregion

                #region decrypt full string and append line break

                string plainData = string.Empty;
                using (StringReader reader = new StringReader(textData))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        plainData += Decrypt(line, newkey);
                        plainData += Environment.NewLine;
                    }

                }

                #endregion

                #region get the decrypted data

                string[] stringSeparators = new string[] { "\r\n", "\n" };
                string[] splittedtext = plainData.Split(stringSeparators, StringSplitOptions.None);
                string Token = "";

                foreach (string item in splittedtext)
                {
                    if (item.Contains(";") ? item.Split(';')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper() : item.Split(',')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper())
                    {
                        Token = item.Trim();
                        Token = Token.Replace("DATABASE", accesstoken.CompanyKey);
                        break;
                    }
                }
                #endregion

                string[] tokensplitter = Token.Contains(";") ? Token.Split(';') : Token.Split(',');

                logindb.Server = tokensplitter[0].ToString();
                logindb.Database = tokensplitter[1].ToString();
                logindb.User = tokensplitter[2].ToString();
                logindb.Id = tokensplitter[3].ToString();
                logindb.DbSource = Convert.ToInt32(tokensplitter[4].ToString());
                logindb.PromptDebugInfo = tokensplitter[5].ToString();
                logindb.DebugFilePath = tokensplitter[6].ToString();
                logindb.ParamSyntax = "@";

                #region check user count
                string CheckToken = Token.Contains(";") ? Token.Split(';')[7].ToString() : Token.Split(',')[7].ToString();

                if (CheckToken == "true")
                {
                    DbUtil.DbConnect dq = new DbUtil.DbConnect();

                    UserDAL udl = new UserDAL();
                    try
                    {
                        dq.OpenConnection(logindb);
                     
                            if (udl.UserIDCount(accesstoken.User, dq) <= 0)
                            {
                                throw new Exception("Unauthorized User");
                            }
                       
                    }
                    catch (Exception exp)
                    {
                        throw new Exception("Unable to connect to Database. Please check your network and Token Configuration. Details:" + exp.Message);
                    }
                    finally
                    {
                        dq.CloseConnection();
                        dq = null;
                        udl = null;

                    }

                }
                #endregion
            }
            catch (Exception exp)
            {

                throw new Exception("Unauthorized Auth Key. Details:" + exp.Message);
            }

            return logindb;
        }


        //old implementation
        protected static DbToken OldAuthDbToken(AccessTokenDB accesstoken)
        {
            DbToken logindb = new DbToken();
            try
            {

                #region encode public key to getMd5 format


                string newkey = getMd5Hash(accesstoken.CompanyKey);
                string textData = GetAuth(newkey);

                string plainData = string.Empty;

                using (StringReader reader = new StringReader(textData))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        plainData += Decrypt(line, newkey);
                        plainData += Environment.NewLine;
                    }

                }

                #endregion

                #region get the decrypted data

                string[] stringSeparators = new string[] { "\r\n", "\n" };
                string[] splittedtext = plainData.Split(stringSeparators, StringSplitOptions.None);
                string Token = "";

                foreach (string item in splittedtext)
                {
                    if (string.IsNullOrEmpty(accesstoken.SqlServer))
                    {
                        Token = item.Trim();
                        break;
                    }

                    if (item.Contains(";") ? item.Split(';')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper() : item.Split(',')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper())
                    {
                        Token = item.Trim();
                        break;
                    }
                }

                #endregion

                string[] tokensplitter = Token.Contains(";") ? Token.Split(';') : Token.Split(',');

                logindb.Server = tokensplitter[0].ToString();
                logindb.Database = tokensplitter[1].ToString();
                logindb.User = tokensplitter[2].ToString();
                logindb.Id = tokensplitter[3].ToString();
                logindb.DbSource = Convert.ToInt32(tokensplitter[4].ToString());
                logindb.PromptDebugInfo = tokensplitter[5].ToString();
                logindb.DebugFilePath = tokensplitter[6].ToString();
                logindb.ParamSyntax = "@";

                #region check user count
                string CheckToken = Token.Contains(";") ? Token.Split(';')[7].ToString() : Token.Split(',')[7].ToString();

                if (CheckToken == "true")
                {
                    DbUtil.DbConnect dq = new DbUtil.DbConnect();

                    UserDAL udl = new UserDAL();
                    try
                    {
                        dq.OpenConnection(logindb);
                        if (udl.UserIDCountDB(accesstoken.User, dq) <= 0)
                        {
                            throw new Exception("Unauthorized User");
                        }

                    }
                    catch (Exception exp)
                    {
                        throw new Exception("Unable to connect to Database. Please check your network and Token Configuration. Details:" + exp.Message);
                    }
                    finally
                    {
                        dq.CloseConnection();
                        dq = null;
                        udl = null;

                    }

                }
                #endregion
            }
            catch (Exception exp)
            {

                throw new Exception("Unauthorized Auth Key. Details:" + exp.Message);
            }
            return logindb;
        }

        protected static DbToken OldAuthDbToken(AccessToken accesstoken)
        {
            DbToken logindb = new DbToken();
            try
            {

                #region encode public key to getMd5 format


                string newkey = getMd5Hash(accesstoken.CompanyKey);
                string textData = GetAuth(newkey);

                string plainData = string.Empty;

                using (StringReader reader = new StringReader(textData))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        plainData += Decrypt(line, newkey);
                        plainData += Environment.NewLine;
                    }

                }

                #endregion

                #region get the decrypted data

                string[] stringSeparators = new string[] { "\r\n", "\n" };
                string[] splittedtext = plainData.Split(stringSeparators, StringSplitOptions.None);
                string Token = "";

                foreach (string item in splittedtext)
                {
                    if (string.IsNullOrEmpty(accesstoken.SqlServer))
                    {
                        Token = item.Trim();
                        break;
                    }

                    if (item.Contains(";") ? item.Split(';')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper() : item.Split(',')[0].ToString().ToUpper() == accesstoken.SqlServer.ToUpper())
                    {
                        Token = item.Trim();
                        break;
                    }
                }

                #endregion
                string[] tokensplitter = Token.Contains(";") ? Token.Split(';') : Token.Split(',');

                logindb.Server = tokensplitter[0].ToString();
                logindb.Database = tokensplitter[1].ToString();
                logindb.User = tokensplitter[2].ToString();
                logindb.Id = tokensplitter[3].ToString();
                logindb.DbSource = Convert.ToInt32(tokensplitter[4].ToString());
                logindb.PromptDebugInfo = tokensplitter[5].ToString();
                logindb.DebugFilePath = tokensplitter[6].ToString();
                logindb.ParamSyntax = "@";

                #region check user count
                string CheckToken = Token.Contains(";") ? Token.Split(';')[7].ToString() : Token.Split(',')[7].ToString();

                if (CheckToken == "true")
                {
                    DbUtil.DbConnect dq = new DbUtil.DbConnect();

                    UserDAL udl = new UserDAL();
                    try
                    {
                        dq.OpenConnection(logindb);
                        if (udl.UserIDCountDB(accesstoken.User.UserID, dq) <= 0)
                        {
                            throw new Exception("Unauthorized User");
                        }

                    }
                    catch (Exception exp)
                    {
                        throw new Exception("Unable to connect to Database. Please check your network and Token Configuration. Details:" + exp.Message);
                    }
                    finally
                    {
                        dq.CloseConnection();
                        dq = null;
                        udl = null;

                    }

                }
                #endregion
            }
            catch (Exception exp)
            {

                throw new Exception("Unauthorized Auth Key. Details:" + exp.Message);
            }
            return logindb;
        }

        #endregion

        public static DbToken GetDbToken(AccessToken accesstoken)
        {
            DbToken logindb = new DbToken();
            try
            {
                string Server = accesstoken.SqlServer;
                string Database = accesstoken.CompanyKey;
                string User = accesstoken.User.UserID;

                string connectType = ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();
                string Id = ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();

                int DbSource = (connectType == "SQL") ? 1 : ((connectType == "ADSOLEDB") ? 2 : (connectType == "ADS") ? 3 : 0);
                string PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString().Trim();
                string DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString().Trim();
                logindb.Server = Server;
                logindb.Database = Database;
                logindb.User = User;
                logindb.Id = Id;
                logindb.DbSource = DbSource;
                logindb.PromptDebugInfo = PromptDebugInfo;
                logindb.DebugFilePath = DebugFilePath;
                logindb.ParamSyntax = "@";

                DbUtil.DbConnect dq = new DbUtil.DbConnect();
                UserDAL udl = new UserDAL();
                try
                {
                    dq.OpenConnection(logindb);
                    if (udl.UserIDCount(accesstoken.User, dq) <= 0)
                    {
                        throw new Exception("Unauthorized User");
                    }
                }
                catch (Exception exp)
                {
                    throw new Exception("Unable to connect to Database. Please check your network and Token Configuration. Details:" + exp.Message);
                }
                finally
                {
                    dq.CloseConnection();
                    dq = null;
                    udl = null;
                }
            }
            catch (Exception exp)
            {
                throw new Exception("Unauthorized Auth Key. Details:" + exp.Message);
            }
            return logindb;
        }

        /// <summary>
        /// Get distinct data.Columns included here are the columns that will only be distinct.
        /// If sumColumnNames is included then it will make other column as key to get sum result
        /// </summary>
        /// <param name="dt">Datatbale</param>
        /// <param name="columnNames">List of Column that will be distinct. If include sumColumn then this can be empty or null</param>
        /// <param name="sumColumnNames">List of Column name to get sum. If this is included then columnNames param can be empty or null</param>
        public static System.Data.DataTable DistinctColumns(System.Data.DataTable dt, List<string> columnNames = null, List<string> sumColumnNames = null)
        {
            bool isSumColumn = sumColumnNames != null && sumColumnNames.Count > 0;
            if(columnNames == null)
            {
                columnNames = new List<string>();
                foreach(DataColumn column in dt.Columns)
                {
                    if (isSumColumn)
                    {
                        if(!sumColumnNames.Contains(column.ColumnName.Trim())) columnNames.Add(column.ColumnName.Trim());
                    }
                    else
                    {
                        columnNames.Add(column.ColumnName.Trim());
                    }
                }
            }
            //Remove all trailing space
            if(dt != null)
            {
                for(int j = 0; j < dt.Rows.Count; j++)
                {
                    for(int k = 0; k < dt.Columns.Count; k++)
                    {
                        if (dt.Columns[k].DataType == Type.GetType("System.String")) dt.Rows[j][k] = dt.Rows[j][k].ToString().TrimEnd();
                    }
                }
            }

            DataTable dt_clone = dt.Copy();
            if (isSumColumn)
            {
                //Check if column for sum is in the data table else delete it from the sumColumnNames List
                List<string> sumColumnExist = new List<string>();
                foreach(string sumCol in sumColumnNames)
                {
                    if (dt.Columns.Contains(sumCol)) sumColumnExist.Add(sumCol);
                }
                DataTable newDataTable = new DataView(dt_clone).ToTable(true, columnNames.ToArray());
                foreach (string sumCol in sumColumnExist)
                {//Copy Column for sum
                    DataColumn dataColumn = new DataColumn(dt_clone.Columns[sumCol].ColumnName);
                    dataColumn.DataType = dt_clone.Columns[sumCol].DataType;
                    newDataTable.Columns.Add(dataColumn);
                }
                
                foreach (DataRow newDataRow in newDataTable.Rows)
                {
                    string condition = "";
                    foreach (string columnName in columnNames)
                    {
                        string subCondition = "";
                        if (newDataTable.Columns[columnName].DataType == typeof (string)) subCondition = columnName + " = '" + newDataRow[columnName].ToString().Trim().Replace("'", "''") + "' ";
                        else if (newDataTable.Columns[columnName].DataType == typeof(DateTime)) subCondition = newDataRow[columnName] == DBNull.Value ? columnName + " is null " : columnName + " = '" + Convert.ToDateTime(newDataRow[columnName]).ToString("yyyy-MM-dd HH:mm:ss.fffffff", System.Globalization.CultureInfo.InvariantCulture) + "' ";
                        else
                        {
                            if (newDataRow[columnName].ToString().Trim() == "") subCondition = columnName + " is null ";
                            else subCondition = columnName + " = " + newDataRow[columnName].ToString().Trim() + " ";
                        }                            
                        if (string.IsNullOrEmpty(condition)) condition = subCondition;
                        else condition = condition + " AND " + subCondition;
                    }
                    foreach(string newDataColName in sumColumnExist)
                    { //Get the sum
                        var sum = dt_clone.Compute("Sum(" + newDataColName + ")", condition);
                        newDataRow[newDataColName] = sum;
                    }
                }
                dt_clone.Dispose();
                return newDataTable;
            }
            else
            {
                DataTable newDataTable = new DataView(dt_clone).ToTable(true, columnNames.ToArray());
                dt_clone.Dispose();
                return newDataTable;
            }
        }


	}
}
