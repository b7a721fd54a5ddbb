/*
 * Builds payroll output files: a FlexCel bonus payout workbook from a template, a pipe-delimited
 * ADT extract that is then encrypted with OpenSSL, and pipe-delimited ACR account and group files
 * that are then given SHA-256 marker files. The ADT steps must run in order: GenerateADTReport
 * writes the plain file under the IN twin of the OUT path, and EncryptADT reads it from there,
 * writes the .enc file beside sPath and deletes the IN folder. For ACR, GenerateACR writes each
 * file and HashingACR afterwards hashes every file in the folder. The account rows and the group
 * rows derive access names from descriptions the same way, so the two files refer to the same
 * names.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using IEpayroll.Models;
using IEpayroll.Interfaces;
using IEpayroll.Common;
using FlexCel.Pdf;
using FlexCel.Render;
using Lorrerex.Misc;
using Lorrerex.Helper;

namespace IEpayroll.Report
{
    public class ReportFlexGenerator
    {
        /// <summary>
        /// Written unchanged into the template's UserID value; callers set it before
        /// GenerateReport, otherwise the report shows an empty string.
        /// </summary>
        public string UserID = string.Empty;

        public ReportFlexGenerator()
        { }

        /// <summary>
        /// Generate Report
        /// </summary>
        ///<param name="bonusPayoutModels">bonusPayoutModels</param>
        ///<param name="inputModel">InputModel</param>
        public ExcelFile GenerateReport(List<IBonusPayoutModel> bonusPayoutModels, IInputModel inputModel)
        {
            // A thin public entry to the private builder below.
            return CreateBonusPayoutReport(bonusPayoutModels, inputModel);
        }

        /// <summary>
        /// Create Bonus Payout Report
        /// </summary>
        /// <param name="bonusPayoutModels">bonusPayoutModels</param>
        /// <param name="inputModel">InputModel</param>
        /// <returns>Bonus Payout Report</returns>
        private ExcelFile CreateBonusPayoutReport(List<IBonusPayoutModel> bonusPayoutModels, IInputModel inputModel)
        {
            try
            {
                var xFile = new XlsFile(true);

                // A missing template path throws, and the catch below rethrows it with the same
                // message.
                if (!string.IsNullOrEmpty(inputModel.TEMPLATE_FILENAME_AND_PATH))
                {
                    xFile.Open(inputModel.TEMPLATE_FILENAME_AND_PATH);

                    using (var fr = new FlexCelReport())
                    {
                        // Check dataset is not null or zero
                        if (bonusPayoutModels != null && bonusPayoutModels.Count > 0)
                        {
                            fr.AddTable("dtMain", bonusPayoutModels);
                            // Date is today's date in the current culture's short format, not a
                            // date from the payout data.
                            fr.SetValue("Date", DateTime.Now.ToShortDateString());
                            fr.SetValue("CompanyName", inputModel.COMPANYNAME);
                            fr.SetValue("UserID", UserID);
                            fr.Run(xFile);
                        }
                        // Returned whether or not Run happened; with an empty or null list this is
                        // the bare template with its tags unfilled.
                        return xFile;
                    }
                }
                else
                {
                    throw new Exception("Invalid file path for template!");
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    throw new Exception("The Data Size is too large, please shorten the date range!");
                }
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Writes one header line and one line per OedDataModel, 35 pipe-separated fields each,
        /// every line ending with a bare \n; an empty list gives a header-only file.
        /// </summary>
        public void GenerateADTReport(List<OedDataModel> oedDataList, IInputModel inputModel, string sPath)
        {
            try
            {
                XlsFile xFile = new XlsFile(true);
                // The folder swap needs "\OUT\" with backslashes on both sides; without it the
                // file is written beside sPath. It is made before GetDirectoryName, which turns them
                // into slashes where '/' is the separator.
                string sFile = System.IO.Path.GetDirectoryName(sPath.Replace(@"\OUT\", @"\IN\"));
                // Every file already in the IN folder is deleted, so the append-mode writer below
                // always starts a new file.
                if (!Directory.Exists(sFile)) Directory.CreateDirectory(sFile);
                DirectoryInfo di = new DirectoryInfo(sFile);
                foreach (FileInfo file in di.GetFiles()) //Delete existing file
                    file.Delete();
                using (StreamWriter extractFile = new StreamWriter(sPath.Replace(@"\OUT\", @"\IN\"), true))
                {   //write header
                    string sContent = "S/N|Data as of DDMMYYYY|UEN|Full Name (as per NRIC/ FIN)|ID Type|" +
                        "Identification No.|Date Joined|Highest Education Attained|PWM Job Level|" +
                        "Main Job Title|Main Job Duties|PWM Job Description|" +
                        "Is the employee performing HR functions/roles?|Primary HR Function|" +
                        "Secondary HR Function (if applicable)|HR Job Level held|Occupation Group|Type of Employee|Full-Time or Part-Time|" +
                        "Department|Contractual Working Hours (Per Week)|Total Paid OT Hours (Month)|No. of days of Unpaid Leave taken|" +
                        "No. of days of Paid Leave taken|Total number of working days in the month|Actual number of days worked in the month|Mode of Payment|" +
                        "Basic Wage ($)|Gross Wage Received ($)|Annual Leave Entitlements|Premise Type|Postal Code|Street Name|" +
                        "Date left (DDMMYYYY)|Mode of Leaving";

                    extractFile.Write(sContent);
                    extractFile.Write("\n");
                    int i = 1; string sInput = "";
                    foreach (OedDataModel oed in oedDataList)
                    {
                        // The field order must match the header: S/N counts from 1, Data as of is
                        // today's date as ddMMyyyy, the UEN column gets the trimmed COMPANYNAME,
                        // the PWM Job Description column is always empty, and the Total Paid OT
                        // Hours column takes actual_hr_wrk.
                        sInput = i.ToString() + "|" +
                        DateTime.Now.ToString("ddMMyyyy") + "|" +
                        inputModel.COMPANYNAME.ToString().Trim() + "|" + oed.fullName + "|" + oed.resStatusPassType + "|" + oed.nric + "|" +
                        oed.dateJoined + "|" + oed.highestEducation + "|" + oed.pwJobTitle + "|" +
                        oed.mainJobTitle + "|" + oed.mainJobDuties + "|" + "" + "|" + oed.isEmployeeHRRole + "|" +
                        oed.primaryHRRole + "|" + oed.secondaryHRRole + "|" + oed.hrJobLevel + "|" +
                        oed.occupationGroup + "|" + oed.typeOfEmployee + "|" + oed.jobType + "|" + oed.department + "|" +
                        oed.standard_hr_wrk + "|" + oed.actual_hr_wrk + "|" + oed.daysOfUnpaidLeaveTaken + "|" +
                        oed.daysOfPaidLeaveTaken + "|" + oed.totalWorkingDaysofMonth + "|" + oed.actualWorkingDaysofMonth + "|" +
                        oed.paymentMode + "|" + oed.basicWage + "|" + oed.grossWage + "|" + oed.annualLeaves + "|" +
                        oed.premiseType + "|" + oed.postalCode + "|" + oed.streetName + "|" + oed.dateLeft + "|" +
                        oed.modeOfLeaving;
                        extractFile.Write(sInput);
                        extractFile.Write("\n");
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    throw new Exception("The Data Size is too large, please shorten the date range!");
                }
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Expects a backslash path containing an OUT segment, with GenerateADTReport having
        /// already written the plain file at the IN twin of that path. Example: for
        /// A\B\OUT\C\f.txt, sApp is A\B\, the certificate is A\B\CERT\lsspcert.pem, the input is
        /// A\B\IN\C\f.txt and the output is A\B\OUT\C\f.txt.enc.
        /// </summary>
        public void EncryptADT(string sPath)
        {
            string[] s = sPath.Split('\\');
            string sApp = string.Empty, sFile = string.Empty, sIn = string.Empty;
            sIn = sPath.Replace(@"\OUT\", @"\IN\");
            string sCertPath = System.IO.Path.GetDirectoryName(sPath);

            // Collects the tokens before the first OUT segment; without one, sApp becomes the
            // whole path with a trailing backslash.
            foreach (string sToken in s)
            {
                if (sToken == "OUT")
                {
                    break;
                }
                else
                {
                    sApp += sToken + @"\";
                }
            }

            try
            {
                sFile = sApp + @"CERT\lsspcert.pem";
                byte[] buffer = new byte[4096];

                // sCertPath is the folder of sPath; it is emptied so that, after OpenSSL runs, any
                // file found there can only be the new .enc output.
                if (!Directory.Exists(sCertPath)) Directory.CreateDirectory(sCertPath);
                DirectoryInfo di = new DirectoryInfo(sCertPath);
                foreach (FileInfo file in di.GetFiles()) //Delete existing file
                    file.Delete();

                /****** Encrypt ADT File ******/
                string command = "smime -encrypt -aes256 -in \"" + sIn + "\" -binary -outform DER -out \"" + sPath + ".enc\" \"" + sFile + "\"";
                Process processConverter = new Process();
                // Prefers an openssl.exe in sApp and otherwise relies on openssl being found on
                // PATH.
                processConverter.StartInfo.FileName = File.Exists(Path.Combine(sApp, "openssl.exe")) ? Path.Combine(sApp, "openssl.exe") : "openssl";
                processConverter.StartInfo.Arguments = command;
                processConverter.StartInfo.Verb = "runas";
                processConverter.StartInfo.WorkingDirectory = sApp;//working directory
                processConverter.StartInfo.CreateNoWindow = false;
                processConverter.StartInfo.UseShellExecute = false;
                processConverter.StartInfo.RedirectStandardOutput = true;
                processConverter.StartInfo.RedirectStandardError = true;
                processConverter.Start();
                // Waits up to 3500 ms; ReadToEnd on the redirected streams then blocks until
                // OpenSSL closes them.
                bool exitStatus = processConverter.WaitForExit(3500);
                string output = processConverter.StandardOutput.ReadToEnd(); //The output result
                string error = processConverter.StandardError.ReadToEnd();//Error info
                // Success is judged by whether the emptied output folder now holds any file, not
                // by the exit code.
                FileInfo[] fi = di.GetFiles(); //After process the file, is the directory empty
                // The plain IN folder is removed whether or not encryption worked.
                if (Directory.Exists(Path.GetDirectoryName(sIn))) Directory.Delete(Path.GetDirectoryName(sIn), true);
                if (fi.Length == 0) //Empty means process fail, non empty means process success
                {
                    // On failure, OpenSSL's standard error text becomes the exception message.
                    throw new Exception(error);
                }
            }
            catch (Exception ex)
            { //If process fail, clean the generated folder
                // The IN folder and the output folder are removed, then the error is passed on
                // to the caller.
                if (Directory.Exists(Path.GetDirectoryName(sIn))) Directory.Delete(Path.GetDirectoryName(sIn), true);
                if (Directory.Exists(sCertPath)) Directory.Delete(sCertPath, true);
                // throw; keeps the original exception and its stack trace.
                throw;
            }
        }

        /// <summary>
        /// sType A writes the account file and any other value writes the group file; both are
        /// pipe-delimited, with lines separated by \n and no line ending after the last one.
        /// </summary>
        public void GenerateACR(DataSet ds, string sPath,string sType)
        {
            try
            {
                // A YYYYMMDD placeholder in the path becomes today's date, so runs on the same day
                // reuse one file name.
                sPath = sPath.Replace("YYYYMMDD", DateTime.Now.ToString("yyyyMMdd"));
                string c = "|", sContent = string.Empty,sInput = string.Empty; string sFile = System.IO.Path.GetDirectoryName(sPath);
                if (!Directory.Exists(sFile)) Directory.CreateDirectory(sFile);

                if (sType == "A")
                {
                    // Only the account branch clears the folder; the group branch below appends,
                    // so writing to an existing file adds a second header and set of rows.
                    DirectoryInfo di = new DirectoryInfo(sFile);
                    foreach (FileInfo file in di.GetFiles()) //Delete existing file
                    {
                        file.Delete();
                    }

                    using (StreamWriter extractFile = new StreamWriter(sPath, true))
                    {   //write header
                        // 16 columns; each employee row must supply the same count, with the
                        // access list from ProcessEmpAccess in the profiles column and privileged
                        // always Y.
                        sContent = "id" + c + "corrIdType" + c + "corrId" + c + "userName" + c + "description" + c + "groups" + c + "profiles" + c + "functions" + c +
                            "tables" + c + "active" + c + "privileged" + c + "accountType" + c + "lastLogin" + c + "email" + c + "fullName" + c + "instance";
                        extractFile.Write(sContent);

                        // Rows come from the PASS table, each prefixed with \n because the header
                        // ends without one; lastLogin is ACCESS_DATE as yyyy/MM/dd, or empty when
                        // blank.
                        foreach (DataRow dr in ds.Tables["PASS"].Rows)
                        {//write body - employees
                            // Active is Y when no deactivation date is set, otherwise N once
                            // the deactivation date has passed.
                            sInput = dr["ID"].ToString().Trim() + c + "GID" + c + dr["BRAROREN_ID"].ToString().Trim() + c + dr["PASS_NAME"].ToString().Trim() + c + c + c + ProcessEmpAccess(dr["ID"].ToString().Trim(), ds.Tables["PASSTBL"]) + c + c + c +
                             (string.IsNullOrEmpty(dr["BRAROREN_DEACTIVATION_DATE"].ToString().Trim()) ? "Y" : Convert.ToDateTime(dr["BRAROREN_DEACTIVATION_DATE"].ToString()) < DateTime.Now ? "N" : "Y") + c + "Y" + c + "human" + c + (string.IsNullOrEmpty(dr["ACCESS_DATE"].ToString()) ? "" : Convert.ToDateTime(dr["ACCESS_DATE"].ToString()).ToString("yyyy/MM/dd")) + c + c + c;

                            extractFile.Write("\n");
                            extractFile.Write(sInput);
                        }
                        extractFile.Write("\n");
                        // Both built-in accounts get every PASSDEF permission from
                        // ProcessSuperAccess.
                        string sSUR = ProcessSuperAccess(ds.Tables["PASSDEF"]);
                        // AUDITDET must hold a USERID='MASTER' row and a 'SUPERMAS' row; with
                        // none, CopyToDataTable throws and the whole call fails. MASTER takes its
                        // corrId and last login from that row.
                        sInput = "MASTER" + c + "GID" + c + ds.Tables["AUDITDET"].Select("USERID='MASTER'").CopyToDataTable().Rows[0]["ID"].ToString().Trim() + c + "Master account" + c + c + c + sSUR + c + c + c + "Y" + c + "Y" + c + "human" + c +
                                Convert.ToDateTime(ds.Tables["AUDITDET"].Select("USERID='MASTER'").CopyToDataTable().Rows[0]["DATE"].ToString().Trim()).ToString("yyyy/MM/dd") + c + c + c;
                        extractFile.Write(sInput);
                        extractFile.Write("\n");

                        // SUPERMAS uses its own name as corrId and is typed admin rather than
                        // human.
                        sInput = "SUPERMAS" + c + "GID" + c + "SUPERMAS" + c + "Service account" + c + c + c + sSUR + c + c + c + "Y" + c + "Y" + c + "admin" + c +
                                Convert.ToDateTime(ds.Tables["AUDITDET"].Select("USERID='SUPERMAS'").CopyToDataTable().Rows[0]["DATE"].ToString().Trim()).ToString("yyyy/MM/dd") + c + c + c;
                        extractFile.Write(sInput);
                    }
                }
                else
                {
                    using (StreamWriter extractFile = new StreamWriter(sPath, true))
                    {   //Write Supervisor Access
                        sContent = "groupName" + c + "description" + c + "groups" + c + "profiles" + c + "functions" + c + "tables" + c + "privileged";
                        // The fixed Password Setup group lists its fields joined with ~ in the
                        // functions column.
                        sInput = "Password Setup" + c + "Password Setup" + c + c + c + "UserID~User Name~Password~Hide Wages~Query Access~View Data Only~Employee ID~Restrict Users Record Acccess~Lock Modify Basic Salary~Enable Auto Prompting Report~Disable Update Salary in Career Record~Disable AllowDedu View Access~Accessed Date~Password Effective Date~Renew Password Every~Password Expired Date" + c + c + "Y";
                        extractFile.Write(sContent);
                        extractFile.Write("\n");
                        extractFile.Write(sInput);
                    
                        foreach (DataRow dr in ds.Tables["PASSDEF"].Rows)
                        { //Write Other Module Access
                            // Example: Payroll - Setup becomes Payroll Setup before
                            // RemoveSpecialChars; ProcessEmpAccess and ProcessSuperAccess derive
                            // names the same way, so account entries match the group names written
                            // here.
                            string sDesc = Function.RemoveSpecialChars(dr["DESCRIPTION"].ToString().Trim().Replace("- ", ""),"");
                            // Every module gets a .read group; .write and .delete groups follow
                            // only when WRITE or DELETE is exactly Y.
                            sInput = sDesc + ".read" + c + sDesc + ".read" + c + c + c + sDesc + ".read" + c + c + "Y";

                            extractFile.Write("\n");
                            extractFile.Write(sInput);

                            if (dr["WRITE"].ToString().Trim() == "Y")
                            {
                                sInput = sDesc + ".write" + c + sDesc + ".write" + c + c + c + sDesc + ".write" + c + c + "Y";
                                extractFile.Write("\n");
                                extractFile.Write(sInput);
                            }

                            if (dr["DELETE"].ToString().Trim() == "Y")
                            {
                                sInput = sDesc + ".delete" + c + sDesc + ".delete" + c + c + c + sDesc + ".delete" + c + c + "Y";
                                extractFile.Write("\n");
                                extractFile.Write(sInput);
                            }
                        }
                    }
                } 
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    // Same message test as the other methods, but without the date-range hint.
                    throw new Exception("The Data Size is too large");
                }
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Builds the ~-joined permission list for one account from its PASSTBL rows. Example: a
        /// row with ACCESS True, WRITE_MODE Y and DELETE_MODE N gives D.read~D.write, where D is
        /// the cleaned description; no matching rows give an empty string.
        /// </summary>
        private string ProcessEmpAccess(string id,DataTable dtPassTbl)
        {
            string sRes = string.Empty; string c = "~";
            DataTable dtSel = new DataTable();
            var dv = dtPassTbl.AsEnumerable().Where(z => z.Field<string>("ID").Trim() == id);
            // CopyToDataTable throws on an empty sequence, hence the Any check before it.
            if (dv.Any()) dtSel = dv.CopyToDataTable();
            if (dtSel.Rows.Count > 0)
            {
                foreach (DataRow dr in dtSel.Rows)
                {
                    // ACCESS is compared with the text True, WRITE_MODE and DELETE_MODE with Y;
                    // each flag is tested on its own, so .write can appear without .read.
                    if(dr["ACCESS"].ToString().Trim() == "True") sRes += Function.RemoveSpecialChars(dr["DESCRIPTION"].ToString().Trim().Replace("- ", ""), "") + ".read" + c;
                    if (dr["WRITE_MODE"].ToString().Trim() == "Y") sRes += Function.RemoveSpecialChars(dr["DESCRIPTION"].ToString().Trim().Replace("- ", ""), "") + ".write" + c;
                    if (dr["DELETE_MODE"].ToString().Trim() == "Y") sRes += Function.RemoveSpecialChars(dr["DESCRIPTION"].ToString().Trim().Replace("- ", ""), "") + ".delete" + c;
                }
                // Drops the trailing ~; the length check covers rows that matched but granted
                // nothing.
                if (sRes.Length > 0) sRes = sRes.Remove(sRes.Length - 1, 1);
            }

            return sRes;
        }

        /// <summary>
        /// Grants everything: Password Setup first, then .read for every PASSDEF row plus .write
        /// and .delete where WRITE or DELETE is Y. Example: D1 with WRITE Y and D2 with no flags
        /// give Password Setup~D1.read~D1.write~D2.read. An empty table gives an empty string
        /// without Password Setup.
        /// </summary>
        private string ProcessSuperAccess(DataTable LoadPassDEF)
        {
            string sRes = string.Empty; string c = "~";
            
            if (LoadPassDEF.Rows.Count > 0)
            {
                sRes += "Password Setup" + c;
                foreach (DataRow dr in LoadPassDEF.Rows)
                {
                    sRes += Function.RemoveSpecialChars(dr["DESCRIPTION"].ToString().Trim().Replace("- ", ""), "") + ".read" + c;
                    if (dr["WRITE"].ToString().Trim() == "Y") sRes += Function.RemoveSpecialChars(dr["DESCRIPTION"].ToString().Trim().Replace("- ", ""), "") + ".write" + c;
                    if (dr["DELETE"].ToString().Trim() == "Y") sRes += Function.RemoveSpecialChars(dr["DESCRIPTION"].ToString().Trim().Replace("- ", ""), "") + ".delete" + c;
                }
                // Unconditional here because the list always holds at least Password Setup~.
                sRes = sRes.Remove(sRes.Length - 1, 1);
            }
            return sRes;
        }
        /// <summary>
        /// Writes a lowercase hex SHA-256 of each file directly in sPath to that file's name plus
        /// .mrk, 64 characters per hash.
        /// </summary>
        public void HashingACR(string sPath)
        {
            // Files are listed once before the loop, so .mrk files made in this pass are not
            // hashed themselves, but ones left from an earlier pass are.
            string[] getFiles = Directory.GetFiles(sPath);
            foreach (string filePath in getFiles)
            {
                using (SHA256 sha256Hash = SHA256.Create())
                {
                    // The hash covers the text as decoded and re-encoded as UTF-8, so a byte-order
                    // mark in the file would not be part of it.
                    string content = File.ReadAllText(filePath);

                    Encoding enc = Encoding.UTF8;
                    byte[] result = sha256Hash.ComputeHash(enc.GetBytes(content));
                    // Append mode: hashing the same folder again adds a second hash to an existing
                    // .mrk file.
                    using (StreamWriter extractFile = new StreamWriter(filePath + ".mrk", true))
                    {
                        
                        foreach (byte val in result)
                            extractFile.Write(val.ToString("x2"));
                    }
                }
            }
        }
    }
}
