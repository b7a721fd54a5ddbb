/*
 * Lists, adds, edits, deletes and activates or deactivates "BAT" category code records through
 * CodeBALClient, with paging done by the service. Page_Load checks the session, locks the category
 * to "BAT" on first load and binds the grid. LoadAndDataBind turns the search box and radio list
 * into a filter with GetSearchParam, fetches the row count only when ViewState["rowcount"] is
 * empty, works out row bounds in GetPage, then loads that slice; gvCodeTable_DataBound rebuilds
 * the page dropdown and the navigation buttons. Paging state is split between Session (pstart,
 * pend, pcount, startcount, psize) and ViewState (rowcount, pcount, startcount), and handlers null
 * these keys to force a recount or a new page. Edit mode is carried by hfEditValue "T" and by
 * btnAddNew.CommandArgument, which is "AddNew" for insert and empty for update.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using System.Drawing;
using System.Web.Services;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.ePayroll.CodeService;

namespace Lorrerex.eSolution.ePayroll.Customization.EllevexInternal
{
    public partial class BatchSetup : EPayrollBasePage
    {
        /// <summary>
        /// Filled on every request in Page_Load with the lowercased "casual_batch_mapping" setup
        /// value; no method in this class reads it.
        /// </summary>
        public string batchSetupMapping = "";

        /// <summary>
        /// Per-request flag. The insert branch of btnSaveAndViewList_Click sets it before the
        /// rebind in its finally block, so GetPage jumps to the last page.
        /// </summary>
        bool IsAddNew = false;
        /// <summary>
        /// Grid row to reselect after a rebind, restored from ViewState["RowIndex"].
        /// btnAddNew_Click stores -1 there, which leaves no row selected.
        /// </summary>
        int RowIndex = 0;

        AccessToken accesstoken;
        protected void Page_Load(object sender, EventArgs e)
        {
            var offline = string.Empty;
            // Both tokens are needed; without either one the request is sent to the timeout page
            // under the solution path.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");

            accesstoken = GetAccessToken();
            // Makes controls in the grid do full postbacks instead of partial UpdatePanel updates.
            System.Web.UI.ScriptManager.GetCurrent(this).RegisterPostBackControl(gvCodeTable);
            menu_batch.Attributes.Add("class", "nav-link active");

            if (EPayrollSession.IsSmartSearch == "0")
            {
                // When smart search is off, Enter in the search box clicks the search button and
                // returns false, which suppresses the browser's own form submit.
                txtNormalSearch.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + btnNormalSearch.ClientID + "').click();return false;}} else {return true}; ");
            }

            Lorrerex.eSolution.ePayroll.Core.BaseAdapter adp = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            batchSetupMapping = adp.LoadSetupParam("casual_batch_mapping", "ePayroll").ToLower();

            btnSaveAndAddAnother.Visible = true;
            if (string.IsNullOrEmpty(EPayrollSession.sUserId))
            {
                // Falls back to the login employee number when no user id is set in the session.
                EPayrollSession.sUserId = LoginSession.EmpNo;
            }
            offline = "BAT";

            if (!IsPostBack)
            {
                // First-load setup. CategoryDropdown adds the only item, "BAT", which is then
                // selected and locked. LoadAndDataBind itself always queries "BAT" and does not
                // read the dropdown.
                this.ViewState["RowIndex"] = 0;
                CategoryDropdown();
                LoadAndDataBind();
                DivEnableDisable(true);
                UserAccess();
                btnSaveAndAddAnother.Visible = true;
                ddlCategory.SelectedValue = offline;
                ddlCategory.Enabled = false;
                ShowNewHeader(true);
                hfEditValue.Value = string.Empty;
            }

            LoadValidationDialog(350, false);
            JqueryConfirmDialog(85);
        }

        private void UserAccess()
        {
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter adp = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            if (((EPayrollToken)Session["EPayrollToken"]) != null)
            {
                System.Data.DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);

                string filter = "PARENT_ID = '10080000' AND NODE_ID='10080010' AND ALLOW_VIEW='F'";
                dv.RowFilter = filter;
                if (dv.Count > 0)
                {
                    menu_otsetup.Visible = false;
                }

                filter = "PARENT_ID = '10080000' AND NODE_ID='10080020' AND ALLOW_VIEW='F'";
                dv.RowFilter = filter;
                if (dv.Count > 0)
                {
                    menu_dataentry.Visible = false;
                }

                filter = "PARENT_ID = '10080000' AND NODE_ID='10080030' AND ALLOW_VIEW='F'";
                dv.RowFilter = filter;
                if (dv.Count > 0)
                {
                    menu_process.Visible = false;
                }

                filter = "PARENT_ID = '10080000' AND NODE_ID='10080040' AND ALLOW_VIEW='F'";
                dv.RowFilter = filter;
                if (dv.Count > 0)
                {
                    menu_batch.Visible = false;
                }
            }
        }

        public List<Lorrerex.eSolution.ePayroll.BO.Code> ViewState_List
        {
            get
            {
                if (ViewState["vs_grid_data"] == null)
                    ViewState["vs_grid_data"] = new List<Lorrerex.eSolution.ePayroll.BO.Code>();
                System.Diagnostics.Debug.Assert(ViewState["vs_grid_data"] is List<Lorrerex.eSolution.ePayroll.BO.Code>);
                return ViewState["vs_grid_data"] as List<Lorrerex.eSolution.ePayroll.BO.Code>;
            }
        }

        /// <summary>
        /// Paging fields are rebuilt on every request from ViewState, Session or the page-size
        /// dropdown. startcount is the 1-based page number, and pstart and pend are the 1-based
        /// inclusive row bounds sent to the service. startcount keeps its default of 1 unless a
        /// handler or GetPage changes it.
        /// </summary>
        private int rowcount = 0;
        private int psize = 0;
        private int pstart = 0;
        private int pend = 0;
        private int pcount = 0;
        private int startcount = 1;

        public string ReplaceKeyWords(Match m)
        {
            return "<span class=highlight>" + m.Value + "</span>";
        }

        public string Highlight(string InputTxt)
        {
            Regex RE;
            string searchTxt = txtNormalSearch.Text.ToString();
            RE = new Regex(searchTxt.Replace(" ", "|").Trim(), RegexOptions.IgnoreCase);
            return RE.Replace(InputTxt, new MatchEvaluator(ReplaceKeyWords));
        }

        private void DivEnableDisable(bool enable)
        {
            divCodeSetup.Visible = !enable;
            divCodeSetupDetail.Visible = enable;
            txtNormalSearch.Text = "";
            ShowNewHeader(enable);
        }

        private void CategoryDropdown()
        {
            ddlCategory.Items.Insert(0, new ListItem("CASUAL BATCH NUMBER", "BAT"));
        }

        private void LoadAndDataBind()
        {
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient client = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            Lorrerex.eSolution.ePayroll.BO.Code obj = new Lorrerex.eSolution.ePayroll.BO.Code();
            obj.SearchBy = GetSearchParam();
            obj.Category.Code = "BAT";
            // GetPage divides by psize, so the page-size dropdown must hold a non-zero number.
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);

            DataTable dt;
            // The count is fetched only when a handler has cleared ViewState["rowcount"]. It is
            // kept only in ViewState; GetPage copies it into the rowcount field.
            if (ViewState["rowcount"] == null || ViewState["rowcount"].ToString() == string.Empty)
            {
                var rowcount = client.GetBatchCount(obj, accesstoken);
                ViewState["rowcount"] = rowcount;
            }
            GetPage();
            obj.Start = pstart;
            obj.End = pend;

            dt = client.LoadCasualBatch(obj, accesstoken).Tables[0];

            // For an empty result the grid is cleared and all four navigation buttons are disabled
            // with the greyed "Bw" classes. These lines run after DataBind, so they override the
            // states set while binding.
            if (dt.Rows.Count < 1)
            {
                gvCodeTable.DataSource = null;
                gvCodeTable.DataBind();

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
                gvCodeTable.DataSource = dt;
                gvCodeTable.DataBind();
                gvCodeTable.UseAccessibleHeader = true;
                if (dt.Rows.Count == 0 && rdolist.SelectedValue == "1")
                {
                    if (ddlPages.Items.Count > 0)
                        ViewState["rowcount"] = null;
                }
                // Reselects the stored row only in edit mode ("T") with a non-negative index;
                // otherwise the selection is cleared.
                RowIndex = ViewState["RowIndex"] != null ? Convert.ToInt32(ViewState["RowIndex"]) : 0;
                if (hfEditValue.Value == "T" && RowIndex >= 0)
                    gvCodeTable.SelectedIndex = RowIndex;
                else
                    gvCodeTable.SelectedIndex = -1;
            }
            if(gvCodeTable.Rows.Count > 0)
            {
                // Rows whose chkIsActive box is unchecked get cell 7 tinted LightSalmon, so the
                // grid needs at least eight cells per row.
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    CheckBox cb = (CheckBox)gvCodeTable.Rows[i].FindControl("chkIsActive");
                    if (!cb.Checked)
                        gvCodeTable.Rows[i].Cells[7].BackColor = Color.LightSalmon;
                }
            }
        }

        private void PopuplateData(Lorrerex.eSolution.ePayroll.BO.Code obj)
        {
            txtCode.Text = obj.CODE;
            txtDescription.Text = obj.DESC;
            hfCodeDesc.Value = obj.DESC;

            btnSaveAndAddAnother.Visible = false;
            ddlCategory.Enabled = false;
            txtCode.Enabled = false;
        }

        protected void ShowNewHeader(bool b)
        {
            tblNew.Visible = b;
            tblModify.Visible = (!b);
        }

        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            ShowNewHeader(false);
            btnAddNew.CommandArgument = "AddNew";
            DivEnableDisable(false);
            txtCode.Text = string.Empty;
            txtDescription.Text = string.Empty;
            txtCode.Enabled = true;
            ddlCategory.Enabled = false;
            hfEditValue.Value = "T";
            this.ViewState["RowIndex"] = -1;
        }

        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            IsAddNew = false;
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient client = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            Lorrerex.eSolution.ePayroll.BO.ESetup0 eSetup0 = new Lorrerex.eSolution.ePayroll.BO.ESetup0();
            Lorrerex.eSolution.ePayroll.BO.Code obj = new Code();
            // Forces a recount on the next bind, because an insert or update may change the number
            // of matching rows.
            this.ViewState["rowcount"] = null;
            // An empty code or description saves nothing and keeps the form open with save-and-add
            // hidden.
            if (txtCode.Text.Trim() == "")
            {
                DivEnableDisable(false);
                btnSaveAndAddAnother.Visible = false;
                return;
            }
            else if (txtDescription.Text.Trim() == "")
            {
                DivEnableDisable(false);
                btnSaveAndAddAnother.Visible = false;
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
                    // Both values are trimmed and uppercased before saving; new records start
                    // active.
                    obj.CODE = txtCode.Text.Trim().ToUpper();
                    obj.DESC = txtDescription.Text.Trim().ToUpper();
                    obj.Category.Code = ddlCategory.SelectedValue;
                    obj.IsActive = 1;
                    eSetup0.PayrollCustomTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;


                    if (btnAddNew.CommandArgument == "AddNew")
                    {
                        // Clearing the Session paging keys makes GetPage recompute the page count.
                        // IsAddNew then selects the last page, for example 23 rows with size 10
                        // give pcount 3 and rows 21 to 30.
                        Session["pstart"] = null;
                        Session["pend"] = null;
                        Session["pcount"] = null;
                        Session["startcount"] = null;
                        Session["psize"] = null;
                        IsAddNew = true;
                        client.Insert(obj, eSetup0, accesstoken);
                        JqueryMsgBox(this.Page, true, EPayrollBasePage.MsgBoxMessageType.Save,"Code Setup");
                        IsAddNew = true;
                    }
                    else
                    {
                        // Trim(',') strips any commas at the ends of the hidden ID before parsing.
                        // A non-numeric value throws, and the catch below shows the message.
                        obj.ID = Convert.ToInt32(hfID.Value.Trim(','));
                        // Compares against the description loaded by PopuplateData, ignoring case,
                        // and sets the flag only when it differs.
                        if (txtDescription.Text.ToUpper() != hfCodeDesc.Value.ToUpper())
                        {
                            obj.IsDuplicate = true;
                        }
                        client.Update(obj, accesstoken);
                        JqueryMsgBox(this.Page, true, EPayrollBasePage.MsgBoxMessageType.Update, "Code Setup");
                    }
                }
                catch (Exception ex)
                {
                    // Errors are only shown as a prompt; the finally block still rebinds and
                    // returns to the list, so the form closes even when the save fails.
                    MsgBox.MsgPrompt(this.Page, ex.Message);
                }
                finally
                {
                    LoadAndDataBind();
                    DivEnableDisable(true);

                }
                UserAccess();
                ShowNewHeader(true);
                hfEditValue.Value = "";
            }
        }

        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient client = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            Lorrerex.eSolution.ePayroll.BO.ESetup0 eSetup0 = new Lorrerex.eSolution.ePayroll.BO.ESetup0();
            Lorrerex.eSolution.ePayroll.BO.Code obj = new Code();

            if (txtCode.Text.Trim() == "")
            {
                // Empty input returns silently and leaves the form as it was.
                return;
            }
            else if (txtDescription.Text.Trim() == "")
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
                    eSetup0.PayrollCustomTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;
                    client.Insert(obj, eSetup0, accesstoken);
                    JqueryMsgBox(this.Page, true, EPayrollBasePage.MsgBoxMessageType.Save,"Code Setup");
                }
                catch (Exception ex)
                {
                    MsgBox.MsgPrompt(this.Page, ex.Message);
                }
                finally
                {
                    // This runs even when the insert fails, so the typed values are lost after an
                    // error message.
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
                this.ViewState["rowcount"] = null;
                hfEditValue.Value = "";
            }
        }

        protected void imgSelect_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.Code obj = new Code();
            Button btn = sender as Button;
            GridViewRow gvRow = (GridViewRow)btn.NamingContainer;

            obj.ID = Convert.ToInt32(gvCodeTable.DataKeys[gvRow.RowIndex].Values["ID"]);
            obj.CODE = gvCodeTable.DataKeys[gvRow.RowIndex].Values["CODE"].ToString().Trim();
            obj.DESC = gvCodeTable.DataKeys[gvRow.RowIndex].Values["DESC"].ToString().Trim();
            obj.MAPCODE = gvCodeTable.DataKeys[gvRow.RowIndex].Values["DEPARTMENT"].ToString().Trim();
            obj.PeriodFor = gvCodeTable.DataKeys[gvRow.RowIndex].Values["N1CLAIM"].ToString().Trim();
            
            hfID.Value = obj.ID.ToString();
            DivEnableDisable(false);
            // An empty CommandArgument makes the next save an update of the ID kept in hfID.
            btnAddNew.CommandArgument = string.Empty;
            PopuplateData(obj);
            hfEditValue.Value = "T";
            // Stored so LoadAndDataBind can reselect this row while the form is open.
            this.ViewState["RowIndex"] = gvRow.RowIndex;
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.Code obj = new Code();
            obj.Category.Code = ddlCategory.SelectedValue;
            LoadAndDataBind();
            DivEnableDisable(true);
            ShowNewHeader(true);
            UserAccess();
            hfEditValue.Value = "";
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Forces a recount after deletion.
            this.ViewState["rowcount"] = null;
            bool bIsCheck = false;
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient client = new CodeBALClient();
            Lorrerex.eSolution.ePayroll.BO.Code obj = new Code();
            obj.Category.Code = ddlCategory.SelectedValue.Trim().ToUpper();

            try
            {
                if (ddlCategory.SelectedValue == "UPF")
                {
                    obj.IsProfileDelete = true;
                }
                // Rows are deleted one at a time in grid order. A protected code (DEFAULT, NONE,
                // or NMGT or MGT in category CLS) stops the loop with a message, so checked rows
                // earlier in the grid are already deleted by then.
                for (int k = 0; k < gvCodeTable.Rows.Count; k++)
                {
                    CheckBox cbx = (CheckBox)gvCodeTable.Rows[k].Cells[0].FindControl("cbSelectAll_item");
                    if (cbx.Checked == true)
                    {
                        bIsCheck = true;
                        // Positional keys: Values[1] is read as the code and Values[0] as the ID,
                        // so this depends on the order of DataKeyNames.
                        obj.CODE = gvCodeTable.DataKeys[k].Values[1].ToString().ToUpper().Trim();
                        if (obj.CODE == "DEFAULT")
                        {
                            JqueryMsgBox(this.Page, false, "DEFAULT PROFILE code can not DELETE.", "CODE SETUP");
                            LoadAndDataBind();
                            UserAccess();
                            return;
                        }
                        if (obj.CODE == "NONE")
                        {
                            JqueryMsgBox(this.Page, false, obj.CODE + " code cannot DELETE.", "CODE SETUP");
                            LoadAndDataBind();
                            UserAccess();
                            return;
                        }

                        if ((obj.CODE == "NMGT" || obj.CODE == "MGT") && obj.Category.Code == "CLS")
                        {
                            JqueryMsgBox(this.Page, false, obj.CODE + " code cannot DELETE.", "CODE SETUP");
                            LoadAndDataBind();
                            UserAccess();
                            return;
                        }

                        obj.ID = Convert.ToInt32(gvCodeTable.DataKeys[k].Values[0]);
                        client.Delete(obj, accesstoken);
                    }
                }

                // With no row checked only a prompt is shown, and the grid is not rebound.
                if (!bIsCheck)
                {
                    MsgBox.MsgPrompt(this.Page, "Please check at least one.");
                    return;
                }
                else
                {                   
                    JqueryMsgBox(this.Page, true, EPayrollBasePage.MsgBoxMessageType.Delete, "Code Setup");
                    gvCodeTable.SelectedIndex = -1;
                }
                LoadAndDataBind();
                UserAccess();
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.Code obj = new Code();
            obj.Category.Code = ddlCategory.SelectedValue;
            LoadAndDataBind();
            UserAccess();
        }

        protected void btnIsActivate_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient client = new CodeBALClient();
            List<Lorrerex.eSolution.ePayroll.BO.Code> objL = new List<Code>();
            try
            {
                for (int k = 0; k < gvCodeTable.Rows.Count; k++)
                {
                    Lorrerex.eSolution.ePayroll.BO.Code obj = new Code();
                    CheckBox chkActive = (CheckBox)gvCodeTable.Rows[k].FindControl("chkIsActive");
                    if (chkActive.Checked == true)
                    {
                        obj.IsActive = 1;
                    }
                    else
                    {
                        obj.IsActive = 0;
                        if (gvCodeTable.DataKeys[k].Values["CODE"].ToString().Trim().ToUpper() == "NONE")
                        {
                            MsgBox.MsgPrompt(this.Page, "NONE, cannot be deactivated.");
                            return;
                        }
                    }

                    obj.ID = Convert.ToInt32(gvCodeTable.DataKeys[k].Values["ID"]);
                    objL.Add(obj);
                }
                client.UpdateWithListObj(objL, accesstoken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            if (this.ViewState["startcount"] != null)
                startcount = (int)this.ViewState["startcount"];
            LoadAndDataBind();
            JqueryMsgBox(this.Page, true, EPayrollBasePage.MsgBoxMessageType.Save,"Code Setup");
        }

        #region pageing
        protected string GetSearchParam()
        {
            string param1 = string.Empty;
            string param2 = string.Empty;
            string ddlvalue = ddlSearchBy.SelectedValue;
            string filterQuery = string.Empty;
            if (ddlvalue == "C")
            {
                if (!string.IsNullOrEmpty(txtNormalSearch.Text))
                {
                    param1 = string.Format("'%{0}%'", txtNormalSearch.Text.Trim().Replace("'", "''"));
                    param2 = string.Format("{0} '%{0}%'",string.Empty);
                }
                else
                {
                    param1 = string.Format("{0} '%{0}%'", string.Empty);
                    param2 = string.Format("{0} '%{0}%'", string.Empty);
                }
            }
            if (ddlvalue == "D")
            {
                if (!string.IsNullOrEmpty(txtNormalSearch.Text))
                {
                    param1 = string.Format("{0} '%{0}%'", string.Empty);
                    param2 = string.Format("'%{0}%'", txtNormalSearch.Text.Trim().Replace("'", "''"));
                }
                else
                {
                    param1 = string.Format("{0} '%{0}%'", string.Empty);
                    param2 = string.Format("{0} '%{0}%'", string.Empty);
                }
            }


            // The active-only radio choice "1" also limits the filter to ISACTIVE=1.
            string sqlValue = (rdolist.SelectedValue == "1") ? " AND ISACTIVE=1 " : "";

            filterQuery = "(CODE LIKE " + param1 + " ) AND  ([DESC] LIKE " + param2 + " )" + sqlValue;
            return filterQuery;
        }

        protected void GetPage()
        {
            if (ViewState["rowcount"] != null)
                rowcount = (int)ViewState["rowcount"];
            // A null Session["pstart"] means recompute. pcount is the ceiling of rowcount over
            // psize: 23 rows and size 10 give 2 plus 1 for the remainder, so 3. On first load or
            // after an insert the last page is chosen, so rows 21 to 30. With no rows pcount and
            // startcount are 0, giving pstart -9 and pend 0.
            if (Session["pstart"] == null)
            {
                pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount / psize)));
                if (rowcount % psize != 0)
                    pcount++;
                ViewState["pcount"] = pcount;
                if (!IsPostBack || IsAddNew)
                {
                    startcount = pcount;
                }
                pstart = ((startcount - 1) * psize) + 1;
                pend = (pstart - 1) + psize;
            }
            else
            {
                // Otherwise the page saved in Session is reused, and the bounds are recalculated
                // from startcount and psize.
                pstart = Session["pstart"] != null ? Convert.ToInt32(Session["pstart"]) : 0;
                pend = Session["pend"] != null ? Convert.ToInt32(Session["pend"]) : 0;
                pcount = Session["pcount"] != null ? Convert.ToInt32(Session["pcount"]) : 0;
                startcount = Session["startcount"] != null ? Convert.ToInt32(Session["startcount"]) : 0;
                psize = Session["psize"] != null ? Convert.ToInt32(Session["psize"]) : 0;
                pstart = ((startcount - 1) * psize) + 1;
                pend = (pstart - 1) + psize;
            }

            Session["pstart"] = pstart;
            Session["pend"] = pend;
            Session["pcount"] = pcount;
            Session["startcount"] = startcount;
            Session["psize"] = psize;
            ViewState["startcount"] = startcount;

            lblFoundRecord.Text = rowcount.ToString();
        }

        protected void Paginate(object sender, CommandEventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);

            if (ViewState["pcount"] != null)
                pcount = (int)ViewState["pcount"];

            if (ViewState["startcount"] != null)
                startcount = (int)ViewState["startcount"];
            int page = startcount - 1;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first": startcount = 1;
                    break;
                case "prev":
                    if (page > 0)
                    {
                        startcount--;
                    }
                    break;
                case "next":
                    if (page < pcount - 1)
                    {
                        startcount++;
                    }
                    break;
                case "last": startcount = pcount;
                    break;
                default:
                    break;
            }
            Session["pstart"] = null;
            Session["pend"] = null;
            Session["pcount"] = null;
            Session["startcount"] = null;
            Session["psize"] = null;
            LoadAndDataBind();
        }

        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["pstart"] = null;
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            startcount = ddlPages.SelectedIndex + 1;
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            LoadAndDataBind();
        }

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["pstart"] = null;
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            LoadAndDataBind();
        }

        protected void btnNormalSearch_Click(object sender, EventArgs e)
        {
            Session["pstart"] = null;
            Session["pend"] = null;
            Session["pcount"] = null;
            Session["startcount"] = null;
            Session["psize"] = null;
            this.ViewState["rowcount"] = null;
            // The match is case-insensitive and by substring, so text such as "selected" is
            // rejected too.
            if (txtNormalSearch.Text.ToUpper().Contains("DELETE") ||
                txtNormalSearch.Text.ToUpper().Contains("INSERT") ||
                txtNormalSearch.Text.ToUpper().Contains("UPDATE") ||
                txtNormalSearch.Text.ToUpper().Contains("DROP TABLE") ||
                txtNormalSearch.Text.ToUpper().Contains("ALTER TABLE") ||
                txtNormalSearch.Text.ToUpper().Contains("SELECT"))
            {
                MsgBox.ErrPrompt(this.Page, "Invalid SQL Query");
                return;
            }

            psize = Convert.ToInt16(ddlPageSize.SelectedValue);

            LoadAndDataBind();
            txtNormalSearch.Focus();
        }

        protected void gvCodeTable_DataBound(object sender, EventArgs e)
        {
            if (gvCodeTable.Rows.Count > 0)
            {
                gvCodeTable.PageIndex = startcount - 1;
                if (ddlPages != null)
                {
                    ddlPages.Items.Clear();
                    for (int i = 0; i < pcount; i++)
                    {
                        int page = i + 1;
                        ListItem item = new ListItem(page.ToString(), page.ToString());
                        ddlPages.Items.Add(item);
                        if (i == gvCodeTable.PageIndex)
                            item.Selected = true;
                    }
                }
                if (lblPageCount != null)
                    lblPageCount.Text = pcount.ToString();
            }

            // show previous and next button
            btnFirst.Enabled = true;
            btnFirst.CssClass = "moveFirst";
            btnPrevious.Enabled = true;
            btnPrevious.CssClass = "movePrevious";

            btnLast.Enabled = true;
            btnLast.CssClass = "moveLast";
            btnNext.Enabled = true;
            btnNext.CssClass = "moveNext";

            // Navigation buttons: all are disabled with one page, first and previous are disabled
            // on the first page, and next and last are disabled on the last page. For example, on
            // page 3 of 3, PageIndex 2 plus 1 equals pcount.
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
                if (gvCodeTable.PageIndex == 0)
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

                if ((gvCodeTable.PageIndex + 1) == pcount)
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

        protected void rdolist_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ViewState["rowcount"] = null;
            Session["pstart"] = null;
            LoadAndDataBind();
        }
        #endregion
    }
}
