/*
 * Edits one employee's personal details inside the N_EMS master page, which supplies the employee
 * selector and the New, Save, Delete and Cancel buttons whose click events Page_Init subscribes
 * to. Page_Load gets the access token and, on first load, fills every code dropdown. The button
 * handlers then insert, update, delete or copy the record through EmployeeBALClient, and for
 * Singapore-style records they derive fund codes and a fund account number from nationality, race,
 * religion and NRIC. Page_PreRender runs after those handlers and reloads the master's selected
 * employee into the form, unless btnNew's CommandArgument is "addnew" or a handler set
 * IsPageRefresh. Any handler that must leave edited values on screen therefore sets that flag.
 * Static web methods answer client-side autocomplete and duplicate employee-number and NRIC
 * checks, and an auto-prompt report dialog is raised or postponed from dates kept in the session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Net.NetworkInformation;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.Class;
using Extensions = Lorrerex.eSolution.Class.Extensions;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using System.Web.Services;
namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using CodeItem = Lorrerex.eSolution.ePayroll.BO.CodeItem;
    /// <summary>
    /// Partial Class for EMS Detail (Personal Details)
    /// </summary>
    public partial class Test_N_EMSDetails : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Controls

        /// <summary>
        /// When checked at the time the OK button of the auto-prompt dialog is pressed,
        /// btnChangeOk_Click also stores the next prompt date through UpdateIsShowAgainRPT. The
        /// Cancel button stores that date whatever this box holds.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkAPromtShow;
        protected Button btnChangeOk;
        protected Button btnChangeCancel;
        private string sIsAccessQuery = string.Empty;
        private string sCompanyCode = "NONE";
        /// <summary>
        /// Employee number shared by the handlers in one request. Each handler re-reads it from the
        /// master's text box or dropdown, depending on EPayrollSession.ShowDropdownList, before it
        /// calls a service, so the value never carries over from an earlier request.
        /// </summary>
        private string empID;
        /// <summary>
        /// Filled only when the master shows a text box (ShowDropdownList "F"). In dropdown mode it
        /// keeps whatever an earlier step of this same request put there.
        /// </summary>
        private string empName;
        private string sEpayCusTORMENEX = string.Empty;
        private string sCompanyProfileCode = string.Empty;
        private string sRetiredAge = string.Empty;
        private ArrayList sArrCompanyStatutory = new ArrayList();
        private string sCompanyCPFAcc = string.Empty;
        private double dHiredAge;

        /// <summary>
        /// Gets the ViewState "FundCode" value inside UpdateEmloyeeDetail. Only the value "1" makes
        /// an update recompute and send the two fund codes; an empty value leaves the stored fund
        /// codes untouched.
        /// </summary>
        private string sFundCodeGen = string.Empty;


        private string IsEaddress = string.Empty;
        private string currencycode = string.Empty;
        private string sMultiCur = string.Empty;    //for multi currency

        private string smonth = string.Empty;

        /// <summary>
        /// Cookie named show_language_box whose boolShowSWH value is "T" or "F". Both save paths
        /// write it with a 99-year expiry, and LoadEmployeeByEmpNO reads it back to restore
        /// chkLanHob and show or hide the language and hobby panel.
        /// </summary>
        private HttpCookie mycookie = new HttpCookie("show_language_box");

        /// <summary>
        /// Set in Page_Load before DropdownBind and before any handler runs. Every service call on
        /// the page passes this token, so code that runs earlier in the page cycle would find it
        /// null.
        /// </summary>
        private AccessTokenDB accesstokenDB;
        /// <summary>
        /// btnNew and btnDelete are the master's buttons, looked up by ID on every Page_Load
        /// because the fields start empty in each request. btnNew's CommandArgument is the add-new
        /// switch read by Page_PreRender and Master_Save_Click.
        /// </summary>
        private Button btnNew;
        private Button btnDelete;
        /// <summary>
        /// When true, Page_PreRender skips reloading the selected employee. The copy, valid-year
        /// and last-employee-delete paths set it so that the values they put on screen survive to
        /// the rendered page; RestrictedUser and the query-access check set it back to false.
        /// </summary>
        private bool IsPageRefresh;
        /// <summary>
        /// Set by Master_New_Click when no subscribed headcount is left. Page_PreRender then blanks
        /// btnNew's CommandArgument so that the following Save cannot take the insert path.
        /// </summary>
        private bool IS_HEADCOUNT_MAX;

        /// <summary>
        /// Rebinds only the dropdown named by hfCodeType, for example after a code has been added
        /// from the page, without repeating the full DropdownBind.
        /// </summary>
        protected void btnLoadDropdown_Click(object sender, EventArgs e)
        {
            LoadDropdown();
        }



        /// <summary>
        /// Set during an update when a valid photo was posted. Master_Save_Click then redirects to
        /// the same URL, so the new image is fetched on a fresh request.
        /// </summary>
        private bool isPhotoAdded;


        /// <summary>
        /// When true at PreRender, the master's New and Delete buttons are disabled for this
        /// response.
        /// </summary>
        private bool bIsError;

        private int _ShowDialog;

        /// <summary>
        /// Reset to 0 at the start of each Page_Load and raised to 1 only by ShowAutoPromtBy.
        /// Because it lives on the page instance, the value lasts for one request only.
        /// </summary>
        public int ShowDialog
        {
            get { return _ShowDialog; }
            set { _ShowDialog = value; }
        }
        private string _ShowURL;
        public string ShowURL
        {
            get { return _ShowURL; }
            set { _ShowURL = value; }
        }
        private string _AutoPromptBy;

        /// <summary>
        /// Page_Load maps the session codes D, W and M to Daily, Weekly and Monthly. Any other code
        /// leaves this property unset.
        /// </summary>
        public string AutoPromptBy
        {
            get { return _AutoPromptBy; }
            set { _AutoPromptBy = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns false, and shows a warning, when the session marks the user as restricted
        /// (sIsResUser "Y") and the employee picked in the master matches the user's own profile
        /// employee number. Every handler that changes data calls it first and stops on false.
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

                // The match trims both sides and ignores case, so "e001 " and "E001" count as the
                // same employee.
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    // Clearing IsPageRefresh lets Page_PreRender reload the stored record, so any
                    // unsaved edits on screen are replaced by the stored values.
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                    return false;
                }
            }
            return true;
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            ShowDialog = 0;
            Master.PageAccess = "200010";

            ((HtmlAnchor)Master.FindControl("linkEms")).Attributes.Add("class", "pressed");

            Master.hidPage_Master.Value = "ems_detail";

            // Registering Save as a full postback control makes it post the whole form even inside
            // the ScriptManager's partial updates. The FileUpload control only sends its file on a
            // full postback, so without this the photo would never reach UpdateEmloyeeDetail or
            // SaveEmployee.
            Button btnTemp = (Button)Master.FindControl("btnSave");

            ScriptManager.GetCurrent(this).RegisterPostBackControl(btnTemp);

            this.btnNew = ((Button)Master.FindControl("btnNew"));
            this.btnDelete = (Button)Master.FindControl("btnDelete");

            // The login month, together with LoginSession.Year, is the "current" month for the age
            // and service-length labels, so those figures follow the payroll period, not the
            // calendar.
            smonth = LoginSession.Month; //get login month


            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };

            }

            // Must come before DropdownBind below, which passes this token to the code service.
            accesstokenDB = GetAccessTokenDB();
            if (!Page.IsPostBack)
            {
                // First load clears the copy state; hfIsCopy, hfOldEmpNo and hfCopyPayGroup are
                // filled only by btnOKCopy_Click and LoadEmployeeByEmpNO.
                hfIsCopy.Value = "";
                hfOldEmpNo.Value = "";
                hfCopyPayGroup.Value = "";
                EPayrollSession.SelectedEmpNo = string.Empty;
                Master.txtSrNo_Master.Text = "0";

                // Lists are bound once and then rebuilt from view state on postbacks.
                // DetailClearData, LoadDefaultData and LoadEmployeeByEmpNO all pick items by
                // value, so they depend on these lists and on the blank item each one gets at
                // index 0.
                DropdownBind();

                txtFirstName.Attributes.Add("onKeyUp", "javascript:keyup();");
                txtMiddleName.Attributes.Add("onKeyUp", "javascript:keyup();");
                txtLastName.Attributes.Add("onKeyUp", "javascript:keyup();");

            }

            // Cleared on every request; Master_New_Click sets "AddNew" after this point, so the
            // value lasts only for the response that follows a New click.
            hfNewAdd.Value = string.Empty;

            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx", chkLanHob.Checked ? true : false);

            JQueryDialogWithOverFlow("divDuplicateEmpNo", btnDuplicateEmpID.ID, "Information", 575, false, true, JQueryUIEffectShow.highlight, JQueryUIEffectHide.fade, false, chkLanHob.Checked ? true : false);

            JQueryDialogWithOverFlow("divDuplicateNRIC", btnDuplicateNric.ID, "Information", 575, false, true, JQueryUIEffectShow.highlight, JQueryUIEffectHide.fade, false, chkLanHob.Checked ? true : false);

            JQueryDialogWithOverFlow("copy_table", "btnCopyFunction", "Copy Employee", 500, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, false, chkLanHob.Checked ? true : false);

            LoadValidationDialog(350, false);
            JqueryConfirmDialog(85);
            // For Indonesia the NRIC box allows 18 characters and drops its regular-expression
            // validator, and the NRIC expiry date and maiden name fields are shown.
            if (EPayrollSession.Country == "INDONESIA")  // [IE-365]
            {
                // Attributes.Clear removes every attribute on the NRIC box, including any that the
                // markup added.
                txtNRIC.Attributes.Clear();
                txtNRIC.MaxLength = 18;

                RegularExpressionValidator5.Enabled = false;
                lblNricExpDate.Visible = true;
                txtNricExpDate.Visible = true;
                lblmName.Visible = true;
                txtmName.Visible = true;
            }



            #region auto rpt trigger

            // The auto-prompt check runs only on first load and only when the session enables it,
            // so postbacks on the page never re-raise the dialog.
            if (!IsPostBack)
            {
                if (EPayrollSession.IsAutoPromRpt == "Y")
                {
                    ShowAutoPromtBy();
                }
            }

            #endregion



            if (EPayrollSession.ShowAutoPromtBy == "D")
            {
                AutoPromptBy = "Daily";
            }
            else if (EPayrollSession.ShowAutoPromtBy == "W")
            {
                AutoPromptBy = "Weekly";
            }
            else if (EPayrollSession.ShowAutoPromtBy == "M")
            {
                AutoPromptBy = "Monthly";
            }

        }

        /// <summary>
        /// Runs after the postback event handlers. Unless the page is in add-new mode or a handler
        /// set IsPageRefresh, it overwrites the form with the stored record of the master's
        /// selected employee, so after an update the screen shows what was actually saved.
        /// </summary>
        protected void Page_PreRender(object sender, System.EventArgs e)
        {
            if (bIsError)
            {
                btnNew.Enabled = false;
                btnDelete.Enabled = false;
            }

            // Compared in lower case, so "AddNew" and "addnew" both suppress the reload.
            if (btnNew.CommandArgument.ToLower() != "addnew")
            {
                if (!IsPageRefresh)
                {
                    LoadEmployeeByEmpNO(false, false);
                }
            }
            //prevent adding new if headcount max
            if (IS_HEADCOUNT_MAX)
            {
                this.btnNew.CommandArgument = "";
            }



            // Clears the client dirty flag on every render, so a freshly loaded or saved record
            // never triggers the unsaved-changes prompt.
            this.SetDirtyOff();


        }

        /// <summary>
        /// Subscriptions are made at Init so they exist before the master raises its button click
        /// events during postback event handling; subscribing later in the cycle would miss the
        /// click.
        /// </summary>
        protected void Page_Init(object sender, System.EventArgs e)
        {
            Master.MasterNewButton_Click += new EventHandler(Master_New_Click);
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterDeleteButton_Click += new EventHandler(Master_Delete_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
        }

        #region "Properties"

        /// <summary>
        /// Stored in view state so it survives postbacks; returns 0 when nothing has been stored
        /// yet.
        /// </summary>
        public int intCurIndex
        {
            get
            {
                if (ViewState["intCurIndex"] != null)
                {
                    return (int)ViewState["intCurIndex"];
                }
                return 0;
            }
            set { ViewState["intCurIndex"] = value; }
        }

        #endregion

        #region Load Data

        /// <summary>
        /// Load Drop Down
        /// </summary>
        private void LoadDefaultData()
        {
            // Resets the form to new-employee defaults. Each dropdown is set only after
            // FindByValue confirms the value exists; otherwise it falls back to the blank item
            // that DropdownBind inserts. Assigning a SelectedValue that is not in a populated list
            // makes ASP.NET throw ArgumentOutOfRangeException.
            txtEmployeeID.Text = string.Empty;
            txtFullName.Text = string.Empty;
            txtLastName.Text = string.Empty;
            txtMiddleName.Text = string.Empty;
            txtFirstName.Text = string.Empty;
            txtAlias.Text = string.Empty;
            txtNativeName.Text = string.Empty;
            txtPlaceOfIssue.Text = string.Empty;

            ddlMartialStatus.SelectedValue = ddlMartialStatus.Items.FindByValue("S") != null ? "S" : "";
            ddlCountryofBirth.SelectedValue = ddlCountryofBirth.Items.FindByValue("SINGAPORE") != null ? "SINGAPORE" : "";
            ddlEducation.SelectedValue = ddlEducation.Items.FindByValue("NONE") != null ? "NONE" : "";
            ddlBloodType.SelectedValue = ddlBloodType.Items.FindByValue("NONE") != null ? "NONE" : "";
            ddlRace.SelectedValue = ddlRace.Items.FindByValue("NONE") != null ? "NONE" : "";
            ddlReligion.SelectedValue = ddlReligion.Items.FindByValue("NONE") != null ? "NONE" : "";
            ddlCitizenship.SelectedValue = ddlCitizenship.Items.FindByValue("SGP") != null ? "NONE" : "";
            ddlNationality.SelectedValue = ddlNationality.Items.FindByValue("SING") != null ? "NONE" : "";

            txtNRIC.Text = string.Empty;
            txtPassport.Text = string.Empty;

            // Today's date is written in the current culture's short format; the save paths read
            // it back with Convert.ToDateTime, which also uses the current culture.
            dtpHiredDateDetail.Text = ConvertUtil.ConvertObjToDateTime(DateTime.Today).ToShortDateString();
            dtpOriginalHiredDate.Text = ConvertUtil.ConvertObjToDateTime(DateTime.Today).ToShortDateString();
            dtpPassportIssueDate.Text = string.Empty;
            dtpPassportExpDate.Text = string.Empty;
        }

        /// <summary>
        /// Blanks the form for a new employee or after a delete. Country, citizenship and
        /// nationality default to the Indonesian codes when the session country is INDONESIA and to
        /// the Singapore codes otherwise, each only when that code exists in its list.
        /// </summary>
        private void DetailClearData()
        {
            txtEmployeeID.Text = string.Empty;
            txtFullName.Text = string.Empty;
            txtLastName.Text = string.Empty;
            txtMiddleName.Text = string.Empty;
            txtFirstName.Text = string.Empty;
            txtAlias.Text = string.Empty;
            txtNativeName.Text = string.Empty;
            txtPlaceOfIssue.Text = string.Empty;


            if (ddlMartialStatus.Items.FindByValue("S") != null) { ddlMartialStatus.SelectedValue = "S"; };
            if (ddlEducation.Items.FindByValue("NONE") != null) { ddlEducation.SelectedValue = "NONE"; } else ddlEducation.SelectedValue = "";
            // The empty value always exists in this list because DropdownBind inserts a blank item
            // at index 0 in both its success and failure branches.
            ddlBloodType.SelectedValue = string.Empty;
            // Race and Religion are set without a lookup, so both code lists are expected to carry
            // a NONE entry.
            ddlRace.SelectedValue = "NONE";
            ddlReligion.SelectedValue = "NONE";

            if (EPayrollSession.Country == "INDONESIA")
            {
                if (ddlCitizenship.Items.FindByValue("INDO") != null)
                { ddlCitizenship.SelectedValue = "INDO"; }
                if (ddlNationality.Items.FindByValue("INDO") != null)
                { ddlNationality.SelectedValue = "INDO"; }
                if (ddlCountryofBirth.Items.FindByValue("INDONESIA") != null)
                { ddlCountryofBirth.SelectedValue = "INDONESIA"; }
                // The maiden-name box is visible only for Indonesia (see Page_Load), so it is
                // cleared only in that branch.
                if (txtmName.Text != null)
                { txtmName.Text = string.Empty; }
            }
            else
            {
                if (ddlCitizenship.Items.FindByValue("SGP") != null)
                { ddlCitizenship.SelectedValue = "SGP"; }
                if (ddlNationality.Items.FindByValue("SING") != null)
                { ddlNationality.SelectedValue = "SING"; }
                if (ddlCountryofBirth.Items.FindByValue("SINGAPORE") != null)
                { ddlCountryofBirth.SelectedValue = "SINGAPORE"; }
            }
            txtNRIC.Text = string.Empty;
            txtPassport.Text = string.Empty;

            dtpHiredDateDetail.Text = ConvertUtil.ConvertObjToDateTime(DateTime.Today).ToShortDateString();
            dtpOriginalHiredDate.Text = ConvertUtil.ConvertObjToDateTime(DateTime.Today).ToShortDateString();
            dtpPassportIssueDate.Text = string.Empty;
            dtpPassportExpDate.Text = string.Empty;

            dtpDateofBirth.Text = "";

            // Blank title; the list's blank item is inserted only when DropdownBind found at least
            // one title code.
            ddlTitle.SelectedValue = "";
        }

        #endregion

        #region Get Fund Code

        /// <summary>
        /// Builds the fund account number from an NRIC string: its first eight characters, a dot,
        /// then one character mapped from the letter at index 8. The input must be at least nine
        /// characters long, or Substring throws ArgumentOutOfRangeException; a letter outside A to
        /// J and Z leaves the part after the dot empty.
        /// </summary>
        protected string GetFundAccNumber(string nric)
        {
            string sTenthIC;
            string sCheckDigit;
            string sFundAccNo;

            sCheckDigit = string.Empty;
            // Index 8 is the ninth character, the last one in a nine-character NRIC.
            sTenthIC = nric.Substring(8, 1);

            if (sTenthIC == "A")
            {
                sCheckDigit = "1";
            }
            else if (sTenthIC == "B")
            {
                sCheckDigit = "2";
            }
            else if (sTenthIC == "C")
            {
                sCheckDigit = "3";
            }
            else if (sTenthIC == "D")
            {
                sCheckDigit = "4";
            }
            else if (sTenthIC == "E")
            {
                sCheckDigit = "5";
            }
            else if (sTenthIC == "F")
            {
                sCheckDigit = "6";
            }
            else if (sTenthIC == "G")
            {
                sCheckDigit = "7";
            }
            else if (sTenthIC == "H")
            {
                sCheckDigit = "8";
            }
            else if (sTenthIC == "I")
            {
                sCheckDigit = "9";
            }
            else if (sTenthIC == "Z") //foreign worker
            {
                sCheckDigit = "-";
            }
            else if (sTenthIC == "J") //foreign worker
            {
                sCheckDigit = "0";
            }

            // Worked example: "T7654321B" takes "T7654321", maps B to "2" and returns
            // "T7654321.2"; "T7654321Z" returns "T7654321.-", and "T7654321K" returns "T7654321."
            // with nothing after the dot.
            sFundAccNo = nric.Substring(0, 8) + "." + sCheckDigit;

            return sFundAccNo;

        }
        //
        // Mosque fund - code - MOSQ > this fund is applicable for local (CITIZEN/PR) employee who are MUSLIM
        // CDAC-code - CDAC >>> non-muslim (CITIZEN + PR)
        // SINDA >>> non muslim (CITIZEN + PR)
        // EUCF >>> non muslim (CITIZEN + PR)
        //
        public void GetFundCode
            (string sNalitality, string sRace, string sReligion,
            ref string sFundCode1, ref string sFundCode2)
        {
            //for muslim only fund definition
            if (sReligion == "MUSLIM")
            {
                //for mosque fund
                if (sNalitality == "SING" && sRace == "MALAY")
                {
                    // Every path inside the MUSLIM branch returns, so a Muslim employee never
                    // reaches the non-Muslim rules further down. All comparisons are exact and
                    // case-sensitive, so "muslim" or a code with a trailing space falls through to
                    // the later rules.
                    sFundCode1 = "MOSQ";
                    sFundCode2 = "NONE";
                    return;
                }

                if (sNalitality == "SPR" && sRace == "MALAY")
                {
                    sFundCode1 = "MOSQ";
                    sFundCode2 = "NONE";
                    return;
                }

                // For SING nationality, CHIN, INDI and EURA each give their community fund first
                // and MOSQ second; NONE and any other race give MOSQ alone. Example: religion
                // MUSLIM, race INDI, nationality SING gives SINDA and MOSQ.
                if (sNalitality == "SING")
                {
                    //for muslim chinese
                    if (sRace == "CHIN")
                    {
                        sFundCode1 = "CDAC";
                        sFundCode2 = "MOSQ";
                        return;
                    }
                    //for muslim indian
                    if (sRace == "INDI")
                    {
                        sFundCode1 = "SINDA";
                        sFundCode2 = "MOSQ";
                        return;
                    }
                    //for muslim eurasian
                    if (sRace == "EURA")
                    {
                        sFundCode1 = "EUCF";
                        sFundCode2 = "MOSQ";
                        return;
                    }
                    //for muslim others
                    if (sRace == "NONE")
                    {
                        sFundCode1 = "MOSQ";
                        sFundCode2 = "NONE";
                        return;
                    }

                    //if muslim malay
                    sFundCode1 = "MOSQ";
                    sFundCode2 = "NONE";
                    return;

                }

                // The SPR rules give exactly the same pairs as the SING rules above.
                if (sNalitality == "SPR")
                {
                    //for muslim chinese
                    if (sRace == "CHIN")
                    {
                        sFundCode1 = "CDAC";
                        sFundCode2 = "MOSQ";
                        return;
                    }
                    //for muslim indian
                    if (sRace == "INDI")
                    {
                        sFundCode1 = "SINDA";
                        sFundCode2 = "MOSQ";
                        return;
                    }
                    //for muslim euranian
                    if (sRace == "EURA")
                    {
                        sFundCode1 = "EUCF";
                        sFundCode2 = "MOSQ";
                        return;
                    }
                    //for muslim others
                    if (sRace == "NONE")
                    {
                        sFundCode1 = "MOSQ";
                        sFundCode2 = "NONE";
                        return;
                    }

                    //if muslim malay
                    sFundCode1 = "MOSQ";
                    sFundCode2 = "NONE";
                    return;
                }

                //for other nalitally
                sFundCode1 = "MOSQ";
                // A Muslim employee of any other nationality still gets MOSQ, for example
                // nationality INDO with race CHIN gives MOSQ and NONE.
                sFundCode2 = "NONE";
                return;
            }

            //for non muslim fund definition
            if (sRace == "CHIN")
            {
                // Outside the Muslim branch a fund is given only to SING or SPR nationality; a
                // matching race with any other nationality drops to NONE and NONE at the end.
                // Example: race INDI, nationality SPR, religion HINDU gives SINDA and NONE; the
                // same with nationality INDO gives NONE and NONE.
                if (sNalitality == "SING" || sNalitality == "SPR")
                {
                    sFundCode1 = "CDAC";
                    sFundCode2 = "NONE";
                    return;
                }
            }

            // The race code tested here is MALA, while the Muslim branch above tests MALAY.
            if (sRace == "MALA")
            {
                if (sNalitality == "SING" || sNalitality == "SPR")
                {
                    sFundCode1 = "MOSQ";
                    sFundCode2 = "NONE";
                    return;
                }
            }

            if (sRace == "INDI")
            {
                if (sNalitality == "SING" || sNalitality == "SPR")
                {
                    sFundCode1 = "SINDA";
                    sFundCode2 = "NONE";
                    return;
                }
            }

            if (sRace == "EURA")
            {
                if (sNalitality == "SING" || sNalitality == "SPR")
                {
                    sFundCode1 = "EUCF";
                    sFundCode2 = "NONE";
                    return;
                }
            }

            // Reached for any race not listed above, or for a listed race with a nationality other
            // than SING or SPR.
            sFundCode1 = "NONE";
            sFundCode2 = "NONE";
            return;
        }

        #endregion

        #region Get Year Period

        /// <summary>
        /// Picks the year sent with a new employee. With a project year in the session, it returns
        /// the later of that year and the hired year; without one, it returns the hired year but
        /// never less than 2010. Examples: project 2022 and hired 2024 give 2024; no project year
        /// and hired 2008 give 2010.
        /// </summary>
        protected int ProjectStartYear()
        {
            int iEpayYear;
            int iEmployeeYear;

            // Convert.ToInt16 throws FormatException or OverflowException when the session project
            // year is not a number that fits a short.
            iEpayYear = (EPayrollSession.sProjectYear != string.Empty) ? Convert.ToInt16(EPayrollSession.sProjectYear) : 0;

            // A blank hired date counts as year 0, so a set project year always wins and, without
            // one, the result is 2010.
            iEmployeeYear = (dtpHiredDateDetail.Text.Trim() != string.Empty) ? Convert.ToDateTime(dtpHiredDateDetail.Text).Year : 0;

            if (iEpayYear > 0)
            {
                if (iEpayYear >= iEmployeeYear)
                {
                    return iEpayYear;
                }
                else
                {
                    return iEmployeeYear;
                }
            }
            else
            {
                if (iEmployeeYear >= 2010)
                {
                    return iEmployeeYear;
                }
                else
                {
                    return 2010;
                }
            }
        }

        /// <summary>
        /// Lists every period from January of the start year to December of the end year as
        /// "yyyyMM" strings. Example: 2021 to 2022 gives 24 entries, "202101" through "202212"; a
        /// start year after the end year gives an empty list.
        /// </summary>
        private List<string> PeriodInYearRange(int iStartYear, int iEndYear)
        {
            List<string> listPeriod;
            int iYear;
            int iMonth;

            listPeriod = new List<string>();

            for (iYear = iStartYear; iYear <= iEndYear; iYear++)
            {
                for (iMonth = 1; iMonth <= 12; iMonth++)
                {
                    listPeriod.Add(iYear.ToString() + iMonth.ToString().PadLeft(2, '0'));
                }
            }

            return listPeriod;
        }

        #endregion

        /// <summary>
        /// Fills the service-length labels for the hired date and the original hired date by
        /// comparing month counts against the login year and month. The day of the month plays no
        /// part, and each label is hidden when its date box is empty.
        /// </summary>
        private void GetServiceYear()
        {
            string year = LoginSession.Year;

            if (!string.IsNullOrEmpty(dtpHiredDateDetail.Text))
            {
                DateTime dDate = Convert.ToDateTime(dtpHiredDateDetail.Text);

                int iYear = dDate.Year;
                int iMonth = dDate.Month;
                // Worked example: hired March 2020 gives 2020*12+3 = 24243; login May 2023 gives
                // 2023*12+5 = 24281; the difference 38 gives 3 years and remainder 2.
                int iTotalMonth = ((iYear * 12) + iMonth); //hired month

                int iTotalCurrentMonth = ((year.ToInt() * 12) + smonth.ToInt()); //current month (date)

                int iServiceYear = (iTotalCurrentMonth - iTotalMonth) / 12;
                int iServiceMonth = (iTotalCurrentMonth - iTotalMonth) % 12;
                // The increment counts the current month as served, so the example above shows "3
                // year 3 month", and a hire in the login month itself shows "0 year 1 month".
                iServiceMonth++;



                // A remainder of 11 becomes 12 after the increment and is rolled into a whole
                // year: a difference of 23 months shows "2 year " with no month part.
                if (iServiceMonth == 12)
                {
                    iServiceYear++;
                    iServiceMonth = 0;
                    lblServiceYear.Text = iServiceYear + " year ";

                }
                else lblServiceYear.Text = iServiceYear + " year " + iServiceMonth + " month";



                lblServiceYear.Visible = true;
            }
            else
            {
                lblServiceYear.Visible = false;
            }

            // Same month arithmetic as above, measured from the original hired date into the
            // second label.
            if (!string.IsNullOrEmpty(dtpOriginalHiredDate.Text))
            {
                DateTime dDate = Convert.ToDateTime(dtpOriginalHiredDate.Text);

                int iYear = dDate.Year;
                int iMonth = dDate.Month;
                int iTotalMonth = ((iYear * 12) + iMonth); //hired month

                int iTotalCurrentMonth = ((year.ToInt() * 12) + smonth.ToInt()); //current month (date)

                int iServiceYear = (iTotalCurrentMonth - iTotalMonth) / 12;
                int iServiceMonth = (iTotalCurrentMonth - iTotalMonth) % 12;
                iServiceMonth++;



                if (iServiceMonth == 12)
                {
                    iServiceYear++;
                    iServiceMonth = 0;
                    lblOriginalServiceYear.Text = iServiceYear + " year ";

                }
                else lblOriginalServiceYear.Text = iServiceYear + " year " + iServiceMonth + " month";



                lblOriginalServiceYear.Visible = true;
            }
            else
            {
                lblOriginalServiceYear.Visible = false;
            }
        }

        /// <summary>
        /// Shows the age from the date of birth using the same month-count method as
        /// GetServiceYear, so the birth month counts as a full month. Example: born July 1990 with
        /// login June 2024 gives a difference of 407 months, which is 33 years and remainder 11;
        /// the increment makes 12, so the label reads "34 year ".
        /// </summary>
        private void CalculateAge()
        {
            string year = LoginSession.Year;

            if (!string.IsNullOrEmpty(dtpDateofBirth.Text))
            {
                DateTime dDate = Convert.ToDateTime(dtpDateofBirth.Text);

                int iYear = dDate.Year;
                int iMonth = dDate.Month;
                int iTotalMonth = ((iYear * 12) + iMonth); //birth month

                int iTotalCurrentMonth = ((year.ToInt() * 12) + smonth.ToInt()); //current month (date)

                int iAge = (iTotalCurrentMonth - iTotalMonth) / 12;
                int iAgeMonth = (iTotalCurrentMonth - iTotalMonth) % 12;
                iAgeMonth++;



                if (iAgeMonth == 12)
                {
                    iAge++;
                    iAgeMonth = 0;
                    lblAgeOfEmployee.Text = iAge + " year ";

                }
                else lblAgeOfEmployee.Text = iAge + " year " + iAgeMonth + " month";

                lblAgeOfEmployee.Visible = true;
            }
            else
            {
                lblAgeOfEmployee.Visible = false;
            }
        }

        #region "getFileType"

        /// <summary>
        /// Accepts a posted photo only when its extension is .jpg, .jpeg or .bmp in any letter case
        /// and its size is at most 1,000,000 bytes. On failure it sets lblErrorMsg, shows an error
        /// prompt and returns false, and the callers then leave the photo as null.
        /// </summary>
        private bool bValidateFileType()
        {
            string sFileType;
            bool bSuccess = true;

            // A file name without an extension yields an empty string and is rejected as an
            // unsupported type.
            sFileType = Path.GetExtension(emsPhotoUpload.PostedFile.FileName);
            sFileType = sFileType.ToLower();
            if (sFileType == ".jpg" || sFileType == ".jpeg" || sFileType == ".bmp")
            {
                //get file size
                if (emsPhotoUpload.PostedFile.ContentLength > 1000000)
                {
                    lblErrorMsg.Text = "The Image should not be more than 1MB!";
                    MsgBox.ErrPrompt(Page, lblErrorMsg.Text);
                    bSuccess = false;
                }
            }
            else
            {
                lblErrorMsg.Text = "You can only upload JPEG,JPG,BMP file!";
                MsgBox.ErrPrompt(Page, lblErrorMsg.Text);
                bSuccess = false;
            }
            return bSuccess;
        }

        #endregion

        /// <summary>
        /// Returns false only when query-based access is on, a query is set, the user query
        /// mentions one of the company columns, and it contains none of the exact "column = 'NONE'"
        /// texts. The match is case-sensitive and spacing-sensitive, so
        /// "EMPLOYEE.COMPANYCODE='NONE'" written without spaces counts as missing and blocks
        /// Master_New_Click.
        /// </summary>
        protected bool CheckUserAccess()
        {
            if (EPayrollSession.sIsQuery == "Y")
            {
                if (EPayrollSession.XQuery != string.Empty || EPayrollSession.UQuery != string.Empty)
                {

                    Query oQuery = new Query();
                    oQuery.XQuery = EPayrollSession.XQuery;
                    oQuery.UQuery = EPayrollSession.UQuery;

                    if (oQuery.UQuery.Contains("EMPLOYEE.COMPANYCODE") || oQuery.UQuery.Contains("EMPLOYEE.COMPANY_CODE") || oQuery.UQuery.Contains("EMPSERV.COMPANY"))
                    {
                        if (oQuery.UQuery.Contains("EMPLOYEE.COMPANYCODE " + "=" + " " + "'" + "NONE" + "'") ||
                            oQuery.UQuery.Contains("EMPLOYEE.COMPANY_CODE " + "=" + " " + "'" + "NONE" + "'") ||
                            oQuery.UQuery.Contains("EMPSERV.COMPANY " + "=" + " " + "'" + "NONE" + "'"))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        #region "Emloyee"

        /// <summary>
        /// Copies the form into empobj for an update. Unlike SaveEmployee, it sends NRIC only when
        /// no FIN is on record, recomputes fund codes only when ViewState "FundCode" is "1", and
        /// raises the IsChangeNric, IsChangePhoto and IsChgangeFund flags that mark which parts
        /// changed.
        /// </summary>
        protected void UpdateEmloyeeDetail(EmployeeInserItem empobj)
        {
            string sFundCode1 = string.Empty;
            string sFundCode2 = string.Empty;
            empobj.EItem.EmpNo = txtEmployeeID.Text;
            // Empty date boxes are sent as default(DateTime), which LoadEmployeeByEmpNO later
            // treats as "no date" and shows as blank.
            empobj.EItem.Hireddate = string.IsNullOrEmpty(dtpHiredDateDetail.Text) ? default(DateTime) : Convert.ToDateTime(dtpHiredDateDetail.Text);
            empobj.EItem.OriginalHireddate = string.IsNullOrEmpty(dtpOriginalHiredDate.Text) ? default(DateTime) : Convert.ToDateTime(dtpOriginalHiredDate.Text);

            empobj.EItem.EmpName = txtFullName.Text;
            empobj.EItem.SurName = txtLastName.Text;
            empobj.EItem.MiddleName = txtMiddleName.Text;
            empobj.EItem.FirstName = txtFirstName.Text;
            empobj.EItem.EmpAlias = txtAlias.Text;
            empobj.EItem.EmpNativeName = txtNativeName.Text;
            empobj.EItem.Sex = ddlGender.SelectedValue;
            empobj.EItem.SexTitle = ddlTitle.SelectedValue.ToUpper();
            empobj.EItem.MaritalStatus = ddlMartialStatus.SelectedValue;
            empobj.EItem.Education = ddlEducation.SelectedValue;
            empobj.EItem.RaceCode = ddlRace.SelectedValue;
            empobj.EItem.Religion = ddlReligion.SelectedValue;
            empobj.EItem.Citizen = ddlCitizenship.SelectedValue;
            empobj.EItem.Nationality = ddlNationality.SelectedValue;
            empobj.EItem.CountryOfBirth = ddlCountryofBirth.SelectedValue;
            empobj.EItem.DateOfBirth = string.IsNullOrEmpty(dtpDateofBirth.Text) ? default(DateTime) : Convert.ToDateTime(dtpDateofBirth.Text);
            empobj.EItem.BloodType = ddlBloodType.SelectedValue;
            empobj.EItem.MAIDEN_NAME = txtmName.Text;
            empobj.EItem.NEW_IC_EXPIRED_DATE = string.IsNullOrEmpty(txtNricExpDate.Text) ? default(DateTime) : Convert.ToDateTime(txtNricExpDate.Text);    // [IE-365]

            // A non-zero retirement age gives the retirement date as the birth date plus that many
            // whole years; for example, born 15 June 1970 with 63 gives 15 June 2033. A fractional
            // age is truncated by the int cast.
            if (empobj.RetiredAge != 0)
            {
                empobj.RetiredAgeDate = empobj.EItem.DateOfBirth.AddYears((int)empobj.RetiredAge);
            }
            else
            {
                empobj.RetiredAgeDate = default(DateTime);
            }


            #region uploading of image

            // Makes the form rendered in this response post files as multipart form data.
            Page.Form.Attributes.Add("enctype", "multipart/form-data");
            empobj.EItem.EmpPhoto = null;
            // With no file chosen the photo stays null and IsChangePhoto is not raised.
            if (!string.IsNullOrEmpty(emsPhotoUpload.FileName))
            {
                if (bValidateFileType())
                {
                    isPhotoAdded = true;
                    empobj.IsChangePhoto = true;
                    HttpPostedFile imgFile = emsPhotoUpload.PostedFile;
                    // The buffer is sized to the posted length and filled from the upload stream.
                    byte[] btDocumentBinary = new byte[imgFile.ContentLength];
                    imgFile.InputStream.Read(btDocumentBinary, 0, imgFile.ContentLength);
                    empobj.EItem.EmpPhoto = btDocumentBinary;
                }
            }

            #endregion


            empobj.EItem.BatchNo = txtBatchNo.Text;
            // Stores "T" or "F" from chkIsSupervisor.
            empobj.EItem.Is_epf_old = (chkIsSupervisor.Checked == true) ? "T" : "F";

            // Uses the database named in the session's DbToken when present and non-empty,
            // otherwise the SqlDatabase app setting, otherwise an empty string.
            empobj.LOGIN_DB = System.Web.HttpContext.Current.Session["DbToken"] != null && !string.IsNullOrEmpty(((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database)
                   ? ((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database : System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"] != null ? System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString() : "";



            string sNationality = ddlNationality.SelectedValue;
            string sRace = ddlRace.SelectedValue;

            // For Indonesia the NRIC doubles as EPass, no fund account number is made, the income
            // tax number comes from hfIncomeTax, and both fund codes and the levy are NONE.
            if (EPayrollSession.Country == "INDONESIA")
            {
                empobj.EItem.Nric = txtNRIC.Text;

                empobj.EPass = txtNRIC.Text;
                empobj.FundAccNo = "";
                empobj.IncomeTaxAccNo = hfIncomeTax.Value;
                empobj.RfundCode1 = "NONE";
                empobj.RfundCode2 = "NONE";
                empobj.FundLevy = "NONE";
            }
            else
            {

                #region FIN/NRIC
                // Typing an NRIC clears hfFIN first, so a typed value always takes precedence over
                // a FIN loaded with the record.
                if (txtNRIC.Text.Trim() != string.Empty)
                {
                    hfFIN.Value = "";
                }
                if (hfFIN.Value.Trim() == string.Empty)
                //if FIN was generated(not null) from Personal Codes Setup page,
                //donot update NRIC on the Personal Details page as the value would have been saved at the back-end through the Codes Setup page
                //else, update NRIC on Personal Details.
                {
                    empobj.IsChangeNric = true;
                    empobj.EItem.Nric = txtNRIC.Text;
                    if (txtNRIC.Text.Trim() != string.Empty)
                    {
                        // GetFundAccNumber needs at least nine characters, so any NRIC shorter
                        // than that throws here and the update stops.
                        empobj.FundAccNo = GetFundAccNumber(txtNRIC.Text);
                    }
                }
                #endregion
            }

            // IsShow records whether the language and hobby panel was switched on.
            if (chkLanHob.Checked)
            {
                empobj.EItem.IsShow = "T";
            }
            else
            {
                empobj.EItem.IsShow = "F";
            }


            //foreing filed -1, local field - 2
            if (ViewState["FundCode"] != null)
            {
                sFundCodeGen = ViewState["FundCode"].ToString();
            }

            if (sFundCodeGen == "1")
            {
                empobj.IsChgangeFund = true;
                GetFundCode(ddlNationality.SelectedValue, ddlRace.SelectedValue, ddlReligion.SelectedValue,
                            ref sFundCode1, ref sFundCode2);
                empobj.RfundCode1 = sFundCode1; //update of fund code
                empobj.RfundCode2 = sFundCode2;
            }


            empobj.EItem.PassportNumber = txtPassport.Text;
            empobj.EItem.PassportPlaceIssue = txtPlaceOfIssue.Text.ToUpper();
            empobj.EItem.PassportIssueDate = ((dtpPassportIssueDate.Text != string.Empty) ? Convert.ToDateTime(dtpPassportIssueDate.Text) : default(DateTime));
            empobj.EItem.PassportExpiredDate = ((dtpPassportExpDate.Text != string.Empty) ? Convert.ToDateTime(dtpPassportExpDate.Text) : default(DateTime));

            empobj.EItem.Spoken1 = ddlSpoken1.SelectedValue;
            empobj.EItem.Spoken2 = ddlSpoken2.SelectedValue;
            empobj.EItem.Spoken3 = ddlSpoken3.SelectedValue;
            empobj.EItem.Hobby1 = ddlHobby1.SelectedValue;
            empobj.EItem.Hobby2 = ddlHobby2.SelectedValue;
            empobj.EItem.Hobby3 = ddlHobby3.SelectedValue;
            empobj.EItem.Written1 = ddlWritten1.SelectedValue;
            empobj.EItem.Written2 = ddlWritten2.SelectedValue;
            empobj.EItem.Written3 = ddlWritten3.SelectedValue;

            #region Last Update Detail

            // Server local time of the save.
            empobj.LastupdateDate = DateTime.Now;
            #endregion

            empobj.EItem.Win_Id = txtADID.Text;
            empobj.LoginPeriod = LoginSession.Period;
        }

        /// <summary>
        /// Builds a complete EmployeeInserItem from the form and inserts it. Besides the personal
        /// fields, it sets company-level defaults for a new employee, the pay group, and the start
        /// year from ProjectStartYear. A copy started through btnOKCopy_Click goes through this
        /// same insert with the old employee number in EmpOldNo.
        /// </summary>
        protected void SaveEmployee()
        {
            //cookie
            if (chkLanHob.Checked)
            {
                showlanguagehobby.Attributes.Add("style", "display:block");
            }
            else
            {
                showlanguagehobby.Attributes.Add("style", "display:none");
            }

            // Remembers the panel choice in the browser, so LoadEmployeeByEmpNO can restore it on
            // later visits.
            mycookie.Values["boolShowSWH"] = chkLanHob.Checked ? "T" : "F";
            mycookie.Expires = DateTime.Now.AddYears(99);
            Response.AppendCookie(mycookie);


            EmployeeBALClient serviceEmp = new EmployeeBALClient();
            EmployeeInserItem empobj = new EmployeeInserItem();
            Convert.ToInt16(LoginSession.Year);
            ProjectStartYear();
            empobj.LoginPeriod = LoginSession.Period;

            #region Last Update Detail
            empobj.LastupdateDate = DateTime.Now;
            #endregion

            // Filled only by btnOKCopy_Click, so it is empty for a plain new employee.
            empobj.EItem.EmpOldNo = hfOldEmpNo.Value;
            empobj.EItem.EmpNo = txtEmployeeID.Text;
            empobj.EItem.Hireddate = string.IsNullOrEmpty(dtpHiredDateDetail.Text) ? default(DateTime) : Convert.ToDateTime(dtpHiredDateDetail.Text);
            empobj.EItem.OriginalHireddate = string.IsNullOrEmpty(dtpOriginalHiredDate.Text) ? default(DateTime) : Convert.ToDateTime(dtpOriginalHiredDate.Text);

            empobj.EItem.EmpName = txtFullName.Text;
            empobj.EItem.SurName = txtLastName.Text;
            empobj.EItem.MiddleName = txtMiddleName.Text;
            empobj.EItem.FirstName = txtFirstName.Text;
            empobj.EItem.EmpAlias = txtAlias.Text;
            empobj.EItem.EmpNativeName = txtNativeName.Text;
            empobj.EItem.Sex = ddlGender.SelectedValue;
            empobj.EItem.SexTitle = ddlTitle.SelectedValue.ToUpper();
            empobj.EItem.MaritalStatus = ddlMartialStatus.SelectedValue;
            empobj.EItem.Education = ddlEducation.SelectedValue;
            empobj.EItem.RaceCode = ddlRace.SelectedValue;
            empobj.EItem.Religion = ddlReligion.SelectedValue;
            empobj.EItem.Citizen = ddlCitizenship.SelectedValue;
            empobj.EItem.Nationality = ddlNationality.SelectedValue;
            empobj.EItem.CountryOfBirth = ddlCountryofBirth.SelectedValue;
            empobj.EItem.DateOfBirth = string.IsNullOrEmpty(dtpDateofBirth.Text) ? default(DateTime) : Convert.ToDateTime(dtpDateofBirth.Text);
            empobj.EItem.BloodType = ddlBloodType.SelectedValue;
            empobj.EItem.MAIDEN_NAME = txtmName.Text;
            empobj.EItem.NEW_IC_EXPIRED_DATE = string.IsNullOrEmpty(txtNricExpDate.Text) ? default(DateTime) : Convert.ToDateTime(txtNricExpDate.Text);    // [IE-365]
            empobj.EItem.PassportNumber = txtPassport.Text;
            empobj.EItem.PassportPlaceIssue = txtPlaceOfIssue.Text.ToUpper();

            empobj.EItem.PassportIssueDate = ((dtpPassportIssueDate.Text != string.Empty) ? Convert.ToDateTime(dtpPassportIssueDate.Text) : default(DateTime));
            empobj.EItem.PassportExpiredDate = ((dtpPassportExpDate.Text != string.Empty) ? Convert.ToDateTime(dtpPassportExpDate.Text) : default(DateTime));

            empobj.EItem.Spoken1 = ddlSpoken1.SelectedValue;
            empobj.EItem.Spoken2 = ddlSpoken2.SelectedValue;
            empobj.EItem.Spoken3 = ddlSpoken3.SelectedValue;
            empobj.EItem.Hobby1 = ddlHobby1.SelectedValue;
            empobj.EItem.Hobby2 = ddlHobby2.SelectedValue;
            empobj.EItem.Hobby3 = ddlHobby3.SelectedValue;
            empobj.EItem.Written1 = ddlWritten1.SelectedValue;
            empobj.EItem.Written2 = ddlWritten2.SelectedValue;
            empobj.EItem.Written3 = ddlWritten3.SelectedValue;

            empobj.EItem.Win_Id = txtADID.Text;

            #region Last Update Detail
            empobj.LastupdateDate = DateTime.Now;
            #endregion

            // Same photo rule as the update path, but no IsChangePhoto flag is raised for an
            // insert.
            empobj.EItem.EmpPhoto = null;
            if (!string.IsNullOrEmpty(emsPhotoUpload.FileName))
            {
                if (bValidateFileType())
                {
                    HttpPostedFile imgFile = emsPhotoUpload.PostedFile;
                    byte[] btDocumentBinary = new byte[imgFile.ContentLength];
                    imgFile.InputStream.Read(btDocumentBinary, 0, imgFile.ContentLength);
                    empobj.EItem.EmpPhoto = btDocumentBinary;
                }
            }

            empobj.EItem.BatchNo = txtBatchNo.Text;
            empobj.EItem.Is_epf_old = (chkIsSupervisor.Checked == true) ? "T" : "F";

            empobj.LOGIN_DB = System.Web.HttpContext.Current.Session["DbToken"] != null && !string.IsNullOrEmpty(((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database)
                 ? ((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database : System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"] != null ? System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString() : "";

            // For Indonesia the hidden income tax value goes into EmployerCpfReference, and the
            // NRIC doubles as EPass.
            if (EPayrollSession.Country == "INDONESIA")
            {
                empobj.EItem.EmployerCpfReference = hfIncomeTax.Value;
                empobj.EItem.Nric = txtNRIC.Text;

                empobj.EPass = txtNRIC.Text;
                empobj.FundAccNo = "";
                empobj.RfundCode1 = "NONE";
                empobj.RfundCode2 = "NONE";
                empobj.FundLevy = "NONE";
            }

            // Only SINGAPORE gets NRIC, levy and fund handling; a country that is neither
            // Indonesia nor Singapore leaves these fields unset by this method.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                #region FIN/NRIC

                // A blank NRIC leaves both Nric and FundAccNo unset; a non-blank one shorter than
                // nine characters throws in GetFundAccNumber.
                if (txtNRIC.Text.Trim() != string.Empty)
                {
                    empobj.EItem.Nric = txtNRIC.Text;
                    if (txtNRIC.Text.Trim() != string.Empty)
                    {
                        empobj.FundAccNo = GetFundAccNumber(txtNRIC.Text);
                    }
                }

                #endregion

                if (empobj.PayType == string.Empty)
                {
                    empobj.PayType = "SN";//by default nothing is selected & save as Monthly
                }

                empobj.FundLevy = "NONE";

                empobj.IncomeTaxAccNo = "";
                // The levy class follows nationality only when an NRIC is given: SING gives
                // CLASS1, SPR gives PR, and anything else keeps NONE. Without an NRIC the income
                // tax number stays empty and the levy stays NONE.
                if (txtNRIC.Text != string.Empty)
                {
                    empobj.IncomeTaxAccNo = txtNRIC.Text;
                    if (ddlNationality.SelectedValue.Trim().ToUpper() == "SING")
                    {
                        empobj.FundLevy = "CLASS1";
                    }
                    else if (ddlNationality.SelectedValue.Trim().ToUpper() == "SPR")
                    {
                        empobj.FundLevy = "PR";
                    }
                }


                // On insert the fund codes are always computed for Singapore, whereas an update
                // recomputes them only on the ViewState "FundCode" flag.
                string sFundCode1 = string.Empty; string sFundCode2 = string.Empty;
                GetFundCode(ddlNationality.SelectedValue, ddlRace.SelectedValue, ddlReligion.SelectedValue,
                            ref sFundCode1, ref sFundCode2);
                empobj.RfundCode1 = sFundCode1; //update of fund code
                empobj.RfundCode2 = sFundCode2;
            }

            empobj.EItem.PassportNumber = txtPassport.Text;
            empobj.EItem.PassportPlaceIssue = txtPlaceOfIssue.Text.ToUpper();
            empobj.EItem.PassportIssueDate = ((dtpPassportIssueDate.Text != string.Empty) ? Convert.ToDateTime(dtpPassportIssueDate.Text) : default(DateTime));
            empobj.EItem.PassportExpiredDate = ((dtpPassportExpDate.Text != string.Empty) ? Convert.ToDateTime(dtpPassportExpDate.Text) : default(DateTime));
            empobj.EItem.Spoken1 = ddlSpoken1.SelectedValue;
            empobj.EItem.Spoken2 = ddlSpoken2.SelectedValue;
            empobj.EItem.Spoken3 = ddlSpoken3.SelectedValue;
            empobj.EItem.Hobby1 = ddlHobby1.SelectedValue;
            empobj.EItem.Hobby2 = ddlHobby2.SelectedValue;
            empobj.EItem.Hobby3 = ddlHobby3.SelectedValue;
            empobj.EItem.Written1 = ddlWritten1.SelectedValue;
            empobj.EItem.Written2 = ddlWritten2.SelectedValue;
            empobj.EItem.Written3 = ddlWritten3.SelectedValue;

            empobj.EItem.Win_Id = txtADID.Text;

            #region Last Update Detail
            empobj.LastupdateDate = DateTime.Now;
            #endregion

            // A copy is inserted through the same add call (no copy service here), so it takes
            // the new employee's defaults too.
            {
                empobj.TerminationStatus = "AC";
                empobj.BatchGroup = "DEFAULT";
                empobj.Wptype = "NA";
                empobj.Eptype = "NA";
                empobj.NoticeBy = "M";

                if (EPayrollSession.Country == "INDONESIA")
                {
                    empobj.NkNo = "T";
                }
                else
                {
                    empobj.NkNo = "F";
                }

                empobj.FundClass = "F";
                empobj.IsChgangeFund = false;
                empobj.CostCentre = "NONE";
                empobj.Department = "NONE";
                empobj.Category = "NONE";
                empobj.Occupation = "NONE";
                empobj.Division = "NONE";
                empobj.Section = "NONE";
                empobj.Grade = "NONE";
                empobj.Classification = "NONE";
                empobj.BankID = "CHEQ";
                empobj.BankBranch = "000";

                #region Last Update Detail

                empobj.LastupdateDate = DateTime.Now;
                #endregion

                // Uses the session company in upper case unless it is empty or ALL, in which case
                // the record is filed under NONE.
                empobj.CompanyCode = (EPayrollSession.sCompanyCode.ToUpper() != string.Empty && EPayrollSession.sCompanyCode.ToUpper() != "ALL") ? EPayrollSession.sCompanyCode.ToUpper() : "NONE";
            }

            // hfCopyPayGroup is written only by a non-copy load, so a copy takes the pay group of
            // the employee last shown in full; a new employee gets STD.
            if (hfIsCopy.Value == "")
            {
                empobj.PayGroup = "STD";
            }
            else
            {
                empobj.PayGroup = hfCopyPayGroup.Value;
            }

            // Calls ProjectStartYear again, which reads the hired date box that was already
            // validated by the earlier Convert.ToDateTime above.
            empobj.Year = ProjectStartYear().ToString();

            {
                try
                {
                    serviceEmp.InsertEmployeeDB(empobj, accesstokenDB);
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }

            // Copy state is cleared only after the insert returns; when InsertEmployeeDB throws,
            // the catch rethrows, these lines are skipped and the copy values stay on the page.
            hfIsCopy.Value = "";
            hfOldEmpNo.Value = "";
            hfCopyPayGroup.Value = "";
        }
        #endregion

        #region "AutoComplete Functions"

        /// <summary>
        /// Static so that the static web methods, which run without a page instance, can build a
        /// token from the session values.
        /// </summary>
        protected static AccessTokenDB GetAccessTokenStatic()
        {
            AccessTokenDB atoken = new AccessTokenDB();
            atoken.SqlServer = EPayrollSession.SqlServerName;
            atoken.CompanyKey = LoginSession.Company;
            atoken.User = EPayrollSession.Empno;
            atoken.IsEncrypt = EPayrollSession.IsEncrypt;
            return atoken;
        }

        /// <summary>
        /// Returns one line per employee as "EMP_NO - EMP_NAME - SRNO", each ending in a newline,
        /// from the list cached in the session under employeedata_session. When that cache is empty
        /// it returns N_EMS.GetEmployeeForAutoComplete instead; Master_Delete_Click clears the
        /// cache so the deleted employee drops out.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string strEmp = string.Empty;
            string strRtn = string.Empty;

            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> ListEmp = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
                for (int i = 0; i < ListEmp.Count; i++)
                {
                    strEmp = ConvertUtil.ConvertObjToStr(ListEmp[i].EMP_NO + " - " + ListEmp[i].EMP_NAME + " - " + ListEmp[i].SRNO);
                    strRtn = strRtn + strEmp + Environment.NewLine;
                }

                return strRtn;
            }
            else
            {
                return N_EMS.GetEmployeeForAutoComplete();
            }
        }

        #endregion

        #region "web methods"

        /// <summary>
        /// Looks up an employee number for the client-side duplicate check. It returns "0" for an
        /// empty key, for no match and on any exception, and otherwise returns six fields joined by
        /// "$": number, name, NRIC, department, company and hired date, for example
        /// "E001$NAME$IC$DEPT$CO$date".
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmpID(string contextKey)
        {
            string sResult = "0";
            if (string.IsNullOrEmpty(contextKey))
            {
                return sResult;
            }
            try
            {
                AccessTokenDB atoken = GetAccessTokenStatic();
                EmployeeBALClient service = new EmployeeBALClient();
                var servEmpBalResult = new EmployeeInfo();
                EmployeeQueryItem qitem = new EmployeeQueryItem
                {
                    EmpNo = contextKey,
                };

                servEmpBalResult = service.CheckDuplicateEmpNoDB(qitem, atoken);

                var sResultArr = new string[6];

                if (servEmpBalResult != null)
                {

                    sResultArr[0] = servEmpBalResult.EMP_NO.ToString().Trim();
                    sResultArr[1] = servEmpBalResult.EMP_NAME.ToString().Trim();
                    sResultArr[2] = servEmpBalResult.NEW_IC.ToString().Trim();
                    sResultArr[3] = servEmpBalResult.DEPARTMENT_CODE.Trim();
                    sResultArr[4] = servEmpBalResult.COMPANYCODE.Trim();
                    sResultArr[5] = servEmpBalResult.HIRED_DATE.ToShortDateString();

                    // The service answer counts as a duplicate only when its trimmed number equals
                    // the key ignoring case, so " e001" matches a stored "E001".
                    if (sResultArr[0].ToUpper().Trim() == contextKey.Trim().ToUpper())
                    {
                        sResult = sResultArr[0] + "$" + sResultArr[1] + "$" + sResultArr[2] + "$" + sResultArr[3] + "$" + sResultArr[4] + "$" + sResultArr[5];
                        return sResult;
                    }
                }

                service.Close();
                qitem = null;
                return sResult;

            }
            catch (Exception ex)
            {
                // Errors are reported with a null page and the caller still receives "0".
                MsgBox.ErrCatch(null, ex);
                return sResult;
            }

        }

        /// <summary>
        /// Checks an NRIC for duplicates and returns "0" for an empty input or no match, four
        /// "$"-joined fields (number, name, NRIC, fund account number) on a match, and null on any
        /// exception.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetDuplicateNRIC(string newic)
        {
            var strDuplicateRtn = new string[4];
            string RESULT = "0";

            if (string.IsNullOrEmpty(newic))
            {
                return RESULT;
            }

            try
            {
                AccessTokenDB atoken = GetAccessTokenStatic();
                EmployeeBALClient service = new EmployeeBALClient();
                EmployeeQueryItem qitem = new EmployeeQueryItem
                {
                    NewIc = newic
                };
                EmployeeInfo servEmpBalResult = new EmployeeInfo();
                servEmpBalResult = service.CheckDuplicateNricDB(qitem, atoken);

                var strResult1Arr = new string[6];

                if (servEmpBalResult != null)
                {

                    strDuplicateRtn[0] = servEmpBalResult.EMP_NO.Trim();
                    strDuplicateRtn[1] = servEmpBalResult.EMP_NAME.Trim();
                    strDuplicateRtn[2] = servEmpBalResult.NEW_IC.Trim();
                    strDuplicateRtn[3] = servEmpBalResult.FUND_AC_NO.Trim();


                }

                // The stored NRIC is trimmed but the input is not, and the comparison is
                // case-sensitive, so an input with surrounding spaces or in different case returns
                // "0". When the service returns null, the array slot stays null and also gives
                // "0".
                if (strDuplicateRtn[2] == newic)
                {
                    return RESULT = strDuplicateRtn[0] + "$" + strDuplicateRtn[1] + "$" + strDuplicateRtn[2] + "$" + strDuplicateRtn[3];

                }
                else
                {
                    return RESULT;
                }
            }
            catch
            {
                return null; ;
            }


        }
        #endregion

        #region dropdown bind

        /// <summary>
        /// Fetches all twelve code categories in one service call and then splits the result per
        /// category with FindAll, binding each list and inserting a blank item at index 0. When the
        /// service returns null, every list gets only the blank item, so the later FindByValue
        /// lookups fall back to the blank value.
        /// </summary>
        void DropdownBind()
        {
            CodeItem ci = new CodeItem
            {
                IsActive = Convert.ToInt32(eDropDownList.ActiveStatus.Active)
            };

            CodeBALClient sevCode = new CodeBALClient();
            var svcResultData = new List<CodeAndDescItem>();
            List<CategoryItem> catlist = new List<CategoryItem>();
            #region insert code

            CategoryItem c = new CategoryItem();
            c.Category = CodeType.TitleCode.GetEnumToString();
            catlist.Add(c);
            c = new CategoryItem();
            c.Category = CodeType.MaritalStatusCode.GetEnumToString();
            catlist.Add(c);
            c = new CategoryItem();
            c.Category = CodeType.RaceCode.GetEnumToString();
            catlist.Add(c);

            c = new CategoryItem();
            c.Category = CodeType.ReligionCode.GetEnumToString();
            catlist.Add(c);

            c = new CategoryItem();
            c.Category = CodeType.NationalityCode.GetEnumToString();
            catlist.Add(c);

            c = new CategoryItem();
            c.Category = CodeType.EducationCode.GetEnumToString();
            catlist.Add(c);

            c = new CategoryItem();
            c.Category = CodeType.BloodtypeCode.GetEnumToString();
            catlist.Add(c);

            c = new CategoryItem();
            c.Category = CodeType.COBCode.GetEnumToString();
            catlist.Add(c);

            c = new CategoryItem();
            c.Category = CodeType.CitizenshipCode.GetEnumToString();
            catlist.Add(c);

            c = new CategoryItem();
            c.Category = CodeType.SpokenCode.GetEnumToString();
            catlist.Add(c);

            c = new CategoryItem();
            c.Category = CodeType.WrittenCode.GetEnumToString();
            catlist.Add(c);

            c = new CategoryItem();
            c.Category = CodeType.HobbyCode.GetEnumToString();
            catlist.Add(c);



            #endregion


            // Only active codes are requested (IsActive on ci), so a stored employee code that is
            // no longer returned shows as blank when the record loads.
            svcResultData = sevCode.LoadCodeAndDescWithCategoryIn(ci, catlist, accesstokenDB);


            catlist = null;
            ci = null;
            c = null;

            if (svcResultData == null)
            {
                ddlMartialStatus.Items.Insert(0, new ListItem("", ""));
                ddlRace.Items.Insert(0, new ListItem("", ""));
                ddlReligion.Items.Insert(0, new ListItem("", ""));
                ddlNationality.Items.Insert(0, new ListItem("", ""));
                ddlEducation.Items.Insert(0, new ListItem("", ""));
                ddlBloodType.Items.Insert(0, new ListItem("", ""));
                ddlCountryofBirth.Items.Insert(0, new ListItem("", ""));
                ddlCitizenship.Items.Insert(0, new ListItem("", ""));
                ddlSpoken1.Items.Insert(0, new ListItem("", ""));
                ddlSpoken2.Items.Insert(0, new ListItem("", ""));
                ddlSpoken3.Items.Insert(0, new ListItem("", ""));
                ddlWritten1.Items.Insert(0, new ListItem("", ""));
                ddlWritten2.Items.Insert(0, new ListItem("", ""));
                ddlWritten3.Items.Insert(0, new ListItem("", ""));
                ddlHobby1.Items.Insert(0, new ListItem("", ""));
                ddlHobby2.Items.Insert(0, new ListItem("", ""));
                ddlHobby3.Items.Insert(0, new ListItem("", ""));
                ddlValidYear.Items.Insert(0, new ListItem("", ""));
                ddlTitle.Items.Insert(0, new ListItem("", ""));
            }
            else
            {
                List<CodeAndDescItem> results = new List<CodeAndDescItem>();


                results = svcResultData.FindAll(delegate
                (CodeAndDescItem x)
                {
                    return x.CATEGORY == CodeType.TitleCode.GetEnumToString();
                }
                );

                // Titles go through a DataTable so that the first column can be trimmed and
                // upper-cased. This keeps the list values matching SexTitle.ToUpper() when a
                // record loads and when it is saved. With no title codes the list gets no blank
                // item either.
                if (results.Count > 0)
                {
                    DataTable dt = results.ToTable();
                    foreach (DataRow drow in dt.Rows)
                    {
                        if (!drow.IsNull(0))
                        {
                            drow[0] = !String.IsNullOrEmpty(drow[0].ToString().Trim()) ? drow[0].ToString().Trim().ToUpper() : "";
                        }
                    }

                    ddlTitle.DataSource = dt;
                    ddlTitle.DataBind();
                    dt.Dispose();
                    results = null;
                    ddlTitle.Items.Insert(0, new ListItem("", ""));
                }

                results = new List<CodeAndDescItem>();
                results = svcResultData.FindAll(delegate
                            (CodeAndDescItem x)
                            {
                                return x.CATEGORY == CodeType.MaritalStatusCode.GetEnumToString();
                            }
                            );
                // The remaining lists are bound straight from the filtered items without any case
                // change.
                ddlMartialStatus.DataSource = results;
                ddlMartialStatus.DataBind();
                ddlMartialStatus.Items.Insert(0, new ListItem("", ""));


                results = new List<CodeAndDescItem>();
                results = svcResultData.FindAll(delegate
                            (CodeAndDescItem x)
                            {
                                return x.CATEGORY == CodeType.RaceCode.GetEnumToString();
                            }
                            );
                ddlRace.DataSource = results;
                ddlRace.DataBind();
                ddlRace.Items.Insert(0, new ListItem("", ""));

                results = new List<CodeAndDescItem>();
                results = svcResultData.FindAll(delegate
                            (CodeAndDescItem x)
                            {
                                return x.CATEGORY == CodeType.ReligionCode.GetEnumToString();
                            }
                            );
                ddlReligion.DataSource = results;
                ddlReligion.DataBind();
                ddlReligion.Items.Insert(0, new ListItem("", ""));

                results = new List<CodeAndDescItem>();
                results = svcResultData.FindAll(delegate
                            (CodeAndDescItem x)
                            {
                                return x.CATEGORY == CodeType.NationalityCode.GetEnumToString();
                            }
                            );
                ddlNationality.DataSource = results;
                ddlNationality.DataBind();
                ddlNationality.Items.Insert(0, new ListItem("", ""));

                results = new List<CodeAndDescItem>();
                results = svcResultData.FindAll(delegate
                            (CodeAndDescItem x)
                            {
                                return x.CATEGORY == CodeType.EducationCode.GetEnumToString();

                            }

                            );
                ddlEducation.DataSource = results;
                ddlEducation.DataBind();
                ddlEducation.Items.Insert(0, new ListItem("", ""));

                results = new List<CodeAndDescItem>();
                results = svcResultData.FindAll(delegate
                            (CodeAndDescItem x)
                            {
                                return x.CATEGORY == CodeType.BloodtypeCode.GetEnumToString();
                            }

                            );
                ddlBloodType.DataSource = results;
                ddlBloodType.DataBind();
                ddlBloodType.Items.Insert(0, new ListItem("", ""));

                results = new List<CodeAndDescItem>();
                results = svcResultData.FindAll(delegate
                            (CodeAndDescItem x)
                            {
                                return x.CATEGORY == CodeType.COBCode.GetEnumToString();

                            }

                            );
                ddlCountryofBirth.DataSource = results;
                ddlCountryofBirth.DataBind();
                ddlCountryofBirth.Items.Insert(0, new ListItem("", ""));

                results = new List<CodeAndDescItem>();
                results = svcResultData.FindAll(delegate
                            (CodeAndDescItem x)
                            {
                                return x.CATEGORY == CodeType.CitizenshipCode.GetEnumToString();
                            }
                            );
                ddlCitizenship.DataSource = results;
                ddlCitizenship.DataBind();
                ddlCitizenship.Items.Insert(0, new ListItem("", ""));

                //Spoken 1/2/3 uses one category
                results = new List<CodeAndDescItem>();
                results = svcResultData.FindAll(delegate
                            (CodeAndDescItem x)
                            {
                                return x.CATEGORY == CodeType.SpokenCode.GetEnumToString();
                            }
                            );
                // One filtered list is bound to all three controls, so each of the three choices
                // offers the same codes.
                ddlSpoken1.DataSource = results;
                ddlSpoken1.DataBind();
                ddlSpoken1.Items.Insert(0, new ListItem("", ""));
                ddlSpoken2.DataSource = results;
                ddlSpoken2.DataBind();
                ddlSpoken2.Items.Insert(0, new ListItem("", ""));
                ddlSpoken3.DataSource = results;
                ddlSpoken3.DataBind();
                ddlSpoken3.Items.Insert(0, new ListItem("", ""));

                //Written 1/2/3 uses one category
                results = new List<CodeAndDescItem>();
                results = svcResultData.FindAll(delegate
                            (CodeAndDescItem x)
                            {
                                return x.CATEGORY == CodeType.WrittenCode.GetEnumToString();
                            }
                            );
                ddlWritten1.DataSource = results;
                ddlWritten1.DataBind();
                ddlWritten1.Items.Insert(0, new ListItem("", ""));
                ddlWritten2.DataSource = results;
                ddlWritten2.DataBind();
                ddlWritten2.Items.Insert(0, new ListItem("", ""));
                ddlWritten3.DataSource = results;
                ddlWritten3.DataBind();
                ddlWritten3.Items.Insert(0, new ListItem("", ""));

                results = new List<CodeAndDescItem>();
                results = svcResultData.FindAll(delegate
                            (CodeAndDescItem x)
                            {
                                return x.CATEGORY == CodeType.HobbyCode.GetEnumToString();
                            }
                );
                ddlHobby1.DataSource = results;
                ddlHobby1.DataBind();
                ddlHobby1.Items.Insert(0, new ListItem("", ""));
                ddlHobby2.DataSource = results;
                ddlHobby2.DataBind();
                ddlHobby2.Items.Insert(0, new ListItem("", ""));
                ddlHobby3.DataSource = results;
                ddlHobby3.DataBind();
                ddlHobby3.Items.Insert(0, new ListItem("", ""));


                // ddlValidYear gets only the leading blank from this method; its value is set from
                // passport dates in LoadEmployeeByEmpNO.
                ddlValidYear.Items.Insert(0, new ListItem("", ""));
                results = null;
            }
            // Closes the service client only after every list is bound, because svcResultData is
            // kept until the last FindAll.
            sevCode.Close(); //close service connection.
        }

        /// <summary>
        /// Hands the current number and name to the master so its employee selector reflects the
        /// event (SAVE or CANCEL).
        /// </summary>
        private void ReLoadEmployee(string EventName)
        {
            string empid = txtEmployeeID.Text;
            string empname = txtFullName.Text;
            Master.ReLoadEmployee(EventName, empid, empname);
        }

        /// <summary>
        /// Loads an employee into the form. In copy mode it reads txtOriginalEmpNo and fills only
        /// the gender, title, coded lists and panel choice, so the number, names, dates and NRIC
        /// already typed for the new employee stay in place. Otherwise it fills every field,
        /// records the selection in the session, and recomputes age and service length. It returns
        /// 0 when the load completes; failures propagate to the caller.
        /// </summary>
        private int LoadEmployeeByEmpNO(bool Isdelete, bool IsCopy)
        {
            if (IsCopy)
            {
                empID = txtOriginalEmpNo.Text;
            }
            else
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text; empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }
                #region SetCss Background-Color

                // On a delete the background call gets an empty number, and the block at 1662 then
                // reads the master's current selection again for the load.
                if (empID != string.Empty)
                {
                    if (Isdelete)
                    {
                        empID = "";
                    }
                    Master.SetBackGroundColorForEmpSelectionByDate(empID);
                }

                #endregion
            }
            if (Isdelete)
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text; empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }
            }


            // A copy load leaves the session selection on the employee being edited.
            if (!IsCopy)
            {
                EPayrollSession.SelectedEmpNo = empID;
                EPayrollSession.SelectedEmpName = empName;
            }
            int result = 0;

            EmployeeBALClient service = new EmployeeBALClient();
            var req = new EmployeeItem();
            try
            {
                req = service.LoadEmployeeByEmpNoDB(empID, accesstokenDB);

                btnRemoveImage.Visible = false;

                if (!IsCopy)
                {
                    // A default(DateTime) from the service means no date and is shown as an empty
                    // box.
                    dtpHiredDateDetail.Text = req.Hireddate != default(DateTime) ? Convert.ToDateTime(req.Hireddate).ToShortDateString() : "";
                    dtpOriginalHiredDate.Text = req.OriginalHireddate != default(DateTime) ? Convert.ToDateTime(req.OriginalHireddate).ToShortDateString() : "";
                    dtpDateofBirth.Text = req.DateOfBirth != default(DateTime) ? Convert.ToDateTime(req.DateOfBirth).ToShortDateString() : "";
                    dtpPassportIssueDate.Text = (req.PassportIssueDate != default(DateTime)) ? Convert.ToDateTime(req.PassportIssueDate).ToShortDateString() : "";
                    dtpPassportExpDate.Text = (req.PassportExpiredDate != default(DateTime)) ? Convert.ToDateTime(req.PassportExpiredDate).ToShortDateString() : "";

                    //Added new for Passport Valid year
                    txtNricExpDate.Text = (req.NEW_IC_EXPIRED_DATE != default(DateTime)) ? req.NEW_IC_EXPIRED_DATE.ToShortDateString() : ""; // [IE-365]
                    txtmName.Text = req.MAIDEN_NAME; // [IE-365]

                    // The valid-year list is set from the difference of the calendar years only.
                    // Issue 1 May 2018 and expiry 30 April 2028 give 10; issue 31 Dec 2018 and
                    // expiry 1 Jan 2019 give 1. Either year being 1900 leaves the list blank, and
                    // a difference of zero or less also leaves it blank and shows a prompt.
                    if (!string.IsNullOrEmpty(dtpPassportIssueDate.Text) && !string.IsNullOrEmpty(dtpPassportExpDate.Text))
                    {
                        //get issued date and expired date
                        DateTime dPassportIssueDate = Convert.ToDateTime(dtpPassportIssueDate.Text);
                        int iYear1 = dPassportIssueDate.Year;
                        DateTime dPassportExpirDate = Convert.ToDateTime(dtpPassportExpDate.Text);
                        int iYear2 = dPassportExpirDate.Year;
                        if (iYear1 != 1900 && iYear2 != 1900)
                        {
                            int iYear = iYear2 - iYear1;
                            if (iYear <= 0)
                            {
                                ddlValidYear.SelectedValue = string.Empty;                               
                                MsgBox.MsgPrompt(Page, "Invalid Passport valid year");
                            }
                            else
                            {
                                ddlValidYear.SelectedValue = Convert.ToString(iYear);
                            }
                        }
                        else
                        {
                            ddlValidYear.SelectedValue = string.Empty;
                        }
                    }
                    else
                    {
                        ddlValidYear.SelectedValue = string.Empty;
                    }

                    txtEmployeeID.Text = empID;
                    txtFirstName.Text = req.FirstName;
                    txtFullName.Text = req.Value;
                    txtLastName.Text = req.SurName;
                    txtMiddleName.Text = req.MiddleName;
                    txtAlias.Text = req.EmpAlias;
                    txtNativeName.Text = req.EmpNativeName;
                    txtBatchNo.Text = req.BatchNo;
                    txtNRIC.Text = req.Nric;
                    // The loaded NRIC and FIN are kept in hidden fields; hfFIN decides in
                    // UpdateEmloyeeDetail whether NRIC is sent on update.
                    hfOldNRIC.Value = req.Nric;
                    hfFIN.Value = req.FIN;
                    txtPassport.Text = req.PassportNumber;
                    txtPlaceOfIssue.Text = req.PassportPlaceIssue;
                    chkIsSupervisor.Checked = (req.Is_epf_old == "T") ? true : false;
                }

                //cookies
                showlanguagehobby.Attributes.Add("style", "display:none");
                chkLanHob.Checked = false;
                if (Request.Cookies["show_language_box"] != null)
                {
                    string readSWHValue = Request.Cookies["show_language_box"].Values["boolShowSWH"];
                    chkLanHob.Checked = (readSWHValue == "T") ? true : false;

                    if (chkLanHob.Checked)
                    {
                        showlanguagehobby.Attributes.Add("style", "display:block");
                    }
                    else
                    {
                        showlanguagehobby.Attributes.Add("style", "display:none");
                    }
                }


                // Gender is set without a lookup; every other list falls back to the blank item
                // when the stored code is not among its items.
                ddlGender.SelectedValue = req.Sex;
                // Title is looked up in upper case to match the upper-cased values that
                // DropdownBind gave the list.
                ddlTitle.SelectedValue = ddlTitle.Items.FindByValue(req.SexTitle.ToUpper().Trim()) != null ? req.SexTitle.ToUpper() : "";
                ddlMartialStatus.SelectedValue = ddlMartialStatus.Items.FindByValue(req.MaritalStatus) != null ? req.MaritalStatus : "";
                ddlCountryofBirth.SelectedValue = ddlCountryofBirth.Items.FindByValue(req.CountryOfBirth) != null ? req.CountryOfBirth : "";
                ddlEducation.SelectedValue = ddlEducation.Items.FindByValue(req.Education) != null ? req.Education : "";
                ddlBloodType.SelectedValue = ddlBloodType.Items.FindByValue(req.BloodType) != null ? req.BloodType : "";
                ddlRace.SelectedValue = ddlRace.Items.FindByValue(req.RaceCode) != null ? req.RaceCode : "";
                ddlReligion.SelectedValue = ddlReligion.Items.FindByValue(req.Religion) != null ? req.Religion : "";
                ddlCitizenship.SelectedValue = ddlCitizenship.Items.FindByValue(req.Citizen) != null ? req.Citizen : "";
                ddlNationality.SelectedValue = ddlNationality.Items.FindByValue(req.Nationality) != null ? req.Nationality : "";

                ddlSpoken1.SelectedValue = ddlSpoken1.Items.FindByValue(req.Spoken1) != null ? req.Spoken1 : "";
                ddlSpoken2.SelectedValue = ddlSpoken2.Items.FindByValue(req.Spoken2) != null ? req.Spoken2 : "";
                ddlSpoken3.SelectedValue = ddlSpoken3.Items.FindByValue(req.Spoken3) != null ? req.Spoken3 : "";
                ddlWritten1.SelectedValue = ddlWritten1.Items.FindByValue(req.Written1) != null ? req.Written1 : "";
                ddlWritten2.SelectedValue = ddlWritten2.Items.FindByValue(req.Written2) != null ? req.Written2 : "";
                ddlWritten3.SelectedValue = ddlWritten3.Items.FindByValue(req.Written3) != null ? req.Written3 : "";
                ddlHobby1.SelectedValue = ddlHobby1.Items.FindByValue(req.Hobby1) != null ? req.Hobby1 : "";
                ddlHobby2.SelectedValue = ddlHobby2.Items.FindByValue(req.Hobby2) != null ? req.Hobby2 : "";
                ddlHobby3.SelectedValue = ddlHobby3.Items.FindByValue(req.Hobby3) != null ? req.Hobby3 : "";

                if (!IsCopy)
                {
                    txtADID.Text = req.Win_Id.Trim();


                    if (req.EmpPhoto != null && req.EmpPhoto.Length != 0)
                    {
                        // A stored photo is served through the upload handler, keyed by the
                        // employee number; with no photo the default image is shown and the remove
                        // button stays hidden.
                        imgEmpPhoto.ImageUrl = "../Handler/UploadPhoto.ashx?empID=" + empID;
                        btnRemoveImage.Visible = true;
                    }
                    else
                    {
                        imgEmpPhoto.ImageUrl = "../../Image/Enterprise/DefaultEmployee.jpg";
                    }

                    // Snapshot of the loaded dates; Master_Save_Click compares hidDob with the
                    // date box to raise IsChangeDOB on update.
                    hfHiredDate.Value = Convert.ToDateTime(req.Hireddate).ToShortDateString();
                    hidDob.Value = Convert.ToDateTime(req.DateOfBirth).ToShortDateString();
                    

                    hfRace.Value = req.RaceCode;
                    hfCopyPayGroup.Value = req.PayGroup;


                    // Both calculations read the date boxes, so they run after the boxes are
                    // filled above.
                    CalculateAge();
                    GetServiceYear();
                }

            }
            catch (Exception exc)
            {
                result = 1;
                throw exc;
            }

            service.Close();
            req = null;

            return result;
        }

        #endregion

        #region buttons

        /// <summary>
        /// Add/New the Employee Information
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Master_New_Click(object sender, System.EventArgs e)
        {

            // Checks run in order: restricted user, query access, then headcount. Each failure
            // shows a message and returns before the form is cleared.
            if (!RestrictedUser())
            {
                return;
            }
            if (!CheckUserAccess())
            {
                IsPageRefresh = false;
                Master.DisableAndEnable(true, "");
                MsgBoxPayroll(Page, MessageIcon.Warning, "Your Query Access right has missing criteria (COMPANY = NONE).<br>Please contact your administrator for assistance.");
                return;
            }



            // Remaining headcount is the subscribed count minus the current count. With 50
            // subscribed and 45 used, 5 remain, so an info message is shown and adding continues;
            // with 50 of 50 used, 0 remain, so adding is blocked and IS_HEADCOUNT_MAX is set.
            int iheadcount = EPayrollSession.iHeadCount;
            int iheadcountsubscribed = EPayrollSession.iHeadCountSubscribed - iheadcount;
            if (iheadcountsubscribed <= 0)
            {
                string strMessage = "Dear Customer, you already hit the maximum headcount that you have subscribed.\\n " +
                                    "Kindly contact Contoso Ltd to upgrade headcount.";
                MsgBoxPayroll(Page, MessageIcon.Warning, strMessage);
                Master.DisableAndEnable(true, "");
                IS_HEADCOUNT_MAX = true;
                return;
            }
            else if (iheadcountsubscribed <= 10 && iheadcountsubscribed > 0)
            {
                string strMessage = "Dear Customer, you only have " + iheadcountsubscribed + " available headcount" +
                                    " before hit the maximum headcount that you have subscribed.\\n" +
                                    "Kindly contact Contoso Ltd to upgrade headcount.";
                MsgBoxPayroll(Page, MessageIcon.Info, strMessage);
            }

            //Employee number for next screen selection..
            if (txtEmployeeID.Text != string.Empty)
            {
                // Kept in view state so Master_Cancel_Click can return to the employee that was
                // showing before New.
                ViewState["emp_no"] = txtEmployeeID.Text;
                ViewState["emp_name"] = txtFullName.Text;
            }

            // Clearing the master selector leaves no employee selected while the new record is
            // being entered.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                Master.txtEmpID_Master.Text = "";
                Master.txtEmpName_Master.Text = "";

            }
            else
            {
                Master.ddlEmp_Master.Items.Clear();
            }

            hfNewAdd.Value = "AddNew";

            DetailClearData();

            txtEmployeeID.Enabled = true;
            imgEmpPhoto.ImageUrl = "../../Image/Enterprise/DefaultEmployee.jpg";
            //Default textbox focus when click add
            ScriptManager manager = (ScriptManager)Master.FindControl("ScriptManager1");
            manager.SetFocus(txtEmployeeID.ClientID);
            txtNRIC.Enabled = true;

            ddlGender.SelectedValue = ""; //init
            ddlTitle.SelectedValue = ""; //init
            dtpDateofBirth.Text = string.Empty;

            //enabling Hired date change
            dtpHiredDateDetail.Attributes.Remove("readonly");
            chkIsSupervisor.Checked = false;
            txtBatchNo.Text = string.Empty;

            //disable valid year on click for new
            if (dtpPassportIssueDate.Text == string.Empty)
            {
                ddlValidYear.Enabled = false;
            }
            txtEmployeeID.ForeColor = System.Drawing.Color.Black;
            txtEmployeeID.Font.Bold = false;
            txtFullName.ForeColor = System.Drawing.Color.Black;
            txtFullName.Font.Bold = false;
            lblServiceYear.Text = "";
            ddlValidYear.SelectedValue = "";
            hfOldNRIC.Value = "";
            hfFIN.Value = "";
            txtADID.Text = "";
            lblOriginalServiceYear.Text = "";
            lblAgeOfEmployee.Text = "";

            if (Page.IsValid)
            {
                this.SetDirtyOff();
            }

        }

        /// <summary>
        /// Update the Employee detail.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Master_Save_Click(object sender, System.EventArgs e)
        {

            // Stops for restricted users and for a blank employee number before anything is saved.
            if (!RestrictedUser())
            {
                return;
            }
            if (txtEmployeeID.Text == string.Empty)
            {
                MsgBox.MsgPrompt(Page, "Employee No cannot blank.");
                return;
            }

            // Insert path: save, refresh the master selector, remember the new employee in the
            // session, count one more head, and send the browser to the career page with param=new
            // through a client script block.
            if (btnNew.CommandArgument.ToLower() == "addnew")
            {
                SaveEmployee();
                ReLoadEmployee("SAVE");

                EPayrollSession.SelectedEmpNo = txtEmployeeID.Text;
                EPayrollSession.SelectedEmpName = txtFullName.Text;

                if (Page.IsValid)
                {
                    EPayrollSession.iHeadCount++;
                    Session["newempno"] = txtEmployeeID.Text;
                    Session["newempname"] = txtFullName.Text;

                    string script = string.Empty;
                    script += "window.location='N_Career.aspx?param=new';";


                    ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), "callEmsCareer", script, true);
                }
            }
            else
            {
                // Update path: write the panel cookie, fill empobj from the form, flag a changed
                // birth date, then call UpdateEmployeeDB and show the update message.
                EmployeeInserItem empobj = new EmployeeInserItem();
                EmployeeBALClient serviceemp = new EmployeeBALClient();


                //cookies
                if (chkLanHob.Checked)
                {
                    showlanguagehobby.Attributes.Add("style", "display:block");
                }
                else
                {
                    showlanguagehobby.Attributes.Add("style", "display:none");
                }

                mycookie.Values["boolShowSWH"] = chkLanHob.Checked ? "T" : "F";
                mycookie.Expires = DateTime.Now.AddYears(99);
                Response.AppendCookie(mycookie);

                UpdateEmloyeeDetail(empobj);
                // The birth date counts as changed whenever the box text differs from the date
                // captured at load time.
                if (hidDob.Value != dtpDateofBirth.Text)
                {
                    empobj.IsChangeDOB = true;
                }
                serviceemp.UpdateEmployeeDB(empobj, accesstokenDB);
                JqueryMsgBox(Page, true, MsgBoxMessageType.Update, "EMS-Details", false);

                // Response.Redirect ends the response, so the Close and cleanup after it run only
                // when no photo was added.
                if (isPhotoAdded)
                {
                    Response.Redirect(Request.Url.ToString());
                }

                serviceemp.Close();
                empobj = null;
            }
            // Clearing the argument takes the page out of add-new mode, so PreRender reloads the
            // saved record.
            btnNew.CommandArgument = "";

            if (Page.IsValid)
            {
                this.SetDirtyOff();
            }
        }
        protected void pbProgress_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
        }

        /// <summary>
        /// Delete the Employee information.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Master_Delete_Click(object sender, System.EventArgs e)
        {
            // Deletes the employee picked in the master, then either resets the page when it was
            // the only one or loads the next selection.
            if (!RestrictedUser())
            {
                return;
            }
            // Setting "addnew" makes PreRender skip its own reload in this request, because the
            // branches below already handle what is displayed.
            btnNew.CommandArgument = "addnew";
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text; empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }

            EmployeeBALClient serviceemp;
            EmployeeQueryItem empobj;

            try
            {
                serviceemp = new EmployeeBALClient();
                empobj = new EmployeeQueryItem();

                empobj.Period = LoginSession.Period;
                empobj.Cycle = LoginSession.Cycle;
                empobj.EmpNo = empID;

                serviceemp.DeleteEmployeeDB(empobj, accesstokenDB);

                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MsgBoxMessageType.Delete);

                serviceemp.Close();
            }
            catch (Exception exc)
            {
                throw exc;
            }

            EPayrollSession.SelectedEmpNo = null;
            empID = null;


            // Drops the cached autocomplete list so the deleted employee no longer appears in
            // GetEmployeeSearchID.
            Session["employeedata_session"] = null;
            // A headcount label of "1" means the deleted employee was the last one: the master is
            // reloaded empty and the form is cleared, with IsPageRefresh keeping PreRender from
            // loading anything.
            if (Master.lblTotalHeadCount_Master.Text == "1")
            {
                {
                    IsPageRefresh = true;
                    Master.ReLoadEmployee("DELETE", "", "");
                    DetailClearData();
                }
            }
            else
            {
                // Otherwise the autocomplete data is rebuilt and LoadEmployeeByEmpNO reads the
                // master's new selection.
                N_EMS.GetEmployeeForAutoComplete();
                LoadEmployeeByEmpNO(true, false);
            }

            if (Page.IsValid)
            {
                // The session headcount drops by one only when the page is valid.
                EPayrollSession.iHeadCount--;//minus off 1 from headcount
                this.SetDirtyOff();

            }


        }

        /// <summary>
        /// Cancel the EMS Screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Master_Cancel_Click(object sender, System.EventArgs e)
        {

            // Restores the employee saved by Master_New_Click before asking the master to reload
            // it.
            if (ViewState["emp_no"] != null)
            {
                txtEmployeeID.Text = (string)ViewState["emp_no"];
            }

            if (ViewState["emp_name"] != null)
            {
                txtFullName.Text = (string)ViewState["emp_name"];
            }

            // With no employee to return to, the page is requested again from scratch, which also
            // resets copy and add-new state.
            if (txtEmployeeID.Text.Trim() == string.Empty)
            {

                Response.Redirect(Request.Url.ToString());
            }
            else
            {
                ReLoadEmployee("CANCEL");
            }

            hfIsCopy.Value = "";
            hfOldEmpNo.Value = "";
            hfCopyPayGroup.Value = "";

            if (Page.IsValid)
            {
                this.SetDirtyOff();
            }
        }

        /// <summary>
        /// Reloads one code list named by hfCodeType from the service, then selects
        /// hfNewSelectedValue when that code is now present. hfCodeType must name one of the eight
        /// categories tested below, since ddl is only assigned for those.
        /// </summary>
        protected void LoadDropdown()
        {
            CodeItem ci = new CodeItem
            {
                IsActive = Convert.ToInt32(eDropDownList.ActiveStatus.Active)
            };
            DropDownList ddl = null;

            string codetype = hfCodeType.Value;

            if (codetype == CodeType.TitleCode.GetEnumToString())
            {
                ddl = ddlTitle;
            }

            if (codetype == CodeType.MaritalStatusCode.GetEnumToString())
            {
                ddl = ddlMartialStatus;
            }

            if (codetype == CodeType.EducationCode.GetEnumToString())
            {
                ddl = ddlEducation;
            }

            if (codetype == CodeType.RaceCode.GetEnumToString())
            {
                ddl = ddlRace;
            }

            if (codetype == CodeType.ReligionCode.GetEnumToString())
            {
                ddl = ddlReligion;
            }

            if (codetype == CodeType.NationalityCode.GetEnumToString())
            {
                ddl = ddlNationality;
            }

            if (codetype == CodeType.CitizenshipCode.GetEnumToString())
            {
                ddl = ddlCitizenship;
            }

            if (codetype == CodeType.COBCode.GetEnumToString())
            {
                ddl = ddlCountryofBirth;
            }


            CodeBALClient sevCode = new CodeBALClient();
            var svcResultData = new List<CodeAndDescItem>();
            List<CategoryItem> catlist = new List<CategoryItem>();
            #region insert code

            CategoryItem c = new CategoryItem();
            c.Category = codetype;
            catlist.Add(c);
            #endregion


            svcResultData = sevCode.LoadCodeAndDescWithCategoryIn(ci, catlist, accesstokenDB);


            catlist = null;
            ci = null;


            List<CodeAndDescItem> results = new List<CodeAndDescItem>();


            results = svcResultData.FindAll(delegate
            (CodeAndDescItem x)
            {
                return x.CATEGORY == codetype;
            }
                );

            // Titles are upper-cased through a DataTable just as in DropdownBind, so values stay
            // comparable with SexTitle.ToUpper().
            if (codetype == CodeType.TitleCode.GetEnumToString())
            {
                if (results.Count > 0)
                {
                    DataTable dt = results.ToTable();
                    foreach (DataRow drow in dt.Rows)
                    {
                        if (!drow.IsNull(0))
                        {
                            drow[0] = !String.IsNullOrEmpty(drow[0].ToString().Trim()) ? drow[0].ToString().Trim().ToUpper() : "";
                        }
                    }

                    ddlTitle.DataSource = dt;
                    ddlTitle.DataBind();
                    dt.Dispose();
                    results = null;
                    ddlTitle.Items.Insert(0, new ListItem("", ""));
                }
            }

            else
            {
                ddl.DataSource = results;
                ddl.DataBind();
                ddl.Items.Insert(0, new ListItem("", ""));
            }

            results = null;
            sevCode.Close();

            // hfCodeAdd and hfNewSelectedValue are cleared only after the new code is found and
            // selected; otherwise they keep their values.
            if (ddl.Items.FindByValue(hfNewSelectedValue.Value) != null)
            {
                ddl.SelectedValue = hfNewSelectedValue.Value;
                hfCodeAdd.Value = "";
                hfNewSelectedValue.Value = "";
            }
        }
        #endregion

        /// <summary>
        /// Removes the stored photo of the master's selected employee and shows the default image;
        /// any failure is shown as a prompt instead of being thrown.
        /// </summary>
        protected void btnRemoveImage_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }
            try
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text; empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }
                EmployeeQueryItem empobj = new EmployeeQueryItem();
                EmployeeBALClient serviceemp = new EmployeeBALClient();

                empobj.EmpNo = empID;

                serviceemp.DeletePhotoDB(empobj, accesstokenDB);
                imgEmpPhoto.ImageUrl = "../../Image/Enterprise/DefaultEmployee.jpg";

                serviceemp.Close();
                empobj = null;
            }
            catch (Exception exc)
            {
                MsgBox.MsgPrompt(Page, exc.Message);
            }
        }

        /// <summary>
        /// Sets the passport expiry to the issue date plus the chosen years, minus one day.
        /// Example: issue 15 March 2020 with 5 years gives 14 March 2025. A blank choice copies the
        /// issue date. IsPageRefresh keeps PreRender from replacing these values with the stored
        /// record.
        /// </summary>
        protected void ddlValidYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            if (!string.IsNullOrEmpty(dtpPassportIssueDate.Text))
            {
                DateTime dDate = Convert.ToDateTime(dtpPassportIssueDate.Text);

                if (ddlValidYear.SelectedValue != string.Empty)
                {
                    DateTime dDateAdd = dDate.AddYears(Convert.ToInt32(ddlValidYear.SelectedValue));
                    dtpPassportExpDate.Text = Convert.ToString(dDateAdd.AddDays(-1).ToShortDateString());
                    ddlValidYear.Enabled = true;
                }
                else
                {
                    dtpPassportExpDate.Text = dtpPassportIssueDate.Text;
                }
            }
        }

        /// <summary>
        /// Copy: IsPageRefresh stops PreRender from reloading the selected employee, and the copy
        /// load fills only the shared coded fields from the source. hfIsCopy and hfOldEmpNo then
        /// make the next Save insert with the source's number in EmpOldNo.
        /// </summary>
        protected void btnOKCopy_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            LoadEmployeeByEmpNO(false, true);
            hfIsCopy.Value = "1";
            hfOldEmpNo.Value = txtOriginalEmpNo.Text;
        }

        #region auto rpt pop up trigger

        /// <summary>
        /// Holds the next-show date from the session, reduced to its short date string.
        /// </summary>
        private string IsShowAgain = "";  //get user yes show again dialog box ..by referencing EPayrollSession.sIsShowAgain  ie y or n
        /// <summary>
        /// Sets ShowDialog to 1 unless the stored next-show date says to wait. With no stored date
        /// the dialog always shows. In daily mode (D) it is skipped only when the stored date
        /// equals today. In any other mode it shows on a Monday, when the stored date is today or
        /// earlier, or on the first day of the month, and is skipped otherwise.
        /// </summary>
        protected void ShowAutoPromtBy()
        {
            bool AutoProm = true;

            IsShowAgain = EPayrollSession.sIsShowAgain;

            if (!string.IsNullOrEmpty(IsShowAgain))
            {
                IsShowAgain = Convert.ToDateTime(IsShowAgain).ToShortDateString();
            }

            string getDate = DateTime.Now.ToString("dd/MM/yyyy");
            getDate = Convert.ToDateTime(getDate).ToShortDateString();

            string getDayInWeek = DateTime.Now.DayOfWeek.ToString();

            DateTime firstDayOfTheMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            if (!string.IsNullOrEmpty(IsShowAgain))
            {
                if (EPayrollSession.ShowAutoPromtBy == "D")//daily
                {
                    // DateTime.Compare returns 0 only when both dates are equal.
                    int i = DateTime.Compare(Convert.ToDateTime(IsShowAgain), Convert.ToDateTime(getDate));

                    if (i == 0)//is equal today date
                    {
                        AutoProm = false;
                    }
                }
                else if (getDayInWeek.Equals(System.DayOfWeek.Monday.ToString())) //weekly=monday
                {
                    AutoProm = true;
                }
                else if (Convert.ToDateTime(IsShowAgain) <= Convert.ToDateTime(getDate))
                {
                    AutoProm = true;
                }
                else if (firstDayOfTheMonth.ToShortDateString() == DateTime.Now.ToShortDateString()) //monthly
                {
                    AutoProm = true;
                }
                else
                {
                    AutoProm = false;
                }
            }
            if (AutoProm)
            {

                ShowDialog = 1;
            }
        }

        #region report
        /// <summary>
        /// Counts auto-prompt rows for the session user and login period through the adapter on the
        /// page's DbConn. A non-zero count opens the report dialog and leaves the user id in the
        /// session; zero shows "No record to display". OpenDB and CloseDB bracket the adapter call.
        /// </summary>
        protected void AutoPromtReport()
        {
            OpenDB();

            Lorrerex.eSolution.ePayroll.Class.AutoPromptProfileItem ctype = new Lorrerex.eSolution.ePayroll.Class.AutoPromptProfileItem();
            ctype.UserId = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            ctype.Period = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();

            int iCount = 0;
            AutoPromptAdapter ccdb = new AutoPromptAdapter();
            ccdb.OpenDataTablebyDateField_Thet(ref DbConn, false, ctype, ref iCount, null);

            if (iCount != 0)
            {
                Session["UserId"] = ((EPayrollToken)Session["EPayrollToken"]).SUserId;

                string winFeatures = "center=yes,edge=raised,help=no,resizable=1,scrollbars=1,status=1,";
                string getSrc = "../ReportFlex/AutoPromptingDialogue.aspx?";
                ShowDialogPopup(Page, getSrc, winFeatures);
            }
            else
            {
                MsgBox.MsgPrompt(Page, "No record to display.");
            }

            CloseDB();
        }

        /// <summary>
        /// for auto rpt
        /// </summary>
        private void UpdateIsShowAgainRPT()
        {
            // Stores the next date for the auto-prompt dialog: today for daily, today plus 7 days
            // for weekly, plus one month for monthly, and plus 99 years for any other setting. The
            // session copy is updated only after the database call succeeds, so ShowAutoPromtBy on
            // the next load reads the same value without fetching it again.
            UserSetupBO ctype = new UserSetupBO();
            EmployeeBALClient serviceemp = new EmployeeBALClient();

            #region initial check
            if (string.IsNullOrEmpty(EPayrollSession.sUserId))
            {
                // Falls back to the login employee number when no user profile id is in the
                // session.
                ctype.USERID = LoginSession.EmpNo; //bring default emp no in token for rpt checking;if no profile setup
            }
            else
            {
                ctype.USERID = EPayrollSession.sUserId;
            }
            #endregion

            if (EPayrollSession.ShowAutoPromtBy == "D") //daily-trigger next/effective day
            {
                ctype.IS_SHOW_AGAIN = Extensions.ToDateTime(DateTime.Now);
            }
            else if (EPayrollSession.ShowAutoPromtBy == "W")//weekly
            {
                ctype.IS_SHOW_AGAIN = Extensions.ToDateTime(DateTime.Now.AddDays(7));
            }
            else if (EPayrollSession.ShowAutoPromtBy == "M")//monthly
            {
                ctype.IS_SHOW_AGAIN = Extensions.ToDateTime(DateTime.Now.AddMonths(1));
            }
            else//never=silent
            {
                ctype.IS_SHOW_AGAIN = Extensions.ToDateTime(DateTime.Now.AddYears(99));
            }

            try
            {
                serviceemp.AutoPromptIsShowAgainDB(ctype, accesstokenDB);   //adding isshow again data to db
                EPayrollSession.sIsShowAgain = ctype.IS_SHOW_AGAIN.ToShortDateString();
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        #endregion

        #endregion

        #region event handler
        /// <summary>
        /// OK opens the report first; the next-show date is stored only when the checkbox was
        /// ticked, while Cancel below always stores it.
        /// </summary>
        protected void btnChangeOk_Click(object sender, EventArgs e)
        {
            //redirect to report
            AutoPromtReport();

            //if check box is checked, store the next prompt date
            if (chkAPromtShow.Checked)
            {
                UpdateIsShowAgainRPT();
            }

        }
        protected void btnChangeCancel_Click(object sender, EventArgs e)
        {
            UpdateIsShowAgainRPT();
        }
        #endregion

        #region dirty
        /// <summary>
        /// Registers a startup script that sets the hidden BP_bIsDirty field to 'false' and isClean
        /// to false when that field exists. The fixed key "setdirtyoff" means repeated calls in one
        /// request register the script once.
        /// </summary>
        public void SetDirtyOff()
        {
            string script = "";
            script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script += "if (dty != null) { dty.value='false';isClean=false; }\r\n";

            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", script, true);
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// Gives the page typed access to the N_EMS master so the employee selector, buttons and
        /// reload methods can be used without casts at each call.
        /// </summary>
        public N_EMS Master
        {
            get { return (N_EMS)Page.Master; }
        }
        #endregion

        #endregion
    }
}
