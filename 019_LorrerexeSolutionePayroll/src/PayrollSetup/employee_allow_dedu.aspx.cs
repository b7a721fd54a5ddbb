/*
 * Server-side code for a Web Forms page that lists an employee's recurring allowance and deduction
 * entries for the login year, and adds, edits and deletes them through the master page's toolbar.
 * Page_Init subscribes to the master's New, Save, Cancel and Delete events. On first load,
 * Page_Load fetches the access token and toolbar buttons and fills the allowance picker grid, the
 * currency list and the cycle options that depend on country or company. Row selection, sort
 * changes and New bind or clear data themselves and set IsPageRefresh, so that Page_PreRender,
 * which otherwise rebinds the list at its first row, leaves their result in place. Saves and
 * deletes go through EmployeeBALClient and are refused when the employee selected on the master
 * differs from the one whose list was loaded (hfEmpID), while the date and recurrence handlers
 * keep the effective date, end date and month count consistent with each other.
 */
#region Using
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.WebUtil;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.UserAccessService;

#endregion

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_PayrollAllowanceDeduction : EPayrollBasePage
    {
        #region Variables

        /// <summary>
        /// Employee number read from the master page's text box or dropdown, depending on
        /// ShowDropdownList, at the start of each handler that needs it; it is not kept between
        /// requests.
        /// </summary>
        string empID;
        string empName = "";
        /// <summary>
        /// Per-request flag that starts false on every request. Handlers that have already bound
        /// the grid and form (row selection, sorting, New) set it true so Page_PreRender does not
        /// rebind at row 0 over what they showed; Save and RestrictedUser set it back to false,
        /// which makes PreRender reload.
        /// </summary>
        bool IsPageRefresh = false;
        /// <summary>
        /// Holds the allowance_allocate setup value, reloaded on every request in Page_Load; "1"
        /// adds the BY ALLOCATION TABLE type on first load.
        /// </summary>
        public string IsAllocate = "";
        /// <summary>
        /// Set in Page_Load and passed to the service calls here, so any method that uses it must
        /// run after Load, as postback event handlers and PreRender do.
        /// </summary>
        AccessToken accesstoken;
        EmployeeAdapter adtEmp = new EmployeeAdapter();
        Library lib = new Library();
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// The toolbar buttons live on the master page and are looked up by ID in Page_Load;
        /// PreRender and the handlers rely on these references being set.
        /// </summary>
        Button btnNew;
        Button btnDelete;
        Button btnSave;
        Button btnCancel;
        #endregion

        #region "Properties"
        /// <summary>
        /// Typed view of the master page, used to reach its employee selectors, toolbar buttons,
        /// pay group label, access setting and toolbar events.
        /// </summary>
        public N_PAYITEM Master
        {
            get { return (N_PAYITEM)base.Master; }
        }
        #endregion
        /// <summary>
        /// Session slot under the key old_object, shared by anything that reads that key; New
        /// resets it to an empty Employee.
        /// </summary>
        public object Session_old_object
        {
            get { return Session["old_object"]; }
            set { Session["old_object"] = value; }
        }

        #region Protected Method

        /// <summary>
        /// Runs on every request. The button lookups and the access token come first because later
        /// lifecycle steps and event handlers use them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor aLink = (HtmlAnchor)Master.FindControl("linkempallowance");
            aLink.Attributes.Add("class", "nav-link active");

            accesstoken = GetAccessToken();

            btnNew = (Button)Master.FindControl("btnNew");
            btnDelete = (Button)Master.FindControl("btnDelete");
            btnSave = (Button)Master.FindControl("btnSave");
            btnCancel = (Button)Master.FindControl("btnCancel");

            // The same node id filters the user-access rows in Page_PreRender, so the two values
            // must stay equal.
            Master.PageAccess = "300012";

            if (!IsPostBack)
            {
                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };
                
                // Load sorting criteria from cookies
                SortIndicatorCookies(false);
                // The picker grid is bound here on first load and again by New and Cancel; other
                // postbacks do not rebind it.
                AllowDeducDataBindingPopup();

            }
            // Checked on every request, after the first-load binding above; a missing login or
            // database token redirects to timeout.html under the path named by
            // PathUtil.GetSolutionName().
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }
            // The category block is shown only when the custom payroll flag is "1"; LoadData and
            // New hide it again for an employee with no entries.
            if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
            {
                divCategory.Visible = true;
            }
            else
            {
                divCategory.Visible = false;
            }

            Core.BaseAdapter baseadpt = new Core.BaseAdapter();
            // Read on every request because the type-dropdown setup below and the public
            // IsAllocate field depend on it.
            IsAllocate = baseadpt.LoadSetupParam("allowance_allocate", "ePayroll");

            if (!IsPostBack)
            {
                // Cycle options are adjusted only on first load, and the dropdown keeps its added
                // and removed items across postbacks through view state. Remove matches an item by
                // both text and value, so only an item with value S and text SPE is taken out.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    ddlAlloCycle.Items.Add(new ListItem("SEMI", "W"));
                    ddlAlloCycle.Items.Remove(new ListItem("SPE", "S"));

                    dtpAlloEndDate.CssClass = "txtNumber validate[custom[date]] epayroll_dt_picker_max";
                }

                // A second company customisation adds the week options WK and W1 to W5, with
                // values "0" to "5".
                if (EPayrollSession.Customize_Company == "RES")
                {
                    ddlAlloCycle.Items.Add(new ListItem("WK", "0"));
                    ddlAlloCycle.Items.Add(new ListItem("W1", "1"));
                    ddlAlloCycle.Items.Add(new ListItem("W2", "2"));
                    ddlAlloCycle.Items.Add(new ListItem("W3", "3"));
                    ddlAlloCycle.Items.Add(new ListItem("W4", "4"));
                    ddlAlloCycle.Items.Add(new ListItem("W5", "5"));
                }

                // Fills the currency dropdown. Its leading blank item is what lets
                // BindEmpAllowByID fall back to "" for an unknown currency.
                DropdownBind();
            }
            // The dialog and alert scripts are registered on every request, including postbacks,
            // so they are present in each response.
            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");

            JqueryConfirmDialog(85);
            LoadValidationDialog(550, false);
            // For the min/max customisation, the three date inputs get the readonly attribute on
            // every request. The payment date's CSS class is also set without the max-date picker
            // class that the end date carries.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                dtpAlloPaymentDate.CssClass = "txtNumber validate[custom[date]]";
                dtpAlloPaymentDate.Attributes.Add("readonly", "readonly");
                dtpAlloEffDate.Attributes.Add("readonly", "readonly");
                dtpAlloEndDate.Attributes.Add("readonly", "readonly");
            }

            // Split payment is offered only in multi-currency mode; Save sends "1" only when the
            // box is checked.
            if (EPayrollSession.sMultiCurrency != "MULTI")
            {
                lblSplitPayment.Visible = false;
                chkSplitPayment.Visible = false;
            }

            if (!IsPostBack)
            {
                // Inserted at index 2, so the option follows the first two items of the markup's
                // list. Without allocation, the dropdown's client onchange attribute is removed
                // instead.
                if (IsAllocate == "1") ddlAlloType.Items.Insert(2, new ListItem("BY ALLOCATION TABLE", "T"));
                else ddlAlloType.Attributes.Remove("onchange");
            }

            JqueryAlertBox(MessageIcon.Warning, null);
        }
        /// <summary>
        /// Loads the active allowance setups for the login year and binds them to one of two picker
        /// grids: the Malaysia grid with its flag columns, or the normal grid for every other
        /// country.
        /// </summary>
        private void AllowDeducDataBindingPopup()
        {
            AllowanceSetup objparam = new AllowanceSetup();
            List<AllowanceSetup> alist = new List<AllowanceSetup>();

            AllowanceBALClient allService = new AllowanceBALClient();
            objparam.YEAR = LoginSession.Year;
            objparam.IsOnlyActive = true;

            AccessTokenDB objToken = GetAccessTokenDB();
            alist = allService.LoadDataForAllowanceSetupGrid(objparam, objToken);

            // Blank flags are normalised before binding so the grid shows F instead of empty
            // cells. IS_PCB_FREQ becomes a flag: blank or "0" gives "F", and any other value gives
            // "T" (for example "12" becomes "T").
            if (EPayrollSession.Country == "MALAYSIA")
            {
                foreach (var item in alist)
                {
                    // IS_TAX is tested through its text form; when that text is empty it becomes
                    // 0.
                    item.IS_TAX = string.IsNullOrEmpty(item.IS_TAX.ToString()) ? 0 : item.IS_TAX;
                    item.IS_EIS = string.IsNullOrEmpty(item.IS_EIS) ? "F" : item.IS_EIS;
                    item.IS_SOCSO = string.IsNullOrEmpty(item.IS_SOCSO) ? "F" : item.IS_SOCSO;
                    item.IS_EPF = string.IsNullOrEmpty(item.IS_EPF) ? "F" : item.IS_EPF;
                    item.IS_VOL = string.IsNullOrEmpty(item.IS_VOL) ? "F" : item.IS_VOL;
                    item.IS_PCB = string.IsNullOrEmpty(item.IS_PCB) ? "F" : item.IS_PCB;
                    item.IS_PCB_FREQ = string.IsNullOrEmpty(item.IS_PCB_FREQ) ? "F" : (item.IS_PCB_FREQ.ToString() == "0" ? "F" : "T");
                    item.IS_ADDEPF = string.IsNullOrEmpty(item.IS_ADDEPF) ? "F" : item.IS_ADDEPF;
                    item.IS_BONUS = string.IsNullOrEmpty(item.IS_BONUS) ? "F" : item.IS_BONUS;
                    item.IS_HRD = string.IsNullOrEmpty(item.IS_HRD) ? "F" : item.IS_HRD;
                    item.IS_ZAKAT = string.IsNullOrEmpty(item.IS_ZAKAT) ? "F" : item.IS_ZAKAT;
                    item.IS_OT = string.IsNullOrEmpty(item.IS_OT) ? "F" : item.IS_OT;
                    item.IS_RD = string.IsNullOrEmpty(item.IS_RD) ? "F" : item.IS_RD;
                    item.IS_GRP = string.IsNullOrEmpty(item.IS_GRP) ? "F" : item.IS_GRP;
                    item.IS_NPL = string.IsNullOrEmpty(item.IS_NPL) ? "F" : item.IS_NPL;
                }

                AllowDeducDataBindPopUpMY(alist);
            }
            else
            {
                AllowDeducDataBindPopUpNormal(alist);
            }
            // The service client is closed only after the list has been bound, so releasing the
            // references has no effect on the grid.
            allService.Close();
            objparam = null;
            alist = null;

            // The CPF label text is replaced for Malaysia and Indonesia; other countries keep the
            // markup's text.
            if (EPayrollSession.Country == "MALAYSIA") lblCodeCPF.Text = "EPF";
            if (EPayrollSession.Country == "INDONESIA") lblCodeCPF.Text = "JST";
        }
        /// <summary>
        /// Binds the normal picker grid and turns each row into a client-side picker. Column and
        /// cell indexes are positional and must match the grid's markup: cells 8 and 9 hold T/F
        /// flags, cell 2 the description, and hidden inputs carry the minimum and maximum amounts.
        /// </summary>
        private void AllowDeducDataBindPopUpNormal(List<AllowanceSetup> listobj)
        {
            gvAllowDeducPopup.DataSource = listobj;
            gvAllowDeducPopup.DataBind();

            // Columns 0, 9 and 10 are hidden only after binding, so their cells are already filled
            // and cell 9 can still be read in the loop below.
            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                gvAllowDeducPopup.Columns[0].Visible = false;
            }

            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                gvAllowDeducPopup.Columns[9].Visible = false;
            }

            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                gvAllowDeducPopup.Columns[10].Visible = false;
            }

            for (int i = 0; i < gvAllowDeducPopup.Rows.Count; i++)
            {
                string ISTYPE = gvAllowDeducPopup.Rows[i].Cells[8].Text;

                // A row flagged in both cells ends up sky blue, because that check runs second.
                if (ISTYPE == "T")
                {
                    gvAllowDeducPopup.Rows[i].Cells[1].BackColor = System.Drawing.Color.Yellow;
                }

                string ISTYPE2 = gvAllowDeducPopup.Rows[i].Cells[9].Text;

                if (ISTYPE2 == "T")
                {
                    gvAllowDeducPopup.Rows[i].Cells[1].BackColor = System.Drawing.Color.SkyBlue;
                }

                gvAllowDeducPopup.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';";
                // A few lines below, this postback link is replaced by the GetValue call, so a row
                // click runs only client script and does not select the row on the server.
                gvAllowDeducPopup.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvAllowDeducPopup, "Select$" + gvAllowDeducPopup.Rows[i].RowIndex.ToString());

                Label lblAllowCode = (Label)gvAllowDeducPopup.Rows[i].FindControl("lblAllowCode");
                HtmlInputHidden hfMinAmt = (HtmlInputHidden)gvAllowDeducPopup.Rows[i].FindControl("hfMinAmt");
                HtmlInputHidden hfMaxAmt = (HtmlInputHidden)gvAllowDeducPopup.Rows[i].FindControl("hfMaxAmt");

                string code = lblAllowCode.Text.ToString().Trim();
                string description = gvAllowDeducPopup.Rows[i].Cells[2].Text.ToString().Trim();
                string minamt = hfMinAmt.Value;
                string maxamt = hfMaxAmt.Value;

                // Single quotes are backslash-escaped so they cannot end the quoted JavaScript
                // arguments; for example the code MEAL'S is emitted as MEAL\'S.
                description = description.Replace("'", "\\'");
                code = code.Replace("'", "\\'");

                // Each click passes the code, description, minimum and maximum amounts to the
                // page's GetValue script.
                gvAllowDeducPopup.Rows[i].Attributes["onclick"] = string.Format("javascript:GetValue('" + code + "','" + description + "','" + minamt + "','" + maxamt + "');", gvAllowDeducPopup.Rows[i].RowIndex);
                gvAllowDeducPopup.Rows[i].Cells[0].CssClass = "locked";
                gvAllowDeducPopup.Rows[i].Cells[1].CssClass = "locked";
                gvAllowDeducPopup.Rows[i].Cells[2].CssClass = "locked";
                gvAllowDeducPopup.Rows[i].Cells[3].CssClass = "locked";


            }

            // Only one picker grid is shown at a time, so the Malaysia grid and its header are
            // hidden here.
            gvAllowDeducPopupMY.Visible = false;
            headerMY.Visible = false;
        }

        /// <summary>
        /// Malaysia variant of the picker. Its flags sit in cells 18 and 19, and a click passes the
        /// row's IS_DEDUCTION data key in place of the amounts. The grid's DataKeyNames must
        /// include IS_DEDUCTION and IS_ACTIVE, because a missing key yields null and the ToString
        /// call on it throws.
        /// </summary>
        private void AllowDeducDataBindPopUpMY(List<AllowanceSetup> listobj)
        {
            gvAllowDeducPopupMY.DataSource = listobj;
            gvAllowDeducPopupMY.DataBind();

            if (gvAllowDeducPopupMY.Columns.Count > 0)
            {
                gvAllowDeducPopupMY.Columns[0].Visible = false;
            }

            if (gvAllowDeducPopupMY.Columns.Count > 0)
            {
                gvAllowDeducPopupMY.Columns[18].Visible = false;
            }

            if (gvAllowDeducPopupMY.Columns.Count > 0)
            {
                gvAllowDeducPopupMY.Columns[19].Visible = false;
            }

            for (int i = 0; i < gvAllowDeducPopupMY.Rows.Count; i++)
            {
                string ISTYPE = gvAllowDeducPopupMY.Rows[i].Cells[18].Text;

                if (ISTYPE == "T")
                {
                    gvAllowDeducPopupMY.Rows[i].Cells[1].BackColor = System.Drawing.Color.Yellow;
                }

                string ISTYPE2 = gvAllowDeducPopupMY.Rows[i].Cells[19].Text;

                if (ISTYPE2 == "T")
                {
                    gvAllowDeducPopupMY.Rows[i].Cells[1].BackColor = System.Drawing.Color.SkyBlue;
                }

                string isActive = gvAllowDeducPopupMY.DataKeys[i].Values["IS_ACTIVE"].ToString();

                gvAllowDeducPopupMY.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';";
                gvAllowDeducPopupMY.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvAllowDeducPopupMY, "Select$" + gvAllowDeducPopupMY.Rows[i].RowIndex.ToString());

                Label lblAllowCode = (Label)gvAllowDeducPopupMY.Rows[i].FindControl("lblAllowCode");
                string code = lblAllowCode.Text.ToString().Trim();
                string description = gvAllowDeducPopupMY.Rows[i].Cells[2].Text.ToString().Trim();
                string type = gvAllowDeducPopupMY.DataKeys[i].Values["IS_DEDUCTION"].ToString();

                description = description.Replace("'", "\\'");
                code = code.Replace("'", "\\'");

                // Same escaping as in the normal grid; the third argument is the deduction key
                // instead of the amounts.
                gvAllowDeducPopupMY.Rows[i].Attributes["onclick"] = string.Format("javascript:GetValue('" + code + "','" + description + "','" + type + "');", gvAllowDeducPopupMY.Rows[i].RowIndex);
                gvAllowDeducPopupMY.Rows[i].Cells[0].CssClass = "locked";
                gvAllowDeducPopupMY.Rows[i].Cells[1].CssClass = "locked";
                gvAllowDeducPopupMY.Rows[i].Cells[2].CssClass = "locked";
                gvAllowDeducPopupMY.Rows[i].Cells[3].CssClass = "locked";
            }

            gvAllowDeducPopup.Visible = false;
            headerNormal.Visible = false;
        }


        /// <summary>
        /// Returns false when a restricted user (sIsResUser "Y") has selected their own employee
        /// number. Before returning false it re-enables the master controls and shows a warning,
        /// and New, Save and Delete stop. The comparison trims both sides and ignores case, so
        /// "e001 " matches "E001"; every other case returns true.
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
                if ((EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper()))
                {
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.", false);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Page method for the client-side employee search. With a cached list in session it
        /// returns one line per employee in the form EMP_NO - EMP_NAME - SRNO, each followed by
        /// Environment.NewLine (for example "E001 - NAME - 3"), and an empty cached list gives an
        /// empty string. Without a cache it returns N_EMS.GetEmployeeForAutoComplete().
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string c = string.Empty;
            string emplist = string.Empty;

            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> Items = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
                for (int i = 0; i < Items.Count; i++)
                {
                    c = ConvertUtil.ConvertObjToStr(Items[i].EMP_NO + " - " + Items[i].EMP_NAME + " - " + Items[i].SRNO);
                    emplist = emplist + c + Environment.NewLine;
                }
                return emplist;
            }
            else return N_EMS.GetEmployeeForAutoComplete();


        }
        /// <summary>
        /// Formats a date for the form and returns an empty string for null, DBNull,
        /// DateTime.MinValue and 1 January 1900. The 1900 check compares short-date text, so it
        /// matches only when the current culture renders that day as 01/01/1900.
        /// </summary>
        public String GetDateFormat(object value)
        {
            if (value != DBNull.Value && value != null && value.ToDateTime() != DateTime.MinValue && value.ToDateTime().ToShortDateString() != "01/01/1900")
                return value.ToDateTime().ToShortDateString();
            else
                return "";
        }
        public String GetEmptyFormat(object value)
        {
            if (value != DBNull.Value && value != null && !value.ToString().Equals(string.Empty) && Convert.ToDouble(value) != 0)
                return String.Format("{0:n2}", value);
            else
                return "";
        }
        /// <summary>
        /// Loads the active codes of one category and adds a computed DESC_CODE column that joins
        /// the first two columns as "first [second]" or "second [first]", depending on
        /// DisplayDropdownBy. For example, USD and US DOLLAR give USD [US DOLLAR] when the setting
        /// is code. The sort is set on DefaultView, which is what a DataTable source binds through,
        /// so the items appear in that order.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            CodeBALClient codeService = new CodeBALClient();

            DataTable dt = codeService.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn dDESC_CODE = dt.Columns.Add("DESC_CODE");
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    dDESC_CODE.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";
                else
                    dDESC_CODE.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                else
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dt;
                ddl.DataBind();
            }
            // The blank first item is inserted even when no rows came back, so the list always has
            // an empty choice.
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Only the currency list is filled here, from the CUR category and active codes only.
        /// </summary>
        private void DropdownBind()
        {
            Code code = new Code();

            code.IsActive = 1;

            code.Category.Code = "CUR";
            LoadCodeAndBindDropDown(code, ddlAlloCurrency);
        }

        /// <summary>
        /// Final step of each request. It applies the user's access rights to the toolbar and
        /// records the selected employee in session. Unless a handler has set IsPageRefresh, it
        /// also reloads the list with the first row selected and fills the form from that row.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // The min/max amount span is shown only for the min/max customisation.
            if (EPayrollSession.Customize_Company != "LORREVEX") { spanMinMax.Visible = false; }

            // Access rights come from the session token's DtUserAccess table, filtered to this
            // page's node; dv[0] needs at least one matching row.
            DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
            DataView dv = new DataView(dt);
            dv.RowFilter = "NODE_ID = '300012'";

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
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }
            // The selected employee is stored in session on every request; empName stays empty
            // when the master uses the dropdown.
            EPayrollSession.SelectedEmpNo = empID;
            EPayrollSession.SelectedEmpName = empName;


            // ALLOW_EDIT "T" enables Save and Cancel. Otherwise only Save is disabled, and Cancel
            // keeps its previous state.
            if (dv[0]["ALLOW_EDIT"].ToString() == "T")
            {
                btnSave.Enabled = true;
                btnCancel.Enabled = true;
            }
            else
            {
                btnSave.Enabled = false;
            }

            if (dv[0]["ALLOW_DELETE"].ToString() == "T")
            {
                btnDelete.Enabled = true;
            }
            else
            {
                btnDelete.Enabled = false;
            }
            // While an add is pending (CommandArgument AddNew), Save is enabled after the access
            // checks above.
            if (btnNew.CommandArgument == "AddNew")
            {
                btnSave.Enabled = true;
            }
            tblMain.Visible = true;
            // Skipped when a handler has already bound the grid in this request. When wages are
            // hidden, IsHideWage locks the page instead of loading, and an empty list disables
            // Delete, Save and the edit panel.
            if (!IsPageRefresh)
            {
                btnNew.Enabled = true;
                if (!IsHideWage())
                    LoadData();
                if (gvEmpAllowDedu.Rows.Count == 0)
                {
                    btnDelete.Enabled = false;
                    btnSave.Enabled = false;
                    pnlMain.Enabled = false;
                }
                else
                {
                    pnlMain.Enabled = true;
                }
            }
            else
            {
                IsHideWage();
            }
            // Runs on every request after any rebinding, so the select column stays hidden. The
            // dirty flag is cleared because the form now matches the stored data.
            HideSelectColumn();
            SetDirtyOff();

        }
        /// <summary>
        /// Only resets IsPageRefresh, which is already false on a new request, so PreRender reloads
        /// the list for the newly chosen employee.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            IsPageRefresh = false;
        }
        /// <summary>
        /// Binds the employee's entries with the first row selected. When there are none, it hides
        /// the category parts and clears the form.
        /// </summary>
        public void LoadData()
        {

            BindEmpAllowance(0);
            if (gvEmpAllowDedu.Rows.Count == 0)
            {
                divCategory.Visible = false;
                lblCrossCategory.Visible = false;
                Clear();
            }
            else
            {
                if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                {
                    lblCrossCategory.Visible = true;
                }
            }
            // When hfEditEffectedPayment holds "Y" (set in BindEmpAllowance from
            // GetEditPaymentEffectiveDate), the effective-by-last-payment-date box is disabled.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                if (hfEditEffectedPayment.Value == "Y")
                {
                    chkEffectiveByLastPaymentDate.Enabled = false;
                }

            }

        }

        /// <summary>
        /// With IsSet true, writes the current sort choice to a cookie that expires in one year;
        /// the cookie is marked Secure only when forms authentication requires SSL and the request
        /// is HTTPS. With IsSet false, restores the choice on first load. The stored value must be
        /// one of the radio items, because setting SelectedValue to any other value throws.
        /// </summary>
        private void SortIndicatorCookies(bool IsSet)
        {
            if (IsSet)
            {
                // Set new cookies
                HttpCookie cookies = new HttpCookie("recurring-allowance-sorting");
                cookies.Values["sortby"] = rdoSorting.SelectedValue;
                cookies.Expires = System.DateTime.Now.AddYears(1);
                if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    cookies.Secure = true;
                }
                Response.AppendCookie(cookies);
            }
            else
            {
                // Load cookies
                if (Request.Cookies["recurring-allowance-sorting"] != null)
                {
                    rdoSorting.SelectedValue = Request.Cookies["recurring-allowance-sorting"].Values["sortby"];
                }
            }
        }

        /// <summary>
        /// Loads the selected employee's entries for the login year, binds the grid and fills the
        /// form from the row at selectedIndex. With isSort, the selection follows the entry whose
        /// code is in the form. hfEmpID records which employee was loaded, and Save and Delete
        /// compare against it.
        /// </summary>
        protected void BindEmpAllowance(int selectedIndex, bool isSort = false)
        {
            // Set before binding. GridView keeps SelectedIndex across DataBind, and the index is
            // checked again below once the new row count is known.
            if (gvEmpAllowDedu.Rows.Count > 0) gvEmpAllowDedu.SelectedIndex = selectedIndex;
            else gvEmpAllowDedu.SelectedIndex = -1;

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
            bool IsHideWage = false;
            Employee objparam = new Employee();

            EmployeeBALClient objService = new EmployeeBALClient();

            objparam.No = empID;
            objparam.Period.Year = LoginSession.Year;
            objparam.SHideWageType = EPayrollSession.sIsWageHIde;
            objparam.HideWageQuery = EPayrollSession.WQuery;
            objparam.Esetup0.Multicurrency = EPayrollSession.sMultiCurrency;


            // For the min/max customisation, the earliest allowed date comes from the employee's
            // period, a yyyyMM value. For example, 202403 gives 1 March 2024 as the minimum and
            // today plus 50 years as the maximum. An empty period shows a warning and clears both
            // limits.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                Period obj1 = objService.GetLorrevexPeriod(empID, accesstoken);
                if (obj1 != null)
                {
                    DateTime minDate = DateTime.Now;
                    minDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                    if (obj1.Value != string.Empty)
                    {
                        minDate = new DateTime(Convert.ToInt32(obj1.Value.Substring(0, 4)), Convert.ToInt32(obj1.Value.Substring(4, 2)), 1);
                        hfMinDate.Value = new DateTime(minDate.Year, minDate.Month, 1).ToShortDateString();
                        hfMaxDate.Value = DateTime.Now.AddYears(50).ToShortDateString();
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Release the data entry for the particular period/cycle setting not found.", false);
                        hfMaxDate.Value = "";
                        hfMinDate.Value = "";
                    }
                }

                // hfEditEffectedPayment is overwritten only when the service returns text; an
                // empty result keeps the previous value.
                UserAccessBALClient uaService = new UserAccessBALClient();
                string Isnsp=uaService.GetEditPaymentEffectiveDate(accesstoken);
                if (!string.IsNullOrEmpty(Isnsp)) hfEditEffectedPayment.Value = Isnsp;
            }

            DataSet ds = objService.LoadEmpAllownce(objparam, accesstoken);
            DataTable dt = new DataTable();

            // dt stays an empty table when the service returns no rows, so the binding below
            // always has a source.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)dt = ds.Tables[0];     

            if (dt != null && dt.Rows.Count > 0)
            {
                // A single-column result is treated as the wage-hidden response: HideWage locks
                // the page and no binding happens.
                if (dt.Columns.Count == 1)
                {


                    HideWage();
                    IsHideWage = true;
                }
            }
            if (!IsHideWage)
            {
                // The sort expression is the radio button's selected value, applied to
                // DefaultView. ToTable copies the rows in that order, so grid row indexes match
                // the sorted copy, not dt.
                if (dt != null && dt.Rows.Count > 0)
                    dt.DefaultView.Sort = rdoSorting.SelectedValue;
                gvEmpAllowDedu.DataSource = dt.DefaultView.ToTable();
                gvEmpAllowDedu.DataBind();

                DataRow dr = null;

                // A paging click resets the selection to the first row.
                if (Master.IsPagingClick)
                {
                    if (gvEmpAllowDedu.Rows.Count == 0) gvEmpAllowDedu.SelectedIndex = -1;
                    else gvEmpAllowDedu.SelectedIndex = 0;
                }
                if (gvEmpAllowDedu.Rows.Count > 0)
                {
                    if (gvEmpAllowDedu.SelectedIndex < 0) gvEmpAllowDedu.SelectedIndex = 0;

                    // Finds the current form code in the sorted rows; for example, if TRANS was at
                    // row 0 and now sorts to row 3, the selection moves to row 3. Matching ignores
                    // case, and the first match wins.
                    if (isSort)
                    {
                        for (int i = 0; i < dt.DefaultView.ToTable().Rows.Count; i++)
                        {
                            string allow_code = dt.DefaultView.ToTable().Rows[i]["ALLOW_CODE"].ToString();
                            if (allow_code.ToLower().Trim() == txtEmpAlloCode.Text.ToLower())
                            {
                                gvEmpAllowDedu.SelectedIndex = i;
                                selectedIndex = i;
                                break;
                            }
                        }
                    }

                    GetProRateCodeBackColor(dt);
                    // Clamps an out-of-range index to the first row, for example index 5 after the
                    // list shrank to 3 rows.
                    if (selectedIndex < 0 || selectedIndex >= gvEmpAllowDedu.Rows.Count) { selectedIndex = 0; gvEmpAllowDedu.SelectedIndex = 0; }
                    // The first data key is the entry's ID. The record is then looked up in dt by
                    // ALLOWANCEID, so the unsorted table still gives the right row.
                    int ID = Convert.ToInt32(gvEmpAllowDedu.DataKeys[selectedIndex].Values[0]);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow[] row = dt.Select("ALLOWANCEID = '" + ID.ToString() + "'");
                        if (row.Length != 0)
                        {
                            dr = row[0];
                        }
                    }

                    if (dr != null) BindEmpAllowByID(dr);
                }
                if (gvEmpAllowDedu.Rows.Count == 0)
                {
                    btnDelete.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Copies one entry row into the form. Stored values missing from a dropdown fall back to A
        /// for the type, blank for the currency and T for the cycle, so a code missing from a list
        /// is not passed to the SelectedValue setter.
        /// </summary>
        protected void BindEmpAllowByID(DataRow dr)
        {
            txtEmpAlloCode.Text = dr["ALLOW_CODE"].ToString().Trim();
            txtEmpAllDesc.Text = dr["ALLOWDESC"].ToString().Trim();
            ddlAlloType.SelectedValue = (ddlAlloType.Items.FindByValue(dr["IS_PCB"].ToString().Trim()) != null ? dr["IS_PCB"].ToString().Trim() : "A");
            ddlAlloCurrency.SelectedValue = (ddlAlloCurrency.Items.FindByValue(dr["CURR_CODE"].ToString().Trim()) != null ? dr["CURR_CODE"].ToString().Trim() : "");
            txtRecurring.Text = dr["REPAYMENT_TIMES"].ToString() != string.Empty ? dr["REPAYMENT_TIMES"].ToString() : "";

            // Type T, the allocation-table type, disables the amount input; any other type enables
            // it again.
            if (ddlAlloType.SelectedValue == "T") txtAlloEmpAmount.Attributes.Add("disabled", "disabled");
            else txtAlloEmpAmount.Attributes.Remove("disabled");

            // A zero recurrence count is shown as blank, the same convention the date handlers
            // use.
            if (txtRecurring.Text == "0") txtRecurring.Text = "";

            // Empty dates become DateTime.MinValue, which GetDateFormat renders as an empty
            // string.
            dtpAlloEffDate.Text = GetDateFormat((dr["EFFDATE"].ToString() != string.Empty ? Convert.ToDateTime(dr["EFFDATE"]) : DateTime.MinValue));
            dtpAlloPaymentDate.Text = GetDateFormat((dr["STARTDATE"].ToString() != string.Empty ? Convert.ToDateTime(dr["STARTDATE"]) : DateTime.MinValue));
            dtpAlloEndDate.Text = GetDateFormat((dr["ENDDATE"].ToString() != string.Empty ? Convert.ToDateTime(dr["ENDDATE"]) : DateTime.MinValue));

            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                // Split payment counts as checked when stored as T or 1; any other value leaves it
                // unchecked.
                chkSplitPayment.Checked = (dr["SPLIT_PAYMENT"].ToString() == "T" || dr["SPLIT_PAYMENT"].ToString() == "1" ? true : false);
            }
            ddlAlloCycle.SelectedValue = (ddlAlloCycle.Items.FindByValue(dr["IS_PAY_MONTHLY"].ToString().Trim()) != null ? dr["IS_PAY_MONTHLY"].ToString().Trim() : "T");

            txtAlloEmpAmount.Value = (dr["AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["AMT"])) : "");
            txtAlloEmpTotalAmount.Value = (dr["TAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["TAMT"])) : "");
            txtIncrement.Value = (dr["INCREMENTAL"].ToString() != string.Empty ? String.Format("{0:n2}", Convert.ToDouble(dr["INCREMENTAL"])) : "");

            hfIsTax.Value = dr["IS_TAX"].ToString().Trim();
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                // The "#.##" format drops trailing zeros and prints zero as an empty string: 12.50
                // shows as 12.5, and 0 shows nothing.
                lblMinAmount.Text = (dr["MIN_AMT"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["MIN_AMT"])).ToString("#.##");
                lblMaxAmount.Text = (dr["MAX_AMT"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["MAX_AMT"])).ToString("#.##");

                DateTime minDate = DateTime.Now;

                minDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                if (dtpAlloEffDate.Text != string.Empty)
                {
                    // For LORREVEX, the earliest date becomes the first of the month of the
                    // entry's effective date.
                    minDate = Convert.ToDateTime(dtpAlloEffDate.Text);
                    hfMinDate.Value = new DateTime(minDate.Year, minDate.Month, 1).ToShortDateString();
                }
            }

            // The effective-by-last-payment-date box is ticked only when IS_NSP is T.
            if (dr["IS_NSP"] == null) dr["IS_NSP"] = string.Empty;
            chkEffectiveByLastPaymentDate.Checked = (dr["IS_NSP"].ToString().Trim() == "T" ? true : false);
        }
        /// <summary>
        /// Data rows get a hover highlight and a click that posts back Select$index, which raises
        /// gvEmpAllowDedu_SelectedIndexChanged.
        /// </summary>
        protected void gvEmpAllowDedu_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {


                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                e.Row.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(gvEmpAllowDedu, "Select$" + e.Row.RowIndex.ToString());

            }

        }
        /// <summary>
        /// Binds the clicked row and sets IsPageRefresh so that PreRender does not reload the list
        /// at row 0 over it.
        /// </summary>
        protected void gvEmpAllowDedu_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            BindEmpAllowance(gvEmpAllowDedu.SelectedIndex);
            SetDirtyOff();
        }
        private void HideSelectColumn()
        {
            if (gvEmpAllowDedu.Columns.Count > 0)
            {
                gvEmpAllowDedu.Columns[0].Visible = false;
            }
            else
            {
                gvEmpAllowDedu.HeaderRow.Cells[0].Visible = false;
                foreach (GridViewRow gvr in gvEmpAllowDedu.Rows)
                {
                    gvr.Cells[0].Visible = false;
                }
            }
        }

        /// <summary>
        /// The master raises its toolbar events later in the page lifecycle, so subscribing in Init
        /// lets each click reach these handlers.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
            Master.MasterDeleteButton_Click += new EventHandler(Master_Delete_Click);
            Master.MasterNewButton_Click += new EventHandler(Master_New_Click);   
        }
        /// <summary>
        /// Starts a new entry. It marks the New button with AddNew, which survives the postback and
        /// makes Save insert with AutoID 0. IsPageRefresh stops PreRender from reloading over the
        /// cleared form, and the picker grid that matches the country is rebound and shown.
        /// </summary>
        protected void Master_New_Click(object sender, EventArgs e)
        {

            if (!RestrictedUser()) return;
            IsPageRefresh = true;
            btnNew.CommandArgument = "AddNew";
            pnlMain.Enabled = true;
            IsPageRefresh = true;
            btnSave.Enabled = true;
            if (gvEmpAllowDedu.Rows.Count == 0)
            {
                divCategory.Visible = false;
                lblCrossCategory.Visible = false;
                lblMsgCrossMonth.Visible = false;
            }
            AllowDeducDataBindingPopup();
            // Deselects the list so no existing row is highlighted while adding.
            gvEmpAllowDedu.SelectedIndex = -1;
            Clear();

            if (EPayrollSession.Country == "SINGAPORE")
            {
                // Singapore defaults the currency to SGD when that code exists; Clear has just set
                // NONE if that code was present.
                if (ddlAlloCurrency.Items.FindByValue("SGD") != null) ddlAlloCurrency.SelectedValue = "SGD";

                headerNormal.Visible = true;
                headerMY.Visible = false;
                gvAllowDeducPopup.Visible = true;
                gvAllowDeducPopupMY.Visible = false;
            }
            else if (EPayrollSession.Country == "MALAYSIA")
            {
                headerNormal.Visible = false;
                headerMY.Visible = true;
                gvAllowDeducPopup.Visible = false;
                gvAllowDeducPopupMY.Visible = true;
            }
            else
            {
                headerNormal.Visible = true;
                gvAllowDeducPopup.Visible = true;
                headerMY.Visible = false;
                gvAllowDeducPopupMY.Visible = false;
            }

            txtEmpAlloCode.Enabled = true;
            txtEmpAllDesc.Enabled = true;
            chkEffectiveByLastPaymentDate.Checked = false;
            ScriptManager ScriptManager1 = (ScriptManager)Master.FindControl("ScriptManager1");
            ScriptManager1.SetFocus(txtEmpAlloCode.ClientID);
            // Set after Clear, which chose T, so a new entry starts with the blank cycle option.
            ddlAlloCycle.SelectedValue = "";

            Session_old_object = new Employee();
            // The same period-based date limits as in BindEmpAllowance, recomputed here because
            // New does not rebind the list.
            if (EPayrollSession.Customize_Company == "LORREVEX")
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

                EmployeeBALClient objService = new EmployeeBALClient();
                Period obj1 = objService.GetLorrevexPeriod(empID, accesstoken);
                if (obj1 != null)
                {
                    DateTime minDate = DateTime.Now;
                    minDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                    if (obj1.Value != string.Empty)
                    {
                        minDate = new DateTime(Convert.ToInt32(obj1.Value.Substring(0, 4)), Convert.ToInt32(obj1.Value.Substring(4, 2)), 1);
                        hfMinDate.Value = new DateTime(minDate.Year, minDate.Month, 1).ToShortDateString();
                        hfMaxDate.Value = DateTime.Now.AddYears(50).ToShortDateString();
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Release the data entry for the particular period/cycle setting not found.", false);
                        hfMaxDate.Value = "";
                        hfMinDate.Value = "";
                    }
                }
            }
        }

        /// <summary>
        /// Validates the form, builds an Employee from it and calls SaveEmpAllowance. AddNew on the
        /// New button means insert (AutoID 0); otherwise the selected row's key is updated.
        /// IsPageRefresh is left false, so PreRender reloads the list after the save.
        /// </summary>
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            // A blank recurrence count is saved as 0, and counts above 9999 are rejected.
            if (txtRecurring.Text == string.Empty) txtRecurring.Text = "0";
            if (Convert.ToDouble(txtRecurring.Text) > 9999)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Recurring times cannot be more than 9999", false);
            }
            else
            {
                // The total is the amount times the recurrence count and overwrites the total box:
                // 150 × 12 gives 1800, and a count of 0 gives 0.
                if (txtAlloEmpAmount.Value != string.Empty && txtRecurring.Text != string.Empty)
                {
                    txtAlloEmpTotalAmount.Value = (Convert.ToDouble(txtAlloEmpAmount.Value) * Convert.ToDouble(txtRecurring.Text)).ToString();
                }
                try
                {

                    EmployeeBALClient objService = new EmployeeBALClient();

                    Employee objparam = new Employee();
                    objparam.Esetup0.Multicurrency = EPayrollSession.sMultiCurrency;
                    if (btnNew.CommandArgument == "AddNew")
                    {
                        objparam.AutoID = 0;
                    }
                    else
                    {
                        // An update uses the data key of the currently selected grid row, so a row
                        // must be selected.
                        objparam.AutoID = Convert.ToInt32(gvEmpAllowDedu.DataKeys[gvEmpAllowDedu.SelectedIndex].Values[0]);
                    }
                    if (EPayrollSession.ShowDropdownList == "F")
                    {
                        empID = Master.txtEmpID_Master.Text;
                        empName = Master.txtEmpName_Master.Text;
                    }
                    else
                    {
                        empID = Master.ddlEmp_Master.SelectedValue;
                    }
                    // Refuses the save when the master's employee differs from the one whose list
                    // was loaded, so the entry is not written under another employee.
                    if (hfEmpID.Value.Trim() != empID.Trim())
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Something went wrong. Please refresh the page.", false);
                        return;
                    }

                    // Block MID and SEMI cycles if the employee is not semi-monthly paid
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        Employee objLorrevex = new Employee();

                        objLorrevex.No = empID;
                        objLorrevex.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                        objLorrevex.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                        objLorrevex.PayGroup.Code = Master.lblPayGroup_Master.Text;
                        objLorrevex.PayGroup.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                        objLorrevex.PayGroup.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                        objLorrevex.COUNTRY_NAME = EPayrollSession.Country;

                        objLorrevex = objService.GetEmployeeSemiMonthPayInfo(objLorrevex, accesstoken);
                        // The employee's semi-monthly status for the login period and pay group
                        // decides whether cycles F and W are allowed; a status of "F" blocks them.
                        if (objLorrevex.Is_semi_month == "F" && (ddlAlloCycle.SelectedValue == "F" || ddlAlloCycle.SelectedValue == "W"))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, "MID or SEMI cycle is not allowed when employee is not Semi-Monthly paid.", false);
                            return;
                        }
                    }

                    objparam.No = empID;
                    objparam.Period.Year = LoginSession.Year;
                    objparam.Allow_code = txtEmpAlloCode.Text.Trim().ToUpper();
                    objparam.Is_pcb = ddlAlloType.SelectedValue;
                    objparam.Curr_code = ddlAlloCurrency.SelectedValue;
                    // Blank numeric boxes are sent as 0, and blank dates as default(DateTime).
                    objparam.RepaymentTime = (txtRecurring.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtRecurring.Text));
                    objparam.Amt = (txtAlloEmpAmount.Value.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAlloEmpAmount.Value));
                    objparam.Total_amount = (txtAlloEmpTotalAmount.Value.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAlloEmpTotalAmount.Value));

                    objparam.Incremental = (txtIncrement.Value.Trim() == string.Empty ? 0 : Convert.ToDouble(txtIncrement.Value));
                    objparam.EffDate = (dtpAlloEffDate.Text.Trim() == string.Empty ? default(DateTime) : Convert.ToDateTime(dtpAlloEffDate.Text));
                    objparam.StartDate = (dtpAlloPaymentDate.Text.Trim() == string.Empty ? default(DateTime) : Convert.ToDateTime(dtpAlloPaymentDate.Text));
                    // For LORREVEX, an empty end date falls back to the effective date, so the
                    // entry covers a single period. Other companies send default(DateTime).
                    objparam.EndDate = (dtpAlloEndDate.Text.Trim() == string.Empty ? (EPayrollSession.Customize_Company == "LORREVEX" ? objparam.EffDate : default(DateTime)) : Convert.ToDateTime(dtpAlloEndDate.Text));

                    objparam.Is_paymonthly = ddlAlloCycle.SelectedValue;
                    // Split payment is sent as "1" or empty text, not as T/F.
                    objparam.SplitPayment = (chkSplitPayment.Checked == true) ? "1" : "";
                    objparam.Period.Value = LoginSession.Period;
                    objparam.Cycle.Code = LoginSession.Cycle;
                    objparam.IsNsp = (chkEffectiveByLastPaymentDate.Checked == true ? "T" : "F");
                    // The AddNew marker is cleared before the country check and the service call.
                    btnNew.CommandArgument = "";

                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        // hfIsTax holds the IS_TAX value of the loaded row. When that value is 99,
                        // a positive amount is rejected: 50 fails, while -50 or 0 passes.
                        if (hfIsTax.Value == "99" && objparam.Amt > 0)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, "EA# 99 must be input as negative value.", false);
                            return;
                        }
                    }

                    objService.SaveEmpAllowance(objparam, accesstoken);
                    // AutoID 0 shows the saved message; any other value shows the updated message.
                    if (objparam.AutoID == 0)
                    {
                        JqueryMsgBox(Page, true, MsgBoxMessageType.Save, "PAY ITEM - EMP ALLOW", false);
                    }
                    else
                    {
                        JqueryMsgBox(Page, true, MsgBoxMessageType.Update, "PAY ITEM - EMP ALLOW", false);
                    }

                    IsPageRefresh = false;


                }
                catch (Exception ex)
                {
                    // Any exception, including parse errors from the form values, clears the
                    // AddNew marker and shows the exception message.
                    btnNew.CommandArgument = "";
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, 520, false);
                }
            }

        }
        /// <summary>
        /// Re-enables the master controls and, when validation passed, rebinds the picker grid.
        /// IsPageRefresh stays false, so PreRender reloads the list and the form shows the first
        /// row again without the unsaved edits.
        /// </summary>
        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            Master.DisableAndEnable(true, "");
            if (Page.IsValid)
            {
                AllowDeducDataBindingPopup();
                SetDirtyOff();
            }

        }
        /// <summary>
        /// Stores the new sort choice in the cookie and rebinds with isSort, so the entry shown in
        /// the form stays selected after re-ordering.
        /// </summary>
        protected void rdoSorting_SelectedIndexChanged(object sender, EventArgs e)
        {           
            IsPageRefresh = true;
            SortIndicatorCookies(true);
            BindEmpAllowance(gvEmpAllowDedu.SelectedIndex, true);
            SetDirtyOff();
        }
        /// <summary>
        /// Deletes the selected entry after the same restricted-user and employee checks as Save.
        /// The service call receives the row's AutoID, the code, the login period and cycle, and
        /// the employee number.
        /// </summary>
        protected void Master_Delete_Click(object sender, EventArgs e)
        {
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
                if (hfEmpID.Value.Trim() != empID.Trim())
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Something went wrong. Please refresh the page.", false);
                    return;
                }
                EmployeeBALClient objService = new EmployeeBALClient();

                Employee objparam = new Employee();
                objparam.AutoID = Convert.ToInt32(gvEmpAllowDedu.DataKeys[gvEmpAllowDedu.SelectedIndex].Values[0]);
                objparam.Allow_code = txtEmpAlloCode.Text.Trim().ToUpper();
                objparam.Period.Value = LoginSession.Period;
                objparam.Cycle.Code = LoginSession.Cycle;
                objparam.No = empID;
                objService.DeleteEmpAllowance(objparam, accesstoken);
                JqueryMsgBox(Page, false, MsgBoxMessageType.Delete, "PAY ITEM - EMP ALLOW", false);

                // Moves the selection back one row, or keeps it at 0 when the first row was
                // deleted.
                if (gvEmpAllowDedu.SelectedIndex > 0) gvEmpAllowDedu.SelectedIndex = gvEmpAllowDedu.SelectedIndex - 1;
                else gvEmpAllowDedu.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                // Errors are shown through MsgBox.MsgPrompt, not the payroll message box that Save
                // uses.
                MsgBox.MsgPrompt(Page, ex.Message);
            }
        }

        /// <summary>
        /// Resets the form to new-entry defaults: type A, cycle T, and currency NONE when that code
        /// exists; otherwise the currency is left as it was.
        /// </summary>
        private void Clear()
        {
            txtEmpAlloCode.Text = string.Empty;
            txtEmpAllDesc.Text = string.Empty;
            ddlAlloType.SelectedValue = "A";
            if (ddlAlloCurrency.Items.FindByValue("NONE") != null) ddlAlloCurrency.SelectedValue = "NONE";
            txtAlloEmpAmount.Value = string.Empty;
            dtpAlloEffDate.Text = string.Empty;
            dtpAlloEndDate.Text = string.Empty;
            dtpAlloPaymentDate.Text = string.Empty;
            ddlAlloCycle.SelectedValue = "T";
            txtAlloEmpTotalAmount.Value = string.Empty;
            txtIncrement.Value = string.Empty;

            lblMessageAlloDeduc.Text = string.Empty;

            txtRecurring.Text = "";
            chkSplitPayment.Checked = false;
        }

        /// <summary>
        /// Colours the code cell of grid rows whose entry is prorated (yellow) or formula-based
        /// (sky blue). Rows are matched by code because the grid order follows the sort. Both sides
        /// are HTML-decoded because bound cell text is encoded, and an entry with both flags ends
        /// up sky blue. Each flagged entry scans every grid row.
        /// </summary>
        private void GetProRateCodeBackColor(DataTable dt)
        {
            if (dt.Rows.Count == 0)
                return;

            for (int dtActual = 0; dtActual < dt.Rows.Count; dtActual++)
            {
                string prorateCode = dt.Rows[dtActual]["IS_PRORATE"].ToString().Trim();
                string formulaCode = dt.Rows[dtActual]["IS_FORMULA"].ToString().Trim();
                string actual_code = HttpUtility.HtmlDecode(dt.Rows[dtActual]["ALLOW_CODE"].ToString().Trim());
                if (prorateCode == "T")
                {
                    for (int gv = 0; gv < gvEmpAllowDedu.Rows.Count; gv++)
                    {
                        string gv_code = HttpUtility.HtmlDecode(gvEmpAllowDedu.Rows[gv].Cells[1].Text.Trim());
                        if (actual_code == gv_code)
                        {
                            gvEmpAllowDedu.Rows[gv].Cells[1].BackColor = System.Drawing.Color.Yellow;
                        }
                    }

                }

                if (formulaCode == "T")
                {
                    for (int gv2 = 0; gv2 < gvEmpAllowDedu.Rows.Count; gv2++)
                    {
                        string gv_code = HttpUtility.HtmlDecode(gvEmpAllowDedu.Rows[gv2].Cells[1].Text.Trim());
                        if (actual_code == gv_code)
                        {
                            gvEmpAllowDedu.Rows[gv2].Cells[1].BackColor = System.Drawing.Color.SkyBlue;
                        }
                    }

                }
            }

            // Zero values in cells 9 and 10 are blanked: "0" and "0.00" show as empty.
            for (int i = 0; i < gvEmpAllowDedu.Rows.Count; i++)
            {
                if (gvEmpAllowDedu.Rows[i].Cells[9].Text == "0") gvEmpAllowDedu.Rows[i].Cells[9].Text = "";
                if (gvEmpAllowDedu.Rows[i].Cells[10].Text == "0.00") gvEmpAllowDedu.Rows[i].Cells[10].Text = "";
            }

        }

        #endregion

        #region Non-protected Method

        private void AuditInsertEmpAllow()
        {
        }
        private void AuditUpdateEmpAllow()
        {
        }
        private void AuditTrailDelete()
        {
        }
        private void InitilizeControl()
        {
        }
        private void empddlDatabinding()
        {
        }
        private void dropDownDataBinding()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlAlloCurrency, "Code", "Code", "Desc", "Category", "CUR", "IsActive", "1", true);
            ddlAlloCurrency.Items.Insert(0, new ListItem("", ""));


        }
        /// <summary>
        /// Locks the page and returns true when the session's wage-hide setting is Y; otherwise
        /// returns false and changes nothing.
        /// </summary>
        private bool IsHideWage()
        {
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                HideWage();
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Disables all four toolbar buttons, binds an empty grid with the not-authorised text,
        /// hides the form and shows a warning.
        /// </summary>
        private void HideWage()
        {
            btnNew.Enabled = false;
            btnSave.Enabled = false;
            btnCancel.Enabled = false;
            btnDelete.Enabled = false;
            gvEmpAllowDedu.EmptyDataText = "You are not authorized to see this page.";
            gvEmpAllowDedu.DataSource = null;
            gvEmpAllowDedu.DataBind();
            tblMain.Visible = false;
            MsgBoxPayroll(Page, MessageIcon.Warning, "You are not authorized to see this page.", false);
        }


        private void getEmpPayGroup(string empid)
        {
        }

        /// <summary>
        /// Fills the category code and a payment-date note from GetXMonthAndCategoryCode. YES gives
        /// the 15th-of-month note, NO gives the end-of-month note, and any other value leaves the
        /// note as it was. On failure the error is shown and the connection closed, but the
        /// category box is still filled with whatever came back.
        /// </summary>
        protected void GetXmonthAndCategory(string empid)
        {
            string crossmonth = string.Empty;
            string category = string.Empty;
            bool result = adtEmp.GetXMonthAndCategoryCode(ref DbConn, empid, ref crossmonth, ref category);
            if (!result)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                base.CloseDB();
            }

            txtCategoryCode.Text = category;
            if (crossmonth == "YES")
            {
                lblMsgCrossMonth.Text = "Note: Payment Date shall be 15th of the month.";
            }
            else if (crossmonth == "NO")
            {
                lblMsgCrossMonth.Text = "Note: Payment date shall be end of the month.";
            }
        }

        #endregion

        #region TORMENEX Implementation
        protected void btnAllowDeducNew_Click(object sender, EventArgs e)
        {
        }

        protected void btnAllowDeducCancel_Click(object sender, EventArgs e)
        {
        }
        private void CalculateTotalAmount()
        {

        }
        /// <summary>
        /// Server-side checks for the date and recurrence fields. An end date earlier than the
        /// payment date is rejected.
        /// </summary>
        protected void btnAllowDeducSave_Click(object sender, EventArgs e)
        {


            CalculateTotalAmount();

            if (dtpAlloEndDate.Text.Trim() != string.Empty && dtpAlloPaymentDate.Text.Trim() != string.Empty)
            {
                if (Convert.ToDateTime(dtpAlloEndDate.Text) < Convert.ToDateTime(dtpAlloPaymentDate.Text))
                {
                    MsgBox.ErrPrompt(Page, "End Date must not be earlier than Payment Date.");
                    return;
                }
            }
            // With no recurrence count, the count is taken from Library.monthDifference of the end
            // and effective dates when the end is not earlier. Both dates empty clears the count,
            // and a result of 0 is shown as blank.
            if (txtRecurring.Text == "")
            {
                if (dtpAlloEndDate.Text.Trim() != string.Empty && dtpAlloEffDate.Text.Trim() != string.Empty)
                {
                    if (Convert.ToDateTime(dtpAlloEndDate.Text) >= Convert.ToDateTime(dtpAlloEffDate.Text))
                    {
                        txtRecurring.Text = lib.monthDifference(Convert.ToDateTime(dtpAlloEndDate.Text), Convert.ToDateTime(dtpAlloEffDate.Text)).ToString();
                    }
                }
            }
            if (dtpAlloEndDate.Text.Trim() == string.Empty && dtpAlloEffDate.Text.Trim() == string.Empty)
            {
                txtRecurring.Text = "";
            }
            if (txtRecurring.Text == "0") txtRecurring.Text = "";


        }
     
        
        #endregion

        protected void gvEmpAllowDedu_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }
        protected void btnAllowDeducDelete_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// To set dirty flag equal to false
        /// </summary>

        #region "Dirty"
        public void SetDirtyOff()
        {
            // The script sets the hidden BP_bIsDirty field to false in the browser. Because it is
            // registered under the fixed key setdirtyoff, repeated calls in one request emit it
            // only once.
            string scriptthis = "";

            scriptthis = "var dty=document.getElementById('" + "BP_bIsDirty" + "');\r\n";
            scriptthis += "if (dty != null) { dty.value='false';isClean=false; }\r\n";

            ScriptManager.RegisterStartupScript(Page, typeof(String), "setdirtyoff", scriptthis, true);
        }
        #endregion
        /// <summary>
        /// Keeps the end date in step with the effective date; clearing the effective date clears
        /// the end date and disables the recurrence box. With a count, the end date is first set to
        /// the last day of the month count months on from the start of the effective month:
        /// effective 15/03/2024 with count 3 gives 1 March plus 3 months minus a day, 31/05/2024.
        /// That first value is needed because GetEndDateByPayGroupAndPeriod reads its month from
        /// the end-date box.
        /// </summary>
        protected void dtpAlloEffDate_OnTextChanged(object sender, EventArgs e)
        {
            try
            {
                if (dtpAlloEffDate.Text == string.Empty)
                {
                    dtpAlloEndDate.Text = string.Empty;
                    txtRecurring.Text = "";
                    txtRecurring.Enabled = false;
                    return;
                }
                if (txtRecurring.Text != string.Empty)
                {


                    DateTime pendate = new DateTime(Convert.ToDateTime(dtpAlloEffDate.Text).Year, Convert.ToDateTime(dtpAlloEffDate.Text).Month, 1);
                    dtpAlloEndDate.Text = pendate.AddMonths((short)Convert.ToInt16(txtRecurring.Text)).AddDays(-1).ToShortDateString();
                    dtpAlloEndDate.Text = GetEndDateByPayGroupAndPeriod().ToShortDateString();
                    txtRecurring.Enabled = true;


                }
            }
            catch (Exception)
            {

            }
            // Any exception above, such as an unparsable date or a count outside the Int16 range,
            // is swallowed, and the end date keeps whatever was last written to it.
            if (txtRecurring.Text == "0") txtRecurring.Text = "";
        }
        /// <summary>
        /// Runs the same end-date calculation as the effective-date handler when the count changes
        /// and an effective date exists; a blank count changes nothing. No catch surrounds it, so
        /// bad input raises the exception.
        /// </summary>
        protected void txtRecurring_OnTextChanged(object sender, EventArgs e)
        {
            if (txtRecurring.Text == "")
            {
            }
            else
            {
                if (dtpAlloEffDate.Text != string.Empty)
                {
                    DateTime pendate = new DateTime(Convert.ToDateTime(dtpAlloEffDate.Text).Year, Convert.ToDateTime(dtpAlloEffDate.Text).Month, 1);
                    dtpAlloEndDate.Text = pendate.AddMonths((short)Convert.ToInt16(txtRecurring.Text)).AddDays(-1).ToShortDateString();
                    dtpAlloEndDate.Text = GetEndDateByPayGroupAndPeriod().ToShortDateString();
                    txtRecurring.Enabled = true;
                }
                if (txtRecurring.Text == "0") txtRecurring.Text = "";
            }
        }

        /// <summary>
        /// Moves the end date to the pay group's period-end day within the end date's month. The
        /// period sent is the login year plus the end date's month: login year 2024 and end month 5
        /// give 202405. The day of the returned pay group end date is then placed on the end date's
        /// own year and month, so day 25 gives 25 May of that year.
        /// </summary>
        protected DateTime GetEndDateByPayGroupAndPeriod()
        {
            EmployeeBALClient objService = new EmployeeBALClient();

            DateTime enddate = new DateTime();

            Employee objparam = new Employee();

            string empPeriod = Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year).ToString() + Convert.ToDateTime(dtpAlloEndDate.Text).Month.ToString().PadLeft(2, '0');

            objparam.Period.Value = empPeriod;
            objparam.PayGroup.Code = Master.lblPayGroup_Master.Text;
            enddate = objService.GetPayGroupEndDate(objparam, accesstoken);

            // February days are adjusted to the year: 28 becomes 29 in a leap year, and 29 becomes
            // 28 otherwise. For example, day 28 with an end date in February 2024 becomes
            // 29/02/2024.
            int day = enddate.Day;
            // Handle the last day of February
            if (Convert.ToDateTime(dtpAlloEndDate.Text).Month == 2)
            {
                if (DateTime.IsLeapYear(Convert.ToDateTime(dtpAlloEndDate.Text).Year))
                {
                    if (day == 28)
                        day = 29;
                }
                else
                {
                    if (day == 29)
                        day = 28;
                }
            }
            enddate = new DateTime(Convert.ToDateTime(dtpAlloEndDate.Text).Year, Convert.ToDateTime(dtpAlloEndDate.Text).Month, day);

            if (Convert.ToDateTime(enddate).Month == 2)
            {
                if (DateTime.IsLeapYear(Convert.ToDateTime(enddate).Year))
                {
                    if (day == 28)
                        day = 29;
                }
                else
                {
                    if (day == 29)
                        day = 28;
                }
                enddate = new DateTime(Convert.ToDateTime(dtpAlloEndDate.Text).Year, Convert.ToDateTime(dtpAlloEndDate.Text).Month, day);
            }

            return enddate;
        }
        /// <summary>
        /// Derives the recurrence count from the two dates when both are set and the end is not
        /// earlier. If the end is earlier, the count is left unchanged; if either date is blank,
        /// the count is cleared.
        /// </summary>
        protected void dtpAlloEndDate_TextChanged(object sender, EventArgs e)
        {
            if (dtpAlloEffDate.Text != string.Empty && dtpAlloEndDate.Text != string.Empty)
            {
                if (Convert.ToDateTime(dtpAlloEndDate.Text) >= Convert.ToDateTime(dtpAlloEffDate.Text))
                {
                    txtRecurring.Text = lib.monthDifference(Convert.ToDateTime(dtpAlloEndDate.Text), Convert.ToDateTime(dtpAlloEffDate.Text)).ToString();
                }
            }
            else
            {
                txtRecurring.Text = "";

            }
            if (txtRecurring.Text == "0") txtRecurring.Text = "";

        }
        /// <summary>
        /// Builds a database access token from session values without a page instance, so static
        /// page methods can use it.
        /// </summary>
        protected static AccessTokenDB GetAccessTokenStatic()
        {
            AccessTokenDB objToken = new AccessTokenDB();

            objToken.SqlServer = EPayrollSession.SqlServerName;
            objToken.CompanyKey = LoginSession.Company;
            objToken.User = EPayrollSession.Empno;
            objToken.IsEncrypt = EPayrollSession.IsEncrypt;

            return objToken;
        }
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetAmountFromAllocation(Dictionary<string, object> param)
        {
            return "0.00";

        }

        
    }
}
