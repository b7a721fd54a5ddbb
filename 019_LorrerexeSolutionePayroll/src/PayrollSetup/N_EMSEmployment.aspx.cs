/*
 * Shows and edits the employment history of the employee picked in the master page: a grid of
 * dated employment records, with the selected record's fields in a form. Page_Init hooks the
 * master's New, Save, Delete and Cancel buttons to this page. Handlers that have already set the
 * form's contents set IsPageRefresh. Otherwise Page_PreRender calls GetAllEmployment, which
 * reloads the records from the employee service, caches them in session and fills the form from
 * the first grid row when there is one. The record loaded into the form is kept in session as the
 * old object and is sent with each save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_EMSEmployment : EPayrollBasePage
    {
        protected static string MsgBoxTitle = "EMS-EMPLOYMENT";
        /// <summary>
        /// Employee number read again from the master page's text box or dropdown, depending on
        /// ShowDropdownList, by each handler that needs it; page fields are not kept between
        /// requests.
        /// </summary>
        string empID = "";
        string empName="";
        string UQuery = ""; 
        /// <summary>
        /// Set by handlers that have already put the form into the state to show. Page_PreRender
        /// reloads from the service only while this is still false, and each request's new page
        /// instance starts with false.
        /// </summary>
        bool IsPageRefresh = false;
        /// <summary>
        /// Session key for the cached list of the current employee's records.
        /// </summary>
        string m_list_session = "m_list_session"; 

        /// <summary>
        /// The record last loaded into the form, stored by GetOneEmployement. SaveEmployment passes
        /// it to the service next to the edited copy, and Master_Save_Click clears it after each
        /// save attempt.
        /// </summary>
        public object Session_old_object
        {
              get { return Session["old_object"]; }
             set{ Session["old_object"]= value; }
        }

        AccessToken accesstoken;
        Button btnNew;
        #region Session List

        /// <summary>
        /// Returns the cached employment list, loading it through GetAllEmployment when the session
        /// has none. That load also rebinds the grid and refills the form from the first row, so
        /// reading this property can reset what the user sees.
        /// </summary>
        public List<Employment> List_of_Session
        {
            get
            {
                if (Session[m_list_session] == null)
                {
                    GetAllEmployment();
                }
                return (List<Employment>)Session[m_list_session];
            }
            
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            Master.PageAccess = "200013";
            // Gives the master's employment link the pressed style.
            HtmlAnchor linkEmployment = (HtmlAnchor)Master.FindControl("linkEmployment");
            linkEmployment.Attributes.Add("class", "pressed");
            
            accesstoken = GetAccessToken();
            btnNew = (Button)Master.FindControl("btnNew");
            txtRetiredAge.Attributes.Add("onkeyup", "CalcaulateRetiredDate(this);");
            txtProbationPeriod.Attributes.Add("onkeyup", "CalculateConfirmationDate(this);");
          
            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;
                BypassPromptIds =new string[]{"btnSave","btnDelete","btnCancel","btnNew","btnActivateRegin","btnChange"};

            }
            // The code dropdowns are bound only on the first request. The BypassPromptIds list set
            // in this block replaces the one set just above.
            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnNew", "btnSave", "btnDelete", "btnCancel" };
                PageTitle = "EMS Employment BasePage Features";
                UQuery = EMSGlobal.UserQuery();

                DropdownBind();
            }
            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");

            JqueryConfirmDialog(85);
            LoadValidationDialog(350, false);

            // The country setting decides which fields appear. NS service status is hidden for
            // Indonesia here and for Malaysia in Page_PreRender, and working experience shows only
            // for Singapore.
            if (EPayrollSession.Country == "INDONESIA")
            {
                lblNsServiceSatus.Visible = false;
                ddlNSServiceStatus.Visible = false;
            }
            if (EPayrollSession.Country != "SINGAPORE")
            {
                gvEmployment.Columns[10].Visible = false; //HIDE WORKING EXPERIENCE COLUMN IN GRID VIEW
                Label3.Visible = false;
                ddlWorkingExperience.Visible = false;
            }


            


        }

        /// <summary>
        /// Static page method called from script, so it reaches the session only through
        /// HttpContext. When the session holds the auto-complete list, each entry becomes the line
        /// EMP_NO - EMP_NAME - SRNO plus a newline, so two entries give "E01 - NAME1 - 1\nE02 -
        /// NAME2 - 2\n". Otherwise the master page's method builds the list.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string employeedata = string.Empty;
            string eeid = string.Empty;
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> employeeAutoCompleteData = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];

                for (int i = 0; i < employeeAutoCompleteData.Count; i++)
                {
                    eeid = ConvertUtil.ConvertObjToStr(employeeAutoCompleteData[i].EMP_NO + " - " + employeeAutoCompleteData[i].EMP_NAME + " - " + employeeAutoCompleteData[i].SRNO);
                    employeedata = employeedata + eeid + Environment.NewLine;
                }
                return employeedata;
            }
            else return N_EMS.GetEmployeeForAutoComplete();
        }

        #region Combo Box dropdown and LOAD CODE
        /// <summary>
        /// Fetches the active codes of the category in code and binds them to ddl, then puts a
        /// blank item first, which is the "" value GetOneEmployement falls back to. With no rows
        /// the list is not rebound and only the blank item is added.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            CodeBALClient client = new CodeBALClient();

            DataTable dt = client.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];


            if (dt.Rows.Count > 0)
            {
                // DESC_CODE is a DataColumn expression over the first two columns. With
                // DisplayDropdownBy set to code, a row (A01, Clerk) reads "A01 [Clerk]", otherwise
                // "Clerk [A01]". The sort below uses the same leading column.
                DataColumn col = dt.Columns.Add("DESC_CODE");

                //Code on top of description binding
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    col.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";
                else
                    col.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                else
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                // Binding a DataTable goes through its DefaultView, which is why the sort set
                // above takes effect.
                ddl.DataSource = dt;
                ddl.DataBind();
            }
            ddl.Items.Insert(0, new ListItem("", ""));

        }

        /// <summary>
        /// Loads the six code-backed dropdowns, reusing one Code object and changing only its
        /// category between calls. It then hides the grid's first column and adds blank items to
        /// the lists that do not come from the code service.
        /// </summary>
        private void DropdownBind()
        {
            Code codeEntity = new Code();

            codeEntity.IsActive = 1;
            codeEntity.Category.Code = "OCU";
            LoadCodeAndBindDropDown(codeEntity, ddlSubStantiveDesignation);

            codeEntity.Category.Code = "SVS";
            LoadCodeAndBindDropDown(codeEntity, ddlServiceGrade);

            codeEntity.Category.Code = "UNT";
            LoadCodeAndBindDropDown(codeEntity, ddlUnit);

            codeEntity.Category.Code = "CUR";
            LoadCodeAndBindDropDown(codeEntity, ddlCurrency);

            codeEntity.Category.Code = "TEN";
            LoadCodeAndBindDropDown(codeEntity, ddlTenureOfService);

            codeEntity.Category.Code = "ESS";
            LoadCodeAndBindDropDown(codeEntity, ddlEmploymentStatus);

            HideSelectColumn();

            SetEmptyDropdown();
        }
        /// <summary>
        /// These lists are not loaded from the code service. The blank first item lets
        /// GetOneEmployement select "" when a record's value is not in the list.
        /// </summary>
        protected void SetEmptyDropdown()
        {
            ddlProbationBy.Items.Insert(0, new ListItem("", ""));
            ddlDemeritPointIndicator.Items.Insert(0, new ListItem("", ""));
            ddlRestraintClause.Items.Insert(0, new ListItem("", ""));
            ddlWorkingExperience.Items.Insert(0, new ListItem("", ""));
        }
        /// <summary>
        /// Reloads one code dropdown, chosen by hfCodeType. The value must be one of the six
        /// categories in the switch, because ddl stays null otherwise. The current selection is
        /// saved into hfNewSelectedValue before the rebind unless one is already there, and
        /// hfCodeAdd is cleared afterwards.
        /// </summary>
        protected void LoadDropdown()
        {
            Code codeEntity = new Code();
            codeEntity.IsActive = 1;
            DropDownList ddl = null;
            codeEntity.Category.Code = hfCodeType.Value;

            switch (hfCodeType.Value)
            {
                case "OCU":
                    ddl = ddlSubStantiveDesignation;
                    break;
                case "SVS":
                    ddl = ddlServiceGrade;
                    break;
                case "UNT":
                    ddl = ddlUnit;
                    break;
                case "CUR":
                    ddl = ddlCurrency;
                    break;

                case "TEN":
                    ddl = ddlTenureOfService;
                    break;

                case "ESS":
                    ddl = ddlEmploymentStatus;
                    break;
            }
            if (hfNewSelectedValue.Value == string.Empty)
                hfNewSelectedValue.Value = ddl.SelectedValue;

            LoadCodeAndBindDropDown(codeEntity, ddl);
            hfCodeAdd.Value = "";
        }

        /// <summary>
        /// With declared columns, the first column is hidden at column level. Otherwise cell 0 is
        /// hidden on the header row and on each data row.
        /// </summary>
        private void HideSelectColumn()
        {
            if (gvEmployment.Columns.Count > 0)
            {
                gvEmployment.Columns[0].Visible = false;
            }
            else
            {
                gvEmployment.HeaderRow.Cells[0].Visible = false; //for grid view which not bind yet. where the header is avail.
                foreach (GridViewRow row in gvEmployment.Rows)
                {
                    row.Cells[0].Visible = false;
                }
            }

        }

        #endregion //Combo Box dropdown and LOAD CODE
        #region Functions
        private void ReadOnly()
        {

        }

        /// <summary>
        /// Derives Confirmation On from the effective date plus period, in the unit chosen in
        /// ddlProbationBy: M adds months, W adds period × 7 days, and anything else adds days.
        /// Confirmation Due is the day before On. For example, period 3 with W adds 21 days, so
        /// effective date D gives On D+21 and Due D+20. When DoNotAutoFillConfirmationOn is "1",
        /// only Due stays filled.
        /// </summary>
        private void SetDefault(int period)
        {
            DateTime dt = ConvertUtil.ConvertObjToDateTime(dtpEffectiveDate.Text);

            if (ddlProbationBy.SelectedValue == "M")
            {
                txtConfirmationOn.Text = ConvertUtil.ConvertObjToDateTime(dt.AddMonths(period)).ToShortDateString();
                // On is rendered to text and parsed back, so Due is computed from the same
                // short-date value the user sees.
                DateTime dtConfirm = ConvertUtil.ConvertObjToDateTime(txtConfirmationOn.Text);

                txtConfirmationDue.Text = ConvertUtil.ConvertObjToDateTime(dtConfirm.AddDays(-1)).ToShortDateString();
            }
            else if (ddlProbationBy.SelectedValue == "W")
            {
                txtConfirmationOn.Text = ConvertUtil.ConvertObjToDateTime(dt.AddDays(period * 7)).ToShortDateString();
                DateTime dtConfirm = ConvertUtil.ConvertObjToDateTime(txtConfirmationOn.Text);

                txtConfirmationDue.Text = ConvertUtil.ConvertObjToDateTime(dtConfirm.AddDays(-1)).ToShortDateString();
            }
            else
            {
                txtConfirmationOn.Text = ConvertUtil.ConvertObjToDateTime(dt.AddDays(period)).ToShortDateString();
                DateTime dtConfirm = ConvertUtil.ConvertObjToDateTime(txtConfirmationOn.Text);

                txtConfirmationDue.Text = ConvertUtil.ConvertObjToDateTime(dtConfirm.AddDays(-1)).ToShortDateString();
            }

            if (EPayrollSession.DoNotAutoFillConfirmationOn == "1")
            {
                txtConfirmationOn.Text = string.Empty;
            }
        }

        #endregion
        #region JQUERY function

        #endregion
        #region Calculate function
        /// <summary>
        /// An empty probation period counts as 0, so On becomes the effective date itself and Due
        /// the day before. IsPageRefresh stops Page_PreRender from reloading the record over the
        /// new dates.
        /// </summary>
        protected void btnCalculateProbation_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            if (txtProbationPeriod.Text == string.Empty) txtProbationPeriod.Text = "0";
            int period = ConvertUtil.ConvertObjToInt(txtProbationPeriod.Text);
            SetDefault(period);

        }

        /// <summary>
        /// Same calculation as btnCalculateProbation_Click, then returns focus to the period box.
        /// </summary>
        protected void btnCalConfirmationDate_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;

            if (txtProbationPeriod.Text == string.Empty) txtProbationPeriod.Text = "0";
            int period = ConvertUtil.ConvertObjToInt(txtProbationPeriod.Text);
            SetDefault(period);
            txtProbationPeriod.Focus();

        }

        /// <summary>
        /// With a birth date in hfDOB, the retirement date is that date plus the retired age in
        /// years; birth date D and age 60 give D plus 60 years. An age of 0 or blank leaves the
        /// current retirement date as it is. Without a birth date, the employee service computes
        /// the date from the employee number and age. Convert.ToInt16 throws on text that is not a
        /// whole number within its range.
        /// </summary>
        protected void btnCalRetirementDate_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }

            if (empID != string.Empty)
            {
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }
            if (hfDOB.Text != string.Empty)
            {
                if (txtRetiredAge.Text != "0" && txtRetiredAge.Text != string.Empty)
                {

                    txtRetirementDate.Text = Convert.ToDateTime(hfDOB.Text).AddYears(Convert.ToInt16(txtRetiredAge.Text)).ToShortDateString();
                }
            }
            else
            {
                EmployeeBALClient client = new EmployeeBALClient();
                Employee employee = new Employee();
                employee.No = empID;
                employee.Employment.Retire_age = txtRetiredAge.Text == string.Empty ? 0 : Convert.ToInt16(txtRetiredAge.Text);
                txtRetirementDate.Text = client.GetRetirementDate(employee, accesstoken).ToShortDateString();
            }
            txtRetiredAge.Focus();

        }

        #endregion
        #region Save
        /// <summary>
        /// Builds an Employee carrying a new Employment from the form and passes it, with the
        /// record loaded earlier, to the employee service. It returns false without saving in two
        /// cases: the master's selected employee differs from hfEmpID, or a Malaysian
        /// single-currency setup has no currency. Otherwise it returns true after the service call.
        /// Date texts that do not parse throw, and Master_Save_Click shows that message.
        /// </summary>
        protected bool SaveEmployment()
        {
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }

            // Only GetAllEmployment writes hfEmpID, so a mismatch means the master selection
            // changed after the form was filled and the form holds another employee's data.
            if (hfEmpID.Value.Trim() != empID.Trim())
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Something went wrong. Please refresh the page.", false, null);
                return false;
            }
            else
            {
                Employee client = new Employee();
                Employment employement = new Employment();
                EmployeeBALClient myClient1 = new EmployeeBALClient();

                List<Employment> e = new List<Employment>();
                e = List_of_Session;

                // Shift_worker is not on the form, so it is copied from the record with the latest
                // effective date. The sort runs on the cached session list itself, so that list's
                // order stays changed afterwards.
                if (gvEmployment.Rows.Count > 0)
                {
                    e.Sort((x1, x2) => DateTime.Compare(x1.Effective_Date, x2.Effective_Date));
                    employement.Shift_worker = e[e.Count - 1].Shift_worker;
                }
                employement.Isdelete = "0";
                employement.Working_Experience = ddlWorkingExperience.SelectedValue;
                employement.Restraint = ddlRestraintClause.SelectedValue;
                employement.Employment_status = ddlEmploymentStatus.SelectedValue;
                employement.Tenure_serv = ddlTenureOfService.SelectedValue;
                // The unit chosen in ddlProbationBy is stored in Ic_check_no, on both the
                // employment and the employee.
                employement.Ic_check_no = ddlProbationBy.SelectedValue;
                employement.Demerit_indicator = ddlDemeritPointIndicator.SelectedValue;
                employement.Subtoccp = ddlSubStantiveDesignation.SelectedValue;
                employement.Service_grade = ddlServiceGrade.SelectedValue;
                employement.Unit = ddlUnit.SelectedValue;
                employement.Curr_code = ddlCurrency.SelectedValue;
                employement.FcurrCode.Value = ddlCurrency.SelectedValue;
                employement.Nss_status = ddlNSServiceStatus.SelectedValue;

                // Blank date boxes become default(DateTime); GetOneEmployement and GetDateFormat
                // show that value as empty when the record is read back.
                employement.Reappoint_date = dtpDateReappointed.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDateReappointed.Text);
                employement.Reemploy_date = dtpDateReemployed.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDateReemployed.Text);
                employement.Expiry_date = dtpTenureExpiryDate.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpTenureExpiryDate.Text);
                employement.Effective_Date = dtpEffectiveDate.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpEffectiveDate.Text);
                employement.LastUpdateDate = DateTime.Now;
                employement.Festival_advance = hfFestivalAdvance.Value;
                employement.Probation_prd = txtProbationPeriod.Text == string.Empty ? 0 : Convert.ToInt32(txtProbationPeriod.Text);
                employement.Confirm_due_date = txtConfirmationDue.Text == string.Empty ? new DateTime() : Convert.ToDateTime(txtConfirmationDue.Text);
                employement.Confirm_on_date = txtConfirmationOn.Text == string.Empty ? new DateTime() : Convert.ToDateTime(txtConfirmationOn.Text);
                client.No = empID;
                client.Employment = employement;
                client.Ic_check_no = employement.Ic_check_no;
                client.Lastupdate_date = employement.LastUpdateDate;
                client.PayType.Code = hfPayType.Value;
                client.Notice_period = txtNoticePeriod.Text;
                client.Notice_by = ddlNoticePeriod.SelectedValue;
                client.Retired_age = txtRetiredAge.Text == string.Empty ? 0 : Convert.ToDecimal(txtRetiredAge.Text);
                client.Retired_age_date = txtRetirementDate.Text == string.Empty ? new DateTime() : Convert.ToDateTime(txtRetirementDate.Text);
                client.Probation_period = txtProbationPeriod.Text == string.Empty ? 0 : Convert.ToInt32(txtProbationPeriod.Text);
                client.Confirm_due_date = txtConfirmationDue.Text == string.Empty ? new DateTime() : Convert.ToDateTime(txtConfirmationDue.Text);
                client.Confirm_on_date = txtConfirmationOn.Text == string.Empty ? new DateTime() : Convert.ToDateTime(txtConfirmationOn.Text);

                client.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                client.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                client.Esetup0.Customize_Company = EPayrollSession.Customize_Company;

                // This check comes after the object is built but before any service call, so a
                // missing currency saves nothing.
                if (EPayrollSession.Country == "MALAYSIA" && EPayrollSession.sMultiCurrency != "MULTI")
                {
                    if (ddlCurrency.SelectedValue == "")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Please select Currency Code.", false, null);
                        return false;
                    }
                }
                // Master_New_Click sets CommandArgument to AddNew, and the button keeps that value
                // across postbacks, so it marks a pending insert. A new record gets ID 0 and bFlag
                // true.
                if (btnNew.CommandArgument == "AddNew")
                {
                    employement.bFlag = true;
                    employement.ID = 0;

                    myClient1.SaveEmployment(client, (Employment)Session_old_object, accesstoken);
                    return true;
                }
                else
                {
                    employement.bFlag = false;

                    // For an update, bFlag turns true only when the status or effective date
                    // differs from the values GetOneEmployement stored in hfEmpStatus and
                    // hfEffectiveDate. Changing only the unit, for example, leaves it false.
                    if (hfEmpStatus.Value != ddlEmploymentStatus.SelectedValue.Trim() || hfEffectiveDate.Value != dtpEffectiveDate.Text.Trim())
                        employement.bFlag = true;

                    // The record ID comes from hfCurrentID with surrounding commas trimmed. When
                    // that field is empty, it falls back to the first grid row's key.
                    if (hfCurrentID.Value == string.Empty)
                    {
                        if (gvEmployment.Rows.Count > 0)
                            employement.ID = Convert.ToInt32(gvEmployment.DataKeys[0].Values[0]);
                    }
                    else
                    {
                        employement.ID = Convert.ToInt32(hfCurrentID.Value.Trim(new char[] { ',' }));
                    }

                    myClient1.SaveEmployment(client, (Employment)Session_old_object, accesstoken);
                    return true;
                }
            }
        }

        #endregion
        #region Get
        /// <summary>
        /// Returns an empty string for DBNull, null, default(DateTime), and a date whose short-date
        /// text equals 01/01/1900. That last test compares text, so it matches only under a culture
        /// whose short date pattern renders that day in that form.
        /// </summary>
        public string GetDateFormat(object value)
        {
            return value == DBNull.Value || value == null || value.ToDateTime() == new DateTime() || value.ToDateTime().ToShortDateString() == "01/01/1900" ? "" : value.ToDateTime().ToShortDateString();

        }

        /// <summary>
        /// Resets the form for an employee with no records. SelectedValue throws when the value is
        /// not in the list, so NONE must exist in the designation, grade and tenure lists, and N in
        /// the restraint and NS status lists. Only the unit list is checked first.
        /// </summary>
        private void setDefaultSelection()
        {
            ddlSubStantiveDesignation.SelectedValue = "NONE";
            ddlServiceGrade.SelectedValue = "NONE";
            if (ddlUnit.Items.FindByValue("NONE") != null)
                ddlUnit.SelectedValue = "NONE";
            // The placeholder item with value -1 is inserted only on the first request.
            if (!Page.IsPostBack)
            {
                ddlEmploymentStatus.Items.Insert(0, new ListItem("--SELECT ONE--", "-1"));
            }
            ddlRestraintClause.SelectedValue = "N";
            ddlTenureOfService.SelectedValue = "NONE";
            ddlNSServiceStatus.SelectedValue = "N";
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                ddlCurrency.SelectedValue = "NONE";
            }
            // The Malaysia rule runs after the multi-currency one and overrides it: MYR when that
            // item exists, else NONE.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                ddlCurrency.SelectedValue = ddlCurrency.Items.FindByValue("MYR") != null ? "MYR" : "NONE";
            }

            txtProbationPeriod.Text = string.Empty;
            txtConfirmationDue.Text = string.Empty;
            txtConfirmationOn.Text = string.Empty;
            hfDOB.Text = string.Empty;
            txtHiredDate.Text = string.Empty;
            dtpTenureExpiryDate.Text = string.Empty;
            dtpEffectiveDate.Text = string.Empty;
            txtRetiredAge.Text = string.Empty;
            txtRetirementDate.Text = string.Empty;
            dtpDateReemployed.Text = string.Empty;
            dtpDateReappointed.Text = string.Empty;
        }

        /// <summary>
        /// Reloads the whole view for the employee chosen in the master page. It records the
        /// employee in hfEmpID and in the session's selected employee, loads the records from the
        /// service, caches them under m_list_session and binds the grid. With no records the form
        /// is reset to defaults. Otherwise the first grid row's record is found in the cached list
        /// by ID, shown in the form and marked selected, and its ID goes to hfCurrentID.
        /// </summary>
        private void GetAllEmployment()
        {
            EmployeeBALClient myClient = new EmployeeBALClient();
            Employee entity = new Employee();
            List<Employment> e = new List<Employment>();
            Employment employeeobj = new Employment();

            try
            {
                // Cleared first so that a failed load leaves no list from another employee, and an
                // employee with no record keeps no old object of another tab (they share the key).
                Session[m_list_session] = null;
                Session_old_object = null;

                // With ShowDropdownList equal to F, the employee comes from the master's text
                // boxes, which also give the name; in dropdown mode empName stays empty.
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                    empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                hfEmpID.Value = empID;

                if (empID != string.Empty)
                {
                    Master.SetBackGroundColorForEmpSelectionByDate(empID);
                }
                EPayrollSession.SelectedEmpNo = empID;
                EPayrollSession.SelectedEmpName = empName;
                entity.No = empID;

                e = myClient.LoadAllEmployment(entity, accesstoken);
                Session[m_list_session] = e;

                DataTable dt = e.ToTable<Employment>();
                if (dt.Rows.Count > 0)
                {
                    gvEmployment.DataSource = dt;
                    gvEmployment.DataBind();

                }
                else
                {
                    gvEmployment.DataSource = null;
                    gvEmployment.DataBind();
                    setDefaultSelection();
                }

                // The grid's first row, not the first list item, picks the record to show.
                if (gvEmployment.Rows.Count > 0)
                {
                    employeeobj.ID = Convert.ToInt32(gvEmployment.DataKeys[0].Values["ID"]);
                    employeeobj = e.Find(x => x.ID == employeeobj.ID);
                    GetOneEmployement(employeeobj);
                    gvEmployment.SelectedIndex = 0;
                    hfCurrentID.Value = employeeobj.ID.ToString();
                }

            }
            catch (Exception ex)
            {
                // A failure from the service reaches the caller after the session entries above
                // have been cleared.
                throw ex;
            }



        }

        /// <summary>
        /// Copies one record into the form and keeps it as the session's old object for the next
        /// save. Each dropdown takes the record's value only when the list contains it, else the
        /// blank item, since setting a value missing from the list throws. hfEmpStatus,
        /// hfEffectiveDate and hfProbationPeriod keep the loaded values, so SaveEmployment and
        /// SaveEmployement can tell what the user changed. A SqlException is rethrown as a plain
        /// Exception that carries only its message.
        /// </summary>
        private void GetOneEmployement(Employment obj)
        {


            try
            {
                Session_old_object = obj;
                // hfDOB's Text holds the birth date that btnCalRetirementDate_Click adds the
                // retired age to.
                hfDOB.Text = obj.Employee.DateOfBirth.ToShortDateString();
                ddlProbationBy.SelectedValue = ddlProbationBy.Items.FindByValue(obj.Ic_check_no)!=null? obj.Ic_check_no:"";
                txtRetiredAge.Text = obj.Retire_age.ToString();
                txtRetirementDate.Text = GetDateFormat(obj.Retire_age_date);
                txtProbationPeriod.Text = obj.Probation_prd.ToString();
                hfProbationPeriod.Value = obj.Probation_prd.ToString();
                dtpEffectiveDate.Text = GetDateFormat(obj.Effective_Date);
                ddlSubStantiveDesignation.SelectedValue = ddlSubStantiveDesignation.Items.FindByValue(obj.Subtoccp) != null ? obj.Subtoccp : ""; //change due to .NET missing errors on combo
                ddlServiceGrade.SelectedValue = ddlServiceGrade.Items.FindByValue(obj.Service_grade) != null ? obj.Service_grade : ""; //change due to .NET missing errors on combo
                ddlUnit.SelectedValue = ddlUnit.Items.FindByValue(obj.Unit) != null ? obj.Unit : "";                                 //change due to .NET missing errors on combo
                ddlCurrency.SelectedValue = ddlCurrency.Items.FindByValue(obj.Curr_code) != null ? obj.Curr_code : "";              //change due to .NET missing errors on combo
                ddlDemeritPointIndicator.SelectedValue = ddlDemeritPointIndicator.Items.FindByValue(obj.Demerit_indicator) != null ? obj.Demerit_indicator : "";    //change due to .NET missing errors on combo  QUICK FIX CO1711204-00003
                ddlEmploymentStatus.SelectedValue = ddlEmploymentStatus.Items.FindByValue(obj.Employment_status) != null ? obj.Employment_status : "";                //change due to .NET missing errors on combo
                // Hired and tenure expiry dates show blank for default(DateTime); the other dates
                // go through GetDateFormat.
                txtHiredDate.Text = obj.Hired_date == new DateTime() ? "" : Convert.ToDateTime(obj.Hired_date).ToShortDateString();
                txtConfirmationDue.Text = GetDateFormat(obj.Confirm_due_date);
                txtConfirmationOn.Text = GetDateFormat(obj.Confirm_on_date);
                dtpDateReappointed.Text = GetDateFormat(obj.Reappoint_date);
                dtpDateReemployed.Text = GetDateFormat(obj.Reemploy_date);
                ddlRestraintClause.SelectedValue = ddlRestraintClause.Items.FindByValue(obj.Restraint) != null ? obj.Restraint : "";                                                                //change due to .NET missing errors on combo
                ddlWorkingExperience.SelectedValue = ddlWorkingExperience.Items.FindByValue(obj.Working_Experience) != null ? obj.Working_Experience : "";                                                                //change due to .NET missing errors on combo
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    // The lookup uses the stored value as it is but selects its trimmed form, so a
                    // padded code is found only when a list item carries the same padding.
                    ddlNSServiceStatus.SelectedValue = ddlNSServiceStatus.Items.FindByValue(obj.Nss_status) != null ? obj.Nss_status.Trim() : "";                 //change due to .NET missing errors on combo
                }
                ddlTenureOfService.SelectedValue = ddlTenureOfService.Items.FindByValue(obj.Tenure_serv) != null ? obj.Tenure_serv: "";        //change due to .NET missing errors on combo
                dtpTenureExpiryDate.Text = obj.Expiry_date == new DateTime() ? "" : Convert.ToDateTime(obj.Expiry_date).ToShortDateString();
                hfFestivalAdvance.Value = obj.Festival_advance;
                hfPayType.Value = obj.Employee.PayType.Code.Trim();
                hfEmpStatus.Value = ddlEmploymentStatus.SelectedValue.Trim();
                hfEffectiveDate.Value = dtpEffectiveDate.Text.Trim();

                ddlNoticePeriod.SelectedValue = ddlNoticePeriod.Items.FindByValue(obj.Employee.Notice_by) != null ? obj.Employee.Notice_by : "";   //QUICK FIX R170101-00005: UNABLE TO DISPLAY THE NOTICE PERIOD DROPDOWN TO THE USERS DUE TO THE MISSING ERROR
                txtNoticePeriod.Text = obj.Employee.Notice_period;
            }
            catch (SqlException e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        /// <summary>
        /// Runs after an employee is picked. It reloads directly and sets IsPageRefresh so
        /// Page_PreRender does not load a second time.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
                GetAllEmployment();
        }


        /// <summary>
        /// Runs after the event handlers. Unless a handler set IsPageRefresh, or hfIsDirtyCodeSetup
        /// is addnewcode, the view is reloaded from the service. That reload discards unsaved form
        /// edits and is how the grid shows the result of a save or delete. hfIsDirtyCodeSetup is
        /// then cleared, so its skip lasts one request.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
           
            if (!IsPageRefresh)
            {
                if (hfIsDirtyCodeSetup.Value != "addnewcode")
                {
                    GetAllEmployment();

                }

            }
            hfIsDirtyCodeSetup.Value = "";
            SetDirtyOff();
            if (EPayrollSession.Country == "MALAYSIA")
            {
                lblNsServiceSatus.Visible = false;
                ddlNSServiceStatus.Visible = false;
                if (ddlCurrency.Items.FindByValue("MYR") == null)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please go to Code Setup Page to add Default Code.{ Currency: MYR }", false, null);
                }
            }
        }
        /// <summary>
        /// Subscribes at Init so the handlers are attached before the master raises its button
        /// events during postback processing.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterNewButton_Click += new EventHandler(Master_New_Click);
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterDeleteButton_Click += new EventHandler(Master_Delete_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
        }




        /// <summary>
        /// Prepares the form for a new record. It marks the pending insert on btnNew, clears the
        /// grid selection and prefills the form from the first grid row's record, or defaults when
        /// there are no rows, so the user edits a copy. The status is cleared so a new one must be
        /// chosen, and IsPageRefresh keeps PreRender from reloading over this.
        /// </summary>
        private void Master_New_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;
            btnNew.CommandArgument = "AddNew";

            IsPageRefresh = true;
            gvEmployment.SelectedIndex = -1;
            if (gvEmployment.Rows.Count > 0)
            {
                List<Employment> e1 = new List<Employment>();
                Employment employeeobj = new Employment();
                e1 = List_of_Session;

                if (e1.Count > 0)
                {
                    employeeobj.ID = Convert.ToInt32(gvEmployment.DataKeys[0].Values["ID"]);
                    employeeobj = e1.Find(x => x.ID == employeeobj.ID);
                    GetOneEmployement(employeeobj);
                }
                else {
                    setDefaultSelection();
                }
            }
            else
            {
                setDefaultSelection();
            }
            
            ddlEmploymentStatus.SelectedValue = string.Empty;
            dtpEffectiveDate.Focus();

        }

        /// <summary>
        /// Runs SaveEmployment and reports the outcome. An error whose message contains "Duplicate
        /// code." is shown as a duplicate status and effective date; other errors are shown as they
        /// are. On success the message depends on the customized company setting and on insert
        /// versus update, the AddNew mark is cleared, and PreRender reloads the grid because
        /// IsPageRefresh is still false. The old object is cleared in every case.
        /// </summary>
        private void Master_Save_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            bool bSaveStatus = false;
            try
            {

                bSaveStatus = SaveEmployment();
            }
            catch (Exception ex)
            {
                IsPageRefresh = false;
                if (ex.Message.Contains("Duplicate code."))
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate Employement Status and Effective Date.", 450, false);
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }

            if (bSaveStatus)
            {

                //Customized company: remind the user to update the employment type
                if (EPayrollSession.Customize_Company == "CHEERS")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "Save successfully.<br>Please update Employment Type in free field Code 1.<br><br>Click OK to continue.", 450, true);
                }
                else
                {
                    if (btnNew.CommandArgument == "AddNew")
                    {
                        JqueryMsgBox(Page, false, MsgBoxMessageType.Save, "EMS-Employment", false);
                    }
                    else
                    {
                        JqueryMsgBox(Page, false, MsgBoxMessageType.Update, "EMS-Employment", false);
                    }
                }
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                if (empID != string.Empty)
                {
                    Master.SetBackGroundColorForEmpSelectionByDate(empID);
                }
                SetDirtyOff();
                btnNew.CommandArgument = "";
                hfIsDirtyCodeSetup.Value = "";

            }

            Session_old_object = null;
        }
        /// <summary>
        /// Returns false when the session user is restricted (sIsResUser Y) and the selected
        /// employee is the user's own profile employee, compared trimmed and case-insensitively. In
        /// that case it shows a denial and leaves IsPageRefresh false so PreRender reloads. Every
        /// other case returns true.
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y")
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.", false, null);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Deletes the record selected in the grid after the same employee check as SaveEmployment,
        /// and refuses to delete the last remaining record. Errors go to MsgBox.ErrCatch and end
        /// the handler. On success IsPageRefresh is false, so PreRender reloads the list.
        /// </summary>
        private void Master_Delete_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            EmployeeBALClient myClient = new EmployeeBALClient();
            
            Employee entity = new Employee();
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }

            if (hfEmpID.Value.Trim() != empID.Trim())
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Something went wrong. Please refresh the page.", false, null);
                return ;
            }



            if (gvEmployment.Rows.Count == 1)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Delete Denied! At Least one Employment Record is needed", false, null);
                return;
            }


            try
            {

                // Needs a selected row; with SelectedIndex -1 this indexer throws and the catch
                // below reports it.
                entity.Employment.ID = Convert.ToInt32(gvEmployment.DataKeys[gvEmployment.SelectedIndex].Values[0]);

                entity.Employment.Employment_status = ddlEmploymentStatus.SelectedValue;
                entity.No = empID;
              
                entity.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                entity.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle; ;
                entity.Esetup0.Customize_Company = EPayrollSession.Customize_Company;

                entity.PayType.Code = hfPayType.Value;
                //R170101-00005:UNABLE TO DELETE THE EMPLOYMENT RECORD IF SHIFT WORK <> N AND THE UPDATE THE CURRENT VIEW
                if (gvEmployment.Rows.Count > 1)
                {
                    if (gvEmployment.SelectedIndex == 0)
                    {
                        // The tenure sent with the delete comes from a neighbouring row's cell 9.
                        // With three rows, deleting row 0 sends row 1's value, and deleting row 2
                        // also sends row 1's.
                        entity.Employment.Tenure_serv = gvEmployment.Rows[gvEmployment.SelectedIndex + 1].Cells[9].Text; //To get EES_TENU_SERV
                    }
                    else
                    {
                        entity.Employment.Tenure_serv = gvEmployment.Rows[gvEmployment.SelectedIndex - 1].Cells[9].Text; //To get EES_TENU_SERV
                    }
                }
                 
                myClient.DeleteEmploymentByID(entity, accesstoken);

                IsPageRefresh = false;
                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Delete, "EMS-EMPLOYMENT", false);
            }
            catch (Exception err)
            {

                MsgBox.ErrCatch(Page, err);
                return;
            }
            if (Page.IsValid)
            {
                SetDirtyOff();

            }
        }
        /// <summary>
        /// Calls the master's DisableAndEnable and clears the hidden fields that LoadDropdown
        /// reads.
        /// </summary>
        private void Master_Cancel_Click(object sender, EventArgs e)
        {


            Master.DisableAndEnable(true, "");
            hfNewSelectedValue.Value = "";
            hfCodeType.Value = "";

        }
        /// <summary>
        /// Postback target for reloading a single code list; the category comes from hfCodeType.
        /// </summary>
        protected void btnLoadDropdown_Click(object sender, EventArgs e)
        {
            LoadDropdown();

        }
        /// <summary>
        /// Makes each data row clickable. A click posts back Select$ plus the row index, which the
        /// GridView handles as a selection, raising gvEmployment_SelectedIndexChanged.
        /// </summary>
        protected void gvEmployment_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                e.Row.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvEmployment, "Select$" + e.Row.RowIndex.ToString());

            }
        }

        /// <summary>
        /// Shows the clicked record by looking up the selected row's ID in the cached list and
        /// stores that ID in hfCurrentID for the next update. It sets IsPageRefresh so PreRender
        /// keeps this selection instead of reloading the first row.
        /// </summary>
        protected void gvEmployment_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            List<Employment> e1 = new List<Employment>();
            Employment employeeobj = new Employment();
            e1 = List_of_Session;
            

            employeeobj.ID = Convert.ToInt32(gvEmployment.DataKeys[gvEmployment.SelectedIndex].Values["ID"]);  // GRIDVIEW USES DataKeyNames="ID"
            employeeobj = e1.Find(x => x.ID == employeeobj.ID);

            GetOneEmployement(employeeobj);
            hfCurrentID.Value = employeeobj.ID.ToString();
            SetDirtyOff();
        }

        /// <summary>
        /// Keeps the confirmation dates in line with the probation period. A blank period clears
        /// both dates, and a period different from the loaded hfProbationPeriod recalculates them
        /// through SetDefault. An unchanged period leaves dates the user may have edited by hand.
        /// </summary>
        protected void SaveEmployement()
        {
            if (txtProbationPeriod.Text == string.Empty)
            {
                txtConfirmationDue.Text = "";
                txtConfirmationOn.Text = "";
            }
            else
            {
                int period = ConvertUtil.ConvertObjToInt(txtProbationPeriod.Text);
                if (hfProbationPeriod.Value.ToInt() != period)
                    SetDefault(period);
            }
        }
        /// <summary>
        /// Registers a startup script that sets the BP_bIsDirty field to false when it exists, so
        /// the page is treated as having no unsaved changes after this response. The fixed key
        /// setdirtyoff means repeated calls in one request register the script once.
        /// </summary>
        public void SetDirtyOff()
        {
            var script = "";
            script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script += "if (dty != null) { dty.value='false';isClean=false; }\r\n";

            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", script, true);
        }
        /// <summary>
        /// Sends the user to the free field page with param emptype_code1; passing true ends the
        /// current response.
        /// </summary>
        protected void btnReloadPage_Click(object sender, EventArgs e)
        {
            string url = "N_EMSFreeField.aspx?param=emptype_code1";
            Response.Redirect(url, true);
        }
        
    }
}
