/*
 * Maps employment-type codes to occupation codes and job grades for the current payroll period.
 * Page_Load fills the employment-type dropdown and binds the grid on first load. Each grid row's
 * job-grade dropdown is filled as the row binds and then preset to its saved grade. Save collects
 * the checked rows into OccuMap objects and sends them to the code service, and Cancel reloads
 * both controls. Every service call uses the token fetched in Page_Load.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using CC = Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class Employment_TypeMapping : Core.EPayrollBasePage
    {
        /// <summary>
        /// Set on every request in Page_Load, because each postback creates a new page instance and
        /// the field holds no value across requests.
        /// </summary>
        private AccessToken accesstoken;
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor navItem = (HtmlAnchor)Master.FindControl("EmployeeTypeMapping");
            navItem.Attributes.Add("class", "nav-link active");

            accesstoken = this.GetAccessToken();
            // Skipping this on postback lets the controls keep their items and the user's unsaved
            // choices through ViewState.
            if (!IsPostBack)
            {
                EmploymtDropdown();
                GridViewBind();
            }
            JqueryConfirmDialog(85);
        }
        protected void Page_Init(object sender, EventArgs e)
        {
            // Wired in Init so the handlers are attached before the master page raises its button
            // events during postback processing.
            Master.MasterSaveButton_Click +=new EventHandler(Master_Save_Click);
            Master.MasterCancelButton_Click += new EventHandler(Master_Cancel_Click);
           
        }
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            CC.CodeBALClient proxy = new CC.CodeBALClient();
            List<OccuMap> list = new List<Lorrerex.eSolution.ePayroll.BO.OccuMap>();

            try
            {
                OccuMap omap = new OccuMap();
                omap.Code = ddlEmploymt.SelectedValue;
                omap.mapType = "ETT_OCU";

                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    // Each row gets a new object carrying the selected employment type, and only
                    // checked rows are added to the list.
                    omap = new OccuMap();
                    CheckBox chk = (CheckBox)gvCodeTable.Rows[i].FindControl("cbSelectAll_item");
                    Label gCode = (Label)gvCodeTable.Rows[i].FindControl("lblCode");
                    DropDownList ddl = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlJobGrade");
                    omap.Code = ddlEmploymt.SelectedValue;
                    omap.mapType = "ETT_OCU";
                    if (chk.Checked)
                    {
                        omap.Code2 = gCode.Text;
                        omap.Code3 = ddl.SelectedValue;
                        list.Add(omap);
                    }

                    // Once the list has an entry, the session period and cycle are written onto
                    // the first item only.
                    if (list.Count > 0)
                    {
                        list[0].Period.Value = LoginSession.Period;
                        list[0].Period.sCycle = LoginSession.Cycle;
                    }
                }

                // omap here is the last row's object, with Code2 and Code3 set only if that row
                // was checked, or the initial object when the grid has no rows.
                proxy.SaveMapping(list, accesstoken, omap);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Rebinds from the service so the grid shows the stored mappings before the save
            // message appears.
            GridViewBind();
             JqueryMsgBox(this.Page, true, Core.EPayrollBasePage.MsgBoxMessageType.Save, "Code Setup", false);
        }
        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            // Reloading both controls discards unsaved checkbox and grade edits, and errors are
            // shown in a prompt instead of being thrown.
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
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Only data rows hold the job-grade dropdown, so header and footer rows are
                // skipped.
                DropDownList ddl = e.Row.Cells[2].FindControl("ddlJobGrade") as DropDownList;
                if (ddl != null)
                {
                    // Each data row triggers its own service call for the job list.
                    JobDropdown(ddl);
                }
            }
        }
        protected void ddlEmploymt_SelectedIndexChanged(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
            code.Category.Code = ddlEmploymt.SelectedValue.ToString();
            // The grid is rebound for the newly chosen employment type.
            GridViewBind();
        }
        private void EmploymtDropdown()
        {
            List<OccuMap> list = new List<OccuMap>();
            CC.CodeBALClient proxy = new CC.CodeBALClient();

            list = proxy.LoadDDL(accesstoken, "ETT");
            DataTable dt = list.ToTable();

            if (dt.Rows.Count > 0)
            {

                DataColumn dtclm = dt.Columns.Add("DESC_CODE");
                // The computed column joins description and code, so DESC "Permanent" and CODE "P"
                // display as "Permanent [P]".
                dtclm.Expression = dt.Columns["DESC"].ColumnName + "+' ['+" + dt.Columns["CODE"].ColumnName + "+']'";
                // The sort is set on DefaultView, which is the view a bound DataTable supplies.
                dt.DefaultView.Sort = dt.Columns["DESC"].ColumnName + " ASC";
                ddlEmploymt.DataSource = dt;
                ddlEmploymt.DataBind();
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Category not found.");
            }
        }
        private void JobDropdown(DropDownList ddl)
        {
            List<OccuMap> list = new List<OccuMap>();
            CC.CodeBALClient proxy = new CC.CodeBALClient();

            list = proxy.LoadDDL(accesstoken, "JOB");
            DataTable dt = list.ToTable();

            if (dt.Rows.Count > 0)
            {

                DataColumn dtclm = dt.Columns.Add("DESC_CODE");
                // Here the order is reversed, so CODE "J01" and DESC "Clerk" display as "J01
                // [Clerk]", sorted by code.
                dtclm.Expression = dt.Columns["CODE"].ColumnName + "+' ['+" + dt.Columns["DESC"].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns["CODE"].ColumnName + " ASC";
                ddl.DataSource = dt;
                ddl.DataBind();
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Category not found.");
            }
           // The blank first item is inserted even when no job codes load, and GridViewBind
           // selects it when a saved grade is not among the items.
           ddl.Items.Insert(0, new ListItem("", ""));
        }
        private void GridViewBind()
        {
            CC.CodeBALClient proxy = new CC.CodeBALClient();
            List<OccuMap> list = new List<Lorrerex.eSolution.ePayroll.BO.OccuMap>();
            OccuMap omap = new OccuMap();
            omap.Code = ddlEmploymt.SelectedValue;
            omap.Code2 = "OCU";
            omap.mapType = "ETT_OCU";
            // The grid query uses the session period and year, while Save stamps the period and
            // cycle.
            omap.Period.Value = LoginSession.Period;
            omap.Period.Year = LoginSession.Year;
            list = proxy.LoadByOccupation(accesstoken, omap);
            DataTable dt = list.ToTable();
            Label LblTotalCount = (Label)Master.FindControl("lblTotalCount");
            // The master page's counter shows the number of rows returned, including unmapped
            // ones.
            LblTotalCount.Text = "Total Record(s) Count: " + dt.Rows.Count.ToString();

            gvCodeTable.DataSource = dt;
            gvCodeTable.DataBind();
            // Rows and DataKeys share the same index, so DataKeys[i] is the ID of row i. The key is
            // named as the table's column (Id, from OccuMap.Id): Mono's GridView matches it by case.
            for (int i = 0; i < gvCodeTable.Rows.Count; i++)
            {
                DropDownList ddl = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlJobGrade");
                int ID = Convert.ToInt32(gvCodeTable.DataKeys[i]["Id"]);

                // Only rows with a positive Id are looked up in the returned list to restore their
                // saved grade.
                if (ID > 0)
                {
                    omap = list.Find(x => x.Id == ID);

                    if (omap.Id > 0)
                    {
                        ddl.SelectedValue = ddl.Items.FindByValue(omap.Code3) != null ? omap.Code3 : "";
                    }
                }
            }

        }
        /// <summary>
        /// Hides the base Master with a cast to MappingMaster, which the save/cancel events and
        /// FindControl calls depend on; a different master page would make the cast throw.
        /// </summary>
        new public MappingMaster Master
        {
            get
            {
                return (MappingMaster)base.Master;
            }
        }
    }
}
