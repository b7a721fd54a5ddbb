/*
 * Maps leave schemes to an employment type and work group for the login period. On first load it
 * fills the employment-type list, then the work-group list for that type, then the grid of
 * leave-scheme rows for both selections. That order matters because each step reads the selection
 * the step before it made. Changing either list rebinds what depends on it. The master page's Save
 * and Cancel buttons save the checked rows through the code service or reload everything.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.Class;
using System.Web.Script.Serialization;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class LeaveSchemeMapping : EPayrollBasePage
    {
        /// <summary>
        /// Service token for this request, set at the start of every Page_Load and passed to each
        /// code-service call below.
        /// </summary>
        ePayroll.BO.AccessToken accesstoken;

        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor tdexcel = (HtmlAnchor)Master.FindControl("LeaveSchemeMapping");
            tdexcel.Attributes.Add("class", "pressed");
            accesstoken = GetAccessToken();

            // List and grid contents survive postbacks in view state, so they are loaded only on
            // the first request; later rebinds come from the event handlers.
            if (!IsPostBack)
            {
                EmploymtDropdown();
                GridViewBind();
            }

            JqueryConfirmDialog(85);
        }

        protected void  Page_Init(object sender, EventArgs e)
        {
            // Hooked up in Init so the handlers are attached before the master page raises its
            // button events later in the page lifecycle.
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancelButton_Click += new EventHandler(Master_Cancel_Click);
        }

        protected void Master_Save_Click(object sender, EventArgs e)
        {
            CodeService.CodeBALClient cwr = new CodeService.CodeBALClient();
            List<ePayroll.BO.OccuMap> ocmenulist = new List<ePayroll.BO.OccuMap>();
            try
            {
                ePayroll.BO.OccuMap ocmapping = new ePayroll.BO.OccuMap();
                ocmapping.Code = ddlEmploymt.SelectedValue;
                ocmapping.mapType = "ETT_LS";

                // Builds a fresh mapping per grid row and keeps only the checked ones; unchecked
                // rows are left out of the list sent to the service.
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    ocmapping = new ePayroll.BO.OccuMap();
                    CheckBox isCheck = (CheckBox)gvCodeTable.Rows[i].FindControl("cbSelectAll_item");
                    Label code = (Label)gvCodeTable.Rows[i].FindControl("lblCode");

                    ocmapping.Code = ddlEmploymt.SelectedValue;
                    ocmapping.mapType = "ETT_LS";
                    ocmapping.Code3 = ddlWorkGroup.SelectedValue;

                    if (isCheck.Checked)
                    {
                        ocmapping.Code2 = code.Text;
                        ocmenulist.Add(ocmapping);
                    }

                    // Once the list has an entry, the period and cycle are written onto its first
                    // element only, so that entry alone carries the login period to the service.
                    if(ocmenulist.Count>0)
                    {
                        ocmenulist[0].Period.Value = LoginSession.Period;
                        ocmenulist[0].Period.sCycle = LoginSession.Cycle;
                    }
                    
                }

                // The third argument is the last mapping object built, so it holds the employment
                // type, map type and work group. If the grid has no rows, it is the object from
                // before the loop, without a work group.
                cwr.SaveMapping(ocmenulist, accesstoken, ocmapping);

            }
            catch (Exception ex)
            { throw ex; }

            // Rebinds from the service so the grid shows the state that was just stored.
            GridViewBind();
            JqueryMsgBox(this.Page, true, EPayrollBasePage.MsgBoxMessageType.Save, "Code Setup", false);

        }

        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancel throws away unsaved checkbox changes by reloading both lists and the grid
                // from the service; errors are shown to the user instead of being rethrown.
                EmploymtDropdown();
                GridViewBind();
            }
            catch (Exception ex)
            { MsgBox.MsgPrompt(this.Page, ex.Message); }
        }

       

        protected void ddlEmploymt_SelectedIndexChanged(object sender, EventArgs e)
        {
            ePayroll.BO.Code mst = new ePayroll.BO.Code();

            mst.Category.Code = ddlEmploymt.SelectedValue;            
            // The work-group list depends on the employment type, and the grid depends on both, so
            // they are rebound in this order.
            BindWorkGroupByEmpType();
            GridViewBind();

        }

        private void EmploymtDropdown()
        {
            List<ePayroll.BO.OccuMap> empList = new List<ePayroll.BO.OccuMap>();
            ePayroll.CodeService.CodeBALClient rCode = new ePayroll.CodeService.CodeBALClient();
            empList = rCode.LoadDDL(accesstoken, "ETT");

            DataTable companyDT = empList.ToTable();

            if (companyDT.Rows.Count > 0)
            {
                DataColumn desc_Col = companyDT.Columns.Add("DESC_CODE");
                // Computed column shown in the list, e.g. DESC "Full Time" and CODE "FT" give
                // "Full Time [FT]"; the list binds through DefaultView, so the sort on DESC
                // applies.
                desc_Col.Expression = companyDT.Columns["DESC"].ColumnName + "+' ['+" + companyDT.Columns["CODE"].ColumnName + "+']'";
                companyDT.DefaultView.Sort = companyDT.Columns["DESC"].ColumnName + " ASC";
                ddlEmploymt.DataSource = companyDT;
                ddlEmploymt.DataBind();
            }
            else
            {
                // When no employment types come back, the list stays as it was and the work groups
                // below are still rebound for whatever it now selects.
                MsgBox.MsgPrompt(this.Page, "Category not found.");
            }

            BindWorkGroupByEmpType();

        }

        private void BindWorkGroupByEmpType()
        {
            ePayroll.BO.Code Mst = new ePayroll.BO.Code();
            ePayroll.CodeService.CodeBALClient rCode = new ePayroll.CodeService.CodeBALClient();

            Mst.IsActive = 1;
            Mst.COMPANY_CODE = "";
            Mst.MapFor = ddlEmploymt.SelectedValue;
            Mst.MapType = "ETT";

            // Cleared first so a type with no work groups leaves an empty list, whose
            // SelectedValue is then an empty string for GridViewBind.
            ddlWorkGroup.Items.Clear();

            DataSet dsWorkGroup = new DataSet();
                         

            if (dsWorkGroup == null || dsWorkGroup.Tables.Count == 0)
            {
                dsWorkGroup = rCode.LoadCodeandDescriptionbyCategoryAndMapCode(Mst, accesstoken);
            }

            DataTable dtEmployment= new DataTable();

            dtEmployment = dsWorkGroup.Tables["dt_wgp"];

            if ( dtEmployment != null && dtEmployment.Rows.Count > 0)
            {
                DataColumn desc_Col = dtEmployment.Columns.Add("DESC_CODE");
                // Relies on column position: column 1 holds the description and column 0 the code
                // in the "dt_wgp" table.
                desc_Col.Expression = dtEmployment.Columns[1].ColumnName + "+' ['+" + dtEmployment.Columns[0].ColumnName + "+']'";
                dtEmployment.DefaultView.Sort = dtEmployment.Columns[1].ColumnName + " ASC";
                ddlWorkGroup.DataSource = dtEmployment;
                ddlWorkGroup.DataBind();
            }

        }

        private void GridViewBind()
        {
            ePayroll.CodeService.CodeBALClient cwr = new ePayroll.CodeService.CodeBALClient();
            List<ePayroll.BO.OccuMap> oclist = new List<ePayroll.BO.OccuMap>();
            ePayroll.BO.OccuMap ocmapping = new ePayroll.BO.OccuMap();

            ocmapping.Code= ddlEmploymt.SelectedValue;
            // Rows are fetched for the selected employment type and work group in the login period
            // and year.
            ocmapping.Code2 = "LSC";
            ocmapping.mapType = "ETT_LS";
            ocmapping.Period.Value = LoginSession.Period;
            ocmapping.Period.Year = LoginSession.Year;
            ocmapping.Code3 = ddlWorkGroup.SelectedValue;

            oclist = cwr.LoadByOccupation(accesstoken, ocmapping);
            
            DataTable dt = oclist.ToTable();

            Label lblTotalCount = (Label)Master.FindControl("lblTotalCount");
            // The count is taken from the returned table before binding, so it matches the rows
            // shown.
            lblTotalCount.Text = "Total Record(s) Count: " + dt.Rows.Count.ToString();

            gvCodeTable.DataSource = dt;
            gvCodeTable.DataBind();
        }

        protected void ddlWorkGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridViewBind();
        }
    }
}
