/*
 * Fills the column editor of the WebImportModOS page, either blank for a new import column or from
 * one saved IMPORTTRXDT row. PopulateNewData resets the inputs and rebuilds the field-code list
 * from the import type chosen in DDLType. PopulateData rebuilds the same lists, then restores each
 * saved choice by value. gvImportDtl_RowCommand connects the grid to the editor: a "Select"
 * command builds the row key from the chosen template id and the column sequence, then calls
 * PopulateData. Both populate methods read query results through the shared DbConn dataset between
 * base.OpenDB and base.CloseDB, and both call ddlTableType_SelectedIndexChanged directly after
 * setting the table type.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : EPayrollBasePage
    {
        /// <summary>
        /// Prepares the editor for a new column: a blank pay code, the first rate and table type, a
        /// freshly loaded category list, and a field-code list chosen by DDLType. Each type branch
        /// clears ddlFieldCode itself, so when DDLType matches none of them the list keeps whatever
        /// items it already held.
        /// </summary>
        private void PopulateNewData()
        {
            string strSQL;
            base.OpenDB();
            ddlPayCode.BackColor = System.Drawing.Color.White;
            System.Data.DataTable dt = new System.Data.DataTable();
            ReportFlexAdapter adp = new ReportFlexAdapter();
            ddlTableType.Enabled = true;
            ddlTableType.Visible = true;
            // The pay-code list is rebuilt with a single blank item, so index 0 is the "no pay
            // code" choice whenever the list is not emptied later.
            ddlPayCode.Items.Clear();
            ddlPayCode.Items.Add("");
            ddlPayCode.Items[0].Text = "";
            ddlPayCode.Items[0].Value = "";
            ddlRate.SelectedIndex = 0;

            string sPeriod = "";
            // The login token is read from session state; if the session holds no "LoginToken",
            // the cast yields null and reading Period throws NullReferenceException.
            LoginToken oLoginToken = (LoginToken)HttpContext.Current.Session["LoginToken"];
            sPeriod = oLoginToken.Period.ToUpper();


            // Only PAYROLL leaves the table type editable here; every other type, DYNAMICPAYROLL
            // included, disables it, though the OT branch below enables it again.
            if (DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL")
                ddlTableType.Enabled = true;
            else
                ddlTableType.Enabled = false;

            ddlPayCode.Visible = true;


            // Setting SelectedIndex in code raises no SelectedIndexChanged event, so the handler
            // is called by hand with a null EventArgs to bring the dependent controls in line with
            // index 0.
            ddlTableType.SelectedIndex = 0;
            ddlTableType_SelectedIndexChanged(ddlTableType, null);


            base.OpenDB();
            // The categories come back sorted by description and are stored in DbConn.dbDataSet
            // under the name TBLCATCODE, which the next line reads back.
            adp.FillDataSetForReport(ref DbConn, "select code, codedesc from categorytable order by CodeDesc", "TBLCATCODE");

            dt = DbConn.dbDataSet.Tables["TBLCATCODE"];
            txtDefaultValue.Text = "";
            ddlCategory.Items.Clear();
            // Add(string) gives an item whose text and value both equal the description; the value
            // is then replaced with the code. iCnt is the index of the item just added, which
            // holds only because the list was cleared first. A row with code C1 and description
            // "Bonus  " becomes text "Bonus", value "C1".
            int iCnt = 0;
            iCnt = 0;
            if (dt != null)
            {
                foreach (DataRow oDtRow in dt.Rows)
                {
                    ddlCategory.Items.Add(oDtRow["codedesc"].ToString().TrimEnd());
                    ddlCategory.Items[iCnt].Text = oDtRow["codedesc"].ToString().TrimEnd();
                    ddlCategory.Items[iCnt].Value = oDtRow["code"].ToString().TrimEnd();
                    iCnt = iCnt + 1;
                }
            }
            txtColumnDesc.Text = string.Empty;
            // Selects the first item whose value equals item 0's value, which is index 0 unless an
            // earlier item repeats it. Both lists must hold at least one item, otherwise Items[0]
            // throws ArgumentOutOfRangeException.
            ddlColumn.SelectedIndex = ddlColumn.Items.IndexOf(ddlColumn.Items.FindByValue(ddlColumn.Items[0].Value));
            ddlFieldCode.SelectedIndex = ddlFieldCode.Items.IndexOf(ddlFieldCode.Items.FindByValue(ddlFieldCode.Items[0].Value));
            btnSaveAndAddAnother.Visible = false;

            txtColumnDesc.Enabled = true;
            // The default-value and pay-code tables start hidden; the type branches below show the
            // one that applies.
            TBLDEFAULT.Visible = false;

            TblPayCode.Visible = false;

            // Payroll imports get a fixed field list: a blank entry at index 0 followed by seven
            // column meanings whose value and text are equal. Each item is addressed by position
            // right after it is added, so the indexes must follow the order of the Add calls.
            if (DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL")
            {
                ddlTCMap.SelectedIndex = 0;
                ddlFieldCode.Items.Clear();
                TblPayCode.Visible = true;
                TBLDEFAULT.Visible = false;

                ddlFieldCode.Items.Add("");
                ddlFieldCode.Items[0].Value = "";
                ddlFieldCode.Items[0].Text = "";

                ddlFieldCode.Items.Add("EMPCODE");
                ddlFieldCode.Items[1].Value = "EMPCODE";
                ddlFieldCode.Items[1].Text = "EMPCODE";

                ddlFieldCode.Items.Add("AREA");
                ddlFieldCode.Items[2].Value = "AREA";
                ddlFieldCode.Items[2].Text = "AREA";

                ddlFieldCode.Items.Add("WORKING STORE");
                ddlFieldCode.Items[3].Value = "WORKING STORE";
                ddlFieldCode.Items[3].Text = "WORKING STORE";

                ddlFieldCode.Items.Add("TRANSACTION DATE");
                ddlFieldCode.Items[4].Value = "TRANSACTION DATE";
                ddlFieldCode.Items[4].Text = "TRANSACTION DATE";

                ddlFieldCode.Items.Add("TOTAL HOUR");
                ddlFieldCode.Items[5].Value = "TOTAL HOUR";
                ddlFieldCode.Items[5].Text = "TOTAL HOUR";

                ddlFieldCode.Items.Add("EMPLOYEE AMOUNT");
                ddlFieldCode.Items[6].Value = "EMPLOYEE AMOUNT";
                ddlFieldCode.Items[6].Text = "EMPLOYEE AMOUNT";

                ddlFieldCode.Items.Add("FREQUENCY");
                ddlFieldCode.Items[7].Value = "FREQUENCY";
                ddlFieldCode.Items[7].Text = "FREQUENCY";
            }


            // Incentive imports have no pay code: their field list replaces AREA, TOTAL HOUR and
            // FREQUENCY with INCENTIVE CODE and FACTOR, and the pay-code list is emptied, even of
            // its blank item, and greyed.
            if (DDLType.SelectedValue.ToString().TrimEnd() == "INCENTIVES" || DDLType.SelectedValue.ToString().TrimEnd() == "INCENTIVES")
            {
                ddlFieldCode.Items.Clear();
                TblPayCode.Visible = true;
                TBLDEFAULT.Visible = false;

                ddlFieldCode.Items.Add("");
                ddlFieldCode.Items[0].Value = "";
                ddlFieldCode.Items[0].Text = "";

                ddlFieldCode.Items.Add("WORKING STORE");
                ddlFieldCode.Items[1].Value = "WORKING STORE";
                ddlFieldCode.Items[1].Text = "WORKING STORE";

                ddlFieldCode.Items.Add("EMPCODE");
                ddlFieldCode.Items[2].Value = "EMPCODE";
                ddlFieldCode.Items[2].Text = "EMPCODE";

                ddlFieldCode.Items.Add("TRANSACTION DATE");
                ddlFieldCode.Items[3].Value = "TRANSACTION DATE";
                ddlFieldCode.Items[3].Text = "TRANSACTION DATE";

                ddlFieldCode.Items.Add("INCENTIVE CODE");
                ddlFieldCode.Items[4].Value = "INCENTIVE CODE";
                ddlFieldCode.Items[4].Text = "INCENTIVE CODE";

                ddlFieldCode.Items.Add("EMPLOYEE AMOUNT");
                ddlFieldCode.Items[5].Value = "EMPLOYEE AMOUNT";
                ddlFieldCode.Items[5].Text = "EMPLOYEE AMOUNT";

                ddlFieldCode.Items.Add("FACTOR");
                ddlFieldCode.Items[6].Value = "FACTOR";
                ddlFieldCode.Items[6].Text = "FACTOR";


                ddlPayCode.Items.Clear();
                ddlPayCode.BackColor = System.Drawing.Color.Gray;
            }

            // OT imports force table type index 1 and run the table-type handler again, then use
            // the payroll field list without AREA and with NO_GD_ATTD added as the last item.
            if (DDLType.SelectedValue.ToString().TrimEnd() == "OT" || DDLType.SelectedValue.ToString().TrimEnd() == "OT")
            {
                ddlTCMap.SelectedIndex = 0;
                ddlTableType.SelectedIndex = 1;
                ddlTableType.Enabled = true;
                ddlTableType.Visible = true;
                ddlTableType_SelectedIndexChanged(ddlTableType, null);
                ddlFieldCode.Items.Clear();
                TblPayCode.Visible = true;
                TBLDEFAULT.Visible = false;

                ddlFieldCode.Items.Add("");
                ddlFieldCode.Items[0].Value = "";
                ddlFieldCode.Items[0].Text = "";

                ddlFieldCode.Items.Add("WORKING STORE");
                ddlFieldCode.Items[1].Value = "WORKING STORE";
                ddlFieldCode.Items[1].Text = "WORKING STORE";

                ddlFieldCode.Items.Add("EMPCODE");
                ddlFieldCode.Items[2].Text = "EMPCODE";
                ddlFieldCode.Items[2].Value = "EMPCODE";

                ddlFieldCode.Items.Add("TRANSACTION DATE");
                ddlFieldCode.Items[3].Value = "TRANSACTION DATE";
                ddlFieldCode.Items[3].Text = "TRANSACTION DATE";

                ddlFieldCode.Items.Add("TOTAL HOUR");
                ddlFieldCode.Items[4].Value = "TOTAL HOUR";
                ddlFieldCode.Items[4].Text = "TOTAL HOUR";

                ddlFieldCode.Items.Add("EMPLOYEE AMOUNT");
                ddlFieldCode.Items[5].Value = "EMPLOYEE AMOUNT";
                ddlFieldCode.Items[5].Text = "EMPLOYEE AMOUNT";

                ddlFieldCode.Items.Add("FREQUENCY");
                ddlFieldCode.Items[6].Value = "FREQUENCY";
                ddlFieldCode.Items[6].Text = "FREQUENCY";

                ddlFieldCode.Items.Add("NO_GD_ATTD");
                ddlFieldCode.Items[7].Value = "NO_GD_ATTD";
                ddlFieldCode.Items[7].Text = "NO_GD_ATTD";

                // Index 0 is the blank entry, so the comparison below sees an empty value and the
                // else branch enables the pay-code list.
                ddlFieldCode.SelectedIndex = 0;

                // When one of these identifying fields is the selected field, the pay code is
                // reset to its first item and disabled, and the code-setup table is hidden.
                if (
                    ddlFieldCode.SelectedValue.ToString().TrimEnd() == "WORKING STORE" ||
                    ddlFieldCode.SelectedValue.ToString().TrimEnd() == "TRANSACTION DATE" ||
                    ddlFieldCode.SelectedValue.ToString().TrimEnd() == "NO_GD_ATTD" ||
                    ddlFieldCode.SelectedValue.ToString().TrimEnd() == "EMPCODE" ||
                    ddlFieldCode.SelectedValue.ToString().TrimEnd() == "TOTAL_HOUR"
                    )
                {
                    ddlPayCode.SelectedIndex = 0;
                    ddlPayCode.Enabled = false;
                    TblCodeSetup.Visible = false;
                }
                else
                    ddlPayCode.Enabled = true;

            }

            strSQL = "";


            // Allowance imports take their fields from the database: csReportFlex.GetFieldList
            // returns a query for EMP_ALW, and each returned NAME becomes both the text and the
            // value of an item. The default-value table replaces the pay-code table, and chkCode
            // is cleared.
            if (DDLType.SelectedValue.ToString().TrimEnd() == "ALLOWANCE")
            {
                TblCodeSetup.Visible = false;
                chkCode.Checked = false;

                TblPayCode.Visible = false;
                ddlFieldCode.Items.Clear();
                TBLDEFAULT.Visible = true;
                strSQL = "";
                strSQL = csReportFlex.GetFieldList("EMP_ALW");

                iCnt = 0;
                // The blank item goes in first, so iCnt is 1 when the query rows begin; an empty
                // query string leaves this blank as the only item.
                ddlFieldCode.Items.Add("");
                ddlFieldCode.Items[iCnt].Text = "";
                ddlFieldCode.Items[iCnt].Value = "";
                iCnt = iCnt + 1;

                if (strSQL != "")
                {
                    base.OpenDB();
                    adp.FillDataSetForReport(ref DbConn, strSQL, "TBLEMPCOL");

                    System.Data.DataTable dtFld = (System.Data.DataTable)DbConn.dbDataSet.Tables["TBLEMPCOL"];

                    // NAME is right-trimmed and used as both text and value; iCnt stays one ahead
                    // of the row number because of the leading blank.
                    foreach (DataRow oDtRow in dtFld.Rows)
                    {
                        ddlFieldCode.Items.Add(oDtRow["NAME"].ToString().TrimEnd());
                        ddlFieldCode.Items[iCnt].Text = oDtRow["NAME"].ToString().TrimEnd();
                        ddlFieldCode.Items[iCnt].Value = oDtRow["NAME"].ToString().TrimEnd();
                        iCnt = iCnt + 1;
                    }
                    base.CloseDB();
                }
            }

            // Employee and career imports build their list the same way, but the query comes from
            // the adapter's GetFieldList: EMPLOYEE for employee imports, EMP_PROS for career
            // imports. The table type is disabled for both.
            if (DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER")
            {

                chkCode.Checked = false;
                TblPayCode.Visible = false;
                ddlFieldCode.Items.Clear();
                TBLDEFAULT.Visible = true;
                strSQL = "";

                ddlTableType.Enabled = false;

                if (DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE")
                {
                    strSQL = adp.GetFieldList("EMPLOYEE");
                }
                else if (DDLType.SelectedValue.ToString().TrimEnd() == "CAREER")
                {
                    strSQL = adp.GetFieldList("EMP_PROS");
                }
                iCnt = 0;
                ddlFieldCode.Items.Add("");
                ddlFieldCode.Items[iCnt].Text = "";
                ddlFieldCode.Items[iCnt].Value = "";
                iCnt = iCnt + 1;

                if (strSQL != "")
                {
                    base.OpenDB();
                    adp.FillDataSetForReport(ref DbConn, strSQL, "TBLEMPCOL");

                    System.Data.DataTable dtFld = (System.Data.DataTable)DbConn.dbDataSet.Tables["TBLEMPCOL"];

                    foreach (DataRow oDtRow in dtFld.Rows)
                    {
                        ddlFieldCode.Items.Add(oDtRow["NAME"].ToString().TrimEnd());
                        ddlFieldCode.Items[iCnt].Text = oDtRow["NAME"].ToString().TrimEnd();
                        ddlFieldCode.Items[iCnt].Value = oDtRow["NAME"].ToString().TrimEnd();
                        iCnt = iCnt + 1;
                    }
                    base.CloseDB();
                }
            }


            // chkCode decides whether the code-column and category lists can be used: checked
            // enables them with a transparent background, unchecked disables them with a black
            // one. ALLOWANCE, EMPLOYEE and CAREER clear the box first; other types keep its
            // current state.
            if (chkCode.Checked == true)
            {
                ddlColumnCode.Enabled = true;
                ddlCategory.Enabled = true;
                ddlColumnCode.BackColor = System.Drawing.Color.Transparent;
                ddlCategory.BackColor = System.Drawing.Color.Transparent;

            }
            else
            {
                ddlColumnCode.Enabled = false;
                ddlCategory.Enabled = false;
                ddlColumnCode.BackColor = System.Drawing.Color.Black;
                ddlCategory.BackColor = System.Drawing.Color.Black;
            }
            adp = null;
            base.CloseDB();
        }

        /// <summary>
        /// Loads the saved column whose key is TEMPID followed by COLUMNSEQ and fills the editor
        /// from it. The lists are rebuilt for the type in DDLType first, and saved values are
        /// restored afterwards, because FindByValue only finds items already in a list.
        /// </summary>
        private void PopulateData(string KeyFld)
        {
            ddlTableType.Enabled = true;
            ddlTableType.Visible = true;
            ddlPayCode.Items.Clear();
            ddlPayCode.Items.Add("");
            ddlPayCode.Items[0].Text = "";
            ddlPayCode.Items[0].Value = "";

            string strSQL = "";
            try
            {
                ReportFlexAdapter adp = new ReportFlexAdapter();
                DataTable dtTrxDtl = new System.Data.DataTable();
                try
                {
                    base.OpenDB();
                    // The key is compared with a concatenation built in SQL, so KeyFld must be
                    // built the same way: template IMP with sequence 12 gives IMP12. Single quotes
                    // are doubled before the key goes into the literal, and a null key becomes an
                    // empty string. Category takes the first categorytable description whose Code
                    // equals the row's CodeCat.
                    strSQL = "Select RTRIM(TEMPID) + RTRIM(CAST(COLUMNSEQ as varchar(10))) as KeyFld, *, (Select top 1 CodeDesc from categorytable where Code=CodeCat) as Category " +
                                    "   from IMPORTTRXDT Where RTRIM(TEMPID) + RTRIM(CAST(COLUMNSEQ as varchar(10)))='" + (KeyFld ?? "").Replace("'", "''") + "' order by COLUMNSEQ ";
                    adp.FillDataSetForReport(ref DbConn, strSQL, "TBLIMPDTEDIT");
                    // DataTableCollection returns null for a table name it does not hold, which is
                    // the case the check below reports.
                    dtTrxDtl = (DataTable)DbConn.dbDataSet.Tables["TBLIMPDTEDIT"];
                    base.CloseDB();

                    if (dtTrxDtl == null)
                    {
                        MsgBox.ErrPrompt(this.Page, "Data not found or empty");
                        return;
                    }
                }
                catch (Exception ex1)
                {
                    // A failure in the first query is shown on the page instead of thrown. When
                    // the fill itself fails, dtTrxDtl still holds the empty table created above,
                    // so the row-count check then reports the record as not found.
                    MsgBox.ErrCatch(this.Page, ex1);
                }
                // No rows ends the method with a prompt; when several rows match, only the first
                // is used.
                if (!(dtTrxDtl.Rows.Count > 0))
                {
                    MsgBox.ErrPrompt(this.Page, "Import detail record not found.");
                    return;
                }

                DataRow oDr = dtTrxDtl.Rows[0];

                System.Data.DataTable dt = new System.Data.DataTable();
                txtDefaultValue.Text = oDr["DEFAULTVALUE"].ToString().TrimEnd();


                string sPeriod = "";
                LoginToken oLoginToken = (LoginToken)HttpContext.Current.Session["LoginToken"];
                sPeriod = oLoginToken.Period.ToUpper();


                // A blank TABLETYPE falls back to the first table type. A stored value missing
                // from the list makes IndexOf return -1, and SelectedIndex -1 leaves nothing
                // selected.
                if (oDr["TABLETYPE"].ToString().TrimEnd() != "")
                {
                    this.ddlTableType.SelectedIndex = this.ddlTableType.Items.IndexOf(this.ddlTableType.Items.FindByValue(oDr["TABLETYPE"].ToString().TrimEnd()));
                }
                else
                {
                    this.ddlTableType.SelectedIndex = 0;
                }
                // Called by hand, as in PopulateNewData, so the dependent controls follow the
                // restored table type before the other values are restored.
                this.ddlTableType_SelectedIndexChanged(this.ddlTableType, null);


                base.OpenDB();
                adp.FillDataSetForReport(ref DbConn, "select code, codedesc from categorytable order by CodeDesc", "TBLCATCODE");

                dt = DbConn.dbDataSet.Tables["TBLCATCODE"];

                ddlCategory.Items.Clear();
                int iCnt = 0;
                if (dt != null)
                {
                    foreach (DataRow oDtRow in dt.Rows)
                    {
                        ddlCategory.Items.Add(oDtRow["codedesc"].ToString().TrimEnd());
                        ddlCategory.Items[iCnt].Text = oDtRow["codedesc"].ToString().TrimEnd();
                        ddlCategory.Items[iCnt].Value = oDtRow["code"].ToString().TrimEnd();
                        iCnt = iCnt + 1;
                    }
                }
                this.txtColumnDesc.Text = oDr["ColumnDesc"].ToString().Trim();
                // These restores use the same FindByValue and IndexOf pattern: a stored value that
                // is not in the list gives -1 and leaves the control with no selection instead of
                // throwing.
                this.ddlTCMap.SelectedIndex = this.ddlTCMap.Items.IndexOf(this.ddlTCMap.Items.FindByValue(oDr["TIMECARDMAP"].ToString().Trim()));
                this.ddlColumn.SelectedIndex = this.ddlColumn.Items.IndexOf(this.ddlColumn.Items.FindByValue(oDr["ColumnXLSeq"].ToString().Trim()));
                this.ddlColumnCode.SelectedIndex = this.ddlColumnCode.Items.IndexOf(this.ddlColumnCode.Items.FindByValue(oDr["CDESCCOL"].ToString().Trim()));
                TBLDEFAULT.Visible = false;

                // Payroll types show the pay-code table and hide the code-setup table.
                if (DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL")
                {
                    TblCodeSetup.Visible = false;
                    TblPayCode.Visible = true;
                }

                // Contains also matches DYNAMICPAYROLL, so only non-payroll types get this
                // three-item list, with no blank entry, and the code-setup table. INCENTIVES, OT,
                // ALLOWANCE, EMPLOYEE and CAREER replace the list again below, so it remains only
                // for other types.
                if (!DDLType.SelectedValue.ToString().TrimEnd().Contains("PAYROLL"))
                {
                    TblCodeSetup.Visible = true;
                    TBLDEFAULT.Visible = false;
                    TblPayCode.Visible = false;
                    ddlFieldCode.Items.Clear();

                    ddlFieldCode.Items.Add("EMPCODE");
                    ddlFieldCode.Items[0].Value = "EMPCODE";
                    ddlFieldCode.Items[0].Text = "EMPCODE";

                    ddlFieldCode.Items.Add("EMPLOYEE AMOUNT");
                    ddlFieldCode.Items[1].Value = "EMPLOYEE AMOUNT";
                    ddlFieldCode.Items[1].Text = "EMPLOYEE AMOUNT";

                    ddlFieldCode.Items.Add("FREQUENCY");
                    ddlFieldCode.Items[2].Value = "FREQUENCY";
                    ddlFieldCode.Items[2].Text = "FREQUENCY";
                }


                // Same fixed payroll list as for a new column.
                if (DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL")
                {
                    ddlFieldCode.Items.Clear();
                    TblPayCode.Visible = true;
                    TBLDEFAULT.Visible = false;

                    ddlFieldCode.Items.Add("");
                    ddlFieldCode.Items[0].Value = "";
                    ddlFieldCode.Items[0].Text = "";

                    ddlFieldCode.Items.Add("EMPCODE");
                    ddlFieldCode.Items[1].Value = "EMPCODE";
                    ddlFieldCode.Items[1].Text = "EMPCODE";

                    ddlFieldCode.Items.Add("AREA");
                    ddlFieldCode.Items[2].Value = "AREA";
                    ddlFieldCode.Items[2].Text = "AREA";

                    ddlFieldCode.Items.Add("WORKING STORE");
                    ddlFieldCode.Items[3].Value = "WORKING STORE";
                    ddlFieldCode.Items[3].Text = "WORKING STORE";

                    ddlFieldCode.Items.Add("TRANSACTION DATE");
                    ddlFieldCode.Items[4].Value = "TRANSACTION DATE";
                    ddlFieldCode.Items[4].Text = "TRANSACTION DATE";

                    ddlFieldCode.Items.Add("TOTAL HOUR");
                    ddlFieldCode.Items[5].Value = "TOTAL HOUR";
                    ddlFieldCode.Items[5].Text = "TOTAL HOUR";

                    ddlFieldCode.Items.Add("EMPLOYEE AMOUNT");
                    ddlFieldCode.Items[6].Value = "EMPLOYEE AMOUNT";
                    ddlFieldCode.Items[6].Text = "EMPLOYEE AMOUNT";

                    ddlFieldCode.Items.Add("FREQUENCY");
                    ddlFieldCode.Items[7].Value = "FREQUENCY";
                    ddlFieldCode.Items[7].Text = "FREQUENCY";

                    // For these table types the saved TIMECARDMAP is selected again, after the
                    // table-type handler has run. FindByValue returns null when the value is
                    // missing, so the value has to be in ddlTCMap at this point.
                    if (ddlTableType.SelectedValue.ToString().TrimEnd() == "OT" || ddlTableType.SelectedValue.ToString().TrimEnd() == "SHIFT" ||
                        ddlTableType.SelectedValue.ToString().TrimEnd() == "RESTDAY" || ddlTableType.SelectedValue.ToString().TrimEnd() == "LEAVE"
                        )
                    {
                        ddlTCMap.Items.FindByValue(oDr["TIMECARDMAP"].ToString().Trim()).Selected = true;
                    }
                }

                // Same list as for a new incentive column; the pay-code list is emptied, so the
                // saved PAYCODE restored later matches no item.
                if (DDLType.SelectedValue.ToString().TrimEnd() == "INCENTIVES" || DDLType.SelectedValue.ToString().TrimEnd() == "INCENTIVES")
                {
                    ddlFieldCode.Items.Clear();
                    TblPayCode.Visible = true;
                    TBLDEFAULT.Visible = false;

                    ddlFieldCode.Items.Add("");
                    ddlFieldCode.Items[0].Value = "";
                    ddlFieldCode.Items[0].Text = "";

                    ddlFieldCode.Items.Add("WORKING STORE");
                    ddlFieldCode.Items[1].Value = "WORKING STORE";
                    ddlFieldCode.Items[1].Text = "WORKING STORE";

                    ddlFieldCode.Items.Add("EMPCODE");
                    ddlFieldCode.Items[2].Value = "EMPCODE";
                    ddlFieldCode.Items[2].Text = "EMPCODE";

                    ddlFieldCode.Items.Add("TRANSACTION DATE");
                    ddlFieldCode.Items[3].Value = "TRANSACTION DATE";
                    ddlFieldCode.Items[3].Text = "TRANSACTION DATE";

                    ddlFieldCode.Items.Add("INCENTIVE CODE");
                    ddlFieldCode.Items[4].Value = "INCENTIVE CODE";
                    ddlFieldCode.Items[4].Text = "INCENTIVE CODE";

                    ddlFieldCode.Items.Add("EMPLOYEE AMOUNT");
                    ddlFieldCode.Items[5].Value = "EMPLOYEE AMOUNT";
                    ddlFieldCode.Items[5].Text = "EMPLOYEE AMOUNT";

                    ddlFieldCode.Items.Add("FACTOR");
                    ddlFieldCode.Items[6].Value = "FACTOR";
                    ddlFieldCode.Items[6].Text = "FACTOR";

                    ddlPayCode.Items.Clear();
                    ddlPayCode.BackColor = System.Drawing.Color.Gray;
                }

                // OT replaces the saved table type with index 1 and runs the handler again before
                // building its field list.
                if (DDLType.SelectedValue.ToString().TrimEnd() == "OT" || DDLType.SelectedValue.ToString().TrimEnd() == "OT")
                {
                    ddlTableType.SelectedIndex = 1;
                    ddlTableType.Enabled = true;
                    ddlTableType.Visible = true;
                    ddlTableType_SelectedIndexChanged(ddlTableType, null);
                    ddlFieldCode.Items.Clear();
                    TblPayCode.Visible = true;
                    TBLDEFAULT.Visible = false;

                    ddlFieldCode.Items.Add("");
                    ddlFieldCode.Items[0].Value = "";
                    ddlFieldCode.Items[0].Text = "";

                    ddlFieldCode.Items.Add("WORKING STORE");
                    ddlFieldCode.Items[1].Value = "WORKING STORE";
                    ddlFieldCode.Items[1].Text = "WORKING STORE";

                    ddlFieldCode.Items.Add("EMPCODE");
                    ddlFieldCode.Items[2].Text = "EMPCODE";
                    ddlFieldCode.Items[2].Value = "EMPCODE";

                    ddlFieldCode.Items.Add("TRANSACTION DATE");
                    ddlFieldCode.Items[3].Value = "TRANSACTION DATE";
                    ddlFieldCode.Items[3].Text = "TRANSACTION DATE";

                    ddlFieldCode.Items.Add("TOTAL HOUR");
                    ddlFieldCode.Items[4].Value = "TOTAL HOUR";
                    ddlFieldCode.Items[4].Text = "TOTAL HOUR";

                    ddlFieldCode.Items.Add("EMPLOYEE AMOUNT");
                    ddlFieldCode.Items[5].Value = "EMPLOYEE AMOUNT";
                    ddlFieldCode.Items[5].Text = "EMPLOYEE AMOUNT";

                    ddlFieldCode.Items.Add("FREQUENCY");
                    ddlFieldCode.Items[6].Value = "FREQUENCY";
                    ddlFieldCode.Items[6].Text = "FREQUENCY";

                    ddlFieldCode.Items.Add("NO_GD_ATTD");
                    ddlFieldCode.Items[7].Value = "NO_GD_ATTD";
                    ddlFieldCode.Items[7].Text = "NO_GD_ATTD";

                    ddlFieldCode.SelectedIndex = 0;

                    if (
                        ddlFieldCode.SelectedValue.ToString().TrimEnd() == "WORKING STORE" ||
                        ddlFieldCode.SelectedValue.ToString().TrimEnd() == "TRANSACTION DATE" ||
                        ddlFieldCode.SelectedValue.ToString().TrimEnd() == "NO_GD_ATTD" ||
                        ddlFieldCode.SelectedValue.ToString().TrimEnd() == "EMPCODE" ||
                        ddlFieldCode.SelectedValue.ToString().TrimEnd() == "TOTAL_HOUR"                        
                        )
                    {
                        ddlPayCode.SelectedIndex = 0;
                        ddlPayCode.Enabled = false;
                        TblCodeSetup.Visible = false;
                    }
                    else
                        ddlPayCode.Enabled = true;

                    // Unlike the payroll branch, this reselects TIMECARDMAP for any table type,
                    // and the value likewise has to be in the list.
                    this.ddlTCMap.Items.FindByValue(oDr["TIMECARDMAP"].ToString().Trim()).Selected = true;
                }

                string strSQL1;
                strSQL1 = "";


                // No base.OpenDB is called in this branch; the last one ran before the category
                // query. base.CloseDB runs here even when the query string is empty.
                if (DDLType.SelectedValue.ToString().TrimEnd() == "ALLOWANCE")
                {
                    chkCode.Checked = false;

                    TblCodeSetup.Visible = false;
                    TblPayCode.Visible = false;
                    ddlFieldCode.Items.Clear();
                    TBLDEFAULT.Visible = true;
                    strSQL1 = "";
                    strSQL1 = csReportFlex.GetFieldList("EMP_ALW");

                    iCnt = 0;
                    ddlFieldCode.Items.Add("");
                    ddlFieldCode.Items[iCnt].Text = "";
                    ddlFieldCode.Items[iCnt].Value = "";
                    iCnt = iCnt + 1;

                    if (strSQL1 != "")
                    {
                        adp.FillDataSetForReport(ref DbConn, strSQL1, "TBLEMPCOL");

                        System.Data.DataTable dtFld = (System.Data.DataTable)DbConn.dbDataSet.Tables["TBLEMPCOL"];

                        foreach (DataRow oDtRow in dtFld.Rows)
                        {
                            ddlFieldCode.Items.Add(oDtRow["NAME"].ToString().TrimEnd());
                            ddlFieldCode.Items[iCnt].Text = oDtRow["NAME"].ToString().TrimEnd();
                            ddlFieldCode.Items[iCnt].Value = oDtRow["NAME"].ToString().TrimEnd();                            
                            iCnt = iCnt + 1;
                        }
                        
                    }
                    base.CloseDB();
                }

                // Employee and career columns show both the default-value and code-setup tables,
                // and the table type is disabled.
                if (DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER")
                {
                    chkCode.Checked = false;
                    ddlFieldCode.Items.Clear();
                    TBLDEFAULT.Visible = true;
                    TblCodeSetup.Visible = true;
                    strSQL1 = "";
                    if (DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE")
                    {
                        strSQL1 = adp.GetFieldList("EMPLOYEE");
                    }
                    else if (DDLType.SelectedValue.ToString().TrimEnd() == "CAREER")
                    {
                        strSQL1 = adp.GetFieldList("EMP_PROS");
                    }

                    iCnt = 0;


                    ddlFieldCode.Items.Add("");
                    ddlFieldCode.Items[iCnt].Text = "";
                    ddlFieldCode.Items[iCnt].Value = "";
                    iCnt = iCnt + 1;
                    
                    ddlTableType.Enabled = false;

                    if (strSQL1 != "")
                    {
                        base.OpenDB();
                        adp.FillDataSetForReport(ref DbConn, strSQL1, "TBLEMPCOL");

                        System.Data.DataTable dtFld = (System.Data.DataTable)DbConn.dbDataSet.Tables["TBLEMPCOL"];

                        foreach (DataRow oDtRow in dtFld.Rows)
                        {
                            ddlFieldCode.Items.Add(oDtRow["NAME"].ToString().TrimEnd());
                            ddlFieldCode.Items[iCnt].Text = oDtRow["NAME"].ToString().TrimEnd();
                            ddlFieldCode.Items[iCnt].Value = oDtRow["NAME"].ToString().TrimEnd();
                            iCnt = iCnt + 1;
                        }


                        base.CloseDB();

                    }

                }

                // Saved choices are restored only now, after every list has been rebuilt. The
                // field-code handler is called by hand before the pay code is restored, so any
                // change it makes to the pay-code list happens before the saved PAYCODE is looked
                // up.
                this.ddlFieldCode.SelectedIndex = this.ddlFieldCode.Items.IndexOf(this.ddlFieldCode.Items.FindByValue(oDr["FIELDCODE"].ToString().Trim()));
                ddlFieldCode_SelectedIndexChanged(ddlFieldCode, null);
                this.ddlPayCode.SelectedIndex = this.ddlPayCode.Items.IndexOf(this.ddlPayCode.Items.FindByValue(oDr["PAYCODE"].ToString().Trim()));
                this.ddlCategory.SelectedIndex = this.ddlCategory.Items.IndexOf(this.ddlCategory.Items.FindByValue(oDr["CODECAT"].ToString().Trim()));
                this.ddlRate.SelectedIndex = this.ddlRate.Items.IndexOf(this.ddlRate.Items.FindByValue(oDr["RATETYPE"].ToString().Trim()));
                // ISCODE counts as checked only when it is "T"; any other value, blank included,
                // leaves the box unchecked.
                chkCode.Checked = oDr["ISCODE"].ToString().Trim() == "T" ? true : false;
                btnSaveAndAddAnother.Visible = false;

                txtColumnDesc.Enabled = true;

                // Same enable and colour rule as for a new column, now driven by the restored
                // ISCODE.
                if (chkCode.Checked == true)
                {
                    ddlColumnCode.Enabled = true;
                    ddlCategory.Enabled = true;
                    ddlColumnCode.BackColor = System.Drawing.Color.Transparent;
                    ddlCategory.BackColor = System.Drawing.Color.Transparent;

                }
                else
                {
                    ddlColumnCode.Enabled = false;
                    ddlCategory.Enabled = false;
                    ddlColumnCode.BackColor = System.Drawing.Color.Black;
                    ddlCategory.BackColor = System.Drawing.Color.Black;
                }
                // Puts the cursor in the column description after loading.
                ScriptManager1.SetFocus(txtColumnDesc.ClientID);
            }
            catch (SqlException sqlExc)
            {
                // A SqlException raised after the first query reaches the caller as a plain
                // Exception carrying only its message.
                throw (new Exception(sqlExc.Message));
            }

        }

        /// <summary>
        /// Handles commands from the import-detail grid; only "Select" does anything. The command
        /// argument must be the column sequence as text, since Convert.ToInt32 throws
        /// FormatException for non-numeric text.
        /// </summary>
        protected void gvImportDtl_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            isHeader = false;
            if (!isHeader)
            {
                if (e.CommandName == "Select")
                {

                    DivEnableDisable(false);

                    string sKeyFld = "";

                    // The sequence is stored both in the seq member and in hfID.Value.
                    this.seq = Convert.ToInt32((string)e.CommandArgument);

                    // The key repeats the concatenation that PopulateData matches in SQL: the
                    // template id with trailing spaces removed, then the sequence. Template IMP
                    // and sequence 12 give IMP12.
                    sKeyFld = DDLTempID.SelectedValue.ToString().TrimEnd() + Convert.ToString(this.seq).TrimEnd();
                    this.hfID.Value = Convert.ToString(this.seq);

                    PopulateData(sKeyFld);
                    // Once the row is loaded, the cancel button reads "Cancel", btnGoCancel is
                    // hidden and btnAddNew has its command argument cleared.
                    this.btnCancel.Text = "Cancel";
                    this.btnGoCancel.Visible = false;
                    btnAddNew.CommandArgument = string.Empty;

                }
            }
        }
    }
}
