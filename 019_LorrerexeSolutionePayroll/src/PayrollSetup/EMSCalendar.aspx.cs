/*
 * Shows and edits one employee's work calendar for the login year on a payroll setup page. It has
 * two grids: a weekly pattern grid with up to ten day codes per week, and a month-by-day grid
 * covering the calendar's date range. Instance fields last for one request only, so each request
 * rebuilds the employee choice, pay group and date range from session tokens, Session, ViewState
 * and hidden fields. Loading an employee runs getPayGroup, bindEmployeeWeeklySetting,
 * getPayGroupMasterByPayGroup and bindDayEmpCalendar in that order, and the pay group and dates
 * set by one step feed the next. Button handlers open the connection, write pattern, calendar,
 * profile and career rows through EmployeeAdapter and EMPLOYEE, audit, rebind and close; failures
 * show a message box and set blnSaveFailed so callers stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OracleClient;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using Lorrerex.DataUtil;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSCalendar : Core.EPayrollBasePage
    {
        /// <summary>
        /// Backing field for IsInEditMode. Page_Load resets it to true on every request, and only
        /// btnEdit_Click sets it false, when it puts the grids into edit mode.
        /// </summary>
        private bool isEditMode = true;

        /// <summary>
        /// Employee number being shown. Depending on sShowDropdownList it comes from Session, the
        /// dropdowns, the search text box, ViewState or hidden fields. bindEmployeeWeeklySetting
        /// and getEmpPayGroup read this field directly, whatever argument they receive.
        /// </summary>
        private string empID;
        private string empName;
        /// <summary>
        /// Login year from the login token. It selects pay group master, pattern and calendar rows,
        /// and is compared with FromDate.Year to decide whether date editing is enabled.
        /// </summary>
        private int year;
        /// <summary>
        /// Key of the weekly pattern row being saved. CustomizeEmpPayGroup takes it from the grid's
        /// DataKeys, and it is written only into the audit entries.
        /// </summary>
        private int id;
        private EMPLOYEE bEmp = null;
        /// <summary>
        /// Employee profile pay group, as last read by getEmpPayGroup or taken from
        /// Session["paygroup"] in Page_Load; shown in lblEmpPayGroup.
        /// </summary>
        string Paygroup = string.Empty;
        /// <summary>
        /// sPaygroup is the pay group the current operation works on, normally the selected
        /// ddlEmpPayGroup value. sShowDropdownList comes from the payroll token; "F" switches the
        /// page from the two employee dropdowns to search text boxes backed by a cached employee
        /// table.
        /// </summary>
        string sPaygroup, sShowDropdownList = "";
        /// <summary>
        /// Calendar range for this request. Page_Load starts it at 1 January to 31 December of the
        /// login year; getPayGroupMasterByPayGroup, CheckEmpCldDate or the date text boxes then
        /// replace it.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;
        DataTable dtUserAccess;
        /// <summary>
        /// Formula codes and work quantities read from the pay group master by
        /// getPayGroupMasterByPayGroup. UpdateEmployeePayGroup copies them onto the employee
        /// profile, so that method must run after it.
        /// </summary>
        private string dailyRateFormula, nplDailyFormula;
        private int hrWorkPerYear;
        private double dayWorkperWeek;
        /// <summary>
        /// TOTALDAY of the first weekly pattern row, which sets how many day columns of
        /// gvEmpWeekSetting are shown. A value of 7 also switches the headers to weekday names.
        /// </summary>
        private int cCount;

        /// <summary>
        /// XQuery comes from the payroll token on every request. UQuery is built by EMSGlobal only
        /// on the first request, so on postbacks the field stays null.
        /// </summary>
        private string XQuery;
        private string UQuery;

        EmployeeAdapter adtEmp = new EmployeeAdapter();
        Library lib = new Library();
        EMSGlobal adtEmsGlobal = new EMSGlobal();

        /// <summary>
        /// day1 to day10 hold the day dropdowns of the pattern row being saved;
        /// CustomizeEmpPayGroup fills them just before AuditUpdateWeeklyCalender reads them. day is
        /// the single-date dropdown used by CustomizeEmployeeCalendar.
        /// </summary>
        DropDownList day1, day2, day3, day4, day5, day6, day7, day8, day9, day10, day;

        /// <summary>
        /// Login employee number, cycle, period, year text, and the payroll user id used for audit
        /// entries; all are refreshed from the tokens on every request.
        /// </summary>
        string userID, sCycle, sPeriod, sYear, epayrollUserID;
        AUDIT auditmain;
        /// <summary>
        /// Active employee table for search-box mode. It is sorted by EMP_NO and kept in
        /// ViewState["dtTemp"] so later postbacks can look up names and move by index.
        /// </summary>
        DataTable dtTemp;
        /// <summary>
        /// Position of the current employee and the employee count, used by Paginate and
        /// MoveButtonDisable. In search-box mode both are kept in ViewState; otherwise they come
        /// from ddlEmployeeID.
        /// </summary>
        int intCurIndex, intTotalcount;
        string sMonth;
        /// <summary>
        /// IsCalChange marks that the day grid was edited, so the calendar audit runs.
        /// blnSaveFailed is set by any failed write and checked by callers before they report
        /// success. Both start false on each request.
        /// </summary>
        private bool IsCalChange;
        private bool blnSaveFailed;

        protected bool IsInEditMode
        {
            get { return isEditMode; }
            set { isEditMode = value; }
        }

        /// <summary>
        /// Returns false with a warning when the session user is flagged restricted ("Y") and the
        /// shown employee is that user's own profile, compared trimmed and case-insensitively. The
        /// btnCustomizeCalendar, btnCalendarGenerate, btnChangePaygroup, btnCalendarDefault and
        /// btnEdit handlers call this first and stop on false.
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y")
            {
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Modify Record is denied by access control.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs on every request. The first load binds the employee list and, when an employee
        /// exists, the pay group, weekly pattern, dates, day calendar and periods. Later requests
        /// only re-derive the employee, pay group, hidden fields, button access and navigation
        /// state, and leave the grids to the event handler.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks this page's menu entry in the master page as pressed. The anchor id must exist
            // in the master page, or FindControl yields null and the next line throws.
            HtmlAnchor htmlAnchor = (HtmlAnchor)Master.FindControl("node_1005010_200016");
            htmlAnchor.Attributes.Add("class", "pressed");

            // Without both the login and database tokens the user is sent to the timeout page.
            // Response.Redirect ends the response, so nothing below runs.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }
            LoginToken loginToken = Session["LoginToken"] as LoginToken;
            EPayrollToken epayrollToken = Session["EPayrollToken"] as EPayrollToken;

            // The first request opens the connection used by the binding below; Page_Load closes
            // it at its end.
            if (!IsPostBack)
                OpenDB();

            if (!Page.IsPostBack)
            {
                // Turns on the base page's unsaved-change tracking; SetDirtyOff later clears the
                // client flag after each successful action.
                CheckForDataChanges = true;
                // Setup Features that bypass the RESPONSIVE CONFIRM BOX.
                string[] bypassids = { "btnCalendarDefault", "btnEmployeePayGroup", "btnCustomizeCalendar", "btnEdit", "btnCalendarGenerate", "btnChangePaygroup" };
                BypassPromptIds = bypassids;

                PageTitle = "EMS Calendar BasePage Features";
            }

            // The login token fixes the year, period, cycle and month used by every query and
            // audit in the request.
            if (loginToken != null)
            {
                year = ConvertUtil.ConvertObjToInt(loginToken.Year);
                userID = loginToken.EmpNo;
                sCycle = loginToken.Cycle;
                sPeriod = loginToken.Period;
                sYear = loginToken.Year;
                sMonth = loginToken.Month;
                // The default range is the whole login year. The strings are day-first, so parsing
                // relies on a culture that reads dd/MM. getPayGroupMasterByPayGroup narrows the
                // range later.
                FromDate = System.Convert.ToDateTime("01/01/" + sYear);
                ToDate = System.Convert.ToDateTime("31/12/" + sYear);
            }

            if (epayrollToken != null)
            {
                XQuery = epayrollToken.XQuery;
                epayrollUserID = epayrollToken.SUserId;
                // Falls back to the login employee number when the payroll token carries no user
                // id, so audit entries still name a user.
                if (string.IsNullOrEmpty(epayrollUserID)) epayrollUserID = userID;

                sShowDropdownList = epayrollToken.ShowDropdownList;
                // Copied into a hidden field so client script knows which employee selector is in
                // use.
                hfIsShowDropdown.Value = sShowDropdownList;
            }

            if (!IsPostBack)
            {
                UQuery = adtEmsGlobal.EmsGlobalQuery();
            }

            IsInEditMode = true;

            if (!Page.IsPostBack)
            {
                // An employee chosen earlier in the session is reselected; otherwise the entry
                // bound first by empddlDatabinding is used.
                if (Session["empIDSelected"] != null)
                {
                    empID = (string)Session["empIDSelected"];
                    empddlDatabinding();
                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeName.SelectedValue = empID;
                }
                else
                {
                    empddlDatabinding();
                    empID = ddlEmployeeID.SelectedValue;
                    empName = ddlEmployeeName.SelectedValue;
                }

                // Hides the ten day columns of the pattern grid; bindEmployeeWeeklySetting then
                // shows only the first TOTALDAY of them.
                for (int i = 1; i <= 10; i++)
                {
                    gvEmpWeekSetting.Columns[i].Visible = false;
                }

                // With no employee the grids stay unbound and only a warning is shown.
                if (empID == null || empID == string.Empty)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Employee record not found.");
                }
                else
                {
                    // Order matters here. The pay group list must be bound before getPayGroup
                    // selects the employee's group, and that selection feeds the pattern query.
                    // getPayGroupMasterByPayGroup sets FromDate and ToDate for the calendar, and
                    // ddlPeriodDataBind reads the date boxes that the earlier steps filled.
                    ddlPayGroupDataBind();
                    getPayGroup(empID);
                    sPaygroup = ddlEmpPayGroup.SelectedValue.Trim();
                    bindEmployeeWeeklySetting(empID, sPaygroup, year);
                    getPayGroupMasterByPayGroup();
                    bindDayEmpCalendar(FromDate, ToDate, empID);
                    ddlPeriodDataBind();
                }

                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                // Writes a VIEW audit entry for the selected employee on each first load of the
                // page.
                auditmain.Generate("EMPCLD", "EMS-CALENDAR", "", "", epayrollUserID, DateTime.Now, empID, "VIEW", "EMS-CALENDER Log in", "", sPeriod, sCycle);
            }

            // In dropdown mode the employee is re-read from the lists on every request. empID ends
            // as the name list's value; both lists use the employee number as value, since
            // bindDayEmpCalendar selects both with empID.
            if (sShowDropdownList != "F")
            {
                empID = ddlEmployeeID.SelectedValue;
                empName = ddlEmployeeName.SelectedValue;
                empID = empName;
            }
            else
            {
                // In search-box mode the session selection follows the typed ID, else the ID saved
                // by the last pattern bind, else the hidden dropdown. Only the typed ID also sets
                // empID here.
                if (!string.IsNullOrEmpty(txtEmployeeIDSearch.Text))
                {
                    Session["empIDSelected"] = txtEmployeeIDSearch.Text;
                    empID = txtEmployeeIDSearch.Text;
                }
                else if (ViewState["vsEmpNo"] != null)
                {
                    Session["empIDSelected"] = ViewState["vsEmpNo"].ToString();
                }
                else
                {
                    Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                }
            }

            // A pay group cached in Session by getEmpPayGroup or btnChangePaygroup is shown
            // without a query; otherwise getPayGroup reads it for empID.
            if (Session["paygroup"] != null)
            {
                Paygroup = Session["paygroup"].ToString();
                lblEmpPayGroup.Text = Paygroup;
            }
            else {
                getPayGroup(empID);
            }

            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Enabled = true;
                txtEmployeeSearchName.Enabled = true;
                btnEmployeeSearch.Disabled = false;
            }

            // Hidden fields pass the queries, the login-year range as MM-dd-yyyy, and the year to
            // client script; these match the parameters of GetEmployeeSearchID.
            hfXQUERY.Value = XQuery;
            hfUQuery.Value = UQuery;
            hfStartDate.Value = FromDate.ToString("MM-dd-yyyy");
            hfEndDate.Value = ToDate.ToString("MM-dd-yyyy");
            hfLoginYear.Value = sYear;

            lblCalendarMessage.Text = string.Empty;

            // UserAccess may show all the edit buttons, but the two save buttons are hidden right
            // after it; they appear only once btnEdit_Click enters edit mode.
            UserAccess();

            btnEmployeePayGroup.Visible = false;
            btnCustomizeCalendar.Visible = false;

            if (!IsPostBack)
            {
                MoveButtonDisable();
            }

            // Session["totalEmp"] holds the employee count. In search-box mode it is the cached
            // table's row count, or 0 when dtTemp was not loaded earlier in this request; in
            // dropdown mode it is the dropdown item count as a string.
            if (sShowDropdownList == "F")
            {
                if (dtTemp != null)
                {
                    Session["totalEmp"] = dtTemp.Rows.Count;
                }
                else
                {
                    Session["totalEmp"] = 0;
                }
            }
            else
            {
                Session["totalEmp"] = ddlEmployeeID.Items.Count.ToString();
            }

            if (!Page.IsPostBack)
            {
                OpenDB();
                // Refreshes the background colours of the employee selectors for the login month
                // and year, and shows the error on failure.
                if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, this.ddlEmployeeID, this.ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                }
            }
            CloseDB();
        }
      

        /// <summary>
        /// Page method for client-side employee search. It takes the query from the session's
        /// payroll token and builds a fresh global query, replacing the xQuery and uQuery
        /// arguments. It then hands the dates and year to EMSGlobal.GetEmployeeSearchID.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true), System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string loginyear)
        {
            string empID = string.Empty;
            EPayrollToken epayrollToken = null;
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                epayrollToken = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
            }
            xQuery = (epayrollToken != null) ? epayrollToken.XQuery : null;
            uQuery = new EMSGlobal().EmsGlobalQuery();
            return EMSGlobal.GetEmployeeSearchID(xQuery, uQuery, startdate, enddate, loginyear);
        }


        /// <summary>
        /// Shows or hides all six edit buttons according to the ALLOW_EDIT flag of the access row
        /// for node 200016. With no token or no matching row, the buttons keep their markup
        /// visibility.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dtUserAccess);
                dv.RowFilter = "NODE_ID = '200016'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        btnCalendarDefault.Visible = true;
                        btnCalendarGenerate.Visible = true;
                        btnChangePaygroup.Visible = true;
                        btnCustomizeCalendar.Visible = true;
                        btnEmployeePayGroup.Visible = true;
                        btnEdit.Visible = true;
                    }
                    else
                    {
                        btnCalendarDefault.Visible = false;
                        btnCalendarGenerate.Visible = false;
                        btnChangePaygroup.Visible = false;
                        btnCustomizeCalendar.Visible = false;
                        btnEmployeePayGroup.Visible = false;
                        btnEdit.Visible = false;
                    }
                }
            }
        }

        #region AUDIT
        /// <summary>
        /// Queues one audit entry per day column, DAY1 to DAY10, for pattern row id, then generates
        /// them under the payroll user, login period and cycle. It reads the id and day1 to day10
        /// fields, so CustomizeEmpPayGroup must set them for the current row first. A
        /// DropDownList's Text is its selected value.
        /// </summary>
        private void AuditUpdateWeeklyCalender()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("EMPLOYEEPAYGROUPDETAILS", "DAY1", "STRING", "ID", id.ToString(), "STRING", day1.Text.Trim());
            auditmain.Add("EMPLOYEEPAYGROUPDETAILS", "DAY2", "STRING", "ID", id.ToString(), "STRING", day2.Text.Trim());
            auditmain.Add("EMPLOYEEPAYGROUPDETAILS", "DAY3", "STRING", "ID", id.ToString(), "STRING", day3.Text.Trim());
            auditmain.Add("EMPLOYEEPAYGROUPDETAILS", "DAY4", "STRING", "ID", id.ToString(), "STRING", day4.Text.Trim());
            auditmain.Add("EMPLOYEEPAYGROUPDETAILS", "DAY5", "STRING", "ID", id.ToString(), "STRING", day5.Text.Trim());
            auditmain.Add("EMPLOYEEPAYGROUPDETAILS", "DAY6", "STRING", "ID", id.ToString(), "STRING", day6.Text.Trim());
            auditmain.Add("EMPLOYEEPAYGROUPDETAILS", "DAY7", "STRING", "ID", id.ToString(), "STRING", day7.Text.Trim());
            auditmain.Add("EMPLOYEEPAYGROUPDETAILS", "DAY8", "STRING", "ID", id.ToString(), "STRING", day8.Text.Trim());
            auditmain.Add("EMPLOYEEPAYGROUPDETAILS", "DAY9", "STRING", "ID", id.ToString(), "STRING", day9.Text.Trim());
            auditmain.Add("EMPLOYEEPAYGROUPDETAILS", "DAY10", "STRING", "ID", id.ToString(), "STRING", day10.Text.Trim());
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Audits a day-calendar edit by passing the table that the last bindDayEmpCalendar stored
        /// in ViewState["vsOldCld"] (or an empty table if none) to Generate_EMP_CLD on the given
        /// connection and transaction. It must run before the calendar is rebound in the same
        /// request, because the rebind replaces that stored table.
        /// </summary>
        private void AuditUpdateCalender(IDbConnection CONNECTION, IDbTransaction TRANSACTION)
        {
            DataTable Olloalenda = new DataTable();

            auditmain = new AUDIT(CONNECTION, TRANSACTION);
            if (ViewState["vsOldCld"] != null)
            {
                Olloalenda = (DataTable)ViewState["vsOldCld"];
            }
            auditmain.Generate_EMP_CLD(Olloalenda, userID, sPeriod, sCycle);

            auditmain = null;
        }
        #endregion

        #region Call Functions

        /// <summary>
        /// Refreshes the selector colours and reads the employee profile pay group into Paygroup.
        /// It shows that value, selects it in ddlEmpPayGroup when the list contains it, and caches
        /// it in Session["paygroup"]; btnChangePaygroup and btnCalendarDefault audit against this
        /// cached value. It reads the empID field, so callers must set that first.
        /// </summary>
        private void getEmpPayGroup(string empid)
        {
            #region getPayGroup
            OpenDB();

            if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, this.ddlEmployeeID, this.ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
            }
            if (!adtEmp.getEmployeePayGroup(ref DbConn, empID, ref Paygroup))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            lblEmpPayGroup.Text = Paygroup;

            if (ddlEmpPayGroup.Items.FindByValue(Paygroup) != null)
            {
                ddlEmpPayGroup.SelectedValue = Paygroup;
            }

            Session["paygroup"] = Paygroup;
            #endregion
        }

        /// <summary>
        /// Binds the employee selector for the login-year range. In search-box mode it loads active
        /// employees into dtTemp and picks the session selection or the first EMP_NO. It puts that
        /// one ID into the hidden dropdowns, fills the search boxes, and caches the table, index
        /// and count in ViewState. In dropdown mode it fills both lists and keeps Session["empID"]
        /// on an employee that is in the list.
        /// </summary>
        private void empddlDatabinding()
        {
            if (sShowDropdownList == "F")
            {
                ddlEmployeeID.Visible = false; ddlEmployeeName.Visible = false;
                Lorrerex.WebUtil.WebControl webControl = new Lorrerex.WebUtil.WebControl();
                webControl.GetActiveEmployee("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, FromDate, ToDate, true, sYear);

                if (DbConn != null)
                {
                    if (DbConn.dbDataSet.Tables["dtTemp"] != null)
                    {
                        dtTemp = DbConn.dbDataSet.Tables["dtTemp"];

                        // Sorting by EMP_NO fixes the row order that Paginate steps through by
                        // index.
                        DataView dv = new DataView(dtTemp);
                        dv.Sort = "EMP_NO";
                        dtTemp = dv.ToTable();
                    }

                    if (dtTemp.Rows.Count > 0)
                    {
                        if (Session["empIDSelected"] != null)
                        {
                            empID = (string)Session["empIDSelected"];
                        }
                        else
                        {
                            empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();
                        }

                        ddlEmployeeID.Items.Add(empID);
                        ddlEmployeeName.Items.Add(empID);
                        txtEmployeeIDSearch.Text = empID;


                        ViewState["dtTemp"] = dtTemp;

                        DataView dv = new DataView(dtTemp);
                        // Quotes are doubled so the ID forms a valid DataView filter literal. An
                        // ID missing from the table returns early, leaving the index and name
                        // unset.
                        dv.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                        if (dv == null || dv.Count == 0) { return; }
                        // SRNO becomes the paging index into this sorted table, so it has to line
                        // up with row positions for Paginate to land on the right employee.
                        intCurIndex = dv[0]["SRNO"].ToInt();
                        empName = dv[0]["EMP_NAME"].ToString().Trim();

                        if (!String.IsNullOrEmpty(empName))
                        {
                            txtEmployeeSearchName.Text = empName;
                        }

                        ViewState["intCurIndex"] = intCurIndex;


                        intTotalcount = dtTemp.Rows.Count;
                        ViewState["intTotalcount"] = intTotalcount;
                    }
                }
            }
            else
            {
                this.txtEmployeeIDSearch.Visible = false; this.txtEmployeeSearchName.Visible = false;
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmployeeID, this.FromDate, this.ToDate, true, sYear);
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, ddlEmployeeName, this.FromDate, this.ToDate, false, sYear);

                if ((ddlEmployeeID != null) && (ddlEmployeeID.Items.Count > 0))
                {
                    if (Session["empID"] == null)
                    {
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    Session["empID"] = null;
                }
                // If the remembered employee is no longer in the list, or nothing was remembered,
                // Session["empID"] is reset to the list's current selection.
                if (Session["empID"] != null)
                {
                    bool _blnFlag = false;
                    for (int i = 0; i < ddlEmployeeID.Items.Count; i++)
                    {
                        if (ddlEmployeeID.Items[i].ToString().Trim() == Session["empID"].ToString().Trim())
                        {
                            _blnFlag = true;
                            break;
                        }
                    }

                    if (!_blnFlag)
                    {
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                        return;
                    }
                }
                else
                {
                    Session["empID"] = ddlEmployeeID.SelectedValue;
                    return;
                }
            }

        }

        /// <summary>
        /// Loads the employee chosen by ID and keeps the name list in step. It then refreshes pay
        /// group, pattern, dates, day calendar, cached profile pay group and periods, in the same
        /// order as the first page load.
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            empID = ddlEmployeeID.SelectedValue;
            ddlEmployeeName.SelectedValue = empID;

            getPayGroup(empID);
            sPaygroup = ddlEmpPayGroup.SelectedValue.Trim();
            bindEmployeeWeeklySetting(empID, sPaygroup, year);
            getPayGroupMasterByPayGroup();
            bindDayEmpCalendar(FromDate, ToDate, empID);
            getEmpPayGroup(empID);
            ddlPeriodDataBind();
            CloseDB();
        }

        /// <summary>
        /// Same reload as the ID list, driven by the name list. Its value is the employee number,
        /// so it is copied into both empID and the ID list.
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            empName = ddlEmployeeName.SelectedValue;
            ddlEmployeeID.SelectedValue = empName;
            empID = empName;

            getPayGroup(empID);
            sPaygroup = ddlEmpPayGroup.SelectedValue.Trim();
            bindEmployeeWeeklySetting(empID, sPaygroup, year);
            getPayGroupMasterByPayGroup();
            bindDayEmpCalendar(FromDate, ToDate, empID);
            getEmpPayGroup(empID);
            ddlPeriodDataBind();
            CloseDB();
        }

        /// <summary>
        /// Selects the employee's PAY_GROUP, from the first row of the lookup, in ddlEmpPayGroup
        /// and hfEmpPayGroup; CustomizeEmpPayGroup reads hfEmpPayGroup back on a later postback. An
        /// empty pay group disables the pay group list and the change button. A lookup with no rows
        /// raises an exception that surfaces with only its message.
        /// </summary>
        private void getPayGroup(String empID)
        {
            try
            {
                if (!adtEmp.getPayGroupByEmpId(ref DbConn, "dtPayGroup", empID))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                DataRow dr = DbConn.dbDataSet.Tables["dtPayGroup"].Rows[0];
                ddlEmpPayGroup.SelectedValue = dr["PAY_GROUP"].ToString().Trim();
                hfEmpPayGroup.Value = ddlEmpPayGroup.SelectedValue.Trim();
                lblEmpPayGroup.Text = Paygroup;
                if (hfEmpPayGroup.Value == string.Empty)
                {
                    ddlEmpPayGroup.Enabled = false;
                    btnChangePaygroup.Enabled = false;
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reads from _PGRP_TRX the earliest period start and latest period end of the selected pay
        /// group in the login year, into FromDate and ToDate. It then loads the pay group master
        /// for formulas and work figures. Only if either period date was missing does it take
        /// STARTDATE and ENDDATE from the master instead; if neither source has data the previous
        /// dates remain.
        /// </summary>
        private void getPayGroupMasterByPayGroup()
        {
            _PGRP_TRX trx;

            Library lib = new Library();
            try
            {
                sPaygroup = ddlEmpPayGroup.SelectedValue.Trim();

                bool flgDateChk = true;

                trx = new _PGRP_TRX(DbConn.dbConn, DbConn.dbTrans);
                if (trx.LoadMinDate(sPaygroup, year))
                {
                    FromDate = lib.ResetDateTime(trx.START_DATE);
                }
                else
                {
                    flgDateChk = false;
                }

                // Clears the first query's rows so LoadMaxDate reads a fresh result on the same
                // object.
                if (trx.RowCount > 0) trx.ClearDataSet();

                if (trx.LoadMaxDate(sPaygroup, year))
                {
                    ToDate = lib.ResetDateTime(trx.END_DATE);
                }
                else
                {
                    flgDateChk = false;
                }
                trx = null;

                bool _blnResult = adtEmp.getPayGroupMasterByPayGroupAndYear(ref DbConn, "dtPayGroupMaster", sPaygroup, year);

                if ((DbConn.dbDataSet.Tables["dtPayGroupMaster"] != null) && (DbConn.dbDataSet.Tables["dtPayGroupMaster"].Rows.Count > 0))
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtPayGroupMaster"].Rows[0];
                    if (!_blnResult)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    dailyRateFormula = dr["DAILYRATEFORMULA"].ToString().Trim();
                    nplDailyFormula = dr["NPLFORMULA"].ToString().Trim();
                    hrWorkPerYear = ConvertUtil.ConvertObjToInt(dr["HOURWORKPERYEAR"]);
                    dayWorkperWeek = ConvertUtil.ConvertObjToDouble(dr["DAYWORKPERWEEK"]);

                    if (!flgDateChk)          // Only in case from trx not found records.
                    {
                        FromDate = ConvertUtil.ConvertObjToDateTime(dr["STARTDATE"]);
                        ToDate = ConvertUtil.ConvertObjToDateTime(dr["ENDDATE"]);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            int _curYear = FromDate.Year;
            if (EPayrollSession.Payroll_Custom_TORMENEX == null) EPayrollSession.Payroll_Custom_TORMENEX = "";
            // The first branch shows FromDate and ToDate in the date boxes and enables date
            // editing plus the change-pay-group and default buttons; the else branch disables
            // them.
            if (year == _curYear || EPayrollSession.Payroll_Custom_TORMENEX != null || EPayrollSession.Payroll_Custom_TORMENEX == "1")
            {
                dtpEmpCalendarFromDate.Text = ConvertUtil.ConvertObjToDateTime(FromDate).ToShortDateString();
                dtpEmpCalendarToDate.Text = ConvertUtil.ConvertObjToDateTime(ToDate).ToShortDateString();
                btnChangePaygroup.Enabled = true;
                dtpEmpCalendarFromDate.Enabled = true;
                dtpEmpCalendarToDate.Enabled = true;
                btnCalendarDefault.Enabled = true;
            }
            else
            {
                btnChangePaygroup.Enabled = false;
                dtpEmpCalendarFromDate.Enabled = false;
                dtpEmpCalendarToDate.Enabled = false;
                btnCalendarDefault.Enabled = false;
            }
        }

        /// <summary>
        /// Reads the employee's latest and then earliest calendar date in the login year into
        /// ToDate and FromDate; without rows the dates keep their earlier values. When FromDate
        /// falls in the login year it shows both dates, enables editing, and returns true only if
        /// neither date equals 01/01/1900. Otherwise it disables editing and returns true.
        /// </summary>
        public bool CheckEmpCldDate()
        {
            bool bisExist = false;

            OpenDB();

            _EMPLOYEECALENDAR _trx = new _EMPLOYEECALENDAR(DbConn.dbConn, DbConn.dbTrans);
            if (_trx.LoadMaxInYear(empID, year.ToString()))
            {
                _trx.Rewind();
                ToDate = _trx.DATE;
            }
            // Clears the max query's rows so the min query starts empty on the same object.
            if ((_trx != null) && (_trx.RowCount > 0)) _trx.ClearDataSet();

            if (_trx.LoadMinInYear(empID, year.ToString()))
            {
                _trx.Rewind();
                FromDate = _trx.DATE;
            }

            int _curYear = FromDate.Year;
            if (year == _curYear)
            {
                dtpEmpCalendarFromDate.Text = ConvertUtil.ConvertObjToDateTime(FromDate).ToShortDateString();
                dtpEmpCalendarToDate.Text = ConvertUtil.ConvertObjToDateTime(ToDate).ToShortDateString();

                _trx = null;
                GC.Collect();
                CloseDB();

                btnChangePaygroup.Enabled = true;
                dtpEmpCalendarFromDate.Enabled = true;
                dtpEmpCalendarToDate.Enabled = true;
                btnCalendarDefault.Enabled = true;

                if (FromDate != DateTime.Parse("01/01/1900") && ToDate != DateTime.Parse("01/01/1900"))
                {
                    bisExist = true;
                }
            }
            else
            {
                btnChangePaygroup.Enabled = false;
                dtpEmpCalendarFromDate.Enabled = false;
                dtpEmpCalendarToDate.Enabled = false;
                btnCalendarDefault.Enabled = false;

                bisExist = true;
            }
            return bisExist;
        }

        /// <summary>
        /// Copies each weekly pattern row of sPaygroup for the login year into an employee row
        /// tagged with empID, keeping the week number and the DAY1 to DAY10 codes. The first failed
        /// insert sets blnSaveFailed and stops; rows inserted before it are not removed here.
        /// </summary>
        public void setEmployeePayGroupDetails()
        {
            bool bln = adtEmp.getPayGroupDetailsByPayGroup(ref DbConn, "PAYGROUPDETAILS", true, sPaygroup, year);
            DataTable dt = DbConn.dbDataSet.Tables["PAYGROUPDETAILS"];

            if (!bln)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            for (int r = 0; r < dt.Rows.Count; r++)
            {
                int _year = Convert.ToInt32(dt.Rows[r]["YEAR"]);
                String _payGroup = dt.Rows[r]["PAYGROUP"].ToString().Trim();
                int _weekNo = Convert.ToInt32(dt.Rows[r]["WEEKNUMBER"]);
                String _day1 = dt.Rows[r]["DAY1"].ToString().Trim();
                String _day2 = dt.Rows[r]["DAY2"].ToString().Trim();
                String _day3 = dt.Rows[r]["DAY3"].ToString().Trim();
                String _day4 = dt.Rows[r]["DAY4"].ToString().Trim();
                String _day5 = dt.Rows[r]["DAY5"].ToString().Trim();
                String _day6 = dt.Rows[r]["DAY6"].ToString().Trim();
                String _day7 = dt.Rows[r]["DAY7"].ToString().Trim();
                String _day8 = dt.Rows[r]["DAY8"].ToString().Trim();
                String _day9 = dt.Rows[r]["DAY9"].ToString().Trim();
                String _day10 = dt.Rows[r]["DAY10"].ToString().Trim();

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("PAYGROUP", _payGroup);
                data.Add("YEAR", _year);
                data.Add("WEEKNUMBER", _weekNo);
                data.Add("EMP_NO", empID);
                data.Add("DAY1", _day1);
                data.Add("DAY2", _day2);
                data.Add("DAY3", _day3);
                data.Add("DAY4", _day4);
                data.Add("DAY5", _day5);
                data.Add("DAY6", _day6);
                data.Add("DAY7", _day7);
                data.Add("DAY8", _day8);
                data.Add("DAY9", _day9);
                data.Add("DAY10", _day10);
                if (!adtEmp.InsertEmpPayGroupDetails(ref DbConn, true, data))
                {
                    blnSaveFailed = true;
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds the employee's copy of the weekly pattern from the pay group's pattern. If the
        /// pay group has no pattern for the year it warns and returns false. Otherwise it deletes
        /// any existing employee rows for that pay group, year and employee, then inserts a fresh
        /// copy through setEmployeePayGroupDetails. Returns false if a read, the delete or any
        /// insert fails.
        /// </summary>
        private bool CheckEmployeePayGroupDetails()
        {
            try
            {
                bool _blnResult = adtEmp.getPayGroupDetailsByPayGroup(ref DbConn, "PAYGROUPDETAILS", true, sPaygroup, year);
                DataTable dt = DbConn.dbDataSet.Tables["PAYGROUPDETAILS"];

                if (!_blnResult)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }

                if (dt.Rows.Count <= 0)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, year + " Paygroup does not setup yet!");
                    return false;
                }

                // The first pattern row supplies the year and pay group used to look up the
                // employee's copy.
                int _year = Convert.ToInt32(dt.Rows[0]["YEAR"]);
                string _payGroup = dt.Rows[0]["PAYGROUP"].ToString().Trim();

                if (!adtEmp.getEmpPayGroupDetails(ref DbConn, "EMPPAYGROUPDETAILS", true, _payGroup, _year, empID))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return false;
                }

                DataTable dtEmpPayGrp = DbConn.dbDataSet.Tables["EMPPAYGROUPDETAILS"];

                if (dtEmpPayGrp.Rows.Count < 1)
                {
                    setEmployeePayGroupDetails();
                }
                else
                {
                    string _paygroup = dtEmpPayGrp.Rows[0]["PAYGROUP"].ToString().Trim();
                    int _pgyear = Convert.ToInt32(dtEmpPayGrp.Rows[0]["YEAR"]);
                    String _empNo = dtEmpPayGrp.Rows[0]["EMP_NO"].ToString().Trim();

                    // The delete key comes from the employee row that was found, not from the pay
                    // group row.
                    if ((_year == _pgyear) || (_payGroup == _paygroup) || (_empNo == empID))
                    {
                        Dictionary<string, object> data = new Dictionary<string, object>();
                        data.Add("EMP_NO", _empNo);
                        data.Add("PAYGROUP", _paygroup);
                        data.Add("YEAR", _pgyear);
                        if (!adtEmp.DeleteEmpPayGroupDetails(ref DbConn, true, data))
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                            return false;
                        }

                    }
                    setEmployeePayGroupDetails();
                }
                // setEmployeePayGroupDetails reports an insert failure only through blnSaveFailed,
                // so the result is taken from that flag.
                return !blnSaveFailed;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Loads the employee's weekly pattern rows for the pay group and year (using the empID
        /// field) and binds them to gvEmpWeekSetting. The first row supplies the date boxes, the
        /// number of visible day columns and the pay group to select. Each row's DAY1 to DAY10
        /// codes go into both the edit dropdown and the read-only label, styled by code. With no
        /// rows the grid is cleared; in search-box mode the employee is saved to ViewState for
        /// Page_Load.
        /// </summary>
        private void bindEmployeeWeeklySetting(string sEmpid, string sPaygroup, int year)
        {
            bool _blnResult = adtEmp.getAllEmployeePayGroupDetails(ref DbConn, "dtEmpPayGroupDetails", empID, sPaygroup, year);

            if (!_blnResult)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if ((DbConn.dbDataSet.Tables["dtEmpPayGroupDetails"] != null)
                && (DbConn.dbDataSet.Tables["dtEmpPayGroupDetails"].Rows.Count > 0))
            {
                DataTable dtb = DbConn.dbDataSet.Tables["dtEmpPayGroupDetails"];
                int count = dtb.Rows.Count;
                if (count <= 0)
                {
                    gvEmpWeekSetting.DataSource = null;
                    gvEmpWeekSetting.DataBind();
                }
                else
                {
                    dtpEmpCalendarFromDate.Text = ConvertUtil.ConvertObjToDateTime(dtb.Rows[0]["STARTDATE"]).ToShortDateString();
                    dtpEmpCalendarToDate.Text = ConvertUtil.ConvertObjToDateTime(dtb.Rows[0]["ENDDATE"]).ToShortDateString();
                    cCount = ConvertUtil.ConvertObjToInt(dtb.Rows[0]["TOTALDAY"]);
                    // Example: TOTALDAY 7 makes columns 1 to 7 (DAY1 to DAY7) visible; column 0 is
                    // the week label.
                    for (int i = 0; i < cCount; i++)
                    {
                        gvEmpWeekSetting.Columns[i + 1].Visible = true;
                    }

                    gvEmpWeekSetting.DataSource = dtb;
                    gvEmpWeekSetting.DataBind();

                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        Literal li;
                        DropDownList ddl1, ddl2, ddl3, ddl4, ddl5, ddl6, ddl7, ddl8, ddl9, ddl10;
                        li = (Literal)gvEmpWeekSetting.Rows[i].Cells[0].FindControl("liWeek");
                        ddl1 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[1].FindControl("ddlDay1");
                        ddl2 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[2].FindControl("ddlDay2");
                        ddl3 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[3].FindControl("ddlDay3");
                        ddl4 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[4].FindControl("ddlDay4");
                        ddl5 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[5].FindControl("ddlDay5");
                        ddl6 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[6].FindControl("ddlDay6");
                        ddl7 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[7].FindControl("ddlDay7");
                        ddl8 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[8].FindControl("ddlDay8");
                        ddl9 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[9].FindControl("ddlDay9");
                        ddl10 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[10].FindControl("ddlDay10");

                        li.Text = dtb.Rows[i]["WEEKNUMBER"].ToString();
                        ddl1.SelectedValue = dtb.Rows[i]["DAY1"].ToString().Trim();
                        ddl2.SelectedValue = dtb.Rows[i]["DAY2"].ToString().Trim();
                        ddl3.SelectedValue = dtb.Rows[i]["DAY3"].ToString().Trim();
                        ddl4.SelectedValue = dtb.Rows[i]["DAY4"].ToString().Trim();
                        ddl5.SelectedValue = dtb.Rows[i]["DAY5"].ToString().Trim();
                        ddl6.SelectedValue = dtb.Rows[i]["DAY6"].ToString().Trim();
                        ddl7.SelectedValue = dtb.Rows[i]["DAY7"].ToString().Trim();
                        ddl8.SelectedValue = dtb.Rows[i]["DAY8"].ToString().Trim();
                        ddl9.SelectedValue = dtb.Rows[i]["DAY9"].ToString().Trim();
                        ddl10.SelectedValue = dtb.Rows[i]["DAY10"].ToString().Trim();

                        Label lbl1, lbl2, lbl3, lbl4, lbl5, lbl6, lbl7, lbl8, lbl9, lbl10;
                        lbl1 = (Label)gvEmpWeekSetting.Rows[i].Cells[1].FindControl("lblDay1");
                        lbl2 = (Label)gvEmpWeekSetting.Rows[i].Cells[2].FindControl("lblDay2");
                        lbl3 = (Label)gvEmpWeekSetting.Rows[i].Cells[3].FindControl("lblDay3");
                        lbl4 = (Label)gvEmpWeekSetting.Rows[i].Cells[4].FindControl("lblDay4");
                        lbl5 = (Label)gvEmpWeekSetting.Rows[i].Cells[5].FindControl("lblDay5");
                        lbl6 = (Label)gvEmpWeekSetting.Rows[i].Cells[6].FindControl("lblDay6");
                        lbl7 = (Label)gvEmpWeekSetting.Rows[i].Cells[7].FindControl("lblDay7");
                        lbl8 = (Label)gvEmpWeekSetting.Rows[i].Cells[8].FindControl("lblDay8");
                        lbl9 = (Label)gvEmpWeekSetting.Rows[i].Cells[9].FindControl("lblDay9");
                        lbl10 = (Label)gvEmpWeekSetting.Rows[i].Cells[10].FindControl("lblDay10");
                        lbl1.Text = dtb.Rows[i]["DAY1"].ToString().Trim();
                        lbl2.Text = dtb.Rows[i]["DAY2"].ToString().Trim();
                        lbl3.Text = dtb.Rows[i]["DAY3"].ToString().Trim();
                        lbl4.Text = dtb.Rows[i]["DAY4"].ToString().Trim();
                        lbl5.Text = dtb.Rows[i]["DAY5"].ToString().Trim();
                        lbl6.Text = dtb.Rows[i]["DAY6"].ToString().Trim();
                        lbl7.Text = dtb.Rows[i]["DAY7"].ToString().Trim();
                        lbl8.Text = dtb.Rows[i]["DAY8"].ToString().Trim();
                        lbl9.Text = dtb.Rows[i]["DAY9"].ToString().Trim();
                        lbl10.Text = dtb.Rows[i]["DAY10"].ToString().Trim();

                        // FindControl on a cell searches the row's naming container, so Cells[1]
                        // finds every day control of the row. The loop assumes the grid's columns
                        // are the week label plus DAY1 to DAY10.
                        for (int j = 1; j < gvEmpWeekSetting.Columns.Count; j++)
                        {
                            SetDdlCSS((DropDownList)gvEmpWeekSetting.Rows[i].Cells[1].FindControl("ddlDay" + j.ToString()));
                        }

                        for (int j = 1; j < gvEmpWeekSetting.Columns.Count; j++)
                        {
                            SetLblCSS((Label)gvEmpWeekSetting.Rows[i].Cells[1].FindControl("lblDay" + j.ToString()));
                        }
                    }

                    // Replaces the WEEKNUMBER text with a bold "Week n" label numbered by row
                    // position; CustomizeEmpPayGroup saves each row under that same position as
                    // its week number.
                    for (int i = 0; i < gvEmpWeekSetting.Rows.Count; i++)
                    {
                        ((Literal)gvEmpWeekSetting.Rows[i].Cells[0].FindControl("liWeek")).Text = "<B>Week " + (i + 1).ToString() + "</B>";
                    }

                    ddlEmpPayGroup.SelectedValue = dtb.Rows[0]["PAYGROUP"].ToString().Trim();

                    if (cCount == 7)
                    {
                        SetWeekDay();
                    }
                }
            }
            else
            {
                gvEmpWeekSetting.DataSource = null;
                gvEmpWeekSetting.DataBind();
            }

            if (sShowDropdownList == "F")
            {
                ViewState["vsEmpNo"] = empID;
                ViewState["vsEmpName"] = empName;
            }
        }

        /// <summary>
        /// Renames the first seven day headers MON to SUN and blanks the last three. The header is
        /// the same for every row, so each pass writes the same text.
        /// </summary>
        private void SetWeekDay()
        {
            for (int i = 0; i < gvEmpWeekSetting.Rows.Count; i++)
            {
                Literal li1 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[1].FindControl("liDay1");
                Literal li2 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[2].FindControl("liDay2");
                Literal li3 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[3].FindControl("liDay3");
                Literal li4 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[4].FindControl("liDay4");
                Literal li5 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[5].FindControl("liDay5");
                Literal li6 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[6].FindControl("liDay6");
                Literal li7 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[7].FindControl("liDay7");
                Literal li8 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[8].FindControl("liDay8");
                Literal li9 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[9].FindControl("liDay9");
                Literal li10 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[10].FindControl("liDay10");
                li1.Text = "MON";
                li2.Text = "TUE";
                li3.Text = "WED";
                li4.Text = "THU";
                li5.Text = "FRI";
                li6.Text = "SAT";
                li7.Text = "SUN";
                li8.Text = "";
                li9.Text = "";
                li10.Text = "";
            }
        }

        /// <summary>
        /// Maps a day code to a style: "F" to ddlFull, "H" to ddlHalf, and anything else, including
        /// an empty value, to ddlOff.
        /// </summary>
        protected void SetDdlCSS(System.Web.UI.WebControls.DropDownList ddl)
        {
            if (ddl.SelectedValue == "F")
            {
                ddl.CssClass = "ddlFull";
            }
            else if (ddl.SelectedValue == "H")
            {
                ddl.CssClass = "ddlHalf";
            }
            else
            {
                ddl.CssClass = "ddlOff";
            }
        }

        /// <summary>
        /// Same code-to-style mapping as SetDdlCSS, applied to the read-only labels.
        /// </summary>
        protected void SetLblCSS(System.Web.UI.WebControls.Label lbl)
        {
            if (lbl.Text == "F")
            {
                lbl.CssClass = "lblFull";
            }
            else if (lbl.Text == "H")
            {
                lbl.CssClass = "lblHalf";
            }
            else
            {
                lbl.CssClass = "lblOff";
            }
        }

        /// <summary>
        /// Fills the pay group list with the login year's pay groups. An empty result leaves the
        /// list as it was, and getPayGroup's selection must be one of these values.
        /// </summary>
        private void ddlPayGroupDataBind()
        {
            if (!adtEmp.GetPayGroupMasterDataBind(ref DbConn, "dtPayGroupMaster", year))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            DataView _dv = new DataView(DbConn.dbDataSet.Tables["dtPayGroupMaster"]);

            if (_dv.Count > 0)
            {
                ddlEmpPayGroup.DataSource = _dv;
                ddlEmpPayGroup.DataTextField = "PayGroup";
                ddlEmpPayGroup.DataValueField = "PayGroup";
                ddlEmpPayGroup.DataBind();
            }
        }

        /// <summary>
        /// Both overloads pass the calendar build to EMPLOYEE.CalculateCalendar on the open
        /// connection and transaction, using the sPaygroup field. This overload passes an explicit
        /// range; the other lets CalculateCalendar decide it.
        /// </summary>
        private void GenerateEmployeeCalendar(String sPayGroup, String empID, DateTime FromDate, DateTime ToDate)
        {
            EMPLOYEE Employee = new EMPLOYEE(DbConn.dbConn, DbConn.dbTrans);
            Employee.CalculateCalendar(year, sPaygroup, empID, FromDate, ToDate);

        }

        private void GenerateEmployeeCalendar(String sPayGroup, String empID)
        {
            EMPLOYEE Employee = new EMPLOYEE(DbConn.dbConn, DbConn.dbTrans);
            Employee.CalculateCalendar(year, sPaygroup, empID);
        }

        /// <summary>
        /// Builds a month-by-day table from the employee's calendar rows between FromDate and
        /// ToDate and binds it to gvEmpCalendarAll. Each month gets one row, with a MONTH label and
        /// columns 1 to 31 holding the third column of each calendar row. The raw table is kept in
        /// ViewState["vsOldCld"] for the calendar audit. The shown date boxes are copied to
        /// hfOldStartDate and hfOldEndDate so a later regenerate can delete the displayed range.
        /// </summary>
        private void bindDayEmpCalendar(DateTime FromDate, DateTime ToDate, String empID)
        {
            int curYear = FromDate.Year;

            bool _blnResult = adtEmp.getAllEmployeeCalendar(ref DbConn, "dtEmpCalendar", empID, FromDate, ToDate);
            ViewState["vsOldCld"] = DbConn.dbDataSet.Tables["dtEmpCalendar"];
            if (!_blnResult)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["dtEmpCalendar"].Rows.Count > 0)
            {
                DataTable dt = DbConn.dbDataSet.Tables["dtEmpCalendar"];

                //Add Month here
                DataTable dr = new DataTable();

                // Columns named "1" to "31" sit at positions 1 to 31, so drr[iLoopDay] below
                // addresses a day by its number.
                dr.Columns.Add("MONTH", System.Type.GetType("System.String"));
                for (int i = 1; i <= 31; i++)
                {
                    dr.Columns.Add(i.ToString(), System.Type.GetType("System.String"));
                }

                DataRow drr, drrYear;
                Int32 intRowCount = 0; Int32 intYear;
                int iFromDateMonth = FromDate.Month, iToDateMonth = ToDate.Month, iToDateYear = ToDate.Year;

                #region HotFix_20170724
                try
                {
                    intYear = FromDate.Year;
                    // Months are compared as yyyyMM numbers so the loop can cross a year end.
                    // Example: FromDate 15/04/2023 and ToDate 31/03/2024 run from 202304 to
                    // 202403. After December, iLoopMonth is set to 0 and intYear is raised, so the
                    // increment gives January 2024.
                    for (int iLoopMonth = iFromDateMonth; Convert.ToInt32(intYear.ToString() + iLoopMonth.ToString().PadLeft(2, '0')) <= Convert.ToInt32(iToDateYear.ToString() + iToDateMonth.ToString().PadLeft(2, '0')); iLoopMonth++)
                    {
                        drr = dr.NewRow();
                        // Only the month name is taken from this parsed date; the year shown is
                        // intYear. The day-first string relies on a culture that reads dd/MM.
                        drr["MONTH"] = DateTime.Parse("01" + "/" + iLoopMonth.ToString().PadLeft(2, '0') + "/" + year).ToString("MMM") + " " + intYear.ToString();
                        int _lastDay;
                        // The first month starts at FromDate.Day and the last ends at ToDate.Day;
                        // other months run from 1 to their length. Example: a 15/04/2023 start
                        // fills days 15 to 30 of April and leaves 1 to 14 empty.
                        if (iLoopMonth == ToDate.Month && intYear == ToDate.Year)
                        {
                            _lastDay = ToDate.Day;
                        }
                        else
                        {
                            _lastDay = lib.DaysInMonth(iLoopMonth, intYear);
                        }
                        int _startDay;
                        if (iLoopMonth == FromDate.Month && intYear == FromDate.Year)
                        {
                            _startDay = FromDate.Day;
                        }
                        else
                        {
                            _startDay = 1;
                        }
                        for (int iLoopDay = _startDay; iLoopDay <= _lastDay; iLoopDay++)
                        {
                            if (iLoopDay <= _lastDay)
                            {
                                // Calendar rows are consumed in order, one per date, so values
                                // land on the right days only if the table holds one row per day
                                // of the range in date order. Running past the end of the table
                                // throws here, and the catch asks the user to regenerate.
                                DataRow drrDays = dt.Rows[intRowCount];
                                drr[iLoopDay] = drrDays[2];
                                intRowCount += 1;
                            }
                            else
                            {
                                drr[iLoopDay] = "";
                            }
                        }

                        dr.Rows.Add(drr);

                        if (iLoopMonth == 12)
                        {
                            iLoopMonth = 0;
                            intYear = intYear + 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Data Missing! Please re-Generate the calendar." + "\r\n" + ex.ToString());
                }
                #endregion

                gvEmpCalendarAll.DataSource = dr;
                gvEmpCalendarAll.DataBind();

                // Sets each day's dropdown and label from the built table. Days with no value
                // (before the range, after it, or past the month's end) get an empty string.
                for (int i = 0; i < dr.Rows.Count; i++)
                {
                    // Arrays of 32 let index j equal the day number 1 to 31.
                    DropDownList[] ddlDay = new DropDownList[32];
                    Label[] lblDay = new Label[32];

                    for (int j = 1; j <= 31; j++)
                    {
                        Literal liMonth;

                        ddlDay[j] = (DropDownList)gvEmpCalendarAll.Rows[i].Cells[j].FindControl("ddl" + j.ToString());
                        lblDay[j] = (Label)gvEmpCalendarAll.Rows[i].Cells[j].FindControl("lblDay" + j.ToString());
                        ddlDay[j].SelectedValue = dr.Rows[i][j].ToString();

                        liMonth = (Literal)gvEmpCalendarAll.Rows[i].Cells[0].FindControl("liMonth");

                        liMonth.Text = dr.Rows[i]["MONTH"].ToString();

                        lblDay[j].Text = dr.Rows[i][j].ToString();
                    }

                    // Styles every day's dropdown and label by its code. Cells[1] reaches the
                    // whole row's controls through the row's naming container.
                    for (int j = 1; j < gvEmpCalendarAll.Columns.Count; j++)
                    {
                        SetDdlCSS((DropDownList)gvEmpCalendarAll.Rows[i].Cells[1].FindControl("ddl" + j.ToString()));
                        SetLblCSS((Label)gvEmpCalendarAll.Rows[i].Cells[1].FindControl("lblDay" + j.ToString()));
                    }
                }
            }
            else
            {
                gvEmpCalendarAll.DataSource = null;
                gvEmpCalendarAll.DataBind();
            }

            // In dropdown mode both lists are reselected to the employee just bound.
            if (sShowDropdownList != "F")
            {
                ddlEmployeeID.SelectedValue = empID;
                ddlEmployeeName.SelectedValue = empID;
            }

            hfOldStartDate.Value = dtpEmpCalendarFromDate.Text;
            hfOldEndDate.Value = dtpEmpCalendarToDate.Text;
        }

        #endregion

        #region Button Functions

        /// <summary>
        /// Saves the edited weekly pattern, rebuilds the calendar and leaves edit mode. It restores
        /// the normal button set and the EDIT CALENDAR caption, rebinds periods, clears the dirty
        /// flag and refreshes navigation. A failed write returns early after its error has been
        /// shown.
        /// </summary>
        protected void btnEmployeePayGroup_Click(object sender, EventArgs e)
        {
            OpenDB();
            IsInEditMode = true;
            try
            {
                CustomizeEmpPayGroup();
                if (blnSaveFailed) return;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            // CustomizeEmpPayGroup has already reset FromDate and ToDate to the pay group range.
            dtpEmpCalendarFromDate.Text = FromDate.ToShortDateString();
            dtpEmpCalendarToDate.Text = ToDate.ToShortDateString();
            ddlPeriodDataBind();
            btnEdit.CommandArgument = "";
            btnEdit.Text = "EDIT CALENDAR";
            btnEmployeePayGroup.Visible = false;
            btnCustomizeCalendar.Visible = false;
            btnChangePaygroup.Visible = true;
            btnCalendarGenerate.Visible = true;
            btnCalendarDefault.Visible = true;
            if (Page.IsValid)
                SetDirtyOff();
            btnEdit.CommandArgument = string.Empty;
            MoveButtonDisable();
            CloseDB();

            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, "Pay Group Change Successfully.");
        }

        /// <summary>
        /// For each grid row, updates the employee's pattern row with its ten selected codes,
        /// auditing the row first. The key is pay group (from hfEmpPayGroup, set at the last bind),
        /// year, week number (row position + 1) and employee. It then reloads the pay group master
        /// and range, runs EMPLOYEE.CalculateECalendar over FromDate to ToDate, and rebinds both
        /// grids.
        /// </summary>
        private void CustomizeEmpPayGroup()
        {
            for (int i = 0; i < gvEmpWeekSetting.Rows.Count; i++)
            {
                sPaygroup = hfEmpPayGroup.Value;
                // The row's data key is used only for the audit entries; the update itself matches
                // on pay group, year, week and employee.
                id = System.Convert.ToInt32(gvEmpWeekSetting.DataKeys[i].Values[0]);
                Literal li = (Literal)gvEmpWeekSetting.Rows[i].Cells[0].FindControl("liWeek");
                day1 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[1].FindControl("ddlDay1");
                day2 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[2].FindControl("ddlDay2");
                day3 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[3].FindControl("ddlDay3");
                day4 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[4].FindControl("ddlDay4");
                day5 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[5].FindControl("ddlDay5");
                day6 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[6].FindControl("ddlDay6");
                day7 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[7].FindControl("ddlDay7");
                day8 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[8].FindControl("ddlDay8");
                day9 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[9].FindControl("ddlDay9");
                day10 = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[10].FindControl("ddlDay10");

                Dictionary<string, object> whereclause = new Dictionary<string, object>();
                whereclause.Add("PAYGROUP", sPaygroup);
                whereclause.Add("YEAR", year);
                whereclause.Add("WEEKNUMBER", (i + 1));
                whereclause.Add("EMP_NO", empID);

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("DAY1", day1.SelectedValue);
                data.Add("DAY2", day2.SelectedValue);
                data.Add("DAY3", day3.SelectedValue);
                data.Add("DAY4", day4.SelectedValue);
                data.Add("DAY5", day5.SelectedValue);
                data.Add("DAY6", day6.SelectedValue);
                data.Add("DAY7", day7.SelectedValue);
                data.Add("DAY8", day8.SelectedValue);
                data.Add("DAY9", day9.SelectedValue);
                data.Add("DAY10", day10.SelectedValue);

                // Runs before the update and reads the day fields just assigned, so each row's
                // audit shows the values being saved.
                AuditUpdateWeeklyCalender();

                if (!adtEmp.UpdateEmpPayGroupDetails(ref DbConn, true, data, whereclause))
                {
                    blnSaveFailed = true;
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            // From here on the pay group is the one selected in ddlEmpPayGroup rather than
            // hfEmpPayGroup.
            sPaygroup = ddlEmpPayGroup.SelectedValue;
            getPayGroupMasterByPayGroup();

            OpenDB();
            EMPLOYEE Employee = new EMPLOYEE(DbConn.dbConn, DbConn.dbTrans);
            Employee.CalculateECalendar(year, sPaygroup, empID, FromDate, ToDate);

            IsInEditMode = true;
            bindEmployeeWeeklySetting(empID, sPaygroup, year);
            bindDayEmpCalendar(FromDate, ToDate, empID);
        }

        /// <summary>
        /// Saves the edited day grid. IsCalChange is set so that CustomizeEmployeeCalendar writes
        /// the calendar audit. On success it reports, rebinds the periods and the weekly pattern,
        /// and returns the page to the non-edit button set.
        /// </summary>
        protected void btnCustomizeCalendar_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }

            OpenDB();
            IsInEditMode = true;
            IsCalChange = true;
            try
            {
                CustomizeEmployeeCalendar();
                if (blnSaveFailed) { CloseDB(); return; }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, "Customize Employee Calendar Successfully.");

            ddlPeriodDataBind();

            sPaygroup = ddlEmpPayGroup.SelectedValue.Trim();
            bindEmployeeWeeklySetting(empID, sPaygroup, year);

            dtpEmpCalendarFromDate.Text = FromDate.ToShortDateString();
            dtpEmpCalendarToDate.Text = ToDate.ToShortDateString();
            btnEdit.CommandArgument = "";
            btnEdit.Text = "EDIT CALENDAR";
            btnEmployeePayGroup.Visible = false;
            btnCustomizeCalendar.Visible = false;
            btnChangePaygroup.Visible = true;
            btnCalendarGenerate.Visible = true;
            btnCalendarDefault.Visible = true;
            if (Page.IsValid)
                SetDirtyOff();
            btnEdit.CommandArgument = string.Empty;
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Walks every month row of gvEmpCalendarAll and updates WORKCODE for each day from 1 to
        /// the month's last day, keyed by employee and date, from that day's dropdown. The month
        /// comes from the first three letters of the month label ("Apr 2023" gives April). The year
        /// starts at FromDate.Year and moves on after a December row. The first failed update rolls
        /// back and stops; otherwise it audits and rebinds.
        /// </summary>
        private void CustomizeEmployeeCalendar()
        {
            // FromDate.Year, read after this call, is the year assigned to the first month row.
            getPayGroupMasterByPayGroup();

            int iFromDateMonth = FromDate.Month, iToDateMonth = ToDate.Month, iToDateYear = ToDate.Year, iCurYear = FromDate.Year;
            for (int i = 1; i <= gvEmpCalendarAll.Rows.Count; i++)
            {
                // Builds a string such as "2023-Apr-01" and keeps only its month.
                iFromDateMonth = Convert.ToDateTime(iCurYear.ToString() + "-" + ((Literal)gvEmpCalendarAll.Rows[i - 1].FindControl("liMonth")).Text.Substring(0, 3) + "-01").Month;
                int _lastDay = lib.DaysInMonth(iFromDateMonth, iCurYear);
                // An update is issued for every day of each shown month, including days outside
                // FromDate to ToDate.
                for (int j = 1; j <= _lastDay; j++)
                {
                    Dictionary<string, object> Data = new Dictionary<string, object>();
                    day = (DropDownList)gvEmpCalendarAll.Rows[i - 1].Cells[j - 1].FindControl("ddl" + j.ToString());//此为每一天的日期控件
                    DateTime _date = new DateTime(iCurYear, iFromDateMonth, j);
                    Dictionary<string, object> whereclause = new Dictionary<string, object>();
                    whereclause.Add("EMP_NO", empID);
                    whereclause.Add("DATE", _date);

                    Data.Add("WORKCODE", day.SelectedValue); //此为设置的日期的Value

                    if (!adtEmp.UpdateEmpCalendar(ref DbConn, true, Data, whereclause))
                    {
                        blnSaveFailed = true;
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                        // Rolls back the transaction at the first failure; the flag tells
                        // btnCustomizeCalendar_Click to stop.
                        DbConn.TransRollback();
                        return;
                    }
                }

                // A December row moves the year on, so the next month row is dated in the
                // following year.
                if (iFromDateMonth == 12)
                {
                    iCurYear = iCurYear + 1;
                }
            }

            if (IsCalChange)
                AuditUpdateCalender(DbConn.dbConn, DbConn.dbTrans);

            bindDayEmpCalendar(FromDate, ToDate, empID);

        }

        /// <summary>
        /// Copies the pay group and the formula and work values loaded by
        /// getPayGroupMasterByPayGroup onto the employee profile. It must run after that method, or
        /// stale or default values are written. A failure sets blnSaveFailed.
        /// </summary>
        private void UpdateEmployeePayGroup()
        {
            Dictionary<string, object> whereclause = new Dictionary<string, object>();
            whereclause.Add("EMP_NO", empID);

            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("PAY_GROUP", sPaygroup);
            data.Add("DAYRATE_FMLR_CODE", dailyRateFormula);
            data.Add("NPLRATE_FMLR_CODE", nplDailyFormula);
            data.Add("HRS_WORK_PERYEAR", hrWorkPerYear);
            data.Add("DAY_WORK_PERWEEK", dayWorkperWeek);

            if (!adtEmp.UpdateEmpProfile(ref DbConn, true, data, whereclause))
            {
                blnSaveFailed = true;
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
            }
        }

        /// <summary>
        /// Sets the pay group on the career record that GetTopCareerIDWithPayEffDate returns for
        /// the employee. Either failure rolls back, closes the connection, sets blnSaveFailed and
        /// shows the error.
        /// </summary>
        protected void UpdateCareer()
        {
            int careerID = 0;
            Dictionary<string, object> whereclause = new Dictionary<string, object>();
            Dictionary<string, object> data = new Dictionary<string, object>();
            if (!adtEmp.GetTopCareerIDWithPayEffDate(ref DbConn, true, empID, ref careerID))
            {
                blnSaveFailed = true;
                DbConn.TransRollback();
                CloseDB();
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            data.Add("PAY_GROUP", sPaygroup);
            whereclause.Add("CAREERID", careerID);

            if (!adtEmp.UpdateCareerProgression(ref DbConn, true, data, whereclause))
            {
                blnSaveFailed = true;
                DbConn.TransRollback();
                CloseDB();
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
        }

        /// <summary>
        /// Regenerates the calendar; in search-box mode an empty ID or name stops it first. When
        /// both grids are empty, nothing is shown yet, so a full default setup runs. Otherwise it
        /// deletes the calendar over the range shown at the last bind (the hidden old dates),
        /// regenerates over the date-box range for the selected pay group, and rebinds.
        /// </summary>
        protected void btnCalendarGenerate_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }
            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Employee ID cannot be blank.");
                    return;
                }
                if (txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Employee Name cannot be blank.");
                    return;
                }

            }
            OpenDB();
            if ((gvEmpCalendarAll.Rows.Count <= 0) && (gvEmpWeekSetting.Rows.Count <= 0))
            {
                btnChangePaygroup.Enabled = true;
                dtpEmpCalendarFromDate.Enabled = true;
                dtpEmpCalendarToDate.Enabled = true;
                btnCalendarDefault.Enabled = true;
                // DefaultSettingCalendar(false) passes FromDate and ToDate, which
                // getPayGroupMasterByPayGroup inside it has just set from the pay group, so the
                // date boxes are not used on this path.
                if (!DefaultSettingCalendar(false))
                {
                    throw new Exception("Error found in Calendar Generate." + "\r\n" + DbConn.ErrMsg);
                }
            }
            else
            {
                EMPLOYEE empp = new EMPLOYEE(DbConn.dbConn, DbConn.dbTrans);
                empp.DeleteEmployeeCalendar(empID
                                            , System.Convert.ToDateTime(hfOldStartDate.Value)     //using oldstartdate to remove the old records.
                                            , System.Convert.ToDateTime(hfOldEndDate.Value));

                // The new range is parsed from the date boxes and can be larger or smaller than
                // the range just deleted.
                FromDate = ConvertUtil.ConvertObjToDateTime(dtpEmpCalendarFromDate.Text);
                ToDate = ConvertUtil.ConvertObjToDateTime(dtpEmpCalendarToDate.Text);
                sPaygroup = ddlEmpPayGroup.SelectedValue;

                GenerateEmployeeCalendar(sPaygroup, empID, FromDate, ToDate);
                bindDayEmpCalendar(FromDate, ToDate, empID);

                btnCalendarDefault.Enabled = true;
                btnChangePaygroup.Enabled = true;
                dtpEmpCalendarFromDate.Enabled = true;
                dtpEmpCalendarToDate.Enabled = true;
            }

            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, "Generate successfully.");
            ddlPeriodDataBind();
            if (Page.IsValid)
                SetDirtyOff();
            btnEdit.CommandArgument = string.Empty;
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Moves the employee to the pay group selected in the list. It runs the default setup with
        /// the pay group's own dates, then audits the old pay group (from Session) against the new
        /// one. Finally it caches the new pay group and refreshes the profile display and the
        /// periods.
        /// </summary>
        protected void btnChangePaygroup_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }
            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Employee ID cannot be blank.");
                    return;
                }
                if (txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Employee Name cannot be blank.");
                    return;
                }
            }
            #region CHANGE PAYGROUP
            try
            {
                OpenDB();
                IsCalChange = false;

                sPaygroup = ddlEmpPayGroup.SelectedValue.Trim();

                //Default Setting
                if (!DefaultSettingCalendar(true))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Error found during generating Calendar.");
                    return;
                }

                dtpEmpCalendarFromDate.Enabled = true;
                dtpEmpCalendarToDate.Enabled = true;
                btnCalendarDefault.Enabled = true;

                #region Audit
                // Session still holds the pay group from before this change, because it is updated
                // only after the audit.
                string sOldPayGroup = (string)Session["paygroup"];
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("EMPLOYEE", "PAY_GORUP", sOldPayGroup, ddlEmpPayGroup.SelectedValue, userID, DateTime.Now, empID, "UPDATE", "CHANGE PAYGROUP IN CALENDAR", "", sPeriod, sCycle);
                #endregion

                // Caches the new pay group before getEmpPayGroup re-reads the profile value and
                // caches it again.
                Session["paygroup"] = ddlEmpPayGroup.SelectedValue.Trim();
                getEmpPayGroup(empID);

                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, "Pay Group Change Successfully.");
                ddlPeriodDataBind();

                CloseDB();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            #endregion
            if (Page.IsValid)
                SetDirtyOff();
            btnEdit.CommandArgument = string.Empty;
            MoveButtonDisable();
        }

        /// <summary>
        /// Shared setup for default, change and first-generate. It reads the pay group master and
        /// range, and writes pay group and formulas to the profile and the career record. It then
        /// rebuilds the employee's weekly pattern from the pay group, generates the calendar, and
        /// rebinds the pattern and day grids. Each step uses values set by the one before. It
        /// returns false at the first step that sets blnSaveFailed or when the pattern copy fails.
        /// </summary>
        private bool DefaultSettingCalendar(bool bLoadPaygroupDate)
        {
            bool blnResult = false;
            try
            {
                getPayGroupMasterByPayGroup();
                UpdateEmployeePayGroup();
                if (blnSaveFailed) return false;
                UpdateCareer();
                if (blnSaveFailed) return false;

                if (!CheckEmployeePayGroupDetails())
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return false;
                }

                // True lets CalculateCalendar choose the range itself; false passes FromDate and
                // ToDate explicitly.
                if (bLoadPaygroupDate)
                {
                    GenerateEmployeeCalendar(sPaygroup, empID);
                }
                else
                {
                    GenerateEmployeeCalendar(sPaygroup, empID, FromDate, ToDate);
                }

                bindEmployeeWeeklySetting(empID, sPaygroup, year);

                if (IsCalChange)
                {
                    auditmain.Generate(userID, DateTime.Now, empID, sPeriod, sCycle, "");
                    AuditUpdateCalender(DbConn.dbConn, DbConn.dbTrans);
                }

                bindDayEmpCalendar(FromDate, ToDate, empID);
                blnResult = true;
                return blnResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Resets the employee to the default calendar of the selected pay group through
        /// DefaultSettingCalendar. It then rebinds periods and writes a pay group audit entry
        /// comparing the Session pay group with the list selection; Session["paygroup"] itself is
        /// not updated here.
        /// </summary>
        protected void btnCalendarDefault_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }

            OpenDB();
            #region Set from EMPLOYEEPAYGOURPDETAILS

            if (!DefaultSettingCalendar(true))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Error found during generating Calendar.");
                CloseDB();
                return;
            }

            ddlPeriodDataBind();
            if (Page.IsValid)
                SetDirtyOff();
            string sOldPayGroup = (string)Session["paygroup"];
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("EMPLOYEE", "PAY_GORUP", sOldPayGroup, ddlEmpPayGroup.SelectedValue, userID, DateTime.Now, empID, "UPDATE", "SET GLOBAL DEFAULT CALENDAR", "", sPeriod, sCycle);
            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Default Setting Completed.");
            btnEdit.CommandArgument = string.Empty;
            MoveButtonDisable();
            CloseDB();
            #endregion 
        }

        /// <summary>
        /// Shows the total working days for the month chosen in ddlPeriod, whose value is yyyyMM.
        /// Example: "202403" gives 01/03/2024 to 31/03/2024, which is passed to
        /// EMPLOYEE.TotalWorkDays for empID. A value shorter than six characters, such as the blank
        /// item, clears the label. The date strings are day-first.
        /// </summary>
        private void CalculateWorkingDays(string period)
        {
            DateTime _dateFrom;
            DateTime _dateTo;

            if (ddlPeriod.SelectedValue.Length < 6) { lblTotalWorkingDay.Text = string.Empty; return; }
            string _month = ddlPeriod.SelectedValue.ToString().Substring(4, 2);
            int _year = Convert.ToInt32(ddlPeriod.SelectedValue.ToString().Substring(0, 4));
            int _lastDay = lib.DaysInMonth(Convert.ToInt32(_month), _year);

            _dateFrom = Convert.ToDateTime("01/" + _month.ToString() + "/" + _year.ToString());
            _dateTo = Convert.ToDateTime(_lastDay.ToString() + "/" + _month.ToString() + "/" + _year.ToString());

            bEmp = new EMPLOYEE(DbConn.dbConn, DbConn.dbTrans);
            double _totalWorkDays = bEmp.TotalWorkDays(_dateFrom, _dateTo, empID);

            lblTotalWorkingDay.Text = _totalWorkDays.ToString();
        }

        /// <summary>
        /// Fills ddlPeriod with the periods from the month of the from-date box to the month of the
        /// to-date box. If the login period is among them it is selected and its working days are
        /// computed; otherwise a blank item is added and selected. Nothing is rebound while the
        /// to-date box is empty.
        /// </summary>
        private void ddlPeriodDataBind()
        {
            if (dtpEmpCalendarToDate.Text != string.Empty)
            {
                int _startYear = Convert.ToDateTime(dtpEmpCalendarFromDate.Text).Year;
                int _startMonth = Convert.ToDateTime(dtpEmpCalendarFromDate.Text).Month;
                int _endYear = Convert.ToDateTime(dtpEmpCalendarToDate.Text).Year;
                int _endMonth = Convert.ToDateTime(dtpEmpCalendarToDate.Text).Month;
                ddlPeriod.DataSource = lib.PeriodInAYearRange(_startYear, _startMonth, _endYear, _endMonth);
                ddlPeriod.DataBind();

                if (ddlPeriod.Items.FindByValue(sPeriod) != null)
                {
                    ddlPeriod.SelectedValue = sPeriod;
                    if (ddlPeriod.Items.Count > 0)
                    {
                        CalculateWorkingDays(sPeriod);
                    }
                }
                else
                {
                    ddlPeriod.Items.Insert(0, new ListItem("", ""));
                    ddlPeriod.SelectedValue = "";
                }
            }
        }

        /// <summary>
        /// Recomputes the working days for the newly chosen period on its own connection.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            string _period = ddlPeriod.SelectedValue;

            OpenDB();
            CalculateWorkingDays(_period);
            CloseDB();
        }

        /// <summary>
        /// Toggles edit mode by CommandArgument. Empty enters edit mode: save buttons shown,
        /// generate, default and change buttons hidden, caption CANCEL, search disabled,
        /// IsInEditMode false. "Edit" cancels back to the normal set. Both branches rebind the
        /// pattern, pay group range and day grid from the database, so cancelling drops unsaved
        /// grid changes. MoveButtonDisable disables navigation while in edit mode.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }
            OpenDB();
            if (btnEdit.CommandArgument == "Edit")
            {
                btnEmployeeSearch.Disabled = false;
                btnEmployeePayGroup.Visible = false;
                btnCustomizeCalendar.Visible = false;
                btnChangePaygroup.Visible = true;
                btnCalendarGenerate.Visible = true;
                btnCalendarDefault.Visible = true;
                btnEdit.CommandArgument = "";
                btnEdit.Text = "EDIT CALENDAR";
                IsInEditMode = true;
                sPaygroup = ddlEmpPayGroup.SelectedValue.Trim();
                bindEmployeeWeeklySetting(empID, sPaygroup, year);
                getPayGroupMasterByPayGroup();
                bindDayEmpCalendar(FromDate, ToDate, empID);
            }
            else
            {
                btnEmployeeSearch.Disabled = true;
                btnEmployeePayGroup.Visible = true;
                btnCustomizeCalendar.Visible = true;
                btnChangePaygroup.Visible = false;
                btnCalendarGenerate.Visible = false;
                btnCalendarDefault.Visible = false;
                btnEdit.CommandArgument = "Edit";
                btnEdit.Text = "CANCEL";
                IsInEditMode = false;
                sPaygroup = ddlEmpPayGroup.SelectedValue.Trim();
                bindEmployeeWeeklySetting(empID, sPaygroup, year);
                getPayGroupMasterByPayGroup();
                bindDayEmpCalendar(FromDate, ToDate, empID);
            }

           
            if (Page.IsValid)
                SetDirtyOff();
            // Keeps the name list on the same employee as the ID list.
            ddlEmployeeName.SelectedValue = ddlEmployeeID.SelectedValue.Trim();
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Registers a startup script that sets the hidden BP_bIsDirty field to 'false', clearing
        /// the client-side dirty flag. Because the key setdirtyoff is fixed, the script is
        /// registered once per response.
        /// </summary>
        public void SetDirtyOff()
        {
            string[] script = { "var dty=document.getElementById('BP_bIsDirty');\r\n",
                                "dty.value='false';isClean=false;\r\n" };
            string _script = "";
            for (int i = 0; i < script.Length; i++)
            {
                _script += script[i];
            }
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", _script, true);
        }

        /// <summary>
        /// Loads the employee whose number and name client script placed in hfGetEmpNo and
        /// hfEmpName before posting back. In search-box mode the number must exist in the cached
        /// table, which also supplies the name and paging index; otherwise a warning is shown and
        /// the saved ID is cleared. The employee is then loaded in the same order as the first page
        /// load.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            empID = hfGetEmpNo.Value.Trim();
            empName = hfEmpName.Value.Trim();
            if ((sShowDropdownList == "F") && (!string.IsNullOrEmpty(empID)))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                dv.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (dv == null || dv.Count == 0)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, empID + " id not found. Please type correct ID");
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                intCurIndex = dv[0]["SRNO"].ToInt();
                empName = dv[0]["EMP_NAME"].ToString().Trim();

                ViewState["intCurIndex"] = intCurIndex;
            }

            if (!String.IsNullOrEmpty(empID))
            {
                if (sShowDropdownList == "F")
                {
                    this.txtEmployeeIDSearch.Text = empID; this.txtEmployeeSearchName.Text = empName;
                }
                else
                {
                    this.ddlEmployeeID.SelectedValue = empID;
                    this.ddlEmployeeName.SelectedValue = empID;
                }

                getPayGroup(empID);
                sPaygroup = ddlEmpPayGroup.SelectedValue.Trim();
                bindEmployeeWeeklySetting(empID, sPaygroup, year);
                getPayGroupMasterByPayGroup();
                bindDayEmpCalendar(FromDate, ToDate, empID);

                getEmpPayGroup(empID);
                ddlPeriodDataBind();
                getEmpPayGroup(empID);
            }

            // Lets EMSGlobal sync the selected ID between the dropdown and the search box for the
            // current mode.
            EMSGlobal.GetSetSelectedID(ddlEmployeeID, txtEmployeeIDSearch, sShowDropdownList);

            SetDirtyOff();
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Handles the first, previous, next and last buttons. Dropdown mode moves ddlEmployeeID's
        /// selection; search-box mode moves the ViewState index through the cached table sorted by
        /// EMP_NO. It then reloads pay group, pattern, range, calendar and periods, and remembers
        /// the employee in Session.
        /// </summary>
        protected void Paginate(Object sender, CommandEventArgs e)
        {
            OpenDB();
            if (sShowDropdownList != "F")
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;

                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        ddlEmployeeID.SelectedIndex = 0;
                        intCurIndex = 0;
                        break;
                    // Previous is disabled at index 0 by MoveButtonDisable; this case checks only
                    // for an empty list.
                    case "prev":
                        if (intTotalcount <= 0) break;
                        ddlEmployeeID.SelectedIndex = intCurIndex - 1;
                        break;
                    case "next":
                        // Next stops at the last index: with 5 employees, index 4 stays 4.
                        if (intCurIndex >= (intTotalcount - 1)) break;
                        ddlEmployeeID.SelectedIndex = intCurIndex + 1;
                        break;
                    case "last":
                        ddlEmployeeID.SelectedIndex = (intTotalcount - 1);
                        intCurIndex = (intTotalcount - 1);
                        break;
                }
                empID = ddlEmployeeID.SelectedValue.Trim();
                ddlEmployeeName.SelectedValue = empID;
            }
            if (sShowDropdownList == "F")
            {
                // Relies on ViewState: intCurIndex is stored by empddlDatabinding, btnHidden_Click
                // or btnEmploeeLoadData_Click, but intTotalcount only by empddlDatabinding.
                intCurIndex = (int)ViewState["intCurIndex"];
                intTotalcount = (int)ViewState["intTotalcount"];

                dtTemp = (DataTable)ViewState["dtTemp"];

                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        intCurIndex = 0;
                        break;
                    case "prev":
                        if (intTotalcount <= 0) break;
                        intCurIndex--;
                        break;
                    case "next":
                        if (intCurIndex >= (intTotalcount - 1)) break;
                        intCurIndex++;
                        break;
                    case "last":
                        intCurIndex = (intTotalcount - 1);
                        break;
                }

                ViewState["intCurIndex"] = intCurIndex;

                empID = dtTemp.Rows[intCurIndex]["EMP_NO"].ToString().Trim();
                txtEmployeeIDSearch.Text = empID;

                empName = dtTemp.Rows[intCurIndex]["EMP_NAME"].ToString().Trim();

                if (!String.IsNullOrEmpty(empName))
                {
                    txtEmployeeSearchName.Text = empName;
                }
            }

            // getEmpPayGroup selects the profile pay group before the pattern is read using that
            // selection.
            getEmpPayGroup(empID);
            sPaygroup = ddlEmpPayGroup.SelectedValue.Trim();
            bindEmployeeWeeklySetting(empID, sPaygroup, year);
            getPayGroupMasterByPayGroup();
            bindDayEmpCalendar(FromDate, ToDate, empID);
            ddlPeriodDataBind();

            MoveButtonDisable();
            CloseDB();

            Session["empIDSelected"] = empID;
        }

        /// <summary>
        /// Refreshes the selector colours, then sets the four navigation buttons. While btnEdit is
        /// in edit mode all four are disabled. Otherwise First and Previous are disabled at index
        /// 0, and Next and Last at the final index, each with its Bw style; with one employee all
        /// four are disabled. In search-box mode with no stored index the buttons are left
        /// unchanged.
        /// </summary>
        private void MoveButtonDisable()
        {
            OpenDB();
            if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, this.ddlEmployeeID, this.ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
            }
            CloseDB();

            if (sShowDropdownList == "F")
            {
                if (ViewState["intCurIndex"] == null)
                {
                    return;
                }
                else
                {
                    intCurIndex = (int)ViewState["intCurIndex"];
                    intTotalcount = (int)ViewState["intTotalcount"];
                }
            }
            else
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;
            }

            if (btnEdit.CommandArgument == "Edit")
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
                return;
            }

            if (intCurIndex == 0)
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirst.Enabled = true;
                btnFirst.CssClass = "moveFirst";
                btnPrevious.Enabled = true;
                btnPrevious.CssClass = "movePrevious";
            }

            if (intCurIndex == intTotalcount - 1)
            {
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnLast.Enabled = true;
                btnLast.CssClass = "moveLast";
                btnNext.Enabled = true;
                btnNext.CssClass = "moveNext";
            }
        }

        /// <summary>
        /// Loads the employee typed in the search box, or the one saved in ViewState["vsEmpNo"]
        /// when the box is empty. The ID must exist in the cached table, which supplies the name
        /// and paging index. The employee is loaded as on the first page load, the dirty flag is
        /// cleared and the ID is remembered in Session. The search boxes end up showing the ID and
        /// name used.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            empID = txtEmployeeIDSearch.Text;

            if (String.IsNullOrEmpty(empID) && (ViewState["vsEmpNo"] != null))
            {
                empID = (string)ViewState["vsEmpNo"];
            }

            if (!String.IsNullOrEmpty(empID))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                dv.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (dv == null || dv.Count == 0)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, empID + " id not found. Please type correct ID");
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                empName = dv[0]["EMP_NAME"].ToString().Trim();
                intCurIndex = dv[0]["SRNO"].ToInt();
                ViewState["intCurIndex"] = intCurIndex;

                OpenDB();

                getPayGroup(empID);
                sPaygroup = ddlEmpPayGroup.SelectedValue.Trim();
                bindEmployeeWeeklySetting(empID, sPaygroup, year);
                getPayGroupMasterByPayGroup();
                bindDayEmpCalendar(FromDate, ToDate, empID);

                getEmpPayGroup(empID);
                ddlPeriodDataBind();
                SetDirtyOff();
                MoveButtonDisable();

                CloseDB();

                Session["empIDSelected"] = empID;
            }

            if (!String.IsNullOrEmpty(empID))
            {
                txtEmployeeIDSearch.Text = empID;
            }
            if (!String.IsNullOrEmpty(empName))
            {
                txtEmployeeSearchName.Text = empName;
            }

        }
        #endregion
    }
}
