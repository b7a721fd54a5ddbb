/*
 * Maintains the output disk template tables from one page: header rows in OUTDSK_H keyed by CODE,
 * detail rows in OUTDSK_D keyed by CODE and FIELDTYPE, formula rows in OUTDSK_FML keyed by
 * FORMULA_CODE, and UI rows in OUTDSK_UI keyed by CODE and COMPONENT. The code selected in
 * lbBankList filters the detail and UI grids. The header grid shows every non-hidden header and
 * the formula grid shows every formula. Each grid has a bind method that opens a connection from
 * the session's DbToken, loads a table, binds it and hides the footer entry controls; its edit,
 * cancel, delete and update handlers set EditIndex and call that bind method again. Adding a row
 * takes two clicks on a footer button whose Text flips between "Add Record" and "Update", and each
 * insert first counts existing rows with the same key. Adding, updating or deleting a UI row also
 * clears the unclaimed OUTDSK_PARA rows for that code.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Bank
{
    public partial class OutdskTemplate : EPayrollBasePage
    {
        #region PageLoad Event Handler
        /// <summary>
        /// Fills lbBankList with the non-hidden header codes, showing DESC and carrying CODE as the
        /// value, selects the first entry and then binds all four grids. The list must be bound and
        /// selected first, because bindToGridViewDtl and bindToGridViewUI read
        /// lbBankList.SelectedIndex to build their WHERE clause. Header insert, update and delete
        /// call this method again, so after any of them the list is reloaded and the selection goes
        /// back to the first code.
        /// </summary>
        protected void Initialization()
        {
            DataSet dsGeneral = new DataSet();
            DbConnect dbconn = new DbConnect();
            dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);
            // IS_HIDDEN<>'Y' evaluates to unknown when IS_HIDDEN is NULL, so the OR IS_HIDDEN IS
            // NULL branch is what keeps rows that never had the flag set; only rows marked 'Y'
            // drop out. bindToGridViewHdr uses the same filter, so the list and the header grid
            // show the same codes in CODE order.
            dbconn.OpenTable("SELECT CODE, [DESC] FROM OUTDSK_H" +
                "   WHERE IS_HIDDEN<>'Y' OR IS_HIDDEN IS NULL" +
                "   ORDER BY CODE", "BankList");
            // The DataSet created above is replaced here by the one OpenTable filled under the
            // table name "BankList".
            dsGeneral = dbconn.dbDataSet;
            lbBankList.DataSource = dsGeneral;
            // Both lookups return the column names themselves, "DESC" and "CODE"; they throw
            // before DataBind runs if the query result lacks either column.
            lbBankList.DataTextField = dsGeneral.Tables["BankList"].Columns["DESC"].ColumnName.ToString();
            lbBankList.DataValueField = dsGeneral.Tables["BankList"].Columns["CODE"].ColumnName.ToString();
            lbBankList.DataBind();
            // Selecting index 0 gives the detail and UI grids a code to filter on as soon as the
            // page first renders.
            lbBankList.SelectedIndex = 0;
            // The rows already sit in the DataSet, so closing the connection after DataBind does
            // not change what the list shows.
            dbconn.CloseConnection();

            bindToGridViewHdr();

            bindToGridViewDtl();

            bindToGridViewFml();

            bindToGridViewUI();
        }

        /// <summary>
        /// Data is loaded only on the first request; on postbacks the list and grids come back from
        /// view state, and each event handler rebinds what it changed.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Initialization();
            }
        }
        protected void Page_PreInit(object sender, EventArgs e)
        {

        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Only the detail and UI grids filter by the selected code, so they are the only ones
        /// rebound; the header and formula grids do not change with the selection.
        /// </summary>
        protected void lbBankList_SelectedIndexChanged(object sender, EventArgs e)
        {
            bindToGridViewDtl();

            bindToGridViewUI();
        }
        #endregion

        #region Standard Functions
        /// <summary>
        /// Runs the statements one by one, in list order, over a connection the caller opened and
        /// will close. The bool each ExecuteNonQuery returns is not looked at, so the loop moves on
        /// to the next statement unless a call throws.
        /// </summary>
        protected void ExecuteSQL(ref DbConnect DBConn, List<string> SQLList)
        {
            foreach (string SQL in SQLList)
                DBConn.ExecuteNonQuery(SQL, false);
        }

        /// <summary>
        /// Doubles every single quote so the text can sit inside a T-SQL string literal that the
        /// caller wraps in quotes: it's becomes it''s, which the server reads back as it's. A null
        /// becomes an empty string, giving '' in the statement. Numbers placed into SQL elsewhere
        /// do not pass through here; they are parsed with Convert.ToInt16 first.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        #endregion

        #region gvOutdskHdr

        /// <summary>
        /// Reloads the header grid with the same query as the list box, then hides the footer's
        /// code and description boxes so the footer shows only its buttons until Add Record is
        /// clicked. Columns are renamed by position, so the renames must follow the SELECT order.
        /// Any exception, including one from the footer lookups, is caught and ignored and the
        /// method simply returns.
        /// </summary>
        private void bindToGridViewHdr()
        {
            try
            {
                string strSQL = string.Empty;

                strSQL = "SELECT CODE, [DESC] FROM OUTDSK_H" +
                    "   WHERE IS_HIDDEN<>'Y' OR IS_HIDDEN IS NULL" +
                    "   ORDER BY CODE";

                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);
                dbconn.OpenTable(strSQL, "dtOutdskHdr");

                dbconn.dbDataSet.Tables["dtOutdskHdr"].Columns[0].ColumnName = "CODE";
                dbconn.dbDataSet.Tables["dtOutdskHdr"].Columns[1].ColumnName = "DESC";

                gvOutdskHdr.DataSource = dbconn.dbDataSet.Tables["dtOutdskHdr"];
                gvOutdskHdr.DataBind();
                
                dbconn.CloseConnection();

                // The footer is searched after DataBind because binding rebuilds it, so controls
                // found earlier would belong to the discarded row. If the grid has no footer row
                // these lookups throw and the catch below absorbs it.
                TextBox tbNewCode = (TextBox)gvOutdskHdr.FooterRow.FindControl("txtNewCode");
                TextBox tbNewDesc = (TextBox)gvOutdskHdr.FooterRow.FindControl("txtNewDesc");

                tbNewCode.Visible = false;
                tbNewDesc.Visible = false;
            }
            catch { }
        }

        /// <summary>
        /// Setting EditIndex to -1 takes the grid out of edit mode, but the rows change only when
        /// data is bound again, so the rebind must follow.
        /// </summary>
        protected void gvOutdskHdr_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvOutdskHdr.EditIndex = -1;

            bindToGridViewHdr();
        }

        /// <summary>
        /// Deletes the header row whose CODE is the clicked row's data key; detail, UI and formula
        /// rows are left as they are. On success Initialization reloads the list and all four
        /// grids, so the deleted code leaves lbBankList and the selection resets to the first code.
        /// The finally block then clears edit mode and binds the header grid once more, and it also
        /// runs when the delete throws, after the empty catch has taken the exception.
        /// </summary>
        protected void gvOutdskHdr_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // DataKey.Value returns only the first key field, which is enough here because CODE
            // alone identifies a header row.
            string strCode = gvOutdskHdr.DataKeys[e.RowIndex].Value.ToString().Trim();

            try
            {
                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                string strSQL = "DELETE FROM OUTDSK_H" +
                    "  WHERE CODE='" + SqlQuote(strCode) + "'";
                dbconn.ExecuteNonQuery(strSQL, false);

                dbconn.CloseConnection();

                Initialization();
            }
            catch { }
            finally
            {
                gvOutdskHdr.EditIndex = -1;
                bindToGridViewHdr();
            }
        }

        /// <summary>
        /// Marks the clicked row as the edit row; the rebind then renders it with its edit
        /// template, which the update handler reads as lblCode and txtDesc.
        /// </summary>
        protected void gvOutdskHdr_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvOutdskHdr.EditIndex = e.NewEditIndex;

            bindToGridViewHdr();
        }

        /// <summary>
        /// Saves a new description for one header. CODE is read from a label, so the key itself
        /// cannot be changed here. The controls are taken from Rows[e.RowIndex] before any rebind,
        /// since rebinding rebuilds the row and drops the posted text. Initialization runs on
        /// success so lbBankList shows the new description, and the finally block always leaves
        /// edit mode and rebinds, also after a caught exception.
        /// </summary>
        protected void gvOutdskHdr_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            string strSQL;

            Label lblCode = (Label)gvOutdskHdr.Rows[e.RowIndex].FindControl("lblCode");
            TextBox tbDesc = (TextBox)gvOutdskHdr.Rows[e.RowIndex].FindControl("txtDesc");  
      
            try
            {

                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                // Both values are trimmed and quote-doubled; a description of Main's Bank is
                // written as [DESC]='Main''s Bank'.
                strSQL = "UPDATE OUTDSK_H SET" +
                    "      [DESC]='" + SqlQuote(tbDesc.Text.Trim()) + "'" +
                    "  WHERE CODE='" + SqlQuote(lblCode.Text.Trim()) + "'";
                dbconn.ExecuteNonQuery(strSQL, false);

                dbconn.CloseConnection();

                Initialization();
            }
            catch { }
            finally
            {
                gvOutdskHdr.EditIndex = -1;
                bindToGridViewHdr();
            }
        }

        /// <summary>
        /// Stores the new page number, and bindToGridViewHdr then reloads the rows and binds them
        /// with that PageIndex, so the grid shows the requested page.
        /// </summary>
        protected void gvOutdskHdr_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
        {
            gvOutdskHdr.PageIndex = e.NewPageIndex;
            gvOutdskHdr.DataBind();
            bindToGridViewHdr();
        }

        /// <summary>
        /// Works in two steps keyed only on the button's Text, which survives postbacks in view
        /// state. When the text is "Add Record" it reveals the footer boxes and the Cancel button
        /// and renames itself "Update"; on the next click it validates, checks for a duplicate and
        /// inserts. Any change to the caption must also change this comparison, the reset below and
        /// btnCancelHdr_Click, or the cycle never returns to its first step.
        /// </summary>
        protected void btnAddRecordHdr_Click(object sender, EventArgs e)
        {
            Button btnAdd = (Button)gvOutdskHdr.FooterRow.FindControl("btnAddRecordHdr");
            Button btnCancel = (Button)gvOutdskHdr.FooterRow.FindControl("btnCancelHdr");
            TextBox tbNewCode = (TextBox)gvOutdskHdr.FooterRow.FindControl("txtNewCode");
            TextBox tbNewDesc = (TextBox)gvOutdskHdr.FooterRow.FindControl("txtNewDesc");

            if (btnAdd.Text.Trim() == "Add Record")
            {
                tbNewCode.Visible = true;
                tbNewDesc.Visible = true;

                btnAdd.Text = "Update";
                btnCancel.Visible = true;
            }
            else
            {
                /*Insert Record*/
                try
                {
                    // Only the code is required; a blank description is inserted as an empty
                    // string.
                    if (tbNewCode.Text.Trim() == "")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Bank code is blank.");
                    }
                    else
                    {
                        string SQL = string.Empty;
                        DbConnect DBConn = new DbConnect();
                        DBConn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                        // COUNT(*) on the same code decides whether to insert: a code already
                        // present gives totalAmt 1 and the warning instead. This query has no
                        // IS_HIDDEN filter, so a hidden code is counted too and cannot be added
                        // again even though it is absent from the list.
                        int totalAmt = 0;
                        SQL = "SELECT COUNT(*) AS RecAmt FROM OUTDSK_H WHERE CODE='" + SqlQuote(tbNewCode.Text.Trim()) + "'";
                        DBConn.ExecuteScalar(SQL, false, ref totalAmt);
                        if (totalAmt == 0)
                        {
                            List<string> SQLList = new List<string>();

                            SQLList.Add("INSERT INTO OUTDSK_H(CODE, [DESC])" +
                                " VALUES('" + SqlQuote(tbNewCode.Text.Trim()) + "', '" + SqlQuote(tbNewDesc.Text.Trim()) + "');");

                            // The single INSERT runs through ExecuteSQL on the connection opened
                            // above, and Initialization then reloads the list so the new code can
                            // be selected at once.
                            ExecuteSQL(ref DBConn, SQLList);

                            Initialization();
                        }
                        else
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Bank code already exist.");

                        DBConn.CloseConnection();
                    }
                }
                catch { }

                // This reset runs whatever happened above, including the blank-code and duplicate
                // warnings and any exception taken by the empty catch, so the typed values are
                // always cleared and the footer returns to its Add Record state.
                tbNewCode.Text = string.Empty;
                tbNewDesc.Text = string.Empty;

                tbNewCode.Visible = false;
                tbNewDesc.Visible = false;

                btnAdd.Text = "Add Record";
                btnCancel.Visible = false;

                bindToGridViewHdr();
            }
        }

        /// <summary>
        /// Returns the header footer to its first state without touching the database: boxes
        /// cleared and hidden, button text back to "Add Record", Cancel hidden. No rebind is needed
        /// because only footer controls change.
        /// </summary>
        protected void btnCancelHdr_Click(object sender, EventArgs e)
        {
            Button btnAdd = (Button)gvOutdskHdr.FooterRow.FindControl("btnAddRecordHdr");
            Button btnCancel = (Button)gvOutdskHdr.FooterRow.FindControl("btnCancelHdr");
            TextBox tbNewCode = (TextBox)gvOutdskHdr.FooterRow.FindControl("txtNewCode");
            TextBox tbNewDesc = (TextBox)gvOutdskHdr.FooterRow.FindControl("txtNewDesc");

            tbNewCode.Text = string.Empty;
            tbNewDesc.Text = string.Empty;

            tbNewCode.Visible = false;
            tbNewDesc.Visible = false;

            btnAdd.Text = "Add Record";
            btnCancel.Visible = false;
        }
        #endregion

        #region gvOutdskDtl

        /// <summary>
        /// Loads the OUTDSK_D rows of the code selected in lbBankList, ordered by FIELDTYPE, and
        /// hides the eighteen footer entry controls. The nineteen column renames follow the SELECT
        /// order by position, so adding or moving a column in the query means moving its rename
        /// too. With no selection Items[-1] throws, and like any other failure here the exception
        /// is caught and ignored.
        /// </summary>
        private void bindToGridViewDtl()
        {
            try
            {
                string strSQL = string.Empty;

                strSQL = "SELECT CODE, FIELDTYPE, FORMULA_CODE, COL_FROM, COL_TO, [DESC], [VALUE], FORMAT," +
                    "        NUMFORMAT, [DATEFORMAT], TRIMFUNCTION, LEADINGCHAR, FOLLOWINGCHAR, ALIGNMENT," +
                    "        PAIRPUNCTUATION, DELIMITER, CHARACTERCASE, REPLICATEVALUE, VALUEEXTFORMULA FROM OUTDSK_D" +
                    "  WHERE CODE='" + SqlQuote(lbBankList.Items[lbBankList.SelectedIndex].Value.ToString().Trim()) + "'" +
                    "  ORDER BY FIELDTYPE";

                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);
                dbconn.OpenTable(strSQL, "dtOutdskDtl");

                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[0].ColumnName = "CODE";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[1].ColumnName = "FIELDTYPE";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[2].ColumnName = "FORMULA_CODE";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[3].ColumnName = "COL_FROM";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[4].ColumnName = "COL_TO";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[5].ColumnName = "DESC";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[6].ColumnName = "VALUE";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[7].ColumnName = "FORMAT";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[8].ColumnName = "NUMFORMAT";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[9].ColumnName = "DATEFORMAT";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[10].ColumnName = "TRIMFUNCTION";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[11].ColumnName = "LEADINGCHAR";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[12].ColumnName = "FOLLOWINGCHAR";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[13].ColumnName = "ALIGNMENT";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[14].ColumnName = "PAIRPUNCTUATION";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[15].ColumnName = "DELIMITER";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[16].ColumnName = "CHARACTERCASE";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[17].ColumnName = "REPLICATEVALUE";
                dbconn.dbDataSet.Tables["dtOutdskDtl"].Columns[18].ColumnName = "VALUEEXTFORMULA";

                gvOutdskDtl.DataSource = dbconn.dbDataSet.Tables["dtOutdskDtl"];
                gvOutdskDtl.DataBind();

                dbconn.CloseConnection();

                // The footer lookups come after DataBind because binding rebuilds the footer.
                // lblNewCode is not hidden here; it only shows the code copied in by
                // btnAddRecordDtl_Click.
                TextBox tbNewFieldType = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFieldType");
                TextBox tbNewFormulaCode = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFormulaCode");
                TextBox tbNewColFrom = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewColFrom");
                TextBox tbNewColTo = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewColTo");
                TextBox tbNewDesc = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewDesc");
                TextBox tbNewValue = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewValue");
                TextBox tbNewFormat = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFormat");
                TextBox tbNewNumFormat = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewNumFormat");
                TextBox tbNewDateFormat = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewDateFormat");
                DropDownList ddlNewTrimFunction = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewTrimFunction");
                TextBox tbNewLeadingChar = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewLeadingChar");
                TextBox tbNewFollowingChar = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFollowingChar");
                DropDownList ddlNewAlignment = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewAlignment");
                TextBox tbNewPairPunctuation = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewPairPunctuation");
                TextBox tbNewDelimiter = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewDelimiter");
                DropDownList ddlNewCharacterCase = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewCharacterCase");
                DropDownList ddlNewReplicateValue = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewReplicateValue");
                TextBox tbNewValueExtFormula = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewValueExtFormula");

                tbNewFieldType.Visible = false;
                tbNewFormulaCode.Visible = false;
                tbNewColFrom.Visible = false;
                tbNewColTo.Visible = false;
                tbNewDesc.Visible = false;
                tbNewValue.Visible = false;
                tbNewFormat.Visible = false;
                tbNewNumFormat.Visible = false;
                tbNewDateFormat.Visible = false;
                ddlNewTrimFunction.Visible = false;
                tbNewLeadingChar.Visible = false;
                tbNewFollowingChar.Visible = false;
                ddlNewAlignment.Visible = false;
                tbNewPairPunctuation.Visible = false;
                tbNewDelimiter.Visible = false;
                ddlNewCharacterCase.Visible = false;
                ddlNewReplicateValue.Visible = false;
                tbNewValueExtFormula.Visible = false;
            }
            catch { }
        }

        /// <summary>
        /// Leaves edit mode on the detail grid; the rebind is what redraws the row in its normal
        /// template.
        /// </summary>
        protected void gvOutdskDtl_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvOutdskDtl.EditIndex = -1;

            bindToGridViewDtl();
        }

        /// <summary>
        /// Deletes one detail row by its composite key, so both CODE and FIELDTYPE must be among
        /// the grid's key names; a missing one makes Values[...] return null, and ToString then
        /// throws before the try is entered. The same field type under other codes is not affected.
        /// The finally block leaves edit mode and rebinds whether or not the delete threw.
        /// </summary>
        protected void gvOutdskDtl_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string strCode = gvOutdskDtl.DataKeys[e.RowIndex].Values["CODE"].ToString().Trim();
            string strFType = gvOutdskDtl.DataKeys[e.RowIndex].Values["FIELDTYPE"].ToString().Trim();

            try
            {
                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                string strSQL = "DELETE FROM OUTDSK_D" +
                    "  WHERE CODE='" + SqlQuote(strCode) + "'" +
                    "    AND FIELDTYPE='" + SqlQuote(strFType) + "'";
                dbconn.ExecuteNonQuery(strSQL, false);

                dbconn.CloseConnection();
            }
            catch { }
            finally
            {
                gvOutdskDtl.EditIndex = -1;
                bindToGridViewDtl();
            }
        }

        protected void gvOutdskDtl_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The rebind renders the chosen row with its edit template, whose controls
            // gvOutdskDtl_RowUpdating reads by ID.
            gvOutdskDtl.EditIndex = e.NewEditIndex;

            bindToGridViewDtl();
        }

        /// <summary>
        /// Saves every editable detail column of one row. CODE and FIELDTYPE come from labels and
        /// serve only as the WHERE key, so neither can be changed by editing. Unlike the other
        /// update handlers, a failure is shown to the user and the grid is not rebound.
        /// </summary>
        protected void gvOutdskDtl_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            string strSQL;

            Label lblCode = (Label)gvOutdskDtl.Rows[e.RowIndex].FindControl("lblCode");
            Label lblFieldType = (Label)gvOutdskDtl.Rows[e.RowIndex].FindControl("lblFieldType");
            TextBox tbFormulaCode = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtFormulaCode");
            TextBox tbColFrom = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtColFrom");
            TextBox tbColTo = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtColTo");
            TextBox tbDesc = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtDesc");
            TextBox tbValue = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtValue");
            TextBox tbFormat = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtFormat");
            TextBox tbNumFormat = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtNumFormat");
            TextBox tbDateFormat = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtDateFormat");
            DropDownList ddlTrimFunction = (DropDownList)gvOutdskDtl.Rows[e.RowIndex].FindControl("ddlTrimFunction");
            TextBox tbLeadingChar = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtLeadingChar");
            TextBox tbFollowingChar = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtFollowingChar");
            DropDownList ddlAlignment = (DropDownList)gvOutdskDtl.Rows[e.RowIndex].FindControl("ddlAlignment");
            TextBox tbPairPunctuation = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtPairPunctuation");
            TextBox tbDelimiter = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtDelimiter");
            DropDownList ddlCharacterCase = (DropDownList)gvOutdskDtl.Rows[e.RowIndex].FindControl("ddlCharacterCase");
            DropDownList ddlReplicateValue = (DropDownList)gvOutdskDtl.Rows[e.RowIndex].FindControl("ddlReplicateValue");
            TextBox tbValueExtFormula = (TextBox)gvOutdskDtl.Rows[e.RowIndex].FindControl("txtValueExtFormula");

            try
            {
                // A blank column box stands for 0, and anything else must parse as a 16-bit
                // integer. For example "007" becomes "7", while "abc" throws FormatException and
                // "40000" throws OverflowException, since Int16 stops at 32767; both land in the
                // catch below. The result is written into the SQL without quotes, so only this
                // parsed form may go there.
                string strColFrom = Convert.ToInt16(tbColFrom.Text.Trim() == "" ? "0" : tbColFrom.Text.Trim()).ToString();
                string strColTo = Convert.ToInt16(tbColTo.Text.Trim() == "" ? "0" : tbColTo.Text.Trim()).ToString();
                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                strSQL = "UPDATE OUTDSK_D SET" +
                    "      FORMULA_CODE='" + SqlQuote(tbFormulaCode.Text.Trim()) + "'," +
                    "      COL_FROM=" + strColFrom + "," +
                    "      COL_TO=" + strColTo + "," +
                    "      [DESC]='" + SqlQuote(tbDesc.Text.Trim()) + "'," +
                    "      [VALUE]='" + SqlQuote(tbValue.Text.Trim()) + "'," +
                    "      FORMAT='" + SqlQuote(tbFormat.Text.Trim()) + "'," +
                    "      NUMFORMAT='" + SqlQuote(tbNumFormat.Text.Trim()) + "'," +
                    "      [DATEFORMAT]='" + SqlQuote(tbDateFormat.Text.Trim()) + "'," +
                    "      TRIMFUNCTION='" + SqlQuote(ddlTrimFunction.Text.Trim()) + "'," +
                    "      LEADINGCHAR='" + SqlQuote(tbLeadingChar.Text.Trim()) + "'," +
                    "      FOLLOWINGCHAR='" + SqlQuote(tbFollowingChar.Text.Trim()) + "'," +
                    "      ALIGNMENT='" + SqlQuote(ddlAlignment.Text.Trim()) + "'," +
                    "      PAIRPUNCTUATION='" + SqlQuote(tbPairPunctuation.Text.Trim()) + "'," +
                    "      DELIMITER='" + SqlQuote(tbDelimiter.Text.Trim()) + "'," +
                    "      CHARACTERCASE='" + SqlQuote(ddlCharacterCase.Text.Trim()) + "'," +
                    "      REPLICATEVALUE='" + SqlQuote(ddlReplicateValue.Text.Trim()) + "'," +
                    "      VALUEEXTFORMULA='" + SqlQuote(tbValueExtFormula.Text.Trim()) + "'" +
                    "  WHERE CODE='" + SqlQuote(lblCode.Text.Trim()) + "'" +
                    "    AND FIELDTYPE='" + SqlQuote(lblFieldType.Text.Trim()) + "'";
                // This is the one place that checks ExecuteNonQuery's result: false is turned into
                // an exception carrying dbconn.ErrMsg, so a failed update reaches the same message
                // box as a parse error. The connection is closed first so the throw does not skip
                // the close.
                bool bSaved = dbconn.ExecuteNonQuery(strSQL, false);

                dbconn.CloseConnection();
                if (!bSaved)
                    throw new Exception(dbconn.ErrMsg);
            }
            catch (Exception ex)
            {
                // The row stays in edit mode with the values typed, so the user can correct them.
                MsgBoxPayroll(this.Page, MessageIcon.Warning, ex.Message);
                return;
            }

            // Reached only on success: leave edit mode and reload so the saved values show.
            gvOutdskDtl.EditIndex = -1;
            bindToGridViewDtl();
        }

        /// <summary>
        /// Same paging step as the header grid: the new index is stored and bindToGridViewDtl
        /// reloads the selected code's rows for it.
        /// </summary>
        protected void gvOutdskDtl_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
        {
            gvOutdskDtl.PageIndex = e.NewPageIndex;
            gvOutdskDtl.DataBind();
            bindToGridViewDtl();
        }

        /// <summary>
        /// Two-step add for detail rows, keyed on the button text like the header version. The
        /// first click copies the code selected in lbBankList into the footer label, so a new row
        /// always belongs to the listed code, and reveals the eighteen entry controls. The second
        /// click validates, checks the CODE and FIELDTYPE pair and inserts.
        /// </summary>
        protected void btnAddRecordDtl_Click(object sender, EventArgs e)
        {
            Button btnAdd = (Button)gvOutdskDtl.FooterRow.FindControl("btnAddRecordDtl");
            Button btnCancel = (Button)gvOutdskDtl.FooterRow.FindControl("btnCancelDtl");
            Label lblNewCode = (Label)gvOutdskDtl.FooterRow.FindControl("lblNewCode");
            TextBox tbNewFieldType = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFieldType");
            TextBox tbNewFormulaCode = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFormulaCode");
            TextBox tbNewColFrom = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewColFrom");
            TextBox tbNewColTo = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewColTo");
            TextBox tbNewDesc = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewDesc");
            TextBox tbNewValue = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewValue");
            TextBox tbNewFormat = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFormat");
            TextBox tbNewNumFormat = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewNumFormat");
            TextBox tbNewDateFormat = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewDateFormat");
            DropDownList ddlNewTrimFunction = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewTrimFunction");
            TextBox tbNewLeadingChar = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewLeadingChar");
            TextBox tbNewFollowingChar = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFollowingChar");
            DropDownList ddlNewAlignment = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewAlignment");
            TextBox tbNewPairPunctuation = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewPairPunctuation");
            TextBox tbNewDelimiter = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewDelimiter");
            DropDownList ddlNewCharacterCase = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewCharacterCase");
            DropDownList ddlNewReplicateValue = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewReplicateValue");
            TextBox tbNewValueExtFormula = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewValueExtFormula");

            if (btnAdd.Text.Trim() == "Add Record")
            {
                lblNewCode.Text = lbBankList.Items[lbBankList.SelectedIndex].Value.ToString().Trim();

                tbNewFieldType.Visible = true;
                tbNewFormulaCode.Visible = true;
                tbNewColFrom.Visible = true;
                tbNewColTo.Visible = true;
                tbNewDesc.Visible = true;
                tbNewValue.Visible = true;
                tbNewFormat.Visible = true;
                tbNewNumFormat.Visible = true;
                tbNewDateFormat.Visible = true;
                ddlNewTrimFunction.Visible = true;
                tbNewLeadingChar.Visible = true;
                tbNewFollowingChar.Visible = true;
                ddlNewAlignment.Visible = true;
                tbNewPairPunctuation.Visible = true;
                tbNewDelimiter.Visible = true;
                ddlNewCharacterCase.Visible = true;
                ddlNewReplicateValue.Visible = true;
                tbNewValueExtFormula.Visible = true;

                btnAdd.Text = "Update";
                btnCancel.Visible = true;
            }
            else
            {
                /*Insert Record*/
                try
                {
                    // Both the copied code and the field type must be present; the warning
                    // mentions only the field type, but an empty code label triggers it as well.
                    if (lblNewCode.Text.Trim() == "" || tbNewFieldType.Text.Trim()=="")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Field type is blank.");
                    }
                    else
                    {
                        string SQL = string.Empty;
                        // Column numbers are parsed before the connection opens, so a value such
                        // as "x" or "70000" goes straight to the catch without any database work.
                        // That catch shows the message and returns, leaving the footer open with
                        // the typed values.
                        string strColFrom = Convert.ToInt16(tbNewColFrom.Text.Trim() == "" ? "0" : tbNewColFrom.Text.Trim()).ToString();
                        string strColTo = Convert.ToInt16(tbNewColTo.Text.Trim() == "" ? "0" : tbNewColTo.Text.Trim()).ToString();
                        DbConnect DBConn = new DbConnect();
                        DBConn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                        int totalAmt = 0;
                        // A row with the same code and field type gives totalAmt 1 and the
                        // warning; the same field type under a different code counts as a new row.
                        SQL = "SELECT COUNT(*) AS RecAmt FROM OUTDSK_D" +
                        "      WHERE CODE='" + SqlQuote(lblNewCode.Text.Trim()) + "' " +
                        "        AND FIELDTYPE='" + SqlQuote(tbNewFieldType.Text.Trim()) + "'";
                        DBConn.ExecuteScalar(SQL, false, ref totalAmt);
                        if (totalAmt == 0)
                        {
                            // Nineteen columns and nineteen values in the same order. The two
                            // column numbers go in unquoted, as parsed above, and every text value
                            // is quote-doubled.
                            SQL = "INSERT INTO OUTDSK_D(CODE, FIELDTYPE, FORMULA_CODE, COL_FROM, COL_TO, [DESC], [VALUE], FORMAT," +
                            "                      NUMFORMAT, [DATEFORMAT], TRIMFUNCTION, LEADINGCHAR, FOLLOWINGCHAR, ALIGNMENT," +
                            "                      PAIRPUNCTUATION, DELIMITER, CHARACTERCASE, REPLICATEVALUE, VALUEEXTFORMULA)" +
                            " VALUES('" + SqlQuote(lblNewCode.Text.Trim()) + "', '" + SqlQuote(tbNewFieldType.Text.Trim()) + "', '" + SqlQuote(tbNewFormulaCode.Text.Trim()) + "', " + 
                            strColFrom + ", " + 
                            strColTo + ", '" + 
                            SqlQuote(tbNewDesc.Text.Trim()) + "', '" + SqlQuote(tbNewValue.Text.Trim()) + "', '" + SqlQuote(tbNewFormat.Text.Trim()) + "', '" +
                            SqlQuote(tbNewNumFormat.Text.Trim()) + "', '" + SqlQuote(tbNewDateFormat.Text.Trim()) + "', '" + SqlQuote(ddlNewTrimFunction.Text.Trim()) + "', '" + 
                            SqlQuote(tbNewLeadingChar.Text.Trim()) + "', '" + SqlQuote(tbNewFollowingChar.Text.Trim()) + "', '" + SqlQuote(ddlNewAlignment.Text.Trim()) + "', '" + 
                            SqlQuote(tbNewPairPunctuation.Text.Trim()) + "', '" + SqlQuote(tbNewDelimiter.Text.Trim()) + "', '" + SqlQuote(ddlNewCharacterCase.Text.Trim()) + "', '" +
                            SqlQuote(ddlNewReplicateValue.Text.Trim()) + "', '" + SqlQuote(tbNewValueExtFormula.Text.Trim()) + "')";
                            DBConn.ExecuteNonQuery(SQL, false);
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Code with current field type already exist.");
                        }

                        DBConn.CloseConnection();
                    }
                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, ex.Message);
                    return;
                }

                // Dropdowns go back to their first item, and the text boxes are cleared, once the
                // insert has run or been refused.
                lblNewCode.Text = string.Empty;
                tbNewFieldType.Text = string.Empty;
                tbNewFormulaCode.Text = string.Empty;
                tbNewColFrom.Text = string.Empty;
                tbNewColTo.Text = string.Empty;
                tbNewDesc.Text = string.Empty;
                tbNewValue.Text = string.Empty;
                tbNewFormat.Text = string.Empty;
                tbNewNumFormat.Text = string.Empty;
                tbNewDateFormat.Text = string.Empty;
                ddlNewTrimFunction.SelectedIndex = 0;
                tbNewLeadingChar.Text = string.Empty;
                tbNewFollowingChar.Text = string.Empty;
                ddlNewAlignment.SelectedIndex = 0;
                tbNewPairPunctuation.Text = string.Empty;
                tbNewDelimiter.Text = string.Empty;
                ddlNewCharacterCase.SelectedIndex = 0;
                ddlNewReplicateValue.SelectedIndex = 0;
                tbNewValueExtFormula.Text = string.Empty;

                tbNewFieldType.Visible = false;
                tbNewFormulaCode.Visible = false;
                tbNewColFrom.Visible = false;
                tbNewColTo.Visible = false;
                tbNewDesc.Visible = false;
                tbNewValue.Visible = false;
                tbNewFormat.Visible = false;
                tbNewNumFormat.Visible = false;
                tbNewDateFormat.Visible = false;
                ddlNewTrimFunction.Visible = false;
                tbNewLeadingChar.Visible = false;
                tbNewFollowingChar.Visible = false;
                ddlNewAlignment.Visible = false;
                tbNewPairPunctuation.Visible = false;
                tbNewDelimiter.Visible = false;
                ddlNewCharacterCase.Visible = false;
                ddlNewReplicateValue.Visible = false;
                tbNewValueExtFormula.Visible = false;

                btnAdd.Text = "Add Record";
                btnCancel.Visible = false;

                // Only the detail grid is reloaded, since adding a detail row does not change the
                // list of codes.
                bindToGridViewDtl();
            }
        }

        /// <summary>
        /// Clears every detail footer input, puts the four dropdowns back on their first item,
        /// hides the inputs and restores the Add Record caption, with no database work and no
        /// rebind.
        /// </summary>
        protected void btnCancelDtl_Click(object sender, EventArgs e)
        {
            Button btnAdd = (Button)gvOutdskDtl.FooterRow.FindControl("btnAddRecordDtl");
            Button btnCancel = (Button)gvOutdskDtl.FooterRow.FindControl("btnCancelDtl");
            Label lblNewCode = (Label)gvOutdskDtl.FooterRow.FindControl("lblNewCode");
            TextBox tbNewFieldType = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFieldType");
            TextBox tbNewFormulaCode = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFormulaCode");
            TextBox tbNewColFrom = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewColFrom");
            TextBox tbNewColTo = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewColTo");
            TextBox tbNewDesc = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewDesc");
            TextBox tbNewValue = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewValue");
            TextBox tbNewFormat = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFormat");
            TextBox tbNewNumFormat = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewNumFormat");
            TextBox tbNewDateFormat = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewDateFormat");
            DropDownList ddlNewTrimFunction = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewTrimFunction");
            TextBox tbNewLeadingChar = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewLeadingChar");
            TextBox tbNewFollowingChar = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewFollowingChar");
            DropDownList ddlNewAlignment = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewAlignment");
            TextBox tbNewPairPunctuation = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewPairPunctuation");
            TextBox tbNewDelimiter = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewDelimiter");
            DropDownList ddlNewCharacterCase = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewCharacterCase");
            DropDownList ddlNewReplicateValue = (DropDownList)gvOutdskDtl.FooterRow.FindControl("ddlNewReplicateValue");
            TextBox tbNewValueExtFormula = (TextBox)gvOutdskDtl.FooterRow.FindControl("txtNewValueExtFormula");

            lblNewCode.Text = string.Empty;
            tbNewFieldType.Text = string.Empty;
            tbNewFormulaCode.Text = string.Empty;
            tbNewColFrom.Text = string.Empty;
            tbNewColTo.Text = string.Empty;
            tbNewDesc.Text = string.Empty;
            tbNewValue.Text = string.Empty;
            tbNewFormat.Text = string.Empty;
            tbNewNumFormat.Text = string.Empty;
            tbNewDateFormat.Text = string.Empty;
            ddlNewTrimFunction.SelectedIndex = 0;
            tbNewLeadingChar.Text = string.Empty;
            tbNewFollowingChar.Text = string.Empty;
            ddlNewAlignment.SelectedIndex = 0;
            tbNewPairPunctuation.Text = string.Empty;
            tbNewDelimiter.Text = string.Empty;
            ddlNewCharacterCase.SelectedIndex = 0;
            ddlNewReplicateValue.SelectedIndex = 0;
            tbNewValueExtFormula.Text = string.Empty;

            tbNewFieldType.Visible = false;
            tbNewFormulaCode.Visible = false;
            tbNewColFrom.Visible = false;
            tbNewColTo.Visible = false;
            tbNewDesc.Visible = false;
            tbNewValue.Visible = false;
            tbNewFormat.Visible = false;
            tbNewNumFormat.Visible = false;
            tbNewDateFormat.Visible = false;
            ddlNewTrimFunction.Visible = false;
            tbNewLeadingChar.Visible = false;
            tbNewFollowingChar.Visible = false;
            ddlNewAlignment.Visible = false;
            tbNewPairPunctuation.Visible = false;
            tbNewDelimiter.Visible = false;
            ddlNewCharacterCase.Visible = false;
            ddlNewReplicateValue.Visible = false;
            tbNewValueExtFormula.Visible = false;

            btnAdd.Text = "Add Record";
            btnCancel.Visible = false;
        }

        #endregion

        #region gvOutdskFml

        /// <summary>
        /// Loads every formula, not filtered by the selected code, and hides the three footer entry
        /// controls when a footer exists. Unlike the other bind methods, a failure is passed on as
        /// a new Exception carrying only the original message, so it reaches the caller, including
        /// Initialization on the first request.
        /// </summary>
        private void bindToGridViewFml()
        {
            try
            {
                string strSQL = string.Empty;

                strSQL = "SELECT FORMULA_CODE, PROCESSTYPE, VALUE_SRC FROM OUTDSK_FML" +
                    "  ORDER BY FORMULA_CODE";

                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);
                dbconn.OpenTable(strSQL, "dtOutdskFml");

                dbconn.dbDataSet.Tables["dtOutdskFml"].Columns[0].ColumnName = "FORMULA_CODE";
                dbconn.dbDataSet.Tables["dtOutdskFml"].Columns[1].ColumnName = "PROCESSTYPE";
                dbconn.dbDataSet.Tables["dtOutdskFml"].Columns[2].ColumnName = "VALUE_SRC";

                gvOutdskFml.DataSource = dbconn.dbDataSet.Tables["dtOutdskFml"];
                gvOutdskFml.DataBind();

                dbconn.CloseConnection();

                if (gvOutdskFml.FooterRow != null)
                {
                    TextBox tbNewFormulaCode = (TextBox)gvOutdskFml.FooterRow.FindControl("txtNewFormulaCode");
                    DropDownList ddlNewProcessType = (DropDownList)gvOutdskFml.FooterRow.FindControl("ddlNewProcessType");
                    TextBox tbNewValueSrc = (TextBox)gvOutdskFml.FooterRow.FindControl("txtNewValueSrc");

                    tbNewFormulaCode.Visible = false;
                    ddlNewProcessType.Visible = false;
                    tbNewValueSrc.Visible = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        protected void gvOutdskFml_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvOutdskFml.EditIndex = -1;

            bindToGridViewFml();
        }

        /// <summary>
        /// Deletes the formula whose FORMULA_CODE is the row's key; detail rows that name this
        /// formula code keep their FORMULA_CODE value. Edit mode is cleared and the grid rebound
        /// even if the delete threw.
        /// </summary>
        protected void gvOutdskFml_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string strCode = gvOutdskFml.DataKeys[e.RowIndex].Value.ToString().Trim();

            try
            {
                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                string strSQL = "DELETE FROM OUTDSK_FML" +
                    "  WHERE FORMULA_CODE='" + SqlQuote(strCode) + "'";
                dbconn.ExecuteNonQuery(strSQL, false);

                dbconn.CloseConnection();
            }
            catch { }
            finally
            {
                gvOutdskFml.EditIndex = -1;
                bindToGridViewFml();
            }
        }

        /// <summary>
        /// The rebind must come first: it recreates the rows, and ddlProcessType_Init fills and
        /// preselects the edit row's process type while that row is built, after which
        /// Rows[EditIndex] is the new edit row. Its value then decides the value-source list:
        /// COMPONENT, SYSTEM and VARIABLE fill ddlValueSrc from their own XML file and show it, and
        /// any other type hides it, leaving only the text box.
        /// </summary>
        protected void gvOutdskFml_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvOutdskFml.EditIndex = e.NewEditIndex;

            bindToGridViewFml();

            DropDownList ddlProcessType = (DropDownList)gvOutdskFml.Rows[gvOutdskFml.EditIndex].FindControl("ddlProcessType");

            switch (ddlProcessType.Text.Trim())
            {
                case "COMPONENT":
                    fillDdlValueSrc(ddlProcessType, ddlProcessType.Text.Trim());
                    gvOutdskFml.Rows[gvOutdskFml.EditIndex].FindControl("ddlValueSrc").Visible = true;
                    break;
                case "SYSTEM":
                    fillDdlValueSrc(ddlProcessType, ddlProcessType.Text.Trim());
                    gvOutdskFml.Rows[gvOutdskFml.EditIndex].FindControl("ddlValueSrc").Visible = true;
                    break;
                case "VARIABLE":
                    fillDdlValueSrc(ddlProcessType, ddlProcessType.Text.Trim());
                    gvOutdskFml.Rows[gvOutdskFml.EditIndex].FindControl("ddlValueSrc").Visible = true;
                    break;
                default:
                    gvOutdskFml.Rows[gvOutdskFml.EditIndex].FindControl("ddlValueSrc").Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Saves the process type from the dropdown and VALUE_SRC from the text box. ddlValueSrc is
        /// not read here; its choices reach the database only after
        /// ddlValueSrc_SelectedIndexChanged has copied them into txtValueSrc. FORMULA_CODE is a
        /// label, so the key cannot be renamed. The finally block clears edit mode and rebinds
        /// after success or a caught exception alike.
        /// </summary>
        protected void gvOutdskFml_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            string strSQL;

            Label lblFormulaCode = (Label)gvOutdskFml.Rows[e.RowIndex].FindControl("lblFormulaCode");
            DropDownList ddlProcessType = (DropDownList)gvOutdskFml.Rows[e.RowIndex].FindControl("ddlProcessType");
            TextBox tbValueSrc = (TextBox)gvOutdskFml.Rows[e.RowIndex].FindControl("txtValueSrc");
            
            try
            {
                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                strSQL = "UPDATE OUTDSK_FML SET" +
                    "      PROCESSTYPE='" + SqlQuote(ddlProcessType.Text.Trim()) + "'," +
                    "      VALUE_SRC='" + SqlQuote(tbValueSrc.Text.Trim()) + "'" +
                    "  WHERE FORMULA_CODE='" + SqlQuote(lblFormulaCode.Text.Trim()) + "'";
                dbconn.ExecuteNonQuery(strSQL, false);

                dbconn.CloseConnection();
            }
            catch { }
            finally
            {
                gvOutdskFml.EditIndex = -1;
                bindToGridViewFml();
            }
        }

        /// <summary>
        /// Same paging step as the other grids: the new index is stored and bindToGridViewFml
        /// reloads the rows for it.
        /// </summary>
        protected void gvOutdskFml_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
        {
            gvOutdskFml.PageIndex = e.NewPageIndex;
            gvOutdskFml.DataBind();
            bindToGridViewFml();
        }

        /// <summary>
        /// Two-step add for formulas. The first click reloads ddlNewProcessType from
        /// processType.xml on every use, with the value column as both text and value, and shows
        /// ddlNewValueSrc only when the first listed type is COMPONENT, SYSTEM or VARIABLE. The
        /// second click requires a formula code, checks that it is unused across all formulas, and
        /// inserts.
        /// </summary>
        protected void btnAddRecordFml_Click(object sender, EventArgs e)
        {
            Button btnAdd = (Button)gvOutdskFml.FooterRow.FindControl("btnAddRecordFml");
            Button btnCancel = (Button)gvOutdskFml.FooterRow.FindControl("btnCancelFml");
            TextBox tbNewFormulaCode = (TextBox)gvOutdskFml.FooterRow.FindControl("txtNewFormulaCode");
            DropDownList ddlNewProcessType = (DropDownList)gvOutdskFml.FooterRow.FindControl("ddlNewProcessType");
            TextBox tbNewValueSrc = (TextBox)gvOutdskFml.FooterRow.FindControl("txtNewValueSrc");

            if (btnAdd.Text.Trim() == "Add Record")
            {
                //fill Process Type
                DataSet dsDropDown = new DataSet();
                // MapPath resolves the relative path against this page's location, so the XML
                // lists must stay in the Resources folder one level above the page.
                dsDropDown.ReadXml(MapPath("../Resources/processType.xml"));
                ddlNewProcessType.DataSource = dsDropDown.Tables[0];
                ddlNewProcessType.DataTextField = "value";
                ddlNewProcessType.DataValueField = "value";
                ddlNewProcessType.DataBind();

                // Right after DataBind nothing has been chosen, and a DropDownList with items then
                // reports its first item. The starting state of the value-source list therefore
                // depends on which type comes first in processType.xml.
                switch (ddlNewProcessType.Text.Trim())
                {
                    case "COMPONENT":
                        fillNewDdlValueSrc(ddlNewProcessType, ddlNewProcessType.Text.Trim());
                        gvOutdskFml.FooterRow.FindControl("ddlNewValueSrc").Visible = true;
                        break;
                    case "SYSTEM":
                        fillNewDdlValueSrc(ddlNewProcessType, ddlNewProcessType.Text.Trim());
                        gvOutdskFml.FooterRow.FindControl("ddlNewValueSrc").Visible = true;
                        break;
                    case "VARIABLE":
                        fillNewDdlValueSrc(ddlNewProcessType, ddlNewProcessType.Text.Trim());
                        gvOutdskFml.FooterRow.FindControl("ddlNewValueSrc").Visible = true;
                        break;
                    default:
                        gvOutdskFml.FooterRow.FindControl("ddlNewValueSrc").Visible = false;
                        break;
                }

                tbNewFormulaCode.Visible = true;
                ddlNewProcessType.Visible = true;
                tbNewValueSrc.Visible = true;

                btnAdd.Text = "Update";
                btnCancel.Visible = true;
            }
            else
            {
                /*Insert Record*/
                try
                {
                    if (tbNewFormulaCode.Text.Trim() == "")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Formula code is blank.");
                    }
                    else
                    {
                        string SQL = string.Empty;
                        DbConnect DBConn = new DbConnect();
                        DBConn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                        int totalAmt = 0;
                        // The duplicate check spans the whole OUTDSK_FML table, matching the
                        // unfiltered formula grid.
                        SQL = "SELECT COUNT(*) AS RecAmt FROM OUTDSK_FML WHERE FORMULA_CODE='" + SqlQuote(tbNewFormulaCode.Text.Trim()) + "'";
                        DBConn.ExecuteScalar(SQL, false, ref totalAmt);
                        if (totalAmt == 0)
                        {
                            SQL = "INSERT INTO OUTDSK_FML(FORMULA_CODE, PROCESSTYPE, VALUE_SRC)" +
                            " VALUES('" + SqlQuote(tbNewFormulaCode.Text.Trim()) + "', '" + SqlQuote(ddlNewProcessType.Text.Trim()) + "', '" + SqlQuote(tbNewValueSrc.Text.Trim()) + "')";
                            DBConn.ExecuteNonQuery(SQL, false);
                        }
                        else
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Formula code already exist.");            
                        
                        DBConn.CloseConnection();
                    }
                }
                catch { }

                // Runs after an insert, a warning or an exception taken by the empty catch alike,
                // returning the footer to its Add Record state before the grid is rebound.
                tbNewFormulaCode.Text = string.Empty;
                ddlNewProcessType.SelectedIndex = 0;
                tbNewValueSrc.Text = string.Empty;

                tbNewFormulaCode.Visible = false;
                ddlNewProcessType.Visible = false;
                tbNewValueSrc.Visible = false;

                btnAdd.Text = "Add Record";
                btnCancel.Visible = false;

                bindToGridViewFml();
            }
        }

        /// <summary>
        /// Resets the formula footer without database work, and also hides ddlNewValueSrc, which
        /// the first Add Record click may have shown.
        /// </summary>
        protected void btnCancelFml_Click(object sender, EventArgs e)
        {
            Button btnAdd = (Button)gvOutdskFml.FooterRow.FindControl("btnAddRecordFml");
            Button btnCancel = (Button)gvOutdskFml.FooterRow.FindControl("btnCancelFml");
            TextBox tbNewFormulaCode = (TextBox)gvOutdskFml.FooterRow.FindControl("txtNewFormulaCode");
            DropDownList ddlNewProcessType = (DropDownList)gvOutdskFml.FooterRow.FindControl("ddlNewProcessType");
            TextBox tbNewValueSrc = (TextBox)gvOutdskFml.FooterRow.FindControl("txtNewValueSrc");
            DropDownList ddlNewValueSrc = (DropDownList)gvOutdskFml.FooterRow.FindControl("ddlNewValueSrc");

            tbNewFormulaCode.Text = string.Empty;
            ddlNewProcessType.SelectedIndex = 0;
            tbNewValueSrc.Text = string.Empty;

            tbNewFormulaCode.Visible = false;
            ddlNewProcessType.Visible = false;
            tbNewValueSrc.Visible = false;
            ddlNewValueSrc.Visible = false;

            btnAdd.Text = "Add Record";
            btnCancel.Visible = false;
        }

        /// <summary>
        /// Runs when a row's process-type dropdown is initialized. The list is refilled from
        /// processType.xml. When the row is built from data, its DataRowView supplies the stored
        /// PROCESSTYPE to preselect; when the row is rebuilt from view state, DataItem is null and
        /// preselection is skipped. A stored value that is not in the XML list after trimming makes
        /// the SelectedValue assignment throw ArgumentOutOfRangeException.
        /// </summary>
        protected void ddlProcessType_Init(object sender, EventArgs e)
        {
            //cast sender to drop down list that has their process type
            DropDownList ddlProcessType = (DropDownList)sender;
            // The dropdown's NamingContainer is the GridViewRow holding it; the cast throws if the
            // control sits outside a grid row.
            GridViewRow test = (GridViewRow)ddlProcessType.NamingContainer;

            //fill Process Type
            DataSet dsDropDown = new DataSet();
            dsDropDown.ReadXml(MapPath("../Resources/processType.xml"));
            ddlProcessType.DataSource = dsDropDown.Tables[0];
            ddlProcessType.DataTextField = "value";
            ddlProcessType.DataValueField = "value";
            ddlProcessType.DataBind();

            //retrieve the current row data and use it to select the data in the drop down list
            System.Data.DataRowView rowView = (System.Data.DataRowView)test.DataItem;
            if (rowView != null)
            {
                ddlProcessType.SelectedValue = rowView["PROCESSTYPE"].ToString().Trim();
            }

        }

        /// <summary>
        /// Reacts to a new process type in the edit row. The row is found through NamingContainer,
        /// and the same three-way rule as gvOutdskFml_RowEditing fills and shows ddlValueSrc or
        /// hides it. txtValueSrc is not cleared, so text entered for the previous type remains
        /// until the user changes it.
        /// </summary>
        protected void ddlProcessType_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList ddlProcessType = (DropDownList)sender;
            GridViewRow gvrow = (GridViewRow)ddlProcessType.NamingContainer;

            switch (ddlProcessType.Text.Trim())
            {
                case "COMPONENT":
                    fillDdlValueSrc(ddlProcessType, ddlProcessType.Text.Trim());
                    gvrow.FindControl("ddlValueSrc").Visible = true;
                    break;
                case "SYSTEM":
                    fillDdlValueSrc(ddlProcessType, ddlProcessType.Text.Trim());
                    gvrow.FindControl("ddlValueSrc").Visible = true;
                    break;
                case "VARIABLE":
                    fillDdlValueSrc(ddlProcessType, ddlProcessType.Text.Trim());
                    gvrow.FindControl("ddlValueSrc").Visible = true;
                    break;
                default:
                    gvrow.FindControl("ddlValueSrc").Visible = false;
                    break;
            }
        }

        /// <summary>
        /// sender is the process-type dropdown, used only to reach its GridViewRow, where
        /// ddlValueSrc and txtValueSrc are found. The type picks the file: COMPONENT reads
        /// componentList.xml, SYSTEM reads systemList.xml and VARIABLE reads variableList.xml, all
        /// under ../Resources, and the value column fills both text and value. For other types the
        /// method does nothing, so xmlFileName is never empty when the path is built.
        /// </summary>
        protected void fillDdlValueSrc(object sender, string processType)
        {
            if (processType == "COMPONENT" || processType == "SYSTEM" || processType == "VARIABLE")
            {
                string xmlFileName = string.Empty;
                DataSet ds = new DataSet();

                DropDownList ddlProcessType = (DropDownList)sender;
                GridViewRow gvrow = (GridViewRow)ddlProcessType.NamingContainer;
                DropDownList ddlValueSrc = (DropDownList)gvrow.FindControl("ddlValueSrc");
                TextBox tbValueSrc = (TextBox)gvrow.FindControl("txtValueSrc");

                switch (processType)
                {
                    case "COMPONENT":
                        xmlFileName = "componentList";
                        break;
                    case "SYSTEM":
                        xmlFileName = "systemList";
                        break;
                    case "VARIABLE":
                        xmlFileName = "variableList";
                        break;
                }

                ds.ReadXml(MapPath("../Resources/" + xmlFileName.Trim() + ".xml"));
                ddlValueSrc.DataSource = ds.Tables[0];
                ddlValueSrc.DataTextField = "value";
                ddlValueSrc.DataValueField = "value";
                ddlValueSrc.DataBind();

                // Only COMPONENT and SYSTEM preselect the current text, and only when that exact
                // value is in the list. A VARIABLE text can hold several names joined by ';', so
                // it has no single item to match. Checking FindByValue first avoids the exception
                // that assigning a missing SelectedValue would raise.
                if (tbValueSrc.Text.Trim() != "" &&
                    (processType == "COMPONENT" || processType == "SYSTEM"))
                {
                    if (ddlValueSrc.Items.FindByValue(tbValueSrc.Text.Trim()) != null)
                    {
                        ddlValueSrc.SelectedValue = tbValueSrc.Text.Trim();
                    }
                }

            }
        }

        /// <summary>
        /// Copies the chosen value source into txtValueSrc, which is what gvOutdskFml_RowUpdating
        /// saves. COMPONENT and SYSTEM replace the text. VARIABLE appends with a semicolon: text A
        /// followed by picking B gives A;B, and picking B again gives A;B;B. Any other type leaves
        /// the text untouched.
        /// </summary>
        protected void ddlValueSrc_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList ddlValueSrc = (DropDownList)sender;
            GridViewRow gvrow = (GridViewRow)ddlValueSrc.NamingContainer;
            DropDownList ddlProcessType = (DropDownList)gvrow.FindControl("ddlProcessType");
            TextBox tbValueSrc = (TextBox)gvrow.FindControl("txtValueSrc");

            switch (ddlProcessType.Text.Trim())
            {
                case "COMPONENT":
                    tbValueSrc.Text = ddlValueSrc.Text.Trim();
                    break;
                case "SYSTEM":
                    tbValueSrc.Text = ddlValueSrc.Text.Trim();
                    break;
                case "VARIABLE":
                    // The existing text is kept as it stands and only the newly picked value is
                    // trimmed before joining.
                    if (tbValueSrc.Text.Trim() != "")
                        tbValueSrc.Text = tbValueSrc.Text + ";" + ddlValueSrc.Text.Trim();
                    else
                        tbValueSrc.Text = ddlValueSrc.Text.Trim();
                    break;
            }
        }

        #region Add New Record

        /// <summary>
        /// Footer counterpart of ddlProcessType_SelectedIndexChanged for the add row. It finds the
        /// dropdown through FooterRow instead of sender, and the same three types show
        /// ddlNewValueSrc while all others hide it.
        /// </summary>
        protected void ddlNewProcessType_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList ddlNewProcessType = (DropDownList)gvOutdskFml.FooterRow.FindControl("ddlNewProcessType");

            switch (ddlNewProcessType.Text.Trim())
            {
                case "COMPONENT":
                    fillNewDdlValueSrc(ddlNewProcessType, ddlNewProcessType.Text.Trim());
                    gvOutdskFml.FooterRow.FindControl("ddlNewValueSrc").Visible = true;
                    break;
                case "SYSTEM":
                    fillNewDdlValueSrc(ddlNewProcessType, ddlNewProcessType.Text.Trim());
                    gvOutdskFml.FooterRow.FindControl("ddlNewValueSrc").Visible = true;
                    break;
                case "VARIABLE":
                    fillNewDdlValueSrc(ddlNewProcessType, ddlNewProcessType.Text.Trim());
                    gvOutdskFml.FooterRow.FindControl("ddlNewValueSrc").Visible = true;
                    break;
                default:
                    gvOutdskFml.FooterRow.FindControl("ddlNewValueSrc").Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Footer counterpart of fillDdlValueSrc, with the same type-to-file mapping and the same
        /// preselection rule. All three controls are looked up in FooterRow rather than through
        /// sender, so the footer must exist when this runs.
        /// </summary>
        protected void fillNewDdlValueSrc(object sender, string processType)
        {
            if (processType == "COMPONENT" || processType == "SYSTEM" || processType == "VARIABLE")
            {
                string xmlFileName = string.Empty;
                DataSet ds = new DataSet();

                DropDownList ddlNewProcessType = (DropDownList)gvOutdskFml.FooterRow.FindControl("ddlNewProcessType");
                DropDownList ddlNewValueSrc = (DropDownList)gvOutdskFml.FooterRow.FindControl("ddlNewValueSrc");
                TextBox tbNewValueSrc = (TextBox)gvOutdskFml.FooterRow.FindControl("txtNewValueSrc");

                switch (processType)
                {
                    case "COMPONENT":
                        xmlFileName = "componentList";
                        break;
                    case "SYSTEM":
                        xmlFileName = "systemList";
                        break;
                    case "VARIABLE":
                        xmlFileName = "variableList";
                        break;
                }

                ds.ReadXml(MapPath("../Resources/" + xmlFileName.Trim() + ".xml"));
                ddlNewValueSrc.DataSource = ds.Tables[0];
                ddlNewValueSrc.DataTextField = "value";
                ddlNewValueSrc.DataValueField = "value";
                ddlNewValueSrc.DataBind();

                if (tbNewValueSrc.Text.Trim() != "" &&
                    (processType == "COMPONENT" || processType == "SYSTEM"))
                {
                    if (ddlNewValueSrc.Items.FindByValue(tbNewValueSrc.Text.Trim()) != null)
                    {
                        ddlNewValueSrc.SelectedValue = tbNewValueSrc.Text.Trim();
                    }
                }

            }
        }

        /// <summary>
        /// Footer counterpart of ddlValueSrc_SelectedIndexChanged: COMPONENT and SYSTEM overwrite
        /// txtNewValueSrc, and VARIABLE appends ';' and the new name, so btnAddRecordFml_Click
        /// inserts the accumulated string.
        /// </summary>
        protected void ddlNewValueSrc_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList ddlNewValueSrc = (DropDownList)gvOutdskFml.FooterRow.FindControl("ddlNewValueSrc");
            DropDownList ddlNewProcessType = (DropDownList)gvOutdskFml.FooterRow.FindControl("ddlNewProcessType");
            TextBox tbNewValueSrc = (TextBox)gvOutdskFml.FooterRow.FindControl("txtNewValueSrc");

            switch (ddlNewProcessType.Text.Trim())
            {
                case "COMPONENT":
                    tbNewValueSrc.Text = ddlNewValueSrc.Text.Trim();
                    break;
                case "SYSTEM":
                    tbNewValueSrc.Text = ddlNewValueSrc.Text.Trim();
                    break;
                case "VARIABLE":
                    if (tbNewValueSrc.Text.Trim() != "")
                        tbNewValueSrc.Text = tbNewValueSrc.Text + ";" + ddlNewValueSrc.Text.Trim();
                    else
                        tbNewValueSrc.Text = ddlNewValueSrc.Text.Trim();
                    break;
            }
        }

        #endregion

        #endregion

        #region gvOutdskUI

        /// <summary>
        /// Loads the UI rows of the selected code, ordered by COMPONENT, with the six columns
        /// renamed by position. The footer entry controls are hidden only when at least one data
        /// row exists, which keeps the FooterRow lookups away from an empty grid. Failures,
        /// including having no selected code, are caught and ignored.
        /// </summary>
        private void bindToGridViewUI()
        {
            try
            {
                string strSQL = string.Empty;

                strSQL = "SELECT CODE, COMPONENT, LABELTEXT, COMPONENTVALUE, COMBOLIST, COMBOVALUE FROM OUTDSK_UI" +
                    "  WHERE CODE='" + SqlQuote(lbBankList.Items[lbBankList.SelectedIndex].Value.ToString().Trim()) + "'" +
                    "  ORDER BY COMPONENT";

                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);
                dbconn.OpenTable(strSQL, "dtOutdskUI");

                dbconn.dbDataSet.Tables["dtOutdskUI"].Columns[0].ColumnName = "CODE";
                dbconn.dbDataSet.Tables["dtOutdskUI"].Columns[1].ColumnName = "COMPONENT";
                dbconn.dbDataSet.Tables["dtOutdskUI"].Columns[2].ColumnName = "LABELTEXT";
                dbconn.dbDataSet.Tables["dtOutdskUI"].Columns[3].ColumnName = "COMPONENTVALUE";
                dbconn.dbDataSet.Tables["dtOutdskUI"].Columns[4].ColumnName = "COMBOLIST";
                dbconn.dbDataSet.Tables["dtOutdskUI"].Columns[5].ColumnName = "COMBOVALUE";

                gvOutdskUI.DataSource = dbconn.dbDataSet.Tables["dtOutdskUI"];
                gvOutdskUI.DataBind();

                dbconn.CloseConnection();

                if (gvOutdskUI.Rows.Count > 0)
                {
                    DropDownList ddlNewComponent = (DropDownList)gvOutdskUI.FooterRow.FindControl("ddlNewComponent");
                    TextBox tbNewLabelText = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewLabelText");
                    TextBox tbNewComponentValue = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewComponentValue");
                    TextBox tbNewComboList = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewComboList");
                    TextBox tbNewComboValue = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewComboValue");

                    ddlNewComponent.Visible = false;
                    tbNewLabelText.Visible = false;
                    tbNewComponentValue.Visible = false;
                    tbNewComboList.Visible = false;
                    tbNewComboValue.Visible = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// Leaves edit mode on the UI grid; the rebind redraws the row in its normal template.
        /// </summary>
        protected void gvOutdskUI_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvOutdskUI.EditIndex = -1;

            bindToGridViewUI();
        }

        /// <summary>
        /// Deletes one UI row by CODE and COMPONENT. Then, on the same open connection,
        /// ResetOutdskParameter clears the code's unclaimed OUTDSK_PARA rows, and the connection is
        /// closed only after both statements. The finally block clears edit mode and rebinds even
        /// if either statement threw.
        /// </summary>
        protected void gvOutdskUI_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string strCode = gvOutdskUI.DataKeys[e.RowIndex].Values["CODE"].ToString().Trim();
            string strComponent = gvOutdskUI.DataKeys[e.RowIndex].Values["COMPONENT"].ToString().Trim();

            try
            {
                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                string strSQL = "DELETE FROM OUTDSK_UI" +
                    "  WHERE CODE='" + SqlQuote(strCode) + "'" +
                    " AND COMPONENT='" + SqlQuote(strComponent) + "'";
                dbconn.ExecuteNonQuery(strSQL, false);

                ResetOutdskParameter(strCode, dbconn);

                dbconn.CloseConnection();               
            }
            catch { }
            finally
            {
                gvOutdskUI.EditIndex = -1;
                bindToGridViewUI();
            }
        }

        protected void gvOutdskUI_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvOutdskUI.EditIndex = e.NewEditIndex;

            bindToGridViewUI();
        }

        /// <summary>
        /// The component itself may be changed in the edit row. The SET clause takes the dropdown,
        /// and the WHERE clause matches on hfComponent's value. With hfComponent holding C1 and C2
        /// chosen, the statement sets COMPONENT='C2' where COMPONENT='C1'. After the update, the
        /// code's unclaimed parameters are cleared as on delete.
        /// </summary>
        protected void gvOutdskUI_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            string strSQL;

            Label lblCode = (Label)gvOutdskUI.Rows[e.RowIndex].FindControl("lblCode");
            DropDownList ddlComponent = (DropDownList)gvOutdskUI.Rows[e.RowIndex].FindControl("ddlComponent");
            TextBox tbLabelText = (TextBox)gvOutdskUI.Rows[e.RowIndex].FindControl("txtLabelText");
            TextBox tbComponentValue = (TextBox)gvOutdskUI.Rows[e.RowIndex].FindControl("txtComponentValue");
            TextBox tbComboList = (TextBox)gvOutdskUI.Rows[e.RowIndex].FindControl("txtComboList");
            TextBox tbComboValue = (TextBox)gvOutdskUI.Rows[e.RowIndex].FindControl("txtComboValue");
            HiddenField hfComponent = (HiddenField)gvOutdskUI.Rows[e.RowIndex].FindControl("hfComponent");

            try
            {

                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                strSQL = "UPDATE OUTDSK_UI SET" +
                    "      COMPONENT='" + SqlQuote(ddlComponent.Text.Trim()) + "'," +
                    "      LABELTEXT='" + SqlQuote(tbLabelText.Text.Trim()) + "'," +
                    "      COMPONENTVALUE='" + SqlQuote(tbComponentValue.Text.Trim()) + "'," +
                    "      COMBOLIST='" + SqlQuote(tbComboList.Text.Trim()) + "'," +
                    "      COMBOVALUE='" + SqlQuote(tbComboValue.Text.Trim()) + "'" +
                    "  WHERE CODE='" + SqlQuote(lblCode.Text.Trim()) + "'" +
                    "    AND COMPONENT='" + SqlQuote(hfComponent.Value.ToString().Trim()) + "'";
                dbconn.ExecuteNonQuery(strSQL, false);

                ResetOutdskParameter(lblCode.Text.Trim(), dbconn);

                dbconn.CloseConnection();
            }
            catch { }
            finally
            {
                gvOutdskUI.EditIndex = -1;
                bindToGridViewUI();
            }
        }

        /// <summary>
        /// Same paging step as the other grids: the new index is stored and bindToGridViewUI
        /// reloads the selected code's rows for it.
        /// </summary>
        protected void gvOutdskUI_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
        {
            gvOutdskUI.PageIndex = e.NewPageIndex;
            gvOutdskUI.DataBind();
            bindToGridViewUI();
        }

        /// <summary>
        /// Two-step add for UI rows. The first click fills ddlNewComponent from componentList.xml
        /// and selects its first entry. The second click takes the code from lbBankList, checks the
        /// CODE and COMPONENT pair and inserts. It clears the code's unclaimed parameters only when
        /// a row was actually inserted.
        /// </summary>
        protected void btnAddRecordUI_Click(object sender, EventArgs e)
        {
            Button btnAdd = (Button)gvOutdskUI.FooterRow.FindControl("btnAddRecordUI");
            Button btnCancel = (Button)gvOutdskUI.FooterRow.FindControl("btnCancelUI");
            DropDownList ddlNewComponent = (DropDownList)gvOutdskUI.FooterRow.FindControl("ddlNewComponent");
            TextBox tbNewLabelText = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewLabelText");
            TextBox tbNewComponentValue = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewComponentValue");
            TextBox tbNewComboList = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewComboList");
            TextBox tbNewComboValue = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewComboValue");

            if (btnAdd.Text.Trim() == "Add Record")
            {
                DataSet ds = new DataSet();
                ds.ReadXml(MapPath("../Resources/componentList.xml"));
                ddlNewComponent.DataSource = ds.Tables[0];
                ddlNewComponent.DataTextField = "value";
                ddlNewComponent.DataValueField = "value";
                ddlNewComponent.DataBind();

                ddlNewComponent.Visible = true;
                tbNewLabelText.Visible = true;
                tbNewComponentValue.Visible = true;
                tbNewComboList.Visible = true;
                tbNewComboValue.Visible = true;

                ddlNewComponent.SelectedIndex = 0;

                btnAdd.Text = "Update";
                btnCancel.Visible = true;
            }
            else
            {
                /*Insert Record*/
                try
                {
                    string bankCd = string.Empty;

                    // With nothing selected, the indexer throws; the empty catch takes the
                    // exception and the footer is reset below with no insert.
                    bankCd = lbBankList.Items[lbBankList.SelectedIndex].Value.ToString().Trim();
                    if (bankCd == "")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Bank Code not found.");
                    }
                    else
                    {
                        string SQL = string.Empty;
                        DbConnect DBConn = new DbConnect();
                        DBConn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                        int totalAmt = 0;
                        // A second row for the same code and component gives totalAmt 1 and the
                        // warning; the same component under another code is allowed.
                        SQL = "SELECT COUNT(*) AS RecAmt FROM OUTDSK_UI WHERE CODE='" + SqlQuote(bankCd) + "' " +
                            "AND COMPONENT='" + SqlQuote(ddlNewComponent.Text.Trim()) + "'";
                        DBConn.ExecuteScalar(SQL, false, ref totalAmt);
                        if (totalAmt == 0)
                        {
                            SQL = "INSERT INTO OUTDSK_UI(CODE, COMPONENT, LABELTEXT, COMPONENTVALUE, COMBOLIST, COMBOVALUE)" +
                            " VALUES('" + SqlQuote(bankCd) + "', '" + SqlQuote(ddlNewComponent.Text.Trim()) + "', '" + SqlQuote(tbNewLabelText.Text.Trim()) + "'," +
                            " '" + SqlQuote(tbNewComponentValue.Text.Trim()) + "', '" + SqlQuote(tbNewComboList.Text.Trim()) + "', '" + SqlQuote(tbNewComboValue.Text.Trim()) + "')";
                            DBConn.ExecuteNonQuery(SQL, false);

                            ResetOutdskParameter(bankCd, DBConn);
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Bank code with current component already exist.");
                        }

                        DBConn.CloseConnection();
                    }
                }
                catch { }

                // Runs after an insert, a warning or a caught exception alike, returning the
                // footer to its Add Record state.
                ddlNewComponent.SelectedIndex = 0;
                tbNewLabelText.Text = string.Empty;
                tbNewComponentValue.Text = string.Empty;
                tbNewComboList.Text = string.Empty;
                tbNewComboValue.Text = string.Empty;

                ddlNewComponent.Visible = false;
                tbNewLabelText.Visible = false;
                tbNewComponentValue.Visible = false;
                tbNewComboList.Visible = false;
                tbNewComboValue.Visible = false;

                btnAdd.Text = "Add Record";
                btnCancel.Visible = false;

                bindToGridViewUI();
            }
        }

        /// <summary>
        /// Resets the UI footer without database work: first component selected, text boxes cleared
        /// and hidden, caption restored, Cancel hidden.
        /// </summary>
        protected void btnCancelUI_Click(object sender, EventArgs e)
        {
            Button btnAdd = (Button)gvOutdskUI.FooterRow.FindControl("btnAddRecordUI");
            Button btnCancel = (Button)gvOutdskUI.FooterRow.FindControl("btnCancelUI");
            DropDownList ddlNewComponent = (DropDownList)gvOutdskUI.FooterRow.FindControl("ddlNewComponent");
            TextBox tbNewLabelText = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewLabelText");
            TextBox tbNewComponentValue = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewComponentValue");
            TextBox tbNewComboList = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewComboList");
            TextBox tbNewComboValue = (TextBox)gvOutdskUI.FooterRow.FindControl("txtNewComboValue");

            ddlNewComponent.SelectedIndex = 0;
            tbNewLabelText.Text = string.Empty;
            tbNewComponentValue.Text = string.Empty;
            tbNewComboList.Text = string.Empty;
            tbNewComboValue.Text = string.Empty;

            ddlNewComponent.Visible = false;
            tbNewLabelText.Visible = false;
            tbNewComponentValue.Visible = false;
            tbNewComboList.Visible = false;
            tbNewComboValue.Visible = false;

            btnAdd.Text = "Add Record";
            btnCancel.Visible = false;
        }

        /// <summary>
        /// Same pattern as ddlProcessType_Init for the component dropdown. The list is refilled
        /// from componentList.xml, and when the row is built from data its stored COMPONENT is
        /// preselected. That stored value must appear in componentList.xml after trimming, or the
        /// SelectedValue assignment throws.
        /// </summary>
        protected void ddlComponent_Init(object sender, EventArgs e)
        {
            //cast sender to drop down list that has their component
            DropDownList ddlComponent = (DropDownList)sender;
            GridViewRow test = (GridViewRow)ddlComponent.NamingContainer;

            //fill Component
            DataSet dsDropDown = new DataSet();
            dsDropDown.ReadXml(MapPath("../Resources/componentList.xml"));
            ddlComponent.DataSource = dsDropDown.Tables[0];
            ddlComponent.DataTextField = "value";
            ddlComponent.DataValueField = "value";
            ddlComponent.DataBind();

            //retrieve the current row data and use it to select the data in the drop down list
            System.Data.DataRowView rowView = (System.Data.DataRowView)test.DataItem;
            if (rowView != null)
            {
                ddlComponent.SelectedValue = rowView["COMPONENT"].ToString().Trim();
            }

        }

        #endregion

        /// <summary>
        /// Deletes the OUTDSK_PARA rows of one code whose IS_CLAIM is 0, on the caller's open
        /// connection, which it leaves open. Rows with any other IS_CLAIM are kept, and so are NULL
        /// ones, since NULL does not equal 0. Each change to OUTDSK_UI calls this after its own
        /// statement.
        /// </summary>
        private void ResetOutdskParameter(string bankCode, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM OUTDSK_PARA WHERE CODE='" + SqlQuote(bankCode) + "' AND IS_CLAIM=0";
            dbconn.ExecuteNonQuery(strSQL, false);
        }

        /// <summary>
        /// Puts one fixed starting row into the table behind the active tab, but only when that
        /// table, as counted for the tab, is empty; otherwise it warns "Table not empty." Tab 0
        /// counts non-hidden headers, tab 1 the detail rows of the selected code, tab 2 all
        /// formulas and tab 3 the UI rows of the selected code. After an insert only that tab's
        /// grid is rebound, and lbBankList keeps its items until Initialization runs again.
        /// </summary>
        protected void btnCreateStartRecord_Click(object sender, EventArgs e)
        {
            string bankCd = string.Empty;
            string strSQL = string.Empty;
            string strSQL_Insert = string.Empty;

            // With no selected code, bankCd stays empty, and the detail and UI seeds are counted
            // and inserted under the empty code.
            if (lbBankList.SelectedIndex >= 0) 
                bankCd = lbBankList.Items[lbBankList.SelectedIndex].Value.ToString().Trim();

            switch (tcOutdsk.ActiveTabIndex)
            {
                case 0: 
                    // Hidden headers are not counted, so if every header is hidden the count is 0
                    // and the NONE row is inserted even though OUTDSK_H has rows.
                    strSQL = "SELECT COUNT(*) AS RecAmt FROM OUTDSK_H WHERE IS_HIDDEN<>'Y' OR IS_HIDDEN IS NULL";
                    strSQL_Insert = "INSERT INTO OUTDSK_H(CODE, [DESC]) VALUES('NONE', 'NONE');";
                    break;
                case 1:
                    strSQL = "SELECT COUNT(*) AS RecAmt FROM OUTDSK_D WHERE CODE='" + SqlQuote(bankCd) + "'";
                    strSQL_Insert = "INSERT INTO OUTDSK_D(CODE, FIELDTYPE, FORMULA_CODE, COL_FROM, COL_TO, TRIMFUNCTION, ALIGNMENT, CHARACTERCASE, REPLICATEVALUE)" +
                                    " VALUES('" + SqlQuote(bankCd) + "', 'D10', 'NONE', 0, 0, 'N', 'N', 'N', 'N');";
                    break;
                case 2:
                    strSQL = "SELECT COUNT(*) AS RecAmt FROM OUTDSK_FML";
                    strSQL_Insert = "INSERT INTO OUTDSK_FML(FORMULA_CODE, PROCESSTYPE, VALUE_SRC) VALUES('DATE', 'SYSTEM', 'DATE');";
                    break;
                case 3:
                    strSQL = "SELECT COUNT(*) AS RecAmt FROM OUTDSK_UI WHERE CODE='" + SqlQuote(bankCd) + "'";
                    strSQL_Insert = "INSERT INTO OUTDSK_UI(CODE, COMPONENT) VALUES('" + SqlQuote(bankCd) + "', 'textBox0');";
                    break;
                default:
                    break;
            }

            DbConnect DBConn = new DbConnect();
            DBConn.OpenConnection(Session["DbToken"] as Lorrerex.DbUtil.DbToken);

            int totalAmt = 0;
            DBConn.ExecuteScalar(strSQL, false, ref totalAmt);
            if (totalAmt == 0)
            {
                DBConn.ExecuteNonQuery(strSQL_Insert, false);
            }
            else
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Table not empty.");

            DBConn.CloseConnection();

            // totalAmt is still 0 here only when the count found no rows, so the grid is rebound
            // only when an insert was attempted.
            if (totalAmt == 0)
            {
                switch (tcOutdsk.ActiveTabIndex)
                {
                    case 0:
                        bindToGridViewHdr();
                        break;
                    case 1:
                        bindToGridViewDtl();
                        break;
                    case 2:
                        bindToGridViewFml();
                        break;
                    case 3:
                        bindToGridViewUI();
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
