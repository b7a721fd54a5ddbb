/*
 * Sets up the year after the login year (the target year) by copying or generating payroll setup
 * data, one section for each ticked checkbox. Page_Load runs on every request and refills the
 * shared fields (target year, period, cycle, user, country) from session tokens.
 * pbProgress_RunTask opens DbConn, turns the employee query into the quoted EmpNo list, then runs
 * each checked section in a fixed order, each reporting a progress milestone. If the task stops
 * before the end, its finally block rolls back the shared transaction. btnCancelProcess_Click
 * deletes the target year's data, and btnAfterProcess_Click stores a list of employees missing
 * EMPSERV rows for btnDownloadMissingEmpNo_Click.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using System.Collections.Generic;
using Lorrerex.DataUtil;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using System.Linq;
using System.Threading;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Text;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class InitializeNewYear : EPayrollBasePage
    {


        /// <summary>
        /// Output table for the adapter's GetEmployeeByPayGroup calls. It is refilled for each pay
        /// group and cleared once that group's employees are processed.
        /// </summary>
        DataTable dtEmp = null;
        string epayrollUserID = string.Empty;
        string sCycle = string.Empty;
        string sPeriod = string.Empty;
        string userID = string.Empty;
        string sLoginYear = string.Empty;
        string sCountry = string.Empty;
        /// <summary>
        /// Body of a SQL IN list built in pbProgress_RunTask, such as A01','O''B. The outer quotes
        /// are added where it is used. When it is empty, sections use their all-employee variants
        /// instead of the query-filtered ones.
        /// </summary>
        string EmpNo = string.Empty;
        /// <summary>
        /// Shared work table. getPayGroupAndEmpNo, InitializeEmpCalendarBulkInsert and the
        /// cost-centre methods each overwrite it, so it only holds the last loader's rows.
        /// pbProgress_RunTask declares its own local dt that hides this field.
        /// </summary>
        DataTable dt;
        /// <summary>
        /// Target year, which is the login year plus one. Page_Load sets it on every request, so
        /// postbacks and the progress task always see a fresh value.
        /// </summary>
        int year;
        /// <summary>
        /// Row count written by the pay-group detail initializers and copied to the caller's ref
        /// argument in InitializeEmployeePayGroup.
        /// </summary>
        int resultEmpPaygroup;
        /// <summary>
        /// Row count written by both cost-centre allocation initializers. It is shared, so the
        /// second call overwrites the first.
        /// </summary>
        int resultcostcentre;
        /// <summary>
        /// Per-row scratch values for the pay-group and employee loops. Each loop iteration
        /// overwrites them, so they hold nothing meaningful between sections.
        /// </summary>
        int iniYear;
        string iniEmpId;
        string iniPaygroup;
        DateTime startDate;
        DateTime endDate;
        DateTime FromDate;
        DateTime ToDate;
        DateTime ToDateLogin;
        bool bWeeklyAutoGenerate = false;
        bool bPh = false;

        /// <summary>
        /// Page-level adapters that every section uses with the shared DbConn. A page instance
        /// lives for one request, so each request gets new ones.
        /// </summary>
        UtilityPayRoll adtUP = new UtilityPayRoll();
        EmployeeAdapter adtEmp = new EmployeeAdapter();
        /// <summary>
        /// Audit writer. Each audit method creates it on the current connection and transaction,
        /// then sets it back to null, so no audit state crosses method calls.
        /// </summary>
        Lorrerex.PayrollCore.BusinessLogic.AUDIT auditmain;
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing token of either kind sends the user to the timeout page. Response.Redirect
            // with only a URL ends the response, so the rest of Page_Load does not run.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            if (Session["LoginToken"] as LoginToken != null)
            {
                // The login token's Year is a string, and it is converted here to an int for date
                // and range arithmetic.
                year = Convert.ToInt32((Session["LoginToken"] as LoginToken).Year);

                //login year
                sLoginYear = (Session["LoginToken"] as LoginToken).Year;
                // Last day of the login year. The EmpServ section formats it as yyyyMM, for
                // example 202312, to choose the PGRP_TRX period whose end date sets who is still
                // employed.
                ToDateLogin = Convert.ToDateTime("31/12/" + sLoginYear);

                // Moves to the target year. For example, login year 2023 gives year 2024, and
                // every section then writes 2024 data while reading 2023 data.
                year += 1;
                txtDatabaseYear.Text = Convert.ToString(year);
                // The textbox shows the target year as read-only in the browser.
                // btnCancelProcess_Click and btnAfterProcess_Click read its text as the YEAR and
                // PERIOD parameters.
                txtDatabaseYear.Attributes.Add("readonly", "readonly");
                FromDate = Convert.ToDateTime("01/01/" + year.ToString());
                ToDate = Convert.ToDateTime("31/12/" + year.ToString());
                sPeriod = (Session["LoginToken"] as LoginToken).Period;
                sCycle = (Session["LoginToken"] as LoginToken).Cycle;
                userID = (Session["LoginToken"] as LoginToken).EmpNo;

            }

            // The EPayrollToken is optional. Without it, sCountry stays empty
            // (InitializeLockCompany receives it) and the audit user falls back to the login
            // employee number below.
            if (Session["EPayrollToken"] as EPayrollToken != null)
            {


                epayrollUserID = (Session["EPayrollToken"] as EPayrollToken).SUserId;
                sCountry = (Session["EPayrollToken"] as EPayrollToken).Country;
            }
            if (String.IsNullOrEmpty(epayrollUserID))
            {
                epayrollUserID = userID;
            }

            // The config flag only changes the EmpServ label text. AuditTrailForParameters logs
            // that label, so the audit records which label was shown.
            if (ConfigurationManager.AppSettings["IniEmpServNew"] != null && ConfigurationManager.AppSettings["IniEmpServNew"] == "1")
            {
                lblEmpServ.Text = "Initialize EmpServ Table (NEW)";
            }



            // The VIEW audit entry is written only on the first GET, inside its own open/close of
            // the connection, so postbacks and the progress task don't repeat it.
            if (!IsPostBack)
            {
                form1.Focus();

                OpenDB();

                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("INITIALIZE NEW YEAR", "INITIALIZE NEW YEAR", "", "", epayrollUserID, DateTime.Now, "", "VIEW", "INITIALIZE NEW YEAR Log in", "", sPeriod, sCycle);
                CloseDB();
            }
            // The bar's range is reset on every request. The EmpServ section later lowers Minimum
            // to 0 so its per-employee percentages can start low.
            pbProgress.Maximum = 100;
            pbProgress.Minimum = 1;

            lblFooterMsg.Text = "";

            // The label follows the same country values that InintilizeCPFLevy branches on. Any
            // country other than SINGAPORE or MALAYSIA shows the income-tax wording.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                lblCpfLevy.Text = "Initialize CPF/Levy Table?";
            }
            else if (EPayrollSession.Country == "MALAYSIA")
            {
                lblCpfLevy.Text = "Initialize Income EPF Table?";
            }
            else
            {
                lblCpfLevy.Text = "Initialize Income Tax Table?";
            }


            // Either a saved XQuery or a user query flag of Y or Q means the run is limited to the
            // employees that GetAllQuery returns in pbProgress_RunTask.
            if ((EPayrollSession.XQuery != string.Empty) || (EPayrollSession.sIsQuery == "Y") || EPayrollSession.sIsQuery == "Q")
            {
                lblFooterMsg.Text = "Initialize new year by QUERY.";
            }

            if ((EPayrollSession.XQuery != string.Empty))
            {
                lblQuery.Text = "Query: " + EPayrollSession.QueryCode;
            }

            // The user-query note is appended after any XQuery text. Y shows ALL and Q shows
            // Query, matching the flag tested just above.
            if ((EPayrollSession.sIsQuery == "Y") || EPayrollSession.sIsQuery == "Q")
            {
                lblQuery.Text += " User Query: " + ((EPayrollSession.sIsQuery == "Y") ? "ALL" : "Query");
            }

            // For the ALL company code the label stays at its markup value, and
            // AuditTrailForParameters logs whatever text it holds.
            if (EPayrollSession.sCompanyCode != "ALL")
            {
                lblCompnay.Text = EPayrollSession.sCompanyCode;
            }

            JqueryConfirmDialog(85);

            JqueryAlertBox(MessageIcon.Info, null);
        }

        /// <summary>
        /// Writes one audit entry for each checked section, with the login year as the old value
        /// and the target year as the new value. It must run while DbConn is still open, because it
        /// writes on DbConn.dbConn and dbTrans. pbProgress_RunTask calls it just before CloseDB.
        /// </summary>
        private void AuditTrailUpdate()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            if (chkIniPayGroup.Checked == true)
            {
                auditmain.Generate("PAYGROUP", "PAYGROUP GENERATE", sLoginYear, year.ToString(), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            }
            if (chkIniEmpCal.Checked == true)
            {
                auditmain.Generate("EMPCLD", "EMPCLD GENERATE", sLoginYear, year.ToString(), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            }
            if (chkIniCpfLevy.Checked == true)
            {
                auditmain.Generate("CPF", "CPF GENERATE", sLoginYear, year.ToString(), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            }
            if (chkIniAllowance.Checked == true)
            {
                auditmain.Generate("ALLOWANCE", "ALLOWANCE GENERATE", sLoginYear, year.ToString(), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            }
            if (chkIniEmpCosCenter.Checked == true)
            {
                auditmain.Generate("COSTCTR", "COSTCTR GENERATE", sLoginYear, year.ToString(), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
                // The special cost-centre section runs only for one Customize_Company value, so
                // its audit entry is written under the same test that pbProgress_RunTask uses.
                if (EPayrollSession.Customize_Company.ToUpper().Trim() == "VELTATRA")
                {
                    auditmain.Generate("COSTCTR_BONUS_SPECIAL", "COSTCTR_BONUS_SPECIAL GENERATE", sLoginYear, year.ToString(), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
                }
            }
            if (chkMisc.Checked == true)
            {
                // The Misc checkbox covers four separate initializations (leave set, batch,
                // company lock and SDF), so four entries are written to match.
                auditmain.Generate("LEAVESET", "LEAVESET GENERATE", sLoginYear, year.ToString(), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
                auditmain.Generate("BATCH", "BATCH GENERATE", sLoginYear, year.ToString(), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
                auditmain.Generate("COMPANIES_COUNTRIES_LOCK", "COMPANIES_COUNTRIES_LOCK GENERATE", sLoginYear, year.ToString(), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
                auditmain.Generate("SDF", "SDF GENERATE", sLoginYear, year.ToString(), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            }
            if (chkIniEmpServ.Checked == true)
            {
                auditmain.Generate("EMPSERV", "EMPSERV GENERATE", sLoginYear, year.ToString(), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            }

            // A closing audit entry using the shorter Generate overload.
            auditmain.Generate(epayrollUserID, DateTime.Now, "", sPeriod, sCycle, "");
            auditmain = null;
        }


        /// <summary>
        /// Records the run's inputs before any section changes data: the target year, each query
        /// filter, the company, and each checkbox's state with its label text as the description.
        /// Country-specific label text from Page_Load flows into the log in this way.
        /// </summary>
        private void AuditTrailForParameters()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("PARAMETERS", lblDatabaseYear.Text, "", txtDatabaseYear.Text, epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            // The XQuery entry keeps the query text itself, so the log shows which employee filter
            // was used.
            if (EPayrollSession.XQuery != string.Empty)
                auditmain.Generate("PARAMETERS", "QUERY FILTERED.", "", "XQUERY", epayrollUserID, DateTime.Now, "", "Initialize New Year", lblQuery.Text, EPayrollSession.XQuery, sPeriod, sCycle);
            if (EPayrollSession.sIsQuery == "Y" || EPayrollSession.sIsQuery == "Q")
                auditmain.Generate("PARAMETERS", "QUERY FILTERED.", "", "UQUERY", epayrollUserID, DateTime.Now, "", "Initialize New Year", lblQuery.Text, EMSGlobal.UserQuery(), sPeriod, sCycle);
            auditmain.Generate("PARAMETERS", "COMPANY SELECTED", "", lblCompnay.Text, epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            auditmain.Generate("PARAMETERS", lblPayGroup.Text, "", ((chkIniPayGroup.Checked == true) ? "Checked" : "Unchecked"), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            auditmain.Generate("PARAMETERS", lblEmpCal.Text, "", ((chkIniEmpCal.Checked == true) ? "Checked" : "Unchecked"), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            auditmain.Generate("PARAMETERS", lblCpfLevy.Text, "", ((chkIniCpfLevy.Checked == true) ? "Checked" : "Unchecked"), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            auditmain.Generate("PARAMETERS", lblAllowance.Text, "", ((chkIniAllowance.Checked == true) ? "Checked" : "Unchecked"), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            auditmain.Generate("PARAMETERS", lblEmpCosCenter.Text, "", ((chkIniEmpCosCenter.Checked == true) ? "Checked" : "Unchecked"), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            auditmain.Generate("PARAMETERS", lblMisc.Text, "", ((chkMisc.Checked == true) ? "Checked" : "Unchecked"), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            auditmain.Generate("PARAMETERS", lblEmpServ.Text, "", ((chkIniEmpServ.Checked == true) ? "Checked" : "Unchecked"), epayrollUserID, DateTime.Now, "", "Initialize New Year", "", "", sPeriod, sCycle);
            auditmain = null;
        }

        #region PROCESS


        private bool getPayGroupAndEmpNo()
        {
            try
            {
                // Loads the target year's pay-group master into the DbConn.dbDataSet table named
                // dtPayGroupEmp. If the adapter reports failure, an exception carrying
                // DbConn.ErrMsg is thrown, so callers get either true or an exception.
                bool result = adtUP.getPaygroupMaster(ref DbConn, "dtPayGroupEmp", year);
                if (!result)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                // The rows are published through the shared dt field, which InitializePGRPTRX and
                // InitializeEmpCalendar then loop over.
                dt = DbConn.dbDataSet.Tables["dtPayGroupEmp"];

                return true;

            }
            catch (Exception ex)
            {
                // Rethrows as a new exception that keeps only the message, which the task's outer
                // catch then shows on the progress bar.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Copies the pay-group master and then the details into the target year and returns their
        /// row counts through the ref arguments. A zero count only raises a message box and does
        /// not stop the run, and the caller tests the counts again to choose its progress text.
        /// </summary>
        private bool InitializePayGroup(ref int resultPgMaster, ref int resultPgDetail)
        {
            bool result = false;
            try
            {
                result = adtUP.IniPayGroupMaster(ref DbConn, year, ref resultPgMaster);
                if (!result)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                // Zero copied master rows means the source year had none. The run continues, and
                // the caller later shows the same notice on the progress bar.
                if (resultPgMaster == 0)
                {
                    MsgBox.MsgPrompt(Page, year.ToString() + " PaygroupMaster not found.");
                }

                result = adtUP.IniPayGroupDetails(ref DbConn, year, ref resultPgDetail);
                if (!result)
                {
                    throw new Exception(DbConn.ErrMsg);
                }
                if (resultPgDetail == 0)
                {
                    MsgBox.MsgPrompt(Page, year.ToString() + " PaygroupMaster not found.");
                }

                // An adapter failure has already thrown by this point, so this returns true.
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Generates the target year's PGRP_TRX rows for each target-year pay-group master row. It
        /// must run after InitializePayGroup, because it reads the master rows that call created.
        /// It returns false when there are no master rows, and the caller turns that into a
        /// not-found message.
        /// </summary>
        private bool InitializePGRPTRX()
        {
            bool result = getPayGroupAndEmpNo();
            if (!result)
            {
                throw new Exception(DbConn.ErrMsg);
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    iniYear = Convert.ToInt32(dr["YEAR"]);
                    iniPaygroup = dr["PAYGROUP"].ToString().Trim();
                    startDate = Convert.ToDateTime(dr["STARTDATE"]);
                    endDate = Convert.ToDateTime(dr["ENDDATE"]);

                    // WEEKSETTING must be exactly "1" after trimming, and ADVANCEDSETTING exactly
                    // "T". Any other value, including empty, gives false.
                    bWeeklyAutoGenerate = dr["WEEKSETTING"].ToString().Trim() == "1";
                    bPh = (dr["ADVANCEDSETTING"].ToString().Trim() == "T" ? true : false);
                    PAYGROUPMASTER pgm = new PAYGROUPMASTER(DbConn.dbConn, DbConn.dbTrans);
                    // A new PAYGROUPMASTER is built for each row on the current connection and
                    // transaction, so each pay group's transactions join the run's transaction.
                    pgm.GeneratePaygroupTRX(iniPaygroup, iniYear, startDate, endDate, bPh, bWeeklyAutoGenerate);

                    // After the pay group's transactions exist, its OT dates are updated from
                    // them, so this order within the loop must stay.
                    adtUP.UpdateOtDateFromPGRPTRx(iniYear, iniPaygroup, ref DbConn);
                }

                result = true;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initializes the statutory tables for the session country. SINGAPORE fills the CPF count
        /// and the FW levy count. INDONESIA and MALAYSIA put their single count into
        /// rowcountFWLevy, and any other country leaves both at zero. The caller chooses its
        /// not-found message from these counts, so an INDONESIA run with zero rows shows the
        /// FW_LEVY wording.
        /// </summary>
        private bool InintilizeCPFLevy(ref int rowcountCPF,ref int rowcountFWLevy)
        {
            Dictionary<string, object> htIn = new Dictionary<string, object>();
            htIn.Add("YEAR", year);

            bool result = false;
            try
            {

            if (EPayrollSession.Country == "SINGAPORE")
            {
                    result = adtUP.IniCPFNew(ref DbConn, year, ref rowcountCPF);
                    if (!result)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }

                    result = adtUP.IniFWLevy(ref DbConn, year, ref rowcountFWLevy);
                    if (!result)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }
            }

            if (EPayrollSession.Country == "INDONESIA")
            {
                        result = adtUP.InitializeIncomeTax(ref DbConn, year, ref rowcountFWLevy);
                        if (!result)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }
            }

            if (EPayrollSession.Country == "MALAYSIA")
            {
                        // The test uses the login year, not the target year. Login year 2017
                        // (target 2018) skips EPF, and login year 2018 (target 2019) runs it.
                        if (Convert.ToInt32(sLoginYear) > 2017)
                        {
                            result = adtUP.InitializeEPF(ref DbConn, year, ref rowcountFWLevy);
                            if (!result)
                            {
                                throw new Exception(DbConn.ErrMsg);
                            }

                        }
            }

                return true;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Copies the previous year's ALLOWNCE rows into the target year in one SQL batch. Only
        /// allowance codes not yet in the target year are copied, so a second run adds nothing for
        /// codes already present. For example, with A and B in 2023 and B already in 2024, only A
        /// is copied.
        /// </summary>
        private bool InitializeAllowance(ref int resultAllowance, bool bWithTrans)
        {
            try
            {
                bool result;

                // The batch selects into a temp table, drops its ID column so the old row IDs are
                // not inserted, restamps YEAR, inserts the rows into ALLOWNCE and drops the temp
                // table. All of this runs as one ExecuteNonQuery call.
                string sSQL = "SELECT * INTO #TMPBIGTABLE FROM ALLOWNCE WHERE [YEAR] = '" + (year - 1).ToString() + "'" +
                            " AND ALLOW_CODE NOT IN (SELECT ALLOW_CODE FROM ALLOWNCE WHERE [YEAR] = '" + year.ToString() + "') " +
                            " ALTER TABLE #TMPBIGTABLE DROP COLUMN ID" +
                            " UPDATE #TMPBIGTABLE  SET [YEAR] = '" + year.ToString() + "' " +
                            " INSERT INTO [ALLOWNCE] SELECT * FROM #TMPBIGTABLE " +
                            " DROP TABLE #TMPBIGTABLE";

                result = DbConn.ExecuteNonQuery(sSQL, bWithTrans);

                // For target year 2021 only: if $DEDNPL in 2021 is not active ('T'), every 2021
                // code that was active in 2020 is set active. ISNULL treats a missing flag as 'F',
                // so a NULL flag also triggers the update.
                if (year == 2021)
                {
                    sSQL = @"IF (SELECT ISNULL(IS_ACTIVE,'F') FROM ALLOWNCE WHERE [YEAR] = '2021' AND ALLOW_CODE ='$DEDNPL') <> 'T' 
                             BEGIN 
                             UPDATE ALLOWNCE SET  IS_ACTIVE = 'T' WHERE ALLOW_CODE IN(SELECT ALLOW_CODE FROM ALLOWNCE WHERE IS_ACTIVE = 'T' AND[YEAR] = '2020') 
                             AND[YEAR] = '2021' 
                             END";
                    result = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
                }

                if (!result)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private bool InitializeLeaveEntitlement(ref int result)
        {
            try
            {
                // Copies the leave set into the target year, returning the row count through the
                // ref argument and throwing with DbConn.ErrMsg on failure.
                bool bResult = adtUP.IniLeaveSet(ref DbConn, year, ref result);
                if (!bResult)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Regenerates employee calendars one pay group at a time. For each target-year pay group,
        /// it loads that group's employees in the group's date range, deletes each employee's
        /// EMP_CLD rows in the range and regenerates them through EMPLOYEE.GenerateCalendar.
        /// Progress is reported as a percentage of the current group's employees. It returns false
        /// when the target year has no pay-group master rows.
        /// </summary>
        protected bool InitializeEmpCalendar(EO.Web.ProgressTaskEventArgs e,ref int empcldCount)
        {
            // This local adapter hides the page field of the same name, so the calls in this
            // method use it.
            EmployeeAdapter adtEmp = new EmployeeAdapter();

            try
            {

                double workPercentage = 0;
                int Percentage = 0;
                bool result = getPayGroupAndEmpNo();
                if (!result)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                // initYear is the source year, one before the target year.
                int initYear = year - 1;

                e.UpdateProgress(1);


                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {

                        e.UpdateProgress(28);
                        
                        iniPaygroup = dr["PAYGROUP"].ToString().Trim();

                        startDate = Convert.ToDateTime(dr["STARTDATE"]);
                        endDate = Convert.ToDateTime(dr["ENDDATE"]);

                        // EmpNo narrows the fetch to the queried employees. When the call fails,
                        // the transaction is rolled back and the connection closed before the
                        // error is thrown.
                        result = adtEmp.GetEmployeeByPayGroup(ref DbConn, false, EmpNo, startDate, endDate, ref dtEmp, iniPaygroup);

                        if (!result)
                        {
                            DbConn.TransRollback();
                            CloseDB();

                            throw new Exception(DbConn.ErrMsg);
                        }

                        // Errors inside this block are caught and dropped, so a failure for one
                        // pay group moves on to the next group, and that group's employees are not
                        // added to empcldCount.
                        try
                        {
                            // A pay group with no employees in its range is skipped.
                            if (dtEmp == null || dtEmp.Rows.Count == 0)
                                continue;

                            int counterForemp = dtEmp.Rows.Count;

                            for (int iRow = 1; iRow <= dtEmp.Rows.Count; iRow++)
                            {
                                iniEmpId = dtEmp.Rows[iRow - 1]["EMP_NO"].ToString().Trim();



                                // The employee's existing rows in the range are deleted first, so
                                // the regeneration below does not stack a second set of days on
                                // top.
                                result = adtEmp.DeleteEmpCldByQuery(ref DbConn, false, startDate, endDate, iniEmpId);

                                if (!result)
                                {
                                    DbConn.TransRollback();
                                    CloseDB();

                                    throw new Exception(DbConn.ErrMsg);
                                }



                                GenerateEmployeeCalendar(year, iniPaygroup, iniEmpId, startDate, endDate);
                                // The percentage covers the current pay group's employees only.
                                // For example, 3 of 12 employees gives 25.
                                workPercentage = Convert.ToDouble(iRow) / Convert.ToDouble(counterForemp) * pbProgress.Maximum;
                                Percentage = Convert.ToInt32(workPercentage);

                                // These nudges move the value off 14, 42, 56, 70, 84 and 100, the
                                // values that the section milestones in pbProgress_RunTask report.
                                // For example, 14 becomes 16 and 100 becomes 99.
                                if (Percentage == 14)
                                    Percentage = Percentage + 2;

                                if (Percentage == 42)
                                    Percentage = Percentage + 2;

                                if (Percentage == 56)
                                    Percentage = Percentage - 1;

                                if (Percentage == 70)
                                    Percentage = Percentage - 1;

                                if (Percentage == 84)
                                    Percentage = Percentage - 1;

                                if (Percentage == 100)
                                    Percentage = Percentage - 1;

                            e.UpdateProgress(Percentage);
                            }

                            dtEmp.Clear();

                            // The count grows by every employee fetched for the group, including
                            // any the loop did not reach.
                            empcldCount = empcldCount + counterForemp;
                        }
                        catch (Exception)
                        {

                        }
                    }

                    e.UpdateProgress(40);

                    return true;
                }
                else
                {

                    return false;
                }




            
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Phase one re-updates the temp calendars of pay groups that have no rows in their new
        /// range. Phase two builds and bulk-inserts each employee's calendar. Any error in phase
        /// two sets ErrMsg and is thrown to the caller.
        /// </summary>
        protected bool InitializeEmpCalendarBulkInsert(EO.Web.ProgressTaskEventArgs e, DataTable dtMainEmp, DataTable dtPgMExisting, ref int empcldCount)
        {
            // This local adapter hides the page field, as in InitializeEmpCalendar.
            EmployeeAdapter adtEmp = new EmployeeAdapter();

            try
            {

                double workPercentage = 0;
                int Percentage = 0;

                int initYear = year - 1;

                e.UpdateProgress(28);

                // The target year's pay-group master, kept as a local table. Both phases look up
                // each pay group's new date range, formulas and ADVANCEDSETTING in it by PAYGROUP.
                DataTable dtPgM = adtEmp.LOAD_PG_MASTER(year, ref DbConn);

                string sIsAdvanceSettings = "F";

                // The previous year's master goes into the DbConn dataset table "dtPgM". That is a
                // different object from the local dtPgM, which holds the target year.
                bool result = adtUP.getPaygroupMaster(ref DbConn, "dtPgM", initYear);

                if (result)
                {
                    dt = DbConn.dbDataSet.Tables["dtPgM"];

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            iniPaygroup = dt.Rows[j]["PAYGROUP"].ToString().Trim();

                            startDate = Convert.ToDateTime(dt.Rows[j]["STARTDATE"]);
                            endDate = Convert.ToDateTime(dt.Rows[j]["ENDDATE"]);
                            sIsAdvanceSettings = dt.Rows[j]["ADVANCEDSETTING"].ToString().Trim();

                            Lorrerex.eSolution.ePayroll.BO.PayGroup objPG = new PayGroup();

                            // Phase one acts only on pay groups that have temp calendar rows in
                            // their old range but none in their target-year range. Those groups
                            // get their temp calendar rebuilt for the target year, so phase two
                            // can update employees from it.
                            if (adtUP.GetCountByPayGroupAndFromToDate(iniPaygroup, startDate, endDate, ref DbConn) > 0)
                            {
                                if (dtPgM != null && dtPgM.Rows.Count > 0)
                                {
                                    DataRow[] arrDrPg = dtPgM.Select("PAYGROUP = '" + iniPaygroup + "'");

                                    if (arrDrPg != null && arrDrPg.Length != 0)
                                    {
                                        DataRow drPg = arrDrPg[0];

                                        objPG.StartDate = Convert.ToDateTime(drPg["STARTDATE"]);
                                        objPG.EndDate = Convert.ToDateTime(drPg["ENDDATE"]);

                                        if (adtUP.GetCountByPayGroupAndFromToDate(iniPaygroup, objPG.StartDate, objPG.EndDate, ref DbConn) == 0)
                                        {
                                            EMPLOYEE emp = new EMPLOYEE(DbConn.dbConn, DbConn.dbTrans);
                                            // The flag is the previous-year row's ADVANCEDSETTING,
                                            // with "T" meaning true.
                                            emp.ReUpdateCalendarTemp(year, iniPaygroup, objPG.StartDate, objPG.EndDate, (sIsAdvanceSettings == "T" ? true : false));
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The shared dt is reset so later code does not see the previous year's master
                    // rows through the field.
                    dt = new DataTable();
                }


                try
                {
                    // dtMainEmp is the employee table from the task's query. It must have EMP_NO
                    // and PAY_GROUP columns, and each row is one employee.
                    int counterForemp = dtMainEmp.Rows.Count;

                    // Progress restarts from 0 for the per-employee percentages below.
                    e.UpdateProgress(0);

                    for (int iRow = 1; iRow <= dtMainEmp.Rows.Count; iRow++)
                    {

                        iniEmpId = dtMainEmp.Rows[iRow - 1]["EMP_NO"].ToString().Trim();

                        iniPaygroup = dtMainEmp.Rows[iRow - 1]["PAY_GROUP"].ToString().Trim();


                        Lorrerex.eSolution.ePayroll.BO.Employee objEmp = new Lorrerex.eSolution.ePayroll.BO.Employee();
                        PayGroup oPG = new PayGroup(objEmp);

                        oPG.Code = iniPaygroup;
                        oPG.Employee.No = iniEmpId;

                        PAYGROUP_OBJ objPGM = new PAYGROUP_OBJ();

                        DataTable dsPGD = adtUP.GetPayGroupDeitalsByPayGroupAndYearAndEmpNo(ref DbConn, iniPaygroup, year.ToString(), iniEmpId, false);

                        // When the employee has no pay-group detail rows for the target year, the
                        // pay group's own target-year detail rows (WEEKNUMBER and DAY1 to DAY10)
                        // are copied as employee-specific rows. The same oPG is refilled and
                        // inserted once for each week row.
                        if (dsPGD == null || dsPGD.Rows.Count == 0)
                        {
                            DataTable dsPGDtls = adtUP.GetPayGroupDeitalsPayGroupYear(ref DbConn, iniPaygroup, year.ToString(), false);

                            for (int i = 0; i < dsPGDtls.Rows.Count; i++)
                            {
                                DataRow dr = dsPGDtls.Rows[i];

                                oPG.Weeknumber = Convert.ToDecimal(dr["WEEKNUMBER"]);
                                oPG.Day1 = dr["DAY1"].ToString();
                                oPG.Day2 = dr["DAY2"].ToString();
                                oPG.Day3 = dr["DAY3"].ToString();
                                oPG.Day4 = dr["DAY4"].ToString();
                                oPG.Day5 = dr["DAY5"].ToString();
                                oPG.Day6 = dr["DAY6"].ToString();
                                oPG.Day7 = dr["DAY7"].ToString();
                                oPG.Day8 = dr["DAY8"].ToString();
                                oPG.Day9 = dr["DAY9"].ToString();
                                oPG.Day10 = dr["DAY10"].ToString();

                                

                                oPG.Employee.No = iniEmpId;
                                oPG.Code = iniPaygroup;
                                oPG.Period.Year = year.ToString();

                                adtUP.InsertEmployeePayGroupDetails(oPG, ref DbConn);

                            }

                            dsPGD = adtUP.GetPayGroupDeitalsByPayGroupAndYearAndEmpNo(ref DbConn, iniPaygroup, year.ToString(), iniEmpId, false);
                        }

                        // The target-year master row for the employee's pay group supplies the
                        // formulas, TOTALDAY and the date range used to build the calendar. An
                        // employee whose pay group has no such row is skipped before any delete or
                        // insert, and that row reports no progress.
                        if (dtPgM != null && dtPgM.Rows.Count > 0)
                        {
                            DataRow[] arrDrPg = dtPgM.Select("PAYGROUP = '" + iniPaygroup + "'");

                            if (arrDrPg != null && arrDrPg.Length != 0)
                            {
                                DataRow drPg = arrDrPg[0];

                                objPGM.DAILYRATEFORMULA = drPg["DAILYRATEFORMULA"].ToString();
                                objPGM.NPLFORMULA = drPg["NPLFORMULA"].ToString();
                                // An empty HOURWORKPERYEAR or DAYWORKPERWEEK becomes 0 instead of
                                // failing the conversion.
                                objPGM.HOURWORKPERYEAR = (drPg["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(drPg["HOURWORKPERYEAR"]) : 0);
                                objPGM.DAYWORKPERWEEK = (drPg["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(drPg["DAYWORKPERWEEK"]) : 0);
                                objPGM.TOTALDAY = Convert.ToInt16(drPg["TOTALDAY"]);
                                objPGM.STARTDATE = Convert.ToDateTime(drPg["STARTDATE"]);
                                objPGM.ENDDATE = Convert.ToDateTime(drPg["ENDDATE"]);
                                oPG.StartDate = objPGM.STARTDATE;
                                oPG.EndDate = objPGM.ENDDATE;
                                // This replaces the ADVANCEDSETTING left over from phase one's
                                // loop with the employee's own pay group's value.
                                sIsAdvanceSettings = drPg["ADVANCEDSETTING"].ToString().Trim();
                            }
                            else
                            {
                                continue;
                            }
                        }




                        DataTable dtHoliday = new DataTable();

                        // Holidays are loaded only for advanced-setting pay groups. The key is the
                        // target year with an empty second key.
                        if (sIsAdvanceSettings == "T")
                        {
                            _PUBLIC objPH = new _PUBLIC();
                            objPH.connection = DbConn.dbConn;
                            objPH.transaction = DbConn.dbTrans;

                            if (objPH.LoadByKey(year, ""))
                                dtHoliday = objPH.GetDataSet.Tables[0];
                        }

                        bool bPGRPTRX = false;

                        DataTable dtPGRPTRX = new DataTable();

                        // If temp working-calendar rows exist for the pay group's range, the
                        // employee's calendar is updated from them and nothing is generated here,
                        // so the bulk path below is skipped.
                        dtPGRPTRX = adtUP.LoadEmpCldByFromToTemp(oPG.Code, oPG.StartDate, oPG.EndDate, ref DbConn);

                        if ((dtPGRPTRX != null && dtPGRPTRX.Rows.Count != 0))
                        {
                            adtUP.UpdateEmployeeCalendarFromWorkingCalendar(oPG, ref DbConn);

                            bPGRPTRX = true;

                            dtPGRPTRX = new DataTable();
                        }

                        if (!bPGRPTRX)
                        {
                            DataTable dsEmpCld = new DataTable();

                            // The employee's existing EMP_CLD rows in the range are loaded so each
                            // regenerated day can keep its SHIFT, GROUP_CODE, STATUS, SUP1 and
                            // LOCATION.
                            if (adtEmp.getAllEmployeeCalendar(ref DbConn, "dtEmpCld", iniEmpId, oPG.StartDate, oPG.EndDate))
                            {
                                dsEmpCld = DbConn.dbDataSet.Tables["dtEmpCld"];
                            }

                            CALENDAR_OBJ calobj = new CALENDAR_OBJ();
                            calobj.DATE = objPGM.STARTDATE;

                            objPGM.EMP_NO = oPG.Employee.No;

                            // This local table hides the shared dt field. Its column names must
                            // equal EMP_CLD's, because the bulk copy maps columns by name.
                            DataTable dt = new DataTable();
                            dt.Columns.Add("EMP_NO", typeof(string));
                            dt.Columns.Add("DATE", typeof(DateTime));
                            dt.Columns.Add("WORKCODE", typeof(string));
                            dt.Columns.Add("SHIFT", typeof(string));
                            dt.Columns.Add("GROUP_CODE", typeof(string));
                            dt.Columns.Add("STATUS", typeof(string));
                            dt.Columns.Add("SUP1", typeof(string));
                            dt.Columns.Add("LOCATION", typeof(string));

                            // The REMARK column exists only for one Customize_Company value. The
                            // same test appears again wherever a row is filled, so the row shape
                            // matches.
                            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "ZENNETOR")
                            {
                                dt.Columns.Add("REMARK", typeof(string));
                            }



                            WORKINGTABLE workingTable = new WORKINGTABLE(DbConn.dbConn, DbConn.dbTrans);

                            Dictionary<DateTime, double> workingResult = new Dictionary<DateTime, double>();
                            // Calculate returns a fraction of a working day for each date. The
                            // loop below reads it by date, so every date from STARTDATE to ENDDATE
                            // must be in the map, or the Dictionary indexer throws
                            // KeyNotFoundException.
                            workingResult = workingTable.Calculate(oPG.Code.Trim(), year, oPG.StartDate, oPG.EndDate, objPGM.TOTALDAY);

                            // The end date is included. For example, 1 Jan to 31 Dec 2024 yields
                            // 366 rows for the employee.
                            while (calobj.DATE <= objPGM.ENDDATE)
                            {
                                bool bisHoliday = false;
                                calobj.EMP_NO = iniEmpId;

                                if (sIsAdvanceSettings == "T")
                                {
                                    // A date that appears in the holiday table becomes off-day "O"
                                    // whatever the working fraction is.
                                    var query = dtHoliday.AsEnumerable().Where(myRow => myRow.Field<DateTime>("DATE") == calobj.DATE);
                                    if (query != null && query.Count() > 0)
                                        bisHoliday = true;
                                }

                                if (bisHoliday)
                                    calobj.WORKCODE = "O";
                                else
                                {
                                    // The day's fraction is matched exactly: 1.0 gives F, 0.5
                                    // gives H and 0.25 gives Q. Anything else, such as 0 or 0.75,
                                    // gives O.
                                    if (workingResult[calobj.DATE] == 1.0)
                                        calobj.WORKCODE = "F";
                                    else if (workingResult[calobj.DATE] == 0.5)
                                        calobj.WORKCODE = "H";
                                    else if (workingResult[calobj.DATE] == 0.25)
                                        calobj.WORKCODE = "Q";
                                    else
                                        calobj.WORKCODE = "O";
                                }

                                

                                DataRow drR;

                                drR = dt.NewRow();
                                drR["EMP_NO"] = iniEmpId;
                                drR["DATE"] = calobj.DATE;
                                drR["WORKCODE"] = calobj.WORKCODE;
                                drR["SHIFT"] = DBNull.Value;
                                drR["GROUP_CODE"] = DBNull.Value;
                                drR["STATUS"] = DBNull.Value;
                                drR["SUP1"] = DBNull.Value;
                                drR["LOCATION"] = DBNull.Value;

                                if (EPayrollSession.Customize_Company.ToUpper().Trim() == "ZENNETOR")
                                {
                                    drR["REMARK"] = DBNull.Value;
                                }



                                if (dsEmpCld != null && dsEmpCld.Rows.Count > 0)
                                {
                                    // The lookup matches EMP_NO and the date written as
                                    // yyyy-MM-dd. Only the first match's fields are copied, and
                                    // without a match the fields stay DBNull.
                                    DataRow[] arrDr = dsEmpCld.Select("EMP_NO = '" + iniEmpId + "' AND DATE = '" + calobj.DATE.ToString("yyyy-MM-dd") + "'");

                                    if (arrDr != null && arrDr.Length != 0)
                                    {
                                        drR["SHIFT"] = (arrDr[0])["SHIFT"];
                                        drR["GROUP_CODE"] = (arrDr[0])["GROUP_CODE"];
                                        drR["STATUS"] = arrDr[0]["STATUS"];
                                        drR["SUP1"] = arrDr[0]["SUP1"];
                                        drR["LOCATION"] = arrDr[0]["LOCATION"];
                                        if (EPayrollSession.Customize_Company.ToUpper().Trim() == "ZENNETOR")
                                        {
                                            drR["REMARK"] = arrDr[0]["REMARK"];
                                        }
                                    }
                                }



                                dt.Rows.Add(drR);

                                calobj.DATE = calobj.DATE.AddDays(1.0);
                            }



                            // If the pay group is in dtPgMExisting, read by the task before this
                            // section changed anything, the delete below uses that row's range.
                            // Otherwise it uses the range the rows were built from.
                            if (dtPgMExisting != null && dtPgMExisting.Rows.Count > 0)
                            {
                                DataRow[] arrDrPgm = dtPgMExisting.Select("PAYGROUP = '" + iniPaygroup + "'");

                                if (arrDrPgm != null && arrDrPgm.Length != 0)
                                {
                                    objPGM.STARTDATE = Convert.ToDateTime(arrDrPgm[0]["STARTDATE"]);
                                    objPGM.ENDDATE = Convert.ToDateTime(arrDrPgm[0]["ENDDATE"]);
                                }
                            }



                            // Existing rows are deleted before the bulk insert so that running
                            // again does not duplicate days. Both steps use DbConn.dbTrans, so the
                            // task's rollback in its finally block undoes them together.
                            adtEmp.DELETE_EMPCLD_BY_DATE_EMPNO(objPGM, ref  DbConn);


                            // The casts require the shared connection and transaction to be SQL
                            // Server types. Passing the transaction enlists the bulk copy in it.
                            System.Data.SqlClient.SqlBulkCopy bulkCopy =
                            new System.Data.SqlClient.SqlBulkCopy((System.Data.SqlClient.SqlConnection)DbConn.dbConn, System.Data.SqlClient.SqlBulkCopyOptions.Default, (System.Data.SqlClient.SqlTransaction)DbConn.dbTrans);

                            // Set the database table name.
                            bulkCopy.DestinationTableName = "EMP_CLD";

                            // Each column is mapped to the destination column with the same name,
                            // so only the columns added above are written.
                            foreach (var itm in dt.Columns)
                                bulkCopy.ColumnMappings.Add(itm.ToString(), itm.ToString());

                            // Write from the source to the destination.
                            bulkCopy.WriteToServer(dt);

                        }

                        // The percentage counts all employees processed so far. For example, with
                        // 7 employees, row 1 gives 14.28, which rounds to 14 and is nudged to 16.
                        // Row 7 gives 100, which becomes 99.
                        workPercentage = Convert.ToDouble(iRow) / Convert.ToDouble(counterForemp) * pbProgress.Maximum;
                        Percentage = Convert.ToInt32(workPercentage);

                        // Moves the value off the milestone values that pbProgress_RunTask reports
                        // for the other sections (28 is not among the nudged values here).
                        if (Percentage == 14)
                            Percentage = Percentage + 2;

                        if (Percentage == 42)
                            Percentage = Percentage + 2;

                        if (Percentage == 56)
                            Percentage = Percentage - 1;

                        if (Percentage == 70)
                            Percentage = Percentage - 1;

                        if (Percentage == 84)
                            Percentage = Percentage - 1;

                        if (Percentage == 100)
                            Percentage = Percentage - 1;

                        e.UpdateProgress(Percentage);

                    }

                    // This clears the caller's table. EmpNo was already built from its rows, so
                    // the later sections don't read it.
                    dtMainEmp.Clear();

                    empcldCount = empcldCount + counterForemp;
                }
                catch (Exception ex)
                {
                    // ErrMsg is set before rethrowing, so the page keeps the message, and the
                    // outer catch wraps it once more.
                    ErrMsg = ex.Message;
                    throw new Exception(ex.Message);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }



        /// <summary>
        /// Generates one employee's calendar through EMPLOYEE on the shared connection and
        /// transaction, so it joins the run's transaction.
        /// </summary>
        protected void GenerateEmployeeCalendar(int iYear, string sPayGroup, string sEmpId, DateTime dFromDate, DateTime dToDate)
        {
            EMPLOYEE emp = new EMPLOYEE(DbConn.dbConn, DbConn.dbTrans);
            emp.GenerateCalendar(iYear, sPayGroup, sEmpId, dFromDate, dToDate);
        }

        protected DataTable GetEmployeeByPayGroup(string spaygroup)
        {

            // Loads the pay group's employees for the target year into the shared dtEmp. On
            // failure, the transaction is rolled back and the connection closed before the error
            // is thrown.
            bool result = adtEmp.GetEmployeeByPayGroup(ref DbConn, true, ref dtEmp, spaygroup, year.ToString());

            if (!result)
            {
                DbConn.TransRollback();
                CloseDB();

                throw new Exception(DbConn.ErrMsg);
            }

            return dtEmp;
        }

        /// <summary>
        /// Copies pay-group details to employees for the target year. With a non-empty EmpNo list,
        /// only the queried employees are done; otherwise every employee is. The adapter's count
        /// arrives through the resultEmpPaygroup field and is passed back through rowcount.
        /// </summary>
        public bool InitializeEmployeePayGroup(ref int rowcount)
        {
            bool result = false;
            try
            {
                if (EmpNo.Trim() != string.Empty)
                {
                    result = adtUP.InitializeEmpPayGroupDetailsByQuery(year.ToString(),EmpNo, ref DbConn, false, ref resultEmpPaygroup);
                }
                else
                {
                    result = adtUP.InitializeEmpPayGroupDetails(year.ToString(), ref DbConn, ref resultEmpPaygroup);
                }
                
                if (!result)
                {
                    // The connection is closed before the error is thrown, so the task's finally
                    // block later finds it already closed.
                    CloseDB();

                    throw new Exception(DbConn.ErrMsg);
                }

                rowcount = resultEmpPaygroup;

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private bool InitializeEmpCostCentre(ref int rowcount)
        {
            // rowcount is set to 0 first, so it reads 0 if the adapter call throws.
            rowcount = 0;

            try
            {
                bool result = adtUP.IniEmployeeCostCentreAllocation(ref DbConn, year, ref resultcostcentre);

                if (!result)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                rowcount = resultcostcentre;
                
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as InitializeEmpCostCentre, but on the bonus-special allocation.
        /// pbProgress_RunTask calls it only for one Customize_Company value.
        /// </summary>
        private bool InitializeEmpCostCentreBonusSpecial(ref int rowcount)
        {
            rowcount = 0;

            try
            {
                bool result = adtUP.IniEmployeeCostCentreAllocationBonusSpecial(ref DbConn, year, ref resultcostcentre);

                if (!result)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                rowcount = resultcostcentre;

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Rebuilds the target year's cost-centre allocations for the queried employees. Their
        /// target-year periods from January to December are deleted, then each allocation that ends
        /// in the login year's December is inserted once for each month of the target year. For
        /// example, 2 allocation rows times 12 periods gives 24 inserts. Failures propagate as
        /// exceptions, and the method returns true otherwise.
        /// </summary>
        private bool InitializeEmpCostCenterByQuery()
        {
            string fromDate = year.ToString() + "01";
            string toDate = year.ToString() + "12";
            string loginfromDate = sLoginYear + "01";
            string logintoDate = sLoginYear + "12";


            List<Period> period = new List<Period>();
            period.Add(new Period());
            period[period.Count - 1].sPeriod = fromDate;
            period.Add(new Period());
            period[period.Count - 1].sPeriod = toDate;

            // Start and end years are equal, so this yields the 12 periods from yyyy01 to yyyy12.
            List<string> lstPeriod = PeriodInAYearRange(year, 1, year, 12);

            //delete first
            adtEmp.DeleteCostCenterByPeriod(fromDate, toDate, EmpNo, ref DbConn, true);

            // This overwrites the shared dt field with the employees' allocations from the login
            // year's last period.
            dt = adtEmp.GetCostCenterByEndPeriod(logintoDate, sLoginYear, EmpNo, ref DbConn, true);

            
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                EmployeeCostCentre obj = new EmployeeCostCentre();

                obj.Employee.No = dr["EMPCODE"].ToString();
                obj.CostCentre.Value = dr["COST_CENTRE"].ToString();
                obj.department.Value = dr["DEPARTMENT"].ToString();
                obj.percent = Convert.ToDecimal(dr["D_PERCENT"]);
                obj.Classification.Value = dr["CLASSIFICATION"].ToString();
                obj.Division.Value = dr["DIVISION"].ToString();
                obj.Category.Value = dr["CATEGORY"].ToString();
                obj.Section.Value = dr["SECTION"].ToString();
                obj.Occupation.Value = dr["OCCUPATION"].ToString();
                obj.Company.Value = dr["COMPANY"].ToString();

                // One allocation object is reused for every period, with only Period.Value changed
                // before each insert.
                for (int j = 0; j < lstPeriod.Count; j++)
                {
                    obj.Period.Value = lstPeriod[j];
                    adtEmp.InsertCostCentre(obj, ref DbConn, true);
                }
            }

            return true;
        }

        /// <summary>
        /// The bonus-special version of InitializeEmpCostCenterByQuery, with the same delete, read
        /// and twelve-period insert flow on that allocation's tables.
        /// </summary>
        private bool InitializeEmpCostCenterBonusSpecialByQuery()
        {
            string fromDate = year.ToString() + "01";
            string toDate = year.ToString() + "12";
            string loginfromDate = sLoginYear + "01";
            string logintoDate = sLoginYear + "12";


            List<Period> period = new List<Period>();
            period.Add(new Period());
            period[period.Count - 1].sPeriod = fromDate;
            period.Add(new Period());
            period[period.Count - 1].sPeriod = toDate;

            List<string> lstPeriod = PeriodInAYearRange(year, 1, year, 12);

            //delete first
            adtEmp.DeleteCostCenterBonusSpecialByPeriod(fromDate, toDate, EmpNo, ref DbConn, true);

            dt = adtEmp.GetCostCenterBonusSpecialByEndPeriod(logintoDate, sLoginYear, EmpNo, ref DbConn, true);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                EmployeeCostCentreBonusSpecial obj = new EmployeeCostCentreBonusSpecial();

                obj.Employee.No = dr["EMPCODE"].ToString();
                obj.CostCentre.Value = dr["COST_CENTRE"].ToString();
                obj.department.Value = dr["DEPARTMENT"].ToString();
                obj.percent = Convert.ToDecimal(dr["D_PERCENT"]);
                obj.Classification.Value = dr["CLASSIFICATION"].ToString();
                obj.Division.Value = dr["DIVISION"].ToString();
                obj.Category.Value = dr["CATEGORY"].ToString();
                obj.Section.Value = dr["SECTION"].ToString();
                obj.Occupation.Value = dr["OCCUPATION"].ToString();
                obj.Company.Value = dr["COMPANY"].ToString();

                for (int j = 0; j < lstPeriod.Count; j++)
                {
                    obj.Period.Value = lstPeriod[j];
                    adtEmp.InsertCostCentreBonusSpecial(obj, ref DbConn, true);
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the batch query setup into the target year and throws with DbConn.ErrMsg on
        /// failure.
        /// </summary>
        private bool InitializeBatchQuery()
        {
            try
            {
                bool result = adtUP.IniBatchQuery(ref DbConn, year);

                if (!result)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private bool InitializeExchangeRate()
        {
            try
            {
                bool result = adtUP.IniExcahgeRate(ref DbConn, year);

                if (!result)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Initializes the company lock rows for the target year. sCountry comes from the
        /// EPayrollToken and is empty when that token is absent.
        /// </summary>
        private bool InitializeLockCompany()
        {
            try
            {
                bool result = adtUP.IniLockCompany(ref DbConn, year,sCountry);

                if (!result)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private bool InitializeSDF()
        {
            try
            {
                bool result = adtUP.IniSDF(ref DbConn, year);

                if (!result)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }



        /// <summary>
        /// Builds yyyyMM strings from the start month through the end month. For example, (2023,
        /// 11, 2024, 2) gives 202311, 202312, 202401 and 202402. When the start and end years are
        /// the same, the first branch runs from iStartMonth to 12 and iEndMonth has no effect. The
        /// callers here pass 1 and 12, which give the whole year.
        /// </summary>
        private List<string> PeriodInAYearRange(int iStartYear, int iStartMonth, int iEndYear, int iEndMonth)
        {
            List<string> lstPeriod = new List<string>();

            for (int iYear = iStartYear; iYear <= iEndYear; iYear++)
            {
                if (iYear == iStartYear)
                {
                    for (int iMonth = iStartMonth; iMonth <= 12; iMonth++)
                        lstPeriod.Add(iYear.ToString() + iMonth.ToString().PadLeft(2, '0'));
                }
                else if (iYear == iEndYear)
                {
                    for (int iMonth = 1; iMonth <= iEndMonth; iMonth++)
                        lstPeriod.Add(iYear.ToString() + iMonth.ToString().PadLeft(2, '0'));
                }
                else
                {
                    for (int iMonth = 1; iMonth <= 12; iMonth++)
                        lstPeriod.Add(iYear.ToString() + iMonth.ToString().PadLeft(2, '0'));
                }
            }

            return lstPeriod;
        }
        #endregion

        #region POST

        protected void btnOK_Click(object sender, EventArgs e)
        {
        }

        protected void pbProgress_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            // Becomes true only after the audit and CloseDB at the end. Any return or throw before
            // that leaves it false, so the finally block rolls back everything the run has done.
            bool bClosed = false;
            try
            {
                
                OpenDB();
               
                bool result = false;

                // Combines the login year, the saved XQuery and the user query into one employee
                // filter. This local dt hides the shared field and becomes the employee table for
                // the calendar section.
                string sAllQuery = GetAllQuery(sLoginYear, EPayrollSession.XQuery, EMSGlobal.UserQuery());
                DataTable dt = new DataTable();
                result = adtEmp.GetEmployeeByQuery(ref DbConn, ref dt, false, sAllQuery);
                if (!result)
                {
                    // Returning here leaves bClosed false, so the finally block rolls back and
                    // closes the connection.
                    lblFooterMsg.Text = DbConn.ErrMsg;
                    return;
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Single quotes are doubled and each number is followed by ','. For
                        // example, rows A01 and O'B give A01','O''B','.
                        EmpNo = EmpNo + dt.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "','";
                    }
                    // The trailing three characters ',' are removed, leaving A01','O''B, and the
                    // IN clauses add the outer quotes.
                    if(EmpNo!= string.Empty)
                        EmpNo = EmpNo.Substring(0, EmpNo.Length - 3);
                }
                // The parameters are logged before any section writes, so the log records the
                // inputs even for a run that later fails and rolls back.
                AuditTrailForParameters();

                if (chkIniPayGroup.Checked == true)
                {
                    int result1 = 0;
                    int result2 = 0;
                    int Percentage = 0;

                    // The pay-group section's milestone is 14. The short sleep loops below only
                    // animate the bar up to that value.
                    e.UpdateProgress(14);

                    result = InitializePayGroup(ref result1, ref result2);
                    if (!result)
                    {
                        lblFooterMsg.Text = DbConn.ErrMsg;
                        return;
                    }

                    // A zero count means the source year, one before the target, had no rows,
                    // which is why the message names year - 1.
                    if (result1 == 0)
                    {
                        for (int i = 1; i <= 14; i++)
                        {
                            System.Threading.Thread.Sleep(20);
                            e.UpdateProgress(i);
                        }
                        
                        e.UpdateProgress(14, (year - 1).ToString() + " PaygroupMaster not found.");
                    }

                    if (result2 == 0)
                    {

                        for (int i = 1; i <= 14; i++)
                        {
                            System.Threading.Thread.Sleep(20);
                            e.UpdateProgress(i);
                        }

                        e.UpdateProgress(14, (year - 1).ToString() + " PaygroupMaster not found.");
                    }

                    if (result1 != 0 && result2 != 0)
                    {

                        System.Threading.Thread.Sleep(100);

                        for (int i = 1; i <= 14; i++)
                        {
                            System.Threading.Thread.Sleep(20);
                            e.UpdateProgress(i);
                        }

                        e.UpdateProgress(14);
                        e.UpdateProgress(14, "Completed...");
                    }

                    // PGRP_TRX generation runs even when a count above was zero. It reads the
                    // target-year master rows, so it has to follow InitializePayGroup.
                    bool resultPgrpTrx = InitializePGRPTRX();
                    if (!resultPgrpTrx)
                    {
                        for (int i = 1; i <= 14; i++)
                        {
                            System.Threading.Thread.Sleep(20);
                            e.UpdateProgress(i);
                        }
                        e.UpdateProgress(14, (year - 1).ToString() + " PaygroupMaster not found.");
                    }
                    else
                    {               
                        int totalSubTable = result1 + result2;

                        System.Threading.Thread.Sleep(100);

                        
                        for (int i = 1; i <= 14; i++)
                        {
                            System.Threading.Thread.Sleep(20);
                            e.UpdateProgress(i);
                        }

                        e.UpdateProgress(14, "Completed...");

                    }
                }

                // Calendar section, milestone 28. It runs the employee pay-group details first,
                // because the bulk insert reads those details for each employee.
                if (chkIniEmpCal.Checked == true)
                {
                    try
                    {
                        DataTable dtPgMExisting;
                        // The target-year master is read before this section changes anything.
                        // InitializeEmpCalendarBulkInsert uses it to choose the range whose old
                        // calendar rows are deleted.
                        dtPgMExisting = adtEmp.GetPayGroupMasterByYear(ref DbConn, year.ToString(), false);

                        int empcldCount = 0;

                        int result2 = 0;
                        bool resultEmpPayGroup = InitializeEmployeePayGroup(ref result2);
                        if (!resultEmpPayGroup)
                        {
                            e.UpdateProgress(28, "Already Initialized...! " + year.ToString());
                        }

                        bool resultEmpCalendar = false;
                        // The query's employee table is passed in, and the method clears it when
                        // it finishes.
                        resultEmpCalendar = InitializeEmpCalendarBulkInsert(e, dt, dtPgMExisting, ref empcldCount);

                        e.UpdateProgress(28);
                        if (!resultEmpCalendar)
                        {
                            e.UpdateProgress(28, "Already Initialized...! " + year.ToString());
                        }

                        int rowcount = empcldCount;
                        e.UpdateProgress(28, "Completed...");
                    }
                    catch
                    {
                        // Any error in this section is replaced by an exception carrying
                        // DbConn.ErrMsg. The outer catch shows it, and the finally block rolls the
                        // run back.
                        throw new Exception(DbConn.ErrMsg);
                    }
                }


                if (chkIniCpfLevy.Checked == true)
                {

                    try
                    {
                        int rowcountCPF = 0;
                        int rowcountfwLevy = 0;
                        int result2 = 0;
                        // CPF/levy section, milestone 42.
                        e.UpdateProgress(42);

                        result = InintilizeCPFLevy(ref rowcountCPF, ref rowcountfwLevy);
                        
                        if (!result)
                        {
                            lblFooterMsg.Text = DbConn.ErrMsg;
                            return;
                        }

                        // For target year 2012, the CPF count is forced to a fixed non-zero value,
                        // so the CPF not-found message below does not appear.
                        if (year == 2012)
                        {
                            rowcountCPF = 58;
                        }

                        // Message choice: in SINGAPORE with no CPF rows, target years 2013 and
                        // 2014 get skip wording and other years get not found. Otherwise a zero
                        // levy count gets FW_LEVY wording, which also covers INDONESIA and
                        // MALAYSIA, since their counts arrive in rowcountfwLevy.
                        if (rowcountCPF == 0 && EPayrollSession.Country == "SINGAPORE")
                        {
                            for (int i = 29; i <= 42; i++)
                            {
                                System.Threading.Thread.Sleep(20);
                                e.UpdateProgress(i);
                            }

                            if (year == 2013 || year == 2014)
                            {
                                if (year == 2013)
                                {
                                    e.UpdateProgress(42, "CPF/FW_LEVY skip for " + year.ToString());
                                }
                                else
                                {
                                    e.UpdateProgress(42, "CPF skip for " + year.ToString());
                                }
                            }
                            else
                            {
                                e.UpdateProgress(42, (year - 1).ToString() + " CPF not found.");
                            }
                        }
                        else if (rowcountfwLevy == 0)
                        {
                            for (int i = 29; i <= 42; i++)
                            {
                                System.Threading.Thread.Sleep(20);
                                e.UpdateProgress(i);
                            }

                            if (year == 2013)
                            {
                                e.UpdateProgress(42, "FW_LEVY skip for " + year.ToString());
                            }
                            else
                            {
                                e.UpdateProgress(42, (year - 1).ToString() + " FW_LEVY not found.");
                            }
                        }

                        result2 = rowcountCPF + rowcountfwLevy;

                        // This animation runs after any message above, and Completed then replaces
                        // that message on the bar.
                        for (int i = 29; i <= 42; i++)
                        {
                            System.Threading.Thread.Sleep(25);
                            e.UpdateProgress(i);
                        }

                        e.UpdateProgress(42, "Completed...");
                    }
                    catch (Exception ex)
                    {
                        // Errors in this section are shown in the footer and are not rethrown, so
                        // later sections still run and the run can still commit at the end.
                        lblFooterMsg.Text = ex.ToString();
                    }
                }




                if (chkIniAllowance.Checked == true)
                {
                    try
                    {
                        int resultAllowance = 0;

                        // Allowance section, milestone 56. The allowance copy runs without its own
                        // transaction flag (false).
                        e.UpdateProgress(56);

                        result = InitializeAllowance(ref resultAllowance,false);
                       
                        if (!result)
                        {
                            lblFooterMsg.Text = DbConn.ErrMsg;
                            return;
                        }

                        if (resultAllowance == 0)
                        {
                            for (int i = 43; i < 56; i++)
                            {
                                System.Threading.Thread.Sleep(20);
                                e.UpdateProgress(i);
                            }
                            e.UpdateProgress(56, (year - 1).ToString() + " ALLOWANCE not found.");
                        }

                        for (int i = 43; i < 56; i++)
                        {
                            System.Threading.Thread.Sleep(25);
                            e.UpdateProgress(i);
                        }
                        e.UpdateProgress(56, "Completed...");
                    }
                    catch (Exception ex)
                    {
                        lblFooterMsg.Text = ex.ToString();
                    }
                }





                if (chkIniEmpCosCenter.Checked == true)
                {
                    try
                    {
                        int rowcost = 0;
                        // Cost-centre section, milestone 70. With a query list, only those
                        // employees' allocations are rebuilt; otherwise the whole-table
                        // initializer runs.
                        e.UpdateProgress(70);
                        if (EmpNo.Trim() != string.Empty)
                        {
                            InitializeEmpCostCenterByQuery();
                        }
                        else
                        {
                            result = InitializeEmpCostCentre(ref rowcost);
                        }

                        
                        if (!result)
                        {
                            lblFooterMsg.Text = DbConn.ErrMsg;
                            return;
                        }
                        for (int i = 57; i < 70; i++)
                        {
                            System.Threading.Thread.Sleep(25);
                            e.UpdateProgress(i);
                        }
                        e.UpdateProgress(70, "Completed...");
                    }
                    catch
                    {
                        // Rethrows the original exception to the outer catch, which reports it and
                        // lets the finally block roll back.
                        throw;
                    }

                    // The bonus-special allocation runs only for one Customize_Company value and
                    // reports at 71, the same test AuditTrailUpdate uses for its audit entry.
                    if (EPayrollSession.Customize_Company.ToUpper().Trim() == "VELTATRA")
                    {
                        try
                        {
                            int rowcost = 0;
                            e.UpdateProgress(71);
                            if (EmpNo.Trim() != string.Empty)
                            {
                                InitializeEmpCostCenterBonusSpecialByQuery();
                            }
                            else
                            {
                                result = InitializeEmpCostCentreBonusSpecial(ref rowcost);
                            }

                            if (!result)
                            {
                                

                                lblFooterMsg.Text = DbConn.ErrMsg;
                                return;
                            }
                            for (int i = 57; i < 70; i++)
                            {
                                System.Threading.Thread.Sleep(25);
                                e.UpdateProgress(i);
                            }

                            e.UpdateProgress(71, "Completed...");
                        }
                        catch
                        {
                            throw;
                        }
                    }


                }





                if (chkMisc.Checked == true)
                {
                    // Misc section, milestone 84. Each step is wrapped on its own, and an
                    // exception shows a message box and returns, so the finally block rolls back
                    // the whole run.
                    e.UpdateProgress(84);
                    
                    try
                    {
                        int result2 = 0;
                        result = InitializeLeaveEntitlement(ref result2);

                        if (!result)
                        {
                            // A false result only sets the footer, and the next step still runs.
                            lblFooterMsg.Text = DbConn.ErrMsg;
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.MsgPrompt(Page, ex.ToString());
                        return;
                    }

                    try
                    {
                        result = InitializeBatchQuery();

                        if (!result)
                        {
                            lblFooterMsg.Text = DbConn.ErrMsg;
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.MsgPrompt(Page, ex.ToString());
                        return;
                    }

                    try
                    {

                        result = InitializeLockCompany();

                        if (!result)
                        {
                            lblFooterMsg.Text = DbConn.ErrMsg;
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.MsgPrompt(Page, ex.ToString());
                        return;
                    }

                    try
                    {
                        result = InitializeSDF();

                        if (!result)
                        {
                            lblFooterMsg.Text = DbConn.ErrMsg;
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.MsgPrompt(Page, ex.ToString());
                        return;
                    }

                    

                    // The bar animates up to 84, shows Completed, then keeps moving up to 98
                    // before the EmpServ section.
                    for (int i = 71; i < 84; i++)
                    {
                        System.Threading.Thread.Sleep(25);
                        e.UpdateProgress(i);
                    }
                    e.UpdateProgress(84, "Completed...");

                    for (int i = 85; i < 99; i++)
                    {
                        System.Threading.Thread.Sleep(25);
                        e.UpdateProgress(i);
                    }
                }

                // EmpServ section, milestone 100. For each eligible employee, it replaces the 12
                // target-year EMPSERV rows with new ones built from the prior December row and the
                // latest career record.
                if (chkIniEmpServ.Checked == true)
                {
                    e.UpdateProgress(100);
                    string sEmpservSQL = string.Empty;

                    dt = new DataTable();

                    try
                    {
                        if (EmpNo != string.Empty)
                        {
                            // Eligible employees are those paid after the end date of week 1 of
                            // the login year's December period in PGRP_TRX, plus those with no
                            // last payment date or the 01/01/1900 value. Because of the LEFT JOIN,
                            // an employee with no matching PGRP_TRX row has END_DATE NULL, so only
                            // the NULL or 01/01/1900 tests can include them.
                            sEmpservSQL = @"SELECT EMP_NO,HIRED_DATE,TERMINATION_DATE,DOB,EMPLOYEE.PAY_GROUP,ORI_HIRED_DATE FROM EMPLOYEE 
                                             LEFT JOIN (SELECT PAY_GROUP,END_DATE FROM PGRP_TRX WHERE PERIOD = " + ToDateLogin.ToString("yyyyMM") + @" AND WEEKNUMBER = 1) PGRP_TRX ON EMPLOYEE.PAY_GROUP = PGRP_TRX.PAY_GROUP 
                                             WHERE EMP_NO IN ('" + EmpNo + @"') AND(LAST_PAYMENT_DATE > END_DATE OR (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";
                        }
                        else
                        {
                            sEmpservSQL = @"SELECT EMP_NO,HIRED_DATE,TERMINATION_DATE,DOB,EMPLOYEE.PAY_GROUP,ORI_HIRED_DATE FROM EMPLOYEE 
                                             LEFT JOIN (SELECT PAY_GROUP,END_DATE FROM PGRP_TRX WHERE PERIOD = " + ToDateLogin.ToString("yyyyMM") + @" AND WEEKNUMBER = 1) PGRP_TRX ON EMPLOYEE.PAY_GROUP = PGRP_TRX.PAY_GROUP " +
                                             @" WHERE (LAST_PAYMENT_DATE > END_DATE OR (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";
                        }
                        
                        // If the query returns no rows, dt stays as the new empty table and the
                        // employee loop is skipped.
                        result = DbConn.OpenTable(sEmpservSQL, true, "TempEmpNo");

                        if (!result)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return;
                        }

                        if (DbConn.dbDataSet.Tables["TempEmpNo"] != null && DbConn.dbDataSet.Tables["TempEmpNo"].Rows.Count > 0)
                        {
                            dt = DbConn.dbDataSet.Tables["TempEmpNo"];
                        }

                        // Builds the 12 monthly periods of the target year, 202401 to 202412 for
                        // 2024, and one EMPSERV row is written for each.
                        List<Period> lstPeriod = PeriodInYearRange(year.ToString(), year.ToString());
                        int countertoProgress = 0;
                        int totalEmployees = dt.Rows.Count;
                        // Minimum is lowered to 0, and percentages here are computed against
                        // Maximum 100.
                        pbProgress.Maximum = 100;
                        pbProgress.Minimum = 0;

                        if (dt.Rows.Count > 0)
                        {
                            for (int iEmp = 1; iEmp <= dt.Rows.Count; iEmp++)
                            {
                                countertoProgress = countertoProgress + 1;
                                string sEmpId = dt.Rows[iEmp - 1]["EMP_NO"].ToString().Trim();
                                string sHiredDate = dt.Rows[iEmp - 1]["HIRED_DATE"].ToString().Trim();
                                string drs = dt.Rows[iEmp - 1]["PAY_GROUP"].ToString().Trim();
                                string dtl = dt.Rows[iEmp - 1]["DOB"].ToString().Trim();
                                string dts = dt.Rows[iEmp - 1]["TERMINATION_DATE"].ToString().Trim();
                                string oriHireDate = dt.Rows[iEmp - 1]["ORI_HIRED_DATE"].ToString().Trim();

                                // Picks the employee's latest EMP_PROS row effective on or before
                                // the end date of the target year's January period for their pay
                                // group. Ties on PAY_EFFECTIVE_DATE go to the highest CAREERID.
                                sEmpservSQL = "SELECT TOP 1 * FROM EMP_PROS P WHERE P.EMP_NO= @EMP_NO AND P.PAY_EFFECTIVE_DATE <= (SELECT TOP 1 [END_DATE] FROM PGRP_TRX G WHERE G.PERIOD= @PERIOD " +
                                              " AND G.PAY_GROUP= @PAY_GROUP ORDER BY G.PERIOD) ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC ";

                                Dictionary<string, object> htItem = new Dictionary<string, object>();

                                htItem.Add("EMP_NO", sEmpId);
                                htItem.Add("PERIOD", year.ToString() + "01");
                                htItem.Add("PAY_GROUP", drs);

                                result = DbConn.OpenTable(sEmpservSQL, true, "TemCareer", htItem);

                                if (!result)
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                    return;
                                }

                                DataTable dtPer = new DataTable();

                                if (DbConn.dbDataSet.Tables["TemCareer"] != null && DbConn.dbDataSet.Tables["TemCareer"].Rows.Count > 0)
                                {
                                    dtPer = DbConn.dbDataSet.Tables["TemCareer"];
                                }

                                // An employee without such a career row is skipped and gets no
                                // EMPSERV rows for the target year.
                                if (dtPer == null || dtPer.Rows.Count == 0)
                                    continue;

                                //Early Empserv Initialize
                                DataTable dtShift = new DataTable();

                                // An employee hired in the target year or later who already has a
                                // January row is skipped, so rows created earlier for new hires
                                // are kept.
                                if ((sHiredDate != null && sHiredDate.ToString() != string.Empty) && (Convert.ToDateTime(sHiredDate).Year >= year))
                                {
                                    sEmpservSQL = "SELECT * FROM EMPSERV WHERE PERIOD = @PERIOD AND EMP_NO = @EMP_NO";

                                    htItem = new Dictionary<string, object>();

                                    htItem.Add("EMP_NO", sEmpId);
                                    htItem.Add("PERIOD", year.ToString() + "01");

                                    result = DbConn.FillTable(sEmpservSQL, true, ref dtShift, htItem);

                                    if (!result)
                                    {
                                        ErrMsg = DbConn.ErrMsg;
                                        return;
                                    }

                                    if (dtShift != null && dtShift.Rows.Count > 0)
                                    {
                                        continue;
                                    }
                                }


                                //delete existing data
                                DataTable dtExist = new DataTable();

                                sEmpservSQL = "SELECT * FROM EMPSERV WHERE PERIOD = @PERIOD AND EMP_NO = @EMP_NO";

                                htItem = new Dictionary<string, object>();

                                htItem.Add("EMP_NO", sEmpId);
                                // Reads the employee's December row from the prior year. Its
                                // values carry the service length, status and creation dates
                                // forward.
                                htItem.Add("PERIOD", (year - 1).ToString() + "12");

                                result = DbConn.FillTable(sEmpservSQL, true, ref dtExist, htItem);

                                if (!result)
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                    return;
                                }


                                

                                // All of the employee's target-year rows are deleted before the
                                // insert, so running again replaces them instead of duplicating
                                // them.
                                sEmpservSQL = "DELETE FROM EMPSERV WHERE PERIOD >= @PERIODFROM AND PERIOD <= @PERIODTO AND EMP_NO=@EMP_NO ";

                                htItem = new Dictionary<string, object>();

                                htItem.Add("EMP_NO", sEmpId);
                                htItem.Add("PERIODFROM", year.ToString() + "01");
                                htItem.Add("PERIODTO", year.ToString() + "12");

                                result = DbConn.ExecuteNonQuery(sEmpservSQL, true, htItem);

                                if (!result)
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                    return;
                                }

                                //bulk insert
                                DataTable dtnew = dtExist.Clone();
                                // The new rows copy dtExist's column layout without ID, so the
                                // bulk copy does not try to write that column.
                                dtnew.Columns.Remove("ID");
                                dtnew.AcceptChanges();

                                //existing record check
                                string sStatus = string.Empty;
                                int iLenYear = 0;
                                int iLenMonth = 0;
                                object objRejoinCreationDate = new object();
                                object objHiredCreationDate = new object();
                                object objTerminationDate = new object();

                                objRejoinCreationDate = DBNull.Value;
                                objHiredCreationDate = DBNull.Value;
                                objTerminationDate = DBNull.Value;

                                bool IsAutoGenerateEmpserv = false;

                                // With a prior December row, the status, service length and
                                // creation dates carry over. Without one, the employee is treated
                                // as new: the hire date is used, the termination date is used if
                                // present, and service length is recomputed from the hire date for
                                // each month.
                                if (dtExist != null && dtExist.Rows.Count > 0)
                                {
                                    sStatus = dtExist.Rows[0]["EMP_STATUS"].ToString();
                                    iLenYear = ((dtExist.Rows[0]["LEN_OF_SVS_YRS"].ToString() == "") ? 0 : Convert.ToInt32(dtExist.Rows[0]["LEN_OF_SVS_YRS"]));
                                    iLenMonth = ((dtExist.Rows[0]["LEN_OF_SVS_MTH"].ToString() == "") ? 0 : Convert.ToInt32(dtExist.Rows[0]["LEN_OF_SVS_MTH"]));
                                    objRejoinCreationDate = dtExist.Rows[0]["REJOIN_CREATION_DATE"];
                                    objHiredCreationDate = dtExist.Rows[0]["NEWHIRE_CREATION_DATE"];
                                    objTerminationDate = dtExist.Rows[0]["RESIGN_CREATION_DATE"];

                                }
                                else
                                {
                                    //first time create
                                    objHiredCreationDate = sHiredDate;

                                    // The termination date is taken only when its text is
                                    // non-empty and the hire date parses to year 1900 or later.
                                    if ((dts != null && dts.ToString() != string.Empty) && (Convert.ToDateTime(sHiredDate).Year >= 1900))
                                    {
                                        objTerminationDate = dts;
                                    }

                                    //generate

                                    IsAutoGenerateEmpserv = true;
                                }

                                // The EMPLOYMENT_TYPE columns are dropped for every
                                // Customize_Company except one, so those columns are not mapped in
                                // the bulk copy and stay unset in the new rows.
                                if (EPayrollSession.Customize_Company != "LORREVEX")
                                {
                                    if (dtnew.Columns.Contains("EMPLOYMENT_TYPE"))
                                    {
                                        dtnew.Columns.Remove("EMPLOYMENT_TYPE");
                                    }

                                    if (dtnew.Columns.Contains("OLD_EMPLOYMENT_TYPE"))
                                    {
                                        dtnew.Columns.Remove("OLD_EMPLOYMENT_TYPE");
                                    }
                                }

                                    decimal age;


                                    for (int iMonth = 0; iMonth <= lstPeriod.Count - 1; iMonth++)
                                    {
                                        DataRow dr = dtnew.NewRow();

                                        age = 0;

                                        // Age is the month gap divided by 12, kept as a decimal.
                                        // For example, DOB June 1990 and period 202401 give (1 +
                                        // 2024*12) - (1990*12 + 6) = 403 months, or 33.58 years.
                                        // Within this block, year is the birth year and hides the
                                        // target-year field.
                                        if ((dtl != null && dtl.Trim() != string.Empty)
                                            && (Convert.ToDateTime(dtl).Year > 1900))
                                        {
                                            int year = Convert.ToDateTime(dtl).Year;
                                            int month = Convert.ToDateTime(dtl).Month;
                                            age = (Convert.ToInt32(lstPeriod[iMonth].Value.Substring(4, 2)) + (Convert.ToInt32(lstPeriod[iMonth].Value.Substring(0, 4)) * 12)) - ((year * 12) + month);
                                            age = (age / 12);

                                        }

                                        // The carried service length goes up one month for each
                                        // period. For example, 2 years 11 months in December
                                        // becomes 3 years 0 months in January and 3 years 1 month
                                        // in February.
                                        iLenMonth = iLenMonth + 1;
                                        if (iLenMonth % 12 == 0)
                                        {
                                            iLenYear = iLenYear + 1;
                                            iLenMonth = 0;
                                        }


                                        // For a new employee, the carried counters are reset and
                                        // the service length is recomputed from the hire date for
                                        // each period. For example, hire date 10 Mar 2022 and
                                        // period 202401 give monthDifference 22, plus 1 is 23,
                                        // which is 1 year 11 months.
                                        if (IsAutoGenerateEmpserv)
                                        {
                                            iLenYear = 0;
                                            iLenMonth = 0;

                                            DateTime ddate = DateTime.ParseExact(lstPeriod[iMonth].Value + "01", "yyyyMMdd",
                                                                   CultureInfo.InvariantCulture);

                                            decimal months = Math.Round(monthDifference(ddate, Convert.ToDateTime(sHiredDate)), 0);

                                            months = months + 1; //add missing months


                                            if (months >= 12)
                                            {
                                                iLenYear = Convert.ToInt32(Math.Floor(months / 12));
                                            }

                                            iLenMonth = Convert.ToInt32(Convert.ToDouble(months % 12));

                                        }

                                        dr["EMP_NO"] = sEmpId;
                                        dr["PERIOD"] = lstPeriod[iMonth].Value;
                                        dr["LEN_OF_SVS_YRS"] = iLenYear;
                                        dr["LEN_OF_SVS_MTH"] = iLenMonth;
                                        dr["REJOIN_CREATION_DATE"] = DBNull.Value;
                                        dr["RESIGN_CREATION_DATE"] = DBNull.Value;


                                        bool IsRejoin = false;

                                        // A rejoin date later than 1900 applies to every period up
                                        // to and including its own month. For example, rejoin 15
                                        // Mar 2024 marks 202401 to 202403 with status AC and the
                                        // rejoin date, and 202404 onward get neither.
                                        if (objRejoinCreationDate != DBNull.Value && objRejoinCreationDate.ToString() != string.Empty && Convert.ToDateTime(objRejoinCreationDate).Year > 1900)
                                        {
                                            if (!(Convert.ToInt32(Convert.ToDateTime(objRejoinCreationDate).Year.ToString() + Convert.ToDateTime(objRejoinCreationDate).Month.ToString().PadLeft(2, '0')) < Convert.ToInt32(lstPeriod[iMonth].Value)))
                                            {
                                                dr["REJOIN_CREATION_DATE"] = Convert.ToDateTime(objRejoinCreationDate);
                                                IsRejoin = true;
                                                sStatus = "AC";
                                            }
                                            else
                                                dr["REJOIN_CREATION_DATE"] = DBNull.Value;
                                        }

                                        if (IsRejoin)
                                        {
                                            dr["RESIGN_CREATION_DATE"] = DBNull.Value;
                                        }
                                        else
                                        {
                                            // Without a rejoin, each period up to and including
                                            // the termination month gets status TD and the resign
                                            // date. Later periods get status AC. For example,
                                            // termination in June 2024 marks 202401 to 202406 as
                                            // TD.
                                            if (objTerminationDate != null && objTerminationDate != DBNull.Value && !(Convert.ToInt32(Convert.ToDateTime(objTerminationDate).Year.ToString() + Convert.ToDateTime(objTerminationDate).Month.ToString().PadLeft(2, '0')) < Convert.ToInt32(lstPeriod[iMonth].Value)))
                                            {
                                                dr["RESIGN_CREATION_DATE"] = Convert.ToDateTime(objTerminationDate);

                                                sStatus = "TD";
                                            }
                                            else
                                            {
                                                dr["RESIGN_CREATION_DATE"] = DBNull.Value;

                                                sStatus = "AC";
                                            }

                                        }


                                        // ORI_HIRED_DATE takes priority, and an empty value falls
                                        // back to the hire date for NEWHIRE_CREATION_DATE.
                                        if (oriHireDate == null || oriHireDate.ToString() == string.Empty)
                                            oriHireDate = sHiredDate;

                                        dr["NEWHIRE_CREATION_DATE"] = Convert.ToDateTime(oriHireDate);
                                        dr["EMP_STATUS"] = sStatus;
                                        dr["AGE"] = age;
                                        dr["USERID"] = EPayrollSession.sUserId;

                                        // The salary and organisation fields come from the single
                                        // career row chosen above and are the same in all 12
                                        // periods.
                                        dr["NEW_SALARY"] = dtPer.Rows[0]["NEW_SALARY"];
                                        dr["OLD_SALARY"] = dtPer.Rows[0]["OLD_SALARY"];
                                        dr["INCREMENT_SALARY"] = dtPer.Rows[0]["INCREMENT_AMT"];
                                        dr["EFFECTIVE_DATE"] = dtPer.Rows[0]["PROGRESSION_DATE"];
                                        dr["PAYMENT_DATE"] = dtPer.Rows[0]["PAY_EFFECTIVE_DATE"];
                                        dr["COST_CENTRE"] = dtPer.Rows[0]["COST_CENTRE"].ToString().Trim();
                                        dr["SECTION"] = dtPer.Rows[0]["SECTION"].ToString().Trim();
                                        dr["CATEGORY"] = dtPer.Rows[0]["CATEGORY"].ToString().Trim();
                                        dr["DIVISION"] = dtPer.Rows[0]["DIVISION"].ToString().Trim();
                                        dr["DEPARTMENT"] = dtPer.Rows[0]["DEPARTMENT"].ToString().Trim();
                                        dr["OCCUPATION"] = dtPer.Rows[0]["OCCUPATION"].ToString().Trim();
                                        dr["COMPANY"] = dtPer.Rows[0]["COMPANYCODE"].ToString().Trim();
                                        dr["GROSS_WAGE"] = dtPer.Rows[0]["GROSS_WAGE"];
                                        dr["GRADE"] = dtPer.Rows[0]["GRADE"].ToString().Trim();
                                        dr["JOB_GRADE"] = dtPer.Rows[0]["JOBGRADE"].ToString().Trim();
                                        dr["CODE"] = dtPer.Rows[0]["CODE"].ToString().Trim();
                                        dr["JOBLEVEL"] = dtPer.Rows[0]["JOBLEVEL"].ToString().Trim();

                                        // A new employee gets zero amounts and NONE for the old
                                        // and profession fields. Otherwise these values are copied
                                        // from the prior December row.
                                        if (dtExist == null || dtExist.Rows.Count == 0)
                                        {
                                            if (EPayrollSession.Customize_Company == "LORREVEX")
                                            {
                                                dr["OLD_EMPLOYMENT_TYPE"] = "NONE";
                                            }
                                            dr["NVCAMT"] = 0;
                                            dr["ANNUALINC"] = 0;
                                            dr["AIPERCENT"] = 0;
                                            dr["NVCPERCENT"] = 0;
                                            dr["NVCACCUM"] = 0;
                                            dr["NVCMAX"] = 0;
                                            dr["SVC"] = 0;
                                            dr["SVCTOTAL"] = 0;
                                            dr["LAST_SALARY"] = 0;
                                            dr["LAST_INCREMENT"] = 0;
                                            dr["OLD_DIVISION"] = "NONE";
                                            dr["OLD_CATEGORY"] = "NONE";
                                            dr["OLD_DEPARTMENT"] = "NONE";
                                            dr["OLD_COMPANY"] = "NONE";
                                            dr["OLD_SECTION"] = "NONE";
                                            dr["OLD_COST_CENTRE"] = "NONE";
                                            dr["OLD_PROGRESSION"] = "NONE";
                                            dr["OLD_SCALE"] = "NONE";
                                            dr["OLD_OCCUPATION"] = "NONE";
                                            dr["OLD_GRADE"] = "NONE";
                                            dr["OLD_JOBGRADE"] = "NONE";
                                            dr["PROFESSION_CODE"] = "NONE";
                                            dr["JOB_BAND_CODE"] = "NONE";
                                            dr["OLD_PROFESSION_CODE"] = "NONE";
                                            dr["OLD_JOB_BAND_CODE"] = "NONE";

                                        }
                                        else
                                        {
                                            dr["NVCAMT"] = dtExist.Rows[0]["NVCAMT"];
                                            dr["ANNUALINC"] = dtExist.Rows[0]["ANNUALINC"];
                                            dr["AIPERCENT"] = dtExist.Rows[0]["AIPERCENT"];
                                            dr["NVCPERCENT"] = dtExist.Rows[0]["NVCPERCENT"];
                                            dr["NVCACCUM"] = dtExist.Rows[0]["NVCACCUM"];
                                            dr["NVCMAX"] = dtExist.Rows[0]["NVCMAX"];
                                            dr["SVC"] = dtExist.Rows[0]["SVC"];
                                            dr["SVCTOTAL"] = dtExist.Rows[0]["SVCTOTAL"];
                                            dr["LAST_SALARY"] = dtExist.Rows[0]["LAST_SALARY"];
                                            dr["LAST_INCREMENT"] = dtExist.Rows[0]["LAST_INCREMENT"];
                                            dr["OLD_DIVISION"] = dtExist.Rows[0]["OLD_DIVISION"];
                                            dr["OLD_CATEGORY"] = dtExist.Rows[0]["OLD_CATEGORY"];
                                            dr["OLD_DEPARTMENT"] = dtExist.Rows[0]["OLD_DEPARTMENT"];
                                            dr["OLD_COMPANY"] = dtExist.Rows[0]["OLD_COMPANY"];
                                            dr["OLD_SECTION"] = dtExist.Rows[0]["OLD_SECTION"];
                                            dr["OLD_COST_CENTRE"] = dtExist.Rows[0]["OLD_COST_CENTRE"];
                                            dr["OLD_PROGRESSION"] = dtExist.Rows[0]["OLD_PROGRESSION"];
                                            dr["OLD_SCALE"] = dtExist.Rows[0]["OLD_SCALE"];
                                            dr["OLD_OCCUPATION"] = dtExist.Rows[0]["OLD_OCCUPATION"];
                                            dr["OLD_GRADE"] = dtExist.Rows[0]["OLD_GRADE"];
                                            dr["OLD_JOBGRADE"] = dtExist.Rows[0]["OLD_JOBGRADE"];
                                            dr["PROFESSION_CODE"] = dtExist.Rows[0]["PROFESSION_CODE"];
                                            dr["JOB_BAND_CODE"] = dtExist.Rows[0]["JOB_BAND_CODE"];
                                            dr["OLD_PROFESSION_CODE"] = dtExist.Rows[0]["OLD_PROFESSION_CODE"];
                                            dr["OLD_JOB_BAND_CODE"] = dtExist.Rows[0]["OLD_JOB_BAND_CODE"];

                                            if (EPayrollSession.Customize_Company == "LORREVEX")
                                            {
                                                dr["OLD_EMPLOYMENT_TYPE"] = dtExist.Rows[0]["OLD_EMPLOYMENT_TYPE"];
                                            }
                                        }

                                        if (EPayrollSession.Customize_Company == "LORREVEX")
                                        {
                                            dr["EMPLOYMENT_TYPE"] = dtPer.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim();
                                        }

                                        dtnew.Rows.Add(dr);

                                    }

                                // The bulk copy joins the shared transaction, so a later failure
                                // rolls these rows back with everything else. Columns are mapped
                                // by identical name.
                                System.Data.SqlClient.SqlBulkCopy bulkcopy = new System.Data.SqlClient.SqlBulkCopy((System.Data.SqlClient.SqlConnection)DbConn.dbConn, System.Data.SqlClient.SqlBulkCopyOptions.Default, (System.Data.SqlClient.SqlTransaction)DbConn.dbTrans);
                                bulkcopy.DestinationTableName = "EMPSERV";

                                foreach (var itm in dtnew.Columns)
                                    bulkcopy.ColumnMappings.Add(itm.ToString(), itm.ToString());


                                bulkcopy.WriteToServer(dtnew);

                                // The count includes employees skipped above, so the bar still
                                // reaches 100. Values equal to another section's milestone are not
                                // reported, and other updates show the employee number.
                                int Percentage = Convert.ToInt32(Convert.ToDecimal(countertoProgress) / Convert.ToDecimal(totalEmployees) * pbProgress.Maximum);

                                if (!(Percentage == 14 || Percentage == 28 || Percentage == 42 || Percentage == 56 || Percentage == 70 || Percentage == 84))
                                    e.UpdateProgress(Percentage, sEmpId);


                                dtnew.Rows.Clear();

                            }

                            e.UpdateProgress(100, "Completed...");
                        }
                    }
                    catch (Exception ex)
                    {

                        throw new Exception(ex.Message);
                    }
                }


                // The audit is written while the connection is open. Setting bClosed afterwards is
                // what stops the finally block from rolling back.
                AuditTrailUpdate();
                CloseDB();
                bClosed = true;
            }
            catch (Exception ex)
            {
                // The bar shows the error at 0, and the exception is rethrown after the finally
                // block rolls back the transaction.
                e.UpdateProgress(0, ex.Message);

                throw new Exception(ex.Message);
            }
            finally
            {
                if (!bClosed)
                {
                    DbConn.TransRollback();
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Discards the run's open transaction, then deletes the target year's data table by table
        /// in a new transaction that is committed only if every delete succeeds. Any failure rolls
        /// that transaction back and shows the message in a browser alert.
        /// </summary>
        protected void btnCancelProcess_Click(object sender, EventArgs e)
        {
            try
            {
                bool result = false;

                DbConn.TransRollback();
                CloseDB();


                OpenDB();
                DbConn.TransBegin();

                Dictionary<string, object> htItem = new Dictionary<string, object>();

                // The YEAR parameter is the read-only textbox text, which Page_Load set to the
                // target year.
                htItem.Add("YEAR", txtDatabaseYear.Text);

                result = adtUP.RollBackPayGroupMaster(ref DbConn, true, htItem);

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                result = adtUP.RollBackPayGroupDetails(ref DbConn, true, htItem);

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                result = adtUP.RollBackPGRP_TRX(ref DbConn, true, htItem);

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                result = adtUP.RollBackALLOWNCE(ref DbConn, true, htItem);

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                // The CPFNEW2 rollback runs only for target years after 2017, and the FW_LEVY
                // rollback below is skipped for 2013.
                if (year > 2017)
                {
                    result = adtUP.RollBackCPFNEW2(ref DbConn, true, htItem);

                    if (!result)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        throw new Exception(DbConn.ErrMsg);
                    }
                }

                if(year != 2013)
                {
                    result = adtUP.RollBackFW_LEVY(ref DbConn, true, htItem);

                    if (!result)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        throw new Exception(DbConn.ErrMsg);
                    }
                }
                

                result = adtUP.RollBackEmployeePayGroupDetails(ref DbConn, true, htItem);

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }
                

                result = adtUP.RollBackCostCentre(ref DbConn, true, year.ToString());

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                // Leave set rows are keyed by PERIOD, so a new parameter set carries the year
                // under that name.
                htItem = new Dictionary<string, object>();
                htItem.Add("PERIOD", txtDatabaseYear.Text);

                result = adtUP.RollBackLeaveSet(ref DbConn, true, htItem);

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                result = adtUP.RollBackBatchQuery(ref DbConn, true, year.ToString());

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                result = adtUP.RollBackExchangeRate(ref DbConn, true, year.ToString());

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }


                result = adtUP.RollBackLockPeriod(ref DbConn, true, year.ToString());

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                result = adtUP.RollBackSDF(ref DbConn, true, year.ToString());

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                result = adtUP.RollBackEmpServ(ref DbConn, true, year.ToString());

                if (!result)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }



                // Commits only after every rollback step has returned true.
                DbConn.TransCommit();
                CloseDB();

                pbProgress.Dispose();

                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alert", "alert('Initialize cancel by User.');", true);
            }
            catch (Exception ex)
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alert", "alert('" + ex.Message + "');", true);
            }
        }

        /// <summary>
        /// Builds Period objects for each month of each year from startyear to endyear, 12 per
        /// year. For example, ("2024", "2024") gives 202401 to 202412, and a start later than the
        /// end gives an empty list.
        /// </summary>
        public List<Period> PeriodInYearRange(string startyear, string endyear)
        {
            List<Period> lstConfirm = new List<Period>();

            for (int iYear = Convert.ToInt32(startyear); iYear <= Convert.ToInt32(endyear); iYear++)
            {
                

                for (int iMonth = 1; iMonth <= 12; iMonth++)
                {
                    Period objPeriod = new Period();

                    objPeriod.Value = iYear.ToString() + iMonth.ToString().PadLeft(2, '0');
                    lstConfirm.Add(objPeriod);
                }

                
                
            }


            return lstConfirm;
        }

        /// <summary>
        /// Returns the month gap between two dates in either order, with half-month precision at
        /// each end. Days 1 to 15 count from day 1 and later days from day 16. For example, 10 Mar
        /// 2022 and 1 Jan 2024 give 21 whole months plus 30/31 and 1/31, which is 22.
        /// </summary>
        private decimal monthDifference(DateTime d1, DateTime d2)
        {
            int startMonth, compStartMonth,monthDifference;
            decimal startMonthDiff, endMonthDiff, totalMonthDiff;
            // The dates are swapped when needed, so the earlier one is always d1.
            if (d1 > d2)
            {
                DateTime t = d1;
                d1 = d2;
                d2 = t;
            }

            startMonth = 0;
            compStartMonth = 0;

            if (d1.Day < 16)
                startMonth = 1;
            else
                startMonth = 16;

            if (d2.Day < 16)
                compStartMonth = 1;
            else
                compStartMonth = 16;


            // Whole months between the two months, minus one, because the partial start and end
            // months are added back as fractions below.
            monthDifference = Math.Abs((12 * (d1.Year - d2.Year)) +
                      d1.Month - d2.Month) - 1;

            startMonthDiff = DateTime.DaysInMonth(d1.Year, d1.Month);
            endMonthDiff = DateTime.DaysInMonth(d2.Year, d2.Month);

            // The first term is the part of the start month after its start day, and the second is
            // compStartMonth divided by the end month's length (1/31 for a day before the 16th in
            // a 31-day month).
            totalMonthDiff = ((startMonthDiff - startMonth) / startMonthDiff) + (compStartMonth / endMonthDiff);


            return monthDifference + totalMonthDiff;


        }

        #endregion


        /// <summary>
        /// Runs only when EmpServ was checked. It finds employees who match the user query and
        /// XQuery, were hired by the end of the login year, are in batch group DEFAULT, are still
        /// paid after that date (or have no last payment date), and have no EMPSERV row from the
        /// target January on. Any such employees are listed in a warning and in session.
        /// </summary>
        protected void btnAfterProcess_Click(object sender, EventArgs e)
        {
            if (chkIniEmpServ.Checked == true)
            {
                OpenDB();

                EmployeeAdapter adt = new EmployeeAdapter();
                string selectedLoginYear = LoginSession.Year;
                // The login year's last day, formatted as yyyy-MM-dd in the date tests of the
                // filter.
                DateTime selectedLoginYearDate = Convert.ToDateTime(selectedLoginYear + "-12-31");
                string sAllQuery = EMSGlobal.UserQuery();

                //EmpServ
                DataTable dtEmpServExist = new DataTable();
                string sEmpservSQL = string.Empty;

                sEmpservSQL = " AND EMPLOYEE.HIRED_DATE <= '" + selectedLoginYearDate.ToString("yyyy-MM-dd") + "' " +
                              " AND EMPLOYEE.BATCH_GROUP='DEFAULT' " + 
                              " AND (EMPLOYEE.LAST_PAYMENT_DATE > '" + selectedLoginYearDate.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

                string sSQL = " SELECT EMP_NO, EMP_NAME FROM" +
                              "(SELECT EMP_NO,EMP_NAME FROM EMPLOYEE " +
                              " WHERE EMP_NO<>'' " + sAllQuery + EPayrollSession.XQuery + sEmpservSQL + ")A" +
                              " WHERE A.EMP_NO NOT IN(SELECT EMP_NO FROM EMPSERV WHERE PERIOD >= @PERIOD)";

                Dictionary<string, object> htItem = new Dictionary<string, object>();
                htItem.Add("PERIOD", txtDatabaseYear.Text + "01");

                // The PERIOD parameter is the target January, for example 202401. An employee with
                // any row from that period on is not listed.
                bool result = DbConn.FillTable(sSQL, false, ref dtEmpServExist, htItem);
                if (!result)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return;
                }

                if((dtEmpServExist == null || dtEmpServExist.Rows.Count <= 0) == false)
                {
                    string message = "This employee(s) missing Employee Serve data for [" + txtDatabaseYear.Text + "].<br>Please call Support at 65550100 for assistance.<br>";
                    message += "------------------------------------------------------------------<br><br>";
                    for (int i = 0; i < dtEmpServExist.Rows.Count; i++)
                    {
                        string empno = dtEmpServExist.Rows[i]["EMP_NO"].ToString().Trim();
                        string empName = dtEmpServExist.Rows[i]["EMP_NAME"].ToString().Trim();
                        // Employee numbers and names are HTML-encoded because the message is shown
                        // as HTML with <br> line breaks.
                        message += "@" + (i + 1).ToString() + ": Employee : " + HttpUtility.HtmlEncode(empno) + " - " + HttpUtility.HtmlEncode(empName) + "<br>";
                    }

                    // The download button reads the listing from this session key.
                    Session["missingEmployeeEmpServListing"] = message;


                    MsgBoxPayroll(Page, MessageIcon.Warning, message, 500, 300,true);
                }

                CloseDB();
            }
            
        }

        /// <summary>
        /// Sends the missing-employee listing stored by btnAfterProcess_Click as a text download.
        /// That handler must have run first in the session, or reading the session key fails.
        /// </summary>
        protected void btnDownloadMissingEmpNo_Click(object sender, EventArgs e)
        {
            string filename = "Empserv Missing Employee List.txt";
            string missingListNew = Session["missingEmployeeEmpServListing"].ToString();
            // The <br> markers become CRLF line breaks, and HtmlDecode undoes the encoding applied
            // to names and numbers.
            missingListNew = HttpUtility.HtmlDecode(missingListNew.Replace("<br>", "\r\n"));
            MemoryStream mStrm = new MemoryStream();
            StreamWriter w = new StreamWriter(mStrm);
            Byte[] Buffer = null;
            w.Write(missingListNew);
            w.Flush();
            w.Close();
            // The writer is flushed and closed before ToArray, so the buffer holds all of the
            // text.
            Buffer = mStrm.ToArray();
            mStrm.Flush();
            mStrm.Close();


            Response.Buffer = true;
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8"; 
            Response.ContentEncoding = Encoding.UTF8;
            Response.AddHeader("content-disposition", "attachment; filename=" + filename);
            // Content-Length is the byte count of the buffer, and Response.End stops further page
            // output after the file is sent.
            Response.AddHeader("Content-Length", Buffer.Length.ToString());
            Response.BinaryWrite(Buffer);
            Response.Flush();
            Response.End();

        }
    }
}
