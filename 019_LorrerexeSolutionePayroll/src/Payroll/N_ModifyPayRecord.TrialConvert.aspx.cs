/*
 * Runs one employee's payroll conversion through the payroll core library's country-specific
 * calculation engines, as part of the page's partial class. Each method builds an engine for the
 * page's PERIOD and CYCLE and its database and user details. It copies session flags and page
 * field values onto the engine, then uses the cycle code to choose bonus, special or regular
 * processing. If the engine's SCRIPT_RUN flag is set after that first pass, the same processing
 * runs once more. The Singapore and Indonesia methods set TRIALMODE and EMP_CODE themselves, while
 * the Malaysia method reads both as they already stand.
 */
#region "Assembly"
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Xml.Xsl;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Payroll;
#endregion

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    /// <summary>
    /// Summary description for N_ModifyPayrecord.
    /// </summary>
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        //-------------Singapore Process----------------
        protected void SingaporeTrialConvert()
        {
            DataTable ldt = (DataTable)Session["tblAllowance"];
            // The engine is bound to the current PERIOD and CYCLE and to the database and user
            // details; its CONNECTIONS is closed at the end of this method.
            Lorrerex.PayrollCore.Core.PAYROLL_MAIN Calculation = new Lorrerex.PayrollCore.Core.PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            // The engine takes this flag as the string "1" or "0" rather than a bool.
            Calculation.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";//need value
            Calculation.ISENCRYPT = EPayrollSession.IsEncrypt;
            Calculation.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            Calculation.IsCurrencyPO = EPayrollSession.IsCurrencyPO;

            Calculation.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;

            Calculation.RELOADBASIC = false;
            Calculation.RECALC = false;
            Calculation.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";//need value

            // With the casual labour setting "1", CTYPE becomes "CASUAL", and the full-casual flag
            // is added only when isFullCasualPayroll is true; otherwise CTYPE is empty. The cycle
            // branches below overwrite CTYPE for cycles "B" and "S", so "CASUAL" or "" stays in
            // place only for other cycles.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                Calculation.CTYPE = "CASUAL";
                if (isFullCasualPayroll)
                {
                    Calculation.FULL_CASUAL_PAYROLL = true;
                }
            }
            else
                Calculation.CTYPE = "";

            Calculation.TRIAL_RUN = false;

            Calculation.BATCH_GROUP = hfBatchCode.Value;

            // The token's null check comes first, so the && short-circuits before Country is read.
            // The token's country is used only when it is neither null nor empty; otherwise the
            // engine falls back to "SINGAPORE".
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]) != null
                && ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != null)
                Calculation.COUNTRY = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
            else
                Calculation.COUNTRY = "SINGAPORE";

            Calculation.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            Calculation.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;

            // Because TRIALMODE is "F" here, a cycle of "B" takes the BONUS branch below rather
            // than BONUSTRIAL.
            TRIALMODE = "F";
            // EMP_CODE is a page field, so the value picked here stays visible to the other
            // methods. The Malaysia dropdown is used only when the session country is exactly
            // "MALAYSIA".
            EMP_CODE = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
            Calculation.EmployerCpfRefExisting = hfCpfReference.Value;
            
            // CYCLE is trimmed before comparing, so " B" also counts as a bonus cycle. "B" goes to
            // ProcessBonus and "S" goes to Process with CTYPE "SPECIAL"; any other value goes to
            // Process with the CTYPE set above.
            if (CYCLE.Trim() == "B" && TRIALMODE == "T")
            {
                Calculation.CTYPE = "BONUSTRIAL";
                Calculation.ProcessBonus(EMP_CODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                Calculation.CTYPE = "BONUS";
                Calculation.ProcessBonus(EMP_CODE);
            }
            //start: Add "S" = Special
            else if (CYCLE.Trim() == "S")
            {
                Calculation.CTYPE = "SPECIAL";
                Calculation.Process(EMP_CODE);
            }
            // End
            else
                Calculation.Process(EMP_CODE);

            // When the engine reports SCRIPT_RUN after the first pass, the same branch choice runs
            // a second time for the same EMP_CODE.
            if (Calculation.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == "T")
                {
                    Calculation.CTYPE = "BONUSTRIAL";
                    Calculation.ProcessBonus(EMP_CODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    Calculation.CTYPE = "BONUS";
                    Calculation.ProcessBonus(EMP_CODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    Calculation.CTYPE = "SPECIAL";
                    Calculation.Process(EMP_CODE);
                }
                else
                    Calculation.Process(EMP_CODE);
            }
            // Closes the engine's connection only after both passes have finished.
            Calculation.CONNECTIONS.Close();
            Calculation = null;
        }

        //-------------Indonesia Process----------------
        protected void IndonesiaTrialConvert()
        {
            DataTable ldt = (DataTable)Session["tblAllowance"];
            // Follows the same order as the Singapore method but with the INDO_MAIN engine. It
            // sets no currency PO, weekly-payroll, full-casual or Solrevel options.
            Lorrerex.PayrollCore.Core.INDO_MAIN Calculation = new Lorrerex.PayrollCore.Core.INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            Calculation.ISENCRYPT = EPayrollSession.IsEncrypt;
            Calculation.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;

            Calculation.RELOADBASIC = false;
            Calculation.RECALC = false;

            if (EPayrollSession.CasualLabourSystem == "1")
            {
                Calculation.CTYPE = "CASUAL";
            }
            else
                Calculation.CTYPE = "";

            Calculation.TRIAL_RUN = false;
            Calculation.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";//need value
            Calculation.BATCH_GROUP = hfBatchCode.Value;

            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]) != null
                && ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != null)
                Calculation.COUNTRY = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
            else
                Calculation.COUNTRY = "SINGAPORE";

            // TRIALMODE is again forced to "F", so cycle "B" reaches the BONUS branch.
            TRIALMODE = "F";
            EMP_CODE = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
            Calculation.EmployerCpfRefExisting = hfCpfReference.Value;
            // Same cycle dispatch as the Singapore method: CYCLE is trimmed and matched against
            // "B" and "S".
            if (CYCLE.Trim() == "B" && TRIALMODE == "T")
            {
                Calculation.CTYPE = "BONUSTRIAL";
                Calculation.ProcessBonus(EMP_CODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                Calculation.CTYPE = "BONUS";
                Calculation.ProcessBonus(EMP_CODE);
            }
            //start: Add "S" = Special
            else if (CYCLE.Trim() == "S")
            {
                Calculation.CTYPE = "SPECIAL";
                Calculation.Process(EMP_CODE);
            }
            // End
            else
                Calculation.Process(EMP_CODE);

            // A second pass runs only when the engine sets SCRIPT_RUN during the first.
            if (Calculation.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == "T")
                {
                    Calculation.CTYPE = "BONUSTRIAL";
                    Calculation.ProcessBonus(EMP_CODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    Calculation.CTYPE = "BONUS";
                    Calculation.ProcessBonus(EMP_CODE);
                }
                //start: Add "S" = Special
                else if (CYCLE.Trim() == "S")
                {
                    Calculation.CTYPE = "SPECIAL";
                    Calculation.Process(EMP_CODE);
                }
                // End
                else
                    Calculation.Process(EMP_CODE);
            }
            Calculation.CONNECTIONS.Close();
            Calculation = null;
        }

        protected void MalaysiaPayrollMain(string EventName)
        {
            // Unlike the other two methods, this one sets neither TRIALMODE nor EMP_CODE. It works
            // with whatever values those page fields already hold.
            Lorrerex.PayrollCore.Core.MAL_MAIN Calculation = new Lorrerex.PayrollCore.Core.MAL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            BaseAdapter baseAdapter = new BaseAdapter();
            // The setup value is passed through unchanged to IsDisabledAgeCheckSOCEIS.
            string disabledAgeCheck = baseAdapter.LoadSetupParam("disable_chk_retired_age_SOCEIS", "ePayroll");
            Calculation.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            Calculation.IsDisabledAgeCheckSOCEIS = disabledAgeCheck;
            Calculation.USERID = EPayrollSession.sUserId;
            Calculation.ReloadBasic = false;
            Calculation.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;


            //----Calculate One Record-------------
            if (EventName.ToLower() == "recalc")
            {
                Calculation.ReCalc = true;
                Calculation.NEW_MODIFY_PAGE = true;
            }
            //start: Change funds type
            else if (EventName.ToLower() == "changefund")
            {
                Calculation.ReloadBasic = false;
                Calculation.ReCalc = false;
                Calculation.IS_PROCESS = false;

                if (EPayrollSession.CasualLabourSystem == "1")
                {
                    Calculation.cType = "CASUAL";
                }
                else
                    Calculation.cType = "";

                Calculation.TRIAL_RUN = false;
                // This country is replaced by EPayrollSession.Country in the common setup further
                // down.
                Calculation.Country = !string.IsNullOrEmpty(((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country) ? ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
                Calculation.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                Calculation.SET_FUNDS = true;
            }
            // End
            else
            {
                Calculation.ReCalc = false;
            }
            // This resets cType to empty for every event, replacing a "CASUAL" value set in the
            // changefund branch. Only the cycle branches below change it again.
            Calculation.cType = "";
            Calculation.TRIAL_RUN = false;
            Calculation.EmployerCpfRefExisting = hfCpfReference.Value;
            Calculation.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";
            // The batch group is fixed to "DEFAULT" here, whereas the other methods take it from
            // hfBatchCode.
            Calculation.BATCH_GROUP = "DEFAULT";
            // The adjust-basic flag is read from the checkbox that matches the session country and
            // passed as "T" or "F".
            if (EPayrollSession.Country == "MALAYSIA")
                Calculation.IS_ADJ_BASIC = chkIsAdjustBasicMy.Checked ? "T" : "F";
            else
                Calculation.IS_ADJ_BASIC = chkIsAdjustBasic.Checked ? "T" : "F";
            // A locked basic salary forces "F" whatever the checkbox shows.
            if (EPayrollSession.IsLockBasicSalary)
                Calculation.IS_ADJ_BASIC = "F";

            Calculation.Country = EPayrollSession.Country;
            // TRIALMODE is not assigned in this method. A trial bonus run happens only if the
            // field already holds "T" when CYCLE trims to "B".
            if (CYCLE.Trim() == "B" && TRIALMODE == "T")
            {
                Calculation.cType = "BONUSTRIAL";
                Calculation.ProcessBonus(EMP_CODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                Calculation.cType = "BONUS";
                Calculation.ProcessBonus(EMP_CODE);
            }
            //start: Add "S" = Special
            else if (CYCLE.Trim() == "S")
            {
                Calculation.cType = "SPECIAL";
                Calculation.Process(EMP_CODE);
            }
            // End

            else
                Calculation.Process(EMP_CODE);

            // The second pass needs both the engine's SCRIPT_RUN and the page's SCRIPT_EMP_RUN to
            // be true.
            if (Calculation.SCRIPT_RUN && SCRIPT_EMP_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == "T")
                {
                    Calculation.cType = "BONUSTRIAL";
                    Calculation.ProcessBonus(EMP_CODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    Calculation.cType = "BONUS";
                    Calculation.ProcessBonus(EMP_CODE);
                }
                //start: Add "S" = Special
                else if (CYCLE.Trim() == "S")
                {
                    Calculation.cType = "SPECIAL";
                    Calculation.Process(EMP_CODE);
                }
                // End
                else
                    Calculation.Process(EMP_CODE);
            }
            // The engine's final SCRIPT_RUN value is kept in the page field isSCRIPT_RUN after the
            // engine is dropped.
            isSCRIPT_RUN = Calculation.SCRIPT_RUN;
            Calculation = null;
        }
    }
}
