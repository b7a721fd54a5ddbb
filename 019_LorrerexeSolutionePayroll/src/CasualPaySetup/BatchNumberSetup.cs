/*
 * Runs a web page for keeping casual batch number codes: it lists them in a paged, searchable grid
 * and lets users add, edit, delete and activate or deactivate them through the code service.
 * Page_Load checks the session, reads the "casual_batch_mapping" setting and, on first load only,
 * fills the dropdowns and the grid. The grid and the entry form take turns on screen through
 * DivEnableDisable and ShowNewHeader. btnAddNew.CommandArgument tells the save handlers whether to
 * insert or update. Paging state lives in ViewState ("rowcount", "pcount", "startcount") and in
 * Session ("pstart", "pend", "pcount", "startcount", "psize"). Handlers clear these keys so that
 * GetPage, called from LoadAndDataBind, works out the page window again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using System.Text.RegularExpressions;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class BatchNumberSetup : EPayrollBasePage
    {
        /// <summary>
        /// Set again on every request in Page_Load and passed to every code and period service call
        /// made by the page.
        /// </summary>
        private AccessToken accesstoken;

        #region ViewState_List
        /// <summary>
        /// Creates an empty list in ViewState on first access, so callers never get null; after
        /// that, the same stored list comes back on each access.
        /// </summary>
        public List<Code> ViewState_List
        {
            get
            {
                if (ViewState["vs_grid_data"] == null) ViewState["vs_grid_data"] = new List<Code>();
                System.Diagnostics.Debug.Assert(ViewState["vs_grid_data"] is List<Code>);
                return (List<Code>)ViewState["vs_grid_data"];
            }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both tokens must be in the session; if either one is missing, the user is sent to
            // the solution's timeout page before any setup runs.
            if (Session["LoginToken"] == null
              || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            String Code = string.Empty;

            accesstoken = GetAccessToken();
            // Registering the grid as a postback control makes its buttons cause full postbacks
            // instead of partial updates inside the update panel.
            ScriptManager.GetCurrent(this).RegisterPostBackControl(gvCodeTable);

            HtmlAnchor menu = (HtmlAnchor)Master.FindControl("menu_batch");
            menu.Attributes.Add("class", "nav-link active");

            if (EPayrollSession.IsSmartSearch == "0")
            {
                // Unless smart search is on, pressing Enter (key code 13) in the search box clicks
                // the search button and stops the browser's default form submit.
                txtNormalSearch.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + btnNormalSearch.ClientID + "').click();return false;}} else {return true}; ");
            }

            Lorrerex.eSolution.ePayroll.Core.BaseAdapter objSetup = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            // The setting is read again on every request and lowercased; the value "dep" turns on
            // department and period mapping for batches throughout the page.
            batchSetupMapping = objSetup.LoadSetupParam("casual_batch_mapping", "ePayroll").ToLower();

            btnSaveAndAddAnother.Visible = true;

            if (string.IsNullOrEmpty(EPayrollSession.sUserId))
            {
                EPayrollSession.sUserId = LoginSession.EmpNo;
            }

            // The category is fixed to BAT, and the category dropdown is later locked to this
            // value.
            Code = "BAT";

            if (!IsPostBack)
            {
                // A stored row index of 0 makes the first grid row selectable again once edit mode
                // is set.
                ViewState["RowIndex"] = 0;
                // Periods and departments are bound only under "dep" mapping, so in other modes
                // ddlPeriod and ddlDepartment keep just their markup items.
                if (batchSetupMapping == "dep")
                {
                    //---Data bind period-----------
                    PeriodDataBind();
                    //---Bind Dropdownlist----------
                    DropdownListDataBind();
                }

                CategoryDropdown();
                // Binding must come after the dropdowns are filled, and UserAccess must come after
                // binding, because UserAccess greys out cells in rows that already exist.
                LoadAndDataBind();
                DivEnableDisable(true);
                UserAccess();
                btnSaveAndAddAnother.Visible = true;


                ddlCategory.SelectedValue = Code;
                ddlCategory.Enabled = false;
                ShowNewHeader(true);
                hfEditValue.Value = string.Empty;

                // Preselects the login period only if that value is in the list; otherwise the
                // blank item is chosen.
                ddlPeriod.SelectedValue = ddlPeriod.Items.FindByValue(LoginSession.Period) != null ? LoginSession.Period : "";



            }

            LoadValidationDialog(350);
            JqueryConfirmDialog(85);
        }
        /// <summary>
        /// Fills the department dropdown, first with the departments linked to the user and, if
        /// there are none, with every active DEP code.
        /// </summary>
        private void DropdownListDataBind()
        {

            AccessTokenDB dbtoken = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUser = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
            DataTable dtDepartment = new DataTable();


            dtDepartment = objUser.GetDepartmentByUserID("DEFAULT", Lorrerex.eSolution.ePayroll.EPayrollSession.sUserId, dbtoken).Tables[0];

            if (dtDepartment != null && dtDepartment.Rows.Count > 0)
            {
                DataColumn dc = dtDepartment.Columns.Add("DESC_CODE");
                // Adds a computed column that joins the second and first columns as "description
                // [code]", for example "Finance" and "FIN" become "Finance [FIN]".
                dc.Expression = dtDepartment.Columns[1].ColumnName + "+' ['+" + dtDepartment.Columns[0].ColumnName + "+']'";
                dtDepartment.DefaultView.Sort = dtDepartment.Columns[1].ColumnName + " ASC";
                ddlDepartment.DataSource = dtDepartment; ddlDepartment.DataBind();
            }
            else
            {
                Code obj = new Code();
                obj.IsActive = 1;
                obj.Category.Code = "DEP";
                Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient objCode = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
                AccessToken accesstoken = GetAccessToken();

                dtDepartment = objCode.LoadCodeandDescriptionbyCategoryandIsActive(obj, accesstoken).Tables[0];
                if (dtDepartment.Rows.Count > 0)
                {
                    DataColumn dc = dtDepartment.Columns.Add("DESC_CODE");
                    dc.Expression = dtDepartment.Columns[1].ColumnName + "+' ['+" + dtDepartment.Columns[0].ColumnName + "+']'";
                    dtDepartment.DefaultView.Sort = dtDepartment.Columns[1].ColumnName + " ASC";
                    // Renames CODE so that the fallback table offers the same DEPARTMENT_CODE
                    // column as the per-user table, letting one dropdown binding fit both sources.
                    dtDepartment.Columns["CODE"].ColumnName = "DEPARTMENT_CODE";
                    ddlDepartment.DataSource = dtDepartment; ddlDepartment.DataBind();
                }
            }
            // A blank first item lets "no department" be chosen and lets the other methods reset
            // the selection with "".
            ddlDepartment.Items.Insert(0, new ListItem("", ""));

        }

        /// <summary>
        /// Shows or hides the add, delete and activate controls from the user's access row for this
        /// page, kept in the session's EPayrollToken.
        /// </summary>
        private void UserAccess()
        {

            DataTable dtAcc = null;

            if (Session["EPayrollToken"] != null)
            {
                dtAcc = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView dv = new DataView(dtAcc);
                // Picks the access row that matches the fixed parent and node IDs; if no row
                // matches, every control keeps its current visibility.
                dv.RowFilter = "PARENT_ID = '10070000' AND NODE_ID='1070018'";

                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAddNew.Visible = true;
                    }
                    else
                    {
                        btnAddNew.Visible = false;
                    }

                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnDelete.Visible = true;
                    }
                    else
                    {
                        btnDelete.Visible = false;
                        // Without delete rights, the first cell of each row that is already bound
                        // is disabled, greyed out and given an "Access Denied" tooltip.
                        for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                        {
                            gvCodeTable.Rows[i].Cells[0].Enabled = false;
                            gvCodeTable.Rows[i].Cells[0].BackColor = System.Drawing.Color.Gray;
                            gvCodeTable.Rows[i].Cells[0].ToolTip = "Access Denied";
                        }
                    }

                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        // The activate button is made visible only when edit is allowed and add is
                        // "F"; when add is "T", the markup visibility stays as it is.
                        if (dv[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnIsActivate.Visible = true;
                        }
                    }
                    else
                    {
                        btnIsActivate.Visible = false;
                        // Without edit rights, the second cell of each bound row is locked in the
                        // same way.
                        for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                        {
                            gvCodeTable.Rows[i].Cells[1].Enabled = false;
                            gvCodeTable.Rows[i].Cells[1].BackColor = System.Drawing.Color.Gray;
                            gvCodeTable.Rows[i].Cells[1].ToolTip = "Access Denied";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// These paging fields are reset on every request; GetPage and Paginate load them back from
        /// ViewState and Session.
        /// </summary>
        private int rowcount = 0;
        private int psize = 0;
        private int pstart = 0;
        private int pend = 0;
        private int pcount = 0;
        private int startcount = 1;
        public string batchSetupMapping = "";
        /// <summary>
        /// Set by btnSaveAndViewList_Click so that GetPage jumps to the last page, where a new
        /// record is expected to appear.
        /// </summary>
        private bool IsAddNew = false;

        public string ReplaceKeyWords(Match m)
        {
            return "<span class=highlight>" + m.Value + "</span>";
        }

        /// <summary>
        /// Builds a pattern from the search text with each space turned into an alternation, so "ab
        /// cd" becomes "ab|cd", and wraps each case-insensitive match in a highlight span through
        /// ReplaceKeyWords.
        /// </summary>
        public string Highlight(string InputTxt)
        {
            Regex RegExp;
            string strTmp;
            strTmp = txtNormalSearch.Text.ToString();
            RegExp = new Regex(strTmp.Replace(" ", "|").Trim(), RegexOptions.IgnoreCase);
            return RegExp.Replace(InputTxt, new MatchEvaluator(ReplaceKeyWords));
        }
        #region Divstatus
        /// <summary>
        /// true shows divCodeSetupDetail and hides divCodeSetup, false does the reverse, and both
        /// clear the search text and switch the header tables to match.
        /// </summary>
        private void DivEnableDisable(bool enable)
        {

            divCodeSetup.Visible = !enable;
            divCodeSetupDetail.Visible = enable;
            txtNormalSearch.Text = "";
            ShowNewHeader(enable);
        }
        #endregion

        #region "PageMethods"
        private void CategoryDropdown()
        {
            ddlCategory.Items.Insert(0, new ListItem("CASUAL BATCH NUMBER", "BAT"));
        }
        #endregion

        /// <summary>
        /// Loads one page of BAT codes into the grid: it builds the filter, gets the total count
        /// once, works out the row window, then binds and colours the rows.
        /// </summary>
        private void LoadAndDataBind()
        {
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient objCode = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            Code codeAttributes = new Code();

            codeAttributes.SearchBy = GetSearchParam();
            codeAttributes.Category.Code = "BAT";

            psize = Convert.ToInt16(ddlPageSize.SelectedValue);

            #region "rowcount"

            // The count is requested only when "rowcount" is empty, so handlers that change data
            // or filters clear it first to force a recount.
            if (this.ViewState["rowcount"] == null || this.ViewState["rowcount"].ToString() == string.Empty)
            {
                int iRes = objCode.GetBatchCount(codeAttributes, accesstoken);
                this.ViewState["rowcount"] = iRes;
            }

            // GetPage uses psize and the cached rowcount to set pstart and pend. With 23 rows and
            // a page size of 10 on first load, for example, it asks for rows 21 to 30.
            GetPage();
            codeAttributes.Start = pstart;
            codeAttributes.End = pend;

            #endregion
            DataTable dt;

            dt = objCode.LoadCasualBatch(codeAttributes, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                gvCodeTable.DataSource = dt;
                gvCodeTable.DataBind();
                gvCodeTable.UseAccessibleHeader = true;
                if (dt.Rows.Count == 0 && rdolist.SelectedValue == "1")
                {
                    if (ddlPages.Items.Count > 0)
                        this.ViewState["rowcount"] = null;
                }

                // When the grid is in edit mode (hfEditValue "T"), the row last opened for editing
                // is selected again; otherwise no row is selected.
                RowIndex = this.ViewState["RowIndex"] != null ? Convert.ToInt32(this.ViewState["RowIndex"]) : 0;
                if (hfEditValue.Value == "T" && RowIndex >= 0)
                    gvCodeTable.SelectedIndex = RowIndex;
                else
                    gvCodeTable.SelectedIndex = -1;
            }
            else
            {
                // Binding null raises gvCodeTable_DataBound, which enables the navigation buttons,
                // so they are disabled again here, after the bind.
                gvCodeTable.DataSource = null;
                gvCodeTable.DataBind();

                btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
            }

            //LOAD STATUS ROW
            if (gvCodeTable.Rows.Count > 0)
            {
                // Rows whose active checkbox is unchecked get a light salmon eighth cell, which
                // marks inactive codes in the list.
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    CheckBox chkActive = (CheckBox)gvCodeTable.Rows[i].FindControl("chkIsActive");

                    if (!chkActive.Checked)
                        gvCodeTable.Rows[i].Cells[7].BackColor = Color.LightSalmon;
                }
            }

        }

        /// <summary>
        /// Copies a selected record into the form and stores its description in hfCodeDesc so that
        /// an update can tell whether the description changed.
        /// </summary>
        private void PopuplateData(Code obj)
        {

            txtCode.Text = obj.CODE;
            txtDescription.Text = obj.DESC;
            hfCodeDesc.Value = obj.DESC;

            if (batchSetupMapping == "dep")
            {

                // Selects the stored department and period only when the dropdown contains them;
                // otherwise the blank item is chosen.
                ddlDepartment.SelectedValue = (ddlDepartment.Items.FindByValue(obj.MAPCODE.Trim()) != null) ? obj.MAPCODE.Trim() : "";
                ddlPeriod.SelectedValue = (ddlPeriod.Items.FindByValue(obj.PeriodFor.Trim()) != null) ? obj.PeriodFor.Trim() : "";
            }

            btnSaveAndAddAnother.Visible = false;
            ddlCategory.Enabled = false;

            // The code cannot be changed while editing; only the description and the mapping can.
            txtCode.Enabled = false;
        }
        protected void ShowNewHeader(bool b)
        {
            tblNew.Visible = b;
            tblModify.Visible = (!b);
        }

        #region "Button Events"

        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            ShowNewHeader(false);
            // "AddNew" is the flag both save handlers read to call Insert instead of Update;
            // imgSelect_Click clears it.
            btnAddNew.CommandArgument = "AddNew";
            DivEnableDisable(false);


            txtCode.Text = string.Empty;
            txtDescription.Text = string.Empty;
            ddlDepartment.SelectedValue = "";

            txtCode.Enabled = true;

            ddlCategory.Enabled = false;
            hfEditValue.Value = "T";
            // -1 stops LoadAndDataBind from selecting a grid row while a new record is being
            // entered.
            this.ViewState["RowIndex"] = -1;
        }

        /// <summary>
        /// Saves the form and goes back to the list; when validation fails, the entry form stays on
        /// screen and nothing is saved.
        /// </summary>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            IsAddNew = false;
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient objCode = new CodeService.CodeBALClient();
            Lorrerex.eSolution.ePayroll.BO.ESetup0 objSetUp = new ESetup0();
            Code obj = new Code();


            // Clearing the cached count makes the next load count again, so an insert or update is
            // reflected in the totals.
            this.ViewState["rowcount"] = null;

            if (txtCode.Text.Trim() == "")
            {
                DivEnableDisable(false);
                btnSaveAndAddAnother.Visible = false;
            }
            else if (txtDescription.Text.Trim() == "")
            {
                DivEnableDisable(false);
                btnSaveAndAddAnother.Visible = false;
            }
            else if (batchSetupMapping == "dep" && ddlPeriod.SelectedValue == "")
            {
                DivEnableDisable(false);
                btnSaveAndAddAnother.Visible = false;
            }
            else
            {
                if (ddlCategory.SelectedValue.Trim() == "MAS")
                {
                    txtCode.MaxLength = 1;
                }

                try
                {
                    // Code and description are trimmed and uppercased before they are saved; the
                    // active flag is always set on save.
                    obj.CODE = txtCode.Text.Trim().ToUpper();
                    obj.DESC = txtDescription.Text.Trim().ToUpper();
                    obj.Category.Code = ddlCategory.SelectedValue;
                    obj.IsActive = 1;
                    objSetUp.PayrollCustomTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;

                    obj.MapFor = "DepMap";
                    obj.MAPCODE = ddlDepartment.SelectedValue;
                    obj.PeriodFor = ddlPeriod.SelectedValue;

                    if (btnAddNew.CommandArgument == "AddNew")
                    {
                        // Clearing the session paging window, together with IsAddNew, makes
                        // GetPage recompute it and move to the last page.
                        Session["pstart"] = null;
                        Session["pend"] = null;
                        Session["pcount"] = null;
                        Session["startcount"] = null;
                        Session["psize"] = null;
                        IsAddNew = true;

                        objCode.Insert(obj, objSetUp, accesstoken);
                        JqueryMsgBox(Page, true, MsgBoxMessageType.Save, "Code Setup");
                        IsAddNew = true;
                    }
                    else
                    {
                        char[] length = new char[] { ',' };
                        // The ID is read from hfID with any leading or trailing commas trimmed
                        // off.
                        obj.ID = Convert.ToInt32(hfID.Value.Trim(length));

                        // The comparison ignores case, so a description change that only alters
                        // case does not set IsDuplicate.
                        if (txtDescription.Text.ToUpper() != hfCodeDesc.Value.ToUpper())
                        {
                            obj.IsDuplicate = true;
                        }

                        objCode.Update(obj, accesstoken);
                        JqueryMsgBox(Page, true, MsgBoxMessageType.Update, "Code Setup");
                    }

                }
                catch (Exception ex)
                {
                    MsgBox.MsgPrompt(Page, ex.Message);
                }
                finally
                {
                    // Runs even when Insert or Update throws, so the grid is reloaded and shown
                    // after the error message.
                    LoadAndDataBind();
                    DivEnableDisable(true);
                }

                UserAccess();
                ShowNewHeader(true);
                hfEditValue.Value = "";

            }


        }

        /// <summary>
        /// Binds the periods for the login year into ddlPeriod and puts a blank choice at the top;
        /// a service error is shown in a message box and not thrown.
        /// </summary>
        protected void PeriodDataBind()
        {
            try
            {
                DataSet dsPeriod = new DataSet();
                Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient objPeriod = new Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient();
                Period objPeriodAtt = new Period();

                objPeriodAtt.Year = LoginSession.Year;
                dsPeriod = objPeriod.BindDDLPeriod(objPeriodAtt, accesstoken);

                ddlPeriod.DataSource = dsPeriod.Tables[0]; ddlPeriod.DataBind();
                ddlPeriod.Items.Insert(0, new ListItem("", ""));
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false);
            }


        }

        /// <summary>
        /// Inserts the record and leaves the entry form open and cleared for the next one; records
        /// are only inserted while the form is in add mode.
        /// </summary>
        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {

            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient objCode = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            Lorrerex.eSolution.ePayroll.BO.ESetup0 objSetUp = new ESetup0();
            Code obj = new Code();

            if (txtCode.Text.Trim() == "")
            {
            }
            else if (txtDescription.Text.Trim() == "")
            {
                return;
            }

            else if (batchSetupMapping == "dep" && ddlPeriod.SelectedValue == "")
            {
                return;
            }

            else
            {
                if (ddlCategory.SelectedValue.Trim() == "MAS")
                {
                    txtCode.MaxLength = 1;
                }

                try
                {

                    obj.CODE = txtCode.Text.Trim().ToUpper();
                    obj.DESC = txtDescription.Text.Trim().ToUpper();
                    obj.Category.Code = ddlCategory.SelectedValue;
                    obj.IsActive = 1;
                    objSetUp.PayrollCustomTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;

                    obj.MapFor = "DepMap";
                    obj.MAPCODE = ddlDepartment.SelectedValue;
                    obj.PeriodFor = ddlPeriod.SelectedValue;

                    if (btnAddNew.CommandArgument == "AddNew")
                    {
                        Session["pstart"] = null;
                        Session["pend"] = null;
                        Session["pcount"] = null;
                        Session["startcount"] = null;
                        Session["psize"] = null;
                        objCode.Insert(obj, objSetUp, accesstoken);

                        JqueryMsgBox(Page, true, MsgBoxMessageType.Save, "Code Setup");
                    }

                    // The department is reset only after a successful insert, while code and
                    // description are cleared in finally either way.
                    ddlDepartment.SelectedValue = "";

                }
                catch (Exception ex)
                {
                    MsgBox.MsgPrompt(Page, ex.Message);
                }
                finally
                {
                    btnAddNew.CommandArgument = "AddNew";

                    txtCode.Text = string.Empty;
                    txtDescription.Text = string.Empty;
                    txtCode.Enabled = true;
                }

                ShowNewHeader(false);
                btnAddNew.CommandArgument = "AddNew";
                DivEnableDisable(false);

                txtCode.Text = string.Empty;
                txtDescription.Text = string.Empty;

                txtCode.Enabled = true;

                ddlCategory.Enabled = false;

                UserAccess();
                // Clears the cached count so that the next grid load shows the new total.
                this.ViewState["rowcount"] = null;
                hfEditValue.Value = "";
            }

        }

        /// <summary>
        /// Fills the form from the DataKeys of the row whose button was clicked, so the
        /// DataKeyNames must include ID, CODE, DESC, DEPARTMENT and N1CLAIM.
        /// </summary>
        protected void imgSelect_Click(object sender, EventArgs e)
        {
            Code obj = new Code();

            Button btn = sender as Button;
            GridViewRow grdro = (GridViewRow)btn.NamingContainer;

            obj.ID = Convert.ToInt32(gvCodeTable.DataKeys[grdro.RowIndex].Values["ID"]);
            obj.CODE = gvCodeTable.DataKeys[grdro.RowIndex].Values["CODE"].ToString().Trim();
            obj.DESC = gvCodeTable.DataKeys[grdro.RowIndex].Values["DESC"].ToString().Trim();

            obj.MAPCODE = gvCodeTable.DataKeys[grdro.RowIndex].Values["DEPARTMENT"].ToString().Trim();
            obj.PeriodFor = gvCodeTable.DataKeys[grdro.RowIndex].Values["N1CLAIM"].ToString().Trim();


            hfID.Value = obj.ID.ToString();
            DivEnableDisable(false);
            // An empty CommandArgument puts the save handlers into update mode, which uses the ID
            // stored in hfID.
            btnAddNew.CommandArgument = string.Empty;
            PopuplateData(obj);
            hfEditValue.Value = "T";
            // Stores the edited row's index so that LoadAndDataBind can select it again after the
            // save.
            this.ViewState["RowIndex"] = grdro.RowIndex;
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Code codeAttributes = new Code();
            codeAttributes.Category.Code = ddlCategory.SelectedValue;

            LoadAndDataBind();
            DivEnableDisable(true);
            ShowNewHeader(true);
            UserAccess();
            hfEditValue.Value = "";
        }

        /// <summary>
        /// Deletes each checked row one at a time; the count is cleared first so the reload shows
        /// the new total.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            this.ViewState["rowcount"] = null;

            bool Valid = false;
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient objCode = new CodeService.CodeBALClient();
            Code obj = new Code();
            obj.Category.Code = ddlCategory.SelectedValue.Trim().ToUpper();

            try
            {
                if (ddlCategory.SelectedValue == "UPF")
                {
                    obj.IsProfileDelete = true;
                }

                // The loop stops at the first protected code; deletes already sent for earlier
                // checked rows stay done.
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {

                    CheckBox chkBx = (System.Web.UI.WebControls.CheckBox)gvCodeTable.Rows[i].Cells[0].FindControl("cbSelectAll_item");
                    if (chkBx.Checked)
                    {
                        Valid = true;
                        // Reads DataKeys by position: value 1 is taken as the code and value 0 as
                        // the ID.
                        obj.CODE = gvCodeTable.DataKeys[i].Values[1].ToString().ToUpper().Trim();

                        if (obj.CODE == "DEFAULT")
                        {
                            JqueryMsgBox(Page, false, "DEFAULT PROFILE code can not DELETE.", "CODE SETUP");
                            LoadAndDataBind();
                            UserAccess();
                            return;

                        }
                        else if (obj.CODE == "NONE")
                        {
                            JqueryMsgBox(Page, false, obj.CODE + " code cannot DELETE.", "CODE SETUP");
                            LoadAndDataBind();
                            UserAccess();
                            return;
                        }
                        else if ((obj.CODE == "NMGT" || obj.CODE == "MGT") && obj.Category.Code == "CLS")
                        {
                            JqueryMsgBox(Page, false, obj.CODE + " code cannot DELETE.", "CODE SETUP");
                            LoadAndDataBind();
                            UserAccess();
                            return;
                        }

                        obj.ID = Convert.ToInt32(gvCodeTable.DataKeys[i].Values[0]);
                        objCode.Delete(obj, accesstoken);
                    }

                }

                // Valid stays false when no checkbox is checked, and then no service call is made.
                if (!Valid)
                {
                    MsgBox.MsgPrompt(Page, "Please check at least one.");
                    return;
                }
                else
                {
                    JqueryMsgBox(Page, true, MsgBoxMessageType.Delete, "Code Setup");

                    gvCodeTable.SelectedIndex = -1;
                    LoadAndDataBind();
                    UserAccess();
                }

            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(Page, ex.Message);
            }

        }

        #endregion

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            Code codeAttributes = new Code();

            codeAttributes.Category.Code = ddlCategory.SelectedValue;

            LoadAndDataBind();
            UserAccess();
        }

        /// <summary>
        /// Sends the checkbox state of every visible row in one list update, not only the rows that
        /// changed.
        /// </summary>
        protected void btnIsActivate_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient objCode = new CodeService.CodeBALClient();

            System.Collections.Generic.List<Code> list = new System.Collections.Generic.List<Code>();

            try
            {
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    Code obj = new Code();
                    CheckBox chk = (CheckBox)gvCodeTable.Rows[i].FindControl("chkIsActive");
                    if (chk.Checked)
                    {
                        obj.IsActive = 1;
                    }
                    else
                    {
                        obj.IsActive = 0;

                        // An unchecked NONE row stops the whole request before any update is sent,
                        // so the other rows are not changed either.
                        if (gvCodeTable.DataKeys[i].Values["CODE"].ToString().Trim().ToUpper() == "NONE")
                        {
                            MsgBox.MsgPrompt(Page, "NONE, cannot be deactivated.");
                            return;
                        }
                    }
                    obj.ID = Convert.ToInt32(gvCodeTable.DataKeys[i].Values["ID"]);
                    list.Add(obj);
                }
                objCode.UpdateWithListObj(list, accesstoken);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Restores the current page number from ViewState before the grid is reloaded.
            if (this.ViewState["startcount"] != null) startcount = (int)this.ViewState["startcount"];

            LoadAndDataBind();

            JqueryMsgBox(Page, true, MsgBoxMessageType.Save, "Code Setup");
        }

        /// <summary>
        /// Builds the SQL filter text passed as SearchBy: "C" matches the search text against CODE
        /// and "D" against DESC, while the other column gets a match-all pattern.
        /// </summary>
        protected string GetSearchParam()
        {
            string vSearch1 = string.Empty, vSearch2 = string.Empty, Result = string.Empty;
            string searchType = ddlSearchBy.SelectedValue;

            #region "Searching"
            if (searchType == "C")
            {
                if (!string.IsNullOrEmpty(txtNormalSearch.Text))
                {
                    // Single quotes are doubled for the SQL literal, so O'Neil becomes CODE LIKE
                    // '%O''Neil%'.
                    vSearch1 = String.Format("'%{0}%'", txtNormalSearch.Text.Trim().Replace("'", "''"));
                    // Formatting with an empty string gives " '%%'", a pattern that matches any
                    // non-null value.
                    vSearch2 = String.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    vSearch1 = String.Format("{0} '%{0}%'", string.Empty);
                    vSearch2 = String.Format("{0} '%{0}%'", string.Empty);
                }

            }
            if (searchType == "D")
            {
                if (!string.IsNullOrEmpty(txtNormalSearch.Text))
                {
                    vSearch1 = String.Format("{0} '%{0}%'", string.Empty);
                    vSearch2 = String.Format("'%{0}%'", txtNormalSearch.Text.Trim().Replace("'", "''"));
                }
                else
                {
                    vSearch1 = String.Format("{0} '%{0}%'", string.Empty);
                    vSearch2 = String.Format("{0} '%{0}%'", string.Empty);
                }

            }


            // The list option "1" limits the results to active codes.
            string ActiveActive = ((rdolist.SelectedValue == "1") ? " AND ISACTIVE=1 " : "");

            Result = "(CODE LIKE " + vSearch1 + " ) AND  ([DESC] LIKE " + vSearch2 + " )" + ActiveActive;
            return Result;
            #endregion
        }

        #region "Paging Method"  
        /// <summary>
        /// Works out the row window for the current page and saves it to Session, and the page
        /// number to ViewState.
        /// </summary>
        protected void GetPage()
        {
            if (this.ViewState["rowcount"] != null) rowcount = (Int32)this.ViewState["rowcount"];

            if (this.Session["pstart"] == null)
            {
                // rowcount / psize is integer division, and the remainder check adds one page;
                // with 23 rows and a page size of 10, 23 / 10 = 2, and 23 % 10 = 3, so pcount is
                // 3.
                pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount / psize)));
                if (rowcount % psize != 0) pcount++;
                this.ViewState["pcount"] = pcount;

                // On first load, or after an insert, the view starts at the last page; other
                // postbacks keep startcount as it was set for this request.
                if (IsPostBack == false || IsAddNew == true)
                {
                    startcount = pcount;
                }

                // Page numbers start at 1 and the bounds are inclusive: page 3 with a page size of
                // 10 gives rows 21 to 30.
                pstart = (((startcount - 1) * psize) + 1);
                pend = pstart - 1 + psize;
            }
            else
            {
                // When a window is already in Session, the saved page number and page size are
                // used again and the bounds are recomputed from them.
                pstart = (this.Session["pstart"] != null) ? Convert.ToInt32(this.Session["pstart"]) : 0;
                pend = (this.Session["pend"] != null) ? Convert.ToInt32(this.Session["pend"]) : 0;
                pcount = (this.Session["pcount"] != null) ? Convert.ToInt32(this.Session["pcount"]) : 0;
                startcount = (this.Session["startcount"] != null) ? Convert.ToInt32(this.Session["startcount"]) : 0;
                psize = (this.Session["psize"] != null) ? Convert.ToInt32(this.Session["psize"]) : 0;

                pstart = (((startcount - 1) * psize) + 1);
                pend = pstart - 1 + psize;
            }

            this.Session["pstart"] = pstart;
            this.Session["pend"] = pend;
            this.Session["pcount"] = pcount;
            this.Session["startcount"] = startcount;
            this.Session["psize"] = psize;
            this.ViewState["startcount"] = startcount;

            lblFoundRecord.Text = rowcount.ToString();
        }

        /// <summary>
        /// Moves by one page, or to the first or last page, within 1 to pcount, and then clears the
        /// Session window so that GetPage rebuilds it from the new startcount.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);

            if (this.ViewState["pcount"] != null) pcount = (Int32)this.ViewState["pcount"];
            if (this.ViewState["startcount"] != null) startcount = (Int32)this.ViewState["startcount"];

            // currentPage counts from zero; for example, "next" on page 3 of 3 has currentPage 2,
            // which is not less than 2, so the page stays the same.
            int currentPage = startcount - 1;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount = 1;
                    break;
                case "prev":
                    if (currentPage > 0)
                    {
                        startcount--;
                    }
                    break;
                case "next":
                    if (currentPage < pcount - 1)
                    {
                        startcount++;
                    }
                    break;
                case "last":
                    startcount = pcount;
                    break;
            }

            this.Session["pstart"] = null;
            this.Session["pend"] = null;
            this.Session["pcount"] = null;
            this.Session["startcount"] = null;
            this.Session["psize"] = null;
            LoadAndDataBind();
        }

        #endregion

        /// <summary>
        /// The dropdown index counts from zero, so index 2 opens page 3; clearing only "pstart" is
        /// enough to make GetPage recompute.
        /// </summary>
        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {

            this.Session["pstart"] = null;
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            startcount = ddlPages.SelectedIndex + 1;
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            LoadAndDataBind();

        }

        /// <summary>
        /// startcount keeps its starting value of 1 on this postback, so a change of page size goes
        /// back to the first page.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {

            this.Session["pstart"] = null;
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            LoadAndDataBind();

        }

        protected void btnNormalSearch_Click(object sender, EventArgs e)
        {
            // A new search clears the paging window and the cached count, so the results are
            // counted again from the first page.
            this.Session["pstart"] = null;
            this.Session["pend"] = null;
            this.Session["pcount"] = null;
            this.Session["startcount"] = null;
            this.Session["psize"] = null;

            this.ViewState["rowcount"] = null;

            #region "SQL_Injection"
            //-- SQL INJECTION
            if (txtNormalSearch.Text.ToUpper().Contains("DELETE") ||
                txtNormalSearch.Text.ToUpper().Contains("INSERT") ||
                txtNormalSearch.Text.ToUpper().Contains("UPDATE") ||
                txtNormalSearch.Text.ToUpper().Contains("DROP TABLE") ||
                txtNormalSearch.Text.ToUpper().Contains("ALTER TABLE") ||
                txtNormalSearch.Text.ToUpper().Contains("SELECT")
                )
            {
                MsgBox.ErrPrompt(Page, "Invalid SQL Query");
                return;
            }

            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            LoadAndDataBind();

            txtNormalSearch.Focus();
            #endregion
        }

        /// <summary>
        /// Runs during each grid DataBind: it rebuilds the page list from pcount, marks the current
        /// page, and enables or disables the navigation buttons.
        /// </summary>
        protected void gvCodeTable_DataBound(object sender, EventArgs e)
        {

            if (gvCodeTable.Rows.Count > 0)
            {
                // startcount counts from 1 and PageIndex counts from 0; PageIndex is used here
                // only to pick the selected page item and the button states.
                gvCodeTable.PageIndex = startcount - 1;
                if (ddlPages != null)
                {
                    ddlPages.Items.Clear();
                    for (int i = 0; i < pcount; i++)
                    {
                        int p = i + 1;
                        ListItem li = new ListItem(p.ToString(), p.ToString());
                        ddlPages.Items.Add(li);
                        if (i == gvCodeTable.PageIndex) li.Selected = true;
                    }
                }

                if (lblPageCount != null) lblPageCount.Text = pcount.ToString();
            }


            btnFirst.Enabled = true; btnFirst.CssClass = "moveFirst";
            btnPrevious.Enabled = true; btnPrevious.CssClass = "movePrevious";
            btnLast.Enabled = true; btnLast.CssClass = "moveLast";
            btnNext.Enabled = true; btnNext.CssClass = "moveNext";

            // With one page, all four buttons are disabled. Otherwise, page 1 disables first and
            // previous, and the last page disables next and last.
            if (ddlPages.Items.Count == 1)
            {
                btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
            }
            else
            {
                if (gvCodeTable.PageIndex == 0)
                {
                    btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                    btnLast.Enabled = true; btnLast.CssClass = "moveLast";
                    btnNext.Enabled = true; btnNext.CssClass = "moveNext";
                }
                if (gvCodeTable.PageIndex + 1 == pcount)
                {
                    btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
                    btnFirst.Enabled = true; btnFirst.CssClass = "moveFirst";
                    btnPrevious.Enabled = true; btnPrevious.CssClass = "movePrevious";
                }
            }
        }
        #region " Search Method "

        private int RowIndex = 0;
        #endregion

        /// <summary>
        /// Changing the active filter clears the count and the window, so the list is counted again
        /// and starts from the first page.
        /// </summary>
        protected void rdolist_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ViewState["rowcount"] = null;
            this.Session["pstart"] = null;

            LoadAndDataBind();
        }

    }
}
