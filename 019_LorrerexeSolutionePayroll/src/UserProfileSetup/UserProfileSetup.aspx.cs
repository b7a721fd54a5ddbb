/*
 * Lets a user set the add, edit, view and delete flags that a profile and group pair holds on each
 * menu node and on the tabs nested under some nodes. On first load it reads six tab lists from XML
 * into ViewState and fills both dropdowns. It then binds three levels of grid: top-level menu
 * rows, their child menu rows and, for six child nodes, a tab grid. Each row loads its stored
 * flags as it binds, and fixed node-id rules then disable and clear flags. Saving inserts one row
 * per child and tab row inside one transaction, then audits and commits, and PreRender sets the
 * buttons from the user's own rights.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DataUtil;
using System.Xml;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.BusinessLogic;
using System.Drawing;

namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    /// <summary>
    /// Every field below is rebuilt on each request. Whatever must survive a postback lives in
    /// Session, in ViewState or in the controls' own state, so handlers reassign proID and
    /// groupProID from the dropdowns before they rebind.
    /// </summary>
    public class MenuProileSetup : EPayrollBasePage
    {
        /// <summary>
        /// Profile id used for every detail lookup and for the dropdown selection. Page_Load
        /// recomputes it from the session token on each request, and the dropdown and cancel
        /// handlers then overwrite it from ddlProfileName before rebinding.
        /// </summary>
        private string proID;
        /// <summary>
        /// Group id paired with proID in every rights lookup. It is assigned only on first load and
        /// in the dropdown and cancel handlers, each time just before the grid is rebound, because
        /// the row-bound handlers read it during binding.
        /// </summary>
        private string groupProID;
        /// <summary>
        /// Filled only when the token's profile id is empty. It then holds the upper-cased employee
        /// number, which is compared with the admin id to choose the DEFAULT profile.
        /// </summary>
        private string userID = "";
        /// <summary>
        /// Period and cycle from the login token, set on each request that has an EPayrollToken and
        /// passed on to the audit record.
        /// </summary>
        private string sPeriod = "";
        private string sCycle = "";

        /// <summary>
        /// Adapter for the profile queries and writes. Each call takes DbConn by reference and
        /// returns false on failure, leaving its rows in DbConn's DataSet under the table name
        /// given, or its message in ErrMsg.
        /// </summary>
        private UserProfileAdapter adtUser = new UserProfileAdapter();
        /// <summary>
        /// Created only inside AuditTrailUpdate, on the connection and transaction that are open at
        /// that moment.
        /// </summary>
        private AUDIT auditmain;
        /// <summary>
        /// Title passed to JqueryMsgBox after a successful save.
        /// </summary>
        protected static String MsgBoxTitle = "MENU PROFILE SETUP";
        /// <summary>
        /// Menu DataSet loaded by GetParentMenu. GrdViewParent_RowDataBound filters it for each
        /// parent row, so it has to be set before GrdViewParent binds.
        /// </summary>
        private DataSet ds;
        /// <summary>
        /// Scratch reference to whichever child grid a loop last looked up. HideColumn, the save
        /// loops, the select-all handlers and GrdViewParent_RowDataBound each reassign it, so no
        /// value carries over from one of them to another.
        /// </summary>
        private GridView Grd;

        protected UpdatePanel UpdatePanel1;
        protected HiddenField hfChildGridView;
        protected Label lblErrorGroupProfileSetup;
        protected Label lblMsgGroupProfileSetup;
        protected ValidationSummary ValidationSummary2;
        /// <summary>
        /// Profile list bound from the adapter, with PROFILE_ID values; changing it reloads
        /// ddlGroup and rebinds the grid.
        /// </summary>
        protected DropDownList ddlProfileName;
        /// <summary>
        /// Group list: first filled from the group master table, then replaced by the groups of the
        /// selected profile whenever that query returns rows.
        /// </summary>
        protected DropDownList ddlGroup;
        protected Button btnSave;
        protected Button btnGroupProfileCancel;
        /// <summary>
        /// Header boxes that set one flag across every child and tab row at once. Only the cancel
        /// handler resets them.
        /// </summary>
        protected CheckBox chkAddAll;
        protected CheckBox chkEditAll;
        protected CheckBox chkViewAll;
        protected CheckBox chkDeleteAll;
        /// <summary>
        /// Top-level grid. Each of its rows holds a GrdViewChild grid, and rows of that grid hold a
        /// gvTabMenu grid, giving the three levels that the save and select-all loops walk.
        /// </summary>
        protected GridView GrdViewParent;
        protected Button btnHidden;
        protected AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected Panel pnlPopup;

        /// <summary>
        /// Runs on every request: it checks the session, derives proID and, on first load only,
        /// builds everything in a fixed order. The tab tables must be in ViewState before
        /// GetParentMenu binds the grids, because the child row binder reads them, and HideColumn
        /// must follow the binding because it walks the bound rows.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks the master page's menu anchor with the CSS class pressed. The anchor id ends
            // in the same node id that UserAccess filters on.
            HtmlAnchor tempNode = (HtmlAnchor)Master.FindControl("node_1001040_100012");
            tempNode.Attributes.Add("class", "pressed");

            // A missing login or database token sends the browser to the timeout page.
            // Response.Redirect with one argument ends the response, so the rest of the load does
            // not run.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");

            // Without an EPayrollToken, proID stays null and the period and cycle stay empty.
            if (Session["EPayrollToken"] != null)
            {
                // These values are taken from the tokens on every request, postback or not.
                proID = ((EPayrollToken)Session["EPayrollToken"]).SProfileID;
                sPeriod = ((LoginToken)Session["LoginToken"]).Period;
                sCycle = ((LoginToken)Session["LoginToken"]).Cycle;

                // An empty profile id is replaced only for the admin login; any other user keeps
                // the empty id.
                if (proID == String.Empty && ((LoginToken)Session["LoginToken"]) != null)
                {
                    // The employee number is upper-cased here and again in the comparison, so any
                    // casing of the admin id matches.
                    userID = ((LoginToken)Session["LoginToken"]).EmpNo.ToUpper();

                    if (userID.ToUpper() == "ADMIN")
                        proID = "DEFAULT";
                }
            }

            Session["boolMenu"] = true;

            // On a postback nothing is rebuilt here. The dropdowns, the grids and the ViewState
            // tab tables come back from view state, and only the event handlers rebind.
            if (!Page.IsPostBack)
            {
                // Fills ddlGroup from the master table first. GetProfileName then rebinds it with
                // the groups of proID when that query returns rows, so the master list remains
                // only when the query returns none.
                DropdownDataBind();

                GetProfileName();
                // Selects the token's profile after the list is bound. groupProID then takes
                // whichever group GetGroupName left selected.
                ddlProfileName.SelectedValue = proID;
                groupProID = ddlGroup.SelectedValue;

                // Each loader stores one tab table in ViewState under the key that
                // GrdViewChild_RowDataBound reads for its node.
                GetUserTabMenu();
                GetEmsTabMenu();
                GetPayItemsTabMenu();
                GetGlobalTabMenu();
                GetCompanyTabMenu();
                GetImportExportMenu();

                // Binding here fires GrdViewParent_RowDataBound. That handler binds each child
                // grid and, through the child grids, the tab grids with their stored flags.
                GetParentMenu();
                HideColumn();
            }

            // Clears the message label on every request, so a message stays for one response only.
            lblMsgGroupProfileSetup.Text = String.Empty;
        }

        /// <summary>
        /// PreRender runs after the click and change handlers, so the button visibility set by
        /// UserAccess is what each response renders.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }

        /// <summary>
        /// Sets Save and Cancel visibility from the current user's access row for node 100012. With
        /// ALLOW_EDIT T and ALLOW_ADD T both show; with ALLOW_EDIT T and ALLOW_ADD F only Cancel
        /// shows; with any other ALLOW_EDIT both are hidden. With no EPayrollToken or no matching
        /// row, the buttons keep the visibility they already had.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                // DtUserAccess holds the signed-in user's node rights; the view narrows it to the
                // one node this page checks.
                DataView dvUserAccess = new DataView(((EPayrollToken)Session["EPayrollToken"]).DtUserAccess);
                dvUserAccess.RowFilter = "NODE_ID = '100012'";

                if (dvUserAccess != null)
                {
                    if (dvUserAccess.Count > 0)
                    {
                        // Both buttons start hidden, so only the edit and add flags below can
                        // reveal them.
                        btnSave.Visible = false;
                        btnGroupProfileCancel.Visible = false;

                        if (dvUserAccess[0]["ALLOW_EDIT"].ToString() == "T")
                        {
                            if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "F")
                                btnSave.Visible = false;
                            else
                                btnSave.Visible = true;
                            btnGroupProfileCancel.Visible = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills ddlGroup with GROUP_ID values and DESCRIPTION text from the group master table,
        /// opening and closing the connection around the call.
        /// </summary>
        private void DropdownDataBind()
        {
            OpenDB();
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, ddlGroup, "GROUP_PROFILE_MASTER", "GROUP_ID", "DESCRIPTION");
            CloseDB();
        }
        /// <summary>
        /// Writes one UPDATE audit entry for the menu profile setup with the current period and
        /// cycle. It builds AUDIT on DbConn's live connection and transaction, so it has to run
        /// while SaveGroupProfileSetup's transaction is still open and before TransCommit. That is
        /// where btnSave_Click calls it.
        /// </summary>
        private void AuditTrailUpdate()
        {
            string userID = "";
            userID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            string sUsername = ((LoginToken)Session["LoginToken"]).EmpNo;

            // The EPayrollToken user id is preferred; when it is null or empty, the upper-cased
            // employee number from the login token is recorded instead.
            if (string.IsNullOrEmpty(userID))
                userID = sUsername.ToUpper();

            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("GROUP_PROFILE_DETAILS", "MENU PROFILE SETUP", "", "", userID, DateTime.Now, "", "UPDATE", "Update Menu Profile Setup", "", sPeriod, sCycle);
        }
        private void GetMenu()
        {
            LeftMenuDataSet menu = new LeftMenuDataSet();
            DataSet ds1 = menu.GetMenuDataSet("Admin", "Admin", "EPAYROLL");

            DataTable dt1 = ds1.Tables[0];
            ds1.Tables[0].Columns.Remove("IMG_PATH");
            ds1.Tables[0].Columns.Remove("CONTROL");
        }

        /// <summary>
        /// Reloads the group list for the newly chosen profile and rebinds the grid for the
        /// resulting pair. groupProID is read after GetGroupName because that call replaces the
        /// group items. If the new profile has no groups, the old list and its selection stay.
        /// </summary>
        protected void ddlProfileName_SelectedIndexChanged(object sender, EventArgs e)
        {
            proID = ddlProfileName.SelectedValue;
            GetGroupName(proID);

            groupProID = ddlGroup.SelectedValue;
            // GetParentMenu must follow the two assignments above, because the row binders read
            // proID and groupProID while binding.
            GetParentMenu();
            HideColumn();
        }

        /// <summary>
        /// Keeps the profile and rebinds every level for the new group. Check box changes that were
        /// not saved for the old group are lost.
        /// </summary>
        protected void ddlGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            groupProID = ddlGroup.SelectedValue;
            proID = ddlProfileName.SelectedValue;

            GetParentMenu();
            HideColumn();
        }
        /// <summary>
        /// Discards unsaved edits by rebinding every row from its stored flags. It also unchecks
        /// the four header boxes, which the rebind does not touch.
        /// </summary>
        protected void btnGroupProfileCancel_Click(object sender, EventArgs e)
        {
            proID = ddlProfileName.SelectedValue;
            groupProID = ddlGroup.SelectedValue;

            GetParentMenu();
            HideColumn();

            chkAddAll.Checked = false;
            chkViewAll.Checked = false;
            chkDeleteAll.Checked = false;
            chkEditAll.Checked = false;
        }

        /// <summary>
        /// Loads the profiles into ddlProfileName (PROFILENAME text, PROFILE_ID value) and then the
        /// groups for the current proID. If the query fails, it prompts DbConn.ErrMsg and leaves
        /// both lists as they were; with zero rows, neither list is rebound.
        /// </summary>
        private void GetProfileName()
        {
            OpenDB();
            bool sb = adtUser.GetProfileName(ref DbConn, "sProfileName");
            CloseDB();

            if (!sb)
            {
                // Returning here leaves both dropdowns with their previous items.
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return;
            }
            // The adapter left its rows in the connection's DataSet under the table name passed
            // above.
            DataView dvProfileName = new DataView(DbConn.dbDataSet.Tables["sProfileName"]);
            if (dvProfileName.Count > 0)
            {
                ddlProfileName.DataSource = dvProfileName;
                ddlProfileName.DataTextField = "PROFILENAME";
                ddlProfileName.DataValueField = "PROFILE_ID";
                ddlProfileName.DataBind();

                // Uses the proID field rather than the dropdown, so on first load the groups are
                // those of the token's profile.
                GetGroupName(proID);
            }
        }

        /// <summary>
        /// Replaces ddlGroup's items with the groups returned for profileID (GROUPNAME text,
        /// GROUP_ID value), but only when at least one row comes back. A failed query prompts the
        /// error and changes nothing.
        /// </summary>
        private void GetGroupName(string profileID)
        {
            OpenDB();
            bool sb = adtUser.GetGroupName(ref DbConn, "sGroupName", profileID);
            CloseDB();

            if (!sb)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return;
            }
            DataView dvGroupName = new DataView(DbConn.dbDataSet.Tables["sGroupName"]);
            if (dvGroupName.Count > 0)
            {
                ddlGroup.DataSource = dvGroupName;
                ddlGroup.DataTextField = "GROUPNAME";
                ddlGroup.DataValueField = "GROUP_ID";

                ddlGroup.DataBind();
            }
        }

        /// <summary>
        /// Fetches the stored flags for one parent and node id pair. It opens and closes the
        /// connection on each call, so binding a grid costs one database round trip per row. The
        /// group and profile ids sent are the page fields groupProID and proID, which every caller
        /// here also passes. It returns null after prompting the error when the query fails;
        /// otherwise it returns a view that is empty when the pair has no row.
        /// </summary>
        private DataView GetOneGroupProDetail(string ParentID, string NodeID, string GroupProID, string ProID)
        {
            OpenDB();
            bool sb = adtUser.GetOneGrpProDetails(ref DbConn, "GPDetail", ParentID, NodeID, groupProID, proID);
            CloseDB();

            DataView dvGrpDetail = null;
            if (!sb)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return null;
            }
            dvGrpDetail = new DataView(DbConn.dbDataSet.Tables["GPDetail"]);
            return dvGrpDetail;
        }

        /// <summary>
        /// Prepares one row of a child menu grid. It loads the stored flags, binds a nested tab
        /// grid for six nodes, then applies fixed per-node rules that disable check box cells and
        /// clear flags. The rules show that cells 4, 5, 6 and 7 hold the add, edit, view and delete
        /// boxes. Because the rules run after the stored flags, a stored T on a cleared box is
        /// shown unchecked and is saved as F on the next save.
        /// </summary>
        protected void GrdViewChild_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // The six tab tables come from ViewState, where the loaders wrote them on first load;
            // a missing key leaves the matching variable null.
            DataTable dt = null;

            if (this.ViewState["gvUserTab"] != null)
                dt = (DataTable)this.ViewState["gvUserTab"];

            DataTable dt2 = null;
            if (this.ViewState["gvEmsTab"] != null)
                dt2 = (DataTable)this.ViewState["gvEmsTab"];

            DataTable dt3 = null;
            if (this.ViewState["gvPayItemsTab"] != null)
                dt3 = (DataTable)this.ViewState["gvPayItemsTab"];
            DataTable dt5 = null;
            if (this.ViewState["gvGlobalTab"] != null)
                dt5 = (DataTable)this.ViewState["gvGlobalTab"];


            DataTable dt4 = null;
            if (this.ViewState["gvCompanyTab"] != null)
                dt4 = (DataTable)this.ViewState["gvCompanyTab"];

            DataTable dt6 = null;
            if (this.ViewState["gvExportImport"] != null)
                dt6 = (DataTable)this.ViewState["gvExportImport"];


            // Header, footer and pager rows skip everything below.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lbl = (Label)e.Row.FindControl("lblParentID");
                Label lbl2 = (Label)e.Row.FindControl("lblNodeID");

                string ParentID = lbl.Text;
                string NodeID = lbl2.Text;
                CheckBox chkView = (CheckBox)e.Row.FindControl("chkView");

                // Passes the page fields, so the flags shown belong to whichever pair was assigned
                // before this rebind.
                DataView dvD = GetOneGroupProDetail(ParentID, NodeID, groupProID, proID);

                try
                {
                    // Each flag checks its box only when it equals T. Any other value leaves the
                    // box untouched, so a pair with no stored row leaves all four boxes as they
                    // were bound.
                    if (dvD != null && dvD.Count != 0)
                    {
                        if (dvD[0]["ALLOW_ADD"].ToString() == "T")
                        {
                            ((CheckBox)e.Row.FindControl("chkAdd")).Checked = true;
                        }
                        if (dvD[0]["ALLOW_DELETE"].ToString() == "T")
                        {
                            ((CheckBox)e.Row.FindControl("chkDelete")).Checked = true;
                        }
                        if (dvD[0]["ALLOW_EDIT"].ToString() == "T")
                        {
                            ((CheckBox)e.Row.FindControl("chkEdit")).Checked = true;
                        }
                        if (dvD[0]["ALLOW_VIEW"].ToString() == "T")
                        {
                            ((CheckBox)e.Row.FindControl("chkView")).Checked = true;
                        }

                    }
                }
                catch (Exception)
                {

                }


                // Node 1040 gets the user tab table; the later blocks pair 5010, 5020, 1030, 1020
                // and 4180 with their own ViewState tables. Binding gv fires
                // gvTabMenu_RowDataBound for each tab row before the code below runs.
                if (NodeID == "1040")
                {
                    // TableCell is not a naming container, so FindControl on Cells[3] searches the
                    // whole row; the cell index does not narrow the lookup.
                    GridView gv = (GridView)e.Row.Cells[3].FindControl("gvTabMenu");
                    gv.DataSource = dt;
                    gv.DataBind();

                    // Columns lists only declared fields. When it is empty, the columns were
                    // generated automatically, so the header and row cells are hidden one by one
                    // instead.
                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[0].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[0].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[0].Visible = false;
                        }
                    }
                    // Column 6 is hidden the same way as column 0.
                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[6].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[6].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[6].Visible = false;
                        }
                    }


                    // In a tab grid the clearing below shows that cells 2 and 5 hold the add and
                    // delete boxes. For the listed tab ids both cells are disabled and both flags
                    // cleared, overriding any stored T.
                    for (int i = 0; i < gv.Rows.Count; i++)
                    {
                        Label lblNodeID = (Label)gv.Rows[i].FindControl("lblNodeID");
                        CheckBox chkAdd = (CheckBox)gv.Rows[i].FindControl("chkAdd");
                        CheckBox chkDelete = (CheckBox)gv.Rows[i].FindControl("chkDelete");

                        if (lblNodeID.Text == "100012" || lblNodeID.Text == "100013")
                        {
                            gv.Rows[i].Cells[2].Enabled = false;
                            gv.Rows[i].Cells[5].Enabled = false;

                            chkAdd.Checked = false;
                            chkDelete.Checked = false;
                        }

                    }
                }

                // Same steps as for node 1040, with the EMS tab table and its own two locked tab
                // ids.
                if (NodeID == "5010")
                {
                    GridView gv = (GridView)e.Row.Cells[3].FindControl("gvTabMenu");
                    gv.DataSource = dt2;
                    gv.DataBind();

                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[0].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[0].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[0].Visible = false;
                        }
                    }
                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[6].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[6].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[6].Visible = false;
                        }
                    }


                    for (int i = 0; i < gv.Rows.Count; i++)
                    {
                        Label lblNodeID = (Label)gv.Rows[i].FindControl("lblNodeID");
                        CheckBox chkAdd = (CheckBox)gv.Rows[i].FindControl("chkAdd");
                        CheckBox chkDelete = (CheckBox)gv.Rows[i].FindControl("chkDelete");

                        if (lblNodeID.Text == "200017" || lblNodeID.Text == "200018")
                        {
                            gv.Rows[i].Cells[2].Enabled = false;
                            gv.Rows[i].Cells[5].Enabled = false;

                            chkAdd.Checked = false;
                            chkDelete.Checked = false;
                        }

                    }
                }

                // Payroll items tab table; four tab ids lose add and delete here.
                if (NodeID == "5020")
                {
                    GridView gv = (GridView)e.Row.Cells[3].FindControl("gvTabMenu");
                    gv.DataSource = dt3;
                    gv.DataBind();

                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[0].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[0].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[0].Visible = false;
                        }
                    }
                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[6].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[6].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[6].Visible = false;
                        }
                    }


                    for (int i = 0; i < gv.Rows.Count; i++)
                    {
                        Label lblNodeID = (Label)gv.Rows[i].FindControl("lblNodeID");
                        CheckBox chkAdd = (CheckBox)gv.Rows[i].FindControl("chkAdd");
                        CheckBox chkDelete = (CheckBox)gv.Rows[i].FindControl("chkDelete");

                        if (lblNodeID.Text == "300010" || lblNodeID.Text == "300011" || lblNodeID.Text == "300013" || lblNodeID.Text == "300014")
                        {
                            gv.Rows[i].Cells[2].Enabled = false;
                            gv.Rows[i].Cells[5].Enabled = false;

                            chkAdd.Checked = false;
                            chkDelete.Checked = false;
                        }

                    }
                }

                // Node 1030 binds the global tab table held in dt5, not dt4.
                if (NodeID == "1030")
                {
                    GridView gv = (GridView)e.Row.Cells[3].FindControl("gvTabMenu");
                    gv.DataSource = dt5;
                    gv.DataBind();

                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[0].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[0].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[0].Visible = false;
                        }
                    }
                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[6].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[6].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[6].Visible = false;
                        }
                    }


                    for (int i = 0; i < gv.Rows.Count; i++)
                    {
                        Label lblNodeID = (Label)gv.Rows[i].FindControl("lblNodeID");
                        CheckBox chkAdd = (CheckBox)gv.Rows[i].FindControl("chkAdd");
                        CheckBox chkDelete = (CheckBox)gv.Rows[i].FindControl("chkDelete");

                        if (lblNodeID.Text == "400011" || lblNodeID.Text == "400013")
                        {
                            gv.Rows[i].Cells[2].Enabled = false;
                            gv.Rows[i].Cells[5].Enabled = false;

                            chkAdd.Checked = false;
                            chkDelete.Checked = false;
                        }

                    }
                }

                // Node 1020 binds the company tab table held in dt4; one tab id loses add and
                // delete.
                if (NodeID == "1020")
                {
                    GridView gv = (GridView)e.Row.Cells[3].FindControl("gvTabMenu");
                    gv.DataSource = dt4;
                    gv.DataBind();

                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[0].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[0].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[0].Visible = false;
                        }
                    }
                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[6].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[6].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[6].Visible = false;
                        }
                    }


                    for (int i = 0; i < gv.Rows.Count; i++)
                    {
                        Label lblNodeID = (Label)gv.Rows[i].FindControl("lblNodeID");
                        CheckBox chkAdd = (CheckBox)gv.Rows[i].FindControl("chkAdd");
                        CheckBox chkDelete = (CheckBox)gv.Rows[i].FindControl("chkDelete");

                        if (lblNodeID.Text == "500011")
                        {
                            gv.Rows[i].Cells[2].Enabled = false;
                            gv.Rows[i].Cells[5].Enabled = false;

                            chkAdd.Checked = false;
                            chkDelete.Checked = false;
                        }

                    }
                }

                // Node 4180 binds the import and export tab table. Unlike the other five
                // tab-holding nodes, its own row gets no cell rule further down.
                if (NodeID == "4180")
                {
                    GridView gv = (GridView)e.Row.Cells[3].FindControl("gvTabMenu");
                    gv.DataSource = dt6;
                    gv.DataBind();

                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[0].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[0].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[0].Visible = false;
                        }
                    }
                    if (gv.Columns.Count > 0)
                    {
                        gv.Columns[6].Visible = false;
                    }
                    else
                    {
                        //for displaying header text
                        gv.HeaderRow.Cells[6].Visible = false;
                        //for displaying rows in children grid (id is not displayed)
                        foreach (GridViewRow row in gv.Rows)
                        {
                            row.Cells[6].Visible = false;
                        }
                    }


                    for (int i = 0; i < gv.Rows.Count; i++)
                    {
                        Label lblNodeID = (Label)gv.Rows[i].FindControl("lblNodeID");
                        CheckBox chkAdd = (CheckBox)gv.Rows[i].FindControl("chkAdd");
                        CheckBox chkDelete = (CheckBox)gv.Rows[i].FindControl("chkDelete");
                        CheckBox chkEdit = (CheckBox)gv.Rows[i].FindControl("chkEdit");

                        // Tab 350002 is limited to view: all four cells are disabled, view is
                        // forced on and the other three flags are cleared, whatever was stored.
                        if (lblNodeID.Text == "350002")
                        {
                            gv.Rows[i].Cells[2].Enabled = false;
                            gv.Rows[i].Cells[3].Enabled = false;
                            gv.Rows[i].Cells[4].Enabled = false;
                            ((CheckBox)gv.Rows[i].Cells[4].FindControl("chkView")).Checked = true;
                            gv.Rows[i].Cells[5].Enabled = false;

                            chkAdd.Checked = false;
                            chkDelete.Checked = false;
                            chkEdit.Checked = false;
                        }

                    }
                }

                // This row's four boxes are looked up once for the node-id rules that follow. The
                // rules are separate if statements, so an id listed in more than one rule gets
                // each rule in turn.
                CheckBox chkAdd2 = (CheckBox)e.Row.FindControl("chkAdd");
                CheckBox chkEdit2 = (CheckBox)e.Row.FindControl("chkEdit");
                CheckBox chkView2 = (CheckBox)e.Row.FindControl("chkView");
                CheckBox chkDelete2 = (CheckBox)e.Row.FindControl("chkDelete");

                // Nodes that carry a tab grid keep only view on their own row: the add, edit and
                // delete cells are disabled and cleared.
                if (NodeID == "1040" || NodeID == "5010" || NodeID == "5020" || NodeID == "1030" || NodeID == "1020")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    // Clearing happens after the stored flags were applied, so a stored T for
                    // these boxes shows unchecked.
                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                // For these nodes only add and delete are blocked; edit and view stay as stored.
                if (NodeID == "2055" || NodeID == "3036")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkDelete2.Checked = false;
                }

                // Same add-and-delete block as the pair above.
                if (NodeID == "2050" || NodeID == "3010" || NodeID == "3020" || NodeID == "2041" || NodeID == "2042" || NodeID == "2790")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkDelete2.Checked = false;
                }

                // These nodes keep only add: edit, view and delete are disabled and cleared. This
                // is the only block that also sets the cell backgrounds to transparent.
                if (NodeID == "60010" || NodeID == "60020" || NodeID == "60030")
                {
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[5].BackColor = Color.Transparent;
                    e.Row.Cells[6].Enabled = false;
                    e.Row.Cells[6].BackColor = Color.Transparent;
                    e.Row.Cells[7].Enabled = false;
                    e.Row.Cells[7].BackColor = Color.Transparent;

                    chkEdit2.Checked = false;
                    chkView2.Checked = false;
                    chkDelete2.Checked = false;
                }

                // View-only nodes, with the same pattern as the tab-holding nodes above.
                if (NodeID == "6010" || NodeID == "6020" || NodeID == "6030" || NodeID == "6040" || NodeID == "6050" || NodeID == "6060")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                // Rows 2110 and 2115 become view-only only under one customization code; otherwise
                // they keep all four flags.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    if ((NodeID == "2110") || (NodeID == "2115"))
                    {
                        e.Row.Cells[4].Enabled = false;
                        e.Row.Cells[5].Enabled = false;
                        e.Row.Cells[7].Enabled = false;

                        chkAdd2.Checked = false;
                        chkEdit2.Checked = false;
                        chkDelete2.Checked = false;
                    }
                }

                // 5015 and 5030 are view-only. 5030 also has its view cell disabled and view
                // forced on, so it shows checked whatever was stored.
                if (NodeID == "5015" || NodeID == "5030")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;

                    if (NodeID == "5030")
                    {
                        e.Row.Cells[6].Enabled = false;
                        chkView2.Checked = true;
                    }
                }

                // The blocks from here down to 18050 apply the same view-only pattern to their
                // listed ids.
                if (NodeID == "20010" || NodeID == "20020" || NodeID == "20030" || NodeID == "20040" || NodeID == "20050" || NodeID == "20060" || NodeID == "20080")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "70010" || NodeID == "70020")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "8010" || NodeID == "8015" || NodeID == "8020" || NodeID == "8030" || NodeID == "8031" || NodeID == "8040"
                    || NodeID == "8050" || NodeID == "8080" || NodeID == "8090")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "9010" || NodeID == "9020")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "10010" || NodeID == "10020" || NodeID == "10030" || NodeID == "10040" || NodeID == "10041" || NodeID == "10050"
                    || NodeID == "10060" || NodeID == "10070" || NodeID == "10080" || NodeID == "10090" || NodeID == "10100" || NodeID == "10081"
                    || NodeID == "10041" || NodeID == "10082" || NodeID == "10091")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "11010" || NodeID == "11020" || NodeID == "11030" || NodeID == "11040" || NodeID == "11050" || NodeID == "11060"
                    || NodeID == "11070" || NodeID == "11080" || NodeID == "11090" || NodeID == "11100" || NodeID == "11110" || NodeID == "11120")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "12010" || NodeID == "12020" || NodeID == "12030" || NodeID == "13011")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "13010" || NodeID == "13020" || NodeID == "13030" || NodeID == "13040" || NodeID == "13050" || NodeID == "13060"
                    || NodeID == "13070" || NodeID == "13080" || NodeID == "13090" || NodeID == "13110" || NodeID == "13120" || NodeID == "13130"
                    || NodeID == "13140" || NodeID == "13150" || NodeID == "13160" || NodeID == "13170" || NodeID == "13180" || NodeID == "13190"
                    || NodeID == "13210" || NodeID == "13220" || NodeID == "13230" || NodeID == "13240" || NodeID == "13250" || NodeID == "13260"
                    || NodeID == "13270" || NodeID == "13310" || NodeID == "13320" || NodeID == "13330" || NodeID == "13340" || NodeID == "13350"
                    || NodeID == "13360" || NodeID == "13370" || NodeID == "13380" || NodeID == "13390" || NodeID == "13395" || NodeID == "13396"
                    || NodeID == "13410" || NodeID == "13510" || NodeID == "13520" || NodeID == "13530" || NodeID == "13540")
                {
                    // Exceptions inside this group: 13390 loses only edit, 13530 loses edit and
                    // delete, 13510 is left exactly as stored, and every other listed id becomes
                    // view-only.
                    if (NodeID == "13390")
                    {
                        chkEdit2.Checked = false;
                        e.Row.Cells[5].Enabled = false;
                    }
                    else if (NodeID == "13530")
                    {
                        chkEdit2.Checked = false;
                        chkDelete2.Checked = false;
                        e.Row.Cells[5].Enabled = false;
                        e.Row.Cells[7].Enabled = false;
                    }
                    else if (NodeID != "13510")
                    {
                        e.Row.Cells[4].Enabled = false;
                        e.Row.Cells[5].Enabled = false;
                        e.Row.Cells[7].Enabled = false;

                        chkAdd2.Checked = false;
                        chkEdit2.Checked = false;
                        chkDelete2.Checked = false;
                    }
                }

                if (NodeID == "14010" || NodeID == "14020" || NodeID == "14030" || NodeID == "14040" || NodeID == "14050" || NodeID == "14060" || NodeID == "14070")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "15010" || NodeID == "15020" || NodeID == "15040")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "16010" || NodeID == "16020")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "17010" || NodeID == "17020" || NodeID == "17030" || NodeID == "17055" || NodeID == "17060")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "19010")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "21100" || NodeID == "21110")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                if (NodeID == "18010" || NodeID == "18040" || NodeID == "18050")
                {
                    e.Row.Cells[4].Enabled = false;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = false;

                    chkAdd2.Checked = false;
                    chkEdit2.Checked = false;
                    chkDelete2.Checked = false;
                }

                // 18020 and 18030 explicitly enable the add and delete cells and disable edit,
                // without changing any check box state.
                if (NodeID == "18020" || NodeID == "18030")
                {
                    e.Row.Cells[4].Enabled = true;
                    e.Row.Cells[5].Enabled = false;
                    e.Row.Cells[7].Enabled = true;
                }
            }
        }

        protected void btnHidden_Click(object sender, EventArgs e)
        {
            GridView Grd2;

            for (int i = 0; i < Grd.Rows.Count; i++)
            {
                Grd2 = (GridView)Grd.Rows[i].Cells[3].FindControl("gvTabMenu");
            }
        }

        /// <summary>
        /// Loads the stored flags for one tab row while its tab grid binds inside
        /// GrdViewChild_RowDataBound. The lookup runs only when both the parent id and node id
        /// labels have text; otherwise, or when nothing is stored, all four boxes stay as bound.
        /// The caller's tab-id rules run after this and may clear what it sets.
        /// </summary>
        protected void gvTabMenu_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataView dvDMenu = null;

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblThingy = (Label)e.Row.FindControl("lblParentID");
                Label lblNodeID = (Label)e.Row.FindControl("lblNodeID");

                string lblparentText = lblThingy.Text;
                string lblNodeText = lblNodeID.Text;

                if (!String.IsNullOrEmpty(lblparentText) && !String.IsNullOrEmpty(lblNodeText))
                    dvDMenu = GetOneGroupProDetail(lblparentText, lblNodeText, groupProID, proID);

                if (dvDMenu != null && dvDMenu.Count != 0)
                {
                    // Flags are compared with an upper-case T exactly; any other value, including
                    // a database null, leaves the box alone.
                    if (dvDMenu[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        ((CheckBox)e.Row.FindControl("chkAdd")).Checked = true;
                    }
                    if (dvDMenu[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        ((CheckBox)e.Row.FindControl("chkDelete")).Checked = true;
                    }
                    if (dvDMenu[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        ((CheckBox)e.Row.FindControl("chkEdit")).Checked = true;
                    }
                    if (dvDMenu[0]["ALLOW_VIEW"].ToString() == "T")
                    {
                        ((CheckBox)e.Row.FindControl("chkView")).Checked = true;
                    }

                }
            }
        }
        private void CheckProIDAndGroupID()
        {
        }
        /// <summary>
        /// Writes the rights for the selected profile and group from the posted check boxes. It
        /// begins a transaction and leaves it open on success, so btnSave_Click audits and commits
        /// or rolls back. Each child menu row and each tab row becomes one inserted row carrying
        /// four T or F flags.
        /// </summary>
        private bool SaveGroupProfileSetup()
        {
            bool save = false;
            string ProID = ddlProfileName.SelectedValue;
            string GrpProID = ddlGroup.SelectedValue;

            // check for primary key
            OpenDB();
            // ChkPrim is asked about the profile id and the group id separately, each against its
            // own column of GROUP_PROFILE_DETAILS.
            bool chkPriP = DbConn.ChkPrim(ProID, String.Empty, true, "GROUP_PROFILE_DETAILS", "PROFILE_ID");
            bool chkPriG = DbConn.ChkPrim(GrpProID, String.Empty, true, "GROUP_PROFILE_DETAILS", "GROUP_ID");
            CloseDB();


            OpenDB();
            // The transaction begins on a newly opened connection and is still open when this
            // method returns true; the caller owns the commit.
            DbConn.TransBegin();

            // The pair's existing rows are deleted only when both checks returned false. A failed
            // delete prompts the error, rolls back and returns false.
            if (!chkPriP && !chkPriG)
            {
                //1 - delete first
                Dictionary<string, dynamic> dicData = new Dictionary<string, dynamic>();
                dicData.Add("PROFILE_ID", ProID);
                dicData.Add("GROUP_ID", GrpProID);

                bool sb = adtUser.DeleteGroupProfileMenu(ref DbConn, true, dicData);
                if (!sb)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    return save;
                }
            }

            // Any exception in the insert loops is shown through ErrCatch and rolled back here
            // before returning false.
            try
            {
                for (int i = 0; i < this.GrdViewParent.Rows.Count; i++)
                {
                    // As with any cell, FindControl on Cells[1] searches the whole parent row for
                    // GrdViewChild.
                    Grd = (GridView)GrdViewParent.Rows[i].Cells[1].FindControl("GrdViewChild");

                    {
                        // First pass: one row per child menu entry, with ORDER_NO, WORD, PARENT_ID
                        // and NODE_ID taken from its labels.
                        for (int j = 0; j < Grd.Rows.Count; j++)
                        {
                            CheckBox chkAdd = (CheckBox)Grd.Rows[j].FindControl("chkAdd");
                            CheckBox chkEdit = (CheckBox)Grd.Rows[j].FindControl("chkEdit");
                            CheckBox chkView = (CheckBox)Grd.Rows[j].FindControl("chkView");
                            CheckBox chkDelete = (CheckBox)Grd.Rows[j].FindControl("chkDelete");

                            Label lblOrderNo = (Label)Grd.Rows[j].FindControl("lblOrderNo");
                            Label lblMenu = (Label)Grd.Rows[j].FindControl("lblMenu");
                            Label lblParentID = (Label)Grd.Rows[j].FindControl("lblParentID");
                            Label lblNodeID = (Label)Grd.Rows[j].FindControl("lblNodeID");

                            // A new dictionary per row; its keys name the values handed to
                            // InsertGroupProfileMenu.
                            Dictionary<string, dynamic> dicData = new Dictionary<string, dynamic>();
                            dicData.Add("ORDER_NO", lblOrderNo.Text);
                            dicData.Add("WORD", lblMenu.Text);
                            dicData.Add("PARENT_ID", lblParentID.Text);
                            dicData.Add("NODE_ID", lblNodeID.Text);

                            // Each flag is T when its box is checked and F otherwise.
                            if (chkAdd.Checked)
                            {
                                dicData.Add("ALLOW_ADD", "T");
                            }
                            else
                            {
                                dicData.Add("ALLOW_ADD", "F");
                            }

                            if (chkEdit.Checked)
                            {
                                dicData.Add("ALLOW_EDIT", "T");
                            }
                            else
                            {
                                dicData.Add("ALLOW_EDIT", "F");
                            }

                            if (chkView.Checked)
                            {
                                dicData.Add("ALLOW_VIEW", "T");
                            }
                            else
                            {
                                dicData.Add("ALLOW_VIEW", "F");
                            }

                            if (chkDelete.Checked)
                            {
                                dicData.Add("ALLOW_DELETE", "T");
                            }
                            else
                            {
                                dicData.Add("ALLOW_DELETE", "F");
                            }

                            dicData.Add("PROFILE_ID", ProID);
                            dicData.Add("GROUP_ID", GrpProID);

                            // Inserts run one at a time inside the open transaction, so nothing is
                            // committed by this method itself.
                            bool sb1 = adtUser.InsertGroupProfileMenu(ref DbConn, true, dicData);
                            // On an insert failure the error is prompted and the connection
                            // closed; btnSave_Click then sees false and calls TransRollback.
                            if (!sb1)
                            {
                                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                CloseDB();
                                return save;
                            }
                        }

                        //Same for Tab
                        for (int j = 0; j < Grd.Rows.Count; j++)
                        {
                            // Second pass over the same child rows: every row of each nested tab
                            // grid is inserted the same way.
                            GridView GrdTabMenu = (GridView)Grd.Rows[j].FindControl("gvTabMenu");

                            for (int k = 0; k < GrdTabMenu.Rows.Count; k++)
                            {

                                CheckBox chkAdd = (CheckBox)GrdTabMenu.Rows[k].FindControl("chkAdd");
                                CheckBox chkEdit = (CheckBox)GrdTabMenu.Rows[k].FindControl("chkEdit");
                                CheckBox chkView = (CheckBox)GrdTabMenu.Rows[k].FindControl("chkView");
                                CheckBox chkDelete = (CheckBox)GrdTabMenu.Rows[k].FindControl("chkDelete");

                                Label lblParentID = (Label)GrdTabMenu.Rows[k].FindControl("lblParentID");
                                Label lblOrderNo = (Label)GrdTabMenu.Rows[k].FindControl("lblMenu");
                                Label lblNodeID = (Label)GrdTabMenu.Rows[k].FindControl("lblNodeID");

                                Dictionary<string, dynamic> dicData = new Dictionary<string, dynamic>();
                                // Tab rows take ORDER_NO from their position in the tab grid,
                                // counting from 0, so a grid of three tabs stores 0, 1 and 2. WORD
                                // is the text of the lblMenu label.
                                dicData.Add("ORDER_NO", k.ToString());
                                dicData.Add("WORD", lblOrderNo.Text);
                                dicData.Add("PARENT_ID", lblParentID.Text);
                                dicData.Add("NODE_ID", lblNodeID.Text);

                                if (chkAdd.Checked)
                                {
                                    dicData.Add("ALLOW_ADD", "T");
                                }
                                else
                                {
                                    dicData.Add("ALLOW_ADD", "F");
                                }

                                if (chkEdit.Checked)
                                {
                                    dicData.Add("ALLOW_EDIT", "T");
                                }
                                else
                                {
                                    dicData.Add("ALLOW_EDIT", "F");
                                }

                                if (chkView.Checked)
                                {
                                    dicData.Add("ALLOW_VIEW", "T");
                                }
                                else
                                {
                                    dicData.Add("ALLOW_VIEW", "F");
                                }

                                if (chkDelete.Checked)
                                {
                                    dicData.Add("ALLOW_DELETE", "T");
                                }
                                else
                                {
                                    dicData.Add("ALLOW_DELETE", "F");
                                }

                                dicData.Add("PROFILE_ID", ProID);
                                dicData.Add("GROUP_ID", GrpProID);

                                bool sb1 = adtUser.InsertGroupProfileMenu(ref DbConn, true, dicData);
                                if (!sb1)
                                {
                                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                    CloseDB();
                                    return save;
                                }
                            }
                        }
                    }
                }

                // Returns true with the transaction still open for the caller to finish.
                return save = true;

            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(Page, ex);
                DbConn.TransRollback();
                return save;
            }
        }

        /// <summary>
        /// Refuses any group whose value, trimmed and upper-cased, is ITADMIN, before touching the
        /// database. Otherwise the save, the audit entry and the commit happen in that order on one
        /// transaction, so the audit row and the rights rows share one commit. On failure the
        /// transaction is rolled back and DbConn.ErrMsg is shown in the error label.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The check reads the group dropdown only, so ITADMIN is refused under any profile.
            if (ddlGroup.SelectedValue.ToUpper().Trim() == "ITADMIN")
            {
                MsgBox.MsgPrompt(Page, "User IT ADMIN cannot changed.");
                return;
            }

            if (SaveGroupProfileSetup())
            {
                // Runs on DbConn's still-open transaction, before the commit.
                AuditTrailUpdate();

                DbConn.TransCommit();
                JqueryMsgBox(Page, true, MsgBoxMessageType.Save, MsgBoxTitle, false);
            }
            else
            {
                // Reached on any false return, including those where SaveGroupProfileSetup has
                // already prompted an error.
                DbConn.TransRollback();
                lblErrorGroupProfileSetup.Text = DbConn.ErrMsg;
            }
        }

        /// <summary>
        /// Loads the menu DataSet with fixed arguments rather than values from the session, keeps
        /// it in ds and binds to GrdViewParent only the rows whose PARENT_ID is 0. Binding fires
        /// GrdViewParent_RowDataBound, which reads ds to find each row's children, so ds is
        /// assigned before DataBind. With no rows the parent grid is not rebound and keeps its
        /// previous rows.
        /// </summary>
        private void GetParentMenu()
        {
            LeftMenuDataSet menu = new LeftMenuDataSet();
            ds = menu.GetMenuDataSet("Admin", "Admin", "EPAYROLL");

            DataView dt1 = new DataView(ds.Tables[0]);

            if (ds.Tables.Count > 0)
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Top-level rows are those with PARENT_ID 0; their children are bound per row
                    // as the grid binds.
                    dt1.RowFilter = "PARENT_ID=0";

                    GrdViewParent.DataSource = dt1;
                    GrdViewParent.DataBind();
                }
        }

        /// <summary>
        /// Hides id columns after binding: columns 2 and 1 of the parent grid and columns 0 to 2 of
        /// every child grid. Because it works on the bound rows, it has to run after GetParentMenu
        /// each time the grid is rebound, which every caller here does.
        /// </summary>
        private void HideColumn()
        {
            // When Columns is empty the grid generated its columns automatically, so the cells are
            // hidden row by row instead.
            if (this.GrdViewParent.Columns.Count > 0)
            {
                this.GrdViewParent.Columns[2].Visible = false;
            }
            else
            {
                //for displaying header text
                GrdViewParent.HeaderRow.Cells[0].Visible = false;
                //for displaying rows in children grid (id is not displayed)
                foreach (GridViewRow row in GrdViewParent.Rows)
                {
                    row.Cells[0].Visible = false;
                }
            }
            if (this.GrdViewParent.Columns.Count > 0)
            {
                this.GrdViewParent.Columns[1].Visible = false;
            }
            else
            {
                //for displaying header text
                GrdViewParent.HeaderRow.Cells[1].Visible = false;
                //for displaying rows in children grid (id is not displayed)
                foreach (GridViewRow row in GrdViewParent.Rows)
                {
                    row.Cells[0].Visible = false;
                }
            }

            // Child grids exist only after the parent has bound, so this loop sees the rows that
            // GrdViewParent_RowDataBound just filled.
            for (int i = 0; i < GrdViewParent.Rows.Count; i++)
            {
                Label lblMenu = (Label)(GrdViewParent.Rows[i].FindControl("lblMenu"));
                string menuText = lblMenu.Text.ToUpper();

                Label lblNodeID = (Label)GrdViewParent.Rows[i].FindControl("lblNodeID");

                // Hiding a child grid column by its Columns index applies to that grid's header
                // and to every one of its rows.
                Grd = (GridView)GrdViewParent.Rows[i].Cells[3].FindControl("GrdViewChild");
                Grd.Columns[0].Visible = false;
                Grd.Columns[1].Visible = false;
                Grd.Columns[2].Visible = false;
            }
        }

        /// <summary>
        /// Binds each parent row's GrdViewChild to that parent's children in ds. RowIndex is -1 for
        /// header and footer rows, so only data rows are handled. The node id comes from the row's
        /// lblNodeID label, so node 1040 gives the filter Parent_ID=1040. The work goes ahead only
        /// when the first key value of the grid's first row converts to 0.
        /// </summary>
        protected void GrdViewParent_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowIndex != -1)
            {
                GridViewRow Grow = (GridViewRow)e.Row;
                int index = Grow.RowIndex;

                if (Convert.ToInt32(this.GrdViewParent.DataKeys[0].Values[0]) == 0)
                {
                    //Get the ID from the child table.
                    string id = ((Label)e.Row.Cells[1].FindControl("lblNodeID")).Text.Trim();
                    // A new view per row over the same table, so each row's filter leaves the view
                    // bound to GrdViewParent unchanged.
                    DataView dt1 = new DataView(ds.Tables[0]);

                    // The trimmed label text is joined straight into the filter expression.
                    dt1.RowFilter = "Parent_ID=" + id;

                    if (ds.Tables.Count > 0)
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            Grd = (GridView)e.Row.Cells[1].FindControl("GrdViewChild");
                            Grd.DataSource = dt1;
                            // This DataBind fires GrdViewChild_RowDataBound for every child row,
                            // which in turn binds the tab grids.
                            Grd.DataBind();
                        }
                }
            }
        }

        /// <summary>
        /// Restores the tab-level locks after a select-all change. For the listed tab ids it
        /// unchecks add when sClick is A and delete when it is D; E and V change nothing. The list
        /// holds the same ids whose add and delete cells GrdViewChild_RowDataBound disables in the
        /// tab grids of nodes 1040, 5010, 5020, 1030 and 1020.
        /// </summary>
        protected void CheckTabDefault(GridView grd, String sClick)
        {
            for (int j = 0; j < grd.Rows.Count; j++)
            {
                Label l = (Label)grd.Rows[j].FindControl("lblNodeID");
                string lId = l.Text;

                if (lId == "100012" || lId == "100013" || lId == "200017" || lId == "200018" || lId == "300010" || lId == "300011" ||
                    lId == "300013" || lId == "400011" || lId == "400013" || lId == "300014" || lId == "500011")
                {
                    // sClick picks the one flag to revert. The box is found through its row,
                    // whatever cell index is used.
                    if (sClick == "A")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkAdd");
                        c.Checked = false;
                    }
                    if (sClick == "D")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkDelete");
                        c.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Restores the parent-level locks on a child grid after a select-all change; sClick names
        /// the flag just changed (A, E, V or D). The groups are tested independently, so an id in
        /// two groups is handled by both. With sClick E, node 1040 is skipped by the first group,
        /// which handles only A and D, and loses edit in the last group. With sClick V, only 60010,
        /// 60020 and 60030 lose view.
        /// </summary>
        protected void CheckDefault(GridView grd, String sClick)
        {
            for (int j = 0; j < grd.Rows.Count; j++)
            {
                Label l = (Label)grd.Rows[j].FindControl("lblNodeID");
                string lId = l.Text;

                if (lId == "1040" || lId == "1030" || lId == "1020" ||
                    lId == "2050" || lId == "3010" || lId == "3020")
                {
                    if (sClick == "A")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkAdd");
                        c.Checked = false;
                    }
                    if (sClick == "D")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkDelete");
                        c.Checked = false;
                    }
                }

                // These ids may keep only add, so any change to edit, view or delete is reverted.
                if (lId == "60010" || lId == "60020" || lId == "60030")
                {
                    if (sClick == "E")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkEdit");
                        c.Checked = false;
                    }
                    if (sClick == "V")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkView");
                        c.Checked = false;
                    }
                    if (sClick == "D")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkDelete");
                        c.Checked = false;
                    }
                }

                // Ids treated as view-only: add, edit and delete are reverted, and view is never
                // touched.
                if (lId == "6010" || lId == "6020" || lId == "6030" || lId == "6040" || lId == "6050" ||
                    lId == "7010" || lId == "7020" || lId == "7030" ||
                    lId == "8010" || lId == "8015" || lId == "8020" || lId == "8030" || lId == "8031" || lId == "8040" || lId == "8050" || lId == "8080" || lId == "8090" ||
                    lId == "9010" || lId == "9020" ||
                    lId == "10010" || lId == "10020" || lId == "10030" || lId == "10040" || lId == "10050" || lId == "10060" || lId == "10070" || lId == "10080" || lId == "10090" ||
                    lId == "11010" || lId == "11020" || lId == "11030" || lId == "11040" || lId == "11050" || lId == "11060" ||
                    lId == "11070" || lId == "11080" || lId == "11090" || lId == "11100" || lId == "11110" || lId == "11120" ||
                    lId == "12010" || lId == "12020" || lId == "12030" ||
                    lId == "13010" || lId == "13020" || lId == "13030" || lId == "13040" || lId == "13050" || lId == "13060" || lId == "13070" || lId == "13080" || lId == "13090" ||
                    lId == "14010" || lId == "14020" || lId == "14030" || lId == "14040" || lId == "14050" || lId == "14060" || lId == "14070" ||
                    lId == "15010" || lId == "15020" || lId == "15040" ||
                    lId == "16010" || lId == "16020" ||
                    lId == "17010" || lId == "17020" || lId == "17030" || lId == "17055" ||
                    lId == "19010" || lId == "21100" || lId == "21110" ||
                    lId == "13100" || lId == "13120" || lId == "13130" || lId == "13140" || lId == "13150" || lId == "13160" || lId == "13170" || lId == "13180" || lId == "13190" ||
                    lId == "13011" || lId == "10100" || lId == "10081" || lId == "10041" || lId == "10082" || lId == "10091")
                {
                    if (sClick == "A")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkAdd");
                        c.Checked = false;
                    }
                    if (sClick == "E")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkEdit");
                        c.Checked = false;
                    }
                    if (sClick == "D")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkDelete");
                        c.Checked = false;
                    }
                }

                if (lId == "1000" || lId == "1030" || lId == "1040" || lId == "5010" || lId == "5020")
                {
                    if (sClick == "A")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkAdd");
                        c.Checked = false;
                    }
                    if (sClick == "E")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkEdit");
                        c.Checked = false;
                    }
                    if (sClick == "D")
                    {
                        CheckBox c = (CheckBox)grd.Rows[j].Cells[2].FindControl("chkDelete");
                        c.Checked = false;
                    }
                }
            }

        }

        /// <summary>
        /// Sets add on every child row and every tab row under all parent rows to match the header
        /// box. It then calls both helpers to clear add again on the locked ids. Only check box
        /// state changes; nothing is stored until Save. When unchecking, the helper calls find
        /// nothing left to clear.
        /// </summary>
        protected void chkAddAll_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAddAll.Checked)
            {
                for (int i = 0; i < GrdViewParent.Rows.Count; i++)
                {
                    // FindControl on the row reaches the child grid without going through a cell.
                    Grd = (GridView)GrdViewParent.Rows[i].FindControl("GrdViewChild");

                    for (int j = 0; j < Grd.Rows.Count; j++)
                    {
                        CheckBox c = (CheckBox)Grd.Rows[j].FindControl("chkAdd");
                        c.Checked = true;

                        GridView GrdTab = (GridView)Grd.Rows[j].FindControl("gvTabMenu");

                        // Tab rows take the same flag as their child row; the locked ones are
                        // reverted by CheckTabDefault straight after.
                        for (int k = 0; k < GrdTab.Rows.Count; k++)
                        {
                            CheckBox c2 = (CheckBox)GrdTab.Rows[k].FindControl("chkAdd");
                            c2.Checked = true;
                        }

                        CheckTabDefault(GrdTab, "A");
                    }

                    // CheckDefault runs once per child grid, after all its rows and tabs have been
                    // set.
                    CheckDefault(Grd, "A");
                }
            }
            else
            {
                for (int i = 0; i < GrdViewParent.Rows.Count; i++)
                {
                    Grd = (GridView)GrdViewParent.Rows[i].FindControl("GrdViewChild");

                    for (int j = 0; j < Grd.Rows.Count; j++)
                    {
                        CheckBox c = (CheckBox)Grd.Rows[j].FindControl("chkAdd");
                        c.Checked = false;

                        GridView GrdTab = (GridView)Grd.Rows[j].FindControl("gvTabMenu");

                        for (int k = 0; k < GrdTab.Rows.Count; k++)
                        {
                            CheckBox c2 = (CheckBox)GrdTab.Rows[k].FindControl("chkAdd");
                            c2.Checked = false;
                        }

                        CheckTabDefault(GrdTab, "A");
                    }

                    CheckDefault(Grd, "A");
                }
            }
        }

        /// <summary>
        /// Same walk as chkAddAll, for the edit flag. CheckTabDefault changes nothing for E, so
        /// only CheckDefault reverts the locked ids.
        /// </summary>
        protected void chkEditAll_CheckedChanged(object sender, EventArgs e)
        {
            if (chkEditAll.Checked)
            {
                for (int i = 0; i < GrdViewParent.Rows.Count; i++)
                {
                    Grd = (GridView)GrdViewParent.Rows[i].FindControl("GrdViewChild");

                    for (int j = 0; j < Grd.Rows.Count; j++)
                    {
                        CheckBox c = (CheckBox)Grd.Rows[j].FindControl("chkEdit");
                        c.Checked = true;

                        GridView GrdTab = (GridView)Grd.Rows[j].FindControl("gvTabMenu");

                        for (int k = 0; k < GrdTab.Rows.Count; k++)
                        {
                            CheckBox c2 = (CheckBox)GrdTab.Rows[k].FindControl("chkEdit");
                            c2.Checked = true;
                        }

                        CheckTabDefault(GrdTab, "E");
                    }

                    CheckDefault(Grd, "E");
                }
            }
            else
            {
                for (int i = 0; i < GrdViewParent.Rows.Count; i++)
                {
                    Grd = (GridView)GrdViewParent.Rows[i].FindControl("GrdViewChild");

                    for (int j = 0; j < Grd.Rows.Count; j++)
                    {
                        CheckBox c = (CheckBox)Grd.Rows[j].FindControl("chkEdit");
                        c.Checked = false;

                        GridView GrdTab = (GridView)Grd.Rows[j].FindControl("gvTabMenu");

                        for (int k = 0; k < GrdTab.Rows.Count; k++)
                        {
                            CheckBox c2 = (CheckBox)GrdTab.Rows[k].FindControl("chkEdit");
                            c2.Checked = false;
                        }

                        CheckTabDefault(GrdTab, "E");
                    }

                    CheckDefault(Grd, "E");
                }
            }
        }
        /// <summary>
        /// Same walk for the view flag. Only ids 60010, 60020 and 60030 have view cleared again by
        /// CheckDefault, so view-only rows end up checked.
        /// </summary>
        protected void chkViewAll_CheckedChanged(object sender, EventArgs e)
        {
            if (chkViewAll.Checked)
            {
                for (int i = 0; i < GrdViewParent.Rows.Count; i++)
                {
                    Grd = (GridView)GrdViewParent.Rows[i].FindControl("GrdViewChild");

                    for (int j = 0; j < Grd.Rows.Count; j++)
                    {
                        CheckBox c = (CheckBox)Grd.Rows[j].FindControl("chkView");
                        c.Checked = true;

                        GridView GrdTab = (GridView)Grd.Rows[j].FindControl("gvTabMenu");

                        for (int k = 0; k < GrdTab.Rows.Count; k++)
                        {
                            CheckBox c2 = (CheckBox)GrdTab.Rows[k].FindControl("chkView");
                            c2.Checked = true;
                        }

                        CheckTabDefault(GrdTab, "V");
                    }

                    CheckDefault(Grd, "V");
                }
            }
            else
            {
                for (int i = 0; i < GrdViewParent.Rows.Count; i++)
                {
                    Grd = (GridView)GrdViewParent.Rows[i].FindControl("GrdViewChild");

                    for (int j = 0; j < Grd.Rows.Count; j++)
                    {
                        CheckBox c = (CheckBox)Grd.Rows[j].FindControl("chkView");
                        c.Checked = false;

                        GridView GrdTab = (GridView)Grd.Rows[j].FindControl("gvTabMenu");

                        for (int k = 0; k < GrdTab.Rows.Count; k++)
                        {
                            CheckBox c2 = (CheckBox)GrdTab.Rows[k].FindControl("chkView");
                            c2.Checked = false;
                        }

                        CheckTabDefault(GrdTab, "V");
                    }

                    CheckDefault(Grd, "V");
                }
            }
        }
        /// <summary>
        /// Same walk for the delete flag, with both helpers clearing delete on their locked ids.
        /// </summary>
        protected void chkDeleteAll_CheckedChanged(object sender, EventArgs e)
        {
            if (chkDeleteAll.Checked)
            {
                for (int i = 0; i < GrdViewParent.Rows.Count; i++)
                {
                    Grd = (GridView)GrdViewParent.Rows[i].FindControl("GrdViewChild");

                    for (int j = 0; j < Grd.Rows.Count; j++)
                    {
                        CheckBox c = (CheckBox)Grd.Rows[j].FindControl("chkDelete");
                        c.Checked = true;

                        GridView GrdTab = (GridView)Grd.Rows[j].FindControl("gvTabMenu");

                        for (int k = 0; k < GrdTab.Rows.Count; k++)
                        {
                            CheckBox c2 = (CheckBox)GrdTab.Rows[k].FindControl("chkDelete");
                            c2.Checked = true;
                        }

                        CheckTabDefault(GrdTab, "D");
                    }

                    CheckDefault(Grd, "D");
                }
            }
            else
            {
                for (int i = 0; i < GrdViewParent.Rows.Count; i++)
                {
                    Grd = (GridView)GrdViewParent.Rows[i].FindControl("GrdViewChild");

                    for (int j = 0; j < Grd.Rows.Count; j++)
                    {
                        CheckBox c = (CheckBox)Grd.Rows[j].FindControl("chkDelete");
                        c.Checked = false;

                        GridView GrdTab = (GridView)Grd.Rows[j].FindControl("gvTabMenu");

                        for (int k = 0; k < GrdTab.Rows.Count; k++)
                        {
                            CheckBox c2 = (CheckBox)GrdTab.Rows[k].FindControl("chkDelete");
                            c2.Checked = false;
                        }

                        CheckTabDefault(GrdTab, "D");
                    }

                    CheckDefault(Grd, "D");
                }
            }
        }

        /// <summary>
        /// Builds the tab table for node 1040 from userprofile.xml: one row per TabMap element,
        /// with NAME, NODEID and PARENT_ID from its Text, NodeId and ParentID attributes. ID rises
        /// by one each time a Text attribute is read, so three TabMap elements get IDs 1, 2 and 3.
        /// The table is kept in ViewState as gvUserTab, so postbacks reuse it instead of rereading
        /// the file.
        /// </summary>
        protected void GetUserTabMenu()
        {
            DataTable dtblTab = new DataTable();

            // Columns added by name alone are string columns, so every value, the counted ID
            // included, is stored as text.
            dtblTab.Columns.Add("ID");
            dtblTab.Columns.Add("NAME");
            dtblTab.Columns.Add("NODEID");
            dtblTab.Columns.Add("PARENT_ID");

            int id = 0;

            if (!Page.IsPostBack)
            {
                // Server.MapPath resolves the relative path against this page's folder.
                using (XmlTextReader xmlReader = new XmlTextReader(Server.MapPath("../UserProfileSetup/userprofile.xml")))
                {
                    // A null XmlResolver stops the reader from fetching external resources that
                    // the document refers to.
                    xmlReader.XmlResolver = null;

                    while (xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (xmlReader.Name == "TabMap")
                                {
                                    //create new row for every parent node and attribute(s)
                                    DataRow dtroww = dtblTab.NewRow();
                                    // A TabMap element with no attributes still adds a row whose
                                    // columns are all null.
                                    if (xmlReader.HasAttributes)
                                    {
                                        for (int i = 0; i < xmlReader.AttributeCount; i++)
                                        {
                                            xmlReader.MoveToAttribute(i);
                                            if (xmlReader.Name == "Text")
                                            {
                                                // Assigns the incremented counter to both id and the
                                                // ID column in one expression.
                                                dtroww["ID"] = id = id + 1;
                                                dtroww["NAME"] = xmlReader.Value;
                                            }
                                            if (xmlReader.Name == "NodeId")
                                            {
                                                dtroww["NODEID"] = xmlReader.Value;
                                            }
                                            if (xmlReader.Name == "ParentID")
                                            {
                                                dtroww["PARENT_ID"] = xmlReader.Value;
                                            }
                                        }
                                    }
                                    //add the new created row into the table
                                    dtblTab.Rows.Add(dtroww);
                                }
                                break;
                            // Text nodes are written only to the console and never reach the
                            // table.
                            case XmlNodeType.Text:
                                Console.WriteLine("Value is: " + xmlReader.Value);
                                break;
                        }
                    }
                }

                // A DataTable kept in ViewState is serialized into the page, so it travels with
                // every postback of this page.
                ViewState["gvUserTab"] = dtblTab;
            }
        }

        /// <summary>
        /// Same reader as GetUserTabMenu, over PayrollSetup/TabMap.xml, stored as gvEmsTab for node
        /// 5010.
        /// </summary>
        protected void GetEmsTabMenu()
        {
            DataTable dtblTab = new DataTable();

            dtblTab.Columns.Add("ID");
            dtblTab.Columns.Add("NAME");
            dtblTab.Columns.Add("NODEID");
            dtblTab.Columns.Add("PARENT_ID");

            int id = 0;

            if (!Page.IsPostBack)
            {
                using (XmlTextReader xmlReader = new XmlTextReader(Server.MapPath("../PayrollSetup/TabMap.xml")))
                {
                    xmlReader.XmlResolver = null;

                    while (xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (xmlReader.Name == "TabMap")
                                {
                                    //create new row for every parent node and attribute(s)
                                    DataRow dtroww = dtblTab.NewRow();
                                    if (xmlReader.HasAttributes)
                                    {
                                        for (int i = 0; i < xmlReader.AttributeCount; i++)
                                        {
                                            xmlReader.MoveToAttribute(i);
                                            if (xmlReader.Name == "Text")
                                            {
                                                dtroww["ID"] = id = id + 1;
                                                dtroww["NAME"] = xmlReader.Value;
                                            }
                                            if (xmlReader.Name == "NodeId")
                                            {
                                                dtroww["NODEID"] = xmlReader.Value;
                                            }
                                            if (xmlReader.Name == "ParentID")
                                            {
                                                dtroww["PARENT_ID"] = xmlReader.Value;
                                            }
                                        }
                                    }
                                    //add the new created row into the table
                                    dtblTab.Rows.Add(dtroww);
                                }
                                break;
                            case XmlNodeType.Text:
                                Console.WriteLine("Value is: " + xmlReader.Value);
                                break;
                        }
                    }
                }

                ViewState["gvEmsTab"] = dtblTab;
            }
        }

        /// <summary>
        /// Same reader, over payrollMenu.xml for node 5020 and stored as gvPayItemsTab, except that
        /// tab 300014 is dropped unless the customization code matches one value.
        /// </summary>
        protected void GetPayItemsTabMenu()
        {
            DataTable dtblTab = new DataTable();

            dtblTab.Columns.Add("ID");
            dtblTab.Columns.Add("NAME");
            dtblTab.Columns.Add("NODEID");
            dtblTab.Columns.Add("PARENT_ID");

            int id = 0;

            if (!Page.IsPostBack)
            {
                using (XmlTextReader xmlReader = new XmlTextReader(Server.MapPath("../PayrollSetup/payrollMenu.xml")))
                {
                    xmlReader.XmlResolver = null;

                    while (xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (xmlReader.Name == "TabMap")
                                {
                                    //create new row for every parent node and attribute(s)
                                    DataRow dtroww = dtblTab.NewRow();
                                    if (xmlReader.HasAttributes)
                                    {
                                        for (int i = 0; i < xmlReader.AttributeCount; i++)
                                        {
                                            xmlReader.MoveToAttribute(i);
                                            if (xmlReader.Name == "Text")
                                            {
                                                dtroww["ID"] = id = id + 1;
                                                dtroww["NAME"] = xmlReader.Value;
                                            }
                                            if (xmlReader.Name == "NodeId")
                                            {
                                                dtroww["NODEID"] = xmlReader.Value;

                                                // Nulling the row and leaving the attribute loop
                                                // skips the Rows.Add below. If Text came before
                                                // NodeId, the ID was already counted, so elements A,
                                                // 300014 and C would get IDs 1 and 3.
                                                if (xmlReader.Value == "300014" && EPayrollSession.Customize_Company != "LORDEVIA")
                                                {
                                                    dtroww = null;
                                                    break;
                                                }
                                            }

                                            if (xmlReader.Name == "ParentID")
                                            {
                                                dtroww["PARENT_ID"] = xmlReader.Value;
                                            }
                                        }
                                    }

                                    if (dtroww != null)
                                        dtblTab.Rows.Add(dtroww);
                                }
                                break;
                            case XmlNodeType.Text:
                                Console.WriteLine("Value is: " + xmlReader.Value);
                                break;
                        }
                    }
                }

                ViewState["gvPayItemsTab"] = dtblTab;
            }
        }

        /// <summary>
        /// Same reader, over GlobalSettingTab.xml for node 1030 and stored as gvGlobalTab. When
        /// EmsOnly is 1, three tab ids are filtered out.
        /// </summary>
        protected void GetGlobalTabMenu()
        {
            DataTable dtblTab = new DataTable();

            dtblTab.Columns.Add("ID");
            dtblTab.Columns.Add("NAME");
            dtblTab.Columns.Add("NODEID");
            dtblTab.Columns.Add("PARENT_ID");

            int id = 0;

            if (!Page.IsPostBack)
            {
                using (XmlTextReader xmlReader = new XmlTextReader(Server.MapPath("../CompanySetup/GlobalSettingTab.xml")))
                {
                    xmlReader.XmlResolver = null;

                    while (xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (xmlReader.Name == "TabMap")
                                {
                                    //create new row for every parent node and attribute(s)
                                    DataRow dtroww = dtblTab.NewRow();
                                    if (xmlReader.HasAttributes)
                                    {
                                        for (int i = 0; i < xmlReader.AttributeCount; i++)
                                        {
                                            xmlReader.MoveToAttribute(i);

                                            // The test looks at every attribute's value, not only
                                            // NodeId. A match stops reading that element's
                                            // attributes; when the match is the NodeId itself,
                                            // NODEID stays null and the row is removed after the
                                            // loop.
                                            if ((xmlReader.Value == "400011" || xmlReader.Value == "400012" || xmlReader.Value == "400014") && EPayrollSession.EmsOnly == "1")
                                                break;

                                            if (xmlReader.Name == "Text")
                                            {
                                                dtroww["ID"] = id = id + 1;
                                                dtroww["NAME"] = xmlReader.Value;
                                            }
                                            if (xmlReader.Name == "NodeId")
                                            {
                                                dtroww["NODEID"] = xmlReader.Value;
                                            }
                                            if (xmlReader.Name == "ParentID")
                                            {
                                                dtroww["PARENT_ID"] = xmlReader.Value;
                                            }
                                        }
                                    }

                                    // Unlike the pay items loader, this one always adds the row;
                                    // filtered elements are removed afterwards by their null
                                    // NODEID.
                                    dtblTab.Rows.Add(dtroww);

                                }
                                break;

                            case XmlNodeType.Text:
                                Console.WriteLine("Value is: " + xmlReader.Value);
                                break;
                        }
                    }
                }

                //delete null row
                if (EPayrollSession.EmsOnly == "1")
                {
                    // Select returns an array, so rows can be removed from the table while that
                    // array is iterated. Removal runs only in EMS-only mode, matching the filter
                    // above.
                    foreach (DataRow row in dtblTab.Select("NODEID is null"))
                    {
                        dtblTab.Rows.Remove(row);
                    }
                }


                ViewState["gvGlobalTab"] = dtblTab;
            }
        }

        /// <summary>
        /// Same reader, over CompanyTab.xml for node 1020 and stored as gvCompanyTab. In EMS-only
        /// mode, tab 500012 is dropped by the same null-NODEID removal used for the global tabs.
        /// </summary>
        protected void GetCompanyTabMenu()
        {
            DataTable dtblTab = new DataTable();

            dtblTab.Columns.Add("ID");
            dtblTab.Columns.Add("NAME");
            dtblTab.Columns.Add("NODEID");
            dtblTab.Columns.Add("PARENT_ID");

            int id = 0;

            if (!Page.IsPostBack)
            {
                using (XmlTextReader xmlReader = new XmlTextReader(Server.MapPath("../CompanySetup/CompanyTab.xml")))
                {
                    xmlReader.XmlResolver = null;

                    while (xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (xmlReader.Name == "TabMap")
                                {
                                    //create new row for every parent node and attribute(s)
                                    DataRow dtroww = dtblTab.NewRow();
                                    if (xmlReader.HasAttributes)
                                    {
                                        for (int i = 0; i < xmlReader.AttributeCount; i++)
                                        {
                                            xmlReader.MoveToAttribute(i);

                                            // As in GetGlobalTabMenu, any attribute value of
                                            // 500012 ends the attribute loop in EMS-only mode.
                                            if (xmlReader.Value == "500012" && EPayrollSession.EmsOnly == "1")
                                                break;

                                            if (xmlReader.Name == "Text")
                                            {
                                                dtroww["ID"] = id = id + 1;
                                                dtroww["NAME"] = xmlReader.Value;
                                            }
                                            if (xmlReader.Name == "NodeId")
                                            {
                                                dtroww["NODEID"] = xmlReader.Value;
                                            }
                                            if (xmlReader.Name == "ParentID")
                                            {
                                                dtroww["PARENT_ID"] = xmlReader.Value;
                                            }
                                        }
                                    }
                                    //add the new created row into the table
                                    dtblTab.Rows.Add(dtroww);
                                }
                                break;
                            case XmlNodeType.Text:
                                Console.WriteLine("Value is: " + xmlReader.Value);
                                break;
                        }
                    }
                }

                //delete null row
                if (EPayrollSession.EmsOnly == "1")
                {
                    foreach (DataRow row in dtblTab.Select("NODEID is null"))
                    {
                        dtblTab.Rows.Remove(row);
                    }
                }

                ViewState["gvCompanyTab"] = dtblTab;
            }
        }

        /// <summary>
        /// Same reader, over Resources/XML/ExportImport/Main.xml for node 4180, stored as
        /// gvExportImport with no filtering.
        /// </summary>
        protected void GetImportExportMenu()
        {
            DataTable dtblTab = new DataTable();

            dtblTab.Columns.Add("ID");
            dtblTab.Columns.Add("NAME");
            dtblTab.Columns.Add("NODEID");
            dtblTab.Columns.Add("PARENT_ID");

            int id = 0;

            if (!Page.IsPostBack)
            {
                using (XmlTextReader xmlReader = new XmlTextReader(Server.MapPath("../Resources/XML/ExportImport/Main.xml")))
                {
                    xmlReader.XmlResolver = null;

                    while (xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (xmlReader.Name == "TabMap")
                                {
                                    //create new row for every parent node and attribute(s)
                                    DataRow dtroww = dtblTab.NewRow();
                                    if (xmlReader.HasAttributes)
                                    {
                                        for (int i = 0; i < xmlReader.AttributeCount; i++)
                                        {
                                            xmlReader.MoveToAttribute(i);
                                            if (xmlReader.Name == "Text")
                                            {
                                                dtroww["ID"] = id = id + 1;
                                                dtroww["NAME"] = xmlReader.Value;
                                            }
                                            if (xmlReader.Name == "NodeId")
                                            {
                                                dtroww["NODEID"] = xmlReader.Value;
                                            }
                                            if (xmlReader.Name == "ParentID")
                                            {
                                                dtroww["PARENT_ID"] = xmlReader.Value;
                                            }
                                        }
                                    }
                                    //add the new created row into the table
                                    dtblTab.Rows.Add(dtroww);
                                }
                                break;
                            case XmlNodeType.Text:
                                Console.WriteLine("Value is: " + xmlReader.Value);
                                break;
                        }
                    }
                }

                ViewState["gvExportImport"] = dtblTab;
            }
        }
    }
}
