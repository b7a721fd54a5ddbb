using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class StatuRequirement : EPayrollBasePage
    {
        /// <summary>
        /// Employee number for the current request, resolved again from the master page in
        /// Page_PreRender, Master_Save_Click, ddl_DataBind, PageDataBind and RestrictedUser; it is
        /// empty when no employee is chosen.
        /// </summary>
        private string empID;
        /// <summary>
        /// Set only in text-box mode (ShowDropdownList "F"); in dropdown mode it stays "", so
        /// Page_PreRender writes an empty SelectedEmpName to the session.
        /// </summary>
        private string empName = "";
        /// <summary>
        /// Starts true on every request so Page_PreRender reloads the form from the database.
        /// btnCalcuateExpireDate_Click clears it so the expiry date it just computed is not
        /// overwritten by the stored value during that reload.
        /// </summary>
        private bool IsRefresh = true;
        /// <summary>
        /// Looked up on the master page in Page_Load; Page_PreRender disables New and Delete on
        /// every request, so both buttons render disabled on this page.
        /// </summary>
        private Button btnNew;
        private Button btnDelete;
        private Button btnSave;

        #region constant

        /// <summary>
        /// Shared prefix of the eligible-children label: PageDataBind puts it in lblDependentChild,
        /// and the child web methods return it with the new total, e.g. the prefix followed by
        /// "2.5" for a total of 2.5m.
        /// </summary>
        private const string childrenEligible = "The number of children eligible(factor): ";

        #endregion

        #region Page_Load, Page_PreRender, Page_Init, Page Event (PrivateInstancesDeclaration)
        /// <summary>
        /// Runs on every request before the click handlers: marks the master's statutory link as
        /// pressed, picks up the master buttons, sets the page access code and registers the
        /// dialogs; the work inside the !IsPostBack blocks happens on the first load only.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor linkPersonalDepartment = (HtmlAnchor)Master.FindControl("linkstatutoryMy");
            linkPersonalDepartment.Attributes.Add("class", "pressed");
            AccessTokenDB AT = GetAccessTokenDB();
            btnNew = (Button)Master.FindControl("btnNew");
            btnDelete = (Button)Master.FindControl("btnDelete");
            btnSave = (Button)Master.FindControl("btnSave");
            // Set on every request, postbacks included; the code is used as given here.
            Master.PageAccess = "300011";
            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;

            }
            if (!Page.IsPostBack)
            {

                // PageDataBind selects an EPF class by value (stored class or "CLASS1"), so the
                // list needs its items before that selection. It is filled on the first load only
                // and is not rebuilt on postbacks.
                ddlEPFClass_DataBind();  // Need to put Before Page Databind
                // The statutory type hidden field starts at "1" on first load and is not changed
                // anywhere else in this class.
                hfStatuType.Value = "1";
                CheckForDataChanges = true;
                // IDs of the master and page buttons passed to the base page's prompt setting,
                // together with CheckForDataChanges above.
                BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };

            }
            // Registered on every request: ties the master's employee search button to a dialog
            // that loads EmployeeSearch.aspx in an iframe, 685 pixels wide.
            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Runs after Page_Load and any button handler, so after a save the form shows the values
        /// read back from the database rather than the posted ones.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            if (IsRefresh)
            {
                // "F" means the master page picks the employee with text boxes (ID and name); any
                // other value means its dropdown, which gives only the ID.
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                    empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }
                // Highlighting is skipped when no employee is selected, so an empty ID never
                // reaches SetBackGroundColorForEmpSelectionByDate.
                if (empID != string.Empty) { Master.SetBackGroundColorForEmpSelectionByDate(empID); } // To indicate EmpNo highlighted while in first init
                // Stores the current selection in the session on each refresh; in dropdown mode
                // the stored name is the empty empName.
                EPayrollSession.SelectedEmpNo = empID;
                EPayrollSession.SelectedEmpName = empName;

                // Order matters: ddl_DataBind fills the account and code dropdowns that
                // PageDataBind then selects by text or value, and SetDirtyOff runs last so the
                // values just loaded do not count as unsaved edits.
                ddl_DataBind();
                PageDataBind();
                SetDirtyOff();
            }
        }

        /// <summary>
        /// Handlers are attached in Init on every request because the master's save and cancel
        /// events are raised during postback processing, after Init and before PreRender.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
        }

        #endregion

        #region btn_Click Events
        /// <summary>
        /// Computes the pass expiry as issue date plus txtValidity years minus one day. For
        /// example, an issue date on the 10th of a month with validity 2 gives the 9th of the same
        /// month two years later, and an issue on the 1st gives the last day of the previous month.
        /// </summary>
        protected void btnCalcuateExpireDate_Click(object sender, EventArgs e)
        {
            // Stops Page_PreRender from reloading txtExpDate from the stored row, which would
            // replace the computed value.
            IsRefresh = false;
            if (!String.IsNullOrEmpty(txtIssueDate.Text))
            {
                DateTime tempDate = Convert.ToDateTime(txtIssueDate.Text);

                // An empty validity gives an expiry equal to the issue date. Nothing happens at
                // all when the issue date is empty.
                if (txtValidity.Text.Trim() != string.Empty)
                {
                    DateTime expiryDate = tempDate.AddYears(Convert.ToInt32(txtValidity.Text));
                    // ToShortDateString uses the current culture, the same culture
                    // Convert.ToDateTime parsed the issue date with, so the text round-trips
                    // through DateTime.Parse when saving.
                    txtExpDate.Text = Convert.ToString(expiryDate.AddDays(-1).ToShortDateString());
                    txtValidity.Enabled = true;
                }
                else
                {
                    txtExpDate.Text = txtIssueDate.Text;
                }
            }
        }

        /// <summary>
        /// Raised by the master's save button. The save runs only when RestrictedUser returns true.
        /// Country-specific validation runs first and returns early with a warning on the first
        /// failure; any exception thrown while converting fields or saving is caught and shown as
        /// an error message instead of the success message.
        /// </summary>
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            if (RestrictedUser())
            {
                try
                {
                    // Every check inside this block runs only when the session country is
                    // "MALAYSIA"; for other countries the values go to the save unchecked.
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        double EmployerVoluntaryEpf = (txtEMPER.Text.Trim() != string.Empty) ? Convert.ToDouble(txtEMPER.Text) : 0.00;
                        double EmployeeVoluntaryEpf = (txtEMPEE.Text.Trim() != string.Empty) ? Convert.ToDouble(txtEMPEE.Text) : 0.00;

                        // The 100 limit applies only when rdoVEPF is "0" or "P", the choice saved
                        // as "P" below. With "1" selected, a value such as 150 passes and is
                        // saved.
                        if ((EmployerVoluntaryEpf > 100 && (rdoVEPF.SelectedValue == "0" || rdoVEPF.SelectedValue == "P"))
                            || (EmployeeVoluntaryEpf > 100 && (rdoVEPF.SelectedValue == "0" || rdoVEPF.SelectedValue == "P")))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Employer Voluntary EPF or Employee Voluntary EPF Percent can not excess than 100.", false);
                            return;
                        }
                        // A non-resident end period may be blank; otherwise it must be exactly six
                        // characters after trimming: four that int.TryParse accepts, then a month
                        // from 1 to 12. For example "000113" fails on month 13 and "00011" fails
                        // on length, while "000112" passes because the year is only parsed, never
                        // range-checked.
                        if (ddlIncometaxS.SelectedValue == "NRES")
                        {
                            if (txtNonResTaxPeriod.Text.Trim() != string.Empty)
                            {
                                if (txtNonResTaxPeriod.Text.Trim().Length == 6)
                                {
                                    string tempYear = txtNonResTaxPeriod.Text.Trim().Substring(0, 4);
                                    string tempMonth = txtNonResTaxPeriod.Text.Trim().Substring(4, 2);

                                    int calculatedYear;
                                    if (!int.TryParse(tempYear, out calculatedYear))
                                    {
                                        MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid period input for non resident tax end period.", false);
                                        return;
                                    }

                                    int calculatedMnth;
                                    if (!int.TryParse(tempMonth, out calculatedMnth))
                                    {
                                        MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid period input for non resident tax end period.", false);
                                        return;
                                    }
                                    else
                                    {
                                        if (calculatedMnth < 1 || calculatedMnth > 12)
                                        {
                                            MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid period input for non resident tax end period.", false);
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid period input for non resident tax end period.", false);
                                    return;
                                }
                            }
                        }
                        // Same rules as the non-resident period, applied to txtExpertPeriod only
                        // when the tax type is "REP". Each check covers only the field of the
                        // selected type, and the other field's text is still saved without these
                        // checks.
                        if (ddlIncometaxS.SelectedValue == "REP")
                        {
                            if (txtExpertPeriod.Text.Trim() != string.Empty)
                            {
                                if (txtExpertPeriod.Text.Trim().Length == 6)
                                {
                                    string tempYear = txtExpertPeriod.Text.Trim().Substring(0, 4);
                                    string tempMonth = txtExpertPeriod.Text.Trim().Substring(4, 2);

                                    int calculatedYear;
                                    if (!int.TryParse(tempYear, out calculatedYear))
                                    {
                                        MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid period input for returning expert end period.", false);
                                        return;
                                    }

                                    int calculatedMnth;
                                    if (!int.TryParse(tempMonth, out calculatedMnth))
                                    {
                                        MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid period input for returning expert end period.", false);
                                        return;
                                    }
                                    else
                                    {
                                        if (calculatedMnth < 1 || calculatedMnth > 12)
                                        {
                                            MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid period input for returning expert end period.", false);
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid period input for returning expert end period.", false);
                                    return;
                                }
                            }
                        }
                    }

                    // The employee is looked up again here because page fields do not survive
                    // between requests; RestrictedUser has already done the same lookup for the
                    // access test.
                    if (EPayrollSession.ShowDropdownList == "F")
                    {
                        empID = Master.txtEmpID_Master.Text;
                        empName = Master.txtEmpName_Master.Text;
                    }
                    else
                    {
                        empID = Master.ddlEmp_Master.SelectedValue;
                    }

                    AccessTokenDB AT = GetAccessTokenDB();
                    // Most keys are the same column names PageDataBind reads back from the
                    // employee row, so a key and its read-back column are changed together.
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("EMP_NO", empID);
                    // "T" when PageDataBind found an existing employee row and "F" otherwise; the
                    // hidden field carries that result from the last load into this postback.
                    param.Add("IS_UPDATE", hfIsUpdate.Value);
                    param.Add("PCB_TYPE", ddlIncometaxS.SelectedValue);
                    param.Add("NREP_ENDPERIOD", txtNonResTaxPeriod.Text);
                    param.Add("REF_ENDRERIOD", txtExpertPeriod.Text.Trim());
                    param.Add("DISABLE_INDVIDUAL", ddlDisabledIndividual.SelectedValue);
                    param.Add("DISABLE_SPOUSE", ddlDisabledSpouse.SelectedValue);
                    param.Add("ER_INCO_NO", ddlIncomeTaxNo.SelectedValue);
                    param.Add("TAX_STATUS", ddlMaritalStatus.SelectedValue);
                    param.Add("INCOME_TAX_AC_NO", txtIncomeTaxNo.Text.Trim());
                    param.Add("INCOME_TAX_BRCH", txtIncomeTaxBranch.Text.Trim());
                    param.Add("IS_CP8D_TAX_ER", ddlCTaxEmployer.SelectedValue);
                    param.Add("EMPLOYEE_STATUS", ddlEmployeeStatus.SelectedValue);
                    param.Add("EXCLUDE_FORM_E", ddlExcludeFormE.SelectedValue);
                    // ToInt turns blank boxes into 0 and throws on text outside the Int16 range.
                    // The catch below reports such a throw.
                    param.Add("AGE_UNDER_1", ToInt(txta1.Text));
                    param.Add("AGE_UNDER_2", ToInt(txta2.Text));
                    param.Add("AGE_OVER_1", ToInt(txtb1.Text));
                    param.Add("AGE_OVER_2", ToInt(txtb2.Text));
                    param.Add("AGE_STD_1", ToInt(txtc1.Text));
                    param.Add("AGE_STD_2", ToInt(txtc2.Text));
                    param.Add("DISABLE_1", ToInt(txtd1.Text));
                    param.Add("DISABLE_2", ToInt(txtd2.Text));
                    param.Add("DISABLE_STD_1", ToInt(txte1.Text));
                    param.Add("DISABLE_STD_2", ToInt(txte2.Text));

                    // The dependent-children count is recomputed from the stored child records for
                    // the login year and period at save time, not taken from the label text, and
                    // saved together with that year and period.
                    PayrollRunAdapter pr = new PayrollRunAdapter();
                    pr.OpenDB();
                    Dictionary<string, object> inputParam = new Dictionary<string, object>();
                    inputParam.Add("EMP_NO", empID);
                    inputParam.Add("LoginYear", LoginSession.Year);
                    inputParam.Add("LoginPeriod", LoginSession.Period);
                    Decimal Child = pr.GetEmployeeEligibleChildren(inputParam, "ccAll");
                    pr.CloseDB();

                    param.Add("EMPCHILD_YEAR", LoginSession.Year);
                    param.Add("EMPCHILD_PERIOD", LoginSession.Period);
                    param.Add("DEPENDENT_CHILD", Child);

                    param.Add("EPF_CLASS", ddlEPFClass.SelectedValue);
                    param.Add("EPF_AC_NO", txtEPFAC.Text);
                    param.Add("ER_EPF_ACC", ddlEPFAC.SelectedValue);
                    // Stored as "T"/"F", the same values PageDataBind tests to tick the box.
                    param.Add("EPFCHECK", chkEPFAge.Checked ? "T" : "F");
                    param.Add("EPF_INITIAL", txtEPFIn.Text.Trim());
                    param.Add("EPF_NK_NO", txtNk.Text);
                    // "0" or "P" saves as "P", and anything else, including no selection
                    // (SelectedValue ""), saves as "A". PageDataBind maps "P"/"0" back to radio
                    // value "0" and "A"/"1" to "1".
                    param.Add("EPF_VOLNTRY_DESC", (rdoVEPF.SelectedValue == "0" || rdoVEPF.SelectedValue == "P") ? "P" : "A");
                    // The n2 format keeps two decimals and adds group separators in cultures that
                    // use them, e.g. 1234.5 becomes "1,234.50" under an English culture. Blank
                    // saves as the text "0.00".
                    param.Add("EPF_VOLNTRY_ER_PREC", txtEMPER.Text.Trim() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(txtEMPER.Text)) : "0.00");
                    param.Add("EPF_VOLNTRY_EE_PREC", txtEMPEE.Text.Trim() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(txtEMPEE.Text)) : "0.00");
                    // An empty date box is sent as string.Empty, not null; filled boxes are parsed
                    // with DateTime.Parse in the current culture, and a bad date throws into the
                    // catch below.
                    if (txtJoinDate.Text.Trim() != string.Empty) param.Add("UNION_JOIN", DateTime.Parse(txtJoinDate.Text.Trim()));
                    else param.Add("UNION_JOIN", string.Empty);
                    if (txtLeftDate.Text.Trim() != string.Empty) param.Add("UNION_LEFT", DateTime.Parse(txtLeftDate.Text.Trim()));
                    else param.Add("UNION_LEFT", string.Empty);
                    // Dropdown values are saved as selected, with no check against the stored row.
                    param.Add("UNION_WORKER", ddlUnionWorker.SelectedValue);

                    param.Add("SOCSO_CLASS", ddlSOCSO.SelectedValue);
                    param.Add("IS_CHG_SOCSO", ddlSOCSOEmpStatus.SelectedValue);
                    param.Add("SOCSO_AC_NO", txtSOCSO.Text);
                    param.Add("SOCSO_SSN", txtSecurityID.Text);
                    param.Add("SOCSO_SSFW", TXTSSFW.Text);
                    param.Add("ER_SOCSO_AC_NO", ddlEmployerSOCSO.SelectedValue);
                    param.Add("SOCSO_RACE_CODE", ddlRaceCode.SelectedValue);
                    param.Add("IS_SOCSO_FIRST", ddlContriSOCSO.SelectedValue); // Contribution from 1st day on the Job

                    // The EIS class is saved as selected; PageDataBind falls back to "3" when the
                    // stored value is not in the list.
                    param.Add("EIS_CLASS", ddlEisClass.SelectedValue);

                    param.Add("IS_EA_OLD", ddlIDIncomeTax.SelectedValue);
                    param.Add("IS_BNK_OLD", ddlIDBank.SelectedValue);
                    param.Add("IS_SOCSO_OLD", ddlIDSOCSO.SelectedValue);
                    param.Add("IS_ASB_OLD", ddlIDASB.SelectedValue);
                    param.Add("IS_EPF_OLD", ddlIDEPF.SelectedValue);
                    param.Add("IS_CP22A_OLD", ddlIDtabungHaji.SelectedValue);
                    param.Add("ASB_AC_NO", txtASBAccNo.Text);
                    param.Add("TABUNG_HAJI_AC_NO", txtTHAccNo.Text);
                    param.Add("ZAKAT_AC_NO", txtZakatAccNo.Text);
                    param.Add("PTPTN_AC_NO", txtPTPTNAccNo.Text);
                    param.Add("IS_EIS_OLD", ddlIDEis.SelectedValue);

                    param.Add("FOMEMA_AC_NO", txtFomenaWorker.Text.Trim());

                    param.Add("IMMIGRATION_FILE_NO", txtImmigrationFile.Text.Trim());
                    param.Add("IMMIGRATION_NATIONAL_CODE", ddlNationalCode.SelectedValue);
                    if (TXTArrivalDate.Text.Trim() != string.Empty) param.Add("IMMIGRATION_ARRIVAL_DATE", DateTime.Parse(TXTArrivalDate.Text.Trim()));
                    else param.Add("IMMIGRATION_ARRIVAL_DATE", string.Empty);

                    // Second dictionary for the work pass and levy values. FUND_LEVY takes the
                    // same ddlEPFClass value that param stores as EPF_CLASS, and EMP_NO is
                    // repeated so both dictionaries carry the employee.
                    Dictionary<string, object> paramempPayItemex = new Dictionary<string, object>();
                    paramempPayItemex.Add("FUND_LEVY", ddlEPFClass.SelectedValue);
                    paramempPayItemex.Add("EMP_NO", empID);
                    paramempPayItemex.Add("EMP_PASS_AC_NO", txtEmpPass.Text);
                    paramempPayItemex.Add("WP_TYPE", ddlHolder.SelectedValue);
                    paramempPayItemex.Add("EP_TYPE", ddlEPCat.SelectedValue);
                    paramempPayItemex.Add("RENEWAL", ddlWPRenewal.SelectedValue);
                    // Same pattern as the union dates: empty boxes become string.Empty and filled
                    // ones are parsed in the current culture.
                    if (txtFWLDate.Text.Trim() != string.Empty) paramempPayItemex.Add("FWL_TO_PR_DATE", DateTime.Parse(txtFWLDate.Text.Trim()));
                    else paramempPayItemex.Add("FWL_TO_PR_DATE", string.Empty);
                    if (txtPRApprovalDate.Text.Trim() != string.Empty) paramempPayItemex.Add("PR_APPROVE_DATE", DateTime.Parse(txtPRApprovalDate.Text.Trim()));
                    else paramempPayItemex.Add("PR_APPROVE_DATE", string.Empty);
                    if (txtIssueDate.Text.Trim() != string.Empty) paramempPayItemex.Add("NTL_DATE", DateTime.Parse(txtIssueDate.Text.Trim()));
                    else paramempPayItemex.Add("NTL_DATE", string.Empty);
                    if (txtEffectiveDate.Text.Trim() != string.Empty) paramempPayItemex.Add("EMP_PASS_ISSUE_DATE", DateTime.Parse(txtEffectiveDate.Text.Trim()));
                    else paramempPayItemex.Add("EMP_PASS_ISSUE_DATE", string.Empty);
                    // The validity is saved as trimmed text. Only btnCalcuateExpireDate_Click
                    // converts it to a number.
                    paramempPayItemex.Add("WORKPERMIT_DURATION", txtValidity.Text.Trim());
                    if (txtExpDate.Text.Trim() != string.Empty) paramempPayItemex.Add("EMP_PASS_EXPIRY", DateTime.Parse(txtExpDate.Text.Trim()));
                    else paramempPayItemex.Add("EMP_PASS_EXPIRY", string.Empty);
                    if (txtCancelDate.Text.Trim() != string.Empty) paramempPayItemex.Add("EMP_PASS_CANCEL", DateTime.Parse(txtCancelDate.Text.Trim()));
                    else paramempPayItemex.Add("EMP_PASS_CANCEL", string.Empty);

                    // The login period and cycle go only into param, not into paramempPayItemex.
                    param.Add("PERIOD", LoginSession.Period);
                    param.Add("CYCLE", LoginSession.Cycle);

                    // Both dictionaries go to StatutorySave in one call. The success message
                    // appears only if that call returns without throwing.
                    IEmployeeBAL employee = new EmployeeBALClient();
                    employee.StatutorySave(param, paramempPayItemex, AT);
                    MsgBoxPayroll(this, MessageIcon.Success, MsgBoxMessageType.Update);
                }
                catch (Exception ep)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ep.Message, false);
                }
            }
        }

        /// <summary>
        /// Has no body. Page_PreRender still runs with IsRefresh true after a cancel postback, so
        /// the form is reloaded from the database and posted edits are replaced.
        /// </summary>
        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Loads the selected employee's data right away. Page_PreRender then binds again because
        /// IsRefresh stays true, so the form is bound twice in this request.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            IsRefresh = true;
            PageDataBind();
        }

        #region Methods
        /// <summary>
        /// Blank or whitespace input gives 0; anything else goes through Convert.ToInt16, so only
        /// -32768 to 32767 is accepted. For example, "40000" throws OverflowException and "2.5"
        /// throws FormatException.
        /// </summary>
        protected int ToInt(String amount)
        {
            return amount.Trim() == string.Empty ? 0 : Convert.ToInt16(amount);
        }
        /// <summary>
        /// Runs on each Page_PreRender. It refetches all statutory account rows in one call, splits
        /// them by trimmed TRANSTYPE into the EPF, income tax and SOCSO employer account lists,
        /// adds a blank first item to each and disables all three, so they only show what
        /// PageDataBind selects. The immigration and pass code lists load only on the first
        /// request.
        /// </summary>
        protected void ddl_DataBind()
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

            //Load EPF A/C No
            AccessTokenDB AT = GetAccessTokenDB();
            IStatutoryBAL code = new StatutoryBALClient();
            Dictionary<string, object> param = new Dictionary<string, object>();
            List<StatutoryEntity_for_ddl> ddlDataSourceAll = new List<StatutoryEntity_for_ddl>();

            // A single call with an empty parameter dictionary returns the rows for all three
            // account lists. The FindAll filters below then keep only exact matches after
            // trimming.
            ddlDataSourceAll = code.Statutory_Select_for_ddl_ALL(AT, param);

            ddlEPFAC.DataSource = ddlDataSourceAll.FindAll(delegate(StatutoryEntity_for_ddl x) { return x.TRANSTYPE.Trim() == "CFUND_NO"; });
            ddlEPFAC.DataBind();

            ddlIncomeTaxNo.DataSource = ddlDataSourceAll.FindAll(delegate(StatutoryEntity_for_ddl x) { return x.TRANSTYPE.Trim() == "FORM_E"; });
            ddlIncomeTaxNo.DataBind();

            ddlEmployerSOCSO.DataSource = ddlDataSourceAll.FindAll(delegate(StatutoryEntity_for_ddl x) { return x.TRANSTYPE.Trim() == "CSOCSO_NO"; });
            ddlEmployerSOCSO.DataBind();

            // The blank item is inserted after DataBind; inserting it before would let DataBind
            // replace it.
            ddlEPFAC.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
            ddlIncomeTaxNo.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
            ddlEmployerSOCSO.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));

            // The lists are disabled each time they are refilled, so the employer account shown
            // always comes from the stored employee row.
            ddlEPFAC.Enabled = false;
            ddlIncomeTaxNo.Enabled = false;
            ddlEmployerSOCSO.Enabled = false;

            // Code lists are loaded only on the first request and are not reloaded on postbacks.
            if (!IsPostBack)
            {
                // The same Code instance is reused, with only Category.Code changed before each
                // load; IsActive stays 1 for all three loads.
                Code c = new Code();
                c.IsActive = 1;

                c.Category.Code = "INC";
                LoadCodeAndBindDropDown(c, ddlNationalCode);

                c.Category.Code = "EPC";
                LoadCodeAndBindDropDown(c, ddlEPCat);

                c.Category.Code = "HOL";
                LoadCodeAndBindDropDown(c, ddlHolder);
            }
        }

        /// <summary>
        /// Loads one code category and binds it to ddl. The first column of the returned table is
        /// taken as the code and the second as the description, by position. A computed DESC_CODE
        /// column is added, so code "X1" with description "ABC" shows as "ABC [X1]", and rows are
        /// sorted by description. A blank item always ends up at index 0, even when the category
        /// has no rows.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            ICodeBAL codeBAL = new CodeBALClient();

            DataTable dt;
            AccessToken at = new AccessToken();
            at = GetAccessToken();
            // Only the first table of the returned DataSet is used.
            dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, at).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn newDescCode = dt.Columns.Add("DESC_CODE");
                // In a DataColumn expression, + between strings concatenates, so DESC_CODE is
                // computed per row from the two columns rather than stored.
                newDescCode.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // Binding a DataTable binds its DefaultView, so this sort decides the item order
                // in the list.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dt;
                ddl.DataBind();
            }

            ddl.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
        }

        /// <summary>
        /// Fills every control from the employee row returned by GetEmpByEmpNo and records in
        /// hfIsUpdate whether the row existed. It then sets the eligible-children label for the
        /// login year and period, which happens even when no employee or row is found.
        /// </summary>
        protected void PageDataBind()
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
            hdnEMP_NO.Value = empID;

            //init: emphdr=======================
            AccessTokenDB AT = GetAccessTokenDB();
            IEmployeeBAL employee = new EmployeeBALClient();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMP_NO", empID);

            using (DataSet ds = employee.GetEmpByEmpNo(param, AT))
            {
                // When there is no row, only the EPF class, marital status and hfIsUpdate are
                // reset; every other control keeps the value it already holds.
                if (ds.Tables["Employee"].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables["Employee"].Rows[0];

                    //EPF.............     
                    txtEPFAC.Text = dr["FUND_AC_NO"].ToString().Trim();
                    if (dr["EPFCHECK"].ToString() == "T") { chkEPFAge.Checked = true; }
                    else { chkEPFAge.Checked = false; }
                    // Direct SelectedValue assignments like this need the stored value to be
                    // present in the list's items, unlike the FindByValue-guarded assignments
                    // further down, which fall back to a default.
                    ddlIncometaxS.SelectedValue = dr["PCB_TYPE"].ToString().Trim();
                    txtNonResTaxPeriod.Text = dr["NREP_ENDPERIOD"].ToString().Trim();
                    txtExpertPeriod.Text = dr["REF_ENDRERIOD"].ToString().Trim();
                    ddlDisabledIndividual.SelectedValue = dr["DISABLE_INDVIDUAL"].ToString().Trim();
                    ddlDisabledSpouse.SelectedValue = dr["DISABLE_SPOUSE"].ToString().Trim();
                    // Employer accounts are matched by display text in the form "number
                    // (company)": ER_INCO_NO "E1" with COMPANYCODE "C01" looks for the item "E1
                    // (C01)". If no item matches, IndexOf returns -1 and the selection is cleared.
                    ddlIncomeTaxNo.SelectedIndex = ddlIncomeTaxNo.Items.IndexOf(ddlIncomeTaxNo.Items.FindByText(dr["ER_INCO_NO"].ToString().Trim() + " (" + dr["COMPANYCODE"].ToString().Trim() + ")"));
                    // A blank stored tax status selects "1", the same default used when no row
                    // exists.
                    if (dr["TAX_STATUS"].ToString().Trim() != "")
                    {
                        ddlMaritalStatus.SelectedValue = dr["TAX_STATUS"].ToString().Trim();
                    }
                    else
                    {
                        ddlMaritalStatus.SelectedValue = "1";
                    }
                    txtIncomeTaxNo.Text = dr["INCOME_TAX_AC_NO"].ToString().Trim();
                    txtIncomeTaxBranch.Text = dr["INCOME_TAX_BRCH"].ToString().Trim();
                    // Each of these three falls back to "2" when the stored value is not one of
                    // the list's items, so an unknown value does not fail the bind.
                    ddlEmployeeStatus.SelectedValue = (ddlEmployeeStatus.Items.FindByValue(dr["EMPLOYEE_STATUS"].ToString().Trim()) != null) ? dr["EMPLOYEE_STATUS"].ToString().Trim() : "2";
                    ddlCTaxEmployer.SelectedValue = (ddlCTaxEmployer.Items.FindByValue(dr["IS_CP8D_TAX_ER"].ToString().Trim()) != null) ? dr["IS_CP8D_TAX_ER"].ToString().Trim() : "2";
                    ddlExcludeFormE.SelectedValue = (ddlExcludeFormE.Items.FindByValue(dr["EXCLUDE_FORM_E"].ToString().Trim()) != null) ? dr["EXCLUDE_FORM_E"].ToString().Trim() : "2";

                    // The stored child-count columns are shown as text; Master_Save_Click turns
                    // them back into numbers with ToInt.
                    txta1.Text = dr["AGE_UNDER_1"].ToString().Trim();
                    txta2.Text = dr["AGE_UNDER_2"].ToString().Trim();
                    txtb1.Text = dr["AGE_OVER_1"].ToString().Trim();
                    txtb2.Text = dr["AGE_OVER_2"].ToString().Trim();
                    txtc1.Text = dr["AGE_STD_1"].ToString().Trim();
                    txtc2.Text = dr["AGE_STD_2"].ToString().Trim();
                    txtd1.Text = dr["DISABLE_1"].ToString().Trim();
                    txtd2.Text = dr["DISABLE_2"].ToString().Trim();
                    txte1.Text = dr["DISABLE_STD_1"].ToString().Trim();
                    txte2.Text = dr["DISABLE_STD_2"].ToString().Trim();

                    // A blank class selects "CLASS1", which ddlEPFClass_DataBind adds in both of
                    // its item sets; a stored class such as "CUSTOM1" exists only in the set for
                    // login months from the cutoff on.
                    ddlEPFClass.SelectedValue = string.IsNullOrEmpty(dr["EPF_CLASS"].ToString().Trim()) ? "CLASS1" : dr["EPF_CLASS"].ToString().Trim();
                    // Overwrites the FUND_AC_NO value written to txtEPFAC above, so the box
                    // finally shows EPF_AC_NO.
                    txtEPFAC.Text = dr["EPF_AC_NO"].ToString().Trim();
                    ddlEPFAC.SelectedIndex = ddlEPFAC.Items.IndexOf(ddlEPFAC.Items.FindByText(dr["ER_EPF_ACC"].ToString().Trim() + " (" + dr["COMPANYCODE"].ToString().Trim() + ")"));
                    chkEPFAge.Checked = dr["EPFCHECK"].ToString().Trim() == "T" ? true : false;
                    txtEPFIn.Text = dr["EPF_INITIAL"].ToString().Trim();
                    txtNk.Text = dr["EPF_NK_NO"].ToString().Trim();
                    // Selection is cleared first, so a stored value other than "P", "0", "A" or
                    // "1" leaves no radio selected; saving from that state stores "A".
                    rdoVEPF.ClearSelection();
                    string empFundSelected = dr["EPF_VOLNTRY_DESC"].ToString().Trim();
                    if (empFundSelected == "P" || empFundSelected == "0") rdoVEPF.SelectedValue = "0";
                    if (empFundSelected == "A" || empFundSelected == "1") rdoVEPF.SelectedValue = "1";
                    txtEMPER.Text = dr["EPF_VOLNTRY_ER_PREC"].ToString().Trim() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EPF_VOLNTRY_ER_PREC"].ToString().Trim())) : "";
                    txtEMPEE.Text = dr["EPF_VOLNTRY_EE_PREC"].ToString().Trim() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EPF_VOLNTRY_EE_PREC"].ToString().Trim())) : "";
                    // A union date whose year is 1900 or earlier is shown as an empty box, and so
                    // is a blank one. The text is parsed with Convert.ToDateTime only for this
                    // year test.
                    if (dr["UNION_JOIN"].ToString().Trim() != string.Empty)
                    {
                        if (Convert.ToDateTime(dr["UNION_JOIN"].ToString().Trim()).Year > 1900)
                            txtJoinDate.Text = dr["UNION_JOIN"].ToString().Trim();
                        else
                            txtJoinDate.Text = "";
                    }
                    else
                    {
                        txtJoinDate.Text = "";
                    }
                    if (dr["UNION_LEFT"].ToString().Trim() != string.Empty)
                    {
                        if (Convert.ToDateTime(dr["UNION_LEFT"].ToString().Trim()).Year > 1900)
                            txtLeftDate.Text = dr["UNION_LEFT"].ToString().Trim();
                        else
                            txtLeftDate.Text = "";
                    }
                    else
                    {
                        txtLeftDate.Text = "";
                    }
                    // Union, SOCSO, race and "old ID" values are selected directly from the row,
                    // so each stored value must be one of the list's items.
                    ddlUnionWorker.SelectedValue = dr["UNION_WORKER"].ToString().Trim();
                    ddlSOCSO.SelectedValue = dr["SOCSO_CLASS"].ToString().Trim();
                    ddlSOCSOEmpStatus.SelectedValue = dr["IS_CHG_SOCSO"].ToString().Trim();
                    txtSOCSO.Text = dr["SOCSO_AC_NO"].ToString().Trim();
                    txtSecurityID.Text = dr["SOCSO_SSN"].ToString().Trim();
                    TXTSSFW.Text = dr["SOCSO_SSFW"].ToString().Trim();
                    ddlEmployerSOCSO.SelectedIndex = ddlEmployerSOCSO.Items.IndexOf(ddlEmployerSOCSO.Items.FindByText(dr["ER_SOCSO_AC_NO"].ToString().Trim() + " (" + dr["COMPANYCODE"].ToString().Trim() + ")"));
                    ddlRaceCode.SelectedValue = dr["SOCSO_RACE_CODE"].ToString().Trim();
                    ddlContriSOCSO.SelectedValue = dr["IS_SOCSO_FIRST"].ToString().Trim(); // Contribution from 1st day on the Job

                    ddlIDIncomeTax.SelectedValue = dr["IS_EA_OLD"].ToString().Trim();
                    ddlIDBank.SelectedValue = dr["IS_BNK_OLD"].ToString().Trim();
                    ddlIDSOCSO.SelectedValue = dr["IS_SOCSO_OLD"].ToString().Trim();
                    ddlIDASB.SelectedValue = dr["IS_ASB_OLD"].ToString().Trim();
                    ddlIDEPF.SelectedValue = dr["IS_EPF_OLD"].ToString().Trim();
                    ddlIDtabungHaji.SelectedValue = dr["IS_CP22A_OLD"].ToString().Trim();
                    txtASBAccNo.Text = dr["ASB_AC_NO"].ToString().Trim();
                    txtTHAccNo.Text = dr["TABUNG_HAJI_AC_NO"].ToString().Trim();
                    txtZakatAccNo.Text = dr["ZAKAT_AC_NO"].ToString().Trim();
                    txtPTPTNAccNo.Text = dr["PTPTN_AC_NO"].ToString().Trim();

                    txtFomenaWorker.Text = dr["FOMEMA_AC_NO"].ToString().Trim();

                    txtImmigrationFile.Text = dr["IMMIGRATION_FILE_NO"].ToString().Trim();
                    ddlNationalCode.SelectedValue = dr["IMMIGRATION_NATIONAL_CODE"].ToString().Trim();
                    // The arrival date and the pass dates below are shown as the row's text,
                    // without the year test applied to the union dates.
                    TXTArrivalDate.Text = dr["IMMIGRATION_ARRIVAL_DATE"].ToString().Trim();

                    txtEmpPass.Text = dr["EMP_PASS_AC_NO"].ToString().Trim();
                    ddlHolder.SelectedValue = dr["WP_TYPE"].ToString().Trim();
                    ddlEPCat.SelectedValue = dr["EP_TYPE"].ToString().Trim();
                    ddlWPRenewal.SelectedValue = dr["RENEWAL"].ToString().Trim();
                    txtFWLDate.Text = dr["FWL_TO_PR_DATE"].ToString().Trim();
                    txtPRApprovalDate.Text = dr["PR_APPROVE_DATE"].ToString().Trim();
                    txtIssueDate.Text = dr["NTL_DATE"].ToString().Trim();
                    txtEffectiveDate.Text = dr["EMP_PASS_ISSUE_DATE"].ToString().Trim();
                    txtValidity.Text = dr["WORKPERMIT_DURATION"].ToString().Trim();
                    txtExpDate.Text = dr["EMP_PASS_EXPIRY"].ToString().Trim();
                    txtCancelDate.Text = dr["EMP_PASS_CANCEL"].ToString().Trim();
                    // An EIS class that is not in the list falls back to "3".
                    string empEIS = dr["EIS_CLASS"].ToString().Trim();
                    ddlEisClass.SelectedValue = (ddlEisClass.Items.FindByValue(empEIS) != null) ? empEIS : "3";

                    ddlIDEis.SelectedValue = dr["IS_EIS_OLD"].ToString().Trim();

                    // Tells the next save that the employee already has a row, through the
                    // IS_UPDATE parameter.
                    hfIsUpdate.Value = "T";

                }
                else
                {
                    ddlEPFClass.SelectedValue = "CLASS1";
                    ddlMaritalStatus.SelectedValue = "1";
                    hfIsUpdate.Value = "F";
                }//end ds.Tables[0].Rows.Count

            }//end ds
            //init emphdr========================

            //Eligible Child            
            PayrollRunAdapter pr = new PayrollRunAdapter();            
            // The same lookup Master_Save_Click uses, with "ccAll" and the login year and period;
            // empID may be empty here when no employee is selected.
            pr.OpenDB();
            Dictionary<string, object> inputParam = new Dictionary<string, object>();
            inputParam.Add("EMP_NO", empID);
            inputParam.Add("LoginYear", LoginSession.Year);
			inputParam.Add("LoginPeriod", LoginSession.Period);
            Decimal Child = pr.GetEmployeeEligibleChildren(inputParam, "ccAll");
            pr.CloseDB();

            // For a computed total of 1.5 the label reads the prefix followed by "1.5".
            this.lblDependentChild.Text = childrenEligible + Child.ToString();
        }

        /// <summary>
        /// Registers a startup script that sets the hidden BP_bIsDirty field to 'false' and sets
        /// isClean to false, but only if that field exists in the page. Because the script is
        /// registered under the fixed key "setdirtyoff", it is emitted once per response even if
        /// this method is called again.
        /// </summary>
        public void SetDirtyOff()
        {
            string script = "";
            script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script += "if (dty != null) { dty.value='false';isClean=false; }\r\n";

            System.Web.UI.ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", script, true);
        }

        #endregion

        #region EmpChildAges - Webmethod

        /// <summary>
        /// Returns one line per employee held in the session list, in the form "EMP_NO - EMP_NAME -
        /// SRNO" followed by Environment.NewLine, so the result ends with a line break. An empty
        /// session list returns "", and only when the session key is missing does it call
        /// N_EMS.GetEmployeeForAutoComplete.
        /// </summary>
        [System.Web.Services.WebMethod(), System.Web.Script.Services.ScriptMethod()]
        public static string GetEmployeeSearchID()
        {
            string strColName = string.Empty;
            string i = string.Empty;

            if (System.Web.HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> TestData = (List<EmployeeAutoComplete>)System.Web.HttpContext.Current.Session["employeedata_session"];

                for (int x = 0; x < TestData.Count; x++)
                {
                    strColName = ConvertUtil.ConvertObjToStr(TestData[x].EMP_NO + " - " + TestData[x].EMP_NAME + " - " + TestData[x].SRNO);
                    i = i + strColName + Environment.NewLine ;
                }

                return i;
            }
            else return N_EMS.GetEmployeeForAutoComplete();
        }

        /// <summary>
        /// Returns false, after disabling the master controls and showing a warning, only when the
        /// session user is restricted ("Y") and the selected employee is the user's own profile
        /// employee. Otherwise, including for users who are not restricted, it returns true and the
        /// save proceeds.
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

                // The comparison ignores case and surrounding spaces, so " e001" and "E001" count
                // as the same employee.
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    //Modify Record Deny
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.", false);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the first day of the login month from LoginSession.Year and Month, which throws
        /// if either is not an integer. From the changedDate month on, the list gets NONE plus
        /// eleven classes, including the CUSTOM ones; before it, NONE plus five. Items are inserted
        /// at fixed positions 0, 1, 2 and so on in that order.
        /// </summary>
        private void ddlEPFClass_DataBind()
        {
            DateTime curYM = new DateTime(Int32.Parse(LoginSession.Year), Int32.Parse(LoginSession.Month), 1);
            DateTime changedDate = new DateTime(2016, 3, 1);//MAR2016

            ddlEPFClass.Items.Insert(0, new ListItem("NONE - NO EPF CONTRIBUTION", "NONE"));
            if (curYM >= changedDate)
            {
                ddlEPFClass.Items.Insert(1, new ListItem("CLASS1 - GOVERNMENT STANDARD", "CLASS1"));
                ddlEPFClass.Items.Insert(2, new ListItem("CUSTOM1 - EPF CUSTOM1 [PR HOLDER]", "CUSTOM1"));
                ddlEPFClass.Items.Insert(3, new ListItem("CUSTOM2 - EPF CUSTOM2", "CUSTOM2"));
                ddlEPFClass.Items.Insert(4, new ListItem("CUSTOM3 - EPF CUSTOM3", "CUSTOM3"));
                ddlEPFClass.Items.Insert(5, new ListItem("CUSTOM4 - EPF CUSTOM4 [NON-MALAYSIAN]", "CUSTOM4"));
                ddlEPFClass.Items.Insert(6, new ListItem("CLASS2 - FIXED RATE [ER=12%, EE=11%]", "CLASS2"));
                ddlEPFClass.Items.Insert(7, new ListItem("CLASS3 - FOREIGNER ABOVE 60 [ER=$5, EE=5.5%]", "CLASS3"));
                ddlEPFClass.Items.Insert(8, new ListItem("CLASS4 - FOREIGNER BELOW 60 [ER=$5, EE=11%]", "CLASS4"));
                ddlEPFClass.Items.Insert(9, new ListItem("CLASS5 - FIXED RATE [ER=6.0%, EE=5.5%]", "CLASS5"));
                ddlEPFClass.Items.Insert(10, new ListItem("CLASS6 - FIXED RATE [ER=6.5%, EE=5.5%]", "CLASS6"));
                ddlEPFClass.Items.Insert(11, new ListItem("CLASS7 - FIXED RATE [ER=13%, EE=11%]", "CLASS7"));
            }
            else
            {
                ddlEPFClass.Items.Insert(1, new ListItem("CLASS1 - GOVERNMENT STANDARD", "CLASS1"));
                ddlEPFClass.Items.Insert(2, new ListItem("CLASS2 - FIXED RATE [ER 12%, EE 11%]", "CLASS2"));
                ddlEPFClass.Items.Insert(3, new ListItem("CLASS3 - FOREIGNER ABOVE 55YO [ER RM5, EE 5.5%]", "CLASS3"));
                ddlEPFClass.Items.Insert(4, new ListItem("CLASS4 - FOREIGNER BELOW 55YO [ER RM5, EE 11%]", "CLASS4"));
                ddlEPFClass.Items.Insert(5, new ListItem("CLASS5 - FIXED RATE [ER 6%, EE 5.5%]", "CLASS5"));
            }
        }

        /// <summary>
        /// Read-only lookup: builds the access token from session values, as the other web methods
        /// do, and returns GetEmpChildByEmpNo's string unchanged. It does not go through
        /// IsOwnRecordDenied.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string gv_DataBind(Dictionary<string, object> param)
        {
            AccessTokenDB AT = new AccessTokenDB();
            AT.SqlServer = EPayrollSession.SqlServerName;
            AT.CompanyKey = LoginSession.Company;
            AT.User = EPayrollSession.Empno;
            AT.IsEncrypt = EPayrollSession.IsEncrypt;

            AT.LoginCountry = EPayrollSession.Country;
            AT.LoginProfile = EPayrollSession.sCompanyProfileCode;
            AT.DefaultCompany = EPayrollSession.sCompanyCode;

            IEmployeeBAL code = new EmployeeBALClient();

            return code.GetEmpChildByEmpNo(param, AT);
        }

        /// <summary>
        /// Same token setup as gv_DataBind; the caller's param goes to GetEmpChildByEmpNoPeriod
        /// unchanged and its string is returned as is.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string GetEmpChild(Dictionary<string, object> param)
        {
            AccessTokenDB AT = new AccessTokenDB();
            AT.SqlServer = EPayrollSession.SqlServerName;
            AT.CompanyKey = LoginSession.Company;
            AT.User = EPayrollSession.Empno;
            AT.IsEncrypt = EPayrollSession.IsEncrypt;

            AT.LoginCountry = EPayrollSession.Country;
            AT.LoginProfile = EPayrollSession.sCompanyProfileCode;
            AT.DefaultCompany = EPayrollSession.sCompanyCode;
            
            IEmployeeBAL code = new EmployeeBALClient();


            return code.GetEmpChildByEmpNoPeriod(param, AT);
        }

        /// <summary>
        /// Checks access first, then reads the ten ChildA100 to ChildE50 counts, computes the
        /// eligible total for the login year, saves, and returns the label text for the new total.
        /// A missing count key throws KeyNotFoundException, a null value throws on ToString, and an
        /// empty value counts as zero.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string SaveEmpChild(Dictionary<string, object> param)
        {
            if (IsOwnRecordDenied(param)) throw new InvalidOperationException("Modify Record is denied by access control.");
            Dictionary<string, object> paramYear = new Dictionary<string, object>();
            paramYear.Add("LoginYear", LoginSession.Year);
            // decimal.Parse uses the current culture, so counts sent with another decimal
            // separator fail to parse.
            decimal A100 = !string.IsNullOrEmpty(param["ChildA100"].ToString()) ? decimal.Parse((param["ChildA100"].ToString())) : decimal.Zero;
            decimal A50 = !string.IsNullOrEmpty(param["ChildA50"].ToString()) ? decimal.Parse((param["ChildA50"].ToString())) : decimal.Zero;
            decimal B100 = !string.IsNullOrEmpty(param["ChildB100"].ToString()) ? decimal.Parse((param["ChildB100"].ToString())) : decimal.Zero;
            decimal B50 = !string.IsNullOrEmpty(param["ChildB50"].ToString()) ? decimal.Parse((param["ChildB50"].ToString())) : decimal.Zero;
            decimal C100 = !string.IsNullOrEmpty(param["ChildC100"].ToString()) ? decimal.Parse((param["ChildC100"].ToString())) : decimal.Zero;
            decimal C50 = !string.IsNullOrEmpty(param["ChildC50"].ToString()) ? decimal.Parse((param["ChildC50"].ToString())) : decimal.Zero;
            decimal D100 = !string.IsNullOrEmpty(param["ChildD100"].ToString()) ? decimal.Parse((param["ChildD100"].ToString())) : decimal.Zero;
            decimal D50 = !string.IsNullOrEmpty(param["ChildD50"].ToString()) ? decimal.Parse((param["ChildD50"].ToString())) : decimal.Zero;
            decimal E100 = !string.IsNullOrEmpty(param["ChildE100"].ToString()) ? decimal.Parse((param["ChildE100"].ToString())) : decimal.Zero;
            decimal E50 = !string.IsNullOrEmpty(param["ChildE50"].ToString()) ? decimal.Parse((param["ChildE50"].ToString())) : decimal.Zero;

            PayrollRunAdapter pr = new PayrollRunAdapter();
            pr.OpenDB();
            // The total comes from CalculateEligibleChildren with only the login year in
            // paramYear; this method does not compute it itself.
            decimal Total = pr.CalculateEligibleChildren(paramYear, A100, A50, B100, B50, C100, C50, D100, D50, E100, E50);
            pr.CloseDB();

            AccessTokenDB AT = new AccessTokenDB();
            AT.SqlServer = EPayrollSession.SqlServerName;
            AT.CompanyKey = LoginSession.Company;
            AT.User = EPayrollSession.Empno;
            AT.IsEncrypt = EPayrollSession.IsEncrypt;

            AT.LoginCountry = EPayrollSession.Country;
            AT.LoginProfile = EPayrollSession.sCompanyProfileCode;
            AT.DefaultCompany = EPayrollSession.sCompanyCode;

            // The caller's dictionary is extended before the save. If the client already sent
            // TotalEligible, YEAR or PERIOD, Add throws ArgumentException and nothing is saved.
            param.Add("TotalEligible", Total);
            param.Add("YEAR", LoginSession.Year);
            param.Add("PERIOD", LoginSession.Period);
            IEmployeeBAL code = new EmployeeBALClient();
            code.SaveEmpChild(param, AT);
            return childrenEligible + Total.ToString();
        }

        /// <summary>
        /// Same flow as SaveEmpChild, except the year for the calculation comes from the request:
        /// the first four characters of param["PERIOD"], so a YYYYMM period gives YYYY, and a
        /// PERIOD shorter than four characters throws. Unlike SaveEmpChild it adds only
        /// TotalEligible, leaving YEAR and PERIOD to the client.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string UpdateEmpChild(Dictionary<string, object> param)
        {
            if (IsOwnRecordDenied(param)) throw new InvalidOperationException("Modify Record is denied by access control.");
            Dictionary<string, object> paramYear = new Dictionary<string, object>();
            paramYear.Add("LoginYear", param["PERIOD"].ToString().Substring(0, 4));
            decimal A100 = !string.IsNullOrEmpty(param["ChildA100"].ToString()) ? decimal.Parse((param["ChildA100"].ToString())) : decimal.Zero;
            decimal A50 = !string.IsNullOrEmpty(param["ChildA50"].ToString()) ? decimal.Parse((param["ChildA50"].ToString())) : decimal.Zero;
            decimal B100 = !string.IsNullOrEmpty(param["ChildB100"].ToString()) ? decimal.Parse((param["ChildB100"].ToString())) : decimal.Zero;
            decimal B50 = !string.IsNullOrEmpty(param["ChildB50"].ToString()) ? decimal.Parse((param["ChildB50"].ToString())) : decimal.Zero;
            decimal C100 = !string.IsNullOrEmpty(param["ChildC100"].ToString()) ? decimal.Parse((param["ChildC100"].ToString())) : decimal.Zero;
            decimal C50 = !string.IsNullOrEmpty(param["ChildC50"].ToString()) ? decimal.Parse((param["ChildC50"].ToString())) : decimal.Zero;
            decimal D100 = !string.IsNullOrEmpty(param["ChildD100"].ToString()) ? decimal.Parse((param["ChildD100"].ToString())) : decimal.Zero;
            decimal D50 = !string.IsNullOrEmpty(param["ChildD50"].ToString()) ? decimal.Parse((param["ChildD50"].ToString())) : decimal.Zero;
            decimal E100 = !string.IsNullOrEmpty(param["ChildE100"].ToString()) ? decimal.Parse((param["ChildE100"].ToString())) : decimal.Zero;
            decimal E50 = !string.IsNullOrEmpty(param["ChildE50"].ToString()) ? decimal.Parse((param["ChildE50"].ToString())) : decimal.Zero;

            PayrollRunAdapter pr = new PayrollRunAdapter();
            pr.OpenDB();
            decimal Total = pr.CalculateEligibleChildren(paramYear, A100, A50, B100, B50, C100, C50, D100, D50, E100, E50);
            pr.CloseDB();

            AccessTokenDB AT = new AccessTokenDB();
            AT.SqlServer = EPayrollSession.SqlServerName;
            AT.CompanyKey = LoginSession.Company;
            AT.User = EPayrollSession.Empno;
            AT.IsEncrypt = EPayrollSession.IsEncrypt;

            AT.LoginCountry = EPayrollSession.Country;
            AT.LoginProfile = EPayrollSession.sCompanyProfileCode;
            AT.DefaultCompany = EPayrollSession.sCompanyCode;

            param.Add("TotalEligible", Total);
            IEmployeeBAL code = new EmployeeBALClient();
            code.UpdateEmpChild(param, AT);
            return childrenEligible + Total.ToString();
        }

        /// <summary>
        /// Deletes the child record, then recomputes the eligible total from the remaining records
        /// for the login year and period and writes it to the employee's pay item. The recount must
        /// follow the delete so the removed child is excluded. param must contain EMP_NO, and it
        /// must not already contain TotalEligible.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string DeleteEmpChild(Dictionary<string, object> param)
        {
            if (IsOwnRecordDenied(param)) throw new InvalidOperationException("Modify Record is denied by access control.");
            AccessTokenDB AT = new AccessTokenDB();
            AT.SqlServer = EPayrollSession.SqlServerName;
            AT.CompanyKey = LoginSession.Company;
            AT.User = EPayrollSession.Empno;
            AT.IsEncrypt = EPayrollSession.IsEncrypt;

            AT.LoginCountry = EPayrollSession.Country;
            AT.LoginProfile = EPayrollSession.sCompanyProfileCode;
            AT.DefaultCompany = EPayrollSession.sCompanyCode;
            IEmployeeBAL code = new EmployeeBALClient();
            code.DeleteEmpChild(param, AT);

            //Refresh Total Eligible...
            PayrollRunAdapter pr = new PayrollRunAdapter();
            pr.OpenDB();
            Dictionary<string, object> inputParam = new Dictionary<string, object>();
            inputParam.Add("EMP_NO", param["EMP_NO"].ToString());
            inputParam.Add("LoginYear", LoginSession.Year);
            inputParam.Add("LoginPeriod", LoginSession.Period);
            Decimal Child = pr.GetEmployeeEligibleChildren(inputParam, "ccAll");
            pr.CloseDB();
            // The recounted total is added to the same dictionary used for the delete and passed
            // to UpdateDepChildToEmpPayItem.
            param.Add("TotalEligible", Child);
            code.UpdateDepChildToEmpPayItem(param, AT);

            return childrenEligible + Child.ToString();
        }

        /// <summary>
        /// Static counterpart of RestrictedUser for the web methods, which have no master page: it
        /// compares the request's EMP_NO, not the master's selection. It returns true only when all
        /// of these hold: the user is restricted ("Y"), param and EMP_NO are non-null, and EMP_NO
        /// matches ProfileEmpNo ignoring case and surrounding spaces. A request without EMP_NO is
        /// therefore not denied.
        /// </summary>
        private static bool IsOwnRecordDenied(Dictionary<string, object> param)
        {
            object emp;
            return EPayrollSession.sIsResUser == "Y" && param != null
                && param.TryGetValue("EMP_NO", out emp) && emp != null
                && EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == emp.ToString().Trim().ToUpper();
        }

        #endregion
        #region Properties

        /// <summary>
        /// Casts Page.Master to N_PAYITEM on each access, so this page must run under that master
        /// type or the cast throws InvalidCastException.
        /// </summary>
        public N_PAYITEM Master
        {
            get { return (N_PAYITEM)Page.Master; }
        }
        #endregion
    }
}
