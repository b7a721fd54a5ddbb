/*
 * Lets a user upload an Excel sheet of old and new employee number pairs, preview them in a grid,
 * and then check and apply the renames through the employee service while a progress bar runs. The
 * upload handler checks the file, saves it, reads the first sheet through OLE DB and deletes it
 * again. BindGrid then shows the rows as up to three pairs per grid line and keeps the raw table
 * and its row count in session. The progress task reads those session entries and the grid labels.
 * It stores either an error log or a success log under separate session keys. The refresh handler
 * shows whichever log is present and clears all four keys, so another run needs a new upload.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Text;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using EO.Web;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class N_GlobalRename : EPayrollBasePage
    {
        /// <summary>
        /// Fetched again on every request in Page_Load, so the progress task and the service calls
        /// it makes always use the token of the current postback.
        /// </summary>
        AccessToken accesstoken;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks this page's menu entry in the master page as the active navigation link.
            HtmlAnchor sharedItem = (HtmlAnchor)Master.FindControl("node_1002000_1002020");
            sharedItem.Attributes.Add("class", "nav-link active");
            accesstoken = GetAccessToken();

            // Status text is wiped on every request; after a run it is filled again only by the
            // refresh handler, from session.
            lblProcessStatus.Text = string.Empty;
            txtStatus.Text = string.Empty;

            // On the first visit the session keys shared with the upload, progress and refresh
            // handlers are reset, so results from an earlier visit are not shown. Save stays off
            // until a grid has been bound.
            if (!IsPostBack)
            {               
                btnSave.Enabled = false;
                Session["data_global_rename"] = null;
                Session["excel_row_count"] = null;
                Session["TotalEmployeeGlobal"] = null;
                Session["ErrTotalEmployeeGlobal"] = null;
                lblProcessStatus.Text = "Important Note: Excel Template";
                txtStatus.Text = "Column A for Original Employee No#" + "" + "\r\n" +
                    "Column B for New Employee No#";
            }
            JqueryConfirmDialog("YES", "NO");
            // The progress task reports percentages scaled by Maximum, so 100 here makes each step
            // a percentage.
            pbProcessStatus.Maximum = 100;
            pbProcessStatus.Minimum = 1;
            JqueryAlertBox(EPayrollBasePage.MessageIcon.Warning, null);
        }

        /// <summary>
        /// Spreads the imported pairs over three column pairs so one grid line holds up to three
        /// pairs. Rows fill the first pair top-down, then the second, then the third. The grid line
        /// count is max(n - 2*(n/3), n/3), with n/3 raised to 1 when n is 1 or 2. For n = 7 that
        /// gives 3 lines: source rows 0–2 go to OLD1/NEW1, rows 3–5 to OLD2/NEW2 and row 6 to
        /// OLD3/NEW3.
        /// </summary>
        private void BindGrid(DataTable dt)
        {
            #region Grid Fill Out Design

            int iExcelRowCount = 0;
            int iRemaining = 0;
            iExcelRowCount = dt.Rows.Count;

            if (iExcelRowCount == 1)
            {
                iRemaining = iExcelRowCount / 1;
            }
            else if (iExcelRowCount == 2)
            {
                iRemaining = iExcelRowCount / 2;
            }
            else
            {
                iRemaining = iExcelRowCount / 3;
            }

            // For n = 5: iRemaining is 1 and this gives 5 - 2 = 3 grid lines. For n = 1 it gives
            // -1, which the next check raises to 1.
            int iGridRowCount = iExcelRowCount - (2 * iRemaining);
            if (iRemaining > iGridRowCount)
            {
                iGridRowCount = iRemaining;
            }

            int iGridRowCount1 = iGridRowCount;
            // Number of lines the third pair fills. It is negative or zero when the first two
            // pairs already hold every row; for n = 5 it is 5 - 6 = -1, so the third loop never
            // runs.
            int iGridRowCount2 = iExcelRowCount - (2 * iGridRowCount);

            DataTable dtG = new DataTable();
            dtG.Columns.Add(new DataColumn("OLD1"));
            dtG.Columns.Add(new DataColumn("NEW1"));
            dtG.Columns.Add(new DataColumn("OLD2"));
            dtG.Columns.Add(new DataColumn("NEW2"));
            dtG.Columns.Add(new DataColumn("OLD3"));
            dtG.Columns.Add(new DataColumn("NEW3"));

            // First pair: source rows 0 to iGridRowCount-1. After this, iGridRowCount doubles as
            // the index of the next unread source row.
            for (int Row = 0; Row < iGridRowCount; Row++)
            {
                DataRow dtrowG = dtG.NewRow();
                dtrowG["OLD1"] = dt.Rows[Row][0].ToString();
                dtrowG["NEW1"] = dt.Rows[Row][1].ToString();
                dtG.Rows.Add(dtrowG);
            }
            #endregion Grid Fill Out Design

            if (iExcelRowCount > 1)
            {
                for (int Row = 0; Row < iGridRowCount1; Row++)
                {
                    // Stops once every source row is placed, so no read goes past the end. For n =
                    // 5 the second loop runs 3 times but copies only rows 3 and 4.
                    if (iExcelRowCount == iGridRowCount) { }
                    else
                    {
                        dtG.Rows[Row]["OLD2"] = dt.Rows[iGridRowCount][0];
                        dtG.Rows[Row]["NEW2"] = dt.Rows[iGridRowCount][1];
                        iGridRowCount++;
                    }
                }
            }

            if (iExcelRowCount > 2)
            {
                for (int Row = 0; Row < iGridRowCount2; Row++)
                {
                    if (iExcelRowCount == iGridRowCount) { }
                    else
                    {
                        dtG.Rows[Row]["OLD3"] = dt.Rows[iGridRowCount][0];
                        dtG.Rows[Row]["NEW3"] = dt.Rows[iGridRowCount][1];
                        iGridRowCount++;
                    }
                }
            }

            gvGlobalTable.DataSource = dtG;
            gvGlobalTable.DataBind();

            if (gvGlobalTable.Rows.Count > 0)
            {
                btnSave.Enabled = true;
            }
            // The raw table, not the three-pair layout, is kept for the service check in the
            // progress task. Its row count is the denominator for progress percentages.
            Session["data_global_rename"] = dt;
            Session["excel_row_count"] = dt.Rows.Count;

            updatepanel.Update();
        }

        /// <summary>
        /// Runs as the progress bar's task. First it validates: the session table goes to the batch
        /// validation service, and grid pairs are checked for one side blank. Only if both checks
        /// find nothing is each non-empty pair renamed, one service call at a time. The outcome is
        /// left in session for the refresh handler.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {

            EmployeeBALClient client = new EmployeeBALClient();

            // Cleared first so that a validation failure in this run cannot leave an older success
            // log visible.
            Session["TotalEmployeeGlobal"] = null;
            DataSet DS = new DataSet();
            DataTable DT = new DataTable();
            Int32 iExcelRow = 0;

            try
            {
                int count = 0;

                Period period = new Period();
                period.Value = LoginSession.Period;
                period.sCycle = LoginSession.Cycle;
                string tmpstrEmployee_err = string.Empty;
                int intEmpCodeImportCount = default(int);

                StringBuilder EmployeeErrLog = new StringBuilder();
                // Column header printed above the local blank-side errors in the error log;
                // 12-character padding lines up the old and new IDs.
                string msgHeaderErrNote = "Old ID".PadRight(12, ' ') + " >>    " + "New ID".PadRight(12, ' ') + "\r\n=======================================\r\n";

                e.UpdateProgress(0, "Employee number validating in progress.\r\nPlease wait...");

                bool sameIDFound = false;

                if (Session["data_global_rename"] != null)
                {
                    DT = (DataTable)Session["data_global_rename"];
                }
                if (Session["excel_row_count"] != null)
                {
                    iExcelRow = (Int32)Session["excel_row_count"];
                }

                // The service check runs only when session still holds a non-empty table.
                // Otherwise EmployeeErrLog stays empty and only the grid check below can fail the
                // run.
                if (DT != null)
                {
                    if (DT.Rows.Count > 0)
                    {
                        DS.Tables.Add(DT);
                        EmployeeErrLog = client.ChangeEmployeeIDByBatchValidation(DS, accesstoken);
                    }
                }

                // Any text returned by the service counts as a validation failure.
                if (EmployeeErrLog.ToString() != string.Empty)
                {
                    sameIDFound = true;
                }
                else
                    Session["ErrTotalEmployeeGlobal"] = null;

                e.UpdateProgress(0, "Validation Start...\r\n------------------\r\n");

                // Reads the pairs back from the grid's labels rather than from the session table,
                // so the run works on exactly what the user previewed.
                for (int iRow = 0; iRow < gvGlobalTable.Rows.Count; iRow++)
                {
                    string oldid = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblOld1")).Text.Trim();
                    string newid = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblNew1")).Text.Trim();

                    string oldid2 = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblOld2")).Text.Trim();
                    string newid2 = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblNew2")).Text.Trim();

                    string oldid3 = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblOld3")).Text.Trim();
                    string newid3 = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblNew3")).Text.Trim();

                    // Flags a pair where exactly one side is blank; a pair with both sides blank
                    // is a normal empty cell of the grid and is skipped. Column(A/B/C) names the
                    // grid's first, second or third pair, not an Excel column.
                    if ((oldid != string.Empty || newid != string.Empty) && (oldid == string.Empty || newid == string.Empty))
                    {
                        tmpstrEmployee_err = tmpstrEmployee_err + "\r\n" + oldid.Trim().PadRight(12, ' ') + " >>    " + newid.Trim().PadRight(12, ' ') + " Invalid. Column(A)";
                    }
                    if ((oldid2 != string.Empty || newid2 != string.Empty) && (oldid2 == string.Empty || newid2 == string.Empty))
                    {
                        tmpstrEmployee_err = tmpstrEmployee_err + "\r\n" + oldid2.Trim().PadRight(12, ' ') + " >>    " + newid2.Trim().PadRight(12, ' ') + " Invalid. Column(B)";
                    }

                    if ((oldid3 != string.Empty || newid3 != string.Empty) && (oldid3 == string.Empty || newid3 == string.Empty))
                    {
                        tmpstrEmployee_err = tmpstrEmployee_err + "\r\n" + oldid3.Trim().PadRight(12, ' ') + " >>    " + newid3.Trim().PadRight(12, ' ') + " Invalid. Column(C)";
                    }
                }
                // Any failure stops the run before anything is renamed. The error log combines the
                // service messages with the blank-side list.
                if (tmpstrEmployee_err != string.Empty || sameIDFound == true)
                {
                    Session["ErrTotalEmployeeGlobal"] = EmployeeErrLog.ToString() + "\r\n" + msgHeaderErrNote + tmpstrEmployee_err;
                }
                else
                {
                    // The same builder is reused for the success log, so it is emptied first.
                    EmployeeErrLog.Clear();
                    e.UpdateProgress(0, "");
                    EmployeeErrLog.Append("Process completed...\r\n.....................\r\n");
                    e.UpdateProgress(0, "Process start...\r\n------------------\r\n");

                    for (int iRow = 0; iRow < gvGlobalTable.Rows.Count; iRow++)
                    {
                        string oldid = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblOld1")).Text;
                        string newid = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblNew1")).Text;

                        string oldid2 = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblOld2")).Text;
                        string newid2 = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblNew2")).Text;

                        string oldid3 = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblOld3")).Text;
                        string newid3 = ((Label)gvGlobalTable.Rows[iRow].FindControl("lblNew3")).Text;

                        if (oldid != string.Empty)
                        {
                            // The service takes the new ID first and the old ID second, together
                            // with the current period and cycle. Label text is passed untrimmed;
                            // trimming applies only to the log line.
                            client.ChangeEmployeeIDByBatchProcessing(newid, oldid, period, accesstoken);
                            tmpstrEmployee_err = "\r\n" + oldid.Trim().PadRight(12, ' ') + " >>    " + newid.Trim().PadRight(12, ' ') + " success.";
                            EmployeeErrLog.Append(tmpstrEmployee_err);

                            intEmpCodeImportCount = intEmpCodeImportCount + 1;
                            // Percent done = renamed / Excel rows × Maximum, plus 1. With 7 rows,
                            // after the 3rd rename 3/7 × 100 = 42.86, which rounds to 43 and gives
                            // 44.
                            Int32 v = Convert.ToInt32(Convert.ToDouble(intEmpCodeImportCount) / Convert.ToDouble(iExcelRow) * pbProcessStatus.Maximum);

                            count = Convert.ToInt32(v);
                            count = count + 1;
                            e.UpdateProgress(count, tmpstrEmployee_err);
                        }

                        if (oldid2 != string.Empty)
                        {
                            client.ChangeEmployeeIDByBatchProcessing(newid2, oldid2, period, accesstoken);
                            tmpstrEmployee_err = "\r\n" + oldid2.Trim().PadRight(12, ' ') + " >>    " + newid2.Trim().PadRight(12, ' ') + " success.";
                            EmployeeErrLog.Append(tmpstrEmployee_err);

                            intEmpCodeImportCount = intEmpCodeImportCount + 1;
                            Int32 v = Convert.ToInt32(Convert.ToDouble(intEmpCodeImportCount) / Convert.ToDouble(iExcelRow) * pbProcessStatus.Maximum);
                            count = Convert.ToInt32(v);
                            count = count + 1;
                            e.UpdateProgress(count, tmpstrEmployee_err);
                        }

                        if (oldid3 != string.Empty)
                        {
                            client.ChangeEmployeeIDByBatchProcessing(newid3, oldid3, period, accesstoken);
                            tmpstrEmployee_err = "\r\n" + oldid3.Trim().PadRight(12, ' ') + " >>    " + newid3.Trim().PadRight(12, ' ') + " success.";
                            EmployeeErrLog.Append(tmpstrEmployee_err);

                            intEmpCodeImportCount = intEmpCodeImportCount + 1;
                            Int32 v = Convert.ToInt32(Convert.ToDouble(intEmpCodeImportCount) / Convert.ToDouble(iExcelRow) * pbProcessStatus.Maximum);
                            count = Convert.ToInt32(v);
                            count = count + 1;
                            e.UpdateProgress(count, tmpstrEmployee_err);
                        }
                    }
                    // The total counts the pairs actually sent to the service, which may differ
                    // from the Excel row count if cells were blank.
                    EmployeeErrLog.Append("\r\n\r\n" + "=".PadRight(31, '=') + "\r\nTotal Employee: " + intEmpCodeImportCount.ToString());
                    Session["TotalEmployeeGlobal"] = EmployeeErrLog.ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The service client is closed whether the run succeeded or threw.
                client.Close();
                DS = null;
                DT = null;
            }
        }

        /// <summary>
        /// Handles a new upload. It clears all shared session keys, then checks the extension, the
        /// header, the name length, the name pattern and the size, in that order. Only then is the
        /// file saved, imported and bound.
        /// </summary>
        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            Session["data_global_rename"] = null;
            Session["ErrTotalEmployeeGlobal"] = null;
            Session["TotalEmployeeGlobal"] = null;
            Session["excel_row_count"] = null;

            if (fuLoadData.HasFile)
            {
                string fileName = Path.GetFileName(fuLoadData.PostedFile.FileName);
                string fileExtension = Path.GetExtension(fuLoadData.PostedFile.FileName);
                const double cste = 10.0 * 1024.0 * 1024.0; //10 Mb. 
                double fMaxUploadByte = 0;

                // max_upload_size is read as megabytes. Values of 1 or less, or no value, fall
                // back to the 10 MB constant; for example "5" becomes 5 × 1024 × 1024 = 5,242,880
                // bytes.
                if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
                {
                    fMaxUploadByte = Math.Truncate(fMaxUploadByte);
                    fMaxUploadByte = Convert.ToDouble(EPayrollSession.max_upload_size);
                }
                if (fMaxUploadByte > 1)
                    fMaxUploadByte = fMaxUploadByte * 1024 * 1024;
                else
                    fMaxUploadByte = cste;

                if (fileExtension.Trim().ToLower() != ".xls" && fileExtension.Trim().ToLower() != ".xlsx")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "File extension '" + fileExtension + "' is not allowed!<br>Please select .xls or .xlsx file only.");
                    return;
                }
                else if (!ValidateUploadedFileHeader(fuLoadData, fileExtension))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid File Type selected!");
                    return;
                }
                else if (fileName.Length > 255)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "File name with extension is too long.");
                    return;
                }
                // Accepts exactly one dot: a base of letters, digits, '?', space, comma,
                // underscore or dash, then an extension of 1–10 such characters.
                Regex regexItem = new Regex("^([a-zA-Z0-9? ,_-]+)\\.(?!\\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\\.)$");
                if (!regexItem.IsMatch(fileName))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file name.<br>Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.");
                    return;
                }
                int bytefilesize = fuLoadData.PostedFile.ContentLength;

                if (bytefilesize > fMaxUploadByte)
                {
                    // The reported file size uses integer division, so 15.7 MB is shown as 15.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "File size is too large. Please select file size not exceed " + (fMaxUploadByte / 1024 / 1024).ToString() + " Mb.<br>['" + fileName + "'] files size: '" + (bytefilesize / 1048576).ToString() + "' Mb");
                    return;
                }

                // The file is saved under its client name in the shared upload folder;
                // Import_To_Grid deletes it again after reading.
                String savepath = Server.MapPath("../upload/" + fileName);
                fuLoadData.SaveAs(savepath);
                Import_To_Grid(savepath, fileExtension, rbHDR.SelectedValue);
            }
        }

        /// <summary>
        /// Deletes every file in the upload folder that matches the given name, which is used as a
        /// Directory.GetFiles search pattern.
        /// </summary>
        protected void DeleteAttachmentFile(string filename)
        {
            String serverPath = Server.MapPath("../upload/");
            string[] filePaths = Directory.GetFiles(serverPath, filename);
            foreach (string filePath in filePaths)
            {
                FileInfo delteFile_IRIS = new FileInfo(filePath);
                delteFile_IRIS.Delete();
            }
        }

        /// <summary>
        /// Reads the first worksheet of the saved workbook into a DataTable and hands it to
        /// BindGrid. isHDR goes straight into the HDR property, which tells the provider whether
        /// row 1 holds headers. Only the first two columns are used later.
        /// </summary>
        private void Import_To_Grid(string FilePath, string Extension, string isHDR)
        {
            string conStr = "";
            // .xls uses the Jet 4.0 provider and .xlsx uses ACE 12.0. IMEX=1 makes mixed-type
            // columns read as text, so numeric-looking employee numbers are not dropped.
            switch (Extension.Trim().ToLower())
            {
                case ".xls": //Excel 97-03
                    conStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties='Excel 8.0;IMEX=1;HDR={1}'";
                    break;
                case ".xlsx": //Excel 07
                    conStr = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties='Excel 12.0 Xml;IMEX=1;HDR={1}'";
                    break;
            }
            conStr = String.Format(conStr, FilePath, isHDR);
            OleDbConnection connExcel = new OleDbConnection(conStr);
            OleDbCommand cmdExcel = new OleDbCommand();
            OleDbDataAdapter oda = new OleDbDataAdapter();
            DataTable dt = new DataTable();
            cmdExcel.Connection = connExcel;

            //Get the name of First Sheet
            connExcel.Open();
            DataTable dtExcelSchema;
            // Lists the workbook's sheets and named ranges as tables.
            dtExcelSchema = connExcel.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

            if (dtExcelSchema != null && dtExcelSchema.Rows.Count > 0)
            {
                for (int a = 0; a < dtExcelSchema.Rows.Count; a++)
                {
                    // Entries whose names contain a double underscore are dropped, so the first
                    // remaining entry is taken as the sheet to read.
                    if (dtExcelSchema.Rows[a]["TABLE_NAME"].ToString().Trim().Contains("__") == true)
                    {
                        dtExcelSchema.Rows[a].Delete();
                    }
                }
                dtExcelSchema.AcceptChanges();
            }

            // Uses whichever entry the provider lists first after filtering.
            string SheetName = dtExcelSchema.Rows[0]["TABLE_NAME"].ToString();
            connExcel.Close();

            //Read Data from First Sheet
            connExcel.Open();
            cmdExcel.CommandText = "SELECT * From [" + SheetName + "]";
            oda.SelectCommand = cmdExcel;
            oda.Fill(dt);
            connExcel.Close();

            // The upload is deleted as soon as its data is in memory.
            DeleteAttachmentFile(Path.GetFileName(fuLoadData.PostedFile.FileName));

            //Bind Data to GridView
            if (dt != null)
            {
                // An empty sheet binds nothing, so the grid and session keep the state left by the
                // upload handler.
                if (dt.Rows.Count > 0)
                {
                    BindGrid(dt);
                }
            }
        }

        /// <summary>
        /// Shows the outcome of the last progress run from session. It then disables Save and
        /// clears every shared key, so a further run needs a fresh upload.
        /// </summary>
        protected void btnRefreshData_Click(object sender, EventArgs e)
        {
            lblProcessStatus.Text = string.Empty;
            txtStatus.Text = string.Empty;

            if (Session["TotalEmployeeGlobal"] != null)
            {
                txtStatus.Text = Session["TotalEmployeeGlobal"].ToString();
                lblProcessStatus.Text = "Global change process is completed.";
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Global change process is completed.");
				btnSave.Enabled = false;
            }
            // Checked after the success log, so if both were somehow set, the error text is what
            // stays in the status box.
            if (Session["ErrTotalEmployeeGlobal"] != null)
            {
                txtStatus.Text = Session["ErrTotalEmployeeGlobal"].ToString();
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Change failed.<br>Please fix the data and try again.");
				btnSave.Enabled = true;
            }
			// This final assignment overrides the earlier ones, so Save always ends disabled.
			btnSave.Enabled = false;
            Session["data_global_rename"] = null;
            Session["excel_row_count"] = null;
            Session["TotalEmployeeGlobal"] = null;
            Session["ErrTotalEmployeeGlobal"] = null;
        }
    }
}
