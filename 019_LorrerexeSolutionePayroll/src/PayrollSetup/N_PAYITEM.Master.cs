/*
 * Frames payroll-setup content pages around one current employee and keeps the employee selector,
 * navigation buttons, side links and header labels in step with that employee. The session flag
 * ShowDropdownList picks the selector: "F" uses ID/name text boxes backed by a list cached in
 * session under "employeedata_session", and any other value uses a dropdown filled by
 * EmployeeDropdownBind. When IsLargeEmpCount is "1", that cached list holds only the one record
 * fetched from the service, and each move asks the service for the next record. Page_Init reads or
 * creates the anti-forgery cookie, hooks master_Page_PreLoad to check it, and binds the first
 * employee; Page_Load then resets buttons and ends with UserAccess so the permission rules have
 * the last word. New, Save, Cancel and Delete clicks are passed to content pages through public
 * events, and SetBackGroundColorForEmpSelectionByDate refreshes the serial number, pay group, row
 * colour, move buttons and head count for a chosen employee.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using CustomDropDown;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.EmployeeService;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class N_PAYITEM : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Backing field for bNoRecordFound; HasEmployee sets it together with the
        /// "recordfound_session" entry.
        /// </summary>
        private bool m_NoRecordFound;
        private AccessToken accesstoken;
        /// <summary>
        /// Zero-based index of the last employee. MoveButtonDisable uses it as the last position,
        /// and GetUserInfo receives Count + 1 as the head count, so 10 employees give Count 9 and a
        /// label of 10.
        /// </summary>
        private int Count = 0;
        /// <summary>
        /// Used both as the view-state key and as the cookie name, so the two copies of the token
        /// can be compared on postback.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        /// <summary>
        /// Taken from the request cookie in Page_Init, or a new 32-digit GUID when the cookie is
        /// absent or does not parse; master_Page_PreLoad compares it with view state and then
        /// replaces it.
        /// </summary>
        private string _antiXsrfTokenValue;
        /// <summary>
        /// Node id that UserAccess filters the access table by; left empty, the
        /// New/Save/Delete/Cancel buttons keep the visibility Page_Load gave them.
        /// </summary>
        private string _PageAccess = "";

        /// <summary>
        /// Lazily loads the cached list through GetEmployeeForAutoComplete when the session entry
        /// is empty. That loader fills the session only in text-box mode and only when the service
        /// returns rows, so in dropdown mode before EmployeeDropdownBind, or with no employees,
        /// this still returns null.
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
        /// Total head count kept in session: in large mode GetEmployeeForAutoComplete stores the
        /// service's TotalCount, and in dropdown mode SetBackGroundColorForEmpSelectionByDate
        /// stores the item count; 0 until either has run.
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

        private string link
        {
            get { if (Request.QueryString["link"] != null) return Request.QueryString["link"]; else return string.Empty; }
        }
        /// <summary>
        /// Query-string value read by UserAccess to show a single side link when the N_EMS app
        /// setting is "1"; empty when the parameter is absent.
        /// </summary>
        private string IconNodeId
        {
            get { if (Request.QueryString["IconNodeId"] != null) return Request.QueryString["IconNodeId"]; else return string.Empty; }
        }
        /// <summary>
        /// Reads and writes the same session entry as AutoCompleteObj, cast to DataTable instead of
        /// the employee list type.
        /// </summary>
        public DataTable dtEmployeeDropdownSession
        {
            get
            {
                if (HttpContext.Current.Session["employeedata_session"] != null)
                    return (DataTable)HttpContext.Current.Session["employeedata_session"];
                else
                    return null;

            }
            set
            {
                HttpContext.Current.Session["employeedata_session"] = value;
            }
        }

        /// <summary>
        /// Content pages subscribe to these four events; each button handler below raises its event
        /// and makes its own UI changes only when a handler is attached, while SetDirtyOff runs
        /// either way.
        /// </summary>
        public event EventHandler MasterNewButton_Click;
        public event EventHandler MasterSaveButton_Click;
        public event EventHandler MasterDeleteButton_Click;
        public event EventHandler MasterCancel_Click;

        public bool bNoRecordFound
        {
            get { return m_NoRecordFound; }
            set { m_NoRecordFound = value; }
        }

        /// <summary>
        /// Current employee number, read from the ID text box in text-box mode ("F") and from the
        /// dropdown's selected value otherwise; the setter writes to the same control the getter
        /// reads.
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
        /// In dropdown mode the name is part of the item text, so the getter returns an empty
        /// string there; the setter writes the name text box in both modes.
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
            { txtEmployeeSearchName.Text = value; }
        }

        /// <summary>
        /// This and the following control properties hand the master's controls to content pages; a
        /// setter replaces the field reference only and does not move the rendered control.
        /// </summary>
        public ePayrollDropDown ddlEmp_Master
        {
            get
            {
                return ddlEmployeeID;
            }
            set
            {
                ddlEmployeeID = value;
            }
        }

        public HiddenField hidPage_Master
        {
            get
            {
                return hidPage;
            }
            set
            {
                hidPage = value;
            }
        }


        public TextBox txtEmpID_Master
        {
            get
            {
                return txtEmployeeIDSearch;
            }
            set
            {
                txtEmployeeIDSearch = value;
            }
        }

        public TextBox txtEmpName_Master
        {
            get
            {
                return txtEmployeeSearchName;
            }
            set
            {
                txtEmployeeSearchName = value;
            }
        }

        public Label lblPayGroup_Master
        {
            get
            {
                return lblEmpPayGroup;
            }
            set
            {
                lblEmpPayGroup = value;
            }
        }

        public Label lblTotalHeadCount_Master
        {
            get
            {
                return lblTotalHeadCount;
            }
            set
            {
                lblTotalHeadCount = value;
            }
        }

        public Button btnEmpSearch_Master
        {
            get
            {
                return btnEmpPopupSearch;
            }
            set
            {
                btnEmpPopupSearch = value;
            }
        }


        public TextBox txtSrNo_Master
        {
            get
            {
                return txtsrno;
            }
            set
            {
                txtsrno = value;
            }
        }

        /// <summary>
        /// Set by a content page before Page_Load runs UserAccess, which turns it into a NODE_ID
        /// row filter.
        /// </summary>
        public string PageAccess
        {
            get { return _PageAccess; }
            set { _PageAccess = value; }
        }

        /// <summary>
        /// Set to true by Paginate; the master is created anew for each request, so it starts false
        /// on every request.
        /// </summary>
        public bool IsPagingClick = false;

        /// <summary>
        /// Runs on the page's PreLoad event, after view state is restored and after Page_Init has
        /// set _antiXsrfTokenValue from the cookie. On the first request it stores the token; on a
        /// postback the token rendered into view state last time must equal the cookie's token, or
        /// the request stops with an exception.
        /// </summary>
        void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //set Anti-XSRF token
                ViewState[AntiXsrfTokenKey] = this._antiXsrfTokenValue;
            }
            else //validate
            {
                // A mismatch means the posted view state and the cookie came from different
                // renderings, for example a cookie replaced by a later request in another tab.
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
                {
                    throw new Exception("Validation of Anti-XSRF token failed.");
                }
            }
            // The token is replaced on every request, so the view state written here and the
            // cookie below must both come back on the next postback for the check above to pass.
            _antiXsrfTokenValue = System.Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            // HttpOnly keeps the cookie out of reach of page script; only the server compares it.
            HttpCookie AntiXsrfCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };

            Response.Cookies.Set(AntiXsrfCookie);
        }

        /// <summary>
        /// Runs on every request. Visibility and enabled state are reset first, then narrowed by
        /// country, company and query-string rules, and UserAccess runs last so its permission
        /// checks override the defaults set here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // These three buttons and both statutory links start hidden on every request; only the
            // statutory link for the session country is shown again below.
            btnActivateRegin.Visible = false;
            btnCopyFunction.Visible = false;
            btnChange.Visible = false;
            linkstatutoryMy.Visible = false;
            linkstatutory.Visible = false;
            if (EPayrollSession.Country == "MALAYSIA")
                linkstatutoryMy.Visible = true;
            else
                linkstatutory.Visible = true;
            // Copies the selector mode into a hidden field so the rendered page carries the same
            // "F" or other value the server uses.
            hidFlagShowDropdown.Value = EPayrollSession.ShowDropdownList;
            btnCopyFunction.Disabled = true;
            btnCopyFunction.Attributes.Add("class", "copyFunctionDisable");
            btnActivateRegin.CssClass = "activateEmp";
            btnActivateRegin.Enabled = true;
            btnChange.Enabled = true;
            btnChange.CssClass = "ChangeID";

            // For one customized company value, Change and Activate stay hidden; UserAccess only
            // changes their Enabled and CssClass, so this holds for the whole request.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                btnChange.Visible = false;
                btnActivateRegin.Visible = false;
            }

            // Only on the first request: hidFlag starts at "F", and the dropdown or the text boxes
            // are shown according to the session mode.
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

            // An approval_emp_no query value selects that employee and sets hidFlag to "T"; in
            // large mode SetBackGroundColorForEmpSelectionByDate then fetches that employee from
            // the service again.
            if (Request.QueryString["approval_emp_no"] != null && Request.QueryString["approval_emp_no"].ToString().Trim() != "")
            {
                this.EMPNO = Request.QueryString["approval_emp_no"].ToString().Trim();
                hidFlag.Value = "T";
            }

            if (EPayrollSession.Customize_Company != "TPL")
                linkthrifAndLoan.Visible = false;


            // Saved on every load so the next first-time visit's Page_Init can preselect the same
            // employee in the dropdown or the text boxes.
            EPayrollSession.SelectedEmpNo = this.EMPNO;

            // Creates a data-change page object from the imported library with change checking on
            // and with the ids of the master's action and selector controls listed as exempt from
            // its prompt.
            EWSoftware.Web.BasePageEWS objCommonpage = new EWSoftware.Web.BasePageEWS();
            objCommonpage.CheckForDataChanges = true;
            objCommonpage.BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange", "txtEmployeeIDSearch", "ddlEmployeeID", "ddlEmployeeName" };

            string str_Param = string.Empty;
            if (Request.QueryString["CodeType"] != null)
            {
                str_Param = Request.QueryString["CodeType"];
            }

            // A CodeType of "11" or no CodeType leaves the side links as they are; any other value
            // collapses them to the first link.
            if (str_Param == "11" || str_Param == string.Empty)
            {

            }
            else
            {
                ShowFirstMenuOnly();
            }

            // A false "recordfound_session" (set by HasEmployee) collapses the side links once;
            // the entry is cleared afterwards so later requests keep the full menu.
            if (this.Session["recordfound_session"] != null)
            {
                if (!(bool)this.Session["recordfound_session"])
                {
                    ShowFirstMenuOnly();
                    this.Session["recordfound_session"] = null;
                }
            }
            str_Param = null;
            UserAccess();
        }

        /// <summary>
        /// Registers a startup script that sets the BP_bIsDirty element to 'false' in the browser
        /// after a server action. The fixed key "setdirtyoff" means repeated calls in one request
        /// register the script only once.
        /// </summary>
        public void SetDirtyOff()
        {
            string s = "";
            s = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            s += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", s, true);
        }

        /// <summary>
        /// Runs before PreLoad, which is why the token is fixed here and master_Page_PreLoad is
        /// attached here. On the first request it also clears the cached employee list and binds
        /// either the dropdown or the first employee for the text boxes.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            // The code below helps to protect against XSRF attacks
            HttpCookie requestCookie = Request.Cookies[AntiXsrfTokenKey];
            Guid requestCookieGuidValue;
            // Guid.TryParse accepts the 32-digit "N" format written below, so a cookie from an
            // earlier request is reused; a missing or malformed one is replaced.
            if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
            {
                //Set the Anti-XSRF token
                _antiXsrfTokenValue = requestCookie.Value;
            }
            else
            {
                //Generate a new Anti-XSRF token and save to the cookie
                _antiXsrfTokenValue = System.Guid.NewGuid().ToString("N");

                HttpCookie AntiXsrfCookie = new HttpCookie(AntiXsrfTokenKey)
                {
                    HttpOnly = true,
                    Value = _antiXsrfTokenValue
                };

                Response.Cookies.Set(AntiXsrfCookie);
            }

            Page.PreLoad += new EventHandler(master_Page_PreLoad);

            if (!IsPostBack)
            {
                // Clearing the cache makes the AutoCompleteObj getter and EmployeeDropdownBind
                // load a fresh list for this visit.
                HttpContext.Current.Session["employeedata_session"] = null;

                if (EPayrollSession.ShowDropdownList != "F")
                {
                    EmployeeDropdownBind();
                    lblHeaderEmpId.Text = "Employee ID / Name";
                    lblHeaderName.Visible = false;
                    // Reselects the employee saved by Page_Load on an earlier request and records
                    // it as "empIDSelected".
                    if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
                    {
                        ddlEmployeeID.SelectedValue = EPayrollSession.SelectedEmpNo;
                        this.Session["empIDSelected"] = this.ddlEmployeeID.SelectedValue;
                    }

                }
                else
                {
                    FirstEmployeeBindNew();
                }
            }
            // In large mode the ID text box cannot be typed into, so the employee changes only
            // through code such as the move buttons or an approval link.
            if (EPayrollSession.IsLargeEmpCount == "1")
            {
                txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
            }

        }

        /// <summary>
        /// When a content page listens, employee selection and navigation are locked and
        /// Save/Cancel enabled before the event is raised. The "AddNew" command argument marks add
        /// mode, which FirstEmployeeBindNew checks before clearing the screen.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            if (MasterNewButton_Click != null)
            {
                DisableAndEnable(false, "addnew");
                MasterNewButton_Click(this, EventArgs.Empty);
                btnNew.CommandArgument = "AddNew";
                btnSave.Visible = true;
            }
            SetDirtyOff();
        }

        /// <summary>
        /// After the content page saves, DisableAndEnable(true, "") unlocks the employee controls
        /// and re-enables New and Delete.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (MasterSaveButton_Click != null)
            {
                MasterSaveButton_Click(this, EventArgs.Empty);
                DisableAndEnable(true, "");
            }
            SetDirtyOff();
        }

        /// <summary>
        /// Clearing the command argument ends add mode for FirstEmployeeBindNew's check.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {

            if (MasterCancel_Click != null)
            {
                MasterCancel_Click(this, EventArgs.Empty);
                btnNew.CommandArgument = "";
            }
            SetDirtyOff();
        }

        /// <summary>
        /// The confirmation button, not btnDelete, raises the delete event, and it also ends add
        /// mode.
        /// </summary>
        protected void btnConfirmSubmit_Click(object sender, EventArgs e)
        {

            if (MasterDeleteButton_Click != null)
            {
                MasterDeleteButton_Click(this, EventArgs.Empty);
                btnNew.CommandArgument = "";
            }
            SetDirtyOff();
        }

        /// <summary>
        /// Built from session values on each call, so it reflects the current server, company, user
        /// and encryption flag.
        /// </summary>
        protected AccessToken GetAccessToken()
        {
            AccessToken obj = new AccessToken();
            obj.SqlServer = EPayrollSession.SqlServerName;
            obj.CompanyKey = LoginSession.Company;
            obj.User.UserID = EPayrollSession.Empno;
            obj.IsEncrypt = EPayrollSession.IsEncrypt;
            return obj;
        }

        /// <summary>
        /// Same four values as GetAccessToken, put in the AccessTokenDB type that the search and
        /// navigation service calls take.
        /// </summary>
        protected AccessTokenDB GetAccessTokenDB()
        {
            AccessTokenDB obj = new AccessTokenDB();
            obj.SqlServer = EPayrollSession.SqlServerName;
            obj.CompanyKey = LoginSession.Company;
            obj.User = EPayrollSession.Empno;
            obj.IsEncrypt = EPayrollSession.IsEncrypt;
            return obj;
        }

        /// <summary>
        /// txtsrno first gets the employee number, but SetBackGroundColorForEmpSelectionByDate
        /// replaces it with the selected index, because empID is non-empty and dropdown mode is on.
        /// </summary>
        protected void ddlEmployeeID_OnChanged(object sender, EventArgs e)
        {
            txtsrno.Text = ddlEmployeeID.SelectedValue;
            this.Session["empIDSelected"] = this.ddlEmployeeID.SelectedValue;

            // "T" tells SetBackGroundColorForEmpSelectionByDate that a new selection was made; the
            // large-mode branch uses it to fetch again.
            hidFlag.Value = "T";
            SetBackGroundColorForEmpSelectionByDate(ddlEmployeeID.SelectedValue);
            SetDirtyOff();
        }
        /// <summary>
        /// Changes an employee number from input_oldempno to input_newempno for the login period
        /// and cycle. Service result 2 means duplicate and returns before ViewState and
        /// SetDirtyOff; 1 shows an error; 0 reloads the list with the new number and reports
        /// success.
        /// </summary>
        protected void btnChangeOk_Click(object sender, EventArgs e)
        {
            if (input_newempno.Value == string.Empty)
            {
                MsgBox.MsgPrompt(this.Page, "Required New Employee No!");
            }
            else
            {
                try
                {
                    accesstoken = GetAccessToken();
                    EmployeeBALClient objBALcode = new EmployeeBALClient();
                    Employee objBO = new Employee();
                    objBO.No = input_newempno.Value;
                    objBO.OldNo = input_oldempno.Value;
                    objBO.Period.Value = LoginSession.Period;
                    objBO.Cycle.Code = LoginSession.Cycle;
                    int iResult = objBALcode.ChangeEmployeeID(objBO, accesstoken);
                    if (iResult == 2)
                    {
                        MsgBox.MsgPrompt(this.Page, "Duplicate Employee ID.");
                        return;
                    }
                    if (iResult == 1)
                    {
                        MsgBox.ErrPrompt(this.Page, "Error");
                    }
                    if (iResult == 0)
                    {
                        // "CANCEL" is passed rather than "SAVE" so ReLoadEmployee reloads the list
                        // without adding one to the head count, since no employee was added.
                        ReLoadEmployee("CANCEL", input_newempno.Value, txtEmployeeSearchName.Text);//change employeeid
                        MsgBox.MsgPrompt(this.Page, "Success");
                    }
                    // Runs for every result except 2, including the error result 1.
                    ViewState["oldempno"] = input_oldempno.Value;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                SetDirtyOff();
            }
        }

        /// <summary>
        /// true shows only the dropdown; false hides it and shows the ID and name text boxes.
        /// </summary>
        protected void ShowHideControl(bool b)
        {
            ddlEmployeeID.Visible = b;
            txtEmployeeIDSearch.Visible = !b;
            txtEmployeeSearchName.Visible = !b;
        }

        /// <summary>
        /// Disables all four move buttons and gives them their greyed "Bw" styles; used while a new
        /// record is being added.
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
        /// With "addnew", b = false locks selection, navigation, New, Delete, Change and Activate
        /// and enables Cancel and Save, the opposite of b. With "" only New and Delete follow b;
        /// other names change only the three employee controls. submit_name must not be null
        /// because ToLower is called on it.
        /// </summary>
        public void DisableAndEnable(bool b, string submit_name)
        {
            //EMPLOYEE
            txtEmployeeIDSearch.Enabled = b;
            txtEmployeeSearchName.Enabled = b;
            btnEmpPopupSearch.Enabled = b;

            if (submit_name.ToLower() == "addnew")
            {
                DisableAndEnableMoveButton();
                btnNew.Enabled = b;
                btnDelete.Enabled = b;
                btnChange.Enabled = b;
                btnCancel.Enabled = (!b);
                btnSave.Enabled = (!b);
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
        /// In text-box mode i is ignored and both boxes are coloured; in dropdown mode i must be a
        /// valid item index, and the item, the whole control and the cell tdEmpId are coloured.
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
                // Color.FromName takes the same CSS-style name, such as "lightgreen" or "pink",
                // that the style attributes use.
                ddlEmployeeID.BackColor = System.Drawing.Color.FromName(color);
                tdEmpId.Attributes.Add("style", "background-color:" + color);
            }
        }

        /// <summary>
        /// Restores a white background. In dropdown mode it only acts when items exist, and i must
        /// then be a valid index; the cell's background is set to empty.
        /// </summary>
        void ResetBG(int i)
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
        }

        /// <summary>
        /// Refreshes everything tied to the chosen employee in five steps: work out Count, work out
        /// the serial number in txtsrno (filling the boxes when empID is empty), set the pay group,
        /// colour by hire or termination date, then set the move buttons and head count. An empty
        /// empID means "pick the neighbour", used after a delete.
        /// </summary>
        public void SetBackGroundColorForEmpSelectionByDate(string empID)
        {
            // Starts as an empty object rather than null, so the colouring step below still runs
            // with default field values when no lookup replaces it.
            EmployeeAutoComplete objDetail = new EmployeeAutoComplete();

            if (EPayrollSession.ShowDropdownList != "F")
            {
                // With an empty dropdown, nothing is refreshed and the labels keep their previous
                // values.
                if (ddlEmployeeID.Items.Count == 0) return;
                if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
                    objDetail = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);

                // The last index and the head count come from the item count, so 25 items give
                // Count 24 and a stored head count of 25.
                Count = (int)ddlEmployeeID.Items.Count - 1;
                HttpContext.Current.Session["head-count-lorrevex"] = (int)ddlEmployeeID.Items.Count;


            }
            else
            {
                // In large mode a new selection or an empty empID fetches again. With an empty
                // empID the fetch is anchored on the previous employee number that the last
                // service fetch stored in session.
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    if ((hidFlag.Value == "T") || (empID == string.Empty))
                    {
                        if (empID == string.Empty) EPayrollSession.SelectedEmpNo = HttpContext.Current.Session["selected_previous_empNO"].ToString();
                        GetEmployeeForAutoComplete();
                        if (AutoCompleteObj.Count > 0) Count = AutoCompleteObj.Count - 1;
                        hidFlag.Value = "F";
                    }
                }

                // A missing list is loaded now. Otherwise, in normal mode, Count is the list size
                // minus one; in large mode the list holds only one record, so Count is set from
                // the total head count below.
                if (AutoCompleteObj == null || AutoCompleteObj.Count == 0)
                {
                    GetEmployeeForAutoComplete();
                    if (AutoCompleteObj.Count > 0)
                        Count = AutoCompleteObj.Count - 1;
                }
                else
                {
                    if (EPayrollSession.IsLargeEmpCount != "1")
                    {
                        Count = AutoCompleteObj.Count - 1;
                    }
                }


            }

            // In large mode the single cached record carries no list size, so the total from the
            // service is used: a TotalCount of 500 gives Count 499.
            if (EPayrollSession.IsLargeEmpCount == "1")
            {
                //active employee
                Count = MyHaeadCount - 1;
            }
            #region "COMMENT-GetSrNo"
            // Text-box mode with no employee id: choose the serial of the record to show. After a
            // delete (vdelete true), large mode takes the serial the fetch stored; otherwise a
            // serial equal to the list size steps back one, so a 10-item list with txtsrno "10"
            // shows serial 9.
            if (empID == string.Empty)
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    if (this.ViewState["vdelete"] != null)
                    {
                        if ((bool)this.ViewState["vdelete"])
                        {
                            if (AutoCompleteObj == null || AutoCompleteObj.Count == 0) return;

                            if (EPayrollSession.IsLargeEmpCount == "1")
                            {
                                txtsrno.Text = HttpContext.Current.Session["selected_srno"].ToString();
                            }
                            else
                                if (AutoCompleteObj.Count == Convert.ToInt32(txtsrno.Text))
                                txtsrno.Text = (Convert.ToInt32(txtsrno.Text) - 1).ToString();
                        }
                    }

                    else
                    {
                        // Without a delete flag, being at the last serial (list of 10, serial 9)
                        // steps back to 8, serial 0 moves to 1, and any other serial steps back
                        // one; SRNO values are zero-based positions.
                        if (AutoCompleteObj.Count == (Convert.ToInt32(txtsrno.Text) + 1))
                            txtsrno.Text = (Convert.ToInt32(txtsrno.Text) - 1).ToString();
                        else
                        {
                            if (txtsrno.Text == "0")
                                txtsrno.Text = "1";
                            else
                                txtsrno.Text = (Convert.ToInt32(txtsrno.Text) - 1).ToString();
                        }
                    }

                    objDetail = AutoCompleteObj.SingleOrDefault(x => x.SRNO == Convert.ToInt64(txtsrno.Text));

                    txtEmployeeIDSearch.Text = objDetail.EMP_NO;
                    txtEmployeeSearchName.Text = objDetail.EMP_NAME;
                    empID = objDetail.EMP_NO;
                }

            }
            else
            {
                // With an employee id, text-box mode takes the serial from the matching record (in
                // large mode the single cached record), or "0" when none matches; dropdown mode
                // uses the selected index.
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    if (EPayrollSession.IsLargeEmpCount == "1")
                    {
                        objDetail = AutoCompleteObj[0];
                    }
                    if (EPayrollSession.IsLargeEmpCount == "1")
                        objDetail = AutoCompleteObj[0];
                    else
                        objDetail = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);

                    if (objDetail != null)
                        txtsrno.Text = objDetail.SRNO.ToString();
                    else
                        txtsrno.Text = "0";
                }
                else
                {
                    if (ddlEmp_Master.Items.Count > 0)
                        txtsrno.Text = ddlEmp_Master.SelectedIndex.ToString();
                    else
                        txtsrno.Text = "0";
                }
            }
            #endregion
            // Refreshes the name box from the record at the current serial, so the name always
            // follows txtsrno in text-box mode.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                if (txtsrno.Text != string.Empty)
                {
                    objDetail = AutoCompleteObj.SingleOrDefault(x => x.SRNO == Convert.ToInt64(txtsrno.Text));
                    txtEmployeeSearchName.Text = objDetail.EMP_NAME;
                }
            }
            // Text-box mode finds the pay group by employee number; "STD" is shown when no record
            // matches.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                objDetail = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);
                if (objDetail != null)
                {
                    lblEmpPayGroup.Text = objDetail.PAY_GROUP;
                }
                else
                {
                    lblEmpPayGroup.Text = "STD";
                }
                // On the first request an empty serial becomes "0" so the move-button step has a
                // number to work with.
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
                // Dropdown mode finds the record by SRNO equal to the selected index. That picks
                // the right employee only when each record's SRNO equals its position in the list,
                // which is the order EmployeeDropdownBind adds items in.
                objDetail = AutoCompleteObj.SingleOrDefault(x => x.SRNO == Convert.ToInt64(txtsrno.Text));
                if (objDetail != null)
                {
                    lblEmpPayGroup.Text = objDetail.PAY_GROUP;
                }
                else
                {
                    lblEmpPayGroup.Text = "STD";
                }
                if (!IsPostBack)
                {
                    if (txtsrno.Text == string.Empty)
                    {
                        txtsrno.Text = "0";
                    }
                }
            }

            string tstatus = string.Empty;
            string tdate = string.Empty;
            string hdate = string.Empty;
            string period_str = string.Empty;
            string light_green = "lightgreen";
            string light_pink = "pink";
            string result = "";
            int flag = -1;
            // Month followed by year, compared with the hire date written the same way: a hire in
            // month 7 becomes "07" plus the four-digit year, so the two match only when
            // LoginSession.Month is also two-digit.
            period_str = LoginSession.Month + LoginSession.Year;

            if (objDetail != null)
            {
                tstatus = objDetail.TERMINATION_STATUS;
                tdate = objDetail.TERMINATION_DATE.ToString();
                hdate = objDetail.HIRED_DATE.ToString();

                // i is the dropdown index of the current EMPNO when the mode is "T"; otherwise it
                // stays 0, which SetBackGroundColor ignores in text-box mode.
                int i = 0;
                if (EPayrollSession.ShowDropdownList == "T")
                {
                    if (((ddlEmployeeID.Items.Count) > 0))
                    {
                        i = ddlEmployeeID.Items.IndexOf(ddlEmployeeID.Items.FindByValue(EMPNO));
                    }
                }
                if (string.IsNullOrEmpty(hdate))
                {
                    ResetBG(i);
                }
                else
                    hdate = Convert.ToDateTime(hdate).Month.ToString().PadLeft(2, '0') + Convert.ToDateTime(hdate).Year.ToString();

                // Hired in the login period and not in status "TD" or "RE" gives light green and
                // result "HD"; flag keeps the index for the second colouring below.
                if ((period_str == hdate && tstatus != "TD" && tstatus != "RE"))
                {
                    SetBackGroundColor(i, light_green);
                    if (EPayrollSession.ShowDropdownList == "F")
                    {
                        result = "HD";
                        flag = 0;
                    }
                    else
                    {
                        if (ddlEmployeeID.Items[i].Value == EMPNO)
                        {
                            result = "HD";
                            flag = i;
                        }
                    }

                }
                else if (!string.IsNullOrEmpty(tdate))
                {
                    // The two placeholder short-date strings count as "no termination date". The
                    // match and the comparison below both depend on the server culture's
                    // short-date format.
                    if (Convert.ToDateTime(tdate).ToShortDateString() == "01/01/1900" || Convert.ToDateTime(tdate).ToShortDateString() == "01/01/0001")
                    {
                        ResetBG(i);
                    }
                    else
                        if (Convert.ToDateTime(Convert.ToDateTime(tdate).ToShortDateString()) <= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                    {
                        SetBackGroundColor(i, light_pink);
                        if (EPayrollSession.ShowDropdownList == "F")
                        {
                            result = "TD";
                            flag = 0;
                        }
                        else
                        {
                            if (ddlEmployeeID.Items[i].Value == EMPNO)
                            {
                                result = "TD";
                                flag = i;
                            }
                        }
                    }
                }
                else
                {
                    result = "";
                    ResetBG(i);
                    flag = i;
                }
            }
            /* [ START ] Following code is written to disabled next and last button */

            MoveButtonDisable(DataUtil.ConvertUtil.ConvertObjToInt(txtsrno.Text), Count);

            /* [ END ] Following code is written to disabled next and last button */
            if (result == "HD")
            {
                SetBackGroundColor(flag, light_green);
            }
            else if (result == "TD")
            {
                SetBackGroundColor(flag, light_pink);
            }
            else
            {
                ResetBG(0);
            }
            //Populate company,query selection and headcount
            GetUserInfo(Count + 1);

        }

        /// <summary>
        /// Moves to the first, previous, next or last employee according to the case-insensitive
        /// CommandArgument. Large text-box mode asks the service for the neighbour record; the
        /// other modes move within the dropdown or within the cached list by serial.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            IsPagingClick = true;
            this.Session["emp_full_name"] = null;
            if (EPayrollSession.IsLargeEmpCount == "1")
            {
                AccessTokenDB access = GetAccessTokenDB();
                EmployeeBALClient emp = new EmployeeBALClient();
                // Searches cover the login year: the start is January 1, and the end is December 1
                // plus one month minus one day, the last day of December.
                EmployeeSearchParam searchParam = new EmployeeSearchParam() { Year = LoginSession.Year, XQuery = EPayrollSession.XQuery, UQuery = EMSGlobal.UserQuery() };
                searchParam.StartDate = new DateTime(int.Parse(searchParam.Year), int.Parse("01"), 1);
                searchParam.EndDate = new DateTime(int.Parse(searchParam.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);



                // Dropdown navigation in large mode works on the loaded items; txtsrno mirrors the
                // new index and "empIDSelected" the new value.
                if (EPayrollSession.ShowDropdownList == "T")
                {
                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        case "first": ddlEmployeeID.SelectedIndex = 0;
                            break;
                        case "prev": if (ddlEmployeeID.Items.Count > 0) ddlEmployeeID.SelectedIndex = ddlEmployeeID.SelectedIndex - 1;
                            break;
                        case "next": if (ddlEmployeeID.SelectedIndex < ddlEmployeeID.Items.Count) ddlEmployeeID.SelectedIndex = ddlEmployeeID.SelectedIndex + 1;
                            break;
                        case "last": ddlEmployeeID.SelectedIndex = ddlEmployeeID.Items.Count - 1;
                            break;
                    }
                    txtsrno.Text = ddlEmployeeID.SelectedIndex.ToString();
                    this.Session["empIDSelected"] = this.ddlEmployeeID.SelectedValue;
                }
                else
                {
                    searchParam.EmpNo = txtEmployeeIDSearch.Text;

                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        // The service takes one-letter directions: F first, P previous, N next, L
                        // last, relative to searchParam.EmpNo.
                        case "first": searchParam.NevigateDirection = "F";
                            break;
                        case "prev": searchParam.NevigateDirection = "P";
                            break;
                        case "next": searchParam.NevigateDirection = "N";
                            break;
                        case "last": searchParam.NevigateDirection = "L";
                            break;
                    }

                    // The fetched record replaces the single cached entry, so AutoCompleteObj
                    // keeps holding exactly the current employee in large mode.
                    AutoCompleteObj[0] = emp.GetNextPreviousEmpNo(searchParam, access);



                    // A blank employee number from the service leaves the boxes and serial on the
                    // current employee.
                    if (AutoCompleteObj[0].EMP_NO.Trim() != string.Empty)
                    {
                        txtEmployeeIDSearch.Text = AutoCompleteObj[0].EMP_NO;
                        txtEmployeeSearchName.Text = AutoCompleteObj[0].EMP_NAME;
                        txtsrno.Text = AutoCompleteObj[0].SRNO.ToString();
                        // Stored so that SetBackGroundColorForEmpSelectionByDate can fetch again
                        // around this employee after a delete.
                        HttpContext.Current.Session["selected_previous_empNO"] = AutoCompleteObj[0].PreviousValue;
                    }

                }
            }
            else
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    if (AutoCompleteObj == null || AutoCompleteObj.Count == 0) return;
                    int max_count = AutoCompleteObj.Count;
                    // txtsrno holds the zero-based SRNO of the current record; with 10 records,
                    // "next" from 9 stays at 9 and "last" goes to 9.
                    long current_index = Convert.ToInt64(txtsrno.Text);

                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        case "first": current_index = 0;
                            break;
                        case "prev": if (max_count > 0) current_index = current_index - 1;
                            break;
                        case "next": if (current_index < max_count - 1) current_index = current_index + 1;
                            break;
                        case "last": current_index = max_count - 1;
                            break;
                    }

                    EmployeeAutoComplete obj_AutoComplete = new EmployeeAutoComplete();
                    // The new position is found by SRNO, so serials must run 0 to count-1 without
                    // gaps.
                    obj_AutoComplete = AutoCompleteObj.SingleOrDefault(x => x.SRNO == current_index);
                    txtEmployeeIDSearch.Text = obj_AutoComplete.EMP_NO;
                    txtEmployeeSearchName.Text = obj_AutoComplete.EMP_NAME;
                    txtsrno.Text = obj_AutoComplete.SRNO.ToString();

                }
                else
                {
                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        case "first": ddlEmployeeID.SelectedIndex = 0;
                            break;
                        case "prev": if (ddlEmployeeID.Items.Count > 0) ddlEmployeeID.SelectedIndex = ddlEmployeeID.SelectedIndex - 1;
                            break;
                        case "next": if (ddlEmployeeID.SelectedIndex < ddlEmployeeID.Items.Count) ddlEmployeeID.SelectedIndex = ddlEmployeeID.SelectedIndex + 1;
                            break;
                        case "last": ddlEmployeeID.SelectedIndex = ddlEmployeeID.Items.Count - 1;
                            break;
                    }
                    txtsrno.Text = ddlEmployeeID.SelectedIndex.ToString();
                    this.Session["empIDSelected"] = this.ddlEmployeeID.SelectedValue;
                }
            }
        }

        /// <summary>
        /// Enables or disables the move buttons by position and switches between normal and greyed
        /// "Bw" styles. With totalcount 9 and curindex 9 only First and Previous stay active; with
        /// curindex 0 only Next and Last do.
        /// </summary>
        public void MoveButtonDisable(int curindex, int totalcount)
        {

            /* [ START ] Following code is written to disabled next and last button */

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
        /// "SAVE" and "CANCEL" clear and reload the employee list and select NewEmpNo; "DELETE"
        /// clears the screen and cache; any other State, including different casing, does nothing.
        /// </summary>
        public void ReLoadEmployee(string State, string NewEmpNo, string NewEmpName)
        {

            if (State == "SAVE" || State == "CANCEL")
            {
                HttpContext.Current.Session["employeedata_session"] = null;

                if (EPayrollSession.ShowDropdownList == "F")
                {
                    txtEmployeeIDSearch.Text = NewEmpNo;
                    txtEmployeeSearchName.Text = NewEmpName;
                    EPayrollSession.SelectedEmpNo = NewEmpNo;
                    GetEmployeeForAutoComplete();
                    if (State == "SAVE")
                    {
                        // After a save the head-count label grows by one and the serial is set to
                        // it, so "10" becomes "11" and txtsrno shows 11.
                        lblTotalHeadCount.Text = (Convert.ToInt16(lblTotalHeadCount.Text) + 1).ToString();
                    }
                    txtsrno.Text = lblTotalHeadCount.Text;
                }
                else
                {
                    // Dropdown mode rebuilds the items and then selects the new employee number,
                    // which must be in the rebuilt list.
                    EmployeeDropdownBind();
                    ddlEmployeeID.SelectedValue = NewEmpNo;
                    ddlEmp_Master.SelectedValue = NewEmpNo;
                }
                DisableAndEnable(true, "");
            }

            // Hides all but the first side link, blanks the employee, sets the head count to 0 and
            // disables Delete, Cancel and Save until an employee is loaded again.
            if (State == "DELETE")
            {
                this.Session["session_count"] = null;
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
        /// Fetches employee numbers, names and serials as a DataSet for the session query, user
        /// query and login year.
        /// </summary>
        private DataSet LoadEmployeeData()
        {
            accesstoken = GetAccessToken();
            DataSet ds_employee_no_name = new DataSet();
            Period objbo_period = new Period();
            Query objbo_query = new Query();
            EmployeeBALClient objbalcode_emp = new EmployeeBALClient();
            objbo_period.Year = LoginSession.Year;
            objbo_query.XQuery = EPayrollSession.XQuery;
            objbo_query.UQuery = EMSGlobal.UserQuery();
            return objbalcode_emp.LoadEmployeeCodeAndNameSNRObyQueryandYear(objbo_query, objbo_period, accesstoken);
        }

        /// <summary>
        /// Loads the employee list, caches it in session and rebuilds the dropdown, then selects
        /// the last item. An empty result returns before the cache or the old items change.
        /// </summary>
        public void EmployeeDropdownBind()
        {
            AccessTokenDB access = GetAccessTokenStatic();
            EmployeeBALClient emp = new EmployeeBALClient();

            EmployeeSearchParam searchParam = new EmployeeSearchParam() { Year = LoginSession.Year, XQuery = EPayrollSession.XQuery, UQuery = EMSGlobal.UserQuery() };
            searchParam.StartDate = new DateTime(int.Parse(searchParam.Year), int.Parse("01"), 1);
            searchParam.EndDate = new DateTime(int.Parse(searchParam.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);

            List<EmployeeAutoComplete> obj_List_Employee = new List<EmployeeAutoComplete>();

            obj_List_Employee = emp.LoadEmployeeForAutoComplete(searchParam, access);

            if (obj_List_Employee.Count == 0) return;
            HttpContext.Current.Session["employeedata_session"] = obj_List_Employee;

            string str_emp = string.Empty;
            ddlEmployeeID.Items.Clear();
            for (int i = 0; i < obj_List_Employee.Count; i++)
            {
                // Display sequence "1" shows name [number], "2" shows the name only, and anything
                // else shows number [name]. For number "A1" and name "abc", "1" gives "ABC [A1]"
                // after upper-casing.
                if (EPayrollSession.EmployeeDisplaySequence == "1")
                    str_emp = obj_List_Employee[i].EMP_NAME.Trim() + " [" + obj_List_Employee[i].EMP_NO.Trim() + "]";
                else
                if (EPayrollSession.EmployeeDisplaySequence == "2")
                    str_emp = obj_List_Employee[i].EMP_NAME.Trim();
                else
                    str_emp = obj_List_Employee[i].EMP_NO.Trim() + " [" + obj_List_Employee[i].EMP_NAME.Trim() + "]";

                // The item value is always the trimmed employee number, which is what EMPNO and
                // the SRNO lookups compare against.
                string str_value = obj_List_Employee[i].EMP_NO.Trim();
                // Text is upper-cased unless IsNotAutoUpperCase is "1"; the value is never
                // upper-cased.
                if (EPayrollSession.IsNotAutoUpperCase != "1")
                { str_emp = str_emp.ToUpper(); }
                ddlEmployeeID.Items.Add(new ListItem(str_emp, str_value));

            }

            if (ddlEmployeeID.Items.Count > 0)
            {
                ddlEmployeeID.SelectedIndex = ddlEmployeeID.Items.Count - 1;
            }
        }

        /// <summary>
        /// Sets the pay group label from the service for the current EMPNO; the empid argument is
        /// not read.
        /// </summary>
        public void PayGroupUC(string empid)
        {

            accesstoken = GetAccessToken();
            EmployeeBALClient objBALCode = new EmployeeBALClient();
            try
            {
                Employee objBO = new Employee();
                objBO.No = EMPNO;
                this.lblEmpPayGroup.Text = objBALCode.LoadPayGroupByEmployee(objBO, accesstoken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objBALCode = null;
            }
        }

        /// <summary>
        /// Sets bNoRecordFound and "recordfound_session" from whether an employee is present: a
        /// non-empty ID box in text-box mode, or any dropdown item otherwise. Nothing changes when
        /// the master page's "cpEMS" control is not found.
        /// </summary>
        private void HasEmployee()
        {
            bool bHasRecord = false;
            ContentPlaceHolder objcontentPlaceHolder = (ContentPlaceHolder)Page.Master.FindControl("cpEMS");
            if (objcontentPlaceHolder != null)
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    if (txtEmployeeIDSearch.Text != string.Empty)
                        bHasRecord = true;
                }
                else
                {
                    if (ddlEmployeeID.Items.Count > 0)
                        bHasRecord = true;
                }
                if (bHasRecord)
                {
                    bNoRecordFound = false;
                    this.Session["recordfound_session"] = true;
                }
                else
                {
                    bNoRecordFound = true;
                    this.Session["recordfound_session"] = false;
                }
            }
        }

        /// <summary>
        /// Fills the header labels: company code or "NONE" when it is empty, query code or "All"
        /// when it is empty, and the head count passed in.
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
        /// Same values as GetAccessTokenDB, but static, so the static GetEmployeeForAutoComplete
        /// can build a token without an instance.
        /// </summary>
        protected static AccessTokenDB GetAccessTokenStatic()
        {
            AccessTokenDB obj = new AccessTokenDB();
            obj.SqlServer = EPayrollSession.SqlServerName;
            obj.CompanyKey = LoginSession.Company;
            obj.User = EPayrollSession.Empno;
            obj.IsEncrypt = EPayrollSession.IsEncrypt;
            return obj;
        }

        /// <summary>
        /// Works only in text-box mode; in any other mode it returns an empty string and leaves the
        /// session as it is. It fills the session list and returns one "number - name - serial"
        /// line per employee, such as "A1 - abc - 0".
        /// </summary>
        public static string GetEmployeeForAutoComplete()
        {
            string sEmpList = string.Empty;

            if (EPayrollSession.ShowDropdownList == "F")
            {
                string sResult = string.Empty;
                DataSet ds_emp = new DataSet();
                AccessTokenDB access = GetAccessTokenStatic();
                access.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
                EmployeeBALClient emp = new EmployeeBALClient();

                EmployeeSearchParam searchParam = new EmployeeSearchParam() { Year = LoginSession.Year, XQuery = EPayrollSession.XQuery, UQuery = EMSGlobal.UserQuery() };
                searchParam.StartDate = new DateTime(int.Parse(searchParam.Year), int.Parse("01"), 1);
                searchParam.EndDate = new DateTime(int.Parse(searchParam.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);

                List<EmployeeAutoComplete> obj_List_Employee = new List<EmployeeAutoComplete>();
                EmployeeAutoComplete objAutoComplete = new EmployeeAutoComplete();

                // Large mode fetches only one record: the one for SelectedEmpNo or, when none is
                // set, the last one (direction "L"). Its previous value and serial are stored for
                // later navigation after a delete.
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    searchParam.EmpNo = EPayrollSession.SelectedEmpNo == null ? string.Empty : EPayrollSession.SelectedEmpNo;
                    if (searchParam.EmpNo == string.Empty) searchParam.NevigateDirection = "L";

                    objAutoComplete = emp.GetNextPreviousEmpNo(searchParam, access);
                    obj_List_Employee.Add(objAutoComplete);
                    objAutoComplete = null;
                    HttpContext.Current.Session["selected_previous_empNO"] = obj_List_Employee[0].PreviousValue;
                    HttpContext.Current.Session["selected_srno"] = obj_List_Employee[0].SRNO;

                }
                else
                {
                    obj_List_Employee = emp.LoadEmployeeForAutoComplete(searchParam, access);
                }

                // No employees returns an empty string and keeps the old session list.
                if (obj_List_Employee.Count == 0) return "";
                HttpContext.Current.Session["employeedata_session"] = obj_List_Employee;
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    // The total count travels on the single fetched record, and MyHaeadCount reads
                    // it from this entry.
                    HttpContext.Current.Session["head-count-lorrevex"] = obj_List_Employee[0].TotalCount;
                }
                for (int i = 0; i < obj_List_Employee.Count; i++)
                {
                    sResult = Lorrerex.DataUtil.ConvertUtil.ConvertObjToStr(obj_List_Employee[i].EMP_NO + " - " + obj_List_Employee[i].EMP_NAME + " - " + obj_List_Employee[i].SRNO.ToString());

                    sEmpList = sEmpList + sResult + Environment.NewLine;
                }

                emp.Close();
                searchParam = null;
            }

            return sEmpList;
        }

        /// <summary>
        /// Binds the text-box selector on a first request. Large mode takes the single cached
        /// record and clears SelectedEmpNo; otherwise it takes the record whose SRNO is count-1,
        /// the last one. With no record it reports "Employee not found" and, unless in add mode,
        /// clears the screen.
        /// </summary>
        protected void FirstEmployeeBindNew()
        {
            EmployeeAutoComplete objMO_EmployeeAutoComplete = new EmployeeAutoComplete();

            if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
            {
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    EPayrollSession.SelectedEmpNo = "";
                    objMO_EmployeeAutoComplete = (EmployeeAutoComplete)AutoCompleteObj[0];
                }
                else
                {
                    // With 10 cached employees this looks for SRNO 9.
                    objMO_EmployeeAutoComplete = (EmployeeAutoComplete)AutoCompleteObj.SingleOrDefault(x => x.SRNO == AutoCompleteObj.Count - 1);
                }
            }
            else
            {
                objMO_EmployeeAutoComplete = null;
            }

            if (objMO_EmployeeAutoComplete == null)
            {
                MsgBox.MsgPrompt(this.Page, "Employee not found");
                this.Session["session_count"] = null;
                ShowFirstMenuOnly();
                // In add mode (btnNew's "AddNew" argument) the buttons and labels are left alone
                // so the new record can still be saved.
                if (btnNew.CommandArgument.ToLower() != "addnew")
                {
                    btnDelete.Enabled = false;
                    btnCancel.Enabled = false;
                    btnSave.Enabled = false;
                    HttpContext.Current.Session["employeedata_session"] = null;
                    lblCompany.Text = EPayrollSession.sCompanyCode;
                    lblQuerySelection.Text = EPayrollSession.QueryCode;
                    lblTotalHeadCount.Text = "0";
                }

            }
            else
            {
                txtEmployeeIDSearch.Text = objMO_EmployeeAutoComplete.EMP_NO;
                txtEmployeeSearchName.Text = objMO_EmployeeAutoComplete.EMP_NAME;
                txtsrno.Text = objMO_EmployeeAutoComplete.SRNO.ToString();

                // An employee remembered in session takes priority over the last record.
                // "session_count" keeps the count from the first visit and is reused as Count on
                // later ones.
                if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
                {
                    txtEmployeeIDSearch.Text = EPayrollSession.SelectedEmpNo;
                    txtEmployeeSearchName.Text = EPayrollSession.SelectedEmpName;

                    if (this.Session["session_count"] != null && this.Session["session_count"].ToString() != string.Empty)
                    {

                        Count = Convert.ToInt32(this.Session["session_count"]);
                        if (string.IsNullOrEmpty(EMPNO))
                        {
                            EMPNO = EPayrollSession.SelectedEmpNo;
                            EMPNAME = EPayrollSession.SelectedEmpName;
                        }
                    }
                    else
                    {
                        this.Session["session_count"] = AutoCompleteObj.Count.ToString();
                    }
                }
                else
                {
                    this.Session["session_count"] = AutoCompleteObj.Count.ToString();
                }

                if (!string.IsNullOrEmpty(EMPNO))
                {
                    txtEmployeeIDSearch.Text = EMPNO;
                    txtEmployeeSearchName.Text = EMPNAME;
                }
                // In large mode the session count is the service total, not the one-record list
                // size.
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    this.Session["session_count"] = MyHaeadCount;
                }

                this.Session["empIDSelected"] = txtEmployeeIDSearch.Text;
            }

        }

        /// <summary>
        /// Applies the user's access rows from the session token. Without a token nothing changes,
        /// so the defaults from Page_Load stand. Each RowFilter assignment replaces the previous
        /// one, so every check below reads a fresh subset.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] == null) return;
            DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
            DataView dv = new DataView(dt);

            // For a page node, the four action buttons are hidden and shown again by flag: add
            // shows New, Save and Cancel, edit shows Save and Cancel, delete shows Delete and
            // Cancel. Without edit rights Save is disabled even when add made it visible, and with
            // no matching row all four stay hidden.
            if (PageAccess != string.Empty)
            {
                #region
                btnNew.Visible = false;
                btnSave.Visible = false;
                btnDelete.Visible = false;
                btnCancel.Visible = false;

                dv.RowFilter = "NODE_ID = '" + PageAccess + "'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnNew.Visible = true;
                        btnSave.Visible = true;
                        btnCancel.Visible = true;
                    }
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        btnSave.Visible = true;
                        btnCancel.Visible = true;
                    }
                    else
                    {
                        btnSave.Enabled = false;
                    }
                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnDelete.Visible = true;
                        btnCancel.Visible = true;
                    }
                }
                #endregion
            }
            string s = string.Empty;
            if (ConfigurationManager.AppSettings["N_EMS"] != null && ConfigurationManager.AppSettings["N_EMS"].ToString() != "")
                s = ConfigurationManager.AppSettings["N_EMS"].ToString().Trim();
            // With an IconNodeId and N_EMS set to "1", every side link is hidden and only the one
            // matching the node id is switched.
            if (IconNodeId != string.Empty && s == "1")//menu reduced (right navigation for v3.0.0)
            {
                linkepayroll.Visible = false;
                if (EPayrollSession.Country == "MALAYSIA")
                    linkstatutoryMy.Visible = false;
                else
                    linkstatutory.Visible = false;
                linkempallowance.Visible = false;
                linkstoppayment.Visible = false;
                linkthrifAndLoan.Visible = false;

                if (IconNodeId == "300010")
                {
                    linkepayroll.Visible = true;
                }
                if (IconNodeId == "300011")
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                        linkstatutoryMy.Visible = true;
                    else
                        linkstatutory.Visible = true;
                }
                if (IconNodeId == "300012")
                {
                    linkempallowance.Visible = true;
                }
                if (IconNodeId == "300013")
                {
                    linkstoppayment.Visible = true;
                }
                if (IconNodeId == "300014")
                {
                    linkthrifAndLoan.Visible = false;
                }


            }
            else
            {
                // Otherwise each side link is hidden when its node under parent 3005020 has
                // ALLOW_VIEW 'F'; links without such a row keep the visibility Page_Load gave
                // them.
                s = "PARENT_ID = '3005020' AND NODE_ID='300010' AND ALLOW_VIEW='F'";//EPAYROLL
                dv.RowFilter = s;
                if (dv.Count > 0)
                {
                    linkepayroll.Visible = false;
                }
                s = "PARENT_ID = '3005020' AND NODE_ID='300011' AND ALLOW_VIEW='F'";//STATUTORY
                dv.RowFilter = s;
                if (dv.Count > 0)
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                        linkstatutoryMy.Visible = false;
                    else
                        linkstatutory.Visible = false;
                }
                s = "PARENT_ID = '3005020' AND NODE_ID='300012' AND ALLOW_VIEW='F'";//MEMBERSHIP
                dv.RowFilter = s;
                if (dv.Count > 0)
                {
                    linkempallowance.Visible = false;
                }
                s = "PARENT_ID = '3005020' AND NODE_ID='300013' AND ALLOW_VIEW='F'";//PAYMENT HOLD
                dv.RowFilter = s;
                if (dv.Count > 0)
                {
                    linkstoppayment.Visible = false;
                }
                s = "PARENT_ID = '3005020' AND NODE_ID='300014' AND ALLOW_VIEW='F'";//THRIFT LOAN
                dv.RowFilter = s;
                if (dv.Count > 0)
                {
                    linkthrifAndLoan.Visible = false;
                }

            }

            //ACTIVE/ACTIVATE EMP
            dv.RowFilter = "NODE_ID = '60010'";
            // The Activate, Copy and Change buttons are disabled and greyed only when their node
            // row says ALLOW_ADD 'F'; with no row their state from Page_Load stays.
            if (dv != null && dv.Count > 0)
            {
                if (dv[0]["ALLOW_ADD"].ToString() == "F")
                {
                    btnActivateRegin.CssClass = "activateEmpBW";
                    btnActivateRegin.Enabled = false;
                }
            }
            //COPY FUNCTION
            dv.RowFilter = "NODE_ID = '60020'";
            if (dv != null && dv.Count > 0)
            {
                if (dv[0]["ALLOW_ADD"].ToString() == "F")
                {
                    btnCopyFunction.Attributes.Add("class", "copyFunctionDisable");
                    btnCopyFunction.Disabled = true;
                }
            }
            //CHANGE ID
            dv.RowFilter = "NODE_ID = '60030'";
            if (dv != null && dv.Count > 0)
            {
                if (dv[0]["ALLOW_ADD"].ToString() == "F")
                {
                    btnChange.CssClass = "ChangeIDBW";
                    btnChange.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Keeps only the first side link visible and hides the statutory link for the session
        /// country.
        /// </summary>
        protected void ShowFirstMenuOnly()
        {

            linkepayroll.Visible = true;
            if (EPayrollSession.Country == "MALAYSIA")
                linkstatutoryMy.Visible = false;
            else
                linkstatutory.Visible = false;
            linkempallowance.Visible = false;
            linkthrifAndLoan.Visible = false;
            linkstoppayment.Visible = false;
        }

        /// <summary>
        /// Leaves the page for the activation screen, passing the isResignEmp flag URL-encoded.
        /// </summary>
        protected void btnActivateRegin_Click(object sender, EventArgs e)
        {
            Response.Redirect("../PayrollSetup/ActivateEmployee.aspx?isResignEmp=" + HttpUtility.UrlEncode("isResignEmp"));
        }


    }
}
