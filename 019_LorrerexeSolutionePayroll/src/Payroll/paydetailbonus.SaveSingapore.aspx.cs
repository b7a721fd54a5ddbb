/*
 * Saves one employee's edits on the bonus pay-modification page for the current period and cycle,
 * then reruns the payroll calculation and refreshes what is shown. SaveSingapore reads the edited
 * tables from session and writes audit entries for them. On one shared connection and transaction
 * it updates the stored NPL daily, NPL hourly, absent, overtime, rest-day and shift rows from
 * matching session rows. It replaces every stored allowance row with the session allowances and
 * writes BASIC with a direct UPDATE. After the commit or rollback it ends that connection,
 * reprocesses the employee through PAYROLL_MAIN according to the cycle, then opens a new
 * connection to log basic-salary and save audits and collect new payroll log messages. The page
 * fields CONNECTIONS, TRANSACTIONS, RunObj, audit, auditmain, STARTTIME and dTimedResults are
 * shared by every step, so the open, commit and end-connection calls only work in the order
 * written.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Payroll;
using Lorrerex.PayrollCore.Core;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.OleDb;

using Lorrerex.eSolution.Class;
using Lorrerex.Solution.Class;
using Lorrerex.PayrollCore.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Web.UI;

using System.Configuration;

using Lorrerex.PayrollCore;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;



using System.Data.SqlClient;

using System.Globalization;
using Lorrerex.PayrollCore.Lib;


using System.Collections.Generic;

using Lorrerex.eSolution.Controls;

using System.Net.Mail;

using System.Data.OracleClient;


using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;



namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        //NEW ALLOWANCE BONUS


        #region UPDATE DATA

        protected void SaveSingapore()
        {
            // lib supplies the isNumeric and FormatString helpers used by every numeric check and
            // audit text below; it is created again just before the basic-salary read near the
            // end.
            Library lib = new Library();


            // Default result text. A caught exception replaces it with the exception message
            // followed by "; ", and any payroll log messages raised during this save are appended
            // to it at the end.
            sSaveMessage = "Data Saved Successfully! ...";

            // STARTTIME is reset after each stage, so each entry appended to dTimedResults
            // measures one stage only, not the time since the method began.
            STARTTIME = System.DateTime.Now;

            //OPEN CONNECTIONS


            NewConnection(true);


            /// get the last message log ID that has been created for this
            /// process and period and cycle - so that we can 
            /// check for any new message logging that may be created
            /// during the exception handling session
            /// 

            if (RunObj == null)
                RunObj = new PayrollRunAdapter();

            // RunObj and its DB helper are bound to the page's current connection and transaction,
            // so the log-ID read and the turbo copy below run on the same connection as the edits
            // that follow.
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            // The log ID read before anything is saved is the baseline. At the end, a higher ID
            // means new log entries appeared while saving or reprocessing; those are fetched from
            // this ID and appended to sSaveMessage. Example: 40 here and 43 at the end causes the
            // newer messages to be shown.
            iMessageLogID = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);


            // TIMING is a TimeSpan, and only its Minutes, Seconds and Milliseconds components are
            // printed, so whole hours are dropped: a stage lasting 1 h 2 min 3 s is logged as "2
            // min(s) 3 sec(s)".
            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("FIRST TIMED GROUP (INITIALIZE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");

            STARTTIME = System.DateTime.Now;

            // Only the exact string "1" turns on this path; a missing key or any other value skips
            // it. The same setting later makes the BASIC update target P_HTRX_TRAX and makes
            // SetDataToP_Htrx run after reprocessing.
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                {
                    // Runs before any edit is written, so its work is done ahead of the BASIC
                    // UPDATE that targets P_HTRX_TRAX when this setting is on.
                    RunObj.SetDataToP_HtrxTrax(PERIOD, EMPCODE, true, true); //Set all basic & header data to p_htrx_trax

                }
            }


            // Any failure while reading the session tables or saving allowances shows the error
            // text, rolls the transaction back, ends the connection and returns before the
            // recalculation.
            try
            {
                // Both session tables are cast without a null check. If either is absent, the loop
                // over it throws a NullReferenceException, the catch below rolls back and the
                // method returns before the detail update and recalculation.
                DataTable dtDeletedAllow = (DataTable)Session["tbldeletedallow"];

                // dtFullAllow is read from the same session key that is read again as dtAW further
                // down, so this audit pass and the later allowance rewrite work from the same
                // allowance rows.
                DataTable dtFullAllow = (DataTable)Session["tblAllowance"];


                //NEW Allowance 15 Nov 2015
                SaveAllowance();



                // Closes the stage timed from the baseline log read through SaveAllowance.
                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (SAVE ALLOWANCE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");

                STARTTIME = System.DateTime.Now;



                #region Audit Trail (Save)

                // Both values are overwritten on every row of dtFullAllow, so they never carry a
                // number from one row to the next.
                double dRowBeforeAmendment = 0;
                double dRowAfterAmendment = 0;

                string sLastOP = "";

                for (int i = 0; i < dtFullAllow.Rows.Count; i++)
                {

                    // An OLDVALUE that is empty or not numeric counts as 0. Example: OLDVALUE
                    // "abc" with AMT_EE "0" compares 0 with 0 and writes no audit row, while "250"
                    // with "300" writes one.
                    dRowBeforeAmendment = (dtFullAllow.Rows[i]["OLDVALUE"] != null &&
                                            !string.IsNullOrEmpty(dtFullAllow.Rows[i]["OLDVALUE"].ToString()) &&
                                            lib.isNumeric(dtFullAllow.Rows[i]["OLDVALUE"].ToString(), NumberStyles.Float) ?
                                            Convert.ToDouble(dtFullAllow.Rows[i]["OLDVALUE"].ToString()) : 0);

                    // The amended AMT_EE is compared numerically with OLDVALUE, so "100" and
                    // "100.00" count as equal here, unlike the text comparisons in the detail
                    // sections below.
                    dRowAfterAmendment = (dtFullAllow.Rows[i]["AMT_EE"] != null &&
                                        !string.IsNullOrEmpty(dtFullAllow.Rows[i]["AMT_EE"].ToString()) &&
                                            lib.isNumeric(dtFullAllow.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ?
                                                Convert.ToDouble(dtFullAllow.Rows[i]["AMT_EE"].ToString()) : 0);

                    //last operation for this row exists
                    sLastOP = (dtFullAllow.Rows[i]["LASTOP"] != null &&
                                !string.IsNullOrEmpty(dtFullAllow.Rows[i]["LASTOP"].ToString()) ?
                                    dtFullAllow.Rows[i]["LASTOP"].ToString() : "NORMAL"); ;


                    //AUDIT TRAIL

                    if ((dRowBeforeAmendment != dRowAfterAmendment)
                            && sLastOP.ToUpper().Trim() != "INSERT")
                    {
                        //the operation is either normal or update

                        auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);

                        // Example: OLDVALUE "250", AMT_EE "300" and an empty LASTOP give sLastOP
                        // "NORMAL", so the values differ, the row is not INSERT, and one UPDATE
                        // entry is logged with the raw strings "250" and "300". Rows whose
                        // trimmed, upper-cased LASTOP is INSERT are skipped here.
                        auditmain.Generate("P_HTRX", dtFullAllow.Rows[i]["PAYCODE"].ToString(), dtFullAllow.Rows[i]["OLDVALUE"].ToString(), dtFullAllow.Rows[i]["AMT_EE"].ToString(), UserID, System.DateTime.Now, EMPCODE, "UPDATE", "UPDATE ALLOWANCE ON P_HTRX", "MODIFY PAY UPDATE", PERIOD, CYCLE);

                        // Each logged row gets its own AUDIT built on the shared connection and
                        // transaction, so these entries are undone if the catch below rolls back.
                        auditmain = null;
                    }
                }

                // The label "SECOND TIMED GROUP" is used for three stages; the text in parentheses
                // tells them apart.
                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (UPDATE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");

                STARTTIME = System.DateTime.Now;

                //deleted allowances
                for (int i = 0; i < dtDeletedAllow.Rows.Count; i++)
                {
                    // Every row of tbldeletedallow gets a DELETE entry without any value
                    // comparison; an empty table writes none.
                    auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);

                    auditmain.Generate("P_HTRX", dtDeletedAllow.Rows[i]["PAYCODE"].ToString(), dtDeletedAllow.Rows[i]["OLDVALUE"].ToString(), dtDeletedAllow.Rows[i]["AMT_EE"].ToString(), UserID, System.DateTime.Now, EMPCODE, "DELETE", "DELETE ALLOWANCE ON P_HTRX", "MODIFY PAY DELETE", PERIOD, CYCLE);

                    auditmain = null;
                }

                // Closes the stage that writes the DELETE audit entries for removed allowances.
                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (DELETE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");

                STARTTIME = System.DateTime.Now;

                #endregion

            }
            catch (Exception e)
            {
                // Newlines are stripped so the exception text shows on one line in lblMessages.
                sSaveMessage = e.Message.ToString().Replace("\n", "") + "; ";
                lblMessages.Text = sSaveMessage;
                // Rolls back the audit rows written above on the shared transaction. The early
                // return then skips the detail update, the recalculation and the success message
                // box.
                TRANSACTIONS.Rollback();
                EndConnection();
                return;
            }

            // update to db
            lblMessages.Text = "";
            // These four hold the employee's company, department, category and cost centre as of
            // the period start. They stay empty when LoadNearestAsc finds no record, and they fill
            // the organisation fields of new allowance rows whose own fields are blank.
            string scompcode = "";
            string sdeptcode = "";
            string scatcode = "";
            string sccodempros = "";
            // Marks row editing as finished for the session before the stored rows are rewritten.
            Session["bRowEditing"] = false;




            DataTable dtNPL;            //NPL Tbl
            DataTable dtOT;             //OT Tbl
            DataTable dtAW;             //ALLOWANCE Tbl
            DataTable dtAWD;            //ALLOWANCE TBL DELETED
            DataTable dtRD;             //RESTDAY Tbl
            DataTable dtShift;          //SHIFT Tbl



            // All six tables come from session without a null check; a missing one throws once its
            // loop is reached inside the try below, and that rolls back the whole detail update.
            dtNPL = (DataTable)Session["tblNPL"];        //NPL Tbl
            dtOT = (DataTable)Session["tblOT"];          //OT Tbl
            dtAW = (DataTable)Session["tblAllowance"];   //ALLOWANCE Tbl
            dtAWD = (DataTable)Session["tbldeletedallow"];   //ALLOWANCE TBL DELETED
            dtRD = (DataTable)Session["tblRD"];          //RESTDAY Tbl
            dtShift = (DataTable)Session["tblShift"];    //SHIFT Tbl

            // One _AUDIT instance is reused for every detail change: each use clears any row it
            // still holds, adds one fresh row and saves it.
            audit = new _AUDIT(this.CONNECTIONS, this.TRANSACTIONS);

            // Each adapter is built on the same connection and transaction, so every Save below
            // belongs to the single commit or rollback at the end of the block.
            _P_DTRXAS htrxas = new _P_DTRXAS(this.CONNECTIONS, this.TRANSACTIONS);
            _P_DTRXND htrxnd = new _P_DTRXND(this.CONNECTIONS, this.TRANSACTIONS);
            _P_DTRXNH htrxnh = new _P_DTRXNH(this.CONNECTIONS, this.TRANSACTIONS);
            _P_DTRXOT htrxot = new _P_DTRXOT(this.CONNECTIONS, this.TRANSACTIONS);
            _P_DTRXAW htrxaw = new _P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
            _P_DTRXRD htrxrd = new _P_DTRXRD(this.CONNECTIONS, this.TRANSACTIONS);
            _P_DTRXSF htrxsf = new _P_DTRXSF(this.CONNECTIONS, this.TRANSACTIONS);

            // computation is used here only for PERIODSTARTDATE, the date handed to
            // LoadNearestAsc.
            COMPUTATIONS computation = new COMPUTATIONS(EMPCODE.Trim(), CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);

            _EMP_PROS emp = new _EMP_PROS(this.CONNECTIONS, this.TRANSACTIONS);

            // Picks the employee record nearest to the period start date; which record counts as
            // nearest is decided inside LoadNearestAsc.
            if (emp.LoadNearestAsc(EMPCODE, computation.PERIODSTARTDATE))
            {
                scompcode = emp.COMPANYCODE;
                sccodempros = emp.COST_CENTRE;
                sdeptcode = emp.DEPARTMENT;
                scatcode = emp.CATEGORY;
            }


            // Everything from here to the commit is one unit: an uncaught exception anywhere rolls
            // back all detail, allowance, BASIC and audit writes made in the block. An exception
            // inside the BASIC UPDATE is caught on its own and does not reach this handler.
            try
            {
                #region NPL
                //NPL DAILY
                if (htrxnd.LoadByKey(this.PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Rewind puts the cursor on the first loaded row; the loop then steps through
                    // RowCount rows with MoveNext, and each stored row looks up its own session
                    // row.
                    htrxnd.Rewind();

                    for (int i = 0; i < htrxnd.RowCount; i++)
                    {
                        // -1 means no session row matched; such a stored row is neither changed
                        // nor saved.
                        int iRowIndex = -1;

                        for (int j = 0; j < dtNPL.Rows.Count; j++)
                        {
                            // Only the first row with TABLETYPE NPLDAILY and the same trimmed
                            // PAYCODE is used; any later row with the same pay code is ignored.
                            if (dtNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY"
                                && dtNPL.Rows[j]["PAYCODE"].ToString().Trim() == htrxnd.PAYCODE.Trim())
                            {
                                iRowIndex = j;
                                break;
                            }
                        }

                        // All changes and the Save for this stored row happen only when a matching
                        // session row was found.
                        if (iRowIndex >= 0)
                        {
                            // The identifying fields are assigned their own current values, so ID,
                            // period, cycle, employee, pay code and batch group keep what was
                            // stored; only rate, trial flag, amount and frequency take values from
                            // the session row.
                            htrxnd.ID = htrxnd.ID;
                            htrxnd.PERIOD = htrxnd.PERIOD;
                            htrxnd.CYCLE = htrxnd.CYCLE;
                            htrxnd.EMPCODE = htrxnd.EMPCODE;
                            htrxnd.PAYCODE = htrxnd.PAYCODE;
                            // RATE is taken from the session row only when it parses as a float;
                            // otherwise the stored rate stays.
                            htrxnd.RATE = (lib.isNumeric(dtNPL.Rows[iRowIndex]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtNPL.Rows[iRowIndex]["RATE"]) : htrxnd.RATE);
                            htrxnd.BATCH_GROUP = htrxnd.BATCH_GROUP;
                            // TRIAL_RUN is written as TRIALMODE's single character turned into a
                            // string, e.g. 'T' becomes "T".
                            htrxnd.TRIAL_RUN = this.TRIALMODE.ToString();

                            // An empty AMT_EE in the session row skips the audit check entirely;
                            // the amount update below then keeps the stored value because empty
                            // text is not numeric.
                            if (dtNPL.Rows[iRowIndex]["AMT_EE"] != null
                                && !string.IsNullOrEmpty(dtNPL.Rows[iRowIndex]["AMT_EE"].ToString()))
                            {
                                // This is a text comparison between the stored amount formatted
                                // with "0.00" and the raw session text, so the same number written
                                // differently in the session row counts as a change and produces
                                // an audit row.
                                if (lib.FormatString(htrxnd.AMT_EE, "0.00").Trim()
                                      != dtNPL.Rows[iRowIndex]["AMT_EE"].ToString().Trim())
                                {
                                    // audit was created above and is not null here; ClearDataSet
                                    // drops the row saved for an earlier change, so AddNew starts
                                    // exactly one new entry.
                                    if (audit != null
                                            && audit.RowCount > 0)
                                    {
                                        audit.ClearDataSet();
                                    }

                                    audit.AddNew();

                                    audit.TABLENAME = "P_HTRX";
                                    audit.FIELDNAME = "NPL DAILY";
                                    // The trigger is a change in AMT_EE, but the values logged are
                                    // the old stored FREQUENCY and the new session FREQUENCY, with
                                    // the session RATE recorded in OTHER_DESC.
                                    audit.OLD_VALUE = lib.FormatString(htrxnd.FREQUENCY, "0.00");
                                    audit.NEW_VALUE = dtNPL.Rows[iRowIndex]["FREQUENCY"].ToString();
                                    audit.USERID = this.UserID;
                                    audit.TRANSTAMP = System.DateTime.Now;
                                    audit.EMP_NO = htrxnd.EMPCODE;
                                    audit.OP = "UPDATE";
                                    audit.OP_DESC = "UPDATE NPL DAILY ON P_HTRX";
                                    audit.OTHER_DESC = "RATE: " + dtNPL.Rows[iRowIndex]["RATE"].ToString();
                                    audit.PERIOD = PERIOD;
                                    audit.CYCLE = CYCLE;
                                    audit.Save();
                                }
                            }

                            // LASTOP is cleared in the session table, so this row no longer
                            // carries a pending operation after the save.
                            dtNPL.Rows[iRowIndex]["LASTOP"] = "";

                            // FREQUENCY is converted without a numeric check; an empty or
                            // non-numeric value throws here, which sends control to the catch
                            // below and rolls back every write in this block.
                            htrxnd.FREQUENCY = Convert.ToDouble(dtNPL.Rows[iRowIndex]["FREQUENCY"]);

                            // Rounds in two steps, first to three places with midpoints away from
                            // zero, then to two places with midpoints to even. Example: 2.0049
                            // becomes 2.005, then 2.00. A non-numeric AMT_EE keeps the stored
                            // amount.
                            htrxnd.AMT_EE = (lib.isNumeric(dtNPL.Rows[iRowIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(Math.Round(Math.Round(Convert.ToDouble(dtNPL.Rows[iRowIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)) : htrxnd.AMT_EE);

                            // Save is called with 1 for every updated detail row, while the
                            // allowance rows further down are saved with Save(0).
                            htrxnd.Save(1);
                        }

                        // MoveNext runs for every loaded row, matched or not, so each of the
                        // RowCount rows is visited once.
                        htrxnd.MoveNext();
                    }
                }

                //NPL HOURLY

                if (htrxnh.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    htrxnh.Rewind();

                    // Same walk as the daily section, over the rows loaded into htrxnh.
                    for (int i = 0; i < htrxnh.RowCount; i++)
                    {
                        int iRowIndex = -1;

                        for (int j = 0; j < dtNPL.Rows.Count; j++)
                        {
                            // Matches on TABLETYPE NPLHOUR; daily, hourly and absent rows all live
                            // in dtNPL and are told apart only by this column.
                            if (dtNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR"
                                && dtNPL.Rows[j]["PAYCODE"].ToString().Trim() == htrxnh.PAYCODE.Trim())
                            {
                                iRowIndex = j;
                                break;
                            }
                        }

                        // Unmatched stored hourly rows are left as they are.
                        if (iRowIndex >= 0)
                        {
                            htrxnh.ID = htrxnh.ID;
                            htrxnh.PERIOD = htrxnh.PERIOD;
                            htrxnh.CYCLE = htrxnh.CYCLE;
                            htrxnh.EMPCODE = htrxnh.EMPCODE;
                            htrxnh.PAYCODE = htrxnh.PAYCODE;
                            // Rate, trial flag, audit and rounding rules are the same as in the
                            // daily section; only FIELDNAME and OP_DESC differ.
                            htrxnh.RATE = (lib.isNumeric(dtNPL.Rows[iRowIndex]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtNPL.Rows[iRowIndex]["RATE"]) : htrxnh.RATE);
                            htrxnh.BATCH_GROUP = htrxnh.BATCH_GROUP;
                            htrxnh.TRIAL_RUN = this.TRIALMODE.ToString();


                            if (dtNPL.Rows[iRowIndex]["AMT_EE"] != null
                                && !string.IsNullOrEmpty(dtNPL.Rows[iRowIndex]["AMT_EE"].ToString()))
                            {
                                if (lib.FormatString(htrxnh.AMT_EE, "0.00").Trim()
                                      != dtNPL.Rows[iRowIndex]["AMT_EE"].ToString().Trim())
                                {
                                    if (audit != null
                                            && audit.RowCount > 0)
                                    {
                                        audit.ClearDataSet();
                                    }

                                    audit.AddNew();

                                    // As with daily NPL, the audit records frequencies even though
                                    // the trigger is an AMT_EE difference in text.
                                    audit.TABLENAME = "P_HTRX";
                                    audit.FIELDNAME = "NPL HOURLY";
                                    audit.OLD_VALUE = lib.FormatString(htrxnh.FREQUENCY, "0.00");
                                    audit.NEW_VALUE = dtNPL.Rows[iRowIndex]["FREQUENCY"].ToString();
                                    audit.USERID = this.UserID;
                                    audit.TRANSTAMP = System.DateTime.Now;
                                    audit.EMP_NO = htrxnh.EMPCODE;
                                    audit.OP = "UPDATE";
                                    audit.OP_DESC = "UPDATE NPL HOURLY ON P_HTRX";
                                    audit.OTHER_DESC = "RATE: " + dtNPL.Rows[iRowIndex]["RATE"].ToString();
                                    audit.PERIOD = PERIOD;
                                    audit.CYCLE = CYCLE;
                                    audit.Save();
                                }
                            }

                            dtNPL.Rows[iRowIndex]["LASTOP"] = "";

                            // Same three-then-two-place rounding as the daily section; a
                            // non-numeric amount keeps the stored one.
                            htrxnh.AMT_EE = (lib.isNumeric(dtNPL.Rows[iRowIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(Math.Round(Math.Round(Convert.ToDouble(dtNPL.Rows[iRowIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)) : htrxnh.AMT_EE);
                            htrxnh.FREQUENCY = Convert.ToDouble(dtNPL.Rows[iRowIndex]["FREQUENCY"]);

                            htrxnh.Save(1);
                        }

                        htrxnh.MoveNext();
                    }
                }
                #endregion

                //ABSENT                
                if (htrxas.LoadByKey(this.PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    htrxas.Rewind();

                    for (int i = 0; i < htrxas.RowCount; i++)
                    {
                        int iRowIndex = -1;

                        for (int j = 0; j < dtNPL.Rows.Count; j++)
                        {
                            // Absent rows also come from dtNPL, selected by TABLETYPE ABSENT and
                            // the trimmed pay code.
                            if (dtNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT"
                                && dtNPL.Rows[j]["PAYCODE"].ToString().Trim() == htrxas.PAYCODE.Trim())
                            {
                                iRowIndex = j;
                                break;
                            }
                        }

                        // Only matched absent rows are changed and saved; the rest stay as stored.
                        if (iRowIndex >= 0)
                        {
                            htrxas.ID = htrxas.ID;
                            htrxas.PERIOD = htrxas.PERIOD;
                            htrxas.CYCLE = htrxas.CYCLE;
                            htrxas.EMPCODE = htrxas.EMPCODE;
                            htrxas.PAYCODE = htrxas.PAYCODE;
                            htrxas.RATE = (lib.isNumeric(dtNPL.Rows[iRowIndex]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtNPL.Rows[iRowIndex]["RATE"]) : htrxas.RATE);
                            htrxas.BATCH_GROUP = htrxas.BATCH_GROUP;
                            htrxas.TRIAL_RUN = this.TRIALMODE.ToString();

                            if (dtNPL.Rows[iRowIndex]["AMT_EE"] != null
                                && !string.IsNullOrEmpty(dtNPL.Rows[iRowIndex]["AMT_EE"].ToString()))
                            {
                                if (lib.FormatString(htrxas.AMT_EE, "0.00").Trim()
                                      != dtNPL.Rows[iRowIndex]["AMT_EE"].ToString().Trim())
                                {
                                    if (audit != null
                                            && audit.RowCount > 0)
                                    {
                                        audit.ClearDataSet();
                                    }

                                    audit.AddNew();

                                    audit.TABLENAME = "P_HTRX";
                                    audit.FIELDNAME = "ABSENT";
                                    audit.OLD_VALUE = lib.FormatString(htrxas.FREQUENCY, "0.00");
                                    audit.NEW_VALUE = dtNPL.Rows[iRowIndex]["FREQUENCY"].ToString();
                                    audit.USERID = this.UserID;
                                    audit.TRANSTAMP = System.DateTime.Now;
                                    audit.EMP_NO = htrxas.EMPCODE;
                                    audit.OP = "UPDATE";
                                    audit.OP_DESC = "UPDATE ABSENT ON P_HTRX";
                                    audit.OTHER_DESC = "RATE: " + dtNPL.Rows[iRowIndex]["RATE"].ToString();
                                    audit.PERIOD = PERIOD;
                                    audit.CYCLE = CYCLE;
                                    audit.Save();
                                }
                            }

                            dtNPL.Rows[iRowIndex]["LASTOP"] = "";
                            // Same rounding as NPL daily; the FREQUENCY conversion on the next
                            // line throws on empty or non-numeric text and rolls back the block.
                            htrxas.AMT_EE = (lib.isNumeric(dtNPL.Rows[iRowIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(Math.Round(Math.Round(Convert.ToDouble(dtNPL.Rows[iRowIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)) : htrxas.AMT_EE);
                            htrxas.FREQUENCY = Convert.ToDouble(dtNPL.Rows[iRowIndex]["FREQUENCY"]);

                            htrxas.Save(1);
                        }

                        htrxas.MoveNext();
                    }
                }


                #region Overtime

                //OT TYPE          

                if (htrxot.LoadByKey(this.PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    htrxot.Rewind();

                    for (int i = 0; i < htrxot.RowCount; i++)
                    {
                        int iRowIndex = -1;

                        for (int j = 0; j < dtOT.Rows.Count; j++)
                        {
                            // Overtime rows match on PAYCODE alone, with no TABLETYPE check, so
                            // every stored overtime row with that code takes the first dtOT row
                            // with the same code.
                            if (dtOT.Rows[j]["PAYCODE"].ToString().Trim() == htrxot.PAYCODE.Trim())
                            {
                                iRowIndex = j;
                                break;
                            }
                        }


                        // Unmatched stored overtime rows are left unchanged.
                        if (iRowIndex >= 0)
                        {
                            htrxot.ID = htrxot.ID;
                            htrxot.PERIOD = htrxot.PERIOD;
                            htrxot.CYCLE = htrxot.CYCLE;
                            htrxot.EMPCODE = htrxot.EMPCODE;
                            htrxot.NO = htrxot.NO;
                            htrxot.PAYCODE = htrxot.PAYCODE;
                            // Only RATE, TRIAL_RUN, AMT_EE and FREQUENCY change; NO, FACTOR,
                            // OT_TYPE, DESCR and BATCH_GROUP are assigned their own stored values.
                            htrxot.RATE = (lib.isNumeric(dtOT.Rows[iRowIndex]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtOT.Rows[iRowIndex]["RATE"]) : htrxot.RATE);
                            htrxot.FACTOR = htrxot.FACTOR;
                            htrxot.OT_TYPE = htrxot.OT_TYPE;
                            htrxot.DESCR = htrxot.DESCR;
                            htrxot.BATCH_GROUP = htrxot.BATCH_GROUP;
                            htrxot.TRIAL_RUN = TRIALMODE.ToString();


                            if (dtOT.Rows[iRowIndex]["AMT_EE"] != null
                                && !string.IsNullOrEmpty(dtOT.Rows[iRowIndex]["AMT_EE"].ToString()))
                            {
                                // Same text comparison as the NPL sections; the entry logs the
                                // FREQUENCY change under FIELDNAME OVERTIME with the rate in
                                // OTHER_DESC.
                                if (lib.FormatString(htrxot.AMT_EE, "0.00").Trim()
                                  != dtOT.Rows[iRowIndex]["AMT_EE"].ToString().Trim())
                                {
                                    if (audit != null
                                        && audit.RowCount > 0)
                                    {
                                        audit.ClearDataSet();
                                    }

                                    audit.AddNew();

                                    audit.TABLENAME = "P_HTRX";
                                    audit.FIELDNAME = "OVERTIME";
                                    audit.OLD_VALUE = lib.FormatString(htrxot.FREQUENCY, "0.00");
                                    audit.NEW_VALUE = dtOT.Rows[iRowIndex]["FREQUENCY"].ToString();
                                    audit.USERID = this.UserID;
                                    audit.TRANSTAMP = System.DateTime.Now;
                                    audit.EMP_NO = htrxot.EMPCODE;
                                    audit.OP = "UPDATE";
                                    audit.OP_DESC = "UPDATE OVERTIME ON P_HTRX";
                                    audit.OTHER_DESC = "RATE: " + dtOT.Rows[iRowIndex]["RATE"].ToString();
                                    audit.PERIOD = PERIOD;
                                    audit.CYCLE = CYCLE;
                                    audit.Save();
                                }
                            }

                            // Clearing LASTOP here marks the overtime row as handled in the
                            // session table.
                            dtOT.Rows[iRowIndex]["LASTOP"] = "";

                            htrxot.AMT_EE = (lib.isNumeric(dtOT.Rows[iRowIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(Math.Round(Math.Round(Convert.ToDouble(dtOT.Rows[iRowIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)) : htrxot.AMT_EE);
                            htrxot.FREQUENCY = Convert.ToDouble(dtOT.Rows[iRowIndex]["FREQUENCY"]);

                            // Written with Save(1), like the other detail rows.
                            htrxot.Save(1);
                        }

                        htrxot.MoveNext();
                    }
                }

                #endregion

                #region Allowance

                // htrxaw was just created above, so the null test passes; any rows it holds are
                // cleared before loading.
                if (htrxaw != null && htrxaw.RowCount > 0)
                    htrxaw.ClearDataSet();

                // Allowances are replaced rather than matched: every stored allowance row for this
                // key is deleted, then one row is added for each session row except BASIC.
                if (htrxaw.LoadByKey(this.PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    htrxaw.Rewind();

                    // The row count is read once into iLenHTRXAW, so the loop bound stays fixed
                    // while rows are deleted inside the loop.
                    for (int i = 0, iLenHTRXAW = htrxaw.RowCount; i < iLenHTRXAW; i++)
                    {
                        htrxaw.ID = htrxaw.ID;

                        // Each deletion is saved at once with Save(0) on the shared transaction,
                        // so a later failure in this block rolls the deletions back as well.
                        htrxaw.DeleteCurrentRow();
                        htrxaw.Save(0);

                        htrxaw.MoveNext();
                    }
                }   //end of if (htrxaw.LoadByKey(this.PERIOD, CYCLE, EMPCODE, TRIALMODE))






                //ALLOWANCE ADD
                for (int i = 0; i < dtAW.Rows.Count; i++)
                {
                    // BASIC is not written through htrxaw; it goes to the else branch and a direct
                    // UPDATE. Every other pay code is added as a new row, whether or not it has a
                    // LASTOP.
                    if (dtAW.Rows[i]["PAYCODE"].ToString().Trim() != "BASIC")
                    {

                        htrxaw.AddNew();

                        htrxaw.PERIOD = this.PERIOD;
                        htrxaw.CYCLE = this.CYCLE;
                        htrxaw.EMPCODE = this.EMPCODE;
                        // NO falls back to 0 when the cell is empty or not numeric.
                        htrxaw.NO = (dtAW.Rows[i]["NO"] != null
                                    && !string.IsNullOrEmpty(dtAW.Rows[i]["NO"].ToString()) &&
                                    lib.isNumeric(dtAW.Rows[i]["NO"].ToString(), NumberStyles.Float) ? Convert.ToInt32(dtAW.Rows[i]["NO"]) : 0);

                        htrxaw.PAYCODE = dtAW.Rows[i]["PAYCODE"].ToString().Trim();
                        htrxaw.SCURR_CODE = dtAW.Rows[i]["SCURR_CODE"].ToString().Trim();

                        // An empty AMT_EE gives 0, while a non-empty but non-numeric value keeps
                        // whatever the new row already holds. Unlike the detail rows, no rounding
                        // is applied to allowance amounts.
                        if (dtAW.Rows[i]["AMT_EE"] != null && dtAW.Rows[i]["AMT_EE"].ToString().Trim() != "")
                            htrxaw.AMT_EE = (lib.isNumeric(dtAW.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtAW.Rows[i]["AMT_EE"]) : htrxaw.AMT_EE);
                        else
                            htrxaw.AMT_EE = 0;

                        htrxaw.AMT_ER = htrxaw.AMT_ER;

                        // If the new row's DEPARTMENT is blank, the employee's department from
                        // LoadNearestAsc is used, and a non-blank value is kept; cost centre,
                        // category and company follow the same rule.
                        if (htrxaw.DEPARTMENT != null && htrxaw.DEPARTMENT.Trim() != "")
                        {
                            htrxaw.DEPARTMENT = htrxaw.DEPARTMENT;
                        }
                        else
                        {
                            htrxaw.DEPARTMENT = sdeptcode;
                        }


                        if (htrxaw.COSTCENTER != null && htrxaw.COSTCENTER.Trim() != "")
                        {
                            htrxaw.COSTCENTER = htrxaw.COSTCENTER;
                        }
                        else
                        {
                            htrxaw.COSTCENTER = sccodempros;
                        }


                        if (htrxaw.CATEGORY != null && htrxaw.CATEGORY.Trim() != "")
                        {
                            htrxaw.CATEGORY = htrxaw.CATEGORY;
                        }
                        else
                        {
                            htrxaw.CATEGORY = scatcode;
                        }


                        if (htrxaw.COMPANY != null && htrxaw.COMPANY.Trim() != "")
                        {
                            htrxaw.COMPANY = htrxaw.COMPANY;
                        }
                        else
                        {
                            htrxaw.COMPANY = scompcode;
                        }


                        // The page's CPFREFERENCE is used when it is set; otherwise the row keeps
                        // its own value.
                        htrxaw.CPFREFERENCE = (!string.IsNullOrEmpty(CPFREFERENCE) ? CPFREFERENCE : htrxaw.CPFREFERENCE);


                        htrxaw.CPFTYPE = htrxaw.CPFTYPE;
                        // Foreign currency code comes straight from the session row as trimmed
                        // text.
                        htrxaw.FCURR_CODE = dtAW.Rows[i]["FCURR_CODE"].ToString().Trim();


                        // EXCHANGE_RATE is converted without a numeric check, so a non-numeric
                        // rate throws and rolls back the block, while an empty one becomes 0.
                        if (dtAW.Rows[i]["EXCHANGE_RATE"] != null && dtAW.Rows[i]["EXCHANGE_RATE"].ToString().Trim() != "")
                        {
                            htrxaw.EXCHANGE_RATE = Convert.ToDouble(dtAW.Rows[i]["EXCHANGE_RATE"]);
                        }
                        else
                        {
                            htrxaw.EXCHANGE_RATE = 0;
                        }


                        // An empty foreign amount gives 0, and a non-numeric one keeps the row's
                        // current value.
                        if (dtAW.Rows[i]["FAMOUNT_EE"] != null && dtAW.Rows[i]["FAMOUNT_EE"].ToString().Trim() != "")
                            htrxaw.FAMOUNT_EE = (lib.isNumeric(dtAW.Rows[i]["FAMOUNT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtAW.Rows[i]["FAMOUNT_EE"]) : htrxaw.FAMOUNT_EE);
                        else
                            htrxaw.FAMOUNT_EE = 0;



                        htrxaw.FAMOUNT_ER = htrxaw.FAMOUNT_ER;


                        // Same rule for FREQUENCY: empty gives 0 and non-numeric text throws.
                        if (dtAW.Rows[i]["FREQUENCY"] != null && dtAW.Rows[i]["FREQUENCY"].ToString().Trim() != "")
                            htrxaw.FREQUENCY = Convert.ToDouble(dtAW.Rows[i]["FREQUENCY"]);
                        else
                            htrxaw.FREQUENCY = 0;


                        // An empty RATE gives 0, and a non-numeric one keeps the row's current
                        // rate.
                        if (dtAW.Rows[i]["RATE"] != null && dtAW.Rows[i]["RATE"].ToString().Trim() != "")
                            htrxaw.RATE = (lib.isNumeric(dtAW.Rows[i]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtAW.Rows[i]["RATE"]) : htrxaw.RATE);
                        else
                            htrxaw.RATE = 0;

                        htrxaw.FACTOR = htrxaw.FACTOR;
                        // OT_TYPE, DESC and SPLIT_AMT are copied as trimmed text; a DataRow
                        // returns DBNull rather than null for an empty cell, and DBNull turns into
                        // an empty string through ToString.
                        htrxaw.OT_TYPE = (dtAW.Rows[i]["OT_TYPE"] != null ? dtAW.Rows[i]["OT_TYPE"].ToString().Trim() : "");
                        htrxaw.DESCR = dtAW.Rows[i]["DESC"].ToString().Trim();
                        htrxaw.SPLIT_AMT = dtAW.Rows[i]["SPLIT_AMT"].ToString().Trim();

                        htrxaw.DAY = htrxaw.DAY;
                        htrxaw.HOUR = htrxaw.HOUR;
                        htrxaw.HOURLYRATE = htrxaw.HOURLYRATE;
                        htrxaw.DAILYRATE = htrxaw.DAILYRATE;
                        htrxaw.DAILYAMT = htrxaw.DAILYAMT;
                        htrxaw.HOURLYAMT = htrxaw.HOURLYAMT;


                        // Both converted amounts start at 0 and take the session value only when
                        // it is present and numeric, so a blank CV_AMT_ER keeps that 0.
                        htrxaw.CV_AMT_EE = 0;
                        htrxaw.CV_AMT_ER = 0;


                        if (dtAW.Rows[i]["CV_AMT_ER"] != null && dtAW.Rows[i]["CV_AMT_ER"].ToString().Trim() != "")
                            htrxaw.CV_AMT_ER = (lib.isNumeric(dtAW.Rows[i]["CV_AMT_ER"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtAW.Rows[i]["CV_AMT_ER"]) : htrxaw.CV_AMT_ER);

                        if (dtAW.Rows[i]["CV_AMT_EE"] != null && dtAW.Rows[i]["CV_AMT_EE"].ToString().Trim() != "")
                            htrxaw.CV_AMT_EE = (lib.isNumeric(dtAW.Rows[i]["CV_AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtAW.Rows[i]["CV_AMT_EE"]) : htrxaw.CV_AMT_EE);
                        else
                            htrxaw.CV_AMT_EE = 0;



                        // BATCH_GROUP for every added row comes from the page's batch text box,
                        // not from stored data.
                        htrxaw.BATCH_GROUP = txtBatch.Text.Trim();
                        htrxaw.TRIAL_RUN = TRIALMODE.ToString();


                        // Only rows with a non-empty LASTOP get an audit entry, and the operation
                        // recorded is that LASTOP text as it stands, e.g. "INSERT".
                        if (dtAW.Rows[i]["LASTOP"] != null && dtAW.Rows[i]["LASTOP"].ToString().Trim() != "")
                        {
                            if (audit != null
                                && audit.RowCount > 0)
                            {
                                audit.ClearDataSet();
                            }

                            audit.AddNew();

                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = htrxaw.PAYCODE.ToString();
                            audit.OLD_VALUE = dtAW.Rows[i]["OLDVALUE"].ToString();
                            // NEW_VALUE is AMT_EE formatted with "0.00"; when AMT_EE is not
                            // numeric the text "0.00" is converted instead, so a blank amount is
                            // logged as zero.
                            audit.NEW_VALUE = lib.FormatString(Convert.ToDouble(lib.isNumeric(dtAW.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ? dtAW.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
                            audit.USERID = UserID;
                            audit.TRANSTAMP = System.DateTime.Now;
                            audit.EMP_NO = EMPCODE;
                            audit.OP = dtAW.Rows[i]["LASTOP"].ToString();
                            audit.OP_DESC = dtAW.Rows[i]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                            audit.OTHER_DESC = "";
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();
                        }

                        // LASTOP is cleared after use, so a second save from the same session
                        // table does not log the operation again.
                        dtAW.Rows[i]["LASTOP"] = "";

                        htrxaw.Save(0);

                    }
                    else if (dtAW.Rows[i]["PAYCODE"].ToString().Trim()
                        == "BASIC") //SPECIAL CASE FOR BASIC ALWAYS UPDATE DIRECT ON P_HTRX
                    {
                        // A non-numeric AMT_EE or FREQUENCY becomes 0 for the direct BASIC update.
                        double damt = (lib.isNumeric(dtAW.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtAW.Rows[i]["AMT_EE"]) : 0);

                        double dfreq = (lib.isNumeric(dtAW.Rows[i]["FREQUENCY"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtAW.Rows[i]["FREQUENCY"]) : 0);

                        // With CasualLabourSystem "1", the amount written is the row's OLDVALUE
                        // instead of the edited AMT_EE, so BASIC keeps its previous amount; the
                        // audit entry below still logs AMT_EE as the new value.
                        if (EPayrollSession.CasualLabourSystem == "1") //if Casual labour is true, update the value with oldvalue
                        {
                            damt = (lib.isNumeric(dtAW.Rows[i]["OLDVALUE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtAW.Rows[i]["OLDVALUE"]) : 0);
                        }

                        // dPars holds the named values for the UPDATE; EMPCODE, PERIOD and CYCLE
                        // are trimmed before they are added.
                        Dictionary<string, object> dPars = new Dictionary<string, object>();
                        dPars.Add("EMPCODE", EMPCODE.Trim());
                        dPars.Add("PERIOD", PERIOD.Trim());
                        dPars.Add("CYCLE", CYCLE.Trim());
                        dPars.Add("AMT_EE", damt);
                        dPars.Add("FREQUENCY", dfreq);
                        dPars.Add("TRIAL_RUN", TRIALMODE);


                        if (dtAW.Rows[i]["LASTOP"] != null
                            && dtAW.Rows[i]["LASTOP"].ToString().Trim() != "")
                        {
                            if (audit != null
                                  && audit.RowCount > 0)
                            {
                                audit.ClearDataSet();
                            }

                            audit.AddNew();

                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = "BASIC";
                            audit.OLD_VALUE = dtAW.Rows[i]["OLDVALUE"].ToString();
                            audit.NEW_VALUE = lib.FormatString(Convert.ToDouble(lib.isNumeric(dtAW.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ? dtAW.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
                            audit.USERID = UserID;
                            audit.TRANSTAMP = System.DateTime.Now;
                            audit.EMP_NO = EMPCODE;
                            audit.OP = dtAW.Rows[i]["LASTOP"].ToString();
                            audit.OP_DESC = dtAW.Rows[i]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                            audit.OTHER_DESC = "";
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();
                        }

                        // As with other allowances, the pending operation is cleared once the
                        // audit entry is written.
                        dtAW.Rows[i]["LASTOP"] = "";

                        // A separate DbConnect is bound to the page's connection and transaction,
                        // so this UPDATE commits or rolls back with the rest of the block.
                        DbConnect db = new DbConnect();
                        db.dbConn = CONNECTIONS;
                        db.dbTrans = TRANSACTIONS;
                        db.DbSource = Convert.ToByte(1); // SQL
                        try
                        {
                            string sDBName = "P_HTRX";
                            // Same setting as at the start: with TriggerTurboProcess "1", the
                            // update goes to P_HTRX_TRAX instead of P_HTRX.
                            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
                            {
                                sDBName = "P_HTRX_TRAX";

                            }
                            // FREQUENCY, PERIOD, CYCLE, EMPCODE and TRIAL_RUN are bound through
                            // GetParamSyntax markers, while AMT_EE is placed in the statement text
                            // as the string DoEncryptDecrypt returns when called with false; the
                            // AMT_EE entry in dPars has no marker. Only rows with PAYCODE BASIC
                            // and TRANSTYPE WAGES are targeted.
                            string sSQL = " UPDATE " + sDBName
                                    + " SET  "
                                    + " AMT_EE =" + DoEncryptDecrypt("" + dPars["AMT_EE"], false) + ""
                                    + ",  FREQUENCY = " + db.GetParamSyntax() + "FREQUENCY"
                                    + " WHERE "
                                    + " PERIOD = " + db.GetParamSyntax() + "PERIOD "
                                    + "  AND CYCLE = " + db.GetParamSyntax() + "CYCLE"
                                    + " AND EMPCODE=" + db.GetParamSyntax() + "EMPCODE"
                                    + " AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' AND TRIAL_RUN=" + db.GetParamSyntax() + "TRIAL_RUN;";
                            db.ExecuteNonQuery(sSQL, true, dPars);
                        }
                        catch (Exception ex)
                        {
                            // A failure here only records its message; it is not rethrown, so the
                            // outer transaction still commits the other edits.
                            sSaveMessage = ex.Message.ToString().Replace("\n", "") + "; ";
                        }
                    }
                }
                #endregion

                #region MODIFY PAY : REST DAY

                // update all - rd
                if (htrxrd.LoadByKey(this.PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Rest-day rows match dtRD on PAYCODE alone, first match wins, as in the
                    // overtime section.
                    htrxrd.Rewind();

                    for (int i = 0; i < htrxrd.RowCount; i++)
                    {
                        Int32 RowRDIndex = -1;

                        for (int j = 0; j < dtRD.Rows.Count; j++)
                        {
                            if (dtRD.Rows[j]["PAYCODE"].ToString().Trim() == htrxrd.PAYCODE.Trim())
                            {
                                RowRDIndex = j;
                                break;
                            }
                        }


                        if (RowRDIndex >= 0)
                        {
                            // Besides the key fields, the organisation fields and CPFREFERENCE are
                            // assigned their own stored values, so only rate, trial flag, amount
                            // and frequency change.
                            htrxrd.ID = htrxrd.ID;
                            htrxrd.PERIOD = htrxrd.PERIOD;
                            htrxrd.CYCLE = htrxrd.CYCLE;
                            htrxrd.EMPCODE = htrxrd.EMPCODE;
                            htrxrd.NO = htrxrd.NO;
                            htrxrd.PAYCODE = htrxrd.PAYCODE;
                            htrxrd.RATE = (lib.isNumeric(dtRD.Rows[RowRDIndex]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtRD.Rows[RowRDIndex]["RATE"]) : htrxrd.RATE);
                            htrxrd.FACTOR = htrxrd.FACTOR;
                            htrxrd.OT_TYPE = htrxrd.OT_TYPE;
                            htrxrd.DESCR = htrxrd.DESCR;
                            htrxrd.CATEGORY = htrxrd.CATEGORY;
                            htrxrd.COMPANY = htrxrd.COMPANY;
                            htrxrd.COSTCENTER = htrxrd.COSTCENTER;
                            htrxrd.DEPARTMENT = htrxrd.DEPARTMENT;

                            htrxrd.BATCH_GROUP = htrxrd.BATCH_GROUP;
                            htrxrd.TRIAL_RUN = this.TRIALMODE.ToString();
                            htrxrd.CPFREFERENCE = htrxrd.CPFREFERENCE;


                            if (dtRD.Rows[RowRDIndex]["AMT_EE"] != null
                                && !string.IsNullOrEmpty(dtRD.Rows[RowRDIndex]["AMT_EE"].ToString()))
                            {
                                // Same text comparison as above; the audit FIELDNAME is the row's
                                // own pay code and the values logged are frequencies.
                                if (lib.FormatString(htrxrd.AMT_EE, "0.00").Trim()
                                    != dtRD.Rows[RowRDIndex]["AMT_EE"].ToString().Trim())
                                {
                                    if (audit != null
                                            && audit.RowCount > 0)
                                    {
                                        audit.ClearDataSet();
                                    }

                                    audit.AddNew();

                                    audit.TABLENAME = "P_HTRX";
                                    audit.FIELDNAME = htrxrd.PAYCODE;
                                    audit.OLD_VALUE = lib.FormatString(htrxrd.FREQUENCY, "0.00");
                                    audit.NEW_VALUE = dtRD.Rows[RowRDIndex]["FREQUENCY"].ToString();
                                    audit.USERID = UserID;
                                    audit.TRANSTAMP = System.DateTime.Now;
                                    audit.EMP_NO = EMPCODE;
                                    audit.OP = "UPDATE";
                                    audit.OP_DESC = "UPDATE RESTDAY ON P_HTRX";
                                    audit.OTHER_DESC = "RATE: " + dtRD.Rows[RowRDIndex]["RATE"].ToString();
                                    audit.PERIOD = PERIOD;
                                    audit.CYCLE = CYCLE;
                                    audit.Save();
                                }
                            }

                            // Same two-step rounding as the other detail rows; the FREQUENCY
                            // conversion on the next line throws on empty or non-numeric text.
                            htrxrd.AMT_EE = (lib.isNumeric(dtRD.Rows[RowRDIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(Math.Round(Math.Round(Convert.ToDouble(dtRD.Rows[RowRDIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)) : htrxrd.AMT_EE);
                            htrxrd.FREQUENCY = Convert.ToDouble(dtRD.Rows[RowRDIndex]["FREQUENCY"]);

                            // Unmatched rest-day rows skip this Save and stay as stored.
                            htrxrd.Save(1);
                        }

                        htrxrd.MoveNext();
                    }
                }
                #endregion

                #region MODIFY PAY: Shift

                // update all sf
                if (htrxsf.LoadByKey(this.PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Shift rows follow the same matching, update and audit rules as rest days,
                    // against dtShift.
                    htrxsf.Rewind();

                    for (var i = 0; i < htrxsf.RowCount; i++)
                    {
                        int RowSFIndex = -1;

                        for (int j = 0; j < dtShift.Rows.Count; j++)
                        {
                            if (dtShift.Rows[j]["PAYCODE"].ToString().Trim() == htrxsf.PAYCODE.Trim())
                            {
                                RowSFIndex = j;
                                break;
                            }
                        }

                        if (RowSFIndex >= 0)
                        {
                            htrxsf.ID = htrxsf.ID;
                            htrxsf.PERIOD = htrxsf.PERIOD;
                            htrxsf.CYCLE = htrxsf.CYCLE;
                            htrxsf.EMPCODE = htrxsf.EMPCODE;
                            htrxsf.NO = htrxsf.NO;
                            htrxsf.PAYCODE = htrxsf.PAYCODE;
                            htrxsf.RATE = (lib.isNumeric(dtShift.Rows[RowSFIndex]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dtShift.Rows[RowSFIndex]["RATE"]) : htrxsf.RATE);
                            htrxsf.FACTOR = htrxsf.FACTOR;
                            htrxsf.OT_TYPE = htrxsf.OT_TYPE;
                            htrxsf.DESCR = htrxsf.DESCR;
                            htrxsf.CATEGORY = htrxsf.CATEGORY;
                            htrxsf.COMPANY = htrxsf.COMPANY;
                            htrxsf.COSTCENTER = htrxsf.COSTCENTER;
                            htrxsf.DEPARTMENT = htrxsf.DEPARTMENT;

                            // Currency codes, employer amount and exchange rate are assigned their
                            // stored values, so a shift edit changes only rate, trial flag, amount
                            // and frequency.
                            htrxsf.SCURR_CODE = htrxsf.SCURR_CODE;
                            htrxsf.AMT_ER = htrxsf.AMT_ER;
                            htrxsf.FCURR_CODE = htrxsf.FCURR_CODE;
                            htrxsf.EXCHANGE_RATE = htrxsf.EXCHANGE_RATE;

                            htrxsf.BATCH_GROUP = htrxsf.BATCH_GROUP;
                            htrxsf.ID = htrxsf.ID;
                            htrxsf.TRIAL_RUN = this.TRIALMODE.ToString();
                            htrxsf.CPFREFERENCE = htrxsf.CPFREFERENCE;


                            if (dtShift.Rows[RowSFIndex]["AMT_EE"] != null
                                && !string.IsNullOrEmpty(dtShift.Rows[RowSFIndex]["AMT_EE"].ToString()))
                            {
                                if (lib.FormatString(htrxsf.AMT_EE, "0.00").Trim()
                                    != dtShift.Rows[RowSFIndex]["AMT_EE"].ToString().Trim())
                                {
                                    if (audit != null
                                            && audit.RowCount > 0)
                                    {
                                        audit.ClearDataSet();
                                    }

                                    audit.AddNew();

                                    audit.TABLENAME = "P_HTRX";
                                    audit.FIELDNAME = htrxsf.PAYCODE; ;
                                    audit.OLD_VALUE = lib.FormatString(htrxsf.FREQUENCY, "0.00");
                                    audit.NEW_VALUE = dtShift.Rows[RowSFIndex]["FREQUENCY"].ToString();
                                    audit.USERID = UserID;
                                    audit.TRANSTAMP = System.DateTime.Now;
                                    audit.EMP_NO = EMPCODE;
                                    audit.OP = "UPDATE";
                                    audit.OP_DESC = "UPDATE SHIFT ON P_HTRX";
                                    audit.OTHER_DESC = "RATE: " + dtShift.Rows[RowSFIndex]["RATE"].ToString();
                                    audit.PERIOD = PERIOD;
                                    audit.CYCLE = CYCLE;
                                    audit.Save();
                                }
                            }


                            // Same rounding rule; a non-numeric session amount keeps the stored
                            // shift amount.
                            htrxsf.AMT_EE = (lib.isNumeric(dtShift.Rows[RowSFIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(Math.Round(Math.Round(Convert.ToDouble(dtShift.Rows[RowSFIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)) : htrxsf.AMT_EE);
                            htrxsf.FREQUENCY = Convert.ToDouble(dtShift.Rows[RowSFIndex]["FREQUENCY"]);

                            htrxsf.Save(1);
                        }

                        htrxsf.MoveNext();
                    }
                }
                #endregion

                // Commits the audit, detail, allowance and BASIC writes made above on TRANSACTIONS
                // in one step.
                TRANSACTIONS.Commit();

            }
            catch (Exception e)
            {
                // Unlike the first catch, this one does not return: after the rollback the
                // connection is still ended and the recalculation, refresh and success box below
                // still run.
                sSaveMessage = e.Message.ToString().Replace("\n", "") + "; ";
                TRANSACTIONS.Rollback();
            }

            // Adapter references are dropped before the connection they were built on is ended.
            htrxnd = null;
            htrxnh = null;
            htrxas = null;
            htrxot = null;
            htrxaw = null;
            htrxrd = null;
            htrxsf = null;

            // Ends the edit connection before PAYROLL_MAIN runs; processobj is built from the
            // database name, user and server, not from the page's connection.
            EndConnection();


            TIMING = System.DateTime.Now - STARTTIME;
            // Closes the stage covering the detail, allowance and BASIC writes and the commit or
            // rollback.
            dTimedResults.Append("THIRD TIMED GROUP (UPDATE ALL FROM GRID DATA): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");

            STARTTIME = System.DateTime.Now;


            // processobj reprocesses the single employee after the save, using the page's period
            // and cycle.
            PAYROLL_MAIN processobj = new PAYROLL_MAIN(PERIOD, CYCLE, this._sDBName, this._sUser, this._sUserId, this._sServer);
            // Reload and recalc flags are off and TRIAL_RUN is false whatever TRIALMODE is; a
            // trial bonus run is chosen through CTYPE BONUSTRIAL below.
            processobj.RELOADBASIC = false;
            processobj.RECALC = false;
            processobj.CTYPE = "";
            processobj.TRIAL_RUN = false;

            // Encryption, multi-currency and currency-PO settings are copied from the session, so
            // reprocessing uses the same settings as the page.
            processobj.ISENCRYPT = EPayrollSession.IsEncrypt;
            processobj.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            processobj.IsCurrencyPO = EPayrollSession.IsCurrencyPO;

            // Uses the same batch text box value that was written into BATCH_GROUP for the new
            // allowance rows.
            processobj.BATCH_GROUP = this.txtBatch.Text;

            processobj.IS_PROCESS = false;
            // The country comes from the session token when the token exists and its Country is
            // neither null nor empty; otherwise the next branch uses "SINGAPORE".
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
            {
                processobj.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
            }
            else
            {
                processobj.COUNTRY = "SINGAPORE";
            }

            processobj.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;

            //PROCESS THE EMPLOYEE PAY
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                // Dispatch: cycle "B" with TRIALMODE 'T' gives CTYPE BONUSTRIAL and ProcessBonus;
                // any other "B" gives BONUS; "S" gives SPECIAL with Process; every other cycle
                // runs Process with CTYPE left as "". Example: CYCLE " B " trims to "B" and, with
                // TRIALMODE 'T', runs ProcessBonus as BONUSTRIAL.
                processobj.CTYPE = "BONUSTRIAL";
                processobj.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                processobj.CTYPE = "BONUS";
                processobj.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                processobj.CTYPE = "SPECIAL";
                processobj.Process(EMPCODE);
            }
            else
            {
                processobj.Process(EMPCODE);
            }
            // SCRIPT_RUN is read from processobj after the first pass; when both it and
            // SCRIPT_EMP_RUN are true, the same dispatch runs a second time for the employee.
            if (processobj.SCRIPT_RUN && SCRIPT_EMP_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    processobj.CTYPE = "BONUSTRIAL";
                    processobj.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    processobj.CTYPE = "BONUS";
                    processobj.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    processobj.CTYPE = "SPECIAL";
                    processobj.Process(EMPCODE);
                }
                else
                {
                    processobj.Process(EMPCODE);
                }
            }
            //Close connection
            processobj.CONNECTIONS.Close();

            TIMING = System.DateTime.Now - STARTTIME;
            // Closes the stage covering both reprocessing passes and closing processobj's
            // connection.
            dTimedResults.Append("FOURTH TIMED GROUP (RE-PROCESS COMPLETE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");

            STARTTIME = System.DateTime.Now;


            lib = new Library();
            // InitializeGrid runs before the basic amount is read from the allowance session
            // table.
            InitializeGrid();

            double dAmountBasic;

            // dAmountBasic is the first allowance row's AMT_EE only when that row's PAYCODE is
            // exactly "BASIC" with no trimming; otherwise, or when the amount is empty or not
            // numeric, it is 0. Example: a first row BASIC "3500" gives 3500, while a first row
            // with another code gives 0 even if BASIC comes later.
            dAmountBasic =
                (Session["tblAllowance"] != null
                    && ((DataTable)Session["tblAllowance"]).Rows.Count > 0
                    && ((DataTable)Session["tblAllowance"]).Rows[0]["PAYCODE"] != null
                    && ((DataTable)Session["tblAllowance"]).Rows[0]["PAYCODE"].ToString() == "BASIC" ?
                        (((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"] != null
                            && !string.IsNullOrEmpty(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString())
                            && lib.isNumeric(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString(), NumberStyles.Float) ?
                            Convert.ToDouble(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) : 0) : 0);


            
            // Opens the connection used for the turbo copy back, the refresh, the audit entries
            // and the message-log read; EndConnection closes it near the end.
            NewConnection(false);

            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                // RunObj's DB helper still pointed at the connection ended before reprocessing, so
                // it is rebound to the new one first.
                RunObj.DB.dbConn = CONNECTIONS;
                RunObj.DB.dbTrans = TRANSACTIONS;
                RunObj.DB.TRANSACTIONS = TRANSACTIONS;

                {
                    // Called after reprocessing, only when the turbo setting is "1"; it is paired
                    // with SetDataToP_HtrxTrax at the start.
                    RunObj.SetDataToP_Htrx(EMPCODE, PERIOD, true, true);

                }
            }



            // Refresh runs before GetBasicSalary, so the new basic is read after the
            // recalculation.
            this.Refresh();

            #region Display Audit Trail

            double dNewBasicSalary;
            // Example: dAmountBasic 3500 and a new basic of 3600 write one UPDATE audit entry with
            // "3500" and "3600"; equal values write none.
            dNewBasicSalary = GetBasicSalary();

            if (dAmountBasic != dNewBasicSalary)
            {
                auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);

                auditmain.Generate("P_HTRX", "BASIC", dAmountBasic.ToString(), dNewBasicSalary.ToString(), UserID, System.DateTime.Now, EMPCODE, "UPDATE", "UPDATE BASIC SALARY ON P_HTRX", "MODIFY PAY UPDATE", PERIOD, CYCLE);

                auditmain = null;
            }
            #endregion


            // One SAVE entry is written on every run that gets this far, including runs where the
            // detail block rolled back.
            auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);

            auditmain.Generate("P_HTRX", "SAVE MODIFY PAY BONUS", "", "", UserID, System.DateTime.Now, EMPCODE, "SAVE", "SAVE OPERATION PERFORMED ON P_HTRX", "MODIFY PAY BONUS", PERIOD, CYCLE);

            auditmain = null;

            // Updates the page display after the audit entries are written.
            RefreshDisplay();


            TIMING = System.DateTime.Now - STARTTIME;
            // Closes the stage covering the refresh and the audit entries.
            dTimedResults.Append("FIFTH TIMED GROUP (REFRESH COMPLETE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = System.DateTime.Now;

            // The new-allowance button is enabled again once the save has finished.
            btnNewAllow.Enabled = true;


            // RunObj is created only if it is null, then bound to the new connection, because its
            // earlier binding was to the connection ended before reprocessing.
            RunObj = (RunObj == null ? new PayrollRunAdapter() : RunObj);

            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            // The start read passed true and this one passes false; the two IDs are then compared
            // to find new log entries.
            iNewMessageLogID = RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);

            if (iNewMessageLogID > iMessageLogID)
            {
                // Fetches the log entries for this period and cycle from the baseline ID onward.
                DataTable dtMessages = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);

                string sMSGList = string.Empty;
                string sMSG = string.Empty;

                for (int i = 0; dtMessages != null && i < dtMessages.Rows.Count; i++)
                {
                    // An empty or null MSG adds nothing but the "; " separator. Example: messages
                    // "A" and "" build "A; ; ".
                    sMSG = (dtMessages.Rows[i]["MSG"] != null && !string.IsNullOrEmpty(dtMessages.Rows[i]["MSG"].ToString()) ? dtMessages.Rows[i]["MSG"].ToString() : "");
                    sMSGList = sMSGList + sMSG + "; ";
                }

                if (!string.IsNullOrEmpty(sMSGList))
                {
                    // Log text is appended after any saved exception message, so both can appear
                    // together.
                    sSaveMessage = sSaveMessage + sMSGList;
                }
            }

            //CLOSE CONNECTIONS
            EndConnection();

            TIMING = System.DateTime.Now - STARTTIME;
            // Closes the stage covering the log read and the final EndConnection.
            dTimedResults.Append("SIXTH TIMED GROUP (ENDING): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");

            STARTTIME = System.DateTime.Now;

            processobj = null;

            // The success box is shown on every run that reaches this point; sSaveMessage is not
            // passed to it.
            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
        }





        #endregion
    }
}
