/*
 * Runs a trial bonus payroll for the selected period from the bonus parameter page and leaves its
 * results in session state for later display. After a union-code check it opens a
 * PayrollRunAdapter, optionally checks that the stored CPF rate tables are current, validates the
 * bonus code and maps the bonus-period choice to a cycle letter. It stops early if a trial run for
 * that cycle already exists, or if employee data fails validation, in which case an error log goes
 * to session. Otherwise it fills a PAYROLL_MAIN engine from company parameters, the form controls
 * and session values, writes an audit row, and calls ProcessBonus for each employee that is not
 * period-locked. It collects a status line per employee and a report row for each employee the
 * engine does not skip. The page fields Run_Obj, dr, dtEmpStatus, dtTrialHeader, dtTrialDetail,
 * BonusTable and BonusTRX carry state between these steps, and failures inside the processing
 * block go to the message log instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Text;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Core;    
using System.Web;
using EWSoftware.Web;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus_bonusparam : EPayrollBasePage
    {
        /// <summary>
        /// Runs on an EO.Web progress task, and e.UpdateProgress feeds the progress bar and its
        /// message text while validation errors and employees are worked through. Results reach the
        /// page only through session keys: error_found_bonus_process for validation failures,
        /// _HAS_RECORD_ for a rejected bonus code, HAS_ACT_RUN for an existing trial run, and
        /// EMPSTATS, EMPSTATSCOUNT, PROCESSEDTRIAL, TRIALHEADER and TRIALDETAIL for a finished run.
        /// </summary>
        private void ExecuteEngineTrialSingapore(EO.Web.ProgressTaskEventArgs e)
        {
            // A separate union table needs a code. When the box is ticked and the code is blank,
            // the user is prompted and nothing else in the method runs, so no database connection
            // is opened.
            if (chkSeparateUnion.Checked && txtUnionCode.Text.Trim() == string.Empty)
            {
                MsgBox.MsgPrompt(this.Page, "Union code cannot be blank.");
            }
            else
            {
                // Library helper used later only to test numeric values and to format dates and
                // hours for the trial report rows.
                Lorrerex.PayrollCore.Lib.Library com = new Lorrerex.PayrollCore.Lib.Library();
                // bool_valid is reused per employee as the period-lock flag in the processing
                // loop. _valid is filled by IsValidAllowanceCode, and 0 means the bonus code was
                // rejected.
                Boolean bool_valid = false;
                int _valid = 0;
                // Captured here and handed to the engine as CPF_20_PERCENT once the engine is
                // built.
                Boolean bool_CPF20 = chkBonusCPFMax.Checked ? true : false;
                // Replacing '_' with '$' turns the control's client id into its posted field name.
                // The raw values from the submitted form then overwrite whatever the text boxes
                // hold before the codes are checked and used.
                txtBonusCode.Text = Request.Form[txtBonusCode.ClientID.Replace('_', '$')];
                txtUnionCode.Text = Request.Form[txtUnionCode.ClientID.Replace('_', '$')];
                // Company code and country decide, per employee, which lock check runs in the
                // processing loop. The casts expect an EPayrollToken to be in session already.
                string compcode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
                string country = ((EPayrollToken)Session["EPayrollToken"]).Country;
                // A fresh adapter is made for each run. The catch block below reuses the same page
                // field for logging and recreates it if the field is null.
                Run_Obj = new eSolution.ePayroll.Adapters.PayrollRunAdapter();

                // Holds one STATUS string per employee, either the engine's status text or a
                // skipped-because-locked note. It is stored as EMPSTATS at the end.
                dtEmpStatus = new DataTable();
                dtEmpStatus.Columns.Add("STATUS", System.Type.GetType("System.String"));
                // The adapter's database stays open through the CPF checks, the bonus-code check,
                // the trial-run check and the employee validation, which all read through it.
                Run_Obj.OpenDB();

                // The last PROCESS message-log id for this period and cycle is kept in session
                // under MESSAGELOGIDBONU before this run logs anything of its own.
                iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
                Session["MESSAGELOGIDBONU"] = iMessageLogID;

                // We need to load this before we call validate function because there will be
                // functions using this object
                if (DO_SPEED_UP_CPF)
                {
                    _CPFNEW Cpf_Obj;
                    // CPF table variant "2" is used for periods from 201009 onward and "1" for
                    // earlier ones. PERIOD is compared as a plain number, and its first four
                    // digits are read as the year below.
                    if (int.Parse(PERIOD) >= int.Parse("201009")) {
                        Cpf_Obj = new _CPFNEW(Run_Obj.CONNECTIONS, Run_Obj.TRANSACTIONS, "2");
                    }
                    else {
                        Cpf_Obj = new _CPFNEW(Run_Obj.CONNECTIONS, Run_Obj.TRANSACTIONS, "1");
                    }

                    // _year is the CPF table year to check. It starts from the period's first four
                    // digits and is then shifted by the ranges below.
                    int _year = int.Parse(PERIOD.Substring(0, 4));

                    // The ranges are applied in two steps: 201401 to 201412 sets 2015 here, and no
                    // range in the chain below matches those periods, so they keep 2015. Traced
                    // through both steps, PERIOD 201406 gives 2015, 201305 gives 2014, 201105
                    // gives 2012, 201603 gives 2017, and 201010 matches nothing and keeps 2010.
                    if (int.Parse(PERIOD) >= int.Parse("201401") && int.Parse(PERIOD) <= int.Parse("201412"))
                        _year = 2015;
                    
                    // From 201501 on, the table year is the period year plus one, so PERIOD 202503
                    // checks the 2026 tables and also meets the extra 2026 wage check below. Every
                    // period up to 201312 ends with _year at most 2014 and skips both checks.
                    if (int.Parse(PERIOD) >= int.Parse("201209") && int.Parse(PERIOD) <= int.Parse("201312"))
                        _year = 2014;
                    else if (int.Parse(PERIOD) >= int.Parse("201109") && int.Parse(PERIOD) <= int.Parse("201112"))
                        _year = 2013;
                    else if (int.Parse(PERIOD) >= int.Parse("201201") && int.Parse(PERIOD) <= int.Parse("201208"))
                        _year = 2013;
                    else if (int.Parse(PERIOD) >= int.Parse("201501"))
                        _year = Convert.ToInt16(PERIOD.Substring(0, 4)) + 1;
                    else if (int.Parse(PERIOD) >= int.Parse("201103") && int.Parse(PERIOD) <= int.Parse("201108"))
                        _year += 1;

                    // Only table years after 2014 are checked. Each check throws, and because this
                    // sits outside any try, the exception ends the method before validation or
                    // processing.
                    if (_year > 2014)
                    {
                        // The first load uses a narrower key. Any loaded row whose SALARY_TO4 is
                        // above 750 stops the run with the error text shown.
                        if (Cpf_Obj.LoadByKey(_year.ToString(), "S", "5", 60))
                        {
                            // Rewind puts the cursor on the first row and MoveNext advances it, so
                            // the loop visits RowCount rows in order.
                            Cpf_Obj.Rewind();

                            for (int i = 0; i < Cpf_Obj.RowCount; i++)
                            {
                                if (Cpf_Obj.SALARY_TO4 > 750)
                                {
                                    throw new Exception("ERROR 4263. Please contacts Contoso Systems P/L to update the latest 2014 CPF table.!");
                                }
                                Cpf_Obj.MoveNext();
                            }
                        }

                        // Clears the rows of the first load, so the second LoadByKey on the same
                        // object starts from an empty set.
                        Cpf_Obj.ClearDataSet();

                        // The second load keys on only the year and "S". For 2026 onward, any row
                        // with AGE_FROM at least 0, AGE_TO at most 55, category S, and either an
                        // S5 employee maximum wage under 1600 or an employer maximum under 1360
                        // marks the table as outdated and stops the run.
                        if (Cpf_Obj.LoadByKey(_year.ToString(), "S"))
                        {
                            Cpf_Obj.Rewind();

                            for (int i = 0; i < Cpf_Obj.RowCount; i++)
                            {
                                if (_year >= 2026 && Cpf_Obj.AGE_FROM >= 0 && Cpf_Obj.AGE_TO <= 55 && Cpf_Obj.CPF_CAT.Trim() == "S" && 
                                    (Cpf_Obj.S5_MAXWAGE_EE < 1600 || Cpf_Obj.S5_MAXWAGE_ER < 1360))
                                {
                                    throw new Exception("The CPF rates for " + _year.ToString() + " are outdated. Please contact Support to update the CPF table");
                                }
                                Cpf_Obj.MoveNext();
                            }
                        }
                    }
                }

                // A blank bonus code skips this check. Otherwise IsValidAllowanceCode writes into
                // _valid, and on 0 the method sets _HAS_RECORD_ to "T", closes the adapter and
                // returns without processing.
                if (txtBonusCode.Text != string.Empty)
                {
                    Run_Obj.IsValidAllowanceCode(txtBonusCode.Text, PERIOD, ref _valid);
                    
                    if (_valid == 0)
                    {
                        Session["_HAS_RECORD_"] = "T";
                        Run_Obj.CloseDB();
                        return;
                    }
                }

                string sCYCLE = string.Empty;

                // Maps the bonus-period choice to the cycle letter used for the trial-run lookup:
                // "3" or empty gives B, "1" gives M, "4" gives S, "5" to "9" give "1" to "5", and
                // anything else gives E. For example, "7" gives "3". The same letter table is
                // repeated further down from BonusTable to set the engine's CYCLE.
                if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "3" || string.IsNullOrEmpty(ddlPeriodBonusPay.SelectedValue))
                    sCYCLE = "B";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "1")
                    sCYCLE = "M";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "4")
                    sCYCLE = "S";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "5")
                    sCYCLE = "1";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "6")
                    sCYCLE = "2";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "7")
                    sCYCLE = "3";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "8")
                    sCYCLE = "4";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "9")
                    sCYCLE = "5";
                else
                    sCYCLE = "E";


                #region "NEW CODE FOR TRIAL RUN CHECK"

                // Setting SkipTrialRunValidation to "1" bypasses this check. Otherwise an existing
                // trial run for the period and derived cycle sets HAS_ACT_RUN to "T" and returns
                // before any validation or processing.
                if (EPayrollSession.SkipTrialRunValidation != "1")
                {
                    if (Run_Obj.IsAlreadyHasTrialRun(false, PERIOD, sCYCLE) > 0)
                    {
                        Session["HAS_ACT_RUN"] = "T";
                        return;
                    }
                }

                #endregion

                // sbMsg accumulates the validation log. errFound records whether any check failed
                // and decides below whether the engine runs at all.
                StringBuilder sbMsg = new StringBuilder();
                DataTable dt = new DataTable();
                DataSet ds = new DataSet();
                Boolean errFound = false;

                sbMsg.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n\r\n");

                // Fills ds with one table per check, each listing failing employees by EMP_NO. A
                // false result means the check itself failed, so the adapter is closed and its
                // ErrMsg is thrown to the caller.
                if (!Run_Obj.ValidateEmployeeBeforeProcess(dtEmployee, ref ds, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE))
                {
                    Run_Obj.CloseDB();
                    throw new Exception(Run_Obj.ErrMsg);
                }

                // Each section below looks up a named table in ds. When that table has rows, the
                // section adds a heading and one numbered line per employee, starting at @1, and
                // sets errFound. Every table except dt_ExRate is read without a null check, so
                // each is expected whenever ds holds any table.
                if (ds.Tables.Count > 0)
                {
                    dt = ds.Tables["dt_calendar"];
                    if (dt.Rows.Count > 0)
                    {
                        sbMsg.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            sbMsg.Append("@" + (i + 1).ToString() + " : Employee Code [" +
                                        dt.Rows[i]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.!\r\n");

                            errFound = true;
                        }
                    }

                    dt = new DataTable();
                    // dt_fund lists employees whose Cpf/Levy setting is blank.
                    dt = ds.Tables["dt_fund"];
                    if (dt.Rows.Count > 0)
                    {
                        sbMsg.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            sbMsg.Append("@" + (i + 1).ToString() + " : Employee Code [" +
                                        dt.Rows[i]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");

                            errFound = true;
                        }

                    }

                    dt = new DataTable();
                    // dt_bank lists employees reported with a bank percent other than 100%.
                    dt = ds.Tables["dt_bank"];
                    if (dt.Rows.Count > 0)
                    {
                        sbMsg.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            sbMsg.Append("@" + (i + 1).ToString() + " : Employee Code [" +
                                        dt.Rows[i]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");

                            errFound = true;
                        }
                    }

                    // The currency and exchange-rate checks run only in MULTI currency mode.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        dt = new DataTable();
                        // dt_Currency lists employees whose currency code was not found.
                        dt = ds.Tables["dt_Currency"];
                        if (dt.Rows.Count > 0)
                        {
                            sbMsg.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again." +
                                "\r\n--------------------------------------------------------------\r\n");

                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                sbMsg.Append("@" + (i + 1).ToString() + " : Employee Code [" +
                                            dt.Rows[i]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");

                                errFound = true;
                            }

                        }

                        dt = new DataTable();
                        dt = ds.Tables["dt_ExRate"];
                        // Unlike the other tables, dt_ExRate is an error when it is absent or
                        // empty rather than when it has rows. It adds only a heading, with no
                        // per-employee lines.
                        if (dt == null || dt.Rows.Count == 0)
                        {
                            sbMsg.Append("\r\n\r\nExchange Rate not set for payroll period." +
                                "\r\n--------------------------------------------\r\n");

                            errFound = true;
                        }
                    }

                    dt = new DataTable();
                    // dt_EmpServ lists employees with a blank department code in Empserv. Unlike
                    // the other sections, this one also reports to the progress bar, first the
                    // heading at 0 and then one message per row.
                    dt = ds.Tables["dt_EmpServ"];
                    if (dt.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee department code is blank in Empserv table." +
                                    "\r\n--------------------------------------------\r\n");

                        sbMsg.Append("\r\n\r\nEmployee department code is blank in Empserv table." +
                                   "\r\n--------------------------------------------\r\n");
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            sbMsg.Append("@" + (i + 1).ToString() + " : Employee Code [" +
                                        dt.Rows[i]["EMP_NO"].ToString().Trim() + "] : department code is blank.\r\n\r\n");

                            // Progress rises in step with the row count. With a Maximum of 100 and
                            // 4 rows, the first row reports 25 and the last row reports 100.
                            int iPercentage = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dt.Rows.Count);
                            
                            e.UpdateProgress(iPercentage, "@" + (i + 1).ToString() + " : Employee Code [" +
                                        dt.Rows[i]["EMP_NO"].ToString().Trim() + "] : department code is blank.\r\n");
                            errFound = true;
                        }
                    }        
                }

                // Any failed check leaves the log in session and skips all processing, so the
                // engine runs only when every check passed.
                if (errFound)
                {
                    Session["error_found_bonus_process"] = sbMsg.ToString();
                }
                else
                {
                    // Clearing the key stops a log from an earlier failed run from showing after
                    // this one.
                    Session["error_found_bonus_process"] = null;

                    // One-row header for the trial report. BONUSRUNDATE is left blank here and
                    // filled from the engine once processing ends.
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

                    // Holds one row per reported employee. The money columns BASIC, BONUSAMT,
                    // VARBONUS1, VARBONUS2 and EMPLOYERCPF are decimals, and the rest are display
                    // strings.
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

                    // dr is a page field reused for the header row here and for the status and
                    // detail rows later.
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

                    // Without a query code in the payroll token, the header shows ALL.
                    if (!string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode))
                        dr["QUERY"] = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode;
                    else
                        dr["QUERY"] = "ALL";

                    // The user id comes from the payroll token, then from the login token's
                    // employee number, and is blank otherwise. _USERID keeps it for the audit row
                    // and for the engine's OTHER_USERID.
                    if ((EPayrollToken)Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).SUserId))
                    {
                        dr["USERID"] = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                        _USERID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                    }
                    else if ((LoginToken)Session["LoginToken"] != null && !string.IsNullOrEmpty(((LoginToken)Session["LoginToken"]).EmpNo))
                    {
                        dr["USERID"] = ((LoginToken)Session["LoginToken"]).EmpNo;
                        _USERID = ((LoginToken)Session["LoginToken"]).EmpNo;
                    }
                    else
                    {
                        dr["USERID"] = "";
                        _USERID = "";
                    }

                    // Column captions for the report are the bonus code or the label Bonus Amt,
                    // and the session variable bonus codes or the labels Variable Bonus1 and
                    // Variable Bonus2.
                    dr["MAIN_CODE"] = !string.IsNullOrEmpty(txtBonusCode.Text) ? txtBonusCode.Text.Trim() : "Bonus Amt";
                    dr["VARBONUS_CODE1"] = Session["BONUS_CODE1"] != null && !string.IsNullOrEmpty(Session["BONUS_CODE1"].ToString()) ? Session["BONUS_CODE1"].ToString() : "Variable Bonus1";
                    dr["VARBONUS_CODE2"] = Session["BONUS_CODE2"] != null && !string.IsNullOrEmpty(Session["BONUS_CODE2"].ToString()) ? Session["BONUS_CODE2"].ToString() : "Variable Bonus2";

                    dtTrialHeader.Rows.Add(dr);
                    // BonusTable and BonusTRX are reused from session when an earlier call stored
                    // them, and they are written back before processing, so settings carry over
                    // between runs. Only row 0 of BonusTable is read or written here.
                    if (Session["dtBonusTable"] != null)
                        BonusTable = (DataTable)Session["dtBonusTable"];
                    else
                    {
                        InitializeBonusTable();
                    }

                    if (Session["dtBonusTRX"] != null)
                        BonusTRX = (DataTable)Session["dtBonusTRX"];
                    else
                        BonusTRX = null;

                    // 01/01/1900 is the value treated as "no date", as in the termination-date
                    // test on the report rows. Row 0's date fields are written again further down
                    // from the text boxes.
                    if (!chkExcludeHiredAfter.Checked)
                        BonusTable.Rows[0]["HIRED_BEFORE"] = "01/01/1900";

                    if (!chkExcludeResigned.Checked)
                        BonusTable.Rows[0]["TERMINATE_AFTER"] = "01/01/1900";

                    // _CYCLE uses the page's CONNECTIONS and TRANSACTIONS, which are bracketed by
                    // NewConnection and EndConnection.
                    NewConnection(); //2014/04/07

                    // Only the bonus period "3" keeps a cycle record. It is loaded for the period
                    // and cycle B, or added when missing, and then saved with DEDUCT_FUND set to
                    // "T" when funds are contributed and "F" otherwise.
                    if (ddlPeriodBonusPay.SelectedValue == "3")
                    {
                        _CYCLE _Cycle = new _CYCLE(CONNECTIONS, TRANSACTIONS);

                        if (!_Cycle.LoadByKey(PERIOD, "B"))
                        {
                            _Cycle.AddNew();
                        }
                        else
                        {
                            _Cycle.ID = _Cycle.ID;
                        }

                        _Cycle.PERIOD = PERIOD;
                        _Cycle.CYCLE = "B";

                        if (ddlCPFRate.SelectedValue == "1")
                            _Cycle.FLAG = "C";
                        else
                            _Cycle.FLAG = "C";

                        if (ddlContributeFunds.SelectedValue == "Yes")
                            _Cycle.DEDUCT_FUND = "T";
                        else
                            _Cycle.DEDUCT_FUND = "F";

                        _Cycle.Save();
                    }
                    EndConnection();    //2014/04/07
                    // We need load this earlier before we call service because there are objects using it, thus need to latest data!
                    PAYROLL_MAIN _PayrollMain = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);

                    // Company-wide OT and payroll parameters are copied into the engine only in
                    // speed-up mode. They are read through Run_Obj's connection, which is closed
                    // again at the end of the block.
                    if (DO_SPEED_UP_CPF)
                    {

                        Run_Obj.OpenDB();

                        // The company profile code keys both parameter loads below.
                        string cpc = EPayrollSession.sCompanyProfileCode;
                        _PayrollMain.DO_SPEED_UP_CPF = true;
                        _PayrollMain.TORMENEX_ENABLED = EPayrollSession.Payroll_Custom_TORMENEX == "1" ? true : false;

                        #region "Public PPARA_OT table"
                        // Both parameter objects share Run_Obj's connection and transaction and
                        // are disposed once their values are copied.
                        _PPARA_OT a_PPARAOT = new _PPARA_OT(Run_Obj.CONNECTIONS, Run_Obj.TRANSACTIONS);

                        // COMPANYOTTABLE is set only when the load returns rows. Otherwise the
                        // engine keeps whatever value it already had.
                        if (a_PPARAOT.LoadAll(cpc))
                        {
                            _PayrollMain.COMPANYOTTABLE = a_PPARAOT.GetDataSet.Tables[0];
                        }

                        a_PPARAOT.Dispose();
                        #endregion

                        #region "Public PAYPARA1 table"
                        _PAYPARA1 _Obj = new _PAYPARA1(Run_Obj.CONNECTIONS, Run_Obj.TRANSACTIONS);

                        // A blank company profile code or a missing PAYPARA1 row falls through to
                        // the else branch, which resets most of the same properties to blank, zero
                        // or false. String values are trimmed as they are copied, so the engine
                        // gets codes without padding.
                        if (cpc != null && cpc.Trim() != "" && _Obj.LoadByKey(cpc))
                        {
                            _PayrollMain.HIRE_TERMINATE_PRORATE = _Obj.HIRE_TERMINATE_PRORATE.Trim();
                            _PayrollMain.HIRE_TRMT_FLATDAY = _Obj.HIRE_TRMT_FLATDAY;
                            _PayrollMain.IS_HIRE_TRMT_PRORATE = _Obj.IS_HIRE_TRMT_PRORATE.Trim();
                            _PayrollMain.MVC = _Obj.MVC.Trim();
                            _PayrollMain.SUBJECT_NPL = _Obj.SUBJECT_NPL.Trim();
                            _PayrollMain.AUDIT = _Obj.AUDIT;
                            _PayrollMain.CODE1 = _Obj.CODE1.Trim();
                            // CODE10 and ENABLE_CFUND are checked for null or empty before
                            // trimming; the other string fields are trimmed directly.
                            _PayrollMain.CODE10 = !string.IsNullOrEmpty(_Obj.CODE10) ? _Obj.CODE10.Trim() : "";
                            _PayrollMain.OT_CEILING_BASIC = _Obj.OT_CEILING_BASIC.Trim();
                            _PayrollMain.OT_CEILING_MAX = _Obj.OT_CEILING_MAX;
                            _PayrollMain.OT_CEILING_MIN = _Obj.OT_CEILING_MIN;
                            _PayrollMain.CODE6 = _Obj.CODE6.Trim();
                            _PayrollMain.CODE7 = _Obj.CODE7.Trim();
                            _PayrollMain.PREMIUM = _Obj.PREMIUM.ToString();
                            _PayrollMain.CP38_CODE = _Obj.CP38_CODE.Trim();
                            _PayrollMain.PRORATE_ALLW_FMLR = _Obj.PRORATE_ALLW_FMLR.Trim();
                            _PayrollMain.CODE15 = _Obj.CODE15.Trim();
                            _PayrollMain.CODE12 = _Obj.CODE12.Trim();
                            _PayrollMain.DEDUCT_MID_CPF = _Obj.DEDUCT_MID_CPF.Trim();
                            _PayrollMain.ISINCPREFIXS = _Obj.ISINCPREFIXS.Trim();
                            _PayrollMain.CODE4 = _Obj.CODE4.Trim();
                            _PayrollMain.CODE2 = _Obj.CODE2.Trim();
                            _PayrollMain.OEA_IRA = _Obj.OEA_IRA.Trim();
                            _PayrollMain.MSOMAX = _Obj.MSOMAX;
                            _PayrollMain.MSOADDMAX = _Obj.MSOADDMAX;
                            _PayrollMain.ADD_FUND = _Obj.ADDFUND.Trim();
                            _PayrollMain.IS_FIX_GRP = _Obj.IS_FIX_GRP.Trim();
                            _PayrollMain.IS_FIX_NPL = _Obj.IS_FIX_NPL.Trim();
                            _PayrollMain.SHF_AVG_MTH = _Obj.SHF_AVG_MTH;
                            _PayrollMain.IS_PREMIUM_GRP = _Obj.IS_PREMIUM_GRP.Trim();
                            _PayrollMain.RESTDAY_OT = _Obj.RESTDAY_OT.Trim();
                            _PayrollMain.RESTDAY_FUND = _Obj.RESTDAY_FUND.Trim();
                            _PayrollMain.RESTDAY_NPL = _Obj.RESTDAY_NPL.Trim();
                            _PayrollMain.OT_HRS_CEILING = _Obj.OT_HRS_CEILING;
                            BaseAdapter Ba_Obj = new BaseAdapter();
                            // Setup parameters count as on only when the stored value is "1".
                            _PayrollMain.IS_CUSTOM_COMPANY_OT_CAPPING = Ba_Obj.LoadSetupParam("company_ot_capping", "ePayroll") == "1" ? true : false;
                            _PayrollMain.IS_USE_EMPLOYEE_WORKINGHOURS = Ba_Obj.LoadSetupParam("is_use_employee_workinghours", "ePayroll") == "1" ? true : false;
                            _PayrollMain.LINK_LEAVE = _Obj.LINK_LEAVE;
                            _PayrollMain.LINK_CLAIM = _Obj.LINK_CLAIM;
                            _PayrollMain.CODE5 = _Obj.CODE5.Trim();
                            _PayrollMain.IS_MALAYSIA_PAYROLL = _Obj.IS_MALAYSIA_PAYROLL.Trim();
                            // SCRIPT_RUN turns on the second ProcessBonus pass in the employee
                            // loop. It is true only when ENABLE_SC_INJECT trims to "T".
                            _PayrollMain.SCRIPT_RUN = _Obj.ENABLE_SC_INJECT.Trim() == "T";
                            _PayrollMain.ANNUALCODE = _Obj.ANNUALCODE.Trim();
                            _PayrollMain.NVCROUND = _Obj.NVCROUND;
                            _PayrollMain.LOCAL_CURR_CODE = _Obj.LOCAL_CURR_CODE.Trim();
                            // A blank CODE16 gives 0 days. Any other text is converted to a
                            // double, and because this conversion sits outside the try below,
                            // non-numeric text throws to the caller.
                            _PayrollMain.DAYS_PER_USER = _Obj.CODE16.Trim() == string.Empty ? 0 : Convert.ToDouble(_Obj.CODE16);

                            _PayrollMain.Auto_BAOT = _Obj.AUTO_BAOT;
                            _PayrollMain.IS_XMONTH = Convert.ToBoolean(_Obj.IS_XMONTH);
                            _PayrollMain.PRORATE_ALLW_FMLRX = _Obj.PRORATE_ALLW_FMLRX.Trim();

                            _PayrollMain.ENABLE_CFUND = _Obj.ENABLE_CFUND != null ? _Obj.ENABLE_CFUND.Trim() : string.Empty;

                        }
                        else
                        {
                            _PayrollMain.HIRE_TERMINATE_PRORATE = "";
                            _PayrollMain.HIRE_TRMT_FLATDAY = 0;
                            _PayrollMain.IS_HIRE_TRMT_PRORATE = "";
                            _PayrollMain.MVC = "";
                            _PayrollMain.SUBJECT_NPL = "";
                            _PayrollMain.AUDIT = "";
                            _PayrollMain.CODE1 = "";
                            _PayrollMain.OT_CEILING_BASIC = "";
                            _PayrollMain.OT_CEILING_MAX = 0;
                            _PayrollMain.OT_CEILING_MIN = 0;
                            _PayrollMain.CODE6 = "";
                            _PayrollMain.PREMIUM = "";
                            _PayrollMain.CP38_CODE = "";
                            _PayrollMain.PRORATE_ALLW_FMLR = "";
                            _PayrollMain.CODE15 = "";
                            _PayrollMain.CODE12 = "";
                            _PayrollMain.DEDUCT_MID_CPF = "";
                            _PayrollMain.ISINCPREFIXS = "";
                            _PayrollMain.CODE4 = "";
                            _PayrollMain.CODE2 = "";
                            _PayrollMain.CODE10 = "";
                            _PayrollMain.OEA_IRA = "";
                            _PayrollMain.MSOMAX = 0;
                            _PayrollMain.MSOADDMAX = 0;
                            _PayrollMain.ADD_FUND = "";
                            _PayrollMain.IS_FIX_GRP = "";
                            _PayrollMain.SHF_AVG_MTH = 0;
                            _PayrollMain.IS_PREMIUM_GRP = "";
                            _PayrollMain.RESTDAY_OT = "";
                            _PayrollMain.RESTDAY_FUND = "";
                            _PayrollMain.RESTDAY_NPL = "";
                            _PayrollMain.OT_HRS_CEILING = 0;
                            _PayrollMain.LINK_LEAVE = "";
                            _PayrollMain.LINK_CLAIM = "";
                            _PayrollMain.CODE5 = "";
                            _PayrollMain.IS_MALAYSIA_PAYROLL = "";
                            _PayrollMain.SCRIPT_RUN = false;
                            _PayrollMain.ANNUALCODE = "";
                            _PayrollMain.NVCROUND = 0;
                            _PayrollMain.LOCAL_CURR_CODE = "";
                            _PayrollMain.ENABLE_CFUND = string.Empty;
                            _PayrollMain.IS_XMONTH = false;
                            _PayrollMain.PRORATE_ALLW_FMLRX = "";
                        }

                        _Obj.Dispose();
                        #endregion

                        Run_Obj.CloseDB();
                    }
                    // Anything thrown from here on is written to the message log and swallowed. If
                    // the exception comes before the session writes at the end, no trial results
                    // are stored, and the finally block still closes the engine's connection.
                    try
                    {

                        _PayrollMain.IsTimesSolution = (EPayrollSession.IsTimesSolution) ? "1" : "0";
                        _PayrollMain.CPF_20_PERCENT = bool_CPF20;
                        // Row 0 of BonusTable is the parameter record handed to the engine. Most
                        // blank controls below are stored as "0" rather than as empty text.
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

                        // UNION_TABLE stores the checkbox as the text True or False.
                        BonusTable.Rows[0]["UNION_TABLE"] = chkSeparateUnion.Checked.ToString().Trim();
                        BonusTable.Rows[0]["UNIONCODE"] = txtUnionCode.Text.Trim();

                        if (ddlRoundingFormula.SelectedValue != null && ddlRoundingFormula.SelectedValue.ToString().Trim() != "")
                        {
                            BonusTable.Rows[0]["ROUNDING"] = ddlRoundingFormula.SelectedValue.ToString().Trim();
                        }
                        else
                            BonusTable.Rows[0]["ROUNDING"] = "0";

                        // An empty date box falls back to 1 January 1900, and "01/01/1900" reads
                        // the same in day-first and month-first cultures.
                        if (txtExcludeHiredAfter != null && txtExcludeHiredAfter.Text.Trim() != "")
                            BonusTable.Rows[0]["HIRED_BEFORE"] = txtExcludeHiredAfter.Text.Trim();
                        else
                            BonusTable.Rows[0]["HIRED_BEFORE"] = DateTime.Parse("01/01/1900");

                        if (txtExcludeResigned != null && txtExcludeResigned.Text.Trim() != "")
                            BonusTable.Rows[0]["TERMINATE_AFTER"] = txtExcludeResigned.Text.Trim();
                        else
                            BonusTable.Rows[0]["TERMINATE_AFTER"] = DateTime.Parse("01/01/1900");

                        // Variable bonus codes come from session. When a code is absent its field
                        // is an empty string, not "0".
                        if (Session["BONUS_CODE1"] != null)
                            BonusTable.Rows[0]["VARBONUS1"] = Session["BONUS_CODE1"].ToString();
                        else
                            BonusTable.Rows[0]["VARBONUS1"] = "";

                        if (Session["BONUS_CODE2"] != null)
                            BonusTable.Rows[0]["VARBONUS2"] = Session["BONUS_CODE2"].ToString();
                        else
                            BonusTable.Rows[0]["VARBONUS2"] = "";

                        // _CPFYEAR is the period's own year when ddlCPFRate is "1" and the year
                        // before otherwise, so PERIOD 202406 gives 2024 or 2023.
                        if (ddlCPFRate.SelectedValue == "1")
                            _CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
                        else
                            _CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4)) - 1;

                                                
                        if (txtBonusCode.Text != null)
                            _PayrollMain.SCODE = txtBonusCode.Text.Trim();
                        else
                            _PayrollMain.SCODE = "";

                        _PayrollMain.OTHER_USERID = _USERID;
                        _PayrollMain.SCLDR_PRD_METHOD = ddlBonusMethod.SelectedItem.Text;
                        _PayrollMain.SVALUE = ddlBonusPaymentBy.SelectedValue.ToString();
                        _PayrollMain.BONUSCALC = ddlBonusCalculation.SelectedItem.Text;

                        // The leave-exclusion flags are copied as they are, and the day counts
                        // next are tied to the same boxes.
                        _PayrollMain.SCHECKBOX1 = chkExcludeNPL.Checked;
                        _PayrollMain.SCHECKBOX2 = chkExcludeSick.Checked;
                        _PayrollMain.SCHECKBOX3 = chkExcludeAnnual.Checked;
                        _PayrollMain.SCHECKBOX4 = chkExcludeAbsent.Checked;
                        _PayrollMain.SCHECKBOXHOSP = chkExcludeHospital.Checked;
                        _PayrollMain.CHECKBOXCONFIRM = chkBonusCondition.Checked;

                        // Each exclusion day count is used only when its box is ticked and its
                        // text is not empty, and is 0 otherwise. For example, a ticked NPL box
                        // with "5" gives 5. Convert.ToInt16 throws on non-numeric text or on
                        // values outside -32768 to 32767, and the catch below logs that.
                        _PayrollMain.SCHECKBOX1_DAYS = !txtExcludeNPLDays.Text.Equals(string.Empty) && chkExcludeNPL.Checked ? Convert.ToInt16(txtExcludeNPLDays.Text) : 0;
                        _PayrollMain.SCHECKBOX2_DAYS = !txtExludeSickLeave.Text.Equals(string.Empty) && chkExcludeSick.Checked ? Convert.ToInt16(txtExludeSickLeave.Text) : 0;
                        _PayrollMain.SCHECKBOX3_DAYS = !txtExlucdeAnnual.Text.Equals(string.Empty) && chkExcludeAnnual.Checked ? Convert.ToInt16(txtExlucdeAnnual.Text) : 0;
                        _PayrollMain.SCHECKBOX4_DAYS = !txtExcludeAbsent.Text.Equals(string.Empty) && chkExcludeAbsent.Checked ? Convert.ToInt16(txtExcludeAbsent.Text) : 0;
                        _PayrollMain.SCHECKBOXHOSP_DAYS = !txtExcludeHospital.Text.Equals(string.Empty) && chkExcludeHospital.Checked ? Convert.ToInt16(txtExcludeHospital.Text) : 0;

                        // The TPL customisation also passes the auto-release choice and marks the
                        // engine with the company code. The AWS exclusion below depends on the
                        // same setting.
                        if (EPayrollSession.Customize_Company == "TPL")//TPL
                        {
                            _PayrollMain.AUTO_RELEASE = chkAutoRelese.Checked;
                            _PayrollMain.CUSTOMIZE_COMPANY = "TPL";
                        }

                        if (ddlByPayPeriod.SelectedItem != null)
                            _PayrollMain.SPAYPERIOD = ddlByPayPeriod.SelectedItem.Text.Trim();
                        else
                            _PayrollMain.SPAYPERIOD = "";

                        _PayrollMain.SNPVP = ddlIncludeNPVP.SelectedItem.Text;

                        // Convert.ToInt32 needs a numeric cut-off value. An empty selection throws
                        // a FormatException into the catch below.
                        _PayrollMain.NCUTOFF = Convert.ToInt32(ddlServiceMonthCut.SelectedValue.ToString());
                        _PayrollMain.NCUSTOM = ddlBonusCustomised.SelectedIndex;

                        _PayrollMain.IsSkipTransactionInProcess = IsSkipTransactionInProcess;
                        _PayrollMain.BONUSTRX = BonusTRX;
                        _PayrollMain.BONUSTABLE = BonusTable;

                        try
                        {
                            // A missing session value gives 1 January 1900. A value that will not
                            // convert to a date falls into the catch and gets the same date
                            // instead of failing the run.
                            if (Session["BONUS_PAYEFFECTIVE_DATE"] != null)
                                _PayrollMain.BONUSEFFECTIVEDATE = Convert.ToDateTime(Session["BONUS_PAYEFFECTIVE_DATE"].ToString());
                            else
                                _PayrollMain.BONUSEFFECTIVEDATE = DateTime.Parse("01/01/1900");
                        }
                        catch
                        {
                            _PayrollMain.BONUSEFFECTIVEDATE = DateTime.Parse("01/01/1900");
                        }

                        // The session grouping label picks the employee field used for mapping. A
                        // label not in this list leaves CMAPFIELD unchanged, and no label at all
                        // gives CATEGORY_CODE.
                        if (Session["GROUP_CATEGORY_CODE"] != null)
                        {
                            if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Category Code")
                                _PayrollMain.CMAPFIELD = "CATEGORY_CODE";
                            else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Appraisal Code")
                                _PayrollMain.CMAPFIELD = "GRADE";
                            else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Job Grade Code")
                                _PayrollMain.CMAPFIELD = "JOB_GRADE_CODE";
                            else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Classification Code")
                                _PayrollMain.CMAPFIELD = "CLASSIFICATION_CODE";
                        }
                        else
                            _PayrollMain.CMAPFIELD = "CATEGORY_CODE";

                        _PayrollMain.CORDERFIELD = ddlBonusReportOrder.SelectedIndex;




                        // BONUS_PERIOD was written as a string above, so the cast holds. It is
                        // mapped with the same letter table as sCYCLE; for example, "5" gives
                        // cycle "1".
                        String sBonusPeriod = (string)BonusTable.Rows[0]["BONUS_PERIOD"];

                        if (sBonusPeriod == "3" || sBonusPeriod == string.Empty)
                            _PayrollMain.CYCLE = "B";
                        else if (sBonusPeriod == "1")
                            _PayrollMain.CYCLE = "M";
                        else if (sBonusPeriod == "4")
                            _PayrollMain.CYCLE = "S";
                        else if (sBonusPeriod == "5")
                            _PayrollMain.CYCLE = "1";
                        else if (sBonusPeriod == "6")
                            _PayrollMain.CYCLE = "2";
                        else if (sBonusPeriod == "7")
                            _PayrollMain.CYCLE = "3";
                        else if (sBonusPeriod == "8")
                            _PayrollMain.CYCLE = "4";
                        else if (sBonusPeriod == "9")
                            _PayrollMain.CYCLE = "5";
                        else
                            _PayrollMain.CYCLE = "E";

                        // The audit row is written through the engine's connection before any
                        // employee is processed. OP_DESC follows the cycle: M gives PROCESS MID, E
                        // gives PROCESS END, and every other letter gives PROCESS BONUS.
                        _AUDIT _Audit = new _AUDIT(_PayrollMain.CONNECTIONS, _PayrollMain.TRANSACTIONS);

                        _Audit.AddNew();
                        _Audit.TABLENAME = "P_HTRX";
                        _Audit.FIELDNAME = "PROCESS BONUS RUN TRIAL MODE";
                        _Audit.OLD_VALUE = _Audit.OLD_VALUE;
                        _Audit.NEW_VALUE = _Audit.NEW_VALUE;
                        _Audit.USERID = _USERID;
                        _Audit.TRANSTAMP = DateTime.Now;
                        // EMP_NO on the audit row is taken from the payroll token, not from the
                        // employees being processed.
                        _Audit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                        _Audit.OP = "PROCESS";

                        if (_PayrollMain.CYCLE.Trim() == "M")
                            _Audit.OP_DESC = "PROCESS MID";
                        else if (_PayrollMain.CYCLE.Trim() == "E")
                            _Audit.OP_DESC = "PROCESS END";
                        else
                            _Audit.OP_DESC = "PROCESS BONUS";

                        _Audit.OTHER_DESC = "PROCESS BONUS RUN TRIAL MODE";
                        _Audit.PERIOD = _PayrollMain.PERIOD;
                        _Audit.CYCLE = _PayrollMain.CYCLE;
                        _Audit.Save();
                        _Audit = null;

                        // Written back so the next run on this page starts from the same bonus
                        // settings.
                        Session["dtBonusTRX"] = BonusTRX;
                        Session["dtBonusTable"] = BonusTable;

                        // Trial mode settings: basic pay is reloaded, no recalculation is done,
                        // and CTYPE marks the run as BONUSTRIAL.
                        _PayrollMain.RELOADBASIC = true;
                        _PayrollMain.RECALC = false;
                        _PayrollMain.TRIAL_RUN = true;
                        _PayrollMain.BATCH_GROUP = BATCH_GROUP;
                        _PayrollMain.CTYPE = "BONUSTRIAL";
                        _PayrollMain.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                        // Falls back to SINGAPORE when the token has no country.
                        if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                            _PayrollMain.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                        else
                            _PayrollMain.COUNTRY = "SINGAPORE";

                        #region "Exclude Employee from AWS Payment"
                        if (EPayrollSession.Customize_Company == "TPL")//TPL
                        {
                            // With the AWS indicator ticked, employees listed in dtAWS are removed
                            // from dtEmployeeTrial before the loop. Matches are gathered first and
                            // removed afterwards, and only the first row per EMP_NO is taken.
                            // AcceptChanges then commits the removals.
                            if (chkAwsIndicator.Checked)
                            {
                                List<DataRow> indexemp = new List<DataRow>();
                                foreach (DataRow dr1 in dtAWS.Rows)
                                {
                                    DataRow[] drs = dtEmployeeTrial.Select("EMP_NO='" + dr1["EMP_NO"].ToString().Trim() + "'");
                                    if (drs.Length != 0)
                                    {
                                        indexemp.Add(drs[0]);
                                    }
                                }
                                foreach (DataRow deleteIndex in indexemp) dtEmployeeTrial.Rows.Remove(deleteIndex);
                                dtEmployeeTrial.AcceptChanges();
                            }
                        }
                        #endregion

                        // i runs from 1 so that the last employee reports exactly the bar's
                        // Maximum, while rows are read at i - 1. With 200 employees and a Maximum
                        // of 100, employee 50 reports 25.
                        for (int i = 1; i <= dtEmployeeTrial.Rows.Count; i++)
                        {
                            # region "Process"
                            string sTmpEmpNo = dtEmployeeTrial.Rows[i - 1]["EMP_NO"].ToString();

                            int iPercentage = Convert.ToInt32((i * pbProcessTrial.Maximum) / dtEmployeeTrial.Rows.Count);

                            bool_valid = false;

                            // An ALL company code checks the lock by company, country and period
                            // first. If that finds no lock, or the code is not ALL, the lock by
                            // cycle, period and employee number is checked. A lock found by either
                            // check skips the employee.
                            if (!string.IsNullOrEmpty(compcode) && compcode.Trim().ToUpper() == "ALL")
                            {
                                if (Run_Obj.GetLockPeriodValue(compcode, country, PERIOD, dtEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                                    bool_valid = true;
                            }

                            if (!bool_valid)
                            {

                                if (Run_Obj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, dtEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                                    bool_valid = true;
                            }

                            // A locked employee gets a Skipped (LOCKED) status line and no engine
                            // call or report row.
                            if (bool_valid)
                            {
                                dr = dtEmpStatus.NewRow();
                                dr["STATUS"] = dtEmployee.Rows[i - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED) ";
                                dtEmpStatus.Rows.Add(dr);
                            }
                            else
                            {
                                e.UpdateProgress(iPercentage, "Processing..");

                                // Each call processes one employee. The engine properties read
                                // below to build the status line and the report row are those left
                                // by this call.
                                _PayrollMain.ProcessBonus(dtEmployeeTrial.Rows[i - 1]);

                                dr = dtEmpStatus.NewRow();
                                dr["STATUS"] = _PayrollMain.sEmpStatus;
                                dtEmpStatus.Rows.Add(dr);

                                // The processed count is saved before the optional second pass and
                                // restored after it, so re-running an employee does not change the
                                // count reported in EMPSTATSCOUNT.
                                iTempCount = _PayrollMain.ProcessedEmployees;

                                // With SCRIPT_RUN on, the employee is processed a second time. In
                                // speed-up mode this happens only when IsFormulaRunEmployee
                                // reports the employee for this period, cycle and batch group;
                                // otherwise it always happens.
                                if (_PayrollMain.SCRIPT_RUN)
                                {
                                    if (DO_SPEED_UP_CPF)
                                    {
                                        if (Run_Obj.IsFormulaRunEmployee(sTmpEmpNo, PERIOD, CYCLE, BATCH_GROUP, false, false))
                                        {
                                            _PayrollMain.ProcessBonus(dtEmployee.Rows[i - 1]);
                                            _PayrollMain.ProcessedEmployees = iTempCount;
                                        }
                                    }
                                    else
                                    {
                                        _PayrollMain.ProcessBonus(dtEmployee.Rows[i - 1]);
                                        _PayrollMain.ProcessedEmployees = iTempCount;
                                    }
                                }

                                _PayrollMain.ProcessedEmployees = iTempCount;


                                // Create the data row one by one for print out later.
                                if (!_PayrollMain.bSkipProcess)
                                {
                                    // Report fields come straight from the engine's properties
                                    // after ProcessBonus. Money values that fail the numeric test
                                    // become 0, and a missing hire date becomes blank.
                                    dr = dtTrialDetail.NewRow();

                                    dr["EMP_NO"] = _PayrollMain.EMPCODE.Trim();

                                    // Get employee name from payroll.
                                    dr["EMP_NAME"] = _PayrollMain.EMPNAME.Trim();

                                    // Get employee pay type from payroll.
                                    dr["PAY_TYPE"] = _PayrollMain.PAY_TYPE;

                                    // Get employee basic pay from payroll.
                                    if (com.isNumeric(_PayrollMain.BASESALARY.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["BASIC"] = _PayrollMain.NBONUS;
                                    else
                                        dr["BASIC"] = 0;

                                    if (com.isNumeric(_PayrollMain.BONUS_FACTOR.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["FACTOR"] = _PayrollMain.BONUS_FACTOR;
                                    else
                                        dr["FACTOR"] = "0";

                                    if (_PayrollMain.HIRED_DATE != null)
                                        dr["HIRE_DATE"] = com.ResetDateTimeString(_PayrollMain.HIRED_DATE);
                                    else
                                        dr["HIRE_DATE"] = "";


                                    // A termination date in January 1900 is the "no date" value
                                    // and prints as blank.
                                    if (_PayrollMain.TERMINATION_DATE != null && !(_PayrollMain.TERMINATION_DATE.Year == 1900 && _PayrollMain.TERMINATION_DATE.Month == 1))
                                        dr["TERMINATION_DATE"] = com.ResetDateTimeString(_PayrollMain.TERMINATION_DATE);
                                    else
                                        dr["TERMINATION_DATE"] = "";


                                    dr["SERVICEMTHDAY"] = _PayrollMain.MTH_DAY.ToString();

                                    // Working hours per day are written with the pattern 0.00, and
                                    // "0.00" is used when the numeric test fails.
                                    if (com.isNumeric(_PayrollMain.HRSWORKPERDAY.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["WORKINGHRDAY"] = com.FormatString(_PayrollMain.BONUS_HRSWRKPERDAY, "0.00");
                                    else
                                        dr["WORKINGHRDAY"] = "0.00";



                                    if (com.isNumeric(_PayrollMain.NBONUSWAGE.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["BONUSAMT"] = _PayrollMain.NBONUSWAGE;
                                    else
                                        dr["BONUSAMT"] = 0;

                                    if (com.isNumeric(_PayrollMain.VARBONUS1.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["VARBONUS1"] = _PayrollMain.VARBONUS1;
                                    else
                                        dr["VARBONUS1"] = 0;

                                    if (com.isNumeric(_PayrollMain.VARBONUS2.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["VARBONUS2"] = _PayrollMain.VARBONUS2;
                                    else
                                        dr["VARBONUS2"] = 0;

                                    if (com.isNumeric(_PayrollMain.EMPLOYERCPF.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["EMPLOYERCPF"] = _PayrollMain.EMPLOYERCPF;
                                    else
                                        dr["EMPLOYERCPF"] = 0;

                                    // The company code is replaced by the company name when the
                                    // company loads, and is printed as the code otherwise.
                                    _COMPANIES _Obj = new _COMPANIES(_PayrollMain.CONNECTIONS, _PayrollMain.TRANSACTIONS);

                                    if (_Obj.LoadByKey(_PayrollMain.COMPANY.Trim()))
                                        dr["COMPANY"] = _Obj.CompanyName.Trim();
                                    else
                                        dr["COMPANY"] = _PayrollMain.COMPANY.Trim();

                                    _Obj = null;

                                    // One code-table object serves four lookups, by the code types
                                    // DEP, CST, OVL and SEC. A hit prints as "(CODE) DESC", so
                                    // code HR with description Human Resources gives "(HR) Human
                                    // Resources", and a miss prints the raw code. ClearDataSet
                                    // between lookups keeps one lookup's rows from being read by
                                    // the next.
                                    _CODETABLE _Obj1 = new _CODETABLE(_PayrollMain.CONNECTIONS, _PayrollMain.TRANSACTIONS);

                                    if (_Obj1.LoadByKey(_PayrollMain.DEPARTMENT.Trim(), "DEP"))
                                        dr["DEPARTMENT"] = "(" + (!string.IsNullOrEmpty(_Obj1.CODE)?_Obj1.CODE.Trim():"") + ") " + _Obj1.DESC;
                                    else
                                        dr["DEPARTMENT"] = _PayrollMain.DEPARTMENT.Trim();

                                    if (_Obj1.RowCount > 0) _Obj1.ClearDataSet();

                                    if (_Obj1.LoadByKey(_PayrollMain.COSTCENTER.Trim(), "CST"))
                                        dr["COSTCENTRE"] = "(" + (!string.IsNullOrEmpty(_Obj1.CODE)?_Obj1.CODE.Trim():"") + ") " + _Obj1.DESC;
                                    else
                                        dr["COSTCENTRE"] = _PayrollMain.COSTCENTER.Trim();

                                    if (_Obj1.RowCount > 0) _Obj1.ClearDataSet();

                                    if (_Obj1.LoadByKey(_PayrollMain.GRADE_CODE.Trim(), "OVL"))
                                        dr["APPGRADE"] = "(" + (!string.IsNullOrEmpty(_Obj1.CODE) ? _Obj1.CODE.Trim() : "") + ") " + _Obj1.DESC;
                                    else
                                        dr["APPGRADE"] = _PayrollMain.GRADE_CODE.Trim();

                                    if (_Obj1.RowCount > 0) _Obj1.ClearDataSet();

                                    if (_Obj1.LoadByKey(_PayrollMain.SECTION_CODE.Trim(), "SEC"))
                                        dr["SECTION"] = "(" + (!string.IsNullOrEmpty(_Obj1.CODE)?_Obj1.CODE.Trim():"") + ") " + _Obj1.DESC;
                                    else
                                        dr["SECTION"] = _PayrollMain.SECTION_CODE.Trim();

                                    dtTrialDetail.Rows.Add(dr);
                                }
                            }


                            #endregion
                        }

                        // Forces the bar to its maximum even when every employee was skipped or
                        // the table was empty.
                        e.UpdateProgress(pbProcessTrial.Maximum, "Processing Finished!");

                        // BONUSRUNDATE is known only after processing, so the header row is
                        // patched here.
                        if (dtTrialHeader != null && dtTrialHeader.Rows.Count > 0)
                        {
                            dtTrialHeader.Rows[0]["BONUSRUNDATE"] = _PayrollMain.BONUSRUNDATE;
                            dtTrialHeader.Rows[0]["BONUSFACTOR"] = txtBonusFactor.Text;
                        }
                        
                        // These keys are the trial run's output, and PROCESSEDTRIAL is set only on
                        // this path.
                        HttpContext.Current.Session["EMPSTATS"] = dtEmpStatus;
                        HttpContext.Current.Session["EMPSTATSCOUNT"] = _PayrollMain.ProcessedEmployees;
                        HttpContext.Current.Session["PROCESSEDTRIAL"] = true;
                        HttpContext.Current.Session["TRIALHEADER"] = dtTrialHeader;
                        HttpContext.Current.Session["TRIALDETAIL"] = dtTrialDetail;


                    }
                    catch (Exception ex)
                    {
                        // Recreates Run_Obj when the field is null, then logs the message against
                        // this page, the period and the cycle. The exception is not rethrown.
                        string sErrMsg = ex.Message.ToString();
                        Run_Obj = Run_Obj == null ? new eSolution.ePayroll.Adapters.PayrollRunAdapter() : Run_Obj;                        
                        Run_Obj.OpenDB();
                        MESSAGELOG _MessageLog = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                        _MessageLog.LogThis(ex.Message, 0, "PROCESSBONUS_BONUSPARAM.ASPX", PERIOD, CYCLE, "", "PROCESS");
                        Run_Obj.CloseDB();
                        _MessageLog = null;
                    }
                    finally
                    {
                        // Runs on both success and failure: it closes the engine's connection,
                        // drops the engine and adapter references, and forces a garbage
                        // collection.
                        _PayrollMain.CONNECTIONS.Close();
                        _PayrollMain = null;
                        Run_Obj = null;
                        GC.Collect();
                    }
                    // Runs after the try block whether processing succeeded or was logged as
                    // failed. It does not run on the early returns, on thrown validation failures,
                    // or when validation errors were found.
                    StorePagePresets();
                }
            }
        }
    }
}
