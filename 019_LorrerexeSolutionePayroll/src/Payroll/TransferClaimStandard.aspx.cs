/*
 * Runs a medical-claim transfer through the payroll engine for the session's period and a chosen
 * cycle, and shows the outcome on the page. Page_Load displays the session period, cycle, company
 * and query, and restricts the cycle radio list when a claim cycle is configured.
 * pbProcessStatus_RunTask takes employees from GetValidEmployeeToProcess, configures MAL_MAIN or
 * PAYROLL_MAIN by session country, validates the data, writes audit records and processes each
 * unlocked employee while streaming progress lines. It leaves a log, an error flag and a timing
 * table in Session, which btnLoadAfterProcessed_Click shows once and clears. btnClear_Click clears
 * the period and cycle in one transaction unless the period is locked.
 */
#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Solution.Shared.Constants;
using Lorrerex.Solution.Shared.Extensions;

using System.Drawing;
using EO.Web;
using System.ServiceModel;
using System.Text;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;
using Lorrerex.Web.Misc;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Runtime;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
#endregion

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class TransferClaimStandard : EPayrollBasePage
    {
        #region "Private Parameter"
        /// <summary>
        /// Refreshed from LoginSession.Period on every request by Page_Load, so it always matches
        /// the current login period rather than a value kept from an earlier postback.
        /// </summary>
        private string PERIOD = string.Empty;
        #endregion
        /// <summary>
        /// Set by Page_Load on every request. The page lifecycle runs Load before control event
        /// handlers, so pbProcessStatus_RunTask and btnClear_Click can pass this token to the audit
        /// service.
        /// </summary>
        private BO.AccessToken accesstoken;
        #region "Page Event"

        /// <summary>
        /// The label and radio-list setup runs only on the first GET. The warning check, the
        /// progress-bar maximum and the dialog scripts run on every request, postbacks included.
        /// </summary>
        protected void Page_Load(Object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            PERIOD = LoginSession.Period;

            // Payroll Processing - main process
            if (!IsPostBack)
            {


                // Drops any table cached under this key, so a fresh visit starts without rows from
                // an earlier session of the page.
                ViewState["dt_emp_process_claim"] = null;

                lblCycle.Text = LoginSession.Cycle;
                hfPeriod.Value = LoginSession.Period;
                lblPeriod.Text = LoginSession.Period;
                lblCompanySelection.Text = EPayrollSession.sCompanyCode;

                // An empty QueryCode means no query filter is selected, so the label reads ALL
                // instead of staying blank.
                if (EPayrollSession.QueryCode == string.Empty)
                    lblQuerySelection.Text = "ALL";
                else
                    lblQuerySelection.Text = EPayrollSession.QueryCode;

                
                txtStatus.Text = string.Empty;
                // Both flags are cleared on a fresh visit so btnLoadAfterProcessed_Click cannot
                // replay the log or colour of a run started on an earlier visit.
                Session["ProcessStatus"] = null;
                Session["Is_error_process"] = null;

                


                Core.BaseAdapter baseadapter = new Core.BaseAdapter();
                // An empty result means no claim cycle is configured, and the radio list is left
                // as the user's login cycle allows.
                string cycle = baseadapter.LoadSetupParam("claim_process_cycle", "ePayroll");

                lblClaimPeriod.Text = LoginSession.Period;
                // Preselects the login cycle only if the list has an item with that value.
                // Otherwise an empty string is assigned and no cycle is preselected.
                rbList.SelectedValue = rbList.Items.FindByValue(LoginSession.Cycle) != null ? LoginSession.Cycle : "";

                // Locks the choice to the configured cycle. With cycle "2" and items "1","2", item
                // "1" is disabled and deselected and item "2" is selected. If no item matches,
                // every item ends up disabled.
                if (cycle != string.Empty)
                {
                    for (int i = 0; i < rbList.Items.Count; i++)
                    {
                        if (rbList.Items[i].Value != cycle)
                        {
                            rbList.Items[i].Enabled = false;
                            rbList.Items[i].Selected = false;                            
                        }
                        else
                            rbList.Items[i].Selected = true;                        
                    }
                }
            }

            // "number_empty" is a one-shot flag. The warning is shown on this request and the flag
            // is cleared so it does not appear again on the next postback.
            if (Session["Is_error_process"] != null && Session["Is_error_process"].ToString() == "number_empty")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No of Day Encashment cannot be blank.", false, null);
                Session["Is_error_process"] = null;
            }

            // Every percentage computed in pbProcessStatus_RunTask is scaled against this maximum,
            // so the bar reaches its end when the last row is reported.
            pbProcessStatus.Maximum = 100;

            JqueryConfirmDialog(85);
            JqueryAlertBox(MessageIcon.Warning);
        }

        #endregion

        #region "Progress Event"

        /// <summary>
        /// Progress-bar task handler that does the whole run. Each exit path sets
        /// Session["ProcessStatus"] and Session["Is_error_process"] for
        /// btnLoadAfterProcessed_Click, or leaves them null. The DB adapter opened here is closed
        /// on the validation-failure, error and completion paths.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            // initialized
            Session["ProcessStatus"] = null;
            Session["Is_error_process"] = null;

            // set warning label to black color
            txtStatus.ForeColor = Color.Black;

            string lastMsg = string.Empty;

            if (lastMsg != string.Empty)
            {
                Session["ProcessStatus"] = lastMsg;
                Session["Is_error_process"] = "T";
                return;
            }

            // With no rows the handler sends -999 with the text "employeenotfound" and returns
            // before opening the adapter. The session flags stay null, so the follow-up load shows
            // no status.
            DataTable dt_employees = GetValidEmployeeToProcess();
            if (dt_employees == null || dt_employees.Rows.Count == 0)
            {
                e.UpdateProgress(-999, "employeenotfound");
                return;
            }
            string PAY_PERIOD = LoginSession.Period;
            // The processing cycle comes from the radio list, while GetValidEmployeeToProcess
            // filters on LoginSession.Cycle. When the two differ, the employee set and the cycle
            // being processed come from different sources.
            string CYCLE = rbList.SelectedValue;

            PayrollRunAdapter PROCESS_ADP = new PayrollRunAdapter();
            // From here on every return or throw is preceded by CloseDB, and the engines below
            // share this adapter's DB, connections and transactions.
            PROCESS_ADP.OpenDB();
            
            // Two-column name/value table that becomes the performance grid after the run; one row
            // is added per timing figure and per engine error.
            DataTable dtPERFORMANCE = new DataTable("PERFORMANCE1");
            dtPERFORMANCE.Columns.Add("PERFTITLE", Type.GetType("System.String"));
            dtPERFORMANCE.Columns.Add("PERFVALUE", Type.GetType("System.String"));

            DataTable dtResults = new DataTable();
            dtResults.Columns.Add("STATUS", Type.GetType("System.String"));

            Dictionary<string, string> EmpVariablesCollection = new Dictionary<string, string>();
            // Both engines are constructed on the same DB for the same period and cycle. Only the
            // one matching EPayrollSession.Country is configured and used; the same country test
            // picks the engine again in the loop and the summary.
            PAYROLL_MAIN PAYROLL = new PAYROLL_MAIN(PAY_PERIOD, CYCLE, PROCESS_ADP.DB);
            MAL_MAIN PAYROLL_MAY = new MAL_MAIN(PAY_PERIOD, CYCLE, PROCESS_ADP.DB);

            int nRow = 0;
            int totalEmployee = 0;
            StringBuilder _sbMsg = new StringBuilder();
            DataTable dtCalendar;
            DataSet dsErrList = new DataSet();

            #region DATA CHECKING


            // Set by any failing validation category below. The data checks all run first so every
            // problem is logged before the run is abandoned.
            bool sError = false;

            // Malaysia branch: configures MAL_MAIN using its mixed-case members. The other branch
            // fills the same settings on PAYROLL_MAIN's upper-case members, plus a few that only
            // that engine receives.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                string cPremiumCompCode = EPayrollSession.sCompanyProfileCode;

                // Only the session value "1" enables this option; any other value, including
                // empty, leaves it off.
                PAYROLL_MAY.TORMENEX_ENABLED = (EPayrollSession.Payroll_Custom_TORMENEX == "1");

                _PPARA_OT dtEntOTPara = new _PPARA_OT(PROCESS_ADP.CONNECTIONS, PROCESS_ADP.TRANSACTIONS);
                // The company's OT parameter rows are passed as a table only when LoadAll
                // succeeds. Otherwise Temp_Results_OTTable keeps whatever MAL_MAIN starts with.
                if (dtEntOTPara.LoadAll(cPremiumCompCode))
                {
                    PAYROLL_MAY.Temp_Results_OTTable = dtEntOTPara.GetDataSet.Tables[0];
                }
                dtEntOTPara.Dispose();

                _PAYPARA1 dtEntPayPara = new _PAYPARA1(PROCESS_ADP.CONNECTIONS, PROCESS_ADP.TRANSACTIONS);
                // The company profile code must be non-null, non-empty and found by LoadByKey. If
                // any of these fails, the else block assigns neutral defaults (empty strings,
                // zeros, false) instead of parameter values.
                if (cPremiumCompCode != null && cPremiumCompCode != "" && dtEntPayPara.LoadByKey(cPremiumCompCode))
                {
                    PAYROLL_MAY.Hire_Terminate_Prorate = dtEntPayPara.HIRE_TERMINATE_PRORATE.Trim();
                    PAYROLL_MAY.Hire_Trmt_FlatDay = dtEntPayPara.HIRE_TRMT_FLATDAY;
                    PAYROLL_MAY.Is_Hire_Trmt_Prorate = dtEntPayPara.IS_HIRE_TRMT_PRORATE.Trim();
                    PAYROLL_MAY.MVC = dtEntPayPara.MVC.Trim();
                    PAYROLL_MAY.Subject_NPL = dtEntPayPara.SUBJECT_NPL.Trim();
                    PAYROLL_MAY.cAudit = dtEntPayPara.AUDIT;
                    PAYROLL_MAY.CODE1 = dtEntPayPara.CODE1.Trim();
                    // CODE10 is checked for null or empty before trimming, so a missing value
                    // becomes an empty string.
                    PAYROLL_MAY.CODE10 = !string.IsNullOrEmpty(dtEntPayPara.CODE10) ? dtEntPayPara.CODE10.Trim() : "";
                    PAYROLL_MAY.OT_Ceiling_Basic = dtEntPayPara.OT_CEILING_BASIC.Trim();
                    PAYROLL_MAY.OT_Ceiling_Max = dtEntPayPara.OT_CEILING_MAX;
                    PAYROLL_MAY.OT_Ceiling_Min = dtEntPayPara.OT_CEILING_MIN;
                    PAYROLL_MAY.CODE6 = dtEntPayPara.CODE6.Trim();
                    PAYROLL_MAY.Premium = dtEntPayPara.PREMIUM.ToString();
                    PAYROLL_MAY.CP38_Code = dtEntPayPara.CP38_CODE.Trim();
                    PAYROLL_MAY.Prorate_Allw_FMLR = dtEntPayPara.PRORATE_ALLW_FMLR.Trim();
                    PAYROLL_MAY.CODE15 = dtEntPayPara.CODE15.Trim();
                    PAYROLL_MAY.CODE12 = dtEntPayPara.CODE12.Trim();
                    PAYROLL_MAY.IS_MID_DEDUCT_EPF = dtEntPayPara.DEDUCT_MID_EPF.Trim();
                    PAYROLL_MAY.IS_MID_DEDUCT_EIS = dtEntPayPara.DEDUCT_MID_EIS.Trim();
                    PAYROLL_MAY.IS_MID_DEDUCT_SOCSO = dtEntPayPara.DEDUCT_MID_SOCSO.Trim();
                    PAYROLL_MAY.IsIncPreFixs = dtEntPayPara.ISINCPREFIXS.Trim();
                    PAYROLL_MAY.CODE4 = dtEntPayPara.CODE4.Trim();
                    PAYROLL_MAY.CODE2 = dtEntPayPara.CODE2.Trim();
                    PAYROLL_MAY.OEA_IRA = dtEntPayPara.OEA_IRA.Trim();
                    PAYROLL_MAY.MSOMax = dtEntPayPara.MSOMAX;
                    PAYROLL_MAY.MSOAddMax = dtEntPayPara.MSOADDMAX;
                    PAYROLL_MAY.Add_Fund = dtEntPayPara.ADDFUND.Trim();
                    PAYROLL_MAY.Is_Fix_GRP = dtEntPayPara.IS_FIX_GRP.Trim();
                    PAYROLL_MAY.Is_Fix_NPL = dtEntPayPara.IS_FIX_NPL.Trim();
                    PAYROLL_MAY.Shf_Avg_Mth = dtEntPayPara.SHF_AVG_MTH;
                    PAYROLL_MAY.Is_Premium_GRP = dtEntPayPara.IS_PREMIUM_GRP.Trim();
                    PAYROLL_MAY.RestDay_OT = dtEntPayPara.RESTDAY_OT.Trim();
                    PAYROLL_MAY.RestDay_Fund = dtEntPayPara.RESTDAY_FUND.Trim();
                    PAYROLL_MAY.RestDay_NPL = dtEntPayPara.RESTDAY_NPL.Trim();
                    PAYROLL_MAY.OT_Hrs_Ceiling = dtEntPayPara.OT_HRS_CEILING;
                    PAYROLL_MAY.Link_Leave = dtEntPayPara.LINK_LEAVE;
                    PAYROLL_MAY.LINK_CLAIM = dtEntPayPara.LINK_CLAIM;
                    PAYROLL_MAY.CODE5 = dtEntPayPara.CODE5.Trim();
                    PAYROLL_MAY.IS_MALAYSIA_PAYROLL = dtEntPayPara.IS_MALAYSIA_PAYROLL.Trim();
                    // Script injection is on only when ENABLE_SC_INJECT trims to exactly "T". This
                    // flag later triggers a second Process call for formula-run employees.
                    PAYROLL_MAY.SCRIPT_RUN = dtEntPayPara.ENABLE_SC_INJECT.Trim() == "T";
                    PAYROLL_MAY.ANNUALCODE = dtEntPayPara.ANNUALCODE.Trim();
                    PAYROLL_MAY.nAccumNVC = dtEntPayPara.NVCROUND;
                    PAYROLL_MAY.Local_Curr_Code = dtEntPayPara.LOCAL_CURR_CODE.Trim();
                    PAYROLL_MAY.DaysPerUser = dtEntPayPara.CODE16.Trim() == string.Empty ? 0 : Convert.ToDouble(dtEntPayPara.CODE16);
                    PAYROLL_MAY.Auto_BAOT = dtEntPayPara.AUTO_BAOT;
                    PAYROLL_MAY.IS_XMONTH = Convert.ToBoolean(dtEntPayPara.IS_XMONTH);
                    PAYROLL_MAY.PRORATE_ALLW_FMLRX = dtEntPayPara.PRORATE_ALLW_FMLRX.Trim();
                    // ENABLE_CFUND is checked for null with "is object" before Trim, so a null
                    // column becomes an empty string.
                    PAYROLL_MAY.ENABLE_CFUND = (dtEntPayPara.ENABLE_CFUND is object ? dtEntPayPara.ENABLE_CFUND.Trim() : string.Empty);
                }
                else // not CP process
                {
                    //default parameter for not in CP
                    PAYROLL_MAY.Hire_Terminate_Prorate = "";
                    PAYROLL_MAY.Hire_Trmt_FlatDay = 0;
                    PAYROLL_MAY.Is_Hire_Trmt_Prorate = "";
                    PAYROLL_MAY.MVC = "";
                    PAYROLL_MAY.Subject_NPL = "";
                    PAYROLL_MAY.cAudit = "";
                    PAYROLL_MAY.CODE1 = "";
                    PAYROLL_MAY.OT_Ceiling_Basic = "";
                    PAYROLL_MAY.OT_Ceiling_Max = 0;
                    PAYROLL_MAY.OT_Ceiling_Min = 0;
                    PAYROLL_MAY.CODE6 = "";
                    PAYROLL_MAY.Premium = "";
                    PAYROLL_MAY.CP38_Code = "";
                    PAYROLL_MAY.Prorate_Allw_FMLR = "";
                    PAYROLL_MAY.CODE15 = "";
                    PAYROLL_MAY.CODE12 = "";
                    PAYROLL_MAY.IS_MID_DEDUCT_EPF = "";
                    PAYROLL_MAY.IS_MID_DEDUCT_EIS = "";
                    PAYROLL_MAY.IS_MID_DEDUCT_SOCSO = "";
                    PAYROLL_MAY.IsIncPreFixs = "";
                    PAYROLL_MAY.CODE4 = "";
                    PAYROLL_MAY.CODE2 = "";
                    PAYROLL_MAY.OEA_IRA = "";
                    PAYROLL_MAY.MSOMax = 0;
                    PAYROLL_MAY.MSOAddMax = 0;
                    PAYROLL_MAY.Add_Fund = "";
                    PAYROLL_MAY.Is_Fix_GRP = "";
                    PAYROLL_MAY.Shf_Avg_Mth = 0;
                    PAYROLL_MAY.Is_Premium_GRP = "";
                    PAYROLL_MAY.RestDay_OT = "";
                    PAYROLL_MAY.RestDay_Fund = "";
                    PAYROLL_MAY.RestDay_NPL = "";
                    PAYROLL_MAY.OT_Hrs_Ceiling = 0;
                    PAYROLL_MAY.Link_Leave = "";
                    PAYROLL_MAY.LINK_CLAIM = "";
                    PAYROLL_MAY.CODE5 = "";
                    PAYROLL_MAY.IS_MALAYSIA_PAYROLL = "";
                    PAYROLL_MAY.SCRIPT_RUN = false;
                    PAYROLL_MAY.ANNUALCODE = "";
                    PAYROLL_MAY.nAccumNVC = 0;
                    PAYROLL_MAY.Local_Curr_Code = "";
                    PAYROLL_MAY.ENABLE_CFUND = string.Empty;
                    PAYROLL_MAY.IS_XMONTH = false;
                    PAYROLL_MAY.PRORATE_ALLW_FMLRX = "";
                }
                dtEntPayPara.Dispose();

                // The engine takes this setting as the string "1" or "0", not a bool.
                PAYROLL_MAY.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";

                // Handing the adapter's connection and transaction objects to the engine makes its
                // reads and writes go through the same connection the adapter opened.
                PAYROLL_MAY.CONNECTIONS = PROCESS_ADP.CONNECTIONS;
                PAYROLL_MAY.TRANSACTIONS = PROCESS_ADP.TRANSACTIONS;

                PAYROLL_MAY.Country = EPayrollSession.Country;
                // ProcessType "0", ReCalc false and TRIAL_RUN false are fixed settings for this
                // page. Only the batch group "DEFAULT" is processed.
                PAYROLL_MAY.ProcessType = "0";
                PAYROLL_MAY.ReCalc = false;
                PAYROLL_MAY.TRIAL_RUN = false;
                PAYROLL_MAY.BATCH_GROUP = "DEFAULT";
                PAYROLL_MAY.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                PAYROLL_MAY.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                PAYROLL_MAY.Company = EPayrollSession.sCompanyCode;
                PAYROLL_MAY.CompanyCode = EPayrollSession.sCompanyCode;
                PAYROLL_MAY.IsGross = false;
                PAYROLL_MAY.CUSTOMIZE_COMPANY = "";
                nRow = 1;

                // The department mapping field and user id come from the login session, so results
                // depend on who starts the run.
                PAYROLL_MAY.cMapField = LoginSession.DeptMapField;
                PAYROLL_MAY.USERID = EPayrollSession.sUserId;
                // ReloadBasic is set to true for every run started here.
                PAYROLL_MAY.ReloadBasic = true;
            }
            else
            {
                // Setting to Payroll Processing Main
                string cPremiumCompCode = EPayrollSession.sCompanyProfileCode;

                // Set here before the parameters are loaded and assigned true again further down;
                // the value the engine sees is true either way.
                PAYROLL.DO_SPEED_UP_CPF = true;
                PAYROLL.TORMENEX_ENABLED = (EPayrollSession.Payroll_Custom_TORMENEX == "1");

                // OT parameters
                _PPARA_OT dtEntOTPara = new _PPARA_OT(PROCESS_ADP.CONNECTIONS, PROCESS_ADP.TRANSACTIONS);
                // Same OT-parameter load as the Malaysia branch, but the table goes to
                // COMPANYOTTABLE and is cast explicitly to DataTable.
                if (dtEntOTPara.LoadAll(cPremiumCompCode))
                {
                    PAYROLL.COMPANYOTTABLE = (DataTable)(dtEntOTPara.GetDataSet.Tables[0]);
                }
                dtEntOTPara.Dispose();

                // Payroll parameters

                _PAYPARA1 dtEntPayPara = new _PAYPARA1(PROCESS_ADP.CONNECTIONS, PROCESS_ADP.TRANSACTIONS);
                // Same guard as the Malaysia branch. This branch also copies CODE7, DEDUCT_MID_CPF
                // and the five extra deduct codes.
                if (cPremiumCompCode != null && cPremiumCompCode != "" && dtEntPayPara.LoadByKey(cPremiumCompCode))
                {
                    PAYROLL.HIRE_TERMINATE_PRORATE = dtEntPayPara.HIRE_TERMINATE_PRORATE.Trim();
                    PAYROLL.HIRE_TRMT_FLATDAY = dtEntPayPara.HIRE_TRMT_FLATDAY;
                    PAYROLL.IS_HIRE_TRMT_PRORATE = dtEntPayPara.IS_HIRE_TRMT_PRORATE.Trim();
                    PAYROLL.MVC = dtEntPayPara.MVC.Trim();
                    PAYROLL.SUBJECT_NPL = dtEntPayPara.SUBJECT_NPL.Trim();
                    PAYROLL.AUDIT = dtEntPayPara.AUDIT;
                    PAYROLL.CODE1 = dtEntPayPara.CODE1.Trim();
                    PAYROLL.CODE10 = !string.IsNullOrEmpty(dtEntPayPara.CODE10) ? dtEntPayPara.CODE10.Trim() : "";
                    PAYROLL.OT_CEILING_BASIC = dtEntPayPara.OT_CEILING_BASIC.Trim();
                    PAYROLL.OT_CEILING_MAX = dtEntPayPara.OT_CEILING_MAX;
                    PAYROLL.OT_CEILING_MIN = dtEntPayPara.OT_CEILING_MIN;
                    PAYROLL.CODE6 = dtEntPayPara.CODE6.Trim();
                    PAYROLL.CODE7 = dtEntPayPara.CODE7.Trim();
                    PAYROLL.PREMIUM = dtEntPayPara.PREMIUM.ToString();
                    PAYROLL.CP38_CODE = dtEntPayPara.CP38_CODE.Trim();
                    PAYROLL.PRORATE_ALLW_FMLR = dtEntPayPara.PRORATE_ALLW_FMLR.Trim();
                    PAYROLL.CODE15 = dtEntPayPara.CODE15.Trim();
                    PAYROLL.CODE12 = dtEntPayPara.CODE12.Trim();
                    PAYROLL.DEDUCT_MID_CPF = dtEntPayPara.DEDUCT_MID_CPF.Trim();
                    PAYROLL.ISINCPREFIXS = dtEntPayPara.ISINCPREFIXS.Trim();
                    PAYROLL.CODE4 = dtEntPayPara.CODE4.Trim();
                    PAYROLL.CODE2 = dtEntPayPara.CODE2.Trim();
                    PAYROLL.OEA_IRA = dtEntPayPara.OEA_IRA.Trim();
                    PAYROLL.MSOMAX = dtEntPayPara.MSOMAX;
                    PAYROLL.MSOADDMAX = dtEntPayPara.MSOADDMAX;
                    PAYROLL.ADD_FUND = dtEntPayPara.ADDFUND.Trim();
                    PAYROLL.IS_FIX_GRP = dtEntPayPara.IS_FIX_GRP.Trim();
                    PAYROLL.IS_FIX_NPL = dtEntPayPara.IS_FIX_NPL.Trim();
                    PAYROLL.SHF_AVG_MTH = dtEntPayPara.SHF_AVG_MTH;
                    PAYROLL.IS_PREMIUM_GRP = dtEntPayPara.IS_PREMIUM_GRP.Trim();
                    PAYROLL.RESTDAY_OT = dtEntPayPara.RESTDAY_OT.Trim();
                    PAYROLL.RESTDAY_FUND = dtEntPayPara.RESTDAY_FUND.Trim();
                    PAYROLL.RESTDAY_NPL = dtEntPayPara.RESTDAY_NPL.Trim();
                    PAYROLL.OT_HRS_CEILING = dtEntPayPara.OT_HRS_CEILING;
                    Core.BaseAdapter adp = new Core.BaseAdapter();
                    // Two setup switches read through a fresh BaseAdapter. Each is true only when
                    // the stored value is exactly "1", and both are read only when pay parameters
                    // loaded.
                    PAYROLL.IS_CUSTOM_COMPANY_OT_CAPPING = (adp.LoadSetupParam("company_ot_capping", "ePayroll") == "1");
                    PAYROLL.IS_USE_EMPLOYEE_WORKINGHOURS = (adp.LoadSetupParam("is_use_employee_workinghours", "ePayroll") == "1");
                    PAYROLL.LINK_LEAVE = dtEntPayPara.LINK_LEAVE;
                    PAYROLL.LINK_CLAIM = dtEntPayPara.LINK_CLAIM;
                    PAYROLL.CODE5 = dtEntPayPara.CODE5.Trim();
                    PAYROLL.IS_MALAYSIA_PAYROLL = dtEntPayPara.IS_MALAYSIA_PAYROLL.Trim();
                    PAYROLL.SCRIPT_RUN = dtEntPayPara.ENABLE_SC_INJECT.Trim() == "T";
                    PAYROLL.ANNUALCODE = dtEntPayPara.ANNUALCODE.Trim();
                    PAYROLL.NVCROUND = dtEntPayPara.NVCROUND;
                    PAYROLL.LOCAL_CURR_CODE = dtEntPayPara.LOCAL_CURR_CODE.Trim();
                    PAYROLL.DAYS_PER_USER = dtEntPayPara.CODE16.Trim() == string.Empty ? 0 : Convert.ToDouble(dtEntPayPara.CODE16);
                    PAYROLL.Auto_BAOT = dtEntPayPara.AUTO_BAOT;
                    PAYROLL.IS_XMONTH = Convert.ToBoolean(dtEntPayPara.IS_XMONTH);
                    PAYROLL.PRORATE_ALLW_FMLRX = dtEntPayPara.PRORATE_ALLW_FMLRX.Trim();
                    PAYROLL.ENABLE_CFUND = (dtEntPayPara.ENABLE_CFUND is object ? dtEntPayPara.ENABLE_CFUND.Trim() : string.Empty);

                    // The five extra deduct codes are assigned only when pay parameters load. The
                    // default branch does not touch them, so they keep PAYROLL_MAIN's initial
                    // values.
                    PAYROLL.DEDUCT_CODE1 = dtEntPayPara.EXTRA_CODE1;
                    PAYROLL.DEDUCT_CODE2 = dtEntPayPara.EXTRA_CODE2;
                    PAYROLL.DEDUCT_CODE3 = dtEntPayPara.EXTRA_CODE3;
                    PAYROLL.DEDUCT_CODE4 = dtEntPayPara.EXTRA_CODE4;
                    PAYROLL.DEDUCT_CODE5 = dtEntPayPara.EXTRA_CODE5;
                }
                else // not CP process
                {
                    //default parameter for not in CP
                    PAYROLL.HIRE_TERMINATE_PRORATE = "";
                    PAYROLL.HIRE_TRMT_FLATDAY = 0;
                    PAYROLL.IS_HIRE_TRMT_PRORATE = "";
                    PAYROLL.MVC = "";
                    PAYROLL.SUBJECT_NPL = "";
                    PAYROLL.AUDIT = "";
                    PAYROLL.CODE1 = "";
                    PAYROLL.OT_CEILING_BASIC = "";
                    PAYROLL.OT_CEILING_MAX = 0;
                    PAYROLL.OT_CEILING_MIN = 0;
                    PAYROLL.CODE6 = "";
                    PAYROLL.PREMIUM = "";
                    PAYROLL.CP38_CODE = "";
                    PAYROLL.PRORATE_ALLW_FMLR = "";
                    PAYROLL.CODE15 = "";
                    PAYROLL.CODE12 = "";
                    PAYROLL.DEDUCT_MID_CPF = "";
                    PAYROLL.ISINCPREFIXS = "";
                    PAYROLL.CODE4 = "";
                    PAYROLL.CODE2 = "";
                    PAYROLL.CODE10 = "";
                    PAYROLL.OEA_IRA = "";
                    PAYROLL.MSOMAX = 0;
                    PAYROLL.MSOADDMAX = 0;
                    PAYROLL.ADD_FUND = "";
                    PAYROLL.IS_FIX_GRP = "";
                    PAYROLL.SHF_AVG_MTH = 0;
                    PAYROLL.IS_PREMIUM_GRP = "";
                    PAYROLL.RESTDAY_OT = "";
                    PAYROLL.RESTDAY_FUND = "";
                    PAYROLL.RESTDAY_NPL = "";
                    PAYROLL.OT_HRS_CEILING = 0;
                    PAYROLL.LINK_LEAVE = "";
                    PAYROLL.LINK_CLAIM = "";
                    PAYROLL.CODE5 = "";
                    PAYROLL.IS_MALAYSIA_PAYROLL = "";
                    PAYROLL.SCRIPT_RUN = false;
                    PAYROLL.ANNUALCODE = "";
                    PAYROLL.NVCROUND = 0;
                    PAYROLL.LOCAL_CURR_CODE = "";
                    PAYROLL.ENABLE_CFUND = string.Empty;
                    PAYROLL.IS_XMONTH = false;
                    PAYROLL.PRORATE_ALLW_FMLRX = "";
                }
                dtEntPayPara.Dispose();

                PAYROLL.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";

                PAYROLL.CONNECTIONS = PROCESS_ADP.CONNECTIONS;
                PAYROLL.TRANSACTIONS = PROCESS_ADP.TRANSACTIONS;

                // Encryption and country are copied from the session for this engine only;
                // MAL_MAIN receives the country but no encryption flag.
                PAYROLL.ISENCRYPT = EPayrollSession.IsEncrypt;
                PAYROLL.COUNTRY = EPayrollSession.Country;

                PAYROLL.TRIAL_RUN = false;
                PAYROLL.BATCH_GROUP = "DEFAULT";
                PAYROLL.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                PAYROLL.PROCESSTYPE = "0";
                PAYROLL.RECALC = false;
                // The multi-currency mode string is passed through; the value "MULTI" also enables
                // the currency and exchange-rate checks during validation.
                PAYROLL.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                PAYROLL.IsCurrencyPO = EPayrollSession.IsCurrencyPO;

                PAYROLL.TRIAL_RUN = false;
                PAYROLL.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                PAYROLL.COMPANY = EPayrollSession.sCompanyCode;
                PAYROLL.COMPANYCODE = EPayrollSession.sCompanyCode;
                PAYROLL.DO_SPEED_UP_CPF = true;
                PAYROLL.ISGROSS = false;

                PAYROLL.CUSTOMIZE_COMPANY = "";

                nRow = 1;
                PAYROLL.LoginCompany = LoginSession.Company;
                PAYROLL.DeptMapField = LoginSession.DeptMapField;
                PAYROLL.USERID = EPayrollSession.sUserId;

                PAYROLL.RELOADBASIC = true;
                // The prorate-allowance checkbox is wired only into PAYROLL_MAIN, so it has no
                // effect when the session country is MALAYSIA.
                PAYROLL.TransferClaimProrateAllowance = chkIsProrate.Checked;
            }

            #endregion

            #region VALIDATION 

            // Progress 0 with a text line starts the validation log on the bar. Each category
            // below restarts the percentage at 0 and climbs to the maximum.
            e.UpdateProgress(0, "Data validation in progress..\r\n" + "----------------------------------------");
            _sbMsg.Append("Payroll Engine Data Validation Check/ Error log.\r\n"
                + "===============================\r\n\r\n");

            // A false return means validation itself failed, not that data errors were found. The
            // adapter is closed and its ErrMsg is thrown, so no session status is written. Data
            // errors come back in dsErrList instead.
            if (!PROCESS_ADP.ValidateEmployeeBeforeProcess(dt_employees, ref dsErrList, PAY_PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE) == true)
            {
                PROCESS_ADP.CloseDB();
                throw new Exception(PROCESS_ADP.ErrMsg);
            }

            // Each category table holds one row per offending employee with an EMP_NO column. The
            // named tables are read only when the set contains at least one table.
            if (dsErrList.Tables.Count > 0)
            {
                dtCalendar = new DataTable();
                dtCalendar = dsErrList.Tables["dt_calendar"];
                if (dtCalendar.Rows.Count > 0) //Not a Calendar payroll, working calendar is not set
                {
                    _sbMsg.Append("Employee working calendar missing.\r\n" + "--------------------------------------------" + "\r\n");
                    e.UpdateProgress(0, "Employee working calendar missing.\r\n--------------------------------------------\r\n");
                    for (int i1 = 0; i1 < dtCalendar.Rows.Count; i1++)
                    {
                        _sbMsg.Append("@" + (i1 + 1).ToString() + " : Employee Code [" + dtCalendar.Rows[i1]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n\r\n");
                        // Progress is row number times the maximum over the category count, e.g.
                        // the third of four rows reports 3 * 100 / 4 = 75.
                        int nStatus = Convert.ToInt32((i1 + 1) * pbProcessStatus.Maximum / dtCalendar.Rows.Count);
                        e.UpdateProgress(nStatus, "@" + (i1 + 1).ToString() + " : Employee Code [" + dtCalendar.Rows[i1]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n");
                        sError = true;
                    }
                }

                dtCalendar = new DataTable();
                // The variable is reused for each category table; here the rows are employees
                // whose CPF/levy setting is blank.
                dtCalendar = dsErrList.Tables["dt_fund"];
                if (dtCalendar.Rows.Count > 0)
                {
                    e.UpdateProgress(0, "\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                    _sbMsg.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                    for (int i1 = 0; i1 < dtCalendar.Rows.Count; i1++)
                    {
                        _sbMsg.Append("@" + (i1 + 1).ToString() + " : Employee Code [" + dtCalendar.Rows[i1]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                        int nStatus = Convert.ToInt32((i1 + 1) * pbProcessStatus.Maximum / dtCalendar.Rows.Count);
                        e.UpdateProgress(nStatus, "@" + (i1 + 1).ToString() + " : Employee Code [" + dtCalendar.Rows[i1]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n");
                        sError = true;
                    }
                }

                dtCalendar = new DataTable();
                // Rows are employees whose bank allocation percentages do not add up to 100.
                dtCalendar = dsErrList.Tables["dt_bank"];
                if (dtCalendar.Rows.Count > 0)
                {
                    e.UpdateProgress(0, "\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                    _sbMsg.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                    for (int i1 = 0; i1 < dtCalendar.Rows.Count; i1++)
                    {
                        _sbMsg.Append("@" + (i1 + 1).ToString() + " : Employee Code [" + dtCalendar.Rows[i1]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                        int nStatus = Convert.ToInt32((i1 + 1) * pbProcessStatus.Maximum / dtCalendar.Rows.Count);
                        e.UpdateProgress(nStatus, "@" + (i1 + 1).ToString() + " : Employee Code [" + dtCalendar.Rows[i1]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n");
                        sError = true;
                    }
                }

                // Currency and exchange-rate checks run only in multi-currency mode.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dtCalendar = new DataTable();
                    dtCalendar = dsErrList.Tables["dt_Currency"];
                    if (dtCalendar.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                        _sbMsg.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                        for (int i1 = 0; i1 < dtCalendar.Rows.Count; i1++)
                        {
                            _sbMsg.Append("@" + (i1 + 1).ToString() + " : Employee Code [" + dtCalendar.Rows[i1]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                            int nStatus = Convert.ToInt32((i1 + 1) * pbProcessStatus.Maximum / dtCalendar.Rows.Count);
                            e.UpdateProgress(nStatus, "@" + (i1 + 1).ToString() + " : Employee Code [" + dtCalendar.Rows[i1]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n");
                            sError = true;
                        }
                    }

                    dtCalendar = new DataTable();
                    dtCalendar = dsErrList.Tables["dt_ExRate"];
                    // Unlike the other categories, this one fails when the table is missing or
                    // empty, because an empty table means no exchange rate exists for the period.
                    // No per-employee lines are written.
                    if (dtCalendar == null || dtCalendar.Rows.Count == 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                        _sbMsg.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");

                        sError = true;
                    }
                }
            }

            // Any failed category ends the run before any employee is processed. The log goes to
            // Session with flag "T", which btnLoadAfterProcessed_Click shows in red.
            if (sError)
            {
                _sbMsg.Append("\r\n*Please update employee data accordingly and re-process the payroll. Remember to double check the affected employee’s payroll");

                Session["ProcessStatus"] = _sbMsg;

                PROCESS_ADP.CloseDB();
                Session["Is_error_process"] = "T";
                return;
            }
            else
                e.UpdateProgress(0, "...");


            e.UpdateProgress(0, "\r\nData validation process completed...\r\n");
            #endregion
            //Validation complete, process starting

            e.UpdateProgress(0, "Payroll processing start...\r\n");
            // After validation passes, the flag is reset and the log restarts, so the success log
            // holds only processing lines.
            Session["Is_error_process"] = null;
            _sbMsg = new StringBuilder();

            #region "AUDIT TRAIL"

            // Save audit trails for audit report!
            AuditService.AuditBALClient objauditbal = new AuditService.AuditBALClient();
            // One audit row is written per run, under table P_HTRX, recording the chosen cycle in
            // FieldName and whether an ad-hoc query was used.
            BO.Audit auditobj = new BO.Audit();

            auditobj.Period.Value = LoginSession.Period;
            auditobj.Cycle.Code = LoginSession.Cycle;
            auditobj.TableName = "P_HTRX";
            auditobj.FieldName = "Medical Claim Transfer (" + rbList.SelectedValue + ")";
            auditobj.NewValue = "";
            auditobj.User.UserID = EPayrollSession.sUserId;
            auditobj.TranStamp = DateTime.Now;
            auditobj.Operation = "PROCESS";
            auditobj.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
            objauditbal.InsertAuditMain(auditobj, this.accesstoken);

            // A second audit row is written when either the ad-hoc or the user query is non-empty.
            // OldValue and NewValue only mark which kinds were present, and the full query text
            // goes into Otherdesciption.
            if (EPayrollSession.XQuery != string.Empty || EMSGlobal.UserQuery() != string.Empty)
            {
                auditobj = new BO.Audit();
                auditobj.Period.Value = LoginSession.Period;
                auditobj.Cycle.Code = LoginSession.Cycle;
                auditobj.TableName = "P_HTRX";
                auditobj.FieldName = "QUERY FILTERED.";
                auditobj.OldValue = !string.IsNullOrEmpty(EPayrollSession.UQuery) && (EPayrollSession.UQuery.Trim() != "") ? "UQUERY" : "";
                auditobj.NewValue = !string.IsNullOrEmpty(EPayrollSession.XQuery) && (EPayrollSession.XQuery.Trim() != "") ? "XQUERY" : "";
                auditobj.User.UserID = EPayrollSession.sUserId;
                auditobj.TranStamp = DateTime.Now;
                auditobj.Operation = "PROCESS";
                auditobj.Otherdesciption = EMSGlobal.UserQuery() + EPayrollSession.XQuery;
                objauditbal.InsertAuditMain(auditobj, this.accesstoken);
            }
            #endregion

            bool blnIsLocked = false;
            int nError = 0;

            // Used only for its isNumeric check on the GENERATEDB4 column.
            Library l = new Library();

            int ProgressRow = dt_employees.Rows.Count;

            // nRow counts from 1 for display, while row access uses nRow - 1. It reuses the
            // variable the configuration blocks assigned.
            for (nRow = 1; nRow <= dt_employees.Rows.Count; nRow++)
            {
                // Percent of rows done, scaled to the maximum. For row 3 of 8, 3 / 8 * 100 = 37.5,
                // and Convert.ToInt32 rounds half to even, giving 38.
                double fPercent = (Convert.ToDouble(nRow) / Convert.ToDouble(dt_employees.Rows.Count)) * pbProcessStatus.Maximum;
                var intPercent = Convert.ToInt32(fPercent);
                string strEmpNo = dt_employees.Rows[nRow - 1]["EMP_NO"].ToString().Trim();
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    // A stop request clears the stored performance table, closes the engine
                    // connection and the adapter, and leaves the loop. The summary code below
                    // still runs with the counts reached so far.
                    if (e.IsStopped)
                    {
                        Session["PERFORMANCE"] = null;
                        PAYROLL_MAY.CONNECTIONS.Close();
                        PROCESS_ADP.CloseDB();
                        break;
                    }

                    blnIsLocked = false;

                    // GENERATEDB4 must parse as a number and be greater than zero to mark the
                    // employee as having pay transactions already. For example "2" gives true,
                    // while "0", blank or text give false.
                    if (l.isNumeric(dt_employees.Rows[nRow - 1]["GENERATEDB4"].ToString(), System.Globalization.NumberStyles.Number))
                        PAYROLL_MAY.PayTrxGeneratedB4 = (Convert.ToDouble(dt_employees.Rows[nRow - 1]["GENERATEDB4"]) > 0);
                    else
                        PAYROLL_MAY.PayTrxGeneratedB4 = false;

                    // When the engine company is "ALL", a company-wide lock for the country,
                    // period and employee is checked first.
                    if (!string.IsNullOrEmpty(PAYROLL_MAY.Company) && (PAYROLL_MAY.Company.Trim().ToUpper() == "ALL"))
                    {
                        if (PROCESS_ADP.GetLockPeriodValue(PAYROLL_MAY.Company, PAYROLL_MAY.Country, PAY_PERIOD, strEmpNo))
                            blnIsLocked = true;
                    }

                    // If no company lock was found, a cycle-level lock for this employee is
                    // checked. Either lock skips the employee.
                    if (blnIsLocked == false)
                    {
                        if (PROCESS_ADP.GetLockPeriodValueByEmpNo(CYCLE, PAY_PERIOD, strEmpNo))
                            blnIsLocked = true;
                    }

                    // A skipped employee still gets a row in dtResults, but its STATUS is left
                    // empty.
                    if (blnIsLocked)
                    {
                        // Lock period then skip
                        DataRow dr = dtResults.NewRow();
                        e.UpdateProgress(intPercent, "@" + nRow.ToString() + " : Employee Code[" + strEmpNo + "] - Skipped (LOCKED)\r\n");
                        _sbMsg.Append("@" + nRow.ToString() + " : Employee Code[" + strEmpNo + "] - Skipped (LOCKED)\r\n\r\n");
                        dtResults.Rows.Add(dr);
                    }
                    else
                    {
                        DataRow dr = dtResults.NewRow();

                        // The "MED" argument is passed on every Process call in this file.
                        PAYROLL_MAY.Process(dt_employees.Rows[nRow - 1], "MED");

                        // With script injection on, formula-run employees are processed a second
                        // time. ProcessedEmployees is restored to its value before the repeat, so
                        // any increment the second pass makes is dropped.
                        if (PAYROLL_MAY.SCRIPT_RUN)
                        {
                            if (PROCESS_ADP.IsFormulaRunEmployee(strEmpNo, PAY_PERIOD, CYCLE, PAYROLL_MAY.BATCH_GROUP, false, false))
                            {
                                int np = PAYROLL_MAY.ProcessedEmployees;
                                PAYROLL_MAY.Process(dt_employees.Rows[nRow - 1], "MED");
                                PAYROLL_MAY.ProcessedEmployees = np;
                            }
                        }

                        // sEmpStatus is the engine's text for the last employee processed, and
                        // becomes both the log line and the progress line.
                        dr["STATUS"] = PAYROLL_MAY.sEmpStatus;
                        dtResults.Rows.Add(dr);

                        _sbMsg.Append("@" + nRow.ToString() + " : " + dr["STATUS"].ToString() + "\r\n\r\n");
                        e.UpdateProgress(intPercent, "@" + nRow.ToString() + " : " + dr["STATUS"].ToString() + "\r\n");
                    }
                    // Dictionary.Add throws on a repeated key, so each EMP_NO must appear only
                    // once in dt_employees or the run stops with an exception.
                    EmpVariablesCollection.Add(strEmpNo, PAYROLL_MAY.EmployeeResults);
                    // Set to the full row count on each pass. It stays 0 only if the loop breaks
                    // on its first row, and it feeds the "Total Employee(s)" figure rather than
                    // the engine's count.
                    totalEmployee = dt_employees.Rows.Count;

                }
                else
                {
                    // Same per-row steps as the Malaysia branch: stop check, GENERATEDB4 flag, the
                    // two lock checks, Process with the optional repeat, then status and results.
                    // They run against PAYROLL_MAIN's members.
                    if (e.IsStopped)
                    {
                        Session["PERFORMANCE"] = null;
                        PAYROLL.CONNECTIONS.Close();
                        PROCESS_ADP.CloseDB();
                        break;
                    }

                    blnIsLocked = false;
                    if (l.isNumeric(dt_employees.Rows[nRow - 1]["GENERATEDB4"].ToString(), System.Globalization.NumberStyles.Number))
                        PAYROLL.PAYTRXGENERATEDB4 = (Convert.ToDouble(dt_employees.Rows[nRow - 1]["GENERATEDB4"]) > 0);
                    else
                        PAYROLL.PAYTRXGENERATEDB4 = false;

                    if (!string.IsNullOrEmpty(PAYROLL.COMPANY) && (PAYROLL.COMPANY.Trim().ToUpper() == "ALL"))
                    {
                        if (PROCESS_ADP.GetLockPeriodValue(PAYROLL.COMPANY, PAYROLL.COUNTRY, PAY_PERIOD, strEmpNo))
                            blnIsLocked = true;
                    }

                    if (blnIsLocked == false)
                    {
                        if (PROCESS_ADP.GetLockPeriodValueByEmpNo(CYCLE, PAY_PERIOD, strEmpNo))
                            blnIsLocked = true;
                    }

                    if (blnIsLocked)
                    {
                        // Lock period then skip
                        DataRow dr = dtResults.NewRow();
                        e.UpdateProgress(intPercent, "@" + nRow.ToString() + " : Employee Code[" + strEmpNo + "] - Skipped (LOCKED)\r\n");
                        _sbMsg.Append("@" + nRow.ToString() + " : Employee Code[" + strEmpNo + "] - Skipped (LOCKED)\r\n\r\n");
                        dtResults.Rows.Add(dr);
                    }
                    else
                    {
                        DataRow dr = dtResults.NewRow();

                        PAYROLL.Process(dt_employees.Rows[nRow - 1], "MED");

                        if (PAYROLL.SCRIPT_RUN)
                        {
                            if (PROCESS_ADP.IsFormulaRunEmployee(strEmpNo, PAY_PERIOD, CYCLE, PAYROLL.BATCH_GROUP, false, false))
                            {
                                int np = PAYROLL.ProcessedEmployees;
                                PAYROLL.Process(dt_employees.Rows[nRow - 1], "MED");
                                PAYROLL.ProcessedEmployees = np;
                            }
                        }

                        dr["STATUS"] = PAYROLL.sEmpStatus;
                        dtResults.Rows.Add(dr);

                        _sbMsg.Append("@" + nRow.ToString() + " : " + dr["STATUS"].ToString() + "\r\n\r\n");
                        e.UpdateProgress(intPercent, "@" + nRow.ToString() + " : " + dr["STATUS"].ToString() + "\r\n");
                    }

                    EmpVariablesCollection.Add(strEmpNo, PAYROLL.EMPLOYEERESULTS);
                    totalEmployee = dt_employees.Rows.Count;
                }

            }

            // The engine's own count of processed employees. It can be lower than totalEmployee
            // when rows were skipped as locked.
            int totalRecords = 0;

            if (EPayrollSession.Country == "MALAYSIA")
            {
                totalRecords = PAYROLL_MAY.ProcessedEmployees;
            }
            else
            {
                totalRecords = PAYROLL.ProcessedEmployees;
            }

            // Closes the adapter before the summary is built; the summary reads only values
            // already held by the engine objects.
            PROCESS_ADP.CloseDB();

            if (nError > 0)
            {
                e.UpdateProgress(dt_employees.Rows.Count - 1, "Error count @ " + (nError).ToString() + " total!");
                _sbMsg.Append("Error count @ " + (nError).ToString() + " total!");
            }
            // The final bar message uses the row count, while the log header inserted next shows
            // both the row count and the engine's processed count.
            e.UpdateProgress(100, "Total Processed [" + totalEmployee.ToString() + "] employee(s) successful!");
            // Inserted at position 0 so the totals appear above the per-employee lines collected
            // during the loop.
            _sbMsg.Insert(0, "Total Employee(s) [" + (totalEmployee).ToString() + "]\r\n" + "Total Processed [" + (totalRecords).ToString() + "] employee(s) successful!\r\n" + "-----------------------------------------------" + "\r\n");

            // Flag "completed" makes btnLoadAfterProcessed_Click show the success box. PROCESSED
            // tells it to show the performance grid.
            Session["ProcessStatus"] = _sbMsg;
            Session["Is_error_process"] = "completed";
            Session["PROCESSED"] = true;

            // Performance Summary
            TimeSpan timeTotalExecutionTime = default(TimeSpan);
            // Each timer starts at zero and is overwritten from the engine that ran; the two
            // engines expose the same timings under different member names.
            TimeSpan timeTotalInitialization = default(TimeSpan);
            TimeSpan timeTotalBasic = default(TimeSpan);
            TimeSpan timeCalc_NPL_OT_GRP = default(TimeSpan);
            TimeSpan timeB4PayTrx = default(TimeSpan);
            TimeSpan timeTotalCPF = default(TimeSpan);
            TimeSpan timeTotalGRP = default(TimeSpan);
            TimeSpan timeTotalAllow = default(TimeSpan);
            TimeSpan timeTotalLeave = default(TimeSpan);
            TimeSpan timeTest = default(TimeSpan);
            TimeSpan timeCleanUp = default(TimeSpan);
            TimeSpan timeTotalRestDay = default(TimeSpan);
            TimeSpan timeTotalShift = default(TimeSpan);

            if (EPayrollSession.Country == "MALAYSIA")
            {
                timeTotalExecutionTime = PAYROLL_MAY.timeTotalExecutionTime;
                timeTotalInitialization = PAYROLL_MAY.timeTotalInitialization;
                timeTotalBasic = PAYROLL_MAY.timeTotalBasic;
                timeCalc_NPL_OT_GRP = PAYROLL_MAY.timeCalc_NPL_OT_GRP;
                timeB4PayTrx = PAYROLL_MAY.timeB4PayTrx;
                timeTotalCPF = PAYROLL_MAY.timeTotalCPF;
                timeTotalGRP = PAYROLL_MAY.timeTotalGRP;
                timeTotalAllow = PAYROLL_MAY.timeTotalAllow;
                timeTotalLeave = PAYROLL_MAY.timeTotalLeave;
                timeTest = PAYROLL_MAY.timeTest;
                timeCleanUp = PAYROLL_MAY.timeCleanUp;
                timeTotalRestDay = PAYROLL_MAY.timeTotalRestDay;
                timeTotalShift = PAYROLL_MAY.timeTotalShift;
            }
            else
            {
                timeTotalExecutionTime = PAYROLL.TOTALEXECUTIONTIME;
                timeTotalInitialization = PAYROLL.TOTALINITIALIZATION;
                timeTotalBasic = PAYROLL.TOTALBASIC;
                timeCalc_NPL_OT_GRP = PAYROLL.CALCNPLOTGRP;
                timeB4PayTrx = PAYROLL.B4PAYTRX;
                timeTotalCPF = PAYROLL.TOTALCPF;
                timeTotalGRP = PAYROLL.TOTALGRP;
                timeTotalAllow = PAYROLL.TOTALALLOW;
                timeTotalLeave = PAYROLL.TOTALLEAVE;
                timeTest = PAYROLL.TEST;
                timeCleanUp = PAYROLL.CLEANUP;
                timeTotalRestDay = PAYROLL.TOTALRESTDAY;
                timeTotalShift = PAYROLL.TOTALSHIFT;
            }

            // Minutes, Seconds and Milliseconds are TimeSpan components, not totals. A 75.2-second
            // phase reads "1 min(s) 15 sec(s) 200 milli(s)", and any whole hours are not shown on
            // these rows.
            DataRow dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total Initialization Time: ";
            dr_performance["PERFVALUE"] = " " + timeTotalInitialization.Minutes.ToString() + " min(s) "
                + timeTotalInitialization.Seconds.ToString() + " sec(s) " + timeTotalInitialization.Milliseconds.ToString() + " milli(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total Basic Salary Time: ";
            dr_performance["PERFVALUE"] = " " + timeTotalBasic.Minutes.ToString() + " min(s) "
                + timeTotalBasic.Seconds.ToString() + " sec(s) " + timeTotalBasic.Milliseconds.ToString() + " milli(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            // The pre-OT and process-OT timing rows exist only for PAYROLL_MAIN; the Malaysia
            // branch adds nothing here.
            if (EPayrollSession.Country == "MALAYSIA")
            {

            }
            else
            {
                dr_performance = dtPERFORMANCE.NewRow();
                dr_performance["PERFTITLE"] = "Total Cal Pre OT Time: ";
                dr_performance["PERFVALUE"] = " " + PAYROLL.TOTALCAL_OT.Minutes.ToString() + " min(s) "
                    + PAYROLL.TOTALCAL_OT.Seconds.ToString() + " sec(s) " + PAYROLL.TOTALCAL_OT.Milliseconds.ToString() + " milli(s)";
                dtPERFORMANCE.Rows.Add(dr_performance);

                dr_performance = dtPERFORMANCE.NewRow();
                dr_performance["PERFTITLE"] = "Total Process OT Time: ";
                dr_performance["PERFVALUE"] = " " + PAYROLL.TOTALPRO_OT.Minutes.ToString() + " min(s) "
                    + PAYROLL.TOTALPRO_OT.Seconds.ToString() + " sec(s) " + PAYROLL.TOTALPRO_OT.Milliseconds.ToString() + " milli(s)";
                dtPERFORMANCE.Rows.Add(dr_performance);
            }

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total OT Time: ";
            dr_performance["PERFVALUE"] = " " + timeCalc_NPL_OT_GRP.Minutes.ToString() + " min(s) "
                + timeCalc_NPL_OT_GRP.Seconds.ToString() + " sec(s) " + timeCalc_NPL_OT_GRP.Milliseconds.ToString() + " milli(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total Pay Transaction Time: ";
            dr_performance["PERFVALUE"] = " " + timeB4PayTrx.Minutes.ToString() + " min(s) "
                + timeB4PayTrx.Seconds.ToString() + " sec(s) " + timeB4PayTrx.Milliseconds.ToString() + " milli(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total CPF Time: ";
            dr_performance["PERFVALUE"] = " " + timeTotalCPF.Minutes.ToString() + " min(s) "
                + timeTotalCPF.Seconds.ToString() + " sec(s) " + timeTotalCPF.Milliseconds.ToString() + " milli(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total GRP Time: ";
            dr_performance["PERFVALUE"] = " " + timeTotalGRP.Minutes.ToString() + " min(s) "
                + timeTotalGRP.Seconds.ToString() + " sec(s) " + timeTotalGRP.Milliseconds.ToString() + " milli(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total Allowance Time: ";
            dr_performance["PERFVALUE"] = " " + timeTotalAllow.Minutes.ToString() + " min(s) "
                + timeTotalAllow.Seconds.ToString() + " sec(s) " + timeTotalAllow.Milliseconds.ToString() + " milli(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total Restday Time: ";
            dr_performance["PERFVALUE"] = " " + timeTotalRestDay.Minutes.ToString() + " min(s) "
                + timeTotalRestDay.Seconds.ToString() + " sec(s) " + timeTotalRestDay.Milliseconds.ToString() + " milli(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total Shift Time: ";
            dr_performance["PERFVALUE"] = " " + timeTotalShift.Minutes.ToString() + " min(s) "
                + timeTotalShift.Seconds.ToString() + " sec(s) " + timeTotalShift.Milliseconds.ToString() + " milli(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total Leave Time: ";
            dr_performance["PERFVALUE"] = " " + timeTotalLeave.Minutes.ToString() + " min(s) "
                + timeTotalLeave.Seconds.ToString() + " sec(s) " + timeTotalLeave.Milliseconds.ToString() + " milli(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total Test Time: ";
            // With no processed records the test time is reported as "0 sec(s)" instead of
            // formatting the timer.
            if (totalRecords > 0)
                dr_performance["PERFVALUE"] = timeTest.Minutes.ToString() + " min(s) "
                    + timeTest.Seconds.ToString() + " sec(s) " + timeTest.Milliseconds.ToString() + " milli(s) ";
            else
                dr_performance["PERFVALUE"] = "0 sec(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            // Reports the engine's processed count, not the number of rows fetched.
            dr_performance["PERFTITLE"] = "Number of Employees: ";
            dr_performance["PERFVALUE"] = totalRecords.ToString() + " record(s) ";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Total Execution Time: ";
            // The only row that includes the Hours component, so a run over an hour still reads
            // correctly here.
            dr_performance["PERFVALUE"] = " " + timeTotalExecutionTime.Hours.ToString() + " hr(s)  "
                + timeTotalExecutionTime.Minutes.ToString() + " min(s) " + timeTotalExecutionTime.Seconds.ToString()
                + " sec(s)" + timeTotalExecutionTime.Milliseconds.ToString() + " milli(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Unaccounted Time: ";
            // Total seconds minus the sum of nine timed phases. For example 10 s total with phases
            // adding up to 7.5 s gives "2.5 sec(s)". Shift, test and clean-up times are not part
            // of the subtraction.
            dr_performance["PERFVALUE"] = " " + (timeTotalExecutionTime.TotalSeconds
                - (timeTotalInitialization.TotalSeconds + timeTotalBasic.TotalSeconds + timeCalc_NPL_OT_GRP.TotalSeconds + timeB4PayTrx.TotalSeconds + timeTotalCPF.TotalSeconds + timeTotalGRP.TotalSeconds + timeTotalAllow.TotalSeconds + timeTotalLeave.TotalSeconds + timeTotalRestDay.TotalSeconds)).ToString()
                + " sec(s) ";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Clean-up Time: ";
            dr_performance["PERFVALUE"] = " " + timeCleanUp.Minutes.ToString() + "min(s) " + timeCleanUp.Seconds.ToString() + " sec(s) " + timeCleanUp.Milliseconds.ToString() + " milli(s) ";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Average Processing Time: ";
            // Total execution seconds divided by processed records, formatted to two decimals. For
            // example 12.345 s over 5 records gives "2.47 sec(s)". Zero records avoids the
            // division and prints "0 sec(s)".
            if (totalRecords > 0)
                dr_performance["PERFVALUE"] = string.Format("{0:n2}", Convert.ToDouble(timeTotalExecutionTime.TotalSeconds / totalRecords)) + " sec(s) ";
            else
                dr_performance["PERFVALUE"] = "0 sec(s)";
            dtPERFORMANCE.Rows.Add(dr_performance);

            dr_performance = dtPERFORMANCE.NewRow();
            dr_performance["PERFTITLE"] = "Error Count: ";
            // Error count comes from whichever engine ran, under its own member name.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                dr_performance["PERFVALUE"] = PAYROLL_MAY.ErrorCount.ToString();
            }
            else
            {
                dr_performance["PERFVALUE"] = PAYROLL.ERRORCOUNT.ToString();
            }
            dtPERFORMANCE.Rows.Add(dr_performance);

            if (EPayrollSession.Country == "MALAYSIA")
            {
                if (PAYROLL_MAY.ErrorCount > 0)
                {
                    int intErr = 1;
                    // Error messages are read at indexes 1 through the error count, each labelled
                    // "Error #n" with the same number.
                    for (nRow = 1; nRow <= PAYROLL_MAY.ErrorCount; nRow++)
                    {
                        dr_performance = dtPERFORMANCE.NewRow();
                        dr_performance["PERFTITLE"] = "Error #" + intErr.ToString();
                        dr_performance["PERFVALUE"] = PAYROLL_MAY.ErrorMessages[intErr];
                        dtPERFORMANCE.Rows.Add(dr_performance);
                        intErr = intErr + 1;
                    }
                }
            }
            else
            {
                if (PAYROLL.ERRORCOUNT > 0)
                {
                    int intErr = 1;
                    for (nRow = 1; nRow <= PAYROLL.ERRORCOUNT; nRow++)
                    {
                        dr_performance = dtPERFORMANCE.NewRow();
                        dr_performance["PERFTITLE"] = "Error #" + intErr.ToString();
                        dr_performance["PERFVALUE"] = PAYROLL.ErrMsg[intErr];
                        dtPERFORMANCE.Rows.Add(dr_performance);
                        intErr = intErr + 1;
                    }
                }
            }

            // btnLoadAfterProcessed_Click binds this table to the grid and then clears the session
            // entry.
            Session["PERFORMANCE"] = dtPERFORMANCE;


            if (EPayrollSession.Country == "MALAYSIA")
            {
                timeTotalExecutionTime = PAYROLL_MAY.timeTotalExecutionTime;
                timeTotalInitialization = PAYROLL_MAY.timeTotalInitialization;
                timeTotalBasic = PAYROLL_MAY.timeTotalBasic;
                timeCalc_NPL_OT_GRP = PAYROLL_MAY.timeCalc_NPL_OT_GRP;
                timeB4PayTrx = PAYROLL_MAY.timeB4PayTrx;
                timeTotalCPF = PAYROLL_MAY.timeTotalCPF;
                timeTotalGRP = PAYROLL_MAY.timeTotalGRP;
                timeTotalAllow = PAYROLL_MAY.timeTotalAllow;
                timeTotalLeave = PAYROLL_MAY.timeTotalLeave;
                timeTest = PAYROLL_MAY.timeTest;
                timeCleanUp = PAYROLL_MAY.timeCleanUp;
                timeTotalRestDay = PAYROLL_MAY.timeTotalRestDay;
                timeTotalShift = PAYROLL_MAY.timeTotalShift;
            }
            else
            {
                timeTotalExecutionTime = PAYROLL.TOTALEXECUTIONTIME;
                timeTotalInitialization = PAYROLL.TOTALINITIALIZATION;
                timeTotalBasic = PAYROLL.TOTALBASIC;
                timeCalc_NPL_OT_GRP = PAYROLL.CALCNPLOTGRP;
                timeB4PayTrx = PAYROLL.B4PAYTRX;
                timeTotalCPF = PAYROLL.TOTALCPF;
                timeTotalGRP = PAYROLL.TOTALGRP;
                timeTotalAllow = PAYROLL.TOTALALLOW;
                timeTotalLeave = PAYROLL.TOTALLEAVE;
                timeTest = PAYROLL.TEST;
                timeCleanUp = PAYROLL.CLEANUP;
                timeTotalRestDay = PAYROLL.TOTALRESTDAY;
                timeTotalShift = PAYROLL.TOTALSHIFT;
            }

            // The adapter is reopened only around the closing 100% progress update and closed
            // again before the handler ends.
            PROCESS_ADP.OpenDB();

            e.UpdateProgress(100);

            PROCESS_ADP.CloseDB();
        }

        /// <summary>
        /// Builds the employee filter for the login year and asks the Singapore pay engine service
        /// for the employees to process. The first table of the returned set is passed back
        /// unchanged; the caller treats null or no rows as nothing to process.
        /// </summary>
        protected DataTable GetValidEmployeeToProcess()
        {
            DataTable dt = new DataTable();

            string strEmployee = string.Empty;
            string selectEmployee = string.Empty;
            string empQuery = string.Empty;

            string query = string.Empty;
            string dCriteriaQuery = string.Empty;

            // For login year Y the bounds are Y-01-01 and Y-12-31, built as strings and parsed
            // with Convert.ToDateTime.
            DateTime dateFrom = Convert.ToDateTime(LoginSession.Year + "-01-01");
            DateTime dateTo = Convert.ToDateTime(LoginSession.Year + "-12-31");

            string date_from = dateFrom.ToString("yyyy-MM-dd");

            // Keeps employees hired on or before the year's end whose last payment date is on or
            // after the year's start, is null, or equals the fixed literal date in the condition.
            query += " AND EMPLOYEE.HIRED_DATE <= '" + dateTo.ToString("yyyy-MM-dd") + "' "
                + "AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + date_from + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

            SingaporePayEngineService.SingaporePayEngineBALClient objSingaporePay = new SingaporePayEngineService.SingaporePayEngineBALClient();
            // The service call uses the DB-scoped token, unlike the audit calls, which use the
            // page's accesstoken.
            var accesstokendb = GetAccessTokenDB();
            BO.FilterBy filterby = new BO.FilterBy();
            filterby.Query.XQuery = EPayrollSession.XQuery;
            filterby.Query.UQuery = EMSGlobal.UserQuery();
            filterby.Period.Value = LoginSession.Period;
            // The filter uses the login cycle, not the radio-list selection used when processing.
            filterby.Period.sCycle = LoginSession.Cycle;
            filterby.Query.WQuery = query + dCriteriaQuery;

            filterby.BatchGroup = "DEFAULT";
            // The batch group and custom message are fixed for this page; the ad-hoc and user
            // queries come from the session and travel separately from the year criteria in
            // WQuery.
            filterby.CustomMessage = "MEDICAL";

            dt = objSingaporePay.GetProcessEmployee(filterby, accesstokendb).Tables[0];

            return dt;
        }

        /// <summary>
        /// Reads the status the progress task left in Session, shows it once and clears it, so a
        /// second click shows nothing new.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            if (Session["ProcessStatus"] != null)
            {
                // ProcessStatus may hold a StringBuilder or a string; ToString gives the text in
                // both cases.
                txtStatus.Text = Session["ProcessStatus"].ToString();

                if (Session["Is_error_process"] != null)
                {
                    // Only flag "T" (validation errors) turns the text red. "completed" and a null
                    // flag both leave it black.
                    if (Session["Is_error_process"].ToString() == "T")
                        txtStatus.ForeColor = Color.Red;
                    else
                        txtStatus.ForeColor = Color.Black;
                }
                else
                {
                    txtStatus.ForeColor = Color.Black;
                }
            }

            if (Session["Is_error_process"] != null)
            {
                // The success box appears only for a completed run, never for a validation
                // failure.
                if (Session["Is_error_process"].ToString() == "completed")
                    MsgBoxPayroll(Page, MessageIcon.Success, "Process completed.", 400, true);
            }

            // Clearing both entries makes the status one-shot for each run.
            Session["ProcessStatus"] = null;
            Session["Is_error_process"] = null;
            // PROCESSED is not reset here while PERFORMANCE is, so the grid is filled from the
            // run's table only on the first load after that run.
            if (Session["PROCESSED"] != null && (bool)Session["PROCESSED"])
            {
                divPerformance.Visible = true;
                gvPerformance.DataSource = (DataTable)Session["PERFORMANCE"];
                gvPerformance.DataBind();
                Session["PERFORMANCE"] = null;
            }
            else
            {
                divPerformance.Visible = false;
            }
        }
        #endregion

        /// <summary>
        /// Clears the period and cycle for the DEFAULT batch group, filtered by the session queries
        /// and the login-year payment criterion. It checks the lock, writes audit rows, then runs
        /// the clear in its own transaction.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            string _Country = EPayrollSession.Country;
            string PeriodFrom = LoginSession.Period;
            // PeriodTo holds the login cycle and is passed as the second argument of
            // ExecuteClearPeriodCyle.
            string PeriodTo = LoginSession.Cycle;
            string batchGroup = "DEFAULT";
            string query = EPayrollSession.XQuery;
            string uquery = EMSGlobal.UserQuery();
            string dCriteriaQuery = string.Empty;
            string sDEmpNo = string.Empty;

            PayrollRunAdapter adp = new PayrollRunAdapter();
            adp.OpenDB();

            // A locked pay period stops the clear before any audit row is written, and closes the
            // adapter opened for the check.
            if (adp.GetLockPeriodForClearPayroll(_Country, PeriodFrom))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Pay Period is locked!");
                adp.CloseDB();
                return;
            }

            DataTable dtEmployee = new DataTable();

            string empQuery = string.Empty;
            string selectEmployee = string.Empty;

            #region AUDIT TRAIL

            // Save audit trails for audit report!
            AuditService.AuditBALClient auditClient = new AuditService.AuditBALClient();
            BO.Audit objaudit = new BO.Audit();

            objaudit.Period.Value = LoginSession.Period;
            objaudit.Cycle.Code = LoginSession.Cycle;

            objaudit.TableName = "P_HTRX";
            // Audit rows mirror those of the processing run but use operation "CLEAR" and record
            // the login cycle in FieldName.
            objaudit.FieldName = "CLEAR ADVANCE PAY (" + LoginSession.Cycle + ")";
            objaudit.NewValue = "";
            objaudit.User.UserID = EPayrollSession.sUserId;
            objaudit.TranStamp = DateTime.Now;
            objaudit.Operation = "CLEAR";
            objaudit.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
            auditClient.InsertAuditMain(objaudit, this.accesstoken);

            if (EPayrollSession.XQuery != string.Empty || EMSGlobal.UserQuery() != string.Empty)
            {
                objaudit = new BO.Audit();
                objaudit.Period.Value = LoginSession.Period;
                objaudit.Cycle.Code = LoginSession.Cycle;
                objaudit.TableName = "P_HTRX";
                objaudit.FieldName = "QUERY FILTERED.";
                objaudit.OldValue = !string.IsNullOrEmpty(EPayrollSession.UQuery) && (EPayrollSession.UQuery.Trim() != "") ? "UQUERY" : "";
                objaudit.NewValue = !string.IsNullOrEmpty(EPayrollSession.XQuery) && (EPayrollSession.XQuery.Trim() != "") ? "XQUERY" : "";
                objaudit.User.UserID = EPayrollSession.sUserId;
                objaudit.TranStamp = DateTime.Now;
                objaudit.Operation = "CLEAR";
                objaudit.Otherdesciption = EMSGlobal.UserQuery() + EPayrollSession.XQuery;
                auditClient.InsertAuditMain(objaudit, this.accesstoken);
            }
            #endregion

            System.DateTime dateFrom = Convert.ToDateTime(LoginSession.Year + "-01-01");
            System.DateTime dateTo = Convert.ToDateTime(LoginSession.Year + "-12-31");

            string date_from = dateFrom.ToString("yyyy-MM-dd");

            // Only the payment-date condition is added here; unlike the employee fetch, the clear
            // has no hire-date bound.
            dCriteriaQuery = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + date_from + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

            try
            {
                // The adapter used for the lock check is closed, and a new one is opened for the
                // transactional clear.
                adp.CloseDB();
                adp = new PayrollRunAdapter();
                Session["ProcessStatus"] = null;
                try
                {
                    adp = new PayrollRunAdapter();
                    adp.OpenDB();
                    // The clear runs inside one transaction on the adapter's connection, and is
                    // committed only if ExecuteClearPeriodCyle returns without throwing.
                    adp.DB.dbTrans = adp.DB.dbConn.BeginTransaction();
                    adp.ExecuteClearPeriodCyle(PeriodFrom, PeriodTo, _Country, batchGroup, query + uquery + sDEmpNo + dCriteriaQuery, adp.DB.dbTrans);
                    adp.DB.dbTrans.Commit();
                    adp.CloseDB();
                }
                catch
                {
                    // On failure the transaction is rolled back and the connection closed, then
                    // the exception is rethrown to the outer catch, which shows its message.
                    adp.DB.dbTrans.Rollback();
                    adp.CloseDB();
                    throw;
                }

                // A successful clear also drops any stored performance table, so it cannot be
                // shown after the data it describes is gone.
                Session["PERFORMANCE"] = null;
                txtStatus.Text = "Cleared successfully!";
            }
            catch (System.Exception nErr)
            {
                // Any failure in the clear, including one rethrown after rollback, is shown to the
                // user as a message box and not thrown further.
                MsgBox.ErrPrompt(Page, nErr.Message);
            }
        }
    }
}
