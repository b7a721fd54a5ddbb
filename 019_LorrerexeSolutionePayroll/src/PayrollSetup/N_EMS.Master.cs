/*
 * Keeps one current employee selected across the employee-master screens, either through a
 * dropdown or, when EPayrollSession.ShowDropdownList is "F", through ID and name text boxes, and
 * hands that selection to content pages via EMPNO and the control properties. Page_Init takes or
 * issues the anti-XSRF cookie token, hooks a PreLoad check and, on first request, loads the
 * employee list into the "employeedata_session" slot. Page_Load then sets button visibility and
 * applies per-user rights from the session access table. The New, Save, Delete and Cancel buttons
 * raise events for content pages, while Paginate and SetBackGroundColorForEmpSelectionByDate keep
 * position, head count, move buttons and highlight colours in step through shared session keys.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Linq;
using System.Collections.Generic;
using EWSoftware.Web;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.UserAccessService;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class N_EMS : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Raised by btnNew_Click only when a content page has subscribed; the master's add-new
        /// button changes happen inside that same check, so without a subscriber a click only
        /// resets colours and the dirty flag.
        /// </summary>
        public event EventHandler MasterNewButton_Click;
        /// <summary>
        /// Raised by btnSave_Click; while handlers run, Session["is_add_new"] is "T" if the save
        /// follows New, and it is reset to empty right after they return.
        /// </summary>
        public event EventHandler MasterSaveButton_Click;
        /// <summary>
        /// Raised by btnConfirmSubmit_Click after any password check, with ViewState["vdelete"]
        /// already set to true so the later position recalculation knows a record was removed.
        /// </summary>
        public event EventHandler MasterDeleteButton_Click;
        /// <summary>
        /// Raised by btnCancel_Click, which then clears the add-new marker held in
        /// btnNew.CommandArgument.
        /// </summary>
        public event EventHandler MasterCancel_Click;
        /// <summary>
        /// Zero-based position of the last navigable employee, which is the list size minus one. It
        /// is passed to MoveButtonDisable as the end position and shown plus one as the head count.
        /// Example: 5 employees give Count 4 and a head-count label of 5.
        /// </summary>
        int Count = 0;
        /// <summary>
        /// Access-node id set by the content page; when empty, UserAccess leaves New, Save, Delete
        /// and Cancel visibility alone.
        /// </summary>
        private string _PageAccess = "";
        private bool IsAddNew = false;
        /// <summary>
        /// Backing value for bNoRecordFound, written by HasEmployee together with
        /// Session["recordfound_session"].
        /// </summary>
        private bool m_NoRecordFound=false;
        /// <summary>
        /// Reassigned from GetAccessToken right before each service call, so it only carries
        /// session values read during the current request.
        /// </summary>
        AccessToken accesstoken;
        /// <summary>
        /// Used both as the ViewState key and as the cookie name, which lets master_Page_PreLoad
        /// compare the two copies under one name.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        /// <summary>
        /// Filled in Page_Init from the cookie or a new GUID, compared with ViewState in
        /// master_Page_PreLoad, then replaced there by a fresh GUID.
        /// </summary>
        private string _antiXsrfTokenValue;
        /// <summary>
        /// Lazily loads the cached list: when the session slot is empty it calls
        /// GetEmployeeForAutoComplete, which only fetches in text-box mode. In dropdown mode the
        /// slot is filled by EmployeeDropdownBind instead. If the service returns no employees
        /// nothing is stored, so this can return null and callers test for it.
        /// </summary>
        public List<EmployeeAutoComplete> AutoCompleteObj
        {
            get
            {
                if (HttpContext.Current.Session["employeedata_session"] == null)
                {
                    GetEmployeeForAutoComplete();
                }

                return (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
            }
        }

        /// <summary>
        /// Head count kept in session, written by GetEmployeeForAutoComplete from the server total
        /// in large-list mode and by SetBackGroundColorForEmpSelectionByDate from the dropdown item
        /// count; 0 when never set.
        /// </summary>
        public int MyHaeadCount
        {
            get
            {
                if (HttpContext.Current.Session["head-count-lorrevex"] != null)
                    return (int)HttpContext.Current.Session["head-count-lorrevex"];
                else
                    return 0;
            }
        }

        /// <summary>
        /// Query-string "link" value, or an empty string when the parameter is absent.
        /// </summary>
        private string link
        {
            get
            {
                if (Request.QueryString["link"] != null)
                    return Request.QueryString["link"];
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Query-string icon node id; UserAccess uses it with the N_EMS app setting to show only
        /// the tab link mapped to that id.
        /// </summary>
        private string IconNodeId
        {
            get
            {
                if (Request.QueryString["IconNodeId"] != null)
                    return Request.QueryString["IconNodeId"];
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Shares the "employeedata_session" slot with AutoCompleteObj; the as cast yields null
        /// whenever the stored object is not a DataTable, and the setter overwrites whatever list
        /// AutoCompleteObj would read.
        /// </summary>
        public DataTable dtEmployeeDropdownSession
        {
            get
            {
                if (HttpContext.Current.Session["employeedata_session"] != null)
                    return HttpContext.Current.Session["employeedata_session"] as DataTable;
                else
                    return null;
            }
            set
            {
                System.Web.HttpContext.Current.Session["employeedata_session"] = value;
            }
        }
        
        /// <summary>
        /// Record-found flag for content pages; HasEmployee sets it from whether a selector
        /// currently holds an employee.
        /// </summary>
        public bool bNoRecordFound
        {
            get{return m_NoRecordFound;}
            set{m_NoRecordFound=value;}
        }

        /// <summary>
        /// Reads and writes whichever selector is active: the ID text box when ShowDropdownList is
        /// "F", otherwise the dropdown's selected value. The setter does not add a missing value to
        /// the dropdown.
        /// </summary>
        public string EMPNO
        {
            get
            {
                if (EPayrollSession.ShowDropdownList == "F")
                    return txtEmployeeIDSearch.Text;
                else
                    return ddlEmployeeID.SelectedValue;
                
            }
            set
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    txtEmployeeIDSearch.Text = value;
                }
                else
                {
                    ddlEmployeeID.SelectedValue = value;
                }
            }
        }

        /// <summary>
        /// In dropdown mode the name is part of each item's text, so the getter returns an empty
        /// string; the setter always writes the name box, even when that box is hidden.
        /// </summary>
        public string EMPNAME
        {
            get 
            {
                if (EPayrollSession.ShowDropdownList == "F")
                    return txtEmployeeSearchName.Text;
                else
                    return "";
            }
            set
            {
                txtEmployeeSearchName.Text = value;
            }
            
        }

        /// <summary>
        /// Like the properties below, exposes a designer control to content pages through Master;
        /// the setter only swaps this class's field reference, not the control placed on the page.
        /// </summary>
        public CustomDropDown.ePayrollDropDown ddlEmp_Master
        {
            get { return ddlEmployeeID; }
            set { ddlEmployeeID = value; }
        }

        public HiddenField hidPage_Master
        {
            get { return hidPage; }
            set { hidPage = value; }
        }

        public TextBox txtEmpID_Master
        {
            get { return txtEmployeeIDSearch; }
            set { txtEmployeeIDSearch = value; }
        }

        public TextBox txtEmpName_Master
        {
            get { return txtEmployeeSearchName; }
            set { txtEmployeeSearchName = value; }
        }

        public Label lblPayGroup_Master
        {
            get { return lblEmpPayGroup; }
            set { lblEmpPayGroup = value; }
        }

        public Label lblTotalHeadCount_Master
        {
            get { return lblTotalHeadCount; }
            set { lblTotalHeadCount = value; }
        }

        public Button btnEmpSearch_Master
        {
            get { return btnEmpPopupSearch; }
            set { btnEmpPopupSearch = value; }
        }
        
        public TextBox txtSrNo_Master
        {
            get { return txtsrno; }
            set { txtsrno = value; }
        }

        /// <summary>
        /// Node id of the content page, looked up in the access table by UserAccess and
        /// UserAccessFirstEmpNo. It must be set before the master's Page_Load runs, which comes
        /// after the content page's own Load event.
        /// </summary>
        public string PageAccess
        {
            get { return _PageAccess; }
            set { _PageAccess = value; }
        }

        /// <summary>
        /// Hooked to Page.PreLoad in Page_Init, so it runs after view state is restored and before
        /// any Load or click handler.
        /// </summary>
        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            // set Anti-XSRF token
            if (!IsPostBack)
            {
                // set Anti-XSRF token
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else
            {
                // validate Anti-XSRF token
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
                {
                    // Throwing here ends the request before Load, so no button handler runs on a
                    // postback whose ViewState token differs from the cookie token.
                    throw new Exception("Validation of Anti-XSRF token failed.");
                }
            }

            // A new token replaces the one just checked and goes into both ViewState and the
            // cookie, so the next postback is compared against this new value.
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;

            // Add Anti-XSRF token
            var cookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            // The cookie is marked Secure only when forms authentication requires SSL and the
            // current request is HTTPS; otherwise it also travels over plain HTTP.
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                cookie.Secure = true;
            }
            // Set replaces any cookie of the same name already added to the response in Page_Init
            // during this request.
            Response.Cookies.Set(cookie);
        }

        /// <summary>
        /// Runs on every request after Page_Init and the PreLoad token check. It sets
        /// mode-dependent buttons, picks up an approval employee from the query string, chooses
        /// first-tab-only mode when asked, and finishes with UserAccess so that access rights have
        /// the last word on visibility.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // In "ems_detail" mode the delete password table and the Activate, Copy and Change
            // buttons are shown; any other hidPage value hides all four.
            if (hidPage_Master.Value == "ems_detail")
            {
                password_table_body.Attributes.Add("style", "display:block; margin-top: 10px");
                btnActivateRegin.Visible = true;
                btnCopyFunction.Visible = true;
                btnChange.Visible = true;
            }
            else
            {
                password_table_body.Attributes.Add("style", "display:none");
                btnActivateRegin.Visible = false;
                btnCopyFunction.Visible = false;
                btnChange.Visible = false;
            }

            // Passes the selector mode to client script through the hidden field on every request.
            hidFlagShowDropdown.Value = EPayrollSession.ShowDropdownList;

            // Copy starts disabled on every load; only btnNew_Click enables it, and only in
            // "ems_detail" mode.
            btnCopyFunction.Disabled = true;
            if (hidPage_Master.Value == "ems_detail")
            {
                btnCopyFunction.Attributes.Add("class", "copyFunction");
            }
            else
            {
                btnCopyFunction.Attributes.Add("class", "copyFunctionDisable");
            }

            // Activate and Change are switched back on with their normal styles on each load;
            // UserAccess below may disable them again from the access table.
            btnActivateRegin.CssClass = "activateEmp";
            btnActivateRegin.Enabled = true;
            btnChange.Enabled = true;
            btnChange.CssClass = "ChangeID";

            // For one Customize_Company value the Activate button is hidden whatever the page
            // mode.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                btnActivateRegin.Visible = false;
            }

            // On first request hidFlag "F" means no new employee pick is pending, and the selector
            // type is chosen from the session setting.
            if (!IsPostBack)
            {
                hidFlag.Value = "F";
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    ShowHideControl(false);
                }
                else
                {
                    ShowHideControl(true);
                }
            }

                Response.AddHeader("X-XSS-Protection", "0");

                // A non-blank approval_emp_no preselects that employee, and hidFlag "T" makes the
                // large-list branch of SetBackGroundColorForEmpSelectionByDate refetch the record.
                if (Request.QueryString["approval_emp_no"] != null && Request.QueryString["approval_emp_no"].ToString().Trim() != "")
                {
                    EMPNO = Request.QueryString["approval_emp_no"].ToString().Trim();
                    hidFlag.Value = "T";
                }

                // Copies the current selector value into session so GetEmployeeForAutoComplete and
                // FirstEmployeeBindNew start from it on later requests.
                EPayrollSession.SelectedEmpNo = EMPNO;
                EWSoftware.Web.BasePageEWS basePageEWS = new EWSoftware.Web.BasePageEWS();
                basePageEWS.CheckForDataChanges = true;
                basePageEWS.BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange", "txtEmployeeIDSearch", "ddlEmployeeID", "ddlEmployeeName", "btnAddNewRecord" };

                string flag = string.Empty;

                // Any CodeType other than "0" or empty restricts the tab links to the first one
                // through ShowFirstMenuOnly.
                if (Request.QueryString["CodeType"] != null)
                {
                    flag = Request.QueryString["CodeType"];
                }

                if (flag == "0" || flag == string.Empty)
                {
                }
                else
                {
                    ShowFirstMenuOnly();
                }

                // A false Session["recordfound_session"], as HasEmployee writes it, also forces
                // first-tab-only mode, and the key is cleared so this applies to one request only.
                if (Session["recordfound_session"] != null)
                {
                    if (!(bool)Session["recordfound_session"])
                    {
                        ShowFirstMenuOnly();
                        Session["recordfound_session"] = null;

                    }
                }


                flag = null;
                
                // The worker-quarter-transfer link is hidden for every Customize_Company value
                // except the one tested here.
                if (EPayrollSession.Customize_Company != "OES")
                    linkworkerquartertransfer.Visible=false;

                // Called last so that access rights override the visibility set above in this
                // method.
                UserAccess();
        }

        /// <summary>
        /// Registers a startup script that sets the client field BP_bIsDirty to 'false', when that
        /// field exists, and clears isClean. Each button handler calls it last, so a postback that
        /// saved, deleted or moved records does not leave the page marked as edited.
        /// </summary>
        public void SetDirtyOff()
        {
            string strDirty = "";
            strDirty = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            strDirty += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", strDirty, true);
        }

        /// <summary>
        /// Runs before view state is restored. It settles the anti-XSRF token, hooks the PreLoad
        /// check, and on first request binds the employee list for the chosen selector mode,
        /// falling back to first-tab-only mode when no employee is found.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            var requestCookie = Request.Cookies[AntiXsrfTokenKey];
            Guid requestCookieGuidValue;
            // The cookie token is reused only when it parses as a GUID; anything else, including a
            // missing cookie, gets a new token written to the response.
            if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
            {
                // Use the Anti-XSRF token from the cookie
                _antiXsrfTokenValue = requestCookie.Value;
            }
            else
            {
                // Generate a new Anti-XSRF token and save to the cookie
                _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

                var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                {
                    HttpOnly = true,
                    Value = _antiXsrfTokenValue
                };
                if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    responseCookie.Secure = true;
                }
                Response.Cookies.Set(responseCookie);
            }

            // Hooking here in Init is what lets master_Page_PreLoad run at this page's PreLoad
            // stage.
            this.Page.PreLoad += new EventHandler(master_Page_PreLoad);

            if (!IsPostBack)
            {
                // Clearing the cached list on each fresh visit makes the lookups below fetch
                // current data instead of data left from another page.
                HttpContext.Current.Session["employeedata_session"] = null;
                if (EPayrollSession.ShowDropdownList != "F")
                {
                    // Binding is skipped while the first-tab-only flag
                    // "zero_employee_count_first_tab" is set;
                    // SetBackGroundColorForEmpSelectionByDate rebinds and clears that flag later.
                    if (Session["zero_employee_count_first_tab"] == null || Session["zero_employee_count_first_tab"].ToString() == string.Empty)
                        EmployeeDropdownBind();

                    // No employees came back, or binding was skipped, so the page falls into
                    // first-tab-only mode with editing buttons off.
                    if (ddlEmployeeID.Items.Count == 0)
                    {
                        ddlEmployeeID.Items.Clear();
                        // Normalised to an empty string so the ToString calls here and in
                        // ShowFirstMenuOnly never meet a null.
                        if (Session["is_add_new"] == null)
                            Session["is_add_new"] = string.Empty;

                        // The "Employee not found" prompt is suppressed while a new record is
                        // being saved ("T").
                        if (Session["is_add_new"].ToString() != "T")
                        {
                            MsgBox.MsgPrompt(this.Page, "Employee not found");
                        }
                        ShowFirstMenuOnly();
                        Session["session_count"] = null;
                        if (Session["is_add_new"].ToString() != "T")
                        {
                            btnDelete.Enabled = false;
                            btnCancel.Enabled = false;
                            btnSave.Enabled = false;
                            HttpContext.Current.Session["employeedata_session"] = null;
                        }

                        Session["is_add_new"] = string.Empty;

                        // With no employees bound the head-count label shows 0.
                        GetUserInfo(0);
                        // If an employee is still selected in session, a single dropdown item is
                        // built for it. ShowFirstMenuOnly has just set the first-tab flag to "1",
                        // so the rebind inside is skipped, the list stays empty and the item is
                        // inserted from session values.
                        if (EPayrollSession.SelectedEmpNo != string.Empty && EPayrollSession.SelectedEmpName != null && EPayrollSession.SelectedEmpName.ToString().Trim() != string.Empty)
                        {
                            if (Session["zero_employee_count_first_tab"] == null || Session["zero_employee_count_first_tab"].ToString() == string.Empty)
                                EmployeeDropdownBind();

                            if (ddlEmployeeID.Items.Count == 0 && EPayrollSession.SelectedEmpNo != null)
                            {

                                HttpContext.Current.Session["employeedata_session"] = null;
                                string temp_name = EPayrollSession.SelectedEmpName.Trim();
                                string temp_empno = EPayrollSession.SelectedEmpNo.Trim();
                                // Same text layout as EmployeeDropdownBind: sequence "1" gives
                                // name [no], "2" gives the name only, anything else gives no
                                // [name]. Example: name "abc", no "E1", sequence "1" gives "ABC
                                // [E1]" once uppercased.
                                if (EPayrollSession.EmployeeDisplaySequence == "1")
                                    temp_name = temp_name + " [" + temp_empno + "]";
                                else if (EPayrollSession.EmployeeDisplaySequence == "2")
                                    temp_name = temp_name.ToString();
                                else
                                    temp_name = temp_empno + " [" + temp_name + "]";
                                 if (EPayrollSession.IsNotAutoUpperCase != "1")
                                   {
                                       temp_name = temp_name.ToUpper();
                                   }
                                ddlEmployeeID.Items.Insert(0, new ListItem(temp_name, temp_empno));
                            }
                        }

                    }
                    lblHeaderEmpId.Text = "Employee ID / Name";
                    lblHeaderName.Visible = false;

                    // Restores the session selection into the dropdown and records it in
                    // "empIDSelected".
                    if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
                    {
                        ddlEmployeeID.SelectedValue = EPayrollSession.SelectedEmpNo;

                        Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                        
                    }
                }
                else
                {
                    // In text-box mode FirstEmployeeBindNew fills the boxes from the cached list
                    // unless first-tab-only mode is already on.
                    if (Session["zero_employee_count_first_tab"] == null || Session["zero_employee_count_first_tab"].ToString() == string.Empty)
                        FirstEmployeeBindNew();
                    else
                        ShowFirstMenuOnly();
                }
            }

            // In large-list mode the ID box is rendered read-only in the browser.
            if (EPayrollSession.IsLargeEmpCount == "1")
            {
                txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
            }

            // Reset on every request, so "is_add_new" is only "T" during btnSave_Click's event
            // handlers, which run after Init.
            Session["is_add_new"] = string.Empty;

        }

        /// <summary>
        /// Add new record
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            // Clears any hire or termination highlight before the form switches to a new record.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Attributes.Add("style", "background-color:white");
                txtEmployeeSearchName.Attributes.Add("style", "background-color:white");
            }
            else
            {
                if (ddlEmployeeID.Items.Count > 0)
                {
                    ddlEmployeeID.Items[0].Attributes.Add("style", "background-color:white");
                    ddlEmployeeID.BackColor = System.Drawing.Color.FromName("white");
                }

            }
            // All add-new state changes depend on a content page having subscribed to
            // MasterNewButton_Click.
            if (MasterNewButton_Click != null)
            {
                // Turns off navigation, New, Delete, Change and Activate and turns on Save and
                // Cancel before the content page clears its fields.
                DisableAndEnable(false, "addnew");
                MasterNewButton_Click(this, EventArgs.Empty);
                // Marks add-new mode; btnSave_Click reads this marker, and only cancel and delete
                // clear it here.
                btnNew.CommandArgument = "AddNew";
                if (hidPage_Master.Value == "ems_detail")
                {
                    // The only place Copy is enabled, and only in "ems_detail" mode.
                    btnCopyFunction.Disabled = false;
                }
                btnSave.Visible = true;
                ResetBG(0);
            }

            SetDirtyOff();
        }

        /// <summary>
        /// Save record
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (MasterSaveButton_Click != null)
            {
                // Case-insensitive test of the marker set by btnNew_Click.
                if (btnNew.CommandArgument.ToLower()== "addnew")
                {
                    // Lets handlers and the ShowFirstMenuOnly and FirstEmployeeBindNew paths they
                    // trigger tell a new-record save from an edit.
                    Session["is_add_new"] = "T";
                }
                MasterSaveButton_Click(this, EventArgs.Empty);
                // Re-enables the search controls, New and Delete; Save and Cancel keep whatever
                // state they had.
                DisableAndEnable(true, "");
                Session["is_add_new"] = "";
            }

            SetDirtyOff();
        }

        /// <summary>
        /// Cancel new record creation
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (MasterCancel_Click != null)
            {
               
                MasterCancel_Click(this, EventArgs.Empty);
                
                // Leaves add-new mode so a later save is treated as an edit.
                btnNew.CommandArgument = "";
            }

            SetDirtyOff();
        }

        /// <summary>
        /// Delete a selected record
        /// </summary>
        protected void btnConfirmSubmit_Click(object sender, EventArgs e)
        {
            // Only the "ems_detail" page asks for a password before deleting; other pages go
            // straight to the delete event.
            if (hidPage_Master.Value == "ems_detail")
            {
                UserAccessBALClient userAccessBALClient = new UserAccessBALClient();
                User user = new User();
                string sCheck = "";
                string sVerify = "";
                accesstoken = GetAccessToken();
                // For users other than ADMIN or ADMINISTRATOR, any case, an empty password is
                // rejected before the service is called, and otherwise CryptorEngine's encryption
                // of the trimmed input must equal the value the service returns for that user ID.
                if (EPayrollSession.sUserId.ToUpper() != "ADMIN" && EPayrollSession.sUserId.ToUpper() != "ADMINISTRATOR")
                {
                    if (inputpassword.Value == string.Empty)
                    {
                        MsgBox.ErrPrompt(this.Page, "Invalid Password");
                        return;
                    }
                    else
                    {
                        user.UserID = EPayrollSession.sUserId;
                        user.Profile.Code = "";
                        sCheck = userAccessBALClient.GetUserPassword(user, accesstoken);
                        sVerify = CryptorEngine.Encrypt(inputpassword.Value.Trim(), true);
                        if (sCheck != sVerify)
                        {
                            MsgBox.MsgPrompt(this.Page, "Invalid Password!");
                            return;

                        }

                    }
                }
                // For the two admin IDs the stored value is fetched by company profile code. It
                // passes when it equals either the Rijndael-encrypted input or the trimmed input
                // as typed.
                if (EPayrollSession.sUserId.ToUpper() == "ADMIN" || EPayrollSession.sUserId.ToUpper() == "ADMINISTRATOR")
                {

                    user.UserID = "";
                    user.Profile.Code = EPayrollSession.sCompanyProfileCode;
                    sCheck = userAccessBALClient.GetUserPassword(user, accesstoken);
                    Lorrerex.WebUtil.RijndaelEncrypt rijndEncrypt = new Lorrerex.WebUtil.RijndaelEncrypt();
                    sVerify = rijndEncrypt.Encrypting(inputpassword.Value.Trim());
                    if (sVerify != sCheck && sCheck != inputpassword.Value.Trim())
                    {
                        MsgBox.MsgPrompt(this.Page, "Invalid Password!");
                        return;
                    }
                }
            }
            
            // ViewState["vdelete"] tells SetBackGroundColorForEmpSelectionByDate to pick the
            // neighbouring employee after the list shrinks.
            if (MasterDeleteButton_Click != null)
            {

                this.ViewState["vdelete"] = true;
                MasterDeleteButton_Click(this, EventArgs.Empty);
                btnNew.CommandArgument = "";
            }

            SetDirtyOff();
        }

        /// <summary>
        /// Builds a service token from current session values; callers build a new one per call
        /// instead of keeping one across requests.
        /// </summary>
        protected AccessToken GetAccessToken()        
        {
            AccessToken token = new AccessToken();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User.UserID = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            return token;
        }

        /// <summary>
        /// Same session values as GetAccessToken but as an AccessTokenDB, whose User is a plain
        /// string rather than a nested user object.
        /// </summary>
        protected AccessTokenDB GetAccessTokenDB()
        {
            AccessTokenDB token = new AccessTokenDB();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            return token;
        }

        /// <summary>
        /// txtsrno briefly holds the employee number. SetBackGroundColorForEmpSelectionByDate
        /// receives a non-empty ID in dropdown mode and overwrites it with the selected index, so
        /// it holds a position again.
        /// </summary>
        protected void ddlEmployeeID_OnChanged(object sender, EventArgs e)
        {
            txtsrno.Text = ddlEmployeeID.SelectedValue;

            Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
            // hidFlag "T" flags that a new employee was picked.
            hidFlag.Value = "T";
            SetBackGroundColorForEmpSelectionByDate(ddlEmployeeID.SelectedValue);
            SetDirtyOff();


        }

        /// <summary>
        /// Changes an employee number through the service, with the old and new numbers taken from
        /// the two input fields plus the login period and cycle.
        /// </summary>
        protected void btnChangeOk_Click(object sender, EventArgs e)
        {
            if (input_newempno.Value == string.Empty)
            {
                MsgBox.MsgPrompt(this.Page, "Required New Employee No!");
                return;
            }

            try
            {
                accesstoken = GetAccessToken();
                accesstoken.Customize_Company = EPayrollSession.Customize_Company;
                EmployeeBALClient empService = new EmployeeBALClient();
                Employee theEmployee = new Employee();
                theEmployee.No = input_newempno.Value.Trim();
                theEmployee.OldNo = input_oldempno.Value.Trim();
                theEmployee.Period.Value = LoginSession.Period;
                theEmployee.Cycle.Code = LoginSession.Cycle;

                if (theEmployee.No.Trim() == string.Empty)
                {
                    MsgBox.MsgPrompt(this.Page, "New employee number cannot be blank.");
                    return;
                }

                if (theEmployee.OldNo.Trim() == string.Empty)
                {
                    MsgBox.MsgPrompt(this.Page, "Old employee number cannot be blank.");
                    return;
                }

                // The service result decides the outcome: 2 means the new ID already exists and
                // stops here, 1 shows a generic error, and 0 reloads the list with the new number
                // selected.
                int a = empService.ChangeEmployeeID(theEmployee, accesstoken);

                if (a == 2)
                {
                    MsgBox.MsgPrompt(this.Page, "Duplicate Employee ID.");
                    return;
                }
                if (a == 1)
                {
                    MsgBox.ErrPrompt(this.Page, "Error");
                }
                if (a == 0)
                {
                    // "CANCEL" state reloads without incrementing the head count, unlike "SAVE",
                    // and selects the new number.
                    ReLoadEmployee("CANCEL", input_newempno.Value, txtEmployeeSearchName.Text);
                    MsgBox.MsgPrompt(this.Page, "Success");
                }



                // Runs for results 0 and 1, but not 2, which returns first.
                ViewState["oldempno"] = input_oldempno.Value;
            }
            catch (Exception ex)
            {
                // Any service exception is shown as its message, and the dirty flag is still
                // cleared afterwards.
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
            SetDirtyOff();
        }

        /// <summary>
        /// true shows the dropdown and hides both text boxes; false does the reverse.
        /// </summary>
        protected void ShowHideControl(bool b)
        {
            ddlEmployeeID.Visible = b;
            txtEmployeeIDSearch.Visible = !b;
            txtEmployeeSearchName.Visible = !b;
        }

        /// <summary>
        /// Greys out all four move buttons with their "Bw" styles; MoveButtonDisable is what turns
        /// them back on.
        /// </summary>
        protected void DisableAndEnableMoveButton()
        {
            btnFirst.Enabled = false;
            btnFirst.CssClass = "moveFirstBw";
            btnPrevious.Enabled = false;
            btnPrevious.CssClass = "movePreviousBw";
            btnLast.Enabled = false;
            btnLast.CssClass = "moveLastBw";
            btnNext.Enabled = false;
            btnNext.CssClass = "moveNextBw";
        }

        /// <summary>
        /// With "addnew", b sets New, Delete, Change, Activate and the search controls, and Save
        /// and Cancel get the opposite, so btnNew_Click's false enables only Save and Cancel. With
        /// an empty name only the search controls, New and Delete change. Any other name affects
        /// just the search controls.
        /// </summary>
        public void DisableAndEnable(bool b, string submit_name)
        {
            txtEmployeeIDSearch.Enabled = b;
            txtEmployeeSearchName.Enabled = b;
            btnEmpPopupSearch.Enabled = b;

            if (submit_name.ToLower() == "addnew")
            {
                DisableAndEnableMoveButton();
                btnNew.Enabled = b;
                btnDelete.Enabled = b;

                btnChange.Enabled = b;


                btnCancel.Enabled = !b;
                btnSave.Enabled = !b;



                btnChange.Enabled = b;
                btnChange.CssClass = "ChangeIDBW";

                btnActivateRegin.CssClass = "activateEmpBW";
                btnActivateRegin.Enabled = b;
            }
            if (submit_name.ToLower() == "")
            {
                btnNew.Enabled = b;
                btnDelete.Enabled = b;
            }
        }
        /// <summary>
        /// Disables navigation and, when IsDisabled is true, the search controls, New, Delete,
        /// Change and Activate; Save and Cancel are not touched, and Change and Activate always get
        /// greyed styles.
        /// </summary>
        public void DisabledNevigator(bool IsDisabled)
        {
            DisableAndEnableMoveButton();
            btnNew.Enabled = !IsDisabled;
            btnDelete.Enabled = !IsDisabled;
            btnChange.Enabled = !IsDisabled;
            txtEmployeeIDSearch.Enabled = !IsDisabled;
            txtEmployeeSearchName.Enabled = !IsDisabled;
            btnEmpPopupSearch.Enabled = !IsDisabled;

            btnChange.Enabled = !IsDisabled;
            btnChange.CssClass = "ChangeIDBW";

            btnActivateRegin.CssClass = "activateEmpBW";
            btnActivateRegin.Enabled = !IsDisabled;
        }


        /// <summary>
        /// In text-box mode i is ignored and both boxes are coloured. In dropdown mode item i, the
        /// dropdown itself and the tdEmpId cell are coloured, so i must be a valid item index.
        /// </summary>
        public void SetBackGroundColor(int i, string color)
        {
            if (EPayrollSession.ShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Attributes.Add("style", "background-color:" + color);
                txtEmployeeSearchName.Attributes.Add("style", "background-color:" + color);
            }
            else
            {
                ddlEmployeeID.Items[i].Attributes.Add("style", "background-color:" + color);
                ddlEmployeeID.BackColor = System.Drawing.Color.FromName(color);
                tdEmpId.Attributes.Add("style", "background-color:" + color);
            }
        }

        /// <summary>
        /// Returns the selector to a white background; in dropdown mode nothing happens when there
        /// are no items.
        /// </summary>
        private void ResetBG(int i)
        {
            if (EPayrollSession.ShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Attributes.Add("style", "color:black");
                txtEmployeeSearchName.Attributes.Add("style", "color:black");

                txtEmployeeIDSearch.Attributes.Add("style", "background-color:White");
                txtEmployeeSearchName.Attributes.Add("style", "background-color:White");
            }
            else
            {
                if (ddlEmployeeID.Items.Count > 0)
                {
                    ddlEmployeeID.Items[i].Attributes.Add("style", "background-color:White");
                    ddlEmployeeID.BackColor = System.Drawing.Color.FromName("White");
                    tdEmpId.Attributes.Add("style", "background-color:");
                }
            }

            // When i is 0 the tdEmpId cell style is cleared in either mode.
            if (i == 0)
                tdEmpId.Attributes.Add("style", "background-color:");


        }

        /// <summary>
        /// Works out the current employee and position after a pick, move, save or delete. It sets
        /// Count and the head count, colours the selector by hire and termination dates, and
        /// updates the move buttons. An empty empID means "choose a neighbour", as after a delete;
        /// a non-empty one means "locate this employee".
        /// </summary>
        public void SetBackGroundColorForEmpSelectionByDate(string empID)
        {
            EmployeeAutoComplete objEmployee = new EmployeeAutoComplete();
            // Leaving first-tab-only mode in dropdown mode needs a rebind; the ID in
            // txtEmpID_Master is reselected if present, otherwise the first item.
            if (Session["zero_employee_count_first_tab"] != null && Session["zero_employee_count_first_tab"].ToString() == "1" && EPayrollSession.ShowDropdownList != "F")
            {
                if (EPayrollSession.ShowDropdownList != "F")
                {
                    EmployeeDropdownBind();
                    if (ddlEmployeeID.Items.FindByValue(txtEmpID_Master.Text) != null)
                        ddlEmployeeID.SelectedValue = txtEmpID_Master.Text;
                    else
                        if (ddlEmployeeID.Items.Count > 0)
                            ddlEmployeeID.SelectedIndex = 0;
                }

            }
            if (EPayrollSession.ShowDropdownList != "F")
            {

                // Keeps the old index after rebinding, stepping back one when it now falls past
                // the end. Example: 5 items with index 4 deleted leave 4 items, 4 equals the
                // count, so index 3 is selected.
                if (empID == string.Empty)
                {
                    int selectedindex = ddlEmployeeID.SelectedIndex;
                    EmployeeDropdownBind();
                    if (selectedindex == 0)
                        ddlEmployeeID.SelectedIndex = 0;
                    else
                        if (selectedindex == ddlEmployeeID.Items.Count)
                            ddlEmployeeID.SelectedIndex = selectedindex - 1;
                        else
                            ddlEmployeeID.SelectedIndex = selectedindex;
                    empID = ddlEmployeeID.SelectedValue;
                }

                // With an empty dropdown nothing further, including colours and move buttons, is
                // updated.
                if (ddlEmployeeID.Items.Count == 0)
                    return;

                // EMP_NO must be unique in the cached list, since SingleOrDefault throws when more
                // than one element matches.
                if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
                    objEmployee = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);


                // The dropdown holds the whole list, so the last index and head count come
                // straight from its item count.
                Count = ddlEmployeeID.Items.Count - 1;
                HttpContext.Current.Session["head-count-lorrevex"] = ddlEmployeeID.Items.Count;
            }
            else
            {
                // Large-list mode caches one record at a time, so it is refetched when a new pick
                // is flagged or a neighbour is needed.
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    if (hidFlag.Value=="T" || empID == string.Empty)
                    {
                        // After a delete the previous employee number saved in session becomes the
                        // anchor for the server lookup.
                        if (empID == string.Empty)
                            EPayrollSession.SelectedEmpNo = HttpContext.Current.Session["selected_previous_empNO"].ToString();
                        
                        GetEmployeeForAutoComplete();
                        if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
                            Count = AutoCompleteObj.Count - 1;
                        else
                            return;

                        hidFlag.Value = "F";
                    }
                }

                
               

                // Loads the list when it is missing and stops if the server still has none; an
                // already-loaded list only sets Count outside large-list mode.
                if (AutoCompleteObj == null || AutoCompleteObj.Count == 0)
                {
                    GetEmployeeForAutoComplete();
                    if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
                        Count = AutoCompleteObj.Count - 1;
                    else
                        return;
                }
                else
                {
                    if (EPayrollSession.IsLargeEmpCount != "1")
                    {
                        Count = AutoCompleteObj.Count - 1;
                    }
                }
                
            }

            // In large-list mode the server's total from session sets the last position,
            // overriding the one-record cache size.
            if (EPayrollSession.IsLargeEmpCount == "1")
            {
                Count = MyHaeadCount - 1;
            }

            if (empID == string.Empty)
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    // After a delete in large-list mode the server-supplied position is used.
                    // Otherwise the position steps back only if it now equals the list size.
                    // Example: 5 employees at position 4, one deleted, list size 4 equals 4, so
                    // position 3.
                    if (this.ViewState["vdelete"]!=null)
                    {
                        if ((bool)this.ViewState["vdelete"])
                        {
                            if(AutoCompleteObj==null || AutoCompleteObj.Count==0)
                                return;

                            if (EPayrollSession.IsLargeEmpCount=="1")
                            {
                                txtsrno.Text = HttpContext.Current.Session["selected_srno"].ToString();
                            }
                            else if (AutoCompleteObj.Count == Convert.ToInt32(txtsrno.Text))
                                txtsrno.Text = (Convert.ToInt32(txtsrno.Text) - 1).ToString();
                        }
                    }
                    else
                    {
                        // Without a delete flag: if the position is the last (size equals position
                        // plus one) it steps back one, "0" becomes "1", and any other position
                        // steps back one.
                        if (AutoCompleteObj.Count == Convert.ToInt32(txtsrno.Text) + 1)
                            txtsrno.Text = (Convert.ToInt32(txtsrno.Text) - 1).ToString();
                        else
                        {
                            if (txtsrno.Text == "0")
                                txtsrno.Text = "1";
                            else
                                txtsrno.Text = (Convert.ToInt32(txtsrno.Text) - 1).ToString();
                        }
                    }

                    // The neighbour is found by SRNO, so SRNO values are treated as positions in
                    // the list.
                    objEmployee = AutoCompleteObj.SingleOrDefault(x => x.SRNO == Convert.ToInt64(txtsrno.Text));

                    txtEmployeeIDSearch.Text = objEmployee.EMP_NO;
                    txtEmployeeSearchName.Text = objEmployee.EMP_NAME;
                    empID = objEmployee.EMP_NO;
                }
                else
                {
                    // In dropdown mode after a delete the position steps back one (or comes from
                    // session in large-list mode) and the item at that index supplies the
                    // employee; zero or negative positions take the first item.
                    if (this.ViewState["vdelete"] != null)
                    {
                        if ((bool)this.ViewState["vdelete"])
                        {
                            if (EPayrollSession.IsLargeEmpCount == "1")
                            {
                                txtsrno.Text = HttpContext.Current.Session["selected_srno"].ToString();
                            }
                            else
                                txtsrno.Text = (Convert.ToInt32(txtsrno.Text) - 1).ToString();
                        }
                    }
                    if (Convert.ToInt64(txtsrno.Text) > 0)
                        objEmployee.EMP_NO = ddlEmployeeID.Items[Convert.ToInt32(txtsrno.Text)].Value;
                    else
                        objEmployee.EMP_NO = ddlEmployeeID.Items[0].Value;

                    empID = objEmployee.EMP_NO;
                }
            }
                
            else
            {
                // In text-box mode a known ID sets the position from its SRNO, with large-list
                // mode using the single cached record and an ID not found giving "0".
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    if (EPayrollSession.IsLargeEmpCount == "1")
                    {
                        objEmployee = AutoCompleteObj[0];
                    }

                    if (EPayrollSession.IsLargeEmpCount == "1")
                        objEmployee = AutoCompleteObj[0];
                    else
                        objEmployee = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);
                    
                    if (objEmployee != null)
                        txtsrno.Text = objEmployee.SRNO.ToString();
                    else
                        txtsrno.Text = "0";
                }
                else
                {
                    // In dropdown mode the position is simply the selected index.
                    if (ddlEmp_Master.Items.Count > 0)
                        txtsrno.Text = ddlEmp_Master.SelectedIndex.ToString();
                    else
                        txtsrno.Text = "0";


                }
            }

            // The name box comes from the record at the current position, unless
            // Session["emp_full_name"] holds a different name; that override is used once and then
            // cleared.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                if (txtsrno.Text != string.Empty)
                {
                    objEmployee = AutoCompleteObj.SingleOrDefault(x => x.SRNO == Convert.ToInt64(txtsrno.Text));

                    txtEmployeeSearchName.Text = objEmployee.EMP_NAME;
                    if (Session["emp_full_name"] != null && Session["emp_full_name"].ToString().Trim() != string.Empty)
                    {
                        if (Session["emp_full_name"].ToString().ToUpper().Trim() != objEmployee.EMP_NAME.Trim().ToUpper())
                        {
                            txtEmployeeSearchName.Text = Session["emp_full_name"].ToString();
                            objEmployee.EMP_NAME = txtEmployeeSearchName.Text;
                        }

                        

                    }
                    Session["emp_full_name"] = null;
                }
            }



            // The pay group comes from the cached record in text-box mode, defaulting to "STD"
            // when the ID is not in the list, and from the service in dropdown mode.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                objEmployee = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);
                if (objEmployee != null)
                {
                    lblEmpPayGroup.Text = objEmployee.PAY_GROUP;
                }
                else
                {
                    lblEmpPayGroup.Text = "STD";
                }


                // On first request an empty position defaults to "0" so the move-button arithmetic
                // below has a number.
                if (!IsPostBack)
                {
                    if (txtsrno.Text == string.Empty)
                    {
                        txtsrno.Text = "0";
                    }
                }
            }
            else
            {
                PayGroupUC(empID);
                if (!IsPostBack)
                {
                    if (txtsrno.Text == string.Empty)
                    {
                        txtsrno.Text = "0";
                    }
                }
            }

            string terStatus = string.Empty;
            string terDate = string.Empty;
            string hiredDate = string.Empty;
            string thisMonth = string.Empty;
            string hiredMonth = string.Empty;
            // Light green marks employees hired in the login month; pink marks employees whose
            // termination date has been reached.
            string bgValue = "lightgreen";
            string terBgValue = "pink";
            string focusId = "";
            // i stays -1 unless a highlight is chosen for the employee currently shown.
            int i = -1;

            // Login month and year joined as text; it must match the MMyyyy form built below.
            thisMonth = LoginSession.Month + LoginSession.Year;
            
            if (objEmployee != null)
            {
                terStatus = objEmployee.TERMINATION_STATUS;
                terDate = objEmployee.TERMINATION_DATE.ToString();

                hiredDate = objEmployee.HIRED_DATE.ToString();

                int selectedIndex = 0;

                // In dropdown mode the highlight goes on the item holding EMPNO; text-box mode
                // keeps index 0.
                if (EPayrollSession.ShowDropdownList == "T")
                {
                    if (ddlEmployeeID.Items.Count > 0)
                    {
                        selectedIndex = ddlEmployeeID.Items.IndexOf(ddlEmployeeID.Items.FindByValue(EMPNO));
                    }
                }


                if (string.IsNullOrEmpty(hiredDate))
                {
                    ResetBG(selectedIndex);
                }

                // Reduces the hire date to a two-digit month followed by the four-digit year:
                // month 3 of year Y gives "03" then Y, matching only when LoginSession.Month uses
                // the same two-digit form.
                hiredDate = Convert.ToDateTime(hiredDate).Month.ToString().PadLeft(2, '0') + Convert.ToDateTime(hiredDate).Year.ToString();

                // Hired this month and not in status "TD" or "RE" wins over any termination date.
                if (thisMonth == hiredDate && terStatus != "TD" && terStatus != "RE")
                {
                    SetBackGroundColor(selectedIndex, bgValue);

                    if (EPayrollSession.ShowDropdownList == "F")
                    {
                        focusId = "HD";
                        i = 0;
                    }
                    else
                    {
                        // Only the item showing the current employee is remembered for the final
                        // highlight.
                        if (ddlEmployeeID.Items[selectedIndex].Value == EMPNO)
                        {
                            focusId = "HD";
                            i = selectedIndex;
                        }
                    }

                }
                else
                    if (!string.IsNullOrEmpty(terDate))
                    {
                        // Both placeholder dates count as "no termination"; ToShortDateString
                        // follows the current culture, so this match relies on a culture whose
                        // short pattern produces that text.
                        if (Convert.ToDateTime(terDate).ToShortDateString() == "01/01/1900" || Convert.ToDateTime(terDate).ToShortDateString() == "01/01/0001")
                        {
                            ResetBG(selectedIndex);
                        }
                        else
                            if (Convert.ToDateTime(Convert.ToDateTime(terDate).ToShortDateString()) <= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                            {

                                SetBackGroundColor(selectedIndex, terBgValue);
                                if (EPayrollSession.ShowDropdownList == "F")
                                {
                                    focusId = "TD";
                                    i = 0;
                                }
                                else
                                {
                                    if (ddlEmployeeID.Items[selectedIndex].Value == EMPNO)
                                    {
                                        focusId = "TD";
                                        i = selectedIndex;
                                    }
                                }

                            }
                    }
                    else
                    {
                        // No termination date: plain background, with the shown item's index kept.
                        focusId = "";

                        ResetBG(selectedIndex);
                        i=selectedIndex;
                    }

            }

            // Disables First and Previous at position 0 and Next and Last at Count.
            MoveButtonDisable(ConvertUtil.ConvertObjToInt(txtsrno.Text), Count);

            // The chosen highlight is applied again using the index recorded for the current
            // employee.
            if (focusId == "HD")
            {
                SetBackGroundColor(i, bgValue);
            }
            else
                if (focusId == "TD")
                {
                    SetBackGroundColor(i, terBgValue);
                }
                else
                    ResetBG(0);

            // The head-count label shows Count plus one, which is the list size.
            GetUserInfo(Count + 1);

            // First-tab-only mode ends once the list has at least one employee, and tab links are
            // restored from the access rights.
            if (Session["zero_employee_count_first_tab"] != null && Session["zero_employee_count_first_tab"].ToString() == "1")
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    if (AutoCompleteObj.Count >= 1)
                    {
                        this.Session["zero_employee_count_first_tab"] = "";
                        UserAccessFirstEmpNo();
                    }
                }
                else
                {
                    if (AutoCompleteObj != null)
                    {
                        if (AutoCompleteObj.Count >= 1)
                        {
                            this.Session["zero_employee_count_first_tab"] = "";
                            UserAccessFirstEmpNo();
                        }
                    }
                        

                }
              
                
            }



        }

        /// <summary>
        /// Handles the four move buttons through their CommandArgument ("first", "prev", "next",
        /// "last"). Dropdown mode moves the selected index; text-box mode moves by SRNO in the
        /// cached list, or asks the server for the neighbour in large-list mode.
        /// </summary>
        protected void Paginate(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            Session["emp_full_name"] = null;
            //Reset carreer from page first
            System.Web.UI.WebControls.HiddenField hf = (HiddenField)cphEMS.FindControl("hfCarrerID");

            // The content page's career-record id, when the content placeholder has that field, is
            // cleared so the next employee does not reuse it.
            if (hf != null)
            {
                hf.Value = string.Empty;
            }


            if (EPayrollSession.IsLargeEmpCount == "1")
            {
                AccessTokenDB access = GetAccessTokenDB();
                EmployeeBALClient empService = new EmployeeBALClient();
                EmployeeSearchParam empSearch = new EmployeeSearchParam();
                empSearch.Year = LoginSession.Year;
                empSearch.XQuery = EPayrollSession.XQuery;
                empSearch.UQuery = EMSGlobal.UserQuery();

                // The search covers the whole login year, first of January to the last day of
                // December, because the first of December plus one month minus one day is the
                // 31st. LoginSession.Year must be numeric text for int.Parse.
                empSearch.StartDate = new DateTime(int.Parse(empSearch.Year), int.Parse("01"), 1);
                empSearch.EndDate = new DateTime(int.Parse(empSearch.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);
                if (EPayrollSession.ShowDropdownList == "T")
                {

                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        case "first":

                            ddlEmployeeID.SelectedIndex = 0;
                            break;
                        case "prev":
                            if (ddlEmployeeID.Items.Count > 0)
                                ddlEmployeeID.SelectedIndex = ddlEmployeeID.SelectedIndex - 1;
                            break;
                        case "next":
                            if (ddlEmployeeID.SelectedIndex < ddlEmployeeID.Items.Count)
                                ddlEmployeeID.SelectedIndex = ddlEmployeeID.SelectedIndex + 1;
                            break;
                        case "last":

                            ddlEmployeeID.SelectedIndex = ddlEmployeeID.Items.Count - 1;
                            break;
                    }

                    // Position text and "empIDSelected" follow the new dropdown index.
                    txtsrno.Text = ddlEmployeeID.SelectedIndex.ToString();
                    Session["empIDSelected"] = ddlEmployeeID.SelectedValue;

                }
                else
                {
                    // The server is asked for the first, previous, next or last employee relative
                    // to the ID in the box, using the direction letters F, P, N and L.
                    empSearch.EmpNo = txtEmployeeIDSearch.Text;
                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        case "first":
                            empSearch.NevigateDirection = "F";
                            break;
                        case "prev":
                            empSearch.NevigateDirection = "P";
                            break;
                        case "next":
                            empSearch.NevigateDirection = "N";
                            break;
                        case "last":
                            empSearch.NevigateDirection = "L";
                            break;
                    }

                    // The result replaces element 0 of the cached list, which holds the single
                    // current record in this mode.
                    AutoCompleteObj[0] = empService.GetNextPreviousEmpNo(empSearch, access);

                    // The boxes are only updated when the server returned an employee number;
                    // otherwise the current employee stays shown.
                    if(AutoCompleteObj[0].EMP_NO.Trim() != string.Empty)
                    {
                        txtEmployeeIDSearch.Text = AutoCompleteObj[0].EMP_NO;
                        txtEmployeeSearchName.Text = AutoCompleteObj[0].EMP_NAME;
                        txtsrno.Text = AutoCompleteObj[0].SRNO.ToString();
                        HttpContext.Current.Session["selected_previous_empNO"] = AutoCompleteObj[0].PreviousValue;
                    }
                    
                }

            }
            else
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    if (AutoCompleteObj==null || AutoCompleteObj.Count==0)
                        return;

                    EmployeeAutoComplete objEmployee = new EmployeeAutoComplete();
                    var tempEmployee = AutoCompleteObj;

                    int maxcount = tempEmployee.Count;
                    // Positions are SRNO values, from 0 for the first employee to the list size
                    // minus one for the last.
                    long currentPosition = System.Convert.ToInt64(txtsrno.Text);

                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        case "first":
                            currentPosition = 0;
                            break;
                        case "prev":
                            if (maxcount > 0)
                                currentPosition = currentPosition - 1;
                            break;
                        case "next":
                            // Next stops at the last position; Previous has no lower bound here
                            // because MoveButtonDisable disables it at position 0.
                            if (currentPosition < maxcount - 1)
                                currentPosition = currentPosition + 1;
                            break;
                        case "last":
                            currentPosition = maxcount - 1;
                            break;
                    }
                    objEmployee = AutoCompleteObj.SingleOrDefault(x => x.SRNO == currentPosition);
                    txtEmployeeIDSearch.Text = objEmployee.EMP_NO;
                    txtEmployeeSearchName.Text = objEmployee.EMP_NAME;
                    txtsrno.Text = objEmployee.SRNO.ToString();
                }
                else
                {
                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        case "first":

                            ddlEmployeeID.SelectedIndex = 0;
                            break;
                        case "prev":
                            if (ddlEmployeeID.Items.Count > 0)
                                ddlEmployeeID.SelectedIndex = ddlEmployeeID.SelectedIndex - 1;
                            break;
                        case "next":
                            if (ddlEmployeeID.SelectedIndex < ddlEmployeeID.Items.Count)
                                ddlEmployeeID.SelectedIndex = ddlEmployeeID.SelectedIndex + 1;
                            break;
                        case "last":

                            ddlEmployeeID.SelectedIndex = ddlEmployeeID.Items.Count - 1;
                            break;
                    }

                    txtsrno.Text = ddlEmployeeID.SelectedIndex.ToString();
                    Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                }
            }

        }

        /// <summary>
        /// Example with Count 4: position 0 disables First and Previous, position 4 disables Next
        /// and Last, and position 2 enables all four. An empty list with 0 and 0 disables all four.
        /// </summary>
        public void MoveButtonDisable(int curindex, int totalcount)
        {
            if (curindex == 0)
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";

                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirst.Enabled = true;
                btnFirst.CssClass = "moveFirst";

                btnPrevious.Enabled = true;
                btnPrevious.CssClass = "movePrevious";
            }


            if (curindex == totalcount)
            {
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";

                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnLast.Enabled = true;
                btnLast.CssClass = "moveLast";

                btnNext.Enabled = true;
                btnNext.CssClass = "moveNext";
            }

        }

        /// <summary>
        /// Refreshes the selector after an external change: "SAVE" and "CANCEL" reload the list and
        /// select NewEmpNo, with "SAVE" also adding one to the head count; "DELETE" empties the
        /// selector and falls back to first-tab-only mode. Any other state does nothing.
        /// </summary>
        public void ReLoadEmployee(string State, string NewEmpNo, string NewEmpName)
        {
            if (State == "SAVE" || State == "CANCEL")
            {
                // Dropping the cache makes GetEmployeeForAutoComplete below fetch the list again.
                HttpContext.Current.Session["employeedata_session"] = null;
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    txtEmployeeIDSearch.Text = NewEmpNo;
                    txtEmployeeSearchName.Text = NewEmpName;

                    EPayrollSession.SelectedEmpNo = NewEmpNo;

                    GetEmployeeForAutoComplete();
                    EmployeeAutoComplete objEmployee = new EmployeeAutoComplete();
                    if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
                    {
                        objEmployee = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == NewEmpNo);
                    }
                    // If the employee is not in the reloaded list the page goes to first-tab-only
                    // mode.
                    if (objEmployee == null)
                    {
                        ShowFirstMenuOnly();
                    }



                    if (State == "SAVE")
                    {

                        // Adds one to the displayed head count, treating an empty label as 0; the
                        // label must parse as Int16.
                        lblTotalHeadCount.Text = (Convert.ToInt16(lblTotalHeadCount.Text == string.Empty ? "0" : lblTotalHeadCount.Text) + 1).ToString();
                    }



                    // The position takes the new head count text. Example: head count 4 becomes 5,
                    // and txtsrno becomes "5".
                    txtsrno.Text = lblTotalHeadCount.Text;
                }
                else
                {
                    EmployeeDropdownBind();

                    // In dropdown mode a saved employee missing from the bound list is appended
                    // with the same text layout and case rule as EmployeeDropdownBind, after
                    // switching to first-tab-only mode.
                    if (ddlEmployeeID.Items.FindByValue(NewEmpNo) == null)
                    {
                        ShowFirstMenuOnly();
                        string temp_name = NewEmpName;
                        string temp_empno = NewEmpNo;
                        if (EPayrollSession.EmployeeDisplaySequence == "1")
                            temp_name = temp_name + " [" + temp_empno + "]";
                        else if (EPayrollSession.EmployeeDisplaySequence == "2")
                            temp_name = temp_name.ToString();
                        else
                            temp_name = temp_empno + " [" + temp_name + "]";
                         if (EPayrollSession.IsNotAutoUpperCase != "1")
                           {
                               temp_name = temp_name.ToUpper();
                           }
                        ddlEmployeeID.Items.Insert(ddlEmployeeID.Items.Count, new ListItem(temp_name, temp_empno));
                    }
                    else
                    {
                        ddlEmployeeID.SelectedValue = NewEmpNo;
                        ddlEmp_Master.SelectedValue = NewEmpNo;
                    }


                }

                // Re-enables search controls, New and Delete after a save or cancel reload.
                DisableAndEnable(true, "");
            }

            // After a delete the selector is emptied, head count set to 0, and Delete, Cancel and
            // Save are disabled until a new record is started.
            if (State == "DELETE")
            {
                Session["session_count"] = null;

                if (EPayrollSession.ShowDropdownList != "F")
                {
                    ddlEmployeeID.Items.Clear();
                    ddlEmp_Master.Items.Clear();
                }
                ShowFirstMenuOnly();

                txtEmployeeIDSearch.Text = "";
                txtEmployeeSearchName.Text = "";
                lblTotalHeadCount.Text = "0";
                btnDelete.Enabled = false;
                btnCancel.Enabled = false;
                btnSave.Enabled = false;
                HttpContext.Current.Session["employeedata_session"] = null;

            }

        }


        /// <summary>
        /// Fetches employee codes and names for the login year, filtered by the session query and
        /// user query, as a DataSet from the service.
        /// </summary>
        private DataSet LoadEmployeeData()
        {
            accesstoken = GetAccessToken();

            DataSet ds = new DataSet();

            Period period = new Period();
            Query queryUC = new Query();
            EmployeeBALClient empservice = new EmployeeBALClient();

            period.Year = LoginSession.Year;
            queryUC.XQuery = EPayrollSession.XQuery;
            queryUC.UQuery = EMSGlobal.UserQuery();

            return ds = empservice.LoadEmployeeCodeAndNameSNRObyQueryandYear(queryUC, period, accesstoken);
        }

      
        

        /// <summary>
        /// Loads the year's employees from the service, caches the list in session and fills the
        /// dropdown in the same order, so dropdown index i matches list element i. An empty result
        /// clears the dropdown and leaves the session slot unchanged.
        /// </summary>
        public void EmployeeDropdownBind()
        {
            AccessTokenDB access = GetAccessTokenStatic();
            EmployeeBALClient empService = new EmployeeBALClient();
            EmployeeSearchParam empSearch = new EmployeeSearchParam();
            empSearch.Year = LoginSession.Year;
            empSearch.XQuery = EPayrollSession.XQuery;
            empSearch.UQuery = EMSGlobal.UserQuery();

            empSearch.StartDate = new DateTime(int.Parse(empSearch.Year), int.Parse("01"), 1);
            empSearch.EndDate = new DateTime(int.Parse(empSearch.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);


            List<EmployeeAutoComplete> emp;
            emp = new List<EmployeeAutoComplete>();

            emp = empService.LoadEmployeeForAutoComplete(empSearch, access);

            if (emp.Count == 0)
            {
                ddlEmployeeID.Items.Clear();
                return;
            }

            // Sequences "1" and "2" start the text with the name, so the list is sorted by name;
            // other sequences keep the service order.
            if (EPayrollSession.EmployeeDisplaySequence == "1" || EPayrollSession.EmployeeDisplaySequence == "2")
                emp = emp.OrderBy(o => o.EMP_NAME).ToList();

            HttpContext.Current.Session["employeedata_session"] = emp;


            string strEmpData = string.Empty;

            ddlEmployeeID.Items.Clear();
            // Example: EMP_NO "E1", EMP_NAME "abc" gives "ABC [E1]" for sequence "1", "ABC" for
            // "2" and "E1 [ABC]" otherwise, lowercase kept only when IsNotAutoUpperCase is "1".
            for (int i = 0; i < emp.Count; i++)
            {
                if (EPayrollSession.EmployeeDisplaySequence == "1")
                    strEmpData = emp[i].EMP_NAME.Trim() + " [" + emp[i].EMP_NO.Trim() + "]";
                else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    strEmpData = emp[i].EMP_NAME.Trim();
                else
                    strEmpData = emp[i].EMP_NO.Trim() + " [" + emp[i].EMP_NAME.Trim() + "]";

                string strEmpValue = emp[i].EMP_NO.Trim();
                if (EPayrollSession.IsNotAutoUpperCase != "1")
                   {
                       strEmpData = strEmpData.ToUpper();
                   }
                ddlEmployeeID.Items.Add(new ListItem(strEmpData, strEmpValue));
            }

            // After binding the last employee is selected.
            if (ddlEmployeeID.Items.Count > 0)
            {
                ddlEmployeeID.SelectedIndex = ddlEmployeeID.Items.Count - 1;
            }
        }

        /// <summary>
        /// Shows the pay group the service returns for the employee currently in EMPNO; service
        /// exceptions propagate to the caller.
        /// </summary>
        public void PayGroupUC(string empid)
        {
            accesstoken = GetAccessToken();
            EmployeeBALClient empService = new EmployeeBALClient();
            try
            {

                Employee employee = new Employee();
                employee.No = EMPNO;
                lblEmpPayGroup.Text = empService.LoadPayGroupByEmployee(employee, accesstoken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empService = null;
            }

        }

        /// <summary>
        /// Sets the record-found flags from whether the active selector holds an employee, but only
        /// when the master finds a "cpEMS" control; otherwise the flags keep their old values.
        /// </summary>
        private void HasEmployee()
        {
            bool flag = false;

            ContentPlaceHolder cph = (ContentPlaceHolder)this.Page.Master.FindControl("cpEMS");
            if (cph != null)
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    if (txtEmployeeIDSearch.Text != string.Empty)
                        flag = true;
                }
                else
                {
                    if (ddlEmployeeID.Items.Count > 0)
                        flag = true;
                }

                if (flag)
                {
                    bNoRecordFound = false;
                    Session["recordfound_session"] = true;
                }
                else
                {
                    bNoRecordFound = true;
                    Session["recordfound_session"] = false;
                }
            }

        }

        /// <summary>
        /// Fills the header labels: company code ("NONE" when empty), query selection ("All" when
        /// empty) and the head count passed in.
        /// </summary>
        protected void GetUserInfo(int count)
        {
            lblCompany.Text = EPayrollSession.sCompanyCode;
            if (EPayrollSession.QueryCode == string.Empty)
            {
                lblQuerySelection.Text = "All";
            }
            else
            {
                lblQuerySelection.Text = EPayrollSession.QueryCode;
            }
            
            if (string.IsNullOrEmpty(EPayrollSession.sCompanyCode))
            {
                lblCompany.Text = "NONE";
            }
            
            lblTotalHeadCount.Text = count.ToString();
           
        }

        /// <summary>
        /// Static copy of GetAccessTokenDB so the static GetEmployeeForAutoComplete can build a
        /// token without a page instance.
        /// </summary>
        protected static AccessTokenDB GetAccessTokenStatic()
        {
            AccessTokenDB token = new AccessTokenDB();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            return token;
        }
        /// <summary>
        /// In text-box mode only, loads employees into the session slot and returns them as
        /// newline-separated "no - name - srno" lines. Large-list mode fetches one record through
        /// the navigation call; otherwise the whole year's list is loaded. Dropdown mode, or no
        /// employees, returns an empty string without touching the session.
        /// </summary>
        public static string GetEmployeeForAutoComplete()
        {
            string data = string.Empty;
            if (EPayrollSession.ShowDropdownList == "F")
            {
                {
                    string strName = string.Empty;

                    DataSet ds = new DataSet();

                    AccessTokenDB access = GetAccessTokenStatic();
                    access.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
                    EmployeeBALClient empService = new EmployeeBALClient();
                    EmployeeSearchParam empSearch = new EmployeeSearchParam();
                    empSearch.Year = LoginSession.Year;
                    empSearch.XQuery = EPayrollSession.XQuery;
                    empSearch.UQuery = EMSGlobal.UserQuery();

                    empSearch.StartDate = new DateTime(int.Parse(empSearch.Year), int.Parse("01"), 1);
                    empSearch.EndDate = new DateTime(int.Parse(empSearch.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);


                    List<EmployeeAutoComplete> emp;
                    emp = new List<EmployeeAutoComplete>();

                    EmployeeAutoComplete obj = new EmployeeAutoComplete();

                    if (EPayrollSession.IsLargeEmpCount == "1")
                    {
                        //get empno for navigator purpose

                        empSearch.EmpNo = EPayrollSession.SelectedEmpNo == null ? string.Empty : EPayrollSession.SelectedEmpNo;
                        if (empSearch.EmpNo == string.Empty)
                            empSearch.NevigateDirection = "L";
                        obj = empService.GetNextPreviousEmpNo(empSearch, access);
                        
                        emp.Add(obj);
                        obj = null;
                        
                        // Previous employee number and position are saved for the delete path of
                        // SetBackGroundColorForEmpSelectionByDate.
                        HttpContext.Current.Session["selected_previous_empNO"] = emp[0].PreviousValue;
                        HttpContext.Current.Session["selected_srno"] = emp[0].SRNO;
                    }
                    else
                    {
                        emp = empService.LoadEmployeeForAutoComplete(empSearch, access);
                    }


                    if (emp.Count == 0)
                        return "";

                    HttpContext.Current.Session["employeedata_session"] = emp;
                    if (EPayrollSession.IsLargeEmpCount=="1")
                    {
                        // In large-list mode the single record carries the server's total, which
                        // becomes the head count.
                        HttpContext.Current.Session["head-count-lorrevex"] = emp[0].TotalCount;
                    }
                    for (int i = 0; i < emp.Count; i++)
                    {
                        // Example line for EMP_NO "E1", EMP_NAME "abc", SRNO 0: "E1 - abc - 0".
                        strName = ConvertUtil.ConvertObjToStr(emp[i].EMP_NO + " - " + emp[i].EMP_NAME + " - " + emp[i].SRNO.ToString());
                        data = data + strName + Environment.NewLine;
                    }

                    empService.Close();
                    empSearch = null;
                }
            }
            
            return data;
        }

        /// <summary>
        /// Picks the employee for the text boxes on first request: the single cached record in
        /// large-list mode, otherwise the one at the last SRNO. With none, it switches to
        /// first-tab-only mode and disables editing unless a new record is in progress.
        /// </summary>
        protected void FirstEmployeeBindNew()
        {
            EmployeeAutoComplete obj = new EmployeeAutoComplete();
            if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
            {
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    EPayrollSession.SelectedEmpNo = "";
                    obj = AutoCompleteObj[0];
                }
                else
                {
                    // The last employee has SRNO equal to the list size minus one, matching the
                    // positions Paginate uses.
                    obj = AutoCompleteObj.SingleOrDefault(x => x.SRNO == AutoCompleteObj.Count - 1);
                }
            }
            else
            {
                obj = null;
            }

            if (obj == null)
            {
                
                if (Session["is_add_new"] == null)
                    Session["is_add_new"] = string.Empty;

                if (Session["is_add_new"].ToString() != "T")
                {
                    MsgBox.MsgPrompt(this.Page, "Employee not found");
                }
                
                Session["session_count"] = null;
                ShowFirstMenuOnly();
                GetUserInfo(0);
                // While btnNew's add-new marker is set, Save and Cancel stay enabled so the new
                // record can still be saved.
                if (btnNew.CommandArgument.ToLower() != "addnew")
                {
                    btnDelete.Enabled = false;
                    btnCancel.Enabled = false;
                    btnSave.Enabled = false;

                    Session["employeedata_session"] = null;
                }
                
            }
            else
            {
                Session["is_add_new"] = string.Empty;
                txtEmployeeIDSearch.Text = obj.EMP_NO;
                txtEmployeeSearchName.Text = obj.EMP_NAME;
                txtsrno.Text = obj.SRNO.ToString();

                // A selection kept in session replaces the default employee in the boxes.
                if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
                {
                    txtEmployeeIDSearch.Text = EPayrollSession.SelectedEmpNo;
                    txtEmployeeSearchName.Text = EPayrollSession.SelectedEmpName;

                    // A stored "session_count" becomes Count; otherwise the list size is stored
                    // for later requests.
                    if (Session["session_count"] != null && Session["session_count"].ToString() != string.Empty)
                    {
                        Count = System.Convert.ToInt32(Session["session_count"]);
                        if (string.IsNullOrEmpty(EMPNO))
                        {
                            EMPNO = EPayrollSession.SelectedEmpNo;
                            EMPNAME = EPayrollSession.SelectedEmpName;
                        }
                    }
                    else
                    {
                        Session["session_count"] = AutoCompleteObj.Count.ToString();
                    }
                }
                else
                {
                    Session["session_count"] = AutoCompleteObj.Count.ToString();
                }

                if (!string.IsNullOrEmpty(EMPNO))
                {
                    txtEmployeeIDSearch.Text = EMPNO;
                    txtEmployeeSearchName.Text = EMPNAME;

                }

                // In large-list mode the stored count is the server's total rather than the
                // one-record cache size.
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    Session["session_count"] = MyHaeadCount;
                }
                
                Session["empIDSelected"] = txtEmployeeIDSearch.Text;
                
            }
        }

        /// <summary>
        /// Requires Session["is_add_new"] to be non-null, since it calls ToString directly. During
        /// a new-record save ("T") the career link is shown and every other tab link is hidden;
        /// otherwise only the first tab link stays visible. The first-tab flag is set in both
        /// cases.
        /// </summary>
        protected void ShowFirstMenuOnly()
        {
            if (Session["is_add_new"].ToString() == "T")
            {
                if (EPayrollSession.Customize_Company == "LORREVEX")
                    linkCareerLORREVEX.Visible = true;
                else
                    linkCareer.Visible = true;


                linkEms.Visible = false;
                linkBank.Visible = false;
                linkEmployment.Visible = false;
                linkAddress.Visible = false;
                linkEmsNewaddress.Visible = false;
                linkleavebenefit.Visible = false;
                linkcalendar.Visible = false;
                linkMisc.Visible = false;
                linkfreefield.Visible = false;
                linkexitrecord.Visible = false;
                linkworkerquartertransfer.Visible=false;
               
            }
            else
            {
                linkEms.Visible = true;
                linkCareer.Visible = false;
                linkCareerLORREVEX.Visible = false;
                linkBank.Visible = false;
                linkEmployment.Visible = false;
                linkAddress.Visible = false;
                linkEmsNewaddress.Visible = false;
                linkleavebenefit.Visible = false;
                linkcalendar.Visible = false;
                linkMisc.Visible = false;
                linkfreefield.Visible = false;
                linkexitrecord.Visible = false;
                linkworkerquartertransfer.Visible = false;

            }

            // Read by Page_Init to skip binding and by SetBackGroundColorForEmpSelectionByDate,
            // which clears it once employees exist.
            Session["zero_employee_count_first_tab"]="1";
        }

        /// <summary>
        /// Applies the user's rights from the session access table. It sets tab links by icon node
        /// or by view rights, CRUD button visibility for PageAccess, and the Activate, Copy and
        /// Change buttons from their own nodes. Nothing changes when the session holds no token.
        /// </summary>
        private void UserAccess()  
        {
               
                if (Session["EPayrollToken"] != null)
                {
                    EPayrollToken userSession = (EPayrollToken)Session["EPayrollToken"];
                    DataTable dt = new DataTable();

                    dt = userSession.DtUserAccess;
                    DataView Dv = new DataView(dt);
                    string node_id = string.Empty;
                    string allow_view = string.Empty;
                    string ParentId = string.Empty;

                    // The N_EMS app setting, trimmed, chooses icon-node mode when it is "1".
                    if (System.Configuration.ConfigurationManager.AppSettings["N_EMS"]!=null && System.Configuration.ConfigurationManager.AppSettings["N_EMS"].ToString()!="")
                        ParentId = System.Configuration.ConfigurationManager.AppSettings["N_EMS"].ToString().Trim();

                    // In icon-node mode every tab link is hidden, then only the one mapped to
                    // IconNodeId is shown, the worker-quarter-transfer link only for one
                    // Customize_Company value.
                    if (IconNodeId != string.Empty && ParentId == "1")
                    {

                        linkEms.Visible = false;
                        linkCareer.Visible = false;
                        linkCareerLORREVEX.Visible = false;
                        linkBank.Visible = false;
                        linkEmployment.Visible = false;
                        linkAddress.Visible = false;
                        linkEmsNewaddress.Visible = false;
                        linkleavebenefit.Visible = false;
                        linkcalendar.Visible = false;
                        linkMisc.Visible = false;
                        linkfreefield.Visible = false;
                        linkexitrecord.Visible = false;
                        linkworkerquartertransfer.Visible = false;

                        if (IconNodeId == "200010")
                        {
                            linkEms.Visible = true;
                        }
                        if (IconNodeId == "200011")
                        {
                            if (EPayrollSession.Customize_Company == "LORREVEX")
                            {

                                linkCareerLORREVEX.Visible = true;
                            }
                            else
                            {
                                linkCareer.Visible = true;
                            }
                        }
                        if (IconNodeId == "200012")
                        {
                            linkBank.Visible = true;
                        }
                        if (IconNodeId == "200013")
                        {
                            linkEmployment.Visible = true;
                        }
                        if (IconNodeId == "200014")
                        {
                            linkAddress.Visible = true;
                            linkEmsNewaddress.Visible = true;
                        }
                        if (IconNodeId == "200015")
                        {
                            linkleavebenefit.Visible = true;
                        }
                        if (IconNodeId == "200016")
                        {
                            linkcalendar.Visible = true;
                        }
                        if (IconNodeId == "200017")
                        {
                            linkMisc.Visible = true;
                        }
                        if (IconNodeId == "200018")
                        {
                            linkfreefield.Visible = true;
                        }
                        if (IconNodeId == "200019")
                        {
                            linkexitrecord.Visible = true;
                        }
                        if (IconNodeId == "200021" && EPayrollSession.Customize_Company == "OES")
                        {
                            linkworkerquartertransfer.Visible = true;
                            
                        }
                    }
                    else
                    {
                        // Otherwise rows under parent 1005010 only hide links whose ALLOW_VIEW is
                        // "F"; a link with no row keeps the visibility set earlier. Exactly one of
                        // the two career links is always hidden, chosen by Customize_Company.
                        Dv.RowFilter = "PARENT_ID = '1005010'";
                        if (Dv != null && Dv.Count > 0)
                        {
                            for (int i = 0; i < Dv.Count; i++)
                            {
                                node_id = Dv[i]["NODE_ID"].ToString();
                                allow_view = Dv[i]["ALLOW_VIEW"].ToString();
                                if (node_id == "200010" && allow_view == "F")
                                {
                                    linkEms.Visible = false;
                                }
                                if (EPayrollSession.Customize_Company == "LORREVEX")
                                {
                                    linkCareer.Visible = false;
                                    if (node_id == "200011" && allow_view == "F")
                                    {
                                        linkCareerLORREVEX.Visible = false;
                                    }
                                }
                                else
                                {
                                    linkCareerLORREVEX.Visible = false;
                                    if (node_id == "200011" && allow_view == "F")
                                    {
                                        linkCareer.Visible = false;
                                    }
                                }

                                if (node_id == "200012" && allow_view == "F")
                                {
                                    linkBank.Visible = false;
                                }
                                if (node_id == "200013" && allow_view == "F")
                                {
                                    linkEmployment.Visible = false;
                                }
                                if (node_id == "200014" && allow_view == "F")
                                {
                                    linkAddress.Visible = false;
                                    linkEmsNewaddress.Visible = false;
                                }

                                if (node_id == "200015" && allow_view == "F")
                                {
                                    linkleavebenefit.Visible = false;
                                }
                                if (node_id == "200016" && allow_view == "F")
                                {
                                    linkcalendar.Visible = false;
                                }
                                if (node_id == "200017" && allow_view == "F")
                                {
                                    linkMisc.Visible = false;
                                }
                                if (node_id == "200018" && allow_view == "F")
                                {
                                    linkfreefield.Visible = false;
                                }
                                if (node_id == "200019" && allow_view == "F")
                                {
                                    linkexitrecord.Visible = false;
                                }
                                if (node_id == "200021" && allow_view == "F")
                                {
                                    linkworkerquartertransfer.Visible = false;

                                }
                            }
                        }
                    }

                    // All four CRUD buttons are hidden first, then shown only as the PageAccess
                    // row allows; a page with no matching row keeps all four hidden.
                    if (PageAccess != string.Empty)
                    {
                        btnNew.Visible = false;
                        btnSave.Visible = false;
                        btnDelete.Visible = false;
                        btnCancel.Visible = false;
                        if (Session["add_new_ems"] == null)
                            Session["add_new_ems"] = string.Empty;

                        Dv.RowFilter = "NODE_ID = '" + PageAccess + "'";
                        if (Dv != null && Dv.Count > 0)
                        {
                            if (Dv[0]["ALLOW_ADD"].ToString() == "T")
                            {
                                btnNew.Visible = true;
                                btnSave.Visible = true;
                                btnCancel.Visible = true;
                            }

                            if (Dv[0]["ALLOW_EDIT"].ToString() == "T")
                            {
                                btnSave.Visible = true;
                                btnCancel.Visible = true;
                            }
                            else
                            {
                                // With edit denied, Save stays visible only when "add_new_ems"
                                // matches the current employee ID and the page is not node 200010;
                                // an empty "add_new_ems" always hides it.
                                if (Session["add_new_ems"].ToString().Trim() != string.Empty)
                                {
                                    if (Session["add_new_ems"].ToString() != txtEmpID_Master.Text || PageAccess == "200010") //for Employee, need save when new record
                                        btnSave.Visible = false;
                                }
                                else
                                    btnSave.Visible = false;
                            }

                            if (Dv[0]["ALLOW_DELETE"].ToString() == "T")
                            {
                                btnDelete.Visible = true;
                                // Node 200019 also has Delete enabled here, not only made visible.
                                if (PageAccess == "200019")
                                {
                                    btnDelete.Enabled = true;
                                }
                                btnCancel.Visible = true;
                            }
                        }
                    }

                    //********* Handling for Activate New Employee (StartEmp) *********

                    string flag_StartEmp = string.Empty;

                    // ALLOW_EDIT "F" on node 60010 disables Activate; later nodes 60020 and 60030
                    // do the same for Copy and Change.
                    Dv.RowFilter = "NODE_ID = '60010'";
                    if (Dv != null && Dv.Count > 0)
                    {
                        flag_StartEmp = Dv[0]["ALLOW_EDIT"].ToString();

                        if (flag_StartEmp == "F")
                        {
                            btnActivateRegin.CssClass = "activateEmpBW";
                            btnActivateRegin.Enabled = false;
                            btnActivateRegin.Dispose(); //dispose this since change permisssion to cannot use.
                        }
                    }

                    //********* Handling for Copy Function (StartEmp) *********

                    flag_StartEmp = string.Empty;

                    Dv.RowFilter = "NODE_ID = '60020'";
                    if (Dv != null && Dv.Count > 0)
                    {
                        flag_StartEmp = Dv[0]["ALLOW_EDIT"].ToString();

                        if (flag_StartEmp == "F")
                        {
                            btnCopyFunction.Attributes.Add("class", "copyFunctionDisable");
                            btnCopyFunction.Disabled = true;
                            btnCopyFunction.Attributes.Add("onclick", "");

                            btnCopyFunction.Dispose(); //dispose this since change permisssion to cannot use.
                        }
                    }



                    //***************************************************
                    //********* Handling for Change ID (StartEmp) *********
                    //***************************************************

                    flag_StartEmp = string.Empty;

                    Dv.RowFilter = "NODE_ID = '60030'";
                    if (Dv != null && Dv.Count > 0)
                    {
                        flag_StartEmp = Dv[0]["ALLOW_EDIT"].ToString();

                        if (flag_StartEmp == "F")
                        {
                            btnChange.CssClass = "ChangeIDBW";
                            btnChange.Enabled = false;
                            btnChange.Dispose(); //dispose this since change permisssion to cannot use.
                        }
                    }

                }
        }
        /// <summary>
        /// The reverse of UserAccess's rights pass, used when first-tab-only mode ends: tab links
        /// are turned on where ALLOW_VIEW is "T" instead of off where it is "F". CRUD buttons
        /// follow the same PageAccess rules, and Activate, Copy and Change are disabled only when
        /// both ALLOW_EDIT and ALLOW_ADD are "F".
        /// </summary>
        private void UserAccessFirstEmpNo()
        {

            if (Session["EPayrollToken"] != null)
            {
                EPayrollToken userSession = (EPayrollToken)Session["EPayrollToken"];
                DataTable dt = new DataTable();

                dt = userSession.DtUserAccess;
                DataView Dv = new DataView(dt);
                string node_id = string.Empty;
                string allow_view = string.Empty;

                Dv.RowFilter = "PARENT_ID = '1005010'";
                if (Dv != null && Dv.Count > 0)
                {
                    for (int i = 0; i < Dv.Count; i++)
                    {
                        node_id = Dv[i]["NODE_ID"].ToString();
                        allow_view = Dv[i]["ALLOW_VIEW"].ToString();
                        if (node_id == "200010" && allow_view == "T")
                        {
                            linkEms.Visible = true;
                        }
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            linkCareer.Visible = false;
                            if (node_id == "200011" && allow_view == "T")
                            {
                                linkCareerLORREVEX.Visible = true;
                            }
                        }
                        else
                        {
                            linkCareerLORREVEX.Visible = false;
                            if (node_id == "200011" && allow_view == "T")
                            {
                                linkCareer.Visible = true;
                            }
                        }

                        if (node_id == "200012" && allow_view == "T")
                        {
                            linkBank.Visible = true;
                        }
                        if (node_id == "200013" && allow_view == "T")
                        {
                            linkEmployment.Visible = true;
                        }
                        if (node_id == "200014" && allow_view == "T")
                        {
                            linkAddress.Visible = true;
                            linkEmsNewaddress.Visible = true;
                        }

                        if (node_id == "200015" && allow_view == "T")
                        {
                            linkleavebenefit.Visible = true;
                        }
                        if (node_id == "200016" && allow_view == "T")
                        {
                            linkcalendar.Visible = true;
                        }
                        if (node_id == "200017" && allow_view == "T")
                        {
                            linkMisc.Visible = true;
                        }
                        if (node_id == "200018" && allow_view == "T")
                        {
                            linkfreefield.Visible = true;
                        }
                        if (node_id == "200019" && allow_view == "T")
                        {
                            linkexitrecord.Visible = true;
                        }
                        // The worker-quarter-transfer link additionally needs the one
                        // Customize_Company value tested in Page_Load.
                        if (node_id == "200021" && allow_view == "T" && EPayrollSession.Customize_Company == "OES")
                        {
                            linkworkerquartertransfer.Visible = true;
                        }

                    }
                }

                if (PageAccess != string.Empty)
                {
                    btnNew.Visible = false;
                    btnSave.Visible = false;
                    btnDelete.Visible = false;
                    btnCancel.Visible = false;
                    if (Session["add_new_ems"] == null)
                        Session["add_new_ems"] = string.Empty;

                    Dv.RowFilter = "NODE_ID = '" + PageAccess + "'";
                    if (Dv != null && Dv.Count > 0)
                    {
                        if (Dv[0]["ALLOW_ADD"].ToString() == "T")
                        {
                            btnNew.Visible = true;
                            btnSave.Visible = true;
                            btnCancel.Visible = true;
                        }

                        if (Dv[0]["ALLOW_EDIT"].ToString() == "T")
                        {
                            btnSave.Visible = true;
                            btnCancel.Visible = true;
                        }
                        else
                        {
                            if (Session["add_new_ems"].ToString().Trim() != string.Empty)
                            {
                                if (Session["add_new_ems"].ToString() != txtEmpID_Master.Text || PageAccess == "200010") //for Employee, need save when new record
                                    btnSave.Visible = false;
                            }
                            else
                                btnSave.Visible = false;
                        }

                        if (Dv[0]["ALLOW_DELETE"].ToString() == "T")
                        {
                            btnDelete.Visible = true;
                            if (PageAccess == "200019")
                            {
                                btnDelete.Enabled = true;
                            }
                            btnCancel.Visible = true;
                        }
                    }
                }


                //********* Handling for Activate New Employee (StartEmp) *********



                Dv.RowFilter = "NODE_ID = '60010'";
                if (Dv != null && Dv.Count > 0)
                {


                    // Unlike UserAccess, which looks at ALLOW_EDIT alone, both edit and add rights
                    // must be "F" before Activate is disabled.
                    if (Dv[0]["ALLOW_EDIT"].ToString() == "F" && Dv[0]["ALLOW_ADD"].ToString() == "F")
                    {
                        btnActivateRegin.CssClass = "activateEmpBW";
                        btnActivateRegin.Enabled = false;
                        btnActivateRegin.Dispose(); //dispose this since change permisssion to cannot use.
                    }
                }

                //********* Handling for Copy Function (StartEmp) *********



                Dv.RowFilter = "NODE_ID = '60020'";
                if (Dv != null && Dv.Count > 0)
                {


                    if (Dv[0]["ALLOW_EDIT"].ToString() == "F" && Dv[0]["ALLOW_ADD"].ToString() == "F")
                    {
                        btnCopyFunction.Attributes.Add("class", "copyFunctionDisable");
                        btnCopyFunction.Disabled = true;
                        btnCopyFunction.Attributes.Add("onclick", "");

                        btnCopyFunction.Dispose(); //dispose this since change permisssion to cannot use.
                    }
                }




                //***************************************************
                //********* Handling for Change ID (StartEmp) *********
                //***************************************************

                Dv.RowFilter = "NODE_ID = '60030'";
                if (Dv != null && Dv.Count > 0)
                {


                    if (Dv[0]["ALLOW_EDIT"].ToString() == "F" && Dv[0]["ALLOW_ADD"].ToString() == "F")
                    {
                        btnChange.CssClass = "ChangeIDBW";
                        btnChange.Enabled = false;
                        btnChange.Dispose(); //dispose this since change permisssion to cannot use.
                    }
                }

            }
        }


        protected void btnActivateRegin_Click(object sender, EventArgs e) 
        {
            // Sends the user to the activation page with an isResignEmp parameter whose value is
            // the URL-encoded literal text.
            Response.Redirect("../PayrollSetup/ActivateEmployee.aspx?isResignEmp=" + System.Web.HttpContext.Current.Server.UrlEncode("isResignEmp"));
        }

    }
}
