/*
 * Drives an ASP.NET page for viewing and editing one employee's addresses, one address type at a
 * time: resident address (formatted or free-form), overseas address, spouse address and two
 * emergency contacts. Page_Load reads the session tokens and, on first load, binds the code
 * dropdowns. Event handlers change the selected type or save it, and Page_PreRender then reloads
 * the chosen record unless a handler already did, which IsPageRefresh tracks. LoadDataByEmpNo maps
 * the selector and radio values to an address type code, fetches that record and passes it to the
 * one load method that fills that section's controls. Saving checks postal codes, builds an
 * Employee from the visible section's controls, sends it to the business layer together with the
 * address kept in session from the last load, and then reloads.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.Payroll;
using System.Linq;
using System.Data.SqlClient;
namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_EMSAddress : EPayrollBasePage
    {
        string sShowDropdownList = "";
        string IsEaddress = string.Empty;
        /// <summary>
        /// Set to true by every handler that loads or saves data itself, so Page_PreRender skips
        /// its own LoadDataByEmpNo call on that request. It starts as false on each request because
        /// page fields are rebuilt per request.
        /// </summary>
        bool IsPageRefresh = false;
        /// <summary>
        /// The selected employee number. It is re-read from the master page's text box or dropdown
        /// in Page_Load, RestrictedUser, LoadDataByEmpNo and SaveAddress, depending on the
        /// ShowDropdownList mode.
        /// </summary>
        private string empID;
        private string empName;
        private string addType;
        private string XQuery;
        private string epayrollUserID;
        private string userID;

        /// <summary>
        /// Keeps the address as it was last loaded under the session key "old_object". SaveAddress
        /// passes it to the business layer as the prior values and then sets it to null, and the
        /// reload that follows stores it again. Because it lives in session, another request in the
        /// same session that loads an address replaces it.
        /// </summary>
        public object Session_old_object
        {
            get
            {
                return Session["old_object"];
            }
            set
            {
                Session["old_object"] = value;
            }
        }

        /// <summary>
        /// Returns false, after showing a warning and calling the master's DisableAndEnable, only
        /// when the session marks the user as restricted ("Y") and the selected employee is the
        /// user's own profile employee number. The comparison trims and upper-cases both sides, so
        /// " e01" and "E01" match and the change is denied. An unrestricted user always gets true.
        /// The save, delete and confirm handlers call it first and stop when it returns false.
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
                    // Leaves PreRender free to reload the record, so the form shows the stored
                    // values again after a denied change.
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                    return false;
                }
            }

            return true;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Sets the access code the master page checks for this screen.
            Master.PageAccess = "200014";
            // "F" means the master shows a free-text employee box, and any other value means a
            // dropdown. The same branch is repeated wherever empID is read.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }
            hfGetEmpNo.Value = empID;
            HtmlAnchor webMenu = (HtmlAnchor)Master.FindControl("linkAddress");
            webMenu.Attributes.Add("class", "nav-link active");
            // A new token is built on every request, because page fields are not kept between
            // postbacks. Every later call to the business layer in this request uses this token.
            accesstoken = GetAccessToken();
            btnNew = (Button)Master.FindControl("btnNew");
            // The master's New button is disabled here and again in Page_PreRender, so state
            // restored later in the page life cycle cannot re-enable it.
            btnNew.Enabled = false;

            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;
                BypassPromptIds = new[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };
            }

            // Response.Redirect with a URL alone ends the response, so none of the code below runs
            // once either token has left the session.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            // Message and error labels are blanked on every request, so a message shows only on
            // the request that set it.
            lblMessageResident.Text = "";
            lblMessageOverSea.Text = "";
            lblMessageSpouseAddress.Text = "";
            lblMessageEmerCon1.Text = "";
            lblMessageEmerCon2.Text = "";
            lblErrMsgEc2.Text = string.Empty;
            lblErrMsgEc1.Text = string.Empty;
            lblErrmsgSpouse.Text = string.Empty;
            lblErrMsgResident.Text = string.Empty;
            lblErrOverSea.Text = string.Empty;
            lblErrOtherMessage.Text = string.Empty;
            LoginToken loginToken = Session["LoginToken"] as LoginToken;
            EPayrollToken payroll = Session["EPayrollToken"] as EPayrollToken;
            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;
                BypassPromptIds = new[] { "btnAddNew", "btnAddSave", "btnDelete", "btnAddCancel", "rdoLocalAddress","btnYes" };
                base.PageTitle = "EMS Address BasePage Features";
            }
            if (loginToken != null)
            {
                userID = loginToken.EmpNo;
                sCycle = loginToken.Cycle;
                sPeriod = loginToken.Period;
                sYear = loginToken.Year;
                sMonth = loginToken.Month;
                // Sets the range to the whole calendar year given by the login token.
                // Convert.ToDateTime reads these strings with the current thread culture, and
                // "31/12/" parses only where that culture puts the day before the month.
                FromDate = Convert.ToDateTime("01/01/" + sYear);
                ToDate = Convert.ToDateTime("31/12/" + sYear);
            }
            if (payroll != null)
            {
                XQuery = payroll.XQuery;
                epayrollUserID = payroll.SUserId;
                IsEaddress = payroll.IsEAddres;
                // When the payroll token has no user ID, the login token's employee number is
                // used. That value is null if no login token was found.
                if (string.IsNullOrEmpty(epayrollUserID))
                {
                    epayrollUserID = userID;
                }
                country = payroll.CountryCode;
                scountrydesc = payroll.Country;
                sShowDropdownList = payroll.ShowDropdownList;
                hfIsShowDropdown.Value = sShowDropdownList;
            }
            // First load only: the code dropdowns are bound, the resident type ("1") is chosen and
            // the country defaults to the payroll token's country code. If that code is not in the
            // list, index 0, the blank item that LoadCodeAndBindDropDown inserts, is selected.
            if (!Page.IsPostBack)
            {
                DropdownBind();
                singapore.Visible = true;
                ddlAddressSelector.SelectedValue = "1";
                addType = "1";
                divLocalAddressSelector.Visible = true;
                if (ddlCountry.Items.FindByValue(country) != null)
                {
                    ddlCountry.SelectedValue = country.Trim();
                }
                else
                {
                    ddlCountry.SelectedIndex = 0;
                }
            }
            // The jQuery dialogs are registered again on every request, so they keep working on
            // the client after each postback.
            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None,
                "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
            JqueryConfirmDialog(85);
            JQueryDialog("divFormatValidation", btnFake.ID, "Confirm Save", 700, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, false);
        }

        /// <summary>
        /// Runs after all control events. It makes a final layout adjustment and reloads the
        /// selected address type, so the controls reflect the stored data unless a handler has
        /// already loaded or saved it.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            btnNew.Enabled = false;
            // With an Indonesian session, the resident type is always shown in the free-form
            // layout: the format radio is hidden and forced to "U", the formatted panel is hidden
            // and the state field is shown.
            if (EPayrollSession.Country == "INDONESIA")
            {
                if (ddlAddressSelector.SelectedValue == "1")
                {
                    divLocalAddressSelector.Visible = false;
                    rdoLocalAddress.SelectedValue = "U";
                    singapore.Visible = false;
                    txtState.Visible = true;
                    lblState.Visible = true;
                }
            }
            // A reload is skipped while the New button's command argument is "addnew" (compared
            // case-insensitively) and also when IsPageRefresh shows a handler has already loaded
            // data.
            if (btnNew.CommandArgument.ToLower() != "addnew")
            {
                if (!IsPageRefresh)
                    LoadDataByEmpNo(ddlAddressSelector.SelectedValue);
            }
            SetDirtyOff();
        }

        #region Master page event
        /// <summary>
        /// Hooks the master page's New, Save, Delete and Cancel buttons to this page's handlers. It
        /// runs in Page_Init, so the subscriptions exist before postback events are raised.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterNewButton_Click += new EventHandler(Master_New_Click);
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterDeleteButton_Click += new EventHandler(Master_Delete_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
        }




        /// <summary>
        /// Builds a token from session values: SQL server name, company, employee number and the
        /// encryption flag. It is static, so the static web methods below can use it without a page
        /// instance.
        /// </summary>
        protected static AccessToken GetAccessToken()
        {
            AccessToken accessToken = new AccessToken();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = LoginSession.Company;
            accessToken.User.UserID = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            return accessToken;
        }

        /// <summary>
        /// Page method for client script. It returns one line per cached auto-complete entry,
        /// formatted as "EMP_NO - EMP_NAME - SRNO", with a newline after every line including the
        /// last. An empty cached list gives an empty string. If the session holds no list, it uses
        /// N_EMS.GetEmployeeForAutoComplete instead.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string empNo = string.Empty;
            string empNo1 = string.Empty;
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> lst = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
                for (int i = 0; i < lst.Count; i++)
                {
                    empNo = ConvertUtil.ConvertObjToStr(lst[i].EMP_NO + " - " + lst[i].EMP_NAME + " - " + lst[i].SRNO);
                    empNo1 = empNo1 + empNo + Environment.NewLine;
                }
                return empNo1;
            }
            else
                return N_EMS.GetEmployeeForAutoComplete();
        }

        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string CopyFunction(string empno, char addresstype)
        {
            string copy = string.Empty;
            ArrayList alist = new ArrayList();
            Address address = new Address();
            Employee emp = new Employee(address);
            try
            {
                AccessToken accessToken = GetAccessToken();
                EmployeeBALClient infoBal = new EmployeeBALClient();
                emp.No = empno;
                emp.Address.Type = addresstype;
                address = infoBal.LoadAddressByEmpNoAndType(emp, accessToken);
                alist.Add(address.EmergencyContact);
                alist.Add(address.ContactRelationship);
                alist.Add(address.HomeNo);
                alist.Add(address.Address1);
                alist.Add(address.Address2);
                alist.Add(address.Address3);
                alist.Add(address.StreetName);
                alist.Add(address.Postal);
                alist.Add(address.Country.Name);
                alist.Add(address.PhoneNumber);
                alist.Add(address.MobileNumber);
                alist.Add(address.OfficePhone);
                alist.Add(address.OfficeExt);
                alist.Add(address.Email);
                alist.Add(address.FaxNumber);
                copy = string.Join("|", alist.ToArray());
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return copy;
        }
        #endregion

        #region Master page button event
        private void Master_New_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Saves the visible address section. The selector and radio values are kept before the
        /// call and put back after it, because SaveAddress changes the selector during its work.
        /// IsPageRefresh is set so PreRender does not load a second time. Errors show as a prompt
        /// and are not thrown on.
        /// </summary>
        private void Master_Save_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
                return;
            string selectadd = ddlAddressSelector.SelectedValue;
            string localAddress = rdoLocalAddress.SelectedValue;
            IsPageRefresh = true;
            try
            {
                if (SaveAddress())
                {
                    JqueryMsgBox(Page, true, MsgBoxMessageType.Update, "EMS-Address");
                }
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(Page, ex.Message);
            }
            ddlAddressSelector.SelectedValue = selectadd;
            rdoLocalAddress.SelectedValue = localAddress;
        }


        /// <summary>
        /// Delete is done as a save: Clear blanks the current section's controls, and SaveAddress
        /// then writes those empty values. hfAddressID is not touched by Clear, so the blank values
        /// go to the same record ID that was loaded. The selector and radio are restored
        /// afterwards, as in the save handler.
        /// </summary>
        protected void Master_Delete_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
                return;
            string selectadd = ddlAddressSelector.SelectedValue;
            string localAddress = rdoLocalAddress.SelectedValue;
            IsPageRefresh = true;
            try
            {
                Clear();
                if (SaveAddress())
                {
                    JqueryMsgBox(Page, true, MsgBoxMessageType.Update, "EMS-Details");
                }
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(Page, ex.Message);
            }
            ddlAddressSelector.SelectedValue = selectadd;
            rdoLocalAddress.SelectedValue = localAddress;
        }

        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
        }
        #endregion

        #region Private function

        private void AuditInsertAddress()
        {
        }

        private void AuditUpdateAddress()
        {
        }

        #endregion
        /// <summary>
        /// Loads one address for the selected employee and shows it. The type code comes from
        /// addresstype, which must be a one-character string because Convert.ToChar throws on an
        /// empty or longer string. The selector and radio can then change it. The fetched address
        /// is kept in Session_old_object for the next save. An ID of 0 is treated as no stored
        /// record.
        /// </summary>
        private void LoadDataByEmpNo(string addresstype)
        {
            EmployeeBALClient infoBal = new EmployeeBALClient();
            Lorrerex.eSolution.ePayroll.BO.Address address = new Lorrerex.eSolution.ePayroll.BO.Address();
            Lorrerex.eSolution.ePayroll.BO.Employee emp = new Lorrerex.eSolution.ePayroll.BO.Employee(address);
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }
            if (empID != string.Empty)
            {
                // The master's background color call is made only when an employee is selected. In
                // dropdown mode empName is not read here, so SelectedEmpName gets whatever empName
                // already holds.
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }
            EPayrollSession.SelectedEmpNo = empID;
            EPayrollSession.SelectedEmpName = empName;
            emp.No = empID;
            address.Type = Convert.ToChar(addresstype);
            // Resident type split: with selector "1", the formatted layout (radio "F") keeps type
            // '1', and any other radio value switches to type '6', the free-form address. For
            // example, selector "1" with radio "U" fetches type '6'.
            if (ddlAddressSelector.SelectedValue == "1")
            {
                if (rdoLocalAddress.SelectedValue != "F")
                {
                    address.Type = '6';
                }
            }
            // For Indonesia the resident type always fetches type '6' and forces the free-form
            // layout, matching what Page_PreRender does.
            if (EPayrollSession.Country == "INDONESIA")
            {
                if (ddlAddressSelector.SelectedValue == "1")
                {
                    address.Type = '6';
                    rdoLocalAddress.SelectedValue = "U";
                    singapore.Visible = false;
                }
            }
            if (address.Type == '6')
            {
                rdoLocalAddress.SelectedValue = "U";
            }
            emp.Address = address;
            address = infoBal.LoadAddressByEmpNoAndType(emp, accesstoken);
            Session_old_object = address;
            // No stored record: the hidden ID goes to "0", the current section is blanked and the
            // format radio is enabled, so the user can pick a layout before saving the first time.
            if (address.ID == 0)
            {
                hfAddressID.Value = "0";
                Clear();
                rdoLocalAddress.Enabled = true;
            }
            else
            {
                // Exactly one load method runs, chosen by the selector and, for "1", by the radio.
                // Any selector value other than "1" to "4" goes to the second emergency contact.
                if (ddlAddressSelector.SelectedValue == "1")
                {
                    if (rdoLocalAddress.SelectedValue == "F")
                    {
                        loadFormatAddress(address);
                    }
                    else
                    {
                        loadUnformattedAddress(address);
                    }
                }
                else if (ddlAddressSelector.SelectedValue == "2")
                {
                    loadOverSeaAddress(address);
                }
                else if (ddlAddressSelector.SelectedValue == "3")
                {
                    loadSpouseAddress(address);
                }
                else if (ddlAddressSelector.SelectedValue == "4")
                {
                    loadEmergencyContact1(address);
                }
                else
                {
                    loadEmergencyContact2(address);
                }
                // Keeps the supervisor value from the loaded record, so SaveAddress can send it
                // back with the employee.
                hfSuperVisor.Value = address.Supervisor;
            }
        }
        private string sCycle = "";
        private string sPeriod = "";
        private AUDIT auditmain;
        private DateTime FromDate;
        private DateTime ToDate;
        private string sYear = "";
        private string country;
        private string scountrydesc;
        private string sMonth;
        private AccessToken accesstoken;
        private Button btnNew;
        /// <summary>
        /// Switching between the formatted and free-form resident layouts first resets the country
        /// to "SINGAPORE" if that value is in the list. The reload after it can then replace the
        /// country with the one on the stored record, and ShowHideAddress shows the matching panel.
        /// </summary>
        protected void rdoLocalAddress_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            if (ddlCountry.Items.FindByValue("SINGAPORE") != null)
                ddlCountry.SelectedValue = "SINGAPORE";
            LoadDataByEmpNo(ddlAddressSelector.SelectedValue);
            ShowHideAddress();
        }

        private void ddlEnableDisable(bool enable)
        {
            ddlAddressSelector.Enabled = enable;
        }

        /// <summary>
        /// Passing true checks and disables the three copy checkboxes and enables the first input
        /// of the current section. Passing false does the reverse. Selector "6" maps to the
        /// free-form first address line.
        /// </summary>
        private void btnEnableDisableNoData(bool enable)
        {
            chkCopyEc2.Enabled = !enable;
            chkCopyEc2.Checked = enable;
            chkCopySpousAddress.Enabled = !enable;
            chkCopySpousAddress.Checked = enable;
            chkCopyEc1.Enabled = !enable;
            chkCopyEc1.Checked = enable;
            if (ddlAddressSelector.SelectedValue == "1")
            {
                txtSgBlockNo.Enabled = enable;
            }
            if (ddlAddressSelector.SelectedValue == "3")
            {
                txtSpouseName.Enabled = enable;
            }
            if (ddlAddressSelector.SelectedValue == "4")
            {
                txtEc1ContactPerson.Enabled = enable;
            }
            if (ddlAddressSelector.SelectedValue == "5")
            {
                txtEc2ContactPerson.Enabled = enable;
            }
            if (ddlAddressSelector.SelectedValue == "6")
            {
                txtOtherAddress1.Enabled = enable;
            }
        }

        /// <summary>
        /// Blanks only the controls of the section chosen by the selector and, for "1", by the
        /// radio. Any selector value other than "1" to "4" clears the second emergency contact.
        /// Setting a relationship dropdown to "" relies on the blank item LoadCodeAndBindDropDown
        /// inserts. The hidden record ID is left as it is.
        /// </summary>
        private void Clear()
        {
            if (ddlAddressSelector.SelectedValue == "1")
            {

                if (rdoLocalAddress.SelectedValue == "F")
                {
                    txtSgBlockNo.Text = string.Empty;
                    txtSgStreetName.Text = string.Empty;
                    txtSgFloorNo.Text = string.Empty;
                    txtSgApartmentNo.Text = string.Empty;
                    txtSgBuilding.Text = string.Empty;
                    txtSgPostalCode.Text = string.Empty;
                    txtSgOfficePhoneNo.Text = string.Empty;
                    txtSgOfficeExtension.Text = string.Empty;
                    txtSgHomePhone.Text = string.Empty;
                    txtSgMobileNo.Text = string.Empty;
                    txtSgMobileNo.Text = string.Empty;
                    txtSgFaxNo.Text = string.Empty;
                    txtSgEmail.Text = string.Empty;
                }
                else
                {
                    txtOtherAddress1.Text = string.Empty;
                    txtOtherAddress2.Text = string.Empty;
                    txtOtherAddress3.Text = string.Empty;
                    txtOtherPostalCode.Text = string.Empty;
                    txtOtherHomePhone.Text = string.Empty;
                    txtOtherMobilePhone.Text = string.Empty;
                    txtOtherOfficePhone.Text = string.Empty;
                    txtOtherOfficePhoneExt.Text = string.Empty;
                    txtOtherEmail.Text = string.Empty;
                    txtOtherFax.Text = string.Empty;
                    txtState.Text = string.Empty;
                }
            }
            else if (ddlAddressSelector.SelectedValue == "2")
            {
                txtOsAddress1.Text = string.Empty;
                txtOsAddress2.Text = string.Empty;
                txtOsAddress3.Text = string.Empty;
                txtOsPostalCode.Text = string.Empty;
                txtOsHomePhoneNo.Text = string.Empty;
                txtOsMobileNo.Text = string.Empty;
                txtOsOfficePhoneNo.Text = string.Empty;
                txtOsOfficePhoneExt.Text = string.Empty;
                txtOsEmail.Text = string.Empty;
                txtOsFaxNo.Text = string.Empty;
            }
            else if (ddlAddressSelector.SelectedValue == "3")
            {

                txtSpouseName.Text = string.Empty;
                txtSpAddress1.Text = string.Empty;
                txtSpAddress2.Text = string.Empty;
                txtSpAddress3.Text = string.Empty;
                txtSpPostalCode.Text = string.Empty;
                txtSpHomePhoneNo.Text = string.Empty;
                txtSpMobileNo.Text = string.Empty;
                txtSpOfficePhoneNo.Text = string.Empty;
                txtSpOfficePhoneExtend.Text = string.Empty;
                txtSpEmail.Text = string.Empty;
                txtSpFaxNo.Text = string.Empty;
            }
            else if (ddlAddressSelector.SelectedValue == "4")
            {

                txtEc1ContactPerson.Text = string.Empty;
                ddlEc1Relationship.SelectedValue = string.Empty;
                txtEc1Address1.Text = string.Empty;
                txtEc1Address2.Text = string.Empty;
                txtEc1Address3.Text = string.Empty;
                txtEc1PostalCode.Text = string.Empty;
                txtEc1HomePhoneNO.Text = string.Empty;
                txtEc1MobileNo.Text = string.Empty;
                txtEc1OfficePhoneNo.Text = string.Empty;
                txtEc1OfficePhoneExtend.Text = string.Empty;
                txtEc1Email.Text = string.Empty;
                txtEc1FaxNo.Text = string.Empty;
            }
            else
            {

                txtEc2ContactPerson.Text = string.Empty;
                ddlEc2Relationship.SelectedValue = string.Empty;
                txtEc2Address1.Text = string.Empty;
                txtEc2Address2.Text = string.Empty;
                txtEc2Address3.Text = string.Empty;
                txtEc2PostalCode.Text = string.Empty;
                txtEc2HomePhoneNo.Text = string.Empty;
                txtEc2OfficePhoneNo.Text = string.Empty;
                txtEc2MobileNo.Text = string.Empty;
                txtEc2OfficeExtend.Text = string.Empty;
                txtEc2Email.Text = string.Empty;
                txtEc2FaxNo.Text = string.Empty;
            }
            // The country is shared by all sections, so after clearing it goes back to "SINGAPORE"
            // when that value exists.
            if (ddlCountry.Items.FindByValue("SINGAPORE") != null)
                ddlCountry.SelectedValue = "SINGAPORE";
        }

        /// <summary>
        /// Fetches the active codes of the given category and binds them to the dropdown. A
        /// computed DESC_CODE column is added: for categories other than "CTY" it holds the
        /// description followed by the code in brackets, for example description "Mother" and code
        /// "MO" give "Mother [MO]", and for countries it holds the description only. Rows are
        /// sorted by description.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            CodeBALClient codeBal = new CodeBALClient();
            DataTable dt = codeBal.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn valueColumn = dt.Columns.Add("DESC_CODE");
                if (code.Category.Code != "CTY")
                {
                    valueColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                }
                else
                {
                    valueColumn.Expression = dt.Columns[1].ColumnName;
                }
                // A DataTable bound as a data source is read through its DefaultView, so this sort
                // sets the item order.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dt;
                ddl.DataBind();
            }
            // The blank item is inserted even when no rows came back. Other code depends on it:
            // SaveAddress and Clear set SelectedValue to "", and the first-load country fallback
            // picks index 0.
            ddl.Items.Insert(0, new ListItem("", ""));
        }
        /// <summary>
        /// Both calls reuse one Code object and only change its category between them, so the
        /// active-only filter applies to both lists.
        /// </summary>
        private void DropdownBind()
        {
            Code obj = new Code();
            obj.IsActive = 1;

            obj.Category.Code = "CTY";
            LoadCodeAndBindDropDown(obj, ddlCountry);

            obj.Category.Code = "ADS";
            LoadCodeAndBindDropDown(obj, ddlAddressSelector);
        }

        /// <summary>
        /// Shows exactly one of the six address panels. Selector "1" shows the formatted or the
        /// free-form panel depending on the radio and also shows the format radio's container.
        /// Selectors "2" to "4" show overseas, spouse and first emergency contact, and any other
        /// value shows the second emergency contact.
        /// </summary>
        protected void ShowHideAddress()
        {
            if (ddlAddressSelector.SelectedValue == "1")
            {
                divLocalAddressSelector.Visible = true;
                if (rdoLocalAddress.SelectedValue == "F")
                {
                    singapore.Visible = true;
                    oversea.Visible = false;
                    spouse.Visible = false;
                    ec1.Visible = false;
                    ec2.Visible = false;
                    others.Visible = false;
                }
                else
                {
                    ec2.Visible = false;
                    singapore.Visible = false;
                    oversea.Visible = false;
                    ec1.Visible = false;
                    spouse.Visible = false;
                    others.Visible = true;
                }
            }
            else if (ddlAddressSelector.SelectedValue == "2")
            {
                oversea.Visible = true;
                singapore.Visible = false;
                spouse.Visible = false;
                ec1.Visible = false;
                ec2.Visible = false;
                others.Visible = false;
            }
            else if (ddlAddressSelector.SelectedValue == "3")
            {
                spouse.Visible = true;
                singapore.Visible = false;
                oversea.Visible = false;
                ec1.Visible = false;
                ec2.Visible = false;
                others.Visible = false;
            }
            else if (ddlAddressSelector.SelectedValue == "4")
            {
                ec1.Visible = true;
                singapore.Visible = false;
                oversea.Visible = false;
                spouse.Visible = false;
                ec2.Visible = false;
                others.Visible = false;
            }
            else
            {
                ec2.Visible = true;
                singapore.Visible = false;
                oversea.Visible = false;
                ec1.Visible = false;
                spouse.Visible = false;
                others.Visible = false;

            }
        }

        /// <summary>
        /// The relationship codes ("RE") are bound before the reload, because the emergency contact
        /// load methods select the stored relationship by value and skip it when it is not in the
        /// list. The format radio's container is hidden first, and ShowHideAddress shows it again
        /// only for selector "1".
        /// </summary>
        protected void ddlAddressSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            Code code = new Code();
            code.IsActive = 1;
            IsPageRefresh = true;
            if (ddlAddressSelector.SelectedValue == "4")
            {
                code.Category.Code = "RE";
                LoadCodeAndBindDropDown(code, ddlEc1Relationship);
            }
            if (ddlAddressSelector.SelectedValue == "5")
            {
                code.Category.Code = "RE";
                LoadCodeAndBindDropDown(code, ddlEc2Relationship);
            }
            LoadDataByEmpNo(ddlAddressSelector.SelectedValue);
            divLocalAddressSelector.Visible = false;
            ShowHideAddress();
            SetDirtyOff();
        }

        /// <summary>
        /// Builds an Employee whose address holds the formatted resident fields, with type '1' and
        /// format 'F'. Period and cycle come from the login session. The country is stored by its
        /// display text, which is how the load methods find it again in the dropdown.
        /// </summary>
        protected Lorrerex.eSolution.ePayroll.BO.Employee saveFormatAddress(string EmpID)
        {
            Lorrerex.eSolution.ePayroll.BO.Address address = new Lorrerex.eSolution.ePayroll.BO.Address();
            Lorrerex.eSolution.ePayroll.BO.Employee emp = new Lorrerex.eSolution.ePayroll.BO.Employee(address);
            address.Period = LoginSession.Period;
            address.Cycle = LoginSession.Cycle;
            address.BlockNo = txtSgBlockNo.Text.Trim();
            address.StreetName = txtSgStreetName.Text.Trim();
            address.Level = txtSgFloorNo.Text.Trim();
            address.Unit = txtSgApartmentNo.Text.Trim();
            address.Building = txtSgBuilding.Text.Trim();
            address.Country.Name = ddlCountry.SelectedItem.Text;
            address.Postal = txtSgPostalCode.Text.Trim();
            address.OfficePhone = txtSgOfficePhoneNo.Text.Trim();
            address.OfficeExt = txtSgOfficeExtension.Text.Trim();
            address.PhoneNumber = txtSgHomePhone.Text.Trim();
            address.MobileNumber = txtSgMobileNo.Text.Trim();
            address.Email = txtSgEmail.Text.Trim();
            address.FaxNumber = txtSgFaxNo.Text.Trim();
            address.Type = '1';
            address.FormatType = 'F';
            emp.No = EmpID;
            // A blank hidden ID becomes "0", the same value used when no record was loaded.
            // Convert.ToInt32 throws on any other text that is not numeric.
            if (string.IsNullOrEmpty(hfAddressID.Value))
            {
                hfAddressID.Value = "0";
            }
            address.ID = Convert.ToInt32(hfAddressID.Value);
            emp.Address = address;
            return emp;
        }

        /// <summary>
        /// Builds the free-form resident address with type '6', including the state field.
        /// </summary>
        protected Lorrerex.eSolution.ePayroll.BO.Employee saveUnFormatAddress(string EmpID)
        {
            Lorrerex.eSolution.ePayroll.BO.Address address = new Lorrerex.eSolution.ePayroll.BO.Address();
            Lorrerex.eSolution.ePayroll.BO.Employee emp = new Lorrerex.eSolution.ePayroll.BO.Employee(address);
            address.Period = LoginSession.Period;
            address.Cycle = LoginSession.Cycle;
            address.Type = '6';
            emp.No = EmpID;
            address.Address1 = txtOtherAddress1.Text.Trim();
            address.Address2 = txtOtherAddress2.Text.Trim();
            // When the third address line is empty, it takes the country dropdown's value instead.
            // The check uses the untrimmed text, so a line of only spaces is kept and saved as ""
            // after Trim.
            if (!string.IsNullOrEmpty(txtOtherAddress3.Text))
            {
                address.Address3 = txtOtherAddress3.Text.Trim();
            }
            else
            {
                address.Address3 = ddlCountry.SelectedValue;
            }
            address.Postal = txtOtherPostalCode.Text.Trim();
            address.Country.Name = ddlCountry.SelectedItem.Text;
            address.PhoneNumber = txtOtherHomePhone.Text.Trim();
            address.MobileNumber = txtOtherMobilePhone.Text.Trim();
            address.OfficePhone = txtOtherOfficePhone.Text.Trim();
            address.OfficeExt = txtOtherOfficePhoneExt.Text.Trim();
            address.Email = txtOtherEmail.Text.Trim();
            address.FaxNumber = txtOtherFax.Text.Trim();
            address.State = txtState.Text.Trim();
            if (string.IsNullOrEmpty(hfAddressID.Value))
            {
                hfAddressID.Value = "0";
            }
            address.ID = Convert.ToInt32(hfAddressID.Value);
            emp.Address = address;
            return emp;
        }

        /// <summary>
        /// Builds the overseas address with type '2'. Home number and street name are sent as empty
        /// strings because this section has no inputs for them.
        /// </summary>
        protected Lorrerex.eSolution.ePayroll.BO.Employee saveOverSeaAddress(string EmpID)
        {
            Lorrerex.eSolution.ePayroll.BO.Address address = new Lorrerex.eSolution.ePayroll.BO.Address();
            Lorrerex.eSolution.ePayroll.BO.Employee emp = new Lorrerex.eSolution.ePayroll.BO.Employee(address);
            address.Period = LoginSession.Period;
            address.Cycle = LoginSession.Cycle;
            address.Type = '2';
            emp.No = EmpID;
            address.HomeNo = "";
            address.Address1 = txtOsAddress1.Text.Trim();
            address.Address2 = txtOsAddress2.Text.Trim();
            address.Address3 = txtOsAddress3.Text.Trim();
            address.StreetName = "";
            address.Postal = txtOsPostalCode.Text.Trim();
            address.Country.Name = ddlCountry.SelectedItem.Text;
            address.PhoneNumber = txtOsHomePhoneNo.Text.Trim();
            address.MobileNumber = txtOsMobileNo.Text.Trim();
            address.OfficePhone = txtOsOfficePhoneNo.Text.Trim();
            address.OfficeExt = txtOsOfficePhoneExt.Text.Trim();
            address.Email = txtOsEmail.Text.Trim();
            address.FaxNumber = txtOsFaxNo.Text.Trim();
            if (string.IsNullOrEmpty(hfAddressID.Value))
            {
                hfAddressID.Value = "0";
            }
            address.ID = Convert.ToInt32(hfAddressID.Value);
            emp.Address = address;
            return emp;
        }

        /// <summary>
        /// Builds the spouse address with type '3', including the spouse name. Home number and
        /// street are sent empty.
        /// </summary>
        protected Lorrerex.eSolution.ePayroll.BO.Employee saveSpouseAddress(string EmpID)
        {
            Lorrerex.eSolution.ePayroll.BO.Address address = new Lorrerex.eSolution.ePayroll.BO.Address();
            Lorrerex.eSolution.ePayroll.BO.Employee emp = new Lorrerex.eSolution.ePayroll.BO.Employee(address);
            address.Period = LoginSession.Period;
            address.Cycle = LoginSession.Cycle;
            address.Type = '3';
            emp.No = EmpID;
            address.SpouseName = txtSpouseName.Text.Trim();
            address.HomeNo = "";
            address.Address1 = txtSpAddress1.Text.Trim();
            address.Address2 = txtSpAddress2.Text.Trim();
            address.Address3 = txtSpAddress3.Text.Trim();
            address.StreetName = "";
            address.Postal = txtSpPostalCode.Text.Trim();
            address.Country.Name = ddlCountry.SelectedItem.Text;
            address.PhoneNumber = txtSpHomePhoneNo.Text.Trim();
            address.MobileNumber = txtSpMobileNo.Text.Trim();
            address.OfficePhone = txtSpOfficePhoneNo.Text.Trim();
            address.OfficeExt = txtSpOfficePhoneExtend.Text.Trim();
            address.Email = txtSpEmail.Text.Trim();
            address.FaxNumber = txtSpFaxNo.Text.Trim();
            if (string.IsNullOrEmpty(hfAddressID.Value))
            {
                hfAddressID.Value = "0";
            }
            address.ID = Convert.ToInt32(hfAddressID.Value);
            emp.Address = address;
            return emp;
        }

        /// <summary>
        /// Builds the first emergency contact with type '4'. The relationship is the dropdown's
        /// selected value, so it is "" when the blank item is selected or the list was never bound.
        /// </summary>
        protected Lorrerex.eSolution.ePayroll.BO.Employee saveEmergencyContactAddress1(string EmpID)
        {
            Lorrerex.eSolution.ePayroll.BO.Address address = new Lorrerex.eSolution.ePayroll.BO.Address();
            Lorrerex.eSolution.ePayroll.BO.Employee emp = new Lorrerex.eSolution.ePayroll.BO.Employee(address);
            address.Period = LoginSession.Period;
            address.Cycle = LoginSession.Cycle;
            address.Type = '4';
            emp.No = EmpID;
            address.EmergencyContact = txtEc1ContactPerson.Text.Trim();
            address.ContactRelationship = ddlEc1Relationship.SelectedValue;
            address.HomeNo = "";
            address.Address1 = txtEc1Address1.Text.Trim();
            address.Address2 = txtEc1Address2.Text.Trim();
            address.Address3 = txtEc1Address3.Text.Trim();
            address.StreetName = "";
            address.Postal = txtEc1PostalCode.Text.Trim();
            address.Country.Name = ddlCountry.SelectedItem.Text;
            address.PhoneNumber = txtEc1HomePhoneNO.Text.Trim();
            address.MobileNumber = txtEc1MobileNo.Text.Trim();
            address.OfficePhone = txtEc1OfficePhoneNo.Text.Trim();
            address.OfficeExt = txtEc1OfficePhoneExtend.Text.Trim();
            address.Email = txtEc1Email.Text.Trim();
            address.FaxNumber = txtEc1FaxNo.Text.Trim();
            if (string.IsNullOrEmpty(hfAddressID.Value))
            {
                hfAddressID.Value = "0";
            }
            address.ID = Convert.ToInt32(hfAddressID.Value);
            emp.Address = address;
            return emp;
        }

        /// <summary>
        /// Builds the second emergency contact with type '5', using the same field mapping as the
        /// first contact.
        /// </summary>
        protected Lorrerex.eSolution.ePayroll.BO.Employee saveEmergencyContactAddress2(string EmpID)
        {
            Lorrerex.eSolution.ePayroll.BO.Address address = new Lorrerex.eSolution.ePayroll.BO.Address();
            Lorrerex.eSolution.ePayroll.BO.Employee emp = new Lorrerex.eSolution.ePayroll.BO.Employee(address);
            address.Period = LoginSession.Period;
            address.Cycle = LoginSession.Cycle;
            address.Type = '5';
            emp.No = EmpID;
            address.EmergencyContact = txtEc2ContactPerson.Text.Trim();
            address.ContactRelationship = ddlEc2Relationship.SelectedValue;
            address.HomeNo = "";
            address.Address1 = txtEc2Address1.Text.Trim();
            address.Address2 = txtEc2Address2.Text.Trim();
            address.Address3 = txtEc2Address3.Text.Trim();
            address.StreetName = "";
            address.Postal = txtEc2PostalCode.Text.Trim();
            address.Country.Name = ddlCountry.SelectedItem.Text;
            address.PhoneNumber = txtEc2HomePhoneNo.Text.Trim();
            address.MobileNumber = txtEc2MobileNo.Text.Trim();
            address.OfficePhone = txtEc2OfficePhoneNo.Text.Trim();
            address.OfficeExt = txtEc2OfficeExtend.Text.Trim();
            address.Email = txtEc2Email.Text.Trim();
            address.FaxNumber = txtEc2FaxNo.Text.Trim();
            if (string.IsNullOrEmpty(hfAddressID.Value))
            {
                hfAddressID.Value = "0";
            }
            address.ID = Convert.ToInt32(hfAddressID.Value);
            emp.Address = address;
            return emp;
        }

        /// <summary>
        /// Returns true only after the business layer's save succeeds. Checks fail with an error
        /// prompt and return false before anything is saved. Exceptions from building or saving the
        /// employee are caught, shown and turned into false. Callers restore the selector and radio
        /// values afterwards, because the branches below change the selector.
        /// </summary>
        protected bool SaveAddress()
        {
            bool R = false;
            try
            {
                // Postal checks run only when the country dropdown's value is "SGP". For the
                // visible section, a non-empty postal code must be 6 characters after trimming and
                // must not be "999999". For example "12345" fails the length check, and "999999"
                // passes it but is then rejected.
                if (ddlCountry.SelectedValue == "SGP")
                {
                    if (ddlAddressSelector.SelectedValue == "1") // Resident address
                    {
                        if (rdoLocalAddress.SelectedValue == "F")
                        {
                            if (txtSgPostalCode.Text != string.Empty)
                            {
                                if (!(txtSgPostalCode.Text.Trim().Length == 6))
                                {
                                    MsgBox.ErrPrompt(Page, "Singapore Postal Code should be 6 digits");
                                    return R;
                                }
                                if (txtSgPostalCode.Text == "999999")
                                {
                                    MsgBox.ErrPrompt(Page, "Country should not be Singapore if postal code is [999999].");
                                    return R;
                                }
                            }
                        }
                        else if (rdoLocalAddress.SelectedValue == "U")
                        {
                            if (txtOtherPostalCode.Text != string.Empty)
                            {
                                if (!(txtOtherPostalCode.Text.Trim().Length == 6))
                                {
                                    MsgBox.ErrPrompt(Page, "Singapore Postal Code should be 6 digits");
                                    return R;
                                }
                                if (txtOtherPostalCode.Text == "999999")
                                {
                                    MsgBox.ErrPrompt(Page, "Country should not be Singapore if postal code is [999999].");
                                    return R;
                                }
                            }
                        }
                    }
                    else if (ddlAddressSelector.SelectedValue == "2")
                    {
                        if (txtOsPostalCode.Text != string.Empty)
                        {
                            if (!(txtOsPostalCode.Text.Trim().Length == 6))
                            {
                                MsgBox.ErrPrompt(Page, "Singapore Postal Code should be 6 digits");
                                return R;
                            }
                            if (txtOsPostalCode.Text == "999999")
                            {
                                MsgBox.ErrPrompt(Page, "Country should not be Singapore if postal code is [999999].");
                                return R;
                            }
                        }
                    }
                    else if (ddlAddressSelector.SelectedValue == "3")
                    {
                        if (txtSpPostalCode.Text != string.Empty)
                        {
                            if (!(txtSpPostalCode.Text.Trim().Length == 6))
                            {
                                MsgBox.ErrPrompt(Page, "Singapore Postal Code should be 6 digits");
                                return R;
                            }
                            if (txtSpPostalCode.Text == "999999")
                            {
                                MsgBox.ErrPrompt(Page, "Country should not be Singapore if postal code is [999999].");
                                return R;
                            }
                        }
                    }
                    else if (ddlAddressSelector.SelectedValue == "4")
                    {
                        if (txtEc1PostalCode.Text != string.Empty)
                        {
                            if (!(txtEc1PostalCode.Text.Trim().Length == 6))
                            {
                                MsgBox.ErrPrompt(Page, "Singapore Postal Code should be 6 digits");
                                return R;
                            }
                            if (txtEc1PostalCode.Text == "999999")
                            {
                                MsgBox.ErrPrompt(Page, "Country should not be Singapore if postal code is [999999].");
                                return R;
                            }
                        }
                    }
                    else if (ddlAddressSelector.SelectedValue == "5")
                    {
                        if (txtEc2PostalCode.Text != string.Empty)
                        {
                            if (!(txtEc2PostalCode.Text.Trim().Length == 6))
                            {
                                MsgBox.ErrPrompt(Page, "Singapore Postal Code should be 6 digits");
                                return R;
                            }
                            if (txtEc2PostalCode.Text == "999999")
                            {
                                MsgBox.ErrPrompt(Page, "Country should not be Singapore if postal code is [999999].");
                                return R;
                            }
                        }
                    }
                }
                try
                {
                    Employee emp = new Employee();
                    EmployeeBALClient employeeBAL = new EmployeeBALClient();
                    if (EPayrollSession.ShowDropdownList == "F")
                    {
                        empID = Master.txtEmpID_Master.Text;
                        empName = Master.txtEmpName_Master.Text;
                    }
                    else
                    {
                        empID = Master.ddlEmp_Master.SelectedValue;
                    }
                    // The selector is set after each build. The reload below then sees that value,
                    // and the unformatted resident and second contact branches set it to "", which
                    // is selectable only because of the inserted blank item.
                    addType = ddlAddressSelector.SelectedValue;
                    if (ddlAddressSelector.SelectedValue == "1") // Resident address
                    {
                        if (rdoLocalAddress.SelectedValue == "F")
                        {
                            emp = saveFormatAddress(empID);
                            ddlAddressSelector.SelectedValue = "1";
                        }
                        else
                        {
                            emp = saveUnFormatAddress(empID);
                            ddlAddressSelector.SelectedValue = "";
                        }
                    }
                    else if (ddlAddressSelector.SelectedValue == "2") // Oversea address
                    {
                        emp = saveOverSeaAddress(empID);
                        ddlAddressSelector.SelectedValue = "2";
                    }
                    else if (ddlAddressSelector.SelectedValue == "3") // Spouse address
                    {
                        emp = saveSpouseAddress(empID);
                        ddlAddressSelector.SelectedValue = "3";
                    }
                    else if (ddlAddressSelector.SelectedValue == "4") // Emergency contact 1
                    {
                        emp = saveEmergencyContactAddress1(empID);
                        ddlAddressSelector.SelectedValue = "4";
                    }
                    else if (ddlAddressSelector.SelectedValue == "5") // Emergency contact 2
                    {
                        emp = saveEmergencyContactAddress2(empID);
                        ddlAddressSelector.SelectedValue = "";
                    }
                    emp.No = empID;
                    emp.EmpName = empName;
                    emp.Is_epf_old = hfSuperVisor.Value;
                    // Sends the new values together with the address kept from the last load. The
                    // old object is then cleared, and the reload by the saved type code fetches
                    // the stored record again and puts it back in session.
                    employeeBAL.SaveAddress(emp, (Lorrerex.eSolution.ePayroll.BO.Address)Session_old_object, accesstoken);
                    Session_old_object = null;
                    LoadDataByEmpNo(emp.Address.Type.ToString());
                    R = true;
                }
                catch (Exception e)
                {
                    ShowHideAddress();
                    MsgBox.MsgPrompt(Page, e.Message);
                    R = false;
                }
                // The selector is re-enabled whether or not the save succeeded. The dirty flag is
                // cleared only when page validation passed.
                ddlEnableDisable(true);
                if (Page.IsValid)
                {
                    SetDirtyOff();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return R;
        }

        /// <summary>
        /// Fills the formatted resident controls. The country dropdown is chosen by matching the
        /// stored country name against item text, and is left unchanged when the name is empty or
        /// not listed. The radio is set to "F" and the record flag and ID are stored, so a later
        /// save updates this ID.
        /// </summary>
        private void loadFormatAddress(Lorrerex.eSolution.ePayroll.BO.Address obj)
        {
            txtSgBlockNo.Text = obj.BlockNo;
            txtSgStreetName.Text = obj.StreetName;
            txtSgApartmentNo.Text = obj.Unit;
            txtSgFloorNo.Text = obj.Level;
            txtSgBuilding.Text = obj.Building;
            txtSgPostalCode.Text = obj.Postal;
            txtSgOfficePhoneNo.Text = obj.OfficePhone;
            txtSgOfficeExtension.Text = obj.OfficeExt;
            txtSgHomePhone.Text = obj.PhoneNumber;
            txtSgMobileNo.Text = obj.MobileNumber;
            txtSgEmail.Text = obj.Email;
            txtSgFaxNo.Text = obj.FaxNumber;
            string country = obj.Country.Name;
            if (country != string.Empty)
            {
                if (ddlCountry.Items.FindByText(country) != null) ddlCountry.SelectedValue = ddlCountry.Items.FindByText(country).Value;
            }
            rdoLocalAddress.SelectedValue = "F";
            hfHasRecord.Value = "T";
            hfAddressID.Value = obj.ID.ToString();
        }

        /// <summary>
        /// Fills the overseas controls and sets the record's type to '2' on the object passed in.
        /// The country is matched by text as in the other load methods.
        /// </summary>
        private void loadOverSeaAddress(Lorrerex.eSolution.ePayroll.BO.Address obj)
        {
            obj.Type = '2';
            txtOsAddress1.Text = obj.Address1;
            txtOsAddress2.Text = obj.Address2;
            txtOsAddress3.Text = obj.Address3;
            string country = obj.Country.Name;
            if (country != string.Empty)
            {
                if (ddlCountry.Items.FindByText(country) != null) ddlCountry.SelectedValue = ddlCountry.Items.FindByText(country).Value;
            }
            txtOsHomePhoneNo.Text = obj.PhoneNumber;
            txtOsMobileNo.Text = obj.MobileNumber;
            txtOsPostalCode.Text = obj.Postal;
            txtOsOfficePhoneNo.Text = obj.OfficePhone;
            txtOsOfficePhoneExt.Text = obj.OfficeExt;
            txtOsEmail.Text = obj.Email;
            txtOsFaxNo.Text = obj.FaxNumber;
            hfAddressID.Value = obj.ID.ToString();
            hfHasRecord.Value = "T";
        }

        /// <summary>
        /// Fills the spouse controls, then sets the record flag and stores the ID that a later save
        /// will use.
        /// </summary>
        private void loadSpouseAddress(Lorrerex.eSolution.ePayroll.BO.Address obj)
        {
            txtSpouseName.Text = obj.SpouseName;
            txtSpAddress1.Text = obj.Address1;
            txtSpAddress2.Text = obj.Address2;
            txtSpAddress3.Text = obj.Address3;
            string country = obj.Country.Name;
            if (country != string.Empty)
            {
                if (ddlCountry.Items.FindByText(country) != null) ddlCountry.SelectedValue = ddlCountry.Items.FindByText(country).Value;
            }
            txtSpHomePhoneNo.Text = obj.PhoneNumber;
            txtSpMobileNo.Text = obj.MobileNumber;
            txtSpPostalCode.Text = obj.Postal;
            txtSpOfficePhoneNo.Text = obj.OfficePhone;
            txtSpOfficePhoneExtend.Text = obj.OfficeExt;
            txtSpEmail.Text = obj.Email;
            txtSpFaxNo.Text = obj.FaxNumber;
            hfHasRecord.Value = "T";
            hfAddressID.Value = obj.ID.ToString();
        }

        /// <summary>
        /// Fills the first emergency contact. The relationship is selected only if its code is in
        /// the list, which depends on the "RE" codes having been bound when the selector changed.
        /// </summary>
        private void loadEmergencyContact1(Lorrerex.eSolution.ePayroll.BO.Address obj)
        {
            txtEc1ContactPerson.Text = obj.EmergencyContact;
            string contactrelationship = obj.ContactRelationship;
            if (ddlEc1Relationship.Items.FindByValue(contactrelationship) != null) ddlEc1Relationship.SelectedValue = contactrelationship;
            txtEc1Address1.Text = obj.Address1;
            txtEc1Address2.Text = obj.Address2;
            txtEc1Address3.Text = obj.Address3;
            string country = obj.Country.Name;
            if (country != string.Empty)
            {
                if (ddlCountry.Items.FindByText(country) != null) ddlCountry.SelectedValue = ddlCountry.Items.FindByText(country).Value;
            }
            txtEc1HomePhoneNO.Text = obj.PhoneNumber;
            txtEc1MobileNo.Text = obj.MobileNumber;
            txtEc1PostalCode.Text = obj.Postal;
            txtEc1OfficePhoneNo.Text = obj.OfficePhone;
            txtEc1OfficePhoneExtend.Text = obj.OfficeExt;
            txtEc1Email.Text = obj.Email;
            txtEc1FaxNo.Text = obj.FaxNumber;
            hfHasRecord.Value = "T";
            hfAddressID.Value = obj.ID.ToString();
        }
        /// <summary>
        /// Fills the second emergency contact, with the same relationship matching rule as the
        /// first.
        /// </summary>
        private void loadEmergencyContact2(Lorrerex.eSolution.ePayroll.BO.Address obj)
        {
            txtEc2ContactPerson.Text = obj.EmergencyContact;
            string contactrelationship = obj.ContactRelationship;
            if (ddlEc2Relationship.Items.FindByValue(contactrelationship) != null) ddlEc2Relationship.SelectedValue = contactrelationship;
            txtEc2Address1.Text = obj.Address1;
            txtEc2Address2.Text = obj.Address2;
            txtEc2Address3.Text = obj.Address3;
            string country = obj.Country.Name;
            if (country != string.Empty)
            {
                if (ddlCountry.Items.FindByText(country) != null) ddlCountry.SelectedValue = ddlCountry.Items.FindByText(country).Value;
            }
            txtEc2HomePhoneNo.Text = obj.PhoneNumber;
            txtEc2MobileNo.Text = obj.MobileNumber;
            txtEc2PostalCode.Text = obj.Postal;
            txtEc2OfficePhoneNo.Text = obj.OfficePhone;
            txtEc2OfficeExtend.Text = obj.OfficeExt;
            txtEc2Email.Text = obj.Email;
            txtEc2FaxNo.Text = obj.FaxNumber;
            hfHasRecord.Value = "T";
            hfAddressID.Value = obj.ID.ToString();
        }
        /// <summary>
        /// Fills the free-form resident controls, including state, and forces the selector to "1"
        /// and the radio to "U". This keeps the layout consistent with a type '6' record.
        /// </summary>
        private void loadUnformattedAddress(Lorrerex.eSolution.ePayroll.BO.Address obj)
        {
            txtOtherAddress1.Text = obj.Address1;
            txtOtherAddress2.Text = obj.Address2;
            txtOtherAddress3.Text = obj.Address3;
            string country = obj.Country.Name;
            if (country != string.Empty)
            {
                if (ddlCountry.Items.FindByText(country) != null) ddlCountry.SelectedValue = ddlCountry.Items.FindByText(country).Value;
            }
            txtOtherHomePhone.Text = obj.PhoneNumber;
            txtOtherMobilePhone.Text = obj.MobileNumber;
            txtOtherPostalCode.Text = obj.Postal;
            txtOtherOfficePhone.Text = obj.OfficePhone;
            txtOtherOfficePhoneExt.Text = obj.OfficeExt;
            txtOtherEmail.Text = obj.Email;
            txtOtherFax.Text = obj.FaxNumber;
            txtState.Text = obj.State;
            ddlAddressSelector.SelectedValue = "1";
            rdoLocalAddress.SelectedValue = "U";
            hfAddressID.Value = obj.ID.ToString();
            hfHasRecord.Value = "T";
        }

        /// <summary>
        /// Reloads the current address type for the newly chosen employee. IsPageRefresh stops
        /// PreRender from loading a second time.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            LoadDataByEmpNo(ddlAddressSelector.SelectedValue);
        }

        /// <summary>
        /// Registers a startup script that sets the client's "BP_bIsDirty" field to 'false' if the
        /// field exists. The registration uses a fixed key, so several calls in one request add the
        /// script only once.
        /// </summary>
        public void SetDirtyOff()
        {
            string script = "";
            script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", script, true);
        }


        /// <summary>
        /// Runs the same restricted check, save, message and restore steps as Master_Save_Click,
        /// for the "btnYes" button.
        /// </summary>
        protected void btnYes_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
                return;
            string selectadd = ddlAddressSelector.SelectedValue;
            string localAddress = rdoLocalAddress.SelectedValue;
            IsPageRefresh = true;
            try
            {
                if (SaveAddress())
                {
                    JqueryMsgBox(Page, true, MsgBoxMessageType.Update, "EMS-Address");
                }
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(Page, ex.Message);
            }
            ddlAddressSelector.SelectedValue = selectadd;
            rdoLocalAddress.SelectedValue = localAddress;
        }

        /// <summary>
        /// Gives typed access to the master page by casting base.Master to N_EMS, which is how this
        /// page reaches the employee controls and button events.
        /// </summary>
        public N_EMS Master
        {
            get
            {
                return (N_EMS)base.Master;
            }
        }
    }
}
