/*
 * Handles two bank actions on a payroll page: building a bank export file and sending it by FTP,
 * and producing the bank control report as PDF, Excel or Crystal output. Both depend on the bank
 * format selected in ListBox1, the file name in textBox0 and the export parameters built by
 * getStaticParams, which BankExportEngine turns into file bytes or a report workbook. The FTP
 * handler writes the export to disk, runs an encryption batch, uploads the result, then streams
 * the file to the browser and writes an audit entry. The report handler sends one file, or a zip
 * of two reports, depending on setup parameters read through BaseAdapter.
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

using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Data;
using Lorrerex.eSolution.Controls;

using EO.Web;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.ComponentModel;
using System.Globalization;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using System.Data.OleDb;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers;
using Lorrerex.eSolution.ePayroll.BO;

using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.Reports;
using Lorrerex.Web.Misc;
using System.Data.SqlTypes;
using CrystalDecisions.Web;
using Lorrerex.eSolution.ePayroll.Adapter;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;

using Lorrerex.Data.DbUtilities;
using System.Data.Common;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using System.Drawing.Printing;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;
namespace Lorrerex.eSolution.ePayroll.Bank
{
    public partial class Default : EPayrollBasePage
    {
        /// <summary>
        /// Reads the FTP settings for the session country and profile, then takes one of two paths.
        /// A non-STD format is exported, encrypted by a batch script and uploaded. The STD format
        /// is exported three times into zip files. Each path writes to Response and ends the
        /// request itself.
        /// </summary>
        protected void btnFTP_Click(object sender, EventArgs e)
        {
            // Nothing happens unless Check returns true.
            if (Check())
            {
                BankExportEngine _newBankExport = new BankExportEngine();
                byte[] data = null;
                string LocalPath = string.Empty;
                string fileName = string.Empty;
                DataTable DT = new DataTable();
                // Stored on the page field, so the settings read below stay available to the rest
                // of this request.
                globalParams = new BankCashCheq.Controllers.GlobalParams();
                string PathLocation = string.Empty;
                string StrpPathLocation = string.Empty;
                string OutfolderPath = string.Empty;
                // Single quotes in the session values are doubled before they are put into the SQL
                // text. A null Country or profile code becomes an empty string in the query.
                string sSql = "Select * from FTP_Setting where COUNTRY='" + EPayrollSession.Country?.Replace("'", "''") + "' and  PROFILECODE='" + EPayrollSession.sCompanyProfileCode?.Replace("'", "''") + "'";
                DbConn.OpenConnection();
                DbConn.OpenTable(sSql, DT);
                // An empty ErrMsg means the read worked. Otherwise only the error is shown and no
                // export is made.
                if (DbConn.ErrMsg != "")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                }
                else
                {

                    // FTP_Setting holds one row per setting, named in DESC with its value in PARM.
                    // A missing row leaves the value null, and a duplicate row is ignored in
                    // favour of the first. A DBNull in either column makes the string cast throw.
                    globalParams.FTP_Address = DT.Rows.Cast<DataRow>().Where(dr => (string)dr["DESC"] == "IP/Address").Select(dr => (String)dr["PARM"]).FirstOrDefault();
                    globalParams.FTP_UserName = DT.Rows.Cast<DataRow>().Where(dr => (string)dr["DESC"] == "User ID").Select(dr => (String)dr["PARM"]).FirstOrDefault();
                    globalParams.FTP_Password = DT.Rows.Cast<DataRow>().Where(dr => (string)dr["DESC"] == "Password").Select(dr => (String)dr["PARM"]).FirstOrDefault();
                    globalParams.FTP_Location = DT.Rows.Cast<DataRow>().Where(dr => (string)dr["DESC"] == "Location").Select(dr => (String)dr["PARM"]).FirstOrDefault();

                    // Becomes true only when an FTP upload reports success. The audit block at the
                    // end of the method reads it.
                    bool uploadResult = false;
                    // This needs a selected item, because SelectedIndex is used as an index. The
                    // trimmed value "STD" goes to the zip branch further down.
                    if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() != "STD")
                    {
                        MemoryStream _memstr = _newBankExport.processBankExport(getStaticParams(), ref DbConn);
                        data = _memstr.ToArray();
                        _memstr.Flush();
                        _memstr.Close();

                        // A zero-length export stops here with "Failed creating file." and nothing
                        // is written to disk.
                        if (data.Length != 0)
                        {
                            string sqlStr = string.Empty;
                            CultureInfo enCulture = CultureInfo.CreateSpecificCulture("en-EN");
                            enCulture.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";
                            // The date text is written as typed, apart from doubled quotes. It
                            // always goes to the DEFAULT profile row and uses its own connection,
                            // separate from DbConn.
                            sqlStr = "UPDATE PAYPARA1 SET BANK_EXPORT_DATE='" + this.dateEdit1.Text.Replace("'", "''") + "' WHERE PROFILECODE = 'DEFAULT'";
                            DbConnect connDb = new DbConnect();
                            connDb.OpenConnection(); connDb.ExecuteNonQuery(sqlStr, false);
                            connDb.CloseConnection();
                            // Removes any page output buffered so far, so the later BinaryWrite
                            // sends only the file bytes.
                            Response.Clear();

                            DirectoryInfo di;
                            FileInfo[] filesToDelete;
                            Process cmd;
                            ftp ftpClient;
                            FileInfo[] files;
                            string fileWinSCPName;

                            // UOB formats take their name from comboBox0. Every other format uses
                            // the name typed in textBox0.
                            if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2KN" || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2K")
                            {
                                string sFileName = string.Empty;
                                // A template such as "UOBIddmm" on 5 March becomes "UOBI" + "0503"
                                // + "01", giving "UOBI050301".
                                if (comboBox0.SelectedItem.Text.Contains("ddmm")) sFileName = comboBox0.SelectedItem.Text.Substring(0, 4) + System.DateTime.Now.ToString("ddMM") + "01";
                                else sFileName = comboBox0.SelectedItem.Text.Trim();
                                // File is a member of this page. For that reason the static
                                // System.IO.File class has to be fully qualified where it is used
                                // below.
                                File = sFileName.Trim();
                            }
                            else
                                File = textBox0.Text.Trim();

                            // A blank EncryptFilePath setting stops the export before any folders
                            // are touched.
                            if (String.IsNullOrEmpty(ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper()))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Path location not set. Please set the path.", false);
                                return;
                            }

                            // Singapore uses the DBS folders under EncryptFilePath and every other
                            // country uses the Mandiri folders. The export is written to
                            // PathLocation, and the file to upload is later taken from
                            // OutfolderPath.
                            if (EPayrollSession.Country.ToUpper() == "SINGAPORE")
                            {
                                OutfolderPath = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\DBS\\DPA\\infolder";
                            }
                            else
                            {
                                OutfolderPath = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\Mandiri\\IN";
                            }

                            if (EPayrollSession.Country.ToUpper() == "SINGAPORE")
                            {
                                PathLocation = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\DBS\\DPA\\outfolder";
                            }
                            else
                            {
                                PathLocation = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\Mandiri\\OUT";
                            }


                            // The Singapore script depends on Company_Code in the first row of
                            // dtBank_FileName, so that table must have at least one row here. Only
                            // "DPM" selects the DPM script.
                            if (EPayrollSession.Country.ToUpper() == "SINGAPORE" && dtBank_FileName.Rows[0]["Company_Code"].ToString().Trim() == "DPM")
                            {
                                StrpPathLocation = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\DBS\\DPA\\bin\\EncryptTxtFileDPM.bat";
                            }
                            else if (EPayrollSession.Country.ToUpper() == "SINGAPORE" && dtBank_FileName.Rows[0]["Company_Code"].ToString().Trim() != "DPM")
                            {
                                StrpPathLocation = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\DBS\\DPA\\bin\\EncryptTxtFileDPA.bat";
                            }
                            else
                            {

                                StrpPathLocation = ConfigurationManager.AppSettings["EncryptFilePath"].ToUpper() + "\\Mandiri\\EncryptTxtFile.bat";
                            }

                            //Out path should be empty, before download new file deleted old files
                            di = new DirectoryInfo(PathLocation);

                            // Deleting everything in PathLocation leaves the new export as the
                            // only file the batch script can find.
                            foreach (FileInfo fileDelete in di.GetFiles())
                            {
                                fileDelete.Delete();
                            }

                            // The combined path is resolved and must still lie under PathLocation.
                            // A name that resolves elsewhere, for example one containing "..\\",
                            // is rejected before anything is written.
                            string outFilePath = Path.GetFullPath(PathLocation + "\\" + File);
                            string outBasePath = Path.GetFullPath(PathLocation).TrimEnd('\\') + "\\";
                            if (!outFilePath.StartsWith(outBasePath, StringComparison.OrdinalIgnoreCase))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file name.", false);
                                return;
                            }

                            System.IO.File.WriteAllBytes(outFilePath, data);

                            // If the folder is still empty after writing, the error shows the
                            // folder that could not receive the file.
                            filesToDelete = di.GetFiles();
                            if (filesToDelete.Length == 0)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "File Can't Download to. Location :" + PathLocation, false);
                                return;
                            }
                            // The batch runs with the "runas" verb, and the request thread waits
                            // until it exits. The upload therefore sees whatever files the script
                            // has finished producing.
                            cmd = new Process();
                            cmd.StartInfo = new ProcessStartInfo(StrpPathLocation);
                            cmd.StartInfo.Verb = "runas";
                            try
                            {
                                cmd.Start();
                                cmd.WaitForExit();
                            }
                            catch (Win32Exception exception)
                            {

                                // Any other native error code is not handled here, so the upload
                                // still goes ahead.
                                if (exception.NativeErrorCode == 2)
                                {
                                    // Native Error 0x2 means File Not Found.
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, "File not found exception.", false);
                                    return;
                                }
                                else if (exception.NativeErrorCode == 5)
                                {
                                    //Native Error 0x5 means Access Denied
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Access Denied Exception.", false);
                                    return;
                                }
                            }
                            ftpClient = new ftp(globalParams.FTP_Address, globalParams.FTP_UserName, globalParams.FTP_Password);

                            //Upload file after encrypt.
                            di = new DirectoryInfo(OutfolderPath);
                            // An empty OutfolderPath after the script has run is reported as
                            // "Encryption Fail.".
                            files = di.GetFiles();
                            if (files.Length == 0)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Encryption Fail.", false);
                                return;
                            }

                            // Only the first file in the listing is uploaded. The remote path
                            // joins FTP_Location and the file name with "/".
                            fileWinSCPName = files[0].Name;
                            uploadResult = ftpClient.upload(globalParams.FTP_Location + "/" + fileWinSCPName, OutfolderPath + "\\" + fileWinSCPName);

                            // OutfolderPath is cleared whether or not the upload worked.
                            foreach (FileInfo fileDelete in di.GetFiles())
                                fileDelete.Delete();

                            // On success, the browser receives the unencrypted export bytes held
                            // in data, not the file that was uploaded.
                            if (uploadResult)
                            {
                                if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2KN" || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2K")
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + File.Trim());
                                    Response.ContentType = "application/octet-stream";
                                }
                                else
                                {
                                    // The extension is the text after the last dot, so
                                    // "pay.2403.txt" gives "txt". A name with no dot is compared
                                    // as a whole and falls to the unsupported case.
                                    string[] fileName_ = textBox0.Text.Trim().Split('.');
                                    File = textBox0.Text.Trim();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + File.Trim());
                                    if (fileName_[fileName_.Length - 1].ToUpper() == "CSV")
                                        Response.ContentType = "text/csv";
                                    else if (fileName_[fileName_.Length - 1].ToUpper() == "TXT" || fileName_[fileName_.Length - 1].ToUpper() == "APC")
                                        Response.ContentType = "text/plain";
                                    else if (fileName_[fileName_.Length - 1].ToUpper() == "XLS" || fileName_[fileName_.Length - 1].ToUpper() == "XLSX")
                                    {
                                        Response.ContentType = "application/vnd.ms-excel";
                                    }
                                    else
                                    {
                                        // This check runs after the upload has already succeeded.
                                        // An unsupported extension therefore still uploads, but it
                                        // shows this message and writes no audit entry.
                                        MsgBoxPayroll(this.Page, MessageIcon.Error, "File format not supported.", false);
                                        return;
                                    }
                                }

                                Response.AddHeader("Content-Length", data.Length.ToString());
                                Response.BinaryWrite(data);
                                // Returns the value of the hidden TokenValue field as the cookie
                                // "fileDownloadToken".
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                                HttpContext.Current.Response.Flush();
                                // SuppressContent and CompleteRequest end the response without
                                // aborting the thread, so the audit code below still runs.
                                HttpContext.Current.Response.SuppressContent = true;
                                HttpContext.Current.ApplicationInstance.CompleteRequest();

                                //********** Inserting Audit Start ******************//
                                #region Inserting In Audit
                                AccessToken accesstoken = GetAccessToken();
                                // Records the upload for the current login period and cycle.
                                // NewValue is encrypted according to the access token's IsEncrypt
                                // flag.
                                AuditService.AuditBALClient serviceAdruAudit = new AuditService.AuditBALClient();
                                Audit auditDB = new Audit();
                                auditDB.Period.Value = LoginSession.Period;
                                auditDB.Cycle.Code = LoginSession.Cycle;
                                auditDB.Operation = "FTP Upload";
                                auditDB.NewValue = BO.Query.Encrypt_Audit("FTP Upload.",accesstoken.IsEncrypt);
                                auditDB.TableName = "BANKEXPORT";
                                auditDB.FieldName = "FTPUPLOAD";
                                auditDB.User.UserID = EPayrollSession.sUserId;
                                auditDB.TranStamp = System.DateTime.Now;
                                // Marks the entry when an ad-hoc query is active in the session.
                                auditDB.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                                serviceAdruAudit.InsertAuditMain(auditDB, accesstoken);
                                #endregion
                                return;
                            }
                            else
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "FTP Upload Fail.", false);
                                return;
                            }
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed creating file.", false);
                            return;
                        }
                    }
                    else if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "STD")
                    {
                        // The earlier SC_Format.zip is deleted only when FTP_Upload is "1".
                        // File.Create on the next line replaces an existing file in either case.
                        if (EPayrollSession.FTP_Upload == "1") System.IO.File.Delete(ConfigurationManager.AppSettings["EPayrollUpload"].ToString().ToUpper() + "\\SC_Format.zip");
                        // One zip is kept on the server for the FTP upload. The other is written
                        // straight into the response so the user gets the same three files.
                        ZipOutputStream LocalPC_Zip = new ZipOutputStream(System.IO.File.Create(ConfigurationManager.AppSettings["EPayrollUpload"].ToString().ToUpper() + "\\SC_Format.zip"));
                        ZipOutputStream Client_Zip = new ZipOutputStream(this.Response.OutputStream);

                        DbConnect DBConnect = new DbConnect();
                        DBConnect.OpenConnection();

                        // Each pass passes its index to processBankExport, which selects one part
                        // of the STD export. Pass 0 makes girohr.txt, pass 1 girodr.txt and pass 2
                        // girotr.txt.
                        for (int loop = 0; loop < 3; loop++)
                        {
                            MemoryStream _memstrSTD = _newBankExport.processBankExport(getStaticParams(), loop, DBConnect);
                            data = _memstrSTD.ToArray();
                            _memstrSTD.Flush();
                            _memstrSTD.Close();

                            if (data.Length != 0)
                            {
                                string sqlStr = string.Empty;
                                // The export date is saved only after the third part has produced
                                // data. The date text is parsed with the current culture and
                                // stored as yyyy-MM-dd. Pass 2 is the last pass, so replacing
                                // DBConnect here does not affect any later export.
                                if (loop == 2)
                                {

                                    sqlStr = "UPDATE PAYPARA1 SET BANK_EXPORT_DATE='" + Convert.ToDateTime(dateEdit1.Text).ToString("yyyy-MM-dd") + "' WHERE PROFILECODE = 'DEFAULT'";
                                    DBConnect = new DbConnect();
                                    DBConnect.OpenConnection(); DBConnect.ExecuteNonQuery(sqlStr, false);
                                    DBConnect.CloseConnection();
                                }
                                fileName = string.Empty;
                                switch (loop)
                                {
                                    case 0: fileName = "girohr.txt"; break;
                                    case 1: fileName = "girodr.txt"; break;
                                    case 2: fileName = "girotr.txt"; break;
                                }

                                // The zip headers are set on the first pass, before anything is
                                // written to Response.OutputStream.
                                if (loop == 0)
                                {
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=SC_Format.zip");
                                    Response.ContentType = "application/zip";
                                    Response.Buffer = true;
                                }
                                // The same bytes go under the same entry name into both zips.
                                ZipEntry Localpc_Zipentry = new ZipEntry(fileName);
                                LocalPC_Zip.PutNextEntry(Localpc_Zipentry);
                                LocalPC_Zip.Write(data, 0, data.Length);

                                ZipEntry Cliet_Zip = new ZipEntry(fileName);
                                Client_Zip.PutNextEntry(Localpc_Zipentry);
                                Client_Zip.Write(data, 0, data.Length);

                            }
                            else
                            {
                                // If any pass yields no data, the method stops with an error at
                                // that point.
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed creating file.", false);
                                return;
                            }
                        }
                        // Closing each ZipOutputStream writes the end of the archive. The local
                        // zip must be complete before it is uploaded, and the client zip before
                        // the response is flushed.
                        LocalPC_Zip.Flush();
                        LocalPC_Zip.Close();
                        Client_Zip.Flush();
                        Client_Zip.Close();
                        HttpContext.Current.Response.Flush();
                        HttpContext.Current.Response.SuppressContent = true;
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                        // The upload happens after the browser already has its download. On
                        // success the local zip is deleted, and on failure it stays in the
                        // EPayrollUpload folder.
                        ftp ftp = new ftp(globalParams.FTP_Address, globalParams.FTP_UserName, globalParams.FTP_Password);
                        uploadResult = ftp.upload(globalParams.FTP_Location + "/" + "SC_Format.zip", ConfigurationManager.AppSettings["EPayrollUpload"].ToString().ToUpper() + "\\SC_Format.zip");
                        if (uploadResult)
                        {
                            System.IO.File.Delete(ConfigurationManager.AppSettings["EPayrollUpload"].ToString().ToUpper() + "\\SC_Format.zip");

                        }
                    }
                    _newBankExport = null;

                    // For the non-STD formats this point is not reached. That path either returns
                    // early or returns after writing its own audit entry.
                    if (uploadResult)
                    {
                        #region Inserting in Audit
                        // This audit entry takes its encryption flag from
                        // EPayrollSession.IsEncrypt instead of the access token.
                        accesstoken = GetAccessToken();
                        AuditService.AuditBALClient serviceAdruAudit = new AuditService.AuditBALClient();
                        Audit auditDB = new Audit();
                        auditDB.Period.Value = LoginSession.Period;
                        auditDB.Cycle.Code = LoginSession.Cycle;
                        auditDB.Operation = "FTP Upload";
                        auditDB.NewValue = BO.Query.Encrypt_Audit("FTP Upload.",EPayrollSession.IsEncrypt);
                        auditDB.TableName = "BANKEXPORT";
                        auditDB.FieldName = "FTPUPLOAD";
                        auditDB.User.UserID = EPayrollSession.sUserId;
                        auditDB.TranStamp = System.DateTime.Now;
                        auditDB.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                        serviceAdruAudit.InsertAuditMain(auditDB, accesstoken);
                        #endregion
                    }

                }
            }

        }

        /// <summary>
        /// Creates the bank control report as a PDF.
        /// </summary>
        protected void Button2_Click(object sender, EventArgs e)
        {
            GenerateBankControlReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Creates the bank control report as an Excel workbook.
        /// </summary>
        protected void ButtonExcel_Click(object sender, EventArgs e)
        {
            GenerateBankControlReport(ReportFormat.Excel);
        }
        #region Customization
        /// <summary>
        /// Writes a footer text into the last used row of the active sheet. It merges that row
        /// across all used columns and applies a wrapped, left- and top-aligned Arial 8 style.
        /// </summary>
        protected void FooterMessage(ExcelFile xls)
        {
            // Starts from the visible format of cell row 1, column 3, then overrides font,
            // wrapping and alignment.
            FlexCel.Core.TFlxFormat FormatHeaderMessage = xls.GetCellVisibleFormatDef(1, 3);
            FormatHeaderMessage.Font.Name = "Arial";
            // Size20 is in twentieths of a point, so 8 * 20 gives an 8-point font.
            FormatHeaderMessage.Font.Size20 = 8 * 20;
            FormatHeaderMessage.WrapText = true;
            FormatHeaderMessage.HAlignment = FlexCel.Core.THFlxAlignment.left;
            FormatHeaderMessage.VAlignment = FlexCel.Core.TVFlxAlignment.top;
            int MaxRow = 0;
            // The footer goes into the existing last used row, not a new row below it.
            MaxRow = xls.RowCount;

            int MaxCol = 0;
            MaxCol = xls.ColCount;

            string Array2 = "";
            Array2 = FooterMsg.ADDFooterMessageCustomizedReportType("B");////Used the Flag Since it is in between two columns , where merge will not work

            xls.MergeCells(MaxRow, 1, MaxRow, MaxCol);
            xls.SetRowHeight(MaxRow, 35 * 14);
            xls.SetCellValue(MaxRow, 1, Array2, xls.AddFormat(FormatHeaderMessage));
            // The float argument evaluates to 1.
            xls.AutofitRowsOnWorkbook(true, true, (float)Convert.ToInt32("1")); //TO MERGE THE TEXT WITHIN THE CELL
        }
        #endregion
        /// <summary>
        /// Sends one report, or hands off to the two-report zip. When the BankExportVersion setup
        /// parameter is "flexcel", FlexCel builds the file. Otherwise a Crystal report is shown
        /// through CrystalViewer. format matters only on the FlexCel path.
        /// </summary>
        private void GenerateBankControlReport(ReportFormat format = ReportFormat.PDF)
        {
            // An empty bank list shows a warning and produces nothing.
            if (this.ListBox1.Items.Count == 0)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "No Data.", false);
                return;
            }

            BankExportEngine _newBankExport = new BankExportEngine();
            string strTitle = string.Empty;

            // With textBox0 "PAYRddmm" on 5 March and Period "202403", the title becomes "PAYR" +
            // "0503" + "03", giving "PAYR050303". The last two characters of the trimmed Period
            // are used.
            if (this.textBox0.Text.Contains("ddmm"))
            {
                strTitle = this.textBox0.Text.Substring(0, 4) + System.DateTime.Now.ToString("ddMM") + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.Trim().Substring(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.Trim().Length - 2, 2);
                // Sets the "UserDefine" session flag only when the name template contains "ddmm".
                Session["UserDefine"] = "TRUE";
            }
            else
            {
                strTitle = "Bank Control Report";
            }

            Core.BaseAdapter baseAdapter = new Core.BaseAdapter();
            string bankControlReportIncludeStd = baseAdapter.LoadSetupParam("BankControlReportIncludeStd", "ePayroll")?.ToString().Trim().ToLower();
            // The two-report zip is used only when the setup value is "1" and the selected bank
            // code is non-empty and listed in BankExportZipBankCode.
            if ((bankControlReportIncludeStd == "1")
                && BankExportZipBankCode.Contains(ListBox1.Items[ListBox1.SelectedIndex].Value)
                && !String.IsNullOrEmpty(ListBox1.Items[ListBox1.SelectedIndex].Value))
            {
                GenerateTwoBankControlReport(format);
                return;
            }

            var bankExportVersion = baseAdapter.LoadSetupParam("BankExportVersion", "ePayroll");
            if (bankExportVersion.ToString().Trim().ToLower() == "flexcel")
            {
                ExcelFile excelFile = _newBankExport.processBankExportAttachRpt_Flexcel(getStaticParams(), this.textBox0.Text.Trim());
                // The footer is added only for company SCC with the OCBCG3 format.
                if (EPayrollSession.Customize_Company == "SCC" && ListBox1.Items[ListBox1.SelectedIndex].Value == "OCBCG3")
                {
                    FooterMessage(excelFile);
                }
                // A null workbook sends nothing, and the method simply finishes.
                if (excelFile is null == false)
                {
                    using (MemoryStream outStream = new MemoryStream())
                    {
                        switch (format)
                        {
                            case ReportFormat.PDF:
                                {
                                    using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                                    {
                                        // Standard PDF fonts are replaced by embedded ones.
                                        pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;

                                        excelFile.AutofitRowsOnWorkbook(true, true, (float)Convert.ToInt32("1"));
                                        // Sheet indexes in FlexCel start at 1, so this makes the
                                        // first sheet active before export.
                                        excelFile.ActiveSheet = 1;

                                        pdfExport.Workbook = excelFile;
                                        pdfExport.BeginExport(outStream);
                                        // Every visible sheet is exported into one PDF. The
                                        // two-report zip exports only the active sheet.
                                        pdfExport.ExportAllVisibleSheets(false, null);
                                        pdfExport.EndExport();

                                        // The stream is rewound after export. The bytes are then
                                        // written with ToArray, which copies the whole stream.
                                        outStream.Position = 0;
                                        Response.Clear();
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                                        // A Period of "202403" gives the name "Bank Control
                                        // Report_03_2024.pdf", with month first and then year.
                                        Response.AddHeader("Content-Disposition", "attachment; filename=Bank Control Report_" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.Substring(4, 2) + "_" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.Substring(0, 4) + ".pdf");
                                        Response.AddHeader("Content-Length", outStream.Length.ToString());
                                        // THIS TELLS THE BROWSER WHAT IS BEING OPENED 
                                        Response.ContentEncoding = Encoding.UTF8; 
                                        Response.ContentType = "application/pdf";
                                        Response.BinaryWrite(outStream.ToArray());
                                        Response.Flush();
                                        // THIS ENDS THE RESPONSE DO NOT WRITE ANYTHING AFTER THIS LINE
#pragma warning disable ASP0024
                                        this.Response.End();
#pragma warning restore ASP0024
                                    }
                                    // Response.End ends the request by aborting the thread. This
                                    // break, and the clearing of _newBankExport after the if/else,
                                    // are not reached once the file has been sent.
                                    break;
                                }
                            case ReportFormat.Excel:
                                {
                                    excelFile.AutofitRowsOnWorkbook(true, true, (float)Convert.ToInt32("1"));
                                    // Saved as .xlsx, which matches the extension in the download
                                    // name below.
                                    excelFile.Save(outStream, TFileFormats.Xlsx);

                                    outStream.Position = 0;
                                    Response.Clear();
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Bank Control Report_" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.Substring(4, 2) + "_" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.Substring(0, 4) + ".xlsx");
                                    Response.AddHeader("Content-Length", outStream.Length.ToString());
                                    //THIS TELLS THE BROWSER WHAT IS BEING OPENED 
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(outStream.ToArray());
                                    Response.Flush();
                                    // THIS ENDS THE RESPONSE DO NOT WRITE ANYTHING AFTER THIS LINE
#pragma warning disable ASP0024
                                    this.Response.End();
#pragma warning restore ASP0024
                                    break;
                                }
                            // No other format writes a response.
                            default:
                                break;
                        }
                    }
                }
            } 
            else
            {
                // The report is kept in the page member rpt. The viewer parameters are stored in
                // Session["crViewerParam"], which the mainrptframe.aspx frame page can read.
                rpt = _newBankExport.processBankExportAttachRpt(getStaticParams());
                CrystalViewerParam param = new CrystalViewerParam();
                param.rptData = rpt;
                param.rptViewerTitle = strTitle;
                param.rptMapPath = "../Reports/mainrptframe.aspx";
                System.Web.HttpContext.Current.Session["crViewerParam"] = param;
                CrystalViewer _crystalViewer = new CrystalViewer(this.Page, param);
                _crystalViewer.ShowReport();

            }

            _newBankExport = null;
        }



        /// <summary>
        /// Zips two FlexCel reports into the response: one built with a blank bank code and one
        /// with the selected bank code. Each report is produced in the requested format.
        /// </summary>
        private void GenerateTwoBankControlReport(ReportFormat format = ReportFormat.PDF)
        {
            // The headers and cookie are set before the zip stream writes anything to
            // Response.OutputStream.
            Response.ContentType = "application/zip";
            Response.AddHeader("Content-Disposition", "attachment; filename=Bank_Control_Report_" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.Substring(4, 2) + "_" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.Substring(0, 4) + ".zip"); ;
            Response.Buffer = true;
            Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));

            using (ZipOutputStream zipStream = new ZipOutputStream(this.Response.OutputStream))
            {

                // The blank code comes first, so the zip holds the report without a bank code
                // followed by the report for the selected bank.
                List<string> bankControlReportBankCodeList = new List<string>() { "", ListBox1.Items[ListBox1.SelectedIndex].Value };

                foreach (string bankCode in bankControlReportBankCodeList)
                {
                    BankExportEngine _newBankExport = new BankExportEngine();
                    Stream outStream = new System.IO.MemoryStream(); //GENERATE USING MEMORYSTREAM);

                    StaticParams param = getStaticParams();
                    // Each pass gets new parameters from getStaticParams. Only PBankCode is
                    // overridden, so the two reports differ only in bank code.
                    param.PBankCode = bankCode;
                    ExcelFile excelFile = _newBankExport.processBankExportAttachRpt_Flexcel(param, this.textBox0.Text?.Trim());
                    switch (format)
                    {
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                                {
                                    pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                    // ExportSheet exports just the active sheet, here the first
                                    // one. Other sheets are left out of this PDF.
                                    excelFile.ActiveSheet = 1;

                                    pdfExport.Workbook = excelFile;
                                    pdfExport.BeginExport(outStream);
                                    pdfExport.ExportSheet();
                                    pdfExport.EndExport();
                                    outStream.Position = 0;
                                }
                                break;
                            }
                        case ReportFormat.Excel:
                            {
                                excelFile.AutofitRowsOnWorkbook(true, true, (float)Convert.ToInt32("1"));
                                excelFile.Save(outStream, TFileFormats.Xlsx);
                                outStream.Position = 0;
                                break;
                            }
                        default:
                            break;
                    }

                    #region Stream to Byte Array
                    var strm = new System.IO.MemoryStream();
                    BinaryReader binaryReader = new BinaryReader(outStream);
                    // Reads the whole rewound stream into a byte array. The int cast limits one
                    // report to about 2 GB.
                    byte[] bytes = binaryReader.ReadBytes((int)outStream.Length);
                    strm.Write(bytes, 0, bytes.Length);
                    binaryReader.Close();
                    #endregion

                    // For bank "OCBCG3", Period "202403" and PDF, the entry is "Bank Control
                    // Report_OCBCG3_03_2024.pdf". A blank code gives "Bank Control
                    // Report_03_2024.pdf".
                    ZipEntry zipEntry = new ZipEntry("Bank Control Report" + (string.IsNullOrEmpty(bankCode) ? "" : "_") + bankCode + "_" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.Substring(4, 2) + "_" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.Substring(0, 4) + (((int)format == (int)ReportFormat.PDF) ? ".pdf" : ".xlsx"));
                    zipStream.PutNextEntry(zipEntry);
                    zipStream.Write(bytes, 0, bytes.Length);

                    // Forces a collection after each report, before the next workbook is built.
                    GC.Collect();

                }
                // Closing writes the zip directory into the response output. This has to happen
                // before the response is flushed.
                zipStream.Flush();
                zipStream.Close();
            }

            // Flushes the zip, suppresses any further page output and completes the request
            // without aborting the thread.
            Response.Flush();
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }
    }

}
