/*
 * Runs selected import/export task definitions for the current payroll period and cycle from a web
 * page, and lets the user download a task's output file, clear staged import data, or move on to
 * the transfer page. On first load the page binds one grid of runnable task headers and another of
 * documents already imported, and shows the download button only when a setup flag allows it.
 * Starting a run walks every checked task row. For each one it loads the task header, optionally
 * validates and saves an uploaded file, asks the detail service to run the task's logic, and may
 * then push output to blob storage or over SFTP. SFTP credentials are read into page fields by
 * Get_SFTP_CREDENTIAL_SETTING and must be loaded before SendSftp uses them. Progress is written
 * into txtLog, newest entry first, and is also appended to a log file.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using BaseAdapter = Lorrerex.eSolution.ePayroll.Core.BaseAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using System.IO;
using System.Text.RegularExpressions;

namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    /// <summary>
    /// Page code-behind that drives the export/import task runner; the ASP.NET page instance, and
    /// so every field below, lives for a single request only.
    /// </summary>
    public class Run : EPayrollBasePage
    {
        /// <summary>
        /// Service client fields are created inside each method that uses them and set back to null
        /// in finally blocks, so none is reused across calls.
        /// </summary>
        private PHeaderService.PHeaderBALClient pheaderBAL;
        /// <summary>
        /// Scratch table shared by the loader methods; each call replaces it, so a caller must take
        /// the returned or bound table before another loader runs.
        /// </summary>
        private DataTable dTable;
        private PDetailService.PDetailBALClient pdetailBAL;
        private PLogicService.PLogicBALClient plogicBAL;
        /// <summary>
        /// SFTP and encryption settings, filled by Get_SFTP_CREDENTIAL_SETTING from rows keyed by
        /// description; each stays an empty string when no matching row is found.
        /// </summary>
        private string ftpIpAddress = string.Empty, ftpUser = string.Empty, ftppassword = string.Empty, ftpLocation = string.Empty, AesPassword = string.Empty;
        private string ftpPemName = string.Empty, ftpHostName = string.Empty;

        protected System.Web.UI.WebControls.GridView gvPHeader;
        protected System.Web.UI.WebControls.Button btnStart;
        protected System.Web.UI.WebControls.Button btnDownload;
        protected System.Web.UI.WebControls.Button btnRedirect;
        protected System.Web.UI.WebControls.Button btnClear;
        protected System.Web.UI.WebControls.TextBox txtLog;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.WebControls.HiddenField hfUploadFileName;
        protected System.Web.UI.WebControls.GridView gvDocumentName;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected System.Web.UI.WebControls.Panel pnlBlockUI;
        protected System.Web.UI.WebControls.Label Label2;

        /// <summary>
        /// Returns the first table of the task-logic data set from the logic service, using the
        /// current access token; any service error is rethrown to the caller.
        /// </summary>
        protected DataTable LoadPLogic()
        {
            plogicBAL = new PLogicService.PLogicBALClient();
            dTable = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();
                dTable = plogicBAL.Load(accessToken).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                plogicBAL = null;
            }
            return dTable;
        }
        /// <summary>
        /// Fetches the task headers the grid shows, filtered by the run flag, a PHName of "R" and
        /// the session's customize-company code, and returns the first table of the result.
        /// </summary>
        private DataTable LoadPHeader()
        {
            pheaderBAL = new PHeaderService.PHeaderBALClient();
            dTable = new DataTable();
            DataSet dSet = new DataSet();
            PHeader ph = new PHeader();
            ph.PHRun = true;
            ph.PHName = "R";
            ph.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            try
            {
                AccessToken accessToken = GetAccessToken();
                dSet = pheaderBAL.LoadbyRun(ph, accessToken);
                dTable = dSet.Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                pheaderBAL = null;
            }
            return dTable;
        }
        /// <summary>
        /// Binds the task grid and hides the Start button when no task rows come back, so an empty
        /// list cannot start a run.
        /// </summary>
        private void LoadgvPheader()
        {
            DataTable dtbl = new DataTable();
            dtbl = LoadPHeader();
            gvPHeader.DataSource = dtbl;
            gvPHeader.DataBind();
            if (dtbl.Rows.Count == 0)
            {
                btnStart.Visible = false;
            }
            else
            {
                btnStart.Visible = true;                
            }         
            
            // For this one customize-company value only, the third grid column (the date input) is
            // shown, and every enabled date box is pre-filled with today's date in dd/MM/yyyy;
            // runlogic later parses that text back into yyyy-MM-dd.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                gvPHeader.Columns[2].Visible = true;
                string test = string.Empty;

                // Disabled date boxes are left as they are; runlogic also reads a date only from
                // enabled boxes, so the Enabled flag decides which tasks receive a DateInput.
                for (int j = 0; j < gvPHeader.Rows.Count; j++)
                {
                    TextBox txtDate = (TextBox)gvPHeader.Rows[j].FindControl("txtDate");
                    if(txtDate.Enabled)
                        txtDate.Text = DateTime.Today.ToString("dd/MM/yyyy");
                }
            }
        }
        /// <summary>
        /// Binds the grid of documents already loaded; runlogic reads its DOCNAME, PERIOD and CYCLE
        /// data keys to reject a second upload of the same file name.
        /// </summary>
        private void LoadDocumentName()
        {
            pheaderBAL = new PHeaderService.PHeaderBALClient();
            dTable = new DataTable();
            DataSet dSet = new DataSet();
            PHeader ph = new PHeader();
            ph.PHRun = true;
            try
            {
                AccessToken accessToken = GetAccessToken();
                // When transfers follow the user's query, only that user's documents are listed;
                // otherwise the list covers all users.
                if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
                    dSet = pheaderBAL.LoadDocumentAndPeriodAndCycleByUserID(EPayrollSession.sUserId, accessToken);
                else
                    dSet = pheaderBAL.LoadDocumentAndPeriodAndCycle(accessToken);
                // Any exception from the service is swallowed below, leaving dTable empty, so the
                // grid binds with no rows instead of showing an error.
                dTable = dSet.Tables[0];
            }
            catch (Exception)
            {

            }
            finally
            {
                pheaderBAL = null;
            }
            gvDocumentName.DataSource = dTable;
            gvDocumentName.DataBind();
        }
        /// <summary>
        /// Marks the matching navigation link in the master page as active on every request,
        /// including postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor hlPnode_198 = (HtmlAnchor)this.Master.FindControl("node_350001_350002");
            hlPnode_198.Attributes.Add("class", "nav-link active");

            // The grids are bound only on first load; on postback their rows, checkboxes, file
            // inputs and data keys come back from view state, and the button handlers depend on
            // them.
            if (!Page.IsPostBack)
            {
                LoadgvPheader();
                LoadDocumentName();

                // The download button is shown only when the setup parameter export_download reads
                // exactly "1"; any other value, or an empty one, hides it.
                BaseAdapter instance = new BaseAdapter();
                string vturlbridge = instance.LoadSetupParam("export_download", "ePayroll");
                if (vturlbridge == "1")
                    btnDownload.Visible = true;
                else
                    btnDownload.Visible = false;

            }
        }

        /// <summary>
        /// Removes the server copy of the last uploaded file from the upload folder by matching
        /// each file's name against hfUploadFileName; files with other names are left untouched.
        /// </summary>
        protected void DeleteAttachmentFile()
        {
            string DownloadFilePath = "";
            DownloadFilePath = Server.MapPath("../Upload/MassTranfer/");

            //Store all extension file
            string[] strxlsfiles = Directory.GetFiles(DownloadFilePath, "*.xls");
            // Five extension patterns are listed one by one because each GetFiles call takes a
            // single search pattern; each list is then scanned for the same stored name.
            string[] strxlsxfiles = Directory.GetFiles(DownloadFilePath, "*.xlsx");
            string[] strcsvfiles = Directory.GetFiles(DownloadFilePath, "*.csv");
            string[] strcsvxfiles = Directory.GetFiles(DownloadFilePath, "*.csvx");
            string[] strtxtfiles = Directory.GetFiles(DownloadFilePath, "*.txt");
            //Delete the .xls file
            foreach (string strcsvfile in strxlsfiles)
            {
                FileInfo fiCsvFile = new FileInfo(strcsvfile);
                // Names are compared exactly and case-sensitively; when hfUploadFileName is empty
                // no file name can match, so nothing is deleted.
                if (fiCsvFile.Name == hfUploadFileName.Value)
                {
                    fiCsvFile.Delete();
                }
            }

            //Delete .xlsx file
            foreach (string strcsvfile in strxlsxfiles)
            {
                FileInfo fiCsvFile = new FileInfo(strcsvfile);
                if (fiCsvFile.Name == hfUploadFileName.Value)
                {
                    fiCsvFile.Delete();
                }
            }

            //Delete .csv file
            foreach (string strcsvfile in strcsvfiles)
            {
                FileInfo fiCsvFile = new FileInfo(strcsvfile);
                if (fiCsvFile.Name == hfUploadFileName.Value)
                {
                    fiCsvFile.Delete();
                }
            }

            //Delete .csvx file
            foreach (string strcsvfile in strcsvxfiles)
            {
                FileInfo fiCsvFile = new FileInfo(strcsvfile);
                if (fiCsvFile.Name == hfUploadFileName.Value)
                {
                    fiCsvFile.Delete();
                }
            }

            //Delete .txt file
            foreach (string strcsvfile in strtxtfiles)
            {
                FileInfo fiCsvFile = new FileInfo(strcsvfile);
                if (fiCsvFile.Name == hfUploadFileName.Value)
                {
                    fiCsvFile.Delete();
                }
            }
            
        }
        /// <summary>
        /// Core run loop: builds a shared TableRef from the session tokens, then for every checked
        /// task row loads its header, handles any uploaded file, runs the task logic and does any
        /// follow-up upload. Any validation failure returns from the whole method, so later rows
        /// are skipped and neither "Process Complete" nor the log file is written.
        /// </summary>
        private void runlogic()
        {
            TableRef tblref = new TableRef();
            // TableRef carries the context handed to RunPdetailLogic; DocName starts empty and is
            // set only when a row uploads a file, so a later row without an upload still receives
            // the previous row's DocName.
            tblref.Field = "\"";
            Lorrerex.WebUtil.LoginToken loginToken = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            EPayrollToken epayrollToken = Session["EPayrollToken"] as EPayrollToken;
            tblref.Cycle = loginToken.Cycle;
            tblref.Period.Value = loginToken.Period;
            tblref.UserID = epayrollToken.SUserId;
            tblref.DocName = "";

            AccessToken at = GetAccessToken();
            at.Country = EPayrollSession.Country;
            at.Customize_Company = EPayrollSession.Customize_Company;
            string FileLocation = string.Empty;
            // An empty grid skips the loop entirely and logs "Process Not Found!!!" instead.
            if (gvPHeader.Rows.Count > 0)
            {
                string Run = "Run";

                // Each log entry is put in front of the existing text, so the newest message
                // always sits at the top of txtLog.
                txtLog.Text = "Task Runner" + Environment.NewLine + this.txtLog.Text;
                for (int i = 0; i < gvPHeader.Rows.Count; i++)
                {
                    // The checkbox ID is built as "chkPH" + "Run", which is the same chkPHRun
                    // control that btnStart_Click checks before calling this method.
                    if (Convert.ToBoolean(((CheckBox)gvPHeader.Rows[i].Cells[2].FindControl("chkPH" + Run)).Checked))
                    {
                        pheaderBAL = new PHeaderService.PHeaderBALClient();
                        pdetailBAL = new PDetailService.PDetailBALClient();
                        PHeader pheader = new PHeader();
                        pheader.PHID = Convert.ToInt32(gvPHeader.DataKeys[i].Value);
                        pheader.COUNTRY = EPayrollSession.Country;
                        pheader.PROFILE_CODE = EPayrollSession.sCompanyProfileCode;
                        pheader.PERIOD = Lorrerex.WebUtil.LoginSession.Period;
                        pheader.CYCLE = Lorrerex.WebUtil.LoginSession.Cycle;
                        pheader.PROJECT_START_YEAR = EPayrollSession.sProjectYear;
                        pheader.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                        pheader.IS_TORMENEX_CUSTOMIZE = EPayrollSession.Payroll_Custom_TORMENEX;
                        pheader.CompanyCode = EPayrollSession.sCompanyCode;
                        pheader.Xquery = EPayrollSession.XQuery;
                        // Text is upper-cased unless the session flag IsNotAutoUpperCase is
                        // exactly "1".
                        pheader.ToUpper = !(EPayrollSession.IsNotAutoUpperCase == "1");
                        EMSGlobal ems = new EMSGlobal();
                        pheader.Uquery = ems.EmsGlobalQuery();
                        pheader.Wagequery = ReportEngine.HideWage();
                        TextBox txtDate = (TextBox)gvPHeader.Rows[i].FindControl("txtDate");
                        // DateTime.Parse reads the box text with the server's current culture, and
                        // the result is re-formatted as yyyy-MM-dd for the header; text that
                        // cannot be parsed throws out of the loop.
                        if (txtDate.Enabled)
                            pheader.DateInput = DateTime.Parse(txtDate.Text).ToString("yyyy-MM-dd");
                        // LoadSingle fills the rest of the header by reference, including PHName
                        // and PHFileName, which the branches below test.
                        pheaderBAL.LoadSingle(ref pheader, at);
                        // An upload replaces the header's stored PHFileName with the saved server
                        // path, so the task logic runs on the uploaded copy.
                        if (((FileUpload)gvPHeader.Rows[i].FindControl("txtPHFileName")).HasFile)
                        {
                            string fileName = Path.GetFileName(((FileUpload)gvPHeader.Rows[i].Cells[1].FindControl("txtPHFileName")).FileName);
                            string extension = Path.GetExtension(((FileUpload)gvPHeader.Rows[i].Cells[1].FindControl("txtPHFileName")).FileName);
                            // Size limit in bytes: with max_upload_size "5", sizeMb becomes 5 ×
                            // 1024² × 10 = 52,428,800; an empty setting or any value of 1 or less
                            // falls back to 10,485,760.
                            double defualtSizeMb = (Math.Pow(1024, 2) * 10), sizeMb = 0; // by default 10Mb
                            if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
                            {
                                sizeMb = Math.Truncate(sizeMb);
                                sizeMb = Convert.ToDouble(EPayrollSession.max_upload_size);
                            }
                            if (sizeMb > 1)
                                sizeMb = sizeMb * (Math.Pow(1024, 2) * 10);
                            else
                                sizeMb = defualtSizeMb;
                            // Only .xls, .xlsx, .xlsm, .csv and .txt are accepted, compared after
                            // trimming and lower-casing, so ".CSV" also passes.
                            if (extension.Trim().ToLower() != ".xls" && extension.Trim().ToLower() != ".xlsx"
                                && extension.Trim().ToLower() != ".xlsm" && extension.Trim().ToLower() != ".csv" && extension.Trim().ToLower() != ".txt")
                            {
                                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "File extension '" + extension + "' is not allowed!" + "<br>", false, null);
                                return;
                            }
                            if (fileName.Length > 255)
                            {
                                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "File name with extension is too long." + fileName, false, null);
                                return;
                            }
                            // The name must be letters, digits, space, comma, underscore, dash or
                            // '?', then exactly one dot, then an extension of 1 to 10 such
                            // characters; "pay run.csv" matches, while "a.b.csv" fails because of
                            // its second dot.
                            Regex reg = new Regex(@"^([a-zA-Z0-9? ,_-]+)\.(?!\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\.)$");
                            if (!reg.IsMatch(fileName))
                            {
                                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Invalid file name." + "<br>" + "Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot." + "<br>" + fileName, false, null);
                                return;
                            }
                            // ContentLength is compared with the byte limit above; the message
                            // converts the file size to whole megabytes using integer division.
                            int filesize = ((FileUpload)gvPHeader.Rows[i].Cells[1].FindControl("txtPHFileName")).PostedFile.ContentLength;
                            if (filesize > (sizeMb))
                            {
                                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "File size is too large. Please select file size not exceed " + (sizeMb / (Math.Pow(1024, 2) * 10)) + " Mb." + "<br>" + "['" + fileName + "'] files size: '" + (filesize / (1024 * 1024)) + "' Mb", false, null);
                                return;
                            }
                            // Saves under a per-user name and counts upward until the name is
                            // unused: "pay.csv" for user u1 becomes "pay_u1.csv", then
                            // "pay_u1_1.csv", then "pay_u1_2.csv" if those already exist.
                            int pos = 1;
                            string patch = "../Upload/MassTranfer/" + fileName;
                            string path = Server.MapPath(patch);
                            string file_name = Path.GetFileNameWithoutExtension(path) + "_" + EPayrollSession.sUserId;
                            string extention = Path.GetExtension(path);
                            string DIR = Path.GetDirectoryName(path);
                            string strfile_name = Path.Combine(DIR, file_name + extention);
                            while (File.Exists(strfile_name))
                            {
                                string tempfileName = string.Format("{0}_{1}", file_name, pos++);
                                strfile_name = Path.Combine(DIR, tempfileName + extention);
                            }
                            ((FileUpload)gvPHeader.Rows[i].FindControl("txtPHFileName")).SaveAs(strfile_name);
                            // hfUploadFileName keeps only the saved file's name so that
                            // DeleteAttachmentFile can remove this copy after the run.
                            pheader.PHFileName = strfile_name;

                            //Store docname
                            tblref.DocName = Path.GetFileName(strfile_name);
                            hfUploadFileName.Value = Path.GetFileName(strfile_name);
                            // Rejects the run when a document with the same name
                            // (case-insensitive) already exists for the login period and cycle;
                            // the file has already been saved, and btnStart_Click's
                            // DeleteAttachmentFile removes it afterwards.
                            for (int DocNo = 0; DocNo < gvDocumentName.Rows.Count; DocNo++)
                            {
                                string strDocName = gvDocumentName.DataKeys[DocNo].Values["DOCNAME"].ToString().Trim();
                                string strPeriod = gvDocumentName.DataKeys[DocNo].Values["PERIOD"].ToString().Trim();
                                string strCycle = gvDocumentName.DataKeys[DocNo].Values["CYCLE"].ToString().Trim();
                                if (strDocName.ToUpper() == tblref.DocName.ToUpper() && strPeriod == Lorrerex.WebUtil.LoginSession.Period && strCycle == Lorrerex.WebUtil.LoginSession.Cycle)
                                {
                                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Same file name into same period and cycle are not allowed.");
                                    this.txtLog.Text = "Same file name into same period and cycle are not allowed.";
                                    return;
                                }
                            }
                        }
                        // For this customize-company code, a header whose name contains the code
                        // keeps its file path in FileLocation, which the SFTP step further down
                        // treats as a working directory.
                        if (pheader.PHName.Contains("HNF") && EPayrollSession.Customize_Company == "HNF")
                        {
                            FileLocation = pheader.PHFileName;
                        }

                        // This template is refused for this customize-company code while the
                        // company selection is still "ALL"; the row is skipped with a log note and
                        // the loop carries on.
                        if (pheader.PHName.Trim() == "BACHMANN CASUAL IMPORT" && EPayrollSession.Customize_Company == "JFH" && pheader.CompanyCode == "ALL")
                        {
                            txtLog.Text += "\r\nThe template " + pheader.PHName + " have restriction on company selection.\r\n Please select company before proceed to import data.";
                        }
                        else
                        {
                            
                            // The detail service runs the task and returns log text, which is
                            // placed on top of txtLog.
                            txtLog.Text = pdetailBAL.RunPdetailLogic(pheader, tblref, false, at) + Environment.NewLine + this.txtLog.Text;
                            // Output of headers whose name starts with "API" (any case) is
                            // uploaded as a blob; this needs a non-empty PHFileName, and Substring
                            // needs a PHName at least three characters long.
                            if(pheader.PHFileName != string.Empty && pheader.PHName.Substring(0, 3).ToUpper() == "API")
                            {
                                AzureStorageAdapter azure = new AzureStorageAdapter();

                                // The {CompanyCode} placeholder in the stored path is replaced by
                                // the access token's company key before the file is read.
                                pheader.PHFileName = pheader.PHFileName.Replace("{CompanyCode}", at.CompanyKey);

                                azure.LoadAzureCredentials(at);
                                azure.CreateContainerIfNotExist();

                                string fName = Path.GetFileName(pheader.PHFileName);
                                // The blob name is built from the file name plus a folder path of
                                // TmsExport/<company> and the task name.
                                string blobFileName = azure.SetBlobFileName(fName, new string[]{
                                    "TmsExport/" + Lorrerex.WebUtil.LoginSession.Company,
                                    pheader.PHName
                                });

                                azure.UploadBlob(blobFileName, File.ReadAllBytes(pheader.PHFileName));

                                // A non-empty ErrorMessage from the storage adapter shows an error
                                // and stops the whole run.
                                if (azure.ErrorMessage != "")
                                {
                                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, azure.ErrorMessage);
                                    return;
                                }
                            }

                            // FileLocation is set only by the earlier customize-company branch;
                            // its OUT subfolder is created if missing and emptied before new
                            // output is encrypted and sent.
                            if (FileLocation.Trim() != string.Empty)
                            {
                                if (!System.IO.Directory.Exists(FileLocation + "\\OUT"))
                                {
                                    System.IO.Directory.CreateDirectory(FileLocation + "\\OUT");
                                }

                                // Stale files in OUT are removed first, so SendSftp uploads only
                                // what this run produces.
                                string[] filesOUT = System.IO.Directory.GetFiles(FileLocation + "\\OUT");
                                //if files found then delete all files inside local folder                            
                                if (filesOUT.Length > 0)
                                {
                                    for (int k = 0; k < filesOUT.Length; k++)
                                    {
                                        if (System.IO.File.Exists(filesOUT[k].ToString()))
                                        {
                                            System.IO.File.Delete(filesOUT[k].ToString());
                                        }
                                    }
                                }
                                // The credentials must be loaded here, before encryption and
                                // sending, because both read the page fields filled by this call;
                                // the database connection is opened around the two calls and
                                // closed after.
                                base.OpenDB();
                                Get_SFTP_CREDENTIAL_SETTING(DbConn);
                                //encrypt proceed upload file
                                string[] filesEncrypt = null;
                                // Every file ending in _hnf.txt in the working directory is
                                // encrypted with the AesPassword loaded above; the final argument
                                // of FileEncrypt is passed as true.
                                filesEncrypt = System.IO.Directory.GetFiles(FileLocation, "*_hnf.txt");
                                if (filesEncrypt.Length > 0)
                                {
                                    AES enc = new AES();
                                    for (int k = 0; k < filesEncrypt.Length; k++)
                                    {
                                        System.IO.FileInfo fi = new System.IO.FileInfo(filesEncrypt[k].ToString());
                                        enc.FileEncrypt(fi.FullName, fi.Name, AesPassword, FileLocation, true);
                                    }
                                }

                                // SendSftp for this customize-company code uploads whatever is now
                                // in FileLocation\OUT and then empties that folder.
                                SendSftp(FileLocation, DbConn);
                                base.CloseDB();
                            }

                            // For this other customize-company code, the header's file path is
                            // passed on to SendSftp after the credentials are loaded from the same
                            // table.
                            if (EPayrollSession.Customize_Company == "LAP" && pheader.PHFileName != string.Empty)
                            {
                                base.OpenDB();
                                Get_SFTP_CREDENTIAL_SETTING(DbConn);
                                SendSftp(pheader.PHFileName, DbConn);
                                base.CloseDB();
                            }
                        }
                    }
                }
                // Reached only when the loop finishes without an early return.
                txtLog.Text = "Process Complete" + Environment.NewLine + this.txtLog.Text;
            }
            else
            {
                txtLog.Text = "Process Not Found!!!" + Environment.NewLine + this.txtLog.Text;
            }

            // The full log text is appended to processlog.txt under the ExportImport download
            // folder.
            MiscBAL.LogFile(txtLog.Text, "processlog.txt", System.Web.HttpContext.Current.Server.MapPath("~/ePayroll/Resources/Download/ExportImport/"));
        }
        /// <summary>
        /// Start button: checks that at least one task is ticked, runs them, then refreshes the
        /// document list and removes the uploaded server copy.
        /// </summary>
        protected void btnStart_Click(object sender, EventArgs e)
        {
            try
            {                
                txtLog.Text = "";
                int record = 0;
                //Check any processor checked or not
                for (int i = 0; i < gvPHeader.Rows.Count; i++)
                {
                    if (((CheckBox)gvPHeader.Rows[i].FindControl("chkPHRun")).Checked)
                    {
                        record = 1;
                        // Setting i to the row count ends the loop at the first ticked row; record
                        // only needs to show that one exists.
                        i = gvPHeader.Rows.Count;
                    }
                }

                if (record > 0)
                {
                    txtLog.Text = "Start" + Environment.NewLine + this.txtLog.Text;
                    runlogic();
                }
                else
                {
                    txtLog.Text = "No Task Selected" + Environment.NewLine + this.txtLog.Text;
                }

                // Reloading the document list makes the grid show documents added by this run, so
                // a repeat upload is caught by the duplicate check next time.
                LoadDocumentName();
                DeleteAttachmentFile();
            }
            catch (Exception)
            {
                // On any exception the uploaded copy is still removed before the exception is
                // rethrown to the page.
                DeleteAttachmentFile();
                throw;
            }
        }

        /// <summary>
        /// Saves the login period and cycle into session keys for the transfer page, then
        /// redirects; Response.Redirect ends this request.
        /// </summary>
        protected void btnRedirect_Click(object sender, EventArgs e)
        {
            Lorrerex.WebUtil.LoginToken l = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            string Period = l.Period;
            string Cycle = l.Cycle;

            Session["PERIODIMPORTPROC"] = Period;
            Session["CYCLEIMPORTPROC"] = Cycle;
            // Which transfer page opens depends on whether ImportBreakdownByCycle is exactly "1".
            if (EPayrollSession.ImportBreakdownByCycle == "1")
                Response.Redirect("../Payroll/PayrollTrasferByQuery.aspx");
            else
                Response.Redirect("../Payroll/PayrollTransfer.aspx");
        }

        /// <summary>
        /// Clears staged import reference data, either the current user's rows or all rows
        /// depending on the same session flag LoadDocumentName uses, then reloads the document
        /// list.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            txtLog.Text = "Start" + Environment.NewLine + this.txtLog.Text;
            TableRefService.TableRefBALClient tableRefBAL = new TableRefService.TableRefBALClient();
            AccessToken at = GetAccessToken();
            try
            {
                // A service failure is written into the log instead of being thrown; the document
                // list is refreshed in both cases.
                if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
                    tableRefBAL.DeleteByUserID(EPayrollSession.sUserId, at);
                else
                    tableRefBAL.Delete(at);
                txtLog.Text = "Clear Successful." + Environment.NewLine + this.txtLog.Text;
            }
            catch (Exception ex)
            {
                txtLog.Text = ex.Message + Environment.NewLine + this.txtLog.Text;
            }
            LoadDocumentName();
        }

        #region SFTP Uploader Maybank/Others FromResource path
        /// <summary>
        /// Uploads files over SFTP on port 22 for two customize-company codes, using the credential
        /// fields filled by Get_SFTP_CREDENTIAL_SETTING; for any other code it does nothing. The
        /// collected messages are added to txtLog at the end.
        /// </summary>
        private void SendSftp(string FileLocation, DbConnect dbconn)
        {
            string sftpLogMessage = string.Empty;
            string fl = string.Empty;
            // Each file in FileLocation\OUT is uploaded on its own; one failure clears
            // flSucessSent, but the remaining files are still tried.
            if (EPayrollSession.Customize_Company == "HNF")
            {
                string[] files = System.IO.Directory.GetFiles(FileLocation + "\\OUT");
                if (files.Length > 0)
                {
                    bool flSucessSent = true;

                    // The upload routine appends its own progress to sftpLogMessage by reference
                    // and reports errors through dbconn.ErrMsg, which is copied into the log on
                    // failure.
                    for (int i = 0; i < files.Length; i++)
                    {
                        fl = files[i].ToString();
                        sftpLogMessage = sftpLogMessage + "\r\n" + DateTime.Now + " NetworkShareAccesser.cs: Attempting to authenticate (1)..";
                        bool flSent = Lorrerex.eSolution.ePayroll.BankExport.Controllers.sftp.UploadSFTPFile(ftpIpAddress, ftpUser, ftppassword, fl, ftpLocation, 22, ref dbconn, ref sftpLogMessage);
                        if (!flSent)
                        {
                            sftpLogMessage = sftpLogMessage + "\r\n" + DateTime.Now + " Default.aspx.cs: " + dbconn.ErrMsg;
                            flSucessSent = false;
                        }
                    }

                    string outDir = FileLocation + "\\OUT";
                    DirectoryInfo di = new DirectoryInfo(outDir);

                    // Every file in OUT is deleted after the upload loop, whether or not each
                    // upload succeeded.
                    foreach (FileInfo file in di.GetFiles())
                    {
                        file.Delete();
                    }
                    // The success line is added only when every file in OUT uploaded.
                    if (flSucessSent)
                        sftpLogMessage = sftpLogMessage + "\r\n" + DateTime.Now + " Default.aspx.cs: File successfully upload.";
                }
                else
                {
                    // With no files in OUT this returns early, so the message built here is never
                    // added to txtLog.
                    sftpLogMessage = sftpLogMessage + "\r\n" + DateTime.Now + " Default.aspx.cs: No file found under local OUT folder. \r\nPlease click Encrypt File button to generate the file.";
                    return;
                }
            }

            // This branch makes one call for the whole location using the key-file name from the
            // credentials; it runs only when at least one .csv file is found there.
            if (EPayrollSession.Customize_Company == "LAP" && FileLocation != string.Empty)
            {
                string[] files = System.IO.Directory.GetFiles(FileLocation, "*.csv");
                if (files.Length > 0)
                {
                    bool flSucessSent = true;

                    sftpLogMessage = sftpLogMessage + "\r\n" + DateTime.Now + " NetworkShareAccesser.cs: Attempting to authenticate (1)..";
                    // A single call handles the upload for this code, passing the host, port 22,
                    // user, key-file name, remote location, local location and a fixed date value.
                    bool flSent = Lorrerex.eSolution.ePayroll.BankExport.Controllers.sftp.UploadSFTFileUsingPuTTyFomatPKKFile(ftpIpAddress, 22, ftpUser, ftpPemName, ftpLocation,
                        FileLocation, Convert.ToDateTime("2023-12-04"), ref sftpLogMessage);
                    if (!flSent)
                    {
                        sftpLogMessage = sftpLogMessage + "\r\n" + DateTime.Now + " Default.aspx.cs: " + dbconn.ErrMsg;
                        flSucessSent = false;
                    }

                    if (flSucessSent)
                        sftpLogMessage = sftpLogMessage + "\r\n" + DateTime.Now + " Default.aspx.cs: File successfully upload.";
                }
                else
                {
                    sftpLogMessage = sftpLogMessage + "\r\n" + DateTime.Now + " Default.aspx.cs: No file found under local OUT folder. \r\nPlease click Encrypt File button to generate the file.";
                    return;
                }
            }

            // The collected SFTP messages reach txtLog only when one of the branches above did not
            // return early.
            if (sftpLogMessage != string.Empty)
                txtLog.Text += "\r\nSftp Log Message \r\n-----------------------\r\n" + sftpLogMessage;
        }

        /// <summary>
        /// Reads all rows for the session's customize-company code from SFTP_CREDENTIAL_SETTING and
        /// maps each row's PARM into a field according to its DESC. A query error or an empty
        /// result shows an error and leaves the fields unchanged.
        /// </summary>
        private void Get_SFTP_CREDENTIAL_SETTING(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string messages = string.Empty;

            // Single quotes in the code are doubled so that the value fits inside the quoted
            // literal of the query; a null code stays null.
            string company = EPayrollSession.Customize_Company == null ? null : EPayrollSession.Customize_Company.Replace("'", "''");
            string sql = "Select * from SFTP_CREDENTIAL_SETTING where \r\n COUNTRY='SINGAPORE' and  PROFILECODE='DEFAULT'\r\n and COMPANY='" + company + "'";
            dbconn.OpenTable(sql, dt);

            // dbconn.ErrMsg is checked first, so a failed query is reported even when the table
            // came back empty.
            if (dbconn.ErrMsg != "")
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, dbconn.ErrMsg, false, null);
                messages = messages + "\r\n" + DateTime.Now + " Default.aspx.cs: " + dbconn.ErrMsg;
            }
            else if (dt.Rows.Count == 0)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "SFTP Credential not found in the table.", false, null);
                messages = messages + "\r\n" + DateTime.Now + " Default.aspx.cs: SFTP Credential not found in the table.";
            }
            else
            {
                // DESC values are matched after trimming, mostly case-sensitively; "pem file" and
                // "hostname" ignore case, and "hostname" is compared without trimming. Unknown
                // descriptions are ignored, and if a description appears twice the later row wins.
                foreach (DataRow drow in dt.Rows)
                {
                    if (drow["DESC"].ToString().Trim() == "IP/Address")
                        ftpIpAddress = drow["PARM"].ToString().Trim();
                    if (drow["DESC"].ToString().Trim() == "User ID")
                        ftpUser = drow["PARM"].ToString().Trim();
                    // A blank password row sets ftppassword to an empty string instead of keeping
                    // any earlier value.
                    if (drow["DESC"].ToString().Trim() == "Password")
                        if (!string.IsNullOrEmpty(drow["PARM"].ToString().Trim()))
                        {
                            try
                            {
                                ftppassword = drow["PARM"].ToString().Trim();
                            }
                            catch (Exception ex)
                            {
                                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
                                messages = messages + "\r\n" + DateTime.Now + " Default.aspx.cs: " + ex.Message;
                                if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                                {
                                    string outDir = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString().Trim();
                                    System.IO.File.WriteAllText(outDir, messages);
                                }
                                return;
                            }
                        }
                        else
                            ftppassword = string.Empty;
                    if (drow["DESC"].ToString().Trim() == "Location")
                        ftpLocation = drow["PARM"].ToString().Trim();
                    if (drow["DESC"].ToString().Trim() == "AesPassword")
                        AesPassword = drow["PARM"].ToString().Trim();
                    if (drow["DESC"].ToString().Trim().ToLower() == "pem file")
                        ftpPemName = drow["PARM"].ToString().Trim();
                    if (drow["DESC"].ToString().ToLower() == "hostname")
                        ftpHostName = drow["PARM"].ToString().Trim();
                }
                // messages is filled only inside the password catch block, and that block returns
                // first, so this line adds text only if that path were ever reached without
                // returning.
                if (messages != string.Empty)
                    txtLog.Text += "\r\nSftp Credential Setting Erorr \r\n-----------------------\r\n" + messages;
            }
        }
        #endregion

        /// <summary>
        /// Download button: loads the header of each ticked task in grid order and sends the file
        /// of the first one whose stored file name has an extension, then stops. Errors are shown
        /// in a message box.
        /// </summary>
        protected void btnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                AccessToken at = GetAccessToken();
                at.Country = EPayrollSession.Country;
                at.Customize_Company = EPayrollSession.Customize_Company;
                if (gvPHeader.Rows.Count > 0)
                {
                    string Run = "Run";
                    for (int i = 0; i < gvPHeader.Rows.Count; i++)
                    {
                        // The same header fields as in runlogic are set here, except CompanyCode,
                        // before LoadSingle fills the rest.
                        if (Convert.ToBoolean(((CheckBox)gvPHeader.Rows[i].Cells[2].FindControl("chkPH" + Run)).Checked))
                        {
                            pheaderBAL = new PHeaderService.PHeaderBALClient();
                            pdetailBAL = new PDetailService.PDetailBALClient();
                            PHeader pheader = new PHeader();
                            pheader.PHID = Convert.ToInt32(gvPHeader.DataKeys[i].Value);
                            pheader.COUNTRY = EPayrollSession.Country;
                            pheader.PROFILE_CODE = EPayrollSession.sCompanyProfileCode;
                            pheader.PERIOD = Lorrerex.WebUtil.LoginSession.Period;
                            pheader.CYCLE = Lorrerex.WebUtil.LoginSession.Cycle;
                            pheader.PROJECT_START_YEAR = EPayrollSession.sProjectYear;
                            pheader.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                            pheader.IS_TORMENEX_CUSTOMIZE = EPayrollSession.Payroll_Custom_TORMENEX;
                            pheader.Xquery = EPayrollSession.XQuery;
                            pheader.ToUpper = !(EPayrollSession.IsNotAutoUpperCase == "1");
                            EMSGlobal ems = new EMSGlobal();
                            pheader.Uquery = ems.EmsGlobalQuery();
                            pheader.Wagequery = ReportEngine.HideWage();
                            TextBox txtDate = (TextBox)gvPHeader.Rows[i].FindControl("txtDate");
                            if (txtDate.Enabled)
                                pheader.DateInput = DateTime.Parse(txtDate.Text).ToString("yyyy-MM-dd");
                            pheaderBAL.LoadSingle(ref pheader, at);
                            //download attach file
                            if (!String.IsNullOrEmpty(pheader.PHFileName))
                            {
                                // A stored name without an extension is skipped, and the loop
                                // moves on to the next ticked row.
                                string Extension = Path.GetExtension(pheader.PHFileName);
                                if (!string.IsNullOrEmpty(Extension))
                                {
                                    download(pheader.PHFileName);
                                    // The break keeps the download to one file per click, since a
                                    // response can carry only one attachment.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
            }
        }
        /// <summary>
        /// Streams a server file to the browser as an attachment; when the file does not exist
        /// nothing is written and the page renders normally, with no message.
        /// </summary>
        private void download(string tempFile)
        {
            // A [yyyymmdd] placeholder in the path is replaced by the current date formatted as
            // yyyyMMdd before the existence check.
            if (tempFile.Contains("[yyyymmdd]"))
                tempFile = tempFile.Replace("[yyyymmdd]", DateTime.Now.ToString("yyyyMMdd"));
            if (File.Exists(tempFile))
            {
                string filename = Path.GetFileName(tempFile);
                Byte[] data = File.ReadAllBytes(tempFile);
                Response.Clear();
                Response.Buffer = true;
                // The hidden TokenValue is sent back in a cookie named fileDownloadToken along
                // with the file.
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-disposition", string.Format("attachment; filename={0}", filename));
                Response.ContentType = "application/octet-stream";
                Response.BinaryWrite(data);
                Response.Flush();

                // Response.End stops the rest of the page pipeline, so no page markup is added
                // after the file bytes.
                Response.End();
            }
        }
    }
}
