/*
 * Web form code-behind that shows and saves one employee's stop-payment setting, which is an
 * indicator chosen from a dropdown plus an effective date and an end date. The employee comes from
 * the master page's selector, either a typed ID or a dropdown, depending on
 * EPayrollSession.ShowDropdownList. Page_Init hooks the master's Save button. On each request
 * Page_PreRender reloads the record through LoadData unless a save or the load button has set
 * IsPageRefresh, so the posted values stay on screen after those postbacks. LoadData keeps the
 * loaded Employee in session and the employee ID in a hidden field, and Master_Save_Click checks
 * the ID before it sends the edited record, with the old one, to SaveStopPayment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.BO;
using EWSoftware.Web;
using System.Web.Services;
using System.Web.Script.Serialization;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public class N_PayrollNoticePeriod : EPayrollBasePage
    {

        private string empName = "";

        /// <summary>
        /// The Employee as last loaded by LoadData, kept in session across postbacks and passed to
        /// SaveStopPayment as the previous state of the record.
        /// </summary>
        public object Session_old_object
        {
            get { return Session["old_object"]; }
            set { Session["old_object"] = value; }
        }
        /// <summary>
        /// Set to true by a save or by the load button so that Page_PreRender skips LoadData. It is
        /// an instance field, so it starts as false on every new request.
        /// </summary>
        private bool IsPageRefresh = false;
        
        string empID;
        AccessToken accesstoken;
        
        Button btnNew;
        Button btnDelete;

        protected HiddenField hfIsShowDropdown;
        protected HiddenField hfXQUERY;
        protected HiddenField hfUQuery;
        protected HiddenField hfStartDate;
        protected HiddenField hfEndDate;
        protected HiddenField hfLoginYear;
        protected HiddenField hfEmpID;
        protected Button btnEmploeeLoadData;
        protected Label lblMessageNotice;
        protected Label lblErrorMessage;
        protected ValidationSummary vsDetail;
        protected Label lblLabel;
        protected DropDownList ddlStopPayment;
        protected Label Label1;
        protected DropDownList ddlFromYear;
        protected DropDownList ddlFromMonth;
        protected Label Label2;
        protected DropDownList ddlToYear;
        protected DropDownList ddlToMonth;
        protected Label Label3;
        protected TextBox dtpStopPayEffDate;
        protected RegularExpressionValidator revStoppayeff;
        protected Label Label4;
        protected TextBox dtpStopPayEndDate;
        protected RegularExpressionValidator refStopPayEnd;

        /// <summary>
        /// Returns false only for a restricted user (sIsResUser "Y") whose own profile number is
        /// the selected employee. In that case it shows a warning and clears IsPageRefresh, so
        /// Page_PreRender reloads the stored values over the rejected edits.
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
                // Both sides are upper-cased, so an ID typed in lower case still matches and is
                // blocked.
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    IsPageRefresh = false;

                    Master.DisableAndEnable(true, "");

                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.", false);
                    return false;
                }
            }

            return true;
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor linkol = (HtmlAnchor)Master.FindControl("linkstoppayment");
            linkol.Attributes.Add("class", "nav-link active");

            accesstoken = GetAccessToken();

            btnNew = (Button)Master.FindControl("btnNew");
            btnDelete = (Button)Master.FindControl("btnDelete");

            // A missing login or database token means the session has ended. Response.Redirect
            // stops the request here, so the setup below does not run.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                
                Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");
            }

            Master.PageAccess = "300013";
            // The dirty-check settings are set only on the first request. The listed button IDs
            // are exempt from the change prompt.
            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };
            }

       

            // Jquery searchemployee id
            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, Title: "Employee Search",
                Width: 685, bResizable: false,
                bModal: true, EffectShow: JQueryUIEffectShow.fade, EffectHide: JQueryUIEffectHide.None,
                IFrameID: "IFrameEmpSearch", Url: "../PayrollSetup/EmployeeSearch.aspx");

            JqueryConfirmDialog(DialogWidth: 85);
            LoadValidationDialog(DialogWidth: 550);
            // Read-only blocks typing in the browser, but the server still parses whatever text is
            // posted for these boxes.
            dtpStopPayEffDate.Attributes.Add("readonly", "readonly");
            dtpStopPayEndDate.Attributes.Add("readonly", "readonly");
        }

        /// <summary>
        /// Year lists run from the login year to 20 years later, so a login year Y gives Y through
        /// Y+20, which is 21 entries. Months are zero-padded, from "01" to "12".
        /// </summary>
        protected void BindYearDDL()
        {
            int SolutionStartYear = Convert.ToInt32(LoginSession.Year);
            int SolutionEndYear = Convert.ToInt32(LoginSession.Year) + 20;

            List<string> yearIntList = new List<string>();
            for (int i = SolutionStartYear; i <= SolutionEndYear; i++)
            {
                yearIntList.Add(i.ToString());
            }

            List<string> MonthIntList = new List<string>();

            for (int i = 1; i <= 12; i++)
            {
                MonthIntList.Add(i.ToString().PadLeft(2, '0'));
            }

            ddlFromYear.DataSource = yearIntList;
            ddlFromYear.DataBind();


            ddlFromMonth.DataSource = MonthIntList;
            ddlFromMonth.DataBind();

            ddlToYear.DataSource = yearIntList;
            ddlToYear.DataBind();

            ddlToMonth.DataSource = MonthIntList;
            ddlToMonth.DataBind();

            // Each list gets a blank first entry so that nothing has to be chosen. Only the
            // To-year list also gets 9999 appended after Y+20.
            ddlFromYear.Items.Insert(0, new ListItem("", ""));
            ddlToYear.Items.Insert(0, new ListItem("", ""));
            ddlToYear.Items.Insert(ddlToYear.Items.Count, new ListItem("9999", "9999"));

            ddlFromMonth.Items.Insert(0, new ListItem("", ""));
            ddlToMonth.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Page method for the autocomplete. It returns one text block with one employee per line.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static String GetEmployeeSearchID()
        {
            string prefixTextWithDBSearch = string.Empty;
            string GetAutoattributeValuesstr = string.Empty;
            /* to avoid multiple db hit for every key-up 
             Implemented client-side filtering. Now the list is fetched from the database only when necessary */
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                var employeedata = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];

                // Each cached entry becomes the line "EMP_NO - EMP_NAME - SRNO" followed by
                // Environment.NewLine, so two cached employees give two lines.
                for (int i = 0; i < employeedata.Count; i++)
                {
                    prefixTextWithDBSearch = ConvertUtil.ConvertObjToStr(employeedata[i].EMP_NO + " - " + employeedata[i].EMP_NAME +" - "+ employeedata[i].SRNO);
                    GetAutoattributeValuesstr += prefixTextWithDBSearch + Environment.NewLine;
                }

                return GetAutoattributeValuesstr;
            }
            else
            {
                var CompleteList = N_EMS.GetEmployeeForAutoComplete();
                return CompleteList;
            }
        }



        /// <summary>
        /// Runs after the postback events, so it sees the final value of IsPageRefresh for this
        /// request.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {


            // New and Delete are always disabled on this page, which only edits the existing
            // record.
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

            // Background colouring is skipped when no employee is selected.
            if (empID != string.Empty)
            {
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }


            // In dropdown mode empName is never assigned here and stays "".
            EPayrollSession.SelectedEmpNo = empID;
            EPayrollSession.SelectedEmpName = empName;

            if (!IsPageRefresh)
            {
                LoadData();
            }
            SetDirtyOff();
        }


        /// <summary>
        /// Loads immediately and sets IsPageRefresh so that Page_PreRender does not load a second
        /// time.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            LoadData();
        }

        /// <summary>
        /// get employee data
        /// </summary>
        /// <param name="empid"></param>
        /// <returns></returns>
        protected DataRow GetData(string empid)
        {
            DataRow row = null;
            return row;
        }

        /// <summary>
        /// load data
        /// </summary>
        void LoadData()
        {
            // Fetches the selected employee's stop-payment record and fills the dropdown and both
            // date boxes from it.
            EmployeeBALClient cls = new EmployeeBALClient();
            Employee employee = new Employee();

            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;

            }

            // Records which employee the form is showing. Master_Save_Click refuses to save if the
            // selection no longer matches it.
            hfEmpID.Value = empID;
            employee.No = empID;
            employee = cls.LoadStopPayment(employee, accesstoken);
            Session_old_object = employee;



            // An indicator that is not in the dropdown leaves nothing selected. A stored "E" whose
            // end date falls in year 9999 is shown as "F", and Save maps "F" back to "E".
            if (ddlStopPayment.Items.FindByValue(employee.Stop_indicator.Trim()) != null)
            {

                if (employee.Stop_indicator.Trim() == "E" && Convert.ToDateTime(employee.EndDate).Year == 9999)
                    ddlStopPayment.SelectedValue = "F";
                else
                    ddlStopPayment.SelectedValue = employee.Stop_indicator.Trim();
            }
            else
            {
                ddlStopPayment.SelectedIndex = -1;

            }

            // DateTime.MinValue marks a missing date, so it is shown as an empty box rather than
            // as a date.
            dtpStopPayEffDate.Text = (employee.StartDate != DateTime.MinValue) ? employee.StartDate.ToShortDateString() : "";


            dtpStopPayEndDate.Text = (employee.EndDate != DateTime.MinValue) ? employee.EndDate.ToShortDateString() : "";


        }


        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
        }
        /// <summary>
        /// Order matters here. IsPageRefresh is set first so that edits stay on screen after a
        /// failed check, then the restriction check runs, then the date check, then the employee
        /// match.
        /// </summary>
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            if (!RestrictedUser())
            {
                return;
            }
            try
            {
                // Both dates must be present for this check. For example, an effective date one
                // day after the end date shows an error and nothing is saved.
                if ((dtpStopPayEffDate.Text.Trim() != string.Empty) && (dtpStopPayEndDate.Text.Trim() != string.Empty) && (Convert.ToDateTime(dtpStopPayEffDate.Text) > Convert.ToDateTime(dtpStopPayEndDate.Text)))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Payment end date must be greater than or equal to Payment effective date.", false);
                    return;
                }


                EmployeeBALClient cls = new EmployeeBALClient();
                Employee employee = new Employee();

                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                    empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                // If the employee was switched after the form loaded, the posted values belong to
                // a different record, so the save is refused.
                if (hfEmpID.Value.Trim() != empID.Trim())
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Something went wrong. Please refresh the page.", false);
                    return;
                }

                employee.No = empID;
                // "F" is stored as "E" with the end date forced to 9999-12-31. Any other choice is
                // stored as selected, with the entered end date.
                employee.Stop_indicator = ddlStopPayment.SelectedValue == "F" ? "E" : ddlStopPayment.SelectedValue;
                employee.StartDate = (dtpStopPayEffDate.Text.Trim() != string.Empty) ? Convert.ToDateTime(dtpStopPayEffDate.Text) : new DateTime();
                // The 9999-12-31 end date is applied only when the end-date box is not empty. An
                // empty box gives new DateTime(), which is DateTime.MinValue.
                employee.EndDate = (dtpStopPayEndDate.Text.Trim() != string.Empty) ? ddlStopPayment.SelectedValue == "F" ? Convert.ToDateTime("9999-12-31") : Convert.ToDateTime(dtpStopPayEndDate.Text) : new DateTime();
                employee.Period.Value = LoginSession.Period;
                employee.Cycle.Code = LoginSession.Cycle;

                // The old record comes from the session snapshot taken by the latest LoadData.
                cls.SaveStopPayment(employee, (Employee)Session_old_object, accesstoken);


                JqueryMsgBox(Page, true, MsgBoxMessageType.Save, "PAY ITEM - STOP PAYMENT INDICATOR", false);

            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }

        }



        protected void Master_Cancel_Click(object sender, EventArgs e)
        {

        }

        protected void btnSave_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Typed access to the master page's selector and buttons. The cast throws if the page uses
        /// a master of another type.
        /// </summary>
        public N_PAYITEM Master
        {
            get
            {
                return ((N_PAYITEM)this.Page.Master);
            }
        }

        /// <summary>
        /// Registers a startup script that sets the hidden BP_bIsDirty field to 'false' when it
        /// exists on the page. The "setdirtyoff" key means it is registered once per response.
        /// </summary>
        public void SetDirtyOff()
        {
            string script5 = "";
            script5 = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script5 += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", script5, true);
        }
    }
}
