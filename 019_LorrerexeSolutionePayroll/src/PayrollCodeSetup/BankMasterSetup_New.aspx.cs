/*
 * Lists bank master records in a grid on view 0 of a MultiView and edits one record on view 1,
 * saving and deleting through a bank service client. Page_Load runs on every request: it checks
 * the session, builds the access token passed to every service call, and reads two setup
 * parameters, the branch auto-generation flag and the branch length, which later drive field
 * limits, grid loading and which account-number fields appear. btnAddNew.CommandArgument carries
 * the form mode across postbacks: "AddNew" means insert, and an empty value means update of the
 * record whose AutoID, bank ID and branch sit in the hidden fields hfID, hfBankID and
 * hfBankBranch. Each handler that changes data rebinds the grid itself, and PreRender then applies
 * the user's add, edit and delete rights to whatever rows are bound at that point.
 */
#region Library
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DataUtil;
using System.Security.Cryptography;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DataUtil.PrivilegeHelper;
using Lorrerex.eSolution.Class;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Microsoft.Win32.SafeHandles;
using Lorrerex.DataUtil.PrivilegeHelper.PageHelper;

#endregion 

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    using Bank = Lorrerex.eSolution.ePayroll.BO.Bank;
    public class N_BankMasterSetup : EPayrollBasePage
    {
        #region Common Variable
        /// <summary>
        /// Holds hfID's raw text while imgSelect_Click loads a record; it is converted to an int
        /// there.
        /// </summary>
        string sId = ""; //multicurrency
        /// <summary>
        /// Value of the generate_bank_branch setup parameter, read on every request; "1" turns on
        /// the account-length and first-digits fields and is sent to the service with grid loads,
        /// lookups and saves.
        /// </summary>
        public string AutoGenerateBaranch = string.Empty;
        /// <summary>
        /// Raw bankbranch_length setup text; an empty value or "0" falls back to a three-character
        /// branch limit in Page_Load.
        /// </summary>
        public string bankbranchLength = string.Empty;
        private Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter adtEmp = new EmployeeAdapter();
        private Lorrerex.eSolution.ePayroll.Adapter.SetupAdapter adtSetup = new SetupAdapter();
        private Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adtEmpGlobal = new EMSGlobal();
        /// <summary>
        /// Replaced by every load, save and delete path before use, so no handler relies on
        /// another's contents.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.Bank bankObj = new Bank();
        private Lorrerex.eSolution.ePayroll.BO.Search searchObj = new Search();
        private Lorrerex.eSolution.ePayroll.BO.Period periodObj = new Period();
        private Lorrerex.eSolution.ePayroll.BO.RowRange rowrangeObj = new RowRange();
        private Lorrerex.eSolution.ePayroll.BO.Country country = new Country(); 
        private PayrollCore.BusinessLogic.AUDIT auditmain;
        private Lorrerex.eSolution.ePayroll.BankService.BankBALClient bankBal;
        private Lorrerex.eSolution.ePayroll.CountryService.CountryBALClient countryBal;
        /// <summary>
        /// Set in Page_Load and passed to every service call, so the event handlers depend on
        /// Page_Load having run first, which the page lifecycle ensures.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        #endregion

        #region Controls
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager2;
        protected System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected System.Web.UI.WebControls.Button imgEdit;
        protected System.Web.UI.WebControls.Button imgDelete;
        protected System.Web.UI.WebControls.HiddenField hfID;
        protected System.Web.UI.WebControls.HiddenField hfBankID;
        protected System.Web.UI.WebControls.HiddenField hfBankBranch;
        protected System.Web.UI.HtmlControls.HtmlTable tblNew;
        protected System.Web.UI.WebControls.Button btnAddNew;
        protected System.Web.UI.WebControls.Label lblTotalCount;
        protected System.Web.UI.HtmlControls.HtmlTable tblModify;
        protected System.Web.UI.WebControls.Button btnSaveAndViewList;
        protected System.Web.UI.WebControls.Button btnSaveAndAddAnother;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.UpdatePanel upBankMaster;
        protected System.Web.UI.WebControls.HiddenField hfProgressValue;
        protected System.Web.UI.WebControls.MultiView mvMain;
        protected System.Web.UI.WebControls.View mvDetails;
        protected System.Web.UI.HtmlControls.HtmlTable titleSG;
        protected System.Web.UI.HtmlControls.HtmlTable titleMYS;
        protected System.Web.UI.WebControls.GridView gvBankMaster;
        protected System.Web.UI.WebControls.Button btnHiddenSearch;
        protected System.Web.UI.WebControls.View mvEntry;
        protected System.Web.UI.HtmlControls.HtmlTableRow ddlIBGControl;
        protected CustomDropDown.ePayrollDropDown ddlIBGList;
        protected System.Web.UI.WebControls.TextBox txtBankId;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.Label lblAccountLength;
        protected System.Web.UI.WebControls.TextBox txtAccountLenght;
        protected System.Web.UI.WebControls.DropDownList ddlBankCountry;
        protected System.Web.UI.WebControls.TextBox txtBankBranch;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected System.Web.UI.WebControls.TextBox txtBankAddress1;
        protected System.Web.UI.WebControls.TextBox txtBankName;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected System.Web.UI.WebControls.TextBox txtBankAddress2;
        protected System.Web.UI.WebControls.TextBox txtBankOfficer;
        protected System.Web.UI.WebControls.TextBox txtBankAddress3;
        protected System.Web.UI.WebControls.TextBox txtBankTel;
        protected System.Web.UI.WebControls.TextBox txtBankAddress4;
        protected System.Web.UI.WebControls.TextBox txtBankFax;
        protected System.Web.UI.WebControls.TextBox txtBankPostalCode;
        protected System.Web.UI.HtmlControls.HtmlTableRow tdCheckAccNumber;
        protected System.Web.UI.WebControls.TextBox txtFirst3Digit;
        protected System.Web.UI.WebControls.HiddenField hfQueryString;
        #endregion

        #region Custom Method
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both session tokens are required; a single-argument Response.Redirect ends the
            // response, so the rest of the load does not run for an expired session.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");

            accesstoken = GetAccessToken();
            // Copied from session on each request so the token sent to the services carries the
            // session's customized-company value.
            accesstoken.Customize_Company = EPayrollSession.Customize_Company;

            Core.BaseAdapter baseAdapter = new Core.BaseAdapter();
            // Read on postbacks too, because PreRender, Clear, GetBankMasterByID, BankMasterData
            // and the grid load all consult these values.
            AutoGenerateBaranch = baseAdapter.LoadSetupParam("generate_bank_branch", "ePayroll");
            bankbranchLength = baseAdapter.LoadSetupParam("bankbranch_length", "ePayroll");
            // Example: "" or "0" gives MaxLength 3, "6" gives 6, and "abc" keeps the markup's
            // limit and shows an error box.
            if (string.IsNullOrEmpty(bankbranchLength) || bankbranchLength == "0")
            {
                txtBankBranch.MaxLength = 3;
            }
            else
            {
                int bankbranch = 0;
                if (int.TryParse(bankbranchLength, out bankbranch))
                {
                    txtBankBranch.MaxLength = bankbranch;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid value found in bankbranch_length param.", false, (Exception)null);
                }
            }

            // The grid is bound only on the first request; on postbacks it comes from view state,
            // and the handlers rebind it after changes.
            if (!IsPostBack)
            {
                BindGridview();
            }
            btnSaveAndAddAnother.Visible = true;

            // On the list view no row stays highlighted.
            if (mvMain.ActiveViewIndex == 0)
            {
                gvBankMaster.SelectedIndex = -1;
            }
            css3menu1.Visible = true;

            // A param value of "1" or "2" hides the menu; HideSelectColumn uses the same values to
            // keep grid column 1 visible.
            if (Request.QueryString["param"] != null)
            {
                if (Request.QueryString["param"] == "1" || Request.QueryString["param"] == "2")
                {
                    css3menu1.Visible = false;
                }
            }

            ScriptManager2.SetFocus(txtBankId.ClientID);
            HideSelectColumn();
            // Replaces the earlier setting: Save-and-add-another shows on the list view or in
            // insert mode and is hidden while an existing record is being edited.
            btnSaveAndAddAnother.Visible = mvMain.ActiveViewIndex == 0 || btnAddNew.CommandArgument == "AddNew";

            // Every load starts with the list header; handlers that open the entry form switch to
            // the modify header after this runs.
            ShowNewHeader(true);

            this.LoadValidationDialog(350, false);
        }

        /// <summary>
        /// Runs after the event handlers, so access rules and field limits apply to the grid rows
        /// and view as the handler left them.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Has to run after any rebinding in a handler, because it only changes the cells of
            // the rows bound at this moment.
            UserAccess();

            //begin 00006853
            if (EPayrollSession.Country == "INDONESIA")
            {
                // For Indonesia these limits win over the markup and over the branch length taken
                // from the setup parameter in Page_Load.
                txtBankId.MaxLength = 7;
                txtBankBranch.MaxLength = 40;
                txtBankPostalCode.MaxLength = 10;
            }

            if (Request.QueryString["param"] != null)
            {
                // Keeps the param query value in a hidden field rendered with the page.
                hfQueryString.Value = Request.QueryString["param"].ToString();
            }

            // The account-length and first-digits row shows only for the customized company or
            // when branch auto-generation is "1"; Clear, GetBankMasterByID and BankMasterData test
            // the same condition before touching those fields.
            if (EPayrollSession.Customize_Company != "LORREVEX" && AutoGenerateBaranch != "1")
            {
                lblAccountLength.Visible = false;
                txtAccountLenght.Visible = false;
                tdCheckAccNumber.Visible = false;
            }
        }

        /// <summary>
        /// true shows the list header table and false the modify header; exactly one of the two is
        /// visible.
        /// </summary>
        protected void ShowNewHeader(bool b)
        {
            tblNew.Visible = b;
            tblModify.Visible = !b;
        }

        /// <summary>
        /// Binds the first table returned by the country service; it must run before Clear or
        /// GetBankMasterByID selects a country in the list.
        /// </summary>
        protected void DropdownDataBind()
        {
            this.countryBal = new Lorrerex.eSolution.ePayroll.CountryService.CountryBALClient();
            DataSet ds = new DataSet();
            ds = countryBal.LoadCodeandName(accesstoken);
            System.Data.DataTable dt = ds.Tables[0];
            ddlBankCountry.DataSource = dt;
            ddlBankCountry.DataBind();
        }

        /// <summary>
        /// Rebuilds the list as a blank item with value "-1", followed by one item per route whose
        /// text is the code and, in brackets, the description, and whose value is the code.
        /// Example: code ABC with description Desc gives text "ABC [Desc]" and value "ABC". If the
        /// service returns no routes, the list stays empty.
        /// </summary>
        protected void DropdownDataBindIBG()
        {
            Lorrerex.eSolution.ePayroll.BankService.BankBALClient bankBAL = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();
            List<BankIBGRout> bankRouts = new List<BankIBGRout>();
            bankRouts = bankBAL.LoadBankDDL(accesstoken);
            ddlIBGList.Items.Clear();
            if (bankRouts.Count > 0)
            {
                ddlIBGList.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", "-1"));
                for (int i = 0; i < bankRouts.Count; i++)
                {
                    string key = string.Format("{0} [{1}]", bankRouts[i].IBG_CODE.ToString(), bankRouts[i].IBG_DESC.ToString());
                    ddlIBGList.Items.Add(new System.Web.UI.WebControls.ListItem(key, bankRouts[i].IBG_CODE.ToString()));
                }
            }
        }

        /// <summary>
        /// Loads the rows for the session country and branch auto-generation flag, binds them and
        /// shows the number of grid rows, e.g. "Total Record(s) Count: 12".
        /// </summary>
        private void BindGridview()
        {
            BO.BankMasterSetup bankSetupObj = new BO.BankMasterSetup();
            List<BO.BankMasterSetup> bankSetupList = new List<BO.BankMasterSetup>();
            Lorrerex.eSolution.ePayroll.BankService.BankBALClient bankBAL = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();
            bankSetupObj.COUNTRY = EPayrollSession.Country;
            bankSetupObj.AutoGenerateBranchCode = AutoGenerateBaranch;
            bankSetupList = bankBAL.LoadDataForBankMasterSetupGrid(bankSetupObj, accesstoken);
            gvBankMaster.DataSource = bankSetupList;
            gvBankMaster.DataBind();
            gvBankMaster.ShowHeader = false;
            lblTotalCount.Text = "Total Record(s) Count: " + gvBankMaster.Rows.Count.ToString();
        }

        /// <summary>
        /// Applies the rights in the first access-table row for node ID '2020' from the session
        /// token: "T" in ALLOW_ADD shows Add New, "T" in ALLOW_DELETE enables column 3's cells and
        /// "T" in ALLOW_EDIT enables column 2's. Without a token or a matching row nothing changes
        /// and the markup defaults stand. Reordering grid columns changes which action each right
        /// controls.
        /// </summary>
        private void UserAccess()
        {
            DataTable dtMenu = null;
            if (Session["EPayrollToken"] != null)
            {
                dtMenu = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView dv = new DataView(dtMenu);
                dv.RowFilter = "NODE_ID = '2020'";

                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAddNew.Visible = true;
                    }
                    else
                    {
                        btnAddNew.Visible = false;
                    }

                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        for (int i = 0; i < gvBankMaster.Rows.Count; i++)
                        {
                            gvBankMaster.Rows[i].Cells[3].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvBankMaster.Rows.Count; i++)
                        {
                            gvBankMaster.Rows[i].Cells[3].Enabled = false;
                            gvBankMaster.Rows[i].Cells[3].ToolTip = "Access Denied";
                            // A denied cell is disabled, turned grey and given an "Access Denied"
                            // tooltip.
                            gvBankMaster.Rows[i].Cells[3].BackColor = Color.Gray;
                        }
                    }

                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        for (int i = 0; i < gvBankMaster.Rows.Count; i++)
                        {
                            gvBankMaster.Rows[i].Cells[2].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvBankMaster.Rows.Count; i++)
                        {
                            gvBankMaster.Rows[i].Cells[2].Enabled = false;
                            gvBankMaster.Rows[i].Cells[2].ToolTip = "Access Denied";
                            gvBankMaster.Rows[i].Cells[2].BackColor = Color.Gray;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides column 0 whenever the grid has columns, and hides column 1 unless param is "1" or
        /// "2" after trimming. The session country then picks the title table; outside Malaysia the
        /// IBG row and grid column 7 are hidden as well.
        /// </summary>
        private void HideSelectColumn()
        {
            if (gvBankMaster.Columns.Count > 0)
            {
                gvBankMaster.Columns[0].Visible = false;
            }

            if (Request.QueryString["param"] != null)
            {
                if (Request.QueryString["param"].Trim() != "1" && Request.QueryString["param"].Trim() != "2")
                {
                    if (gvBankMaster.Columns.Count > 0)
                    {
                        gvBankMaster.Columns[1].Visible = false;
                    }
                }
            }
            else
            {
                if (gvBankMaster.Columns.Count > 0)
                {
                    gvBankMaster.Columns[1].Visible = false;
                }
            }

            if (EPayrollSession.Country != "MALAYSIA")
            {
                titleSG.Visible = true;
                titleMYS.Visible = false;
                ddlIBGControl.Visible = false;
                gvBankMaster.Columns[7].Visible = false;
            }
            else
            {
                titleSG.Visible = false;
                titleMYS.Visible = true;
            }
        }
        #endregion

        #region Button Method
        private void btnEnableDisableNoData(bool enable)
        {
            btnCancel.Enabled = enable;
        }

        /// <summary>
        /// Resets the entry form for a new record and selects the session country as the default,
        /// so the country list must already be bound.
        /// </summary>
        private void Clear()
        {
            txtBankId.Text = string.Empty;
            txtBankName.Text = string.Empty;
            txtBankBranch.Text = string.Empty;
            txtBankOfficer.Text = string.Empty;
            txtBankTel.Text = string.Empty;
            txtBankFax.Text = string.Empty;
            ddlBankCountry.SelectedValue = EPayrollSession.Country; //00012180
            // The IBG list is bound only for Malaysia, so only then is its blank "-1" item
            // selected.
            if (EPayrollSession.Country == "MALAYSIA")
                ddlIBGList.SelectedValue = "-1";
            txtBankAddress1.Text = string.Empty;
            txtBankAddress2.Text = string.Empty;
            txtBankAddress3.Text = string.Empty;
            txtBankAddress4.Text = string.Empty;
            txtBankPostalCode.Text = string.Empty;
            if (EPayrollSession.Customize_Company == "LORREVEX" || AutoGenerateBaranch == "1")
                txtAccountLenght.Text = "";
        }

        /// <summary>
        /// The service fills bankObj through the ref parameter, and its values are then copied into
        /// the form. Any exception is thrown again to the caller.
        /// </summary>
        protected void GetBankMasterByID(int ID)
        {
            bankObj = new Bank();
            this.bankBal = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();
            bankObj.AutoID = ID;
            // The session country and the branch auto-generation flag go with the lookup request.
            bankObj.Country.Name = EPayrollSession.Country.ToStringTrim(); //00012180

            bankObj.Employee.AutoGenerateBranchCode = AutoGenerateBaranch;
            try
            {
                bankBal.LoadbyAutoID(ref bankObj, accesstoken);
                txtBankId.Text = bankObj.ID;
                txtBankName.Text = bankObj.BankName;
                txtBankBranch.Text = bankObj.Bank_Branch;
                txtBankOfficer.Text = bankObj.Officer;
                txtBankTel.Text = bankObj.Address.PhoneNumber;
                txtBankFax.Text = bankObj.Address.OfficeFax;
                ddlBankCountry.SelectedValue = bankObj.Address.Country.Name;
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    // Falls back to the blank "-1" item when the stored code is not among the
                    // loaded routes.
                    ddlIBGList.SelectedValue = ddlIBGList.Items.FindByValue(bankObj.IBG_BANKCODE) != null ? bankObj.IBG_BANKCODE : "-1"; // 00013287: bank no. not updated when selet from dropdownlist
                }
                txtBankAddress1.Text = bankObj.Address.Address1;
                txtBankAddress2.Text = bankObj.Address.Address2;
                txtBankAddress3.Text = bankObj.Address.Address3;
                txtBankAddress4.Text = bankObj.Address4;
                txtBankPostalCode.Text = bankObj.Address.Postal;
                // Stored trimmed and upper-cased so that btnSaveAndViewList_Click compares like
                // with like; a mismatch there starts a duplicate check.
                hfBankID.Value = txtBankId.Text.Trim().ToUpper();
                hfBankBranch.Value = txtBankBranch.Text.Trim().ToUpper();
                // An update reads this value back as the record's AutoID.
                hfID.Value = bankObj.AutoID.ToString();

                if (EPayrollSession.Customize_Company == "LORREVEX" || AutoGenerateBaranch == "1")
                {
                    // An account length of 0 shows as an empty box; BankMasterData turns an empty
                    // or non-numeric box back into 0.
                    txtAccountLenght.Text = bankObj.AccountNoLengh == 0 ? "" : bankObj.AccountNoLengh.ToString();
                    txtFirst3Digit.Text = bankObj.CheckAccountNo;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds a new Bank from the trimmed form fields, with an Employee that carries the login
        /// period and cycle. The result replaces bankObj and is returned. The bank ID box fills
        /// both ID and Bank_ID; the address country comes from the dropdown, while Country comes
        /// from the session.
        /// </summary>
        protected Bank BankMasterData()
        {

            Employee emp = new Employee();
            bankObj = new Bank(emp);
            bankObj.ID = txtBankId.Text.Trim();
            bankObj.Bank_ID = txtBankId.Text.Trim();
            bankObj.BankName = txtBankName.Text.Trim();
            bankObj.Bank_Branch = txtBankBranch.Text.Trim();
            bankObj.Officer = txtBankOfficer.Text.Trim();
            bankObj.Address.PhoneNumber = txtBankTel.Text.Trim();
            bankObj.Address.OfficeFax = txtBankFax.Text.Trim();
            bankObj.Address.Country.Name = ddlBankCountry.SelectedValue;
            if (EPayrollSession.Country == "MALAYSIA")
                bankObj.IBG_BANKCODE = ddlIBGList.SelectedValue.Trim();
            bankObj.Address.Address1 = txtBankAddress1.Text.Trim();
            bankObj.Address.Address2 = txtBankAddress2.Text.Trim();
            bankObj.Address.Address3 = txtBankAddress3.Text.Trim();
            bankObj.Address4 = txtBankAddress4.Text.Trim();
            bankObj.Address.Postal = txtBankPostalCode.Text.Trim();
            emp.Period.Value = LoginSession.Period;
            emp.Cycle.Code = LoginSession.Cycle;
            bankObj.Country.Name = EPayrollSession.Country;

            if (EPayrollSession.Customize_Company == "LORREVEX" || AutoGenerateBaranch == "1")
            {
                short accountLength;
                // Example: "12" gives 12, while "", "abc" or "40000" (outside the short range)
                // give 0.
                bankObj.AccountNoLengh = short.TryParse(txtAccountLenght.Text.Trim(), out accountLength) ? accountLength : (short)0;
                bankObj.CheckAccountNo = txtFirst3Digit.Text;
            }
            return bankObj;
        }

        /// <summary>
        /// Rebinds first because Add New empties the grid, then returns to the list and clears
        /// insert mode.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            BindGridview();
            mvMain.ActiveViewIndex = 0;
            btnAddNew.CommandArgument = "";
        }

        /// <summary>
        /// Saves the form and returns to the list. In insert mode it inserts only when the service
        /// finds no record with the same bank ID and branch; in update mode it takes the AutoID
        /// from hfID and checks for duplicates only when the key differs from the one loaded. A
        /// failed check, a duplicate or an insert error keeps the entry view open with the modify
        /// header.
        /// </summary>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            bool isExists = false;
            bankObj = new Bank();
            this.bankBal = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();
            bankObj = BankMasterData();

            bankObj.Employee.AutoGenerateBranchCode = AutoGenerateBaranch;
            // For Singapore, any bank ID other than CASH, CHEQ or HOLD (in any case) must parse as
            // an int, and so must its branch. Example: ID "7171" with branch "001" passes, but
            // "71A" is rejected.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                if (bankObj.Bank_ID.Trim().ToUpper() != "CASH" && bankObj.Bank_ID.Trim().ToUpper() != "CHEQ" && bankObj.Bank_ID.Trim().ToUpper() != "HOLD")
                {
                    int test;
                    if (!int.TryParse(bankObj.Bank_ID, out test))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Bank ID should be 0 to 9 numeric only.", false, (Exception)null);
                        mvMain.ActiveViewIndex = 1;
                        ShowNewHeader(false);
                        return;
                    }

                    if (!int.TryParse(bankObj.Bank_Branch, out test))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Bank Branch should be 0 to 9 numeric only.", false, (Exception)null);
                        mvMain.ActiveViewIndex = 1;
                        ShowNewHeader(false);
                        return;
                    }
                }
            }
            // CommandArgument is kept across postbacks, so it shows whether the form was opened by
            // Add New (insert) or by selecting a row (update).
            if (btnAddNew.CommandArgument == "AddNew")
            {
                isExists = bankBal.BankIDAndBankBranchExistsNoMultiCurrency(bankObj, accesstoken);//multicurrency
                if (!isExists)
                {
                    try
                    {
                        // Only insert errors are caught and shown here; errors from the duplicate
                        // checks and from updates are not caught.
                        bankBal.Insert(bankObj, accesstoken);
                        MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                        btnAddNew.CommandArgument = "";
                        BindGridview();
                    }
                    catch (Exception ex)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, ex.Message.ToString(), false, (Exception)null);
                        mvMain.ActiveViewIndex = 1;
                        ShowNewHeader(false);
                        return;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Duplicate Bank Master Code.", false, (Exception)null);
                    mvMain.ActiveViewIndex = 1;
                    ShowNewHeader(false);
                    return;
                }
            }
            else
            {
                // hfID was filled by GetBankMasterByID when the row was selected; Convert.ToInt32
                // throws on non-numeric text.
                bankObj.AutoID = Convert.ToInt32(hfID.Value);
                // Example: a record loaded as "7171"/"001" and saved with the same key skips the
                // check, so it is not reported as a duplicate of itself; changing the branch to
                // "002" runs the check.
                if (hfBankID.Value != txtBankId.Text.Trim().ToUpper() || hfBankBranch.Value != txtBankBranch.Text.Trim().ToUpper())
                {
                    isExists = bankBal.BankIDAndBankBranchExistsNoMultiCurrency(bankObj, accesstoken);//multicurrency
                }
                if (!isExists)
                {
                    bankBal.Update(bankObj, accesstoken);
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Duplicate Bank Master Code.", false, (Exception)null);
                    mvMain.ActiveViewIndex = 1;
                    ShowNewHeader(false);
                    return;
                }
            }
            // Reached only after a successful insert or update.
            mvMain.ActiveViewIndex = 0;
            BindGridview();
        }

        /// <summary>
        /// Uses the same checks and insert as btnSaveAndViewList_Click, but after a successful
        /// insert it clears the form and stays on the entry view in insert mode. The button is
        /// hidden while editing; if it is clicked in update mode nothing is saved and the form only
        /// switches to insert mode.
        /// </summary>
        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {
            bool isExists = false;
            bankObj = new Bank();
            this.bankBal = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();
            bankObj = BankMasterData();

            bankObj.Employee.AutoGenerateBranchCode = AutoGenerateBaranch;
            if (EPayrollSession.Country == "SINGAPORE")
            {
                if (bankObj.Bank_ID.Trim().ToUpper() != "CASH" && bankObj.Bank_ID.Trim().ToUpper() != "CHEQ" && bankObj.Bank_ID.Trim().ToUpper() != "HOLD")
                {
                    int test;
                    if (!int.TryParse(bankObj.Bank_ID, out test))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Bank ID should be 0 to 9 numeric only.", false, (Exception)null);
                        mvMain.ActiveViewIndex = 1;
                        ShowNewHeader(false);
                        return;
                    }

                    if (!int.TryParse(bankObj.Bank_Branch, out test))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Bank Branch should be 0 to 9 numeric only.", false, (Exception)null);
                        mvMain.ActiveViewIndex = 1;
                        ShowNewHeader(false);
                        return;
                    }
                }
            }
            if (btnAddNew.CommandArgument == "AddNew")
            {
                isExists = bankBal.BankIDAndBankBranchExistsNoMultiCurrency(bankObj, accesstoken);//multicurrency

                if (!isExists)
                {
                    try
                    {
                        bankBal.Insert(bankObj, accesstoken);
                        MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                        btnAddNew.CommandArgument = "";
                        BindGridview();
                    }
                    catch (Exception ex)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, ex.Message.ToString(), false, (Exception)null);
                        mvMain.ActiveViewIndex = 1;
                        ShowNewHeader(false);
                        return;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Duplicate Bank Master Code.", false, (Exception)null);
                    mvMain.ActiveViewIndex = 1;
                    ShowNewHeader(false);
                    return;
                }
                // Leaves a blank form with the cursor in the bank ID box, ready for the next
                // entry.
                Clear();
                ScriptManager2.SetFocus(txtBankId.ClientID);
            }

            if (mvMain.ActiveViewIndex == 0)
            {
                gvBankMaster.SelectedIndex = -1;
            }

            ShowNewHeader(false);
            // Sets insert mode again, because the successful insert above cleared CommandArgument.
            btnAddNew.CommandArgument = "AddNew";
            txtBankId.Enabled = true;
            txtBankBranch.Enabled = true;
        }

        /// <summary>
        /// Opens the entry view in insert mode. The country list, and for Malaysia the IBG list,
        /// are bound before Clear selects defaults in them. The grid is emptied here and filled
        /// again by btnCancel_Click or a successful save.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            mvMain.ActiveViewIndex = 1;
            DropdownDataBind();
            if (EPayrollSession.Country == "MALAYSIA")
                DropdownDataBindIBG();
            gvBankMaster.DataSource = null;
            gvBankMaster.DataBind();
            txtBankId.Enabled = true;
            Clear();
            ScriptManager2.SetFocus(txtBankId.ClientID);
            btnAddNew.CommandArgument = "AddNew";
            btnSaveAndAddAnother.Visible = true;
            ShowNewHeader(false);

            txtBankId.Enabled = true;
            txtBankBranch.Enabled = true;
        }

        /// <summary>
        /// Deletes the record named by the hidden fields unless the service reports its bank ID and
        /// branch in use by an employee, or the ID is exactly CHEQ or CASH, compared as stored
        /// without upper-casing.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            #region Primitive
            bool isExists = false;
            Employee emp = new Employee();
            bankObj = new Bank(emp);
            this.bankBal = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();
            bankObj.AutoID = Convert.ToInt32(hfID.Value);
            bankObj.ID = hfBankID.Value;
            bankObj.Bank_Branch = hfBankBranch.Value;
            emp.Period.Value = LoginSession.Period;
            emp.Cycle.Code = LoginSession.Cycle;
            #endregion
            // The usage check comes first, so an in-use CASH or CHEQ row gets the employee message
            // rather than the protected-code one.
            isExists = bankBal.BankIDAndBankBranchExistsInEmpBank(bankObj, accesstoken);  //00005616 //multicurrency
            if (isExists)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Can not delete. Already used by Employee.", false, (Exception)null);
            }
            else if (bankObj.ID == "CHEQ" || bankObj.ID == "CASH")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, bankObj.ID + " can not Delete.", false, (Exception)null);
            }
            else
            {
                bankBal.DeleteBankByAutoID(bankObj, accesstoken);
                txtBankId.Text = string.Empty;
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                BindGridview();
                // After a delete, AutoID is reset, the key boxes are locked and the grid shows the
                // remaining rows.
                bankObj.AutoID = 0;
                txtBankId.Enabled = false;
                txtBankBranch.Enabled = false;
            }
        }

        /*multicurrency start*/
        protected void imgSelect_Click(object sender, EventArgs e)
        {
            // Opens the chosen row for editing. The dropdowns are bound before GetBankMasterByID
            // selects values in them, and CommandArgument is cleared to mean update.
            DropdownDataBind();
            if (EPayrollSession.Country == "MALAYSIA")
                DropdownDataBindIBG();
            btnAddNew.CommandArgument = "";
            sId = hfID.Value;
            GetBankMasterByID(Lorrerex.eSolution.Class.Extensions.ToInt((object)sId));
            // Page_Load keeps the button hidden on later postbacks while the entry view is active
            // and CommandArgument stays empty.
            btnSaveAndAddAnother.Visible = false;
            mvMain.ActiveViewIndex = 1;
            ShowNewHeader(false);
            tblNew.Visible = false;
            tblModify.Visible = true;

            // The bank ID and branch are locked so the key stays as it was loaded; an update then
            // runs no duplicate check.
            txtBankId.Enabled = false;
            txtBankBranch.Enabled = false;
        }
        /*multicurrency end*/

        #region Search Button
        protected void btnHiddenSearch_OnClick(object sender, EventArgs e)
        {
            // Uses only the first grid row: with no rows nothing happens, otherwise that row's
            // bank ID, branch and name are passed to the client SetValue function.
            if (gvBankMaster.DataKeys.Count == 0)
            {
                return;
            }
            string keyBankID = gvBankMaster.DataKeys[0].Values["BANK_ID"].ToString().Trim();
            string keyBankBranch = gvBankMaster.DataKeys[0].Values["BANK_BRANCH"].ToString().Trim();
            string keyBankName = gvBankMaster.DataKeys[0].Values["BankName"].ToString().Trim();

            // JavaScriptStringEncode escapes quotes and backslashes so each value fits inside its
            // single-quoted argument; for example, It's becomes It\'s.
            string script = "SetValue('" + System.Web.HttpUtility.JavaScriptStringEncode(keyBankID) + "','" + System.Web.HttpUtility.JavaScriptStringEncode(keyBankBranch) + "','" + System.Web.HttpUtility.JavaScriptStringEncode(keyBankName) + "');";

            // Registered through ScriptManager so the call also runs after partial postbacks of
            // the update panel; a second registration with the same type and key in one response
            // is ignored.
            System.Web.UI.ScriptManager.RegisterStartupScript(Page, typeof(System.Web.UI.WebControls.GridView), "keyBankMasterClientBlock", script, true);

            mvMain.ActiveViewIndex = 0;
        }
        #endregion

        /// <summary>
        /// When rows exist, the header renders inside a thead section with th cells; the row check
        /// skips this for an empty grid.
        /// </summary>
        protected void gvBankMaster_DataBound(object sender, EventArgs e)
        {

            if (gvBankMaster.Rows.Count > 0)
            {
                gvBankMaster.UseAccessibleHeader = true;

                gvBankMaster.HeaderRow.TableSection = System.Web.UI.WebControls.TableRowSection.TableHeader;
            }
        }

        #endregion
       
    }
}
