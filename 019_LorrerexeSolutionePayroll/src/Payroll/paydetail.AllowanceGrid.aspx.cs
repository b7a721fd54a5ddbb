/*
 * Lets the user edit and delete an employee's allowance rows in the pay detail page's allowance
 * grid. The working data is the session table "tblAllowance", and the grid is rebound from a copy
 * of it after each change. _bMultiCur picks the multi-currency grid or the single-currency grid
 * for every step. When wages are hidden for the employee, the rate and amount columns are masked
 * in the bound copy only, so the session table keeps the real figures. A delete marks the row,
 * copies it into the session table "tbldeletedallow" and marks it Deleted, and the message asks
 * the user to save. The row-data-bound handler locks the basic salary and fund rows and gives the
 * lookup and delete buttons the row index they act on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Bank;
using Lorrerex.eSolution.ePayroll.Core;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
/// <summary>
///paydetail (aspx.cs)
///Used for Setting revision of employee's salary. 
/// </summary>
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, ICallbackEventHandler
    {
        #region gridViewDate
        /// <summary>
        /// Puts the chosen grid row into edit mode. The session table is marked in place, while the
        /// grid is bound to a copy whose wage columns may be masked. The edit row itself stays
        /// unmasked so its textboxes start with the real figures, and those boxes are then hidden
        /// by switching them to password mode.
        /// </summary>
        protected void gridviewallow_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // check whether to hide wages or not

            RunObj = new PayrollRunAdapter();
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            // dt is the table object held in Session, not a copy, so the EDIT marks set below
            // change the session state directly.
            DataTable dt = (DataTable)Session["tblAllowance"];

            // The copy is taken before the EDIT marks are set, so it is used only for display and
            // never written back.
            System.Data.DataTable dtTemp = dt.Copy();

            GridView gridviewallow1 = null;
            // The chosen grid is the one set into edit mode and rebound below; the other grid is
            // left as it was.
            if (_bMultiCur)
            {
                gridviewallow1 = gridviewallow;
            }
            else
            {
                gridviewallow1 = gridviewallowsingle;
            }
            // These session flags and _ALLOWInEditMode record that the page is now in edit mode
            // and that the last action was not a delete button click.
            Session["bRowEditing"] = true;
            Session["DELETEDBUTTONCLICK"] = false;
            _ALLOWInEditMode = true;


            // When the session holds no code table, dtCodes keeps whatever value it already had.
            // It is bound below to the allowance code popup list.
            if (Session["dtCodes"] != null)
            {

                dtCodes = (DataTable)Session["dtCodes"];         
            }
            
            // Marks the chosen row as being edited so the save logic can tell it from unchanged
            // rows. Grid row N is row N of the table's default view, which hides deleted rows.
            if (dt != null & dt.Rows.Count > 0)
            {
                dt.DefaultView[e.NewEditIndex].Row["ROWSTATE"] = "EDIT";
                dt.DefaultView[e.NewEditIndex].Row["LASTOP"] = "EDIT";
            }
        


            gridviewallow1.Columns[2].ItemStyle.Wrap = true;

            // EditIndex must be set before DataBind so that the chosen row is created from its
            // edit template.
            gridviewallow1.EditIndex = e.NewEditIndex;

            // check whether to hide wages or not
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees,EMPCODE ) == true)
            {
                // Masks RATE, AMT_EE and FAMOUNT_EE in every undeleted row except the row being
                // edited. Deleted rows are skipped because reading the current values of a Deleted
                // row throws.
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i].RowState != DataRowState.Deleted && dtTemp.Rows[i] != dtTemp.DefaultView[e.NewEditIndex].Row)//once to ignore the edit index row
                    {
                        dtTemp.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, dtTemp.Rows[i]["RATE"].ToString());
                        dtTemp.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, dtTemp.Rows[i]["AMT_EE"].ToString());
                        dtTemp.Rows[i]["FAMOUNT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, dtTemp.Rows[i]["FAMOUNT_EE"].ToString());

                    }
                }
                // AcceptChanges commits the masked values and also drops rows in the Deleted state
                // from the copy. The bound copy then holds only the visible rows.
                dtTemp.AcceptChanges();
            }


            gridviewallow1.DataSource = dtTemp;
            gridviewallow1.DataBind();
            // Selecting the edit row's index highlights the row being edited.
            gridviewallow1.SelectedIndex = gridviewallow1.EditIndex;
            // Reads the freshly bound edit row from the grid that raised the event; the controls
            // found in it below are its edit-template boxes.
            GridViewRow row = ((GridView)sender).Rows[e.NewEditIndex];
            if (row != null)
            {
                //add for Allowance Code Popup list
                if (gvAllowanceCodes != null)
                {
                    gvAllowanceCodes.DataSource = dtCodes;
                    gvAllowanceCodes.DataBind();
                }
                // Example: one code gives "1 record found!", three codes give "3 records found!",
                // and zero codes also take the singular form.
                if (dtCodes.Rows.Count > 1)
                {
                    lblSummaryCodeText.Text = dtCodes.Rows.Count.ToString() + " records found!";
                }
                else
                {
                    lblSummaryCodeText.Text = dtCodes.Rows.Count.ToString() + " record found!";
                }
                //fill the popup's list
                DataTable dtCurr;
                // Without a currency table in session, the foreign code list is bound to null and
                // its label reports "0 record found!".
                if (Session["tblcurrency"] != null)
                {
                    dtCurr = (DataTable)Session["tblcurrency"];
                }
                else
                {
                    dtCurr = null;
                }

                if (gvForeignCodes != null)
                {
                    gvForeignCodes.DataSource = dtCurr;
                    gvForeignCodes.DataBind();
                }
                if (dtCurr != null && dtCurr.Rows.Count > 1)
                {
                    lblSummaryForeignText.Text = dtCurr.Rows.Count.ToString() + " records found!";
                }
                else
                {
                    lblSummaryForeignText.Text = (dtCurr != null ? dtCurr.Rows.Count : 0).ToString() + " record found!";
                }

                // check whether to hide wages or not
                if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE ) == true)
                {
                    TextBox txtRate = (TextBox)row.FindControl("txtRate");
                    TextBox txtallowamount = (TextBox)row.FindControl("txtallowamount");
                    Label lblallowforeign = (Label)row.FindControl("lblallowforeign");

                    
                    // A TextBox in password mode does not render its Text as the value attribute,
                    // so the value is added as an attribute by hand. Without this, the masked rate
                    // and amount boxes would render empty.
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
                        // The foreign amount is only a label, so it is masked directly instead of
                        // being put into password mode.
                        lblallowforeign.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE ,lblallowforeign.Text);
                    }
                    txtRate.TextMode = TextBoxMode.Password;
                    txtallowamount.TextMode = TextBoxMode.Password;
                }




            }
            // Adding a new allowance is blocked while a row is in edit mode.
            btnNewAllow.Enabled = false;
            UpdateProratedBackgroundCell();
            
        }
        #endregion
        /// <summary>
        /// Handles the grid's own Delete command, which is also raised by the row onclick postback
        /// set in gridviewallow_RowDataBound. e.RowIndex is used directly as a position in the
        /// session table's Rows collection. The BASIC pay code is never removed here.
        /// </summary>
        protected void gridviewallow_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            DataTable dt = (DataTable)Session["tblAllowance"];
            DataRow dr;
            GridView gridviewallow1 = null;
            if (_bMultiCur)
            {
                gridviewallow1 = gridviewallow;
            }
            else
            {
                gridviewallow1 = gridviewallowsingle;
            }


            if (dt != null && dt.Rows.Count > 0 && dt.Rows[e.RowIndex]["PAYCODE"].ToString().Trim() != "BASIC")
            {
                // The deletion only happens when the deleted-rows table exists in session;
                // otherwise the row stays as it is, but the grid is still rebound below.
                if (Session["tbldeletedallow"] != null)
                {
                    tbldeletedallow = (DataTable)Session["tbldeletedallow"];
                    dt.Rows[e.RowIndex]["ROWSTATE"] = "DELETE";
                    dt.Rows[e.RowIndex]["LASTOP"] = "DELETE";
                    // OLDVALUE keeps the amount at the time of deletion. It is set both on the
                    // marked row and on its copy in the deleted-rows table.
                    dt.Rows[e.RowIndex]["OLDVALUE"] = dt.Rows[e.RowIndex]["AMT_EE"];

                    dr = tbldeletedallow.NewRow();
                    dr["ID"] = dt.Rows[e.RowIndex]["ID"];
                    dr["PAYCODE"] = dt.Rows[e.RowIndex]["PAYCODE"];
                    dr["DESC"] = dt.Rows[e.RowIndex]["DESC"];
                    dr["IS_FUND"] = dt.Rows[e.RowIndex]["IS_FUND"];
                    dr["SPLIT_AMT"] = dt.Rows[e.RowIndex]["SPLIT_AMT"];
                    dr["FCURR_CODE"] = dt.Rows[e.RowIndex]["FCURR_CODE"];
                    dr["EXCHANGE_RATE"] = dt.Rows[e.RowIndex]["EXCHANGE_RATE"];
                    dr["FREQUENCY"] = dt.Rows[e.RowIndex]["FREQUENCY"];
                    dr["RATE"] = dt.Rows[e.RowIndex]["RATE"];
                    dr["AMT_EE"] = dt.Rows[e.RowIndex]["AMT_EE"];
                    dr["OLDVALUE"] = dt.Rows[e.RowIndex]["AMT_EE"];
                    dr["FAMOUNT_EE"] = dt.Rows[e.RowIndex]["FAMOUNT_EE"];
                    dr["OT_TYPE"] = dt.Rows[e.RowIndex]["OT_TYPE"];
                    tbldeletedallow.Rows.Add(dr);
                    Session["tbldeletedallow"] = tbldeletedallow;
                    // Delete marks an existing row as Deleted, so it stays in the table with its
                    // DELETE marks. A row added since the last AcceptChanges is removed outright.
                    dt.Rows[e.RowIndex].Delete();
                }
                Session["tblAllowance"] = dt;
                // Cancelling stops the GridView from running its own data-source delete. The grid
                // is bound straight to a DataTable, and the row has already been handled above.
                e.Cancel = true;
                // Leaves edit mode before rebinding so that no row is rendered from its edit
                // template.
                gridviewallow1.EditIndex = -1;
                DataTable dtNewTemp = dt.Copy();
                DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
                if (RunObj == null)
                {
                    RunObj = new PayrollRunAdapter();
                }
                // When wages are hidden, GetHideWageTable masks the three wage columns in the copy
                // only; the session table keeps the real values.
                if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
                {
                    List<string> columnNames = new List<string>();
                    columnNames.Add("RATE");
                    columnNames.Add("AMT_EE");
                    columnNames.Add("FAMOUNT_EE");

                    dtNewTemp = RunObj.GetHideWageTable(columnNames, dtNewTemp);
                }
                gridviewallow1.DataSource = dtNewTemp;
                gridviewallow1.DataBind();
                gridviewallow1.SelectedIndex = -1;
            }
            UpdateProratedBackgroundCell();      
        }
        /// <summary>
        /// Handles the delete button inside a grid row. Its CommandArgument holds the grid row
        /// index set in gridviewallow_RowDataBound. The handler first copies the values typed into
        /// every grid row back into a copy of the session table, so unsaved edits survive the
        /// rebind. It then maps the grid index to a table position and deletes that row the same
        /// way as gridviewallow_RowDeleting.
        /// </summary>
        protected void btnDeleteAllowCode_Click(object sender, EventArgs e)
        {
            DataTable dt = (DataTable)Session["tblAllowance"];
            DataTable Tempdt = dt.Copy();
            DataRow dr;
            string sRowIndex = ((Button)sender).CommandArgument;
            int iDelRowIndex = 0;

            GridView gridviewallow1 = null;
            if (_bMultiCur)
            {
                gridviewallow1 = gridviewallow;
            }
            else
            {
                gridviewallow1 = gridviewallowsingle;
            }
            if (RunObj == null)
            {
                RunObj = new PayrollRunAdapter();
            }
            // Read once here so the loop below knows whether the wage boxes hold masked text
            // instead of real figures.
            bool bHideWage = RunObj.GetHideWageChars(HIDEWAGE, (DataTable)Session["dtHideWageEmployees"], EMPCODE);
            for (int i = 0; i < gridviewallow1.Rows.Count; i++)
            {
                TextBox txtCode = (TextBox)gridviewallow1.Rows[i].FindControl("txtCode");
                CheckBox chkSplitAmt = (CheckBox)gridviewallow1.Rows[i].FindControl("chkSplitAmt");
                TextBox txtForeign = (TextBox)gridviewallow1.Rows[i].FindControl("txtForeign");
                TextBox txtallowexchange = (TextBox)gridviewallow1.Rows[i].FindControl("txtallowexchange");
                TextBox txtFrequency = (TextBox)gridviewallow1.Rows[i].FindControl("txtFrequency");
                TextBox txtRate = (TextBox)gridviewallow1.Rows[i].FindControl("txtRate");
                TextBox txtallowamount = (TextBox)gridviewallow1.Rows[i].FindControl("txtallowamount");
                Label lblallowforeign = (Label)gridviewallow1.Rows[i].FindControl("lblallowforeign");

                // Rows with an empty code field are left with their stored values. Grid row i is
                // taken to match the i-th undeleted table row.
                if (Tempdt != null && Tempdt.Rows.Count > 0 && Tempdt.Rows[i] != null && txtCode != null && !string.IsNullOrEmpty(txtCode.Text))
                {
                    // Grid rows are matched to table rows through DefaultView, which skips deleted
                    // rows. Example: with table rows A (deleted), B and C, grid row 1 maps to C.
                    DataRow drGrid = Tempdt.DefaultView[i].Row;
                    drGrid["PAYCODE"] = (txtCode != null ? txtCode.Text : "");
                    drGrid["DESC"] = (gridviewallow1.Rows[i].Cells[1] != null ? gridviewallow1.Rows[i].Cells[1].Text : "");
                    drGrid["IS_FUND"] = (gridviewallow1.Rows[i].Cells[2] != null ? gridviewallow1.Rows[i].Cells[2].Text : "");
                    // The split checkbox is stored as "T" or "F", and a missing checkbox counts as
                    // "F".
                    drGrid["SPLIT_AMT"] = (chkSplitAmt != null ? (chkSplitAmt.Checked ? "T" : "F") : "F");
                    drGrid["FCURR_CODE"] = (txtForeign != null ? txtForeign.Text : "");
                    drGrid["EXCHANGE_RATE"] = (txtallowexchange != null ? txtallowexchange.Text : "");
                    drGrid["FREQUENCY"] = (txtFrequency != null ? txtFrequency.Text : "");
                    // When wages are hidden, the grid shows masked text, so RATE, AMT_EE and
                    // FAMOUNT_EE are not copied back and the stored figures stay intact.
                    if (!bHideWage)
                    {
                        drGrid["RATE"] = (txtRate != null ? txtRate.Text : "");
                        drGrid["AMT_EE"] = (txtallowamount != null ? txtallowamount.Text : "");
                        drGrid["FAMOUNT_EE"] = (lblallowforeign != null ? lblallowforeign.Text : "");
                    }
                }
            }

            // The harvested copy becomes the working table, so the deletion below is applied to it
            // and it is what gets stored in session.
            dt = Tempdt.Copy();

            if (sRowIndex != null && sRowIndex.Trim() != "")
            {
                try
                {
                    // A CommandArgument that is not a whole number falls back to index 0. The grid
                    // row's onclick is cleared before that row is deleted.
                    iDelRowIndex = System.Convert.ToInt32(sRowIndex.Trim().ToUpper());
                    gridviewallow1.Rows[iDelRowIndex].Attributes["onclick"] = "";
                }
                catch
                {
                    iDelRowIndex = 0;
                }
                // Converts the grid index into a position in dt.Rows. Example: with table rows 0
                // (deleted), 1 and 2, grid index 1 gives DefaultView[1].Row, which is row 2, so
                // iDelRowIndex becomes 2. An index at or past the end of the view is left
                // unchanged.
                iDelRowIndex = iDelRowIndex < dt.DefaultView.Count ? dt.Rows.IndexOf(dt.DefaultView[iDelRowIndex].Row) : iDelRowIndex;
            }

            // Nothing is deleted without a row index argument, and the BASIC pay code is never
            // deleted.
            if (dt != null && dt.Rows.Count > 0 && sRowIndex != null && sRowIndex.Trim() != "" && dt.Rows[iDelRowIndex]["PAYCODE"].ToString().Trim() != "BASIC")
            {
                if (Session["tbldeletedallow"] != null)
                {
                    tbldeletedallow = (DataTable)Session["tbldeletedallow"];
                    dt.Rows[iDelRowIndex]["ROWSTATE"] = "DELETE";
                    dt.Rows[iDelRowIndex]["LASTOP"] = "DELETE";
                    dt.Rows[iDelRowIndex]["OLDVALUE"] = dt.Rows[iDelRowIndex]["AMT_EE"];

                    dr = tbldeletedallow.NewRow();
                    dr["ID"] = dt.Rows[iDelRowIndex]["ID"];
                    dr["PAYCODE"] = dt.Rows[iDelRowIndex]["PAYCODE"];
                    dr["DESC"] = dt.Rows[iDelRowIndex]["DESC"];
                    dr["IS_FUND"] = dt.Rows[iDelRowIndex]["IS_FUND"];
                    dr["SPLIT_AMT"] = dt.Rows[iDelRowIndex]["SPLIT_AMT"];
                    dr["FCURR_CODE"] = dt.Rows[iDelRowIndex]["FCURR_CODE"];
                    dr["EXCHANGE_RATE"] = dt.Rows[iDelRowIndex]["EXCHANGE_RATE"];
                    dr["FREQUENCY"] = dt.Rows[iDelRowIndex]["FREQUENCY"];
                    dr["RATE"] = dt.Rows[iDelRowIndex]["RATE"];
                    dr["AMT_EE"] = dt.Rows[iDelRowIndex]["AMT_EE"];
                    dr["OLDVALUE"] = dt.Rows[iDelRowIndex]["AMT_EE"];
                    dr["FAMOUNT_EE"] = dt.Rows[iDelRowIndex]["FAMOUNT_EE"];
                    // Unlike gridviewallow_RowDeleting, this copy also carries the NO column.
                    dr["NO"] = dt.Rows[iDelRowIndex]["NO"];
                    dr["OT_TYPE"] = dt.Rows[iDelRowIndex]["OT_TYPE"];

                    tbldeletedallow.Rows.Add(dr);
                    Session["tbldeletedallow"] = tbldeletedallow;
                    dt.Rows[iDelRowIndex].Delete();
                   
                }
                // The session table now holds the harvested values of all rows together with the
                // deletion mark.
                Session["tblAllowance"] = dt;


                // check whether to hide wages or not
                DataTable dtNewTemp = dt.Copy();
                // The grid is rebound from a copy so that masking the wage columns leaves the
                // session table untouched.
                DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
                if (RunObj == null)
                {
                    RunObj = new PayrollRunAdapter();
                }
                if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
                {
                    List<string> columnNames = new List<string>();
                    columnNames.Add("RATE");
                    columnNames.Add("AMT_EE");
                    columnNames.Add("FAMOUNT_EE");

                    dtNewTemp = RunObj.GetHideWageTable(columnNames, dtNewTemp);
                }
                // Edit mode is cleared before rebinding, so every row is rendered from its item
                // template.
                gridviewallow1.EditIndex = -1;
                gridviewallow1.DataSource = dtNewTemp;
                gridviewallow1.DataBind();
                iDelRowIndex = -1;
            }
            UpdateProratedBackgroundCell();
            // The deletion is kept only in session; the message asks the user to save to make it
            // final.
            MsgBoxPayroll(this.Page, MessageIcon.Success, "Delete successful! Please save to confirm deletion", false);        
        }
        /// <summary>
        /// Left empty, so binding the foreign currency list changes nothing per row.
        /// </summary>
        protected void gvForeignCodes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }
        /// <summary>
        /// Left empty, so binding the allowance code list changes nothing per row.
        /// </summary>
        protected void gvAllowanceCodes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }
        /// <summary>
        /// Runs for every row the grid binds, including the header and footer. Each time, it
        /// reworks the grid's first and last rows from its Rows collection rather than e.Row. The
        /// first row is locked when it is the basic salary and opened for code and currency lookups
        /// otherwise. The last row is locked when it is one of the four funds. Lookup and delete
        /// buttons get the row index as CommandArgument.
        /// </summary>
        protected void gridviewallow_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ///To retain the button in disabled view and also disable the onclick event for the disabled row
            bool BALLOWCODEDELETED = false;
            // ALLOWCODEDELETED stays on for one whole binding pass: it is read for every row and
            // cleared only when the footer comes through, after all data rows have been bound.
            if (Session["ALLOWCODEDELETED"] != null && ((bool)Session["ALLOWCODEDELETED"]) == true)
            {
                    BALLOWCODEDELETED = true;
            }

            if ((e.Row.RowType == DataControlRowType.Footer) && (BALLOWCODEDELETED))
            {
                Session["ALLOWCODEDELETED"] = false;
            }

            // Row counts are taken from gridviewallow, while cells and controls are read from
            // sender, the grid being bound.
            if (gridviewallow != null && gridviewallow.Rows.Count > 0)
            {
                GridView gvAllowance = (GridView)sender;
                // Cells[1] holds the description text used below to recognise the basic salary and
                // fund rows.
                DataControlFieldCell firstFooterDCFRowCell = gvAllowance.Rows[0].Cells[1] as DataControlFieldCell;
                DataControlFieldCell lastFooterDCFRowCell = gvAllowance.Rows[gvAllowance.Rows.Count - 1].Cells[1] as DataControlFieldCell;

                GridViewRow gridViewRowBottom = null;
                GridViewRow gridViewRowTop = null;

                // With exactly one row, only the top row is set up, and the bottom-row section
                // further down also needs at least two rows.
                if (gridviewallow.Rows.Count >= 2)
                {
                    gridViewRowBottom = gvAllowance.Rows[gvAllowance.Rows.Count - 1];
                    gridViewRowTop = gvAllowance.Rows[0];
                }
                else if (gridviewallow.Rows.Count == 1)
                {
                    gridViewRowTop = gvAllowance.Rows[0];
                    gridViewRowBottom = null;
                }
                else
                {
                    gridViewRowTop = null;
                    gridViewRowBottom = null;
                }

                // Only a first row with a description is handled. Its Cells[9] is taken as the
                // cell that holds the delete button.
                if (firstFooterDCFRowCell != null && firstFooterDCFRowCell.Text.Length > 0)
                {
                    // row.Cells[1] is Description
                    DataControlFieldCell dcLastCell = gvAllowance.Rows[0].Cells[9] as DataControlFieldCell;

                    // The code label's text, trimmed and upper-cased, lets fund rows be recognised
                    // by code as well as by description.
                    string sFirstHiddenCode = "";
                    if ((Label)gridViewRowTop.FindControl("lblAllowanceCode1") != null)
                    {
                        if(!string.IsNullOrEmpty(((Label)gridViewRowTop.FindControl("lblAllowanceCode1")).Text))
                        {
                            sFirstHiddenCode = ((Label)gridViewRowTop.FindControl("lblAllowanceCode1")).Text.Trim().ToUpper();
                        }
                    }

                    // The basic salary row can neither change its code nor be deleted. Its code
                    // box and lookup button are hidden, the code is shown as a label, and the
                    // split checkbox, delete cell and delete button are disabled.
                    if (firstFooterDCFRowCell.Text.ToUpper().Trim() == "BASIC SALARY")
                    {

                        if (gridViewRowTop.Cells[0].FindControl("txtCode") != null)
                        {
                            ((TextBox)gridViewRowTop.Cells[0].FindControl("txtCode")).Visible = false;
                        }
                        if (gridViewRowTop.Cells[0].FindControl("btnCode") != null)
                        {
                            ((Button)gridViewRowTop.Cells[0].FindControl("btnCode")).Visible = false;
                        }
                        ((Label)gridViewRowTop.FindControl("lblAllowanceCode1")).Visible = true;
                        if (gridViewRowTop.Cells[0].FindControl("chkSplitAmt") != null)
                        {
                            ((CheckBox)gridViewRowTop.Cells[0].FindControl("chkSplitAmt")).Enabled = false;
                        }
                        dcLastCell.Enabled = false;
                        Button btnDeleteAllowCode = (Button)dcLastCell.FindControl("btnDeleteAllowCode");

                        if (btnDeleteAllowCode != null)
                        {
                            btnDeleteAllowCode.CssClass = "deleteImgDisabled";
                            btnDeleteAllowCode.Enabled = false;
                        }

                        // When LOCKBASICSALARY is on and EMPCODE matches the Empno in the
                        // session's EPayrollToken, the whole row's onclick is cleared. Otherwise,
                        // only the cells before the last one lose their onclick, and both
                        // EditIndex branches below do the same thing.
                        if (LOCKBASICSALARY && gridViewRowTop != null && !string.IsNullOrEmpty(EMPCODE) && !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).Empno) && EMPCODE.Trim() == ((EPayrollToken)Session["EPayrollToken"]).Empno.Trim())
                        {
                            gridViewRowTop.Attributes["onclick"] = "";
                        }
                        else
                        {
                            if (gridviewallow.EditIndex < 0)
                            {
                                if (gridViewRowTop != null)
                                {
                                    for (int j = 0; j < gridViewRowTop.Cells.Count - 1; j++)
                                        gridViewRowTop.Cells[j].Attributes["onclick"] = "";
                                }

                            }
                            else
                            {
                                if (gridViewRowTop != null)
                                {
                                    for (int j = 0; j < gridViewRowTop.Cells.Count - 1; j++)
                                        gridViewRowTop.Cells[j].Attributes["onclick"] = "";
                                }
                            }
                        }
                    }
                    else if (firstFooterDCFRowCell.Text.ToUpper().Trim() != "SINDA FUND" &&
                       firstFooterDCFRowCell.Text.ToUpper().Trim() != "CHINESE DEVT ASST. FUND" &&
                       firstFooterDCFRowCell.Text.ToUpper().Trim() != "MOSQUE MENDAKI BLDG FUND" &&
                       firstFooterDCFRowCell.Text.ToUpper().Trim() != "EURASIAN COMMUNITY FUND" && 
                       sFirstHiddenCode != "CDAC" &&
                       sFirstHiddenCode != "SINDA" &&
                       sFirstHiddenCode != "MOSQ" &&
                       sFirstHiddenCode != "EUCF"
                        )
                    {

                        // Any other non-fund first row keeps a working delete cell and is opened
                        // for code and currency lookup. Its delete button gets the row index that
                        // btnDeleteAllowCode_Click parses.
                        dcLastCell.Enabled = true;

                        if (gridviewallow.EditIndex < 0)
                        {
                            if (gridViewRowTop != null)
                            {
                                for (int j = 0; j < gridViewRowTop.Cells.Count - 1; j++)
                                    gridViewRowTop.Cells[j].Attributes["onclick"] = "";
                            }

                        }
                        else
                        {
                            if (gridViewRowTop != null)
                            {
                                for (int j = 0; j < gridViewRowTop.Cells.Count - 1; j++)
                                    gridViewRowTop.Cells[j].Attributes["onclick"] = "";
                            }
                        }

                        if (gridViewRowTop.Cells[0].FindControl("txtCode") != null)
                        {
                            ((TextBox)gridViewRowTop.Cells[0].FindControl("txtCode")).Visible = true;
                        }

                        // The lookup buttons carry the row index as CommandArgument, with
                        // SelectPopupAllowance or SelectPopupForeign as CommandName, so the
                        // command they raise identifies the row to fill.
                        if (gridViewRowTop.Cells[0].FindControl("btnCode") != null)
                        {
                            ((Button)gridViewRowTop.FindControl("btnCode")).Visible = true;
                            ((Button)gridViewRowTop.FindControl("btnCode")).CommandArgument = gridViewRowTop.RowIndex.ToString();
                            ((Button)gridViewRowTop.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                        }
                        if ((Button)gridViewRowTop.FindControl("btnForeign") != null)
                        {
                            ((Button)gridViewRowTop.FindControl("btnForeign")).CommandArgument = gridViewRowTop.RowIndex.ToString();
                            ((Button)gridViewRowTop.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                        }
                        ((Button)dcLastCell.FindControl("btnDeleteAllowCode")).CommandArgument = gridViewRowTop.RowIndex.ToString();
                    }
                    else
                    {
                        // A fund row at the top keeps its code box editable and its lookup buttons
                        // wired, while its delete cell is left as it was.
                        if (gridViewRowTop.Cells[0].FindControl("txtCode") != null)
                        {
                            ((TextBox)gridViewRowTop.Cells[0].FindControl("txtCode")).ReadOnly = false;
                        }

                        if (gridViewRowTop.Cells[0].FindControl("btnCode") != null)
                        {
                            ((Button)gridViewRowTop.FindControl("btnCode")).Visible = true;
                            ((Button)gridViewRowTop.FindControl("btnCode")).CommandArgument = gridViewRowTop.RowIndex.ToString();
                            ((Button)gridViewRowTop.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                        }
                        if ((Button)gridViewRowTop.FindControl("btnForeign") != null)
                        {
                            ((Button)gridViewRowTop.FindControl("btnForeign")).CommandArgument = gridViewRowTop.RowIndex.ToString();
                            ((Button)gridViewRowTop.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                        }
                    }
                }

                // The last row is handled only when there are at least two rows, so a single row
                // is never treated as both top and bottom.
                if (gridviewallow.Rows.Count >= 2)
                {
                    if (lastFooterDCFRowCell != null && lastFooterDCFRowCell.Text.Length > 0)
                    {
                        // row.Cells[1] is Description
                        DataControlFieldCell dcLastCell = gvAllowance.Rows[gvAllowance.Rows.Count - 1].Cells[9] as DataControlFieldCell;
                        // The delete button first gets the enabled style, and fund rows switch it
                        // back to the disabled style below.
                        Button btnDeleteAllowCode = (Button)dcLastCell.FindControl("btnDeleteAllowCode");

                        if (btnDeleteAllowCode != null)
                        {
                            btnDeleteAllowCode.CssClass = "deleteImg";
                        }

                        string sLastHiddenCode = "";
                        if ((Label)gridViewRowBottom.FindControl("lblAllowanceCode1") != null)
                        {
                            if (!string.IsNullOrEmpty(((Label)gridViewRowBottom.FindControl("lblAllowanceCode1")).Text))
                            {
                                sLastHiddenCode = ((Label)gridViewRowBottom.FindControl("lblAllowanceCode1")).Text.Trim().ToUpper();
                            }
                        }

                        // A fund row, recognised by description or by code, is made read-only.
                        // Delete is disabled, the row's onclick is cleared, the entry boxes and
                        // lookup buttons are hidden, and their label counterparts are shown.
                        if (lastFooterDCFRowCell.Text.ToUpper().Trim() == "SINDA FUND" ||
                            lastFooterDCFRowCell.Text.ToUpper().Trim() == "CHINESE DEVT ASST. FUND" || 
                            lastFooterDCFRowCell.Text.ToUpper().Trim() == "MOSQUE MENDAKI BLDG FUND" ||
                            lastFooterDCFRowCell.Text.ToUpper().Trim() == "EURASIAN COMMUNITY FUND" ||
                            // disable onclick event for yayasan funds
                            sLastHiddenCode == "CDAC" ||
                            sLastHiddenCode == "EUCF" ||
                            sLastHiddenCode == "SINDA" ||
                            sLastHiddenCode == "MOSQ"
                           )
                        {
                            dcLastCell.Enabled = false;
                            if (btnDeleteAllowCode != null)
                            {
                                btnDeleteAllowCode.CssClass = "deleteImgDisabled";
                                btnDeleteAllowCode.Enabled = false;
                            }
                            gridViewRowBottom.Attributes["onclick"] = "";
                            ((TextBox)gridViewRowBottom.FindControl("txtCode")).Visible = false;
                            ((Button)gridViewRowBottom.FindControl("btnCode")).Visible = false;
                            ((TextBox)gridViewRowBottom.FindControl("txtForeign")).Visible = false;
                            ((Button)gridViewRowBottom.FindControl("btnForeign")).Visible = false;
                            ((TextBox)gridViewRowBottom.FindControl("txtallowexchange")).Visible = false;
                            ((TextBox)gridViewRowBottom.FindControl("txtFrequency")).Visible = false;
                            ((TextBox)gridViewRowBottom.FindControl("txtRate")).Visible = false;
                            ((TextBox)gridViewRowBottom.FindControl("txtallowamount")).Visible = false;
                            ((CheckBox)gridViewRowBottom.FindControl("chkSplitAmt")).Enabled = false;
                            ((Label)gridViewRowBottom.FindControl("lblAllowanceCode1")).Visible = true;
                            ((Label)gridViewRowBottom.FindControl("lblForeign1")).Visible = true;
                            ((Label)gridViewRowBottom.FindControl("lblallowexchange1")).Visible = true;
                            ((Label)gridViewRowBottom.FindControl("lblRate1")).Visible = true;
                            ((Label)gridViewRowBottom.FindControl("lblallowamount1")).Visible = true;

                        }
                        else if (BALLOWCODEDELETED)
                        {

                            // Right after a code deletion, clicking the last row posts back a
                            // Delete command for its index. The grid turns that command into
                            // gridviewallow_RowDeleting for that row.
                            gridViewRowBottom.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(gridviewallow, "Delete$" + (gvAllowance.Rows.Count - 1));

                        }
                        else if (gridviewallow.EditIndex < 0)
                        {
                            ((Button)gridViewRowBottom.FindControl("btnCode")).CommandArgument = gridViewRowBottom.RowIndex.ToString();
                            ((Button)gridViewRowBottom.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                            // btnForeign is checked for null, while btnCode is cast and used
                            // directly.
                            if ((Button)gridViewRowBottom.FindControl("btnForeign") != null)
                            {
                                ((Button)gridViewRowBottom.FindControl("btnForeign")).CommandArgument = gridViewRowBottom.RowIndex.ToString();
                                ((Button)gridViewRowBottom.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                            }
                            // Other last rows get their lookup buttons wired and lose the onclick
                            // on every cell except the last one. The EditIndex >= 0 branch below
                            // does the same thing.
                            for (int j = 0; j < gridViewRowBottom.Cells.Count - 1; j++)
                                gridViewRowBottom.Cells[j].Attributes["onclick"] = "";
                        }
                        else if (gridviewallow.EditIndex >= 0)
                        {
                            ((Button)gridViewRowBottom.FindControl("btnCode")).CommandArgument = gridViewRowBottom.RowIndex.ToString();
                            ((Button)gridViewRowBottom.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                            if ((Button)gridViewRowBottom.FindControl("btnForeign") != null)
                            {
                                ((Button)gridViewRowBottom.FindControl("btnForeign")).CommandArgument = gridViewRowBottom.RowIndex.ToString();
                                ((Button)gridViewRowBottom.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                            }
                            for (int j = 0; j < gridViewRowBottom.Cells.Count - 1; j++)
                                gridViewRowBottom.Cells[j].Attributes["onclick"] = "";
                        }

                        ((Button)gridViewRowBottom.FindControl("btnDeleteAllowCode")).CommandArgument = gridViewRowBottom.RowIndex.ToString();
                    }
                }
            }
        }
    }
}
