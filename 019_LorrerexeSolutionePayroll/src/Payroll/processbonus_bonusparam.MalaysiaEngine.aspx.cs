/*
 * Runs a Malaysian bonus payroll for the employees in dtEmployee as a progress task and leaves its
 * results in session state. It first checks the union input, the bonus code and per-employee data,
 * and stops with an error log in session if any check fails. Otherwise it copies the page
 * selections into the one-row BonusTable and a trial header row, may save a bonus cycle record,
 * and sets up a MAL_MAIN engine. It writes an audit record, then runs the engine for each employee
 * that is not locked and turns each result into a trial detail row and a status row. Run_Obj must
 * be opened before any adapter call and is closed on every exit path. Any failure during the run
 * is written to the message log rather than rethrown.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Windows.Forms;
using EO.Web;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Lib;
using AjaxControlToolkit;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    #region 
	/// <summary>
	/// Summary description for processbonus_bonusparam.
	/// </summary>
	public partial class processbonus_bonusparam : EPayrollBasePage
	{ 
    #endregion
        #region EO_Engine
        /// <summary>
        /// Called with the progress task's arguments so it can advance the progress bar as
        /// employees are processed. It shares state with the rest of the page through fields
        /// (Run_Obj, dr, dtEmployee, dtEmpStatus, the trial tables, BonusTable and BonusTRX) and
        /// through session keys read by later requests.
        /// </summary>
        private void ExecuteEngineMalaysia(ProgressTaskEventArgs e)
        {
            // Checked before any database work, so a separate union table with a blank union code
            // only shows a prompt and returns without opening Run_Obj or touching session state.
            if (chkSeparateUnion.Checked && txtUnionCode.Text.Trim() == string.Empty)
            {
                MsgBox.MsgPrompt(this.Page, "Union code cannot be blank.");
                return;
            }

            bool bIsLocked = false;
            int iAllowanceCount = 0;
            // Reads the two text boxes straight from the posted form, turning the client ID back
            // into the posted field name by replacing '_' with '$', so the values used below are
            // the ones sent in this request.
            txtBonusCode.Text = Request.Form[txtBonusCode.ClientID.Replace('_', '$')];
            txtUnionCode.Text = Request.Form[txtUnionCode.ClientID.Replace('_', '$')];
            // Company code and country come from the session token and are used only in the
            // per-employee lock check. Because of the cast, a missing token makes these lines
            // throw before any work is done.
            string sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
            string sCountry = ((EPayrollToken)Session["EPayrollToken"]).Country;
            // Same value as the check box itself. It is handed to the engine as CPF_20_PERCENT
            // once the engine is built.
            bool _Impose_20Percent_CPF = chkBonusCPFMax.Checked ? true : false;
            // Library instance used only later, to test engine results for numeric form and to
            // format dates for the trial detail rows.
            Library l = new Library();
            // A new adapter for each run. It is opened just below and closed on every return path,
            // and the finally block sets the field to null.
            Run_Obj = new PayrollRunAdapter();

            // One-column status table that gets a row for each employee, either a "Skipped
            // (LOCKED)" note or the engine's status text. It is published under EMPSTATS at the
            // end.
            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", System.Type.GetType("System.String"));
            // ---------------------------------
            //Get the last MessageLogID
            // ---------------------------------
            Run_Obj.OpenDB();
            // The last PROCESS message-log ID for this period and cycle is stored under
            // MESSAGELOGIDBONU before any validation, so it is set even when the run stops early.
            iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDBONU"] = iMessageLogID;
            // A bonus code must match at least one allowance for the period. If none matches,
            // _HAS_RECORD_ is set to "T" and the method returns with the database closed. A blank
            // code skips this check and is handled further down.
            if (txtBonusCode.Text != string.Empty)
            {
                Run_Obj.IsValidAllowanceCode(txtBonusCode.Text, PERIOD, ref iAllowanceCount);
                if (iAllowanceCount == 0)
                {
                    Session["_HAS_RECORD_"] = "T";
                    Run_Obj.CloseDB();
                    return;
                }
            }
            // sb collects the readable error log and isFoundError records whether any validation
            // section added an entry.
            StringBuilder sb = new StringBuilder();
            DataTable dtValidation = new DataTable();
            DataSet ds = new DataSet();
            bool isFoundError = false;
            sb.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n\r\n");
            // A false return means the validation call itself failed, not that employees failed.
            // This throw happens before the try block further down, so it reaches the progress
            // task's caller instead of the message log. Employee failures come back as named
            // tables in ds.
            if (Run_Obj.ValidateEmployeeBeforeProcess(dtEmployee, ref ds, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE) == false)
            {
                Run_Obj.CloseDB();
                throw new Exception(Run_Obj.ErrMsg);
            }

            if (ds.Tables.Count > 0)
            {
                #region
                // Each validation table lists the EMP_NO of failing employees. Entries are
                // numbered from 1 within each section, so two employees without a calendar give
                // "@1" and "@2" lines under one heading.
                dtValidation = ds.Tables["dt_calendar"];
                if (dtValidation.Rows.Count > 0)
                {
                    sb.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");
                    for (int i = 0; i < dtValidation.Rows.Count; i++)
                    {
                        sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtValidation.Rows[i]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.!\r\n");
                        isFoundError = true;
                    }
                }
                dtValidation = new DataTable();
                // Employees whose fund (Cpf/Levy) setting is blank form the second section of the
                // log.
                dtValidation = ds.Tables["dt_fund"];
                if (dtValidation.Rows.Count > 0)
                {
                    sb.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                    for (int i = 0; i < dtValidation.Rows.Count; i++)
                    {
                        sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtValidation.Rows[i]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                        isFoundError = true;
                    }
                }
                dtValidation = new DataTable();
                // Employees whose bank split does not total 100 percent form the third section.
                dtValidation = ds.Tables["dt_bank"];
                if (dtValidation.Rows.Count > 0)
                {
                    sb.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                    for (int i = 0; i < dtValidation.Rows.Count; i++)
                    {
                        sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtValidation.Rows[i]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                        isFoundError = true;
                    }
                }
                // Currency and exchange-rate checks apply only when the session runs in MULTI
                // currency mode.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dtValidation = new DataTable();
                    dtValidation = ds.Tables["dt_Currency"];
                    if (dtValidation.Rows.Count > 0)
                    {
                        sb.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                        for (int i = 0; i < dtValidation.Rows.Count; i++)
                        {
                            sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtValidation.Rows[i]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                            isFoundError = true;
                        }
                    }
                    dtValidation = new DataTable();
                    dtValidation = ds.Tables["dt_ExRate"];
                    // Unlike the other tables, here rows mean success. An exchange-rate table that
                    // is missing or empty is the error, and it adds a heading with no employee
                    // lines.
                    if (dtValidation == null || dtValidation.Rows.Count == 0)
                    {
                        sb.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                        isFoundError = true;
                    }
                }
                #endregion
            }
            // On any validation failure the whole log is left in session for the page to show, and
            // nothing is processed. On success the key is cleared, so a log from an earlier
            // attempt does not persist.
            if (isFoundError == true)
            {
                Session["error_found_bonus_process"] = sb.ToString();
                Run_Obj.CloseDB();
            }
            else
            {
                Session["error_found_bonus_process"] = null;
                #region [Trial Run Header]
                // The trial header is a single row of strings describing the run settings.
                // BONUSRUNDATE is filled in only after processing, from the engine.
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

                #endregion

                #region [Payroll Run Detail]
                // One detail row is added for each employee the engine does not skip. Money
                // columns are Decimal and the rest are display strings.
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
                #endregion

                #region
                // dr is a shared field, reused in turn for the header row, status rows and detail
                // rows.
                dr = dtTrialHeader.NewRow();
                dr["BONUSRUNDATE"] = "";
                
                // A drop-down with no selected item gives an empty string instead of failing.
                if (ddlBonusPaymentBy.SelectedItem != null)
                {
                    dr["BONUSPAYBASED"] = ddlBonusPaymentBy.SelectedItem.Text;
                }
                else
                {
                    dr["BONUSPAYBASED"] = "";
                }
                
                if (ddlBonusMethod.SelectedItem != null)
                {
                    dr["BONUSPAYMETHOD"] = ddlBonusMethod.SelectedItem.Text;
                }
                else
                {
                    dr["BONUSPAYMETHOD"] = "";
                }

                dr["BONUSCODE"] = txtBonusCode.Text;
                dr["BONUSFACTOR"] = txtBonusFactor.Text;
                // The cut-off day is also parsed as an integer for the engine further down.
                if (ddlServiceMonthCut.SelectedValue != null)
                {
                    dr["CUTOFFDAY"] = ddlServiceMonthCut.SelectedValue.ToString();
                }
                else
                {
                    dr["CUTOFFDAY"] = "";
                }


                // With no query code in the session token, the header records that all employees
                // were selected ("ALL").
                if (!string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode))
                {
                    dr["QUERY"] = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode;
                }
                else
                {
                    dr["QUERY"] = "ALL";
                }

                // User ID order: the payroll token's SUserId, then the login token's EmpNo, then
                // an empty string. _USERID keeps the same value for the engine and the audit
                // record.
                if (Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).SUserId))
                {
                    dr["USERID"] = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                    _USERID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                }
                else if (Session["LoginToken"] != null && !string.IsNullOrEmpty(((LoginToken)Session["LoginToken"]).EmpNo))
                {
                    dr["USERID"] = ((LoginToken)Session["LoginToken"]).EmpNo;
                    _USERID = ((LoginToken)Session["LoginToken"]).EmpNo;
                }
                else
                {
                    dr["USERID"] = "";
                    _USERID = "";
                }

                // Column captions for the trial report: the bonus code, or "Bonus Amt" when it is
                // blank.
                dr["MAIN_CODE"] = (!string.IsNullOrEmpty(txtBonusCode.Text)) ? txtBonusCode.Text.Trim() : "Bonus Amt";

                // Captions for the two variable bonus columns come from session codes and fall
                // back to fixed labels when those are absent or empty.
                dr["VARBONUS_CODE1"] = (Session["BONUS_CODE1"] != null && !string.IsNullOrEmpty(Session["BONUS_CODE1"].ToString())) ? Session["BONUS_CODE1"].ToString() : "Variable Bonus1";
                dr["VARBONUS_CODE2"] = (Session["BONUS_CODE2"] != null && !string.IsNullOrEmpty(Session["BONUS_CODE2"].ToString())) ? Session["BONUS_CODE2"].ToString() : "Variable Bonus2";

                dtTrialHeader.Rows.Add(dr);
                #endregion

                // Without a bonus code the engine is not run. vsSkipExecute is set and the
                // database closed, and the header built above is not stored in session on this
                // path.
                if (string.IsNullOrEmpty(txtBonusCode.Text))
                {
                    Session["vsSkipExecute"] = true;
                    Run_Obj.CloseDB();
                }
                else
                {
                    // BonusTable carries all parameters in its first row. It is reused from
                    // session when present, so values from the previous run remain unless they are
                    // overwritten below.
                    if (Session["dtBonusTable"] != null)
                        BonusTable = (DataTable)Session["dtBonusTable"];
                    else
                        InitializeBonusTable();

                    // Bonus transactions from session are passed to the engine. Without them the
                    // engine receives null.
                    if (Session["dtBonusTRX"] != null)
                        BonusTRX = (DataTable)Session["dtBonusTRX"];
                    else
                        BonusTRX = null;

                    #region[Change settings based on user selection]
                    // With the check box cleared, the date is set to 01/01/1900, the same value
                    // used below when a date box is blank.
                    if (!chkExcludeHiredAfter.Checked)
                        BonusTable.Rows[0]["HIRED_BEFORE"] = "01/01/1900";
                    if (!chkExcludeResigned.Checked)
                        BonusTable.Rows[0]["TERMINATE_AFTER"] = "01/01/1900";
                    #endregion

                    // Opens the CONNECTIONS and TRANSACTIONS pair used by the cycle record.
                    // EndConnection closes it before the engine opens its own.
                    NewConnection();

                    // Pay cycle "3" is the one mapped to cycle "B" further down. For it, the "B"
                    // cycle record for PERIOD is loaded, or added if missing, then filled in and
                    // saved.
                    if (ddlPeriodBonusPay.SelectedValue == "3")
                    {
                        _CYCLE _cycleParams = new _CYCLE(CONNECTIONS, TRANSACTIONS);
                        if (_cycleParams.LoadByKey(PERIOD, "B"))
                            _cycleParams.ID = _cycleParams.ID;
                        else
                            _cycleParams.AddNew();

                        _cycleParams.PERIOD = PERIOD;
                        _cycleParams.CYCLE = "B";

                        if (ddlCPFRate.SelectedValue == "1")
                            _cycleParams.FLAG = "C";
                        else
                            _cycleParams.FLAG = "C";
                        // Fund deduction for the bonus cycle is stored as "T" only when Contribute
                        // Funds is "Yes", and as "F" for any other value.
                        if (ddlContributeFunds.SelectedValue == "Yes")
                            _cycleParams.DEDUCT_FUND = "T";
                        else
                            _cycleParams.DEDUCT_FUND = "F";

                        _cycleParams.Save();
                    }

                    EndConnection();

                    // The engine is built with the page's PERIOD and CYCLE. Its CYCLE is replaced
                    // further down by the value mapped from the bonus period selection.
                    MAL_MAIN mal = new MAL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);

                    // Everything from here through the audit entries is guarded. An exception is
                    // written to the message log and is not rethrown, and the finally block always
                    // closes the engine's connection.
                    try
                    {
                        mal.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";
                        mal.CPF_20_PERCENT = _Impose_20Percent_CPF;
                        // Each parameter below falls back to the string "0" when its control is
                        // empty, so BonusTable never holds an empty value for these fields.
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

                        // The union flag is stored as the text of the boolean ("True" or "False")
                        // along with the trimmed union code.
                        BonusTable.Rows[0]["UNION_TABLE"] = chkSeparateUnion.Checked.ToString().Trim();

                        BonusTable.Rows[0]["UNIONCODE"] = (txtUnionCode.Text.Trim());

                        if (ddlRoundingFormula.SelectedValue != null && ddlRoundingFormula.SelectedValue.ToString().Trim() != "")
                            BonusTable.Rows[0]["ROUNDING"] = ddlRoundingFormula.SelectedValue.ToString().Trim();
                        else
                            BonusTable.Rows[0]["ROUNDING"] = "0";

                        // Hire and resign cut-offs take the typed text when present, and otherwise
                        // a DateTime of 01/01/1900.
                        if (txtExcludeHiredAfter != null && txtExcludeHiredAfter.Text.Trim() != "")
                            BonusTable.Rows[0]["HIRED_BEFORE"] = txtExcludeHiredAfter.Text.Trim();
                        else
                            BonusTable.Rows[0]["HIRED_BEFORE"] = DateTime.Parse("01/01/1900");

                        if (txtExcludeResigned != null && txtExcludeResigned.Text.Trim() != "")
                            BonusTable.Rows[0]["TERMINATE_AFTER"] = txtExcludeResigned.Text.Trim();
                        else
                            BonusTable.Rows[0]["TERMINATE_AFTER"] = DateTime.Parse("01/01/1900");

                        if (Session["BONUS_CODE1"] != null)
                            BonusTable.Rows[0]["VARBONUS1"] = Session["BONUS_CODE1"].ToString();
                        else
                            BonusTable.Rows[0]["VARBONUS1"] = "";

                        if (Session["BONUS_CODE2"] != null)
                            BonusTable.Rows[0]["VARBONUS2"] = Session["BONUS_CODE2"].ToString();
                        else
                            BonusTable.Rows[0]["VARBONUS2"] = "";

                        // CPF year is the first four characters of PERIOD as an integer when CPF
                        // rate option "1" is chosen, and one less otherwise. A PERIOD shorter than
                        // four characters throws here, which the catch logs.
                        if (ddlCPFRate.SelectedValue == "1")
                            _CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
                        else
                            _CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4)) - 1;

                        if (txtBonusCode.Text != null)
                            mal.sCode = txtBonusCode.Text.Trim();

                        else
                            mal.sCode = "";
                        
                        mal.UserIDNumber = _USERID;
                        mal.OTHER_USERID = _USERID; 
                        // These read SelectedItem.Text without a null test, so a drop-down with no
                        // selection throws here and the run ends in the catch.
                        mal.sCldr_Prd_Method = ddlBonusMethod.SelectedItem.Text;
                        mal.sValue = ddlBonusPaymentBy.SelectedValue.ToString();
                        mal.BonusCalc = ddlBonusCalculation.SelectedItem.Text;

                        // Leave-type exclusions and the confirmed-staff condition are passed as
                        // raw check box states.
                        mal.SCheckBox1 = chkExcludeNPL.Checked;
                        mal.ScheckBox2 = chkExcludeSick.Checked;
                        mal.SCheckBox3 = chkExcludeAnnual.Checked;
                        mal.SCheckBox4 = chkExcludeAbsent.Checked;
                        mal.SCheckBoxHOSP = chkExcludeHospital.Checked;
                        mal.CheckBoxConfirm = chkBonusCondition.Checked;
                        // For the TALMEVEL customised company only, the auto-release option and
                        // the company marker are set on the engine.
                        if (EPayrollSession.Customize_Company == "TALMEVEL")
                        {
                            mal.AUTO_RELEASE = chkAutoRelese.Checked;
                            mal.CUSTOMIZE_COMPANY = "TALMEVEL";
                        }
                        if (ddlByPayPeriod.SelectedItem != null)
                            mal.sPayPeriod = ddlByPayPeriod.SelectedItem.Text.Trim();
                        else
                            mal.sPayPeriod = "";

                        mal.sNPVP = ddlIncludeNPVP.SelectedItem.Text;

                        // Cut-off day is parsed with Convert.ToInt32. A blank or non-numeric value
                        // throws, and the catch logs it and ends the run.
                        mal.nCutOff = Convert.ToInt32(ddlServiceMonthCut.SelectedValue.ToString());
                        mal.nCustom = ddlBonusCustomised.SelectedIndex;
                        mal.BonusTrxTable = BonusTRX;
                        mal.BonusTable = BonusTable;
                        try
                        {
                            // The effective date comes from session. If it is missing or cannot be
                            // converted, the catch falls back to 01/01/1900.
                            if (Session["BONUS_PAYEFFECTIVE_DATE"] != null)
                                mal.BonusEffectiveDate = Convert.ToDateTime(Session["BONUS_PAYEFFECTIVE_DATE"].ToString());
                            else
                                mal.BonusEffectiveDate = DateTime.Parse("01/01/1900");
                        }
                        catch
                        {
                            mal.BonusEffectiveDate = DateTime.Parse("01/01/1900");
                        }

                        // The grouping code picks the employee field the engine maps bonuses by.
                        // CAT, OVL, JOB and CLS map to their fields, an unknown code leaves
                        // cMapField unchanged, and no code at all means CATEGORY_CODE.
                        if (Session["GROUP_CATEGORY_CODE"] != null)
                        {
                            if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "CAT")
                                mal.cMapField = "CATEGORY_CODE";
                            else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "OVL")
                                mal.cMapField = "GRADE";
                            else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "JOB")
                                mal.cMapField = "JOB_GRADE_CODE";
                            else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "CLS")
                                mal.cMapField = "CLASSIFICATION_CODE";
                        }
                        else
                            mal.cMapField = "CATEGORY_CODE";

                        mal.cOrderField = ddlBonusReportOrder.SelectedIndex;

                        // Bonus period codes map to engine cycles: "3" (or empty) to B, "1" to M,
                        // "4" to S, and "5" through "9" to "1" through "5". For example "6" gives
                        // cycle "2". Anything else, including the "0" stored for no selection,
                        // gives E.
                        string sBonusPeriod = (string)BonusTable.Rows[0]["BONUS_PERIOD"];
                        if (sBonusPeriod == "3" || sBonusPeriod == String.Empty)
                            mal.CYCLE = "B";
                        else if (sBonusPeriod == "1")
                            mal.CYCLE = "M";
                        else if (sBonusPeriod == "4")
                            mal.CYCLE = "S";
                        else if (sBonusPeriod == "5")
                            mal.CYCLE = "1";
                        else if (sBonusPeriod == "6")
                            mal.CYCLE = "2";
                        else if (sBonusPeriod == "7")
                            mal.CYCLE = "3";
                        else if (sBonusPeriod == "8")
                            mal.CYCLE = "4";
                        else if (sBonusPeriod == "9")
                            mal.CYCLE = "5";
                        else
                            mal.CYCLE = "E";

                        //INSERT PROCESS TO AUDIT
                        _AUDIT oAudit = new _AUDIT(mal.CONNECTIONS, mal.TRANSACTIONS);
                        // One audit row for the whole run is written on the engine's connection
                        // and transaction. Its OP_DESC names the mid or end cycle, or otherwise a
                        // bonus run.
                        oAudit.AddNew();
                        oAudit.TABLENAME = "P_HTRX";
                        oAudit.FIELDNAME = "PROCESS BONUS RUN (" + mal.CYCLE + ")";
                        oAudit.OLD_VALUE = oAudit.OLD_VALUE;
                        oAudit.NEW_VALUE = oAudit.NEW_VALUE;
                        oAudit.USERID = _USERID;
                        oAudit.TRANSTAMP = System.DateTime.Now;
                        oAudit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                        oAudit.OP = "PROCESS";
                        if (mal.CYCLE.Trim() == "M")
                            oAudit.OP_DESC = "PROCESS MID";
                        else if (mal.CYCLE.Trim() == "E")
                            oAudit.OP_DESC = "PROCESS END";
                        else
                            oAudit.OP_DESC = "PROCESS BONUS RUN";

                        oAudit.OTHER_DESC = "PROCESS BONUS RUN";
                        oAudit.PERIOD = mal.PERIOD;
                        oAudit.CYCLE = mal.CYCLE;
                        oAudit.Save();
                        oAudit = null;

                        
                        // Both tables are written back to session, so the next run on this page
                        // starts from these parameters.
                        Session["dtBonusTRX"] = BonusTRX;
                        Session["dtBonusTable"] = BonusTable;
                        // Settings for a real bonus run rather than a trial: base pay is reloaded,
                        // nothing is recalculated, and the type is "BONUS".
                        mal.ReloadBasic = true;
                        mal.ReCalc = false;
                        mal.TRIAL_RUN = false;
                        mal.BATCH_GROUP = BATCH_GROUP;
                        mal.cType = "BONUS";
                        // Country comes from the session token, and "SINGAPORE" is used when the
                        // token or its country is missing or empty.
                        if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                            mal.Country = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                        else
                            mal.Country = "SINGAPORE";

                        //Customised for TALMEVEL only
                        if (EPayrollSession.Customize_Company == "TALMEVEL")
                        {
                            mal.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                            // When the AWS indicator is set, employees listed in dtAWS are removed
                            // from dtEmployee before processing. Only the first row matching each
                            // EMP_NO is removed, and AcceptChanges commits the removals so the
                            // loop below sees the shorter table.
                            if (chkAwsIndicator.Checked == true)
                            {
                                List<DataRow> dr_Rows = new List<DataRow>();
                                foreach (DataRow drAws in dtAWS.Rows)
                                {
                                    DataRow[] dr_process_employee = dtEmployee.Select("EMP_NO='" + drAws["EMP_NO"].ToString().Trim() + "'");
                                    if (dr_process_employee.Length > 0)
                                    {
                                        dr_Rows.Add(dr_process_employee[0]);
                                    }
                                }

                                foreach (DataRow drRemove in dr_Rows)
                                    dtEmployee.Rows.Remove(drRemove);

                                dtEmployee.AcceptChanges();
                            }

                        }

                        // The loop counter is 1-based and rows are read at i - 1. Progress is i
                        // times Maximum divided by Count in integer arithmetic, so with Maximum
                        // 100 and three employees it reports 33, 66 and 100. An empty table skips
                        // the loop, so no division by zero occurs.
                        int i = 1;
                        for (i = 1; i <= dtEmployee.Rows.Count; i++)
                        {
                            int iCurrentProgress = Convert.ToInt32((i * pbProcessStatus.Maximum) / dtEmployee.Rows.Count);

                            //Check whether the employee is locked for editing or not
                            bIsLocked = false;
                            // A company-level lock is consulted only when the token's company code
                            // is "ALL". The per-employee lock for this cycle and period is checked
                            // only if that did not already lock the employee.
                            if (!string.IsNullOrEmpty(sCompanyCode) && sCompanyCode.Trim().ToUpper() == "ALL")
                            {
                                if (Run_Obj.GetLockPeriodValue(sCompanyCode, sCountry, PERIOD, dtEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                                    bIsLocked = true;
                            }
                            if (!bIsLocked)
                            {
                                if (Run_Obj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, dtEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                                    bIsLocked = true;
                            }

                            // A locked employee gets only a status row and is never passed to the
                            // engine.
                            if (bIsLocked)
                            {
                                dr = dtEmpStatus.NewRow();
                                dr["STATUS"] = dtEmployee.Rows[i - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED) ";
                                dtEmpStatus.Rows.Add(dr);
                            }
                            else
                            {
                                //Processing Employee
                                e.UpdateProgress(iCurrentProgress, "Processing..");                                

                                // ProcessBonus loads the employee's results into the engine's
                                // properties, which the code below reads. When bSkipProcess is
                                // set, no detail row is produced.
                                mal.ProcessBonus(dtEmployee.Rows[i - 1]);

                                #region [Display result]

                                if (mal.bSkipProcess == false)
                                {
                                    //Store into datatable and display result
                                    dr = dtTrialDetail.NewRow();
                                    dr["EMP_NO"] = mal.EMPCODE.Trim();
                                    dr["EMP_NAME"] = mal.EMP_NAME.Trim();
                                    dr["PAY_TYPE"] = mal.Pay_Type;
                                    // Each numeric result is tested by its string form and written
                                    // as 0 when that test fails. BASIC is written from NBONUS once
                                    // BaseSalary passes the test.
                                    if (l.isNumeric(mal.BaseSalary.ToString(), System.Globalization.NumberStyles.Float) == true)
                                        dr["BASIC"] = mal.NBONUS;
                                    else
                                        dr["BASIC"] = 0;

                                    if (l.isNumeric(mal.Bonus_Factor.ToString(), System.Globalization.NumberStyles.Float) == true)
                                        dr["FACTOR"] = mal.Bonus_Factor;
                                    else
                                        dr["FACTOR"] = "0";

                                    dr["HIRE_DATE"] = l.ResetDateTimeString(mal.Hired_Date);

                                    // A termination date in year 1900 or year 1 (DateTime's
                                    // default) is shown blank.
                                    if (mal.Termination_Date.Year != 1900 && mal.Termination_Date.Year != 1)
                                        dr["TERMINATION_DATE"] = l.ResetDateTimeString(mal.Termination_Date);
                                    else
                                        dr["TERMINATION_DATE"] = "";

                                    dr["SERVICEMTHDAY"] = mal.MTH_DAY.ToString();
                                    if (l.isNumeric(mal.BONUS_HRSWRKPERDAY.ToString(), System.Globalization.NumberStyles.Float) == true)
                                        dr["WORKINGHRDAY"] = l.FormatString(mal.BONUS_HRSWRKPERDAY, "0.00");
                                    else
                                        dr["WORKINGHRDAY"] = "0.00";
                                    if (l.isNumeric(mal.nBonusWage.ToString(), System.Globalization.NumberStyles.Float) == true)
                                        dr["BONUSAMT"] = mal.nBonusWage;
                                    else
                                        dr["BONUSAMT"] = 0;

                                    if (l.isNumeric(mal.VarBonus1.ToString(), System.Globalization.NumberStyles.Float) == true)
                                        dr["VARBONUS1"] = mal.VarBonus1;
                                    else
                                        dr["VARBONUS1"] = 0;

                                    if (l.isNumeric(mal.VarBonus2.ToString(), System.Globalization.NumberStyles.Float) == true)
                                        dr["VARBONUS2"] = mal.VarBonus2;
                                    else
                                        dr["VARBONUS2"] = 0;

                                    if (l.isNumeric(mal.EmployerCPF.ToString(), System.Globalization.NumberStyles.Float) == true)
                                        dr["EMPLOYERCPF"] = mal.EmployerCPF;
                                    else
                                        dr["EMPLOYERCPF"] = 0;

                                    // The company code is replaced by the company name when a
                                    // company record exists, and kept as-is otherwise.
                                    _COMPANIES compObj = new _COMPANIES(mal.CONNECTIONS, mal.TRANSACTIONS);
                                    if (compObj.LoadByKey(mal.Company.Trim()))
                                        dr["COMPANY"] = compObj.CompanyName.Trim();
                                    else
                                        dr["COMPANY"] = mal.Company.Trim();
                                    compObj = null;

                                    // One code-table object serves four lookups by type (DEP, CST,
                                    // OVL, SEC). Each found entry is shown as "(CODE) DESC", and
                                    // the object is cleared between lookups whenever it holds
                                    // rows.
                                    _CODETABLE _obj = new _CODETABLE(mal.CONNECTIONS, mal.TRANSACTIONS);
                                    //Get the department description
                                    if (_obj.LoadByKey(mal.DepartmentCode.Trim(), "DEP"))
                                        dr["DEPARTMENT"] = "(" + ((!string.IsNullOrEmpty(_obj.CODE)) ? _obj.CODE.Trim() : "") + ") " + _obj.DESC;
                                    else
                                        dr["DEPARTMENT"] = mal.DepartmentCode.Trim();
                                    if (_obj.RowCount > 0)
                                        _obj.ClearDataSet();

                                    //Get the Cost Center Description
                                    if (_obj.LoadByKey(mal.CostCenterCode.Trim(), "CST"))
                                        dr["COSTCENTRE"] = "(" + ((!string.IsNullOrEmpty(_obj.CODE)) ? _obj.CODE.Trim() : "") + ") " + _obj.DESC;
                                    else
                                        dr["COSTCENTRE"] = mal.CostCenterCode.Trim();
                                    if (_obj.RowCount > 0)
                                        _obj.ClearDataSet();

                                    if (_obj.LoadByKey(mal.Grade_Code.Trim(), "OVL"))
                                        dr["APPGRADE"] = "(" + ((!string.IsNullOrEmpty(_obj.CODE)) ? _obj.CODE.Trim() : "") + ") " + _obj.DESC;
                                    else
                                        dr["APPGRADE"] = mal.Grade_Code.Trim();
                                    if (_obj.RowCount > 0)
                                        _obj.ClearDataSet();

                                    //Get the security section Description
                                    if (_obj.LoadByKey(mal.Section_Code.Trim(), "SEC"))
                                        dr["SECTION"] = "(" + ((!string.IsNullOrEmpty(_obj.CODE)) ? _obj.CODE.Trim() : "") + ") " + _obj.DESC;
                                    else
                                        dr["SECTION"] = mal.Section_Code.Trim();

                                    dtTrialDetail.Rows.Add(dr);
                                }

                                #endregion

                                // Every employee that reaches the engine gets a status row with
                                // the engine's status text, even when no detail row was made.
                                dr = dtEmpStatus.NewRow();
                                dr["STATUS"] = mal.sEmpStatus;
                                dtEmpStatus.Rows.Add(dr);

                                //Save the total number of records
                                iTempCount = mal.ProcessedEmployees;

                                // When SCRIPT_RUN is set, the same employee is processed a second
                                // time. The processed count saved just before is restored
                                // afterwards, so this second pass does not change
                                // ProcessedEmployees.
                                if (mal.SCRIPT_RUN == true)
                                    mal.ProcessBonus(dtEmployee.Rows[i - 1]);

                                //Re-save the total number of records
                                mal.ProcessedEmployees = iTempCount;
                            }
                        }

                        //Updating..
                        e.UpdateProgress(pbProcessStatus.Maximum,
                            "Processing Finished!");

                        // The run date comes from the engine, and the factor is written again from
                        // the text box now that processing has finished.
                        if (dtTrialHeader != null && dtTrialHeader.Rows.Count > 0)
                        {
                            //Return bonus run date based on selection
                            dtTrialHeader.Rows[0]["BONUSRUNDATE"] = mal.BonusRunDate;
                                                    
                            dtTrialHeader.Rows[0]["BONUSFACTOR"] = txtBonusFactor.Text;
                        }

                        // Results the page reads on its next request: status rows, processed
                        // count, a PROCESSED flag and both trial tables.
                        HttpContext.Current.Session["EMPSTATS"] = dtEmpStatus;
                        HttpContext.Current.Session["EMPSTATSCOUNT"] = mal.ProcessedEmployees;
                        HttpContext.Current.Session["PROCESSED"] = true;
                        HttpContext.Current.Session["TRIALHEADER"] = dtTrialHeader;
                        HttpContext.Current.Session["TRIALDETAIL"] = dtTrialDetail;
                        // The engine's connection is closed before the message-log checks. The
                        // finally block closes it again.
                        mal.CONNECTIONS.Close();

                        // Bank checks always run after processing. CPF reference checks run unless
                        // Skip_CpfRef_Validation is "1", and use sSQLFilterPastYear.
                        Run_Obj.GetMessageLogBankCheck(PERIOD, mal.CYCLE, "PROCESS", "PROCESSBONUS_BONUSPARAM.ASPX");
                        if (EPayrollSession.Skip_CpfRef_Validation != "1")
                        {
                            Run_Obj.GetMessageLogCPFREFCheck(PERIOD, mal.CYCLE, "MALAYSIA", "PROCESSBONUS_BONUSPARAM.ASPX", sSQLFilterPastYear, null);
                        }

                        Run_Obj.CloseDB();
                        #region 
                        // Each run setting is written as its own audit entry, with a check box
                        // state and its day count joined by a comma.
                        AccessToken oToken = GetAccessToken();
                        AuditAll(oToken, "Bonus Code", txtBonusCode.Text.Trim());
                        AuditAll(oToken, "Bonus Method", ddlBonusMethod.SelectedItem.Text);
                        AuditAll(oToken, "Cut Off Bonus (Mth/Period)", txtStartMonth.Text + "," + txtStartYear.Text);
                        AuditAll(oToken, "Bonus Factor", txtBonusFactor.Text);
                        AuditAll(oToken, "Bonus Payment by", ddlBonusPaymentBy.SelectedItem.Text);
                        AuditAll(oToken, "Bonus Amount", txtBonusAmount.Text);
                        AuditAll(oToken, "Include NPVP/Svc Pt Paid", ddlIncludeNPVP.SelectedItem.Text);
                        AuditAll(oToken, "Pay Cycle", ddlPeriodBonusPay.SelectedItem.Text);
                        AuditAll(oToken, "Bonus Calculation By", ddlBonusCalculation.SelectedItem.Text);
                        AuditAll(oToken, "Service Month Cut Off Day", ddlServiceMonthCut.SelectedItem.Text);
                        AuditAll(oToken, "Exclude NPL", (chkExcludeNPL.Checked ? "T" : "F") + "," + txtExcludeNPLDays.Text);
                        AuditAll(oToken, "Exclude Sick Leave", (chkExcludeSick.Checked ? "T" : "F") + "," + txtExludeSickLeave.Text);
                        AuditAll(oToken, "Exclude Annual Leave", (chkExcludeAnnual.Checked ? "T" : "F") + "," + txtExlucdeAnnual.Text);
                        AuditAll(oToken, "Exclude Absent Leave", (chkExcludeAbsent.Checked ? "T" : "F") + "," + txtExcludeAbsent.Text);
                        AuditAll(oToken, "Exclude Hospitalization Leave", (chkExcludeHospital.Checked ? "F" : "T") + "," + txtExcludeHospital.Text);
                        AuditAll(oToken, "Exclude unconfirmed staff", chkBonusCondition.Checked ? "T" : "F");
                        AuditAll(oToken, "Exclude Employee Hired After", (chkExcludeHiredAfter.Checked ? "T" : "F") + "," + txtExcludeHiredAfter.Text);
                        AuditAll(oToken, "Exclude Employee Resigned After", (chkExcludeResigned.Checked ? "T" : "F") + "," + txtExcludeResigned.Text);
                        AuditAll(oToken, "Exclude Zero Bonus Amount", chkExcludeZeroPayBonus.Checked ? "T" : "F");
                        AuditAll(oToken, "Rounding Formula", ddlRoundingFormula.SelectedItem.Text);
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // The adapter is opened again, or rebuilt if it was cleared, so the
                        // failure can be logged under this page name with PERIOD and the engine's
                        // current cycle. The message is not shown to the user here.
                        string OTS_MessageException = ex.Message.ToString();
                        if (Run_Obj == null)
                            Run_Obj = new PayrollRunAdapter();
                        Run_Obj.OpenDB();
                        MESSAGELOG oLog = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                        oLog.LogThis(ex.Message, 0, "PROCESSBONUS_BONUSPARAM.ASPX", PERIOD, mal.CYCLE, "", "PROCESS");
                        Run_Obj.CloseDB();
                        oLog = null;
                    }
                    finally
                    {
                        // Runs on success and on failure alike: it closes the engine's connection,
                        // drops the engine and adapter references and forces a garbage collection.
                        mal.CONNECTIONS.Close();
                        mal = null;
                        Run_Obj = null;
                        GC.Collect();
                    }

                    // Store the current parameters
                    StorePagePresets();
                }
            }
        }
        #endregion
    }
}
