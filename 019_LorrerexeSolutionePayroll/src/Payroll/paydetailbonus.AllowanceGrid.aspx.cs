/*
 * Handles editing, deleting and row binding for a payroll bonus page's allowance grid, whose rows
 * are held in session as a DataTable. When _bMultiCur is set the target grid is gridviewallow,
 * otherwise gridviewallowsingle. Each handler rebinds that grid from a copy of the session table,
 * so the session rows keep their real figures while the bound copy may have its rate and amount
 * columns replaced through PayrollRunAdapter. Edits and deletes only mark rows through ROWSTATE
 * and LASTOP, and deleted rows are also copied into a second session table. RowDataBound gives
 * each row's buttons its grid row index, which the delete button handler maps back to a table row
 * through the default view.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using ObjectLayer;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Puts one row into edit mode. It flags the row in the session table, rebinds the grid
        /// from a copy in which the other rows' figures may be replaced, and fills the code and
        /// currency picker grids and their count labels. When the hide check passes, it also masks
        /// the edited row's rate and amount boxes. e.NewEditIndex is a default-view position: with
        /// table row 1 deleted, edit index 1 names table row 2.
        /// </summary>
        protected void gridviewallow_RowEditing(object sender, GridViewEditEventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            DataTable dtHideWageEmployees = ((DataTable)Session["dtHideWageEmployees"]);
            DataTable tblAllowance = (DataTable)Session["tblAllowance"];
            // Copy brings over each row's values and row state, so changes made to tblEdit below
            // never reach the session table.
            DataTable tblEdit = tblAllowance.Copy();
            GridView gvSource = null;
            if (_bMultiCur)
                gvSource = gridviewallow;
            else
                gvSource = gridviewallowsingle;
            Session["bRowEditing"] = true;
            Session["DELETEDBUTTONCLICK"] = false;
            _ALLOWInEditMode = true;
            // When the session holds no code table, dtCodes keeps whatever the field already
            // holds.
            if (Session["dtCodes"] != null)
                dtCodes = (DataTable)Session["dtCodes"];

            // The edit marks go on the session table, not the copy, so the next save knows which
            // row changed. Grid row N is row N of the table's default view, which hides deleted
            // rows, because the grid is bound straight from this table.
            if (tblAllowance != null & tblAllowance.Rows.Count > 0)
            {
                tblAllowance.DefaultView[e.NewEditIndex].Row["ROWSTATE"] = "EDIT";
                tblAllowance.DefaultView[e.NewEditIndex].Row["LASTOP"] = "EDIT";
            }
            gvSource.Columns[2].ItemStyle.Wrap = true;
            // EditIndex is set before DataBind so the binding renders this row in edit mode.
            gvSource.EditIndex = e.NewEditIndex;
            // The three-argument GetHideWageChars call works as a yes/no test for this employee
            // against HIDEWAGE and dtHideWageEmployees. The four-argument form returns the text to
            // show in place of one value.
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                for (int i = 0; i < tblEdit.Rows.Count; i++)
                {
                    // The row under edit keeps its real figures so its input boxes are filled with
                    // them. Deleted rows are skipped because a deleted DataRow's fields cannot be
                    // written.
                    if (tblEdit.Rows[i].RowState != DataRowState.Deleted && tblEdit.Rows[i] != tblEdit.DefaultView[e.NewEditIndex].Row)
                    {
                        tblEdit.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, tblEdit.Rows[i]["RATE"].ToString());
                        tblEdit.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, tblEdit.Rows[i]["AMT_EE"].ToString());
                        tblEdit.Rows[i]["FAMOUNT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, tblEdit.Rows[i]["FAMOUNT_EE"].ToString());
                    }
                }
                // AcceptChanges on the copy removes the rows still marked Deleted and marks the
                // rest unchanged, so the copy's rows line up with the grid. The session table
                // keeps its row states.
                tblEdit.AcceptChanges();
            }
            gvSource.DataSource = tblEdit;
            gvSource.DataBind();
            gvSource.SelectedIndex = gvSource.EditIndex;

            // Rows are read from the grid that raised the event after the rebind, so the index
            // picks the freshly bound edit row.
            GridViewRow gr = ((GridView)sender).Rows[e.NewEditIndex];
            if (gr != null)
            {
                if (gvAllowanceCodes != null)
                {
                    gvAllowanceCodes.DataSource = dtCodes;
                    gvAllowanceCodes.DataBind();
                }
                // The plural is used only above one row, so both 0 and 1 read as "record found!".
                if (dtCodes.Rows.Count > 1)
                {
                    lblSummaryCodeText.Text = dtCodes.Rows.Count.ToString() + " records found!";
                }
                else
                {
                    lblSummaryCodeText.Text = dtCodes.Rows.Count.ToString() + " record found!";
                }
                DataTable dtcrncy;
                // With no currency table in session, the foreign-currency picker is bound to null
                // and its label reports 0.
                if (Session["tblcurrency"] != null)
                {
                    dtcrncy = (DataTable)Session["tblcurrency"];
                }
                else
                {
                    dtcrncy = null;
                }
                if (gvForeignCodes != null)
                {
                    gvForeignCodes.DataSource = dtcrncy;
                    gvForeignCodes.DataBind();
                }
                if (dtcrncy != null && dtcrncy.Rows.Count > 1)
                {
                    lblSummaryForeignText.Text = dtcrncy.Rows.Count.ToString() + " records found!";
                }
                else
                {
                    lblSummaryForeignText.Text = (dtcrncy != null ? dtcrncy.Rows.Count : 0).ToString() + " record found!";
                }
                if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
                {
                    TextBox txtRate = (TextBox)gr.FindControl("txtRate");
                    TextBox txtallowamount = (TextBox)gr.FindControl("txtallowamount");
                    Label lblallowforeign = (Label)gr.FindControl("lblallowforeign");
                    // A TextBox in password mode does not render its Text. Copying the text into a
                    // value attribute first keeps the real figure in the posted form while the
                    // browser shows it masked.
                    if (!string.IsNullOrEmpty(txtRate.Text))
                    {
                        txtRate.Attributes.Add("value", txtRate.Text);
                    }
                    if (!string.IsNullOrEmpty(txtallowamount.Text))
                    {
                        txtallowamount.Attributes.Add("value", txtallowamount.Text);
                    }
                    if (!string.IsNullOrEmpty(lblallowforeign.Text))
                    {
                        // A label cannot be masked, so the foreign amount's text is replaced with
                        // the four-argument result instead.
                        lblallowforeign.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, lblallowforeign.Text);
                    }
                    txtRate.TextMode = TextBoxMode.Password;
                    txtallowamount.TextMode = TextBoxMode.Password;
                }
            }
            // Adding a new allowance is switched off while a row is open for editing.
            btnNewAllow.Enabled = false;
            lblMessages.Text = "";
            UpdateProratedBackgroundCell();
        }

        /// <summary>
        /// Handles the grid's own Delete command, which the last-row click script set in
        /// RowDataBound posts as Delete$n. e.RowIndex is a default-view position. A row whose
        /// PAYCODE trims to BASIC is left alone, and the grid is not rebound for it.
        /// </summary>
        protected void gridviewallow_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            DataTable tblAllowance = (DataTable)Session["tblAllowance"];
            DataRow dr;
            GridView gvSource = null;
            if (_bMultiCur)
                gvSource = gridviewallow;
            else
                gvSource = gridviewallowsingle;
            if (tblAllowance != null && tblAllowance.Rows.Count > 0)
                if (tblAllowance.DefaultView[e.RowIndex].Row["PAYCODE"].ToString().Trim() != "BASIC")
                {
                    // The row is removed only when a deleted-rows table already exists in session.
                    // Without one the row stays, but edit mode is still closed and the grid is
                    // rebound.
                    if (Session["tbldeletedallow"] != null)
                    {
                        tbldeletedallow = (DataTable)Session["tbldeletedallow"];
                        DataRow deletedRow = tblAllowance.DefaultView[e.RowIndex].Row;
                        // ROWSTATE, LASTOP and OLDVALUE are written before Delete, because once
                        // the row is Deleted its current values can no longer be read or written.
                        deletedRow["ROWSTATE"] = "DELETE";
                        deletedRow["LASTOP"] = "DELETE";
                        deletedRow["OLDVALUE"] = deletedRow["AMT_EE"];
                        // A copy of the row's values goes into tbldeletedallow, where they stay
                        // readable after the source row is deleted.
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
                        // Delete marks the row Deleted, which drops it from DefaultView, so every
                        // later grid position shifts up by one. A row added since the last
                        // AcceptChanges is removed from the table at once instead.
                        deletedRow.Delete();
                    }
                    Session["tblAllowance"] = tblAllowance;
                    // Cancelling stops the GridView's own delete handling. The rows live in the
                    // session table and are rebound by hand below.
                    e.Cancel = true;
                    // Closing edit mode before the rebind keeps an open edit index from pointing
                    // at a row that has moved up.
                    gvSource.EditIndex = -1;
                    DataTable tblAllowanceEdit = tblAllowance.Copy();
                    DataTable dtEmployees = (DataTable)Session["dtHideWageEmployees"];
                    if (RunObj == null)
                    {
                        RunObj = new PayrollRunAdapter();
                    }
                    if (RunObj.GetHideWageChars(HIDEWAGE, dtEmployees, EMPCODE))
                    {
                        List<string> lstColNames = new List<string>();
                        lstColNames.Add("RATE");
                        lstColNames.Add("AMT_EE");
                        lstColNames.Add("FAMOUNT_EE");
                        // No row is exempt here, so the whole copy goes through GetHideWageTable
                        // for the three listed columns rather than through the per-row loop used
                        // when editing.
                        tblAllowanceEdit = RunObj.GetHideWageTable(lstColNames, tblAllowanceEdit);
                    }
                    gvSource.DataSource = tblAllowanceEdit;
                    gvSource.DataBind();
                    gvSource.SelectedIndex = -1;
                }
            lblMessages.Text = "";
            UpdateProratedBackgroundCell();
        }

        /// <summary>
        /// Deletes the row named by the button's CommandArgument, which RowDataBound sets to the
        /// grid row index. Before deleting, it copies what each grid row currently shows into a
        /// copy of the session table, so figures typed into any row survive the rebind.
        /// </summary>
        protected void btnDeleteAllowCode_Click(object sender, EventArgs e)
        {
            DataTable tblAllowance = (DataTable)Session["tblAllowance"];
            DataTable tblAllowSession = tblAllowance.Copy();
            DataRow dr;
            string strDelete = ((Button)sender).CommandArgument;
            int index = 0;
            GridView gvSource = null;
            if (_bMultiCur)
            {
                gvSource = gridviewallow;
            }
            else
            {
                gvSource = gridviewallowsingle;
            }
            // Grid row i is row i of the table's default view, which hides deleted rows. Rows with
            // an empty code box are left as stored.
            for (int i = 0; i < gvSource.Rows.Count; i++)
            {
                TextBox txtCode = (TextBox)gvSource.Rows[i].FindControl("txtCode");
                CheckBox chkSplitAmt = (CheckBox)gvSource.Rows[i].FindControl("chkSplitAmt");
                TextBox txtForeign = (TextBox)gvSource.Rows[i].FindControl("txtForeign");
                TextBox txtallowexchange = (TextBox)gvSource.Rows[i].FindControl("txtallowexchange");
                TextBox txtFrequency = (TextBox)gvSource.Rows[i].FindControl("txtFrequency");
                TextBox txtRate = (TextBox)gvSource.Rows[i].FindControl("txtRate");
                TextBox txtallowamount = (TextBox)gvSource.Rows[i].FindControl("txtallowamount");
                Label lblallowforeign = (Label)gvSource.Rows[i].FindControl("lblallowforeign");

                if (tblAllowSession != null && tblAllowSession.Rows.Count > 0 && tblAllowSession.DefaultView[i].Row != null && txtCode != null && !string.IsNullOrEmpty(txtCode.Text))
                {
                    // Each column is overwritten with its control's text, or an empty string when
                    // the control is absent. Cells 1 and 2 supply DESC and IS_FUND, and the split
                    // box becomes T or F, with F also used when the box is absent.
                    tblAllowSession.DefaultView[i].Row["PAYCODE"] = (txtCode != null ? txtCode.Text : "");
                    tblAllowSession.DefaultView[i].Row["DESC"] = (gvSource.Rows[i].Cells[1] != null ? gvSource.Rows[i].Cells[1].Text : "");
                    tblAllowSession.DefaultView[i].Row["IS_FUND"] = (gvSource.Rows[i].Cells[2] != null ? gvSource.Rows[i].Cells[2].Text : "");
                    tblAllowSession.DefaultView[i].Row["SPLIT_AMT"] = (chkSplitAmt != null ? chkSplitAmt.Checked ? "T" : "F" : "F");
                    tblAllowSession.DefaultView[i].Row["FCURR_CODE"] = (txtForeign != null ? txtForeign.Text : "");
                    tblAllowSession.DefaultView[i].Row["EXCHANGE_RATE"] = (txtallowexchange != null ? txtallowexchange.Text : "");
                    tblAllowSession.DefaultView[i].Row["FREQUENCY"] = (txtFrequency != null ? txtFrequency.Text : "");
                    tblAllowSession.DefaultView[i].Row["RATE"] = (txtRate != null ? txtRate.Text : "");
                    tblAllowSession.DefaultView[i].Row["AMT_EE"] = (txtallowamount != null ? txtallowamount.Text : "");
                    tblAllowSession.DefaultView[i].Row["FAMOUNT_EE"] = (lblallowforeign != null ? lblallowforeign.Text : "");
                }
            }
            // tblAllowance now points at a copy holding the grid input. The session entry is
            // replaced with it only when the delete branch below runs.
            tblAllowance = tblAllowSession.Copy();
            if (strDelete != null && strDelete.Trim() != "")
                try
                {
                    // The argument is a grid row index, mapped to a table position through the
                    // default view. For example, with table row 1 deleted, argument 2 gives view
                    // row 2, which is table row 3.
                    index = Convert.ToInt32(strDelete.Trim().ToUpper());
                    gvSource.Rows[index].Attributes["onclick"] = "";
                    index = tblAllowance.Rows.IndexOf(tblAllowance.DefaultView[index].Row);
                }
                catch { index = 0; }
            // Rows coded BASIC are refused. The test reads Rows[index] directly, which is why
            // index was first mapped to a table position.
            if (tblAllowance != null && tblAllowance.Rows.Count > 0 && strDelete != null && strDelete.Trim() != "" && tblAllowance.Rows[index]["PAYCODE"].ToString().Trim() != "BASIC")
            {
                if (Session["tbldeletedallow"] != null)
                {
                    tbldeletedallow = (DataTable)Session["tbldeletedallow"];
                    // Marks and copies the row the same way RowDeleting does, here also carrying
                    // the NO column into tbldeletedallow.
                    tblAllowance.Rows[index]["ROWSTATE"] = "DELETE";
                    tblAllowance.Rows[index]["LASTOP"] = "DELETE";
                    tblAllowance.Rows[index]["OLDVALUE"] = tblAllowance.Rows[index]["AMT_EE"];
                    dr = tbldeletedallow.NewRow();
                    dr["ID"] = tblAllowance.Rows[index]["ID"];
                    dr["PAYCODE"] = tblAllowance.Rows[index]["PAYCODE"];
                    dr["DESC"] = tblAllowance.Rows[index]["DESC"];
                    dr["IS_FUND"] = tblAllowance.Rows[index]["IS_FUND"];
                    dr["SPLIT_AMT"] = tblAllowance.Rows[index]["SPLIT_AMT"];
                    dr["FCURR_CODE"] = tblAllowance.Rows[index]["FCURR_CODE"];
                    dr["EXCHANGE_RATE"] = tblAllowance.Rows[index]["EXCHANGE_RATE"];
                    dr["FREQUENCY"] = tblAllowance.Rows[index]["FREQUENCY"];
                    dr["RATE"] = tblAllowance.Rows[index]["RATE"];
                    dr["AMT_EE"] = tblAllowance.Rows[index]["AMT_EE"];
                    dr["OLDVALUE"] = tblAllowance.Rows[index]["AMT_EE"];
                    dr["FAMOUNT_EE"] = tblAllowance.Rows[index]["FAMOUNT_EE"];
                    dr["NO"] = tblAllowance.Rows[index]["NO"];
                    dr["OT_TYPE"] = tblAllowance.Rows[index]["OT_TYPE"];
                    tbldeletedallow.Rows.Add(dr);
                    Session["tbldeletedallow"] = tbldeletedallow;
                    tblAllowance.Rows[index].Delete();
                }
                // The session now holds the input-updated copy, so unsaved grid edits persist
                // along with the deletion.
                Session["tblAllowance"] = tblAllowance;
                DataTable tblAllowanceEdit = tblAllowance.Copy();
                DataTable dtEmployees = (DataTable)Session["dtHideWageEmployees"];
                if (RunObj == null)
                {
                    RunObj = new PayrollRunAdapter();
                }
                if (RunObj.GetHideWageChars(HIDEWAGE, dtEmployees, EMPCODE))
                {
                    List<string> lstColNames = new List<string>();
                    lstColNames.Add("RATE");
                    lstColNames.Add("AMT_EE");
                    lstColNames.Add("FAMOUNT_EE");
                    tblAllowanceEdit = RunObj.GetHideWageTable(lstColNames, tblAllowanceEdit);
                }
                // EditIndex is reset so that no row reopens in edit mode after the rows shift.
                gvSource.EditIndex = -1;
                gvSource.DataSource = tblAllowanceEdit;
                gvSource.DataBind();
                index = -1;
            }
            lblMessages.Text = "";
            UpdateProratedBackgroundCell();
            // The removal so far exists only in the two session tables, which is what the save
            // prompt in this message refers to.
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete + "\r\n Please save to confirm deletion.", false, null);
        }

        protected void gvForeignCodes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        protected void gvAllowanceCodes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// Runs for each bound row, but instead of styling e.Row it re-applies rules to the first
        /// and last rows currently in the sender's Rows collection, so the final call decides how
        /// they end up. Cell 1 holds the description and cell 9 the delete button. The loops clear
        /// click script from every cell except the last.
        /// </summary>
        protected void gridviewallow_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            bool lastRowDelete = false;
            string paycode = "";
            // When ALLOWCODEDELETED is set, the last row's click posts a Delete command. The flag
            // is cleared once the footer binds, so it lasts for a single binding pass.
            if (Session["ALLOWCODEDELETED"] != null)
            {
                if ((bool)Session["ALLOWCODEDELETED"])
                    lastRowDelete = true;
            }
            if (e.Row.RowType == DataControlRowType.Footer & lastRowDelete)
            {
                Session["ALLOWCODEDELETED"] = false;
            }
            if (gridviewallow != null)
            {
                if (gridviewallow.Rows.Count > 0)
                {
                    GridView myChildGridView = (GridView)sender;
                    DataControlFieldCell startPaycode = myChildGridView.Rows[0].Cells[1] as DataControlFieldCell;
                    DataControlFieldCell endPaycode = myChildGridView.Rows[myChildGridView.Rows.Count - 1].Cells[1] as DataControlFieldCell;
                    GridViewRow grStart, grEnd;
                    // grEnd stays null when there is only one row. The last-row block below also
                    // requires two rows, so it never reads a null grEnd.
                    if (gridviewallow.Rows.Count >= 2)
                    {
                        grEnd = myChildGridView.Rows[myChildGridView.Rows.Count - 1];
                        grStart = myChildGridView.Rows[0];
                    }
                    else if (gridviewallow.Rows.Count == 1)
                    {
                        grStart = myChildGridView.Rows[0];
                        grEnd = null;
                    }
                    else
                    {
                        grStart = null;
                        grEnd = null;
                    }
                    // First-row rules apply only when the row's description cell has text.
                    if (startPaycode != null && startPaycode.Text.Length > 0)
                    {
                        DataControlFieldCell cellDelete = myChildGridView.Rows[0].Cells[9] as DataControlFieldCell;
                        paycode = "";


                        // paycode is the code label's text trimmed and upper-cased, so " cdac "
                        // becomes CDAC. This lets fund rows be caught by code as well as by
                        // description.
                        Label lbl = ((Label)grStart.FindControl("lblAllowanceCode1"));
                        if (lbl != null && !string.IsNullOrEmpty(lbl.Text))
                        {
                            paycode = lbl.Text.Trim().ToUpper();
                        }
                        // A basic-salary first row has its code box and picker hidden in favour of
                        // the label. Its split box and delete button are disabled, and the button
                        // gets the disabled style.
                        if (startPaycode.Text.ToUpper().Trim() == "BASIC SALARY")
                        {
                            if (grStart.Cells[0].FindControl("txtCode") != null)
                            {
                                (grStart.Cells[0].FindControl("txtCode") as TextBox).Visible = false;
                            }
                            if (grStart.Cells[0].FindControl("btnCode") != null)
                            {
                                (grStart.Cells[0].FindControl("btnCode") as Button).Visible = false;
                            }
                            ((Label)grStart.FindControl("lblAllowanceCode1")).Visible = true;
                            if (grStart.Cells[0].FindControl("chkSplitAmt") != null)
                            {
                                (grStart.Cells[0].FindControl("chkSplitAmt") as CheckBox).Enabled = false;
                            }
                            cellDelete.Enabled = false;
                            Button btnDelete;
                            btnDelete = (Button)cellDelete.FindControl("btnDeleteAllowCode");
                            if (btnDelete != null)
                            {
                                btnDelete.CssClass = "deleteImgDisabled";
                                btnDelete.Enabled = false;
                            }

                            // Click script is cleared on either path. When LOCKBASICSALARY is on
                            // and EMPCODE matches the session token's Empno, it is cleared on the
                            // whole row. Otherwise it is cleared on every cell but the last,
                            // whichever edit-index branch runs.
                            if (LOCKBASICSALARY && grStart != null &&
                                !string.IsNullOrEmpty(EMPCODE) &&
                                !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).Empno) &&
                                EMPCODE.Trim() == ((EPayrollToken)Session["EPayrollToken"]).Empno.Trim())
                            {
                                grStart.Attributes["onclick"] = "";
                            }
                            else
                            {
                                if (gridviewallow.EditIndex < 0 &&
                                         grStart != null)
                                {

                                    for (int i = 0; i < grStart.Cells.Count - 1; i++)
                                    {
                                        grStart.Cells[i].Attributes["onclick"] = "";
                                    }
                                }
                                else
                                {
                                    if (grStart != null)
                                    {
                                        for (int i = 0; i < grStart.Cells.Count - 1; i++)
                                        {
                                            grStart.Cells[i].Attributes["onclick"] = "";
                                        }
                                    }
                                }
                            }
                        }
                        else if (startPaycode.Text.ToUpper().Trim() != "SINDA FUND" &&
                                startPaycode.Text.ToUpper().Trim() != "CHINESE DEVT ASST. FUND" &&
                                startPaycode.Text.ToUpper().Trim() != "MOSQUE MENDAKI BLDG FUND" &&
                                startPaycode.Text.ToUpper().Trim() != "EURASIAN COMMUNITY FUND" &&
                                paycode != "CDAC" && paycode != "SINDA" && paycode != "MOSQ" && paycode != "EUCF")
                        {
                            // Any other non-fund first row gets an enabled delete cell and a
                            // visible code box and picker. The picker, foreign-currency and delete
                            // buttons carry the row index as CommandArgument, which
                            // btnDeleteAllowCode_Click and the popup commands read back.
                            cellDelete.Enabled = true;
                            if (gridviewallow.EditIndex < 0 &&
                                         grStart != null)
                            {

                                for (int i = 0; i < grStart.Cells.Count - 1; i++)
                                {
                                    grStart.Cells[i].Attributes["onclick"] = "";
                                }
                            }
                            else
                            {
                                if (grStart != null)
                                {
                                    for (int i = 0; i < grStart.Cells.Count - 1; i++)
                                    {
                                        grStart.Cells[i].Attributes["onclick"] = "";
                                    }
                                }
                            }
                            if (grStart.Cells[0].FindControl("txtCode") != null)
                            {
                                (grStart.Cells[0].FindControl("txtCode") as TextBox).Visible = true;
                            }
                            if (grStart.Cells[0].FindControl("btnCode") != null)
                            {
                                (grStart.FindControl("btnCode") as Button).Visible = true;
                                (grStart.FindControl("btnCode") as Button).CommandArgument = grStart.RowIndex.ToString();
                                (grStart.FindControl("btnCode") as Button).CommandName = "SelectPopupAllowance";
                            }
                            if ((grStart.FindControl("btnForeign") as Button) != null)
                            {
                                (grStart.FindControl("btnForeign") as Button).CommandArgument = grStart.RowIndex.ToString();
                                (grStart.FindControl("btnForeign") as Button).CommandName = "SelectPopupForeign";
                            }
                            (cellDelete.FindControl("btnDeleteAllowCode") as Button).CommandArgument = grStart.RowIndex.ToString();
                        }
                        else
                        {
                            // A fund first row keeps its code box writable and its pickers wired,
                            // but its delete cell is left as it was bound.
                            if (grStart.Cells[0].FindControl("txtCode") != null)
                            {
                                (grStart.Cells[0].FindControl("txtCode") as TextBox).ReadOnly = false;
                            }
                            if (grStart.Cells[0].FindControl("btnCode") != null)
                            {
                                (grStart.FindControl("btnCode") as Button).Visible = true;
                                (grStart.FindControl("btnCode") as Button).CommandArgument = grStart.RowIndex.ToString();
                                (grStart.FindControl("btnCode") as Button).CommandName = "SelectPopupAllowance";
                            }
                            if ((grStart.FindControl("btnForeign") as Button) != null)
                            {
                                (grStart.FindControl("btnForeign") as Button).CommandArgument = grStart.RowIndex.ToString();
                                (grStart.FindControl("btnForeign") as Button).CommandName = "SelectPopupForeign";
                            }
                        }
                    }
                    // Last-row rules need at least two rows, so they never touch the first row.
                    // The delete button starts with the enabled style, which the fund branch then
                    // overrides.
                    if (gridviewallow.Rows.Count >= 2 && endPaycode != null && endPaycode.Text.Length > 0)
                    {
                        DataControlFieldCell cellDelete = myChildGridView.Rows[myChildGridView.Rows.Count - 1].Cells[9] as DataControlFieldCell;
                        Button btnDelete;
                        btnDelete = (Button)cellDelete.FindControl("btnDeleteAllowCode");
                        if (btnDelete != null)
                        {
                            btnDelete.CssClass = "deleteImg";
                        }
                        TextBox txtEndPaycode = (TextBox)grEnd.FindControl("txtCode");
                        paycode = "";


                        Label lbl = ((Label)grEnd.FindControl("lblAllowanceCode1"));
                        if (lbl != null && !string.IsNullOrEmpty(lbl.Text))
                        {
                            paycode = lbl.Text.Trim().ToUpper();
                        }
                        // A fund last row, matched by description or by code, loses its delete
                        // button and click script. Each input is hidden and its read-only label is
                        // shown instead, so none of its values can be changed in the grid.
                        if (endPaycode.Text.ToUpper().Trim() == "SINDA FUND" ||
                                endPaycode.Text.ToUpper().Trim() == "CHINESE DEVT ASST. FUND" ||
                                endPaycode.Text.ToUpper().Trim() == "MOSQUE MENDAKI BLDG FUND" ||
                                endPaycode.Text.ToUpper().Trim() == "EURASIAN COMMUNITY FUND" ||
                                paycode == "CDAC" || paycode == "EUCF" || paycode == "SINDA" || paycode == "MOSQ")
                        {
                            cellDelete.Enabled = false;
                            if (btnDelete != null)
                            {
                                btnDelete.CssClass = "deleteImgDisabled";
                                btnDelete.Enabled = false;
                            }
                            grEnd.Attributes["onclick"] = "";
                            (grEnd.FindControl("txtCode") as TextBox).Visible = false;
                            (grEnd.FindControl("btnCode") as Button).Visible = false;

                            (grEnd.FindControl("txtForeign") as TextBox).Visible = false;
                            (grEnd.FindControl("btnForeign") as Button).Visible = false;
                            (grEnd.FindControl("txtallowexchange") as TextBox).Visible = false;

                            (grEnd.FindControl("txtFrequency") as TextBox).Visible = false;

                            (grEnd.FindControl("txtRate") as TextBox).Visible = false;
                            (grEnd.FindControl("txtallowamount") as TextBox).Visible = false;
                            (grEnd.FindControl("chkSplitAmt") as CheckBox).Enabled = false;

                            (grEnd.FindControl("lblAllowanceCode1") as Label).Visible = true;
                            (grEnd.FindControl("lblForeign1") as Label).Visible = true;
                            (grEnd.FindControl("lblallowexchange1") as Label).Visible = true;
                            (grEnd.FindControl("lblRate1") as Label).Visible = true;
                            (grEnd.FindControl("lblallowamount1") as Label).Visible = true;
                        }
                        else if (lastRowDelete)
                        {
                            // GetPostBackClientHyperlink with Delete$n makes a click on the row
                            // post back a GridView Delete command for row n. That command raises
                            // gridviewallow_RowDeleting with that RowIndex.
                            grEnd.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(this.gridviewallow,
                                                              "Delete$" + (myChildGridView.Rows.Count - 1).ToString());
                        }
                        else if (gridviewallow.EditIndex < 0)
                        {
                            (grEnd.FindControl("btnCode") as Button).CommandArgument = grEnd.RowIndex.ToString();
                            (grEnd.FindControl("btnCode") as Button).CommandName = "SelectPopupAllowance";
                            // btnForeign is optional and is wired with the row index only when the
                            // row has one. btnCode is wired unconditionally just above.
                            if ((grEnd.FindControl("btnForeign") as Button) != null)
                            {
                                (grEnd.FindControl("btnForeign") as Button).CommandArgument = grEnd.RowIndex.ToString();
                                (grEnd.FindControl("btnForeign") as Button).CommandName = "SelectPopupForeign";
                            }
                            // Cell click script is cleared here the same way whether or not a row
                            // is in edit mode.
                            for (int i = 0; i < grEnd.Cells.Count - 1; i++)
                            {
                                grEnd.Cells[i].Attributes["onclick"] = "";
                            }
                        }
                        else if (gridviewallow.EditIndex >= 0)
                        {
                            (grEnd.FindControl("btnCode") as Button).CommandArgument = grEnd.RowIndex.ToString();
                            (grEnd.FindControl("btnCode") as Button).CommandName = "SelectPopupAllowance";
                            if ((grEnd.FindControl("btnForeign") as Button) != null)
                            {
                                (grEnd.FindControl("btnForeign") as Button).CommandArgument = grEnd.RowIndex.ToString();
                                (grEnd.FindControl("btnForeign") as Button).CommandName = "SelectPopupForeign";
                            }
                            for (int i = 0; i < grEnd.Cells.Count - 1; i++)
                            {
                                grEnd.Cells[i].Attributes["onclick"] = "";
                            }
                        }
                        (grEnd.FindControl("btnDeleteAllowCode") as Button).CommandArgument = grEnd.RowIndex.ToString();
                    }
                }
            }
        }
    }
}
