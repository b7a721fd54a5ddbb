/*
 * Recompresses the image documents stored for employees and shows the uploaded documents of one
 * selected employee. On first load, Page_Init fills the employee dropdown and the document grid.
 * Page_Load reads the "save_files_to_azure" setup value; when it is "1", file content may sit in
 * blob storage behind an "azure" placeholder in the database. The progress-bar task
 * pbProcessStatus_RunTask checks the minimum size and walks the employees from GetEmployeeList.
 * For each image document it re-encodes the bytes and writes them back only when they got smaller,
 * auditing each file. It leaves its summary or error in session for btnLoadAfterProcessed_Click to
 * show.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.EDocument
{
    public partial class N_CompressPhoto : Core.EPayrollBasePage
    {
        /// <summary>
        /// Token filled by pbProcessStatus_RunTask and GetEmployeeList, then passed to the audit
        /// and employee service calls.
        /// </summary>
        BO.AccessToken accesstoken;
        /// <summary>
        /// "1" turns on blob storage handling in Page_Load and in the compression loop; any other
        /// value keeps file bytes in the database only.
        /// </summary>
        public string isSaveToAzure = string.Empty;
        /// <summary>
        /// One adapter per page instance; Page_Load loads its credentials on every request when
        /// blob storage is on, before any blob call.
        /// </summary>
        Core.AzureStorageAdapter azureStorageAdapter = new Core.AzureStorageAdapter();

        /// <summary>
        /// Wraps the dropdown's selected value, so setting it must use a value already in the list.
        /// </summary>
        public string EMPNO
        {
            get { return ddlEmployeeID.SelectedValue; }
            set { ddlEmployeeID.SelectedValue = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Core.BaseAdapter adapter = new Core.BaseAdapter();
            // Read on every request, so a postback-driven task sees the current setting.
            isSaveToAzure = adapter.LoadSetupParam("save_files_to_azure", "ePayroll");
            if (isSaveToAzure == "1")
            {
                BO.AccessToken accesstoken = GetAccessToken();
                azureStorageAdapter.LoadAzureCredentials(accesstoken);
            }

            if (!IsPostBack)
            {
                if (isSaveToAzure == "1")
                {
                    // The container check runs only on the first request; an adapter error is
                    // shown as a prompt but the page still loads.
                    azureStorageAdapter.CreateContainerIfNotExist();
                    if (azureStorageAdapter.ErrorMessage != "")
                    {
                        WebUtil.MsgBox.ErrPrompt(Page, azureStorageAdapter.ErrorMessage);
                    }
                }
                // Processing stays disabled until a query type is picked in
                // ddlQueryType_SelectedIndexChanged.
                btnProcess.Disabled = true;
               
            }
            base.JqueryConfirmDialog(85);
        }

        #region Employee Dropdown
        /// <summary>
        /// Fetches the employees visible for the login year and fills the dropdown; with an empty
        /// result it returns early and leaves the existing items untouched.
        /// </summary>
        private void EmployeeDropdownBind()
        {
            BO.AccessTokenDB accesstokendb = GetAccessTokenStatic();
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient bal = new EmployeeService.EmployeeBALClient();
            eSolution.ePayroll.BO.EmployeeSearchParam param = new BO.EmployeeSearchParam();
            List<BO.EmployeeAutoComplete> lst = new List<BO.EmployeeAutoComplete>();
            string sOption = string.Empty;
            param.Year = WebUtil.LoginSession.Year;
            param.XQuery = EPayrollSession.XQuery;
            param.UQuery = EMSGlobal.UserQuery();
            param.StartDate = new DateTime(int.Parse(param.Year), int.Parse("01"), 1);
            // Takes December 1 of the login year, adds a month and subtracts a day, so the range
            // ends on December 31.
            param.EndDate = new DateTime(int.Parse(param.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);
            lst = bal.LoadEmployeeForAutoComplete(param, accesstokendb);
            if (lst.Count == 0) return;
            // Caches the employee list in session; Page_Init clears this key first on a fresh
            // request.
            HttpContext.Current.Session["employeedata_session"] = lst;

            sOption = string.Empty;
            ddlEmployeeID.Items.Clear();
            // The display sequence picks the text: "1" gives "NAME [NO]", "2" gives the name only,
            // anything else "NO [NAME]". The value is always the trimmed employee number.
            for (int i = 0; i < lst.Count; i++)
            {
                //set option value

                if (EPayrollSession.EmployeeDisplaySequence == "1")
                    sOption = lst[i].EMP_NAME.Trim() + " [" + lst[i].EMP_NO.Trim() + "]";
                else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    sOption = lst[i].EMP_NAME.Trim();
                else
                    sOption = lst[i].EMP_NO.Trim() + " [" + lst[i].EMP_NAME.Trim() + "]";

                string value = lst[i].EMP_NO.Trim();
                // Text is upper-cased unless the session flag is "1", for example "Tan [E01]"
                // becomes "TAN [E01]".
                if (EPayrollSession.IsNotAutoUpperCase != "1")
                {
                    sOption = sOption.ToUpper();
                }
                ddlEmployeeID.Items.Add(new ListItem(sOption, value));
            }
            // A blank first item is inserted, and index 1 then selects the first real employee.
            ddlEmployeeID.Items.Insert(0, new ListItem("", ""));
            ddlEmployeeID.SelectedIndex = 1;
        }

        /// <summary>
        /// Builds a database token from the current session's server, company, user and encryption
        /// flag.
        /// </summary>
        protected static BO.AccessTokenDB GetAccessTokenStatic()
        {
            BO.AccessTokenDB _AccessToken = new eSolution.ePayroll.BO.AccessTokenDB();
            _AccessToken.SqlServer = EPayrollSession.SqlServerName;
            _AccessToken.CompanyKey = WebUtil.LoginSession.Company;
            _AccessToken.User = EPayrollSession.Empno;
            _AccessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            return _AccessToken;
        }   

        /// <summary>
        /// Runs before Page_Load. On the first request only, it clears the cached employee list and
        /// binds the dropdown unless the dropdown is switched off ("F"). It restores the last
        /// selected employee and loads that employee's documents.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Session["employeedata_session"] = null;
                //load employee dropdown list
                if (EPayrollSession.ShowDropdownList != "F")
                {
                    EmployeeDropdownBind();
                    lblHeaderEmpId.Text = "Employee ID / Name";
                    if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
                    {
                        ddlEmployeeID.SelectedValue = EPayrollSession.SelectedEmpNo;
                        Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                    }
                }
                LoadUploadedFiles();
            }
        }

        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadUploadedFiles();
        }

        #endregion

        /// <summary>
        /// Loads the selected employee's documents into the grid and remembers the employee in
        /// session, so the next Page_Init restores the same selection.
        /// </summary>
        private void LoadUploadedFiles()
        {
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient bal = new EmployeeService.EmployeeBALClient();
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstokendb = GetAccessTokenDB();
            EMPNO = ddlEmployeeID.SelectedValue;
            BO.FilterBy fb = new BO.FilterBy();
            fb.CustomMessage = "CFGDOC";
            fb.EmpNo = EMPNO;
            EPayrollSession.SelectedEmpNo = EMPNO;
            DataTable dt = bal.GetDocumentByEmpNo(fb, accesstokendb).Tables[0];
            gvDocument.DataSource = dt;
            gvDocument.DataBind();
            if (dt != null && dt.Rows.Count > 0)
            {
                // FILESIZE is summed over all rows; the label changes only for a positive total,
                // so a zero total leaves the previous text.
                double x = Convert.ToDouble(dt.Compute("SUM(FILESIZE)", ""));
                if (x > 0)
                    lblTotalSize.Text = CalculateFileSize(x);
            }
            // Marks the first row as a thead section, which is done only when the grid has rows
            // because HeaderRow is used.
            if (gvDocument.Rows.Count > 0)
            {
                gvDocument.UseAccessibleHeader = true;
                gvDocument.HeaderRow.TableSection = TableRowSection.TableHeader;
            }
        }

        /// <summary>
        /// Divides by 1024 per unit step and rounds to two decimals. For example, 1536 bytes gives
        /// 1.5 KB and 2621440 bytes gives 2.5 MB. The bounds are 1024, 1024², 1024³ and 1024⁴, and
        /// anything at or above 1024⁴ is shown in TB.
        /// </summary>
        protected string CalculateFileSize(double FileInBytes)
        {
            string Result = "00";

            if (FileInBytes < 1024)
                Result = FileInBytes.ToString() + " B";

            else if (FileInBytes >= 1024 && FileInBytes < 1048576)
                Result = Math.Round((FileInBytes / 1024), 2).ToString() + " KB";

            else if (FileInBytes >= 1048576 && FileInBytes < 1073741824)
                Result = Math.Round(((FileInBytes / 1024) / 1024), 2).ToString() + " MB";

            else if (FileInBytes >= 1073741824 && FileInBytes < 1099511627776)
                Result = Math.Round((((FileInBytes / 1024) / 1024) / 1024), 2).ToString() + " GB";

            else
                Result = Math.Round(((((FileInBytes / 1024) / 1024) / 1024) / 1024), 2).ToString() + " TB";             

            return Result;
        }

        protected string GetFileTypeByExtetion(string ext)
        {
            // Dots become spaces and are trimmed away, so ".JPG" and "jpg" both become "jpg";
            // unknown extensions are returned in this form.
            ext = ext.ToLower().Replace('.', ' ').Trim();
            if (ext == "jpg" || ext == "jpeg" || ext == "bmp")
                return "Image File";
            else if (ext == "doc" || ext == "docx")
                return "Microsoft Word Document";
            else if (ext == "xls" || ext == "xlsx")
                return "Microsoft Excel Sheet";
            else if (ext == "pdf")
                return "Portable Document Format(PDF)";
            else
                return ext;
        }

        /// <summary>
        /// DBNull, null and the default DateTime show as blank. 1 January 1900 is also blanked, but
        /// only when the current culture prints it as "01/01/1900".
        /// </summary>
        protected string GetDateFormat(object value)
        {
            if (value == DBNull.Value || value == null || Convert.ToDateTime(value) == new DateTime())
                return "";
            else if (Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";
            else
                return Convert.ToDateTime(value).ToShortDateString();
        }

        /// <summary>
        /// Errors and the final summary are handed to btnLoadAfterProcessed_Click through session
        /// keys, not written to controls.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            // The empty check comes first so Convert.ToInt32 never sees an empty string; values
            // under 500 KB are rejected.
            if (txtMinSize.Text.Trim() == string.Empty || Convert.ToInt32(txtMinSize.Text) < 500)
            {
                sb.Append("File minimum size cannot be less than 500 kb");
                Session["ProcessStatus-error"] = sb;
                return;
            }
            Core.ImageUtitly iu = new Core.ImageUtitly();
            hfFileSize.Value =  "1048576";// 1MB
            double maxFileSize = 0;// Default max 1 mb
            // max_upload_size is read as megabytes.
            if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
            {
                maxFileSize = Math.Truncate(maxFileSize);
                maxFileSize = Convert.ToDouble( EPayrollSession.max_upload_size);
            }

            // Values above 1 are converted to bytes, and anything else falls back to 1 MB. For
            // example, "5" gives 5242880 bytes, i.e. 5120 KB, so a minimum of 6000 is rejected
            // below.
            if (maxFileSize > 1)
                maxFileSize = maxFileSize * 1048576; // convert MB to bytes
            else
                maxFileSize = 1048576; //default max 1 mb

            if (Convert.ToDouble(txtMinSize.Text) >  Math.Round(maxFileSize / 1024,2))
            {
                 sb.Append("File minimum size cannot be exceed max upload size");
                Session["ProcessStatus-error"] = sb;
                return;
            }

            // The session keys are reset before work starts, so old results cannot be shown for
            // this run.
            accesstoken = GetAccessToken();
            Session["ProcessStatus"] = null;
            Session["Is_error_process"] = null;

            txtStatus.ForeColor = System.Drawing.Color.Black;
            StringBuilder sbHistory = new StringBuilder();
            Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient audit = new AuditService.AuditBALClient();
            // One audit object is reused: first for this start entry, then for each compressed
            // file (only the description and the old and new sizes change, so those entries keep
            // Operation "COMPRESS-START"), then rebuilt for the end entry.
            BO.Audit au = new BO.Audit()
            {
                Period =
                {
                    Value = WebUtil.LoginSession.Period,
                },
                Cycle =
                {
                    Code = WebUtil.LoginSession.Cycle,
                },
                TableName = "EDOUCMENT",
                FieldName = "FILECONTENT",
                User =
                {
                    UserID = EPayrollSession.sUserId,
                },
                NewValue = EPayrollSession.sUserId,
                TranStamp = DateTime.Now,
                Operation = "COMPRESS-START",
                Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "",
            };

            audit.InsertAuditMain(au, accesstoken);

            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient bal = new EmployeeService.EmployeeBALClient();

            DataTable dtEmployee = GetEmployeeList();
            BO.AccessTokenDB fb = GetAccessTokenDB();

            // Counts documents with an image extension, including ones skipped later for empty
            // content, zero quality or no size gain.
            int iTotalProcessed = 0;
            if (dtEmployee != null && dtEmployee.Rows.Count > 0)
            {
                int totalEmployee = dtEmployee.Rows.Count;

                // i runs from 1, so rows are read at i - 1.
                for (int i = 1; i <= dtEmployee.Rows.Count; i++)
                {
                    
                    EMPNO = dtEmployee.Rows[i - 1]["EMP_NO"].ToString().Trim();
                    BO.FilterBy fb2 = new BO.FilterBy();
                    fb2.EmpNo = EMPNO;
                    DataTable dt = bal.GetDocumentByEmpNo(fb2, fb).Tables[0];
                    if (dt != null && dt.Rows.Count == 0)
                    {
                        // Integer progress. For example, with Maximum 100 and 4 employees, i = 1
                        // gives (2 × 100) / 4 = 50.
                        int percentage = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtEmployee.Rows.Count);
                        e.UpdateProgress(percentage, "@" + (i + 1).ToString() + " : Employee No [" + EMPNO + "] : Skip.\r\n");
                        continue;
                    }
                    //perform operation for each row
                    foreach (DataRow dr in dt.Rows)
                    {
                        byte[] imageData = dr["FILECONTENT"] != null ? (byte[])dr["FILECONTENT"] : null;
                        string ext = dr["FILEEXTENSION"].ToString().Trim().ToLower();
                        string fieldID = dr["FILEID"].ToString();
                        string fileName = dr["FileName"].ToString();

                        // Only JPEG, BMP and PNG documents are handled; every other document is
                        // logged as skipped.
                        if (ext != ".jpeg" && ext != ".jpg" && ext != ".bmp" && ext != ".png")
                        {
                            int percentage = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtEmployee.Rows.Count);
                            e.UpdateProgress(percentage, "@" + (i + 1).ToString() + " : Employee No [" + EMPNO + "] : Skip (Image file not found.).\r\n");
                            continue;
                        }
                        iTotalProcessed++;
                        if (imageData.Length == 0)
                            continue;

                        int percentage1 = 0;

                        // The blob name is the file name, "_", the upload time as 14 digits and
                        // the extension, such as photo_<yyyyMMddHHmmss>.jpg, placed under
                        // E_DOCUMENT and the employee number.
                        string blobFileName = fileName + "_" + Convert.ToDateTime(dr["UPLOAD_DATE"]).ToString("yyyyMMddHHmmss") + ext;
                        string sFileName = azureStorageAdapter.SetBlobFileName(blobFileName, new string[] { "E_DOCUMENT", EMPNO });
                        bool isAzureFile = false;

                        if (isSaveToAzure == "1")
                        {
                            // Database content equal to the ASCII text "azure" marks a file kept
                            // in blob storage, so the real bytes are fetched from there.
                            if (Encoding.ASCII.GetString(imageData) == "azure")
                            {
                                imageData = azureStorageAdapter.GetBlob(sFileName);
                                isAzureFile = true;
                            }
                        }

                        // The minimum size in KB guides the quality chosen for this image; a
                        // result of 0 means the image is skipped.
                        long quality = iu.CalculateMinQualityFromByteArray(imageData, Convert.ToInt32(txtMinSize.Text), ext);

                        if (quality == 0)
                        {
                            percentage1 = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtEmployee.Rows.Count);
                            e.UpdateProgress(percentage1, "@" + (i + 1).ToString() + " : Employee No [" + EMPNO + "] : Skip (Image file not found.).\r\n");

                            continue;
                        }

                        //Convert FROM BYTE TO IMAGE FOR compress
                        percentage1 = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtEmployee.Rows.Count);
                        e.UpdateProgress(percentage1, "@" + (i + 1).ToString() + " : Employee No [" + EMPNO + "] : Image Compress.\r\n");
                        sbHistory.Append("Employee No [" + EMPNO + "] : Image Compress.\r\n");

                        using (var stream = new MemoryStream(imageData))
                        {
                            using (var image = System.Drawing.Image.FromStream(stream))
                            {
                                System.Drawing.Imaging.EncoderParameters encoderParams = new EncoderParameters(1);
                                encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

                                // The JPEG encoder is the default and is replaced for BMP and PNG;
                                // the quality parameter is passed whatever encoder is used.
                                ImageCodecInfo iinfo = iu.GetEncoderInfo(ImageFormat.Jpeg);
                                if (ext == ".jpeg" || ext == ".jpg")
                                    iinfo = iu.GetEncoderInfo(ImageFormat.Jpeg);
                                else if (ext == ".bmp")
                                    iinfo = iu.GetEncoderInfo(ImageFormat.Bmp);
                                else if (ext == ".png")
                                    iinfo = iu.GetEncoderInfo(ImageFormat.Png);
                                using (MemoryStream msAfter = new MemoryStream())
                                {

                                    image.Save(msAfter, iinfo, encoderParams);
                                    byte[] newByte = msAfter.ToArray();


                                    // The document is written back only when re-encoding made it
                                    // smaller, so larger or equal output is discarded.
                                    if (imageData.Length > newByte.Length) //update only difference size
                                    {

                                        BO.EDocument emp = new BO.EDocument();
                                        //update photo to DB
                                        emp.FieldID = Convert.ToInt32(fieldID);
                                        emp.FileContent = newByte;
                                        emp.filesize = newByte.Length;
                                        if (isSaveToAzure == "1")
                                        {
                                            if (isAzureFile)
                                            {
                                                // Tags use the "KEY^value" form for company,
                                                // employee number and module.
                                                string[] retVal = new string[] { "COMPANY^" + EPayrollSession.sCompanyCode, "EMP NO^" + EMPNO, "MODULE^E_DOCUMENT" };
                                                azureStorageAdapter.SetBlobTags(retVal);
                                                azureStorageAdapter.UploadBlob(sFileName, emp.FileContent);
                                                if (azureStorageAdapter.ErrorMessage !="")
                                                {
                                                    WebUtil.MsgBox.ErrPrompt(Page, azureStorageAdapter.ErrorMessage);
                                                    // An upload error stops the whole run here, so no
                                                    // end audit or summary is stored.
                                                    return;
                                                }
                                                // After a blob upload the database keeps only the
                                                // "azure" placeholder, matching the check made when
                                                // reading.
                                                emp.FileContent = Encoding.ASCII.GetBytes("azure");
                                            }
                                        }
                                        bal.UpdateEDocument(emp, fb);

                                        au.Otherdesciption = fileName;
                                        au.OldValue = CalculateFileSize(imageData.Length);
                                        au.NewValue = CalculateFileSize(newByte.Length);

                                        audit.InsertAuditMain(au, accesstoken);

                                    }

                                }

                            }
                        }

                        
                    }
                }

            }

            // The summary uses the image-document count from the loop for both the employee and
            // processed totals.
            e.UpdateProgress(100, "Total Processed [" + iTotalProcessed + "] employee(s) successful!");
            sb.Insert(0, "Total Employee(s) [" + iTotalProcessed + "]\r\nTotal Processed [" + iTotalProcessed + "] employee(s) successful!\r\n-----------------------------------------------\r\n");
            sb.Append(sbHistory.ToString());

            // The shared audit object is reset from session values for the end entry, because the
            // per-file entries changed its fields.
            au.Period.Value = WebUtil.LoginSession.Period;
            au.Cycle.Code = WebUtil.LoginSession.Cycle;
            au.TableName = "EDOUCMENT";
            au.FieldName = "FILECONTENT";
            au.User.UserID = EPayrollSession.sUserId;
            au.NewValue = EPayrollSession.sUserId;
            au.TranStamp = DateTime.Now;
            au.Operation = "COMPRESS-END";
            au.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";

            audit.InsertAuditMain(au, accesstoken);

            Session["ProcessStatus-compressImage"] = sb;
        }

        /// <summary>
        /// Query type "A" selects with empty filters; any other type combines the session's ad-hoc
        /// query and the user query for the current period through GetAllQuery. It returns an empty
        /// table when the service gives no tables.
        /// </summary>
        private DataTable GetEmployeeList()
        {
            accesstoken = GetAccessToken();
            BO.Period _period = new BO.Period();
            BO.Query _query = new BO.Query();
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient bal = new EmployeeService.EmployeeBALClient();

            _period.Year = WebUtil.LoginSession.Year;
            if (ddlQueryType.SelectedValue == "A")
            {
                _query.XQuery = "";
                _query.UQuery = "";
            }
            else
            {
                _query.XQuery = EPayrollSession.XQuery;
                _query.UQuery = EMSGlobal.UserQuery();
                _query.XQuery = GetAllQuery(WebUtil.LoginSession.Period, _query.XQuery, _query.UQuery);
            }

            DataSet ds = bal.LoadEmployeeCodeAndNameSNRObyQueryandYear(_query, _period, accesstoken);

            if (ds != null && ds.Tables.Count > 0)
                return ds.Tables[0];
            else
                return new DataTable();
        }

        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            // The summary takes priority over an error. Each key is cleared after it is shown, so
            // a result appears only once.
            if (Session["ProcessStatus-compressImage"] != null)
            {
                txtStatus.Text = Session["ProcessStatus-compressImage"].ToString();
                Session["ProcessStatus-compressImage"] = null;
                MsgBoxPayroll(Page, MessageIcon.Success, "Process Completed.");
                DisabledPreview(false);
            }
            else if (Session["ProcessStatus-error"] != null)
            {
                txtStatus.Text = Session["ProcessStatus-error"].ToString();
                Session["ProcessStatus-error"] = null;
                MsgBoxPayroll(Page, MessageIcon.Error, "Invalid minimum file size.");
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Error.");
            }
        }

        /// <summary>
        /// A blank query type re-enables the employee preview and disables processing; any chosen
        /// type locks the preview and enables processing.
        /// </summary>
        protected void ddlQueryType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(ddlQueryType.SelectedValue == "")
            {
                DisabledPreview(false);
                btnProcess.Disabled = true;

            }
            else
            {
                DisabledPreview(true);
                btnProcess.Disabled = false;
               
            }
        }

        /// <summary>
        /// true clears and locks the employee dropdown and empties the grid. false unlocks it,
        /// selects the first employee after the blank item and reloads the grid.
        /// </summary>
        private void DisabledPreview(bool b)
        {
            if (b)
            {
                ddlEmployeeID.SelectedValue = "";
                gvDocument.Enabled = false;
                ddlEmployeeID.Enabled = false;
                gvDocument.DataSource = null;
                gvDocument.DataBind();
            }
            else
            {
                ddlEmployeeID.Enabled = true;
                ddlEmployeeID.SelectedIndex = 1;
                LoadUploadedFiles();
            }
        }
    }
}
