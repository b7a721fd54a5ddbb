/*
 * Reactivates a resigned employee inside one database transaction and then rebuilds that
 * employee's payroll setup for the year. Page_Load reads the payroll year, cycle, period and
 * company from the session tokens. For the LORREVEX customization it also prefills the form from
 * the resignation record and picks a REJOIN or REINSTATE code from the months since termination.
 * The activate button checks the subscribed headcount, resets the EMPLOYEE termination fields, may
 * change the IR21 flag, marks the termination record as re-employment and commits. After the
 * commit it derives the pay group, cost centre, calendar and week details through shared instance
 * fields, then writes audit rows and updates the session headcount.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class ActivateEmployee : EPayrollBasePage
    {
        private EmployeeAdapter adtEmp = new EmployeeAdapter();
        private EMSGlobal adtGlobal = new EMSGlobal();
        Library lib = new Library();
        private SetupAdapter adtSetup = new SetupAdapter();
        /// <summary>
        /// Pay group, cost centre and department of the employee being activated.
        /// GetPayGroupByEmpNO fills them and every later calendar step reads them, so that call
        /// must come first.
        /// </summary>
        private string sPaygroup = string.Empty;
        private string sCostCentre = string.Empty;
        private string sDepartment = string.Empty;
        /// <summary>
        /// Payroll year taken from the login token. The pay group queries and the calendar convert
        /// it with ToInt, and the stored procedure receives it as text.
        /// </summary>
        private string syear;
        private string sCompany;
        private string empID;
        /// <summary>
        /// Date range for calendar generation. It starts as 1 January and 31 December of syear. It
        /// is then replaced by the pay group's earliest transaction start and latest transaction
        /// end, or by the master dates when either lookup fails.
        /// </summary>
        private DateTime startDate;
        private DateTime endDate;

        /// <summary>
        /// Formula codes and work-time figures. getPayGroupMasterByPayGroup copies them from the
        /// pay group master row and UpdateEmployeePayGroup writes them to the employee.
        /// </summary>
        private string dailyRateFormula = string.Empty;
        private string nplDailyFormula = string.Empty;
        /// <summary>
        /// URL-decoded employee number from the isResignEmp query string, used to load resignation
        /// data on first load.
        /// </summary>
        private string isResignEmp;
        private string sCycle;
        private string sPeriod;
        private int hrWorkPerYear;
        private double dayWorkperWeek;
        private string userID = string.Empty;
        /// <summary>
        /// User recorded in audit rows. It falls back to the login employee number when the payroll
        /// token has no user id.
        /// </summary>
        private string epayrollUserID = string.Empty;
        /// <summary>
        /// Whole months from the termination date to the current period, held as text. It stays
        /// empty when no resignation row is found.
        /// </summary>
        private string resigned_month = string.Empty;


        AUDIT auditmain;
        LoginToken loginToken;
        EPayrollToken ePayrollToken;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region variables
            if (Session["LoginToken"] != null)
            {
                syear = ((LoginToken)this.Session["LoginToken"]).Year;
                // Without a payroll year the method returns here, so the search dialog wiring and
                // the field hiding below are skipped as well.
                if (!string.IsNullOrEmpty(syear))
                {
                    // Convert.ToDateTime uses the current culture, so the "31/12/" string parses
                    // only where the day is written first.
                    startDate = Convert.ToDateTime("01/01/" + syear);
                    endDate = Convert.ToDateTime("31/12/" + syear);
                }
                else return;
                sCycle = ((LoginToken)this.Session["LoginToken"]).Cycle;
                sPeriod = ((LoginToken)this.Session["LoginToken"]).Period;
            }
            if (Session["EPayrollToken"] != null)
            {
                sCompany = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
            }

            if (this.Request.QueryString["isResignEmp"] != null)
            {
                isResignEmp = Server.UrlDecode(Request.QueryString["isResignEmp"].ToString());
            }
            #endregion

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            if (Session["LoginToken"] != null)
            {
                userID = loginToken.EmpNo;
            }

            if (Session["EPayrollToken"] != null)
            {
                epayrollUserID = ePayrollToken.SUserId;
            }
            if (string.IsNullOrEmpty(epayrollUserID)) epayrollUserID = userID;

            CheckForDataChanges = false;
            if (!IsPostBack)
            {
                // Cleared on first load so a month gap exists only when a resignation row supplied
                // one. The click handler treats an empty value as no gap.
                hfTermonth.Value = "";
                // In the LORREVEX variant the page is opened with the resigned employee's number in the
                // query string. The fields are prefilled and locked, and the reason code is fixed
                // by the month gap.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    System.Data.DataTable resignationData = new System.Data.DataTable();
                    base.OpenDB();
                    // Fills resignationData for the employee named in isResignEmp. On failure it
                    // shows the adapter message and skips the rest of the first-load setup.
                    if (!adtEmp.GetResignationInfo(ref base.DbConn, isResignEmp, ref resignationData))
                    {
                        MsgBox.MsgPrompt(this.Page, adtEmp.ErrMsg);
                        return;
                    }
                    base.CloseDB();

                    DateTime hireddate;

                    hireddate = new DateTime();

                    if (resignationData != null && resignationData.Rows.Count > 0)
                    {
                        txtEmployee.Text = resignationData.Rows[0]["EMP_NO"].ToString().Trim();
                        txtEmployeeName.Text = resignationData.Rows[0]["EMP_NAME"].ToString().Trim();
                        txtResignReason.Text = resignationData.Rows[0]["REASON"].ToString().Trim();
                        hireddate = Convert.ToDateTime(resignationData.Rows[0]["HIRED_DATE"]);
                        DateTime terminationdate = Convert.ToDateTime(resignationData.Rows[0]["TERMINATION_DATE"]);
                        hfHiredDate.Value = hireddate.ToShortDateString();
                        btnActivateResignEmp.Enabled = true;
                        this.chkActivate.Visible = false;
                        txtEmployee.Enabled = false;
                        btnEmployeeSearch.Disabled = true;
                        txtEmployeeName.Enabled = false;
                        // The login period is read as a year from its first four characters and a
                        // month from the next two, and the days are ignored. Example: period
                        // 202405 and a termination in October 2023 give (2024 - 2023) * 12 + 5 -
                        // 10 = 7 months.
                        DateTime date = Convert.ToDateTime(LoginSession.Period.Substring(0, 4).ToString() + '/' + LoginSession.Period.Substring(4, 2));
                        resigned_month = ((date.Year - terminationdate.Year) * 12 + date.Month - terminationdate.Month).ToString();
                        hfTermonth.Value = resigned_month.ToString();
                    }
                    // The code box is read-only in the browser because the code follows from the
                    // month gap.
                    txtCode.Attributes.Add("readonly", "readonly");
                    if (resigned_month != string.Empty)
                    {
                        // A gap above 6 months is a rejoin, and the effective date later replaces
                        // the hire date. A gap of 6 or fewer is a reinstatement that keeps the
                        // original hire date. So 7 gives REJOIN and 6 gives REINSTATE.
                        if (Convert.ToInt16(resigned_month) > 6)
                        {
                            txtCode.Text = "REJOIN";
                            txtEffectiveDate.Text = DateTime.Now.ToShortDateString();
                        }
                        else
                        {
                            txtCode.Text = "REINSTATE";
                            hfHiredDate.Value = hireddate.ToShortDateString();
                            txtEffectiveDate.Text = DateTime.Now.ToShortDateString();
                        }
                    }

                }
            }
            // Effective date and reason code apply only to the LORREVEX variant.
            if (EPayrollSession.Customize_Company != "LORREVEX")
            {
                txtEffectiveDate.Visible = false;
                this.lblEffectiveDate.Visible = false;
                txtCode.Visible = false;
            }
            // Makes btnEmployeeSearch open the employee search page in a 685 by 500 dialog with a
            // fade effect, passing the param=RS query value unchanged.
            JQueryDialogAppendIFrame("btnEmployeeSearch", "Employee Search", 685, 500, false, false,
                JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "../PayrollSetup/EmployeeSearch.aspx?param=RS");
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Callable from client script. It returns "0" for an empty employee number and null if
        /// either lookup throws. Otherwise it returns the reason and the IR21 indicator joined by
        /// '$'.
        /// </summary>
        [System.Web.Services.WebMethod()]
        [System.Web.Script.Services.ScriptMethod()]
        //Query Database to get the resignation reason and IR21 indicator
        public static string GetResignationReason(string empno)
        {
            string retValue = "0";

            EmployeeAdapter adpt = new EmployeeAdapter();
            if (string.IsNullOrEmpty(empno))
            {
                return retValue;
            }
            else
            {
                DbConnect _DbConn = new DbConnect();
                // A static method has no page instance, so it opens its own connection from the
                // session DbToken. The finally block closes and disposes that connection on every
                // path, including the null return.
                _DbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as Lorrerex.DbUtil.DbToken);
                try
                {
                    string res = adpt.GetResignationReason(ref _DbConn, empno);
                    string ir21Indicator = adpt.GetIr21Indicator(ref _DbConn, empno);
                    retValue = res + '$' + ir21Indicator;
                }
                catch
                {
                    return null;
                }
                finally
                {
                    _DbConn.CloseConnection();
                    _DbConn.Dispose();
                    _DbConn = null;
                }
                return retValue;
            }
        }

        protected void btnActivateResignEmp_Click(object sender, EventArgs e)
        {
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                // Only the customized flow needs an effective date, because that date feeds the
                // hire date and the record written before the commit.
                if (txtEffectiveDate.Text == string.Empty)
                {
                    base.MsgBoxPayroll(this.Page, MessageIcon.Warning, "Effective date is required.", false, null);
                    return;
                }
            }

            int iHeadCount = EPayrollSession.iHeadCount;
            int iSubscribedHeadCount = EPayrollSession.iHeadCountSubscribed;

            if (!EPayrollSession.SkipHeadCountChecking)
            {
                //check if already hit maximum headcount
                int iMax = iSubscribedHeadCount - iHeadCount;
                // iMax is the remaining subscribed headcount. Example: 100 subscribed and 95 in
                // use give 5, which shows an info notice and continues. Zero or less stops the
                // activation.
                if (iMax <= 0)
                {
                    string sMsg = "Dear Customer, you already hit the maximum headcount that you have subscribed.\\n " +
                    "Kindly contact Fabrikam Solutions to upgrade headcount.";

                    base.MsgBoxPayroll(this.Page, MessageIcon.Warning, sMsg, false, null);
                    return;
                }
                else if (iMax <= 10 && iMax > 0)
                {
                    string sMsg = "Dear Customer, you only have " + iMax.ToString() + " available headcount before hit the maximum headcount that you have subscribed.\\n" +
                        "Kindly contact Fabrikam Solutions to upgrade headcount.";

                    base.MsgBoxPayroll(this.Page, MessageIcon.Info, sMsg, false, null);
                }
            }

            base.OpenDB();

            #region BEGIN DbTrans
            // Everything up to TransCommit runs in this transaction. Each failure branch inside
            // the try rolls back and closes the connection before returning.
            base.DbConn.TransBegin();
            #endregion EBGIN DbTrans

            empID = this.txtEmployee.Text.Trim();

            bool bActiveEmp = false;
            // Read before the update clears it, so the audit row after the commit can record the
            // old termination date.
            DateTime dtTerminationDate = adtEmp.GetTerminationDate(ref base.DbConn, empID);
            #region check if record exist
            // Looks up EMP_NO in EMPLOYEE. bActiveEmp is set when TERMINATION_STATUS equals AC,
            // and that case is rejected as an already active employee.
            bool bHasRecord = adtGlobal.CheckHasRecord(ref base.DbConn, true, ref bActiveEmp, "EMPLOYEE"
                                , "EMP_NO", "TERMINATION_STATUS", empID, "AC");
            if (!bHasRecord)
            {
                MsgBox.MsgPrompt(this.Page, "Invalid Employee No.");
                base.CloseDB();
            }
            else if (bActiveEmp)
            {
                JqueryMsgBox(this.Page, false, empID.ToUpper() + " is already active employee. Request failed."
                                             , "ACTIVATE EMPLOYEE", false);
            }
            #endregion check if record exist
            else if (empID == string.Empty)
            {
                MsgBox.MsgPrompt(this.Page, "Please select emplopyee record.");
            }
            else
            {
                bool bCommitted = false;
                try
                {
                    Dictionary<string, object> wCmd = new Dictionary<string, object>();
                    wCmd.Add("EMP_NO", this.txtEmployee.Text.Trim());

                    Dictionary<string, object> fData = new Dictionary<string, object>();
                    // Resets the termination columns: the status goes back to AC, the last payment
                    // and termination dates become database null, and the reason code becomes
                    // empty.
                    fData.Add("TERMINATION_STATUS", "AC");
                    fData.Add("LAST_PAYMENT_DATE", DBNull.Value);
                    fData.Add("TERMINATION_DATE", DBNull.Value);
                    fData.Add("REASON_TERMINATE_CODE", string.Empty);
                    fData.Add("LASTUPDATEDATE", DateTime.Now);

                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        // hfTermonth carries the month gap from first load. Above 6 months the
                        // hire date becomes the effective date. Otherwise hfHiredDate still holds
                        // the original hire date set on load.
                        if (hfTermonth.Value != string.Empty)
                        {
                            if (Convert.ToInt16(hfTermonth.Value) > 6)
                            {
                                hfHiredDate.Value = txtEffectiveDate.Text;
                            }
                        }

                        //Per Jira issue RD1-1140,special charges for reine/rejoin employee doing this.
                        fData.Add("HIRED_DATE", Convert.ToDateTime(hfHiredDate.Value));
                    }
                    #region UPDATE EMPLOYEE TABLE
                    bool bSuccess = adtEmp.UpdateEmpProfile(ref base.DbConn, true, fData, wCmd);
                    if (!bSuccess)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }
                    #endregion UPDATE EMPLOYEE TABLE

                    // The hidden input holds the IR21 value shown when the employee was picked.
                    // EMPMISC is updated and audited only when the dropdown differs from that
                    // value.
                    if (inputIr21Indi.Value != ddlSRIR21Indicator.SelectedValue)
                    {
                        wCmd = new Dictionary<string, object>();
                        wCmd.Add("EMP_NO", this.txtEmployee.Text.Trim());

                        fData = new Dictionary<string, object>();
                        fData.Add("IR21", ddlSRIR21Indicator.SelectedValue);

                        bSuccess = adtEmp.UpdateEmpMisc(ref base.DbConn, true, fData, wCmd);
                        if (!bSuccess)
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                        auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                        auditmain.Generate("EMPMISC", "IR21", inputIr21Indi.Value, ddlSRIR21Indicator.SelectedValue, epayrollUserID, DateTime.Now, empID, "ACTIVATE", "Exclude from IRAS", "", sPeriod, sCycle);
                        auditmain = null;
                    }
                    #region UPDATE EMLTERMINATION
                    // wCmd still filters by EMP_NO here, whether it is the first dictionary or the
                    // one rebuilt for the IR21 update.
                    Dictionary<string, object> fData2 = new Dictionary<string, object>();
                    fData2.Add("IS_REEMPLOYMENT", "T");
                    fData2.Add("REASON", this.txtReEmploymentReason.Text);

                    bSuccess = adtEmp.UpdateTermination(ref base.DbConn, true, fData2, wCmd);
                    if (!bSuccess)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }

                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        // Called before the commit with the same connection object, passing the
                        // effective date and the REJOIN or REINSTATE code.
                        adtEmp.LoadLatestRecordByEmpNoOrderByEffDateAndIDMCDAndInsert(this.txtEmployee.Text, EPayrollSession.ProfileEmpNo, Convert.ToDateTime(txtEffectiveDate.Text), txtCode.Text, true, DbConn);
                    }
                    #endregion UPDATE EMLTERMINATION

                    DbConn.TransCommit();
                    // From here on the employee update is permanent, and bCommitted keeps the
                    // outer catch from attempting a rollback.
                    bCommitted = true;

                    #region GENERATE EMPLOYEE CALENDAR
                    //GENERATE EMPLOYEE CALENDAR
                    try
                    {
                        // Order matters. The pay group and cost centre fields come first, and the
                        // master row then supplies the formulas and the date range. Only after
                        // that are the employee, calendar and week details written. These steps
                        // run after the commit, so a failure here leaves the employee active.
                        GetPayGroupByEmpNO(empID);
                        GenerateCostCentre();
                        getPayGroupMasterByPayGroup(sPaygroup);
                        UpdateEmployeePayGroup();
                        GenerateEmployeeCalendar(this.sPaygroup, empID
                                            , this.startDate, this.endDate);
                        CheckEmployeePayGroupDetails();
                        IniEmpServ(ref base.DbConn);
                    }
                    catch (Exception eErr)
                    {
                        MsgBox.ErrPrompt(this.Page, eErr.ToString());
                        base.CloseDB();
                    }
                    #region AUDIT:ACTIVATE RESIGNED EMPLOYEE
                    // Writes two audit rows: one for the activation itself, and one recording the
                    // old termination date against an empty new value.
                    auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                    auditmain.Generate("EMPLOYEE", "EMP_NO", this.txtEmployee.Text, this.txtEmployee.Text, epayrollUserID, DateTime.Now, empID, "ACTIVATE", "Activate Resigned Staff.", "", sPeriod, sCycle);
                    auditmain.Generate("EMPLOYEE", "TERMINATION_DATE", dtTerminationDate.ToShortDateString(), "", epayrollUserID, DateTime.Now, empID, "ACTIVATE", "Activate Resigned Staff.", "", sPeriod, sCycle);
                    auditmain = null;
                    #endregion AUDIT:ACTIVATE RESIGNED EMPLOYEE
                    #endregion GENERATE EMPLOYEE CALENDAR
                    base.CloseDB();

                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        if (hfTermonth.Value != string.Empty)
                        {
                            // Only a gap of more than 12 months adds to the session headcount in
                            // this variant. Non-LORREVEX activations always add one.
                            if (Convert.ToInt16(hfTermonth.Value) > 12)
                            {
                                iHeadCount = iHeadCount + 1;
                                ((EPayrollToken)Session["EpayrollToken"]).iHeadCount = iHeadCount;
                            }
                        }
                        Session["newempno"] = txtEmployee.Text;
                        Session["newempname"] = txtEmployeeName.Text;
                        // LORREVEX activations continue on the career page, with the employee number
                        // and name passed through the session.
                        string sLink = "../LORREVEX/N_Career_LORREVEX.aspx?param=activate";
                        Response.Redirect(sLink, true);
                    }
                    else
                    {
                        // The session headcount grows by one, so the next headcount check counts
                        // this employee.
                        iHeadCount = iHeadCount + 1;
                        ((EPayrollToken)Session["EpayrollToken"]).iHeadCount = iHeadCount;
                        base.MsgBoxPayroll(this.Page, MessageIcon.Info, "Employee Activated.<br>[" + txtEmployee.Text + " ] record will be available in next login.", false, null);
                        txtEmployee.Text = "";
                        chkActivate.Checked = false;
                    }

                }
                catch (Exception ex)
                {
                    if (!bCommitted) DbConn.TransRollback();
                    base.CloseDB();
                    MsgBox.ErrCatch(this.Page, ex);
                }
            }
        }
        /// <summary>
        /// Fills sPaygroup, sCostCentre and sDepartment through ref parameters. On failure it only
        /// prompts and closes the connection, and the caller carries on.
        /// </summary>
        protected void GetPayGroupByEmpNO(string empid)
        {
            string empCode = string.Empty;

            bool bFlag = adtEmp.getPayGroupCostCenterAndDepartment(ref base.DbConn, empid, ref sPaygroup, ref sCostCentre, ref sDepartment);
            if (!bFlag)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
            }
        }
        /// <summary>
        /// Narrows startDate and endDate to the pay group's earliest transaction start and latest
        /// transaction end for syear, with ResetDateTime applied. If either lookup fails, both
        /// dates come from the master's STARTDATE and ENDDATE instead. It also copies the rate
        /// formula codes, hours per year and days per week from the master row.
        /// </summary>
        protected void getPayGroupMasterByPayGroup(string spaygroup)
        {

            _PGRP_TRX _paymenttrx;
            bool btrxdate;
            btrxdate = true;
            try
            {
                //25/01/2023 - get min date
                _paymenttrx = new _PGRP_TRX(DbConn.dbConn, DbConn.dbTrans);
                if (_paymenttrx.LoadMinDate(spaygroup, syear.ToInt())) startDate = lib.ResetDateTime(_paymenttrx.START_DATE);
                else btrxdate = false;
                // Clears the rows from the minimum-date load before the same object is reused for
                // the maximum-date load.
                if (_paymenttrx.RowCount > 0) _paymenttrx.ClearDataSet();
                if (_paymenttrx.LoadMaxDate(spaygroup, syear.ToInt()))endDate = lib.ResetDateTime(_paymenttrx.END_DATE);
                else btrxdate = false;
                _paymenttrx = null;

                bool bFlag = adtEmp.getPayGroupMasterByPayGroupAndYear(ref base.DbConn, "dtPayGroupMaster"
                                            , spaygroup, this.syear.ToInt());
                // When the master table is missing or empty, the formula fields stay empty. The
                // dates then keep whatever the transaction lookups or Page_Load set.
                if (DbConn.dbDataSet.Tables["dtPayGroupMaster"] != null &&
                    DbConn.dbDataSet.Tables["dtPayGroupMaster"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtPayGroupMaster"].Rows[0];
                    if (!bFlag)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        base.CloseDB();
                        return;
                    }
                    dailyRateFormula = dr["DAILYRATEFORMULA"].ToString().Trim();
                    nplDailyFormula = dr["NPLFORMULA"].ToString().Trim();
                    hrWorkPerYear = ConvertUtil.ConvertObjToInt(dr["HOURWORKPERYEAR"]);
                    dayWorkperWeek = ConvertUtil.ConvertObjToInt(dr["DAYWORKPERWEEK"]);
                    if (!btrxdate)
                    {
                        startDate = ConvertUtil.ConvertObjToDateTime(dr["STARTDATE"]);
                        endDate = ConvertUtil.ConvertObjToDateTime(dr["ENDDATE"]);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.ToString());
                base.CloseDB();
            }
        }

        /// <summary>
        /// Writes the pay group and master values onto the EMPLOYEE row for empID. It must follow
        /// getPayGroupMasterByPayGroup, or the formula codes and work figures are still empty.
        /// </summary>
        protected void UpdateEmployeePayGroup()
        {
            #region UPDATE EMPLOYEE TABLE
            Dictionary<string, object> wCmd = new Dictionary<string, object>();
            wCmd.Add("EMP_NO", empID);

            Dictionary<string, object> fData = new Dictionary<string, object>();
            fData.Add("PAY_GROUP", this.sPaygroup);
            fData.Add("DAYRATE_FMLR_CODE", this.dailyRateFormula);
            fData.Add("NPLRATE_FMLR_CODE", this.nplDailyFormula);
            fData.Add("HRS_WORK_PERYEAR", ConvertUtil.ConvertObjToDouble(this.hrWorkPerYear));
            fData.Add("DAY_WORK_PERWEEK", ConvertUtil.ConvertObjToDouble(this.dayWorkperWeek));

            bool bSuccess = adtEmp.UpdateEmpProfile(ref base.DbConn, true, fData, wCmd);
            if (!bSuccess)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
            }
            #endregion UPDATE EMPLOYEE TABLE
        }
        /// <summary>
        /// Hands the work to the EMPLOYEE object on the page's current connection and transaction,
        /// passing the year from syear and the range set earlier.
        /// </summary>
        protected void GenerateEmployeeCalendar(string spaygroup, string empid, DateTime startdate, DateTime enddate)
        {
            EMPLOYEE _employee = new EMPLOYEE(DbConn.dbConn, DbConn.dbTrans);
            _employee.CalculateCalendar(this.syear.ToInt(), spaygroup, empid, startdate, enddate);
        }

        /// <summary>
        /// Returns false with a prompt when a lookup fails or the pay group has no details for the
        /// year. Otherwise it checks the employee's existing week rows, may delete one, and copies
        /// the pay group's week rows through setEmployeePayGroupDetails.
        /// </summary>
        private bool CheckEmployeePayGroupDetails()
        {
            try
            {

                #region PAYGROUPDETAILS
                bool bFlag = adtEmp.getPayGroupDetailsByPayGroup(ref base.DbConn, "PAYGROUPDETAILS", true
                                                            , this.sPaygroup, this.syear.ToInt());
                System.Data.DataTable dtPayGroupDetails = DbConn.dbDataSet.Tables["PAYGROUPDETAILS"];
                if (!bFlag)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    base.CloseDB();
                    return false;
                }

                if (!(dtPayGroupDetails.Rows.Count > 0))
                {
                    MsgBox.ErrPrompt(this.Page, this.syear + " Paygroup does not setup yet!");
                    base.CloseDB();
                    return false;
                }

                // Only the first row's year and paygroup are used to look up the employee's
                // existing rows.
                int pgdYear = Convert.ToInt32(dtPayGroupDetails.Rows[0]["YEAR"]);
                string pgdPaygroup = dtPayGroupDetails.Rows[0]["PAYGROUP"].ToString().Trim();
                #endregion PAYGROUPDETAILS

                bFlag = adtEmp.getEmpPayGroupDetails(ref base.DbConn, "EMPPAYGROUPDETAILS", true
                                                            , pgdPaygroup, pgdYear, empID);
                if (!bFlag)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    base.CloseDB();
                    return false;
                }
                System.Data.DataTable dtEmpPGDetails = DbConn.dbDataSet.Tables["EMPPAYGROUPDETAILS"];

                if (dtEmpPGDetails.Rows.Count < 1)
                {
                    setEmployeePayGroupDetails();
                }
                else
                {
                    string empyear = dtEmpPGDetails.Rows[0]["PAYGROUP"].ToString().Trim();
                    int emppaygroup = Convert.ToInt32(dtEmpPGDetails.Rows[0]["YEAR"]);
                    string empno = dtEmpPGDetails.Rows[0]["EMP_NO"].ToString().Trim();

                    // True when the year matches, when the paygroup matches, or when the stored
                    // employee number equals empID. In that case the found row is deleted before
                    // the copy; otherwise the copy runs with no delete.
                    if (!(pgdYear != emppaygroup && pgdPaygroup != empyear) || empno == empID)
                    {
                        Dictionary<string, object> wCmd = new Dictionary<string, object>();
                        wCmd.Add("EMP_NO", empno);
                        wCmd.Add("PAYGROUP", empyear);
                        wCmd.Add("YEAR", emppaygroup);

                        bool bSuccess = adtEmp.DeleteEmpPayGroupDetails(ref DbConn, true, wCmd);
                        if (!bSuccess)
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            base.CloseDB();
                            return false;
                        }
                    }
                    setEmployeePayGroupDetails();
                }

                return true;

            }
            catch (Exception e)
            {
                MsgBox.ErrCatch(this.Page, e);
                base.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Re-reads PAYGROUPDETAILS for sPaygroup and the year, then inserts one employee row per
        /// week row. Each insert copies the paygroup, year, week number and the DAY1 to DAY10
        /// values. It stops at the first failed insert, and rows already inserted are kept.
        /// </summary>
        public void setEmployeePayGroupDetails()
        {

            bool bFlag = adtEmp.getPayGroupDetailsByPayGroup(ref base.DbConn, "PAYGROUPDETAILS", true
                                                        , sPaygroup, this.syear.ToInt());
            System.Data.DataTable dtPayGroupDetails = DbConn.dbDataSet.Tables["PAYGROUPDETAILS"];

            if (!bFlag)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();

            }
            else
            {
                for (int i = 0; i < dtPayGroupDetails.Rows.Count; i++)
                {
                    int pgdYear = Convert.ToInt32(dtPayGroupDetails.Rows[i]["YEAR"]);
                    string pgdPaygroup = dtPayGroupDetails.Rows[i]["PAYGROUP"].ToString().Trim();
                    int pgdWeekNumber = Convert.ToInt32(dtPayGroupDetails.Rows[i]["WEEKNUMBER"]);
                    string pgdDay1 = dtPayGroupDetails.Rows[i]["DAY1"].ToString().Trim();
                    string pgdDay2 = dtPayGroupDetails.Rows[i]["DAY2"].ToString().Trim();
                    string pgdDay3 = dtPayGroupDetails.Rows[i]["DAY3"].ToString().Trim();
                    string pgdDay4 = dtPayGroupDetails.Rows[i]["DAY4"].ToString().Trim();
                    string pgdDay5 = dtPayGroupDetails.Rows[i]["DAY5"].ToString().Trim();
                    string pgdDay6 = dtPayGroupDetails.Rows[i]["DAY6"].ToString().Trim();
                    string pgdDay7 = dtPayGroupDetails.Rows[i]["DAY7"].ToString().Trim();
                    string pgdDay8 = dtPayGroupDetails.Rows[i]["DAY8"].ToString().Trim();
                    string pgdDay9 = dtPayGroupDetails.Rows[i]["DAY9"].ToString().Trim();
                    string pgdDay10 = dtPayGroupDetails.Rows[i]["DAY10"].ToString().Trim();

                    Dictionary<string, object> wData = new Dictionary<string, object>();
                    wData.Add("PAYGROUP", pgdPaygroup);
                    wData.Add("YEAR", pgdYear);
                    wData.Add("WEEKNUMBER", pgdWeekNumber);
                    wData.Add("EMP_NO", empID);
                    wData.Add("DAY1", pgdDay1);
                    wData.Add("DAY2", pgdDay2);
                    wData.Add("DAY3", pgdDay3);
                    wData.Add("DAY4", pgdDay4);
                    wData.Add("DAY5", pgdDay5);
                    wData.Add("DAY6", pgdDay6);
                    wData.Add("DAY7", pgdDay7);
                    wData.Add("DAY8", pgdDay8);
                    wData.Add("DAY9", pgdDay9);
                    wData.Add("DAY10", pgdDay10);

                    bFlag = adtEmp.InsertEmpPayGroupDetails(ref DbConn, true, wData);
                    if (!bFlag)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        base.CloseDB();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds cost centre rows for the current calendar year rather than syear. Indexes 0 and
        /// 11 of the period list are used as the first and last periods, so the list needs at least
        /// 12 entries.
        /// </summary>
        protected void GenerateCostCentre()
        {
            bool check = false;
            int iStartYear = Convert.ToDateTime(DateTime.Now).Year;
            int iEndYear = Convert.ToDateTime(DateTime.Now).Year;
            List<string> periodinrange = new List<string>();
            periodinrange = lib.PeriodInYearRange(iStartYear, iEndYear);
            string ecostctrStartDate = periodinrange[0].ToString();
            string ecostctrEndDate = periodinrange[11].ToString();

            // When exactly 12 cost centre rows already exist in the range, nothing is changed.
            bCheckCostCentre(ecostctrStartDate, ecostctrEndDate, empID, ref check);

            if (!check)
            {
                // An empty cost centre or department is stored as NONE.
                if (string.IsNullOrEmpty(sCostCentre)) sCostCentre = "NONE";
                if (string.IsNullOrEmpty(sDepartment)) sDepartment = "NONE";

                // Existing rows in the period range are removed first so a partial set is
                // replaced. Each period then gets one row at 100 percent.
                bool bSuccess = adtSetup.DeleteCostCentreByPeriod(ref base.DbConn, false
                            , ecostctrStartDate, ecostctrEndDate, empID);
                if (!bSuccess)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                for (int i = 0; i < periodinrange.Count; i++)
                {
                    Dictionary<string, object> fData = new Dictionary<string, object>();
                    fData.Add("EMPCODE", empID);
                    fData.Add("PERIOD", periodinrange[i].ToString());
                    fData.Add("COST_CENTRE", sCostCentre);
                    fData.Add("D_PERCENT", "100");
                    fData.Add("DEPARTMENT", sDepartment);

                    bool bInsert = adtEmp.InsertCostCtr(ref DbConn, true, fData);
                    if (!bInsert)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sets bHasRecord to true only when the COSTCTR count for empno between the two periods is
        /// exactly 12, so 11 or 13 rows are treated as missing. On a query failure it prompts and
        /// leaves bHasRecord unchanged.
        /// </summary>
        protected void bCheckCostCentre(string periodstart, string periodend, string empno, ref bool bHasRecord)
        {
            DataTable dtTable = new DataTable();
            string sCost = "SELECT COUNT(EMPCODE)AS ECOUNT FROM COSTCTR WHERE EMPCODE='" + SqlQuote(empno) + "' AND PERIOD BETWEEN '" + SqlQuote(periodstart) + "' AND '" + SqlQuote(periodend) + "'"; 
            bool bFlag = DbConn.OpenTable(sCost, ref dtTable);
            if (!bFlag)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
            }
            else
            {
                if (dtTable != null && dtTable.Rows.Count > 0)
                {
                    int iCount = Convert.ToInt16(dtTable.Rows[0]["ECOUNT"].ToString());
                    if (iCount == 12)
                    {
                        bHasRecord = true;
                        return;
                    }
                }
                bHasRecord = false;
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside the quoted literals of the query
        /// above. A null value becomes an empty string.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs SP_INSERT_EMPLOYEES_EMPSERV_CONV_PER with the employee number and syear as
        /// STARTYEAR. On failure it copies the connection's message to ErrMsg. The click handler
        /// ignores the returned flag.
        /// </summary>
        public bool IniEmpServ(ref DbConnect DbConn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("EMP_NO", txtEmployee.Text);
            param.Add("STARTYEAR", syear);

            bool boolean = false;

            boolean = DbConn.ExecuteStoredProcedure("SP_INSERT_EMPLOYEES_EMPSERV_CONV_PER", param);
            if (!boolean)
            {
                ErrMsg = DbConn.ErrMsg;
                return boolean;
            }
            else
                return boolean;
        }
    }
}
