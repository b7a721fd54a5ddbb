using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using Amazon.S3;
using Amazon.S3.Model;
using iTextSharp.text.pdf;
using Lorrerex.DbUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;
using Renci.SshNet;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// What RunPdetailLogic calls around its readers and loaders: the employee number column and
    /// the NRIC lookup of an import, the dynamic (allowance column) and casual imports, and the
    /// transfer of the files a run wrote (SFTP by SFTP_CREDENTIAL_SETTING, S3, PGP, password-protected PDFs).
    /// </summary>
    public partial class PDetailBAL
    {
        private string sftpHost = string.Empty;
        private string sftpUser = string.Empty;
        private string sftpPassword = string.Empty;
        private string sftpRemotePath = string.Empty;
        private int sftpPort = 22;

        #region Import

        /// <summary>The imported table's employee number column (EMP_NO, EMPNO, EMPCODE, "Employee No"), else empty.</summary>
        private string GetEmpNoColumn(DataTable dt)
        {
            foreach (DataColumn column in dt.Columns)
            {
                string name = column.ColumnName.Replace(" ", "").Replace("_", "").Trim().ToUpper();
                if (name == "EMPNO" || name == "EMPCODE" || name == "EMPLOYEENO")
                    return column.ColumnName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills EMP_NO of each row from its NRIC (NEW_IC or NRIC column) where the employments are
        /// merged under one NRIC: the latest employee number holding it. Rows whose NRIC matches no
        /// employee are removed and listed as skipped; a failed lookup returns "System Error".
        /// </summary>
        private string ConvertEmpNoFromNric(ref DataTable dt, DbConnect dbconn)
        {
            string nricColumn = dt.Columns.Contains("NEW_IC") ? "NEW_IC" : dt.Columns.Contains("NRIC") ? "NRIC" : string.Empty;
            if (nricColumn == string.Empty)
                return "System Error: no NRIC column in the import.";
            if (!dt.Columns.Contains("EMP_NO"))
                dt.Columns.Add("EMP_NO", typeof(string));

            string message = string.Empty;
            EmployeeDAL employeeDAL = new EmployeeDAL();
            try
            {
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    Employee employee = new Employee();
                    employee.Nric = dt.Rows[i][nricColumn].ToString().Trim();
                    DataTable dtEmp = employeeDAL.LoadEmployeeByNricForCheckDuplicate(employee, dbconn);
                    if (dtEmp.Rows.Count == 0)
                    {
                        message = "Line " + (i + 1).ToString() + " NRIC [" + employee.Nric + "] not found - Skipped." + Environment.NewLine + message;
                        dt.Rows.RemoveAt(i);
                        continue;
                    }
                    dt.Rows[i]["EMP_NO"] = dtEmp.Rows[dtEmp.Rows.Count - 1]["EMP_NO"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                return "System Error: " + ex.Message;
            }
            return message;
        }

        /// <summary>
        /// Turns the imported table into rows of the staging table tablename (TABLE_REF_TEMP): the
        /// employee check and the general payroll rows (one per Field) of RunDynamicLogicApi; for a
        /// dynamic import each column that is no staging column is an allowance code, and each of its
        /// non-empty values becomes one row (FIELD the code, VALUE_EE the value). dt becomes the
        /// staging rows; the result lists the invalid and terminated employees.
        /// </summary>
        private string RunDynamicLogic(ref DataTable dt, string sPeriod, TableRef tablereftemp, string tablename, bool IsGeneralPayrollImport, AccessToken accesstoken)
        {
            if (!dt.Columns.Contains("IMPORT_STATUS")) dt.Columns.Add("IMPORT_STATUS", typeof(string));
            if (!dt.Columns.Contains("IMPORT_MESSAGE")) dt.Columns.Add("IMPORT_MESSAGE", typeof(string));
            DataTable dtNew = RunDynamicLogicApi(ref dt, sPeriod, tablename, IsGeneralPayrollImport, accesstoken);
            string message = string.Join(string.Empty, dt.AsEnumerable().Where(r => r.RowState != DataRowState.Deleted && r["IMPORT_STATUS"].ToString() == "Fail")
                .Select(r => r["IMPORT_MESSAGE"].ToString()).ToArray());
            if (HasError)
                return "Import failed" + Environment.NewLine + message;

            if (!IsGeneralPayrollImport && dtNew.Columns.Contains("FIELD") && dtNew.Columns.Contains("VALUE_EE"))
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    foreach (DataColumn column in dt.Columns)
                    {
                        if (dtNew.Columns.Contains(column.ColumnName) || column.ColumnName.StartsWith("IMPORT_")) continue;
                        decimal value;
                        if (!decimal.TryParse(row[column].ToString().Trim(), out value) || value == 0) continue;
                        DataRow rowNew = dtNew.NewRow();
                        foreach (DataColumn shared in dt.Columns)
                            if (dtNew.Columns.Contains(shared.ColumnName) && dtNew.Columns[shared.ColumnName].Expression == string.Empty && !shared.ColumnName.StartsWith("IMPORT_"))
                                rowNew[shared.ColumnName] = row[shared];
                        rowNew["FIELD"] = column.ColumnName.Trim().ToUpper();
                        rowNew["VALUE_EE"] = value;
                        dtNew.Rows.Add(rowNew);
                    }
                }
            }
            dtNew.Columns.Remove("IMPORT_STATUS");
            dtNew.Columns.Remove("IMPORT_MESSAGE");
            dt = dtNew;
            return message;
        }

        /// <summary>
        /// Step 2 of a casual import: brings each employee's department up to the one the import
        /// gives (the column ValidateCasualImport checked). A failure sets HasError.
        /// </summary>
        private string ProcessCasualData(DataTable dt, TableRef tablereftemp, AccessToken accesstoken)
        {
            if (!dt.Columns.Contains("EMPCODE") || !dt.Columns.Contains("DEPARTMENT_CODE"))
                return string.Empty;
            string sql = "UPDATE EMPLOYEE SET DEPARTMENT_CODE = @DEPARTMENT_CODE WHERE EMP_NO = @EMP_NO".Replace("@", dbCon.ParamSyntax);
            foreach (DataRow row in dt.Rows)
            {
                if (row["DEPARTMENT_CODE"].ToString().Trim() == string.Empty) continue;
                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    { dbCon.ParamSyntax + "DEPARTMENT_CODE", row["DEPARTMENT_CODE"].ToString().Trim() },
                    { dbCon.ParamSyntax + "EMP_NO", row["EMPCODE"].ToString().Trim() }
                };
                dbCon.ExecuteNonQuery(sql, dbCon.dbTrans, param);
                if (!string.IsNullOrEmpty(dbCon.ErrMsg.Trim()))
                {
                    HasError = true;
                    return "Employee [" + row["EMPCODE"].ToString().Trim() + "]: " + dbCon.ErrMsg.Trim();
                }
            }
            return string.Empty;
        }

        #endregion

        #region Transfer

        /// <summary>
        /// Loads the SFTP account of the company (and of profile, DEFAULT when empty) from the DESC/PARM
        /// rows of SFTP_CREDENTIAL_SETTING; true when it names a host and a user.
        /// </summary>
        private bool Get_SFTP_CREDENTIAL_SETTING(string company, string logLocation, string profile)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbCon.ParamSyntax + "COMPANY", company },
                { dbCon.ParamSyntax + "PROFILECODE", string.IsNullOrEmpty(profile) ? "DEFAULT" : profile }
            };
            dbCon.FillTable("SELECT [DESC], PARM FROM SFTP_CREDENTIAL_SETTING WHERE COMPANY = @COMPANY AND PROFILECODE = @PROFILECODE".Replace("@", dbCon.ParamSyntax), dbCon.dbTrans, ref dt, param);
            foreach (DataRow dr in dt.Rows)
            {
                string desc = dr["DESC"].ToString().Trim().ToLower();
                string parm = dr["PARM"].ToString().Trim();
                if (desc == "ip/address" || desc == "host") sftpHost = parm;
                else if (desc == "user id" || desc == "username") sftpUser = parm;
                else if (desc == "password") sftpPassword = parm;
                else if (desc == "port") int.TryParse(parm, out sftpPort);
                else if (desc.Contains("location") || desc.Contains("path")) sftpRemotePath = parm;
            }
            bool found = sftpHost != string.Empty && sftpUser != string.Empty;
            if (!found)
                WriteTransferLog(logLocation, "SFTP credential not found in SFTP_CREDENTIAL_SETTING for " + company + " " + profile + " " + dbCon.ErrMsg);
            return found;
        }

        /// <summary>Uploads every file of folder\OUT (the encrypted output) to the SFTP account.</summary>
        private void SendSftp(string logLocation, string folder)
        {
            string outFolder = Path.Combine(folder, "OUT");
            foreach (string file in Directory.Exists(outFolder) ? Directory.GetFiles(outFolder) : new string[0])
                SendSftpOnlyOneFile(logLocation, file);
        }

        /// <summary>Uploads one file to the remote folder of the SFTP account, logging the outcome.</summary>
        private void SendSftpOnlyOneFile(string logLocation, string file)
        {
            try
            {
                using (SftpClient client = new SftpClient(sftpHost, sftpPort, sftpUser, sftpPassword))
                using (FileStream stream = File.OpenRead(file))
                {
                    client.Connect();
                    string remote = (sftpRemotePath.TrimEnd('/') + "/" + Path.GetFileName(file)).TrimStart('/');
                    client.UploadFile(stream, sftpRemotePath == string.Empty ? Path.GetFileName(file) : "/" + remote, true);
                    client.Disconnect();
                }
                WriteTransferLog(logLocation, "File uploaded: " + file);
            }
            catch (Exception ex)
            {
                WriteTransferLog(logLocation, "SFTP upload of " + file + " failed: " + ex.Message);
            }
        }

        private static AmazonS3Client S3Client()
        {
            return new AmazonS3Client(ConfigurationManager.AppSettings["AWSAccessKey"], ConfigurationManager.AppSettings["AWSSecretKey"],
                Amazon.RegionEndpoint.GetBySystemName(ConfigurationManager.AppSettings["AWSRegion"] ?? "ap-southeast-1"));
        }

        /// <summary>Uploads the files of folder to the S3 bucket (appSettings AWSBucketName).</summary>
        private void SendAWS(string logLocation, string folder)
        {
            try
            {
                using (AmazonS3Client client = S3Client())
                    foreach (string file in Directory.GetFiles(folder))
                    {
                        client.PutObjectAsync(new PutObjectRequest { BucketName = ConfigurationManager.AppSettings["AWSBucketName"], Key = Path.GetFileName(file), FilePath = file }).GetAwaiter().GetResult();
                        WriteTransferLog(logLocation, "File sent to S3: " + file);
                    }
            }
            catch (Exception ex)
            {
                WriteTransferLog(logLocation, "S3 upload failed: " + ex.Message);
            }
        }

        /// <summary>Downloads the S3 object named as file (its file name) to file; false when it fails.</summary>
        private bool DownloadAWS(string logLocation, string file)
        {
            try
            {
                using (AmazonS3Client client = S3Client())
                using (GetObjectResponse response = client.GetObjectAsync(ConfigurationManager.AppSettings["AWSBucketName"], Path.GetFileName(file)).GetAwaiter().GetResult())
                using (FileStream output = File.Create(file))
                    response.ResponseStream.CopyTo(output);
                WriteTransferLog(logLocation, "File downloaded from S3: " + file);
                return true;
            }
            catch (Exception ex)
            {
                WriteTransferLog(logLocation, "S3 download of " + file + " failed: " + ex.Message);
                return false;
            }
        }

        /// <summary>Encrypts file to file.gpg for the PGP public key of appSettings PGPPublicKey (a key file).</summary>
        private void PGP_ENCRYPT(string file, ref string sResult)
        {
            try
            {
                PgpEncryptFile(file, file + ".gpg");
                sResult = "File encrypted: " + file + ".gpg" + Environment.NewLine + sResult;
            }
            catch (Exception ex)
            {
                sResult = "PGP encryption failed: " + ex.Message + Environment.NewLine + sResult;
            }
        }

        /// <summary>The FSI export: its zip (path.zip) PGP-encrypted into finalpath\OUT for SendSftp, logged in finalpath\zLog.txt.</summary>
        private void FSI_ENCRYPT(string finalpath, string path)
        {
            string outFolder = Path.Combine(finalpath, "OUT");
            Directory.CreateDirectory(outFolder);
            string target = Path.Combine(outFolder, Path.GetFileName(path) + ".zip.gpg");
            try
            {
                PgpEncryptFile(path + ".zip", target);
                WriteTransferLog(Path.Combine(finalpath, "zLog.txt"), "File encrypted: " + target);
            }
            catch (Exception ex)
            {
                WriteTransferLog(Path.Combine(finalpath, "zLog.txt"), "PGP encryption failed: " + ex.Message);
            }
        }

        private static void PgpEncryptFile(string input, string output)
        {
            PgpPublicKey key = null;
            using (Stream keyIn = PgpUtilities.GetDecoderStream(File.OpenRead(ConfigurationManager.AppSettings["PGPPublicKey"])))
                foreach (PgpPublicKeyRing ring in new PgpPublicKeyRingBundle(keyIn).GetKeyRings())
                    foreach (PgpPublicKey candidate in ring.GetPublicKeys())
                        if (key == null && candidate.IsEncryptionKey) key = candidate;
            if (key == null)
                throw new PgpException("no encryption key in " + ConfigurationManager.AppSettings["PGPPublicKey"]);

            PgpEncryptedDataGenerator generator = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Aes256, true, new SecureRandom());
            generator.AddMethod(key);
            using (Stream outStream = File.Create(output))
            using (Stream encrypted = generator.Open(outStream, new byte[1 << 16]))
            {
                PgpCompressedDataGenerator compressor = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);
                using (Stream compressed = compressor.Open(encrypted))
                    PgpUtilities.WriteFileToLiteralData(compressed, PgpLiteralData.Binary, new FileInfo(input));
                compressor.Close();
            }
        }

        /// <summary>The PDF password of the employee: E_PASS, decrypted when it is stored encrypted.</summary>
        private string GetPassword(DataRow dr, PHeader pheader)
        {
            string password = dr.Table.Columns.Contains("E_PASS") ? dr["E_PASS"].ToString().Trim() : string.Empty;
            return password.Length > 15 ? password.AesDecrypt() : password;
        }

        /// <summary>The payslip or IRAS form PDF protected by password (printing allowed).</summary>
        private byte[] EncryptPayslipOrIras(byte[] pdf, string password)
        {
            using (MemoryStream output = new MemoryStream())
            {
                PdfEncryptor.Encrypt(new PdfReader(pdf), output, true, password, password, PdfWriter.AllowPrinting);
                return output.ToArray();
            }
        }

        private static void WriteTransferLog(string logLocation, string line)
        {
            if (!string.IsNullOrEmpty(logLocation))
                File.AppendAllText(logLocation, DateTime.Now + " " + line + Environment.NewLine);
        }

        #endregion
    }
}
