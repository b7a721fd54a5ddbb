/*
 * Lets a user keep a list of chart definitions for the group profile held in the session token and
 * edit them in modal popups. On first load it fills the axis-type list, locks the group dropdown
 * to the session group, loads the saved rows into GridDetail and binds GridAxisX from the chosen
 * axis type. Add to List inserts a new definition built from the checked axis values and the
 * chart-type radio buttons. The per-row popups write edited values only into that row's controls,
 * remembering the row in HFGridIndex. Save Profile then sends every GridDetail row back through
 * the graphic service and reloads the list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CycleService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.UserControls;

using System.Data.SqlClient;
using Infragistics.WebUI.UltraWebChart;
using System.Data;


namespace Lorrerex.eSolution.ePayroll.ReportFlex.Chart
{
    public partial class AdvancedGraphic : EPayrollBasePage
    {
        /// <summary>
        /// Service clients live only for one request, and each method that uses one assigns a fresh
        /// instance before calling it, so no call depends on an earlier one.
        /// </summary>
        private GraphicService.GraphicBALClient graphicBAL;
        private GroupProfileMasterService.GroupProfileMasterBALClient groupprofilemasterBAL;
        private CodeBALClient codeBAL;
        private CompanyBALClient companyBAL;
        private PeriodBALClient periodBAL;
        private CycleBALClient cycleBAL;
        private ReportBALClient reportBAL;
        /// <summary>
        /// After BindGraphicTablebyGroupId runs, this holds the cycle control of the last
        /// GridDetail row it visited.
        /// </summary>
        protected MultiSelectDropDownList mtsddlCycle;

        #region PageLoad

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding runs only on the first request, so a postback does not reload rows from the
            // services over the user's unsaved edits.
            if (!Page.IsPostBack)
            {
                ModalPopupRange.Hide();
                ModalPopupPreview.Hide();
                // This must run before BindAxisX, which reads ddlAxisX.SelectedValue to decide
                // what to load.
                BindGraphicGroupType(ddlAxisX);

                BindDDLGroup(ddlGroup);
                // The group token must match an item bound just above; setting a value that is not
                // in the list makes the dropdown throw.
                ddlGroup.SelectedValue =((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SGroupId.Trim();
                ddlGroup.Enabled = false;

                BindGraphicTablebyGroupId(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SGroupId.Trim());
                BindAxisX();
               
                rbCol.Checked = true;
            }
        }

        protected void BindDDLPeriod(DropDownList ddl)
        {
            AccessToken accessToken = GetAccessToken();
            Period period = new Period();
            // Only periods of the logged-in year are offered in both the from and the to lists.
            period.Year = Lorrerex.WebUtil.LoginSession.Year;

            
            periodBAL = new PeriodBALClient();
            ddl.DataSource = periodBAL.LoadbyYear(period, accessToken);
            ddl.DataBind();
        }

        protected void BindDDLCycle(MultiSelectDropDownList ddl)
        {
            AccessToken accessToken = GetAccessToken();
            
            cycleBAL = new CycleBALClient();

            ddl.DataBind(cycleBAL.Load(accessToken).ToTable());

            
        }

        protected void BindDDLGroup(DropDownList ddl)
        {
            groupprofilemasterBAL = new GroupProfileMasterService.GroupProfileMasterBALClient();
            AccessToken accessToken = GetAccessToken();
            ddl.DataSource = groupprofilemasterBAL.Load(accessToken);
            ddl.DataBind();
        }

        protected void BindGraphicReportType(DropDownList ddl)
        {
            AccessToken accessToken = GetAccessToken();
            graphicBAL = new GraphicService.GraphicBALClient();
            ddl.DataSource = graphicBAL.LoadReportType(accessToken); 
            ddl.DataBind();
        }

        protected void BindGraphicGroupType(DropDownList ddl)
        {
            AccessToken accessToken = GetAccessToken();
            reportBAL = new ReportService.ReportBALClient();
            ddl.DataSource = reportBAL.LoadGroupType(accessToken); ;
            ddl.DataBind();
        }

        /// <summary>
        /// Binds GridDetail to the saved definitions of one group, then fills each row's dropdowns
        /// and selects that row's stored values in them.
        /// </summary>
        protected void BindGraphicTablebyGroupId(string sGroupId)
        {
            AccessToken accessToken = GetAccessToken();
            GroupProfileMaster groupprofilemaster = new GroupProfileMaster();
            graphicBAL = new GraphicService.GraphicBALClient();    

            groupprofilemaster.Code = sGroupId;
            DataTable dt=graphicBAL.LoadByGroupProfileMasterCode(groupprofilemaster, accessToken).Tables[0];

            GridDetail.DataSource = dt;
            GridDetail.DataBind();

            // Grid row i is read as matching data row i, which holds only while the grid shows
            // every row of dt in order.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                DropDownList ddlOption = (DropDownList)GridDetail.Rows[i].FindControl("ddlOption");
                // Each row costs four service calls (report type, period twice, cycle), so five
                // saved rows give 21 calls including the load at the top.
                BindGraphicReportType(ddlOption); 
                ddlOption.SelectedValue = dr["Options"].ToString().Trim();

                DropDownList ddlPeriodFrom = (DropDownList)GridDetail.Rows[i].FindControl("ddlPeriodFrom");
                BindDDLPeriod(ddlPeriodFrom);  
                ddlPeriodFrom.SelectedValue = dr["PeriodFrom"].ToString().Trim();

                DropDownList ddlPeriodTo = (DropDownList)GridDetail.Rows[i].FindControl("ddlPeriodTo");
                BindDDLPeriod(ddlPeriodTo);
                ddlPeriodTo.SelectedValue = dr["PeriodTo"].ToString().Trim();

                mtsddlCycle = (MultiSelectDropDownList)GridDetail.Rows[i].FindControl("ddlCycle");
                BindDDLCycle(mtsddlCycle);
                // The stored Range column becomes the cycle control's value, and
                // btnSaveProfile_Click later saves that value as Cycles.
                mtsddlCycle.Value = dr["Range"].ToString().Trim();
                
                ddlPeriodTo.SelectedValue = dr["PeriodTo"].ToString().Trim();

                Button btnProfile = (Button)GridDetail.Rows[i].FindControl("btnItem");

                // The chart type rides in the button's CommandArgument; GridViewbtnItem_Click
                // reads it to pick a radio button and btnSaveProfile_Click saves it back.
                btnProfile.CommandArgument = dr["ChartType"].ToString().Trim().ToString();

            }

            
        }

        #endregion;
      
        protected void ddlAxisX_SelectedIndexChanged(object sender, EventArgs e)
        {           
            BindAxisX();
        }

        public void BindAxisX()
        {
            AccessToken accessToken = GetAccessToken();
            DataTable dt;
            // Company rows come from the company service, and their first two columns are renamed
            // Code and Desc before GridAxisX is bound.
            if (ddlAxisX.SelectedValue == "COMPANY")
            {
                companyBAL = new CompanyBALClient();
                dt = companyBAL.LoadCodeandName(accessToken).Tables[0];
                dt.Columns[0].ColumnName = "Code";
                dt.Columns[1].ColumnName = "Desc";
            }
            else
            {
                codeBAL = new CodeBALClient();
                Code code = new Code();

                // Any other axis type is used as a code category, and only active codes of it are
                // listed.
                code.Category.Code = ddlAxisX.SelectedValue;
                code.IsActive = 1;
                dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accessToken).Tables[0];
            }

            GridAxisX.DataSource = dt;
            GridAxisX.DataBind();

        }
       
        /// <summary>
        /// Header check box: both branches set every GridAxisX row's check box to the header's new
        /// state.
        /// </summary>
        protected void chbAxisX_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                for (int i = 0; i < GridAxisX.Rows.Count; i++)
                {
                    CheckBox chb = (CheckBox)GridAxisX.Rows[i].FindControl("itemCheckbox");
                    chb.Checked = true;

                }
            }
            else
            {
                for (int i = 0; i < GridAxisX.Rows.Count; i++)
                {
                    CheckBox chb = (CheckBox)GridAxisX.Rows[i].FindControl("itemCheckbox");
                    chb.Checked = false;

                } 
            }
        }

        /// <summary>
        /// Wires btnItem's Click for any data row that contains one; this has to happen again each
        /// time the row is created, or its click would not reach GridViewbtnItem_Click.
        /// </summary>
        protected void GridField_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (e.Row.FindControl("btnItem") != null)
                {
                    Button b = (Button)e.Row.FindControl("btnItem");
                    b.Click += new EventHandler(GridViewbtnItem_Click);
                }
            }
        }

        protected void GridViewbtnItem_Click(object sender, EventArgs e)
        {


            Button btnItem = (Button)sender;
            // int.Parse throws if CommandArgument is empty or not a number. Value 1 checks
            // RadioButton1, 2 checks RadioButton2, and anything else, such as 3 or 0, checks
            // RadioButton3.
            int s = int.Parse(btnItem.CommandArgument);
            RadioButton1.Checked = false;
            RadioButton2.Checked = false;
            RadioButton3.Checked = false;
            switch (s)
            {
                case 1:
                    {
                        RadioButton1.Checked = true;
                        break;
                    }
                case 2:
                    {
                        RadioButton2.Checked = true;
                        break;
                    }
                default:
                    {
                        RadioButton3.Checked = true;
                        break;
                    }
            }
            


            // The button's parent is its cell and the cell's parent is the row, so this holds only
            // while btnItem sits directly in a grid cell.
            GridViewRow row = (GridViewRow)btnItem.Parent.Parent;
            int RowIndex = int.Parse(row.RowIndex.ToString());

            // The ToolTip carries the row's comma-separated selections into
            // GridAxisXProfile_DataBound, so it must be set before the DataBind below.
            GridAxisXProfile.ToolTip = ((TextBox)GridDetail.Rows[RowIndex].FindControl("txtDetail")).Text.Trim();
            // Remembers which GridDetail row is being edited; btnEditProfile_Click and
            // btnSaveRange_Click read it back on a later postback.
            HFGridIndex.Value = RowIndex.ToString();
            ModalPopupExtenderProfile.Show();

            Code code = new Code();
            code.IsActive = 1;
            // txtCode holds the row's axis category, which chooses which active codes the popup
            // lists.
            code.Category.Code = ((TextBox)GridDetail.Rows[RowIndex].FindControl("txtCode")).Text.Trim();
            codeBAL = new CodeBALClient();
            AccessToken accessToken = GetAccessToken();
            GridAxisXProfile.DataSource = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accessToken);
            GridAxisXProfile.DataBind();
            
           


        }

        /// <summary>
        /// Copies the values typed into every range row into a table and adds one row of 0 and 0
        /// before rebinding. Rebinding from a copy keeps what was typed; two rows become three, the
        /// last being 0 to 0.
        /// </summary>
        protected void btnRange_Click(object sender, EventArgs e)
        {
            DataTable dtTemp=new DataTable();            
            dtTemp.Columns.Add("FROM", typeof(string));
            dtTemp.Columns.Add("TO",typeof(string));

            DataRow dr=null;
            if (GridViewRange.Rows.Count > 0)
            {
                for (int i = 0; i < GridViewRange.Rows.Count; i++)
                {
                    dr = dtTemp.NewRow();

                    Lorrerex.eSolution.Controls.WebNumericEdit txt = (Lorrerex.eSolution.Controls.WebNumericEdit)GridViewRange.Rows[i].FindControl("txtRange1");
                    dr["FROM"] = txt.Text.ToString().Trim();

                    Lorrerex.eSolution.Controls.WebNumericEdit txt2 = (Lorrerex.eSolution.Controls.WebNumericEdit)GridViewRange.Rows[i].FindControl("txtRange2");
                    dr["TO"] = txt2.Text.ToString().Trim();
                    dtTemp.Rows.Add(dr);
                    
                }
            }
            dr = dtTemp.NewRow();
            dr["FROM"] = 0;
            dr["TO"] =0;
            dtTemp.Rows.Add(dr);

            GridViewRange.DataSource=dtTemp;
            GridViewRange.DataBind();            

           
        }

        /// <summary>
        /// Joins the range rows into "from~to|from~to". A row before the last with an empty TO ends
        /// the loop, and a row with an empty FROM is skipped. Rows 0–100, 100–500 and 500 with an
        /// empty TO give "0~100|100~500|500~".
        /// </summary>
        protected void btnSaveRange_Click(object sender, EventArgs e)
        {

            string sValue = "";
            int RowIndex; 
            for (int i = 0; i < GridViewRange.Rows.Count;i++)
            {


                if (i != GridViewRange.Rows.Count-1 && ((Lorrerex.eSolution.Controls.WebNumericEdit)GridViewRange.Rows[i].FindControl("txtRange2")).Text.Trim() == "")
                {
                    break;
                }

                Lorrerex.eSolution.Controls.WebNumericEdit txt = (Lorrerex.eSolution.Controls.WebNumericEdit)GridViewRange.Rows[i].FindControl("txtRange1");
                if (txt.Text.Trim() == "")
                { continue; }
                sValue += txt.Text.Trim() + "~";

                Lorrerex.eSolution.Controls.WebNumericEdit txt2 = (Lorrerex.eSolution.Controls.WebNumericEdit)GridViewRange.Rows[i].FindControl("txtRange2");
                sValue += txt2.Text.Trim() + "|";
            }

            // int.Parse throws unless an earlier row button click left a row index in HFGridIndex.
            RowIndex = int.Parse(HFGridIndex.Value.ToString());
            // Drops the trailing "|" left by the last row kept.
            if (sValue.Length > 0) sValue = sValue.Substring(0, sValue.Length - 1);
            ((TextBox)GridDetail.Rows[RowIndex].FindControl("txtRange")).Text = sValue;
            
        }

        /// <summary>
        /// For DeleteCommand the command argument is the grid row index; the record ID is read from
        /// that row's txtID before the list is reloaded.
        /// </summary>
        protected void GridDetail_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            
            //To Delete Field
            if (e.CommandName == "DeleteCommand")
            {     
                GraphicGroup arn = new GraphicGroup();
                graphicBAL = new GraphicService.GraphicBALClient();
                int rowIndex = Convert.ToInt32(e.CommandArgument);
                TextBox txtID = (TextBox)GridDetail.Rows[rowIndex].FindControl("txtID");
                arn.ID = int.Parse(txtID.Text.Trim());
                AccessToken accessToken = GetAccessToken();
                graphicBAL.Delete(arn, accessToken);
                BindGraphicTablebyGroupId(ddlGroup.SelectedValue.Trim());
            }


        }

        protected void ddlGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindGraphicTablebyGroupId(ddlGroup.SelectedValue.Trim()); 
        }

        protected void btnPreviewOk_Click(object sender, EventArgs e)
        {
           
        }


        /// <summary>
        /// Inserts one new definition from the checked axis values. Nothing is saved if GridAxisX
        /// is empty or no row is checked.
        /// </summary>
        protected void btnAddtoList_Click(object sender, EventArgs e)
        {
            AccessToken accessToken = GetAccessToken();
            graphicBAL = new GraphicService.GraphicBALClient();
           
            if (GridAxisX.Rows.Count == 0) return;
            int IsCheck = 0;

            if (GridAxisX.Rows.Count > 0)
            {
              for (int i = 0; i < GridAxisX.Rows.Count; i++)
              {
                CheckBox chb = (CheckBox)GridAxisX.Rows[i].FindControl("itemCheckbox");
                if (chb.Checked) IsCheck = 1;
               }
            }
            if (IsCheck == 0) return;

            GraphicGroup arn = new GraphicGroup();
            arn.GroupProfileMaster.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SGroupId.Trim();
            arn.GroupBy.SearchType = ddlAxisX.SelectedValue.Trim();
            
            for (int i = 0; i < GridAxisX.Rows.Count; i++)
            {
                CheckBox chb = (CheckBox)GridAxisX.Rows[i].FindControl("itemCheckbox");
                if (chb.Checked)
                {
                    // SearchParam becomes every checked second-cell value, each followed by a
                    // comma, in grid order.
                    arn.GroupBy.SearchParam += GridAxisX.Rows[i].Cells[1].Text.Trim() + ","; 
                }
            }
            arn.ReportType = "Basic";
            // The period range runs from the login year with "01" appended up to the login token's
            // current period.
            arn.PeriodFrom.Value=((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Year+"01";
            arn.PeriodTo.Value = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();
            // Column gives 1 and line gives 2; anything else, pie included, gives 3, the same
            // numbers GridViewbtnItem_Click maps back to the radio buttons.
            if (rbCol.Checked)
            {
                arn.ChartType = 1;            
            }
            else if (rbLine.Checked)
            {
                arn.ChartType = 2; 
            }
            else
            {
                arn.ChartType = 3; 
            }

           
            graphicBAL.Insert(arn, accessToken);
            // Reloading rebuilds GridDetail, so the new row shows up with its stored values.
            BindGraphicTablebyGroupId(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SGroupId.Trim());


        }



        protected void btnSave_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Saves every GridDetail row through Update, building each record from that row's text
        /// boxes, dropdowns and button argument. The list is reloaded and a success message shown
        /// only after all rows are sent.
        /// </summary>
        protected void btnSaveProfile_Click(object sender, EventArgs e)
        {
            AccessToken accessToken = GetAccessToken();
            graphicBAL = new GraphicService.GraphicBALClient();
            for (int i = 0; i < GridDetail.Rows.Count; i++)
            {
                GraphicGroup arn = new GraphicGroup();

                MultiSelectDropDownList ddlCycle = (MultiSelectDropDownList)GridDetail.Rows[i].FindControl("ddlCycle");
                // When no cycle is chosen, ClickOnCheckAll(true) is called before Value is read,
                // so the saved Cycles comes from the control after that call.
                if (ddlCycle.Value.Trim() == "") 
                { 
                    ddlCycle.ClickOnCheckAll(true); 
                }
                
           
                arn.Cycles = ddlCycle.Value.Trim();
                arn.ID = int.Parse(((TextBox)GridDetail.Rows[i].FindControl("txtID")).Text.Trim());
                arn.GroupBy.SearchType = ((TextBox)GridDetail.Rows[i].FindControl("txtCode")).Text.Trim();
                arn.GroupBy.SearchParam = ((TextBox)GridDetail.Rows[i].FindControl("txtDetail")).Text.Trim();
                arn.ReportType =((DropDownList)GridDetail.Rows[i].FindControl("ddlOption")).SelectedValue.Trim();
                arn.ChartType = int.Parse(((Button)GridDetail.Rows[i].FindControl("btnItem")).CommandArgument);
                arn.PeriodFrom.Value = ((DropDownList)GridDetail.Rows[i].FindControl("ddlPeriodFrom")).SelectedValue.Trim();
                arn.PeriodTo.Value = ((DropDownList)GridDetail.Rows[i].FindControl("ddlPeriodTo")).SelectedValue.Trim();

                // ddlGroup was locked to the session group on first load, so every row is saved
                // under that group.
                arn.GroupProfileMaster.Code = ddlGroup.SelectedValue;


                graphicBAL.Update(arn, accessToken);


            }
            BindGraphicTablebyGroupId(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SGroupId.Trim());
            MsgBoxPayroll(Page, MessageIcon.Success , "Profile saved successfully!",false,null);
        }

        protected void btnNew_Click(object sender, EventArgs e)
        {
            ModalPopupProfile.Show();
        }

        /// <summary>
        /// Same select-all behaviour as chbAxisX_CheckedChanged, applied to the popup's
        /// GridAxisXProfile.
        /// </summary>
        protected void chbAxisXProfile_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                for (int i = 0; i < GridAxisXProfile.Rows.Count; i++)
                {
                    CheckBox chb = (CheckBox)GridAxisXProfile.Rows[i].FindControl("itemCheckbox");
                    chb.Checked = true;

                }
            }
            else
            {
                for (int i = 0; i < GridAxisXProfile.Rows.Count; i++)
                {
                    CheckBox chb = (CheckBox)GridAxisXProfile.Rows[i].FindControl("itemCheckbox");
                    chb.Checked = false;

                }
            }
        }

        /// <summary>
        /// Writes the popup's choices back into the GridDetail row named by HFGridIndex. Nothing
        /// reaches the service until Save Profile is clicked.
        /// </summary>
        protected void btnEditProfile_Click(object sender, EventArgs e)
        {
            int RowIndex = int.Parse(HFGridIndex.Value);
            string ss = "";
            for (int i = 0; i < GridAxisXProfile.Rows.Count; i++)
            {
                CheckBox chb = (CheckBox)GridAxisXProfile.Rows[i].FindControl("itemCheckbox");
                if (chb.Checked) ss += GridAxisXProfile.Rows[i].Cells[1].Text.Trim() + ",";              
            }
            // Strips the comma left after the last checked value.
            if (ss.Length > 1) ss = ss.Substring(0, ss.Length - 1);


            // Stays 0 if no radio is checked, and the later checks win if more than one is.
            int a = 0;
            if (RadioButton1.Checked) a = 1;
            if (RadioButton2.Checked) a = 2;
            if (RadioButton3.Checked) a = 3;

            ((Button)GridDetail.Rows[RowIndex].FindControl("btnItem")).CommandArgument = a.ToString();
            ((TextBox)GridDetail.Rows[RowIndex].FindControl("txtDetail")).Text = ss;
        }

        /// <summary>
        /// When the first cell's text reads SEX, in any case, the grid shows "Gender" instead; only
        /// the displayed text changes.
        /// </summary>
        protected void GridDetail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.Cells[0].Text.ToUpper().Trim() == "SEX")
            {
                e.Row.Cells[0].Text = "Gender";
            }
        }

        /// <summary>
        /// Checks each popup row whose second cell matches, ignoring case, any comma-separated
        /// value in the ToolTip set by GridViewbtnItem_Click. With a ToolTip of "m,F", rows showing
        /// M or f get checked, and rows already checked are skipped.
        /// </summary>
        protected void GridAxisXProfile_DataBound(object sender, EventArgs e)
        {
            string[] s =GridAxisXProfile.ToolTip.Split(',');
            for (int i = 0; i < s.Length; i++)
            {
                for (int j = 0; j < GridAxisXProfile.Rows.Count; j++)
                {
                    if (((CheckBox)GridAxisXProfile.Rows[j].FindControl("itemCheckbox")).Checked == false)
                    {
                        if (s[i].ToUpper().Trim() == GridAxisXProfile.Rows[j].Cells[1].Text.Trim().ToUpper())
                        {
                            ((CheckBox)GridAxisXProfile.Rows[j].FindControl("itemCheckbox")).Checked = true;                            
                        }
                    }
                }
            }
        }

    }
}
