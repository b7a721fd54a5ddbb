/*
 * Lets a user pick an employment type from a drop-down, tick the work groups mapped to it in a
 * grid, and save the ticked set through the code service. The drop-down is filled first because
 * the grid query reads its selected value. Both are bound only on the first request and rebuilt on
 * Cancel, and the grid is also rebuilt on a selection change and after Save. The access token is
 * fetched on every request and passed to each service call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CodeService;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class WorkGroupMapping : EPayrollBasePage
    {
        /// <summary>
        /// Set in Page_Load on every request, before any service call on the page reads it.
        /// </summary>
        AccessToken accesstoken;

        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor link = (HtmlAnchor)Master.FindControl("WorkGroupMapping");
            link.Attributes.Add("class", "nav-link active");

            this.accesstoken = GetAccessToken();
            // Binding only on the first request leaves the posted ticks in place for Save to read
            // on a postback.
            if (!IsPostBack)
            {
                EmploymtDropdown();
                GridViewBind();

            }
            JqueryConfirmDialog(85);
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            // Wired in Init so the master's Save and Cancel buttons reach these handlers when
            // their postback events are raised later in the page life cycle.
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancelButton_Click += new EventHandler(Master_Cancel_Click);
        }

        protected void Master_Save_Click(object sender, EventArgs e)
        {
            CodeBALClient Update = new CodeBALClient();
            List<OccuMap> OccuMap = new List<OccuMap>();
            try
            {
                // If the grid has no rows, this map with type JG_OCC is the one passed as the
                // third argument to SaveMapping. Otherwise each loop pass replaces it, so the last
                // row's map is passed.
                OccuMap Map = new OccuMap();
                Map.Code = ddlEmploymt.SelectedValue;
                Map.mapType = "JG_OCC";
                for (int i = 0; i < this.gvCodeTable.Rows.Count; i++)
                {
                    Map = new OccuMap();

                    CheckBox cb = (CheckBox)this.gvCodeTable.Rows[i].FindControl("cbSelectAll_item");
                    Label lblcode = (Label)this.gvCodeTable.Rows[i].FindControl("lblCode");
                    Map.Code = ddlEmploymt.SelectedValue;
                    Map.mapType = "ETT_WG";

                    // Only ticked rows become mappings. For example, ticking rows with codes A and
                    // C gives two maps, both with the selected type as Code and with A or C as
                    // Code2.
                    if (cb.Checked)
                    {
                        Map.Code2 = lblcode.Text;
                        OccuMap.Add(Map);
                    }

                    // Period and cycle from the login session go on the first map only, and only
                    // once the list holds at least one item.
                    if (OccuMap.Count > 0)
                    {
                        OccuMap[0].Period.Value = LoginSession.Period;
                        OccuMap[0].Period.sCycle = LoginSession.Cycle;
                    }
                }

                // The whole ticked list is sent in one call, even when nothing is ticked.
                Update.SaveMapping(OccuMap, this.accesstoken, Map);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Rebinding reloads the stored mapping from the service so the grid shows what was
            // saved.
            GridViewBind();
            JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "Code Setup", false);
        }

        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            // Reloading both controls discards any unsaved ticks. A failure is shown as a prompt
            // instead of propagating.
            try
            {
                EmploymtDropdown();
                GridViewBind();
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }

        protected void gvCodeTable_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.Header)
            {
                CheckBox cbSelectAll = (CheckBox)e.Row.FindControl("cbSelectAll");
                // Gives the header tick-box a client onclick that calls SelectAll with the
                // tick-box's own client id.
                cbSelectAll.Attributes.Add("onclick", "javascript:SelectAll('" + cbSelectAll.ClientID + "')");
            }
        }

        protected void ddlEmploymt_SelectedIndexChanged(object sender, EventArgs e)
        {
            Code FilterCategory = new Code();
            FilterCategory.Category.Code = ddlEmploymt.SelectedValue;
            // Reloads the grid for the newly selected employment type.
            GridViewBind();
        }
        private void EmploymtDropdown()
        {
            List<OccuMap> OccuMap = new List<OccuMap>();
            OccuMap = new CodeBALClient().LoadDDL(accesstoken, "ETT");

            DataTable _dataTable = OccuMap.ToTable();
            if (_dataTable.Rows.Count > 0)
            {
                DataColumn myCol = _dataTable.Columns.Add("DESC_CODE");
                // Adds a computed column joining description and code. For example, DESC Permanent
                // and CODE P give Permanent [P].
                myCol.Expression = _dataTable.Columns["DESC"].ColumnName + "+' ['+" + _dataTable.Columns["CODE"].ColumnName + "+']'";

                // Sorting the default view orders the drop-down, since binding a DataTable goes
                // through its default view.
                _dataTable.DefaultView.Sort = _dataTable.Columns["DESC"].ColumnName + " ASC";

                ddlEmploymt.DataSource = _dataTable;
                ddlEmploymt.DataBind();
            }
            else
            {
                // An empty result leaves the drop-down unbound, so the grid query then runs with
                // an empty selected value.
                MsgBox.MsgPrompt(this.Page, "Category not found.");
            }

        }

        private void GridViewBind()
        {
            CodeBALClient LoadData = new CodeBALClient();
            List<OccuMap> OccuMap = new List<OccuMap>();
            OccuMap Criteria = new OccuMap();
            // The criteria use the selected employment type as Code, a fixed Code2 of WGP and the
            // ETT_WG map type, limited to the session's period and year.
            Criteria.Code = ddlEmploymt.SelectedValue;
            Criteria.Code2 = "WGP";
            Criteria.mapType = "ETT_WG";
            Criteria.Period.Value = LoginSession.Period;
            Criteria.Period.Year = LoginSession.Year;

            OccuMap = LoadData.LoadByOccupation(accesstoken, Criteria);
            DataTable dataTable = OccuMap.ToTable();

            //Check item count
            Label lblTotalCount = (Label)Master.FindControl("lblTotalCount");
            lblTotalCount.Text = "Total Record(s) Count: " + dataTable.Rows.Count.ToString();

            gvCodeTable.DataSource = dataTable;
            gvCodeTable.DataBind();
        }

        /// <summary>
        /// Hides the base Master with a typed one so the Save and Cancel events can be reached. The
        /// cast throws if the page uses a different master.
        /// </summary>
        public new MappingMaster Master
        {
            get
            {
                return (MappingMaster)base.Master;
            }
        }
    }
}
