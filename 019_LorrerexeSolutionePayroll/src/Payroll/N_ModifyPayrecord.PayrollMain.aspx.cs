/*
 * Runs the payroll engine for one employee from the modify-payrecord page, for the current period
 * and cycle. SingaporePayrollMain fills a PAYROLL_MAIN from session settings and page controls,
 * then picks bonus, bonus-trial, special or normal processing by cycle code. It runs a second pass
 * when the engine reports a script run and SCRIPT_EMP_RUN is set, then hands back the bank
 * mismatch message and the script flag. IndonesiaPayrollMain does the same with INDO_MAIN, but
 * sets SCRIPT_EMP_RUN itself through RunObj before its second pass. GetDefaultValue stamps a
 * ModifyRecord with values read from the page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EO.Web;

using Lorrerex.WebUtil;

using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        #region Method

        /// <summary>
        /// EventName is lower-cased before comparison, so "ReCalc" and "recalc" both match; any
        /// value other than recalc or changefund just clears RECALC. BankNotTallyMessage is
        /// overwritten with the engine's BankAmountNotTally after all passes finish, and listObj,
        /// null by default, is handed to the engine unchanged.
        /// </summary>
        protected void SingaporePayrollMain(string EventName, ref string BankNotTallyMessage, List<ModifyRecord> listObj = null)
        {
            PAYROLL_MAIN main = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            main.ISENCRYPT = EPayrollSession.IsEncrypt;
            main.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            main.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            main.RELOADBASIC = false;
            main.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            main.IsTimesSolution = (EPayrollSession.IsTimesSolution) ? "1" : "0";
            if (EventName.ToLower() == "recalc")
            {
                // Recalc mode also sets NEW_MODIFY_PAGE, which the other event paths leave at the
                // engine's default.
                main.RECALC = true;
                main.NEW_MODIFY_PAGE = true;
            }
            else if (EventName.ToLower() == "changefund")
            {
                main.ISENCRYPT = EPayrollSession.IsEncrypt;
                main.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                main.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
                main.RELOADBASIC = false;
                main.RECALC = false;
                // A fund change turns off processing and recalculation but sets SET_FUNDS.
                main.IS_PROCESS = false;
                main.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
                if (EPayrollSession.CasualLabourSystem == "1")
                {
                    main.CTYPE = "CASUAL";
                    if (isFullCasualPayroll)
                    {
                        main.FULL_CASUAL_PAYROLL = true;
                    }
                }
                else
                {
                    main.CTYPE = "";
                }
                main.TRIAL_RUN = false;
                // COUNTRY set here is replaced by the session check further down, so the value the
                // engine sees comes from that later assignment.
                main.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
                main.SET_FUNDS = true;
            }
            else
            {
                main.RECALC = false;
            }
            // This casual-labour block runs for every event, so CTYPE is "CASUAL" or empty before
            // the cycle switch below, which replaces it only for cycles B and S.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                main.CTYPE = "CASUAL";
                if (isFullCasualPayroll)
                {
                    main.FULL_CASUAL_PAYROLL = true;
                }
            }
            else
            {
                main.CTYPE = "";
            }
            main.TRIAL_RUN = false;
            main.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            main.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            main.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            main.BATCH_GROUP = hfBatchCode.Value;
            main.ProcessFrom = "MODIFY-" + CYCLE;
            // Malaysian sessions read the separate Malaysian checkbox; a locked basic salary then
            // forces "F" whichever box was ticked.
            if (EPayrollSession.Country == "MALAYSIA")
                main.IS_ADJ_BASIC = (chkIsAdjustBasicMy.Checked) ? "T" : "F";
            else
                main.IS_ADJ_BASIC = (chkIsAdjustBasic.Checked) ? "T" : "F";

            // force not to adjust basic when "Lock Basic Salary" enabled
            if (EPayrollSession.IsLockBasicSalary) main.IS_ADJ_BASIC = "F";

			// Falls back to "SINGAPORE" when the session token is missing or its country is null
			// or empty.
			if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null) main.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
            else main.COUNTRY = "SINGAPORE";

            // Store UserID for Reference Manual Revised Amount
            main.OTHER_USERID = EPayrollSession.sUserId;
            main.LoginCompany = LoginSession.Company;
            main.DeptMapField = LoginSession.DeptMapField;
            //Temporary Process
            main.EmployerCpfRefExisting = hfCpfReference.Value;

            main.listObj = listObj;
            //Process
            if (CYCLE.Trim() == "B" && TRIALMODE == "T")
            {
                // CYCLE is trimmed before comparison but TRIALMODE is not, so a cycle of "B "
                // still selects a bonus run. Bonus trial also relabels ProcessFrom from "MODIFY-"
                // plus cycle to "MODIFY-TRIAL". A normal run keeps the CTYPE from the casual
                // block.
                main.CTYPE = "BONUSTRIAL";
                main.ProcessFrom = "MODIFY-TRIAL";
                main.ProcessBonus(EMP_CODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                main.CTYPE = "BONUS";
                main.ProcessBonus(EMP_CODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                main.CTYPE = "SPECIAL";
                main.Process(EMP_CODE);
            }
            else main.Process(EMP_CODE);

            // The second pass reuses the same engine instance with every setting from the first
            // pass still in place, and repeats the same cycle branch; it runs only when the engine
            // raised SCRIPT_RUN during the first pass and the page flag SCRIPT_EMP_RUN is already
            // true.
            if (main.SCRIPT_RUN && SCRIPT_EMP_RUN)
            {
                //Process
                if (CYCLE.Trim() == "B" && TRIALMODE == "T")
                {
                    main.CTYPE = "BONUSTRIAL";
                    main.ProcessFrom = "MODIFY-TRIAL";
                    main.ProcessBonus(EMP_CODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    main.CTYPE = "BONUS";
                    main.ProcessBonus(EMP_CODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    main.CTYPE = "SPECIAL";
                    main.Process(EMP_CODE);

                }
                else main.Process(EMP_CODE);
            }

            BankNotTallyMessage = main.BankAmountNotTally;
            // Copies the engine's script flag to the page so later page code can see whether
            // scripts ran.
            isSCRIPT_RUN = main.SCRIPT_RUN;

            main = null;
        }

        /// <summary>
        /// for process Indonesia country
        /// </summary>
        protected void IndonesiaPayrollMain(string EventName)
        {
            // LOGIN_USER is set from the session user id in addition to the id passed to the
            // constructor.
            INDO_MAIN indoMain = new INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            indoMain.LOGIN_USER = EPayrollSession.sUserId;
            indoMain.ISENCRYPT = EPayrollSession.IsEncrypt;
            indoMain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            indoMain.IsTimesSolution = (EPayrollSession.IsTimesSolution) ? "1" : "0";
            indoMain.RELOADBASIC = false;
            if (EventName.ToLower() == "recalc")
            {
                indoMain.RECALC = true;
                indoMain.NEW_MODIFY_PAGE = true;
            }
            else if (EventName.ToLower() == "changefund")
            {
                indoMain.ISENCRYPT = EPayrollSession.IsEncrypt;
                indoMain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                indoMain.RELOADBASIC = false;
                indoMain.RECALC = false;
                indoMain.IS_PROCESS = false;
                if (EPayrollSession.CasualLabourSystem == "1")
                {
                    indoMain.CTYPE = "CASUAL";
                }
                else
                {
                    indoMain.CTYPE = "";
                }
                indoMain.TRIAL_RUN = false;
                indoMain.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
                indoMain.SET_FUNDS = true;
                // Income recalculation follows the checkbox only on a fund change; other events
                // leave IsRecalcuateInco untouched.
                indoMain.IsRecalcuateInco = chkComputeInco.Checked ? true : false;
            }
            else
            {
                indoMain.RECALC = false;
            }
            // CTYPE is cleared here unconditionally, so the casual value set in the fund-change
            // branch is gone; only cycles B and S set a type before processing.
            indoMain.CTYPE = "";
            indoMain.TRIAL_RUN = false;
            indoMain.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            // The batch group is fixed to "DEFAULT" here, whereas the Singapore path takes it from
            // hfBatchCode.
            indoMain.BATCH_GROUP = "DEFAULT";
            //Temporary Process
            indoMain.EmployerCpfRefExisting = hfCpfReference.Value;
            indoMain.AdjustIncome = chkAdjustIncome.Checked ? "T" : "F";
            if (EPayrollSession.Country == "MALAYSIA")
                indoMain.IS_ADJ_BASIC = (chkIsAdjustBasicMy.Checked) ? "T" : "F";
            else
                indoMain.IS_ADJ_BASIC = (chkIsAdjustBasic.Checked) ? "T" : "F";
            // force not to adjust basic when "Lock Basic Salary" enabled
            if (EPayrollSession.IsLockBasicSalary) indoMain.IS_ADJ_BASIC = "F";
            // COUNTRY comes straight from the session, replacing any value set in the fund-change
            // branch, with no fallback.
            indoMain.COUNTRY = EPayrollSession.Country;

            //Process
            if (CYCLE.Trim() == "B" && TRIALMODE == "T")
            {
                indoMain.CTYPE = "BONUSTRIAL";
                indoMain.ProcessBonus(EMP_CODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                indoMain.CTYPE = "BONUS";
                indoMain.ProcessBonus(EMP_CODE);

            }
            else if (CYCLE.Trim() == "S")
            {
                indoMain.CTYPE = "SPECIAL";
                indoMain.Process(EMP_CODE);
            }
            else indoMain.Process(EMP_CODE);

            // When the engine ran scripts, RunObj is opened to ask whether this employee has
            // formula runs for the period, cycle and hfBatchCode batch. The answer sets
            // SCRIPT_EMP_RUN, which gates the second pass below.
            if (indoMain.SCRIPT_RUN)
            {
                RunObj.OpenDB();

                if (RunObj.IsFormulaRunEmployee(EMP_CODE, PERIOD, CYCLE, hfBatchCode.Value, true, false))
                    SCRIPT_EMP_RUN = true;
                else
                    SCRIPT_EMP_RUN = false;

                RunObj.CloseDB();
            }
            if (indoMain.SCRIPT_RUN && SCRIPT_EMP_RUN)
            {
                // To Calculate Nett Take Home in recalculate
                indoMain.RECALNETTWAGE = true;
                //Process
                if (CYCLE.Trim() == "B" && TRIALMODE == "T")
                {
                    indoMain.CTYPE = "BONUSTRIAL";
                    indoMain.ProcessBonus(EMP_CODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    indoMain.CTYPE = "BONUS";
                    indoMain.ProcessBonus(EMP_CODE);

                }
                else if (CYCLE.Trim() == "S")
                {
                    indoMain.CTYPE = "SPECIAL";
                    indoMain.Process(EMP_CODE);
                }
                else indoMain.Process(EMP_CODE);
            }
            indoMain = null;
        }

        /// <summary>
        /// Fills the passed record in place and returns the same instance. Malaysian sessions read
        /// the Malaysian employee and trial-mode dropdowns. CURR_CODE and SCURR_CODE both take the
        /// local currency, while FCURR_CODE takes the contract currency.
        /// </summary>
        protected ModifyRecord GetDefaultValue(ModifyRecord obj)
        {
            obj.PERIOD = PERIOD;
            obj.CYCLE = CYCLE;
            obj.EMP_NO = (EPayrollSession.Country == "MALAYSIA") ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
            obj.TRIAL_RUN = (EPayrollSession.Country == "MALAYSIA") ? ddlTrialModeMy.SelectedValue : ddlTrialMode.SelectedValue;
            obj.BATCH_GROUP = hfBatchCode.Value;
            obj.CURR_CODE = hfLocalCur.Value;
            obj.FCURR_CODE = hfContractCur.Value;
            obj.SCURR_CODE = hfLocalCur.Value;

            return obj;
        }

        #endregion     
    }
}
