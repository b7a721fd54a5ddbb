/*
 * Stages documents in a per-company, per-user upload folder and then saves them in bulk against
 * employee records. btnUpdate_Click checks every posted file's extension, header, name pattern and
 * size, and rejects the whole batch if any file fails; otherwise it saves the files, compressing
 * images through a Temp subfolder. Import_To_Grid lists the staged files whose names contain an
 * underscore, split into employee number and document name. The progress task
 * pbProcessStatus_RunTask then walks those rows, rechecks each file, optionally writes a protected
 * zip or an Azure blob, and saves it through the employee service. It leaves a summary in Session,
 * which btnRefreshData_Click1 moves into the status box. Page_Load runs on every request and sets
 * the flags, size limit and Azure credentials that these handlers read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using ObjectLayer;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using System.IO;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CodeService;
using System.Text;
using Newtonsoft.Json;
using System.Configuration;
using System.Text.RegularExpressions;


namespace Lorrerex.eSolution.ePayroll.Utility
{
    using EDocument = Lorrerex.eSolution.ePayroll.BO.EDocument;
    public partial class N_eDocumentMassUpload : EPayrollBasePage
    {
        /// <summary>
        /// "1" turns on blob storage; Page_Load reloads it from the setup parameter on every
        /// request, so the progress task sees the current setting.
        /// </summary>
        public string isSaveToAzure = string.Empty;
        /// <summary>
        /// A new adapter comes with each page instance, so Page_Load must load credentials into it
        /// before any container or blob call is made.
        /// </summary>
        AzureStorageAdapter azureStorageAdapter = new AzureStorageAdapter();
        /// <summary>
        /// Upload limit in bytes, derived from the session value in megabytes. Page_Load, the
        /// progress task and btnUpdate_Click each recompute it before use.
        /// </summary>
        double dmaxuploadsize = 0;
        /// <summary>
        /// "1" when the document module config is set; it decides which menu link is hidden and
        /// whether each row's publish checkbox is shown and read.
        /// </summary>
        string IsCfgDoc = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            BaseAdapter OBJBa = new BaseAdapter();
            IsCfgDoc = OBJBa.LoadCfgParamDesc("document", "module");
            isSaveToAzure = OBJBa.LoadSetupParam("save_files_to_azure", "ePayroll");
            // With the config at "1" the plain eDocument link is hidden, otherwise the Times
            // document link; the casts expect both anchors to be present on the page.
            if (IsCfgDoc == "1")
            {
                HtmlAnchor htmlCAC = (HtmlAnchor)Page.FindControl("linkEDocument");
                htmlCAC.Visible = false;
            }
            else
            {
                HtmlAnchor htmlCAC = (HtmlAnchor)Page.FindControl("linkTimesDocument");
                htmlCAC.Visible = false;
            }

            HtmlAnchor html = (HtmlAnchor)Page.FindControl("linkEDocumentMassUpload");
            // Marks the mass-upload tab as the current one in the menu.
            html.Attributes.Add("class", "pressed");
            hfFileSize.Value = "1048576";
            if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
            {
                dmaxuploadsize = Math.Truncate(dmaxuploadsize);
                dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
            }

            // The session value counts megabytes, and anything of 1 or less falls back to 1 MB.
            // Example: "5" gives 5 × 1048576 = 5242880 bytes, while "0.5" or an empty value gives
            // 1048576.
            if (dmaxuploadsize > 1)
                dmaxuploadsize = dmaxuploadsize * 1048576;
            else
                dmaxuploadsize = 1048576;

            // The hidden field carries the byte limit to the client, and the note below formats
            // the same value through CalculateFileSize.
            hfFileSize.Value = dmaxuploadsize.ToString();
            lblProcessStatus.Text = string.Empty;
            txtStatus.Text = string.Empty;
            lblProcessStatus.Text = @"Important Note: Mass document upload.";
            // The status box holds these instructions until a finished run's summary replaces them
            // in btnRefreshData_Click1.
            txtStatus.Text = "* Only accept .jpg, .jpeg, .bmp, .doc, .docx, .xls, .xlsx, .pdf extension.\r\n\r\n"
                + "* File size cannot be exceed " + CalculateFileSize(Convert.ToDouble(hfFileSize.Value)) + ".\r\n\r\n"
                + "File Name Format: EmpNo_FileName\r\n"
                + "Example: 001_IncrementSalary.\r\n001=>Employee Number\r\nIncrementSalary=>File Name";
            // Credentials are loaded on postbacks too, because the adapter is a fresh field and
            // the progress task uploads blobs through it.
            if (isSaveToAzure == "1")
            {
                Lorrerex.eSolution.ePayroll.BO.AccessToken AccessToken = GetAccessToken();
                azureStorageAdapter.LoadAzureCredentials(AccessToken);
            }
            // First load only: the Azure checkbox, the container, the staging folder and the
            // initial list. Later requests rebind the list only in handlers that change the
            // staging folder.
            if (!IsPostBack)
            {

                // The checkbox appears, pre-checked, only when blob storage is on; unchecking it
                // skips blob upload for that run.
                chkUploadAzure.Visible = isSaveToAzure == "1";
                chkUploadAzure.Checked = isSaveToAzure == "1";
                if (isSaveToAzure == "1")
                {
                    this.azureStorageAdapter.CreateContainerIfNotExist();
                    if (this.azureStorageAdapter.ErrorMessage != "")
                    {
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, this.azureStorageAdapter.ErrorMessage);
                    }
                }

                #region Create a folder MassTranfer
                // The path combines the company key and the user id, so each user stages files in
                // a separate folder.
                string Mappthdir = Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");
                if (!Directory.Exists(Mappthdir))
                {
                    //Create A New folder.
                    Directory.CreateDirectory(Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/"));
                }
                #endregion
                Import_To_Grid();
            }

            if (ddlDocTypeSave != null)
            {
                // The document-type list is rebuilt on every request, postbacks included, and
                // always starts with a blank entry.
                LoadCodeAndBindDropDown(ddlDocTypeSave);
            }
            JqueryConfirmDialog(85);
            JqueryAlertBox(MessageIcon.Warning, "FileValidationAlert");
            // The progress task maps each row's position onto this 1–100 range.
            this.pbProcessStatus.Maximum = 100;
            this.pbProcessStatus.Minimum = 1;
        }
        /// <summary>
        /// Divides by 1024 once per unit step and rounds to two decimals. Example: 1536 gives "1.5
        /// KB", and 2097152 gives 2097152 / 1024 / 1024 = "2 MB".
        /// </summary>
        public string CalculateFileSize(double FileInBytes)
        {
            string fileSize = "00";
            if (FileInBytes < 1024)
                fileSize = FileInBytes.ToString() + " B";
            else if (FileInBytes > 1024 && FileInBytes < 1048576)
                fileSize = Math.Round(((FileInBytes / 1024)), 2).ToString() + " KB";
            else if (FileInBytes >= 1048576 && FileInBytes < 107341824)
                fileSize = Math.Round((((FileInBytes / 1024) / 1024)), 2).ToString() + " MB";
            else if (FileInBytes >= 107341824 && FileInBytes < 1099511627776)
                fileSize = Math.Round(((((FileInBytes / 1024) / 1024) / 1024)), 2).ToString() + " GB";
            else
                fileSize = Math.Round(((((FileInBytes / 1024) / 1024) / 1024) / 1024), 2).ToString() + " TB";
            return fileSize;
        }
        private void BindGrid(DataTable dt)
        {

        }

        /// <summary>
        /// Runs as the progress bar's task over the current list rows. For each row it finds the
        /// staged file, checks size and extension, builds one EDocument, optionally zips it or
        /// sends it to Azure, and saves it, reporting every outcome through e.UpdateProgress.
        /// Results collect in four builders, and the final text goes to Session, not the page, for
        /// btnRefreshData_Click1 to show.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            EmployeeBALClient Employee = new EmployeeBALClient();
            Session["TotalEmployeeGlobal"] = null;

            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            try
            {
                double d = 0;
                int i = 0;
                Lorrerex.eSolution.ePayroll.BO.Period Period = new Lorrerex.eSolution.ePayroll.BO.Period();
                Period.Value = LoginSession.Period;
                Period.sCycle = LoginSession.Cycle;

                string EmpNo = string.Empty;
                // One builder for successes and three for failure sections. Each failure section
                // starts with a header, and any section with no entries is cleared at the end so
                // its header is left out.
                StringBuilder process_success = new StringBuilder();
                StringBuilder process_fail_ext = new StringBuilder();
                StringBuilder process_fail_size = new StringBuilder();
                StringBuilder process_fail_empno = new StringBuilder();

                AccessTokenDB AccessDb = GetAccessTokenDB();
                bool process_fail_ext_passed = true;
                bool process_fail_size_passed = true;
                bool process_fail_empno_passed = true;

                int totalupload = 0;

                process_fail_ext.Append("\r\nInvalid Extension. Please check.\r\n.......................................");

                process_fail_size.Append("\r\n\r\nFile size exceed 1MB. Please check.\r\n.......................................");

                process_fail_empno.Append("\r\n\r\nEmployee number not found.\r\n.......................................");

                e.UpdateProgress(0, "Process start...\r\n------------------------\r\n");

                // Running number for zip names, restarted whenever a row's employee number differs
                // from the last processed one. Rows for 001, 001, 002 give suffixes _1, _2, _1.
                int runningno = 0;
                string empno = "";

                double MaxSize = 1048576;
                dmaxuploadsize = 0;
                if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
                {
                    dmaxuploadsize = Math.Truncate(dmaxuploadsize);
                    dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
                }
                // Same megabyte-to-byte rule as Page_Load, applied again because the task reads
                // the field directly.
                if (dmaxuploadsize > 1)
                    dmaxuploadsize = dmaxuploadsize * 1048576;
                else
                    dmaxuploadsize = MaxSize;

                string spath = string.Empty;
                // When ApiUrl is set, eDocumentPath is required and zips go under it; if it is
                // missing the task stops before any row. Without ApiUrl, spath stays empty and
                // zips go to the site's own Document/Upload folder.
                if (ConfigurationManager.AppSettings["ApiUrl"] != null)
                {
                    if ((ConfigurationManager.AppSettings["eDocumentPath"] != null) && (ConfigurationManager.AppSettings["eDocumentPath"] != ""))
                    {
                        spath = ConfigurationManager.AppSettings["eDocumentPath"].ToString() + @"/Document/Upload/" + LoginSession.Company + @"/Emp/";
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Cannot find eDocumentPath in config file.", false);
                        return;
                    }
                }


                for (int x = 0; x < dlMassUpload.Items.Count; x++)
                {
                    bool process_fail_alltype = true;

                    HiddenField hfFileName = (HiddenField)dlMassUpload.Items[x].FindControl("hfFileName");
                    Label lblEmployeeID = (Label)dlMassUpload.Items[x].FindControl("lblEmployeeID");
                    Label lblFileName = (Label)dlMassUpload.Items[x].FindControl("lblFileName");
                    // The hidden file name is used as a search pattern. If the staged file has
                    // gone since the list was bound, the row is skipped with no message.
                    string[] filesPath = Directory.GetFiles(Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/"), hfFileName.Value);

                    bool bIsPublishToTimes = false;
                    if (IsCfgDoc == "1")
                    {
                        // The checkbox is read only under the same config value that makes
                        // Import_To_Grid show it.
                        bIsPublishToTimes = ((CheckBox)dlMassUpload.Items[x].FindControl("chkIsPublishToTimes")).Checked;
                    }

                    if (filesPath.Length > 0)
                    {
                        FileInfo f = new FileInfo(filesPath[0].ToString());
                        long s1 = f.Length;

                        // Percentage of rows reached: (x + 1) / count × 100, so row index 1 of 8
                        // gives 25.
                        d = Convert.ToDouble((x + 1) / Convert.ToDouble(dlMassUpload.Items.Count) * this.pbProcessStatus.Maximum);
                        i = Convert.ToInt32(d);


                        #region DOCUMENT EXTENSION VALIDATION
                        // Both checks run before the skip, so a file that is too large and has a
                        // bad extension is reported in both sections.
                        if (s1 > dmaxuploadsize)
                        {
                            process_fail_alltype = false;
                            e.UpdateProgress(i, "\r\nEmp No: " + lblEmployeeID.Text + " File size cannot be exceed 1MB.");
                            process_fail_size.Append("\r\nEmp No: " + lblEmployeeID.Text + " File size cannot be exceed 1MB.");
                            process_fail_size_passed = false;
                        }

                        if (f.Extension.ToLower() != ".jpg" && f.Extension.ToLower() != ".jpeg" && f.Extension.ToLower() != ".bmp" && f.Extension.ToLower() != ".doc" && f.Extension.ToLower() != ".xls" && f.Extension.ToLower() != ".pdf" && f.Extension.ToLower() != ".docx" && f.Extension.ToLower() != ".xlsx" && f.Extension.ToLower() != ".png")
                        {
                            process_fail_alltype = false;
                            e.UpdateProgress(i, "\r\nEmp No: " + lblEmployeeID.Text + " Invalid Extension.(" + f.Extension + ")");
                            process_fail_ext.Append("\r\nEmp No: " + lblEmployeeID.Text + " Invalid Extension.(" + f.Extension + ")");
                            process_fail_ext_passed = false;
                        }

                        #endregion

                        if (!process_fail_alltype)
                            continue;

                        // The list always holds one document, so each row is saved in its own
                        // service call and a failure affects only that row.
                        List<EDocument> listEDocuments = new List<EDocument>();

                        EDocument eDocument = new EDocument();
                        // "001_Pay.pdf" becomes "001_Pay"; a label with more than one dot is kept
                        // whole. Names longer than 50 characters are then cut to their first 49.
                        string[] filename = lblFileName.Text.Split('.');
                        if (filename.Count() == 2)
                            eDocument.FileName = filename[0];
                        else
                            eDocument.FileName = lblFileName.Text;

                        eDocument.FileName = eDocument.FileName.Length > 50 ? eDocument.FileName.Substring(0, 49) : eDocument.FileName;
                        eDocument.FileExtension = Path.GetExtension(f.FullName);
                        eDocument.FileContent = ReadFile(filesPath[0].ToString());
                        eDocument.EmpNo = lblEmployeeID.Text;

                        // A tilde in the employee number becomes a slash, so "A~01" is saved as
                        // "A/01".
                        eDocument.EmpNo = eDocument.EmpNo.Replace("~", @"/");
                        eDocument.CompanyCode = EPayrollSession.sCompanyCode;

                        eDocument.filesize = s1;
                        eDocument.Period.Value = LoginSession.Period;
                        eDocument.Period.sCycle = LoginSession.Cycle;
                        eDocument.UPLOAD_DATE = DateTime.Now;
                        // True whenever the ApiUrl app setting exists, whatever its value.
                        eDocument.IsSolutionPro = (ConfigurationManager.AppSettings["ApiUrl"] != null);                        

                        if (bIsPublishToTimes)
                        {
                            #region Create Zip File
                            if (empno.Trim().ToUpper() != eDocument.EmpNo.Trim().ToUpper()) { runningno = 0; }
                            runningno++;

                            var tmpPath = Server.MapPath("~/Document/Upload/" + LoginSession.Company + @"/Emp");
                            // Zip name pattern is DOC_<EmpNo>_<yyyyMMddHHmmss>_<running
                            // number>.zip.
                            var ZipFileName = @"DOC_" + eDocument.EmpNo + "_" + (System.DateTime.Now.ToString("yyyyMMddHHmmss")) + @"_" + runningno.ToString() + ".zip";

                            eDocument.ZipFileName = ZipFileName;
                            eDocument.DocType = hfDocType.Value;


                            bool exists = System.IO.Directory.Exists(tmpPath);

                            if (!exists)
                                System.IO.Directory.CreateDirectory(tmpPath);

                            var FilePath = Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/") + hfFileName.Value;

                            string spath2 = string.Empty;

                            // The configured eDocumentPath target wins, and the local Emp folder
                            // is used only when none was built.
                            if (spath != string.Empty)
                                spath2 = spath + @"\" + ZipFileName;
                            else
                                spath2 = tmpPath + @"\" + ZipFileName;

                            ImageUtitly objImg = new ImageUtitly();

                            // The zip is built from the bytes already in memory, with the inner
                            // entry named after the document name and extension.
                            var ResultError = objImg.UploadProtectedZip(eDocument.FileContent, eDocument.FileName + eDocument.FileExtension, spath2, "ZIP_PASSWORD_PLACEHOLDER");

                            // A zip error ends the whole run by throwing. Rows already saved stay
                            // saved, but no summary is written and the staging folder is not
                            // reset.
                            if (ResultError != "")
                            {
                                throw new Exception(ResultError);
                            }
                            #endregion
                        }

                        // Recorded after the zip step so the next row compares its employee number
                        // against this one for the running number.
                        empno = eDocument.EmpNo;
                        listEDocuments.Add(eDocument);

                        // Blob upload needs both the setting and the checkbox. The blob name adds
                        // a timestamp to the document name and sits under E_DOCUMENT and the
                        // employee number, with company, employee and module tags in key^value
                        // form.
                        if (isSaveToAzure == "1" && this.chkUploadAzure.Checked)
                        {
                            string fileName = eDocument.FileName + "_" + eDocument.UPLOAD_DATE.ToString("yyyyMMddHHmmss") + eDocument.FileExtension;
                            string strReturn = this.azureStorageAdapter.SetBlobFileName(fileName, new string[] { "E_DOCUMENT", eDocument.EmpNo });
                            this.azureStorageAdapter.SetBlobTags(new string[] { "COMPANY" + "^" + EPayrollSession.sCompanyCode, "EMP NO" + "^" + eDocument.EmpNo, "MODULE" + "^" + "E_DOCUMENT" });
                            this.azureStorageAdapter.UploadBlob(strReturn, eDocument.FileContent);

                            // On a blob error the task returns without a summary; rows before it
                            // stay saved.
                            if (this.azureStorageAdapter.ErrorMessage != "")
                            {
                                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, this.azureStorageAdapter.ErrorMessage);
                                return;
                            }
                            // After a blob upload the service receives the ASCII bytes of "azure"
                            // as content in place of the file bytes.
                            eDocument.FileContent = System.Text.Encoding.ASCII.GetBytes("azure");
                        }

                        // A result of 0 is reported as an unknown employee number.
                        int i1 = Employee.SaveDocumentMassUpload(listEDocuments, AccessDb);

                        if (i1 == 0)
                        {
                            process_fail_empno_passed = false;
                            e.UpdateProgress(i, "\r\nEmp No: " + lblEmployeeID.Text + " not found in Employee table.");
                            process_fail_empno.Append("\r\nEmp No: " + lblEmployeeID.Text + " not found in Employee table.");
                        }
                        else
                        {
                            // Only a successful save removes the staged file, so a failed file
                            // stays until the folder reset below.
                            DeleteAttachmentFile(hfFileName.Value);

                            totalupload = totalupload + 1;

                            e.UpdateProgress(i, "\r\nEmp No: " + lblEmployeeID.Text + " Document import Ok!");
                            process_success.Append("\r\n@" + totalupload.ToString() + " Emp No: " + lblEmployeeID.Text + " Document import Ok!");
                        }
                    }
                }

                if (process_fail_ext_passed)
                    process_fail_ext.Clear();

                if (process_fail_size_passed)
                    process_fail_size.Clear();

                if (process_fail_empno_passed)
                    process_fail_empno.Clear();

                // Summary order: extension, size and employee failures, then the numbered
                // successes. btnRefreshData_Click1 reads and clears this key.
                Session["upload_mass_document_message"] =
                    "Process completed...\r\n"
                    + "========================================\r\n"
                    + process_fail_ext.ToString()
                    + process_fail_size.ToString()
                     + process_fail_empno.ToString()
                     + @"" + "\r\n" + "\r\n"
                     + "Upload successful.."
                     + @"" + "\r\n"
                     + @"......................................."
                     + process_success.ToString();


                // After a run that reaches here, the whole user folder, including any remaining
                // files and the Temp subfolder, is deleted and recreated empty.
                Directory.Delete(Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId), true);
                Directory.CreateDirectory(Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every exit, including the early returns and the rethrow, so the service
                // client is always closed.
                Employee.Close();
                ds = null;
                dt = null;
            }
        }
        /// <summary>
        /// Reads the whole file in one call, with the byte count taken from FileInfo before the
        /// stream is opened.
        /// </summary>
        private byte[] ReadFile(string path)
        {
            System.IO.FileInfo oFileInfo = new System.IO.FileInfo(path);
            long lBytes = oFileInfo.Length;
            // The stream and reader are disposed once the bytes are read.
            using (System.IO.FileStream fStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            using (System.IO.BinaryReader br = new System.IO.BinaryReader(fStream))
            {
                byte[] data = br.ReadBytes((int)lBytes);
                return data;
            }
        }

        /// <summary>
        /// Works in two passes. The first validates every posted file and collects messages, and
        /// any message blocks the whole batch. The second saves the files and rebinds the list. A
        /// failed header check stops at once with its own message, dropping the other messages
        /// collected so far.
        /// </summary>
        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            string UploadError = string.Empty;
            string fileSizeError = string.Empty;
            string filenameError = string.Empty;
            string footerfilenameError = string.Empty;
            string filename = string.Empty;
            string extension = string.Empty;

            ImageUtitly objImg = new ImageUtitly();

            //Save files to temp folder.
            HttpFileCollection HFC = Request.Files;
            for (int i = 0; i < HFC.Count; i++)
            {
                HttpPostedFile PostedFile = HFC[i];
                // Empty file inputs are ignored in both passes.
                if (PostedFile.ContentLength > 0)
                {

                    filename = PostedFile.FileName;
                    extension = Path.GetExtension(PostedFile.FileName);

                    double MaxSize = 1048576;
                    dmaxuploadsize = 0;

                    if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
                    {
                        dmaxuploadsize = Math.Truncate(dmaxuploadsize);
                        dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
                    }
                    if (dmaxuploadsize > 1)
                        dmaxuploadsize = dmaxuploadsize * 1048576;
                    else
                        dmaxuploadsize = MaxSize;

                    if (extension.Trim().ToLower() != ".jpg" && extension.Trim().ToLower() != ".jpeg" && extension.Trim().ToLower() != ".bmp" && extension.Trim().ToLower() != ".doc" && extension.Trim().ToLower() != ".xls" && extension.Trim().ToLower() != ".pdf" && extension.Trim().ToLower() != ".docx" && extension.Trim().ToLower() != ".xlsx" && extension.Trim().ToLower() != ".png")
                    {
                        UploadError = UploadError + "File extension '" + filename + "' is not allowed!" + "<br>";
                    }

                    if (!ValidateUploadedFileHeader(PostedFile, extension))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, filename + "." + extension + @" - Invalid File Type selected!", false);
                        return;
                    }

                    if (filename.Length > 255)
                    {
                        filenameError = filenameError + "File name with '" + filename + "' is too long." + "<br>";
                    }

                    // The whole name must be a base part, exactly one dot, and an extension of one
                    // to ten characters from the same character set.
                    Regex regexItem = new Regex("^([a-zA-Z0-9? ,_-~]+)\\.(?!\\.)([a-zA-Z0-9? ,_-~]{1,10})(?<!\\.)$");
                    if (!regexItem.IsMatch(filename))
                    {
                        footerfilenameError = footerfilenameError + filename + " name is Invalid." + @"<br>Only accept Alpha-Numeric characters,Dash,Underscore,Tilde and only 1 dot.";
                    }

                    int fileSize = PostedFile.ContentLength;
                    // ContentLength is in bytes, matching the limit computed above.
                    if (fileSize > dmaxuploadsize)
                    {
                        fileSizeError = fileSizeError + filename + " File size is too large." + "<br>";
                    }
                }
            }

            if (UploadError != string.Empty || filenameError != string.Empty || footerfilenameError != string.Empty || fileSizeError != string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, UploadError + filenameError + footerfilenameError + fileSizeError, 500, 200, false);
            }
            else
            {
                #region Process # Compress and Move Files
                bool bFileProcessed = false;

                // Images pass through the Temp subfolder before reaching the staging folder that
                // the list reads.
                string Mappthdir_Temp = Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/Temp/");
                string Mappthdir = Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");

                if (!Directory.Exists(Mappthdir_Temp))
                    Directory.CreateDirectory(Mappthdir_Temp);

                if (!Directory.Exists(Mappthdir))
                    Directory.CreateDirectory(Mappthdir);

                for (int i = 0; i < HFC.Count; i++)
                {
                    HttpPostedFile PostedFile = HFC[i];
                    string fileName = Path.GetFileName(PostedFile.FileName);
                    if (PostedFile.ContentLength > 0)
                    {
                        #region SAVE ALL FILES TO TEMP FOLDER
                        bFileProcessed = true;

                        // The base name goes through RemoveSpecialCharacters and the extension is
                        // lowercased. Example: "001_Pay Slip.PDF" is saved as "001_Pay Slip.pdf".
                        filename = Path.GetFileNameWithoutExtension(PostedFile.FileName);
                        extension = Path.GetExtension(PostedFile.FileName);
                        filename = RemoveSpecialCharacters(filename);
                        filename += extension.Trim().ToLower();

                        if (extension.ToLower() == ".jpg" || extension.ToLower() == ".jpeg" || extension.ToLower() == ".bmp" || extension.ToLower() == ".png")
                        {
                            PostedFile.SaveAs(Path.Combine(Mappthdir_Temp, filename));
                            // The raw image in Temp is the input, and the compressed output is
                            // written under the same name in the staging folder.
                            objImg.CompressImage(Mappthdir_Temp + filename, Mappthdir + filename, extension);
                        }
                        else
                        {
                            PostedFile.SaveAs(Path.Combine(Mappthdir, filename));
                        }
                        #endregion
                    }
                }
                //Bind Grid.
                if (bFileProcessed)
                    Import_To_Grid();

                #endregion
            }

        }
        /// <summary>
        /// This keeps letters, digits, spaces, dashes, tildes and only the first underscore. "001_Pay_Slip" becomes
        /// "001_PaySlip", so the employee-number split still works.
        /// </summary>
        public string RemoveSpecialCharacters(string str)
        {
            StringBuilder sb = new StringBuilder();
            bool bFoundUnderscore = false;
            foreach (char c in str)
            {
                if (c == '_' && bFoundUnderscore == false)
                {
                    bFoundUnderscore = true;
                    sb.Append(c);
                }
                else if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == ' ' || c == '-' || c == '~')
                {
                    // Any other character is dropped, dots and accented letters included, so
                    // "Café" becomes "Caf".
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// Uses the name as a search pattern in the staging folder and deletes the first match. It
        /// is called after each successful save and for every row by btnDelete_Click.
        /// </summary>
        protected void DeleteAttachmentFile(string filename)
        {
            string Mappthdir = Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");
            string[] filePaths = Directory.GetFiles(Mappthdir, filename);

            // The forced garbage collection releases any handles still held before the
            // delete. An empty match would make filePaths[0] throw.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            File.Delete(filePaths[0].ToString());
        }

        /// <summary>
        /// Lists files directly in the staging folder; Temp contents are not searched.
        /// "001_IncrementSalary.pdf" gives EMP_NO "001" and DocName "IncrementSalary.pdf". Files
        /// without an underscore are left out of the list but stay in the folder.
        /// </summary>
        private void Import_To_Grid()
        {
            string[] Files = System.IO.Directory.GetFiles(Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/"));

            DataColumn dtcol1 = new DataColumn("DocName", typeof(string));
            DataColumn dtcol2 = new DataColumn("EMP_NO", typeof(string));
            DataColumn dtcol3 = new DataColumn("FullPath", typeof(string));
            DataColumn dtcol4 = new DataColumn("FileName", typeof(string));

            DataTable dt = new DataTable();
            dt.Columns.Add(dtcol1);
            dt.Columns.Add(dtcol2);
            dt.Columns.Add(dtcol3);
            dt.Columns.Add(dtcol4);

            foreach (string file in Files)
            {
                DataRow dr = dt.NewRow();

                string fileName = System.IO.Path.GetFileName(file);
                string filenames = fileName;
                string[] split = filenames.Split('_');
                if (split.Length > 1)
                {
                    dr["EMP_NO"] = split[0].Trim();
                    dr["DocName"] = split[1].Trim();
                    dr["FileName"] = fileName;
                    dr["FullPath"] = file.ToString();

                    dt.Rows.Add(dr);
                }
            }

            dlMassUpload.DataSource = dt;
            dlMassUpload.DataBind();

            // Hidden checkboxes are never read by the progress task, which checks the same config
            // value.
            if (IsCfgDoc != "1")
            {
                for (int i = 0; i < dlMassUpload.Items.Count; i++)
                {
                    ((CheckBox)dlMassUpload.Items[i].FindControl("chkIsPublishToTimes")).Visible = false;
                }
            }

            // Save, delete-all and the header checkbox are usable only when at least one row was
            // listed.
            if (dt.Rows.Count > 0)
            {
                btnSave.Enabled = true;
                deletebutton.Disabled = false;

                chkHead.Enabled = true;
            }
            else
            {
                btnSave.Enabled = false;
                deletebutton.Disabled = true;

                chkHead.Enabled = false;
            }


        }

        /// <summary>
        /// The button's argument is a file path. It is normalised and deleted only if it lies
        /// inside this user's staging folder. The trailing separator stops a sibling such as
        /// ".../user10/x" from matching a base of ".../user1/". The list is rebuilt either way.
        /// </summary>
        protected void DeleteFile(object sender, EventArgs e)
        {
            string path = (sender as Button).CommandArgument;
            string Mappthdir = Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");
            string baseDir = Path.GetFullPath(Mappthdir);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            string fullPath = string.IsNullOrEmpty(path) ? string.Empty : Path.GetFullPath(path);
            if (fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                File.Delete(fullPath);
            }
            Import_To_Grid();
        }

        protected void btnRefreshData_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Deletes each listed file, then empties the list and disables saving. Files without an
        /// underscore were never listed, so they are left in place.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < dlMassUpload.Items.Count; i++)
            {
                HiddenField hfFileName = (HiddenField)dlMassUpload.Items[i].FindControl("hfFileName");
                DeleteAttachmentFile(hfFileName.Value);
            }
            dlMassUpload.DataSource = null;
            dlMassUpload.DataBind();

            btnSave.Enabled = false;
            deletebutton.Disabled = true;

            MsgBoxPayroll(Page, MessageIcon.Success, "Clear successful.", false);
        }
        /// <summary>
        /// Acts only once a finished run has left its summary. The key is cleared after display so
        /// the message shows once, and the list is rebound to show any rows left.
        /// </summary>
        protected void btnRefreshData_Click1(object sender, EventArgs e)
        {
            if (Session["upload_mass_document_message"] != null)
            {
                txtStatus.Text = Session["upload_mass_document_message"].ToString();
                Session["upload_mass_document_message"] = null;
                Import_To_Grid();
                MsgBoxPayroll(Page, MessageIcon.Success, "Upload completed.", false);
            }
        }

        /// <summary>
        /// Loads codes of category "DGE" with IsActive -1 and binds DESC as text and CODE as value.
        /// The blank first item is added even when no rows come back.
        /// </summary>
        private void LoadCodeAndBindDropDown(DropDownList ddl)
        {
            Code SearchValue = new Code();
            SearchValue.IsActive = -1;
            SearchValue.Category.Code = "DGE";

            Lorrerex.eSolution.ePayroll.BO.AccessToken AccessToken = GetAccessToken();
            CodeBALClient codebalclient = new CodeBALClient();
            DataTable dt = codebalclient.LoadCodeandDescriptionbyCategoryandIsActive(SearchValue, AccessToken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                ddl.DataSource = dt;
                ddl.DataTextField = "DESC";
                ddl.DataValueField = "CODE";
                ddl.DataBind();
            }

            ddl.Items.Insert(0, new ListItem("", ""));
        }
    }
}
