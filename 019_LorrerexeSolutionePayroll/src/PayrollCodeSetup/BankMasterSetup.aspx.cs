/*
 * Runs a bank master page that lists, searches, pages, adds, edits and deletes bank records, and
 * in two picker modes (query param "1" or "2") sends a chosen bank's code, branch and name back to
 * the page through a client SetValue call. Page_Load checks the session tokens, reads country and
 * user, and on first load counts matching rows, fills the country list and binds the first page.
 * After that, each postback handler sets psize, opens DbConn, calls Search (count first, then
 * fetch one page slice) and closes the connection. Paging state (rowcount, pcount, startcount) and
 * the last fetched rows are kept in ViewState between requests, while fields such as psize and
 * searchparam are rebuilt on every request. Inserts, updates and deletes run through the adapter
 * under DbConn transactions, and each one also writes an AUDIT entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using System.Web;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using System.Drawing;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.BusinessLogic;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class BankMasterSetup : EPayrollBasePage
    {
        /// <summary>
        /// Default country, replaced by the EPayrollToken country when that token exists. It is
        /// passed to every adapter query, and Clear uses it to reselect the country dropdown by its
        /// display text.
        /// </summary>
        string sCountry = "SINGAPORE";
        /// <summary>
        /// One-based number of the current page. A field does not survive a postback, so handlers
        /// that need the current page restore it from ddlPages or ViewState first. Handlers that
        /// don't (show all, search text change, page size change) leave it at 1 and so fetch the
        /// first page.
        /// </summary>
        int startcount = 1;
        /// <summary>
        /// Value of the "param" query string. "1" and "2" are the picker modes, with fixed page
        /// sizes of 9 and 7, a visible pick column and Enter-to-pick search. Any other value,
        /// including none, gives the full maintenance page with a selectable page size.
        /// </summary>
        string sQueryString = string.Empty;
        /// <summary>
        /// ID key of the record being edited. It comes from the clicked row's DataKey or from
        /// hfCode, is used as the WHERE key of an update, and makes getAllMasterBank highlight that
        /// row after a rebind.
        /// </summary>
        string sId = string.Empty;

        EmployeeAdapter adtEmp = new EmployeeAdapter();
        SetupAdapter adtSetup = new SetupAdapter();
        EMSGlobal adtEmpGlobal = new EMSGlobal();
        /// <summary>
        /// Rows of the current page only, as filled by GetAllBankMaster, or the lookup table used
        /// by GetBankMasterByID.
        /// </summary>
        DataTable dt;
        /// <summary>
        /// rowcount is the total number of matching rows, psize the rows per page, pstart and pend
        /// the one-based inclusive row range fetched, and pcount the number of pages. GetPage
        /// derives these on each request.
        /// </summary>
        int rowcount;
        int psize;
        int pstart;
        int pend;
        int pcount;
        /// <summary>
        /// SQL filter fragment from SearchParam that the adapter applies to both the row count and
        /// the page fetch.
        /// </summary>
        string searchparam;
        /// <summary>
        /// Falls back to the login EmpNo in Page_Load when the EPayrollToken has no user ID. It is
        /// the user written into every audit entry.
        /// </summary>
        string epayrollUserID = string.Empty;
        string sCycle = string.Empty;
        string sPeriod = string.Empty;
        string userID = string.Empty;
        /// <summary>
        /// Created fresh for each audit action on the current DbConn connection and transaction,
        /// then set to null.
        /// </summary>
        AUDIT auditmain;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Without both tokens the user is sent to the timeout page. Response.Redirect ends the
            // response by default, so the token casts further down never run on a null session.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect(@"/" + PathUtil.GetSolutionName() + @"/timeout.html");

            if (Session["EPayrollToken"] != null)
            {
                sCountry = ((EPayrollToken)Session["EPayrollToken"]).Country;
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            }

            // A missing param leaves sQueryString empty, which selects the full maintenance mode.
            if (Request.QueryString["param"] != null)
            {
                sQueryString = Request.QueryString["param"];
            }

            // The picker modes shrink the grid container and hide the page-size label. The
            // dropdown itself is hidden wherever psize is fixed.
            if (sQueryString == "1")
            {
                divBankMasterSetup.Style.Add("height", "270px");
                lblPageSize.Visible = false;
            }
            if (sQueryString == "2")
            {
                divBankMasterSetup.Style.Add("height", "220px");
                lblPageSize.Visible = false;
            }
            // Period and cycle go into every audit entry.
            sPeriod = ((LoginToken)Session["LoginToken"]).Period;
            sCycle = ((LoginToken)Session["LoginToken"]).Cycle;
            userID = ((LoginToken)Session["LoginToken"]).EmpNo;

            if (String.IsNullOrEmpty(epayrollUserID))
            {
                epayrollUserID = userID;
            }

            // On the first request only: count the rows, fill the countries and bind page 1. Later
            // requests rely on ViewState and the event handlers instead.
            if (!IsPostBack)
            {
                if (sQueryString == "1")
                {
                    ddlPageSize.Visible = false;
                    psize = 9;
                }
                else if (sQueryString == "2")
                {
                    ddlPageSize.Visible = false;
                    psize = 7;
                }
                else
                {
                    // In full mode the page size comes from the dropdown's value, so its items
                    // must be whole numbers.
                    psize = Convert.ToInt16(ddlPageSize.SelectedValue);
                }

                // The search box is empty at this point, so SearchParam yields LIKE '%%' for all
                // three columns and every row of the country is counted.
                searchparam = SearchParam();
                OpenDB();
                // Check RowCount
                if (!adtEmp.GetRowCountBankMaster(ref DbConn, sCountry, searchparam, ref rowcount))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                // Stored so that GetPage, on this request and on later ones, can work out the page
                // count without counting again.
                ViewState["rowcount"] = rowcount;

                DropdownDataBind();
                // Default selection by value. Clear and SelectCountry later reselect by display
                // text.
                ddlBankCountry.SelectedValue = "SG";

                // sId is still empty here, so no row is highlighted.
                getAllMasterBank(sId);

                //Audit Log
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("BANKMASTER", "BANK MASTER", "", "", epayrollUserID, DateTime.Now, "", "VIEW", "BANK MASTER Log in", "", sPeriod, sCycle);
                CloseDB();
            }

            // In the picker modes, pressing Enter in the search box clicks the hidden button, and
            // its handler picks the first row shown. Returning false stops the browser from
            // submitting the form itself.
            if (sQueryString == "1" || sQueryString == "2")
            {
                txtSearchBankMaster.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + btnHiddenSearch.ClientID + "').click();return false;}} else {return true}; ");
            }

            // The column visibility is applied again on every request, because it is not reapplied
            // when the grid rebinds.
            HideSelectColumn();
            // It is shown again on each request. imgSelect_Click hides it afterwards for edits.
            btnSaveAndAddAnother.Visible = true;

            // View 0 is the list, where the search area shows and any row selection is cleared.
            // View 1 is the entry form, where the search area is hidden.
            if (mvMain.ActiveViewIndex == 0)
            {
                divSearch.Visible = true;
                gvBankMaster.SelectedIndex = -1;
            }
            else
            {
                divSearch.Visible = false;
            }

            ScriptManager2.SetFocus(txtBankId.ClientID);
            // The messages are cleared early in each request, so only a message set by a later
            // handler in the same request is displayed.
            lblMessageBankMaster.Text = string.Empty;
            lblErrorMessageBankMaster.Text = string.Empty;
        }

        protected void DropdownDataBind()
        {
            // Fills the country dropdown from the COUNTRIES table, using the code and name columns
            // as passed.
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlBankCountry, "COUNTRIES", "COUNTRYCODE", "COUNTRY");
        }

        /// <summary>
        /// Applies the rights for access node '2020' from the user's access table. ALLOW_ADD shows
        /// or hides Add New, ALLOW_DELETE enables or greys out cell 3 of each row, and ALLOW_EDIT
        /// does the same for cell 2, where "T" means allowed. With no token or no matching row
        /// nothing is changed. It must run after each bind, because binding creates new rows.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataView dv1 = new DataView(((EPayrollToken)Session["EPayrollToken"]).DtUserAccess);
                dv1.RowFilter = "NODE_ID = '2020'";
                if (dv1 != null && dv1.Count > 0)
                {
                    if (dv1[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAddNew.Visible = true;
                    }
                    else
                    {
                        btnAddNew.Visible = false;
                    }
                    if (dv1[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        for (int x = 0; x < gvBankMaster.Rows.Count; x++)
                        {
                            gvBankMaster.Rows[x].Cells[3].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int x = 0; x < gvBankMaster.Rows.Count; x++)
                        {
                            gvBankMaster.Rows[x].Cells[3].Enabled = false;
                            gvBankMaster.Rows[x].Cells[3].ToolTip = "Access Denied";
                            gvBankMaster.Rows[x].Cells[3].BackColor = Color.Gray;
                        }
                    }
                    if (dv1[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        for (int x = 0; x < gvBankMaster.Rows.Count; x++)
                        {
                            gvBankMaster.Rows[x].Cells[2].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int x = 0; x < gvBankMaster.Rows.Count; x++)
                        {
                            gvBankMaster.Rows[x].Cells[2].Enabled = false;
                            gvBankMaster.Rows[x].Cells[2].ToolTip = "Access Denied";
                            gvBankMaster.Rows[x].Cells[2].BackColor = Color.Gray;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Writes one entry per field with the new trimmed value and empty key columns. It takes
        /// DbConn.dbTrans as it stands at the time of the call, so where the call sits relative to
        /// TransBegin decides which transaction the entry joins. COUNTRY is logged as the
        /// dropdown's display text, the same as BankMasterDictionary stores.
        /// </summary>
        private void AuditTrailInsert()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("BANKMASTER", "BANK_ID", "STRING", "", "", "", txtBankId.Text.Trim());
            auditmain.Add("BANKMASTER", "BANKNAME", "STRING", "", "", "", txtBankName.Text.Trim());
            auditmain.Add("BANKMASTER", "BANK_BRANCH", "STRING", "", "", "", txtBankBranch.Text.Trim());
            auditmain.Add("BANKMASTER", "BK_OFFICER", "STRING", "", "", "", txtBankOfficer.Text.Trim());
            auditmain.Add("BANKMASTER", "PHONENUMBER", "STRING", "", "", "", txtBankTel.Text.Trim());
            auditmain.Add("BANKMASTER", "FAXNUMBER", "STRING", "", "", "", txtBankFax.Text.Trim());
            auditmain.Add("BANKMASTER", "COUNTRY", "STRING", "", "", "", ddlBankCountry.SelectedItem.Text);
            auditmain.Add("BANKMASTER", "ADDRESS1", "STRING", "", "", "", txtBankAddress1.Text.Trim());
            auditmain.Add("BANKMASTER", "ADDRESS2", "STRING", "", "", "", txtBankAddress2.Text.Trim());
            auditmain.Add("BANKMASTER", "ADDRESS3", "STRING", "", "", "", txtBankAddress3.Text.Trim());
            auditmain.Add("BANKMASTER", "ADDRESS4", "STRING", "", "", "", txtBankAddress4.Text.Trim());
            auditmain.Add("BANKMASTER", "POSTALCODE", "STRING", "", "", "", txtBankPostalCode.Text.Trim());
            auditmain.Generate(epayrollUserID, DateTime.Now, "", sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Logs each field's new value keyed by ID = sId, preferring hfCode set by imgSelect_Click.
        /// btnSaveAndViewList calls it after TransBegin and before UpdateBankMaster, so a rollback
        /// covers it too.
        /// </summary>
        private void AuditTrailUpdate()
        {
            if (!String.IsNullOrEmpty(hfCode.Value))
            {
                sId = hfCode.Value;
            }

            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("BANKMASTER", "BANK_ID", "STRING", "ID", sId, "STRING", txtBankId.Text.Trim());
            auditmain.Add("BANKMASTER", "BANKNAME", "STRING", "ID", sId, "STRING", txtBankName.Text.Trim());
            auditmain.Add("BANKMASTER", "BANK_BRANCH", "STRING", "ID", sId, "STRING", txtBankBranch.Text.Trim());
            auditmain.Add("BANKMASTER", "BK_OFFICER", "STRING", "ID", sId, "STRING", txtBankOfficer.Text.Trim());
            auditmain.Add("BANKMASTER", "PHONENUMBER", "STRING", "ID", sId, "STRING", txtBankTel.Text.Trim());
            auditmain.Add("BANKMASTER", "FAXNUMBER", "STRING", "ID", sId, "STRING", txtBankFax.Text.Trim());
            auditmain.Add("BANKMASTER", "COUNTRY", "STRING", "ID", sId, "STRING", ddlBankCountry.SelectedItem.Text);
            auditmain.Add("BANKMASTER", "ADDRESS1", "STRING", "ID", sId, "STRING", txtBankAddress1.Text.Trim());
            auditmain.Add("BANKMASTER", "ADDRESS2", "STRING", "ID", sId, "STRING", txtBankAddress2.Text.Trim());
            auditmain.Add("BANKMASTER", "ADDRESS3", "STRING", "ID", sId, "STRING", txtBankAddress3.Text.Trim());
            auditmain.Add("BANKMASTER", "ADDRESS4", "STRING", "ID", sId, "STRING", txtBankAddress4.Text.Trim());
            auditmain.Add("BANKMASTER", "POSTALCODE", "STRING", "ID", sId, "STRING", txtBankPostalCode.Text.Trim());
            auditmain.Generate(epayrollUserID, DateTime.Now, "", sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Writes a single DELETE entry keyed by the bank code, not by ID.
        /// </summary>
        private void AuditTrailDelete(string bankid)
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("BANKMASTER", "BANK_ID", bankid, "", epayrollUserID, DateTime.Now, "", "DELETE", "DELETE-BANK MASTER", "", sPeriod, sCycle);
            auditmain = null;
        }

        private void HideSelectColumn()
        {
            if (gvBankMaster.Columns.Count > 0)
            {
                gvBankMaster.Columns[0].Visible = false;
            }
            else
            {
                gvBankMaster.HeaderRow.Cells[0].Visible = false;
                foreach (GridViewRow row in gvBankMaster.Rows)
                {
                    row.Cells[0].Visible = false;
                }
            }

            if (sQueryString != "1" && sQueryString != "2")
            {
                if (gvBankMaster.Columns.Count > 0)
                {
                    gvBankMaster.Columns[1].Visible = false;
                }
                else
                {
                    gvBankMaster.HeaderRow.Cells[1].Visible = false;
                    foreach (GridViewRow row in gvBankMaster.Rows)
                    {
                        row.Cells[1].Visible = false;
                    }
                }
            }
        }

        private void btnEnableDisableNoData(bool enable)
        {
            //Enable or Disable  
            btnCancel.Enabled = enable;
        }

        /// <summary>
        /// Empties the entry form and sets the country back to the session country, for example
        /// "SINGAPORE". If no item has that text, the previous selection stays.
        /// </summary>
        private void Clear()
        {
            txtBankId.Text = string.Empty;
            txtBankName.Text = string.Empty;
            txtBankBranch.Text = string.Empty;
            txtBankOfficer.Text = string.Empty;
            txtBankTel.Text = string.Empty;
            txtBankFax.Text = string.Empty;
            SelectCountry(sCountry);
            txtBankAddress1.Text = string.Empty;
            txtBankAddress2.Text = string.Empty;
            txtBankAddress3.Text = string.Empty;
            txtBankAddress4.Text = string.Empty;
            txtBankPostalCode.Text = string.Empty;
        }

        /// <summary>
        /// Matches by display text, not by code. ClearSelection comes first because a DropDownList
        /// throws when more than one item is selected.
        /// </summary>
        private void SelectCountry(string country)
        {
            ListItem item = ddlBankCountry.Items.FindByText(country);
            if (item != null)
            {
                ddlBankCountry.ClearSelection();
                item.Selected = true;
            }
        }

        /// <summary>
        /// GetPage first sets pstart and pend from rowcount and startcount, so the adapter returns
        /// only that slice, for example rows 11 to 20 for page 2 at size 10. The slice is cached in
        /// ViewState for GetBankMasterByID. Binding raises gvBankMaster_DataBound, which rebuilds
        /// the page list from pcount. On an adapter error it returns before UserAccess runs.
        /// </summary>
        private void getAllMasterBank(string sID)
        {
            divSearch.Visible = true;

            // Get On View Page          
            GetPage();
            if (!adtEmp.GetAllBankMaster(ref DbConn, ref dt, sCountry, searchparam, pstart, pend))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return;
            }

            if (dt != null)
            {
                ViewState["vsBankMaster"] = dt;
            }

            if (dt == null)
            {
                gvBankMaster.DataSource = null;
                gvBankMaster.DataBind();
                return;
            }
            else
            {
                DataView dv = new DataView(dt);
                gvBankMaster.DataSource = dv;
                gvBankMaster.DataBind();
                //===================Get a specify page for edit and delete begin==================  
                if (!string.IsNullOrEmpty(sID))
                {
                    for (int i = 0; i < gvBankMaster.Rows.Count; i++)
                    {
                        // Highlights the row whose ID matches sID, but only when that row is on
                        // the fetched page.
                        if (gvBankMaster.DataKeys[i]["ID"].ToString().Trim() == sID)
                        {
                            gvBankMaster.SelectedIndex = i;
                            gvBankMaster.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                            break;
                        }
                    }
                }                
            }

            // The rows are new after the bind, so the access rights are applied to them again.
            UserAccess();
        }

        /// <summary>
        /// Looks the ID up in the cached rows of the current page. Without a cache it loads all of
        /// the country's banks into the dtBankMaster table. An ID of 5 gives the filter ID='5'.
        /// When nothing matches, Select returns an empty array, dr[0] throws, and ErrCatch reports
        /// the error.
        /// </summary>
        protected void GetBankMasterByID(int ID)
        {
            dt = new DataTable();
            DataRow[] dr = null;

            try
            {
                if (ViewState["vsBankMaster"] != null)
                {
                    dt = (DataTable)ViewState["vsBankMaster"];
                    dr = dt.Select("ID='" + ID + "'");
                }
                else
                {
                    if (!adtEmp.GetBankMaster(ref DbConn, "dtBankMaster", sCountry))
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                    dt = (DataTable)DbConn.dbDataSet.Tables["dtBankMaster"];
                    dr = dt.Select("ID='" + ID + "'");
                }

                if (dr != null)
                {
                    txtBankId.Text = dr[0]["BANK_ID"].ToString().Trim();
                    txtBankName.Text = dr[0]["BANKNAME"].ToString().Trim();
                    txtBankBranch.Text = dr[0]["BANK_BRANCH"].ToString().Trim();
                    txtBankOfficer.Text = dr[0]["BK_OFFICER"].ToString().Trim();
                    txtBankTel.Text = dr[0]["PHONENUMBER"].ToString().Trim();
                    txtBankFax.Text = dr[0]["FAXNUMBER"].ToString().Trim();
                    SelectCountry(dr[0]["COUNTRY"].ToString().Trim());
                    txtBankAddress1.Text = dr[0]["ADDRESS1"].ToString().Trim();
                    txtBankAddress2.Text = dr[0]["ADDRESS2"].ToString().Trim();
                    txtBankAddress3.Text = dr[0]["ADDRESS3"].ToString().Trim();
                    txtBankAddress4.Text = dr[0]["ADDRESS4"].ToString().Trim();
                    txtBankPostalCode.Text = dr[0]["POSTALCODE"].ToString().Trim();
                    // Keeps the original code and branch in upper case so that a save can tell
                    // whether either changed and whether the duplicate check is needed.
                    hfBankID.Value = txtBankId.Text.Trim().ToUpper();
                    hfBankBranch.Value = txtBankBranch.Text.Trim().ToUpper();

                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(Page, ex);
            }
        }

        /// <summary>
        /// Emptying the box makes SearchParam match every row. startcount keeps its default of 1,
        /// so the first page is shown.
        /// </summary>
        protected void btnShowAll_Click(object sender, EventArgs e)
        {
            txtSearchBankMaster.Text = "";

            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 9;
            }
            else if (sQueryString == "2")
            {
                ddlPageSize.Visible = false;
                psize = 7;
            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            OpenDB();
            Search();
            CloseDB();
        }

        /// <summary>
        /// Runs the search for the new text from page 1. When the hidden Enter button posts back,
        /// this handler runs before the button's click handler.
        /// </summary>
        protected void txtSearchBankMaster_TextChanged(object sender, EventArgs e)
        {
            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 9;
            }
            else if (sQueryString == "2")
            {
                ddlPageSize.Visible = false;
                psize = 7;
            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            OpenDB();
            Search();
            CloseDB();
        }


        /// <summary>
        /// Splits the search box on spaces, escapes each word and joins them with "|", matching
        /// without regard to case. For example, "dbs main" gives the pattern dbs|main, and each
        /// match is wrapped in a highlight span.
        /// </summary>
        public string Highlight(string InputTxt)
        {
            Regex RegExp = new Regex(string.Join("|", Array.ConvertAll(txtSearchBankMaster.Text.ToString().Split(' '), Regex.Escape)).Trim(), RegexOptions.IgnoreCase);
            return RegExp.Replace(InputTxt, new MatchEvaluator(ReplaceKeyWords));
        }

        public string ReplaceKeyWords(Match m)
        {
            return "<span class=highlight>" + m.Value + "</span>";
        }

        /// <summary>
        /// Maps column names to the trimmed form values for insert and update. COUNTRY holds the
        /// country's display text, not its code.
        /// </summary>
        protected Dictionary<string, object> BankMasterDictionary()
        {
            return new Dictionary<string, object>
            {
                { "BANK_ID", txtBankId.Text.Trim() },
                { "BANKNAME", txtBankName.Text.Trim() },
                { "BANK_BRANCH", txtBankBranch.Text.Trim() },
                { "BK_OFFICER", txtBankOfficer.Text.Trim() },
                { "PHONENUMBER", txtBankTel.Text.Trim() },
                { "FAXNUMBER", txtBankFax.Text.Trim() },
                { "COUNTRY", ddlBankCountry.SelectedItem.Text },
                { "ADDRESS1", txtBankAddress1.Text.Trim() },
                { "ADDRESS2", txtBankAddress2.Text.Trim() },
                { "ADDRESS3", txtBankAddress3.Text.Trim() },
                { "ADDRESS4", txtBankAddress4.Text.Trim() },
                { "POSTALCODE", txtBankPostalCode.Text.Trim() }
            };
        }

        #region btnClick
        /// <summary>
        /// After an edit or a plain cancel, the list returns to the page shown in ddlPages. After
        /// an add (CommandArgument "AddNew"), startcount stays 1. Clearing CommandArgument at the
        /// end ends add mode.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (btnAddNew.CommandArgument == "")
            {
                startcount = ddlPages.SelectedIndex + 1;
            }
            mvMain.ActiveViewIndex = 0;

            OpenDB();
            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 9;
            }
            else if (sQueryString == "2")
            {
                ddlPageSize.Visible = false;
                psize = 7;
            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }
            Search();
            CloseDB();
            btnAddNew.CommandArgument = "";
        }

        /// <summary>
        /// CommandArgument "AddNew", set by btnAddNew_Click, selects insert; anything else updates
        /// the record in sId. Both paths check whether the BANK_ID and BANK_BRANCH pair already
        /// exists. A duplicate keeps the user on the entry view (index 1). A success goes back to
        /// the list, recounts and rebinds.
        /// </summary>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            bool blnCheck = false;
            OpenDB();
            //TABLE, ColumnName1 STRING,  ColumnName2 STRING, VALUE1 STRING, VALUE2 STRING
            if (btnAddNew.CommandArgument == "AddNew")
            {
                if (!adtEmpGlobal.CheckHasRecord(ref DbConn, true, ref blnCheck, "BANKMASTER", "BANK_ID", "BANK_BRANCH", txtBankId.Text, txtBankBranch.Text))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                }

                if (!blnCheck)
                {
                    try
                    {
                        // The insert and AuditTrailInsert share one transaction, so a failed
                        // insert rolls back with no audit entry.
                        Dictionary<string, object> dcAllParam = BankMasterDictionary();
                        DbConn.TransBegin();
                        if (!adtEmp.InsertBankMaster(ref DbConn, true, dcAllParam))
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                        AuditTrailInsert();
                        DbConn.TransCommit();

                        lblMessageBankMaster.Text = "SAVE SUCCESSFUL.";
                        MsgBox.SaveSuccess(Page);
                        // Leaves add mode, so a later cancel or save treats the form as an edit.
                        btnAddNew.CommandArgument = "";
                    }
                    catch (Exception ex)
                    {
                        MsgBox.ErrPrompt(Page, ex.Message);
                    }
                }
                else if (blnCheck)
                {
                    lblErrorMessageBankMaster.Text = "DUPLICATE BANK MASTER CODE";
                    MsgBox.ErrPrompt(Page, lblErrorMessageBankMaster.Text);
                    // Cleared so that the next GetPage does not use a stale count. Search recounts
                    // anyway.
                    ViewState["rowcount"] = null;
                    mvMain.ActiveViewIndex = 1;
                    CloseDB();
                    return;
                }
            }
            else
            {
                try
                {
                    if (hfCode.Value == string.Empty)
                    {
                        // Without hfCode, the first key value of the first grid row is used as the
                        // ID.
                        sId = (string)this.gvBankMaster.DataKeys[0].Values[0];
                    }
                    else
                    {
                        sId = hfCode.Value;
                    }

                    // Both sides are upper case, so a change in case only, or an edit that leaves
                    // code and branch alone, skips the duplicate check. blnCheck then stays false
                    // and the update goes ahead.
                    if (hfBankID.Value != txtBankId.Text.Trim().ToUpper() || hfBankBranch.Value != txtBankBranch.Text.Trim().ToUpper())
                    {
                        if (!adtEmpGlobal.CheckHasRecord(ref DbConn, true, ref blnCheck, "BANKMASTER", "BANK_ID", "BANK_BRANCH", txtBankId.Text, txtBankBranch.Text))
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            CloseDB();
                        }
                    }

                    if (blnCheck)
                    {
                        lblErrorMessageBankMaster.Text = "DUPLICATE BANK MASTER CODE";
                        MsgBox.ErrPrompt(Page, lblErrorMessageBankMaster.Text);
                        ViewState["rowcount"] = null;
                        mvMain.ActiveViewIndex = 1;
                        CloseDB();
                        return;
                    }

                    Dictionary<string, object> dcWhere = new Dictionary<string, object>();
                    // The update is limited to the single row with this ID.
                    dcWhere.Add("ID", sId);

                    Dictionary<string, object> dcAllParam = BankMasterDictionary();

                    DbConn.TransBegin();
                    AuditTrailUpdate();
                    bool result = adtEmp.UpdateBankMaster(ref DbConn, true, dcAllParam, dcWhere);
                    if (!result)
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                    DbConn.TransCommit();
                    MsgBox.UpdateSuccess(Page);
                    lblMessageBankMaster.Text = "UPDATE SUCCESSFUL.";
                    MsgBox.UpdateSuccess(Page);
                }
                catch (Exception ex)
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }

            // Returns to the list from page 1, because startcount keeps its default. In the edit
            // path sId is set, so the edited row is highlighted if it is on that page.
            ViewState["rowcount"] = null;
            mvMain.ActiveViewIndex = 0;

            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 9;
            }
            else if (sQueryString == "2")
            {
                ddlPageSize.Visible = false;
                psize = 7;
            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            Search();
            CloseDB();
        }

        /// <summary>
        /// Only inserts when in add mode. On success or in edit mode it clears the form and stays
        /// on the entry view. CommandArgument is not reset, so the next save is also an insert.
        /// </summary>
        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {            
            bool blnCheck = false;
            OpenDB();
            if (btnAddNew.CommandArgument == "AddNew")
            {
                if (!adtEmpGlobal.CheckHasRecord(ref DbConn, true, ref blnCheck, "BANKMASTER", "BANK_ID", "BANK_BRANCH", txtBankId.Text, txtBankBranch.Text))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                }

                if (!blnCheck)
                {
                    try
                    {
                        Dictionary<string, object> dcAllParam = BankMasterDictionary();
                        // The audit entry is built here before TransBegin, so it reads
                        // DbConn.dbTrans as it is before the transaction starts.
                        AuditTrailInsert();
                        DbConn.TransBegin();
                        if (!adtEmp.InsertBankMaster(ref DbConn, true, dcAllParam))
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                        DbConn.TransCommit();

                        lblMessageBankMaster.Text = "SAVE SUCCESSFUL.";
                        MsgBox.SaveSuccess(Page);
                    }
                    catch (Exception ex)
                    {
                        MsgBox.ErrPrompt(Page, ex.Message);
                    }
                }
                else if (blnCheck)
                {
                    lblErrorMessageBankMaster.Text = "DUPLICATE BANK MASTER CODE";
                    MsgBox.ErrPrompt(Page, lblErrorMessageBankMaster.Text);
                    ViewState["rowcount"] = null;
                    mvMain.ActiveViewIndex = 1;
                    CloseDB();
                    return;
                }
            }
            // Clear runs even after a failed duplicate check, which has already returned, so it
            // only clears after a save or outside add mode.
            Clear();
            CloseDB();
            ScriptManager2.SetFocus(txtBankId.ClientID);
            ViewState["rowcount"] = null;
        }

        /// <summary>
        /// Opens an empty entry form in add mode. The grid is unbound, so its DataKeys are empty
        /// until Cancel or Save rebinds it. CommandArgument is kept in the button's view state,
        /// which is how later postbacks know they are in add mode.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {

            mvMain.ActiveViewIndex = 1;
            gvBankMaster.DataSource = null;
            gvBankMaster.DataBind();
            txtBankId.Enabled = true;
            Clear();
            ScriptManager2.SetFocus(txtBankId.ClientID);
            txtSearchBankMaster.Text = "";
            divSearch.Visible = false;
            btnAddNew.CommandArgument = "AddNew";
        }

        /// <summary>
        /// Reads the keys from the clicked row's DataKeys. The delete stops, showing an "already
        /// used" message, only when both EMP_BNK checks, one for the code and one for the branch,
        /// return false.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            OpenDB();
            GridViewRow row = (sender as Button).NamingContainer as GridViewRow;

            string strBankIdDel = ((this.gvBankMaster.DataKeys[row.RowIndex].Values)["BANK_ID"]).ToString().Trim();
            string strBankBranchDel = ((this.gvBankMaster.DataKeys[row.RowIndex].Values)["BANK_BRANCH"]).ToString().Trim();
            bool chkDelete1 = DbConn.ChkPrim(strBankIdDel, string.Empty, true, "EMP_BNK", "BANK_ID");
            bool chkDelete2 = DbConn.ChkPrim(strBankBranchDel, string.Empty, true, "EMP_BNK", "BANK_BRANCH");

            if (chkDelete1 == false && chkDelete2 == false)
            {
                lblErrorMessageBankMaster.Text = "Can not delete. Already used by Employee";
                MsgBox.ErrPrompt(Page, lblErrorMessageBankMaster.Text);
                return;
            }

            string strID = ((this.gvBankMaster.DataKeys[row.RowIndex].Values)["ID"]).ToString();
            string sBankId = ((this.gvBankMaster.DataKeys[row.RowIndex].Values)["BANK_ID"]).ToString().ToUpper().Trim();
            // The CHEQ and CASH codes can never be deleted, compared after upper-casing and
            // trimming.
            if (sBankId == "CHEQ" || sBankId == "CASH")
            {
                lblErrorMessageBankMaster.Text = sBankId + " can not Delete.";
                MsgBox.MsgPrompt(Page, lblErrorMessageBankMaster.Text);
                return;
            }

            try
            {
                Dictionary<string, object> dcDelParam = new Dictionary<string, object>();
                dcDelParam.Add("ID", strID);

                // The audit entry is written before TransBegin, then the row is deleted by ID
                // alone.
                AuditTrailDelete(sBankId);
                DbConn.TransBegin();
                if (!adtEmp.DeleteBankMaster(ref DbConn, true, dcDelParam))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
                DbConn.TransCommit();

                txtBankId.Text = string.Empty;
                MsgBox.DeletSuccess(Page);
                lblMessageBankMaster.Text = "DATA DELETED.";
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(Page, ex);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 9;
            }
            else if (sQueryString == "2")
            {
                ddlPageSize.Visible = false;
                psize = 7;
            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            // Stays on the page shown in ddlPages when reloading, and Search recounts so that the
            // page count reflects the deletion.
            startcount = ddlPages.SelectedIndex + 1;
            Search();

            sBankId = string.Empty;
            CloseDB();
        }

        /// <summary>
        /// Picker mode: sends the clicked row's code, branch and name to the client function
        /// SetValue. JavaScriptStringEncode keeps quotes in the values from breaking the script
        /// literal. A fixed script key means one registration per response.
        /// </summary>
        protected void imgSelectToDDL_Click(object sender, EventArgs e)
        {
            GridViewRow row = (sender as Button).NamingContainer as GridViewRow;

            string strBankId = ((this.gvBankMaster.DataKeys[row.RowIndex].Values)["BANK_ID"]).ToString().Trim();
            string strBankBranch = ((this.gvBankMaster.DataKeys[row.RowIndex].Values)["BANK_BRANCH"]).ToString().Trim();
            string strBankName = ((this.gvBankMaster.DataKeys[row.RowIndex].Values)["BankName"]).ToString().Trim();

            string strScript = "SetValue('" + HttpUtility.JavaScriptStringEncode(strBankId) + "','" + HttpUtility.JavaScriptStringEncode(strBankBranch) + "','" + HttpUtility.JavaScriptStringEncode(strBankName) + "');";

            ScriptManager.RegisterStartupScript(Page, typeof(GridView), "keyBankMasterClientBlock", strScript, true);

            mvMain.ActiveViewIndex = 0;
        }

        /// <summary>
        /// Loads the clicked row into the form from the cached page rows and switches to the entry
        /// view. hfCode stores the ID for AuditTrailUpdate and the update. Save and Add Another is
        /// hidden because this is an edit.
        /// </summary>
        protected void imgSelect_Click(object sender, EventArgs e)
        {
            GridViewRow row = (sender as Button).NamingContainer as GridViewRow;
            sId = ((this.gvBankMaster.DataKeys[row.RowIndex].Values)["ID"]).ToString();

            OpenDB();
            GetBankMasterByID(sId.ToInt());
            CloseDB();

            mvMain.ActiveViewIndex = 1;

            hfCode.Value = sId.Trim();
            btnSaveAndAddAnother.Visible = false;
        }
        #endregion

        protected void gvBankMaster_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Client-side hover highlighting, set on every row the grid creates, header included.
            e.Row.Attributes["onmouseover"] = "this.style.cursor='cursor';this.style.backgroundColor='#FFFF99'";
            e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
        }


        #region Pagination
        /// <summary>
        /// Builds " AND BANK_ID LIKE a AND  BANK_BRANCH LIKE b AND BANKNAME LIKE c", where only the
        /// column chosen in ddlSearchBy (BID, BRID or BNAME) gets the typed text. The others get "
        /// '%%'", which matches any non-null value.
        /// </summary>
        protected string SearchParam()
        {
            string sqlText1 = string.Empty;
            string sqlText2 = string.Empty;
            string sqlText5 = string.Empty;
            string strSearch = string.Empty;

            if (ddlSearchBy.SelectedValue == "BID")
            {
                if (!string.IsNullOrEmpty(txtSearchBankMaster.Text))
                {
                    // Quotes are doubled so the text stays inside the SQL literal. For example,
                    // ab'c becomes '%ab''c%'.
                    sqlText1 = string.Format("'%{0}%'", txtSearchBankMaster.Text.Trim().Replace("'", "''"));
                    // With an empty argument, this format gives " '%%'", a leading space followed
                    // by the match-anything pattern.
                    sqlText2 = string.Format("{0} '%{0}%'", string.Empty);
                    sqlText5 = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    sqlText1 = string.Format("{0} '%{0}%'", string.Empty);
                    sqlText2 = string.Format("{0} '%{0}%'", string.Empty);
                    sqlText5 = string.Format("{0} '%{0}%'", string.Empty);
                }
            }

            if (ddlSearchBy.SelectedValue == "BRID")
            {
                if (!string.IsNullOrEmpty(txtSearchBankMaster.Text))
                {
                    sqlText2 = string.Format("'%{0}%'", txtSearchBankMaster.Text.Trim().Replace("'", "''"));
                    sqlText1 = string.Format("{0} '%{0}%'", string.Empty);
                    sqlText5 = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    sqlText1 = string.Format("{0} '%{0}%'", string.Empty);
                    sqlText2 = string.Format("{0} '%{0}%'", string.Empty);
                    sqlText5 = string.Format("{0} '%{0}%'", string.Empty);
                }
            }

            if (ddlSearchBy.SelectedValue == "BNAME")
            {
                if (!string.IsNullOrEmpty(txtSearchBankMaster.Text))
                {
                    sqlText5 = string.Format("'%{0}%'", txtSearchBankMaster.Text.Trim().Replace("'", "''"));
                    sqlText1 = string.Format("{0} '%{0}%'", string.Empty);
                    sqlText2 = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    sqlText1 = string.Format("{0} '%{0}%'", string.Empty);
                    sqlText2 = string.Format("{0} '%{0}%'", string.Empty);
                    sqlText5 = string.Format("{0} '%{0}%'", string.Empty);
                }
            }
            strSearch = " AND BANK_ID LIKE " + sqlText1 + " AND  BANK_BRANCH LIKE " + sqlText2 + " AND BANKNAME LIKE " + sqlText5;

            return strSearch;
        }

        /// <summary>
        /// Sets psize for the mode and reads the saved rowcount. It then works out pcount, pstart
        /// and pend for the current startcount, and saves pcount and startcount for Paginate.
        /// </summary>
        protected void GetPage()
        {
            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 9;
            }
            else if (sQueryString == "2")
            {
                ddlPageSize.Visible = false;
                psize = 7;
            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            if (ViewState["rowcount"] != null)
            {
                rowcount = (int)ViewState["rowcount"];
            }

            // rowcount / psize is integer division, so the result is already rounded down. The
            // remainder check then rounds up. For example, 23 rows at 10 per page gives 2, plus 1
            // for the remainder of 3, so 3 pages. 0 rows gives 0 pages.
            pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount / psize)));
            if (rowcount % psize != 0)
            {
                pcount += 1;
            }
            ViewState["pcount"] = pcount;
            // One-based inclusive range. Page 3 at size 10 gives rows 21 to 30. The last page can
            // run past rowcount, and the adapter returns only the rows that exist.
            pstart = (startcount - 1) * psize + 1;
            pend = pstart - 1 + psize;
            ViewState["startcount"] = startcount;
            lblFooter.Text = rowcount + " Record found.";
        }

        /// <summary>
        /// A new page size goes back to page 1, because startcount is not restored here.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 9;
            }
            else if (sQueryString == "2")
            {
                ddlPageSize.Visible = false;
                psize = 7;
            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }
            OpenDB();
            Search();
            CloseDB();
        }

        /// <summary>
        /// Jumps to the chosen page, using the row count saved in ViewState instead of counting
        /// again, and rebuilds the filter because searchparam is not kept between requests.
        /// </summary>
        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 9;
            }
            else if (sQueryString == "2")
            {
                ddlPageSize.Visible = false;
                psize = 7;
            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }
            searchparam = SearchParam();
            startcount = ddlPages.SelectedIndex + 1;
            OpenDB();
            getAllMasterBank(sId);
            CloseDB();
        }

        /// <summary>
        /// Restores pcount and startcount, then moves according to the button's CommandArgument.
        /// Prev stops at page 1 and next stops at pcount. For example, with 3 pages on page 3,
        /// "next" sees currIndex 2, which is not below 2, so the page stays the same. An unknown
        /// argument leaves the page unchanged.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 9;
            }
            else if (sQueryString == "2")
            {
                ddlPageSize.Visible = false;
                psize = 7;
            }
            else
            {
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            if (ViewState["pcount"] != null)
            {
                pcount = (int)ViewState["pcount"];
            }

            if (ViewState["startcount"] != null)
            {
                startcount = (int)ViewState["startcount"];
            }

            int currIndex = startcount - 1;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount = 1;
                    break;
                case "prev":
                    if (currIndex > 0)
                    {
                        startcount--;
                    }
                    break;
                case "next":
                    if (currIndex < pcount - 1)
                    {
                        startcount++;
                    }
                    break;
                case "last":
                    startcount = pcount;
                    break;
            }
            OpenDB();
            Search();
            CloseDB();
        }

        /// <summary>
        /// Counts the matching rows first, so that GetPage has a current rowcount, then fetches and
        /// binds the page for startcount.
        /// </summary>
        protected void Search()
        {
            searchparam = SearchParam();
            // CHeck RowCount
            if (!adtEmp.GetRowCountBankMaster(ref DbConn, sCountry, searchparam, ref rowcount))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            ViewState["rowcount"] = rowcount;

            getAllMasterBank(sId);
        }

        /// <summary>
        /// Keeps PageIndex in step with the page number the adapter fetched. It refills ddlPages
        /// with the numbers 1 to pcount, selecting the current page, and sets the enabled state and
        /// style of each navigation button.
        /// </summary>
        protected void gvBankMaster_DataBound(object sender, EventArgs e)
        {
            gvBankMaster.PageIndex = startcount - 1;
            if (ddlPages != null)
            {
                ddlPages.Items.Clear();
                for (int i = 0; i < pcount; i++)
                {
                    int j = i + 1;
                    ListItem item = new ListItem(j.ToString(), j.ToString());
                    ddlPages.Items.Add(item);
                    if (i == gvBankMaster.PageIndex)
                    {
                        item.Selected = true;
                    }
                }
            }
            if (lblPageCount != null)
            {
                lblPageCount.Text = pcount.ToString();
            }

            ///// Disable Button if require            
            btnFirst.Enabled = true;
            btnFirst.CssClass = "moveFirst";
            btnPrevious.Enabled = true;
            btnPrevious.CssClass = "movePrevious";
            btnLast.Enabled = true;
            btnLast.CssClass = "moveLast";
            btnNext.Enabled = true;
            btnNext.CssClass = "moveNext";

            // A single page disables all four buttons. On the first page, first and prev are
            // disabled. On the last page, next and last are disabled.
            if (ddlPages.Items.Count == 1)
            {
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
                if (gvBankMaster.PageIndex == 0)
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
                if (gvBankMaster.PageIndex + 1 == pcount)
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
        #endregion

        /// <summary>
        /// Picker mode Enter key: picks the first row the grid holds. If the search text changed,
        /// its TextChanged handler runs earlier in the same postback and rebinds the grid, so row 0
        /// is the first match of the new search. An empty grid picks nothing.
        /// </summary>
        protected void btnHiddenSearch_OnClick(object sender, EventArgs e)
        {
            if (this.gvBankMaster.DataKeys.Count == 0)
            {
                return;
            }
            string strBankId = ((this.gvBankMaster.DataKeys[0].Values)["BANK_ID"]).ToString().Trim();
            string strBankBranch = ((this.gvBankMaster.DataKeys[0].Values)["BANK_BRANCH"]).ToString().Trim();
            string strBankName = ((this.gvBankMaster.DataKeys[0].Values)["BankName"]).ToString().Trim();

            string strScript = "SetValue('" + HttpUtility.JavaScriptStringEncode(strBankId) + "','" + HttpUtility.JavaScriptStringEncode(strBankBranch) + "','" + HttpUtility.JavaScriptStringEncode(strBankName) + "');";

            ScriptManager.RegisterStartupScript(Page, typeof(GridView), "keyBankMasterClientBlock", strScript, true);
            mvMain.ActiveViewIndex = 0;
        }
    }
}
