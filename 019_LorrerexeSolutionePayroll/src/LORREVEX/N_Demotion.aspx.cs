/*
 * Runs a web page for recording an employee demotion: the user finds an employee either through a
 * popup search box (mode "S") or through employment-type and department lists, and LoadCurrentData
 * fills labels and hidden fields from that employee's current career record. Choosing a demotion
 * type and a new employment type rebuilds the occupation, work group, pay group and leave scheme
 * choices. The static web method BindNewInformation proposes a new salary, an AWS flag and a PB
 * amount from a dictionary of values and writes a step-by-step trace text. btnGenerate_Click
 * checks the progression date against the loaded record, sends a ReDesignationAndPromo record with
 * PROMO_TYPE "D" to the employee service, recalculates leave entitlement and reloads the record.
 * LoadCurrentData must run for the same employee before saving, because the save reads the career
 * id, hire date, old progression data and pay group that it stored.
 */
using ObjectLayer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using System.Web;
using System.Web.SessionState;
using System.Configuration;
using System.Data;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_Demotion : EPayrollBasePage
    {        
        /// <summary>
        /// On the first request only, it binds the employment-type and department lists, disables
        /// the transfer panel, shows an empty grid and seeds ddlPayGroup2. The steps after the
        /// IsPostBack block run on every request, postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                LoadCodeAndBindDropDown();

                pnlTranfer.Enabled = false;

                // In search mode "S" the filter lists and the generate button start disabled,
                // because the employee number comes from txtEmployeeIDSearch instead of
                // ddlEmployee.
                if (rdolistSearchBy.SelectedValue == "S")
                {
                    ddlEmploymentType.Enabled = false;
                    ddlDepartment.Enabled = false;
                    ddlEmployee.Enabled = false;
                    btnGenerate.Enabled = false;
                }
                       
                gvCurrentInfo.DataSource = null;
                gvCurrentInfo.DataBind();
                // ddlPayGroup2 gets its single "5.5DAYS" entry here. btnGenerate_Click reads it
                // only when the new employment type is SAEE and the new occupation is FASST.
                ddlPayGroup2.Items.Insert(0, new ListItem("5.5DAYS", "5.5DAYS"));
            }

            // This runs outside the IsPostBack block, so the skip_increment setup value is read
            // again on each request and a changed setting shows up on the next postback.
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter objAdapt = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            hidSkipIncrement.Value = objAdapt.LoadSetupParam("skip_increment", "ePayroll");


            // Registers the employee search dialog on btnEmpPopupSearch, with width 685 and the
            // search page path and frame id passed as the last arguments.
            JQueryDialog("divEmployeeSearch", btnEmpPopupSearch.ID, "Employee Search", 685
                 , false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx?param=P_LORREVEX");


            LoadValidationDialog(400, false);
            txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
            txtComputedWage.Attributes.Add("readonly", "readonly");
            txtNewProgressionDate.Attributes.Add("readonly", "readonly");

            // The button appears only when the ShowResultButton app setting is exactly "1".
            // BindNewInformation checks the same setting before it returns its trace text, so the
            // downloadable result has content only when that setting is on.
            if (ConfigurationManager.AppSettings["ShowResultButton"] != null && ConfigurationManager.AppSettings["ShowResultButton"] == "1")
            {
                btnGenerateCalResult.Visible = true;
            }
        }

        /// <summary>
        /// Clears the new-side choices and the labels that show the old career values. Setting
        /// SelectedValue to "" depends on the blank item that the loaders insert at index 0. On a
        /// list that has items but no "" value, ASP.NET throws ArgumentOutOfRangeException. Hidden
        /// fields, pay group and work group are not touched.
        /// </summary>
        protected void ResetControl()
        {
            ddlDemotionType.SelectedValue = "";
            ddlNewOccupation.SelectedValue = "";
            ddlAppraisalRating.SelectedValue = "";


            lblNewSection.Text = "";
            lblNewCostCenter.Text = "";
            lblNewDivision.Text = "";


            txtWageMaxSalary.Text = "";
            txtWageMinSalary.Text = "";
            txtNewWage.Text = "";
            txtComputedWage.Text = "";
            txtNewProgressionDate.Text = "";



            lblOldOccuaption.Text = "";
            lblOldTier.Text = "";
            lblOldJobGrade.Text = "";
            lblHireDate.Text = "";
            lblOldAppraisalGrade.Text = "";
            lblOldEducation.Text = "";

            lblOldProgressionCode.Text = "";
            lblOldProgressionDate.Text = "";
        }

        /// <summary>
        /// Rebuilds the choices for the newly picked employment type in a fixed order: the
        /// occupation list (filtered by the old job grade), the work group list, the pay groups,
        /// the work group preselection and finally the leave scheme. The leave scheme lookup reads
        /// ddlWorkGroup.SelectedValue, so it has to stay after the work group is chosen.
        /// </summary>
        protected void ddlNewEmploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlNewOccupation.Items.Clear();
            ddlWorkGroup.Items.Clear();

            if (ddlNewEmploymentType.SelectedValue != string.Empty)
            {
                LoadNewDropdown(ddlNewOccupation, "JOB", lblOldJobGrade.Text);

                LoadNewDropdown(ddlWorkGroup, "WGP", "");

                GetPayGroupByEmployment();
            }

            // The two codes are compared by their first two characters to decide whether the
            // employee's current work group (hfWorkGroup) can carry over.
            var sFirstType = ddlNewEmploymentType.SelectedValue;
            var sSecondType = ddlEmploymentType.SelectedValue;

            if (sFirstType != string.Empty && sSecondType != string.Empty)
            {
                // Example: moving from HRRT to HRCO gives "HR" on both sides, so the old work
                // group is reselected if the rebuilt list still contains it. Moving from MRRT to
                // HRNC compares "MR" with "HR" and clears it. The FindByValue guard keeps
                // SelectedValue from being set to a value that is not in the list.
                if (sFirstType.Substring(0, 2) == sSecondType.Substring(0, 2))
                    ddlWorkGroup.SelectedValue = ddlWorkGroup.Items.FindByValue(hfWorkGroup.Value) != null ? hfWorkGroup.Value : "";
                else
                    ddlWorkGroup.SelectedValue = "";
            }
            else {
                ddlWorkGroup.SelectedValue = "";
            }

            // The leave scheme lookup is skipped when no new employment type is chosen, so
            // lblLeaveScheme keeps its earlier text in that case.
            if (ddlNewEmploymentType.SelectedValue != string.Empty)
                GetLeaveSchemeByEmploymentAndPayGruoup();
        }

        /// <summary>
        /// Opens a service client for this call only and closes it at the end.
        /// </summary>
        protected void GetPayGroupByEmployment()
        {
            EmployeeBALClient client = new EmployeeBALClient();
            client.Open();

            AccessToken accessToken = GetAccessToken();
            DataSet ds = client.GetPayGroupByEmploymentType(ddlNewEmploymentType.SelectedValue, accessToken);
            // When the service returns no rows, ddlPayGroup keeps what LoadCurrentData put there,
            // which is the current pay group as the only item.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                ddlPayGroup.Items.Clear();
                ddlPayGroup.DataSource = ds.Tables[0];
                ddlPayGroup.DataBind();
                // A blank first item is added only when more than one pay group comes back. A
                // single pay group therefore stays selected by default.
                if (ddlPayGroup.Items.Count > 1)
                {
                    ddlPayGroup.Items.Insert(0, new ListItem("", ""));
                    ddlPayGroup.SelectedValue = "";
                }
            }

            client.Close();
        }

        /// <summary>
        /// Looks up the leave scheme for the new employment type together with the selected work
        /// group, which may be "".
        /// </summary>
        protected void GetLeaveSchemeByEmploymentAndPayGruoup()
        {
            EmployeeBALClient client = new EmployeeBALClient();
            client.Open();

            AccessToken accessToken = GetAccessToken();

            // The label is cleared first, so a lookup with no rows leaves it blank instead of
            // showing the previous scheme.
            lblLeaveScheme.Text = string.Empty;

            DataSet ds = client.GetLeaveSchemeByEmploymentType(ddlNewEmploymentType.SelectedValue,ddlWorkGroup.SelectedValue, accessToken);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                // Only the first column of the first row is used.
                lblLeaveScheme.Text = ds.Tables[0].Rows[0][0].ToString().Trim();
            }

            client.Close();
        }

        #region ddlDepartment_SelectedIndexChanged
        /// <summary>
        /// The employee list is cleared only when both filters are empty. If either the department
        /// or the employment type is set, the list is rebound.
        /// </summary>
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlDepartment.SelectedValue == string.Empty && ddlEmploymentType.SelectedValue == string.Empty)
            {
                ddlEmployee.Items.Clear();
                pnlTranfer.Enabled = false;
            }
            else
            {
                EmployeeBind();
            }
        }
        #endregion



        #region btnGenerate_Click
        /// <summary>
        /// Runs three progression-date checks first, and each failure shows an error box and
        /// returns before anything is saved. It then builds the demotion record from page controls
        /// and hidden fields, saves it, recalculates leave entitlement and reloads the current
        /// record.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {

            // Convert.ToDateTime parses with the current culture. Only the 1st or the 16th passes:
            // a date on the 16th is accepted, one on the 15th is rejected.
            if (txtNewProgressionDate.Text != string.Empty)
            {
                if (Convert.ToDateTime(txtNewProgressionDate.Text).Day != 1 && Convert.ToDateTime(txtNewProgressionDate.Text).Day != 16)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Progression date must be 1st and 16th of the month.", false);
                    return;
                }
            }


            // A new record with the same date and the same progression code (trimmed,
            // case-insensitive) as the latest career record is rejected as a duplicate.
            if (txtNewProgressionDate.Text != string.Empty && lblOldProgressionDate.Text != string.Empty)
            {
                if (Convert.ToDateTime(txtNewProgressionDate.Text) == Convert.ToDateTime(lblOldProgressionDate.Text)
                    && lblOldProgressionCode.Text.Trim().ToUpper() == lblProgressionCode.Text.Trim().ToUpper())
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid record is found in career progression,<br>please contact HR Administrator for further assistance.", false);
                    return;
                }
            }

            if (txtNewProgressionDate.Text != string.Empty && lblOldProgressionDate.Text != string.Empty)
            {
                // After FJOIN, FSTART, REINSTATE or REJOIN the new date must be strictly later.
                // For any other old code an equal date is allowed. Example: after an old FJOIN on
                // the 1st, a new date on the same 1st is rejected; after an old PROM on that date
                // it passes, unless the duplicate check above already caught it.
                if (lblOldProgressionCode.Text.Trim() == "FJOIN"
                    || lblOldProgressionCode.Text.Trim() == "FSTART"
                    || lblOldProgressionCode.Text.Trim() == "REINSTATE"
                    || lblOldProgressionCode.Text.Trim() == "REJOIN")
                {
                    if (Convert.ToDateTime(txtNewProgressionDate.Text) <= Convert.ToDateTime(lblOldProgressionDate.Text))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid record is found in career progression,<br>please contact HR Administrator for further assistance.", false);
                        return;
                    }
                }
                else
                {
                    if (Convert.ToDateTime(txtNewProgressionDate.Text) < Convert.ToDateTime(lblOldProgressionDate.Text))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid record is found in career progression,<br>please contact HR Administrator for further assistance.", false);
                        return;
                    }
                }            
            }

            // QueryStatus becomes false only inside the catch, which rethrows. The reload and the
            // success message therefore run only when the save and the leave steps finish without
            // an exception.
            bool QueryStatus = true;

            ReDesignationAndPromo objReDesiAndProm = new ReDesignationAndPromo();
            objReDesiAndProm.PRO = lblProgressionCode.Text;
            objReDesiAndProm.CST = lblNewCostCenter.Text;
            objReDesiAndProm.DIV = lblNewDivision.Text;
            objReDesiAndProm.SEC = lblNewSection.Text;
            objReDesiAndProm.OCU = ddlNewOccupation.SelectedValue;
            objReDesiAndProm.NEW_EMP_TYPE = ddlNewEmploymentType.SelectedValue;
            // txtNewWage, txtNewProgressionDate, hfOldCareer, txtComputedWage and lblHireDate must
            // hold parseable values. An empty string makes Convert throw FormatException before
            // the service is called, so nothing is saved.
            objReDesiAndProm.NEW_SAL = Convert.ToDecimal(txtNewWage.Text);
            objReDesiAndProm.PRO_DATE = Convert.ToDateTime(txtNewProgressionDate.Text);
            // OLD_ID is the CAREERID that LoadCurrentData stored for the loaded employee. This
            // links the new record to that career row.
            objReDesiAndProm.OLD_ID = Convert.ToInt32(hfOldCareer.Value);
            objReDesiAndProm.EMP_TYPE = ddlEmploymentType.SelectedValue;
            // The employee number comes from the same source that LoadCurrentData uses in each
            // search mode, so the saved record matches the one on screen.
            if (rdolistSearchBy.SelectedValue == "S") {
                objReDesiAndProm.EMP_NO = txtEmployeeIDSearch.Text;
            }              
            else {
                objReDesiAndProm.EMP_NO = ddlEmployee.SelectedValue;
            }
                                
            // "D" is fixed here and is what the leave step below tests. newEmpNo captures the
            // employee number for the leave calls.
            objReDesiAndProm.PROMO_TYPE = "D";
            string newEmpNo = objReDesiAndProm.EMP_NO;
            objReDesiAndProm.DEP = ddlDepartment.SelectedValue;
            objReDesiAndProm.SCHEME = hfOldScheme.Value;
            objReDesiAndProm.JOB = txtNewJobGrade.Text;
            objReDesiAndProm.MODIFY_BY = EPayrollSession.sUserId;
            // Formatting the current time as a short date string and parsing it back drops the
            // time part, leaving midnight of today.
            objReDesiAndProm.MODIFY_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            objReDesiAndProm.PERIOD.Value = LoginSession.Period;
            objReDesiAndProm.PERIOD.sCycle = LoginSession.Cycle;
            objReDesiAndProm.COMPUTE = Convert.ToDecimal(txtComputedWage.Text);
            objReDesiAndProm.HIRED_DATE = Convert.ToDateTime(lblHireDate.Text);
            objReDesiAndProm.IS_AWS = IsAWS.Value;
            // A blank bonus box is saved as zero instead of throwing.
            objReDesiAndProm.PB_BONUS = txtPbBonus.Text.Trim() == string.Empty ? decimal.Zero : Convert.ToDecimal(txtPbBonus.Text);
            objReDesiAndProm.WORKGROUP = ddlWorkGroup.SelectedValue;
            objReDesiAndProm.APP_GRADE = ddlAppraisalRating.SelectedValue;
            objReDesiAndProm.CATEGORY = ddlCategory.SelectedValue;
            objReDesiAndProm.OLD_OCU = lblOldOccuaption.Text;

            // Example: a new type " saee " with occupation "FASST" matches after Trim and ToUpper,
            // so the pay group is taken from ddlPayGroup2. Every other combination uses
            // ddlPayGroup.
            if (ddlNewEmploymentType.SelectedValue.Trim().ToUpper() == "SAEE" && ddlNewOccupation.SelectedValue.Trim().ToUpper() == "FASST")
                objReDesiAndProm.Pay_Group = ddlPayGroup2.SelectedValue;
            else
                objReDesiAndProm.Pay_Group = ddlPayGroup.SelectedValue;

            // The chosen pay group is compared, trimmed and case-insensitively, with the one
            // LoadCurrentData read from the career record. "T" flags a change and "" means
            // unchanged.
            if (objReDesiAndProm.Pay_Group.Trim().ToUpper() != hfCurrentPayGroup.Value.Trim().ToUpper()) objReDesiAndProm.IsChangedPayGroup = "T";
            else objReDesiAndProm.IsChangedPayGroup = "";


            objReDesiAndProm.Old_Leave_Scheme = hfOldLeaveScheme.Value.Trim();
            objReDesiAndProm.New_Leave_Scheme = lblLeaveScheme.Text.Trim();


            EmployeeBALClient iEmployeeBAL = new EmployeeBALClient();
            AccessTokenDB _accessToken = new AccessTokenDB();
            _accessToken = GetAccessTokenDB();

            try
            {
                // This single service call saves the demotion. Any exception from it skips the
                // leave steps, the reload and the success message.
                iEmployeeBAL.TansferLORREVEX(objReDesiAndProm, _accessToken);



                // PROMO_TYPE was set to "D" above, so this condition holds on every save from this
                // page and the leave-scheme comparison does not narrow it.
                if (hfOldLeaveScheme.Value.Trim().ToUpper() != lblLeaveScheme.Text.Trim().ToUpper()
                    || objReDesiAndProm.PROMO_TYPE == "D")
                {
                    if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                    {
                        // When both session flags are set, a leave calculation method named
                        // Compute is invoked by reflection with the company, the employee number
                        // and the year. Only an explicit false result produces the warning, and a
                        // null result is treated as success.
                        object oResult = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[]
                            {
                                LoginSession.Company
                                ,newEmpNo
                                ,LoginSession.Year
                            }
                        );

                        if (oResult != null && (bool)oResult == false)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Exit record save successful.<br> Leave entitlement calculation NOT success.", false);
                        }
                    }
                    else
                    {
                        // Otherwise the local leave engine runs only when RuneLeave is non-blank,
                        // using the login period, company, year and department mapping field. On
                        // failure its ErrMsg is appended to the info message.
                        if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                        {
                            Lorrerex.Engine.Leave.Leave_Handler engineLev = new Lorrerex.Engine.Leave.Leave_Handler();
                            bool result = engineLev.EnterpriseCalculateEntitlement(newEmpNo, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField);

                            if (!result)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, "Leave entitlement calculation NOT success.<br>" + engineLev.ErrMsg, false);
                            }
                        }
                    }
                    
                }
            }
            catch (Exception)
            {
                // Using throw without an argument keeps the original stack trace while marking the
                // save as failed.
                QueryStatus = false;
                throw;
            }

            if (QueryStatus)
            {
                // Reloading makes the saved row the current career record, so a second save is
                // checked against the new dates and codes.
                LoadCurrentData();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
        }
        #endregion

        #region ddlEmployee_SelectedIndexChanged
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadByEmpNo();
        }

        /// <summary>
        /// The appraisal list is reloaded before ResetControl so that its blank item exists when
        /// ResetControl selects "". LoadCurrentData can then preselect the old grade from a fresh
        /// list.
        /// </summary>
        private void LoadByEmpNo()
        {
            LoadCodeAndBindDropDown(ddlAppraisalRating, "OVL");

            ResetControl();
            LoadCurrentData();
            // The panel for entering new values opens only when an employee has been identified in
            // either search mode. Loading the demotion type also fills the new employment type
            // list.
            if (ddlEmployee.SelectedValue != string.Empty || txtEmployeeIDSearch.Text != string.Empty)
            {
                LoadDemotionType();

                pnlTranfer.Enabled = true;
            }
            else
            {
                pnlTranfer.Enabled = false;
            }
        }
        #endregion

        #region LoadCodeAndBindDropDown
        /// <summary>
        /// Builds a code filter for one category with IsActive 1. OCU and EDU also filter through a
        /// mapping, keyed on the selected new employment type and the selected new occupation
        /// respectively, and other categories are not mapped. Tables[0] is read without a check, so
        /// the service has to return at least one table.
        /// </summary>
        private void LoadCodeAndBindDropDown(DropDownList ddl, string CodeType)
        {
            AccessToken accessToken = GetAccessToken();

            Code objCode = new Code();
            objCode.Category.Code = CodeType;
            objCode.IsActive = 1;

            if (CodeType == "OCU")
            {
                objCode.MapFor = ddlNewEmploymentType.SelectedValue;
                objCode.MapType="EMP_OCC";
            }

            if (CodeType == "EDU")
            {
                objCode.MapFor = ddlNewOccupation.SelectedValue;
                objCode.MapType = "OCU_EDU";
            }

            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient iCodeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            DataTable dt = iCodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(objCode, accessToken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // Adds a computed display column of the form description [code], built from the
                // second and first columns. Example: a row with code "X1" and description "Alpha"
                // shows as "Alpha [X1]". Binding a DataTable goes through its DefaultView, so the
                // sort on the description column sets the item order.
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dt;
                ddl.DataBind();
            }


            // For OVL the NONE entry is moved to the end of the list. It is added even when the
            // service did not return it.
            if (CodeType == "OVL")
            {
                ddl.Items.Remove(ddl.Items.FindByValue("NONE"));
                ddl.Items.Add(new ListItem("NONE", "NONE"));           
            }

            // The blank item is inserted at the top on every call, whether or not any rows were
            // bound. This is the item that ResetControl and the blank checks rely on.
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Builds a WageHeader filter from the new employment type (Code), the old occupation
        /// (Code2) and the given old job grade (Code3), with FreeVar "D". For WGP, FreeVar and the
        /// job grade are cleared, so work groups depend only on the employment type. The rows get
        /// the same description [code] display column as LoadCodeAndBindDropDown.
        /// </summary>
        private void LoadNewDropdown(DropDownList ddl, string codeType, string oldJobGrade)
        {
            AccessToken accessToken = GetAccessToken();

            WageHeader wh = new WageHeader();
            wh.CodeType = codeType;
            wh.OccuMap.Code = ddlNewEmploymentType.SelectedValue;
            wh.OccuMap.Code3 = oldJobGrade;
            wh.OccuMap.Code2 = lblOldOccuaption.Text;
            wh.FreeVar = "D";

            if (codeType == "WGP")
            {
                wh.OccuMap.mapType = "ETT_WG";
                wh.FreeVar = "";
                wh.OccuMap.Code3 = "";
            }
            if (codeType == "JOB")
            {
                wh.OccuMap.mapType = "ETT_OCU";
            }
            if (codeType == "EDU")
            {
                wh.OccuMap.mapType = "OCU_EDU";
            }

            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient iCodeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            DataTable dt = iCodeBAL.LoadCodeByEmptTypeAndCodeAndJobGradeDataSet(wh, accessToken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dt;
                ddl.DataBind();
            }
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Loads the employment type and department lists for the search filters and stores the
        /// builtin_aws_formula setup value in the buitInFormula hidden field.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {
            LoadCodeAndBindDropDown(ddlEmploymentType, "ETT");
            LoadCodeAndBindDropDown(ddlDepartment, "DEP");

            // HRCA and HRIC are removed, so employees of those types cannot be picked through the
            // filter lists.
            if (ddlEmploymentType.Items.Count > 0)
            {
                if (ddlEmploymentType.Items.FindByValue("HRCA") != null)
                    ddlEmploymentType.Items.RemoveAt(ddlEmploymentType.Items.IndexOf(ddlEmploymentType.Items.FindByValue("HRCA")));

                if (ddlEmploymentType.Items.FindByValue("HRIC") != null)
                    ddlEmploymentType.Items.RemoveAt(ddlEmploymentType.Items.IndexOf(ddlEmploymentType.Items.FindByValue("HRIC")));
            }

            Lorrerex.eSolution.ePayroll.Core.BaseAdapter objAdapt = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            buitInFormula.Value = objAdapt.LoadSetupParam("builtin_aws_formula", "ePayroll");
        }
        #endregion

        #region EmployeeBind
        /// <summary>
        /// Fills ddlEmployee with the employees that match the selected employment type and
        /// department, using the login year, the session queries and the P_LORREVEX marker as
        /// search parameters.
        /// </summary>
        private void EmployeeBind()
        {
            EmployeeBALClient iEmployeeBAL = new EmployeeBALClient();
            AccessTokenDB _accessToken = GetAccessTokenDB();
            FilterBy filterBy = new FilterBy();

            List<EmployeeNN> Lst_Employee = new List<EmployeeNN>();
            filterBy.EmploymentType = ddlEmploymentType.SelectedValue;
            filterBy.Department = ddlDepartment.SelectedValue;

            EmployeeSearchParam esp = new EmployeeSearchParam();
            esp.Year = LoginSession.Year;
            // The window starts today, with the time dropped through the short-date round trip.
            esp.StartDate = Convert.ToDateTime(DateTime.Now.ToShortDateString());           
            // Example: December 1 of the login year, plus one month, minus one day, gives December
            // 31 of that year, the year's last day. int.Parse throws if LoginSession.Year is not
            // numeric.
            esp.EndDate = new DateTime(int.Parse(esp.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);
            esp.XQuery = EPayrollSession.XQuery;
            esp.UQuery = EMSGlobal.UserQuery();


         
            filterBy.CustomMessage = "P_LORREVEX";
            Lst_Employee = iEmployeeBAL.GetEmpNoByEmploymentTypeAndDepartment(esp,filterBy, _accessToken);

            ddlEmployee.Items.Clear();
            ddlEmployee.DataSource = Lst_Employee;
            ddlEmployee.DataBind();
            ddlEmployee.Items.Insert(0, new ListItem("", ""));
        }

        #endregion

        #region GetDate 
        /// <summary>
        /// Returns "" for an empty input and for 1900-01-01, so that value displays as no date. Any
        /// other value is reformatted as a short date, and text that does not parse throws
        /// FormatException.
        /// </summary>
        public string GetDate(string date)
        {
            if (date == string.Empty) return "";
            else if (Convert.ToDateTime(date) == Convert.ToDateTime("1900-01-01")) return "";
            else return Convert.ToDateTime(date).ToShortDateString();
        }
        #endregion

        #region LoadCurrentData 
        /// <summary>
        /// Loads the selected employee's career data. Table 0 fills the grid and, from its first
        /// row, the labels and hidden fields that the save and the calculation read. Table 1
        /// supplies the payroll period and cycle that decide the default progression date.
        /// </summary>
        protected void LoadCurrentData()
        {


            FilterBy filterBy = new FilterBy();
            // The employee number source follows the search mode and is also stored in the session
            // as the selected employee.
            if (rdolistSearchBy.SelectedValue == "S") 
                filterBy.EmpNo = txtEmployeeIDSearch.Text;
            else
                filterBy.EmpNo = ddlEmployee.SelectedValue;

            EPayrollSession.SelectedEmpNo = filterBy.EmpNo;

            AccessTokenDB _accessToken = new AccessTokenDB();
            _accessToken.SqlServer = EPayrollSession.SqlServerName;
            _accessToken.CompanyKey = LoginSession.Company;
            _accessToken.User = EPayrollSession.Empno;
            _accessToken.IsEncrypt = EPayrollSession.IsEncrypt;

            EmployeeBALClient iEmployeeBAL = new EmployeeBALClient();

            DataSet ds = new DataSet();
            ds = iEmployeeBAL.GetCaeerRecordByEmpNoLORREVEX(filterBy, _accessToken);

            // The grid shows all of table 0, but only its first row is read as the current record.
            // The code later reads ds.Tables[1], so the service has to return at least two tables.
            DataTable dt = ds.Tables[0];

            gvCurrentInfo.DataSource = dt;
            gvCurrentInfo.DataBind();

            if (dt != null && dt.Rows.Count > 0)
            {
                // ddlPayGroup is reduced to the current pay group as its only item. It is refilled
                // only when a new employment type is chosen.
                ddlPayGroup.Items.Clear();

                var sEmployment = dt.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim();
                lblHireDate.Text = Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]).ToShortDateString();
                hfEducation.Value = dt.Rows[0]["EDUCATION_CODE"].ToString().Trim();
                
                hfOldCareer.Value = dt.Rows[0]["CAREERID"].ToString();
                hfOldOccu.Value = dt.Rows[0]["OCCUPATION"].ToString().Trim();

                lblOldOccuaption.Text = dt.Rows[0]["OCCUPATION"].ToString().Trim();
                lblOldTier.Text = dt.Rows[0]["TIER"].ToString().Trim();
                lblOldJobGrade.Text = dt.Rows[0]["JOBGRADE"].ToString().Trim();


                lblNewCostCenter.Text = dt.Rows[0]["COST_CENTRE"].ToString().Trim();
                lblNewDivision.Text = dt.Rows[0]["DIVISION"].ToString().Trim();
                lblNewSection.Text = dt.Rows[0]["SECTION"].ToString().Trim();

                lblOldProgressionCode.Text = dt.Rows[0]["CODE"].ToString();
                lblOldProgressionDate.Text = Convert.ToDateTime(dt.Rows[0]["PAY_EFFECTIVE_DATE"]).ToShortDateString();
                lblOldEducation.Text = dt.Rows[0]["EDUCATION_CODE"].ToString();

                // In search mode "S" the filter lists follow the loaded record. An employment type
                // that is missing from the list clears the selection and shows a warning instead
                // of throwing.
                if (rdolistSearchBy.SelectedValue == "S")
                {
                    if (ddlEmploymentType.Items.FindByValue(sEmployment) != null)
                    {
                        ddlEmploymentType.SelectedValue = sEmployment;
                    }
                    else
                    {
                        ddlEmploymentType.SelectedIndex = -1;
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid employment type.", false);
                    }

                    ddlDepartment.SelectedValue = dt.Rows[0]["DEPARTMENT"].ToString().Trim();                          
                }

                hfOldEmpt.Value = ddlEmploymentType.SelectedValue;
                lblOldAppraisalGrade.Text = dt.Rows[0]["GRADE"].ToString().Trim();
                hfOldScheme.Value = dt.Rows[0]["SCHEME"].ToString().Trim();

                // A blank increment review date is stored as "". Any other value is reformatted as
                // a short date, and the AWS dates below follow the same pattern.
                hfLastIncrementDate.Value = dt.Rows[0]["INCRE_REVIEW_DATE"].ToString().Trim() != "" ? Convert.ToDateTime(dt.Rows[0]["INCRE_REVIEW_DATE"]).ToShortDateString() : "";
                hfDepTier.Value = dt.Rows[0]["TIER"].ToString();
                hfWorkGroup.Value = dt.Rows[0]["WORKGROUP"].ToString().Trim();

                hfOldNewSalary.Value = dt.Rows[0]["NEW_SALARY"].ToString();
                hfOldSalary.Value = dt.Rows[0]["NEW_SALARY"].ToString();
                hfAwsBonus.Value = dt.Rows[0]["AWS_DATE"].ToString() != "" ? Convert.ToDateTime(dt.Rows[0]["AWS_DATE"]).ToShortDateString() : "";
                hfNexAwsBonus.Value = dt.Rows[0]["NEXT_AWS_DATE"].ToString() != "" ? Convert.ToDateTime(dt.Rows[0]["NEXT_AWS_DATE"]).ToShortDateString() : "";
          
                // The old appraisal grade is preselected only if the reloaded appraisal list
                // contains it. Otherwise the blank item is selected.
                ddlAppraisalRating.SelectedValue = ddlAppraisalRating.Items.FindByValue(lblOldAppraisalGrade.Text) != null ? lblOldAppraisalGrade.Text : "";

                // The employee's name is inserted at the top of ddlEmployee, with
                // txtEmployeeIDSearch.Text as the item value.
                ddlEmployee.Items.Insert(0, new ListItem(dt.Rows[0]["EMP_NAME"].ToString().Trim(), txtEmployeeIDSearch.Text));




                hfOldPayGroup.Value = dt.Rows[0]["PAY_GROUP"].ToString().Trim();

                // The current pay group is kept in two hidden fields. hfCurrentPayGroup is what
                // btnGenerate_Click compares against to set IsChangedPayGroup.
                ddlPayGroup.Items.Insert(0, new ListItem(hfOldPayGroup.Value, hfOldPayGroup.Value));
                hfCurrentPayGroup.Value = dt.Rows[0]["PAY_GROUP"].ToString().Trim();


                ddlCategory.Items.Clear();
                // The category list is rebuilt for each load before the record's category is
                // preselected. An unknown category falls back to the blank item.
                LoadCodeAndBindDropDown(ddlCategory, "CAT");

                var sCateogry = dt.Rows[0]["CATEGORY"].ToString().Trim();
                ddlCategory.SelectedValue = ddlCategory.Items.FindByValue(sCateogry) != null ? sCateogry : "";

                hfOldLeaveScheme.Value = dt.Rows[0]["LEAVE_SCHEME"].ToString().Trim();
            }
            // If table 1 has a row, its PERIOD and CYCLE replace the login period and cycle for
            // the default date below.
            dt = ds.Tables[1];

            var sEmpTypeVal = ddlEmploymentType.SelectedValue.Trim();
            var sPeriod = LoginSession.Period;
            var sCycle = LoginSession.Cycle;


            var dtmDayNow = DateTime.Now;

            if (dt != null && dt.Rows.Count > 0)
            {
                sPeriod = dt.Rows[0]["PERIOD"].ToString();
                sCycle = dt.Rows[0]["CYCLE"].ToString();
            }

            // SAEE, SATM and SAGA, or any cycle "M", default the progression date to the 1st of
            // the period month. Everything else defaults to the 16th. Both defaults pass the day
            // check in btnGenerate_Click.
            if (sEmpTypeVal == "SAEE" || sEmpTypeVal == "SATM" || sEmpTypeVal == "SAGA" || sCycle == "M")
            {

                // sPeriod is read as four year digits followed by two month digits. A shorter
                // string makes Substring throw.
                dtmDayNow = new DateTime(Convert.ToInt32(sPeriod.Substring(0, 4)), Convert.ToInt32(sPeriod.Substring(4, 2)), 1);
                txtNewProgressionDate.Text = new DateTime(dtmDayNow.Year, dtmDayNow.Month, 1).ToShortDateString();

                if (sEmpTypeVal == "SAEE" || sEmpTypeVal == "SATM" || sEmpTypeVal == "SAGA")
                {
                    // For the salaried types the picker is bounded to the period month: the first
                    // day and the day before the next month's first. For a 30-day month that is
                    // the 1st to the 30th.
                    hfMinDate.Value = new DateTime(dtmDayNow.Year, dtmDayNow.Month, 1).ToShortDateString();
                    hfMaxDate.Value = dtmDayNow.AddMonths(1).AddDays(-1).ToShortDateString();
                    txtNewProgressionDate.CssClass = "effective-date txtNumber epayroll_dt_picker";
                }
                else
                {
                    txtNewProgressionDate.CssClass = "effective-date txtNumber";
                }
            }
            else
            {
                // The 16th default applies to every type and cycle not matched above.
                txtNewProgressionDate.CssClass = "effective-date txtNumber";

                dtmDayNow = new DateTime(Convert.ToInt32(sPeriod.Substring(0, 4)), Convert.ToInt32(sPeriod.Substring(4, 2)), 1);
                //It should be first day or 16th day of every month
                txtNewProgressionDate.Text = new DateTime(dtmDayNow.Year, dtmDayNow.Month, 16).ToShortDateString();
            }
        }
        #endregion

        #region GetDefaultNewSalScaleByOccupation

        /// <summary>
        /// Asks the wage service for data keyed on the new occupation and new employment type under
        /// the old scheme and the login period, with PromoType "R". The job grade is the CODE of
        /// the first row of the second table, trimmed. An empty string comes back when there is no
        /// data.
        /// </summary>
        public static string GetNewJobGrade(string newEmpType, string newOccu, string oldScheme)
        {
            string result = string.Empty;

            EmployeeBALClient iEmployeeBAL = new EmployeeBALClient();
            WageHeader objWH = new WageHeader();
            AccessTokenDB _accessToken = new AccessTokenDB();
            _accessToken.SqlServer = EPayrollSession.SqlServerName;
            _accessToken.CompanyKey = LoginSession.Company;
            _accessToken.User = EPayrollSession.Empno;
            _accessToken.IsEncrypt = EPayrollSession.IsEncrypt;

            objWH.OccuMap.mapType = "ETT_OCU";
            objWH.OccuMap.Code = newOccu;
            objWH.OccuMap.Code2 = newEmpType;
            objWH.PERIOD.Value = LoginSession.Period;
            objWH.PromoType = "R";
            objWH.SCHEME = oldScheme;

            DataSet ds = iEmployeeBAL.GetWageDataByOcuupationAndEmploymentAndScheme(objWH, _accessToken);
            if (ds != null)
            {
                // The job grade is read only when exactly two tables come back.
                if (ds.Tables.Count == 2)
                {
                    var dt = ds.Tables[1];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        result = dt.Rows[0]["CODE"].ToString().Trim();
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Exposed as a page web method, so it is static and reads only its param dictionary and
        /// the static session objects, never page controls. It scans the career history to find a
        /// backward case (an earlier record in the target type or occupation), picks a base rate
        /// and a last increment date, derives months elapsed and an increment, and clamps the
        /// computed wage to the min/max range. It then decides AWS entitlement and computes PB, all
        /// while building trace text in sbkResult. It returns a one-element list.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<MyObj> BindNewInformation(Dictionary<string, object> param)
        {
            StringBuilder sbkResult = new StringBuilder();

            DataTable dt = new DataTable();
            DataTable dtWageHeader = new DataTable();
            WageHeader objWH = new WageHeader();

            #region Setup Parameters

            // A missing key throws KeyNotFoundException, and a null value throws on ToString.
            // LAST_INC, EFF_DATE and HIRIED_DATE must parse as dates, while LAST_AWS may be an
            // empty string.
            var oldOccu = param["OLD_OCCU"].ToString();
            var oldEmpt = param["OLD_EMPTYPE"].ToString();
            var oldJobGrade = param["OLD_JOBGRADE"].ToString();
            var oldAppraisalGrade = param["OLD_GRADE"].ToString();
            var oldScheme = param["OLD_SCHEME"].ToString();
            decimal oldSal = Convert.ToDecimal(param["OLD_SAL"]);

            #endregion            

            decimal newSal = Convert.ToDecimal(param["NEW_SAL"]);



            // default(DateTime) marks that there is no last AWS date. It is later replaced by the
            // last increment date.
            DateTime Last_AWS_Date = (param["LAST_AWS"].ToString() == string.Empty ? default(DateTime) : Convert.ToDateTime(param["LAST_AWS"]));

            var newEmpt = param["NEW_EMPT"].ToString();
            var newOccu = param["NEW_OCCUP"].ToString().Trim();

            // The new job grade from GetNewJobGrade is what the job-grade fallback in the scan
            // below compares with.
            var newjobGrade = GetNewJobGrade(newEmpt, newOccu, oldScheme);

            var education = param["EDUCATION"].ToString();
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter objAdapt = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            // A null setup value becomes "", which switches the built-in AWS addition off.
            var awsFormula = (objAdapt.LoadSetupParam("builtin_aws_formula", "ePayroll") ?? string.Empty).Trim();

            var hireDate = Convert.ToDateTime(param["HIRIED_DATE"]);


            objWH.EmpNo = param["EMP_NO"].ToString();
            objWH.SCHEME = param["SCHEME"].ToString();
            objWH.DEPARTMENT = param["DEPARTMENT"].ToString();
            objWH.WAGE_TYPE = 1;
            // Two copies are kept on purpose: lastIncreementDate is overwritten while the history
            // is scanned, and Last_Incre_Date keeps the caller's value for the MRRT case and the
            // REJOIN reset.
            var lastIncreementDate = Convert.ToDateTime(param["LAST_INC"]);
            var Last_Incre_Date = Convert.ToDateTime(param["LAST_INC"]);
            var effectiveDate = Convert.ToDateTime(param["EFF_DATE"]);
            string TierDept = param["DEPT_TIER"].ToString().Trim();
            var skipIncrement = param["SKIP_INCREMENT"].ToString().Trim();

            // sbkResult collects the trace of each decision. It is returned in CalResult only when
            // ShowResultButton is "1".
            sbkResult.Append("\r\nEmp No:" + objWH.EmpNo);
            sbkResult.Append("\r\nHired Date: " + hireDate.ToShortDateString());

            string sTier = string.Empty;
            string sMidText = string.Empty;
            string sNextAWSDate = string.Empty;

            decimal decMonthDiff = 0;

            bool IsMoreThan1Year = false;
            bool IsBackward = false;
            bool IsBackwardByJobGrade = false;

            decimal decMinNewSalary = 0;
            decimal decMaxNewSalary = 0;

            decimal appWage = 0;
            decimal MinOldHRRT = 0;


            MyObj WhObj = new MyObj();
            List<MyObj> LstWhObj = new List<MyObj>();

            AccessTokenDB _accessToken = new AccessTokenDB();
            _accessToken.SqlServer = EPayrollSession.SqlServerName;
            _accessToken.CompanyKey = LoginSession.Company;
            _accessToken.User = EPayrollSession.Empno;
            _accessToken.IsEncrypt = EPayrollSession.IsEncrypt;

            EmployeeBALClient emp = new EmployeeBALClient();
            FilterBy filterBy = new FilterBy();
            filterBy.EmpNo = param["EMP_NO"].ToString();
            EPayrollSession.SelectedEmpNo = filterBy.EmpNo;

            DataSet ds = new DataSet();
            ds = emp.GetCaeerRecordByEmpNoLORREVEX(filterBy, _accessToken);

            DataTable dtCareer = ds.Tables[0];

            // iTemp counts the rows processed to detect the last one. iRowNo is the 1-based number
            // of the current row, and after a break it points at the matched row for the REJOIN
            // check.
            int iTemp = 1;
            int iRowCount = dtCareer.Rows.Count;
            int iRowNo = 0;

            // eDates collects progression dates for moves within the same type. pDates collects
            // PROM/REDESIGN/DEMOTE dates for certain type pairs. The three job-grade lists collect
            // candidate rows whose job grade matches the new job grade.
            var eDates = new List<DateTime>();
            var pDates = new List<DateTime>();
            var exEmpType = string.Empty;

            var listLastEmpInfo = new List<LastEmploymentInfo>();
            var listIJobGradeDate = new List<DateTime>();
            var listIJobGradeSalary = new List<decimal>();
            var listIJobGradeRowIndex = new List<int>();
            var isIJobGradeFound = false;


            sbkResult.Append("\r\n\r\nBackWard Scenario Checking\r\n-------------------------");

            // Career rows are scanned in the order the service returns them. The first row that
            // meets any backward rule sets oldSal and lastIncreementDate from that row and ends
            // the loop.
            foreach (DataRow dr in dtCareer.Rows)
            {
                iRowNo++;

                var sProDate = dr["PROGRESSION_DATE"].ToString().Trim();
                var sEmpType = dr["EMPLOYMENT_TYPE"].ToString().Trim();
                var sOccu = dr["OCCUPATION"].ToString().Trim();
                var sCode = dr["CODE"].ToString().Trim().ToUpper();
                var sJobgrade = dr["JOBGRADE"].ToString().Trim().ToUpper();

                string strEmployeeId = objWH.EmpNo;

                // MRPE to HRNC: any dated row (year after 1900) with the new occupation counts,
                // whatever its employment type. The backward flag is set but IsBackwardByJobGrade
                // is not.
                if (oldEmpt == "MRPE" && newEmpt == "HRNC" && sProDate != string.Empty && Convert.ToDateTime(sProDate).Year > 1900 && sOccu == newOccu)
                {
                    oldSal = Convert.ToDecimal(dr["NEW_SALARY"]);
                    lastIncreementDate = Convert.ToDateTime(sProDate);
                    sbkResult.Append("\r\nBackward demotion from " + oldEmpt + " to " + newEmpt + " (" + newOccu + ").");                    
                    sbkResult.Append("\r\nLast Basic Rate by previous Occupation Code with employment type (" + sEmpType + ") : " + oldSal.ToString());
                    sbkResult.Append("\r\nLast Increment Date: " + lastIncreementDate.ToString());
                    IsBackward = true;
                    break;
                }

                // General rule: a dated row with both the new employment type and the new
                // occupation marks the demotion as backward. exEmpType is recorded only for MRPE
                // to HRCO.
                if (sProDate != string.Empty && (Convert.ToDateTime(sProDate).Year > 1900 && sEmpType == newEmpt) && sOccu == newOccu)
                {
                    if (oldEmpt == "MRPE" && newEmpt == "HRCO")
                        exEmpType = sEmpType;

                    oldSal = Convert.ToDecimal(dr["NEW_SALARY"]);
                    lastIncreementDate = Convert.ToDateTime(sProDate);

                    sbkResult.Append("\r\nBackward demotion from " + oldEmpt + " to " + newEmpt + " (" + newOccu + ").");                    
                    sbkResult.Append("\r\nLast Basic Rate: " + oldSal.ToString());
                    sbkResult.Append("\r\nLast Increment Date: " + lastIncreementDate.ToString());

                    IsBackward = true;
                    break;
                }

                // Cross-type rule for MRPE, MRRT or HRRT moving to HRCO or HRNC, matched on
                // occupation alone. It also sets IsBackwardByJobGrade, which later allows the
                // built-in AWS addition. For MRRT to HRNC, rows that are not HRNC are skipped with
                // continue. For MRPE to HRNC the first rule above already matches the same rows.
                if ((oldEmpt == "MRPE" || oldEmpt == "MRRT" || oldEmpt == "HRRT") && (newEmpt == "HRCO" || newEmpt == "HRNC") && sProDate != string.Empty && Convert.ToDateTime(sProDate).Year > 1900 && sOccu == newOccu)
                {
                    if (oldEmpt == "MRPE" && newEmpt == "HRCO") 
                        exEmpType = sEmpType;
                    if (oldEmpt == "MRRT" && newEmpt == "HRNC")
                    {
                        if (sEmpType != "HRNC")
                        {
                            continue;
                        }
                        else
                        {
                            exEmpType = sEmpType;
                        }
                    }                    
                    oldSal = Convert.ToDecimal(dr["NEW_SALARY"]);
                    lastIncreementDate = Convert.ToDateTime(sProDate);

                    sbkResult.Append("\r\nBackward demotion from " + oldEmpt + " to " + newEmpt + " (" + newOccu + ").");                    
                    sbkResult.Append("\r\nLast Basic Rate by previous Occupation Code with employment type (" + sEmpType + ") : " + oldSal.ToString());
                    sbkResult.Append("\r\nLast Increment Date: " + lastIncreementDate.ToString());

                    IsBackward = true;
                    IsBackwardByJobGrade = true;
                    break;
                }

                // For a row that ends no rule, its progression date becomes the running last
                // increment date. After a full scan this is the date of the last row with a
                // non-empty PROGRESSION_DATE.
                if (sProDate != string.Empty)
                    lastIncreementDate = Convert.ToDateTime(sProDate);

                // Job-grade candidates are collected when the old type is HRGE or MRGE, or when
                // the new type is MRRT. A candidate row has the new employment type and a job
                // grade equal to the grade from GetNewJobGrade. Only the first candidate is used,
                // after the loop.
                if ((oldEmpt == "HRGE" || oldEmpt == "MRGE" || newEmpt == "MRRT") && sProDate != string.Empty && Convert.ToDateTime(sProDate).Year > 1900 && sEmpType == newEmpt && sJobgrade == newjobGrade)
                {
                    listIJobGradeDate.Add(Convert.ToDateTime(sProDate));
                    listIJobGradeSalary.Add(Convert.ToDecimal(dr["NEW_SALARY"]));
                    listIJobGradeRowIndex.Add(iRowNo);
                    isIJobGradeFound = true;                    
                }

                // For a demotion that keeps the same type (HRRT, HRCO or HRNC), join, promotion,
                // redesignation and demotion rows give candidate last-increment dates.
                if (sEmpType == newEmpt && oldEmpt == newEmpt)
                {
                    if (sCode == "FJOIN" || sCode == "FSTART" || sCode == "REJOIN" || sCode == "REINSTATE" 
                        || sCode == "PROM" || sCode == "REDESIGN" || sCode == "DEMOTE" )
                    {
                        if(newEmpt =="HRRT" || newEmpt == "HRCO" || newEmpt =="HRNC")
                            eDates.Add(Convert.ToDateTime(sProDate));
                    }
                }
                // PROM, REDESIGN and DEMOTE dates are collected for HRGE moving to HRRT, HRNC or
                // HRCO, and for HRFM moving to HRNC or HRCO.
                if (sCode == "PROM" || sCode == "REDESIGN" || sCode == "DEMOTE" )
                {
                    if (oldEmpt == "HRGE" && (newEmpt == "HRRT" || newEmpt == "HRNC" || newEmpt == "HRCO") 
                        || (oldEmpt == "HRFM" && newEmpt == "HRNC") || (oldEmpt == "HRFM" && newEmpt == "HRCO"))
                        pDates.Add(Convert.ToDateTime(sProDate));
                }

                // Runs on the last row of a scan that did not break and writes the non-backward
                // summary. For a move to MRRT it restores the caller's last increment date instead
                // of the date of the final row.
                if (iTemp == iRowCount)
                {
                    sbkResult.Append("\r\nNon-backward demotion.");
                    sbkResult.Append("\r\nLast Basic Rate: " + oldSal.ToString());

                    if (IsBackward == false && newEmpt == "MRRT" )
                    {
                        lastIncreementDate = Last_Incre_Date;
                        sbkResult.Append("\r\nNew MRRT use last increment Date");
                        sbkResult.Append("\r\nLast Increment Date: " + lastIncreementDate.ToString());
                    }
                    else
                        sbkResult.Append("\r\nLast Increment Date: " + lastIncreementDate.ToString());
                }

                iTemp++;
            }

            // If no rule matched, the first job-grade candidate supplies the base rate and date.
            // iRowNo is moved to that row so that the REJOIN check looks at the rows before it.
            if (IsBackward == false & isIJobGradeFound == true && listIJobGradeSalary.Count > 0 &&  listIJobGradeDate.Count  > 0)
            {
                oldSal = listIJobGradeSalary[0];
                lastIncreementDate = listIJobGradeDate[0];
                sbkResult.Append("\r\nBackward demotion [By Job Grade] from " + oldEmpt + " to " + newEmpt + " (" + newjobGrade + ").");
                sbkResult.Append("\r\nLast Basic Rate: " + oldSal.ToString());
                sbkResult.Append("\r\nLast Increment Date: " + lastIncreementDate.ToString());
                iRowNo = listIJobGradeRowIndex[0];
                IsBackward = true;
            }

            // Example: a match on row 4 makes the loop check indices 2, 1 and 0, the rows before
            // the match in table order. A REJOIN among them cancels the backward case and restores
            // the caller's OLD_SAL and LAST_INC. A match on row 1 skips the check.
            if (IsBackward == true && iRowNo >= 2)
            { 
            
                for (int i = iRowNo - 2; i >= 0; i--)
                {
                    var _strCode = dtCareer.Rows[i]["CODE"].ToString().Trim().ToUpper();
                    if (_strCode == "REJOIN")
                    {
                        IsBackward = false;
                        IsBackwardByJobGrade = false;
                        oldSal = Convert.ToDecimal(param["OLD_SAL"]);
                        lastIncreementDate = Convert.ToDateTime(param["LAST_INC"]);

                        sbkResult.Append("\r\nEmployee REJOINED case, considered as non-backward demotion.");
                        sbkResult.Append("\r\nLast Basic Rate: " + oldSal.ToString());
                        sbkResult.Append("\r\nLast Increment Date: " + lastIncreementDate.ToString());
                        break;
                    }
                }
            }

            // The exEmpType note is only traced here; the wage lookup further down is what uses
            // it. Otherwise a non-backward case with PROM/REDESIGN/DEMOTE dates takes the first
            // collected one as the last increment date.
            if (IsBackward == true && oldEmpt == "MRPE" && newEmpt == "HRCO" && !string.IsNullOrEmpty(exEmpType) && exEmpType != newEmpt)
                sbkResult.Append("\r\nBackward " + exEmpType + " found instead of " + newEmpt + ", use " + exEmpType + " to calculate new salary.");
            else if (IsBackward == false && pDates.Count > 0)
            {
                lastIncreementDate = pDates[0];
                sbkResult.Append("\r\nNo backward record found, get last increment date from previous PROMOTED/REDESIGNATED/DEMOTED progression date.");
                sbkResult.Append("\r\nLast Increment Date: " + lastIncreementDate.ToString());
            }
            
            // This check is separate from the one above. When both lists are non-empty in a
            // non-backward case, the same-type date in eDates replaces the one taken from pDates.
            if (IsBackward == false && eDates.Count > 0) 
            {
                lastIncreementDate = eDates[0];
                sbkResult.Append("\r\nDemotion scenario from HRRT-HRRT /HRCO-HRCO / HRNC-HRNC, get last increment date from previous same employment type's progression date.");
                sbkResult.Append("\r\nGet Last Increment Date from latest FJOIN / FSTART / REJOIN / REINSTATE / PROM / REDESIGN / DEMOTE career's record.");
                sbkResult.Append("\r\nLast Increment Date: " + lastIncreementDate.ToString());
            }
            
            sbkResult.Append("\r\n-------------------------");

            string fromPeriod = string.Empty;
            string toPeriod = string.Empty;
            // With no AWS date supplied, AWS periods start from the last increment date. The hire
            // date is used only if that is also unset.
            if (Last_AWS_Date == default(DateTime))
                Last_AWS_Date = lastIncreementDate;

            // Periods are written as yyyyMM with the month zero-padded, so March gives "03" after
            // the year.
            if (Last_AWS_Date == default(DateTime))
                fromPeriod = hireDate.Year.ToString() + hireDate.Month.ToString().PadLeft(2, '0');
            else
                fromPeriod = Last_AWS_Date.Year.ToString() + Last_AWS_Date.Month.ToString().PadLeft(2, '0');
            toPeriod = effectiveDate.Year.ToString() + effectiveDate.Month.ToString().PadLeft(2, '0');
            sbkResult.Append("\r\nLast AWS Date: " + Last_AWS_Date.ToShortDateString());
            sbkResult.Append("\r\nPeriod From / To: " + fromPeriod + " / " + toPeriod);

            // Only a non-backward MRRT to HRNC move measures elapsed months from the hire date.
            // Every other case measures from the last increment date to the effective date.
            if (IsBackward == false && oldEmpt == "MRRT" && newEmpt == "HRNC")
            {
                decMonthDiff = Math.Round(monthDifference(hireDate, effectiveDate), 1);
                sbkResult.Append("\r\nMonth Different from HiredDate to Effective Date: " + decMonthDiff.ToString());
            }
            else
            {
                decMonthDiff = Math.Round(monthDifference(lastIncreementDate, effectiveDate), 1);
                sbkResult.Append("\r\nMonth Different from Last Increment Date to Effective Date: " + decMonthDiff.ToString());
            }

            // Example with monthDifference: from the 1st of a 31-day month to the 20th of a 30-day
            // month 13 months later gives 12 + 30/31 + 16/30, about 13.50, which rounds to 13.5.
            // Anything above 60 is cut to 60 months.
            if (decMonthDiff > 60)
            {
                decMonthDiff = 60;
                sbkResult.Append("\r\nMonth Different more than 5 years, capped at 5 years / 60 months: ");
            }

            // The test is strictly greater than 12, so exactly 12.0 months does not switch the
            // tier to "3".
            if (decMonthDiff > 12)
            {
                IsMoreThan1Year = true;
            }

            string AppraisalTier = "";

            
            // Only appraisal grades longer than five characters are parsed. Shorter or empty
            // grades leave the tier and range empty, which leads to a zero appraisal wage unless
            // the tier is forced below.
            if (oldAppraisalGrade != string.Empty && oldAppraisalGrade.Length > 5)
            {
                if (oldAppraisalGrade.ToLower() == "none")
                {
                    sTier = "";
                    sMidText = "0";
                }
                else
                {
                    // The first two characters give the tier and a three-character range follows.
                    // For an "SI" prefix the range starts one position later and the tier is
                    // treated as "SR". Example: a value shaped like "SP MIDx" gives tier "SP" and
                    // range "MID".
                    sTier = oldAppraisalGrade.Substring(0, 2);

                    if (sTier == "SI")
                    {
                        sTier = "SR";
                        sMidText = oldAppraisalGrade.Substring(4, 3);
                    }
                    else sMidText = oldAppraisalGrade.Substring(3, 3);
                }
            }
            

            // The tier is mapped to a wage-table tier: UA to "1", SR to "2", SP to "3", EP to "4".
            // Any other prefix leaves it "".
            if (sTier == "UA") AppraisalTier = "1";
            if (sTier == "SR") AppraisalTier = "2";
            if (sTier == "SP") AppraisalTier = "3";
            if (sTier == "EP") AppraisalTier = "4";

            sbkResult.Append("\r\nAppraisal Range: " + sMidText);            
            sbkResult.Append("\r\nAppraisal Tier: " + AppraisalTier);

            
            // A new WageHeader is built for the wage lookup, carrying the new occupation and type,
            // the old scheme and the old job grade.
            objWH = new WageHeader();
            objWH.TIER = AppraisalTier;
            objWH.SCHEME = oldScheme;
            objWH.OCCUPATION_CODE = newOccu;
            objWH.EMPLOYMENT_TYPE = newEmpt;
            objWH.JOB_GRADE = oldJobGrade;
            objWH.EDUCATION_CODE = education;

            // For MRPE to HRCO and for MRRT to HRNC, the wage comes from the backward employment
            // type found in the history when there is one. Otherwise it comes from CREW under
            // HRRT.
            if ((oldEmpt == "MRPE" && newEmpt == "HRCO") || (oldEmpt == "MRRT" && newEmpt =="HRNC"))
            {
                if (IsBackward == true && !string.IsNullOrEmpty(exEmpType))
                {
                    objWH.OCCUPATION_CODE = newOccu;
                    objWH.EMPLOYMENT_TYPE = exEmpType;
                }
                else
                {
                    objWH.OCCUPATION_CODE = "CREW";
                    objWH.EMPLOYMENT_TYPE = "HRRT";
                }
            }


            // This runs after the block above, so a non-backward MRRT to HRNC move uses CREW under
            // HRNC instead of HRRT.
            if (oldEmpt == "MRRT" && newEmpt == "HRNC" && IsBackward == false)
            {
                objWH.OCCUPATION_CODE = "CREW";
                objWH.EMPLOYMENT_TYPE = "HRNC";
            }

            // Only one of job grade and education reaches the lookup: SAEE and SATM send
            // education, every other old type sends the job grade.
            if (oldEmpt == "SAEE" || oldEmpt == "SATM")
                objWH.JOB_GRADE = string.Empty;
            else    
                objWH.EDUCATION_CODE = string.Empty;

            // The wage type filter follows the employment type chosen for the lookup, after the
            // overrides above: 2 for SAEE or SAGA, 3 otherwise. Wage type 1 is read separately
            // below for min/max.
            if (objWH.EMPLOYMENT_TYPE == "SAEE" || objWH.EMPLOYMENT_TYPE == "SAGA")
                objWH.WAGE_TYPE = 2;
            else
                objWH.WAGE_TYPE = 3;

            objWH.OccuMap.mapType = "ETT_OCU";
            objWH.OccuMap.Code = newOccu;
            objWH.OccuMap.Code2 = newEmpt;

            // Table 0 holds the wage rows (WAGE_TYPE, TIER and the MIN/MID/MAX amounts) used for
            // both the appraisal wage and the min/max. Table 1 holds the job grade code. Both
            // tables must be present.
            DataSet dstWageGHeader = emp.GetWageDataByOcuupationAndEmploymentAndScheme(objWH, _accessToken);


            //Result
            dt = dstWageGHeader.Tables[0];
            dtWageHeader = dstWageGHeader.Tables[1];

            // When table 1 has a row, its CODE replaces the new job grade and is returned in
            // JOB_GRADE.
            if (dtWageHeader != null && dtWageHeader.Rows.Count > 0)
            {
                WhObj.JOB_GRADE = dtWageHeader.Rows[0]["CODE"].ToString().Trim();
                newjobGrade = WhObj.JOB_GRADE;
            }


            // After more than 12 months the tier is forced to "3", whatever the appraisal grade
            // gave.
            if (IsMoreThan1Year)
            {
                AppraisalTier = "3";
                sbkResult.Append("\r\nAppraisal Tier fixed at SP Rate for more than 1 year's demotion: " + AppraisalTier);
            }
             
            // The first row with the chosen wage type and the appraisal tier supplies the amounts.
            // No such row gives an appraisal wage of 0.
            var wage = dt.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == objWH.WAGE_TYPE.ToString()
                                                                && x["TIER"].ToString().Trim() == AppraisalTier);
            if (wage == null) appWage = 0;
            else
            {
                // The range text selects the MIN_AMT, MID_AMT or MAX_AMT column. Any other text
                // leaves appWage at 0 even though a row was found.
                if (sMidText == "MIN") appWage = Convert.ToDecimal(wage["MIN_AMT"]);
                if (sMidText == "MID") appWage = Convert.ToDecimal(wage["MID_AMT"]);
                if (sMidText == "MAX") appWage = Convert.ToDecimal(wage["MAX_AMT"]);
                sbkResult.Append("\r\nAppriasal Range:" + sMidText );
                sbkResult.Append("\r\nApp Wage: " + appWage.ToString());
            }


            //For SAEE & SAGA
            if ((oldEmpt == "SAEE" || oldEmpt == "SAGA") && (newEmpt == "SAEE" || newEmpt == "SAGA"))
            {
                // Between SAEE and SAGA the table amount is a percentage of the base rate.
                // Example: a base rate of 3000 with a table value of 5 gives 3000 × 5/100 = 150.
                appWage = (oldSal) * (appWage / 100);
                sbkResult.Append("\r\nOld Employment Type SAEE or SAGA (Increment by percentage): (Last Basic Rate * App Wage /100) : " + appWage.ToString());
            }

            // The increment scales the appraisal wage by years elapsed. Example: appWage 120 over
            // 13.5 months gives 120 × 1.125 = 135 before FltRound is applied.
            var incOfOneYear = Convert.ToDecimal(FltRound(Convert.ToDouble(appWage * (decMonthDiff / 12M)), 2));

            // if skip increment is true return increment is 0
            if(skipIncrement == "1"){
                 
                 // The skip flag zeroes only the increment. The base rate and the min/max clamp
                 // still apply.
                 incOfOneYear = 0;
                 sbkResult.Append("\r\nLast Wage Increment Amount: 0; Skip increment amount setting 1 in Parameter setup.");
            }
                

            sbkResult.Append("\r\nIncrement Amount (AppWage * (Month Diff /12): " + incOfOneYear.ToString());

            // Min and max come from wage type "1" rows whose TIER equals DEPT_TIER. With no such
            // row both stay 0, and the clamp below then turns any non-negative computed wage into
            // 0 through the >= max branch.
            var gTier = dt.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == "1"
                                                                && x["TIER"].ToString().Trim() == TierDept);
            if (gTier == null)
            {
                decMinNewSalary = 0;
                decMaxNewSalary = 0;
            }
            else
            {
                decMinNewSalary = Convert.ToDecimal(gTier["MIN_AMT"]);
                decMaxNewSalary = Convert.ToDecimal(gTier["MAX_AMT"]);
            }

            WhObj.MIN_AMT = decMinNewSalary;
            WhObj.MAX_AMT = decMaxNewSalary;
            sbkResult.Append("\r\nGet Min / Max salary New: " + decMinNewSalary.ToString() + " / " + decMaxNewSalary.ToString());

            // For these pairs a second lookup with the employment type switched to HRRT gives the
            // HRRT minimum, used as a floor. For every other pair MinOldHRRT stays 0.
            if ((oldEmpt == "MRPE" && newEmpt == "HRCO") || (oldEmpt == "MRPE" && newEmpt == "HRNC")
                || ((oldEmpt == "MRPE" || oldEmpt == "MRRT" || oldEmpt == "HRRT" || oldEmpt == "MRGE") && newEmpt == "HRCO"))
            {
                objWH.EMPLOYMENT_TYPE = "HRRT";
                dt = emp.GetWageDataByOcuupationAndEmploymentAndScheme(objWH, _accessToken).Tables[0];
                var gTierMinHRRT = dt.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == "1"
                                                                    && x["TIER"].ToString().Trim() == TierDept);
                if (gTierMinHRRT == null)
                {
                    MinOldHRRT = 0;
                }
                else
                {
                    MinOldHRRT = Convert.ToDecimal(gTierMinHRRT["MIN_AMT"]);
                }

                sbkResult.Append("\r\nGet Min Salary of HRRT + New Occupation Code (" + objWH.OCCUPATION_CODE + ") for non-Backward Demotion from " + oldEmpt + " to " + newEmpt + " : " + MinOldHRRT.ToString());
            }

            // HRRT moving to MRRT, MRPE or MRPO takes the minimum directly. The built-in AWS, the
            // rounding and the clamp all sit in the else branch, so this path skips them.
            if (oldEmpt == "HRRT" && (newEmpt =="MRRT" || newEmpt == "MRPE" || newEmpt == "MRPO"))
            {
                WhObj.COMPUTED = decMinNewSalary;
                sbkResult.Append("\r\nFrom Old Employment Type (HRRT) to New Employment Type (MRRT/MRPE/MRPPO): New Salary set to Min Salary: " + decMinNewSalary.ToString());
            }
            else
            {
                // Non-backward cases have no earlier rate to return to. The wage starts from the
                // HRRT minimum or the new minimum, plus the increment for most pairs. Moves into
                // MRPE take only the minimum, and the HRGE to MRPE branch is one of these.
                if (!IsBackward)
                {
                    if ((oldEmpt == "MRPE" && newEmpt == "HRCO") || (oldEmpt == "MRGE" && newEmpt == "HRCO") || (oldEmpt == "MRPE" && newEmpt == "HRNC") || ((oldEmpt == "MRRT" || oldEmpt == "HRRT") && newEmpt == "HRCO"))
                    {
                        WhObj.COMPUTED = MinOldHRRT + incOfOneYear;
                        sbkResult.Append("\r\nDemotion with non-backward conversion for " + oldEmpt + " to " + newEmpt + ": Computed Wage ( Min HRRT Salary + Increment Amount): " + WhObj.COMPUTED.ToString());
                    }
                    else if (oldEmpt == "HRGE" && newEmpt == "MRPE")
                    {
                        WhObj.COMPUTED = decMinNewSalary;
                        sbkResult.Append("\r\nDemotion with non-backward conversion for " + oldEmpt + " to " + newEmpt + ": Computed Wage ( Raise to Min Salary ): " + WhObj.COMPUTED.ToString());
                    }
                    else if ((oldEmpt == "MRRT" || oldEmpt == "HRRT" || oldEmpt == "HRNC" || oldEmpt == "HRCO" || oldEmpt == "HRGE" || oldEmpt == "MRGE") && newEmpt == "MRPE")
                    {
                        WhObj.COMPUTED = decMinNewSalary;
                        sbkResult.Append("\r\nDemotion with non-backward conversion for " + oldEmpt + " to " + newEmpt + ": Computed Wage ( Raise to Min Salary ): " + WhObj.COMPUTED.ToString());
                    }
                    else
                    {
                        WhObj.COMPUTED = decMinNewSalary + incOfOneYear;
                        sbkResult.Append("\r\nDemotion with non-backward conversion: Computed Wage ( Min Salary + Increment Amount): " + WhObj.COMPUTED.ToString());
                    }
                }
                else
                {
                    // Backward cases start from the earlier rate and are raised to a floor when it
                    // falls below. Example: a backward move from MRRT to HRNC with a rate of 9.00
                    // and an HRRT minimum of 10.00 gives 10.00 plus the increment. Where
                    // MinOldHRRT was not looked up it is 0, so the first branch cannot apply.
                    if ((newEmpt == "HRNC" || newEmpt == "HRCO") && oldEmpt != newEmpt && oldSal < MinOldHRRT)
                    {
                        WhObj.COMPUTED = MinOldHRRT + incOfOneYear;
                        sbkResult.Append("\r\nDemotion to previous employment type and occupation ( Last Basic Rate < Min HRRT Salary): Computed Wage ( Min HRRT Salary + Increment Amount): " + WhObj.COMPUTED.ToString());
                    }
                    else if ((newEmpt != "HRNC" && newEmpt != "HRCO" || oldEmpt == newEmpt) && oldSal < decMinNewSalary)
                    {
                        WhObj.COMPUTED = decMinNewSalary + incOfOneYear;
                        sbkResult.Append("\r\nDemotion to previous employment type and occupation ( Last Basic Rate < Min Salary): Computed Wage ( Min Salary + Increment Amount): " + WhObj.COMPUTED.ToString());
                    }
                    else
                    {
                        WhObj.COMPUTED = oldSal + incOfOneYear;
                        sbkResult.Append("\r\nDemotion to previous employment type and occupation: Computed Wage ( Last Basic Rate + Increment Amount): " + WhObj.COMPUTED.ToString());
                    }
                }

         
                decimal decAWSAmt = 0;
                // The built-in AWS addition runs only when a formula is configured and the pair is
                // MRPE, MRRT or HRRT moving to HRCO, in a non-backward case or a backward case
                // found through the cross-type rule. The computed wage is passed to the formula as
                // CNS and the result, rounded half away from zero, is added.
                if (awsFormula != string.Empty)
                {
                    if ((oldEmpt == "MRPE" || oldEmpt == "MRRT" || oldEmpt == "HRRT") && newEmpt == "HRCO" && ( IsBackward == false || (IsBackward && IsBackwardByJobGrade))) 
                    {
                        decAWSAmt = Math.Round(Convert.ToDecimal(CalculateAWSByFormula(awsFormula, WhObj.COMPUTED)), 2, MidpointRounding.AwayFromZero);

                        sbkResult.Append("\r\nBuilt in AWS:" + awsFormula);
                        sbkResult.Append("\r\nBuilt in AWS Amt:" + decAWSAmt.ToString());
                        WhObj.COMPUTED = WhObj.COMPUTED + decAWSAmt;
                    }                
                }
                //round up to higher dollar amount
                if (newEmpt == "MRRT" || newEmpt == "MRPE" || newEmpt == "MRPO" || newEmpt == "MRGE" 
                    || newEmpt == "SAEE" || newEmpt == "SAGA" || newEmpt == "SATM")
                {
                    // Math.Ceiling raises any fraction to the next whole unit: 1234.20 becomes
                    // 1235.
                    sbkResult.Append("\r\nCalculated salary before rounding up: " + WhObj.COMPUTED.ToString());
                    WhObj.COMPUTED = Math.Ceiling(WhObj.COMPUTED);
                    sbkResult.Append("\r\nRound up calculated salary to nearest dollar: " + WhObj.COMPUTED.ToString());
                }

                // Math.Round on a decimal with two places rounds halves to even, so 10.125 becomes
                // 10.12.
                WhObj.COMPUTED = Math.Round(WhObj.COMPUTED, 2);
                sbkResult.Append("\r\nComputed Wage rounded to 2 decimal places: " + WhObj.COMPUTED.ToString());

                // The clamp checks the minimum first. With min 0 and max 0 any non-negative wage
                // ends at 0. A wage equal to the maximum takes the max branch, which has the same
                // result.
                if (WhObj.COMPUTED < decMinNewSalary)
                {
                    WhObj.COMPUTED = decMinNewSalary;
                    sbkResult.Append("\r\nComputed Wage < Min Salary, set New Salary to Min Salary: " + WhObj.COMPUTED.ToString());
                }
                else if (WhObj.COMPUTED >= decMaxNewSalary)
                {
                    WhObj.COMPUTED = decMaxNewSalary;
                    sbkResult.Append("\r\nComputed Wage >= Max Salary, set New Salary to Max Salary: " + WhObj.COMPUTED.ToString());
                }
                else
                {
                    WhObj.COMPUTED = WhObj.COMPUTED;
                    sbkResult.Append("\r\nNew Salary = Computed Wage: " + WhObj.COMPUTED.ToString());
                }
            }

            // The proposed new salary always equals the computed wage. The two are kept as
            // separate fields for the caller.
            WhObj.NEWSAL = WhObj.COMPUTED;

            // AWS entitlement starts as "Y", and every rule below can only set "N". The order of
            // the rules does not matter: any single match removes entitlement, and a move within
            // the same type never qualifies.
            var isAws = "Y";

            if (newEmpt == oldEmpt) isAws = "N";

            if (oldEmpt == "HRRT" && newEmpt == "HRFM") isAws = "N";

            if (oldEmpt == "HRFM" && (newEmpt == "MRPE" || newEmpt == "MRPO") ) isAws = "N";
            if (oldEmpt == "MRRT" && (newEmpt == "MRPE" || newEmpt == "MRPO")) isAws = "N";
            if ((oldEmpt == "MRPE" || oldEmpt == "MRPO") && newEmpt == "MRRT") isAws = "N";
            if (oldEmpt == "MRRT" && newEmpt == "HRRT") isAws = "N";


            if (oldEmpt == "SAEE" || oldEmpt == "SAGA" || oldEmpt == "SATM") isAws = "N";
            if (oldEmpt == "HRCO" && (newEmpt == "HRRT" || newEmpt == "HRNC")) isAws = "N";
            if (oldEmpt == "HRNC" && newEmpt == "HRNC") isAws = "N";
            if (oldEmpt == "HRCO" && newEmpt == "HRCO") isAws = "N";
            if (oldEmpt == "HRRT" && newEmpt == "MRRT" && newOccu == "M-TITE") isAws = "N";
            if (oldEmpt == "MRRT" && (newEmpt == "MRPE" || newEmpt == "MRPO")) isAws = "N";
            if ((oldEmpt == "MRPE" || oldEmpt == "MRPO") && newEmpt == "MRRT") isAws = "N";
            if (oldEmpt == "MRGE" && (newEmpt == "MRRT" || newEmpt == "MRPE")) isAws = "N";
            if (oldEmpt == "MRRT" && (newEmpt == "HRNC" || newEmpt == "HRRT" || newEmpt == "MRRT" || newEmpt == "MRPE")) isAws = "N";
            // HRGE and MRGE as old types are always excluded. This is the only exclusion that is
            // written to the trace text.
            if (oldEmpt == "HRGE" || oldEmpt == "MRGE")
            {
                isAws = "N";
                sbkResult.Append("\r\n\r\nNo Entitle for AWS from 01 April 2021:");
            }

            WhObj.IS_AWS = isAws;
            sbkResult.Append("\r\n\r\nAWS Entitlement :");
            sbkResult.Append(isAws == "Y" ? "YES" : "NO");
            // PB is computed only for an entitled employee with a known AWS date. Otherwise PB
            // stays 0.
            if (isAws == "Y" && Last_AWS_Date != default(DateTime))
            {
                sbkResult.Append("\r\n\r\nAWS Computation\r\n------------------------\r\n");
                decimal PB = 0;
                string cycleDue = "";
                if (Last_AWS_Date != default(DateTime))
                {
                    Last_AWS_Date = Convert.ToDateTime(Last_AWS_Date);
                    // The day of the last AWS date sets the cycle: day 10 gives "M", and day 20
                    // gives "E".
                    if (Last_AWS_Date.Day < 16) cycleDue = "M";
                    else
                    {
                        cycleDue = "E";
                        // For cycle "E" the start period moves one month later. For example a
                        // month-12 period becomes month 01 of the next year, because it is parsed
                        // as a real date before adding the month.
                        var date = DateTime.ParseExact(fromPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                        date = date.AddMonths(1);
                        fromPeriod = date.Year.ToString() + date.Month.ToString().PadLeft(2, '0');
                    }
                }

                sbkResult.Append("\r\nCycle Due : " + cycleDue);

                if (cycleDue == "E") sbkResult.Append("\r\nIf Cycle Due is (E), add 1 month in From Period");

                sbkResult.Append("\r\nFrom/To Period: " + fromPeriod + " / " + toPeriod);

                objWH = new WageHeader();
                objWH.FromPeriod = fromPeriod;
                objWH.ToPeriod = toPeriod;
                objWH.EmpNo = param["EMP_NO"].ToString();
                objWH.PERIOD.Value = LoginSession.Period;
                objWH.PERIOD.sCycle = LoginSession.Cycle;
                objWH.FreeVar = cycleDue;
                // The first row's AMT_EE is the transaction total for the period range and cycle.
                // No rows leaves PB at 0.
                DataTable dtWageSalary = emp.GetBasicSalaryForSixMonth(objWH, _accessToken).Tables[0];

                if (dtWageSalary != null && dtWageSalary.Rows.Count > 0)
                {
                    PB = Convert.ToDecimal(dtWageSalary.Rows[0]["AMT_EE"]);
                    dtWageSalary.Dispose();
                }

                sbkResult.Append("\r\nTotal Amount from Transaction: " + PB.ToString());

                // PB is one twelfth of that total, rounded to two places. Example: 2400 gives
                // 200.00.
                WhObj.PB = PB / 12;
                WhObj.PB = Math.Round(WhObj.PB, 2);
                sbkResult.Append("\r\nPB= Total/12: " + WhObj.PB.ToString());

            }
            sbkResult.Append("\r\nEnd Process\r\n======================\r\n");
            // The trace text goes back to the caller only when ShowResultButton is "1". Otherwise
            // CalResult stays null.
            if (ConfigurationManager.AppSettings["ShowResultButton"] != null && ConfigurationManager.AppSettings["ShowResultButton"] == "1")
            {
                WhObj.CalResult = sbkResult.ToString();
            }

            sbkResult.Clear();



            // The caller always gets a list with exactly one element.
            LstWhObj.Add(WhObj);

            return LstWhObj;
        }

        /// <summary>
        /// Passes the variable table and the formula to AScriptRunner.CheckExp and returns its
        /// result as text. The sFormula assignment is replaced by that result.
        /// </summary>
        private static string GetScriptResult(Hashtable ht, String sFormula)
        {
            TS.AScriptRunner sr = new TS.AScriptRunner();
            String sRet = "";
            sRet = sFormula;
            sRet = sr.CheckExp(ht, sFormula).ToString();
            return sRet;
        }
        
        /// <summary>
        /// The formula can refer to the computed salary through the variable CNS.
        /// </summary>
        private static String CalculateAWSByFormula(String sFormula, decimal CalculateNewSalary)
        {
            Hashtable htCalculateAWSByFormula = new Hashtable();
            htCalculateAWSByFormula.Add("CNS", CalculateNewSalary);

            string awsResult = GetScriptResult(htCalculateAWSByFormula, sFormula);
            // An empty script result counts as 0, so the caller's decimal conversion does not fail
            // on it.
            if (awsResult == string.Empty) awsResult = "0";

            return awsResult;
        }

        #endregion

        #region ddlEmployment_SelectedIndexChanged
        /// <summary>
        /// Clears the new-side fields before rebinding, because changing the employment type filter
        /// leaves the earlier employee's values stale.
        /// </summary>
        protected void ddlEmployment_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetControl();

            if (ddlDepartment.SelectedValue == string.Empty && ddlEmploymentType.SelectedValue == string.Empty)
            {
                ddlEmployee.Items.Clear();
            }
            else
            {
                EmployeeBind();                
            }
        }

        #endregion

        #region LoadDemotionType
        /// <summary>
        /// Offers exactly one demotion type, matching the employee's current employment type. An
        /// unknown type leaves only the blank item and the new employment type list is not bound.
        /// </summary>
        protected void LoadDemotionType()
        {
            var sEmpType = ddlEmploymentType.SelectedValue;
            ddlDemotionType.Items.Clear();
            ddlDemotionType.Items.Insert(0, new ListItem("", ""));

            // Example: HRRT gives "HOURLY" with value "HR", and MRPO or MRPE gives "SUNSET
            // PACKAGE" with value "SP".
            if (sEmpType == "HRRT") ddlDemotionType.Items.Insert(1, new ListItem("HOURLY", "HR"));
            if (sEmpType == "MRRT") ddlDemotionType.Items.Insert(1, new ListItem("MONTHLY", "MR"));
            if (sEmpType == "MRPO" || sEmpType =="MRPE") ddlDemotionType.Items.Insert(1, new ListItem("SUNSET PACKAGE", "SP"));
            if (sEmpType == "SAGA" || sEmpType == "SAEE") ddlDemotionType.Items.Insert(1, new ListItem("SALARIED", "SA"));
            if (sEmpType == "SATM") ddlDemotionType.Items.Insert(1, new ListItem("SALARIED TM", "ST"));
            if (sEmpType == "HRCO")
            {
                ddlDemotionType.Items.Insert(1, new ListItem("HOURLY CORE CREW", "HRCO"));
            }
            if (sEmpType == "HRNC")
            {
                ddlDemotionType.Items.Insert(1, new ListItem("HOURLY NON-CORE CREW", "HRNC"));
            }
            if (sEmpType == "HRGE")
            {
                ddlDemotionType.Items.Insert(1, new ListItem("HOURLY RATED – GEL", "HRGE"));
            }
            if (sEmpType == "MRGE")
            {
                ddlDemotionType.Items.Insert(1, new ListItem("MONTHLY RATED – GEL", "MRGE"));
            }
            if (sEmpType == "HRFM")
            {
                ddlDemotionType.Items.Insert(1, new ListItem("HOURLY RATED - FLOOR MANAGER", "HRFM"));
            }


            // With one real option present it is selected at once, so the new employment type list
            // is filled without a second user action.
            if (ddlDemotionType.Items.Count > 1)
            {
                ddlDemotionType.SelectedIndex = 1;
                BindNewEmploymentType();
            }
        }
        #endregion

        #region BindNewEmploymentType
        /// <summary>
        /// Rebuilds the allowed new employment types for the selected demotion type. Each demotion
        /// type has its own fixed list after the blank item, and the values are the codes that
        /// BindNewInformation tests.
        /// </summary>
        protected void BindNewEmploymentType()
        {
            ddlNewEmploymentType.Enabled = true;
            ddlNewEmploymentType.Items.Clear();
            ddlNewEmploymentType.Items.Insert(0, new ListItem("", ""));

            ddlNewEmploymentType.Enabled = true;
            ddlNewEmploymentType.Items.Clear();
            ddlNewEmploymentType.Items.Insert(0, new ListItem("", ""));
            
            // Example: "HR" offers HRRT, HRCO, MRRT, MRPE and MRPO. "HRNC" offers only HRNC.
            if (ddlDemotionType.SelectedValue == "HR")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRCO -HOURLY RATED CORE CREW", "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPO -NOT IN USE", "MRPO"));
            }
            if (ddlDemotionType.SelectedValue == "MR")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRCO -HOURLY RATED CORE CREW", "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPO -NOT IN USE", "MRPO"));
                ddlNewEmploymentType.Items.Insert(6, new ListItem("HRNC -HOURLY RATED NON-CORE CREW", "HRNC"));
            }
            if (ddlDemotionType.SelectedValue == "SP")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRCO -HOURLY RATED CORE CREW", "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("HRNC -HOURLY RATED NON-CORE CREW", "HRNC"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                ddlNewEmploymentType.Items.Insert(6, new ListItem("MRPO -NOT IN USE", "MRPO"));
            }
            if (ddlDemotionType.SelectedValue == "SA")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRFM -HOURLY-FLOOR MANAGERS", "HRFM"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("SAEE -SALARIED", "SAEE"));
                ddlNewEmploymentType.Items.Insert(6, new ListItem("SAGA -SALARIED G&A", "SAGA"));
                ddlNewEmploymentType.Items.Insert(7, new ListItem("MRPO -NOT IN USE", "MRPO"));
            }
            if (ddlDemotionType.SelectedValue == "ST")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRFM -HOURLY-FLOOR MANAGERS", "HRFM"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPO -NOT IN USE", "MRPO"));
            }
            if (ddlDemotionType.SelectedValue == "HRCO")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRNC -HOURLY RATED NON-CORE CREW", "HRNC"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("HRCO -HOURLY RATED CORE CREW", "HRCO"));
            }
            if (ddlDemotionType.SelectedValue == "HRNC")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRNC -HOURLY RATED NON-CORE CREW", "HRNC"));
            }
            if (ddlDemotionType.SelectedValue == "HRGE")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRCO -HOURLY RATED CORE CREW", "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("HRNC -HOURLY RATED NON-CORE CREW", "HRNC"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
            }
            if (ddlDemotionType.SelectedValue == "MRGE")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRCO -HOURLY RATED CORE CREW", "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("HRNC -HOURLY RATED NON-CORE CREW", "HRNC"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
            }
            if (ddlDemotionType.SelectedValue == "HRFM")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRNC -HOURLY RATED NON-CORE CREW", "HRNC"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("HRCO -HOURLY RATED CORE CREW", "HRCO"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
            }
        }

        /// <summary>
        /// Changing the demotion type only rebuilds the new employment type list. Occupation and
        /// work group are refilled when a new employment type is picked.
        /// </summary>
        protected void ddlDemotionTypeH_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindNewEmploymentType();
        }
        #endregion

        #region rdolistSearchBy_SelectedIndexChanged
        /// <summary>
        /// Switching the search mode clears the search text and the filter selections, swaps which
        /// controls are enabled and empties the grid and the new-side fields. The transfer panel
        /// stays closed until an employee is loaded again.
        /// </summary>
        protected void rdolistSearchBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtEmployeeIDSearch.Text = "";
            ddlDepartment.SelectedIndex = -1;
            ddlEmploymentType.SelectedIndex = -1;

            // Mode "S" uses the popup search and the text box. The other mode uses the employment
            // type, department and employee lists.
            if (rdolistSearchBy.SelectedValue == "S")
            {
                btnEmpPopupSearch.Enabled = true;
                ddlEmploymentType.Enabled = false;
                ddlDepartment.Enabled = false;
                ddlEmployee.Enabled = false;
                ddlEmployee.Items.Clear();
                txtEmployeeIDSearch.Enabled = true;
            }
            else { 
                ddlEmploymentType.Enabled = true;
                ddlDepartment.Enabled = true;
                ddlEmployee.Enabled = true;
                txtEmployeeIDSearch.Enabled = false;
                btnEmpPopupSearch.Enabled = false;
                ddlEmployee.Items.Clear();            
            }

            ResetControl();

            gvCurrentInfo.DataSource = null;
            gvCurrentInfo.DataBind();

            pnlTranfer.Enabled = false;
        }

        #endregion

        #region btnLoadByEmployee_Click
        /// <summary>
        /// Clears ddlEmployee first, so the name item inserted by LoadCurrentData is its only
        /// entry. The panel and the generate button are then enabled whatever the load found.
        /// </summary>
        protected void btnLoadByEmployee_Click(object sender, EventArgs e)
        {
            ddlEmployee.Items.Clear();
            LoadByEmpNo();
            pnlTranfer.Enabled = true;
            btnGenerate.Enabled = true;
               
        }
        #endregion

        #region monthDifference
        /// <summary>
        /// Measures the months between two dates in half-month steps. Days before the 16th count
        /// from the 1st, and later days count from the 16th.
        /// </summary>
        private static decimal monthDifference(DateTime d1, DateTime d2)
        {

            // The dates are swapped when needed, so the result does not depend on argument order.
            if (d1 > d2)
            {
                DateTime d = d1;
                d1 = d2;
                d2 = d;
            }

            int zero1 = 0;
            int zero2 = 0;

            // Each date is snapped to the 1st or the 16th, so only the half of the month matters
            // and not the exact day.
            if (d1.Day < 16) zero1 = 1;
            else zero1 = 16;

            if (d2.Day < 16) zero2 = 1;
            else zero2 = 16;

            // This counts the whole months strictly between the two months. Example: the same
            // month gives 0 - 1 = -1, and months 13 apart give 12.
            int yearDiff = Math.Abs(12 * (d1.Year - d2.Year) + d1.Month - d2.Month) - 1;

            decimal diff1 = (decimal)DateTime.DaysInMonth(d1.Year, d1.Month);
            decimal diff2 = (decimal)DateTime.DaysInMonth(d2.Year, d2.Month);
            // The fraction adds the part of the first month left after its snapped day and the
            // part of the last month up to its snapped day. Example in one 30-day month: the 5th
            // to the 20th gives -1 + 29/30 + 16/30 = 0.5, and two days both before the 16th give
            // -1 + 29/30 + 1/30 = 0.
            decimal diffDay = (diff1 - zero1) / diff1 + zero2 / diff2;
            return yearDiff + diffDay;
        }
        #endregion

        #region DownLoadCalculationText
        /// <summary>
        /// Sends the text held in hfCalResult as a downloadable file named output.txt.
        /// Content-Length is set from the string's length, and Response.End stops the page's
        /// processing after the text is written.
        /// </summary>
        protected void DownLoadCalculationText()
        {
            var results = hfCalResult.Value;

            Response.Clear();
            Response.ClearHeaders();
            Response.AddHeader("Content-Length", results.Length.ToString());
            Response.ContentType = "text/plain";
            Response.AppendHeader("content-disposition", "attachment;filename=\"output.txt\"");
            Response.Write(results);
            Response.End();

            hfCalResult.Value = string.Empty;
        }
        #endregion

        /// <summary>
        /// The download button only sends whatever trace text is already in hfCalResult.
        /// </summary>
        protected void btnGenerateCalResult_Click(object sender, EventArgs e)
        {
            DownLoadCalculationText();
        }

        /// <summary>
        /// A different work group can change the leave scheme, so the scheme is looked up again.
        /// </summary>
        protected void ddlWorkGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetLeaveSchemeByEmploymentAndPayGruoup();
        }

        /// <summary>
        /// The result shape returned by BindNewInformation. That method fills JOB_GRADE, MIN_AMT,
        /// MAX_AMT, COMPUTED, NEWSAL, IS_AWS, PB and CalResult.
        /// </summary>
        public class MyObj
        {
            public string PRO_DATE { get; set; }
            public string TIER { get; set; }
            public decimal MAX_AMT { get; set; }
            public decimal MIN_AMT { get; set; }
            public string NEXT_INC_DATE { get; set; }
            public decimal COMPUTED { get; set; }
            public decimal NEWSAL { get; set; }
            public decimal PB { get; set; }
            public string JOB_GRADE { get; set; }
            public string AWS_DATE { get; set; }
            public string IS_AWS { get; set; }
            public string CalResult { get; set; }
        }
    }
}
