using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using EO.Web;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
	public partial class process : EPayrollBasePage
	{
		private void ExecuteEngineTest()
		{
			DataRow drNew;
			Library oLib = new Library();
			string sCompanyCode = (Session["EPayrollToken"] as EPayrollToken).SCompanyCode;
			string sCountry = (Session["EPayrollToken"] as EPayrollToken).Country;
			bool bSkipEmployee = false;

			PayrollRunAdapter dalPR = new PayrollRunAdapter();
			dalPR.OpenDB();
			// The last message-log ID for this period and cycle is kept in the session under
			// MESSAGELOGIDNORMAL for use on other requests.
			this.iMessageLogID = dalPR.GetLastMessageLogID(false, "PROCESS", this.PERIOD, this.CYCLE);
			Session["MESSAGELOGIDNORMAL"] = iMessageLogID;
			dalPR.CloseDB();
			int iCntr = 0;

			// If no employee table is in the session, the table already on the page is used.
			if (Session["dtEmployee"] != null) this.tblEmployee = (DataTable)Session["dtEmployee"];
			_PERFORMANCE = new DataTable("PERFORMANCE1");
			_PERFORMANCE.Columns.Add("PERFTITLE", System.Type.GetType("System.String"));
			_PERFORMANCE.Columns.Add("PERFVALUE", System.Type.GetType("System.String"));

			this.dtEmpStatus = new DataTable();
			this.dtEmpStatus.Columns.Add("STATUS", System.Type.GetType("System.String"));

			this.RESULTLIST = new Dictionary<string, string>();

			PAYROLL_MAIN dsenPayroll = new PAYROLL_MAIN(this.PERIOD, this.CYCLE, this._sDBName, this._sUser, this._sUserId, this._sServer);
			try
			{
				Int32 n = 0;
				dsenPayroll.ISENCRYPT = EPayrollSession.IsEncrypt;
				dsenPayroll.IsTimesSolution = (EPayrollSession.IsTimesSolution ? "1" : "0");
				dsenPayroll.COUNTRY = this._sCountry;

				dsenPayroll.CTYPE = "";
				dsenPayroll.RECALC = false;
				dsenPayroll.TRIAL_RUN = false;
				dsenPayroll.BATCH_GROUP = BATCH_GROUP;
				// This COUNTRY comes from the session token and replaces the value set from
				// _sCountry just above.
				dsenPayroll.COUNTRY = sCountry;
				dsenPayroll.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
				dsenPayroll.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
				dsenPayroll.IsTimesSolution = (EPayrollSession.IsTimesSolution ? "1" : "0");

				// The radio list index maps to PROCESSTYPE as 0→"0", 1→"2", 2→"3". The second
				// audit entry records the choice as OPTION 1, 2 or 3.
				if (rblist1.SelectedIndex == 2)
					dsenPayroll.PROCESSTYPE = "3";
				else if (rblist1.SelectedIndex == 1)
					dsenPayroll.PROCESSTYPE = "2";
				else
					dsenPayroll.PROCESSTYPE = "0";

				// The audit rows share the engine's connection and transaction and are written
				// before any employee is processed. They are kept even if the loop fails.
				_AUDIT audit = new _AUDIT(dsenPayroll.CONNECTIONS, dsenPayroll.TRANSACTIONS);
				audit.AddNew();
				audit.TABLENAME = "P_HTRX";
				audit.FIELDNAME = "PROCESS NORMAL RUN (" + this.CYCLE + ")";
				audit.OLD_VALUE = audit.OLD_VALUE;
				audit.NEW_VALUE = audit.NEW_VALUE;
				audit.USERID = (Session["EPayrollToken"] as EPayrollToken).SUserId;
				audit.TRANSTAMP = DateTime.Now;
				audit.EMP_NO = (Session["EPayrollToken"] as EPayrollToken).Empno;
				audit.OP = "PROCESS";
				if (this.CYCLE.Trim() == "M")
					audit.OP_DESC = "PROCESS MID MONTH";
				else
					audit.OP_DESC = "PROCESS END MONTH";
				audit.OTHER_DESC = "PROCESS NORMAL RUN";
				audit.PERIOD = this.PERIOD;
				audit.CYCLE = this.CYCLE;
				audit.Save();

				audit.AddNew();
				audit.TABLENAME = "P_HTRX";
				audit.FIELDNAME = ((dsenPayroll.PROCESSTYPE == "3") ? "OPTION 3 SELECTED!" : (dsenPayroll.PROCESSTYPE == "2") ? "OPTION 2 SELECTED!" : "OPTION 1 SELECTED!");
				audit.OLD_VALUE = audit.OLD_VALUE;
				audit.NEW_VALUE = audit.NEW_VALUE;
				audit.USERID = (Session["EPayrollToken"] as EPayrollToken).SUserId;
				audit.TRANSTAMP = DateTime.Now;
				audit.EMP_NO = (Session["EPayrollToken"] as EPayrollToken).Empno;
				audit.OP = "PROCESS";
				if (this.CYCLE.Trim() == "M")
					audit.OP_DESC = "PARAMETER SETTINGS M";
				else
					audit.OP_DESC = "PARAMETER SETTINGS E";
				audit.OTHER_DESC = "PARAMETER SETTINGS NORMAL RUN " + ((EPayrollSession.XQuery != string.Empty) ? "AD-HOC QUERY USED" : "");
				audit.PERIOD = this.PERIOD;
				audit.CYCLE = this.CYCLE;
				audit.Save();

				// The query-filter entry is written only when both XQUERY and UQUERY are
				// non-empty.
				if (!string.IsNullOrEmpty(this.XQUERY) && !string.IsNullOrEmpty(this.UQUERY))
				{
					audit.AddNew();
					audit.TABLENAME = "P_HTRX";
					audit.FIELDNAME = "QUERY FILTERED.";
					audit.OLD_VALUE = (!string.IsNullOrEmpty(this.UQUERY) && this.UQUERY.Trim() != "") ? "UQUERY" : "";
					audit.NEW_VALUE = (!string.IsNullOrEmpty(this.XQUERY) && this.XQUERY.Trim() != "") ? "XQUERY" : "";
					audit.USERID = (Session["EPayrollToken"] as EPayrollToken).SUserId;
					audit.TRANSTAMP = DateTime.Now;
					audit.EMP_NO = (Session["EPayrollToken"] as EPayrollToken).Empno;
					audit.OP = "PROCESS";
					if (this.CYCLE.Trim() == "M")
						audit.OP_DESC = "PARAMETER SETTINGS M";
					else
						audit.OP_DESC = "PARAMETER SETTINGS E";
					audit.OTHER_DESC = this.XQUERY + this.UQUERY;
					audit.PERIOD = this.PERIOD;
					audit.CYCLE = this.CYCLE;
					audit.Save();
				}
				audit = null;

				dsenPayroll.CTYPE = "";
				dsenPayroll.RECALC = false;
				dsenPayroll.TRIAL_RUN = false;
				dsenPayroll.BATCH_GROUP = BATCH_GROUP;
				dsenPayroll.COUNTRY = sCountry;
				dsenPayroll.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
				dsenPayroll.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
				dsenPayroll.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
				dsenPayroll.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;

				// This repeats the mapping above; PROCESSTYPE must be set before the loop.
				if (rblist1.SelectedIndex == 2)
					dsenPayroll.PROCESSTYPE = "3";
				else if (rblist1.SelectedIndex == 1)
					dsenPayroll.PROCESSTYPE = "2";
				else
					dsenPayroll.PROCESSTYPE = "0";

				// These timings are read before any employee runs and are read again after the
				// loop; only the second set is shown.
				TOTALEXECUTIONTIME = dsenPayroll.TOTALEXECUTIONTIME;
				TOTALINITIALIZATION = dsenPayroll.TOTALINITIALIZATION;
				TOTALBASIC = dsenPayroll.TOTALBASIC;
				CALCNPLOTGRP = dsenPayroll.CALCNPLOTGRP;
				B4PAYTRX = dsenPayroll.B4PAYTRX;
				TOTALCPF = dsenPayroll.TOTALCPF;
				TOTALGRP = dsenPayroll.TOTALGRP;
				TOTALALLOW = dsenPayroll.TOTALALLOW;
				TOTALLEAVE = dsenPayroll.TOTALLEAVE;
				TEST = dsenPayroll.TEST;
				TOTALRESTDAY = dsenPayroll.TOTALRESTDAY;
				TOTALSHIFT = dsenPayroll.TOTALSHIFT;

				int i = 1;
				// This is set once before the loop; the engine may reset it between employees.
				dsenPayroll.RELOADBASIC = true;

				System.Text.StringBuilder sb = new System.Text.StringBuilder();

				// Process

				for (i = 1; i <= this.tblEmployee.Rows.Count; i++)
				{
					bSkipEmployee = false;

					// GENERATEDB4 is set per row because the engine is reused across employees;
					// any positive number counts as true, and a non-numeric value counts as false.
					if (oLib.isNumeric(this.tblEmployee.Rows[i - 1]["GENERATEDB4"].ToString(), System.Globalization.NumberStyles.Number))
						dsenPayroll.PAYTRXGENERATEDB4 = Convert.ToDouble(this.tblEmployee.Rows[i - 1]["GENERATEDB4"]) > 0 ? true : false;
					else dsenPayroll.PAYTRXGENERATEDB4 = false;

					// The company-wide lock check runs only when the session company code is
					// "ALL"; for a single company, only the cycle lock checked further down can
					// skip the employee.
					if (!string.IsNullOrEmpty(sCompanyCode) && sCompanyCode.Trim().ToUpper() == "ALL")
					{
						if (dalPR.GetLockPeriodValue(sCompanyCode, sCountry, this.PERIOD, this.tblEmployee.Rows[i - 1]["EMP_NO"].ToString()))
							bSkipEmployee = true;
					}

					DateTime convertedDate;
					// PERIOD is read as yyyyMM by appending day "01"; for "202403" the previous
					// period is "202402", and for "202401" it is "202312". If PERIOD does not
					// parse, the result is empty and the previous-period lock step is skipped.
					string tryPrevPeriod = DateTime.TryParseExact((this.PERIOD + "01"), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out convertedDate) ? convertedDate.AddMonths(-1).ToString("yyyyMM") : "";
					if (!string.IsNullOrEmpty(tryPrevPeriod) == true)
					{
						// The previous period is locked for this employee only when it is still
						// open and auto-lock is on for the employee. This runs even for employees
						// skipped for locking, so the lock happens whatever becomes of the current
						// run.
						if (dalPR.GetLockPeriodValue(sCompanyCode, sCountry, tryPrevPeriod, this.tblEmployee.Rows[i - 1]["EMP_NO"].ToString()) == false &&
							dalPR.GetAutoLockPeriodValue(sCompanyCode, sCountry, this.tblEmployee.Rows[i - 1]["EMP_NO"].ToString()) == true)
						{
							dalPR.SetLockPeriodByEmployee(sCompanyCode, sCountry, tryPrevPeriod, 1, this.tblEmployee.Rows[i - 1]["EMP_NO"].ToString());
						}
					}

					if (!bSkipEmployee)
					{
						if (dalPR.GetLockPeriodValueByEmpNo(this.CYCLE, this.PERIOD, this.tblEmployee.Rows[i - 1]["EMP_NO"].ToString()))
							bSkipEmployee = true;
					}

					if (bSkipEmployee)
					{
						// A skipped or failed employee is taken off the engine's processed count,
						// which is never taken below zero. That count feeds EMPSTATSCOUNT, "Number
						// of Employees" and the average time.
						if (dsenPayroll.ProcessedEmployees > 0) dsenPayroll.ProcessedEmployees = dsenPayroll.ProcessedEmployees - 1;
						drNew = dtEmpStatus.NewRow();
						sb.Append(this.tblEmployee.Rows[i - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED) ");

						dtEmpStatus.Rows.Add(drNew);
					}
					else
					{
						if (!dsenPayroll.Process(this.tblEmployee.Rows[i - 1]))
						{
							// This row's STATUS is filled in, while the locked-skip row above is
							// added with an empty STATUS.
							if (dsenPayroll.ProcessedEmployees > 0) dsenPayroll.ProcessedEmployees = dsenPayroll.ProcessedEmployees - 1;
							drNew = dtEmpStatus.NewRow();
							drNew["STATUS"] = this.tblEmployee.Rows[i - 1]["EMP_NO"].ToString() + " Error occured! ";
							dtEmpStatus.Rows.Add(drNew);
							sb.Append("Error occurred @ EMPLOYEE#:" + this.tblEmployee.Rows[i - 1]["EMP_NO"].ToString() + "\r\n\r\n");

							iCntr++;
						}
						else // Process normal
						{
							drNew = dtEmpStatus.NewRow();

							drNew["STATUS"] = dsenPayroll.sEmpStatus;
							// When the engine reports SCRIPT_RUN, the same row is processed a
							// second time. The count is saved and restored around that call so the
							// employee is counted once.
							if (dsenPayroll.SCRIPT_RUN)
							{
								int processedCountR = dsenPayroll.ProcessedEmployees;
								dsenPayroll.Process(tblEmployee.Rows[i - 1]);
								// The result of this second Process call is not checked, so a
								// failure here leaves the row's status as already set.
								dsenPayroll.ProcessedEmployees = processedCountR;
							}
							sb.Append("@" + i.ToString() + " : " + drNew["STATUS"].ToString() + "\r\n\r\n");
						}
					}

					// RESULTLIST is keyed by employee number, so a duplicate EMP_NO in the table
					// throws. That lands in the catch below and ends the whole run. Skipped and
					// failed employees also get an entry, holding whatever EMPLOYEERESULTS the
					// engine last held.
					RESULTLIST.Add(this.tblEmployee.Rows[i - 1]["EMP_NO"].ToString(), dsenPayroll.EMPLOYEERESULTS);
					// n is the full row count, skipped and failed rows included, so the success
					// message counts every selected employee. It stays 0 when the table is empty.
					n = this.tblEmployee.Rows.Count;
				}
				// This is read after the loop, so it reflects the skip, failure and script-run
				// adjustments.
				Session["EMPSTATSCOUNT"] = dsenPayroll.ProcessedEmployees;

				if (iCntr > 0)
				{
					sb.Append("Error count @ " + iCntr.ToString() + " total!");
				}
				else
				{
					sb.Append("Processed [" + n.ToString() + "] employee(s) successful!");
				}
				Session["ProcessStatus"] = sb;

				TOTALEXECUTIONTIME = dsenPayroll.TOTALEXECUTIONTIME;
				TOTALINITIALIZATION = dsenPayroll.TOTALINITIALIZATION;
				TOTALBASIC = dsenPayroll.TOTALBASIC;
				CALCNPLOTGRP = dsenPayroll.CALCNPLOTGRP;
				B4PAYTRX = dsenPayroll.B4PAYTRX;
				TOTALCPF = dsenPayroll.TOTALCPF;
				TOTALGRP = dsenPayroll.TOTALGRP;
				TOTALALLOW = dsenPayroll.TOTALALLOW;
				TOTALLEAVE = dsenPayroll.TOTALLEAVE;
				TEST = dsenPayroll.TEST;
				CLEANUP = dsenPayroll.CLEANUP;
				TOTALRESTDAY = dsenPayroll.TOTALRESTDAY;
				TOTALSHIFT = dsenPayroll.TOTALSHIFT;

				DataRow drNew1;
				int tenp = dsenPayroll.ProcessedEmployees;
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total Initialization Time: ";
				drNew1["PERFVALUE"] = " " + TOTALINITIALIZATION.Minutes.ToString() + " min(s) " + TOTALINITIALIZATION.Seconds.ToString() + " sec(s) " + TOTALINITIALIZATION.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total Basic Salary Time: ";
				drNew1["PERFVALUE"] = " " + TOTALBASIC.Minutes.ToString() + " min(s) " + TOTALBASIC.Seconds.ToString() + " sec(s) " + TOTALBASIC.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total Cal Pre OT Time: ";
				drNew1["PERFVALUE"] = " " + dsenPayroll.TOTALCAL_OT.Minutes.ToString() + " min(s) " + dsenPayroll.TOTALCAL_OT.Seconds.ToString() + " sec(s) " + dsenPayroll.TOTALCAL_OT.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total Process OT Time: ";
				drNew1["PERFVALUE"] = " " + dsenPayroll.TOTALPRO_OT.Minutes.ToString() + " min(s) " + dsenPayroll.TOTALPRO_OT.Seconds.ToString() + " sec(s) " + dsenPayroll.TOTALPRO_OT.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total OT Time: ";
				drNew1["PERFVALUE"] = " " + CALCNPLOTGRP.Minutes.ToString() + " min(s) " + CALCNPLOTGRP.Seconds.ToString() + " sec(s) " + CALCNPLOTGRP.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total Pay Transaction Time: ";
				drNew1["PERFVALUE"] = " " + B4PAYTRX.Minutes.ToString() + " min(s) " + B4PAYTRX.Seconds.ToString() + " sec(s) " + B4PAYTRX.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total CPF Time: ";
				drNew1["PERFVALUE"] = " " + TOTALCPF.Minutes.ToString() + " min(s) " + TOTALCPF.Seconds.ToString() + " sec(s) " + TOTALCPF.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total GRP Time: ";
				drNew1["PERFVALUE"] = " " + TOTALGRP.Minutes.ToString() + " min(s) " + TOTALGRP.Seconds.ToString() + " sec(s) " + TOTALGRP.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total Allowance Time: ";
				drNew1["PERFVALUE"] = " " + TOTALALLOW.Minutes.ToString() + " min(s) " + TOTALALLOW.Seconds.ToString() + " sec(s) " + TOTALALLOW.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total Restday Time: ";
				drNew1["PERFVALUE"] = " " + TOTALRESTDAY.Minutes.ToString() + " min(s) " + TOTALRESTDAY.Seconds.ToString() + " sec(s) " + TOTALRESTDAY.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total Shift Time: ";
				drNew1["PERFVALUE"] = " " + TOTALSHIFT.Minutes.ToString() + " min(s) " + TOTALSHIFT.Seconds.ToString() + " sec(s) " + TOTALSHIFT.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total Leave Time: ";
				drNew1["PERFVALUE"] = " " + TOTALLEAVE.Minutes.ToString() + " min(s) " + TOTALLEAVE.Seconds.ToString() + " sec(s) " + TOTALLEAVE.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total Test Time: ";
				// The test time is shown only when at least one employee counted as processed.
				if (tenp > 0) drNew1["PERFVALUE"] = TEST.Minutes.ToString() + " min(s) " + TEST.Seconds.ToString() + " sec(s) " + TEST.Milliseconds.ToString() + " milli(s) ";
				else drNew1["PERFVALUE"] = "0 sec(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Number of Employees: ";
				drNew1["PERFVALUE"] = tenp.ToString() + " record(s) ";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Total Execution Time: ";
				drNew1["PERFVALUE"] = " " + TOTALEXECUTIONTIME.Hours.ToString() + " hr(s)  " + TOTALEXECUTIONTIME.Minutes.ToString() + " min(s) " + TOTALEXECUTIONTIME.Seconds.ToString() + " sec(s)" + TOTALEXECUTIONTIME.Milliseconds.ToString() + " milli(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Unaccounted Time: ";
				// Only the listed totals are subtracted, so the OT sub-timings, test, shift and
				// clean-up time fall inside "Unaccounted". Example: 60 s total with 45 s in the
				// listed parts shows 15 sec(s).
				drNew1["PERFVALUE"] = " " + (TOTALEXECUTIONTIME.TotalSeconds - (TOTALINITIALIZATION.TotalSeconds + TOTALBASIC.TotalSeconds + CALCNPLOTGRP.TotalSeconds + B4PAYTRX.TotalSeconds + TOTALCPF.TotalSeconds + TOTALGRP.TotalSeconds + TOTALALLOW.TotalSeconds + TOTALLEAVE.TotalSeconds + TOTALRESTDAY.TotalSeconds)).ToString() + " sec(s) ";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Clean-up Time: ";
				drNew1["PERFVALUE"] = " " + CLEANUP.Minutes.ToString() + "min(s) " + CLEANUP.Seconds.ToString() + " sec(s) " + CLEANUP.Milliseconds.ToString() + " milli(s) ";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Average Processing Time: ";
				// This divides by the adjusted processed count, not by the number of rows.
				// Example: 120 s over 40 processed gives "3". The format "#.##" renders a zero
				// result as an empty string.
				if (tenp > 0) drNew1["PERFVALUE"] = (TOTALEXECUTIONTIME.TotalSeconds / tenp).ToString("#.##") + " sec(s) ";
				else drNew1["PERFVALUE"] = "0 sec(s)";
				_PERFORMANCE.Rows.Add(drNew1);
				drNew1 = _PERFORMANCE.NewRow();
				drNew1["PERFTITLE"] = "Error Count: ";
				drNew1["PERFVALUE"] = dsenPayroll.ERRORCOUNT.ToString();
				_PERFORMANCE.Rows.Add(drNew1);
				if (dsenPayroll.ERRORCOUNT > 0)
				{
					// Error messages are read from ErrMsg at indices 1 to ERRORCOUNT, so the array
					// is expected to be filled from 1.
					int j = 1, k;
					k = dsenPayroll.ERRORCOUNT;
					for (; j <= k;)
					{
						drNew1 = _PERFORMANCE.NewRow();
						drNew1["PERFTITLE"] = "Error #" + j.ToString();
						drNew1["PERFVALUE"] = dsenPayroll.ErrMsg[j];
						_PERFORMANCE.Rows.Add(drNew1);
						j++;
					}
				}
				Session["PERFORMANCE"] = this._PERFORMANCE;

				dalPR.OpenDB();
				dalPR.GetMessageLogBankCheck(PERIOD, CYCLE, "PROCESS", "PROCESS.ASPX");
				// The CPF reference check is skipped only when the session flag is exactly "1".
				if (EPayrollSession.Skip_CpfRef_Validation != "1")
				{
					dalPR.GetMessageLogCPFREFCheck(PERIOD, CYCLE, "SINGAPORE", "PROCESS.ASPX", sSQLFilterPastYear, null);
				}
				// This stores the log box text as it stands now; the click handler later
				// overwrites the box with ProcessStatus.
				Session["txtMessage"] = this.txtLogMessageBox.Text;
				dalPR.CloseDB();
			}
			catch (Exception dbe1)
			{
				Session["ProcessStatus"] = "Error occurred: " + dbe1.Message;
				MESSAGELOG oMessage = new MESSAGELOG(dsenPayroll.CONNECTIONS, dsenPayroll.TRANSACTIONS);
				dalPR.OpenDB();
				oMessage.LogThis(dbe1.Message, 0, "PROCESS.ASPX", PERIOD, CYCLE, "", "PROCESS");
				dalPR.CloseDB();
				oMessage = null;
			}
			// The engine's connection is closed whether the run succeeded or failed.
			dsenPayroll.CONNECTIONS.Close();
			dsenPayroll = null;
			dalPR = null;

			GC.Collect();
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			CheckIncorrectPayroll();

			if (EPayrollSession.Country == "SINGAPORE")
			{
				this.lblImportantNote.Text = "Please ensure all leave applied for this month has been approved, all resignee(s) are updated, before process the payroll. This is to ensure that salaries, CPF calculation, and leave encashment/ deduction are calculated correctly. Press [PROCESS] button to proceed";
				this.lbl2.Text = this.lblImportantNote.Text;
			}
			else
			{
				this.lblImportantNote.Text = "Please ensure all resignees are updated before processing the payroll. This is to ensure that salaries and leave encashment are calculated correctly. Press [PROCESS] button to proceed.";
				this.lbl2.Text = this.lblImportantNote.Text;
			}
			// Labels set only on the first load keep their view-state values on postback.
			if (!Page.IsPostBack)
			{
				this.lblQueryTypeandName.Text = this.hfSelectQuery.Value;
				this.lblempcount.Text = this.iTotalCntr.ToString();
				this.lblCompanySelect.Text = "COMPANY: " + EPayrollSession.sCompanyCode.Trim().ToUpper();
			}
			this.UserAccess();
		}

		/* Process */
		protected void btnProcessTest_Click(object sender, EventArgs e)
		{
			ExecuteEngineTest();

			// ProcessStatus is read here and then cleared, so a later postback does not show a
			// stale status.
			txtLogMessageBox.Text = Session["ProcessStatus"].ToString();

			gvPerformance.DataSource = (DataTable)Session["PERFORMANCE"];
			gvPerformance.DataBind();

			lblProcessStatus.Text = "Processing Finished!";
			Session["ProcessStatus"] = null;
		}

		/// <summary>
		/// The country comes from sCountry and decides which engine runs the background task; any
		/// country other than Indonesia or Malaysia uses the default engine. The bank/net mismatch
		/// flag is cleared before each run.
		/// </summary>
		protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
		{
			Session["BankAndNettNotTally"] = null;
			if (sCountry == "INDONESIA")
				ExecuteEngineIndo(e);
			else if (sCountry == "MALAYSIA")
				ExecuteEngineMalaysia(e);
			else
				ExecuteEngine(e);
		}
	}
}
