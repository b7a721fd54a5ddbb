/*
 * Serves a web form where a user views, adds, updates and deletes one employee's leave-scheme or
 * benefit-scheme history. A radio list picks the mode: "L" means leave, and any other value means
 * benefit. The matching grid is loaded from the employee service and filtered by TYPE. Selecting a
 * row copies its data keys into the edit controls and keeps a snapshot in session. The master
 * page's New, Save, Delete and Cancel buttons are wired to handlers here; Save and Delete send a
 * LeaveBenefitScheme to the service and, for leave, may rerun the entitlement calculation.
 * Page_PreRender rebinds the active grid on each request unless a handler has set IsPageRefresh.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using FlexCel.Core;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.Solution.Shared.Extension;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.Core;


namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_EMSLeaveBenefit : EPayrollBasePage
    {
        /// <summary>
        /// Employee number of the current request. Handlers re-read it from the master page, using
        /// the text box when ShowDropdownList is "F" and the dropdown otherwise, because page
        /// fields start empty on every request.
        /// </summary>
        string empID = "";
        string empName = "";
        /// <summary>
        /// When true, Page_PreRender skips reloading the grids and toggling the panels. Handlers
        /// that have already put the controls into the state they want set it, so the default bind
        /// of row 0 does not overwrite the row the user chose.
        /// </summary>
        bool IsPageRefresh = false;

        /// <summary>
        /// Set in Page_Load and passed to every service call. Postback event handlers run after
        /// Page_Load, so the token is already present when they use it.
        /// </summary>
        AccessToken accesstoken;
        /// <summary>
        /// Set only when Delete refuses to remove a non-top leave row whose action code is "N".
        /// Page_PreRender then skips getAllLeave, so the row the user picked stays on screen.
        /// </summary>
        private bool isdelete = false;

        /// <summary>
        /// Buttons that live on the master page. Page_Load looks them up on every request so that
        /// PreRender and the handlers can enable or disable them.
        /// </summary>
        private Button btnNew;
        private Button btnSave;
        private Button btnDelete;
        private Button btnCancel;


        /// <summary>
        /// Snapshot of the edited row as it was before any change. BindLeave and BenefitBind fill
        /// it, New and a mode switch replace it with an empty object, and Save passes it to
        /// SaveLeaveBenefit as the old value and then clears it. It is kept in session so it
        /// survives from the select postback to the save postback.
        /// </summary>
        public object Session_old_object
        {
            get { return Session["old_object"]; }
            set { Session["old_object"] = value; }
        }

        /// <summary>
        /// Returns false and shows a warning only when a restricted user ("Y") works on the
        /// employee number in their own profile. Other users, and restricted users working on other
        /// employees, get true. New, Save and Delete stop at once on false.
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

                // Both sides are upper-cased so the comparison ignores letter case.
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    // Clearing the flag lets PreRender reload the grid, which puts back the stored
                    // values in place of whatever was typed.
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(MessageIcon.Warning, "Modify Record is denied by access control.", false, null);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the access node and token, highlights this page's nav link and finds the master
        /// buttons on every request. Dropdowns and country-specific fields are set up only on the
        /// first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Master.PageAccess = "200015";

            accesstoken = GetAccessToken();

            HtmlAnchor db = (HtmlAnchor)Master.FindControl("linkleavebenefit");
            db.Attributes.Add("class", "nav-link active");

            btnNew = (Button)Master.FindControl("btnNew");
            btnSave = (Button)Master.FindControl("btnSave");
            btnDelete = (Button)Master.FindControl("btnDelete");
            btnCancel = (Button)Master.FindControl("btnCancel");



            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };
            }

            try
            {
                // With either session token missing, the request is sent to the timeout page
                // before any control is bound or any service is called.
                if (Session["LoginToken"] == null || Session["DbToken"] == null) Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");

                if (!Page.IsPostBack)
                {
                    CheckForDataChanges = true;
                    DropdownBind();
                    // Only the leave panel shows on first load.
                    // rdoListLeaveBenefit_SelectedIndexChanged swaps the two panels later.
                    pnlBenefitScheme.Visible = false;

                    // The PR generation field exists only when the country is exactly "SINGAPORE".
                    // Save and BindLeave read and write PR_GEN under the same test.
                    if (EPayrollSession.Country != "SINGAPORE")
                    {
                        //hide PR for Generation field
                        lblPRGen.Visible = false;
                        ddlPRGen.Visible = false;
                    }
                    else
                    {
                        lblPRGen.Visible = true;
                        ddlPRGen.Visible = true;
                    }

                }

                // These dialog setups run on every request, postbacks included, not only on the
                // first load.
                JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
                LoadValidationDialog(350, false);
                JqueryConfirmDialog(85);
            }
            catch (Exception ex)
            {
                // Only the message carries over into the new exception; the original exception
                // type and stack trace are not kept.
                throw new Exception(ex.Message);
            }

            // hfAddNew is cleared on every request, and New sets it to "T" later in the same
            // postback, so it reads "T" only in the response to a New click. The leave grid is
            // re-enabled here because New disables it for a single response.
            hfAddNew.Value = "";
            gvLeave.Enabled = true;

        }

        /// <summary>
        /// Page method that returns one line per employee, as "EMP_NO - EMP_NAME - SRNO", taken
        /// from the list cached in session under "employeedata_session". Every line ends with
        /// Environment.NewLine, the last included. With no cached list it hands over to
        /// N_EMS.GetEmployeeForAutoComplete.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string result = string.Empty;
            string AllRecords = string.Empty;
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> WellProducts = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
                for (int i = 0; i < WellProducts.Count; i++)
                {
                    result = Lorrerex.DataUtil.ConvertUtil.ConvertObjToStr(WellProducts[i].EMP_NO + " - " + WellProducts[i].EMP_NAME + " - " + WellProducts[i].SRNO.ToString());
                    AllRecords = AllRecords + result + Environment.NewLine;
                }
                return AllRecords;
            }
            else
                return N_EMS.GetEmployeeForAutoComplete();
        }




        /// <summary>
        /// Runs after every handler. It reads the selected employee, records it in hfEmpID, and
        /// then reloads the active grid and sets button and panel state, unless IsPageRefresh asks
        /// it to leave the controls alone.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            DataTable dt;

            dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

            DataView dv = new DataView(dt);

            dv.RowFilter = "NODE_ID = '200015'";

            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;

            }
            // Records the employee whose rows are about to be rendered. Save and Delete compare it
            // with the master selection on the next postback and refuse when they differ, so a
            // change never lands on an employee whose rows were not on screen.
            hfEmpID.Value = empID;

            if (!IsPageRefresh)
            {
                if (rdoListLeaveBenefit.SelectedValue == "L")
                {
                    if (!isdelete)
                    {
                        getAllLeave(empID);
                    }
                    // An empty grid means no row is loaded, so Save and Delete are turned off
                    // until New runs.
                    if (gvLeave.Rows.Count == 0)
                    {
                        btnSave.Enabled = false;
                        btnDelete.Enabled = false;
                    }
                }
                else
                {
                    getAllBenefit(empID);

                    if (gvBenefit.Rows.Count == 0)
                    {
                        btnSave.Enabled = false;
                        btnDelete.Enabled = false;
                    }
                }

                // Both panels are checked whatever the mode. A grid that was not rebound in this
                // request keeps the rows restored from view state.
                if (gvLeave.Rows.Count == 0)
                    pnlLeaveScheme.Enabled = false;
                else
                    pnlLeaveScheme.Enabled = true;

                if (gvBenefit.Rows.Count == 0)
                    pnlBenefitScheme.Enabled = false;
                else
                    pnlBenefitScheme.Enabled = true;

            }

            // Clears the client-side dirty flag at the end of every request, including those where
            // IsPageRefresh skipped the reload.
            SetDirtyOff();
        }

        /// <summary>
        /// Loads the active codes of one category from CodeService and adds a computed "DESC_CODE"
        /// column for display. When DisplayDropdownBy is "code" (any case, surrounding spaces
        /// ignored), the text is column0 + " [" + column1 + "]" and rows sort by column0; otherwise
        /// the order and the sort are reversed. For example, codes "AL" and "Annual" show as "AL
        /// [Annual]" or "Annual [AL]". Binding a DataTable goes through its DefaultView, so the
        /// sort set here takes effect.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            CodeService.CodeBALClient codetable = new CodeService.CodeBALClient();

            DataTable dtgrd = codetable.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            if (dtgrd.Rows.Count > 0)
            {
                DataColumn col = dtgrd.Columns.Add("DESC_CODE");

                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    col.Expression = dtgrd.Columns[0].ColumnName + "+' ['+" + dtgrd.Columns[1].ColumnName + "+']'";
                else
                    col.Expression = dtgrd.Columns[1].ColumnName + "+' ['+" + dtgrd.Columns[0].ColumnName + "+']'";

                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    dtgrd.DefaultView.Sort = dtgrd.Columns[0].ColumnName + " ASC";
                else
                    dtgrd.DefaultView.Sort = dtgrd.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dtgrd;
                ddl.DataBind();
            }
            // The blank entry at index 0 is added even when no rows came back. It makes "" a valid
            // SelectedValue, which the page uses to clear a selection and as the fallback when a
            // stored code is not in the list.
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// A single Code object is reused, with the category overwritten before each load. Both
        /// leave lists use "LSC", both benefit lists use "BEN" and the holiday list uses "PRV".
        /// HideSelectColumn then runs for the current mode.
        /// </summary>
        private void DropdownBind()
        {
            Code code = new Code();
            code.IsActive = 1;

            code.Category.Code = "LSC";
            LoadCodeAndBindDropDown(code, ddlLeaveScheme);

            code.Category.Code = "LSC";
            LoadCodeAndBindDropDown(code, ddlPreLeaveScheme);

            code.Category.Code = "BEN";
            LoadCodeAndBindDropDown(code, ddlBenefitScheme);

            code.Category.Code = "BEN";
            LoadCodeAndBindDropDown(code, ddlPreBenefitScheme);

            code.Category.Code = "PRV";
            LoadCodeAndBindDropDown(code, ddlHoliday);

            HideSelectColumn();
        }

        /// <summary>
        /// Reloads one pair of scheme lists, chosen by hfCodeType: "LSC" reloads the current and
        /// previous leave lists, and "BEN" reloads the two benefit lists. It runs from
        /// btnLoadDropdown, and it clears hfCodeAdd afterwards.
        /// </summary>
        protected void LoadDropdown()
        {
            Code code = new Code();
            code.IsActive = 1;
            DropDownList ddl = null;

            code.Category.Code = hfCodeType.Value;
            switch (hfCodeType.Value)
            {
                case "LSC":
                    {
                        ddl = ddlLeaveScheme;

                        break;
                    }
                case "BEN":
                    {
                        ddl = ddlBenefitScheme;
                        break;
                    }
            }
            // The current choice is written to hfNewSelectedValue before the lists below are
            // rebound, and only if nothing is stored there yet. Cancel clears it again.
            if (hfNewSelectedValue.Value == string.Empty)
                hfNewSelectedValue.Value = ddl.SelectedValue;

            switch (hfCodeType.Value)
            {
                case "LSC":
                    {
                        LoadCodeAndBindDropDown(code, ddlLeaveScheme);

                        LoadCodeAndBindDropDown(code, ddlPreLeaveScheme);

                        break;
                    }
                case "BEN":
                    {
                        LoadCodeAndBindDropDown(code, ddlBenefitScheme);

                        LoadCodeAndBindDropDown(code, ddlPreBenefitScheme);
                        break;
                    }
            }

            hfCodeAdd.Value = "";
        }

        /// <summary>
        /// Reloads the grid of the current mode for the employee now on the master page.
        /// IsPageRefresh keeps PreRender from loading it a second time.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;

            }
            if (rdoListLeaveBenefit.SelectedValue == "L")
            {
                getAllLeave(empID);
            }
            else
            {
                getAllBenefit(empID);
            }

        }

        protected void btnLoadDropdown_Click(object sender, EventArgs e)
        {
            LoadDropdown();
        }

        /// <summary>
        /// Connects the master page's button events to the handlers here. They fire during postback
        /// event processing, which comes after Page_Load has found the buttons and fetched the
        /// token.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterNewButton_Click += new EventHandler(Master_New_Click);
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterDeleteButton_Click += new EventHandler(Master_Delete_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
        }

        /// <summary>
        /// Prepares the form for a new row. If the grid has rows, row 0 is bound first, and its
        /// scheme is copied into the locked "previous scheme" list, so the new row records what it
        /// replaces. The scheme and date are then cleared, the snapshot is replaced with an empty
        /// object, and hfAddNew is set to "T". With no rows yet, the action code is set to "N" and
        /// the effective date defaults to the hire date.
        /// </summary>
        protected void Master_New_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            IsPageRefresh = true;
            if (rdoListLeaveBenefit.SelectedValue == "L")
            {
                // Both hidden IDs end up as "" further down. Save reads "" as "0", which means
                // insert.
                hfLeave.Value = "0";
                gvLeave.SelectedIndex = -1;
                if (gvLeave.Rows.Count > 0)
                {
                    BindLeave(0);
                    // The copy must come before the current scheme is cleared below; otherwise the
                    // previous-scheme list would receive "".
                    ddlPreLeaveScheme.SelectedValue = ddlLeaveScheme.SelectedValue;
                    ddlPreLeaveScheme.Enabled = false;
                }
                ScriptManager ScriptManager1 = (ScriptManager)Master.FindControl("ScriptManager1");
                ScriptManager1.SetFocus(ddlLeaveScheme.ClientID);
            }
            else
            {
                hfBenefit.Value = "0";
                gvBenefit.SelectedIndex = -1;
                if (gvBenefit.Rows.Count > 0)
                {
                    BenefitBind(0);
                    ddlPreBenefitScheme.SelectedValue = ddlBenefitScheme.SelectedValue;
                    ddlPreBenefitScheme.Enabled = false;
                }
                ScriptManager ScriptManager1 = (ScriptManager)Master.FindControl("ScriptManager1");
                ScriptManager1.SetFocus(ddlBenefitScheme.ClientID);
            }

            if (rdoListLeaveBenefit.SelectedValue == "L")
            {
                ddlLeaveScheme.SelectedValue = "";
                pnlLeaveScheme.Enabled = true;
            }
            else
            {
                ddlBenefitScheme.SelectedValue = "";
                pnlBenefitScheme.Enabled = true;
            }

            // The mode cannot change while a new row is being entered. Save and Cancel enable the
            // radio list again.
            rdoListLeaveBenefit.Enabled = false;
            hfLeave.Value = "";
            hfBenefit.Value = "";

            dtpAnnualLeaveEffective.Text = "";
            dtpBenefitSchecmeEffective.Text = "";

            // Replaces the snapshot that BindLeave or BenefitBind stored above, so the save sees
            // no old values.
            Session_old_object = new LeaveBenefitScheme();
            btnSave.Enabled = true;
            ddlActionCode.Enabled = true;
            ddlActionCode.SelectedValue = "";
            hfAddNew.Value = "T";

            // First leave record: the action code is set to "N" and locked. In benefit mode, at
            // 421, the code is preset to "N" but stays editable.
            if (rdoListLeaveBenefit.SelectedValue == "L" && gvLeave.Rows.Count == 0)
            {
                ddlActionCode.SelectedValue = "N";
                ddlActionCode.Enabled = false;
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;

                }
                EmployeeBALClient empTable = new EmployeeBALClient();

                // ToShortDateString uses the current culture, and Save parses the text with
                // Convert.ToDateTime under the same culture, so the date survives the round trip.
                dtpAnnualLeaveEffective.Text = empTable.GetHiredDate(empID, accesstoken).ToShortDateString();
            }
            if (rdoListLeaveBenefit.SelectedValue != "L" && gvBenefit.Rows.Count == 0)
            {
                ddlActionCode.SelectedValue = "N";
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;

                }
                EmployeeBALClient empTable = new EmployeeBALClient();
                dtpBenefitSchecmeEffective.Text = empTable.GetHiredDate(empID, accesstoken).ToShortDateString();
            }
            // Disabling the grid stops a row click from rebinding an existing row in the middle of
            // an add. Page_Load enables it again on the next request.
            gvLeave.Enabled = false;
        }

        /// <summary>
        /// Builds a LeaveBenefitScheme from the form and saves it through the employee service,
        /// passing the session snapshot as the old value. For leave it may then rerun the
        /// entitlement calculation. It finishes by showing a message, unlocking the controls,
        /// clearing the snapshot and reloading the grid. Each step stops early on a restricted user
        /// or a changed employee.
        /// </summary>
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            // Starts as true, so a benefit save, or a leave save that skips the calculation,
            // reports plain success. Only a calculation that returns false or null changes the
            // message.
            bool? isSuccess = true;
            // If the hidden ID is empty, assign "0" to it
            if (hfLeave.Value == string.Empty)
                hfLeave.Value = "0";

            if (hfBenefit.Value == string.Empty)
                hfBenefit.Value = "0";

            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;

            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;


            }

            // The employee on the master page differs from the one rendered in hfEmpID, so the
            // form holds another employee's data and nothing is saved.
            if (hfEmpID.Value.Trim() != empID.Trim())
            {
                MsgBoxPayroll(MessageIcon.Error, "Something went wrong. Please refresh the page.", false, null);
                return;
            }

            try
            {
                EmployeeBALClient leaveBenefit = new EmployeeBALClient();
                LeaveBenefitScheme leavebenefit = new LeaveBenefitScheme();

                leavebenefit.Employee.No = empID;
                leavebenefit.Employee.Period.Value = LoginSession.Period;
                leavebenefit.Employee.Cycle.Code = LoginSession.Cycle;
                leavebenefit.Employee.Country = EPayrollSession.Country.ToString().Trim();
                leavebenefit.ActionCode = ddlActionCode.SelectedValue;
                // Uses gvLeave's rows and selection: true when that grid is empty, or when its
                // selected row is the last one (3 rows with SelectedIndex 2). After New,
                // SelectedIndex is -1, so a non-empty grid leaves the flag unset.
                if (gvLeave.Rows.Count == 0)
                {
                    leavebenefit.IsFirstRecord = true;
                }
                else if (gvLeave.SelectedIndex == gvLeave.Rows.Count - 1)
                {
                    leavebenefit.IsFirstRecord = true;
                }

                if (rdoListLeaveBenefit.SelectedValue == "L")
                {
                    // "0" marks a new row, which always flags the employee update. An existing row
                    // flags it only when grid row 0 shows the same scheme (trimmed, any case) as
                    // hfLeaveScheme, the scheme of the row last bound. For example, row 0 "AL1"
                    // and an edited row holding "AL1" gives true.
                    if (hfLeave.Value == "0")
                    {
                        leavebenefit.ID = 0;
                        leavebenefit.ISUPDATEEMPLOYEE = true;
                    }
                    else
                    {
                        leavebenefit.ID = Convert.ToInt32(hfLeave.Value);

                        Label lblLeaveScheme_grid = (Label)gvLeave.Rows[0].FindControl("lblLeaveScheme");
                        if (lblLeaveScheme_grid.Text.Trim().ToUpper() == hfLeaveScheme.Value.ToUpper().Trim())
                        {
                            leavebenefit.ISUPDATEEMPLOYEE = true;
                        }
                    }

                    leavebenefit.LEAVE_SCHEME = ddlLeaveScheme.SelectedValue;
                    // A blank date is sent as default(DateTime). Text that cannot be parsed throws
                    // a FormatException, which the catch at the end shows as an error.
                    leavebenefit.LV_EFF_DATE = dtpAnnualLeaveEffective.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpAnnualLeaveEffective.Text);
                    leavebenefit.OLD_LV_SCHEME = ddlPreLeaveScheme.SelectedValue;
                    leavebenefit.TYPE = "L";
                    leavebenefit.Employee.No = empID;
                    leavebenefit.IS_DELETE = "0";
                    leavebenefit.SHIFTWORKER = ddlShitWorker.SelectedValue;
                    leavebenefit.STATE = ddlHoliday.SelectedValue;

                    if (EPayrollSession.Country == "SINGAPORE")
                        leavebenefit.PR_GEN = ddlPRGen.SelectedValue;

                    //Save LeaveBenefitScheme
                    leaveBenefit.SaveLeaveBenefit(leavebenefit, (LeaveBenefitScheme)Session_old_object, accesstoken);

                    // With both the Times flag and LeaveModule on and the employee update flagged,
                    // "Compute" in "Lorrerex.Solution.Leave.Reflection.Calculate" is called by
                    // reflection with company, employee and year. The result is read as bool?. In
                    // every other case the leave engine branch runs instead.
                    if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule && leavebenefit.ISUPDATEEMPLOYEE)
                    {
                        WriteLog("Start Leave Calculation method..." + LoginSession.Company + " , " + empID + " , " + LoginSession.Year);

                        isSuccess = (bool?)ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[] { LoginSession.Company, empID, LoginSession.Year });
                        // An explicit false warns and returns. The record is already saved, but
                        // the reset steps below are skipped in this response: the snapshot is not
                        // cleared and the radio list is not re-enabled.
                        if (isSuccess != null && !(bool)isSuccess)
                        {
                            MsgBoxPayroll(MessageIcon.Warning, "Leave Benefit record save successful.<br> Leave entitlement calculation NOT success.", false, null);
                            return;
                        }

                        // A null result is logged as a failure too, and it leads to the "NOT
                        // success" wording further down.
                        if (isSuccess == null || !(bool)isSuccess) // [true=Success]
                            WriteLog("End Leave Calculation method [failed]...");
                        else
                            WriteLog("End Leave Calculation method [success]...");

                    }
                    else
                    {
                        WriteLog("Start Leave Engine method..." + LoginSession.Company + " , " + empID + " , " + LoginSession.Year);

                        // The engine runs only when RuneLeave is not blank and the employee update
                        // is flagged; otherwise isSuccess stays true.
                        if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                        {

                            try
                            {
                                if (leavebenefit.ISUPDATEEMPLOYEE)
                                {
                                    Engine.Leave.Leave_Handler cTable = new Engine.Leave.Leave_Handler();
                                    isSuccess = cTable.EnterpriseCalculateEntitlement(empID, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField);
                                }
                            }

                            catch (Exception ex)
                            {
                                // Rolls back the open DbConn transaction and closes the connection
                                // before throwing. "\\n" puts a backslash and an "n" into the
                                // message, not a line break. The outer catch shows the text.
                                DbConn.TransRollback();
                                CloseDB();
                                throw new Exception("Leave entitlement calculation NOT success. \\n" + ex.Message);
                            }
                        }

                        WriteLog("End Leave Engine method...");
                    }
                }
                else
                {
                    // Benefit saves never start a calculation, so isSuccess stays true and the
                    // plain success message shows.
                    leavebenefit.BENEFIT_SCHEME = ddlBenefitScheme.SelectedValue;
                    leavebenefit.BF_EFF_DATE = dtpBenefitSchecmeEffective.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpBenefitSchecmeEffective.Text);
                    leavebenefit.OLD_BF_SCHEME = ddlPreBenefitScheme.SelectedValue;
                    leavebenefit.TYPE = "B";
                    leavebenefit.Employee.No = empID;
                    leavebenefit.IS_DELETE = "0";

                    if (EPayrollSession.Country == "SINGAPORE")
                        leavebenefit.PR_GEN = ddlPRGen.SelectedValue;

                    // Same rule as for leave: "0" means insert, and for an existing row the flag
                    // is set only when grid row 0's scheme label matches hfBenefitScheme. It is
                    // set before the save call, so the service receives it.
                    if (hfBenefit.Value == "0")
                    {
                        leavebenefit.ID = 0;
                        leavebenefit.ISUPDATEEMPLOYEE = true;
                    }
                    else
                    {
                        leavebenefit.ID = Convert.ToInt32(hfBenefit.Value);
                        Label lblbenefitscheme_grid = (Label)gvBenefit.Rows[0].FindControl("lblbenefitscheme");
                        if (lblbenefitscheme_grid.Text.Trim().ToUpper() == hfBenefitScheme.Value.ToUpper().Trim())
                        {
                            leavebenefit.ISUPDATEEMPLOYEE = true;
                        }
                    }

                    //Save LeaveBenefitScheme
                    leaveBenefit.SaveLeaveBenefit(leavebenefit, (LeaveBenefitScheme)Session_old_object, accesstoken);
                }

                // Resets the hidden IDs. getAll* below binds row 0 and sets them again when rows
                // exist.
                hfLeave.Value = "0";
                hfBenefit.Value = "0";

                // The wording (save or update) comes from the CommandArgument of the master page's
                // New button.
                if (btnNew.CommandArgument == "AddNew")
                {
                    if (isSuccess == null || !(bool)isSuccess)
                        MsgBoxPayroll(MessageIcon.Success, "Save Successfully.<br>Leave entitlement calculation NOT success.", false, null);
                    else
                        MsgBoxPayroll(MessageIcon.Success, MsgBoxMessageType.Save);
                }
                else
                {
                    if (isSuccess == null || !(bool)isSuccess)//[true=Success]
                        MsgBoxPayroll(MessageIcon.Success, "Update Successfully.<br>Leave entitlement calculation NOT success.", false, null);
                    else
                        MsgBoxPayroll(MessageIcon.Success, MsgBoxMessageType.Update);
                }

                // Unlocks the controls that New disabled, so the next edit starts from a normal
                // state.
                rdoListLeaveBenefit.Enabled = true;
                ddlPreBenefitScheme.Enabled = true;
                ddlPreLeaveScheme.Enabled = true;
                SetDirtyOff();
                // The snapshot is cleared here and then rebuilt from row 0 by getAllLeave or
                // getAllBenefit just below.
                Session_old_object = null;
                if (rdoListLeaveBenefit.SelectedValue == "L")
                {
                    getAllLeave(empID);
                }
                else
                {
                    getAllBenefit(empID);
                }
            }
            catch (Exception ex)
            {
                // The service reports a clash on effective date with the exact message
                // "duplicate". Any other message is shown together with the exception.
                if (ex.Message == "duplicate")
                {
                    MsgBoxPayroll(MessageIcon.Error, "Same effective date not allow to save.", false, null);
                }
                else
                    MsgBoxPayroll(MessageIcon.Error, ex.Message, true, ex);
            }
        }

        /// <summary>
        /// Deletes the selected row. If that row was the top row of its grid, it reloads the grid
        /// and sends the row that is now on top to ReUpdateLeaveBenefit, and for leave it may rerun
        /// the entitlement calculation. The restricted-user, action-code and employee checks run
        /// before anything is deleted.
        /// </summary>
        protected void Master_Delete_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            if (rdoListLeaveBenefit.SelectedValue == "L")
            {
                if (gvLeave.Rows.Count > 0)
                {
                    // A leave row with action code "N" can be deleted only at index 0. For
                    // example, SelectedIndex 2, or -1 after New, with "N" is refused. isdelete
                    // keeps PreRender from rebinding row 0 over the current view.
                    if (gvLeave.SelectedIndex != 0)
                    {
                        if (ddlActionCode.SelectedValue == "N")
                        {
                            MsgBoxPayroll(MessageIcon.Warning, "Cannot delete action code New/Rejoin, unless the record is latest(first).", false, null);
                            isdelete = true;
                            return;
                        }
                    }
                }
            }





            // If the hidden ID is empty, assign "0" to it
            if (hfLeave.Value == string.Empty)
                hfLeave.Value = "0";

            if (hfBenefit.Value == string.Empty)
                hfBenefit.Value = "0";

            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;

            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;

            }

            if (hfEmpID.Value.Trim() != empID.Trim())
            {
                MsgBoxPayroll(MessageIcon.Error, "Something went wrong. Please refresh the page.", false, null);
                return;
            }

            try
            {
                EmployeeBALClient leaveBenefit = new EmployeeBALClient();

                LeaveBenefitScheme leavebenefit = new LeaveBenefitScheme();

                leavebenefit.Employee.No = empID;
                leavebenefit.Employee.Period.Value = LoginSession.Period;
                leavebenefit.Employee.Cycle.Code = LoginSession.Cycle;
                leavebenefit.TYPE = rdoListLeaveBenefit.SelectedValue;
                leavebenefit.Employee.Country = EPayrollSession.Country.ToString().Trim();

                // The leave date box is copied whenever it holds text, even in benefit mode.
                if (dtpAnnualLeaveEffective.Text.Trim() != string.Empty)
                    leavebenefit.LV_EFF_DATE = Convert.ToDateTime(dtpAnnualLeaveEffective.Text);
                if (rdoListLeaveBenefit.SelectedValue == "L")
                {
                    leavebenefit.ActionCode = ddlActionCode.SelectedValue;
                    leavebenefit.ID = Convert.ToInt32(hfLeave.Value);
                    leavebenefit.LEAVE_SCHEME = ddlLeaveScheme.SelectedValue;
                }
                else
                {
                    leavebenefit.ID = Convert.ToInt32(hfBenefit.Value);
                    leavebenefit.BENEFIT_SCHEME = ddlBenefitScheme.SelectedValue;
                }
                // The row is deleted first. The flag below is set only after this call, so
                // DeleteLeaveBenefit receives the object's default value for it.
                leaveBenefit.DeleteLeaveBenefit(leavebenefit, accesstoken);

                // Only deleting the top row (index 0) triggers the re-sync. Deleting any other row
                // reports success without touching the employee record.
                if (rdoListLeaveBenefit.SelectedValue == "L")
                {
                    if (gvLeave.SelectedIndex == 0)
                    {
                        leavebenefit.ISUPDATEEMPLOYEE = true;
                    }
                }
                else
                {
                    if (gvBenefit.SelectedIndex == 0)
                    {
                        leavebenefit.ISUPDATEEMPLOYEE = true;
                    }
                }
                
                // Reloading rebinds the new row 0 into the controls, and the lines below copy
                // those values into leavebenefit. For example, deleting row 0 of 3 leaves 2 rows,
                // and the former row 1 is bound and sent. If none remain, getAll* resets the
                // defaults and those are sent instead.
                if (leavebenefit.ISUPDATEEMPLOYEE)
                {
                    if (rdoListLeaveBenefit.SelectedValue == "L")
                    {
                        getAllLeave(empID);
                    }
                    else
                    {
                        getAllBenefit(empID);

                    }
                    if (rdoListLeaveBenefit.SelectedValue == "L")
                    {
                        leavebenefit.LEAVE_SCHEME = ddlLeaveScheme.SelectedValue;
                        leavebenefit.LV_EFF_DATE = dtpAnnualLeaveEffective.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpAnnualLeaveEffective.Text);
                        leavebenefit.OLD_LV_SCHEME = ddlPreLeaveScheme.SelectedValue;
                        leavebenefit.TYPE = "L";
                        leavebenefit.Employee.No = empID;
                        leavebenefit.IS_DELETE = "0";
                        leavebenefit.SHIFTWORKER = ddlShitWorker.SelectedValue;
                        leavebenefit.STATE = ddlHoliday.SelectedValue;

                    }
                    else
                    {
                        leavebenefit.BENEFIT_SCHEME = ddlBenefitScheme.SelectedValue;
                        leavebenefit.BF_EFF_DATE = dtpBenefitSchecmeEffective.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpBenefitSchecmeEffective.Text);
                        leavebenefit.OLD_BF_SCHEME = ddlPreBenefitScheme.SelectedValue;
                        leavebenefit.TYPE = "B";
                        leavebenefit.Employee.No = empID;
                        leavebenefit.IS_DELETE = "0";

                    }

                    leaveBenefit.ReUpdateLeaveBenefit(leavebenefit, accesstoken);

                    // The same calculation choice as in Save. On an explicit false it warns, using
                    // the save wording, and returns before the delete success message.
                    if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule && leavebenefit.ISUPDATEEMPLOYEE)
                    {
                        var isSuccess = (bool?)ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[] { LoginSession.Company, empID, LoginSession.Year });
                        if (isSuccess != null && !(bool)isSuccess)
                        {
                            MsgBoxPayroll(MessageIcon.Warning, "Leave Benefit record save successful.<br> Leave entitlement calculation NOT success.", false, null);
                            return;
                        }
                    }
                    else
                    {
                        if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                        {
                            // The engine runs only in leave mode. Its result is not checked; only
                            // an exception counts as failure, and that triggers the rollback and
                            // rethrow.
                            if (rdoListLeaveBenefit.SelectedValue == "L")
                            {
                                try
                                {
                                    if (leavebenefit.ISUPDATEEMPLOYEE)
                                    {
                                        Engine.Leave.Leave_Handler cTable = new Engine.Leave.Leave_Handler();
                                        cTable.EnterpriseCalculateEntitlement(empID, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField);
                                    }
                                }

                                catch (Exception ex)
                                {
                                    DbConn.TransRollback();
                                    CloseDB();
                                    throw new Exception("Leave entitlement calculation NOT success. \\n" + ex.Message);
                                }

                            }
                        }

                    }
                }


                MsgBoxPayroll(MessageIcon.Success, MsgBoxMessageType.Delete);


                // With the flag cleared, PreRender reloads the grid, since isdelete is false on
                // this path, and the deleted row disappears.
                IsPageRefresh = false;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Re-enables the mode switch and clears the dropdown-refresh state. IsPageRefresh stays
        /// false, so PreRender reloads the grid and binds row 0, discarding any unsaved edits.
        /// </summary>
        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            Master.DisableAndEnable(true, "");
            rdoListLeaveBenefit.Enabled = true;
            hfNewSelectedValue.Value = "";
            hfCodeType.Value = "";
        }


        /// <summary>
        /// Returns the short date text, or "" for null, DBNull, default(DateTime), or a value whose
        /// short date text is "01/01/1900". That text test matches only cultures that format short
        /// dates as dd/MM/yyyy or MM/dd/yyyy; under yyyy-MM-dd the value would show as 1900-01-01.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value != DBNull.Value && value != null)
                if (value.ToDateTime() != new DateTime() && value.ToDateTime().ToShortDateString() != "01/01/1900")
                    return value.ToDateTime().ToShortDateString();
            return "";
        }

        private void AuditInsertLeaveBenefit()
        {
        }
        private void AuditUpdateEmployeeEmployment()
        {
        }

        private void AuditUpdateLeaveBenefit()
        {
        }
        private void HideSelectColumn()
        {
            if (rdoListLeaveBenefit.SelectedValue == "L")
            {
                if (gvLeave.Columns.Count > 0)
                {
                    gvLeave.Columns[0].Visible = false;
                }
                else
                {
                    gvLeave.HeaderRow.Cells[0].Visible = false;
                    foreach (GridViewRow grdrow in gvLeave.Rows)
                    {
                        grdrow.Cells[0].Visible = false;
                    }
                }


            }
            else
            {
                if (gvBenefit.Columns.Count > 0)
                {
                    gvBenefit.Columns[0].Visible = false;
                }
                else
                {
                    gvBenefit.HeaderRow.Cells[0].Visible = false;

                    foreach (GridViewRow grdrow in gvBenefit.Rows)
                    {
                        grdrow.Cells[0].Visible = false;
                    }
                }
            }
        }
        /// <summary>
        /// Fills the same five lists with the same category codes as DropdownBind, but through
        /// WebControl.FillDropDownList over DbConn. It then puts a blank item at the top of each
        /// list.
        /// </summary>
        private void LevaeBenefitDataBind()
        {
            //------------  LeaveScheme, Holiday,PrevLeaveScheme ---------------------------
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlLeaveScheme, "Code", "Code", "Desc", "Category", "LSC", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlHoliday, "Code", "Code", "Desc", "Category", "PRV", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlPreLeaveScheme, "Code", "Code", "Desc", "Category", "LSC", "IsActive", "1", true);

            //------------   BenefitScheme ---------------------------

            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlBenefitScheme, "Code", "Code", "Desc", "Category", "BEN", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlPreBenefitScheme, "Code", "Code", "Desc", "Category", "BEN", "IsActive", "1", true);

            ddlLeaveScheme.Items.Insert(0, new ListItem("", ""));
            ddlPreLeaveScheme.Items.Insert(0, new ListItem("", ""));
            ddlBenefitScheme.Items.Insert(0, new ListItem("", ""));
            ddlPreBenefitScheme.Items.Insert(0, new ListItem("", ""));
            ddlHoliday.Items.Insert(0, new ListItem("", ""));
        }


        /// <summary>
        /// Resets the edit controls when a grid is empty. Each scheme goes to "NONE" when the list
        /// holds that value and to blank otherwise, the shift worker goes to "F", and the action
        /// code is cleared and unlocked.
        /// </summary>
        private void setDefaultSelection()
        {
            ddlLeaveScheme.SelectedValue = ddlLeaveScheme.Items.FindByValue("NONE") != null ? "NONE" : "";
            ddlBenefitScheme.SelectedValue = ddlBenefitScheme.Items.FindByValue("NONE") != null ? "NONE" : "";
            ddlShitWorker.SelectedValue = "F";
            ddlActionCode.SelectedValue = "";
            dtpAnnualLeaveEffective.Text = "";
            dtpBenefitSchecmeEffective.Text = "";
            ddlActionCode.Enabled = true;

        }
        /// <summary>
        /// Applies the "NONE"-or-blank rule to the leave scheme again, after setDefaultSelection.
        /// </summary>
        private void setDefaultLeave()
        {
            ddlLeaveScheme.SelectedValue = ddlLeaveScheme.Items.FindByValue("NONE") != null ? "NONE" : "";

        }
        /// <summary>
        /// Applies the "NONE"-or-blank rule to the previous-benefit list, not to ddlBenefitScheme.
        /// </summary>
        private void setDefaultBenefit()
        {
            ddlPreBenefitScheme.SelectedValue = ddlPreBenefitScheme.Items.FindByValue("NONE") != null ? "NONE" : "";
        }

        /// <summary>
        /// Switches modes: it swaps the panels, replaces the snapshot with an empty object and
        /// loads the chosen grid. Because the flag is false again at the end, PreRender loads that
        /// grid a second time. For an empty benefit grid, the Save and Delete buttons enabled here
        /// end up disabled by that second load.
        /// </summary>
        protected void rdoListLeaveBenefit_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session_old_object = new LeaveBenefitScheme();
            btnSave.Enabled = true;
            btnDelete.Enabled = true;
            IsPageRefresh = true;
            SetDirtyOff();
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


            if (rdoListLeaveBenefit.SelectedValue == "L")
            {
                pnlLeaveScheme.Visible = true;
                pnlBenefitScheme.Visible = false;
                getAllLeave(empID);

                if (gvLeave.Rows.Count == 0)
                {
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                }


            }
            else
            {
                pnlLeaveScheme.Visible = false;
                pnlBenefitScheme.Visible = true;
                getAllBenefit(empID);
                if (gvBenefit.Rows.Count == 0)
                {
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                }

            }

            HideSelectColumn();
            IsPageRefresh = false;

        }
        /// <summary>
        /// Registers a startup script that sets the hidden 'BP_bIsDirty' element to 'false' and
        /// sets isClean to false, if the element exists. A script is registered once per type and
        /// key in a request, so repeated calls add nothing.
        /// </summary>
        public void SetDirtyOff()
        {
            string csstr = "";
            csstr = "var dty=document.getElementById('BP_bIsDirty');\r\n";

            csstr += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", csstr, true);
        }

        /// <summary>
        /// Fetches every leave and benefit record for the employee and country, then keeps only the
        /// rows with TYPE "L". An empty result clears the grid, disables Save and Delete and resets
        /// the form. Otherwise row 0 is selected and bound. The row count goes to
        /// hfgvLeaveRowCount, and the action code is locked whenever rows exist.
        /// </summary>
        private void getAllLeave(string empID)
        {
            EmployeeBALClient empTable = new EmployeeBALClient();
            LeaveBenefitScheme leavebenefit = new LeaveBenefitScheme();
            List<LeaveBenefitScheme> empRecords = new List<LeaveBenefitScheme>();
            List<LeaveBenefitScheme> empRecords_temp = new List<LeaveBenefitScheme>();
            if (empID != string.Empty)
            {
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }

            leavebenefit.Employee.No = empID;
            leavebenefit.Employee.Country = EPayrollSession.Country.ToString().Trim();
            empRecords = empTable.LoadEmpLeaveAndBenefitByEmpNo(leavebenefit, accesstoken);

            empRecords_temp = empRecords.FindAll(x => x.TYPE == "L");

            if (empRecords_temp.Count > 0)
            {
                gvLeave.DataSource = empRecords_temp;
                gvLeave.DataBind();
            }
            else
            {
                gvLeave.DataSource = null;
                gvLeave.DataBind();
            }

            if (gvLeave.Rows.Count == 0)
            {
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                setDefaultSelection();
                setDefaultLeave();
            }
            else
            {

                gvLeave.SelectedIndex = 0;
                BindLeave(0);
            }
            hfgvLeaveRowCount.Value = gvLeave.Rows.Count.ToString();
            if (gvLeave.Rows.Count > 0)
            {
                ddlActionCode.Enabled = false;
            }

        }

        /// <summary>
        /// Reads the row from gvLeave.DataKeys, which view state restores, so it works on a
        /// postback without a rebind. Each dropdown takes the stored code only if the list contains
        /// it, and blank otherwise. The snapshot keeps the scheme, old scheme, date, shift worker,
        /// state and, for Singapore, PR_GEN; it keeps neither the ID nor the action code.
        /// </summary>
        protected void BindLeave(int index)
        {
            int id = Convert.ToInt32(gvLeave.DataKeys[index].Values["ID"]);
            string leavescheme = gvLeave.DataKeys[index].Values["LEAVE_SCHEME"].ToString().Trim();
            string shiftworker = gvLeave.DataKeys[index].Values["SHIFTWORKER"].ToString().Trim();
            string oldleavescheme = gvLeave.DataKeys[index].Values["OLD_LV_SCHEME"].ToString().Trim();
            DateTime leaveeffectivedate = (DateTime)gvLeave.DataKeys[index].Values["LV_EFF_DATE"];
            string holiday = gvLeave.DataKeys[index].Values["STATE"].ToString().Trim();
            string actioncode = gvLeave.DataKeys[index].Values["ActionCode"].ToString().Trim();

            ddlLeaveScheme.SelectedValue = ddlLeaveScheme.Items.FindByValue(leavescheme) != null ? leavescheme : "";
            hfLeaveScheme.Value = leavescheme;
            hfLeave.Value = id.ToString();
            ddlShitWorker.SelectedValue = ddlShitWorker.Items.FindByValue(shiftworker) != null ? shiftworker : "";
            // default(DateTime) is shown as an empty box, which Save turns back into
            // default(DateTime) when the box is left blank.
            dtpAnnualLeaveEffective.Text = leaveeffectivedate == new DateTime() ? "" : leaveeffectivedate.ToShortDateString();
            ddlPreLeaveScheme.SelectedValue = ddlPreLeaveScheme.Items.FindByValue(oldleavescheme) != null ? oldleavescheme : "";
            ddlHoliday.SelectedValue = ddlHoliday.Items.FindByValue(holiday) != null ? holiday : "";
            ddlActionCode.SelectedValue = ddlActionCode.Items.FindByValue(actioncode) != null ? actioncode : "";

            LeaveBenefitScheme leavescheme_session = new LeaveBenefitScheme();

            // The PR_GEN data key is read only for Singapore, so other countries do not rely on
            // that key.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                string prgen = gvLeave.DataKeys[index].Values["PR_GEN"].ToString().Trim();
                ddlPRGen.SelectedValue = ddlPRGen.Items.FindByValue(prgen) != null ? prgen : "";

                leavescheme_session.PR_GEN = prgen;
            }


            //set session 
            leavescheme_session.LEAVE_SCHEME = leavescheme;
            leavescheme_session.OLD_LV_SCHEME = oldleavescheme;
            leavescheme_session.LV_EFF_DATE = leaveeffectivedate;
            leavescheme_session.SHIFTWORKER = shiftworker;
            leavescheme_session.STATE = holiday;

            Session_old_object = leavescheme_session;


        }


        /// <summary>
        /// Highlights a row on hover and makes a click anywhere on it post "Select$&lt;index&gt;".
        /// GridView handles that as a select command, which sets SelectedIndex and raises
        /// gvLeave_SelectedIndexChanged.
        /// </summary>
        protected void gvLeave_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Add the events required to highlight the selected row.
                e.Row.Attributes["onmouseover"] =
                    "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] =
                    "this.style.textDecoration='none';this.style.backgroundColor=''";
                e.Row.Attributes["onclick"] =
                    ClientScript.GetPostBackClientHyperlink(gvLeave,
                    "Select$" + e.Row.RowIndex.ToString());
            }


        }

        /// <summary>
        /// The flag stops PreRender from reloading the grid and binding row 0 over the row that was
        /// just clicked.
        /// </summary>
        protected void gvLeave_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsPageRefresh = true;

            BindLeave(gvLeave.SelectedIndex);
        }

        /// <summary>
        /// Works like getAllLeave but keeps the rows with TYPE "B". It stores no row count, leaves
        /// the action code unlocked and applies setDefaultBenefit when the grid is empty.
        /// </summary>
        private void getAllBenefit(string empID)
        {
            List<LeaveBenefitScheme> empRecords = new List<LeaveBenefitScheme>();
            EmployeeBALClient empTable = new EmployeeBALClient();
            List<LeaveBenefitScheme> empRecords_temp = new List<LeaveBenefitScheme>();
            if (empID != string.Empty)
            {
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }

            LeaveBenefitScheme leavebenefit = new LeaveBenefitScheme();

            leavebenefit.Employee.No = empID;
            leavebenefit.Employee.Country = EPayrollSession.Country.ToString().Trim();
            empRecords = empTable.LoadEmpLeaveAndBenefitByEmpNo(leavebenefit, accesstoken);

            empRecords_temp = empRecords.FindAll(x => x.TYPE == "B");

            if (empRecords_temp.Count > 0)
            {
                gvBenefit.DataSource = empRecords_temp;
                gvBenefit.DataBind();
            }
            else
            {
                gvBenefit.DataSource = null;
                gvBenefit.DataBind();
            }

            if (gvBenefit.Rows.Count == 0)
            {
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                setDefaultSelection();
                setDefaultBenefit();
            }
            else
            {
                gvBenefit.SelectedIndex = 0;
                BenefitBind(0);
            }

        }


        /// <summary>
        /// Copies the benefit row's scheme, previous scheme, date and ID into the form and the
        /// hidden fields. The snapshot holds only the scheme, the old scheme and the date.
        /// </summary>
        protected void BenefitBind(int index)
        {
            int id = Convert.ToInt32(gvBenefit.DataKeys[index].Values["ID"]);
            string benefitscheme = gvBenefit.DataKeys[index].Values["BENEFIT_SCHEME"].ToString().Trim();
            string oldbenefitscheme = gvBenefit.DataKeys[index].Values["OLD_BF_SCHEME"].ToString().Trim();
            DateTime benefiteffectivedate = (DateTime)gvBenefit.DataKeys[index].Values["BF_EFF_DATE"];

            ddlBenefitScheme.SelectedValue = ddlBenefitScheme.Items.FindByValue(benefitscheme) != null ? benefitscheme : "";
            hfBenefitScheme.Value = benefitscheme;
            hfBenefit.Value = id.ToString();
            ddlPreBenefitScheme.SelectedValue = ddlPreBenefitScheme.Items.FindByValue(oldbenefitscheme) != null ? oldbenefitscheme : "";
            dtpBenefitSchecmeEffective.Text = benefiteffectivedate == new DateTime() ? "" : benefiteffectivedate.ToShortDateString();

            //set session.
            LeaveBenefitScheme td = new LeaveBenefitScheme();
            td.BENEFIT_SCHEME = benefitscheme;
            td.OLD_BF_SCHEME = oldbenefitscheme;
            td.BF_EFF_DATE = benefiteffectivedate;

            Session_old_object = td;
        }

        /// <summary>
        /// Same click-to-select wiring as the leave grid, posting back to gvBenefit.
        /// </summary>
        protected void gvBenefit_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Add the events required to highlight the selected row.
                e.Row.Attributes["onmouseover"] =
                    "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] =
                    "this.style.textDecoration='none';this.style.backgroundColor=''";
                e.Row.Attributes["onclick"] =
                    ClientScript.GetPostBackClientHyperlink(gvBenefit,
                    "Select$" + e.Row.RowIndex.ToString());
            }


        }

        /// <summary>
        /// IsPageRefresh keeps PreRender from rebinding row 0 over the clicked benefit row.
        /// </summary>
        protected void gvBenefit_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            BenefitBind(gvBenefit.SelectedIndex);
        }

        #region Property

        /// <summary>
        /// Casts base.Master to N_EMS so the page can reach that master's controls and events; the
        /// cast throws if another master page type is attached.
        /// </summary>
        public N_EMS Master
        {
            get { return (N_EMS)base.Master; }
        }

        #endregion

    }
}
