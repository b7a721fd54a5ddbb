/*
 * Drives the report writer's column picker (GridView1) and the grid of columns already chosen for
 * the report (GridView3). Clicking a GridView1 row posts back a select command, and the selection
 * handler checks the report's state, saves every edited GridView3 row through
 * F_UpdateExistedGridRecord, then builds a ReportWriterProfileItem from the selected row's cells
 * and inserts it as a new report detail before rebinding GridView3. Paging rebinds GridView1, and
 * sorting rebinds it with a field-type code derived from the chosen table and a direction toggled
 * in ViewState. All database work shares the page's DbConn, opened by OpenDB and used through
 * adpReportWriter.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Core;
using System.Security.Cryptography;

using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using CustomDropDown;
using Lorrerex.Misc;
using FlexCel.Core;
using FlexCel.Report;







using eAdapter = Lorrerex.eSolution.ePayroll.Adapter;

using System.Data.Common;
using System.Data.SqlClient;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.Web.Misc.Utility;


using FlexCel.Pdf;

using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {
        /// <summary>
        /// Handles selection of a GridView1 row. The checks run in order and the first failure
        /// shows a message and stops, so the insert at the end runs only when every check passes.
        /// </summary>
        protected void Employee_SelectIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            //  Checking for FROMTO columns ――Sept 11, 2015 

            bool IsDateFromToColumnFlagOk = adpReportWriter.CheckDateFromToColumn(ref DbConn, false);

            // When the date-range columns check fails, the table lists and column grid are rebound
            // before the prompt, so the page is left showing fresh data.
            if (IsDateFromToColumnFlagOk == false)
            {
                TableItemColumnBind();
                BindDDLTABLEBYMODULE(DDLMODULE.SelectedValue);
                // DDLMODULE is passed as the sender; the handler is called directly rather than
                // raised by the table dropdown.
                this.DDLTABLE_SelectedIndexChanged(DDLMODULE, e);

                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "[DATEFROM] and [DATETO] Fields are missing in [REPORTDETAIL] and [REPORTDTL] Table.");
            }
            else if (lblRptID.Text.ToString().Trim() == "")
            {
                // An empty report id label means no report is loaded. The int.Parse calls further
                // down would throw on it.
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please create/select report first!");
            }
            else
            {
                // A pending re-sort blocks adding columns until the user re-sorts the sequence.
                bool IsResorted = this.IsResortRequired();
                if (IsResorted == false)
                {
                }
                else
                {
                    this.MsgBoxPayroll(this.Page, MessageIcon.Warning, "Re-Sort is required before following action! Please click RE-SORT button to resort the sequence of the column.", false);
                    return;
                }

                bool ValidPeriod = this.PreValidationCheck();
                bool ValidPeriodCheck = this.PreValidationCheckCol();
                // The single & is not short-circuit, so both validation methods have already run
                // and can each show their own messages before this test.
                if (ValidPeriod & ValidPeriodCheck)
                {
                    ReportWriterProfileItem item = new ReportWriterProfileItem();
                    item.sCountryCode = sCountryCode; // 05/12/2010 Added to facilitate payroll loader changes
                    item.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
                    OpenDB();
                    // The import and the delete receive the same item, which carries only the
                    // country code and report id at this point. They run before the grid edits are
                    // saved.
                    adpReportWriter.ImportToRptDtlTable(ref DbConn, false, item, "");
                    adpReportWriter.DeleteReportDetailByFilter(ref DbConn, false, item, "");
                    // If GridView3 has duplicate sequence numbers, this only shows a warning and
                    // returns, and the handler still goes on to the insert below.
                    F_UpdateExistedGridRecord();

                    // SelectedRow is the row clicked in GridView1. Cells 3 to 7 are read as column
                    // name, description, header, field type and width.
                    GridViewRow rowAdd = GridView1.SelectedRow;

                    item.UserId = sUserId;
                    item.FieldId = adpReportWriter.GetReportDetailIdByFilter(ref DbConn, false, item);
                    item.TableName = ddlTableName.SelectedValue.Trim();
                    // The cell text is HTML-encoded. "&#39;" is turned back into an apostrophe,
                    // which is then doubled, and "amp;" is removed so "&amp;" becomes "&". For
                    // example, "O&#39;Brien" becomes "O'Brien" and then "O''Brien".
                    item.ColumnName = rowAdd.Cells[3].Text.ToString().Replace("&#39;", "'").Replace("'", "''").Replace("amp;", "");
                    // The FULL column of EMP_LVTX is stored against the EMPENT table instead.
                    if (item.TableName == "EMP_LVTX" && item.ColumnName == "FULL")
                    {
                        item.TableName = "EMPENT";
                    }

                    // These tables are treated as EHR tables, and a report may use at most one of
                    // them. Any existing detail row from the same table for this report aborts the
                    // add.
                    if (ddlTableName.SelectedValue.Trim() == "FAMILY" || ddlTableName.SelectedValue.Trim() == "ASSETS" || ddlTableName.SelectedValue.Trim() == "ACCIDENT" || ddlTableName.SelectedValue.Trim() == "BENEFIT" || ddlTableName.SelectedValue.Trim() == "INSURAN" || ddlTableName.SelectedValue.Trim() == "TRAINING" || ddlTableName.SelectedValue.Trim() == "EDUCATE" || ddlTableName.SelectedValue.Trim() == "DISC" || ddlTableName.SelectedValue.Trim() == "ACHIEVE" || ddlTableName.SelectedValue.Trim() == "JOB_HIS" || ddlTableName.SelectedValue.Trim() == "LOANS" || ddlTableName.SelectedValue.Trim() == "MEDICAL" || ddlTableName.SelectedValue.Trim() == "MEDINFO" || ddlTableName.SelectedValue.Trim() == "MEMBER" || ddlTableName.SelectedValue.Trim() == "APPR" || ddlTableName.SelectedValue.Trim() == "ACTIVITY" || ddlTableName.SelectedValue.Trim() == "JOB_EVAL" || ddlTableName.SelectedValue.Trim() == "PROJECT" || ddlTableName.SelectedValue.Trim() == "SHARE" || ddlTableName.SelectedValue.Trim() == "VACCINATION" || ddlTableName.SelectedValue.Trim() == "SKILLS" || ddlTableName.SelectedValue.Trim() == "NSMAN" || ddlTableName.SelectedValue.Trim() == "HR_ATTACHMENT")
                    {

                        int getDataTableCount = adpReportWriter.CheckDuplicate_EHR_Table(ref DbConn, lblRptID.Text.ToString().Trim(), ddlTableName.SelectedValue.Trim());
                        if (getDataTableCount > 0)
                        {

                            JqueryMsgBox(this.Page, true, "System Not Allow To Select Multiple EHR table!", "Message");
                            return;
                        }
                    }

                    // Same decoding as ColumnName, but trimmed before the replacements. This value
                    // is used only for the column-count lookup.
                    string strHeaderColumnName = rowAdd.Cells[3].Text.ToString().Trim().Replace("&#39;", "'").Replace("'", "''").Replace("amp;", "");

                    OpenDB();
                    int details = adpReportWriter.GetColumnCount(ref DbConn, false, strHeaderColumnName, item.ReportId);

                    // ColumnMFlag becomes "1" when GetColumnCount finds this column name already
                    // used in the report, and "0" otherwise.
                    if (details > 0)
                    {
                        item.ColumnMFlag = "1";
                    }
                    else
                    {
                        item.ColumnMFlag = "0";
                    }

                    item.ColumnDescr = rowAdd.Cells[4].Text.ToString().Replace("&#39;", "'").Replace("'", "''").Replace("amp;", "");
                    item.Header = rowAdd.Cells[5].Text.ToString().Replace("&#39;", "'").Replace("'", "''").Replace("amp;", "");
                    item.OperateFlag = "";
                    // A header of exactly "AGE" forces the type to DOUBLE, whatever cell 6 says.
                    if (item.Header == "AGE")
                        item.FieldType = "DOUBLE";
                    else
                        item.FieldType = item.FieldType = rowAdd.Cells[6].Text.ToString().Trim();
                    item.FieldValue = "";
                    item.CodeFlag = "0";
                    item.OperateFlag = "";
                    item.Cycle = "";
                    // Only report type "F" sets a cycle: the three bonus columns get "B" and the
                    // three special columns get "S". Every other column keeps the empty cycle set
                    // above.
                    if (lblRptType.Text == "F")
                    {
                        if (item.ColumnName == "BONUSEMPLOYEECPF" || item.ColumnName == "BONUSEMPLOYERCPF" || item.ColumnName == "BONUS_NETT_WAGE")
                            item.Cycle = "B";
                        else if (item.ColumnName == "SPECIALEMPLOYEECPF" || item.ColumnName == "SPECIALEMPLOYERCPF" || item.ColumnName == "SPECIAL_NETT_WAGE")
                            item.Cycle = "S";
                    }

                    item.PeriodFrom = "";
                    item.PeriodTo = "";
                    // Width comes from cell 7 as a float, and an empty cell falls back to 10.
                    item.Width = (rowAdd.Cells[7] != null && !string.IsNullOrEmpty(rowAdd.Cells[7].Text)) ? Convert.ToSingle(rowAdd.Cells[7].Text.ToString().Trim()) : 10; // set 10 because hardcoded in ReportDesign property
                    item.DelFlag = "0";
                    OpenDB();

                    // Only P_HTRX columns that the adapter reports as allowance columns get the
                    // "PAYROLL" amount type. All others get "".
                    if (ddlTableName.SelectedValue == "P_HTRX")
                    {
                        bool IsInAllowanceCol = adpReportWriter.IsAllowanceColumn(item.ColumnName, DbConn);
                        if (IsInAllowanceCol == true)
                            item.AllowAmtType = "PAYROLL";
                        else
                            item.AllowAmtType = "";
                    }
                    else
                    {
                        item.AllowAmtType = "";
                    }

                    // The row is inserted with the "TEMP" argument. BindColumnTable then refreshes
                    // GridView3 so the new column shows.
                    adpReportWriter.InsertReportDetailTable(ref DbConn, false, item, "TEMP");
                    BindColumnTable();
                }
            }
		}

        /// <summary>
        /// GridView keeps no data source across postbacks, so changing the page must be followed by
        /// a rebind.
        /// </summary>
        protected void Employee_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            this.GridView1.PageIndex = e.NewPageIndex;

            TableItemColumnBind();
        }

        protected void Employee_Sorting(object sender, GridViewSortEventArgs e)
        {
            this.ViewState["SortField"] = e.SortExpression;
            // Toggles the direction. A stored "Desc" becomes "ASC" and anything else becomes
            // "Desc", so successive clicks alternate. ViewState["SortDirect"] must already hold a
            // value, or ToString throws.
            if (this.ViewState["SortDirect"].ToString() == "Desc") this.ViewState["SortDirect"] = "ASC";
            else this.ViewState["SortDirect"] = "Desc";

            ReportWriterProfileItem item = new ReportWriterProfileItem();
            item.sCountryCode = sCountryCode; // 05/12/2010 Added to facilitate payroll loader changes
            item.SortField = this.ViewState["SortField"].ToString();
            item.SortDirect = this.ViewState["SortDirect"].ToString();

            // Maps the selected table to the field-type code the sorting query expects. The names
            // are distinct, so at most one test matches, and an unlisted table leaves FieldType
            // unset.
            if (ddlTableName.SelectedValue.Trim() == "EMPLOYEE") item.FieldType = "EMP";
            if (ddlTableName.SelectedValue.Trim() == "EMP_BNK") item.FieldType = "EBNK";
            if (ddlTableName.SelectedValue.Trim() == "P_HTRX") item.FieldType = "TRX";
            if (ddlTableName.SelectedValue.Trim() == "EMPMISC") item.FieldType = "MISC";
            if (ddlTableName.SelectedValue.Trim() == "EMPLOYMT") item.FieldType = "EPMT";
            if (ddlTableName.SelectedValue.Trim() == "EMPSERV") item.FieldType = "EMSV";
            if (ddlTableName.SelectedValue.Trim() == "EMP_ALW") item.FieldType = "ALW";
            if (ddlTableName.SelectedValue.Trim() == "FAMILY") item.FieldType = "FAMY";
            if (ddlTableName.SelectedValue.Trim() == "ASSETS") item.FieldType = "ASSETS";//added assets on 23Apr2013
            if (ddlTableName.SelectedValue.Trim() == "ACCIDENT") item.FieldType = "ACCIDENT";
            if (ddlTableName.SelectedValue.Trim() == "BENEFIT") item.FieldType = "BENEFIT";
            if (ddlTableName.SelectedValue.Trim() == "INSURAN") item.FieldType = "INSURAN";
            if (ddlTableName.SelectedValue.Trim() == "LOANS") item.FieldType = "LOANS";
            if (ddlTableName.SelectedValue.Trim() == "MEDICAL") item.FieldType = "MEDICAL";
            if (ddlTableName.SelectedValue.Trim() == "MEDINFO") item.FieldType = "MEDINFO";
            if (ddlTableName.SelectedValue.Trim() == "MEMBER") item.FieldType = "MEMBER";
            if (ddlTableName.SelectedValue.Trim() == "SKILLS") item.FieldType = "SKILLS";
            if (ddlTableName.SelectedValue.Trim() == "APPR") item.FieldType = "APPR";
            if (ddlTableName.SelectedValue.Trim() == "NSMAN") item.FieldType = "NSMAN";
            if (ddlTableName.SelectedValue.Trim() == "ACTIVITY") item.FieldType = "ACTIVITY";
            if (ddlTableName.SelectedValue.Trim() == "JOB_EVAL") item.FieldType = "JOB_EVAL";
            if (ddlTableName.SelectedValue.Trim() == "PROJECT") item.FieldType = "PROJECT";
            if (ddlTableName.SelectedValue.Trim() == "SHARE") item.FieldType = "SHARE";
            if (ddlTableName.SelectedValue.Trim() == "VACCINATION") item.FieldType = "VACCINATION";
            if (ddlTableName.SelectedValue.Trim() == "HR_ATTACHMENT") item.FieldType = "HR_ATTACHMENT";
            if (ddlTableName.SelectedValue.Trim() == "LEAV_TRX") item.FieldType = "LVTX";
            if (ddlTableName.SelectedValue.Trim() == "TRAINING") item.FieldType = "TRAIN";
            if (ddlTableName.SelectedValue.Trim() == "EDUCATE") item.FieldType = "EDU";
            if (ddlTableName.SelectedValue.Trim() == "DISC") item.FieldType = "DIS";
            if (ddlTableName.SelectedValue.Trim() == "ACHIEVE") item.FieldType = "ACHE";
            if (ddlTableName.SelectedValue.Trim() == "JOB_HIS") item.FieldType = "JOBHIS";
            if (ddlTableName.SelectedValue.Trim() == "EMP_LVTX") item.FieldType = "E_LVTX";
            if (ddlTableName.SelectedValue.Trim() == "EMPLEAVE") item.FieldType = "EMPLV";
            if (ddlTableName.SelectedValue.Trim() == "COSTCTR") item.FieldType = "CTR";

            OpenDB();
            // The sorted rows are loaded into DbConn.dbDataSet as the "ColumnBySorting" table,
            // which is bound straight after. The connection is then closed.
            adpReportWriter.OpenOtherColumnBySorting(ref DbConn, false, "ColumnBySorting", item);
            GridView1.DataSource = DbConn.dbDataSet.Tables["ColumnBySorting"];
            GridView1.DataBind();
            base.CloseDB();

            // Called after DataBind because binding recreates the grid's rows and columns.
            HideSelectColumn();
        }

        protected void GridEmpRowDataBound(Object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have DataItemIndex -1, so only data rows get the hover
            // and click handlers.
            if (e.Row.DataItemIndex != -1)
            {
                // The row's current background is kept in the client variable currentcolor so
                // mouseout can restore it.
                e.Row.Attributes.Add("onmouseover",
                    "currentcolor=style.backgroundColor;style.cursor='pointer';style.backgroundColor='#F6F6F3'");
                e.Row.Attributes.Add("onmouseout", "style.backgroundColor=currentcolor");
                // The generated postback sends "Select$" plus the row's index within the current
                // page. GridView treats this as a select command, which sets SelectedRow for the
                // selection handler.
                e.Row.Attributes["onclick"] = this.Page.ClientScript.GetPostBackClientHyperlink(this.GridView1,
                    "Select$" + e.Row.RowIndex.ToString());
            }
        }

        /// <summary>
        /// Writes every GridView3 row back with one UpdateReportDetailTableByFilter call per row,
        /// then rebinds the grid.
        /// </summary>
        protected void F_UpdateExistedGridRecord()
        {
            OpenDB();
            // Leaves edit mode so the rebind after saving shows read-only rows.
            GridView3.EditIndex = -1;

            if (GridView3.Rows.Count > 0)
            {
                ReportWriterProfileItem item;
                ArrayList arrList = new ArrayList();

                for (int RowIndex = 0; RowIndex < GridView3.Rows.Count; RowIndex++)
                {
                    TextBox sFIELD_ID = (TextBox)GridView3.Rows[RowIndex].FindControl("txtFieldID");

                    // Field ids act as sequence numbers and must be unique. Rows are saved as they
                    // are read, so with ids 1, 2, 2 the first two rows are already updated when
                    // the warning appears, and no rebind happens.
                    if (!arrList.Contains(sFIELD_ID.Text))
                        arrList.Add(sFIELD_ID.Text);
                    else
                    {
                        this.MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate Sequence No!", false);
                        return;
                    }

                    item = new ReportWriterProfileItem();
                    item.sCountryCode = sCountryCode; // 05/12/2010 Added to facilitate payroll loader changes 
                    item.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
                    // A missing or empty field id is saved as 0.
                    item.FieldId = int.Parse((sFIELD_ID != null && !string.IsNullOrEmpty(sFIELD_ID.Text)) ? sFIELD_ID.Text : "0");
                    item.ColumnName = GridView3.Rows[RowIndex].Cells[2].Text.ToString().Trim().Replace("&#39;", "'").Replace("'", "''").Replace("amp;", "");
                    item.ColumnDescr = GridView3.Rows[RowIndex].Cells[3].Text.ToString().Trim().Replace("&#39;", "'").Replace("'", "''").Replace("amp;", "");
                    item.Header = GridView3.Rows[RowIndex].Cells[4].Text.ToString().Trim().Replace("&#39;", "'").Replace("'", "''").Replace("amp;", "");

                    // Width is changed only when cell 5 has text, and that text must parse as an
                    // int.
                    if (!string.IsNullOrEmpty(GridView3.Rows[RowIndex].Cells[5].Text.ToString().Trim()))
                        item.Width = int.Parse(GridView3.Rows[RowIndex].Cells[5].Text.ToString().Trim());

                    // "&nbsp;" is removed as well, since GridView renders an empty cell as
                    // "&nbsp;". A blank user field is therefore saved as "".
                    item.UserDefineField = GridView3.Rows[RowIndex].Cells[6].Text.ToString().Trim().Replace("&#39;", "'").Replace("'", "''").Replace("&nbsp;", "").Replace("amp;", "");
                    item.UserDefineField2 = GridView3.Rows[RowIndex].Cells[7].Text.ToString().Trim().Replace("&#39;", "'").Replace("'", "''").Replace("&nbsp;", "").Replace("amp;", "");
                    DropDownList ddlFormat = (DropDownList)GridView3.Rows[RowIndex].FindControl("ddlFormat");
                    item.CodeFlag = ddlFormat.SelectedItem.Value.ToString();

                    DropDownList ddlDisplayHeader = (DropDownList)GridView3.Rows[RowIndex].FindControl("ddlDisplayHeader");
                    item.DisplayHeader = ddlDisplayHeader.SelectedItem.Value.ToString();

                    TextBox txtCycle = (TextBox)GridView3.Rows[RowIndex].FindControl("txtCycle");
                    TextBox txtPeriodFrom = (TextBox)GridView3.Rows[RowIndex].FindControl("txtEditFrom");
                    TextBox txtPeriodTo = (TextBox)GridView3.Rows[RowIndex].FindControl("txtEditTo");

                    Label lblFromDate = (Label)GridView3.Rows[RowIndex].FindControl("lblFromDate");
                    Label lblToDate = (Label)GridView3.Rows[RowIndex].FindControl("lblToDate");

                    // FindControl returns null when the template lacks the control. A null or
                    // empty box is saved as "".
                    item.Cycle = (txtCycle != null && !string.IsNullOrEmpty(txtCycle.Text)) ? txtCycle.Text : "";
                    item.PeriodFrom = (txtPeriodFrom != null && !string.IsNullOrEmpty(txtPeriodFrom.Text)) ? txtPeriodFrom.Text : "";
                    item.PeriodTo = (txtPeriodTo != null && !string.IsNullOrEmpty(txtPeriodTo.Text)) ? txtPeriodTo.Text : "";

                    DropDownList ddlAllowAmtType = (DropDownList)GridView3.Rows[RowIndex].FindControl("ddlAllowAmtType");
                    item.AllowAmtType = ddlAllowAmtType.SelectedItem.Value.ToString();

                    // DateFrom and DateTo are set only when their labels have text. Otherwise they
                    // keep the item's defaults.
                    if (lblFromDate.Text.ToString() != string.Empty)
                    {
                        item.DateFrom = lblFromDate.Text.ToString().Trim();
                    }
                    if (lblToDate.Text.ToString() != string.Empty)
                    {
                        item.DateTo = lblToDate.Text.ToString().Trim();
                    }

                    adpReportWriter.UpdateReportDetailTableByFilter(ref DbConn, false, item);
                }

                BindColumnTable();

            }
        }

        /// <summary>
        /// Resets every period and cycle filter control. Setting SelectedValue to "" requires both
        /// dropdowns to contain an item with an empty value, or the DropDownList throws.
        /// </summary>
        protected void ClearPeriodAndCycle()
        {
            ddlFEFrom.SelectedValue = "";
            ddlFETo.SelectedValue = "";
            chkBonus.Checked = false;
            chkEndMonth.Checked = false;
            chkMidMonth.Checked = false;
            chkSpecial.Checked = false;
            chkFirst.Checked = false;
            chkSecond.Checked = false;
            chkThird.Checked = false;
            chkFourth.Checked = false;
            chkFifth.Checked = false;
            txtStartDate.Text = "";
            txtEndDate.Text = "";
            txtColumnFrom.Text = "";
            txtColumnTo.Text = "";
        }


    }
}
