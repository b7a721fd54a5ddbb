/*
 * Handles three postback actions of a bank-export page. A check lists employees whose bank
 * transactions for the current period and cycle do not match their registered bank details. An
 * upload sends a prepared file by SFTP, using credentials read from a settings table. An
 * encryption step writes the generated export bytes into an input folder, runs a batch file and
 * checks that its output folder receives a file. For the customized company and bank codes tested
 * in both the encrypt and upload handlers, encryption must run first, because the upload takes the
 * file left in the OUT folder and deletes that folder's files after success.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;


using Lorrerex.eSolution.ePayroll.Adapters.Bank;
namespace Lorrerex.eSolution.ePayroll.Bank
{
    public partial class Default : EPayrollBasePage
    {
        /// <summary>
        /// Builds a filter from the session token, runs one query and shows a warning listing
        /// employee numbers whose BANKTRX row has a bank id or account number with no matching
        /// EMP_BNK row.
        /// </summary>
        protected void ButtonHidden_Click(object sender, EventArgs e)
        {
            StaticParams staticParams = getStaticParams();
            EMSGlobal ems = new EMSGlobal();
            string XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string EMSQuery = ems.EmsGlobalQuery();
            string SIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // "Y" replaces the session filter with a condition on an empty employee number, and
            // "N" drops it. "Q" wraps the session filter inside NOT (...), so rows matching it are
            // excluded: " AND X" becomes " AND NOT (EMPLOYEE.EMP_NO <> '' AND X) ". Any other
            // value keeps the session WQUERY unchanged.
            if (SIsWageHIde == "Y")
                WQUERY = " AND EMPLOYEE.EMP_NO = '' ";
            else if (SIsWageHIde == "Q")
                WQUERY = " AND NOT (EMPLOYEE.EMP_NO <> '' " + WQUERY + ") ";
            else if (SIsWageHIde == "N")
                WQUERY = "";

            // The parts are joined as they stand and appended to the end of the WHERE clause, so
            // each part must either be empty or begin with its own AND.
            var fullWhereCondition = XQuery + EMSQuery + WQUERY;

            DataTable dt = new DataTable();
            List<string> employee = new List<string>();
            DbConnect DbConn = new DbConnect();

            DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            // The two NOT EXISTS tests are separate. A row is flagged when its bank id alone, or
            // its account number alone, has no EMP_BNK row for that employee, even if both values
            // exist on different EMP_BNK rows. Bank ids 'TT' and empty are skipped. MULTI mode
            // keeps only bank id '9999' and every other mode excludes it. The cycle text is placed
            // right after BANKTRX.CYCLE, so it must supply its own operator. One specific bank
            // code adds the '9999' restriction as well.
            string strSQL = @"SELECT BANKTRX.EMP_NO FROM BANKTRX ,EMPLOYEE WHERE BANKTRX.EMP_NO = EMPLOYEE.EMP_NO AND 
                (NOT EXISTS (SELECT 1 FROM EMP_BNK E WHERE E.EMP_NO = BANKTRX.EMP_NO AND E.BANK_ID = BANKTRX.BANK_ID) 
                OR NOT EXISTS (SELECT 1 FROM EMP_BNK E WHERE E.EMP_NO = BANKTRX.EMP_NO AND E.BANK_AC_NO = BANKTRX.BANK_AC_NO)) 
                AND BANKTRX.BANK_ID <> 'TT' AND BANKTRX.BANK_ID <> ''
                " + (staticParams.IsMultiPage == "MULTI" ? "AND BANKTRX.BANK_ID = '9999'" : "AND BANKTRX.BANK_ID <> '9999'") + @"
                AND BANKTRX.PERIOD='" + staticParams.CPeriod + @"' 
                AND BANKTRX.CYCLE " + GetShortFormCycle(staticParams) + @"   
                AND " + getAddQryByBankCode(staticParams) + @"
                " + (staticParams.PBankCode == "HSBC-TT" ? @"AND BANKTRX.BANK_ID='9999'
" : " ") + @"
                " + fullWhereCondition;

            DbConn.FillTable(strSQL, false, ref dt);
            // There is no DISTINCT, so an employee with several mismatching rows is listed once
            // per row.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    employee.Add(dr["EMP_NO"].ToString().Trim());
                }

            }
            DbConn.CloseConnection();


            // When no rows match, the handler ends without any message.
            if (employee.Count > 0)
            {
                string Error = "System detected an invalid bank account for Employee(s) [" + string.Join(",", employee) + "]. Please verify the details and reprocess payroll if necessary.";
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, Error, false, null);
            }

        }
        /// <summary>
        /// Reads SFTP credentials as DESC/PARM rows keyed by country, profile code, bank code and
        /// company. It checks that all four settings are present, uploads on port 22 and appends a
        /// trace to the debug file.
        /// </summary>
        protected void btnSFTP_Click(object sender, EventArgs e)
        {
            BankExportEngine exp = new BankExportEngine();
            DataTable dtCredential = new DataTable();
            globalParams = new BankCashCheq.Controllers.GlobalParams();
            string DebugPath = string.Empty;
            StaticParams staticParams = new StaticParams();
            staticParams = getStaticParams();
            string strsql = @"Select * from SFTP_CREDENTIAL_SETTING where 
 COUNTRY='" + EPayrollSession.Country + @"' and  PROFILECODE='" + EPayrollSession.sCompanyProfileCode + @"'
 and BANKCODE='" + staticParams.PBankCode + @"' and COMPANY='" + EPayrollSession.Customize_Company + @"'";

            DbConn = new DbUtil.DbConnect();
            DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbUtil.DbToken);
            DbConn.OpenTable(strsql, dtCredential);
            // A non-empty ErrMsg stops here. The log text gathered in this branch and the next few
            // is not written to the debug file; only the decrypt-failure path and the upload path
            // write it.
            if (DbConn.ErrMsg != "")
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false, null);
                DebugPath += "\r\n" + DateTime.Now.ToString() + " Default.aspx.cs: " + DbConn.ErrMsg;
                DbConn.CloseConnection();

            }
            else if(dtCredential.Rows.Count == 0)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "SFTP Credential not found in the table.", false, null);
                DebugPath += "\r\n" + DateTime.Now.ToString() + " Default.aspx.cs: SFTP Credential not found in the table.";
                DbConn.CloseConnection();
            }
            else
            {
                // Rows are matched on the exact trimmed DESC text, and any other description is
                // ignored. If two rows share a description, the later row's PARM wins.
                foreach(DataRow dr in dtCredential.Rows)
                {
                    if(dr["DESC"].ToString().Trim() == "IP/Address")
                        globalParams.FTP_Address = dr["PARM"].ToString().Trim();

                    if (dr["DESC"].ToString().Trim() == "User ID")
                        globalParams.FTP_UserName = dr["PARM"].ToString().Trim();

                    if (dr["DESC"].ToString().Trim() == "Password")
                    {
                        // The stored password is decrypted with AesDecrypt. An empty value stays
                        // empty and is rejected by the checks below.
                        if (!string.IsNullOrEmpty(dr["PARM"].ToString().Trim()))
                        {
                            try
                            {
                                globalParams.FTP_Password = Lorrerex.Misc.Utils.EncryptUtil.AesDecrypt(dr["PARM"].ToString().Trim());
                            }
                            catch(Exception ex)
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
                                DebugPath += "\r\n" + DateTime.Now.ToString() + " Default.aspx.cs: " + ex.Message;
                                if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                                {
                                    string DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString().Trim();
                                    System.IO.File.WriteAllText(DebugFilePath, DebugPath);
                                }
                                DbConn.CloseConnection();
                                return;
                            }
                        }
                        else
                            globalParams.FTP_Password = string.Empty;
                    }

                    if (dr["DESC"].ToString().Trim() == "Location")
                        globalParams.FTP_Location = dr["PARM"].ToString().Trim();
                }

                // Settings are checked in the order address, user, password, location. The first
                // missing one is reported and nothing is uploaded.
                if (string.IsNullOrEmpty(globalParams.FTP_Address))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "SFTP Address not set.", false, null);
                    DebugPath += "\r\n" + DateTime.Now.ToString() + " Default.aspx.cs: SFTP Address not set.";
                    DbConn.CloseConnection();
                }
                else if (string.IsNullOrEmpty(globalParams.FTP_UserName))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "SFTP UserID not set.", false, null);
                    DebugPath += "\r\n" + DateTime.Now.ToString() + " Default.aspx.cs: SFTP UserID not set.";
                    DbConn.CloseConnection();
                }
                else if(string.IsNullOrEmpty(globalParams.FTP_Password))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "SFTP Password not set.", false, null);
                    DebugPath += "\r\n" + DateTime.Now.ToString() + " Default.aspx.cs: SFTP Password not set.";
                    DbConn.CloseConnection();
                }
                else if (string.IsNullOrEmpty(globalParams.FTP_Location))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "SFTP folder location not set.", false, null);
                    DebugPath += "\r\n" + DateTime.Now.ToString() + " Default.aspx.cs: SFTP folder location not set.";
                    DbConn.CloseConnection();
                }
                else
                {
                    // For company and bank code pairs other than the one tested below, filePath
                    // stays empty when it is passed to the upload.
                    string filePath = string.Empty;

                    if (EPayrollSession.Customize_Company == "MELRETRA" && (staticParams.PBankCode == "CITINEW" || staticParams.PBankCode == "CITYKFC"))
                    {
                        // Takes the first entry from GetFiles on EncryptFilePath\OUT. GetFiles
                        // does not guarantee any order, so if several files are present, which one
                        // is sent is not fixed.
                        if (Directory.GetFiles(ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\OUT").Length != 0)
                            filePath = Directory.GetFiles(ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\OUT")[0].ToString();
                        else
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "No file found under local OUT folder. \r\nPlease click Encrypt File button to generate the file.", false, null);
                            DebugPath += "\r\n" + DateTime.Now.ToString() + " Default.aspx.cs: No file found under local OUT folder. \r\nPlease click Encrypt File button to generate the file.";
                            DbConn.CloseConnection();
                            return;
                        }
                    }
                    DebugPath += "\r\n" + DateTime.Now.ToString() + " NetworkShareAccesser.cs: Attempting to authenticate (1)..";
                    // When the upload returns false, the message shown is read from DbConn.ErrMsg.
                    // DebugPath is passed by ref so the upload can add to the trace.
                    bool res = sftp.UploadSFTPFile(globalParams.FTP_Address, globalParams.FTP_UserName, globalParams.FTP_Password, filePath, globalParams.FTP_Location, 22, ref DbConn, ref DebugPath);
                    if(!res)
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false, null);
                        DebugPath += "\r\n" + DateTime.Now.ToString() + " Default.aspx.cs: " + DbConn.ErrMsg;
                    }
                    else
                    {
                        // After a successful upload the OUT folder is emptied, so the next upload
                        // for this pair needs a fresh encrypt run.
                        if (EPayrollSession.Customize_Company == "MELRETRA" && (staticParams.PBankCode == "CITINEW" || staticParams.PBankCode == "CITYKFC"))
                        {
                            if (Directory.GetFiles(ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\OUT").Length != 0)
                            {
                                string FolderPath = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\OUT";
                                DirectoryInfo di = new DirectoryInfo(FolderPath);
                                foreach (FileInfo file in di.GetFiles())
                                {
                                    file.Delete();
                                }
                            }
                        }
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "File successfully upload.", false, null);
                        DebugPath += "\r\n" + DateTime.Now.ToString() + " Default.aspx.cs: File successfully upload.";
                    }

                    DbConn.CloseConnection();
            
                    // The trace is appended to the file (StreamWriter with append true). It is
                    // skipped when the setting is missing or blank.
                    if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                    {
                        string DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString().Trim();
                        if (!string.IsNullOrEmpty(DebugFilePath))
                        {
                            using (StreamWriter writer = new StreamWriter(DebugFilePath, true))
                            {
                                writer.WriteLine(Environment.NewLine + DebugPath);
                            }
                        }
                    }
                }
            }
            
        }
        /// <summary>
        /// Runs only when Check() passes. The early returns inside the check skip the Page_Load
        /// call at the end, which runs only when Check fails or the handler reaches its end.
        /// </summary>
        protected void btnEncrypt_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                BankExportEngine exp = new BankExportEngine();
                byte[] byteArray = null;
                globalParams = new BankCashCheq.Controllers.GlobalParams();
                string SFTPFolderPath = string.Empty;
                string ENCFolderPath = string.Empty;
                string BATFilePath = string.Empty;

                DbConn = new DbUtil.DbConnect();
                DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbUtil.DbToken);
                string CCode = ddlComp.SelectedValue.ToString().Trim();
                string TextToEncrypt = string.Empty;
                if (DbConn.ErrMsg != "")
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false, null);
                    return;
                }
                // For one customized company and bank pair, a per-company key is required; it
                // picks the folder set used further down.
                if (EPayrollSession.Customize_Company == "SELTADEX" && ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "DBS")
                {
                    // The setting holds semicolon-separated "company:key" entries, and the first
                    // entry whose company equals the selected code wins. For "A01:K1;B02:K2" with
                    // company B02, the key is K2 and the base folder becomes EncryptFilePath +
                    // "_K2".
                    string encryptionSetting = EPayrollToken.GetSetupParam("bank_encrypt", ref DbConn);

                    if(string.IsNullOrEmpty(encryptionSetting))
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Encryption Method not setup. Please contact Support.", false, null);
                        DbConn.CloseConnection();
                        return;

                    }
                    if (!string.IsNullOrEmpty(encryptionSetting))
                    {
                        var lines = encryptionSetting.Split(';');

                        for (int i = 0; i < lines.Length; i++)
                        {
                            var column = lines[i].Split(':');
                            if (column[0] == CCode)
                            {
                                TextToEncrypt = column[1];
                                break;
                            }
                        }
                    }

                    // The setting exists but has no entry for the selected company code.
                    if (string.IsNullOrEmpty(TextToEncrypt))
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Encryption is not supported for selected company code.", false, null);
                        DbConn.CloseConnection();
                        return;

                    }
                }

                // The "STD" selection is rejected by the else branch at the bottom with a
                // not-supported message.
                if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() != "STD")
                {
                    // The export is built in memory. An empty result skips all file work and
                    // reports "Failed creating file."
                    MemoryStream ms = exp.processBankExport(getStaticParams(), ref DbConn);

                    byteArray = ms.ToArray();
                    ms.Flush();
                    ms.Close();

                    if (byteArray.Length != 0)
                    {
                        Response.Clear();
                        // For these two codes the file name comes from comboBox0. If its text
                        // contains the case-sensitive "ddmm", the first four characters are kept
                        // and followed by today's day and month plus "01". For example, "PAYXddmm"
                        // on 7 March gives "PAYX070301". Otherwise the trimmed text is used. All
                        // other codes take the name from textBox0.
                        if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2KN" || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2K")
                        {
                            string TextToSearch = string.Empty;

                            if (comboBox0.SelectedItem.Text.Contains("ddmm"))
                                TextToSearch = comboBox0.SelectedItem.Text.Substring(0, 4) + System.DateTime.Now.ToString("ddMM") + "01";
                            else
                                TextToSearch = comboBox0.SelectedItem.Text.Trim();

                            File = TextToSearch.Trim();
                        }
                        else
                            File = textBox0.Text.Trim();
                        

                        if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["EncryptFilePath"]))
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Path location not set. Please set the path.", false, null);
                            DbConn.CloseConnection();
                            return;
                        }

                        // Each supported pair has its own layout. One uses IN, OUT and
                        // run\signandencrypt.bat under EncryptFilePath. The other uses Input, User
                        // Source Directory\Encrypted and Encrypt.bat under the keyed base folder.
                        if (EPayrollSession.Customize_Company == "MELRETRA" && (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "CITINEW" || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "CITYKFC"))
                        {
                            ENCFolderPath = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\IN";
                            SFTPFolderPath = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\OUT";
                            BATFilePath = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\run\\signandencrypt.bat";

                        }
                        else if(EPayrollSession.Customize_Company == "SELTADEX" && ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "DBS")
                        {
                            string BasePath = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper().Trim() + "_" + TextToEncrypt;
                            ENCFolderPath = BasePath + "\\Input";
                            SFTPFolderPath = BasePath +"\\User Source Directory\\Encrypted";
                            BATFilePath = BasePath + "\\Encrypt.bat";
                        }

                        DirectoryInfo di;
                       
                        // The output folder is emptied before the batch runs, so any file found
                        // there afterwards came from this run.
                        di = new DirectoryInfo(SFTPFolderPath);

                        foreach (FileInfo file in di.GetFiles())
                        {
                            file.Delete();
                        }

                        // Both paths are resolved to full form, and a separator is added to the
                        // folder. The file must then start with that prefix. A name such as
                        // "..\x.txt" resolves to the parent folder and is rejected. The trailing
                        // separator stops a sibling folder like "IN2" from matching the prefix
                        // "IN".
                        string encFolderFullPath = Path.GetFullPath(ENCFolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        string encFileFullPath = Path.GetFullPath(Path.Combine(ENCFolderPath, File));
                        if (!encFileFullPath.StartsWith(encFolderFullPath, StringComparison.OrdinalIgnoreCase))
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file name.", false, null);
                            DbConn.CloseConnection();
                            return;
                        }

                        System.IO.File.WriteAllBytes(encFileFullPath, byteArray);

                        // The input folder is listed again to confirm that the write left a file
                        // for the batch to pick up.
                        di = new DirectoryInfo(ENCFolderPath);

                        FileInfo[] oldFile = di.GetFiles();

                        string error = string.Empty;

                        if (oldFile.Length == 0)
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "File Can't Download to. Location :" + ENCFolderPath, false, null);
                            DbConn.CloseConnection();
                            return;
                        }

                        // The batch's standard error is captured after it exits. Any text written
                        // there is treated as failure below.
                        Process p = new Process();
                        p.StartInfo = new System.Diagnostics.ProcessStartInfo(BATFilePath);
                        p.StartInfo.Verb = "runas";
                        p.StartInfo.UseShellExecute = false;
                        p.StartInfo.RedirectStandardError = true;
                        try
                        {
                            p.Start();

                            p.WaitForExit();
                            error = p.StandardError.ReadToEnd();
                        }
                        catch (System.ComponentModel.Win32Exception ex)
                        {
                            // Native code 2 is reported as file not found. Codes other than 2 and
                            // 5 are not handled here: the flow continues with an empty error and
                            // goes on to the output-folder check.
                            if (ex.NativeErrorCode == 2)
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "File not found exception.", false, null);
                                DbConn.CloseConnection();
                                return;
                            }
                            else if (ex.NativeErrorCode == 5) // Check if the error code is 5 (Access denied)
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Access Denied Exception.", false, null);
                                DbConn.CloseConnection();
                                return;
                            }
                        }
                        if (error != "")
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, error, false, null);
                            DbConn.CloseConnection();
                            return;
                        }
                        // Encryption counts as successful only if the output folder now holds at
                        // least one file.
                        di = new DirectoryInfo(SFTPFolderPath);

                        FileInfo[] encryptedFiles = di.GetFiles();

                        if (encryptedFiles.Length == 0)
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Encryption Fail.", false, null);
                            DbConn.CloseConnection();
                            return;
                        }

                        // Clearing the input folder ensures the unencrypted export written above
                        // is not left behind once the encrypted copy exists.
                        di = new DirectoryInfo(ENCFolderPath);

                        foreach (FileInfo file in di.GetFiles())
                            file.Delete();

                       
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Encryption Succcess.", false, null);

                        // Only this pair downloads the first encrypted file right away. The other
                        // pair's file stays in OUT for the SFTP upload handler.
                        if (EPayrollSession.Customize_Company == "SELTADEX" && ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "DBS")
                        {
                            DownloadFile(encryptedFiles[0].FullName, encryptedFiles[0].Name);
                        }



                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Failed creating file.", false, null);
                    }
                }

                else
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "[" + ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() + "] not support for Encryption.", false, null);
                exp = null;

                // This close is reached on the normal path and on the "Failed creating file" and
                // not-supported branches. Every early return above closes the connection itself,
                // except the one after a failed connection open.
                DbConn.CloseConnection();
                
            }
            // Page_Load is called with null arguments to rebuild the page state after the handler
            // has run.
            Page_Load(null, null);
        }
    }
}
