/*
 * Maps codes listed in the grid to the approval group chosen in the dropdown, under the map type
 * EMS_AP. The grid shows codes loaded for that group and for the login period and year, and each
 * row's checkbox marks whether that code is mapped. On the first request the page applies edit
 * rights and binds the grid. Changing the group or pressing Cancel reloads the grid from the
 * service, which drops any unsaved ticks. Save gathers the ticked rows into mapping items and
 * sends them in one call, then reloads the grid and shows a confirmation. Every service call uses
 * the access token fetched at the start of each request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class EMS_ApprovalSetup : Core.EPayrollBasePage
    {
        #region Declaration

        /// <summary>
        /// Fetched again in Page_Load on every request and passed to each service call.
        /// </summary>
        private BO.AccessToken accesstoken;

        #endregion

        #region Events

        #region Page Load

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            if (!IsPostBack)
            {
                // Edit rights and the first bind run only on the initial request. On postbacks the
                // event handlers reload the grid when they need to.
                UserAccess();
                GridViewBind();
            }

            JqueryConfirmDialog(85);
        }
        #endregion

        #region Approval Group Dropdownlist Selected Index Changed

        /// <summary>
        /// Handles the SelectedIndexChanged event of the ddlApprovalGroup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void ddlApprovalGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                GridViewBind();
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }
        #endregion


        /// <summary>
        /// Handles the RowDataBound event of the gvCodeTable control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvCodeTable_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only the header row has the select-all box. Its client click calls SelectAll with
            // the box's rendered ID so the script can find it. The per-row boxes named
            // cbSelectAll_item are the ones that Save reads.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                ((CheckBox)(e.Row.FindControl("cbSelectAll"))).Attributes.Add("onclick", "javascript:SelectAll('" +
                                                                                    ((CheckBox)(e.Row.FindControl("cbSelectAll"))).ClientID + "')");
            }
        }

        #region Button Cancel Click

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                GridViewBind();
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }
        #endregion

        #region Button Save Click

        /// <summary>
        /// Handles the Click event of the btnSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>       
        protected void btnSave_Click(object sender, EventArgs e)
        {
            CodeService.CodeBALClient bal = new CodeService.CodeBALClient();
            List<BO.OccuMap> occuList = new List<BO.OccuMap>();            
            try
            {
                BO.OccuMap mapitem = new BO.OccuMap();
                mapitem.Code = ddlApprovalGroup.SelectedValue;
                mapitem.mapType = "EMS_AP";
                
                // Each ticked row adds one OccuMap for the selected group, with that row's code as
                // Code2. Unticked rows are left out, and an empty list is still sent when nothing
                // is ticked.
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    mapitem = new BO.OccuMap();
                    CheckBox cbSelectAll = (CheckBox)gvCodeTable.Rows[i].FindControl("cbSelectAll_item");
                    Label lblCode = (Label)gvCodeTable.Rows[i].FindControl("lblCode");

                    mapitem.Code = ddlApprovalGroup.SelectedValue;                    
                    mapitem.mapType = "EMS_AP";

                    if (cbSelectAll.Checked)
                    {                        
                        mapitem.Code2 = lblCode.Text;
                        occuList.Add(mapitem);
                    }

                    // Period and cycle from the login session are set only on the first item in
                    // the list. This runs on every pass, but it writes the same values to the same
                    // item.
                    if (occuList.Count > 0)
                    {
                        occuList[0].Period.Value = LoginSession.Period;
                        occuList[0].Period.sCycle = LoginSession.Cycle;
                        
                    }
                }

                // After the loop, mapitem is the last row's object, which has Code2 set only if
                // that row was ticked. When the grid has no rows, it is the item built before the
                // loop. In both cases it carries the selected group and the map type EMS_AP.
                bal.SaveMapping(occuList, accesstoken, mapitem);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Reloading after the save shows the mappings as the service now returns them.
            GridViewBind();
            JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "EMS Approval - Job Grade Setup", false);
        }

        /// <summary>
        /// Filters the session's access table to this page's node. If ALLOW_EDIT is T, Save and
        /// Cancel are shown; any other value hides both. When the session token or the node row is
        /// missing, the buttons keep the visibility set in the markup.
        /// </summary>
        private void UserAccess()
        {
            DataTable dt = null;
            if (Session["EPayrollToken"] != null)
            {
                dt = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView drows = new DataView(dt);
                drows.RowFilter = "NODE_ID = '6595'";

                if (drows != null && drows.Count > 0)
                {
                    if (drows[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        btnSave.Visible = true;
                        btnCancel.Visible = true;
                    }
                    else
                    {
                        btnSave.Visible = false;
                        btnCancel.Visible = false;
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Method

        #region GridViewBind

        /// <summary>
        /// Requests codes for the selected group with Code2 JOB and map type EMS_AP, for the login
        /// period and year. It converts the list to a DataTable, shows the row count and binds the
        /// grid. For example, 12 returned items show "Total Record(s) Count: 12".
        /// </summary>
        private void GridViewBind()
        {
            CodeService.CodeBALClient bal = new CodeService.CodeBALClient();
            List<BO.OccuMap> occuList = new List<BO.OccuMap>();            
            BO.OccuMap NewRow = new BO.OccuMap();
            NewRow.Code = ddlApprovalGroup.SelectedValue;
            NewRow.Code2 = "JOB";
            NewRow.mapType = "EMS_AP";
            NewRow.Period.Value = LoginSession.Period;
            NewRow.Period.Year = LoginSession.Year;
            occuList = bal.LoadByOccupation(accesstoken, NewRow);
            DataTable dt = occuList.ToTable();
            Label lblTotalCount = (Label)Page.FindControl("lblTotalCount");
            lblTotalCount.Text = "Total Record(s) Count: " + dt.Rows.Count;

            gvCodeTable.DataSource = dt;
            gvCodeTable.DataBind();
        }
        #endregion
        #endregion

    }
}
