/*
 * Handles promotion and re-designation of one employee. The user picks the employee either through
 * a popup search into txtEmployeeIDSearch (mode "S") or through the employment type and department
 * filters that feed ddlEmployee. LoadCurrentData then loads the latest career record into labels
 * and hidden fields, and LoadPromotionType and BindNewEmploymentType limit the target employment
 * types. The static web method BindNewInformation computes a proposed salary, band limits, flags
 * and PB from a parameter dictionary, with GetPreviousHRRSalary and monthDifference as helpers.
 * btnGenerate_Click validates the progression date, builds a BO.ReDesignationAndPromo from the
 * form, saves it through the employee service and recalculates leave when the leave scheme
 * changed.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Globalization;
using TS;
using System.Web.Services;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_Promotion : Core.EPayrollBasePage
    {
        /// <summary>
        /// Runs on every request. First-load setup happens only when the request is not a postback.
        /// The skip-increment parameter, the search dialog, the validation dialog and the read-only
        /// attributes are applied again on each postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Fills the employment type and department filters and loads the
                // builtin_aws_formula setup value into the builtInFormula hidden field.
                LoadCodeAndBindDropDown();
                pnlTranfer.Enabled = false;
                // In popup-search mode the manual filters and the save button stay disabled until
                // btnLoadByEmployee_Click loads an employee.
                if (rdolistSearchBy.SelectedValue == "S")
                {
                    ddlEmploymentType.Enabled = false;
                    ddlDepartment.Enabled = false;
                    ddlEmployee.Enabled = false;
                    btnGenerate.Enabled = false;
                }
                // Binding a null source shows the current-info grid empty on first load.
                gvCurrentInfo.DataSource = null;
                gvCurrentInfo.DataBind();
                // ddlPayGroup2 gets one fixed entry. btnGenerate_Click reads it as the pay group
                // only for the SAEE target with FASST occupation.
                ddlPayGroup2.Items.Insert(0, new ListItem("5.5DAYS", "5.5DAYS"));
            }

            Core.BaseAdapter baseAdapter = new Core.BaseAdapter();
            // Read on every request, so hidSkipIncrement always reflects the current setup value.
            // BindNewInformation treats a SKIP_INCREMENT of "1" as zeroing the prorated increment.
            hidSkipIncrement.Value = baseAdapter.LoadSetupParam("skip_increment", "ePayroll");

            // Wires the employee search dialog to btnEmpPopupSearch. The dialog loads
            // EmployeeSearch.aspx in an iframe with the P_LORREVEX parameter.
            JQueryDialog("divEmployeeSearch", btnEmpPopupSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx?param=P_LORREVEX");
            LoadValidationDialog(400, false);
            // These boxes are made read-only through the HTML attribute rather than by disabling
            // them, so the browser still posts their values back. btnGenerate_Click reads the
            // computed wage and the progression date from them.
            txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
            txtComputedWage.Attributes.Add("readonly", "readonly");
            txtNewProgressionDate.Attributes.Add("readonly", "readonly");

            // The trace download button appears only when the ShowResultButton app setting is
            // exactly "1". BindNewInformation applies the same test before it returns its trace
            // text.
            if (ConfigurationManager.AppSettings["ShowResultButton"] != null && ConfigurationManager.AppSettings["ShowResultButton"] == "1")
            {
                btnGenerateCalResult.Visible = true;
            }
        }

        /// <summary>
        /// Clears the new-assignment inputs and the old-record labels. Selecting string.Empty needs
        /// an empty item in each list, otherwise the SelectedValue setter throws.
        /// LoadCodeAndBindDropDown, LoadNewDropdown and LoadPromotionType each insert that empty
        /// item at index 0.
        /// </summary>
        protected void ResetControl()
        {
            ddlPromotionType.SelectedValue = string.Empty;  
            ddlNewOccupation.SelectedValue = string.Empty;
            ddlAppraisalRating.SelectedValue = string.Empty;
            lblNewSection.Text = string.Empty;
            lblNewCostCener.Text = string.Empty;
            lblNewDivision.Text = string.Empty;
            txtWageMaxSalary.Text = string.Empty;
            txtWageMinSalary.Text = string.Empty;
            txtNewWage.Text = string.Empty;
            txtComputedWage.Text = string.Empty;
            txtNewProgressionDate.Text = string.Empty;
            txtNewJobGrade.Text = string.Empty;
            lblOldOccuaption.Text = string.Empty;
            lblOldTier.Text = string.Empty;
            lblOldJobGrade.Text = string.Empty;
            lblHireDate.Text = string.Empty;
            lblOldAppraisalGrade.Text = string.Empty;
            lblOldEducation.Text = string.Empty;
            lblOldProgressionCode.Text = string.Empty;
            lblOldProgressionDate.Text = string.Empty;
        }

        /// <summary>
        /// Clears only the wage and job grade results, so figures computed for an earlier choice
        /// are not saved after a dependent choice changes.
        /// </summary>
        protected void ClearComputeData()
        {
            txtWageMaxSalary.Text = "";
            txtWageMinSalary.Text = "";
            txtNewWage.Text = "";
            txtComputedWage.Text = "";
            txtNewJobGrade.Text = "";
        }

        /// <summary>
        /// Rebuilds the occupation and work group lists for the new employment type. It then
        /// removes GEL, restores the work group and refreshes the leave scheme, in that order,
        /// because the leave lookup reads ddlWorkGroup.SelectedValue.
        /// </summary>
        protected void ddlNewEmploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlNewOccupation.Items.Clear();
            ddlWorkGroup.Items.Clear();
            ClearComputeData();

            if (ddlNewEmploymentType.SelectedValue != string.Empty)
            {
                // Occupations are filtered by the old job grade and old occupation as well as the
                // new type; see LoadNewDropdown.
                LoadNewDropdown(ddlNewOccupation, "JOB", lblOldJobGrade.Text);
                LoadNewDropdown(ddlWorkGroup, "WGP", "");
                GetPayGroupByEmployment();
            }

            #region Remove GEL from occupation list
            string newEmpType = ddlNewEmploymentType.SelectedValue;
           
            // HRCO and HRNC targets lose any GEL occupation. The loop walks from the end so
            // indexes stay valid while items are removed.
            if ((newEmpType == "HRCO" || newEmpType == "HRNC") && ddlNewOccupation.Items.Count > 0)
            {
                for (int i = ddlNewOccupation.Items.Count - 1; i >= 0; i--)
                {
                    ListItem li = ddlNewOccupation.Items[i];
                    if (li.Value.Trim().ToUpper() == "GEL")
                        ddlNewOccupation.Items.Remove(li);
                }
            }
            #endregion


            string selectedNewEmpType = ddlNewEmploymentType.SelectedValue;
            string selectedOldEmpType = ddlEmploymentType.SelectedValue;

            if (selectedNewEmpType != string.Empty && selectedOldEmpType != string.Empty)
            {
              
                // The work group is carried over only when the old and new types share their first
                // two characters and the old value exists in the new list. For example HRRT to
                // HRCO keeps it (both "HR"), while MRRT to HRRT clears it. Substring(0, 2) needs
                // both codes to be at least two characters long.
                if (selectedNewEmpType.Substring(0, 2) == selectedOldEmpType.Substring(0, 2))
                    ddlWorkGroup.SelectedValue = ddlWorkGroup.Items.FindByValue(hfWorkGroup.Value) != null ? hfWorkGroup.Value : string.Empty;
                else
                    ddlWorkGroup.SelectedValue = string.Empty;
            }
            else
            {
                ddlWorkGroup.SelectedValue = string.Empty;
            }

            // Runs last because GetLeaveSchemeByEmploymentAndPayGruoup sends the work group that
            // was settled above.
            if (ddlNewEmploymentType.SelectedValue != string.Empty)
                GetLeaveSchemeByEmploymentAndPayGruoup();
        }

        /// <summary>
        /// Loads the pay groups for the new employment type. A single result stays selected, and
        /// several results get an empty first item so the user must choose. When no rows come back,
        /// the list keeps the current pay group that LoadCurrentData inserted.
        /// </summary>
        protected void GetPayGroupByEmployment()
        {
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            client.Open();

            var ak = GetAccessToken();
            DataSet ds = client.GetPayGroupByEmploymentType(ddlNewEmploymentType.SelectedValue, ak);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                ddlPayGroup.Items.Clear();
                ddlPayGroup.DataSource = ds.Tables[0];
                ddlPayGroup.DataBind();

                if (ddlPayGroup.Items.Count > 1)
                {
                    ddlPayGroup.Items.Insert(0, new ListItem(string.Empty, string.Empty));
                    ddlPayGroup.SelectedValue = string.Empty;
                }
            }
            client.Close();
        }

        /// <summary>
        /// Puts the first column of the first returned row into lblLeaveScheme, or leaves it empty
        /// when no row comes back. btnGenerate_Click compares this label with hfOldLeaveScheme to
        /// decide whether leave entitlement must be recalculated.
        /// </summary>
        protected void GetLeaveSchemeByEmploymentAndPayGruoup()
        {
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            client.Open();

            var ak = GetAccessToken();
            lblLeaveScheme.Text = string.Empty;

            DataSet ds = client.GetLeaveSchemeByEmploymentType(ddlNewEmploymentType.SelectedValue, ddlWorkGroup.SelectedValue, ak);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                lblLeaveScheme.Text = ds.Tables[0].Rows[0][0].ToString().Trim();
            }

            client.Close();
        }

        /// <summary>
        /// The employee list is cleared only when both filters are empty; either filter alone is
        /// enough to query employees.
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

        /// <summary>
        /// Validates the progression date against the previous career record, then builds and saves
        /// the promotion record. After that it recalculates leave if the scheme changed and reloads
        /// the current data for display.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // Progression dates must fall on day 1 or day 16, the same half-month steps
            // monthDifference works in. A date on the 10th, for example, is rejected. Text that is
            // not a date makes Convert.ToDateTime throw.
            if (txtNewProgressionDate.Text != string.Empty && ( (Convert.ToDateTime(txtNewProgressionDate.Text).Day != 1 && Convert.ToDateTime(txtNewProgressionDate.Text).Day != 16)))
            {
                txtNewProgressionDate.Enabled = true;
                MsgBoxPayroll(Page, MessageIcon.Error, "Progression date must be 1st and 16th of the month.", false);
                return;
            }

            // The same date together with the same progression code as the latest record would
            // duplicate that record, so the save is refused.
            if (txtNewProgressionDate.Text != string.Empty && lblOldProgressionDate.Text != string.Empty)
            {
                if (Convert.ToDateTime(txtNewProgressionDate.Text) == Convert.ToDateTime(lblOldProgressionDate.Text) &&
                    lblOldProgressionCode.Text.Trim().ToUpper() == lblProgressionCode.Text.Trim().ToUpper())
                        {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid record is found in career progression," +
                   "<br>please contact HR Administrator for further assistance.", false);
                            return;
                        }
                    }

            if (txtNewProgressionDate.Text != string.Empty && lblOldProgressionDate.Text != string.Empty)
            {
                // After a FJOIN, FSTART, REINSTATE or REJOIN record the new date must be strictly
                // later. After any other code an equal date is accepted and only an earlier date
                // is refused.
                if (lblOldProgressionCode.Text.Trim() == "FJOIN" ||
                    lblOldProgressionCode.Text.Trim() == "FSTART" ||
                    lblOldProgressionCode.Text.Trim() == "REINSTATE" || 
                    lblOldProgressionCode.Text.Trim() == "REJOIN")
                {
                    if (Convert.ToDateTime(txtNewProgressionDate.Text) <= Convert.ToDateTime(lblOldProgressionDate.Text))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Invalid record is found in career progression," +
                                "<br>please contact HR Administrator for further assistance.", false);
                        return;
                    }
                }
                else
                {
                    if (Convert.ToDateTime(txtNewProgressionDate.Text) < Convert.ToDateTime(lblOldProgressionDate.Text))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Invalid record is found in career progression," +
                                "<br>please contact HR Administrator for further assistance.", false);
                        return;
                    }
                }
            }
            
           

            bool IsSaveSuccess = true;
            string empNo = string.Empty;
            BO.ReDesignationAndPromo rd = new BO.ReDesignationAndPromo();

            rd.PRO = lblProgressionCode.Text;
            rd.CST = lblNewCostCener.Text;
            rd.DIV = lblNewDivision.Text;
            rd.SEC = lblNewSection.Text;
            rd.OCU = ddlNewOccupation.SelectedValue;
            rd.NEW_EMP_TYPE = ddlNewEmploymentType.SelectedValue;
            // Convert.ToDecimal throws when txtNewWage is empty, so a wage must be present to
            // save. The computed wage and PB bonus below default to 0 when they are blank.
            rd.NEW_SAL = Convert.ToDecimal(txtNewWage.Text);
            rd.PRO_DATE = Convert.ToDateTime(txtNewProgressionDate.Text);
            // hfOldCareer holds the CAREERID from LoadCurrentData, which links this promotion to
            // the record it follows.
            rd.OLD_ID = Convert.ToInt32(hfOldCareer.Value);
            rd.EMP_TYPE = ddlEmploymentType.SelectedValue;

            // The employee number comes from the search box in mode "S" and from ddlEmployee
            // otherwise, the same rule LoadCurrentData uses.
            if (rdolistSearchBy.SelectedValue == "S")
                rd.EMP_NO = txtEmployeeIDSearch.Text;
            else
                rd.EMP_NO = ddlEmployee.SelectedValue;

            empNo = rd.EMP_NO;
            rd.PROMO_TYPE = "P"; //P identifies promotion

            rd.DEP = ddlDepartment.SelectedValue;
            rd.SCHEME = hfOldScheme.Value;
            rd.JOB = txtNewJobGrade.Text;
            // IsAWS and IsIncrement are hidden fields holding Y/N flags of the same form as IS_AWS
            // and IS_INCREMENT in BindNewInformation's result.
            rd.IS_AWS = IsAWS.Value;
            rd.IS_INCREMENT = IsIncrement.Value;

            #region Modified By/Date
            rd.MODIFY_BY = EPayrollSession.sUserId;
            // Converting to a short date string and back drops the time of day, which leaves
            // today's date at midnight.
            rd.MODIFY_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            rd.PERIOD.Value = LoginSession.Period;
            rd.PERIOD.sCycle = LoginSession.Cycle;
            #endregion

            rd.COMPUTE = txtComputedWage.Text == string.Empty ? 0 : Convert.ToDecimal(txtComputedWage.Text);
            // lblHireDate is filled by LoadCurrentData. An empty label makes Convert.ToDateTime
            // throw, so an employee must be loaded before saving.
            rd.HIRED_DATE = Convert.ToDateTime(lblHireDate.Text);

            rd.PB_BONUS = txtPbBonus.Text.Trim() == string.Empty ? 0 : Convert.ToDecimal(txtPbBonus.Text);
            rd.WORKGROUP = ddlWorkGroup.SelectedValue;
            rd.APP_GRADE = ddlAppraisalRating.SelectedValue;
            rd.CATEGORY = ddlCategory.SelectedValue;
            rd.OLD_OCU = lblOldOccuaption.Text;


            rd.Old_Leave_Scheme = hfOldLeaveScheme.Value;
            rd.New_Leave_Scheme = lblLeaveScheme.Text;

            #region Assign PayGroup
            // Only the SAEE type with FASST occupation uses ddlPayGroup2; every other combination
            // uses ddlPayGroup. Both values are compared trimmed and upper-cased.
            if (ddlNewEmploymentType.SelectedValue.Trim().ToUpper() == "SAEE" && ddlNewOccupation.SelectedValue.Trim().ToUpper() == "FASST")
                rd.Pay_Group = ddlPayGroup2.SelectedValue;
            else
                rd.Pay_Group = ddlPayGroup.SelectedValue;


            // IsChangedPayGroup is "T" when the chosen pay group differs from hfCurrentPayGroup,
            // ignoring case and surrounding spaces, and empty otherwise.
            if (rd.Pay_Group.Trim().ToUpper() != hfCurrentPayGroup.Value.Trim().ToUpper())
                rd.IsChangedPayGroup = "T";
            else
                rd.IsChangedPayGroup = string.Empty;

            #endregion

            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            // The save uses the database access token, while the list lookups use GetAccessToken.
            var ak = GetAccessTokenDB();

            try
            {
                // The promotion is saved first. The leave recalculation below runs only if this
                // call returns without throwing.
                client.TansferLORREVEX(rd, ak);

                // Leave is recalculated only when the old and new leave schemes differ, ignoring
                // case and surrounding spaces.
                if (hfOldLeaveScheme.Value.Trim().ToUpper() != lblLeaveScheme.Text.Trim().ToUpper())
                {
                    // When both session flags are set, the leave Compute method is called by
                    // reflection with company, employee and year. A null result raises no message;
                    // only an explicit false shows the warning.
                    if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                    {
                        object resultLeave = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[] { LoginSession.Company, empNo, LoginSession.Year });
                        if (resultLeave != null && !((bool)resultLeave))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Exit record save successful." +
                                "<br> Leave entitlement calculation NOT success.", false);
                        }
                    }
                    else
                    {
                        // Otherwise the built-in leave handler runs only when RuneLeave is
                        // non-blank. On failure its ErrMsg is appended to the message.
                        if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                        {
                            Engine.Leave.Leave_Handler le = new Engine.Leave.Leave_Handler();
                            bool isSuccess1 = le.EnterpriseCalculateEntitlement(empNo, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField);
                            if (isSuccess1 == false)
                            {
                                MsgBoxPayroll(Page, MessageIcon.Info, "Leave entitlement calculation NOT success." + "<br>" + le.ErrMsg, false);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The exception is rethrown, so the reload and the success message below run only
                // after a save that did not throw.
                IsSaveSuccess = false;
                throw;
            }

            if (IsSaveSuccess)
            {
                // IsSave true refreshes the grid and labels from the saved record but leaves the
                // CSS class of the progression date box unchanged.
                LoadCurrentData(true);
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadByEmpNo();
        }

        /// <summary>
        /// Rebinds the appraisal ratings, clears the form and loads the current record. When an
        /// employee is chosen by either route, it also fills the promotion types and enables the
        /// transfer panel. ResetControl runs after the rating rebind, which leaves an empty first
        /// item to select.
        /// </summary>
        void LoadByEmpNo()
        {
            LoadCodeAndBindDropDown(ddlAppraisalRating, "OVL");

            ResetControl();
            LoadCurrentData(false);

            if (ddlEmployee.SelectedValue != string.Empty || txtEmployeeIDSearch.Text != string.Empty)
            {
                LoadPromotionType();
                pnlTranfer.Enabled = true;
            }
            else
            {
                pnlTranfer.Enabled = false;
            }

            txtNewProgressionDate.Enabled = true;
        }

        /// <summary>
        /// Binds active codes of one category and always adds an empty first item. OCU and EDU
        /// codes are further limited by the new employment type or the new occupation through a
        /// mapping type. Display text comes from a DataColumn expression on the second and first
        /// columns, so the service must return the code first and the description second.
        /// </summary>
        void LoadCodeAndBindDropDown(DropDownList ddl, string CodeType)
        {
            var ak = GetAccessToken();
            BO.Code code = new BO.Code();
            code.Category.Code = CodeType;
            code.IsActive = 1;

            if (CodeType == "OCU")
            {
                code.MapFor = ddlNewEmploymentType.SelectedValue;
                code.MapType = "EMP_OCC";
            }

            if (CodeType == "EDU")
            {
                code.MapFor = ddlNewOccupation.SelectedValue;
                code.MapType = "OCU_EDU";
            }

            CodeService.CodeBALClient client = new CodeService.CodeBALClient();
            DataSet ds = client.LoadCodeandDescriptionbyCategoryandIsActive(code, ak);

            // Tables[0] is read without a check, so the service must return at least one table.
            DataTable dt = ds.Tables[0];

            if (dt.Rows.Count > 0)
            {
                // add the expression, attaching the col names available.
                System.Data.DataColumn newColumn = dt.Columns.Add("DESC_CODE");
                // For example, a row with code "ABC" and description "Alpha" shows as "Alpha
                // [ABC]", and the view is sorted by description ascending.
                newColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dt;
                ddl.DataBind();
            }

            // For OVL ratings any existing NONE item is removed and added again, so NONE always
            // sits after the bound codes.
            if (CodeType == "OVL")
            {
                ddl.Items.Remove(ddl.Items.FindByValue("NONE"));
                ddl.Items.Add(new ListItem("NONE", "NONE"));
            }


            // This empty first item is what callers select when they set the list to string.Empty.
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Binds the occupation (JOB), work group (WGP) or education (EDU) list for the new
        /// employment type through the wage header lookup. Job lookups send FreeVar "P" and work
        /// group lookups send it empty; work group lookups also drop the old job grade filter.
        /// Without a new type it clears ddlNewOccupation, whichever list was passed in.
        /// </summary>
        void LoadNewDropdown(DropDownList ddl, string codeType, string oldJobGrade)
        {

            if (ddlNewEmploymentType.SelectedValue == string.Empty)
            {
                ddlNewOccupation.Items.Clear();
            }
            else
            {
                var ak = GetAccessToken();
                BO.WageHeader wh = new BO.WageHeader();
                wh.CodeType = codeType;
                wh.OccuMap.Code = ddlNewEmploymentType.SelectedValue;
                wh.OccuMap.Code3 = oldJobGrade;
                wh.OccuMap.Code2 = lblOldOccuaption.Text;

                wh.FreeVar = "P";
                if (codeType == "WGP")
                {
                    wh.OccuMap.mapType = "ETT_WG";
                    wh.FreeVar = "";
                    wh.OccuMap.Code3 = "";
                }

                // For SATM to SAEE, job lookups send FreeVar "S" instead. The old type is read
                // from ddlEmploymentType and the new type from OccuMap.Code.
                if (ddlEmploymentType.SelectedValue == "SATM" && wh.OccuMap.Code == "SAEE" && codeType == "JOB")
                    wh.FreeVar = "S";

                if (codeType == "JOB")
                    wh.OccuMap.mapType = "ETT_OCU";

                if (codeType == "EDU")
                    wh.OccuMap.mapType = "OCU_EDU";

                CodeService.CodeBALClient client = new CodeService.CodeBALClient();
                // Tables[0] is read directly, so the service must return a table even when it has
                // no rows.
                DataTable dt = client.LoadCodeByEmptTypeAndCodeAndJobGradeDataSet(wh, ak).Tables[0];

                if (dt.Rows.Count > 0)
                {
                    // add the expression, attaching the col names available.
                    System.Data.DataColumn newColumn = dt.Columns.Add("DESC_CODE");
                    newColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                    ddl.DataSource = dt;
                    ddl.DataBind();
                }
                // The empty first item is inserted even when no rows were bound.
                ddl.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Fills the employment type and department filters and removes HRCA and HRIC, the same two
        /// types LoadCurrentData refuses. It then stores the builtin_aws_formula setup value in a
        /// hidden field.
        /// </summary>
        void LoadCodeAndBindDropDown()
        {
            LoadCodeAndBindDropDown(ddlEmploymentType, "ETT");
            LoadCodeAndBindDropDown(ddlDepartment, "DEP");

            if (ddlEmploymentType.Items.Count > 0)
            {
                if (ddlEmploymentType.Items.FindByValue("HRCA") != null)
                    ddlEmploymentType.Items.RemoveAt(ddlEmploymentType.Items.IndexOf(ddlEmploymentType.Items.FindByValue("HRCA")));

                if (ddlEmploymentType.Items.FindByValue("HRIC") != null)
                    ddlEmploymentType.Items.RemoveAt(ddlEmploymentType.Items.IndexOf(ddlEmploymentType.Items.FindByValue("HRIC")));
            }

            Core.BaseAdapter baseAdapter = new Core.BaseAdapter();
            builtInFormula.Value = baseAdapter.LoadSetupParam("builtin_aws_formula", "ePayroll");


        }

        /// <summary>
        /// Lists the employees matching the selected employment type and department for manual
        /// selection, with an empty first item. The search range runs from today to the last day of
        /// the session year: the 1st of December plus one month minus one day. A session year that
        /// is not numeric makes int.Parse throw.
        /// </summary>
        void EmployeeBind()
        {
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            var ak = GetAccessTokenDB();


            BO.FilterBy obj = new BO.FilterBy();
            List<BO.EmployeeNN> lstEmp = new List<BO.EmployeeNN>();

            obj.EmploymentType = ddlEmploymentType.SelectedValue;
            obj.Department = ddlDepartment.SelectedValue;
            obj.CustomMessage = "P_LORREVEX";

            BO.EmployeeSearchParam ParamObj = new BO.EmployeeSearchParam();
            ParamObj.Year = LoginSession.Year;

            ParamObj.StartDate = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            ParamObj.EndDate = new System.DateTime(int.Parse(ParamObj.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);
            ParamObj.XQuery = EPayrollSession.XQuery;
            ParamObj.UQuery = Adapters.EMSGlobal.UserQuery();
            lstEmp = client.GetEmpNoByEmploymentTypeAndDepartment(ParamObj, obj, ak);

            ddlEmployee.Items.Clear();
            ddlEmployee.DataSource = lstEmp;
            ddlEmployee.DataBind();

            ddlEmployee.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Formats a date string as a short date. An empty input, or the default date the code
        /// compares against, returns empty. Any other non-date text makes Convert.ToDateTime throw.
        /// </summary>
        public string GetDate(string date)
        {
            if (date == string.Empty) return "";
            else if (Convert.ToDateTime(date) == Convert.ToDateTime("1900-01-01")) return "";
            else
                return Convert.ToDateTime(date).ToShortDateString();
        }

        /// <summary>
        /// Loads the career record of the selected employee. The Tables[0] rows feed the grid, and
        /// row 0 also fills the old-assignment labels and hidden fields. Tables[1] gives the period
        /// and cycle that set the default new progression date. With IsSave false the date box's
        /// CSS class is reset; with true it is left alone.
        /// </summary>
        protected void LoadCurrentData(bool IsSave)
        {
            BO.FilterBy FilterByObj = new BO.FilterBy();
            if (rdolistSearchBy.SelectedValue == "S")
                FilterByObj.EmpNo = txtEmployeeIDSearch.Text;
            else
                FilterByObj.EmpNo = ddlEmployee.SelectedValue;

            EPayrollSession.SelectedEmpNo = FilterByObj.EmpNo;

            BO.AccessTokenDB AccessTokenDBObj = new BO.AccessTokenDB();
            AccessTokenDBObj.SqlServer = EPayrollSession.SqlServerName;
            AccessTokenDBObj.CompanyKey = LoginSession.Company;
            AccessTokenDBObj.User = EPayrollSession.Empno;
            AccessTokenDBObj.IsEncrypt = EPayrollSession.IsEncrypt;

            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            DataSet dsCurrentData = new DataSet();
            dsCurrentData = client.GetCaeerRecordByEmpNoLORREVEX(FilterByObj, AccessTokenDBObj);
            // Tables[0] is read here and Tables[1] further down, both without checks, so the
            // service must return both tables.
            DataTable dtCurrent = dsCurrentData.Tables[0];

            gvCurrentInfo.DataSource = dtCurrent;
            gvCurrentInfo.DataBind();

            string sEmpType = string.Empty;
            if (dtCurrent != null && dtCurrent.Rows.Count > 0)
            {
                ddlPayGroup.Items.Clear();

                sEmpType = dtCurrent.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim();
                // HRCA and HRIC employees stop here with a warning. The early return also skips
                // the increment date and the default progression date below.
                if (sEmpType == "HRCA" || sEmpType == "HRIC")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "No Re-Designation and Promotion for " + sEmpType, false);
                    return;
                }

                // Row 0 is treated as the current record. HIRED_DATE and PAY_EFFECTIVE_DATE must
                // convert to dates; a DBNull or non-date value makes Convert.ToDateTime throw.
                lblHireDate.Text = Convert.ToDateTime(dtCurrent.Rows[0]["HIRED_DATE"]).ToShortDateString();
                hfEducation.Value = dtCurrent.Rows[0]["EDUCATION_CODE"].ToString().Trim();
                hfOldCareer.Value = dtCurrent.Rows[0]["CAREERID"].ToString();
                hfOldOccu.Value = dtCurrent.Rows[0]["OCCUPATION"].ToString().Trim();
                lblOldOccuaption.Text = dtCurrent.Rows[0]["OCCUPATION"].ToString().Trim();
                lblOldTier.Text = dtCurrent.Rows[0]["TIER"].ToString().Trim();
                lblOldJobGrade.Text = dtCurrent.Rows[0]["JOBGRADE"].ToString().Trim();
                lblNewCostCener.Text = dtCurrent.Rows[0]["COST_CENTRE"].ToString().Trim();
                lblNewDivision.Text = dtCurrent.Rows[0]["DIVISION"].ToString().Trim();
                lblNewSection.Text = dtCurrent.Rows[0]["SECTION"].ToString().Trim();
                lblOldProgressionCode.Text = dtCurrent.Rows[0]["CODE"].ToString();
                lblOldProgressionDate.Text = Convert.ToDateTime(dtCurrent.Rows[0]["PAY_EFFECTIVE_DATE"]).ToShortDateString();
                lblOldEducation.Text = dtCurrent.Rows[0]["EDUCATION_CODE"].ToString();

                // In mode "S" the filters are not chosen by the user, so they are set from the
                // record. SelectedValue throws if that type or department is missing from its
                // list.
                if (rdolistSearchBy.SelectedValue == "S")
                {
                    ddlEmploymentType.SelectedValue = sEmpType;
                    ddlDepartment.SelectedValue = dtCurrent.Rows[0]["DEPARTMENT"].ToString().Trim();
                }
                hfOldEmpt.Value = ddlEmploymentType.SelectedValue;

                lblOldAppraisalGrade.Text = dtCurrent.Rows[0]["GRADE"].ToString().Trim();

                hfOldScheme.Value = dtCurrent.Rows[0]["SCHEME"].ToString().Trim();    
                hfWorkGroup.Value = dtCurrent.Rows[0]["WORKGROUP"].ToString().Trim();
                hfDepTier.Value = dtCurrent.Rows[0]["TIER"].ToString();
                hfOldSalary.Value = dtCurrent.Rows[0]["NEW_SALARY"].ToString();

                // Blank AWS dates stay blank; other values are converted and reformatted as short
                // dates.
                hfAwsBonus.Value = dtCurrent.Rows[0]["AWS_DATE"].ToString() != "" ? Convert.ToDateTime(dtCurrent.Rows[0]["AWS_DATE"]).ToShortDateString() : "";
                hfNexAwsBonus.Value = dtCurrent.Rows[0]["NEXT_AWS_DATE"].ToString() != "" ? Convert.ToDateTime(dtCurrent.Rows[0]["NEXT_AWS_DATE"]).ToShortDateString() : "";

                // Falls back to the empty item when the stored grade is not among the rating
                // codes.
                ddlAppraisalRating.SelectedValue = ddlAppraisalRating.Items.FindByValue(lblOldAppraisalGrade.Text) != null ? lblOldAppraisalGrade.Text : "";

                // Places an item with the employee name first in ddlEmployee; the item's value is
                // taken from the search box text.
                ddlEmployee.Items.Insert(0, new ListItem(dtCurrent.Rows[0]["EMP_NAME"].ToString().Trim(), txtEmployeeIDSearch.Text));

                hfOldPayGroup.Value = dtCurrent.Rows[0]["PAY_GROUP"].ToString().Trim();
                // The current pay group becomes the only item in the cleared ddlPayGroup until
                // GetPayGroupByEmployment rebinds the list. hfCurrentPayGroup keeps it for the
                // changed-pay-group test in btnGenerate_Click.
                ddlPayGroup.Items.Insert(0, new ListItem(hfOldPayGroup.Value, hfOldPayGroup.Value));
                hfCurrentPayGroup.Value = dtCurrent.Rows[0]["PAY_GROUP"].ToString().Trim();

                ddlCategory.Items.Clear();
                LoadCodeAndBindDropDown(ddlCategory, "CAT");
                string sCat = dtCurrent.Rows[0]["CATEGORY"].ToString().Trim();
                ddlCategory.SelectedValue = ddlCategory.Items.FindByValue(sCat) != null ? sCat : "";

                hfOldLeaveScheme.Value = dtCurrent.Rows[0]["LEAVE_SCHEME"].ToString().Trim();

    

            }

            // Picks the first row whose INCRE_REVIEW_DATE falls after year 1900. Until such a row
            // is found, row 0's hire date is stored, so the hire date remains when no usable
            // review date exists.
            for (int i = 0; i < dtCurrent.Rows.Count; i++)
            {
                string d = dtCurrent.Rows[i]["INCRE_REVIEW_DATE"].ToString().Trim();
                if (d != String.Empty && Convert.ToDateTime(d).Year > 1900)
                {
                    hfLastIncrementDate.Value = Convert.ToDateTime(d).ToShortDateString();
                    break;
                }
                hfLastIncrementDate.Value = Convert.ToDateTime(dtCurrent.Rows[0]["HIRED_DATE"]).ToShortDateString();
            }

            // The second table supplies the period and cycle. When it has no rows, the session
            // period and cycle are used.
            dtCurrent = dsCurrentData.Tables[1];
            sEmpType = ddlEmploymentType.SelectedValue.Trim();

            string sPeriod = LoginSession.Period;
            string sCycle = LoginSession.Cycle;
            DateTime sNewDate = DateTime.Now;

            if (dtCurrent != null && dtCurrent.Rows.Count > 0)
            {
                sPeriod = dtCurrent.Rows[0]["PERIOD"].ToString();
                sCycle = dtCurrent.Rows[0]["CYCLE"].ToString();
            }

            // SAEE, SATM, SAGA and cycle "M" default to the 1st of the period month; every other
            // case defaults to the 16th. The period is read as four year digits followed by two
            // month digits.
            if (sEmpType == "SAEE" || sEmpType == "SATM" || sEmpType == "SAGA" || sCycle == "M")
            {

                sNewDate = new DateTime(Convert.ToInt32(sPeriod.Substring(0, 4)), Convert.ToInt32(sPeriod.Substring(4, 2)), 1);
                txtNewProgressionDate.Text = new DateTime(sNewDate.Year, sNewDate.Month, 1).ToShortDateString();
                // Only the salaried types get the date-picker class and min/max hidden fields
                // covering the whole month. A 30-day month, for example, gives day 1 to day 30,
                // because the 1st plus one month minus one day is the last day.
                if (sEmpType == "SAEE" || sEmpType == "SATM" || sEmpType == "SAGA")
                {
                    hfMinDate.Value = new DateTime(sNewDate.Year, sNewDate.Month, 1).ToShortDateString();
                    hfMaxDate.Value = sNewDate.AddMonths(1).AddDays(-1).ToShortDateString();

                    if (!IsSave) txtNewProgressionDate.CssClass = "effective-date txtNumber epayroll_dt_picker";

                }
                else
                {
                    if (!IsSave) txtNewProgressionDate.CssClass = "effective-date txtNumber";

                }
            }
            else
            {
                if (!IsSave) txtNewProgressionDate.CssClass = "effective-date txtNumber";

                sNewDate = new DateTime(Convert.ToInt32(sPeriod.Substring(0, 4)), Convert.ToInt32(sPeriod.Substring(4, 2)), 1);
                txtNewProgressionDate.Text = new DateTime(sNewDate.Year, sNewDate.Month, 16).ToShortDateString();
            }
        }

        /// <summary>
        /// Result row returned by BindNewInformation. MIN_AMT and MAX_AMT are the new band,
        /// COMPUTED is the figure before clamping, and NEWSAL is the figure after clamping and
        /// overrides. IS_AWS and IS_INCREMENT are Y/N flags, and CalResult holds the trace text
        /// only when ShowResultButton is "1".
        /// </summary>
        public class MyObj
        {
            public MyObj() { }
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
            public string IS_INCREMENT { get; set; }
            public string CalResult { get; set; }
        }


        /// <summary>
        /// Computes a proposed salary in stages: backward-history check, month count, appraisal
        /// tier, a wage lookup for the base salary and the annual rate, then a prorated increment,
        /// unit conversion and promotion increment. It goes on with the optional built-in formula,
        /// rounding, the clamp to the new band, fixed overrides, AWS eligibility and PB. Every key
        /// read from param must exist, or the dictionary indexer throws. A StringBuilder records
        /// each step for CalResult.
        /// </summary>
        [WebMethod]
        public static List<MyObj> BindNewInformation(Dictionary<string, object> param)
        {
            DataTable dtSalaryBy = new DataTable();
            BO.WageHeader whObj = new BO.WageHeader();

            string CURRENT_OCCUPATION = param["OLD_OCCU"].ToString().Trim();
            string OLD_EMPLOYEE_TYPE = param["OLD_EMPTYPE"].ToString().Trim();
            string OLD_JOB_GRADE = param["OLD_JOBGRADE"].ToString().Trim();
            string OLD_ASSESSMENT_GRADE = param["OLD_GRADE"].ToString().Trim();
            string OLD_SCHEME = param["OLD_SCHEME"].ToString().Trim();
            decimal OLD_SALARY = Convert.ToDecimal(param["OLD_SAL"]);
            // A blank LAST_AWS becomes default(DateTime); further down it falls back to LAST_INC.
            DateTime LATEST_AWS = param["LAST_AWS"].ToString() != string.Empty ? Convert.ToDateTime(param["LAST_AWS"]) : default(DateTime);
            string NEW_EMP_TYPE = param["NEW_EMPT"].ToString();
            string NEW_OCCUPATION = param["NEW_OCCUP"].ToString().Trim();
            string NEW_JOB_GRADE = string.Empty;

            string EDUCATION_CODE = param["EDUCATION"].ToString();
            Core.BaseAdapter baseAdapter = new Core.BaseAdapter();
            // A missing setup value counts as empty, which skips the built-in formula step.
            string BUILT_IN_AWS_FORMULA = (baseAdapter.LoadSetupParam("builtin_aws_formula", "ePayroll") ?? string.Empty).Trim();

            DateTime HIRIED_DATE = Convert.ToDateTime(param["HIRIED_DATE"]);

            #region Get Min Salary (whObj.WAGE_TYPE = 1)
            // whObj.EmpNo is what GetPreviousHRRSalary receives. whObj is replaced by a fresh
            // WageHeader before the first wage lookup.
            whObj.EmpNo = param["EMP_NO"].ToString().Trim();
            whObj.SCHEME = param["SCHEME"].ToString().Trim();
            whObj.DEPARTMENT = param["DEPARTMENT"].ToString().Trim();
            whObj.WAGE_TYPE = 1;

            DateTime LAST_INC = Convert.ToDateTime(param["LAST_INC"]);
            DateTime EFFECTIVE_DATE = Convert.ToDateTime(param["EFF_DATE"]);

            string TierDept = param["DEPT_TIER"].ToString().Trim(); // get from department page
            string skipIncrement = param["SKIP_INCREMENT"].ToString().Trim();  // 1 mean skip , 0 mean not skip and add last wage increment amount

            string sAppraisalRate = string.Empty;
            string sAppraisalWageType = string.Empty;
            string AppraisalTier = string.Empty;

            decimal sMonthDiff = 0;
            decimal sMinSalary = 0;
            decimal sMaxSalary = 0;
            decimal sCalculatedWage = 0;
            decimal sComputedResult = 0;
            decimal sLastWage = 0;
            decimal sSubTotal = 0;
            decimal AppraisalPercent = 0;
            bool IsIncrement = false;

            StringBuilder sb = new StringBuilder();

            MyObj obj = new MyObj();
            List<MyObj> lstMyObj = new List<MyObj>();

            #endregion

            BO.AccessTokenDB ak = new BO.AccessTokenDB();
            ak.SqlServer = EPayrollSession.SqlServerName;
            ak.CompanyKey = LoginSession.Company;
            ak.User = EPayrollSession.Empno;
            ak.IsEncrypt = EPayrollSession.IsEncrypt;
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();

            #region For Backward Convert Section
            string IsHaveHrrtRecord = string.Empty;
            string mthDiffFrNewProToConversion = string.Empty;
            string hrrSalary = string.Empty;
            bool isBackward = false;
            bool expiredPromotion = false;

            string promoteTo = string.Empty;
            List<DateTime> lstLastSalaryIncrementDateComputing = new List<DateTime>();

            sb.Append("\r\n\r\nBackWard Scenario Checking\r\n-------------------------");
            // Backward scenarios are the listed old-to-new type pairs. For them
            // GetPreviousHRRSalary searches the career history for an earlier matching employment
            // and returns its salary and the rounded months since it; for MRPE to HRCO it also
            // returns the type to promote to.
            if (NEW_EMP_TYPE != string.Empty && OLD_EMPLOYEE_TYPE != string.Empty)
            {

                if ((OLD_EMPLOYEE_TYPE == "MRPE" || OLD_EMPLOYEE_TYPE == "MRRT") && NEW_EMP_TYPE == "HRRT" ||
                    (OLD_EMPLOYEE_TYPE == "MRPE" || OLD_EMPLOYEE_TYPE == "MRRT") && NEW_EMP_TYPE == "HRFM" ||
                    (OLD_EMPLOYEE_TYPE == "MRPE") && (NEW_EMP_TYPE == "HRNC") ||
                    (OLD_EMPLOYEE_TYPE == "HRCO") && (NEW_EMP_TYPE == "HRNC" || NEW_EMP_TYPE == "HRRT" || NEW_EMP_TYPE == "HRGE" || NEW_EMP_TYPE == "MRGE") ||
                    (OLD_EMPLOYEE_TYPE == "MRPE") && (NEW_EMP_TYPE == "MRGE") ||
                    (OLD_EMPLOYEE_TYPE == "MRPE" || OLD_EMPLOYEE_TYPE == "MRRT") && NEW_EMP_TYPE == "HRGE" ||
                    (OLD_EMPLOYEE_TYPE == "MRPE") && (NEW_EMP_TYPE == "MRRT") ||
                    (OLD_EMPLOYEE_TYPE == "MRRT") && (NEW_EMP_TYPE == "HRNC") ||
                    (OLD_EMPLOYEE_TYPE == "MRRT") && (NEW_EMP_TYPE == "MRGE") ||
                    (OLD_EMPLOYEE_TYPE == "MRPE") && (NEW_EMP_TYPE == "HRCO"))

                {
                    isBackward = true;
                    sb.Append("\r\nIs BackWard Scenario = YES");
                    GetPreviousHRRSalary(OLD_EMPLOYEE_TYPE, NEW_EMP_TYPE, CURRENT_OCCUPATION, NEW_OCCUPATION, OLD_JOB_GRADE, whObj.EmpNo, EFFECTIVE_DATE.ToString(), ref IsHaveHrrtRecord, ref mthDiffFrNewProToConversion, ref hrrSalary, ref lstLastSalaryIncrementDateComputing, ref promoteTo);

                    if (IsHaveHrrtRecord == "1")
                        sb.Append("\r\nBackward record found. ");
                    else
                        sb.Append("\r\nNo backward record found.");

                    if (IsHaveHrrtRecord == "1" && OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "HRCO" && !string.IsNullOrEmpty(promoteTo) && promoteTo != NEW_EMP_TYPE)
                        sb.Append("\r\nBackward " + promoteTo + " found instead of " + NEW_EMP_TYPE + ", use " + promoteTo + " to calculate new salary.");

                    // When there is no backward record but promotion dates were collected, the
                    // first date replaces LAST_INC. If more than 12 rounded months then separate
                    // it from the effective date, the promotion is expired, which later fixes the
                    // tier at 3.
                    if (IsHaveHrrtRecord != "1" && lstLastSalaryIncrementDateComputing.Count > 0)
                    {
                        LAST_INC = lstLastSalaryIncrementDateComputing[0];
                        expiredPromotion = Math.Round(monthDifference(LAST_INC, EFFECTIVE_DATE), 1) > Convert.ToDecimal(12);
                        sb.Append("\r\nNo backward record found, get last increment date from previous PROMOTED/REDESIGNATED/DEMOTED progression date.");
                        sb.Append("\r\nLast Increment Date: " + LAST_INC);
                    }
                }
                else
                {
                    sb.Append("\r\nIs BackWard Scenario = NO");
                }
            }

            // Empty strings from GetPreviousHRRSalary become 0. fixedProgression is "1" only when
            // a backward record survived the REJOIN check.
            decimal sBackHrrSalary = !string.IsNullOrEmpty(hrrSalary) ? Convert.ToDecimal(hrrSalary) : 0; //HRR Salary  
            string fixedProgression = IsHaveHrrtRecord;

            decimal convertMth = !string.IsNullOrEmpty(mthDiffFrNewProToConversion) ? Convert.ToDecimal(mthDiffFrNewProToConversion) : 0; //Get Diff Convert Month
            // Converted months are capped at 60, so 75.5 becomes 60. Anything above 12 marks the
            // promotion as expired.
            if (convertMth > Convert.ToDecimal(60))
                convertMth = Convert.ToDecimal(60);

            if (convertMth > Convert.ToDecimal(12))
            {
                expiredPromotion = true;
            }


            if (sBackHrrSalary > 0)
            {
                sb.Append("\r\nBack Ward Checking\r\n-----------------");
                sb.Append("\r\nBack Ward Salary: " + sBackHrrSalary);
                sb.Append("\r\nNumber of Backward Converted Month:" + convertMth + "(Capped: 5 years (60 months)\r\n------------------------------\r\n");
            }

            #endregion

            string sFromPeriod = string.Empty;
            string sToPeriod = string.Empty;


            // The bonus period starts at the last AWS date, else the last increment date, else the
            // hire date. It is written as the year followed by a zero-padded month, so month 4
            // ends in "04".
            if (LATEST_AWS == default(DateTime))
                LATEST_AWS = LAST_INC;


            if (LATEST_AWS == default(DateTime))
                sFromPeriod = HIRIED_DATE.Year.ToString() + HIRIED_DATE.Month.ToString().PadLeft(2, '0');
            else
                sFromPeriod = LATEST_AWS.Year.ToString() + LATEST_AWS.Month.ToString().PadLeft(2, '0');

            sToPeriod = EFFECTIVE_DATE.Year.ToString() + EFFECTIVE_DATE.Month.ToString().PadLeft(2, '0');

            // Counts whole calendar months from hire to the effective date, ignoring days. Only
            // the AWS rule for HRRT to MRRT or MRGE reads it, where fewer than 3 months blocks
            // eligibility.
            int mthToEffectiveDate = ((EFFECTIVE_DATE.Year - HIRIED_DATE.Year) * 12) + EFFECTIVE_DATE.Month - HIRIED_DATE.Month;

            sb.Append("\r\nEmp No:" + whObj.EmpNo);
            sb.Append("\r\nHired Date:" + HIRIED_DATE);
            sb.Append("\r\nLAST AWS DATE:" + LATEST_AWS);
            sb.Append("\r\nPeriod From:" + sFromPeriod);
            sb.Append("\r\nPeriod To:" + sToPeriod);

            // For MRPE to HRCO and for MRRT to HRFM or HRNC without a backward record, months
            // count from the hire date and are capped at 60. Every other case counts from the last
            // increment and is capped at 12, except MRRT to HRGE or MRGE. Values are rounded to
            // one decimal, so 5.516 becomes 5.5.
            if ((OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "HRCO" || OLD_EMPLOYEE_TYPE == "MRRT" && (NEW_EMP_TYPE == "HRFM" || NEW_EMP_TYPE == "HRNC")) && fixedProgression == string.Empty)
            {
                sMonthDiff = Math.Round(monthDifference(EFFECTIVE_DATE, HIRIED_DATE), 1); //Month different from hired date to current effective date
                sb.Append("\r\nMonth Different: Non-Backward Conversion Calculation for " + OLD_EMPLOYEE_TYPE + " to " + NEW_EMP_TYPE + " (Hired Date to current effective Date): " + sMonthDiff);
                sb.Append("\r\nIf month different from Hired Date to current effective date is more than 60? It set to 60.");
                if (sMonthDiff > Convert.ToDecimal(60))
                    sMonthDiff = Convert.ToDecimal(60);
            }
            else
            {
                sMonthDiff = Math.Round(monthDifference(LAST_INC, EFFECTIVE_DATE), 1); //Month different

                sb.Append("\r\nMonth different:" + sMonthDiff);

                if (!(OLD_EMPLOYEE_TYPE == "MRRT" && (NEW_EMP_TYPE == "HRGE" || NEW_EMP_TYPE == "MRGE")))
                {
                    sb.Append("\r\nIf month different is more than 12? It set to 12.");
                    if (sMonthDiff > Convert.ToDecimal(12))
                        sMonthDiff = Convert.ToDecimal(12);

                }
            }

            // Only the paths with the 60-month cap or with no cap can exceed 12 here, and
            // exceeding it marks the promotion as expired.
            if (sMonthDiff > Convert.ToDecimal(12))
            {
                expiredPromotion = true;
            }

            // The grade needs more than five characters. Its first two give the rate; "SI" is read
            // as "SR" with the wage type at index 4, and other rates take the wage type at index
            // 3. For example "SP-MID" gives rate SP and wage type MID. Shorter grades leave both
            // empty, so the rate and percentage lookups below give 0.
            if (OLD_ASSESSMENT_GRADE != string.Empty && OLD_ASSESSMENT_GRADE.Length > 5)
            {
                if (OLD_ASSESSMENT_GRADE.ToLower() == "none")
                {
                    sAppraisalRate = "";
                    sAppraisalWageType = "0";
                }
                else
                {
                    sAppraisalRate = OLD_ASSESSMENT_GRADE.Substring(0, 2);
                    if (sAppraisalRate == "SI")
                    {
                        sAppraisalRate = "SR";
                        sAppraisalWageType = OLD_ASSESSMENT_GRADE.Substring(4, 3);
                    }
                    else
                        sAppraisalWageType = OLD_ASSESSMENT_GRADE.Substring(3, 3);
                }
            }

            sb.Append("\r\nAppraisal Rate:" + sAppraisalRate);

            // Rates map to tiers UA 1, SR 2, SP 3 and EP 4; any other rate leaves the tier empty.
            if (sAppraisalRate == "UA")
            {
                AppraisalTier = "1";
            }

            if (sAppraisalRate == "SR")
            {
                AppraisalTier = "2";
            }

            if (sAppraisalRate == "SP")
            {
                AppraisalTier = "3";
            }

            if (sAppraisalRate == "EP")
            {
                AppraisalTier = "4";
            }

            sb.Append("\r\nAppraisal Tier:" + AppraisalTier);

            // An expired promotion overrides the rating with tier 3, the SP tier.
            if (expiredPromotion)
            {
                AppraisalTier = "3";
                sb.Append("\r\nAppraisal Tier fixed at SP Rate for more than 1 year of backward promotion: " + AppraisalTier);
            }
            // The first wage lookup is keyed on the old assignment. SAEE and SATM match on
            // education and drop the job grade; all other types match on job grade and drop
            // education.
            whObj = new BO.WageHeader();
            whObj.TIER = AppraisalTier;
            whObj.SCHEME = OLD_SCHEME;
            whObj.EMPLOYMENT_TYPE = OLD_EMPLOYEE_TYPE;
            whObj.OCCUPATION_CODE = CURRENT_OCCUPATION;
            whObj.JOB_GRADE = OLD_JOB_GRADE;
            whObj.EDUCATION_CODE = EDUCATION_CODE;

            if (OLD_EMPLOYEE_TYPE == "SAEE" || OLD_EMPLOYEE_TYPE == "SATM")
                whObj.JOB_GRADE = string.Empty;
            else
                whObj.EDUCATION_CODE = string.Empty;

            sb.Append("\r\nOld Scheme:" + OLD_SCHEME);
            sb.Append("\r\nOld Employment:" + OLD_EMPLOYEE_TYPE);
            sb.Append("\r\nOld Occupation:" + CURRENT_OCCUPATION);
            sb.Append("\r\nOld JobGrade:" + OLD_JOB_GRADE);
            sb.Append("\r\nNew Employment:" + NEW_EMP_TYPE);
            sb.Append("\r\nEducation:" + EDUCATION_CODE);

            // WAGE_TYPE is 2 for SAEE and SAGA and 3 for every other type. The row with this type
            // and the appraisal tier supplies fAppWage below.
            if (whObj.EMPLOYMENT_TYPE == "SAEE" || whObj.EMPLOYMENT_TYPE == "SAGA")
                whObj.WAGE_TYPE = 2;
            else
                whObj.WAGE_TYPE = 3; // Appraisal Wage

            sb.Append("\r\nWage Type:" + whObj.WAGE_TYPE);

            // OccuMap carries the new occupation and new type, from which the service returns the
            // new job grade in the second table.
            whObj.OccuMap.mapType = "ETT_OCU";
            whObj.OccuMap.Code = NEW_OCCUPATION;
            whObj.OccuMap.Code2 = NEW_EMP_TYPE;
            sb.Append("\r\nMap Type: ETT_OCU");
            sb.Append("\r\nNew Occupation: " + NEW_OCCUPATION);
            sb.Append("\r\nNew Employment:" + NEW_EMP_TYPE);


            // MRRT moving to hourly types is looked up with the department tier and the new type.
            // For HRNC the old occupation is kept and matched through CheckValidOccupation; HRFM
            // is looked up as HRRT CREW.
            if ((OLD_EMPLOYEE_TYPE == "MRRT") && (NEW_EMP_TYPE == "HRRT" || NEW_EMP_TYPE == "HRNC" || NEW_EMP_TYPE == "HRGE" || NEW_EMP_TYPE == "HRFM"))
            {
                whObj.TIER = TierDept;
                whObj.SCHEME = OLD_SCHEME;
                whObj.OCCUPATION_CODE = NEW_OCCUPATION;
                whObj.EMPLOYMENT_TYPE = NEW_EMP_TYPE;

                if (OLD_EMPLOYEE_TYPE == "MRRT" && NEW_EMP_TYPE == "HRNC")
                {
                    whObj.OCCUPATION_CODE = CURRENT_OCCUPATION;
                    string trimOccuCode = CheckValidOccupation(NEW_EMP_TYPE + "," + whObj.SCHEME, whObj.OCCUPATION_CODE);
                    if (trimOccuCode == string.Empty)
                        sb.Append("\r\nOccupation not found (old occupation trim first 2 character).(" + whObj.OCCUPATION_CODE + ")");
                    else
                        whObj.OCCUPATION_CODE = trimOccuCode;

                }

                if (OLD_EMPLOYEE_TYPE == "MRRT" && NEW_EMP_TYPE == "HRFM")
                {
                    whObj.EMPLOYMENT_TYPE = "HRRT";
                    whObj.OCCUPATION_CODE = "CREW";
                }

                sb.Append("\r\nGet Min Salary and Salary Increment from New Employment Type (" + whObj.EMPLOYMENT_TYPE + ") & Old Occupation (" + whObj.OCCUPATION_CODE + ")");
                sb.Append("\r\nGet Min of New Employment Type (" + whObj.EMPLOYMENT_TYPE + ")");
            }
            else
            {
                // MRPE or HRCO moving to HRNC or HRRT use the new type with the old occupation.
                // For MRPE the first two characters are dropped, so "XXCREW" becomes "CREW".
                if (((OLD_EMPLOYEE_TYPE == "MRPE") && (NEW_EMP_TYPE == "HRNC" || NEW_EMP_TYPE == "HRRT")) ||
                    (OLD_EMPLOYEE_TYPE == "HRCO" && (NEW_EMP_TYPE == "HRRT" || NEW_EMP_TYPE == "HRNC")))
                {
                    whObj.EMPLOYMENT_TYPE = NEW_EMP_TYPE;
                    whObj.OCCUPATION_CODE = OLD_EMPLOYEE_TYPE == "MRPE" ? CURRENT_OCCUPATION.Substring(2, CURRENT_OCCUPATION.Length - 2) : CURRENT_OCCUPATION;
                    sb.Append("\r\nGet Min Salary and Salary Increment from New Employment Type (" + whObj.EMPLOYMENT_TYPE + ") & Old Occupation (" + whObj.OCCUPATION_CODE + ")");

                }
                else
                {
                    // HRCO to HRGE or MRGE, and MRPE to HRGE or MRGE, look up HRRT rates for the
                    // old occupation; MRPE again has its first two characters removed.
                    if ((OLD_EMPLOYEE_TYPE == "HRCO" && (NEW_EMP_TYPE == "HRGE" || NEW_EMP_TYPE == "MRGE")) ||
                        (OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "MRGE") ||
                        (OLD_EMPLOYEE_TYPE == "MRPE") && (NEW_EMP_TYPE == "HRGE"))
                    {
                        whObj.EMPLOYMENT_TYPE = "HRRT";
                        whObj.OCCUPATION_CODE = OLD_EMPLOYEE_TYPE == "MRPE" ? CURRENT_OCCUPATION.Substring(2, CURRENT_OCCUPATION.Length - 2) : CURRENT_OCCUPATION;
                        sb.Append("\r\nGet Min Salary and Salary Increment from New Employment Type (" + whObj.EMPLOYMENT_TYPE + ") & Old Occupation (" + whObj.OCCUPATION_CODE + ")");
                    }
                    else
                    {
                        // MRPE to HRCO uses the backward promoteTo type with the new occupation
                        // when a backward record exists; otherwise it uses HRRT with CREW.
                        if (OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "HRCO")
                        {
                            if (fixedProgression == "1" && !string.IsNullOrEmpty(promoteTo))
                            {
                                whObj.OCCUPATION_CODE = NEW_OCCUPATION;
                                whObj.EMPLOYMENT_TYPE = promoteTo;
                            }
                            else
                            {
                                whObj.OCCUPATION_CODE = "CREW";
                                whObj.EMPLOYMENT_TYPE = "HRRT";
                            }
                        }
                        else if ((OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "MRRT"))
                        {
                            // MRPE to MRRT keeps the new type. Without a backward record the old
                            // occupation is swapped for its CheckValidOccupation match, which also
                            // updates CURRENT_OCCUPATION for the later trace lines.
                            whObj.OCCUPATION_CODE = CURRENT_OCCUPATION;

                            if (IsHaveHrrtRecord == "")
                            {
                                whObj.OCCUPATION_CODE = CURRENT_OCCUPATION;

                                string trimOccuCode = CheckValidOccupation(NEW_EMP_TYPE + "," + whObj.SCHEME, whObj.OCCUPATION_CODE);

                                if (trimOccuCode == string.Empty)
                                    sb.Append("\r\nOccupation not found (old occupation trim first 2 character).(" + whObj.OCCUPATION_CODE + ")");
                                else
                                {
                                    whObj.OCCUPATION_CODE = trimOccuCode;
                                    CURRENT_OCCUPATION = trimOccuCode;
                                }
                            }

                            whObj.EMPLOYMENT_TYPE = NEW_EMP_TYPE;

                            sb.Append("\r\nEmployment Type New:" + NEW_EMP_TYPE + ", Occupation Old: " + CURRENT_OCCUPATION);
                        }
                    }
                }
            }

            // The service returns wage rows in Tables[0] and the new job grade in Tables[1]; both
            // are read without checking the table count.
            DataSet ds = client.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, ak);
            dtSalaryBy = ds.Tables[0];

            DataTable dtgrade = ds.Tables[1];
            if (dtgrade != null && dtgrade.Rows.Count > 0)
            {
                obj.JOB_GRADE = dtgrade.Rows[0]["CODE"].ToString().Trim();
                NEW_JOB_GRADE = obj.JOB_GRADE;
            }
            sb.Append("\r\nNew Job Grade:" + NEW_JOB_GRADE);

            // fAppWage is the MIN, MID or MAX amount of the first row that matches the wage type
            // and appraisal tier. The column is chosen by the wage type parsed from the grade. No
            // row, or a wage type other than those three, leaves it at 0.
            var lastWage = dtSalaryBy.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == whObj.WAGE_TYPE.ToString() && x["TIER"].ToString().Trim() == AppraisalTier);
            decimal fAppWage = 0;
            if (lastWage == null)
                sLastWage = 0;
            else
            {
                if (sAppraisalWageType == "MIN")
                {
                    fAppWage = Convert.ToDecimal(lastWage["MIN_AMT"]);
                }
                if (sAppraisalWageType == "MID")
                {
                    fAppWage = Convert.ToDecimal(lastWage["MID_AMT"]);
                }
                if (sAppraisalWageType == "MAX")
                {
                    fAppWage = Convert.ToDecimal(lastWage["MAX_AMT"]);
                }
            }


            #region Get Min Salary of the department tier
            // The WAGE_TYPE 1 row for the department tier gives the band of the looked-up
            // assignment. Its minimum is the floor for several transitions below, and a missing
            // row leaves both limits at 0.
            var varMinSalaryOfOldEmploymentType = dtSalaryBy.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == "1" && x["TIER"].ToString().Trim() == TierDept);
            decimal sMinSalaryOfOldEmploymentType = 0;
            decimal sMaxSalaryOfOldEmploymentType = 0;
            if (varMinSalaryOfOldEmploymentType == null)
            {
                sMinSalaryOfOldEmploymentType = 0;
                sMaxSalaryOfOldEmploymentType = 0;
            }

            if (varMinSalaryOfOldEmploymentType != null)
            {
                sMinSalaryOfOldEmploymentType = Convert.ToDecimal(varMinSalaryOfOldEmploymentType["MIN_AMT"]);
                sMaxSalaryOfOldEmploymentType = Convert.ToDecimal(varMinSalaryOfOldEmploymentType["MAX_AMT"]);

                sb.Append("\r\nMin Salary to compare with backward salary:" + sMinSalaryOfOldEmploymentType);
            }
            #endregion


            decimal sAppWage = 0;
            // MRPE or HRCO moving to HRNC or HRRT restart from that minimum instead of the current
            // salary, but only when a band row was found.
            if ((OLD_EMPLOYEE_TYPE == "MRPE" && (NEW_EMP_TYPE == "HRNC" || NEW_EMP_TYPE == "HRRT")) ||
                OLD_EMPLOYEE_TYPE == "HRCO" && (NEW_EMP_TYPE == "HRRT" || NEW_EMP_TYPE == "HRNC"))
            {
                if (varMinSalaryOfOldEmploymentType != null)
                {
                    OLD_SALARY = sMinSalaryOfOldEmploymentType;
                }
            }

            // MRRT moving to HRNC, HRGE or HRFM starts from the backward salary when one exists,
            // otherwise from the band minimum.
            if ((OLD_EMPLOYEE_TYPE == "MRRT") && (NEW_EMP_TYPE == "HRNC" || NEW_EMP_TYPE == "HRGE" || NEW_EMP_TYPE == "HRFM"))
            {
                if (IsHaveHrrtRecord == "1")
                {
                    sb.Append("\r\nBackward found. Old employment salary:" + sBackHrrSalary);
                    OLD_SALARY = sBackHrrSalary;

                }
                else
                {
                    sb.Append("\r\nNo Backward found. Min Salary of new occupation:" + sMinSalaryOfOldEmploymentType);
                    OLD_SALARY = sMinSalaryOfOldEmploymentType;
                }
            }
            else if (fixedProgression == string.Empty && isBackward &&
                (OLD_EMPLOYEE_TYPE == "HRCO" && (NEW_EMP_TYPE == "HRGE" || NEW_EMP_TYPE == "MRGE")
                || OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "MRGE"
                || OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "HRGE"
                || OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "HRCO"
                || OLD_EMPLOYEE_TYPE == "MRRT" && NEW_EMP_TYPE == "HRRT"
                || OLD_EMPLOYEE_TYPE == "MRRT" && NEW_EMP_TYPE == "TNFM"))
            {
                // The listed backward pairs without a surviving backward record start from the
                // band minimum, or from 0 when no band row was found.
                if (varMinSalaryOfOldEmploymentType == null)
                    sAppWage = 0;
                else
                    sAppWage = Convert.ToDecimal(varMinSalaryOfOldEmploymentType["MIN_AMT"]);

                OLD_SALARY = sAppWage;
                sb.Append("\r\n" + OLD_EMPLOYEE_TYPE + " to " + NEW_EMP_TYPE + " without backward employment found, use Min HRRT Salary Amount to compute new salary (" + sAppWage + ") ");
            }


            sb.Append("\r\nAppraisal Rate:" + sAppraisalWageType);
            sb.Append("\r\nAppraisal Wage:" + fAppWage);
            #region Get Min Salary

            // Between salaried types fAppWage is a percentage of the old salary, so 2000 at 5
            // becomes 100.
            if ((OLD_EMPLOYEE_TYPE == "SAEE" || OLD_EMPLOYEE_TYPE == "SAGA") && (NEW_EMP_TYPE == "SAEE" || NEW_EMP_TYPE == "SAGA"))
            {
                sb.Append("\r\nSalaried to Salaried");
                sb.Append("\r\nLast Sal(" + OLD_SALARY + ") * Appwage(" + fAppWage + ") / 100");
                fAppWage = OLD_SALARY * (fAppWage / 100.0m);
            }

            // MRPE to MRRT without a backward record restarts from the band minimum.
            if (OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "MRRT")
            {
                if (IsHaveHrrtRecord == "")
                {
                    OLD_SALARY = sMinSalaryOfOldEmploymentType;
                    sb.Append("\r\nPromotion (non backward) from  MRPE to MRRT, direct raise to MIN salary of NEW Employment Type & New Occupation:" + sMinSalaryOfOldEmploymentType);
                }
            }

            #region Get Last Wage Increment

            // Without a backward record, non-salaried types add a prorated increment: fAppWage
            // times months divided by 12, rounded to 2 places. For example 0.60 over 6 months
            // gives 0.30. A skip setting of "1" makes it 0.
            if (fixedProgression != "1")
            {
                if (!(OLD_EMPLOYEE_TYPE == "SAEE" || OLD_EMPLOYEE_TYPE == "SATM" || OLD_EMPLOYEE_TYPE == "SAGA"))
                {
                    sb.Append("\r\nIs not salaried.");
                    sLastWage = Convert.ToDecimal(Core.EPayrollBasePage.FltRound(Convert.ToDouble(
                        (fAppWage) * (sMonthDiff / 12.0m)
                        ), 2));

                    if (skipIncrement == "1")
                    {
                        sLastWage = 0;
                        sb.Append("\r\nLast Wage Increment Amount: 0; Skip increment amount setting 1 in Parameter setup.");
                    }

                    sSubTotal = OLD_SALARY + sLastWage;
                    sb.Append("\r\nLast Wage Increment:" + (sLastWage));
                    sb.Append("\r\nSub Total:" + sSubTotal + "(Last Salary + Last Wage Incrment)");
                }
            }
            #endregion
            #endregion

            if (fixedProgression != "1")
                sb.Append("\r\nLast Increment Amount (AppWage * (Month Diff /12): " + sLastWage);

            // With a backward record the increment is prorated over the converted months instead,
            // and the starting salary is chosen. The GE cases take sAppWage when the backward
            // salary is below it, and MRRT to HRRT or HRGE takes the backward salary. Every other
            // case takes the larger of the backward salary and the band minimum.
            if (fixedProgression == "1")
            {
                sLastWage = Convert.ToDecimal(Core.EPayrollBasePage.FltRound(
                                         Convert.ToDouble((fAppWage) * (convertMth / 12.0m))
                                        , 2));

                if (skipIncrement == "1")
                {
                    sLastWage = 0;
                    sb.Append("\r\nLast Wage Increment Amount: 0; Skip increment amount setting 1 in Parameter setup.");
                }

                if ((OLD_EMPLOYEE_TYPE == "HRCO" && (NEW_EMP_TYPE == "HRGE" || NEW_EMP_TYPE == "MRGE") ||
                    OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "MRGE" ||
                    (OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "HRGE")) &&
                    sBackHrrSalary < sAppWage)
                {
                    OLD_SALARY = sAppWage;
                    sb.Append("\r\nLast Backward Salary was lesser than min HRRT salary, take Min HRRT Salary ($" + sAppWage + ") to calculate new salary.");
                }
                else if (OLD_EMPLOYEE_TYPE == "MRRT" && (NEW_EMP_TYPE == "HRRT" || NEW_EMP_TYPE == "HRGE"))
                {
                    OLD_SALARY = sBackHrrSalary;
                    sMinSalaryOfOldEmploymentType = sBackHrrSalary;
                    sb.Append("\r\n" + OLD_EMPLOYEE_TYPE + " to " + NEW_EMP_TYPE + " backward employment found, use employment Salary Amount to compute new salary (" + sBackHrrSalary + ") ");
                }
                else if (sBackHrrSalary < sMinSalaryOfOldEmploymentType)
                {
                    OLD_SALARY = sMinSalaryOfOldEmploymentType;
                    sb.Append("\r\nLast backward salary was lesser than min salary, take Min Salary from Employment Type (" + whObj.EMPLOYMENT_TYPE + ") & Occupation (" + whObj.OCCUPATION_CODE + ")");
                }
                else
                {
                    OLD_SALARY = sBackHrrSalary;
                }

                sSubTotal = OLD_SALARY + sLastWage;
                sb.Append("\r\nLast Increment Amount (Back Ward): Appwage * Number of Converted Month /12: " + sLastWage);
                sb.Append("\r\nSubtotal (Last Salary + Prorated AI) : " + sSubTotal);
            }

            // Between salaried types the percentage amount is prorated by months, and the subtotal
            // is rounded up to a whole unit, so 2150.20 becomes 2151.
            if ((OLD_EMPLOYEE_TYPE == "SAEE" || OLD_EMPLOYEE_TYPE == "SAGA") && (NEW_EMP_TYPE == "SAEE" || NEW_EMP_TYPE == "SAGA"))
            {
                sb.Append("\r\nSalaried Employee");
                sLastWage = Convert.ToDecimal(Core.EPayrollBasePage.FltRound(Convert.ToDouble((fAppWage) * (sMonthDiff / 12.0m)), 2));

                if (skipIncrement == "1")
                {
                    sLastWage = 0;
                    sb.Append("\r\nLast Wage Increment Amount: 0; Skip increment amount setting 1 in Parameter setup.");
                }

                sSubTotal = OLD_SALARY + sLastWage;
                sSubTotal = Math.Ceiling(sSubTotal);
                sb.Append("\r\nLast Wage Increment:" + (sLastWage));
                sb.Append("\r\nSub Total:" + sSubTotal + "(Last Salary + Last Wage Incrment)");
            }
            else if ((OLD_EMPLOYEE_TYPE == "HRCO" || OLD_EMPLOYEE_TYPE == "HRRT" || OLD_EMPLOYEE_TYPE == "HRNC") && (NEW_EMP_TYPE == "MRPO" || NEW_EMP_TYPE == "MRPE" || NEW_EMP_TYPE == "MRGE"))
            {
                // Hourly types moving to MRPO, MRPE or MRGE are converted to a monthly figure with
                // 2288 / 12 and rounded up. For example 10.00 gives 1906.67, which becomes 1907.
                sb.Append("\r\nHoulry to Monthly");
                sSubTotal = sSubTotal * Convert.ToDecimal(2288) / Convert.ToDecimal(12);
                sSubTotal = Math.Ceiling(sSubTotal);

                sb.Append("\r\n" + OLD_EMPLOYEE_TYPE + " to " + NEW_EMP_TYPE + " , Sub Total =  subTotal * 2288 / 12: " + sSubTotal);

            }
            else if (OLD_EMPLOYEE_TYPE == "HRNC" && NEW_EMP_TYPE == "MRGE")
            {
                sSubTotal *= Convert.ToDecimal(190);
                sSubTotal = Math.Ceiling(sSubTotal);
                sb.Append("\r\n" + OLD_EMPLOYEE_TYPE + " to " + NEW_EMP_TYPE + ", Sub Total = Sub Total * 190: " + sSubTotal);
            }
            else if ((OLD_EMPLOYEE_TYPE == "HRCO" || OLD_EMPLOYEE_TYPE == "MRPE") && NEW_EMP_TYPE == "MRGE")
            {
                // MRPE to MRGE is multiplied by 190 and rounded up, so 12.50 gives 2375.
                sSubTotal *= Convert.ToDecimal(190);
                sSubTotal = Math.Ceiling(sSubTotal);
                sb.Append("\r\n" + OLD_EMPLOYEE_TYPE + " to " + NEW_EMP_TYPE + " , Sub Total = Sub Total * 190: " + sSubTotal);
            }
            else if (OLD_EMPLOYEE_TYPE == "SATM" && (NEW_EMP_TYPE == "SAEE" || NEW_EMP_TYPE == "SAGA"))
            {
                sb.Append("\r\nSalaried to Salaried");
                // SATM to SAEE or SAGA adds fAppWage directly to the old salary, with no
                // proration.
                sSubTotal = OLD_SALARY + fAppWage;
                sb.Append("\r\nSub Total:" + sSubTotal + "(Last Salary + App Wage");
            }


            #region Get Performance Rating
            // AppraisalPercent comes from the WAGE_TYPE 2 row for the appraisal tier, with the
            // same MIN/MID/MAX column choice. A missing row gives 0.
            var AppraisalRate = dtSalaryBy.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == "2" && x["TIER"].ToString().Trim() == AppraisalTier);
            if (AppraisalRate == null)
            {
                AppraisalPercent = 0;
            }
            else
            {
                if (sAppraisalWageType == "MIN")
                {
                    AppraisalPercent = Convert.ToDecimal(AppraisalRate["MIN_AMT"]);
                }
                if (sAppraisalWageType == "MID")
                {
                    AppraisalPercent = Convert.ToDecimal(AppraisalRate["MID_AMT"]);
                }
                if (sAppraisalWageType == "MAX")
                {
                    AppraisalPercent = Convert.ToDecimal(AppraisalRate["MAX_AMT"]);
                }
            }
            sb.Append("\r\nPerformance Rating: " + AppraisalPercent);
            sb.Append("\r\nCalculated Wage:" + sSubTotal);
            #endregion

            #region Get Calculated Wage (Sub Total + Increment)

            // SATM and salaried-to-salaried pairs keep the subtotal unchanged. HRRT moving to
            // monthly types keeps it too but still sets the increment flag. Every other pair adds
            // subtotal times the percentage over 100, so 2000 at 3 adds 60.
            if (OLD_EMPLOYEE_TYPE == "SATM" && (NEW_EMP_TYPE == "SAEE" || NEW_EMP_TYPE == "SAGA"))
                sCalculatedWage = sSubTotal;
            else if (OLD_EMPLOYEE_TYPE == "HRRT" && (NEW_EMP_TYPE == "MRRT" || NEW_EMP_TYPE == "MRPO" || NEW_EMP_TYPE == "MRPE" || NEW_EMP_TYPE == "MRGE"))
            {
                sCalculatedWage = sSubTotal;
                IsIncrement = true;
            }
            else if (OLD_EMPLOYEE_TYPE == "SATM" && (NEW_EMP_TYPE == "SAEE" || NEW_EMP_TYPE == "SAGA"))
                sCalculatedWage = sSubTotal;
            else if ((OLD_EMPLOYEE_TYPE == "SAEE" || OLD_EMPLOYEE_TYPE == "SAGA") && (NEW_EMP_TYPE == "SAEE" || NEW_EMP_TYPE == "SAGA"))
                sCalculatedWage = sSubTotal;
            else
            {
                sComputedResult = sSubTotal * (AppraisalPercent / 100.0m);
                sCalculatedWage = sSubTotal + (sComputedResult);
                IsIncrement = true;
                sb.Append("\r\nPromotion Increment:" + (sComputedResult) + "(subTotal * performanceRating / 100)");
                sb.Append("\r\nCalculated Wage:" + (sCalculatedWage) + "(Sub Total(" + sSubTotal + ") + Promotion Increment (" + (sComputedResult) + ")");
            }

            decimal sNearestWage = 0;

            // HRRT to MRRT or MRGE reads the HRMT matrix row and picks by the difference between
            // effective and hire years, counting calendar years only. 0 gives WAGE, 1 to 3 gives
            // MIN_AMT, 4 to 10 gives MID_AMT, and above that MAX_AMT.
            if (NEW_EMP_TYPE == "MRRT" && OLD_EMPLOYEE_TYPE == "HRRT"
                || NEW_EMP_TYPE == "MRGE" && OLD_EMPLOYEE_TYPE == "HRRT")
            {
                sb.Append("\r\nHourly to Month, Get salary from Matrix Table.");
                whObj = new BO.WageHeader();
                whObj.WAGE_TYPE = 0;
                whObj.TIER = ("0");
                whObj.SCHEME = OLD_SCHEME;
                whObj.OCCUPATION_CODE = NEW_OCCUPATION;
                whObj.EMPLOYMENT_TYPE = "HRMT";
                dtSalaryBy = client.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, ak).Tables[0];

                if (dtSalaryBy != null && dtSalaryBy.Rows.Count > 0)
                {
                    var a = dtSalaryBy.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == "0" && x["TIER"].ToString().Trim() == "0");
                    int workedYear = EFFECTIVE_DATE.Year - HIRIED_DATE.Year;

                    if (workedYear == 0) //New Joiner
                        sNearestWage = Convert.ToDecimal(a["WAGE"]);
                    else if (workedYear > 0 && workedYear <= 3)
                        sNearestWage = Convert.ToDecimal(a["MIN_AMT"]);
                    else if (workedYear > 3 && workedYear <= 10)
                        sNearestWage = Convert.ToDecimal(a["MID_AMT"]);
                    else
                        sNearestWage = Convert.ToDecimal(a["MAX_AMT"]);

                    sb.Append("\r\nWorked Year:" + workedYear + "(Effective Date year - Hired Date year)");
                    sb.Append("\r\nGet Salary By Tier:" + sNearestWage);

                }
            }
            else if ((OLD_EMPLOYEE_TYPE == "SAGA" || OLD_EMPLOYEE_TYPE == "SAEE") && (NEW_EMP_TYPE == "SAGA" || NEW_EMP_TYPE == "SAEE"))
            {
                // Salaried pairs walk the SEQS WAGE_TYPE 5 rows in order to find a tier and an
                // anchor amount pa. A wage at or below MIN gives MIN, strictly between MIN and MAX
                // gives MID, and equal to MAX gives MAX. Past every row, the last tier's MAX
                // remains. CopyToDataTable throws when no WAGE_TYPE 5 rows exist.
                sb.Append("\r\nSalaried to Salaried");
                whObj = new BO.WageHeader();
                whObj.WAGE_TYPE = 0;
                whObj.SCHEME = OLD_SCHEME;
                whObj.OCCUPATION_CODE = CURRENT_OCCUPATION;
                whObj.EMPLOYMENT_TYPE = "SEQS";
                dtSalaryBy = client.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, ak).Tables[0];
                var b = dtSalaryBy.AsEnumerable().Where(x => x["WAGE_TYPE"].ToString().Trim() == "5").CopyToDataTable();

                int tier = 0;

                decimal pa = 0;
                decimal pp = 0;

                if (b != null && b.Rows.Count > 0)
                {
                    for (int i = 0; i < b.Rows.Count; i++)
                    {
                        decimal mi = Convert.ToDecimal(b.Rows[i]["MIN_AMT"]);
                        decimal md = Convert.ToDecimal(b.Rows[i]["MID_AMT"]);
                        decimal ma = Convert.ToDecimal(b.Rows[i]["MAX_AMT"]);
                        tier = Convert.ToInt16(b.Rows[i]["TIER"]);
                        pa = mi;
                        if (sCalculatedWage <= mi)
                        {
                            break;
                        }
                        pa = md;
                        if (sCalculatedWage > mi && sCalculatedWage < ma)
                        {
                            break;
                        }
                        pa = ma;
                        if (sCalculatedWage <= ma)
                        {
                            break;
                        }
                    }
                }

                // When a tier was found, a second lookup uses the appraisal rate as the
                // occupation, and pp is MID_AMT of the WAGE_TYPE 6 row for that tier. The
                // increment is pa times pp over 100, so 3000 at 4 adds 120.
                if (tier > 0)
                {
                    whObj.OCCUPATION_CODE = sAppraisalRate;
                    dtSalaryBy = client.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, ak).Tables[0];

                    if (b != null && b.Rows.Count > 0)
                    {
                        var c = dtSalaryBy.AsEnumerable().Where(x => x["WAGE_TYPE"].ToString().Trim() == "6" && Convert.ToInt16(x["TIER"]) == tier);
                        if (c != null && c.Count() > 0)
                        {
                            b = c.CopyToDataTable();
                            if (b != null && b.Rows.Count > 0)
                            {
                                for (int i = 0; i < b.Rows.Count; i++)
                                {
                                    pp = Convert.ToDecimal(b.Rows[0]["MID_AMT"]);
                                }
                            }
                        }
                    }
                }

                sb.Append("\r\nPromotion Increment(" + sComputedResult + "): A(" + pa + ") * (P(" + pp + ")/100)");
                sComputedResult = pa * (pp / 100.0M);
                sCalculatedWage = (sComputedResult) + sCalculatedWage;
                IsIncrement = true;

                sb.Append("\r\nCalculated Wage(" + sCalculatedWage + ":Promotion Increment(" + (sComputedResult) + ") + CalculateWage(" + sCalculatedWage + ")");

            }
            #endregion

            #region Get Last Wage (Total Salary + Increment) * Acceptance Wage, apply to EMPLOYEE only not for Manager or Super Admin.
            // The final band comes from the WAGE_TYPE 1 row for the department tier of the new
            // assignment, with the education/job grade rule keyed on the new type. A missing row
            // leaves both limits at 0.
            sMinSalary = 0;

            whObj = new BO.WageHeader();
            whObj.WAGE_TYPE = 1;
            whObj.TIER = TierDept;
            whObj.SCHEME = OLD_SCHEME;
            whObj.OCCUPATION_CODE = NEW_OCCUPATION;
            whObj.EMPLOYMENT_TYPE = NEW_EMP_TYPE;
            whObj.JOB_GRADE = NEW_JOB_GRADE;
            whObj.EDUCATION_CODE = EDUCATION_CODE;

            if (NEW_EMP_TYPE == "SAEE" || NEW_EMP_TYPE == "SATM")
                whObj.JOB_GRADE = string.Empty;
            else
                whObj.EDUCATION_CODE = string.Empty;

            dtSalaryBy = client.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, ak).Tables[0];

            var varMinMax = dtSalaryBy.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == "1" && x["TIER"].ToString().Trim() == TierDept);
            if (varMinMax == null)
            {
                sMinSalary = 0;
                sMaxSalary = 0;
            }

            if (varMinMax != null)
            {
                sMinSalary = Convert.ToDecimal(varMinMax["MIN_AMT"]);
                sMaxSalary = Convert.ToDecimal(varMinMax["MAX_AMT"]);
            }

            sb.Append("\r\nMin Salary:" + sMinSalary);
            sb.Append("\r\nMax Salary:" + sMaxSalary);

            obj.MIN_AMT = sMinSalary;
            obj.MAX_AMT = sMaxSalary;



            // When a built-in formula is configured, HRRT to HRCO or MRRT, and MRPE to HRCO
            // without a backward record, add the formula result. The result is rounded to 2 places
            // away from zero, so 12.345 adds 12.35.
            if (BUILT_IN_AWS_FORMULA != string.Empty)
            {
                if ((OLD_EMPLOYEE_TYPE == "HRRT" && NEW_EMP_TYPE == "HRCO")
                    || (OLD_EMPLOYEE_TYPE == "HRRT" && NEW_EMP_TYPE == "MRRT")
                    || (OLD_EMPLOYEE_TYPE == "MRPE" && NEW_EMP_TYPE == "HRCO" && IsHaveHrrtRecord != "1"))
                {
                    sCalculatedWage = sCalculatedWage + Math.Round(Convert.ToDecimal(CalculateAWSByFormula(BUILT_IN_AWS_FORMULA, sCalculatedWage)), 2, MidpointRounding.AwayFromZero);
                    sb.Append("\r\nBuilt-in AWS :" + BUILT_IN_AWS_FORMULA);
                }
            }

            // HRRT to MRRT applies the appraisal percentage here, after the matrix and formula
            // steps, on the calculated wage.
            if (OLD_EMPLOYEE_TYPE == "HRRT" && NEW_EMP_TYPE == "MRRT")
            {
                sComputedResult = sCalculatedWage * (AppraisalPercent / 100.0m);
                sCalculatedWage = sCalculatedWage + (sComputedResult);
                IsIncrement = true;
                sb.Append("\r\nPromotion Increment:" + (sComputedResult) + "(subTotal * performanceRating / 100)");
                sb.Append("\r\nCalculated Wage:" + sCalculatedWage + "(Sub Total(" + sCalculatedWage + ") + Promotion Increment (" + (sComputedResult) + ")");
            }

            // Hourly types moving to MRRT are converted to a monthly figure with 2288 / 12.
            if ((OLD_EMPLOYEE_TYPE == "HRRT" || OLD_EMPLOYEE_TYPE == "HRCO" || OLD_EMPLOYEE_TYPE == "HRNC") && NEW_EMP_TYPE == "MRRT")
            {
                sCalculatedWage = sCalculatedWage * Convert.ToDecimal(2288) / Convert.ToDecimal(12);
                sb.Append("\r\n" + OLD_EMPLOYEE_TYPE + " to " + NEW_EMP_TYPE + " , Calculated salary =  Calculated Wage * 2288 / 12: " + sCalculatedWage);
            }

            // Monthly and salaried targets are rounded up to a whole unit. Hourly targets keep
            // their decimals until COMPUTED is rounded to 2 places.
            if (NEW_EMP_TYPE == "MRRT" || NEW_EMP_TYPE == "MRPE" || NEW_EMP_TYPE == "MRPO" || NEW_EMP_TYPE == "SAEE" ||
                NEW_EMP_TYPE == "SAGA" || NEW_EMP_TYPE == "SATM" || NEW_EMP_TYPE == "MRGE")
            {
                sb.Append("\r\nCalculated salary before rounding up: " + sCalculatedWage);
                sCalculatedWage = Math.Ceiling(sCalculatedWage);
                sb.Append("\r\nRound up calculated salary to nearest dollar: " + sCalculatedWage);
            }

            // MRRT to MRPE without a backward record is set straight to the new band minimum.
            if (OLD_EMPLOYEE_TYPE == "MRRT" && NEW_EMP_TYPE == "MRPE" && IsHaveHrrtRecord == "")
            {
                sCalculatedWage = sMinSalary;
                sb.Append("\r\nRaise to min " + NEW_EMP_TYPE + " salary directly: " + sCalculatedWage);
            }

            string isAWS = "Y";

            obj.COMPUTED = Math.Round(sCalculatedWage, 2);
            sb.Append("\r\nComputed Salary:" + obj.COMPUTED);

            #region Compare New salary with MIN & MAX amount
            // Clamps to the band: below the minimum gives the minimum, and at or above the maximum
            // gives the maximum. With a band of 1800 to 2500, 1750 becomes 1800 and 2600 becomes
            // 2500. When no band row was found both limits are 0, so any non-negative result
            // becomes 0.
            if (obj.COMPUTED < sMinSalary)
                obj.NEWSAL = sMinSalary;
            else if (obj.COMPUTED >= sMaxSalary)
                obj.NEWSAL = sMaxSalary;
            else
                obj.NEWSAL = obj.COMPUTED;
            #endregion

            // Moves into SATM, HRFM to SAEE, MRPE or MRPO to HRFM, MRRT to HRCO, and HRGE or MRGE
            // to SATM all start at the band minimum and report COMPUTED as 0.
            if ((OLD_EMPLOYEE_TYPE == "HRNC" || OLD_EMPLOYEE_TYPE == "HRCO" || OLD_EMPLOYEE_TYPE == "HRRT" || OLD_EMPLOYEE_TYPE == "MRRT" ||
                OLD_EMPLOYEE_TYPE == "MRPE" || OLD_EMPLOYEE_TYPE == "MRPO") && NEW_EMP_TYPE == "SATM")
            {
                obj.NEWSAL = sMinSalary;
                obj.COMPUTED = 0;
            }

            if (OLD_EMPLOYEE_TYPE == "HRFM" && NEW_EMP_TYPE == "SAEE")
            {
                obj.NEWSAL = sMinSalary;
                obj.COMPUTED = 0;
            }

            if ((OLD_EMPLOYEE_TYPE == "MRPE" || OLD_EMPLOYEE_TYPE == "MRPO") && NEW_EMP_TYPE == "HRFM")
            {
                obj.NEWSAL = sMinSalary;
                obj.COMPUTED = 0;
                sb.Append("\r\nPromotion from MRPE/MRPO to HRFM, direct raise to MIN salary of NEW Employment Type & New Occupation:" + sMinSalary);

            }

            // SATM to SAEE or SAGA bypasses the clamp and keeps the computed figure.
            if (OLD_EMPLOYEE_TYPE == "SATM" && (NEW_EMP_TYPE == "SAEE" || NEW_EMP_TYPE == "SAGA"))
                obj.NEWSAL = obj.COMPUTED;

            if (OLD_EMPLOYEE_TYPE == "MRRT" && NEW_EMP_TYPE == "HRCO")
            {
                obj.NEWSAL = sMinSalary;
                obj.COMPUTED = 0;
                sb.Append("\r\nPromotion from MRRT to HRCO direct raise to MIN salary of NEW Employment Type & New Occupation:" + sMinSalary);

            }

            if ((OLD_EMPLOYEE_TYPE == "HRGE" || OLD_EMPLOYEE_TYPE == "MRGE") && NEW_EMP_TYPE == "SATM")
            {
                obj.NEWSAL = sMinSalary;
                obj.COMPUTED = 0;
                sb.Append("\r\nPromotion from HRGE/MRGE to SATM, direct raise to MIN salary of NEW Employment Type & New Occupation:" + sMinSalary);

            }
            #endregion

            #region Performance Bonus Eligility Check

            // Eligibility starts as "Y", and each rule below overwrites it, so the order of the
            // rules decides the result. A later "N" rule wins over an earlier "Y" rule for the
            // same pair.
            if (OLD_EMPLOYEE_TYPE == NEW_EMP_TYPE)
                isAWS = "N";

            if ((OLD_EMPLOYEE_TYPE == "MRPE" || OLD_EMPLOYEE_TYPE == "MRPO") && (NEW_EMP_TYPE == "MRPE" || NEW_EMP_TYPE == "MRPO"))
                isAWS = "N";

            if (OLD_EMPLOYEE_TYPE == "MRRT" && NEW_EMP_TYPE == "HRFM")
                isAWS = "N";

            if (OLD_EMPLOYEE_TYPE == "SATM" && (NEW_EMP_TYPE == "SAEE" || NEW_EMP_TYPE == "SAGA"))
                isAWS = "N";

            if (OLD_EMPLOYEE_TYPE == "MRRT" && (NEW_EMP_TYPE == "MRPE" || NEW_EMP_TYPE == "MRPO"))
                isAWS = "N";

            if (((OLD_EMPLOYEE_TYPE == "MRPE" || OLD_EMPLOYEE_TYPE == "MRPO") && NEW_EMP_TYPE == "MRRT") ||
                ((OLD_EMPLOYEE_TYPE == "MRPE" || OLD_EMPLOYEE_TYPE == "MRPO") && NEW_EMP_TYPE == "MRGE"))
                isAWS = "Y";

            // HRRT to MRRT or MRGE is eligible unless the new occupation is M-TITE or fewer than 3
            // calendar months have passed since hire.
            if ((OLD_EMPLOYEE_TYPE == "HRRT" && NEW_EMP_TYPE == "MRRT") ||
                (OLD_EMPLOYEE_TYPE == "HRRT" && NEW_EMP_TYPE == "MRGE"))
            {
                isAWS = "Y";
                if (NEW_OCCUPATION == "M-TITE")
                    isAWS = "N";

                if (mthToEffectiveDate < 3)
                    isAWS = "N";
            }


            if (OLD_EMPLOYEE_TYPE == "HRCO" && NEW_EMP_TYPE == "HRCO")
                isAWS = "N";

            if (OLD_EMPLOYEE_TYPE == "HRCO" && (NEW_EMP_TYPE == "HRFM" || NEW_EMP_TYPE == "SATM"))
                isAWS = "N";

            if (OLD_EMPLOYEE_TYPE == "HRNC" && NEW_EMP_TYPE == "HRCO")
                isAWS = "N";


            if ((OLD_EMPLOYEE_TYPE == "HRNC" || OLD_EMPLOYEE_TYPE == "HRCO") && NEW_EMP_TYPE == "MRPE")
                isAWS = "N";

            if (OLD_EMPLOYEE_TYPE == "HRNC" && (
                        (NEW_EMP_TYPE == "HRCO") ||
                        (NEW_EMP_TYPE == "HRNC") ||
                        (NEW_EMP_TYPE == "HRRT") ||
                        (NEW_EMP_TYPE == "MRRT") ||
                        (NEW_EMP_TYPE == "MRGE") ||
                        (NEW_EMP_TYPE == "HRGE")))
            {
                isAWS = "N";
            }

            if (OLD_EMPLOYEE_TYPE == "HRCO" && (
                NEW_EMP_TYPE == "HRCO" ||
                NEW_EMP_TYPE == "HRRT" ||
                NEW_EMP_TYPE == "HRNC" ||
                NEW_EMP_TYPE == "HRGE"))
                isAWS = "N";

            if (OLD_EMPLOYEE_TYPE == "HRNC" && (
                NEW_EMP_TYPE == "HRFM" ||
                NEW_EMP_TYPE == "SATM"))
                isAWS = "N";

            if (OLD_EMPLOYEE_TYPE == "HRCO" && NEW_EMP_TYPE == "SATM")
                isAWS = "N";

            if (OLD_EMPLOYEE_TYPE == "HRCO" && NEW_EMP_TYPE == "MRGE")
                isAWS = "N";


            // Any HRGE or MRGE employee is ineligible, whatever the target.
            if (OLD_EMPLOYEE_TYPE == "HRGE" || OLD_EMPLOYEE_TYPE == "MRGE")
            {
                isAWS = "N";
                sb.Append("\r\n\r\nNo Entitle for AWS from 01 April 2021:");
            }

            if ((OLD_EMPLOYEE_TYPE == "HRGE" || OLD_EMPLOYEE_TYPE == "MRGE") && NEW_EMP_TYPE == "SATM")
            {
                isAWS = "N";
                sb.Append("\r\n\r\nNo Entitle for AWS from 01 April 2021:");
            }

            if ((OLD_EMPLOYEE_TYPE == "HRNC" || OLD_EMPLOYEE_TYPE == "HRCO") && NEW_EMP_TYPE == "MRRT")
            {
                isAWS = "N";
                sb.Append("\r\n\r\nNo Entitle for AWS from 01 April 2021:");
            }

            // MRRT becomes ineligible for HRRT, HRNC, MRPE and SATM targets, when NEW_OCCUPATION
            // is TNFM, and, in the next rule, for MRGE and HRGE.
            if (OLD_EMPLOYEE_TYPE == "MRRT" && (
                NEW_EMP_TYPE == "HRRT" ||
                NEW_EMP_TYPE == "HRNC" ||
                NEW_EMP_TYPE == "MRPE" ||
                NEW_OCCUPATION == "TNFM" ||
                NEW_EMP_TYPE == "SATM"))
            {
                isAWS = "N";
                sb.Append("\r\n\r\nNo Entitle for AWS from 01 April 2021:");
            }

            if (OLD_EMPLOYEE_TYPE == "MRRT" && (NEW_EMP_TYPE == "MRGE" || NEW_EMP_TYPE == "HRGE"))
            {
                isAWS = "N";
                sb.Append("\r\n\r\nNo Entitle for AWS from 01 April 2022:");
            }

            sb.Append("\r\nPerformance Bonus Entitlement:" + isAWS);
            #endregion

            sb.Append("\r\nNew Salary:" + obj.NEWSAL);
            obj.IS_AWS = isAWS;
            // IS_INCREMENT is "Y" when any branch above applied a promotion increment.
            obj.IS_INCREMENT = IsIncrement ? "Y" : "N";

            #region Get PB Bonus Amount if isAWS Y
            // PB is computed only for eligible promotions with a known last AWS or increment date.
            // A date before the 16th uses FreeVar "M" and keeps the from-period. A date on the
            // 16th or later uses "E" and starts one month later, so month 11 becomes month 12 and
            // month 12 rolls into month 1 of the next year.
            if (isAWS == "Y" && LATEST_AWS != default(DateTime))
            {
                decimal dblPB = 0;

                DateTime _lastAwsDate;

                string _empType = string.Empty;

                _lastAwsDate = Convert.ToDateTime(LATEST_AWS);

                if (_lastAwsDate.Day < 16)
                    _empType = "M";
                else
                {
                    _empType = "E";

                    _lastAwsDate = DateTime.ParseExact(sFromPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    var nextMonthDate = _lastAwsDate.AddMonths(1);

                    sFromPeriod = nextMonthDate.Year.ToString() + nextMonthDate.Month.ToString().PadLeft(2, '0');
                }

                whObj = new BO.WageHeader();
                whObj.FromPeriod = sFromPeriod;
                whObj.ToPeriod = sToPeriod;
                whObj.EmpNo = param["EMP_NO"].ToString();
                whObj.PERIOD.Value = LoginSession.Period;
                whObj.PERIOD.sCycle = LoginSession.Cycle;
                whObj.FreeVar = _empType;

                // The first row's AMT_EE is the gross amount, and PB is a twelfth of it rounded to
                // 2 places, so 24000 gives 2000. When no rows come back, PB stays 0.
                DataTable dsTrnTable = client.GetBasicSalaryForSixMonth(whObj, ak).Tables[0];
                sb.Append("\r\nGet Transaction Data from (" + sFromPeriod + ") To (" + sToPeriod + ")");

                if (dsTrnTable != null && dsTrnTable.Rows.Count > 0)
                {
                    dblPB = Convert.ToDecimal(dsTrnTable.Rows[0]["AMT_EE"]);
                    dsTrnTable.Dispose();
                }
                sb.Append("\r\nGross Salary:" + dblPB);
                obj.PB = (dblPB / 12.0m);
                obj.PB = Math.Round(obj.PB, 2);
                sb.Append("\r\nPerformance Bonus (gross/12):" + obj.PB);
            }
            #endregion

            // The trace is returned only when ShowResultButton is "1"; otherwise CalResult stays
            // null.
            if (ConfigurationManager.AppSettings["ShowResultButton"] != null && ConfigurationManager.AppSettings["ShowResultButton"] == "1")
            {
                obj.CalResult = sb.ToString();
            }

            sb.Clear();

            lstMyObj.Add(obj);
            return lstMyObj;

        }

        /// <summary>
        /// Evaluates sFormula through AScriptRunner.CheckExp against the variables in ht and
        /// returns the result as text.
        /// </summary>
        static string GetScriptResult(Hashtable ht, string sFormula)
        {
            AScriptRunner r = new AScriptRunner();
            string s = "";
            s = sFormula;
            s = r.CheckExp(ht, sFormula).ToString();

            return s;
        }

        /// <summary>
        /// Exposes the computed wage to the formula as the variable CNS. An empty result becomes
        /// "0", so the caller's Convert.ToDecimal does not fail on it.
        /// </summary>
        static string CalculateAWSByFormula(string sFormula, decimal CalculateNewSalary)
        {
            Hashtable ht = new Hashtable();
            ht.Add("CNS", CalculateNewSalary);
            string r = GetScriptResult(ht, sFormula);
            if (r == String.Empty) r = "0";

            return r;
        }

        /// <summary>
        /// Changing the employment type filter clears the form and rebinds the employees, unless
        /// both filters are empty.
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

        /// <summary>
        /// Offers exactly one promotion type for the old employment type, after the empty item, and
        /// selects it at once so BindNewEmploymentType fills the target types. An old type with no
        /// mapping leaves only the empty item and does not touch the target list.
        /// </summary>
        protected void LoadPromotionType()
        {
            string EmploymentTypeOLD = ddlEmploymentType.SelectedValue;

            ddlPromotionType.Items.Clear();
            ddlPromotionType.Items.Insert(0, new ListItem("", ""));

            if (EmploymentTypeOLD == "HRRT")
                ddlPromotionType.Items.Insert(1, new ListItem("HOURLY", "HR"));

            if (EmploymentTypeOLD == "HRFM")
                ddlPromotionType.Items.Insert(1, new ListItem("HOURLY FLOOR MANAGERS", "HF"));

            if (EmploymentTypeOLD == "MRRT")
                ddlPromotionType.Items.Insert(1, new ListItem("MONTHLY", "MR"));

            if (EmploymentTypeOLD == "MRPO" || EmploymentTypeOLD == "MRPE")
                ddlPromotionType.Items.Insert(1, new ListItem("SUNSET PACKAGE", "SP"));

            if (EmploymentTypeOLD == "SATM" || EmploymentTypeOLD == "SAEE" || EmploymentTypeOLD == "SAGA")
                ddlPromotionType.Items.Insert(1, new ListItem("SALARIED", "SA"));

            if (EmploymentTypeOLD == "HRCO")
            {
                ddlPromotionType.Items.Insert(1, new ListItem("HOURLY CORE CREW", "HRCO"));
            }


            if (EmploymentTypeOLD == "HRNC")
            {
                ddlPromotionType.Items.Insert(1, new ListItem("HOURLY NON-CORE CREW", "HRNC"));
            }


            if (EmploymentTypeOLD == "HRGE")
                ddlPromotionType.Items.Insert(1, new ListItem("HOURLY RATED – GEL", "HRGE"));

            if (EmploymentTypeOLD == "MRGE")
                ddlPromotionType.Items.Insert(1, new ListItem("MONTHLY RATED – GEL", "MRGE"));

            if (ddlPromotionType.Items.Count > 1)
            {
                ddlPromotionType.SelectedIndex = 1;
                BindNewEmploymentType();
            }
        }

        /// <summary>
        /// Rebuilding the target list makes any computed salary stale, so the computed fields are
        /// cleared.
        /// </summary>
        protected void ddlPromotionTypeH_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindNewEmploymentType();
            ClearComputeData();
        }


        /// <summary>
        /// Fills ddlNewEmploymentType with a fixed list for each promotion type, shown as "code
        /// -description" after an empty item. HRGE and MRGE allow only SATM, HF allows SATM or
        /// SAEE, and SA allows SAEE or SAGA. An unmapped promotion type leaves only the empty item.
        /// </summary>
        protected void BindNewEmploymentType()
        {
            ddlNewEmploymentType.Enabled = true;

            ddlNewEmploymentType.Items.Clear();
            ddlNewEmploymentType.Items.Insert(0, new ListItem("", ""));

            if (ddlPromotionType.SelectedValue == "HRGE" || ddlPromotionType.SelectedValue == "MRGE")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem(String.Format("{0} -{1}", "SATM", "SALARIED EMPLOYEES – TM"), "SATM"));
            }

            if (ddlPromotionType.SelectedValue == "HR")
            {

                ddlNewEmploymentType.Items.Insert(1, new ListItem(String.Format("{0} -{1}", "HRRT", "HOURLY RATED"), "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem(String.Format("{0} -{1}", "HRCO", "HOURLY RATED CORE CREW"), "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem(String.Format("{0} -{1}", "HRFM", "HOURLY RATED-FLOOR MANAGERS"), "HRFM"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem(String.Format("{0} -{1}", "MRRT", "MONTHLY RATED"), "MRRT"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem(String.Format("{0} -{1}", "MRPE", "MONTHLY RATED WITH PERMANENT EVENINGS"), "MRPE"));
                ddlNewEmploymentType.Items.Insert(6, new ListItem(String.Format("{0} -{1}", "MRPO", "NOT IN USE"), "MRPO"));
                ddlNewEmploymentType.Items.Insert(7, new ListItem(String.Format("{0} -{1}", "SATM", "SALARIED EMPLOYEES – TM"), "SATM"));
                ddlNewEmploymentType.Items.Insert(8, new ListItem(String.Format("{0} -{1}", "HRGE", "HOURLY RATED – GEL"), "HRGE"));
                ddlNewEmploymentType.Items.Insert(9, new ListItem(String.Format("{0} -{1}", "MRGE", "MONTHLY RATED – GEL"), "MRGE"));
            }

            if (ddlPromotionType.SelectedValue == "HRCO")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem(String.Format("{0} -{1}", "HRRT", "HOURLY RATED"), "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem(String.Format("{0} -{1}", "HRCO", "HOURLY RATED CORE CREW"), "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem(String.Format("{0} -{1}", "HRNC", "HOURLY RATED NON-CORE CREW"), "HRNC"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem(String.Format("{0} -{1}", "HRFM", "HOURLY RATED-FLOOR MANAGERS"), "HRFM"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem(String.Format("{0} -{1}", "SATM", "SALARIED EMPLOYEES–TM"), "SATM"));
                ddlNewEmploymentType.Items.Insert(6, new ListItem(String.Format("{0} -{1}", "MRPE", "MONTHLY RATED WITH PERMANENT EVENINGS"), "MRPE"));
                ddlNewEmploymentType.Items.Insert(7, new ListItem(String.Format("{0} -{1}", "HRGE", "HOURLY RATED – GEL"), "HRGE"));
                ddlNewEmploymentType.Items.Insert(8, new ListItem(String.Format("{0} -{1}", "MRGE", "MONTHLY RATED – GEL"), "MRGE"));
                ddlNewEmploymentType.Items.Insert(9, new ListItem(String.Format("{0} -{1}", "MRRT", "MONTHLY RATED"), "MRRT"));
            }

            if (ddlPromotionType.SelectedValue == "HRNC")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem(String.Format("{0} -{1}", "HRCO", "HOURLY RATED CORE CREW"), "HRCO"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem(String.Format("{0} -{1}", "HRNC", "HOURLY RATED NON-CORE CREW"), "HRNC"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem(String.Format("{0} -{1}", "HRRT", "HOURLY RATED"), "HRRT"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem(String.Format("{0} -{1}", "HRFM", "HOURLY RATED-FLOOR MANAGERS"), "HRFM"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem(String.Format("{0} -{1}", "MRRT", "MONTHLY RATED"), "MRRT"));
                ddlNewEmploymentType.Items.Insert(6, new ListItem(String.Format("{0} -{1}", "MRPE", "MONTHLY RATED WITH PERMANENT EVENINGS"), "MRPE"));
                ddlNewEmploymentType.Items.Insert(7, new ListItem(String.Format("{0} -{1}", "SATM", "SALARIED EMPLOYEES–TM"), "SATM"));
                ddlNewEmploymentType.Items.Insert(8, new ListItem(String.Format("{0} -{1}", "HRGE", "HOURLY RATED – GEL"), "HRGE"));
                ddlNewEmploymentType.Items.Insert(9, new ListItem(String.Format("{0} -{1}", "MRGE", "MONTHLY RATED – GEL"), "MRGE"));
            }

            if (ddlPromotionType.SelectedValue == "HF")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem(String.Format("{0} -{1}", "SATM", "SALARIED EMPLOYEES–TM"), "SATM"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem(String.Format("{0} -{1}", "SAEE", "SALARIED EMPLOYEES"), "SAEE"));
            }

            if (ddlPromotionType.SelectedValue == "MR")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem(String.Format("{0} -{1}", "HRRT", "HOURLY RATED"), "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem(String.Format("{0} -{1}", "HRCO", "HOURLY RATED CORE CREW"), "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem(String.Format("{0} -{1}", "HRFM", "HOURLY RATED-FLOOR MANAGERS"), "HRFM"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem(String.Format("{0} -{1}", "MRRT", "MONTHLY RATED"), "MRRT"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem(String.Format("{0} -{1}", "SATM", "SALARIED EMPLOYEES–TM"), "SATM"));
                ddlNewEmploymentType.Items.Insert(6, new ListItem(String.Format("{0} -{1}", "MRGE", "MONTHLY RATED – GEL"), "MRGE"));
                ddlNewEmploymentType.Items.Insert(7, new ListItem(String.Format("{0} -{1}", "HRGE", "HOURLY RATED – GEL"), "HRGE"));
                ddlNewEmploymentType.Items.Insert(8, new ListItem(String.Format("{0} -{1}", "HRNC", "HOURLY RATED NON-CORE CREW"), "HRNC"));
                ddlNewEmploymentType.Items.Insert(9, new ListItem(String.Format("{0} -{1}", "MRPE", "MONTHLY RATED WITH PERMANENT EVENINGS"), "MRPE"));
            }

            if (ddlPromotionType.SelectedValue == "SP")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem(String.Format("{0} -{1}", "HRRT", "HOURLY RATED"), "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem(String.Format("{0} -{1}", "HRCO", "HOURLY RATED CORE CREW"), "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem(String.Format("{0} -{1}", "HRNC", "HOURLY RATED NON-CORE CREW"), "HRNC"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem(String.Format("{0} -{1}", "HRFM", "HOURLY RATED-FLOOR MANAGERS"), "HRFM"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem(String.Format("{0} -{1}", "MRRT", "MONTHLY RATED"), "MRRT"));
                ddlNewEmploymentType.Items.Insert(6, new ListItem(String.Format("{0} -{1}", "MRPE", "MONTHLY RATED WITH PERMANENT EVENINGS"), "MRPE"));
                ddlNewEmploymentType.Items.Insert(7, new ListItem(String.Format("{0} -{1}", "MRPO", "NOT IN USE"), "MRPO"));
                ddlNewEmploymentType.Items.Insert(8, new ListItem(String.Format("{0} -{1}", "SATM", "SALARIED EMPLOYEES–TM"), "SATM"));
                ddlNewEmploymentType.Items.Insert(9, new ListItem(String.Format("{0} -{1}", "MRGE", "MONTHLY RATED – GEL"), "MRGE"));
                ddlNewEmploymentType.Items.Insert(10, new ListItem(String.Format("{0} -{1}", "HRGE", "HOURLY RATED – GEL"), "HRGE"));
            }


            if (ddlPromotionType.SelectedValue == "SA")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem(String.Format("{0} -{1}", "SAEE", "SALARIED EMPLOYEES"), "SAEE"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem(String.Format("{0} -{1}", "SAGA", "SALARIED EMPLOYEES–G&A"), "SAGA"));
            }
        }

        #region Search By

        /// <summary>
        /// Switching search mode clears the selections and the form and disables the transfer
        /// panel. Mode "S" enables the popup search and disables the manual filters; any other mode
        /// does the reverse.
        /// </summary>
        protected void rdolistSearchBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtEmployeeIDSearch.Text = "";
            ddlDepartment.SelectedIndex = -1;
            ddlEmploymentType.SelectedIndex = -1;

            if (rdolistSearchBy.SelectedValue == "S") //Search By
            {
                btnEmpPopupSearch.Enabled = true;
                ddlEmploymentType.Enabled = false;
                ddlDepartment.Enabled = false;
                ddlEmployee.Enabled = false;

                ddlEmployee.Items.Clear();
                txtEmployeeIDSearch.Enabled = true;
            }
            else //by manual selection
            {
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

        /// <summary>
        /// Loads the employee chosen in the popup search. ddlEmployee is cleared first, so the item
        /// LoadCurrentData inserts becomes its only entry. The transfer panel and the save button
        /// are then enabled.
        /// </summary>
        protected void btnLoadByEmployee_Click(object sender, EventArgs e)
        {
            ddlEmployee.Items.Clear();
            LoadByEmpNo();
            pnlTranfer.Enabled = true;
            btnGenerate.Enabled = true;
        }

        /// <summary>
        /// Counts the months between two dates in half-month steps. The dates are ordered and each
        /// is snapped to day 1 or 16; the result is the whole months strictly between them, plus
        /// the fraction of the start month remaining, plus the fraction of the end month elapsed.
        /// Day 1 to day 1 six months later, in 31-day months, gives 5 + 30/31 + 1/31 = 6. Starting
        /// on day 16 instead gives 5 + 15/31 + 1/31, about 5.52, and the same day 1 gives -1 + 1 =
        /// 0.
        /// </summary>
        private static decimal monthDifference(DateTime d1, DateTime d2)
        {
            if (d1 > d2)
            {
                DateTime d = d1;
                d1 = d2;
                d2 = d;
            }
            var dd1 = 0;
            var dd2 = 0;
            if (d1.Day < 16)
                dd1 = 1;
            else
                dd1 = 16;

            if (d2.Day < 16)
                dd2 = 1;
            else
                dd2 = 16;

            // The earlier year and month are subtracted from the later ones reversed, so Math.Abs
            // gives the positive month gap; one is then taken off because the partial end months
            // are counted as fractions.
            int diffMonth = Math.Abs((12 * (d1.Year - d2.Year)) + d1.Month - d2.Month) - 1;
            decimal diffDay1 = Convert.ToDecimal(DateTime.DaysInMonth(d1.Year, d1.Month));
            decimal diffDay2 = Convert.ToDecimal(DateTime.DaysInMonth(d2.Year, d2.Month));
            decimal diffFloat = ((diffDay1 - Convert.ToDecimal(dd1)) / diffDay1) + (Convert.ToDecimal(dd2) / diffDay2);
            return Convert.ToDecimal(diffMonth) + diffFloat;
        }

        /// <summary>
        /// Sends the hidden calculation trace as a plain-text attachment named output.txt in place
        /// of the normal page response.
        /// </summary>
        protected void DownLoadCalculationText()
        {
            string dt = hfCalResult.Value;
            Response.Clear();
            Response.ClearHeaders();
            Response.AddHeader("Content-Length", dt.Length.ToString());
            Response.ContentType = "text/plain";
            Response.AppendHeader("content-disposition", "attachment;filename=" + "\"" + "output.txt" + "\"");
            Response.Write(dt);
            Response.End();
            hfCalResult.Value = string.Empty;
        }


        protected void btnGenerateCalResult_Click(object sender, EventArgs e)
        {
            DownLoadCalculationText();
        }


        /// <summary>
        /// Searches the employee's salary history, in the order the service returns it, for the
        /// first row that shows an earlier employment matching the transition. Through ref
        /// parameters it returns "1", that row's NEW_SALARY and the rounded months from that row to
        /// the new progression date. Nothing is searched unless at least two rows come back, and a
        /// REJOIN row before the match cancels the result.
        /// </summary>
        protected static void GetPreviousHRRSalary(string emptold, string emptnew, string ocuold, string ocunew, string oldJobGrade, string emp_no, string newProgressionDate, ref string isBackward, ref string convertMthDiff, ref string backwardSalary, ref List<DateTime> lastConversionDates, ref string promoteTo)
        {
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            client.Open();

            BO.AccessTokenDB ak = new BO.AccessTokenDB();
            ak.SqlServer = EPayrollSession.SqlServerName;
            ak.CompanyKey = LoginSession.Company;
            ak.User = EPayrollSession.Empno;
            ak.IsEncrypt = EPayrollSession.IsEncrypt;

            string empNo = emp_no;

            DataSet ds = client.GetSalaryAndEmpType(empNo, ak);

            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];

                if (dt != null && dt.Rows.Count > 1)
                {
                    int idx = 0;
                    DateTime toDate = Convert.ToDateTime(newProgressionDate);
                    DateTime lastincDate = new DateTime();

                    List<LastEmploymentInfo> lstLastEmploymentInfo = new List<LastEmploymentInfo>();

                    // idx counts every row visited, skipped ones included, so after a match idx -
                    // 1 is the index of the matched row.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        idx++;
                        string code = dt.Rows[i]["CODE"].ToString().Trim().ToUpper();
                        string empt = dt.Rows[i]["EMPLOYMENT_TYPE"].ToString().Trim().ToUpper();
                        string occu = dt.Rows[i]["OCCUPATION"].ToString().Trim().ToUpper();
                        decimal newSal = Convert.ToDecimal(dt.Rows[i]["NEW_SALARY"]);
                        decimal oldSal = Convert.ToDecimal(dt.Rows[i]["OLD_SALARY"]);
                        string _oldJobGrade = dt.Rows[i]["JOBGRADE"].ToString().Trim().ToUpper();

                        // Rows with NOWPR, NOBONUS or LOA codes, and TRANS rows without a salary
                        // change, never count as backward records.
                        if (code == "NOWPR" || code == "NOBONUS" || code == "LOA")
                        {
                            continue;
                        }

                        if (code == "TRANS" && newSal == oldSal) continue;

                        // For MRPE or MRRT moving to the listed hourly types, each PROM, REDESIGN
                        // or DEMOTE row date is collected before the type filter, up to the match.
                        // The caller uses the first of these dates as the last increment date when
                        // no backward record is found.
                        if ((code == "PROM" || code == "REDESIGN" || code == "DEMOTE") && ((emptold == "MRPE" || emptold == "MRRT") && (emptnew == "HRGE" || emptnew == "HRRT" || emptnew == "HRNC" || emptnew == "HRMF")))
                            lastConversionDates.Add(Convert.ToDateTime(dt.Rows[i]["PAY_EFFECTIVE_DATE"]));

                        // Each transition accepts only rows of certain employment types, and some
                        // also need the same job grade as now. Rows that fail the test reach
                        // continue.
                        if ((emptold == "MRPE" || emptold == "MRRT") && emptnew == "HRRT")
                        {
                            if (empt != "HRRT")
                                continue;
                        }
                        else if ((emptold == "MRPE" || emptold == "MRRT") && emptnew == "HRFM")
                        {
                            if (empt != "HRFM")
                                continue;
                        }
                        else if (emptold == "MRPE" && emptnew == "HRNC")
                        {
                            if (empt != "HRNC")
                                continue;
                        }
                        else if (emptold == "HRCO" && emptnew == "HRRT")
                        {
                            if (empt != "HRRT")
                                continue;
                        }
                        else if (emptold == "HRCO" && emptnew == "HRNC")
                        {
                            if (empt != "HRNC")
                                continue;
                        }
                        else if (emptold == "HRCO" && emptnew == "HRGE")
                        {
                            if (empt != "HRRT" && empt != "HRNC")
                                continue;

                            if (_oldJobGrade != oldJobGrade)
                                continue;
                        }
                        else if (emptold == "HRCO" && emptnew == "MRGE")
                        {
                            if (empt != "HRRT" && empt != "HRNC")
                                continue;

                            if (_oldJobGrade != oldJobGrade)
                                continue; 
                        }
                        else if (emptold == "MRPE" && emptnew == "MRGE")
                        {
                            if (empt != "HRRT" && empt != "HRNC")
                                continue;

                            if (_oldJobGrade != oldJobGrade)
                                continue;
                            
                        }
                        else if (emptold == "MRRT" && (emptnew == "HRGE" || emptnew == "HRRT" || emptnew == "HRNC"))
                        {
                            if (empt != "HRGE" && empt != "HRRT" && empt != "HRNC")
                                continue;
                        }
                        else if (emptold == "MRRT" && emptnew == "MRGE")
                        {
                            if (empt != "MRGE")
                                continue;
                        }
                        else if (emptold == "MRPE" && emptnew == "HRGE")
                        {
                            if (empt != "HRRT" && empt != "HRNC")
                                continue;

                            if (_oldJobGrade != oldJobGrade)
                                continue;
                            
                        }
                        else if (emptold == "MRPE" && emptnew == "HRCO")
                        {
                            // For MRPE to HRCO, an HRCO row with the new occupation sets promoteTo
                            // and matches. HRRT or HRNC rows with that occupation are kept as
                            // fallbacks in visit order but do not match.
                            if (empt == "HRCO" && occu == ocunew)
                                promoteTo = empt;
                            else if ((empt == "HRRT" || empt == "HRNC") && occu == ocunew)
                            {
                                lstLastEmploymentInfo.Add(new LastEmploymentInfo(emp_no, empt,
                                                                                 Convert.ToDecimal(dt.Rows[i]["NEW_SALARY"]),
                                                                                 Convert.ToDateTime(dt.Rows[i]["PAY_EFFECTIVE_DATE"]), idx));
                            }


                            if (empt != "HRCO")
                                continue;

                            if (occu != ocunew)
                                continue; 
                        }
                        else if (emptold == "MRPE" && emptnew == "MRRT")
                        {
                            // MRPE to MRRT matches an MRRT row whose occupation equals the old
                            // one, equals the old one without its first two characters, or
                            // contains that trimmed form.
                            if (empt != "MRRT")
                                continue;
                            if (!TrimAndContainCheck(occu, ocuold))
                                continue;
                        }

                        // The first row that passes its filter is the match; its salary and months
                        // are recorded and the loop stops.
                        isBackward = "1";
                        backwardSalary = Convert.ToDecimal(dt.Rows[i]["NEW_SALARY"]).ToString();
                        lastincDate = Convert.ToDateTime(dt.Rows[i]["PAY_EFFECTIVE_DATE"]);

                        decimal diffMthToNewProg = monthDifference(toDate, lastincDate);

                        convertMthDiff = Math.Round(diffMthToNewProg, 1).ToString();

                        break;
                    }

                    // When no HRCO row matched, the earliest kept HRRT or HRNC row is used
                    // instead. Its type becomes promoteTo, and its visit count replaces idx for
                    // the REJOIN check.
                    if (emptold == "MRPE" && emptnew == "HRCO" && isBackward != "1" && lstLastEmploymentInfo.Count > 0)
                    {
                        isBackward = "1";

                        LastEmploymentInfo r = lstLastEmploymentInfo[0];

                        backwardSalary = r.NewSalary.ToString();
                        lastincDate = r.LastIncrementDate;

                        convertMthDiff = Math.Round(monthDifference(toDate, lastincDate), 1).ToString();
                        promoteTo = r.EmploymentType;

                        idx = r.Index;
                    }


                    // The rows before the match, from index idx - 2 down to 0, are scanned, and
                    // any REJOIN clears every result so the caller treats the case as
                    // non-backward. A match on the first row (idx 1) skips the scan.
                    if (isBackward == "1" && idx >= 2)
                    {
                        for (int j = idx - 2; j >= 0; j--)
                        {
                            string _code = dt.Rows[j]["CODE"].ToString().Trim().ToUpper();

                            if (_code == "REJOIN")
                            {
                               
                                    isBackward = string.Empty;
                                    backwardSalary = string.Empty;
                                    convertMthDiff = string.Empty;
                                    promoteTo = string.Empty;

                                    break;
                                }
                        }
                    }
                }
            }

            client.Close();
        }

        /// <summary>
        /// Finds the occupation of the new type that corresponds to an old occupation code. It
        /// first looks for an exact match on the full code or on the code without its first two
        /// characters, then for a code contained in the trimmed code or containing it. Table codes
        /// are trimmed and upper-cased before comparison; the old code is not. For example, old
        /// "ABCREW" is tried as "ABCREW" and then "CREW". The result is empty when nothing matches
        /// or when one row or fewer comes back.
        /// </summary>
        protected static string CheckValidOccupation(string NewEmploymentAndScheme, string OldOccupation)
        {
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            client.Open();

            BO.AccessTokenDB ak = new BO.AccessTokenDB();
            ak.SqlServer = EPayrollSession.SqlServerName;
            ak.CompanyKey = LoginSession.Company;
            ak.User = EPayrollSession.Empno;
            ak.IsEncrypt = EPayrollSession.IsEncrypt;

            string sOccu = string.Empty;
            string oldOccuX = OldOccupation.Substring(2, OldOccupation.Length - 2);

            DataSet ds = client.GetOccupationByEmploymentType(NewEmploymentAndScheme, ak);

            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];

                if (dt != null && dt.Rows.Count > 1)
                {
                    foreach (DataRow r in dt.Rows)
                    {
                        string s = r[0].ToString().ToUpper().Trim();

                        if (s == OldOccupation) //may contain code 
                        {
                            sOccu = OldOccupation;
                            break;
                        }
                        else if (s == oldOccuX) //exact code previously processed
                        {
                            sOccu = oldOccuX;
                            break;
                        }
                    }

                    if (sOccu == string.Empty)
                    {
                        foreach (DataRow r in dt.Rows)
                        {
                            string s = r[0].ToString().ToUpper().Trim();
                            if (oldOccuX.Contains(s))
                            {
                                sOccu = s;
                                break;
                            }

                            if (s.Contains(oldOccuX))
                            {
                                sOccu = s;
                                break;
                            }
                        }
                    }
                }
            }
            return sOccu;
        }


        /// <summary>
        /// True when the current occupation equals the old one, equals it without its first two
        /// characters, or contains that trimmed form. For example, old "ABCREW" accepts "CREW" and
        /// "CREW2". The old code needs at least two characters for the Substring call.
        /// </summary>
        private static bool TrimAndContainCheck(string CurrentOccupation, string OldOccupation)
        {
            string sOldOccu = string.Empty;
            sOldOccu = OldOccupation.Substring(2, OldOccupation.Length - 2);

            if (CurrentOccupation == OldOccupation)
                return true;
            else if (sOldOccu == CurrentOccupation)
                return true;
            else if (CurrentOccupation.Contains(sOldOccu))
                return true;
            else
                return false;
        }

        /// <summary>
        /// A work group change can change the leave scheme, which is looked up by employment type
        /// and work group.
        /// </summary>
        protected void ddlWorkGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetLeaveSchemeByEmploymentAndPayGruoup();
        }
    }
}
