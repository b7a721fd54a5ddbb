/*
 * Maintains import-template header records and their column details on a tabbed web form. Three
 * modes (INSERT, EDIT, BROWSE) switch the same controls between editable entry and read-only
 * display, and lblStatus records which mode is active so that btnSave_Click knows whether to
 * insert or update. Header fields are collected into column-to-value dictionaries and written
 * through the csWebImportMod adapter. The detail grid, the mapping-code grid and the
 * table-reference grid each reload rows by SQL and cache them in Session, where later postbacks
 * and the Get* accessors read them back. The shared tempid field and DDLTempID's selection have to
 * be set before any reload, because the queries read the template id from them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.Class;
using Lorrerex.Solution.Shared;
using Lorrerex.Shared;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : EPayrollBasePage
    {
        #region PUBLIC METHODS...
        /// <summary>
        /// Copies the selected template id into tempid, then loads that template's IMPORTTRXDT rows
        /// into the TBLIMPDT table. Each row gets KeyFld, built from the trimmed TEMPID and
        /// COLUMNSEQ, so template "T01" with sequence 3 gives "T013". Each row also gets a category
        /// description and an allowance description, each taken by a top-1 subquery. The table is
        /// cached in Session["dtImportDtl"] and bound to gvImportDtl, and the grid's columns are
        /// then shown or hidden by template type.
        /// </summary>
        private void gvImportDetailDataBind()
        {
            tempid = DDLTempID.SelectedValue.ToString().TrimEnd();
            base.OpenDB();
            DataTable dtImportDtl = new DataTable();
            string sSearch = txtSearchAlw.Text.ToUpper();

            // Only DYNAMICPAYROLL templates use the search box. The text is uppercased, must equal
            // PAYCODE exactly, and has its quotes doubled, so O'T becomes 'O''T'. Rows sort by
            // table type, pay code, field code and sequence. Every other type ignores the search
            // text and sorts by column sequence alone.
            if (DDLType.SelectedValue.ToString().ToUpper() == "DYNAMICPAYROLL")
            {
                if (sSearch != "")
                    sSearch = " and upper(PAYCODE) = '" + sSearch.Replace("'", "''") + "' ";
                else
                    sSearch = "";

                DbConn.OpenTable("Select RTRIM(TEMPID) + RTRIM(CAST(COLUMNSEQ as varchar(10))) as KeyFld, *, " +
                        " (Select top 1 CodeDesc from categorytable where Code=CodeCat) as Category , " +
                    " (Select top 1 [DESC] from ALLOWNCE where RTRIM(ALLOW_CODE) = RTRIM(IMPORTTRXDT.PAYCODE) and TABLETYPE='ALLOWANCE' ) as AllowDesc " +
                    " from IMPORTTRXDT Where TEMPID='" + tempid.Replace("'", "''") + "' " + sSearch + " order by TableType, PayCode, FieldCode, ColumnSeq ", "TBLIMPDT");
            }
            else
            {
                DbConn.OpenTable("Select RTRIM(TEMPID) + RTRIM(CAST(COLUMNSEQ as varchar(10))) as KeyFld, *, " +
                         " (Select top 1 CodeDesc from categorytable where Code=CodeCat) as Category , " +
                    " (Select top 1 [DESC] from ALLOWNCE where RTRIM(ALLOW_CODE) = RTRIM(IMPORTTRXDT.PAYCODE) and TABLETYPE='ALLOWANCE' ) as AllowDesc " +
                    " from IMPORTTRXDT Where TEMPID='" + tempid.Replace("'", "''") + "'  order by ColumnSeq ", "TBLIMPDT");
            }
            dtImportDtl = DbConn.dbDataSet.Tables["TBLIMPDT"];

            // The grid binds from the cached session copy, so later postbacks can reuse this same
            // table without querying again.
            Session["dtImportDtl"] = dtImportDtl;

            if (dtImportDtl.Rows.Count < 0)
            {
                this.gvImportDtl.DataSource = null;
                this.gvImportDtl.DataBind();
            }
            else
            {
                gvImportDtl.DataSource = Session["dtImportDtl"] as DataTable;
                gvImportDtl.DataBind();
            }
             

            int iRow = gvImportDtl.Rows.Count;

            // Column visibility follows the trimmed, case-sensitive type. PAYROLL and
            // DYNAMICPAYROLL show columns 5, 6, 7, 11 and 12. OT shows 5, 11 and 12. EMPLOYEE and
            // CAREER show 8, 9 and 10. ALLOWANCE shows none of 5 to 12.
            gvImportDtl.Columns[5].Visible = (DDLType.SelectedValue.ToString().TrimEnd() != "EMPLOYEE" && DDLType.SelectedValue.ToString().TrimEnd() != "CAREER" && DDLType.SelectedValue.ToString().TrimEnd() != "ALLOWANCE");
            gvImportDtl.Columns[6].Visible = (DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL");
            gvImportDtl.Columns[7].Visible = (DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL");

            gvImportDtl.Columns[8].Visible = (DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER");
            gvImportDtl.Columns[9].Visible = (DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER");
            gvImportDtl.Columns[10].Visible = (DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER");

            gvImportDtl.Columns[11].Visible = (DDLType.SelectedValue.ToString().TrimEnd() == "OT" || DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL") || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL";
            gvImportDtl.Columns[12].Visible = (DDLType.SelectedValue.ToString().TrimEnd() == "OT" || DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL") || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL";

            iRow = gvImportDtl.Rows.Count;
        }
        
        /// <summary>
        /// Prepares the form for a new header. AutoPostBack is turned off on the four selector
        /// lists so that picking values during entry does not post back. The template dropdown is
        /// swapped for an editable id box, the fields are cleared, and Active is checked by
        /// default. Setting lblStatus to "NEW" is what sends the later save to SaveDataHeader.
        /// </summary>
        protected void InsertMode()
        {
            ddlFormatFormula.Enabled = true;
            DDLFormat.AutoPostBack = false;
            DDLTempID.AutoPostBack = false;
            DDLType.AutoPostBack = false;
            ddlWS.AutoPostBack = false;
            StatusMode = "INSERT";
            // The other buttons are derived from btnEdit.Enabled, which keeps the set consistent.
            // With false, Save and Cancel are on, while New and Delete are off.
            btnEdit.Enabled = false;
            btnSave.Enabled = !btnEdit.Enabled;
            btnNew.Enabled = btnEdit.Enabled;
            btnCancel.Enabled = !btnEdit.Enabled;
            btnDeleteHeader.Enabled = btnEdit.Enabled;

            txtTempID.Visible = true;
            txtTempID.ReadOnly = false;
            DDLTempID.Visible = false;

            DDLType.Visible = true;
            txtTempName.ReadOnly = false;
            DDLFormat.Enabled = true;
            DDLFormat.Visible = true;
            txtFormat.Visible = false;
            txtFormat.ReadOnly = true;
            ddlWS.Enabled = true;
            chkActive.Enabled = true;

            txtFileName.Text = "";
            txtTempID.Text = "";
            chkActive.Checked = true;
            txtTempName.Text = "";

            DDLType.Visible = true;
            txtType.Visible = false;
            lblStatus.Text = "NEW";
            litFileName.Visible = true;
        }

        /// <summary>
        /// Works like InsertMode, except that the field values are kept and the template id stays
        /// read-only, since the id identifies the record being updated. Setting lblStatus to "EDIT"
        /// sends the later save to UpdateHeaderData.
        /// </summary>
        protected void EditMode()
        {
            ddlFormatFormula.Enabled = true;
            DDLFormat.AutoPostBack = false;
            DDLTempID.AutoPostBack = false;
            DDLType.AutoPostBack = false;
            ddlWS.AutoPostBack = false;
            StatusMode = "EDIT";
            btnEdit.Enabled = false;
            btnSave.Enabled = !btnEdit.Enabled;
            btnNew.Enabled = btnEdit.Enabled;
            btnCancel.Enabled = !btnEdit.Enabled;
            btnDeleteHeader.Enabled = btnEdit.Enabled;

            txtTempID.Visible = true;
            DDLTempID.Visible = false;

            DDLType.Visible = true;
            txtType.Visible = false;

            DDLType.Visible = true;
            txtTempName.ReadOnly = false;
            txtTempID.ReadOnly = true;
            DDLFormat.Enabled = true;
            ddlWS.Enabled = true;
            chkActive.Enabled = true;
            DDLFormat.Enabled = true;
            DDLFormat.Visible = true;
            txtFormat.Visible = false;
            txtFormat.ReadOnly = true;
            litFileName.Visible = true;

            DDLType.Visible = true;
            txtType.Visible = false;
            lblStatus.Text = "EDIT";
        }

        /// <summary>
        /// Returns the form to read-only display. AutoPostBack is turned back on so that selector
        /// changes reload data. The type and template lists are rebuilt, and the template whose
        /// text matches txtTempID is reselected. The type appears as read-only text, and the header
        /// fields are locked.
        /// </summary>
        protected void BrowseMode()
        {
            StatusMode = "BROWSE";
            
            DDLFormat.AutoPostBack = true;
            DDLTempID.AutoPostBack = true;
            DDLType.AutoPostBack = true;
            ddlWS.AutoPostBack = true;

            ddlFormatFormula.Enabled = false;

            BindDropdownlistType();
            BindDropdownlistTempID();

            DDLTempID.Visible = true;
            // If no item has that text, IndexOf returns -1 and the selection is cleared. The
            // reload calls below must run after this line, because they read the template id from
            // DDLTempID.
            DDLTempID.SelectedIndex = DDLTempID.Items.IndexOf(DDLTempID.Items.FindByText(txtTempID.Text.ToString().TrimEnd()));

            RefreshAndGetData();
            gvImportDetailDataBind();

            btnEdit.Enabled = true;
            btnSave.Enabled = !btnEdit.Enabled;
            btnNew.Enabled = btnEdit.Enabled;
            btnCancel.Enabled = !btnEdit.Enabled;
            btnDeleteHeader.Enabled = btnEdit.Enabled;

            txtTempName.ReadOnly = true;
            txtTempID.ReadOnly = true;
            txtTempID.Visible = false;

            txtType.Visible = true;
            DDLType.Visible = false;

            // The item-count check means an empty type list leaves the text blank, so SelectedItem
            // is never read when there is nothing to select.
            txtType.Text = (DDLType != null) && (DDLType.Items.Count > 0) ? DDLType.SelectedItem.Text.ToString().TrimEnd() : "";

            DDLFormat.Enabled = false;
            ddlWS.Enabled = false;
            chkActive.Enabled = false;
            DDLFormat.Enabled = false;
            DDLFormat.Visible = false;
            txtFormat.Visible = true;
            txtFormat.ReadOnly = true;
            litFileName.Visible = false;

            lblStatus.Text = "BROWSE";

            pnlImportDetail.Visible = true;
            // The detail buttons appear only when the MultiView is on its first view (index 0) or
            // has no active view (index -1).
            pnlBtnDetail.Visible = (MultiView1.ActiveViewIndex <= 0);
            divBtnDetail.Visible = pnlBtnDetail.Visible;
            DivBtnHeader.Visible = pnlBtnDetail.Visible;
        }

        protected void GetDataHeader()
        {

        }

        /// <summary>
        /// Collects the header fields into a column-to-value dictionary and inserts them through
        /// the adapter. The file name comes from the upload control's client-side value. Active is
        /// stored as "T" or "F". The worksheet entry uses the text shown in ddlWS, not its value.
        /// If the insert fails, DbConn.ErrMsg is shown to the user.
        /// </summary>
        protected void SaveDataHeader()
        {
            litFileName.Text = flupload.Value.ToString();

            String sFile = litFileName.Text;

            sFile = sFile.Replace("###", litFileName.Text.Trim());

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("TEMPID", txtTempID.Text.TrimEnd());
            dic.Add("TEMPTYPEID", DDLType.SelectedValue.ToString().TrimEnd());
            dic.Add("TEMPNAME", txtTempName.Text.ToString().TrimEnd());
            dic.Add("TEMPFILEFORMAT", DDLFormat.SelectedValue.ToString().TrimEnd());
            dic.Add("TEMPFORMAT", ddlFormatFormula.SelectedValue.ToString().TrimEnd());

            if (chkActive.Checked)
                dic.Add("TEMPISACTIVE", "T");
            else
                dic.Add("TEMPISACTIVE", "F");

            dic.Add("TEMPWORKSHEET", ddlWS.SelectedItem.Text.ToString().TrimEnd());
            dic.Add("TEMPFILENAME", sFile);


            base.OpenDB();
            Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod epaImport = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();

            if (!epaImport.InsertHeaderData(ref DbConn, false, dic))
                 MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
            else
            {
                epaImport = null;
                base.CloseDB();
                MsgBox.SaveSuccess(this.Page);
            }

        }

        /// <summary>
        /// Builds the same field set as SaveDataHeader, except that TEMPID goes in one dictionary
        /// and the editable fields go in the other. The adapter receives the editable-field
        /// dictionary first and the TEMPID dictionary second. If the update fails, DbConn.ErrMsg is
        /// prompted. On success the adapter is released, the connection is closed and a save
        /// confirmation is shown.
        /// </summary>
        protected void UpdateHeaderData()
        {
            litFileName.Text = flupload.Value.ToString();

            String sFile = litFileName.Text;

            sFile = sFile.Replace("###", litFileName.Text.Trim());

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("TEMPID", txtTempID.Text.ToString());
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            dicWhere.Add("TEMPTYPEID", DDLType.SelectedValue.ToString().TrimEnd());
            dicWhere.Add("TEMPNAME", txtTempName.Text.ToString().TrimEnd());
            dicWhere.Add("TEMPFILEFORMAT", DDLFormat.SelectedValue.ToString().TrimEnd());
            dicWhere.Add("TEMPFORMAT", ddlFormatFormula.SelectedValue.ToString().TrimEnd());

            if (chkActive.Checked)
                dicWhere.Add("TEMPISACTIVE", "T");
            else
                dicWhere.Add("TEMPISACTIVE", "F");

            dicWhere.Add("TEMPWORKSHEET", ddlWS.SelectedItem.Text.ToString().TrimEnd());
            dicWhere.Add("TEMPFILENAME", sFile);


            base.OpenDB();

            Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod epaImport = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();

            if (!epaImport.UpdateHeaderData(ref DbConn, true, dicWhere, dic))
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
            else
            {
                epaImport = null;
                base.CloseDB();

                MsgBox.SaveSuccess(this.Page);
            }

        }

        /// <summary>
        /// An hfEvent value of "Search" marks a postback coming back from a search. That branch
        /// restores the view index saved in hfMPIndex, and Convert.ToInt32 throws if the saved
        /// value is not numeric. Any other value selects the template tab: view 0 becomes active,
        /// this button is highlighted and the six other tab buttons are reset.
        /// </summary>
        protected void btnTemplate_Click(object sender, EventArgs e)
        {
            if (hfEvent.Value == "Search")
            {
                MultiView1.ActiveViewIndex = Convert.ToInt32(hfMPIndex.Value);
                hfEvent.Value = "";
            }
            else
            {
                hfEvent.Value = "";
                MultiView1.ActiveViewIndex = 0;
                btnTemplate.BackColor = System.Drawing.Color.Brown;
                btnTemplate.ForeColor = System.Drawing.Color.White;
                btnImportFile.BackColor = System.Drawing.Color.Transparent;
                btnImportFile.ForeColor = System.Drawing.Color.Black;
                btnTblRef.BackColor = System.Drawing.Color.Transparent;
                btnTblRef.ForeColor = System.Drawing.Color.Black;
                btnTblRefPerm.BackColor = System.Drawing.Color.Transparent;
                btnTblRefPerm.ForeColor = System.Drawing.Color.Black;
                btnLog.BackColor = System.Drawing.Color.Transparent;
                btnLog.ForeColor = System.Drawing.Color.Black;
                btnTimeCard.BackColor = System.Drawing.Color.Transparent;
                btnTimeCard.ForeColor = System.Drawing.Color.Black;
                btnMapCode.BackColor = System.Drawing.Color.Transparent;
                btnMapCode.ForeColor = System.Drawing.Color.Black;

                pnlBtnDetail.Visible = true;
                DivBtnHeader.Visible = true;
                divBtnDetail.Visible = pnlBtnDetail.Visible;

                // This marks the next search as an allowance search. The index from ddlTempIDProc
                // is copied straight into DDLTempID, so the two lists must hold the templates in
                // the same order.
                hfEvent.Value = "SearchAlw";
                if (DDLTempID.Items.Count > 0)
                {
                    DDLTempID.SelectedIndex = ddlTempIDProc.SelectedIndex;
                    RefreshAndGetData();
                    gvImportDetailDataBind();
                }
            }
        }

        /// <summary>
        /// Enters insert mode with the header entry area shown.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            isHeader = true;
            InsertMode();            
            DivEnableDisable(true);            
            // These lines must come after DivEnableDisable(true), which makes pnlBtnDetail
            // visible. Without them, the detail buttons would stay visible while a new header is
            // being entered.
            pnlImportDetail.Visible = false;
            pnlBtnDetail.Visible = false;
            divBtnDetail.Visible = pnlBtnDetail.Visible;
        }

        /// <summary>
        /// Only turns off view state for gvMapCode. After that, the grid keeps its rows across
        /// later postbacks only if it is rebound on each one.
        /// </summary>
        protected void btnEditMapCode_Click(object sender, EventArgs e)
        {
            gvMapCode.EnableViewState = false;
        }


        /// <summary>
        /// Adds one placeholder TABLE_REF row for the current user, whose id comes from the session
        /// token and is uppercased. "Select top 1" with no FROM clause produces exactly one row. It
        /// carries defaults: table P_HTRX, rate 0, currency SGD and type ALLOWANCE, with the
        /// selected file's name, quotes doubled, as DocName.
        /// </summary>
        protected void btnAddRef_Click(object sender, EventArgs e)
        {
            string UID = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();

            base.OpenDB();
            Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter flexAdp = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();
            flexAdp.UpdateQuery2(ref DbConn, "Insert into TABLE_REF (UserID, " +
                "Table_Name, Field, Value_EE, EMP_NO, Rate, Frequency, Curr_Code, DocName, Working_Store, TempType, RateType) " +
                " Select top 1          '" + UID.Replace("'", "''") + "','P_HTRX','',null,'', 0, null, 'SGD', '" +
                ddlFileImportView.SelectedItem.Text.TrimEnd().Replace("'", "''") + "', '', 'ALLOWANCE','' ");

            BindgvTableRef();
            // The grid goes back to page 0 and binds from Session["dtTableRef"].
            gvTableRef.PageIndex = 0;
            gvTableRef.DataSource = Session["dtTableRef"] as DataTable;
            gvTableRef.DataBind();

            base.CloseDB();
        }

        /// <summary>
        /// Refuses to add when no import files are listed. It then asks the adapter about the
        /// payroll period, and a Result of 1 is reported to the user as a closed or locked period.
        /// The connection is closed before the result is checked, so neither branch holds it open.
        /// </summary>
        protected void btnAddRefPerm_Click(object sender, EventArgs e)
        {
            if (ddlFileImportViewPerm.Items.Count == 0)
            {
                MsgBox.MsgPrompt(this.Page, "There is no files");
                return;
            }


            base.OpenDB();

            Int32 Result = 0;
            String sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.TrimEnd().ToUpper();

            Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod adpImport = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
            adpImport.GetCheckPeriod(ref DbConn, ref Result);
            base.CloseDB();

            if (Result == 1)
            {
                String sMsg = "Payroll Period of " + sPeriod + " has been closed / locked. Not allowed to perform this operation.";
                adpImport = null;

                MsgBox.MsgPrompt(this.Page, sMsg);
            }
            else
            {
                adpImport = null;

                // CommandArgument "AddNew" and hfProcess "NEW" are set before btnEditRefPerm_Click
                // is called directly with null event args. That way the edit handler sees the
                // add-new state.
                btnAddRefPerm.CommandArgument = "AddNew";
                hfProcess.Value = "NEW";

                btnEditRefPerm_Click(btnEditRefPerm, null);
            }
        }

        /// <summary>
        /// Inserts one blank PSMAPCODE row in which only CategoryCode is filled from the selected
        /// category. With no category selected, the row's category is ''. The grid is then rebound
        /// from page 0.
        /// </summary>
        protected void btnAddMapCode_Click(object sender, EventArgs e)
        {

            base.OpenDB();
            Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter flexAdp = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();
            flexAdp.UpdateQuery2(ref DbConn, "Insert into PSMAPCODE (TSCODE, TSDESC, PSCODE, PSDESC, CATEGORYCODE) Select top 1 '','','','','" +
                ddlCategoryCode.SelectedValue.ToString().TrimEnd().Replace("'", "''") +"' ");

            BindgvMapCode();
            gvMapCode.PageIndex = 0;
            gvMapCode.DataSource = Session["dtMapCode"] as DataTable;
            gvMapCode.DataBind();

            base.CloseDB();
        }

        /// <summary>
        /// ListControl.Text returns the selected value, so the chosen template id is copied into
        /// txtTempID. EditMode then keeps that box read-only.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            isHeader = true;
            tempid = DDLTempID.Text.ToString().TrimEnd();
            txtTempID.Text = tempid;
            EditMode();            
            DivEnableDisable(true);
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {

            tempid = txtTempID.ToString().TrimEnd();

            // The status label set by InsertMode or EditMode decides whether the save inserts or
            // updates.
            if (lblStatus.Text == "NEW")                         
                SaveDataHeader();
            else
                UpdateHeaderData();

            // BrowseMode rebuilds the lists and reselects the template by txtTempID's text, which
            // brings the saved header back into view.
            BrowseMode();
            isHeader = false;
            gvImportDetailDataBind();

        }

        /// <summary>
        /// Nothing is written here. The entered values are simply dropped when the lists are
        /// rebuilt and browse display is restored.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            BrowseMode();
            isHeader = false;
            gvImportDetailDataBind();
        }

        /// <summary>
        /// Reloads the header and its details for the newly chosen template.
        /// </summary>
        protected void DDLTempID_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshAndGetData();
            gvImportDetailDataBind();

            // The process and time-card checkboxes appear only for OT and PAYROLL (not
            // DYNAMICPAYROLL). The process box is checked whenever it is visible.
            chkProcess.Visible = (DDLType.SelectedValue.ToString().TrimEnd() == "OT" || DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL");
            chkTC.Visible = chkProcess.Visible;

            chkProcess.Checked =  chkProcess.Visible ;
        }

        /// <summary>
        /// Loads the selected category's PSMAPCODE rows into gvMapCode and Session["dtMapCode"].
        /// The column picked in ddlSortCategory is used both to sort and as the target of an exact,
        /// case-insensitive search. A failed fill caches null and binds an empty grid. With no
        /// category selected, nothing is queried or rebound.
        /// </summary>
        protected void BindgvMapCode()
        {
            string sCat = ddlCategoryCode.SelectedValue.ToString().TrimEnd();

            string UID = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();

            if (sCat != "")
            {
                base.OpenDB();
                Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter flexAdp = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();
                System.Data.DataTable dtRef = new System.Data.DataTable();

                String sOrder = ddlSortCategory.SelectedValue.ToString();
                String sSearch = txtSearchMapCode.Text.ToString();

                if (sSearch != "")
                    sSearch = " and Upper(" + sOrder + ") = '" + sSearch.ToUpper().Replace("'", "''") + "' ";

                if (flexAdp.FillDataSetForReport(ref DbConn, " Select * from PSMAPCODE Where CategoryCode='" + sCat.Replace("'", "''") + "' " + sSearch + 
                    " order by " + sOrder, "TABLEMAPCODEENTRY")) { dtRef = DbConn.dbDataSet.Tables["TABLEMAPCODEENTRY"]; } else { dtRef = null; }

                // The distinct TSCODE list is matched with trimming and case folding, unlike the
                // exact match above. It is cached in Session["dtTSCODE"], which is where
                // GetDSTSCode reads it.
                flexAdp.FillDataSetForReport(ref DbConn, "Select distinct TSCODE from PSMAPCODE Where Upper(RTRIM(CategoryCode))=Upper('" + sCat.Replace("'", "''") + "') ", "TBLDDLCODE");
                Session["dtTSCODE"] = DbConn.dbDataSet.Tables["TBLDDLCODE"];

                Session["dtMapCode"] = dtRef;

                gvMapCode.DataSource = dtRef;
                gvMapCode.DataBind();

                flexAdp = null;

                base.CloseDB();

            }

        }

        protected void ddlTSCODEMaster_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each accessor returns the session table under its key, or null if that key is missing or
        /// holds something other than a DataTable. The empty table created first is always
        /// replaced. This one reads dtTSCODE.
        /// </summary>
        public DataTable GetDSTSCode()
        {
            DataTable ds = new DataTable();
            ds = this.Session["dtTSCODE"] as DataTable;
            return ds;
        }

        /// <summary>
        /// Reads Session["dtPAYCODE"], with the same null rule.
        /// </summary>
        public DataTable GetPayCode()
        {
            DataTable ds = new DataTable();
            ds = this.Session["dtPAYCODE"] as DataTable;
            return ds;
        }

        /// <summary>
        /// Reads Session["dtEMPSELECT"], with the same null rule.
        /// </summary>
        public DataTable GetEmpNo()
        {
            DataTable ds = new DataTable();
            ds = this.Session["dtEMPSELECT"] as DataTable;
            return ds;
        }

        /// <summary>
        /// Reads Session["dtRATETYPE"], with the same null rule.
        /// </summary>
        public DataTable GetRateType()
        {
            DataTable ds = new DataTable();
            ds = this.Session["dtRATETYPE"] as DataTable;
            return ds;
        }
        #endregion

        /// <summary>
        /// Calls InsertPSMAPCode for the newly selected category before rebinding, so that the grid
        /// reflects the table after that call. The connection is closed between the steps, because
        /// BindgvMapCode opens and closes its own.
        /// </summary>
        protected void ddlCategoryCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            String sTempCodeCat = ddlCategoryCode.SelectedValue.ToString().TrimEnd();
            Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter flexAdp = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();

            base.OpenDB();
            sTempCodeCat = ddlCategoryCode.SelectedValue.ToString().TrimEnd();
            Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod epayImp = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
            epayImp.InsertPSMAPCode(ref DbConn, ddlCategoryCode.SelectedValue.ToString().TrimEnd());            
            epayImp = null;
            base.CloseDB();

            BindgvMapCode();

            base.OpenDB();
            System.Data.DataTable dtRef = new System.Data.DataTable();
            if (flexAdp.FillDataSetForReport(ref DbConn, " Select * from PSMAPCODE Where CategoryCode='" + ddlCategoryCode.SelectedValue.ToString().TrimEnd().Replace("'", "''") + 
                "' ", "TABLEMAPCODEENTRY")) {
                dtRef = DbConn.dbDataSet.Tables["TABLEMAPCODEENTRY"]; } else { dtRef = null; }

            base.CloseDB();            
        }
        /// <summary>
        /// Selects the first template. IndexOf(FindByValue) finds the first item with that value,
        /// so when several items share a value, the earliest one wins. tempid takes the selected
        /// value.
        /// </summary>
        protected void btnFirst_Click(object sender, EventArgs e)
        {
            if (DDLTempID.Items.Count > 0) 
            {
                DDLTempID.SelectedIndex = DDLTempID.Items.IndexOf(DDLTempID.Items.FindByValue(DDLTempID.Items[0].Value));
                tempid = DDLTempID.Text; 
            }

        }

        /// <summary>
        /// Selects the last template in the same way, resolving a duplicated value to its first
        /// occurrence.
        /// </summary>
        protected void btnLast_Click(object sender, EventArgs e)
        {
            if (DDLTempID.Items.Count > 0)
            {
                DDLTempID.SelectedIndex = DDLTempID.Items.IndexOf(DDLTempID.Items.FindByValue(DDLTempID.Items[DDLTempID.Items.Count - 1].Value));
                tempid = DDLTempID.Text;
            }
        }

        /// <summary>
        /// Switches between the code list and the detail entry area. With true, the detail section
        /// and its buttons are shown and the list is hidden. With false, the list is shown and the
        /// detail section is hidden.
        /// </summary>
        private void DivEnableDisable(bool enable)
        {

            divCodeSetup.Visible = !enable;
            pnlBtnDetail.Visible = enable;
            divBtnDetail.Visible = pnlBtnDetail.Visible;
            divCodeSetupDetail.Visible = enable;
        }

        /// <summary>
        /// Moves back one template and stops at index 0. For example, with index 2 selected, the
        /// item at index 1 becomes selected.
        /// </summary>
        protected void btnPrev_Click(object sender, EventArgs e)
        {
            if (DDLTempID.Items.Count > 0)
                if (DDLTempID.SelectedIndex > 0) 
                { 
                    DDLTempID.SelectedIndex = DDLTempID.Items.IndexOf(DDLTempID.Items.FindByValue(DDLTempID.Items[DDLTempID.SelectedIndex - 1].Value));
                    tempid = DDLTempID.Text;
                }
        }

        /// <summary>
        /// Moves forward one template and stops at the last item. For example, with 3 items and
        /// index 2 selected, nothing changes.
        /// </summary>
        protected void btnNext_Click(object sender, EventArgs e)
        {
            if (DDLTempID.Items.Count > 0)
                if (DDLTempID.SelectedIndex != DDLTempID.Items.Count - 1)
                {
                    DDLTempID.SelectedIndex = DDLTempID.Items.IndexOf(DDLTempID.Items.FindByValue(DDLTempID.Items[DDLTempID.SelectedIndex + 1].Value));
                    tempid = DDLTempID.Text;
                }

        }
    }
}
