/*
 * Manages payroll parameter profiles stored in PAYPARA1, where each row is keyed by PROFILECODE,
 * and lets the user view, create, edit and delete them. Page_Load reads the login and payroll
 * tokens from session and, on the first request, binds the drop-down lists and the profile list;
 * GetOneProfile then copies the selected row into the form, and PayparaDictionary turns the form
 * back into a column-to-value map for insert and update. Saving a new profile runs in one
 * transaction that copies the DEFAULT profile's PPARA_DR, PPARA_OT and PPARA_SF rows under the new
 * code and then inserts the TORMENEX and PAYPARA1 rows. The selected code travels between requests
 * in Session["profileCode"], and btnNew.CommandArgument holding "AddNew" marks add mode for Save
 * and Cancel. When the MVC cap text changes during an edit, a confirm popup offers to recompute
 * the career-progression MVC figures of the matching employees.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Bank;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using AjaxControlToolkit;
using WebControl = Lorrerex.WebUtil.WebControl;



namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class Default : EPayrollBasePage
    {
        /// <summary>
        /// Copied from the session's Payroll_Custom_TORMENEX value; when it is "1",
        /// btnYesChangeMVC_Click fetches employees through the TORMENEX adapter instead of the
        /// company adapter.
        /// </summary>
        private string IsKFCapplication = string.Empty;

        /// <summary>
        /// Multi-currency mode from the session token. "MULTI" shows the local currency controls,
        /// makes a currency required on save and makes the currency column part of the load and the
        /// saved fields.
        /// </summary>
        private string sMultiCur = string.Empty;

        /// <summary>
        /// Adapter for PAYPARA1 and its PPARA_DR, PPARA_OT and PPARA_SF child tables; every call
        /// passes DbConn by reference, so the adapter works on the page's connection and its
        /// transaction.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapters.CompanyAdapter adtGlobComp = new Lorrerex.eSolution.ePayroll.Adapters.CompanyAdapter();
        private EmployeeAdapter adtEmp = new EmployeeAdapter();

        /// <summary>
        /// Adapter for the TORMENEX companion row, which is inserted and deleted together with each
        /// PAYPARA1 row, and for one of the two MVC employee queries.
        /// </summary>
        private GlobalSetting_TORMENEX adtGlobTormenex = new Lorrerex.eSolution.ePayroll.Adapter.GlobalSetting_TORMENEX();
        /// <summary>
        /// Used here only for RoundNumber in UpdateMVC.
        /// </summary>
        private MVC adtMvc = new MVC();

        /// <summary>
        /// Scratch view and table shared by ProfileCodeDataBind and GetOneProfile; dt is
        /// overwritten by each load, so its contents are only valid right after the call that
        /// filled it.
        /// </summary>
        DataView dv;
        DataTable dt;
        /// <summary>
        /// The profile code the next load, copy or update works on. Page fields are rebuilt on
        /// every request, so Page_Load sets this again from the drop-down before any event handler
        /// runs.
        /// </summary>
        string sProfileCode;
        string sYear;
        string userID;
        string sCycle;
        string sPeriod;
        string country;
        /// <summary>
        /// Set only in btnSave_Click's edit path, from CheckMVCChange.
        /// </summary>
        bool bIsChangeMVCValue = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks this page's node in the master page menu as the current one.
            HtmlAnchor anc = (HtmlAnchor)Master.FindControl("node_4001030_400010");
            anc.Attributes.Add("class", "pressed");

            // Response.Redirect with a single argument ends the response, so nothing below runs
            // when either session token is missing.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");

            if (Session["LoginToken"] != null)
            {
                // Fills the period fields from the login token; they are set here on every
                // request.
                LoginToken LoginToken = (LoginToken)Session["LoginToken"];
                sYear = LoginToken.Year;
                userID = LoginToken.EmpNo;
                sCycle = LoginToken.Cycle;
                sPeriod = LoginToken.Period;
            }


            if (Session["EPayrollToken"] != null)
            {
                // The country is used by Clear to choose a default currency and is passed to both
                // MVC employee queries.
                country = ((EPayrollToken)Session["EPayrollToken"]).Country;

                IsKFCapplication = ((EPayrollToken)Session["EPayrollToken"]).Payroll_Custom_TORMENEX;
                sMultiCur = ((EPayrollToken)Session["EPayrollToken"]).sMultiCurrency;



                // Normalised to an empty string so the ToUpper call further down cannot fail on a
                // null value from the token.
                if (String.IsNullOrEmpty(sMultiCur))
                {
                    sMultiCur = string.Empty;
                }
            }


            // First request only: fill the lists and pick the profile to show. A code left in the
            // session wins over the top entry of the list, so coming back to the page reopens the
            // profile last used.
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
                    // With no stored code, ProfileCodeDataBind has already made the first, highest
                    // sorted code the selection.
                    sProfileCode = ddlProfileCode.SelectedValue.Trim();
                }

                ddlProfileCode.SelectedValue = sProfileCode;


                // Fills the form from the chosen row; on postbacks the controls keep their values
                // through view state instead.
                GetOneProfile();
            }

            // Decided on every request, so the currency controls always follow the current session
            // token.
            if (sMultiCur.ToUpper().Trim() == "MULTI")
            {
                lblLocalCurrency.Visible = true;
                ddlLocalCurrency.Visible = true;
            }
            else
            {
                lblLocalCurrency.Visible = false;
                ddlLocalCurrency.Visible = false;
            }

            // Every request starts with the list showing and the code text box hidden. Event
            // handlers run after Page_Load, so btnNew_Click can switch back to the text box in the
            // same response.
            ToggleProfileCode(false);

            // Cleared so that each response shows only the outcome of the current request.
            lblErrMsg.Text = string.Empty;
            lblSuccessMsg.Text = string.Empty;

            // Read again after the first-load block so postback handlers start from the code
            // currently selected in the list, and it is saved to the session for the next visit.
            sProfileCode = ddlProfileCode.SelectedValue.Trim();
            Session["profileCode"] = sProfileCode;
        }

        /// <summary>
        /// Runs after the event handlers, so the session gets the selection as it stands after a
        /// save, cancel or delete rebinds the list.
        /// </summary>
        protected void Page_Unload(Object sender, EventArgs e)
        {
            base.CloseDB();

            Session["profileCode"] = ddlProfileCode.SelectedValue.Trim();
        }

        /// <summary>
        /// Switches New and Delete together; btnNew_Click passes false so neither can be pressed
        /// while a new profile is being typed.
        /// </summary>
        private void btnEnableDisable(bool enable)
        {
            btnNew.Enabled = enable;
            btnDelete.Enabled = enable;
        }

        /// <summary>
        /// Switches Save, Cancel and Delete together; btnNew_Click enables them for add mode.
        /// </summary>
        private void btnEnableDisableNoData(bool enable)
        {
            btnSave.Enabled = enable;
            btnCancel.Enabled = enable;
            btnDelete.Enabled = enable;
        }

        /// <summary>
        /// The text box and the list are always shown opposite to each other: true shows the box
        /// for typing a new code, false shows the list of existing codes.
        /// </summary>
        private void ToggleProfileCode(bool visible)
        {
            txtProfileCode.Visible = visible;
            ddlProfileCode.Visible = !visible;
        }

        /// <summary>
        /// Both fill calls pass the same column arguments and differ only in the category value,
        /// "DAI" for the formula list and "CUR" for the currency list. The connection is closed
        /// right after, before the blank entries are added.
        /// </summary>
        private void DropDownDataBinding()
        {
            base.OpenDB();

            WebControl.FillDropDownList(DbConn, ddlFormula, "Code", "Code", "Desc", "Category", "DAI", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlLocalCurrency, "Code", "Code", "Desc", "Category", "CUR", "IsActive", "1", true);

            base.CloseDB();

            // Each list gets an empty entry at index 0, which is what shows when no stored value
            // is selected later.
            ddlDateFormat.Items.Insert(0, new ListItem("", ""));
            ddlLinkLeaveToModifyRecord.Items.Insert(0, new ListItem("", ""));
            ddlLinkClaimToModifyRecord.Items.Insert(0, new ListItem("", ""));

            ddlFormula.Items.Insert(0, new ListItem("", ""));
            ddlMSOScheme.Items.Insert(0, new ListItem("", ""));
            ddlMVCScheme.Items.Insert(0, new ListItem("", ""));
            ddlMVC.Items.Insert(0, new ListItem("", ""));
            ddlMVCMethod.Items.Insert(0, new ListItem("", ""));

            ddlLocalCurrency.Items.Insert(0, new ListItem("", ""));

            // Removes the "NONE" currency entry when it exists. The count test is above 1 because
            // the blank entry already counts as one item.
            if (ddlLocalCurrency.Items.Count > 1 && ddlLocalCurrency.Items.FindByValue("NONE") != null)
            {
                ddlLocalCurrency.Items.RemoveAt(ddlLocalCurrency.Items.IndexOf(ddlLocalCurrency.Items.FindByValue("NONE")));
            }
        }

        /// <summary>
        /// Puts the default values of a new profile into the form: for example a probation period
        /// of 3, a retirement age of 65, an MVC cap and default MVC of 10, a bonus factor of 1 and
        /// "DD/MM/YYYY" as the date format.
        /// </summary>
        private void Clear()
        {
            txtProfileCode.Text = string.Empty;
            txtProfileName.Text = string.Empty;
            ddlDateFormat.SelectedValue = "DD/MM/YYYY";
            txtProbationPeriod.Text = "3";
            ddlLinkLeaveToModifyRecord.SelectedValue = "N";
            ddlLinkClaimToModifyRecord.SelectedValue = "N";
            txtPayslipMessage1.Text = string.Empty;
            txtPaySlipMessage2.Text = string.Empty;
            txtEncashmentCode.Text = "SHIFT";
            ddlRoundingFormula.SelectedValue = string.Empty;
            ddlCPFMaxFormula.SelectedValue = "F";
            txtNSPCode.Text = string.Empty;
            txtRetiredAge.Text = "65";

            chkAutoConfirmationDueNotice.Checked = false;
            chkMidMonthPaySubjecttoCPF.Checked = true;
            chkEncashResignStaff.Checked = false;
            chkAutoDetectFWLLevyIfNPLAndAbsent.Checked = false;
            chkAddAdditionalCom.Checked = false;
            chkProreateNewHired.Checked = true;
            chkMidMonthCPFFactor.Checked = true;

            // Default prorate formula "01" and method "1", matching values that GetOneProfile can
            // also load from HIRE_TERMINATE_PRORATE and HIRE_TRMT_FLATDAY.
            ddlFormula.SelectedValue = "01";
            ddlMethod.SelectedValue = "1";
            txtBonusFactor.Text = "1";

            txtMVCMax.Text = "10";
            txtDefMvc.Text = "10";

            // Only in multi-currency mode for SINGAPORE is SGD preselected. When SGD is not in the
            // list the blank entry is chosen, which btnSave_Click then rejects until a currency is
            // picked.
            if (sMultiCur == "MULTI" && country == "SINGAPORE")
            {
                if (ddlLocalCurrency.Items.FindByValue("SGD") != null)
                {
                    ddlLocalCurrency.SelectedValue = "SGD";
                }
                else
                {
                    ddlLocalCurrency.SelectedValue = "";
                }
            }
        }

        /// <summary>
        /// Loads all PAYPARA1 rows into the table "sPaypara", keeps that table in
        /// Session["GetAllPayPara"] and binds the list of codes to it. An empty table empties the
        /// list and resets the form with Clear; any exception is shown through MsgBox.ErrCatch.
        /// </summary>
        private void ProfileCodeDataBind()
        {
            try
            {
                base.OpenDB();
                bool bResult = adtGlobComp.OpenTablePaypara1(ref DbConn, "sPaypara");
                // The connection is closed before the result is tested, so it is released on
                // failure too; DbConn.ErrMsg is still readable after the close.
                base.CloseDB();
                if (!bResult)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }
                dt = DbConn.dbDataSet.Tables["sPaypara"];

                Session["GetAllPayPara"] = dt;

                if (dt.Rows.Count > 0)
                {
                    dv = new DataView(dt);
                    // Descending order puts the highest code first, and after DataBind the first
                    // item is the selection. For codes "A", "B" and "DEFAULT" the list reads
                    // DEFAULT, B, A, so DEFAULT is selected.
                    dv.Sort = "PROFILECODE DESC";

                    ddlProfileCode.DataSource = dv;

                    ddlProfileCode.DataValueField = "PROFILECODE";
                    ddlProfileCode.DataTextField = "PROFILECODE";
                    ddlProfileCode.DataBind();

                    // On the first load, and whenever the code has been cleared (as
                    // btnDelete_Click does), the current code becomes the top entry of the rebound
                    // list.
                    if (!IsPostBack)
                    {
                        sProfileCode = ddlProfileCode.SelectedValue;
                    }

                    if (sProfileCode == string.Empty)
                    {
                        sProfileCode = ddlProfileCode.SelectedValue;
                    }
                }
                else
                {
                    // With no profiles the list is unbound so no stale codes remain, and the form
                    // goes back to its new-profile defaults.
                    ddlProfileCode.DataSource = null;
                    ddlProfileCode.DataBind();
                    Clear();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
            }
        }

        /// <summary>
        /// Loads the newly chosen profile; Page_Load has already put the posted selection into
        /// sProfileCode, and this repeats it before the load.
        /// </summary>
        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            sProfileCode = ddlProfileCode.SelectedValue;
            GetOneProfile();
        }

        /// <summary>
        /// Reads the PAYPARA1 row for sProfileCode into "sTblGetOneProfileCode" and copies its
        /// columns into the controls. A stored drop-down value is applied only when the list
        /// contains it, so an unknown value leaves the previous selection. Flag columns count as
        /// checked only when equal to "T". If no row is found the form is left unchanged.
        /// </summary>
        private void GetOneProfile()
        {
            try
            {
                base.OpenDB();
                bool bResult = adtGlobComp.GetOnePaypara1ByProfileCode(ref DbConn, "sTblGetOneProfileCode", sProfileCode);
                base.CloseDB();
                if (!bResult)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }
                dt = DbConn.dbDataSet.Tables["sTblGetOneProfileCode"];

                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    txtProfileCode.Text = dr["PROFILECODE"].ToString().Trim();
                    txtProfileName.Text = dr["PROFILEDESC"].ToString().Trim();
                    // Keeps the name as loaded so that the edit-path duplicate check in
                    // btnSave_Click can exclude this profile's own, unchanged name.
                    hfProfileName.Value = txtProfileName.Text.Trim();


                    // Every value read from the row is trimmed before it is compared with list
                    // values or shown, so padded database values still match the list items.
                    string datefromDB = dr["G_DATEFORMAT"].ToString().Trim();
                    if (ddlDateFormat.Items.FindByValue(datefromDB) != null)
                    {
                        ddlDateFormat.SelectedValue = datefromDB;
                    }
                    txtProbationPeriod.Text = dr["PROBATION_PRD"].ToString().Trim();
                    string leaveDB = dr["LINK_LEAVE"].ToString().Trim();
                    if (ddlLinkLeaveToModifyRecord.Items.FindByValue(leaveDB) != null)
                    {
                        ddlLinkLeaveToModifyRecord.SelectedValue = leaveDB;
                    }

                    string claimDB = dr["LINK_CLAIM"].ToString().Trim();
                    if (ddlLinkClaimToModifyRecord.Items.FindByValue(claimDB) != null)
                    {
                        ddlLinkClaimToModifyRecord.SelectedValue = claimDB;
                    }
                    txtPayslipMessage1.Text = dr["PAY_MESSAGE1"].ToString().Trim();
                    txtPaySlipMessage2.Text = dr["PAY_MESSAGE2"].ToString().Trim();
                    txtEncashmentCode.Text = dr["ANNUALCODE"].ToString().Trim();
                    string roundFormulaDB = dr["CODE7"].ToString().Trim();
                    if (ddlRoundingFormula.Items.FindByValue(roundFormulaDB) != null)
                    {
                        ddlRoundingFormula.SelectedValue = roundFormulaDB;
                    }

                    string malaysiaPayrollDB = dr["IS_MALAYSIA_PAYROLL"].ToString().Trim();
                    if (ddlCPFMaxFormula.Items.FindByValue(malaysiaPayrollDB) != null)
                    {
                        ddlCPFMaxFormula.SelectedValue = malaysiaPayrollDB;
                    }

                    txtNSPCode.Text = dr["CP38_CODE"].ToString().Trim();
                    txtRetiredAge.Text = dr["RETIRE_AGE"].ToString().Trim();

                    txtBonusFactor.Text = dr["DEFAULT_BFACTOR"].ToString().Trim();

                    // The currency column is read only in multi-currency mode, the same mode in
                    // which PayparaDictionary saves it.
                    if (sMultiCur == "MULTI")
                    {
                        string currDB = dr["LOCAL_CURR_CODE"].ToString().Trim();

                        if (ddlLocalCurrency.Items.FindByValue(currDB) != null)
                        {
                            ddlLocalCurrency.SelectedValue = currDB;
                        }
                    }

                    if (dr["ENABLE_CFUND"].ToString().Trim() == "T")
                    {
                        chkPaySubComFund.Checked = true;
                    }
                    else
                    {
                        chkPaySubComFund.Checked = false;
                    }

                    if (dr["AUTO_CONFIRMATION"].ToString().Trim() == "T")
                    {
                        chkAutoConfirmationDueNotice.Checked = true;
                    }
                    else
                    {
                        chkAutoConfirmationDueNotice.Checked = false;
                    }

                    if (dr["DEDUCT_MID_CPF"].ToString().Trim() == "T")
                    {
                        chkMidMonthPaySubjecttoCPF.Checked = true;
                    }
                    else
                    {
                        chkMidMonthPaySubjecttoCPF.Checked = false;
                    }

                    if (dr["CODE10"].ToString().Trim().Trim() == "T")
                    {
                        chkEncashResignStaff.Checked = true;
                    }
                    else
                    {
                        chkEncashResignStaff.Checked = false;
                    }

                    if (dr["CODE4"].ToString().Trim() == "T")
                    {
                        chkAutoDetectFWLLevyIfNPLAndAbsent.Checked = true;
                    }
                    else
                    {
                        chkAutoDetectFWLLevyIfNPLAndAbsent.Checked = false;
                    }

                    if (dr["ADDFUND"].ToString().Trim() == "T")
                    {
                        chkAddAdditionalCom.Checked = true;
                    }
                    else
                    {
                        chkAddAdditionalCom.Checked = false;
                    }

                    // This flag works the other way round from the others: "1" leaves the box
                    // unchecked and any other value checks it, matching PayparaDictionary, which
                    // saves "" when checked and "1" when not.
                    if (dr["ISINCPREFIXS"].ToString().Trim() == "1")
                    {
                        chkMidMonthCPFFactor.Checked = false;
                    }
                    else
                    {
                        chkMidMonthCPFFactor.Checked = true;
                    }

                    if (dr["IS_HIRE_TRMT_PRORATE"].ToString().Trim() == "T")
                    {
                        chkProreateNewHired.Checked = true;
                    }
                    else
                    {
                        chkProreateNewHired.Checked = false;
                    }

                    if (dr["ENABLE_SC_INJECT"].ToString().Trim() == "T")
                    {
                        chkEnableSriptInject.Checked = true;
                    }
                    else
                    {
                        chkEnableSriptInject.Checked = false;
                    }

                    string hireTerminateProrateDB = dr["HIRE_TERMINATE_PRORATE"].ToString().Trim();
                    if (ddlFormula.Items.FindByValue(hireTerminateProrateDB) != null)
                    {
                        ddlFormula.SelectedValue = hireTerminateProrateDB;
                    }

                    string hireTrmtFlatDayDB = dr["HIRE_TRMT_FLATDAY"].ToString().Trim();
                    if (ddlMethod.Items.FindByValue(hireTrmtFlatDayDB) != null)
                    {
                        ddlMethod.SelectedValue = hireTrmtFlatDayDB;
                    }

                    string oeaIraDB = dr["OEA_IRA"].ToString().Trim();
                    if (ddlMSOScheme.Items.FindByValue(oeaIraDB) != null)
                    {
                        ddlMSOScheme.SelectedValue = oeaIraDB;
                    }

                    string mvcDB = dr["MVC"].ToString().Trim();
                    if (ddlMVCScheme.Items.FindByValue(mvcDB) != null)
                    {
                        ddlMVCScheme.SelectedValue = mvcDB;
                    }
                    txtMVCMax.Text = string.Format("{0:n2}", System.Convert.ToDouble(dr["NVCCAP"].ToString().Trim()));

                    // Keeps the formatted cap as it was loaded; CheckMVCChange compares it with
                    // the text box on save to find out whether the cap was edited.
                    ViewState["txtMVCMax"] = txtMVCMax.Text;

                    string nvcroundDB = dr["NVCROUND"].ToString().Trim();
                    if (ddlMVC.Items.FindByValue(nvcroundDB) != null)
                    {
                        ddlMVC.SelectedValue = nvcroundDB;
                    }

                    txtDefMvc.Text = string.Format("{0:n2}", System.Convert.ToDouble(dr["DEF_MVCP"].ToString().Trim()));

                    // Stored in the same way as the cap, as the formatted text of the default MVC
                    // value.
                    ViewState["txtDefMvc"] = txtDefMvc.Text;

                    string code9DB = dr["CODE9"].ToString().Trim();
                    if (ddlMVCMethod.Items.FindByValue(code9DB) != null)
                    {
                        ddlMVCMethod.SelectedValue = code9DB;
                    }

                    txtMSOMax.Text = string.Format("{0:n2}", System.Convert.ToDouble(dr["MSOMAX"].ToString().Trim()));

                    txtMSOAddMax.Text = string.Format("{0:n2}", System.Convert.ToDouble(dr["MSOADDMAX"].ToString().Trim()));

                    // Makes the list show the code that was just loaded, which matters after a
                    // save or delete has rebound the list.
                    if (!string.IsNullOrEmpty(sProfileCode))
                    {
                        ddlProfileCode.SelectedValue = sProfileCode.Trim();
                    }

                    // HIRED_AGE is shown without its fractional part, so "55.00" becomes "55". An
                    // empty column leaves whatever the box already held.
                    string hiredAgeDB = dr["HIRED_AGE"].ToString().Trim();
                    if (!string.IsNullOrEmpty(hiredAgeDB))
                    {
                        txtHiredAge.Text = Math.Truncate(Convert.ToDecimal(hiredAgeDB)).ToString();
                    }


                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
            }
        }

        /// <summary>
        /// Enters add mode. The CommandArgument value is kept in the button's view state, so the
        /// later Save or Cancel postback can tell that a new profile is being entered. The form is
        /// then reset to defaults and focus goes to the new code box.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            ToggleProfileCode(true);
            btnNew.CommandArgument = "AddNew";
            btnEnableDisableNoData(true);

            btnEnableDisable(false);

            Clear();
            ((ScriptManager)(Master.FindControl("ScriptManager1"))).SetFocus(txtProfileCode.ClientID);
        }

        /// <summary>
        /// Builds the column-to-value map for PAYPARA1 from the form; the keys are the column names
        /// that GetOneProfile reads. PROFILECODE is left out: the insert path adds it and the
        /// update path uses it as the condition instead. Dictionary.Add throws on a repeated key,
        /// so each column can be added only once.
        /// </summary>
        protected Dictionary<string, object> PayparaDictionary()
        {
            Dictionary<string, object> dicFields = new Dictionary<string, object>();

            dicFields.Add("PROFILEDESC", txtProfileName.Text);
            dicFields.Add("G_DATEFORMAT", ddlDateFormat.SelectedValue);
            dicFields.Add("PROBATION_PRD", txtProbationPeriod.Text);
            dicFields.Add("LINK_LEAVE", ddlLinkLeaveToModifyRecord.SelectedValue);
            dicFields.Add("LINK_CLAIM", ddlLinkClaimToModifyRecord.SelectedValue);
            dicFields.Add("PAY_MESSAGE1", txtPayslipMessage1.Text);
            dicFields.Add("PAY_MESSAGE2", txtPaySlipMessage2.Text);
            dicFields.Add("ANNUALCODE", txtEncashmentCode.Text);
            dicFields.Add("CODE7", ddlRoundingFormula.SelectedValue);
            dicFields.Add("IS_MALAYSIA_PAYROLL", ddlCPFMaxFormula.SelectedValue);
            dicFields.Add("CP38_CODE", txtNSPCode.Text);
            dicFields.Add("RETIRE_AGE", txtRetiredAge.Text);
            // CODE2 and AUTO_ALLW are always written as "1", whatever the form holds.
            dicFields.Add("CODE2", "1");

            // Outside multi-currency mode the currency column is written as a database null
            // instead of a list value.
            if (sMultiCur == "MULTI")
            {
                dicFields.Add("LOCAL_CURR_CODE", ddlLocalCurrency.SelectedValue);
            }
            else
            {
                dicFields.Add("LOCAL_CURR_CODE", DBNull.Value);
            }

            dicFields.Add("AUTO_ALLW", "1");

            if (chkAutoConfirmationDueNotice.Checked == true)
            {
                dicFields.Add("AUTO_CONFIRMATION", "T");
            }
            else
            {
                dicFields.Add("AUTO_CONFIRMATION", "F");
            }

            if (chkMidMonthPaySubjecttoCPF.Checked == true)
            {
                dicFields.Add("DEDUCT_MID_CPF", "T");
            }
            else
            {
                dicFields.Add("DEDUCT_MID_CPF", "F");
            }

            if (chkEncashResignStaff.Checked == true)
            {
                dicFields.Add("CODE10", "T");
            }
            else
            {
                dicFields.Add("CODE10", "F");
            }

            if (chkAutoDetectFWLLevyIfNPLAndAbsent.Checked == true)
            {
                dicFields.Add("CODE4", "T");
            }
            else
            {
                dicFields.Add("CODE4", "F");
            }

            if (chkAddAdditionalCom.Checked == true)
            {
                dicFields.Add("ADDFUND", "T");
            }
            else
            {
                dicFields.Add("ADDFUND", "F");
            }

            // The inverted flag: checked saves an empty string and unchecked saves "1", matching
            // how GetOneProfile reads ISINCPREFIXS.
            if (chkMidMonthCPFFactor.Checked == true)
            {
                dicFields.Add("ISINCPREFIXS", "");
            }
            else
            {
                dicFields.Add("ISINCPREFIXS", "1");
            }

            if (chkProreateNewHired.Checked == true)
            {
                dicFields.Add("IS_HIRE_TRMT_PRORATE", "T");
            }
            else
            {
                dicFields.Add("IS_HIRE_TRMT_PRORATE", "F");
            }

            if (chkEnableSriptInject.Checked == true)
            {
                dicFields.Add("ENABLE_SC_INJECT", "T");
            }
            else
            {
                dicFields.Add("ENABLE_SC_INJECT", "F");
            }

            if (chkPaySubComFund.Checked == true)
            {
                dicFields.Add("ENABLE_CFUND", "T");
            }
            else
            {
                dicFields.Add("ENABLE_CFUND", "F");
            }

            double dDefaultBfactor = 1;

            if (!String.IsNullOrEmpty(txtBonusFactor.Text))
            {
                dDefaultBfactor = System.Convert.ToDouble(txtBonusFactor.Text);
            }

            dicFields.Add("DEFAULT_BFACTOR", dDefaultBfactor);

            dicFields.Add("HIRE_TERMINATE_PRORATE", ddlFormula.SelectedValue);
            dicFields.Add("HIRE_TRMT_FLATDAY", ddlMethod.SelectedValue);

            dicFields.Add("OEA_IRA", ddlMSOScheme.SelectedValue);
            dicFields.Add("MVC", ddlMVCScheme.SelectedValue);

            // The MVC and MSO amounts are passed as the text shown in the form, for example
            // "10.00" after a load.
            dicFields.Add("NVCCAP", txtMVCMax.Text);
            dicFields.Add("NVCROUND", ddlMVC.SelectedValue);
            dicFields.Add("DEF_MVCP", txtDefMvc.Text);
            dicFields.Add("CODE9", ddlMVCMethod.SelectedValue);

            dicFields.Add("MSOMAX", txtMSOMax.Text);
            dicFields.Add("MSOADDMAX", txtMSOAddMax.Text);

            // HIRED_AGE is added only when the box holds text, and that text must parse as a
            // decimal.
            if (!String.IsNullOrEmpty(txtHiredAge.Text))
            {
                dicFields.Add("HIRED_AGE", Convert.ToDecimal(txtHiredAge.Text));
            }


            if (btnNew.CommandArgument == "AddNew")
            {
                dicFields.Add("HRS_WRK_PERYR", "2288");
                dicFields.Add("DAYRATE_FMLR_CODE", "01");
                dicFields.Add("NPLRATE_FMLR_CODE", "01");
                dicFields.Add("PREMIUM", Convert.ToDouble("02"));
                dicFields.Add("OTRATE_FMLR_CODE", "1");
                dicFields.Add("CODE6", "6");
                dicFields.Add("OT_CEILING_BASIC", "1");
                dicFields.Add("OT_CEILING_MIN", "0");
                dicFields.Add("OT_CEILING_MAX", "99999");
                dicFields.Add("CODE5", "2");
                dicFields.Add("SHF_AVG_MTH", "0");
                dicFields.Add("CODE12", "02");
                dicFields.Add("CODE15", "B");
                dicFields.Add("ON_NPL", "T");
                dicFields.Add("ON_NPLHOUR", "T");
                dicFields.Add("ON_ABSENT", "T");
                dicFields.Add("ON_SHF", "T");
                dicFields.Add("ON_RESTDAY", "T");
                dicFields.Add("ON_OT", "T");
            }

            return dicFields;
        }

        /// <summary>
        /// Copies the DEFAULT profile's PPARA_DR rows (DAY_DESC and DAILY_HOUR) to the code typed
        /// in the text box, inside the transaction that btnSave_Click has started. On a failed read
        /// or insert it rolls back, closes the connection and returns false; when DEFAULT has no
        /// rows there is nothing to copy and it returns true.
        /// </summary>
        protected Boolean GeneratePPARA_DR()
        {
            sProfileCode = txtProfileCode.Text.Trim();

            if (!adtGlobComp.OpenTableHoursDay(ref DbConn, true, "sTblDr", "DEFAULT"))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return false;
            }

            // The DEFAULT rows are read on the same connection and in the same transaction as the
            // inserts that follow.
            DataTable dtHoursDay = DbConn.dbDataSet.Tables["sTblDr"];

            if (dtHoursDay.Rows.Count > 0)
            {
                for (int i = 0; i < dtHoursDay.Rows.Count; i++)
                {
                    Dictionary<string, object> dictDrFields = new Dictionary<string, object>();
                    dictDrFields.Add("DAY_DESC", dtHoursDay.Rows[i]["DAY_DESC"].ToString());
                    dictDrFields.Add("DAILY_HOUR", dtHoursDay.Rows[i]["DAILY_HOUR"].ToString());
                    dictDrFields.Add("PROFILECODE", sProfileCode.Trim());

                    if (!adtGlobComp.InsertPParaDr(ref DbConn, true, dictDrFields))
                    {
                        DbConn.TransRollback();
                        base.CloseDB();
                        return false;
                    }

                }
                return true;
            }
            else
            {
                return true;
            }


        }

        /// <summary>
        /// Copies the DEFAULT profile's PPARA_OT rows to the new code in the same way. Every listed
        /// column is carried over as its string form, and only PROFILECODE is replaced.
        /// </summary>
        protected Boolean GeneratePPARA_OT()
        {
            sProfileCode = txtProfileCode.Text.Trim();

            if (!adtGlobComp.OpenTableOTRate(ref DbConn, true, "sTblOT", "DEFAULT"))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return false;
            }

            DataTable dtOT = DbConn.dbDataSet.Tables["sTblOT"];

            if (dtOT.Rows.Count > 0)
            {
                for (int i = 0; i < dtOT.Rows.Count; i++)
                {
                    Dictionary<string, object> dictOtRateFields = new Dictionary<string, object>();

                    dictOtRateFields.Add("PROFILECODE", sProfileCode.Trim());
                    dictOtRateFields.Add("OTTYPE", dtOT.Rows[i]["OTTYPE"].ToString());
                    dictOtRateFields.Add("OT_DESC", dtOT.Rows[i]["OT_DESC"].ToString());
                    dictOtRateFields.Add("OT_RATE", dtOT.Rows[i]["OT_RATE"].ToString());
                    dictOtRateFields.Add("IS_OT_CURR", dtOT.Rows[i]["IS_OT_CURR"].ToString());
                    dictOtRateFields.Add("OT_STATUS", dtOT.Rows[i]["OT_STATUS"].ToString());
                    dictOtRateFields.Add("IS_FUND", dtOT.Rows[i]["IS_FUND"].ToString());
                    dictOtRateFields.Add("IS_VOLUNTARY", dtOT.Rows[i]["IS_VOLUNTARY"].ToString());
                    dictOtRateFields.Add("IS_SOCSO", dtOT.Rows[i]["IS_SOCSO"].ToString());
                    dictOtRateFields.Add("IS_NPL", dtOT.Rows[i]["IS_NPL"].ToString());
                    dictOtRateFields.Add("IS_TAX", dtOT.Rows[i]["IS_TAX"].ToString());
                    dictOtRateFields.Add("IS_SAL", dtOT.Rows[i]["IS_SAL"].ToString());
                    dictOtRateFields.Add("IS_GRP", dtOT.Rows[i]["IS_GRP"].ToString());
                    dictOtRateFields.Add("SHF_AVG_MTH", dtOT.Rows[i]["SHF_AVG_MTH"].ToString());
                    dictOtRateFields.Add("OT_ORD_ADD_WAGE", dtOT.Rows[i]["OT_ORD_ADD_WAGE"].ToString());
                    dictOtRateFields.Add("IS_PRORATE_HIRE_TERMINATE", dtOT.Rows[i]["IS_PRORATE_HIRE_TERMINATE"].ToString());

                    dictOtRateFields.Add("SDF_PERCENT", dtOT.Rows[i]["SDF_PERCENT"].ToString());
                    dictOtRateFields.Add("SDF_MAX", dtOT.Rows[i]["SDF_MAX"].ToString());
                    dictOtRateFields.Add("SDF_MIN", dtOT.Rows[i]["SDF_MIN"].ToString());


                    // The first failed insert rolls back every copy made so far in the
                    // transaction, including the PPARA_DR rows copied before this method.
                    if (!adtGlobComp.InsertPParaOT(ref DbConn, true, dictOtRateFields))
                    {
                        DbConn.TransRollback();
                        base.CloseDB();
                        return false;
                    }

                }
                return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Copies the DEFAULT profile's PPARA_SF rows (status, description, rate, the IS_ flags and
        /// OTH1 to OTH5) to the new code, following the same pattern of rolling back on failure and
        /// returning true when there are no rows.
        /// </summary>
        protected Boolean GeneratePPARA_SF()
        {
            sProfileCode = txtProfileCode.Text.Trim();

            if (!adtGlobComp.OpenTableSFSetup(ref DbConn, true, "sTblSF", "DEFAULT"))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return false;
            }

            DataTable dtSFSetup = DbConn.dbDataSet.Tables["sTblSF"];

            if (dtSFSetup.Rows.Count > 0)
            {
                for (int i = 0; i < dtSFSetup.Rows.Count; i++)
                {
                    Dictionary<string, object> dictSFFields = new Dictionary<string, object>();

                    dictSFFields.Add("PROFILECODE", sProfileCode.Trim());
                    dictSFFields.Add("SHIFT_STATUS", dtSFSetup.Rows[i]["SHIFT_STATUS"].ToString());
                    dictSFFields.Add("SHIFT_DESC", dtSFSetup.Rows[i]["SHIFT_DESC"].ToString());
                    dictSFFields.Add("RATE", dtSFSetup.Rows[i]["RATE"].ToString());

                    dictSFFields.Add("IS_FUND", dtSFSetup.Rows[i]["IS_FUND"].ToString());
                    dictSFFields.Add("IS_VOLUNTARY", dtSFSetup.Rows[i]["IS_VOLUNTARY"].ToString());
                    dictSFFields.Add("IS_SOCSO", dtSFSetup.Rows[i]["IS_SOCSO"].ToString());
                    dictSFFields.Add("IS_OT", dtSFSetup.Rows[i]["IS_OT"].ToString());
                    dictSFFields.Add("IS_NPL", dtSFSetup.Rows[i]["IS_NPL"].ToString());
                    dictSFFields.Add("IS_TAX", dtSFSetup.Rows[i]["IS_TAX"].ToString());
                    dictSFFields.Add("IS_GRP", dtSFSetup.Rows[i]["IS_GRP"].ToString());

                    dictSFFields.Add("OTH1", dtSFSetup.Rows[i]["OTH1"].ToString());
                    dictSFFields.Add("OTH2", dtSFSetup.Rows[i]["OTH2"].ToString());
                    dictSFFields.Add("OTH3", dtSFSetup.Rows[i]["OTH3"].ToString());
                    dictSFFields.Add("OTH4", dtSFSetup.Rows[i]["OTH4"].ToString());
                    dictSFFields.Add("OTH5", dtSFSetup.Rows[i]["OTH5"].ToString());

                    if (!adtGlobComp.InsertPParaSF(ref DbConn, true, dictSFFields))
                    {
                        DbConn.TransRollback();
                        base.CloseDB();
                        return false;
                    }

                }
                return true;
            }
            else
            {
                return true;
            }
        }




        /// <summary>
        /// Saves the form. In add mode it checks for duplicates, copies the DEFAULT child rows and
        /// inserts the new profile in one transaction; otherwise it updates the selected PAYPARA1
        /// row. In multi-currency mode a blank currency stops the save before any database work is
        /// done.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (sMultiCur == "MULTI" && ddlLocalCurrency.SelectedValue.ToString() == "")
            {
                MsgBox.ErrPrompt(this.Page, "Currency should not be blank.");
                return;
            }

            if (btnNew.CommandArgument == "AddNew")
            {
                base.OpenDB();
                // The result is taken as true when the value is not yet in use, since false leads
                // to the duplicate code and duplicate name messages below. The two checks cover
                // the code and the name of the new profile.
                Boolean IsProfileCodeNotDuplicate = DbConn.ChkPrim(txtProfileCode.Text, string.Empty, true, "PAYPARA1", "PROFILECODE");
                Boolean IsProfileNameNotDuplicateForAdd = DbConn.ChkPrim(txtProfileName.Text, string.Empty, true, "PAYPARA1", "PROFILEDESC");

                // These three checks decide which child tables still need a copy of the DEFAULT
                // rows, so a table that already holds rows for this code is not copied again.
                Boolean IsProfileCodeNotExistDR = DbConn.ChkPrim(txtProfileCode.Text.Trim(), string.Empty, true, "PPARA_DR", "PROFILECODE");
                Boolean IsProfileCodeNotExistOT = DbConn.ChkPrim(txtProfileCode.Text.Trim(), string.Empty, true, "PPARA_OT", "PROFILECODE");
                Boolean IsProfileCodeNotExistSF = DbConn.ChkPrim(txtProfileCode.Text.Trim(), string.Empty, true, "PPARA_SF", "PROFILECODE");
                base.CloseDB();

                if (IsProfileCodeNotDuplicate == true)
                {
                    if (IsProfileNameNotDuplicateForAdd == true)
                    {

                        try
                        {
                            Boolean PARA_DR = false;
                            Boolean PARA_OT = false;
                            // The copies and the two inserts share this one transaction, so they
                            // are committed together or not at all.
                            base.OpenDB();
                            DbConn.TransBegin();

                            if (IsProfileCodeNotExistDR == true)
                            {
                                PARA_DR = GeneratePPARA_DR();

                            }
                            if (IsProfileCodeNotExistOT == true)
                            {
                                PARA_OT = GeneratePPARA_OT();
                            }

                            // The PPARA_SF copy runs under the same condition as the other two,
                            // but only the PPARA_DR and PPARA_OT results decide whether the
                            // profile rows are inserted below.
                            if (!(IsProfileCodeNotExistSF == false))
                            {
                                GeneratePPARA_SF();
                            }


                            // Both flags start as false and become true only after a successful
                            // copy. For example, if PPARA_DR already holds rows for this code,
                            // PARA_DR stays false and the else branch rolls everything back.
                            if (PARA_DR == true && PARA_OT != false)
                            {
                                Dictionary<string, object> dicFields = PayparaDictionary();

                                // Added here because PayparaDictionary never includes PROFILECODE.
                                dicFields.Add("PROFILECODE", txtProfileCode.Text);

                                Dictionary<string, object> dicFields_TORMENEX = new Dictionary<string, object>();
                                dicFields_TORMENEX.Add("PROFILECODE", txtProfileCode.Text);

                                // The TORMENEX row is inserted before PAYPARA1, inside the same
                                // transaction, so a failure in either one rolls back the copied
                                // child rows as well.
                                if (!adtGlobTormenex.InsertPayparaTORMENEX(ref DbConn, true, dicFields_TORMENEX))
                                {
                                    DbConn.TransRollback();
                                    base.CloseDB();
                                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                    lblErrMsg.Text = DbConn.ErrMsg;
                                    return;
                                }

                                if (!adtGlobComp.InsertPaypara1(ref DbConn, true, dicFields))
                                {
                                    DbConn.TransRollback();
                                    base.CloseDB();
                                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                    lblErrMsg.Text = DbConn.ErrMsg;
                                    return;
                                }

                                // Commit happens only after every insert has succeeded; after it,
                                // the list is rebound so the new code appears and is then selected
                                // and loaded.
                                DbConn.TransCommit();
                                base.CloseDB();

                                lblSuccessMsg.Text = "SAVE SUCCESSFUL";

                                sProfileCode = txtProfileCode.Text;

                                ProfileCodeDataBind();
                                ddlProfileCode.SelectedValue = sProfileCode;
                                GetOneProfile();

                                // Leaves add mode: the marker is cleared, New and Delete are
                                // enabled again and the list of codes is shown instead of the text
                                // box.
                                btnNew.CommandArgument = string.Empty;
                                btnNew.Enabled = true;
                                btnEnableDisable(true);
                                ToggleProfileCode(false);

                                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "SYSTEM SETTING");
                            }
                            else { DbConn.TransRollback(); base.CloseDB(); }

                        }
                        catch (Exception ex)
                        {

                            MsgBox.ErrCatch(this.Page, ex);
                            DbConn.TransRollback();
                            base.CloseDB();
                        }
                        finally
                        { DbConn.TransRollback(); base.CloseDB(); }
                    }
                    else
                    {
                        // The new code is free but the name is already in use; the typed values
                        // stay in the form and focus moves to the name box.
                        DbConn.TransRollback();
                        base.CloseDB();
                        lblErrMsg.Text = "DUPLICATE PROFILE NAME.";
                        JqueryMsgBox(this.Page, false, lblErrMsg.Text, "SYSTEM SETTING");
                        txtProfileName.Focus();
                    }
                }
                else
                {
                    // The typed code already exists in PAYPARA1, so nothing is copied or inserted.
                    DbConn.TransRollback();
                    base.CloseDB();
                    lblErrMsg.Text = "DUPLICATE PROFILE CODE.";
                    JqueryMsgBox(this.Page, false, lblErrMsg.Text, "SYSTEM SETTING");
                }

            }
            else
            {
                // In the edit path, a changed MVC cap shows the confirm popup. The profile update
                // below still runs in this request; employee figures are recomputed only if the
                // user then confirms, which posts back to btnYesChangeMVC_Click.
                bIsChangeMVCValue = CheckMVCChange();

                if (bIsChangeMVCValue)
                {
                    mpeConfirmChageMVC.Show();
                }

                base.OpenDB();
                // The name loaded into hfProfileName is passed along with the new name so that
                // keeping the profile's own name does not count as a duplicate.
                Boolean IsProfileNameNotDuplicate = DbConn.ChkPrim(txtProfileName.Text, hfProfileName.Value, false, "PAYPARA1", "PROFILEDESC");
                base.CloseDB();

                if (IsProfileNameNotDuplicate == true)
                {
                    try
                    {
                        Dictionary<string, object> dicCondition = new Dictionary<string, object>();
                        // The condition is the code selected in the list; the code itself cannot
                        // be edited, because the code text box is hidden outside add mode.
                        dicCondition.Add("PROFILECODE", ddlProfileCode.SelectedValue);
                        Dictionary<string, object> dicFields = PayparaDictionary();
                        base.OpenDB();
                        bool bolResult = adtGlobComp.UpdatePaypara1(ref DbConn, false, dicFields, dicCondition);
                        base.CloseDB();

                        if (!bolResult)
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            lblErrMsg.Text = DbConn.ErrMsg;
                        }
                        else
                        {
                            lblSuccessMsg.Text = "UPDATE SUCCESSFUL";

                            // The row is reloaded after the update so the form shows the stored
                            // values and the view state copies of the MVC fields match what was
                            // saved.
                            sProfileCode = ddlProfileCode.SelectedValue;
                            sProfileCode = ddlProfileCode.SelectedValue.Trim();
                            GetOneProfile();

                            btnEnableDisable(true);
                            JqueryMsgBox(this.Page, true, MsgBoxMessageType.Update, "SYSTEM SETTING");
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.ErrCatch(this.Page, ex);
                    }
                }
                else
                {
                    lblErrMsg.Text = "DUPLICATE PROFILE NAME.";
                    JqueryMsgBox(this.Page, false, lblErrMsg.Text, "SYSTEM SETTING");
                    txtProfileName.Focus();
                }
            }
        }

        /// <summary>
        /// Discards unsaved input by reloading from the database. In add mode this happens only
        /// when the list has codes; with an empty list the form stays as it is. Both paths leave
        /// add mode.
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
            btnNew.CommandArgument = "";
        }

        /// <summary>
        /// Deletes the selected profile. DEFAULT cannot be deleted because it is the template whose
        /// child rows new profiles copy.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (ddlProfileCode.SelectedValue != "DEFAULT")
            {
                try
                {
                    Dictionary<string, object> dicCondition = new Dictionary<string, object>();
                    dicCondition.Add("PROFILECODE", ddlProfileCode.SelectedValue);

                    base.OpenDB();
                    // The profile row, its three child tables, its prorate allowance rows and its
                    // TORMENEX row are all deleted in one transaction under the same PROFILECODE
                    // condition.
                    DbConn.TransBegin();
                    // All six deletes run even when an earlier one fails, and their results are
                    // checked together afterwards; any single failure rolls back the whole set.
                    Boolean PayParaResult = adtGlobComp.DeletePaypara1(ref DbConn, true, dicCondition);
                    Boolean PPARA_DRResult = adtGlobComp.DeletePParaDR(ref DbConn, true, dicCondition);
                    Boolean PPARA_OTResult = adtGlobComp.DeletePParaOT(ref DbConn, true, dicCondition);
                    Boolean PPARA_SFResult = adtGlobComp.DeletePParaSF(ref DbConn, true, dicCondition);

                    Boolean Prorate_AllowResult = adtEmp.DeleteProrateAllowance(ref DbConn, true, dicCondition);

                    Boolean TORMENEX_PAYPARA_Result = adtGlobTormenex.DeletePayparaTORMENEX(ref DbConn, true, dicCondition);


                    if (!(PayParaResult && PPARA_DRResult && PPARA_OTResult && PPARA_SFResult && Prorate_AllowResult && TORMENEX_PAYPARA_Result))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                    }
                    else
                    {
                        DbConn.TransCommit();
                        base.CloseDB();

                        lblSuccessMsg.Text = "DATA DELETED";

                        // Cleared so that ProfileCodeDataBind selects the top entry of the rebound
                        // list, which then becomes the profile shown.
                        sProfileCode = string.Empty;

                        ProfileCodeDataBind();
                        sProfileCode = ddlProfileCode.SelectedValue.Trim();
                        GetOneProfile();

                        JqueryMsgBox(this.Page, true, MsgBoxMessageType.Delete, "SYSTEM SETTING");
                    }
                }
                catch (Exception ex)
                {
                    DbConn.TransRollback();
                    base.CloseDB();
                    // The label shows the full exception text, stack trace included.
                    lblErrMsg.Text = ex.ToString();
                    MsgBox.ErrCatch(this.Page, ex);
                }
            }
            else
            {
                lblErrMsg.Text = "DEFAULT PROFILE CODE CAN NOT DELETE.";
                MsgBox.ErrPrompt(this.Page, lblErrMsg.Text);
            }
        }

        /// <summary>
        /// Reports whether the MVC cap text differs from the text saved in view state when the
        /// profile was loaded. It is a plain string comparison, so a loaded "10.00" against a typed
        /// "12" gives true, and so does a typed "10", since the text differs even though the number
        /// is the same.
        /// </summary>
        protected Boolean CheckMVCChange()
        {
            Boolean IsChange = false;
            string result = string.Empty;
            string sTxtMVCMax = string.Empty;

            if (ddlMVCScheme.SelectedValue == "0")
            { IsChange = false; }

            // Relies on GetOneProfile having stored the cap in view state when the profile was
            // loaded.
            string sMVCMax = ViewState["txtMVCMax"].ToString().Trim();
            sTxtMVCMax = txtMVCMax.Text.Trim();

            if (sMVCMax != sTxtMVCMax)
            {
                IsChange = true;
                return IsChange;
            }

            return IsChange;

        }

        /// <summary>
        /// Runs when the user confirms the MVC popup. It reads the matching employees for the
        /// current profile code and country, then recomputes and updates their career-progression
        /// rows in one transaction and shows a success prompt.
        /// </summary>
        protected void btnYesChangeMVC_Click(object sender, EventArgs e)
        {

            // Local table that the chosen adapter fills through its ref parameter; it hides the
            // page's dt field.
            DataTable dt = null;
            base.OpenDB();
            try
            {
                // When the session flag is "1", employees are fetched through the TORMENEX adapter;
                // otherwise they come from the company adapter. Both queries fill the same table
                // that UpdateMVC reads.
                if (IsKFCapplication == "1")
                {
                    if (!adtGlobTormenex.GetEmployeeMVCNotCategory(ref DbConn, ref dt, sProfileCode, country))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }
                }
                else
                {
                    if (!adtGlobComp.GetEmpByCountryProfileForMVC(ref DbConn, ref dt, sProfileCode, country))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }
                }

                // The transaction begins after the employee read, so it covers only the updates
                // made by UpdateMVC.
                DbConn.TransBegin();
                UpdateMVC(dt);
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.ToString());
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }

            DbConn.TransCommit();
            base.CloseDB();

            lblSuccessMsg.Text = "Re-generate Employee MVC Successful.";

            MsgBox.MsgPrompt(this.Page, lblSuccessMsg.Text);
        }

        /// <summary>
        /// Recomputes the MVC fields for each employee row using the cap typed in txtMVCMax.
        /// NVCPERCENT and NVCMAX both become the cap, and NVCACCUM is the new salary times cap /
        /// 100. NVC uses the new salary when the method is "M" and the old salary otherwise. For
        /// example, with a cap of 10, a new salary of 3000 and an old salary of 2800, NVCACCUM is
        /// 300 and NVC is 300 under "M" or 280 under any other method. A blank cap updates nothing.
        /// </summary>
        protected void UpdateMVC(DataTable dtTemp)
        {

            Dictionary<string, object> dicFields = null;
            Dictionary<string, object> condFields = null;

            // These values are declared outside the loop, so when a row's AIPERCENT or ANNUALINC
            // is empty, the value from the previous row (or 0 for the first row) is what gets
            // written.
            int iCareerID = 0;
            double d3_NVCPercent = 0;
            double d4_NVC = 0;
            double d5_NVCACCUM = 0;

            double d_NVCPercent = 0;
            double d_NVCMax = 0;

            double d_NEWSAL = 0;
            double d_OLDSAL = 0;

            double d_MaxNVC = 0;

            double dAIPERCENT = 0;
            double dANNUALINC = 0;

            string s_MVCMethod = string.Empty;
            string s_NVCROUND = string.Empty;

            s_MVCMethod = ddlMVCMethod.SelectedValue;
            s_NVCROUND = ddlMVC.SelectedValue;

            if (!string.IsNullOrEmpty(txtMVCMax.Text))
            {
                d_MaxNVC = Convert.ToDouble(txtMVCMax.Text);

                foreach (DataRow dr in dtTemp.Rows)
                {

                    // Each row is updated by its CAREERID, so the query must return that column
                    // along with NEW_SALARY, OLD_SALARY, AIPERCENT and ANNUALINC.
                    iCareerID = Convert.ToInt32(dr["CAREERID"].ToString());
                    condFields = new Dictionary<string, object>();
                    condFields.Add("CAREERID", iCareerID);

                    d_NEWSAL = Convert.ToDouble(dr["NEW_SALARY"].ToString());
                    d_OLDSAL = Convert.ToDouble(dr["OLD_SALARY"].ToString());

                    d3_NVCPercent = d_MaxNVC;
                    d_NVCMax = d_MaxNVC;
                    d5_NVCACCUM = d_NEWSAL * (d_NVCMax / 100);

                    string s_NVCPercent = dr["NVCPERCENT"].ToString();
                    if (!string.IsNullOrEmpty(s_NVCPercent))
                    {
                        d_NVCPercent = Convert.ToDouble(s_NVCPercent);
                    }

                    string s_AIPERCENT = dr["AIPERCENT"].ToString();
                    if (!string.IsNullOrEmpty(s_AIPERCENT))
                    {
                        dAIPERCENT = Convert.ToDouble(s_AIPERCENT);
                    }

                    string s_ANNUALINC = dr["ANNUALINC"].ToString();
                    if (!string.IsNullOrEmpty(s_ANNUALINC))
                    {
                        dANNUALINC = Convert.ToDouble(s_ANNUALINC);
                    }


                    string s_NVCMax = dr["NVCMAX"].ToString();
                    if (!string.IsNullOrEmpty(s_NVCMax))
                    {
                        d_NVCPercent = Convert.ToDouble(s_NVCMax);
                    }

                    // The method value comes from ddlMVCMethod, the list that GetOneProfile loads
                    // from CODE9.
                    if (s_MVCMethod == "M")
                    {
                        d4_NVC = d_NEWSAL * (d3_NVCPercent / 100);
                    }
                    else
                    {
                        d4_NVC = d_OLDSAL * (d3_NVCPercent / 100);
                    }

                    // ddlMVC chooses the rounding: "1" gives 1 decimal place, "3" gives 2, "4"
                    // gives 3 and "5" gives 5. Any other value, including the blank entry, writes
                    // the figures unrounded. All six values saved for the row are rounded the same
                    // way.
                    if (s_NVCROUND == "1")      //1DP
                    {
                        d3_NVCPercent = adtMvc.RoundNumber(d3_NVCPercent, 1);
                        d_NVCMax = adtMvc.RoundNumber(d_NVCMax, 1);
                        d5_NVCACCUM = adtMvc.RoundNumber(d5_NVCACCUM, 1);
                        d4_NVC = adtMvc.RoundNumber(d4_NVC, 1);

                        dAIPERCENT = adtMvc.RoundNumber(dAIPERCENT, 1);
                        dANNUALINC = adtMvc.RoundNumber(dANNUALINC, 1);
                    }
                    if (s_NVCROUND == "3")
                    {
                        d3_NVCPercent = adtMvc.RoundNumber(d3_NVCPercent, 2);
                        d_NVCMax = adtMvc.RoundNumber(d_NVCMax, 2);
                        d5_NVCACCUM = adtMvc.RoundNumber(d5_NVCACCUM, 2);
                        d4_NVC = adtMvc.RoundNumber(d4_NVC, 2);

                        dAIPERCENT = adtMvc.RoundNumber(dAIPERCENT, 2);
                        dANNUALINC = adtMvc.RoundNumber(dANNUALINC, 2);
                    }
                    if (s_NVCROUND == "4")
                    {
                        d3_NVCPercent = adtMvc.RoundNumber(d3_NVCPercent, 3);
                        d_NVCMax = adtMvc.RoundNumber(d_NVCMax, 3);
                        d5_NVCACCUM = adtMvc.RoundNumber(d5_NVCACCUM, 3);
                        d4_NVC = adtMvc.RoundNumber(d4_NVC, 3);

                        dAIPERCENT = adtMvc.RoundNumber(dAIPERCENT, 3);
                        dANNUALINC = adtMvc.RoundNumber(dANNUALINC, 3);
                    }
                    if (s_NVCROUND == "5")      //5DP
                    {
                        d3_NVCPercent = adtMvc.RoundNumber(d3_NVCPercent, 5);
                        d_NVCMax = adtMvc.RoundNumber(d_NVCMax, 5);
                        d5_NVCACCUM = adtMvc.RoundNumber(d5_NVCACCUM, 5);
                        d4_NVC = adtMvc.RoundNumber(d4_NVC, 5);

                        dAIPERCENT = adtMvc.RoundNumber(dAIPERCENT, 5);
                        dANNUALINC = adtMvc.RoundNumber(dANNUALINC, 5);
                    }

                    // Six columns are written for each row: the four MVC figures and the two
                    // annual increment values carried over from the row.
                    dicFields = new Dictionary<string, object>();

                    dicFields.Add("NVCPERCENT", d3_NVCPercent);
                    dicFields.Add("NVCMAX", d_NVCMax);
                    dicFields.Add("NVC", d4_NVC);
                    dicFields.Add("NVCACCUM", d5_NVCACCUM);

                    dicFields.Add("AIPERCENT", dAIPERCENT);
                    dicFields.Add("ANNUALINC", dANNUALINC);

                    // A failed update rolls back every row updated so far in this transaction,
                    // closes the connection and stops the loop.
                    if (!adtEmp.UpdateCareerProgression(ref DbConn, true, dicFields, condFields))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }

                }//end foreach

            }//end if


        }
    }
}
