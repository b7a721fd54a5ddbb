/*
 * Backs a chart-profile page for the user's group: it shows saved chart profiles in a grid, lets
 * the user add, edit, save and delete them through three modal popups, and serves chart data as
 * JSON to page script. The group code comes from the EPayrollToken held in session, and most
 * handlers end by rebinding GridProfileSetting from that group so the grid matches the stored
 * rows. Edit state is passed between requests through hidden text boxes, HFGridIndex and the
 * ToolTip of GridAxisXProfile. GenerateChartData is static and works only from session values, not
 * from any control state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.GraphicService;
using Lorrerex.eSolution.ePayroll.GroupProfileMasterService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CycleService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebCommon;
using Lorrerex.eSolution.ePayroll.ReportService;
using System.Web.Script.Serialization;
using Lorrerex.eSolution.ePayroll.UserControls;
using System.Web.Services;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Chart
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class GraphicDesktop : EPayrollBasePage
    {

        /// <summary>
        /// Service clients are stored here but each method creates a fresh client before use, so
        /// these fields only hold the most recently created instance.
        /// </summary>
        private GraphicBALClient graphicBAL;
        private GroupProfileMasterBALClient groupprofilemasterBAL;
        private CodeBALClient codeBAL;
        private CompanyBALClient companyBAL;
        private PeriodBALClient periodBAL;
        private CycleBALClient cycleBAL;
        private ReportBALClient reportBAL;
        /// <summary>
        /// After BindGraphicTablebyGroupId runs, this holds the cycle control of the last grid row
        /// that was bound.
        /// </summary>
        protected MultiSelectDropDownList mtsddlCycle;

        #region chart parameter class ("ChartModel")
        /// <summary>
        /// One chart point returned to page script: ITEM is the label and AMT the amount, both read
        /// from the result rows of GraphicBALClient.LoadData.
        /// </summary>
        public class ChartModel
        {
            public string ITEM { get; set; }
            public double AMT { get; set; }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The session must hold an EPayrollToken; otherwise the cast yields null and the
                // Trim call throws.
                BindGraphicTablebyGroupId(((EPayrollToken)(Session["EPayrollToken"])).SGroupId.Trim());
            }
        }

        #region BindDDLPeriod
        /// <summary>
        /// Fills a period dropdown with the periods of the login year held in LoginSession.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl)
        {
            AccessToken token = GetAccessToken();
            Period period = new Period();
            period.Year = LoginSession.Year;
            periodBAL = new PeriodBALClient();
            ddl.DataSource = periodBAL.LoadbyYear(period, token);
            ddl.DataBind();
        }

        #endregion

        #region BindDDLCycle
        /// <summary>
        /// Binds the multi-select cycle control with every cycle the service returns, converted to
        /// a DataTable.
        /// </summary>
        protected void BindDDLCycle(MultiSelectDropDownList ddl)
        {
            AccessToken token = GetAccessToken();
            cycleBAL = new CycleBALClient();
            ddl.DataBind(cycleBAL.Load(token).ToTable());
        }
        #endregion

        #region BindGraphicReportType
        protected void BindGraphicReportType(DropDownList ddl)
        {
            AccessToken token = GetAccessToken();
            graphicBAL = new GraphicBALClient();
            ddl.DataSource = graphicBAL.LoadReportType(token);
            ddl.DataBind();
        }
        #endregion

        #region BindGraphicGroupType
        protected void BindGraphicGroupType(DropDownList ddl)
        {
            AccessToken token = GetAccessToken();
            reportBAL = new ReportBALClient();
            ddl.DataSource = reportBAL.LoadGroupType(token);
            ddl.DataBind();
        }
        #endregion

        #region BindGraphicTablebyGroupId
        /// <summary>
        /// Binds the profile grid with the stored rows of one group, then fills each row's
        /// chart-option and cycle controls and selects the stored values in them.
        /// </summary>
        protected void BindGraphicTablebyGroupId(string sGroupId)
        {
            AccessToken token = GetAccessToken();
            GroupProfileMaster groupprofilemaster = new GroupProfileMaster();
            graphicBAL = new GraphicBALClient();
            groupprofilemaster.Code = sGroupId;
            System.Data.DataTable dt = graphicBAL.LoadByGroupProfileMasterCode(groupprofilemaster, token).Tables[0];
            GridProfileSetting.DataSource = dt;
            GridProfileSetting.DataBind();
            // Row i of the grid is assumed to come from row i of the table, so the stored Options
            // and Range of a record go to the controls of that record's row.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Data.DataRow dr = dt.Rows[i];
                DropDownList ddl = (DropDownList)GridProfileSetting.Rows[i].FindControl("ddlChartOption");
                BindGraphicReportType(ddl);
                // The list is bound just before this line; if the stored Options value is not
                // among the loaded report types, ListControl throws ArgumentOutOfRangeException.
                ddl.SelectedValue = dr["Options"].ToString().Trim();
                mtsddlCycle = (MultiSelectDropDownList)GridProfileSetting.Rows[i].FindControl("ddlCycle");
                BindDDLCycle(mtsddlCycle);
                mtsddlCycle.Value = dr["Range"].ToString().Trim();
            }
        }
        #endregion

        #region BindDDLGroup
        protected void BindDDLGroup(DropDownList ddl)
        {
            groupprofilemasterBAL = new GroupProfileMasterBALClient();
            AccessToken token = GetAccessToken();
            ddl.DataSource = groupprofilemasterBAL.Load(token);
            ddl.DataBind();
        }
        #endregion

        #region BindAxisX
        /// <summary>
        /// Fills the axis-item grid for the category chosen in ddlAxisX. The COMPANY choice loads
        /// companies, and any other value loads the active codes of that category.
        /// </summary>
        public void BindAxisX()
        {
            AccessToken token = GetAccessToken();
            System.Data.DataTable dt;
            if ("COMPANY" == ddlAxisX.SelectedValue)
            {
                companyBAL = new CompanyBALClient();
                dt = companyBAL.LoadCodeandName(token).Tables[0];
                // Renaming the first two company columns to Code and Desc gives this table the
                // same column names as the code table used in the other branch, so one grid layout
                // serves both.
                dt.Columns[0].ColumnName = "Code";
                dt.Columns[1].ColumnName = "Desc";
            }
            else
            {
                codeBAL = new CodeBALClient();
                Code code = new Code();
                code.Category.Code = ddlAxisX.SelectedValue;
                code.IsActive = 1;
                dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, token).Tables[0];
            }
            GridAxisX.DataSource = dt;
            GridAxisX.DataBind();
        }
        #endregion

        #region Button Event

        /// <summary>
        /// Writes every row of the profile grid back through Update, one call per row, using that
        /// row's hidden text boxes and its two dropdowns.
        /// </summary>
        protected void btnSaveProfile_Click(object sender, EventArgs e)
        {
            AccessToken token = GetAccessToken();
            graphicBAL = new GraphicBALClient();

            for (int i = 0; i < GridProfileSetting.Rows.Count; i++)
            {
                GraphicGroup grp = new GraphicGroup();
                MultiSelectDropDownList cycle = ((MultiSelectDropDownList)GridProfileSetting.Rows[i].FindControl("ddlCycle"));
                // When no cycle is chosen, every cycle is checked before Value is read again, so
                // the saved cycles come from the all-checked state and not from an empty string.
                if (cycle.Value.Trim() == "") cycle.ClickOnCheckAll(true);
                grp.Cycles = cycle.Value.Trim();
                // txtID must hold an integer; an empty or non-numeric value makes int.Parse throw
                // and stops the loop, leaving earlier rows already updated.
                grp.ID = int.Parse(((TextBox)GridProfileSetting.Rows[i].FindControl("txtID")).Text.Trim());
                grp.GroupBy.SearchType = ((TextBox)GridProfileSetting.Rows[i].FindControl("txtCode")).Text.Trim();
                grp.GroupBy.SearchParam = ((TextBox)GridProfileSetting.Rows[i].FindControl("txtDetail")).Text.Trim();
                grp.ReportType = ((DropDownList)GridProfileSetting.Rows[i].FindControl("ddlChartOption")).SelectedValue.Trim();
                grp.ChartType = int.Parse(((TextBox)GridProfileSetting.Rows[i].FindControl("txtChartType")).Text.Trim());
                grp.PeriodFrom.Value = ((TextBox)GridProfileSetting.Rows[i].FindControl("txtPeriodFrom")).Text.Trim();
                grp.PeriodTo.Value = ((TextBox)GridProfileSetting.Rows[i].FindControl("txtPeriodTo")).Text.Trim();
                grp.GroupProfileMaster.Code = ((TextBox)GridProfileSetting.Rows[i].FindControl("txtGroupId")).Text.Trim();
                graphicBAL.Update(grp, token);
            }
            BindGraphicTablebyGroupId(((EPayrollToken)(Session["EPayrollToken"])).SGroupId.Trim());
            MsgBoxPayroll(Page, MessageIcon.Success, "Profile saved successfully!");
        }

        /// <summary>
        /// Inserts one new BASIC profile whose axis items are the checked rows of GridAxisX.
        /// </summary>
        protected void btnSaveNewProfile_Click(object sender, EventArgs e)
        {
            AccessToken token = GetAccessToken();
            graphicBAL = new GraphicBALClient();
            int iAxis = 0;

            // With no axis rows, or with none of them checked (see below), the handler returns
            // with nothing saved and no message.
            if (GridAxisX.Rows.Count == 0) return;

            if (GridAxisX.Rows.Count > 0)
            {
                for (int i = 0; i < GridAxisX.Rows.Count; i++)
                {
                    CheckBox checkBox = (CheckBox)GridAxisX.Rows[i].FindControl("itemCheckbox");
                    if (checkBox.Checked)
                        iAxis = 1; // even only one axis possible to create
                }

            }

            if (iAxis == 0) return;
            GraphicGroup grp = new GraphicGroup();
            grp.GroupProfileMaster.Code = ((EPayrollToken)(Session["EPayrollToken"])).SGroupId.Trim();
            grp.GroupBy.SearchType = ddlAxisX.SelectedValue.Trim();
            for (int i = 0; i < GridAxisX.Rows.Count; i++)
            {
                CheckBox checkBox = (CheckBox)GridAxisX.Rows[i].FindControl("itemCheckbox");
                if (checkBox.Checked)
                    grp.GroupBy.SearchParam += GridAxisX.Rows[i].Cells[1].Text.Trim() + ",";
            }
            grp.ReportType = "BASIC";
            grp.PeriodFrom.Value = ddlNewPeriodFrom.SelectedValue.Trim();
            grp.PeriodTo.Value = ddlNewPeriodTo.SelectedValue.Trim();
            // Looked up by ID on the page; the selected cycles are read from this control and not
            // from the designer field.
            MultiSelectDropDownList mtscycle = (MultiSelectDropDownList)Page.FindControl("ddlNewCycle");
            string cycle = mtscycle.Value.Trim();
            if (cycle == "") mtscycle.ClickOnCheckAll(true);
            grp.Cycles = mtscycle.Value.Trim();
            grp.ChartType = int.Parse(ddlChartType.SelectedValue.Trim());
            graphicBAL.Insert(grp, token);
            BindGraphicTablebyGroupId(((EPayrollToken)(Session["EPayrollToken"])).SGroupId.Trim());
        }

        /// <summary>
        /// Saves the edit popup back to the record opened by GridviewBtnEditProfileItem_Click.
        /// </summary>
        protected void btnSaveEditItem_click(object sender, EventArgs e)
        {
            AccessToken token = GetAccessToken();
            graphicBAL = new GraphicBALClient();
            GraphicGroup grp = new GraphicGroup();
            // HFGridIndex holds the record ID copied from txtID when the popup opened, not a grid
            // row index, so it is used as grp.ID.
            int iGridIndex = int.Parse(HFGridIndex.Value);
            String sDetail = "";
            
            
                for (int i = 0; i < GridAxisXProfile.Rows.Count; i++)
                {
                    CheckBox checkBox = (CheckBox)GridAxisXProfile.Rows[i].FindControl("itemCheckbox");
                    if (checkBox.Checked)
                        sDetail += GridAxisXProfile.Rows[i].Cells[1].Text.Trim() + ",";
                }
            
                // Cycles, axis type, report type and group come unchanged from the hidden text
                // boxes filled when the popup opened; only the axis items, chart type and periods
                // come from the popup's controls.
                grp.Cycles = HTEditRange.Text.ToString().Trim();
            grp.ID = iGridIndex;
            grp.GroupBy.SearchType = HTEditCode.Text.ToString().Trim();
            grp.GroupBy.SearchParam = sDetail;
            grp.ReportType = HTEditOptions.Text.ToString().Trim();
            grp.ChartType = int.Parse(ddlEditChartType.SelectedValue.Trim());
            grp.PeriodFrom.Value = ddlEditPeriodFrom.SelectedValue.Trim();
            grp.PeriodTo.Value = ddlEditPeriodTo.SelectedValue.Trim();
            grp.GroupProfileMaster.Code = HTEditGroupId.Text.ToString().Trim(); 
            graphicBAL.Update(grp, token);

            BindGraphicTablebyGroupId(((EPayrollToken)(Session["EPayrollToken"])).SGroupId.Trim());
        }

        /// <summary>
        /// Rebinds the grid before showing the popup so it reflects the stored rows of the session
        /// group.
        /// </summary>
        protected void btnProfileSetting_Click(object sender, EventArgs e)
        {
            BindGraphicTablebyGroupId(((EPayrollToken)(Session["EPayrollToken"])).SGroupId.Trim());
            ModalPopupProfileSetting.Show();
        }

        protected void btnNew_Click(object sender, EventArgs e)
        {
            BindDDLPeriod(ddlNewPeriodFrom);
            BindDDLPeriod(ddlNewPeriodTo);
            BindDDLCycle(ddlNewCycle);
            // A new profile starts with the cycle control's value set to "All".
            ddlNewCycle.Value = "All";
            BindGraphicGroupType(ddlAxisX);
            ddlGroup.SelectedValue = ((EPayrollToken)(Session["EPayrollToken"])).SGroupId.Trim();
            BindDDLGroup(ddlGroup);
            BindAxisX();
            ModalPopupNewProfile.Show();
        }

        /// <summary>
        /// Copies the clicked row's hidden values into the edit popup and binds the axis items for
        /// that row's code category.
        /// </summary>
        protected void GridviewBtnEditProfileItem_Click(object sender, EventArgs e)
        {
            AccessToken token = GetAccessToken();
            Button btn = sender as Button;
            // A button inside a grid cell has the cell as its parent and the GridViewRow as the
            // cell's parent.
            GridViewRow grv = (GridViewRow)btn.Parent.Parent;
            Code code = new Code();
            GroupProfileMaster groupprofilemaster = new GroupProfileMaster();
            graphicBAL = new GraphicBALClient();
            codeBAL = new CodeBALClient();

            int rowIndex = int.Parse(grv.RowIndex.ToString());
            code.IsActive = 1;

            BindDDLPeriod(ddlEditPeriodFrom);
            BindDDLPeriod(ddlEditPeriodTo);

            HTEditGroupId.Text = ((TextBox)(GridProfileSetting.Rows[rowIndex].FindControl("txtGroupId"))).Text.Trim();
            HTEditCode.Text = ((TextBox)(GridProfileSetting.Rows[rowIndex].FindControl("txtCode"))).Text.Trim();
            HTEditRange.Text = ((TextBox)(GridProfileSetting.Rows[rowIndex].FindControl("txtRange"))).Text.Trim();
            HTEditOptions.Text = ((TextBox)(GridProfileSetting.Rows[rowIndex].FindControl("txtOptions"))).Text.Trim();
            code.Category.Code = ((TextBox)(GridProfileSetting.Rows[rowIndex].FindControl("txtCode"))).Text.Trim();
            // The stored item list travels in the ToolTip so that GridAxisXProfile_DataBound can
            // read it and pre-check the matching items.
            GridAxisXProfile.ToolTip = ((TextBox)(GridProfileSetting.Rows[rowIndex].FindControl("txtDetail"))).Text.Trim();
            HFGridIndex.Value = ((TextBox)(GridProfileSetting.Rows[rowIndex].FindControl("txtID"))).Text.Trim();
            // These three selections throw ArgumentOutOfRangeException if the stored value is not
            // in the bound list; the two period lists are bound just above.
            ddlEditPeriodFrom.SelectedValue = ((TextBox)(GridProfileSetting.Rows[rowIndex].FindControl("txtPeriodFrom"))).Text.Trim();
            ddlEditPeriodTo.SelectedValue = ((TextBox)(GridProfileSetting.Rows[rowIndex].FindControl("txtPeriodTo"))).Text.Trim();
            ddlEditChartType.SelectedValue = ((TextBox)(GridProfileSetting.Rows[rowIndex].FindControl("txtChartType"))).Text.Trim();

            ModalPopupEditItem.Show();
            // The ToolTip has to be set before DataBind, because the DataBound handler runs inside
            // this call and reads it.
            GridAxisXProfile.DataSource = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, token);
            GridAxisXProfile.DataBind();
        }

        /// <summary>
        /// RowCreated fires when rows are bound and again when they are rebuilt from view state on
        /// postback, so each row's edit button gets its Click handler on every request before
        /// postback events are raised.
        /// </summary>
        protected void GridField_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (e.Row.FindControl("btnEditProfileItem") != null)
                {
                    var button1 = (Button)e.Row.FindControl("btnEditProfileItem");
                    button1.Click += new EventHandler(GridviewBtnEditProfileItem_Click);
                }
            }
        }

        /// <summary>
        /// Deletes the record of the row whose index arrives in CommandArgument, then rebinds with
        /// the group selected in ddlGroup.
        /// </summary>
        protected void GridField_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteCommand")
            {
                GraphicGroup grp = new GraphicGroup();
                graphicBAL = new GraphicBALClient();

                int index = Convert.ToInt32(e.CommandArgument);
                TextBox tbxBaricode = (TextBox)GridProfileSetting.Rows[index].FindControl("txtID");
                grp.ID = int.Parse(tbxBaricode.Text.Trim());

                AccessToken token = GetAccessToken();
                graphicBAL.Delete(grp, token);
                BindGraphicTablebyGroupId(ddlGroup.SelectedValue.Trim());
            }
        }

        /// <summary>
        /// Checks every axis item whose cell text matches an entry of the stored list, ignoring
        /// case and surrounding spaces.
        /// </summary>
        protected void GridAxisXProfile_DataBound(object sender, EventArgs e)
        {
            // For example, a ToolTip of "A,B," splits into "A", "B" and "" (from the trailing
            // comma), and rows whose cell text is "a" or "B" become checked.
            string[] xAxis = GridAxisXProfile.ToolTip.Split(',');
            for (int i = 0; i < xAxis.Length; i++)
            {
                for (int j = 0; j < GridAxisXProfile.Rows.Count; j++)
                {
                    CheckBox checkBox = (CheckBox)GridAxisXProfile.Rows[j].FindControl("itemCheckbox");
                    
                        // Rows that are already checked are skipped, so a later entry never
                        // unchecks a row.
                        if (!checkBox.Checked)
                            if (xAxis[i].ToUpper().Trim() == GridAxisXProfile.Rows[j].Cells[1].Text.Trim().ToUpper())
                                checkBox.Checked = true;
                }
            }
        }
        #endregion Button Event

        #region dropdownlist
        protected void ddlAxisX_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindAxisX();
        }

        protected void ddlGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindGraphicTablebyGroupId(ddlGroup.SelectedValue.Trim());
        }
        #endregion dropdownlist

        #region gridview check event
        /// <summary>
        /// Header checkbox of GridAxisX: sets every row's item checkbox to match its own state.
        /// </summary>
        protected void chbAxisX_CheckedChanged(object sender, System.EventArgs e)
        {
            if (((CheckBox)sender).Checked == true)
                for (int i = 0; i < GridAxisX.Rows.Count; i++)
                    ((CheckBox)(GridAxisX.Rows[i].FindControl("itemCheckbox"))).Checked = true;
            else
                for (int i = 0; i < GridAxisX.Rows.Count; i++)
                    ((CheckBox)(GridAxisX.Rows[i].FindControl("itemCheckbox"))).Checked = false;
        }

        /// <summary>
        /// Same all-or-none toggle as chbAxisX_CheckedChanged, applied to GridAxisXProfile.
        /// </summary>
        protected void chbAxisXProfile_CheckedChanged(object sender, System.EventArgs e)
        {
            if (((CheckBox)sender).Checked == true)
                for (int i = 0; i < GridAxisXProfile.Rows.Count; i++)
                    ((CheckBox)(GridAxisXProfile.Rows[i].FindControl("itemCheckbox"))).Checked = true;
            else
                for (int i = 0; i < GridAxisXProfile.Rows.Count; i++)
                    ((CheckBox)(GridAxisXProfile.Rows[i].FindControl("itemCheckbox"))).Checked = false;
        }
        #endregion gridview check event

        #region chart generation ----> javascriptserializer method
        // Chart generation from Profile

        protected static AccessToken GetAccessTokenStatic()
        {
            // Built from session helper values because a static method cannot call the page's
            // instance GetAccessToken.
            AccessToken _token = new AccessToken();
            _token.SqlServer = EPayrollSession.SqlServerName;
            _token.CompanyKey = LoginSession.Company;
            _token.User.UserID = EPayrollSession.Empno;
            _token.IsEncrypt = EPayrollSession.IsEncrypt;
            return _token;
        }

        /// <summary>
        ///  Static so that it can be called from "jquery" code in .aspx
        /// </summary>
        [WebMethod]
        public static string GenerateChartData(Dictionary<string, string> param)
        {
            // Returns a JSON array with one inner array per stored profile of the session group,
            // each inner array holding that profile's ITEM/AMT points.
            AccessToken token = GetAccessTokenStatic();
            GraphicBALClient graphicBAL = new GraphicBALClient();

            #region bind of chart details from DB
            GroupProfileMaster groupprofilemaster = new GroupProfileMaster();
            // With no page instance here, the session is reached through HttpContext.Current.
            groupprofilemaster.Code = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SGroupId.Trim();
            System.Data.DataTable dt = graphicBAL.LoadByGroupProfileMasterCode(groupprofilemaster, token).Tables[0];
            dt.DefaultView.Sort = "ID";
            // insert to list-group from DB 
            List<List<ChartModel>> toplist_totalgroups = new List<List<ChartModel>>();
             #endregion

            // Each profile row is turned into a query for LoadData. The chart type is not read
            // here, only the items, axis type, cycles, options and period range.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                #region get details parameter from DB.

                System.Data.DataRow dr = dt.Rows[i];
                GraphicGroup grp = new GraphicGroup();
                grp.GroupBy.SearchParam = dr["Detail"].ToString().Trim();
                grp.GroupBy.SearchType = dr["Code"].ToString().Trim();
                grp.Cycles = dr["Range"].ToString().Trim();
                grp.ReportType = dr["Options"].ToString().Trim();
                grp.PeriodFrom.Value = dr["PeriodFrom"].ToString().Trim();
                grp.PeriodTo.Value = dr["PeriodTo"].ToString().Trim();
                #endregion

                #region Table query 가져오기

                // The user's query filters are taken from session and are rebuilt for each profile
                // row.
                EMSGlobal emsglobal = new EMSGlobal();
                Query query = new Query();
                query.UQuery = emsglobal.EmsGlobalQuery();
                query.XQuery = EPayrollSession.XQuery;
                query.WQuery = EPayrollSession.WQuery;
                query.WageQuery = EPayrollSession.sIsWageHIde;
                query.AccessQuery = EPayrollSession.sIsQuery;

                #endregion Table query 가져오기

                System.Data.DataTable dtgrp = graphicBAL.LoadData(grp, query, token).Tables[0];
                // each-total group insert
                List<ChartModel> eachGroup = new List<ChartModel>();
                foreach (System.Data.DataRow subrow in dtgrp.Rows)
                {
                    // Each result row becomes one point; for example, rows (X, 100) and (Y, 250)
                    // give [{"ITEM":"X","AMT":100},{"ITEM":"Y","AMT":250}].
                    eachGroup.Add(new ChartModel() { ITEM = subrow["ITEM"].ToTrim(), AMT = (double)subrow["AMT"].ToDouble()  });
                }
                // eachgroup -> totalgroup insert
                toplist_totalgroups.Add(eachGroup);
            }

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // JavaScriptSerializer keeps the declared property names, so the page script receives
            // keys ITEM and AMT.
            string jsondata = serializer.Serialize(toplist_totalgroups);

            return jsondata;
        }
        
        #endregion chart generation ---- > javascriptserializer method
    }
}
