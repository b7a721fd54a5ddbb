/*
 * Loads, shows and saves up to six address records per employee through the employee service, as
 * the code-behind of an address maintenance page. Page_Load checks the session tokens, fetches the
 * access token and binds the country and relationship lists once. Page_PreRender reads the
 * selected employee from the master page, clears the form and refills it from LoadAddressByEmpNo,
 * so after a save the controls show stored data. Records are told apart by a type character: '1'
 * formatted local, '6' unformatted local, '2' overseas, '3' spouse, '4' and '5' emergency
 * contacts. Hidden fields carry each record's ID from load to save. Master_Save_Click validates
 * postal codes on the active tab and sends five rebuilt records in one SaveNewAddress call, while
 * Highlihgt colours the labels of unapproved audited fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Extensions = Lorrerex.eSolution.Class.Extensions;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DataUtil;
using System.Configuration;
using Lorrerex.eSolution.ePayroll.ReportService;
using Newtonsoft.Json;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Core;
using Renci.SshNet;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_EmsNewAddress : Core.EPayrollBasePage
    {
        #region Global Declaration

        private DataTable dtUserAccess;
        /// <summary>
        /// Employee number and name of the record being edited. Each handler reads them again from
        /// the master page, because the selection can change between requests. empName is only
        /// filled in text-box mode, so in drop-down mode it stays empty when it is sent with saved
        /// records.
        /// </summary>
        string empID, empName = "";

        /// <summary>
        /// Checked in Page_PreRender to decide whether to reload from the service. It starts false
        /// for each request, and Master_Save_Click sets it false again after a successful save.
        /// </summary>
        bool IsPageRefresh = false;

        /// <summary>
        /// Payroll month taken from LoginSession in Page_Load; CalculateAge uses it as the month
        /// the age is measured at.
        /// </summary>
        string smonth = string.Empty;
        /// <summary>
        /// Gates the email check at the start of Master_Save_Click; it is initialised false.
        /// </summary>
        bool isNewPasswordSetting = false;
        /// <summary>
        /// Static, so the value is shared by every request in the application domain. Each
        /// Page_Load overwrites it with the no_autolower_emailadd setup parameter and copies it
        /// into a hidden field.
        /// </summary>
        public static string noAutoLowerEmailAddress = string.Empty;

        /// <summary>
        /// Master page buttons located in Page_Load. Both are disabled on every load and again in
        /// PreRender, so this page offers neither new nor delete.
        /// </summary>
        private Button btnNew;
        private Button btnDelete;

        /// <summary>
        /// Country of the payroll session, copied in Page_Load. LoadDataByEmpNo reads it to decide
        /// whether a type '1' record is loaded at all.
        /// </summary>
        public string COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }
        string _COUNTRY = "";

        /// <summary>
        /// Backed by the Session entry old_object, so the value lasts across requests for the
        /// user's session. A successful save sets it to null.
        /// </summary>
        public object Session_old_object
        {
            get { return Session["old_object"]; }
            set { Session["old_object"] = value; }
        }


        /// <summary>
        /// Token passed to the service calls made by instance methods. Page_Load sets it before the
        /// drop-downs are bound, since LoadCodeAndBindDropDown needs it.
        /// </summary>
        AccessToken accesstoken;

        #endregion

        #region Page Events

        /// <summary>
        /// Runs on every request in this order: session token check, page access code, master-page
        /// state, access token, master buttons, first-load setup, and then setup parameters and
        /// dialogs that are registered again each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Without either token the user is sent to the solution's timeout page.
            // Response.Redirect ends the request by default, so nothing below runs.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");

            Master.PageAccess = "200014";
            
            // When ShowDropdownList is 'F', the employee number comes from the master text box;
            // otherwise it comes from the master drop-down's selected value. The same branch
            // recurs wherever empID is read.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }
        
            // Marks the master page's navigation link for this page as active by replacing its
            // class attribute.
            HtmlAnchor myLbtn = (HtmlAnchor)Master.FindControl("linkEmsNewaddress");
            myLbtn.Attributes.Add("class", "nav-link active");
            COUNTRY = EPayrollSession.Country;
            smonth = LoginSession.Month;

            this.accesstoken = this.GetAccessToken();
            btnNew = (Button)Master.FindControl("btnNew");
            btnNew.Enabled = false;
            btnDelete = (Button)Master.FindControl("btnDelete");
            btnDelete.Enabled = false;


            
            // Setup done only on the first request, not on postbacks. It covers the address
            // selector value, change tracking, the control IDs handed to the base page, and list
            // binding. On postbacks the bound list items come back from view state.
            if (!Page.IsPostBack)
            {
                hfAddressSelectorID.Value = "1";
                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange", "rdoFormatted", "rdoUnformatted", "rdoAddressSelector" };

                LoadCodeAndBindDropDown();  
            }
            // Setup parameters are read on every request, including postbacks, so a changed
            // parameter takes effect without a fresh page load.
            BaseAdapter ba = new BaseAdapter();
            noAutoLowerEmailAddress = ba.LoadSetupParam("no_autolower_emailadd", "ePayroll");
            hfAutoLowerEmailAddress.Value = noAutoLowerEmailAddress;

            hfEmailExtension.Value = ba.LoadSetupParam("allow_email_domain", "ePayroll");
            // A comma list of allowed email domains is trimmed, lower-cased and turned into a pipe
            // list in the hidden field. For example, ' A.com,B.org ' becomes 'a.com|b.org'. An
            // empty parameter is left as it is.
            if (hfEmailExtension.Value.Trim() != string.Empty)
                hfEmailExtension.Value = hfEmailExtension.Value.Trim().ToLower().Replace(',', '|');
            // Dialogs are registered on every request. The employee search dialog is tied to the
            // master search button and is given EmployeeSearch.aspx as its iframe page.
            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
            JqueryConfirmDialog(85);
            LoadValidationDialog(550, false);

        }


        /// <summary>
        /// Returns false when the session user is restricted (sIsResUser 'Y') and the selected
        /// employee is the user's own profile number, after disabling the master controls and
        /// showing a warning. Both sides are trimmed and upper-cased before comparing, so ' e001'
        /// matches 'E001'. Every other case returns true. Master_Save_Click returns at once on
        /// false.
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
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.", false);

                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Runs after any postback event, so it sees the final selection and, after a save, reloads
        /// the stored records. It disables the master buttons, records the employee the form is
        /// rendered for, adjusts country-specific controls, refills the form and resets the dirty
        /// flag. When EMS approval is on, it also highlights fields that have pending changes.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            btnNew.Enabled = false;
            btnDelete.Enabled = false;


            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }

            // hfEmpID holds the employee the form was rendered for. On the next save,
            // Master_Save_Click refuses to save when the master selection names a different
            // employee.
            hfEmpID.Value = empID; hfEmp_No.Value = empID;
            // For Indonesia, the state box is shown when the first tab was last active. Indonesia,
            // but not Malaysia, also hides the spouse NRIC and tax fields and the personal email
            // box. Malaysia keeps all of these visible, while Singapore hides only the spouse
            // fields below.
            if (EPayrollSession.Country == "INDONESIA" || EPayrollSession.Country == "MALAYSIA")
            {
                if (hidLastTab.Value == "0")
                {
                    if (EPayrollSession.Country == "INDONESIA")
                    { txtState.Visible = true; lblU6State.Visible = true; }
                }
                if (EPayrollSession.Country != "MALAYSIA")
                {
                    txtSpNRIC.Visible = false;
                    txtSpIncomeTaxNo.Visible = false;
                    lblS3IncomeTaxNo.Visible = false;
                    lblS3NRIC.Visible = false;
                    txtPersonalEmailFormat.Visible = false;
                    lblF1PersonalEmailFormat.Visible = false;
                }
            }
            if (EPayrollSession.Country == "SINGAPORE")
            {
                txtSpNRIC.Visible = false;
                txtSpIncomeTaxNo.Visible = false;
                lblS3IncomeTaxNo.Visible = false;
                lblS3NRIC.Visible = false;
            }
            // While the New button's command argument is 'addnew', the form keeps the posted
            // values and is not reloaded.
            if (btnNew.CommandArgument.ToLower() != "addnew")
            {
                if (!IsPageRefresh)
                  LoadDataByEmpNo();
            }

            // Singapore postal codes are six characters. MaxLength limits typing in the boxes, and
            // Master_Save_Click separately rejects lengths other than six.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                txtUnformattPostalCode.MaxLength = 6;
                txtSgPostalCode.MaxLength = 6;
            }

            // Runs after the reload, so the client-side dirty flag starts false for the values
            // just loaded.
            SetDirtyOff();
            if (EPayrollSession.EmsApproval == "Y")
            {
                Highlihgt();
            }
        }

        /// <summary>
        /// Registers a startup script that, when the hidden BP_bIsDirty element exists, sets its
        /// value to 'false' and sets the client variable isClean. Because the key 'setdirtyoff' is
        /// fixed, the script is registered once per response.
        /// </summary>
        public void SetDirtyOff()
        {
            string script = "";
            script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", script, true);
        }

        /// <summary>
        /// Fills the five country drop-downs from active codes of category COB and the two
        /// relationship drop-downs from category RE. It then puts a blank entry at the top of each
        /// list. It is called only on first load, after accesstoken is set.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {

            BO.Code c = new Code();
            c.IsActive = 1;
            c.Category.Code = "COB"; //Countries
            CodeService.CodeBALClient client = new CodeService.CodeBALClient();
            DataTable dt = client.LoadCodeandDescriptionbyCategoryandIsActive(c, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // DESC_CODE is an expression column that copies the second column, and the view is
                // sorted ascending by that column. Binding a DataTable goes through its
                // DefaultView, so the items are added in sorted order.
                DataColumn COUNTRY = dt.Columns.Add("DESC_CODE");
                COUNTRY.Expression = dt.Columns[1].ColumnName;
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlOverCountry.DataSource = dt;
                ddlOverCountry.DataBind();

                ddlSpouseCountry.DataSource = dt;
                ddlSpouseCountry.DataBind();

                ddlEc1Country.DataSource = dt;
                ddlEc1Country.DataBind();

                ddlEc2Country.DataSource = dt;
                ddlEc2Country.DataBind();

                ddlOtherCountry.DataSource = dt;
                ddlOtherCountry.DataBind();
            }

            c = new Code();
            c.IsActive = 1;
            c.Category.Code = "RE"; //Relationship
            dt = client.LoadCodeandDescriptionbyCategoryandIsActive(c, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                DataColumn RELATIONSHIP = dt.Columns.Add("DESC_CODE");
                // For relationships, DESC_CODE joins the description and the code. A row with
                // first column 'F' and second column 'FATHER' therefore yields 'FATHER [F]'.
                RELATIONSHIP.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlEc1Relationship.DataSource = dt;
                ddlEc1Relationship.DataBind();

                ddlEc2Relationship.DataSource = dt;
                ddlEc2Relationship.DataBind();
            }

            // The blank item is inserted even when a query returned no rows. This lets
            // ClearAddress and the load methods select "". DropDownList throws when SelectedValue
            // is set to a value its items do not contain.
            ddlOverCountry.Items.Insert(0, new ListItem("", ""));
            ddlSpouseCountry.Items.Insert(0, new ListItem("", ""));
            ddlEc1Country.Items.Insert(0, new ListItem("", ""));
            ddlEc2Country.Items.Insert(0, new ListItem("", ""));
            ddlEc1Relationship.Items.Insert(0, new ListItem("", ""));
            ddlEc2Relationship.Items.Insert(0, new ListItem("", ""));
            ddlOtherCountry.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Reads the selected employee, records it in the session and fetches all of that
        /// employee's address records in one service call. After clearing the form, it fills each
        /// tab from the record of matching type. List.Find returns the first match, so only one
        /// record per type is shown, and a missing type leaves its controls cleared. Finally it
        /// picks the local format radio and recomputes the spouse age.
        /// </summary>
        private void LoadDataByEmpNo()
        {
            chkIsFoundBoth.Value = "";
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            BO.Address oAdd = new Address();
            List<BO.Address> oAddList = new List<Address>();
            Employee emp = new Employee(oAdd);
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text; empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }
            if (empID != string.Empty)
            {
                // The background colour depends on the employee, so it is set only when an
                // employee is selected.
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }


            // The selected employee number and name are written to EPayrollSession on every
            // reload.
            EPayrollSession.SelectedEmpNo = empID;
            EPayrollSession.SelectedEmpName = empName;

            emp.No = empID;
            emp.Address = oAdd;
            emp.Country = EPayrollSession.Country;
            oAddList = client.LoadAddressByEmpNo(emp, this.accesstoken);
            // Clearing first matters because the controls keep their posted values across
            // requests. Without it, fields for a type the new employee lacks would still show the
            // previous employee's data.
            ClearAddress();
            // Counts local records found: type '1' (Singapore only) and type '6'. The count picks
            // the format radio below.
            int foundCount = 0;
            chkIsSubmitOverseaAddressToIras.Checked = false;
            chkIsSumbitLocalAddressToIras.Checked = false;
            // Type '1' records are loaded only for Singapore. For other countries, the local tab
            // is filled only from a type '6' record, if there is one.
            if (COUNTRY == "SINGAPORE")
            {
                oAdd = oAddList.Find(x => x.Type == '1');
                if (oAdd != null && oAdd.Type.ToString() != "")
                {
                    foundCount++;
                    loadFormatAddress(oAdd);
                    rdoFormatType.SelectedValue = "F";
                    hfLocalAddress.Value = "F";
                    hfSuperVisor.Value = oAdd.Supervisor;
                }
            }
            oAdd = oAddList.Find(x => x.Type == '2');
            if (oAdd != null && oAdd.Type.ToString() != "")
            {

                loadOverSeaAddress(oAdd);

            }
            oAdd = oAddList.Find(x => x.Type == '3');
            if (oAdd != null && oAdd.Type.ToString() != "")
            {
                loadSpouseAddress(oAdd);


            }
            oAdd = oAddList.Find(x => x.Type == '4');
            if (oAdd != null && oAdd.Type.ToString() != "")
            {
                loadEmergencyContact1(oAdd);
            }

            oAdd = oAddList.Find(x => x.Type == '5');
            if (oAdd != null && oAdd.Type.ToString() != "")
            {
                loadEmergencyContact2(oAdd);
            }
            // Type '6' is read after type '1', so when both exist the supervisor comes from type
            // '6'. The format radio is corrected below.
            oAdd = oAddList.Find(x => x.Type == '6');
            if (oAdd != null && oAdd.Type.ToString() != "")
            {
                foundCount++;
                loadUnformattedAddress(oAdd);
                rdoFormatType.SelectedValue = "U";
                hfLocalAddress.Value = "U";
                hfSuperVisor.Value = oAdd.Supervisor;
            }

            // Both local types present, or neither, selects the formatted layout 'F'. Only type
            // '6' leaves 'U', and only type '1' keeps 'F'. For example, a Singapore employee with
            // records 1 and 6 gives foundCount 2, chkIsFoundBoth 'T' and layout 'F'.
            if (foundCount == 2)
                chkIsFoundBoth.Value = "T";

            if (foundCount == 0)
                chkIsFoundBoth.Value = "T";

            if (chkIsFoundBoth.Value == "T")
                rdoFormatType.SelectedValue = "F";

            CalculateAge();

        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies a type '1' record into the formatted local controls and keeps its ID in
        /// hfFormatID, which Master_Save_Click sends back with the record. The IRAS box is ticked
        /// when IS_IRAS_ADDRESS trims to 'T'; LoadDataByEmpNo unticked it just before.
        /// </summary>
        private void loadFormatAddress(BO.Address obj)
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
            if (obj.IS_IRAS_ADDRESS == "T")
                txtEmployeeEmail.Text = obj.Email;

            // txtEmployeeEmail is shared by the local and overseas records. Whichever of types
            // '1', '2' and '6' loads last sets the box, and LoadDataByEmpNo loads them in the
            // order 1, 2, 6.
            txtEmployeeEmail.Text = obj.Email;
            txtPersonalEmailFormat.Text = obj.PersonalEmail;
            txtSgFaxNo.Text = obj.FaxNumber;
            if( obj.IS_IRAS_ADDRESS.Trim()== "T")
            {
                chkIsSumbitLocalAddressToIras.Checked = true;
            }


            // hfSgCountryCode keeps the stored country code on the page. Saving takes the code
            // from the session instead.
            hfSgCountryCode.Value = obj.Country.Code;
            hfFormatID.Value = obj.ID.ToString();

        }

        /// <summary>
        /// Fills the overseas tab from a type '2' record. The country is selected by name only when
        /// the list contains it; otherwise the blank item is chosen.
        /// </summary>
        private void loadOverSeaAddress(BO.Address obj)
        {
            obj.Type = '2';
            txtOsAddress1.Text = obj.Address1;
            txtOsAddress2.Text = obj.Address2;
            txtOsAddress3.Text = obj.Address3;
            txtOsHomePhoneNo.Text = obj.PhoneNumber;
            txtOsMobileNo.Text = obj.MobileNumber;
            txtOsPostalCode.Text = obj.Postal;

            txtOsOfficePhoneNo.Text = obj.OfficePhone;
            txtOsOfficePhoneExt.Text = obj.OfficeExt;
            txtEmployeeEmail.Text = obj.Email;
            txtOsFaxNo.Text = obj.FaxNumber;
          


            hfOverseasID.Value = obj.ID.ToString();
            if (obj.IS_IRAS_ADDRESS.Trim() == "T")
            {
                chkIsSubmitOverseaAddressToIras.Checked = true;
            }
            if (ddlOverCountry.Items.FindByValue(obj.Country.Name) != null)
                ddlOverCountry.SelectedValue = obj.Country.Name;
            else
                ddlOverCountry.SelectedValue = "";

        }

        /// <summary>
        /// Fills the spouse tab from a type '3' record. NRIC, tax number and date of birth are
        /// loaded only for Malaysia. A SpouseDOB equal to default(DateTime) leaves the picker
        /// empty, and that is the same value Master_Save_Click stores for a blank date.
        /// </summary>
        private void loadSpouseAddress(BO.Address obj)
        {
            txtSpouseName.Text = obj.SpouseName;
            txtSpAddress1.Text = obj.Address1;
            txtSpAddress2.Text = obj.Address2;
            txtSpAddress3.Text = obj.Address3;
            txtSpHomePhoneNo.Text = obj.PhoneNumber;
            txtSpMobileNo.Text = obj.MobileNumber;
            txtSpousePostal.Text = obj.Postal;
            txtSpOfficePhoneNo.Text = obj.OfficePhone;
            txtSpOfficePhoneExtend.Text = obj.OfficeExt;
            
            txtSpEmail.Text = obj.PersonalEmail;
            txtSpFaxNo.Text = obj.FaxNumber;
            

            if (EPayrollSession.Country == "MALAYSIA")
            {
                txtSpIncomeTaxNo.Text = obj.SpouseIncomeTaxNo;
                txtSpNRIC.Text = obj.SpouseNRIC;
                // The date is written in the current culture's short format. CalculateAge and
                // Master_Save_Click parse it back with Convert.ToDateTime under the same culture.
                dtpDateofBirth.Text = obj.SpouseDOB == default(DateTime) ? "" : Convert.ToDateTime(obj.SpouseDOB).ToShortDateString();
            }

            hfSpouseID.Value = obj.ID.ToString();
            if (ddlSpouseCountry.Items.FindByValue(obj.Country.Name) != null)
                ddlSpouseCountry.SelectedValue = obj.Country.Name;
            else
                ddlSpouseCountry.SelectedValue = "";
        }

        /// <summary>
        /// Fills the first emergency contact tab from a type '4' record. The relationship is
        /// selected only when its value is in the list; otherwise the blank selection left by
        /// ClearAddress stays.
        /// </summary>
        private void loadEmergencyContact1(BO.Address obj)
        {

            txtEc1ContactPerson.Text = obj.EmergencyContact;
            string Relationship = obj.ContactRelationship;

            if (ddlEc1Relationship.Items.FindByValue(Relationship) != null)
                ddlEc1Relationship.SelectedValue = Relationship;

            txtEc1Address1.Text = obj.Address1;
            txtEc1Address2.Text = obj.Address2;
            txtEc1Address3.Text = obj.Address3;
            txtEc1HomePhoneNO.Text = obj.PhoneNumber;
            txtEc1MobileNo.Text = obj.MobileNumber;
            txtEc1AutoPostalCode.Text = obj.Postal;
            txtEc1Email.Text = obj.PersonalEmail;

            if (ddlEc1Country.Items.FindByValue(obj.Country.Name) != null)
                ddlEc1Country.SelectedValue = obj.Country.Name;
            else
                ddlEc1Country.SelectedValue = "";

            hfEC1ID.Value = obj.ID.ToString();
        }

        /// <summary>
        /// Uses the same mapping as loadEmergencyContact1 for the type '5' record and the second
        /// contact's controls. The email box reads PersonalEmail, and saving writes this box to
        /// both Email and PersonalEmail.
        /// </summary>
        private void loadEmergencyContact2(BO.Address obj)
        {

            txtEc2ContactPerson.Text = obj.EmergencyContact;
            string Relationship = obj.ContactRelationship;

            if (ddlEc2Relationship.Items.FindByValue(Relationship) != null)
                ddlEc2Relationship.SelectedValue = Relationship;

            txtEc2Address1.Text = obj.Address1;
            txtEc2Address2.Text = obj.Address2;
            txtEc2Address3.Text = obj.Address3;
            txtEc2HomePhoneNo.Text = obj.PhoneNumber;
            txtEc2MobileNo.Text = obj.MobileNumber;
            txtEc2AutoPostalCode.Text = obj.Postal;
            txtEc2Email.Text = obj.PersonalEmail;

            if (ddlEc2Country.Items.FindByValue(obj.Country.Name) != null)
                ddlEc2Country.SelectedValue = obj.Country.Name;
            else
                ddlEc2Country.SelectedValue = "";

            hfEc2ID.Value = obj.ID.ToString();

        }

        /// <summary>
        /// Fills the unformatted local tab from a type '6' record, including State, which only
        /// Indonesia shows. The personal email box is shared with the formatted layout, so this
        /// record's value replaces any value set by loadFormatAddress.
        /// </summary>
        private void loadUnformattedAddress(BO.Address obj)
        {

            txtOtherAddress1.Text = obj.Address1;
            txtOtherAddress2.Text = obj.Address2;
            txtOtherAddress3.Text = obj.Address3;
            txtOtherHomePhone.Text = obj.PhoneNumber;
            txtOtherMobilePhone.Text = obj.MobileNumber;
            txtUnformattPostalCode.Text = obj.Postal;
            txtOtherOfficePhone.Text = obj.OfficePhone;
            txtOtherOfficePhoneExt.Text = obj.OfficeExt;
            txtPersonalEmailFormat.Text = obj.PersonalEmail;
            txtOtherFax.Text = obj.FaxNumber;
            txtState.Text = obj.State;
            
            if (obj.IS_IRAS_ADDRESS.Trim() == "T")
            {
                txtEmployeeEmail.Text = obj.Email;
                chkIsSumbitLocalAddressToIras.Checked = true;
            }
            txtEmployeeEmail.Text = obj.Email;

            if (ddlOtherCountry.Items.FindByValue(obj.Country.Name) != null)
                ddlOtherCountry.SelectedValue = obj.Country.Name;
            else
                ddlOtherCountry.SelectedValue = "";

            hfUnFormatID.Value = obj.ID.ToString();

        }
        /// <summary>
        /// Empties every tab and resets the hidden IDs to "", so a type that is not loaded is saved
        /// with ID 0. Each drop-down gets its blank item, except the unformatted country, which
        /// defaults to the upper-cased session country when the list holds it ('Singapore' selects
        /// 'SINGAPORE'). The spouse date is cleared only for Malaysia, matching where
        /// loadSpouseAddress writes it.
        /// </summary>
        private void ClearAddress()
        {
            txtSgBlockNo.Text = string.Empty;
            txtSgStreetName.Text = string.Empty;
            txtSgFloorNo.Text = string.Empty;
            txtSgApartmentNo.Text = string.Empty;
            txtSgBuilding.Text = string.Empty;
            txtSgPostalCode.Text = string.Empty;
            txtSgPostalCode.Text = string.Empty;
            txtUnformattPostalCode.Text = string.Empty;
            txtSgOfficePhoneNo.Text = string.Empty;
            txtSgOfficeExtension.Text = string.Empty;
            txtSgHomePhone.Text = string.Empty;
            txtSgMobileNo.Text = string.Empty;
            txtSgMobileNo.Text = string.Empty;
            txtSgFaxNo.Text = string.Empty;
            txtEmployeeEmail.Text = string.Empty;
            hfFormatID.Value = "";

            txtOtherAddress1.Text = string.Empty;
            txtOtherAddress2.Text = string.Empty;
            txtOtherAddress3.Text = string.Empty;
            txtUnformattPostalCode.Text = string.Empty;
            txtOtherHomePhone.Text = string.Empty;
            txtOtherMobilePhone.Text = string.Empty;
            txtOtherOfficePhone.Text = string.Empty;
            txtOtherOfficePhoneExt.Text = string.Empty;
            txtEmployeeEmail.Text = string.Empty;
            txtPersonalEmailFormat.Text = string.Empty;
            txtOtherFax.Text = string.Empty;
            txtState.Text = string.Empty;
            if (ddlOtherCountry.Items.FindByValue(EPayrollSession.Country.ToUpper()) != null)
                ddlOtherCountry.SelectedValue = EPayrollSession.Country.ToUpper();
            else
                ddlOtherCountry.SelectedValue = "";
            hfUnFormatID.Value = "";

            txtOsAddress1.Text = string.Empty;
            txtOsAddress2.Text = string.Empty;
            txtOsAddress3.Text = string.Empty;
            txtOsPostalCode.Text = string.Empty;
            txtOsHomePhoneNo.Text = string.Empty;
            txtOsMobileNo.Text = string.Empty;
            txtOsOfficePhoneNo.Text = string.Empty;
            txtOsOfficePhoneExt.Text = string.Empty;
            txtOsFaxNo.Text = string.Empty;
            hfOverseasID.Value = "";
            ddlOverCountry.SelectedValue = "";

            txtSpouseName.Text = string.Empty;
            txtSpAddress1.Text = string.Empty;
            txtSpAddress2.Text = string.Empty;
            txtSpAddress3.Text = string.Empty;
            txtSpousePostal.Text = string.Empty;
            txtSpHomePhoneNo.Text = string.Empty;
            txtSpMobileNo.Text = string.Empty;
            txtSpOfficePhoneNo.Text = string.Empty;
            txtSpOfficePhoneExtend.Text = string.Empty;
            txtSpEmail.Text = string.Empty;
            txtSpFaxNo.Text = string.Empty;
            txtSpIncomeTaxNo.Text = string.Empty;
            txtSpNRIC.Text = string.Empty;
            if (EPayrollSession.Country == "MALAYSIA")
            {
                dtpDateofBirth.Text = string.Empty;
            }
            hfSpouseID.Value = "";
            ddlSpouseCountry.SelectedValue = "";

            txtEc1ContactPerson.Text = string.Empty;
            ddlEc1Relationship.SelectedValue = string.Empty;
            txtEc1Address1.Text = string.Empty;
            txtEc1Address2.Text = string.Empty;
            txtEc1Address3.Text = string.Empty;
            txtEc1AutoPostalCode.Text = string.Empty;
            txtEc1HomePhoneNO.Text = string.Empty;
            txtEc1MobileNo.Text = string.Empty;
            txtEc1Email.Text = string.Empty;
            hfEC1ID.Value = "";
            ddlEc1Country.SelectedValue = "";

            txtEc2ContactPerson.Text = string.Empty;
            ddlEc2Relationship.SelectedValue =string.Empty;
            txtEc2Address1.Text = string.Empty;
            txtEc2Address2.Text = string.Empty;
            txtEc2Address3.Text = string.Empty;
            txtEc2AutoPostalCode.Text = string.Empty;
            txtEc2HomePhoneNo.Text = string.Empty;
            txtEc2MobileNo.Text = string.Empty;
            txtEc2Email.Text = string.Empty;
            hfEc2ID.Value = "";
            ddlEc2Country.SelectedValue = "";
        }


        #endregion
        #region Button Event
        /// <summary>
        /// Attaches the master page's save and delete events during Init, so the handlers are in
        /// place before postback events are raised after Load.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterDeleteButton_Click += new EventHandler(Master_Delete_Click);
        }


        /// <summary>
        /// Builds a token from static session accessors for use by the static web methods, which
        /// have no page instance and so cannot call the instance GetAccessToken.
        /// </summary>
        protected static AccessToken _GetAccessToken()
        {
            AccessToken t = new AccessToken();
            t.SqlServer = EPayrollSession.SqlServerName;
            t.CompanyKey = LoginSession.Company;
            t.User.UserID = EPayrollSession.Empno;
            t.IsEncrypt = EPayrollSession.IsEncrypt;
            return t;

        }

        /// <summary>
        /// Page method for client script. When the session holds employeedata_session, it returns
        /// one line per employee in the form 'EMP_NO - EMP_NAME - SRNO', each followed by
        /// Environment.NewLine; an empty list gives "". Without that session entry, it returns
        /// N_EMS.GetEmployeeForAutoComplete().
        /// </summary>
        [System.Web.Services.WebMethod, System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string output = string.Empty;
            string result = string.Empty;
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> list = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
                for (int i = 0; i < list.Count; i++)
                {
                    output = ConvertUtil.ConvertObjToStr(list[i].EMP_NO + " - " + list[i].EMP_NAME + " - " + list[i].SRNO);
                    result += output + Environment.NewLine;
                }
                return result;
            }
            else
                return N_EMS.GetEmployeeForAutoComplete();
        }


        /// <summary>
        /// Page method that loads one address of the given employee and type and returns its fields
        /// joined with '|'. Both branches add three entries, so a successful call yields 15
        /// positions. These are contact, relationship, home number, three address entries, street,
        /// postal, country name, home, mobile, office phone, extension, email and fax. Callers
        /// splitting on '|' depend on this order.
        /// </summary>
        [System.Web.Services.WebMethod, System.Web.Script.Services.ScriptMethod]
        public static string CopyFunction(string empno, char addresstype)
        {
            ArrayList retval = new ArrayList();
            Address newAdd = new Address();
            Employee emp = new Employee(newAdd);
            try
            {

                AccessToken accesstoken = _GetAccessToken();
                EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
               
                emp.No = empno;

                emp.Address.Type = addresstype;
                newAdd = client.LoadAddressByEmpNoAndType(emp, accesstoken);

                retval.Add(newAdd.EmergencyContact);
                retval.Add(newAdd.ContactRelationship);
                retval.Add(newAdd.HomeNo);
                if (addresstype == '1')
                {
                    string addressLine1 = string.Empty, addressLine2 = string.Empty;

                    // Type '1' lines are built from parts, and empty parts are skipped. BlockNo
                    // '12', StreetName 'MAIN RD', Level '03', Unit '45' and Building 'TOWER' give
                    // 'BLK 12, MAIN RD' and '#03 - 45, TOWER'. Separators are added even when the
                    // earlier part is empty, so a blank block number yields ', MAIN RD'.
                    if (newAdd.BlockNo.Trim() != string.Empty)
                        addressLine1 = "BLK " + newAdd.BlockNo;
                    if (newAdd.StreetName.Trim() != string.Empty)
                        addressLine1 = addressLine1 + ", " + newAdd.StreetName;

                    if (newAdd.Level.Trim() != string.Empty)
                        addressLine2 = "#" + newAdd.Level;

                    if (newAdd.Unit.Trim() != string.Empty)
                        addressLine2 = addressLine2 + " - " + newAdd.Unit;

                    if (newAdd.Building.Trim() != string.Empty)
                        addressLine2 = addressLine2 + ", " + newAdd.Building;
                                        
                    retval.Add(addressLine1);
                    retval.Add(addressLine2);
                    retval.Add(newAdd.Country.Name);
                }
                else
                {
                    retval.Add(newAdd.Address1);
                    retval.Add(newAdd.Address2);
                    retval.Add(newAdd.Address3);

                }

                retval.Add(newAdd.StreetName);
                retval.Add(newAdd.Postal);
                retval.Add(newAdd.Country.Name);
                retval.Add(newAdd.PhoneNumber);
                retval.Add(newAdd.MobileNumber);
                retval.Add(newAdd.OfficePhone);
                retval.Add(newAdd.OfficeExt);
                retval.Add(newAdd.Email);
                retval.Add(newAdd.FaxNumber);


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return String.Join("|", retval.ToArray());


        }
        /// <summary>
        /// Runs the checks first: access, the optional email check, postal codes for the tab named
        /// by hidLastTab, and whether the form still belongs to the selected employee. It then
        /// builds five Address objects (local, overseas, spouse, two emergency contacts) from the
        /// controls and sends them together to SaveNewAddress. A failed check shows a message and
        /// returns before the service is called.
        /// </summary>
        private void Master_Save_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;
            if (isNewPasswordSetting)
            {
                // The two boxes are tested with ||, so for Singapore the save is blocked when
                // either one is blank.
                if (txtEmployeeEmail.Text.Trim() == "" || txtPersonalEmailFormat.Text.Trim()== "")
                {
                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Either Employee Email Address or Personal Email Address is require to fill up.", false);

                        return;
                    }
                }
            }

            // Postal checks apply only to the tab last active: '0' for local and overseas, '1' for
            // spouse, '2' for emergency contacts. A Singapore code must trim to exactly six
            // characters, so '123456 ' passes and '1234' fails. Local checks run only when the
            // local IRAS box is ticked, and the overseas check only when the overseas IRAS box is
            // ticked.
            if (hidLastTab.Value == "0")
            {
                if (chkIsSumbitLocalAddressToIras.Checked)
                {
                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        if (rdoFormatType.SelectedValue == "F")
                        {
                            if (!(txtSgPostalCode.Text.Trim().Length == 6))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Singapore Postal Code should be 6 digits.", false);
                                return;
                            }
                        }
                    }
                    if (rdoFormatType.SelectedValue == "U")
                    {
                        if (EPayrollSession.Country == "SINGAPORE")
                        {
                            if (ddlOtherCountry.SelectedValue == "SINGAPORE")
                            {
                                if (!(txtUnformattPostalCode.Text.Trim().Length == 6))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Singapore Postal Code should be 6 digits.", false);
                                    return;
                                }
                            }
                        }
                    }
                }
                if (chkIsSubmitOverseaAddressToIras.Checked)
                {
                    if (ddlOverCountry.SelectedValue == "SINGAPORE")
                    {
                        if (!(txtOsPostalCode.Text.Trim().Length == 6))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Singapore Postal Code should be 6 digits.", false);
                            return;
                        }
                    }
                }
            }

            if (hidLastTab.Value == "1")
            {
                if (ddlSpouseCountry.SelectedValue == "SINGAPORE")
                {
                    if (!(txtSpousePostal.Text.Trim().Length == 6))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Singapore Postal Code should be 6 digits.", false);
                        return;
                    }
                }
            }

            if (hidLastTab.Value == "2")
            {
                if (ddlEc1Country.SelectedValue == "SINGAPORE")
                {
                    if (!(txtEc1AutoPostalCode.Text.Trim().Length == 6))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Singapore Postal Code should be 6 digits.", false);
                        return;
                    }
                }
                if (ddlEc2Country.SelectedValue == "SINGAPORE")
                {
                    if (!(txtEc2AutoPostalCode.Text.Trim().Length == 6))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Singapore Postal Code should be 6 digits.", false);
                        return;
                    }
                }
            }

            BO.Address oAdd = new Address();
            List<BO.Address> oAddList = new List<Address>();
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            oAdd.Period = LoginSession.Period;
            oAdd.Cycle = LoginSession.Cycle;
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }
            // hfEmpID was set in the previous PreRender. If the master selection now names another
            // employee, the form's data would be saved under that employee, so the save is
            // refused.
            if (hfEmpID.Value.Trim() != empID.Trim())
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Something went wrong. Please refresh the page.", false);
                return; 
            }

            // The local record is type '1' with format 'F' or type '6', depending on the radio.
            // Its ID comes from the hidden field, with "" first replaced by "0" in the field
            // itself and then converted.
            if (rdoFormatType.SelectedValue == "F")
            {
                oAdd = new Address();
                oAdd.BlockNo = txtSgBlockNo.Text.Trim();
                oAdd.StreetName = txtSgStreetName.Text.Trim();
                oAdd.Level = txtSgFloorNo.Text.Trim();
                oAdd.Unit = txtSgApartmentNo.Text.Trim();
                oAdd.Building = txtSgBuilding.Text.Trim();
                oAdd.Country.Name = EPayrollSession.Country;
                oAdd.Postal = txtSgPostalCode.Text.Trim();
                oAdd.OfficePhone = txtSgOfficePhoneNo.Text.Trim();
                oAdd.OfficeExt = txtSgOfficeExtension.Text.Trim();
                oAdd.PhoneNumber = txtSgHomePhone.Text.Trim();
                oAdd.MobileNumber = txtSgMobileNo.Text.Trim();
                oAdd.FaxNumber = txtSgFaxNo.Text.Trim();
                // The country name assigned last comes from txtSGCountry, while the country code
                // is the session country.
                oAdd.Country.Name = txtSGCountry.Text;
                oAdd.Type = '1';
                oAdd.FormatType = 'F';
                oAdd.Emp_no = empID;
                if (string.IsNullOrEmpty(hfFormatID.Value))
                {
                    hfFormatID.Value = "0";

                }

                oAdd.ID = Convert.ToInt32(hfFormatID.Value);
                oAdd.Email = txtEmployeeEmail.Text.Trim();
                oAdd.PersonalEmail = txtPersonalEmailFormat.Text.Trim();
                oAdd.Country.Code = EPayrollSession.Country;
               
            }

            else if (rdoFormatType.SelectedValue == "U")
            {

                oAdd = new Address();
                oAdd.Type = '6';
                oAdd.Emp_no = empID;
                oAdd.SpouseName = txtSpouseName.Text.Trim();
                oAdd.Address1 = txtOtherAddress1.Text.Trim();
                oAdd.Address2 = txtOtherAddress2.Text.Trim();
                oAdd.Address3 = txtOtherAddress3.Text.Trim();
                oAdd.Country.Name = ddlOtherCountry.SelectedValue;

                // Unlike most fields, this postal code is sent without trimming.
                oAdd.Postal = txtUnformattPostalCode.Text;
                oAdd.Country.Name = ddlOtherCountry.SelectedValue;
                oAdd.PhoneNumber = txtOtherHomePhone.Text.Trim();
                oAdd.MobileNumber = txtOtherMobilePhone.Text.Trim();
                oAdd.OfficePhone = txtOtherOfficePhone.Text.Trim();
                oAdd.OfficeExt = txtOtherOfficePhoneExt.Text.Trim();
                oAdd.Email = txtEmployeeEmail.Text.Trim();
                oAdd.PersonalEmail = txtPersonalEmailFormat.Text.Trim();
                oAdd.FaxNumber = txtOtherFax.Text.Trim();
                oAdd.State = txtState.Text.Trim();
                if (string.IsNullOrEmpty(hfUnFormatID.Value))
                {
                    hfUnFormatID.Value = "0";
                }
                oAdd.ID = Convert.ToInt32(hfUnFormatID.Value);

                oAdd.Country.Code = EPayrollSession.Country;
            }

            // The local IRAS flag follows the checkbox: 'T' when ticked, otherwise empty.
            if (chkIsSumbitLocalAddressToIras.Checked) oAdd.IS_IRAS_ADDRESS = "T"; else oAdd.IS_IRAS_ADDRESS = "";
            oAdd.Emp_no = empID;
            oAdd.EMP_NAME = empName;
            oAdd.Supervisor = hfSuperVisor.Value;
            // Database name: the session DbToken's Database when it is present and non-empty, else
            // the SqlDatabase app setting, else "".
            oAdd.LOGIN_DB = (HttpContext.Current.Session["DbToken"] != null && !string.IsNullOrEmpty(((Lorrerex.DbUtil.DbToken)HttpContext.Current.Session["DbToken"]).Database)) ? ((Lorrerex.DbUtil.DbToken)HttpContext.Current.Session["DbToken"]).Database : (ConfigurationManager.AppSettings["SqlDatabase"] != null ? ConfigurationManager.AppSettings["SqlDatabase"].ToString() : "");
            oAddList.Add(oAdd);

            // For Malaysia and Indonesia, the local record's flag is set to 'T' whatever the
            // checkbox says. This runs before oAdd is pointed at the next record.
            if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                oAdd.IS_IRAS_ADDRESS = "T";

            // Overseas record, type '2'. HomeNo and StreetName are sent as empty strings, and the
            // employee and personal email boxes are shared with the local record.
            oAdd = new Address();
            oAdd.Type = '2';
            oAdd.Emp_no = empID;
            oAdd.HomeNo = "";
            oAdd.Address1 = txtOsAddress1.Text.Trim();
            oAdd.Address2 = txtOsAddress2.Text.Trim();
            oAdd.Address3 = txtOsAddress3.Text.Trim();
            oAdd.StreetName = "";
            oAdd.Postal = txtOsPostalCode.Text.Trim();
            oAdd.Country.Name = ddlOverCountry.SelectedValue;
            oAdd.PhoneNumber = txtOsHomePhoneNo.Text.Trim();
            oAdd.MobileNumber = txtOsMobileNo.Text.Trim();
            oAdd.OfficePhone = txtOsOfficePhoneNo.Text.Trim();
            oAdd.OfficeExt = txtOsOfficePhoneExt.Text.Trim(); oAdd.Country.Code = EPayrollSession.Country;
            oAdd.PersonalEmail = txtPersonalEmailFormat.Text.Trim();
            oAdd.Email = txtEmployeeEmail.Text.Trim();

            oAdd.FaxNumber = txtOsFaxNo.Text.Trim();
            oAdd.Supervisor = hfSuperVisor.Value;
            if (string.IsNullOrEmpty(hfOverseasID.Value))
            {
                hfOverseasID.Value = "0";
            }
            if (chkIsSubmitOverseaAddressToIras.Checked)
            {
                oAdd.IS_IRAS_ADDRESS = "T";
            }
            else
            {
                oAdd.IS_IRAS_ADDRESS = "";
            }
            oAdd.ID = Convert.ToInt32(hfOverseasID.Value);
            oAdd.EMP_NAME = empName;

            oAddList.Add(oAdd);

            // Spouse record, type '3'. The email box feeds both PersonalEmail and SpouseEmail,
            // NRIC and tax number are sent for every country even where they are hidden, and the
            // IRAS flag is empty.
            oAdd = new Address();
            oAdd.Type = '3';
            oAdd.Emp_no = empID;
            oAdd.SpouseName = txtSpouseName.Text.Trim();
            oAdd.HomeNo = "";
            oAdd.Address1 = txtSpAddress1.Text.Trim();
            oAdd.Address2 = txtSpAddress2.Text.Trim();
            oAdd.Address3 = txtSpAddress3.Text.Trim();
            oAdd.StreetName = "";
            oAdd.Postal = txtSpousePostal.Text.Trim();
            oAdd.Country.Name = ddlSpouseCountry.SelectedValue;
            oAdd.PhoneNumber = txtSpHomePhoneNo.Text.Trim();
            oAdd.MobileNumber = txtSpMobileNo.Text.Trim();
            oAdd.OfficePhone = txtSpOfficePhoneNo.Text.Trim();
            oAdd.OfficeExt = txtSpOfficePhoneExtend.Text.Trim();
            oAdd.FaxNumber = txtSpFaxNo.Text.Trim();
            
            oAdd.PersonalEmail = txtSpEmail.Text;
            oAdd.SpouseEmail = txtSpEmail.Text;
            oAdd.Country.Code = EPayrollSession.Country;
            oAdd.SpouseIncomeTaxNo = txtSpIncomeTaxNo.Text.Trim();
            oAdd.SpouseNRIC = txtSpNRIC.Text.Trim();
            if (string.IsNullOrEmpty(hfSpouseID.Value))
            {
                hfSpouseID.Value = "0";
            }
            oAdd.IS_IRAS_ADDRESS = "";            
            oAdd.ID = Convert.ToInt32(hfSpouseID.Value);
            oAdd.EMP_NAME = empName;
            oAdd.Supervisor = hfSuperVisor.Value;
            // A blank date is sent as default(DateTime), which loadSpouseAddress shows as an empty
            // box. Other text is parsed with the current culture, and Convert.ToDateTime throws
            // FormatException when the text is not a date.
            oAdd.SpouseDOB = dtpDateofBirth.Text == "" || string.IsNullOrEmpty(dtpDateofBirth.Text) ? default(DateTime) : Convert.ToDateTime(dtpDateofBirth.Text);
                                    
            oAddList.Add(oAdd);

            // First emergency contact, type '4'. Its email goes to PersonalEmail only, and its
            // postal code is sent untrimmed.
            oAdd = new Address();
            oAdd.Type = '4';
            oAdd.Emp_no = empID;

            oAdd.EmergencyContact = txtEc1ContactPerson.Text.Trim();
            oAdd.ContactRelationship = ddlEc1Relationship.SelectedValue;
            oAdd.HomeNo = "";
            oAdd.Address1 = txtEc1Address1.Text.Trim();
            oAdd.Address2 = txtEc1Address2.Text.Trim();
            oAdd.Address3 = txtEc1Address3.Text.Trim();
            oAdd.StreetName = "";
            oAdd.Postal = txtEc1AutoPostalCode.Text;
            oAdd.Country.Name = ddlEc1Country.SelectedValue;
            oAdd.PhoneNumber = txtEc1HomePhoneNO.Text.Trim();
            oAdd.MobileNumber = txtEc1MobileNo.Text.Trim();
            
            oAdd.Country.Code = EPayrollSession.Country;
            oAdd.PersonalEmail = txtEc1Email.Text.Trim();
            if (string.IsNullOrEmpty(hfEC1ID.Value))
            {
                hfEC1ID.Value = "0";
            }
            oAdd.IS_IRAS_ADDRESS = "";
            oAdd.EMP_NAME = empName;
            oAdd.Supervisor = hfSuperVisor.Value;

            oAdd.ID = Convert.ToInt32(hfEC1ID.Value);
            oAddList.Add(oAdd);
            // Second emergency contact, type '5'. The email box fills both Email and
            // PersonalEmail.
            oAdd = new Address();
            oAdd.Type = '5';
            oAdd.Emp_no = empID;

            oAdd.EmergencyContact = txtEc2ContactPerson.Text.Trim();
            oAdd.ContactRelationship = ddlEc2Relationship.SelectedValue;
            oAdd.HomeNo = "";
            oAdd.Address1 = txtEc2Address1.Text.Trim();
            oAdd.Address2 = txtEc2Address2.Text.Trim();
            oAdd.Address3 = txtEc2Address3.Text.Trim();
            oAdd.StreetName = "";

            oAdd.Country.Code = EPayrollSession.Country;
            oAdd.Postal = txtEc2AutoPostalCode.Text;
            oAdd.Email = txtEc2Email.Text;

            oAdd.Country.Name = ddlEc2Country.SelectedValue;
            oAdd.PhoneNumber = txtEc2HomePhoneNo.Text.Trim();
            oAdd.MobileNumber = txtEc2MobileNo.Text.Trim();
            oAdd.PersonalEmail = txtEc2Email.Text.Trim();
            if (string.IsNullOrEmpty(hfEc2ID.Value))
            {
                hfEc2ID.Value = "0";
            }
            oAdd.IS_IRAS_ADDRESS = "";
            oAdd.EMP_NAME = empName;
            oAdd.Supervisor = hfSuperVisor.Value;
            oAdd.ID = Convert.ToInt32(hfEc2ID.Value);

            oAddList.Add(oAdd);

            // All five records go in one call. On success, the session's old_object is dropped
            // and, when page validation passed, a save message is shown. PreRender then reloads
            // the stored values.
            try
            {
                client.SaveNewAddress(oAddList, this.accesstoken);
                Session_old_object = null;
                if (this.Page.IsValid)
                {
                    IsPageRefresh = false;
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
            }
            catch (Exception ep)
            {
                // SQL Server's truncation error is matched case-insensitively through ToUpper and
                // replaced with a message about field length. Any other error shows the exception
                // message unchanged.
                if (ep.Message.ToUpper().Contains("STRING OR BINARY DATA WOULD BE TRUNCATED."))
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Error: the data that you key in exceeded the max. length of the field in database. Please shorten the length & save again.", false);
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ep.Message, false);


                
            }
        }

        


        #region Empty Method

        protected void Master_Delete_Click(object sender, EventArgs e)
        {
        }

        #endregion
        #endregion

        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs in PreRender when EMS approval is on. dtData pairs each of the employee's address
        /// types with audit setting IDs from auditchild. dtFieldName lists the Address page's
        /// audited column names and setting IDs whose details are not approved ('A'). Each listed
        /// column is then passed to LoopControl.
        /// </summary>
        private void Highlihgt()
        {
            DataTable dtData = new DataTable();
            DataTable dtFieldName = new DataTable();
            if (EPayrollSession.ShowDropdownList == "F") empID = Master.txtEmpID_Master.Text;
            else empID = Master.ddlEmp_Master.SelectedValue;

            string sQuery = @"SELECT ADDRESSES.AddressType,AuditChild.Auditsetting_id
 FROM Addresses, auditchild
 where Addresses.ADDRESSID = auditchild.update_id
 AND Addresses.EMP_NO = @EmpNo";
            // IF EXISTS runs the select only when an AuditSetting table exists. GROUP BY collapses
            // repeated column and setting pairs that come from several audit details.
            string sQuery1 = @" IF EXISTS(SELECT NULL FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'AuditSetting') 
 SELECT COLUMNNAME,AUDITSETTING_ID FROM AuditSetting,AuditDetail,AuditHeader 
WHERE AuditDetail.AUDITSETTING_ID = AuditSetting.ID 
AND AuditSetting.PAGENAME = @TabName 
AND AuditDetail.IS_APPROVED <> 'A' 
AND AuditHeader.ID = AuditDetail.FK_ID
AND AuditSetting.ISAUDIT = 1 AND AuditHeader.EMP_NO = @EmpNo GROUP BY  COLUMNNAME,AUDITSETTING_ID";
            // EmpNo is used by both queries and TabName by the second, and both are passed as
            // parameters rather than placed in the SQL text.
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("EmpNo", empID);
            dicParam.Add("TabName", "Address");

            // Both queries run on one opened connection, which is closed before any label is
            // changed.
            OpenDB();
            DbConn.FillTable(sQuery, DbConn.dbTrans, ref dtData, dicParam);
            DbConn.FillTable(sQuery1, DbConn.dbTrans, ref dtFieldName, dicParam);
            CloseDB();

            for (int i = 0; i < dtFieldName.Rows.Count; i++)
            {
                LoopControl(dtFieldName.Rows[i]["COLUMNNAME"].ToString().Trim(), dtFieldName.Rows[i]["AUDITSETTING_ID"].ToString().Trim(), dtData);
            }

        }

        /// <summary>
        /// Colours a label red for each dt row whose ADDRESSTYPE and Auditsetting_id match the
        /// column's setting ID. For example, column 'Postal' with setting 7 and a dt row of type
        /// '2' with setting 7 turns lblO2Postal red. Requiring both the type and the ID keeps a
        /// change on one address type from marking another type's label. Level and Unit share the
        /// floor/unit label.
        /// </summary>
        private void LoopControl(string ColName, string FieldId, DataTable dt)
        {
            foreach (DataRow drTable in dt.Rows)
            {
                string Type = drTable["ADDRESSTYPE"].ToString().Trim();
                string AddressId = drTable["Auditsetting_id"].ToString().Trim();

                if (Type == "1" && FieldId == AddressId)
                {
                    if (ColName.ToLower() == "blockno") lblF1BlockNo.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "streetname") lblF1StreeName.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "level") lblF1FloorUnit.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "unit") lblF1FloorUnit.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "building") lblF1BuildingNumber.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "country") lblF1Country.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "postal")
                    {
                        lblF1FormatPostalCodeFinder.ForeColor = System.Drawing.Color.Red;
                        lblF1FormatPostalCodeFinder.ForeColor = System.Drawing.Color.Red;
                    }


                    if (ColName.Trim().ToLower() == "phonenumber") lblF1HomePhoneNumber.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "mobilenumber") lblF1MobileNumber.ForeColor = System.Drawing.Color.Red;

                    if (ColName.Trim().ToLower() == "personalemail") lblF1PersonalEmailFormat.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "email") lblEmployeeEmail.ForeColor = System.Drawing.Color.Red;

                }

                if (Type == "6" && FieldId == AddressId)
                {
                    if (ColName.Trim().ToLower() == "address1") lblU6OtherAddress1.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address2") lblU6OtherAddress2.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address3") lblU6OtherAddress3.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "country") lblU6OtherCountry.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "postal")
                    {
                        lblU6OtherPostalCodeFinder.ForeColor = System.Drawing.Color.Red;
                    }


                    if (ColName.Trim().ToLower() == "phonenumber") lblU6OtherHomePhoneNo.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "mobilenumber") lblU6OtherMobile.ForeColor = System.Drawing.Color.Red;

                    if (ColName.Trim().ToLower() == "personalemail") lblU6OtherMobile.ForeColor = System.Drawing.Color.Red;

                    if (ColName.Trim().ToLower() == "email") lblEmployeeEmail.ForeColor = System.Drawing.Color.Red;

                }

                if (Type == "2" && FieldId == AddressId)
                {
                    if (ColName.Trim().ToLower() == "address1") lblO2Address1.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address2") lblO2Address2.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address3") lblO2Address3.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "country") lblO2Country.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "postal") lblO2Postal.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "phonenumber") lblO2HomePhoneNo.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "mobilenumber") lblO2MobileNo.ForeColor = System.Drawing.Color.Red;


                }

                if (Type == "3" && FieldId == AddressId)
                {
                    if (ColName.Trim().ToLower() == "spousename") lblS3SpouseName.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address1") lblS3Address1.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address2") lblS3Address2.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address3") lblS3pAddress3.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "country") lblS3Country.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "postal")
                    {
                        lblS3SpPostalCodeFinder.ForeColor = System.Drawing.Color.Red;
                    }

                    if (ColName.Trim().ToLower() == "phonenumber") lblS3HomePhone.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "mobilenumber") lblS3MobileNo.ForeColor = System.Drawing.Color.Red;


                    if (ColName.Trim().ToLower() == "personalemail") lblS3Email.ForeColor = System.Drawing.Color.Red;


                }

                if (Type == "4" && FieldId == AddressId)
                {

                    if (ColName.Trim().ToLower() == "contactrelationship") lblE4RelationShip.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "emergencycontact") lblE4ContactPerson.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address1") lblE4Address1.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address2") lblE4Address2.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address3") lblE4Address3.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "country") lblE4Country.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "postal")
                    {
                        lblEc1PostalCodeFinder.ForeColor = System.Drawing.Color.Red;
                    }

                    if (ColName.Trim().ToLower() == "phonenumber") lblE4HomePhneNo.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "mobilenumber") lblE4MobileNo.ForeColor = System.Drawing.Color.Red;


                    if (ColName.Trim().ToLower() == "personalemail") lblE4Email.ForeColor = System.Drawing.Color.Red;
                }

                if (Type == "5" && FieldId == AddressId)
                {

                    if (ColName.Trim().ToLower() == "contactrelationship") lblE5RelationShip.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "emergencycontact") lblE5ContactPerson.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address1") lblE5Address1.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address2") lblE5Address2.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "address3") lblE5Address3.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "country") lblE5Country.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "postal")
                    {
                        lblE5Ec2PostalCodeFinder.ForeColor = System.Drawing.Color.Red;
                    }

                    if (ColName.Trim().ToLower() == "phonenumber") lblE5HomepHoneNo.ForeColor = System.Drawing.Color.Red;
                    if (ColName.Trim().ToLower() == "mobilenumber") lblE5Mobile.ForeColor = System.Drawing.Color.Red;


                    if (ColName.Trim().ToLower() == "personalemail") lblE5Email.ForeColor = System.Drawing.Color.Red;
                }
            }
        }

        /// <summary>
        /// Computes the spouse's age at the payroll year (LoginSession.Year) and month (smonth),
        /// counting whole months and ignoring days. Both dates become month counts of
        /// year*12+month. Birth May 1990 against March 2024 gives 24291 - 23885 = 406, which is 33
        /// years and 10 months. An empty date hides the label.
        /// </summary>
        private void CalculateAge()
        {
            string year = LoginSession.Year;
            if (!string.IsNullOrEmpty(dtpDateofBirth.Text))
            {
                DateTime dob = Convert.ToDateTime(dtpDateofBirth.Text);
                int dobYear = dob.Year;
                int dobMonth = dob.Month;
                int dobPeriodNumer = (dobYear * 12) + dobMonth;
                int nowYear = Extensions.ToInt(year);
                int nowMonth = Extensions.ToInt(smonth);
                int periodNumer = (nowYear * 12) + nowMonth;
                int periodDiff = periodNumer - dobPeriodNumer;
                int ageYear = periodDiff / 12;
                int ageMonth = periodDiff % 12;
                // The month is then raised by one, so the May 1990 example shows 33 year(s) 11
                // month(s). When this reaches 12, the year goes up and only years are shown. Birth
                // April 1990 gives 407, that is 33 years and 11 months, and it shows 34 year(s).
                ageMonth++;
                if (ageMonth == 12)
                {
                    ageYear++;
                    ageMonth = 0;
                    lblAgeOfEmployee.Text = ageYear.ToString() + " year(s) ";
                }
                else
                {
                    lblAgeOfEmployee.Text = ageYear.ToString() + " year(s) " + ageMonth.ToString() + " month(s)";

                    lblAgeOfEmployee.Visible = true;
                }
            }
            else
            {
                lblAgeOfEmployee.Visible = false;
            }
        }
        /// <summary>
        /// Hides the base Master property with one typed as N_EMS, so this page can reach the
        /// master's controls and events. The cast throws InvalidCastException if the page runs
        /// under a master of another type.
        /// </summary>
        public new N_EMS Master
        {
            get
            {
                return (N_EMS)base.Master;
            }
        }

    }
}
