/*
 * Handles the postbacks of a report-writer page: saving a report, filling field-detail and
 * new-field popups, picking pay cycles for a column, moving columns up or down, re-sorting,
 * undoing and importing columns from another report. Most handlers read the report id from
 * lblRptID, build a ReportWriterProfileItem with the country code, open the base connection, call
 * adpReportWriter and then rebind GridView3 through BindColumnTable. Hidden labels (lblRowID,
 * lblLine, lblColumnID) carry the working row between postbacks. ViewState["ReportDetail"] holds
 * column rows whose FIELDID values IsResortRequired and btnReSort_Click compare with the FIELDID
 * text boxes in GridView3, and saving is refused while they differ.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;

namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {

        #region Button (Save)
        protected void btnSaveReport_Click(object sender, System.EventArgs e)
        {
            // Nothing is saved until a report id is shown, and the validation checks below use &&
            // so the column check runs only if the first check passes.
            if (lblRptID.Text.ToString().Trim() == "") return;
            if (!PreValidationCheck() || !PreValidationCheckCol()) return;
            ReportWriterProfileItem profile = new ReportWriterProfileItem();
            profile.sCountryCode = sCountryCode;
            profile.ReportId = Convert.ToInt32(lblRptID.Text.ToString());

            base.OpenDB();
            // Fills the "ReportMainByID" table of the shared dataset; the returned flag is not
            // read, and only that table's row count decides whether the save goes on.
            bool blRet = adpReportWriter.OpenReportMainByFilter(ref base.DbConn, false, profile, "ReportMainByID");

            if (base.DbConn.dbDataSet.Tables["ReportMainByID"].Rows.Count == 0)
            {
                lblResult.Text = "Please Create A New Report First!";
                return;
            }
            else if (IsResortRequired())
            {
                // Sequence numbers typed into GridView3 that differ from the stored ones block the
                // save, so the user must re-sort first.
                MsgBoxPayroll(
                    this.Page,
                    MessageIcon.Warning,
                    "Re-Sort is required before following action! Please click RE-SORT button to resort the sequence of the columns.<br/><br/>Alternatively, save your changes first before sorting.");
                return;
            }
            else
            {
                // The session tokens are cast directly, so a missing token gives a null and
                // reading its property throws.
                string sUserId = ((EPayrollToken)(Session["EPayrollToken"])).SUserId;
                string Empno = ((EPayrollToken)(Session["EPayrollToken"])).Empno;
                string Period = ((LoginToken)(Session["LoginToken"])).Period;
                string Cycle = ((LoginToken)(Session["LoginToken"])).Cycle;
                //------------------ Auditing -------------------
                AUDIT audit = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                // The audit row goes through the same connection and transaction as the grid
                // update that follows.
                audit.Generate("REPORTMAIN", "REPORTMAIN SAVE", "", "", sUserId, System.DateTime.Now, Empno, "SAVE", "SAVE REPORT", "", Period, Cycle);

                // UPDATE EXISTED GRIDVIEW RECORD INTO BACK-END TABLE
                F_UpdateExistedGridRecord();

                // The suffix is added only to non-empty text that does not already end in "!", so
                // "Report updated" becomes "Report updated Saved Successfully!", while an empty
                // label or a message ending in "!" is left as it is.
                string result = lblResult.Text.ToString().Trim();
                if (result.Length > 0 && result.Substring(result.Length - 1) != "!")
                    lblResult.Text += " Saved Successfully!";
            }
        }
        #endregion

        #region EDIT FIELD
        /// <summary>
        /// Shows the field-detail popup and fills it from the chosen row: cell 1 is the heading,
        /// cell 2 the description and cell 3 the header; the heading is also passed to
        /// SetCodeFlagStatus to set ddlFormat.
        /// </summary>
        protected void GridFieldEdit1_SelectedIndexChanging(Object sender, GridViewSelectEventArgs e)
        {
            ModalPopupExtenderFieldDetail.Show();

            GridViewRow row = GridFieldEdit1.Rows[e.NewSelectedIndex];

            txtHeading.Text = row.Cells[1].Text.ToString().Trim();
            adpReportWriter.SetCodeFlagStatus(row.Cells[1].Text.ToString().Trim(), "", ddlFormat);
            txtDescr.Text = row.Cells[2].Text.ToString().Trim();
            txtHeader.Text = row.Cells[3].Text.ToString().Trim();
        }

        /// <summary>
        /// Same fill as GridFieldEdit1 but without touching the format drop-down list.
        /// </summary>
        protected void GridFieldEdit2_SelectedIndexChanging(Object sender, GridViewSelectEventArgs e)
        {
            ModalPopupExtenderFieldDetail.Show();

            GridViewRow row = GridFieldEdit2.Rows[e.NewSelectedIndex];

            txtHeading.Text = row.Cells[1].Text.ToString().Trim();
            txtDescr.Text = row.Cells[2].Text.ToString().Trim();
            txtHeader.Text = row.Cells[3].Text.ToString().Trim();
        }

        protected void btnFieldSearch_Click(object sender, System.EventArgs e)
        {
            // The popup is shown before the checks, so it stays open even when the method returns
            // early.
            ModalPopupExtenderNewField.Show();

            if (lblRptID.Text.ToString().Trim() == "" || txtID.Text.ToString().Trim() == "") return;

            // get data of Employee tables or Transaction

            base.OpenDB();
            ReportWriterProfileItem profile = new ReportWriterProfileItem();
            profile.sCountryCode = sCountryCode;
            profile.ReportId = Convert.ToInt32(lblRptID.Text.ToString().Trim());
            profile.FieldId = Convert.ToInt32(txtID.Text.ToString().Trim());

            // The table behind the field picks the grid; an empty name leaves both grids as they
            // were, and a name other than "EMPLOYEE" or "P_HTRX" changes neither.
            string TableName = adpReportWriter.GetTableNameByRptIdFieldId(ref base.DbConn, false, profile);
            if (TableName == "") return;

            if (TableName == "EMPLOYEE")
            {
                GridFieldEdit1.Visible = true;
                GridFieldEdit2.Visible = false;

                profile = new ReportWriterProfileItem();
                profile.sCountryCode = sCountryCode;
                // Sort settings come from ViewState, so "SortField" and "SortDirect" must already
                // be stored or ToString throws.
                profile.SortField = ViewState["SortField"].ToString();
                profile.SortDirect = ViewState["SortDirect"].ToString();

                base.OpenDB();
                adpReportWriter.OpenTableEmployeeBySorting(ref base.DbConn, false, "EmpColumnBySorting", profile);

                GridFieldEdit1.DataSource = base.DbConn.dbDataSet.Tables["EmpColumnBySorting"];
                GridFieldEdit1.DataBind();

                if (GridFieldEdit1.Rows.Count > 0)
                {
                    // Column 1 is hidden in the header and in every row after binding; the header
                    // row is touched only when rows exist.
                    GridFieldEdit1.HeaderRow.Cells[1].Visible = false;
                    foreach (GridViewRow row in GridFieldEdit1.Rows)
                    {
                        row.Cells[1].Visible = false;
                    }
                }
            }

            if (TableName == "P_HTRX")
            {
                GridFieldEdit2.Visible = true;
                GridFieldEdit1.Visible = false;

                profile = new ReportWriterProfileItem();
                profile.sCountryCode = sCountryCode;
                // The transaction grid keeps its own sort keys ("SortField2", "SortDirect2"),
                // separate from the employee grid's.
                profile.SortField = ViewState["SortField2"].ToString();
                profile.SortDirect = ViewState["SortDirect2"].ToString();

                base.OpenDB();
                adpReportWriter.OpenTableTrnColumnBySorting(ref base.DbConn, false, "TrxColumnBySorting", profile);

                GridFieldEdit2.DataSource = base.DbConn.dbDataSet.Tables["TrxColumnBySorting"];
                GridFieldEdit2.DataBind();

                if (GridFieldEdit2.Rows.Count > 0)
                {
                    GridFieldEdit2.HeaderRow.Cells[1].Visible = false;
                    foreach (GridViewRow row in GridFieldEdit2.Rows)
                    {
                        row.Cells[1].Visible = false;
                    }
                }
            }
        }
        #endregion

        #region Cycle Setting
        /// <summary>
        /// Every created data row that holds a btnQEBtnSelect button gets GridViewSelectG3_Click
        /// attached to that button's Click event.
        /// </summary>
        protected void GridField_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (e.Row.FindControl("btnQEBtnSelect") != null)
                {
                    Button b = (Button)e.Row.FindControl("btnQEBtnSelect");
                    b.Click += GridViewSelectG3_Click;
                }
            }
        }

        /// <summary>
        /// Opens the cycle popup and stores the clicked row's index in lblLine, which
        /// btnCycleOK_Click later reads to find the row to write.
        /// </summary>
        protected void GridViewbtnItem_Click(Object sender, EventArgs e)
        {
            ModalPopupExtenderCycle.Show();

            // get current row
            Button btn = (Button)sender;
            // get the row of the button
            GridViewRow row = (GridViewRow)btn.Parent.Parent;
            // get row index
            lblLine.Text = row.RowIndex.ToString();
        }
        /// <summary>
        /// The button's parent's parent is taken as its GridViewRow; any error while selecting is
        /// swallowed and the selection stays as it was.
        /// </summary>
        protected void GridViewSelectG3_Click(Object sender, EventArgs e)
        {
            // get current row
            Button btn = (Button)sender;
            // get the row of the button
            GridViewRow row = (GridViewRow)btn.Parent.Parent;
            // get row index
            try
            {

                GridView3.SelectedIndex = row.RowIndex;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Joins the selected values of both check box lists, each followed by a comma, into the
        /// txtCycle box of the row stored in lblLine; selecting "1" and "3" in the first list and
        /// "5" in the second gives "1,3,5,".
        /// </summary>
        protected void btnCycleOK_Click(object sender, System.EventArgs e)
        {
            // check two check box list status
            string sCheck = "";
            string sCycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected == true)
                {
                    sCycle = ckbCycle1.Items[i].Value.ToString() + ",";
                    sCheck = sCheck + sCycle;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected == true)
                {
                    sCycle = ckbCycle2.Items[i].Value.ToString() + ",";
                    sCheck = sCheck + sCycle;
                }
            }

            // find position
            int iLine = Convert.ToInt32(lblLine.Text.ToString());
            // lblLine must hold a row index; an empty label makes Convert.ToInt32 throw a
            // FormatException.
            TextBox txt = (TextBox)GridView3.Rows[iLine].FindControl("txtCycle");
            txt.Text = sCheck;
        }
        #endregion

        #region Button (Shifting Up/Down)

        protected void btnUp_Click(object sender, System.EventArgs e)
        {
            // update current row to selected row :: begin
            if (GridView3 != null)
            {
                // A row selected in GridView3 takes precedence over the index kept in lblRowID
                // from an earlier move.
                if (GridView3.SelectedIndex >= 0)
                {
                    lblRowID.Text = GridView3.SelectedIndex.ToString();
                }
            }
            // update current row to selected row :: end


            if (lblRowID.Text.ToString().Trim() == "" || lblRptID.Text.ToString().Trim() == "") return;
            int iRowIndex = Int32.Parse(lblRowID.Text.ToString());
            // The first row cannot move up.
            if (iRowIndex == 0) return;

            // get current field id
            TextBox txt1 = (TextBox)GridView3.Rows[iRowIndex].FindControl("txtFieldID");
            // A missing or empty FIELDID box gives -1.
            int ColumnId = Convert.ToInt32(txt1 != null && !(string.IsNullOrEmpty(txt1.Text)) ? txt1.Text : "-1");

            ReportWriterProfileItem profile = new ReportWriterProfileItem();
            profile.sCountryCode = sCountryCode;
            profile.ReportId = Int32.Parse(lblRptID.Text.ToString().Trim());

            base.OpenDB();

            // check and get the row position
            int nearID = adpReportWriter.GetNearID(ref base.DbConn, false, profile, ColumnId, "TOP");
            if (nearID == 0) return;
            // Both the neighbour's id and the current id go to AdjustColumnID; its result is not
            // checked.
            bool bRet = adpReportWriter.AdjustColumnID(ref base.DbConn, false, profile, nearID, ColumnId);

            // lblRowID follows the moved column, so from row 3 it becomes 2, and the same column
            // can be moved again on the next click.
            lblColumnID.Text = nearID.ToString();
            //update row id
            lblRowID.Text = Convert.ToString((iRowIndex - 1));
            BindColumnTable();
            // The grid is rebound before the colour is set, because binding rebuilds the rows and
            // would drop the highlight.
            GridView3.Rows[iRowIndex - 1].BackColor = System.Drawing.Color.Orange;
            GridView3.SelectedIndex = iRowIndex - 1;
        }

        /// <summary>
        /// Checks the typed sequence numbers, writes them into the stored rows, sorts by FIELDID,
        /// then renumbers from 1 in both detail tables and rebinds.
        /// </summary>
        protected void btnReSort_Click(object sender, System.EventArgs e)
        {
            PayrollRunAdapter adpMain = new PayrollRunAdapter();

            ArrayList arr = new ArrayList();
            // Duplicates are found by comparing the box texts exactly, so two rows holding "4"
            // stop the re-sort before anything is written, while "4" and "04" count as different.
            for (int i = 0; i < GridView3.Rows.Count; i++)
            {
                TextBox txt1 = (TextBox)GridView3.Rows[i].FindControl("txtFieldID");
                if (!arr.Contains(txt1.Text))
                    arr.Add(txt1.Text);
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate Sequence No!");
                    return;
                }
            }

            System.Data.DataTable dtDisplay = null;
            System.Data.DataTable dt;
            // Stored rows are paired with grid rows by position.
            if (ViewState["ReportDetail"] != null)
                dt = (System.Data.DataTable)ViewState["ReportDetail"];
            else dt = new System.Data.DataTable();

            DataRow row;
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                row = (DataRow)dt.Rows[i];
                TextBox txt1 = (TextBox)GridView3.Rows[i].FindControl("txtFieldID");
                // An empty or missing box keeps the stored FIELDID for that row.
                if (txt1 != null && !(string.IsNullOrEmpty(txt1.Text)))
                    row["FIELDID"] = txt1.Text;
            }

            // SortTable fills dtDisplay ordered by FIELDID; on failure the adapter's error message
            // is shown.
            if (!adpMain.SortTable("FIELDID", dt, ref dtDisplay))
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, adpMain.ErrMsg);
            }

            adpMain.OpenDB();
            // Rows are renumbered 1..n in sorted order, e.g. sorted FIELDIDs 2, 5, 9 become 1, 2,
            // 3. Each update is keyed by the report id, the old FIELDID and the row ID, and the
            // in-memory value is overwritten only after both updates.
            for (int i = 0; i <= dtDisplay.Rows.Count - 1; i++)
            {
                adpMain.UpdateReportCodeDetailFieldID(dtDisplay.Rows[i]["REPORTID"].ToString(), dtDisplay.Rows[i]["FIELDID"].ToString(), (i + 1).ToString(), dtDisplay.Rows[i]["ID"].ToString());
                adpMain.UpdateReportCodeDtlFieldID(dtDisplay.Rows[i]["REPORTID"].ToString(), dtDisplay.Rows[i]["FIELDID"].ToString(), (i + 1).ToString(), dtDisplay.Rows[i]["ID"].ToString());
                dtDisplay.Rows[i]["FIELDID"] = (i + 1).ToString();
            }

            adpMain.CloseDB();
            // dtDisplay is bound first, then BindColumnTable binds the grid again from its own
            // source.
            GridView3.DataSource = dtDisplay;
            GridView3.DataBind();
            BindColumnTable();

            adpMain = null;
        }

        // Since ReSort can be click before save, it will need to check if the values on the row has been changed.
        private bool IsResortRequired()
        {
            // Returns true at the first row whose non-empty box differs from the trimmed stored
            // FIELDID, e.g. stored "3" and typed "7". The box text itself is not trimmed, and no
            // stored rows means false.
            System.Data.DataTable dt;
            if (ViewState["ReportDetail"] != null)
                dt = (System.Data.DataTable)ViewState["ReportDetail"];
            else dt = new System.Data.DataTable();

            DataRow row;
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                row = dt.Rows[i];
                TextBox txt1 = (TextBox)GridView3.Rows[i].FindControl("txtFieldID");
                if (txt1 != null && !string.IsNullOrEmpty(txt1.Text) &&
                    row["FIELDID"].ToString().Trim() != txt1.Text)
                    return true;
            }
            return false;
        }

        protected void btnDown_Click(object sender, System.EventArgs e)
        {
            // update current row to selected row :: begin
            if (GridView3 != null)
                if (GridView3.SelectedIndex >= 0)
                    lblRowID.Text = GridView3.SelectedIndex.ToString();
            // update current row to selected row :: end


            if (lblRowID.Text.ToString().Trim() == "" || lblRptID.Text.ToString().Trim() == "") return;
            // The row index comes from the selection or from lblRowID, as in btnUp_Click.
            int iRowIndex = Int32.Parse(lblRowID.Text.ToString());

            ReportWriterProfileItem profile = new ReportWriterProfileItem();
            profile.sCountryCode = sCountryCode;
            profile.ReportId = Int32.Parse(lblRptID.Text.ToString().Trim());

            base.OpenDB();
            // get current field id
            TextBox txt1 = (TextBox)GridView3.Rows[iRowIndex].FindControl("txtFieldID");
            int ColumnId = Convert.ToInt32(txt1 != null && !(string.IsNullOrEmpty(txt1.Text)) ? txt1.Text : "-1");

            // A column already holding the highest column id is the last one and cannot move down.
            if (ColumnId == adpReportWriter.GetMaxColumnID(ref base.DbConn, false, profile)) return;

            // check and get the row position
            int nearID = adpReportWriter.GetNearID(ref base.DbConn, false, profile, ColumnId, "");
            if (nearID == 0) return;
            bool bRet = adpReportWriter.AdjustColumnID(ref base.DbConn, false, profile, nearID, ColumnId);

            lblColumnID.Text = nearID.ToString();
            //update row id
            lblRowID.Text = Convert.ToString((iRowIndex + 1));
            BindColumnTable();
            GridView3.Rows[iRowIndex + 1].BackColor = System.Drawing.Color.Orange;
            GridView3.SelectedIndex = iRowIndex + 1;
        }

        #endregion

        #region Undo
        /// <summary>
        /// Writes DelFlag "0" for the current report through UpdateReportDetailFlagByFilter, then
        /// rebinds the column grid.
        /// </summary>
        protected void btnUndo_Click(object sender, System.EventArgs e)
        {
            if (lblRptID.Text.ToString().Trim() == "" || lblRptID.Text.ToString().Trim() == "") return;
            ReportWriterProfileItem profile = new ReportWriterProfileItem();
            profile.sCountryCode = sCountryCode;
            profile.ReportId = Int32.Parse(lblRptID.Text.ToString().Trim());
            profile.DelFlag = "0";


            base.OpenDB();
            adpReportWriter.UpdateReportDetailFlagByFilter(ref base.DbConn, false, profile);
            BindColumnTable();
        }

        #endregion
        #region Button (Format Report)
        protected void ReportSelect_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Unlike the save button, both checks always run here, because each result is stored
            // before being tested.
            bool bRet1 = PreValidationCheck();
            bool bRet2 = PreValidationCheckCol();
            if (bRet1 && bRet2)
            {
                if (ddlReportSelect.SelectedItem == null) return;
                ReportWriterProfileItem profile = new ReportWriterProfileItem();
                profile.sCountryCode = sCountryCode;
                // The report chosen in ddlReportSelect supplies the id used for the import.
                profile.ReportId = Int32.Parse(ddlReportSelect.SelectedValue.ToString().Trim());

                base.OpenDB();
                // The import and the delete both run with the "IN" mode, in this order, before the
                // grid is rebound and the print popup is shown.
                adpReportWriter.ImportToRptDtlTable(ref base.DbConn, false, profile, "IN");
                adpReportWriter.DeleteReportDetailByFilter(ref base.DbConn, false, profile, "IN");
                BindColumnTable();

                ModalPopupExtenderReportPrint.Show();
            }
        }

        /// <summary>
        /// Ticks the item in each cycle list whose value equals the login cycle; it only sets
        /// ticks, so items already ticked stay ticked.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string sCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == sCycle) ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == sCycle) ckbCycle2.Items[i].Selected = true;
            }
        }
        #endregion

        protected void rdo1_CheckedChanged(object sender, EventArgs e)
        {

        }

        protected void rdo2_CheckedChanged(object sender, EventArgs e)
        {

        }

        protected void rdo3_CheckedChanged(object sender, EventArgs e)
        {

        }

        protected void rdo4_CheckedChanged(object sender, EventArgs e)
        {

        }
        protected void GridView3_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Cell 3 of the row being edited becomes the context key for ShowFilterDropDownList,
            // together with the row index.
            int editIndex = e.NewEditIndex;
            GridViewRow row = GridView3.Rows[editIndex];
            string strContextKey = row.Cells[3].Text;
            ShowFilterDropDownList(strContextKey, editIndex);
            // Cancelling keeps GridView3 out of its built-in edit mode, so only the filter list is
            // shown.
            e.Cancel = true; // Prevent the default edit mode
        }
    }
}
