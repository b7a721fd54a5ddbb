/*
 * Runs payroll calculation for one employee, period and cycle, and handles the prorate button.
 * SingaporePayrollMain and IndonesiaPayrollMain each build a country-specific engine object and
 * copy session and form settings onto it. They then pick bonus, special or regular processing from
 * CYCLE and TRIALMODE, and close the engine's connection when done. btnProrate_Click records the
 * newest "PROCESS" message-log id, runs the prorate routine for the session country, then reads
 * back any log rows written since. It shows those rows as a warning, or shows an info message when
 * there are none.
 */
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using System;
    using System.Data;
    using System.Configuration;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using Infragistics.WebUI.UltraWebChart;
    using System.Data.OleDb;
    using eSolution.ePayroll.Adapters;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll;
    using Lorrerex.eSolution.Class;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.Controls;
    using System.Diagnostics;
    using System.Security.Principal;
    using System.Transactions;
    using System.Data.SqlClient;

    public partial class paydetail : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Sets up a PAYROLL_MAIN engine with all run flags off, then calls ProcessBonus or Process
        /// for EMPCODE once, and a second time when both script flags are true.
        /// </summary>
        protected void SingaporePayrollMain()
        {
            Lorrerex.PayrollCore.Core.PAYROLL_MAIN OBJ;
            OBJ = new Lorrerex.PayrollCore.Core.PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            OBJ.ISENCRYPT = EPayrollSession.IsEncrypt;
            OBJ.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            OBJ.RELOADBASIC = false;
            OBJ.RECALC = false;
            OBJ.IS_PROCESS = false;
            OBJ.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            // CTYPE set here survives only for cycles other than "B" and "S". For example, with
            // CasualLabourSystem "1" and CYCLE "M", Process runs with CTYPE "CASUAL".
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                OBJ.CTYPE = "CASUAL";
            }
            else
            {
                OBJ.CTYPE = "";
            }
            OBJ.TRIAL_RUN = false;
            OBJ.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            OBJ.SOLREVEL_CUSTOMIZE_CODE = Lorrerex.eSolution.ePayroll.EPayrollSession.Solrevel_Commission_Code;

            OBJ.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;

            // The batch group comes straight from the form's text box, so an empty box passes an
            // empty string to the engine.
            OBJ.BATCH_GROUP = txtBatch.Text;
            OBJ.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;

            // The engine receives the checkbox state as the string "T" or "F", not as a bool.
            if (chkIsAdjustBasic.Checked)
            {
                OBJ.IS_ADJ_BASIC = "T";
            }
            else
            {
                OBJ.IS_ADJ_BASIC = "F";
            }

            // A token whose Country is null or empty is treated the same as no token at all.
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
            {
                // Use CompanyHeader - 'COUNTRY' in 'Payroll Profile'
                OBJ.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
            }
            else
            {
                OBJ.COUNTRY = "SINGAPORE";
            }

            OBJ.LoginCompany = Lorrerex.WebUtil.LoginSession.Company;
            OBJ.DeptMapField = Lorrerex.WebUtil.LoginSession.DeptMapField;

            // CYCLE is trimmed before each comparison, so a padded value such as "B " still counts
            // as a bonus cycle. Bonus runs use ProcessBonus, and all other cycles use Process.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                OBJ.CTYPE = "BONUSTRIAL";
                OBJ.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                OBJ.CTYPE = "BONUS";
                OBJ.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                OBJ.CTYPE = "SPECIAL";
                OBJ.Process(EMPCODE);
            }
            else
            {
                OBJ.Process(EMPCODE);
            }
            // Repeats the same dispatch when the engine sets SCRIPT_RUN after the first pass and
            // SCRIPT_EMP_RUN is also set. Without the second pass, script-driven results would not
            // be processed again.
            if (OBJ.SCRIPT_RUN && SCRIPT_EMP_RUN)
            {

                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    OBJ.CTYPE = "BONUSTRIAL";
                    OBJ.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    OBJ.CTYPE = "BONUS";
                    OBJ.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    OBJ.CTYPE = "SPECIAL";
                    OBJ.Process(EMPCODE);
                }
                else
                {
                    OBJ.Process(EMPCODE);
                }

            }
            // Closes the engine's own connection; this method opens nothing on the page's
            // connection.
            OBJ.CONNECTIONS.Close();
            OBJ = null;
        }

        /// <summary>
        /// Follows the same pattern as the Singapore routine with an INDO_MAIN engine. Here the
        /// batch group is fixed to "DEFAULT", CTYPE starts empty whatever the casual-labour setting
        /// is, and the login user and NPL hourly-rate setting are passed on.
        /// </summary>
        protected void IndonesiaPayrollMain()
        {
            Lorrerex.PayrollCore.Core.INDO_MAIN OBJ;
            OBJ = new Lorrerex.PayrollCore.Core.INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            OBJ.LOGIN_USER = UserID;
            OBJ.ISENCRYPT = EPayrollSession.IsEncrypt;
            OBJ.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            OBJ.RELOADBASIC = false;
            OBJ.RECALC = false;
            OBJ.CTYPE = "";
            OBJ.TRIAL_RUN = false;
            OBJ.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            OBJ.BATCH_GROUP = "DEFAULT";
            OBJ.IS_PROCESS = false;
            if (chkIsAdjustBasic.Checked)
            {
                OBJ.IS_ADJ_BASIC = "T";
            }
            else
            {
                OBJ.IS_ADJ_BASIC = "F";
            }
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
            {
                // Use CompanyHeader - 'COUNTRY' in 'Payroll Profile'
                OBJ.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
            }
            else
            {
                OBJ.COUNTRY = "SINGAPORE";
            }

            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                OBJ.CTYPE = "BONUSTRIAL";
                OBJ.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                OBJ.CTYPE = "BONUS";
                OBJ.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                OBJ.CTYPE = "SPECIAL";
                OBJ.Process(EMPCODE);
            }
            else
            {
                OBJ.Process(EMPCODE);
            }

            // The second pass follows the same rule as the Singapore routine.
            if (OBJ.SCRIPT_RUN && SCRIPT_EMP_RUN)
            {

                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    OBJ.CTYPE = "BONUSTRIAL";
                    OBJ.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    OBJ.CTYPE = "BONUS";
                    OBJ.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    OBJ.CTYPE = "SPECIAL";
                    OBJ.Process(EMPCODE);
                }
                else
                {
                    OBJ.Process(EMPCODE);
                }

            }
            // Closes the engine's connection so it is not held past the request.
            OBJ.CONNECTIONS.Close();
            OBJ = null;
        }

        protected void btnProrate_Click(object sender, EventArgs e)
        {
            // Restricted users are not allowed to update
            if (!RestrictedUser())
                return;
            // The success text is set first, and any log warnings found later are appended to it.
            sSaveMessage = "Data Prorated Successfully!" + "<br>";
            this.NewConnection(true);
            // Get the latest id of "ITEM" is "PROCESS" and "PERIOD" before the process start
            RunObj = RunObj ?? new PayrollRunAdapter();
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            // This id is the baseline; only log rows with a higher id are treated as coming from
            // this prorate run.
            iMessageLogID = this.RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);
            // Add data to P_HTRX+TRAX when turbo process is triggered
            if (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                this.RunObj.SetDataToP_HtrxTrax(PERIOD, EMPCODE, true);
            }
            // The connection is released before the prorate routine runs, so that routine does not
            // share this transaction.
            RunObj.CloseDB();
            this.EndConnection();

            // Country must match exactly; any other value runs no prorate, but the log check below
            // still runs.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                Run_Prorate();
            }
            if (EPayrollSession.Country == "INDONESIA")
            {
                Run_ProrateIndo();
            }

            // Get the latest id of "ITEM" is "PROCESS" and "PERIOD" after the process start
            RunObj = RunObj ?? new PayrollRunAdapter();
            // Opens a second connection; only the connection is passed to the adapter this time,
            // because the log is only read.
            this.NewConnection(false);
            this.RunObj.CONNECTIONS = this.CONNECTIONS;
            this.RunObj.DB.dbConn = this.CONNECTIONS;
            iNewMessageLogID = this.RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            // Reading Log from MessageLog table (the Prorate&Cutoff Account Problems)
            string WARNING_MSG = string.Empty;
            // The log is read only when new rows appeared. If the id did not rise, no rows are
            // read and the message stays informational.
            if (iNewMessageLogID > iMessageLogID)
            {
                DataTable dtMessageLog = this.RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
                string sMsg = string.Empty;
                for (int i = 0; dtMessageLog != null && i < dtMessageLog.Rows.Count; i++)
                {
                    // A null or empty MSG becomes an empty string, but its "... " separator is
                    // still appended. For example, rows "A" and "" give "A... ... ".
                    sMsg = dtMessageLog.Rows[i]["MSG"] != null && !string.IsNullOrEmpty(dtMessageLog.Rows[i]["MSG"].ToString()) ? dtMessageLog.Rows[i]["MSG"].ToString() : "";
                    WARNING_MSG = WARNING_MSG + sMsg + "... ";
                }
                if (!string.IsNullOrEmpty(WARNING_MSG))
                    sSaveMessage += WARNING_MSG;
            }

            this.EndConnection();
            RunObj.CloseDB();
            // Because every row adds "... ", any new log row turns the icon into a warning, even
            // one with an empty message.
            MsgBoxPayroll(Page, WARNING_MSG != string.Empty ? MessageIcon.Warning : MessageIcon.Info, sSaveMessage, false, null);
        }

    }
}
