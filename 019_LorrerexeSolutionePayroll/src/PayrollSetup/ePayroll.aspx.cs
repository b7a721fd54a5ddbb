/*
 * Shows and edits one employee's payroll settings: pay group, mid-month pay, bonus factor, rate
 * formulas, pay type, batch group, payslip messages, fund and semi-month flags, and worker type.
 * It also shows salary figures and the daily and hourly rates derived from them. Employees are
 * chosen from two linked dropdowns or, when the profile's ShowDropdownList flag is "F", from
 * search text boxes backed by a DataTable kept in ViewState. Session carries the chosen id between
 * requests. Each way of choosing an employee opens the connection and runs getEmpPayGroup,
 * WeeklyPayTypeBinding and PayrollDataBind in that order, then closes it. PayrollDataBind fills
 * the form, computes rates through GetDataForRate and applies wage masking last. Saving writes
 * audit entries, updates the employee profile and binds the form again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Engine.Leave;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Extensions = Lorrerex.eSolution.Class.Extensions;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    /// <summary>
    /// Code SETUP : ePayroll.
    /// </summary>
    public partial class ePayroll : EPayrollBasePage
    {
        /// <summary>
        /// Pay group of the current employee, taken from Session on first load or from
        /// getEmpPayGroup; GetPayGroupData reads it to load the pay-group master row.
        /// </summary>
        private string sPaygroup = string.Empty;
        /// <summary>
        /// Read from the profile in PayrollDataBind and saved in ViewState under "iscp22aOld", so
        /// GetWKDayValue can use it on later postbacks after this field has been reset.
        /// </summary>
        protected string sIs_CP22A_Old = string.Empty;

        /// <summary>
        /// "F" switches the page to text-box search with its own paging over a cached table; any
        /// other value uses the employee ID and name dropdowns.
        /// </summary>
        private string sShowDropdownList = "";
        string sCountry = string.Empty;
        private int year;
        private string sYear;
        private string empID;
        private string empName;
        /// <summary>
        /// XQuery comes from the ePayroll token and UQuery from EMSGlobal; both go into the
        /// employee list queries and are also copied to hidden fields for the client-side search.
        /// </summary>
        private string XQuery;
        private string UQuery;
        /// <summary>
        /// Extra filter text that IsHideWage appends to an EMPLOYEE query when the wage-hiding mode
        /// is "Q".
        /// </summary>
        private string WQuery;
        private string sHideWage;
        private string userID;
        private string epayrollUserID;
        private string sCycle;
        private string sPeriod;

        /// <summary>
        /// Audit writer built on the current connection and transaction; Page_Load creates one for
        /// a VIEW entry and AuditUpdateEpayRoll for field changes.
        /// </summary>
        Lorrerex.PayrollCore.BusinessLogic.AUDIT auditmain;
        EmployeeAdapter adtEmp = new EmployeeAdapter();
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        PAYROLL_MAIN adtPMain = new PAYROLL_MAIN();
        /// <summary>
        /// First and last day of the login year, set in Page_Load; they limit which employees are
        /// listed and are sent to the client as MM-dd-yyyy strings.
        /// </summary>
        DateTime FromDate, ToDate;

        #region Page Variable
        /// <summary>
        /// basicsalary, newsalary and increment come from the chosen career row; the two rates are
        /// computed from them and the pay-group figures below.
        /// </summary>
        protected Double basicsalary, newsalary, increment, dDailyRate, dHourlyRate;
        /// <summary>
        /// Inputs to the rate formulas, filled by GetPayGroupData, GetPayGroupTransaction,
        /// LastMonthDayPGRP_TRX and GetWKDayValue before GetDailyRate runs; each keeps its previous
        /// value when its lookup returns no rows.
        /// </summary>
        protected double dLastMonthDays, dHrsWorkPerDay, dWorkDayFirstMonth, dWorkDaySecondMonth;
        protected double dDaysWorkPerWeek, dHoursWorkPerYear, dNwkMonth, dWkDayValue;
        DataTable dtUserAccess, dtTemp;

        /// <summary>
        /// Position and size of the employee list used by paging; in text-box mode they are rebuilt
        /// from ViewState on each postback because fields do not survive a request.
        /// </summary>
        int intCurIndex, intTotalcount;
        string sMonth;
        #endregion

        #region UI
        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks this page's menu anchor as pressed in the master page's navigation.
            HtmlAnchor aMenu = (HtmlAnchor)Master.FindControl("node_3005020_300010");
            aMenu.Attributes.Add("class", "pressed");
            LoginToken TokenProfile = Session["LoginToken"] as LoginToken;
            EPayrollToken EPayrollProfile = Session["EPayrollToken"] as EPayrollToken;

            if (!Page.IsPostBack)
            {
                // The connection is opened only on the first load here; event handlers open their
                // own, and the CloseDB at the end of this method runs on every request.
                OpenDB();
                CheckForDataChanges = true;
                // Controls named here are passed to the base page's change check together with
                // CheckForDataChanges, so the unsaved-changes prompt applies to other controls but
                // not to these.
                BypassPromptIds = new string[] { "btnSave", "btnCancel", "txtEmployeeIDSearch", "txtEmployeeSearchName", "btnFirst" };

                PageTitle = "PayItem-ePayroll BasePage Features";
            }

            // Token values are copied into fields on every request, because fields start empty on
            // each postback and the handlers that run after Page_Load need them.
            if (TokenProfile != null)
            {
                year = ConvertUtil.ConvertObjToInt(TokenProfile.Year);
                sYear = TokenProfile.Year;
                userID = TokenProfile.EmpNo;
                sCycle = TokenProfile.Cycle;
                sPeriod = TokenProfile.Period;
                sMonth = TokenProfile.Month;
                // Builds 1 January and 31 December of the login year from the year string; for
                // year "2024" these are the first and last days of 2024.
                FromDate = Convert.ToDateTime("01/01/" + sYear);
                ToDate = Convert.ToDateTime("31/12/" + sYear);
            }

            if (EPayrollProfile != null)
            {
                XQuery = EPayrollProfile.XQuery;

                epayrollUserID = EPayrollProfile.SUserId;
                sCountry = EPayrollProfile.Country;
                // When the ePayroll token has no user id, the login employee number is used as the
                // user recorded in audit entries.
                if (string.IsNullOrEmpty(epayrollUserID))
                    epayrollUserID = userID;

                sShowDropdownList = EPayrollProfile.ShowDropdownList;
                hfIsShowDropdown.Value = sShowDropdownList;
            }

            // On first load the employee list is filled, then any selection saved in Session is
            // restored into both dropdowns so the page reopens on the same employee.
            if (!IsPostBack)
            {
                UQuery = adtEmsGlobal.EmsGlobalQuery();
                empddlDatabinding();

                // An empty employee list clears the saved selection so a stale id is not pushed
                // into the dropdowns below.
                if (ddlEmployeeID.Items.Count == 0)
                {
                    Session["empIDSelected"] = null;
                }
                if (Session["empIDSelected"] != null && (string)Session["empIDSelected"] != string.Empty)
                {
                    if (Session["empIDSelected"] != null)
                    {
                        empID = (string)Session["empIDSelected"];
                    }
                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeName.SelectedValue = empID;
                }
                else
                {
                    empID = ddlEmployeeID.SelectedValue;
                    empID = ddlEmployeeName.SelectedValue;
                }
            }
            lblePayRollMsg.Text = string.Empty;
            lblErrorMsg.Text = string.Empty;

            // empID is taken again from the visible control on every request, so any event handler
            // that runs after Page_Load starts from the currently shown employee.
            if (sShowDropdownList != "F")
            {
                empID = ddlEmployeeID.SelectedValue;
                ddlEmployeeName.SelectedValue = empID;
            }
            else
            {
                empID = txtEmployeeIDSearch.Text;
            }

            if (!IsPostBack)
            {
                // A pay group cached in Session is shown as is and the dropdown colouring is
                // applied; without it the pay group is looked up for the employee and then cached
                // by getEmpPayGroup.
                if (Session["paygroup"] != null)
                {
                    sPaygroup = Session["paygroup"].ToString();
                    lblEmpPayGroup.Text = sPaygroup;
                    if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName, sMonth,sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                    }
                }
                else
                {
                    if (Session["empIDSelected"] != null)
                    {
                        empID = Session["empIDSelected"].ToString();
                    }
                    getEmpPayGroup(empID);
                }

                // The lookup lists must be filled before PayrollDataBind, which only selects
                // stored codes that already exist as items.
                dropDownDataBinding();
                WeeklyPayTypeBinding();
            }

            if (!Page.IsPostBack)
            {
                // With no employee, an error text is shown and HasEmployee disables the controls;
                // otherwise the salary boxes are disabled and the form is filled.
                if (empID == null || empID == string.Empty)
                {
                    lblErrorMsg.Text = " Employe record not found.";
                    HasEmployee();
                }
                else
                {
                    EnableTextBox(false);
                    PayrollDataBind();
                }

                // Writes a VIEW audit entry for the displayed employee once per first load.
                auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("EMPLOYEE", "PAYITEM-EPAYROLL", "", "", epayrollUserID, DateTime.Now, empID, "VIEW", "PAYITEM-EPAYROLL", "", sPeriod, sCycle);

                UserAccess();
            }

            // Saves the current employee in Session for the next page; text-box mode prefers the
            // search box, then the ViewState id, then the dropdown value.
            if (sShowDropdownList != "F")
            {
                Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
            }
            else
            {
                if (!string.IsNullOrEmpty(txtEmployeeIDSearch.Text))
                {
                    Session["empIDSelected"] = txtEmployeeIDSearch.Text;
                }
                else if (this.ViewState["vsEmpNo"] != null)
                {
                    Session["empIDSelected"] = this.ViewState["vsEmpNo"].ToString();
                }
                else
                {
                    Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                }
            }

            txtPayGroup.Enabled = false;
            MoveButtonDisable();

            // totalEmp is the cached table's row count in text-box mode (0 when there is no table)
            // and the dropdown's item count as a string otherwise.
            if (sShowDropdownList == "F")
            {
                if (dtTemp != null)
                {
                    Session["totalEmp"] = dtTemp.Rows.Count;
                }
                else
                    Session["totalEmp"] = 0;
            }
            else
                Session["totalEmp"] = ddlEmployeeID.Items.Count.ToString();

            // The readonly attribute stops typing in the browser while the boxes still post their
            // text back.
            txtBasicSalary.Attributes.Add("readonly", "readonly");
            txtIncrement.Attributes.Add("readonly", "readonly");
            txtNewSalary.Attributes.Add("readonly", "readonly");
            txtDailyRate.Attributes.Add("readonly", "readonly");
            txtHourlyRate.Attributes.Add("readonly", "readonly");
            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Enabled = true;
                txtEmployeeSearchName.Enabled = true;
            }

            // These hidden fields give the client-side search the query fragments and the year
            // range that GetEmployeeSearchID works with.
            hfXQUERY.Value = XQuery;
            hfUQuery.Value = UQuery;
            hfStartDate.Value = FromDate.ToString("MM-dd-yyyy");
            hfEndDate.Value = ToDate.ToString("MM-dd-yyyy");
            hfLoginYear.Value = sYear;

            // For the Indonesia country setting only the checkbox caption changes; the saved
            // IS_CHG_FUND field stays the same.
            if (EPayrollSession.Country == "INDONESIA")
            {
                chkChangeCPFFWLSDF.Text = "Change Jamsosted?";
            }
            CloseDB();
        }
        /// <summary>
        /// Page method called from script for the employee search; it returns an empty string when
        /// the session has no ePayroll token, and otherwise builds the result from the token's
        /// XQuery and a new EmsGlobalQuery with the given dates and year.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string loginyear)
        {
            EPayrollToken payrollToken = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
            if (payrollToken == null)
            {
                return string.Empty;
            }
            return EMSGlobal.GetEmployeeSearchID(payrollToken.XQuery, new EMSGlobal().EmsGlobalQuery(), startdate, enddate, loginyear);
        }
        /// <summary>
        /// Returns false with a warning when the user is flagged as restricted ("Y") and the shown
        /// employee is their own record. The ids are compared trimmed and upper-cased, so " e01"
        /// matches "E01". Otherwise it returns true.
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y" && EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Reads the access row for node 300010 from the token's access table. ALLOW_EDIT "T" with
        /// ALLOW_ADD "F" shows Save and Cancel, and ALLOW_EDIT other than "T" hides them.
        /// ALLOW_EDIT "T" with any other ALLOW_ADD leaves their visibility unchanged, as does a
        /// missing row or token.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dtUserAccess);
                dv.RowFilter = "NODE_ID = '300010'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dv[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnSave.Visible = true;
                            btnCancel.Visible = true;
                        }
                    }
                    else
                    {
                        btnSave.Visible = false;
                        btnCancel.Visible = false;
                    }
                }
            }
        }
        /// <summary>
        /// Audit: When update employee PayItem-EPayroll.
        /// Special function for Audit.  -- OK
        /// </summary>
        private void AuditUpdateEpayRoll()
        {
            // Built on the open connection and transaction, so btnSave_Click must call OpenDB
            // first. The entries are generated before UpdateEmpProfile runs.
            auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(DbConn.dbConn, DbConn.dbTrans);

            // Each entry records the EMPLOYEE column, keyed by EMP_NO, with the value as currently
            // shown on the form; some values are trimmed and the two work-hour fields are not.
            auditmain.Add("EMPLOYEE", "PAY_GROUP", "STRING", "EMP_NO", empID, "STRING", txtPayGroup.Text.Trim());
            auditmain.Add("EMPLOYEE", "MID_MTH_PERCENT", "STRING", "EMP_NO", empID, "STRING", txtMidMonthPayPercent.Text.Trim());
            auditmain.Add("EMPLOYEE", "MID_MTH_AMT", "STRING", "EMP_NO", empID, "STRING", txtMidMonthPayAmt.Text.Trim());
            auditmain.Add("EMPLOYEE", "BONUS_FACTOR", "STRING", "EMP_NO", empID, "STRING", txtBonusFactor.Text.Trim());
            auditmain.Add("EMPLOYEE", "DAYRATE_FMLR_CODE", "STRING", "EMP_NO", empID, "STRING", ddlDailyRateFormula.SelectedValue);
            auditmain.Add("EMPLOYEE", "NPLRATE_FMLR_CODE", "STRING", "EMP_NO", empID, "STRING", ddlNPLDailyFormula.SelectedValue);
            auditmain.Add("EMPLOYEE", "PAY_TYPE", "STRING", "EMP_NO", empID, "STRING", ddlPayType.SelectedValue);
            auditmain.Add("EMPLOYEE", "HRS_WORK_PERYEAR", "STRING", "EMP_NO", empID, "STRING", txtHrWorkYr.Text);
            auditmain.Add("EMPLOYEE", "DAY_WORK_PERWEEK", "STRING", "EMP_NO", empID, "STRING", txtDayWorkWk.Text);

            // The checkbox is stored as "T" or "F", matching what btnSave_Click writes to
            // IS_SEMI_MTH.
            if (chkSemiMonth.Checked)
            {
                auditmain.Add("EMPLOYEE", "IS_SEMI_MTH", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPLOYEE", "IS_SEMI_MTH", "STRING", "EMP_NO", empID, "STRING", "F");
            }

            // Generate writes the queued entries with user, time, employee, period and cycle; the
            // object is then dropped so a later audit starts with no queued entries.
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }
        /// <summary>
        /// Only the three salary boxes are switched; the daily and hourly rate boxes are handled by
        /// HideWage.
        /// </summary>
        private void EnableTextBox(bool enable)
        {
            txtBasicSalary.Enabled = enable;
            txtIncrement.Enabled = enable;
            txtNewSalary.Enabled = enable;
        }
        private void ddlEnableDisable(bool enable)
        {
            ddlEmployeeID.Enabled = enable;
            ddlEmployeeName.Enabled = enable;
            lblEmpPayGroup.Enabled = enable;
        }
        /// <summary>
        /// Fills the employee picker for the current mode and sets empID, intCurIndex and
        /// intTotalcount for the first load.
        /// </summary>
        private void empddlDatabinding()
        {
            if (sShowDropdownList == "F")
            {
                ddlEmployeeID.Visible = false;
                ddlEmployeeName.Visible = false;
                // GetActiveEmployee puts its result into DbConn's dataset as "dtTemp"; it is
                // sorted by EMP_NO so paging steps through employees in id order.
                new Lorrerex.WebUtil.WebControl().GetActiveEmployee("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, FromDate, ToDate, true, sYear);
                if (DbConn != null && DbConn.dbDataSet.Tables["dtTemp"] != null)
                {
                    dtTemp = DbConn.dbDataSet.Tables["dtTemp"];
                    DataView view = new DataView(dtTemp);
                    view.Sort = "EMP_NO";
                    dtTemp = view.ToTable();
                }
                // Starts from the Session selection if there is one, otherwise from the first
                // employee in sorted order.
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

                    // In this mode each dropdown gets only the current id, so code that reads or
                    // sets SelectedValue still finds an item.
                    ddlEmployeeID.Items.Add(empID);
                    ddlEmployeeName.Items.Add(empID);
                    txtEmployeeIDSearch.Text = empID;
                    // The sorted table is kept in ViewState because later postbacks search and
                    // page through it without querying again.
                    this.ViewState["dtTemp"] = dtTemp;
                    DataView dv = new DataView(dtTemp);
                    // The row of the chosen employee supplies its SRNO as the list position and
                    // its name, unless Session already holds a position or a name.
                    dv.RowFilter = "EMP_NO='" + empID.Trim() + "'";
                    if (dv != null && dv.Count > 0)
                    {
                        if (Session["intCurIndex"] == null)
                        {
                            intCurIndex = Extensions.ToInt(dv[0]["SRNO"]);
                        }
                        else
                        {
                            intCurIndex = (int)Session["intCurIndex"];
                        }
                        if (Session["empNameSelected"] == null)
                        {
                            empName = dv[0]["EMP_NAME"].ToString().Trim();
                        }
                        else
                        {
                            empName = (string)Session["empNameSelected"];
                        }
                        if (!string.IsNullOrEmpty(empName))
                        {
                            txtEmployeeSearchName.Text = empName;
                        }
                        // Paginate and MoveButtonDisable read these ViewState values; Paginate
                        // uses the position directly as a row index into the cached table.
                        this.ViewState["intCurIndex"] = intCurIndex;
                        intTotalcount = dtTemp.Rows.Count;
                        this.ViewState["intTotalcount"] = intTotalcount;
                    }
                }
            }
            else
            {
                txtEmployeeIDSearch.Visible = false;
                txtEmployeeSearchName.Visible = false;
                // Fills the ID list and the name list from the same query, both valued by EMP_NO,
                // so setting one list's SelectedValue can select the matching item in the other.
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmployeeID, FromDate, ToDate, true, sYear);
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, ddlEmployeeName, FromDate, ToDate, false, sYear);

                HasEmployee();
                // Session["empID"] is kept only while it still matches an item in the list;
                // otherwise it is reset to the current selection, or to null when the list is
                // empty.
                if (ddlEmployeeID != null && ddlEmployeeID.Items.Count > 0)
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
                if (Session["empID"] != null)
                {
                    bool eMatch = false;
                    for (int i = 0; i < ddlEmployeeID.Items.Count; i++)
                    {
                        if (ddlEmployeeID.Items[i].ToString().Trim() == Session["empID"].ToString().Trim())
                        {
                            eMatch = true;
                            break;
                        }
                    }
                    if (!eMatch)
                    {
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    Session["empID"] = ddlEmployeeID.SelectedValue;
                }
            }
        }
        /// <summary>
        /// Both formula lists take active codes of category "DAI", pay types take category "PAT",
        /// and batch groups are limited to the current period and cycle.
        /// </summary>
        private void dropDownDataBinding()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlDailyRateFormula, "Code", "Code", "Desc", "Category", "DAI", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlNPLDailyFormula, "Code", "Code", "Desc", "Category", "DAI", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlPayType, "Code", "Code", "Desc", "Category", "PAT", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlBatchGroup, "BATCH", "BATCH_GROUP", "DESCRIPTION",
                "PERIOD", sPeriod, "CYCLE", sCycle, "BATCH_GROUP");

            // A blank first item means that a stored code missing from a list leaves the blank
            // selected instead of another code.
            ddlDailyRateFormula.Items.Insert(0, new ListItem("", ""));
            ddlNPLDailyFormula.Items.Insert(0, new ListItem("", ""));
            ddlPayType.Items.Insert(0, new ListItem("", ""));
            ddlBatchGroup.Items.Insert(0, new ListItem("", ""));
        }
        /// <summary>
        /// Pay types D1W and HRW are offered only to the WEEKLY pay group. They are inserted right
        /// after the blank item, and FindByValue keeps repeated calls from adding them twice. For
        /// other pay groups they are removed.
        /// </summary>
        private void WeeklyPayTypeBinding()
        {
            if (lblEmpPayGroup.Text.Trim().ToUpper() == "WEEKLY")
            {
                if (ddlPayType.Items.FindByValue("D1W") == null)
                {
                    ddlPayType.Items.Insert(1, new ListItem("DAILY RATED PAID WEEKLY [D1W]", "D1W"));
                }
                if (ddlPayType.Items.FindByValue("HRW") == null)
                {
                    ddlPayType.Items.Insert(2, new ListItem("HOURLY RATED PAID WEEKLY [HRW]", "HRW"));
                }
            }
            else
            {

                ListItem lstPayType = ddlPayType.Items.FindByValue("D1W");
                if (lstPayType != null)
                {
                    ddlPayType.Items.Remove(lstPayType);
                }
                lstPayType = ddlPayType.Items.FindByValue("HRW");
                if (lstPayType != null)
                {
                    ddlPayType.Items.Remove(lstPayType);
                }
            }

            #region Display Worker Type
            // With the casual labour setting "1" the worker type list is rebuilt each time, which
            // clears its selection; PayrollDataBind runs after this method and selects the stored
            // WORKER_TYPE again.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                rowWorkerType.Visible = true;
                ddlWorkerType.Visible = true;
                ddlWorkerType.Items.Clear();
                ddlWorkerType.Items.Insert(0, new ListItem("", ""));
                ddlWorkerType.Items.Insert(1, new ListItem("NORMAL [N]", "N"));
                ddlWorkerType.Items.Insert(2, new ListItem("CASUAL [C]", "C"));
                ddlWorkerType.Items.Insert(3, new ListItem("CONTRACT [A]", "A"));
            }
            else
            {
                rowWorkerType.Visible = false;
                ddlWorkerType.Visible = false;
                ddlWorkerType.Items.Clear();
            }
            #endregion

        }
        /// <summary>
        /// Mode "Y" masks wages for every employee. Mode "Q" masks only employees returned by the
        /// EMPLOYEE query with WQuery appended; the database value is trimmed and compared with
        /// empid. A match masks and returns. Each earlier row that did not match enables the salary
        /// boxes, so a query with rows but no match leaves them enabled.
        /// </summary>
        private void IsHideWage(string empid)
        {
            sHideWage = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)(Session["EPayrollToken"])).WQUERY;
            if (sHideWage == "Y")
            {
                HideWage();
            }
            if (sHideWage == "Q")
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                string sqlquery = "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery;
                if (DbConn.OpenTable(sqlquery, "dtWQuery", dic))
                {
                    DataTable dt = DbConn.dbDataSet.Tables["dtWQuery"];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string employeeid = dt.Rows[i]["EMP_NO"].ToString();
                        if(empid == employeeid.Trim())
                        {
                            HideWage();
                            return;
                        }
                        else
                        {
                            txtNewSalary.Enabled = true;
                            txtBasicSalary.Enabled = true;
                            txtIncrement.Enabled = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Disables and masks all five money boxes; it must run after GetDataForRate, which would
        /// otherwise write the real rates back into the boxes.
        /// </summary>
        private void HideWage()
        {
            txtNewSalary.Enabled = false;
            txtBasicSalary.Enabled = false;
            txtIncrement.Enabled = false;
            txtDailyRate.Enabled = false;
            txtHourlyRate.Enabled = false;

            txtNewSalary.Text = "**********";
            txtBasicSalary.Text = "**********";
            txtIncrement.Text = "**********";
            txtDailyRate.Text = "**********";
            txtHourlyRate.Text = "**********";
        }
        /// <summary>
        /// Show First menu: ePayroll.
        /// </summary>
        protected void ShowFirstMenuOnly()
        {
            // Leaves only the first of the four navigation anchors visible; HasEmployee uses it
            // when there is no employee to show.
            HtmlAnchor navMC = (HtmlAnchor)Master.FindControl("node_3005020_300010");
            HtmlAnchor navTI = (HtmlAnchor)Master.FindControl("node_3005020_300011");
            HtmlAnchor navOTC = (HtmlAnchor)Master.FindControl("node_3005020_300012");
            HtmlAnchor navHol = (HtmlAnchor)Master.FindControl("node_3005020_300013");

            navMC.Visible = true;
            navTI.Visible = false;
            navOTC.Visible = false;
            navHol.Visible = false;
        }
        /// <summary>
        /// Applies only when the master page has the cpEpayroll container. An empty ID list
        /// disables Save, Cancel and the pickers and sets Session["NoEmp"] to "1"; otherwise it
        /// enables them and sets "0".
        /// </summary>
        private void HasEmployee()
        {
            if (Master.FindControl("cpEpayroll") != null)
            {
                HtmlAnchor menu1 = (HtmlAnchor)Master.FindControl("node_3005020_300010");
                if (ddlEmployeeID.Items.Count > 0)
                {
                    menu1.Visible = true;
                    btnSave.Enabled = true;
                    btnCancel.Enabled = true;

                    ddlEnableDisable(true);
                    Session["NoEmp"] = "0";
                }
                else
                {
                    ShowFirstMenuOnly();

                    btnSave.Enabled = false;
                    btnCancel.Enabled = false;

                    ddlEnableDisable(false);
                    Session["NoEmp"] = "1";
                }
            }
        }
        /// <summary>
        /// First applies the employee dropdown colouring, then looks up the pay group. A failed
        /// pay-group lookup returns before the label and Session are updated, so the previous pay
        /// group stays shown.
        /// </summary>
        private void getEmpPayGroup(string empid)
        {
            if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empid, ddlEmployeeID, ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
            }
            if (!adtEmp.getEmployeePayGroup(ref DbConn, empID, ref sPaygroup))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            // Stored in the label and in Session; GetPayGroupTransaction and WeeklyPayTypeBinding
            // read the label, and Page_Load reads the Session value on a later first load.
            lblEmpPayGroup.Text = sPaygroup;
            Session["paygroup"] = sPaygroup;
        }
        /// <summary>
        /// Drop down List: Employee ID select index change.
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The name list is set to the same id so both dropdowns show one employee. The pay
            // group comes first because WeeklyPayTypeBinding reads the label it sets.
            OpenDB();
            empID = ddlEmployeeID.SelectedValue;
            ddlEmployeeName.SelectedValue = empID;

            getEmpPayGroup(empID);
            WeeklyPayTypeBinding();

            PayrollDataBind();
            // The form has just been reloaded from the database, so the client-side dirty flag is
            // cleared to avoid an unsaved-changes prompt.
            SetDirtyOff();
            CloseDB();
            UserAccess();
        }
        /// <summary>
        /// Drop down List: Employee Name select index change.
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirror of the ID handler: the name list drives the selection and the ID list follows
            // it.
            OpenDB();
            empID = ddlEmployeeName.SelectedValue;
            ddlEmployeeID.SelectedValue = empID;

            getEmpPayGroup(empID);
            WeeklyPayTypeBinding();

            PayrollDataBind();
            SetDirtyOff();
            CloseDB();
            UserAccess();
        }
        /// <summary>
        /// Get career and progression data from employee career.
        /// </summary>
        private void getCareerProgData()
        {
            int Curmonth = Convert.ToInt32(((LoginToken)Session["LoginToken"]).Period);
            int CurYear = Convert.ToInt32(((LoginToken)Session["LoginToken"]).Year);

            if (!adtEmp.GetAllProgressionData(ref DbConn, false, "dtEmpCareer", empID, "DESC"))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            DataView dv = new DataView(DbConn.dbDataSet.Tables["dtEmpCareer"]);
            dv.Sort = "PAY_EFFECTIVE_DATE DESC, CAREERID DESC";

            for (int i = 0; i < dv.Count; i++)
            {
                // A blank date or 01/01/1900 shows a warning, stops the loop and stores 0 as the
                // new salary in ViewState, so GetDataForRate works with a zero salary.
                if(dv[i]["PAY_EFFECTIVE_DATE"].ToString() == "" || dv[i]["PAY_EFFECTIVE_DATE"].ToString() == "01/01/1900")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid Pay Effective Date, Please check in EMS-Career.");
                    txtBasicSalary.Text = string.Format("{0:n2}", basicsalary);
                    txtNewSalary.Text = string.Format("{0:n2}", newsalary);
                    txtIncrement.Text = string.Format("{0:n2}", increment);
                    basicsalary = 0;
                    newsalary = 0;
                    increment = 0;
                    this.ViewState["newsalary"] = newsalary;
                    return;
                }

                // Builds a year-month number from the effective date: July 2023 gives "2023" +
                // "07" = 202307.
                int intEfMth = Convert.ToDateTime(dv[i]["PAY_EFFECTIVE_DATE"]).Month;
                int intEfYr = Convert.ToDateTime(dv[i]["PAY_EFFECTIVE_DATE"]).Year;
                int effCYear2 = Convert.ToInt32(intEfYr + intEfMth.ToString().PadLeft(2, '0'));

                // The first row, in sort order, whose year-month number is not greater than the
                // login period number is used. If no row passes, the boxes keep their text and the
                // ViewState salary is not changed.
                if (Curmonth >= effCYear2)
                {
                    // Empty salary columns count as 0. Values are shown with two decimals and
                    // group separators, so 3500 becomes "3,500.00" in an English culture.
                    basicsalary = dv[i]["OLD_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dv[i]["OLD_SALARY"].ToString().Trim());
                    newsalary = dv[i]["NEW_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dv[i]["NEW_SALARY"].ToString().Trim());
                    increment = dv[i]["INCREMENT_AMT"].ToString() == "" ? 0 : Convert.ToDouble(dv[i]["INCREMENT_AMT"].ToString().Trim());
                    // newsalary is kept in ViewState because GetDataForRate reads it from there as
                    // the base for both rates.
                    this.ViewState["newsalary"] = newsalary;

                    txtBasicSalary.Text = string.Format("{0:n2}", basicsalary);
                    txtNewSalary.Text = string.Format("{0:n2}", newsalary);
                    txtIncrement.Text = string.Format("{0:n2}", increment);

                    break;
                }
            }
        }
        /// <summary>
        /// ePayRoll: Employee selected then falls to PayrollDataBind method.
        /// </summary>
        private void PayrollDataBind()
        {
            // 1. Get Information from employee progression.(new salary , old salary, increment.
            getCareerProgData();

            // 2. Get data from employee profile for ePayroll.
            try
            {
                // Reads the EMPLOYEE profile row for empID into the dataset table "EMPLOYEE";
                // every field below comes from its first row.
                bool bOpened = adtEmp.OpenTableEmpProfile(ref DbConn, false, "EMPLOYEE", empID);
                DataRow drEPayroll = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                if (!bOpened)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // PayGroup value
                txtPayGroup.Text = drEPayroll["PAY_GROUP"].ToString().Trim();

                // Daily Rate Formula value
                string reqDailyFormula = drEPayroll["DAYRATE_FMLR_CODE"].ToString().Trim();
                // Stored codes are selected only when the list has them; otherwise the list keeps
                // its current selection.
                if (ddlDailyRateFormula.Items.FindByValue(reqDailyFormula) != null)
                {
                    ddlDailyRateFormula.SelectedValue = reqDailyFormula;
                }

                //NPL Daily Rate Formula value
                string reqNPLFormula = drEPayroll["NPLRATE_FMLR_CODE"].ToString().Trim();
                if (ddlNPLDailyFormula.Items.FindByValue(reqNPLFormula) != null)
                {
                    ddlNPLDailyFormula.SelectedValue = reqNPLFormula;
                }

                // Pay Type value 
                string reqPayType = drEPayroll["PAY_TYPE"].ToString().Trim();
                if (ddlPayType.Items.FindByValue(reqPayType) != null)
                {
                    ddlPayType.SelectedValue = reqPayType;
                }

                // MID MTH PERCENT value
                txtMidMonthPayPercent.Text = drEPayroll["MID_MTH_PERCENT"].ToString().Trim();

                //Mid Month Pay Amount value
                string reqValue = drEPayroll["MID_MTH_AMT"].ToString().Trim();
                // A blank mid-month amount shows "0.00"; any other value is parsed as a double and
                // shown with two decimals.
                if (!string.IsNullOrEmpty(reqValue))
                {
                    txtMidMonthPayAmt.Text = string.Format("{0:n2}", Convert.ToDouble(reqValue));
                }
                else
                {
                    txtMidMonthPayAmt.Text = "0.00".ToString();
                }

                // Bonus Factor value
                string reqBonus = drEPayroll["BONUS_FACTOR"].ToString().Trim();
                if (!string.IsNullOrEmpty(reqBonus))
                {
                    txtBonusFactor.Text = reqBonus;
                }
                else
                {
                    txtBonusFactor.Text = "";
                }

                // Hours Work Per Year Value
                txtHrWorkYr.Text = drEPayroll["HRS_WORK_PERYEAR"].ToString().Trim();

                // Days Work Per Week Value
                txtDayWorkWk.Text = drEPayroll["DAY_WORK_PERWEEK"].ToString().Trim();

                // Batch Group Value
                string reqBatchGroup = drEPayroll["BATCH_GROUP"].ToString().Trim();
                if (ddlBatchGroup.Items.FindByValue(reqBatchGroup) != null)
                {
                    ddlBatchGroup.SelectedValue = reqBatchGroup;
                }

                // Payslip Msg1 Value
                txtPayslipMsg1.Text = drEPayroll["MESSAGE1"].ToString().Trim();

                // Payslip Msg2 Value
                txtPayslipMsg2.Text = drEPayroll["MESSAGE2"].ToString().Trim();

                txtRemark1.Text = drEPayroll["REMARK1"].ToString().Trim();
                txtRemark2.Text = drEPayroll["REMARK2"].ToString().Trim();

                // Fund initial
                string fundinitial = drEPayroll["FUND_INITIAL"].ToString().Trim();
                // FUND_INITIAL becomes the month count for rate formulas, defaulting to 12 when
                // blank, and is kept in ViewState for GetDataForRate.
                if (!string.IsNullOrEmpty(fundinitial))
                {
                    dNwkMonth = fundinitial.ToDouble();
                }
                else
                {
                    dNwkMonth = 12;
                }
                this.ViewState["dnwkmonth"] = dNwkMonth;

                // Check Is CP22A_old STAFF
                sIs_CP22A_Old = drEPayroll["IS_CP22A_OLD"].ToString().Trim();
                this.ViewState["iscp22aOld"] = sIs_CP22A_Old;

                // Only "T" checks the fund change box; blank or any other value clears it.
                string getValue = drEPayroll["IS_CHG_FUND"].ToString().Trim();
                if (string.IsNullOrEmpty(getValue))
                {
                    chkChangeCPFFWLSDF.Checked = false;
                }
                else if (getValue == "T")
                {
                    chkChangeCPFFWLSDF.Checked = true;
                }
                else
                {
                    chkChangeCPFFWLSDF.Checked = false;
                }

                // Is Semi Month
                string getValue2 = drEPayroll["IS_SEMI_MTH"].ToString().Trim();
                // With a non-blank IS_SEMI_MTH the box is checked when the flag is "T" or the
                // percent text is exactly "50". For example, flag "F" with percent "50" is
                // checked, while a blank flag with percent "50" stays unchecked.
                if (!string.IsNullOrEmpty(getValue2))
                {
                    if (getValue2 == "T" || txtMidMonthPayPercent.Text == "50")
                    {
                        chkSemiMonth.Checked = true;
                    }
                    else
                    {
                        chkSemiMonth.Checked = false;
                    }
                }
                else
                {
                    chkSemiMonth.Checked = false;
                }

                if (EPayrollSession.CasualLabourSystem == "1")
                {
                    if (ddlWorkerType.Items.FindByValue(drEPayroll["WORKER_TYPE"].ToString()) != null)
                    {
                        ddlWorkerType.SelectedValue = drEPayroll["WORKER_TYPE"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                CloseDB();
                throw new Exception(ex.Message);
            }

            // In text-box mode the shown employee is remembered in ViewState so Cancel and the
            // load button can find it when the search box is empty.
            if (sShowDropdownList == "F")
            {
                this.ViewState["vsEmpNo"] = empID;
                this.ViewState["vsEmpName"] = empName;
            }

            // Rates need newsalary and dNwkMonth, which this method has just put into ViewState;
            // wage masking comes last so it is not overwritten.
            GetDataForRate();
            IsHideWage(empID);
        }
        /// <summary>
        /// Method: Update ePayroll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Restricted users cannot save their own record; nothing is written.
            if (!RestrictedUser())
                return; // Give-up

            // In text-box mode both the id and the name box must hold text before saving.
            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Employee ID cannot be blank.");
                    return;
                }
                if (txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Employee Name cannot be blank.");
                    return;
                }
            }

            try
            {
                // The update targets the EMPLOYEE row whose EMP_NO is empID, which Page_Load took
                // from the visible control on this postback.
                Dictionary<string, object> dicWhere = new Dictionary<string, object>();
                dicWhere.Add("EMP_NO", empID);

                Dictionary<string, object> dicFields = new Dictionary<string, object>();

                // Blank mid-month fields are set to "0" in the boxes themselves, so the page shows
                // 0 and the value is saved as "0".
                if (txtMidMonthPayAmt.Text == "")
                {
                    txtMidMonthPayAmt.Text = "0";
                }
                if (txtMidMonthPayPercent.Text == "")
                {
                    txtMidMonthPayPercent.Text = "0";
                }


                dicFields.Add("PAY_GROUP", txtPayGroup.Text.Trim());
                dicFields.Add("MID_MTH_PERCENT", txtMidMonthPayPercent.Text.Trim());
                dicFields.Add("MID_MTH_AMT", txtMidMonthPayAmt.Text.Trim());

                // A blank bonus factor is stored as a database null, not as an empty string.
                if (txtBonusFactor.Text == string.Empty)
                {
                    dicFields.Add("BONUS_FACTOR", DBNull.Value);
                }
                else
                {
                    dicFields.Add("BONUS_FACTOR", txtBonusFactor.Text.Trim());
                }

                dicFields.Add("DAYRATE_FMLR_CODE", ddlDailyRateFormula.SelectedValue.Trim());

                dicFields.Add("NPLRATE_FMLR_CODE", ddlNPLDailyFormula.SelectedValue.Trim());

                dicFields.Add("PAY_TYPE", ddlPayType.SelectedValue.Trim());

                dicFields.Add("HRS_WORK_PERYEAR", txtHrWorkYr.Text.Trim());

                dicFields.Add("DAY_WORK_PERWEEK", txtDayWorkWk.Text.Trim());

                // With no batch group chosen, "DEFAULT" is stored.
                if (ddlBatchGroup.SelectedValue == "")
                {
                    dicFields.Add("BATCH_GROUP", "DEFAULT");
                }
                else
                {
                    dicFields.Add("BATCH_GROUP", ddlBatchGroup.SelectedValue);
                }

                dicFields.Add("MESSAGE1", txtPayslipMsg1.Text);

                dicFields.Add("MESSAGE2", txtPayslipMsg2.Text);

                dicFields.Add("REMARK1", txtRemark1.Text);

                dicFields.Add("REMARK2", txtRemark2.Text);

                if (chkSemiMonth.Checked)
                {
                    dicFields.Add("IS_SEMI_MTH", "T");
                }
                else
                {
                    dicFields.Add("IS_SEMI_MTH", "F");
                }

                if (chkChangeCPFFWLSDF.Checked)
                {
                    dicFields.Add("IS_CHG_FUND", "T");
                }
                else
                {
                    dicFields.Add("IS_CHG_FUND", "F");
                }

                // Worker type is saved only with the casual labour setting "1"; otherwise an empty
                // string is stored.
                if (EPayrollSession.CasualLabourSystem == "1")
                {
                    dicFields.Add("WORKER_TYPE", ddlWorkerType.SelectedValue);
                }
                else
                {
                    dicFields.Add("WORKER_TYPE", "");
                }

                // The audit runs before the update and uses the same connection and transaction as
                // the update.
                OpenDB();
                AuditUpdateEpayRoll();
                if (!adtEmp.UpdateEmpProfile(ref DbConn, false, dicFields, dicWhere))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    // After a successful update the form is bound again, so rates are recalculated
                    // from the saved formulas and the page shows the stored values.
                    PayrollDataBind();
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
                }
                CloseDB();
            }
            catch (Exception ex)
            {
                CloseDB();
                throw new Exception(ex.Message);
            }

            // The dirty flag is cleared only when page validation passed.
            if (Page.IsValid)
            {
                SetDirtyOff();
            }

            // Save and Cancel visibility is applied again after the form has been rebuilt.
            UserAccess();
        }
        /// <summary>
        /// Method: Cancel Click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Discards unsaved edits by loading the employee again from the database.
            OpenDB();
            // In text-box mode with no current id, the id and name remembered by PayrollDataBind
            // in ViewState are used and written back to the search boxes; with no remembered id a
            // warning is shown and nothing is loaded.
            if (sShowDropdownList == "F" && string.IsNullOrEmpty(empID))
            {
                if (this.ViewState["vsEmpNo"] != null)
                {
                    empID = (string)this.ViewState["vsEmpNo"];
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Employee ID not found.");
                    return;
                }
                if (this.ViewState["vsEmpName"] != null)
                {
                    empName = this.ViewState["vsEmpName"].ToString();
                }
                txtEmployeeIDSearch.Text = empID;
                txtEmployeeSearchName.Text = empName;
            }
            PayrollDataBind();
            CheckForDataChanges = true;

            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            CloseDB();
            UserAccess();
        }
        /// <summary>
        /// To set this page is in clean mode. --Js is imptrotant.
        /// </summary>
        public void SetDirtyOff()
        {
            String strDirty = "";
            strDirty = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            strDirty += "dty.value='false';isClean=false;\r\n";
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", strDirty, true);
        }

        /// <summary>
        /// Loads the year code row for the login year and the CP22A flag, taking the flag from
        /// ViewState because this field is empty on postbacks. VALUE of the first row becomes
        /// dWkDayValue. A failed query shows the error, closes the connection and returns false. No
        /// rows returns true and leaves dWkDayValue unchanged.
        /// </summary>
        protected bool GetWKDayValue()
        {
            if (this.ViewState["iscp22aOld"] != null)
            {
                sIs_CP22A_Old = (string)this.ViewState["iscp22aOld"];
            }

            DataTable dtYrCode = null;
            bool bCheck = adtEmp.GetYRCODE(ref DbConn, "stblYrcode", year, sIs_CP22A_Old);

            if (!bCheck)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return bCheck;
            }

            if (bCheck && DbConn.dbDataSet.Tables["stblYrcode"] != null
                && DbConn.dbDataSet.Tables["stblYrcode"].Rows.Count > 0)
            {
                dtYrCode = DbConn.dbDataSet.Tables["stblYrcode"];

                dWkDayValue = Extensions.ToDouble(dtYrCode.Rows[0]["VALUE"]);
            }
            return bCheck;
        }

        /// <summary>
        /// Reads the pay-group master row for the year and sPaygroup and takes working hours per
        /// day, days per week and hours per year from its first row; the failure and empty-result
        /// handling matches GetWKDayValue.
        /// </summary>
        protected bool GetPayGroupData()
        {
            DataTable dtPgrpMaster = null;
            bool bCheck = adtEmp.getPayGroupMaster(ref DbConn, "sTblPgM", year, sPaygroup);

            if (!bCheck)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return bCheck;
            }

            if (bCheck && DbConn.dbDataSet.Tables["sTblPgM"] != null
                && DbConn.dbDataSet.Tables["sTblPgM"].Rows.Count > 0)
            {
                dtPgrpMaster = DbConn.dbDataSet.Tables["sTblPgM"];

                dHrsWorkPerDay = Extensions.ToDouble(dtPgrpMaster.Rows[0]["WORKINGHOURS"]);//1
                dDaysWorkPerWeek = Extensions.ToDouble(dtPgrpMaster.Rows[0]["DAYWORKPERWEEK"]);//2
                dHoursWorkPerYear = Extensions.ToDouble(dtPgrpMaster.Rows[0]["HOURWORKPERYEAR"]);//3
            }

            return bCheck;
        }

        /// <summary>
        /// Reads the pay-group transaction for the shown pay group, current period and year;
        /// WORK_DAY1 and WORK_DAY2 of the first row become the working days of the two halves of
        /// the month.
        /// </summary>
        protected bool GetPayGroupTransaction()
        {
            DataTable dtPgrpTrx = null;
            bool bCheck = adtEmp.getAllPayGroupTransaction(ref DbConn, "sTblPgrpTrx",
                lblEmpPayGroup.Text.Trim(), sPeriod, year);

            if (!bCheck)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return bCheck;
            }

            if (bCheck && DbConn.dbDataSet.Tables["sTblPgrpTrx"] != null
                && DbConn.dbDataSet.Tables["sTblPgrpTrx"].Rows.Count > 0)
            {
                dtPgrpTrx = DbConn.dbDataSet.Tables["sTblPgrpTrx"];

                dWorkDayFirstMonth = Extensions.ToDouble(dtPgrpTrx.Rows[0]["WORK_DAY1"]);//4
                dWorkDaySecondMonth = Extensions.ToDouble(dtPgrpTrx.Rows[0]["WORK_DAY2"]);//5
            }
            return bCheck;
        }

        /// <summary>
        /// Queries the same transaction table for the period before the current one and adds its
        /// two work-day counts. For example, period "5" queries "4", and 11 + 11 gives
        /// dLastMonthDays = 22.
        /// </summary>
        protected bool LastMonthDayPGRP_TRX()
        {
            int day1 = 0, day2 = 0;
            int strPeriod = int.Parse(sPeriod) - 1;
            bool bCheck = adtEmp.getAllPayGroupTransaction(ref DbConn, "sTblLMD",
                lblEmpPayGroup.Text.Trim(), strPeriod.ToString(), year);

            if (!bCheck)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return bCheck;
            }

            if (bCheck && DbConn.dbDataSet.Tables["sTblLMD"] != null
                && DbConn.dbDataSet.Tables["sTblLMD"].Rows.Count > 0)
            {
                DataTable dtLMD = DbConn.dbDataSet.Tables["sTblLMD"];

                day1 = Extensions.ToInt(dtLMD.Rows[0]["WORK_DAY1"]);
                day2 = Extensions.ToInt(dtLMD.Rows[0]["WORK_DAY2"]);

                dLastMonthDays = day1 + day2;
            }
            return bCheck;
        }

        /// <summary>
        /// Restores the salary and month count from ViewState, then runs all four lookups. Each
        /// result is stored before the check, so every lookup runs even if an earlier one fails.
        /// </summary>
        protected void GetDataForRate()
        {
            if (this.ViewState["newsalary"] != null)
            {
                newsalary = (double)this.ViewState["newsalary"];
            }
            if (this.ViewState["dnwkmonth"] != null)
            {
                dNwkMonth = (double)this.ViewState["dnwkmonth"];
            }

            bool bTrx = GetPayGroupTransaction();
            bool bPGrpM = GetPayGroupData();
            bool bLMD = LastMonthDayPGRP_TRX();
            bool bWD = GetWKDayValue();

            // Rates are computed only when all four lookups succeeded; otherwise the boxes show
            // the current field values, which are 0 on a fresh request.
            if (bTrx && bPGrpM && bLMD && bWD)
            {
                dDailyRate = GetDailyRate();
                dHourlyRate = GetHourlyRate();
            }
            txtDailyRate.Text = string.Format("{0:n2}", dDailyRate);
            txtHourlyRate.Text = string.Format("{0:n2}", dHourlyRate);
        }

        /// <summary>
        /// Builds the employee's daily rate from newsalary and the pay-group figures through
        /// COMPUTATIONS.
        /// </summary>
        protected double GetDailyRate()
        {
            double dDailyRateUserDays = 0;

            // User-defined days are fetched only when either formula list has "12" selected;
            // otherwise 0 is passed.
            if (ddlNPLDailyFormula.SelectedValue == "12" || ddlDailyRateFormula.SelectedValue == "12")
            {
                EmployeeAdapter adtEmpUserDay = new EmployeeAdapter();
                dDailyRateUserDays = adtEmpUserDay.GetUserDefinedDays(ref DbConn, empID, EPayrollSession.Country);
            }

            // An empty daily formula selection uses formula 2; otherwise the selected code is
            // parsed as a 16-bit integer.
            int iDailyRateFormula = (ddlDailyRateFormula.SelectedValue.Trim() == string.Empty) ? 2 : Convert.ToInt16(ddlDailyRateFormula.SelectedValue);
            // The company customisation is set on _EMP_PROS before the computation object is
            // created.
            _EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;
            return new COMPUTATIONS(empID, sCycle, sPeriod, sCountry, DbConn.dbConn, DbConn.dbTrans).GetEmployeeDailyRate(
                newsalary, dHrsWorkPerDay, dWkDayValue, dNwkMonth, dWorkDayFirstMonth, dWorkDaySecondMonth, dLastMonthDays, dDaysWorkPerWeek, dHoursWorkPerYear, iDailyRateFormula, dDailyRateUserDays);
        }

        /// <summary>
        /// Hours per year come from the form when filled in, otherwise from the pay-group master.
        /// For example, a blank box with 2080 in the master passes 2080. The call also passes
        /// "BASIC", 12 and 0.
        /// </summary>
        protected double GetHourlyRate()
        {
            double dHrWorkYr = string.IsNullOrEmpty(txtHrWorkYr.Text.Trim()) ? dHoursWorkPerYear : Convert.ToDouble(txtHrWorkYr.Text);
            return new COMPUTATIONS(empID, sCycle, sPeriod, DbConn.dbConn, DbConn.dbTrans).GetEmployeeHourlyRate(newsalary, "BASIC", 12, dHrWorkYr, dHrsWorkPerDay, 0);
        }

        /// <summary>
        /// Runs after the client-side search has put an id and name into hidden fields.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            empID = hfGetEmpNo.Value.Trim();
            empName = hfEmpName.Value.Trim();
            // In text-box mode the id must exist in the cached table; its SRNO becomes the paging
            // position and its name replaces the posted name. An unknown id shows a warning,
            // clears the remembered id and loads nothing.
            if (sShowDropdownList == "F" && !string.IsNullOrEmpty(empID))
            {
                dtTemp = (DataTable)this.ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                dv.RowFilter = "EMP_NO='" + empID.Trim() + "'";
                if (dv == null || dv.Count == 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, empID + " id not found. Please type correct ID");
                    this.ViewState["vsEmpNo"] = null;
                    return;
                }
                intCurIndex = Extensions.ToInt(dv[0]["SRNO"]);
                empName = dv[0]["EMP_NAME"].ToString().Trim();
                this.ViewState["intCurIndex"] = intCurIndex;
            }
            // A found id is shown in whichever picker is visible, then the usual chain loads the
            // pay group, pay types and form data.
            if (!string.IsNullOrEmpty(empID))
            {
                if (sShowDropdownList == "F")
                {
                    txtEmployeeIDSearch.Text = empID;
                    txtEmployeeSearchName.Text = empName;
                }
                else
                {
                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeName.SelectedValue = empID;
                }
                getEmpPayGroup(empID);
                WeeklyPayTypeBinding();
                PayrollDataBind();
            }

            EMSGlobal.GetSetSelectedID(ddlEmployeeID, txtEmployeeIDSearch, sShowDropdownList);
            SetDirtyOff();
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// WebControl: Move button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            // Dropdown mode moves the selected index. "next" stops at the last item; for 5 items
            // at index 4 the index stays 4. "prev" steps back one item while the list is not
            // empty.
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
                    case "prev":
                        if (intTotalcount > 0)
                        {
                            ddlEmployeeID.SelectedIndex = intCurIndex - 1;
                        }
                        break;
                    case "next":
                        if (intCurIndex < intTotalcount - 1)
                        {
                            ddlEmployeeID.SelectedIndex = intCurIndex + 1;
                        }
                        break;
                    case "last":
                        ddlEmployeeID.SelectedIndex = intTotalcount - 1;
                        intCurIndex = intTotalcount - 1;
                        break;
                }

                empID = ddlEmployeeID.SelectedValue.Trim();

                ddlEmployeeName.SelectedValue = empID;
            }

            #region Custom Paginate
            // Text-box mode moves the ViewState position and reads the id and name from that row
            // of the cached table.
            if (sShowDropdownList == "F")
            {
                intCurIndex = (int)this.ViewState["intCurIndex"];
                intTotalcount = (int)this.ViewState["intTotalcount"];
                dtTemp = (DataTable)this.ViewState["dtTemp"];
                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        intCurIndex = 0;
                        break;
                    case "prev":
                        if (intTotalcount > 0)
                        {
                            intCurIndex -= 1;
                        }
                        break;
                    case "next":
                        if (intCurIndex < intTotalcount - 1)
                        {
                            intCurIndex += 1;
                        }
                        break;
                    case "last":
                        intCurIndex = intTotalcount - 1;
                        break;
                }
                this.ViewState["intCurIndex"] = intCurIndex;
                empID = dtTemp.Rows[intCurIndex]["EMP_NO"].ToString().Trim();
                txtEmployeeIDSearch.Text = empID;
                empName = dtTemp.Rows[intCurIndex]["EMP_NAME"].ToString().Trim();
                if (!string.IsNullOrEmpty(empName))
                {
                    txtEmployeeSearchName.Text = empName;
                }
            }
            #endregion

            // The newly chosen employee is loaded with the same chain as the other selection
            // handlers, and the move buttons are updated for the new position.
            OpenDB();
            getEmpPayGroup(empID);
            WeeklyPayTypeBinding();
            PayrollDataBind();
            MoveButtonDisable();
            CloseDB();
            UserAccess();

            // Selection and position are saved in Session so a later first load of this page
            // starts on the same employee.
            Session["empIDSelected"] = empID;
            if (sShowDropdownList == "F")
            {
                Session["intCurIndex"] = intCurIndex;
            }
        }
        /// <summary>
        /// Control Move Botton.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (sShowDropdownList == "F")
            {
                if (this.ViewState["intCurIndex"] != null)
                {
                    intCurIndex = (int)this.ViewState["intCurIndex"];
                    intTotalcount = (int)this.ViewState["intTotalcount"];
                }
                else
                {
                    return;
                }
            }
            else
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;
            }
            // Position 0 disables First and Previous and gives them their "Bw" style classes.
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
            // The last position disables Last and Next. With a single employee, position 0 equals
            // count - 1, so all four buttons are disabled.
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
        /// Loads the employee typed into the search box, or the id remembered in ViewState when the
        /// box is empty.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            empID = txtEmployeeIDSearch.Text;
            if (string.IsNullOrEmpty(empID) && this.ViewState["vsEmpNo"] != null)
            {
                empID = (string)this.ViewState["vsEmpNo"];
            }
            // The id is checked against the cached table. Its name and SRNO set the name box and
            // paging position. An unknown id shows a warning, clears the remembered id and loads
            // nothing.
            if (!string.IsNullOrEmpty(empID))
            {
                dtTemp = (DataTable)this.ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                dv.RowFilter = "EMP_NO='" + empID.Trim() + "'";
                if (dv == null || dv.Count == 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, empID + " id not found.   Please type correct ID");
                    this.ViewState["vsEmpNo"] = null;
                    return;
                }
                empName = dv[0]["EMP_NAME"].ToString().Trim();
                intCurIndex = Extensions.ToInt(dv[0]["SRNO"]);
                this.ViewState["intCurIndex"] = intCurIndex;

                OpenDB();
                getEmpPayGroup(empID);
                WeeklyPayTypeBinding();
                PayrollDataBind();
                SetDirtyOff();
                MoveButtonDisable();
                CloseDB();

                Session["empIDSelected"] = empID;
            }
            // Writes the resolved id and name back to the search boxes, so a blank box is filled
            // with the remembered employee.
            if (!string.IsNullOrEmpty(empID))
            {
                txtEmployeeIDSearch.Text = empID;
            }
            if (!string.IsNullOrEmpty(empName))
            {
                txtEmployeeSearchName.Text = empName;
            }
        }

        #endregion
    }
}
