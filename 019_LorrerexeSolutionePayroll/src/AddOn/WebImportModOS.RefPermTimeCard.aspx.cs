/*
 * Code-behind handlers for two editable lists on an import page: time-card rows (TIMECARD) and
 * permanent allowance references (TABLE_REFPERM), each tied to a document chosen in a dropdown.
 * Edit and process buttons first refuse when the dropdown is empty, then ask
 * csWebImportMod.GetCheckPeriod whether the payroll period is locked before anything changes.
 * hfProcess holds "NEW" for an insert or another value for an edit of the row whose key sits in
 * hfCurrentID or hfCurrentIDPerm. The pagemode methods switch buttons and panels between BROWSE
 * and editing, Populate methods fill the form, and save handlers write through ReportFlexAdapter,
 * rebind the grid and reset hfProcess. Each database step is wrapped in OpenDB and CloseDB on the
 * shared DbConn.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Web.Security;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using System.Web.UI.WebControls.Expressions;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Pushes the selected reference document into payroll once the period is open. The period
        /// text from the session LoginToken is used only to build the lock message. The success
        /// prompt is shown as soon as ReProcessTableRefAlw returns, because no result is read from
        /// that call.
        /// </summary>
        protected void btnProcessPayrollPerm_Click(object sender, EventArgs e)
        {
            // Checking the item count first keeps SelectedItem from being read on an empty list,
            // where it would be null.
            if (ddlFileImportViewPerm.Items.Count == 0)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "There is no files");
                return;
            }
            else
            {
                int IChkPeriod = 0;
                OpenDB();

                string strrunperiod = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.TrimEnd().ToUpper();
                Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod objchkPeriod = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
                // GetCheckPeriod fills IChkPeriod by reference. Only the value 1 blocks the
                // operation, and any other value, including the initial 0, lets it go on.
                objchkPeriod.GetCheckPeriod(ref DbConn, ref IChkPeriod);
                CloseDB();
                if (IChkPeriod == 1)
                {
                    OpenDB();
                    string StrrtnMsg = "Payroll Period of " + strrunperiod.ToString() + " has been closed / locked. Not allowed to perform this operation.";
                    objchkPeriod = null;
                    CloseDB();
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, StrrtnMsg);
                    return;
                }
                else
                {
                    OpenDB();
                    // The document is identified by the selected item's display text with trailing
                    // spaces removed, not by the item's value.
                    objchkPeriod.ReProcessTableRefAlw(ref  DbConn, ddlFileImportViewPerm.SelectedItem.Text.ToString().TrimEnd());
                    CloseDB();
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Process to payroll was completed successfully.");
                }
            }

          
        }
        
        /// <summary>
        /// Deletes nothing itself. It reveals the DivRemoveDoc panel and records "RemoveTC" in
        /// hfRemove, so the pending removal is marked as the time-card one.
        /// </summary>
        protected void btnRemoveTimeCard_Click(object sender, EventArgs e)
        {
            if (ddlDocTimeCard.Items.Count == 0)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "There is no files");
                return;
            }
            else
            {
                DivRemoveDoc.Visible = true;
                hfRemove.Value = "RemoveTC";
            }

        }

        /// <summary>
        /// Hides MultiView1 and shows the framecustom element loaded with
        /// ../ImportModule/TimeCard.aspx instead. It then highlights the time card button in brown
        /// on white and returns the six other tab buttons to transparent on black.
        /// </summary>
        protected void btnTimeCard_Click(object sender, EventArgs e)
        {
            MultiView1.Visible = false;
            framecustom.Visible = true;
            framecustom.Attributes.Add("style", "display:block; border:none;");
            framecustom.Attributes.Add("src", "../ImportModule/TimeCard.aspx");

            btnTimeCard.BackColor = System.Drawing.Color.Brown;
            btnTimeCard.ForeColor = System.Drawing.Color.White;
            btnLog.BackColor = System.Drawing.Color.Transparent;
            btnLog.ForeColor = System.Drawing.Color.Black;
            btnImportFile.BackColor = System.Drawing.Color.Transparent;
            btnImportFile.ForeColor = System.Drawing.Color.Black;
            btnTemplate.BackColor = System.Drawing.Color.Transparent;
            btnTemplate.ForeColor = System.Drawing.Color.Black;
            btnTblRef.BackColor = System.Drawing.Color.Transparent;
            btnTblRef.ForeColor = System.Drawing.Color.Black;
            btnTblRefPerm.BackColor = System.Drawing.Color.Transparent;
            btnTblRefPerm.ForeColor = System.Drawing.Color.Black;
            btnMapCode.BackColor = System.Drawing.Color.Transparent;
            btnMapCode.ForeColor = System.Drawing.Color.Black;
        }


        /// <summary>
        /// resettc runs first so the editing state is cleared before the grid shows another
        /// document. When the list has emptied, the cached "dtTimeCard" session table and the grid
        /// are cleared.
        /// </summary>
        protected void ddlDocTimeCard_SelectedIndexChanged(object sender, EventArgs e)
        {
            resettc();
            if (ddlDocTimeCard.Items.Count > 0)
            {
                BindgvTimeCard();
            }
            else
            {
                Session["dtTimeCard"] = null;
                gvTimeCard.DataSource = null;
                gvTimeCard.DataBind();

                // The count guard avoids an out-of-range error when the grid has fewer than three
                // columns; when it exists, column index 2 is hidden.
                if (gvTimeCard.Columns.Count > 2)
                {
                    gvTimeCard.Columns[2].Visible = false;
                }
            }
        }
        /// <summary>
        /// When nothing has bound gvImportDtl during the request, the grid is rebound from the
        /// "dtImportDtl" session table. The as-cast yields null when that entry is missing or is
        /// not a DataTable, which binds an empty grid.
        /// </summary>
        protected void Page_UnLoad(object sender, EventArgs e)
        {
            if (gvImportDtl.DataSource == null)
            {
                gvImportDtl.DataSource = Session["dtImportDtl"] as System.Data.DataTable;
                gvImportDtl.DataBind();
            }
        }
        #region " **** REFERENCE PERM. **** "
        /// <summary>
        /// Fills the permanent reference editor. For an edit it loads the TABLE_REFPERM row whose
        /// ID is in hfCurrentIDPerm; for "NEW" it clears the fields, sets the date to now and
        /// selects the first rate type. TryParse leaves permId at 0 when the hidden text is not a
        /// number, so the query then asks for ID 0.
        /// </summary>
        protected void PopulateRP()
        {
            if (hfProcess.Value.ToString() != "NEW")
            {
                String getid = "";
                getid = hfCurrentIDPerm.Value.ToString().TrimEnd();
                int permId;
                int.TryParse(getid, out permId);
                OpenDB();
                Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter adap = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();
                // The adapter loads the rows into DbConn.dbDataSet under the name
                // "TABLE_REFPERMEDIT", which is the name read back on the next lines.
                adap.FillDataSetForReport(ref DbConn, "Select * from TABLE_REFPERM Where ID=" + permId, "TABLE_REFPERMEDIT");
                System.Data.DataTable dt = new DataTable();
                dt = DbConn.dbDataSet.Tables["TABLE_REFPERMEDIT"];
                // With no matching row the loop does not run and the fields keep their previous
                // values; with several rows the last one wins.
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    txtWSPerm.Text = row["WORKING_STORE"].ToString();
                    txtEmpNoPerm.Text = row["EMP_NO"].ToString();
                    wdcTransDatePerm.Value = Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(row["TRANS_DATE"]);
                    txtPayCodePerm.Enabled = true;
                    txtEmpNoPerm.Enabled = true;
                    txtEEAmtPerm.Enabled = true;
                    txtPayCodePerm.Text = row["FIELD"].ToString();
                    txtEEAmtPerm.Text = row["VALUE_EE"].ToString();
                    txtFreqPerm.Text = row["FREQUENCY"].ToString();
                    ddlRTPermEdit.Enabled = true;
                    // FindByValue gives null when the stored rate type is not among the items, and
                    // IndexOf then returns -1, so no matching item is selected.
                    ddlRTPermEdit.SelectedIndex = ddlRTPermEdit.Items.IndexOf(ddlRTPermEdit.Items.FindByValue(row["RATETYPE"].ToString().TrimEnd()));
                }
                dt = null;
                adap = null;
                CloseDB();
            }else
            {
                txtWSPerm.Text = "";
                txtEmpNoPerm.Text = "";
                wdcTransDatePerm.Value = DateTime.Now;
                txtPayCodePerm.Enabled = true;
                txtEmpNoPerm.Enabled = true;
                txtEEAmtPerm.Enabled = true;
                txtPayCodePerm.Text = "";
                txtEEAmtPerm.Text = "";
                txtFreqPerm.Text = "";
                ddlRTPermEdit.Enabled = true;
                ddlRTPermEdit.SelectedIndex=0;
            }

        }
        #endregion

        #region "**** TIME CARD ****"
        /// <summary>
        /// Mirrors PopulateRP for time cards. It reads the TIMECARD row whose RUNSEQ is parsed as a
        /// long from hfCurrentID, where non-numeric text becomes 0, and copies the hour columns
        /// into the editor.
        /// </summary>
        protected void PopulateTimeCard()
        {
            if (hfProcess.Value.ToString() != "NEW")
            {
                String getid = "";
                getid = hfCurrentID.Value.ToString().TrimEnd();
                long runSeq;
                long.TryParse(getid, out runSeq);
                OpenDB();
                Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter adap = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();
                adap.FillDataSetForReport(ref DbConn, "Select * from TIMECARD Where RUNSEQ=" + runSeq, "TBLTIMECARDEDIT");
                System.Data.DataTable dt = new DataTable();
                dt = DbConn.dbDataSet.Tables["TBLTIMECARDEDIT"];
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    txtWS.Text = row["WORKING_STORE"].ToString();
                    txtArea.Text = row["AREA"].ToString();
                    txtEmpNo.Text = row["EMP_NO"].ToString();
                    wbdTransDate.Value = Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(row["TRANS_DATE"]);
                    // Total hours is locked while editing an existing row and is only typed in
                    // when adding a new one.
                    txtTotalHour.Enabled = false;
                    txtTotalHour.Text = row["TOT_HR"].ToString();
                    txtOT10.Text = row["T10_HR"].ToString();
                    txtOT15.Text = row["T15_HR"].ToString();
                    txtOT20.Text = row["T20_HR"].ToString();
                    txtPH.Text = row["TPH_HR"].ToString();
                    txtGDATTD.Text = row["TNO_GD_ATTD"].ToString();
                }
                dt = null;
                adap = null;
                CloseDB();
            }
            else
            {
                txtWS.Text = "";
                txtArea.Text = "";
                txtEmpNo.Text = "";
                wbdTransDate.Value = DateTime.Now;
                txtTotalHour.Enabled = true;
                txtTotalHour.Text = "";
                txtOT10.Text = "";
                txtOT15.Text = "";
                txtOT20.Text = "";
                txtPH.Text = "";
                txtGDATTD.Text = "";
            }
        }
        /// <summary>
        /// Opens the permanent reference editor after the empty-list and period-lock checks.
        /// pagemodeRP runs before PopulateRP so the editor panels are in editing state when the
        /// fields are filled.
        /// </summary>
        protected void btnEditRefPerm_Click(object sender, EventArgs e)
        {
            if (ddlFileImportViewPerm.Items.Count == 0)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "There is no files");
                return;
            }
            else
            {
                int IChkPeriod = 0;
                OpenDB();

                string strrunperiod = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.TrimEnd().ToUpper();
                Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod objchkPeriod = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
                objchkPeriod.GetCheckPeriod(ref DbConn, ref IChkPeriod);
                CloseDB();
                if (IChkPeriod == 1)
                {
                    string StrrtnMsg = "Payroll Period of " + strrunperiod.ToString() + " has been closed / locked. Not allowed to perform this operation.";
                    objchkPeriod = null;
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, StrrtnMsg);
                    return;
                }
                objchkPeriod = null;

                // Any hfProcess value other than "NEW" means an edit, which needs a selected row;
                // a blank hfCurrentIDPerm leaves the page unchanged.
                if (hfProcess.Value.ToString() != "NEW")
                {
                    String id = "";
                    id = hfCurrentIDPerm.Value.ToString().TrimEnd();
                    if (id != "")
                    {
                        pagemodeRP("EDIT");
                        PopulateRP();
                        divEditRP.Visible = true;
                    }
                }
                else
                {
                    pagemodeRP("NEW");
                    PopulateRP();
                    divEditRP.Visible = true;
                }
            }
        }

        #endregion

        #region "*** TIME CARD FUNCTION ***"
        /// <summary>
        /// Time-card counterpart of btnEditRefPerm_Click, with the same checks. It uses
        /// hfCurrentID, pagemodeTC, PopulateTimeCard and divEditTC.
        /// </summary>
        protected void btnEditTC_Click(object sender, EventArgs e)
        {
            if (ddlDocTimeCard.Items.Count == 0)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "There is no files");
                return;
            }
            else
            {
                int IChkPeriod = 0;
                OpenDB();

                string strrunperiod = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.TrimEnd().ToUpper();
                Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod objchkPeriod = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
                objchkPeriod.GetCheckPeriod(ref DbConn, ref IChkPeriod);
                CloseDB();
                if (IChkPeriod == 1)
                {
                    string StrrtnMsg = "Payroll Period of " + strrunperiod.ToString() + " has been closed / locked. Not allowed to perform this operation.";
                    objchkPeriod = null;
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, StrrtnMsg);
                    return;
                }
                objchkPeriod = null;


                if (hfProcess.Value.ToString() != "NEW")
                {
                    String id = "";
                    id = hfCurrentID.Value.ToString().TrimEnd();
                    if (id != "")
                    {
                        pagemodeTC("EDIT");
                        PopulateTimeCard();
                        divEditTC.Visible = true;
                    }
                }
                else
                {
                    pagemodeTC("NEW");
                    PopulateTimeCard();
                    divEditTC.Visible = true;
                }               
            }
        }
        /// <summary>
        /// Runs cost-centre allocation for the selected time-card document. Nothing happens when
        /// the list is empty or the selected text is blank.
        /// </summary>
        protected void btnAllocCost_Click(object sender, EventArgs e)
        {
            if (ddlDocTimeCard.Items.Count > 0)
            {
                String ddlDocTimeCardvalue = ddlDocTimeCard.SelectedItem.Text.ToString().TrimEnd();
                if (ddlDocTimeCardvalue == "")
                {
                    return;
                }
                OpenDB();
                Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod EP = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
                String Result = "PASSED";
                // ProcessDDLAllocCost returns "PASSED" on success. Any other string is shown to
                // the user as the error text, and the connection is closed on both paths.
                Result = EP.ProcessDDLAllocCost(ref DbConn, ddlDocTimeCard.SelectedItem.Text.ToString().TrimEnd());
                if (Result != "PASSED")
                {
                    EP = null;
                    CloseDB();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, Result);
                }else
                {
                    EP = null;
                    CloseDB();
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Allocate cost center was completed.");
                }
            }

        }

        /// <summary>
        /// Saves the edited row and rebinds the grid, then goes back to the page recorded in
        /// hfTCIndexPage. If that value is not a number, Convert throws and the catch keeps the
        /// page index the rebind left.
        /// </summary>
        protected void btnSaveTC_Click(object sender, EventArgs e)
        {
            UpdateTCTable();
            BindgvTimeCard();
            try
            {
                gvTimeCard.PageIndex = Convert.ToInt32(hfTCIndexPage.Value);
            }
            catch
            {
                gvTimeCard.PageIndex = gvTimeCard.PageIndex;
            }
            divEditTC.Visible = false;

            pagemodeTC("BROWSE");
            // Replacing "NEW" with this text means a later edit click is treated as an edit of the
            // selected row, not an insert.
            hfProcess.Value = "Please wait..";
        }

        /// <summary>
        /// Discards the form without touching the database and returns the time-card area to browse
        /// mode.
        /// </summary>
        protected void btnCancelTC_Click(object sender, EventArgs e)
        {
            divEditTC.Visible = false;
            pagemodeTC("BROWSE");
            hfProcess.Value = "Please wait..";
        }

        protected void btnCancelPerm_Click(object sender, EventArgs e)
        {
            divEditRP.Visible = false;
            pagemodeRP("BROWSE");
            hfProcess.Value = "Please wait..";
        }
        /// <summary>
        /// Permanent reference counterpart of btnSaveTC_Click. It restores the page from
        /// hfRefIndexPerm and hides both divEditRefPerm and divEditRP.
        /// </summary>
        protected void btnSavePerm_Click(object sender, EventArgs e)
        {
            UpdateRPTable();
            BindgvTableRefPerm();
            try
            {
                gvTableRefPerm.PageIndex = Convert.ToInt32(hfRefIndexPerm.Value);
            }
            catch
            {
                gvTableRefPerm.PageIndex = gvTableRefPerm.PageIndex;
            }
            divEditRefPerm.Visible = false;
            divEditRP.Visible = false;
            pagemodeRP("BROWSE");
            hfProcess.Value = "Please wait..";
        }
        /// <summary>
        /// "BROWSE" enables only the edit button, and any other mode such as "EDIT" or "NEW"
        /// enables save and cancel instead. The later lines read btnEditRefPerm.Enabled, so it must
        /// be set first: divEditRefPerm shows while saving is possible, and Panel10 and Panel11
        /// show only in browse mode.
        /// </summary>
        protected void pagemodeRP(string modepage)
        {
            btnEditRefPerm.Enabled = (modepage == "BROWSE") ? true : false;
            btnSavePerm.Enabled = !btnEditRefPerm.Enabled;
            btnCancelPerm.Enabled = !btnEditRefPerm.Enabled;
            this.divEditRefPerm.Visible = btnSavePerm.Enabled;
            this.Panel10.Visible = btnEditRefPerm.Enabled;
            this.Panel11.Visible = (modepage == "BROWSE") ? true : false;
        }
        /// <summary>
        /// Same switch for time cards, driven by btnEditTC.Enabled. btnDeleteTC is enabled in every
        /// mode.
        /// </summary>
        protected void pagemodeTC(string modepage)
        {
            btnEditTC.Enabled = (modepage == "BROWSE") ? true : false;
            btnSaveTC.Enabled = !btnEditTC.Enabled;
            btnCancelTC.Enabled = !btnEditTC.Enabled;
            btnDeleteTC.Enabled = true;
            this.divEditTimeCard.Visible = btnSaveTC.Enabled;
            this.Panel6.Visible = btnEditTC.Enabled;
            pnlBtnEditTC.Visible = (modepage == "BROWSE") ? true : false;
        }
        #endregion

        #region "*** TABLE REFERENCE FUNCTION ***"
        /// <summary>
        /// Writes the permanent reference form to TABLE_REFPERM for the user in the EPayrollToken
        /// session entry, in upper case. An edit updates the row keyed by ID, and "NEW" inserts a
        /// row tied to the selected document.
        /// </summary>
        protected void UpdateRPTable()
        {
            String getid = "";
            string user = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper();
            if (hfProcess.Value != "NEW")
            {
                getid = hfCurrentIDPerm.Value.ToString().TrimEnd();
                System.Collections.Generic.Dictionary<String, object> parentParams = new System.Collections.Generic.Dictionary<string, object>();
                // parentParams holds the row key and chidParams the columns to set.
                // Convert.ToInt32 requires hfCurrentIDPerm to hold an integer, and empty text
                // throws.
                parentParams.Add("ID", Convert.ToInt32(getid));

                System.Collections.Generic.Dictionary<String, object> chidParams = new System.Collections.Generic.Dictionary<string, object>();
                chidParams.Add("WORKING_STORE", txtWSPerm.Text.Trim());
                chidParams.Add("EMP_NO", txtEmpNoPerm.Text.Trim());
                if (wdcTransDatePerm.Value != null)
                    chidParams.Add("TRANS_DATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(wdcTransDatePerm.Value));
                else
                    chidParams.Add("TRANS_DATE", null);
                // A numeric editor value of "NaN" or blank is stored as null, so an empty amount
                // clears VALUE_EE instead of writing text into it.
                if (txtEEAmtPerm.Value.ToString().TrimEnd() == "NaN" || txtEEAmtPerm.Value.ToString().TrimEnd() == "")
                    chidParams.Add("VALUE_EE", null);
                else
                    chidParams.Add("VALUE_EE", txtEEAmtPerm.Value);

                if (txtFreqPerm.Value.ToString().TrimEnd() == "NaN" || txtFreqPerm.Value.ToString().TrimEnd() == "")
					chidParams.Add("FREQUENCY", null);
				else
					chidParams.Add("FREQUENCY", txtFreqPerm.Value);

                chidParams.Add("FIELD", txtPayCodePerm.Text.TrimEnd());
                chidParams.Add("RATETYPE", ddlRTPermEdit.SelectedValue.ToString().TrimEnd());
                chidParams.Add("USERID", user);
				// Every save through this method writes ActFrom "MANUAL" and TempType "ALLOWANCE".
				chidParams.Add("ActFrom", "MANUAL");
				chidParams.Add("TempType", "ALLOWANCE");

				OpenDB();
                Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter adap = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();
                // A false result leaves the reason in DbConn.ErrMsg, which is shown after the
                // connection is closed.
                bool result = adap.ExecUpdateTable(ref DbConn, true, chidParams, parentParams, "TABLE_REFPERM");

                CloseDB();
                if (result == false)
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.UpdateSuccess(this.Page);
                }
            }
            else
            {
                //Insert
                getid = hfCurrentIDPerm.Value.ToString().TrimEnd();

                // An insert copies its document-wide values from rows that already belong to the
                // same DOCNAME. Single quotes in the name are doubled before it is placed in the
                // lookup condition.
                OpenDB();
                Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter adap = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();
                string strDynTempID = adap.DlookUpStr2(ref DbConn, "DynTempID", "TABLE_REFPERM", "RTRIM(DOCNAME)='" + ddlFileImportViewPerm.SelectedItem.Text.ToString().TrimEnd().Replace("'", "''") + "'");
                string strTempID = adap.DlookUpStr2(ref DbConn, "TEMPID", "TABLE_REFPERM", "RTRIM(DOCNAME)='" + ddlFileImportViewPerm.SelectedItem.Text.ToString().TrimEnd().Replace("'", "''") + "'");

                // PERIOD is taken only from a row of this document with a non-empty period, so the
                // new row carries the same period as the rest of the document.
                string strPeriod = adap.DlookUpStr2(ref DbConn, "PERIOD", "TABLE_REFPERM", "RTRIM(DOCNAME)='" + ddlFileImportViewPerm.SelectedItem.Text.ToString().TrimEnd().Replace("'", "''") + "' and isnull(Period,space(0)) <> space(0) ");

                System.Collections.Generic.Dictionary<String, object> chidParams = new System.Collections.Generic.Dictionary<string, object>();

                chidParams.Add("WORKING_STORE", txtWSPerm.Text.Trim());
                chidParams.Add("EMP_NO", txtEmpNoPerm.Text.Trim());
                if (wdcTransDatePerm.Value != null)
                    chidParams.Add("TRANS_DATE", Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(wdcTransDatePerm.Value));
                else
                    chidParams.Add("TRANS_DATE", null);
                if (txtEEAmtPerm.Value.ToString().TrimEnd() == "NaN" || txtEEAmtPerm.Value.ToString().TrimEnd() == "")
                    chidParams.Add("VALUE_EE", null);
                else
                    chidParams.Add("VALUE_EE", txtEEAmtPerm.Value);
                if (txtFreqPerm.Value.ToString().TrimEnd() == "NaN" || txtFreqPerm.Value.ToString().TrimEnd() == "")
                    chidParams.Add("FREQUENCY", null);
                else
                    chidParams.Add("FREQUENCY", txtFreqPerm.Value);
                chidParams.Add("RATETYPE", ddlRTPermEdit.SelectedValue.ToString().TrimEnd());
                chidParams.Add("USERID", user);
                chidParams.Add("ActFrom", "MANUAL");
                chidParams.Add("FIELD", txtPayCodePerm.Text.TrimEnd());
                chidParams.Add("DOCNAME", ddlFileImportViewPerm.SelectedItem.Text.ToString().TrimEnd());
                chidParams.Add("TempType", "ALLOWANCE");
                chidParams.Add("PERIOD", strPeriod);
                String strCycle = "";
                // CYCLE is looked up the same way, from rows of this document with a non-empty
                // cycle.
                strCycle = adap.DlookUpStr2(ref DbConn, "CYCLE", "TABLE_REFPERM", "DOCNAME='" + ddlFileImportViewPerm.SelectedItem.Text.ToString().TrimEnd().Replace("'", "''") + "' and isnull(Cycle,space(0)) <> space(0) ");
                // When the lookup returns an empty string, the cycle chosen in ddlCycle is used
                // instead.
                if (strCycle == "")
                    strCycle = ddlCycle.SelectedValue;
                chidParams.Add("CYCLE", strCycle);
                // The insert sets no ID column and instead adds DOCNAME, PERIOD and CYCLE, linking
                // the row to the selected document.
                bool result = adap.ExecInsertData(ref DbConn, true, chidParams, "TABLE_REFPERM");

                CloseDB();
                if (result == false)
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    // hfProcess is reset on both outcomes, so after any insert attempt the next
                    // save is no longer treated as an insert.
                    hfProcess.Value = "Please wait..";
                    return;
                }
                else
                {
                    hfProcess.Value = "Please wait..";
                    Lorrerex.WebUtil.MsgBox.UpdateSuccess(this.Page);
                }
            }
        }

		

		
        #endregion

        
    }
}
