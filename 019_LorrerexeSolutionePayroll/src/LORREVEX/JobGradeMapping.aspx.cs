/*
 * Maps codes to the entry picked in the dropdown, which is filled from the OCU list. The grid
 * shows codes loaded for that entry and for the login period and year, and the ticked rows are
 * saved as mappings. The page runs inside MappingMaster: its Save and Cancel buttons raise events
 * that Page_Init wires to this page's handlers, and it also holds the nav link and the
 * record-count label. The first request fills the dropdown before the grid, because the grid query
 * reads the dropdown's selected value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class JobGradeMapping : Core.EPayrollBasePage
    {
        #region Declaration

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
            // Marks this page's link in the master as active. The master must contain an anchor
            // with the ID JobGradeMapping.
            HtmlAnchor _linkButton = (HtmlAnchor)Master.FindControl("JobGradeMapping");
            _linkButton.Attributes.Add("class", "nav-link active");

            accesstoken = GetAccessToken();
            if (!IsPostBack)
            {                
                EmploymtDropdown();
                GridViewBind();
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Hides the base Master with a typed version so the page can reach MappingMaster's events
        /// and controls.
        /// </summary>
        public MappingMaster Master
        {
            get
            {
                return (MappingMaster)this.Page.Master;
            }
        }
        #endregion 

        #region Master Page Save Click

        /// <summary>
        /// Handles the Master_Save_Click event of the MasterSaveButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>      
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            CodeService.CodeBALClient bal = new CodeService.CodeBALClient();
            List<BO.OccuMap> occuList = new List<BO.OccuMap>();            
            try
            {
                // The item built here is replaced on the first pass of the loop, so it reaches the
                // service only when the grid has no rows. In that case the third argument has map
                // type JG_OCU; otherwise it is the last row's item with OCU_JOB.
                BO.OccuMap mapitem = new BO.OccuMap();
                mapitem.Code = ddlEmploymt.SelectedValue;
                mapitem.mapType = "JG_OCU";
                
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    mapitem = new BO.OccuMap();
                    CheckBox cbSelectAll = (CheckBox)gvCodeTable.Rows[i].FindControl("cbSelectAll_item");
                    Label lblCode = (Label)gvCodeTable.Rows[i].FindControl("lblCode");

                    mapitem.Code = ddlEmploymt.SelectedValue;
                    mapitem.mapType = "OCU_JOB";

                    // Only ticked rows enter the list. No period or cycle is set on these items.
                    if (cbSelectAll.Checked)
                    {                        
                        mapitem.Code2 = lblCode.Text;
                        occuList.Add(mapitem);
                    }
                }

                bal.SaveMapping(occuList, accesstoken, mapitem);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Reloading after the save shows the mappings as the service now returns them.
            GridViewBind();

            JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "Code Setup", false);
        }
        #endregion

        #region Master Page Cancel Click

        /// <summary>
        /// Handles the Master_Cancel_Click event of the MasterCancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            try
            {
                // The dropdown is refilled before the grid because the grid query reads its
                // selected value.
                EmploymtDropdown();
                GridViewBind();
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Handlers are attached during Init so they are in place before the master raises its
        /// button events, which happens on postback after Load.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancelButton_Click += new EventHandler(Master_Cancel_Click);
        }
        /// <summary>
        /// Handles the RowDataBound event of the gvCodeTable control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvCodeTable_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only the header row has the select-all box. Its client click calls SelectAll with
            // the box's rendered ID. The per-row boxes named cbSelectAll_item are the ones that
            // Save reads.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                ((CheckBox)(e.Row.FindControl("cbSelectAll"))).Attributes.Add("onclick", "javascript:SelectAll('" +
                                                                                    ((CheckBox)(e.Row.FindControl("cbSelectAll"))).ClientID + "')");
            }
        }

        /// <summary>
        /// Reloads the grid for the newly selected entry, which drops any unsaved ticks.
        /// </summary>
        protected void ddlEmploymt_SelectedIndexChanged(object sender, EventArgs e)
        {
            BO.Code ccode = new BO.Code();
            ccode.Category.Code = ddlEmploymt.SelectedValue;
            GridViewBind();
        }
        #endregion

        #region Method

        #region GridViewBind
        /// <summary>
        /// Loads the OCU list and adds a computed DESC_CODE column, so CODE A01 with DESC Clerk
        /// displays as "A01 [Clerk]". The DataTable binds through its DefaultView, so the ascending
        /// CODE sort applies. An empty list shows a prompt and leaves the dropdown as it was.
        /// </summary>
        private void EmploymtDropdown()
        {            
            List<BO.OccuMap> occuList = new List<BO.OccuMap>();
            CodeService.CodeBALClient bal = new CodeService.CodeBALClient();
            occuList = bal.LoadDDL(accesstoken, "OCU");
            DataTable dt = occuList.ToTable();

            if (dt.Rows.Count > 0)
            {
                DataColumn column = dt.Columns.Add("DESC_CODE");
                column.Expression = dt.Columns["CODE"].ColumnName + "+' ['+" + dt.Columns["DESC"].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns["CODE"].ColumnName + " ASC";
                ddlEmploymt.DataSource = dt;
                ddlEmploymt.DataBind();
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Category not found.");
            }
        }
        /// <summary>
        /// Requests codes for the selected entry with Code2 JOB and map type OCU_JOB, for the login
        /// period and year. It then shows the count in the master's lblTotalCount label and binds
        /// the grid.
        /// </summary>
        private void GridViewBind()
        {
            CodeService.CodeBALClient bal = new CodeService.CodeBALClient();
            List<BO.OccuMap> occuList = new List<BO.OccuMap>();            
            BO.OccuMap NewRow = new BO.OccuMap();
            NewRow.Code = ddlEmploymt.SelectedValue;
            NewRow.Code2 = "JOB";
            NewRow.mapType = "OCU_JOB";
            NewRow.Period.Value = LoginSession.Period;
            NewRow.Period.Year = LoginSession.Year;
            occuList = bal.LoadByOccupation(accesstoken, NewRow);
            DataTable dt = occuList.ToTable();
            Label lblTotalCount = (Label)Master.FindControl("lblTotalCount");
            lblTotalCount.Text = "Total Record(s) Count: " + dt.Rows.Count;

            gvCodeTable.DataSource = dt;
            gvCodeTable.DataBind();
        }
        #endregion
        #endregion
    }
}
