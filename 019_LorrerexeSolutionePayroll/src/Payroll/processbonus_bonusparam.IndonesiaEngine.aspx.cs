/*
 * Runs a bonus payroll run for one page request and reports progress through the EO.Web progress
 * task. It first checks the bonus code, then asks the run adapter to validate employee set-up, and
 * collects every problem into one text report. If nothing is wrong, it fills a header table and a
 * one-row bonus parameter table from the page controls, and saves the bonus cycle record when
 * needed. It then hands every employee row to the INDO_MAIN engine in turn, skipping locked
 * employees. Results, status lines and the error report go back to the page through Session keys,
 * and each chosen parameter is written to the audit trail.
 */
using System;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus_bonusparam
    {
        /// <summary>
        /// ExecuteEngineIndonesia routine..
        /// </summary>
        /// <param name="e"></param>
        private void ExecuteEngineIndonesia(EO.Web.ProgressTaskEventArgs e)
        {
            // Reset for each employee inside the loop below, so one locked employee never causes
            // the next one to be skipped.
            bool skipEmpFromLocking = false;
            int ret = 0;
            // Reads the raw posted values rather than trusting control state. The form key is
            // built from ClientID with '_' swapped for '$', so it must match the field's posted
            // name. A missing key gives null, which TextBox.Text reads back as an empty string.
            txtBonusCode.Text = Request.Form[txtBonusCode.ClientID.Replace('_', '$')];
            txtUnionCode.Text = Request.Form[txtUnionCode.ClientID.Replace('_', '$')];
            // Casts the session token without a null check, so a missing EPayrollToken makes this
            // line throw before any database work starts.
            string eCompanyCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
            string eCountry = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).Country;

            bool bSetCPF20Percent = chkBonusCPFMax.Checked;

            Lorrerex.PayrollCore.Lib.Library lib = new Lorrerex.PayrollCore.Lib.Library();

            // Run_Obj is a page field. It is created fresh for each run, is nulled in the finally
            // block, and is recreated by the catch block if it is null there.
            Run_Obj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();

            // Gets one STATUS line per employee handled, locked or processed. The filled table is
            // published as Session["EMPSTATS"] when the run ends.
            dtEmpStatus = new System.Data.DataTable();
            dtEmpStatus.Columns.Add("STATUS", System.Type.GetType("System.String"));

            // From here on, each path that returns or throws closes this connection first, so it
            // is never left open on an early exit.
            Run_Obj.OpenDB();

            // The last PROCESS message-log ID for this period and cycle is kept under
            // MESSAGELOGIDBONU so the page can find log entries written during this run.
            iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDBONU"] = iMessageLogID;

            // An empty bonus code skips this check. A non-empty code that the adapter reports as
            // invalid (ret left at 0) sets _HAS_RECORD_ to "T" and ends the run before any
            // validation or processing.
            if (txtBonusCode.Text != string.Empty)
            {
                Run_Obj.IsValidAllowanceCode(txtBonusCode.Text, PERIOD, ref ret);
                if (ret == 0)
                {
                    Session["_HAS_RECORD_"] = "T";
                    Run_Obj.CloseDB();
                    return;
                }
            }

            // sb builds the error report shown to the user. errorsFound turns true as soon as any
            // check below adds a line.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.DataSet ds = new System.Data.DataSet();
            bool errorsFound = false;

            sb.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n\r\n");

            // Fills ds with tables of employees who fail set-up checks. A false return means the
            // check itself failed, so the adapter's ErrMsg is thrown after the connection is
            // closed.
            if (!Run_Obj.ValidateEmployeeBeforeProcess(dtEmployee, ref ds, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, this.CYCLE))
            {
                Run_Obj.CloseDB();
                throw new System.Exception(Run_Obj.ErrMsg);
            }

            // The calendar, fund and bank tables are read without a null check. Whenever ds has
            // any table, those three must be present in it.
            if (ds.Tables.Count > 0)
            {
                #region Calendar Table ASSIGN_WORKCODE.SCHEDULED_HOURS, ITEM='Normal Hours Per Day'

                dt = ds.Tables["dt_calendar"];
                if (dt.Rows.Count > 0)
                {
                    sb.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");

                    for (int xCount = 0; xCount < dt.Rows.Count; xCount++)
                    {
                        // Entries are numbered from 1. With two missing calendars the report reads
                        // "@1 : Employee Code [A] ..." and then "@2 : Employee Code [B] ...".
                        sb.Append("@" + (xCount + 1).ToString() + " : Employee Code [" + dt.Rows[xCount]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.!\r\n");
                        errorsFound = true;
                    }
                }
                #endregion

                #region Fund Table
                dt = new System.Data.DataTable();
                dt = ds.Tables["dt_fund"];
                if (dt.Rows.Count > 0)
                {
                    sb.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");

                    for (int xCount = 0; xCount < dt.Rows.Count; xCount++)
                    {
                        sb.Append("@" + (xCount + 1).ToString() + " : Employee Code [" + dt.Rows[xCount]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                        errorsFound = true;
                    }
                }
                #endregion

                #region Bank Table
                dt = new System.Data.DataTable();
                dt = ds.Tables["dt_bank"];
                if (dt.Rows.Count > 0)
                {
                    sb.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");

                    for (int xCount = 0; xCount < dt.Rows.Count; xCount++)
                    {
                        sb.Append("@" + (xCount + 1).ToString() + " : Employee Code [" + dt.Rows[xCount]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                        errorsFound = true;
                    }
                }
                #endregion

                // The currency and exchange-rate checks apply only when the session is in MULTI
                // currency mode.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    #region Currency Code Table
                    dt = new System.Data.DataTable();
                    dt = ds.Tables["dt_Currency"];
                    if (dt.Rows.Count > 0)
                    {
                        sb.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");

                        for (int xCount = 0; xCount < dt.Rows.Count; xCount++)
                        {
                            sb.Append("@" + (xCount + 1).ToString() + " : Employee Code [" + dt.Rows[xCount]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                            errorsFound = true;
                        }
                    }
                    #endregion

                    #region Exchange Rate Table
                    dt = new System.Data.DataTable();
                    dt = ds.Tables["dt_ExRate"];
                    // The logic is reversed from the tables above: here rows mean a rate exists.
                    // So an empty or missing dt_ExRate table is itself the error.
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        sb.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                        errorsFound = true;
                    }
                    #endregion
                }
            }

            // Any validation error stores the whole report in the session and closes the
            // connection, and no employee is processed. A clean pass clears any report left from
            // an earlier run.
            if (errorsFound)
            {
                Session["error_found_bonus_process"] = sb.ToString();
                Run_Obj.CloseDB();
            }
            else
            {
                Session["error_found_bonus_process"] = null;

                #region Arrayist
                // The header table always holds exactly one row. It describes the run's parameters
                // for the trial report.
                dtTrialHeader = new System.Data.DataTable();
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

                // Gets one row for each employee the engine does not mark to skip. Decimal columns
                // get 0 whenever the engine value is not numeric.
                dtTrialDetail = new System.Data.DataTable();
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
                // CUTOFFDAY takes the selected value. The header columns above take the selected
                // text.
                if (ddlServiceMonthCut.SelectedValue != null)
                    dr["CUTOFFDAY"] = ddlServiceMonthCut.SelectedValue.ToString();
                else
                    dr["CUTOFFDAY"] = "";
                // The query code from the session token limits which employees the run covers. An
                // empty code is recorded as "ALL".
                if ((!String.IsNullOrEmpty(((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode)))
                    dr["QUERY"] = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode;
                else
                    dr["QUERY"] = "ALL";

                // The user ID is taken in this order: EPayrollToken.SUserId, then
                // LoginToken.EmpNo, then an empty string. _USERID is used again as the engine's
                // OTHER_USERID and in the audit record.
                if ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"] != null && (!String.IsNullOrEmpty(((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SUserId)))
                {
                    dr["USERID"] = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SUserId;
                    _USERID = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SUserId;
                }
                else if ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"] != null && !string.IsNullOrEmpty(((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo))
                {
                    dr["USERID"] = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
                    _USERID = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
                }
                else
                {
                    dr["USERID"] = "";
                    _USERID = "";
                }

                // Empty bonus codes and empty variable-bonus session codes fall back to fixed
                // labels for the report columns.
                dr["MAIN_CODE"] = string.IsNullOrEmpty(txtBonusCode.Text) ? "Bonus Amt" : txtBonusCode.Text.Trim();
                dr["VARBONUS_CODE1"] = (Session["BONUS_CODE1"] == null || string.IsNullOrEmpty(Session["BONUS_CODE1"].ToString())) ? "Variable Bonus1" : Session["BONUS_CODE1"].ToString();
                dr["VARBONUS_CODE2"] = (Session["BONUS_CODE2"] == null || string.IsNullOrEmpty(Session["BONUS_CODE2"].ToString())) ? "Variable Bonus2" : Session["BONUS_CODE2"].ToString();

                dtTrialHeader.Rows.Add(dr);

                // Without a bonus code nothing is processed: vsSkipExecute is set and the
                // connection is closed. The header built above is not stored in the session on
                // this path.
                if (string.IsNullOrEmpty(txtBonusCode.Text))
                {
                    Session["vsSkipExecute"] = true;
                    Run_Obj.CloseDB();
                }
                else
                {
                    // A bonus table kept from an earlier run is reused; otherwise
                    // InitializeBonusTable builds one. Every write below assumes it has a Rows[0].
                    if (Session["dtBonusTable"] != null)
                        BonusTable = (System.Data.DataTable)Session["dtBonusTable"];
                    else
                        InitializeBonusTable();

                    if (Session["dtBonusTRX"] != null)
                        BonusTRX = (System.Data.DataTable)Session["dtBonusTRX"];
                    else
                        BonusTRX = null;

                    if (!chkExcludeHiredAfter.Checked)
                        BonusTable.Rows[0]["HIRED_BEFORE"] = "01/01/1900";

                    if (!chkExcludeResigned.Checked)
                        BonusTable.Rows[0]["TERMINATE_AFTER"] = "01/01/1900";

                    // NewConnection and EndConnection bracket the cycle-record save, which uses
                    // CONNECTIONS and TRANSACTIONS.
                    NewConnection();

                    // For pay cycle "3", the period's "B" cycle record is loaded, or added if
                    // missing, and saved. DEDUCT_FUND is "T" only when Contribute Funds is "Yes".
                    if (ddlPeriodBonusPay.SelectedValue == "3")
                    {
                        Lorrerex.PayrollCore.DataAccess._CYCLE cyc = new Lorrerex.PayrollCore.DataAccess._CYCLE(CONNECTIONS, TRANSACTIONS);
                        if (!cyc.LoadByKey(PERIOD, "B"))
                            cyc.AddNew();
                        else
                            cyc.ID = cyc.ID;

                        cyc.PERIOD = PERIOD;
                        cyc.CYCLE = "B";
                        if (ddlCPFRate.SelectedValue == "1")
                            cyc.FLAG = "C";
                        else
                            cyc.FLAG = "C";

                        if (ddlContributeFunds.SelectedValue == "Yes")
                            cyc.DEDUCT_FUND = "T";
                        else
                            cyc.DEDUCT_FUND = "F";

                        cyc.Save();
                    }

                    EndConnection();

                    //Call INDO_MAIN and pass array
                    Lorrerex.PayrollCore.Core.INDO_MAIN clMain = new Lorrerex.PayrollCore.Core.INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
                    try
                    {
                        clMain.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                        clMain.CPF_20_PERCENT = bSetCPF20Percent;

                        clMain.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1":"0";

                        // Fills the single parameter row the engine reads. Most empty inputs are
                        // written as the string "0", so the engine never gets a blank value.
                        BonusTable.Rows[0]["CODE"] = txtBonusCode.Text.Trim();
                        if (ddlBonusMethod.SelectedItem != null && (ddlBonusMethod.SelectedItem.Text.Trim() != ""))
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
                        if (ddlIncludeNPVP.SelectedItem != null && (ddlIncludeNPVP.SelectedItem.Text.Trim() != null))
                            BonusTable.Rows[0]["NPUP"] = ddlIncludeNPVP.SelectedItem.Text.Trim();
                        else
                            BonusTable.Rows[0]["NPUP"] = "0";
                        if ((ddlPeriodBonusPay.SelectedValue != null) && (ddlPeriodBonusPay.SelectedValue.ToString().Trim() != ""))
                            BonusTable.Rows[0]["BONUS_PERIOD"] = ddlPeriodBonusPay.SelectedValue.ToString().Trim();
                        else
                            BonusTable.Rows[0]["BONUS_PERIOD"] = "0";
                        if (ddlBonusCalculation.SelectedItem != null && (ddlBonusCalculation.SelectedItem.Text.Trim() != ""))
                            BonusTable.Rows[0]["BONUS_CALC_MTH"] = ddlBonusCalculation.SelectedItem.Text.Trim();
                        else
                            BonusTable.Rows[0]["BONUS_CALC_MTH"] = "0";

                        BonusTable.Rows[0]["UNION_TABLE"] = chkSeparateUnion.Checked.ToString().Trim();
                        BonusTable.Rows[0]["UNIONCODE"] = txtUnionCode.Text.Trim();
                        if ((ddlRoundingFormula.SelectedValue != null) && (ddlRoundingFormula.SelectedValue.ToString().Trim() != ""))
                            BonusTable.Rows[0]["ROUNDING"] = ddlRoundingFormula.SelectedValue.ToString().Trim();
                        else
                            BonusTable.Rows[0]["ROUNDING"] = "0";
                        // HIRED_BEFORE is finally decided by the text box alone. An empty box
                        // stores the 1900-01-01 date as a DateTime rather than a string, and
                        // TERMINATE_AFTER below works the same way.
                        if ((txtExcludeHiredAfter != null) && (txtExcludeHiredAfter.Text.Trim() != ""))
                            BonusTable.Rows[0]["HIRED_BEFORE"] = txtExcludeHiredAfter.Text.Trim();
                        else
                            BonusTable.Rows[0]["HIRED_BEFORE"] = System.DateTime.Parse("01/01/1900");
                        if ((txtExcludeResigned != null) && (txtExcludeResigned.Text.Trim() != ""))
                            BonusTable.Rows[0]["TERMINATE_AFTER"] = txtExcludeResigned.Text.Trim();
                        else
                            BonusTable.Rows[0]["TERMINATE_AFTER"] = System.DateTime.Parse("01/01/1900");
                        // The variable-bonus codes come from the session, not from controls. A
                        // missing key becomes an empty string.
                        if (Session["BONUS_CODE1"] != null)
                            BonusTable.Rows[0]["VARBONUS1"] = Session["BONUS_CODE1"].ToString();
                        else
                            BonusTable.Rows[0]["VARBONUS1"] = "";
                        if (Session["BONUS_CODE2"] != null)
                            BonusTable.Rows[0]["VARBONUS2"] = Session["BONUS_CODE2"].ToString();
                        else
                            BonusTable.Rows[0]["VARBONUS2"] = "";

                        // The year comes from the first four characters of PERIOD. For a period
                        // starting with 2024, option "1" gives 2024 and any other option gives
                        // 2023. A non-numeric prefix throws into the catch below.
                        if (this.ddlCPFRate.SelectedValue == "1") // Current cpf year
                            _CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
                        else // Previous cpf year
                            _CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4))-1;
                        
                        if (txtBonusCode.Text != null)
                            clMain.SCODE = txtBonusCode.Text.Trim();
                        else
                            clMain.SCODE = "";
                        
                        clMain.OTHER_USERID = _USERID;
                        // These reads have no null guard, so a dropdown with no selection throws
                        // here, and the catch below logs the error.
                        clMain.SCLDR_PRD_METHOD = ddlBonusMethod.SelectedItem.Text;
                        clMain.SVALUE = ddlBonusPaymentBy.SelectedValue.ToString();
                        clMain.BONUSCALC = ddlBonusCalculation.SelectedItem.Text;
                        clMain.SCHECKBOX1 = chkExcludeNPL.Checked;
                        clMain.SCHECKBOX2 = chkExcludeSick.Checked;
                        clMain.SCHECKBOX3 = chkExcludeAnnual.Checked;
                        clMain.SCHECKBOX4 = chkExcludeAbsent.Checked;
                        clMain.SCHECKBOXHOSP = chkExcludeHospital.Checked;
                        clMain.CHECKBOXCONFIRM = chkBonusCondition.Checked;
                        if (ddlByPayPeriod.SelectedItem != null)
                        clMain.SPAYPERIOD = ddlByPayPeriod.SelectedItem.Text.Trim();
                        else
                            clMain.SPAYPERIOD = "";
                        clMain.SNPVP = ddlIncludeNPVP.SelectedItem.Text;
                        // The service-month cut-off value must be an integer string, or
                        // Convert.ToInt32 throws into the catch.
                        clMain.NCUTOFF = Convert.ToInt32(ddlServiceMonthCut.SelectedValue.ToString());
                        clMain.NCUSTOM = ddlBonusCustomised.SelectedIndex;
                        clMain.BONUSTRX = BonusTRX;
                        clMain.BONUSTABLE = BonusTable;
                        clMain.ISENCRYPT = EPayrollSession.IsEncrypt;
                        clMain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;

                        clMain.IsSkipTransactionInProcess = IsSkipTransactionInProcess;

                        // A missing or unparseable effective date in the session falls back to
                        // 1900-01-01, so a bad date never stops the run.
                        try
                        {
                            if (Session["BONUS_PAYEFFECTIVE_DATE"] != null)
                                clMain.BONUSEFFECTIVEDATE = Convert.ToDateTime(Session["BONUS_PAYEFFECTIVE_DATE"].ToString());
                            else
                                clMain.BONUSEFFECTIVEDATE = System.DateTime.Parse("01/01/1900");
                        }
                        catch
                        {
                            clMain.BONUSEFFECTIVEDATE = System.DateTime.Parse("01/01/1900");
                        }

                        // Maps the session's grouping code to the employee field the engine groups
                        // by. A missing key means CATEGORY_CODE. Any other unknown code leaves
                        // CMAPFIELD as the engine had it.
                        if (Session["GROUP_CATEGORY_CODE"] != null)
                        {
                            if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "CAT")
                                clMain.CMAPFIELD = "CATEGORY_CODE";
                            else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "OVL")
                                clMain.CMAPFIELD = "GRADE";
                            else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "JOB")
                                clMain.CMAPFIELD = "JOB_GRADE_CODE";
                            else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "CLS")
                                clMain.CMAPFIELD = "CLASSIFICATION_CODE";
                        }
                        else
                            clMain.CMAPFIELD = "CATEGORY_CODE";

                        clMain.CORDERFIELD = ddlBonusReportOrder.SelectedIndex;

                        // Maps the pay-cycle value to the engine cycle code: "3"→B, "1"→M, "4"→S,
                        // and "5" to "9" map to "1" to "5". Every other value, including "0" and
                        // "2", gives E. For example, "6" gives "2". This replaces the cycle passed
                        // to the constructor.
                        string _period = (string)BonusTable.Rows[0]["BONUS_PERIOD"];
                        if (_period == "3")
                            clMain.CYCLE = "B";
                        else if (_period == "1")
                            clMain.CYCLE = "M";
                        else if (_period == "4")
                            clMain.CYCLE = "S";
                        else if (_period == "5")
                            clMain.CYCLE = "1";
                        else if (_period == "6")
                            clMain.CYCLE = "2";
                        else if (_period == "7")
                            clMain.CYCLE = "3";
                        else if (_period == "8")
                            clMain.CYCLE = "4";
                        else if (_period == "9")
                            clMain.CYCLE = "5";
                        else
                            clMain.CYCLE = "E";

                        //AUDIT TRIAL
                        Lorrerex.PayrollCore.DataAccess._AUDIT audit = new Lorrerex.PayrollCore.DataAccess._AUDIT(clMain.CONNECTIONS, clMain.TRANSACTIONS);
                        // One audit row is written on the engine's connection and transaction
                        // before any employee is processed. Cycles M and E get their own OP_DESC,
                        // and all other cycles are recorded as a bonus run.
                        audit.AddNew();
                        audit.TABLENAME = @"P_HTRX";
                        audit.FIELDNAME = "PROCESS BONUS RUN (" + clMain.CYCLE + ")";
                        audit.OLD_VALUE = audit.OLD_VALUE;
                        audit.NEW_VALUE = audit.NEW_VALUE;
                        audit.USERID = _USERID;
                        audit.TRANSTAMP = DateTime.Now;
                        audit.EMP_NO = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                        audit.OP = "PROCESS";

                        if (clMain.CYCLE.Trim() == "M")
                            audit.OP_DESC = "PROCESS MID";
                        else if (clMain.CYCLE.Trim() == "E")
                            audit.OP_DESC = "PROCESS END";
                        else
                            audit.OP_DESC = "PROCESS BONUS RUN";
                        audit.OTHER_DESC = "PROCESS BONUS RUN";
                        audit.PERIOD = clMain.PERIOD;
                        audit.CYCLE = clMain.CYCLE;
                        audit.Save();
                        audit = null;

                        // Storing the tables back lets the next run reuse these parameters through
                        // the session checks above.
                        Session["dtBonusTRX"] = BonusTRX;
                        Session["dtBonusTable"] = BonusTable;

                        clMain.RELOADBASIC = true;

                        clMain.RECALC = false;
                        clMain.TRIAL_RUN = false;
                        clMain.BATCH_GROUP = BATCH_GROUP;
                        clMain.CTYPE = "BONUS";
                        clMain.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                        // An empty or missing country on the session token falls back to
                        // "SINGAPORE".
                        if ((System.Web.HttpContext.Current.Session["EPayrollToken"] != null) && (((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null))
                            clMain.COUNTRY = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                        else
                            clMain.COUNTRY = "SINGAPORE";

                        // i runs from 1 to the row count and indexes rows as i - 1. Progress uses
                        // integer division: with Maximum 100 and 3 employees it reports 33, 66 and
                        // 100. An empty table skips the loop, so no division by zero happens.
                        int i = 1;
                        while (i <= dtEmployee.Rows.Count)
                        {
                            int ProgressPercentage = System.Convert.ToInt32(((i * this.pbProcessStatus.Maximum) / dtEmployee.Rows.Count));
                            skipEmpFromLocking = false;

                            // The company-wide period lock is checked only when the company code
                            // is "ALL". The per-employee lock for this cycle is checked only if
                            // the first check did not already lock the employee.
                            if (!string.IsNullOrEmpty(eCompanyCode) && eCompanyCode.Trim().ToUpper() == "ALL")
                            {
                                //Cycle, Period, EmpNo...
                                if (Run_Obj.GetLockPeriodValue(eCompanyCode, eCountry, PERIOD, dtEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                                    skipEmpFromLocking = true;
                            }

                            if (!skipEmpFromLocking)
                            {
                                if (Run_Obj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, dtEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                                    skipEmpFromLocking = true;
                            }

                            // A locked employee gets only a status line. The engine is not called
                            // and the progress bar is not updated for that row.
                            if (skipEmpFromLocking)
                            {
                                dr = dtEmpStatus.NewRow();
                                dr["STATUS"] = dtEmployee.Rows[i - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED) ";
                                dtEmpStatus.Rows.Add(dr);
                            }
                            else
                            {

                                e.UpdateProgress(ProgressPercentage, "Processing..");

                                // The engine sets its EMPCODE, amounts and other per-employee
                                // properties from this row. When bSkipProcess is set, no detail
                                // row is added, but a status line is still recorded.
                                clMain.ProcessBonus(dtEmployee.Rows[i - 1]);
                                if (!clMain.bSkipProcess)
                                {

                                    dr = dtTrialDetail.NewRow();
                                    dr["EMP_NO"] = clMain.EMPCODE.Trim();
                                    dr["EMP_NAME"] = clMain.EMPNAME.Trim();
                                    dr["PAY_TYPE"] = clMain.PAY_TYPE;
                                    if (lib.isNumeric(clMain.BASESALARY.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["BASIC"] = clMain.BASESALARY;
                                    else
                                        dr["BASIC"] = 0;
                                    if (lib.isNumeric(clMain.BONUS_FACTOR.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["FACTOR"] = clMain.BONUS_FACTOR;
                                    else
                                        dr["FACTOR"] = "0";

                                    if (clMain.HIRED_DATE != null)
                                        dr["HIRE_DATE"] = lib.ResetDateTimeString(clMain.HIRED_DATE);
                                    else
                                        dr["HIRE_DATE"] = "";

                                    // A termination date in year 1900 is shown as blank in the
                                    // detail row.
                                    if (clMain.TERMINATION_DATE != null && clMain.TERMINATION_DATE.Year != 1900)
                                        dr["TERMINATION_DATE"] = lib.ResetDateTimeString(clMain.TERMINATION_DATE);
                                    else
                                        dr["TERMINATION_DATE"] = "";

                                    dr["SERVICEMTHDAY"] = clMain.MTH_DAY.ToString();
                                    if (lib.isNumeric(clMain.BONUS_HRSWRKPERDAY.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["WORKINGHRDAY"] = lib.FormatString(clMain.BONUS_HRSWRKPERDAY, "0.00");
                                    else
                                        dr["WORKINGHRDAY"] = "0.00";
                                    if (lib.isNumeric(clMain.NBONUSWAGE.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["BONUSAMT"] = clMain.NBONUSWAGE;
                                    else
                                        dr["BONUSAMT"] = 0;
                                    if (lib.isNumeric(clMain.VARBONUS1.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["VARBONUS1"] = clMain.VARBONUS1;
                                    else
                                        dr["VARBONUS1"] = 0;
                                    if (lib.isNumeric(clMain.VARBONUS2.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["VARBONUS2"] = clMain.VARBONUS2;
                                    else
                                        dr["VARBONUS2"] = 0;
                                    if (lib.isNumeric(clMain.EMPLOYERCPF.ToString(), System.Globalization.NumberStyles.Float))
                                        dr["EMPLOYERCPF"] = clMain.EMPLOYERCPF;
                                    else
                                        dr["EMPLOYERCPF"] = 0;

                                    // Shows the company name when the code is found, and otherwise
                                    // the raw company code.
                                    Lorrerex.PayrollCore.DataAccess._COMPANIES clCompany = new Lorrerex.PayrollCore.DataAccess._COMPANIES(clMain.CONNECTIONS, clMain.TRANSACTIONS);
                                    if (clCompany.LoadByKey(clMain.COMPANY.Trim()))
                                        dr["COMPANY"] = clCompany.CompanyName.Trim();
                                    else
                                        dr["COMPANY"] = clMain.COMPANY.Trim();
                                    clCompany = null;

                                    // Each lookup formats the result as "(CODE) DESC", for example
                                    // "(D01) Finance", and falls back to the raw code. The loaded
                                    // rows are cleared before the same object is reused for the
                                    // next code type.
                                    Lorrerex.PayrollCore.DataAccess._CODETABLE clCodetable = new Lorrerex.PayrollCore.DataAccess._CODETABLE(clMain.CONNECTIONS, clMain.TRANSACTIONS);
                                    if (clCodetable.LoadByKey(clMain.DEPARTMENT.Trim(), "DEP"))
                                        dr["DEPARTMENT"] = "(" + (!string.IsNullOrEmpty(clCodetable.CODE) ? clCodetable.CODE.Trim() : "") + ") " + clCodetable.DESC;
                                    else
                                        dr["DEPARTMENT"] = clMain.DEPARTMENT.Trim();
                                    if (clCodetable.RowCount > 0)
                                        clCodetable.ClearDataSet();

                                    if (clCodetable.LoadByKey(clMain.COSTCENTER.Trim(), "CST"))
                                        dr["COSTCENTRE"] = "(" + (!string.IsNullOrEmpty(clCodetable.CODE) ? clCodetable.CODE.Trim() : "") + ") " + clCodetable.DESC;
                                    else
                                        dr["COSTCENTRE"] = clMain.COSTCENTER.Trim();
                                    if (clCodetable.RowCount > 0)
                                        clCodetable.ClearDataSet();

                                    if (clCodetable.LoadByKey(clMain.GRADE_CODE.Trim(), "OVL"))
                                        dr["APPGRADE"] = "(" + (!string.IsNullOrEmpty(clCodetable.CODE) ? clCodetable.CODE.Trim() : "") + ") " + clCodetable.DESC;
                                    else
                                        dr["APPGRADE"] = clMain.GRADE_CODE.Trim();
                                    if (clCodetable.RowCount > 0)
                                        clCodetable.ClearDataSet();

                                    if (clCodetable.LoadByKey(clMain.SECTION_CODE.Trim(), "SEC"))
                                        dr["SECTION"] = "(" + (!string.IsNullOrEmpty(clCodetable.CODE) ? clCodetable.CODE.Trim() : "") + ") " + clCodetable.DESC;
                                    else
                                        dr["SECTION"] = clMain.SECTION_CODE.Trim();

                                    dtTrialDetail.Rows.Add(dr);
                                }

                                // Each unlocked employee adds the engine's status text, whether or
                                // not a detail row was added.
                                dr = dtEmpStatus.NewRow();
                                dr["STATUS"] = clMain.sEmpStatus;
                                dtEmpStatus.Rows.Add(dr);
                                // The processed count is saved before an optional second
                                // ProcessBonus call when SCRIPT_RUN is set, and restored
                                // afterwards. That way the rerun does not change
                                // ProcessedEmployees.
                                iTempCount = clMain.ProcessedEmployees;
                                if (clMain.SCRIPT_RUN)
                                    clMain.ProcessBonus(dtEmployee.Rows[i - 1]);

                                clMain.ProcessedEmployees = iTempCount;
                            }
                            i++;
                        }

                        // Forces the bar to its maximum, because locked employees never update it.
                        e.UpdateProgress(this.pbProcessStatus.Maximum, "Processing Finished!");

                        if (dtTrialHeader != null && dtTrialHeader.Rows.Count > 0)
                        {
                            // The run date is known only after the engine has processed employees,
                            // so it is filled into the header here.
                            dtTrialHeader.Rows[0]["BONUSRUNDATE"] = clMain.BONUSRUNDATE;
                            dtTrialHeader.Rows[0]["BONUSFACTOR"] = txtBonusFactor.Text;
                        }

                        // These keys are set only when the loop finishes. If an exception occurs
                        // earlier, they keep any values from a previous run.
                        HttpContext.Current.Session["EMPSTATS"] = dtEmpStatus;
                        HttpContext.Current.Session["EMPSTATSCOUNT"] = clMain.ProcessedEmployees;
                        HttpContext.Current.Session["PROCESSED"] = true;
                        HttpContext.Current.Session["TRIALHEADER"] = dtTrialHeader;
                        HttpContext.Current.Session["TRIALDETAIL"] = dtTrialDetail;

                        // The engine connection is closed before the adapter's message-log checks,
                        // and it is closed again in the finally block.
                        clMain.CONNECTIONS.Close();

                        Run_Obj.GetMessageLogBankCheck(PERIOD, clMain.CYCLE, "PROCESS", "PROCESSBONUS_BONUSPARAM.ASPX");

                        // The CPF reference check is skipped when Skip_CpfRef_Validation is "1".
                        // The bank check always runs.
                        if (EPayrollSession.Skip_CpfRef_Validation != "1")
                        {
                            Run_Obj.GetMessageLogCPFREFCheck(PERIOD, clMain.CYCLE, "INDONESIA", "PROCESSBONUS_BONUSPARAM.ASPX", sSQLFilterPastYear);
                        }

                        Run_Obj.CloseDB();

                        //AUDIT TRIAL
                        Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = GetAccessToken();
                        AuditAll(accessToken, "Bonus Code", txtBonusCode.Text.Trim());
                        AuditAll(accessToken, "Bonus Method", ddlBonusMethod.SelectedItem.Text);
                        AuditAll(accessToken, "Cut Off Bonus (Mth/Period)", txtStartMonth.Text + "," + txtStartYear.Text);

                        AuditAll(accessToken, "Bonus Factor", txtBonusFactor.Text);
                        AuditAll(accessToken, "Bonus Payment by", ddlBonusPaymentBy.SelectedItem.Text);
                        AuditAll(accessToken, "Bonus Amount", txtBonusAmount.Text);
                        AuditAll(accessToken, "Include NPVP/Svc Pt Paid", ddlIncludeNPVP.SelectedItem.Text);
                        AuditAll(accessToken, "Pay Cycle", ddlPeriodBonusPay.SelectedItem.Text);
                        AuditAll(accessToken, "Bonus Calculation By", ddlBonusCalculation.SelectedItem.Text);
                        AuditAll(accessToken, "Service Month Cut Off Day", ddlServiceMonthCut.SelectedItem.Text);
                        AuditAll(accessToken, "Exclude NPL", (chkExcludeNPL.Checked ? "T" : "F") + "," + txtExcludeNPLDays.Text);
                        AuditAll(accessToken, "Exclude Sick Leave", (chkExcludeSick.Checked ? "T" : "F") + "," + txtExludeSickLeave.Text);
                        AuditAll(accessToken, "Exclude Annual Leave", (chkExcludeAnnual.Checked ? "T" : "F") + "," + txtExlucdeAnnual.Text);
                        AuditAll(accessToken, "Exclude Absent Leave", (chkExcludeAbsent.Checked ? "T" : "F") + "," + txtExcludeAbsent.Text);
                        AuditAll(accessToken, "Exclude Hospitalization Leave", (chkExcludeHospital.Checked ? "T" : "F") + "," + txtExcludeHospital.Text);
                        AuditAll(accessToken, "Exclude unconfirmed staff", (chkBonusCondition.Checked ? "T" : "F"));
                        AuditAll(accessToken, "Exclude Employee Hired After", (chkExcludeHiredAfter.Checked ? "T" : "F") + "," + txtExcludeHiredAfter.Text);
                        AuditAll(accessToken, "Exclude Employee Resigned After", (chkExcludeResigned.Checked ? "T" : "F") + "," + txtExcludeResigned.Text);
                        AuditAll(accessToken, "Exclude Zero Bonus Amount", (chkExcludeZeroPayBonus.Checked ? "T" : "F"));
                        AuditAll(accessToken, "Rounding Formula", ddlRoundingFormula.SelectedItem.Text);

                    }
                    catch (System.Exception ex)
                    {
                        // The exception is logged to the message log under the engine's cycle and
                        // is not rethrown, so the progress task ends normally. Run_Obj is reopened
                        // because it may already be closed or null at this point.
                        string str = ex.Message.ToString();
                        if (Run_Obj == null)
                            Run_Obj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
                        Run_Obj.OpenDB();
                        Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG msg = new Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                        msg.LogThis(ex.Message, 0, "PROCESSBONUS_BONUSPARAM.ASPX", PERIOD, clMain.CYCLE, "", "PROCESS");
                        Run_Obj.CloseDB();
                        msg = null;
                    }
                    finally
                    {
                        // Runs after both success and failure. It releases the engine and the
                        // adapter, so any later use must create new ones.
                        clMain.CONNECTIONS.Close();
                        clMain = null;
                        Run_Obj = null;

                        //prevent unmanaged resources
                        GC.Collect();
                    }

                    // Runs after a successful run and also after a logged failure, but not on the
                    // empty-code or validation-error paths.
                    StorePagePresets();
                }
                #endregion
            }
        }
    }
}
