/*
 * Saves the pay detail page inside one database transaction. It first saves allowances and writes
 * audit entries for changed and deleted allowance rows. It then copies the edited grid rows held
 * in session tables back onto the stored NPL daily, NPL hourly, absent, overtime, allowance, rest
 * day and shift records, and commits. After closing that connection it reruns the country's
 * payroll process, reloads the grid on a second connection, and audits any change in basic salary.
 * It then shows the result together with any process log messages written since the save began.
 * Each stage's elapsed time is appended to dTimedResults.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

using Lorrerex.PayrollCore.Lib;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;



using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        #region "Events"
        /// <summary>
        /// Runs the whole save in stages, and the order matters: the first two stages share one
        /// transaction and one commit, and reprocessing and refresh run only after that connection
        /// ends. Session tables must already hold the grid data. A missing table casts to null, and
        /// the first use of its Rows throws.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            // When RestrictedUser returns false, the handler returns before any connection is
            // opened or message shown.
            if (!RestrictedUser()) return;

            // The Library instance supplies the isNumeric and FormatString helpers used to
            // validate and format every grid value below.
            Library lib = new Library();
            // Starts as the success text. A failure replaces it with the exception text, and
            // process log messages collected at the end are appended to it.
            sSaveMessage = "Data Saved Successfully!<br>";
            // STARTTIME is reset after every stage, so each TIMING measures only the stage just
            // finished.
            STARTTIME = DateTime.Now;
            // The connection and transaction opened here are handed to every adapter and
            // data-access object below. All first- and second-stage writes therefore commit or
            // roll back together.
            NewConnection(true);
            // The adapter is created only when the field is still null; otherwise the existing
            // instance is rebound to the new connection.
            RunObj = (RunObj == null) ? new Adapters.PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            // Both the adapter and its inner DB helper must carry the same connection and
            // transaction, or its queries would run outside the save's transaction.
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            // Captures the last PROCESS message log id before anything is saved. At the end a
            // larger id means reprocessing logged new messages; for example a start value of 120
            // and an end value of 123 causes the rows after 120 to be collected.
            this.iMessageLogID = RunObj.GetLastMessageLogID(true, "PROCESS", this.PERIOD, this.CYCLE);

            // TIMING is a TimeSpan, and only its Minutes, Seconds and Milliseconds components are
            // printed. For example, 75.25 seconds appears as "1 min(s) 15 sec(s) 250 milli(s)",
            // and whole hours are not shown.
            TIMING = DateTime.Now - STARTTIME;
            this.dTimedResults.Append("FIRST TIMED GROUP (INITIALIZE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = DateTime.Now;

            // The TriggerTurboProcess setting must be exactly "1"; a missing or other value skips
            // this. The same test later redirects the BASIC update to P_HTRX_TRAX and, after
            // commit, calls SetDataToP_Htrx, so one setting controls both ends of that path.
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                RunObj.SetDataToP_HtrxTrax(this.PERIOD, this.EMPCODE, true); // Needed, when this option turned ON/Yes
            }
            try
            {
                // These session tables feed the two audit loops below. An exception anywhere in
                // this block reaches the catch, which rolls back the transaction and ends the
                // handler.
                DataTable tblDeletedRows = (DataTable)Session["tbldeletedallow"];
                DataTable tblAllowanceRows = (DataTable)Session["tblAllowance"];
                // Runs inside the transaction, before the audit loops and grid saves.
                SaveAllowance();

                TIMING = DateTime.Now - STARTTIME;
                this.dTimedResults.Append("SECOND TIMED GROUP (SAVE ALLOWANCE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = DateTime.Now;

                // Each amount is parsed as a double, and an empty or non-numeric value counts as
                // 0.
                double dOldAmtEE = 0;
                double dAmtEE = 0;
                string sLastOP = "";

                for (int j = 0; j < tblAllowanceRows.Rows.Count; j++)
                {
                    // Example: OLDVALUE "1500.00" and AMT_EE "1650" give 1500 and 1650. They
                    // differ, so an UPDATE audit is written. An OLDVALUE of "abc" counts as 0.
                    dOldAmtEE = (tblAllowanceRows.Rows[j]["OLDVALUE"] != null && !string.IsNullOrEmpty(tblAllowanceRows.Rows[j]["OLDVALUE"].ToString()) && lib.isNumeric(tblAllowanceRows.Rows[j]["OLDVALUE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblAllowanceRows.Rows[j]["OLDVALUE"].ToString()) : 0;
                    dAmtEE = (tblAllowanceRows.Rows[j]["AMT_EE"] != null && !string.IsNullOrEmpty(tblAllowanceRows.Rows[j]["AMT_EE"].ToString()) && lib.isNumeric(tblAllowanceRows.Rows[j]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblAllowanceRows.Rows[j]["AMT_EE"].ToString()) : 0;
                    // An empty LASTOP is treated as "NORMAL", so such rows are still audited when
                    // their amount changed.
                    sLastOP = (tblAllowanceRows.Rows[j]["LASTOP"] != null && !string.IsNullOrEmpty(tblAllowanceRows.Rows[j]["LASTOP"].ToString())) ? tblAllowanceRows.Rows[j]["LASTOP"].ToString() : "NORMAL";

                    // Rows whose LASTOP, trimmed and upper-cased, is INSERT are skipped here. The
                    // grid save further down writes an entry for any row with a non-empty LASTOP,
                    // using that text as the operation.
                    if (dOldAmtEE != dAmtEE && sLastOP.ToUpper().Trim() != "INSERT")
                    {
                        // A fresh AUDIT object is built for each changed row on the shared
                        // connection and transaction, then released.
                        auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(this.CONNECTIONS, this.TRANSACTIONS);
                        auditmain.Generate(
                            "P_HTRX",
                            tblAllowanceRows.Rows[j]["PAYCODE"].ToString(),
                            tblAllowanceRows.Rows[j]["OLDVALUE"].ToString(),
                            tblAllowanceRows.Rows[j]["AMT_EE"].ToString(),
                            this.UserID,
                            DateTime.Now,
                            this.EMPCODE,
                            "UPDATE",
                            "UPDATE ALLOWANCE ON P_HTRX",
                            "MODIFY PAY UPDATE",
                            this.PERIOD,
                            this.CYCLE
                        );
                        auditmain = null;
                    }
                }

                TIMING = DateTime.Now - STARTTIME;
                this.dTimedResults.Append("SECOND TIMED GROUP (UPDATE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = DateTime.Now;


                // Every row of the deleted-allowance table gets a DELETE entry with no amount
                // comparison. An empty table writes nothing.
                for (int j = 0; j < tblDeletedRows.Rows.Count; j++)
                {
                    auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(this.CONNECTIONS, this.TRANSACTIONS);
                    auditmain.Generate(
                        "P_HTRX",
                        tblDeletedRows.Rows[j]["PAYCODE"].ToString(),
                        tblDeletedRows.Rows[j]["OLDVALUE"].ToString(),
                        tblDeletedRows.Rows[j]["AMT_EE"].ToString(),
                        this.UserID,
                        DateTime.Now,
                        this.EMPCODE,
                        "DELETE",
                        "DELETE ALLOWANCE ON P_HTRX",
                        "MODIFY PAY DELETE",
                        this.PERIOD,
                        this.CYCLE
                    );
                    auditmain = null;
                }

                TIMING = DateTime.Now - STARTTIME;
                this.dTimedResults.Append("SECOND TIMED GROUP (DELETE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = DateTime.Now;


            }
            catch (Exception ex)
            {
                // Any exception in the two audit loops or in SaveAllowance() ends the handler
                // here. The transaction is rolled back, the connection is closed, the error is
                // shown, and the grid saves below are not reached.
                sSaveMessage = ex.Message.ToString().Replace("\n", "") + "; ";
                TRANSACTIONS.Rollback();
                EndConnection();
                MsgBoxPayroll(this.Page, MessageIcon.Error, sSaveMessage, false);
                return;
            }

            // Employee profile defaults, filled below, used only when a new allowance record has a
            // blank department, category, company or cost centre.
            string sDEPT = "", sCATEGORY = "", sCOMPANY = "", sCOSTCENTRE = "";
            // Set only when a grid save throws. It decides the final message icon and whether the
            // SAVE audit entry is written.
            bool bSaveFailed = false;

            // Clears the row-editing flag in session before the grid data is written back.
            Session["bRowEditing"] = false;

            DataTable tblNPL = (DataTable)Session["tblNPL"];
            DataTable tblOT = (DataTable)Session["tblOT"];
            // This is the same session entry read as tblAllowanceRows in the first stage.
            DataTable tblAllowance = (DataTable)Session["tblAllowance"];
            DataTable tbldeletedallow = (DataTable)Session["tbldeletedallow"];
            DataTable tblRD = (DataTable)Session["tblRD"];
            DataTable tblShift = (DataTable)Session["tblShift"];

            // A single _AUDIT object is reused for every grid audit below. Each use clears its
            // data set first, so it holds at most one new row per save.
            audit = new _AUDIT(CONNECTIONS, TRANSACTIONS);
            // One data-access object per detail type, all bound to the same connection and
            // transaction so the commit further down covers them all.
            _P_DTRXAS As = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            _P_DTRXND Nd = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
            _P_DTRXNH Nh = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            _P_DTRXOT ot = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW aw = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _P_DTRXRD Rd = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            _P_DTRXSF SF = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);

            // Here COMPUTATIONS is used only for PERIODSTARTDATE, the date passed to the profile
            // lookup.
            COMPUTATIONS Comp = new COMPUTATIONS(this.EMPCODE.Trim(), this.CYCLE, this.PERIOD, this.CONNECTIONS, this.TRANSACTIONS);
            _EMP_PROS EMP_PROS = new Lorrerex.PayrollCore.DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);
            // Loads the employee's profile by code and period start date. When nothing is found,
            // the four defaults stay empty strings.
            if (EMP_PROS.LoadNearestAsc(EMPCODE, Comp.PERIODSTARTDATE))
            {
                sCOMPANY = EMP_PROS.COMPANYCODE;
                sCOSTCENTRE = EMP_PROS.COST_CENTRE;
                sDEPT = EMP_PROS.DEPARTMENT;
                sCATEGORY = EMP_PROS.CATEGORY;
            }

            // All grid sections run in this try, and the transaction is committed only after the
            // last one. Any exception skips the remaining sections and rolls back everything since
            // NewConnection, including the first-stage allowance save and audits.
            try
            {
                #region "Save NPL"
                // Walks each stored NPL daily record and pairs it with the first grid row whose
                // TABLETYPE is NPLDAILY and whose trimmed PAYCODE matches. Stored records with no
                // matching row are left as they are, and grid rows with no stored record are not
                // inserted.
                if (Nd.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    Nd.Rewind();
                    for (int i = 0; i < Nd.RowCount; i++)
                    {
                        // An Index of -1 means no grid row matched this record's paycode.
                        int Index = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY" && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == Nd.PAYCODE.Trim())
                            {
                                Index = j;
                                break;
                            }
                        }
                        if (Index >= 0)
                        {
                            Nd.ID = Nd.ID;
                            Nd.PERIOD = Nd.PERIOD;
                            Nd.CYCLE = Nd.CYCLE;
                            Nd.EMPCODE = Nd.EMPCODE;
                            Nd.PAYCODE = Nd.PAYCODE;
                            // RATE takes the grid value when numeric; otherwise the stored rate is
                            // kept.
                            Nd.RATE = (lib.isNumeric(tblNPL.Rows[Index]["RATE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblNPL.Rows[Index]["RATE"]) : Nd.RATE;
                            Nd.BATCH_GROUP = Nd.BATCH_GROUP;
                            Nd.TRIAL_RUN = this.TRIALMODE.ToString();

                            // Audits only when the grid amount is non-empty and its text differs
                            // from the stored amount formatted to "0.00". For example, stored 250
                            // becomes "250.00", so grid text "250" is audited while "250.00" is
                            // not. The entry itself records the old and new frequency, with the
                            // rate in OTHER_DESC.
                            if (tblNPL.Rows[Index]["AMT_EE"] != null && !string.IsNullOrEmpty(tblNPL.Rows[Index]["AMT_EE"].ToString()) && (lib.FormatString(Nd.AMT_EE, "0.00").Trim() != tblNPL.Rows[Index]["AMT_EE"].ToString().Trim()))
                            {
                                // Clears rows left from an earlier audit so AddNew starts a data
                                // set holding only this entry.
                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }

                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "NPL DAILY";
                                audit.OLD_VALUE = lib.FormatString(Nd.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[Index]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = DateTime.Now;
                                audit.EMP_NO = Nd.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE NPL DAILY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[Index]["RATE"].ToString();
                                audit.PERIOD = this.PERIOD;
                                audit.CYCLE = this.CYCLE;
                                audit.Save();
                            }
                            // LASTOP on the session row is cleared so the row is no longer marked
                            // as pending.
                            tblNPL.Rows[Index]["LASTOP"] = "";
                            // FREQUENCY is converted without a numeric check. Empty or non-numeric
                            // text throws, which ends in the catch and rolls back every save in
                            // the transaction.
                            Nd.FREQUENCY = Convert.ToDouble(tblNPL.Rows[Index]["FREQUENCY"]);
                            // Rounds twice: to 3 places away from zero, then to 2 places to even.
                            // Example: 10.1249 becomes 10.125, then 10.12. 2.3751 becomes 2.375,
                            // then 2.38. A non-numeric amount keeps the stored value.
                            Nd.AMT_EE = (lib.isNumeric(tblNPL.Rows[Index]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[Index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : Nd.AMT_EE;
                            // The update loops save with argument 1, while the allowance delete
                            // and insert below use 0.
                            Nd.Save(1);
                        }

                        // The cursor advances whether or not a row matched, so each stored record
                        // is visited exactly once.
                        Nd.MoveNext();
                    }
                }

                // Same pairing and update as the daily section, but matching grid rows whose
                // TABLETYPE is NPLHOUR.
                if (Nh.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    Nh.Rewind();
                    for (int i = 0; i < Nh.RowCount; i++)
                    {
                        int Index = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            // Only the first matching grid row is used, so duplicate paycodes
                            // within one TABLETYPE all map to that row.
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR" && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == Nh.PAYCODE.Trim())
                            {
                                Index = j;
                                break;
                            }
                        }
                        if (Index >= 0)
                        {
                            Nh.ID = Nh.ID;
                            Nh.PERIOD = Nh.PERIOD;
                            Nh.CYCLE = Nh.CYCLE;
                            Nh.EMPCODE = Nh.EMPCODE;
                            Nh.PAYCODE = Nh.PAYCODE;
                            Nh.RATE = (lib.isNumeric(tblNPL.Rows[Index]["RATE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblNPL.Rows[Index]["RATE"]) : Nh.RATE;
                            Nh.BATCH_GROUP = Nh.BATCH_GROUP;
                            Nh.TRIAL_RUN = this.TRIALMODE.ToString();

                            if (tblNPL.Rows[Index]["AMT_EE"] != null && !string.IsNullOrEmpty(tblNPL.Rows[Index]["AMT_EE"].ToString()) && (lib.FormatString(Nh.AMT_EE, "0.00").Trim() != tblNPL.Rows[Index]["AMT_EE"].ToString().Trim()))
                            {
                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }

                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "NPL HOURLY";
                                audit.OLD_VALUE = lib.FormatString(Nh.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[Index]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = DateTime.Now;
                                audit.EMP_NO = Nh.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE NPL HOURLY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[Index]["RATE"].ToString();
                                audit.PERIOD = this.PERIOD;
                                audit.CYCLE = this.CYCLE;
                                audit.Save();
                            }

                            tblNPL.Rows[Index]["LASTOP"] = "";
                            // Uses the same two-step rounding as the daily section; AMT_EE and
                            // FREQUENCY are set independently, so their order does not matter.
                            Nh.AMT_EE = (lib.isNumeric(tblNPL.Rows[Index]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[Index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : Nh.AMT_EE;
                            Nh.FREQUENCY = Convert.ToDouble(tblNPL.Rows[Index]["FREQUENCY"]);
                            Nh.Save(1);
                        }

                        Nh.MoveNext();
                    }
                }

                // Absent records are also drawn from tblNPL, told apart by the TABLETYPE value
                // ABSENT.
                if (As.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    As.Rewind();
                    for (int i = 0; i < As.RowCount; i++)
                    {
                        int Index = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT" && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == As.PAYCODE.Trim())
                            {
                                Index = j;
                                break;
                            }
                        }
                        if (Index >= 0)
                        {
                            As.ID = As.ID;
                            As.PERIOD = As.PERIOD;
                            As.CYCLE = As.CYCLE;
                            As.EMPCODE = As.EMPCODE;
                            As.PAYCODE = As.PAYCODE;
                            As.RATE = (lib.isNumeric(tblNPL.Rows[Index]["RATE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblNPL.Rows[Index]["RATE"]) : As.RATE;
                            As.BATCH_GROUP = As.BATCH_GROUP;
                            As.TRIAL_RUN = this.TRIALMODE.ToString();

                            if (tblNPL.Rows[Index]["AMT_EE"] != null && !string.IsNullOrEmpty(tblNPL.Rows[Index]["AMT_EE"].ToString()) && (lib.FormatString(As.AMT_EE, "0.00").Trim() != tblNPL.Rows[Index]["AMT_EE"].ToString().Trim()))
                            {
                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }

                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "ABSENT";
                                audit.OLD_VALUE = lib.FormatString(As.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[Index]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = DateTime.Now;
                                audit.EMP_NO = As.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE ABSENT ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[Index]["RATE"].ToString();
                                audit.PERIOD = this.PERIOD;
                                audit.CYCLE = this.CYCLE;
                                audit.Save();
                            }

                            tblNPL.Rows[Index]["LASTOP"] = "";
                            // Same two-step rounding, and FREQUENCY again throws on non-numeric
                            // text.
                            As.AMT_EE = (lib.isNumeric(tblNPL.Rows[Index]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[Index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : As.AMT_EE;
                            As.FREQUENCY = Convert.ToDouble(tblNPL.Rows[Index]["FREQUENCY"]);
                            As.Save(1);
                        }

                        As.MoveNext();
                    }
                }
                #endregion

                #region "Save OT"
                // Overtime rows are matched on trimmed PAYCODE alone, since tblOT carries no
                // TABLETYPE filter here.
                if (ot.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    ot.Rewind();
                    for (int i = 0; i < ot.RowCount; i++)
                    {
                        int Index = -1;
                        for (int j = 0; j < tblOT.Rows.Count; j++)
                        {
                            if (tblOT.Rows[j]["PAYCODE"].ToString().Trim() == ot.PAYCODE.Trim())
                            {
                                Index = j;
                                break;
                            }
                        }
                        if (Index >= 0)
                        {
                            ot.ID = ot.ID;

                            ot.PERIOD = ot.PERIOD;
                            ot.CYCLE = ot.CYCLE;
                            ot.EMPCODE = ot.EMPCODE;
                            ot.NO = ot.NO;
                            ot.PAYCODE = ot.PAYCODE;
                            ot.RATE = (lib.isNumeric(tblOT.Rows[Index]["RATE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblOT.Rows[Index]["RATE"]) : ot.RATE;
                            ot.FACTOR = ot.FACTOR;
                            ot.OT_TYPE = ot.OT_TYPE;
                            ot.DESCR = ot.DESCR;
                            ot.BATCH_GROUP = ot.BATCH_GROUP;
                            ot.TRIAL_RUN = this.TRIALMODE.ToString();

                            // Same text comparison against the stored amount formatted to "0.00"
                            // decides whether an audit entry is written.
                            if (tblOT.Rows[Index]["AMT_EE"] != null && !string.IsNullOrEmpty(tblOT.Rows[Index]["AMT_EE"].ToString()) && (lib.FormatString(ot.AMT_EE, "0.00").Trim() != tblOT.Rows[Index]["AMT_EE"].ToString().Trim()))
                            {
                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }

                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "OVERTIME";
                                audit.OLD_VALUE = lib.FormatString(ot.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblOT.Rows[Index]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = DateTime.Now;
                                audit.EMP_NO = ot.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE OVERTIME ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblOT.Rows[Index]["RATE"].ToString();
                                audit.PERIOD = this.PERIOD;
                                audit.CYCLE = this.CYCLE;
                                audit.Save();
                            }

                            tblOT.Rows[Index]["LASTOP"] = "";

                            // Amount uses the two-step rounding. Frequency is converted unchecked
                            // and throws on empty text.
                            ot.AMT_EE = (lib.isNumeric(tblOT.Rows[Index]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Math.Round(Math.Round(Convert.ToDouble(tblOT.Rows[Index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : ot.AMT_EE;
                            ot.FREQUENCY = Convert.ToDouble(tblOT.Rows[Index]["FREQUENCY"]);
                            ot.Save(1);
                        }

                        ot.MoveNext();
                    }
                }
                #endregion

                #region "Save Allowance"
                // Clears any rows the allowance object already holds before loading, so the delete
                // loop sees only the loaded records.
                if (aw != null && aw.RowCount > 0)
                {
                    aw.ClearDataSet();
                }

                // Allowances are replaced wholesale rather than matched. Every stored record is
                // deleted, then each non-BASIC grid row is inserted as a new record. Rows removed
                // from the grid therefore disappear, and unchanged rows are rewritten.
                if (aw.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    aw.Rewind();
                    // The record count is captured once in i before any deletion, and the loop
                    // runs that many times.
                    for (int i = aw.RowCount, j = 0; j < i; j++)
                    {
                        aw.ID = aw.ID;
                        aw.DeleteCurrentRow();
                        aw.Save(0);
                        aw.MoveNext();
                    }
                }

                // BASIC rows are not inserted. They update the existing wages row through SQL in
                // the else branch.
                for (int i = 0; i < tblAllowance.Rows.Count; i++)
                {
                    if (tblAllowance.Rows[i]["PAYCODE"].ToString().Trim() != "BASIC")
                    {
                        aw.AddNew();
                        aw.PERIOD = this.PERIOD;
                        aw.CYCLE = this.CYCLE;
                        aw.EMPCODE = this.EMPCODE;
                        // NO falls back to 0 when the grid value is empty or non-numeric.
                        aw.NO = (tblAllowance.Rows[i]["NO"] != null && !string.IsNullOrEmpty(tblAllowance.Rows[i]["NO"].ToString()) && (lib.isNumeric(tblAllowance.Rows[i]["NO"].ToString(), System.Globalization.NumberStyles.Float))) ? Convert.ToInt32(tblAllowance.Rows[i]["NO"]) : 0;
                        aw.PAYCODE = tblAllowance.Rows[i]["PAYCODE"].ToString().Trim();
                        aw.SCURR_CODE = tblAllowance.Rows[i]["SCURR_CODE"].ToString().Trim();
                        // An empty AMT_EE stores 0. A non-empty non-numeric value keeps whatever
                        // AMT_EE the new row already holds.
                        if (tblAllowance.Rows[i]["AMT_EE"] != null && tblAllowance.Rows[i]["AMT_EE"].ToString().Trim() != "")
                        {
                            aw.AMT_EE = (lib.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblAllowance.Rows[i]["AMT_EE"]) : aw.AMT_EE;
                        }
                        else
                        {
                            aw.AMT_EE = 0;
                        }
                        aw.AMT_ER = aw.AMT_ER;

                        // The new record keeps its own department, cost centre, category and
                        // company when set, and otherwise takes the profile defaults loaded above.
                        if (aw.DEPARTMENT != null && aw.DEPARTMENT.Trim() != "")
                        { aw.DEPARTMENT = aw.DEPARTMENT; }
                        else { aw.DEPARTMENT = sDEPT; }

                        if (aw.COSTCENTER != null && aw.COSTCENTER.Trim() != "")
                        { aw.COSTCENTER = aw.COSTCENTER; }
                        else { aw.COSTCENTER = sCOSTCENTRE; }

                        if (aw.CATEGORY != null && aw.CATEGORY.Trim() != "")
                        { aw.CATEGORY = aw.CATEGORY; }
                        else { aw.CATEGORY = sCATEGORY; }

                        if (aw.COMPANY != null && aw.COMPANY.Trim() != "")
                        { aw.COMPANY = aw.COMPANY; }
                        else { aw.COMPANY = sCOMPANY; }

                        // The page's CPFREFERENCE wins when non-empty; otherwise the record's
                        // value is kept.
                        aw.CPFREFERENCE = (!string.IsNullOrEmpty(this.CPFREFERENCE)) ? this.CPFREFERENCE : aw.CPFREFERENCE;
                        aw.CPFTYPE = aw.CPFTYPE;
                        aw.FCURR_CODE = tblAllowance.Rows[i]["FCURR_CODE"].ToString().Trim();
                        if (tblAllowance.Rows[i]["EXCHANGE_RATE"] != null && tblAllowance.Rows[i]["EXCHANGE_RATE"].ToString().Trim() != "")
                        {
                            // EXCHANGE_RATE is converted without a numeric check, so non-numeric
                            // text throws and rolls back the whole save.
                            aw.EXCHANGE_RATE = Convert.ToDouble(tblAllowance.Rows[i]["EXCHANGE_RATE"]);
                        }
                        else
                        {
                            aw.EXCHANGE_RATE = 0;
                        }
                        if (tblAllowance.Rows[i]["FAMOUNT_EE"] != null && tblAllowance.Rows[i]["FAMOUNT_EE"].ToString().Trim() != "")
                        {
                            aw.FAMOUNT_EE = (lib.isNumeric(tblAllowance.Rows[i]["FAMOUNT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblAllowance.Rows[i]["FAMOUNT_EE"]) : aw.FAMOUNT_EE;
                        }
                        else
                        {
                            aw.FAMOUNT_EE = 0;
                        }
                        aw.FAMOUNT_ER = aw.FAMOUNT_ER;
                        if (tblAllowance.Rows[i]["FREQUENCY"] != null && tblAllowance.Rows[i]["FREQUENCY"].ToString().Trim() != "")
                        {
                            // FREQUENCY is likewise converted unchecked.
                            aw.FREQUENCY = Convert.ToDouble(tblAllowance.Rows[i]["FREQUENCY"]);
                        }
                        else
                        {
                            aw.FREQUENCY = 0;
                        }
                        if (tblAllowance.Rows[i]["RATE"] != null && tblAllowance.Rows[i]["RATE"].ToString().Trim() != "")
                        {
                            aw.RATE = (lib.isNumeric(tblAllowance.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblAllowance.Rows[i]["RATE"]) : aw.RATE;
                        }
                        else
                        {
                            aw.RATE = 0;
                        }
                        if (tblAllowance.Rows[i]["CV_AMT_EE"] != null && tblAllowance.Rows[i]["CV_AMT_EE"].ToString().Trim() != "")
                        {
                            aw.CV_AMT_EE = (lib.isNumeric(tblAllowance.Rows[i]["CV_AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblAllowance.Rows[i]["CV_AMT_EE"]) : aw.CV_AMT_EE;
                        }
                        else
                        {
                            aw.CV_AMT_EE = 0;
                        }
                        aw.FACTOR = aw.FACTOR;
                        aw.OT_TYPE = (tblAllowance.Rows[i]["OT_TYPE"] != null) ? tblAllowance.Rows[i]["OT_TYPE"].ToString().Trim() : "";
                        aw.DESCR = tblAllowance.Rows[i]["DESC"].ToString().Trim();
                        aw.SPLIT_AMT = tblAllowance.Rows[i]["SPLIT_AMT"].ToString().Trim();
                        aw.DAY = aw.DAY;
                        aw.HOUR = aw.HOUR;
                        aw.HOURLYRATE = aw.HOURLYRATE;
                        aw.DAILYRATE = aw.DAILYRATE;
                        aw.DAILYAMT = aw.DAILYAMT;
                        aw.HOURLYAMT = aw.HOURLYAMT;
                        aw.CV_AMT_EE = aw.CV_AMT_EE;
                        aw.CV_AMT_ER = aw.CV_AMT_ER;
                        aw.BATCH_GROUP = this._BATCH_GROUP;
                        // The second assignment wins, so the inserted record's BATCH_GROUP is the
                        // trimmed text of the batch box.
                        aw.BATCH_GROUP = this.txtBatch.Text.Trim();
                        aw.TRIAL_RUN = this.TRIALMODE.ToString();

                        // Only rows with a non-empty LASTOP get an audit entry, and that text
                        // becomes the entry's operation.
                        if (tblAllowance.Rows[i]["LASTOP"] != null && tblAllowance.Rows[i]["LASTOP"].ToString().Trim() != "")
                        {
                            if (audit != null && audit.RowCount > 0)
                            {
                                audit.ClearDataSet();
                            }

                            audit.AddNew();
                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = aw.PAYCODE.ToString();
                            audit.OLD_VALUE = tblAllowance.Rows[i]["OLDVALUE"].ToString();
                            // The new value is the grid amount formatted to "0.00", with
                            // non-numeric text recorded as "0.00". For example, "1650" is recorded
                            // as "1650.00".
                            audit.NEW_VALUE = lib.FormatString(Convert.ToDouble((lib.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? tblAllowance.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
                            audit.USERID = UserID;
                            audit.TRANSTAMP = DateTime.Now;
                            audit.EMP_NO = this.EMPCODE;
                            audit.OP = tblAllowance.Rows[i]["LASTOP"].ToString();
                            audit.OP_DESC = tblAllowance.Rows[i]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                            audit.OTHER_DESC = "";
                            audit.PERIOD = this.PERIOD;
                            audit.CYCLE = this.CYCLE;
                            audit.Save();
                        }

                        // LASTOP is cleared before saving, so the row is not audited again on the
                        // next save.
                        tblAllowance.Rows[i]["LASTOP"] = "";
                        aw.Save(0);
                    }
                    else if (tblAllowance.Rows[i]["PAYCODE"].ToString().Trim() == "BASIC")
                    {
                        // BASIC amount and frequency default to 0 when non-numeric.
                        double dBasicAmtEE = (lib.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblAllowance.Rows[i]["AMT_EE"]) : 0;
                        double dBasicFreq = (lib.isNumeric(tblAllowance.Rows[i]["FREQUENCY"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblAllowance.Rows[i]["FREQUENCY"]) : 0;
                        // When CasualLabourSystem is "1", the amount written comes from OLDVALUE
                        // instead of the edited AMT_EE. Only the frequency edit takes effect.
                        if (EPayrollSession.CasualLabourSystem == "1")
                        {
                            dBasicAmtEE = (lib.isNumeric(tblAllowance.Rows[i]["OLDVALUE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblAllowance.Rows[i]["OLDVALUE"]) : 0;
                        }

                        // Holds the values for the update; the keys FREQUENCY, PERIOD, CYCLE,
                        // EMPCODE and TRIAL_RUN match the parameter names built into the SQL
                        // below.
                        Dictionary<string, object> dPaystr = new Dictionary<string, object>();
                        dPaystr.Add("EMPCODE", this.EMPCODE.Trim());
                        dPaystr.Add("PERIOD", this.PERIOD.Trim());
                        dPaystr.Add("CYCLE", this.CYCLE.Trim());
                        dPaystr.Add("AMT_EE", dBasicAmtEE);
                        dPaystr.Add("FREQUENCY", dBasicFreq);
                        dPaystr.Add("TRIAL_RUN", this.TRIALMODE);

                        if (tblAllowance.Rows[i]["LASTOP"] != null && tblAllowance.Rows[i]["LASTOP"].ToString().Trim() != "")
                        {
                            if (audit != null && audit.RowCount > 0)
                            {
                                audit.ClearDataSet();
                            }

                            audit.AddNew();
                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = "BASIC";
                            audit.OLD_VALUE = tblAllowance.Rows[i]["OLDVALUE"].ToString();
                            audit.NEW_VALUE = lib.FormatString(Convert.ToDouble((lib.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? tblAllowance.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
                            audit.USERID = UserID;
                            audit.TRANSTAMP = DateTime.Now;
                            audit.EMP_NO = this.EMPCODE;
                            audit.OP = tblAllowance.Rows[i]["LASTOP"].ToString();
                            audit.OP_DESC = tblAllowance.Rows[i]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                            audit.OTHER_DESC = "";
                            audit.PERIOD = this.PERIOD;
                            audit.CYCLE = this.CYCLE;
                            audit.Save();
                        }

                        tblAllowance.Rows[i]["LASTOP"] = "";

                        // A separate DbConnect is bound to the same connection and transaction, so
                        // this update is covered by the same commit or rollback.
                        DbConnect db = new DbConnect();
                        db.dbConn = CONNECTIONS;
                        db.dbTrans = TRANSACTIONS;
                        db.DbSource = 1;

                        string sSql = "";
                        try
                        {
                            // With the turbo setting on, the update targets P_HTRX_TRAX, the table
                            // filled at the start and copied back to P_HTRX after commit.
                            string sTablename = "P_HTRX";

                            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
                            {
                                sTablename = "P_HTRX_TRAX";
                            }

                            // Updates only the row with PAYCODE BASIC and TRANSTYPE WAGES for this
                            // employee, period, cycle and trial flag. The amount's text comes from
                            // DoEncryptDecrypt, and the other values are bound through the
                            // GetParamSyntax prefix.
                            sSql = " UPDATE " + sTablename + " SET  AMT_EE =" + DoEncryptDecrypt(dPaystr["AMT_EE"].ToString(), false) + ", FREQUENCY = " + db.GetParamSyntax() + "FREQUENCY WHERE PERIOD = " + db.GetParamSyntax() + "PERIOD   AND CYCLE = " + db.GetParamSyntax() + "CYCLE AND EMPCODE=" + db.GetParamSyntax() + "EMPCODE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' AND TRIAL_RUN=" + db.GetParamSyntax() + "TRIAL_RUN;";

                            db.ExecuteNonQuery(sSql, true, dPaystr);
                        }
                        catch (Exception ex)
                        {
                            // A failure here only replaces the message text. It neither rolls back
                            // nor sets bSaveFailed, so the remaining saves continue and commit.
                            sSaveMessage = ex.Message.ToString().Replace("\n", "") + "; ";
                        }
                    }
                }
                #endregion

                #region Save RD
                // Rest day records are paired with grid rows by trimmed PAYCODE, as in the
                // overtime section.
                if (Rd.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    Rd.Rewind();
                    for (int i = 0; i < Rd.RowCount; i++)
                    {
                        int Index = -1;
                        for (int j = 0; j < tblRD.Rows.Count; j++)
                        {
                            if (tblRD.Rows[j]["PAYCODE"].ToString().Trim() == Rd.PAYCODE.Trim())
                            {
                                Index = j;
                                break;
                            }
                        }
                        if (Index >= 0)
                        {
                            Rd.ID = Rd.ID;

                            Rd.PERIOD = Rd.PERIOD;
                            Rd.CYCLE = Rd.CYCLE;
                            Rd.EMPCODE = Rd.EMPCODE;
                            Rd.NO = Rd.NO;
                            Rd.PAYCODE = Rd.PAYCODE;
                            // For the Customize_Company value tested here, the rate is rounded to
                            // 2 places away from zero; for example, 7.125 becomes 7.13. Other
                            // companies store the grid rate unrounded.
                            if (EPayrollSession.Customize_Company == "TPL")
                            {
                                Rd.RATE = (lib.isNumeric(tblRD.Rows[Index]["RATE"].ToString(), System.Globalization.NumberStyles.Float)) ? Math.Round(Math.Round(Convert.ToDouble(tblRD.Rows[Index]["RATE"]), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : Rd.RATE;
                            }
                            else
                            {
                                Rd.RATE = (lib.isNumeric(tblRD.Rows[Index]["RATE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblRD.Rows[Index]["RATE"]) : Rd.RATE;
                            }
                            Rd.FACTOR = Rd.FACTOR;
                            Rd.OT_TYPE = Rd.OT_TYPE;
                            Rd.DESCR = Rd.DESCR;
                            Rd.CATEGORY = Rd.CATEGORY;
                            Rd.COMPANY = Rd.COMPANY;
                            Rd.COSTCENTER = Rd.COSTCENTER;
                            Rd.DEPARTMENT = Rd.DEPARTMENT;
                            Rd.BATCH_GROUP = Rd.BATCH_GROUP;

                            Rd.TRIAL_RUN = this.TRIALMODE.ToString();
                            Rd.CPFREFERENCE = Rd.CPFREFERENCE;
                            Rd.FCURR_CODE = Rd.FCURR_CODE;

                            Rd.EXCHANGE_RATE = Rd.EXCHANGE_RATE;

                            // Same text comparison against the stored amount decides whether an
                            // audit entry is written; the entry records frequency, with the rate
                            // in OTHER_DESC.
                            if (tblRD.Rows[Index]["AMT_EE"] != null && !string.IsNullOrEmpty(tblRD.Rows[Index]["AMT_EE"].ToString()) && (lib.FormatString(Rd.AMT_EE, "0.00").Trim() != tblRD.Rows[Index]["AMT_EE"].ToString().Trim()))
                            {
                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = Rd.PAYCODE;
                                audit.OLD_VALUE = lib.FormatString(Rd.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblRD.Rows[Index]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = DateTime.Now;
                                audit.EMP_NO = this.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE RESTDAY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblRD.Rows[Index]["RATE"].ToString();
                                audit.PERIOD = this.PERIOD;
                                audit.CYCLE = this.CYCLE;
                                audit.Save();
                            }
                            // Amount uses the two-step rounding, and frequency is converted
                            // unchecked.
                            Rd.AMT_EE = (lib.isNumeric(tblRD.Rows[Index]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Math.Round(Math.Round(Convert.ToDouble(tblRD.Rows[Index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : Rd.AMT_EE;
                            Rd.FREQUENCY = Convert.ToDouble(tblRD.Rows[Index]["FREQUENCY"]);
                            Rd.Save(1);
                        }
                        Rd.MoveNext();
                    }
                }
                #endregion

                #region Save Shift
                // Shift records follow the same PAYCODE pairing and update as rest day records.
                if (SF.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    SF.Rewind();
                    for (int i = 0; i < SF.RowCount; i++)
                    {
                        int Index = -1;
                        for (int j = 0; j < tblShift.Rows.Count; j++)
                        {
                            if (tblShift.Rows[j]["PAYCODE"].ToString().Trim() == SF.PAYCODE.Trim())
                            {
                                Index = j;
                                break;
                            }
                        }
                        if (Index >= 0)
                        {
                            SF.ID = SF.ID;

                            SF.PERIOD = SF.PERIOD;
                            SF.CYCLE = SF.CYCLE;
                            SF.EMPCODE = SF.EMPCODE;
                            SF.NO = SF.NO;
                            SF.PAYCODE = SF.PAYCODE;
                            SF.RATE = (lib.isNumeric(tblShift.Rows[Index]["RATE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblShift.Rows[Index]["RATE"]) : SF.RATE;
                            SF.FACTOR = SF.FACTOR;
                            SF.OT_TYPE = SF.OT_TYPE;
                            SF.DESCR = SF.DESCR;
                            SF.CATEGORY = SF.CATEGORY;
                            SF.COMPANY = SF.COMPANY;
                            SF.COSTCENTER = SF.COSTCENTER;
                            SF.DEPARTMENT = SF.DEPARTMENT;

                            SF.SCURR_CODE = SF.SCURR_CODE;
                            SF.AMT_ER = SF.AMT_ER;

                            SF.FCURR_CODE = SF.FCURR_CODE;
                            SF.EXCHANGE_RATE = SF.EXCHANGE_RATE;

                            SF.BATCH_GROUP = SF.BATCH_GROUP;
                            SF.ID = SF.ID;
                            SF.TRIAL_RUN = this.TRIALMODE.ToString();
                            SF.CPFREFERENCE = SF.CPFREFERENCE;

                            if (tblShift.Rows[Index]["AMT_EE"] != null && !string.IsNullOrEmpty(tblShift.Rows[Index]["AMT_EE"].ToString()) && (lib.FormatString(SF.AMT_EE, "0.00").Trim() != tblShift.Rows[Index]["AMT_EE"].ToString().Trim()))
                            {
                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = SF.PAYCODE;
                                audit.OLD_VALUE = lib.FormatString(SF.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblShift.Rows[Index]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = DateTime.Now;
                                audit.EMP_NO = this.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE SHIFT ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblShift.Rows[Index]["RATE"].ToString();
                                audit.PERIOD = this.PERIOD;
                                audit.CYCLE = this.CYCLE;
                                audit.Save();
                            }
                            // Same two-step rounding of the amount; non-numeric frequency throws
                            // and rolls back.
                            SF.AMT_EE = (lib.isNumeric(tblShift.Rows[Index]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Math.Round(Math.Round(Convert.ToDouble(tblShift.Rows[Index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : SF.AMT_EE;
                            SF.FREQUENCY = Convert.ToDouble(tblShift.Rows[Index]["FREQUENCY"]);
                            SF.Save(1);
                        }
                        SF.MoveNext();
                    }
                }
                #endregion

                // Commits everything since NewConnection: the first-stage allowance save and
                // audits, and all grid sections.
                TRANSACTIONS.Commit();
            }
            catch (Exception ex)
            {
                // On failure the message is replaced and bSaveFailed is set, but the handler
                // continues. Reprocessing and refresh still run, and only the SAVE audit is
                // skipped.
                sSaveMessage = ex.Message.ToString().Replace("\n", "") + "; ";
                TRANSACTIONS.Rollback();
                bSaveFailed = true;
            }

            #region Finally      
            // References are dropped and the first connection ends before reprocessing opens its
            // own work.
            Nd = null;
            Nh = null;
            As = null;
            ot = null;
            aw = null;
            Rd = null;
            SF = null;
            EndConnection();
            #endregion


            TIMING = DateTime.Now - STARTTIME;
            this.dTimedResults.Append("THIRD TIMED GROUP (UPDATE ALL FROM GRID DATA): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = DateTime.Now;


            // Reprocessing is chosen by country: SINGAPORE and INDONESIA each run their own
            // routine, and any other value skips it. It runs even when bSaveFailed is set.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                this.SingaporePayrollMain();
            }

            if (EPayrollSession.Country == "INDONESIA")
            {
                this.IndonesiaPayrollMain();
            }

            TIMING = DateTime.Now - STARTTIME;
            this.dTimedResults.Append("FOURTH TIMED GROUP (RE-PROCESS COMPLETE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = DateTime.Now;


            lib = new Lorrerex.PayrollCore.Lib.Library();

            // The grid is rebuilt before the old basic amount is read from the session table.
            InitializeGrid();

            // Reads the old basic only when row 0 of the session allowance table has PAYCODE
            // exactly "BASIC". For example, AMT_EE "3000" gives 3000. If row 0 holds another
            // paycode, or the amount is non-numeric, the result is 0, so any nonzero new basic is
            // then audited.
            double dBasicAmt = (Session["tblAllowance"] != null && ((DataTable)Session["tblAllowance"]).Rows.Count > 0 && ((DataTable)Session["tblAllowance"]).Rows[0]["PAYCODE"] != null && ((DataTable)Session["tblAllowance"]).Rows[0]["PAYCODE"].ToString() == "BASIC") ? ((((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"] != null && !string.IsNullOrEmpty(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) && lib.isNumeric(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) : 0) : 0;
            // Opens a second connection for the refresh and the final audits.
            NewConnection(false);
            // Transaction application on the TURBO process done.
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                // RunObj still points at the closed first connection, so it is rebound before
                // copying data back.
                RunObj.DB.dbConn = CONNECTIONS;
                RunObj.DB.dbTrans = TRANSACTIONS;
                RunObj.DB.TRANSACTIONS = TRANSACTIONS;

                // Copies P_HTRX_TRAX data back to P_HTRX. Its arguments run EMPCODE then PERIOD,
                // the reverse of SetDataToP_HtrxTrax at the start.
                RunObj.SetDataToP_Htrx(this.EMPCODE, this.PERIOD, true); // Needed, when this option turned ON/Yes
            }
            Refresh();

            // Reads the basic salary after Refresh, to compare with the amount captured before it.
            double dNewBasicAmt = GetBasicSalary();
            // Exact double comparison; any difference writes an UPDATE audit on the second
            // connection.
            if (dBasicAmt != dNewBasicAmt)
            {
                auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(this.CONNECTIONS, this.TRANSACTIONS);
                auditmain.Generate(
                    "P_HTRX",
                    "BASIC",
                    dBasicAmt.ToString(),
                    dNewBasicAmt.ToString(),
                    this.UserID,
                    DateTime.Now,
                    this.EMPCODE,
                    "UPDATE",
                    "UPDATE BASIC SALARY ON P_HTRX",
                    "MODIFY PAY UPDATE",
                    this.PERIOD,
                    this.CYCLE
                );
                auditmain = null;
            }

            // A SAVE audit entry is written on every save whose grid saves committed, whether or
            // not anything changed.
            if (!bSaveFailed)
            {
                auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(this.CONNECTIONS, this.TRANSACTIONS);
                auditmain.Generate(
                    "P_HTRX",
                    "SAVE MODIFY PAY RECORD",
                    "",
                    "",
                    this.UserID,
                    DateTime.Now,
                    this.EMPCODE,
                    "SAVE",
                    "SAVE OPERATION PERFORMED ON P_HTRX",
                    "MODIFY PAY RECORD",
                    this.PERIOD,
                    this.CYCLE
                );
                auditmain = null;
            }
            // Redraws the page with the refreshed data after the audits are written.
            RefreshDisplay();

            TIMING = DateTime.Now - STARTTIME;
            this.dTimedResults.Append("FIFTH TIMED GROUP (REFRESH COMPLETE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = DateTime.Now;

            #region "New Allowance Button Control"
            // Re-enables adding allowances once the save has finished.
            btnNewAllow.Enabled = true;
            #endregion


            // Rebinds RunObj to the current second connection before reading the message log.
            RunObj = (RunObj == null) ? new Adapters.PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            // The new id is kept both locally and in the field.
            int iNewMessageLogID = this.iNewMessageLogID = RunObj.GetLastMessageLogID(false, "PROCESS", this.PERIOD, this.CYCLE);
            string sProcessMsg = string.Empty;
            // Reads message log rows only when a newer PROCESS id appeared. Each MSG is appended
            // followed by "; ", so even empty messages make sProcessMsg non-empty. For example,
            // messages "A" and "" give "A; ; ".
            if (iNewMessageLogID > this.iMessageLogID)
            {
                DataTable tbl = RunObj.GetMessageLog(this.PERIOD, this.CYCLE, "PROCESS", this.iMessageLogID, false);
                string sMsg = string.Empty;
                for (int i = 0; tbl != null && i < tbl.Rows.Count; i++)
                {
                    sMsg = (tbl.Rows[i]["MSG"] != null && !string.IsNullOrEmpty(tbl.Rows[i]["MSG"].ToString())) ? tbl.Rows[i]["MSG"].ToString() : "";
                    sProcessMsg = sProcessMsg + sMsg + "; ";
                }
                if (!string.IsNullOrEmpty(sProcessMsg))
                {
                    sSaveMessage += sProcessMsg;
                }
            }
            // Ends the second connection before the result is shown.
            EndConnection();

            TIMING = DateTime.Now - STARTTIME;
            this.dTimedResults.Append("SIXTH TIMED GROUP (ENDING): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = DateTime.Now;

            // Shows an error icon when process messages were collected or a grid save failed, and
            // a success icon otherwise. The text is sSaveMessage in either case.
            MsgBoxPayroll(this.Page, (sProcessMsg != string.Empty || bSaveFailed) ? MessageIcon.Error : MessageIcon.Success, sSaveMessage, false);
        }
        #endregion
    }
}
