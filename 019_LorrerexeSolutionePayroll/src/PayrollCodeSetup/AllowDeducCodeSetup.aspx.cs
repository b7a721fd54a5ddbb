/*
 * Serves a web page that lists, adds, edits and deletes allowance/deduction codes for the
 * logged-in payroll year, with server-side paging and an in-memory quick filter. Session tokens
 * supply the year, period, cycle, user, country, currency mode and a custom-feature flag; that
 * flag switches on extra fields and extra setup-table writes. Saving a new code writes the
 * ALLOWNCE row plus matching formula-code and report-code rows, and with the flag also
 * import-template and prorate rows, all in one transaction; deleting removes them together after
 * usage checks. Each grid page is fetched by row range and cached in ViewState, so search,
 * selection and flag rendering reuse it, and most handlers that rebind the grid call UserAccess
 * afterwards. With query parameter param=1 the page becomes a picker that passes the chosen code
 * to client script through SetValue.
 */
namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Text.RegularExpressions;
    using System.Data.SqlClient;

    using Lorrerex.DataUtil;
    using Lorrerex.DbUtil;
    using Lorrerex.WebUtil;

    using Lorrerex.eSolution.ePayroll.Class;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.Core;

    using AjaxControlToolkit;
    
    using Lorrerex.PayrollCore.BusinessLogic;

    public partial class AllowDeducCodeSetup : EPayrollBasePage
    {
        #region Data
        /// <summary>
        /// startcount is the 1-based page number of the main grid. A new page instance starts it at
        /// 1 on every request, so handlers that must keep the current page reload it from ddlPages
        /// or ViewState["startcount"] before binding. year is the payroll year from LoginToken,
        /// refreshed in Page_Load on every request.
        /// </summary>
        private int startcount = 1, year;
        /// <summary>
        /// Allowance code being selected, saved or deleted. When it is non-empty,
        /// gvAllowDeducCodeDataBind highlights the grid row with this code; on a fresh postback it
        /// is empty until a handler sets it.
        /// </summary>
        string code = string.Empty;
        /// <summary>
        /// Record ID written into the key of each AuditTrailUpdate entry, copied from hfID when
        /// that hidden field holds a value.
        /// </summary>
        string id = string.Empty;
        /// <summary>
        /// Cached current grid page, restored from ViewState["dtAlloDedu"] by GetAllowanceByCode.
        /// </summary>
        private DataTable dt;
        /// <summary>
        /// Table behind the popup grid holding every code for the year, cached in
        /// ViewState["dtALLOWANCE"] after the first fetch.
        /// </summary>
        private DataTable dtAllowPopup;
        /// <summary>
        /// Holds either the cached grid page (quick search) or a single-code table that
        /// GetAllowanceByCode fetches when no cache exists.
        /// </summary>
        private DataTable dtAllowDeducByCode;
        /// <summary>
        /// View over a cached table, reused by the binding and search methods; each search sets its
        /// own RowFilter on a new instance.
        /// </summary>
        private DataView dv;
        /// <summary>
        /// Next VAID for a new FORMULACODE row. The save handlers fetch it before the transaction
        /// starts and InsertFormulaCode uses it.
        /// </summary>
        string sVAID = string.Empty;
        /// <summary>
        /// Custom-feature flag from EPayrollToken. When it is "1", divCustomize is shown, the rate
        /// and calculation fields are saved and audited, and inserts also write import-template and
        /// prorate rows.
        /// </summary>
        string sEpayCusTORMENEX = string.Empty;
        /// <summary>
        /// Country written into new REPORTCODE_M rows. Page_Load shortens "SGP" to "SG", and
        /// InsertReportCode turns an empty value into "SG".
        /// </summary>
        string sCountryCode = string.Empty;
        /// <summary>
        /// Result of DbConn.ChkPrim on FORMULACODE.CODE. As the code uses it, true means the code
        /// is not in that table yet; the insert helpers insert on true and update on false. Each
        /// request starts it at false, and the update path never calls ChkPrim, so there every
        /// helper takes its update branch.
        /// </summary>
        bool CheckCodeFormulaCode;
        /// <summary>
        /// Success flag of GetFormulaCodeVAID. InsertFormulaCode refuses to insert while it is
        /// false.
        /// </summary>
        bool bResultGetVAID;
        /// <summary>
        /// Next column sequence for a new IMPORTTRXDT row, fetched inside InsertImportTrxDt, within
        /// the open transaction.
        /// </summary>
        string sColumnSeq = string.Empty;
        /// <summary>
        /// True when the code is not yet in IMPORTTRXDT.PAYCODE. It makes InsertImportTrxDt choose
        /// insert over update.
        /// </summary>
        bool CheckImportTrxDt;
        /// <summary>
        /// True when the code is not yet in REPORTCODE_M.CODE. InsertReportCode inserts a row only
        /// in that case.
        /// </summary>
        bool CheckReportCode;
        /// <summary>
        /// Next ID for a new REPORTCODE_M row, fetched by GetReportCodeID before the transaction.
        /// </summary>
        string sID = string.Empty;
        bool bResultGetID;
        /// <summary>
        /// True when the code is not yet in PPARA_PR.PRORATE_CODE. Only then does
        /// InsertProrateAllowance add a row. It is set only when the custom flag is "1".
        /// </summary>
        bool bCheckProrateCode;

        /// <summary>
        /// adtEmp runs the ALLOWNCE count, page, insert, update and delete calls; adtSetup handles
        /// the formula, report, import and ID tables; adtEmpGlobal runs the existence checks. All
        /// of them work through the page's shared DbConn passed by ref.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter adtEmp = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
        Lorrerex.eSolution.ePayroll.Adapter.SetupAdapter adtSetup = new Lorrerex.eSolution.ePayroll.Adapter.SetupAdapter();
        Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adtEmpGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
        /// <summary>
        /// Paging state. rowcount is the number of matching rows and psize the rows per page.
        /// pstart and pend are the 1-based row range requested from the adapter, and pcount is the
        /// number of pages. GetPage derives the last three, so each handler must set psize before
        /// binding.
        /// </summary>
        private int rowcount, psize, pstart, pend, pcount;
        /// <summary>
        /// Value of query parameter param. "1" turns on picker mode: a fixed page size, hidden
        /// page-size controls and search panel, and colouring of formula and prorate codes.
        /// </summary>
        string sQueryString = string.Empty;
        /// <summary>
        /// SQL criteria fragment built by SearchParam and passed to both the row-count and page
        /// queries. On a postback it stays empty until a handler calls SearchParam, so binding
        /// without that call is unfiltered.
        /// </summary>
        string searchparam = string.Empty;
        /// <summary>
        /// User recorded in VIEW and DELETE audit entries: EPayrollToken.SUserId, or
        /// LoginToken.EmpNo when that is empty.
        /// </summary>
        private string epayrollUserID = string.Empty;

        string sCycle = string.Empty; 
        string sPeriod = string.Empty;

        /// <summary>
        /// Audit writer. Each audit method builds it on the current connection and transaction,
        /// then sets it to null after writing.
        /// </summary>
        AUDIT auditmain;
        /// <summary>
        /// Employee number from LoginToken. AuditTrailInsert and AuditTrailUpdate log under this
        /// value, not under epayrollUserID.
        /// </summary>
        string userID = string.Empty;
        /// <summary>
        /// Currency mode from EPayrollToken. "MULTI" turns on the currency dropdown, its fill, its
        /// save and audit field, and its loading in GetAllowanceByCode.
        /// </summary>
        string sCurrency = string.Empty;

        #endregion

        #region Event handler

        /// <summary>
        /// Runs before every event handler. It checks the session, copies token values into fields,
        /// does the binding for a first load, and then reapplies state that every response needs.
        /// Handlers rely on the year, period, cycle and mode fields it sets.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Without both the login token and the database token, the request goes to the timeout
            // page. Response.Redirect ends the response, so the token casts below never run on a
            // null session.
            if ((Session["LoginToken"] == null) || (Session["DbToken"] == null))
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");



            // The custom flag, country and currency mode must be read here before
            // dropDownDatabinding and the audit and save methods read them.
            if (Session["EPayrollToken"] != null)
            {
                EPayrollToken et = Session["EPayrollToken"] as EPayrollToken;
                sEpayCusTORMENEX = et.Payroll_Custom_TORMENEX;
                sCountryCode = et.CountryCode;
                // A stored "SGP" country becomes "SG", the value that InsertReportCode writes into
                // REPORTCODE_M.
                if (sCountryCode == "SGP")
                    sCountryCode = "SG";
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                    // sMultiCurrency decides whether the currency controls and the MULTI_CURR
                    // field take part, as checked further down and in the save methods.
                    sCurrency = ((EPayrollToken)Session["EPayrollToken"]).sMultiCurrency;
            }
            if (Request.QueryString["param"] != null)
            {
                this.sQueryString = Request.QueryString["param"];
            }
            // Picker mode shrinks the grid container to 300px and hides the page-size label.
            if (this.sQueryString == "1")
            {
                divAllowDeducSetup.Style.Add("height", "300px !important");
                lblPageSize.Visible = false;
            }

            // LoginToken is cast without a null check; the redirect above already handled a
            // missing token.
            year = ConvertUtil.ConvertObjToInt(((LoginToken)Session["LoginToken"]).Year);
            sPeriod = ((LoginToken)Session["LoginToken"]).Period;
            sCycle = ((LoginToken)Session["LoginToken"]).Cycle;
            userID = ((LoginToken)Session["LoginToken"]).EmpNo;
            // An empty payroll user ID falls back to the employee number, so audit entries always
            // carry some user.
            if (string.IsNullOrEmpty(this.epayrollUserID))
            {
                this.epayrollUserID = userID;
            }

            // First load only. The connection is opened once for the dropdowns, popup grid, row
            // count, first page and VIEW audit entry, then closed below.
            if (!IsPostBack)
            {
                OpenDB();

                pnlDetail.Visible = true;
                pnlEntry.Visible = false;
                txtAllowDeducCode.ReadOnly = false;
                // Dropdown items survive later postbacks through ViewState, so the fill and its
                // leading blank options happen once.
                dropDownDatabinding();
                AllowDeducDataBindingPopup();


                // In picker mode the first load shows 10 rows, while the postback handlers use 12
                // in the same mode.
                if (this.sQueryString == "1")
                {
                    ddlPageSize.Visible = false;
                    psize = 10;

                }
                else
                {
                    // psize comes from the page-size dropdown, so its values must be positive
                    // whole numbers or GetPage divides by zero.
                    psize = Convert.ToInt16(ddlPageSize.SelectedValue); ;
                }

                // The count must use the same criteria as the page query, so that GetPage computes
                // the page total from matching rows only.
                searchparam = SearchParam();
               
                // If the count fails, the error is shown, the connection is closed and the rest of
                // the first-load setup is skipped.
                if (!this.adtEmp.GetRowCountAllowDeduc(ref DbConn, this.year, searchparam, ref rowcount))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // Stored so that GetPage and later postbacks can compute the page total without
                // counting again.
                ViewState["rowcount"] = rowcount;
                // An empty code binds the first page with no row selected.
                gvAllowDeducCodeDataBind(this.year, "");

                // Only the full page logs a VIEW audit entry; picker mode hides the search panel
                // instead.
                if (this.sQueryString != "1")
                {
                   

                    //Audit Log in
                    auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                    auditmain.Generate("ALLOWNCE", "ALLOWNACE/DEDEUCTION", "", "", this.epayrollUserID, DateTime.Now, "", "VIEW", "ALLOWNACE/DEDEUCTION Log in", "", sPeriod, sCycle);
                


                  
                }
                else
                {
                    pnlSearch.Visible = false;
                }

                CloseDB();

              
                // ddlAllowDeducCPF gets its leading blank option here rather than in
                // dropDownDatabinding, once on first load.
                ddlAllowDeducCPF.Items.Insert(0, new ListItem("", ""));

                // Runs after the grid is bound because it enables or disables cells in each grid
                // row.
                UserAccess();
               
               
            }

            // Messages are cleared on every request, so only the current handler's text is shown.
            lblMessageAllowDeduc.Text = string.Empty;
            lblErrorMessageAllowDeduc.Text = string.Empty;

            // Custom-only entry fields sit in divCustomize and appear only when the custom flag is
            // "1".
            if (sEpayCusTORMENEX == "1")
            {
                divCustomize.Visible = true;
            }
            else
            {
                divCustomize.Visible = false;
            }


            // Pressing Enter in the popup search box clicks btnSearchAllowDeduc and returns false,
            // so the browser does not submit the form another way.
            txtSearchAllowDeduc.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" +
                btnSearchAllowDeduc.ClientID + "').click();return false;}} else {return true}; ");


            // In picker mode, Enter in the main search box clicks btnHiddenSearch, which hands the
            // first listed code to the caller.
            if (this.sQueryString == "1")
                txtSearchAllowance.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" +
                    btnHiddenSearch.ClientID + "').click();return false;}} else {return true}; ");

            // Applied on every request, before the event handler runs, so grids that handlers
            // rebind later depend on column-level hiding.
            HideSelectColumn();


            // Shown by default; imgSelect hides it again after this for an edit, where only update
            // is offered.
            btnSaveAndAddAnother.Visible = true;
            // pnlDetail.Visible still holds the previous response's state here, before the current
            // handler changes it. In list view the search panel is shown and any selection is
            // cleared.
            if (pnlDetail.Visible == true)
            {
                pnlSearch.Visible = true;

                gvAllowDeducCode.SelectedIndex = -1;
            }
            else
            {
                pnlSearch.Visible = false;
            }



            //Multi Currency
            if (sCurrency == "MULTI")
            {
                // Multi-currency mode shows the currency label and dropdown.
                lblMultiCurrency.Visible = true;
                ddlCurrency.Visible = true;
            }
            else
            {
                // Outside multi-currency mode the controls are hidden and the selection is forced
                // to blank. AllowDeducDictionary then sends DBNull for MULTI_CURR anyway.
                lblMultiCurrency.Visible = false;
                ddlCurrency.Visible = false;
                ddlCurrency.SelectedValue = "";
            }

        }

        #region User Access checking

        /// <summary>
        /// Applies add, edit and delete rights for menu node 2010 from the session's DtUserAccess
        /// table; only the first matching row counts, and a flag of "T" grants the right. Edit and
        /// delete are per-row cells 2 and 3, so the method must run after every rebind, or new rows
        /// keep their default state. If no row matches, nothing changes.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                DataView dv = new DataView(((EPayrollToken)Session["EPayrollToken"]).DtUserAccess);
                // The filter uses node ID 2010 as a string literal in the DataView expression.
                dv.RowFilter = "NODE_ID = \'2010\'";
                if (dv != null)
                {
                    if (dv.Count > 0)
                    {

                        //Add
                        if (dv[0]["ALLOW_ADD"].ToString() == "T")
                        {
                            btnAddNew.Visible = true;
                        }
                        else
                        {
                            btnAddNew.Visible = false;
                        }

                        //Delete
                        if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                        {

                            // Delete granted: cell 3 of each row is enabled.
                            for (int i = 0; i < gvAllowDeducCode.Rows.Count; i++)
                            {
                                gvAllowDeducCode.Rows[i].Cells[3].Enabled = true;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < gvAllowDeducCode.Rows.Count; i++)
                            {

                                // Delete denied: the cell is disabled, greyed and given an "Access
                                // Denied" tooltip, but stays visible.
                                gvAllowDeducCode.Rows[i].Cells[3].Enabled = false;
                                gvAllowDeducCode.Rows[i].Cells[3].ToolTip = "Access Denied";
                                gvAllowDeducCode.Rows[i].Cells[3].BackColor = Color.Gray;
                            }

                        }

                        //Edit
                        if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                        {
                            for (int i = 0; i < gvAllowDeducCode.Rows.Count; i++)
                            {
                                // Edit granted: cell 2 of each row is enabled.
                                gvAllowDeducCode.Rows[i].Cells[2].Enabled = true;
                            }

                        }
                        else
                        {
                            for (int i = 0; i < gvAllowDeducCode.Rows.Count; i++)
                            {

                                // Edit denied: cell 2 is disabled, greyed and given a tooltip,
                                // like the delete cell.
                                gvAllowDeducCode.Rows[i].Cells[2].Enabled = false;
                                gvAllowDeducCode.Rows[i].Cells[2].ToolTip = "Access Denied";
                                gvAllowDeducCode.Rows[i].Cells[2].BackColor = Color.Gray;
                            }
                        }

                    }
                }
            }
        }

        #endregion

        #region Audit Trail

         /// <summary>
         /// Queues one audit field per saved column, largely mirroring AllowDeducDictionary, then
         /// GenerateWD writes one entry keyed by the new code. Checkboxes are logged as "T" or "F",
         /// custom-only fields only when the flag is "1", and currency only in MULTI mode. The save
         /// handlers call it before TransBegin, so the writer is built on whatever transaction
         /// DbConn holds at that moment.
         /// </summary>
         private void AuditTrailInsert()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            // Each Add names the ALLOWNCE column, its type and the new value. The key-column
            // arguments stay empty because an inserted row has no ID yet.
            auditmain.Add("ALLOWNCE", "DESC", "STRING", "", "", "", txtAllowDeducDescription.Text.Trim());
            auditmain.Add("ALLOWNCE", "IS_TAX", "STRING", "", "", "", ddlTax.SelectedValue);
            auditmain.Add("ALLOWNCE", "GL_IDENTIFIER", "STRING", "", "", "", txtAllowDeducGLDefaultIdentifier.Text.Trim().ToUpper());
            auditmain.Add("ALLOWNCE", "GROUPCODE", "STRING", "", "", "", txtAllowDeducPayslipGruopCode.Text.Trim().ToUpper());
            auditmain.Add("ALLOWNCE", "RPTCODE", "STRING", "", "", "", txtAllowDeducCustomReportGroupCode.Text.Trim().ToUpper());
            auditmain.Add("ALLOWNCE", "BACKALLOW", "STRING", "", "", "", ddlAllowDeducBackPayAllowance.SelectedValue);
            auditmain.Add("ALLOWNCE", "IS_FUND", "STRING", "", "", "", ddlAllowDeducCPF.SelectedValue);
            auditmain.Add("ALLOWNCE", "BFIELD", "STRING", "", "", "", ddlAllowDeducBenefitInKind.SelectedValue);
            auditmain.Add("ALLOWNCE", "IS_GROSS_RATEPAY", "STRING", "", "", "", ddlAllowDeducGRPFormula.SelectedValue);
            auditmain.Add("ALLOWNCE", "IS_GROSS", "STRING", "", "", "", ddlAllowDeducGrosswage.SelectedValue);

            if (sEpayCusTORMENEX == "1")
            {
                auditmain.Add("ALLOWNCE", "DAYRATE_FMLR_CODE", "STRING", "", "", "", ddlDailyRateFormulaCode.SelectedValue);
                auditmain.Add("ALLOWNCE", "CROSS_RATE", "STRING", "", "", "", ddlCrossGrpFormula.SelectedValue);
                auditmain.Add("ALLOWNCE", "RATE", "STRING", "", "", "", txtRate.Text);
                // Checkbox state is logged as "T" or "F", the same strings the dictionary stores.
                if (chkIsDeduction.Checked)
                {
                    auditmain.Add("ALLOWNCE", "IS_DEDUCTION", "STRING", "", "", "", "T");
                }
                else
                {
                    auditmain.Add("ALLOWNCE", "IS_DEDUCTION", "STRING", "", "", "", "F");
                }

                auditmain.Add("ALLOWNCE", "CALC_TYPE", "STRING", "", "", "", ddlCalculationType.SelectedValue);
                auditmain.Add("ALLOWNCE", "RATE_TYPE", "STRING", "", "", "", ddlRateType.SelectedValue);
                auditmain.Add("ALLOWNCE", "FACTOR_UNIT", "STRING", "", "", "", txtFactorUnit.Text);

            }

            if (sCurrency == "MULTI")
            {
                auditmain.Add("ALLOWNCE", "MULTI_CURR", "STRING", "", "", "", ddlCurrency.SelectedValue.Trim());
            }
            if (chkAllowDeducHourlyWage.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_HOURLY_WAGE", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_HOURLY_WAGE", "STRING", "", "", "", "F");
            }

            if (chkAllowDeducCustom.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_CUSTOM", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_CUSTOM", "STRING", "", "", "", "F");
            }

            if (chkAllowDeducGLItemsCredit.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_RECURRING", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_RECURRING", "STRING", "", "", "", "F");
            }

            if (chkAllowDeducGRP.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_GRP", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_GRP", "STRING", "", "", "", "F");
            }

            if (chkAllowDeducMSO.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_MSO", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_MSO", "STRING", "", "", "", "F");
            }

            if (chkAllowDeducNonPayrollItem.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_NPITEM", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_NPITEM", "STRING", "", "", "", "F");
            }

            if (chkAllowDeducNPL.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_NPL", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_NPL", "STRING", "", "", "", "F");
            }

            if (chkAllowDeducNSP.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_NSP", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_NSP", "STRING", "", "", "", "F");
            }

            if (chkAllowDeducNSPAllowRecover.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_SHIFT", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_SHIFT", "STRING", "", "", "", "F");
            }

            if (chkAllowDeducOT.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_OT", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_OT", "STRING", "", "", "", "F");
            }

            if (chkAllowDeducUnion.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_UNION", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_UNION", "STRING", "", "", "", "F");
            }

            if (chkAllowDeduSDF.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_VOL", "STRING", "", "", "", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_VOL", "STRING", "", "", "", "F");
            }

            // With the custom flag, IS_PRORATE is always logged as "T", matching what
            // AllowDeducDictionary saves.
            if (sEpayCusTORMENEX == "1")
            {
                auditmain.Add("ALLOWNCE", "IS_PRORATE", "STRING", "", "", "", "T");
            }

            // Writes the queued fields with the trimmed code as the record key and the login
            // period and cycle.
            auditmain.GenerateWD(userID, DateTime.Now, "",  sPeriod, sCycle, "", txtAllowDeducCode.Text.Trim(), "");
     
            auditmain = null;
        }

        /// <summary>
        /// Works like AuditTrailInsert, except that every field carries key column ID with the
        /// value imgSelect stored in hfID. An empty rate box is set to "0" first. The update
        /// handler builds its dictionary before calling this, so the saved RATE keeps the box's
        /// original text while the audit records "0". Runs after TransBegin, inside the update
        /// transaction.
        /// </summary>
        private void AuditTrailUpdate()
        {
            if (!string.IsNullOrEmpty(hfID.Value))
            {
                id = hfID.Value;
            }

            // An empty rate becomes "0" before it is logged. This changes the textbox itself, not
            // only the audit value.
            if (this.txtRate.Text == string.Empty)
                this.txtRate.Text = "0";

            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            // The "ID", id pair ties each change to the edited record; an empty hfID leaves id
            // empty.
            auditmain.Add("ALLOWNCE", "DESC", "STRING", "ID", id, "STRING", txtAllowDeducDescription.Text.Trim());
            auditmain.Add("ALLOWNCE", "IS_TAX", "STRING", "ID", id, "STRING", ddlTax.SelectedValue);
            auditmain.Add("ALLOWNCE", "GL_IDENTIFIER", "STRING", "ID", id, "STRING", txtAllowDeducGLDefaultIdentifier.Text.Trim().ToUpper());
            auditmain.Add("ALLOWNCE", "GROUPCODE", "STRING", "ID", id, "STRING", txtAllowDeducPayslipGruopCode.Text.Trim().ToUpper());
            auditmain.Add("ALLOWNCE", "RPTCODE", "STRING", "ID", id, "STRING", txtAllowDeducCustomReportGroupCode.Text.Trim().ToUpper());
            auditmain.Add("ALLOWNCE", "BACKALLOW", "STRING", "ID", id, "STRING", ddlAllowDeducBackPayAllowance.SelectedValue);
            auditmain.Add("ALLOWNCE", "IS_FUND", "STRING", "ID", id, "STRING", ddlAllowDeducCPF.SelectedValue);
            auditmain.Add("ALLOWNCE", "BFIELD", "STRING", "ID", id, "STRING", ddlAllowDeducBenefitInKind.SelectedValue);
            auditmain.Add("ALLOWNCE", "IS_GROSS_RATEPAY", "STRING", "ID", id, "STRING", ddlAllowDeducGRPFormula.SelectedValue);
            auditmain.Add("ALLOWNCE", "IS_GROSS", "STRING", "ID", id, "STRING", ddlAllowDeducGrosswage.SelectedValue);
            if (sEpayCusTORMENEX == "1")
            {
                auditmain.Add("ALLOWNCE", "DAYRATE_FMLR_CODE", "STRING", "ID", id, "STRING", ddlDailyRateFormulaCode.SelectedValue);
                auditmain.Add("ALLOWNCE", "CROSS_RATE", "STRING", "ID", id, "STRING", ddlCrossGrpFormula.SelectedValue);
                auditmain.Add("ALLOWNCE", "RATE", "STRING", "ID", id, "STRING", txtRate.Text);
                if (chkIsDeduction.Checked)
                {
                    auditmain.Add("ALLOWNCE", "IS_DEDUCTION", "STRING", "ID", id, "STRING", "T");
                }
                else
                {
                    auditmain.Add("ALLOWNCE", "IS_DEDUCTION", "STRING", "ID", id, "STRING", "F");
                }

                auditmain.Add("ALLOWNCE", "CALC_TYPE", "STRING", "ID", id, "STRING", ddlCalculationType.SelectedValue);
                auditmain.Add("ALLOWNCE", "RATE_TYPE", "STRING", "ID", id, "STRING", ddlRateType.SelectedValue);
                auditmain.Add("ALLOWNCE", "FACTOR_UNIT", "STRING", "ID", id, "STRING", txtFactorUnit.Text);
            }


            if (sCurrency == "MULTI")
            {
                auditmain.Add("ALLOWNCE", "MULTI_CURR", "STRING", "ID", id, "STRING", ddlCurrency.SelectedValue.Trim());
            }

            if (chkAllowDeducHourlyWage.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_HOURLY_WAGE", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_HOURLY_WAGE", "STRING", "ID", id, "STRING", "F");
            }

            if (chkAllowDeducCustom.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_CUSTOM", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_CUSTOM", "STRING", "ID", id, "STRING", "F");
            }

            if (chkAllowDeducGLItemsCredit.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_RECURRING", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_RECURRING", "STRING", "ID", id, "STRING", "F");
            }

            if (chkAllowDeducGRP.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_GRP", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_GRP", "STRING", "ID", id, "STRING", "F");
            }

            if (chkAllowDeducMSO.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_MSO", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_MSO", "STRING", "ID", id, "STRING", "F");
            }

            if (chkAllowDeducNonPayrollItem.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_NPITEM", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_NPITEM", "STRING", "ID", id, "STRING", "F");
            }

            if (chkAllowDeducNPL.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_NPL", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_NPL", "STRING", "ID", id, "STRING", "F");
            }

            if (chkAllowDeducNSP.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_NSP", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_NSP", "STRING", "ID", id, "STRING", "F");
            }

            if (chkAllowDeducNSPAllowRecover.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_SHIFT", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_SHIFT", "STRING", "ID", id, "STRING", "F");
            }

            if (chkAllowDeducOT.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_OT", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_OT", "STRING", "ID", id, "STRING", "F");
            }

            if (chkAllowDeducUnion.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_UNION", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_UNION", "STRING", "ID", id, "STRING", "F");
            }

            if (chkAllowDeduSDF.Checked)
            {
                auditmain.Add("ALLOWNCE", "IS_VOL", "STRING", "ID", id, "STRING", "T");
            }
            else
            {
                auditmain.Add("ALLOWNCE", "IS_VOL", "STRING", "ID", id, "STRING", "F");
            }

            if (sEpayCusTORMENEX == "1")
            {
                auditmain.Add("ALLOWNCE", "IS_PRORATE", "STRING", "ID", id, "STRING", "T");
            }

            // The record key is "code, id", for example "OT1, 42" for code OT1 with ID 42.
            auditmain.GenerateWD(userID, DateTime.Now, "", sPeriod, sCycle, "", txtAllowDeducCode.Text.Trim()+", "+id, "");
         
            auditmain = null;
        }

        /// <summary>
        /// Writes one DELETE entry for the code under epayrollUserID. The caller runs it after the
        /// commit, so a failed audit cannot undo the delete.
        /// </summary>
        private void AuditTrailDelete(string code)
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("ALLOWNCE", "ALLOW_CODE", code, "", this.epayrollUserID, DateTime.Now, "", "DELETE", "DELETE-ALLOWANCE/DEDUCTION", "", sPeriod, sCycle);
            auditmain = null;
        }

        #endregion

        #region buton and gv click event

        /// <summary>
        /// Picker-mode Enter handler. It passes the first visible row's code and description to
        /// client function SetValue through a startup script. With no rows it does nothing.
        /// </summary>
        protected void btnHiddenSearch_OnClick(object sender, EventArgs e)
        {
            if (gvAllowDeducCode.Rows.Count == 0)
            {
                return;
            }

            string id = ((IDictionary)this.gvAllowDeducCode.DataKeys[0].Values)["ALLOW_CODE"].ToString().Trim();
            string desc = ((IDictionary)this.gvAllowDeducCode.DataKeys[0].Values)["DESC"].ToString().Trim();
            // Only the code is HTML-decoded. Both values are then JavaScript-encoded so that
            // quotes cannot end the string literals in the script.
            id = HttpUtility.HtmlDecode(id);
            string script = "SetValue('" + HttpUtility.JavaScriptStringEncode(id) + "','" + HttpUtility.JavaScriptStringEncode(desc) + "');";


            // A startup script runs after the page's controls are rendered; the key means one such
            // block per response.
            ScriptManager.RegisterStartupScript(Page,
                                   typeof(GridView),
                                   "keyAllowClientBlock",
                                   script, true);

            pnlDetail.Visible = true;
            pnlEntry.Visible = false;
            txtAllowDeducCode.ReadOnly = false;
        }
        /// <summary>
        /// With empty search text, reloads the current page from the database and selects its first
        /// row. With text, filters only the cached grid page in memory by prefix, then loads the
        /// first match into the entry form. It does not call UserAccess afterwards.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {

                string param = txtSearchAllowance.Text.Trim();
                // On this postback searchparam is still empty and startcount is 1, so the reload
                // is the unfiltered first page.
                if (param == string.Empty)
                {
                    if (this.sQueryString == "1")
                        psize = 12;
                    else
                        psize = Convert.ToInt16(ddlPageSize.SelectedValue);

                    OpenDB();

                    gvAllowDeducCodeDataBind(this.year, param);
                 
                    CloseDB();

                    gvAllowDeducCode.SelectedIndex = 0;

                    gvAllowDeducCode.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";

                    // The footer counts the rows on the page shown, not the total number of
                    // matches.
                    lblFooter.Text = "Total " + gvAllowDeducCode.Rows.Count + " found.";
                }
                else
                {
                    // Only rows of the cached current page are searched, so codes on other pages
                    // are not found. Matching is by prefix ('{0}%'), unlike the contains match
                    // that SearchParam sends to the database: "OT" matches "OT1" but not "NOT".
                    if (this.ViewState["dtAlloDedu"] != null)
                    {
                        this.dtAllowDeducByCode = (DataTable)this.ViewState["dtAlloDedu"];

                        if (ddlSearchBy.SelectedValue == "D")
                        {
                            this.dv = new DataView(dtAllowDeducByCode);
                            // Single quotes are doubled so the RowFilter literal stays whole. DESC
                            // is bracketed because it is a keyword in filter expressions.
                            this.dv.RowFilter = string.Format("[DESC] LIKE '{0}%' ", param.Replace("'", "''"));
                            gvAllowDeducCode.DataSource = this.dv;
                            gvAllowDeducCode.DataBind();
                        }

                        else if (ddlSearchBy.SelectedValue == "C")
                        {
                            this.dv = new DataView(dtAllowDeducByCode);
                            this.dv.RowFilter = string.Format("ALLOW_CODE LIKE '{0}%'", param.Replace("'", "''"));
                            gvAllowDeducCode.DataSource = this.dv;
                            gvAllowDeducCode.DataBind();
                        }

                      
                        // Reads like "Total 25 Record of 3 found": 25 rows on the cached page, 3
                        // of them matching.
                        lblFooter.Text = "Total " + this.dtAllowDeducByCode.Rows.Count + " Record of " + gvAllowDeducCode.Rows.Count + " found.";
                    }
                    else
                    {

                        MsgBox.ErrPrompt(this.Page, "Allow/Deduc DataTable is empty.");
                        return;

                    }

                    // The first match is loaded into the hidden entry form and hfCode is set, so a
                    // later update without reselecting targets this code.
                    if (gvAllowDeducCode.Rows.Count > 0)
                    {
                        OpenDB();

                        this.code = Convert.ToString(gvAllowDeducCode.DataKeys[0].Values[0]);

                        hfCode.Value = string.Empty;

                        GetAllowanceByCode(this.code);

                        hfCode.Value = this.code;

                        // Clearing AddNew mode makes a following save take the update branch.
                        this.btnAddNew.CommandArgument = "";

                        CloseDB();
                    }
                }
            }
            catch (SqlException sql)
            {

                throw new Exception(sql.Message);
            }
            finally
            {
                // Runs whether or not the search succeeded: focus returns to the search box, and
                // its text is selected when it gains focus.
                ScriptManager1.SetFocus(this.txtSearchAllowance.ClientID);
                this.txtSearchAllowance.Attributes.Add("onfocusin", " select();");
            }
        }
        /// <summary>
        /// Clears the search text and runs Search, which counts again and binds the first page with
        /// no criteria.
        /// </summary>
        protected void btnShowAll_Click(object sender, EventArgs e)
        {

            this.txtSearchAllowance.Text = "";
            if (this.sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 12;

            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue); ;
            }
            OpenDB();
            Search();
            CloseDB();

            UserAccess();
        }
        /// <summary>
        /// Ignores an emptied box; otherwise it counts and binds the first page using the contains
        /// criteria from SearchParam.
        /// </summary>
        protected void txtSearchAllowance_TextChanged(object sender, EventArgs e)
        {
            if (this.txtSearchAllowance.Text == string.Empty)
                return;
            if (this.sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 12;

            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue); ;
            }
            OpenDB();
            Search();
            CloseDB();

            UserAccess();
        }

        /// <summary>
        /// Wraps every space-separated search word found in InputTxt in a highlight span, ignoring
        /// case. Words are regex-escaped so characters such as "." match literally. For example
        /// "basic pay" gives the pattern basic|pay, and "Basic Pay Adj" becomes spans around Basic
        /// and Pay. An empty search box gives an empty pattern, which matches at every position.
        /// </summary>
        public string Highlight(string InputTxt)
        {
            Regex RE = new Regex(string.Join("|", Array.ConvertAll(this.txtSearchAllowance.Text.ToString().Split(' '), Regex.Escape)).Trim(), RegexOptions.IgnoreCase);
            return RE.Replace(InputTxt, new MatchEvaluator(ReplaceKeyWords));
        }

        /// <summary>
        /// Match evaluator for Highlight; the matched text keeps its original case inside the span.
        /// </summary>
        public string ReplaceKeyWords(Match m)
        {
            return "<span class=highlight>" + m.Value + "</span>";
        }

        /// <summary>
        /// Hides columns by index. It uses the declared Columns collection when there is one,
        /// otherwise the header and row cells of the bound grid. Column 0 of the main grid is
        /// always hidden; column 1 is hidden outside picker mode. The popup grid loses columns 0, 8
        /// and 9, so reordering markup columns changes what disappears.
        /// </summary>
        private void HideSelectColumn()
        {

            //DDL  PopupDB
            if (gvAllowDeducCode.Columns.Count > 0)
            {
                gvAllowDeducCode.Columns[0].Visible = false;
            }
            else
            {
                // Cell-level hiding only affects rows already bound, so a grid rebound later in
                // the request shows those cells again.
                gvAllowDeducCode.HeaderRow.Cells[0].Visible = false;

                foreach (GridViewRow r in gvAllowDeducCode.Rows)
                {

                    r.Cells[0].Visible = false;

                }
            }

            //AP
            if (this.sQueryString != "1")
            {
                if (gvAllowDeducCode.Columns.Count > 0)
                {
                    gvAllowDeducCode.Columns[1].Visible = false;
                }
                else
                {
                    gvAllowDeducCode.HeaderRow.Cells[1].Visible = false;

                    foreach (GridViewRow r in gvAllowDeducCode.Rows)
                    {

                        r.Cells[1].Visible = false;

                    }
                }
            }



            //for popup datagrid
            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                gvAllowDeducPopup.Columns[0].Visible = false;
            }
            else
            {
                gvAllowDeducPopup.HeaderRow.Cells[0].Visible = false;

                foreach (GridViewRow r in gvAllowDeducPopup.Rows)
                {

                    r.Cells[0].Visible = false;

                }
            }

            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                gvAllowDeducPopup.Columns[8].Visible = false;
            }
            else
            {
                gvAllowDeducPopup.HeaderRow.Cells[8].Visible = false;

                foreach (GridViewRow r in gvAllowDeducPopup.Rows)
                {

                    r.Cells[8].Visible = false;

                }
            }

            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                gvAllowDeducPopup.Columns[9].Visible = false;
            }
            else
            {
                gvAllowDeducPopup.HeaderRow.Cells[9].Visible = false;

                foreach (GridViewRow r in gvAllowDeducPopup.Rows)
                {

                    r.Cells[9].Visible = false;

                }
            }



        }

        /// <summary>
        /// Fetches one page for the year using the field searchparam and the pstart..pend range
        /// from GetPage. It caches the page in ViewState["dtAlloDedu"], binds it, sets each row's
        /// flag checkboxes from that table, then selects the row whose code equals the code
        /// parameter. The parameter affects only selection; callers must set searchparam and psize
        /// first.
        /// </summary>
        private void gvAllowDeducCodeDataBind(int year, string code)
        {
            this.pnlSearch.Visible = true;
            GetPage();
            DataTable tbl = null;

            // On failure the error is shown and the grid keeps its previous rows. The caller still
            // owns closing the connection.
            if (!this.adtEmp.GetAllAllowDeducCode(ref DbConn, ref tbl, year, searchparam, pstart, pend))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            if (tbl != null)
            {
                // The cache holds just this page; btnSearch_Click and GetAllowanceByCode read it
                // later.
                this.ViewState["dtAlloDedu"] = tbl;
            }

            if (tbl == null)
            {
                this.gvAllowDeducCode.DataSource = null;
                this.gvAllowDeducCode.DataBind();
            }
            else
                if (tbl.Rows.Count < 0)
                {
                    this.gvAllowDeducCode.DataSource = null;
                    this.gvAllowDeducCode.DataBind();

                }
                else
                {
                    this.dv = new DataView(tbl);

                    this.gvAllowDeducCode.DataSource = this.dv;

                    this.gvAllowDeducCode.DataBind();
                }


            string sIsOT = string.Empty;
            string sIsNSP = string.Empty;
            string sIsNPPaidLeave = string.Empty;
            string sIsNSPAllowRecoverable = string.Empty;
            string sIsGRP = string.Empty;
            string sIsMSO = string.Empty;
            string sIsUnion = string.Empty;
            string sIsVSD = string.Empty;
            string sIsDeduction = string.Empty;
            DataRow[] drs;

            // Every bound row gets its flags from the table row with the same code, so rows and
            // table stay paired by key, not by position.
            for (int i = 0; i < gvAllowDeducCode.Rows.Count; ++i)
            {
                // The key is trimmed and upper-cased. DataTable.Select compares case-insensitively
                // by default, so the row is still found.
                string DY_CODE = gvAllowDeducCode.DataKeys[i]["ALLOW_CODE"].ToString().Trim().ToUpper();

                object isFormula = gvAllowDeducCode.DataKeys[i]["IS_FORMULA"];

                object IsProrate = gvAllowDeducCode.DataKeys[i]["IS_PRORATE"];

                if (isFormula != null)
                {
                    string sIsFormula = isFormula.ToString();
                    // Picker-mode colouring of cell 4: SkyBlue marks formula codes, then Yellow
                    // marks prorate codes, so a code that is both ends up Yellow.
                    if ((sQueryString == "1") && (sIsFormula == "T"))
                    {
                        gvAllowDeducCode.Rows[i].Cells[4].BackColor = System.Drawing.Color.SkyBlue;
                        gvAllowDeducCode.Rows[i].Cells[4].ToolTip = "Formula Code.";
                    }
                }

                if (IsProrate != null)
                {
                    string sIsProrate = IsProrate.ToString();
                    if ((sQueryString == "1") && (sIsProrate == "T"))
                    {
                        gvAllowDeducCode.Rows[i].Cells[4].BackColor = System.Drawing.Color.Yellow;
                        gvAllowDeducCode.Rows[i].Cells[4].ToolTip = "Prorate Code.";
                    }
                }


                // Pairings follow the FindControl IDs, not the variable names: chkSDF from IS_VOL,
                // chkOT from IS_OT, chkNSP from IS_NSP, chkNspAllowRecoverable from IS_SHIFT,
                // chkNPL from IS_NPL, chkGRP from IS_GRP, chkMSO from IS_MSO, chkUnion from
                // IS_UNION, and chkIsDeduction from IS_DEDUCTION.
                CheckBox chkOT = (CheckBox)gvAllowDeducCode.Rows[i].FindControl("chkSDF");
                CheckBox chkNSP = (CheckBox)gvAllowDeducCode.Rows[i].FindControl("chkOT");
                CheckBox chkNPL = (CheckBox)gvAllowDeducCode.Rows[i].FindControl("chkNSP");
                CheckBox chkNspAllowRecoverable = (CheckBox)gvAllowDeducCode.Rows[i].FindControl("chkNspAllowRecoverable");
                CheckBox chkGRP = (CheckBox)gvAllowDeducCode.Rows[i].FindControl("chkNPL");
                CheckBox chkMSO = (CheckBox)gvAllowDeducCode.Rows[i].FindControl("chkGRP");
                CheckBox chkUnion = (CheckBox)gvAllowDeducCode.Rows[i].FindControl("chkMSO");
                CheckBox chkSDF = (CheckBox)gvAllowDeducCode.Rows[i].FindControl("chkUnion");
                CheckBox chkIsDeduction = (CheckBox)gvAllowDeducCode.Rows[i].FindControl("chkIsDeduction");

                // Quotes in the code are doubled for the filter. The grid was bound from this
                // table, so every row's code has at least one match and drs[0] exists.
                drs = tbl.Select(string.Format("ALLOW_CODE = '{0}'", DY_CODE.Replace("'", "''")));

                // Any value but "T", whether "F", blank or DBNull, leaves the box unchecked.
                sIsOT = drs[0]["IS_VOL"].ToString().Trim(); ;
                if (!String.IsNullOrEmpty(sIsOT))
                {
                    if (sIsOT == "T")
                        chkOT.Checked = true;
                    else
                        chkOT.Checked = false;
                }
                else
                {
                    chkOT.Checked = false;
                }

                sIsNSP = drs[0]["IS_OT"].ToString().Trim(); ;
                if (!String.IsNullOrEmpty(sIsNSP))
                {
                    if (sIsNSP == "T")
                        chkNSP.Checked = true;
                    else
                        chkNSP.Checked = false;
                }
                else
                {
                    chkNSP.Checked = false;
                }

                sIsDeduction = drs[0]["IS_DEDUCTION"].ToString().Trim(); ;
                if (!String.IsNullOrEmpty(sIsDeduction))
                {
                    if (sIsDeduction == "T")
                        chkIsDeduction.Checked = true;
                    else
                        chkIsDeduction.Checked = false;
                }
                else
                {
                    chkIsDeduction.Checked = false;
                }

                sIsNPPaidLeave = drs[0]["IS_NSP"].ToString().Trim(); ;
                if (!String.IsNullOrEmpty(sIsNPPaidLeave))
                {
                    if (sIsNPPaidLeave == "T")
                        chkNPL.Checked = true;
                    else
                        chkNPL.Checked = false;
                }
                else
                {
                    chkNPL.Checked = false;
                }

                sIsNSPAllowRecoverable = drs[0]["IS_SHIFT"].ToString().Trim(); ;
                if (!String.IsNullOrEmpty(sIsNSPAllowRecoverable))
                {
                    if (sIsNSPAllowRecoverable == "T")
                        chkNspAllowRecoverable.Checked = true;
                    else
                        chkNspAllowRecoverable.Checked = false;
                }
                else
                {
                    chkNspAllowRecoverable.Checked = false;
                }

                sIsGRP = drs[0]["IS_NPL"].ToString().Trim(); ;
                if (!String.IsNullOrEmpty(sIsGRP))
                {
                    if (sIsGRP == "T")
                        chkGRP.Checked = true;
                    else
                        chkGRP.Checked = false;
                }
                else
                {
                    chkGRP.Checked = false;
                }

                sIsMSO = drs[0]["IS_GRP"].ToString().Trim(); ;
                if (!String.IsNullOrEmpty(sIsMSO))
                {
                    if (sIsMSO == "T")
                        chkMSO.Checked = true;
                    else
                        chkMSO.Checked = false;
                }
                else
                {
                    chkMSO.Checked = false;
                }

                sIsUnion = drs[0]["IS_MSO"].ToString().Trim();
                if (!String.IsNullOrEmpty(sIsUnion))
                {
                    if (sIsUnion == "T")
                        chkUnion.Checked = true;
                    else
                        chkUnion.Checked = false;
                }
                else
                {
                    chkUnion.Checked = false;
                }

                sIsVSD = drs[0]["IS_UNION"].ToString().Trim(); ;
                if (!String.IsNullOrEmpty(sIsVSD))
                {
                    if (sIsVSD == "T")
                        chkSDF.Checked = true;
                    else
                        chkSDF.Checked = false;
                }
                else
                {
                    chkSDF.Checked = false;
                }

                Button imgSelect = (Button)gvAllowDeducCode.Rows[i].FindControl("imgSelectToDDL");

              
            }

            // Selects the first row whose code equals the requested one, ignoring case, and styles
            // it as the selected row.
            if (!string.IsNullOrEmpty(code))
            {
                for (int i = 0; i < gvAllowDeducCode.Rows.Count; i++)
                {
                    string VACode = this.gvAllowDeducCode.DataKeys[i]["ALLOW_CODE"].ToString().Trim().ToUpper();

                    if (VACode == code.ToUpper())
                    {
                        this.gvAllowDeducCode.SelectedIndex = i;

                        this.gvAllowDeducCode.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the entry form from one ALLOWNCE row. It uses the cached grid page when one
        /// exists, otherwise it queries by code and year. A dropdown value missing from its list
        /// falls back to blank; the benefit dropdown tries "NONE" first. If the code is not in the
        /// cached page, Select returns no rows, indexing [0] throws, and the catch reports it
        /// through ErrCatch with the form unchanged.
        /// </summary>
        private void GetAllowanceByCode(string code)
        {
            this.dtAllowDeducByCode = new DataTable();
            DataRow[] drSelectedAllow = null;
            try
            {

                if (this.ViewState["dtAlloDedu"] != null)
                {
                    this.dt = (DataTable)this.ViewState["dtAlloDedu"];
                    // The cache covers only the current grid page, so a code from another page is
                    // not found here.
                    drSelectedAllow = dt.Select("ALLOW_CODE='" + code.Trim() + "'");

                }
                else
                {
                    // Without a cache, the row is fetched into DbConn.dbDataSet as table
                    // "dtALLOWANCE_BYCODE"; the connection must already be open.
                    if (!this.adtEmp.GetAllowDeducByCodeAndYear(ref DbConn, "dtALLOWANCE_BYCODE", code, year))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    this.dtAllowDeducByCode = DbConn.dbDataSet.Tables["dtALLOWANCE_BYCODE"];
                    drSelectedAllow = dtAllowDeducByCode.Select("ALLOW_CODE='" + code.Trim() + "'");
                }


                if (drSelectedAllow != null)
                {
                    txtAllowDeducCode.Text = drSelectedAllow[0]["ALLOW_CODE"].ToString().Trim();
                    txtAllowDeducDescription.Text = drSelectedAllow[0]["DESC"].ToString().Trim();

                    string StrTax = drSelectedAllow[0]["IS_TAX"].ToString().Trim();

                    // Assigning a SelectedValue that is not in the list would throw, so each value
                    // is checked with FindByValue first.
                    if (this.ddlTax.Items.FindByValue(StrTax) != null)
                        this.ddlTax.SelectedValue = StrTax;
                    else
                        this.ddlTax.SelectedValue = "";

                    txtAllowDeducGLDefaultIdentifier.Text = drSelectedAllow[0]["GL_IDENTIFIER"].ToString().Trim();
                    txtAllowDeducPayslipGruopCode.Text = drSelectedAllow[0]["GROUPCODE"].ToString().Trim();
                    txtAllowDeducCustomReportGroupCode.Text = drSelectedAllow[0]["RPTCODE"].ToString().Trim();

                    // BACKALLOW is HTML-decoded before it is matched against the dropdown values.
                    string StrBkAllo = System.Web.HttpUtility.HtmlDecode(drSelectedAllow[0]["BACKALLOW"].ToString().Trim());

                    if (this.ddlAllowDeducBackPayAllowance.Items.FindByValue(StrBkAllo) != null)
                        this.ddlAllowDeducBackPayAllowance.SelectedValue = StrBkAllo;
                    else
                        this.ddlAllowDeducBackPayAllowance.SelectedValue = "";

                    string StrIsFund = drSelectedAllow[0]["IS_FUND"].ToString().Trim();

                    if (this.ddlAllowDeducCPF.Items.FindByValue(StrIsFund) != null)
                        this.ddlAllowDeducCPF.SelectedValue = StrIsFund;
                    else
                        this.ddlAllowDeducCPF.SelectedValue = "";

                    string StrBFied = drSelectedAllow[0]["BFIELD"].ToString().Trim();

                    // Fallback chain: the stored value, then "NONE", then blank.
                    if (this.ddlAllowDeducBenefitInKind.Items.FindByValue(StrBFied) != null)
                        this.ddlAllowDeducBenefitInKind.SelectedValue = StrBFied;
                    else if (this.ddlAllowDeducBenefitInKind.Items.FindByValue("NONE") != null)
                        this.ddlAllowDeducBenefitInKind.SelectedValue = "NONE";
                    else
                        this.ddlAllowDeducBenefitInKind.SelectedValue = "";

                    string StrGrpFormula = drSelectedAllow[0]["IS_GROSS_RATEPAY"].ToString().Trim();

                    if (this.ddlAllowDeducGRPFormula.Items.FindByValue(StrGrpFormula) != null)
                        this.ddlAllowDeducGRPFormula.SelectedValue = StrGrpFormula;
                    else
                        this.ddlAllowDeducGRPFormula.SelectedValue = "";

                    // MULTI_CURR is read only in multi-currency mode; otherwise the dropdown keeps
                    // the blank that Page_Load set.
                    if (sCurrency == "MULTI")
                    {
                        string StrCurr = drSelectedAllow[0]["MULTI_CURR"].ToString().Trim();
                        if (this.ddlCurrency.Items.FindByValue(StrCurr) != null)
                            this.ddlCurrency.SelectedValue = StrCurr;
                        else
                            this.ddlCurrency.SelectedValue = "";
                    }

                    string StrGross = drSelectedAllow[0]["IS_GROSS"].ToString().Trim();

                    if (this.ddlAllowDeducGrosswage.Items.FindByValue(StrGross) != null)
                        this.ddlAllowDeducGrosswage.SelectedValue = StrGross;
                    else
                    {
                        // A missing gross-wage value adds a blank item at the top. Items persist
                        // in ViewState, so each such load adds another blank item.
                        this.ddlAllowDeducGrosswage.Items.Insert(0, new ListItem("", ""));
                        this.ddlAllowDeducGrosswage.SelectedValue = "";
                    }

                    // Custom-only fields are loaded only when the custom flag is "1", matching
                    // what the save methods write.
                    if (sEpayCusTORMENEX == "1")
                    {
                        string StrDyFormula = drSelectedAllow[0]["CROSS_RATE"].ToString().Trim();

                        if (this.ddlCrossGrpFormula.Items.FindByValue(StrDyFormula) != null)
                            this.ddlCrossGrpFormula.SelectedValue = StrDyFormula;
                        else
                            this.ddlCrossGrpFormula.SelectedValue = "";

                        // The rate text is shown as the query returned it, and an exact "0" leaves
                        // the box empty.
                        string StrRate = drSelectedAllow[0]["RATE"].ToString().Trim();
                        if (!string.IsNullOrEmpty(StrRate))
                        {
                            StrRate = string.Format("{0:n2}", StrRate);
                            this.txtRate.Text = StrRate;
                        }
                        else
                            this.txtRate.Text = "";

                        if (StrRate == "0")
                        {
                            txtRate.Text = string.Empty;
                        }

                        // Unlike the other flags this value is not trimmed; only "T" checks the
                        // box.
                        string isDeduction = drSelectedAllow[0]["IS_DEDUCTION"].ToString();
                        if (string.IsNullOrEmpty(isDeduction))
                        {
                            chkIsDeduction.Checked = false;
                        }
                        else
                            if (isDeduction == "T")
                            {
                                this.chkIsDeduction.Checked = true;
                            }
                            else
                            {
                                chkIsDeduction.Checked = false;
                            }

                        // Formula Code
                        string StrDailyFormulaCode = drSelectedAllow[0]["DAYRATE_FMLR_CODE"].ToString().Trim();
                        if (ddlDailyRateFormulaCode.Items.FindByValue(StrDailyFormulaCode) != null)
                            this.ddlDailyRateFormulaCode.SelectedValue = StrDailyFormulaCode;
                        else
                            this.ddlDailyRateFormulaCode.SelectedValue = "";

                        // Calc Type
                        string StrCalType = drSelectedAllow[0]["CALC_TYPE"].ToString().Trim();
                        if (this.ddlCalculationType.Items.FindByValue(StrCalType) != null)
                            this.ddlCalculationType.SelectedValue = StrCalType;
                        else
                            this.ddlCalculationType.SelectedValue = "";

                        // Rate Type
                        string StrRateType = drSelectedAllow[0]["RATE_TYPE"].ToString().Trim();
                        if (this.ddlRateType.Items.FindByValue(StrRateType) != null)
                            this.ddlRateType.SelectedValue = StrRateType;
                        else
                            this.ddlRateType.SelectedValue = "";

                        // Unit
                        txtFactorUnit.Text = drSelectedAllow[0]["FACTOR_UNIT"].ToString().Trim();


                    }

                    // Common flags: exactly "T" after trimming checks the box, and anything else
                    // clears it.
                    if (drSelectedAllow[0]["IS_CUSTOM"].ToString().Trim() == "T")
                        this.chkAllowDeducCustom.Checked = true;
                    else
                        this.chkAllowDeducCustom.Checked = false;

                    if (drSelectedAllow[0]["IS_RECURRING"].ToString().Trim() == "T")
                        this.chkAllowDeducGLItemsCredit.Checked = true;
                    else
                        this.chkAllowDeducGLItemsCredit.Checked = false;

                    if (drSelectedAllow[0]["IS_GRP"].ToString().Trim() == "T")
                        this.chkAllowDeducGRP.Checked = true;
                    else
                        this.chkAllowDeducGRP.Checked = false;

                    if (drSelectedAllow[0]["IS_MSO"].ToString().Trim() == "T")
                        this.chkAllowDeducMSO.Checked = true;
                    else
                        this.chkAllowDeducMSO.Checked = false;

                    if (drSelectedAllow[0]["IS_NPITEM"].ToString().Trim() == "T")
                        this.chkAllowDeducNonPayrollItem.Checked = true;
                    else
                        this.chkAllowDeducNonPayrollItem.Checked = false;

                    if (drSelectedAllow[0]["IS_NPL"].ToString().Trim() == "T")
                        this.chkAllowDeducNPL.Checked = true;
                    else
                        this.chkAllowDeducNPL.Checked = false;

                    if (drSelectedAllow[0]["IS_NSP"].ToString().Trim() == "T")
                        this.chkAllowDeducNSP.Checked = true;
                    else
                        this.chkAllowDeducNSP.Checked = false;

                    if (drSelectedAllow[0]["IS_SHIFT"].ToString().Trim() == "T")
                        this.chkAllowDeducNSPAllowRecover.Checked = true;
                    else
                        this.chkAllowDeducNSPAllowRecover.Checked = false;

                    if (drSelectedAllow[0]["IS_OT"].ToString().Trim() == "T")
                        this.chkAllowDeducOT.Checked = true;
                    else
                        this.chkAllowDeducOT.Checked = false;

                    if (drSelectedAllow[0]["IS_UNION"].ToString().Trim() == "T")
                        this.chkAllowDeducUnion.Checked = true;
                    else
                        this.chkAllowDeducUnion.Checked = false;

                    if (drSelectedAllow[0]["IS_VOL"].ToString().Trim() == "T")
                        this.chkAllowDeduSDF.Checked = true;
                    else
                        this.chkAllowDeduSDF.Checked = false;

                    if (drSelectedAllow[0]["IS_HOURLY_WAGE"].ToString().Trim() == "T")
                        this.chkAllowDeducHourlyWage.Checked = true;
                    else
                        this.chkAllowDeducHourlyWage.Checked = false;
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
            }
        }

        /// <summary>
        /// Fills the lookup dropdowns on first load, with the connection open, and then puts a
        /// blank option at the top of each. GetAllowanceByCode's blank fallback relies on those
        /// blanks. The GRP formula, cross-rate and daily-rate lists get the same source arguments
        /// (Code, Category DAI, IsActive 1). The back-pay list draws from Allownce for the payroll
        /// year. The custom and currency lists are filled only under their flags, so Page_Load must
        /// read the tokens first.
        /// </summary>
        private void dropDownDatabinding()
        {

            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlAllowDeducGRPFormula, "Code", "Code", "Desc", "Category", "DAI", "IsActive", "1", true);

            if (sCurrency == "MULTI")
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCurrency, "Code", "Code", "Desc", "Category", "CUR", "IsActive", "1", true);
            }
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlAllowDeducBackPayAllowance, "Allownce", "ALLOW_CODE", "DESC", "YEAR", year.ToString(), null, null, true);
            if (sEpayCusTORMENEX == "1")
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCrossGrpFormula, "Code", "Code", "Desc", "Category", "DAI", "IsActive", "1", true);
                // Blank options are inserted after filling, so they land at index 0.
                ddlCrossGrpFormula.Items.Insert(0, new ListItem("", ""));

                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlDailyRateFormulaCode, "Code", "Code", "Desc", "Category", "DAI", "IsActive", "1", true);
                ddlDailyRateFormulaCode.Items.Insert(0, new ListItem("", ""));
            }

            ddlAllowDeducGRPFormula.Items.Insert(0, new ListItem("", ""));

            if (sCurrency == "MULTI")
            {
                ddlCurrency.Items.Insert(0, new ListItem("", ""));
            }

            ddlAllowDeducBackPayAllowance.Items.Insert(0, new ListItem("", ""));
        }

        #endregion

        #region Private Methods

        private void SetNull()
        {
        }

        /// <summary>
        /// Resets the entry form to defaults for a new record: blank text, CPF "N", benefit "NONE",
        /// gross wage "A" and GRP formula "99" where those items exist, calculation type on its
        /// second item, and flags unchecked. The currency, cross-rate and daily-rate dropdowns, the
        /// factor unit and the hourly-wage box are not reset, so they keep the previous record's
        /// values.
        /// </summary>
        private void Clear()
        {
            this.txtAllowDeducCode.Focus();
            this.txtAllowDeducCode.Enabled = true;
            this.txtAllowDeducCode.Text = string.Empty;
            this.txtAllowDeducCustomReportGroupCode.Text = string.Empty;
            this.txtAllowDeducDescription.Text = string.Empty;
            this.txtAllowDeducGLDefaultIdentifier.Text = string.Empty;
            this.txtAllowDeducPayslipGruopCode.Text = string.Empty;
            this.ddlTax.SelectedValue = "";
            this.txtRate.Text = "";

            this.ddlAllowDeducBackPayAllowance.SelectedValue = "";
            if (this.ddlAllowDeducBenefitInKind.Items.FindByValue("NONE") != null)
                this.ddlAllowDeducBenefitInKind.SelectedValue = "NONE";
            if (this.ddlAllowDeducCPF.Items.FindByValue("N") != null)
                this.ddlAllowDeducCPF.SelectedValue = "N";

            if (this.ddlAllowDeducGrosswage.Items.FindByValue("A") != null)
                this.ddlAllowDeducGrosswage.SelectedValue = "A";


            if (this.ddlAllowDeducGRPFormula.Items.FindByValue("99") != null)
                this.ddlAllowDeducGRPFormula.SelectedValue = "99";

            this.ddlRateType.SelectedValue = "";
            // Index 1 is the second item, not the blank one.
            this.ddlCalculationType.SelectedIndex = 1;
            this.chkAllowDeducCustom.Checked = false;
            this.chkAllowDeducGLItemsCredit.Checked = false;
            this.chkAllowDeducGRP.Checked = false;
            this.chkAllowDeducMSO.Checked = false;
            this.chkAllowDeducNonPayrollItem.Checked = false;
            this.chkAllowDeducNPL.Checked = false;
            this.chkAllowDeducNSP.Checked = false;
            this.chkAllowDeducNSPAllowRecover.Checked = false;
            this.chkAllowDeducOT.Checked = false;
            this.chkAllowDeducUnion.Checked = false;
            this.chkAllowDeduSDF.Checked = false;
            this.chkIsDeduction.Checked = false;
        }

        /// <summary>
        /// Builds the column-to-value map shared by the ALLOWNCE insert and update. The insert adds
        /// YEAR and ALLOW_CODE to it, while the update finds the row through a separate key
        /// dictionary. Outside MULTI mode, MULTI_CURR is sent as DBNull, so saving clears any
        /// stored currency. When adding a column, keep AuditTrailInsert, AuditTrailUpdate and
        /// GetAllowanceByCode in step.
        /// </summary>
        protected Dictionary<string, object> AllowDeducDictionary()
        {
            Dictionary<string, object> htTrans = new Dictionary<string, object>();

            htTrans.Add("DESC", this.txtAllowDeducDescription.Text.Trim());
            htTrans.Add("IS_TAX", this.ddlTax.SelectedValue);
            // Code-like text fields are stored upper-cased, so "gl01" is saved as "GL01".
            htTrans.Add("GL_IDENTIFIER", this.txtAllowDeducGLDefaultIdentifier.Text.Trim().ToUpper()); // With Upper Case
            htTrans.Add("GROUPCODE", this.txtAllowDeducPayslipGruopCode.Text.Trim().ToUpper()); // With Upper Case
            htTrans.Add("RPTCODE", this.txtAllowDeducCustomReportGroupCode.Text.Trim().ToUpper()); // With Upper Case
            htTrans.Add("BACKALLOW", this.ddlAllowDeducBackPayAllowance.SelectedValue); // dropdownlist - allowance/deduction
            htTrans.Add("IS_FUND", this.ddlAllowDeducCPF.SelectedValue); // dropdownlist - N
            htTrans.Add("BFIELD", this.ddlAllowDeducBenefitInKind.SelectedValue); // dropdownlist - NONE
            htTrans.Add("IS_GROSS_RATEPAY", this.ddlAllowDeducGRPFormula.SelectedValue); // dropdownlist
            htTrans.Add("IS_GROSS", this.ddlAllowDeducGrosswage.SelectedValue); // dropdownlist - A

            if (sEpayCusTORMENEX == "1")
            {
                htTrans.Add("CROSS_RATE", this.ddlCrossGrpFormula.SelectedValue);
                htTrans.Add("RATE", this.txtRate.Text);
                if (this.chkIsDeduction.Checked)
                {
                    htTrans.Add("IS_DEDUCTION", "T");
                }
                else
                {
                    htTrans.Add("IS_DEDUCTION", "F");
                }


                // Formula Code
                htTrans.Add("DAYRATE_FMLR_CODE", this.ddlDailyRateFormulaCode.SelectedValue);

                // Calc Type
                htTrans.Add("CALC_TYPE", this.ddlCalculationType.SelectedValue);

                // Rate Type
                htTrans.Add("RATE_TYPE", this.ddlRateType.SelectedValue);

                // Factor Unit
                htTrans.Add("FACTOR_UNIT", this.txtFactorUnit.Text);
            }


            if (sCurrency == "MULTI")
            {
                htTrans.Add("MULTI_CURR", this.ddlCurrency.SelectedValue.Trim());
            }
            else
            {
                htTrans.Add("MULTI_CURR", DBNull.Value);
            }
            if (this.chkAllowDeducHourlyWage.Checked)
            {
                htTrans.Add("IS_HOURLY_WAGE", "T");
            }
            else
            {
                htTrans.Add("IS_HOURLY_WAGE", "F");
            }


            if (this.chkAllowDeducCustom.Checked)
            {
                htTrans.Add("IS_CUSTOM", "T");
            }
            else
            {
                htTrans.Add("IS_CUSTOM", "F");
            }

            if (this.chkAllowDeducGLItemsCredit.Checked)
            {
                htTrans.Add("IS_RECURRING", "T");
            }
            else
            {
                htTrans.Add("IS_RECURRING", "F");
            }

            if (this.chkAllowDeducGRP.Checked)
            {
                htTrans.Add("IS_GRP", "T");
            }
            else
            {
                htTrans.Add("IS_GRP", "F");
            }

            if (this.chkAllowDeducMSO.Checked)
            {
                htTrans.Add("IS_MSO", "T");
            }
            else
            {
                htTrans.Add("IS_MSO", "F");
            }

            if (this.chkAllowDeducNonPayrollItem.Checked)
            {
                htTrans.Add("IS_NPITEM", "T");
            }
            else
            {
                htTrans.Add("IS_NPITEM", "F");
            }

            if (this.chkAllowDeducNPL.Checked)
            {
                htTrans.Add("IS_NPL", "T");
            }
            else
            {
                htTrans.Add("IS_NPL", "F");
            }

            if (this.chkAllowDeducNSP.Checked)
            {
                htTrans.Add("IS_NSP", "T");
            }
            else
            {
                htTrans.Add("IS_NSP", "F");
            }

            if (this.chkAllowDeducNSPAllowRecover.Checked)
            {
                htTrans.Add("IS_SHIFT", "T");
            }
            else
            {
                htTrans.Add("IS_SHIFT", "F");
            }

            if (this.chkAllowDeducOT.Checked)
            {
                htTrans.Add("IS_OT", "T");
            }
            else
            {
                htTrans.Add("IS_OT", "F");
            }

            if (this.chkAllowDeducUnion.Checked)
            {
                htTrans.Add("IS_UNION", "T");
            }
            else
            {
                htTrans.Add("IS_UNION", "F");
            }

            if (this.chkAllowDeduSDF.Checked)
            {
                htTrans.Add("IS_VOL", "T");
            }
            else
            {
                htTrans.Add("IS_VOL", "F");
            }

            // With the custom flag every saved code is marked as prorate, the same flag that
            // colours codes yellow in the grids.
            if (sEpayCusTORMENEX == "1")
            {
                htTrans.Add("IS_PRORATE", "T");
            }

            return htTrans;
        }


        #endregion

        #region Button/ImageButton Event Handler

        /// <summary>
        /// Returns from the entry form to the list. While editing (CommandArgument empty) the page
        /// chosen in ddlPages is kept; after AddNew the list restarts at page 1. AddNew mode is
        /// cleared either way.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (btnAddNew.CommandArgument == "")
            {
                // ddlPages is 0-based and startcount 1-based, so index 2 means page 3.
                startcount = ddlPages.SelectedIndex + 1;
            }

            pnlDetail.Visible = true;
            pnlEntry.Visible = false;

            txtAllowDeducCode.ReadOnly = false;
            OpenDB();
            if (this.sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 12;

            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue); ;
            }
            Search();
            CloseDB();
            this.btnAddNew.CommandArgument = "";
            UserAccess();
        }
        /// <summary>
        /// Saves the entry form, then returns to the list. CommandArgument "AddNew" inserts;
        /// anything else updates the code in hfCode, or the first grid key when hfCode is empty.
        /// For an insert, existence flags and next IDs are gathered before the transaction and a
        /// duplicate code for the year is rejected. Every failing step shows a message, rolls back,
        /// closes the connection and returns.
        /// </summary>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            bool isExist = false;
            OpenDB();


            if (this.btnAddNew.CommandArgument == "AddNew")
            {
                // These flags are read later by the insert helpers, which insert when the flag is
                // true and update otherwise.
                CheckCodeFormulaCode = DbConn.ChkPrim(txtAllowDeducCode.Text.Trim(), "", true, "FORMULACODE", "CODE");
                CheckReportCode = DbConn.ChkPrim(txtAllowDeducCode.Text.Trim(), "", true, "REPORTCODE_M", "CODE");
                CheckImportTrxDt = DbConn.ChkPrim(txtAllowDeducCode.Text.Trim(), "", true, "IMPORTTRXDT", "PAYCODE");

                if (sEpayCusTORMENEX == "1")
                {
                    this.bCheckProrateCode = this.DbConn.ChkPrim(this.txtAllowDeducCode.Text.Trim(), "", true, "PPARA_PR", "PRORATE_CODE");
                }


                // The next IDs are fetched before the transaction begins; on failure the handler
                // rolls back, closes and stops.
                bResultGetVAID = adtSetup.GetFormulaCodeVAID(ref DbConn, true, ref sVAID);
                if (!bResultGetVAID)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return;
                }

                bResultGetID = adtSetup.GetReportCodeID(ref DbConn, true, ref sID);
                if (!bResultGetID)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return;
                }

                // isExist becomes true when ALLOWNCE already holds this code for the year.
                if (!this.adtEmpGlobal.CheckHasRecord(ref DbConn, true, ref isExist, "ALLOWNCE", "ALLOW_CODE", "YEAR", this.txtAllowDeducCode.Text, year.ToString()))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (!isExist)
                {
                    try
                    {
                        Dictionary<string, object> htTrans = AllowDeducDictionary();

                        // The year is read again from LoginToken; it is the same value Page_Load
                        // set.
                        year = ConvertUtil.ConvertObjToInt(((LoginToken)Session["LoginToken"]).Year);
                        htTrans.Add("YEAR", this.year);
                        htTrans.Add("ALLOW_CODE", this.txtAllowDeducCode.Text.Trim());
                        this.code = this.txtAllowDeducCode.Text.Trim();

                        // The audit entry is queued before TransBegin.
                        AuditTrailInsert();

                        // From here all the writes share one transaction, so a failed setup-row
                        // write also undoes the ALLOWNCE row.
                        DbConn.TransBegin();

                        bool result = this.adtEmp.InsertAllowDeducCodeTable(ref DbConn, true, htTrans);
                        if (!result)
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            this.DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        result = InsertFormulaCode();
                        if (!result)
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            this.DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        result = InsertReportCode();
                        if (!result)
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            this.DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        // Only inserts add import-template and prorate rows; the update path
                        // refreshes the import template only.
                        if (sEpayCusTORMENEX == "1")
                        {
                            result = InsertImportTrxDt();
                            if (!result)
                            {
                                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                                this.DbConn.TransRollback();
                                CloseDB();
                                return;
                            }

                            result = InsertProrateAllowance();
                            if (!result)
                            {
                                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                this.DbConn.TransRollback();
                                CloseDB();
                                return;
                            }
                        }

                        DbConn.TransCommit();


                        if (!result)
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            this.DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        {
                            this.lblMessageAllowDeduc.Text = "SAVE SUCCESSFUL.";
                            MsgBox.SaveSuccess(this.Page);
                            // Leaves insert mode, so the next save from this page updates.
                            this.btnAddNew.CommandArgument = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.ErrPrompt(this.Page, ex.Message);
                    }
                }
                else if (isExist)
                {
                    // A duplicate is reported, but the code below still returns to the list and
                    // rebinds it.
                    lblErrorMessageAllowDeduc.Text = "DUPLICATE ALLOWANCE CODE";
                    MsgBox.ErrPrompt(this.Page, this.lblErrorMessageAllowDeduc.Text);
                }
            }
            else
            {
                try
                {
                    // hfCode is set by imgSelect or btnSearch_Click; when it is empty the first
                    // grid key is used.
                    if (hfCode.Value == string.Empty)
                    {
                        this.code = (string)gvAllowDeducCode.DataKeys[0].Values[0];
                    }
                    else
                    {
                        this.code = hfCode.Value;
                    }

                    // The update finds the row by code and the current payroll year.
                    Dictionary<string, object> findHt = new Dictionary<string, object>();
                    findHt.Add("ALLOW_CODE", code);
                    findHt.Add("YEAR", year);

                    // The dictionary is built before AuditTrailUpdate, which may change the rate
                    // box to "0".
                    Dictionary<string, object> htTrans = AllowDeducDictionary();

                    DbConn.TransBegin();

                    // On this path the ChkPrim flags stay false, so each helper below takes its
                    // update branch.
                    AuditTrailUpdate();

                    bool result = this.adtEmp.UpdateAllowDeducCodeTable(ref DbConn, true, htTrans, findHt);

                    if (!result)
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        this.DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    result = InsertFormulaCode();
                    if (!result)
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        this.DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    result = InsertReportCode();
                    if (!result)
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        this.DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    if (sEpayCusTORMENEX == "1")
                    {
                        result = InsertImportTrxDt();
                        if (!result)
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            this.DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                    }

                    DbConn.TransCommit();

                    if (!result)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        this.DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    MsgBox.UpdateSuccess(this.Page);
                    this.lblMessageAllowDeduc.Text = "UPDATE SUCCESSFUL.";
                    MsgBox.UpdateSuccess(this.Page);
                }
                catch (Exception ex)
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    // Any exception during the update rolls the transaction back and leaves the
                    // entry form open.
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }

            // The count is cleared so that Search counts again after the insert or update.
            ViewState["rowcount"] = null;
            pnlDetail.Visible = true;
            pnlEntry.Visible = false;
            txtAllowDeducCode.ReadOnly = false;
            if (this.sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 12;

            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue); ;
            }
            // startcount is 1 in this request, so the list reopens at the first page.
            Search();
            CloseDB();
            UserAccess();

        }
        /// <summary>
        /// Insert-only version of the save: the form stays open and Clear empties it for the next
        /// code. CommandArgument remains "AddNew", so every save from here inserts. Outside insert
        /// mode nothing is saved, but the form is still cleared.
        /// </summary>
        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {
            bool isExist = false;
            OpenDB();

            if (this.btnAddNew.CommandArgument == "AddNew")
            {
                CheckCodeFormulaCode = DbConn.ChkPrim(txtAllowDeducCode.Text.Trim(), "", true, "FORMULACODE", "CODE");
                CheckReportCode = DbConn.ChkPrim(txtAllowDeducCode.Text.Trim(), "", true, "REPORTCODE_M", "CODE");
                CheckImportTrxDt = DbConn.ChkPrim(txtAllowDeducCode.Text.Trim(), "", true, "IMPORTTRXDT", "PAYCODE");

                if (sEpayCusTORMENEX == "1")
                {
                    this.bCheckProrateCode = this.DbConn.ChkPrim(this.txtAllowDeducCode.Text.Trim(), "", true, "PPARA_PR", "PRORATE_CODE");
                }

                bResultGetVAID = adtSetup.GetFormulaCodeVAID(ref DbConn, true, ref sVAID);
                if (!bResultGetVAID)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return;
                }

                bResultGetID = adtSetup.GetReportCodeID(ref DbConn, true, ref sID);
                if (!bResultGetID)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return;
                }

                if (!this.adtEmpGlobal.CheckHasRecord(ref DbConn, true, ref isExist, "ALLOWNCE", "ALLOW_CODE", "YEAR", this.txtAllowDeducCode.Text, year.ToString()))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (!isExist)
                {
                    try
                    {
                        Dictionary<string, object> htTrans = AllowDeducDictionary();

                        year = ConvertUtil.ConvertObjToInt(((LoginToken)Session["LoginToken"]).Year);
                        htTrans.Add("YEAR", this.year);
                        htTrans.Add("ALLOW_CODE", this.txtAllowDeducCode.Text.Trim());
                        this.code = this.txtAllowDeducCode.Text.Trim();

                        AuditTrailInsert();
                        DbConn.TransBegin();

                        bool result = this.adtEmp.InsertAllowDeducCodeTable(ref DbConn, true, htTrans);
                        if (!result)
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            this.DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        result = InsertFormulaCode();
                        if (!result)
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            this.DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        result = InsertReportCode();
                        if (!result)
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            this.DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        if (sEpayCusTORMENEX == "1")
                        {
                            result = InsertImportTrxDt();
                            if (!result)
                            {
                                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                                this.DbConn.TransRollback();
                                CloseDB();
                                return;
                            }

                            result = InsertProrateAllowance();
                            if (!result)
                            {
                                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                                this.DbConn.TransRollback();
                                CloseDB();
                                return;
                            }
                        }

                        DbConn.TransCommit();


                        if (!result)
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            this.DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        {
                            this.lblMessageAllowDeduc.Text = "SAVE SUCCESSFUL.";
                            MsgBox.SaveSuccess(this.Page);
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.ErrPrompt(this.Page, ex.Message);
                    }
                }
                else if (isExist)
                {
                    lblErrorMessageAllowDeduc.Text = "DUPLICATE ALLOWANCE CODE";
                    MsgBox.ErrPrompt(this.Page, this.lblErrorMessageAllowDeduc.Text);
                }
            }

            // Also runs after a duplicate or a caught exception, so the entered values are
            // discarded.
            Clear();
            CloseDB();
            ScriptManager1.SetFocus(this.txtAllowDeducCode.ClientID);
            ViewState["rowcount"] = null;
            UserAccess();
        }


        /// <summary>
        /// Opens the entry panel in insert mode. The "AddNew" CommandArgument persists in ViewState
        /// and is what both save handlers check.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            pnlDetail.Visible = false;
            pnlEntry.Visible = true;
            txtAllowDeducCode.ReadOnly = false;
            OpenDB();
            CloseDB();
            // The value "AddNew" must match the exact string the save handlers compare.
            btnAddNew.CommandArgument = "AddNew";
            this.txtAllowDeducCode.Enabled = true;
            Clear();
            ScriptManager1.SetFocus(this.txtAllowDeducCode.ClientID);
            this.txtSearchAllowance.Text = "";
            pnlSearch.Visible = false;
            UserAccess();
        }


        /// <summary>
        /// Deletes a row's code after checks. PH and AL are always refused, as is a code with
        /// P_HTRX rows in the current period or any EMP_ALW row. The deletes from the ALLOWNCE,
        /// formula, report and import tables, plus the prorate table with the custom flag, share
        /// one transaction. The audit entry is written after the commit, then the current page is
        /// rebound.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            GridViewRow gvRow = (GridViewRow)(sender as Button).NamingContainer;
            // This local code hides the field of the same name, so Search below runs with the
            // field, which is empty, and selects no row.
            string code = ((IDictionary)gvAllowDeducCode.DataKeys[gvRow.RowIndex].Values)["ALLOW_CODE"].ToString();

            if (code == "PH" || code == "AL")
            {
                lblErrorMessageAllowDeduc.Text = code + " can not Delete.";
                MsgBox.MsgPrompt(Page, lblErrorMessageAllowDeduc.Text);
                return;
            }

            bool bResultChkPrim = false;
            bool bResultChkPrimP_HTRX = false;
            OpenDB();

            // Only the current period is checked; rows in P_HTRX for other periods do not block
            // the delete.
            if (!this.adtEmpGlobal.CheckHasRecord(ref DbConn, true, ref bResultChkPrimP_HTRX, "P_HTRX", "PAYCODE", "PERIOD", code, this.sPeriod))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (bResultChkPrimP_HTRX == true)
            {
                lblErrorMessageAllowDeduc.Text = code + " can not DELETE. Already used by P_HTRX.";
                MsgBox.MsgPrompt(Page, lblErrorMessageAllowDeduc.Text);
                CloseDB();
                return;
            }

            // As in the save handlers, true means the code is not found, here meaning no employee
            // allowance uses it.
            bResultChkPrim = DbConn.ChkPrim(code, string.Empty, true, "EMP_ALW", "ALLOW_CODE");

            try
            {
                if (bResultChkPrim)
                {
                    Dictionary<string, object> findHt = new Dictionary<string, object>();
                    findHt.Add("ALLOW_CODE", code);
                    // The ALLOWNCE row is removed only for the current year; the formula, report
                    // and import rows are matched by code alone.
                    findHt.Add("YEAR", year);

                    Dictionary<string, object> findHt1 = new Dictionary<string, object>();
                    findHt1.Add("CODE", code);

                    Dictionary<string, object> findHt2 = new Dictionary<string, object>();
                    findHt2.Add("PAYCODE ", code);

                    bool result = false;
                    DbConn.TransBegin();

                    // The && chain stops at the first failure, skipping later deletes, and the
                    // check below rolls everything back.
                    result = this.adtEmp.DeleteAllowDeducCodeTable(ref DbConn, true, findHt);
                    result = result && this.adtSetup.DeleteFormulaCode(ref DbConn, true, findHt1);
                    result = result && this.adtSetup.DeleteReportCodeM(ref DbConn, true, findHt1);
                    result = result && this.adtSetup.DeleteImportTrxDt(ref DbConn, true, findHt2);

                    if (sEpayCusTORMENEX == "1")
                    {
                        Dictionary<string, object> findHt33 = new Dictionary<string, object>();
                        findHt33.Add("PRORATE_CODE", code);
                        result = result && this.adtEmp.DeleteProrateAllowance(ref DbConn, true, findHt33);
                    }

                    if (!result)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        this.DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                    DbConn.TransCommit();


                    // Runs after the commit, outside the transaction.
                    AuditTrailDelete(code);

                    this.txtAllowDeducCode.Text = string.Empty;

                    MsgBox.DeletSuccess(this.Page);
                    this.lblMessageAllowDeduc.Text = "DATA DELETED.";
                }
                else
                {
                    lblErrorMessageAllowDeduc.Text = code + " can not DELETE. Already used by Employee.";
                    MsgBox.MsgPrompt(Page, lblErrorMessageAllowDeduc.Text);
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(Page, ex);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            if (this.sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 12;

            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue); ;
            }

            // The current page is kept; if the deleted row was the last one on the final page,
            // that page may now be empty.
            startcount = ddlPages.SelectedIndex + 1;

            Search();
            code = string.Empty;
            CloseDB();
            UserAccess();
        }

        /// <summary>
        /// Picker-mode select button. Once the document is ready it calls client function SetValue
        /// with the row's code, description and formula code. RegisterClientScriptBlock emits the
        /// script before the page's controls, so the ready wrapper delays the call until they
        /// exist. FORMULA_CODE must be one of the grid's data keys.
        /// </summary>
        protected void imgSelectToDDL_Click(object sender, EventArgs e)
        {

            GridViewRow gvRow = (GridViewRow)(sender as Button).NamingContainer;
            string id = ((IDictionary)gvAllowDeducCode.DataKeys[gvRow.RowIndex].Values)["ALLOW_CODE"].ToString().Trim();
            string desc = ((IDictionary)gvAllowDeducCode.DataKeys[gvRow.RowIndex].Values)["DESC"].ToString().Trim();
            string formula = ((IDictionary)gvAllowDeducCode.DataKeys[gvRow.RowIndex].Values)["FORMULA_CODE"].ToString().Trim();

            id = System.Web.HttpUtility.HtmlDecode(id);
            string script = " $(document).ready(function() { SetValue('" + HttpUtility.JavaScriptStringEncode(id) + "','" + HttpUtility.JavaScriptStringEncode(desc) + "','" + HttpUtility.JavaScriptStringEncode(formula) + "'); });";

            ScriptManager.RegisterClientScriptBlock(Page,
                                   typeof(GridView),
                                   "keyAllowClientBlock",
                                   script, true);

            pnlDetail.Visible = true;
            pnlEntry.Visible = false;
            txtAllowDeducCode.ReadOnly = false;
        }
        /// <summary>
        /// Opens a row for editing. The row's ID goes to hfID for the audit key and its code to
        /// hfCode for the update key. The code box becomes read-only and save-and-add is hidden, so
        /// only an update can follow.
        /// </summary>
        protected void imgSelect_Click(object sender, EventArgs e)
        {



            GridViewRow gvRow = (GridViewRow)(sender as Button).NamingContainer;
            this.code = ((IDictionary)gvAllowDeducCode.DataKeys[gvRow.RowIndex].Values)["ALLOW_CODE"].ToString();
            // ID must be one of the grid's data keys.
            this.hfID.Value = ((IDictionary)gvAllowDeducCode.DataKeys[gvRow.RowIndex].Values)["ID"].ToString();


            OpenDB();

            this.GetAllowanceByCode(this.code);

            CloseDB();

            pnlDetail.Visible = false;
            pnlEntry.Visible = true;
            txtAllowDeducCode.ReadOnly = true;
            hfCode.Value = this.code.Trim();
            btnSaveAndAddAnother.Visible = false;
            UserAccess();


        }

        #endregion


        #region  Grid View Events

        /// <summary>
        /// Adds a hover highlight to every row, including the header and footer.
        /// </summary>
        protected void gvAllowDeducCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            e.Row.Attributes["onmouseover"] = "this.style.cursor='cursor';this.style.backgroundColor='#FFFF99'";
            e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";

        }
        #endregion

        #region Search
        /// <summary>
        /// Builds the SQL criteria fragment for the count and page queries: a contains match on
        /// code ("C") or description ("D"), with quotes doubled. For example "D" with "O'Brien pay"
        /// gives " AND [DESC] LIKE '%O''Brien pay%'". Empty text or any other search-by value gives
        /// "". Whitespace-only text passes the empty check, trims to '%%' and matches every row.
        /// </summary>
        protected string SearchParam()
        {
            string fltParamCode = string.Empty;
            string fltParamDesc = string.Empty;
            string fltParamRedCode = string.Empty;
            string strCriteria = string.Empty;

            if (this.ddlSearchBy.SelectedValue == "C")
            {
                if (!string.IsNullOrEmpty(this.txtSearchAllowance.Text))
                {
                    fltParamCode = string.Format("'%{0}%'", this.txtSearchAllowance.Text.Trim().Replace("'", "''"));
                }
                else
                {

                    fltParamCode = "";
                }
            }
            else if (this.ddlSearchBy.SelectedValue == "D")
            {
                if (!string.IsNullOrEmpty(this.txtSearchAllowance.Text))
                {

                    fltParamDesc = string.Format("'%{0}%'", this.txtSearchAllowance.Text.Trim().Replace("'", "''"));
                }
                else
                {

                    fltParamDesc = "";
                }
            }

            if (fltParamCode != string.Empty)
            {
                strCriteria = " AND ALLOW_CODE LIKE " + fltParamCode;
            }
            if (fltParamDesc != string.Empty)
            {
                strCriteria = " AND [DESC] LIKE " + fltParamDesc;
            }

            if (fltParamCode == string.Empty && fltParamDesc == string.Empty)
            {
                strCriteria = "";
            }

            return strCriteria;


        }

        /// <summary>
        /// Works out the page count and row range from rowcount (taken from ViewState when stored),
        /// psize and startcount. It saves pcount and startcount in ViewState for Paginate and
        /// writes the total to the footer. Example: 25 rows, psize 10, startcount 2 gives 25/10=2
        /// with remainder 5, so pcount 3, pstart 11, pend 20.
        /// </summary>
        protected void GetPage()
        {

            if (ViewState["rowcount"] != null)
            {
                this.rowcount = (int)ViewState["rowcount"];
            }

            // rowcount/psize is already integer division, so Floor does not change the result; the
            // remainder check adds the partial page.
            pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount / psize)));
            if ((rowcount % psize) != 0)
            {

                pcount++;

            }
            ViewState["pcount"] = pcount;

            // A 1-based inclusive range: page 1 at size 12 is rows 1 to 12.
            this.pstart = ((startcount - 1) * psize) + 1;
            this.pend = (this.pstart - 1) + psize;

            ViewState["startcount"] = startcount;
            this.lblFooter.Text = rowcount + " Record found.";



        }

        /// <summary>
        /// A new page size restarts at page 1 (startcount is 1 in this request) and counts again.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 12;

            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue); ;
            }

            OpenDB();
            Search();
            CloseDB();

            UserAccess();
        }
        /// <summary>
        /// Jumps to the chosen page without counting again; rowcount comes from ViewState. The code
        /// field is empty in this request, so no row is selected.
        /// </summary>
        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 12;

            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue); ;
            }

            searchparam = SearchParam();
            this.startcount = ddlPages.SelectedIndex + 1;
            OpenDB();

            gvAllowDeducCodeDataBind(this.year, this.code);

            CloseDB();
            UserAccess();
        }
        /// <summary>
        /// Restores pcount and startcount from ViewState, moves according to the command (first,
        /// prev, next, last), then counts again and binds. Prev and next stop at the ends. Example:
        /// pcount 3, startcount 3, "next" gives curr 2, which is not below 2, so the page stays 3.
        /// Any other argument leaves the page unchanged.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            if (this.sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 12;

            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue); ;
            }

            // Without the restored values, startcount would be 1 and every move would start from
            // the first page.
            if (ViewState["pcount"] != null)
            {

                pcount = (int)ViewState["pcount"];

            }
            if (ViewState["startcount"] != null)
            {

                startcount = (int)ViewState["startcount"];

            }
            int curr;
            curr = startcount - 1;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount = 1;
                    break;
                case "prev":
                    if (curr > 0)
                        startcount--;
                    break;
                case "next":
                    if (curr < pcount - 1)
                        startcount++;
                    break;
                case "last":
                    // "last" uses the stored page count, which is 0 when nothing matched.
                    startcount = pcount;
                    break;

            }

            OpenDB();
            Search();
            CloseDB();
            UserAccess();

        }


        /// <summary>
        /// Counts again with the current criteria, stores the count and binds page startcount. If
        /// the count fails it shows the error, closes the connection itself and skips binding.
        /// </summary>
        protected void Search()
        {
            searchparam = SearchParam();
            if (!this.adtEmp.GetRowCountAllowDeduc(ref DbConn, this.year, searchparam, ref rowcount))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            ViewState["rowcount"] = rowcount;

            gvAllowDeducCodeDataBind(this.year, this.code);


        }

        /// <summary>
        /// Fired while the grid binds, after GetPage has run, so pcount is current. It rebuilds the
        /// page dropdown as 1..pcount with the current page selected, shows the total, and sets the
        /// navigation buttons. Example: pcount 3 on page 3 gives items 1 to 3 with "3" selected and
        /// next/last disabled. With pcount 0 the dropdown is empty and next/last stay enabled.
        /// </summary>
        protected void gvAllowDeducCode_DataBound(object sender, EventArgs e)
        {
            // PageIndex records the server-side page number used below for the dropdown selection
            // and the buttons.
            gvAllowDeducCode.PageIndex = startcount - 1;

            //find dropdownlist and fill with new index
            if (ddlPages != null)
            {

                ddlPages.Items.Clear();

                for (int i = 0; i < pcount; i++)
                {
                    int intPage = i + 1;
                    ListItem lstPage = new ListItem(intPage.ToString(), intPage.ToString());
                    ddlPages.Items.Add(lstPage);

                    if (i == gvAllowDeducCode.PageIndex)
                        lstPage.Selected = true;
                }
            }
            //find label and get total page
            if (lblPageCount != null)
                lblPageCount.Text = pcount.ToString();

            //arrow button number 1 - stable
            btnFirst.Enabled = true;
            // Every button is first enabled, then the cases below disable the ones that cannot
            // move.
            btnFirst.CssClass = "moveFirst";
            btnPrevious.Enabled = true;
            btnPrevious.CssClass = "movePrevious";
            btnLast.Enabled = true;
            btnLast.CssClass = "moveLast";
            btnNext.Enabled = true;
            btnNext.CssClass = "moveNext";

            //arrow button number 2 - will changes
            if (ddlPages.Items.Count == 1)
            {

                // A single page disables all four buttons.
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {

                if (gvAllowDeducCode.PageIndex == 0)
                {

                    btnFirst.Enabled = false;
                    btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false;
                    btnPrevious.CssClass = "movePreviousBw";
                    btnLast.Enabled = true;
                    btnLast.CssClass = "moveLast";
                    btnNext.Enabled = true;
                    btnNext.CssClass = "moveNext";
                }

                // On the last page next/last are disabled; on a middle page all four stay enabled.
                if ((gvAllowDeducCode.PageIndex + 1) == pcount)
                {

                    btnLast.Enabled = false;
                    btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false;
                    btnNext.CssClass = "moveNextBw";
                    btnFirst.Enabled = true;
                    btnFirst.CssClass = "moveFirst";
                    btnPrevious.Enabled = true;
                    btnPrevious.CssClass = "movePrevious";

                }


            }




        }



        #region for Popup

        /// <summary>
        /// Binds the popup grid to every code for the year, fetched once and cached in
        /// ViewState["dtALLOWANCE"]. Cell 1 turns yellow for prorate codes and then SkyBlue for
        /// formula codes, so formula wins here, the reverse of the main grid. chkOT, chkNPL and
        /// chkGRP are set from IS_OT, IS_NPL and IS_GRP. Grid row i is read against table row i,
        /// which holds because the unfiltered view is bound.
        /// </summary>
        private void AllowDeducDataBindingPopup()
        {
            DataView dv = null;
            if (this.ViewState["dtALLOWANCE"] != null)
            {

                this.dtAllowPopup = (DataTable)this.ViewState["dtALLOWANCE"];
            }
            else
            {
                // On a failed fetch the error is shown and the connection is closed before
                // returning.
                if (!this.adtEmp.GetAllAllowDeducCode(ref DbConn, "dtALLOWANCE", year))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                this.dtAllowPopup = DbConn.dbDataSet.Tables["dtALLOWANCE"];

                this.ViewState["dtALLOWANCE"] = this.dtAllowPopup;
            }

            dv = new DataView(this.dtAllowPopup);
            this.gvAllowDeducPopup.DataSource = dv;
            this.gvAllowDeducPopup.DataBind();

            for (int i = 0; i < gvAllowDeducPopup.Rows.Count; ++i)
            {

                CheckBox chkOT = (CheckBox)gvAllowDeducPopup.Rows[i].FindControl("chkOT");
                CheckBox chkNPL = (CheckBox)gvAllowDeducPopup.Rows[i].FindControl("chkNPL");
                CheckBox chkGRP = (CheckBox)gvAllowDeducPopup.Rows[i].FindControl("chkGRP");

                string sIsOT = this.dtAllowPopup.Rows[i]["IS_OT"].ToString();
                string sIsNPL = this.dtAllowPopup.Rows[i]["IS_NPL"].ToString();
                string sIsGRP = this.dtAllowPopup.Rows[i]["IS_GRP"].ToString();

                if (this.dtAllowPopup.Rows[i]["IS_PRORATE"].ToString() == "T")
                {
                    gvAllowDeducPopup.Rows[i].Cells[1].BackColor = Color.Yellow;
                }

                if (this.dtAllowPopup.Rows[i]["IS_FORMULA"].ToString() == "T")
                {
                    gvAllowDeducPopup.Rows[i].Cells[1].BackColor = Color.SkyBlue;
                }

                // Only "T" checks a box; any other value clears it.
                if (sIsOT == "T")
                    chkOT.Checked = true;
                else
                    chkOT.Checked = false;

                if (sIsNPL == "T")
                    chkNPL.Checked = true;
                else
                    chkNPL.Checked = false;

                if (sIsGRP == "T")
                    chkGRP.Checked = true;
                else
                    chkGRP.Checked = false;
            }
        }

        /// <summary>
        /// For data rows it adds a hover highlight and a click handler. The second onclick
        /// assignment replaces the postback one, so a click calls client GetValue with the code and
        /// description from cells 1 and 2. Cells 0 to 3 get the "locked" CSS class.
        /// </summary>
        protected void gvAllowDeducPopup_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";

                e.Row.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvAllowDeducPopup, "Select$" + e.Row.RowIndex);

                string ALLOW_CODE = e.Row.Cells[1].Text.ToString().Trim();
                string ALLOW_DESC = e.Row.Cells[2].Text.ToString().Trim();

                // Cell text is the grid's HTML-encoded output, so the code is decoded before
                // JavaScript encoding; the description is not.
                ALLOW_CODE = System.Web.HttpUtility.HtmlDecode(ALLOW_CODE);

                e.Row.Attributes["onclick"] = "javascript:GetValue('" + HttpUtility.JavaScriptStringEncode(ALLOW_CODE) + "','" + HttpUtility.JavaScriptStringEncode(ALLOW_DESC) + "');";
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[0].CssClass = "locked";
                e.Row.Cells[1].CssClass = "locked";
                e.Row.Cells[2].CssClass = "locked";
                e.Row.Cells[3].CssClass = "locked";

            }
        }

        /// <summary>
        /// Filters the cached popup table in memory with a contains match on code ("D" for
        /// description, "C" for code), with no database query; empty text rebinds the full list.
        /// The finally block keeps the entry panel visible and calls Show on the modal popup, so it
        /// is open again after the postback.
        /// </summary>
        protected void btnSearchAllowDeduc_Click(object sender, EventArgs e)
        {
            try
            {

                string value = txtSearchAllowDeduc.Text.Trim();
                if (value == string.Empty)
                {

                    this.AllowDeducDataBindingPopup();

                }
                else
                {
                    if (this.ViewState["dtALLOWANCE"] != null)
                    {

                        this.dtAllowPopup = (DataTable)this.ViewState["dtALLOWANCE"];

                        if (ddlAllowSearchPopup.SelectedValue == "D")
                        {
                            this.dv = new DataView(this.dtAllowPopup);
                            // Quotes are doubled and DESC is bracketed; "%{0}%" matches the text
                            // anywhere, so "pay" finds "Basic Pay".
                            this.dv.RowFilter = string.Format("[DESC] LIKE '%{0}%' ", value.Replace("'", "''"));
                            gvAllowDeducPopup.DataSource = this.dv;
                            gvAllowDeducPopup.DataBind();
                        }

                        else if (ddlAllowSearchPopup.SelectedValue == "C")
                        {
                            this.dv = new DataView(this.dtAllowPopup);
                            this.dv.RowFilter = string.Format("ALLOW_CODE LIKE '%{0}%'", value.Replace("'", "''"));
                            gvAllowDeducPopup.DataSource = this.dv;
                            gvAllowDeducPopup.DataBind();
                        }

                    }
                    else
                    {

                        // Without the cache, an error prompt is shown and the grid keeps its rows.
                        MsgBox.ErrPrompt(this.Page, "DataTable is empty.");
                    }
                }
            }
            catch (SqlException sql)
            {

                throw new Exception(sql.Message);
            }
            finally
            {
                pnlDetail.Visible = false;
                pnlEntry.Visible = true;
                txtAllowDeducCode.ReadOnly = false;

                ScriptManager1.SetFocus(this.txtSearchAllowDeduc.ClientID);
                this.txtSearchAllowDeduc.Attributes.Add("onfocusin", " select();");
                mpeEmpAlloDeduc.Show();
            }
        }


        #endregion

        #endregion

        #region Insert Setup
        /// <summary>
        /// Inserts a FORMULACODE row (VAID, code, description, year) when the code is absent;
        /// otherwise updates that row's description by code. On failure it shows the error, rolls
        /// back, closes the connection and returns false, and the caller then stops.
        /// </summary>
        protected bool InsertFormulaCode()
        {
            Dictionary<string, object> htTrans = new Dictionary<string, object>();
            Dictionary<string, object> findHt = new Dictionary<string, object>();
            bool result = false;

            if (CheckCodeFormulaCode)
            {

                // Without a VAID the insert is not tried.
                if (!bResultGetVAID)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return false;
                }
                htTrans.Add("VAID", sVAID);
                htTrans.Add("CODE", this.txtAllowDeducCode.Text);
                htTrans.Add("DESCRIPTION", this.txtAllowDeducDescription.Text);
                htTrans.Add("YEAR", year.ToString());

                result = this.adtSetup.InsertFormulaCode(ref DbConn, true, htTrans);
                if (!result)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return false;
                }
            }
            
            // Runs for existing codes and on every update path, keeping the formula description in
            // step with the allowance.
            if (!CheckCodeFormulaCode)
            {
                htTrans.Clear();
                findHt.Clear();
                findHt.Add("CODE", this.txtAllowDeducCode.Text.Trim());

                htTrans.Add("CODE", this.txtAllowDeducCode.Text);
                htTrans.Add("DESCRIPTION", this.txtAllowDeducDescription.Text);
                result = this.adtSetup.UpdateFormulaCode(ref DbConn, true, htTrans, findHt);
                if (!result)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// When the code is absent from REPORTCODE_M, inserts a row with the code in brackets and
        /// fixed settings: "OT1" is stored as CODE "[OT1]" with HEADER and PAYCODE "OT1", type TRX,
        /// FLOAT, ISUSING 1, IS_SUM 1 and field AMT_EE. The update branch runs when
        /// CheckCodeFormulaCode is false and updates the row whose CODE equals the plain code.
        /// </summary>
        protected bool InsertReportCode()
        {
            Dictionary<string, object> htTrans = new Dictionary<string, object>();
            Dictionary<string, object> findHt = new Dictionary<string, object>();
            bool result = false;

            if (CheckReportCode)
            {
                htTrans.Add("ID", sID);
                htTrans.Add("CODE", "[" + this.txtAllowDeducCode.Text + "]");
                htTrans.Add("DESCRIPTION", this.txtAllowDeducDescription.Text);
                htTrans.Add("HEADER", this.txtAllowDeducCode.Text);
                htTrans.Add("CODETYPE", "TRX");
                // An empty country defaults to "SG" and stays in the field for this request.
                if (sCountryCode == string.Empty)
                    sCountryCode = "SG";

                htTrans.Add("COUNTRY", sCountryCode);
                htTrans.Add("DATATYPE", "FLOAT");
                htTrans.Add("ISUSING", "1");
                htTrans.Add("IS_SUM", "1");
                htTrans.Add("PAYCODE", this.txtAllowDeducCode.Text);
                htTrans.Add("FIELDTYPE", "AMT_EE");

                result = this.adtSetup.InsertReportCodeM(ref DbConn, true, htTrans);
                if (!result)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return false;
                }
            }
            if (!CheckCodeFormulaCode)
            {
                htTrans.Clear();
                findHt.Clear();
                findHt.Add("CODE", this.txtAllowDeducCode.Text.Trim());
                htTrans.Add("CODE", this.txtAllowDeducCode.Text);
                htTrans.Add("DESCRIPTION", this.txtAllowDeducDescription.Text);
                result = this.adtSetup.UpdateReportCodeM(ref DbConn, true, htTrans, findHt);
                if (!result)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a PPARA_PR row under profile DEFAULT with IS_NPL and IS_ABSENT set to "T", only
        /// when the code is absent. An existing row is left as it is. Only inserts with the custom
        /// flag call it.
        /// </summary>
        protected bool InsertProrateAllowance()
        {
            Dictionary<string, object> htTrans = new Dictionary<string, object>();
            Dictionary<string, object> findHt = new Dictionary<string, object>();
            bool result = false;


            if (this.bCheckProrateCode)
            {
                htTrans.Add("PRORATE_CODE", this.txtAllowDeducCode.Text);
                htTrans.Add("IS_NPL", "T");
                htTrans.Add("IS_ABSENT", "T");

                htTrans.Add("PROFILECODE", "DEFAULT");

                result = this.adtEmp.InsertProrateAllowance(ref DbConn, true, htTrans);
                if (!result)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// When the code is absent, inserts a column into import template DYNAMICPAY1 at the next
        /// column sequence. FIELDCODE comes from the calculation type and RATETYPE from the rate
        /// type. When the code exists, updates those values, with COLUMNDESC, by PAYCODE.
        /// </summary>
        protected bool InsertImportTrxDt()
        {
            Dictionary<string, object> htTrans = new Dictionary<string, object>();
            Dictionary<string, object> findHt = new Dictionary<string, object>();
            bool result = false;


            if (CheckImportTrxDt)
            {

                // The sequence is fetched inside the open transaction, just before this insert
                // uses it.
                if (!adtSetup.GetColumnSeq(ref DbConn, true, ref sColumnSeq))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return false;
                }

                htTrans.Add("TEMPID ", "DYNAMICPAY1");
                htTrans.Add("COLUMNSEQ", sColumnSeq);
                htTrans.Add("COLUMNDESC ", this.txtAllowDeducCode.Text);
                htTrans.Add("FIELDCODE", this.ddlCalculationType.SelectedValue);
                htTrans.Add("PAYCODE ", this.txtAllowDeducCode.Text);
                htTrans.Add("TABLETYPE ", "ALLOWANCE");
                htTrans.Add("RATETYPE ", this.ddlRateType.SelectedValue);

                result = this.adtSetup.InsertImportTrxDt(ref DbConn, true, htTrans);
                if (!result)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return false;
                }
          
            }
            // Existing codes, and every call from the update path, refresh the template column
            // with the current calculation and rate types.
            if (!CheckImportTrxDt)
            {
                htTrans.Clear();
                findHt.Clear();

                findHt.Add("PAYCODE", this.txtAllowDeducCode.Text.Trim());
                htTrans.Add("PAYCODE", this.txtAllowDeducCode.Text);
                htTrans.Add("COLUMNDESC", this.txtAllowDeducCode.Text);
                htTrans.Add("FIELDCODE", this.ddlCalculationType.SelectedValue);

                htTrans.Add("RATETYPE ", this.ddlRateType.SelectedValue);
                result = this.adtSetup.UpdateImportTrxDt(ref DbConn, true, htTrans, findHt);
                if (!result)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    CloseDB();
                    return false;
                }
            }

            return true;
        }

        #endregion

        #endregion

    }
}
