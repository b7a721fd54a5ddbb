/*
 * Runs a trial bonus calculation for the Malaysian payroll engine and stores the results in
 * session state for the page to display. Form inputs are checked first, then the bonus code, then
 * whether a trial run already exists, then the employee data. Any validation problem ends the run
 * early, and a session flag or error report is left behind for the page. Otherwise the form
 * settings are copied into the shared BonusTable row and the MAL_MAIN engine. The engine is then
 * run once per unlocked employee, building a status list and a trial header and detail table that
 * go into session.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
public partial class processbonus_bonusparam : EPayrollBasePage
{
    /// <summary>
    /// Called with the progress task's event arguments so the engine loop can report percentage
    /// progress back to the page. Early exits return without calling StorePagePresets, which only
    /// runs once the main try block has finished.
    /// </summary>
    private void ExecuteEngineTrialMalaysia(EO.Web.ProgressTaskEventArgs e)
    {
        // A separate union table needs a union code. When it is blank, only the prompt is shown
        // and nothing else in the method runs.
        if (chkSeparateUnion.Checked && txtUnionCode.Text.Trim() == string.Empty)
        {
            Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Union code cannot be blank.");
        }
        else
        {
            // Helper used later for the numeric checks and the date and number formatting of
            // detail rows.
            Lorrerex.PayrollCore.Lib.Library _oLib = new Lorrerex.PayrollCore.Lib.Library();

            // Reset for each employee in the loop; true means the employee is locked and gets a
            // "Skipped (LOCKED)" status line instead of being processed.
            bool blnSkipProcess = false;
            // Filled by reference from IsValidAllowanceCode; zero means the bonus code was not
            // found for the period.
            int cnt = 0;
            // Read here and handed to the engine as CPF_20_PERCENT once it is created.
            bool bCPF_20Percent = (chkBonusCPFMax.Checked);
            // The posted form key is built by swapping '_' for '$' in ClientID, so the text boxes
            // take the raw values sent in the request rather than their current control state.
            txtBonusCode.Text = Request.Form[txtBonusCode.ClientID.Replace('_', '$')];
            txtUnionCode.Text = Request.Form[txtUnionCode.ClientID.Replace('_', '$')];
            // Company code and country come from the session token and are used only for the
            // per-employee lock checks in the main loop.
            string dbCompCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
            string dbCountry = ((EPayrollToken)Session["EPayrollToken"]).Country;

            // The adapter's connection, opened here, is used for the log-ID lookup, the bonus code
            // check, the trial-run check, validation and the lock checks.
            Run_Obj = new Adapters.PayrollRunAdapter();
            // Collects one status line per employee. It is put into session as EMPSTATS at the end
            // of a successful run.
            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", System.Type.GetType("System.String"));
            Run_Obj.OpenDB();
            // The last PROCESS message log ID for this period and cycle is kept in session under
            // MESSAGELOGIDBONU.
            iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDBONU"] = iMessageLogID;
            // An empty bonus code skips this check entirely, and the run continues with no code.
            if (txtBonusCode.Text != string.Empty)
            {
                Run_Obj.IsValidAllowanceCode(txtBonusCode.Text, PERIOD, ref cnt);
                if (cnt == 0)
                {
                    // The page reads this session flag to show the validation prompt. The
                    // connection is closed before returning.
                    Session["_HAS_RECORD_"] = "T"; // open msg prompt for validation msg
                    Run_Obj.CloseDB();
                    return;
                }
            }
            
            // Turns the pay-period dropdown value into the run-type code passed to the trial-run
            // check. For example, "5" gives "1", "9" gives "5", "3" or an empty value gives "B",
            // and any value not listed gives "E". The same mapping is repeated later for the
            // engine's CYCLE.
            string sRunType = string.Empty;
            if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "3" || string.IsNullOrEmpty(ddlPeriodBonusPay.SelectedValue))
                sRunType = "B";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "1")
                sRunType = "M";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "4")
                sRunType = "S";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "5")
                sRunType = "1";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "6")
                sRunType = "2";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "7")
                sRunType = "3";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "8")
                sRunType = "4";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "9")
                sRunType = "5";
            else sRunType = "E";
            // A session setting of "1" turns off the duplicate trial-run check.
            if (EPayrollSession.SkipTrialRunValidation != "1")
            {
                // A positive count means a trial run already exists for this period and run type.
                // The page is then flagged through HAS_ACT_RUN and the method stops.
                if (Run_Obj.IsAlreadyHasTrialRun(false, PERIOD, sRunType) > 0)
                {
                    Session["HAS_ACT_RUN"] = "T"; //open msg prompt for validation msg
                    return;
                }
            }

            // Validation
            System.Text.StringBuilder sbErrValidationResult = new System.Text.StringBuilder();
            // Validation results come back as named tables in one DataSet. Each table lists EMP_NO
            // values that failed one check.
            DataTable dt_ValidationResult = new DataTable();
            DataSet ds_ValidationResult = new DataSet();
            // Set by any failing check. When true, the run stops before any table setup or engine
            // work is done.
            bool hasValidationResult = false;
            sbErrValidationResult.Append("Payroll Engine Data Validation Check/ Error log.\r\n");
            sbErrValidationResult.Append("===============================\r\n\r\n");

            // A false return means validation itself could not run, which is different from
            // finding invalid employees. The adapter's error message is thrown after closing the
            // connection, and nothing here catches it.
            if (!Run_Obj.ValidateEmployeeBeforeProcess (dtEmployee, ref ds_ValidationResult, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE ))
            {
                Run_Obj.CloseDB();
                throw new Exception(Run_Obj.ErrMsg);
            }

            // Each section is added to the text report only when its table has rows. Entries are
            // numbered from 1, for example "@1 : Employee Code [X] : Calendar is not defined.!".
            if (ds_ValidationResult.Tables.Count > 0)
            {
                // Employees with no working calendar defined.
                dt_ValidationResult = ds_ValidationResult.Tables["dt_calendar"];

                if (dt_ValidationResult.Rows.Count > 0)
                {
                    sbErrValidationResult.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");

                    for(int i=0;i<dt_ValidationResult.Rows.Count;i++)
                    {
                        sbErrValidationResult.Append ("@" + (i + 1).ToString ()  + " : Employee Code [" + dt_ValidationResult.Rows[i]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.!\r\n");
                        hasValidationResult = true;
                    }
                }

                // The variable is pointed at the next result table. The empty DataTable made just
                // before is replaced at once.
                dt_ValidationResult = new DataTable();
                // Employees whose fund (Cpf/Levy) setting is blank.
                dt_ValidationResult = ds_ValidationResult.Tables["dt_fund"];

                if (dt_ValidationResult.Rows.Count > 0)
                {
                    sbErrValidationResult.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");

                    for (int i = 0; i < dt_ValidationResult.Rows.Count; i++)
                    {
                        sbErrValidationResult.Append("@" + (i + 1).ToString() + " : Employee Code [" + dt_ValidationResult.Rows[i]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                        hasValidationResult = true;
                    }
                }

                dt_ValidationResult = new DataTable();
                // Employees whose bank allocation percentages do not add up to 100.
                dt_ValidationResult = ds_ValidationResult.Tables["dt_bank"];

                if (dt_ValidationResult.Rows.Count > 0)
                {
                    sbErrValidationResult.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");

                    for (int i = 0; i < dt_ValidationResult.Rows.Count; i++)
                    {
                        sbErrValidationResult.Append("@" + (i + 1).ToString() + " : Employee Code [" + dt_ValidationResult.Rows[i]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                        hasValidationResult = true;
                    }
                }

                // Currency and exchange-rate checks apply only when the session's multi-currency
                // mode is "MULTI".
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dt_ValidationResult = new DataTable();
                    // Employees whose currency code could not be found.
                    dt_ValidationResult = ds_ValidationResult.Tables["dt_Currency"];

                    if (dt_ValidationResult.Rows.Count > 0)
                    {
                        sbErrValidationResult.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");

                        for (int i = 0; i < dt_ValidationResult.Rows.Count; i++)
                        {
                            sbErrValidationResult.Append("@" + (i + 1).ToString() + " : Employee Code [" + dt_ValidationResult.Rows[i]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                            hasValidationResult = true;
                        }
                    }
                    
                    dt_ValidationResult = new DataTable();
                    // This check works the other way from the ones above. A missing or empty
                    // exchange-rate table is the error, because it means no rate is set for the
                    // period.
                    dt_ValidationResult = ds_ValidationResult.Tables["dt_ExRate"];

                    // No per-employee lines are written here, only the section heading.
                    if (dt_ValidationResult == null || dt_ValidationResult.Rows.Count == 0)
                    {
                        sbErrValidationResult.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                        hasValidationResult = true;
                    }
                }
            }

            // The report text goes into session for the page to show. On a clean pass the key is
            // set to null so an earlier report is not shown again.
            if (hasValidationResult)
            {
                Session["error_found_bonus_process"] = sbErrValidationResult.ToString();
                return;
            }
            else
                Session["error_found_bonus_process"] = null;

            // Single-row header describing the run's settings. All its columns are strings, and
            // the page reads it from session as TRIALHEADER.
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

            // One row per processed employee. Money columns are Decimal, and the other values are
            // kept as display strings.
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
          
          //Dataset row
            dr = dtTrialHeader.NewRow();
            // Left blank here and filled with the engine's BonusRunDate once the loop is done.
            dr["BONUSRUNDATE"] = "";

            // The header keeps the dropdowns' display text, while BonusTable later keeps some of
            // their values instead.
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
               

            // Cut-off day uses the dropdown's value, which is later also converted to an int for
            // the engine.
            if (ddlServiceMonthCut.SelectedValue != null)
                dr["CUTOFFDAY"] = ddlServiceMonthCut.SelectedValue.ToString();
            else
                dr["CUTOFFDAY"] = "";

            // Without a query code on the session token, the header records "ALL".
            if (!string.IsNullOrEmpty(((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryCode))
                dr["QUERY"] = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryCode;
            else
                dr["QUERY"] = "ALL";

            // User ID is taken from the first source that has one: the payroll token's SUserId,
            // then the login token's EmpNo, then an empty string. _USERID keeps the same value for
            // the engine and the audit row.
            if (((EPayrollToken)Session["EPayrollToken"]) != null && !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).SUserId))
            {
                dr["USERID"] = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                _USERID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            }
            else if (((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]) != null && !string.IsNullOrEmpty(((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo))
            {
                dr["USERID"] = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
                _USERID = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
            }
            else
            {
                dr["USERID"] = "";
                _USERID = "";
            }

            // Column captions for the report. When no code is available, fixed labels are used.
            dr["MAIN_CODE"] =  !string.IsNullOrEmpty(txtBonusCode.Text) ? txtBonusCode.Text.Trim() : "Bonus Amt";
            dr["VARBONUS_CODE1"] = Session["BONUS_CODE1"] != null && !string.IsNullOrEmpty(Session["BONUS_CODE1"].ToString()) ? Session["BONUS_CODE1"].ToString() : "Variable Bonus1";
            dr["VARBONUS_CODE2"] = Session["BONUS_CODE2"] != null && !string.IsNullOrEmpty(Session["BONUS_CODE2"].ToString()) ? Session["BONUS_CODE2"].ToString() : "Variable Bonus2";
            dtTrialHeader.Rows.Add(dr);
            // --- Bonus Run Properties' Vars

            if (Session["dtBonusTable"] != null)
                BonusTable = (DataTable)Session["dtBonusTable"];
            else
            {

                // Builds a fresh BonusTable when none was saved in session by an earlier request.
                // Row 0 is the only row the code below reads or writes.
                InitializeBonusTable();
            }
            // Bonus transactions are optional. A null table is passed to the engine as it is.
            if (Session["dtBonusTRX"] != null)
                BonusTRX = (DataTable)Session["dtBonusTRX"];
            else
                BonusTRX = null;

            // When the exclusion box is unticked, the date is set to 01/01/1900. The try block
            // below sets HIRED_BEFORE and TERMINATE_AFTER again from the text boxes.
            if (!chkExcludeHiredAfter.Checked)
                BonusTable.Rows[0]["HIRED_BEFORE"] = "01/01/1900";
            if (!chkExcludeResigned.Checked)
                BonusTable.Rows[0]["TERMINATE_AFTER"] = "01/01/1900";

            // A separate connection is opened just for the cycle record and closed right after,
            // before the engine opens its own.
            NewConnection();
            // Only pay-period value "3" creates or updates the "B" cycle record for this period.
            // LoadByKey failing means no record exists yet, so AddNew starts one.
            if (ddlPeriodBonusPay.SelectedValue == "3")
            {
                Lorrerex.PayrollCore.DataAccess._CYCLE _oCycleNew = new Lorrerex.PayrollCore.DataAccess._CYCLE(this.CONNECTIONS, this.TRANSACTIONS);
                if (!_oCycleNew.LoadByKey(PERIOD, "B"))
                {
                    _oCycleNew.AddNew();
                }
                else
                {
                    _oCycleNew.ID = _oCycleNew.ID;
                }

                _oCycleNew.PERIOD = PERIOD;
                _oCycleNew.CYCLE = "B";
                if (ddlCPFRate.SelectedValue == "1")
                    _oCycleNew.FLAG = "C";
                else
                    _oCycleNew.FLAG = "C";

                // DEDUCT_FUND is "T" only when the dropdown value is exactly "Yes"; any other
                // value gives "F".
                if (ddlContributeFunds.SelectedValue == "Yes")
                    _oCycleNew.DEDUCT_FUND = "T";
                else
                    _oCycleNew.DEDUCT_FUND = "F";
                _oCycleNew.Save();
            }
            EndConnection();

            // The engine takes period, cycle and database details here, and owns the CONNECTIONS
            // that the audit, company and code-table objects reuse below.
            Lorrerex.PayrollCore.Core.MAL_MAIN oMain = new Lorrerex.PayrollCore.Core.MAL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            // Exceptions raised inside are written to the message log and not rethrown, so the
            // page keeps running. The finally block always closes the engine's connection.
            try
            {
                oMain.IsTimesSolution = (eSolution.ePayroll.EPayrollSession.IsTimesSolution ? "1" : "0");
                oMain.CPF_20_PERCENT = bCPF_20Percent;
                // Each form value is copied into BonusTable row 0 as trimmed text. A blank or
                // missing input is stored as the string "0".
                BonusTable.Rows[0]["CODE"] = txtBonusCode.Text.Trim();

                if ((ddlBonusMethod.SelectedItem != null) && (ddlBonusMethod.SelectedItem.Text.Trim() != ""))
                    BonusTable.Rows[0]["CLDR_PRD_MTH"] = ddlBonusMethod.SelectedItem.Text.Trim();
                else
                    BonusTable.Rows[0]["CLDR_PRD_MTH"] = "0";

                if ((txtStartMonth != null) && (txtStartMonth.Text.Trim() != ""))
                    BonusTable.Rows[0]["MONTH"] = txtStartMonth.Text.Trim();
                else
                    BonusTable.Rows[0]["MONTH"] = "0";

                if ((txtStartYear != null) && (txtStartYear.Text.Trim() != ""))
                    BonusTable.Rows[0]["YEAR"] = txtStartYear.Text.Trim();
                else
                    BonusTable.Rows[0]["YEAR"] = "0";

                if ((txtEndMonth != null) && (txtEndMonth.Text.Trim() != ""))
                    BonusTable.Rows[0]["MONTH2"] = txtEndMonth.Text.Trim();
                else
                    BonusTable.Rows[0]["MONTH2"] = "0";

                if ((txtEndYear != null) && (txtEndYear.Text.Trim() != ""))
                    BonusTable.Rows[0]["YEAR2"] = txtEndYear.Text.Trim();
                else
                    BonusTable.Rows[0]["YEAR2"] = "0";

                if ((txtBonusFactor != null) && (txtBonusFactor.Text.Trim() != ""))
                    BonusTable.Rows[0]["FACTOR"] = txtBonusFactor.Text.Trim();
                else
                    BonusTable.Rows[0]["FACTOR"] = "0";


                if ((ddlBonusPaymentBy.SelectedValue != null) && (ddlBonusPaymentBy.SelectedValue.ToString().Trim() != ""))
                    BonusTable.Rows[0]["BONUS_PAYMENT"] = ddlBonusPaymentBy.SelectedValue.ToString().Trim();
                else
                    BonusTable.Rows[0]["BONUS_PAYMENT"] = "0";

                if ((txtBonusAmount != null) && (txtBonusAmount.Text.Trim() != ""))
                    BonusTable.Rows[0]["BONUS_AMT"] = txtBonusAmount.Text.Trim();
                else
                    BonusTable.Rows[0]["BONUS_AMT"] = "0";

                if ((ddlIncludeNPVP.SelectedItem != null) && (ddlIncludeNPVP.SelectedItem.Text.Trim() != null))
                    BonusTable.Rows[0]["NPUP"] = ddlIncludeNPVP.SelectedItem.Text.Trim();
                else
                    BonusTable.Rows[0]["NPUP"] = "0";

                if ((ddlPeriodBonusPay.SelectedValue != null) && (ddlPeriodBonusPay.SelectedValue.ToString().Trim() != ""))
                    BonusTable.Rows[0]["BONUS_PERIOD"] = ddlPeriodBonusPay.SelectedValue.ToString().Trim();
                else
                    BonusTable.Rows[0]["BONUS_PERIOD"] = "0";

                if ((ddlBonusCalculation.SelectedItem != null) && (ddlBonusCalculation.SelectedItem.Text.Trim() != ""))
                    BonusTable.Rows[0]["BONUS_CALC_MTH"] = ddlBonusCalculation.SelectedItem.Text.Trim();
                else
                    BonusTable.Rows[0]["BONUS_CALC_MTH"] = "0";

                // Stored as the text of the bool, "True" or "False".
                BonusTable.Rows[0]["UNION_TABLE"] = chkSeparateUnion.Checked.ToString().Trim();
                BonusTable.Rows[0]["UNIONCODE"] = txtUnionCode.Text.Trim();

                if ((ddlRoundingFormula.SelectedValue != null) && (ddlRoundingFormula.SelectedValue.ToString().Trim() != ""))
                    BonusTable.Rows[0]["ROUNDING"] = ddlRoundingFormula.SelectedValue.ToString().Trim();
                else
                    BonusTable.Rows[0]["ROUNDING"] = "0";

                // A typed date goes in as text. Otherwise a parsed DateTime of 01/01/1900 is
                // stored, so the column gets either type.
                if ((txtExcludeHiredAfter != null) && (txtExcludeHiredAfter.Text.Trim() != ""))
                    BonusTable.Rows[0]["HIRED_BEFORE"] = txtExcludeHiredAfter.Text.Trim();
                else
                    BonusTable.Rows[0]["HIRED_BEFORE"] = System.DateTime.Parse("01/01/1900");

                if ((txtExcludeResigned != null) && (txtExcludeResigned.Text.Trim() != ""))
                    BonusTable.Rows[0]["TERMINATE_AFTER"] = txtExcludeResigned.Text.Trim();
                else
                    BonusTable.Rows[0]["TERMINATE_AFTER"] = System.DateTime.Parse("01/01/1900");

                // Variable bonus codes come from session. A missing key gives an empty string
                // here, whereas the header row used caption labels.
                if (Session["BONUS_CODE1"] != null)
                    BonusTable.Rows[0]["VARBONUS1"] = Session["BONUS_CODE1"].ToString();
                else
                    BonusTable.Rows[0]["VARBONUS1"] = "";

                if (Session["BONUS_CODE2"] != null)
                    BonusTable.Rows[0]["VARBONUS2"] = Session["BONUS_CODE2"].ToString();
                else
                    BonusTable.Rows[0]["VARBONUS2"] = "";

                // CPF year is the period's first four characters as a number when CPF rate "1" is
                // chosen, and one less otherwise. For example, a period starting "2024" gives 2024
                // or 2023. PERIOD must begin with digits, or Convert.ToInt32 throws into the catch
                // below.
                if (ddlCPFRate.SelectedValue == "1")
                    _CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
                else
                    _CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4)) - 1;
                if (txtBonusCode.Text != null)
                    oMain.sCode = txtBonusCode.Text.Trim();
                else
                    oMain.sCode = "";
                // The same user ID resolved for the header row is passed to the engine under both
                // properties.
                oMain.OTHER_USERID = _USERID;
                oMain.UserIDNumber = _USERID;
                oMain.sCldr_Prd_Method = ddlBonusMethod.SelectedItem.Text;
                oMain.sValue = ddlBonusPaymentBy.SelectedValue.ToString();
                oMain.BonusCalc = ddlBonusCalculation.SelectedItem.Text;

                // Each leave-type exclusion checkbox is passed to the engine separately.
                oMain.SCheckBox1 = chkExcludeNPL.Checked;
                oMain.ScheckBox2 = chkExcludeSick.Checked;
                oMain.SCheckBox3 = chkExcludeAnnual.Checked;
                oMain.SCheckBox4 = chkExcludeAbsent.Checked;
                oMain.SCheckBoxHOSP = chkExcludeHospital.Checked;

                oMain.CheckBoxConfirm = chkBonusCondition.Checked;
                // Auto-release and the customisation name are set on the engine only when the
                // session's Customize_Company is "TPLM".
                if (EPayrollSession.Customize_Company == "TPLM")
                {
                    oMain.AUTO_RELEASE = chkAutoRelese.Checked;
                    oMain.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                }
                
                if (ddlByPayPeriod.SelectedItem != null)
                    oMain.sPayPeriod = ddlByPayPeriod.SelectedItem.Text.Trim();
                else
                    oMain.sPayPeriod = "";

                oMain.sNPVP = ddlIncludeNPVP.SelectedItem.Text;
                // The cut-off dropdown value must be an integer string, or Convert.ToInt32 throws
                // into the catch below.
                oMain.nCutOff = Convert.ToInt32(ddlServiceMonthCut.SelectedValue.ToString());
                // nCustom, and cOrderField further down, take the dropdown's position rather than
                // its value, so reordering those list items changes what the engine receives.
                oMain.nCustom = ddlBonusCustomised.SelectedIndex;

                oMain.BonusTrxTable = BonusTRX;
                oMain.BonusTable = BonusTable;
                // A missing or unparseable effective date in session falls back to 01/01/1900
                // instead of failing the run.
                try
                {
                    if (Session["BONUS_PAYEFFECTIVE_DATE"] != null)
                        oMain.BonusEffectiveDate = Convert.ToDateTime(Session["BONUS_PAYEFFECTIVE_DATE"].ToString());
                    else
                        oMain.BonusEffectiveDate = System.DateTime.Parse("01/01/1900");
                }
                catch
                {
                    oMain.BonusEffectiveDate = System.DateTime.Parse("01/01/1900");
                }

                // Turns the session's grouping label into an employee column name. For example,
                // "Appraisal Code" gives GRADE. A label not listed leaves cMapField as it was, and
                // a missing session key gives CATEGORY_CODE.
                if (Session["GROUP_CATEGORY_CODE"] != null)
                {
                    if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Category Code")
                        oMain.cMapField = "CATEGORY_CODE";
                    else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Appraisal Code")
                        oMain.cMapField = "GRADE";
                    else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Job Grade Code")
                        oMain.cMapField = "JOB_GRADE_CODE";
                    else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Classification Code")
                        oMain.cMapField = "CLASSIFICATION_CODE";
                }
                else
                    oMain.cMapField = "CATEGORY_CODE";
                oMain.cOrderField = ddlBonusReportOrder.SelectedIndex;

                // The engine cycle is taken from the stored BONUS_PERIOD, using the same mapping
                // as sRunType. For example, "7" gives "3", and an empty value gives "B".
                string bonus_period = BonusTable.Rows[0]["BONUS_PERIOD"].ToString().Trim();

                if (bonus_period == "3" || bonus_period == string.Empty)
                    oMain.CYCLE = "B";
                else if (bonus_period == "1") //MID
                    oMain.CYCLE = "M";
                else if (bonus_period == "4") //SUPPLEMENTARY
                    oMain.CYCLE = "S";
                else if (bonus_period == "5") //WEEK ENDING 1
                    oMain.CYCLE = "1";
                else if (bonus_period == "6")
                    oMain.CYCLE = "2";
                else if (bonus_period == "7")
                    oMain.CYCLE = "3";
                else if (bonus_period == "8")
                    oMain.CYCLE = "4";
                else if (bonus_period == "9")
                    oMain.CYCLE = "5";
                else //END
                    oMain.CYCLE = "E";


                // Audit Trail Header for Bonus Run Process Trial Mode
                Lorrerex.PayrollCore.DataAccess._AUDIT _oAudit = new Lorrerex.PayrollCore.DataAccess._AUDIT(oMain.CONNECTIONS, oMain.TRANSACTIONS);
                // The audit row is written through the engine's connection and transaction before
                // any employee is processed, so it is recorded even if processing later fails.
                _oAudit.AddNew();
                _oAudit.TABLENAME = "P_HTRX";
                _oAudit.FIELDNAME = "PROCESS BONUS RUN TRIAL MODE";
                _oAudit.OLD_VALUE = _oAudit.OLD_VALUE;
                _oAudit.NEW_VALUE = _oAudit.NEW_VALUE;
                _oAudit.USERID = _USERID;
                _oAudit.TRANSTAMP = System.DateTime.Now;
                _oAudit.EMP_NO = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Empno;
                _oAudit.OP = "PROCESS";
                // OP_DESC names the mid or end cycle, and every other cycle is recorded as a bonus
                // process.
                if (oMain.CYCLE.Trim() == "M")
                    _oAudit.OP_DESC = "PROCESS MID";
                else if (oMain.CYCLE.Trim() == "E")
                    _oAudit.OP_DESC = "PROCESS END";
                else
                    _oAudit.OP_DESC = "PROCESS BONUS";
                _oAudit.OTHER_DESC = "PROCESS BONUS RUN TRIAL MODE";
                _oAudit.PERIOD = oMain.PERIOD;
                _oAudit.CYCLE = oMain.CYCLE; 
                _oAudit.Save();
                _oAudit = null;
                // end of Audit Trail

                Session["dtBonusTRX"] = BonusTRX;
                Session["dtBonusTable"] = BonusTable;
                // These flags tell the engine this is a bonus trial: basic pay is reloaded, no
                // recalculation is done, and trial results are kept apart from a real run.
                oMain.ReloadBasic = true;
                oMain.ReCalc = false;
                oMain.TRIAL_RUN = true;
                oMain.BATCH_GROUP = BATCH_GROUP;
                oMain.cType = "BONUSTRIAL";
                oMain.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = Lorrerex.eSolution.ePayroll.EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                // The engine's country comes from the session token, falling back to "SINGAPORE"
                // when the token has none.
                if (Session["EPayrollToken"] != null && ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Country != "" && (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Country) != null)
                    oMain.Country = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Country;
                else
                    oMain.Country = "SINGAPORE";

                // Under the TPLM customisation with the AWS indicator ticked, employees listed in
                // dtAWS are removed from the trial list. Apostrophes are doubled so an EMP_NO
                // containing one still forms a valid Select filter.
                if (EPayrollSession.Customize_Company == "TPLM")
                {
                    if (chkAwsIndicator.Checked)
                    {
                        System.Collections.Generic.List<DataRow> empDtl = new System.Collections.Generic.List<DataRow>();
                        foreach (DataRow row in dtAWS.Rows)
                        {
                            DataRow[] dRow = dtEmployeeTrial.Select("EMP_NO='" + row["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                            
                            // Only the first matching trial row per AWS entry is collected. Rows
                            // are removed after all the lookups, and AcceptChanges then commits
                            // the removals.
                            if (dRow.Length > 0)
                            {
                                empDtl.Add(dRow[0]);
                            }
                        }
                        foreach (DataRow emp in empDtl)
                            dtEmployeeTrial.Rows.Remove(emp);
                        dtEmployeeTrial.AcceptChanges();
                    }
                }
                int i;
                // The loop counter starts at 1 so the progress value reaches the maximum on the
                // last employee. Rows are read at index i - 1. An empty list skips the loop, so
                // the division is never by zero.
                for (i = 1; i <= dtEmployeeTrial.Rows.Count; i++)
                {
                    // Integer division gives the progress value. With Maximum 100 and 4 employees,
                    // i = 1 gives 25 and i = 4 gives 100.
                    int intProgress = Convert.ToInt32((i * pbProcessTrial.Maximum) / dtEmployeeTrial.Rows.Count);
                    blnSkipProcess = false;
                    // The company-level lock is checked only when the session company code is
                    // "ALL". The per-employee lock by cycle is checked whenever the first check
                    // did not already skip the employee.
                    if (!string.IsNullOrEmpty(dbCompCode) && dbCompCode.Trim().ToUpper() == "ALL")
                    {
                        // Lock checks take EMP_NO from dtEmployee at the same position, while
                        // processing below takes its row from dtEmployeeTrial.
                        if (Run_Obj.GetLockPeriodValue(dbCompCode, dbCountry, PERIOD, dtEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                            blnSkipProcess = true;
                    }
                    if (!blnSkipProcess)
                    {
                        if (Run_Obj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, dtEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                            blnSkipProcess = true;
                    }

                    if (blnSkipProcess)
                    {
                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = dtEmployee.Rows[i - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED) ";
                        dtEmpStatus.Rows.Add(dr);
                    }
                    else
                    {
                        // Progress is reported only for processed employees, so skipped ones leave
                        // the bar where it was.
                        e.UpdateProgress(intProgress, "Processing..");
                        // The engine works out one employee's bonus and leaves the results in its
                        // properties, which are read below to build the status line and detail
                        // row.
                        oMain.ProcessBonus(dtEmployeeTrial.Rows[i - 1]);
                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = oMain.sEmpStatus;
                        dtEmpStatus.Rows.Add(dr);

                        // When SCRIPT_RUN asks for a second pass over the same employee, the
                        // processed count is saved first and restored afterwards, so the employee
                        // is counted once.
                        iTempCount = oMain.ProcessedEmployees;
                        if (oMain.SCRIPT_RUN)
                        {
                            oMain.ProcessBonus(dtEmployeeTrial.Rows[i - 1]);
                        }
                        oMain.ProcessedEmployees = iTempCount;

                        // The engine may decide to skip an employee. That employee then gets a
                        // status line but no detail row.
                        if (!oMain.bSkipProcess)
                        {

                            dr = dtTrialDetail.NewRow();
                            dr["EMP_NO"] = oMain.EMPCODE.Trim();
                            dr["EMP_NAME"] = oMain.EMP_NAME.Trim();
                            dr["PAY_TYPE"] = oMain.Pay_Type;
                            // Each numeric value is checked with the library's isNumeric, and 0 is
                            // stored when the check fails.
                            if (_oLib.isNumeric(oMain.BaseSalary.ToString(), System.Globalization.NumberStyles.Float))
                                dr["BASIC"] = oMain.NBONUS;
                            else
                                dr["BASIC"] = 0;

                            if (_oLib.isNumeric(oMain.Bonus_Factor.ToString(), System.Globalization.NumberStyles.Float))
                                dr["FACTOR"] = oMain.Bonus_Factor;
                            else
                                dr["FACTOR"] = "0";
                            if (oMain.Hired_Date != null)
                                dr["HIRE_DATE"] = _oLib.ResetDateTimeString(oMain.Hired_Date);
                            else
                                dr["HIRE_DATE"] = "";

                            if (oMain.Termination_Date != null && !(oMain.Termination_Date.Year == 1900 || oMain.Termination_Date.Month == 1))
                                dr["TERMINATION_DATE"] = _oLib.ResetDateTimeString(oMain.Termination_Date);
                            else
                                dr["TERMINATION_DATE"] = "";

                            dr["SERVICEMTHDAY"] = oMain.MTH_DAY.ToString();

                            // Working hours per day are formatted to two decimals, for example 8
                            // becomes "8.00".
                            if (_oLib.isNumeric(oMain.HrsWorkPerDay.ToString(), System.Globalization.NumberStyles.Float))
                                dr["WORKINGHRDAY"] = _oLib.FormatString(oMain.BONUS_HRSWRKPERDAY, "0.00");
                            else
                                dr["WORKINGHRDAY"] = "0.00";

                            if (_oLib.isNumeric(oMain.nBonusWage.ToString(), System.Globalization.NumberStyles.Float))
                                dr["BONUSAMT"] = oMain.nBonusWage;
                            else
                                dr["BONUSAMT"] = 0;

                            if (_oLib.isNumeric(oMain.VarBonus1.ToString(), System.Globalization.NumberStyles.Float))
                                dr["VARBONUS1"] = oMain.VarBonus1;
                            else
                                dr["VARBONUS1"] = 0;

                            if (_oLib.isNumeric(oMain.VarBonus2.ToString(), System.Globalization.NumberStyles.Float))
                                dr["VARBONUS2"] = oMain.VarBonus2;
                            else
                                dr["VARBONUS2"] = 0;

                            if (_oLib.isNumeric(oMain.EmployerCPF.ToString(), System.Globalization.NumberStyles.Float))
                                dr["EMPLOYERCPF"] = oMain.EmployerCPF;
                            else
                                dr["EMPLOYERCPF"] = 0;

                            // The company name is looked up with the engine's connection. If it is
                            // not found, the raw company code is shown.
                            Lorrerex.PayrollCore.DataAccess._COMPANIES _oCompany = new Lorrerex.PayrollCore.DataAccess._COMPANIES(oMain.CONNECTIONS, oMain.TRANSACTIONS);
                            if (_oCompany.LoadByKey(oMain.Company.Trim()))
                                dr["COMPANY"] = _oCompany.CompanyName.Trim();
                            else
                                dr["COMPANY"] = oMain.Company.Trim();
                            _oCompany = null;

                            // Department, cost centre, grade and section are looked up in one code
                            // table by type key. A match shows as "(CODE) DESC", and no match
                            // shows the raw code.
                            Lorrerex.PayrollCore.DataAccess._CODETABLE _oCodetable = new Lorrerex.PayrollCore.DataAccess._CODETABLE(oMain.CONNECTIONS, oMain.TRANSACTIONS);
                            if (_oCodetable.LoadByKey(oMain.DepartmentCode.Trim(), "DEP"))
                                dr["DEPARTMENT"] = "(" + (!string.IsNullOrEmpty(_oCodetable.CODE) ? _oCodetable.CODE.Trim() : "") + ") " + _oCodetable.DESC;
                            else
                                dr["DEPARTMENT"] = oMain.DepartmentCode.Trim();
                            // The loaded rows are cleared between lookups so the next LoadByKey on
                            // the same object starts empty.
                            if (_oCodetable.RowCount > 0) _oCodetable.ClearDataSet();

                            if (_oCodetable.LoadByKey(oMain.CostCenterCode.Trim(), "CST"))
                                dr["COSTCENTRE"] = "(" + (!string.IsNullOrEmpty(_oCodetable.CODE) ? _oCodetable.CODE.Trim() : "") + ") " + _oCodetable.DESC;
                            else
                                dr["COSTCENTRE"] = oMain.CostCenterCode.Trim();
                            if (_oCodetable.RowCount > 0) _oCodetable.ClearDataSet();

                            if (_oCodetable.LoadByKey(oMain.Grade_Code.Trim(), "OVL"))
                                dr["APPGRADE"] = "(" + (!string.IsNullOrEmpty(_oCodetable.CODE) ? _oCodetable.CODE.Trim() : "") + ") " + _oCodetable.DESC;
                            else
                                dr["APPGRADE"] = oMain.Grade_Code.Trim();
                            if (_oCodetable.RowCount > 0) _oCodetable.ClearDataSet();

                            if (_oCodetable.LoadByKey(oMain.Section_Code.Trim(), "SEC"))
                                dr["SECTION"] = "(" + (!string.IsNullOrEmpty(_oCodetable.CODE) ? _oCodetable.CODE.Trim() : "") + ") " + _oCodetable.DESC;
                            else
                                dr["SECTION"] = oMain.Section_Code.Trim();

                            dtTrialDetail.Rows.Add(dr);
                        }
                    }
                }

                // The bar is set to its maximum at the end, even when every employee was skipped.
                e.UpdateProgress(pbProcessTrial.Maximum, "Processing Finished!");


                if (dtTrialHeader != null && dtTrialHeader.Rows.Count > 0)
                {
                    // Run date and factor are filled in after the loop, when the engine has set
                    // BonusRunDate.
                    dtTrialHeader.Rows[0]["BONUSRUNDATE"] = oMain.BonusRunDate;
                    dtTrialHeader.Rows[0]["BONUSFACTOR"] = txtBonusFactor.Text;
                }
                // The page reads these keys to show the trial results. PROCESSEDTRIAL marks that a
                // trial run finished.
                System.Web.HttpContext.Current.Session["EMPSTATS"] = dtEmpStatus;
                System.Web.HttpContext.Current.Session["EMPSTATSCOUNT"] = oMain.ProcessedEmployees;
                System.Web.HttpContext.Current.Session["PROCESSEDTRIAL"] = true;
                System.Web.HttpContext.Current.Session["TRIALHEADER"] = dtTrialHeader;
                System.Web.HttpContext.Current.Session["TRIALDETAIL"] = dtTrialDetail;
            }
            catch (Exception oE)
            {
                string sErrMsg = oE.Message.ToString();
                // Run_Obj is made again if it is null, and its database is reopened so the error
                // can be written to the message log under this page's name, period and cycle.
                Run_Obj = (Adapters.PayrollRunAdapter)((null == Run_Obj) ? new Adapters.PayrollRunAdapter() : Run_Obj);
                Run_Obj.OpenDB();
                Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG objLog = new Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                objLog.LogThis(oE.Message, 0, "PROCESSBONUS_BONUSPARAM.ASPX", PERIOD, CYCLE, "", "PROCESS");
                Run_Obj.CloseDB();
                objLog = null;
            }
            finally
            {
                // Runs on success and on failure alike. The engine's connection is closed, and
                // both objects are released before a forced garbage collection.
                oMain.CONNECTIONS.Close();
                oMain = null;
                Run_Obj = null;
                GC.Collect();
            }
            // store page's data to sessions
            StorePagePresets();
        }
    }
}
}
