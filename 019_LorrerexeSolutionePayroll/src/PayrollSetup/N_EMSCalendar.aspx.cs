/*
 * Shows and edits the calendar settings for one employee: their pay group, a repeating weekly
 * pattern of day codes, and a day-by-day calendar for the pay group's date range. On each request
 * Page_PreRender calls LoadData unless a handler has set IsPageRefresh. LoadData pulls data from
 * the pay group and employee services and binds it into grids of drop-downs. Saving goes through
 * the master page's save event, which checks hidden flags and runs one of three change routines.
 * Each routine re-reads the selected employee and compares it with hfEmpID first. Hidden fields
 * and the ViewState entry "vsOldCld" carry the previous pay group and the loaded calendar across
 * postbacks.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.PayGroupService;
using Lorrerex.PayrollCore.Lib;
using Calendar = Lorrerex.eSolution.ePayroll.BO.Calendar;
namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_EMSCalendar : EPayrollBasePage
    {
        private System.Data.DataTable dtUserAccess;
        /// <summary>
        /// Selected employee number, taken from the master's text box when ShowDropdownList is "F"
        /// and from its drop-down otherwise. Each entry point reloads it before use, and
        /// BindCalendar reads this field.
        /// </summary>
        private string empID;
        AccessToken accesstoken;

        private string empName = "";
        /// <summary>
        /// False on every new request. Handlers that have already rebound what they need set it to
        /// true, so Page_PreRender skips LoadData and does not overwrite their work.
        /// </summary>
        private bool IsPageRefresh = false;
        #region Page Event
        private Button btnNew;
        private Button btnDelete;

        /// <summary>
        /// Returns false after a warning when the session marks a restricted user and the selected
        /// employee is that user's own profile number. Master_Save_Click calls it first and stops
        /// when it returns false, so no change routine runs.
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
                // Both the profile number and the selected ID are trimmed and upper-cased, so the
                // match ignores case.
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    // Clearing the flag makes Page_PreRender run LoadData, which rebinds the grids
                    // from stored data and replaces the edits still on screen.
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                    return false;
                }
            }
            return true;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Same node ID that the access-rights filter below uses to decide whether the reset
            // button is shown.
            Master.PageAccess = "200016";
            HtmlAnchor a = (HtmlAnchor)Master.FindControl("linkcalendar");
            a.Attributes.Add("class", "nav-link active");
       
                

            // The token is not kept between requests, so it is fetched here before any service
            // call in this request.
            accesstoken = GetAccessToken();

            btnNew = (Button)Master.FindControl("btnNew");
            btnNew.Enabled = false;
            btnDelete = (Button)Master.FindControl("btnDelete");
            btnDelete.Enabled = false;
            // Read-only in the browser, so the user cannot type into the date boxes. Their text
            // still posts back and is parsed by BindCalendar and PeriodDropdownDataBind.
            dtpEmpCalendarFromDate.Attributes.Add("readonly", "readonly");
            dtpEmpCalendarToDate.Attributes.Add("readonly", "readonly");
            // Response.Redirect with a single argument ends the response, so nothing below runs
            // once either session token is gone.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }


            if (!Page.IsPostBack)
            {
                // The filter expects at least one access row for the node; indexing [0] on an
                // empty view throws. The reset button is visible only when ALLOW_EDIT is "T".
                System.Data.DataTable dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvFilterAccessRights = new DataView(dtUserAccess);
                dvFilterAccessRights.RowFilter = "NODE_ID = '200016'";
                if (dvFilterAccessRights[0]["ALLOW_EDIT"].ToString() == "T")
                    btnResetDefault.Visible = true;
                else
                    btnResetDefault.Visible = false;

                // Empty on first load, so LoadData takes the pay group from the master's label and
                // not from an earlier change.
                hfChangePayGroup.Value = "";
            }
            if (!Page.IsPostBack)
            {
                this.CheckForDataChanges = true;
                this.BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };

            }


            // Attaches a 685-pixel employee search dialog to the master's search button, loading
            // EmployeeSearch.aspx into the IFrameEmpSearch frame.
            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");

            LoadValidationDialog(350, false);
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Page method callable from script. It returns one line per cached employee in the form
        /// EMP_NO - EMP_NAME - SRNO; for example E01, X and 3 give "E01 - X - 3". When the session
        /// list is absent it falls back to N_EMS.GetEmployeeForAutoComplete.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string EmpID = string.Empty;
            string allEmpID = string.Empty;
            // Every line ends with Environment.NewLine, the last one included. An empty cached
            // list returns "" and does not fall back.
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                var empdata = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
                for (int i = 0; i < empdata.Count; i++)
                {
                    EmpID = ConvertUtil.ConvertObjToStr(empdata[i].EMP_NO + " - " + empdata[i].EMP_NAME + " - " + empdata[i].SRNO.ToString());
                    allEmpID = allEmpID + EmpID + Environment.NewLine;
                }
                return allEmpID;
            }
            else
                return N_EMS.GetEmployeeForAutoComplete();
        }

        /// <summary>
        /// Runs after the postback event handlers, so a handler that set IsPageRefresh keeps its
        /// own binding. SetDirtyOff runs either way, so freshly bound values are not reported as
        /// unsaved changes.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!this.IsPageRefresh)
            {
                this.LoadData();
            }
            SetDirtyOff();
        }

        /// <summary>
        /// Fills the page in order: pay group list, chosen pay group, weekly pattern, pay group
        /// master settings, day calendar, then period list. The date boxes filled from the master
        /// settings are parsed by BindCalendar and PeriodDropdownDataBind, so those two calls must
        /// come last.
        /// </summary>
        protected void LoadData()
        {
            // Column 0 holds the week label. All ten day columns start hidden, and
            // BindWeeklyDropDown shows only as many as the pattern uses.
            for (int i = 1; i <= 10; i++)//Day length
            {
                gvEmpWeekSetting.Columns[i].Visible = false;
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
            hfEmpID.Value = empID;
            // Background colouring is skipped when no employee is selected.
            if (empID != string.Empty)
            {
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }

            EPayrollSession.SelectedEmpNo = empID;
            EPayrollSession.SelectedEmpName = empName;
            DataTable dt = new DataTable();
            Period period = new Period();
            Employee emp = new Employee();
            PayGroup pay = new PayGroup(emp);
            List<PayGroup> lstWeeklySetting = new List<PayGroup>();
            PayGroupBALClient _PayGroupBALClient = new PayGroupBALClient();
            period.Year = LoginSession.Year;
            pay.Employee.No = empID;
            pay.Period.Year = LoginSession.Year;
            lstWeeklySetting = _PayGroupBALClient.LoadPayGroupByYear(period, accesstoken);
            dt = lstWeeklySetting.ToTable<PayGroup>();
            if (dt.Rows.Count > 0)
            {
                // Computed display column. CODEDESC "Monthly" with CODE "M1" gives "Monthly [M1]".
                // Binding a DataTable uses its DefaultView, so the list appears sorted by the
                // column at index 1.
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                dc.Expression = dt.Columns["CODEDESC"].ColumnName + "+' ['+" + dt.Columns["CODE"].ColumnName + " + ']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
            }
            this.ddlEmpPayGroup.DataSource = dt;
            this.ddlEmpPayGroup.DataBind();
            // hfChangePayGroup is set by ChangePayGroupSetting and Master_Cancel_Click, so the
            // group they chose is shown in place of the master's label. It is cleared here so it
            // is used once only.
            if (hfChangePayGroup.Value != "")
            {
                pay.Code = hfChangePayGroup.Value;
                hfOldPayGroup.Value = pay.Code;
                hfChangePayGroup.Value = "";
            }
            else
            {
                pay.Code = Master.lblPayGroup_Master.Text;
            }

            // The code must be one of the values just bound; ASP.NET throws when a SelectedValue
            // set after DataBind is not in the list.
            ddlEmpPayGroup.SelectedValue = pay.Code;
            //Load Weekly Setting
            lstWeeklySetting = new List<PayGroup>();
            // With no weekly rows the grid is not rebound, and all ten day columns stay hidden
            // from the loop above.
            lstWeeklySetting = _PayGroupBALClient.LoadWeeklySettingByEmpNo(pay, accesstoken);
            dt = new DataTable();
            dt = lstWeeklySetting.ToTable<PayGroup>();
            if (dt != null && dt.Rows.Count > 0)
            {
                gvEmpWeekSetting.DataSource = dt;
                gvEmpWeekSetting.DataBind();
                BindWeeklyDropDown(lstWeeklySetting);
            }




            // Reads the selection back before loading the master settings by ref, so they match
            // the group actually shown.
            pay.Code = ddlEmpPayGroup.SelectedValue;
            pay.Period.Year = LoginSession.Year;
            _PayGroupBALClient.LoadPayGroupMasterByPayGroupAndYear(ref pay, accesstoken);
            // When the service leaves pay null, the formula, hour and date boxes keep their posted
            // text, and the calendar below uses those dates.
            if (pay != null)
            {
                txtDailyRateFormula.Text = pay.DailyRateFormula;
                txtnplDailyFormula.Text = pay.NplFormula;
                txtHourWorkPerYear.Text = pay.HourWorkPerYear.ToString();
                txtDayWorkPerWeek.Text = pay.DayWorkPerWeek.ToString();
                dtpEmpCalendarFromDate.Text = pay.StartDate.ToShortDateString();
                dtpEmpCalendarToDate.Text = pay.EndDate.ToShortDateString();
            }


            BindCalendar(empID);
            PeriodDropdownDataBind(empID, LoginSession.Period);
            // Baseline pay group. ChangePayGroupSetting sends it as the old group, and
            // Master_Cancel_Click restores it.
            hfOldPayGroup.Value = ddlEmpPayGroup.SelectedValue;
        }

        /// <summary>
        /// The grid must already be bound from the same list, so grid row i matches obj[i].
        /// TotalDay of the first entry sets how many day columns show; 7 shows columns 1 to 7 and
        /// sets weekday headers.
        /// </summary>
        protected void BindWeeklyDropDown(List<PayGroup> obj)
        {
            int intWeekViewColumn = 0;
            intWeekViewColumn = obj[0].TotalDay;
            for (int i = 0; i < intWeekViewColumn; i++)
            {
                gvEmpWeekSetting.Columns[i + 1].Visible = true;
            }
            for (int i = 0; i < obj.Count; i++)
            {
                Literal liWeek = (Literal)gvEmpWeekSetting.Rows[i].Cells[0].FindControl("liWeek");
                DropDownList ddlDayOne = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[1].FindControl("ddlDay1");
                DropDownList ddlDayTwo = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[2].FindControl("ddlDay2");
                DropDownList ddlDayThree = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[3].FindControl("ddlDay3");
                DropDownList ddlDayFour = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[4].FindControl("ddlDay4");
                DropDownList ddlDayFive = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[5].FindControl("ddlDay5");
                DropDownList ddlDaySix = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[6].FindControl("ddlDay6");
                DropDownList ddlDaySeven = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[7].FindControl("ddlDay7");
                DropDownList ddlDayEight = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[8].FindControl("ddlDay8");
                DropDownList ddlDayNine = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[9].FindControl("ddlDay9");
                DropDownList ddlDayTen = (DropDownList)gvEmpWeekSetting.Rows[i].Cells[10].FindControl("ddlDay10");
                // Overwritten by the second loop below, which numbers the rows by position.
                liWeek.Text = obj[i].Weeknumber.ToString();
                ddlDayOne.SelectedValue = obj[i].Day1.ToString().Trim();
                ddlDayTwo.SelectedValue = obj[i].Day2.ToString().Trim();
                ddlDayThree.SelectedValue = obj[i].Day3.ToString().Trim();
                ddlDayFour.SelectedValue = obj[i].Day4.ToString().Trim();
                ddlDayFive.SelectedValue = obj[i].Day5.ToString().Trim();
                ddlDaySix.SelectedValue = obj[i].Day6.ToString().Trim();
                ddlDaySeven.SelectedValue = obj[i].Day7.ToString().Trim();
                ddlDayEight.SelectedValue = obj[i].Day8.ToString().Trim();
                ddlDayNine.SelectedValue = obj[i].Day9.ToString().Trim();
                ddlDayTen.SelectedValue = obj[i].Day10.ToString().Trim();
                // Runs over every day column, hidden ones included. SetDdlCSS hides any drop-down
                // whose value is not a recognised code.
                for (int j = 1; j < gvEmpWeekSetting.Columns.Count; j++)
                {
                    SetDdlCSS((DropDownList)gvEmpWeekSetting.Rows[i].Cells[1].FindControl("ddlDay" + j.ToString()));
                }
            }
            // Labels are 1-based by row position: row 0 reads "Week 1".
            for (int i = 0; i < gvEmpWeekSetting.Rows.Count; i++)
            {
                Literal liWeek = (Literal)gvEmpWeekSetting.Rows[i].Cells[0].FindControl("liWeek");
                int j = i + 1;
                liWeek.Text = "<B>Week " + j.ToString() + "</B>";
            }

            // Header names MON to SUN are set only for a seven-day pattern; other lengths keep the
            // header templates as they are.
            if (intWeekViewColumn == 7)
                SetWeekDay();
        }

        /// <summary>
        /// Load All Calendar
        /// </summary>

        private void BindCalendar(string EmpID)
        {
            // Reads the stored day codes between the From and To dates and pivots them into one
            // grid row per month, with day columns 1 to 31.
            EmployeeBALClient _EmployeeBALClient = new EmployeeBALClient();
            Employee emp = new Employee();
            List<Calendar> _lstCal = new List<Calendar>();
            int month, day_until, year, day_since;
            Library lib = new Library();
            DataTable dt = new DataTable();
            // Both date boxes must hold parseable dates; Convert.ToDateTime throws FormatException
            // on empty text.
            emp.PayGroup.StartDate = Convert.ToDateTime(this.dtpEmpCalendarFromDate.Text);
            emp.PayGroup.EndDate = Convert.ToDateTime(this.dtpEmpCalendarToDate.Text);
            emp.No = empID;
            int year_login = Convert.ToInt16(LoginSession.Year);
            // The flag stays in a hidden field so Master_Save_Click can skip the weekly save for
            // pay groups that follow the working calendar table. The weekly grid is hidden for
            // them.
            if (_EmployeeBALClient.IsWorkingCalendar(ddlEmpPayGroup.SelectedValue, emp.PayGroup.StartDate, emp.PayGroup.EndDate, accesstoken))
                hfIsWorkingCalendar.Value = "T";
            else
                hfIsWorkingCalendar.Value = "";
            if (hfIsWorkingCalendar.Value == "T")
            {
                gvEmpWeekSetting.Visible = false;
                lblWorkingCldMessage.Text = "This pay group follows the working calendar table.";
            }
            else
            {
                gvEmpWeekSetting.Visible = true;
                lblWorkingCldMessage.Text = "";
            }

            _lstCal = _EmployeeBALClient.LoadEmployeeCalendar(emp, accesstoken);

            dt = _lstCal.ToTable<Calendar>();
            // Snapshot of the calendar as loaded. ChangeCalendarSetting compares against it so
            // that only changed days are sent.
            this.ViewState["vsOldCld"] = dt;
            if (dt.Rows.Count > 0)
            {
                // MONTH plus columns "1" to "31", so column index j is day j of the month.
                DataTable monthly = new DataTable();
                monthly.Columns.Add("MONTH", System.Type.GetType("System.String"));
                for (int i = 1; i <= 31; i++)
                {
                    monthly.Columns.Add(i.ToString(), System.Type.GetType("System.String"));
                }
                DataRow newDr, dr;
                int k = 0;
                // month is the running month and day_since the running year; day_until holds the
                // end month and year the end year.
                month = emp.PayGroup.StartDate.Month;
                day_until = (int)emp.PayGroup.EndDate.Month;
                year = emp.PayGroup.EndDate.Year;
                day_since = emp.PayGroup.StartDate.Year;

                try
                {
                    // Compares yyyymm numbers. For a 2023-11 to 2024-02 range it produces 202311
                    // and 202312, wraps to 202401 and 202402, and stops at 202403. That is four
                    // rows.
                    for (int i = month; Convert.ToInt32(day_since.ToString() + i.ToString().PadLeft(2, '0')) <= Convert.ToInt32(year.ToString() + day_until.ToString().PadLeft(2, '0')); i++)
                    {
                        newDr = monthly.NewRow();
                        // Label such as "Nov 2023". ChangeCalendarSetting parses the first three
                        // characters back into a month, so the abbreviation must stay first.
                        newDr["MONTH"] = DateTime.Parse("1/" + i.ToString().PadLeft(2, '0') + "/" + year_login.ToString()).ToString("MMM") + " " + day_since.ToString();
                        int n = 0;
                        // The first and last month are clipped to the range. A start of 15 Nov
                        // gives days 15 to 30, and earlier cells stay DBNull, which later reads as
                        // "".
                        if (i == emp.PayGroup.EndDate.Month && day_since == emp.PayGroup.EndDate.Year)
                            n = emp.PayGroup.EndDate.Day;
                        else
                            n = lib.DaysInMonth(i, day_since);
                        int b;
                        if (i == emp.PayGroup.StartDate.Month && day_since == emp.PayGroup.StartDate.Year)
                            b = emp.PayGroup.StartDate.Day;
                        else
                            b = 1;
                        // Days are filled from consecutive rows of dt using counter k. This
                        // assumes one row per day in date order; the third column of each row
                        // gives the code.
                        for (int j = b; j <= n; j++)
                        {
                            if (j <= n)
                            {
                                // When dt has fewer rows than days, the remaining cells stay empty
                                // instead of throwing.
                                if (k < dt.Rows.Count)
                                {
                                    dr = dt.Rows[k];
                                    newDr[j] = dr[2];
                                }
                                k++;
                            }
                            else
                            {
                                newDr[j] = "";

                            }
                        }
                        monthly.Rows.Add(newDr);

                        // After December, i becomes 0 so the loop's i++ yields January, and the
                        // running year advances.
                        if (i == 12)
                        {
                            i = 0;
                            day_since++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
                // Expects one row per day, counting both ends. For 1 Jan to 31 Dec 2024 that is
                // 366 rows. A mismatch warns, but the grid is still bound.
                if (dt.Rows.Count != ((emp.PayGroup.EndDate - emp.PayGroup.StartDate).TotalDays + 1))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Calendar is not generated as pay group Start date to End Date.");
                }
                gvEmpCalendarAll.DataSource = monthly;
                gvEmpCalendarAll.DataBind();
                // Selects each day drop-down from its cell text and sets the month label.
                // SetDdlCSS then hides the empty days outside the range or month.
                for (int i = 0; i < monthly.Rows.Count; i++)
                {
                    DropDownList[] ddlDay = new DropDownList[32];
                    for (int j = 1; j <= 31; j++)
                    {
                        Literal liMonth = (Literal)gvEmpCalendarAll.Rows[i].Cells[0].FindControl("liMonth");
                        ddlDay[j] = (DropDownList)gvEmpCalendarAll.Rows[i].Cells[j].FindControl("ddl" + j.ToString());
                        ddlDay[j].SelectedValue = monthly.Rows[i][j].ToString();
                        liMonth.Text = monthly.Rows[i]["MONTH"].ToString();
                    }
                    for (int j = 1; j < gvEmpCalendarAll.Columns.Count; j++)
                    {
                        SetDdlCSS((DropDownList)gvEmpCalendarAll.Rows[i].Cells[1].FindControl("ddl" + j.ToString()));
                    }
                }
            }
            else
            {
                // With no stored days the grid is emptied, so no old months remain on screen.
                gvEmpCalendarAll.DataSource = null;
                gvEmpCalendarAll.DataBind();
            }
            // Records the dates the calendar was bound with.
            hfOldStartDate.Value = this.dtpEmpCalendarFromDate.Text;
            hfOldEndDate.Value = this.dtpEmpCalendarToDate.Text;
        }


        /// <summary>
        /// Fills the period list for the months between the From and To dates and selects sPeriod
        /// when it is listed. Period values are read as yyyymm: "202403" gives year "2024" and
        /// month "03". The working-day total is fetched for that period.
        /// </summary>
        private void PeriodDropdownDataBind(string empID, string sPeriod)
        {
            PayGroupBALClient bl = new PayGroupBALClient();
            Employee emp = new Employee();
            PayGroup pay = new PayGroup(emp);
            pay.Employee.No = empID;
            // Skipped when the To date is empty; the From date must parse when the To date is
            // present.
            if (this.dtpEmpCalendarToDate.Text != String.Empty)
            {
                int dateYearS = Convert.ToDateTime(this.dtpEmpCalendarFromDate.Text).Year;
                int dateMonthS = Convert.ToDateTime(this.dtpEmpCalendarFromDate.Text).Month;
                int dateYearE = Convert.ToDateTime(this.dtpEmpCalendarToDate.Text).Year;
                int dateMonthE = Convert.ToDateTime(this.dtpEmpCalendarToDate.Text).Month;
                this.ddlPeriod.DataSource = lib.PeriodInAYearRange(dateYearS, dateMonthS, dateYearE, dateMonthE);
                this.ddlPeriod.DataBind();
                // A 13-item list loses its first item, leaving 12.
                if (ddlPeriod.Items.Count == 13)
                {
                    ddlPeriod.Items.RemoveAt(0);
                }
                if (this.ddlPeriod.Items.FindByValue(sPeriod) != null)
                {
                    this.ddlPeriod.SelectedValue = sPeriod;
                    pay.Period.Year = this.ddlPeriod.SelectedValue.Substring(0, 4);
                    pay.Period.Month = this.ddlPeriod.SelectedValue.Substring(4, 2);
                    pay.Code = ddlEmpPayGroup.SelectedValue;
                    pay.Period.sPeriod = sPeriod;
                    if (this.ddlPeriod.Items.Count > 0)
                    {
                        this.lblTotalWorkingDay.Text = bl.TotalWorkingDaysByEmpNoAndDate(pay, accesstoken).ToString();
                    }
                }
                else
                {
                    // A blank item is inserted and selected when the requested period is not in
                    // range. lblTotalWorkingDay then keeps its previous text.
                    this.ddlPeriod.Items.Insert(0, new ListItem("", ""));
                    this.ddlPeriod.SelectedValue = "";
                }
            }

        }



        #endregion

        #region Event

        /// <summary>
        /// LoadData runs here, and the flag stops Page_PreRender from running it a second time.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            this.IsPageRefresh = true;
            LoadData();
        }







        #endregion

        #region Function




        #endregion

        #region Master Event
        protected void Page_Init(object sender, EventArgs e)
        {
            // Wired in Page_Init so the handlers are attached before postback events are raised.
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
        }

        /// <summary>
        /// Sends the move from hfOldPayGroup to the selected pay group to the employee service. It
        /// returns false only when the selected employee no longer matches hfEmpID. Every other
        /// failure is rethrown with a prefix.
        /// </summary>
        protected bool ChangePayGroupSetting()
        {
            bool value = false;
            try
            {
                PayGroupBALClient _PayGroupBALClient = new PayGroupBALClient();
                EmployeeBALClient _EmployeeBALClient = new EmployeeBALClient();
                Employee emp = new Employee();
                PayGroup newPayGroup = new PayGroup(emp);
                PayGroup oldPayGroup = new PayGroup(emp);

                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                    empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }
                // hfEmpID holds the employee the grids were built for in LoadData. If the master's
                // selection has changed since, the posted values belong to someone else, so
                // nothing is saved.
                if (hfEmpID.Value.Trim() != empID.Trim())
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Something went wrong. Please refresh the page.");
                    return false;
                }
                oldPayGroup.Code = hfOldPayGroup.Value;
                oldPayGroup.Employee.No = empID;
                oldPayGroup.Period.IniYear = Convert.ToInt32(LoginSession.Year);
                newPayGroup.Code = ddlEmpPayGroup.SelectedValue;
                newPayGroup.Period.Year = LoginSession.Year;
                newPayGroup.Employee.No = empID;
                emp.PayGroup.Code = ddlEmpPayGroup.SelectedValue;
                emp.PayGroup.Period.Year = LoginSession.Year;
                emp.Period.Value = LoginSession.Period;
                emp.Cycle.Code = LoginSession.Cycle;
                emp.AuditCalendar = "CHANGE PAY GROUP";
                emp.NewValue = ddlEmpPayGroup.SelectedValue;
                emp.OldValue = hfOldPayGroup.Value;
                emp.No = empID;
                _EmployeeBALClient.ChangeEmployeePayGroup(emp, oldPayGroup, accesstoken);
                // Both hidden fields now hold the new code, so the next LoadData selects it even
                // though the master's label may still show the old one.
                hfChangePayGroup.Value = ddlEmpPayGroup.SelectedValue;
                hfOldPayGroup.Value = ddlEmpPayGroup.SelectedValue;
                EmployeeAutoComplete obj = new EmployeeAutoComplete();
                // Updates the master's cached search entry whose SRNO matches txtSrNo_Master. That
                // text must parse as an integer. With no match obj is null and the assignment
                // throws, which lands in the catch below.
                obj = Master.AutoCompleteObj.SingleOrDefault(x => x.SRNO == Convert.ToInt32(Master.txtSrNo_Master.Text));
                obj.PAY_GROUP = ddlEmpPayGroup.SelectedValue;
                value = true;

            }
            catch (Exception ex)
            {
                throw new Exception("Change PayGroup Faild. " + ex.Message);
            }

            return value;
        }
        /// <summary>
        /// Builds one PayGroup per grid row from its AutoID data key and all ten day drop-downs,
        /// hidden columns included. The whole list is sent in one call.
        /// </summary>
        protected bool ChangeWeeklySetting()
        {
            bool value = false;
            try
            {
                PayGroupBALClient _PayGroupBALClient = new PayGroupBALClient();
                EmployeeBALClient _EmployeeBALClient = new EmployeeBALClient();
                Employee emp = new Employee();
                PayGroup pay = new PayGroup(emp);
                List<PayGroup> lst = new List<PayGroup>();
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
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Something went wrong. Please refresh the page.");
                    return false;
                }
                for (int i = 0; i < gvEmpWeekSetting.Rows.Count; i++)
                {
                    pay = new PayGroup(emp);
                    // Relies on the grid's first data key being the weekly row's AutoID.
                    pay.AutoID = Convert.ToInt32(gvEmpWeekSetting.DataKeys[i].Values[0]);
                    pay.Day1 = ((DropDownList)gvEmpWeekSetting.Rows[i].Cells[1].FindControl("ddlDay1")).SelectedValue;
                    pay.Day2 = ((DropDownList)gvEmpWeekSetting.Rows[i].Cells[2].FindControl("ddlDay2")).SelectedValue;
                    pay.Day3 = ((DropDownList)gvEmpWeekSetting.Rows[i].Cells[3].FindControl("ddlDay3")).SelectedValue;
                    pay.Day4 = ((DropDownList)gvEmpWeekSetting.Rows[i].Cells[4].FindControl("ddlDay4")).SelectedValue;
                    pay.Day5 = ((DropDownList)gvEmpWeekSetting.Rows[i].Cells[5].FindControl("ddlDay5")).SelectedValue;
                    pay.Day6 = ((DropDownList)gvEmpWeekSetting.Rows[i].Cells[6].FindControl("ddlDay6")).SelectedValue;
                    pay.Day7 = ((DropDownList)gvEmpWeekSetting.Rows[i].Cells[7].FindControl("ddlDay7")).SelectedValue;
                    pay.Day8 = ((DropDownList)gvEmpWeekSetting.Rows[i].Cells[8].FindControl("ddlDay8")).SelectedValue;
                    pay.Day9 = ((DropDownList)gvEmpWeekSetting.Rows[i].Cells[9].FindControl("ddlDay9")).SelectedValue;
                    pay.Day10 = ((DropDownList)gvEmpWeekSetting.Rows[i].Cells[10].FindControl("ddlDay10")).SelectedValue;
                    lst.Add(pay);
                }
                emp.Period.Value = LoginSession.Period;
                emp.Cycle.Code = LoginSession.Cycle;
                emp.AuditCalendar = "CHANGE WEEKLY SETTING";
                emp.PayGroup.Code = ddlEmpPayGroup.SelectedValue;
                emp.PayGroup.Period.Year = LoginSession.Year;
                emp.No = empID;
                _EmployeeBALClient.ChangeWeeklySetting(emp, lst, accesstoken);
                value = true;

            }
            catch (Exception ex)
            {
                throw new Exception("Change PayGroup Faild. " + ex.Message);
            }
            return value;
        }

        /// <summary>
        /// Walks the month rows of the calendar grid and collects each day whose selected code
        /// differs from the ViewState snapshot. Days with no snapshot row are not sent. Afterwards
        /// the calendar is rebound from stored data.
        /// </summary>
        protected bool ChangeCalendarSetting()
        {
            bool value = false;
            List<Calendar> lst = new List<Calendar>();
            EmployeeBALClient _EmployeeBALClient;
            Employee emp;
            int year, month;
            System.Data.DataTable dt;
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
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Something went wrong. Please refresh the page.");
                    return false;
                }
                _EmployeeBALClient = new EmployeeBALClient();
                emp = new Employee();
                emp.Period.Value = LoginSession.Period;
                emp.Cycle.Code = LoginSession.Cycle;
                emp.AuditCalendar = "CHANGE CALENDAR SETTING";
                Calendar calobj = new Calendar(emp);
                Library lib = new Library();
                year = Convert.ToDateTime(this.dtpEmpCalendarFromDate.Text).Year;
                month = 0;
                emp.PayGroup.StartDate = Convert.ToDateTime(this.dtpEmpCalendarFromDate.Text);
                emp.PayGroup.EndDate = Convert.ToDateTime(this.dtpEmpCalendarToDate.Text);
                dt = new DataTable();
                if (this.ViewState["vsOldCld"] != null)
                {
                    dt = (DataTable)this.ViewState["vsOldCld"];
                }
                for (int i = 1; i <= gvEmpCalendarAll.Rows.Count; i++)
                {
                    // Rebuilds the month from the row label: year 2023 and label "Nov 2023" give
                    // "2023-Nov-01", which is month 11.
                    month = Convert.ToDateTime(year + "-" + ((Literal)gvEmpCalendarAll.Rows[i - 1].FindControl("liMonth")).Text.Substring(0, 3) + "-01").Month;
                    // j is the number of days in the month, for example 29 for February 2024, and
                    // k runs from 1 to j.
                    for (int j = lib.DaysInMonth(month, year), k = 1; k <= j; k++)
                    {
                        calobj = new Calendar(emp);
                        DropDownList ddl = (DropDownList)gvEmpCalendarAll.Rows[i - 1].Cells[k - 1].FindControl("ddl" + k.ToString());
                        DateTime dtCaldate = new DateTime(year, month, k);
                        calobj.Date = dtCaldate;
                        calobj.WorkCode = ddl.SelectedValue;
                        calobj.Employee.No = empID;
                        var dr = dt.AsEnumerable().FirstOrDefault(m => Convert.ToDateTime(m["DATE"]) == calobj.Date);
                        if (dr != null)
                        {
                            // The stored code is trimmed before comparison, so trailing spaces
                            // from storage do not count as a change.
                            if (dr["WORKCODE"].ToString().Trim() != calobj.WorkCode)
                            {
                                lst.Add(calobj);
                            }
                        }
                    }
                    // A December row moves the running year on, so the next row, January, builds
                    // dates in the following year.
                    if (month == 12)
                    {
                        year++;
                    }
                }
                // The service is called only when at least one day changed; with no changes the
                // method still returns true.
                if (lst.Count > 0)
                    _EmployeeBALClient.ChangeCalendarSetting(lst, accesstoken);
                value = true;
            }
            catch (Exception ex)
            {
                value = false;
                throw new Exception("Calendar Generate Error " + ex.Message);
            }
            BindCalendar(empID);
            // Master_Save_Click clears this flag after the call returns, so Page_PreRender still
            // runs LoadData after a calendar save.
            this.IsPageRefresh = true;
            return value;
        }

        /// <summary>
        /// Writes MON to SUN into header columns 1 to 7 and blanks columns 8 to 10. With no grid
        /// rows the loop body never runs and the headers are left as they are.
        /// </summary>
        private void SetWeekDay()
        {
            for (int i = 0; i < gvEmpWeekSetting.Rows.Count; i++)
            {
                Literal liDay1 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[1].FindControl("liDay1");
                Literal liDay2 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[2].FindControl("liDay2");
                Literal liDay3 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[3].FindControl("liDay3");
                Literal liDay4 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[4].FindControl("liDay4");
                Literal liDay5 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[5].FindControl("liDay5");
                Literal liDay6 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[6].FindControl("liDay6");
                Literal liDay7 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[7].FindControl("liDay7");
                Literal liDay8 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[8].FindControl("liDay8");
                Literal liDay9 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[9].FindControl("liDay9");
                Literal liDay10 = (Literal)gvEmpWeekSetting.HeaderRow.Cells[10].FindControl("liDay10");
                liDay1.Text = "MON";
                liDay2.Text = "TUE";
                liDay3.Text = "WED";
                liDay4.Text = "THU";
                liDay5.Text = "FRI";
                liDay6.Text = "SAT";
                liDay7.Text = "SUN";
                liDay8.Text = "";
                liDay9.Text = "";
                liDay10.Text = "";
            }
        }
        /// <summary>
        /// Maps day codes to CSS classes: F to ddlFull, H to ddlHalf, O to ddlOff and Q to ddlQ.
        /// Any other value, "" included, hides the drop-down, which is how days outside the range
        /// and unused columns disappear.
        /// </summary>
        protected void SetDdlCSS(DropDownList ddl)
        {
            if (ddl.SelectedValue == "F")
            {
                ddl.CssClass = "ddlFull";
            }
            else if (ddl.SelectedValue == "H")
            {
                ddl.CssClass = "ddlHalf";
            }
            else if (ddl.SelectedValue == "O")
            {
                ddl.CssClass = "ddlOff";
            }
            else if (ddl.SelectedValue == "Q")
            {
                ddl.CssClass = "ddlQ";
            }
            else
                ddl.Visible = false;
        }


        /// <summary>
        /// Shared instance that PeriodDropdownDataBind uses to build the period list.
        /// </summary>
        private Library lib = new Library();

        /// <summary>
        /// The hidden flags are tested in order: pay group, weekly, calendar, global. The first one
        /// equal to "T" decides the action, and both the pay group and global flags run
        /// ChangePayGroupSetting. Exceptions from the routines propagate with their message only.
        /// </summary>
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
                return;

            bool value = false;
            try
            {
                if (this.is_change_pg.Value == "T")
                {
                    value = ChangePayGroupSetting();
                    if (value)
                    {
                        this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Calendar setting changed successful.");
                    }
                }
                else if (this.is_change_weekly.Value == "T")
                {
                    // Pay groups that follow the working calendar table have no editable weekly
                    // grid, so the weekly save is skipped for them.
                    if (this.hfIsWorkingCalendar.Value != "T")
                    {
                        value = ChangeWeeklySetting();
                        if (value)
                        {
                            this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Calendar setting changed successful.");
                        }
                    }
                    // Cleared so the LoadData run from Page_PreRender takes the pay group from the
                    // master's label.
                    hfChangePayGroup.Value = "";
                }
                else if (this.is_change_calendar.Value == "T")
                {
                    value = ChangeCalendarSetting();
                    if (value)
                    {
                        this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Calendar setting changed successful.");
                    }
                    this.IsPageRefresh = false;
                }
                else if (this.is_change_global.Value == "T")
                {
                    value = ChangePayGroupSetting();
                    if (value)
                    {
                        this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Calendar setting changed successful.");
                    }
                }
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        protected void Master_Cancel_Click(object sender, EventArgs e)
        {

            // Restores the previous selection and sets hfChangePayGroup, so the LoadData run from
            // Page_PreRender selects the old group again.
            this.ddlEmpPayGroup.SelectedValue = this.hfOldPayGroup.Value;
            hfChangePayGroup.Value = hfOldPayGroup.Value;
        }

        /// <summary>
        /// Only the period list and the working-day total are refreshed. The flag keeps
        /// Page_PreRender from rebinding the grids over the user's unsaved edits.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.IsPageRefresh = true;
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {

                empID = Master.ddlEmp_Master.SelectedValue;
            }
            PeriodDropdownDataBind(empID, ddlPeriod.SelectedValue);
        }
        #endregion

        #region Property
        /// <summary>
        /// Typed access to the master page. The cast throws if the page runs under a master that is
        /// not N_EMS.
        /// </summary>
        public N_EMS Master
        {
            get { return (N_EMS)base.Master; }
        }



        #endregion

        #region HTML Property

        /// <summary>
        /// RegisterStartupScript function to set is dirty=false to prevent save event warning message.
        /// </summary>
        public void SetDirtyOff()
        {
            // Registered under the key "setdirtyoff", so calling it twice in one request adds the
            // script once. The script does nothing when the BP_bIsDirty element is absent.
            string script = "";
            script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script += "if (dty != null) { dty.value='false';isClean=false; }\r\n";

            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", script, true);
        }

        #endregion

    }
}
