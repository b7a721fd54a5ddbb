/*
 * Code-behind for a page that shows and saves one employee's miscellaneous payroll settings:
 * voluntary fund, fund/levy category, union dates, service points, and location and branch codes.
 * The employee comes from the N_EMS master page, from its text box when ShowDropdownList is "F"
 * and from its dropdown otherwise. The first GET binds the location, branch and allowance
 * dropdowns. After that, every request reloads the employee's record in Page_PreRender, unless
 * btnEmploeeLoadData has already loaded it. GetOneEmpMisc fills the controls and keeps the loaded
 * Employee in session. Save rebuilds an Employee from the controls in GetData and passes it,
 * together with that session copy, to SaveEmpMisc.
 */
#region Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared.eSolution;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;

#endregion

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public class N_EMSMisc : EPayrollBasePage
    {
        /// <summary>
        /// Only set when ShowDropdownList is "F"; in dropdown mode it stays empty, and that empty
        /// value is what GetOneEmpMisc writes to EPayrollSession.SelectedEmpName.
        /// </summary>
        string empName = "";
        /// <summary>
        /// When true, Page_PreRender skips GetOneEmpMisc and LoadFundLevy, so a load done earlier
        /// in the same request is not repeated.
        /// </summary>
        bool IsPageRefresh = false; //Set true to reload employee details
        /// <summary>
        /// Re-read from the master controls by each method that needs it, because a new page
        /// instance is created for every request.
        /// </summary>
        private string empID;
        /// <summary>
        /// Set in Page_Load and passed to every service call, so the event handlers and
        /// Page_PreRender, which run after Page_Load, can rely on it.
        /// </summary>
        private AccessToken accesstoken;
        private Button btnNew;
        private Button btnDelete;

        protected HiddenField hfIsDirtyCodeSetup;
        /// <summary>
        /// hfCodeType, hfNewSelectedValue and hfCodeAdd carry state for btnLoadDropdown_Click;
        /// Master_Cancel_Click clears the first two.
        /// </summary>
        protected HiddenField hfCodeAdd;
        protected Button btnLoadDropdown;
        protected HiddenField hfNewSelectedValue;
        protected HiddenField hfCodeType;
        protected HiddenField hfIsShowDropdown;
        protected HiddenField hfXQUERY;
        protected HiddenField hfUQuery;
        protected HiddenField hfStartDate;
        protected HiddenField hfEndDate;
        protected HiddenField hfLoginYear;
        protected Button btnEmploeeLoadData;
        protected HiddenField hfEmpName;
        protected ValidationSummary vsEmpt;
        /// <summary>
        /// Holds the employee ID of the last load, so Save can detect that the master selection
        /// changed after the form was filled.
        /// </summary>
        protected HiddenField hfEmpID;
        protected Label lblMisc;
        protected Label lblMessage;
        protected Label lblMessageError;
        protected HtmlGenericControl miscPanel;
        protected Panel pnlVFSDF;
        protected Label lblVoluntaryFund;
        protected TextBox txtVoluntaryFund;
        protected Label lblEmployer;
        protected TextBox txtEmployer;
        protected Label lblEmployee;
        protected TextBox txtEmployee;
        protected Label lblActualCpfLevy;
        protected TextBox txtCpfFundLevy;
        /// <summary>
        /// Holds the fund/levy code, while txtCpfFundLevy shows only its description; GetData sends
        /// this code only while the description box is non-empty.
        /// </summary>
        protected HiddenField hfCpfFundLevy;
        protected Label lblExludeSDFFund;
        protected DropDownList ddlExcudeSDFFundContribute;
        protected Panel pnlOtherClass;
        protected Label lblMediSaveScheme;
        protected DropDownList ddlMediSaveScheme;
        protected Label lblCPFIndicator;
        protected DropDownList ddlCPFIndicator;
        protected Label lblEffectiveDate;
        protected TextBox dtpEffectiveDate;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected Label lblUniWorker;
        protected DropDownList ddlUnionWorker;
        protected Label lblUnionJoinDate;
        protected TextBox dtpUnionJoinDate;
        protected RegularExpressionValidator revUnionJoinDate;
        protected Label lblUnionLeftDate;
        protected TextBox dtpUnionLeftDate;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected Panel pnlServicePoint;
        protected Label lblServicePoints;
        protected HtmlInputText txtServicePoint;
        protected Label lblAllowCode;
        protected DropDownList ddlAllowCode;
        protected HtmlInputButton btnPopupAllowanceDeduction;
        protected Label lblCvpScheme;
        protected DropDownList ddlCVPScheme;
        protected Label lblAmtPoint;
        protected HtmlInputText txtAmtPoint;
        protected Label lblPeriod;
        protected DropDownList ddlPeriod;
        protected Label lblTotal;
        protected HtmlInputText txtTotal;
        protected Label lblFirstHlafPercent;
        protected TextBox txtFirstHalfPercent;
        protected Label lblLocation;
        protected DropDownList ddlLocation;
        protected HtmlInputButton CodeSetupLocation;
        protected Label Label1;
        protected DropDownList ddlBranch;
        protected HtmlInputButton CodeSetupBranch;
        protected Panel pnlCropId;
        protected Label lblCropId;
        protected TextBox txtCropID;
        protected Label Label9;
        protected Label Label4;
        protected Label lblCodeCPF;
        protected Label lblCodeOT;
        /// <summary>
        /// Picker grid of fund/levy codes for the login year, filled by LoadFundLevy on most
        /// requests.
        /// </summary>
        protected GridView gvFwLevy;

        /// <summary>
        /// Snapshot of the Employee exactly as GetOneEmpMisc loaded it; Save passes it to
        /// SaveEmpMisc next to the edited values. The "old_object" key is session-wide, so any page
        /// in the same session using that key shares the value.
        /// </summary>
        public object Session_old_object
        {
            get { return Session["old_object"]; }
            set { Session["old_object"] = value; }
        }

        /// <summary>
        /// Returns false only when the session marks a restricted user ("Y") and the selected
        /// employee is the user's own profile employee. In that case it shows a warning and calls
        /// DisableAndEnable; otherwise it returns true.
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y")
            {

                //Get employee for comparison
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                // Compared trimmed and upper-cased, so a profile number " e001 " matches a
                // selection of "E001", and the save is denied.
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    // Clearing the flag makes Page_PreRender reload the stored record, so the
                    // unsaved edits on screen are replaced.
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.", false);
                    return false;
                }
            }
            return true;
        }

        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            Master.PageAccess = "200017"; //This is specific page access right
            HtmlAnchor lnkMisc = (HtmlAnchor)Master.FindControl("linkMisc");
            lnkMisc.Attributes.Add("class", "nav-link active");

            //20180626
            accesstoken = GetAccessToken();

            // New and Delete are disabled on every request; Master_Cancel_Click disables them
            // again after its own DisableAndEnable call.
            btnNew = (Button)Master.FindControl("btnNew");
            btnNew.Enabled = false;

            btnDelete = (Button)Master.FindControl("btnDelete");
            btnDelete.Enabled = false;

            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;
                BypassPromptIds = new[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };
            }

            try
            {
                if ((Session["LoginToken"] == null) || (Session["DbToken"] == null))//got to check db token also as it wont come to master page in error exception 
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");

                if (!Page.IsPostBack)
                {
                    CheckForDataChanges = true;
                    // Dropdowns are bound only on the first GET; on postbacks their items come
                    // back through view state.
                    DropdownBind();
                }
                // Dialog wiring is re-registered on every request, postbacks included, so the
                // client-side dialogs exist after each round trip.
                JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
                LoadValidationDialog(350, false);
                JqueryConfirmDialog(85);

                //disable panel, label and textbox according to Malaysia/Indonesia
                if (EPayrollSession.Country == "INDONESIA" || EPayrollSession.Country == "MALAYSIA")
                {
                    pnlVFSDF.Visible = false;
                    pnlOtherClass.Visible = false;
                    lblCvpScheme.Visible = false;
                    ddlCVPScheme.Visible = false;
                    miscPanel.Visible = false; //20130319
                }

                pnlCropId.Visible = false;
                // Runs after DropdownBind on the first GET, adding blank first items to the
                // dropdowns that had none.
                if (!Page.IsPostBack)
                    MiscDataBind();
            }
            catch (Exception exp)
            {
                MsgBox.ErrCatch(Page, exp);
            }

        }
        //for GetEmployeeSearch at Service level
        [WebMethod, ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            // Static page method for client-side autocomplete. It returns one "EMP_NO - EMP_NAME -
            // SRNO" line per cached entry, each ending in Environment.NewLine. For example,
            // entries A01 and A02 give "A01 - NAME - 1\r\nA02 - NAME - 2\r\n". A cached but empty
            // list returns "" rather than falling back to N_EMS.GetEmployeeForAutoComplete, which
            // is used only when the session key is absent.
            string AutoString = string.Empty;
            string str = string.Empty;
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> objEmpAuto = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
                for (int i = 0; i < objEmpAuto.Count; i++)
                {
                    AutoString = ConvertUtil.ConvertObjToStr(objEmpAuto[i].EMP_NO + " - " + objEmpAuto[i].EMP_NAME + " - " + objEmpAuto[i].SRNO);
                    str = str + AutoString + Environment.NewLine;
                }
                return str;
            }
            return N_EMS.GetEmployeeForAutoComplete();
        }
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Page_PreRender runs after every event handler, so this reload shows the stored
            // record even after Save has reloaded it. It skips only after btnEmploeeLoadData_Click
            // or a denied RestrictedUser check.
            if (!IsPageRefresh)
            {
                GetOneEmpMisc();
                LoadFundLevy();
            }

            // Only the first missing default code is reported, Branch before Location. The early
            // return also skips SetDirtyOff, so the dirty flag is not cleared on that response.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                if (ddlBranch.Items.FindByValue("NONE") == null)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please go to Code Setup Page to add Default Code.{ Branch: NONE }", false);
                    return;
                }
                else if (ddlLocation.Items.FindByValue("NONE") == null)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please go to Code Setup Page to add Default Code.{ Location: NONE }", false);
                    return;
                }
            }
            SetDirtyOff();
        }

        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            // Set before loading so that Page_PreRender does not run the same two loads again.
            IsPageRefresh = true;
            GetOneEmpMisc();
            LoadFundLevy();
        }

        #endregion

        #region Master Button Clicks
        //cs change : move btnNew, btnSave, btnDelet, btnCancel for master click
        protected void Page_Init(object sender, EventArgs e)
        {
            // Subscribed in Page_Init so the handlers are attached before the master page raises
            // its button events during postback processing.
            Master.MasterNewButton_Click += new EventHandler(this.Master_New_Click);
            Master.MasterSaveButton_Click += new EventHandler(this.Master_Save_Click);
            Master.MasterDeleteButton_Click += new EventHandler(this.Master_Delete_Click);
            Master.MasterCancel_Click += new EventHandler(this.Master_Cancel_Click); //cs change : move btnCancel master click here
        }

        protected void Master_New_Click(object sender, EventArgs e)
        {

        }

        protected void Master_Save_Click(object sender, EventArgs e)
        {
            // Checks run in order: own-record restriction, employee match, Malaysia
            // branch/location, then the CPF indicator. The first failure shows a message and
            // stops; only the last one still calls SetDirtyOff.
            if (!RestrictedUser()) return;
            try
            {
                //Get emp no for new rec verification
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                // Rejects the save when the master selection differs from the employee whose data
                // fills the form. Without this check, values shown for one employee could be saved
                // under another's number.
                if (hfEmpID.Value.Trim() != empID.Trim())
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Something went wrong. Please refresh the page.", false);
                    return;
                }

                //validation for Branch and Location
                string strMsg = "";
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    // When both are blank the message is "* Branch cannot blank.\r\n* Location
                    // cannot blank."; when only Location is blank it starts with the line break.
                    if (ddlBranch.SelectedValue == "") strMsg = "* Branch cannot blank.";
                    if (ddlLocation.SelectedValue == "") strMsg += "\r\n* Location cannot blank.";
                    if (strMsg != string.Empty)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, strMsg, false);
                        return;
                    }
                }
                EmployeeBALClient objEMPBALClient = new EmployeeBALClient();
                BO.Employee objMISC = new BO.Employee();
                // GetData can throw on unparseable numbers or dates; the catch below shows only
                // the exception message.
                objMISC = GetData();

                //if cpf indicator is blank but have cridited to next month
                if (objMISC.INC_DATE != default(DateTime) && ddlCPFIndicator.SelectedValue == "")// if effective date have data
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "CPF Indicator cannot be blank if have effective Date.", false);
                }
                else
                {
                    // The session snapshot is passed as the previous state, and GetOneEmpMisc then
                    // refreshes it from the saved record.
                    objEMPBALClient.SaveEmpMisc(objMISC, (BO.Employee)Session_old_object, accesstoken);
                    JqueryMsgBox(Page, true, MsgBoxMessageType.Save, "EMS-MISC", false);
                    GetOneEmpMisc();
                }
                SetDirtyOff();
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(Page, ex.Message);
            }
        }

        protected void Master_Delete_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Resets the master buttons and clears the hidden fields that btnLoadDropdown_Click reads.
        /// </summary>
        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            Master.DisableAndEnable(true, "");
            btnNew = (Button)Master.FindControl("btnNew");
            btnNew.Enabled = false;

            btnDelete = (Button)Master.FindControl("btnDelete");
            btnDelete.Enabled = false;
            hfNewSelectedValue.Value = "";
            hfCodeType.Value = "";
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Fills the fund/levy picker grid for the login year. The LORREVEX customisation loads codes
        /// through an employee-specific call.
        /// </summary>
        private void LoadFundLevy()
        {
            List<Code> codelist = new List<Code>();
            BO.Period p = new BO.Period();
            p.Year = LoginSession.Year;
            CodeService.CodeBALClient objCodeBal = new CodeService.CodeBALClient();
            // The employee is read the same way as elsewhere, but here it is used only for the
            // customised code lookup.
            if (EPayrollSession.ShowDropdownList == "F")
                empID = Master.txtEmpID_Master.Text;
            else
                empID = Master.ddlEmp_Master.SelectedValue;
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                codelist = objCodeBal.LoadFundCodeAndDescByYearLORREVEX(p, empID, accesstoken);
            }
            else
                codelist = objCodeBal.LoadFundCodeAndDescByYear(p, accesstoken);
            gvFwLevy.DataSource = codelist;
            gvFwLevy.DataBind();

            // Columns counts only fields declared in markup, so row wiring happens only when the
            // grid defines columns; the first of them is hidden.
            if (gvFwLevy.Columns.Count > 0)
            {
                gvFwLevy.Columns[0].Visible = false;
                for (int a = 0; a < gvFwLevy.Rows.Count; a++)
                {
                    gvFwLevy.Rows[a].Attributes["onmouseover"] = "this.style.cursor='pointer';";
                    gvFwLevy.Rows[a].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvFwLevy, "Select$" + gvFwLevy.Rows[a].RowIndex.ToString());
                    //set text and value at edit fund levy mode
                    string code = HttpUtility.HtmlDecode(((Label)(gvFwLevy.Rows[a].FindControl("lblCode"))).Text).Replace("'", "\"");
                    string desc = HttpUtility.HtmlDecode(((Label)(gvFwLevy.Rows[a].FindControl("lblDesc"))).Text).Replace("'", "\"");
                    gvFwLevy.Rows[a].Attributes["onclick"] = string.Format("javascript:GetValue('{0}','{1}');", HttpUtility.JavaScriptStringEncode(code), HttpUtility.JavaScriptStringEncode(desc));
                }
            }

        }

        /// <summary>
        /// Loads the active codes of one category into ddl, adding a computed DESC_CODE column that
        /// joins code and description through DataColumn.Expression. For example, code HQ with
        /// description Head Office gives "HQ [Head Office]" when DisplayDropdownBy is "code" (case
        /// and surrounding spaces ignored), and "Head Office [HQ]" otherwise. Rows sort by
        /// whichever part is shown first.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient objClient = new CodeService.CodeBALClient();
            DataTable dt = new DataTable();
            dt = objClient.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");

                //[19/8/07: not specified if colum 0 is code or colum 1, so had to check]
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    dc.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";
                else
                    dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                else
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                //end 19/8/07

                ddl.DataSource = dt;
                // Binding a DataTable goes through its DefaultView, which is why the sort set
                // above takes effect.
                ddl.DataBind();
            }
            // The blank item is inserted even when the category has no rows, so an empty category
            // leaves just this entry.
            ddl.Items.Insert(0, new ListItem("", ""));
        }
        private void DropdownBind()
        {
            #region load location and branch dropdown
            // One Code object is reused for both calls; only its category changes, from LOC to
            // BRH.
            Code code = new Code();
            code.IsActive = 1;

            code.Category.Code = "LOC";
            LoadCodeAndBindDropDown(code, ddlLocation);

            code.Category.Code = "BRH";
            LoadCodeAndBindDropDown(code, ddlBranch);
            #endregion
        }
        protected void BindAllowance()
        {
            AllowanceService.AllowanceBALClient objClient = new AllowanceService.AllowanceBALClient();
            BO.Period objLvPeriod = new BO.Period();
            objLvPeriod.Year = LoginSession.Year;
            DataTable dt = new DataTable();
            // Allowance codes for the login year, always shown as "description [code]" and sorted
            // by description regardless of DisplayDropdownBy. The blank entry comes from
            // MiscDataBind.
            dt = objClient.LoadCodeandDescriptionbyYear(objLvPeriod, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlAllowCode.DataSource = dt;
                ddlAllowCode.DataBind();
            }
        }
        /// <summary>
        /// The blank first entries let a record with no value show an empty selection, which
        /// GetData then sends back as "".
        /// </summary>
        private void MiscDataBind()
        {
            BindAllowance();
            ddlAllowCode.Items.Insert(0, new ListItem("", ""));
            ddlCPFIndicator.Items.Insert(0, new ListItem("", ""));
            ddlExcudeSDFFundContribute.Items.Insert(0, new ListItem("", ""));
            ddlMediSaveScheme.Items.Insert(0, new ListItem("", ""));
            ddlPeriod.Items.Insert(0, new ListItem("", ""));
            ddlUnionWorker.Items.Insert(0, new ListItem("", ""));
            ddlCVPScheme.Items.Insert(0, new ListItem("", ""));
            ddlLocation.Items.Insert(0, new ListItem("", ""));
        }
        private BO.Employee GetData()
        {
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }
            BO.Employee objMISC = new BO.Employee();
            objMISC.VOLNTRY_DESC = txtVoluntaryFund.Text;
            objMISC.ER_VOLNTRY_FUND = txtEmployer.Text;
            objMISC.EE_VOLNTRY_FUND = txtEmployee.Text;
            // A cleared description box sends an empty category even though hfCpfFundLevy still
            // holds the old code.
            objMISC.CATEGORY = txtCpfFundLevy.Text.Trim() == string.Empty ? "" : hfCpfFundLevy.Value;
            objMISC.Nk_no = ddlUnionWorker.SelectedValue;
            objMISC.Fund_class = ddlMediSaveScheme.SelectedValue;
            objMISC.IS_SOCSO_OLD = ddlCPFIndicator.SelectedValue;
            objMISC.SERVICE_CODE = ddlAllowCode.SelectedValue.Trim();
            objMISC.SVS_PERIOD = ddlPeriod.SelectedValue;
            objMISC.SVS_PERCENT = txtFirstHalfPercent.Text;
            objMISC.CVP_SCHEME = ddlCVPScheme.SelectedValue;
            objMISC.CORPID = txtCropID.Text;
            objMISC.SERVICE_POINT = txtServicePoint.Value.Trim() == string.Empty ? 0 : Convert.ToDouble(txtServicePoint.Value);
            objMISC.POINT_AMT = txtAmtPoint.Value.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmtPoint.Value);
            objMISC.TOTAL_SERVAMT = txtTotal.Value.Trim() == string.Empty ? 0 : Convert.ToDouble(txtTotal.Value);
            objMISC.INC_DATE = dtpEffectiveDate.Text.Trim() == string.Empty ? default(DateTime) : Convert.ToDateTime(dtpEffectiveDate.Text);
            objMISC.EmpMisc.No_sdf = ddlExcudeSDFFundContribute.SelectedValue;
            objMISC.Employment.UNION_JOIN = dtpUnionJoinDate.Text.Trim() == string.Empty ? default(DateTime) : Convert.ToDateTime(dtpUnionJoinDate.Text);
            objMISC.Employment.UNION_LEFT = dtpUnionLeftDate.Text.Trim() == string.Empty ? default(DateTime) : Convert.ToDateTime(dtpUnionLeftDate.Text);

            //Branch & Location
            objMISC.LocationCode.Value = ddlLocation.SelectedValue.Trim();
            objMISC.Branch.Value = ddlBranch.SelectedValue;

            // Period and cycle below come from the login session, not from the page.
            objMISC.No = empID;

            objMISC.Period.Value = LoginSession.Period;
            objMISC.Cycle.Code = LoginSession.Cycle;
            return objMISC;
        }
        protected void getEmpPayGroup(string empid)
        {

        }

        /// <summary>
        /// Loads the selected employee's record for the login year and profile, and copies it into
        /// the controls. Each dropdown is set only when the loaded value exists among its items;
        /// otherwise it keeps its current selection. The result is stored as Session_old_object for
        /// the next Save.
        /// </summary>
        private void GetOneEmpMisc()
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
            // Recorded for Save's employee check, and set even when no employee is selected.
            hfEmpID.Value = empID;
            if (empID != string.Empty)
            {
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }

            EPayrollSession.SelectedEmpNo = empID;
            EPayrollSession.SelectedEmpName = empName;
            EmployeeService.EmployeeBALClient objEMPBALClient = new EmployeeService.EmployeeBALClient();
            BO.Employee objEmp = new BO.Employee();
            objEmp.No = empID;
            objEmp.Period.Year = LoginSession.Year;
            objEmp.ProfileCode = EPayrollSession.sProfileID;
            objEmp = objEMPBALClient.LoadEmpMiscByEmpNo(objEmp, accesstoken);
            txtVoluntaryFund.Text = objEmp.VOLNTRY_DESC;
            txtEmployer.Text = objEmp.ER_VOLNTRY_FUND;
            txtEmployee.Text = objEmp.EE_VOLNTRY_FUND;
            hfCpfFundLevy.Value = objEmp.CATEGORY.Trim();
            txtCpfFundLevy.Text = objEmp.Old_fund_Desc;
            if (ddlExcudeSDFFundContribute.Items.FindByValue(objEmp.EmpMisc.No_sdf.Trim()) != null)
                ddlExcudeSDFFundContribute.SelectedValue = objEmp.EmpMisc.No_sdf.Trim();
            if (ddlUnionWorker.Items.FindByValue(objEmp.Nk_no.Trim()) != null)
                ddlUnionWorker.SelectedValue = objEmp.Nk_no.Trim();
            // Restores scheme item "A", its position and the label saved when a previous employee
            // had FundInitial "3". This has to happen before Fund_class is selected, or an "A"
            // value could not be selected.
            if (ViewState["SchemeAText"] != null && ddlMediSaveScheme.Items.FindByValue("A") == null)
            {
                ddlMediSaveScheme.Items.Insert((int)ViewState["SchemeAIndex"], new ListItem((string)ViewState["SchemeAText"], "A"));
                lblMediSaveScheme.Text = (string)ViewState["SchemeLabel"];
            }
            if (ddlMediSaveScheme.Items.FindByValue(objEmp.Fund_class.Trim()) != null)
                ddlMediSaveScheme.SelectedValue = objEmp.Fund_class.Trim();
            if (ddlCPFIndicator.Items.FindByValue(objEmp.IS_SOCSO_OLD.Trim()) != null)
                ddlCPFIndicator.SelectedValue = objEmp.IS_SOCSO_OLD.Trim();
            // default(DateTime) means no date, so it shows as an empty box rather than the minimum
            // date.
            dtpUnionJoinDate.Text = objEmp.Employment.UNION_JOIN == default(DateTime) ? "" : objEmp.Employment.UNION_JOIN.ToShortDateString();
            dtpUnionLeftDate.Text = objEmp.Employment.UNION_LEFT == default(DateTime) ? "" : objEmp.Employment.UNION_LEFT.ToShortDateString();
            dtpEffectiveDate.Text = objEmp.INC_DATE == default(DateTime) ? "" : objEmp.INC_DATE.ToShortDateString();
            // The "n2" format gives two decimals with group separators, for example 1234.5 becomes
            // "1,234.50".
            txtServicePoint.Value = String.Format("{0:n2}", objEmp.SERVICE_POINT);
            txtAmtPoint.Value = String.Format("{0:n2}", objEmp.POINT_AMT);
            txtTotal.Value = String.Format("{0:n2}", objEmp.TOTAL_SERVAMT);
            txtFirstHalfPercent.Text = objEmp.SVS_PERCENT;
            if (ddlAllowCode.Items.FindByValue(objEmp.SERVICE_CODE.Trim()) != null)
                ddlAllowCode.SelectedValue = objEmp.SERVICE_CODE.Trim();
            if (ddlPeriod.Items.FindByValue(objEmp.SVS_PERIOD.Trim()) != null)
                ddlPeriod.SelectedValue = objEmp.SVS_PERIOD.Trim();

            txtCropID.Text = objEmp.CORPID;
            if (ddlCVPScheme.Items.FindByValue(objEmp.CVP_SCHEME.Trim()) != null)
                ddlCVPScheme.SelectedValue = objEmp.CVP_SCHEME.Trim();

            //Branch & Location
            if (ddlLocation.Items.FindByValue(objEmp.LocationCode.Value.Trim()) != null)
                ddlLocation.SelectedValue = objEmp.LocationCode.Value.Trim();
            if (ddlBranch.Items.FindByValue(objEmp.Branch.Value.Trim()) != null)
                ddlBranch.SelectedValue = objEmp.Branch.Value.Trim();

            // For FundInitial "3", item "A" is removed and the label is replaced. The original
            // text, index and label are kept in ViewState so a later load for another employee can
            // put them back.
            if (objEmp.FundInitial == "3")
            {
                ListItem itemA = ddlMediSaveScheme.Items.FindByValue("A");
                if (itemA != null)
                {
                    ViewState["SchemeLabel"] = lblMediSaveScheme.Text;
                    ViewState["SchemeAText"] = itemA.Text;
                    ViewState["SchemeAIndex"] = ddlMediSaveScheme.Items.IndexOf(itemA);
                }
                lblMediSaveScheme.Text = "PMBS Scheme";
                ddlMediSaveScheme.Items.Remove(ddlMediSaveScheme.Items.FindByValue("A"));
            }

            // Stored last, so the snapshot is the same object whose values were just shown.
            Session_old_object = objEmp;
        }

        /// <summary>
        /// Registers a startup script that sets the BP_bIsDirty field to 'false' when that element
        /// exists. The fixed key "setdirtyoff" means it is registered once per response, even when
        /// Save and Page_PreRender both call it.
        /// </summary>
        public void SetDirtyOff()
        {
            string Str = "";
            Str = "var dty=document.getElementById('" + "BP_" + "bIsDirty" + "');\r\n";
            Str += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", Str, true);
        }

        //load dropdown for new add category in code setup at misc

        protected void btnLoadDropdown_Click(object sender, EventArgs e)
        {
            // Rebinds the location or branch dropdown after a code has been added through code
            // setup; hfCodeType chooses the dropdown.
            Code objCode = new Code();
            objCode.IsActive = 1;
            DropDownList ddl = null;

            objCode.Category.Code = hfCodeType.Value;
            string code = hfCodeType.Value;
            if (code == "LOC")
            {
                ddl = ddlLocation;
            }
            else if (code == "BRH")
            {
                ddl = ddlBranch;
            }
            // The current selection is kept in hfNewSelectedValue unless a value is already there,
            // because rebinding replaces the items.
            if (hfNewSelectedValue.Value == string.Empty)
                hfNewSelectedValue.Value = ddl.SelectedValue;

            LoadCodeAndBindDropDown(objCode, ddl);
            hfCodeAdd.Value = "";

        }

        /// <summary>
        /// Typed access to the master page; the cast throws InvalidCastException if the page's
        /// master is not an N_EMS.
        /// </summary>
        public N_EMS Master
        {
            get
            {
                return (N_EMS)Page.Master;
            }
        }


        #endregion
    }
}
