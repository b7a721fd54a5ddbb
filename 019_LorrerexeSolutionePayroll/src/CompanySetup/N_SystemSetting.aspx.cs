/*
 * Loads, shows and saves per-profile payroll system settings, and locks or unlocks earlier payroll
 * months to match the auto-lock option. Page_Load reads two setup parameters and, on the first
 * request, fills the dropdowns and loads a profile. On every request it then shows or hides
 * control groups by the session country and Customize_Company value. GetOneProfile calls Clear to
 * put defaults in place and then copies a stored SystemSetting into the controls;
 * ObjectSystemSetting does the reverse for btnSave_Click, which inserts or updates depending on
 * whether btnNew.CommandArgument is "AddNew". The chosen profile code travels between requests in
 * Session["profileCode"], and Page_PreRender applies the user's add, edit and delete rights to the
 * buttons after every handler has run.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CompanyCountryService;
using Lorrerex.eSolution.ePayroll.PayPara1Service;
using Lorrerex.eSolution.ePayroll.ReportService;


namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class N_SystemSetting : EPayrollBasePage
    {
        /// <summary>
        /// Profile code that GetOneProfile loads and reselects. It is not kept between requests:
        /// each request rebuilds it from the dropdown, and the save, cancel and delete handlers
        /// reset it before they reload.
        /// </summary>
        private string sProfileCode = string.Empty;
        /// <summary>
        /// Value of the "variable_service_point" setup parameter, read on every request. When it is
        /// "1", the variable service code controls are shown, and GetOneProfile and btnSave_Click
        /// read or write that setup row.
        /// </summary>
        private string VariableServicePoint = string.Empty;
        /// <summary>
        /// Value of the "emsapproval" setup parameter. When it is not empty it takes precedence
        /// over the EmsApproval app setting in deciding whether trEmsApproval can be shown.
        /// </summary>
        private string sEMSApproval = "";
        /// <summary>
        /// Service client, created anew on each DropdownListDataBind call.
        /// </summary>
        private CodeBALClient codeBAL = null;
        /// <summary>
        /// Token passed to every service call. It is fetched again in each Page_Load, and
        /// GetOneProfile and ObjectSystemSetting copy the session Customize_Company into it before
        /// service calls.
        /// </summary>
        private AccessToken accesstoken = null;
        /// <summary>
        /// Database token, fetched only for the Indonesian customization that checks whether the
        /// extra report columns exist.
        /// </summary>
        private AccessTokenDB accesstokenDB = null;


        /// <summary>
        /// Runs on every request: session check, setup parameters, first-load binding,
        /// country-based visibility, then the first-load profile read. Event handlers run after
        /// this, so the visibility set here is what they start from.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor anchor = (HtmlAnchor)Master.FindControl("node_4001030_400010");
            anchor.Attributes.Add("class", "pressed");
            // Response.Redirect with a single argument ends the response, so nothing below runs
            // unless both tokens are in session.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            accesstoken = this.GetAccessToken();
            // Load System Set0
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter ba = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            // These parameters are re-read on postbacks too, because the fields holding them are
            // rebuilt with each request and both SingaporePayrollControl and GetOneProfile depend
            // on them.
            VariableServicePoint = ba.LoadSetupParam("variable_service_point", "ePayroll");
            sEMSApproval = ba.LoadSetupParam("emsapproval", "ePayroll");

            // Dropdown items bound here survive postbacks through view state, so binding happens
            // only once. The starting profile is chosen in this order: the session value, then
            // "DEFAULT" if the list has it, then whatever item the dropdown selected after
            // binding.
            if (!IsPostBack)
            {
                DropDownDataBinding();
                ProfileCodeDataBind();
                if (Session["profileCode"] != null)
                {
                    sProfileCode = Session["profileCode"].ToString().Trim();
                }
                else
                {
                    // if exist DEFAULT in ddl, default to DEFAULT
                    if (this.ddlProfileCode.Items.FindByValue("DEFAULT") != null)
                    {
                        sProfileCode = "DEFAULT";
                    }
                    else
                    {
                        sProfileCode = ddlProfileCode.SelectedValue.Trim();
                    }
                }
               
              
            }
            if (EPayrollSession.sMultiCurrency.ToUpper().Trim() == "MULTI" || EPayrollSession.IsCurrencyPO == "1")
            {
                this.lblLocalCurrency.Visible = true;
                this.ddlLocalCurrency.Visible = true;
            }
            else
            {
                this.lblLocalCurrency.Visible = false;
                this.ddlLocalCurrency.Visible = false;
            }
            if (EPayrollSession.Customize_Company != "CHEERS")
            {
                this.fieldCheers.Visible = false;
            }
            // Toggle New button, add new profile code textbox or keep existing dropdown list
            ToggleProfileCode(false);

            // Set Diffault Session
            sProfileCode = ddlProfileCode.SelectedValue.Trim();
            Session["profileCode"] = sProfileCode;

            // Set UI Controller
            SingaporePayrollControl(false);
            IndonesiaPayrollControl(false);
            ddlCPFMaxFormula.Visible = false;
            lblCpfMaxFormula.Visible = false;
            trCPFMax.Visible = false;
            trMalaysia.Visible = false;
            chkMidMonthPaySubjecttoCPF.Visible = false;
            lblAnnualSalaryMonth.Visible = false;
            txtAnnualSalaryMonth.Visible = false;
            trSgBaot.Visible = false;
            trTaxRefund.Visible = false;
            trTaxCalcualtionType.Visible = false;
            chkEnableSriptInject.Visible = false;
            chkIsFormulaRateHourNPL.Visible = false;
            if (EPayrollSession.Country == "SINGAPORE")
            {
                SingaporePayrollControl(true);
                ddlCPFMaxFormula.Visible = true;
                // The cap options are inserted only on the first request; view state brings them
                // back on postbacks, so inserting them again would duplicate them. The stored
                // codes are T, S, F and N, and Clear selects "F".
                if (!IsPostBack)
                {
                    ddlCPFMaxFormula.Items.Insert(0, new ListItem("AUTO CAPPING (CPF EXCESS / SHORTFALLS)", "T"));
                    ddlCPFMaxFormula.Items.Insert(1, new ListItem("AUTO CAPPING (SHORTFALLS ONLY)", "S"));
                    ddlCPFMaxFormula.Items.Insert(2, new ListItem("LAST YEAR MAX", "F"));
                    ddlCPFMaxFormula.Items.Insert(3, new ListItem("NO CAPPING", "N"));
                }
                trCPFMax.Visible = true;
                lblCpfMaxFormula.Visible = true;
                chkMidMonthPaySubjecttoCPF.Visible = true;
                trSgBaot.Visible = true;
                // The user-defined day is hidden for Singapore; btnSave_Click likewise skips its
                // fallback to 20 for Singapore.
                lblUserDefineDay.Visible = false;
                txtUserDefined.Visible = false;
                chkEnableSriptInject.Visible = true;
            }
            if (EPayrollSession.Country == "INDONESIA")
            {
                // This customization shows three extra payslip message boxes and first asks the
                // report service which required columns are missing. A non-empty answer shows a
                // warning and returns from Page_Load, which skips the Indonesia controls, the
                // Malaysia block, the first-load profile read and the dialog setup.
                if(EPayrollSession.Customize_Company == "PPS")
                {
                    lblPayslipMsg3.Visible = true;
                    lblPayslipMsg4.Visible = true;
                    lblPayslipMsg5.Visible = true;
                    txtPayslipMsg3.Visible = true;
                    txtPayslipMsg4.Visible = true;
                    txtPayslipMsg5.Visible = true;
                    accesstokenDB = GetAccessTokenDB();
                    ReportBALClient rbc = new ReportBALClient();
                    string ColumnExist = rbc.CheckColumnsExist(accesstokenDB);
                    if (!string.IsNullOrEmpty(ColumnExist))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, ColumnExist + "are not exist. \r\n Please contact support for assistance.", false);
                        return;
                    }
                }
                IndonesiaPayrollControl(true);
                // For Indonesia the NSP deduction option stays hidden, while tax refund and tax
                // calculation type rows are shown.
                chkEnableNSPDeduction.Visible = false;
                trTaxRefund.Visible = true;
                trTaxCalcualtionType.Visible = true;
                chkEnableSriptInject.Visible = true;
            }
            else
            {
                // Outside Indonesia the extra payslip message controls are always hidden;
                // ObjectSystemSetting and Clear touch them only for the Indonesian customization.
                lblPayslipMsg3.Visible = false;
                lblPayslipMsg4.Visible = false;
                lblPayslipMsg5.Visible = false;
                txtPayslipMsg3.Visible = false;
                txtPayslipMsg4.Visible = false;
                txtPayslipMsg5.Visible = false;
            }

            if (EPayrollSession.Country == "MALAYSIA")
            {
                // Reset on every Malaysia request. This keeps btnSave_Click's update success check
                // true (it needs "0") and keeps its Singapore-only MVC recalculation from being
                // requested.
                hifReCalculateMVC.Value = "0";

                // In Malaysia we still keeping NSP but hide from screen

                trMalaysia.Visible = true;
                // The CPF cap dropdown is reused here for the EPF rounding method. GetOneProfile
                // fills it from VolRoundMethod and ObjectSystemSetting saves it back to
                // VolRoundMethod instead of cpfmaxformula.
                ddlCPFMaxFormula.Visible = true;
                lblCpfMaxFormula.Visible = true;
                lblCpfMaxFormula.Text = "Rounding Method for EPF & EPF Vol";
                if (!IsPostBack)
                {
                    // Six options are inserted and RTL and RTS are then removed, which leaves RTC,
                    // RTH, RT and ES. A stored RTL or RTS then matches no item, so GetOneProfile
                    // leaves the current selection unchanged.
                    ddlCPFMaxFormula.Items.Insert(0, new ListItem("EPF + CUSTOM VOL", "RTC"));
                    ddlCPFMaxFormula.Items.Insert(1, new ListItem("HIGHEST", "RTH"));
                    ddlCPFMaxFormula.Items.Insert(2, new ListItem("LOWEST", "RTL"));
                    ddlCPFMaxFormula.Items.Insert(3, new ListItem("ROUND TOTAL", "RT"));
                    ddlCPFMaxFormula.Items.Insert(4, new ListItem("TS STANDARD", "RTS"));
                    ddlCPFMaxFormula.Items.Insert(5, new ListItem("EPF STANDARD", "ES"));
                }
                trCPFMax.Visible = true;
                lblAnnualSalaryMonth.Visible = true;
                txtAnnualSalaryMonth.Visible = true;
                chkEnableNSPDeduction.Visible = false;
                chkIsFormulaRateHourNPL.Visible = true;
                // Removals are first collected in a separate list because removing items from the
                // collection while the foreach enumerates it would throw
                // InvalidOperationException.
                List<ListItem> removeList = new List<ListItem>();
                foreach (ListItem li in ddlCPFMaxFormula.Items)
                {
                    if (li.Value == "RTL" || li.Value == "RTS")
                        removeList.Add(li);
                }
                foreach (ListItem li in removeList)
                {
                    ddlCPFMaxFormula.Items.Remove(li);
                }

                // Disable Save for Malaysia Country to wait AJAX Popup response
                btnSave.OnClientClick = "";

            }

            // First request only: select the profile chosen above and fill the controls from it.
            // On postbacks the controls keep their posted values until a handler reloads them.
            if (!IsPostBack)
            {
                ddlProfileCode.SelectedValue = sProfileCode;
                this.GetOneProfile();
            }
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Runs after rendering, so it records the final dropdown selection, including one changed
        /// by the save, cancel or delete handlers, for the next request's Page_Load.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            // store active profile code to session
            Session["profileCode"] = ddlProfileCode.SelectedValue.Trim();
        }

        /// <summary>
        /// Enables or disables New and Delete together. They are turned off while a new profile is
        /// being entered so that another add or a delete cannot start halfway through.
        /// </summary>
        private void btnEnableDisable(bool enable)
        {
            btnNew.Enabled = enable;
            btnDelete.Enabled = enable;
        }
        /// <summary>
        /// Enables or disables Save, Cancel and Delete together; btnNew_Click turns all three on
        /// before it disables New and Delete.
        /// </summary>
        private void btnEnableDisableNoData(bool enable)
        {
            btnSave.Enabled = enable;
            btnCancel.Enabled = enable;
            btnDelete.Enabled = enable;
        }

        /// <summary>
        /// Exactly one of the two profile-code controls is visible: true shows the textbox for
        /// typing a new code, and false shows the dropdown of existing profiles.
        /// </summary>
        private void ToggleProfileCode(bool visible)
        {
            txtProfileCode.Visible = visible;
            ddlProfileCode.Visible = !visible;
        }
        /// <summary>
        /// Shows or hides the Singapore-only controls. Page_Load calls this with false on every
        /// request and then with true for Singapore.
        /// </summary>
        private void SingaporePayrollControl(bool b)
        {
            // Pay Sub Commission to Bank Account
            chkPaySubComFund.Visible = b;
            chkMidMonthPaySubjecttoCPF.Visible = b;
            chkAutoDetectFWLLevyIfNPLAndAbsent.Visible = b;
            chkMidMonthCPFFactor.Visible = b;
            txtNSPCode.Visible = b;
            lblNSPCode.Visible = b;
            lblNSPCode2.Visible = b;
            btnNspCode.Visible = b;
            chkAddAdditionalCom.Visible = b;
            chkMidMonthSDF.Visible = b;
            pnlMvcSetting.Visible = b;

            // The variable service controls ignore b. Because Page_Load calls this method for
            // every country, they become visible in any country whenever the parameter is "1".
            txtVariableServiceCode.Visible = false;
            btnVariableServiceServiceCode.Visible = false;
            lblVarServ.Visible = false;
            if (VariableServicePoint == "1")
            {
                txtVariableServiceCode.Visible = true;
                btnVariableServiceServiceCode.Visible = true;
                lblVarServ.Visible = true;
            }

            // The row is shown only when b is true and the effective flag is "1". A non-empty
            // setup parameter decides alone; for example, "0" hides the row even if the app
            // setting is "1", and an empty parameter leaves the decision to the app setting.
            if (string.IsNullOrEmpty(sEMSApproval))
            {
                trEmsApproval.Visible = ConfigurationManager.AppSettings["EmsApproval"] != "1" ? false : b;
            }
            else
            {
                trEmsApproval.Visible = sEMSApproval != "1" ? false : b;
            }
        }
        /// <summary>
        /// Shows or hides the Indonesia-only mid-month option and the customize panel; Page_Load
        /// calls this with false and then with true for Indonesia.
        /// </summary>
        private void IndonesiaPayrollControl(bool b)
        {
            chkMidMonthPaySubjectToJST.Visible = b; // it include for both JKK, JHT, JKM, JST
            pnlCustomize.Visible = b;
        }
        /// <summary>
        /// Fills the code-backed dropdowns and adds a blank first item to the dropdowns whose
        /// options come from the page markup. Runs only on the first request.
        /// </summary>
        private void DropDownDataBinding()
        {
            // One Code object is reused for both lookups; only the category changes, and IsActive
            // stays 1, so both lists hold active codes only.
            Code c = new Code();

            c.IsActive = 1;
            c.Category.Code = "DAI";
            DropdownListDataBind(c, ddlFormula);

            c.Category.Code = "CUR";
            DropdownListDataBind(c, ddlLocalCurrency);

            ddlDateFormat.Items.Insert(0, new ListItem("", ""));
            ddlLinkLeaveToModifyRecord.Items.Insert(0, new ListItem("", ""));
            ddlLinkClaimToModifyRecord.Items.Insert(0, new ListItem("", ""));

            // Inserted at index 4 before the blank item goes in at index 0, so it ends up at index
            // 5. The markup therefore needs at least four items, or the insert throws
            // ArgumentOutOfRangeException.
            if(EPayrollSession.Customize_Company == "STE")
            {
                ddlMSOScheme.Items.Insert(4, new ListItem("TAL Medisave", "4"));
            }

            ddlMSOScheme.Items.Insert(0, new ListItem("", ""));
            ddlMVCScheme.Items.Insert(0, new ListItem("", ""));
            ddlMVCMethod.Items.Insert(0, new ListItem("", ""));
            // Count > 1 means at least one real code sits beside the blank item
            // DropdownListDataBind added. Only then is "NONE" removed, so it cannot be chosen as
            // the local currency.
            if (ddlLocalCurrency.Items.Count > 1)
            {
                if (ddlLocalCurrency.Items.FindByValue("NONE") != null)
                {
                    ddlLocalCurrency.Items.RemoveAt(ddlLocalCurrency.Items.IndexOf(ddlLocalCurrency.Items.FindByValue("NONE")));
                }
            }
        }
        /// <summary>
        /// Loads codes for one category into a dropdown. Column 0 is taken as the code and column 1
        /// as the description. The added computed column DESC_CODE joins them, so "Dollar" with
        /// code "USD" becomes "Dollar [USD]", and the rows are sorted by description through the
        /// table's default view.
        /// </summary>
        private void DropdownListDataBind(Code code, DropDownList ddl)
        {
            codeBAL = new CodeBALClient();
            DataTable dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            // With no rows nothing is bound, and the dropdown ends up holding only the blank item
            // below.
            if (dt.Rows.Count > 0)
            {
                DataColumn col = dt.Columns.Add("DESC_CODE");
                col.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dt;
                ddl.DataBind();
            }



            // A blank first item is always added, so the list can be left unselected and the
            // blank-value checks elsewhere can be met.
            ddl.Items.Insert(0, new ListItem("", ""));
        }
        /// <summary>
        /// Resets every control to new-profile defaults. GetOneProfile calls this first, so any
        /// control that a loaded setting does not fill, or whose stored value matches no list item,
        /// keeps these defaults. The selected values ("DD/MM/YYYY", "N", "F", "01", "1") must exist
        /// in their dropdowns.
        /// </summary>
        private void Clear()
        {
            this.txtProfileCode.Text = string.Empty;
            this.txtProfileName.Text = string.Empty;
            this.ddlDateFormat.SelectedValue = "DD/MM/YYYY";
            this.txtProbationPeriod.Text = "3";
            this.ddlLinkLeaveToModifyRecord.SelectedValue = "N";
            this.ddlLinkClaimToModifyRecord.SelectedValue = "N";
            this.txtPayslipMessage1.Text = string.Empty;
            this.txtPaySlipMessage2.Text = string.Empty;
            if(EPayrollSession.Customize_Company == "PPS" && EPayrollSession.Country == "INDONESIA")
            {
                this.txtPayslipMsg3.Text = string.Empty;
                this.txtPayslipMsg4.Text = string.Empty;
                this.txtPayslipMsg5.Text = string.Empty;
            }
            this.txtEncashmentCode.Text = "SHIFT";
            this.ddlRoundingFormula.SelectedValue = string.Empty;
            // The CPF cap default "F" is set only for Singapore; Malaysia reuses this dropdown for
            // its rounding method and keeps its current selection.
            if (EPayrollSession.Country == "SINGAPORE")
                this.ddlCPFMaxFormula.SelectedValue = "F";
            this.txtNSPCode.Text = string.Empty;
            this.txtRetiredAge.Text = "65";
            this.chkAutoConfirmationDueNotice.Checked = false;
            this.chkEnableNSPDeduction.Checked = true;
            this.chkMidMonthPaySubjecttoCPF.Checked = true;
            this.ddlEncashMethod.SelectedValue = "F";
            this.chkAutoDetectFWLLevyIfNPLAndAbsent.Checked = false;
            this.chkAddAdditionalCom.Checked = false;
            this.chkAutoLockPeriod.Checked = false;
            this.chkProreateNewHired.Checked = true;
            this.chkMidMonthCPFFactor.Checked = false;
            this.ddlFormula.SelectedValue = "01";
            this.ddlMethod.SelectedValue = "1";
            this.txtBonusFactor.Text = "1";
            this.txtMVCMax.Text = "10.00";
            this.txtDefMvc.Text = "10.00";
            this.ddlMSOScheme.SelectedValue = "";
            this.ddlMVCScheme.SelectedValue = "";
            ddlMVC.SelectedValue = "";
            this.ddlMVCMethod.SelectedValue = "";

            // Guards the ToUpper call below against a null session value.
            if(EPayrollSession.sMultiCurrency== null)
                EPayrollSession.sMultiCurrency = "";

            if (EPayrollSession.sMultiCurrency.ToUpper() == "MULTI" || EPayrollSession.IsCurrencyPO == "1")
            {
                // The local currency defaults to SGD for Singapore and IDR for Indonesia when that
                // code is in the list, and to blank otherwise. Other countries keep their current
                // selection, and btnSave_Click rejects a blank currency in multi-currency mode.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    if (this.ddlLocalCurrency.Items.FindByValue("SGD") != null)
                    {
                        this.ddlLocalCurrency.SelectedValue = "SGD";
                    }
                    else
                    {
                        this.ddlLocalCurrency.SelectedValue = "";
                    }

                }
                if (EPayrollSession.Country == "INDONESIA")
                {
                    this.ddlLocalCurrency.SelectedValue = ddlLocalCurrency.Items.FindByValue("IDR") != null ? "IDR" : "";
                }
            }

            // Default user-defined day, the same value btnSave_Click substitutes for a blank or
            // non-positive entry.
            txtUserDefined.Text = "20";
        }
        /// <summary>
        /// Rebinds the profile dropdown from the service. Afterwards the first item is selected,
        /// which is why the cancel and delete handlers read SelectedValue straight after to pick
        /// the profile to reload.
        /// </summary>
        private void ProfileCodeDataBind()
        {
            PayPara1BALClient pba = new PayPara1BALClient();
            try
            {
                List<Profile> pro = pba.LoadProfile(accesstoken);
                ddlProfileCode.DataSource = pro;
                ddlProfileCode.DataBind();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Page_Load has already copied the new selection into sProfileCode and the session; this
        /// handler copies it again and refills the controls.
        /// </summary>
        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.sProfileCode = ddlProfileCode.SelectedValue;
            GetOneProfile();
        }

        /// <summary>
        /// Fills the controls from the stored setting for sProfileCode. Dropdowns are set only when
        /// the stored value exists in the list, so an unknown value leaves Clear's default in
        /// place. A null result leaves every Clear default, including an empty profile code box.
        /// Service exceptions propagate to the caller.
        /// </summary>
        private void GetOneProfile()
        {
            Clear();

            PayPara1BALClient pba = new PayPara1BALClient();
            Profile p = new Profile();
            p.Code = sProfileCode;
            try
            {
                SystemSetting ss = new SystemSetting(p);
                this.accesstoken.Customize_Company = EPayrollSession.Customize_Company;
                // For countries other than Singapore the country goes in Query.Country and for
                // Singapore it stays unset; btnSave_Click follows the same rule.
                if (EPayrollSession.Country != "SINGAPORE")
                {
                    p.SystemSetting.Query.Country = EPayrollSession.Country;
                }
                ss = pba.LoadbyProfileCode(p, accesstoken);
                if (ss != null)
                {
                    txtProfileCode.Text = ss.Profile.Code.Trim();
                    txtProfileName.Text = ss.Profile.Name.Trim();
                    hfProfileName.Value = ss.Profile.Name.Trim();
                    txtProbationPeriod.Text = ss.probationperiod.Trim();
                    if (ddlDateFormat.Items.FindByValue(ss.dateformat.Trim()) != null)
                        ddlDateFormat.SelectedValue = ss.dateformat.Trim();
                    if (ddlLinkLeaveToModifyRecord.Items.FindByValue(ss.linkleave.Trim()) != null)
                        ddlLinkLeaveToModifyRecord.SelectedValue = ss.linkleave.Trim();
                    if (ddlLinkClaimToModifyRecord.Items.FindByValue(ss.linkclaim.Trim()) != null)
                        ddlLinkClaimToModifyRecord.SelectedValue = ss.linkclaim.Trim();
                    if (ddlRoundingFormula.Items.FindByValue(ss.roundingformula.Trim()) != null)
                        ddlRoundingFormula.SelectedValue = ss.roundingformula.Trim();

                    // Uses the same multi-currency test as Page_Load; outside that mode the local
                    // currency is always blanked, matching the empty value ObjectSystemSetting
                    // saves.
                    if (EPayrollSession.sMultiCurrency.ToUpper() == "MULTI" || EPayrollSession.IsCurrencyPO == "1")
                    {
                        if (ddlLocalCurrency.Items.FindByValue(ss.localcurrency.Value) != null)
                            ddlLocalCurrency.SelectedValue = ss.localcurrency.Value;
                    }
                    else
                    {
                        ddlLocalCurrency.SelectedValue = "";
                    }

                    txtPayslipMessage1.Text = ss.message1.Trim();
                    txtPaySlipMessage2.Text = ss.message2.Trim();
                    txtEncashmentCode.Text = ss.enchashmentcode.Trim();
                    txtRetiredAge.Text = ss.retiredage.ToString();
                    txtBonusFactor.Text = ss.bonusfactor.ToString();
                    txtUserDefined.Text = ss.Code16;
                    // CODE20 holds the NSP deduction flag as "T"/"F"; ObjectSystemSetting writes
                    // it back in the same form.
                    chkEnableNSPDeduction.Checked = ss.CODE20.Trim() == "T" ? true : false;
                    txtRetentionPeriod.Text = ss.RetentionYear.ToString();


                    chkPaySubComFund.Checked = ss.paysubcomfund;
                    chkMidMonthPaySubjecttoCPF.Checked = ss.midmonthpaysubecttocpf;
                    chkAutoDetectFWLLevyIfNPLAndAbsent.Checked = ss.autodetectfwllevyifnplabsent;
                    chkMidMonthCPFFactor.Checked = ss.midmonthcpffactor;
                    txtNSPCode.Text = ss.nspcode.Trim();
                    chkAddAdditionalCom.Checked = ss.additionalcom;
                    chkAutoLockPeriod.Checked = ss.AutoLockPeriod;
                    // Keeps the loaded auto-lock value so that btnSave_Click can tell when the
                    // user switches auto-lock off (true before, false now) and unlock the earlier
                    // months.
                    ViewState["old_auto_lock_period"] = ss.AutoLockPeriod;

                    if (ddlMVCScheme.Items.FindByValue(ss.mvcscheme.Trim()) != null)
                        ddlMVCScheme.SelectedValue = ss.mvcscheme.Trim();
                    if (ddlMVCMethod.Items.FindByValue(ss.mvcmethod.Trim()) != null)
                        ddlMVCMethod.SelectedValue = ss.mvcmethod.Trim();
                    if (ddlMVC.Items.FindByValue(ss.mvc.Trim()) != null)
                        ddlMVC.SelectedValue = ss.mvc.Trim();
                    txtMVCMax.Text = ss.mvcmax;
                    hfMvcMaxValue.Value = txtMVCMax.Text;
                    txtDefMvc.Text = ss.defmvc;
                    ViewState["txtDefMvc"] = txtDefMvc.Text;
                    if (ddlMSOScheme.Items.FindByValue(ss.mosscheme.Trim()) != null)
                        ddlMSOScheme.SelectedValue = ss.mosscheme.Trim();
                    // Labels follow the selected scheme: "3" gives the PMBS labels, "4" the
                    // scheme-4 labels, and anything else the MSO labels. When scheme "4" is stored
                    // but only the customization that adds item "4" has it, the selection stays
                    // blank and the MSO labels show.
                    if (ddlMSOScheme.SelectedValue == "3")
                    {
                        lblMsoOw.Text = "PMBS%";
                        lblMsoAw.Text = "PMBS Max Cap";
                    }
                    else if (ddlMSOScheme.SelectedValue == "4")
                    {
                        lblMsoOw.Text = "TAL Medisave Max$ (OW)";
                        lblMsoAw.Text = "TAL Medisave Max$ (AW)";
                    }
                    else
                    {
                        lblMsoOw.Text = "MSO Max$ (OW)";
                        lblMsoAw.Text = "MSO Max$ (AW)";
                    }
                    txtMSOMax.Text = ss.msomax;
                    txtMSOAddMax.Text = ss.msoaddmax;
                    // Applies the PMBS labels from the stored value itself, so they appear for a
                    // stored "3" even if the dropdown has no "3" item.
                    if (ss.mosscheme.Trim() == "3")
                    {
                        lblMsoOw.Text = "PMBS%";
                        lblMsoAw.Text = "PMBS Max Cap";
                    }
                    if(EPayrollSession.Country == "INDONESIA")
                    {
                        if(EPayrollSession.Customize_Company =="PPS" )
                        {
                            txtPayslipMsg3.Text = ss.message3.Trim();
                            txtPayslipMsg4.Text = ss.message4.Trim();
                            txtPayslipMsg5.Text = ss.message5.Trim();
                        }
                        this.chkMidMonthPaySubjectToJST.Checked = ss.MidMonthPaySubjectToJST;
                        this.ddlIncomeTax.SelectedValue = ss.CUST_INCO_JST == "" ? "" : ss.CUST_INCO_JST;
                        this.ddlJamsosEE.SelectedValue = ss.CUST_NO_JAMSOSEE == "" ? "" : ss.CUST_NO_JAMSOSEE;
                        this.ddlJobTitle.SelectedValue = ss.CUST_JOB_TITLE == ""? "" : ss.CUST_JOB_TITLE;
                        this.ddlTaxAdjustment.SelectedValue = ss.CUST_TAX_ADJ == "" ? "" : ss.CUST_TAX_ADJ;
                        this.ddlJKK_JHT_JKM.SelectedValue = ss.CUST_JKK_JHT_JKM == "" ? "" : ss.CUST_JKK_JHT_JKM;
                        this.ddlProrateTax.SelectedValue = ss.CUST_PRORATE_TAX == "" ? "" : ss.CUST_PRORATE_TAX;
                        // The tax refund value is also kept in a hidden field next to the
                        // dropdown.
                        this.ddlTaxRefundCalculation.SelectedValue = ss.TaxRefund.Trim();
                        this.hfTaxRefund.Value = ss.TaxRefund.Trim();
                        // Only "Y" ticks the box; ObjectSystemSetting saves the box as "Y" or an
                        // empty string.
                        this.chkIncomeTaxCalculation.Checked = ss.IncoByMonthlyTYD == "Y" ? true : false;
                    }
                    // Malaysia reads some controls from different stored fields than the other
                    // countries: the shared rounding dropdown from VolRoundMethod, the
                    // user-defined day from UserDefineDay instead of Code16, and its own mid-month
                    // and script-inject boxes from the general flags. ObjectSystemSetting mirrors
                    // each of these.
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        chkMMPaySubjectToSocso.Checked = ss.DeductMidSocso == "T" ? true : false;
                        chkMMPaySubjectToEIS.Checked = ss.DeductMidEis == "T" ? true : false;
                        chkNoEpfWageRounding.Checked = ss.EpfNoRound == "T" ? true : false;
                        chkEpfAndEpfVol.Checked = ss.IsCompEofVol == "T" ? true : false;
                        if (ddlCPFMaxFormula.Items.FindByValue(ss.VolRoundMethod.Trim()) != null)
                            ddlCPFMaxFormula.SelectedValue = ss.VolRoundMethod.Trim();
                        chkDisabledAutoComputeBAOT.Checked = ss.AutoBoat == "T" ? true : false;
                        chkAutoAdjust.Checked = ss.AutoAdjustment == "T" ? true : false;
                        txtAnnualSalaryMonth.Text = ss.AnnualSalaryMonth.ToString();
                        txtUserDefined.Text = ss.UserDefineDay.ToString();
                        chkMMPaidSubOT.Checked = ss.midmonthpaysubecttocpf;
                        chkEnableInjectionMal.Checked = ss.enablescriptinject;
                        chkIsFormulaRateHourNPL.Checked = ss.IS_FORMULA_RATE_HOUR_NPL == "T" ? true : false;
                    }
                    else
                    {
                        if (ddlCPFMaxFormula.Items.FindByValue(ss.cpfmaxformula.Trim()) != null)
                            ddlCPFMaxFormula.SelectedValue = ss.cpfmaxformula.Trim();
                    }
                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        // AutoBoat is shared by two checkboxes, this one for Singapore and
                        // chkDisabledAutoComputeBAOT for Malaysia, so only the box for the current
                        // country reads it.
                        chkDisabledSGBAOT.Checked = ss.AutoBoat == "T" ? true : false;
                        chkEmailAlert.Checked = ss.EmsApprovalEmailAlert == "T" ? true : false;
                        // Any stored value other than "Y" shows "N".
                        ddlEmsApproval.SelectedValue = ss.EmsRequiresApproval == "Y" ? "Y" : "N";
                    }
                    chkAutoConfirmationDueNotice.Checked = ss.confirmatonduenotice;
                    ddlEncashMethod.SelectedValue = ss.enchashresignstaff;
                    chkProreateNewHired.Checked = ss.proratenewhired;
                    chkEnableSriptInject.Checked = ss.enablescriptinject;
                    if (ddlFormula.Items.FindByValue(ss.formula.Value) != null)
                        ddlFormula.SelectedValue = ss.formula.Value;
                    if (ddlMethod.Items.FindByValue(ss.method.Trim()) != null)
                        ddlMethod.SelectedValue = ss.method.Trim();
                    // Reselects the loaded profile, because callers such as btnSave_Click may have
                    // rebound or changed the dropdown.
                    if (!string.IsNullOrEmpty(sProfileCode))
                        ddlProfileCode.SelectedValue = sProfileCode.Trim();
                    if (!string.IsNullOrEmpty(ss.hiredage.ToString()))
                    {
                        txtHiredAge.Text = ss.hiredage.ToString();
                    }
                    else
                    {
                        txtHiredAge.Text = "0";
                    }
                    chkMidMonthSDF.Checked = ss.MidMonthSubjectToSDF == "T" ? true : false;
                    // Compares against the token's Customize_Company, which was copied from the
                    // session above.
                    if(this.accesstoken.Customize_Company == "CHEERS")
                    {
                        this.txtPublicHoliday.Text = ss.PublicHodiay.ToString();
                        this.txtDiscountCapping.Text = ss.DiscountCapping.ToString();
                        this.txtReimbursement.Text = ss.DiscountReimbustment.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            hfProfileName.Value = txtProfileName.Text;
            // Reads the variable service code from the setup table on its own connection. If the
            // read fails, an error box is shown and sData stays empty, so the box is cleared.
            if (VariableServicePoint == "1")
            {
                SetupAdapter sa = new SetupAdapter();
                string sData = string.Empty;
                this.OpenDB();
                if (!sa.GetSetup0SubCategory(ref this.DbConn, false, ref  sData, "variable_service_point")) { MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false); }
                txtVariableServiceCode.Text = sData.Trim();
                this.CloseDB();
            }
        }

        /// <summary>
        /// Enters add mode. CommandArgument "AddNew" is the flag that ObjectSystemSetting,
        /// btnSave_Click, btnCancel_Click and UserAccess check. Save, Cancel and Delete are enabled
        /// before New and Delete are disabled, so Delete ends up disabled. Clear then blanks the
        /// form for entry.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            ToggleProfileCode(true);
            btnNew.CommandArgument = "AddNew";
            btnEnableDisableNoData(true);
            btnEnableDisable(false);
            Clear();
            ScriptManager smp = (ScriptManager)Master.FindControl("ScriptManager1");
            smp.SetFocus(txtProfileCode.ClientID);
            
        }
        /// <summary>
        /// Builds a SystemSetting from the controls. Blank numeric boxes become zero, or 1 for the
        /// bonus factor, and commas are stripped from amounts, so "1,234.50" is saved as "1234.50".
        /// Country blocks set their own fields, and a new profile also gets fixed defaults that
        /// this form does not show.
        /// </summary>
        protected SystemSetting ObjectSystemSetting()
        {
            SystemSetting ss = new SystemSetting();

            ss.dateformat = this.ddlDateFormat.SelectedValue;
            ss.probationperiod = this.txtProbationPeriod.Text;
            ss.linkleave = this.ddlLinkLeaveToModifyRecord.SelectedValue;
            ss.linkclaim = this.ddlLinkClaimToModifyRecord.SelectedValue;
            ss.message1 = this.txtPayslipMessage1.Text;
            ss.message2 = this.txtPaySlipMessage2.Text;
            if(EPayrollSession.Customize_Company == "PPS" && EPayrollSession.Country == "INDONESIA")
            {
                ss.message3 = this.txtPayslipMsg3.Text;
                ss.message4 = this.txtPayslipMsg4.Text;
                ss.message5 = this.txtPayslipMsg5.Text;
            }
            ss.enchashmentcode = this.txtEncashmentCode.Text;
            ss.roundingformula = this.ddlRoundingFormula.SelectedValue;
            ss.nspcode = this.txtNSPCode.Text;
            ss.CODE20 = chkEnableNSPDeduction.Checked ? "T" : "F";
            // A blank retired age is written back into the textbox as "0" as well as saved.
            if (this.txtRetiredAge.Text.Trim() == string.Empty)
                this.txtRetiredAge.Text = "0";
            ss.retiredage = Convert.ToDecimal(this.txtRetiredAge.Text);
            ss.code2 = "1"; // set default day rate calculation by calendar
            if (EPayrollSession.sMultiCurrency.ToUpper() == "MULTI" || EPayrollSession.IsCurrencyPO == "1")
            {
                ss.localcurrency.Value = this.ddlLocalCurrency.SelectedValue;
            }
            else
            {
                ss.localcurrency.Value = "";
            }

            ss.autoallow = "1";
            ss.confirmatonduenotice = this.chkAutoConfirmationDueNotice.Checked;
            ss.midmonthpaysubecttocpf = this.chkMidMonthPaySubjecttoCPF.Checked;
            ss.enchashresignstaff = this.ddlEncashMethod.SelectedValue;
            ss.autodetectfwllevyifnplabsent = this.chkAutoDetectFWLLevyIfNPLAndAbsent.Checked;
            ss.additionalcom = this.chkAddAdditionalCom.Checked;
            ss.midmonthcpffactor = this.chkMidMonthCPFFactor.Checked;
            ss.proratenewhired = this.chkProreateNewHired.Checked;
            ss.enablescriptinject = this.chkEnableSriptInject.Checked;
            ss.paysubcomfund = this.chkPaySubComFund.Checked;
            ss.Code16 = this.txtUserDefined.Text;
            ss.AutoLockPeriod = this.chkAutoLockPeriod.Checked;

            // A blank bonus factor is saved as 1; any other text goes through Convert.ToDecimal.
            decimal decimalF = 1;
            if (!string.IsNullOrEmpty(txtBonusFactor.Text))
                decimalF = Convert.ToDecimal(txtBonusFactor.Text);
            ss.bonusfactor = decimalF;
            ss.formula.Value = this.ddlFormula.SelectedValue;
            ss.method = this.ddlMethod.SelectedValue;
            ss.mosscheme = this.ddlMSOScheme.SelectedValue;
            ss.mvcscheme = this.ddlMVCScheme.SelectedValue;
            ss.mvcmax = this.txtMVCMax.Text.Replace(",", "");
            // A blank MVC rounding choice is saved as "0".
            ss.mvc = this.ddlMVC.SelectedValue == "" ? "0" : this.ddlMVC.SelectedValue;
            ss.defmvc = this.txtDefMvc.Text.Replace(",", "");
            ss.mvcmethod = this.ddlMVCMethod.SelectedValue;
            ss.msomax = this.txtMSOMax.Text.Replace(",", "");
            ss.msoaddmax = this.txtMSOAddMax.Text.Replace(",", "");
            // A blank retention period is saved as 0; btnSave_Click validates the 5–99 range only
            // when the box is not blank.
            ss.RetentionYear = this.txtRetentionPeriod.Text.Trim() == string.Empty ? 0 : Convert.ToInt32(this.txtRetentionPeriod.Text);
            if (ss.msomax.Trim() == string.Empty) ss.msomax = "0";
            if (ss.msoaddmax.Trim() == string.Empty) ss.msoaddmax = "0";
            // A blank hired age is written back into the textbox as "0.00" before conversion.
            if (txtHiredAge.Text.Trim() == "") txtHiredAge.Text = "0.00";
            ss.hiredage = Convert.ToDecimal(txtHiredAge.Text);
            ss.CODE8 = "T";// Fixed to T, due to if Code8 = T mean can with maxum data
            ss.MidMonthSubjectToSDF = chkMidMonthSDF.Checked ? "T" : "F";
            if (EPayrollSession.Country == "INDONESIA")
            {
                ss.MidMonthPaySubjectToJST = this.chkMidMonthPaySubjectToJST.Checked;
                ss.CUST_INCO_JST = this.ddlIncomeTax.SelectedValue;
                ss.CUST_NO_JAMSOSEE = this.ddlJamsosEE.SelectedValue;
                ss.CUST_JOB_TITLE = this.ddlJobTitle.SelectedValue;
                ss.CUST_TAX_ADJ = this.ddlTaxAdjustment.SelectedValue;
                ss.CUST_JKK_JHT_JKM = this.ddlJKK_JHT_JKM.SelectedValue;
                ss.CUST_PRORATE_TAX = this.ddlProrateTax.SelectedValue;
                ss.TaxRefund = this.ddlTaxRefundCalculation.SelectedValue;
                ss.IncoByMonthlyTYD = this.chkIncomeTaxCalculation.Checked ? "Y" : "";
            }
            // These assignments must come after the general ones above, because Malaysia
            // overwrites midmonthpaysubecttocpf and enablescriptinject with its own checkboxes.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                ss.DeductMidSocso = this.chkMMPaySubjectToSocso.Checked ? "T" : "F";
                ss.DeductMidEis = this.chkMMPaySubjectToEIS.Checked ? "T" : "F";
                ss.EpfNoRound = this.chkNoEpfWageRounding.Checked ? "T" : "F";
                ss.IsCompEofVol = this.chkEpfAndEpfVol.Checked ? "T" : "F";
                ss.VolRoundMethod = this.ddlCPFMaxFormula.SelectedValue;
                ss.AutoBoat = this.chkDisabledAutoComputeBAOT.Checked ? "T" : "F";
                ss.AutoAdjustment = this.chkAutoAdjust.Checked ? "T" : "F";
                ss.AnnualSalaryMonth = this.txtAnnualSalaryMonth.Text == string.Empty ? 0 : Convert.ToDecimal(this.txtAnnualSalaryMonth.Text);
                ss.UserDefineDay = this.txtUserDefined.Text == string.Empty ? 0 : Convert.ToInt16(this.txtUserDefined.Text);
                ss.midmonthpaysubecttocpf = this.chkMMPaidSubOT.Checked;
                ss.enablescriptinject = this.chkEnableInjectionMal.Checked;
                ss.IS_FORMULA_RATE_HOUR_NPL = this.chkIsFormulaRateHourNPL.Checked ? "T" : "F";
            }
            else
            {
                // Countries other than Malaysia save the shared dropdown as the CPF cap formula.
                ss.cpfmaxformula = this.ddlCPFMaxFormula.SelectedValue;
            }
            if (EPayrollSession.Country == "SINGAPORE")
            {
                ss.AutoBoat = this.chkDisabledSGBAOT.Checked ? "T" : "F";
                ss.EmsRequiresApproval = ddlEmsApproval.SelectedValue;
                ss.EmsApprovalEmailAlert = chkEmailAlert.Checked ? "T" : "F";
            }
            if(EPayrollSession.Customize_Company=="CHEERS")
            {
                ss.PublicHodiay = this.txtPublicHoliday.Text.Trim() == string.Empty ? 0 : Convert.ToInt32(this.txtPublicHoliday.Text);
                ss.DiscountCapping = this.txtDiscountCapping.Text.Trim() == string.Empty ? 0 : Convert.ToDecimal(this.txtDiscountCapping.Text);
                ss.DiscountReimbustment = this.txtReimbursement.Text.Trim() == string.Empty ? 0 : Convert.ToDecimal(this.txtReimbursement.Text);
            }
            this.accesstoken.Customize_Company = EPayrollSession.Customize_Company;
            // These fixed values are set only when a new profile is inserted; an update does not
            // set them here.
            if (btnNew.CommandArgument == "AddNew")
            {
                ss.hourworkperyear = "2288";// This should get from Setup
                ss.dayratefmlrcode = "01"; // This should get from Setup
                ss.nplratefmlrcode = "01"; // This should get from Setup
                ss.premium = 2;
                ss.otratefmlcord = "1";// This should get from Setup
                ss.code6 = "6";//value for protection amendment
                ss.otceilingbasic = "1";
                ss.otceilingmin = "0"; // This should get from Setup
                ss.otceilingmax = "99999";
                
                ss.code5 = "2"; //alway set zero day is stop average
                ss.shfavgmonth = "0";
                ss.code12 = "02"; //Income Tax Esitmate Convolution
                ss.code15 = "B";
                ss.onnpl = "T"; //true
                ss.onnplhour = "T";//true
                ss.onabsent = "T"; //true
                ss.onsfh = "T"; //true
                ss.onrestday = "T";//default setting for rest day rate true
                ss.onot = "T";//default value in ALL setup
                ss.Profile.PayparaRestDay.restdayfund = "N";
            }
            return ss;
        }
        /// <summary>
        /// Validates the form, inserts or updates the profile, optionally recalculates MVC for
        /// Singapore, then syncs period locks for earlier months of the year and reloads the
        /// profile. Each validation failure shows a message and returns before anything is saved,
        /// except the variable service code, which is written before the insert or update.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool changeCurrency = false;
            PayPara1BALClient pba = new PayPara1BALClient();
            Profile p = new Profile();

            // Outside Singapore a blank or non-positive user-defined day becomes 20 before the
            // setting is built; for example, "0" is saved as "20". The flag records this so the
            // success message can mention the change.
            if (EPayrollSession.Country != "SINGAPORE")
            {
                if (txtUserDefined.Text == "" || Convert.ToDecimal(txtUserDefined.Text) <= 0)
                {
                    this.txtUserDefined.Text = "20";
                    changeCurrency = true;
                }
            }
            p.SystemSetting = ObjectSystemSetting();
            int result = 0;


            // Checked after ObjectSystemSetting runs, so defaults already written into the
            // textboxes (user-defined day, retired age, hired age) stay on screen even when this
            // check rejects the save.
            if (EPayrollSession.sMultiCurrency.ToUpper().ToUpper() == "MULTI" || EPayrollSession.IsCurrencyPO == "1")
            {
                if(this.ddlLocalCurrency.SelectedValue == "")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Currency should not be blank.", false);
                    return;
                }
            }

            // An encashment method other than "F" needs an encashment code. Everything else in the
            // save sits in the else branch, so this message ends the save.
            if (ddlEncashMethod.SelectedValue != "F" && this.txtEncashmentCode.Text.Trim() == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Encashment Code cannot be blank.", false);
            }
            else
            {
                // A non-blank retention period must be 5 to 99 inclusive; "4" is rejected and "5"
                // is accepted.
                if (txtRetentionPeriod.Text.Trim() != string.Empty)
                {
                    if (Convert.ToInt16(txtRetentionPeriod.Text) < 5 || Convert.ToInt16(txtRetentionPeriod.Text) > 99)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Retention year(s) must be between 5 and 99", false);
                        return;
                    }
                }
                if (EPayrollSession.Country != "SINGAPORE")
                {
                    p.SystemSetting.Query.Country = EPayrollSession.Country;
                }
                p.SystemSetting.Period.Value = LoginSession.Period;
                p.SystemSetting.Cycle.Code = LoginSession.Cycle;
                p.Country.Code = EPayrollSession.Country;
                // Setup variable service point
                if (VariableServicePoint == "1")
                {
                    SetupAdapter sa = new SetupAdapter();
                    Dictionary<string, object> sData = new Dictionary<string, object>();
                    Dictionary<string, object> sWhere = new Dictionary<string, object>();
                    sData.Add("SUB_CATEGORY", txtVariableServiceCode.Text);
                    sWhere.Add("CATEGORY", "ePayroll");
                    sWhere.Add("PARAM", "variable_service_point");
                    this.OpenDB();
                    if (!sa.UpdateESetup0(ref this.DbConn, false, sData, sWhere)) { MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false); }
                    this.CloseDB();
                }
                // New
                if (btnNew.CommandArgument == "AddNew")
                {
                    try
                    {
                        p.Code = this.txtProfileCode.Text.Trim();
                        p.Name = this.txtProfileName.Text.Trim();
                        if (p.Code == string.Empty || p.Name == string.Empty)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Profile Code and Description cannot be empty.", false);
                            return;
                        }
                        // Insert returns 1 for a duplicate code, 2 for a duplicate description and
                        // 0 for success; other values show no message.
                        result = pba.Insert(p, accesstoken);
                        if (result == 1)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate Profile Code.", false);
                            return;
                        }
                        if (result == 2)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate Profile Description.", false);
                            return;
                        }
                        if (result == 0)
                        {
                            // After a successful insert the list is rebound and the new code
                            // selected. Clearing CommandArgument ends add mode for the later steps
                            // and for UserAccess.
                            ProfileCodeDataBind();
                            this.sProfileCode = txtProfileCode.Text;
                            ddlProfileCode.SelectedValue = sProfileCode;
                            btnNew.CommandArgument = string.Empty;
                            btnNew.Enabled = true;
                            btnEnableDisable(true);

                            if (changeCurrency)
                                MsgBoxPayroll(this.Page, MessageIcon.Success, "Save Successfully.<br>*Note: User Define Day set default value to 20.", false);
                            else
                                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                    finally
                    {
                        // Runs on every exit from the try, including the early returns for empty
                        // or duplicate input, so the form returns to the dropdown view with New
                        // and Delete enabled. CommandArgument is cleared only on success, so after
                        // a duplicate it is still "AddNew".
                        ToggleProfileCode(false);
                        btnEnableDisableNoData(true);
                        btnEnableDisable(true);
                        ScriptManager smp = (ScriptManager)Master.FindControl("ScriptManager1");
                        smp.SetFocus(txtProfileCode.ClientID);
                    }
                }
                else
                {
                    try
                    {
                        p.Code = this.txtProfileCode.Text.Trim();
                        p.Name = this.txtProfileName.Text.Trim();
                        // Asks the service to check for a duplicate only when the description has
                        // changed, ignoring case and surrounding spaces; "Staff A" changed to
                        // "STAFF A" is not checked.
                        if (hfProfileName.Value.ToUpper().Trim() != txtProfileName.Text.ToUpper().Trim())
                        {
                            p.CheckDuplicate = true;
                        }

                        // Indonesia updates through a separate call that also takes the current
                        // period and a query built from the session filters. When the hidden MVC
                        // flag is "1", employees are updated too, and the flag is reset so the
                        // success check below passes.
                        if (EPayrollSession.Country == "INDONESIA")
                        {
                            Period p1 = new Period();
                            p1.Value = LoginSession.Period;
                            Query q = new Query();
                            string sqls = GetAllQuery(p1.Value, EPayrollSession.XQuery, EPayrollSession.UQuery);
                            q.UQuery = sqls;

                            if (this.hifReCalculateMVC.Value == "1")
                            {
                                p.UpdateEmp = "T";
                                this.hifReCalculateMVC.Value = "0";
                            }

                            p.Country.Code = EPayrollSession.Country;
                            result = pba.UpdateIndonesia(p, q, p1, accesstoken);
                        }
                        else
                        {
                            result = pba.Update(p, accesstoken);
                        }
                        // Update returns 1 for a duplicate description, 0 for success and 2 for an
                        // error. The success message needs the MVC flag at "0"; when it is "1" the
                        // Singapore recalculation below reports the result.
                        if (result == 1)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate Profile Description.", false);
                            txtProfileName.Focus();
                            return;
                        }
                        if (result == 0 && hifReCalculateMVC.Value == "0")
                        {
                            this.sProfileCode = ddlProfileCode.SelectedValue;
                            this.sProfileCode = ddlProfileCode.SelectedValue.Trim();
                            btnEnableDisable(true);
                            if (changeCurrency)
                                MsgBoxPayroll(this.Page, MessageIcon.Success, "Update Successfully.<br>*Note: User Define Day set default value to 20.", false);
                            else
                                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                        }


                        if (result == 2)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Error", false);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    ddlProfileCode.SelectedValue = sProfileCode;


                }
                try
                {
                    if (hifReCalculateMVC.Value == "1" && EPayrollSession.Country == "SINGAPORE")
                    {
                        result = 0;
                        p.EmpPros.Mvc.mvcmethod = ddlMVCMethod.SelectedValue.Trim();
                        p.EmpPros.Mvc.smvcround = ddlMVC.SelectedValue.Trim();
                        if (txtMVCMax.Text.Trim() == string.Empty) txtMVCMax.Text = "0";
                        p.EmpPros.Mvc.newmvcamount = Convert.ToDouble(this.txtMVCMax.Text.Replace(",", ""));
                        p.Code = txtProfileCode.Text;
                        p.Country.Code = EPayrollSession.Country;
                        p.Esetup0.PayrollCustomTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;
                        p.Period = LoginSession.Period;
                        p.Cycle = LoginSession.Cycle;
                        result = pba.ReCalculateMVC(p, accesstoken);
                        if (result == 0)
                        {
                            this.sProfileCode = ddlProfileCode.SelectedValue;
                            this.sProfileCode = ddlProfileCode.SelectedValue.Trim();
                            btnEnableDisable(true);
                            MsgBoxPayroll(this.Page, MessageIcon.Success, "Save successful. <br>Re-Generate Employee MVC Successful", false);

                        }
                    }

                    // If the period does not parse, TryParseExact leaves MinValue, which is not
                    // later than January, so the lock loop is skipped.
                    DateTime dtPeriodCurrent = new DateTime();
                    DateTime.TryParseExact(LoginSession.Period, "yyyyMM"
                                                          , CultureInfo.InvariantCulture
                                                          , DateTimeStyles.None, out dtPeriodCurrent);
                    DateTime dtPeriodFirstMonth = DateTime.ParseExact(LoginSession.Year + "01", "yyyyMM", CultureInfo.InvariantCulture);
                    DateTime dtPeriodUpdateLockStatus = dtPeriodCurrent;
                    // Walks back from the month before the current one down to January. For period
                    // "202405" in year "2024" it handles 202404, 202403, 202402 and 202401; the
                    // current month and a January period are never touched.
                    if (dtPeriodCurrent > dtPeriodFirstMonth)
                    {
                        CompanyCountryBALClient ccbc = new CompanyCountryBALClient();

                        DataSet dsCompanyNo = ccbc.LoadCodeandNamebyProfileCodeandCountryCode(p, accesstoken);
                        // Holds the auto-lock value as it was when the profile was loaded; it is
                        // false when nothing was stored.
                        bool iFinder = ViewState["old_auto_lock_period"] != null ? (bool)ViewState["old_auto_lock_period"] : false;

                        if (dsCompanyNo != null && dsCompanyNo.Tables.Count > 0)
                        {
                            PayrollRunAdapter pra = new PayrollRunAdapter();
                            DataTable dt = dsCompanyNo.Tables[0];
                            pra.OpenDB();
                            do
                            {

                                dtPeriodUpdateLockStatus = dtPeriodUpdateLockStatus.AddMonths(-1);
                                foreach (DataRow dr in dt.Rows)
                                {
                                    string sCompNo = dr["CompanyCode"].ToString().Trim();
                                    // With auto-lock on, every month not already locked is set to
                                    // 1. If it was on and is now off, months that are locked are
                                    // set back to 0. If it is off and was off, nothing changes. A
                                    // company code of "ALL" is always skipped.
                                    if (p.SystemSetting.AutoLockPeriod)
                                    {
                                        if (sCompNo.ToUpper().Trim() != "ALL" && pra.GetLockPeriodValue(sCompNo, EPayrollSession.Country, dtPeriodUpdateLockStatus.ToString("yyyyMM")) != 1)
                                        {
                                            pra.SetLockPeriod(sCompNo, EPayrollSession.Country, dtPeriodUpdateLockStatus.ToString("yyyyMM"), 1);
                                        }
                                    }
                                    else if (iFinder && !p.SystemSetting.AutoLockPeriod)
                                    {
                                        if (sCompNo.ToUpper().Trim() != "ALL" && pra.GetLockPeriodValue(sCompNo, EPayrollSession.Country, dtPeriodUpdateLockStatus.ToString("yyyyMM")) == 1)
                                        {
                                            pra.SetLockPeriod(sCompNo, EPayrollSession.Country, dtPeriodUpdateLockStatus.ToString("yyyyMM"), 0);
                                        }
                                    }

                                }
                            }
                            while (dtPeriodUpdateLockStatus > dtPeriodFirstMonth);
                            pra.CloseDB();
                        }
                    }

                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
                // Refills the controls from the saved data after an insert or update; the early
                // returns above skip this reload.
                GetOneProfile();
            }
        }

        /// <summary>
        /// In add mode with existing profiles, rebinding selects the first profile, which is loaded
        /// before the buttons and dropdown view come back. Outside add mode the list is rebound and
        /// its first profile reloaded. Add mode is cleared either way.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (btnNew.CommandArgument == "AddNew")
            {
                if (ddlProfileCode.Items.Count > 0)
                {
                    ProfileCodeDataBind();
                    sProfileCode = ddlProfileCode.SelectedValue;
                    GetOneProfile();
                    btnEnableDisable(true);
                    ToggleProfileCode(false);
                }
            }
            else
            {
                ProfileCodeDataBind();
                sProfileCode = ddlProfileCode.SelectedValue;
                GetOneProfile();
            }
            this.btnNew.CommandArgument = "";
        }
        /// <summary>
        /// Deletes the selected profile for the current period and cycle. "DEFAULT" cannot be
        /// deleted. On result 0 the list is rebound and its first profile loaded; any other result
        /// shows nothing.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            int result = 0;
            PayPara1BALClient pba = new PayPara1BALClient();
            Profile p = new Profile();
            p.Code = ddlProfileCode.SelectedValue;
            p.Esetup0.PayrollCustomTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;
            if (p.Code == "DEFAULT")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Default setting cannot be delete.", false);
            }
            else
            {
                p.SystemSetting.Period.Value = LoginSession.Period;
                p.SystemSetting.Cycle.Code = LoginSession.Cycle;
                result = pba.Delete(p, accesstoken);
                if (result == 0)
                {
                    this.sProfileCode = string.Empty;
                    ProfileCodeDataBind();
                    sProfileCode = ddlProfileCode.SelectedValue.Trim();
                    GetOneProfile();
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                }
            }
        }

        protected void btnYesChangeMVC_Click(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs after all event handlers, so the user's access rights get the final say over button
        /// visibility.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }

        /// <summary>
        /// Applies the access row for node 400010, the same node id the menu link uses. Without a
        /// token or a matching row, the buttons keep their state. When add is "T" and edit is "F",
        /// Save and Cancel are hidden until New sets "AddNew", so a new profile can still be saved.
        /// </summary>
        private void UserAccess()
        {

            if (Session["EPayrollToken"] != null)
            {
                DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);
                dv.RowFilter = "NODE_ID = '400010'";

                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnNew.Visible = true;
                    }
                    else
                    {
                        btnNew.Visible = false;
                        btnCancel.Visible = false;
                    }

                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnDelete.Visible = true;
                    }
                    else
                    {
                        btnDelete.Visible = false;
                    }

                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        // With edit allowed but add not allowed, Save and Cancel are shown and New
                        // is hidden, so existing profiles can be changed but not created.
                        if (dv[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnSave.Visible = true;
                            btnNew.Visible = false;
                            btnCancel.Visible = true;
                        }
                    }
                    else
                    {
                        btnSave.Visible = false;
                        btnCancel.Visible = false;

                        if (btnNew.CommandArgument == "AddNew")
                        {
                            btnSave.Visible = true;
                            btnCancel.Visible = true;
                        }
                        else
                        {
                            btnSave.Visible = false;
                            btnCancel.Visible = false;
                        }
                    }
                }
            }
        }
    }
}
