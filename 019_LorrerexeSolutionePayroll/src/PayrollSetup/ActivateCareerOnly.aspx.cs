/*
 * Reactivates a resigned employee and records the rejoin or reinstatement as a career progression.
 * On the first request the page fills its code lists and reads defaults from the company profile.
 * It then loads the resigned employee's last record from the employee service, picks REJOIN or
 * REINSTATE from the termination date, and preselects the cascading lists and the salary range.
 * Later postbacks rebuild dependent lists when the employment type, department or occupation
 * changes, and the script-callable IsSalaryValid returns the salary range to the browser. Hidden
 * fields carry the old career values between requests, and on finish GetFormData turns the form
 * into an Employee with its progression for ReactivateResignedStaff, after which leave entitlement
 * is recalculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.WebUtil;
using System.Data;
using Lorrerex.Solution.Controls.WebComponent;
using System.Data.OleDb;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.BO;
using System.IO.Compression;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.PayPara1Service;


namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class ActivateCareerOnly : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Months after the termination date that separate a REJOIN from a REINSTATE.
        /// GetEmployeeData measures them against the login-period date, and GetFormData measures
        /// them against the effective date when it sets the new hired date.
        /// </summary>
        const int LORREVEX_REHIRE_MONTH = 2;

        /// <summary>
        /// Binding order on the first request matters. Code lists must exist before GetEmployeeData
        /// selects values in them, and SalaryMaxMinBind must run last because it reads the
        /// selections GetEmployeeData has just made.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckForDataChanges = false;
            if (!IsPostBack)
            {
                hfTerDate.Value = "";
                DropdownBind();
                ddlCostCentre.Enabled = false;
                ddlSection.Enabled = false;
                ddlDivision.Enabled = false;
                GetDefaultFromSystemSetting();
                GetEmployeeData();
                SalaryMaxMinBind();
            }
            // A readonly attribute stops typing in the browser but still posts the value back.
            // GetFormData and btnFinish_Click depend on that for the effective date and the leave
            // scheme, whereas a disabled input would not be submitted.
            txtLeaveSCheme.Attributes.Add("readonly", "readonly");
            txtEffectiveDate.Attributes.Add("readonly", "readonly");
            txtOldHiredDate.Attributes.Add("readonly", "readonly");
        }
        /// <summary>
        /// Fills the form from the resigned employee's stored data, but only for the special-cased
        /// Customize_Company value. The service DataSet is read by position: table 0 is the
        /// employee, 1 the last career row, 2 the salary range, 3 the organisation codes, 4 the
        /// claim-admin flag and 5 the IR21 indicator.
        /// </summary>
        protected void GetEmployeeData()
        {
            // Rebuilt on every call so that the HRRT item removed further down for a REJOIN starts
            // from the full list each time.
            DropdownBindETT();
            string strNric = "";
            DateTime dtHiredDate = new DateTime();
            DateTime dtTermiationDate = new DateTime();


            // The employee key arrives URL-encoded in the isResignEmp query value. If that value
            // is absent, Nric stays empty and the lookup relies on the session's ProfileEmpNo.
            if (Request.QueryString["isResignEmp"] != null)
            {
                strNric = Server.UrlDecode(Request.QueryString["isResignEmp"].ToString());
            }
            EmployeeBALClient _obj = new EmployeeBALClient();
            AccessToken _accessToken = GetAccessToken();
            // The token is forced to this customization for the service call, whatever the session
            // holds.
            _accessToken.Customize_Company = "LORREVEX";

            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                Employee _employee = new Employee();
                _employee.Nric = strNric;
                _employee.OldNo = EPayrollSession.ProfileEmpNo;
                _employee.Period.Value = LoginSession.Period;
                DataSet ds = _obj.GetResignedEmployeeData(_employee, _accessToken);


                DataTable dtEmployee = ds.Tables[0];
                // With no employee row, the text boxes stay empty and both dates keep their
                // default value, which triggers the error messages at the end of this method.
                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    txtEmployee.Text = dtEmployee.Rows[0]["EMP_NO"].ToString().Trim();
                    txtEmployeeName.Text = dtEmployee.Rows[0]["EMP_NAME"].ToString().Trim();
                    txtResignationReason.Text = dtEmployee.Rows[0]["REASON"].ToString().Trim();

                    // DBNull.ToString() returns an empty string, so this check also skips null
                    // database values before Convert.ToDateTime could throw on them.
                    if (!string.IsNullOrEmpty(dtEmployee.Rows[0]["HIRED_DATE"].ToString()))
                        dtHiredDate = Convert.ToDateTime(dtEmployee.Rows[0]["HIRED_DATE"]);

                    if (!string.IsNullOrEmpty(dtEmployee.Rows[0]["TERMINATION_DATE"].ToString()))
                        dtTermiationDate = Convert.ToDateTime(dtEmployee.Rows[0]["TERMINATION_DATE"]);

                    // A default DateTime serves as the "no date" marker throughout this page and
                    // is shown as a blank box.
                    txtOldHiredDate.Text = dtHiredDate != new DateTime() ? dtHiredDate.ToShortDateString() : "";
                    txtTerminationDate.Text = dtTermiationDate != new DateTime() ? dtTermiationDate.ToShortDateString() : "";
                    hfEducation.Value = dtEmployee.Rows[0]["EDUCATION_CODE"].ToString().Trim();

                    txtEmployee.Attributes.Add("readonly", "readonly");
                    txtEmployeeName.Enabled = false;
                    txtResignationReason.Enabled = false;
                    txtTerminationDate.Enabled = false;

                    // This builds a date from the login period (yyyyMM) and today's day of the
                    // month. If today's day does not exist in that period's month (the 31st in a
                    // 30-day month), the last day of that month is used.
                    int iPrdYear = Convert.ToInt32(LoginSession.Period.Substring(0, 4));
                    int iPrdMonth = Convert.ToInt32(LoginSession.Period.Substring(4, 2));
                    hfCPrdDate.Value = new DateTime(iPrdYear, iPrdMonth, Math.Min(DateTime.Now.Day, DateTime.DaysInMonth(iPrdYear, iPrdMonth))).ToString();

                    // The termination date is kept in a hidden field as text so that later
                    // postbacks and GetFormData can repeat the rejoin test without reloading the
                    // employee.
                    if (dtTermiationDate != new DateTime())
                        hfTerDate.Value = dtTermiationDate.ToString();

                    hfLeaveScheme.Value = dtEmployee.Rows[0]["LEAVE_SCHEME"].ToString().Trim();
                }
                txtCode.Attributes.Add("readonly", "readonly");
                // Example: if the employee terminated on the 10th of month M, the threshold is the
                // 10th of month M+2. A login-period date on or after it gives REJOIN, and anything
                // earlier gives REINSTATE. With no termination date, txtCode stays blank and the
                // effective date stays empty.
                if (!string.IsNullOrEmpty(hfTerDate.Value))
                {
                    if ((Convert.ToDateTime(hfTerDate.Value).AddMonths(LORREVEX_REHIRE_MONTH)) <= Convert.ToDateTime(hfCPrdDate.Value))
                    {
                        txtCode.Text = "REJOIN";
                        txtEffectiveDate.Text = DateTime.Now.ToShortDateString();
                    }
                    else
                    {
                        txtCode.Text = "REINSTATE";
                        txtEffectiveDate.Text = DateTime.Now.ToShortDateString();
                    }
                }
                txtEmploymentEffectiveDate.Text = txtEffectiveDate.Text;
                txtProbationPeriod.Text = "3";
                // The default probation is 3 months. Confirmation is on effective date + 3 months,
                // and confirmation is due one day earlier. Effective 10/05 gives on 10/08 and due
                // 09/08. If txtEffectiveDate stayed empty because there was no termination date,
                // the confirmation dates are left blank.
                if (txtEmploymentEffectiveDate.Text != string.Empty)
                {
                    txtConfirmationOn.Text = Convert.ToDateTime(txtEmploymentEffectiveDate.Text).AddMonths(3).ToShortDateString();
                    txtConfirmationDue.Text = Convert.ToDateTime(txtConfirmationOn.Text).AddDays(-1).ToShortDateString();
                }
                // The organisation codes are read before the career row because the department,
                // cost-centre, section and division selections below need them.
                dtEmployee = ds.Tables[3];
                string DepartmentDT = string.Empty;
                string CostCenterDT = string.Empty;
                string SectionDT = string.Empty;
                string DivisionDT = string.Empty;
                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    DataRow dr = dtEmployee.Rows[0];
                    DepartmentDT = dr["DEPARTMENT"].ToString().Trim();
                    CostCenterDT = dr["COST_CENTRE"].ToString().Trim();
                    SectionDT = dr["SECTION"].ToString().Trim();
                    DivisionDT = dr["DIVISION"].ToString().Trim();
                }
                dtEmployee = ds.Tables[1];
                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    DataRow dr = dtEmployee.Rows[0];
                    string category = dr["CATEGORY"].ToString().Trim();
                    string occupation = dr["OCCUPATION"].ToString().Trim();
                    string company = dr["COMPANYCODE"].ToString().Trim();
                    string jobgrade = dr["JOBGRADE"].ToString().Trim();
                    string annualgrade = dr["GRADE"].ToString().Trim();
                    string classification = dr["CLASSIFICATION_CODE"].ToString().Trim();
                    string paygroup = dr["PAY_GROUP"].ToString().Trim();
                    string Scheme = dr["SCHEME"].ToString().Trim();
                    string empType = dr["EMPLOYMENT_TYPE"].ToString().Trim();
                    string workgroup = dr["WORKGROUP"].ToString().Trim();

                    // This must be set before BindOcuAndWorkGroupByEmpType, which sends the stored
                    // work group as MAPCODE2 when it loads the occupation and work-group lists.
                    hfWorkGroup.Value = workgroup;

                    // Setting SelectedValue to a value that is not in the list throws, so each
                    // stored code is checked with FindByValue first. An unknown code falls back to
                    // the blank item.
                    ddlEmploymentType.SelectedValue = ddlEmploymentType.Items.FindByValue(empType) != null ? empType : "";
                    // The dependent lists are rebuilt in cascade order: employment type feeds
                    // occupation and work group, department feeds cost centre, division and
                    // section, and occupation feeds job grade. Each list is refilled before its
                    // stored value is selected.
                    BindOcuAndWorkGroupByEmpType();
                    ddlDepartment.SelectedValue = ddlDepartment.Items.FindByValue(DepartmentDT) != null ? DepartmentDT : "";
                    BindDropdownByFilter();
                    // At this point the occupation list has just been rebuilt with nothing chosen,
                    // so the pay-group list comes from the service for the employment type rather
                    // than from the fixed 5.5DAYS case.
                    PayGroupBind();
                    ddlCategory.SelectedValue = ddlCategory.Items.FindByValue(category) != null ? category : "";
                    ddlOccupation.SelectedValue = ddlOccupation.Items.FindByValue(occupation) != null ? occupation : "";

                    BindJobGradeByOccupation();
                    ddlCostCentre.SelectedValue = ddlCostCentre.Items.FindByValue(CostCenterDT) != null ? CostCenterDT : "";
                    ddlCompany.SelectedValue = ddlCompany.Items.FindByValue(company) != null ? company : "";
                    ddlSection.SelectedValue = ddlSection.Items.FindByValue(SectionDT) != null ? SectionDT : "";
                    ddlJobGrade.SelectedValue = ddlJobGrade.Items.FindByValue(jobgrade) != null ? jobgrade : "";
                    ddlAppraisalGrade.SelectedValue = ddlAppraisalGrade.Items.FindByValue(annualgrade) != null ? annualgrade : "";
                    ddlDivision.SelectedValue = ddlDivision.Items.FindByValue(DivisionDT) != null ? DivisionDT : "";
                    ddlClassification.SelectedValue = ddlClassification.Items.FindByValue(classification) != null ? classification : "";
                    ddlPayGroupDropdown.SelectedValue = ddlPayGroupDropdown.Items.FindByValue(paygroup) != null ? paygroup : "";
                    ddlScheme.SelectedValue = ddlScheme.Items.FindByValue(Scheme) != null ? Scheme : "";
                    ddlWorkGroup.SelectedValue = ddlWorkGroup.Items.FindByValue(workgroup) != null ? workgroup : ""; 
                    // The old career values are also copied into hidden fields, because
                    // GetFormData needs them on the finish postback and these rows are not
                    // reloaded there.
                    txtReason.Text = dr["REASONS"].ToString().Trim();
                    txtRemark.Text = dr["REMARKS"].ToString().Trim();
                    txtSalary.Text = dr["NEW_SALARY"].ToString().Trim();
                    hfNextAwsDate.Value = dr["NEXT_AWS_DATE"].ToString();
                    hfOccupation.Value = occupation;
                    hfCostCenter.Value = dr["COST_CENTRE"].ToString().Trim();
                    hfScheme.Value = dr["SCHEME"].ToString().Trim();
                    hfComputedSalary.Value = dr["COMPUTED_AMT"].ToString();
                    hfSalarType.Value = dr["SALTYPE"].ToString();
                    hfSalaryRange.Value = dr["SALARY_SCALE"].ToString();
                }
                dtEmployee = ds.Tables[2];


                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    // Empty limits count as 0. Example: with min 1,000, max 2,000 and stored
                    // salary 2,500, the exceed message is shown. Page_Load then calls
                    // SalaryMaxMinBind, which recomputes these labels from the current selections.
                    double minAmount = string.IsNullOrEmpty(dtEmployee.Rows[0]["MIN_AMT"].ToString()) ? 0 : Convert.ToDouble(dtEmployee.Rows[0]["MIN_AMT"]);
                    double maxAmount = string.IsNullOrEmpty(dtEmployee.Rows[0]["MAX_AMT"].ToString()) ? 0 : Convert.ToDouble(dtEmployee.Rows[0]["MAX_AMT"]);
                    double newSlary = txtSalary.Text.Trim() != string.Empty ? Convert.ToDouble(txtSalary.Text) : 0;
                    lblMaxSalary.Text = string.Format("{0:n2}", maxAmount);
                    lblMinSalary.Text = string.Format("{0:n2}", minAmount);
                    lblSalaryRangeMessage.InnerText = string.Empty;
                    if ((newSlary > maxAmount) || (newSlary < minAmount))
                    {
                        if (newSlary < minAmount)
                        {
                            lblSalaryRangeMessage.InnerText = "*Salary amount deceed Minimum salary range.";
                        }
                        else if (newSlary > maxAmount)
                        {
                            lblSalaryRangeMessage.InnerText = "*Salary amount exceed  Maximum salary range.";
                        }
                    }
                }
                #region Disable drop down for claim admin
                // Only "Y" enables editing of the cost centre, section and division. Any other
                // value stores "N", and DisabledEnabledDropDown reads this field again on later
                // department changes.
                IsEnableControlAutoCreate.Value = (ds.Tables[4].Rows[0]["IS_CLAIM_ADMIN"].ToString().Trim() == "Y") ? "Y" : "N";
                if (IsEnableControlAutoCreate.Value != "N")
                {
                    ddlCostCentre.Enabled = true;
                    ddlSection.Enabled = true;
                    ddlDivision.Enabled = true;
                }
                #endregion Disable drop down for claim admin

                #region section for IR21
                DataTable dtIR21 = ds.Tables[5];
                if (dtIR21 != null && dtIR21.Rows.Count > 0)
                {
                    // An empty IR21 value is treated as "0". When it is "1", the exclusion span is
                    // shown and the dropdown is preset to "0", so btnFinish_Click sees a
                    // difference and sends the change unless the user switches it back.
                    inputIr21Indi.Value = dtIR21.Rows[0]["IR21"].ToString();
                    if (inputIr21Indi.Value.Trim() == string.Empty) inputIr21Indi.Value = "0";
                    if (inputIr21Indi.Value == "1")
                    {
                        spanExclude.Visible = true;
                        ddlSRIR21Indicator.SelectedValue = "0";
                    }
                }
                #endregion section for IR21
                // The current period for the HRRT employment type decides whether HRRT stays
                // offered. When that period is 202001 or later and the case is a REJOIN, the HRRT
                // item is removed.
                PeriodBALClient objPeriod = new PeriodBALClient();
                ds = objPeriod.LoadPeriodByEmpType("HRRT", _accessToken);

                bool bShowYear2020 = false;
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    if (ds.Tables[0].Rows[0]["PERIOD"].ToString() != string.Empty)
                    {
                        if (Convert.ToInt32(ds.Tables[0].Rows[0]["PERIOD"]) >= 202001)
                        {
                            bShowYear2020 = true;
                        }
                    }
                }

                if (bShowYear2020 && txtCode.Text == "REJOIN")
                {
                    ddlEmploymentType.Items.Remove(ddlEmploymentType.Items.FindByValue("HRRT"));
                }
            }
            // Both dates also stay at their default when the customization branch is skipped or no
            // row was found, and in those cases these error boxes are shown as well.
            if (dtHiredDate == new DateTime()) MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid Hired Date found.<br>Please calls support at 60000000 for assistance.!", false, null);
            if (dtTermiationDate == new DateTime()) MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid Termination Date found.<br>Please calls support at 60000000 for assistance.!", false, null);
        }

        /// <summary>
        /// One service call loads every listed category at once, and LoadCodeAndBindDropDown then
        /// splits the rows by their CATEGORY column. Only DEP, CAT, OVL and CLS are bound here, and
        /// the company list gets a single fixed entry at index 0.
        /// </summary>
        private void DropdownBind()
        {
            CodeBALClient codeobj = new CodeBALClient();
            AccessToken accesstoken = GetAccessToken();
            DataTable codetable = new DataTable();
            Code obj = new Code();
            obj.Category.Code = "MAS','RAC','REL','NAT','EDU','COB','PRO','DEP','CAT','ETT','OVL','CLS','HOL','FND','CTY";
            codetable = codeobj.LoadAllCodeByCategoryIn(obj, accesstoken).Tables[0];
            
            LoadCodeAndBindDropDown(codetable, this.ddlDepartment, "DEP");
            LoadCodeAndBindDropDown(codetable, this.ddlCategory, "CAT");
            LoadCodeAndBindDropDown(codetable, this.ddlAppraisalGrade, "OVL");
            LoadCodeAndBindDropDown(codetable, this.ddlClassification, "CLS");
            ddlCompany.Items.Insert(0, new ListItem("EXAMPLE TRADING PTE LTD [LORREVEX]", "LORREVEX"));
        }

        /// <summary>
        /// Loads only the ETT category and rebinds the employment-type list from an empty list, so
        /// repeated calls from GetEmployeeData do not keep items from an earlier binding.
        /// </summary>
        private void DropdownBindETT()
        {
            CodeBALClient codeobj = new CodeBALClient();
            AccessToken accesstoken = GetAccessToken();
            DataTable codetable = new DataTable();
            Code obj = new Code();

            obj.Category.Code = "ETT";
            codetable = codeobj.LoadAllCodeByCategoryIn(obj, accesstoken).Tables[0];
            ddlEmploymentType.Items.Clear();
            LoadCodeAndBindDropDown(codetable, this.ddlEmploymentType, "ETT");
        }
        /// <summary>
        /// Fills the section, cost-centre and division lists with every active code regardless of
        /// department. BindDropdownByFilter uses it for the G&amp;A department.
        /// </summary>
        private void DropdownBindSevCstDiv()
        {
            CodeBALClient codeobj = new CodeBALClient();
            AccessToken accesstoken = GetAccessToken();
            DataTable codetable = new DataTable();
            Code obj = new Code();

            obj.IsActive = 1;
            obj.COMPANY_CODE = "";
            obj.Category.Code = "SEC','CST','DIV";
            codetable = codeobj.LoadAllCodeByCategoryIn(obj, accesstoken).Tables[0];
            LoadCodeAndBindDropDown(codetable, this.ddlSection, "SEC");
            LoadCodeAndBindDropDown(codetable, this.ddlCostCentre, "CST");
            LoadCodeAndBindDropDown(codetable, this.ddlDivision, "DIV");
        }

        /// <summary>
        /// Binds the rows of one category to a list. The text is "description [code]", built from
        /// columns 1 and 0, and the list is sorted by description. A blank item is always inserted
        /// at the top, even when the category had no rows.
        /// </summary>
        private void LoadCodeAndBindDropDown(DataTable dt, DropDownList ddl, string CodeType)
        {
            var query = from myRow
                        in dt.AsEnumerable()
                        where myRow.Field<string>("CATEGORY").Trim().ToUpper() == CodeType
                        select myRow;
            if (query != null)
            {
                if (query.Count() > 0)
                {
                    DataTable dtfilter = query.CopyToDataTable();
                    if (dtfilter.Rows.Count > 0)
                    {
                        DataColumn dc = dtfilter.Columns.Add("DESC_CODE");
                        if (CodeType != "CTY")
                        {
                            // The expression column is evaluated per row. A row with code X and
                            // description Y shows "Y [X]", while CTY rows show the description
                            // alone.
                            dc.Expression = dtfilter.Columns[1].ColumnName + "+' ['+" + dtfilter.Columns[0].ColumnName + "+']'";
                        }
                        else
                        {
                            dc.Expression = dt.Columns[1].ColumnName;
                        }
                        // Binding a DataTable goes through its DefaultView, so this sort decides
                        // the order of the items.
                        dtfilter.DefaultView.Sort = dtfilter.Columns[1].ColumnName + " ASC";

                        if (CodeType == "CAT" || CodeType == "CLS")
                        {
                            // The loop runs backwards so that deleting a row does not shift the
                            // indexes still to be visited. Rows copied by CopyToDataTable are new,
                            // so Delete removes them outright and NONE never reaches the list.
                            for (int i = dtfilter.Rows.Count - 1; i >= 0; i--)
                            {
                                DataRow row = dtfilter.Rows[i];
                                if (row["CODE"].ToString().Trim().ToUpper() == "NONE") row.Delete();
                            }
                        }
                        ddl.DataSource = dtfilter; ddl.DataBind();
                    }
                }
            }
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Rebuilds the occupation and work-group lists for the selected employment type and sets
        /// the leave scheme from the same service response. The job-grade list is cleared too,
        /// because its items depend on the occupation, which is reset here.
        /// </summary>
        private void BindOcuAndWorkGroupByEmpType()
        {
            AccessToken accesstoken = GetAccessToken();
            Code obj = new Code();
            CodeBALClient codeobj = new CodeBALClient();
            DataSet codetable = new DataSet();

            obj.IsActive = 1;
            obj.COMPANY_CODE = "";
            obj.MapFor = ddlEmploymentType.SelectedValue;
            obj.MapType = "ETT";
            if (ddlOccupation.Items.Count > 0)
            {
                for (int i = 0; i < ddlOccupation.Items.Count; i++)
                {
                    ddlOccupation.Items[i].Selected = false;
                }
            }

            if (ddlWorkGroup.Items.Count > 0)
            {
                for (int i = 0; i < ddlWorkGroup.Items.Count; i++)
                {
                    ddlWorkGroup.Items[i].Selected = false;
                }
            }
            ddlOccupation.Items.Clear();
            ddlJobGrade.Items.Clear();
            ddlWorkGroup.Items.Clear();
            obj.MAPCODE2 = hfWorkGroup.Value;
            // A single call returns named tables: dtOcu for occupations, dt_wgp for work groups
            // and dt_scheme for the leave scheme. A missing or empty table leaves only the blank
            // item in that list.
            codetable = codeobj.LoadCodeandDescriptionbyCategoryAndMapCode(obj, accesstoken);
            DataTable dt = codetable.Tables["dtOcu"];
            if (dt != null && dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddlOccupation.DataSource = dt; ddlOccupation.DataBind();
            }
            ddlOccupation.Items.Insert(0, new ListItem("", ""));

            dt = new DataTable();
            dt = codetable.Tables["dt_wgp"];
            if (dt != null && dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlWorkGroup.DataSource = dt; ddlWorkGroup.DataBind();
            }
            ddlWorkGroup.Items.Insert(0, new ListItem("", ""));

            dt = new DataTable();
            dt = codetable.Tables["dt_scheme"];
            if (dt != null && dt.Rows.Count > 0)
            {
                // The leave scheme is taken from the first dt_scheme row. When there is none, the
                // previous text is kept, and btnFinish_Click sends it as the new leave scheme.
                txtLeaveSCheme.Text = dt.Rows[0]["MAP_CODE2"].ToString().Trim();
            }
        }

        /// <summary>
        /// Rebuilds the cost-centre, division and section lists for the chosen department. G&amp;A
        /// gets every active code, and any other department gets the single mapping returned for
        /// it.
        /// </summary>
        protected void BindDropdownByFilter()
        {
            ddlCostCentre.Items.Clear();
            ddlDivision.Items.Clear();
            ddlSection.Items.Clear();
            ddlCostCentre.SelectedIndex = -1;
            ddlDivision.SelectedIndex = -1;
            ddlSection.SelectedIndex = -1;

            if (ddlDepartment.SelectedValue.Trim() != "G&A")
            {
                BindCostDivSecByDep(ddlDepartment.SelectedValue.Trim());
                // A count of 2 means the blank item plus exactly one code, so that code is
                // selected automatically.
                if (ddlCostCentre.Items.Count == 2)
                {
                    ddlCostCentre.SelectedIndex = 1;
                }
                if (ddlDivision.Items.Count == 2)
                {
                    ddlDivision.SelectedIndex = 1;
                }
                if (ddlSection.Items.Count == 2)
                {
                    ddlSection.SelectedIndex = 1;
                }
            }
            else
            {
                DropdownBindSevCstDiv();
            }
        }

        /// <summary>
        /// This refreshes the min/max labels and warning from the current employment type, scheme,
        /// occupation, department and education. For LORREVEX it also sets the allowed date window from
        /// the release period.
        /// </summary>
        protected void SalaryMaxMinBind()
        {
            AccessToken accesstoken = GetAccessToken();
            EmployeeBALClient empobj = new EmployeeBALClient();
            accesstoken.Customize_Company = EPayrollSession.Customize_Company;
            WageHeader obj = new WageHeader();
            obj.EMPLOYMENT_TYPE = ddlEmploymentType.SelectedValue;
            obj.SCHEME = ddlScheme.SelectedValue;
            obj.OCCUPATION_CODE = ddlOccupation.SelectedValue;
            obj.DEPARTMENT = ddlDepartment.SelectedValue;
            obj.EDUCATION_CODE = hfEducation.Value;
            DataSet dsValidSalaryRange = empobj.ValidSalaryRange("", obj, accesstoken);
            DataTable dt = dsValidSalaryRange.Tables[0];

            double minAmount = 0;
            double maxAmount = 0;
            double sal = txtSalary.Text.Trim() != string.Empty ? Convert.ToDouble(txtSalary.Text) : 0;
            if (dt != null && dt.Rows.Count > 0)
            {
                minAmount = string.IsNullOrEmpty(dt.Rows[0]["MIN_AMT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["MIN_AMT"]);
                maxAmount = string.IsNullOrEmpty(dt.Rows[0]["MAX_AMT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["MAX_AMT"]);
                lblMinSalary.Text = string.Format("{0:n2}", Convert.ToDouble(minAmount));
                lblMaxSalary.Text = string.Format("{0:n2}", Convert.ToDouble(maxAmount));
            }
            else
            {
                lblMinSalary.Text = "0.00";
                lblMaxSalary.Text = "0.00";
            }
            lblSalaryRangeMessage.InnerText = string.Empty;
            if ((sal > maxAmount) || (sal < minAmount))
            {
                if (sal < minAmount)
                {
                    lblSalaryRangeMessage.InnerText = "*Salary amount deceed Minimum salary range.";
                }
                else if (sal > maxAmount)
                {
                    lblSalaryRangeMessage.InnerText = "*Salary amount exceed  Maximum salary range.";
                }
            }

            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                // The second table gives the period and cycle that are open for data entry. When
                // it has no row, the login period and cycle are used instead.
                dt = dsValidSalaryRange.Tables[1];
                string period = LoginSession.Period;
                string cycle = LoginSession.Cycle;
                if (dt != null && dt.Rows.Count > 0)
                {
                    period = dt.Rows[0]["PERIOD"].ToString();
                    cycle = dt.Rows[0]["CYCLE"].ToString();
                }

                if (period != string.Empty)
                {
                    // Example for a 30-day month with cycle "M": the SAEE, SATM and SAGA types get
                    // day 1 to day 30, and other types get day 1 to day 15. With any other cycle,
                    // those three types again get day 1 to the month end, while the rest get day
                    // 16 to the month end.
                    DateTime dtperiod = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);
                    if (cycle == "M")
                    {
                        if (obj.EMPLOYMENT_TYPE == "SAEE" || obj.EMPLOYMENT_TYPE == "SATM" || obj.EMPLOYMENT_TYPE == "SAGA")
                        {
                            hfMaxDate.Value = dtperiod.AddMonths(1).AddDays(-1).ToShortDateString();
                        }
                        else //semimonthly
                        {
                            hfMaxDate.Value = new DateTime(dtperiod.Year, dtperiod.Month, 15).ToShortDateString();
                        }
                        hfMinDate.Value = new DateTime(dtperiod.Year, dtperiod.Month, 1).ToShortDateString();
                    }
                    else
                    {
                        if (obj.EMPLOYMENT_TYPE == "SAEE" || obj.EMPLOYMENT_TYPE == "SATM" || obj.EMPLOYMENT_TYPE == "SAGA")
                        {
                            hfMinDate.Value = new DateTime(dtperiod.Year, dtperiod.Month, 1).ToShortDateString();
                        }
                        else
                        {
                            hfMinDate.Value = new DateTime(dtperiod.Year, dtperiod.Month, 16).ToShortDateString();
                        }
                        hfMaxDate.Value = dtperiod.AddMonths(1).AddDays(-1).ToShortDateString();
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Release the data entry for the particular period/cycle setting not found.", false);
                    hfMaxDate.Value = ""; hfMinDate.Value = "";
                }
            }

        }

        /// <summary>
        /// Acts only when the list passed in is the department list. For any other list the method
        /// changes nothing, so the calls from the employment-type and occupation handlers leave the
        /// three lists as they are.
        /// </summary>
        protected void DisabledEnabledDropDown(DropDownList ddl)
        {
            if (ddl.SelectedValue.Trim() == "" && ddl.ID == "ddlDepartment")
            {
                ddlCostCentre.Enabled = false;
                ddlSection.Enabled = false;
                ddlDivision.Enabled = false;

                // The three lists all start with a blank item, so selecting the empty value clears
                // them without throwing.
                ddlCostCentre.SelectedValue = string.Empty;
                ddlSection.SelectedValue = string.Empty;
                ddlDivision.SelectedValue = string.Empty;
            }
            if (ddl.SelectedValue.Trim() != "" && ddl.ID == "ddlDepartment")
            {
                // Re-enabling after a department is picked is allowed only when GetEmployeeData
                // marked the user as able to edit these lists.
                if (IsEnableControlAutoCreate.Value != "N")
                {
                    ddlCostCentre.Enabled = true;
                    ddlSection.Enabled = true;
                    ddlDivision.Enabled = true;
                }

            }
        }


        /// <summary>
        /// Builds one-item lists for cost centre, division and section from the first row returned
        /// for the department. Each item shows "description[code]", and every list also gets a
        /// blank item at the top. With no row, only the blank items remain.
        /// </summary>
        protected void BindCostDivSecByDep(string Department)
        {
            Code objCode = new Code();
            CodeBALClient objCodeward = new CodeBALClient();
            DataSet ds = new DataSet();
            AccessToken accesstoken = GetAccessToken();
            ds = objCodeward.LoadCostDivSecByDepartment(Department, accesstoken);
            DataTable dt = ds.Tables[0];
            DataTable distable = new DataTable();
            DataColumn dcCode = new DataColumn("CODE", typeof(string));
            DataColumn dcCodeDesc = new DataColumn("DESC_CODE", typeof(string));

            distable.Columns.Add(dcCode);
            distable.Columns.Add(dcCodeDesc);

            ddlCostCentre.Items.Clear();
            ddlDivision.Items.Clear();
            ddlSection.Items.Clear();

            if (dt != null && dt.Rows.Count > 0)
            {
                // One helper table is refilled for each list. DataBind copies the rows into list
                // items at bind time, so clearing the table afterwards does not empty the list
                // bound before.
                distable.Rows.Clear();
                DataRow dr;
                dr = distable.NewRow();
                dr["CODE"] = dt.Rows[0]["CCODE"].ToString().Trim();
                dr["DESC_CODE"] = dt.Rows[0]["CDESC"].ToString().Trim() + "[" + dt.Rows[0]["CCODE"].ToString().Trim() + "]";
                distable.Rows.Add(dr);
                ddlCostCentre.DataSource = distable;
                ddlCostCentre.DataBind();

                distable.Rows.Clear();
                dr = distable.NewRow();
                dr["CODE"] = dt.Rows[0]["DCODE"].ToString().Trim();
                dr["DESC_CODE"] = dt.Rows[0]["DDESC"].ToString().Trim() + "[" + dt.Rows[0]["DCODE"].ToString().Trim() + "]";
                distable.Rows.Add(dr);
                ddlDivision.DataSource = distable;
                ddlDivision.DataBind();

                distable.Rows.Clear();
                dr = distable.NewRow();
                dr["CODE"] = dt.Rows[0]["SCODE"].ToString().Trim();
                dr["DESC_CODE"] = dt.Rows[0]["SDESC"].ToString().Trim() + "[" + dt.Rows[0]["SCODE"].ToString().Trim() + "]";
                distable.Rows.Add(dr);
                ddlSection.DataSource = distable;
                ddlSection.DataBind();
            }
            distable.Dispose();
            ddlCostCentre.Items.Insert(0, new ListItem("", ""));
            ddlDivision.Items.Insert(0, new ListItem("", ""));
            ddlSection.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Follows the same steps as BindDropdownByFilter, except that the G&amp;A branch loads the
        /// three categories without the IsActive and COMPANY_CODE settings used in
        /// DropdownBindSevCstDiv.
        /// </summary>
        protected void BindDropdownByDepartmentFilter()
        {
            ddlCostCentre.Items.Clear();
            ddlDivision.Items.Clear();
            ddlSection.Items.Clear();
            ddlCostCentre.SelectedIndex = -1;
            ddlDivision.SelectedIndex = -1;
            ddlSection.SelectedIndex = -1;

            if (ddlDepartment.SelectedValue.Trim() != "G&A")
            {
                BindCostDivSecByDep(ddlDepartment.SelectedValue.Trim());
                if (ddlCostCentre.Items.Count == 2)
                {
                    ddlCostCentre.SelectedIndex = 1;
                }
                if (ddlDivision.Items.Count == 2)
                {
                    ddlDivision.SelectedIndex = 1;
                }
                if (ddlSection.Items.Count == 2)
                {
                    ddlSection.SelectedIndex = 1;
                }
            }
            else
            {
                CodeBALClient codeobj = new CodeBALClient();
                AccessToken accesstoken = GetAccessToken();
                DataTable codetable = new DataTable();
                Code obj = new Code();
                obj.Category.Code = "SEC','CST','DIV";
                codetable = codeobj.LoadAllCodeByCategoryIn(obj, accesstoken).Tables[0];

                LoadCodeAndBindDropDown(codetable, this.ddlSection, "SEC");
                LoadCodeAndBindDropDown(codetable, this.ddlCostCentre, "CST");
                LoadCodeAndBindDropDown(codetable, this.ddlDivision, "DIV");
            }
        }

        /// <summary>
        /// The job-grade list depends on both the selected occupation and the employment type,
        /// which is passed as ETT. It is cleared first so that a failed lookup leaves only the
        /// blank item.
        /// </summary>
        private void BindJobGradeByOccupation()
        {
            AccessToken accesstoken = GetAccessToken();
            Code obj = new Code();
            CodeBALClient codeobj = new CodeBALClient();
            DataSet codetable = new DataSet();
            obj.IsActive = 1;
            obj.COMPANY_CODE = "";
            obj.MapType = "OCU";
            obj.MapFor = ddlOccupation.SelectedValue;
            obj.ETT = ddlEmploymentType.SelectedValue;
            ddlJobGrade.Items.Clear();
            codetable = codeobj.LoadCodeandDescriptionbyCategoryAndMapCode(obj, accesstoken);
            DataTable dt = codetable.Tables["dtJob"];
            if (dt != null && dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlJobGrade.DataSource = dt; ddlJobGrade.DataBind();
            }
            ddlJobGrade.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Changing the department rebuilds the three dependent lists first, so the salary range
        /// and the enabled state are then worked out against the new department.
        /// </summary>
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDropdownByDepartmentFilter();
            SalaryMaxMinBind();
            DisabledEnabledDropDown(ddlDepartment);
        }

        /// <summary>
        /// The occupation list is rebuilt before the salary range and the pay groups are computed,
        /// because both read the occupation selection that the rebuild resets.
        /// </summary>
        protected void ddlEmploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindOcuAndWorkGroupByEmpType();
            SalaryMaxMinBind();
            DisabledEnabledDropDown(ddlEmploymentType);
            PayGroupBind();
        }

        /// <summary>
        /// SAEE with occupation FASST gets the single option 5.5DAYS. Otherwise the pay groups come
        /// from the service for the employment type, and MRRT preselects 6.0DAYS when it is
        /// offered. The blank item is added only when more than one option exists, so a single
        /// option stays selected.
        /// </summary>
        protected void PayGroupBind()
        {
            ddlPayGroupDropdown.Items.Clear();
            if (ddlEmploymentType.SelectedValue == "SAEE" && ddlOccupation.SelectedValue == "FASST")
            {
                ddlPayGroupDropdown.Items.Insert(0, new ListItem("5.5DAYS", "5.5DAYS"));
                ddlPayGroupDropdown.SelectedValue = "5.5DAYS";
            }
            else
            {
                EmployeeBALClient _employeebal = new EmployeeBALClient();
                AccessToken _accessToken = GetAccessToken();
                _employeebal.Open();
                DataSet _paylist = _employeebal.GetPayGroupByEmploymentType(ddlEmploymentType.SelectedValue, _accessToken);
                if (_paylist != null && _paylist.Tables.Count > 0 && _paylist.Tables[0] != null && _paylist.Tables[0].Rows.Count > 0)
                {
                    ddlPayGroupDropdown.DataSource = _paylist.Tables[0];
                    ddlPayGroupDropdown.DataBind();
                }
                if (ddlEmploymentType.SelectedValue == "MRRT" && ddlPayGroupDropdown.Items.FindByValue("6.0DAYS") != null) ddlPayGroupDropdown.SelectedValue = "6.0DAYS";
                _paylist = null;
                _employeebal.Close();
            }
            if (ddlPayGroupDropdown.Items.Count > 1) ddlPayGroupDropdown.Items.Insert(0, new ListItem("", ""));
        }

        protected void ddlOccupation_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindJobGradeByOccupation();
            // When the occupation maps to exactly one job grade (the blank item plus one), that
            // grade is selected automatically.
            if (ddlJobGrade.Items.Count == 2)
            {
                ddlJobGrade.SelectedIndex = 1;
            }
            SalaryMaxMinBind();
            DisabledEnabledDropDown(ddlOccupation);
            // Here NFASST also gets the fixed 5.5DAYS pay group, in addition to the FASST case
            // that PayGroupBind handles.
            if (ddlEmploymentType.SelectedValue == "SAEE" && (ddlOccupation.SelectedValue == "FASST" || ddlOccupation.SelectedValue == "NFASST"))
            {
                ddlPayGroupDropdown.Items.Clear();
                ddlPayGroupDropdown.Items.Insert(0, new ListItem("5.5DAYS", "5.5DAYS"));
                ddlPayGroupDropdown.SelectedValue = "5.5DAYS";
            }
            else
            {
                PayGroupBind();
            }
        }

        /// <summary>
        /// This page method is called from script. For LORREVEX and ZENNETOR it returns "min$max",
        /// both formatted n2, for the client to split. Other companies get an out-of-range message,
        /// or an empty string. Errors are reported and return an empty string.
        /// </summary>
        [System.Web.Services.WebMethod, System.Web.Script.Services.ScriptMethod]
        public static String IsSalaryValid(String sal_range, String new_salary, Dictionary<string, object> param)
        {
            DataTable dt = new DataTable();
            // An empty salary counts as 0. The conversion runs before the try block, so text that
            // is not a number throws to the caller instead of returning an empty string.
            if (new_salary == string.Empty) new_salary = "0";
            double sal = Convert.ToDouble(new_salary);
            try
            {
                // A static page method has no page instance, so the token is built directly from
                // the session values rather than through GetAccessToken.
                AccessToken accesstoken = new AccessToken();
                accesstoken.SqlServer = EPayrollSession.SqlServerName;
                accesstoken.CompanyKey = LoginSession.Company;
                accesstoken.User.UserID = EPayrollSession.Empno;
                accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
                // The dictionary indexer throws when a key is missing, and the catch below then
                // returns an empty string. When every key is present but one holds null, the range
                // check is skipped and an empty string is returned.
                if (param["EMPLOYMENT_TYPE"] != null && param["SCHEME"] != null && param["OCCUPATION_CODE"] != null && param["EDUCATION_CODE"] != null && param["DEPARTMENT"] != null)
                {
                    EmployeeBALClient empobj = new EmployeeBALClient();
                    accesstoken.Customize_Company = EPayrollSession.Customize_Company;
                    WageHeader obj = new WageHeader();
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        obj.EMPLOYMENT_TYPE = param["EMPLOYMENT_TYPE"].ToString().Trim();
                        obj.SCHEME = param["SCHEME"].ToString().Trim();
                        obj.OCCUPATION_CODE = param["OCCUPATION_CODE"].ToString().Trim();
                        obj.EDUCATION_CODE = param["EDUCATION_CODE"].ToString().Trim();
                        obj.DEPARTMENT = param["DEPARTMENT"].ToString().Trim();
                    }
                    dt = empobj.ValidSalaryRange(sal_range, obj, accesstoken).Tables[0];

                    double minAmount = 0;
                    double maxAmount = 0;
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        minAmount = string.IsNullOrEmpty(dt.Rows[0]["MIN_AMT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["MIN_AMT"]);
                        maxAmount = string.IsNullOrEmpty(dt.Rows[0]["MAX_AMT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["MAX_AMT"]);
                    }
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        // Example: min 1500 and max 3200 give "1,500.00$3,200.00", formatted under
                        // the current culture.
                        return string.Format("{0:n2}", minAmount) + "$" + string.Format("{0:n2}", maxAmount);
                    }
                    else if (EPayrollSession.Customize_Company == "ZENNETOR")
                    {
                        return string.Format("{0:n2}", minAmount) + "$" + string.Format("{0:n2}", maxAmount);
                    }
                    else if ((sal > maxAmount) || (sal < minAmount))
                    {
                        if (sal < minAmount)
                        {
                            return "Salary amount deceed MINIMUN salary range.";
                        }
                        else if (sal > maxAmount)
                        {
                            return "Salary amount exceed  MAXIMUM salary range.";
                        }
                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(null, ex);
                return "";
            }
        }

        /// <summary>
        /// Reads bonus factor, retirement age, hiring age and probation period from the company
        /// profile's settings into hidden fields, and the employer CPF reference from the company's
        /// statutory entries. Each numeric field starts at "0" so that GetDefaultValue can convert
        /// it even when the profile is not applied.
        /// </summary>
        protected void GetDefaultFromSystemSetting()
        {
            PayPara1BALClient _payPara1BALClient = new PayPara1BALClient();
            StatutoryService.StatutoryBALClient _statutoryBALClient = new StatutoryService.StatutoryBALClient();
            AccessToken _accessToken = GetAccessToken();
            Company objCom = new Company();
            Profile _profile = new Profile();
            Employee _employee = new Employee();
            _profile.Code = EPayrollSession.sCompanyProfileCode;

            _profile.Esetup0.LoginCountry = EPayrollSession.Country;
            _payPara1BALClient.GetCustomizeSettingByProfileCode(ref _profile, _accessToken);

            hfBonusFactor.Value = "0"; hfHiredAge.Value = "0"; hfRetiredAge.Value = "0"; hfProbationPeriod.Value = "0";

            if (_employee.Company.CompanyCountry.Profile != null)
            {
                hfBonusFactor.Value = _profile.SystemSetting.bonusfactor.ToString();
                hfRetiredAge.Value = _profile.SystemSetting.retiredage.ToString();
                hfHiredAge.Value = _profile.SystemSetting.hiredage.ToString();
                hfProbationPeriod.Value = _profile.SystemSetting.probationperiod;

                objCom.Code = "LORREVEX";
                objCom.CompanyCountry.Country.Code = EPayrollSession.Country;
                _statutoryBALClient.LoadbyCompany(ref objCom, _accessToken);
                // Stops at the first statutory entry coded CPFACCNO. If none exists, the hidden
                // field keeps whatever it already held.
                for (int i = 0; i < objCom.Statutory.Count; i++)
                {
                    if (objCom.Statutory[i].StatutoryCode.Code == "CPFACCNO")
                    {
                        hfEmployerCpfRef.Value = objCom.Statutory[i].TransValue; break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the profile defaults from the hidden fields onto the employee. A probation period
        /// of 0 clears the confirmation dates and the Ic_check_no flag. Otherwise both confirmation
        /// dates are derived from the effective date.
        /// </summary>
        protected void GetDefaultValue(Employee obj, AccessToken accesstoken)
        {
            obj.Bonus_factor = Convert.ToDecimal(hfBonusFactor.Value);
            obj.Retired_age = Convert.ToDecimal(hfRetiredAge.Value);
            obj.Hiredage = Convert.ToDecimal(hfHiredAge.Value);
            obj.Probation_period = Convert.ToInt32(hfProbationPeriod.Value);
            obj.Employer_cpf_ref = hfEmployerCpfRef.Value;
            if (obj.Probation_period == 0)
            {
                obj.Ic_check_no = "";
                obj.Confirm_on_date = new DateTime();
                obj.Confirm_due_date = new DateTime();
                obj.Employment.Confirm_on_date = new DateTime();
                obj.Employment.Confirm_due_date = new DateTime();
            }
            else
            {
                obj.Ic_check_no = "M";
                if (txtEffectiveDate.Text!= string.Empty)
                {
                    // Example: with a probation of 6 months and an effective date on the 5th of
                    // month M, confirmation-on is the 5th of M+6 and confirmation-due is the 4th
                    // of M+6. An empty effective date leaves both at the default value.
                    obj.Confirm_on_date = Convert.ToDateTime(txtEffectiveDate.Text).AddMonths(obj.Probation_period);
                    obj.Confirm_due_date = obj.Confirm_on_date.AddDays(-1);
                    obj.Employment.Confirm_on_date = Convert.ToDateTime(txtEffectiveDate.Text).AddMonths(obj.Probation_period);
                    obj.Employment.Confirm_due_date = obj.Confirm_on_date.AddDays(-1);
                }
                else
                {
                    obj.Confirm_on_date = new DateTime();
                    obj.Confirm_due_date = new DateTime();
                    obj.Employment.Confirm_on_date = new DateTime();
                    obj.Employment.Confirm_due_date = new DateTime();
                }
               
            }

            // With this setting, only the confirmation-on dates are cleared. The due dates
            // computed above are kept.
            if (EPayrollSession.DoNotAutoFillConfirmationOn == "1")
            {
                obj.Employment.Confirm_on_date = new DateTime();
                obj.Confirm_on_date = new DateTime();
            }
        }

        /// <summary>
        /// Lists every yyyyMM period from January of the start year to December of the end year.
        /// For example, 2019 to 2020 gives 24 entries from "201901" to "202012". A start year
        /// greater than the end year gives an empty list.
        /// </summary>
        private List<string> PeriodInYearRange(int iStartYear, int iEndYear)
        {
            List<String> TempPeriod = new List<String>();
            for (int i = iStartYear; i <= iEndYear; i++)
            {
                for (int j = 1; j <= 12; j++)
                {
                    TempPeriod.Add(i.ToString() + j.ToString().PadLeft(2, '0'));
                }
            }
            return TempPeriod;
        }

        /// <summary>
        /// Picks the first year to work with. A project year wins unless the old hired year is
        /// later. Without a project year, the hired year is used but never earlier than 2010.
        /// Example: no project year and hired in 2005 gives 2010, while project year 2015 and hired
        /// in 2012 gives 2015.
        /// </summary>
        protected int ProjectStartYear()
        {
            int iProjectYear = (EPayrollSession.sProjectYear != string.Empty) ? Convert.ToInt16(EPayrollSession.sProjectYear) : 0;
            int iStartYear = txtOldHiredDate.Text.Trim() != string.Empty ? Convert.ToDateTime(txtOldHiredDate.Text).Year : 0;
            if (iProjectYear > 0)
            {
                if (iProjectYear >= iStartYear)
                {
                    return iProjectYear;
                }
                else
                {
                    return iStartYear;
                }
            }
            else
            {
                if (iStartYear >=2010)
                {
                    return iStartYear;
                }
                else
                {
                    return 2010;
                }
            }
        }

        /// <summary>
        /// Returns a yyyyMM period for the effective date, moved forward to January of the project
        /// year when that year is later. Example: project year 2015 with an effective date in 2013
        /// gives "201501". An empty effective date throws on the first conversion.
        /// </summary>
        protected string GetEffectivePeriod(int projectyear)
        {
            string GetEffectivePeriod = string.Empty;
            int datein = Convert.ToDateTime(txtEffectiveDate.Text).Year;
            int monthin = Convert.ToDateTime(txtEffectiveDate.Text).Month;

            if (!string.IsNullOrEmpty(projectyear.ToString()))
            {
                if (projectyear > Convert.ToDateTime(txtEffectiveDate.Text).Year)
                {
                    datein = Convert.ToInt32(projectyear);
                    GetEffectivePeriod = datein + "01";
                }
                else
                {
                    GetEffectivePeriod = datein + monthin.ToString().PadLeft(2, '0');
                }
            }
            else
            {
                if (datein > 2010)
                {
                    datein = Convert.ToDateTime(txtEffectiveDate.Text).Year;
                    GetEffectivePeriod = datein + monthin.ToString().PadLeft(2, '0');
                }
                else
                {
                    GetEffectivePeriod = projectyear + "01";
                }
            }

            return GetEffectivePeriod;
        }

        protected string GetFundAccNumber(string nric)
        {
            string sNricFR = string.Empty;
            string sNricBK = string.Empty;
            string sFundAccNum = string.Empty;

            // The ninth character of the input is mapped to a digit, or to "-" for Z. The first
            // eight characters, a dot and that symbol are joined, so "X1234567B" gives
            // "X1234567.2". A letter outside the table leaves nothing after the dot, and input
            // shorter than nine characters throws.
            sNricFR = nric.Substring(8, 1);
            if (sNricFR == "A") sNricBK = "1";
            else if (sNricFR == "B") sNricBK = "2";
            else if (sNricFR == "C") sNricBK = "3";
            else if (sNricFR == "D") sNricBK = "4";
            else if (sNricFR == "E") sNricBK = "5";
            else if (sNricFR == "F") sNricBK = "6";
            else if (sNricFR == "G") sNricBK = "7";
            else if (sNricFR == "H") sNricBK = "8";
            else if (sNricFR == "I") sNricBK = "9";
            else if (sNricFR == "Z") sNricBK = "-";
            else if (sNricFR == "J") sNricBK = "0";
            sFundAccNum = nric.Substring(0, 8) + "." + sNricBK;
            return sFundAccNum;
        }

        /// <summary>
        /// Turns the form into an Employee and an EmployeeProgression for ReactivateResignedStaff.
        /// The effective date is both the progression date and the pay-effective date, and the next
        /// increment, AWS and review dates are derived from it by employment type and work group.
        /// An empty effective date or salary throws here, and btnFinish_Click reports the error.
        /// </summary>
        protected Employee GetFormData(AccessToken accesstoken)
        {
            Profile Profile = new Profile();
            Employee obj = new Employee();
            EmployeeProgression ep = new EmployeeProgression(obj);
            DateTime entryandpayeffdate = Convert.ToDateTime(txtEffectiveDate.Text);
            string sSelectedcode = txtCode.Text.Trim().ToUpper();

            obj.No = txtEmployee.Text;
            obj.JobGrade.Value = ddlJobGrade.SelectedValue;
            obj.Category.Value = ddlCategory.SelectedValue;
            obj.Occupation.Value = ddlOccupation.SelectedValue;
            obj.Grade.Value = ddlAppraisalGrade.SelectedValue;
            obj.Classification.Value = ddlClassification.SelectedValue;
            obj.Company.Code = ddlCompany.SelectedValue;
            obj.Section.Value = ddlSection.SelectedValue;
            obj.Division.Value = ddlDivision.SelectedValue;
            obj.TerminationDate = (txtTerminationDate.Text != string.Empty) ? Convert.ToDateTime(txtTerminationDate.Text) : new DateTime();
            obj.CostCenter.Value = ddlCostCentre.SelectedValue;
            obj.Department.Value = ddlDepartment.SelectedValue;
            obj.EmployeeCostCentre[0].CostCentre.Value = ddlCostCentre.SelectedValue;
            obj.Emp_Type = ddlEmploymentType.SelectedValue;
            obj.Reason = txtEmploymentReason.Text.Trim();
            // The old cost centre and occupation come from the hidden fields set at load, not from
            // the lists, so they reflect the employee's previous record.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                obj.Progression.OldCostCenter = hfCostCenter.Value.Trim();
                obj.Progression.OldOccupation = hfOccupation.Value.Trim();
            }
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                obj.Esetup0.Customize_Company = EPayrollSession.Customize_Company;
                ep.EmploymentType = ddlEmploymentType.SelectedValue;
                ep.WorkGroup = ddlWorkGroup.SelectedValue;
                ep.Scheme = hfScheme.Value.Trim();
                ep.ComputedAmount = hfComputedSalary.Value.Trim() == string.Empty ? decimal.Zero : Convert.ToDecimal(hfComputedSalary.Value);
            }
            ep.Employee.No = txtEmployee.Text;
            ep.ProgressionDate = entryandpayeffdate;
            ep.PayeffectiveDate = entryandpayeffdate;
            // txtCode is read-only and set by GetEmployeeData, so this block runs only when a
            // termination date was found. Otherwise the increment and next AWS dates keep their
            // default values.
            if (sSelectedcode == "REJOIN" || sSelectedcode == "REINSTATE")
            {
                string[] arrBasicGA = { "HRFM", "HRGE" };
                string[] arrMRGE = { "MRGE", "MRRT", "MRPE" };
                string[] arrMRGEMRRT = { "MRGE", "MRRT" };
                string[] arrHRRTHRNCHRFMHRGE = { "HRRT", "HRNC", "HRFM", "HRGE" };
                string[] arrHRRTHRNC = { "HRRT", "HRNC" };
                string[] arrHRRTHRNCCate = { "HRRT", "HRNC" };
                string[] arrHRCOHRFMHRCAMRGEHGEHRRTHRNC = { "HRCO", "HRFM", "HRCA", "MRGE", "HRGE", "HRRT", "HRNC" };
                // Example: HRFM in work group HL with an effective month of 8 gives 1 July of the
                // next year, and an effective month of 4 gives 1 July of the same year.
                if ((arrBasicGA.Contains(ep.EmploymentType) && ep.WorkGroup == "HL") || (arrMRGE.Contains(ep.EmploymentType) && ep.WorkGroup == "ML")
                    || (arrMRGEMRRT.Contains(ep.EmploymentType) && ep.WorkGroup == "MF") || (arrHRRTHRNCHRFMHRGE.Contains(ep.EmploymentType) && ep.WorkGroup == "HF")
                    || (arrHRRTHRNC.Contains(ep.EmploymentType) && (ep.WorkGroup == "HLR" || ep.WorkGroup == "HFR")))
                {
                    if (entryandpayeffdate.Month > 6) ep.NextincrementDate = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-07-01").AddYears(1);
                    else ep.NextincrementDate = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-07-01");
                }
                else if ((arrHRRTHRNCCate.Contains(ep.EmploymentType) && ep.WorkGroup == "HL") && ep.Scheme == "L")
                {
                    // Same pattern with a March cut-off: month 1 or 2 gives 1 March of the same
                    // year, and any later month gives 1 March of the next year.
                    if (entryandpayeffdate.Month > 2) ep.NextincrementDate = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-03-01").AddYears(1);
                    else ep.NextincrementDate = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-03-01");
                }
                else if (arrHRCOHRFMHRCAMRGEHGEHRRTHRNC.Contains(ep.EmploymentType))
                {
                    // These types step a year from the half-month start. Example: day 20 of month
                    // 5 gives the 16th of month 5 next year, and day 10 gives the 1st of month 5
                    // next year.
                    if (entryandpayeffdate.Day > 15) ep.NextincrementDate = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-" + entryandpayeffdate.Month.ToString() + "-16").AddYears(1);
                    else ep.NextincrementDate = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-" + entryandpayeffdate.Month.ToString() + "-01").AddYears(1);
                }

                else
                {
                    if (ep.EmploymentType == "MRRT" || ep.EmploymentType == "MRPE")
                    {
                        if (entryandpayeffdate.Day > 15) ep.NextincrementDate = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-" + entryandpayeffdate.Month.ToString() + "-16").AddYears(1);
                        else ep.NextincrementDate = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-" + entryandpayeffdate.Month.ToString() + "-01").AddYears(1);
                    }
                    else
                    {
                        if (entryandpayeffdate.Month > 2) ep.NextincrementDate = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-03-01").AddYears(1);
                        else ep.NextincrementDate = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-03-01");
                    }

                }
                // These types carry no next increment date, whichever branch above set one.
                if (ep.EmploymentType == "SATM" || ep.EmploymentType == "HRIC" || ep.EmploymentType == "HRCA") ep.NextincrementDate = new DateTime();

                // For these types the next AWS date is a half month short of a year, or of six
                // months for HRIC. Example: day 20 of month 3 gives the 1st of month 3 next year,
                // and day 10 gives the 16th of month 2 next year. All other types get 16 December
                // of the effective year.
                if (ep.EmploymentType == "HRRT" || ep.EmploymentType == "HRIC" || ep.EmploymentType == "HRCO" || ep.EmploymentType == "HRNC" || (ep.EmploymentType == "MRRT" && obj.Occupation.Value.Trim() == "M-TITE"))
                {
                    int d = entryandpayeffdate.Day; int m = entryandpayeffdate.Month; int y = entryandpayeffdate.Year;
                    if (d > 15)
                    {
                        ep.NEXT_AWS_DATE = Convert.ToDateTime(y.ToString() + "-" + m.ToString() + "-01");
                        if (ep.EmploymentType == "HRIC") ep.NEXT_AWS_DATE = ep.NEXT_AWS_DATE.AddMonths(6);
                        else ep.NEXT_AWS_DATE = ep.NEXT_AWS_DATE.AddMonths(12);
                    }
                    else
                    {
                        ep.NEXT_AWS_DATE = Convert.ToDateTime(y.ToString() + "-" + m.ToString() + "-16");
                        if (ep.EmploymentType == "HRIC") ep.NEXT_AWS_DATE = ep.NEXT_AWS_DATE.AddMonths(5);
                        else ep.NEXT_AWS_DATE = ep.NEXT_AWS_DATE.AddMonths(11);
                    }
                }
                else ep.NEXT_AWS_DATE = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-12-16");

                if (sSelectedcode == "REINSTATE")
                {
                    // A reinstated employee keeps the stored next AWS date when it parses to a
                    // year after 1900. MRRT in work group ML is reset to 16 December of the
                    // effective year either way.
                    if (hfNextAwsDate.Value != string.Empty && Convert.ToDateTime(hfNextAwsDate.Value).Year > 1900)
                    {
                        ep.NEXT_AWS_DATE = (!string.IsNullOrEmpty(hfNextAwsDate.Value.Trim())) ? ((hfNextAwsDate.Value.Trim() != "01/01/1900") ? Convert.ToDateTime(hfNextAwsDate.Value) : new DateTime()) : new DateTime();
                    }
                    if (ep.EmploymentType == "MRRT" && ep.WorkGroup == "ML") ep.NEXT_AWS_DATE = Convert.ToDateTime(entryandpayeffdate.Year.ToString() + "-12-16");
                }

                if (ep.EmploymentType == "SATM" || ep.EmploymentType == "HRCA" || ep.EmploymentType == "HRNC" || ep.EmploymentType == "HRCO") ep.NEXT_AWS_DATE = new DateTime();
            }

            // The AWS day starts from the next AWS date. For SATM and HRCA it comes from the
            // progression day instead, and after clamping to the month length it is snapped to 1
            // or 16.
            int day = ep.NEXT_AWS_DATE.Day;
            int dayReview = 0;
            if (ep.EmploymentType == "SATM" || ep.EmploymentType == "HRCA")
            {
                day = ep.ProgressionDate.Day;
                if (day > 15) day = 16; else day = 1;
            }

            dayReview = ep.ProgressionDate.Day;
            dayReview = dayReview > 15 ? 16 : 1;

            if (day > DateTime.DaysInMonth(ep.ProgressionDate.Year, ep.ProgressionDate.Month))
            {
                day = DateTime.DaysInMonth(ep.ProgressionDate.Year, ep.ProgressionDate.Month);
            }
            // For these types the snap uses the effective day. Others use the day found above, so
            // a default next AWS date (day 1) puts AWS on the 1st.
            if (ep.EmploymentType == "HRRT" || ep.EmploymentType == "HRIC" || ep.EmploymentType == "HRCO" || ep.EmploymentType == "HRNC"
                   || (ep.EmploymentType == "MRRT" && obj.Occupation.Value.Trim() == "M-TITE") || (ep.EmploymentType == "MRRT" && ep.WorkGroup == "ML"))
            {
                if (entryandpayeffdate.Day > 15) day = 16; else day = 1;
            }
            else
            {
                if (day > 15) day = 16; else day = 1;
            }
            // Example: an HRRT effective on the 20th of month 7 gets an AWS date and an increment
            // review date on the 16th of month 7 of the same year.
            ep.AWS_DATE = Convert.ToDateTime((ep.ProgressionDate.Year.ToString()) + '-' + (ep.ProgressionDate.Month.ToString()) + '-' + day.ToString());

            ep.IncrementReviewDate = Convert.ToDateTime((ep.ProgressionDate.Year.ToString()) + '-' + (ep.ProgressionDate.Month.ToString()) + '-' + dayReview.ToString());
            // MRRT outside work group ML, HRGE and MRGE carry no AWS dates at all, which overrides
            // everything computed above.
            if ((ep.EmploymentType == "MRRT" && ep.WorkGroup != "ML") || ep.EmploymentType == "HRGE" || ep.EmploymentType == "MRGE")
            {
                ep.AWS_DATE = new DateTime();
                ep.NEXT_AWS_DATE = new DateTime();
            }

            ep.CreationDate = DateTime.Now;
            ep.LastupdateDate = DateTime.Now;
            obj.Lastupdate_date = DateTime.Now;
            // The pay-group period is the effective date as yyyyMM, so an effective date in month
            // 3 gives a period ending in "03".
            obj.PayGroup.Period.Value = entryandpayeffdate.Year.ToString() + entryandpayeffdate.Month.ToString().PadLeft(2, '0');
            obj.PayGroup.Period.Year = entryandpayeffdate.Year.ToString();
            obj.PayGroup.Code = ddlPayGroupDropdown.SelectedValue;

            ep.Code = sSelectedcode;
            // Reactivation keeps the salary unchanged: old and new salary are the same, the
            // increment is 0 and the percentage is 100.
            ep.Oldsalary = Convert.ToDouble(txtSalary.Text);
            ep.Incrementsalary = 0;
            ep.Newslary = ep.Oldsalary;
            ep.SalaryType.Value = hfSalarType.Value.Trim();
            ep.SalarRange.Value = hfSalaryRange.Value.Trim();
            ep.Percent = 100;
            ep.Isdelete = "0";
            ep.Reason = txtReason.Text;
            ep.Remark = txtRemark.Text;
            ep.Mvc.nvc = 0; ep.Mvc.nvcaccum = 0; ep.Mvc.nvcpercent = 0; ep.Mvc.annualIncPer = 0; ep.Mvc.annualAmt = 0; ep.Mvc.nvcmax = 0;

            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                // Under the customization, the old hired date is kept for a reinstatement. When
                // the effective date is at least two months after termination, the hired date
                // becomes the effective date. This test uses the effective date, while
                // GetEmployeeData chose the code from the login-period date.
                obj.Hireddate = Convert.ToDateTime(txtOldHiredDate.Text);
                if (!string.IsNullOrEmpty(hfTerDate.Value))
                {
                    if ((Convert.ToDateTime(hfTerDate.Value).AddMonths(LORREVEX_REHIRE_MONTH)) <= Convert.ToDateTime(txtEffectiveDate.Text))
                    {
                        obj.Hireddate = Convert.ToDateTime(txtEffectiveDate.Text);
                    }
                }
            }

            obj.Period.Value = LoginSession.Period;
            obj.Cycle.sCycle = LoginSession.Cycle;
            // The employment record takes its confirmation dates and probation from the form's
            // text boxes, not from GetDefaultValue. Empty boxes become default dates and a
            // probation of 0.
            obj.Employment.Confirm_on_date = (txtConfirmationOn.Text != string.Empty ? Convert.ToDateTime(txtConfirmationOn.Text) : new DateTime());
            obj.Employment.Confirm_due_date = (txtConfirmationDue.Text != string.Empty ? Convert.ToDateTime(txtConfirmationDue.Text) : new DateTime());
            obj.Employment.Effective_Date = (txtEmploymentEffectiveDate.Text != string.Empty ? Convert.ToDateTime(txtEmploymentEffectiveDate.Text) : new DateTime());
            obj.Employment.Probation_prd = txtProbationPeriod.Text != string.Empty ? Convert.ToInt16(txtProbationPeriod.Text) : 0;
            obj.Employment.Employment_status = "AC";
            obj.Employment.Employee.No = txtEmployee.Text;
            obj.Progression = ep;

            return obj;
        }

        /// <summary>
        /// Sends the reactivation and then recalculates leave. Any exception from building the form
        /// or from the service ends in one error box, and the leave step does not run.
        /// </summary>
        protected void btnFinish_Click(object sender, EventArgs e)
        {
            try
            {
                AccessToken accesstoken = GetAccessToken();
                lblSalaryRangeMessage.InnerText = string.Empty;
                EmployeeBALClient empobj = new EmployeeBALClient();
                empobj.Open();

                Employee obj = GetFormData(accesstoken);
                // The old scheme comes from the employee's stored record and the new one from the
                // read-only text box filled by BindOcuAndWorkGroupByEmpType.
                obj.OldLeaveScheme = hfLeaveScheme.Value;
                obj.LeaveScheme = txtLeaveSCheme.Text;
                obj.bIsLeaveScheme = true;

                #region section for IR21
                // The IR21 change is attached only when the user's choice differs from the stored
                // indicator.
                if (ddlSRIR21Indicator.SelectedValue != inputIr21Indi.Value.Trim())
                {
                    obj.EmpMisc.Employee.No = obj.No;
                    obj.EmpMisc.IsIr21 = ddlSRIR21Indicator.SelectedValue;
                    obj.EmpMisc.IR21 = inputIr21Indi.Value;
                }
                #endregion section for IR21
                empobj.ReactivateResignedStaff(obj, accesstoken);
                empobj.Close();

                if (EPayrollSession.Customize_Company == "LORREVEX") MsgBoxPayroll(this.Page, MessageIcon.Success, "Activate Successfully<br>Employee No: " + txtEmployee.Text, 400, true);
                else MsgBoxPayroll(this.Page, MessageIcon.Success, "Activate Successfully", 400, true);

                // bIsLeaveScheme is set to true just above, so the entitlement recalculation runs
                // after every successful reactivation.
                if (obj.bIsLeaveScheme)
                {
                    if(EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                    {
                        // The leave calculation is loaded and invoked by name. A null result
                        // counts as success, and only an explicit false raises the warning.
                        object objReturn = Lorrerex.WebUtil.ReflectionUtilSingleton.Instance.InvokeMethod(
                            "Lorrerex.Solution.Leave",
                            "Lorrerex.Solution.Leave.Reflection.Calculate",
                            "Compute",
                            new Object[] { LoginSession.Company, txtEmployee.Text, LoginSession.Year });

                            if (objReturn != null && (bool)objReturn == false)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Exit record save successful.<br> Leave entitlement calculation NOT success.", false);
                            }
                    }
                    else
                    {
                        // Without the leave module, the engine calculation runs only when the
                        // session names a leave engine.
                        if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                        {
                            Engine.Leave.Leave_Handler EngineLeave = new Engine.Leave.Leave_Handler();
                            bool bResult = EngineLeave.EnterpriseCalculateEntitlement(txtEmployee.Text, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField);
                            if (!bResult)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, "Leave entitlement calculation NOT success.<br>" + EngineLeave.ErrMsg, false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
            }
        }

        protected void btnReloadPage_Click(object sender, EventArgs e)
        {
            string redirectURL = "../PayrollSetup/EmsSetupWizard.aspx";
            // Passing true ends the current response right after the redirect, so nothing after
            // this line runs for the request.
            Response.Redirect(redirectURL, true);
        }

        /// <summary>
        /// Recomputes the confirmation dates when the probation period changes. Without an
        /// employment effective date, all three boxes are cleared. Text that is not a whole number
        /// makes Convert.ToInt16 throw, and this handler does not catch it.
        /// </summary>
        protected void txtProbationPeriod_TextChanged(object sender, EventArgs e)
        {
            if(txtEmploymentEffectiveDate.Text == string.Empty)
            {
            
                txtConfirmationDue.Text = "";
                txtConfirmationOn.Text = "";    
                txtProbationPeriod.Text = "";
            }
            else
            {
                string probationPeriod = txtProbationPeriod.Text;
                int iProbationPeriod = 0;

                if (probationPeriod == string.Empty || probationPeriod == "0") iProbationPeriod = 0;
                else iProbationPeriod = Convert.ToInt16(probationPeriod);

                txtConfirmationOn.Text = Convert.ToDateTime(txtEmploymentEffectiveDate.Text).AddMonths(iProbationPeriod).ToShortDateString();
                // A probation of 0 makes confirmation-on equal the effective date, so due is set
                // to the same day instead of one day earlier. Example: 3 months from the 10th of
                // month M gives on the 10th of M+3 and due the 9th of M+3.
                if (Convert.ToDateTime(txtEffectiveDate.Text) >= Convert.ToDateTime(txtConfirmationOn.Text)) txtConfirmationDue.Text = txtConfirmationOn.Text;
                else txtConfirmationDue.Text = Convert.ToDateTime(txtConfirmationOn.Text).AddDays(-1).ToShortDateString();
            }
        }
    }
}
