/*
 * Uploads payroll import files from a web page and loads them into a working database table. A
 * posted file is checked against earlier imports and, for most import types, against a locked
 * payroll period. It is then saved under the upload folder and loaded either through the Excel
 * path or through the CSV/TXT path. After a load, the list of imported files for the chosen
 * template is rebuilt and the grid is bound through SQL from csWebImportMod run by
 * ReportFlexAdapter. Each database step opens and closes the page's shared DbConn around its own
 * work. Grid tables and period choices are kept in Session, and DropDownList1 collects a trail of
 * progress entries during an upload.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.IO;

using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;


namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : EPayrollBasePage 
    {
        #region "Procedure"        

        /// <summary>
        /// Runs the Excel load through GetExcelDataSet and writes start and end entries to the
        /// progress list. The file list and grid are refreshed only when GetExcelDataSet returns
        /// true; when it returns false, nothing beyond the progress entries changes.
        /// </summary>
        private void UploadExcelFile(string filename, string orifilename)
        {
            string CompCode = "";
            CompCode = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper();
            // Add creates an item whose text and value are the given string, and the next two
            // lines overwrite both on that last item. The entry kept is therefore "Start Get
            // Excel", not "Get Excel"; the same pattern recurs for every progress entry.
            DropDownList1.Items.Add("Get Excel");
            DropDownList1.Items[DropDownList1.Items.Count - 1].Text = "Start Get Excel";
            DropDownList1.Items[DropDownList1.Items.Count - 1].Value = "Start Get Excel";
            bool WTest = GetExcelDataSet(filename, orifilename);
            DropDownList1.Items.Add("End Upload ");
            DropDownList1.Items[DropDownList1.Items.Count - 1].Text = "End Upload";
            DropDownList1.Items[DropDownList1.Items.Count - 1].Value = "End Upload";

            string sTemplateID = DDLTempID.SelectedValue.ToString().TrimEnd();

            if (WTest == true)
            {
                DropDownList1.Items.Add("Upload failed");
                DropDownList1.Items[DropDownList1.Items.Count - 1].Text = "Upload Failed";
                DropDownList1.Items[DropDownList1.Items.Count - 1].Value = "Upload Failed";
                FillDDLImportFile();
                // If no item has the original file name, FindByText gives null, IndexOf returns
                // -1, and setting SelectedIndex to -1 clears the selection before the grid SQL is
                // built.
                ddlFileImport.SelectedIndex = ddlFileImport.Items.IndexOf(ddlFileImport.Items.FindByText(orifilename));
                csWebImportMod cFunct = new csWebImportMod();
                string sSQL = "";
                // The selected item's value is the TempTable column loaded by FillDDLImportFile,
                // so the grid query is keyed by the working table name, not by the file name
                // shown.
                sSQL = cFunct.GetSQLGridImportFile(ddlFileImport.SelectedValue.ToString().TrimEnd());
                cFunct = null;
                BindGridDataImport(sSQL);
            }
            
        }        

        /// <summary>
        /// Fills table DTGRIDIMPORT in DbConn's dataset from sql and shows it in gvDataImport. On a
        /// failed fill the grid is hidden and Session["dtDataImport"] is left as it was. On zero
        /// rows the grid is hidden and the Session entry is set to null. With rows, the grid is
        /// bound and the table is stored in Session.
        /// </summary>
        private void BindGridDataImport(string sql)
        {
            OpenDB();

            DataTable dt = new DataTable();
            ReportFlexAdapter RptAdap = new ReportFlexAdapter();

            // Set before DataBind so the first bind already pages at 100 rows.
            gvDataImport.PageSize = 100;

            // The adapter returns a success flag and writes the result into DbConn.dbDataSet, so
            // the table must be read from there by the same name passed here.
            if (RptAdap.FillDataSetForReport(ref DbConn, sql, "DTGRIDIMPORT"))
            {
                dt = DbConn.dbDataSet.Tables["DTGRIDIMPORT"];

            }
            else
            {
                dt = null;
            }

            if (dt == null)
            {
                RptAdap = null;
                CloseDB();

                pnlGrid.Visible = true;
                gvDataImport.Visible = false;
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    pnlGrid.Visible = true;
                    gvDataImport.Visible = true;
                    Session["dtDataImport"] = dt;
                    gvDataImport.DataSource = dt;
                    gvDataImport.DataBind();

                }
                else
                {
                    Session["dtDataImport"] = null;
                    pnlGrid.Visible = true;
                    gvDataImport.Visible = false;
                }
                RptAdap = null;
                CloseDB();


                // Runs whenever a table came back, even an empty one; divBtnDetail copies
                // pnlBtnDetail, so both detail button areas end up hidden, together with the
                // header buttons.
                pnlBtnDetail.Visible = false;
                DivBtnHeader.Visible = false;
                divBtnDetail.Visible = pnlBtnDetail.Visible;
            }


        }

        /// <summary>
        /// Same fill pattern as BindGridDataImport, but for DTGRIDREF bound into gvTableRef.
        /// Session["dtTableRef"] is written in every case: null on a failed fill, the empty table
        /// on zero rows, and the filled table otherwise. The visibility flags it sets are those of
        /// pnlGrid and gvDataImport.
        /// </summary>
        private void BindGridDataRef(string sql)
        {
            OpenDB();

            DataTable dt = new DataTable();
            ReportFlexAdapter RptAdap = new ReportFlexAdapter();

            if (RptAdap.FillDataSetForReport(ref DbConn, sql, "DTGRIDREF"))
            {
                dt = DbConn.dbDataSet.Tables["DTGRIDREF"];

            }
            else
            {
                dt = null;
            }

            if (dt == null)
            {
                Session["dtTableRef"] = dt;
                RptAdap = null;
                CloseDB();

                pnlGrid.Visible = true;
                gvDataImport.Visible = false;
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    pnlGrid.Visible = true;
                    gvDataImport.Visible = true;
                    Session["dtTableRef"] = dt;
                    gvTableRef.DataSource = dt;
                    gvTableRef.DataBind();

                }
                else
                {
                    Session["dtTableRef"] = dt;
                    pnlGrid.Visible = true;
                    gvDataImport.Visible = false;
                }
                RptAdap = null;
                CloseDB();
            }


        }

        /// <summary>
        /// Same fill pattern for DTGRIDREFPERM bound into gvTableRefPerm, with
        /// Session["dtTableRefPerm"] written in every case. When rows come back, no visibility flag
        /// is changed.
        /// </summary>
        private void BindGridDataRefPerm(string sql)
        {
            OpenDB();

            DataTable dt = new DataTable();
            ReportFlexAdapter RptAdap = new ReportFlexAdapter();

            if (RptAdap.FillDataSetForReport(ref DbConn, sql, "DTGRIDREFPERM"))
            {
                dt = DbConn.dbDataSet.Tables["DTGRIDREFPERM"];

            }
            else
            {
                dt = null;
            }

            if (dt == null)
            {
                Session["dtTableRefPerm"] = dt;
                RptAdap = null;
                CloseDB();

                pnlGrid.Visible = true;
                gvDataImport.Visible = false;
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    Session["dtTableRefPerm"] = dt;
                    gvTableRefPerm.DataSource = dt;
                    gvTableRefPerm.DataBind();

                }
                else
                {
                    Session["dtTableRefPerm"] = dt;
                    pnlGrid.Visible = true;
                    gvDataImport.Visible = false;
                }
                RptAdap = null;
                CloseDB();
            }
        }

        /// <summary>
        /// Rebuilds ddlFileImport for the template chosen in ddlTempIDProc. Each row becomes one
        /// item whose text is IMPFileName and whose value is TempTable. The list is cleared first,
        /// so it stays empty when no template exists or the query fails.
        /// </summary>
        private void FillDDLImportFile()
        {
            ddlFileImport.Items.Clear();

            OpenDB();

            csWebImportMod cFunct = new csWebImportMod();
            ReportFlexAdapter RptAdap = new ReportFlexAdapter();

            if (ddlTempIDProc.Items.Count > 0)
            {
                String strSQL = cFunct.GetSQLDDLImportFile(ddlTempIDProc.SelectedValue.ToString().TrimEnd());
                DataTable dt = new DataTable();

                if (RptAdap.FillDataSetForReport(ref DbConn, strSQL, "DTFIMPPROC"))
                {
                    dt = DbConn.dbDataSet.Tables["DTFIMPPROC"];
                    // Because the list was cleared above, row i always lands at item index i,
                    // which lets the next lines address the new item by i.
                    int i = 0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        ddlFileImport.Items.Add(dr["IMPFileName"].ToString().TrimEnd());
                        ddlFileImport.Items[i].Text = dr["IMPFileName"].ToString().TrimEnd();
                        ddlFileImport.Items[i].Value = dr["TempTable"].ToString().TrimEnd();
                        i++;
                    }
                }
                dt.Dispose();
            }

            RptAdap = null;
            cFunct = null;

            CloseDB();
        }

        /// <summary>
        /// Loads a saved CSV or TXT file into a working table named from the session user id and
        /// the original file name. It refuses when IMPFLLOG marks that table as processed.
        /// Otherwise it drops the table, deletes the old log row, runs the load SQL and writes a
        /// new file status. It returns true only when both the load and the status update succeed,
        /// and false on an exception or on either update failing.
        /// </summary>
        private bool UploadCSVTXTFile(string filenamepath, string orifilename, string filenamesave)
        {

            string sConstring = ConvertUtil.ConvertObjToStr(System.Configuration.ConfigurationManager.AppSettings["ExcelConStr"]);
            string sConstring1 = sConstring;
            // Shows the posted file's client-side name; the catch block below clears it again when
            // the load throws.
            litFileName.Text = FileImport.Value.ToString();

            sConstring = sConstring.Replace("###", filenamepath);
            // Convert.ToInt32 throws on a non-numeric worksheet value, and this happens before the
            // try block, so such an error is not caught here.
            int iWorksheet = Convert.ToInt32(ddlWS.SelectedValue.ToString().TrimEnd());
            string CompCode = "";
            bool result = false;

            CompCode = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // Example with user "abc" and file "Jan OT-1 (v2).csv": the name starts as
            // "IMPFL_ABC_Jan OT-1 (v2).csv", loses ".csv", then the spaces, the dash and the
            // brackets, and ends as "IMPFL_ABC_JanOT1v2". Only the .csv spellings below are
            // stripped as a whole, so "data.txt" just loses its dot and becomes "datatxt".
            string TempTable = "IMPFL_" + CompCode + "_" + orifilename;
            TempTable = TempTable.Replace(".csv", "");
            TempTable = TempTable.Replace(".Csv", "");
            TempTable = TempTable.Replace(".CSV", "");
            TempTable = TempTable.Replace(" ", "");
            TempTable = TempTable.Replace("  ", "");
            TempTable = TempTable.Replace("-", "");
            TempTable = TempTable.Replace(".", "");
            TempTable = TempTable.Replace("(", "");
            TempTable = TempTable.Replace(")", "");
            TempTable = TempTable.Replace("]", "");
            TempTable = TempTable.Replace("[", "");
            TempTable = TempTable.Replace("'", "");
            TempTable = TempTable.Replace(";", "");
            // Keeps letters, digits and _ @ $ # only. Names that differ only in removed characters
            // map to the same table, so "a-b.csv" and "ab.csv" share one working table and one log
            // row.
            TempTable = new string(TempTable.Where(c => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '$' || c == '#').ToArray());

            string strQuery = "";
            OpenDB();
            ReportFlexAdapter RptAdap = new ReportFlexAdapter();

            // Any answer other than "T", including the 'F' default from isnull, lets the upload
            // continue.
            string chkProcess = RptAdap.DlookUpStr(ref DbConn, "isnull(IsProcess,'F')", "IMPFLLOG", "TempTable='" + TempTable + "'");
            if (chkProcess == "T")
            {
                RptAdap = null;
                CloseDB();
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "File " + orifilename + " already uploaded and processed.");
                return false;
            }

            // Removes filenamesave when it follows a //, / or \ separator, so whichever separator
            // the path uses is handled; a path without that segment is left unchanged.
            filenamepath = filenamepath.Replace("//" + filenamesave, "");
            filenamepath = filenamepath.Replace("/" + filenamesave, "");
            filenamepath = filenamepath.Replace("\\" + filenamesave, "");

            csWebImportMod cFunct = new csWebImportMod();

            try
            {
                // The SQL is built inside the try block, so errors from building it are reported
                // through the catch message as well.
                strQuery = cFunct.GetSQLCSVTXT(iWorksheet, TempTable, filenamepath, filenamesave, ddlTempIDProc.SelectedValue.ToString().TrimEnd(), CompCode);
                // The results of the drop and the delete are overwritten by the load's result, so
                // only the load decides whether the file status is written.
                result = RptAdap.UpdateQuery2(ref DbConn, "Drop table " + TempTable);
                result = RptAdap.UpdateQuery2(ref DbConn, "Delete from IMPFLLOG where TempTable= '" + TempTable + "'");
                result = RptAdap.UpdateQuery2(ref DbConn, strQuery);

                // The status row is written only after the data load succeeded, so IMPFLLOG never
                // records a file whose table load returned false.
                if (result == true)
                {
                    //update file status
                    strQuery = cFunct.GetSQLFileStatus(TempTable, orifilename, ddlTempIDProc.SelectedValue.ToString().TrimEnd(), CompCode);
                    result = RptAdap.UpdateQuery2(ref DbConn, strQuery);

                    if (result == true)
                    {
                        RptAdap = null;
                        cFunct = null;

                        CloseDB();
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Successful upload file " + orifilename + " ");
                        return true;
                    }

                    

                }
            }

            catch (Exception ex)
            {
                RptAdap = null;
                cFunct = null;

                CloseDB();
                litFileName.Text = "";
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please check excel import file. " + ex.Message);
                return false;
            }

            finally
            {
                // Runs on every exit from the try or catch block, including after the return
                // statements above.
                RptAdap = null;
                cFunct = null;

                CloseDB();

            }


            // Reached when the load or the status update returned false, so the value returned
            // here is false.
            return result;


        }

        private void UploadTXTFile()
        {
         
           

        }
        
        #endregion

        #region "GetFileName"

        /// <summary>
        /// Keeps the part of the client file name after the last backslash and then strips every \
        /// and /. For example, "C:\data\Jan.csv" becomes "\Jan.csv" and then "Jan.csv". With no
        /// backslash, the whole name is kept with its slashes removed, so "dir/Jan.csv" becomes
        /// "dirJan.csv".
        /// </summary>
        private string GetFileName(System.Web.HttpPostedFile file)
        {
            int iOutput = 0;
            int iIndex = 0;


            string sFile = file.FileName;
            do
            {
                // The search starts one past the last hit, so each pass moves forward and the loop
                // ends when IndexOf returns -1.
                iOutput = sFile.IndexOf("\\", iIndex + 1);
                if (iOutput >= 0)
                    iIndex = iOutput;
            } while (iOutput >= 0);

            sFile = sFile.Substring(iIndex, sFile.Length - iIndex);

            if (sFile.Contains("\\") || sFile.Contains("/"))
            {
                sFile = sFile.Replace("\\", "");
                sFile = sFile.Replace("/", "");
            }

            return sFile;
        }

        #endregion

        #region "Event"

        protected void btnCancelConfirm_Click(object sender, EventArgs e)
        {
            // IsProcessImport is set to "0" while the period dialog is open and back to "1" by
            // either of its buttons.
            Session["IsProcessImport"] = "1";
            divPeriodConfirm.Visible = false;
        }

        protected void btnOKConfirm_Click(object sender, EventArgs e)
        {
            Session["IsProcessImport"] = "1";
            // Only the label text and the cycle in impt_session keep the choice; the period value
            // itself is not stored in Session here.
            lblPeriodInfo.Text = "  - Period : " + txtPeriod.Text.TrimEnd() + "   Cycle : " + ddlCycle.SelectedValue.ToString().TrimEnd();
            divPeriodConfirm.Visible = false;

            Session["impt_session"] = ddlCycle.SelectedValue.ToString().TrimEnd();
        }

        /// <summary>
        /// Opens the period dialog and marks the import process as pending with "0".
        /// </summary>
        protected void btnLockPeriod_Click(object sender, EventArgs e)
        {
            Session["IsProcessImport"] = "0";
            divPeriodConfirm.Visible = true;
        }

        protected void btnOKConfirm2_Click(object sender, EventArgs e)
        {
            Session["IsProcessImport"] = "1";
            // The period and cycle must be stored before Response.Redirect, because the redirect
            // ends the current response and PayrollTransfer.aspx reads them from Session.
            Session["PERIODIMPORTPROC"] = txtPeriod2.Text.TrimEnd();
            Session["CYCLEIMPORTPROC"] = ddlCycle2.SelectedValue.TrimEnd();
            divPeriodConfirm2.Visible = false;

            Response.Redirect("../Payroll/PayrollTransfer.aspx");
        }

        protected void btnCancelConfirm2_Click(object sender, EventArgs e)
        {
            divPeriodConfirm2.Visible = false;
        }
        /// <summary>
        /// Handles the upload button. After the guards, it saves the file under ../Upload/AddOn/
        /// and checks its extension against DDLFormat, where 1 is Excel, 2 is CSV and 3 is TXT. It
        /// then sends the file to the Excel or the CSV/TXT loader, and on CSV/TXT success it
        /// refreshes the file list and grid.
        /// </summary>
        protected void btnUploadFile_Click(object sender, EventArgs e)
        {
			string EPayrollUpload = (ConfigurationManager.AppSettings["EPayrollUpload"] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["EPayrollUpload"].ToString())) ? ConfigurationManager.AppSettings["EPayrollUpload"].ToString().Trim() : "";
            string filenameSave = "";
            string uploaduri = "";
            string FileName = "";
            string filenamePath = "";
            bool Result = false;
            System.Web.HttpPostedFile file = FileImport.PostedFile;

            // FileName is empty when the form was posted without a chosen file.
            if(file.FileName=="")
            {            
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "There is no files");
            }
            else
            {
                
    
                string LockPeriod = "";
                string ImportType = "";
                string CompCode = "";
                
                CompCode = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper();
                LockPeriod = ((LoginToken)Session["LoginToken"]).Period.ToUpper();
                ImportType = DDLType.SelectedItem.Value.ToString().TrimEnd();
                CompCode = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper();
                int iCheckPeriod = 0;
                
                csWebImportMod cFunct = new csWebImportMod();
                
                // EMPLOYEE and CAREER run no period check. OT, PAYROLL, INCENTIVES, ALLOWANCE and
                // DYNAMICPAYROLL each stop the upload when GetCheckPeriod sets iCheckPeriod to 1.
                if (ImportType == "EMPLOYEE")
                {
                                         
                }
                else if (ImportType == "OT")
                {
                  
                    OpenDB();
                    // iCheckPeriod starts at 0 and is set through ref, so only a value of 1 from
                    // GetCheckPeriod blocks the upload; any other value continues.
                    cFunct.GetCheckPeriod(ref DbConn, ref iCheckPeriod);
                    if (iCheckPeriod == 1)
                    { errormessage = "Payroll Period of " + LockPeriod + " has been closed / locked. Not allowed to perform this operation."; cFunct = null; Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, errormessage); CloseDB(); return; }
                    CloseDB();
                
                }
                else if (ImportType == "CAREER")
                {
                }
                else if (ImportType == "PAYROLL")
                {
                    
                    OpenDB();
                    cFunct.GetCheckPeriod(ref DbConn, ref iCheckPeriod);
                    if (iCheckPeriod == 1)
                    { errormessage = "Payroll Period of " + LockPeriod + " has been closed / locked. Not allowed to perform this operation."; cFunct = null; Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, errormessage); CloseDB(); return; }
                    CloseDB();

                }
                else if (ImportType == "INCENTIVES")
                {
                    OpenDB();
                    cFunct.GetCheckPeriod(ref DbConn, ref iCheckPeriod);
                    if (iCheckPeriod == 1)
                    { errormessage = "Payroll Period of " + LockPeriod + " has been closed / locked. Not allowed to perform this operation."; cFunct = null; Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, errormessage); CloseDB(); return; }
                    CloseDB();
                }
                else if (ImportType == "ALLOWANCE")
                {
                    OpenDB();
                    cFunct.GetCheckPeriod(ref DbConn, ref iCheckPeriod);
                    if (iCheckPeriod == 1)
                    { errormessage = "Payroll Period of " + LockPeriod + " has been closed / locked. Not allowed to perform this operation."; cFunct = null; Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, errormessage); CloseDB(); return; }
                    CloseDB();
                }
                else if (ImportType == "DYNAMICPAYROLL")
                {
                    OpenDB();
                    cFunct.GetCheckPeriod(ref DbConn, ref iCheckPeriod);
                    if (iCheckPeriod == 1)
                    { errormessage = "Payroll Period of " + LockPeriod + " has been closed / locked. Not allowed to perform this operation."; cFunct = null; Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, errormessage); CloseDB();  return; }
                    CloseDB();
                }

                // The progress list is cleared at the start of each upload, so it only ever shows
                // the current attempt.
                DropDownList1.Items.Clear();
                DropDownList1.Items.Add("START PROCESS");
                DropDownList1.Items[DropDownList1.Items.Count - 1].Text = "START PROCESS";
                DropDownList1.Items[DropDownList1.Items.Count - 1].Value = "START PROCESS";
                string filename = "";
                if (file.FileName != "")
                {
                    DropDownList1.Items.Add("Ori File name : " + file.FileName);
                    DropDownList1.Items[DropDownList1.Items.Count - 1].Text = "Ori File name : " + file.FileName;
                    DropDownList1.Items[DropDownList1.Items.Count - 1].Value = "Ori File name : " + file.FileName;
                    FileName = GetFileName(file);

                    ReportFlexAdapter RptAdapChk = new ReportFlexAdapter();
                    OpenDB();

                    // Single quotes in the name are doubled for the SQL literal, so "Jan's.csv" is
                    // matched as 'Jan''s.csv'. A returned value equal to the trimmed name means a
                    // matching row exists.
                    string TestFile = RptAdapChk.DlookUpStr2(ref DbConn, "RTRIM(DOC_NAME)", "TIMECARD", "RTRIM(DOC_NAME)='" + FileName.TrimEnd().Replace("'", "''") + "'");
                    if (TestFile == FileName.TrimEnd()) { Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "File already import into TIMECARD. Please remove first."); return; }

                    TestFile = RptAdapChk.DlookUpStr2(ref DbConn, "RTRIM(DOCNAME)", "TABLE_REFPERM", "RTRIM(DOCNAME)='" + FileName.TrimEnd().Replace("'", "''") + "'");
                    if (TestFile == FileName.TrimEnd()) { Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "File already import into Allowance table. Please remove first."); return; }

                    // Log rows with StatusFile DELETED are ignored, so a file removed through
                    // btnRemove can be uploaded again under the same name.
                    TestFile = RptAdapChk.DlookUpStr2(ref DbConn, "RTRIM(IMPFileName)", "IMPFLLOG", "isnull(StatusFile,space(0)) <> 'DELETED' and RTRIM(IMPFileName)='" + FileName.TrimEnd().Replace("'", "''") + "'");
                    if (TestFile == FileName.TrimEnd()) { Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "File already uploaded. Please remove first."); return; }

                    CloseDB();

                    DropDownList1.Items.Add("Get File name : " + FileName);
                    DropDownList1.Items[DropDownList1.Items.Count - 1].Text = "Get File name : " + FileName;
                    DropDownList1.Items[DropDownList1.Items.Count - 1].Value = "Get File name : " + FileName;
                    filenameSave = FileName;
                    filename = FileName;

                    // Every branch saves under ../Upload/AddOn/. Dashes are removed from the save
                    // name (filename) but not from FileName. For example, "Jan-OT.csv" is saved as
                    // "../Upload/AddOn/JanOT.csv". Under an excel content type, dashes are removed
                    // only for the .CSV, .csv and .Csv spellings, so "Pay-1.xlsx" keeps its dash.
                    if (file.ContentType.IndexOf("excel") >= 0)
                    {
                        FileName = "../Upload/AddOn/" + FileName;
                        uploaduri = "../Upload/AddOn/";
                        filename = FileName;
                        DropDownList1.Items.Add("Get File Save name : " + FileName);
                        DropDownList1.Items[DropDownList1.Items.Count - 1].Text = "Get Save File name : " + FileName;
                        DropDownList1.Items[DropDownList1.Items.Count - 1].Value = "Get Save File name : " + FileName;

                        if (FileName.Contains(".CSV"))
                        {
                            filename = filename.Replace("-", "");
                        }
                        if (FileName.Contains(".csv"))
                        {
                            filename = filename.Replace("-", "");
                        }
                        if (FileName.Contains(".Csv"))
                        {
                            filename = filename.Replace("-", "");
                        }
                    }
                    else if (file.ContentType.IndexOf("word") >= 0)
                    {
                        FileName = "../Upload/AddOn/" + FileName;
                        uploaduri = "../Upload/AddOn/";
                        filename = FileName;
                        filename = filename.Replace("-", "");
                    }
                    else
                    {
                        FileName = "../Upload/AddOn/" + FileName;
                        uploaduri = "../Upload/AddOn/";
                        filename = FileName;
                        filename = filename.Replace("-", "");
                    }
                    DropDownList1.Items.Add("Process File Save name : " + Server.MapPath(filename));
                    DropDownList1.Items[DropDownList1.Items.Count - 1].Text = "Process Save File name : " + Server.MapPath(filename);
                    DropDownList1.Items[DropDownList1.Items.Count - 1].Value = "Process Save File name : " + Server.MapPath(filename);

                    string sFormatChk = DDLFormat.SelectedValue.ToString().TrimEnd();
                    string sExtChk = Path.GetExtension(filename).ToUpper();
                    // The extension is uppercased, so case is ignored. Format 1 accepts any
                    // extension starting with .XLS (.xls, .xlsx, .xlsm), while formats 2 and 3
                    // need exactly .CSV or .TXT. The check runs before SaveAs, so a file that
                    // doesn't match is never written.
                    if (!((sFormatChk == "1" && sExtChk.StartsWith(".XLS")) || (sFormatChk == "2" && sExtChk == ".CSV") || (sFormatChk == "3" && sExtChk == ".TXT")))
                    {
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "Invalid file type.");
                        return;
                    }

                    file.SaveAs(Server.MapPath(filename));

                    // From here on, FileName holds the physical path used by the Excel loader, and
                    // filenamePath is derived from it for the CSV/TXT loader.
                    FileName = Server.MapPath(filename);
                    filenamePath = FileName;
                    filenamePath = filenamePath.Replace("\\" + filename, "");
                    filenamePath = filenamePath.Replace("//" + filename, "");
                    filenamePath = filenamePath.Replace("/" + filename, "");


                }

                if (FileName == "")
                {
                    return;
                }

                // When no template exists in DDLTempID, the saved file is left on disk and nothing
                // is loaded.
                if (DDLTempID.Items.Count > 0)
                {
                    if (DDLFormat.SelectedValue.ToString().TrimEnd() == "1")
                    {

                        // Contains is applied to the whole uppercased physical path, so it repeats
                        // the extension check above in a looser form.
                        if (!FileName.ToUpper().Contains(".XLS"))
                        {
                            Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "Invalid excel file.");
                            return;
                        }
                        DropDownList1.Items.Add("Start Upload");
                        DropDownList1.Items[DropDownList1.Items.Count - 1].Text = "Start Upload";
                        DropDownList1.Items[DropDownList1.Items.Count - 1].Value = "Start Upload";

                        // Receives the physical path and the client-side name; the client-side
                        // name is what UploadExcelFile later searches for in ddlFileImport.
                        UploadExcelFile(FileName, filenameSave);
                        DropDownList1.Items.Add("End Upload");
                        DropDownList1.Items[DropDownList1.Items.Count - 1].Text = "End Upload";
                        DropDownList1.Items[DropDownList1.Items.Count - 1].Value = "End Upload";
                    }
                    else if (DDLFormat.SelectedValue.ToString().TrimEnd() == "2")
                    {
                        if (!FileName.ToUpper().Contains(".CSV"))
                        {
                            Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "Invalid csv file.");
                            return;
                        }

                        filename = filename.Replace("Upload/Word/", "");
                        filename = filename.Replace("Upload//Word//", "");
                        filename = filename.Replace("Upload/Excel/", "");
                        filename = filename.Replace("Upload//Excel//", "");
                        filename = filename.Replace("Upload/Other/", "");
                        filename = filename.Replace("Upload//Other//", "");
                        
                        // Arguments map to (filenamepath, orifilename, filenamesave), so the
                        // client-side name drives the working table name and duplicate check,
                        // while the relative saved name is stripped from the path.
                        Result=UploadCSVTXTFile(filenamePath, filenameSave, filename);

                        String str1 = DDLTempID.SelectedValue.ToString().TrimEnd();
                        if (Result == true)
                        {
                            FillDDLImportFile();
                            // As in UploadExcelFile, a name missing from the rebuilt list clears
                            // the selection before the grid SQL is built.
                            ddlFileImport.SelectedIndex = ddlFileImport.Items.IndexOf(ddlFileImport.Items.FindByText(filenameSave));
                            csWebImportMod cFunct2 = new csWebImportMod();
                            string sSQL = "";
                            sSQL = cFunct2.GetSQLGridImportFile(ddlFileImport.SelectedValue.ToString().TrimEnd());
                            cFunct2 = null;
                            BindGridDataImport(sSQL);   
                        }
                    }
                    else if (DDLFormat.SelectedValue.ToString().TrimEnd() == "3")
                    {
                        if (!FileName.ToUpper().Contains(".TXT"))
                        {
                            Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "Invalid Text file.");
                            return;
                        }

                        filename = filename.Replace("Upload/Word/", "");
                        filename = filename.Replace("Upload//Word//", "");
                        filename = filename.Replace("Upload/Excel/", "");
                        filename = filename.Replace("Upload//Excel//", "");
                        filename = filename.Replace("Upload/Other/", "");
                        filename = filename.Replace("Upload//Other//", "");

                        // Uses the same loader as CSV, so a TXT file's working table name keeps
                        // the letters "txt" after its dot is removed.
                        Result = UploadCSVTXTFile(filenamePath, filenameSave, filename);

                        String str1 = DDLTempID.SelectedValue.ToString().TrimEnd();
                        if (Result == true)
                        {
                            FillDDLImportFile();
                            ddlFileImport.SelectedIndex = ddlFileImport.Items.IndexOf(ddlFileImport.Items.FindByText(filenameSave));
                            csWebImportMod cFunct2 = new csWebImportMod();
                            string sSQL = "";
                            sSQL = cFunct2.GetSQLGridImportFile(ddlFileImport.SelectedValue.ToString().TrimEnd());
                            cFunct2 = null;
                            BindGridDataImport(sSQL);
                        }
                    }           
                }
            }
        }
        
        /// <summary>
        /// Switches to view 6 and highlights this button. It loads the distinct TSCODE values for
        /// the chosen category into Session["dtTSCODE"], then runs the category change handler
        /// directly so the dependent controls refresh. The category value has its quotes doubled
        /// for the SQL literal.
        /// </summary>
        protected void btnMapCode_Click(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 6;
            btnMapCode.BackColor = System.Drawing.Color.Brown;
            btnMapCode.ForeColor = System.Drawing.Color.White;
            btnImportFile.BackColor = System.Drawing.Color.Transparent;
            btnImportFile.ForeColor = System.Drawing.Color.Black;
            btnTemplate.BackColor = System.Drawing.Color.Transparent;
            btnTemplate.ForeColor = System.Drawing.Color.Black;
            btnTblRef.BackColor = System.Drawing.Color.Transparent;
            btnTblRef.ForeColor = System.Drawing.Color.Black;
            btnTblRefPerm.BackColor = System.Drawing.Color.Transparent;
            btnTblRefPerm.ForeColor = System.Drawing.Color.Black;
            btnTimeCard.BackColor = System.Drawing.Color.Transparent;
            btnTimeCard.ForeColor = System.Drawing.Color.Black;
            btnLog.BackColor = System.Drawing.Color.Transparent;
            btnLog.ForeColor = System.Drawing.Color.Black;

            OpenDB();

            ReportFlexAdapter RptAdap = new ReportFlexAdapter();

            RptAdap.FillDataSetForReport(ref DbConn, "Select distinct TSCODE from PSMAPCODE Where CategoryCode='" + ddlCategoryCode.SelectedValue.ToString().TrimEnd().Replace("'", "''") + "' ", "TBLDDLCODE");
            Session["dtTSCODE"] = DbConn.dbDataSet.Tables["TBLDDLCODE"];
            CloseDB();

            ddlCategoryCode_SelectedIndexChanged(ddlCategoryCode, null);
            
        }

        /// <summary>
        /// Deletes the selected imported file through DeleteImportFile, using the template id and
        /// the file's working table value. On success it rebuilds the list, selects its first entry
        /// and rebinds the grid. When the list becomes empty, the grid query still uses the deleted
        /// file's table value.
        /// </summary>
        protected void btnRemove_Click(object sender, EventArgs e)
        {
            string sTempIDProc = "";
            string sFileSave = "";
            bool blnDelFile = false;

            
            if (ddlTempIDProc.Items.Count > 0)
            {
                sTempIDProc = ddlTempIDProc.SelectedValue.ToString().TrimEnd();
            }
            if (ddlFileImport.Items.Count > 0)
            {
                sFileSave = ddlFileImport.SelectedValue.ToString().TrimEnd();
            }
            else
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "There is no files");
                return;
            }

            if (ddlFileImport.Items.Count > 0)
            {
                OpenDB();

                csWebImportMod cFunct = new csWebImportMod();
                // DeleteImportFile receives the connection opened just above; BindGridDataImport
                // later opens and closes DbConn itself.
                blnDelFile = cFunct.DeleteImportFile(ref DbConn, sTempIDProc, sFileSave);
                if (blnDelFile == true)
                {
                    FillDDLImportFile();
                    if (ddlFileImport.Items.Count > 0)
                    {
                        ddlFileImport.SelectedIndex = 0;
                        sFileSave = ddlFileImport.SelectedValue.ToString().TrimEnd();
                    }                    
                    string sSQL = "";
                    sSQL = cFunct.GetSQLGridImportFile(sFileSave);
                    BindGridDataImport(sSQL);
                    Lorrerex.WebUtil.MsgBox.DeletSuccess(this.Page); 
                }
                else
                {
                    cFunct = null;
                    CloseDB();
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Delete file failure.");
                }

                cFunct = null;
                CloseDB();
            }
            else
            {
                
                DataTable dt = new DataTable();
                dt = null;
                Session["dtDataImport"] = dt;
                gvDataImport.DataSource = dt;
                gvDataImport.DataBind();
            }

        }

        protected void btnTblRefImport_Click(object sender, EventArgs e)
        {   
            
        }

        protected void DDLTempIDProc_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Copies the index rather than the value, so the two template lists stay in step only
            // while they hold the same templates in the same order.
            DDLTempID.SelectedIndex = ddlTempIDProc.SelectedIndex;
            FillDDLImportFile();
            csWebImportMod cFunct = new csWebImportMod();
            string sSQL = "";
            sSQL = cFunct.GetSQLGridImportFile(ddlFileImport.SelectedValue.ToString().TrimEnd());
            cFunct = null;
            BindGridDataImport(sSQL);
            RefreshAndGetData();
            gvImportDetailDataBind();
            // Visible for OT and for any type containing PAYROLL, which covers both PAYROLL and
            // DYNAMICPAYROLL; the box is checked whenever it is shown and unchecked when hidden.
            this.chkProcess.Visible = (DDLType.SelectedValue.ToString().TrimEnd() == "OT") || (DDLType.SelectedValue.ToString().TrimEnd().Contains("PAYROLL"));
            chkTC.Visible = this.chkProcess.Visible;
            this.chkProcess.Checked = this.chkProcess.Visible;
        }

        protected void ddlFileImport_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the list is empty or nothing is selected, and the grid is
            // then cleared and hidden instead of queried.
            if (ddlFileImport.SelectedIndex >= 0)
            {
                csWebImportMod cFunct = new csWebImportMod();
                string sSQL = "";

                sSQL = cFunct.GetSQLGridImportFile(ddlFileImport.SelectedValue.ToString().TrimEnd());
                cFunct = null;
                BindGridDataImport(sSQL);
            }
            else 
            {
                gvDataImport.DataSource = null;
                gvDataImport.DataBind();
                gvDataImport.Visible = false;
            }

        }

        protected void btnTblRef_Click(object sender, EventArgs e)
        {
            // Replaces the MultiView with an inline frame showing TableRef.aspx and highlights
            // this button while resetting the other tab buttons.
            MultiView1.Visible = false;
            framecustom.Visible = true;
            framecustom.Attributes.Add("style", "display:block; border:none;");
            framecustom.Attributes.Add("src", "../ImportModule/TableRef.aspx");
            btnTblRef.BackColor = System.Drawing.Color.Brown;
            btnTblRef.ForeColor = System.Drawing.Color.White;
            btnTblRefPerm.BackColor = System.Drawing.Color.Transparent;
            btnTblRefPerm.ForeColor = System.Drawing.Color.Black;
            btnImportFile.BackColor = System.Drawing.Color.Transparent;
            btnImportFile.ForeColor = System.Drawing.Color.Black;
            btnTemplate.BackColor = System.Drawing.Color.Transparent;
            btnTemplate.ForeColor = System.Drawing.Color.Black;
            btnLog.BackColor = System.Drawing.Color.Transparent;
            btnLog.ForeColor = System.Drawing.Color.Black;
            btnTimeCard.BackColor = System.Drawing.Color.Transparent;
            btnTimeCard.ForeColor = System.Drawing.Color.Black;
            btnMapCode.BackColor = System.Drawing.Color.Transparent;
            btnMapCode.ForeColor = System.Drawing.Color.Black;
        }
        #endregion
    }
}
