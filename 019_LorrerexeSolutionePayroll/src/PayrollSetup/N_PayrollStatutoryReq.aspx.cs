/*
 * Shows and saves an employee's statutory payroll details. One panel serves Singapore (CPF/levy,
 * NRIC, work pass, IR21, refund funds) and one serves Indonesia (Jamsostek, JKN, JP, JKK, JKM and
 * tax settings), and EPayrollSession.Country decides which panel stays visible. Page_Init hooks
 * the master page's Save and Cancel events and Page_Load binds the lookup lists on the first
 * request. Page_PreRender then reads the employee chosen in the master selector and reloads the
 * form, unless an event handler already did so this request and set IsPageRefresh. Each load keeps
 * the fetched Employee in session as the old object, and each save sends the form's Employee plus
 * that old object to the employee service. Static web methods give client script the autocomplete
 * list and the pass expiry and validity-year calculations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CodeService;
using System.ServiceModel;
using Lorrerex.WebUtil;
using System.Web.Script.Services;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    /// <summary>
    /// Field values do not survive between postbacks because the page object is new on each
    /// request. What carries over is the controls' view state, the hidden fields and the session
    /// entries (old object, selected employee), so each handler re-reads the selection itself.
    /// </summary>
    public class N_PayrollStatutoryReq : EPayrollBasePage
    {
        #region Private Variables
        /// <summary>
        /// Filled only when the master selector is in text-box mode ("F"). In drop-down mode it
        /// stays empty, and that empty value is what Page_PreRender writes to SelectedEmpName.
        /// </summary>
        string empName = "";
        /// <summary>
        /// Event handlers that have already loaded or saved the form during this request set this
        /// to true, so Page_PreRender skips its own LoadData. It starts false on every request.
        /// </summary>
        bool IsPageRefresh = false;
        /// <summary>
        /// Read again from the master's text box or drop-down at each point of use, depending on
        /// ShowDropdownList. It holds nothing until RestrictedUser, Page_PreRender or one of the
        /// load and save methods has set it.
        /// </summary>
        string empID;
        private EmployeeAdapter adtEmp = new EmployeeAdapter();
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        private SetupAdapter adtSetup = new SetupAdapter();
        /// <summary>
        /// Set in Page_Load and passed to every service client call. Any method that calls a
        /// service must therefore run after Page_Load in the page cycle.
        /// </summary>
        AccessToken accesstoken;
        /// <summary>
        /// These master page buttons are found by ID in Page_Load, so they are set before any event
        /// handler or Page_PreRender uses them.
        /// </summary>
        Button btnNew;
        Button btnDelete;
        Button btnSave;
        /// <summary>
        /// Holds the setup parameter employer_cpf_by. When it is "COM", the employer CPF list is
        /// loaded in company mode without company-code suffixes. In that mode SAVE takes the
        /// reference from the item text, and loading selects the item by the employee's company
        /// code.
        /// </summary>
        string RefSelectedBy = "";
        /// <summary>
        /// Holds the setup parameter enabled_incometax_field. "1" leaves the income tax number
        /// editable and makes SAVE store the CPF account number exactly as typed. Any other value
        /// makes the field read-only and has SAVE derive the account number from the NRIC.
        /// </summary>
        string EnabledIncomeTaxField = "";
        #endregion

        #region Webcontrol Variables
        protected HiddenField hfIcNumber;
        protected HiddenField hfIsShowDropdown;
        protected HiddenField hfXQUERY;
        protected HiddenField hfUQuery;
        protected HiddenField hfStartDate;
        protected HiddenField hfEndDate;
        protected HiddenField hfLoginYear;

        protected HtmlInputHidden hidCPFLevy;
        protected HtmlInputHidden hfNationalCode;//Use for get the sg fin work permit inital code
        protected HtmlInputHidden hidChangePayslipPw;
        protected Button btnEmploeeLoadData;

        protected HiddenField hfEmpName;
        /// <summary>
        /// Holds the employee number the form was last bound for. SAVE compares it with the current
        /// selector value and refuses to save when they differ, so values loaded for one employee
        /// are never written to another.
        /// </summary>
        protected HiddenField hfEmpID;
        protected Button btnPromtYes;
        protected Button btnPromtNo;
        protected Button btnFakePrompt;
        protected ValidationSummary ValidationSummary2;
        protected Panel pnlSingapore;
        protected HtmlGenericControl div1;
        protected TextBox txtCpfFundLevy;
        /// <summary>
        /// SAVE and every validation read the levy code from this field, while txtCpfFundLevy only
        /// shows the class text. Both are set on load, from Fund_levy and Fund_class.
        /// </summary>
        protected HiddenField hfCpfFundLevy;
        protected TextBox dtpSRPRApprovedDate;
        protected RegularExpressionValidator revPRApproveDate;
        protected RequiredFieldValidator RequiredFieldValidator6;
   

        protected HtmlGenericControl spanPrstatus;
        protected Label lblPRStatus;

        protected TextBox dtpSRFWLtoPRdate;
        protected RegularExpressionValidator revFWLtoPR;
        protected TextBox txtSRIncomeTaxFinNo;
        protected CheckBox chkApp8A;
        protected TextBox txtFundAccNo;
        protected CheckBox chkApp8B;
        protected DropDownList ddlEmployerCPFAc;
        protected Label employercpf_company;
        protected TextBox txtEmployerCPFAc;
        protected DropDownList ddlSRIR21Indicator;
        protected HtmlGenericControl div4;
        protected Label lblNRIC;
        protected TextBox txtSRNRIC;
        protected TextBox txtNationality;
        protected TextBox txtRace;
        protected TextBox txtReligion;
        protected DropDownList ddlSRFund1;
        protected DropDownList ddlSRFund2;
        protected TextBox txtSgDependentChild;
        protected TextBox txtOldLevyScheme;
        /// <summary>
        /// Holds the code behind the old levy scheme text box. SAVE empties it when the text box is
        /// blank, so clearing the text also clears the stored code.
        /// </summary>
        protected HiddenField hfOldLevySchemeCode;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txtlevyCancelDate;
        protected DropDownList ddlSRWPEPHolder;
        protected TextBox dtpSRIssueDate;
        protected RegularExpressionValidator revIssueDate;
        protected TextBox txtSRWorkPermitEpNo;
        protected TextBox dtpSREffectiveDate;
        protected RegularExpressionValidator revEffDate;
        protected DropDownList ddlSREPCategory;
        protected TextBox txtSRValidYears;
        protected TextBox dtpSRFWLtoEPDate;
        protected RegularExpressionValidator revFWLtoEP;
        protected DropDownList ddlSRWpRenewal;
        protected TextBox dtpSRExpiryDate;
        protected RegularExpressionValidator revExpiryDate;
        protected TextBox dtpSRCancelDate;
        protected RegularExpressionValidator revCancelDate;
        #region Indonesia variables

        protected Panel pnlIndonesia;
        protected HtmlGenericControl div3;
        protected DropDownList ddlTaxStatus;
        protected DropDownList ddlLocalForeign;
        protected TextBox txtDependentChild;
        protected CheckBox chkNoJobTitleTax;
        protected TextBox txtJamsostekAccount;
        protected TextBox txtJamsostekEmployee;
        protected TextBox txtIncomeTaxAcNo;
        protected TextBox txtJamsostekEmployer;
        protected DropDownList ddlIsExpatriateTax;
        protected TextBox txtIncomeTax;
        protected TextBox txtJKNEmployer;
        protected TextBox txtJpEmployer;
        protected TextBox txtJKNEmployee;
        protected TextBox txtJpEmployee;
        protected TextBox txtJkkEmployer;
        protected DropDownList ddlTaxRefund;
        protected TextBox txtJkmEmployer;

        #endregion
        protected Label Label9;
        protected Label Label4;
        protected Label lblCodeCPF;
        protected Label lblCodeOT;
        protected GridView gvFwLevy;
        #endregion
        #region Old Object
        /// <summary>
        /// Holds the Employee as last fetched, under the session key old_object, between the load
        /// request and the save postback. Both save methods cast it to Employee and pass it as the
        /// previous value. Master_Save_Click sets it to null and then reloads, which fills it
        /// again.
        /// </summary>
        public object Session_old_object
        {
            get { return Session["old_object"]; }
            set { Session["old_object"] = value; }
        }
        #endregion

        /// <summary>
        /// Returns false for a restricted user (sIsResUser "Y") whose selected employee is the
        /// user's own profile number, so such users cannot save their own record; every other case
        /// returns true. Surrounding spaces are ignored, so " e01" matches "E01".
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y")
            {
                // "F" means the master shows a text box for the employee number; any other value
                // means the drop-down supplies it.
                if (EPayrollSession.ShowDropdownList == "F")
                    empID = Master.txtEmpID_Master.Text;
                else
                    empID = Master.ddlEmp_Master.SelectedValue;
                // The profile number and the selected ID are both upper-cased before the compare.
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    // The flag stays false so Page_PreRender reloads the stored values over what
                    // was typed. The master controls are enabled again before the warning is
                    // shown.
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.", false, null);
                    return false;
                }


            }
            return true;
        }

        /// <summary>
        /// Runs on every request before any event handler. It marks the statutory tab active, gets
        /// the access token, finds the master buttons and reads two setup parameters, so all of
        /// these are current when the handlers run.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {       
            HtmlAnchor li = (HtmlAnchor)Master.FindControl("linkstatutory");
            li.Attributes.Add("class", "nav-link active");

            accesstoken = GetAccessToken();

            btnNew = (Button)Master.FindControl("btnNew");
            btnDelete = (Button)Master.FindControl("btnDelete");
            btnSave = (Button)Master.FindControl("btnSave");
            Master.PageAccess = "300011";

            // Both parameters are read on every request, so a change to either one takes effect on
            // the next postback without a new session.
            Core.BaseAdapter badt = new Core.BaseAdapter();
            RefSelectedBy = badt.LoadSetupParam("employer_cpf_by", "ePayroll");
            EnabledIncomeTaxField = badt.LoadSetupParam("enabled_incometax_field", "ePayroll");

            // Lookup lists are bound only on the first request and keep their items through view
            // state afterwards. The SelectedValue read by the save handlers therefore refers to
            // items bound here.
            if (!Page.IsPostBack)
            {
                this.CheckForDataChanges = true;

                DropdownBind();
            }

            if (!Page.IsPostBack)
            {
                this.CheckForDataChanges = true;

                this.BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };
            }
            // Connects the master's employee search button to a dialog that loads
            // EmployeeSearch.aspx in an iframe, 685 pixels wide, with a fade effect on show.
            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
            if (EPayrollSession.Country == "SINGAPORE")
            {
                pnlIndonesia.Visible = false;
                // The read-only attribute and grey background apply only in the browser. The box
                // still posts its value, and SAVE stores it as Income_tax_ac_no either way.
                if (EnabledIncomeTaxField != "1")
                {
                    txtSRIncomeTaxFinNo.Attributes.Add("readonly", "readonly");
                    txtSRIncomeTaxFinNo.BackColor = System.Drawing.ColorTranslator.FromHtml("#EBEBE4");
                }
            }
            if (EPayrollSession.Country == "INDONESIA")
            {
                pnlSingapore.Visible = false;
                // Clearing the client click script makes the Save button post back directly on the
                // Indonesia panel, whatever script the markup attached to it.
                btnSave.OnClientClick = "";
            }

            JqueryConfirmDialog(85);
            LoadValidationDialog(550, false);
        }
        #region AutoComplete Employeee No' / Name
        /// <summary>
        /// Page method behind the autocomplete. When the session holds the employee list under
        /// employeedata_session, it returns one line per entry: number, name and serial number
        /// joined by " - ", each line ending with Environment.NewLine. Two entries give "E01 - A -
        /// 1" and "E02 - B - 2" on separate lines, and an empty list gives "". With no list in
        /// session, the text comes from N_EMS.GetEmployeeForAutoComplete.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string AllStr = string.Empty;
            string strAutoComplete = string.Empty;
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> emplst = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];

                for (int i = 0; i < emplst.Count; i++)
                {
                    strAutoComplete = ConvertUtil.ConvertObjToStr(emplst[i].EMP_NO + " - " + emplst[i].EMP_NAME + " - " + emplst[i].SRNO.ToString());
                    AllStr += strAutoComplete + Environment.NewLine;
                }
                
                return AllStr;
            }
            else
                return N_EMS.GetEmployeeForAutoComplete();
        }
        #endregion

        private void AuditUpdateStatutoryRequirement()
        {

        }

        /// <summary>
        /// Fetches the active codes for the category set on code, adds a display column, sorts, and
        /// binds them to ddl. Column 0 of the first returned table is taken as the code and column
        /// 1 as the description. A blank item always goes in at index 0, even when no rows come
        /// back, so every list can show no selection.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            CodeBALClient client = new CodeBALClient();
            

            DataTable resultsCodeAndDesc = client.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];


            if (resultsCodeAndDesc.Rows.Count > 0)
            {
                // DESC_CODE is a computed expression column. For a row whose columns hold "A1" and
                // "Alpha", the text is "A1 [Alpha]" in code mode and "Alpha [A1]" otherwise.
                DataColumn DESC_CODE= resultsCodeAndDesc.Columns.Add("DESC_CODE");

                // The setting is lower-cased and trimmed, so "Code" or " CODE " choose code-first
                // text. Any other value, including empty, chooses description-first text.
                if(EPayrollSession.DisplayDropdownBy.ToLower().Trim()=="code")
                    DESC_CODE.Expression=resultsCodeAndDesc.Columns[0].ColumnName + "+' ['+" + resultsCodeAndDesc.Columns[1].ColumnName + "+']'";
                else
                    DESC_CODE.Expression = resultsCodeAndDesc.Columns[1].ColumnName + "+' ['+" + resultsCodeAndDesc.Columns[0].ColumnName + "+']'";

                // The list is sorted by the column shown first, so it is ordered by what the user
                // reads. The sort is set on DefaultView, which is what DataBind walks when a
                // DataTable is the source.
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")

                    //sort the records by ColumnID column
                    resultsCodeAndDesc.DefaultView.Sort = resultsCodeAndDesc.Columns[0].ColumnName + " ASC";
                else
                    resultsCodeAndDesc.DefaultView.Sort = resultsCodeAndDesc.Columns[1].ColumnName + " ASC";

                ddl.DataSource = resultsCodeAndDesc;
                ddl.DataBind();
            }

            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Loads the levy grid for the "LORREVEX" company. It is called from Page_PreRender on every
        /// request, so the grid is rebuilt each time and empID must already be set.
        /// </summary>
        private void LoadCodeAndBindDropDownLORREVEX()
        {
            List<Code> FundGrp = new List<Code>();
            Period period = new Period();
            period.Year = LoginSession.Year;
            CodeBALClient client = new CodeBALClient();
            // Fund levy----------------------------------------------In addition to basic
            FundGrp = client.LoadFundCodeAndDescByYearLORREVEX(period, empID, accesstoken);
            gvFwLevy.DataSource = FundGrp;
            gvFwLevy.DataBind();
            // Columns come from the markup. Column 0 is hidden, but the row script below still
            // reads the lblCode and lblDesc labels inside each row.
            if (gvFwLevy.Columns.Count > 0)
            {
                gvFwLevy.Columns[0].Visible = false;
                for (int i = 0; i < gvFwLevy.Rows.Count; i++)
                {
                    gvFwLevy.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';";
                    // This postback link is replaced a few lines later, so clicking a row does not
                    // post back.
                    gvFwLevy.Rows[i].Attributes["onclick"] =
                    ClientScript.GetPostBackClientHyperlink(gvFwLevy,
                    "Select$" + gvFwLevy.Rows[i].RowIndex.ToString());

                    // Single quotes are turned into double quotes before the text goes inside the
                    // single-quoted script call, so a description such as Men's fund becomes Men"s
                    // fund and does not end the string literal early.
                    string earncodeclick = HttpUtility.HtmlDecode(((Label)gvFwLevy.Rows[i].FindControl("lblCode")).Text).Replace("'", "\"");
                    string earndescclick = HttpUtility.HtmlDecode(((Label)gvFwLevy.Rows[i].FindControl("lblDesc")).Text).Replace("'", "\"");
                    // A row click now calls the client-side GetValue with that row's code and
                    // description.
                    gvFwLevy.Rows[i].Attributes["onclick"] =
                    string.Format("javascript:GetValue('" + earncodeclick + "','" + earndescclick + "');",
                    gvFwLevy.Rows[i].RowIndex);

                }
            }
        }

        /// <summary>
        /// Runs on the first request only. It binds the holder, category and two refund lists, then
        /// the year's levy grid, the employer CPF list and, for Indonesia, the tax status list. One
        /// Code object is reused and its category is reassigned before each call, so each call
        /// binds whatever category was set just before it.
        /// </summary>
        private void DropdownBind()
        {
            Code code = new Code();
            code.IsActive = 1;

            code.Category.Code = "HOL";
            LoadCodeAndBindDropDown(code, ddlSRWPEPHolder);
            code.Category.Code = "EPC";
            LoadCodeAndBindDropDown(code, ddlSREPCategory);
            code.Category.Code = "FND";
            LoadCodeAndBindDropDown(code, ddlSRFund1);
            // The category is not changed between these two calls, so both refund lists get the
            // same FND codes.
            LoadCodeAndBindDropDown(code, ddlSRFund2);

            //load fundcode n description

            CodeBALClient client = new CodeBALClient();
            List<Code> FundGrp = new List<Code>();
            Category cat = new Category();
            Period period = new Period();
            WorkCode wkcode = new WorkCode();
            Country country = new Country();

            // The levy grid and the employer CPF list are loaded for the login year and the
            // session country.
            period.Year = LoginSession.Year;
            wkcode.YRCODE = LoginSession.Year;
            country.Code = EPayrollSession.Country;

            // All companies except "LORREVEX" get the year's levy grid here, once. "LORREVEX" gets a
            // per-employee list rebuilt in Page_PreRender instead.
            if (EPayrollSession.Customize_Company != "LORREVEX")
            {
                // Fund levy----------------------------------------------In addition to basic
                FundGrp = client.LoadFundCodeAndDescByYear(period, accesstoken);
                // Rows are wired the same way as in the per-employee loader called from
                // Page_PreRender: a row click runs GetValue with the code and description.
                gvFwLevy.DataSource = FundGrp;
                gvFwLevy.DataBind();
                if (gvFwLevy.Columns.Count > 0)
                {
                    gvFwLevy.Columns[0].Visible = false;
                    for (int i = 0; i < gvFwLevy.Rows.Count; i++)
                    {
                        gvFwLevy.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';";
                        gvFwLevy.Rows[i].Attributes["onclick"] =
                        ClientScript.GetPostBackClientHyperlink(gvFwLevy,
                        "Select$" + gvFwLevy.Rows[i].RowIndex.ToString());

                        string earncodeclick = HttpUtility.HtmlDecode(((Label)gvFwLevy.Rows[i].FindControl("lblCode")).Text).Replace("'", "\"");
                        string earndescclick = HttpUtility.HtmlDecode(((Label)gvFwLevy.Rows[i].FindControl("lblDesc")).Text).Replace("'", "\"");
                        gvFwLevy.Rows[i].Attributes["onclick"] =
                        string.Format("javascript:GetValue('" + earncodeclick + "','" + earndescclick + "');",
                        gvFwLevy.Rows[i].RowIndex);

                    }
                }

            }

            // The country flag chooses which employer CPF list the service returns. When both
            // conditions hold, the "TPL" check below runs later and its flag wins over "GARVILIO".
            if (EPayrollSession.Customize_Company == "GARVILIO")
            {
                country.Flag = "GARVILIO";
            }


            if (EPayrollSession.Customize_Company == "TPL" || EPayrollSession.Customize_Company == "TPLM" || RefSelectedBy == "COM")
            {
                country.Flag = "TPL";
            }
            // The service returns the employer CPF references for the country and the flag chosen
            // above.
            FundGrp = new List<Code>();
            FundGrp = client.LoadEmployerCPFNoByCountry(country, accesstoken);
            // Outside company mode, each description gets the company code appended; for example
            // DESC "123" with COMPANY_CODE "C1" becomes "123 [C1]". SAVE's company branch splits
            // the text at '[' to get "123" back.
            if (RefSelectedBy != "COM")
            {
                if (FundGrp.Count > 0)
                {
                    for (int i = 0; i < FundGrp.Count; i++)
                    {
                        FundGrp[i].DESC = FundGrp[i].DESC + " [" + FundGrp[i].COMPANY_CODE + "]";
                    }
                }
            }
            ddlEmployerCPFAc.DataSource = FundGrp;
            ddlEmployerCPFAc.DataBind();

            // The blank first item means a save with nothing selected stores an empty employer
            // reference. It also guarantees that SelectedItem is never null in SAVE.
            ddlEmployerCPFAc.Items.Insert(0, new ListItem("", ""));

            // The category is switched to TAX only for Indonesia, after all Singapore lists are
            // bound.
            if (EPayrollSession.Country == "INDONESIA")
            {
                code.Category.Code = "TAX";
                LoadCodeAndBindDropDown(code, ddlTaxStatus);
            }
        }


        /// <summary>
        /// Runs after all event handlers, so the selection it reads already includes any change
        /// made during this request. It stores the selection in session, rebuilds the per-employee
        /// levy grid for the customized company and reloads the form unless a handler already did.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // New and Delete are disabled on every request, because this page only edits the
            // statutory details of an existing employee.
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }

            // The selector's background colour is set only when an employee is selected, since an
            // empty number has no dates to check.
            if (empID != string.Empty)
            {
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }

            EPayrollSession.SelectedEmpNo = empID;
            EPayrollSession.SelectedEmpName = empName;

            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                LoadCodeAndBindDropDownLORREVEX();
            }

            // A handler that set IsPageRefresh has already loaded or saved the record, so this
            // check stops the same record from being loaded and its messages shown twice in one
            // request.
            if (!IsPageRefresh)
            {
                LoadData();
            }

            // Runs on every request, because the form now shows either stored values or values the
            // user has just dealt with.
            SetDirtyOff();
        }

        /// <summary>
        /// Loads the current selection straight away and sets the flag so Page_PreRender does not
        /// load it again.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            LoadData();
        }

        /// <summary>
        /// Chooses the loader by session country. For any country other than the two handled here,
        /// nothing is loaded. Singapore loads without the save-time checks.
        /// </summary>
        protected void LoadData()
        {
            if (EPayrollSession.Country == "SINGAPORE")
            {
                StatutoryDataBind(false);
            }
            if (EPayrollSession.Country == "INDONESIA")
            {
                StatutoryIndonesiaBind();
            }
        }

        /// <summary>
        /// Reads the selection, records it in hfEmpID and fetches the Indonesia details for the
        /// login period. Only this loader also sends the session profile code. The controls are
        /// filled from the result, which is then kept as the old object.
        /// </summary>
        private void StatutoryIndonesiaBind()
        {
            Employee emp = new Employee();
            EmployeeBALClient client = new EmployeeBALClient();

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

            emp.No = empID;
            emp.Period.Value = LoginSession.Period;

            emp.Esetup0.LoginCountry = EPayrollSession.Country;
            emp.ProfileCode = EPayrollSession.sProfileID;
            emp = client.GetStatutoryRequirement(emp, accesstoken);

            txtJamsostekAccount.Text = emp.Fund_ac_no.ToString();
            // Rates are shown with six decimals, so 0.02 displays as "0.020000". The income tax
            // value uses two decimals.
            txtJamsostekEmployee.Text = emp.Jamsos_ee.ToString("0.000000");
            txtJamsostekEmployer.Text = emp.Jamsos_er.ToString("0.000000");
            txtIncomeTax.Text = emp.Jamsos_it.ToString("0.00");
            txtDependentChild.Text = emp.Dependent_child.ToString();
            // These two lists are set without a FindByValue guard. The stored values must be
            // present among the list items, because a ListControl rejects a SelectedValue it does
            // not contain.
            ddlTaxStatus.SelectedValue = emp.Tax_status.ToString().Trim();
            ddlLocalForeign.SelectedValue = emp.LocalForeigner.Trim();
            txtIncomeTaxAcNo.Text = emp.Income_tax_ac_no.ToString();
            // Only "T" ticks the box; every other value leaves it clear, and SaveIndonesia writes
            // back "T" or "F".
            chkNoJobTitleTax.Checked = emp.Job_title_tax == "T" ? true : false;
            // An expatriate value missing from the list selects the blank item instead of failing.
            ddlIsExpatriateTax.SelectedValue = ddlIsExpatriateTax.Items.FindByValue(emp.Expatriate) == null ? "" : emp.Expatriate;
            txtJKNEmployee.Text = emp.Jkn_ee.ToString("0.000000");
            txtJKNEmployer.Text = emp.Jkn_er.ToString("0.000000");
            txtJpEmployee.Text = emp.JpEmployee.ToString("0.000000");
            txtJpEmployer.Text = emp.JpEmployer.ToString("0.000000");
            // Any value other than "Y", including null, shows "N".
            ddlTaxRefund.SelectedValue = emp.TaxRefund == "Y" ? "Y" : "N";

            txtJkkEmployer.Text = emp.JkkEmployer.ToString("0.000000");
            txtJkmEmployer.Text = emp.JkmEmployer.ToString("0.000000");

            // When the tax refund setting returned with the employee is "N", the list is locked at
            // "N" whatever the employee's own value is.
            if (emp.TaxRefundSetting == "N")
            {
                ddlTaxRefund.Enabled = false;
                ddlTaxRefund.SelectedValue = "N";
            }

            // Period and cycle are set on the returned object before it is stored, so the old
            // object sent with the next save carries the current login period and cycle.
            emp.Period.Value = LoginSession.Period;
            emp.Cycle.Code = LoginSession.Cycle;
            Session_old_object = emp;
        }

        /// <summary>
        /// Loads the Singapore panel and stores the fetched Employee as the old object before
        /// filling any control. WithChecking is true only when SAVE(true) calls it after a save. It
        /// then runs the CPF checks and shows the success message only when all of them pass.
        /// </summary>
        private void StatutoryDataBind(bool WithChecking)
        {
            try
            {
                Employee emp = new Employee();
                EmployeeBALClient client = new EmployeeBALClient();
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

                emp.No = empID;
                emp.Period.Value = LoginSession.Period;

                emp.Esetup0.LoginCountry = EPayrollSession.Country;
                // The service returns a new Employee that replaces emp, which is why period and
                // cycle are set again below.
                emp = client.GetStatutoryRequirement(emp, accesstoken);
              
                emp.Period.Value = LoginSession.Period;
                emp.Cycle.Code = LoginSession.Cycle;

                Session_old_object = emp;

                // A default DateTime means no date and is shown as empty text. SAVE maps empty
                // text back to new DateTime(), so a missing date survives a load-and-save round
                // trip unchanged.
                txtlevyCancelDate.Text = emp.Fund_Cancellation == new DateTime() ? "" : emp.Fund_Cancellation.ToShortDateString();
                hidCPFLevy.Value = emp.Fund_levy;
                hfCpfFundLevy.Value = emp.Fund_levy;
                txtCpfFundLevy.Text = emp.Fund_class;

                hfOldLevySchemeCode.Value = emp.Old_fund;
                txtOldLevyScheme.Text = emp.Old_fund_Desc;

                txtSRNRIC.Text = emp.Nric;
                txtNationality.Text = emp.Nationality.DESC;
                txtReligion.Text = emp.Religion.DESC;
                hfNationalCode.Value = emp.Nationality.Value.Trim().ToUpper();
                txtSRWorkPermitEpNo.Text = emp.Emp_pass_ac_no;
                // Codes that are not in the bound list select the blank item rather than failing.
                ddlSRWPEPHolder.SelectedValue = ddlSRWPEPHolder.Items.FindByValue(emp.Wptype) == null ? "" : emp.Wptype;
                ddlSREPCategory.SelectedValue = ddlSREPCategory.Items.FindByValue(emp.Eptype) == null ? "" : emp.Eptype;

                dtpSRIssueDate.Text = emp.Ntl_date == new DateTime() ? "" : emp.Ntl_date.ToShortDateString();
                dtpSREffectiveDate.Text = emp.Emp_pass_issue_date == new DateTime() ? "" : emp.Emp_pass_issue_date.ToShortDateString();
                dtpSRExpiryDate.Text = emp.Emp_pass_expiry == new DateTime() ? "" : emp.Emp_pass_expiry.ToShortDateString();

                // The validity years come from the stored Workpermit_duration and are not
                // recomputed here. They are shown only when both the effective and expiry dates
                // are present, and a value of 0 shows as blank.
                if (dtpSREffectiveDate.Text != string.Empty && dtpSRExpiryDate.Text != string.Empty)
                {
                    int validity = emp.Workpermit_duration;
                    txtSRValidYears.Text = (validity == 0 ? "" : validity.ToString());
                }
                else
                {
                    txtSRValidYears.Text = "";
                }


                dtpSRCancelDate.Text = emp.Emp_pass_cancel == new DateTime() ? "" : emp.Emp_pass_cancel.ToShortDateString();
                ddlSRWpRenewal.SelectedValue = ddlSRWpRenewal.Items.FindByValue(emp.Renewal) == null ? "" : emp.Renewal;
                txtRace.Text = emp.RaceCode.DESC;
                ddlSRFund1.SelectedValue = ddlSRFund1.Items.FindByValue(emp.Refund_code1) == null ? "" : emp.Refund_code1;
                ddlSRFund2.SelectedValue = ddlSRFund2.Items.FindByValue(emp.Refund_code2) == null ? "" : emp.Refund_code2;

                dtpSRPRApprovedDate.Text = emp.Pr_approve_date == new DateTime() ? "" : emp.Pr_approve_date.ToShortDateString();
                dtpSRFWLtoPRdate.Text = emp.Fwl_to_pr_date == new DateTime() ? "" : emp.Fwl_to_pr_date.ToShortDateString();
                dtpSRFWLtoEPDate.Text = emp.Fwl_to_ep_date == new DateTime() ? "" : emp.Fwl_to_ep_date.ToShortDateString();
                txtSRIncomeTaxFinNo.Text = emp.Income_tax_ac_no;
                txtFundAccNo.Text = emp.Fund_ac_no;
                // Zero dependants display as blank, and SAVE turns blank back into 0.
                txtSgDependentChild.Text = emp.Dependent_child == 0 ? "" : emp.Dependent_child.ToString();

                // A missing IR21 flag is treated as "0" before the list is set, and the list falls
                // back to blank if "0" is not one of its items.
                if (emp.EmpMisc.IsIr21 == null || emp.EmpMisc.IsIr21 == "") emp.EmpMisc.IsIr21 = "0";
                ddlSRIR21Indicator.SelectedValue = ddlSRIR21Indicator.Items.FindByValue(emp.EmpMisc.IsIr21) == null ? "" : emp.EmpMisc.IsIr21;
                //------------------------------IR8A Form 8A ,Form 8B
                chkApp8A.Checked = emp.EmpMisc.IsApp8A == "1" ? true : false;
                chkApp8B.Checked = emp.EmpMisc.IsApp8B == "1" ? true : false;

                // The list is matched the way DropdownBind built it. The company-specific codes
                // and company mode select by the employee's company code; otherwise the stored
                // Employer_cpf_ref is used.
                if (EPayrollSession.Customize_Company == "TPL" || EPayrollSession.Customize_Company == "TPLM")
                    ddlEmployerCPFAc.SelectedValue = ddlEmployerCPFAc.Items.FindByValue(emp.Company.Code) == null ? "" : emp.Company.Code;
                else
                {
                    if (RefSelectedBy == "COM")
                        ddlEmployerCPFAc.SelectedValue = ddlEmployerCPFAc.Items.FindByValue(emp.Company.Code) == null ? "" : emp.Company.Code;
                    else
                        ddlEmployerCPFAc.SelectedValue = ddlEmployerCPFAc.Items.FindByValue(emp.Employer_cpf_ref) == null ? "" : emp.Employer_cpf_ref;
                }

                // The PR status area is shown only when a PR approved date exists.
                if (dtpSRPRApprovedDate.Text == string.Empty)
                {
                    spanPrstatus.Visible = false;
                }
                else
                {
                    spanPrstatus.Visible = true;
                }

                // Each failing check shows one warning and returns, which skips the PR check and
                // the success message. Only the first problem found is reported.
                if (WithChecking)
                {
                    // An NRIC that starts with "S" or "T" needs both a levy code and a CPF account
                    // number. The length test makes Substring(0, 1) safe.
                    if (txtSRNRIC.Text.Length > 0)
                    {
                        if (txtSRNRIC.Text.Substring(0, 1) == "S" || txtSRNRIC.Text.Substring(0, 1) == "T")
                        {
                            if (hfCpfFundLevy.Value.Trim() == "")
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employer CPF/levy should not be blank.", false, null);                              
                                WithChecking = false;
                                return;
                            }
                            if (txtFundAccNo.Text == "")
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "CPF Account# cannot be blank.", false, null);
                                
                                WithChecking = false;
                                return;
                            }
                        }

                    }
                    // With a blank NRIC, or one starting with another letter, the levy codes
                    // CLASS1, PR and PR_ER still require a CPF account number. A non-empty NRIC of
                    // that kind also draws "Invalid NRIC number", but execution carries on to the
                    // PR check. The cleared flag then stops the success message.
                    if (txtSRNRIC.Text.Length == 0 || (txtSRNRIC.Text.Substring(0, 1) != "S" && txtSRNRIC.Text.Substring(0, 1) != "T"))
                    {
                        if (hfCpfFundLevy.Value.Trim().ToUpper() == "CLASS1" || hfCpfFundLevy.Value.Trim().ToUpper() == "PR" || hfCpfFundLevy.Value.Trim().ToUpper() == "PR_ER")
                        {
                            if (txtFundAccNo.Text == "")
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "CPF Account# cannot be blank.", false, null);
                               
                                WithChecking = false;
                                return;
                            }
                            if (txtSRNRIC.Text.Length > 0)
                            {
                                if (txtSRNRIC.Text.Substring(0, 1) != "S" && txtSRNRIC.Text.Substring(0, 1) != "T")
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid NRIC number.", false, null);
                                    WithChecking = false;
                                }
                            }
                        }
                    }
                }

                // This check also runs on plain loads where WithChecking is false. Opening a PR
                // employee with no approved date therefore shows the warning on every load and
                // leaves lblPRStatus hidden.
                if (emp.Fund_levy == "PR")
                {
                    if (emp.Pr_approve_date == new DateTime())
                    {
                        lblPRStatus.Visible = false;
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "PR approved date cannot be blank.", false, null);
                        WithChecking = false;
                        return;
                    }
                    lblPRStatus.Text = emp.Pr_status;
                }
                // Reached only when every check above passed, or was never run.
                if (WithChecking)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                }

            }
            catch (Exception ex)
            {
                // Only the message is kept. When this runs inside Master_Save_Click, that message
                // appears in the error box.
                throw new Exception(ex.Message);
            }

          

        }


        protected string GetFundAccNumber(string nric)
        {
            string last = string.Empty;
            string check_digit = string.Empty;
            string acc_no = string.Empty;
            last = nric.Substring(8, 1);
            if (last == "A")
            {
                check_digit = "1";
            }
            else if (last == "B")
            {
                check_digit = "2";
            }
            else if (last == "C")
            {
                check_digit = "3";
            }
            else if (last == "D")
            {
                check_digit = "4";
            }
            else if (last == "E")
            {
                check_digit = "5";
            }
            else if (last == "F")
            {
                check_digit = "6";
            }
            else if (last == "G")
            {
                check_digit = "7";
            }
            else if (last == "H")
            {
                check_digit = "8";
            }
            else if (last == "I")
            {
                check_digit = "9";
            }
            else if (last == "Z")
            {
                check_digit = "-";
            }
            else if (last == "J")
            {
                check_digit = "0";
            }
            
            acc_no = nric.Substring(0, 8) + "." + check_digit;
            return acc_no;
        }



        /// <summary>
        /// Builds an Employee from the Indonesia controls and saves it against the old object.
        /// Blank numeric boxes count as 0. Non-numeric text makes Convert throw FormatException,
        /// and a dependant count above 32767 throws OverflowException; Master_Save_Click catches
        /// both and shows the message.
        /// </summary>
        protected void SaveIndonesia()
        {
            Employee emp = new Employee();
            EmployeeBALClient client = new EmployeeBALClient();

            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }



            emp.No = empID;

            // The country is fixed here instead of read from session, because this method is
            // reached only when the session country is Indonesia.
            emp.Esetup0.LoginCountry = "INDONESIA";
            emp.Fund_ac_no = txtJamsostekAccount.Text.Trim();
            emp.Jamsos_ee = Convert.ToDouble(txtJamsostekEmployee.Text.Trim()==string.Empty?"0": txtJamsostekEmployee.Text.Trim());
            emp.Jamsos_er = Convert.ToDouble(txtJamsostekEmployer.Text.Trim()==string.Empty?"0":txtJamsostekEmployer.Text.Trim());
            emp.Jamsos_it = Convert.ToDouble(txtIncomeTax.Text.Trim() == string.Empty ? "0" : txtIncomeTax.Text.Trim());
            emp.Dependent_child = Convert.ToInt16(txtDependentChild.Text.Trim() == string.Empty ? "0" : txtDependentChild.Text);
            emp.LocalForeigner = ddlLocalForeign.SelectedValue;
            emp.Tax_status = ddlTaxStatus.SelectedValue;
            emp.Income_tax_ac_no = txtIncomeTaxAcNo.Text;
            emp.Job_title_tax = chkNoJobTitleTax.Checked ? "T" : "F";
            emp.Expatriate = ddlIsExpatriateTax.SelectedValue;

            emp.Jkn_ee = txtJKNEmployee.Text.Trim() == string.Empty ? 0 : Convert.ToDecimal(txtJKNEmployee.Text);
            emp.Jkn_er = txtJKNEmployer.Text.Trim() == string.Empty ? 0 : Convert.ToDecimal(txtJKNEmployer.Text);

            emp.JpEmployee = Convert.ToDouble(txtJpEmployee.Text.Trim() == string.Empty ? "0" : txtJpEmployee.Text.Trim());
            emp.JpEmployer = Convert.ToDouble(txtJpEmployer.Text.Trim() == string.Empty ? "0" : txtJpEmployer.Text.Trim());

            emp.JkkEmployer = Convert.ToDouble(txtJkkEmployer.Text.Trim() == string.Empty ? "0" : txtJkkEmployer.Text.Trim());
            emp.JkmEmployer = Convert.ToDouble(txtJkmEmployer.Text.Trim() == string.Empty ? "0" : txtJkmEmployer.Text.Trim());

            emp.TaxRefund = ddlTaxRefund.SelectedValue;
            emp.PwdEncrypt = LoginSession.RijndaelPwdEncrypt;
            emp.EncryptEpayslip = EPayrollSession.EncryptEPayslip;
            // The stored old object goes with the new values; Master_Save_Click clears it only
            // after this call returns.
            client.SaveEStatutoryRequirement(emp, (Employee)Session_old_object, accesstoken);
            // Setting the flag stops Page_PreRender from reloading. Master_Save_Click's finally
            // block does the reload instead, and also clears the old object first.
            IsPageRefresh = true;
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
            if (Page.IsValid)
            {
                SetDirtyOff();
            }

        }

        /// <summary>
        /// Saves the Singapore panel. Master Save and the No prompt call it with true, and the Yes
        /// prompt calls it with false. It maps the controls to an Employee, derives the fund
        /// account number where the rules below apply, saves against the old object and then
        /// rebinds through StatutoryDataBind with the same flag.
        /// </summary>
        protected void SAVE(bool withChecking)
        {
            Employee emp = new Employee();
            EmployeeBALClient client = new EmployeeBALClient();
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }
            // If the form was bound for E01 and the selector now shows E02 without a reload, the
            // error appears and nothing is saved.
            if (hfEmpID.Value.Trim() != empID.Trim())
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Something went wrong. Please refresh the page.", false, null);
                return;
            }

            emp.No = empID;
            emp.Esetup0.LoginCountry = "SINGAPORE";
            emp.Nric = txtSRNRIC.Text.Trim();
            // The NRIC text is stored in both Nric and EPass.
            emp.EPass = txtSRNRIC.Text.Trim();
            // Clearing the scheme text also clears its hidden code, so a removed scheme is saved
            // as "" and not as the previous code.
            if(txtOldLevyScheme.Text.Trim()==string.Empty)
                hfOldLevySchemeCode.Value = "";
            emp.Old_fund = hfOldLevySchemeCode.Value.Trim();
            // Dates are parsed with Convert.ToDateTime under the current culture. Text that does
            // not parse throws FormatException, and empty text becomes the default DateTime.
            emp.Fund_Cancellation = txtlevyCancelDate.Text.Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(txtlevyCancelDate.Text);
            emp.Fund_levy = hfCpfFundLevy.Value.Trim();
            emp.Emp_pass_ac_no = txtSRWorkPermitEpNo.Text.Trim();
            emp.Wptype = ddlSRWPEPHolder.SelectedValue.Trim();
            emp.Eptype = ddlSREPCategory.SelectedValue.Trim();
            emp.Ntl_date = dtpSRIssueDate.Text.Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dtpSRIssueDate.Text);
            emp.Emp_pass_issue_date = dtpSREffectiveDate.Text.Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dtpSREffectiveDate.Text);
            emp.Emp_pass_expiry = dtpSRExpiryDate.Text.Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dtpSRExpiryDate.Text);
            emp.Emp_pass_cancel = dtpSRCancelDate.Text.Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dtpSRCancelDate.Text);
            emp.Pr_approve_date = dtpSRPRApprovedDate.Text.Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dtpSRPRApprovedDate.Text);
            emp.Fwl_to_pr_date = dtpSRFWLtoPRdate.Text.Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dtpSRFWLtoPRdate.Text);
            emp.Fwl_to_ep_date = dtpSRFWLtoEPDate.Text.Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dtpSRFWLtoEPDate.Text);
            // Validity years and dependants are converted to Int16, so values outside -32768 to
            // 32767 throw OverflowException.
            emp.Workpermit_duration = txtSRValidYears.Text.Trim() == "" ? 0 : Convert.ToInt16(txtSRValidYears.Text);
            emp.Renewal = ddlSRWpRenewal.SelectedValue;
            emp.Refund_code1 = ddlSRFund1.SelectedValue;
            emp.Refund_code2 = ddlSRFund2.SelectedValue;
            emp.Income_tax_ac_no = txtSRIncomeTaxFinNo.Text.Trim();
            emp.Dependent_child = txtSgDependentChild.Text.Trim() == string.Empty ? 0 : Convert.ToInt16(txtSgDependentChild.Text);


            // With the parameter at "1", the account number is taken as typed. Otherwise, for
            // CLASS1, PR or PR_ER with an NRIC starting "S" or "T", it is derived and also written
            // back to the text box. Other levy codes get a derived number only when withChecking
            // is true, and an empty string when it is false. For CLASS1, PR or PR_ER with any
            // other NRIC, Fund_ac_no is not assigned here.
            if (EnabledIncomeTaxField == "1")
            {
                emp.Fund_ac_no = txtFundAccNo.Text.Trim();
            }
            else
            {
                if (hfCpfFundLevy.Value.Trim().ToUpper() == "CLASS1" || hfCpfFundLevy.Value.Trim().ToUpper() == "PR" || hfCpfFundLevy.Value.Trim().ToUpper() == "PR_ER")
                {
                    if (txtSRNRIC.Text.Length > 0)
                    {
                        if (txtSRNRIC.Text.Substring(0, 1) == "S" || txtSRNRIC.Text.Substring(0, 1) == "T")
                        {
                            // For example, "T7654321B" gives "T7654321.2", which then appears in
                            // the text box as well.
                            txtFundAccNo.Text = GetFundAccNumber(txtSRNRIC.Text);
                            emp.Fund_ac_no = txtFundAccNo.Text.Trim();
                        }
                    }

                }
                else
                {
                    if (withChecking)
                    {
                        if (txtSRNRIC.Text.Length > 0)
                        {
                            if (txtSRNRIC.Text.Substring(0, 1) == "S" || txtSRNRIC.Text.Substring(0, 1) == "T")
                            {
                                txtFundAccNo.Text = GetFundAccNumber(txtSRNRIC.Text);
                                emp.Fund_ac_no = txtFundAccNo.Text.Trim();
                            }
                        }
                    }
                    else
                    {
                        // This branch runs on the Yes-prompt path, which saves an empty account
                        // number for these levy codes.
                        emp.Fund_ac_no = "";
                    }
                }
            }
            {
                // The company-specific codes and company mode store the item text before the first
                // '['. For example "123 [C1]" becomes "123", and text without a bracket is kept
                // whole. Otherwise the item value is stored.
                if (EPayrollSession.Customize_Company == "TPL" || EPayrollSession.Customize_Company == "TPLM" || RefSelectedBy == "COM")
                {
                    emp.Employer_cpf_ref = ddlEmployerCPFAc.SelectedItem.Text.Split('[')[0].ToString().Trim();
                }
                else
                {
                    emp.Employer_cpf_ref = ddlEmployerCPFAc.SelectedValue;
                }
            }

            emp.EmpMisc.IsIr21 = ddlSRIR21Indicator.SelectedValue;
            //------------------------------IR8A Form 8A ,Form 8B
            emp.EmpMisc.IsApp8A = (chkApp8A.Checked ? "1" : "0");
            emp.EmpMisc.IsApp8B = (chkApp8B.Checked ? "1" : "0");

            // The misc record carries the same employee number, so the IR21 and 8A/8B flags are
            // saved against the same employee.
            emp.EmpMisc.Employee.No = empID;

            // This page never flags an NRIC change, even though the NRIC box is saved above.
            emp.IsChangeNric = false;
            emp.EncryptEpayslip = EPayrollSession.EncryptEPayslip;
            emp.PwdEncrypt = LoginSession.RijndaelPwdEncrypt;
            client.SaveEStatutoryRequirement(emp, (Employee)Session_old_object, accesstoken);
            // The rebind fetches the saved record again. With withChecking true it also shows the
            // CPF warnings or the success message.
            IsPageRefresh = true;
            StatutoryDataBind(withChecking);
            if (Page.IsValid)
            {
                SetDirtyOff();
            }
        }

        #region Events
        /// <summary>
        /// Hooks the master's Save and Cancel events on every request, before view state and
        /// postback events are processed, so those clicks reach this page's handlers.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
        }

        /// <summary>
        /// Steps run in this order: the restricted-user check, the refresh flag, the blank-levy
        /// check for Singapore, then the save for the session country. Any exception is shown as an
        /// error box. The finally block clears the old object and reloads, so both the form and the
        /// stored old object reflect what was actually saved.
        /// </summary>
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
                return;
            IsPageRefresh = true;
            // IsPageRefresh is already true when this return happens, so Page_PreRender does not
            // reload and the typed values stay on the form.
            if (hfCpfFundLevy.Value.Trim().ToUpper() == "" && EPayrollSession.Country == "SINGAPORE")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "CPF/Levy code cannot be blank.", false, null);
                return;
            }

            try
            {
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    SAVE(true);
                }
                if (EPayrollSession.Country == "INDONESIA")
                {
                    SaveIndonesia();
                }
            }
            catch(Exception ex)
            {
                // Only the message reaches the user; the finally block still reloads the record
                // from storage.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
            finally
            {
                if (Page.IsValid)
                    SetDirtyOff();
                Session_old_object = null;
                LoadData();
            }
        }

        /// <summary>
        /// IsPageRefresh stays false, so Page_PreRender reloads the stored values and discards the
        /// edits.
        /// </summary>
        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            Master.DisableAndEnable(true, "");
            if (Page.IsValid)
            {
                SetDirtyOff();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// get employee information
        /// </summary>
        /// <param name="empNo"></param>
        private void GetAllStatuaryReq(string empNo, bool WithChecking)
        {
            try
            {

                bool success = adtEmp.GetAllSaturaryReq(ref DbConn, "dtSaturaryReq", empNo);

                if (!success)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                    return;
                }
                else
                {
                    if (DbConn.dbDataSet.Tables["dtSaturaryReq"].Rows.Count > 0)
                    {
                        DataTable dt = DbConn.dbDataSet.Tables["dtSaturaryReq"];
                        DataRow dr = dt.Rows[0];

                        string levyCode = dr["FUND_LEVY"].ToString().Trim();

                        hidCPFLevy.Value = levyCode;
                        hfCpfFundLevy.Value = levyCode;


                        txtSRNRIC.Text = dr["NEW_IC"].ToString().Trim();
                        // E_PASS goes into hfIcNumber, while NEW_IC fills the visible NRIC box.
                        hfIcNumber.Value = dr["E_PASS"].ToString().Trim();
                        txtNationality.Text = dr["NATIONALCODE"].ToString().Trim();
                        txtReligion.Text = dr["RELIGION_CODE"].ToString().Trim();
                        txtSRWorkPermitEpNo.Text = dr["EMP_PASS_AC_NO"].ToString().Trim();

                        // List values from the row are selected only when the list contains them;
                        // otherwise the blank item is selected.
                        string selectWPType = dr["WP_TYPE"].ToString().Trim();
                        if (ddlSRWPEPHolder.Items.FindByValue(selectWPType) != null)
                        {
                            ddlSRWPEPHolder.SelectedValue = selectWPType;
                        }
                        else
                        {
                            ddlSRWPEPHolder.SelectedValue = string.Empty;
                        }

                        string selectEPType = dr["EP_TYPE"].ToString().Trim();
                        if (ddlSREPCategory.Items.FindByValue(selectEPType) != null)
                        {
                            ddlSREPCategory.SelectedValue = selectEPType;
                        }
                        else
                        {
                            ddlSREPCategory.SelectedValue = string.Empty;
                        }

                        // Each date column shows as blank when empty. It is also blank when its
                        // formatted text equals "01/01/1900", a comparison made against the text
                        // produced by ToShortDateString.
                        string NTL_DATE = dr["NTL_DATE"].ToString();
                        if (string.IsNullOrEmpty(NTL_DATE))
                        {
                            dtpSRIssueDate.Text = string.Empty;
                        }
                        else
                        {
                            dtpSRIssueDate.Text = ConvertUtil.ConvertObjToDateTime(NTL_DATE).ToShortDateString();
                            if (dtpSRIssueDate.Text == "01/01/1900")
                            {
                                dtpSRIssueDate.Text = string.Empty;
                            }
                        }

                        string EMP_PASS_ISSUE_DATE = dr["EMP_PASS_ISSUE_DATE"].ToString();
                        if (string.IsNullOrEmpty(EMP_PASS_ISSUE_DATE))
                        {
                            dtpSREffectiveDate.Text = string.Empty;
                        }
                        else
                        {
                            dtpSREffectiveDate.Text = ConvertUtil.ConvertObjToDateTime(EMP_PASS_ISSUE_DATE).ToShortDateString();
                            if (dtpSREffectiveDate.Text == "01/01/1900")
                            {
                                dtpSREffectiveDate.Text = string.Empty;
                            }
                        }
                        string EMP_PASS_EXPIRY = dr["EMP_PASS_EXPIRY"].ToString();
                        if (string.IsNullOrEmpty(EMP_PASS_EXPIRY))
                        {
                            dtpSRExpiryDate.Text = string.Empty;
                        }
                        else
                        {
                            dtpSRExpiryDate.Text = ConvertUtil.ConvertObjToDateTime(EMP_PASS_EXPIRY).ToShortDateString();
                            if (dtpSRExpiryDate.Text == "01/01/1900")
                            {
                                dtpSRExpiryDate.Text = string.Empty;
                            }
                        }

                        // Validity is the difference between the year parts of NTL_DATE and
                        // EMP_PASS_EXPIRY. Years Y and Y+3 give 3, whatever the months are. A
                        // difference of 0, a negative one, or one above 10 leaves the box blank
                        // and enabled for manual entry. Either year being 1900 also leaves it
                        // blank.
                        if (!(string.IsNullOrEmpty(NTL_DATE)) && !(string.IsNullOrEmpty(EMP_PASS_EXPIRY)))
                        {
                            int dEffectiveYear = Convert.ToDateTime(dr["NTL_DATE"]).Year;
                            int dExpiryYear = Convert.ToDateTime(dr["EMP_PASS_EXPIRY"]).Year;
                            if (dEffectiveYear != 1900 && dExpiryYear != 1900)
                            {
                                int validity = dExpiryYear - dEffectiveYear;

                                
                                if (validity>0 && validity<=10)
                                {
                                    txtSRValidYears.Text = Convert.ToString(validity);
                                }
                                else
                                {
                                    txtSRValidYears.Text = "";
                                    txtSRValidYears.Enabled = true;
                                }

                            }
                            else
                            {
                                txtSRValidYears.Text = string.Empty;
                            }
                        }
                        else
                        {
                            txtSRValidYears.Text = string.Empty;
                        }


                        string EMP_PASS_CANCEL = dr["EMP_PASS_CANCEL"].ToString();
                        if (string.IsNullOrEmpty(EMP_PASS_CANCEL))
                        {
                            dtpSRCancelDate.Text = string.Empty;
                        }
                        else
                        {
                            dtpSRCancelDate.Text = ConvertUtil.ConvertObjToDateTime(EMP_PASS_CANCEL).ToShortDateString();
                            if (dtpSRCancelDate.Text == "01/01/1900")
                            {
                                dtpSRCancelDate.Text = string.Empty;
                            }
                        }

                        string selectRenewal = dr["RENEWAL"].ToString().Trim();
                        if (ddlSRWpRenewal.Items.FindByValue(selectRenewal) != null)
                        {
                            ddlSRWpRenewal.SelectedValue = selectRenewal;
                        }
                        else
                        {
                            ddlSRWpRenewal.SelectedValue = string.Empty;
                        }

                        txtRace.Text = dr["RACE_CODE"].ToString().Trim();

                        string selectRFund1 = dr["RFUND_CODE1"].ToString().Trim();
                        if (ddlSRFund1.Items.FindByValue(selectRFund1) != null)
                        {
                            ddlSRFund1.SelectedValue = selectRFund1;
                        }
                        else
                        {
                            ddlSRFund1.SelectedValue = string.Empty;
                        }

                        string selectRFund2 = dr["RFUND_CODE2"].ToString().Trim();
                        if (ddlSRFund2.Items.FindByValue(selectRFund2) != null)
                        {
                            ddlSRFund2.SelectedValue = selectRFund2;
                        }
                        else
                        {
                            ddlSRFund2.SelectedValue = string.Empty;
                        }

                        string PR_APPROVE_DATE = dr["PR_APPROVE_DATE"].ToString();
                        if (string.IsNullOrEmpty(PR_APPROVE_DATE))
                        {
                            dtpSRPRApprovedDate.Text = string.Empty;
                        }
                        else
                        {
                            dtpSRPRApprovedDate.Text = ConvertUtil.ConvertObjToDateTime(PR_APPROVE_DATE).ToShortDateString();
                            if (dtpSRPRApprovedDate.Text == "01/01/1900")
                            {
                                dtpSRPRApprovedDate.Text = string.Empty;
                            }
                        }

                        string FWL_TO_PR_DATE = dr["FWL_TO_PR_DATE"].ToString();
                        if (string.IsNullOrEmpty(FWL_TO_PR_DATE))
                        {
                            dtpSRFWLtoPRdate.Text = string.Empty;
                        }
                        else
                        {
                            dtpSRFWLtoPRdate.Text = ConvertUtil.ConvertObjToDateTime(FWL_TO_PR_DATE).ToShortDateString();
                            if (dtpSRFWLtoPRdate.Text == "01/01/1900")
                            {
                                dtpSRFWLtoPRdate.Text = string.Empty;
                            }
                        }

                        string FWL_TO_EP_DATE = dr["FWL_TO_EP_DATE"].ToString();
                        if (string.IsNullOrEmpty(FWL_TO_EP_DATE))
                        {
                            dtpSRFWLtoEPDate.Text = string.Empty;
                        }
                        else
                        {
                            dtpSRFWLtoEPDate.Text = ConvertUtil.ConvertObjToDateTime(FWL_TO_EP_DATE).ToShortDateString();
                            if (dtpSRFWLtoEPDate.Text == "01/01/1900")
                            {
                                dtpSRFWLtoEPDate.Text = string.Empty;
                            }
                        }

                        txtSRIncomeTaxFinNo.Text = dr["INCOME_TAX_AC_NO"].ToString().Trim();
                        txtFundAccNo.Text = dr["FUND_AC_NO"].ToString().Trim();

                        // An IR21 value missing from the list falls back to "0".
                        string ir21 = dr["IR21"].ToString().Trim();
                        if (ddlSRIR21Indicator.Items.FindByValue(ir21) != null)
                        {
                            ddlSRIR21Indicator.SelectedValue = ir21;
                        }
                        else
                        {
                            ddlSRIR21Indicator.SelectedValue = "0";
                        }

                        txtEmployerCPFAc.Text = dr["EMPLOYER_CPF_REF"].ToString().Trim();

                        // The employer CPF list is set directly from the stored reference, without
                        // a FindByValue guard, so that value must be one of the list's items.
                        if (txtEmployerCPFAc.Text.Trim() != string.Empty)
                        {
                            ddlEmployerCPFAc.SelectedValue = txtEmployerCPFAc.Text;
                        }
                        else
                        {
                            ddlEmployerCPFAc.SelectedValue = "";
                        }

                        // The PR span is shown only for a real approved date that does not format
                        // as "01/01/1900".
                        if (!string.IsNullOrEmpty(PR_APPROVE_DATE)  && Convert.ToDateTime(PR_APPROVE_DATE).ToShortDateString() != "01/01/1900")
                        {
                            spanPrstatus.Visible = true;
                        }
                        else
                        {
                            spanPrstatus.Visible = false;
                        }

                        // These checks match the ones in StatutoryDataBind, but here every
                        // failure, including an invalid NRIC, returns at once, and no success
                        // message follows.
                        if (WithChecking)
                        {
                            if (txtSRNRIC.Text.Length > 0)
                            {
                                if (txtSRNRIC.Text.Substring(0, 1) == "S" || txtSRNRIC.Text.Substring(0, 1) == "T")
                                {
                                    if (hfCpfFundLevy.Value.Trim().ToUpper() == "")
                                    {
                                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employer CPF/Levy should not be blank.", false, null);
                                       
                                        return;
                                    }
                                    if (txtFundAccNo.Text == "")
                                    {
                                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "CPF Account# cannot be blank.", false, null);
                                      
                                        return;
                                    }
                                }
                            }
                            if (hfCpfFundLevy.Value.Trim().ToUpper() == "CLASS1" || hfCpfFundLevy.Value.Trim().ToUpper() == "PR" || hfCpfFundLevy.Value.Trim().ToUpper() == "PR_ER")
                            {
                                if (txtFundAccNo.Text == "")
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "CPF Account# cannot be blank.", false, null);
                                  
                                    return;
                                }
                                if (txtSRNRIC.Text.Length > 0)
                                {
                                    if (txtSRNRIC.Text.Substring(0, 1) != "S" && txtSRNRIC.Text.Substring(0, 1) != "T")
                                    {
                                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid NRIC number.", false, null);
                                        return;
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        // An employee with no row gets an info message, and the controls keep
                        // their previous values.
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "No Record Found!", false, null);
                        return;
                    }

                }
            }
            catch (Exception ex)
            {
                // Only the message is kept in the new exception.
                throw new Exception(ex.Message);
            }
        }
        protected void btnSRSave_Click(object sender, EventArgs e)
        {
            // The connection is opened first because CheckLevyChange works through DbConn.
            OpenDB();
            EmployeeAdapter badt = new EmployeeAdapter();
            string level_result = badt.CheckLevyChange(ref DbConn, empID);
        }
       
        /// <summary>
        /// Saves without the CPF checks. If the income tax parameter is not "1", levy codes other
        /// than CLASS1, PR and PR_ER are saved with an empty fund account number. The rebind then
        /// shows neither warnings nor a success message.
        /// </summary>
        protected void btnPromtYes_Click(object sender, EventArgs e)
        {
            SAVE(false);
        }

        /// <summary>
        /// Validates the form in this order and saves with SAVE(true) only if every check passes;
        /// the first failure shows its warning and stops.
        /// </summary>
        protected void btnPromtNo_Click(object sender, EventArgs e)
        {
            Core.BaseAdapter badt = new Core.BaseAdapter();
            // The allowance parameter is read on each click, so a change in setup applies at once.
            string cpf_allowance = badt.LoadSetupParam("cpf_as_allowance_code", "ePayroll");

            if(hfCpfFundLevy.Value.Trim().ToUpper() == "CLASS1" || hfCpfFundLevy.Value.Trim().ToUpper() == "PR" || hfCpfFundLevy.Value.Trim().ToUpper() == "PR_ER")
            {
                // The NRIC letter check applies only when the parameter is empty, "0" or "-1". Any
                // other value skips it.
                if ((cpf_allowance == "" || cpf_allowance == "0" || cpf_allowance == "-1"))
                {
                    if (txtSRNRIC.Text.Length > 0)
                    {
                        if (txtSRNRIC.Text.Substring(0, 1) != "S" && txtSRNRIC.Text.Substring(0, 1) != "T")
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid NRIC", false, null);
                            return;
                        }
                    }

                }

                // CLASS1, PR and PR_ER need an employer CPF account; both the blank item and "0"
                // are rejected.
                if (ddlEmployerCPFAc.SelectedValue == "" || ddlEmployerCPFAc.SelectedValue == "0")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employer CPF account cannot be blank or zero.", false, null);
                    return;
                }
            }

            // PR and PR_ER also need a PR approval date.
            if (hfCpfFundLevy.Value.Trim().ToUpper() == "PR" || hfCpfFundLevy.Value.Trim().ToUpper() == "PR_ER")
            {
                if (dtpSRPRApprovedDate.Text == "")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "PR approval date should not be blank.", false, null);
                    return;
                }
            }

            // An NRIC starting with "S" or "T" needs a levy code.
            if (txtSRNRIC.Text.Length > 0)
            {
                if (txtSRNRIC.Text.Substring(0, 1) == "S" || txtSRNRIC.Text.Substring(0, 1) == "T")
                {
                    if (hfCpfFundLevy.Value.Trim().ToUpper() == "")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "CPF/Levy cannot be blank.", false, null);
                        return;
                    }
                }
            }

            SAVE(true);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Registers a startup script that sets the hidden BP_bIsDirty field to "false" and clears
        /// isClean, and does nothing if that element is missing. Because the key "setdirtyoff" is
        /// the same each time, several calls in one request add the script only once.
        /// </summary>
        public void SetDirtyOff()
        {
            string strRun;
            strRun = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            strRun += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", strRun, true);
        }
        #endregion

        /// <summary>
        /// Page method that computes a pass expiry as the issue date plus the validity in years,
        /// minus one day, returned as a short date string. An issue on the 15th with validity 2
        /// gives the 14th of the same month two years later. Either value empty gives "". Both keys
        /// must exist in param, and non-numeric validity throws FormatException.
        /// </summary>
        [WebMethod]
        public static string CalculateDate(Dictionary<string, object> param)
        {
            string Date = param["issuedate"].ToString();
            string Validity = param["validity"].ToString();

            if (Date == string.Empty || Validity == string.Empty)
            {
                return "";
            }
            else if (Date != string.Empty && Validity != string.Empty)
            {
                DateTime issuedate =Convert.ToDateTime(Date);
                DateTime newExpdate = Convert.ToDateTime(issuedate);
                newExpdate = newExpdate.AddYears(Convert.ToInt16(Validity));
                newExpdate = newExpdate.AddDays(-1);

                return newExpdate.ToShortDateString();
            }
            else
                return "";
        }

        /// <summary>
        /// Page method that returns the difference between the year parts of the two dates, as
        /// text. An issue in November of year Y and an expiry in January of Y+1 give "1". An expiry
        /// year before the issue year gives a negative number, and either date empty gives "".
        /// </summary>
        [WebMethod]
        public static string CalculateValidYear(Dictionary<string, object> param)
        {
            string Date = param["issuedate"].ToString();
            string expDate = param["expiredate"].ToString();

            if (Date == string.Empty || expDate == string.Empty)
            {
                return "";
            }
            else if (Date != string.Empty && expDate != string.Empty)
            {
                DateTime issuedate =Convert.ToDateTime(Date);
                string exp = (Convert.ToDateTime(expDate).Year - issuedate.Year).ToString();

                return exp;
            }
            else
                return "";
        }

        /// <summary>
        /// Gives typed access to the page's master page. The page must use an N_PAYITEM master, or
        /// the cast throws InvalidCastException.
        /// </summary>
        public N_PAYITEM Master
        {
            get { return (N_PAYITEM)this.Page.Master; }
        }

    }
}
