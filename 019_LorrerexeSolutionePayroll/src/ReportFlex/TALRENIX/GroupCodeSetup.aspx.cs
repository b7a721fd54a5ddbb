/*
 * Lets a user map allowance codes to a chosen group code. An editable copy of the mappings is kept
 * in session under tempGroupCodeSetups between postbacks. The first load clears that copy, fills
 * the group list and binds the grid; changing the group or cancelling clears it again, so
 * BindGridView reloads from the database. Adding only appends an unsaved row with id 0 to the
 * session table, while the update button writes every grid row and delete removes ticked rows at
 * once. Button visibility is set from the user's access rights on every request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    public partial class GroupCodeSetup : EPayrollBasePage
    {
        /// <summary>
        /// OpenDB wraps the first binding because BindDropDown and BindGridView use DbConn without
        /// opening it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.OpenDB();
                Session["tempGroupCodeSetups"] = null;
                BindDropDown();
                BindGridView();
                this.CloseDB();
            }
            UserAccess();
        }

        /// <summary>
        /// Looks up the access row for node 30100 in the user's access table. The Add, Delete and
        /// Update buttons show only when the matching ALLOW_ flag is T; with no token or no
        /// matching row, the buttons keep their markup visibility.
        /// </summary>
        private void UserAccess()
        {
            if (((EPayrollToken)Session["EPayrollToken"]) != null)
            {
                DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);
                dv.RowFilter = "NODE_ID = '30100'";
                if (dv != null && dv.Count > 0)
                {
                    //Add
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAddMapping.Visible = true;
                    }
                    else
                    {
                        btnAddMapping.Visible = false;
                    }
                    //Delete
                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnDeleteMapping.Visible = true;
                    }
                    else
                    {
                        btnDeleteMapping.Visible = false;
                    }
                    //Edit
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        btnUpdateMapping.Visible = true;
                    }
                    else
                    {
                        btnUpdateMapping.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the group list sorted by CODE ascending, using the already opened DbConn.
        /// </summary>
        protected void BindDropDown()
        {
            GroupCodeSetupService groupCodeSetupService = new GroupCodeSetupService(DbConn);
            DataTable dt = groupCodeSetupService.GetGroupCodeList();
            DataView dv = new DataView(dt);
            dv.Sort = @" CODE ASC";
            ddlGroupCode.DataSource = dv;
            ddlGroupCode.DataBind();
        }

        /// <summary>
        /// Reads the selected group's mappings for the year from the database only when the session
        /// copy is empty; otherwise it rebinds the session copy, so rows added but not saved
        /// survive postbacks. The year is the first four characters of the login period.
        /// </summary>
        protected void BindGridView()
        {
            DataTable dt = new DataTable();
            if (Session["tempGroupCodeSetups"] == null)
            {
                GroupCodeSetupService groupCodeSetupService = new GroupCodeSetupService(DbConn);
                string sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
                string year = sPeriod.Substring(0, 4);
                dt = groupCodeSetupService.GetGroupCodeSetups(ddlGroupCode.SelectedValue, year);
            }
            else
            {
                dt = (DataTable)Session["tempGroupCodeSetups"];
            }
            BindPopupCodeSetup();
            Session["tempGroupCodeSetups"] = dt;

            // An empty table gets one blank row so the grid renders instead of showing its
            // empty-data view. That row is then hidden and emptied.
            if (dt.Rows.Count == 0)
            {
                dt.Rows.Add(dt.NewRow());
                gvGroupCodeSetup.DataSource = dt;
                gvGroupCodeSetup.DataBind();
                gvGroupCodeSetup.Rows[0].Visible = false;
                gvGroupCodeSetup.Rows[0].Controls.Clear();
            }
            else
            {
                gvGroupCodeSetup.DataSource = dt;
                gvGroupCodeSetup.DataBind();
            }
        }
        /// <summary>
        /// Fills the code list box with allowance codes for the login period's year, opening and
        /// closing DbConn itself.
        /// </summary>
        protected void BindPopupCodeSetup()
        {
            this.OpenDB();
            GroupCodeSetupService groupCodeSetupService = new GroupCodeSetupService(DbConn);
            string sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
            string year = sPeriod.Substring(0, 4);
            DataTable dt = groupCodeSetupService.GetAllowCodes(year);
            lstCode.DataSource = dt;
            lstCode.DataBind();
            this.CloseDB();
        }

        protected void ResetGridView()
        {
            this.OpenDB();
            Session["tempGroupCodeSetups"] = null;
            BindGridView();
            this.CloseDB();
        }

        protected void chkSelect_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkHd = (CheckBox)sender;
            // The four Parent steps climb from the header check box to its GridView, and every
            // row's chkSelect is then set to the header's state.
            GridView gridHd = (GridView)chkHd.Parent.Parent.Parent.Parent;
            CheckBox chk;

            for (int i = 0; i < gridHd.Rows.Count; i++)
            {
                chk = (CheckBox)gridHd.Rows[i].Cells[0].FindControl("chkSelect");
                chk.Checked = chkHd.Checked;
            }
        }
        protected void ddlGroupCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetGridView();
        }

        /// <summary>
        /// The first click only reveals the footer entry row. A later click while the footer is
        /// visible copies its text into a new session row, with id 0 in column 0 and the group code
        /// in column 1, then rebinds, which empties the footer box. The table's first three columns
        /// must therefore be id, group code and allowance code.
        /// </summary>
        protected void btnAddMapping_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            if (gvGroupCodeSetup.FooterRow.Visible == true)
            {
                DataTable dt = (DataTable)Session["tempGroupCodeSetups"];
                DataRow dr = dt.NewRow();
                dr[0] = 0;
                dr[1] = ddlGroupCode.SelectedValue;
                dr[2] = ((TextBox)gvGroupCodeSetup.FooterRow.FindControl("txtAllowCode")).Text.Trim();
                dt.Rows.Add(dr);
                Session["tempGroupCodeSetups"] = dt;
                BindGridView();
            }

            btnUpdateMapping.Visible = true;
            btnCancel.Visible = true;
            gvGroupCodeSetup.FooterRow.Visible = true;
            btnAddMapping.Focus();

            this.CloseDB();
        }

        /// <summary>
        /// Deletes each ticked row in the database by its DataKeys id, then drops the session copy
        /// and reloads. Unsaved added rows are discarded as well.
        /// </summary>
        protected void btnDeleteMapping_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            bool atLeastOne = false;

            if (gvGroupCodeSetup.Rows.Count > 0)
            {
                Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = base.GetAccessToken();
                for (int i = 0; i < gvGroupCodeSetup.Rows.Count; i++)
                {
                    if (((CheckBox)gvGroupCodeSetup.Rows[i].FindControl("chkSelect")).Checked == true)
                    {
                        GroupCodeSetupService groupCodeSetupService = new GroupCodeSetupService(DbConn);
                        int id = Convert.ToInt32(gvGroupCodeSetup.DataKeys[i].Value);

                        groupCodeSetupService.DeleteGroupCodeSetup(id);
                        atLeastOne = true;
                    }
                }
                Session["tempGroupCodeSetups"] = null;
                BindGridView();
            }
            if (!atLeastOne)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info,
               "No Row Selected",
               false, null);
            }
            else
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success,
                "Row Delected",
                false, null);
            }
            this.CloseDB();
        }

        /// <summary>
        /// Saves every grid row whose allowance code box is not blank. A nonzero key updates that
        /// record, and a key of 0, from rows added through btnAddMapping, is inserted.
        /// </summary>
        protected void btnUpdateMapping_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            GroupCodeSetupService groupCodeSetupService = new GroupCodeSetupService(DbConn);

            if (gvGroupCodeSetup.Rows.Count > 0)
            {
                for (int i = 0; i < gvGroupCodeSetup.Rows.Count; i++)
                {
                    if (((TextBox)gvGroupCodeSetup.Rows[i].FindControl("txtAllowCode")).Text.Trim() != "")
                    {
                        GroupCodeModel groupCodeSetupModel = new GroupCodeModel();
                        groupCodeSetupModel.GROUP_CODE = ddlGroupCode.SelectedValue;
                        groupCodeSetupModel.ALLOW_CODE = ((TextBox)gvGroupCodeSetup.Rows[i].FindControl("txtAllowCode")).Text.Trim();

                        if (Convert.ToInt32(gvGroupCodeSetup.DataKeys[i].Value) != 0)
                        {
                            groupCodeSetupModel.ID = Convert.ToInt32(gvGroupCodeSetup.DataKeys[i].Value);
                            groupCodeSetupService.UpdateGroupCode(groupCodeSetupModel);
                        }
                        else
                        {
                            groupCodeSetupService.InsertGroupCode(groupCodeSetupModel);
                        }
                    }
                }

                // A filled footer entry is inserted as a new mapping, then the session copy is
                // dropped so the grid reloads from the database.
                if (gvGroupCodeSetup.FooterRow.Visible == true
                && ((TextBox)gvGroupCodeSetup.FooterRow.FindControl("txtAllowCode")).Text.Trim() != "")
                {
                    GroupCodeModel groupCodeSetupModel = new GroupCodeModel();
                    groupCodeSetupModel.GROUP_CODE = ddlGroupCode.SelectedValue;
                    groupCodeSetupModel.ALLOW_CODE = ((TextBox)gvGroupCodeSetup.FooterRow.FindControl("txtAllowCode")).Text.Trim();
                    groupCodeSetupService.InsertGroupCode(groupCodeSetupModel);
                }

                Session["tempGroupCodeSetups"] = null;
                BindGridView();
            }

            this.CloseDB();
        }

        /// <summary>
        /// Discards unsaved rows by reloading the grid from the database.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            ResetGridView();
        }
    }
}
