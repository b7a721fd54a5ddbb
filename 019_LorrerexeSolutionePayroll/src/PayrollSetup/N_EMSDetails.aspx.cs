/*
 * Runs the employee details page of the payroll setup screens: it shows, creates, copies, updates
 * and deletes one employee's personal record, with the employee picked through the master page's
 * selector. Page_Init wires the master's New, Save, Delete and Cancel buttons to handlers here,
 * Page_Load reads setup parameters and binds the code lists, and Page_PreRender reloads the
 * selected employee into the form on each rendered request before applying country, customization
 * and access rules to the controls. Saving copies the form into an Employee object, adds default
 * career, bank, employment and misc data for new records, and passes it to the employee service.
 * Static web methods serve the browser's duplicate checks, search list and date helpers.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CrystalDecisions.Web;
using CrystalDecisions.Shared;
using Lorrerex.WebUtil;
using Lorrerex.Web.Misc;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters.Shared;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.PayPara1Service;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.PayGroupService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.ReportMainService;
using Lorrerex.eSolution.ePayroll.UserService;
using Lorrerex.DbUtil;
using System.Linq;
using System.Web.Services;
using System.Web.Script.Services;
using DataAccess;
using EO.Web;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using Bank = Lorrerex.eSolution.ePayroll.BO.Bank;
    public partial class N_EMSDetails : EPayrollBasePage
    {
        /// <summary>
        /// Employee number being worked on. Handlers fill it from the master's text box or
        /// drop-down, as EPayrollSession.ShowDropdownList decides, or from txtOriginalEmpNo while
        /// copying.
        /// </summary>
        private string empID;
        /// <summary>
        /// Only filled when the master uses its text-box mode ("F"); in drop-down mode it keeps
        /// whatever it last held.
        /// </summary>
        private string empName;
        private string sIsAccessQuery = string.Empty;
        private string sCompanyCode = "NONE";
        private string sEpayCusTORMENEX = string.Empty;
        private string sCompanyProfileCode = string.Empty;
        private string sRetiredAge = string.Empty;
        System.Collections.ArrayList sArrCompanyStatutory = new System.Collections.ArrayList();
        private string sCompanyCPFAcc = string.Empty;
        private string sFundCodeGen = string.Empty;
        private string IsEaddress = string.Empty;
        private string currencycode = string.Empty;
        private double dHiredAge = 0.00;
        private string sMultiCur = string.Empty;
        private string smonth = string.Empty;
        /// <summary>
        /// Set by UpdateEmloyeeDetail when a valid photo arrives with an update; the Save handler
        /// then redirects to the same URL so the page is rebuilt and shows the new picture.
        /// </summary>
        private bool isPhotoAdded = false;
        /// <summary>
        /// Set when a save fails or is refused; Page_PreRender reads it in the same request to
        /// disable the New and Delete buttons for that response.
        /// </summary>
        private bool bIsError = false;
        /// <summary>
        /// Cookie "show_language_box" whose boolShowSWH value ("T" or "F") remembers whether the
        /// language and hobby panel is open. SaveEmployee and UpdateEmployee write it with a
        /// 99-year expiry; LoadEmployeeByEmpNO reads it back on every load.
        /// </summary>
        private HttpCookie mycookie = new HttpCookie("show_language_box");
        private bool IsPageRefresh = false;
        private string IsShowAgain = "";
        /// <summary>
        /// Set by Master_New_Click when no headcount is left; Page_PreRender then clears
        /// btnNew.CommandArgument so the page does not stay in add-new mode.
        /// </summary>
        private bool IS_HEADCOUNT_MAX = false;
        /// <summary>
        /// Built in Page_Load and passed to every service call made by this page instance. The
        /// static web methods cannot see it and build their own through GetAccessTokenStatic.
        /// </summary>
        private AccessToken accesstoken = null;
        /// <summary>
        /// Setup parameter; the values "1" and "2" make the service generate employee numbers,
        /// disable the ID box and show the company picker. Some checks also treat any non-empty
        /// value as on.
        /// </summary>
        public string AutoGenerateNumber = string.Empty;
        /// <summary>
        /// When "1", UpdateEmloyeeDetail takes the income tax number from hfIncomeTax instead of
        /// the NRIC text.
        /// </summary>
        private string EnabledIncomeTaxField = string.Empty;
        public string seqOfName = string.Empty;
        private string IsAutoPromptInIconMenu = string.Empty; //iconmenu autoprompt
        /// <summary>
        /// Pattern applied case-insensitively to the trimmed full name on save; an empty value
        /// turns the check off. NameRegMessage is the text shown on failure, with a default used
        /// when it is blank.
        /// </summary>
        public String NameRegularExpression = string.Empty;
        public String NameRegMessage = string.Empty;
        /// <summary>
        /// Static, so it is shared by every request in the application: each Page_Load overwrites
        /// it and the static CalculateDate reads it, seeing whatever value the latest load stored.
        /// Before any load it is empty, which counts as not disabled.
        /// </summary>
        private static string DisabledAutoPuplateValidityAndExpiredDate = string.Empty;
        /// <summary>
        /// Filled from the user's data by DisableControlOnHideWageQuery; "Y" makes any configured
        /// header disable its control whatever the control's value.
        /// </summary>
        private string isLockHideWageQuery = string.Empty;
        /// <summary>
        /// Setup parameter; "1" makes Page_PreRender run the per-field disabling of
        /// DisableControlOnHideWageQuery.
        /// </summary>
        private string isEnhancedAccessControl = string.Empty;

        #region Properties

        /// <summary>
        /// Typed view of the N_EMS master page, which owns the employee selector, the
        /// New/Save/Delete/Cancel buttons, the head-count label and the click events this page
        /// subscribes to.
        /// </summary>
        public N_EMS Master
        {
            get
            {
                return (N_EMS)base.Master;
            }
        }

        /// <summary>
        /// Looked up on the master in each Page_Load. btnNew.CommandArgument carries the add-new
        /// state ("addnew", compared without case in most places) that Save, Page_PreRender and the
        /// headcount check read.
        /// </summary>
        Button btnNew;
        Button btnDelete;
        Button btnSave;


        //persist value when close window
        public int ShowDialog
        {
            get
            {
                return _ShowDialog;
            }
            set
            {
                _ShowDialog = value;
            }
        }
        int _ShowDialog;

        public string ShowURL
        {
            get
            {
                return _ShowURL;
            }
            set
            {
                _ShowURL = value;
            }
        }
        string _ShowURL;

        #endregion

        #region Page Load & Page PreRender & Page Init

        /// <summary>
        /// A restricted user may not act on the record whose number equals their own profile
        /// employee no. The comparison upper-cases both sides.
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y")
            {
                // control restricted, check for user
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    // The master shows either a free-text box or a drop-down, so the selected
                    // number is read from whichever one is in use; the same choice recurs in
                    // DeleteEmployee, LoadEmployeeByEmpNO and btnRemoveImage_Click.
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
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Access denied. Restricted User's Record Access.", false);
                    // Each button handler checks this first and stops before touching data when it
                    // returns false.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs on every request, before any button handler, so each handler sees setup parameters,
        /// the access token and the dialogs already in place.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Hidden on every request; Master_New_Click shows it again for the customization that
            // picks pay type and tenure.
            fieldCheers.Visible = false;
            // Same node id that DeletePhotoAccess filters the user's access table on.
            Master.PageAccess = "200010";
            HtmlAnchor anchor = (HtmlAnchor)Master.FindControl("linkEms");
            anchor.Attributes.Add("class", "nav-link active");
            Master.hidPage_Master.Value = "ems_detail";
            btnSave = (Button)Master.FindControl("btnSave");
            // Save must do a full postback because a file upload control's posted file is not sent
            // by an asynchronous partial postback.
            ScriptManager.GetCurrent(this).RegisterPostBackControl(btnSave);
            btnNew = (Button)Master.FindControl("btnNew");
            btnDelete = (Button)Master.FindControl("btnDelete");
            // Login month, used with the login year in CalculateAge.
            smonth = LoginSession.Month;
            BaseAdapter adpt = new BaseAdapter();
            // Setup parameters are read fresh on each request rather than kept in view state, so a
            // change in setup takes effect on the next postback.
            string defaultMaxLength = adpt.LoadSetupParam("fullname_maxlength", "ePayroll");
            AutoGenerateNumber = adpt.LoadSetupParam("autogenerate_number", "ePayroll");
            IsAutoPromptInIconMenu = adpt.LoadSetupParam("auto_prompt_in_iconmenu", "ePayroll").Trim();
            EnabledIncomeTaxField = adpt.LoadSetupParam("enabled_incometax_field", "ePayroll");
            seqOfName = adpt.LoadSetupParam("seq_of_name", "ePayroll");
            NameRegularExpression = adpt.LoadSetupParamNoUpper("name_regular_expression", "ePayroll");
            NameRegMessage = adpt.LoadSetupParamDescNoUpper("name_regular_expression", "ePayroll");
            DisabledAutoPuplateValidityAndExpiredDate = adpt.LoadSetupParamNoUpper("disable_auto_populate", "ePayroll");
            isEnhancedAccessControl = adpt.LoadSetupParam("enhanced_access_ctrl", "ePayroll");
            

            // Stored upper-cased so later comparisons need not care about case.
            if (seqOfName != "")
                seqOfName = seqOfName.ToUpper().ToTrim();

            if (string.IsNullOrEmpty(defaultMaxLength.Trim()) == false)
            {
                // The total length is shared evenly by the three name parts: a setting of 90 gives
                // 30 to each part and 90 to the full name. The value must parse as a 16-bit number
                // or the conversion throws.
                int iFieldMaxlength = Convert.ToInt16(defaultMaxLength) / 3;
                txtFirstName.MaxLength = iFieldMaxlength;    // hardcode length by 3 because need to find spaces for 3 name fields
                txtMiddleName.MaxLength = iFieldMaxlength;
                txtLastName.MaxLength = iFieldMaxlength;
                txtFullName.MaxLength = (Int32)Convert.ToInt16(defaultMaxLength);
            }


            // Form to Avoid DataChange
            if (!Page.IsPostBack)
            {
                // Only set on first load; the listed button IDs are exempt from the base page's
                // data-change prompt.
                fieldIxnetra.Visible = false;
                this.CheckForDataChanges = true;
                this.BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew","btnActivateRegin", "btnChange" };          
            }

            // Must be built before the EmsApproval test and before DropdownBind below, which
            // passes it to the code and company services.
            accesstoken = GetAccessToken();
            if (accesstoken.EmsApproval != "Y")
            {
                fieldSetEmsApproval.Visible = false;
            }

            if (!Page.IsPostBack)
            {
                // A fresh visit clears any copy state and the selected employee held in session.
                hfIsCopy.Value = "";
                hfOldEmpNo.Value = "";
                hfCopyPayGroup.Value = "";
                EPayrollSession.SelectedEmpNo = string.Empty;
                Master.txtSrNo_Master.Text = "0";
                DropdownBind();
                BindLangWriteHobby();
                // Each name box calls the client keyup() handler when a key is released.
                txtFirstName.Attributes.Add("onKeyUp", "javascript:keyup();");
                txtMiddleName.Attributes.Add("onKeyUp", "javascript:keyup();");
                txtLastName.Attributes.Add("onKeyUp", "javascript:keyup();");
                hfNewAdd.Value = "";
                Session["emp_full_name"] = txtFullName.Text;

                // Runs on first load only, and only for Singapore logins.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    CodeService.CodeBALClient clientObj = new CodeService.CodeBALClient();
                    clientObj.CheckForNewColumn(accesstoken);
                }
            }

            // Disabled on every request; Master_New_Click runs after this and re-enables them for
            // a new record, so its setting wins for that response.
            ddlDepartment2.Enabled = false;
            ddlCompanyCode2.Enabled = false;

            // Dialogs are registered again on each request; the last argument follows the language
            // and hobby checkbox.
            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID,
             "Employee Search", 685, false, true,
             JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch",
             "../PayrollSetup/EmployeeSearch.aspx", (chkLanHob.Checked ? true : false));

            JQueryDialogWithOverFlow("divDuplicateEmpNo",
                btnDuplicateEmpID.ID,
                "Information",
                575,
                false, true,
                JQueryUIEffectShow.highlight,
                JQueryUIEffectHide.fade, false, (chkLanHob.Checked ? true : false));

            JQueryDialogWithOverFlow("divDuplicateNRIC",
               btnDuplicateNric.ID,
               "Information",
               575,
               false, true,
               JQueryUIEffectShow.highlight,
               JQueryUIEffectHide.fade, false, (chkLanHob.Checked ? true : false));

            LoadValidationDialog(400, false);
            JqueryConfirmDialog(85);
            JqueryConfirmDialog("YES", "NO");
            
            
            // For Indonesia, all custom attributes are removed from the NRIC box, its length
            // becomes 18, and the expiry date and maiden name fields appear.
            if (EPayrollSession.Country == "INDONESIA")
            {
                txtNRIC.Attributes.Clear();
                txtNRIC.MaxLength = 18;
                lblNricExpDate.Visible = true;
                txtNricExpDate.Visible = true;
                lblmName.Visible = true;
                txtmName.Visible = true;
            }
            
            // Singapore relabels the NRIC field and shows the HR checkbox.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                lblNRIC.Text = "NRIC / FIN No.";
                chkIsHR.Visible = true;
            }
        }

        /// <summary>
        /// Runs after the button handlers, so the reload below overwrites form values with the
        /// stored record of whatever the master now selects. The order of the later steps matters,
        /// because each can override the visibility or enabled state set before it.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // A failed save in this request leaves New and Delete unusable until the next request.
            if (bIsError)
            {
                btnNew.Enabled = false;
                btnDelete.Enabled = false;
            }

            // Reloads the selected employee on every render. When a handler has cleared the master
            // selection, as New does, this load finds no employee and returns early, leaving the
            // cleared form in place.
            LoadEmployeeByEmpNO(false, false);           

            // Headcount exhausted: leave add-new mode so Save will not insert.
            if (IS_HEADCOUNT_MAX)
                btnNew.CommandArgument = "";

            SetDirtyOff();

            // Controls that only serve Malaysian records are hidden for every other country.
            if (EPayrollSession.Country != "MALAYSIA")
            {
                tdNricMY.Visible = false;
                lblIcType.Visible = false;
                ddlLocalPR.Visible = false;
                lblGLEntityCode.Visible = false;
                ddlGLEntityCode.Visible = false;
                CodeSetupGLE.Visible = false;
                IssuedCountryDT.Visible = false;
                IssuedCountryDT2.Visible = false;
            }

            if (EPayrollSession.Country == "MALAYSIA")
            {
                tdNricSG.Visible = false;
                tdMalNRIC.Visible = true;
                
                // The GL entity code controls appear only when the show_gl_entity_code setup
                // parameter is "1".
                BaseAdapter Ano = new BaseAdapter();
                string sIsShowGLCode = Ano.LoadSetupParam("show_gl_entity_code", "ePayroll");

                if (sIsShowGLCode == "1")
                {
                    ddlGLEntityCode.Visible = true;
                    lblGLEntityCode.Visible = true;
                    CodeSetupGLE.Visible = true;
                }
            }
            
            // One customization locks the ID and name fields and caps the ID at seven characters;
            // another locks only the ID; otherwise auto-numbering alone locks the ID box.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                txtEmployeeID.Enabled = false;
                txtEmployeeID.MaxLength = 7;
                txtFirstName.Enabled = false;
                txtMiddleName.Enabled = false;
                txtLastName.Enabled = false;
                txtAlias.Enabled = false;
                txtNativeName.Enabled = false;
                ddlCitizenship.Enabled = false;
                redStarReligion.Visible = true;
            }
            else if (EPayrollSession.Customize_Company == "CHEERS")
            {
                txtEmployeeID.Enabled = false;
                spanEducationRequired.Visible = true;
            }
            else
            {
                if (AutoGenerateNumber == "1" || AutoGenerateNumber == "2")
                    txtEmployeeID.Enabled = false;
            }
           
            // Checked after the customization block so that, while adding a new record, it can
            // re-enable an ID box the lines above disabled.
            if (ConfigurationManager.AppSettings["DoNotAutoGenerateEmpNo"] != null)
            {
                if (ConfigurationManager.AppSettings["DoNotAutoGenerateEmpNo"] == "1")
                {
                    if (btnNew.CommandArgument.ToLower() == "addnew")
                        txtEmployeeID.Enabled = true;
                }
            }

            // Overrides the full-name length set in Page_Load for this customization.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                txtFullName.MaxLength = 88;
                spanEducationRequired.Visible = true;
            }          
            // Runs after the reload, which may have shown the remove-photo button;
            // DeletePhotoAccess hides it again and re-shows it only with delete rights.
            DeletePhotoAccess();         
           
            // Runs last so its per-field disabling overrides every enabled state set above.
            if (isEnhancedAccessControl == "1")
            {
                DisableControlOnHideWageQuery();
            }
        }

        /// <summary>
        /// Hides the remove-photo button, then shows it only if the user's access row for node
        /// 200010 has ALLOW_DELETE equal to "T". With no EPayrollToken in session the button is
        /// left as it was.
        /// </summary>
        private void DeletePhotoAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataTable dTbl = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dView = new DataView(dTbl);
                btnRemoveImage.Visible = false;

                dView.RowFilter = "NODE_ID = '200010'";
                if (dView != null)
                {
                    if (dView.Count > 0)
                    {
                        if (dView[0]["ALLOW_DELETE"].ToString() == "T")
                            btnRemoveImage.Visible = true;
                    }
                }
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            // The master raises its button events after Load, so the handlers are attached here in
            // Init, before any event can fire.
            Master.MasterNewButton_Click += new EventHandler(Master_New_Click);
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterDeleteButton_Click += new EventHandler(Master_Delete_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
        }
        #endregion

        /// <summary>
        /// Kept in ViewState so it survives postbacks; reads 0 until first set.
        /// </summary>
        public int intCurIndex
        {
            get
            {
                if (this.ViewState["intCurIndex"] != null)
                    return (int)this.ViewState["intCurIndex"];
                else
                    return 0;
            }
            set
            {
                this.ViewState["intCurIndex"] = value;
            }
        }

        #region Method

        #region Load, Clear & Refresh Methods

        /// <summary>
        /// Resets the identity fields to blank and today's hire dates. Each drop-down default is
        /// applied only when that value exists in the list; otherwise the blank item is chosen.
        /// </summary>
        private void LoadDefaultData()
        {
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
            if (EPayrollSession.Country == "MALAYSIA")
            {
                ddlGLEntityCode.SelectedValue = ddlGLEntityCode.Items.FindByValue("NONE") != null ? "NONE" : "";
            }

            if (EPayrollSession.Customize_Company == "LORREVEX")
                ddlNationality.SelectedValue = ddlNationality.Items.FindByValue("NONE") != null ? "NONE" : "";
            else
                ddlNationality.SelectedValue = ddlNationality.Items.FindByValue("SING") != null ? "NONE" : "";
            txtNRIC.Text = string.Empty;
            txtPassport.Text = string.Empty;
            hfNric.Value = string.Empty;
            dtpHiredDateDetail.Text = ConvertUtil.ConvertObjToDateTime(DateTime.Today).ToShortDateString();
            dtpOriginalHiredDate.Text = ConvertUtil.ConvertObjToDateTime(DateTime.Today).ToShortDateString();
            dtpPassportIssueDate.Text = string.Empty;
            dtpPassportExpDate.Text = string.Empty;
        }

        /// <summary>
        /// Clears the form for a new record, then sets country-specific defaults for citizenship,
        /// nationality and country of birth.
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

            // When the list has no "S", the previous marital status stays selected.
            if (ddlMartialStatus.Items.FindByValue("S") != null)
                ddlMartialStatus.SelectedValue = "S";


            if (ddlEducation.Items.FindByValue("NONE") != null)
                ddlEducation.SelectedValue = "NONE";
            else
                ddlEducation.SelectedValue = "";

            ddlBloodType.SelectedValue = string.Empty;
            // Set directly, so the race and religion lists must contain a "NONE" item.
            ddlRace.SelectedValue = "NONE";
            ddlReligion.SelectedValue = "NONE";
            if (EPayrollSession.Country == "INDONESIA")
            {
                if (ddlCitizenship.Items.FindByValue("INDO") != null)
                    ddlCitizenship.SelectedValue = "INDO";

                if (ddlNationality.Items.FindByValue("INDO") != null)
                    ddlNationality.SelectedValue = "INDO";

                if (ddlCountryofBirth.Items.FindByValue("INDONESIA") != null)
                    ddlCountryofBirth.SelectedValue = "INDONESIA";
                
                // Indonesia also clears the maiden name box.
                if (txtmName.Text != null)
                    txtmName.Text = string.Empty;
            }
            else if (EPayrollSession.Country == "MALAYSIA")
            {
                // Malaysia defaults to local, clears both IC boxes and picks the "NONE" GL entity
                // code when present.
                ddlLocalPR.SelectedValue = "L";
                txtMalNRIC.Text = "";
                txtMalOldIc.Text = "";

                if (ddlGLEntityCode.Items.FindByValue("NONE") != null)
                    ddlGLEntityCode.SelectedValue = "NONE";
                else
                    ddlGLEntityCode.SelectedValue = "";

                // If a Malaysian default code is missing, a warning is shown and the method
                // returns at once, so every field reset after this point keeps its old value.
                if (ddlNationality.Items.FindByValue("MY") == null)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please go to Code Setup Page to add Default Code.{ Nationality: MY }", false);
                    return;
                }
                ddlNationality.SelectedValue = "MY";

                if (ddlCitizenship.Items.FindByValue("MY") == null)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please go to Code Setup Page to add Default Code.{ Citizenship: MY }", false);
                    return;
                }
                ddlCitizenship.SelectedValue = "MY";

                if (ddlCountryofBirth.Items.FindByValue("MY") == null)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please go to Code Setup Page to add Default Code.{ Country of Birth: MY}", false);
                    return;
                }
                ddlCountryofBirth.SelectedValue = "MY";


            }
            else
            {
                // Other countries fall back to "NONE" where the lists have it, otherwise blank.
                ddlCitizenship.SelectedValue = ddlCitizenship.Items.FindByValue("NONE") != null ? "NONE" : "";
                ddlNationality.SelectedValue = ddlNationality.Items.FindByValue("NONE") != null ? "NONE" : "";
                ddlCountryofBirth.SelectedValue = ddlCountryofBirth.Items.FindByValue("NONE") != null ? "NONE" : "";
            }
            txtNRIC.Text = string.Empty;
            txtPassport.Text = string.Empty;
            hfNric.Value = string.Empty;
            // Both hire dates default to today, in the server's short date format.
            dtpHiredDateDetail.Text = ConvertUtil.ConvertObjToDateTime(DateTime.Today).ToShortDateString();
            dtpOriginalHiredDate.Text = ConvertUtil.ConvertObjToDateTime(DateTime.Today).ToShortDateString();
            dtpPassportIssueDate.Text = string.Empty;
            dtpPassportExpDate.Text = string.Empty;
            dtpDateofBirth.Text = "";
            ddlTitle.SelectedValue = "";
            hfAdId.Value = string.Empty;
            txtADID.Text = string.Empty;
        }

        /// <summary>
        /// Builds the fund account number from an NRIC: the first eight characters, a dot, and a
        /// digit mapped from the ninth character. For example "S1234567A" gives "S1234567.1" and a
        /// final "J" gives ".0".
        /// </summary>
        protected string GetFundAccNumber(string nric)
        {
            string lastAlphabet = string.Empty;
            string resultValue = string.Empty;
            string fundAccNumber = string.Empty;

            // With SkipNricAlphabet on, anything not exactly nine characters returns "". Without
            // that setting the length is not checked here, so callers must pass at least nine
            // characters.
            if (EPayrollSession.SkipNricAlphabet == "1")
            {
                if (nric.Length != 9)
                    return "";
            }

            lastAlphabet = nric.Substring(8, 1);

            if (lastAlphabet == "A")
            {
                resultValue = "1";
            }
            else if (lastAlphabet == "B")
            {
                resultValue = "2";
            }
            else if (lastAlphabet == "C")
            {
                resultValue = "3";
            }
            else if (lastAlphabet == "D")
            {
                resultValue = "4";
            }
            else if (lastAlphabet == "E")
            {
                resultValue = "5";
            }
            else if (lastAlphabet == "F")
            {
                resultValue = "6";
            }
            else if (lastAlphabet == "G")
            {
                resultValue = "7";
            }
            else if (lastAlphabet == "H")
            {
                resultValue = "8";
            }
            else if (lastAlphabet == "I")
            {
                resultValue = "9";
            }
            else if (lastAlphabet == "Z")
            {
                resultValue = "-";
            }
            else if (lastAlphabet == "J")
            {
                resultValue = "0";
            }
            else
            {
                // Any other final character returns "" when SkipNricAlphabet is on; otherwise the
                // result ends with a bare dot, e.g. "S1234567.".
                if (EPayrollSession.SkipNricAlphabet == "1")
                    return "";
            }

            fundAccNumber = nric.Substring(0, 8) + "." + resultValue;

            return fundAccNumber;
        }

        /// <summary>
        /// Chooses the two fund codes for a Singapore employee from nationality, race, religion and
        /// fund levy, writing them through the ref parameters. Religion "MUSLIM" is handled per
        /// nationality and race; every other religion uses race plus residency for the first code
        /// and always "NONE" for the second. Inputs matching no branch still get assigned values.
        /// </summary>
        public void GetFundCode(string sNalitality, string sRace
                                   , string sReligion, string FundLevy
                                   , ref string sFundCode1, ref string sFundCode2)
        {
            switch (sReligion)
            {
                case "MUSLIM":
                    // Citizens ("SING") and "SPR" share the same race table: a Malay-coded race
                    // gets MOSQ alone, other listed races get their race fund first and MOSQ
                    // second, and "NONE" gets MOSQ alone.
                    switch (sNalitality)
                    {
                        case "SING":
                            if (sRace == "MALAY" || sRace == "MALA")
                            {
                                sFundCode1 = "MOSQ";
                                sFundCode2 = "NONE";
                            }
                            else if (sRace == "CHIN")
                            {
                                sFundCode1 = "CDAC";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "INDI")
                            {
                                sFundCode1 = "SINDA";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "EURA")
                            {
                                sFundCode1 = "EUCF";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "NONE")
                            {
                                sFundCode1 = "MOSQ";
                                sFundCode2 = "NONE";
                            }
                            else
                            {
                                // Unlisted races get nothing under one customization and MOSQ
                                // alone otherwise.
                                if (EPayrollSession.Customize_Company == "LORREVEX")
                                {
                                    sFundCode1 = "NONE";
                                    sFundCode2 = "NONE";
                                }
                                else
                                {
                                    sFundCode1 = "MOSQ";
                                    sFundCode2 = "NONE";
                                }
                            }
                            break;
                        case "SPR":
                            if (sRace == "MALAY" || sRace == "MALA")
                            {
                                sFundCode1 = "MOSQ";
                                sFundCode2 = "NONE";
                            }
                            else if (sRace == "CHIN")
                            {
                                sFundCode1 = "CDAC";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "INDI")
                            {
                                sFundCode1 = "SINDA";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "EURA")
                            {
                                sFundCode1 = "EUCF";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "NONE")
                            {
                                sFundCode1 = "MOSQ";
                                sFundCode2 = "NONE";
                            }
                            else
                            {
                                if (EPayrollSession.Customize_Company == "LORREVEX")
                                {
                                    sFundCode1 = "NONE";
                                    sFundCode2 = "NONE";
                                }
                                else
                                {
                                    sFundCode1 = "MOSQ";
                                    sFundCode2 = "NONE";
                                }
                            }
                            break;

                        default:
                            // Any other nationality gets MOSQ alone, except under that
                            // customization, which gives none.
                            if (EPayrollSession.Customize_Company == "LORREVEX")
                            {
                                sFundCode1 = "NONE";
                                sFundCode2 = "NONE";
                            }
                            else
                            {
                                sFundCode1 = "MOSQ";
                                sFundCode2 = "NONE";
                            }
                            
                            break;
                    }//end Switch Nalitality

                    // permanent residents fall back to the race-based funds
                    if (EPayrollSession.Customize_Company == "LORREVEX" && FundLevy == "PR")
                    {
                        // Under that customization a permanent-resident levy ("PR") replaces the
                        // nationality result with the race table, with unlisted races getting
                        // none.
                        if (sRace == "MALAY" || sRace == "MALA")
                        {
                            sFundCode1 = "MOSQ";
                            sFundCode2 = "NONE";
                        }
                        else if (sRace == "CHIN")
                        {
                            sFundCode1 = "CDAC";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "INDI")
                        {
                            sFundCode1 = "SINDA";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "EURA")
                        {
                            sFundCode1 = "EUCF";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "NONE")
                        {
                            sFundCode1 = "MOSQ";
                            sFundCode2 = "NONE";
                        }
                        else
                        {
                            sFundCode1 = "NONE";
                            sFundCode2 = "NONE";
                        }
                    }
                    break;

                // Other religions: for example race "CHIN", nationality "MAL" and levy "NONE" give
                // "NONE", while the same person with levy "PR" gets the CHIN fund code.
                default:
                    if (sRace == "CHIN")
                    {
                        if (sNalitality == "SING" || sNalitality == "SPR")
                        {
                            sFundCode1 = "CDAC";
                        }
                        else if (FundLevy == "PR")
                        {
                            sFundCode1 = "CDAC";
                        }
                        else
                        {
                            sFundCode1 = "NONE";
                        }
                    }
                    else if (sRace == "MALA" && ((sNalitality == "SING" || sNalitality == "SPR")
                                                    || FundLevy == "PR"))
                    {

                        sFundCode1 = "MOSQ";
                    }
                    else if (sRace == "INDI" && ((sNalitality == "SING" || sNalitality == "SPR")
                                                    || FundLevy == "PR" || FundLevy == "NONE"
                                                    || FundLevy == "PR_ER"))
                    {
                        sFundCode1 = "SINDA";
                    }
                    else if (sRace == "EURA" && ((sNalitality == "SING" || sNalitality == "SPR")
                                                    || FundLevy == "PR"))

                    {
                        sFundCode1 = "EUCF";
                    }
                    else
                    {
                        sFundCode1 = "NONE";

                    }
                    // Outside the Muslim branch the second code is always "NONE".
                    sFundCode2 = "NONE";
                    break;
            }//end switch sReligion
        }

        /// <summary>
        /// Returns the first year for which yearly data should exist. With a project year set, it
        /// is the later of project year and hire year: project year 2015 and hire year 2018 give
        /// 2018. Without one, it is the hire year but no earlier than 2010: hire year 2005 gives
        /// 2010.
        /// </summary>
        protected int ProjectStartYear()
        {
            // The session project year must parse as a 16-bit number; empty means none is set.
            int iProject = (EPayrollSession.sProjectYear != string.Empty) ? Convert.ToInt16(EPayrollSession.sProjectYear) : 0;
            // An empty hire date counts as year 0, so without a project year the result falls to
            // 2010.
            int iHiredDate = (dtpHiredDateDetail.Text.Trim() != string.Empty) ? Convert.ToDateTime(dtpHiredDateDetail.Text).Year : 0;

            if (iProject > 0)
            {
                if (iProject < iHiredDate)
                {
                    return iHiredDate;
                }
                else
                {
                    return iProject;
                }
            }
            else
            {
                if (iHiredDate < 2010)
                {
                    //2010 - is the lowest year in esolution
                    return 2010;
                }
                else
                {
                    return iHiredDate;
                }
            }
        }

        /// <summary>
        /// Lists every period as yyyyMM from January of the start year through December of the end
        /// year: 2023 to 2024 gives 24 entries, "202301" through "202412". A start after the end
        /// gives an empty list.
        /// </summary>
        private List<string> PeriodInYearRange(int iStartYear, int iEndYear)
        {
            List<string> periodList = new List<string>();
            for (int i = iStartYear; i <= iEndYear; i++)
            {
                for (int j = 1; j <= 12; j++)
                {
                    periodList.Add(i.ToString() + j.ToString().PadLeft(2, '0'));
                }
            }

            return periodList;
        }

        /// <summary>
        /// Fills the service-length labels for both the current and the original hire date up to
        /// the given termination date, using the adapter's [years, months] result, and hides each
        /// label whose date is empty.
        /// </summary>
        private void GetServiceYear(DateTime TerminationDate)
        {
            EmpInfoAdapter pobj = new EmpInfoAdapter();

            if (!string.IsNullOrEmpty(dtpHiredDateDetail.Text))
            {
                DateTime dtHireDate = Convert.ToDateTime(dtpHiredDateDetail.Text);
                int[] yearmonth = pobj.CalculateServiceYear(dtHireDate, TerminationDate);
                int iYear = yearmonth[0];
                int iMonth = yearmonth[1];

                // A full 12 months rolls into the year count: 4 years and 12 months shows as "5
                // year(s) ".
                if (iMonth == 12)
                {
                    iYear = iYear + 1;
                    iMonth = 0;
                    lblServiceYear.Text = iYear.ToString() + " year(s) ";
                }
                else if (iMonth == 0)
                {
                    lblServiceYear.Text = iYear.ToString() + " year(s) ";
                }
                else
                {
                    lblServiceYear.Text = iYear.ToString() + " year(s) " + iMonth.ToString() + " month(s)";
                }
                lblServiceYear.Visible = true;
            }
            else
            {
                lblServiceYear.Visible = false;
            }

            // Same rule for the original hire date, written to its own label.
            if (!string.IsNullOrEmpty(dtpOriginalHiredDate.Text))
            {
                DateTime dtHireDate = Convert.ToDateTime(dtpOriginalHiredDate.Text);
                int[] yearmonth = pobj.CalculateServiceYear(dtHireDate, TerminationDate);
                int iYear = yearmonth[0];
                int iMonth = yearmonth[1];

                if (iMonth == 12)
                {
                    iYear = iYear + 1;
                    iMonth = 0;
                    lblOriginalServiceYear.Text = iYear.ToString() + " year(s) ";
                }
                else if (iMonth == 0)
                {
                    lblOriginalServiceYear.Text = iYear.ToString() + " year(s) ";
                }
                else
                {
                    lblOriginalServiceYear.Text = iYear.ToString() + " year(s) " + iMonth.ToString() + " month(s)";
                }
                lblOriginalServiceYear.Visible = true;
            }
            else
            {
                lblOriginalServiceYear.Visible = false;
            }
        }

        /// <summary>
        /// Shows the employee's age at the login period and enables the re-employment fields only
        /// at or past retirement age.
        /// </summary>
        private void CalculateAge()
        {
            string year = LoginSession.Year;
            if (!string.IsNullOrEmpty(dtpDateofBirth.Text))
            {
                DateTime dtDOB = Convert.ToDateTime(dtpDateofBirth.Text);
                int byear = dtDOB.Year;
                int bmonth = dtDOB.Month;
                // Both dates become month counts. Birth month 3 and login month 5, 34 years apart,
                // give a difference of 410 months, so 34 years and a remainder of 2.
                int ymonth1 = (byear * 12) + bmonth;
                int ymonth2 = ((year.ToInt()) * 12) + (smonth.ToInt());

                int iYear = (ymonth2 - ymonth1) / 12;
                int iMonth = (ymonth2 - ymonth1) % 12;
                // One month is added to the remainder, so that example shows "34 year(s) 3
                // month(s)".
                iMonth = iMonth + 1;

                // A remainder that reaches 12 after the extra month becomes one more whole year
                // with no months shown.
                if (iMonth == 12)
                {
                    iYear = iYear + 1;
                    iMonth = 0;
                    lblAgeOfEmployee.Text = iYear.ToString() + " year(s) ";
                }
                else
                {
                    lblAgeOfEmployee.Text = iYear.ToString() + " year(s) " + iMonth.ToString() + " month(s)";
                    lblAgeOfEmployee.Visible = true;
                }

                // hfRetiredAge is set by LoadEmployeeByEmpNO before it calls this method and must
                // hold a whole number. Ages below it keep the re-employment status and dates
                // disabled.
                if (iYear < Convert.ToInt32(hfRetiredAge.Value))
                {
                    ddlReEmployment.Enabled = false;
                    txtReEmploymentMedicalCheckup.Enabled = false;
                    txtStartDateOfReEmployment.Enabled = false;
                }
                else
                {
                    ddlReEmployment.Enabled = true;
                    txtReEmploymentMedicalCheckup.Enabled = true;
                    txtStartDateOfReEmployment.Enabled = true;
                }               
            }
            else
            {
                lblAgeOfEmployee.Visible = false;
            }
        }

        /// <summary>
        /// Checks the uploaded photo in order: no file passes, then extension, file header, name
        /// length, name pattern, and finally size. Each failure shows its own message and returns
        /// false.
        /// </summary>
        private bool bValidateFileType()
        {
            string filename = emsPhotoUpload.FileName;
            string imgFolder = Path.GetExtension(emsPhotoUpload.FileName);

            // No file selected is not an error, so Save can go on without a photo.
            if (Path.GetFileName(emsPhotoUpload.FileName).Trim() == string.Empty)
                return true;
            else if (imgFolder.Trim().ToLower() != ".jpg" && imgFolder.Trim().ToLower() != ".jpeg" && imgFolder.Trim().ToLower() != ".bmp")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "You can only upload JPEG,JPG,BMP file!", false);
                return false;
            }
            else if (!ValidateUploadedFileHeader(emsPhotoUpload, imgFolder))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "You can only upload JPEG,JPG,BMP file!", false);
                return false;
            }
            
            //Image size should not exceed 1Mb or " 1000000 bytes
            double ImageSize = 1000000;
            // Names over 255 characters, extension included, are refused.
            if (filename.Length > 255)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Image name with extension is too long.", false);
                return false;
            }

            // One run of letters, digits, spaces, commas, underscores, dashes or question marks, a
            // single dot, then a 1 to 10 character extension: "photo_1.jpg" passes, "my.photo.jpg"
            // fails.
            Regex rgx = new Regex("^([a-zA-Z0-9? ,_-]+)\\.(?!\\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\\.)$");
            if (!rgx.IsMatch(filename))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid image name.<br>Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.", false);
                return false;
            }

            // The limit is 1,000,000 bytes. The message divides by that number with integer
            // division, so a 1,500,000-byte file is reported as "1Mb".
            int imgsize = emsPhotoUpload.PostedFile.ContentLength;
            if (imgsize > ImageSize)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Image size is too large. Please select logo size not exceed 1Mb.<br>['" + filename + "'] files size: " + (imgsize / 1000000).ToString() + "Mb", false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decides whether a query-restricted user may add employees. If the user's query mentions
        /// a company column, it must mention that column equal to 'NONE', written exactly with that
        /// spacing. For example "EMPLOYEE.COMPANY_CODE = 'ABC'" is refused, while a query naming no
        /// company column is allowed.
        /// </summary>
        protected bool CheckUserAccess()
        {
            if (EPayrollSession.sIsQuery == "Y")
            {
                if (EPayrollSession.XQuery != string.Empty || EPayrollSession.UQuery != string.Empty)
                {
                    Query pQuery = new Query();
                    pQuery.XQuery = EPayrollSession.XQuery;
                    pQuery.UQuery = EPayrollSession.UQuery;

                    if (pQuery.UQuery.Contains("EMPLOYEE.COMPANYCODE") || pQuery.UQuery.Contains("EMPLOYEE.COMPANY_CODE")
                        || pQuery.UQuery.Contains("EMPSERV.COMPANY"))
                    {
                        if (pQuery.UQuery.Contains("EMPLOYEE.COMPANYCODE = 'NONE'") || pQuery.UQuery.Contains("EMPLOYEE.COMPANY_CODE = 'NONE'")
                            || pQuery.UQuery.Contains("EMPSERV.COMPANY = 'NONE'"))
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the login profile's customized settings into the employee (bonus factor,
        /// retirement age, minimum hire age, probation), looks up the employer CPF reference, sets
        /// probation confirmation dates and checks the birth date. Returns false after showing
        /// "Invalid Birth Date"; SaveEmployee and UpdateEmployee then return 2 without saving.
        /// </summary>
        protected bool GetCustomizeSetting(Employee empobj)
        {
            PayPara1BALClient payPararClientObj = new PayPara1BALClient();
            StatutoryBALClient StatutoryClientObj = new StatutoryBALClient();
            Lorrerex.eSolution.ePayroll.BO.Company companyObj = new Lorrerex.eSolution.ePayroll.BO.Company();
            Profile profileObj = new Profile();

            profileObj.Code = EPayrollSession.sCompanyProfileCode;
            profileObj.Esetup0.LoginCountry = EPayrollSession.Country;
            // The service fills profileObj through its ref parameter, including the SystemSetting
            // values read below.
            payPararClientObj.GetCustomizeSettingByProfileCode(ref profileObj, accesstoken);
            empobj.Company.CompanyCountry.Profile = profileObj;
            
            // The employee's company country profile is the session's, loaded above, so its settings are always
            // copied and a birth date given is checked against them.
            if (empobj.Company.CompanyCountry.Profile != null)
            {
                empobj.Bonus_factor = profileObj.SystemSetting.bonusfactor;
                empobj.Retired_age = profileObj.SystemSetting.retiredage;
                empobj.Hiredage = profileObj.SystemSetting.hiredage;

                // An empty probation setting means no probation; any other value must parse as a
                // whole number.
                if (profileObj.SystemSetting.probationperiod != string.Empty)
                    empobj.Probation_period = Convert.ToInt32(profileObj.SystemSetting.probationperiod);
                else
                    empobj.Probation_period = 0;

                // With this custom flag, several defaults come from the profile. The company code
                // taken from the profile is then replaced by the session company before the
                // statutory lookup.
                if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                {
                    empobj.Employment.Shift_worker = profileObj.ShiftWorker;
                    empobj.Company.Code = profileObj.DefaultCompany;
                    empobj.Is_semi_month = profileObj.DefaultSemiMonth;
                    empobj.PayType.Code = profileObj.DefaultPayType;
                    empobj.Employment.Tenure_serv = profileObj.DefaultTenure;

                    companyObj.CompanyCountry.Country.Code = EPayrollSession.Country;
                    empobj.Company.Code = EPayrollSession.sCompanyCode;
                    companyObj.Code = EPayrollSession.sCompanyCode;
                    StatutoryClientObj.LoadbyCompany(ref companyObj, accesstoken);

                    // The first statutory row coded "CPFACCNO" supplies the employer CPF
                    // reference; without one the field stays as it was.
                    for (int i = 0; i < companyObj.Statutory.Count; i++)
                    {
                        if (companyObj.Statutory[i].StatutoryCode.Code == "CPFACCNO")
                        {
                            empobj.Employer_cpf_ref = companyObj.Statutory[i].TransValue;
                            break;
                        }
                    }
                }
                else if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    // One customization always reads the statutory rows of a fixed company code.
                    companyObj.Code = "LORREVEX";
                    companyObj.CompanyCountry.Country.Code = EPayrollSession.Country;
                    StatutoryClientObj.LoadbyCompany(ref companyObj, accesstoken);

                    for (int i = 0; i < companyObj.Statutory.Count; i++)
                    {
                        if (companyObj.Statutory[i].StatutoryCode.Code == "CPFACCNO")
                        {
                            empobj.Employer_cpf_ref = companyObj.Statutory[i].TransValue;
                            break;
                        }
                    }
                }
                else if (AutoGenerateNumber == "1" || AutoGenerateNumber == "2")
                {
                    // With auto-numbering the company comes from the picker the user chose.
                    companyObj.Code = ddlCompanyCode.SelectedValue;
                    companyObj.CompanyCountry.Country.Code = EPayrollSession.Country;
                    StatutoryClientObj.LoadbyCompany(ref companyObj, accesstoken);

                    for (int i = 0; i < companyObj.Statutory.Count; i++)
                    {
                        if (companyObj.Statutory[i].StatutoryCode.Code == "CPFACCNO")
                        {
                            empobj.Employer_cpf_ref = companyObj.Statutory[i].TransValue;
                            break;
                        }
                    }
                }
                else
                {
                    // Otherwise a lookup is made only for a real session company; blank, "ALL" or
                    // "NONE" skip it.
                    if (EPayrollSession.sCompanyCode.ToUpper().Trim() != ""
                        && EPayrollSession.sCompanyCode.ToUpper().Trim() != "ALL"
                        && EPayrollSession.sCompanyCode.ToUpper().Trim() != "NONE")
                    {
                        companyObj.Code = EPayrollSession.sCompanyCode.ToUpper();
                        companyObj.CompanyCountry.Country.Code = EPayrollSession.Country;
                        StatutoryClientObj.LoadbyCompany(ref companyObj, accesstoken);

                        for (int i = 0; i < companyObj.Statutory.Count; i++)
                        {
                            if (companyObj.Statutory[i].StatutoryCode.Code == "CPFACCNO")
                            {
                                empobj.Employer_cpf_ref = companyObj.Statutory[i].TransValue;
                                break;
                            }
                        }
                    }
                }

                // No probation: the check flag is empty and all confirmation dates are cleared to
                // the default DateTime.
                if (empobj.Probation_period == 0)
                {
                    empobj.Ic_check_no = "";
                    empobj.Confirm_on_date = new DateTime();
                    empobj.Confirm_due_date = new DateTime();
                    empobj.Employment.Confirm_on_date = new DateTime();
                    empobj.Employment.Confirm_due_date = new DateTime();
                }
                else
                {
                    // With probation, confirmation falls the given number of months after hire and
                    // is due one day earlier: three months from a hire on the 10th gives
                    // confirmation on the 10th three months later and a due date of the 9th.
                    empobj.Ic_check_no = "M";
                    if (dtpHiredDateDetail.Text != string.Empty)
                    {
                        empobj.Confirm_on_date = Convert.ToDateTime(dtpHiredDateDetail.Text).AddMonths(empobj.Probation_period);
                        empobj.Confirm_due_date = empobj.Confirm_on_date.AddDays(-1);
                        empobj.Employment.Confirm_on_date = Convert.ToDateTime(dtpHiredDateDetail.Text).AddMonths(empobj.Probation_period);
                        empobj.Employment.Confirm_due_date = empobj.Confirm_on_date.AddDays(-1);
                    }
                    else
                    {
                        empobj.Confirm_on_date = new DateTime();
                        empobj.Confirm_due_date = new DateTime();
                        empobj.Employment.Confirm_on_date = new DateTime();
                        empobj.Employment.Confirm_due_date = new DateTime();
                    }
                }

                // This session setting clears only the confirmation-on dates; the due dates
                // computed above stay.
                if (EPayrollSession.DoNotAutoFillConfirmationOn == "1")
                {
                    empobj.Employment.Confirm_on_date = new DateTime();
                    empobj.Confirm_on_date = new DateTime();
                }

                if (string.IsNullOrEmpty(dtpDateofBirth.Text) == false)
                {
                    if (empobj.Hiredage == 0)
                    {
                        // With no minimum hire age, any birth date from today onward is refused.
                        if (Convert.ToDateTime(dtpDateofBirth.Text) >= Convert.ToDateTime((DateTime.Now).ToShortDateString()))
                        {
                            MsgBox.MsgPrompt(this.Page, "Invalid Birth Date");
                            IsPageRefresh = true;
                            return false;
                        }
                    }
                    else
                    {
                        // Otherwise the birth date may be at most the whole-year minimum age
                        // before today plus one month: a setting of 16.5 truncates to 16, so a
                        // birth date later than sixteen years ago plus one month is refused.
                        DateTime enforceDate = DateTime.Now.AddYears(-Math.Truncate(empobj.Hiredage).ToInt());
                        DateTime enforceDateLatest = enforceDate.AddMonths(1); //Give 30 more days to following month just only if condition is annually.

                        if (Convert.ToDateTime(dtpDateofBirth.Text) > enforceDateLatest)
                        {
                            MsgBox.MsgPrompt(this.Page, "Invalid Birth Date");
                            IsPageRefresh = true;
                            return false;
                        }

                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the form into a new employee for an insert. GetCustomizeSetting must run first
        /// because the retirement-age and pay-type logic here read values it set. NRIC, fund
        /// account, levy and fund codes are derived per country.
        /// </summary>
        protected void EmployeeDetail(Employee empobj)
        {
            string fundCode1 = string.Empty;
            string fundCode2 = string.Empty;

            BaseAdapter Ano = new BaseAdapter();
    
            empobj.No = txtEmployeeID.Text.Trim();
            // Empty date boxes become the default DateTime, which the load code treats as no date.
            empobj.Hireddate = string.IsNullOrEmpty(dtpHiredDateDetail.Text) ? new DateTime() : Convert.ToDateTime(dtpHiredDateDetail.Text);
            empobj.OriginalHireddate = string.IsNullOrEmpty(dtpOriginalHiredDate.Text) ? new DateTime() : Convert.ToDateTime(dtpOriginalHiredDate.Text);
            empobj.EmpName = txtFullName.Text.Trim();
            empobj.SurName = txtLastName.Text.Trim();
            empobj.MiddleName = txtMiddleName.Text.Trim();
            empobj.FirstName = txtFirstName.Text.Trim();
            empobj.EmpAlias = txtAlias.Text.Trim();
            empobj.EmpNativeName = txtNativeName.Text.Trim();
            empobj.Sex.Value = ddlGender.SelectedValue;
            empobj.SexTitle.Value = ddlTitle.SelectedValue.ToUpper();
            empobj.MaritalStatus.Value = ddlMartialStatus.SelectedValue;
            empobj.Education.Value = ddlEducation.SelectedValue;
            empobj.RaceCode.Value = ddlRace.SelectedValue;
            empobj.Religion.Value = ddlReligion.SelectedValue;
            empobj.Citizen.Value = ddlCitizenship.SelectedValue;
            empobj.Nationality.Value = ddlNationality.SelectedValue;
            empobj.CountryOfBirth.Value = ddlCountryofBirth.SelectedValue;
            empobj.DateOfBirth = string.IsNullOrEmpty(dtpDateofBirth.Text) ? new DateTime() : Convert.ToDateTime(dtpDateofBirth.Text);
            empobj.BloodType.Value = ddlBloodType.SelectedValue;
            empobj.Esetup0.LoginCountry = EPayrollSession.Country;
            
            empobj.MAIDEN_NAME = txtmName.Text;
            empobj.NEW_IC_EXPIRED_DATE = string.IsNullOrEmpty(txtNricExpDate.Text) ? new DateTime() : Convert.ToDateTime(txtNricExpDate.Text);

            // Retirement date is the birth date plus the whole-year retirement age; a retirement
            // age of 0 leaves it unset.
            if (empobj.Retired_age != 0)
                empobj.Retired_age_date = empobj.DateOfBirth.AddYears((int)empobj.Retired_age);
            else
                empobj.Retired_age_date = new DateTime();

            // The casual labour setting forces pay type "HR1"; otherwise "SN" is used only when
            // the profile left the pay type empty.
            if (Ano.LoadSetupParam("casual_labour_system", "ePayroll").ToString().Trim().ToLower() == "1")
            {
                empobj.PayType.Code = "HR1";
            }
            else
            {
                if (empobj.PayType.Code == string.Empty)
                    empobj.PayType.Code = "SN";
            }

            // For the pay-type customization the user's pick overrides both rules above.
            if (EPayrollSession.Customize_Company == "CHEERS")
                empobj.PayType.Code = ddlPayType.SelectedValue;

            // Any non-empty auto-number setting takes the company from the picker.
            if (AutoGenerateNumber != "")
                empobj.Company.Code = ddlCompanyCode.SelectedValue;

            // Null means no photo is sent with this insert.
            empobj.EmpPhoto = null;

            // A valid photo is decoded, redrawn onto a new bitmap of the same size and encoded
            // again in the format its extension names, so the stored bytes are the re-encoded
            // image, not the upload.
            if (string.IsNullOrEmpty(emsPhotoUpload.FileName) == false)
            {
                bool type = bValidateFileType();

                if (type == true)
                {
                    HttpPostedFile myFile = emsPhotoUpload.PostedFile;
                    byte[] myData = new byte[myFile.ContentLength];

                    string imgFolder = Path.GetExtension(myFile.FileName);

                    if (myFile.ContentLength > 0)
                    {
                        #region resize image
                        using (Stream fileData = myFile.InputStream)
                        {
                            using (System.Drawing.Image currentimg = System.Drawing.Image.FromStream(fileData))
                            {
                                using (Bitmap imgOutput = new Bitmap(currentimg.Width, currentimg.Height))
                                {
                                    using (Graphics g = Graphics.FromImage(imgOutput))
                                    {
                                        g.DrawImage(currentimg, new Rectangle(0, 0, currentimg.Width, currentimg.Height));
                                    }
                                    // JPEG is the fallback when no extension branch matches.
                                    System.Drawing.Imaging.ImageFormat imageType = ImageFormat.Jpeg;

                                    if (imgFolder.Trim().ToLower() == ".jpg" || imgFolder.Trim().ToLower() == ".jpeg")
                                        imageType = ImageFormat.Jpeg;
                                    else if (imgFolder.Trim().ToLower() == ".bmp")
                                        imageType = ImageFormat.Bmp;
                                    else if (imgFolder.Trim().ToLower() == ".png")
                                        imageType = ImageFormat.Png;

                                    using (MemoryStream buffer = new MemoryStream())
                                    {
                                        imgOutput.Save(buffer, imageType);
                                        myData = buffer.ToArray();
                                    }
                                }
                            }
                        }
                        #endregion
                    }

                    empobj.EmpPhoto = myData;
                }
            }

            empobj.BatchNo = txtBatchNo.Text;
            // The supervisor checkbox is stored as "T" or "F" in this field.
            empobj.Is_epf_old=chkIsSupervisor.Checked ? "T" : "F"; 
            if (EPayrollSession.Country == "SINGAPORE")
                empobj.Performing_HR = chkIsHR.Checked ? "Yes" : "";
            // Database name taken from the session's DbToken when it has one, else from the
            // SqlDatabase app setting, else empty.
            empobj.LOGIN_DB = (System.Web.HttpContext.Current.Session["DbToken"] != null && !string.IsNullOrEmpty(((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database)) ? ((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database : (ConfigurationManager.AppSettings["SqlDatabase"] != null ? ConfigurationManager.AppSettings["SqlDatabase"].ToString() : "");

            empobj.Old_IC = string.Empty;
            empobj.PwdEncrypt = LoginSession.RijndaelPwdEncrypt;
            
            // Indonesia stores the ID number as both NRIC and pass, with no fund account and the
            // income tax number from the hidden field.
            if (EPayrollSession.Country == "INDONESIA")
            {
                empobj.Nric = txtNRIC.Text;
                empobj.EPass = txtNRIC.Text;
                empobj.Fund_ac_no = "";
                empobj.Income_tax_ac_no = hfIncomeTax.Value;
                empobj.Refund_code1 = "NONE";
                empobj.Refund_code2 = "NONE";
                empobj.Fund_levy = "NONE";
            }
            else if (EPayrollSession.Country == "MALAYSIA")
            {
                empobj.Nric = txtMalNRIC.Text;
                empobj.Old_IC = txtMalOldIc.Text;
                empobj.Fund_ac_no = "";
                empobj.Income_tax_ac_no = hfIncomeTax.Value;
                empobj.Refund_code1 = "NONE";
                empobj.Refund_code2 = "NONE";
                empobj.Fund_levy = "CLASS1";
                empobj.LocalForeigner = ddlLocalPR.SelectedValue;
                empobj.GlEntityCode.Value = ddlGLEntityCode.SelectedValue;
                empobj.Branch.Value = "NONE";
                empobj.Issued_Country = ddlIssueCountry.SelectedItem.Value;
            }
            else
            {
                // Elsewhere a fund account number is derived only when the NRIC starts with "S" or
                // "T".
                if (txtNRIC.Text.Trim() != string.Empty)
                {
                    empobj.Nric = txtNRIC.Text;
                    if (txtNRIC.Text.Trim() != string.Empty)
                    {
                        if (txtNRIC.Text.ToString().Substring(0, 1) == "S" || txtNRIC.Text.ToString().Substring(0, 1) == "T")
                            empobj.Fund_ac_no = GetFundAccNumber(txtNRIC.Text);
                    }
                }

                // Levy: nationality "SING" gives "CLASS1"; any other nationality with an NRIC
                // starting "S" or "T" gives "PR"; other NRICs give "NONE". For example "T0123456Z"
                // with nationality "MAL" gives "PR". No NRIC gives levy "NONE" and no income tax
                // number.
                if (txtNRIC.Text != string.Empty)
                {
                    empobj.Income_tax_ac_no = txtNRIC.Text;
                    if (ddlNationality.SelectedValue.Trim().ToUpper() == "SING")
                    {
                        empobj.Fund_levy = "CLASS1";
                    }
                    else
                    {
                        if (txtNRIC.Text.ToString().Substring(0, 1) == "S" || txtNRIC.Text.ToString().Substring(0, 1) == "T")
                        {
                            empobj.Fund_levy = "PR";
                        }
                        else
                        {
                            empobj.Fund_levy = "NONE";
                        }
                    }
                }
                else //default
                {
                    empobj.Fund_levy = "NONE";
                    empobj.Income_tax_ac_no = "";
                }
            }

            // Fund codes are chosen after the levy is decided, because GetFundCode reads the levy.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                GetFundCode(ddlNationality.SelectedValue, ddlRace.SelectedValue, ddlReligion.SelectedValue, empobj.Fund_levy, ref fundCode1, ref fundCode2);
                empobj.Refund_code1 = fundCode1;
                empobj.Refund_code2 = fundCode2;
            }
            empobj.Passport_no = txtPassport.Text;
            empobj.Passport_place_issue = txtPlaceOfIssue.Text.ToUpper();
            empobj.PassportIssueDate = dtpPassportIssueDate.Text != string.Empty ? Convert.ToDateTime(dtpPassportIssueDate.Text) : new DateTime();
            empobj.PassportExpiredDate = dtpPassportExpDate.Text != string.Empty ? Convert.ToDateTime(dtpPassportExpDate.Text) : new DateTime();
            empobj.Spoken1.Value = ddlSpoken1.SelectedValue;
            empobj.Spoken2.Value = ddlSpoken2.SelectedValue;
            empobj.Spoken3.Value = ddlSpoken3.SelectedValue;
            empobj.Hobby1.Value = ddlHobby1.SelectedValue;
            empobj.Hobby2.Value = ddlHobby2.SelectedValue;
            empobj.Hobby3.Value = ddlHobby3.SelectedValue;
            empobj.Written1.Value = ddlWritten1.SelectedValue;
            empobj.Written2.Value = ddlWritten2.SelectedValue;
            empobj.Written3.Value = ddlWritten3.SelectedValue;
            empobj.Win_Id = txtADID.Text;
            empobj.Lastupdate_date = System.DateTime.Now;
            empobj.Esetup0.LoginCountry = EPayrollSession.Country;
            empobj.JobLevel.Value = "NONE";
        }

        /// <summary>
        /// Copies the form onto an employee for an update. Unlike EmployeeDetail it keeps stored
        /// hire dates, sets fund codes only on request, and records photo, NRIC and display flags
        /// for the service.
        /// </summary>
        protected void UpdateEmloyeeDetail(Employee empobj)
        {
            string fundCode1 = string.Empty;
            string fundCode2 = string.Empty;

            empobj.No = txtEmployeeID.Text;

            // The form's number must still match the number loaded into hfEmpID. On a mismatch the
            // method returns with the object only partly filled, and UpdateEmployee repeats the
            // check and returns 2.
            if (hfEmpID.Value.Trim() != empobj.No.Trim())
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Something went wrong. Please refresh the page.", false);
                return;
            }

            // Outside add-new mode the hire dates come from the hidden copies made at load, so the
            // read-only date boxes cannot change stored hire dates.
            if (btnNew.CommandArgument.ToLower() != "addnew")
            {
                empobj.Hireddate = string.IsNullOrEmpty(hfHiredDate.Value) ? new DateTime() : Convert.ToDateTime(hfHiredDate.Value);
                empobj.OriginalHireddate = string.IsNullOrEmpty(hfOriginalHiredDate.Value) ? new DateTime() : Convert.ToDateTime(hfOriginalHiredDate.Value);
            }
            else
            {
                empobj.Hireddate = string.IsNullOrEmpty(dtpHiredDateDetail.Text) ? new DateTime() : Convert.ToDateTime(dtpHiredDateDetail.Text);
                empobj.OriginalHireddate = string.IsNullOrEmpty(dtpOriginalHiredDate.Text) ? new DateTime() : Convert.ToDateTime(dtpOriginalHiredDate.Text);
            }

            empobj.EmpName = txtFullName.Text;
            empobj.SurName = txtLastName.Text;
            empobj.MiddleName = txtMiddleName.Text;
            empobj.FirstName = txtFirstName.Text;
            empobj.EmpAlias = txtAlias.Text;
            empobj.EmpNativeName = txtNativeName.Text;
            empobj.Sex.Value = ddlGender.SelectedValue;
            empobj.SexTitle.Value = ddlTitle.SelectedValue.ToUpper();
            empobj.MaritalStatus.Value = ddlMartialStatus.SelectedValue;
            empobj.Education.Value = ddlEducation.SelectedValue;
            empobj.RaceCode.Value = ddlRace.SelectedValue;
            empobj.Religion.Value = ddlReligion.SelectedValue;
            empobj.Citizen.Value = ddlCitizenship.SelectedValue;
            empobj.Nationality.Value = ddlNationality.SelectedValue;
            empobj.CountryOfBirth.Value = ddlCountryofBirth.SelectedValue;
            empobj.DateOfBirth = string.IsNullOrEmpty(dtpDateofBirth.Text) ? new DateTime() : Convert.ToDateTime(dtpDateofBirth.Text);
            empobj.BloodType.Value = ddlBloodType.SelectedValue;
            empobj.MAIDEN_NAME = txtmName.Text;
            empobj.NEW_IC_EXPIRED_DATE = string.IsNullOrEmpty(txtNricExpDate.Text) ? new DateTime() : Convert.ToDateTime(txtNricExpDate.Text);

            if (empobj.Retired_age != 0)
                empobj.Retired_age_date = empobj.DateOfBirth.AddYears((int)empobj.Retired_age);
            else
                empobj.Retired_age_date = new DateTime();

            // Multipart encoding is needed for the browser to send the photo file.
            Form.Attributes.Add("enctype", "multipart/form-data");

            empobj.EmpPhoto = null;

            if (string.IsNullOrEmpty(emsPhotoUpload.FileName) == false)
            {
                bool type = bValidateFileType();

                if (type == true)
                {
                    // Tells the Save handler to reload the page so the new photo is shown.
                    isPhotoAdded = true;
                    empobj.bIsHasPhoto = true;
                    HttpPostedFile myFile = emsPhotoUpload.PostedFile;
                    byte[] myData = new byte[myFile.ContentLength];

                    string imgFolder = Path.GetExtension(myFile.FileName);
                    if (myFile.ContentLength > 0)
                    {
                        #region resize image

                        using (Stream fileData = myFile.InputStream)
                        {
                            using (System.Drawing.Image currentimg = System.Drawing.Image.FromStream(fileData))
                            {
                                using (Bitmap imgOutput = new Bitmap(currentimg.Width, currentimg.Height))
                                {
                                    using (Graphics g = Graphics.FromImage(imgOutput))
                                    {
                                        g.DrawImage(currentimg, new Rectangle(0, 0, currentimg.Width, currentimg.Height));
                                    }
                                    System.Drawing.Imaging.ImageFormat imageType = ImageFormat.Jpeg;

                                    if (imgFolder.Trim().ToLower() == ".jpg" || imgFolder.Trim().ToLower() == ".jpeg")
                                        imageType = ImageFormat.Jpeg;
                                    else if (imgFolder.Trim().ToLower() == ".bmp")
                                        imageType = ImageFormat.Bmp;
                                    else if (imgFolder.Trim().ToLower() == ".png")
                                        imageType = ImageFormat.Png;

                                    using (MemoryStream buffer = new MemoryStream())
                                    {
                                        imgOutput.Save(buffer, imageType);
                                        myData = buffer.ToArray();
                                    }
                                }
                            }
                        }

                        #endregion
                    }

                    empobj.EmpPhoto = myData;
                }
            }

            empobj.BatchNo = txtBatchNo.Text;
            empobj.Is_epf_old = chkIsSupervisor.Checked ? "T" : "F"; 
            if (EPayrollSession.Country == "SINGAPORE")
                empobj.Performing_HR = chkIsHR.Checked ? "Yes" : "";
            empobj.LOGIN_DB = (System.Web.HttpContext.Current.Session["DbToken"] != null && !string.IsNullOrEmpty(((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database)) ? ((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database : (ConfigurationManager.AppSettings["SqlDatabase"] != null ? ConfigurationManager.AppSettings["SqlDatabase"].ToString() : "");

            empobj.Old_IC = string.Empty;

            if (EPayrollSession.Country == "INDONESIA")
            {
                empobj.Nric = txtNRIC.Text;
            }
            else if (EPayrollSession.Country == "MALAYSIA")
            {
                empobj.Nric = txtMalNRIC.Text;
                empobj.Old_IC = txtMalOldIc.Text;
                empobj.GlEntityCode.Value = ddlGLEntityCode.SelectedValue;
                empobj.LocalForeigner = ddlLocalPR.SelectedValue;
                empobj.Issued_Country = ddlIssueCountry.SelectedItem.Value;
            }
            else
            {
                // Non-Malaysian, non-Indonesian records are flagged local. An empty NRIC clears
                // the fund account; an NRIC not starting with "S" or "T" leaves it unchanged.
                empobj.Nric = txtNRIC.Text;
                empobj.bIsLocal = true;
                if (txtNRIC.Text == string.Empty)
                {
                    empobj.Fund_ac_no = string.Empty;
                }
                else
                {
                    if (txtNRIC.Text.Substring(0, 1) == "S" || txtNRIC.Text.Substring(0, 1) == "T")
                    {
                        if (txtNRIC.Text.Trim() != string.Empty)
                        {
                            empobj.Fund_ac_no = GetFundAccNumber(txtNRIC.Text);
                        }
                    }
                }

                empobj.Income_tax_ac_no = txtNRIC.Text;
            }

            // With the income tax field enabled, the hidden field's value replaces the NRIC-based
            // number set above.
            if (EnabledIncomeTaxField == "1")
            {
                empobj.Income_tax_ac_no = hfIncomeTax.Value;
            }

            // The hidden flag asks the service to treat the NRIC as changed; it is cleared at once
            // so a later postback does not repeat the request.
            if (hidChangePayslipPw.Value == "1")
            {
                empobj.IsChangeNric = true;
            }
            hidChangePayslipPw.Value = "";

            // The panel state goes to the service as "T" or "F".
            if (chkLanHob.Checked)
            {
                empobj.IsShow = "T";
            }
            else
            {     
                empobj.IsShow = "F";
            }

            // Fund codes are recalculated only when ViewState holds "1" under "FundCode". The levy
            // passed is whatever the object already holds, since this method does not set it.
            if (ViewState["FundCode"] != null)
            {
                sFundCodeGen = ViewState["FundCode"].ToString();
            }
            if (sFundCodeGen == "1")
            {
                empobj.bIsChangefund = true;
                GetFundCode(ddlNationality.SelectedValue, ddlRace.SelectedValue, ddlReligion.SelectedValue, empobj.Fund_levy, ref fundCode1, ref fundCode2);
                empobj.Refund_code1 = fundCode1;
                empobj.Refund_code2 = fundCode2;
            }

            empobj.Passport_no = txtPassport.Text;
            empobj.Passport_place_issue = txtPlaceOfIssue.Text.ToUpper();
            empobj.PassportIssueDate = dtpPassportIssueDate.Text != string.Empty ? Convert.ToDateTime(dtpPassportIssueDate.Text) : new DateTime();
            empobj.PassportExpiredDate = dtpPassportExpDate.Text != string.Empty ? Convert.ToDateTime(dtpPassportExpDate.Text) : new DateTime();
            empobj.Spoken1.Value = ddlSpoken1.SelectedValue;
            empobj.Spoken2.Value = ddlSpoken2.SelectedValue;
            empobj.Spoken3.Value = ddlSpoken3.SelectedValue;
            empobj.Hobby1.Value = ddlHobby1.SelectedValue;
            empobj.Hobby2.Value = ddlHobby2.SelectedValue;
            empobj.Hobby3.Value = ddlHobby3.SelectedValue;
            empobj.Written1.Value = ddlWritten1.SelectedValue;
            empobj.Written2.Value = ddlWritten2.SelectedValue;
            empobj.Written3.Value = ddlWritten3.SelectedValue;
            empobj.Lastupdate_date = System.DateTime.Now;
            empobj.Win_Id = txtADID.Text;
            empobj.Esetup0.LoginCountry = EPayrollSession.Country;
            empobj.Customize_Company = EPayrollSession.Customize_Company;
            empobj.MedicalCheckStatus = ddlReEmployment.SelectedValue;
            empobj.MedicalCheckupDate = string.IsNullOrEmpty(txtReEmploymentMedicalCheckup.Text) ? new DateTime() : Convert.ToDateTime(txtReEmploymentMedicalCheckup.Text);
            empobj.ReEmploymentDate = string.IsNullOrEmpty(txtStartDateOfReEmployment.Text) ? new DateTime() : Convert.ToDateTime(txtStartDateOfReEmployment.Text);
            empobj.Employment.LangaugeSpoken = txtLanguageSpoken.Text.Trim();
            empobj.Employment.LanguageWritten = txtLanguageWritten.Text.Trim();
        }

        /// <summary>
        /// Copies the pay-group master for the login year onto the employee: "STD" for a normal
        /// add, or for a copy the code stored in hfCopyPayGroup, which the non-copy load fills from
        /// the displayed employee's pay group.
        /// </summary>
        protected void GetPayGroupMaster(Employee empobj)
        {
            PayGroupService.PayGroupBALClient pobj = new PayGroupService.PayGroupBALClient();
            PayGroup payObj = new PayGroup();

            if (hfIsCopy.Value == "")
            {
                payObj.Code = "STD";
            }
            else
            {
                payObj.Code = hfCopyPayGroup.Value;
            }

            payObj.Period.Year = LoginSession.Year;

            pobj.LoadPayGroupMasterByPayGroupAndYear(ref payObj, accesstoken);

            empobj.PayGroup.Code = payObj.Code;
            empobj.PayGroup.DailyRateFormula = payObj.DailyRateFormula;
            empobj.PayGroup.NplFormula = payObj.NplFormula;
            empobj.PayGroup.HourWorkPerYear = payObj.HourWorkPerYear;
            empobj.PayGroup.DayWorkPerWeek = payObj.DayWorkPerWeek;
            empobj.PayGroup.TotalDay = payObj.TotalDay;
            empobj.PayGroup.Period.Year = LoginSession.Year;
            empobj.PayGroup.StartDate = payObj.StartDate;
            empobj.PayGroup.EndDate = payObj.EndDate;
            empobj.PayGroup.Employee.No = empobj.No;
        }

        /// <summary>
        /// Sets the first career record: "FSTART" when the hire month comes before the login
        /// period, "FJOIN" otherwise. Hire period 202403 with login period 202405 gives FSTART;
        /// equal periods give FJOIN. No hire date keeps FSTART and leaves the dates unset.
        /// </summary>
        protected void SaveDefaultCareer(Employee empObj)
        {
            string year = string.Empty;
            string month = string.Empty;

            empObj.Progression.Code = "FSTART";

            if (dtpHiredDateDetail.Text != string.Empty)
            {
                year = Convert.ToDateTime(dtpHiredDateDetail.Text).Year.ToString();
                month = Convert.ToDateTime(dtpHiredDateDetail.Text).Month.ToString().PadLeft(2, '0');

                // Both sides are compared as yyyyMM numbers, so LoginSession.Period must be in
                // that form.
                if (int.Parse(year + month) < int.Parse(LoginSession.Period))
                {
                    empObj.Progression.Code = "FSTART";
                }
                else
                {
                    empObj.Progression.Code = "FJOIN";
                }
            }

            empObj.Progression.Employee.No = empObj.No;
            empObj.Progression.Percent = Convert.ToDouble("100");
            empObj.Progression.IncrementReviewDate = new DateTime();
            empObj.Progression.NextincrementDate = new DateTime();
            empObj.Progression.PayeffectiveDate = dtpHiredDateDetail.Text != string.Empty ? Convert.ToDateTime(dtpHiredDateDetail.Text) : new DateTime();
            empObj.Progression.ProgressionDate = dtpHiredDateDetail.Text != string.Empty ? Convert.ToDateTime(dtpHiredDateDetail.Text) : new DateTime();
            empObj.Progression.SalarRange.Value = "NONE";
            empObj.Progression.Isdelete = "0";
            empObj.Progression.Employee.Company.Code = empObj.Company.Code;
            empObj.Progression.Mvc.annualAmt = 0.00;
            empObj.Progression.Mvc.nvcaccum = 0.00;
            empObj.Progression.Mvc.annualIncPer = 0.00;
            empObj.Progression.Mvc.nvcpercent = 0.00;
            empObj.Progression.Mvc.nvc = 0.00;
            empObj.Progression.Mvc.nvcmax = 0.00;
            empObj.Progression.Employee.Classification.Value = "NONE";
            empObj.Progression.Employee.PayGroup.Code = "STD";
            empObj.Progression.CreationDate = DateTime.Now;
            empObj.Progression.LastupdateDate = DateTime.Now;
            empObj.Progression.PROFESSION_CODE = "NONE";
            empObj.Progression.JOB_BAND_CODE = "NONE";
            empObj.Progression.CUSTOM1 = "Y";
            empObj.Progression.CUSTOM2 = "Y";
        }

        /// <summary>
        /// Fixed defaults for the misc record of a new employee.
        /// </summary>
        protected void SaveDefaultMisc(Employee empobj)
        {
            empobj.EmpMisc.IsIr21 = "0";
            empobj.EmpMisc.DemeritIndicator = "N";
            empobj.EmpMisc.No_sdf = "F";
            empobj.EmpMisc.LastUpdateDate = System.DateTime.Now;
        }

        /// <summary>
        /// Replaces the bank list with two rows: "CHEQ" taking 100% and marked default, and "CASH"
        /// at 0%. Currency is IDR for Indonesia and SGD for Singapore; other countries leave it
        /// unset.
        /// </summary>
        protected void SaveDefaultBank(Employee empobj)
        {
            empobj.Bank.Clear();

            for (int i = 0; i < 2; i++)
            {
                Bank bankObj = new Bank(empobj);
                bankObj.Multi_Curr_Flag = "F";
                if (EPayrollSession.Country == "INDONESIA")
                { bankObj.CurrencyCode.Value = "IDR"; }
                if (EPayrollSession.Country == "SINGAPORE")
                { bankObj.CurrencyCode.Value = "SGD"; }
                bankObj.Bank_Ac_No = string.Empty;
                bankObj.Employee.No = empobj.No;
                bankObj.Is_Delete = "0";
                bankObj.Amount = 0.00;

                if (i == 0)
                {
                    bankObj.ID = "CHEQ";
                    bankObj.Percent_ = 100.00;
                    bankObj.Bank_Branch = "000";
                    bankObj.Is_Default = "T";
                    
                }

                if (i == 1)
                {
                    bankObj.ID = "CASH";
                    bankObj.Percent_ = 0.00;
                    bankObj.Bank_Branch = "000";
                }
               
                empobj.Bank.Add(bankObj);
            }
        }

        /// <summary>
        /// Default employment record: active status, the hire date as effective date, and IDR or
        /// SGD currency for Indonesia and Singapore.
        /// </summary>
        protected void SaveDefaultEmployment(Employee empobj)
        {
            empobj.Employment.Employee.No = empobj.No;
            empobj.Employment.Isdelete = "0";
            empobj.Employment.Restraint = "N";
            empobj.Employment.Employment_status = "AC";
            empobj.Employment.Effective_Date = dtpHiredDateDetail.Text != string.Empty ? Convert.ToDateTime(dtpHiredDateDetail.Text) : new DateTime();
            empobj.Employment.Nss_status = "N";
            empobj.Employment.Ic_check_no = "M";
            if (EPayrollSession.Country == "INDONESIA")
            { empobj.Employment.FcurrCode.Value = "IDR"; empobj.Employment.Curr_code = "IDR"; }
            if (EPayrollSession.Country == "SINGAPORE")
            { empobj.Employment.FcurrCode.Value = "SGD"; empobj.Employment.Curr_code = "SGD"; }
            empobj.Employment.Demerit_indicator = "N";
            empobj.Employment.LastUpdateDate = System.DateTime.Now;

            // Tenure is reset to "NONE" unless the custom flag kept the profile default; the
            // pay-type customization then replaces it with the user's pick.
            if (EPayrollSession.Payroll_Custom_TORMENEX != "1")
                empobj.Employment.Tenure_serv = "NONE";

            if (EPayrollSession.Customize_Company == "CHEERS")
                empobj.Employment.Tenure_serv = ddlTenureService.SelectedValue;

            empobj.Employment.LangaugeSpoken = txtLanguageSpoken.Text.Trim();
            empobj.Employment.LanguageWritten = txtLanguageWritten.Text.Trim();
        }

        /// <summary>
        /// Adds one cost-centre row per month from ProjectStartYear through December of the current
        /// year, each with cost centre and department "NONE" at 100%. Hire year 2023 in 2024 gives
        /// 24 rows; no hire date adds nothing.
        /// </summary>
        protected void SaveEmployeeCostCentre(Employee empobj)
        {
            if (dtpHiredDateDetail.Text != string.Empty)
            {
                List<string> periodList = new List<string>();
                periodList = PeriodInYearRange(ProjectStartYear(), Convert.ToDateTime(DateTime.Now).Year);

                for (int i = 0; i < periodList.Count; i++)
                {
                    EmployeeCostCentre empCCObj = new EmployeeCostCentre(empobj);
                    empCCObj.Employee.No = empobj.No;
                    empCCObj.Period.Value = periodList[i].ToString();
                    empCCObj.CostCentre.Value = "NONE";
                    empCCObj.department.Value = "NONE";
                    empCCObj.percent = 100;
                    empobj.EmployeeCostCentre.Add(empCCObj);
                }
            }
        }

        
        /// <summary>
        /// Inserts a new or copied employee and returns the service flag: 0 after the
        /// generated-number and copy paths, the InsertEmployee result otherwise, and 2 when
        /// GetCustomizeSetting refuses. It also saves the panel cookie and resets the copy state
        /// when the insert goes through.
        /// </summary>
        protected int SaveEmployee()
        {
            int tmpFlag = 0;

            Employee empObj = new Employee();
            Profile profileObj = new Profile();
            Statutory statutoryObj = new Statutory();
            Lorrerex.eSolution.ePayroll.BO.Company companyObj = new Lorrerex.eSolution.ePayroll.BO.Company();          
            PayPara1BALClient payPararClientObj = new PayPara1BALClient();           
            PayGroupBALClient payGroupObj = new PayGroupBALClient();            
            StatutoryBALClient StatutoryClientObj = new StatutoryBALClient();          
            EmployeeBALClient empClientObj = new EmployeeBALClient();

            // The panel stays in the state the checkbox asks for after the postback.
            if (chkLanHob.Checked == true)
            {
                showlanguagehobby.Attributes.Add("style", "display:block");
            }
            else
            {
                showlanguagehobby.Attributes.Add("style", "display:none");
            }

            mycookie.Values["boolShowSWH"] = chkLanHob.Checked ? "T" : "F";
            mycookie.Expires = DateTime.Now.AddYears(99);
            // The cookie is marked secure only when forms authentication requires SSL and this
            // request came over HTTPS.
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }

            Response.AppendCookie(mycookie);

            int iFromYear = Convert.ToInt16(LoginSession.Year);

            int co_start_year = ProjectStartYear();

            // The year range covers the start year through the current calendar year.
            empObj.StartYear.Year = ProjectStartYear().ToString();
            empObj.EndYear.Year = Convert.ToDateTime(DateTime.Now).Year.ToString();

            empObj.Period.Value = LoginSession.Period;
            empObj.Progression.Status_update = DateTime.Now;
            empObj.Period.Value = LoginSession.Period;
            empObj.Cycle.Code = LoginSession.Cycle;
            empObj.OldNo = hfOldEmpNo.Value;

            // Nothing is built or saved when the customized-settings check fails.
            if (GetCustomizeSetting(empObj))
            {
                EmployeeDetail(empObj);

                // A plain add gets fixed defaults for status, groupings and bank; a copy skips
                // them so copied values stand.
                if (hfIsCopy.Value == "")
                {
                    empObj.Termination_status = "AC";
                    empObj.Batch_group = "DEFAULT";
                    empObj.Wptype = "NA";
                    empObj.Eptype = "NA";
                    empObj.Notice_by = "M";
                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        empObj.Nk_no = "T";
                    }
                    else
                    {
                        empObj.Nk_no = "F";
                    }
                    empObj.Fund_class = "F";
                    empObj.Is_chg_fund = "F";
                    empObj.EmployeeCostCentre[0].CostCentre.Value = "NONE";
                    empObj.Department.Value = "NONE";
                    empObj.Category.Value = "NONE";
                    empObj.Occupation.Value = "NONE";
                    empObj.Division.Value = "NONE";
                    empObj.Section.Value = "NONE";
                    empObj.Grade.Value = "NONE";
                    empObj.Classification.Value = "NONE";
                    empObj.Progression.JOB_BAND_CODE = "NONE";
                    empObj.Progression.PROFESSION_CODE = "NONE";
                    empObj.Bank[0].ID = "CHEQ";
                    empObj.Bank[0].Bank_Branch = "000";
                    empObj.Lastupdate_date = System.DateTime.Now;

                    // With auto-numbering the picker chooses the company; otherwise the session
                    // company is used unless it is empty or "ALL", which give "NONE".
                    if (AutoGenerateNumber != "")
                        empObj.Company.Code = ddlCompanyCode.SelectedValue;
                    else
                        empObj.Company.Code = (EPayrollSession.sCompanyCode.ToUpper() != "" && EPayrollSession.sCompanyCode.ToUpper() != "ALL") ? EPayrollSession.sCompanyCode.ToUpper() : "NONE";

                    
                    if (EPayrollSession.CasualLabourSystem == "1")
                        empObj.WorkType = "C";
                }

                // Defaults are filled in this order after the details, so the career and bank rows
                // see the employee number and company already set.
                GetPayGroupMaster(empObj);
                SaveDefaultCareer(empObj);
                SaveDefaultMisc(empObj);
                SaveDefaultEmployment(empObj);
                SaveDefaultBank(empObj);

                accesstoken.Customize_Company = EPayrollSession.Customize_Company;
                empObj.EncryptEpayslip = EPayrollSession.EncryptEPayslip;
                empObj.PwdEncrypt = LoginSession.RijndaelPwdEncrypt;
                empObj.ProfileCode = EPayrollSession.sCompanyProfileCode;
                empObj.AutoGenerateNumber = AutoGenerateNumber;
                empObj.Esetup0.Customize_Company = EPayrollSession.Customize_Company;

                // With EMS approval on, the approval fieldset's company and department override
                // earlier choices, and the CPF reference is looked up again for that company.
                if (fieldSetEmsApproval.Visible)
                {
                    empObj.Department.Value = ddlDepartment2.SelectedValue;
                    empObj.Company.Code = ddlCompanyCode2.SelectedValue;

                    empObj.Company.CompanyCountry.Country.Name = EPayrollSession.Country;
                    string cpfReference = empClientObj.GetCPFReferenceByCompanyCountry(empObj.Company, accesstoken);
                    empObj.Employer_cpf_ref = string.IsNullOrEmpty(cpfReference) ? "" : cpfReference;
                }

                #region Insert Employee [Encrypt]
                // A copy goes to the copy service together with the probation data; its flag is
                // not captured.
                if (hfIsCopy.Value == "1")
                {
                    empObj.Employment.Probation_prd = Convert.ToDouble(empObj.Probation_period);
                    empObj.Employment.Ic_check_no = empObj.Ic_check_no;
                    empClientObj.CopyEmployeeByEmpNo(empObj, accesstoken);
                }
                else
                {
                    //LORREVEX CUSTOMIZATION to auto generate Employee No
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        // This customization takes the NRIC from its own input and derives the
                        // fund account from it when it starts with "S" or "T".
                        string strNewEmpNo = string.Empty;
                        empObj.Nric = inputNRIC.Value;

                        if (inputNRIC.Value.Length > 0)
                        {
                            if (inputNRIC.Value.Substring(0, 1) == "S" || inputNRIC.Value.Substring(0, 1) == "T")
                            {
                                empObj.Fund_ac_no = GetFundAccNumber(inputNRIC.Value);
                            }
                        }

                        empObj.DefaultEmpNo = EPayrollSession.ProfileEmpNo;
                        // With DoNotAutoGenerateEmpNo "1" the typed number is used; otherwise the
                        // service generates one.
                        if (ConfigurationManager.AppSettings["DoNotAutoGenerateEmpNo"] != null && ConfigurationManager.AppSettings["DoNotAutoGenerateEmpNo"] == "1")
                        {
                            empObj.SkipAutoGenerateEmpNo = true;
                            strNewEmpNo = txtEmployeeID.Text;
                            empObj.No = strNewEmpNo;
                        }
                        else
                        {
                            empObj.SkipAutoGenerateEmpNo = false;
                        }

                        // The generated number comes back through the ref parameter and is shown,
                        // so the redirect that follows carries it.
                        empClientObj.InsertEmployeeAndReturnNo(empObj, ref strNewEmpNo, accesstoken);
                        txtEmployeeID.Text = strNewEmpNo.Trim();

                    }
                    else if (EPayrollSession.Customize_Company == "CHEERS")
                    {
                        string strNewEmpNo = string.Empty;
                        empClientObj.InsertEmployeeAndReturnNo(empObj, ref strNewEmpNo, accesstoken);
                        txtEmployeeID.Text = strNewEmpNo.Trim();
                    }
                    else if (AutoGenerateNumber == "2" || AutoGenerateNumber == "1")
                    {
                        string strNewEmpNo = string.Empty;
                        empClientObj.InsertEmployeeAndReturnNo(empObj, ref strNewEmpNo, accesstoken);
                        txtEmployeeID.Text = strNewEmpNo.Trim();
                    }
                    else
                    {
                        // Manual numbering inserts with the typed number and returns the service
                        // flag.
                        tmpFlag = empClientObj.InsertEmployee(empObj, accesstoken);
                    }
                }
                #endregion


                // Copy state and add-new mode are cleared after the insert call returns.
                hfIsCopy.Value = "";
                hfOldEmpNo.Value = "";
                hfCopyPayGroup.Value = "";
                btnNew.CommandArgument = "";

                return  tmpFlag;            
            }       
            else
            {
                // Settings check failed; add-new mode and copy state are left as they were.
                return tmpFlag = 2;                
            }                
        }

        /// <summary>
        /// Updates the displayed employee and returns the service flag, or 2 when the settings
        /// check or the employee-number check fails.
        /// </summary>
        protected int UpdateEmployee()
        {
            int tmpFlag = 0;
            Employee empObj = new Employee();
            EmployeeBALClient empClientObj = new EmployeeBALClient();

            if (chkLanHob.Checked == true)
            {
                showlanguagehobby.Attributes.Add("style", "display:block");
            }
            else
            {
                showlanguagehobby.Attributes.Add("style", "display:none");
            }
            mycookie.Values["boolShowSWH"] = chkLanHob.Checked ? "T" : "F";
            mycookie.Expires = DateTime.Now.AddYears(99);
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }

            Response.AppendCookie(mycookie);

            int iFromYear = Convert.ToInt16(LoginSession.Year);

            int co_start_year = ProjectStartYear();

            #region Update
            if (GetCustomizeSetting(empObj))
            {
                UpdateEmloyeeDetail(empObj);

                // Repeats the number check, since UpdateEmloyeeDetail only shows a message and
                // returns.
                if (hfEmpID.Value.Trim() != empObj.No.Trim())
                    return tmpFlag = 2;

                // Compares against the birth date held at load to tell the service whether it
                // changed.
                if (hidDob.Value != dtpDateofBirth.Text)
                {
                    empObj.bIsChangeDOB = true;
                }

                empObj.Period.Value = LoginSession.Period;
                empObj.Cycle.Code = LoginSession.Cycle;
                accesstoken.Customize_Company = EPayrollSession.Customize_Company;

                // Compares against the loaded AD ID so the service checks it only when it changed.
                if (txtADID.Text != hfAdId.Value)
                    empObj.IsCheckAd = "T";
                else
                    empObj.IsCheckAd = "F";

                empObj.EncryptEpayslip = EPayrollSession.EncryptEPayslip;
                empObj.PwdEncrypt = LoginSession.RijndaelPwdEncrypt;
                return tmpFlag = empClientObj.UpdateEmployee(empObj, accesstoken);
            }
            else
            {
                return tmpFlag = 2;
            }                
            #endregion
        }

        /// <summary>
        /// Deletes the selected employee after checking it is the one loaded into hfEmpID. Returns
        /// 1 on a mismatch or when the service throws (its message is shown), otherwise the service
        /// flag.
        /// </summary>
        private int DeleteEmployee()
        {
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }

            if (hfEmpID.Value.Trim() != empID.Trim())
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Something went wrong. Please refresh the page.", false);
                return 1;
            }

            int tmpFlag = 1;
            try
            {
                EmployeeBALClient empClientObj = new EmployeeBALClient();
                Employee empObj = new Employee();
                empObj.No = empID;
                empObj.Period.Value = LoginSession.Period;
                empObj.Cycle.Code = LoginSession.Cycle;
                tmpFlag = empClientObj.DeleteEmployee(empObj, accesstoken);

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
            }

            return tmpFlag;
        }

        /// <summary>
        /// Builds an access token from session data for the static web methods, which have no page
        /// instance and so cannot use the accesstoken field.
        /// </summary>
        protected static AccessToken GetAccessTokenStatic()
        {
            AccessToken accesstoken = new AccessToken();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User.UserID = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
            return accesstoken;
        }

        #endregion

        #endregion

        #region WebMethod Methods

        /// <summary>
        /// Returns the cached search list as lines "EMP_NO - EMP_NAME - SRNO". Without the session
        /// cache the master's own list is returned instead.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string empSearchID = string.Empty;
            string empSearchData = string.Empty;

            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<Lorrerex.eSolution.ePayroll.BO.EmployeeAutoComplete> AutoCompleteObj =
                    (List<Lorrerex.eSolution.ePayroll.BO.EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];

                for (int i = 0; i < AutoCompleteObj.Count; i++)
                {
                    empSearchID = ConvertUtil.ConvertObjToStr(AutoCompleteObj[i].EMP_NO + " - " + AutoCompleteObj[i].EMP_NAME + " - " + AutoCompleteObj[i].SRNO.ToString());
                    empSearchData += empSearchID + System.Environment.NewLine;
                }
                return empSearchData;
            }
            else
            {
                return N_EMS.GetEmployeeForAutoComplete();
            }

        }

        /// <summary>
        /// Checks whether an employee number exists. Returns "0" for empty or unknown input,
        /// otherwise six fields joined by '$' from the first row whose first column matches the
        /// input, ignoring case, with the last field written as a short date.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string GetEmpID(string contextKey)
        {
            string sEmpID = "0";
            string[] empstatus = new[] { "0", "0", "0", "0", "0", "0" };

            if (string.IsNullOrEmpty(contextKey))
            {
                return sEmpID;
            }

            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            try
            {
                //Load Data
                IDataReader dr = null;
                DataSet ds = new DataSet();

                AccessToken accesstoken = GetAccessTokenStatic();
                Employee objEmp = new Employee();
                EmployeeBALClient employeeInfo = new EmployeeBALClient();

                objEmp.No = contextKey;
                ds = employeeInfo.CheckDuplicateEmpNo(objEmp, accesstoken);
                // The result set's column order fixes the meaning of each field; column 5 must
                // convert to a date.
                dr = ds.Tables[0].CreateDataReader();

                while (dr.Read())
                {
                    empstatus[0] = dr.GetValue(0).ToString().Trim();
                    empstatus[1] = dr.GetValue(1).ToString().Trim();
                    empstatus[2] = dr.GetValue(2).ToString().Trim();
                    empstatus[3] = dr.GetValue(3).ToString().Trim();
                    empstatus[4] = dr.GetValue(4).ToString().Trim();
                    empstatus[5] = Convert.ToDateTime(dr.GetValue(5)).ToShortDateString();

                    if (empstatus[0].ToUpper().Trim() == contextKey.Trim().ToUpper())
                    {
                        sEmpID = empstatus[0] + '$' + empstatus[1] + '$' + empstatus[2] + '$' + empstatus[3] + '$' + empstatus[4] + '$' + empstatus[5];
                        return sEmpID;
                    }
                }

                return sEmpID;
            }
            catch (Exception SE)
            {
                // On an error the failure is reported through MsgBox.ErrCatch and "0" is returned,
                // the same as not found.
                MsgBox.ErrCatch(null, SE);
                return sEmpID;
            }
        }

        /// <summary>
        /// Checks whether an NRIC is already used. Returns four '$'-joined fields, "0" when not
        /// found, or null when an exception occurs.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string GetDuplicateNRIC(string newic)
        {
            string[] empstatus = new string[4];
            string sEmpID = "0";

            if (string.IsNullOrEmpty(newic))
            {
                return sEmpID;
            }

            try
            {
                //Load Data
                IDataReader dr = null;
                DataSet ds = new DataSet();

                AccessToken accesstoken = GetAccessTokenStatic();

                Employee objEmp = new Employee();
                EmployeeBALClient employeeInfo = new EmployeeBALClient();

                objEmp.Nric = newic;
                ds = employeeInfo.CheckDuplicateNric(objEmp, accesstoken);
                dr = ds.Tables[0].CreateDataReader();

                string[] empdata = new string[6];
                // Only the last row read is kept, so only that row is compared below.
                while (dr.Read())
                {
                    empstatus[0] = dr.GetString(0).Trim();
                    empstatus[1] = dr.GetString(1).Trim();
                    empstatus[2] = dr.GetString(2).Trim();
                    empstatus[3] = dr.GetString(3).Trim();
                }
                // The third column must equal the input exactly, case included; with no rows it is
                // null and "0" is returned.
                if (empstatus[2] == newic)
                {
                    return sEmpID = empstatus[0] + '$' + empstatus[1] + '$' + empstatus[2] + '$' + empstatus[3];
                }

                return sEmpID;

            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region Bind Methods
        /// <summary>
        /// Binds a drop-down to active codes of the given category, always adding a blank first
        /// item, including when no rows are found.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            CodeBALClient client = new CodeBALClient();
            DataTable dt = client.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // Adds a computed display column: "M [MALE]" when DisplayDropdownBy is "code",
                // "MALE [M]" otherwise, assuming column 0 holds the code and column 1 the
                // description.
                DataColumn concatCols = dt.Columns.Add("DESC_CODE");
                concatCols.Expression = EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code" ? dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'" : dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

                // The sort is set on the default view, which data binding uses, so items appear
                // ordered by code or by description.
                dt.DefaultView.Sort = EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code" ? dt.Columns[0].ColumnName + " ASC" : dt.Columns[1].ColumnName + " ASC";

                // Title codes are upper-cased as the rows are read, so they match the upper-cased
                // values LoadEmployeeByEmpNO selects.
                if (code.Category.Code == "SEX")
                {
                    // convert data to uppper case
                    foreach (DataRow dtRow in dt.Rows)//it will update on the fly as it convert
                    {
                        if (!dtRow.IsNull(0))
                        {
                            dtRow[0] = (!string.IsNullOrEmpty(dtRow[0].ToString().Trim()) ? dtRow[0].ToString().Trim().ToUpper() : "");
                        }
                    }
                }

                ddl.DataSource = dt;
                ddl.DataBind();
            }
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Fills the personal-data drop-downs from one reused Code object, changing only its
        /// category between calls.
        /// </summary>
        private void DropdownBind()//0 ,ePayroll
        {

            Code code = new Code();
            code.IsActive = 1;

            code.Category.Code = "SEX"; //Bind Data to Sex Category
            LoadCodeAndBindDropDown(code, ddlTitle);

            code.Category.Code = "MAS"; //Bind Data to Marital Status Category
            LoadCodeAndBindDropDown(code, ddlMartialStatus);
            code.Category.Code = "RAC"; //Bind Data to RACE Category
            LoadCodeAndBindDropDown(code, ddlRace);
            code.Category.Code = "REL";
            LoadCodeAndBindDropDown(code, ddlReligion);
            code.Category.Code = "NAT";
            LoadCodeAndBindDropDown(code, ddlNationality);
            code.Category.Code = "EDU";
            LoadCodeAndBindDropDown(code, ddlEducation);
            code.Category.Code = "BLT";
            LoadCodeAndBindDropDown(code, ddlBloodType);

            code.Category.Code = "COB";
            LoadCodeAndBindDropDown(code, ddlCountryofBirth);

            code.Category.Code = "CTY";
            LoadCodeAndBindDropDown(code, ddlCitizenship);

            if (EPayrollSession.Country == "MALAYSIA")
            {
                // Malaysia binds the issue-country list while the category is still "CTY", now
                // with COUNTRY set; COUNTRY stays set for the GL entity codes after it.
                code.COUNTRY = EPayrollSession.Country;
                LoadCodeAndBindDropDown(code, ddlIssueCountry);

                code.Category.Code = "GLE";
                LoadCodeAndBindDropDown(code, ddlGLEntityCode);
            }

            // Only a blank item is added to the validity-year list here.
            ddlValidYear.Items.Insert(0, new ListItem("", "")); //Item for Pass Valid Year

            // With auto-numbering the company picker lists the profile's companies by name,
            // without "ALL" and "NONE", with a blank first item.
            if (AutoGenerateNumber == "2" || AutoGenerateNumber == "1")
            {

                CompanyBALClient cpObj = new CompanyBALClient();
                Profile currentProfile = new Profile();
                currentProfile.Code = EPayrollSession.sCompanyProfileCode;
                currentProfile.Country.Name = EPayrollSession.Country;
                DataTable dt = cpObj.LoadCompanyCodeAndNameByCountryAndProfileCode(currentProfile, accesstoken).Tables[0];

                if (dt != null && dt.Rows.Count > 0)
                {
                    DataColumn concatCols = dt.Columns.Add("DESC_CODE");
                    concatCols.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                    ddlCompanyCode.DataSource = dt;
                    ddlCompanyCode.DataBind();
                    ddlCompanyCode.Items.Remove(ddlCompanyCode.Items.FindByValue("ALL"));
                    ddlCompanyCode.Items.Remove(ddlCompanyCode.Items.FindByValue("NONE"));
                    ddlCompanyCode.Items.Insert(0, new ListItem("", ""));
                }
            }

            // EMS approval fills a second company list the same way, plus the department list.
            if (accesstoken.EmsApproval == "Y")
            {
                CompanyBALClient cpObj = new CompanyBALClient();
                Profile currentProfile = new Profile();
                currentProfile.Code = EPayrollSession.sCompanyProfileCode;
                currentProfile.Country.Name = EPayrollSession.Country;
                DataTable dt = cpObj.LoadCompanyCodeAndNameByCountryAndProfileCode(currentProfile, accesstoken).Tables[0];             
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataColumn concatCols = dt.Columns.Add("DESC_CODE");
                    concatCols.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                    ddlCompanyCode2.DataSource = dt;
                    ddlCompanyCode2.DataBind();
                    ddlCompanyCode2.Items.Remove(ddlCompanyCode2.Items.FindByValue("ALL"));
                    ddlCompanyCode2.Items.Remove(ddlCompanyCode2.Items.FindByValue("NONE"));
                    ddlCompanyCode2.Items.Insert(0, new ListItem("", ""));
                }

                code.Category.Code = "DEP";
                LoadCodeAndBindDropDown(code, ddlDepartment2);
            }
        }

        /// <summary>
        /// Each of the nine language, writing and hobby lists gets its own service query, three per
        /// category.
        /// </summary>
        private void BindLangWriteHobby()
        {
            Code code = new Code();
            code.IsActive = 1;

            code.Category.Code = "LAN";
            LoadCodeAndBindDropDown(code, ddlSpoken1);
            code.Category.Code = "LAN";
            LoadCodeAndBindDropDown(code, ddlSpoken2);
            code.Category.Code = "LAN";
            LoadCodeAndBindDropDown(code, ddlSpoken3);

            code.Category.Code = "WRI";
            LoadCodeAndBindDropDown(code, ddlWritten1);
            code.Category.Code = "WRI";
            LoadCodeAndBindDropDown(code, ddlWritten2);
            code.Category.Code = "WRI";
            LoadCodeAndBindDropDown(code, ddlWritten3);

            code.Category.Code = "HOB";
            LoadCodeAndBindDropDown(code, ddlHobby1);
            code.Category.Code = "HOB";
            LoadCodeAndBindDropDown(code, ddlHobby2);
            code.Category.Code = "HOB";
            LoadCodeAndBindDropDown(code, ddlHobby3);
        }

        #endregion

        #region Re Load Employee Method

        /// <summary>
        /// Asks the master to refresh its selector with the form's current number and name, tagged
        /// with the triggering event.
        /// </summary>
        private void ReLoadEmployee(string EventName)
        {
            string empno = txtEmployeeID.Text;
            string empname = txtFullName.Text;

            Master.ReLoadEmployee(EventName, empno, empname);
        }

        #endregion

        #region Load employee by EMPno & Load Company & CODE

        /// <summary>
        /// Loads an employee into the form. Without IsCopy it follows the master selection, records
        /// it in hfEmpID and session, and fills every field. With IsCopy it reads txtOriginalEmpNo
        /// and fills only the drop-downs, language texts and company data, leaving identity fields
        /// for the new record. Returns the service flag; 2 means nothing was loaded.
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
                    empID = Master.txtEmpID_Master.Text;
                    empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }
                
                if (empID != string.Empty)
                {
                    // After a delete the removed number is taken out of the master drop-down and
                    // the selection re-read below.
                    if (Isdelete)
                    {
                        ListItem li = Master.ddlEmp_Master.Items.FindByValue(empID);
                        Master.ddlEmp_Master.Items.Remove(li);
                        empID = "";
                    }

                    Master.SetBackGroundColorForEmpSelectionByDate(empID);
                }
                // hfEmpID anchors the number checks in UpdateEmloyeeDetail and DeleteEmployee to
                // what was actually loaded.
                hfEmpID.Value = empID;
            }

            if (Isdelete)
            {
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
            }

            if (!IsCopy)
            {
                EPayrollSession.SelectedEmpNo = empID;
                EPayrollSession.SelectedEmpName = empName;
            }
            
            int tmpFlag = 0;
            EmployeeBALClient clientObj = new EmployeeBALClient();
            Employee empObj = new Employee();
            try
            {
                empObj.No = empID;
                empObj.Esetup0.LoginCountry = EPayrollSession.Country;
                empObj.Esetup0.Customize_Company = EPayrollSession.Customize_Company;
                empObj.ProfileCode = EPayrollSession.sProfileID;
                empObj.Period.Value = LoginSession.Period;
    
                tmpFlag = clientObj.LoadEmployeeByEmpNo(ref empObj, accesstoken);

                // Flag 2 returns before any control is changed; only hfEmpID and the session
                // selection have been updated.
                if (tmpFlag == 2)
                {
                    return tmpFlag;
                }

                btnRemoveImage.Visible = false;
                
                // Dates, names, NRIC, passport and checkboxes are filled only outside copy mode.
                if (!IsCopy)
                {
                    dtpHiredDateDetail.Text = empObj.Hireddate == new DateTime() ? "" : Convert.ToDateTime(empObj.Hireddate).ToShortDateString();
                    dtpOriginalHiredDate.Text = empObj.OriginalHireddate == new DateTime() ? "" : Convert.ToDateTime(empObj.OriginalHireddate).ToShortDateString();
                    dtpDateofBirth.Text = empObj.DateOfBirth == new DateTime()? "" : Convert.ToDateTime(empObj.DateOfBirth).ToShortDateString();

                    // A stored passport date of 1 January 1900 is treated as no date.
                    if (Convert.ToDateTime(empObj.PassportIssueDate) == Convert.ToDateTime("01/01/1900"))
                        empObj.PassportIssueDate = new DateTime();

                    if (Convert.ToDateTime(empObj.PassportExpiredDate) == Convert.ToDateTime("01/01/1900"))
                        empObj.PassportExpiredDate = new DateTime();

                    dtpPassportIssueDate.Text = empObj.PassportIssueDate == new DateTime() ? "" : Convert.ToDateTime(empObj.PassportIssueDate).ToShortDateString();
                    dtpPassportExpDate.Text = empObj.PassportExpiredDate == new DateTime() ? "" : Convert.ToDateTime(empObj.PassportExpiredDate).ToShortDateString();

                    // Validity years are derived as whole years between issue and expiry, plus
                    // one: issued on the 15th and expiring ten years later on the 14th gives 9,
                    // stays 9 since the day is earlier, then 10. This matches CalculateDate, which
                    // sets that expiry from 10 years. The year is selected only when present in
                    // the list.
                    if (dtpPassportIssueDate.Text.Trim() != "" && dtpPassportExpDate.Text.Trim() != "")
                    {
                        if (DisabledAutoPuplateValidityAndExpiredDate != "1")
                        {
                            DateTime dtPassportExpiryDate = Convert.ToDateTime(dtpPassportExpDate.Text);
                            DateTime dtPassportEffectiveDate = Convert.ToDateTime(dtpPassportIssueDate.Text);
                            int difference = dtPassportExpiryDate.Year - dtPassportEffectiveDate.Year - 1;
                            difference += (dtPassportExpiryDate.Month > dtPassportEffectiveDate.Month ||
                                           (dtPassportExpiryDate.Month == dtPassportEffectiveDate.Month && dtPassportExpiryDate.Day >= dtPassportEffectiveDate.Day)) ? 1 : 0;
                            difference = difference + 1;
                            ddlValidYear.SelectedValue = ddlValidYear.Items.FindByValue(difference.ToString()) != null ? difference.ToString() : "";
                        }
                    }
                    else
                    {
                        ddlValidYear.SelectedValue = "";
                    }

                    txtNricExpDate.Text = empObj.NEW_IC_EXPIRED_DATE == new DateTime() ? "" : (empObj.NEW_IC_EXPIRED_DATE).ToShortDateString();
                    txtmName.Text = empObj.MAIDEN_NAME;
                    txtEmployeeID.Text = empObj.No;
                txtFirstName.Text = empObj.FirstName;
                txtFullName.Text = empObj.Value;
                txtLastName.Text = empObj.SurName;
                txtMiddleName.Text = empObj.MiddleName;
                txtAlias.Text = empObj.EmpAlias;
                txtNativeName.Text = empObj.EmpNativeName;
                txtBatchNo.Text = empObj.BatchNo;

                // Singapore shows the NRIC and keeps a copy in hfOldNRIC; under one customization
                // a stored FIN replaces it in the box.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    txtNRIC.Text = empObj.Nric;
                    hfOldNRIC.Value = empObj.Nric;

                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        if (empObj.FIN != string.Empty)
                        {
                            txtNRIC.ReadOnly = false;
                            txtNRIC.Text = empObj.FIN;
                        }
                        else
                        {
                            txtNRIC.Enabled = true;
                        }

                        txtReEmploymentMedicalCheckup.Text = empObj.MedicalCheckupDate == new DateTime() ? "" : (empObj.MedicalCheckupDate).ToShortDateString();
                        txtStartDateOfReEmployment.Text = empObj.ReEmploymentDate == new DateTime() ? "" : (empObj.ReEmploymentDate).ToShortDateString();
                        ddlReEmployment.SelectedValue = ddlReEmployment.Items.FindByValue(empObj.MedicalCheckStatus) != null ? empObj.MedicalCheckStatus : "";
                    }
                }
                else if (EPayrollSession.Country == "INDONESIA")
                {
                    txtNRIC.Text = empObj.Nric;
                }

                txtPassport.Text = empObj.PassportNumber;
                txtPlaceOfIssue.Text = empObj.PassportPlaceIssue;

                chkIsSupervisor.Checked = empObj.Is_epf_old=="T"?true:false;
                if (EPayrollSession.Country == "SINGAPORE")
                    chkIsHR.Checked = empObj.Performing_HR=="Yes" ? true : false;
                }

                // Set in both modes, so a copy takes the source employee's income tax number.
                hfIncomeTax.Value = empObj.Income_tax_ac_no;

                //added to retrieve the Nric value
                hfNric.Value = txtNRIC.Text.Trim();
                // Hire dates are read-only for a loaded employee; Master_New_Click removes this
                // for a new record.
                dtpHiredDateDetail.Attributes.Add("readonly", "readonly");
                dtpOriginalHiredDate.Attributes.Add("readonly", "readonly");

                // Closed by default, then opened when the cookie's boolShowSWH is "T".
                showlanguagehobby.Attributes.Add("style", "display:none");
                chkLanHob.Checked = false;

                if (Request.Cookies["show_language_box"] != null)
                {
                    string boolShowSWH = Request.Cookies["show_language_box"].Values["boolShowSWH"];

                    chkLanHob.Checked = boolShowSWH == "T" ? true : false;

                    if (chkLanHob.Checked == true)
                    {
                        showlanguagehobby.Attributes.Add("style", "display:block");
                    }
                    else
                    {
                        showlanguagehobby.Attributes.Add("style", "display:none");
                    }
                }

                #region Load Combobox (dropdown)
                // Gender is set directly, so the stored value must exist in the list; the other
                // lists fall back to blank when the stored code is missing.
                ddlGender.SelectedValue = empObj.Sex.Value;
                ddlTitle.SelectedValue = ddlTitle.Items.FindByValue(empObj.SexTitle.Value.ToUpper().Trim()) != null ? empObj.SexTitle.Value.ToUpper() : "";
                ddlMartialStatus.SelectedValue = ddlMartialStatus.Items.FindByValue(empObj.MaritalStatus.Value) != null ? empObj.MaritalStatus.Value : "";
                ddlCountryofBirth.SelectedValue = ddlCountryofBirth.Items.FindByValue(empObj.CountryOfBirth.Value) != null ? empObj.CountryOfBirth.Value : "";
                ddlEducation.SelectedValue = ddlEducation.Items.FindByValue(empObj.Education.Value) != null ? empObj.Education.Value : "";
                ddlBloodType.SelectedValue = ddlBloodType.Items.FindByValue(empObj.BloodType.Value) != null ? empObj.BloodType.Value : "";
                ddlRace.SelectedValue = ddlRace.Items.FindByValue(empObj.RaceCode.Value) != null ? empObj.RaceCode.Value : "";
                ddlReligion.SelectedValue = ddlReligion.Items.FindByValue(empObj.Religion.Value) != null ? empObj.Religion.Value : "";
                ddlCitizenship.SelectedValue = ddlCitizenship.Items.FindByValue(empObj.Citizen.Value) != null ? empObj.Citizen.Value : "";
                ddlNationality.SelectedValue = ddlNationality.Items.FindByValue(empObj.Nationality.Value) != null ? empObj.Nationality.Value : "";
                ddlSpoken1.SelectedValue = ddlSpoken1.Items.FindByValue(empObj.Spoken1.Value) != null ? empObj.Spoken1.Value : "";
                ddlSpoken2.SelectedValue = ddlSpoken2.Items.FindByValue(empObj.Spoken2.Value) != null ? empObj.Spoken2.Value : "";
                ddlSpoken3.SelectedValue = ddlSpoken3.Items.FindByValue(empObj.Spoken3.Value) != null ? empObj.Spoken3.Value : "";
                ddlWritten1.SelectedValue = ddlWritten1.Items.FindByValue(empObj.Written1.Value) != null ? empObj.Written1.Value : "";
                ddlWritten2.SelectedValue = ddlWritten2.Items.FindByValue(empObj.Written2.Value) != null ? empObj.Written2.Value : "";
                ddlWritten3.SelectedValue = ddlWritten3.Items.FindByValue(empObj.Written3.Value) != null ? empObj.Written3.Value : "";
                ddlHobby1.SelectedValue = ddlHobby1.Items.FindByValue(empObj.Hobby1.Value) != null ? empObj.Hobby1.Value : "";
                ddlHobby2.SelectedValue = ddlHobby2.Items.FindByValue(empObj.Hobby2.Value) != null ? empObj.Hobby2.Value : "";
                ddlHobby3.SelectedValue = ddlHobby3.Items.FindByValue(empObj.Hobby3.Value) != null ? empObj.Hobby3.Value : "";
                ddlIssueCountry.SelectedValue = ddlIssueCountry.Items.FindByValue(empObj.Issued_Country.Trim()) != null ? (empObj.Issued_Country.Trim()) : "";
                ddlCompanyCode2.SelectedValue = ddlCompanyCode2.Items.FindByValue(empObj.Company.Code) != null ? empObj.Company.Code : "";
                ddlDepartment2.SelectedValue = ddlDepartment2.Items.FindByValue(empObj.Department.Value) != null ? empObj.Department.Value : "";

                txtLanguageWritten.Text = empObj.Employment.LanguageWritten.Trim();
                txtLanguageSpoken.Text = empObj.Employment.LangaugeSpoken.Trim();

                if (EPayrollSession.Country == "MALAYSIA")
                {
                    ddlLocalPR.SelectedValue = ddlLocalPR.Items.FindByValue(empObj.LocalForeigner) != null ? (ddlLocalPR.SelectedValue = empObj.LocalForeigner) : "";
                    ddlGLEntityCode.SelectedValue = ddlGLEntityCode.Items.FindByValue(empObj.GlEntityCode.Value) != null ? empObj.GlEntityCode.Value : "";
                }

                #endregion  

                // Photo, hidden copies and age and service labels are for the displayed employee
                // only, so copy mode skips them.
                if (IsCopy == false)
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        txtMalOldIc.Text = empObj.Old_IC;
                        txtMalNRIC.Text = empObj.Nric;
                    }

                    txtADID.Text = empObj.Win_Id.Trim();
                    hfAdId.Value = empObj.Win_Id.Trim();
                    if (empObj.EmpPhoto != null && empObj.EmpPhoto.Length != 0)
                    {
                        // The photo is served by the upload handler keyed on the employee number.
                        imgEmpPhoto.ImageUrl = "../Handler/UploadPhoto.ashx?empID=" + empObj.No;
                        btnRemoveImage.Visible = true;
                    }
                    else
                    {
                        imgEmpPhoto.ImageUrl = "../../Image/Enterprise/DefaultEmployee.jpg";
                    }

                    // These hidden copies feed UpdateEmloyeeDetail and UpdateEmployee on the next
                    // postback.
                    hfHiredDate.Value = Convert.ToDateTime(empObj.Hireddate).ToShortDateString();
                    hfOriginalHiredDate.Value = Convert.ToDateTime(empObj.OriginalHireddate).ToShortDateString();
                    hidDob.Value = Convert.ToDateTime(empObj.DateOfBirth).ToShortDateString();
                    hfRace.Value = empObj.RaceCode.Value;
                    hfCopyPayGroup.Value = empObj.PayGroup.Code;

                    // Must be set before CalculateAge, which reads it.
                    hfRetiredAge.Value = empObj.Retired_age.ToString();

                    CalculateAge();
                    GetServiceYear(empObj.TerminationDate);
                }
            }
            catch (Exception s)
            {
                // The error is re-thrown to the caller; the flag is never returned on this path.
                tmpFlag = 1;
                throw s;
            }

            return tmpFlag;
            
        }

        #endregion

        #region Event

        #region Button Click Event

        #region New Click Event

        /// <summary>
        /// Prepares the form for a new employee after access and headcount checks, or redirects to
        /// a wizard page when SingleEmsPage says so.
        /// </summary>
        private void Master_New_Click(object sender, EventArgs e)
        {

            if (!RestrictedUser())
                return;

            // Query-restricted users whose company criteria fail CheckUserAccess are stopped with
            // a warning.
            if (CheckUserAccess() == false)
            {
                IsPageRefresh = false;
                Master.DisableAndEnable(true, "");
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Your Query Access right has missing criteria (COMPANY = NONE).<br>Please contact your administrator for assistance.", false);
                return;
            }

            // With 100 subscribed and 100 used the difference is 0, so adding is blocked and
            // IS_HEADCOUNT_MAX set. With 95 used a notice says 5 remain and adding goes on.
            if (EPayrollSession.SkipHeadCountChecking == false)
            {
                int currentHeadCountUsed = EPayrollSession.iHeadCount;
                int iHeadCountSubscribed = EPayrollSession.iHeadCountSubscribed;
                int differenceOfHeadCount = iHeadCountSubscribed - currentHeadCountUsed;

                if (differenceOfHeadCount <= 0)
                {
                    string message = "Dear Customer, you already hit the maximum headcount that you have subscribed.\\n Kindly contact Northwind Systems to upgrade headcount.";
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, message, false);
                    Master.DisableAndEnable(true, "");
                    IS_HEADCOUNT_MAX = true;
                    return;
                }
                else
                {
                    if (differenceOfHeadCount <= 10 && differenceOfHeadCount > 0)
                    {
                        string message = "Dear Customer, you only have " + differenceOfHeadCount.ToString() + " available headcount before hit the maximum headcount that you have subscribed.\\nKindly contact Northwind Systems to upgrade headcount.";
                        MsgBoxPayroll(this.Page, MessageIcon.Info, message, false);
                    }
                }
            }

            // The displayed employee is remembered so Cancel can restore it.
            if (txtEmployeeID.Text != string.Empty)
            {
                this.ViewState["emp_no"] = txtEmployeeID.Text;
                this.ViewState["emp_name"] = txtFullName.Text;
            }

            // Clearing the master selection makes the Page_PreRender reload find no employee, so
            // the cleared form survives to the response.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                Master.txtEmpID_Master.Text = "";
                Master.txtEmpName_Master.Text = "";
            }
            else
            {
                Master.ddlEmp_Master.Items.Clear();
            }

            // Redirect with true ends the request here, so nothing below runs for "1" or "2".
            if (ConfigurationManager.AppSettings["SingleEmsPage"] != null)
            {
                if (ConfigurationManager.AppSettings["SingleEmsPage"] == "1")
                {
                    string url = "EmsSetupWizard.aspx";
                    Response.Redirect(url, true);
                }
            }
            if (ConfigurationManager.AppSettings["SingleEmsPage"] != null)
            {
                if (ConfigurationManager.AppSettings["SingleEmsPage"] == "2")
                {
                    string url = "EmsWizardStandard.aspx";
                    Response.Redirect(url, true);
                }
            }

            #region Codes
            // Marks the client-side state as adding a new record.
            hfNewAdd.Value = "AddNew";
            DetailClearData();
            txtEmployeeID.Enabled = true;
            imgEmpPhoto.ImageUrl = "../../Image/Enterprise/DefaultEmployee.jpg";
            ScriptManager sc = (ScriptManager)Master.FindControl("ScriptManager1");
            sc.SetFocus(txtEmployeeID.ClientID);
            
            ddlGender.SelectedValue = "";
            ddlTitle.SelectedValue = "";
            dtpDateofBirth.Text = string.Empty;
            // Hire dates become editable again for the new record.
            dtpHiredDateDetail.Attributes.Remove("readonly");
            dtpOriginalHiredDate.Attributes.Remove("readonly");
            chkIsSupervisor.Checked = false;
            if (EPayrollSession.Country == "SINGAPORE")
                chkIsHR.Checked = false;
            txtBatchNo.Text = string.Empty;
            // Validity year stays disabled until an issue date is given.
            if (dtpPassportIssueDate.Text == string.Empty) ddlValidYear.Enabled = false;
            txtEmployeeID.ForeColor = Color.Black;
            txtEmployeeID.Font.Bold = false;
            txtFullName.ForeColor = Color.Black;
            txtFullName.Font.Bold = false;
            lblServiceYear.Text = "";
            ddlValidYear.SelectedValue = "";
            hfOldNRIC.Value = "";
            txtADID.Text = "";
            lblOriginalServiceYear.Text = "";
            lblAgeOfEmployee.Text = "";

            #endregion

            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            txtEmployeeID.Focus();

            // Customized companies that generate the number start input at the first name.
            if (EPayrollSession.Customize_Company == "LORREVEX" || EPayrollSession.Customize_Company == "CHEERS")
            {
                txtFirstName.Focus();
            }

            // The pay-type customization shows its fieldset and rebinds pay type and tenure lists,
            // with tenure "NONE" removed.
            if (EPayrollSession.Customize_Company == "CHEERS")
            {
                fieldCheers.Visible = true;
                Code code1 = new Code();
                code1.IsActive = 1;
                ddlPayType.Items.Clear();
                ddlTenureService.Items.Clear();
                code1.Category.Code = "PAT";
                LoadCodeAndBindDropDown(code1, ddlPayType);

                code1.Category.Code = "TEN";
                LoadCodeAndBindDropDown(code1, ddlTenureService);
                ddlTenureService.Items.Remove(ddlTenureService.Items.FindByValue("NONE"));

            }

            // With auto-numbering the company picker is shown and focused.
            if (AutoGenerateNumber.Trim() == "2" || AutoGenerateNumber == "1")
            {
                fieldIxnetra.Visible = true;
                ddlCompanyCode.Focus();
            }

            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                if (ddlEducation.Items.FindByValue("E00") != null)
                    ddlEducation.SelectedValue = "E00";
            }
            
            // Approval company and department become editable and blank for the new record.
            ddlCompanyCode2.Enabled = true;
            ddlDepartment2.Enabled = true;
            ddlCompanyCode2.SelectedValue = "";
            ddlDepartment2.SelectedValue = "";
        }

        #endregion

        #region Save Click Event

        /// <summary>
        /// Validates the form, then inserts when btnNew is in add-new mode and updates otherwise. A
        /// successful insert redirects to the career page; errors from the services are shown as
        /// messages and set bIsError.
        /// </summary>
        private void Master_Save_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
                return;

            // The photo is checked before anything else so a bad upload stops the whole save.
            if (!bValidateFileType()) return;

            try
            {
                int tmpFlag = 0;

                // With manual numbering, employee number and birth date are required.
                if (EPayrollSession.Customize_Company != "LORREVEX" && EPayrollSession.Customize_Company != "CHEERS" && AutoGenerateNumber != "1" && AutoGenerateNumber != "2")
                {
                    if (txtEmployeeID.Text == string.Empty)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee No cannot blank.", false);
                        return;
                    }
                    if (dtpDateofBirth.Text == string.Empty)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Date of Birth cannot be blank.", false);
                        return;
                    }

                }
                else
                {
                    // Under the customizations without auto-numbering, a typed number must be
                    // exactly 7 characters long.
                    if ( txtEmployeeID.Text.Trim() != string.Empty)
                    {
                        if ( AutoGenerateNumber !="1" && AutoGenerateNumber !="2")
                        {
                            if (txtEmployeeID.Text.Length != 7)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee ID length should be 7 digits", false);
                                return;
                            }
                        }
                    }
                }

                // DoNotAutoGenerateEmpNo "1" requires a typed number in every case.
                if (ConfigurationManager.AppSettings["DoNotAutoGenerateEmpNo"] != null)
                {
                    if (ConfigurationManager.AppSettings["DoNotAutoGenerateEmpNo"] == "1")
                    {
                        if (txtEmployeeID.Text == string.Empty)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee No cannot blank.", false);
                            return;
                        }
                    }
                }

                if (EPayrollSession.Customize_Company == "CHEERS")
                {
                    if (txtFirstName.Text.Trim() == string.Empty || txtLastName.Text.Trim() == string.Empty)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "First/Last name cannot blank.", false);
                        return;
                    }
                }

                // A third customization requires a batch number.
                if (EPayrollSession.Customize_Company == "RES")
                {
                    if (txtBatchNo.Text.Trim() == string.Empty)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Batch No  cannot blank.", false);
                        return;                    
                    }
                }

                if (NameRegularExpression.Trim() != string.Empty)
                {
                    if (Regex.IsMatch(txtFullName.Text.Trim(), NameRegularExpression, RegexOptions.IgnoreCase) == false)
                    {
                        if (NameRegMessage.Trim() == string.Empty) NameRegMessage = "Employee name contains invalid characters.";

                        MsgBoxPayroll(this.Page, MessageIcon.Warning, NameRegMessage, false);
                        return;
                    }
                }

                #region Insert Or Update

                // The mode check ignores case here.
                if (btnNew.CommandArgument.ToLower() == "addnew")
                {
                    tmpFlag = SaveEmployee();
                    // Flag 1 means the insert failed; an error dialog is shown and nothing else
                    // happens.
                    if (tmpFlag == 1)
                    {
                        this.JqueryMsgBox(this.Page, true, "Error", "EMS-Details", false);
                        return;
                    }
                    else
                    {
                        // This exact-case test only holds when SaveEmployee returned early from
                        // the failed settings check, since its insert path clears the argument
                        // before returning.
                        if (tmpFlag == 2 && btnNew.CommandArgument == "AddNew")
                        {
                            bIsError = true;
                            return;
                        }
                        else
                        {
                            this.JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "EMS-Details", false);
                        }
                    }
                    // The master's selector picks up the new employee before the session records
                    // it.
                    ReLoadEmployee("SAVE");
                    EPayrollSession.SelectedEmpNo = txtEmployeeID.Text;
                    EPayrollSession.SelectedEmpName = txtFullName.Text;

                    btnNew.CommandArgument = "";
                    if (Page.IsValid)
                    {
                        // The new employee counts against the subscribed headcount before the
                        // redirect to the career page with param=new.
                        EPayrollSession.iHeadCount = EPayrollSession.iHeadCount + 1;
                        Session["newempno"] = txtEmployeeID.Text;
                        Session["newempname"] = txtFullName.Text;

                        string url = "";

                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            url = url + "../LORREVEX/N_Career_LORREVEX.aspx?param=new";
                        }
                        else
                        {
                            url = url + "N_Career.aspx?param=new";
                        }
                        Response.Redirect(url, true);
                    }                    
                }
                else
                {
                    // Flag 1 shows an error, 2 shows nothing, and any other value confirms the
                    // update.
                    tmpFlag = UpdateEmployee();
                    
                    if (tmpFlag == 1)
                    {
                        this.JqueryMsgBox(this.Page, true, "Error", "EMS-Details", false);
                    }
                    else
                    {
                        if (tmpFlag != 2)
                        {
                            this.JqueryMsgBox(this.Page, true, MsgBoxMessageType.Update, "EMS-Details", false);
                            // A new photo forces a reload of the same URL so it appears.
                            if (isPhotoAdded)
                            {
                                Response.Redirect(Request.Url.ToString());
                            }
                        }
                    }
             
                    Session["emp_full_name"] = txtFullName.Text;

                    // to update Employee Search autocomplete data
                    if (EPayrollSession.ShowDropdownList != "F" && Master.AutoCompleteObj != null)
                    {
                        // In drop-down mode the master's selector is refreshed only when the saved
                        // full name differs from its cached entry.
                        empID = Master.ddlEmp_Master.SelectedValue;

                        var emp = Master.AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);
                        if (txtFullName.Text.Trim() != emp.EMP_NAME.Trim())
                            ReLoadEmployee("SAVE");
                    }
                }
                #endregion
                btnNew.CommandArgument = "";
                fieldCheers.Visible = false;
                if (Page.IsValid)
                {
                    SetDirtyOff();
                }
                hfNewAdd.Value = "";
            }
            catch (Exception se)
            {
                // Every error reaches the user as a message and sets bIsError, disabling New and
                // Delete for this response.
                if (se.Message.Contains("Duplicate AD Id found") == true)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, se.Message, false);
                    bIsError = true;
                    return;
                }

                MsgBoxPayroll(this.Page, MessageIcon.Error, se.Message, false);
                bIsError = true;
            }
        }

        protected void pbProgress_RunTask(object sender, ProgressTaskEventArgs e)
        {
        }

        #endregion

        #region Delete Click Event

        /// <summary>
        /// Deletes the selected employee and moves the form on to the master's next selection, or
        /// clears it when that was the last one.
        /// </summary>
        protected void Master_Delete_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
                return;

            // Puts btnNew in the same add-new state the Save handler reads for a new record.
            btnNew.CommandArgument = "addnew";


            
            try
            {
                int tmpFlag = DeleteEmployee();

                // Flag 1 means the delete did not happen and any message was already shown.
                if (tmpFlag == 1)
                {
                    return;
                }
                else if (tmpFlag == 0)
                {
                    this.JqueryMsgBox(this.Page, true, MsgBoxMessageType.Delete, "Information Dialog", false);
                }

                EPayrollSession.SelectedEmpNo = null;
                empID = null;
                // When the head-count label shows "1", the last employee was removed, so the
                // master is reloaded empty and the form cleared.
                if (Master.lblTotalHeadCount_Master.Text == "1")
                {
                    IsPageRefresh = true;
                    Master.ReLoadEmployee("DELETE", "", "");
                    DetailClearData();
                }
                else
                {
                    // Otherwise the search cache is dropped and the load removes the number from
                    // the master's drop-down.
                    Session["employeedata_session"] = null;
                    LoadEmployeeByEmpNO(true, false);
                }

                if (Page.IsValid)
                {
                    // The headcount is lowered whenever the page is valid, after any flag other
                    // than 1.
                    EPayrollSession.iHeadCount = EPayrollSession.iHeadCount - 1;
                    SetDirtyOff();
                }
        
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Cancel Click Event

        /// <summary>
        /// Restores the employee shown before New, or reloads the page when none was shown, then
        /// clears copy and add-new state.
        /// </summary>
        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            if (this.ViewState["emp_no"] != null) txtEmployeeID.Text = (string)this.ViewState["emp_no"];
            if (this.ViewState["emp_name"] != null) txtFullName.Text = (string)this.ViewState["emp_name"];

            // With no number to return to, the page is reloaded from its URL to empty every field.
            if (txtEmployeeID.Text.Trim() == string.Empty)
            {
                    Response.Redirect(Request.Url.ToString()); //clear out all text in case user cancel selection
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
                SetDirtyOff();
            }
            hfNewAdd.Value = "";
            // The company picker is hidden again for auto-numbering.
            if (AutoGenerateNumber.Trim() == "2" || AutoGenerateNumber == "1")
            {
                fieldIxnetra.Visible = false;
            }

            hfNewSelectedValue.Value = "";
            hfCodeType.Value = "";
        }

        #endregion

        #region LoadDropdown

        /// <summary>
        /// Rebinds one drop-down whose category hfCodeType names. hfCodeType must hold one of the
        /// nine listed categories; any other value leaves ddl null.
        /// </summary>
        protected void LoadDropdown()
        {
            Code code = new Code();
            code.IsActive = 1;
            DropDownList ddl = null;
   
            code.Category.Code = hfCodeType.Value;
            switch (hfCodeType.Value)
            {
                case "SEX":
                    ddl = ddlTitle;
                    break;
                case "MAS":
                    ddl = ddlMartialStatus;
                    break;
                case "EDU":
                    ddl = ddlEducation;
                    break;
                case "RAC":
                    ddl = ddlRace;
                    break;
                case "REL":
                    ddl = ddlReligion;
                    break;
                case "NAT":
                    ddl = ddlNationality;
                    break;
                case "CTY":
                    ddl = ddlCitizenship;
                    break;
                case "COB":
                    ddl = ddlCountryofBirth;
                    break;
                case "GLE":
                    ddl = ddlGLEntityCode;
                    break;
            }

            // The current selection is kept in hfNewSelectedValue when none was stored, so it can
            // be reselected after rebinding.
            if (hfNewSelectedValue.Value == string.Empty) hfNewSelectedValue.Value = ddl.SelectedValue;
            LoadCodeAndBindDropDown(code, ddl);
            hfCodeAdd.Value = "";
        }

        protected void btnLoadDropdown_Click(object sender, EventArgs e)
        {
            LoadDropdown();
        }

        #endregion

        /// <summary>
        /// Removes the stored photo of the master's selected employee and shows the default image;
        /// any service error is shown as a prompt.
        /// </summary>
        protected void btnRemoveImage_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
                return;

            try
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                    empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                Employee empObj = new Employee();
                EmployeeBALClient clientObj = new EmployeeBALClient();
                empObj.No = empID;
                clientObj.RemoveEmpPhoto(empObj, accesstoken);
                imgEmpPhoto.ImageUrl = "../../Image/Enterprise/DefaultEmployee.jpg";
            }
            catch (System.Exception ex)
            {
                MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Loads the source employee named in txtOriginalEmpNo in copy mode and marks the form as a
        /// copy, so the next insert goes through CopyEmployeeByEmpNo with hfOldEmpNo as the old
        /// number.
        /// </summary>
        protected void btnOKCopy_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            LoadEmployeeByEmpNO(false, true);

            hfIsCopy.Value = "1";
            hfOldEmpNo.Value = txtOriginalEmpNo.Text;
            hfNewAdd.Value = "AddNew";
            HtmlInputButton btnCopyFunction = (HtmlInputButton)Master.FindControl("btnCopyFunction");
            btnCopyFunction.Disabled = false;
        }

        #endregion

        /// <summary>
        /// Registers a start-up script that sets the hidden BP_bIsDirty field to false, so the
        /// browser no longer sees unsaved changes. The same key registered twice in one request
        /// runs once.
        /// </summary>
        public void SetDirtyOff()
        {
            string s = "";

            s = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            s += "if (dty != null) { dty.value='false';isClean=false; }\r\n";

            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", s, true);
        }

        #endregion

        #region LORREVEX Cancel Event

        /// <summary>
        /// Cancels as the master Cancel does and leaves add-new mode, then calls Page_PreRender
        /// directly; the page's own PreRender still runs afterwards, so the reload happens twice in
        /// this request.
        /// </summary>
        protected void btnLorrevexCancel_Click(object sender, EventArgs e)
        {
            Master_Cancel_Click(sender, e);
            btnNew.CommandArgument = "";
            Page_PreRender(sender, e);
        }

        #endregion

        #region LORREVEX Submit Event

        /// <summary>
        /// Redirects to the activation page, passing the NRIC from inputNRIC URL-encoded in
        /// isResignEmp.
        /// </summary>
        protected void btnLorrevexOk_Click(object sender, EventArgs e)
        {
            Response.Redirect("../PayrollSetup/ActivateEmployee.aspx?isResignEmp=" + HttpContext.Current.Server.UrlEncode(inputNRIC.Value));
        }

        #endregion

        #region Query wageHide
        /// <summary>
        /// Disables each form control whose value matches the user's hide-wage query rows. The
        /// user's data must have at least one row; its REPORT_WAGEID must be a whole number and
        /// selects the query-builder rows for the login period.
        /// </summary>
        private void DisableControlOnHideWageQuery()
        {
            ReportCodeM codeM = new ReportCodeM();
            ReportMainBALClient rClientObj = new ReportMainBALClient();
            AccessTokenDB accesstokenDB = GetAccessTokenDB();
            UserBALClient _userClient = new UserBALClient();
            DataSet sDS = _userClient.LoadUserData(EPayrollSession.sProfileID, EPayrollSession.sUserId, accesstokenDB);
            DataRow sDR = sDS.Tables[0].Rows[0];
            isLockHideWageQuery = sDR["IS_LOCK_HIDE_WAGE_QUERY"].ToString();
            codeM.USERID = EPayrollSession.sUserId;
            codeM.REPORTID = Convert.ToInt32(sDR["REPORT_WAGEID"].ToString());
            codeM.PERIOD = LoginSession.Period;
            List<ReportCodeM> reportCodeMs = rClientObj.LoadQuerBuilderByReportID(codeM, accesstoken);

            // Each control is checked with its current value, so the result follows the record
            // just loaded.
            txtEmployeeID.Enabled = !CheckIsEqualHideWageQueryValue("EMPLOYEE ID", txtEmployeeID.Text, reportCodeMs);
            txtFirstName.Enabled = !CheckIsEqualHideWageQueryValue("FIRST NAME", txtFirstName.Text, reportCodeMs);
            txtMiddleName.Enabled = !CheckIsEqualHideWageQueryValue("MIDDLE NAME", txtMiddleName.Text, reportCodeMs);
            txtLastName.Enabled = !CheckIsEqualHideWageQueryValue("LAST NAME", txtLastName.Text, reportCodeMs);
            txtFullName.Enabled = !CheckIsEqualHideWageQueryValue("EMPLOYEE NAME", txtFullName.Text, reportCodeMs);
            txtAlias.Enabled = !CheckIsEqualHideWageQueryValue("EMPLOYEE ALIAS", txtAlias.Text, reportCodeMs);
            txtNativeName.Enabled = !CheckIsEqualHideWageQueryValue("EMPLOYEE NATIVE NAME", txtNativeName.Text, reportCodeMs);
            ddlTitle.Enabled = !CheckIsEqualHideWageQueryValue("TITLE", ddlTitle.SelectedValue, reportCodeMs);
            ddlGender.Enabled = !CheckIsEqualHideWageQueryValue("GENDER", ddlGender.SelectedValue, reportCodeMs);
            ddlMartialStatus.Enabled = !CheckIsEqualHideWageQueryValue("MARITAL STATUS", ddlMartialStatus.SelectedValue, reportCodeMs);
            dtpHiredDateDetail.Enabled = !CheckIsEqualHideWageQueryValue("HIRED DATE", dtpHiredDateDetail.Text, reportCodeMs);
            dtpOriginalHiredDate.Enabled = !CheckIsEqualHideWageQueryValue("ORIGINAL HIRED DATE", dtpOriginalHiredDate.Text, reportCodeMs);
            dtpDateofBirth.Enabled = !CheckIsEqualHideWageQueryValue("DATE OF BIRTH", dtpDateofBirth.Text, reportCodeMs);
            ddlEducation.Enabled = !CheckIsEqualHideWageQueryValue("EDUCATION", ddlEducation.SelectedValue, reportCodeMs);
            txtNRIC.Enabled = !CheckIsEqualHideWageQueryValue("NRIC", txtNRIC.Text, reportCodeMs);
            txtPassport.Enabled = !CheckIsEqualHideWageQueryValue("PASSPORT NUMBER", txtPassport.Text, reportCodeMs);
            dtpPassportIssueDate.Enabled = !CheckIsEqualHideWageQueryValue("PASSPORT ISSUE DATE", dtpPassportIssueDate.Text, reportCodeMs);
            dtpPassportExpDate.Enabled = !CheckIsEqualHideWageQueryValue("PASSPORT EXPIRE DATE", dtpPassportExpDate.Text, reportCodeMs);
            ddlRace.Enabled = !CheckIsEqualHideWageQueryValue("RACE", ddlRace.SelectedValue, reportCodeMs);
            ddlReligion.Enabled = !CheckIsEqualHideWageQueryValue("RELIGION", ddlReligion.SelectedValue, reportCodeMs);
            ddlNationality.Enabled = !CheckIsEqualHideWageQueryValue("NATIONALITY", ddlNationality.SelectedValue, reportCodeMs);
            ddlCitizenship.Enabled = !CheckIsEqualHideWageQueryValue("CITIZEN", ddlCitizenship.SelectedValue, reportCodeMs);
            ddlCountryofBirth.Enabled = !CheckIsEqualHideWageQueryValue("PLACE OF BIRTH", ddlCountryofBirth.SelectedValue, reportCodeMs);
            txtBatchNo.Enabled = !CheckIsEqualHideWageQueryValue("BATCH NO", txtBatchNo.Text, reportCodeMs);
            txtADID.Enabled = !CheckIsEqualHideWageQueryValue("AD ID", txtADID.Text, reportCodeMs);
            ddlBloodType.Enabled = !CheckIsEqualHideWageQueryValue("BLOOD TYPE", ddlBloodType.SelectedValue, reportCodeMs);
            ddlPayType.Enabled = !CheckIsEqualHideWageQueryValue("PAY TYPE", ddlPayType.SelectedValue, reportCodeMs);
            ddlCompanyCode.Enabled = !CheckIsEqualHideWageQueryValue("COMPANY", ddlCompanyCode.SelectedValue, reportCodeMs);
            ddlSpoken1.Enabled = !CheckIsEqualHideWageQueryValue("SPOKEN LANGUAGE 1", ddlSpoken1.SelectedValue, reportCodeMs);
            ddlSpoken2.Enabled = !CheckIsEqualHideWageQueryValue("SPOKEN LANGUAGE 2", ddlSpoken2.SelectedValue, reportCodeMs);
            ddlSpoken3.Enabled = !CheckIsEqualHideWageQueryValue("SPOKEN LANGUAGE 3", ddlSpoken3.SelectedValue, reportCodeMs);
            ddlWritten1.Enabled = !CheckIsEqualHideWageQueryValue("WRITTEN 1", ddlWritten1.SelectedValue, reportCodeMs);
            ddlWritten2.Enabled = !CheckIsEqualHideWageQueryValue("WRITTEN 2", ddlWritten2.SelectedValue, reportCodeMs);
            ddlWritten3.Enabled = !CheckIsEqualHideWageQueryValue("WRITTEN 3", ddlWritten3.SelectedValue, reportCodeMs);
            ddlHobby1.Enabled = !CheckIsEqualHideWageQueryValue("HOBBY 1", ddlHobby1.SelectedValue, reportCodeMs);
            ddlHobby2.Enabled = !CheckIsEqualHideWageQueryValue("HOBBY 2", ddlHobby2.SelectedValue, reportCodeMs);
            ddlHobby3.Enabled = !CheckIsEqualHideWageQueryValue("HOBBY 3", ddlHobby3.SelectedValue, reportCodeMs);
        }

        /// <summary>
        /// Returns true when the control should be locked: only with wage hiding mode "Q" and at
        /// least one query row for the header. Locked users get true for any value; otherwise the
        /// rows become a filter run against a one-row table holding the value.
        /// </summary>
        private bool CheckIsEqualHideWageQueryValue(string headerName, string selectedValue, List<ReportCodeM> listObj)
        {
            if (EPayrollSession.sIsWageHIde == "Q")
            {
                List<ReportCodeM> codeMList = listObj.FindAll(codeM => codeM.HEADER == headerName);
                if (codeMList.Count > 0)
                {
                    if (isLockHideWageQuery == "Y")
                    {
                        return true;
                    }
                    else
                    {
                        string query = string.Empty;
                        foreach (ReportCodeM codeM in codeMList)
                        {
                            // An empty relation joins rows with "OR", and "---" adds nothing, so
                            // the last row needs "---" for the expression to end cleanly.
                            string rel = string.IsNullOrEmpty(codeM.RELTYPE) ? "OR" : codeM.RELTYPE == "---" ? "" : codeM.RELTYPE;
                            string rf = string.IsNullOrEmpty(codeM.RIGHTFLAG) ? "" : codeM.RIGHTFLAG;
                            string lf = string.IsNullOrEmpty(codeM.LEFTFLAG) ? "" : codeM.LEFTFLAG;
                            // A row with flags "(" and ")", operator "=", value "SING" and
                            // relation "---" builds "([Value]='SING') "; a control holding "SING"
                            // then matches and is locked.
                            query += lf + "[Value]" + codeM.OPERATEFLAG + "'" + codeM.FIELDVALUE + "'" + rf + " " + rel;
                        }
                        DataTable dtblResultFinal = new DataTable("Result");
                        dtblResultFinal.Columns.Add("Value", typeof(string));
                        dtblResultFinal.Rows.Add(new object[] { selectedValue.ToString() });
                        DataRow[] restRows = dtblResultFinal.Select(query);
                        if (restRows.Length > 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion

        #region Validate Employee By NRIC
        /// <summary>
        /// Checks an NRIC against the rejoin and blacklist records. Returns "0" for empty input,
        /// "notAllowRejoin$isBlackList$remark" otherwise, where the first two are "T" or "F", or
        /// null if an exception occurs.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string ValidateLORREVEXEmployeeByNIRC(string newic)
        {
            string[] empstatus = new[] { "0", "0", "0" };
            string sEmpStatus = "0";

            string isNotAllowEmpRejoin = "F";
            string isBlackList = "F";
            string blackListRemark = string.Empty;
            string oldEmpNo = string.Empty;
            string nature = string.Empty;
            DateTime originalHireDate = new DateTime();
            DateTime lastResignDate = new DateTime();
            string lastPeriod = string.Empty;

            if (string.IsNullOrEmpty(newic))
            {
                return sEmpStatus;
            }

            try
            {
                //Load Data
                DataSet dSet = new DataSet();
                AccessToken accesstoken = GetAccessTokenStatic();

                EmployeeBALClient empClientObj = new EmployeeBALClient();

                empClientObj.IsBlackList(newic, LoginSession.Period, ref isNotAllowEmpRejoin, ref isBlackList, ref blackListRemark, accesstoken, ref oldEmpNo, ref originalHireDate, ref lastResignDate, ref nature);

                empstatus[0] = isNotAllowEmpRejoin;
                empstatus[1] = isBlackList;
                empstatus[2] = blackListRemark;

                return sEmpStatus = empstatus[0] + '$' + empstatus[1] + '$' + empstatus[2];
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region calculate DateofBirth with age & CalculateDate for validity and expired date

        /// <summary>
        /// Computes a pass expiry from validity years and an effective date: 10 years from the 15th
        /// of a month gives the 14th of that month ten years on. With the disable setting on, the
        /// extra day is not subtracted. An empty argument returns "".
        /// </summary>
        [WebMethod]
        public static string CalculateDate(string Year, string Effective)
        {
            if (Year == string.Empty || Effective == string.Empty)
                return "";
            else
            {
                // Reads the static setting last stored by a Page_Load, not one tied to the
                // caller's request.
                if (DisabledAutoPuplateValidityAndExpiredDate != "1")

                {
                    DateTime expiryDate = Convert.ToDateTime(Effective);
                    // The year count must parse as a 16-bit number.
                    expiryDate = expiryDate.AddYears((int)Convert.ToInt16(Year));
                    expiryDate = expiryDate.AddDays(-1);
                    return expiryDate.ToShortDateString();
                }
                else
                {
                    DateTime expiryDate = Convert.ToDateTime(Effective);
                    expiryDate = expiryDate.AddYears((int)Convert.ToInt16(Year));
                    return expiryDate.ToShortDateString();
                }
            }
        }

        /// <summary>
        /// Returns the employee's next birthday, today or later, in short date form. It returns ""
        /// with no birth date or for reason "3".
        /// </summary>
        [WebMethod]
        public static string CalculateDateReEmploymentDate(string ReEmploymentReason, string Dob)
        {
            if (Dob == string.Empty)
                return "";
            else if (ReEmploymentReason == "3")//inadvertently exceeded retirement age
                return "";
            else
            {
                DateTime dateofBirth = Convert.ToDateTime(Dob);
                DateTime currentDate = DateTime.Now;
                // The birthday is first moved into the current year; if that day has already
                // passed, the next year's is used instead. Today's birthday counts as not passed.
                DateTime dtBirthday = dateofBirth.AddYears(currentDate.Year - dateofBirth.Year);
                if (dtBirthday < currentDate.Date)
                {
                    dtBirthday = dateofBirth.AddYears(currentDate.Year - dateofBirth.Year + 1);
                }

                return dtBirthday.ToShortDateString();
            }
        }
        #endregion
    }
}
