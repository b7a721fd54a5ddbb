/*
 * Maps the occupation chosen in a dropdown to the codes listed in a grid with checkboxes, under
 * mapping type OCU_EDU. Page_Load sends the user to a timeout page when either session token is
 * missing. On the first request it fills the occupation list, binds the grid for the selected
 * occupation and the login period and year, and then applies the user's access rights. Changing
 * the occupation rebinds the grid and reapplies those rights. The Mapping button saves the checked
 * rows for the current occupation.
 */
using System;
using System.Data;
using System.Collections.Generic;

using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.CodeService;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class Education_CodeMapping : Core.EPayrollBasePage
    {
        #region "Constants & Variables"

        private BO.AccessToken accesstoken;

        #endregion

        #region "Page Event"

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect with a single argument ends the response, so the code below does
            // not run once a token is missing.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");
            accesstoken = GetAccessToken();
            if (!IsPostBack)
            {
                OccupationDropdown();
                GridViewBind();
                UserAccess();
            }

            JqueryConfirmDialog(85);
        }

        #region "User Access"
        /// <summary>
        /// Looks up the row whose NODE_ID is '2041' in the user's access table held in session.
        /// ALLOW_EDIT "T" shows the Mapping button; any other value hides it and disables the first
        /// cell of every grid row. With no session token or no matching row, nothing is changed.
        /// </summary>
        private void UserAccess()
        {
            DataTable dt = null;

            if (Session["EPayrollToken"] != null)
            {
                dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView dv = new DataView(dt);

                dv.RowFilter = "NODE_ID = '2041'";

                if (dv != null && dv.Count > 0)
                {

                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {

                        btnMapping.Visible = true;

                    }
                    else
                    {
                        btnMapping.Visible = false;

                        // Only rows already in the grid are affected, which is why UserAccess is
                        // called after GridViewBind.
                        for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                        {
                            gvCodeTable.Rows[i].Cells[0].Enabled = false;
                        }
                    }


                }
            }
        }
        #endregion
        #endregion

        #region "Load Dropdown"

        /// <summary>
        /// Loads the OCU list, adds a "CODE [DESC]" display column, sorts by code ascending and
        /// binds it; an empty list shows a message and leaves the dropdown unbound.
        /// </summary>
        private void OccupationDropdown()
        {
            List<BO.OccuMap> objBO = new List<BO.OccuMap>();

            CodeBALClient objBAL = new CodeBALClient();
            objBO = objBAL.LoadDDL(accesstoken, "OCU");

            DataTable dt = objBO.ToTable();

            if (dt.Rows.Count > 0)
            {
                DataColumn codedesc = dt.Columns.Add("DESC_CODE");
                codedesc.Expression = dt.Columns["CODE"].ColumnName + "+' ['+" + dt.Columns["DESC"].ColumnName + "+']'";

                dt.DefaultView.Sort = dt.Columns["CODE"].ColumnName + " ASC";

                ddlOccupation.DataSource = dt;
                ddlOccupation.DataBind();
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Category not found.");
            }
        }

        #endregion

        #region "Function & Procedures"

        /// <summary>
        /// Queries codes for the selected occupation with Code2 "OCU", mapping type OCU_EDU and the
        /// login period and year, then shows the row count and binds the grid.
        /// </summary>
        private void GridViewBind()
        {
            CodeBALClient BalClient = new CodeBALClient();
            List<BO.OccuMap> objBO = new List<BO.OccuMap>();
            BO.OccuMap OccuMap = new BO.OccuMap();
            OccuMap.Code = ddlOccupation.SelectedValue;
            OccuMap.Code2 = "OCU";
            OccuMap.mapType = "OCU_EDU";
            OccuMap.Period.Value = LoginSession.Period;
            OccuMap.Period.Year = LoginSession.Year;
            objBO = BalClient.LoadByOccupation(accesstoken, OccuMap);

            DataTable dt = objBO.ToTable();

            lblTotalCount.Text = "Total Record(s) Count: " + dt.Rows.Count.ToString();
            gvCodeTable.DataSource = dt;
            gvCodeTable.DataBind();
        }
        #endregion

        #region "Event"

        /// <summary>
        /// Wires the header checkbox to the client-side SelectAll function, passing the checkbox's
        /// own client ID.
        /// </summary>
        protected void gvCodeTable_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                //Find the CheckBox control in header and add the attribute 
                ((CheckBox)e.Row.FindControl("cbSelectAll")).Attributes.Add("onclick", "javascript:SelectAll('" +
                        ((CheckBox)e.Row.FindControl("cbSelectAll")).ClientID + "')");
            }

        }

        /// <summary>
        /// Rebinding creates new rows, so UserAccess must run again to reapply any edit restriction
        /// to them.
        /// </summary>
        protected void ddlOccupation_SelectedIndexChanged(object sender, EventArgs e)
        {
            BO.Code Code = new BO.Code();

            Code.Category.Code = ddlOccupation.SelectedValue;

            GridViewBind();

            UserAccess();


        }

        /// <summary>
        /// Each checked row becomes an OccuMap with Code set to the selected occupation and Code2
        /// set to the row's label; for example, occupation X with rows E1, E2 and E3 and E1 and E3
        /// checked saves (X,E1) and (X,E3). The third argument is the last row's object.
        /// </summary>
        protected void btnMapping_Click(object sender, EventArgs e)
        {
            CodeBALClient objBAL = new CodeBALClient();

            List<BO.OccuMap> objBO = new List<BO.OccuMap>();

            try
            {
                BO.OccuMap OccuMap = new BO.OccuMap();
                OccuMap.Code = ddlOccupation.SelectedValue;
                OccuMap.mapType = "OCU_EDU";

                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {

                    OccuMap = new BO.OccuMap();

                    CheckBox chk = (CheckBox)gvCodeTable.Rows[i].FindControl("cbSelectAll_item");

                    Label lblCode = (Label)gvCodeTable.Rows[i].FindControl("lblCode");

                    OccuMap.Code = ddlOccupation.SelectedValue;
                    OccuMap.mapType = "OCU_EDU";

                    if (chk.Checked)
                    {
                        OccuMap.Code2 = lblCode.Text;
                        objBO.Add(OccuMap);

                    }
                }

                objBAL.SaveMapping(objBO, accesstoken, OccuMap);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            GridViewBind();

            JqueryMsgBox(Page, true, Core.EPayrollBasePage.MsgBoxMessageType.Save, "Code Setup", false);
        }

        /// <summary>
        /// Marks the hidden field "dirty", then reloads the dropdown and grid, discarding unsaved
        /// checks; an error is shown in a message box.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            hfIsDirtyCodeTable.Value = "dirty";
            try
            {
                OccupationDropdown();
                GridViewBind();
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }

        #endregion
    }
}
