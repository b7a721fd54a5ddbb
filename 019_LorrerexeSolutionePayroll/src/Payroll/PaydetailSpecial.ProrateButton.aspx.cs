/*
 * Handles the Prorate button by noting the latest process message log ID, optionally pushing the
 * period's data through the turbo step, running proration for Singapore, then appending any log
 * messages written during the run to the success message shown to the user. Each stage opens and
 * closes its own connection, and only the first stage sets up a transaction.
 */
#region namespace

using System;
using System.Data;
using System.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.Core;

using System.Web;
using System.Net.Mail;
using System.Net.Mime;
using System.Web.Hosting;
using System.Security.Policy;
using System.CodeDom;
using System.Security.AccessControl;
using System.Security.Authentication;
using System.Web.Script.Serialization;
using System.Web.Services;

using System.Web.Configuration;
using System.Security.Cryptography;
using Aspose.Cells;

#endregion

using System.Data.OracleClient;
using System.Security;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        #region Events

        #region Button

        protected void btnProrate_Click(object sender, EventArgs e)
        {
            // Does nothing when RestrictedUser returns false.
            if (!RestrictedUser()) return;

            sSaveMessage = "Data Prorated Successfully! ...";

            #region TStudio v2.1.0.0
            NewConnection(true);
            RunObj = RunObj ?? new Adapters.PayrollRunAdapter();

            // Points the adapter and its DB helper at this page's connection and transaction, so
            // the log lookup and turbo step run on them.
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;

            // This ID is the baseline that the later log ID is compared against to detect new
            // messages, for example 40 here and 43 afterwards.
            iMessageLogID = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);

            // Runs only when the setting is exactly "1"; a missing key or any other value skips
            // it.
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                RunObj.SetDataToP_HtrxTrax(PERIOD, EMPCODE, true);
            }
           
            RunObj.CloseDB();
            EndConnection();
          

            // Other countries skip proration but still get the success message.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                Run_Prorate();
            }

            #region TStudio v2.1.0.0
            RunObj = RunObj ?? new Adapters.PayrollRunAdapter();
            NewConnection(false);

            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.DB.dbConn = CONNECTIONS;

            iNewMessageLogID = RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);

            EndConnection();
            RunObj.CloseDB();

            // When no newer log entries exist, the default message is shown unchanged.
            if (iNewMessageLogID > iMessageLogID)
            {
                RunObj = RunObj ?? new Adapters.PayrollRunAdapter();
                RunObj.OpenDB();

                System.Data.DataTable dt = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);                
                RunObj.CloseDB();

                string sMsg = string.Empty;
                string sMsgs = string.Empty;
                // A null table gives no iterations; each row adds its text plus "... ", so an
                // empty MSG still adds the separator.
                for (int i = 0; dt != null && i < dt.Rows.Count; i++)
                {
                    sMsgs = dt.Rows[i]["MSG"] != null && !string.IsNullOrEmpty(dt.Rows[i]["MSG"].ToString()) ? dt.Rows[i]["MSG"].ToString() : "";
                    sMsg = sMsg + sMsgs + "... ";
                }

                if (!string.IsNullOrEmpty(sMsg))
                {
                    sSaveMessage += sMsg;
                }
            }

            #endregion
            
            #endregion

            // Always shows the success icon, whatever the log contained.
            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);

        }

        #endregion

        #endregion
    }
}
