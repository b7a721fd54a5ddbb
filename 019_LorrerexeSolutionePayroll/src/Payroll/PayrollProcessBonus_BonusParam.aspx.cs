/*
 * Runs a bonus payroll pass as a progress task, from the bonus parameters entered on the page. It
 * first checks the inputs and the CPF reference rows, then checks employee setup. Any problems
 * found are written as a text log into session, and the run stops there. It then builds a trial
 * header row and trial detail table, fills the BonusTable parameter row, and configures a
 * PAYROLL_MAIN engine from page controls and company parameters. Each row of dtEmployee goes
 * through the engine, except employees that are period-locked or held by audit approval. Results,
 * statuses and trial tables go back to session, an optional bonus report is bulk-copied to
 * BONUS_RPT, and every parameter is written to the audit trail.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.Controls;
using Lorrerex.Misc;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus_bonusparam : EPayrollBasePage
    {

        /// <summary>
        /// Reports progress through e as employees are handled. It leaves its results only in
        /// session entries and page fields, never in a return value. Validation failures end the
        /// method by early return after setting a session flag or error text. Failures during
        /// processing are caught, logged to MESSAGELOG and not rethrown.
        /// </summary>
        void ExecuteEngine(EO.Web.ProgressTaskEventArgs e)
        {
            // Taken before any work so that the AuditAll calls at the very end record against the
            // same token.
            AccessToken mAccessToken = GetAccessToken();

            // This check runs before any database connection is opened, so returning here leaves
            // nothing to close.
            if (chkSeparateUnion.Checked && txtUnionCode.Text.Trim() == string.Empty)
            {
                MsgBox.MsgPrompt(this.Page, "Union code cannot be blank.");
                return;
            }

            // getTableCount becomes 1 only when DeleteBonusRpt reports the report table exists.
            // The BonusTableExist entry is cleared here so a flag from an earlier run does not
            // survive any of the early exits below.
            int getTableCount = 0;
            Session["BonusTableExist"] = null;
            bool skipProcess = false;
            int calendarValidationCount = 0;

            // ClientID uses '_' as a separator while the posted form field name uses '$'. Swapping
            // them looks up the raw posted value and overwrites whatever the control currently
            // holds.
            txtBonusCode.Text = Request.Form[txtBonusCode.ClientID.Replace('_', '$')];
            txtUnionCode.Text = Request.Form[txtUnionCode.ClientID.Replace('_', '$')];

            // The session must already hold an EPayrollToken; the cast and member access here fail
            // with an exception if it does not.
            string sCompanyProfileCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
            string sCountryProfile = ((EPayrollToken)Session["EPayrollToken"]).Country;
            // Copied now and passed to the engine later as CPF_20_PERCENT.
            bool boo = chkBonusCPFMax.Checked;
            Library lib = new Library();

            // This adapter is opened immediately, and each early return below closes it before
            // leaving.
            Run_Obj = new PayrollRunAdapter();

            // Collects one STATUS line per employee handled in the loop, either a lock message or
            // the engine's own status text.
            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", System.Type.GetType("System.String"));

            Run_Obj.OpenDB();


            // The last message log ID for this period and cycle is kept in session so that later
            // log checks can find entries written by this run.
            iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDBONU"] = iMessageLogID;

            // When enabled, the CPF reference table is checked before anything is processed, and
            // an outdated table stops the run with an exception.
            if (DO_SPEED_UP_CPF)
            {
                _CPFNEW CPFREF;
                // Periods are compared as six-digit yyyyMM numbers. A PERIOD that is not numeric
                // makes int.Parse throw here, before anything is processed.
                if (int.Parse(PERIOD) >= int.Parse("201009"))
                    CPFREF = new _CPFNEW(Run_Obj.CONNECTIONS, Run_Obj.TRANSACTIONS, "2"); // new 5%
                else
                    CPFREF = new _CPFNEW(Run_Obj.CONNECTIONS, Run_Obj.TRANSACTIONS, "1"); // old
                // Starts from the year part of PERIOD and may replace it with a later reference
                // year for the ranges tested below. For example, any period past the last
                // threshold uses its own year plus one, so year Y maps to Y + 1.
                int periodyear = Int32.Parse(
                            PERIOD.Substring(0, 4));
                // None of the later ranges overlaps this one, so the 2015 reference year set here
                // is not overwritten by the chain that follows.
                if (int.Parse(PERIOD) >= int.Parse("201401") && int.Parse(PERIOD) <= int.Parse("201412"))
                {
                    periodyear = 2015;
                }
                if (int.Parse(PERIOD) >= int.Parse("201209") && int.Parse(PERIOD) <= int.Parse("201312"))
                {
                    periodyear = 2014; // Double Hike = Jan 2013 - Dec 2014 ref year = 2014
                }
                else if (int.Parse(PERIOD) >= int.Parse("201109") && int.Parse(PERIOD) <= int.Parse("201112"))
                {
                    periodyear = 2013;
                }
                else if (int.Parse(PERIOD) >= int.Parse("201201") && int.Parse(PERIOD) <= int.Parse("201208"))
                {
                    periodyear = 2013; // Single Hike = Jan 2012 - Aug 2012 ref year = 2013
                }
                else if (int.Parse(PERIOD) >= int.Parse("201501"))
                {
                    // Convert.ToInt16 returns a short that widens to int on assignment; the result
                    // is simply the period's year plus one.
                    periodyear = Convert.ToInt16(PERIOD.Substring(0, 4)) + 1;
                }
                else if (int.Parse(PERIOD) >= int.Parse("201103") && int.Parse(PERIOD) <= int.Parse("201108"))
                {
                    periodyear = periodyear + 1; // Following the 2012 new cpf for 2011 Mar - 2011 Aug
                }

                // 20150120 - To Check 2015 New CPF
                if (periodyear > 2014)
                {
                    // First scan: the rows loaded for the reference year with the extra key values
                    // "S", "5" and 60 are walked with Rewind and MoveNext. The first row whose
                    // SALARY_TO4 is above 750 throws, and no further rows are read.
                    if (CPFREF.LoadByKey(periodyear.ToString(), "S", "5", 60))
                    {
                        CPFREF.Rewind();
                        for (int i = 0; i < CPFREF.RowCount; i++)
                        {
                            if ((CPFREF.SALARY_TO4 > 750))
                            {
                                throw new Exception("ERROR 4263. Please contacts Contoso Payroll P/L to update the latest 2014 CPF table.!");
                            }
                            else
                            {
                                CPFREF.MoveNext();
                            }
                        }
                    }
                    // Cleared so that the second LoadByKey starts from an empty data set instead
                    // of mixing in rows from the first scan.
                    CPFREF.ClearDataSet();

                    // Second scan over every "S" row of the reference year. The throw can only
                    // fire when the reference year is 2026 or later, for rows covering ages 0 to
                    // 55 in category S whose S5 maximum wages are below the listed limits.
                    if (CPFREF.LoadByKey(periodyear.ToString(), "S"))
                    {
                        CPFREF.Rewind();
                        for (int i = 0; i < CPFREF.RowCount; i++)
                        {
                            if (periodyear >= 2026 && 
                                CPFREF.AGE_FROM >= 0 &&
                                CPFREF.AGE_TO <= 55 && 
                                CPFREF.CPF_CAT.Trim() == "S" && 
                                (CPFREF.S5_MAXWAGE_EE < 1600 || CPFREF.S5_MAXWAGE_ER < 1360))
                            {
                                // This throw sits outside the try block further down, so it leaves
                                // ExecuteEngine directly and no employee is processed.
                                throw new Exception("The CPF rates for " + periodyear.ToString() + " are outdated. Please contact Support to update the CPF table");
                            }
                            else
                            {
                                CPFREF.MoveNext();
                            }
                        }
                    }
                }
            }

            //------------CHECK BONUS CODE DEFINITION ---------------------
            if (txtBonusCode.Text != string.Empty)
            {
                // calendarValidationCount is filled through the ref argument. A count of zero
                // marks the session with _HAS_RECORD_ = "T" and ends the run with the connection
                // closed.
                Run_Obj.IsValidAllowanceCode(txtBonusCode.Text, PERIOD, ref calendarValidationCount);
                if (calendarValidationCount == 0)
                {
                    Session["_HAS_RECORD_"] = "T";
                    Run_Obj.CloseDB();
                    return;
                }

            }

            // P_CLDR VALIDATION {START}

            StringBuilder sb = new StringBuilder();
            // Reused in turn for each named result table; the new DataTable assignments are
            // replaced immediately by the table taken from dsResult.
            DataTable dt_empcode = new DataTable();
            DataSet dsResult = new DataSet();

            bool isError = false;
            // sb collects the validation log here; the loop further down also appends per-employee
            // skip messages to it.
            sb.Append("Payroll Engine Data Validation Check/ Error log." + "\r\n" + "===============================" + "\r\n" + "\r\n");
            // A false result means the validation call itself failed. Its ErrMsg is raised as an
            // exception after the connection is closed. A true result may still carry problem rows
            // in dsResult.
            if (!Run_Obj.ValidateEmployeeBeforeProcess(dtEmployee, ref dsResult, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE))
            {
                Run_Obj.CloseDB();
                throw (new Exception(Run_Obj.ErrMsg));
            }

            // Each non-empty result table adds a titled section with lines numbered from 1 and
            // sets isError. For example, two employees without a calendar add "@1 : Employee Code
            // [A] ..." and "@2 : Employee Code [B] ...".
            if (dsResult.Tables.Count > 0)
            {
                dt_empcode = dsResult.Tables["dt_calendar"];
                if (dt_empcode.Rows.Count > 0)
                {
                    sb.Append("Employee working calendar missing." + "\r\n" + "--------------------------------------------" + "\r\n");
                    for (int i = 0; i < dt_empcode.Rows.Count; i++)
                    {
                        sb.Append("@" + (i + 1).ToString() + " : " + "Employee Code [" + dt_empcode.Rows[i]["EMP_NO"].ToString().Trim() + "] : " + "Calendar is not defined.!" + "\r\n");
                        isError = true;
                    }
                }

                dt_empcode = new DataTable();
                dt_empcode = dsResult.Tables["dt_fund"];
                if (dt_empcode.Rows.Count > 0)
                {
                    sb.Append("\r\n" + "\r\n" + "Employee Cpf/Levy is blank." + "\r\n" + "--------------------------------------------" + "\r\n");
                    for (int i = 0; i < dt_empcode.Rows.Count; i++)
                    {                        
                        sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dt_empcode.Rows[i]["EMP_NO"].ToString().Trim() + "] : " + "Cpf/Levy is blank." + "\r\n" + "\r\n");
                        isError = true;
                    }
                }

                dt_empcode = new DataTable();
                dt_empcode = dsResult.Tables["dt_bank"];
                if (dt_empcode.Rows.Count > 0)
                {
                    sb.Append("\r\n" + "\r\n" + "Employee bank percent is not 100%." + "\r\n" + "--------------------------------------------" + "\r\n");
                    for (int i = 0; i < dt_empcode.Rows.Count; i++)
                    {
                        sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dt_empcode.Rows[i]["EMP_NO"].ToString().Trim() + "] : " + "Bank percent is not 100%." + "\r\n" + "\r\n");
                        isError = true;
                    }
                }

                // Currency and exchange-rate checks apply only when the session is in MULTI
                // currency mode.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dt_empcode = new DataTable();
                    dt_empcode = dsResult.Tables["dt_Currency"];
                    if (dt_empcode.Rows.Count > 0)
                    {
                        sb.Append("\r\n" + "\r\n" + "Employee currency code not found. Please go to employment tab and save again."
                                    + "\r\n" + "--------------------------------------------------------------" + "\r\n");
                        for (int i = 0; i < dt_empcode.Rows.Count; i++)
                        {
                            sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dt_empcode.Rows[i]["EMP_NO"].ToString().Trim() + "] : " + "Currency Code not found." + "\r\n" + "\r\n");
                            isError = true;
                        }
                    }

                    dt_empcode = new DataTable();
                    dt_empcode = dsResult.Tables["dt_ExRate"];
                    // Unlike the other tables, the exchange-rate table is an error when it is
                    // absent or empty, because the period then has no rate at all.
                    if (dt_empcode == null || dt_empcode.Rows.Count == 0)
                    {
                        sb.Append("\r\n" + "\r\n" + "Exchange Rate not set for payroll period." + "\r\n" + "--------------------------------------------" + "\r\n");
                        isError = true;
                    }
                }

                dt_empcode = new DataTable();
                dt_empcode = dsResult.Tables["dt_EmpServ"];
                if (dt_empcode.Rows.Count > 0)
                {
                    // This is the only section that also streams its lines to the progress
                    // display, besides adding them to the log.
                    e.UpdateProgress(0, "\r\n" + "\r\n" + "Employee department code is blank in Empserv table." + "\r\n" + "--------------------------------------------" + "\r\n");
                    sb.Append("\r\n" + "\r\n" + "Employee department code is blank in Empserv table." + "\r\n" + "--------------------------------------------" + "\r\n");
                    for (int i = 0; i < dt_empcode.Rows.Count; i++)
                    {
                        sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dt_empcode.Rows[i]["EMP_NO"].ToString().Trim() + "] : " + "department code is blank." + "\r\n" + "\r\n");
                        // Progress is the share of rows done scaled to the bar maximum. With a
                        // maximum of 100 and 4 rows, i = 0..3 gives 25, 50, 75, 100.
                        int temp = Convert.ToInt32((i + 1) * pbProcessStatus.Maximum / dt_empcode.Rows.Count);
                        e.UpdateProgress(temp, "@" + (i + 1).ToString() + " : Employee Code [" + dt_empcode.Rows[i]["EMP_NO"].ToString().Trim() + "] : " + "department code is blank." + "\r\n");
                        isError = true;
                    }
                }
            }

            // Any section with problems stops the run, and the whole log text is left in session
            // for display. On success the entry is cleared so an earlier run's errors are not
            // shown again.
            if (isError)
            {
                Session["error_found_bonus_process"] = sb.ToString();
                Run_Obj.CloseDB();
                return;
            }
            else
            {
                Session["error_found_bonus_process"] = null;
            }
            // P_CLDR VALIDATION {END}




            // LORREVEX AUDIT APPROVAL
            DataTable dtLORREVEXAudit = new DataTable();
            // The audit approval list is loaded only for LORREVEX or when EMS approval is on. Employees
            // in this list are skipped in the loop below.
            if (EPayrollSession.Customize_Company == "LORREVEX" || EPayrollSession.EmsApproval == "Y")
            {
                // Cleared first so that a list of held employees from an earlier run cannot linger
                // when this run finds none.
                Session["invalid_audit_approval_lorrevex"] = null;

                // The last argument is true only when EMS approval is on. A false return is turned
                // into an exception after closing the connection.
                if (!Run_Obj.GetValidForProcessEmployeeFromAuditMain(dtEmployee, ref dtLORREVEXAudit, false, EPayrollSession.EmsApproval == "Y" ? true : false))
                {
                    Run_Obj.CloseDB();
                    throw (new Exception(Run_Obj.ErrMsg));
                }

                // Stored only when it has rows, so a null session entry means no employee is held
                // by audit approval.
                if (dtLORREVEXAudit != null && dtLORREVEXAudit.Rows.Count > 0)
                {
                    Session["invalid_audit_approval_lorrevex"] = dtLORREVEXAudit;
                }
            }


            // The trial header gets exactly one row of run parameters; BONUSRUNDATE and
            // BONUSFACTOR are refreshed after the loop.
            dtTrialHeader = new DataTable();

            dtTrialHeader.Columns.Add("BONUSRUNDATE", System.Type.GetType("System.String"));
            dtTrialHeader.Columns.Add("BONUSPAYBASED", System.Type.GetType("System.String"));
            dtTrialHeader.Columns.Add("BONUSPAYMETHOD", System.Type.GetType("System.String"));
            dtTrialHeader.Columns.Add("BONUSCODE", System.Type.GetType("System.String"));
            dtTrialHeader.Columns.Add("BONUSFACTOR", System.Type.GetType("System.String"));
            dtTrialHeader.Columns.Add("CUTOFFDAY", System.Type.GetType("System.String"));
            dtTrialHeader.Columns.Add("QUERY", System.Type.GetType("System.String"));
            dtTrialHeader.Columns.Add("USERID", System.Type.GetType("System.String"));
            dtTrialHeader.Columns.Add("MAIN_CODE", System.Type.GetType("System.String"));
            dtTrialHeader.Columns.Add("VARBONUS_CODE1", System.Type.GetType("System.String"));
            dtTrialHeader.Columns.Add("VARBONUS_CODE2", System.Type.GetType("System.String"));

            // One detail row is added per employee that the engine did not skip.
            dtTrialDetail = new DataTable();

            dtTrialDetail.Columns.Add("EMP_NO", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("EMP_NAME", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("PAY_TYPE", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("BASIC", System.Type.GetType("System.Decimal"));
            dtTrialDetail.Columns.Add("FACTOR", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("HIRE_DATE", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("TERMINATION_DATE", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("SERVICEMTHDAY", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("WORKINGHRDAY", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("BONUSAMT", System.Type.GetType("System.Decimal"));
            dtTrialDetail.Columns.Add("VARBONUS1", System.Type.GetType("System.Decimal"));
            dtTrialDetail.Columns.Add("VARBONUS2", System.Type.GetType("System.Decimal"));
            dtTrialDetail.Columns.Add("EMPLOYERCPF", System.Type.GetType("System.Decimal"));
            dtTrialDetail.Columns.Add("DEPARTMENT", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("COMPANY", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("COSTCENTRE", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("APPGRADE", System.Type.GetType("System.String"));
            dtTrialDetail.Columns.Add("SECTION", System.Type.GetType("System.String"));

            // The report table is built only for calculation method "2". Its column names must
            // match BONUS_RPT, because the bulk copy at the end maps columns by name.
            if (ddlBonusCalculation.SelectedValue == "2")
            {
                BonusRpt = new DataTable();

                BonusRpt.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
                BonusRpt.Columns.Add("NAME", System.Type.GetType("System.String"));
                BonusRpt.Columns.Add("WAGE", System.Type.GetType("System.Decimal"));
                BonusRpt.Columns.Add("FACTOR", System.Type.GetType("System.Decimal"));
                BonusRpt.Columns.Add("HIRE_DATE", System.Type.GetType("System.DateTime"));
                BonusRpt.Columns.Add("MTH_DAY", System.Type.GetType("System.Decimal"));
                BonusRpt.Columns.Add("BONUS", System.Type.GetType("System.Decimal"));
                BonusRpt.Columns.Add("TERM_DATE", System.Type.GetType("System.DateTime"));
                BonusRpt.Columns.Add("SERVICE_DAY", System.Type.GetType("System.Int32"));
                BonusRpt.Columns.Add("LESS_LEAVE_TAKEN", System.Type.GetType("System.Int32"));
                BonusRpt.Columns.Add("USERID", System.Type.GetType("System.String"));
            }

            // dr is a shared row variable reused for every header, detail, report and status row
            // built in this method.
            dr = dtTrialHeader.NewRow();
            dr["BONUSRUNDATE"] = "";

            if (ddlBonusPaymentBy.SelectedItem != null)
                dr["BONUSPAYBASED"] = ddlBonusPaymentBy.SelectedItem.Text;
            else
                dr["BONUSPAYBASED"] = "";

            if (ddlBonusMethod.SelectedItem != null)
                dr["BONUSPAYMETHOD"] = ddlBonusMethod.SelectedItem.Text;
            else
                dr["BONUSPAYMETHOD"] = "";

            dr["BONUSCODE"] = txtBonusCode.Text;
            dr["BONUSFACTOR"] = txtBonusFactor.Text;

            if (ddlServiceMonthCut.SelectedValue != null)
                dr["CUTOFFDAY"] = ddlServiceMonthCut.SelectedValue.ToString();
            else
                dr["CUTOFFDAY"] = "";

            // An empty query code on the token is recorded as "ALL".
            if (!String.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode))
                dr["QUERY"] = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode;
            else
                dr["QUERY"] = "ALL";

            // The user ID comes from the payroll token, then falls back to the login token's
            // employee number, and then to an empty string. _USERID is reused for the engine's
            // OTHER_USERID and the process audit row.
            if ((EPayrollToken)Session["EPayrollToken"] != null && !String.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).SUserId))
            {
                dr["USERID"] = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                _USERID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            }
            else if (Session["LoginToken"] != null && !String.IsNullOrEmpty(((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo))
            {
                dr["USERID"] = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
                _USERID = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
            }
            else
            {
                dr["USERID"] = "";
                _USERID = "";
            }

            // When no session code is set, descriptive labels are used as column captions for the
            // main and variable bonus amounts.
            dr["MAIN_CODE"] = !String.IsNullOrEmpty(txtBonusCode.Text) ? txtBonusCode.Text.Trim() : "Bonus Amt";
            dr["VARBONUS_CODE1"] = Session["BONUS_CODE1"] != null && !String.IsNullOrEmpty(Session["BONUS_CODE1"].ToString()) ? Session["BONUS_CODE1"].ToString() : "Variable Bonus1";
            dr["VARBONUS_CODE2"] = Session["BONUS_CODE2"] != null && !String.IsNullOrEmpty(Session["BONUS_CODE2"].ToString()) ? Session["BONUS_CODE2"].ToString() : "Variable Bonus2";
            dtTrialHeader.Rows.Add(dr);

            // With no bonus code nothing is processed; vsSkipExecute is set and the connection is
            // closed. The header row built above stays in the page field.
            if (String.IsNullOrEmpty(txtBonusCode.Text))
            {
                Session["vsSkipExecute"] = true;
                Run_Obj.CloseDB();
                return;
            }
            else
            {
                // BonusTable and BonusTRX are written back to session just before the employee
                // loop, so a later run reuses the previous parameter row. Only a first run calls
                // InitializeBonusTable.
                if (Session["dtBonusTable"] != null)
                    BonusTable = (DataTable)Session["dtBonusTable"];
                else
                    InitializeBonusTable();

                if (Session["dtBonusTRX"] != null)
                    BonusTRX = (DataTable)Session["dtBonusTRX"];
                else
                    BonusTRX = null;

                // Marks the exclusions as off with the 1900 sentinel date. Below, HIRED_BEFORE and
                // TERMINATE_AFTER are set again from the text boxes, so the effective value is the
                // text when it is non-empty and the 1900 date otherwise.
                if (chkExcludeHiredAfter.Checked == false)
                    BonusTable.Rows[0]["HIRED_BEFORE"] = "01/01/1900";
                if (chkExcludeResigned.Checked == false)
                    BonusTable.Rows[0]["TERMINATE_AFTER"] = "01/01/1900";

                // NewConnection and EndConnection bracket the cycle write on the page's own
                // CONNECTIONS and TRANSACTIONS, which are separate from both Run_Obj's connection
                // and the engine's.
                NewConnection();

                // For pay cycle "3" a cycle record (PERIOD, "B") is made to exist: it is loaded if
                // present, otherwise added, then saved with its fund deduction flag.
                if (ddlPeriodBonusPay.SelectedValue == "3")
                {
                    _CYCLE bonusCycle = new _CYCLE(CONNECTIONS, TRANSACTIONS);
                    if (!bonusCycle.LoadByKey(PERIOD, "B"))
                        bonusCycle.AddNew();
                    else
                        bonusCycle.ID = bonusCycle.ID;
                    bonusCycle.PERIOD = PERIOD;
                    bonusCycle.CYCLE = "B";
                    if (ddlCPFRate.SelectedValue == "1")
                        bonusCycle.FLAG = "C";
                    else
                        bonusCycle.FLAG = "C";

                    // DEDUCT_FUND is "T" only when the contribute-funds list reads exactly "Yes".
                    if (ddlContributeFunds.SelectedValue == "Yes")
                        bonusCycle.DEDUCT_FUND = "T";
                    else
                        bonusCycle.DEDUCT_FUND = "F";
                    bonusCycle.Save();
                }

                EndConnection();

                // The engine opens its own connection, reached as payroll.CONNECTIONS. The audit
                // row, the company and code-table lookups, and the finally block all rely on it.
                PAYROLL_MAIN payroll = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);



                if (DO_SPEED_UP_CPF)
                {
                    // Company profile parameters are read through Run_Obj and copied into the
                    // engine; the connection is closed again once PPARA is disposed.
                    Run_Obj.OpenDB();

                    string sComProfileCode = EPayrollSession.sCompanyProfileCode;
                    payroll.DO_SPEED_UP_CPF = true;
                    payroll.TORMENEX_ENABLED = EPayrollSession.Payroll_Custom_TORMENEX == "1" ? true : false;

                    // The company OT table is passed on only when rows exist for the profile;
                    // otherwise the engine's COMPANYOTTABLE is left as it was.
                    _PPARA_OT ppara_ot = new _PPARA_OT(Run_Obj.CONNECTIONS, Run_Obj.TRANSACTIONS);
                    if (ppara_ot.LoadAll(sComProfileCode))
                    {
                        payroll.COMPANYOTTABLE = ppara_ot.GetDataSet.Tables[0];
                    }
                    ppara_ot.Dispose();
                    _PAYPARA1 PPARA;
                    PPARA = new _PAYPARA1(Run_Obj.CONNECTIONS, Run_Obj.TRANSACTIONS);

                    // An empty or null profile code, or a profile with no parameter row, falls to
                    // the else branch, which sets blank and zero defaults.
                    if (sComProfileCode != null && sComProfileCode != "" && PPARA.LoadByKey(sComProfileCode))
                    {
                        payroll.HIRE_TERMINATE_PRORATE = PPARA.HIRE_TERMINATE_PRORATE.Trim();
                        payroll.HIRE_TRMT_FLATDAY = PPARA.HIRE_TRMT_FLATDAY;
                        payroll.IS_HIRE_TRMT_PRORATE = PPARA.IS_HIRE_TRMT_PRORATE.Trim();
                        payroll.MVC = PPARA.MVC.Trim();
                        payroll.SUBJECT_NPL = PPARA.SUBJECT_NPL.Trim();
                        payroll.AUDIT = PPARA.AUDIT;
                        payroll.CODE1 = PPARA.CODE1.Trim();
                        payroll.CODE10 = !String.IsNullOrEmpty(PPARA.CODE10) ? PPARA.CODE10.Trim() : "";
                        payroll.OT_CEILING_BASIC = PPARA.OT_CEILING_BASIC.Trim();
                        payroll.OT_CEILING_MAX = PPARA.OT_CEILING_MAX;
                        payroll.OT_CEILING_MIN = PPARA.OT_CEILING_MIN;
                        payroll.CODE6 = PPARA.CODE6.Trim();
                        payroll.CODE7 = PPARA.CODE7.Trim();
                        payroll.PREMIUM = PPARA.PREMIUM.ToString();
                        payroll.CP38_CODE = PPARA.CP38_CODE.Trim();
                        payroll.PRORATE_ALLW_FMLR = PPARA.PRORATE_ALLW_FMLR.Trim();
                        payroll.CODE15 = PPARA.CODE15.Trim();
                        payroll.CODE12 = PPARA.CODE12.Trim();
                        payroll.DEDUCT_MID_CPF = PPARA.DEDUCT_MID_CPF.Trim();
                        payroll.ISINCPREFIXS = PPARA.ISINCPREFIXS.Trim();
                        payroll.CODE4 = PPARA.CODE4.Trim();
                        payroll.CODE2 = PPARA.CODE2.Trim();
                        payroll.OEA_IRA = PPARA.OEA_IRA.Trim();
                        payroll.MSOMAX = PPARA.MSOMAX;
                        payroll.MSOADDMAX = PPARA.MSOADDMAX;
                        payroll.ADD_FUND = PPARA.ADDFUND.Trim();
                        payroll.IS_FIX_GRP = PPARA.IS_FIX_GRP.Trim();
                        payroll.IS_FIX_NPL = PPARA.IS_FIX_NPL.Trim();
                        payroll.SHF_AVG_MTH = PPARA.SHF_AVG_MTH;
                        payroll.IS_PREMIUM_GRP = PPARA.IS_PREMIUM_GRP.Trim();
                        payroll.RESTDAY_OT = PPARA.RESTDAY_OT.Trim();
                        payroll.RESTDAY_FUND = PPARA.RESTDAY_FUND.Trim();
                        payroll.RESTDAY_NPL = PPARA.RESTDAY_NPL.Trim();
                        payroll.OT_HRS_CEILING = PPARA.OT_HRS_CEILING;

                        Core.BaseAdapter baseAdap = new Core.BaseAdapter();
                        // Both setup values count as enabled only when stored as "1".
                        payroll.IS_CUSTOM_COMPANY_OT_CAPPING = baseAdap.LoadSetupParam("company_ot_capping", "ePayroll") == "1" ? true : false;
                        payroll.IS_USE_EMPLOYEE_WORKINGHOURS = baseAdap.LoadSetupParam("is_use_employee_workinghours", "ePayroll") == "1" ? true : false;

                        payroll.LINK_LEAVE = PPARA.LINK_LEAVE;
                        payroll.LINK_CLAIM = PPARA.LINK_CLAIM;

                        payroll.CODE5 = PPARA.CODE5.Trim();
                        payroll.IS_MALAYSIA_PAYROLL = PPARA.IS_MALAYSIA_PAYROLL.Trim();
                        payroll.SCRIPT_RUN = PPARA.ENABLE_SC_INJECT.Trim() == "T";

                        payroll.ANNUALCODE = PPARA.ANNUALCODE.Trim();
                        payroll.NVCROUND = PPARA.NVCROUND;
                        payroll.LOCAL_CURR_CODE = PPARA.LOCAL_CURR_CODE.Trim();
                        // A blank CODE16 gives zero days; any other value must parse as a double
                        // or the conversion throws.
                        payroll.DAYS_PER_USER = PPARA.CODE16.Trim() == string.Empty ? 0 : Convert.ToDouble(PPARA.CODE16);
                        payroll.Auto_BAOT = PPARA.AUTO_BAOT;
                        payroll.IS_XMONTH = Convert.ToBoolean(PPARA.IS_XMONTH);
                        payroll.PRORATE_ALLW_FMLRX = PPARA.PRORATE_ALLW_FMLRX.Trim();
                        payroll.ENABLE_CFUND = (object)PPARA.ENABLE_CFUND != null ? PPARA.ENABLE_CFUND.Trim() : string.Empty;
                    }
                    else
                    {
                        // These defaults keep the engine from running with values left over from a
                        // previous configuration for the fields listed here.
                        payroll.HIRE_TERMINATE_PRORATE = "";
                        payroll.HIRE_TRMT_FLATDAY = 0;
                        payroll.IS_HIRE_TRMT_PRORATE = "";
                        payroll.MVC = "";
                        payroll.SUBJECT_NPL = "";
                        payroll.AUDIT = "";
                        payroll.CODE1 = "";
                        payroll.OT_CEILING_BASIC = "";
                        payroll.OT_CEILING_MAX = 0;
                        payroll.OT_CEILING_MIN = 0;
                        payroll.CODE6 = "";
                        payroll.PREMIUM = "";
                        payroll.CP38_CODE = "";
                        payroll.PRORATE_ALLW_FMLR = "";
                        payroll.CODE15 = "";
                        payroll.CODE12 = "";
                        payroll.DEDUCT_MID_CPF = "";
                        payroll.ISINCPREFIXS = "";
                        payroll.CODE4 = "";
                        payroll.CODE2 = "";
                        payroll.CODE10 = "";
                        payroll.OEA_IRA = "";
                        payroll.MSOMAX = 0;
                        payroll.MSOADDMAX = 0;
                        payroll.ADD_FUND = "";
                        payroll.IS_FIX_GRP = "";
                        payroll.SHF_AVG_MTH = 0;
                        payroll.IS_PREMIUM_GRP = "";
                        payroll.RESTDAY_OT = "";
                        payroll.RESTDAY_FUND = "";
                        payroll.RESTDAY_NPL = "";
                        payroll.OT_HRS_CEILING = 0;
                        payroll.LINK_LEAVE = "";
                        payroll.LINK_CLAIM = "";
                        payroll.CODE5 = "";
                        payroll.IS_MALAYSIA_PAYROLL = "";
                        payroll.SCRIPT_RUN = false;

                        payroll.ANNUALCODE = "";
                        payroll.NVCROUND = 0;
                        payroll.LOCAL_CURR_CODE = "";
                        payroll.ENABLE_CFUND = string.Empty;
                        payroll.IS_XMONTH = false;
                        payroll.PRORATE_ALLW_FMLRX = "";
                    }
                    PPARA.Dispose();
                    Run_Obj.CloseDB();
                }


                // Any exception from here to the end of the loop and its follow-up work is logged
                // to MESSAGELOG in the catch block and is not rethrown.
                try
                {
                    payroll.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";
                    payroll.CPF_20_PERCENT = boo;
                    // Row 0 of BonusTable carries every bonus parameter to the engine. Each blank
                    // field is stored as "0" so the engine always finds a value.
                    BonusTable.Rows[0]["CODE"] = txtBonusCode.Text.Trim();

                    if (ddlBonusMethod.SelectedItem != null && ddlBonusMethod.SelectedItem.Text.Trim() != "")
                        BonusTable.Rows[0]["CLDR_PRD_MTH"] = ddlBonusMethod.SelectedItem.Text.Trim();
                    else
                        BonusTable.Rows[0]["CLDR_PRD_MTH"] = "0";

                    if (txtStartMonth != null && txtStartMonth.Text.Trim() != "")
                        BonusTable.Rows[0]["MONTH"] = txtStartMonth.Text.Trim();
                    else
                        BonusTable.Rows[0]["MONTH"] = "0";

                    if (txtStartYear != null && txtStartYear.Text.Trim() != "")
                        BonusTable.Rows[0]["YEAR"] = txtStartYear.Text.Trim();
                    else
                        BonusTable.Rows[0]["YEAR"] = "0";

                    if (txtEndMonth != null && txtEndMonth.Text.Trim() != "")
                        BonusTable.Rows[0]["MONTH2"] = txtEndMonth.Text.Trim();
                    else
                        BonusTable.Rows[0]["MONTH2"] = "0";

                    if (txtEndYear != null && txtEndYear.Text.Trim() != "")
                        BonusTable.Rows[0]["YEAR2"] = txtEndYear.Text.Trim();
                    else
                        BonusTable.Rows[0]["YEAR2"] = "0";

                    if (txtBonusFactor != null && txtBonusFactor.Text.Trim() != "")
                        BonusTable.Rows[0]["FACTOR"] = txtBonusFactor.Text.Trim();
                    else
                        BonusTable.Rows[0]["FACTOR"] = "0";

                    if (ddlBonusPaymentBy.SelectedValue != null && ddlBonusPaymentBy.SelectedValue.ToString().Trim() != "")
                        BonusTable.Rows[0]["BONUS_PAYMENT"] = ddlBonusPaymentBy.SelectedValue.ToString().Trim();
                    else
                        BonusTable.Rows[0]["BONUS_PAYMENT"] = "0";

                    if (txtBonusAmount != null && txtBonusAmount.Text.Trim() != "")
                        BonusTable.Rows[0]["BONUS_AMT"] = txtBonusAmount.Text.Trim();
                    else
                        BonusTable.Rows[0]["BONUS_AMT"] = "0";

                    if (ddlIncludeNPVP.SelectedItem != null && ddlIncludeNPVP.SelectedItem.Text.Trim() != null)
                        BonusTable.Rows[0]["NPUP"] = ddlIncludeNPVP.SelectedItem.Text.Trim();
                    else
                        BonusTable.Rows[0]["NPUP"] = "0";

                    if (ddlPeriodBonusPay.SelectedValue != null && ddlPeriodBonusPay.SelectedValue.ToString().Trim() != "")
                        BonusTable.Rows[0]["BONUS_PERIOD"] = ddlPeriodBonusPay.SelectedValue.ToString().Trim();
                    else
                        BonusTable.Rows[0]["BONUS_PERIOD"] = "0";

                    if (ddlBonusCalculation.SelectedItem != null && ddlBonusCalculation.SelectedItem.Text.Trim() != "")
                        BonusTable.Rows[0]["BONUS_CALC_MTH"] = ddlBonusCalculation.SelectedItem.Text.Trim();
                    else
                        BonusTable.Rows[0]["BONUS_CALC_MTH"] = "0";

                    // The union flag is stored as the text of the bool, "True" or "False".
                    BonusTable.Rows[0]["UNION_TABLE"] = chkSeparateUnion.Checked.ToString().Trim();
                    BonusTable.Rows[0]["UNIONCODE"] = txtUnionCode.Text.Trim();
                    if (ddlRoundingFormula.SelectedValue != null && ddlRoundingFormula.SelectedValue.ToString().Trim() != "")
                        BonusTable.Rows[0]["ROUNDING"] = ddlRoundingFormula.SelectedValue.ToString().Trim();
                    else
                        BonusTable.Rows[0]["ROUNDING"] = "0";

                    // Here the text box wins whenever it has text; only an empty box leaves the
                    // 1900 sentinel, now as a DateTime value.
                    if (txtExcludeHiredAfter != null && txtExcludeHiredAfter.Text.Trim() != "")
                        BonusTable.Rows[0]["HIRED_BEFORE"] = txtExcludeHiredAfter.Text.Trim();
                    else
                        BonusTable.Rows[0]["HIRED_BEFORE"] = DateTime.Parse("01/01/1900");

                    if (txtExcludeResigned != null && txtExcludeResigned.Text.Trim() != "")
                        BonusTable.Rows[0]["TERMINATE_AFTER"] = txtExcludeResigned.Text.Trim();
                    else
                        BonusTable.Rows[0]["TERMINATE_AFTER"] = DateTime.Parse("01/01/1900");
                    // Variable bonus codes come from session entries set elsewhere; when absent
                    // they are stored as empty strings.
                    if (Session["BONUS_CODE1"] != null)
                        BonusTable.Rows[0]["VARBONUS1"] = Session["BONUS_CODE1"].ToString();
                    else
                        BonusTable.Rows[0]["VARBONUS1"] = "";

                    if (Session["BONUS_CODE2"] != null)
                        BonusTable.Rows[0]["VARBONUS2"] = Session["BONUS_CODE2"].ToString();
                    else
                        BonusTable.Rows[0]["VARBONUS2"] = "";

                    // CPF rate choice "1" uses the period's own year; any other choice uses the
                    // year before.
                    if (ddlCPFRate.SelectedValue == "1")
                        _CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
                    else
                        _CPFYEAR = (Convert.ToInt32(PERIOD.Substring(0, 4)) - 1);

                    if (txtBonusCode.Text != null)
                        payroll.SCODE = txtBonusCode.Text.Trim();
                    else
                        payroll.SCODE = "";

                    payroll.OTHER_USERID = _USERID;
                    payroll.SCLDR_PRD_METHOD = ddlBonusMethod.SelectedItem.Text;
                    payroll.SVALUE = ddlBonusPaymentBy.SelectedValue.ToString();
                    payroll.BONUSCALC = ddlBonusCalculation.SelectedItem.Text;
                    payroll.SCHECKBOX1 = chkExcludeNPL.Checked;
                    payroll.SCHECKBOX2 = chkExcludeSick.Checked;
                    payroll.SCHECKBOX3 = chkExcludeAnnual.Checked;
                    payroll.SCHECKBOX4 = chkExcludeAbsent.Checked;
                    payroll.SCHECKBOXHOSP = chkExcludeHospital.Checked;
                    payroll.CHECKBOXCONFIRM = chkBonusCondition.Checked;
                    payroll.CHECK_EXCLUDE_ZEROPAY = chkExcludeZeroPayBonus.Checked;
                    // Each day limit is zero when its box is unchecked or empty. Otherwise the
                    // text must parse as a 16-bit integer, and a bad value throws into the outer
                    // catch, stopping the run.
                    payroll.SCHECKBOX1_DAYS = ((txtExcludeNPLDays.Text == String.Empty) || !chkExcludeNPL.Checked) ? 0 : Convert.ToInt16(txtExcludeNPLDays.Text);
                    payroll.SCHECKBOX2_DAYS = ((txtExludeSickLeave.Text == String.Empty) || !chkExcludeSick.Checked) ? 0 : Convert.ToInt16(txtExludeSickLeave.Text);
                    payroll.SCHECKBOX3_DAYS = ((txtExlucdeAnnual.Text == String.Empty) || !chkExcludeAnnual.Checked) ? 0 : Convert.ToInt16(txtExlucdeAnnual.Text);
                    payroll.SCHECKBOX4_DAYS = ((txtExcludeAbsent.Text == String.Empty) || !chkExcludeAbsent.Checked) ? 0 : Convert.ToInt16(txtExcludeAbsent.Text);
                    payroll.SCHECKBOXHOSP_DAYS = ((txtExcludeHospital.Text == String.Empty) || !chkExcludeHospital.Checked) ? 0 : Convert.ToInt16(txtExcludeHospital.Text);

                    // Auto-release applies only under this customised company code; the same code
                    // is set again before the loop.
                    if (EPayrollSession.Customize_Company == "TPL")
                    {
                        payroll.AUTO_RELEASE = chkAutoRelese.Checked;
                        payroll.CUSTOMIZE_COMPANY = "TPL";
                    }

                    if (ddlByPayPeriod.SelectedItem != null)
                        payroll.SPAYPERIOD = ddlByPayPeriod.SelectedItem.Text.Trim();
                    else
                        payroll.SPAYPERIOD = "";

                    payroll.SNPVP = ddlIncludeNPVP.SelectedItem.Text;
                    // The cut-off day must be numeric; a non-numeric selected value throws into
                    // the outer catch.
                    payroll.NCUTOFF = Convert.ToInt32(ddlServiceMonthCut.SelectedValue.ToString());
                    payroll.NCUSTOM = ddlBonusCustomised.SelectedIndex;
                    payroll.BONUSTRX = BonusTRX;
                    payroll.BONUSTABLE = BonusTable;
                    payroll.ISENCRYPT = EPayrollSession.IsEncrypt;
                    payroll.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;

                    if (chkSeparateUnion.Checked)
                    {
                        payroll.BUNIONCODE = txtUnionCode.Text;
                    }

                    payroll.IsSkipTransactionInProcess = IsSkipTransactionInProcess;

                    // An unparsable effective date in session falls back to the 1900 sentinel
                    // instead of failing the run.
                    try
                    {
                        if (Session["BONUS_PAYEFFECTIVE_DATE"] != null)
                            payroll.BONUSEFFECTIVEDATE = Convert.ToDateTime(Session["BONUS_PAYEFFECTIVE_DATE"].ToString());
                        else
                            payroll.BONUSEFFECTIVEDATE = DateTime.Parse("01/01/1900");

                    }
                    catch
                    {
                        payroll.BONUSEFFECTIVEDATE = DateTime.Parse("01/01/1900");
                    }

                    // The session grouping code picks the employee column the engine groups by. A
                    // missing entry uses CATEGORY_CODE; a present but unrecognised code leaves
                    // CMAPFIELD unchanged here.
                    if (Session["GROUP_CATEGORY_CODE"] != null)
                    {
                        if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "CAT")
                            payroll.CMAPFIELD = "CATEGORY_CODE";
                        else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "OVL")
                            payroll.CMAPFIELD = "GRADE";
                        else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "JOB")
                            payroll.CMAPFIELD = "JOB_GRADE_CODE";
                        else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "CLS")
                            payroll.CMAPFIELD = "CLASSIFICATION_CODE";
                    }
                    else
                        payroll.CMAPFIELD = "CATEGORY_CODE";

                    payroll.CORDERFIELD = ddlBonusReportOrder.SelectedIndex;

                    // BONUS_PERIOD maps to the engine cycle: "3" or empty gives "B", "1" gives
                    // "M", "4" gives "S", and "5" to "9" give "1" to "5". Any other value gives
                    // "E". For example, "6" runs cycle "2", and "2" falls through to "E".
                    string bonusperiod = (string)BonusTable.Rows[0]["BONUS_PERIOD"];
                    if (bonusperiod == "3" || bonusperiod == String.Empty)
                        payroll.CYCLE = "B";
                    else if (bonusperiod == "1")
                        payroll.CYCLE = "M";
                    else if (bonusperiod == "4")
                        payroll.CYCLE = "S";
                    else if (bonusperiod == "5")
                        payroll.CYCLE = "1";
                    else if (bonusperiod == "6")
                        payroll.CYCLE = "2";
                    else if (bonusperiod == "7")
                        payroll.CYCLE = "3";
                    else if (bonusperiod == "8")
                        payroll.CYCLE = "4";
                    else if (bonusperiod == "9")
                        payroll.CYCLE = "5";
                    else
                        payroll.CYCLE = "E";//Pay 6-Manual


                    // One process audit row is written on the engine's connection before any
                    // employee is processed. Its field name carries the cycle, for example
                    // "PROCESS BONUS RUN (B)".
                    _AUDIT audit = new _AUDIT(payroll.CONNECTIONS, payroll.TRANSACTIONS);
                    audit.AddNew();
                    audit.TABLENAME = "P_HTRX";
                    audit.FIELDNAME = "PROCESS BONUS RUN (" + payroll.CYCLE + ")";
                    audit.OLD_VALUE = audit.OLD_VALUE;
                    audit.NEW_VALUE = audit.NEW_VALUE;
                    audit.USERID = _USERID;
                    audit.TRANSTAMP = DateTime.Now;
                    audit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    audit.OP = "PROCESS";
                    // Cycles "M" and "E" get mid and end descriptions; every other cycle is
                    // recorded as a bonus run.
                    if (payroll.CYCLE.Trim() == "M")
                        audit.OP_DESC = "PROCESS MID";
                    else if (payroll.CYCLE.Trim() == "E")
                        audit.OP_DESC = "PROCESS END";
                    else
                    {
                        audit.OP_DESC = "PROCESS BONUS RUN";
                    }
                    audit.OTHER_DESC = "PROCESS BONUS RUN";
                    audit.PERIOD = payroll.PERIOD;
                    audit.CYCLE = payroll.CYCLE;
                    audit.Save();

                    audit = null;

                    // Saved back now so the next run starts from these parameters even if
                    // processing fails part-way.
                    Session["dtBonusTRX"] = BonusTRX;
                    Session["dtBonusTable"] = BonusTable;

                    // The engine is told to reload basic pay, not to recalculate, that this is a
                    // real run rather than a trial, and to treat it as a BONUS run.
                    payroll.RELOADBASIC = true;
                    payroll.RECALC = false;
                    payroll.TRIAL_RUN = false;
                    payroll.BATCH_GROUP = BATCH_GROUP;
                    payroll.CTYPE = "BONUS";
                    payroll.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                    // A token with a missing or empty country falls back to SINGAPORE.
                    if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                        payroll.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                    else
                        payroll.COUNTRY = "SINGAPORE";
                    
                    // Include TPL AWS INDICATOR
                    if (EPayrollSession.Customize_Company == "TPL")
                    {
                        payroll.CUSTOMIZE_COMPANY = "TPL";
                        // With the AWS indicator ticked, each employee listed in dtAWS is taken
                        // out of dtEmployee so that the loop does not process them. Only the first
                        // matching row per employee number is removed.
                        if (chkAwsIndicator.Checked)
                        {
                            List<DataRow> rowstoDel = new List<DataRow>();
                            foreach (DataRow rowEmp in dtAWS.Rows)
                            {
                                DataRow[] rows = dtEmployee.Select("EMP_NO='" + rowEmp["EMP_NO"].ToString().Trim() + "'");
                                if (rows.Length > 0)
                                {
                                    rowstoDel.Add(rows[0]);                                    
                                }
                            }

                            // Rows are gathered first and removed afterwards, so dtEmployee is not
                            // changed while the match list is being built.
                            foreach (DataRow item in rowstoDel)
                                dtEmployee.Rows.Remove(item);

                            dtEmployee.AcceptChanges();
                        }
                    }
                    
                    // The report table is handled only when DeleteBonusRpt returns 1. Any other
                    // result leaves the report rows unbuilt and skips the bulk copy at the end.
                    if (ddlBonusCalculation.SelectedValue == "2")
                    {
                        getTableCount = payroll.DeleteBonusRpt(USERID);
                        if (getTableCount == 1)
                            Session["BonusTableExist"] = "1";
                        else
                            Session["BonusTableExist"] = null;
                    }
                    int j;
                    j = 1;
                    // The loop counts from 1 so j doubles as the "@n" number in messages; rows are
                    // read at index j - 1.
                    for (; j <= dtEmployee.Rows.Count; j++)
                    {
                        // The share of employees done is scaled to the progress maximum. For
                        // example, a maximum of 100 with 4 employees gives 25, 50, 75 and 100.
                        var process_percent = Convert.ToInt32((j) * pbProcessStatus.Maximum / dtEmployee.Rows.Count);

                        skipProcess = false;
                        // The company-wide lock is tested only when the profile code is "ALL",
                        // trimmed and in any case. The per-employee lock for this cycle is tested
                        // only when the first test did not already lock the employee.
                        if (!String.IsNullOrEmpty(sCompanyProfileCode) && sCompanyProfileCode.Trim().ToUpper() == "ALL")
                        {
                            if (Run_Obj.GetLockPeriodValue(sCompanyProfileCode, sCountryProfile, PERIOD, dtEmployee.Rows[j - 1]["EMP_NO"].ToString()))
                                skipProcess = true;
                        }
                        if (!skipProcess)
                        {
                            if (Run_Obj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, dtEmployee.Rows[j - 1]["EMP_NO"].ToString()))
                                skipProcess = true;
                        }


                        // bSkipEmpAudit stays true when the employee is absent from the audit
                        // approval list. It turns false when a match is found, comparing trimmed
                        // employee numbers without regard to case, and that employee is then held
                        // back from processing.
                        bool bSkipEmpAudit = true;
                        string lorrevexAuditStatus = string.Empty;
                        string PROCESS_NO = dtEmployee.Rows[j - 1]["EMP_NO"].ToString();
                        if (EPayrollSession.Customize_Company == "LORREVEX" || EPayrollSession.EmsApproval == "Y")
                        {
                            DataRow rowAudit = dtLORREVEXAudit.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim().ToUpper() == PROCESS_NO.Trim().ToUpper());
                            if (rowAudit != null)
                            {
                                lorrevexAuditStatus = rowAudit["STATUS"].ToString().Trim();

                                bSkipEmpAudit = false;
                            }
                        }

                        // Locked employees get only a status line; they are never passed to the
                        // engine.
                        if (skipProcess)
                        {
                            dr = dtEmpStatus.NewRow();
                            dr["STATUS"] = dtEmployee.Rows[j - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED) ";
                            dtEmpStatus.Rows.Add(dr);
                        }
                        else
                        {
                            // Held employees are not processed. The messages go to the progress
                            // display and to sb, but no status row is added for them.
                            if (!bSkipEmpAudit)
                            {
                                dr = dtEmpStatus.NewRow();

                                // Under EMS approval only "P" and "R" produce a message; any other
                                // status skips the employee silently.
                                if (EPayrollSession.EmsApproval == "Y")
                                {
                                    if (lorrevexAuditStatus == "P")
                                    {
                                        e.UpdateProgress(process_percent, "@" + j.ToString() + " Employee Code: "
                                           + PROCESS_NO.Trim() + " - EMS Approval (Pending)\r\n");
                                        sb.Append("@" + j.ToString() + " Employee Code: "
                                           + PROCESS_NO.Trim() + " - EMS Approval (Pending)\r\n");
                                    }
                                    else if (lorrevexAuditStatus == "R")
                                    {

                                        e.UpdateProgress(process_percent, "@" + j.ToString() + " Employee Code: "
                                          + PROCESS_NO.Trim() + " - EMS Approval (Rejected)\r\n");
                                        sb.Append("@" + j.ToString() + " Employee Code: "
                                          + PROCESS_NO.Trim() + "  - EMS Approval (Rejected)\r\n");
                                    }
                                }
                                else
                                {
                                    // Without EMS approval "P" and "D" get their own wording, and
                                    // any other status is reported as a plain audit skip.
                                    if (lorrevexAuditStatus == "P")
                                    {
                                        e.UpdateProgress(process_percent, "@" + j.ToString() + " Employee# : " + PROCESS_NO.Trim() + " - Skipped (Approval - Pending)\r\n");
                                        sb.Append("@" + j.ToString() + " Employee# : " + PROCESS_NO.Trim() + " - Skipped (Audit - Pending)\r\n" + "\r\n");
                                    }
                                    else if (lorrevexAuditStatus == "D")
                                    {
                                        e.UpdateProgress(process_percent, "@" + j.ToString() + " Employee# : " + PROCESS_NO.Trim() + " - Skipped (Approval - Disapprove)\r\n");
                                        sb.Append("@" + j.ToString() + " Employee# : " + PROCESS_NO.Trim() + " - Skipped (Audit - Disapprove)\r\n" + "\r\n");

                                    }
                                    else
                                    {
                                        e.UpdateProgress(process_percent, "@" + j.ToString() + " Employee# : " + PROCESS_NO.Trim() + " - Skipped (Audit)\r\n");
                                        sb.Append("@" + j.ToString() + " Employee# : " + PROCESS_NO.Trim() + " - Skipped (Audit)\r\n" + "\r\n");
                                    }
                                }

                            }
                            else
                            {



                                e.UpdateProgress(process_percent, "Processing..");
                                // The engine processes one employee row and sets bSkipProcess when
                                // it declines that employee. Its result fields are read only when
                                // it did not skip.
                                payroll.ProcessBonus(dtEmployee.Rows[j - 1]);
                                if (payroll.bSkipProcess == false)
                                {
                                    dr = dtTrialDetail.NewRow();

                                    dr["EMP_NO"] = payroll.EMPCODE.Trim();
                                    dr["EMP_NAME"] = payroll.EMPNAME.Trim();
                                    dr["PAY_TYPE"] = payroll.PAY_TYPE;

                                    // Each numeric field falls back to zero when its text form
                                    // does not parse as a float.
                                    if (lib.isNumeric(payroll.BASESALARY.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["BASIC"] = payroll.NBONUS;
                                    else
                                        dr["BASIC"] = 0;

                                    if (lib.isNumeric(payroll.BONUS_FACTOR.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["FACTOR"] = payroll.BONUS_FACTOR;
                                    else
                                        dr["FACTOR"] = "0";

                                    if (payroll.HIRED_DATE != null)
                                        dr["HIRE_DATE"] = lib.ResetDateTimeString(payroll.HIRED_DATE);
                                    else
                                        dr["HIRE_DATE"] = "";

                                    // The year 1900 is the no-date sentinel, so such a termination
                                    // date is shown blank.
                                    if (payroll.TERMINATION_DATE.Year != 1900)
                                        dr["TERMINATION_DATE"] = lib.ResetDateTimeString(payroll.TERMINATION_DATE);
                                    else
                                        dr["TERMINATION_DATE"] = "";

                                    dr["SERVICEMTHDAY"] = payroll.MTH_DAY.ToString();

                                    if (lib.isNumeric(payroll.BONUS_HRSWRKPERDAY.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["WORKINGHRDAY"] = lib.FormatString(payroll.BONUS_HRSWRKPERDAY, "0.00");
                                    else
                                        dr["WORKINGHRDAY"] = "0.00";

                                    if (lib.isNumeric(payroll.NBONUSWAGE.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["BONUSAMT"] = payroll.NBONUSWAGE;
                                    else
                                        dr["BONUSAMT"] = 0;

                                    if (lib.isNumeric(payroll.VARBONUS1.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["VARBONUS1"] = payroll.VARBONUS1;
                                    else
                                        dr["VARBONUS1"] = 0;

                                    if (lib.isNumeric(payroll.VARBONUS2.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["VARBONUS2"] = payroll.VARBONUS2;
                                    else
                                        dr["VARBONUS2"] = 0;

                                    if (lib.isNumeric(payroll.EMPLOYERCPF.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["EMPLOYERCPF"] = payroll.EMPLOYERCPF;
                                    else
                                        dr["EMPLOYERCPF"] = 0;

                                    // The company name replaces the code when the company is
                                    // found; otherwise the raw code is shown.
                                    _COMPANIES COMPANIES = new _COMPANIES(payroll.CONNECTIONS, payroll.TRANSACTIONS);
                                    if (COMPANIES.LoadByKey(payroll.COMPANY.Trim()))
                                        dr["COMPANY"] = COMPANIES.CompanyName.Trim();
                                    else
                                        dr["COMPANY"] = payroll.COMPANY.Trim();

                                    COMPANIES = null;

                                    // Each code is looked up by its type: DEP, CST, OVL or SEC. A
                                    // hit shows "(CODE) DESC", for example "(FIN) Finance"; a miss
                                    // shows the raw code.
                                    _CODETABLE CODETABLE = new _CODETABLE(payroll.CONNECTIONS, payroll.TRANSACTIONS);
                                    if (CODETABLE.LoadByKey(payroll.DEPARTMENT.Trim(), "DEP"))
                                        dr["DEPARTMENT"] = "(" + ((!String.IsNullOrEmpty(CODETABLE.CODE)) ? CODETABLE.CODE.Trim() : "") + ") " + CODETABLE.DESC;
                                    else
                                        dr["DEPARTMENT"] = payroll.DEPARTMENT.Trim();

                                    // The data set is cleared before each further lookup so that a
                                    // miss cannot leave the previous type's row in place.
                                    if (CODETABLE.RowCount > 0)
                                        CODETABLE.ClearDataSet();
                                    if (CODETABLE.LoadByKey(payroll.COSTCENTER.Trim(), "CST"))
                                        dr["COSTCENTRE"] = "(" + ((!String.IsNullOrEmpty(CODETABLE.CODE)) ? CODETABLE.CODE.Trim() : "") + ") " + CODETABLE.DESC;
                                    else
                                        dr["COSTCENTRE"] = payroll.COSTCENTER.Trim();

                                    if (CODETABLE.RowCount > 0)
                                        CODETABLE.ClearDataSet();
                                    if (CODETABLE.LoadByKey(payroll.GRADE_CODE.Trim(), "OVL"))
                                        dr["APPGRADE"] = "(" + ((!String.IsNullOrEmpty(CODETABLE.CODE)) ? CODETABLE.CODE.Trim() : "") + ") " + CODETABLE.DESC;
                                    else
                                        dr["APPGRADE"] = payroll.GRADE_CODE.Trim();

                                    if (CODETABLE.RowCount > 0)
                                        CODETABLE.ClearDataSet();
                                    if (CODETABLE.LoadByKey(payroll.SECTION_CODE.Trim(), "SEC"))
                                        dr["SECTION"] = "(" + ((!String.IsNullOrEmpty(CODETABLE.CODE)) ? CODETABLE.CODE.Trim() : "") + ") " + CODETABLE.DESC;
                                    else
                                        dr["SECTION"] = payroll.SECTION_CODE.Trim();

                                    dtTrialDetail.Rows.Add(dr);

                                    // A report row is built only when the report table exists,
                                    // mirroring the detail row with dates stored as DBNull when
                                    // absent.
                                    if (ddlBonusCalculation.SelectedValue == "2" && getTableCount == 1)
                                    {
                                        dr = BonusRpt.NewRow();

                                        dr["EMPCODE"] = payroll.EMPCODE.Trim();
                                        dr["NAME"] = payroll.EMPNAME.Trim();

                                        if (lib.isNumeric(payroll.BASESALARY.ToString(), System.Globalization.NumberStyles.Float))
                                            dr["WAGE"] = payroll.NBONUS;
                                        else
                                            dr["WAGE"] = 0;

                                        if (lib.isNumeric(payroll.BONUS_FACTOR.ToString(), System.Globalization.NumberStyles.Float))
                                            dr["FACTOR"] = payroll.BONUS_FACTOR;
                                        else
                                            dr["FACTOR"] = "0";

                                        if (payroll.HIRED_DATE != null)
                                            dr["HIRE_DATE"] = lib.ResetDateTimeString(payroll.HIRED_DATE);
                                        else
                                            dr["HIRE_DATE"] = DBNull.Value;

                                        dr["MTH_DAY"] = payroll.MTH_DAY.ToString();

                                        if (lib.isNumeric(payroll.NBONUSWAGE.ToString(), System.Globalization.NumberStyles.Float))
                                            dr["BONUS"] = payroll.NBONUSWAGE;
                                        else
                                            dr["BONUS"] = 0;

                                        // Only years after 1900 count as real termination dates
                                        // here; the sentinel becomes DBNull.
                                        if (payroll.TERMINATION_DATE.Year > 1900)
                                            dr["TERM_DATE"] = lib.ResetDateTimeString(payroll.TERMINATION_DATE);
                                        else
                                            dr["TERM_DATE"] = DBNull.Value;

                                        dr["SERVICE_DAY"] = payroll.SERVICE_DAY;
                                        dr["LESS_LEAVE_TAKEN"] = payroll.LESS_LEAVE_TAKEN;
                                        dr["USERID"] = USERID;

                                        BonusRpt.Rows.Add(dr);
                                    }
                                }


                                // A status row is added for every employee sent to the engine,
                                // including ones it skipped, using the engine's own status text.
                                dr = dtEmpStatus.NewRow();
                                dr["STATUS"] = payroll.sEmpStatus;
                                dtEmpStatus.Rows.Add(dr);

                                // The processed count is saved so that a second ProcessBonus call
                                // for script runs does not count the employee twice.
                                iTempCount = payroll.ProcessedEmployees;

                                // With script injection on, the employee is processed a second
                                // time. Under the CPF speed-up this happens only when Run_Obj
                                // marks the employee as a formula-run employee.
                                if (payroll.SCRIPT_RUN)
                                {

                                    if (DO_SPEED_UP_CPF)
                                    {
                                        bool IsFormulaRunEmployee = Run_Obj.IsFormulaRunEmployee(PROCESS_NO, PERIOD, CYCLE, BATCH_GROUP, false, false);
                                        if (IsFormulaRunEmployee)
                                        {
                                            payroll.ProcessBonus(dtEmployee.Rows[j - 1]);
                                            payroll.ProcessedEmployees = iTempCount;
                                        }
                                    }
                                    else
                                    {
                                        payroll.ProcessBonus(dtEmployee.Rows[j - 1]);
                                        payroll.ProcessedEmployees = iTempCount;
                                    }
                                }
                            }
                        }
                    }

                    e.UpdateProgress(pbProcessStatus.Maximum, "Processing Finished!");

                    // The run date is known only after the engine has run, so it is filled into
                    // the header row now.
                    if (dtTrialHeader != null && dtTrialHeader.Rows.Count > 0)
                    {
                        dtTrialHeader.Rows[0]["BONUSRUNDATE"] = payroll.BONUSRUNDATE;
                        dtTrialHeader.Rows[0]["BONUSFACTOR"] = txtBonusFactor.Text;
                    }

                    // These session entries hand the statuses, processed count, completion flag
                    // and trial tables to whatever displays the results.
                    HttpContext.Current.Session["EMPSTATS"] = dtEmpStatus;
                    HttpContext.Current.Session["EMPSTATSCOUNT"] = payroll.ProcessedEmployees;
                    HttpContext.Current.Session["PROCESSED"] = true;

                    HttpContext.Current.Session["TRIALHEADER"] = dtTrialHeader;
                    HttpContext.Current.Session["TRIALDETAIL"] = dtTrialDetail;

                    // The collected report rows are written only when the report table existed,
                    // and only if at least one row was built.
                    if (ddlBonusCalculation.SelectedValue == "2" && getTableCount == 1)
                    {
                        Run_Obj.OpenDB();
                        if (BonusRpt != null && BonusRpt.Rows.Count > 0)
                        {
                            // The bulk copy runs inside Run_Obj's connection and transaction, so
                            // it commits or rolls back with that adapter's work.
                            SqlBulkCopy sqlBulk = new SqlBulkCopy((SqlConnection)Run_Obj.CONNECTIONS, SqlBulkCopyOptions.Default, (SqlTransaction)Run_Obj.TRANSACTIONS);
                            sqlBulk.DestinationTableName = "BONUS_RPT";

                            // Columns are mapped by name so that the BonusRpt column order need
                            // not match the order of BONUS_RPT.
                            foreach (DataColumn col in BonusRpt.Columns)
                                sqlBulk.ColumnMappings.Add(col.ToString(), col.ToString());
                            sqlBulk.WriteToServer(BonusRpt);
                        }
                    }



                    // The engine's connection is closed before the message-log checks, which use
                    // Run_Obj instead.
                    payroll.CONNECTIONS.Close();

                    // Both checks are recorded against the engine's cycle, which may differ from
                    // CYCLE after the pay-period mapping above.
                    Run_Obj.GetMessageLogBankCheck(PERIOD, payroll.CYCLE, "PROCESS", "PROCESSBONUS_BONUSPARAM.ASPX");

                    // The CPF reference check is skipped only when the setting is exactly "1".
                    if (EPayrollSession.Skip_CpfRef_Validation != "1")//Check 1 then skip.
                    {
                        Run_Obj.GetMessageLogCPFREFCheck(PERIOD, payroll.CYCLE, "SINGAPORE", "PROCESSBONUS_BONUSPARAM.ASPX", sSQLFilterPastYear);
                    }

                    Run_Obj.CloseDB();

                    // Each parameter becomes its own audit entry. Checkbox settings are stored as
                    // "T" or "F" joined to their day text, for example "T,5" for NPL excluded with
                    // 5 days.
                    AuditAll(mAccessToken, "Bonus Code", txtBonusCode.Text.Trim());
                    AuditAll(mAccessToken, "Bonus Method", ddlBonusMethod.SelectedItem.Text);
                    AuditAll(mAccessToken, "Cut Off Bonus (Mth/Period)", txtStartMonth.Text + "," + txtStartYear.Text);
                    AuditAll(mAccessToken, "Bonus Factor", txtBonusFactor.Text);
                    AuditAll(mAccessToken, "Bonus Payment by", ddlBonusPaymentBy.SelectedItem.Text);
                    AuditAll(mAccessToken, "Bonus Amount", txtBonusAmount.Text);
                    AuditAll(mAccessToken, "Include NPVP/Svc Pt Paid", ddlIncludeNPVP.SelectedItem.Text);
                    AuditAll(mAccessToken, "Pay Cycle", ddlPeriodBonusPay.SelectedItem.Text);
                    AuditAll(mAccessToken, "Bonus Calculation By", ddlBonusCalculation.SelectedItem.Text);
                    AuditAll(mAccessToken, "Service Month Cut Off Day", ddlServiceMonthCut.SelectedItem.Text);
                    AuditAll(mAccessToken, "Contribute Community Funds?", ddlContributeFunds.SelectedItem.Text);
                    AuditAll(mAccessToken, "Exclude NPL", (chkExcludeNPL.Checked ? "T" : "F") + "," + txtExcludeNPLDays.Text);
                    AuditAll(mAccessToken, "Exclude Sick Leave", (chkExcludeSick.Checked ? "T" : "F") + "," + txtExludeSickLeave.Text);
                    AuditAll(mAccessToken, "Exclude Annual Leave", (chkExcludeAnnual.Checked ? "T" : "F") + "," + txtExlucdeAnnual.Text);
                    AuditAll(mAccessToken, "Exclude Absent Leave", (chkExcludeAbsent.Checked ? "T" : "F") + "," + txtExcludeAbsent.Text);
                    AuditAll(mAccessToken, "Exclude Hospitalization Leave", (chkExcludeHospital.Checked ? "T" : "F") + "," + txtExcludeHospital.Text);
                    AuditAll(mAccessToken, "Exclude unconfirmed staff", chkBonusCondition.Checked ? "T" : "F");
                    AuditAll(mAccessToken, "Exclude Employee Hired After", (chkExcludeHiredAfter.Checked ? "T" : "F") + "," + txtExcludeHiredAfter.Text);
                    AuditAll(mAccessToken, "Exclude Employee Resigned After", (chkExcludeResigned.Checked ? "T" : "F") + "," + txtExcludeResigned.Text);
                    AuditAll(mAccessToken, "Exclude Zero Bonus Amount", chkExcludeZeroPayBonus.Checked ? "T" : "F");
                    AuditAll(mAccessToken, "Contribute UNION?", chkSeparateUnion.Checked ? "T" : "F");
                    AuditAll(mAccessToken, "Union Code", txtUnionCode.Text);
                    AuditAll(mAccessToken, "Rounding Formula", ddlRoundingFormula.SelectedItem.Text);
                }
                catch (Exception ex)
                {
                    // The failure is written to MESSAGELOG with this page's name, the period and
                    // the engine cycle, on a fresh Run_Obj connection if needed. Nothing is
                    // rethrown, so callers see only the log entry.
                    string error_stat = ex.Message.ToString();
                    if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                    Run_Obj.OpenDB();
                    MESSAGELOG ml = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    ml.LogThis(ex.Message, 0, "PROCESSBONUS_BONUSPARAM.ASPX", PERIOD, payroll.CYCLE, "", "PROCESS");
                    Run_Obj.CloseDB();
                    ml = null;
                }
                finally
                {
                    // The engine's connection is closed even after a failure, and both adapters
                    // are released before a collection is forced.
                    payroll.CONNECTIONS.Close();//set free the connection before loss the object
                    payroll = null;
                    Run_Obj = null;
                    GC.Collect();
                }
                // Runs after a normal finish and after a failure handled by the catch block, so
                // the page presets are saved in both cases.
                StorePagePresets();
            }
        }
    }

}
