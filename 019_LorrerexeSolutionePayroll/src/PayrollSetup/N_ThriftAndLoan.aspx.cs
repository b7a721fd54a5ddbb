/*
 * Code-behind for the thrift and loan page, which shows and saves one employee's deposit,
 * interest, loan, subscription and total amounts against a chosen deduction code. The employee
 * comes from the master page's text box or drop-down, depending on
 * EPayrollSession.ShowDropdownList. Page_PreRender rebinds the code list and reloads the record
 * unless a handler earlier in the same request set IsPageRefresh after loading it itself. Saving
 * goes through the master's save event, and hfID decides between update and insert.
 */
using System.Web;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using System.Web.Services;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_ThriftAndLoan : EPayrollBasePage
    {
        private string empName = "";
        /// <summary>
        /// Set to true by the save and load handlers after they have already called LoadData, so
        /// that Page_PreRender skips a second load in that request.
        /// </summary>
        private bool IsPageRefresh = false;
        private string empID;
        /// <summary>
        /// Fetched in Page_Load on every request and passed to each service call in LoadData and
        /// Master_Save_Click.
        /// </summary>
        private AccessToken accesstoken;

        /// <summary>
        /// Backed by the "old_object" session key; this page only ever clears it, after a save.
        /// </summary>
        public object Session_old_object
        {
            get { return Session["old_object"]; }
            set { Session["old_object"] = value; }
        }
        private Button btnNew;
        private Button btnDelete;
        private Button btnSave;
        public new N_PAYITEM Master
        {
            get { return ((N_PAYITEM)base.Master); }
        }



        #region Common
        /// <summary>
        /// Returns false, with a warning, only when a restricted user has selected their own
        /// employee number; every other case may modify the record.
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
                    empID = Master.ddlEmp_Master.SelectedValue;

                // Both sides are upper-cased, so an employee ID typed in lower case in the text box
                // still matches here.
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                    return false;
                }
            }
            return true;
        }
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor anchor = (HtmlAnchor)Master.FindControl("linkthrifAndLoan");
            anchor.Attributes.Add("class", "nav-link active");
            // Identifies this page to the master for access checks; it must be set before the
            // master evaluates access.
            Master.PageAccess = "300014";
            accesstoken = GetAccessToken();
            btnNew = (Button)Master.FindControl("btnNew");
            btnDelete = (Button)Master.FindControl("btnDelete");
            btnSave = (Button)Master.FindControl("btnSave");

            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;
            }
            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;
                //list of button id that should eliminate data modification prompt
                BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };
            }
            //here attach client side function to the server control that opens the jquery dialog

            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");

            #region Calling Allowance/Deduction code master setup
            string url = "../PayrollCodeSetup/N_AllowDeducCodeSetup.aspx?param=1";
            JQueryDialogAppendIFrame(btnPopup.ID, "ALLOWANCE/DEDUCTION", 750, 400, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, url, false, null);
            #endregion
        }

        #region Common Methods
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string oneEmployeeWithPIN = string.Empty;
            string resultEmployees = string.Empty;
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> FromEmployee = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
                for (int i = 0; i < FromEmployee.Count; i++)
                {
                    oneEmployeeWithPIN = ConvertUtil.ConvertObjToStr(FromEmployee[i].EMP_NO + " - " + FromEmployee[i].EMP_NAME + " - " + FromEmployee[i].SRNO); //get from sesssion EMPLOYEE_ID, name and [SR No]
                    resultEmployees = resultEmployees + oneEmployeeWithPIN + Environment.NewLine;
                }
                return resultEmployees;
            }
            else
            {
                return N_EMS.GetEmployeeForAutoComplete();
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Reset on every render, so New and Delete stay unavailable on this page whatever the
            // master enables earlier.
            btnNew.Enabled = false;
            btnDelete.Enabled = false;

            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
                empID = Master.ddlEmp_Master.SelectedValue;

            if (empID != string.Empty)
            {
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }

            EPayrollSession.SelectedEmpNo = empID;
            // In drop-down mode empName keeps its empty initial value, so the stored name is
            // empty.
            EPayrollSession.SelectedEmpName = empName;

            if (!IsPageRefresh)
            {
                DropdownDataBind();
                LoadData();
            }
            txtTotalAmount.Attributes.Add("readonly", "readonly");

            SetDirtyOff();
        }

        /// <summary>
        /// Registers a startup script that sets the hidden BP_bIsDirty field to 'false', so the
        /// client-side unsaved-changes prompt does not fire for values the server has just loaded
        /// or saved.
        /// </summary>
        public void SetDirtyOff()
        {
            string strScript = "";
            strScript = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            strScript += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", strScript, true);
        }

        protected void DropdownDataBind()
        {

            AllowanceSetup AllowanceCriteria = new AllowanceSetup();
            List<AllowanceSetup> AllowanceMasterList = new List<AllowanceSetup>();
            AllowanceBALClient AllowBAL_Client = new AllowanceBALClient();
            AllowanceCriteria.YEAR = LoginSession.Year;
            AccessTokenDB accessToken = GetAccessTokenDB();
            AllowanceMasterList = AllowBAL_Client.LoadDataForAllowanceSetupGrid(AllowanceCriteria, accessToken);

            DataTable dtAllow = AllowanceMasterList.ToTable();
            if (dtAllow.Rows.Count > 0)
            {
                // A DataTable bound as a data source is read through its DefaultView, so this sort
                // by the second column does apply to the list.
                dtAllow.DefaultView.Sort = dtAllow.Columns[1].ColumnName + " ASC";
                dtAllow.Columns.Add("Show");
                // Computed display column: a row whose second column holds "Thrift" and whose
                // first column holds "T01" shows as "Thrift [T01]".
                dtAllow.Columns["Show"].Expression = dtAllow.Columns[1].ColumnName + " + ' [' + " + dtAllow.Columns[0].ColumnName + "+']'";
                ddlDeductionCode.DataSource = dtAllow;
                ddlDeductionCode.DataBind();

            }

            // Inserted even when no codes were loaded, so the list always has an empty choice for
            // LoadData to fall back to.
            ddlDeductionCode.Items.Insert(0, new ListItem("", ""));
            accessToken = null;
            AllowBAL_Client.Close();
        }

        protected void LoadData()
        {
            try
            {
                ThrifAndLoanSetup AllowanceCriteria = new ThrifAndLoanSetup();
                AllowanceBALClient AllowBAL_Client = new AllowanceBALClient();

                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                    empName = Master.txtEmpName_Master.Text;
                }
                else
                    empID = Master.ddlEmp_Master.SelectedValue;

                AllowanceCriteria.EMP_NO = empID;

                AllowanceCriteria = AllowBAL_Client.LoadDataForThrifAndLoan(AllowanceCriteria, accesstoken);

                // Setting SelectedValue to a value that is not in the list throws, so a stored
                // code that is missing from this year's setup selects the blank item instead.
                ddlDeductionCode.SelectedValue = ((ddlDeductionCode.Items.FindByValue(AllowanceCriteria.CODE.Trim()) != null) ? AllowanceCriteria.CODE.Trim() : "");
                // The record's ID is kept here across postbacks; Master_Save_Click treats a value
                // above zero as an existing record to update.
                hfID.Value = AllowanceCriteria.ID.ToString();
                // The "n2" format gives two decimals with group separators, for example 1234.5
                // becomes "1,234.50".
                txtDepositeAmount.Text = string.Format("{0:n2}", AllowanceCriteria.DEPOSIT);
                txtInterestAmount.Text = string.Format("{0:n2}", AllowanceCriteria.INTEREST);
                txtLoanAmount.Text = string.Format("{0:n2}", AllowanceCriteria.LOAN);
                txtSubscriptionAmount.Text = string.Format("{0:n2}", AllowanceCriteria.SUBSCRIPT);
                txtTotalAmount.Text = string.Format("{0:n2}", AllowanceCriteria.TOTAL);
            }
            catch (Exception ex)
            {
                // Any failure, including in the service call, is shown as a message instead of
                // breaking the page.
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            // Subscribed during Init so the handler is attached before postback events are raised.
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
        }
        #endregion

        #region Events for Buttons

        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            // Marks that data is already loaded for the newly chosen employee, so PreRender
            // neither reloads it nor rebinds the code list.
            IsPageRefresh = true;
            LoadData();
        }
        #endregion

        protected void Master_Save_Click(Object sender, EventArgs e)
        {
            // The permission check runs before anything is read or saved; on denial, nothing is
            // written.
            if (!RestrictedUser()) return;

            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
                empID = Master.ddlEmp_Master.SelectedValue;

            IsPageRefresh = true;
            try
            {

                ThrifAndLoanSetup AllowanceCriteria = new ThrifAndLoanSetup();
                AllowanceBALClient AllowBAL_Client = new AllowanceBALClient();
                AllowanceCriteria.Period.Value = LoginSession.Period;
                AllowanceCriteria.Cycle.Code = LoginSession.Cycle;
                AllowanceCriteria.CODE = ddlDeductionCode.SelectedValue;
                AllowanceCriteria.EMP_NO = empID;
                // Blank boxes count as zero. Convert.ToDecimal accepts group separators, so
                // "1,234.50" written by LoadData parses back to 1234.50; other text throws, which
                // is caught below.
                AllowanceCriteria.DEPOSIT = txtDepositeAmount.Text.Trim() == string.Empty ? 0.00M : Convert.ToDecimal(txtDepositeAmount.Text);
                AllowanceCriteria.INTEREST = txtInterestAmount.Text.Trim() == string.Empty ? 0.00M : Convert.ToDecimal(txtInterestAmount.Text);
                AllowanceCriteria.LOAN = txtLoanAmount.Text.Trim() == string.Empty ? 0.00M : Convert.ToDecimal(txtLoanAmount.Text);
                AllowanceCriteria.SUBSCRIPT = txtSubscriptionAmount.Text.Trim() == string.Empty ? 0.00M : Convert.ToDecimal(txtSubscriptionAmount.Text);
                // The total is taken from the posted read-only box as sent, not recomputed here
                // from the four other amounts.
                AllowanceCriteria.TOTAL = txtTotalAmount.Text.Trim() == string.Empty ? 0.00M : Convert.ToDecimal(txtTotalAmount.Text);
                // An empty or zero ID means no stored record yet, so the record is inserted
                // instead of updated.
                if (hfID.Value != string.Empty && Convert.ToInt32(hfID.Value) > 0)
                {
                    AllowanceCriteria.ID = Convert.ToInt32(hfID.Value);
                    AllowBAL_Client.UpdateThrifAndLoan(AllowanceCriteria, accesstoken);
                }
                else
                {
                    AllowBAL_Client.InsertThrifAndLoan(AllowanceCriteria, accesstoken);
                }
                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Update, "PAYITEM-THRIFT AND LOAN");

               
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
            

            if (Page.IsValid) SetDirtyOff();

            Session_old_object = null;
            // Reloading after the save fills hfID with the stored record's ID, so the next save
            // updates that record instead of inserting again. It also restores the stored values
            // if the save failed.
            LoadData();
        }

    }

}
