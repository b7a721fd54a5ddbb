/*
 * Drives the field grid of the report writer page and the popups opened from it. Clicking one of
 * cells 2 to 8 in a data row posts back "Edit$" plus the row index, which GridRowDataBound wires
 * up. GridField_RowCommand then copies that row's cells and template controls into the
 * field-detail popup, and uses database lookups of the field's table name, data type and column
 * name to decide which inputs are enabled or visible. Deleting a field relies on GridRowDataBound
 * placing the row's field ID in the delete button's CommandArgument, which
 * btnDeleteRWRowCode_Click reads back. State passes between handlers through lblRptID, which holds
 * the current report ID, and through the Session keys "GridIndex", "Field", "Table",
 * "RWExistedDescription" and "sReportId". The row command and the delete handler both stop with a
 * warning while IsResortRequired returns true.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.Solution.Shared;

using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : Core.EPayrollBasePage
    {
        /// <summary>
        /// Only the "Edit" command does any work; any other command name falls through with no
        /// effect. The handler fills the field-detail popup from the clicked row and from three
        /// database lookups. Any exception thrown along the way, such as a non-numeric argument or
        /// a missing template control, is turned into an error prompt instead of propagating.
        /// </summary>
        protected void GridField_RowCommand(object sender,
        GridViewCommandEventArgs e)
        {

            try
            {
                // The re-sort check runs before any command is inspected, so while a re-sort is
                // pending no popup opens at all.
                if (IsResortRequired())
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, @"Re-Sort is required before following action! Please click RE-SORT button to resort the sequence of the column.", false, null);
                    return;
                }
                if (e.CommandName == "Edit")
                {
                    // The cycle-code loops below only ever set checkboxes to true and never back
                    // to false, so any reset of the period and cycle inputs has to happen before
                    // them.
                    ClearPeriodAndCycle();
                    // The popup is shown before the report ID check, so with no report selected it
                    // still opens, but it keeps whatever the controls already held.
                    ModalPopupExtenderFieldDetail.Show();
                    if (lblRptID.Text.ToString().Trim() == "")
                        return;

                    // The argument is the row index taken from the "Edit$n" postback reference
                    // built in GridRowDataBound. The index is also saved in session under
                    // "GridIndex".
                    int index = Convert.ToInt32(e.CommandArgument);
                    Session["GridIndex"] = index;
                    GridViewRow row = GridView3.Rows[index];
                    DropDownList ddlTemp = (DropDownList)GridView3.Rows[index].FindControl("ddlFormat");
                    // Copying by index assumes the row's ddlFormat and the popup's ddlFormat hold
                    // the same items in the same order.
                    ddlFormat.SelectedIndex = ddlTemp.SelectedIndex;

                    TextBox txtTemp = (TextBox)row.FindControl("txtFieldID");
                    // A row without field ID text gives "0", so FieldId is later parsed as 0.
                    txtID.Text = (txtTemp != null && !string.IsNullOrEmpty(txtTemp.Text)) ? txtTemp.Text : "0";

                    // Bound cells hold HTML-encoded text. These replaces undo only the apostrophe,
                    // the non-breaking space and the ampersand. For example, "R&amp;D" becomes
                    // "R&D", while entities such as "&lt;" stay encoded.
                    txtHeading.Text = row.Cells[2].Text.ToString().Trim().Replace("&#39;", "'").Replace("&nbsp;", "").Replace("amp;", "");
                    txtDescr.Text = row.Cells[3].Text.ToString().Trim().Replace("&#39;", "'").Replace("&nbsp;", "").Replace("amp;", "");
                    txtHeader.Text = row.Cells[4].Text.ToString().Trim().Replace("&#39;", "'").Replace("&nbsp;", "").Replace("amp;", "");
                    // Width is copied trimmed but not decoded, unlike the text fields around it.
                    txtWidth.Text = row.Cells[5].Text.ToString().Trim();
                    txtUSQL.Text = row.Cells[6].Text.ToString().Trim().Replace("&#39;", "'").Replace("&nbsp;", "").Replace("amp;", "");
                    // The row's cycle text box is looked up once here and used by both the "F"
                    // branch and the P_HTRX branch below.
                    TextBox txtTempCycle = (TextBox)GridView3.Rows[index].FindControl("txtCycle");
                    // An empty bound cell renders as "&nbsp;". Any other text in cell 7 means the
                    // column has a filter.
                    ddlFilter.SelectedValue = (row.Cells[7].Text.ToString() != "&nbsp;" && row.Cells[7].Text.ToString() != string.Empty) ? "filter1" : "";
                    DropDownList ddlTempAllowAmtType = (DropDownList)GridView3.Rows[index].FindControl("ddlAllowAmtType");
                    // As with the format list, the selection is copied by position and not by
                    // value.
                    ddlAllowAmtType.SelectedIndex = ddlTempAllowAmtType.SelectedIndex;

                    // Reports of type "F" get the period dropdowns, the cycle panel and the period
                    // row, and a 330px popup. Every other type gets a 200px popup with those
                    // inputs disabled and hidden.
                    if (lblRptType.Text == "F")
                    {
                        TextBox txtFilterfrom = (TextBox)GridView3.Rows[index].FindControl("txtEditFrom");
                        TextBox txtFilterTo = (TextBox)GridView3.Rows[index].FindControl("txtEditTo");
                        Label lblTempFromDate = (Label)GridView3.Rows[index].FindControl("lblFromDate");
                        Label lblTempToDate = (Label)GridView3.Rows[index].FindControl("lblToDate");

                        ddlFEFrom.Enabled = true;
                        ddlFETo.Enabled = true;
                        pnlCycles.Enabled = true;
                        PRowPopup.Visible = true;
                        DivFieldDetail.Style["height"] = "330px";
                        // The six column-arithmetic headings take their operands from txtEditFrom
                        // and txtEditTo instead of from a period range. For these, the period
                        // inputs are disabled and the column from/to row is shown. The period
                        // dropdown selection below is still restored.
                        if (txtHeading.Text.Trim() == "TWO_COLUMN_ADD" || txtHeading.Text.Trim() == "TWO_COLUMN_MINUS" ||
                            txtHeading.Text.Trim() == "TWO_COLUMN_MULTIPLY" || txtHeading.Text.Trim() == "TWO_COLUMN_DIVISION" ||
                            txtHeading.Text.Trim() == "SUB_COLUMN_ADD" || txtHeading.Text.Trim() == "SUB_COLUMN_MINUS")
                        {
                            ddlFEFrom.Enabled = false;
                            ddlFETo.Enabled = false;
                            pnlCycles.Enabled = false;
                            PRowPopup.Visible = false;

                            ColumnFromToPopup.Visible = true;

                            // Blank or whitespace-only values are skipped, which leaves
                            // txtColumnFrom and txtColumnTo with their earlier text.
                            if (!string.IsNullOrEmpty(txtFilterfrom.Text) && txtFilterfrom.Text.Trim() != "")
                            {
                                txtColumnFrom.Text = txtFilterfrom.Text;
                            }
                            if (!string.IsNullOrEmpty(txtFilterTo.Text) && txtFilterTo.Text.Trim() != "")
                            {
                                txtColumnTo.Text = txtFilterTo.Text;
                            }
                        }
                        else
                            ColumnFromToPopup.Visible = false;
                        // This makes sure ddlFEFrom can select the row's saved value. A non-blank
                        // value missing from the list is first appended as a new item. Otherwise
                        // the value is selected directly, which relies on an item with that value
                        // already existing, an empty-valued one included when the saved value is
                        // blank. ASP.NET throws on a SelectedValue that matches no item, and the
                        // catch below shows that as an error.
                        bool blnContains = false;
                        for (int t = 0; t < ddlFEFrom.Items.Count; t++)
                        {
                            if (!string.IsNullOrEmpty(ddlFEFrom.Items[t].Value) && ddlFEFrom.Items[t].Value.Trim() == txtFilterfrom.Text.Trim())
                            {
                                blnContains = true;
                                break;
                            }
                        }
                        if (!blnContains && !string.IsNullOrEmpty(txtFilterfrom.Text) && txtFilterfrom.Text.Trim() != "")
                        {
                            // Only Value is set, and ListItem falls back to the value for its
                            // display text when Text is not set. Saved "P13", for example, shows
                            // as "P13".
                            ListItem l = new ListItem();
                            l.Value = txtFilterfrom.Text.Trim();
                            ddlFEFrom.Items.Add(l);
                            ddlFEFrom.SelectedValue = txtFilterfrom.Text.Trim();
                        }
                        else
                        {
                            ddlFEFrom.SelectedValue = txtFilterfrom.Text.Trim();
                        }
                        // Same restore-or-append step as above, for the to-period list.
                        blnContains = false;
                        for (int k = 0; k < ddlFETo.Items.Count; k++)
                        {
                            if (!string.IsNullOrEmpty(ddlFETo.Items[k].Value) && ddlFETo.Items[k].Value.Trim() == txtFilterTo.Text.Trim())
                            {
                                blnContains = true;
                                break;
                            }
                        }
                        if (!blnContains && !string.IsNullOrEmpty(txtFilterTo.Text) && txtFilterTo.Text.Trim() != "")
                        {
                            ListItem li = new ListItem();
                            li.Value = txtFilterTo.Text.Trim();
                            ddlFETo.Items.Add(li);
                            ddlFETo.SelectedValue = txtFilterTo.Text.Trim();
                        }
                        else
                        {
                            ddlFETo.SelectedValue = txtFilterTo.Text.Trim();
                        }
                        // The from and to dates are copied only when the row's label holds
                        // non-blank text.
                        if (!string.IsNullOrEmpty(lblTempFromDate.Text) && lblTempFromDate.Text.Trim() != "")
                        {
                            txtStartDate.Text = lblTempFromDate.Text;
                        }
                        if (!string.IsNullOrEmpty(lblTempToDate.Text) && lblTempToDate.Text.Trim() != "")
                        {
                            txtEndDate.Text = lblTempToDate.Text;
                        }
                        // The cycle text is a comma-separated list of codes, and each trimmed code
                        // checks one box: E end month, M mid month, B bonus, S special, 1 to 5
                        // first to fifth. Unknown codes are ignored. The loop stops at the first
                        // empty entry, so "E, 2" checks End Month and Second, while "E,,M" checks
                        // only End Month.
                        string[] strCycle = !string.IsNullOrEmpty(txtTempCycle.Text) ? txtTempCycle.Text.Split(',') : null;
                        if (strCycle != null)
                        {
                            foreach (string s in strCycle)
                            {
                                if (string.IsNullOrEmpty(s))
                                {
                                    break;
                                }
                                if (s.Trim() == "E")
                                    chkEndMonth.Checked = true;
                                if (s.Trim() == "M")
                                    chkMidMonth.Checked = true;
                                if (s.Trim() == "B")
                                    chkBonus.Checked = true;
                                if (s.Trim() == "S")
                                    chkSpecial.Checked = true;
                                if (s.Trim() == "1")
                                    chkFirst.Checked = true;
                                if (s.Trim() == "2")
                                    chkSecond.Checked = true;
                                if (s.Trim() == "3")
                                    chkThird.Checked = true;
                                if (s.Trim() == "4")
                                    chkFourth.Checked = true;
                                if (s.Trim() == "5")
                                    chkFifth.Checked = true;

                            }
                        }
                        // A RECURRING allowance amount type locks the period and cycle inputs.
                        // This runs after the saved values are restored, so they stay visible but
                        // cannot be changed.
                        if (ddlAllowAmtType.SelectedValue == "RECURRING")
                        {
                            ddlFEFrom.Enabled = false;
                            ddlFETo.Enabled = false;
                            pnlCycles.Enabled = false;
                        }

                        // For these six bonus and special CPF and nett-wage headings, all nine
                        // cycle checkboxes are disabled. Unlike the column-arithmetic check, the
                        // comparison uses the heading without trimming.
                        if (txtHeading.Text == "BONUSEMPLOYEECPF" || txtHeading.Text == "BONUSEMPLOYERCPF"
                            || txtHeading.Text == "BONUS_NETT_WAGE" || txtHeading.Text == "SPECIALEMPLOYEECPF"
                            || txtHeading.Text == "SPECIALEMPLOYERCPF" || txtHeading.Text == "SPECIAL_NETT_WAGE")
                        {
                            chkEndMonth.Enabled = false;
                            chkMidMonth.Enabled = false;
                            chkBonus.Enabled = false;
                            chkSpecial.Enabled = false;
                            chkFirst.Enabled = false;
                            chkSecond.Enabled = false;
                            chkThird.Enabled = false;
                            chkFourth.Enabled = false;
                            chkFifth.Enabled = false;
                        }
                    }
                    else
                    {
                        // For reports not of type "F", only the dates and the column operands are
                        // restored from the row. Cycle checkboxes are filled here only through the
                        // P_HTRX branch further down.
                        Label lblTempFromDate = (Label)GridView3.Rows[index].FindControl("lblFromDate");
                        Label lblTempToDate = (Label)GridView3.Rows[index].FindControl("lblToDate");

                        if (!string.IsNullOrEmpty(lblTempFromDate.Text) && lblTempFromDate.Text.Trim() != "")
                        {
                            txtStartDate.Text = lblTempFromDate.Text;
                        }
                        DivFieldDetail.Style["height"] = "200px";
                        if (!string.IsNullOrEmpty(lblTempToDate.Text) && lblTempToDate.Text.Trim() != "")
                        {
                            txtEndDate.Text = lblTempToDate.Text;
                        }
                        if (txtHeading.Text.Trim() == "TWO_COLUMN_ADD" || txtHeading.Text.Trim() == "TWO_COLUMN_MINUS" ||
                            txtHeading.Text.Trim() == "TWO_COLUMN_MULTIPLY" || txtHeading.Text.Trim() == "TWO_COLUMN_DIVISION" ||
                            txtHeading.Text.Trim() == "SUB_COLUMN_ADD" || txtHeading.Text.Trim() == "SUB_COLUMN_MINUS")
                        {
                            ColumnFromToPopup.Visible = true;
                            TextBox txtFilterfrom = (TextBox)GridView3.Rows[index].FindControl("txtEditFrom");
                            TextBox txtFilterTo = (TextBox)GridView3.Rows[index].FindControl("txtEditTo");

                            if (!string.IsNullOrEmpty(txtFilterfrom.Text) && txtFilterfrom.Text.Trim() != "")
                            {
                                txtColumnFrom.Text = txtFilterfrom.Text;
                            }
                            if (!string.IsNullOrEmpty(txtFilterTo.Text) && txtFilterTo.Text.Trim() != "")
                            {
                                txtColumnTo.Text = txtFilterTo.Text;
                            }
                        }
                        else
                            ColumnFromToPopup.Visible = false;

                        ddlFEFrom.Enabled = false;
                        ddlFETo.Enabled = false;
                        pnlCycles.Enabled = false;
                        PRowPopup.Visible = false;
                    }

                    OpenDB();

                    ReportWriterProfileItem para = new ReportWriterProfileItem();
                    para.sCountryCode = sCountryCode;
                    // lblRptID was checked non-empty above. A non-numeric value makes int.Parse
                    // throw, which the catch reports.
                    para.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
                    para.FieldId = int.Parse(txtID.Text.ToString().Trim());

                    // Three lookups keyed by country, report and field ID return the field's
                    // table, its FieldType and its ColumnName. The column name is decoded and also
                    // has apostrophes doubled, so "O'X" becomes "O''X" before the comparisons and
                    // the allowance check below.
                    string tableName = adpReportWriter.GetTableNameByRptIdFieldId(ref DbConn, false, para);
                    string dataType = adpReportWriter.GetColumnValueByRptIdFieldId(ref DbConn, false, para, "FieldType");
                    string columnName = adpReportWriter.GetColumnValueByRptIdFieldId(ref DbConn, false, para, "ColumnName").Replace("&#39;", "'").Replace("&nbsp;", "").Replace("'", "''").Replace("amp;", "");
                    // The description is locked for rate, frequency, exchange-rate and factor
                    // columns on any table. Bank columns lock it only when the table is EMPLOYEE.
                    if (columnName == "RATE" || columnName == "FREQUENCY" || columnName == "EXCHANGE_RATE" || columnName == "BASE_EXCHANGE_RATE" ||
                        columnName == "FACTOR" || ((tableName == "EMPLOYEE") && (columnName == "BANK_AC_NO" || columnName == "BANK_BRANCH" ||
                        columnName == "BANK_BRANCH_CODE" || columnName == "BANK_ID" || columnName == "BANKNAME" || columnName == "BENEFICIARY")))
                        txtDescr.Enabled = false;
                    else
                        txtDescr.Enabled = true;

                    // For P_HTRX the format list is locked and the cycle checkboxes are restored
                    // with the same mapping and empty-entry stop as above. For "F" reports this
                    // sets the same boxes a second time with the same result. The allowance amount
                    // type row appears only when IsAllowanceColumn reports the column as an
                    // allowance.
                    if (tableName == "P_HTRX")
                    {
                        ddlFormat.Enabled = false;
                        string[] strCycle = !string.IsNullOrEmpty(txtTempCycle.Text) ? txtTempCycle.Text.Split(',') : null;
                        if (strCycle != null)
                        {
                            foreach (string s in strCycle)
                            {
                                if (string.IsNullOrEmpty(s))
                                {
                                    break;
                                }
                                if (s.Trim() == "E")
                                    chkEndMonth.Checked = true;
                                if (s.Trim() == "M")
                                    chkMidMonth.Checked = true;
                                if (s.Trim() == "B")
                                    chkBonus.Checked = true;
                                if (s.Trim() == "S")
                                    chkSpecial.Checked = true;
                                if (s.Trim() == "1")
                                    chkFirst.Checked = true;
                                if (s.Trim() == "2")
                                    chkSecond.Checked = true;
                                if (s.Trim() == "3")
                                    chkThird.Checked = true;
                                if (s.Trim() == "4")
                                    chkFourth.Checked = true;
                                if (s.Trim() == "5")
                                    chkFifth.Checked = true;
                            }
                        }
                        bool isAllowancColumn = adpReportWriter.IsAllowanceColumn(columnName, DbConn);
                        if (isAllowancColumn)
                            trAllowAmtType.Visible = true;
                        else
                            trAllowAmtType.Visible = false;
                    }
                    else
                        trAllowAmtType.Visible = false;

                    // For these employee and HR tables, a DATE or DATETIME column (compared in
                    // upper case, so "Date" matches) gets the date range and month filter in place
                    // of the from/to dropdowns and the SQL box. ACC_TIME and MODIFY_TIME are the
                    // exceptions. Any other column gets the reverse.
                    if (tableName == "EMPLEAVE" || tableName == "EMP_LVTX" || tableName == "LEAV_TRX" || tableName == "TRAINING"
                        || tableName == "ACCIDENT" || tableName == "ACHIEVE" || tableName == "ACTIVITY" || tableName == "EMP_ALW" || tableName == "ASSETS"
                        || tableName == "BENEFIT" || tableName == "DISC" || tableName == "EDUCATE" || tableName == "EMPLOYEE" || tableName == "EMPSERV"
                        || tableName == "EMPLOYMT" || tableName == "FAMILY" || tableName == "INSURAN" || tableName == "JOB_EVAL" || tableName == "JOB_HIS"
                        || tableName == "LOANS" || tableName == "MEDICAL" || tableName == "MEDINFO" || tableName == "EMPMISC" || tableName == "NSMAN"
                        || tableName == "EMP_PROS" || tableName == "SHARE" || tableName == "SKILLS" || tableName == "TERMINATION" || tableName == "VACCINATION"
                        || tableName == "EMP_PAYITEM_MY")
                    {
                        if ((dataType.ToUpper() == "DATETIME" || dataType.ToUpper() == "DATE") && columnName != "ACC_TIME"
                            && columnName != "MODIFY_TIME")
                        {
                            lblFromDate.Visible = true;
                            txtStartDate.Visible = true;
                            btnStartDate.Visible = true;
                            lblToDate.Visible = true;
                            txtEndDate.Visible = true;
                            txtMonthFilter.Visible = true;
                            lblMonthFilter.Visible = true;
                            btnEndDate.Visible = true;
                            lblFEFrom.Visible = false;
                            ddlFEFrom.Visible = false;
                            lblFETo.Visible = false;
                            ddlFETo.Visible = false;
                            Label3.Visible = false;
                            txtUSQL.Visible = false;
                        }
                        else
                        {
                            lblFromDate.Visible = false;
                            txtStartDate.Visible = false;
                            btnStartDate.Visible = false;
                            lblToDate.Visible = false;
                            txtEndDate.Visible = false;
                            txtMonthFilter.Visible = false;
                            lblMonthFilter.Visible = false;
                            btnEndDate.Visible = false;
                            lblFEFrom.Visible = true;
                            ddlFEFrom.Visible = true;
                            lblFETo.Visible = true;
                            ddlFETo.Visible = true;
                            Label3.Visible = true;
                            txtUSQL.Visible = true;
                        }
                    }
                    else
                    {
                        // Tables outside the list hide the date inputs and show the SQL box. The
                        // from/to dropdowns keep the visibility they already had.
                        lblFromDate.Visible = false;
                        txtStartDate.Visible = false;
                        btnStartDate.Visible = false;
                        lblToDate.Visible = false;
                        txtEndDate.Visible = false;
                        txtMonthFilter.Visible = false;
                        lblMonthFilter.Visible = false;
                        btnEndDate.Visible = false;
                        Label3.Visible = true;
                        txtUSQL.Visible = true;
                    }
                    // The month filter takes the same cell 6 text that went into txtUSQL. For date
                    // columns that text appears in the month filter while txtUSQL is hidden.
                    if (txtMonthFilter.Visible)
                        txtMonthFilter.Text = row.Cells[6].Text.ToString().Trim().Replace("&#39;", "'").Replace("&nbsp;", "").Replace("amp;", "");

                    // Format code-flag options are set by heading for these five tables. The
                    // HR-table call below covers another list, and some tables, such as EMPLEAVE
                    // and EMPLOYEE, appear in both lists.
                    if (tableName == "EMPLOYEE" || tableName == "EMPMISC" || tableName == "TERMINATION" || tableName == "JOB_HIS" || tableName == "EMPLEAVE")
                    {
                        adpReportWriter.SetCodeFlagStatus(txtHeading.Text.ToString().Trim(), "", ddlFormat);
                    }

                    if (tableName == "ACCIDENT" || tableName == "APPR" || tableName == "ASSETS" || tableName == "BENEFIT" || tableName == "DISC"
                        || tableName == "EDUCATE" || tableName == "ACTIVITY" || tableName == "FAMILY" || tableName == "JOB_EVAL"
                        || tableName == "LOANS" || tableName == "MEDICAL" || tableName == "MEDINFO" || tableName == "MEMBER" || tableName == "NSMAN"
                        || tableName == "ACHIEVE" || tableName == "PROJECT" || tableName == "INSURAN" || tableName == "SKILLS" || tableName == "TRAINING"
                        || tableName == "SHARE" || tableName == "HR_ATTACHMENT" || tableName == "VACCINATION")
                    {
                        adpReportWriter.SetCodeFlagStatusForHRTable(txtHeading.Text.ToString().Trim(), "", tableName, ddlFormat);
                    }
                    // DisableCodeFlagStatus runs for every table, based on the data type, after
                    // the table-specific calls.
                    adpReportWriter.DisableCodeFlagStatus(dataType, ddlFormat);
                    // The EMP_ALW lock comes last, so for every EMP_ALW column except CURR_CODE
                    // the format list ends up disabled whatever the earlier calls did.
                    if (tableName == "EMP_ALW" && columnName != "CURR_CODE")
                    {
                        ddlFormat.Enabled = false;
                    }

                    // The heading is stored as the raw cell text, still HTML-encoded and
                    // untrimmed, unlike txtHeading.
                    Session["Field"] = row.Cells[2].Text.ToString();
                    Session["Table"] = tableName;

                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(Page, ex.Message.ToString());
            }
        }

        /// <summary>
        /// The field to delete comes from the button's CommandArgument, set in GridRowDataBound. A
        /// null or blank argument gives field ID 0, and a non-numeric one gives -1. The handler has
        /// no try/catch, so database errors propagate.
        /// </summary>
        protected void btnDeleteRWRowCode_Click(object sender, EventArgs e)
        {
            if (IsResortRequired())
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, @"Re-Sort is required before following action! Please click RE-SORT button to resort the sequence of the columns.", false, null);
                return;
            }
            string from = ((Button)sender).CommandArgument;

            int fieldId = 0;
            if (from != null)
            {
                if(from.Trim() != "")
                {
                    try
                    {
                        fieldId = Convert.ToInt32(from.Trim().ToUpper());
                    }
                    catch
                    {
                        fieldId = -1;
                    }
                }
            }

            // Apart from the re-sort check, lblRptID is not checked here, so an empty report ID
            // makes int.Parse throw a FormatException.
            ReportWriterProfileItem para = new ReportWriterProfileItem();
            para.sCountryCode = sCountryCode;
            para.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
            para.FieldId = fieldId;
            para.DelFlag = "1";
            OpenDB();
            // The steps run in order: the detail flag is set with DelFlag "1", the transaction
            // table columns are reset, the field is deleted, and the grid is rebound so it no
            // longer shows the deleted row.
            adpReportWriter.UpdateReportDetailFlagByFilter(ref DbConn, false, para);
            adpReportWriter.ResetTrxTableColumn(ref DbConn);
            adpReportWriter.DeleteReportField(ref DbConn, false, para);
            BindColumnTable();
        }

        /// <summary>
        /// DataItemIndex is -1 for rows with no data item, such as header and footer rows, so those
        /// get no script.
        /// </summary>
        protected void GridRowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.DataItemIndex == -1)
                return;
            // Hover shows a pointer and a yellow background, and leaving the row clears the
            // background again.
            e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
            e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
            for (int intIdx = 0; intIdx < e.Row.Cells.Count; intIdx++)
            {
                // Only cells 2 to 8 post back "Edit$" plus the row index to the grid, which raises
                // GridField_RowCommand with CommandName "Edit". Cells 0, 1 and 9 onward are left
                // without this click handler.
                if (intIdx < 9 && intIdx > 1)
                    e.Row.Cells[intIdx].Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(
                         (GridView)sender, "Edit$" + e.Row.RowIndex.ToString());

            }
            // Every data row is expected to hold a btnDeleteRWRowCode button. Its argument becomes
            // the row's field ID, or "" when there is none.
            Button btnDel = (Button)e.Row.FindControl("btnDeleteRWRowCode");

            TextBox txtTemp = (TextBox)e.Row.FindControl("txtFieldID");
            btnDel.CommandArgument = (txtTemp != null && !string.IsNullOrEmpty(txtTemp.Text)) ? txtTemp.Text : "";

            // Cancelling the confirm dialog returns false, which stops the delete postback.
            btnDel.Attributes.Add("onclick", "if(confirm('Are you sure to delete?')){}else{return false}");
        }
        /// <summary>
        /// Resets the new-report inputs before the popup opens. Setting SelectedIndex to -1 clears
        /// the selection in both period lists.
        /// </summary>
        protected void btnNewReport_Click(object sender, EventArgs e)
        {
            txtReportName.Text = "";
            txtDescription.Text = "";
            ddlRptType.SelectedIndex = 0;
            ddlNewShare.SelectedIndex = 0;
            ddlNewPeriodFrom.SelectedIndex = -1;
            ddlNewPeriodTo.SelectedIndex = -1;
            chkCycleNew1.Checked = false;
            chkCycleNew2.Checked = false;
            chkCycleNew2.Checked = false;
            chkCycleNew3.Checked = false;
            chkCycleNew4.Checked = false;
            chkCycleNew5.Checked = false;
            chkCycleNew6.Checked = false;
            chkCycleNew7.Checked = false;
            chkCycleNew8.Checked = false;
            chkCycleNew9.Checked = false;
            ModalPopupExtenderNewReport.Show();
        }
        /// <summary>
        /// Clears the period and cycle inputs, opens the report-list popup, and binds the user's
        /// reports from the "ReportMain" table. It then fills the popup from the first report,
        /// which is the item selected by default right after DataBind.
        /// </summary>
        protected void btnExistedReport_Click(object sender, EventArgs e)
        {
            ddlPeriodFromExisted.SelectedIndex = -1;
            ddlPeriodToExisted.SelectedIndex = -1;
            chkCycleExisted1.Checked = false;
            chkCycleExisted2.Checked = false;
            chkCycleExisted3.Checked = false;
            chkCycleExisted4.Checked = false;
            chkCycleExisted5.Checked = false;
            chkCycleExisted6.Checked = false;
            chkCycleExisted7.Checked = false;
            chkCycleExisted8.Checked = false;
            chkCycleExisted9.Checked = false;
            ModalPopupExtenderReportList.Show();

            ReportWriterProfileItem para = new ReportWriterProfileItem();
            para.sCountryCode = sCountryCode;
            para.UserId = sUserId;
            para.ReportType = "T','F";
            OpenDB();
            adpReportWriter.OpenReportMainTable(ref DbConn, false, para, "ReportMain");
            ddlExistedReport.DataSource = DbConn.dbDataSet.Tables["ReportMain"];
            ddlExistedReport.DataTextField = "REPORTNAME";
            ddlExistedReport.DataValueField = "REPORTID";
            ddlExistedReport.DataBind();
            if (ddlExistedReport.SelectedItem != null)
            {
                para = new ReportWriterProfileItem();
                para.sCountryCode = sCountryCode;
                para.ReportId = int.Parse(ddlExistedReport.SelectedItem.Value.ToString());

                // Rows[0] of ReportMain is the same report as the default-selected item, so its
                // type decides the layout of the popup.
                if (DbConn.dbDataSet.Tables["ReportMain"] != null && DbConn.dbDataSet.Tables["ReportMain"].Rows.Count > 0)
                {
                    if (DbConn.dbDataSet.Tables["ReportMain"] != null && DbConn.dbDataSet.Tables["ReportMain"].Rows[0]["ReportType"] != null
                        && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportMain"].Rows[0]["ReportType"].ToString()) && DbConn.dbDataSet.Tables["ReportMain"].Rows[0]["ReportType"].ToString().Trim() == "F")
                    {
                        // Selects the period items whose text equals the stored FPERIODFROM and
                        // FPERIODTO, trimmed. Index 0 is the fallback when no item matches.
                        int intFrom = 0;
                        for (int i = 0; i < ddlPeriodFromExisted.Items.Count; i++)
                        {
                            if (DbConn.dbDataSet.Tables["ReportMain"] != null && ddlPeriodFromExisted.Items[i].Text == DbConn.dbDataSet.Tables["ReportMain"].Rows[0]["FPERIODFROM"].ToString().Trim())
                            {
                                intFrom = i;
                                break;
                            }
                        }
                        int intTo = 0;

                        for (int i = 0; i < ddlPeriodToExisted.Items.Count; i++)
                        {
                            if (DbConn.dbDataSet.Tables["ReportMain"] != null && ddlPeriodToExisted.Items[i].Text == DbConn.dbDataSet.Tables["ReportMain"].Rows[0]["FPERIODTO"].ToString().Trim())
                            {
                                intTo = i;
                                break;
                            }
                        }
                        ddlPeriodFromExisted.SelectedIndex = intFrom;
                        ddlPeriodToExisted.SelectedIndex = intTo;

                        // This mapping differs from the field popup: M goes to box 1, E to 2, S to
                        // 3, B to 4, and 1 to 5 go to boxes 5 to 9. Entries are not trimmed, so "
                        // E" checks nothing. An empty FCYCLE splits into one empty entry, which
                        // also checks nothing.
                        char[] splitter = { ',' };
                        string strCycle = (DbConn.dbDataSet.Tables["ReportMain"] != null && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportMain"].Rows[0]["FCYCLE"].ToString())) ? DbConn.dbDataSet.Tables["ReportMain"].Rows[0]["FCYCLE"].ToString() : string.Empty;
                        string[] str = strCycle.Split(splitter);
                        if (str.GetLength(0) > 0)
                        {
                            for (int j = 0; j < str.GetLength(0); j++)
                            {
                                if (str[j] == "M")
                                    chkCycleExisted1.Checked = true;
                                if (str[j] == "E")
                                    chkCycleExisted2.Checked = true;
                                if (str[j] == "S")
                                    chkCycleExisted3.Checked = true;
                                if (str[j] == "B")
                                    chkCycleExisted4.Checked = true;
                                if (str[j] == "1")
                                    chkCycleExisted5.Checked = true;
                                if (str[j] == "2")
                                    chkCycleExisted6.Checked = true;
                                if (str[j] == "3")
                                    chkCycleExisted7.Checked = true;
                                if (str[j] == "4")
                                    chkCycleExisted8.Checked = true;
                                if (str[j] == "5")
                                    chkCycleExisted9.Checked = true;
                            }
                        }

                        // Each style is set through the indexer when the key exists and added
                        // otherwise. Type "F" shows the presets and cycle panels in a 245px scroll
                        // area, and other types hide them and use 170px.
                        if (dvExistedVerticalScroll.Style["height"] != null)
                            dvExistedVerticalScroll.Style["height"] = "245px";
                        else
                            dvExistedVerticalScroll.Style.Add("height", "245px");

                        if (pnlPresetsExisted.Style["display"] != null)
                            pnlPresetsExisted.Style["display"] = "block";
                        else
                            pnlPresetsExisted.Style.Add("display", "block");

                        if (pnlCycleExisted.Style["display"] != null)
                            pnlCycleExisted.Style["display"] = "block";
                        else
                            pnlCycleExisted.Style.Add("display", "block");
                    }
                    else
                    {
                        if (pnlPresetsExisted.Style["display"] != null)
                            pnlPresetsExisted.Style["display"] = "none";
                        else
                            pnlPresetsExisted.Style.Add("display", "none");

                        if (pnlCycleExisted.Style["display"] != null)
                            pnlCycleExisted.Style["display"] = "none";
                        else
                            pnlCycleExisted.Style.Add("display", "none");

                        if (dvExistedVerticalScroll.Style["height"] != null)
                            dvExistedVerticalScroll.Style["height"] = "170px";
                        else
                            dvExistedVerticalScroll.Style.Add("height", "170px");
                    }
                }
                ReportWriterProfileItem item = new ReportWriterProfileItem();
                item.sCountryCode = sCountryCode;
                // The profile returned by the lookup replaces the object created just above.
                item = adpReportWriter.GetReportMainProfileByFilter(ref DbConn, false, para);
                txtEDescr.Text = item.ReportDescr;
                txtUserId.Text = item.CUserId;
                HFReportTitle.Value = item.ReportDescr;
                // An IsShared value of 0 selects the second item, and any other value selects the
                // first.
                if (item.IsShared == 0)
                    ddlIsShared.SelectedIndex = 1;
                else
                {
                    ddlIsShared.SelectedIndex = 0;
                }
                // CloseDB is reached only when the list has a selected item.
                Session["RWExistedDescription"] = item.ReportDescr;
                CloseDB();
            }
        }
        /// <summary>
        /// A report must be selected before preview. The filter settings are loaded by the report
        /// ID held in session under "sReportId", not by lblRptID, and are read from the dataset
        /// filled before CloseDB.
        /// </summary>
        protected void btnPreviewReport_Click(object sender, EventArgs e)
        {
            if (lblRptID.Text.ToString().Trim() == "")
            {
                MsgBox.ErrPrompt(Page, "Please select a report first!");
                lblResult.Text = "";
            }
            else
            {
                ReportSelectBind(Int32.Parse(lblRptID.Text.Trim()));

                OpenDB();
                adpReportWriter.SelectFilterSetting(ref DbConn, false, "dtFilter", Session["sReportId"].ToString());
                CloseDB();
                // Group-by indexes, sort-by indexes and the radio choice are restored in order.
                // Any failure, such as no filter row or an index out of range, is swallowed and
                // leaves the controls after it unchanged. For example, a bad SecondGroupBy leaves
                // groups 3 and 4, the sort lists and the radios as they were.
                try
                {
                    ddlGroupby1.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["FirstGroupBy"].ToString());
                    ddlGroupby2.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["SecondGroupBy"].ToString());
                    ddlGroupby3.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ThirdGroupBy"].ToString());
                    ddlGroupby4.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ForthGroupBy"].ToString());

                    ddlSortby1.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["FirstSortBy"]);
                    ddlSortby2.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["SecondSortBy"]);
                    ddlSortby3.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ThirdSortBy"]);
                    ddlSortby4.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ForthSortBy"]);

                    if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo1")
                        rdo1.Checked = true;
                    if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo2")
                        rdo2.Checked = true;
                    if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo3")
                        rdo3.Checked = true;
                    if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo4")
                        rdo4.Checked = true;
                }
                catch
                {
                }
                // The startup script calls the client function ddlChange when the page loads, just
                // before the print popup opens.
                Page.ClientScript.RegisterStartupScript(GetType(), "a", "<script language='javascript'>ddlChange();</script>");
                ModalPopupExtenderReportPrint.Show();
            }

        }
    }
}
