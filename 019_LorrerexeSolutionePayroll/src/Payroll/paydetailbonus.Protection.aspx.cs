/*
 * Handles the bonus detail page's OK and Prorate buttons, and each returns at once unless
 * RestrictedUser passes. OK picks the Indonesia or Singapore save routine from _sCountry. Prorate
 * opens a transactional connection and notes the latest process message log ID. When the
 * TriggerTurboProcess setting is "1" it also pushes the employee's transaction data. For Singapore
 * sessions it then runs proration, reads the log ID again, and appends any newer log messages to
 * the success text.
 */
using System;
using System.Configuration;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
	public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
	{
		#region Protection Methods

		/// <summary>
		/// Returns false and shows a warning when a restricted-access session targets its own
		/// employee record; callers must stop on false. Both sides are upper-cased, so the match
		/// ignores case.
		/// </summary>
		protected bool RestrictedUser()
		{
			if (EPayrollSession.sIsResUser == "Y" && EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == EMPCODE.ToString().Trim().ToUpper())
			{
				MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.", false, null);
				return false;
			}
			return true;
		}

		#endregion

		protected void btnOK_Click(object sender, EventArgs e)
		{
			if (!RestrictedUser())
			{
				return;
			}

			// Any country value other than "INDONESIA" falls through to the Singapore save.
			if (_sCountry == "INDONESIA")
			{
				SaveIndonesia();
				return;
			}
			SaveSingapore();
		}

		protected void btnProrate_Click(object sender, EventArgs e)
		{
			if (!RestrictedUser())
			{
				return;
			}

			sSaveMessage = "Data Prorated Successfully! ...";

			// This first pass uses a transaction, and the same connection and transaction are
			// wired into both RunObj and its DB object so the log read and the optional data push
			// share them.
			NewConnection(true);
			if (RunObj == null)
			{
				RunObj = new PayrollRunAdapter();
			}
			((DbConnect)RunObj.DB).dbConn = CONNECTIONS;
			((DbConnect)RunObj.DB).dbTrans = TRANSACTIONS;
			RunObj.DB.TRANSACTIONS = TRANSACTIONS;
			RunObj.CONNECTIONS = CONNECTIONS;
			RunObj.TRANSACTIONS = TRANSACTIONS;

			// Baseline ID that the later read is compared against to find messages written during
			// this prorate.
			iMessageLogID = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);

			string turboProcess = ConfigurationManager.AppSettings["TriggerTurboProcess"];
			if (turboProcess != null && turboProcess == "1")
			{
				RunObj.SetDataToP_HtrxTrax(PERIOD, EMPCODE, true, true);
			}

			RunObj.CloseDB();
			EndConnection();

			// Proration runs only when the session country is "SINGAPORE"; other countries still
			// get the log check and the success message.
			if (EPayrollSession.Country == "SINGAPORE")
			{
				Run_Prorate();
			}

			if (RunObj == null)
			{
				RunObj = new PayrollRunAdapter();
			}
			NewConnection(false);
			RunObj.CONNECTIONS = CONNECTIONS;
			((DbConnect)RunObj.DB).dbConn = CONNECTIONS;
			// Read without a transaction after proration. For example, a baseline of 40 and a new
			// ID of 43 means newer entries exist, so those entries are fetched.
			iNewMessageLogID = RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
			EndConnection();
			RunObj.CloseDB();

			if (iNewMessageLogID > iMessageLogID)
			{
				if (RunObj == null)
				{
					RunObj = new PayrollRunAdapter();
				}
				RunObj.OpenDB();
				DataTable messageLog = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
				RunObj.CloseDB();

				string messages = string.Empty;
				string message = string.Empty;
				// Each row adds its MSG text, with null or empty read as "", plus "... ". So even
				// a blank message leaves a separator, and any row makes messages non-empty.
				for (int i = 0; messageLog != null && i < messageLog.Rows.Count; i++)
				{
					object msg = messageLog.Rows[i]["MSG"];
					message = msg != null && !string.IsNullOrEmpty(msg.ToString()) ? msg.ToString() : "";
					messages = messages + message + "... ";
				}

				if (!string.IsNullOrEmpty(messages))
				{
					sSaveMessage += messages;
				}
			}

			// The success box is shown whether or not any log messages were appended.
			MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
		}
	}
}
