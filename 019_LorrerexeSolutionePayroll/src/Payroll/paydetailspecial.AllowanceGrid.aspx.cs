/*
 * Handles editing and deleting rows of the employee's allowance grid and sets up each row's
 * buttons and click behaviour as the grid is bound. The working allowance table lives in
 * Session["tblAllowance"]. Each handler edits that table, saves it back and then rebinds a copy of
 * it to whichever of the two grids _bMultiCur selects. When GetHideWageChars reports that wages
 * are hidden for EMPCODE, the displayed copy has its rate and amount columns masked.
 * GetPostedWageValue lets a masked value that is posted back unchanged keep its stored number.
 * Deleted rows are copied into Session["tbldeletedallow"] and marked deleted in the working table;
 * nothing is written until the user saves.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.UI.HtmlControls;
using Lorrerex.PayrollScript;
using EO.Web;

using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Bank;
using Lorrerex.Web.Misc;
using Lorrerex.eSolution.Adapter;
using System.Xml.Serialization;
using Lorrerex.eSolution.ePayroll.Utility;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Puts the clicked allowance row into edit mode, rebinds the grid with every other row
        /// masked when wages are hidden, and fills the code and currency pick-lists used by the
        /// row's popups.
        /// </summary>
        protected void gridviewallow_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // A new adapter is created on every edit; the delete handlers below only create one
            // when RunObj is still null.
            RunObj = new PayrollRunAdapter();
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];

            DataTable tblAllowance = (DataTable)Session["tblAllowance"];
            // Masking is done on this copy so the real values in the session table stay untouched
            // and can still be saved.
            DataTable dt = tblAllowance.Copy();

            GridView gvTemp = null;
            // The same grid choice is repeated in each handler, so a row index always refers to
            // the grid currently shown.
            if (_bMultiCur)
            {
                gvTemp = gridviewallow;
            }
            else
            {
                gvTemp = gridviewallowsingle;
            }

            // These session flags record that an edit, not a delete, is in progress for later
            // postbacks.
            Session["bRowEditing"] = true;
            Session["DELETEDBUTTONCLICK"] = false;

            _ALLOWInEditMode = true;

            if (Session["dtCodes"] != null)
            {
                dtCodes = (DataTable)Session["dtCodes"];
            }

            int editRowIndex = -1;
            if ((tblAllowance != null) && (tblAllowance.Rows.Count > 0))
            {
                // e.NewEditIndex counts grid rows, which leave out deleted rows, so the row is
                // found through the default view the grid is bound to.
                DataRow editRow = tblAllowance.DefaultView[e.NewEditIndex].Row;
                // editRowIndex is the row's position in Rows, which still holds deleted rows.
                // Example: rows A, B (deleted), C; grid row 1 is view row C, which is Rows index
                // 2. The masking loop below uses this index to leave the edited row unmasked.
                editRowIndex = tblAllowance.Rows.IndexOf(editRow);
                // The edit mark goes on the session table itself rather than the display copy, so
                // it survives the rebind.
                editRow["ROWSTATE"] = "EDIT";
                editRow["LASTOP"] = "EDIT";
            }
             
            // Column 2 of the grid is allowed to wrap while a row is in edit mode.
            gvTemp.Columns[2].ItemStyle.Wrap = true;

            gvTemp.EditIndex = e.NewEditIndex;

            // The single-argument GetHideWageChars call acts as the yes/no test for masking; the
            // four-argument call returns the masked form of one value.
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                for (int x = 0; x < dt.Rows.Count; x++)
                {
                    // Rows marked deleted are skipped because reading or writing their fields
                    // would throw.
                    if ((x != editRowIndex) && (dt.Rows[x].RowState != DataRowState.Deleted))
                    {
                        dt.Rows[x]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, dt.Rows[x]["RATE"].ToString());
                        dt.Rows[x]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, dt.Rows[x]["AMT_EE"].ToString());
                        dt.Rows[x]["FAMOUNT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, dt.Rows[x]["FAMOUNT_EE"].ToString());
                    }
                }

                // AcceptChanges on the copy commits the masked values and removes rows in Deleted
                // state, so the copy's row positions match the grid indices.
                dt.AcceptChanges();
            }

            gvTemp.DataSource = dt;
            gvTemp.DataBind();
            // The row being edited is also shown as selected.
            gvTemp.SelectedIndex = gvTemp.EditIndex;

            // The row is read after the rebind, so it holds the edit template with the text boxes
            // looked up below.
            GridViewRow row = ((GridView)sender).Rows[e.NewEditIndex];
            if ((row != null))
            {
                if (gvAllowanceCodes != null)
                {
                    gvAllowanceCodes.DataSource = dtCodes;
                    gvAllowanceCodes.DataBind();
                }

                // Picks singular or plural wording. For example, 3 gives "3 records found!", while
                // 1 or 0 gives "1 record found!" or "0 record found!".
                if (dtCodes.Rows.Count > 1)
                {
                    lblSummaryCodeText.Text = dtCodes.Rows.Count.ToString() + " records found!";
                }
                else
                {
                    lblSummaryCodeText.Text = dtCodes.Rows.Count.ToString() + " record found!";
                }

                DataTable dtCurrency = null;

                // With no currency table in session, the currency grid is bound to null and the
                // count below falls back to 0.
                if (Session["tblcurrency"] != null)
                {
                    dtCurrency = (DataTable)Session["tblcurrency"];
                }
                else
                {
                    dtCurrency = null;
                }

                if (gvForeignCodes != null)
                {
                    gvForeignCodes.DataSource = dtCurrency;
                    gvForeignCodes.DataBind();
                }

                int currencyCount = (dtCurrency != null) ? dtCurrency.Rows.Count : 0;
                if (currencyCount > 1)
                {
                    lblSummaryForeignText.Text = currencyCount.ToString() + " records found!";
                }
                else
                {
                    lblSummaryForeignText.Text = currencyCount.ToString() + " record found!";
                }

                // The edited row shows real values, because it was skipped when masking, so its
                // inputs are turned into password fields to hide them on screen.
                if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
                {
                    TextBox txtRate = (TextBox)row.FindControl("txtRate");
                    TextBox txtAmount = (TextBox)row.FindControl("txtallowamount");
                    Label lblForeign = (Label)row.FindControl("lblallowforeign");

                    if (!string.IsNullOrEmpty(txtRate.Text))
                    {
                        // A TextBox in Password mode does not render its Text. Writing it into the
                        // value attribute keeps the current number in the field so it posts back
                        // unchanged.
                        txtRate.Attributes.Add("value", txtRate.Text);
                    }

                    if (!string.IsNullOrEmpty(txtAmount.Text))
                    {
                        txtAmount.Attributes.Add("value", txtAmount.Text);
                    }

                    if (!string.IsNullOrEmpty(lblForeign.Text))
                    {
                        // The foreign amount is a label, not an input, so it is masked as text
                        // instead.
                        lblForeign.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, lblForeign.Text);
                    }

                    txtRate.TextMode = TextBoxMode.Password;
                    txtAmount.TextMode = TextBoxMode.Password;
                }
            }

            // Adding a new allowance is blocked until the edit is finished.
            btnNewAllow.Enabled = false;
            lblMessages.Text = "";
            // The prorated cell highlight is reapplied after every rebind in this file.
            UpdateProratedBackgroundCell();
        }

        /// <summary>
        /// Deletes the allowance row at e.RowIndex through the grid's built-in Delete command. That
        /// command is also raised by the "Delete$n" client script set in RowDataBound.
        /// </summary>
        protected void gridviewallow_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            DataTable dt = (DataTable)Session["tblAllowance"];
            DataRow dr;

            GridView gvTemp = null;
            if (_bMultiCur)
            {
                gvTemp = gridviewallow;
            }
            else
            {
                gvTemp = gridviewallowsingle;
            }

            // The row is found through DefaultView so grid indices skip rows already deleted.
            // BASIC pay-code rows are never deleted here.
            if ((dt != null) && (dt.Rows.Count > 0) && (dt.DefaultView[e.RowIndex].Row["PAYCODE"].ToString().Trim() != "BASIC"))
            {
                // When no deleted-rows table exists in session, the row is neither recorded nor
                // deleted, but the grid is still rebound.
                if (Session["tbldeletedallow"] != null)
                {
                    tbldeletedallow = (DataTable)Session["tbldeletedallow"];
                    DataRow deletedRow = dt.DefaultView[e.RowIndex].Row;

                    deletedRow["ROWSTATE"] = "DELETE";
                    deletedRow["LASTOP"] = "DELETE";
                    // OLDVALUE keeps the amount so the pending deletion can be applied with the
                    // value the row had.
                    deletedRow["OLDVALUE"] = deletedRow["AMT_EE"];

                    // The copied row carries the identity and all pay fields the save step needs.
                    // Unlike the button handler, it does not copy NO.
                    dr = tbldeletedallow.NewRow();
                    dr["ID"] = deletedRow["ID"];
                    dr["PAYCODE"] = deletedRow["PAYCODE"];
                    dr["DESC"] = deletedRow["DESC"];
                    dr["IS_FUND"] = deletedRow["IS_FUND"];
                    dr["SPLIT_AMT"] = deletedRow["SPLIT_AMT"];
                    dr["FCURR_CODE"] = deletedRow["FCURR_CODE"];
                    dr["EXCHANGE_RATE"] = deletedRow["EXCHANGE_RATE"];
                    dr["FREQUENCY"] = deletedRow["FREQUENCY"];
                    dr["RATE"] = deletedRow["RATE"];
                    dr["AMT_EE"] = deletedRow["AMT_EE"];
                    dr["OLDVALUE"] = deletedRow["AMT_EE"];
                    dr["FAMOUNT_EE"] = deletedRow["FAMOUNT_EE"];
                    dr["OT_TYPE"] = deletedRow["OT_TYPE"];

                    tbldeletedallow.Rows.Add(dr);
                    Session["tbldeletedallow"] = tbldeletedallow;

                    // Delete only marks the row as Deleted, which removes it from DefaultView
                    // while it stays in the table until changes are accepted.
                    deletedRow.Delete();
                }
                Session["tblAllowance"] = dt;

                // Cancelling stops the GridView from attempting its own data-source delete; the
                // table change above is the whole deletion.
                e.Cancel = true;
                gvTemp.EditIndex = -1;
                DataTable dtDisplayTable = dt.Copy();
                DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];

                if (RunObj == null) { RunObj = new PayrollRunAdapter(); }

                if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
                {
                    List<string> hideWageColumns = new List<string>();
                    hideWageColumns.Add("RATE");
                    hideWageColumns.Add("AMT_EE");
                    hideWageColumns.Add("FAMOUNT_EE");

                    // GetHideWageTable masks the three wage columns of the display copy only.
                    dtDisplayTable = RunObj.GetHideWageTable(hideWageColumns, dtDisplayTable);
                }

                gvTemp.DataSource = dtDisplayTable;
                gvTemp.DataBind();

                gvTemp.SelectedIndex = -1;
            }
            lblMessages.Text = "";
            UpdateProratedBackgroundCell();
        }

        /// <summary>
        /// Deletes the row whose index arrives in the button's CommandArgument. It first copies
        /// every grid row's posted inputs back into a copy of the table, so unsaved edits on other
        /// rows are not lost by the rebind.
        /// </summary>
        protected void btnDeleteAllowCode_Click(object sender, EventArgs e)
        {
            DataTable dtRates = (DataTable)Session["tblAllowance"];
            DataTable dt = dtRates.Copy();
            DataRow dr;
            string rowindex;
            int intRowIndex = 0;

            // RowDataBound sets this argument to the grid row index.
            rowindex = ((Button)sender).CommandArgument;

            GridView gvTemp = null;
            if (_bMultiCur)
            {
                gvTemp = gridviewallow;
            }
            else
            {
                gvTemp = gridviewallowsingle;
            }

            if (RunObj == null) { RunObj = new PayrollRunAdapter(); }
            // Computed once here and reused for every row inside GetPostedWageValue.
            bool bHideWageRows = RunObj.GetHideWageChars(HIDEWAGE, (DataTable)Session["dtHideWageEmployees"], EMPCODE);

            // Grid row i is written into table row i by position, so the grid rows and table rows
            // are taken to line up one to one.
            for (int i = 0; i < gvTemp.Rows.Count; i++)
            {
                TextBox txtCode = (TextBox)gvTemp.Rows[i].FindControl("txtCode");
                CheckBox chkSplitAmt = (CheckBox)gvTemp.Rows[i].FindControl("chkSplitAmt");
                TextBox txtForeign = (TextBox)gvTemp.Rows[i].FindControl("txtForeign");
                TextBox txtallowexchange = (TextBox)gvTemp.Rows[i].FindControl("txtallowexchange");
                TextBox txtFrequency = (TextBox)gvTemp.Rows[i].FindControl("txtFrequency");
                TextBox txtRate = (TextBox)gvTemp.Rows[i].FindControl("txtRate");
                TextBox txtallowamount = (TextBox)gvTemp.Rows[i].FindControl("txtallowamount");
                Label lblallowforeign = (Label)gvTemp.Rows[i].FindControl("lblallowforeign");

                // Rows whose code box is missing or empty are left as they are in the copy.
                if (((dt != null) && dt.Rows.Count > 0) && (dt.Rows[i] != null) && (txtCode != null) && (!string.IsNullOrEmpty(txtCode.Text)))
                {
                    dt.Rows[i]["PAYCODE"] = (txtCode != null) ? txtCode.Text : "";
                    // Cell 1 holds the description and cell 2 the fund flag, read as rendered
                    // text.
                    dt.Rows[i]["DESC"] = (gvTemp.Rows[i].Cells[1] != null) ? gvTemp.Rows[i].Cells[1].Text : "";
                    dt.Rows[i]["IS_FUND"] = (gvTemp.Rows[i].Cells[2] != null) ? gvTemp.Rows[i].Cells[2].Text : "";
                    // The split flag is stored as "T" or "F"; a missing checkbox counts as "F".
                    dt.Rows[i]["SPLIT_AMT"] = (chkSplitAmt != null) ? (chkSplitAmt.Checked == true) ? "T" : "F" : "F";
                    dt.Rows[i]["FCURR_CODE"] = (txtForeign != null) ? txtForeign.Text : "";
                    dt.Rows[i]["EXCHANGE_RATE"] = (txtallowexchange != null) ? txtallowexchange.Text : "";
                    dt.Rows[i]["FREQUENCY"] = (txtFrequency != null) ? txtFrequency.Text : "";
                    // When wages are hidden the posted text may be the masked form, which must not
                    // overwrite the real rate or amount.
                    dt.Rows[i]["RATE"] = (txtRate != null) ? GetPostedWageValue(bHideWageRows, txtRate.Text, dt.Rows[i]["RATE"]) : "";
                    dt.Rows[i]["AMT_EE"] = (txtallowamount != null) ? GetPostedWageValue(bHideWageRows, txtallowamount.Text, dt.Rows[i]["AMT_EE"]) : "";
                    dt.Rows[i]["FAMOUNT_EE"] = (lblallowforeign != null) ? GetPostedWageValue(bHideWageRows, lblallowforeign.Text, dt.Rows[i]["FAMOUNT_EE"]) : "";
                }
            }

            // dtRates now holds the merged copy. The session table is replaced by it only if a row
            // is deleted below.
            dtRates = dt.Copy();
            if ((rowindex != null) && (rowindex.Trim() != ""))
            {
                try
                {
                    // A CommandArgument that is not a number, or a row index the grid does not
                    // have, falls back to row 0 through the catch.
                    intRowIndex = Convert.ToInt32(rowindex.Trim().ToUpper());
                    // Clearing onclick stops the row's client click from also firing during this
                    // postback's rendering.
                    gvTemp.Rows[intRowIndex].Attributes["onclick"] = "";
                }
                catch
                {
                    intRowIndex = 0;
                }
            }

            // The deletion goes ahead only for a non-blank argument and a pay code other than
            // BASIC.
            if ((dtRates != null) && (dtRates.Rows.Count > 0) && (rowindex != null) && (rowindex.Trim() != "") && (dtRates.Rows[intRowIndex]["PAYCODE"].ToString().Trim() != "BASIC"))
            {
                // As in RowDeleting, the row is only recorded and marked deleted when the
                // deleted-rows table exists in session.
                if (Session["tbldeletedallow"] != null)
                {
                    tbldeletedallow = (DataTable)Session["tbldeletedallow"];

                    dtRates.Rows[intRowIndex]["ROWSTATE"] = "DELETE";
                    dtRates.Rows[intRowIndex]["LASTOP"] = "DELETE";
                    dtRates.Rows[intRowIndex]["OLDVALUE"] = dtRates.Rows[intRowIndex]["AMT_EE"];

                    dr = tbldeletedallow.NewRow();
                    dr["ID"] = dtRates.Rows[intRowIndex]["ID"];
                    dr["PAYCODE"] = dtRates.Rows[intRowIndex]["PAYCODE"];
                    dr["DESC"] = dtRates.Rows[intRowIndex]["DESC"];
                    dr["IS_FUND"] = dtRates.Rows[intRowIndex]["IS_FUND"];
                    dr["SPLIT_AMT"] = dtRates.Rows[intRowIndex]["SPLIT_AMT"];
                    dr["FCURR_CODE"] = dtRates.Rows[intRowIndex]["FCURR_CODE"];
                    dr["EXCHANGE_RATE"] = dtRates.Rows[intRowIndex]["EXCHANGE_RATE"];
                    dr["FREQUENCY"] = dtRates.Rows[intRowIndex]["FREQUENCY"];
                    dr["RATE"] = dtRates.Rows[intRowIndex]["RATE"];
                    dr["AMT_EE"] = dtRates.Rows[intRowIndex]["AMT_EE"];
                    dr["OLDVALUE"] = dtRates.Rows[intRowIndex]["AMT_EE"];
                    dr["FAMOUNT_EE"] = dtRates.Rows[intRowIndex]["FAMOUNT_EE"];
                    // NO is copied here as well, so the deleted-rows table must have that column.
                    dr["NO"] = dtRates.Rows[intRowIndex]["NO"];
                    dr["OT_TYPE"] = dtRates.Rows[intRowIndex]["OT_TYPE"];

                    tbldeletedallow.Rows.Add(dr);
                    Session["tbldeletedallow"] = tbldeletedallow;

                    // The row is marked Deleted in dtRates and is saved to session in that state.
                    dtRates.Rows[intRowIndex].Delete();
                }
                Session["tblAllowance"] = dtRates;

                DataTable dtDisplayTable = dtRates.Copy();
                DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];

                if (RunObj == null) { RunObj = new PayrollRunAdapter(); }

                if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
                {
                    List<string> hideWageColumns = new List<string>();
                    hideWageColumns.Add("RATE");
                    hideWageColumns.Add("AMT_EE");
                    hideWageColumns.Add("FAMOUNT_EE");

                    dtDisplayTable = RunObj.GetHideWageTable(hideWageColumns, dtDisplayTable);
                }

                // Edit mode is left after a delete, and the masked copy is rebound.
                gvTemp.EditIndex = -1;
                gvTemp.DataSource = dtDisplayTable;
                gvTemp.DataBind();

                intRowIndex = -1;
            }
            lblMessages.Text = "";
            UpdateProratedBackgroundCell();

            // The confirmation tells the user the deletion only takes effect on SAVE.
            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Data is deleted.<br>Please click SAVE button to confirm your deletion.", false);
        }

        /// <summary>
        /// Returns the stored value when the posted text is only its masked form, otherwise the
        /// posted text.
        /// </summary>
        private object GetPostedWageValue(bool bHideWage, string postedText, object storedValue)
        {
            // Example: a stored amount and its masked rendering are compared. If the posted text
            // equals that masked text, the user did not change it and the stored amount is
            // returned. Any other posted text, such as a newly typed number, is returned as it is.
            if (bHideWage && (postedText == RunObj.GetHideWageChars(HIDEWAGE, (DataTable)Session["dtHideWageEmployees"], EMPCODE, storedValue.ToString())))
            {
                return storedValue;
            }
            return postedText;
        }

        protected void gvForeignCodes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        protected void gvAllowanceCodes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// Runs for each bound row of the grid. Each call re-examines the grid's first and last
        /// rows as they stand at that moment and sets their controls, delete button and click
        /// attributes according to the row's description and code.
        /// </summary>
        protected void gridviewallow_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            bool bIsRowDeleted = false;
            // ALLOWCODEDELETED switches the last row's click into a delete postback, set further
            // down.
            if ((Session["ALLOWCODEDELETED"] != null) && ((bool)Session["ALLOWCODEDELETED"] == true))
            {
                bIsRowDeleted = true;
            }
            switch (e.Row.RowType)
            {
                // The footer is bound last, so the flag is cleared only after every data row of
                // this bind has seen it.
                case DataControlRowType.Footer:
                    if ((bIsRowDeleted == true))
                    {
                        Session["ALLOWCODEDELETED"] = false;
                    }
                    break;
            }

            if ((gridviewallow != null) && (gridviewallow.Rows.Count > 0))
            {
                GridView grv = (GridView)sender;
                // Cell 1 holds the description text that decides how the first and last rows are
                // treated.
                DataControlFieldCell cell0 = grv.Rows[0].Cells[1] as DataControlFieldCell;
                DataControlFieldCell cellLast = grv.Rows[(grv.Rows.Count - 1)].Cells[1] as DataControlFieldCell;
                GridViewRow mainrow, lastrow;

                // With one row, lastrow stays null and only the first-row block applies.
                if (gridviewallow.Rows.Count >= 2)
                {
                    lastrow = grv.Rows[grv.Rows.Count - 1];
                    mainrow = grv.Rows[0];
                }
                else if (gridviewallow.Rows.Count == 1)
                {
                    mainrow = grv.Rows[0];
                    lastrow = null;
                }
                else
                {
                    mainrow = null;
                    lastrow = null;
                }

                if ((cell0 != null) && (cell0.Text.Length > 0))
                {
                    // Cell 9 holds the row's delete button.
                    DataControlFieldCell cell9 = grv.Rows[0].Cells[9] as DataControlFieldCell;
                    string lblAllowanceCode1Visible = "";

                    // The code label's text is matched in upper case against the fund codes below.
                    if (((Label)mainrow.FindControl("lblAllowanceCode1") != null) && (!string.IsNullOrEmpty(((Label)mainrow.FindControl("lblAllowanceCode1")).Text)))
                    {
                        lblAllowanceCode1Visible = ((Label)mainrow.FindControl("lblAllowanceCode1")).Text.Trim().ToUpper();
                    }

                    // A first row described as BASIC SALARY gets a fixed code, a disabled split
                    // box and a disabled delete button, which matches the BASIC guard in both
                    // delete handlers.
                    if (cell0.Text.ToUpper().Trim() == "BASIC SALARY")
                    {
                        if (mainrow.Cells[0].FindControl("txtCode") != null)
                        {
                            ((TextBox)mainrow.Cells[0].FindControl("txtCode")).Visible = false;
                        }
                        if (mainrow.Cells[0].FindControl("btnCode") != null)
                        {
                            ((Button)mainrow.Cells[0].FindControl("btnCode")).Visible = false;
                        }
                        ((Label)mainrow.FindControl("lblAllowanceCode1")).Visible = true;
                        if (mainrow.Cells[0].FindControl("chkSplitAmt") != null)
                        {
                            ((CheckBox)mainrow.Cells[0].FindControl("chkSplitAmt")).Enabled = false;
                        }

                        cell9.Enabled = false;

                        //SHOW DISABLED BUTTON so that user cannot click
                        Button btnDeleteAllow = (Button)cell9.FindControl("btnDeleteAllowCode");
                        if (btnDeleteAllow != null)
                        {
                            btnDeleteAllow.CssClass = "deleteImgDisabled"; btnDeleteAllow.Enabled = false;
                        }

                        // When LOCKBASICSALARY is set and the employee shown is the logged-in user
                        // from the session token, the whole row's click is cleared. Otherwise the
                        // click is cleared on every cell except the last.
                        if ((LOCKBASICSALARY) && (mainrow != null) && ((!string.IsNullOrEmpty(EMPCODE))) && (!string.IsNullOrEmpty(((EPayrollToken)this.Session["EPayrollToken"]).Empno)) && (EMPCODE.Trim() == ((EPayrollToken)this.Session["EPayrollToken"]).Empno.Trim()))
                        {
                            mainrow.Attributes["onclick"] = "";
                        }
                        else
                        {
                            // Both branches clear the same cells whatever the edit index is.
                            if ((gridviewallow.EditIndex < 0) && (mainrow != null))
                            {
                                for (int j = 0; j < mainrow.Cells.Count - 1; j++)
                                {
                                    mainrow.Cells[j].Attributes["onclick"] = "";
                                }
                            }
                            else
                            {
                                if (mainrow != null)
                                {
                                    for (int j = 0; j < mainrow.Cells.Count - 1; j++)
                                    {
                                        mainrow.Cells[j].Attributes["onclick"] = "";
                                    }
                                }
                            }
                        }
                    }

                    else if ((cell0.Text.ToUpper().Trim() != "SINDA FUND") && (cell0.Text.ToUpper().Trim() != "CHINESE DEVT ASST. FUND") && (cell0.Text.ToUpper().Trim() != "MOSQUE MENDAKI BLDG FUND") && (cell0.Text.ToUpper().Trim() != "EURASIAN COMMUNITY FUND") && (lblAllowanceCode1Visible != "CDAC") && (lblAllowanceCode1Visible != "SINDA") && (lblAllowanceCode1Visible != "MOSQ") && (lblAllowanceCode1Visible != "EUCF"))
                    {
                        // Rows that are not one of the four fund descriptions or codes keep an
                        // enabled delete cell. Their popup and delete buttons are tagged with the
                        // row index that btnDeleteAllowCode_Click and the popup commands read
                        // back.
                        cell9.Enabled = true;

                        if ((gridviewallow.EditIndex < 0) && (mainrow != null))
                        {
                            for (int j = 0; j < mainrow.Cells.Count - 1; j++)
                            {
                                mainrow.Cells[j].Attributes["onclick"] = "";
                            }
                        }
                        else
                        {
                            if (mainrow != null)
                            {
                                for (int j = 0; j < mainrow.Cells.Count - 1; j++)
                                {
                                    mainrow.Cells[j].Attributes["onclick"] = "";
                                }
                            }
                        }

                        // The code box and popup button are shown again, since a BASIC SALARY row
                        // bound earlier into this position may have hidden them.
                        if (mainrow.Cells[0].FindControl("txtCode") != null)
                        {
                            ((TextBox)mainrow.Cells[0].FindControl("txtCode")).Visible = true;
                        }
                        if (mainrow.Cells[0].FindControl("btnCode") != null)
                        {
                            ((Button)mainrow.FindControl("btnCode")).Visible = true;
                            ((Button)mainrow.FindControl("btnCode")).CommandArgument = mainrow.RowIndex.ToString();
                            ((Button)mainrow.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                        }

                        // The foreign-currency popup button only exists in some templates, hence
                        // the null check.
                        if (((Button)mainrow.FindControl("btnForeign")) != null)
                        {
                            ((Button)mainrow.FindControl("btnForeign")).CommandArgument = mainrow.RowIndex.ToString();
                            ((Button)mainrow.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                        }

                        ((Button)cell9.FindControl("btnDeleteAllowCode")).CommandArgument = mainrow.RowIndex.ToString();
                    }

                    else
                    {
                        // A fund row in first position keeps its code editable and its popup
                        // buttons wired, but its delete button gets no row index here.
                        if (mainrow.Cells[0].FindControl("txtCode") != null)
                        {
                            ((TextBox)mainrow.Cells[0].FindControl("txtCode")).ReadOnly = false;
                        }
                        if (mainrow.Cells[0].FindControl("btnCode") != null)
                        {
                            ((Button)mainrow.FindControl("btnCode")).Visible = true;
                            ((Button)mainrow.FindControl("btnCode")).CommandArgument = mainrow.RowIndex.ToString();
                            ((Button)mainrow.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                        }
                        if (((Button)mainrow.FindControl("btnForeign")) != null)
                        {
                            ((Button)mainrow.FindControl("btnForeign")).CommandArgument = mainrow.RowIndex.ToString();
                            ((Button)mainrow.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                        }
                    }
                }

                // The last row is only handled separately when there are at least two rows. Its
                // delete button gets the enabled style first and is disabled below for fund rows.
                if (((gridviewallow.Rows.Count >= 2)) && (cellLast != null) && (cellLast.Text.Length > 0))
                {
                    DataControlFieldCell cellLast9 = grv.Rows[(grv.Rows.Count - 1)].Cells[9] as DataControlFieldCell;
                    Button btnDeleteAllow = (Button)cellLast9.FindControl("btnDeleteAllowCode");
                    if (btnDeleteAllow != null)
                    {
                        btnDeleteAllow.CssClass = "deleteImg";
                    }

                    TextBox txtCode = (TextBox)lastrow.FindControl("txtCode");
                    string lblAllowanceCode1Visible = "";

                    if (((Label)lastrow.FindControl("lblAllowanceCode1") != null) && (!string.IsNullOrEmpty(((Label)lastrow.FindControl("lblAllowanceCode1")).Text)))
                    {
                        lblAllowanceCode1Visible = ((Label)lastrow.FindControl("lblAllowanceCode1")).Text.Trim().ToUpper();
                    }

                    // Fund rows in last position are read-only: the inputs are hidden, their label
                    // versions are shown, and delete and row click are turned off.
                    if ((cellLast.Text.ToUpper().Trim() == "SINDA FUND") || (cellLast.Text.ToUpper().Trim() == "CHINESE DEVT ASST. FUND") || (cellLast.Text.ToUpper().Trim() == "MOSQUE MENDAKI BLDG FUND") || (cellLast.Text.ToUpper().Trim() == "EURASIAN COMMUNITY FUND") || (lblAllowanceCode1Visible == "CDAC") || (lblAllowanceCode1Visible == "EUCF") || (lblAllowanceCode1Visible == "SINDA") || (lblAllowanceCode1Visible == "MOSQ"))
                    {
                        cellLast9.Enabled = false;
                        if (btnDeleteAllow != null)
                        {
                            btnDeleteAllow.CssClass = "deleteImgDisabled"; btnDeleteAllow.Enabled = false;
                        }

                        // Clearing the row's onclick stops a click from starting an edit or delete
                        // on a fund row.
                        lastrow.Attributes["onclick"] = "";

                        ((TextBox)lastrow.FindControl("txtCode")).Visible = false;
                        ((Button)lastrow.FindControl("btnCode")).Visible = false;

                        ((TextBox)lastrow.FindControl("txtForeign")).Visible = false;
                        ((Button)lastrow.FindControl("btnForeign")).Visible = false;

                        ((TextBox)lastrow.FindControl("txtallowexchange")).Visible = false;
                        ((TextBox)lastrow.FindControl("txtFrequency")).Visible = false;
                        ((TextBox)lastrow.FindControl("txtRate")).Visible = false;
                        ((TextBox)lastrow.FindControl("txtallowamount")).Visible = false;
                        ((CheckBox)lastrow.FindControl("chkSplitAmt")).Enabled = false;

                        ((Label)lastrow.FindControl("lblAllowanceCode1")).Visible = true;
                        ((Label)lastrow.FindControl("lblForeign1")).Visible = true;
                        ((Label)lastrow.FindControl("lblallowexchange1")).Visible = true;
                        ((Label)lastrow.FindControl("lblRate1")).Visible = true;
                        ((Label)lastrow.FindControl("lblallowamount1")).Visible = true;
                    }

                    else
                    {
                        if (bIsRowDeleted)
                        {
                            // After a code was deleted, clicking the last row posts the grid's
                            // "Delete$n" command, which raises gridviewallow_RowDeleting for that
                            // row.
                            lastrow.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gridviewallow, "Delete$" + (grv.Rows.Count - 1));
                        }
                        else
                        {
                            // Both edit-index branches set the same popup commands and clear the
                            // same cell clicks; the second test is always true when it is reached.
                            if (gridviewallow.EditIndex < 0)
                            {
                                ((Button)lastrow.FindControl("btnCode")).CommandArgument = lastrow.RowIndex.ToString();
                                ((Button)lastrow.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                                if (((Button)lastrow.FindControl("btnForeign")) != null)
                                {
                                    ((Button)lastrow.FindControl("btnForeign")).CommandArgument = lastrow.RowIndex.ToString();
                                    ((Button)lastrow.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                                }
                                // Every cell except the last has its click cleared, leaving the
                                // last cell's delete button as the row's action.
                                for (int i = 0; i < lastrow.Cells.Count - 1; i++)
                                {
                                    lastrow.Cells[i].Attributes["onclick"] = "";
                                }
                            }
                            else
                            {
                                if (gridviewallow.EditIndex >= 0)
                                {
                                    ((Button)lastrow.FindControl("btnCode")).CommandArgument = lastrow.RowIndex.ToString();
                                    ((Button)lastrow.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                                    if (((Button)lastrow.FindControl("btnForeign")) != null)
                                    {
                                        ((Button)lastrow.FindControl("btnForeign")).CommandArgument = lastrow.RowIndex.ToString();
                                        ((Button)lastrow.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                                    }
                                    for (int i = 0; i < lastrow.Cells.Count - 1; i++)
                                    {
                                        lastrow.Cells[i].Attributes["onclick"] = "";
                                    }
                                }
                            }
                        }
                        ((Button)lastrow.FindControl("btnDeleteAllowCode")).CommandArgument = lastrow.RowIndex.ToString();
                    }
                }
            }

        }
    }
}
