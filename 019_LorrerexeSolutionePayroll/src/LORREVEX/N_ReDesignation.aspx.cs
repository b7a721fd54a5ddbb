/*
 * Loads an employee's current career record, lets the user choose a new employment type,
 * occupation, work group and pay group, and saves the re-designation through
 * EmployeeBALClient.TansferLORREVEX. The proposed salary comes from the static page method
 * BindNewInformation, which [WebMethod] exposes to client script. It takes a dictionary of old and
 * new values and returns the new job grade, the min/max band, the computed and new salary, the AWS
 * flag and a PB amount. GetPreviousHRRSalary and monthDifference support that calculation with
 * earlier career rows and month counts in half-month steps. The postbacks build on each other:
 * choosing an employee loads the data and the promotion type, which binds the allowed new
 * employment types, whose change loads occupations, work groups, pay groups and the leave scheme.
 * Saving then recalculates leave entitlement when the leave scheme changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.Services;
using System.Web.UI.WebControls;
using Lorrerex.Engine.Leave;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_ReDesignation : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Runs on every request. Only the first load binds the code lists, blanks the current-info
        /// grid and seeds ddlPayGroup2 with its single 5.5DAYS entry. The skip-increment value, the
        /// employee-search dialog, the readonly attributes and the result-button visibility are
        /// applied again on every request, postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Fills the employment type and department filter lists and copies the built-in
                // AWS formula setting into buitInFormula.
                LoadCodeAndBindDropDown();
                // The transfer panel stays disabled until an employee is loaded through
                // LoadByEmpNo or btnLoadByEmployee_Click.
                pnlTranfer.Enabled = false;
                // In search mode "S" the employee comes from the popup search box, so the list
                // filters and the save button start disabled; btnLoadByEmployee_Click enables the
                // save button.
                if (rdolistSearchBy.SelectedValue == "S")
                {
                    ddlEmploymentType.Enabled = false;
                    ddlDepartment.Enabled = false;
                    ddlEmployee.Enabled = false;
                    btnGenerate.Enabled = false;
                }
                gvCurrentInfo.DataSource = null;
                gvCurrentInfo.DataBind();
                // ddlPayGroup2 is read on save only when the new type is SAEE with occupation
                // FASST; in that case this single item is the pay group that is sent.
                ddlPayGroup2.Items.Insert(0, new ListItem("5.5DAYS", "5.5DAYS"));
            }

            BaseAdapter adapter = new BaseAdapter();
            // Reloaded from the ePayroll setup on every request; BindNewInformation compares its
            // own SKIP_INCREMENT parameter with "1" to decide whether the increment is forced to
            // zero.
            hidSkipIncrement.Value = adapter.LoadSetupParam("skip_increment", "ePayroll");

            // Registers the dialog that shows the employee search page in an iframe, opened from
            // btnEmpPopupSearch; the same P_LORREVEX value is also sent as CustomMessage by
            // EmployeeBind.
            JQueryDialog("divEmployeeSearch", btnEmpPopupSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx?param=P_LORREVEX");
            LoadValidationDialog(400, false);

            // Marked readonly in the browser so users cannot type into these boxes; their values
            // are set elsewhere, for example txtNewProgressionDate by LoadCurrentData.
            txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
            txtComputedWage.Attributes.Add("readonly", "readonly");
            txtNewProgressionDate.Attributes.Add("readonly", "readonly");

            // The calculation-log download button is shown only when the ShowResultButton app
            // setting is exactly "1"; BindNewInformation uses the same test to decide whether to
            // return the log at all.
            if (ConfigurationManager.AppSettings["ShowResultButton"] != null && ConfigurationManager.AppSettings["ShowResultButton"] == "1")
            {
                btnGenerateCalResult.Visible = true;
            }
        }

        /// <summary>
        /// Clears the new-position selections and the old-position labels. Hidden fields such as
        /// hfOldCareer, hfCurrentPayGroup or hfOldLeaveScheme are not touched and keep the last
        /// loaded employee's values until LoadCurrentData runs again. Setting SelectedValue to ""
        /// relies on the blank item that the bind helpers insert at index 0.
        /// </summary>
        protected void ResetControl()
        {
            ddlPromotionType.SelectedValue = "";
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
        /// Rebuilds the occupation and work group lists for the chosen new employment type, then
        /// decides whether the employee's current work group carries over.
        /// </summary>
        protected void ddlNewEmploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlNewOccupation.Items.Clear();
            ddlWorkGroup.Items.Clear();
            if (ddlNewEmploymentType.SelectedValue != string.Empty)
            {
                // Occupations come from the ETT_OCU mapping, filtered by the old job grade and old
                // occupation through LoadNewDropdown; work groups come from ETT_WG without those
                // filters.
                LoadNewDropdown(ddlNewOccupation, "JOB", lblOldJobGrade.Text);
                LoadNewDropdown(ddlWorkGroup, "WGP", "");
                // Pay group and leave scheme both depend on the new type. The leave scheme lookup
                // reads ddlWorkGroup before the old work group is restored below, so it runs a
                // second time once the group is set.
                GetPayGroupByEmployment();
                GetLeaveSchemeByEmploymentAndPayGruoup();
            }

            string newEmpType = ddlNewEmploymentType.SelectedValue;
            string oldEmpType = ddlEmploymentType.SelectedValue;

            // GEL is removed from the occupation choices for HRCO and HRNC targets. The loop runs
            // from the last index down so that removing an item does not shift the items not yet
            // visited.
            if ((newEmpType == "HRCO" || newEmpType == "HRNC") && ddlNewOccupation.Items.Count > 0)
            {
                for (int index = ddlNewOccupation.Items.Count - 1; index >= 0; index--)
                {
                    ListItem item = ddlNewOccupation.Items[index];
                    if (item.Value.Trim().ToUpper() == "GEL")
                        ddlNewOccupation.Items.Remove(item);
                }
            }

            // The old work group carries over only when the first two characters of the old and
            // new types match, for example HRRT to HRCO (both "HR"), and only if that code exists
            // in the new list. Any other pair, or an empty side, clears the selection.
            if (newEmpType != string.Empty && oldEmpType != string.Empty)
            {
                if (newEmpType.Substring(0, 2) == oldEmpType.Substring(0, 2))
                {
                    ddlWorkGroup.SelectedValue = ddlWorkGroup.Items.FindByValue(hfWorkGroup.Value) != null ? hfWorkGroup.Value : "";
                    GetLeaveSchemeByEmploymentAndPayGruoup();
                }
                else
                    ddlWorkGroup.SelectedValue = "";
            }
            else
            {
                ddlWorkGroup.SelectedValue = "";
            }
        }

        /// <summary>
        /// Binds the pay groups allowed for the new employment type. A blank first entry is added
        /// only when there are several options, so a single pay group ends up selected. When the
        /// service returns no rows the list is left as it was; after LoadCurrentData that is the
        /// current pay group alone.
        /// </summary>
        protected void GetPayGroupByEmployment()
        {
            EmployeeBALClient client = new EmployeeBALClient();
            client.Open();
            AccessToken token = GetAccessToken();
            DataSet ds = client.GetPayGroupByEmploymentType(ddlNewEmploymentType.SelectedValue, token);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                ddlPayGroup.Items.Clear();
                ddlPayGroup.DataSource = ds.Tables[0];
                ddlPayGroup.DataBind();
                if (ddlPayGroup.Items.Count > 1)
                {
                    ddlPayGroup.Items.Insert(0, new ListItem("", ""));
                    ddlPayGroup.SelectedValue = "";
                }
            }
            client.Close();
        }

        /// <summary>
        /// Shows the leave scheme for the new employment type and the selected work group. The
        /// label is cleared first, so an empty result leaves it blank; otherwise it shows the first
        /// column of the first row. btnGenerate_Click compares this label with hfOldLeaveScheme to
        /// decide whether leave must be recalculated.
        /// </summary>
        protected void GetLeaveSchemeByEmploymentAndPayGruoup()
        {
            EmployeeBALClient client = new EmployeeBALClient();
            client.Open();
            AccessToken token = GetAccessToken();
            lblLeaveScheme.Text = string.Empty;
            DataSet ds = client.GetLeaveSchemeByEmploymentType(ddlNewEmploymentType.SelectedValue, ddlWorkGroup.SelectedValue, token);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                lblLeaveScheme.Text = ds.Tables[0].Rows[0][0].ToString().Trim();
            }
            client.Close();
        }

        /// <summary>
        /// With both filters empty there is nothing to search, so the employee list is emptied and
        /// the panel disabled; otherwise the employee list is rebound for the current filters.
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
        /// Validates the new progression date against the current career record, builds a
        /// ReDesignationAndPromo record from the page and saves it. It then recalculates leave when
        /// the scheme changed and reloads the current data. Each validation failure shows an error
        /// and returns before anything is saved.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // One message text is shared by every career-ordering failure below.
            const string invalidCareerMessage = "Invalid record is found in career progression,<br>please contact HR Administrator for further assistance.";

            // Only the 1st or the 16th of a month is accepted, the same half-month boundaries that
            // monthDifference counts in; a date on the 15th, for example, is rejected.
            if (txtNewProgressionDate.Text != string.Empty && Convert.ToDateTime(txtNewProgressionDate.Text).Day != 1 && Convert.ToDateTime(txtNewProgressionDate.Text).Day != 16)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Progression date must be 1st and 16th of the month.", false, null);
                return;
            }

            // Rejects a record that repeats the current one: the same progression date together
            // with the same progression code, compared ignoring case and surrounding spaces.
            if (txtNewProgressionDate.Text != string.Empty && lblOldProgressionDate.Text != string.Empty)
            {
                if (Convert.ToDateTime(txtNewProgressionDate.Text) == Convert.ToDateTime(lblOldProgressionDate.Text) && lblOldProgressionCode.Text.Trim().ToUpper() == lblProgressionCode.Text.Trim().ToUpper())
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, invalidCareerMessage, false, null);
                    return;
                }
            }

            // Ordering rule against the current record. After a FJOIN, FSTART, REINSTATE or REJOIN
            // entry the new date must be strictly later. For any other current code an equal date
            // passes here and only an earlier date is rejected.
            if (txtNewProgressionDate.Text != string.Empty && lblOldProgressionDate.Text != string.Empty)
            {
                string oldCode = lblOldProgressionCode.Text.Trim();
                if (oldCode == "FJOIN" || oldCode == "FSTART" || oldCode == "REINSTATE" || oldCode == "REJOIN")
                {
                    if (Convert.ToDateTime(txtNewProgressionDate.Text) <= Convert.ToDateTime(lblOldProgressionDate.Text))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, invalidCareerMessage, false, null);
                        return;
                    }
                }
                else if (Convert.ToDateTime(txtNewProgressionDate.Text) < Convert.ToDateTime(lblOldProgressionDate.Text))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, invalidCareerMessage, false, null);
                    return;
                }
            }

            // From here the inputs are parsed with Convert, so the new wage, computed wage,
            // progression date, hire date and hfOldCareer must hold parseable values. Only the PB
            // bonus falls back to zero when it is blank.
            ReDesignationAndPromo promo = new ReDesignationAndPromo();
            promo.PRO = lblProgressionCode.Text;
            promo.CST = lblNewCostCenter.Text;
            promo.DIV = lblNewDivision.Text;
            promo.SEC = lblNewSection.Text;
            promo.OCU = ddlNewOccupation.SelectedValue;
            promo.NEW_EMP_TYPE = ddlNewEmploymentType.SelectedValue;
            promo.IS_INCREMENT = IsIncrement.Value;
            promo.NEW_SAL = Convert.ToDecimal(txtNewWage.Text);
            promo.PRO_DATE = Convert.ToDateTime(txtNewProgressionDate.Text);
            promo.OLD_ID = Convert.ToInt32(hfOldCareer.Value);
            promo.EMP_TYPE = ddlEmploymentType.SelectedValue;
            // The employee number comes from the search box in mode "S" and from the employee list
            // otherwise, the same rule LoadCurrentData uses, so the saved record belongs to the
            // employee that was loaded.
            if (rdolistSearchBy.SelectedValue == "S")
                promo.EMP_NO = txtEmployeeIDSearch.Text;
            else
                promo.EMP_NO = ddlEmployee.SelectedValue;
            // "R" is the same PromoType that GetNewJobGrade and BindNewInformation use for their
            // wage lookups.
            promo.PROMO_TYPE = "R";
            string empNo = promo.EMP_NO;
            promo.DEP = ddlDepartment.SelectedValue;
            promo.SCHEME = hfOldScheme.Value;
            promo.JOB = txtNewJobGrade.Text;
            promo.MODIFY_BY = EPayrollSession.sUserId;
            // Stores today's date without its time part: ToShortDateString followed by ToDateTime
            // yields midnight of the current day.
            promo.MODIFY_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            promo.PERIOD.Value = LoginSession.Period;
            promo.PERIOD.sCycle = LoginSession.Cycle;
            promo.COMPUTE = Convert.ToDecimal(txtComputedWage.Text);
            promo.HIRED_DATE = Convert.ToDateTime(lblHireDate.Text);
            promo.PB_BONUS = txtPbBonus.Text.Trim() == string.Empty ? decimal.Zero : Convert.ToDecimal(txtPbBonus.Text);
            promo.IS_AWS = IsAWS.Value;
            promo.WORKGROUP = ddlWorkGroup.SelectedValue;
            promo.APP_GRADE = ddlAppraisalRating.SelectedValue;
            promo.CATEGORY = ddlCategory.SelectedValue;
            promo.OLD_OCU = lblOldOccuaption.Text;

            // Only an SAEE target with occupation FASST takes its pay group from ddlPayGroup2;
            // every other combination uses the list bound by GetPayGroupByEmployment.
            if (ddlNewEmploymentType.SelectedValue.Trim().ToUpper() == "SAEE" && ddlNewOccupation.SelectedValue.Trim().ToUpper() == "FASST")
                promo.Pay_Group = ddlPayGroup2.SelectedValue;
            else
                promo.Pay_Group = ddlPayGroup.SelectedValue;

            // Flags a pay group change with "T" when the chosen group differs from the one loaded
            // by LoadCurrentData, ignoring case and spaces; an unchanged group sends an empty
            // string.
            if (promo.Pay_Group.Trim().ToUpper() != hfCurrentPayGroup.Value.Trim().ToUpper())
                promo.IsChangedPayGroup = "T";
            else
                promo.IsChangedPayGroup = "";

            // Both the old and the new leave scheme are sent with the record; the same pair
            // decides the leave recalculation after the save.
            promo.Old_Leave_Scheme = hfOldLeaveScheme.Value.Trim();
            promo.New_Leave_Scheme = lblLeaveScheme.Text.Trim();

            EmployeeBALClient client = new EmployeeBALClient();
            AccessTokenDB tokenDb = GetAccessTokenDB();

            // The save happens before the leave step, so a later leave failure is only reported as
            // a message; nothing in this method reverses the saved record.
            client.TansferLORREVEX(promo, tokenDb);

            // Leave entitlement is recalculated only when the leave scheme changed, compared
            // ignoring case. With the time solution and leave module enabled, Compute is invoked
            // by reflection with company, employee and year, and only a false result shows the
            // warning, not a null one. Otherwise, if RuneLeave is set, Leave_Handler computes the
            // entitlement and its ErrMsg is shown on failure.
            if (hfOldLeaveScheme.Value.Trim().ToUpper() != lblLeaveScheme.Text.Trim().ToUpper())
            {
                if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                {
                    object result = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[] { LoginSession.Company, empNo, LoginSession.Year });
                    if (result != null && !(bool)result)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Exit record save successful.<br> Leave entitlement calculation NOT success.", false, null);
                    }
                }
                else if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                {
                    Leave_Handler leaveHandler = new Leave_Handler();
                    bool calculated = leaveHandler.EnterpriseCalculateEntitlement(empNo, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField);
                    if (!calculated)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Info, "Leave entitlement calculation NOT success.<br>" + leaveHandler.ErrMsg, false, null);
                    }
                }
            }

            // Reloads the career record so the grid and the old-position labels show the new
            // progression. The success message is raised even when a leave warning was raised
            // above.
            LoadCurrentData();
            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadByEmpNo();
        }

        /// <summary>
        /// Shared by the employee-list change and the load button: binds appraisal ratings, clears
        /// the form, then loads the career record. The promotion type is loaded and the panel
        /// enabled only when an employee is identified, either from the list or from the search
        /// box.
        /// </summary>
        private void LoadByEmpNo()
        {
            // Ratings are bound before LoadCurrentData, which then selects the employee's current
            // grade in this list when that grade exists.
            LoadCodeAndBindDropDown(ddlAppraisalRating, "OVL");
            ResetControl();
            LoadCurrentData();
            if (ddlEmployee.SelectedValue != string.Empty || txtEmployeeIDSearch.Text != string.Empty)
            {
                LoadPromotionType();
                pnlTranfer.Enabled = true;
            }
            else
            {
                pnlTranfer.Enabled = false;
            }
        }

        /// <summary>
        /// Binds a list from the active codes of one category. OCU and EDU lookups are further
        /// filtered by their mapping to the selected new employment type or new occupation. A
        /// computed DESC_CODE column builds each item's text as the second column's value followed
        /// by the first in brackets, for example "Sales [SL]", and the default view sorts by the
        /// second column. A blank item is always inserted first, even when no rows are returned.
        /// </summary>
        private void LoadCodeAndBindDropDown(DropDownList ddl, string CodeType)
        {
            AccessToken token = GetAccessToken();
            Code code = new Code();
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

            CodeBALClient client = new CodeBALClient();
            DataTable table = client.LoadCodeandDescriptionbyCategoryandIsActive(code, token).Tables[0];
            if (table.Rows.Count > 0)
            {
                DataColumn descCode = table.Columns.Add("DESC_CODE");
                descCode.Expression = table.Columns[1].ColumnName + "+' ['+" + table.Columns[0].ColumnName + "+']'";
                table.DefaultView.Sort = table.Columns[1].ColumnName + " ASC";
                ddl.DataSource = table;
                ddl.DataBind();
            }
            // For appraisal ratings any bound NONE item is removed and a fresh one is appended, so
            // NONE appears exactly once, after the sorted ratings.
            if (CodeType == "OVL")
            {
                ddl.Items.Remove(ddl.Items.FindByValue("NONE"));
                ddl.Items.Add(new ListItem("NONE", "NONE"));
            }
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Like the code binder, but reads codes mapped to the new employment type through
        /// WageHeader.OccuMap. Code2 carries the old occupation and Code3 the old job grade, and
        /// FreeVar is "R". For WGP, FreeVar and Code3 are cleared, so work groups are not filtered
        /// by job grade. The mapType is set per code type: ETT_WG, ETT_OCU or OCU_EDU.
        /// </summary>
        private void LoadNewDropdown(DropDownList ddl, string codeType, string oldJobGrade)
        {
            AccessToken token = GetAccessToken();
            WageHeader header = new WageHeader();
            header.CodeType = codeType;
            header.OccuMap.Code = ddlNewEmploymentType.SelectedValue;
            header.OccuMap.Code3 = oldJobGrade;
            header.OccuMap.Code2 = lblOldOccuaption.Text;
            header.FreeVar = "R";
            if (codeType == "WGP")
            {
                header.OccuMap.mapType = "ETT_WG";
                header.FreeVar = "";
                header.OccuMap.Code3 = "";
            }
            if (codeType == "JOB")
            {
                header.OccuMap.mapType = "ETT_OCU";
            }
            if (codeType == "EDU")
            {
                header.OccuMap.mapType = "OCU_EDU";
            }

            CodeBALClient client = new CodeBALClient();
            DataTable table = client.LoadCodeByEmptTypeAndCodeAndJobGradeDataSet(header, token).Tables[0];
            if (table.Rows.Count > 0)
            {
                DataColumn descCode = table.Columns.Add("DESC_CODE");
                descCode.Expression = table.Columns[1].ColumnName + "+' ['+" + table.Columns[0].ColumnName + "+']'";
                table.DefaultView.Sort = table.Columns[1].ColumnName + " ASC";
                ddl.DataSource = table;
                ddl.DataBind();
            }
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Initial bind of the filter lists. HRCA, HRIC, SATM and SAGA are removed from the
        /// employment type filter, so employees of those types cannot be picked through it. In
        /// search mode LoadCurrentData warns when the loaded employee's type is missing from this
        /// list.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {
            LoadCodeAndBindDropDown(ddlEmploymentType, "ETT");
            LoadCodeAndBindDropDown(ddlDepartment, "DEP");
            if (ddlEmploymentType.Items.Count > 0)
            {
                foreach (string excluded in new[] { "HRCA", "HRIC", "SATM", "SAGA" })
                {
                    ListItem item = ddlEmploymentType.Items.FindByValue(excluded);
                    if (item != null)
                        ddlEmploymentType.Items.RemoveAt(ddlEmploymentType.Items.IndexOf(item));
                }
            }

            BaseAdapter adapter = new BaseAdapter();
            // Copies the builtin_aws_formula setup value into a hidden field; BindNewInformation
            // reads the same setup value on its own.
            buitInFormula.Value = adapter.LoadSetupParam("builtin_aws_formula", "ePayroll");
        }

        /// <summary>
        /// Rebinds the employee list for the selected employment type and department. The search
        /// window starts today and ends on the last day of LoginSession.Year: the 1st of December
        /// plus one month minus one day. A blank first item leaves nothing selected until the user
        /// chooses.
        /// </summary>
        private void EmployeeBind()
        {
            EmployeeBALClient client = new EmployeeBALClient();
            AccessTokenDB tokenDb = GetAccessTokenDB();
            FilterBy filter = new FilterBy();
            filter.EmploymentType = ddlEmploymentType.SelectedValue;
            filter.Department = ddlDepartment.SelectedValue;

            EmployeeSearchParam searchParam = new EmployeeSearchParam();
            searchParam.Year = LoginSession.Year;
            searchParam.StartDate = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            searchParam.EndDate = new DateTime(int.Parse(searchParam.Year), 12, 1).AddMonths(1).AddDays(-1d);
            searchParam.XQuery = EPayrollSession.XQuery;
            searchParam.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            filter.CustomMessage = "P_LORREVEX";

            List<EmployeeNN> employees = client.GetEmpNoByEmploymentTypeAndDepartment(searchParam, filter, tokenDb);
            ddlEmployee.Items.Clear();
            ddlEmployee.DataSource = employees;
            ddlEmployee.DataBind();
            ddlEmployee.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Formats a date string for display. Empty input and the fixed year-1900 placeholder the
        /// code compares against both give a blank; any other value must parse with
        /// Convert.ToDateTime.
        /// </summary>
        public string GetDate(string date)
        {
            if (date == string.Empty)
                return "";
            else if (Convert.ToDateTime(date) == Convert.ToDateTime("1900-01-01"))
                return "";
            else
                return Convert.ToDateTime(date).ToShortDateString();
        }

        /// <summary>
        /// Loads the employee's career record and fills the old-position labels and hidden fields
        /// from the first row of the first table. It then sets the default new progression date
        /// from the payroll period. Later handlers on this page read these hidden fields:
        /// hfOldCareer and hfOldScheme on save, hfWorkGroup on a type change, and hfCurrentPayGroup
        /// and hfOldLeaveScheme for the change checks.
        /// </summary>
        protected void LoadCurrentData()
        {
            FilterBy filter = new FilterBy();
            if (rdolistSearchBy.SelectedValue == "S")
                filter.EmpNo = txtEmployeeIDSearch.Text;
            else
                filter.EmpNo = ddlEmployee.SelectedValue;
            // Also stores the selected employee number in the session.
            EPayrollSession.SelectedEmpNo = filter.EmpNo;

            // Builds the database token directly from session values; the static methods further
            // down build it the same way because they cannot call the instance helper.
            AccessTokenDB tokenDb = new AccessTokenDB();
            tokenDb.SqlServer = EPayrollSession.SqlServerName;
            tokenDb.CompanyKey = LoginSession.Company;
            tokenDb.User = EPayrollSession.Empno;
            tokenDb.IsEncrypt = EPayrollSession.IsEncrypt;

            EmployeeBALClient client = new EmployeeBALClient();
            // The first table holds the career rows, which feed the grid and the current values;
            // the second table may hold a PERIOD and CYCLE that override the login period.
            DataSet ds = client.GetCaeerRecordByEmpNoLORREVEX(filter, tokenDb);
            DataTable table = ds.Tables[0];
            gvCurrentInfo.DataSource = table;
            gvCurrentInfo.DataBind();

            // Row 0 is taken as the current career record. With no rows, the labels keep what
            // ResetControl left and only the date defaults below run.
            if (table != null && table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                ddlPayGroup.Items.Clear();
                string employmentType = row["EMPLOYMENT_TYPE"].ToString().Trim();
                lblHireDate.Text = Convert.ToDateTime(row["HIRED_DATE"]).ToShortDateString();
                hfEducation.Value = row["EDUCATION_CODE"].ToString().Trim();
                hfOldCareer.Value = row["CAREERID"].ToString();
                hfOldOccu.Value = row["OCCUPATION"].ToString().Trim();
                lblOldOccuaption.Text = row["OCCUPATION"].ToString().Trim();
                lblOldTier.Text = row["TIER"].ToString().Trim();
                lblOldJobGrade.Text = row["JOBGRADE"].ToString().Trim();
                lblNewCostCenter.Text = row["COST_CENTRE"].ToString().Trim();
                lblNewDivision.Text = row["DIVISION"].ToString().Trim();
                lblNewSection.Text = row["SECTION"].ToString().Trim();
                lblOldProgressionCode.Text = row["CODE"].ToString();
                lblOldProgressionDate.Text = Convert.ToDateTime(row["PAY_EFFECTIVE_DATE"]).ToShortDateString();
                lblOldEducation.Text = row["EDUCATION_CODE"].ToString();

                // In search mode the filter lists were not used, so they are set to match the
                // loaded employee. If the employee's type was removed from the list by
                // LoadCodeAndBindDropDown, the selection is cleared and a warning is shown.
                if (rdolistSearchBy.SelectedValue == "S")
                {
                    if (ddlEmploymentType.Items.FindByValue(employmentType) != null)
                    {
                        ddlEmploymentType.SelectedValue = employmentType;
                    }
                    else
                    {
                        ddlEmploymentType.SelectedIndex = -1;
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Only hourly rated and hourly-floor managers.", false, null);
                    }
                    ddlDepartment.SelectedValue = row["DEPARTMENT"].ToString().Trim();
                }

                hfOldEmpt.Value = ddlEmploymentType.SelectedValue;
                lblOldAppraisalGrade.Text = row["GRADE"].ToString().Trim();
                hfOldScheme.Value = row["SCHEME"].ToString().Trim();
                hfDepTier.Value = row["TIER"].ToString();
                hfOldSalary.Value = row["NEW_SALARY"].ToString();
                hfWorkGroup.Value = row["WORKGROUP"].ToString().Trim();
                // An empty AWS date is kept empty instead of being parsed.
                hfAwsBonus.Value = row["AWS_DATE"].ToString() != "" ? Convert.ToDateTime(row["AWS_DATE"]).ToShortDateString() : "";
                hfNexAwsBonus.Value = row["NEXT_AWS_DATE"].ToString() != "" ? Convert.ToDateTime(row["NEXT_AWS_DATE"]).ToShortDateString() : "";
                // The current appraisal grade is preselected only when it exists in the rating
                // list; otherwise the blank entry is selected.
                ddlAppraisalRating.SelectedValue = ddlAppraisalRating.Items.FindByValue(lblOldAppraisalGrade.Text) != null ? lblOldAppraisalGrade.Text : "";
                // Adds the employee's name as the first list item, with the search-box text as its
                // value.
                ddlEmployee.Items.Insert(0, new ListItem(row["EMP_NAME"].ToString().Trim(), txtEmployeeIDSearch.Text));
                hfOldPayGroup.Value = row["PAY_GROUP"].ToString().Trim();
                // The pay group list starts with only the current pay group, and
                // GetPayGroupByEmployment replaces it once a new employment type is chosen.
                // hfCurrentPayGroup keeps the same value for the change check on save.
                ddlPayGroup.Items.Insert(0, new ListItem(hfOldPayGroup.Value, hfOldPayGroup.Value));
                hfCurrentPayGroup.Value = row["PAY_GROUP"].ToString().Trim();
                ddlCategory.Items.Clear();
                // Category choices are rebound on every load; the employee's category is selected
                // if it is in the list, otherwise the blank entry.
                LoadCodeAndBindDropDown(ddlCategory, "CAT");
                string category = row["CATEGORY"].ToString().Trim();
                ddlCategory.SelectedValue = ddlCategory.Items.FindByValue(category) != null ? category : "";
                hfOldLeaveScheme.Value = row["LEAVE_SCHEME"].ToString().Trim();
            }

            // Finds the last increment date: the first row, in table order, whose review date
            // falls after year 1900 wins. Each row without such a date writes the hire date from
            // row 0 before moving on, so the hire date remains when no row qualifies. With no
            // rows, nothing is set.
            for (int index = 0; index < table.Rows.Count; index++)
            {
                string reviewDate = table.Rows[index]["INCRE_REVIEW_DATE"].ToString().Trim();
                if (reviewDate != string.Empty && Convert.ToDateTime(reviewDate).Year > 1900)
                {
                    hfLastIncrementDate.Value = Convert.ToDateTime(reviewDate).ToShortDateString();
                    break;
                }
                hfLastIncrementDate.Value = Convert.ToDateTime(table.Rows[0]["HIRED_DATE"]).ToShortDateString();
            }

            // The second table can override the login period and cycle used for the default date.
            // The period is read as yyyyMM from its first six characters.
            table = ds.Tables[1];
            string empType = ddlEmploymentType.SelectedValue.Trim();
            string period = LoginSession.Period;
            string cycle = LoginSession.Cycle;
            if (table != null && table.Rows.Count > 0)
            {
                period = table.Rows[0]["PERIOD"].ToString();
                cycle = table.Rows[0]["CYCLE"].ToString();
            }

            DateTime periodStart;
            // SAEE, SATM and SAGA employees, and monthly-cycle periods, default to the 1st of the
            // period month; other cycles default to the 16th. For the SA types, the hidden min and
            // max fields limit the picker to that month, from the 1st to the last day, found by
            // adding a month and stepping back one day.
            if (empType == "SAEE" || empType == "SATM" || empType == "SAGA" || cycle == "M")
            {
                periodStart = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);
                txtNewProgressionDate.Text = new DateTime(periodStart.Year, periodStart.Month, 1).ToShortDateString();
                if (empType == "SAEE" || empType == "SATM" || empType == "SAGA")
                {
                    hfMinDate.Value = new DateTime(periodStart.Year, periodStart.Month, 1).ToShortDateString();
                    hfMaxDate.Value = periodStart.AddMonths(1).AddDays(-1d).ToShortDateString();
                    txtNewProgressionDate.CssClass = "effective-date txtNumber epayroll_dt_picker";
                }
                else
                {
                    txtNewProgressionDate.CssClass = "effective-date txtNumber";
                }
            }
            else
            {
                txtNewProgressionDate.CssClass = "effective-date txtNumber";
                periodStart = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);
                txtNewProgressionDate.Text = new DateTime(periodStart.Year, periodStart.Month, 16).ToShortDateString();
            }
        }

        /// <summary>
        /// Looks up the job grade for the new occupation and employment type under the old scheme,
        /// using the ETT_OCU mapping with promo type R for the login period. The grade is the CODE
        /// of the first row of the second result table. A dataset without exactly two tables, or an
        /// empty second table, returns an empty string.
        /// </summary>
        public static string GetNewJobGrade(string newEmpType, string newOccu, string oldScheme)
        {
            string jobGrade = string.Empty;
            EmployeeBALClient client = new EmployeeBALClient();
            WageHeader header = new WageHeader();
            AccessTokenDB tokenDb = new AccessTokenDB();
            tokenDb.SqlServer = EPayrollSession.SqlServerName;
            tokenDb.CompanyKey = LoginSession.Company;
            tokenDb.User = EPayrollSession.Empno;
            tokenDb.IsEncrypt = EPayrollSession.IsEncrypt;

            header.OccuMap.mapType = "ETT_OCU";
            header.OccuMap.Code = newOccu;
            header.OccuMap.Code2 = newEmpType;
            header.PERIOD.Value = LoginSession.Period;
            header.PromoType = "R";
            header.SCHEME = oldScheme;

            DataSet ds = client.GetWageDataByOcuupationAndEmploymentAndScheme(header, tokenDb);
            if (ds != null && ds.Tables.Count == 2)
            {
                DataTable jobGradeTable = ds.Tables[1];
                if (jobGradeTable != null && jobGradeTable.Rows.Count > 0)
                {
                    jobGrade = jobGradeTable.Rows[0]["CODE"].ToString().Trim();
                }
            }
            return jobGrade;
        }

        /// <summary>
        /// Computes the proposed salary for a re-designation and returns it as a one-item list. In
        /// order: it detects a backward conversion (an earlier career row already in the target
        /// position) and counts months since the last increment, capped at 60. It parses the
        /// appraisal grade into a tier and range, reads the increment rate and computes the
        /// increment. It builds a subtotal, scales and rounds it, adds the built-in AWS, clamps it
        /// to the new band and adds any special AI. Last, it decides the AWS flag and the PB
        /// amount, appending every step to a log.
        /// </summary>
        [WebMethod]
        public static List<MyObj> BindNewInformation(Dictionary<string, object> param)
        {
            StringBuilder log = new StringBuilder();
            DataTable wageTable;
            bool isIncrement = false;
            WageHeader whObj = new WageHeader();

            // Every key read here must be present, since a missing key throws before any work is
            // done. LAST_AWS may be empty, which leaves lastAwsDate at DateTime.MinValue as the
            // no-date marker.
            string oldOccu = param["OLD_OCCU"].ToString();
            string oldEmpType = param["OLD_EMPTYPE"].ToString();
            string oldJobGrade = param["OLD_JOBGRADE"].ToString();
            string oldGrade = param["OLD_GRADE"].ToString();
            string oldScheme = param["OLD_SCHEME"].ToString();
            decimal lastSalary = Convert.ToDecimal(param["OLD_SAL"]);
            DateTime lastAwsDate = param["LAST_AWS"].ToString() == string.Empty ? default(DateTime) : Convert.ToDateTime(param["LAST_AWS"]);
            string newEmpType = param["NEW_EMPT"].ToString().Trim();
            string newOccu = param["NEW_OCCUP"].ToString().Trim();
            // This grade is used to match earlier career rows in GetPreviousHRRSalary; it is
            // replaced later when the main wage lookup returns a job grade.
            string newJobGrade = GetNewJobGrade(newEmpType, newOccu, oldScheme);
            string education = param["EDUCATION"].ToString();
            BaseAdapter setupAdapter = new BaseAdapter();
            // A null setup value becomes an empty string, which turns off the built-in AWS step
            // below.
            string awsFormula = (setupAdapter.LoadSetupParam("builtin_aws_formula", "ePayroll") ?? string.Empty).Trim();
            DateTime hiredDate = Convert.ToDateTime(param["HIRIED_DATE"]);
            whObj.EmpNo = param["EMP_NO"].ToString();
            whObj.SCHEME = param["SCHEME"].ToString();
            whObj.DEPARTMENT = param["DEPARTMENT"].ToString();
            whObj.WAGE_TYPE = 1;
            DateTime lastIncrementDate = Convert.ToDateTime(param["LAST_INC"]);
            DateTime effectiveDate = Convert.ToDateTime(param["EFF_DATE"]);
            string TierDept = param["DEPT_TIER"].ToString().Trim();
            // Compared with "1" twice below to force the increment to zero.
            string skipIncrement = param["SKIP_INCREMENT"].ToString().Trim();

            log.Append("\r\nEmp No: " + whObj.EmpNo);
            log.Append("\r\nHired Date: " + hiredDate.ToString());
            log.Append("\r\nLAST AWS DATE: " + lastAwsDate.ToString());
            log.Append("\r\nLast Basic Salary: " + lastSalary.ToString());

            string appraisalCode = string.Empty;
            string appraisalRange = string.Empty;
            decimal monthDiff = default(decimal);
            decimal minAmount = default(decimal);
            decimal maxAmount = default(decimal);
            decimal monthlyToHourlyIncrement = default(decimal);
            MyObj result = new MyObj();
            List<MyObj> results = new List<MyObj>();

            AccessTokenDB tokenDb = new AccessTokenDB();
            tokenDb.SqlServer = EPayrollSession.SqlServerName;
            tokenDb.CompanyKey = LoginSession.Company;
            tokenDb.User = EPayrollSession.Empno;
            tokenDb.IsEncrypt = EPayrollSession.IsEncrypt;
            EmployeeBALClient client = new EmployeeBALClient();

            string isBackward = string.Empty;
            bool isRejoin = false;
            string convertMonthDiff = string.Empty;
            string backwardSalary = string.Empty;
            bool isBackwardScenario = false;
            bool isFixedSpRate = false;
            bool isHourlyToMonthlyBackward = false;
            List<DateTime> lastConversionDates = new List<DateTime>();
            string redesignTo = string.Empty;

            log.Append("\r\n\r\nBackWard Scenario Checking\r\n-------------------------");
            // The backward check runs only when both types are given and the pair, sometimes
            // together with the old occupation, is one of those listed. For any other pair,
            // monthDiff is measured in the usual way below and convertedMonths stays 0.
            if (newEmpType != string.Empty && oldEmpType != string.Empty)
            {
                bool backwardCase =
                    (oldEmpType == "HRCO" && newEmpType == "HRRT") ||
                    (oldEmpType == "HRCO" && newEmpType == "HRNC") ||
                    (oldEmpType == "MRPE" && newEmpType == "HRRT") ||
                    (oldEmpType == "MRPE" && newEmpType == "HRCO") ||
                    (oldEmpType == "HRRT" && newEmpType == "HRRT" && oldOccu == "GEL") ||
                    (oldEmpType == "MRRT" && newEmpType == "HRRT" && oldOccu == "M-GEL") ||
                    (oldEmpType == "MRPE" && newEmpType == "HRNC") ||
                    (oldEmpType == "MRRT" && newEmpType == "HRNC" && oldOccu == "M-GEL") ||
                    (oldEmpType == "HRNC" && newEmpType == "HRNC" && oldOccu == "CCRW") ||
                    (oldEmpType == "HRCO" && newEmpType == "HRCO" && oldOccu == "CCRW") ||
                    (oldEmpType == "HRRT" && newEmpType == "HRRT" && oldOccu == "CCRW") ||
                    ((oldEmpType == "HRGE" || oldEmpType == "MRGE") && newEmpType == "HRFM") ||
                    (oldEmpType == "HRFM" && (newEmpType == "HRGE" || newEmpType == "MRGE")) ||
                    (oldEmpType == "HRGE" && newEmpType == "MRGE") ||
                    (oldEmpType == "MRGE" && newEmpType == "HRGE") ||
                    (oldEmpType == "MRPE" && newEmpType == "MRRT") ||
                    (oldEmpType == "MRRT" && (newEmpType == "HRNC" || newEmpType == "HRRT")) ||
                    ((oldEmpType == "HRCO" || oldEmpType == "HRRT" || oldEmpType == "HRNC") && newEmpType == "MRRT");

                if (backwardCase)
                {
                    isBackwardScenario = true;
                    log.Append("\r\nIs BackWard Scenario = YES");
                    // Fills the ref values. On a matching earlier career row it sets isBackward to
                    // "1" along with backwardSalary and convertMonthDiff. It sets isRejoin when a
                    // REJOIN precedes that row, and redesignTo on the MRPE paths. For the pairs
                    // that collect them, it adds PROM/REDESIGN/DEMOTE dates to
                    // lastConversionDates.
                    GetPreviousHRRSalary(oldEmpType, newEmpType, oldOccu, newOccu, newJobGrade, whObj.EmpNo, effectiveDate.ToString(), ref isBackward, ref isRejoin, ref convertMonthDiff, ref backwardSalary, ref lastConversionDates, ref redesignTo);

                    if (isBackward == "1")
                        log.Append("\r\nBackward Re-Designation from " + oldEmpType + " (" + oldOccu + ") to " + newEmpType + " (" + newOccu + ").");
                    else
                        log.Append("\r\nNon-Backward Conversion.");

                    // Only logged here; the redesignTo value itself chooses the rate table further
                    // down.
                    if (isBackward == "1" && oldEmpType == "MRPE" && newEmpType == "HRCO" && !string.IsNullOrEmpty(redesignTo) && redesignTo != newEmpType)
                        log.Append("\r\nBackward " + redesignTo + " found instead of " + newEmpType + ", use " + redesignTo + " to calculate new salary.");

                    // When no backward row was found but conversion dates were collected, the
                    // first collected date replaces the last increment date. More than 12 months
                    // from that date to the effective date forces the SP tier; for example, 14.5
                    // months sets isFixedSpRate.
                    if (isBackward != "1" && lastConversionDates.Count > 0)
                    {
                        lastIncrementDate = lastConversionDates[0];
                        isFixedSpRate = Math.Round(monthDifference(lastIncrementDate, effectiveDate), 1) > 12m;
                        log.Append("\r\nNo backward record found, get last increment date from previous PROMOTED/REDESIGNATED/DEMOTED progression date.");
                        log.Append("\r\nLast Increment Date: " + lastIncrementDate.ToString());
                    }

                    // Hourly HRCO, HRNC or HRRT going to MRRT do the same even when a backward row
                    // exists, so their months run from the first collected PROM/REDESIGN/DEMOTE
                    // date.
                    if (isBackward == "1" && lastConversionDates.Count > 0 && (oldEmpType == "HRCO" || oldEmpType == "HRNC" || oldEmpType == "HRRT") && newEmpType == "MRRT")
                    {
                        lastIncrementDate = lastConversionDates[0];
                        isFixedSpRate = Math.Round(monthDifference(lastIncrementDate, effectiveDate), 1) > 12m;
                        log.Append("\r\nBackward record found, get last PROMOTED/REDESIGNATED/DEMOTED progression date.");
                        log.Append("\r\nLast Increment Date: " + lastIncrementDate.ToString());
                    }
                }
                else
                {
                    log.Append("\r\nIs BackWard Scenario = NO");
                }
            }

            // Backward values arrive as strings, and an empty string becomes zero. The converted
            // month count is capped at 60, and more than 12 months forces the SP tier; for
            // example, 75.5 becomes 60 and fixes the tier.
            decimal backwardSalaryAmount = !string.IsNullOrEmpty(backwardSalary) ? Convert.ToDecimal(backwardSalary) : decimal.Zero;
            string backwardFlag = isBackward;
            decimal convertedMonths = !string.IsNullOrEmpty(convertMonthDiff) ? Convert.ToDecimal(convertMonthDiff) : decimal.Zero;
            if (convertedMonths > 60m)
                convertedMonths = 60m;
            if (convertedMonths > 12m)
            {
                isFixedSpRate = true;
            }
            if (backwardSalaryAmount > decimal.Zero)
            {
                log.Append("\r\nBack Ward Salary: " + backwardSalaryAmount.ToString());
                log.Append("\r\nNumber of Backward Converted Month:" + convertedMonths.ToString() + "(Capped: 5 years (60 months)\r\n------------------------------\r\n");
            }
            log.Append("\r\n-------------------------");

            bool isFromMonthlyGel = false;
            // Marks hourly HRCO, HRNC or HRRT returning to MRRT with a backward row. On this path
            // the subtotal is not scaled, the built-in AWS step is skipped, and the AWS cycle
            // rules below differ.
            if (isBackward == "1" && (oldEmpType == "HRCO" || oldEmpType == "HRNC" || oldEmpType == "HRRT") && newEmpType == "MRRT")
                isHourlyToMonthlyBackward = true;

            // Without a recorded AWS date, or on the hourly-to-monthly backward path, the AWS
            // window starts at the last increment date.
            if (lastAwsDate == default(DateTime) || isHourlyToMonthlyBackward)
                lastAwsDate = lastIncrementDate;

            // Periods are the year followed by the two-digit month, for example "<year>03" for
            // March, which matches the yyyyMMdd parse used for the AWS window later.
            string fromPeriod;
            if (lastAwsDate == default(DateTime))
                fromPeriod = hiredDate.Year.ToString() + hiredDate.Month.ToString().PadLeft(2, '0');
            else
                fromPeriod = lastAwsDate.Year.ToString() + lastAwsDate.Month.ToString().PadLeft(2, '0');
            string toPeriod = effectiveDate.Year.ToString() + effectiveDate.Month.ToString().PadLeft(2, '0');
            log.Append("\r\nPeriod From / To: " + fromPeriod + " / " + toPeriod);

            // Months used for the increment. For the listed non-backward conversions that follow a
            // REJOIN, and for non-backward MRPE to HRCO, they run from the hire date to the
            // effective date; for other non-backward cases, from the last increment date. A
            // backward conversion leaves monthDiff at 0 here and uses convertedMonths instead.
            if (((oldEmpType == "HRCO" && newEmpType == "HRRT") || (oldEmpType == "MRPE" && newEmpType == "HRRT") || (oldEmpType == "MRPE" && newEmpType == "HRCO") || (oldEmpType == "MRPE" && newEmpType == "HRNC")) && backwardFlag == string.Empty && isRejoin)
            {
                monthDiff = Math.Round(monthDifference(effectiveDate, hiredDate), 1);
                log.Append("\r\nMonth Different: Non-Backward Conversion (REJOIN case) Calculation for HRRT/HRCO/HRNC (Hired Date to current effective Date: " + monthDiff.ToString());
            }
            else if (oldEmpType == "MRPE" && newEmpType == "HRCO" && backwardFlag == string.Empty)
            {
                monthDiff = Math.Round(monthDifference(effectiveDate, hiredDate), 1);
                log.Append("\r\nMonth Different: Non-Backward Conversion Calculation for MRPE to HRCO (Hired Date to current effective Date: " + monthDiff.ToString());
            }
            else if (backwardFlag == string.Empty)
            {
                monthDiff = Math.Round(monthDifference(lastIncrementDate, effectiveDate), 1);
                log.Append("\r\nMonth Different from Last Increment Date to Effective Date: " + monthDiff.ToString());
            }

            // Caps the count at 60 months; more than 12 forces the SP tier, the same rule as for
            // the backward count.
            if (monthDiff > 60m)
            {
                monthDiff = 60m;
                log.Append("\r\nMonth Different capped at 60 months/5 years. ");
            }
            if (monthDiff > 12m)
            {
                isFixedSpRate = true;
            }

            // Marks MRRT staff with occupation M-GEL moving to HRRT, HRCO or HRNC. The flag keeps
            // those moves out of the MT2HR increment path and the monthly-to-hourly appWage
            // substitution below.
            if ((newEmpType == "HRRT" || newEmpType == "HRCO" || newEmpType == "HRNC") && oldEmpType == "MRRT" && oldOccu == "M-GEL")
                isFromMonthlyGel = true;
            if (newEmpType == "HRCO" && oldEmpType == "MRRT" && oldOccu == "M-GEL")
                isFromMonthlyGel = true;
            if (newEmpType == "HRRT" && oldEmpType == "MRRT" && oldOccu == "M-GEL")
                isFromMonthlyGel = true;

            string AppraisalTier = "";
            // The appraisal grade is parsed only when it is longer than five characters. The first
            // two characters give the code, and three characters give the range: from index 3, or
            // from index 4 when the code is SI, which is then renamed SR. For example "EP MAX"
            // yields EP and MAX. A shorter or empty grade leaves both empty, so appWage stays 0.
            if (oldGrade != string.Empty && oldGrade.Length > 5)
            {
                if (oldGrade.ToLower() == "none")
                {
                    appraisalCode = "";
                    appraisalRange = "0";
                }
                else
                {
                    appraisalCode = oldGrade.Substring(0, 2);
                    if (appraisalCode == "SI")
                    {
                        appraisalCode = "SR";
                        appraisalRange = oldGrade.Substring(4, 3);
                    }
                    else
                    {
                        appraisalRange = oldGrade.Substring(3, 3);
                    }
                }
            }

            // Codes map to tiers 1 to 4. Any other code leaves the tier empty, so no rate row
            // matches and appWage stays 0 unless the SP override below sets the tier.
            if (appraisalCode == "UA") AppraisalTier = "1";
            if (appraisalCode == "SR") AppraisalTier = "2";
            if (appraisalCode == "SP") AppraisalTier = "3";
            if (appraisalCode == "EP") AppraisalTier = "4";

            log.Append("\r\nAppraisal Range: " + appraisalRange);
            log.Append("\r\nAppraisal Tier: " + AppraisalTier);
            // More than 12 counted months fixes tier 3, the tier that code SP maps to, regardless
            // of the appraisal.
            if (isFixedSpRate)
            {
                AppraisalTier = "3";
                log.Append("\r\nAppraisal Tier fixed at SP Rate for more than 1 year of backward conversion: " + AppraisalTier);
            }

            // The first rate header describes the old position. SAEE and SATM are keyed by
            // education instead of job grade; all other types by job grade, with education
            // cleared.
            whObj = new WageHeader();
            whObj.TIER = AppraisalTier;
            whObj.SCHEME = oldScheme;
            whObj.OCCUPATION_CODE = oldOccu;
            whObj.EMPLOYMENT_TYPE = oldEmpType;
            whObj.JOB_GRADE = oldJobGrade;
            whObj.EDUCATION_CODE = education;
            if (oldEmpType == "SAEE" || oldEmpType == "SATM")
                whObj.JOB_GRADE = string.Empty;
            else
                whObj.EDUCATION_CODE = string.Empty;

            // MRRT going to HRCO or HRNC, not from M-GEL, reads a rate from the MT2HR mapping at
            // the department tier, using the wage type 3 row for the appraisal tier, with the
            // range choosing MIN, MID or MAX. The value becomes appWage only for HRCO targets,
            // below.
            if (oldEmpType == "MRRT" && (newEmpType == "HRCO" || newEmpType == "HRNC") && !isFromMonthlyGel)
            {
                whObj.TIER = TierDept;
                whObj.WAGE_TYPE = 1;
                whObj.JOB_GRADE = oldJobGrade;
                whObj.OccuMap.mapType = "MT2HR";
                wageTable = client.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, tokenDb).Tables[0];
                DataRow incrementRow = wageTable.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == "3" && x["TIER"].ToString().Trim() == AppraisalTier);
                if (incrementRow != null)
                {
                    if (appraisalRange == "MIN")
                    {
                        monthlyToHourlyIncrement = Convert.ToDecimal(incrementRow["MIN_AMT"]);
                    }
                    if (appraisalRange == "MID")
                    {
                        monthlyToHourlyIncrement = Convert.ToDecimal(incrementRow["MID_AMT"]);
                    }
                    if (appraisalRange == "MAX")
                    {
                        monthlyToHourlyIncrement = Convert.ToDecimal(incrementRow["MAX_AMT"]);
                    }
                }
                log.Append("\r\nMonthly MRRT to Hourly, Get wage from MT2HR");
                log.Append("\r\nIncrement Monthly to Hourly: " + monthlyToHourlyIncrement.ToString());
            }

            // For these conversions the increment rate is read from the new occupation and type
            // instead of the old ones.
            bool useNewOccupation =
                (oldEmpType == "MRRT" && (newEmpType == "HRRT" || newEmpType == "HRCO" || newEmpType == "HRNC")) ||
                (oldEmpType == "MRPE" && (newEmpType == "HRRT" || newEmpType == "HRNC")) ||
                (oldEmpType == "MRGE" && newEmpType == "HRGE");
            if (useNewOccupation)
            {
                whObj.OCCUPATION_CODE = newOccu;
                whObj.EMPLOYMENT_TYPE = newEmpType;
            }
            // MRGE to HRFM reads its rates for occupation GEL under HRGE.
            if (oldEmpType == "MRGE" && newEmpType == "HRFM")
            {
                whObj.OCCUPATION_CODE = "GEL";
                whObj.EMPLOYMENT_TYPE = "HRGE";
            }
            // A backward conversion also reads rates from the new position, except HRGE to MRGE,
            // which keeps the old one.
            if (backwardFlag == "1" && (oldEmpType != "HRGE" || newEmpType != "MRGE"))
            {
                whObj.OCCUPATION_CODE = newOccu;
                whObj.EMPLOYMENT_TYPE = newEmpType;
            }
            // MRPE to HRCO overrides everything above. With a backward row and a redesignTo type,
            // rates come from the new occupation under that type; otherwise they are read as CREW
            // under HRRT.
            if (oldEmpType == "MRPE" && newEmpType == "HRCO")
            {
                if (backwardFlag == "1" && !string.IsNullOrEmpty(redesignTo))
                {
                    whObj.OCCUPATION_CODE = newOccu;
                    whObj.EMPLOYMENT_TYPE = redesignTo;
                }
                else
                {
                    whObj.OCCUPATION_CODE = "CREW";
                    whObj.EMPLOYMENT_TYPE = "HRRT";
                }
            }

            // Rate rows are wage type 2 for SAEE and SAGA and wage type 3 for every other type.
            // The header also carries the ETT_OCU mapping of the new occupation and type, so the
            // result holds the new job grade in its second table and may hold a third table read
            // below for special AI.
            if (whObj.EMPLOYMENT_TYPE == "SAEE" || whObj.EMPLOYMENT_TYPE == "SAGA")
                whObj.WAGE_TYPE = 2;
            else
                whObj.WAGE_TYPE = 3;
            whObj.OccuMap.mapType = "ETT_OCU";
            whObj.OccuMap.Code = newOccu;
            whObj.OccuMap.Code2 = newEmpType;
            whObj.PERIOD.Value = LoginSession.Period;
            whObj.PromoType = "R";

            DataSet wageData = client.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, tokenDb);
            wageTable = wageData.Tables[0];
            DataTable jobGradeTable = wageData.Tables[1];
            // When the second table has a row, its CODE becomes the result's job grade and
            // replaces newJobGrade for the band lookup further down. Otherwise JOB_GRADE stays
            // null and the GetNewJobGrade value is used.
            if (jobGradeTable != null && jobGradeTable.Rows.Count > 0)
            {
                result.JOB_GRADE = jobGradeTable.Rows[0]["CODE"].ToString().Trim();
                newJobGrade = result.JOB_GRADE;
            }

            // appWage is the yearly increment rate: the row matching wage type and appraisal tier,
            // taking MIN_AMT, MID_AMT or MAX_AMT according to the range. No matching row, or a
            // range outside those three, gives 0.
            DataRow wageRow = wageTable.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == whObj.WAGE_TYPE.ToString() && x["TIER"].ToString().Trim() == AppraisalTier);
            decimal lastIncrement = default(decimal);
            decimal appWage = default(decimal);
            // For MRRT to HRCO not from M-GEL, the MT2HR rate found earlier is used instead of the
            // table row.
            if (oldEmpType == "MRRT" && newEmpType == "HRCO" && !isFromMonthlyGel)
            {
                appWage = monthlyToHourlyIncrement;
                log.Append("\r\nMonthly (MRRT) to HRRT or HRCO: App Wage (Increment monthly to hourly):" + appWage.ToString());
            }
            else
            {
                if (wageRow != null)
                {
                    if (appraisalRange == "MIN")
                    {
                        appWage = Convert.ToDecimal(wageRow["MIN_AMT"]);
                    }
                    if (appraisalRange == "MID")
                    {
                        appWage = Convert.ToDecimal(wageRow["MID_AMT"]);
                    }
                    if (appraisalRange == "MAX")
                    {
                        appWage = Convert.ToDecimal(wageRow["MAX_AMT"]);
                    }
                }
                log.Append("\r\nAppriasal Range:" + appraisalRange);
                log.Append("\r\nApp Wage: " + appWage.ToString());
            }

            // For these conversions the base salary is replaced by the minimum of the wage type 1
            // row at the department tier in the rate table just read. HRFM to HRGE or MRGE first
            // re-reads that table as GEL under HRGE. Without such a row, the passed-in old salary
            // stays.
            bool useMinAsLastSalary =
                (oldEmpType == "MRRT" && newEmpType == "HRNC" && oldOccu == "M-GEL") ||
                (oldEmpType == "MRGE" && newEmpType == "HRFM" && backwardFlag != "1") ||
                (oldEmpType == "HRFM" && (newEmpType == "HRGE" || newEmpType == "MRGE") && backwardFlag != "1") ||
                (oldEmpType == "MRGE" && newEmpType == "HRGE" && backwardFlag != "1");
            if (useMinAsLastSalary)
            {
                if (oldEmpType == "HRFM" && (newEmpType == "HRGE" || newEmpType == "MRGE"))
                {
                    whObj.OCCUPATION_CODE = "GEL";
                    whObj.EMPLOYMENT_TYPE = "HRGE";
                    wageTable = client.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, tokenDb).Tables[0];
                }
                wageRow = wageTable.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == "1" && x["TIER"].ToString().Trim() == TierDept);
                if (wageRow != null)
                {
                    lastSalary = Convert.ToDecimal(wageRow["MIN_AMT"]);
                    log.Append("\r\nConversion from " + oldEmpType + " to " + newEmpType + ". Set Last Salary = Min Salary  : " + lastSalary.ToString());
                }
            }

            // For old SA types the rate is applied as a percentage of itself: appWage becomes
            // appWage * appWage / 100, so 5 becomes 0.25.
            if (oldEmpType == "SAEE" || oldEmpType == "SATM" || oldEmpType == "SAGA")
            {
                appWage *= appWage / 100m;
                log.Append("\r\nOld Employment Type SAEE or SATM or SAGA: (App Wage * App Wage /100) : " + appWage.ToString());
            }

            decimal specialAiMid = default(decimal);
            decimal specialAiMax = default(decimal);
            bool hasSpecialAi = false;
            // A move into HRCO from a different type can carry a special AI amount, read as
            // MID_AMT and MAX_AMT from the third table's first row. HRNC to HRCO is excluded by
            // clearing it again just below.
            if (newEmpType == "HRCO" && newEmpType != oldEmpType)
            {
                if (wageData.Tables.Count == 3)
                {
                    DataTable specialAiTable = wageData.Tables[2];
                    if (specialAiTable != null && specialAiTable.Rows.Count > 0)
                    {
                        specialAiMid = Convert.ToDecimal(specialAiTable.Rows[0]["MID_AMT"]);
                        specialAiMax = Convert.ToDecimal(specialAiTable.Rows[0]["MAX_AMT"]);
                        hasSpecialAi = true;
                    }
                    specialAiTable.Dispose();
                }
            }
            if (newEmpType == "HRCO" && oldEmpType == "HRNC")
            {
                specialAiMid = default(decimal);
                specialAiMax = default(decimal);
                hasSpecialAi = false;
            }

            // Increment = appWage * monthDiff / 12, passed through FltRound with two places; for
            // example, a rate of 0.60 over 6.5 months gives 0.325 before rounding. A backward
            // conversion recomputes it from convertedMonths. The skip-increment setting, or an
            // SAEE to SAEE move, forces it to 0.
            lastIncrement = Convert.ToDecimal(FltRound(Convert.ToDouble(appWage * (monthDiff / 12m)), 2));
            if (skipIncrement == "1")
            {
                lastIncrement = default(decimal);
                log.Append("\r\nLast Wage Increment Amount: 0; Skip increment amount setting 1 in Parameter setup.");
            }
            if (backwardFlag != "1")
                log.Append("\r\nLast Increment Amount (AppWage * (Month Diff /12): " + lastIncrement.ToString());
            if (backwardFlag == "1")
            {
                log.Append("\r\nBackward Number of Month:" + convertedMonths.ToString());
                lastIncrement = Convert.ToDecimal(FltRound(Convert.ToDouble(appWage * (convertedMonths / 12m)), 2));
                if (skipIncrement == "1")
                {
                    lastIncrement = default(decimal);
                    log.Append("\r\nLast Wage Increment Amount: 0; Skip increment amount setting 1 in Parameter setup.");
                }
                // For backward conversions the base salary becomes the NEW_SALARY of the matched
                // earlier career row, except for HRGE to MRGE, which keeps its own base.
                if (oldEmpType != "HRGE" || newEmpType != "MRGE")
                    lastSalary = backwardSalaryAmount;
                log.Append("\r\nLast Increment Amount (Back Ward): Appwage * Number of Converted Month /12: " + lastIncrement.ToString());
            }
            if (oldEmpType == "SAEE" && newEmpType == "SAEE")
            {
                lastIncrement = default(decimal);
                log.Append("\r\nSAEE to SAEE, no increment. Last Wage Increment: 0");
            }

            decimal subTotal = default(decimal);
            decimal salariedByTier = default(decimal);
            // HRRT to MRRT reads the HRMT tier-0 rates and sets isIncrement, the only path on
            // which IS_INCREMENT is returned as "Y".
            if (oldEmpType == "HRRT" && newEmpType == "MRRT")
            {
                whObj = new WageHeader();
                whObj.WAGE_TYPE = 0;
                whObj.TIER = "0";
                whObj.SCHEME = oldScheme;
                whObj.OCCUPATION_CODE = newOccu;
                whObj.EMPLOYMENT_TYPE = "HRMT";
                wageTable = client.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, tokenDb).Tables[0];
                DataRow tierRow = wageTable.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == "0" && x["TIER"].ToString().Trim() == "0");
                int serviceYears = effectiveDate.Year - hiredDate.Year;
                if (serviceYears == 0)
                    salariedByTier = Convert.ToDecimal(tierRow["WAGE"]);
                else if (serviceYears > 0 && serviceYears <= 3)
                    salariedByTier = Convert.ToDecimal(tierRow["MIN_AMT"]);
                else if (serviceYears > 3 && serviceYears <= 10)
                    salariedByTier = Convert.ToDecimal(tierRow["MID_AMT"]);
                else
                    salariedByTier = Convert.ToDecimal(tierRow["MAX_AMT"]);
                isIncrement = true;
                log.Append("\r\nHourly to Monthly HRRT to MRRT\r\n--------------------\r\n");
                log.Append("\r\nSalaried By Tier: " + salariedByTier.ToString());
            }

            // Looks up the new position's salary band: wage type 1 at the department tier, for the
            // new occupation, type and job grade under the old scheme. SAEE and SATM match on
            // education instead of job grade, SAGA on neither occupation nor education, and other
            // types on job grade only. Without a matching row the band is 0 to 0.
            whObj = new WageHeader();
            whObj.WAGE_TYPE = 1;
            whObj.TIER = TierDept;
            whObj.SCHEME = oldScheme;
            whObj.OCCUPATION_CODE = newOccu;
            whObj.EMPLOYMENT_TYPE = newEmpType;
            whObj.JOB_GRADE = newJobGrade;
            whObj.EDUCATION_CODE = education;
            if (newEmpType == "SAEE" || newEmpType == "SATM")
            {
                whObj.JOB_GRADE = string.Empty;
            }
            else if (newEmpType == "SAGA")
            {
                whObj.OCCUPATION_CODE = string.Empty;
                whObj.EDUCATION_CODE = string.Empty;
            }
            else
            {
                whObj.EDUCATION_CODE = string.Empty;
            }

            wageTable = client.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, tokenDb).Tables[0];
            wageRow = wageTable.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == "1" && x["TIER"].ToString().Trim() == TierDept);
            if (wageRow == null)
            {
                minAmount = default(decimal);
                maxAmount = default(decimal);
            }
            else
            {
                minAmount = Convert.ToDecimal(wageRow["MIN_AMT"]);
                maxAmount = Convert.ToDecimal(wageRow["MAX_AMT"]);
            }
            result.MIN_AMT = minAmount;
            result.MAX_AMT = maxAmount;
            log.Append("\r\nGet Min / Max salary New: " + minAmount.ToString() + " / " + maxAmount.ToString());

            bool useMinSalary = false;
            // For these non-backward conversions the employee starts from the new band's minimum
            // instead of the previous salary; the increment is still added on top.
            if ((newEmpType == "HRRT" && oldEmpType == "HRRT" && oldOccu == "GEL" && newOccu == "FA" && backwardFlag == string.Empty) ||
                (newEmpType == "HRCO" && oldEmpType == "MRRT" && oldOccu == "M-GEL" && newOccu == "FA" && backwardFlag == string.Empty) ||
                (newEmpType == "HRNC" && oldEmpType == "MRRT" && oldOccu == "M-GEL" && newOccu == "FA" && backwardFlag == string.Empty) ||
                (newEmpType == "HRCO" && oldEmpType == "MRRT" && oldOccu == "M-GEL" && backwardFlag == string.Empty) ||
                (newEmpType == "HRNC" && oldEmpType == "HRNC" && oldOccu == "CCRW" && newOccu == "CREW" && backwardFlag == string.Empty) ||
                (newEmpType == "HRCO" && oldEmpType == "HRCO" && oldOccu == "CCRW" && newOccu == "CREW" && backwardFlag == string.Empty) ||
                (oldEmpType == "HRRT" && newEmpType == "HRRT" && oldOccu == "CCRW" && newOccu == "CREW" && backwardFlag == string.Empty) ||
                (newEmpType == "HRRT" && oldEmpType == "HRCO" && oldOccu == "FA" && newOccu == "GEL" && backwardFlag == string.Empty) ||
                (newEmpType == "HRRT" && oldEmpType == "HRCO" && oldOccu == "CRL" && newOccu == "CCRL" && backwardFlag == string.Empty) ||
                (newEmpType == "HRRT" && oldEmpType == "HRCO" && oldOccu == "CRL" && newOccu == "CRL" && backwardFlag == string.Empty) ||
                (newEmpType == "HRRT" && oldEmpType == "MRRT" && oldOccu == "M-GEL" && backwardFlag == string.Empty) ||
                ((newEmpType == "HRNC" || newEmpType == "HRRT") && oldEmpType == "MRRT" && backwardFlag == string.Empty) ||
                (oldEmpType == "MRPE" && newEmpType == "MRRT" && backwardFlag == string.Empty))
            {
                lastSalary = minAmount;
                useMinSalary = true;
            }

            // Subtotal = base salary + increment; for example, 9.80 + 0.33 = 10.13.
            subTotal = lastSalary + lastIncrement;
            if (useMinSalary)
                log.Append("\r\nMin Salary of new occupation: " + lastSalary.ToString());
            else
                log.Append("\r\nLast Salary: " + lastSalary.ToString());
            log.Append("\r\nLast Wage Increment: " + lastIncrement.ToString());
            log.Append("\r\nSub Total (Last salary + last wage increment): " + subTotal.ToString());

            // Adjusts the subtotal according to the move, and only the first matching branch
            // applies. The hourly-to-monthly backward path keeps it unchanged. HRCO or HRNC going
            // to MRRT, MRPO or MRPE scale it by 2288 / 12 and round up, so 10.25 gives 1954.33 and
            // then 1955. HRCO to MRRT is taken by that branch, so the second scaling branch is
            // reached for HRFM or HRGE to MRGE.
            if (isHourlyToMonthlyBackward)
            {
                subTotal = lastSalary + lastIncrement;
            }
            else if ((oldEmpType == "HRCO" || oldEmpType == "HRNC") && (newEmpType == "MRRT" || newEmpType == "MRPO" || newEmpType == "MRPE"))
            {
                subTotal = subTotal * 2288m / 12m;
                subTotal = Math.Ceiling(subTotal);
                log.Append("\r\n" + oldEmpType + " to " + newEmpType + " , Sub Total =  subTotal * 2288 / 12: " + subTotal.ToString());
            }
            else if ((oldEmpType == "HRCO" && newEmpType == "MRRT") || (oldEmpType == "HRFM" && newEmpType == "MRGE") || (oldEmpType == "HRGE" && newEmpType == "MRGE"))
            {
                subTotal = subTotal * 2288m / 12m;
                subTotal = Math.Ceiling(subTotal);
                log.Append("\r\n" + oldEmpType + " to " + newEmpType + " , Sub Total =  subTotal * 2288 / 12: " + subTotal.ToString());
            }
            else if (oldEmpType == "HRCO" && newEmpType == "HRNC")
            {
                subTotal = result.MIN_AMT + lastIncrement;
                log.Append("\r\nHRCO to HRNC, Sub Total is Min Amount: " + subTotal.ToString());
            }
            else if (backwardFlag == string.Empty && isBackwardScenario && oldEmpType == "MRPE")
            {
                decimal minSalary = default(decimal);
                if (newEmpType == "HRNC" || newEmpType == "HRCO")
                {
                    whObj.EMPLOYMENT_TYPE = "HRRT";
                    wageTable = client.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, tokenDb).Tables[0];
                    wageRow = wageTable.AsEnumerable().FirstOrDefault(x => x["WAGE_TYPE"].ToString().Trim() == "1" && x["TIER"].ToString().Trim() == TierDept);
                    if (wageRow == null)
                        minSalary = default(decimal);
                    else
                        minSalary = Convert.ToDecimal(wageRow["MIN_AMT"]);
                }
                else
                {
                    minSalary = result.MIN_AMT;
                }
                subTotal = minSalary + lastIncrement;
                if (newEmpType == "MRRT")
                    log.Append("\r\nMRPE to " + newEmpType + " is not backward conversion, sub total computation is Min MRRT Salary Amount(" + minSalary.ToString() + ") + Last wage increment(" + lastIncrement.ToString() + ") : " + subTotal.ToString());
                else
                    log.Append("\r\nMRPE to " + newEmpType + " is not backward conversion, sub total computation is Min HRRT Salary Amount(" + minSalary.ToString() + ") + Last wage increment(" + lastIncrement.ToString() + ") : " + subTotal.ToString());
            }

            // The AWS flag starts as "Y" and changes only through the rules further down.
            string isAws = "Y";
            if (!isHourlyToMonthlyBackward)
            {
                // When a formula is configured, the built-in AWS amount is added for the listed
                // moves. The formula is evaluated with CNS set to the current subtotal, and the
                // result, rounded to two places away from zero, is added. The whole step is
                // skipped on the hourly-to-monthly backward path.
                if (awsFormula != string.Empty)
                {
                    bool addBuiltInAws =
                        (oldEmpType == "HRRT" && newEmpType == "HRCO" && oldOccu != "GEL") ||
                        (oldEmpType == "MRRT" && newEmpType == "HRCO" && oldOccu != "M-GEL") ||
                        (oldEmpType == "HRRT" && newEmpType == "MRRT") ||
                        (oldEmpType == "MRPE" && newEmpType == "HRCO" && (backwardFlag == string.Empty || (isBackward == "1" && (redesignTo == "HRRT" || redesignTo == "HRNC"))));
                    if (addBuiltInAws)
                    {
                        subTotal += Math.Round(Convert.ToDecimal(CalculateAWSByFormula(awsFormula, subTotal)), 2, MidpointRounding.AwayFromZero);
                        log.Append("\r\nBuilt in AWS:" + awsFormula);
                    }
                }
                // HRRT to MRRT is scaled after the AWS addition, so the AWS is added to the hourly
                // figure first: 10.00 + 0.50 = 10.50, and 10.50 * 2288 / 12 = 2002.
                if (oldEmpType == "HRRT" && newEmpType == "MRRT")
                {
                    subTotal = subTotal * 2288m / 12m;
                    subTotal = Math.Ceiling(subTotal);
                    log.Append("\r\n" + oldEmpType + " to " + newEmpType + " , Sub Total =  subTotal * 2288 / 12: " + subTotal.ToString());
                }
            }

            // Monthly and salaried target types are rounded up to a whole amount, so 1954.10
            // becomes 1955.
            if (newEmpType == "MRRT" || newEmpType == "MRPE" || newEmpType == "MRPO" || newEmpType == "SAEE" || newEmpType == "SAGA" || newEmpType == "SATM")
            {
                log.Append("\r\nCalculated salary before rounding up: " + subTotal.ToString());
                subTotal = Math.Ceiling(subTotal);
                log.Append("\r\nRound up calculated salary to nearest dollar: " + subTotal.ToString());
            }

            // The new salary is the computed value clamped to the band: below the minimum gives
            // the minimum, and at or above the maximum gives the maximum. With a band of 1800 to
            // 2500, 1955 stays 1955 and 2600 becomes 2500. When no band row was found both limits
            // are 0, so any non-negative computed value yields 0.
            result.COMPUTED = Math.Round(subTotal, 2);
            log.Append("\r\nComputed Salary: " + subTotal.ToString());
            if (result.COMPUTED < minAmount)
                result.NEWSAL = minAmount;
            else if (result.COMPUTED >= maxAmount)
                result.NEWSAL = maxAmount;
            else
                result.NEWSAL = result.COMPUTED;
            log.Append("\r\nNew Salary: " + result.NEWSAL.ToString());

            // Special AI applies only when at most 12 months were counted and an amount was found.
            // SP adds the MID amount, EP adds the MAX amount, and other codes add 0; the sum is
            // clamped to the band the same way.
            decimal specialAi = default(decimal);
            if (monthDiff <= 12m && hasSpecialAi)
            {
                if (appraisalCode == "SP")
                {
                    specialAi = specialAiMid;
                    log.Append("\r\nSpecial AI (SP):" + specialAiMid.ToString());
                }
                else if (appraisalCode == "EP")
                {
                    specialAi = specialAiMax;
                    log.Append("\r\nSpecial AI (EP):" + specialAiMax.ToString());
                }
                if (result.NEWSAL + specialAi < minAmount)
                    result.NEWSAL = minAmount;
                else if (result.NEWSAL + specialAi >= maxAmount)
                    result.NEWSAL = maxAmount;
                else
                    result.NEWSAL = result.NEWSAL + specialAi;
                log.Append("\r\nNew Salary (New+SpecialAi):" + result.NEWSAL.ToString());
            }

            // These moves set aside the calculation: the new salary is the band minimum and
            // COMPUTED is reported as 0. They run after clamping and special AI, so they override
            // both.
            if ((oldEmpType == "HRRT" || oldEmpType == "MRRT" || oldEmpType == "MRPE" || oldEmpType == "MRPO") && newEmpType == "SATM")
            {
                result.NEWSAL = minAmount;
                result.COMPUTED = decimal.Zero;
                log.Append("\r\nOld Empt HRRT,MRRT,MRPE,MRPO and New Empt is SATM: New Salary is Min Salary and Computed is zero: " + result.NEWSAL.ToString());
            }
            if (oldEmpType == "HRFM" && newEmpType == "SAEE")
            {
                result.NEWSAL = minAmount;
                result.COMPUTED = decimal.Zero;
                log.Append("\r\nOld Empt HRFM and New Empt is SAEE: New Salary is Min Salary and Computed is zero: " + result.NEWSAL.ToString());
            }
            if ((oldEmpType == "MRRT" || oldEmpType == "MRPE" || oldEmpType == "MRPO") && newEmpType == "HRFM")
            {
                result.NEWSAL = minAmount;
                result.COMPUTED = decimal.Zero;
                log.Append("\r\nOld Empt MRRT,MRPE,MRPO and New Empt is HRFM: New Salary is Min Salary and Computed is zero: " + result.NEWSAL.ToString());
            }
            if (oldEmpType == "HRNC" && (newEmpType == "MRRT" || newEmpType == "MRPE"))
            {
                result.NEWSAL = minAmount;
                result.COMPUTED = decimal.Zero;
                log.Append("\r\nOld Empt HRNC and New Empt MRRT, MRPE: New Salary is Min Salary and Computed is zero: " + result.NEWSAL.ToString());
            }
            if (oldEmpType == "HRCO" && newEmpType == "MRPE")
            {
                result.NEWSAL = minAmount;
                result.COMPUTED = decimal.Zero;
                log.Append("\r\nOld Empt HRCO and New Empt MRPE: New Salary is Min Salary and Computed is zero: " + result.NEWSAL.ToString());
            }
            if (oldEmpType == "MRRT" && newEmpType == "HRCO" && oldOccu == "M-GEL")
            {
                result.NEWSAL = minAmount;
                result.COMPUTED = decimal.Zero;
                log.Append("\r\nOld Empt MRRT and New Empt HRCO: New Salary is Min Salary and Computed is zero: " + result.NEWSAL.ToString());
            }

            // AWS eligibility: each rule can overwrite the earlier ones, so the last matching rule
            // decides. Same-type moves and SATM targets get N. HRRT to MRRT is Y unless the new
            // occupation is M-TITE, and HRRT to HRCO is Y. Moves from the GEL types, and the
            // listed MRRT, HRNC and HRCO moves, end as N.
            if (oldEmpType == newEmpType) isAws = "N";
            if (newEmpType == "SATM") isAws = "N";
            if ((oldEmpType == "MRPE" || oldEmpType == "MRPO") && (newEmpType == "MRPE" || newEmpType == "MRPO" || newEmpType == "HRFM")) isAws = "N";
            if (oldEmpType == "MRRT" && newEmpType == "HRFM") isAws = "N";
            if (oldEmpType == "HRRT" && newEmpType == "MRRT")
            {
                isAws = "Y";
                if (newOccu == "M-TITE") isAws = "N";
            }
            if (oldEmpType == "MRRT" && (newEmpType == "MRPE" || newEmpType == "MRPO")) isAws = "N";
            if (oldEmpType == "HRRT" && newEmpType == "HRCO") isAws = "Y";
            if (oldEmpType == "HRCO" && newEmpType == "HRRT") isAws = "N";
            if (oldEmpType == "HRCO" && newEmpType == "HRCO") isAws = "N";
            if (oldEmpType == "HRRT" && newEmpType == "HRRT") isAws = "N";
            if (oldEmpType == "HRCO" && newEmpType == "HRNC") isAws = "N";
            if (oldEmpType == "HRNC" && newEmpType == "HRNC") isAws = "N";
            if (oldEmpType == "HRNC" && newEmpType == "HRCO") isAws = "N";
            if (oldEmpType == "HRCO" && newEmpType == "MRRT") isAws = "N";
            if (oldEmpType == "HRNC" && newEmpType == "MRRT") isAws = "N";
            if (newEmpType == "HRNC" && oldEmpType == "HRNC" && newOccu == "CREW" && oldOccu == "CCRW") isAws = "N";
            if (newEmpType == "HRCO" && oldEmpType == "HRCO" && newOccu == "CREW" && oldOccu == "CCRW") isAws = "N";
            if (newEmpType == "HRRT" && oldEmpType == "HRRT" && newOccu == "CREW" && oldOccu == "CCRW") isAws = "N";
            if (newEmpType == "HRRT" && oldEmpType == "HRCO" && oldOccu == "FA" && newOccu == "GEL") isAws = "N";
            if (newEmpType == "HRRT" && oldEmpType == "HRCO" && oldOccu == "CRL" && newOccu == "CCRL") isAws = "N";
            if (oldEmpType == "HRNC" && newEmpType == "MRPE") isAws = "N";
            if (newEmpType == "MRPE" && oldEmpType == "HRCO") isAws = "N";
            if (oldEmpType == "HRNC" && newEmpType == "HRRT") isAws = "N";
            if (oldEmpType == "HRGE" || oldEmpType == "MRGE")
            {
                isAws = "N";
                log.Append("\r\n\r\nNo Entitle for AWS from 01 April 2021:");
            }
            if (oldEmpType == "MRRT" && (newEmpType == "HRRT" || newEmpType == "HRNC"))
            {
                isAws = "N";
                log.Append("\r\n\r\nNo Entitle for AWS from 01 April 2021:");
            }
            if ((oldEmpType == "HRNC" || oldEmpType == "HRCO") && newEmpType == "MRRT")
            {
                isAws = "N";
                log.Append("\r\n\r\nNo Entitle for AWS from 01 April 2021:");
            }

            result.IS_INCREMENT = isIncrement ? "Y" : "N";
            result.IS_AWS = isAws;

            // For AWS-eligible moves, PB is one twelfth of the basic salary summed between
            // fromPeriod and toPeriod. An AWS date before the 16th gives cycle M. The 16th or
            // later gives cycle E and, off the hourly-to-monthly backward path, starts the window
            // one month later.
            if (isAws == "Y")
            {
                log.Append("\r\n\r\nAWS Computation\r\n------------------------\r\n");
                decimal totalAmount = default(decimal);
                string cycleDue = "";
                if (lastAwsDate != default(DateTime))
                {
                    if (lastAwsDate.Day < 16)
                    {
                        cycleDue = "M";
                    }
                    else
                    {
                        cycleDue = "E";
                        if (!isHourlyToMonthlyBackward)
                        {
                            // Advances the from-period by one month through a real date, so a
                            // December period rolls into January of the next year.
                            DateTime nextPeriod = DateTime.ParseExact(fromPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(1);
                            fromPeriod = nextPeriod.Year.ToString() + nextPeriod.Month.ToString().PadLeft(2, '0');
                            log.Append("\r\nIf Cycle Due is (E), add 1 month in From Period");
                        }
                        if (isHourlyToMonthlyBackward)
                        {
                            // On the hourly-to-monthly backward path, a last increment date after
                            // the 15th sends "skip" as the cycle; the log shows it as E.
                            if (lastIncrementDate.Day > 15)
                            {
                                cycleDue = "skip";
                            }
                        }
                    }
                }

                whObj = new WageHeader();
                whObj.FromPeriod = fromPeriod;
                whObj.ToPeriod = toPeriod;
                whObj.EmpNo = param["EMP_NO"].ToString();
                whObj.PERIOD.Value = LoginSession.Period;
                whObj.PERIOD.sCycle = LoginSession.Cycle;
                whObj.FreeVar = cycleDue;
                // The first table holds the total in AMT_EE; the optional second table lists the
                // per-period amounts and is used only for the log.
                DataSet salaryData = client.GetBasicSalaryForSixMonth(whObj, tokenDb);
                log.Append("\r\nCycle Due : " + (cycleDue == "skip" ? "E" : cycleDue));
                log.Append("\r\nFrom/To Period: " + fromPeriod + " / " + toPeriod);

                DataTable totalTable = salaryData.Tables[0];
                if (totalTable != null && totalTable.Rows.Count > 0)
                {
                    totalAmount = Convert.ToDecimal(totalTable.Rows[0]["AMT_EE"]);
                    totalTable.Dispose();
                }
                if (salaryData.Tables.Count > 1)
                {
                    DataTable detailTable = salaryData.Tables[1];
                    log.Append("\r\nAmount Details\r\n----------------\r\n");
                    for (int index = 0; index < detailTable.Rows.Count; index++)
                    {
                        log.Append("Period: " + detailTable.Rows[index]["PERIOD"].ToString() + " - Cycle: " + detailTable.Rows[index]["CYCLE"].ToString() + " - Amount: " + detailTable.Rows[index]["AMT_EE"].ToString());
                        log.Append("\r\n");
                    }
                }
                log.Append("\r\nTotal Amount from Transaction: " + totalAmount.ToString());
                // PB = total / 12, rounded to two places; 12345.60 gives 1028.80.
                result.PB = totalAmount / 12m;
                result.PB = Math.Round(result.PB, 2);
                log.Append("\r\nPB= Total/12: " + result.PB.ToString());
            }

            log.Append("\r\nEnd Process\r\n======================\r\n");
            // The log is returned only when ShowResultButton is "1", the same setting that shows
            // the download button; otherwise CalResult stays null.
            if (ConfigurationManager.AppSettings["ShowResultButton"] != null && ConfigurationManager.AppSettings["ShowResultButton"] == "1")
            {
                result.CalResult = log.ToString();
            }
            log.Clear();
            results.Add(result);
            return results;
        }

        /// <summary>
        /// Passes the variable table and the formula to CheckExp and returns its result as text.
        /// </summary>
        private static string GetScriptResult(Hashtable ht, string sFormula)
        {
            TS.AScriptRunner runner = new TS.AScriptRunner();
            return runner.CheckExp(ht, sFormula).ToString();
        }

        /// <summary>
        /// Evaluates the AWS formula with one variable, CNS, bound to the computed salary. An empty
        /// result becomes "0", so the caller's Convert.ToDecimal receives a number.
        /// </summary>
        private static string CalculateAWSByFormula(string sFormula, decimal CalculateNewSalary)
        {
            Hashtable values = new Hashtable();
            values.Add("CNS", CalculateNewSalary);
            string scriptResult = GetScriptResult(values, sFormula);
            if (scriptResult == string.Empty)
                scriptResult = "0";
            return scriptResult;
        }

        /// <summary>
        /// Changing the employment type filter clears the form and rebinds the employee list, or
        /// empties it when both filters are blank; the panel state is left alone here.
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
        /// Offers one promotion category for the current employment type (HRRT gives HR, HRCO gives
        /// CO, and so on), preselects it and binds the allowed new employment types. For types with
        /// no category, only the blank item remains and the new type list is not rebound.
        /// </summary>
        protected void LoadPromotionType()
        {
            string empType = ddlEmploymentType.SelectedValue;
            ddlPromotionType.Items.Clear();
            ddlPromotionType.Items.Insert(0, new ListItem("", ""));
            if (empType == "HRRT")
                ddlPromotionType.Items.Insert(1, new ListItem("HRRT -HOULRY RATED", "HR"));
            else if (empType == "HRCO")
                ddlPromotionType.Items.Insert(1, new ListItem("HRCO -HOURLY RATED CORE CREW", "CO"));
            if (empType == "HRFM")
                ddlPromotionType.Items.Insert(1, new ListItem("HRFM -HOURLY RATED FLOOR MANAGERS", "HF"));
            if (empType == "MRRT")
                ddlPromotionType.Items.Insert(1, new ListItem("MRRT -MONTHLY RATED", "MR"));
            if (empType == "MRPO" || empType == "MRPE")
                ddlPromotionType.Items.Insert(1, new ListItem("MRPE/MRPO -SUNSET PACKAGE", "SP"));
            if (empType == "HRNC")
                ddlPromotionType.Items.Insert(1, new ListItem("HRNC -HOURLY RATED NON-CORE CREW", "NC"));
            if (empType == "HRGE")
                ddlPromotionType.Items.Insert(1, new ListItem("HOURLY RATED – GEL", "HRGE"));
            if (empType == "MRGE")
                ddlPromotionType.Items.Insert(1, new ListItem("MONTHLY RATED – GEL", "MRGE"));
            if (empType == "SAEE")
                ddlPromotionType.Items.Insert(1, new ListItem("SALARIED EMPLOYEES", "SAEE"));

            if (ddlPromotionType.Items.Count > 1)
            {
                ddlPromotionType.SelectedIndex = 1;
                BindNewEmploymentType();
            }
        }

        protected void ddlPromotionTypeH_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindNewEmploymentType();
        }

        /// <summary>
        /// Fills the new employment type list from the chosen category; a blank or unlisted
        /// category leaves only the blank item. The HR, MR and SP categories also offer MRPO, which
        /// CO and NC do not.
        /// </summary>
        protected void BindNewEmploymentType()
        {
            ddlNewEmploymentType.Enabled = true;
            ddlNewEmploymentType.Items.Clear();
            ddlNewEmploymentType.Items.Insert(0, new ListItem("", ""));

            if (ddlPromotionType.SelectedValue == "HR")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRCO -HOURLY RATED - CORE CREW", "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("HRNC -HOURLY RATED - NONE CORE CREW", "HRNC"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                ddlNewEmploymentType.Items.Insert(6, new ListItem("MRPO -NOT IN USE", "MRPO"));
            }
            if (ddlPromotionType.SelectedValue == "CO")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRCO -HOURLY RATED - CORE CREW", "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("HRNC -HOURLY RATED - NONE CORE CREW", "HRNC"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
            }
            if (ddlPromotionType.SelectedValue == "NC")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRCO -HOURLY RATED-CORE CREW", "HRCO"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRNC -HOURLY RATED-NONE CORE CREW", "HRNC"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
            }
            if (ddlPromotionType.SelectedValue == "HF")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRFM -HOURLY RATED-FLOOR MANAGERS", "HRFM"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HOURLY RATED – GEL", "HRGE"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("MONTHLY RATED – GEL", "MRGE"));
            }
            if (ddlPromotionType.SelectedValue == "MR")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRCO -HOURLY RATED-CORE CREW", "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("HRNC -HOURLY RATED-NONE CORE CREW", "HRNC"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                ddlNewEmploymentType.Items.Insert(6, new ListItem("MRPO -NOT IN USE", "MRPO"));
            }
            if (ddlPromotionType.SelectedValue == "SP")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRRT -HOURLY RATED", "HRRT"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HRCO -HOURLY RATED-CORE CREW", "HRCO"));
                ddlNewEmploymentType.Items.Insert(3, new ListItem("HRNC -HOURLY RATED-NONE CORE CREW", "HRNC"));
                ddlNewEmploymentType.Items.Insert(4, new ListItem("MRRT -MONTHLY RATED", "MRRT"));
                ddlNewEmploymentType.Items.Insert(5, new ListItem("MRPE -MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                ddlNewEmploymentType.Items.Insert(6, new ListItem("MRPO -NOT IN USE", "MRPO"));
            }
            if (ddlPromotionType.SelectedValue == "HRGE")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRFM -HOURLY RATED-FLOOR MANAGERS", "HRFM"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("MONTHLY RATED – GEL", "MRGE"));
            }
            if (ddlPromotionType.SelectedValue == "MRGE")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("HRFM -HOURLY RATED-FLOOR MANAGERS", "HRFM"));
                ddlNewEmploymentType.Items.Insert(2, new ListItem("HOURLY RATED – GEL", "HRGE"));
            }
            if (ddlPromotionType.SelectedValue == "SAEE")
            {
                ddlNewEmploymentType.Items.Insert(1, new ListItem("SAEE -SALARIED EMPLOYEES", "SAEE"));
            }
        }

        /// <summary>
        /// Switching between popup search ("S") and list selection clears both ways of identifying
        /// an employee and toggles which controls can be used. It also resets the form and grid,
        /// and disables the panel until an employee is loaded again.
        /// </summary>
        protected void rdolistSearchBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtEmployeeIDSearch.Text = "";
            ddlDepartment.SelectedIndex = -1;
            ddlEmploymentType.SelectedIndex = -1;
            if (rdolistSearchBy.SelectedValue == "S")
            {
                btnEmpPopupSearch.Enabled = true;
                ddlEmploymentType.Enabled = false;
                ddlDepartment.Enabled = false;
                ddlEmployee.Enabled = false;
                ddlEmployee.Items.Clear();
                txtEmployeeIDSearch.Enabled = true;
            }
            else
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

        /// <summary>
        /// The employee list is cleared first, so the name item inserted by LoadCurrentData becomes
        /// its only entry. The panel and the save button are enabled even when no career record was
        /// found.
        /// </summary>
        protected void btnLoadByEmployee_Click(object sender, EventArgs e)
        {
            ddlEmployee.Items.Clear();
            LoadByEmpNo();
            pnlTranfer.Enabled = true;
            btnGenerate.Enabled = true;
        }

        /// <summary>
        /// Counts months between two dates in half-month steps, in either order. Each endpoint is
        /// moved to the 1st or the 16th. Months strictly between the two count as whole months, the
        /// start month adds (days in month - start day) / days, and the end month adds end day /
        /// days. From the 1st of January to the 1st of January a year later: 11 + 30/31 + 1/31 =
        /// 12. From the 16th of January to the 1st of March: 1 + 15/31 + 1/31 ≈ 1.52, which callers
        /// round to 1.5.
        /// </summary>
        private static decimal monthDifference(DateTime d1, DateTime d2)
        {
            if (d1 > d2)
            {
                DateTime swap = d1;
                d1 = d2;
                d2 = swap;
            }

            int startDay = d1.Day < 16 ? 1 : 16;
            int endDay = d2.Day < 16 ? 1 : 16;
            // Two dates in the same month give -1 here, which the partial terms balance: two dates
            // on the 1st of a 31-day month give -1 + 30/31 + 1/31 = 0.
            int fullMonths = Math.Abs(12 * (d1.Year - d2.Year) + d1.Month - d2.Month) - 1;
            decimal startMonthDays = DateTime.DaysInMonth(d1.Year, d1.Month);
            decimal endMonthDays = DateTime.DaysInMonth(d2.Year, d2.Month);
            decimal partialMonths = (startMonthDays - startDay) / startMonthDays + (decimal)endDay / endMonthDays;
            return fullMonths + partialMonths;
        }

        /// <summary>
        /// Searches the employee's career rows for an earlier record already in the target
        /// position, which makes the move a backward conversion; it needs at least two rows. Rows
        /// are read in the order returned, each type pair applies its own filter, and the first row
        /// that passes supplies the salary, the months to the new progression date, and isBackward
        /// "1". Results come back through the ref parameters, which are set only on a match or a
        /// REJOIN.
        /// </summary>
        protected static void GetPreviousHRRSalary(string emptold, string emptnew, string ocuold, string ocunew, string newJobGrade, string emp_no, string newProgressionDate, ref string isBackward, ref bool isRejoin, ref string convertMthDiff, ref string backwardSalary, ref List<DateTime> lastConversionDates, ref string redesignTo)
        {
            EmployeeBALClient client = new EmployeeBALClient();
            client.Open();
            AccessTokenDB tokenDb = new AccessTokenDB();
            tokenDb.SqlServer = EPayrollSession.SqlServerName;
            tokenDb.CompanyKey = LoginSession.Company;
            tokenDb.User = EPayrollSession.Empno;
            tokenDb.IsEncrypt = EPayrollSession.IsEncrypt;

            DataSet ds = client.GetSalaryAndEmpType(emp_no, tokenDb);
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable table = ds.Tables[0];
                if (table != null && table.Rows.Count > 1)
                {
                    int rowNumber = 0;
                    DateTime progressionDate = Convert.ToDateTime(newProgressionDate);
                    DateTime effectiveDate = default(DateTime);
                    List<LastEmploymentInfo> previousEmployments = new List<LastEmploymentInfo>();

                    for (int index = 0; index < table.Rows.Count; index++)
                    {
                        rowNumber++;
                        DataRow row = table.Rows[index];
                        string code = row["CODE"].ToString().Trim().ToUpper();
                        string empType = row["EMPLOYMENT_TYPE"].ToString().Trim().ToUpper();
                        string occupation = row["OCCUPATION"].ToString().Trim().ToUpper();
                        string jobGrade = row["JOBGRADE"].ToString().Trim().ToUpper();
                        decimal newSalary = Convert.ToDecimal(row["NEW_SALARY"]);
                        decimal oldSalary = Convert.ToDecimal(row["OLD_SALARY"]);

                        // Rows with these codes are never candidates, and a TRANS row counts only
                        // when it changed the salary.
                        if (code == "NOWPR" || code == "NOBONUS" || code == "LOA")
                            continue;
                        if (code == "TRANS" && newSalary == oldSalary)
                            continue;

                        // Apart from matching, PROM, REDESIGN and DEMOTE dates are collected for
                        // HRFM to HRGE and for hourly types going to MRRT. The loop stops at the
                        // matched row, so the list holds only dates up to that point.
                        if ((code == "PROM" || code == "REDESIGN" || code == "DEMOTE") && emptold == "HRFM" && emptnew == "HRGE")
                            lastConversionDates.Add(Convert.ToDateTime(row["PAY_EFFECTIVE_DATE"]));
                        if ((code == "PROM" || code == "REDESIGN" || code == "DEMOTE") && (emptold == "HRCO" || emptold == "HRNC" || emptold == "HRRT") && emptnew == "MRRT")
                            lastConversionDates.Add(Convert.ToDateTime(row["PAY_EFFECTIVE_DATE"]));

                        // Per-pair filters: a row is skipped unless it has the target type
                        // together with the same job grade, for some pairs, or the same
                        // occupation, for others.
                        if (emptold == "HRCO" && emptnew == "HRRT")
                        {
                            if (empType != "HRRT" || jobGrade != newJobGrade) continue;
                        }
                        else if (emptold == "HRCO" && emptnew == "HRNC")
                        {
                            if (empType != "HRNC" || jobGrade != newJobGrade) continue;
                        }
                        else if (emptold == "MRPE" && emptnew == "HRRT")
                        {
                            if (empType != "HRRT" || jobGrade != newJobGrade) continue;
                        }
                        else if (emptold == "MRPE" && emptnew == "HRCO")
                        {
                            // For MRPE to HRCO, an HRCO row with the new occupation records
                            // redesignTo and matches. HRRT or HRNC rows with that occupation do
                            // not match directly; they are kept as fallbacks with their 1-based
                            // row number.
                            if (empType == "HRCO" && occupation == ocunew)
                                redesignTo = empType;
                            else if ((empType == "HRRT" || empType == "HRNC") && occupation == ocunew)
                                previousEmployments.Add(new LastEmploymentInfo(emp_no, empType, Convert.ToDecimal(row["NEW_SALARY"]), Convert.ToDateTime(row["PAY_EFFECTIVE_DATE"]), rowNumber));

                            if (empType != "HRCO" || occupation != ocunew) continue;
                        }
                        else if (emptold == "MRPE" && emptnew == "HRNC")
                        {
                            if (empType != "HRNC" || jobGrade != newJobGrade) continue;
                        }

                        if (emptold == "HRRT" && emptnew == "HRRT")
                        {
                            if (empType != "HRRT" || occupation != ocunew) continue;
                        }
                        if (emptold == "MRRT" && emptnew == "HRRT")
                        {
                            if (empType != "HRRT" || occupation != ocunew) continue;
                        }
                        if (emptold == "HRNC" && emptnew == "HRNC")
                        {
                            if (empType != "HRNC" || occupation != ocunew) continue;
                        }
                        if (emptold == "HRCO" && emptnew == "HRCO")
                        {
                            if (empType != "HRCO" || occupation != ocunew) continue;
                        }
                        if (emptold == "HRRT" && emptnew == "HRNC")
                        {
                            if (empType != "HRNC" || occupation != ocunew) continue;
                        }
                        if (emptold == "HRRT" && emptnew == "HRCO")
                        {
                            if (empType != "HRCO" || occupation != ocunew) continue;
                        }
                        if (emptold == "MRRT" && emptnew == "HRNC")
                        {
                            if (empType != "HRNC" || occupation != ocunew) continue;
                        }
                        if ((emptold == "HRGE" || emptold == "MRGE") && emptnew == "HRFM")
                        {
                            if (empType != "HRFM" || occupation != ocunew) continue;
                        }
                        if (emptold == "HRFM" && emptnew == "HRGE")
                        {
                            if (empType != "HRGE" || occupation != ocunew) continue;
                        }
                        if (emptold == "HRFM" && emptnew == "MRGE")
                        {
                            if (empType != "MRGE" || occupation != ocunew) continue;
                        }
                        if (emptold == "HRGE" && emptnew == "MRGE")
                        {
                            if (empType != "MRGE" || occupation != ocunew) continue;
                        }
                        if (emptold == "MRGE" && emptnew == "HRGE")
                        {
                            if (empType != "HRGE" || occupation != ocunew) continue;
                        }
                        if (emptold == "MRPE" && emptnew == "MRRT")
                        {
                            if (empType != "MRRT" || jobGrade != newJobGrade) continue;
                        }
                        if ((emptold == "HRCO" || emptold == "HRNC" || emptold == "HRRT") && emptnew == "MRRT" && (empType != "MRRT" || occupation != ocunew))
                            continue;

                        // The first passing row wins. Its NEW_SALARY becomes the backward salary,
                        // and the months from its effective date to the new progression date,
                        // rounded to one place, become the converted month count.
                        isBackward = "1";
                        backwardSalary = Convert.ToDecimal(row["NEW_SALARY"]).ToString();
                        effectiveDate = Convert.ToDateTime(row["PAY_EFFECTIVE_DATE"]);
                        convertMthDiff = Math.Round(monthDifference(progressionDate, effectiveDate), 1).ToString();
                        break;
                    }

                    // With no direct match, an MRPE move to HRCO or MRRT falls back to the first
                    // collected HRRT or HRNC row, taking its salary and date and using its type as
                    // redesignTo.
                    if (emptold == "MRPE" && (emptnew == "HRCO" || emptnew == "MRRT") && isBackward != "1" && previousEmployments.Count > 0)
                    {
                        isBackward = "1";
                        LastEmploymentInfo previous = previousEmployments[0];
                        backwardSalary = previous.NewSalary.ToString();
                        effectiveDate = previous.LastIncrementDate;
                        convertMthDiff = Math.Round(monthDifference(progressionDate, effectiveDate), 1).ToString();
                        redesignTo = previous.EmploymentType;
                        rowNumber = previous.Index;
                    }

                    // A REJOIN in any row before the matched one cancels the backward result and
                    // sets isRejoin; rowNumber is 1-based, so the scan starts at index rowNumber -
                    // 2. The caller then measures months from the hire date for the listed pairs.
                    if (isBackward == "1" && rowNumber >= 2)
                    {
                        for (int index = rowNumber - 2; index >= 0; index--)
                        {
                            string code = table.Rows[index]["CODE"].ToString().Trim().ToUpper();
                            if (code == "REJOIN")
                            {
                                isBackward = string.Empty;
                                backwardSalary = string.Empty;
                                convertMthDiff = string.Empty;
                                isRejoin = true;
                                redesignTo = string.Empty;
                                break;
                            }
                        }
                    }
                }
            }
            client.Close();
        }

        /// <summary>
        /// Sends the calculation log held in hfCalResult as a plain-text attachment named
        /// output.txt, replacing the normal page response.
        /// </summary>
        protected void DownLoadCalculationText()
        {
            string text = hfCalResult.Value;
            Response.Clear();
            Response.ClearHeaders();
            Response.AddHeader("Content-Length", text.Length.ToString());
            Response.ContentType = "text/plain";
            Response.AppendHeader("content-disposition", "attachment;filename=\"output.txt\"");
            Response.Write(text);
            Response.End();
            hfCalResult.Value = string.Empty;
        }

        protected void btnGenerateCalResult_Click(object sender, EventArgs e)
        {
            DownLoadCalculationText();
        }

        /// <summary>
        /// The leave scheme depends on the work group, so it is looked up again whenever the group
        /// changes.
        /// </summary>
        protected void ddlWorkGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetLeaveSchemeByEmploymentAndPayGruoup();
        }

        /// <summary>
        /// Result object that BindNewInformation returns to client script. That method fills
        /// MIN_AMT and MAX_AMT (the new band), COMPUTED, NEWSAL, PB, JOB_GRADE, IS_AWS,
        /// IS_INCREMENT and, when enabled, CalResult.
        /// </summary>
        public class MyObj
        {
            public string PRO_DATE { get; set; }

            public string TIER { get; set; }

            /// <summary>
            /// Maximum of the new band at the department tier; 0 when no band row was found.
            /// </summary>
            public decimal MAX_AMT { get; set; }

            /// <summary>
            /// Minimum of the new band; several moves return it as the new salary directly.
            /// </summary>
            public decimal MIN_AMT { get; set; }

            public string NEXT_INC_DATE { get; set; }

            /// <summary>
            /// Calculated salary rounded to two places before clamping; reported as 0 when a
            /// fixed-minimum rule sets the salary.
            /// </summary>
            public decimal COMPUTED { get; set; }

            /// <summary>
            /// Computed salary after clamping to the band and adding any special AI, or the band
            /// minimum for the fixed-minimum moves.
            /// </summary>
            public decimal NEWSAL { get; set; }

            /// <summary>
            /// One twelfth of the basic salary over the AWS window, rounded to two places; stays 0
            /// when IS_AWS is N.
            /// </summary>
            public decimal PB { get; set; }

            /// <summary>
            /// Job grade from the main wage lookup's second table; null when that table is empty.
            /// </summary>
            public string JOB_GRADE { get; set; }

            public string AWS_DATE { get; set; }

            /// <summary>
            /// "Y" or "N", the outcome of the ordered AWS rules.
            /// </summary>
            public string IS_AWS { get; set; }

            /// <summary>
            /// "Y" only for HRRT to MRRT moves, otherwise "N".
            /// </summary>
            public string IS_INCREMENT { get; set; }

            /// <summary>
            /// Step-by-step calculation log, set only when ShowResultButton is "1".
            /// </summary>
            public string CalResult { get; set; }
        }
    }
}
