/*
 * Runs a payroll page for storing documents against one employee at a time: a selector picks the
 * employee, a grid lists that employee's stored files, and each row can be downloaded or deleted.
 * SHOW_DDL picks the selector mode. "F" uses search text boxes backed by an employee table cached
 * in ViewState, and any other value uses two dropdowns kept in step by EMP_NO. Handlers open the
 * database, update the shared ud context, reload the grid through LoadUploadedFiles and close the
 * database. Downloads write the stored bytes to a temporary file, stream it and delete it, and
 * deletes and downloads are audited.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using System.Windows.Forms;
using System.IO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DataUtil;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.eSolution.ePayroll.EDocument
{
    public partial class eDocument : EPayrollBasePage
    {        
        /// <summary>
        /// Context for the current request: company, year range, query filters, selector mode,
        /// current employee, file id and navigation indexes. Page_Load fills it on every request
        /// and the handlers read it, so it must be filled before any handler runs.
        /// </summary>
        EmployeeDataBind ud = new EmployeeDataBind();        
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// Rows returned by GetEDocumentByEmpNo for the current employee, which GetFilesInDirectory
        /// reshapes for the grid.
        /// </summary>
        DataTable dt;
        /// <summary>
        /// Active-employee table used in text-box mode. It is kept in ViewState between postbacks
        /// so that lookups and the move buttons can work without a new query.
        /// </summary>
        DataTable dtTemp;
        /// <summary>
        /// Pay group of the current employee, as shown in lblEmpPayGroup and cached in
        /// Session["paygroup"].
        /// </summary>
        string sPayGroup = string.Empty;
        /// <summary>
        /// Set by DeleteFile when the delete call fails, so that gvNewFiles_RowCommand skips the
        /// grid reload and the audit entry.
        /// </summary>
        private bool bDeleteFailed = false;

        #region Property

        private static string UPLOADFOLDER = PathUtil.GetPayrollPath() + "/Upload/eDocument";

        /// <summary>
        /// Employee number stored in Session["empIDSelected"] by PageLoadData, Paginate and the
        /// dropdown handlers. The audit entries record it.
        /// </summary>
        private String EMP_NO
        {
            get
            {
                if (Session["empIDSelected"].ToString() != String.Empty)
                    return Session["empIDSelected"].ToString();
                else
                    return string.Empty;
            }
        }
        #endregion
        #region "Restricted User"

        /// <summary>
        /// Controls the upload frame for restricted users only. If the chosen employee is the
        /// user's own profile number, the frame is hidden and a warning is shown. Any other
        /// employee gets a visible frame loading UploadEngine.aspx. Unrestricted users leave the
        /// frame as it is, and the method returns true.
        /// </summary>
        protected bool RestrictedUser(string empno)
        {
            if (EPayrollSession.sIsResUser == "Y")
            {
                // Both sides are trimmed and upper-cased, so "e01 " matches "E01".
                if ((EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empno.ToString().Trim().ToUpper()))
                {
                    uploadFrame.Attributes.Add("src", string.Empty);
                    uploadFrame.Visible = false;
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.", false, null);
                    return false;
                }
                else
                {
                    uploadFrame.Attributes.Add("src", "UploadEngine.aspx");
                    uploadFrame.Visible = true;
                }
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Rebuilds the ud context on every request, sets up the controls on the first load only,
        /// and copies context values into hidden fields.
        /// </summary>
        protected void Page_Load(object sender, EventArgs args)
        {
            #region "Set data to class"

            ud.COMPANYCODE = EPayrollSession.sCompanyCode;
            ud.YEAR = Convert.ToInt16(LoginSession.Year);
            // Both strings are day-first, so they read as 1 January and 31 December only under a
            // culture that parses day before month. For year 2024 the span is the whole calendar
            // year.
            ud.FROMDATE = Convert.ToDateTime("01/01/" + ud.YEAR);
            ud.TODATE = Convert.ToDateTime("31/12/" + ud.YEAR);
            ud.XQUERY = EPayrollSession.XQuery;
            ud.UQUERY = EMSGlobal.UserQuery();
            ud.SHOW_DDL = EPayrollSession.ShowDropdownList;
            ud.ISRESTRICTUSER = EPayrollSession.sIsResUser;
            ud.USERID = EPayrollSession.sUserId;

            #endregion
            // Only one selector pair is visible at a time: "F" shows the text boxes, any other
            // value shows the dropdowns.
            if (ud.SHOW_DDL == "F")
            {
                ddlEmployeeID.Visible = false;
                ddlEmployeeName.Visible = false;
            }
            else
            {
                txtEmployeeIDSearch.Visible = false;
                txtEmployeeSearchName.Visible = false;
            }
            if (!Page.IsPostBack)
            {
                PageLoadData();
            }

            // After the first load the employee comes from whichever selector is showing, as
            // posted back.
            if (ud.SHOW_DDL != "F")
            {
                ud.EMPNO = ddlEmployeeID.SelectedValue;
            }
            else
            {
                ud.EMPNO = txtEmployeeIDSearch.Text.Trim();
            }

            // The hidden fields carry the query filters and the date range in MM-dd-yyyy form for
            // page-side use, matching the parameters of GetEmployeeSearchID.
            hfXQUERY.Value = ud.XQUERY;
            hfUQuery.Value = ud.UQUERY;
            hfStartDate.Value = ud.FROMDATE.ToString("MM-dd-yyyy");
            hfEndDate.Value = ud.TODATE.ToString("MM-dd-yyyy");
            hfLoginYear.Value = ud.YEAR.ToString();
            hfIsShowDropdown.Value = ud.SHOW_DDL;

            if (!Page.IsPostBack)
            {
                RestrictedUser(ud.EMPNO);
            }
        }

        /// <summary>
        /// First-load setup: reset the upload status, fill the selector, resolve the employee and
        /// their pay group, load the file grid and set the move buttons. The database stays open
        /// from OpenDB until the final CloseDB, except on the early return after a lookup error.
        /// </summary>
        protected void PageLoadData()
        {
            // A fresh UploadDetail with IsReady false makes GetUploadStatus return null until the
            // upload side marks it ready.
            Session["UploadDetail"] = new UploadDetail();
            ((UploadDetail)Session["UploadDetail"]).IsReady = false;
            OpenDB();
            EMPDDLDATABINDING();
            // The employee row goes into the "Temp" table of DbConn's dataset, which the next
            // lines read.
            if (!adtEmsGlobal.Employee_GetByEMP_NO(ref DbConn, false, "Temp",
                ud.EMPNO, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, adtEmsGlobal.ErrMsg, false, null);
                CloseDB();
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                if (ud.SHOW_DDL == "F")
                {
                    txtEmployeeSearchName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                }
                else
                {
                    ddlEmployeeName.SelectedValue = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString().Trim();
                }
                // The employee number is stored in the session for the EMP_NO property and the
                // audit entries. If no row is found, the dropdown's current value is used instead.
                Session["empIDSelected"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            else
                Session["empIDSelected"] = ddlEmployeeID.SelectedValue;

            LoadUploadedFiles();

            // A pay group cached by an earlier getEmpPayGroup call is reused, so no second query
            // is made.
            if (Session["paygroup"] != null)
            {
                sPayGroup = Session["paygroup"].ToString();
                lblEmpPayGroup.Text = sPayGroup;
            }
            else
            {
                getEmpPayGroup(ud.EMPNO);
            }
            CloseDB();
            MoveButtonDisable();
        }

        /// <summary>
        /// Page method polled for upload progress. It returns an anonymous object with the
        /// percentage, a status text, the file name and a byte count, or null while nothing is
        /// ready. For 512 of 2048 bytes, Math.Ceiling(0.25 * 100) gives 25.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static object GetUploadStatus()
        {
            UploadDetail ud = (UploadDetail)HttpContext.Current.Session["UploadDetail"];
            if (ud != null && ud.IsReady)
            {
                int percent = ud.UploadedLength;
                int totalBytes = ud.ContentLength;

                int uploadedPercent = (int)Math.Ceiling(((double)percent / totalBytes) * 100);
                String status = "Uploading...";
                string fileName = string.Format("{0}", ud.FileName);
                string progress = string.Format("{0} of {1} Bytes", percent, totalBytes);
                return new { uploadedPercent, status, fileName, progress };
            }
            return null;
        }

        
        /// <summary>
        /// Adds hover highlighting to data rows only. Header and footer rows are skipped.
        /// </summary>
        protected void gvNewFiles_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
            }
        }
        
        /// <summary>
        /// Handles the per-row delete and download commands. The row is found through the clicked
        /// control's NamingContainer, and its FILEID and Name come from the grid's DataKeys. The
        /// finally block closes the database even when Response.End in DownloadFile ends the
        /// request with a ThreadAbortException.
        /// </summary>
        protected void gvNewFiles_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            OpenDB();
            GridViewRow gr;
            string DownloadFileName = string.Empty;

            try
            {
            switch (e.CommandName)
            {
                case "deleteFile":
                    gr = ((ImageButton)e.CommandSource).NamingContainer as GridViewRow;
                    DownloadFileName = (string)(gvNewFiles.DataKeys[gr.RowIndex]["Name"]);
                    // Audit values are limited to the first 49 characters, so a 60-character name
                    // is stored as its first 49.
                    if (DownloadFileName.Length > 50)
                        DownloadFileName = DownloadFileName.Substring(0, 49);
                    // DeleteFile and the reload act on ud.FILEID, so it is set before the call.
                    ud.FILEID = (Int64)(gvNewFiles.DataKeys[gr.RowIndex]["FILEID"]);
                    DeleteFile(ud.FILEID);
                    // On a failed delete, the error is already shown, and the audit entry and
                    // success message are skipped.
                    if (bDeleteFailed)
                        break;
                    LoadUploadedFiles();

                    AUDIT OpAudit = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                    // The delete puts the file name in the value slot before the empty one, and
                    // the download entry below uses the slot after it.
                    OpAudit.Generate(
                        "EDOCUMENT",
                        "FILECONTENT",
                        DownloadFileName.ToString(), "",
                        EPayrollSession.sUserId,
                        DateTime.Now,
                        EMP_NO, 
                        "DELETE", "", "", LoginSession.Period, LoginSession.Cycle);

                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                    break;
                case "downloadFile":
                    gr = ((LinkButton)e.CommandSource).NamingContainer as GridViewRow;
                    ud.FILEID = (Int64)(gvNewFiles.DataKeys[gr.RowIndex]["FILEID"]);
                    DownloadFileName = ((string)(gvNewFiles.DataKeys[gr.RowIndex]["Name"]));
                    if (DownloadFileName.Length > 50)
                        DownloadFileName = DownloadFileName.Substring(0, 49);

                    AUDIT OpAudit2 = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                    OpAudit2.Generate(
                        "EDOCUMENT",
                        "FILECONTENT",
                        "",
                        DownloadFileName.ToString(),
                        EPayrollSession.sUserId,
                        DateTime.Now,
                        EMP_NO,
                        "DOWNLOAD", "", "", LoginSession.Period, LoginSession.Cycle);

                    // The stored bytes are first written into the upload folder under their stored
                    // file name. The download path is then built from the row's CommandArgument,
                    // so the two must name the same file for DownloadFile to find it.
                    String UploadpathName = Server.MapPath(PathUtil.GetPayrollPath() + "/Upload/eDocument/");
                    SaveStreamToFile(UploadpathName, ud.FILEID);
                    String DownloadpathName = Path.Combine(UploadpathName, e.CommandArgument.ToString());
                    DownloadFile(DownloadpathName);
                    break;
            }
            }
            finally
            {
                CloseDB();
            }
        }
        /// <summary>
        /// Reloads the grid when the hidden field's value changes on postback.
        /// </summary>
        protected void hdRefereshGrid_ValueChanged(object sender, EventArgs e)
        {
            OpenDB();
            LoadUploadedFiles();
            CloseDB();
        }

        /// <summary>
        /// Fetches the file record for ud.FILEID, not the fileid argument, and writes its bytes to
        /// fileFullPath plus the stored file name. fileFullPath therefore needs a trailing
        /// separator. When content is null or empty, nothing is written, and DownloadFile then
        /// finds no file and sends nothing.
        /// </summary>
        public void SaveStreamToFile(string fileFullPath, Int64 fileid)
        {
            byte[] file = null;
            DataTable dtt = new DataTable();
            SaveFile savfle = new SaveFile();
            if (!savfle.GetBinaryFileByFileID(ref DbConn, false, ud,
                ref dtt))
            {
                // The error path also closes the database, and the caller's finally block calls
                // CloseDB again.
                MsgBoxPayroll(this.Page, MessageIcon.Error, savfle.ErrMsg, false, null);
                CloseDB();
                return;
            }

            if ((dtt != null) && (dtt.Rows.Count > 0))
            {
                file = (byte[])dtt.Rows[0]["FILECONTENT"];
                ud.FILENAME = dtt.Rows[0]["FILENAME"].ToString().Trim();
            }

            if (file == null || file.Length == 0)
            {
                return;
            }
            File.WriteAllBytes(fileFullPath + ud.FILENAME, file);
        }
        /// <summary>
        /// Takes the employee from the visible selector, stores it as the session's selected
        /// employee, fetches their documents and binds the grid.
        /// </summary>
        public void LoadUploadedFiles()
        {
            if (ud.SHOW_DDL != "F")
            {
                ud.EMPNO = ddlEmployeeID.SelectedValue;
            }
            else
            {
                ud.EMPNO = txtEmployeeIDSearch.Text.Trim();
            }
            EPayrollSession.SelectedEmpNo = ud.EMPNO;

            SaveFile savfle = new SaveFile();
            if (!savfle.GetEDocumentByEmpNo(ref DbConn, false, ud,
                ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                return;
            }

            DataTable Files = GetFilesInDirectory(dt);
            // With no rows, binding null clears the grid, so the previous employee's files are no
            // longer shown.
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                gvNewFiles.DataSource = Files;
                gvNewFiles.DataBind();
            }
            else
            {
                gvNewFiles.DataSource = null;
                gvNewFiles.DataBind();
            }
            // The total is summed over the Double-typed Size column. When it is zero, or there are
            // no files, lblTotalSize keeps its old text.
            if (Files != null && Files.Rows.Count > 0)
            {
                double TotalFileSize = Convert.ToDouble(Files.Compute("SUM(Size)", ""));
                if (TotalFileSize > 0)
                {
                    lblTotalSize.Text = CalculateFileSize(TotalFileSize);
                }
            }
        }
        /// <summary>
        /// Reshapes database rows into the grid's columns without reading any directory. Name and
        /// FILEID must match the grid's DataKeys, which RowCommand reads. For empty or null input,
        /// the result is a table with no columns and no rows.
        /// </summary>
        public DataTable GetFilesInDirectory(DataTable dt)
        {
            DataTable DataSource = new DataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                DataSource.Columns.Add(new DataColumn("Name"));
                DataSource.Columns.Add(new DataColumn("FILEID"));
                // FILEID is typed Int64 so that RowCommand can unbox the DataKey with an Int64
                // cast, and Size is Double so that Compute can sum it.
                DataSource.Columns["FILEID"].DataType = typeof(Int64);
                DataSource.Columns.Add(new DataColumn("Size"));
                DataSource.Columns["Size"].DataType = typeof(Double);
                DataSource.Columns.Add(new DataColumn("ConvertedSize"));

                foreach (DataRow dr in dt.Rows)
                {
                    DataRow drDataSource = DataSource.NewRow();
                    drDataSource["Name"] = dr["FILENAME"];
                    drDataSource["FILEID"] = dr["FILEID"];
                    drDataSource["Size"] = dr["FILESIZE"];
                    drDataSource["ConvertedSize"] = CalculateFileSize(Convert.ToDouble(dr["FILESIZE"]));
                    DataSource.Rows.Add(drDataSource);
                }
            }
            return DataSource;
        }

        /// <summary>
        /// Streams the file as an attachment, then deletes it, so the copy written by
        /// SaveStreamToFile is removed once sent. If the file does not exist, nothing is sent.
        /// </summary>
        public void DownloadFile(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                // Only spaces are escaped, so "pay slip.pdf" is sent as pay%20slip.pdf.
                string file = System.IO.Path.GetFileName(filePath).Replace(" ", "%20");
                Response.ContentType = "application/octet-stream";
                // now response back to browser with your desired file name which file you want for downlaod
                Response.AddHeader("Content-Disposition", "attachment; filename=" + file);
                // clears everything in output buffer
                Response.Clear();
                // Writes specified file directly to an HTTP response output stream, without buffering it in memory.
                Response.WriteFile(filePath);
                // sends all currently buffered output to the client, stops execution of the page
                Response.Flush();
                // The delete runs after Flush and before Response.End, because End stops the
                // request and code after it would not run.
                File.Delete(filePath);
                // completes execution of page
                Response.End();
            }
        }
        protected void btnHiddenDelete_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Deletes the record for ud.FILEID, which the caller sets before the call. It resets
        /// bDeleteFailed on entry and sets it on failure so that the caller can tell the outcome.
        /// </summary>
        protected void DeleteFile(Int64 FileId)
        {
            bDeleteFailed = false;
            SaveFile savfle = new SaveFile();
            if (!savfle.DeleteBinaryFileByFileID(ref DbConn, false, ud))
            {
                bDeleteFailed = true;
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                return;
            }
            LoadUploadedFiles();
        }

        /// <summary>
        /// Picks the unit by 1024-based thresholds and rounds to two places. For example, 500 gives
        /// "500 B", 1536 gives "1.5 KB" and 3145728 gives "3 MB".
        /// </summary>
        public string CalculateFileSize(Double FileInBytes)
        {
            String size = "00";

            if (FileInBytes < 1024)
            {
                size = FileInBytes + " B";
            }
            else if ((FileInBytes >= 1024) & (FileInBytes < 1048576))
            {
                size = Math.Round(((FileInBytes / 1024)), 2) + " KB";
            }
            else if ((FileInBytes >= (1048576)) & (FileInBytes < (1048576 * 1024)))
            {
                size = Math.Round(((FileInBytes / (1048576))), 2) + " MB";
            }
            else if ((FileInBytes >= (1048576 * 1024)) & (FileInBytes < (1048576 * 1024 * (Int64)1024)))
            {
                size = Math.Round(((FileInBytes / (1048576)) / 1024), 2) + " GB";
            }
            else
            {
                size = Math.Round(((FileInBytes / (1048576)) / 1024 / 1024), 2) + " TB";
            }


            return size;
        }
        #region AutoCompleteExtender26122013
        /// <summary>
        /// Page method for the ID search. It uses the session's XQuery and the current user query
        /// rather than the xQuery and uQuery arguments, and passes the date range and year through.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string loginyear)
        {
            string empID = EMSGlobal.GetEmployeeSearchID(EPayrollSession.XQuery, EMSGlobal.UserQuery(), startdate, enddate, loginyear);
            return empID;
        }
        #endregion

        #region DropdownList

        /// <summary>
        /// Fills the employee selector for the current mode and chooses the starting employee. In
        /// text-box mode, the active employees are loaded into DbConn's "dtTemp" table, sorted by
        /// EMP_NO, and cached with the current index and count in ViewState for the move buttons
        /// and lookups.
        /// </summary>
        private void EMPDDLDATABINDING()
        {
            if (ud.SHOW_DDL == "F")
            {
                ddlEmployeeID.Visible = false;
                ddlEmployeeName.Visible = false;

                ddlEmployeeID.Items.Clear();
                ddlEmployeeName.Items.Clear();

                Lorrerex.WebUtil.WebControl webcontrol = new Lorrerex.WebUtil.WebControl();
                webcontrol.GetActiveEmployee("EMP_NO", "EMP_NAME", ud.XQUERY, ud.UQUERY, DbConn,
                                   ud.FROMDATE, ud.TODATE, true, ud.YEAR.ToString());

                if (DbConn != null)
                {
                    if (DbConn.dbDataSet.Tables["dtTemp"] != null)
                    {
                        dtTemp = DbConn.dbDataSet.Tables["dtTemp"];
                        DataView dv = new DataView(dtTemp);
                        dv.Sort = "EMP_NO";
                        dtTemp = dv.ToTable();
                    }
                }
                if (dtTemp.Rows.Count > 0)
                {
                    // The employee last selected in this session is kept across visits. Only when
                    // none is set does the first sorted row become the default.
                    if (EPayrollSession.SelectedEmpNo != null && EPayrollSession.SelectedEmpNo != string.Empty)
                    {
                        ud.EMPNO = EPayrollSession.SelectedEmpNo;
                        ud.EMPNAME = EPayrollSession.SelectedEmpName;
                    }
                    else
                    {
                        ud.EMPNO = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();
                        ud.EMPNAME = dtTemp.Rows[0]["EMP_NAME"].ToString().Trim();
                    }
                    ddlEmployeeName.Items.Add(ud.EMPNO);
                    txtEmployeeIDSearch.Text = ud.EMPNO;
                    ViewState["dtTemp"] = dtTemp;
                    // A session index saved by Paginate takes priority. Otherwise the index starts
                    // at the first row's SRNO.
                    if (Session["intCurIndex"] == null)
                    {
                        ud.INTCURINDEX = Convert.ToInt32(dtTemp.Rows[0]["SRNO"]);
                    }
                    else
                    {
                        ud.INTCURINDEX = (int)Session["intCurIndex"];
                    }

                    ViewState["intCurIndex"] = ud.INTCURINDEX;
                    ud.INTTOTALCOUNT = dtTemp.Rows.Count;
                    ViewState["intTotalcount"] = ud.INTTOTALCOUNT;
                }
                else
                {
                    ddlEmployeeID.DataSource = null;
                    ddlEmployeeID.DataBind();
                    ViewState["dtTemp"] = null;
                }
            }
            else
            {
                txtEmployeeIDSearch.Visible = false;
                txtEmployeeSearchName.Visible = false;

                // Both dropdowns use EMP_NO as value, one showing the number and the other the
                // name, so one's SelectedValue is always valid in the other.
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", ud.XQUERY, ud.UQUERY, DbConn, ddlEmployeeID,
                    ud.FROMDATE, ud.TODATE, true, ud.YEAR.ToString());
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NAME", ud.XQUERY, ud.UQUERY, DbConn, ddlEmployeeName,
                    ud.FROMDATE, ud.TODATE, false, ud.YEAR.ToString());

                if (ddlEmployeeID != null && ddlEmployeeID.Items.Count > 0)
                {
                    // Session["empID"] is kept only if it is still one of the listed employees.
                    // Otherwise it is replaced by ud.EMPNO, or set to null when the list is empty.
                    if (Session["empID"] == null || Session["empID"].ToString() == string.Empty)
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                }
                else
                    Session["empID"] = null;
                if (Session["empID"] != null)
                {
                    bool IsEmpInXQuery = false;
                    for (int i = 0; i < ddlEmployeeID.Items.Count; i++)
                    {
                        if (ddlEmployeeID.Items[i].ToString().Trim() == Session["empID"].ToString().Trim())
                        {
                            IsEmpInXQuery = true;
                            break;
                        }
                    }
                    if (IsEmpInXQuery == false)
                    {
                        Session["empID"] = ud.EMPNO;
                    }
                }
                else
                    Session["empID"] = ud.EMPNO;
            }
        }

        #endregion DropdownList

        #region Employee load
        /// <summary>
        /// Loads the employee typed in text-box mode. If the box is empty, it falls back to
        /// ViewState["vsEmpNo"]. The ID is then checked against the cached table before the grid,
        /// pay group, move buttons and upload frame are updated.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            OpenDB();
            ud.EMPNO = txtEmployeeIDSearch.Text;

            if (string.IsNullOrEmpty(ud.EMPNO))
            {
                if (ViewState["vsEmpNo"] != null)
                {
                    ud.EMPNO = (string)ViewState["vsEmpNo"];
                }
            }

            if (!string.IsNullOrEmpty(ud.EMPNO))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                // Single quotes are doubled for the RowFilter expression, so the ID AB'1 becomes
                // EMP_NO='AB''1' and matches literally.
                dv.RowFilter = "EMP_NO='" + ud.EMPNO.Trim().Replace("'", "''") + "'";

                if (dv == null || dv.Count == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, ud.EMPNO.Trim() + " id not found.   Please type correct ID", false, null);
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                ud.EMPNAME = dv[0]["EMP_NAME"].ToString().Trim();
                // The matched row's SRNO becomes the current index, which Paginate later uses as a
                // row position.
                ud.INTCURINDEX = Convert.ToInt32(dv[0]["SRNO"]);
                ViewState["intCurIndex"] = ud.INTCURINDEX;
                LoadUploadedFiles();

                #region Session Handling 24042014
                EPayrollSession.SelectedEmpNo = ud.EMPNO;
                EPayrollSession.SelectedEmpName = ud.EMPNAME;
                
                #endregion
            }

            if (!string.IsNullOrEmpty(ud.EMPNO))
            {
                txtEmployeeIDSearch.Text = ud.EMPNO;
            }
            if (!string.IsNullOrEmpty(ud.EMPNAME))
            {
                txtEmployeeSearchName.Text = ud.EMPNAME;
            }
            MoveButtonDisable();
            getEmpPayGroup(ud.EMPNO);
            CloseDB();

            RestrictedUser(ud.EMPNO);
        }
        /// <summary>
        /// Keeps the name dropdown on the same employee, then refreshes the files, pay group and
        /// upload frame for that employee.
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            ddlEmployeeName.SelectedValue = ddlEmployeeID.SelectedValue;
            ud.EMPNO = ddlEmployeeID.SelectedValue;
            // The upload frame (UploadEngine) stores the file against the session's employee, as the move buttons set it.
            Session["empIDSelected"] = ud.EMPNO;
            LoadUploadedFiles();
            getEmpPayGroup(ud.EMPNO);
            CloseDB();

            RestrictedUser(ud.EMPNO);
        }
        /// <summary>
        /// Mirror of the ID handler: copies the name dropdown's EMP_NO value to the ID dropdown
        /// before refreshing.
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            ddlEmployeeID.SelectedValue = ddlEmployeeName.SelectedValue;
            ud.EMPNO = ddlEmployeeID.SelectedValue;
            // The upload frame (UploadEngine) stores the file against the session's employee, as the move buttons set it.
            Session["empIDSelected"] = ud.EMPNO;
            LoadUploadedFiles();
            getEmpPayGroup(ud.EMPNO);
            CloseDB();

            RestrictedUser(ud.EMPNO);
        }


        /// <summary>
        /// Acts on ud.EMPNO rather than empid, so callers set ud.EMPNO first. It first updates the
        /// selector colours through SetBgColorEmployeeDatabind, then looks up the pay group, shows
        /// it and caches it in the session for later first loads.
        /// </summary>
        private void getEmpPayGroup(string empid)
        {
            EmployeeAdapter AdtEmployee = new EmployeeAdapter();

            // A failure here shows the error and closes the database but does not return, so the
            // pay group lookup still runs.
            if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, ud.EMPNO, ddlEmployeeID, ddlEmployeeName, LoginSession.Month, LoginSession.Year, 
                ud.SHOW_DDL, txtEmployeeIDSearch, txtEmployeeSearchName))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                CloseDB();
            }

            if (!AdtEmployee.getEmployeePayGroup(ref DbConn, ud.EMPNO, ref sPayGroup))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                CloseDB();
                return;
            }
            lblEmpPayGroup.Text = sPayGroup;
            Session["paygroup"] = sPayGroup;
        }
        #endregion
        #region "Move button Action"
        /// <summary>
        /// Handles the first, previous, next and last buttons through the command argument,
        /// compared in lower case. Dropdown mode moves the ID dropdown's SelectedIndex. Text-box
        /// mode moves the index cached in ViewState and reads the employee from that row of the
        /// cached table. The grid, session selection and buttons are then refreshed.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            if (ud.SHOW_DDL != "F")
            {
                ud.INTCURINDEX = (int)ddlEmployeeID.SelectedIndex;
                ud.INTTOTALCOUNT = (int)ddlEmployeeID.Items.Count;
                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        {
                            ddlEmployeeID.SelectedIndex = 0;
                            ud.INTCURINDEX = 0;
                        }
                        break;
                    case "prev":
                        {
                            if (ud.INTTOTALCOUNT > 0)
                            {
                                ddlEmployeeID.SelectedIndex = ud.INTCURINDEX - 1;
                            }
                        }
                        break;
                    case "next":
                        {
                            // Next stops at the last position. With 10 employees at index 3, next
                            // gives 4, and at index 9 nothing changes.
                            if (ud.INTCURINDEX < (ud.INTTOTALCOUNT - 1))
                            {
                                ddlEmployeeID.SelectedIndex = ud.INTCURINDEX + 1;
                            }
                        }
                        break;
                    case "last":
                        {
                            ddlEmployeeID.SelectedIndex = ud.INTTOTALCOUNT - 1;
                             ud.INTCURINDEX = ud.INTTOTALCOUNT - 1;
                        }
                        break;
                }
                ud.EMPNO = ddlEmployeeID.SelectedValue.Trim();
                ddlEmployeeName.SelectedValue = ud.EMPNO;
            }
            if (ud.SHOW_DDL == "F")
            {
                ud.INTCURINDEX = (int)ViewState["intCurIndex"];
                ud.INTTOTALCOUNT = (int)ViewState["intTotalcount"];
                DataTable DT = (DataTable)ViewState["dtTemp"];

                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        {
                            ud.INTCURINDEX = 0;
                        }
                        break;
                    case "prev":
                        {
                            if (ud.INTTOTALCOUNT > 0)
                            {
                                ud.INTCURINDEX = ud.INTCURINDEX - 1;
                            }
                        }
                        break;
                    case "next":
                        {
                            if (ud.INTCURINDEX < (ud.INTTOTALCOUNT - 1))
                            {
                                ud.INTCURINDEX = ud.INTCURINDEX + 1;
                            }
                        }
                        break;
                    case "last":
                        {
                            ud.INTCURINDEX = ud.INTTOTALCOUNT - 1;
                        }
                        break;
                }
                ViewState["intCurIndex"] = ud.INTCURINDEX;
                // The index is used directly as a row position in the cached table, so it must lie
                // between 0 and Rows.Count - 1.
                ud.EMPNO = DT.Rows[ud.INTCURINDEX]["EMP_NO"].ToString().Trim();
                ud.EMPNAME = DT.Rows[ud.INTCURINDEX]["EMP_NAME"].ToString().Trim();
                txtEmployeeIDSearch.Text = ud.EMPNO;
                txtEmployeeSearchName.Text = ud.EMPNAME;
            }
            LoadUploadedFiles();
            Session["empIDSelected"] = ud.EMPNO;
            if (ud.SHOW_DDL == "F")
            {
                // Text-box mode saves the index and name in the session, and EMPDDLDATABINDING
                // restores the index on the next first load.
                Session["intCurIndex"] = ud.INTCURINDEX;
                Session["empNameSelected"] = ud.EMPNAME;
            }
            CloseDB();

            MoveButtonDisable();
            RestrictedUser(ud.EMPNO);
        }

        /// <summary>
        /// Greys out the move buttons that cannot move. With index 0 of 5, First and Previous are
        /// disabled and Next and Last are enabled. At index 4 it is the reverse. An index of -1
        /// means no dropdown selection. In text-box mode with no cached index, the buttons are left
        /// as they are.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (ud.SHOW_DDL != "F")
            {
                ud.INTCURINDEX = (int)ddlEmployeeID.SelectedIndex;
                ud.INTTOTALCOUNT = (int)ddlEmployeeID.Items.Count;
            }
            else
            {
                if (ViewState["intCurIndex"] != null)
                {
                    ud.INTCURINDEX = (int)ViewState["intCurIndex"];
                    ud.INTTOTALCOUNT = (int)ViewState["intTotalcount"];
                }
                else
                    return;
            }
            if (ud.INTCURINDEX == 0 || ud.INTCURINDEX == -1)
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirst.Enabled = true;
                btnFirst.CssClass = "moveFirst";
                btnPrevious.Enabled = true;
                btnPrevious.CssClass = "movePrevious";
            }
            if (ud.INTCURINDEX == ud.INTTOTALCOUNT - 1)
            {
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnLast.Enabled = true;
                btnLast.CssClass = "moveLast";
                btnNext.Enabled = true;
                btnNext.CssClass = "moveNext";
            }
            if (ud.SHOW_DDL == "F")
            {
                if (ud.INTCURINDEX == ud.INTTOTALCOUNT)
                {
                    btnLast.Enabled = false;
                    btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false;
                    btnNext.CssClass = "moveNextBw";
                }

                // With a single employee in text-box mode, all four buttons are disabled.
                if (ud.INTTOTALCOUNT == 1)
                {
                    btnFirst.Enabled = false;
                    btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false;
                    btnPrevious.CssClass = "movePreviousBw";
                    btnLast.Enabled = false;
                    btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false;
                    btnNext.CssClass = "moveNextBw";
                }
            }
        }
        #endregion
        #region HiddenButton

        /// <summary>
        /// Applies an employee chosen through the hidden fields hfGetEmpNo and hfEmpName. In
        /// text-box mode the ID is checked against the cached table and the name and index are
        /// taken from it. In dropdown mode both lists are set to the ID. The grid reloads only when
        /// an ID is present.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            ud.EMPNO = hfGetEmpNo.Value.Trim();
            ud.EMPNAME = hfEmpName.Value.Trim();
            if (ud.SHOW_DDL == "F" && !string.IsNullOrEmpty(ud.EMPNO))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                dv.RowFilter = "EMP_NO='" + ud.EMPNO.Trim().Replace("'", "''") + "'";

                if (dv == null || dv.Count == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, ud.EMPNO + " id not found. Please type correct ID", false, null);
                    ViewState["vsEmpNo"] = null;
                    return;
                }

                ud.INTCURINDEX = Convert.ToInt32(dv[0]["SRNO"]);
                ud.EMPNAME = dv[0]["EMP_NAME"].ToString().Trim();
                ViewState["intCurIndex"] = ud.INTCURINDEX;
            }
            if (!string.IsNullOrEmpty(ud.EMPNO))
            {
                if (ud.SHOW_DDL == "F")
                {
                    txtEmployeeIDSearch.Text = ud.EMPNO;
                    txtEmployeeSearchName.Text = ud.EMPNAME;
                }
                else
                {
                    ddlEmployeeID.SelectedValue = ud.EMPNO;
                    ddlEmployeeName.SelectedValue = ud.EMPNO;
                }
                LoadUploadedFiles();
            }
            EMSGlobal.GetSetSelectedID(ddlEmployeeID, txtEmployeeIDSearch, ud.SHOW_DDL);
            getEmpPayGroup(ud.EMPNO);
            MoveButtonDisable();
            CloseDB();

            RestrictedUser(ud.EMPNO);
        }
    }
    #endregion
}
