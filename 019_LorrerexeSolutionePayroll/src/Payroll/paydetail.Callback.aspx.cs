/*
 * Saves one employee's edited pay details from the page's session grid tables, re-runs payroll for
 * that employee, and reports the outcome through a client callback. GetCallbackResult first saves
 * allowances and writes audit rows. Then, inside one transaction, it copies rates, frequencies and
 * amounts from the session tables onto the loaded day-transaction records, rebuilds the allowance
 * rows, and updates BASIC with a direct SQL statement. After commit or rollback it ends that
 * connection and processes payroll for the employee under a cycle-dependent type. It then opens a
 * fresh connection to refresh the grid, audits any change in basic salary, and gathers new
 * message-log entries into the text shown to the user. Page state is shared through Session
 * tables, the CONNECTIONS and TRANSACTIONS fields, and timing text appended to dTimedResults after
 * each stage.
 */
using System;
using System.Web;
using System.Web.UI;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using System.Collections.Generic;
using Lorrerex.WebUtil;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebNavigator;
using Lorrerex.eSolution.ePayroll;
using System.Data;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Windows.Forms;
using System.Data.OleDb;
using Lorrerex.PayrollCore.Lib;
using Infragistics.WebUI.UltraWebChart;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// ASP.NET calls this to produce the string sent back to the client-side callback. It
        /// returns "-1" if the allowance-saving stage throws and "1" when it runs to the end; the
        /// user-facing text goes out through MsgBoxPayroll instead of the return value.
        /// </summary>
        public string GetCallbackResult()
        {
            // One Library instance supplies the isNumeric and FormatString helpers for all parsing
            // and two-decimal formatting in the save stages; it is replaced with a new instance
            // before the refresh stage.
            PayrollCore.Lib.Library lib = new Library();
            // Default success text. The catches at the BASIC update and around the whole grid save
            // assign their error text to it rather than appending, so a failure replaces this
            // line, while message-log entries are appended at the end.
            sSaveMessage = "Data Saved Successfully!<br>";

            //Do Save of Grid Data
            STARTTIME = System.DateTime.Now;
            // Opens the CONNECTIONS and TRANSACTIONS pair that the save steps below share until
            // EndConnection; the single Commit or Rollback at the end of the grid save applies to
            // everything written on this transaction.
            NewConnection(true);

            // Reuses an existing run adapter if the page already has one, and binds it to the
            // current connection and transaction in each place it keeps them: its own properties
            // and its DB helper.
            RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            // Records the last PROCESS message-log ID for this period and cycle before anything
            // changes; at the end a higher ID means processing logged new messages, which are then
            // read and shown to the user.
            iMessageLogID = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);

            // TimeSpan.Minutes, Seconds and Milliseconds are components, not totals: 75.3 seconds
            // reads as "1 min(s) 15 sec(s) 300 milli(s)", and whole hours are not shown. The same
            // pattern closes every timed group below, each one resetting STARTTIME for the next.
            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("FIRST TIMED GROUP (INITIALIZE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = System.DateTime.Now;

            COMPUTATIONS pc;
            Lorrerex.PayrollCore.DataAccess._EMP_PROS emp_pros;
            PAYROLL_MAIN payroll;
            double dAmount;
            double dAmountOld;

            DataTable tblNPL;
            DataTable tblOT;
            DataTable tblAllowance;
            DataTable tbldeletedallow;
            DataTable tblRD;
            DataTable tblShift;
            // These four profile codes stay empty unless the employee profile lookup below
            // succeeds; they are used only as fallbacks for blank organisation fields on rebuilt
            // allowance rows.
            string divisionCode = string.Empty;
            string deptCode = string.Empty;
            string categoryCode = string.Empty;
            string costCode = string.Empty;

            //Save ALLOWANCE
            try
            {
                // Both tables come from Session and their variable names differ only by letter
                // case: tblallow holds deleted allowance rows, tblAllow the current allowance
                // grid. A missing Session entry makes the loops below throw, so the method returns
                // "-1".
                DataTable tblallow = (DataTable)Session["tbldeletedallow"];
                DataTable tblAllow = (DataTable)Session["tblAllowance"];

                // SaveAllowance runs before the audit loops, and each audit below compares the
                // grid's OLDVALUE with AMT_EE rather than reading back what was saved.
                SaveAllowance();
                // The second group's label appears three times because STARTTIME is reset after
                // allowance saving, after the update audits and after the delete audits.
                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (SAVE ALLOWANCE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = System.DateTime.Now;

                double dAmt = 0;
                string lastopDetail = "";
                for (int i = 0; i < tblAllow.Rows.Count; i++)
                {
                    // A blank, DBNull (whose text is empty) or non-numeric cell counts as 0, so an
                    // OLDVALUE of "" and an AMT_EE of "0" compare as equal and produce no audit.
                    dAmountOld = tblAllow.Rows[i]["OLDVALUE"] != null && !string.IsNullOrEmpty(tblAllow.Rows[i]["OLDVALUE"].ToString()) && lib.isNumeric(tblAllow.Rows[i]["OLDVALUE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblAllow.Rows[i]["OLDVALUE"].ToString()) : 0;
                    dAmt = tblAllow.Rows[i]["AMT_EE"] != null && !string.IsNullOrEmpty(tblAllow.Rows[i]["AMT_EE"].ToString()) && lib.isNumeric(tblAllow.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblAllow.Rows[i]["AMT_EE"].ToString()) : 0;
                    // A blank LASTOP is treated as "NORMAL", which never matches INSERT, so such
                    // rows are audited whenever their amount changed.
                    lastopDetail = tblAllow.Rows[i]["LASTOP"] != null && !string.IsNullOrEmpty(tblAllow.Rows[i]["LASTOP"].ToString()) ? tblAllow.Rows[i]["LASTOP"].ToString() : "NORMAL";

                    // Inserted rows are skipped here. For example, OLDVALUE "150" and AMT_EE "175"
                    // on a row with LASTOP "UPDATE" writes an UPDATE audit for that pay code,
                    // carrying both raw strings.
                    if (dAmountOld != dAmt && lastopDetail.ToUpper().Trim() != "INSERT")
                    {
                        // A fresh AUDIT object is built for each changed row on the shared
                        // connection and transaction, and its reference is dropped right after
                        // Generate.
                        auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
                        auditmain.Generate
                        (
                            "P_HTRX",
                            tblAllow.Rows[i]["PAYCODE"].ToString(),
                            tblAllow.Rows[i]["OLDVALUE"].ToString(),
                            tblAllow.Rows[i]["AMT_EE"].ToString(),
                            UserID,
                            DateTime.Now,
                            EMPCODE,
                            "UPDATE",
                            "UPDATE ALLOWANCE ON P_HTRX",
                            "MODIFY PAY UPDATE",
                            PERIOD,
                            CYCLE
                        );
                        auditmain = null;
                    }
                }
                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (UPDATE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = System.DateTime.Now;
                // Every row in the deleted-allowance table gets a DELETE audit entry with no
                // comparison of values; an empty table writes nothing.
                for (int i = 0; i < tblallow.Rows.Count; i++)
                {
                    auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
                    auditmain.Generate
                    (
                        "P_HTRX",
                        tblallow.Rows[i]["PAYCODE"].ToString(),
                        tblallow.Rows[i]["OLDVALUE"].ToString(),
                        tblallow.Rows[i]["AMT_EE"].ToString(),
                        UserID,
                        DateTime.Now,
                        EMPCODE,
                        "DELETE",
                        "DELETE ALLOWANCE ON P_HTRX",
                        "MODIFY PAY DELETE",
                        PERIOD,
                        CYCLE
                    );
                    auditmain = null;
                }

                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (DELETE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = System.DateTime.Now;
            }
            catch (Exception ex)
            {
                // Any failure in the allowance stage ends the callback here with "-1". None of the
                // grid save, processing or refresh below runs, and no message box is raised.
                return "-1";
            }
            //Save ALLOWANCE


            //Save FROM GRID DATA
            Session["bRowEditing"] = false;
            // Row editing has just been marked finished in Session. These are the session copies
            // of the grid data, and the matching loops below read them by column name.
            tblNPL = (DataTable)Session["tblNPL"];
            tblOT = (DataTable)Session["tblOT"];
            tblAllowance = (DataTable)Session["tblAllowance"];
            tbldeletedallow = (DataTable)Session["tbldeletedallow"];
            tblRD = (DataTable)Session["tblRD"];
            tblShift = (DataTable)Session["tblShift"];

            // One _AUDIT object is reused for every grid-level audit entry; before each AddNew it
            // is cleared if it still holds rows from an earlier entry.
            audit = new _AUDIT(CONNECTIONS, TRANSACTIONS);
            // Each data-access object below handles one kind of day transaction and is bound to
            // the same connection and transaction, so their saves commit or roll back together.
            Lorrerex.PayrollCore.DataAccess._P_DTRXAS p_assemblydailyrates = new Lorrerex.PayrollCore.DataAccess._P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._P_DTRXND p_daytrxnormalday = new Lorrerex.PayrollCore.DataAccess._P_DTRXND(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._P_DTRXNH p_daytrxnormalhour = new Lorrerex.PayrollCore.DataAccess._P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._P_DTRXOT p_daytrxot = new Lorrerex.PayrollCore.DataAccess._P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._P_DTRXAW p_daytrxallwpying = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._P_DTRXRD p_daytrxrestday = new Lorrerex.PayrollCore.DataAccess._P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._P_DTRXSF p_daytrxshift = new Lorrerex.PayrollCore.DataAccess._P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            // In this method COMPUTATIONS supplies only PERIODSTARTDATE, for the profile lookup
            // that follows.
            pc = new COMPUTATIONS(EMPCODE.Trim(), CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
            emp_pros = new Lorrerex.PayrollCore.DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);
            // Loads the employee profile record nearest to the period start date; when none is
            // found, the four codes stay empty strings.
            if (emp_pros.LoadNearestAsc(EMPCODE, pc.PERIODSTARTDATE))
            {
                divisionCode = emp_pros.COMPANYCODE;
                costCode = emp_pros.COST_CENTRE;
                deptCode = emp_pros.DEPARTMENT;
                categoryCode = emp_pros.CATEGORY;
            }

            try
            {
                // The NPL daily, NPL hourly, absent, overtime, rest-day and shift sections share
                // one pattern. Each loads the employee's rows for the period, cycle and trial mode
                // and walks them from the first. For each row it finds the first grid row with the
                // same trimmed PAYCODE (and, for tblNPL, the matching TABLETYPE), then updates and
                // saves the record. A stored row with no grid match is left untouched, and a later
                // grid row with the same pay code is never read.
                if (p_daytrxnormalday.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Rewind puts the cursor on the first loaded row; MoveNext at the bottom of
                    // the loop advances it once per iteration, whether or not a grid match was
                    // found.
                    p_daytrxnormalday.Rewind();
                    for (int i = 0; i < p_daytrxnormalday.RowCount; i++)
                    {
                        //Find the Right Record on tblNPL datatable
                        int iIndex = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            // tblNPL holds three kinds of rows told apart by TABLETYPE; this
                            // section takes only "NPLDAILY", so an NPLHOUR or ABSENT row with the
                            // same pay code cannot be applied to a daily record.
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY" && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == p_daytrxnormalday.PAYCODE.Trim())
                            {
                                iIndex = j;
                                break;
                            }
                        }

                        if (iIndex >= 0)
                        {
                            // Key fields and BATCH_GROUP are reassigned their own loaded values,
                            // so only RATE, TRIAL_RUN, FREQUENCY and AMT_EE take new values in
                            // this step.
                            p_daytrxnormalday.ID = p_daytrxnormalday.ID;
                            p_daytrxnormalday.PERIOD = p_daytrxnormalday.PERIOD;
                            p_daytrxnormalday.CYCLE = p_daytrxnormalday.CYCLE;
                            p_daytrxnormalday.EMPCODE = p_daytrxnormalday.EMPCODE;
                            p_daytrxnormalday.PAYCODE = p_daytrxnormalday.PAYCODE;
                            // A non-numeric grid RATE keeps the stored rate rather than failing.
                            p_daytrxnormalday.RATE = lib.isNumeric(tblNPL.Rows[iIndex]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblNPL.Rows[iIndex]["RATE"]) : p_daytrxnormalday.RATE;
                            p_daytrxnormalday.BATCH_GROUP = p_daytrxnormalday.BATCH_GROUP;
                            p_daytrxnormalday.TRIAL_RUN = TRIALMODE.ToString();
                            // The change test compares text: the stored AMT_EE formatted as "0.00"
                            // against the trimmed grid string. So stored 12.5 ("12.50") and grid
                            // "12.50" count as unchanged, and a blank grid amount never triggers
                            // an audit.
                            if (tblNPL.Rows[iIndex]["AMT_EE"] != null && !string.IsNullOrEmpty(tblNPL.Rows[iIndex]["AMT_EE"].ToString()) && lib.FormatString(p_daytrxnormalday.AMT_EE, "0.00").Trim() != tblNPL.Rows[iIndex]["AMT_EE"].ToString().Trim())
                            {
                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }
                                // AddNew starts the entry that Save then writes on the shared
                                // transaction.
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "NPL DAILY";
                                // The trigger is the amount, but the entry records the old and new
                                // FREQUENCY, with the grid RATE in OTHER_DESC.
                                audit.OLD_VALUE = lib.FormatString(p_daytrxnormalday.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[iIndex]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = p_daytrxnormalday.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE NPL DAILY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[iIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();
                            }
                            // Clearing LASTOP on the grid row marks it as applied.
                            tblNPL.Rows[iIndex]["LASTOP"] = "";
                            // FREQUENCY is converted without a numeric check, so a blank or
                            // non-numeric cell throws here. That reaches the outer catch, which
                            // rolls back every change made so far on this transaction.
                            p_daytrxnormalday.FREQUENCY = Convert.ToDouble(tblNPL.Rows[iIndex]["FREQUENCY"]);
                            // Two-step rounding: first to three places with halves away from zero,
                            // then to two places with halves to even. For example, 10.1249 becomes
                            // 10.125 and then 10.12, and 10.3751 becomes 10.375 and then 10.38. A
                            // non-numeric grid amount keeps the stored value.
                            p_daytrxnormalday.AMT_EE = lib.isNumeric(tblNPL.Rows[iIndex]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[iIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : p_daytrxnormalday.AMT_EE;
                            p_daytrxnormalday.Save(1);
                        }
                        p_daytrxnormalday.MoveNext();
                    }
                }

                // Same matching and update as the daily section, restricted to tblNPL rows typed
                // "NPLHOUR".
                if (p_daytrxnormalhour.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    p_daytrxnormalhour.Rewind();
                    for (int i = 0; i < p_daytrxnormalhour.RowCount; i++)
                    {
                        //Find the Right Record on tblNPL datatable
                        int iIndex = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR" && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == p_daytrxnormalhour.PAYCODE.Trim())
                            {
                                iIndex = j;
                                break;
                            }
                        }

                        if (iIndex >= 0)
                        {
                            p_daytrxnormalhour.ID = p_daytrxnormalhour.ID;
                            p_daytrxnormalhour.PERIOD = p_daytrxnormalhour.PERIOD;
                            p_daytrxnormalhour.CYCLE = p_daytrxnormalhour.CYCLE;
                            p_daytrxnormalhour.EMPCODE = p_daytrxnormalhour.EMPCODE;
                            p_daytrxnormalhour.PAYCODE = p_daytrxnormalhour.PAYCODE;
                            p_daytrxnormalhour.RATE = lib.isNumeric(tblNPL.Rows[iIndex]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblNPL.Rows[iIndex]["RATE"]) : p_daytrxnormalhour.RATE;
                            p_daytrxnormalhour.BATCH_GROUP = p_daytrxnormalhour.BATCH_GROUP;
                            p_daytrxnormalhour.TRIAL_RUN = TRIALMODE.ToString();
                            if (tblNPL.Rows[iIndex]["AMT_EE"] != null && !string.IsNullOrEmpty(tblNPL.Rows[iIndex]["AMT_EE"].ToString()) && lib.FormatString(p_daytrxnormalhour.AMT_EE, "0.00").Trim() != tblNPL.Rows[iIndex]["AMT_EE"].ToString().Trim())
                            {
                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "NPL HOURLY";
                                audit.OLD_VALUE = lib.FormatString(p_daytrxnormalhour.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[iIndex]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = p_daytrxnormalhour.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE NPL HOURLY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[iIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();
                            }
                            tblNPL.Rows[iIndex]["LASTOP"] = "";
                            p_daytrxnormalhour.AMT_EE = lib.isNumeric(tblNPL.Rows[iIndex]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[iIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : p_daytrxnormalhour.AMT_EE;
                            // As in the daily section, a non-numeric FREQUENCY throws here and
                            // rolls the whole save back.
                            p_daytrxnormalhour.FREQUENCY = Convert.ToDouble(tblNPL.Rows[iIndex]["FREQUENCY"]);
                            p_daytrxnormalhour.Save(1);
                        }
                        p_daytrxnormalhour.MoveNext();
                    }
                }

                // Absent records are matched to tblNPL rows whose TABLETYPE is "ABSENT" and are
                // updated with the same rate, amount, frequency and audit rules.
                if (p_assemblydailyrates.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    p_assemblydailyrates.Rewind();
                    for (int i = 0; i < p_assemblydailyrates.RowCount; i++)
                    {
                        //Find the Right Record on tblNPL datatable
                        int iIndex = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT" && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == p_assemblydailyrates.PAYCODE.Trim())
                            {
                                iIndex = j;
                                break;
                            }
                        }

                        if (iIndex >= 0)
                        {
                            p_assemblydailyrates.ID = p_assemblydailyrates.ID;
                            p_assemblydailyrates.PERIOD = p_assemblydailyrates.PERIOD;
                            p_assemblydailyrates.CYCLE = p_assemblydailyrates.CYCLE;
                            p_assemblydailyrates.EMPCODE = p_assemblydailyrates.EMPCODE;
                            p_assemblydailyrates.PAYCODE = p_assemblydailyrates.PAYCODE;
                            p_assemblydailyrates.RATE = lib.isNumeric(tblNPL.Rows[iIndex]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblNPL.Rows[iIndex]["RATE"]) : p_assemblydailyrates.RATE;
                            p_assemblydailyrates.BATCH_GROUP = p_assemblydailyrates.BATCH_GROUP;
                            p_assemblydailyrates.TRIAL_RUN = TRIALMODE.ToString();
                            if (tblNPL.Rows[iIndex]["AMT_EE"] != null && !string.IsNullOrEmpty(tblNPL.Rows[iIndex]["AMT_EE"].ToString()) && lib.FormatString(p_assemblydailyrates.AMT_EE, "0.00").Trim() != tblNPL.Rows[iIndex]["AMT_EE"].ToString().Trim())
                            {
                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "ABSENT";
                                audit.OLD_VALUE = lib.FormatString(p_assemblydailyrates.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[iIndex]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = p_assemblydailyrates.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE ABSENT ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[iIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();
                            }
                            tblNPL.Rows[iIndex]["LASTOP"] = "";
                            p_assemblydailyrates.AMT_EE = lib.isNumeric(tblNPL.Rows[iIndex]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[iIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : p_assemblydailyrates.AMT_EE;
                            p_assemblydailyrates.FREQUENCY = Convert.ToDouble(tblNPL.Rows[iIndex]["FREQUENCY"]);
                            p_assemblydailyrates.Save(1);
                        }
                        p_assemblydailyrates.MoveNext();
                    }
                }

                // Overtime rows are matched on PAYCODE alone, with no TABLETYPE test. Every stored
                // overtime record with a given pay code takes its values from the first tblOT row
                // carrying that code.
                if (p_daytrxot.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    p_daytrxot.Rewind();
                    for (int i = 0; i < p_daytrxot.RowCount; i++)
                    {
                        //Find the Right Record on tblOT datatable
                        int iIndex = -1;
                        for (int j = 0; j < tblOT.Rows.Count; j++)
                        {
                            if (tblOT.Rows[j]["PAYCODE"].ToString().Trim() == p_daytrxot.PAYCODE.Trim())
                            {
                                iIndex = j;
                                break;
                            }
                        }

                        if (iIndex >= 0)
                        {
                            // Besides the key fields, NO, FACTOR, OT_TYPE and DESCR are kept as
                            // loaded; only RATE, TRIAL_RUN, AMT_EE and FREQUENCY change.
                            p_daytrxot.ID = p_daytrxot.ID;
                            p_daytrxot.PERIOD = p_daytrxot.PERIOD;
                            p_daytrxot.CYCLE = p_daytrxot.CYCLE;
                            p_daytrxot.EMPCODE = p_daytrxot.EMPCODE;
                            p_daytrxot.NO = p_daytrxot.NO;
                            p_daytrxot.PAYCODE = p_daytrxot.PAYCODE;
                            p_daytrxot.RATE = lib.isNumeric(tblOT.Rows[iIndex]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblOT.Rows[iIndex]["RATE"]) : p_daytrxot.RATE;
                            p_daytrxot.FACTOR = p_daytrxot.FACTOR;
                            p_daytrxot.OT_TYPE = p_daytrxot.OT_TYPE;
                            p_daytrxot.DESCR = p_daytrxot.DESCR;
                            p_daytrxot.BATCH_GROUP = p_daytrxot.BATCH_GROUP;
                            p_daytrxot.TRIAL_RUN = TRIALMODE.ToString();
                            if (tblOT.Rows[iIndex]["AMT_EE"] != null && !string.IsNullOrEmpty(tblOT.Rows[iIndex]["AMT_EE"].ToString()) && lib.FormatString(p_daytrxot.AMT_EE, "0.00").Trim() != tblOT.Rows[iIndex]["AMT_EE"].ToString().Trim())
                            {

                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "OVERTIME";
                                audit.OLD_VALUE = lib.FormatString(p_daytrxot.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblOT.Rows[iIndex]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = p_daytrxot.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE OVERTIME ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblOT.Rows[iIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();
                            }
                            // Overtime grid rows get LASTOP cleared on tblOT, as the NPL sections
                            // do on tblNPL.
                            tblOT.Rows[iIndex]["LASTOP"] = "";
                            p_daytrxot.AMT_EE = lib.isNumeric(tblOT.Rows[iIndex]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblOT.Rows[iIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : p_daytrxot.AMT_EE;
                            p_daytrxot.FREQUENCY = Convert.ToDouble(tblOT.Rows[iIndex]["FREQUENCY"]);
                            p_daytrxot.Save(1);
                        }
                        p_daytrxot.MoveNext();
                    }
                }

                // Empties any rows this object already holds, so the load below starts from the
                // stored allowance rows only.
                if (p_daytrxallwpying != null && p_daytrxallwpying.RowCount > 0)
                {
                    p_daytrxallwpying.ClearDataSet();
                }
                // Allowance rows are replaced rather than updated: every stored row for this key
                // is deleted here, and new rows are added from tblAllowance below.
                if (p_daytrxallwpying.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    p_daytrxallwpying.Rewind();
                    // The row count is captured in i before deleting, so the loop runs once per
                    // loaded row even if DeleteCurrentRow changes RowCount; each deletion is saved
                    // at once with Save(0).
                    for (int i = p_daytrxallwpying.RowCount, j = 0; j < i; j++)
                    {
                        p_daytrxallwpying.ID = p_daytrxallwpying.ID;
                        p_daytrxallwpying.DeleteCurrentRow();
                        p_daytrxallwpying.Save(0);
                        p_daytrxallwpying.MoveNext();
                    }
                }

                // Every grid row except BASIC becomes a new allowance record, while the BASIC row
                // updates the existing P_HTRX wages row with SQL instead.
                for (int i = 0; i < tblAllowance.Rows.Count; i++)
                {
                    if (tblAllowance.Rows[i]["PAYCODE"].ToString().Trim() != "BASIC")
                    {
                        // AddNew begins a new record, which Save(0) writes at the end of this
                        // branch after its audit entry.
                        p_daytrxallwpying.AddNew();
                        p_daytrxallwpying.PERIOD = PERIOD;
                        p_daytrxallwpying.CYCLE = CYCLE;
                        p_daytrxallwpying.EMPCODE = EMPCODE;
                        // A blank or non-numeric NO becomes 0.
                        p_daytrxallwpying.NO = tblAllowance.Rows[i]["NO"] != null && !string.IsNullOrEmpty(tblAllowance.Rows[i]["NO"].ToString()) && lib.isNumeric(tblAllowance.Rows[i]["NO"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToInt32(tblAllowance.Rows[i]["NO"]) : 0;
                        p_daytrxallwpying.PAYCODE = tblAllowance.Rows[i]["PAYCODE"].ToString().Trim();
                        p_daytrxallwpying.SCURR_CODE = p_daytrxallwpying.SCURR_CODE;
                        // For AMT_EE, FAMOUNT_EE and RATE below, a blank cell gives 0, while a
                        // non-blank, non-numeric cell keeps whatever value the new row already
                        // holds.
                        if (tblAllowance.Rows[i]["AMT_EE"] != null && tblAllowance.Rows[i]["AMT_EE"].ToString().Trim() != "")
                        {
                            p_daytrxallwpying.AMT_EE = lib.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblAllowance.Rows[i]["AMT_EE"]) : p_daytrxallwpying.AMT_EE;
                        }
                        else
                        {
                            p_daytrxallwpying.AMT_EE = 0;
                        }
                        p_daytrxallwpying.AMT_ER = p_daytrxallwpying.AMT_ER;
                        // Each of the four organisation fields keeps a non-blank value already on
                        // the new row; otherwise it takes the code from the employee profile
                        // loaded earlier, which is itself empty if that lookup failed.
                        if (p_daytrxallwpying.DEPARTMENT != null && p_daytrxallwpying.DEPARTMENT.Trim() != "")
                        {
                            p_daytrxallwpying.DEPARTMENT = p_daytrxallwpying.DEPARTMENT;
                        }
                        else
                        {
                            p_daytrxallwpying.DEPARTMENT = deptCode;
                        }
                        if (p_daytrxallwpying.COSTCENTER != null && p_daytrxallwpying.COSTCENTER.Trim() != "")
                        {
                            p_daytrxallwpying.COSTCENTER = p_daytrxallwpying.COSTCENTER;
                        }
                        else
                        {
                            p_daytrxallwpying.COSTCENTER = costCode;
                        }
                        if (p_daytrxallwpying.CATEGORY != null && p_daytrxallwpying.CATEGORY.Trim() != "")
                        {
                            p_daytrxallwpying.CATEGORY = p_daytrxallwpying.CATEGORY;
                        }
                        else
                        {
                            p_daytrxallwpying.CATEGORY = categoryCode;
                        }
                        if (p_daytrxallwpying.COMPANY != null && p_daytrxallwpying.COMPANY.Trim() != "")
                        {
                            p_daytrxallwpying.COMPANY = p_daytrxallwpying.COMPANY;
                        }
                        else
                        {
                            p_daytrxallwpying.COMPANY = divisionCode;
                        }
                        
                        // The page's CPFREFERENCE is used when it is set; otherwise the row's own
                        // value is kept.
                        p_daytrxallwpying.CPFREFERENCE = !string.IsNullOrEmpty(CPFREFERENCE) ? CPFREFERENCE : p_daytrxallwpying.CPFREFERENCE;
                        p_daytrxallwpying.CPFTYPE = p_daytrxallwpying.CPFTYPE;
                        // Currency codes come from the grid, so the SCURR_CODE set from the row's
                        // own value a few lines up is replaced here.
                        p_daytrxallwpying.FCURR_CODE = tblAllowance.Rows[i]["FCURR_CODE"].ToString().Trim();
                        p_daytrxallwpying.SCURR_CODE = tblAllowance.Rows[i]["SCURR_CODE"].ToString().Trim();
                        // EXCHANGE_RATE, and FREQUENCY below, are converted without a numeric
                        // check: a blank cell gives 0, but non-numeric text throws and rolls back
                        // the whole save.
                        if (tblAllowance.Rows[i]["EXCHANGE_RATE"] != null && tblAllowance.Rows[i]["EXCHANGE_RATE"].ToString().Trim() != "")
                        {
                            p_daytrxallwpying.EXCHANGE_RATE = Convert.ToDouble(tblAllowance.Rows[i]["EXCHANGE_RATE"]);
                        }
                        else
                        {
                            p_daytrxallwpying.EXCHANGE_RATE = 0;
                        }
                        if (tblAllowance.Rows[i]["FAMOUNT_EE"] != null && tblAllowance.Rows[i]["FAMOUNT_EE"].ToString().Trim() != "")
                        {
                            p_daytrxallwpying.FAMOUNT_EE = lib.isNumeric(tblAllowance.Rows[i]["FAMOUNT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblAllowance.Rows[i]["FAMOUNT_EE"]) : p_daytrxallwpying.FAMOUNT_EE;
                        }
                        else
                        {
                            p_daytrxallwpying.FAMOUNT_EE = 0;
                        }
                        p_daytrxallwpying.FAMOUNT_ER = p_daytrxallwpying.FAMOUNT_ER;
                        if (tblAllowance.Rows[i]["FREQUENCY"] != null && tblAllowance.Rows[i]["FREQUENCY"].ToString().Trim() != "")
                        {
                            p_daytrxallwpying.FREQUENCY = Convert.ToDouble(tblAllowance.Rows[i]["FREQUENCY"]);
                        }
                        else
                        {
                            p_daytrxallwpying.FREQUENCY = 0;
                        }
                        if (tblAllowance.Rows[i]["RATE"] != null && tblAllowance.Rows[i]["RATE"].ToString().Trim() != "")
                        {
                            p_daytrxallwpying.RATE = lib.isNumeric(tblAllowance.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblAllowance.Rows[i]["RATE"]) : p_daytrxallwpying.RATE;
                        }
                        else
                        {
                            p_daytrxallwpying.RATE = 0;
                        }
                        p_daytrxallwpying.FACTOR = p_daytrxallwpying.FACTOR;
                        // OT_TYPE, DESC and SPLIT_AMT are copied as trimmed text; the DESC and
                        // SPLIT_AMT columns must exist in tblAllowance, or the indexer throws.
                        p_daytrxallwpying.OT_TYPE = tblAllowance.Rows[i]["OT_TYPE"] != null ? tblAllowance.Rows[i]["OT_TYPE"].ToString().Trim() : "";
                        p_daytrxallwpying.DESCR = tblAllowance.Rows[i]["DESC"].ToString().Trim();
                        p_daytrxallwpying.SPLIT_AMT = tblAllowance.Rows[i]["SPLIT_AMT"].ToString().Trim();
                        p_daytrxallwpying.DAY = p_daytrxallwpying.DAY;
                        p_daytrxallwpying.HOUR = p_daytrxallwpying.HOUR;
                        p_daytrxallwpying.HOURLYRATE = p_daytrxallwpying.HOURLYRATE;
                        p_daytrxallwpying.DAILYRATE = p_daytrxallwpying.DAILYRATE;
                        p_daytrxallwpying.DAILYAMT = p_daytrxallwpying.DAILYAMT;
                        p_daytrxallwpying.HOURLYAMT = p_daytrxallwpying.HOURLYAMT;
                        p_daytrxallwpying.CV_AMT_EE = p_daytrxallwpying.CV_AMT_EE;
                        p_daytrxallwpying.CV_AMT_ER = p_daytrxallwpying.CV_AMT_ER;
                        // The batch group for every rebuilt row comes from the page's batch text
                        // box, trimmed.
                        p_daytrxallwpying.BATCH_GROUP = txtBatch.Text.Trim();
                        p_daytrxallwpying.TRIAL_RUN = TRIALMODE.ToString();


                        //AUDIT TRAIL
                        if (tblAllowance.Rows[i]["LASTOP"] != null && tblAllowance.Rows[i]["LASTOP"].ToString().Trim() != "")
                        {
                            // This entry is written only when the grid row's LASTOP is non-blank,
                            // and the operation name is that LASTOP text itself. For example,
                            // LASTOP "UPDATE", OLDVALUE "200" and AMT_EE "7.5" give OP "UPDATE"
                            // and NEW_VALUE "7.50", while a non-numeric AMT_EE is logged as
                            // "0.00".
                            if (audit != null && audit.RowCount > 0)
                            {
                                audit.ClearDataSet();
                            }
                            audit.AddNew();
                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = p_daytrxallwpying.PAYCODE.ToString();
                            audit.OLD_VALUE = tblAllowance.Rows[i]["OLDVALUE"].ToString();
                            audit.NEW_VALUE = lib.FormatString(Convert.ToDouble(lib.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? tblAllowance.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
                            audit.USERID = UserID;
                            audit.TRANSTAMP = System.DateTime.Now;
                            audit.EMP_NO = EMPCODE;
                            audit.OP = tblAllowance.Rows[i]["LASTOP"].ToString();
                            audit.OP_DESC = tblAllowance.Rows[i]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                            audit.OTHER_DESC = "";
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();
                        }
                        // After auditing, LASTOP on the grid row is cleared, so a later save of
                        // the same session table finds it blank and writes no second audit entry
                        // for it.
                        tblAllowance.Rows[i]["LASTOP"] = "";
                        //AUDIT TRAIL
                        p_daytrxallwpying.Save(0);
                    }
                    else if (tblAllowance.Rows[i]["PAYCODE"].ToString().Trim() == "BASIC")
                    {
                        // BASIC values fall back to 0 when the cell is not numeric, so a blank
                        // BASIC amount writes 0 to the wages row.
                        double dF_amt_ee = lib.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblAllowance.Rows[i]["AMT_EE"]) : 0;
                        double dF_frequency = lib.isNumeric(tblAllowance.Rows[i]["FREQUENCY"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblAllowance.Rows[i]["FREQUENCY"]) : 0;

                        // The dictionary keys match the parameter names placed after
                        // GetParamSyntax in the statement below. AMT_EE is in the dictionary, but
                        // its value is passed through DoEncryptDecrypt and written into the
                        // statement text instead of being bound as a parameter.
                        Dictionary<string, object> dicparams = new Dictionary<string, object>();
                        dicparams.Add("EMPCODE", EMPCODE.Trim());
                        dicparams.Add("PERIOD", PERIOD.Trim());
                        dicparams.Add("CYCLE", CYCLE.Trim());
                        dicparams.Add("AMT_EE", dF_amt_ee);
                        dicparams.Add("FREQUENCY", dF_frequency);
                        dicparams.Add("TRIAL_RUN", TRIALMODE);

                        //AUDIT TRAIL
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
                            audit.NEW_VALUE = lib.FormatString(Convert.ToDouble(lib.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? tblAllowance.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
                            audit.USERID = UserID;
                            audit.TRANSTAMP = System.DateTime.Now;
                            audit.EMP_NO = EMPCODE;
                            audit.OP = tblAllowance.Rows[i]["LASTOP"].ToString();
                            audit.OP_DESC = tblAllowance.Rows[i]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                            audit.OTHER_DESC = "";
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();
                        }
                        // LASTOP is cleared here the same way as for the other allowance rows.
                        tblAllowance.Rows[i]["LASTOP"] = "";
                        //AUDIT TRAIL
                        DbConnect dbConn = new DbConnect();
                        // This helper is pointed at the same connection and transaction, so the
                        // BASIC update commits or rolls back with the rest of the save.
                        dbConn.dbConn = CONNECTIONS;
                        dbConn.dbTrans = TRANSACTIONS;
                        dbConn.DbSource = 1;
                        try
                        {
                            // Updates only the P_HTRX row with PAYCODE 'BASIC' and TRANSTYPE
                            // 'WAGES' for this employee, period, cycle and trial flag; if no such
                            // row exists, nothing is written.
                            dbConn.ExecuteNonQuery
                            (
                                "UPDATE P_HTRX SET " +
                                " AMT_EE =" + DoEncryptDecrypt(dicparams["AMT_EE"].ToString(), false) + ", " +
                                " FREQUENCY = " + dbConn.GetParamSyntax() + "FREQUENCY" +
                                " WHERE PERIOD = " + dbConn.GetParamSyntax() + "PERIOD " +
                                "  AND CYCLE = " + dbConn.GetParamSyntax() + "CYCLE" +
                                " AND EMPCODE=" + dbConn.GetParamSyntax() + "EMPCODE" +
                                " AND PAYCODE='BASIC' AND TRANSTYPE='WAGES'" +
                                " AND TRIAL_RUN=" + dbConn.GetParamSyntax() + "TRIAL_RUN;"
                                , true
                                , dicparams
                            );
                        }
                        catch (Exception ex)
                        {
                            // A failed BASIC update does not stop the save. Its message replaces
                            // the success text, the loop moves on, and the transaction can still
                            // be committed below.
                            sSaveMessage = ex.Message.ToString().Replace("\n", "") + "; ";
                        }
                    }
                }

                // Rest-day records follow the same matching pattern against tblRD by PAYCODE.
                if (p_daytrxrestday.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    p_daytrxrestday.Rewind();
                    for (int i = 0; i < p_daytrxrestday.RowCount; i++)
                    {
                        //Find the Right Record on tblRD datatable
                        int iIndex = -1;
                        for (int j = 0; j < tblRD.Rows.Count; j++)
                        {
                            if (tblRD.Rows[j]["PAYCODE"].ToString().Trim() == p_daytrxrestday.PAYCODE.Trim())
                            {
                                iIndex = j;
                                break;
                            }
                        }

                        if (iIndex >= 0)
                        {
                            p_daytrxrestday.ID = p_daytrxrestday.ID;
                            p_daytrxrestday.PERIOD = p_daytrxrestday.PERIOD;
                            p_daytrxrestday.CYCLE = p_daytrxrestday.CYCLE;
                            p_daytrxrestday.EMPCODE = p_daytrxrestday.EMPCODE;
                            p_daytrxrestday.NO = p_daytrxrestday.NO;
                            p_daytrxrestday.PAYCODE = p_daytrxrestday.PAYCODE;
                            // When the customisation setting is "TPL", the rate is rounded to two
                            // places with halves away from zero, for example 10.125 becomes 10.13;
                            // the second rounding to the same two places leaves that result as it
                            // is. Other settings store the grid rate unrounded.
                            if (EPayrollSession.Customize_Company == "TPL")
                            {
                                p_daytrxrestday.RATE = lib.isNumeric(tblRD.Rows[iIndex]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblRD.Rows[iIndex]["RATE"]), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : p_daytrxrestday.RATE;
                            }
                            else
                            {
                                p_daytrxrestday.RATE = lib.isNumeric(tblRD.Rows[iIndex]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblRD.Rows[iIndex]["RATE"]) : p_daytrxrestday.RATE;
                            }
                            p_daytrxrestday.FACTOR = p_daytrxrestday.FACTOR;
                            p_daytrxrestday.OT_TYPE = p_daytrxrestday.OT_TYPE;
                            p_daytrxrestday.DESCR = p_daytrxrestday.DESCR;
                            p_daytrxrestday.CATEGORY = p_daytrxrestday.CATEGORY;
                            p_daytrxrestday.COMPANY = p_daytrxrestday.COMPANY;
                            p_daytrxrestday.COSTCENTER = p_daytrxrestday.COSTCENTER;
                            p_daytrxrestday.DEPARTMENT = p_daytrxrestday.DEPARTMENT;
                            p_daytrxrestday.BATCH_GROUP = p_daytrxrestday.BATCH_GROUP;
                            p_daytrxrestday.TRIAL_RUN = TRIALMODE.ToString();
                            p_daytrxrestday.CPFREFERENCE = p_daytrxrestday.CPFREFERENCE;
                            p_daytrxrestday.FCURR_CODE = p_daytrxrestday.FCURR_CODE;
                            p_daytrxrestday.EXCHANGE_RATE = p_daytrxrestday.EXCHANGE_RATE;
                            // Rest-day and shift audits store the pay code itself as FIELDNAME and
                            // the page's EMPCODE as EMP_NO.
                            if (tblRD.Rows[iIndex]["AMT_EE"] != null && !string.IsNullOrEmpty(tblRD.Rows[iIndex]["AMT_EE"].ToString()) && lib.FormatString(p_daytrxrestday.AMT_EE, "0.00").Trim() != tblRD.Rows[iIndex]["AMT_EE"].ToString().Trim())
                            {
                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = p_daytrxrestday.PAYCODE;
                                audit.OLD_VALUE = lib.FormatString(p_daytrxrestday.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblRD.Rows[iIndex]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE RESTDAY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblRD.Rows[iIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();
                            }
                            p_daytrxrestday.AMT_EE = lib.isNumeric(tblRD.Rows[iIndex]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblRD.Rows[iIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : p_daytrxrestday.AMT_EE;
                            p_daytrxrestday.FREQUENCY = Convert.ToDouble(tblRD.Rows[iIndex]["FREQUENCY"]);
                            p_daytrxrestday.Save(1);
                        }
                        p_daytrxrestday.MoveNext();
                    }
                }

                // Shift records are matched against tblShift by PAYCODE and updated by the same
                // rules; unlike the NPL and overtime sections, the rest-day and shift sections
                // leave LASTOP on their grid rows as it was.
                if (p_daytrxshift.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    p_daytrxshift.Rewind();
                    for (int i = 0; i < p_daytrxshift.RowCount; i++)
                    {
                        //Find the Right Record on tblShift datatable
                        int iIndex = -1;
                        for (int j = 0; j < tblShift.Rows.Count; j++)
                        {
                            if (tblShift.Rows[j]["PAYCODE"].ToString().Trim() == p_daytrxshift.PAYCODE.Trim())
                            {
                                iIndex = j;
                                break;
                            }
                        }

                        if (iIndex >= 0)
                        {
                            p_daytrxshift.ID = p_daytrxshift.ID;
                            p_daytrxshift.PERIOD = p_daytrxshift.PERIOD;
                            p_daytrxshift.CYCLE = p_daytrxshift.CYCLE;
                            p_daytrxshift.EMPCODE = p_daytrxshift.EMPCODE;
                            p_daytrxshift.NO = p_daytrxshift.NO;
                            p_daytrxshift.PAYCODE = p_daytrxshift.PAYCODE;
                            p_daytrxshift.RATE = lib.isNumeric(tblShift.Rows[iIndex]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblShift.Rows[iIndex]["RATE"]) : p_daytrxshift.RATE;
                            p_daytrxshift.FACTOR = p_daytrxshift.FACTOR;
                            p_daytrxshift.OT_TYPE = p_daytrxshift.OT_TYPE;
                            p_daytrxshift.DESCR = p_daytrxshift.DESCR;
                            p_daytrxshift.CATEGORY = p_daytrxshift.CATEGORY;
                            p_daytrxshift.COMPANY = p_daytrxshift.COMPANY;
                            p_daytrxshift.COSTCENTER = p_daytrxshift.COSTCENTER;
                            p_daytrxshift.DEPARTMENT = p_daytrxshift.DEPARTMENT;
                            p_daytrxshift.SCURR_CODE = p_daytrxshift.SCURR_CODE;
                            p_daytrxshift.AMT_ER = p_daytrxshift.AMT_ER;
                            p_daytrxshift.FCURR_CODE = p_daytrxshift.FCURR_CODE;
                            p_daytrxshift.EXCHANGE_RATE = p_daytrxshift.EXCHANGE_RATE;
                            p_daytrxshift.BATCH_GROUP = p_daytrxshift.BATCH_GROUP;
                            p_daytrxshift.ID = p_daytrxshift.ID;
                            p_daytrxshift.TRIAL_RUN = TRIALMODE.ToString();
                            p_daytrxshift.CPFREFERENCE = p_daytrxshift.CPFREFERENCE;
                            if (tblShift.Rows[iIndex]["AMT_EE"] != null && !string.IsNullOrEmpty(tblShift.Rows[iIndex]["AMT_EE"].ToString()) && lib.FormatString(p_daytrxshift.AMT_EE, "0.00").Trim() != tblShift.Rows[iIndex]["AMT_EE"].ToString().Trim())
                            {
                                if (audit != null && audit.RowCount > 0)
                                {
                                    audit.ClearDataSet();
                                }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = p_daytrxshift.PAYCODE;
                                audit.OLD_VALUE = lib.FormatString(p_daytrxshift.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblShift.Rows[iIndex]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE SHIFT ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblShift.Rows[iIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();
                            }
                            p_daytrxshift.AMT_EE = lib.isNumeric(tblShift.Rows[iIndex]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblShift.Rows[iIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : p_daytrxshift.AMT_EE;
                            p_daytrxshift.FREQUENCY = Convert.ToDouble(tblShift.Rows[iIndex]["FREQUENCY"]);
                            p_daytrxshift.Save(1);
                        }
                        p_daytrxshift.MoveNext();
                    }
                }
                // The single commit for everything written on this transaction since
                // NewConnection, including the audit rows written above through it.
                TRANSACTIONS.Commit();
            }
            catch (Exception ex)
            {
                // Any exception in the grid save lands here: its message replaces the success text
                // and the transaction is rolled back. The method still goes on to reprocess
                // payroll and refresh.
                sSaveMessage = ex.Message.ToString().Replace("\n", "") + "; ";
                TRANSACTIONS.Rollback();
            }
            p_daytrxnormalday = null;
            p_daytrxnormalhour = null;
            p_assemblydailyrates = null;
            p_daytrxot = null;
            p_daytrxallwpying = null;
            p_daytrxrestday = null;
            p_daytrxshift = null;
            // Ends the save connection; the refresh stage opens a new one with
            // NewConnection(false).
            EndConnection();

            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("THIRD TIMED GROUP (UPDATE ALL FROM GRID DATA): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = System.DateTime.Now;

			//Processing
            payroll = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            // The payroll engine above is built from database name, user and server values rather
            // than the page's connection, and is closed through its own CONNECTIONS after
            // processing.
            payroll.ISENCRYPT = EPayrollSession.IsEncrypt;
            payroll.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            payroll.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            payroll.RELOADBASIC = false;
            payroll.RECALC = false;
            payroll.IS_PROCESS = false;
            // The casual-labour setting "1" gives CTYPE "CASUAL"; that value is used only when the
            // cycle is neither "B" nor "S", because those branches overwrite CTYPE.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                payroll.CTYPE = "CASUAL";
            }
            else
            {
                payroll.CTYPE = "";
            }
            // TRIAL_RUN is false whatever TRIALMODE is; only the bonus branch below looks at
            // TRIALMODE, choosing "BONUSTRIAL".
            payroll.TRIAL_RUN = false;
            // Customisation and batch settings are copied onto the engine before either processing
            // call; the engine's BATCH_GROUP takes the untrimmed text box value, while allowance
            // rows store it trimmed.
            payroll.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            payroll.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            payroll.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            payroll.BATCH_GROUP = txtBatch.Text;
            payroll.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            // The country comes from the session token when it holds a non-empty value and
            // otherwise defaults to "SINGAPORE"; the checks short-circuit left to right, so a
            // missing token is never cast.
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country != "" && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country != null)
            {
                payroll.COUNTRY = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country;
            }
            else
            {
                payroll.COUNTRY = "SINGAPORE";
            }
            // Login company and department mapping come from the login session.
            payroll.LoginCompany = LoginSession.Company;
            payroll.DeptMapField = LoginSession.DeptMapField;
            // Dispatch on the trimmed CYCLE: "B" with TRIALMODE 'T' gives BONUSTRIAL and
            // ProcessBonus, "B" otherwise gives BONUS and ProcessBonus, and "S" gives SPECIAL and
            // Process. Any other cycle calls Process with the CTYPE chosen above, so with the
            // casual-labour setting on it runs as "CASUAL".
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                payroll.CTYPE = "BONUSTRIAL";
                payroll.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                payroll.CTYPE = "BONUS";
                payroll.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                payroll.CTYPE = "SPECIAL";
                payroll.Process(EMPCODE);
            }
            else
            {
                payroll.Process(EMPCODE);
            }

            // When the first pass leaves SCRIPT_RUN set, the same dispatch runs once more; the
            // flag is not checked again after the second pass.
            if (payroll.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    payroll.CTYPE = "BONUSTRIAL";
                    payroll.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    payroll.CTYPE = "BONUS";
                    payroll.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    payroll.CTYPE = "SPECIAL";
                    payroll.Process(EMPCODE);
                }
                else
                {
                    payroll.Process(EMPCODE);
                }
            }

            // Closes the engine's own connection; the page connection was already ended above.
            payroll.CONNECTIONS.Close();

            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("FOURTH TIMED GROUP (RE-PROCESS COMPLETE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = System.DateTime.Now;

            lib = new Library();
            // InitializeGrid runs before the old basic amount is read from Session below.
            InitializeGrid();

            // The old basic amount comes from the first session allowance row only when its
            // PAYCODE is exactly "BASIC", untrimmed. A missing or empty table, another first row,
            // or a non-numeric amount gives 0; a first row of BASIC with AMT_EE "3000" gives 3000.
            dAmountOld = Session["tblAllowance"] != null && ((DataTable)Session["tblAllowance"]).Rows.Count > 0 && ((DataTable)Session["tblAllowance"]).Rows[0]["PAYCODE"] != null && ((DataTable)Session["tblAllowance"]).Rows[0]["PAYCODE"].ToString() == "BASIC" ? (((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"] != null && !string.IsNullOrEmpty(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) && lib.isNumeric(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) : 0) : 0;
            // Opens a fresh connection for the refresh and the closing audits, because the save
            // connection was ended before processing.
            NewConnection(false);
            Refresh();
            // This is the basic salary after processing, read once the grid has been refreshed on
            // the new connection.
            dAmount = GetBasicSalary();

            // An audit entry is written only when the processed basic differs from the grid value;
            // 3000 before and 3200 after logs "3000" and "3200". With an unparsable grid value the
            // old side is 0, so any non-zero salary is logged as a change.
            if (dAmountOld != dAmount)
            {
                auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
                auditmain.Generate
                (
                    "P_HTRX",
                    "BASIC",
                    dAmountOld.ToString(),
                    dAmount.ToString(),
                    UserID,
                    DateTime.Now,
                    EMPCODE,
                    "UPDATE",
                    "UPDATE BASIC SALARY ON P_HTRX",
                    "MODIFY PAY UPDATE",
                    PERIOD,
                    CYCLE
                );
                auditmain = null;
            }

            // A SAVE entry with blank old and new values is written for every callback that
            // reaches this point, whether the grid save committed or rolled back.
            auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
            auditmain.Generate
            (
                "P_HTRX",
                "SAVE MODIFY PAY RECORD",
                "",
                "",
                UserID,
                DateTime.Now,
                EMPCODE,
                "SAVE",
                "SAVE OPERATION PERFORMED ON P_HTRX",
                "MODIFY PAY RECORD",
                PERIOD,
                CYCLE
            );
            auditmain = null;
            // RefreshDisplay runs after both audit calls, on the connection opened for the
            // refresh.
            RefreshDisplay();

            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("FIFTH TIMED GROUP (REFRESH COMPLETE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = System.DateTime.Now;

            // Re-enables the new-allowance button once the save and refresh are done.
            btnNewAllow.Enabled = true;

            // The adapter is rebound because the connection it held was ended before processing;
            // it now uses the one opened for the refresh.
            RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            // A later log ID than the one taken at the start means processing logged new messages.
            // They are fetched from the starting ID and joined with "; ": "A" and "B" give "A; B;
            // ", and a row with an empty MSG still adds "; ".
            iNewMessageLogID = RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            string _sMessage = string.Empty;
            if (iNewMessageLogID > iMessageLogID)
            {
                // The message table may be null; the loop condition checks for that before reading
                // any rows.
                DataTable dtMessage = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
                string _sSingleMessage = string.Empty;
                for (int intLoop = 0; dtMessage != null && intLoop < dtMessage.Rows.Count; intLoop++)
                {
                    _sSingleMessage = dtMessage.Rows[intLoop]["MSG"] != null && !string.IsNullOrEmpty(dtMessage.Rows[intLoop]["MSG"].ToString()) ? dtMessage.Rows[intLoop]["MSG"].ToString() : "";
                    _sMessage = _sMessage + (_sSingleMessage) + "; ";
                }
                // These messages are appended after the success or error text already in
                // sSaveMessage.
                if (! string.IsNullOrEmpty(_sMessage))
				{
                    sSaveMessage += _sMessage;
				}
            }
            // Ends the refresh connection before the message box and the return.
            EndConnection();
            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("SIXTH TIMED GROUP (ENDING): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = System.DateTime.Now;

            payroll = null;
            // The icon is Info when any log messages were gathered and Success otherwise, so error
            // text from a rollback with no new log entries still shows with the Success icon.
            MsgBoxPayroll
            (
                Page,
                _sMessage != string.Empty ? MessageIcon.Info : MessageIcon.Success,
                sSaveMessage
            );
            // Reached whenever the method runs to the end, including after a rolled-back grid
            // save, so "1" alone does not mean the data was stored.
            return "1";
        }
    }
}
