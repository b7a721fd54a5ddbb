/*
 * Lets a user view and maintain the bank accounts of the employee selected on the N_EMS master
 * page of an ASP.NET Web Forms payroll setup screen. Page_Load builds the AccessToken and sets
 * control visibility from the session's country, currency mode and customization code. Event
 * handlers then load a record into the single- or multi-currency form or save it, and
 * Page_PreRender rebinds the grid and the employer bank list from the service and applies user
 * rights last. Saves go through SaveBankMaster (all grid rows, or the multi-currency form via
 * SaveMultiCurrency) or through SaveBankSingleCurrency, each calling EmployeeBALClient. Hidden
 * fields such as hfTransID, hfNewAdd, EditMultiCurr and hfEmpID carry the edit state across
 * postbacks and decide which save path runs, while static page methods serve client-side duplicate
 * checks, employee autocomplete and employer account lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.CodeService;
using AjaxControlToolkit;
using System.Web.Services;
using System.Web.Script.Serialization;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    using Bank = Lorrerex.eSolution.ePayroll.BO.Bank;
    public partial class N_EMSBank : EPayrollBasePage
    {
        #region "Declaration"

        /// <summary>
        /// Selected employee number. Instance fields are rebuilt on every request, so each handler
        /// reads it again from the master page's text box or dropdown before using it rather than
        /// relying on a value set earlier.
        /// </summary>
        private string empID;
        private string empName = "";
        private string XQuery;
        private string UQuery;
        /// <summary>
        /// Only Master_New_Click fills this, from the employee's default currency. Every request
        /// starts with it empty, so Clear, which runs earlier in that handler, finds no default and
        /// selects the blank currency item instead.
        /// </summary>
        private string sDefaultCurr = string.Empty;
        /// <summary>
        /// Set to true by the handlers that load or switch records, and reset to false by
        /// RestrictedUser on a denial. Page_PreRender uses it only to decide whether the
        /// resident-status section's visibility is recomputed; both branches rebind the employer
        /// bank list and the grid.
        /// </summary>
        private bool IsPageRefresh = false;
        /// <summary>
        /// Reset to 0 in Page_Load and after each save handler; the shown code never sets it to any
        /// other value.
        /// </summary>
        private int _ShowDuplicateAcc = 0;
        /// <summary>
        /// Built in Page_Load from session values before any postback event handler runs, so
        /// instance methods can pass it to every service call. Static page methods cannot reach it
        /// and build their own with GetAccessTokenStatic.
        /// </summary>
        AccessToken accesstoken;
        /// <summary>
        /// Master page toolbar buttons looked up in Page_Load. They stay null until then, so
        /// handlers and Page_PreRender depend on Page_Load having run first. btnNew's
        /// CommandArgument holds "AddNew" while a new record is being entered, and as a Button
        /// property it is kept in view state across postbacks.
        /// </summary>
        Button btnNew;
        Button btnDelete;
        Button btnSave;
        public int ShowDuplicateAcc
        {
            get { return _ShowDuplicateAcc; }
            set { _ShowDuplicateAcc = value; }
        }
        /// <summary>
        /// Value of the "generate_bank_branch" setup parameter, read again on every request. "1"
        /// switches the page to dropdown bank selection with a derived branch, the same behaviour
        /// as the customization check it is always paired with.
        /// </summary>
        public string AutoGenerateBaranch = string.Empty;
        /// <summary>
        /// Backed by session under "old_object", so the value lasts across requests rather than
        /// only for this page instance.
        /// </summary>
        public object Session_old_object
        {
            get { return Session["old_object"]; }
            set { Session["old_object"] = value; }
        }
        #endregion
        #region "Page Load"
        /// <summary>
        /// Runs on each request before the event handlers. It looks up master controls and builds
        /// the access token; on the first request it also initialises hidden fields, dropdowns and
        /// the payroll flags. On every request it sets control visibility by country and currency
        /// mode and registers the client dialogs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The node ID matches the row UserAccess filters on, so page access and the per-row
            // edit and delete rights come from the same user-access entry.
            Master.PageAccess = "200012";

            ShowDuplicateAcc = 0;
            HtmlAnchor htmlAncDownload = (HtmlAnchor)Master.FindControl("linkBank");
            htmlAncDownload.Attributes.Add("class", "nav-link active");
            // Created here so the event handlers that run later in this request can use it for
            // service calls.
            accesstoken = GetAccessToken();

            btnNew = (Button)Master.FindControl("btnNew");

            btnDelete = (Button)Master.FindControl("btnDelete");
            btnSave = (Button)Master.FindControl("btnSave");

            // The master delete button stays hidden at load. In the shown code, deletion goes
            // through btnDeleteRecord_Click, which uses the row index posted in hf_GridIndex.
            btnDelete.Visible = false;

            // The bank clearing-code row appears only when the session currency mode is "MULTI"
            // and the additional clearing-code flag is "1"; otherwise it keeps its markup
            // visibility.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                if (EPayrollSession.Additional_BankClearCode == "1")
                    trBankCC.Visible = true;
            }

            BaseAdapter baseAdapter = new BaseAdapter();
            // Read on every request, postbacks included, because this public field does not
            // persist between requests.
            AutoGenerateBaranch = baseAdapter.LoadSetupParam("generate_bank_branch", "ePayroll");

            if (!Page.IsPostBack)
            {
                // First request only: the add marker, the edit marker and the selected transaction
                // ID are cleared so the page opens in plain grid mode.
                hfNewAdd.Value = string.Empty;
                EditMultiCurr.Value = string.Empty;
                hfTransID.Value = "";

                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin",
                            "btnChange","btnDeleteRecord"};


                // Dropdown bank mode: the free-text bank ID and its browse button are replaced by
                // ddlBANK, which is bound only on the first request. The branch is then derived on
                // save instead of typed.
                if (EPayrollSession.Customize_Company == "LORREVEX" ||
                   AutoGenerateBaranch == "1")
                {
                    lblBankId.Text = "Bank";
                    txtBank.Visible = false;
                    btnBankMasterBrowse.Visible = false;
                    ddlBANK.Visible = true;
                    BindddlBank();
                }
            }
            // Registered on every request so the delete button causes a full postback instead of
            // an asynchronous partial one.
            ScriptManager.GetCurrent(Page).RegisterPostBackControl(btnDeleteRecord);
            try
            {
                // When either the login token or the database token is missing from session, the
                // user is redirected to the timeout page.
                if (Session["LoginToken"] == null || Session["DbToken"] == null)
                    Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");

                //Reset Message
                lblErrorMessage.Text = string.Empty;
                lblLocalBank.Text = string.Empty;

                // Cleared on each request, so it only holds an account number when EmpBnkDataBind
                // fills it later in the same request.
                hfOldBankAcc.Value = string.Empty;
                if (!Page.IsPostBack)
                {
                    UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();

                    hfNewAdd.Value = "";

                    // This four-part test (session currency mode "MULTI" or one of three
                    // customization codes) recurs across the page; the comments below call it
                    // multi-currency mode. Here it decides whether the currency and country
                    // dropdowns are loaded, or whether the employer bank and resident-status
                    // sections are hidden instead.
                    if (EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
                    {
                        DropdownBind();
                    }
                    else
                    {
                        divEmployerBank.Visible = false;
                        divResidentStatus.Visible = false;
                    }

                    // ShowDropdownList "F" means the master page selects employees by text box,
                    // otherwise by dropdown. The same branch is repeated wherever empID is needed.
                    if (EPayrollSession.ShowDropdownList == "F")
                    {
                        empID = Master.txtEmpID_Master.Text;
                        empName = Master.txtEmpName_Master.Text;
                    }
                    else
                    {
                        empID = Master.ddlEmp_Master.SelectedValue;
                    }

                    // Both flags go to hidden fields as "T" or "F". The first says whether the
                    // employee has a non-zero nett wage row for the current period and cycle; the
                    // second says whether the user may edit the payroll record node for that
                    // cycle.
                    hfIsHavePayRecord.Value = hasPayrollData();
                    hfIsAllowModifyPayRecord.Value = ModifyPayRecord_UserAccess();
                }

                hfXQUERY.Value = XQuery;
                hfUQuery.Value = UQuery;

                //For multi currency only

                if (EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
                {
                    lblCurrencyCode.Visible = true;
                    ddlCurrencyCode.Visible = true;
                    chkMultipleCur.Visible = true;
                    // Customization codes whose currency mode is not "MULTI" still show the first
                    // multiple-currency box but hide the second one.
                    if (EPayrollSession.sMultiCurrency != "MULTI")
                    {
                        chkMultipleCur2.Visible = false;
                    }
                }
                else
                {
                    lblCurrencyCode.Visible = false;
                    ddlCurrencyCode.Visible = false;
                    chkMultipleCur.Visible = false;
                }


                if (EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
                {
                    // Passed to client script as "T" or "F", using the same multi-currency test.
                    hfIsMultiCurrency.Value = "T";
                }
                else
                {
                    hfIsMultiCurrency.Value = "F";
                }

                // Employee search opens as a dialog that hosts EmployeeSearch.aspx in an iframe
                // and is bound to the master's search button.
                JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");

                LoadValidationDialog(350, false);
                // The bank master browse dialog targets the multi-currency form (param=2) or the
                // single-currency form (param=1). Only the single-currency layout also binds the
                // add-new dialog to the master New button.
                if (EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
                {
                    string url1 = "../PayrollCodeSetup/N_BankMasterSetup.aspx?param=2";
                    JQueryDialogAppendIFrame(btnBankMasterBrowse2.ID, "Bank Master", 750,395, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, url1);
                }
                else
                {
                    string url = "../PayrollCodeSetup/N_BankMasterSetup.aspx?param=1";
                    JQueryDialog("divAddNewDialog", btnNew.ID, "Employee Bank", 600, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, true);
                    JQueryDialogAppendIFrame(btnBankMasterBrowse.ID, "Bank Master", 750,395, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, url);
                }

                JqueryConfirmDialog(85);
                JqueryConfirmDialog("YES", "NO");
            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message);
            }

            if (EPayrollSession.Country == "INDONESIA")
            {
                txtBank.MaxLength = 7; //"Eg: Bank Central Asia (BCA) is 014. Bank Oversea-Chinese Banking Corporation is 021."
                txtBranch.MaxLength = 40;//"Eg: Sumatra is 308. Jakarta is 313. Central Java is 317. East Java is 322."
            }

            if (EPayrollSession.Country != "MALAYSIA")
                trMalaysia.Visible = false;

            // The branch box is read-only in dropdown bank mode because SaveBankSingleCurrency
            // derives the branch and writes it back into this box before saving.
            if (EPayrollSession.Customize_Company == "LORREVEX" ||
                AutoGenerateBaranch == "1")
                txtBranch.Attributes.Add("readonly", "readonly");

            if (EPayrollSession.sMultiCurrency.Trim().ToUpper() == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
                txtAccount2.MaxLength = 40;
        }

        /// <summary>
        /// Returns false, after showing a denial message, when a restricted user (sIsResUser "Y")
        /// has selected their own employee record. Every save and delete handler calls it first and
        /// stops on false. Both sides are trimmed and upper-cased, so a profile number " e001 " and
        /// a selection "E001" match and are denied. Non-restricted users, and restricted users
        /// working on other employees, get true.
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
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                    return false;
                }
            }

            return true;
        }
        #endregion
        #region "Page_PreRender"
        /// <summary>
        /// Runs after all event handlers, so the grid and employer bank list are rebound here from
        /// the service and show what the handlers have just saved or deleted. User rights and
        /// pending-change highlighting are applied only after this rebind because they act on the
        /// newly created grid rows.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {

            // Kept hidden at render regardless of what a handler did with it.
            btnDelete.Visible = false;
            if (IsPageRefresh == false)
            {
                // The employer bank section is shown and rebound for one customization code or for
                // Malaysia, which is the same condition under which saves write the employer bank
                // account.
                if (EPayrollSession.Customize_Company == "TPL" || EPayrollSession.Country == "MALAYSIA")
                {
                    EmployerBankDataBind();
                    divEmployerBank.Visible = true;
                }
                else
                {
                    divEmployerBank.Visible = false;
                }


                if (EPayrollSession.Country == "MALAYSIA")
                    divResidentStatus.Visible = true;
                else
                    divResidentStatus.Visible = false;

                getAllEmpBank();
            }
            else
            {
                if (EPayrollSession.Customize_Company == "TPL" || EPayrollSession.Country == "MALAYSIA")
                {
                    EmployerBankDataBind();
                    divEmployerBank.Visible = true;
                }
                else
                {
                    divEmployerBank.Visible = false;
                }
                getAllEmpBank();
               
            }

            // Marks the page clean at render, so the data just bound is not treated as a change by
            // the client dirty flag.
            SetDirtyOff();
            // Must follow getAllEmpBank, because it hides the edit and delete buttons inside the
            // grid rows that binding has just created.
            UserAccess();

            // While a record is open for edit, New is disabled. Otherwise, unless a new record is
            // being added, the master navigation controls are re-enabled.
            if (EditMultiCurr.Value == "edit")
            {
                btnNew.Enabled = false;
            }
            else
            {
                if (btnNew.CommandArgument != "AddNew")
                    Master.DisableAndEnable(true, "");
            }


            // With EMS approval on, grid headers and cells that have unapproved audit changes for
            // this employee are coloured red.
            if (EPayrollSession.EmsApproval == "Y")
            {
                if (EPayrollSession.ShowDropdownList == "F")
                    empID = Master.txtEmpID_Master.Text;
                else
                    empID = Master.ddlEmp_Master.SelectedValue;

                HiglightPendingDataLabel(empID);
            }
        }
        #endregion
        #region "Access Token"
        /// <summary>
        /// Applies the rights row for node "200012". Each grid row's select button is hidden unless
        /// ALLOW_EDIT is "T", and its delete button is hidden unless ALLOW_DELETE is "T". With no
        /// token in session or no matching row, nothing is hidden.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvUser = new DataView(dt);
                dvUser.RowFilter = "NODE_ID = '200012'";
                if (dvUser != null && dvUser.Count > 0)
                {
                    Button imgSelect = null;
                    // This local variable shadows the page's master delete button and refers to
                    // each row's own delete button.
                    Button btnDelete = null;
                    for (int i = 0; i < gvEmpBank.Rows.Count; i++)
                    {
                        imgSelect = (Button)gvEmpBank.Rows[i].FindControl("imgSelect");
                        btnDelete = (Button)gvEmpBank.Rows[i].FindControl("btnDelete");

                        if (dvUser[0]["ALLOW_EDIT"].ToString() == "T")
                        {

                        }
                        else
                        {
                            imgSelect.Visible = false;
                        }

                        if (dvUser[0]["ALLOW_DELETE"].ToString() == "T")
                        {

                        }
                        else
                        {
                            btnDelete.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the employee's chosen employer bank code and company code, then the employer bank
        /// accounts for the country and that company. The list is cached in
        /// Session["EmployerBankDt"] for GetEmployerBankAccountBySelectedValue. The account
        /// matching the employee's code goes into txtEmployerBankAccount, and the whole list is
        /// bound to the dropdown with a blank first item.
        /// </summary>
        protected void EmployerBankDataBind()
        {
            EmployerBankSetup obj = new EmployerBankSetup();
            List<EmployerBankSetup> list = new List<EmployerBankSetup>();
            BankBALClient _obj = new BankBALClient();
            EmployerBankSetup objEr = new EmployerBankSetup();
            EmployeeBALClient objEmp = new EmployeeBALClient();

            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }

            objEr.EMP_NO = empID;
            // Only the first returned row is read below.
            DataSet ds = objEmp.GetEmployerBankCodeByEmpNo(objEr, accesstoken);

            if (ds != null && ds.Tables.Count > 0)
            {
                if (ds.Tables[0] != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Kept in a hidden field so that getAllEmpBank can reselect the same code
                        // in the dropdown after rebinding.
                        hfErBankCode.Value = ds.Tables[0].Rows[0]["ER_BANK_CODE"].ToString().Trim();
                        lblEmployerCompanyCode.Text = ds.Tables[0].Rows[0]["COMPANY_CODE"].ToString().Trim();

                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            string BankResidentStatus = ds.Tables[0].Rows[0]["BANKRESIDENTSTATUS"].ToString().Trim();
                            // The stored value "T" ticks the box; any other value leaves it
                            // unchecked.
                            chkBankResidentStatus.Checked = BankResidentStatus == "T" ? true : false;
                        }
                    }
                }
            }

            obj.COUNTRY = EPayrollSession.Country;
            // Uses the company code just read. If no employer row was found, the label keeps
            // whatever text it already had.
            obj.COMPANYCODE = lblEmployerCompanyCode.Text;
            list = _obj.LoadDataForEmployerBank(obj, accesstoken);

            DataTable dt = list.ToTable();

            if (dt.Rows.Count > 0)
            {
                try
                {
                    Session["EmployerBankDt"] = dt;
                    txtEmployerBankAccount.Value = string.Empty;

                    // Recomputed with full guards. With no employer row the code is empty, so only
                    // accounts with a blank bank code can match.
                    string sEmployerBankCode = (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0) ? ds.Tables[0].Rows[0]["ER_BANK_CODE"].ToString().Trim() : string.Empty;

                    // The loop does not break, so if several rows share the code, the last row's
                    // account number is shown.
                    foreach (DataRow dr in dt.Rows)
                    {
                        string sAccNo = dr["ACCOUNT_NO"].ToString().Trim();
                        string sBankCode = dr["ER_BANK_CODE"].ToString().Trim();
                        if (sBankCode == sEmployerBankCode)
                        {
                            txtEmployerBankAccount.Value = sAccNo;
                        }
                    }

                    ddlEmployerBankAccount.Items.Clear();
                    ddlEmployerBankAccount.SelectedValue = null;
                
                    // Binding a DataTable uses its DefaultView, so the list appears sorted
                    // ascending by the table's second column.
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                    ddlEmployerBankAccount.DataSource = dt;
                    ddlEmployerBankAccount.DataBind();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

            }
            // Added whether or not rows were bound, so an empty selection is always possible. The
            // grid save path rejects that empty selection when a row has an account number.
            ddlEmployerBankAccount.Items.Insert(0, new ListItem("", ""));
        }

        #endregion



        #region "btnEmploeeLoadData_Click"

        /// <summary>
        /// Reloads the grid for the newly chosen employee; Page_PreRender binds it once more
        /// afterwards.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            getAllEmpBank();
        }

        #endregion
        #region "PageEvents"

        /// <summary>
        /// Master events are wired in Init so the handlers are attached before the postback events
        /// of the master's buttons are raised.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterNewButton_Click += new EventHandler(Master_New_Click);
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterDeleteButton_Click += new EventHandler(Master_Delete_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
        }
        /// <summary>
        /// Opens an empty new-record form. It sets the edit and add markers that SaveBankMaster
        /// tests and clears the inputs. In multi-currency mode it also preselects the employee's
        /// default currency and "SWF" routing, then swaps the grid panel for the multi-currency
        /// panel.
        /// </summary>
        protected void Master_New_Click(object sender, EventArgs e)
        {

            if (!RestrictedUser()) return;

            EditMultiCurr.Value = "edit";
            EmployeeBALClient _obj = new EmployeeBALClient();
            Employee emp = new Employee();
            CompanyCountry comp = new CompanyCountry();
            emp.No = empID;
            emp.COUNTRY_NAME = EPayrollSession.Country;

            // The "AddNew" argument stays in view state until a save or close resets it, and it
            // keeps Page_PreRender from re-enabling the master navigation.
            btnNew.CommandArgument = "AddNew";
            hfNewAdd.Value = "addnew";
            Clear();
            IsPageRefresh = true;

            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }

            if (EPayrollSession.sMultiCurrency.Trim().ToUpper() == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
            {
                hfAccount.Value = string.Empty;
                emp.No = empID;
                // The service returns the employee's default currency, which is selected only if
                // the dropdown contains it.
                sDefaultCurr = _obj.GetDefaultCurrencyCode(emp, accesstoken);
                if (ddlB_Curreny.Items.FindByValue(sDefaultCurr) != null)
                    ddlB_Curreny.SelectedValue = sDefaultCurr;
                btnOtherBankCacel.Enabled = false;
                chkDefaultBank2.Enabled = true;
                ddlB_InfoBeneRout.SelectedValue = "SWF";
                chkB_Currency.Checked = true;
                pnlMultiPage.Visible = true;
                pnlGridView.Visible = false;

                // In Malaysia the currency is forced to MYR, with a warning first when the code
                // list has no such entry.
                if (ddlB_Curreny.Items.FindByValue("MYR") == null && EPayrollSession.Country == "MALAYSIA")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please go to Code Setup Page to add Default Code.{ Currency: MYR }");
                }
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    ddlB_Curreny.SelectedValue = "MYR";
                }


                // The master Save button is registered for a full, not partial, postback while the
                // multi-currency form is open.
                ScriptManager.GetCurrent(Page).RegisterPostBackControl(btnSave);
            }
            else
            {
                pnlMultiPage.Visible = false;
                pnlGridView.Visible = true;
            }
        }
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            SaveBankMaster();
        }


        /// <summary>
        /// Main save. In edit or add mode under multi-currency mode, it saves the single record in
        /// the multi-currency form through SaveMultiCurrency and then updates the employer bank
        /// account. Otherwise it walks every grid row, builds one Bank per row with amount,
        /// percent, currency and default flag, sends them in one UpdateEmpBankGrid call, and can
        /// refresh the payroll bank transactions. Exceptions are shown as messages, not thrown.
        /// </summary>
        protected void SaveBankMaster()
        {

            if (!RestrictedUser()) return;
            try
            {
                EmployeeBALClient _obj = new EmployeeBALClient();
                Bank objb;
                List<Bank> lst = new List<Bank>();
                Employee objemp = new Employee();

                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                    empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                //To check id hidden field value with drop down value
                if (hfEmpID.Value.Trim() != empID.Trim())
                {
                    // hfEmpID holds the employee whose rows getAllEmpBank last bound. If the
                    // master selection now differs, the posted grid belongs to another employee,
                    // so nothing is saved.
                    MsgBoxPayroll(Page, MessageIcon.Error, "Something went wrong. Please refresh the page.");
                    return;
                }

                // Set by Master_New_Click or imgSelect_Click; the grid path below runs only when
                // neither marker is set.
                if (EditMultiCurr.Value == "edit" || hfNewAdd.Value == "addnew")
                {
                    Bank objBank = new Bank();

                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        objBank.CurrencyCode.Value = "SGD";
                    }
                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        objBank.CurrencyCode.Value = "IDR";
                    }
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        objBank.CurrencyCode.Value = "MYR";
                    }
                    if (EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
                    {
                        if (btnNew.CommandArgument == "AddNew")
                        {
                            if (txtBankId2.Text.Trim().ToUpper() == "CASH")
                            {
                                objBank.Bank_ID = "CASH";
                            }
                            if (txtBankId2.Text.Trim().ToUpper() == "CHEQ")
                            {
                                objBank.Bank_ID = "CHEQ";
                            }
                            if (txtBankId2.Text.Trim().ToUpper() == "HOLD")
                            {
                                objBank.Bank_ID = "HOLD";
                            }
                        }
                        // Stops here when the record save failed or was denied, so the employer
                        // bank account is not updated after a failed save.
                        if (!SaveMultiCurrency()) return;

                        objemp.No = empID;

                        //'update employer bank account
                        if (EPayrollSession.Customize_Company == "TPL" ||
                            EPayrollSession.Country == "MALAYSIA")
                        {
                            // The employer bank account and resident status are saved for one
                            // customization code or Malaysia, stamped with the login period and
                            // cycle.
                            EmployerBankSetup objEmployerBank = new EmployerBankSetup();

                            objEmployerBank.EMP_NO = empID;
                            objEmployerBank.ER_BANK_CODE = ddlEmployerBankAccount.SelectedValue;
                            objEmployerBank.Period.Value = LoginSession.Period;
                            objEmployerBank.Cycle.Code = LoginSession.Cycle;

                            objEmployerBank.BankResidentStatus = chkBankResidentStatus.Checked ? "T" : "F";

                            _obj.UpdateEmployerBankByEmpNo(objEmployerBank, accesstoken);

                            // Updated so that the rebind in Page_PreRender reselects the value
                            // just saved.
                            hfErBankCode.Value = ddlEmployerBankAccount.SelectedValue;
                        }
                        objemp.Period.Value = LoginSession.Period;
                        objemp.Cycle.Code = LoginSession.Cycle;

                        objemp.Bank = lst;
                        _obj.UpdateEmpBankGrid(objemp, accesstoken);

                        // An empty hfTransID is reported as a save of a new record; any other
                        // value is reported as an update.
                        if (hfTransID.Value == "")
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
                        }


                        if (Page.IsValid)
                        {
                            SetDirtyOff();
                        }

                        // Returns from the form panel to the grid and clears the markers below, so
                        // the next save takes the grid path.
                        if (EditMultiCurr.Value == "edit" || hfNewAdd.Value == "addnew")
                        {
                            pnlGridView.Visible = true;
                            pnlMultiPage.Visible = false;
                        }


                        hfTransID.Value = "";
                        hfNewAdd.Value = string.Empty;
                        EditMultiCurr.Value = string.Empty;
                    }
                }
                else
                {
                    // Grid path: isDefallt records that a default row has already been chosen, and
                    // IsPercent records that it was chosen by a 100 percent share.
                    int i = 0;
                    bool isDefallt = false;
                    bool IsPercent = false;

                    string sBankUpdateStatus;


                    for (int irow = 0; irow < gvEmpBank.Rows.Count; irow++)
                    {

                        objb = new Bank();
                        TextBox txt = (TextBox)gvEmpBank.Rows[irow].FindControl("txtAmount");
                        TextBox txt1 = (TextBox)gvEmpBank.Rows[irow].FindControl("txtPercent");
                        CheckBox chk = (CheckBox)gvEmpBank.Rows[irow].FindControl("chkGvIsDefault");
                        // The grid's first data key is the row's transaction ID.
                        int transId = Convert.ToInt32(gvEmpBank.DataKeys[irow].Value);
                        string currency = gvEmpBank.Rows[irow].Cells[9].Text.Trim();
                        string refno = gvEmpBank.Rows[irow].Cells[11].Text.Trim();
                        // Empty bound cells render as "&nbsp;", so that text is removed to get an
                        // empty value.
                        currency = currency.Replace("&nbsp;", "");
                        refno = refno.Replace("&nbsp;", "");

                        TextBox txtbaccno = (TextBox)gvEmpBank.Rows[irow].FindControl("txtBankAccountNo");

                        if (EPayrollSession.Customize_Company == "TPL" ||
                            EPayrollSession.Country == "MALAYSIA")
                        {
                            // An account number without a chosen employer bank account stops the
                            // whole save before any service call, so none of the rows are written.
                            if (txtbaccno.Text.Trim() != string.Empty)
                            {
                                if (ddlEmployerBankAccount.SelectedValue == string.Empty)
                                {
                                    MsgBoxPayroll(Page, MessageIcon.Warning, "Employer bank account cannot be blank.");
                                    return;
                                }
                            }
                        }

                        // A blank percent is treated as 0. The text box itself is changed, so the
                        // parse below and GetTotalPercent read the same value.
                        if (string.IsNullOrEmpty(txt1.Text))
                        {
                            txt1.Text = "0";
                        }

                        if (txt.Text == string.Empty)
                        {
                            // NaN marks a blank amount; GetAmount turns it back into an empty
                            // string when the grid renders.
                            objb.Amount = double.NaN;
                        }
                        else
                        {
                            // Text that is not a number throws here and is reported by the catch
                            // below. Because the service calls come after the loop, nothing is
                            // saved.
                            objb.Amount = Convert.ToDouble(txt.Text);

                        }


                        objb.Percent_ = Convert.ToDouble(txt1.Text);

                        // Rows are scanned in order, and the first row that has exactly 100
                        // percent, or a ticked default box outside dropdown bank mode, becomes the
                        // default. Rows after it skip both tests and keep the Is_Default value the
                        // Bank object was created with. Example: percents 40 (ticked) then 100
                        // make the first row the default, because the tick is seen first.
                        if (isDefallt == false)
                        {

                            if (Convert.ToDouble(txt1.Text) == 100)
                            {
                                IsPercent = true;
                                objb.Is_Default = "T";
                                isDefallt = true;
                            }
                            else
                            {
                                objb.Is_Default = "F";
                            }

                        }

                        if (isDefallt == false && IsPercent == false)
                        {
                            if (EPayrollSession.Customize_Company != "LORREVEX" && AutoGenerateBaranch != "1")
                            {
                                objb.Is_Default = chk.Checked ? "T" : "F";

                                if (chk.Checked)
                                {
                                    objb.Is_Default = "T";
                                    isDefallt = true;
                                }
                            }
                        }
                        // Only the default row carries bank ID, branch, account, employee and
                        // reference. The other rows send just amount, percent, transaction ID and
                        // currency.
                        if (objb.Is_Default == "T")
                        {
                            objb.Bank_ID = gvEmpBank.Rows[irow].Cells[7].Text;
                            objb.Bank_Branch = gvEmpBank.Rows[irow].Cells[8].Text;
                            objb.Bank_Ac_No = txtbaccno.Text;
                            objb.Employee.No = empID;
                            objb.Reference_no = refno;
                        }

                        objb.Is_Delete = "0";
                        objb.TransactionID = transId;
                        objb.CurrencyCode.Value = currency;

                        // A row without a currency falls back to the country's currency; countries
                        // other than these three leave it empty.
                        if (currency == string.Empty)
                        {
                            if (EPayrollSession.Country == "SINGAPORE")
                            {
                                objb.CurrencyCode.Value = "SGD";
                            }
                            if (EPayrollSession.Country == "INDONESIA")
                            {
                                objb.CurrencyCode.Value = "IDR";
                            }
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                objb.CurrencyCode.Value = "MYR";
                            }
                        }
                        lst.Add(objb);
                    }

                    objemp.No = empID;

                    //'Pass the AUTO GENERATE BANK BRANCH CODE
                    objemp.AutoGenerateBranchCode = AutoGenerateBaranch;

                    //'update employer bank account
                    if (EPayrollSession.Customize_Company == "TPL" ||
                        EPayrollSession.Country == "MALAYSIA")
                    {
                        EmployerBankSetup objEmployerBank = new EmployerBankSetup();

                        objEmployerBank.EMP_NO = empID;
                        objEmployerBank.ER_BANK_CODE = ddlEmployerBankAccount.SelectedValue;
                        objEmployerBank.Period.Value = LoginSession.Period;
                        objEmployerBank.Cycle.Code = LoginSession.Cycle;

                        objEmployerBank.BankResidentStatus = chkBankResidentStatus.Checked ? "T" : "F";

                        _obj.UpdateEmployerBankByEmpNo(objEmployerBank, accesstoken);

                        hfErBankCode.Value = ddlEmployerBankAccount.SelectedValue;
                    }
                    objemp.Period.Value = LoginSession.Period;
                    objemp.Cycle.Code = LoginSession.Cycle;

                    objemp.Bank = lst;
                    _obj.UpdateEmpBankGrid(objemp, accesstoken);


                    sBankUpdateStatus = string.Empty;

                    // hfIsUpdatePayRecord is filled on the client. When it is "T", the bank
                    // transaction records for the current period are rebuilt so payroll follows
                    // the new bank details.
                    if (hfIsUpdatePayRecord.Value == "T")
                        sBankUpdateStatus = UpdateBankTrxRecord();

                    // UpdateBankTrxRecord returns "", "Success" or a failure text. A text
                    // containing "not tally" is shown as information, any other failure as an
                    // error, and "" or "Success" leads to the normal save message.
                    if (sBankUpdateStatus.Contains("not tally"))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Info, sBankUpdateStatus + ". Please go to modify record to verify.");
                    }
                    else if (sBankUpdateStatus != "" && sBankUpdateStatus != "Success")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Failed to update Payroll with latest bank details." + sBankUpdateStatus + ". Please go to modify record to verify.");
                    }
                    else
                    {
                        if (hfTransID.Value == "")
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
                        }
                    }

                    if (Page.IsValid)
                    {
                        SetDirtyOff();
                    }

                    if (EditMultiCurr.Value == "edit" || hfNewAdd.Value == "addnew")
                    {
                        pnlGridView.Visible = true;
                        pnlMultiPage.Visible = false;
                    }

                    hfTransID.Value = "";
                    hfNewAdd.Value = string.Empty;
                    EditMultiCurr.Value = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Errors from parsing, the guard checks or the services are shown rather than
                // rethrown, so the toolbar reset below still runs.
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }

            // In multi-currency mode, New is re-enabled and the master delete disabled whenever
            // the method reaches this point, including after a handled error; the early returns
            // above skip it.
            if (EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
            {
                btnNew.Enabled = true;
                btnDelete.Enabled = false;
            }
        }
        /// <summary>
        /// Saves the record in the single-currency form. It resolves bank ID and branch (typed, or
        /// chosen from ddlBANK with a derived branch) and decides insert or update from hfTransID.
        /// It marks the record changed when bank, branch or account differ from the loaded values,
        /// then calls SaveEmpBank. Known service errors are mapped to messages and others are
        /// rethrown; afterwards the form inputs are cleared.
        /// </summary>
        protected void SaveBankSingleCurrency()
        {

            if (!RestrictedUser()) return;

            EmployeeBALClient _obj = new EmployeeBALClient();
            Bank objBank = new Bank();

            Employee emp = new Employee(objBank);
            Button btnDelete;

            try
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    emp.Bank[0].BankClearCode = txtB_BankClearingCode.Text.ToString().Trim();
                    emp.Bank[0].BankClearCode2 = txtB_BankClearingCode2.Text.ToString().Trim();
                    emp.Bank[0].BankClearCodeInstruction = txtB_BankClearingInstructionCode.Text.ToString().Trim();
                    emp.Bank[0].BankClearCodeType = txtB_BankClearingCodeType.Text.ToString().Trim();
                    emp.Bank[0].BankClearCodeType2 = txtB_BankClearingCodeType2.Text.ToString().Trim();
                    emp.Bank[0].BankClearCodeInstruction2 = txtB_BankClearingInstructionCode2.Text.ToString().Trim();
                    emp.Bank[0].InterBankClearCode = txtB_InterBankClearingCode.Text.ToString().Trim();
                    emp.Bank[0].InterBankClearCodeType = txtB_InterBankClearingCodeType.Text.ToString().Trim();
                    emp.Bank[0].BenIdTypeACCTIBAN = txtBenIdAcctIban.Text.ToString().Trim();
                    emp.Bank[0].BenIdTypeSWIFTGBDSC = txtBenIdSwiftGbdsc.Text.ToString().Trim();
                }

                // Bank ID and branch are required only when typed; in dropdown bank mode they come
                // from ddlBANK and the derived branch.
                if ((txtBank.Text.Trim() == string.Empty && EPayrollSession.Customize_Company != "LORREVEX" &&
                     AutoGenerateBaranch != "1") ||
                    (txtBranch.Text.Trim() == string.Empty && (EPayrollSession.Customize_Company != "LORREVEX" &&
                                                               AutoGenerateBaranch != "1")))
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Bank ID/Bank Branch cannot be blank.");
                    return;
                }

                emp.No = empID;
                if (EPayrollSession.sMultiCurrency != "MULTI" || EPayrollSession.Country != "MALAYSIA")
                {
                    emp.Bank[0].Bank_Ac_No = txtAccount.Text;
                    emp.Bank[0].Bank_ID = txtBank.Text;
                    // Dropdown bank mode. Fixed dropdown values map to a fixed bank ID and branch.
                    // For 7302 the branch is "0" plus the account's third and fourth characters,
                    // so account "12345678" gives "034". For 8712 the typed branch is kept. Any
                    // other bank asks the bank master for the branch matching the account via
                    // Bank_BranchChecker.
                    if (EPayrollSession.Customize_Company == "LORREVEX" ||
                        AutoGenerateBaranch == "1")
                    {
                        if (ddlBANK.SelectedValue == "POSB")
                        {
                            emp.Bank[0].Bank_ID = "7171";
                            emp.Bank[0].Bank_Branch = "081";
                        }
                        else if (ddlBANK.SelectedValue == "9201" && EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            emp.Bank[0].Bank_ID = "9201";
                            emp.Bank[0].Bank_Branch = "011";
                        }
                        else if (ddlBANK.SelectedValue == "7302")
                        {
                            emp.Bank[0].Bank_ID = ddlBANK.SelectedValue;
                            // Substring(2, 2) needs at least four characters, hence this length
                            // check before deriving the branch.
                            if (emp.Bank[0].Bank_Ac_No.Trim().Length < 4)
                            {
                                MsgBoxPayroll(Page, MessageIcon.Warning, "Bank account number is too short.");
                                return;
                            }
                            emp.Bank[0].Bank_Branch = "0" + emp.Bank[0].Bank_Ac_No.Trim().Substring(2, 2).Trim();
                        }
                        else if (ddlBANK.SelectedValue == "8712")
                        {
                            emp.Bank[0].Bank_ID = ddlBANK.SelectedValue;
                            emp.Bank[0].Bank_Branch = txtBranch.Text;
                        }
                        else
                        {
                            emp.Bank[0].Bank_ID = ddlBANK.SelectedValue;
                            emp.Bank[0].Bank_Branch = Bank_BranchChecker(emp.Bank[0].Bank_Ac_No, emp.Bank[0].Bank_ID);
                        }
                        // Written back to the text box because the record saved below takes its
                        // branch from txtBranch, not from emp.Bank[0].
                        txtBranch.Text = emp.Bank[0].Bank_Branch;
                    }
                    else emp.Bank[0].Bank_Branch = txtBranch.Text;
                }
                else
                {
                    // In "MULTI" currency mode for Malaysia, bank, branch and account are read
                    // from the second form instead.
                    emp.Bank[0].Bank_Ac_No = txtAccount2.Text;
                    emp.Bank[0].Bank_ID = txtBankId2.Text;
                    emp.Bank[0].Bank_Branch = txtBranch2.Text;
                }



                if (EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
                {
                    emp.Bank[0].Bank_Ac_No = txtAccount2.Text;
                    emp.Bank[0].Bank_ID = txtBankId2.Text;
                    emp.Bank[0].Bank_Branch = txtBranch2.Text;
                }

                if (EPayrollSession.Customize_Company != "KST" || EPayrollSession.Customize_Company != "LAP")
                    if (EPayrollSession.sMultiCurrency != "MULTI" || EPayrollSession.Country != "MALAYSIA" || EPayrollSession.Customize_Company != "BEINSG")
                    {
                        objBank.Country.Name = EPayrollSession.Country;
                        objBank.Employee.No = empID;

                        // An empty or "0" transaction ID means insert. In dropdown bank mode the
                        // insert is also flagged as a bank change.
                        if (hfTransID.Value == "0" || hfTransID.Value == "")
                        {
                            objBank.TransactionID = 0;
                            //'Added the Bank Table changes update on 23/12/2010 for LORREVEX INSERTION
                            if (EPayrollSession.Customize_Company == "LORREVEX" || AutoGenerateBaranch == "1")
                                objBank.bFlag = true;
                        }
                        else
                        {
                            if (hfTransID.Value == string.Empty)
                            {
                                objBank.TransactionID = Convert.ToInt32(gvEmpBank.DataKeys[0].Values[0]);
                            }
                            else
                            {
                                // Commas are trimmed from both ends before parsing, so "15,"
                                // parses as 15.
                                char[] ca = { ',' };
                                objBank.TransactionID = Convert.ToInt32(hfTransID.Value.Trim(ca));
                            }

                            // Rejects any transaction ID that was not among the rows currently
                            // bound in the grid.
                            if (!IsListedTransID(objBank.TransactionID))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, "Something went wrong. Please refresh the page.");
                                return;
                            }

                            //'Added the Bank Table changes update on 23/12/2010 for LORREVEX UPDATION
                            if (EPayrollSession.Customize_Company == "LORREVEX" || AutoGenerateBaranch == "1")
                            {
                                // The stored bank ID is compared with the dropdown value, with the
                                // special selection mapped to its fixed ID as the save does. bFlag
                                // is set when bank, branch or account differ, ignoring case, from
                                // the values EmpBnkDataBind kept in the hidden fields.
                                string newBankId = ddlBANK.Text.Trim().ToUpper() == "POSB" ? "7171" : ddlBANK.Text.Trim().ToUpper();
                                if (hfBankID.Value.ToString().Trim().ToUpper() != newBankId ||
                                    hfBranch.Value.ToString().ToUpper() !=
                                    txtBranch.Text.Trim().ToUpper() ||
                                    hfAccount.Value.ToString().ToUpper().Trim() !=
                                    txtAccount.Text.ToUpper().Trim())
                                    objBank.bFlag = true;
                            }
                            else
                            {
                                if (hfBankID.Value.ToString().Trim().ToUpper() != txtBank.Text.Trim().ToUpper() ||
                                    hfBranch.Value.ToString().ToUpper() !=
                                    txtBranch.Text.Trim().ToUpper() ||
                                    hfAccount.Value.ToString().ToUpper().Trim() !=
                                    txtAccount.Text.ToUpper().Trim())
                                    objBank.bFlag = true;
                            }
                            //'End of Addition on 23/12/2010 for LORREVEX UPDATION
                        }

                        if (txtBank.Text.Trim().ToUpper() == "CASH" ||
                            ddlBANK.SelectedValue == "CASH")
                        {
                            objBank.Bank_ID = "CASH";
                        }

                        if (txtBank.Text.Trim().ToUpper() == "CHEQ"
                            || ddlBANK.SelectedValue == "CHEQ")
                        {
                            objBank.Bank_ID = "CHEQ";
                        }

                        if (txtBank.Text.Trim().ToUpper() == "HOLD" ||
                            ddlBANK.SelectedValue == "HOLD")
                        {
                            objBank.Bank_ID = "HOLD";
                        }

                        // The final bank ID comes from the dropdown, with the special selection
                        // mapped to its fixed ID, or from the trimmed text box; it replaces any ID
                        // set above.
                        if (EPayrollSession.Customize_Company == "LORREVEX" ||
                            AutoGenerateBaranch == "1")
                        {
                            if (ddlBANK.SelectedValue == "POSB")
                                objBank.Bank_ID = "7171";
                            else
                                objBank.Bank_ID = ddlBANK.SelectedValue;
                        }
                        else
                            objBank.Bank_ID = txtBank.Text.Trim();

                        //'Pass the AUTO GENERATE BANK BRANCH CODE
                        emp.AutoGenerateBranchCode = AutoGenerateBaranch;

                        objBank.Bank_Branch = txtBranch.Text.Trim();
                        objBank.Receiver_bank_name = txtBankName.Text.Trim();
                        objBank.Bank_Ac_No = txtAccount.Text.Trim();
                        objBank.Reference_no = txtReference.Text.Trim();
                        objBank.Particular = txtParticular.Text.Trim();
                        objBank.Is_Delete = "0";
                        objBank.Multi_Curr_Flag = "F";
                        objBank.CurrencyCode.Value = "";

                        // Currency and the extra beneficiary fields depend on the country; other
                        // countries save an empty currency code.
                        if (EPayrollSession.Country == "SINGAPORE")
                            objBank.CurrencyCode.Value = "SGD";
                        if (EPayrollSession.Country == "INDONESIA")
                        {
                            objBank.Beneficiary = txtBeneficiary.Text;
                            objBank.CurrencyCode.Value = "IDR";
                        }
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            objBank.CurrencyCode.Value = "MYR";
                            objBank.Beneficiary = txtBeneficiaryName.Text;
                            objBank.ID_Type = ddlIDType.SelectedValue;
                            objBank.ID_Number = txtIDNumber.Text;
                        }
                        objBank.Is_Default = chkIsDefault.Checked ? "T" : "F";

                        // When the grid's percents add up to 0, as for an employee's first
                        // account, this record takes 100 percent and becomes the default.
                        if (GetTotalPercent() == 0d)
                        {
                            objBank.Amount = 0d;
                            objBank.Percent_ = 100d;
                            objBank.Is_Default = "T";
                        }

                        emp.Bank[0] = objBank;
                        emp.Bank[0].Employee.No = empID;
                        emp.COUNTRY_NAME = EPayrollSession.Country;
                        emp.Period.Value = LoginSession.Period;
                        emp.Cycle.Code = LoginSession.Cycle;
                        emp.ISMulti = EPayrollSession.sMultiCurrency;
                        // For these three customization codes the service is told multi-currency
                        // even when the session currency mode is not "MULTI".
                        if (EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "BEINSG" || EPayrollSession.Customize_Company == "LAP")
                            emp.ISMulti = "MULTI";
                        hfAccount.Value = "";

                        _obj.SaveEmpBank(emp, accesstoken);
                        // Add mode ends once the record is saved.
                        hfNewAdd.Value = "";
                        btnNew.CommandArgument = "";
                        objBank.TransactionID = 0;
                    }
                if (Page.IsValid)
                {
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
                    SetDirtyOff();
                }
            }
            catch (Exception ex)
            {
                // Two service messages are recognised by their text. An invalid bank or branch
                // becomes a bank master hint, and a duplicate is shown as it is. Any other error
                // is rethrown as a new exception carrying the message.
                if (ex.Message.Contains("Invalid Bank ID/ Bank Branch.") ||
                        ex.Message.Contains("Duplicate code."))
                {
                    if (ex.Message.Contains("Invalid Bank ID/ Bank Branch."))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Bank master code not found. Please check again.");
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    }
                }
                else
                {
                    throw new Exception(ex.Message);
                }

            }
            // Reached after a successful save or a handled service error, but not after the early
            // returns above. The master delete is disabled and the form is cleared.
            btnDelete = (Button)Master.FindControl("btnDelete");
            btnDelete.Enabled = false;
            SetDirtyOff();

            txtBank.Text = "";
            txtBranch.Text = "";
            txtAccount.Text = "";
            txtBankName.Text = "";
            txtReference.Text = "";
            txtParticular.Text = "";
        }

        /// <summary>
        /// Static so the page method can reuse it. It asks the bank master service for the branch
        /// code belonging to a bank ID and settlement account number, using a token built from
        /// session values.
        /// </summary>
        public static string Bank_BranchChecker(string Bank_ACCNo, string BANK_ID)
        {
            string BankBranch = string.Empty;
            BankBALClient client = new BankBALClient();
            AccessToken accesstoken = GetAccessTokenStatic();
            BankMasterSetup obj = new BankMasterSetup();

            obj.BANK_ID = BANK_ID;
            obj.SETTLEMENT_AC_NO = Bank_ACCNo;
            BankBranch = client.LoadBranchCodeByAccNo(obj, accesstoken);

            return BankBranch;
        }
        protected void Master_Delete_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Cancel returns to the grid and clears the transaction, edit and add markers, so the next
        /// save takes the grid path.
        /// </summary>
        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            pnlMultiPage.Visible = false;
            pnlGridView.Visible = true;
            btnNew.Enabled = true;
            hfTransID.Value = string.Empty;
            EditMultiCurr.Value = string.Empty;
            hfNewAdd.Value = string.Empty;
        }
        #endregion
        #region "Functions"

        /// <summary>
        /// Returns "T" when P_HTRX holds a NETT_WAGE row with a non-zero employee amount for the
        /// selected employee in the login period and cycle, otherwise "F". The database settings
        /// from the session token are applied before the connection opens, and the values are
        /// passed as query parameters.
        /// </summary>
        private string hasPayrollData()
        {
            string result = "F";
            string dbresult = string.Empty;
            DbConnect dbconnect = new DbConnect();
            DbToken _dbtoken = Session["DbToken"] as DbToken;
            if (_dbtoken != null)
            {
                DbConnect.SetDbVar(_dbtoken.Server, _dbtoken.Database, _dbtoken.User, _dbtoken.Id,
                                          _dbtoken.DbSource, _dbtoken.PromptDebugInfo, _dbtoken.DebugFilePath);
            }
            dbconnect.OpenConnection();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("PERIOD", LoginSession.Period);
            parameters.Add("CYCLE", LoginSession.Cycle);
            parameters.Add("EMPCODE", empID);

            string query = "SELECT EMPCODE FROM P_HTRX WHERE PAYCODE = 'NETT_WAGE' AND EMPCODE = @EMPCODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE AND ISNULL(AMT_EE,0) <> 0";
            dbconnect.ExecuteScalar(query, false, ref dbresult, parameters);

            if (dbresult != string.Empty)
                result = "T";

            dbconnect.CloseConnection();

            return result;
        }

        /// <summary>
        /// Fills ddlBANK from one of two stored procedures, chosen by the customization code or the
        /// auto-branch parameter, showing BANK_NAME and posting BANK_ID. With no rows the list gets
        /// two blank entries instead.
        /// </summary>
        private void BindddlBank()
        {
            DbConnect dbconnect = new DbConnect();
            DbToken _dbtoken = Session["DbToken"] as DbToken;
            if (_dbtoken != null)
            {
                DbConnect.SetDbVar(_dbtoken.Server, _dbtoken.Database, _dbtoken.User, _dbtoken.Id,
                                          _dbtoken.DbSource, _dbtoken.PromptDebugInfo, _dbtoken.DebugFilePath);
            }
            dbconnect.OpenConnection();
            DataTable dtbl = new DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (EPayrollSession.Customize_Company == "LORREVEX")
                dbconnect.ExecuteStoredProcedure("LORREVEX EMS_BANK_ITEMS", dtbl, parameters);
            else if (AutoGenerateBaranch == "1")
                dbconnect.ExecuteStoredProcedure("Sp_EmpBank_BankIDGroupByList", dtbl, parameters);
            dbconnect.CloseConnection();
            if (dtbl.Rows.Count > 0)
            {
                ddlBANK.DataSource = dtbl;
                ddlBANK.DataTextField = "BANK_NAME";
                ddlBANK.DataValueField = "BANK_ID";
                ddlBANK.DataBind();
            }
            else
            {

                ddlBANK.Items.Insert(0, new ListItem("", ""));
                ddlBANK.Items.Insert(0, new ListItem("", ""));
            }
        }
        /// <summary>
        /// Loads the active codes of one category and binds them with a computed DESC_CODE column:
        /// the description followed by the code in brackets. With "SGD" in the first column and
        /// "Singapore Dollar" in the second, the item reads "Singapore Dollar [SGD]". Rows sort by
        /// description, and a blank first item is always added so the selection can be empty.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            CodeBALClient codeClient = new CodeBALClient();
            DataTable dt = codeClient.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dt;
                ddl.DataBind();
            }
            ddl.Items.Insert(0, new ListItem("", ""));
        }
        /// <summary>
        /// One Code object is reused, and only its category changes between the calls. The calls
        /// run one after another, so each one sees the category set just before it.
        /// </summary>
        private void DropdownBind()
        {
            Code code = new Code();
            code.IsActive = 1;

            code.Category.Code = "CUR";
            LoadCodeAndBindDropDown(code, ddlCurrencyCode);

            code.Category.Code = "CTY";
            LoadCodeAndBindDropDown(code, ddlB_CountryCode);

            code.Category.Code = "CUR";
            LoadCodeAndBindDropDown(code, ddlB_Curreny);

            code.Category.Code = "CTY";
            LoadCodeAndBindDropDown(code, ddlI_BankCountry);
        }

        /// <summary>
        /// Opens a grid row for editing. hfTransID is filled by the client before this postback and
        /// must parse as an integer and match a bound row; otherwise the user is asked to refresh.
        /// The record is fetched by transaction ID and copied into the forms by EmpBnkDataBind. In
        /// multi-currency mode the form panel then replaces the grid.
        /// </summary>
        protected void imgSelect_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty or non-numeric value throws here, and the catch below rethrows it.
                int selectedTransId = Convert.ToInt32(hfTransID.Value);
                if (!IsListedTransID(selectedTransId))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Something went wrong. Please refresh the page.");
                    return;
                }

                EditMultiCurr.Value = "edit";
                Bank Obj = new Bank();
                Employee emp = new Employee(Obj);
                EmployeeBALClient _obj = new EmployeeBALClient();
                IsPageRefresh = true;



                Obj.TransactionID = selectedTransId;
                emp.Bank[0].Multi_Curr_Flag = "T";
                emp.ISMulti = EPayrollSession.sMultiCurrency;
                if (EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "BEINSG" || EPayrollSession.Customize_Company == "LAP")
                    emp.ISMulti = "MULTI";

                Obj = _obj.LoadAllEmployeeBankByTransID(emp, accesstoken);
                EmpBnkDataBind(Obj);
                btnNew.CommandArgument = "";
                if (EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "BEINSG" || EPayrollSession.Customize_Company == "LAP")
                {
                    btnOtherBankCacel.Enabled = true;
                    chkDefaultBank2.Enabled = false;
                    pnlMultiPage.Visible = true;
                    pnlGridView.Visible = false;

                    if (ddlB_Curreny.Items.FindByValue("MYR") == null && EPayrollSession.Country == "MALAYSIA")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Please go to Code Setup Page to add Default Code.{ Currency: MYR }");
                    }
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        ddlB_Curreny.SelectedValue = "MYR";
                    }

                    btnNew.Enabled = false;
                }
                else
                {
                    // In single-currency mode the default flag of an existing record cannot be
                    // changed from the form.
                    chkIsDefault.Enabled = false;
                }
                hfNewAdd.Value = "";
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            Master.DisabledNevigator(true);
        }
        /// <summary>
        /// Returns "T" when the user may edit the payroll record node for the current cycle: 7010
        /// by default, 7020 for cycle "B" and 7030 for cycle "S". Example: cycle "S" filters on
        /// NODE_ID '7030'; a row with ALLOW_EDIT "T" gives "T", and no row gives "F".
        /// </summary>
        protected string ModifyPayRecord_UserAccess()
        {
            string result = "F";

            DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
            DataView dvUser = new DataView(dt);
            string _nodeId = "7010";
            if (LoginSession.Cycle == "B") _nodeId = "7020";
            if (LoginSession.Cycle == "S") _nodeId = "7030";

            dvUser.RowFilter = "NODE_ID = '" + _nodeId + "'";
            if (dvUser != null && dvUser.Count > 0)
            {
                if (dvUser[0]["ALLOW_EDIT"].ToString() == "T")
                {
                    result = "T";
                }
            }

            return result;
        }
        #region "Common functions"
        /// <summary>
        /// Full token for instance service calls. Besides the connection and user values that
        /// GetAccessTokenStatic also sets, it carries customization, country, approval and role
        /// settings.
        /// </summary>
        protected static AccessToken GetAccessToken()
        {
            AccessToken accesstoken = new AccessToken();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User.UserID = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
            accesstoken.Customize_Company = EPayrollSession.Customize_Company;
            accesstoken.Country = EPayrollSession.Country;
            accesstoken.EmsApproval = EPayrollSession.EmsApproval;
            accesstoken.EmsApprovalEmail = EPayrollSession.EmsApprovalEmail;
            accesstoken.IsEmsApprovalAdmin = EPayrollSession.IsEmsApprovalAdmin;
            accesstoken.User.Role = EPayrollSession.sGroupId;
            return accesstoken;
        }
        /// <summary>
        /// Page method for client autocomplete. When an employee list is cached in session, it
        /// returns one line per employee as "EMP_NO - EMP_NAME - SRNO", for example "E01 - NAME -
        /// 3", separated by newlines. Otherwise it delegates to N_EMS.GetEmployeeForAutoComplete.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string EmpNo = string.Empty;
            string stringToDisplay = string.Empty;

            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> list;
                list = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
                for (int i = 0; i < list.Count; i++)
                {
                    EmpNo = ConvertUtil.ConvertObjToStr(list[i].EMP_NO + " - " + list[i].EMP_NAME + " - " + list[i].SRNO.ToString());
                    stringToDisplay = stringToDisplay + EmpNo + Environment.NewLine;
                }
                return stringToDisplay;
            }
            else
                return N_EMS.GetEmployeeForAutoComplete();
        }
        /// <summary>
        /// Resets the entry forms for a new record. In multi-currency mode the second form is
        /// emptied, routing is reset to "SWF", the currency flag is ticked, the inputs are
        /// re-enabled and focus moves to the bank ID. The single-currency form is then emptied,
        /// re-enabled and focused as well.
        /// </summary>
        private void Clear()
        {
            ScriptManager ajaxSM = (ScriptManager)Master.FindControl("ScriptManager1");
            if (EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "BEINSG" || EPayrollSession.Customize_Company == "LAP")
            {
                txtBankId2.Text = string.Empty;
                txtBankName2.Text = string.Empty;
                txtBranch2.Text = string.Empty;
                txtAccount2.Text = string.Empty;
                txtReference2.Text = string.Empty;
                txtParticular2.Text = string.Empty;
                chkDefaultBank2.Checked = false;
                txtB_BankAccName.Text = string.Empty;
                txtB_BankSWIFTCode.Text = string.Empty;
                txtB_BankName.Text = string.Empty;
                txtB_BankAdd1.Text = string.Empty;
                txtB_BankAdd2.Text = string.Empty;
                txtB_BankAdd3.Text = string.Empty;
                ddlB_CountryCode.SelectedValue = string.Empty;
                if (ddlB_Curreny.Items.FindByValue(sDefaultCurr) != null)
                {
                    ddlB_Curreny.SelectedValue = sDefaultCurr;
                }
                else
                {
                    ddlB_Curreny.SelectedValue = string.Empty;
                }
                txtB_PartyIden.Text = string.Empty;
                txtI_BankSWIFT.Text = string.Empty;
                txtI_BankName.Text = string.Empty;
                txtI_BankAdd1.Text = string.Empty;
                txtI_BankAdd2.Text = string.Empty;
                txtI_BankAdd3.Text = string.Empty;
                ddlI_BankCountry.SelectedValue = string.Empty;
                txtI_BankIdentifier.Text = string.Empty;
                txtInfo_IBANIndi.Text = string.Empty;
                txtInfo_RegInfo.Text = string.Empty;
                ddlB_InfoBeneRout.SelectedValue = "SWF";
                chkB_Currency.Checked = true;
                ddlI_RoutMeth.SelectedValue = "SWF";
                txtBankId2.Enabled = true;
                txtBranch2.Enabled = true;
                txtAccount2.Enabled = true;
                btnBankMasterBrowse2.Disabled = false;
                ajaxSM.SetFocus(txtBankId2.ClientID);




            }
            if (EPayrollSession.Customize_Company != "KST" || EPayrollSession.Customize_Company != "LAP")
                if (EPayrollSession.sMultiCurrency != "MULTI" || EPayrollSession.Country != "MALAYSIA" || EPayrollSession.Customize_Company != "BEINSG")
                {
                    txtBank.Text = string.Empty;
                    txtBankName.Text = string.Empty;
                    txtBranch.Text = string.Empty;
                    txtAccount.Text = string.Empty;
                    txtReference.Text = string.Empty;
                    txtParticular.Text = string.Empty;
                    chkIsDefault.Checked = false;
                    txtBank.Enabled = true;
                    txtBranch.Enabled = true;
                    txtAccount.Enabled = true;
                    btnBankMasterBrowse.Disabled = false;
                    ajaxSM.SetFocus(txtBank.ClientID);
                }
        }
        /// <summary>
        /// Renders a stored amount. NaN, which SaveBankMaster writes for a blank amount, shows as
        /// an empty string.
        /// </summary>
        public string GetAmount(Object obj)
        {
            if (obj.ToString() == "NaN")
                return "";
            else return obj.ToString();
        }
        #endregion
        /// <summary>
        /// Binds the grid with the selected employee's accounts and records that employee in
        /// hfEmpID, hfEmpNo and the session. After binding it reselects the employer account, locks
        /// some cells for one customization code and hides the country-specific columns.
        /// Page_PreRender calls it, so it runs late in every request.
        /// </summary>
        private void getAllEmpBank()
        {
            EmployeeBALClient _obj = new EmployeeBALClient();
            Employee emp = new Employee();
            CompanyCountry comp = new CompanyCountry();
            List<Bank> list = new List<Bank>();
            Bank Obj = new Bank();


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

                // SaveBankMaster compares this value with the current selection to detect a grid
                // posted for another employee.
                hfEmpID.Value = empID;

                if ((empID != string.Empty))
                {

                    Master.SetBackGroundColorForEmpSelectionByDate(empID);
                }


                hfEmpNo.Value = empID;
                EPayrollSession.SelectedEmpNo = empID;
                EPayrollSession.SelectedEmpName = empName;

                emp.No = empID;
                emp.Country = EPayrollSession.Country;

                emp.ISMulti = EPayrollSession.sMultiCurrency;
                if (EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "BEINSG" || EPayrollSession.Customize_Company == "LAP")
                    emp.ISMulti = "MULTI";

                list = _obj.LoadAllEmployeeBank(emp, comp, accesstoken);


                DataTable dt = list.ToTable();
                if (dt.Rows.Count > 0)
                {
                    gvEmpBank.DataSource = dt;
                    gvEmpBank.DataBind();
                }
                else
                {
                    // Binding null when there are no rows clears the rows left from a previous
                    // employee.
                    gvEmpBank.DataSource = null;
                    gvEmpBank.DataBind();
                }
                if (EPayrollSession.Customize_Company == "TPL" || EPayrollSession.Country == "MALAYSIA")
                {
                    // Reselects the employer bank code remembered by EmployerBankDataBind or the
                    // last save, falling back to blank when the list lacks it.
                    ddlEmployerBankAccount.SelectedValue = ddlEmployerBankAccount.Items.FindByValue(hfErBankCode.Value) != null ? hfErBankCode.Value : "";
                }

                //'Disable authorised bank for admin.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    // For a withheld employee, users whose group is not "ADM" cannot edit cells 2,
                    // 5 and 6 of any row.
                    if (list.Count > 0 && list[0].Employee.WithHeld == "T")
                    {
                        for (int i = 0; i < gvEmpBank.Rows.Count; i++)
                        {
                            if (EPayrollSession.sGroupId != "ADM")
                            {
                                gvEmpBank.Rows[i].Cells[2].Enabled = false;
                                gvEmpBank.Rows[i].Cells[5].Enabled = false;
                                gvEmpBank.Rows[i].Cells[6].Enabled = false;
                            }

                        }
                    }
                }



            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Row count stored for client script.
            hfRowCount.Value = Convert.ToString(gvEmpBank.Rows.Count);

            //'For LORREVEX
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                // Under this customization code, cells 2 and 5 are disabled for every user,
                // whatever the withheld state.
                for (int i = 0; i < gvEmpBank.Rows.Count; i++)
                {
                    gvEmpBank.Rows[i].Cells[2].Enabled = false;
                    gvEmpBank.Rows[i].Cells[5].Enabled = false;
                }

            }
            // Columns 14 to 16 are hidden outside Malaysia, and Indonesia then shows column 14
            // again. The header cells are switched inside the row loop, so with no rows the header
            // keeps all three columns.
            if (EPayrollSession.Country != "MALAYSIA")
            {
                for (int i = 0; i < gvEmpBank.Rows.Count; i++)
                {
                    gvEmpBank.Rows[i].Cells[14].Visible = false;
                    gvEmpBank.Rows[i].Cells[15].Visible = false;
                    gvEmpBank.Rows[i].Cells[16].Visible = false;
                    gvEmpBank.HeaderRow.Cells[14].Visible = false;
                    gvEmpBank.HeaderRow.Cells[15].Visible = false;
                    gvEmpBank.HeaderRow.Cells[16].Visible = false;
                }

            }
            if (EPayrollSession.Country == "INDONESIA")
            {
                for (int i = 0; i < gvEmpBank.Rows.Count; i++)
                {
                    gvEmpBank.Rows[i].Cells[14].Visible = true;
                    gvEmpBank.HeaderRow.Cells[14].Visible = true;
                }

            }
            //'end of LORREVEX
        }
        /// <summary>
        /// Copies a loaded Bank into the forms. The single-currency form receives IDs, names,
        /// clearing codes and hidden copies of bank, branch and account, which the save methods
        /// compare against to detect a change. The multi-currency form also receives beneficiary,
        /// intermediary bank and routing details. Any exception is shown as a message rather than
        /// thrown.
        /// </summary>
        private void EmpBnkDataBind(Bank obj)
        {
            try
            {
                if (EPayrollSession.Customize_Company != "KST" || EPayrollSession.Customize_Company != "LAP")
                    if (EPayrollSession.sMultiCurrency != "MULTI" || EPayrollSession.Country != "MALAYSIA" || EPayrollSession.Customize_Company != "BEINSG")
                    {
                        // In dropdown bank mode the stored ID selects the ddlBANK entry; otherwise
                        // it goes into the text box.
                        if (EPayrollSession.Customize_Company == "LORREVEX" || AutoGenerateBaranch == "1")
                            ddlBANK.SelectedValue = obj.Bank_ID;
                        else
                            txtBank.Text = obj.Bank_ID;

                        // For the reserved IDs CASH, CHEQ and HOLD the name shows the ID itself,
                        // and the bank, branch, account and browse inputs are disabled.
                        if (txtBank.Text.ToUpper() == "CASH" || txtBank.Text.ToUpper() == "CHEQ" || txtBank.Text.ToUpper() == "HOLD")
                        {
                            txtBankName.Text = txtBank.Text;
                            txtBank.Enabled = false;
                            txtBranch.Enabled = false;
                            txtAccount.Enabled = false;
                            btnBankMasterBrowse.Disabled = true;
                        }
                        else
                        {
                            txtBankName.Text = obj.BankName;

                            txtBank.Enabled = true;
                            txtBranch.Enabled = true;
                            txtAccount.Enabled = true;
                            btnBankMasterBrowse.Disabled = false;

                        }
                        txtBranch.Text = obj.Bank_Branch;
                        txtAccount.Text = obj.Bank_Ac_No;
                        txtParticular.Text = obj.Particular;
                        txtReference.Text = obj.Reference_no;

                        txtB_BankClearingCodeType.Text = obj.BankClearCodeType.Trim();
                        txtB_BankClearingCode.Text = obj.BankClearCode.Trim();
                        txtB_BankClearingInstructionCode.Text = obj.BankClearCodeInstruction.Trim();

                        txtB_BankClearingCodeType2.Text = obj.BankClearCodeType2.Trim();
                        txtB_BankClearingCode2.Text = obj.BankClearCode2.Trim();
                        txtB_BankClearingInstructionCode2.Text = obj.BankClearCodeInstruction2.Trim();
                        txtB_InterBankClearingCodeType.Text = obj.InterBankClearCodeType.Trim();
                        txtB_InterBankClearingCode.Text = obj.InterBankClearCode.Trim();

                        txtBenIdAcctIban.Text = obj.BenIdTypeACCTIBAN.Trim();
                        txtBenIdSwiftGbdsc.Text = obj.BenIdTypeSWIFTGBDSC.Trim();

                        // SaveBankSingleCurrency and SaveMultiCurrency compare the edited fields
                        // against these hidden values to set bFlag.
                        hfOldBankAcc.Value = txtAccount.Text;
                        hfAccount.Value = txtAccount.Text;
                        hfBankID.Value = txtBank.Text;
                        hfBranch.Value = txtBranch.Text;
                        hfAccount.Value = txtAccount.Text;
                    }
                //From this point Its Multicurrency only

                chkIsDefault.Checked = obj.Is_Default == "T" ? true : false;
                // SaveMultiCurrency saves this value as the record's default flag, so editing
                // keeps the default that was loaded.
                hfDefaultMulti.Value = obj.Is_Default;

                if (EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
                {

                    txtBankId2.Text = obj.Bank_ID.Trim();
                    if (txtBankId2.Text.ToUpper() == "CASH" || txtBankId2.Text.ToUpper() == "CHEQ" || txtBankId2.Text.ToUpper() == "HOLD")
                    {
                        txtBankName2.Text = txtBankId2.Text.Trim();
                        txtBankId2.Enabled = false;
                        txtBranch2.Enabled = false;
                        txtAccount2.Enabled = false;
                        btnBankMasterBrowse2.Disabled = true;
                    }
                    else
                    {
                        txtBankName2.Text = obj.BankName.Trim();
                        txtB_BankName.Text = obj.Receiver_bank_name.Trim();
                        txtBankId2.Enabled = true;
                        txtBranch2.Enabled = true;
                        txtAccount2.Enabled = true;
                        btnBankMasterBrowse2.Disabled = false;
                    }

                    txtBranch2.Text = obj.Bank_Branch.Trim();
                    txtAccount2.Text = obj.Bank_Ac_No.Trim();
                    txtParticular2.Text = obj.Particular.Trim();
                    txtReference2.Text = obj.Reference_no.Trim();
                    // The currency is selected only when the stored value is in the list, so an
                    // unknown code leaves the current selection.
                    if (ddlB_Curreny.Items.FindByValue(obj.CurrencyCode.Value.Trim()) != null)
                        ddlB_Curreny.SelectedValue = obj.CurrencyCode.Value.Trim();
                    chkMultipleCur2.Checked = obj.Multi_Curr_Flag == "T" ? true : false;
                    hfOldBankAcc.Value = txtAccount2.Text.Trim();
                    txtB_BankAccName.Text = obj.Ben_bank_ac_name.Trim();
                    txtB_BankSWIFTCode.Text = obj.B_bank_swiftcode.Trim();

                    txtB_BankName.Text = obj.Receiver_bank_name.Trim();
                    txtB_BankAdd1.Text = obj.B_bank_addr1.Trim();
                    txtB_BankAdd2.Text = obj.B_bank_addr2.Trim();
                    txtB_BankAdd3.Text = obj.B_bank_addr3.Trim();
                    if (ddlB_CountryCode.Items.FindByValue(obj.B_Country.Trim()) != null)
                        ddlB_CountryCode.SelectedValue = obj.B_Country.Trim();
                    txtB_PartyIden.Text = obj.B_party_identifier.Trim();
                    ddlB_InfoBeneRout.SelectedValue = obj.Route_mtd.Trim();
                    chkB_Currency.Checked = obj.activeFlag;
                    txtI_BankSWIFT.Text = obj.Inter_bank_swiftcod.Trim();
                    txtI_BankName.Text = obj.Inter_bank_name.Trim();
                    txtI_BankAdd1.Text = obj.Inter_Bank_Addr1.Trim();
                    txtI_BankAdd2.Text = obj.Inter_Bank_Addr2.Trim();
                    txtI_BankAdd3.Text = obj.Inter_Bank_Addr3.Trim();
                    if (ddlI_BankCountry.Items.FindByValue(obj.Inter_bank_ctry.Trim()) != null)
                        ddlI_BankCountry.SelectedValue = obj.Inter_bank_ctry.Trim();
                    txtInfo_IBANIndi.Text = obj.Iban_bic;
                    txtI_BankIdentifier.Text = obj.Inter_bank_party_id.Trim();
                    txtInfo_RegInfo.Text = obj.Descr4.Trim();
                    if (ddlI_RoutMeth.Items.FindByValue(obj.Inter_bank_route_mtd.Trim()) != null)
                        ddlI_RoutMeth.SelectedValue = obj.Inter_bank_route_mtd.Trim();
                    chkDefaultBank2.Checked = obj.Is_Default == "T" ? true : false;
                }


            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }

        }

        protected void btnNew_Click(object sender, EventArgs e)
        {
        }

        protected void btnAddNewCancelRecord_Click(object sender, EventArgs e)
        {
        }

        protected void btnOtherBankCancel_Click(object sender, EventArgs e)
        {
        }
        protected void SetMultiCurrency()
        {


        }
        protected void SetIsDefault()
        {

        }
        #endregion

        /// <summary>
        /// Save from the add-new dialog. Multi-currency mode uses SaveBankMaster, otherwise
        /// SaveBankSingleCurrency; hfTransID is then cleared so the next save starts as an insert.
        /// </summary>
        protected void btnAddNewRecord_Click(object sender, EventArgs e)
        {
            string bankid = string.Empty;

            bankid = ddlBANK.Text.Trim();

            if (EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
            {
                SaveBankMaster();
            }
            else
            {
                SaveBankSingleCurrency();
            }

            ShowDuplicateAcc = 0;

            hfTransID.Value = string.Empty;
        }

        /// <summary>
        /// Saves the multi-currency form directly with SaveMultiCurrency, without the employer bank
        /// update and grid-path reset that SaveBankMaster adds; the returned flag is not used.
        /// </summary>
        protected void btnOtherBankSave_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            EmployeeBALClient _obj = new EmployeeBALClient();
            Bank objBank = new Bank();

            if (EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
            {
                if (btnNew.CommandArgument == "AddNew")
                {
                    if (txtBankId2.Text.Trim().ToUpper() == "CASH")
                    {
                        objBank.Bank_ID = "CASH";
                    }
                    if (txtBankId2.Text.Trim().ToUpper() == "CHEQ")
                    {
                        objBank.Bank_ID = "CHEQ";
                    }
                    if (txtBankId2.Text.Trim().ToUpper() == "HOLD")
                    {
                        objBank.Bank_ID = "HOLD";
                    }
                }
                SaveMultiCurrency();
            }
        }

        protected void btnHiddenSave_Click(object sender, EventArgs e)
        {
            SaveBankMaster();
        }

        /// <summary>
        /// Routes like btnAddNewRecord_Click, except that a session currency mode of "T" also
        /// selects SaveBankMaster, and hfTransID is left unchanged.
        /// </summary>
        protected void btnSaveRecord_Click(object sender, EventArgs e)
        {
            if (EPayrollSession.sMultiCurrency == "T" || EPayrollSession.sMultiCurrency == "MULTI" || EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "LAP" || EPayrollSession.Customize_Company == "BEINSG")
            {
                SaveBankMaster();
            }
            else
            {

                SaveBankSingleCurrency();
            }

            ShowDuplicateAcc = 0;
        }
        /// <summary>
        /// Deletes the grid row whose index the client put in hf_GridIndex; an empty value means
        /// row 0. Transaction ID, account, bank ID and branch are read from that row's data keys by
        /// name, so the grid's key names must include all four. Page_PreRender rebinds afterwards,
        /// so the deleted row disappears from the grid.
        /// </summary>
        protected void btnDeleteRecord_Click(object sender, EventArgs e)
        {
            // The edit marker is cleared first, so even a denied delete ends edit mode.
            EditMultiCurr.Value = string.Empty;

            if (!RestrictedUser()) return;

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

                // Convert.ToInt16 limits the value to the short range, and it must index a row
                // bound in DataKeys.
                int i = hf_GridIndex.Value == string.Empty ? 0 : Convert.ToInt16(hf_GridIndex.Value);

                Employee emp = new Employee();
                EmployeeBALClient _obj = new EmployeeBALClient();
                emp.Bank[0].TransactionID = Convert.ToInt32(gvEmpBank.DataKeys[i].Values["TRANSACTIONID"]);
                emp.Bank[0].Bank_Ac_No = gvEmpBank.DataKeys[i].Values["BANK_AC_NO"].ToString();
                emp.Bank[0].Bank_ID = gvEmpBank.DataKeys[i].Values["BANK_ID"].ToString();
                emp.Bank[0].Bank_Branch = gvEmpBank.DataKeys[i].Values["BANK_BRANCH"].ToString();
                emp.No = empID;
                // The service receives the employee number together with the row's identifying
                // values.
                _obj.DeleteEmpBank(emp, accesstoken);

                if (Page.IsValid)
                {
                    SetDirtyOff();
                }
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        protected void SaveDefaultCurrency()
        {
        }

        /// <summary>
        /// Saves the record in the multi-currency form and returns true only after SaveEmpBank
        /// succeeds; SaveBankMaster stops when it returns false. Insert or update is decided from
        /// hfTransID as in SaveBankSingleCurrency, and bFlag marks a change of bank, branch or
        /// account. Amount and percent are 0, except when the grid's percents add up to 0, in which
        /// case the record gets 100 percent.
        /// </summary>
        protected bool SaveMultiCurrency()
        {
            if (!RestrictedUser()) return false;

            EmployeeBALClient _obj = new EmployeeBALClient();
            Bank objBank = new Bank();

            Employee emp = new Employee(objBank);
            Button btnDelete;

            try
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    emp.Bank[0].BankClearCode = txtB_BankClearingCode.Text.ToString().Trim();
                    emp.Bank[0].BankClearCode2 = txtB_BankClearingCode2.Text.ToString().Trim();
                    emp.Bank[0].BankClearCodeInstruction = txtB_BankClearingInstructionCode.Text.ToString().Trim();
                    emp.Bank[0].BankClearCodeType = txtB_BankClearingCodeType.Text.ToString().Trim();
                    emp.Bank[0].BankClearCodeType2 = txtB_BankClearingCodeType2.Text.ToString().Trim();
                    emp.Bank[0].BankClearCodeInstruction2 = txtB_BankClearingInstructionCode2.Text.ToString().Trim();
                    emp.Bank[0].InterBankClearCode = txtB_InterBankClearingCode.Text.ToString().Trim();
                    emp.Bank[0].InterBankClearCodeType = txtB_InterBankClearingCodeType.Text.ToString().Trim();
                    emp.Bank[0].BenIdTypeACCTIBAN = txtBenIdAcctIban.Text.ToString().Trim();
                    emp.Bank[0].BenIdTypeSWIFTGBDSC = txtBenIdSwiftGbdsc.Text.ToString().Trim();
                }
                emp.No = empID;
                emp.Bank[0].Bank_Ac_No = txtAccount2.Text;
                emp.Bank[0].Bank_ID = txtBankId2.Text;
                emp.Bank[0].Bank_Branch = txtBranch2.Text;
                objBank.Country.Name = EPayrollSession.Country;
                objBank.Employee.No = empID;

                if (hfTransID.Value == "0" || hfTransID.Value == "")
                {
                    objBank.TransactionID = 0;
                }
                else
                {

                    if (hfTransID.Value == string.Empty)
                    {
                        objBank.TransactionID = Convert.ToInt32(gvEmpBank.DataKeys[0].Values[0]);
                    }
                    else
                    {
                        char[] ca = { ',' };
                        objBank.TransactionID = Convert.ToInt32(hfTransID.Value.Trim(ca));
                    }
                    // Only IDs among the bound grid rows may be updated.
                    if (!IsListedTransID(objBank.TransactionID))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Something went wrong. Please refresh the page.");
                        return false;
                    }
                    if (hfBankID.Value.ToString().Trim().ToUpper() != txtBankId2.Text.Trim().ToUpper() ||
                        hfBranch.Value.ToString().ToUpper() !=
                        txtBranch2.Text.Trim().ToUpper() || hfAccount.Value.ToString().ToUpper().Trim() !=
                        txtAccount2.Text.ToUpper().Trim())
                    {
                        objBank.bFlag = true;
                    }
                }

                if (txtBank.Text.Trim().ToUpper() == "CASH")
                {
                    objBank.Bank_ID = "CASH";
                }

                if (txtBank.Text.Trim().ToUpper() == "CHEQ")
                {
                    objBank.Bank_ID = "CHEQ";
                }

                if (txtBank.Text.Trim().ToUpper() == "HOLD")
                {
                    objBank.Bank_ID = "HOLD";
                }

                objBank.Iban_bic = txtInfo_IBANIndi.Text;
                objBank.Bank_ID = txtBankId2.Text.Trim();
                objBank.Bank_Branch = txtBranch2.Text.Trim();
                objBank.Receiver_bank_name = txtBankName2.Text.Trim();
                objBank.Bank_Ac_No = txtAccount2.Text.Trim();
                objBank.Reference_no = txtReference2.Text.Trim();
                objBank.Particular = txtParticular2.Text.Trim();
                objBank.Is_Delete = "0";
                objBank.Multi_Curr_Flag = chkMultipleCur2.Checked ? "T" : "F";
                if (GetTotalPercent() == 0d)
                {
                    objBank.Amount = 0d;
                    objBank.Percent_ = 100d;
                }
                else
                {
                    objBank.Amount = 0d;
                    objBank.Percent_ = 0d;
                }
                // The default flag is the one EmpBnkDataBind loaded into hfDefaultMulti.
                objBank.Is_Default = hfDefaultMulti.Value;
                objBank.Curr_Code = ddlB_Curreny.SelectedValue;
                objBank.CurrencyCode.Value = ddlB_Curreny.SelectedValue;
                objBank.Ben_bank_ac_name = txtB_BankAccName.Text;
                objBank.B_bank_swiftcode = txtB_BankSWIFTCode.Text;
                objBank.Receiver_bank_name = txtB_BankName.Text;
                objBank.B_bank_addr1 = txtB_BankAdd1.Text;
                objBank.B_bank_addr2 = txtB_BankAdd2.Text;
                objBank.B_bank_addr3 = txtB_BankAdd3.Text;
                objBank.B_Country = ddlB_CountryCode.Text;
                objBank.B_party_identifier = txtB_PartyIden.Text;
                objBank.Route_mtd = ddlB_InfoBeneRout.SelectedValue;
                objBank.activeFlag = chkB_Currency.Checked;
                objBank.Inter_bank_swiftcod = txtI_BankSWIFT.Text;
                objBank.Inter_bank_name = txtI_BankName.Text;
                objBank.Inter_Bank_Addr1 = txtI_BankAdd1.Text;
                objBank.Inter_Bank_Addr2 = txtI_BankAdd2.Text;
                objBank.Inter_Bank_Addr3 = txtI_BankAdd3.Text;
                objBank.Inter_bank_ctry = ddlI_BankCountry.SelectedValue;
                objBank.Inter_bank_party_id = txtI_BankIdentifier.Text;
                objBank.Descr4 = txtInfo_RegInfo.Text;
                objBank.Inter_bank_route_mtd = ddlI_RoutMeth.SelectedValue;
                emp.Bank[0] = objBank;
                emp.Bank[0].Employee.No = empID;
                emp.COUNTRY_NAME = EPayrollSession.Country;
                emp.Period.Value = LoginSession.Period;
                emp.Cycle.Code = LoginSession.Cycle;
                emp.ISMulti = EPayrollSession.sMultiCurrency;
                if (EPayrollSession.Customize_Company == "KST" || EPayrollSession.Customize_Company == "BEINSG" || EPayrollSession.Customize_Company == "LAP")
                    emp.ISMulti = "MULTI";
                hfAccount.Value = "";
                // Service errors are caught here so the method can return false. The outer catch
                // handles errors raised before the save, such as a transaction ID that does not
                // parse.
                try
                {
                    _obj.SaveEmpBank(emp, accesstoken);
                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    return false;
                }

                hfNewAdd.Value = "";
                btnNew.CommandArgument = "";
                objBank.TransactionID = 0;
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Invalid Bank ID/ Bank Branch.") ||
                        ex.Message.Contains("Duplicate code."))
                {
                    if (ex.Message.Contains("Invalid Bank ID/ Bank Branch."))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Bank master code not found. Please check again.");
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    }
                }
                else
                {
                    throw new Exception(ex.Message);
                }

                return false;
            }

            // Reached only after a successful save.
            btnDelete = (Button)Master.FindControl("btnDelete");
            btnDelete.Enabled = false;
            SetDirtyOff();
            return true;
        }

        /// <summary>
        /// Rebuilds the bank transaction records for the selected employee and login period across
        /// the nine cycle codes listed. The last non-empty result other than "Success" wins; if
        /// every cycle gives "" or "Success", the result is that of the last cycle. Example:
        /// results "", "Success", "X not tally", "" give "X not tally". An exception stops the
        /// loop, is logged and is returned as a failure text.
        /// </summary>
        private string UpdateBankTrxRecord()
        {
            string result = string.Empty;
            string result2 = string.Empty;

            try
            {
                DbToken _dbtoken = Session["DbToken"] as DbToken;
                BankTrxAdapter banktrx = new BankTrxAdapter(_dbtoken);
                banktrx.ISENCRYPT = EPayrollSession.IsEncrypt;
                banktrx.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;

                banktrx.EMPCODE = empID;
                banktrx.PERIOD = LoginSession.Period;

                // Cycle codes are tried in this order; each call reuses the adapter with only
                // CYCLE changed.
                List<string> cycleList = new List<string> { "E", "M", "B", "S", "1", "2", "3", "4", "5" };

                foreach (string cycle in cycleList)
                {
                    banktrx.CYCLE = cycle;
                    string combineRes = banktrx.LoadBankTRX();

                    if (combineRes != "Success" && combineRes != "")
                        result2 = combineRes;
                    else
                        result = combineRes;
                }

                if (result2 != "")
                    result = result2;
            }
            catch (Exception ex)
            {
                result = "Failed to update BANKTRX." + ex.Message;
                Log(result, ex);
            }

            return result;
        }

        /// <summary>
        /// Closes the add form: it leaves add mode, rebinds the grid, marks the page clean and
        /// clears the inputs.
        /// </summary>
        protected void btnOtherBankCloseNew_Click(object sender, EventArgs e)
        {
            btnNew.CommandArgument = "";

            getAllEmpBank();
            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            Clear();
        }
        /// <summary>
        /// Sums the percent boxes of all bound rows. The values pass through float, so a sum such
        /// as 33.3 + 33.3 + 33.4 may not be exactly 100; callers only test the total against 0,
        /// which this does not affect.
        /// </summary>
        private double GetTotalPercent()
        {
            double TotalPercent = 0;
            TextBox pcentTxtbox;
            for (int row = 0; row < gvEmpBank.Rows.Count; row++)
            {
                pcentTxtbox = (TextBox)gvEmpBank.Rows[row].FindControl("txtPercent");

                float pcent = (float)ConvertUtil.ConvertStrToDouble(pcentTxtbox.Text);

                TotalPercent = TotalPercent + (float)Convert.ToDecimal(pcent);
            }

            return TotalPercent;
        }
        private bool CheckPercentValidation()
        {

            return true;
        }
        /// <summary>
        /// True when the transaction ID is among the grid's data keys. On postback those keys come
        /// from the grid's saved state, so only rows that were rendered to the user are accepted.
        /// </summary>
        private bool IsListedTransID(int transId)
        {
            for (int row = 0; row < gvEmpBank.DataKeys.Count; row++)
            {
                if (Convert.ToInt32(gvEmpBank.DataKeys[row].Value) == transId)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Registers a startup script that sets the client field BP_bIsDirty to 'false'. Because
        /// the key is fixed, repeated calls within one request emit the script only once.
        /// </summary>
        public void SetDirtyOff()
        {
            string sScript = "";

            sScript = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            sScript += "if (dty != null) { dty.value='false';isClean=false; }\r\n";

            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", sScript, true);
        }

        /// <summary>
        /// Reduced token for static methods, holding only connection, company, user and encryption
        /// settings. Callers add any other fields they need, as the duplicate check does with the
        /// customization code.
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

        /// <summary>
        /// Page method used by client script when an account is entered. It returns "0" for a
        /// non-reserved bank with no account, and otherwise derives the branch as
        /// SaveBankSingleCurrency does in dropdown mode and asks the service about the account. It
        /// returns nine fields joined by "$": employee number, name, account, hire date,
        /// termination date (blank when unset), company code, duplicate flag, whether the old and
        /// new IC numbers match, and the branch. Any exception returns null.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string CheckBankAccountLenghtAndDuplication(string ID, string BR, string AC, string EmpNo,
                                                                  string IsAuto)
        {
            string[] arrBranch = new string[9];
            string str = "0";
            bool bDupFlag = false;
            //dependincies check with LORREVEX and only for insert

            if (ID != "CASH" && ID != "CHEQ" && ID != "HOLD" && string.IsNullOrEmpty(AC))
            {
                return str;
            }

            try
            {
                AccessToken accesstoken = GetAccessTokenStatic();
                Employee emp = new Employee();
                EmployeeBALClient _obj = new EmployeeBALClient();

                if (EPayrollSession.Customize_Company == "LORREVEX" || IsAuto == "1")
                {
                    if (ID == "POSB")
                    {
                        BR = "081";
                        ID = "7171";
                    }
                    else if (ID == "9201" && EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        BR = "011";
                        ID = "9201";
                    }
                    else if (ID == "7302")
                    {
                        // AC is non-empty here. With fewer than four characters Substring throws,
                        // and the catch returns null.
                        BR = "0" + AC.Substring(2, 2).Trim();
                    }
                    else if (ID == "8712")
                    {
                    }
                    else
                    {
                        BR = Bank_BranchChecker(AC, ID);
                    }
                }
                accesstoken.Customize_Company = EPayrollSession.Customize_Company;
                emp.Bank[0].Bank_Ac_No = AC;
                emp.Bank[0].Bank_ID = ID;
                emp.Bank[0].Bank_Branch = BR;
                emp.Bank[0].Employee.No = EmpNo;

                emp.AutoGenerateBranchCode = IsAuto;

                // bDupFlag is set by reference, and the returned Employee supplies the fields
                // copied below.
                emp = _obj.CheckBankAccountLenghtAndDuplicate(emp, ref bDupFlag, accesstoken);

                arrBranch[0] = emp.No;
                arrBranch[1] = emp.EmpName;
                arrBranch[2] = emp.Bank[0].Bank_Ac_No;
                arrBranch[3] = emp.Hireddate.ToShortDateString();
                // A default DateTime is sent as an empty termination date.
                arrBranch[4] = emp.TerminationDate == new DateTime()
                    ? ""
                    : emp.TerminationDate.ToShortDateString();
                arrBranch[5] = emp.COMPANY_CODE;
                arrBranch[6] = bDupFlag == true ? "T" : "F";
                arrBranch[7] = emp.Old_IC.Trim() == emp.Nric.Trim() ? "T" : "F"; //IS_SAME_OLD_IC 
                arrBranch[8] = BR;


                // When the service returns an employee name for a reserved ID (CASH, CHEQ or
                // HOLD), the fixed text "duplicatecashcheq" is returned instead of the fields.
                if ((ID == "CASH" || ID == "CHEQ" || ID == "HOLD") && emp.EmpName.Trim() != string.Empty)
                {
                    return "duplicatecashcheq";
                }

                // The joined fields are returned unless the service flagged a duplicate, returned
                // no name and the branch is not "0"; in that single case the result is "0".
                // Example: with bDupFlag false the reply looks like
                // "E01$NAME$12345678$...$F$T$034".
                if (!bDupFlag || emp.EmpName != string.Empty || BR == "0")
                {
                    str = arrBranch[0] + "$" + arrBranch[1] + "$" + arrBranch[2] + "$" + arrBranch[3] + "$" +
                          arrBranch[4] + "$" + arrBranch[5] + "$" + arrBranch[6]
                          + "$" + arrBranch[7] + "$" + arrBranch[8];

                    return str;
                }

                return str;
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// Page method returning the account number for the employer bank code posted in
        /// param["data"]. It looks the code up in the table EmployerBankDataBind cached in session;
        /// the first matching row wins, and an unknown code returns an empty string.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetEmployerBankAccountBySelectedValue(Dictionary<string, object> param)
        {
            string sBankAccNo = string.Empty;
            string sSelectedEmpBankCode = param["data"].ToString();
            N_EMSBank N_EMS = new N_EMSBank();

            if (HttpContext.Current.Session["EmployerBankDt"] == null)
            {
                N_EMS.EmployerBankDataBind();
            }
            DataTable dt = (DataTable)HttpContext.Current.Session["EmployerBankDt"];

            foreach (DataRow dr in dt.Rows)
            {
                string sAccNo = dr["ACCOUNT_NO"].ToString().Trim();
                string sBankCode = dr["ER_BANK_CODE"].ToString().Trim();
                if (sBankCode == sSelectedEmpBankCode)
                {
                    sBankAccNo = sAccNo;
                    break;
                }
            }

            return sBankAccNo;
        }

        /// <summary>
        /// Reads the unapproved audit changes for this employee on the "Bank" page and colours red
        /// each grid header whose label has a change, and each cell whose text equals a changed new
        /// value.
        /// </summary>
        private void HiglightPendingDataLabel(string EmpNo)
        {
            DataTable dt = new DataTable();

            // The IF EXISTS guard makes the batch return no rows, rather than fail, when the
            // AuditSetting table does not exist; the employee and page name are passed as
            // parameters.
            string sqlCom = " IF EXISTS(SELECT NULL FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'AuditSetting') \r\n "
                            + " SELECT LABELNAME,NEWVALUE FROM AuditSetting,AuditDetail,AuditHeader \r\n "
                            + " WHERE AuditDetail.AUDITSETTING_ID = AuditSetting.ID \r\n "
                            + " AND AuditSetting.PAGENAME = @TabName \r\n "
                            + " AND AuditHeader.IS_APPROVED <> 'A' \r\n "
                            + " AND AuditHeader.ID = AuditDetail.FK_ID\r\n "
                            + " AND AuditSetting.ISAUDIT = 1 "
                            + " AND AuditHeader.EMP_NO = @EmpNo "
                            + " GROUP BY  LABELNAME,NEWVALUE";

            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms.Add("EmpNo", EmpNo);
            parms.Add("TabName", "Bank");

            OpenDB();

            DbConn.FillTable(sqlCom, DbConn.dbTrans, ref dt, parms);


            CloseDB();

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Label names map to fixed header columns: account 4, amount 5, percent 6,
                    // bank ID 7 and branch 8. DEFAULT colours column 2 only when its new value is
                    // "T".
                    if (dr["LABELNAME"].ToString().Trim().ToUpper() == "BANK ACCOUNT #")
                        gvEmpBank.HeaderRow.Cells[4].ForeColor = System.Drawing.Color.Red;
                    if (dr["LABELNAME"].ToString().Trim().ToUpper() == "AMOUNT")
                        gvEmpBank.HeaderRow.Cells[5].ForeColor = System.Drawing.Color.Red;
                    if (dr["LABELNAME"].ToString().Trim().ToUpper() == "PERCENT")
                        gvEmpBank.HeaderRow.Cells[6].ForeColor = System.Drawing.Color.Red;
                    if (dr["LABELNAME"].ToString().Trim().ToUpper() == "BANK ID")
                        gvEmpBank.HeaderRow.Cells[7].ForeColor = System.Drawing.Color.Red;
                    if (dr["LABELNAME"].ToString().Trim().ToUpper() == "BANK BRANCH")
                        gvEmpBank.HeaderRow.Cells[8].ForeColor = System.Drawing.Color.Red;
                    if (dr["LABELNAME"].ToString().Trim().ToUpper() == "DEFAULT" && dr["NEWVALUE"].ToString().Trim().ToUpper() == "T")
                        gvEmpBank.HeaderRow.Cells[2].ForeColor = System.Drawing.Color.Red;
                }

                // Each row's values are compared with every changed value regardless of its label,
                // so any match in the account box, cell 11 or cell 12 is coloured.
                for (int i = 0; i < gvEmpBank.Rows.Count; i++)
                {
                    string accNo = ((TextBox)gvEmpBank.Rows[i].FindControl("txtBankAccountNo")).Text.Trim();
                    string bankID = gvEmpBank.Rows[i].Cells[11].Text.Trim();
                    string Swiftcode = gvEmpBank.Rows[i].Cells[12].Text.Trim();

                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr["NEWVALUE"].ToString().Trim() == accNo)
                            ((TextBox)gvEmpBank.Rows[i].FindControl("txtBankAccountNo")).ForeColor = System.Drawing.Color.Red;
                        if (dr["NEWVALUE"].ToString().Trim() == bankID)
                            gvEmpBank.Rows[i].Cells[11].ForeColor = System.Drawing.Color.Red;
                        if (dr["NEWVALUE"].ToString().Trim() == Swiftcode)
                            gvEmpBank.Rows[i].Cells[12].ForeColor = System.Drawing.Color.Red;
                    }
                }
            }
        }

        /// <summary>
        /// Typed access to the N_EMS master page, whose controls, buttons and events this page uses
        /// throughout.
        /// </summary>
        public N_EMS Master
        {
            get { return (N_EMS)Page.Master; }
        }
    }
}
