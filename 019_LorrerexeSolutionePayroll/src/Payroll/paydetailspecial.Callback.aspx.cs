/*
 * Saves one employee's edited pay details for the current period and cycle, then reruns the
 * payroll calculation and reloads the page data. The first phase runs SaveAllowance and writes
 * audit records for changed and deleted allowances. The second phase writes the session grid
 * tables (NPL, absent, overtime, allowance, rest day and shift) back to the stored transaction
 * rows, inside the same transaction the first phase opened, and commits once at the end. A failure
 * in the first phase rolls back and returns "-1". A failure in the second phase rolls back, but
 * processing still continues. PAYROLL_MAIN then recalculates according to the cycle, a fresh
 * connection is opened for Refresh, and audits for the basic salary and the save are written. Any
 * new message-log entries are appended to sSaveMessage, and the elapsed time of each phase is
 * appended to dTimedResults through the shared STARTTIME and TIMING fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

using System.Windows.Forms;

using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.DbUtil;


using Aspose.Cells;

using System.Globalization;    // for providing default CultureInfo

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage, ICallbackEventHandler
    {

        /******************** FOR CALLBACK ********************/
        /// <summary>
        /// Re-Calculates the Paydetail Special
        /// </summary>
        /// <returns></returns>
        public string GetCallbackResult()
        {
            /* Variable declarations */
            Library oLibrary = new Library();

            /* Initialize message log variable */
            sSaveMessage = "Data Saved Successfully! ...";

            /* Timing */
            STARTTIME = System.DateTime.Now;

            /* Opens database connection and transaction */
            NewConnection(true);
            /* Get the Message Log ID for display */
            RunObj = (RunObj == null) ? new PayrollRunAdapter() : RunObj;
            // RunObj is reused if one already exists. Pointing it and its DB helper at the
            // connection and transaction opened by NewConnection(true) makes the message-log
            // lookup below run on that same connection and transaction.
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            ((DbConnect)RunObj.DB).dbConn = CONNECTIONS;
            ((DbConnect)RunObj.DB).dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            // Reads the latest PROCESS message-log ID for this period and cycle before anything is
            // saved. This is the baseline that the ID read near the end is compared with, so only
            // messages logged after this point are added to the result text.
            iMessageLogID = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);

            // The elapsed time is shown by component. For example, a span of 75,250 ms appends "1
            // min(s) 15 sec(s) 250 milli(s)". STARTTIME is reset after each group, so every label
            // measures only its own block.
            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("FIRST TIMED GROUP (INITIALIZE): " + TIMING.Minutes.ToString() + " min(s) "
                                 + TIMING.Seconds.ToString() + " sec(s) "
                                 + TIMING.Milliseconds.ToString() + " milli(s) \n");

            /* Timing */
            STARTTIME = System.DateTime.Now;

            // In the first phase, any exception (including one from SaveAllowance) rolls back the
            // open transaction, ends the connection and returns "-1". The grid updates and the
            // recalculation are then never reached.
            try
            {
                /* Gets tables */
                DataTable tblDeleted = (DataTable)Session["tbldeletedallow"];
                // Both tables come from session state. The allowance table here is the same
                // session object that is read again later as tblAllowance, so changes made through
                // one variable are seen through the other.
                DataTable tblAllow = (DataTable)Session["tblAllowance"];

                /* Save the Allowance table */
                SaveAllowance();

                /* Timing */
                TIMING = System.DateTime.Now - STARTTIME;
                // Covers only SaveAllowance, because STARTTIME was reset just before the try
                // block.
                dTimedResults.Append("SECOND TIMED GROUP (SAVE ALLOWANCE): " + TIMING.Minutes.ToString() + " min(s) "
                                     + TIMING.Seconds.ToString() + " sec(s) "
                                     + TIMING.Milliseconds.ToString() + " milli(s) \n");

                /* Timing */
                STARTTIME = System.DateTime.Now;

                /* Declare variables */
                double OldValue;
                double Value = 0;
                string LastOp = "";
                /* Create an audit record */
                for (int t = 0; t < tblAllow.Rows.Count; t++)
                {
                    // A cell counts as a number only when it is non-empty and passes isNumeric
                    // with NumberStyles.Float. A DBNull cell gives an empty string from ToString,
                    // so null, blank and non-numeric values all become 0. Example: OLDVALUE "abc"
                    // and AMT_EE "" both give 0, so that row is not audited.
                    OldValue = tblAllow.Rows[t]["OLDVALUE"] != null &&
                               !string.IsNullOrEmpty(tblAllow.Rows[t]["OLDVALUE"].ToString()) &&
                               oLibrary.isNumeric(tblAllow.Rows[t]["OLDVALUE"].ToString(), NumberStyles.Float) ?
                                Convert.ToDouble(tblAllow.Rows[t]["OLDVALUE"].ToString()) : 0;

                    Value = tblAllow.Rows[t]["AMT_EE"] != null &&
                            !string.IsNullOrEmpty(tblAllow.Rows[t]["AMT_EE"].ToString()) &&
                            oLibrary.isNumeric(tblAllow.Rows[t]["AMT_EE"].ToString(), NumberStyles.Float) ?
                            Convert.ToDouble(tblAllow.Rows[t]["AMT_EE"].ToString()) : 0;

                    // A blank or DBNull LASTOP becomes "NORMAL". Rows with no pending operation
                    // can therefore still be audited when their amount changed.
                    LastOp = tblAllow.Rows[t]["LASTOP"] != null &&
                               !string.IsNullOrEmpty(tblAllow.Rows[t]["LASTOP"].ToString()) ?
                               tblAllow.Rows[t]["LASTOP"].ToString() :
                               "NORMAL";

                    // Only amount changes on rows not marked as inserts are audited. LASTOP is
                    // upper-cased and trimmed first. Example: OLDVALUE "100", AMT_EE "120.5" and
                    // LASTOP "" compare 100 against 120.5 under "NORMAL", so an UPDATE record is
                    // written. A LASTOP of " insert" becomes "INSERT" and the row is skipped.
                    if (OldValue != Value && LastOp.ToUpper().Trim() != "INSERT")
                    {
                        // A new AUDIT object on the page connection and transaction is created for
                        // each record and released right after Generate.
                        auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);

                        // The record stores the raw OLDVALUE and AMT_EE cell text, not the parsed
                        // numbers, along with the user, employee, period and cycle.
                        auditmain.Generate("P_HTRX",
                                           tblAllow.Rows[t]["PAYCODE"].ToString(),
                                           tblAllow.Rows[t]["OLDVALUE"].ToString(),
                                           tblAllow.Rows[t]["AMT_EE"].ToString(),
                                           UserID,
                                           System.DateTime.Now,
                                           EMPCODE,
                                           "UPDATE",
                                           "UPDATE ALLOWANCE ON P_HTRX",
                                           "MODIFY PAY UPDATE",
                                           PERIOD,
                                           CYCLE);

                        auditmain = null;
                    }
                }

                /* Timing */
                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (UPDATE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) "
                                     + TIMING.Seconds.ToString() + " sec(s) "
                                     + TIMING.Milliseconds.ToString() + " milli(s) \n");

                /* Timing */
                STARTTIME = System.DateTime.Now;
                /* Store tbldeletedallow audit for deletion */
                for (int t = 0; t < tblDeleted.Rows.Count; t++)
                {
                    // Every row of the deleted-allowance session table gets a DELETE audit record,
                    // with no value comparison. An empty table writes nothing.
                    auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
                    auditmain.Generate("P_HTRX",
                                       tblDeleted.Rows[t]["PAYCODE"].ToString(),
                                       tblDeleted.Rows[t]["OLDVALUE"].ToString(),
                                       tblDeleted.Rows[t]["AMT_EE"].ToString(),
                                       UserID,
                                       System.DateTime.Now,
                                       EMPCODE,
                                       "DELETE",
                                       "DELETE ALLOWANCE ON P_HTRX",
                                       "MODIFY PAY DELETE",
                                       PERIOD,
                                       CYCLE);
                    auditmain = null;
                }
                /* Timing */
                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (DELETE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) "
                                     + TIMING.Seconds.ToString() + " sec(s) "
                                     + TIMING.Milliseconds.ToString() + " milli(s) \n");

                /* Timing */
                STARTTIME = System.DateTime.Now;
            }
            catch (Exception)
            {
                // The transaction opened by NewConnection(true) is still open here, so rolling
                // back undoes whatever SaveAllowance and the audit loops wrote before the failure.
                TRANSACTIONS.Rollback();
                EndConnection();
                // "-1" is the callback result for a failure in the first phase. sSaveMessage still
                // holds the initial success text at this point.
                return "-1";
            }

            /* Initialize message and flags */
            lblMessages.Text = "";
            // These are fallback organisation codes for the inserted allowance rows. They stay
            // empty when no employee profile is found below.
            string sCompanyCode = "";
            string sDeptCode = "";
            string sCatCode = "";
            string sCostCenter = "";
            // Clears the row-editing flag in session state before the grid data is written back.
            Session["bRowEditing"] = false;

            //retrieve data from tables
            DataTable tblNPL = (DataTable)Session["tblNPL"];
            // These session tables hold the edited grid data. Each update loop below matches them
            // to stored rows by trimmed PAYCODE. A table missing from session throws at its first
            // Rows access, which sends control to the catch that rolls back this phase.
            DataTable tblOT = (DataTable)Session["tblOT"];
            DataTable tblAllowance = (DataTable)Session["tblAllowance"];
            DataTable tblD = (DataTable)Session["tbldeletedallow"];
            DataTable tblRD = (DataTable)Session["tblRD"];
            DataTable tblShift = (DataTable)Session["tblShift"];

            /* Data Access */
            audit                         = new _AUDIT(CONNECTIONS, TRANSACTIONS);
            // Each data-access object is built on the page connection and transaction. All grid
            // writes therefore commit together at the end of the try block, or roll back together
            // in its catch.
            _P_DTRXAS oP_DTRXAS           = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            _P_DTRXND oP_DTRXND           = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
            _P_DTRXNH oP_DTRXNH           = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            _P_DTRXOT oP_DTRXOT           = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW opDTRXAW            = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _P_DTRXRD oP_DTRXRD           = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            _P_DTRXSF oP_DTRXSF           = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            // In this method it is read only for PERIODSTARTDATE, which is the date passed to the
            // employee profile lookup.
            COMPUTATIONS oCOMPUTATION     = new COMPUTATIONS(EMPCODE.Trim(), CYCLE,PERIOD, CONNECTIONS, TRANSACTIONS);
            _EMP_PROS oEMP_PROS           = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);

            //Load employee's profile
            if (oEMP_PROS.LoadNearestAsc(EMPCODE, oCOMPUTATION.PERIODSTARTDATE))
            {
                // When a profile is found for the employee at the period start date, its company,
                // cost centre, department and category replace the empty fallbacks used for the
                // allowance rows.
                sCompanyCode = oEMP_PROS.COMPANYCODE;
                sCostCenter = oEMP_PROS.COST_CENTRE;
                sDeptCode = oEMP_PROS.DEPARTMENT;
                sCatCode = oEMP_PROS.CATEGORY;

            }

            // Second phase. For each stored table, the employee's rows are loaded for the period,
            // cycle and trial mode and walked with Rewind and MoveNext. For each row, the first
            // grid row with the same trimmed PAYCODE is found, then the row is updated and saved.
            // Stored rows with no matching grid row are left unchanged.
            try
            {
                // update absent, npl 
                if (oP_DTRXND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // The loop runs RowCount times. The MoveNext at the end of each iteration runs
                    // whether or not a grid row matched, which moves the cursor on to the next
                    // stored row.
                    oP_DTRXND.Rewind();
                    for (int v = 0; v < oP_DTRXND.RowCount; v++)
                    {
                        int iRowIndex = -1;
                        for (int r = 0; r < tblNPL.Rows.Count; r++)
                        {
                            // The NPL grid holds daily, hourly and absent rows together, so daily
                            // rows are matched on TABLETYPE "NPLDAILY" as well as PAYCODE. Only
                            // the first match is used, so a later grid row with the same type and
                            // PAYCODE is ignored.
                            if (tblNPL.Rows[r]["TABLETYPE"].ToString().Trim() == "NPLDAILY" &&
                                tblNPL.Rows[r]["PAYCODE"].ToString().Trim() == oP_DTRXND.PAYCODE.Trim())
                            {
                                iRowIndex = r;
                                break;
                            }
                        }

                        // iRowIndex stays -1 when no grid row matched, so the stored row is
                        // neither changed nor saved.
                        if (iRowIndex >= 0)
                        {
                            oP_DTRXND.ID = oP_DTRXND.ID;
                            oP_DTRXND.PERIOD = oP_DTRXND.PERIOD;
                            oP_DTRXND.CYCLE = oP_DTRXND.CYCLE;
                            oP_DTRXND.EMPCODE = oP_DTRXND.EMPCODE;
                            oP_DTRXND.PAYCODE = oP_DTRXND.PAYCODE;
                            // The grid RATE is used only when it parses as a float number.
                            // Otherwise the stored rate is kept.
                            oP_DTRXND.RATE = Convert.ToDouble(oLibrary.isNumeric(tblNPL.Rows[iRowIndex]["RATE"].ToString(), NumberStyles.Float) ? tblNPL.Rows[iRowIndex]["RATE"] : oP_DTRXND.RATE);
                            oP_DTRXND.BATCH_GROUP = oP_DTRXND.BATCH_GROUP;
                            // TRIAL_RUN is stored as the text of the page's TRIALMODE character.
                            oP_DTRXND.TRIAL_RUN = TRIALMODE.ToString();

                            //if audit performed
                            if (tblNPL.Rows[iRowIndex]["AMT_EE"] != null &&
                                !string.IsNullOrEmpty(tblNPL.Rows[iRowIndex]["AMT_EE"].ToString()) &&
                                oLibrary.FormatString(oP_DTRXND.AMT_EE, "0.00").Trim() != tblNPL.Rows[iRowIndex]["AMT_EE"].ToString().Trim())
                            {
                                // The shared audit object is emptied before AddNew, so each Save
                                // writes only this record. The block runs only when the grid
                                // AMT_EE is non-empty and its trimmed text differs from the stored
                                // amount formatted with "0.00".
                                if (audit != null && audit.RowCount > 0) { audit.ClearDataSet(); }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "NPL DAILY";
                                // The record holds the stored FREQUENCY as OLD_VALUE and the grid
                                // FREQUENCY as NEW_VALUE, with the grid rate in OTHER_DESC.
                                audit.OLD_VALUE = oLibrary.FormatString(oP_DTRXND.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[iRowIndex]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = oP_DTRXND.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE NPL DAILY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[iRowIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();
                            }

                            // Clears the pending-operation marker on the session grid row once the
                            // row has been handled.
                            tblNPL.Rows[iRowIndex]["LASTOP"] = "";
                            // FREQUENCY is converted without a numeric check. An empty or
                            // non-numeric grid value throws here, and the catch at the end of this
                            // phase then rolls back every write made so far.
                            oP_DTRXND.FREQUENCY = Convert.ToDouble(tblNPL.Rows[iRowIndex]["FREQUENCY"]);
                            // The amount is rounded to three decimals away from zero, then to two
                            // decimals to even. Example: 10.1249 becomes 10.125 and then 10.12,
                            // while 10.1376 becomes 10.138 and then 10.14. A non-numeric amount
                            // keeps the stored value.
                            oP_DTRXND.AMT_EE = oLibrary.isNumeric(tblNPL.Rows[iRowIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble((Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[iRowIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven))) : oP_DTRXND.AMT_EE;
                            // Persists the updated current row. The audit record above was saved
                            // separately through the audit object.
                            oP_DTRXND.Save(1);
                        }

                        // Advances to the next stored row whether or not this one was updated.
                        oP_DTRXND.MoveNext();
                    }
                }

                if (oP_DTRXNH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // This is the same pass for the hourly NPL rows, matched on TABLETYPE
                    // "NPLHOUR". The amount and frequency come straight from the grid row, so
                    // assigning AMT_EE before FREQUENCY gives the same result as the daily pass.
                    oP_DTRXNH.Rewind();
                    for (int v = 0; v < oP_DTRXNH.RowCount; v++)
                    {
                        int iRowIndex = -1;
                        for (int r = 0; r < tblNPL.Rows.Count; r++)
                        {
                            // Only the first grid row with type "NPLHOUR" and this PAYCODE is
                            // used.
                            if (tblNPL.Rows[r]["TABLETYPE"].ToString().Trim() == "NPLHOUR" &&
                                tblNPL.Rows[r]["PAYCODE"].ToString().Trim() == oP_DTRXNH.PAYCODE.Trim())
                            {
                                iRowIndex = r; break;
                            }
                        }

                        if (iRowIndex >= 0)
                        {
                            oP_DTRXNH.ID = oP_DTRXNH.ID;
                            oP_DTRXNH.PERIOD = oP_DTRXNH.PERIOD;
                            oP_DTRXNH.CYCLE = oP_DTRXNH.CYCLE;
                            oP_DTRXNH.EMPCODE = oP_DTRXNH.EMPCODE;
                            oP_DTRXNH.PAYCODE = oP_DTRXNH.PAYCODE;
                            // The grid rate is used when numeric. Otherwise the stored hourly rate
                            // is kept.
                            oP_DTRXNH.RATE = Convert.ToDouble(oLibrary.isNumeric(tblNPL.Rows[iRowIndex]["RATE"].ToString(), NumberStyles.Float) ? tblNPL.Rows[iRowIndex]["RATE"] : oP_DTRXNH.RATE);
                            oP_DTRXNH.BATCH_GROUP = oP_DTRXNH.BATCH_GROUP;
                            oP_DTRXNH.TRIAL_RUN = TRIALMODE.ToString();

                            //if audit performed
                            if (tblNPL.Rows[iRowIndex]["AMT_EE"] != null &&
                                !string.IsNullOrEmpty(tblNPL.Rows[iRowIndex]["AMT_EE"].ToString()) &&
                                oLibrary.FormatString(oP_DTRXNH.AMT_EE, "0.00").Trim() != tblNPL.Rows[iRowIndex]["AMT_EE"].ToString().Trim())
                            {
                                // Writes one audit record for the hourly row when the grid amount
                                // text differs from the stored amount formatted with "0.00".
                                if (audit != null && audit.RowCount > 0) { audit.ClearDataSet(); }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "NPL HOURLY";
                                audit.OLD_VALUE = oLibrary.FormatString(oP_DTRXNH.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[iRowIndex]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = oP_DTRXNH.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE NPL HOURLY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[iRowIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();
                            }

                            tblNPL.Rows[iRowIndex]["LASTOP"] = "";
                            // Uses the same three-then-two decimal rounding as the daily rows. For
                            // example, 7.4951 becomes 7.495 and then 7.5 when the grid value is
                            // numeric.
                            oP_DTRXNH.AMT_EE = oLibrary.isNumeric(tblNPL.Rows[iRowIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble((Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[iRowIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven))) : oP_DTRXNH.AMT_EE;
                            // An empty or non-numeric FREQUENCY throws here, which rolls back the
                            // whole phase.
                            oP_DTRXNH.FREQUENCY = Convert.ToDouble(tblNPL.Rows[iRowIndex]["FREQUENCY"]);
                            oP_DTRXNH.Save(1);
                        }
                        oP_DTRXNH.MoveNext();
                    }
                }

                if (oP_DTRXAS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // This is the same pass for absent rows, matched on TABLETYPE "ABSENT" within
                    // the NPL grid.
                    oP_DTRXAS.Rewind();
                    for (int v = 0; v < oP_DTRXAS.RowCount; v++)
                    {

                        int iRowIndex = -1;
                        for (int r = 0; r < tblNPL.Rows.Count; r++)
                        {
                            // Daily, hourly and absent rows can share a PAYCODE, so the type check
                            // keeps each stored table paired with its own grid rows.
                            if (tblNPL.Rows[r]["TABLETYPE"].ToString().Trim() == "ABSENT" &&
                                tblNPL.Rows[r]["PAYCODE"].ToString().Trim() == oP_DTRXAS.PAYCODE.Trim())
                            {
                                iRowIndex = r;
                                break;
                            }
                        }

                        if (iRowIndex >= 0)
                        {

                            oP_DTRXAS.ID = oP_DTRXAS.ID;
                            oP_DTRXAS.PERIOD = oP_DTRXAS.PERIOD;
                            oP_DTRXAS.CYCLE = oP_DTRXAS.CYCLE;
                            oP_DTRXAS.EMPCODE = oP_DTRXAS.EMPCODE;
                            oP_DTRXAS.PAYCODE = oP_DTRXAS.PAYCODE;
                            oP_DTRXAS.RATE = Convert.ToDouble(oLibrary.isNumeric(tblNPL.Rows[iRowIndex]["RATE"].ToString(), NumberStyles.Float) ? tblNPL.Rows[iRowIndex]["RATE"] : oP_DTRXAS.RATE);
                            oP_DTRXAS.BATCH_GROUP = oP_DTRXAS.BATCH_GROUP;
                            oP_DTRXAS.TRIAL_RUN = TRIALMODE.ToString();

                            //if audit performed
                            if (tblNPL.Rows[iRowIndex]["AMT_EE"] != null &&
                                !string.IsNullOrEmpty(tblNPL.Rows[iRowIndex]["AMT_EE"].ToString()) &&
                                oLibrary.FormatString(oP_DTRXAS.AMT_EE, "0.00").Trim() != tblNPL.Rows[iRowIndex]["AMT_EE"].ToString().Trim())
                            {

                                // Writes one ABSENT audit record with the stored and grid
                                // frequencies and the grid rate.
                                if (audit != null && audit.RowCount > 0) { audit.ClearDataSet(); }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "ABSENT";
                                audit.OLD_VALUE = oLibrary.FormatString(oP_DTRXAS.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[iRowIndex]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = oP_DTRXAS.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE ABSENT ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[iRowIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();

                            }

                            tblNPL.Rows[iRowIndex]["LASTOP"] = "";
                            // Rounds the grid amount to two decimals in the same way as the NPL
                            // rows. A non-numeric amount keeps the stored value.
                            oP_DTRXAS.AMT_EE = oLibrary.isNumeric(tblNPL.Rows[iRowIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble((Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[iRowIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven))) : oP_DTRXAS.AMT_EE;
                            oP_DTRXAS.FREQUENCY = Convert.ToDouble(tblNPL.Rows[iRowIndex]["FREQUENCY"]);
                            oP_DTRXAS.Save(1);
                        }
                        oP_DTRXAS.MoveNext();
                    }
                }

                //update overtime
                if (oP_DTRXOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Overtime rows are matched on PAYCODE alone. The stored NO, FACTOR, OT_TYPE
                    // and DESCR stay as they are, and only rate, amount, frequency and trial flag
                    // come from the grid.
                    oP_DTRXOT.Rewind();
                    for (int v = 0; v < oP_DTRXOT.RowCount; v++)
                    {
                        int iRowIndex = -1;
                        for (int r = 0; r < tblOT.Rows.Count; r++)
                        {
                            if (tblOT.Rows[r]["PAYCODE"].ToString().Trim() == oP_DTRXOT.PAYCODE.Trim())
                            {
                                iRowIndex = r;
                                break;
                            }
                        }

                        if (iRowIndex >= 0)
                        {
                            oP_DTRXOT.ID = oP_DTRXOT.ID;
                            oP_DTRXOT.PERIOD = oP_DTRXOT.PERIOD;
                            oP_DTRXOT.CYCLE = oP_DTRXOT.CYCLE;
                            oP_DTRXOT.EMPCODE = oP_DTRXOT.EMPCODE;
                            oP_DTRXOT.NO = oP_DTRXOT.NO;
                            oP_DTRXOT.PAYCODE = oP_DTRXOT.PAYCODE;
                            // The grid rate is used only when it parses as a float number.
                            oP_DTRXOT.RATE = Convert.ToDouble(oLibrary.isNumeric(tblOT.Rows[iRowIndex]["RATE"].ToString(), NumberStyles.Float) ? tblOT.Rows[iRowIndex]["RATE"] : oP_DTRXOT.RATE);
                            oP_DTRXOT.FACTOR = oP_DTRXOT.FACTOR;
                            oP_DTRXOT.OT_TYPE = oP_DTRXOT.OT_TYPE;
                            oP_DTRXOT.DESCR = oP_DTRXOT.DESCR;
                            oP_DTRXOT.BATCH_GROUP = oP_DTRXOT.BATCH_GROUP;
                            oP_DTRXOT.TRIAL_RUN = TRIALMODE.ToString();

                            //if audit performed
                            if (tblOT.Rows[iRowIndex]["AMT_EE"] != null &&
                                !string.IsNullOrEmpty(tblOT.Rows[iRowIndex]["AMT_EE"].ToString()) &&
                                oLibrary.FormatString(oP_DTRXOT.AMT_EE, "0.00").Trim() != tblOT.Rows[iRowIndex]["AMT_EE"].ToString().Trim())
                            {
                                // Writes one OVERTIME audit record when the grid amount text
                                // differs from the formatted stored amount.
                                if (audit != null && audit.RowCount > 0) { audit.ClearDataSet(); }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "OVERTIME";
                                audit.OLD_VALUE = oLibrary.FormatString(oP_DTRXOT.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblOT.Rows[iRowIndex]["FREQUENCY"].ToString(); ;
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = oP_DTRXOT.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE OVERTIME ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblOT.Rows[iRowIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();

                            }

                            // Clears the pending-operation marker on the overtime grid row.
                            tblOT.Rows[iRowIndex]["LASTOP"] = "";
                            // Uses the same amount rounding as the other grids. For example,
                            // 55.5551 becomes 55.555 and then 55.56.
                            oP_DTRXOT.AMT_EE = oLibrary.isNumeric(tblOT.Rows[iRowIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble((Math.Round(Math.Round(Convert.ToDouble(tblOT.Rows[iRowIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven))) : oP_DTRXOT.AMT_EE;
                            oP_DTRXOT.FREQUENCY = Convert.ToDouble(tblOT.Rows[iRowIndex]["FREQUENCY"]);
                            // Persists the updated overtime row.
                            oP_DTRXOT.Save(1);
                        }
                        oP_DTRXOT.MoveNext();
                    }
                }
                #region ALLOWANCE
                //delete allowance by batchgroup / clear the grid if no records
                if (opDTRXAW != null && opDTRXAW.RowCount > 0) { opDTRXAW.ClearDataSet(); }
                // Allowances are replaced rather than updated. Every stored allowance row for this
                // key is deleted first, then each non-BASIC grid row is inserted below. When
                // LoadByKey finds nothing, only the inserts happen.
                if (opDTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    opDTRXAW.Rewind();
                    // t is fixed to the starting RowCount, so deleting rows inside the loop does
                    // not change the loop bound. Each deletion is saved at once with Save(0)
                    // before moving on.
                    for (int t = opDTRXAW.RowCount, i = 0; i < t; i++)
                    {

                        opDTRXAW.ID = opDTRXAW.ID;
                        opDTRXAW.DeleteCurrentRow();
                        opDTRXAW.Save(0);
                        opDTRXAW.MoveNext();
                    }
                }

                //save allowance grid
                for (int i = 0; i < tblAllowance.Rows.Count; i++)
                {
                    // BASIC is not inserted as an allowance row. The branch below updates it in
                    // place with SQL instead.
                    if (tblAllowance.Rows[i]["PAYCODE"].ToString().Trim() != "BASIC")
                    {
                        // Starts a new row on the same object whose stored rows were just deleted.
                        opDTRXAW.AddNew();
                        opDTRXAW.PERIOD = PERIOD;
                        opDTRXAW.CYCLE = CYCLE;
                        opDTRXAW.EMPCODE = EMPCODE;
                        // NO is 0 when the cell is DBNull, blank or non-numeric. Otherwise it is
                        // converted to an integer.
                        opDTRXAW.NO = tblAllowance.Rows[i]["NO"] != null &&
                                      !string.IsNullOrEmpty(tblAllowance.Rows[i]["NO"].ToString()) &&
                                      oLibrary.isNumeric(tblAllowance.Rows[i]["NO"].ToString(), NumberStyles.Float)
                                      ? Convert.ToInt32(tblAllowance.Rows[i]["NO"]) : 0;
                        opDTRXAW.PAYCODE = tblAllowance.Rows[i]["PAYCODE"].ToString().Trim();
                        opDTRXAW.SCURR_CODE = opDTRXAW.SCURR_CODE;

                        // A blank or DBNull amount stores 0. A non-blank, non-numeric amount keeps
                        // whatever AMT_EE the new row already had.
                        if (tblAllowance.Rows[i]["AMT_EE"] != null &&
                            tblAllowance.Rows[i]["AMT_EE"].ToString().Trim() != "")
                        {
                            opDTRXAW.AMT_EE = oLibrary.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ?
                                              Convert.ToDouble(tblAllowance.Rows[i]["AMT_EE"]) : opDTRXAW.AMT_EE;
                        }
                        else { opDTRXAW.AMT_EE = 0; }

                        opDTRXAW.AMT_ER = opDTRXAW.AMT_ER;

                        // Each organisation code keeps a non-blank value already on the row.
                        // Otherwise it takes the profile code loaded above, which is empty when no
                        // profile was found.
                        if (opDTRXAW.DEPARTMENT != null && opDTRXAW.DEPARTMENT.Trim() != "")
                        { opDTRXAW.DEPARTMENT = opDTRXAW.DEPARTMENT; }
                        else { opDTRXAW.DEPARTMENT = sDeptCode; }

                        if (opDTRXAW.COSTCENTER != null && opDTRXAW.COSTCENTER.Trim() != "")
                        { opDTRXAW.COSTCENTER = opDTRXAW.COSTCENTER; }
                        else { opDTRXAW.COSTCENTER = sCostCenter; }

                        if (opDTRXAW.CATEGORY != null && opDTRXAW.CATEGORY.Trim() != "")
                        { opDTRXAW.CATEGORY = opDTRXAW.CATEGORY; }
                        else { opDTRXAW.CATEGORY = sCatCode; }

                        if (opDTRXAW.COMPANY != null && opDTRXAW.COMPANY.Trim() != "")
                        { opDTRXAW.COMPANY = opDTRXAW.COMPANY; }
                        else { opDTRXAW.COMPANY = sCompanyCode; }

                        // The page-level CPFREFERENCE wins when it is non-empty. Otherwise the
                        // row's own value is kept.
                        opDTRXAW.CPFREFERENCE = !String.IsNullOrEmpty(CPFREFERENCE) ? CPFREFERENCE : opDTRXAW.CPFREFERENCE;
                        opDTRXAW.CPFTYPE = opDTRXAW.CPFTYPE;
                        // Both currency codes come from the grid. The earlier SCURR_CODE
                        // assignment is replaced here.
                        opDTRXAW.FCURR_CODE = tblAllowance.Rows[i]["FCURR_CODE"].ToString().Trim();
                        opDTRXAW.SCURR_CODE = tblAllowance.Rows[i]["SCURR_CODE"].ToString().Trim();

                        // A blank exchange rate stores 0. A non-blank value is converted without a
                        // numeric check, so text that cannot be converted throws and rolls back
                        // the phase.
                        if (tblAllowance.Rows[i]["EXCHANGE_RATE"] != null &&
                            tblAllowance.Rows[i]["EXCHANGE_RATE"].ToString().Trim() != "")
                        {
                            opDTRXAW.EXCHANGE_RATE = Convert.ToDouble(tblAllowance.Rows[i]["EXCHANGE_RATE"]);
                        }
                        else { opDTRXAW.EXCHANGE_RATE = 0; }

                        // Uses the same rules as AMT_EE: blank stores 0, and numeric text is
                        // converted.
                        if (tblAllowance.Rows[i]["FAMOUNT_EE"] != null &&
                            tblAllowance.Rows[i]["FAMOUNT_EE"].ToString().Trim() != "")
                        {
                            opDTRXAW.FAMOUNT_EE = oLibrary.isNumeric(tblAllowance.Rows[i]["FAMOUNT_EE"].ToString(), NumberStyles.Float) ?
                                                  Convert.ToDouble(tblAllowance.Rows[i]["FAMOUNT_EE"]) : opDTRXAW.FAMOUNT_EE;
                        }
                        else { opDTRXAW.FAMOUNT_EE = 0; }

                        opDTRXAW.FAMOUNT_ER = opDTRXAW.FAMOUNT_ER;

                        // A blank frequency stores 0. Non-numeric, non-blank text throws during
                        // conversion.
                        if (tblAllowance.Rows[i]["FREQUENCY"] != null &&
                            tblAllowance.Rows[i]["FREQUENCY"].ToString().Trim() != "")
                        {
                            opDTRXAW.FREQUENCY = Convert.ToDouble(tblAllowance.Rows[i]["FREQUENCY"]);
                        }
                        else { opDTRXAW.FREQUENCY = 0; }

                        // A blank rate stores 0, numeric text is converted, and other text keeps
                        // the row's existing rate.
                        if (tblAllowance.Rows[i]["RATE"] != null &&
                            tblAllowance.Rows[i]["RATE"].ToString().Trim() != "")
                        {
                            opDTRXAW.RATE = oLibrary.isNumeric(tblAllowance.Rows[i]["RATE"].ToString(), NumberStyles.Float) ?
                                            Convert.ToDouble(tblAllowance.Rows[i]["RATE"]) : opDTRXAW.RATE;
                        }
                        else { opDTRXAW.RATE = 0; }

                        opDTRXAW.FACTOR = opDTRXAW.FACTOR;
                        // A DBNull OT_TYPE gives an empty string through ToString, so the null
                        // check and ToString together cover both cases.
                        opDTRXAW.OT_TYPE = tblAllowance.Rows[i]["OT_TYPE"] != null ? tblAllowance.Rows[i]["OT_TYPE"].ToString().Trim() : "";
                        // The grid column is DESC, while the stored field is DESCR.
                        opDTRXAW.DESCR = tblAllowance.Rows[i]["DESC"].ToString().Trim();
                        opDTRXAW.SPLIT_AMT = tblAllowance.Rows[i]["SPLIT_AMT"].ToString().Trim();
                        opDTRXAW.DAY = opDTRXAW.DAY;
                        opDTRXAW.HOUR = opDTRXAW.HOUR;
                        opDTRXAW.HOURLYRATE = opDTRXAW.HOURLYRATE;
                        opDTRXAW.DAILYRATE = opDTRXAW.DAILYRATE;
                        opDTRXAW.DAILYAMT = opDTRXAW.DAILYAMT;
                        opDTRXAW.HOURLYAMT = opDTRXAW.HOURLYAMT;
                        opDTRXAW.CV_AMT_EE = opDTRXAW.CV_AMT_EE;
                        opDTRXAW.CV_AMT_ER = opDTRXAW.CV_AMT_ER;
                        // Every inserted allowance takes its batch group from the txtBatch text
                        // box, trimmed.
                        opDTRXAW.BATCH_GROUP = txtBatch.Text.Trim();
                        opDTRXAW.TRIAL_RUN = TRIALMODE.ToString();

                        //if audit performed
                        if (tblAllowance.Rows[i]["LASTOP"] != null &&
                            tblAllowance.Rows[i]["LASTOP"].ToString().Trim() != "")
                        {
                            // Create Audit
                            if (audit != null && audit.RowCount > 0) { audit.ClearDataSet(); }
                            // An audit record is written only for grid rows with a non-blank
                            // LASTOP, and OP records that value as given. NEW_VALUE is the grid
                            // AMT_EE formatted with "0.00", or "0.00" when the amount is not
                            // numeric.
                            audit.AddNew();
                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = opDTRXAW.PAYCODE.ToString();
                            audit.OLD_VALUE = tblAllowance.Rows[i]["OLDVALUE"].ToString();
                            audit.NEW_VALUE = oLibrary.FormatString(
                                              Convert.ToDouble(oLibrary.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ? tblAllowance.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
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

                        // Clears the marker so the session row no longer reads as pending, then
                        // inserts the allowance row with Save(0).
                        tblAllowance.Rows[i]["LASTOP"] = "";
                        opDTRXAW.Save(0);
                    }
                    else if (tblAllowance.Rows[i]["PAYCODE"].ToString().Trim() == "BASIC")
                    {
                        // Basic amount and frequency fall back to 0 when their cells are not
                        // numeric. Example: AMT_EE "3200" and FREQUENCY "" give 3200 and 0.
                        double basic = (oLibrary.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(tblAllowance.Rows[i]["AMT_EE"]) : 0;
                        double freq = (oLibrary.isNumeric(tblAllowance.Rows[i]["FREQUENCY"].ToString(), NumberStyles.Float)) ? Convert.ToDouble(tblAllowance.Rows[i]["FREQUENCY"]) : 0;

                        // SQL Script
                        Dictionary<string, object> lstCol = new Dictionary<string, object>();
                        // lstCol supplies the named values for the update below. The keys match
                        // the names that follow each GetParamSyntax() prefix in the statement.
                        lstCol.Add("EMPCODE", EMPCODE.Trim());
                        lstCol.Add("PERIOD", PERIOD.Trim());
                        lstCol.Add("CYCLE", CYCLE.Trim());
                        lstCol.Add("AMT_EE", basic);
                        lstCol.Add("FREQUENCY", freq);
                        lstCol.Add("TRIAL_RUN", TRIALMODE);

                        //if audit performed
                        if (tblAllowance.Rows[i]["LASTOP"] != null &&
                            tblAllowance.Rows[i]["LASTOP"].ToString().Trim() != "")
                        {
                            // Create Audit
                            if (audit != null && audit.RowCount > 0) { audit.ClearDataSet(); }
                            // Uses the same audit rule as the allowance rows, with FIELDNAME fixed
                            // to "BASIC".
                            audit.AddNew();
                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = "BASIC";
                            audit.OLD_VALUE = tblAllowance.Rows[i]["OLDVALUE"].ToString();
                            audit.NEW_VALUE = oLibrary.FormatString(
                                              Convert.ToDouble(oLibrary.isNumeric(tblAllowance.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ? tblAllowance.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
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

                        // Clears the marker before the update runs, in the same way as for the
                        // other allowance rows.
                        tblAllowance.Rows[i]["LASTOP"] = "";

                        // A separate DbConnect is bound to the page connection and transaction, so
                        // the BASIC update runs inside the same transaction as the grid writes.
                        DbConnect dbConnect  = new DbConnect();
                        dbConnect.dbConn     = CONNECTIONS;
                        dbConnect.dbTrans    = TRANSACTIONS;
                        dbConnect.DbSource   = 1;

                        try
                        {
                            // Updates only the stored BASIC wages row for this employee, period,
                            // cycle and trial flag. FREQUENCY and the key columns are bound from
                            // lstCol. AMT_EE is placed into the statement as the text returned by
                            // DoEncryptDecrypt for the basic amount.
                            dbConnect.ExecuteNonQuery("UPDATE P_HTRX SET " +
                                                      " AMT_EE =" + DoEncryptDecrypt(lstCol["AMT_EE"].ToString(), false) + ", " +
                                                      " FREQUENCY = " + dbConnect.GetParamSyntax() + "FREQUENCY " +
                                                      "WHERE PERIOD = " + dbConnect.GetParamSyntax() + "PERIOD " +
                                                      "  AND CYCLE = " + dbConnect.GetParamSyntax() + "CYCLE " +
                                                      "AND EMPCODE=" + dbConnect.GetParamSyntax() + "EMPCODE " +
                                                      "AND PAYCODE='BASIC' " +
                                                      "AND TRANSTYPE='WAGES' " +
                                                      "AND TRIAL_RUN=" + dbConnect.GetParamSyntax() + "TRIAL_RUN;", true, lstCol);
                        }
                        catch (Exception oExp_)
                        {
                            // A failure of this update only replaces sSaveMessage with the error
                            // text, with line breaks removed. It is not rethrown, so the remaining
                            // rows, the other grids and the commit still run.
                            sSaveMessage = oExp_.Message.ToString().Replace("\n", "") + "; ";
                        }
                    }
                }
                #endregion

                //update restday
                if (oP_DTRXRD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Rest-day rows are matched on PAYCODE alone. The stored factor, type,
                    // description, organisation codes, CPF reference and currency fields are kept
                    // as they are.
                    oP_DTRXRD.Rewind();
                    for (int v = 0; v < oP_DTRXRD.RowCount; v++)
                    {
                        int iRowIndex = -1;
                        for (int r = 0; r < tblRD.Rows.Count; r++)
                        {
                            if (tblRD.Rows[r]["PAYCODE"].ToString().Trim() == oP_DTRXRD.PAYCODE.Trim())
                            {
                                iRowIndex = r;
                                break;
                            }
                        }

                        if (iRowIndex >= 0)
                        {
                            oP_DTRXRD.ID = oP_DTRXRD.ID;
                            oP_DTRXRD.PERIOD = oP_DTRXRD.PERIOD;
                            oP_DTRXRD.CYCLE = oP_DTRXRD.CYCLE;
                            oP_DTRXRD.EMPCODE = oP_DTRXRD.EMPCODE;
                            oP_DTRXRD.NO = oP_DTRXRD.NO;
                            oP_DTRXRD.PAYCODE = oP_DTRXRD.PAYCODE;

                            // When the customised-company session setting equals the code tested
                            // here, a numeric grid rate is rounded to two decimals away from zero
                            // before storing. For example, 12.3456 becomes 12.35, and the second,
                            // to-even rounding leaves a two-decimal value unchanged.
                            if (EPayrollSession.Customize_Company == "TPL")
                            {
                                oP_DTRXRD.RATE = Convert.ToDouble(oLibrary.isNumeric(tblRD.Rows[iRowIndex]["RATE"].ToString(), NumberStyles.Float) ? (Math.Round(Math.Round(Convert.ToDouble(tblRD.Rows[iRowIndex]["RATE"]), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)) : oP_DTRXRD.RATE);
                            }
                            else
                            {
                                // For every other setting, a numeric grid rate is stored
                                // unrounded, and a non-numeric one keeps the stored rate.
                                oP_DTRXRD.RATE = Convert.ToDouble(oLibrary.isNumeric(tblRD.Rows[iRowIndex]["RATE"].ToString(), NumberStyles.Float) ? tblRD.Rows[iRowIndex]["RATE"] : oP_DTRXRD.RATE);
                            }

                            oP_DTRXRD.FACTOR = oP_DTRXRD.FACTOR;
                            oP_DTRXRD.OT_TYPE = oP_DTRXRD.OT_TYPE;
                            oP_DTRXRD.DESCR = oP_DTRXRD.DESCR;
                            oP_DTRXRD.CATEGORY = oP_DTRXRD.CATEGORY;
                            oP_DTRXRD.COMPANY = oP_DTRXRD.COMPANY;
                            oP_DTRXRD.COSTCENTER = oP_DTRXRD.COSTCENTER;
                            oP_DTRXRD.DEPARTMENT = oP_DTRXRD.DEPARTMENT;
                            oP_DTRXRD.BATCH_GROUP = oP_DTRXRD.BATCH_GROUP;
                            oP_DTRXRD.TRIAL_RUN = TRIALMODE.ToString();
                            oP_DTRXRD.CPFREFERENCE = oP_DTRXRD.CPFREFERENCE;
                            oP_DTRXRD.FCURR_CODE = oP_DTRXRD.FCURR_CODE;
                            oP_DTRXRD.EXCHANGE_RATE = oP_DTRXRD.EXCHANGE_RATE;

                            //if audit performed
                            if (tblRD.Rows[iRowIndex]["AMT_EE"] != null &&
                                !string.IsNullOrEmpty(tblRD.Rows[iRowIndex]["AMT_EE"].ToString()) &&
                                oLibrary.FormatString(oP_DTRXRD.AMT_EE, "0.00").Trim() != tblRD.Rows[iRowIndex]["AMT_EE"].ToString().Trim())
                            {
                                // Writes a RESTDAY audit record named after the row's PAYCODE when
                                // the grid amount text differs from the formatted stored amount.
                                if (audit != null && audit.RowCount > 0) { audit.ClearDataSet(); }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = oP_DTRXRD.PAYCODE;
                                audit.OLD_VALUE = oLibrary.FormatString(oP_DTRXRD.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblRD.Rows[iRowIndex]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE RESTDAY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblRD.Rows[iRowIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();

                            }
                            // Uses the same three-then-two decimal amount rounding as the other
                            // grids. For example, 80.1249 becomes 80.125 and then 80.12.
                            oP_DTRXRD.AMT_EE = oLibrary.isNumeric(tblRD.Rows[iRowIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble((Math.Round(Math.Round(Convert.ToDouble(tblRD.Rows[iRowIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven))) : oP_DTRXRD.AMT_EE;
                            oP_DTRXRD.FREQUENCY = Convert.ToDouble(tblRD.Rows[iRowIndex]["FREQUENCY"]);
                            // Persists the updated rest-day row.
                            oP_DTRXRD.Save(1);
                        }
                        oP_DTRXRD.MoveNext();
                    }
                }

                //update shift
                if (oP_DTRXSF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Shift rows are matched on PAYCODE alone, and every field except rate,
                    // amount, frequency and trial flag keeps its stored value.
                    oP_DTRXSF.Rewind();
                    for (int v = 0; v < oP_DTRXSF.RowCount; v++)
                    {
                        int iRowIndex = -1;
                        for (int r = 0; r < tblShift.Rows.Count; r++)
                        {
                            if (tblShift.Rows[r]["PAYCODE"].ToString().Trim() == oP_DTRXSF.PAYCODE.Trim())
                            {
                                iRowIndex = r;
                                break;
                            }
                        }

                        if (iRowIndex >= 0)
                        {
                            oP_DTRXSF.ID = oP_DTRXSF.ID;
                            oP_DTRXSF.PERIOD = oP_DTRXSF.PERIOD;
                            oP_DTRXSF.CYCLE = oP_DTRXSF.CYCLE;
                            oP_DTRXSF.EMPCODE = oP_DTRXSF.EMPCODE;
                            oP_DTRXSF.NO = oP_DTRXSF.NO;
                            oP_DTRXSF.PAYCODE = oP_DTRXSF.PAYCODE;
                            // The grid rate is used only when it parses as a float number.
                            oP_DTRXSF.RATE = Convert.ToDouble(oLibrary.isNumeric(tblShift.Rows[iRowIndex]["RATE"].ToString(), NumberStyles.Float) ? tblShift.Rows[iRowIndex]["RATE"] : oP_DTRXSF.RATE);
                            oP_DTRXSF.FACTOR = oP_DTRXSF.FACTOR;
                            oP_DTRXSF.OT_TYPE = oP_DTRXSF.OT_TYPE;
                            oP_DTRXSF.DESCR = oP_DTRXSF.DESCR;
                            oP_DTRXSF.CATEGORY = oP_DTRXSF.CATEGORY;
                            oP_DTRXSF.COMPANY = oP_DTRXSF.COMPANY;
                            oP_DTRXSF.COSTCENTER = oP_DTRXSF.COSTCENTER;
                            oP_DTRXSF.DEPARTMENT = oP_DTRXSF.DEPARTMENT;
                            oP_DTRXSF.SCURR_CODE = oP_DTRXSF.SCURR_CODE;
                            oP_DTRXSF.AMT_ER = oP_DTRXSF.AMT_ER;
                            oP_DTRXSF.FCURR_CODE = oP_DTRXSF.FCURR_CODE;
                            oP_DTRXSF.EXCHANGE_RATE = oP_DTRXSF.EXCHANGE_RATE;
                            oP_DTRXSF.BATCH_GROUP = oP_DTRXSF.BATCH_GROUP;
                            oP_DTRXSF.ID = oP_DTRXSF.ID;
                            oP_DTRXSF.TRIAL_RUN = TRIALMODE.ToString();
                            oP_DTRXSF.CPFREFERENCE = oP_DTRXSF.CPFREFERENCE;

                            //if audit performed
                            if (tblShift.Rows[iRowIndex]["AMT_EE"] != null &&
                                !string.IsNullOrEmpty(tblShift.Rows[iRowIndex]["AMT_EE"].ToString()) &&
                                oLibrary.FormatString(oP_DTRXSF.AMT_EE, "0.00").Trim() != tblShift.Rows[iRowIndex]["AMT_EE"].ToString().Trim())
                            {
                                // Writes a SHIFT audit record named after the row's PAYCODE when
                                // the grid amount text differs from the formatted stored amount.
                                if (audit != null && audit.RowCount > 0) { audit.ClearDataSet(); }
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = oP_DTRXSF.PAYCODE;
                                audit.OLD_VALUE = oLibrary.FormatString(oP_DTRXSF.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblShift.Rows[iRowIndex]["FREQUENCY"].ToString();
                                audit.USERID = UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE SHIFT ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblShift.Rows[iRowIndex]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();
                            }

                            // Uses the same amount rounding as the other grids. A non-numeric grid
                            // amount keeps the stored value.
                            oP_DTRXSF.AMT_EE = oLibrary.isNumeric(tblShift.Rows[iRowIndex]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble((Math.Round(Math.Round(Convert.ToDouble(tblShift.Rows[iRowIndex]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven))) : oP_DTRXSF.AMT_EE;
                            oP_DTRXSF.FREQUENCY = Convert.ToDouble(tblShift.Rows[iRowIndex]["FREQUENCY"]);

                            // Persists the updated shift row. The commit that follows the last
                            // loop then makes all writes of both phases permanent together.
                            oP_DTRXSF.Save(1);
                        }
                        oP_DTRXSF.MoveNext();
                    }
                }

                //COMMIT TRANSACTION
                TRANSACTIONS.Commit();
            }
            catch (Exception oExp)
            {
                // On any failure in the grid phase, the error text replaces sSaveMessage and the
                // whole transaction is rolled back, including the SaveAllowance and audit writes
                // from the first phase. The method still continues on to the recalculation.
                sSaveMessage = oExp.Message.ToString().Replace("\n", "") + "; ";
                TRANSACTIONS.Rollback();
            }

            oP_DTRXND       = null;
            oP_DTRXNH       = null;
            oP_DTRXAS       = null;
            oP_DTRXOT       = null;
            opDTRXAW        = null;
            oP_DTRXRD       = null;
            oP_DTRXSF       = null;

            /* Close database connection and transaction */
            EndConnection();

            /* Timing */
            TIMING = System.DateTime.Now - STARTTIME;
            // Measures everything from the end of the first phase through ending the connection.
            dTimedResults.Append("THIRD TIMED GROUP (UPDATE ALL FROM GRID DATA): " + TIMING.Minutes.ToString() + " min(s) "
                                 + TIMING.Seconds.ToString() + " sec(s) "
                                 + TIMING.Milliseconds.ToString() + " milli(s) \n");

            /* Timing */
            STARTTIME = System.DateTime.Now;

            //execute PAYROLL_MAIN script
            PAYROLL_MAIN somain = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            // The recalculation object is built from the stored database name, user and server,
            // and is closed separately afterwards. These flags copy session settings and switch
            // off basic reload, recalc and process mode.
            somain.ISENCRYPT = EPayrollSession.IsEncrypt;
            somain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            somain.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            somain.RELOADBASIC = false;
            somain.RECALC = false;
            somain.IS_PROCESS = false;

            // The casual-labour setting "1" selects the "CASUAL" type. Any other value leaves it
            // empty, and the bonus and special cycles below overwrite it.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                somain.CTYPE = "CASUAL";
            }
            else
            {
                somain.CTYPE = "";
            }

            // TRIAL_RUN is set to false here. TRIALMODE only decides whether a bonus cycle takes
            // the trial path below.
            somain.TRIAL_RUN = false;
            somain.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            somain.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            somain.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            // The recalculation uses the untrimmed batch text, while the inserted allowance rows
            // stored the trimmed text.
            somain.BATCH_GROUP = txtBatch.Text;
            somain.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;

            // The country comes from the session token when one exists with a non-empty Country.
            // Otherwise "SINGAPORE" is used. Example: a token with Country "" falls back to
            // "SINGAPORE".
            if (HttpContext.Current.Session["EPayrollToken"] != null &&
                ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" &&
                ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
            {
                somain.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
            }
            else
            {
                somain.COUNTRY = "SINGAPORE";
            }

            // The dispatch depends on the trimmed cycle. "B " with TRIALMODE 'T' runs ProcessBonus
            // as "BONUSTRIAL". "B" with any other mode runs it as "BONUS". "S" runs Process as
            // "SPECIAL". Any other cycle runs Process with the type chosen above.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {

                somain.CTYPE = "BONUSTRIAL";
                somain.ProcessBonus(EMPCODE);

            }
            else if ((CYCLE.Trim() == "B"))
            {

                somain.CTYPE = "BONUS";
                somain.ProcessBonus(EMPCODE);

            }
            else if (CYCLE.Trim() == "S")
            {

                somain.CTYPE = "SPECIAL";
                somain.Process(EMPCODE);

            }
            else
            {

                somain.Process(EMPCODE);

            }

            // When SCRIPT_RUN is set after the first pass, the same cycle dispatch runs a second
            // time with the same settings.
            if (somain.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {

                    somain.CTYPE = "BONUSTRIAL";
                    somain.ProcessBonus(EMPCODE);

                }
                else if ((CYCLE.Trim() == "B"))
                {

                    somain.CTYPE = "BONUS";
                    somain.ProcessBonus(EMPCODE);

                }
                else if (CYCLE.Trim() == "S")
                {

                    somain.CTYPE = "SPECIAL";
                    somain.Process(EMPCODE);

                }
                else
                {

                    somain.Process(EMPCODE);

                }
            }

            // Closes the recalculation's own connection. The page connection was already ended
            // before the recalculation started.
            somain.CONNECTIONS.Close();

            /* Timing */
            TIMING = System.DateTime.Now - STARTTIME;
            // Covers the whole recalculation, including the second pass when one ran.
            dTimedResults.Append("FOURTH TIMED GROUP (RE-PROCESS COMPLETE): " + TIMING.Minutes.ToString() + " min(s) "
                                 + TIMING.Seconds.ToString() + " sec(s) "
                                 + TIMING.Milliseconds.ToString() + " milli(s) \n");

            /* Timing */
            STARTTIME = System.DateTime.Now;

            oLibrary = new Library();

            // Runs before the old basic amount is read from the session allowance table just
            // below.
            InitializeGrid();

            /* Get the basic salary value from before the refresh */
            double OldBasic = Session["tblAllowance"] != null
                           && ((DataTable)Session["tblAllowance"]).Rows.Count > 0
                           && ((DataTable)Session["tblAllowance"]).Rows[0]["PAYCODE"] != null
                           && ((DataTable)Session["tblAllowance"]).Rows[0]["PAYCODE"].ToString() == "BASIC" 
                            ? ((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"] != null
                           && !string.IsNullOrEmpty(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) 
                           && oLibrary.isNumeric(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString(), NumberStyles.Float) ?
                                Convert.ToDouble(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) : 0
                            : 0;

            //Open new connection
            NewConnection(false);
            // OldBasic, read just above, looks only at the first row of the session allowance
            // table. It is 0 unless that row's PAYCODE is exactly "BASIC" with a numeric AMT_EE.
            // Example: a first row of BASIC and "3000" gives 3000, while a first row of TRANSPORT
            // gives 0. Refresh then runs on the connection opened by NewConnection(false).
            Refresh();

            /* Get the basic salary after refresh */
            double NewBasic = GetBasicSalary();

            /* Create an audit record */
            if (OldBasic != NewBasic)
            {
                // Runs only when the basic value after the refresh differs. Both values are
                // recorded through double.ToString; for example, 3000 and 3200 are stored as
                // "3000" and "3200".
                auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
                auditmain.Generate("P_HTRX",
                                   "BASIC",
                                   OldBasic.ToString(),
                                   NewBasic.ToString(),
                                   UserID,
                                   System.DateTime.Now,
                                   EMPCODE,
                                   "UPDATE",
                                   "UPDATE BASIC SALARY ON P_HTRX",
                                   "MODIFY PAY UPDATE",
                                   PERIOD,
                                   CYCLE);
                auditmain = null;
            }
                
            // A SAVE audit record is written on every run that reaches this point, whether or not
            // any value changed.
            auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
            auditmain.Generate("P_HTRX",
                               "SAVE MODIFY PAY RECORD",
                               "",
                               "",
                               UserID,
                               System.DateTime.Now,
                               EMPCODE,
                               "SAVE",
                               "SAVE OPERATION PERFORMED ON P_HTRX",
                               "MODIFY PAY RECORD",
                               PERIOD,
                               CYCLE);
            auditmain = null;

            /* Refresh display */
            RefreshDisplay();

            /* Timing */
            TIMING = System.DateTime.Now - STARTTIME;
            // Covers the refresh, both audits and RefreshDisplay.
            dTimedResults.Append("FIFTH TIMED GROUP (REFRESH COMPLETE): " + TIMING.Minutes.ToString() + " min(s) "
                                 + TIMING.Seconds.ToString() + " sec(s) "
                                 + TIMING.Milliseconds.ToString() + " milli(s) \n");

            /* Timing */
            STARTTIME = System.DateTime.Now;

            // Re-enables the new-allowance button after the refresh.
            btnNewAllow.Enabled = true;

            // The connection used earlier was ended, so RunObj and its DB helper are pointed at
            // the new connection and transaction before the second message-log query.
            RunObj = (RunObj == null) ? new PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            ((DbConnect)RunObj.DB).dbConn = CONNECTIONS;
            ((DbConnect)RunObj.DB).dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            // Reads the latest PROCESS message-log ID again, after the save and the recalculation.
            iNewMessageLogID = RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);

            // New messages are fetched only when the ID moved past the baseline. Example: a
            // baseline of 40 and a new ID of 42 fetch the log starting from 40, while equal IDs
            // skip the fetch.
            if (iNewMessageLogID > iMessageLogID)
            {
                DataTable dtMsg = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);

                String sErrMsg = String.Empty;
                String sMsg = String.Empty;

                // A null table ends the loop at once. Otherwise every row contributes text.
                for (int i = 0; dtMsg != null && i < dtMsg.Rows.Count; i++)
                {
                    // A DBNull or empty MSG becomes an empty string, but the separator is still
                    // added.
                    sMsg = dtMsg.Rows[i]["MSG"] != null && !String.IsNullOrEmpty(dtMsg.Rows[i]["MSG"].ToString()) ?
                           dtMsg.Rows[i]["MSG"].ToString() : "";

                    // Each message is followed by "; ". For example, rows "A" and an empty message
                    // build "A; ; ".
                    sErrMsg = sErrMsg + sMsg + "; ";
                }

                if (!String.IsNullOrEmpty(sErrMsg))
                {
                    // Appends the messages after the success text, or after the error text set by
                    // a failed BASIC update or grid phase.
                    sSaveMessage += sErrMsg;
                }
            }

            //close connection
            EndConnection();

            /* Timing */
            TIMING = System.DateTime.Now - STARTTIME;
            // Covers the message-log check and closing the connection.
            dTimedResults.Append("SIXTH TIMED GROUP (ENDING): " + TIMING.Minutes.ToString() + " min(s) "
                                 + TIMING.Seconds.ToString() + " sec(s) "
                                 + TIMING.Milliseconds.ToString() + " milli(s) \n");

            /* Timing */
            STARTTIME = System.DateTime.Now;

            somain = null;
            // The success message box is shown, and "1" is returned, whenever execution reaches
            // this point. The detailed outcome is carried in sSaveMessage.
            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);

            // "1" is the callback result for a run that reached the end, as opposed to "-1" from
            // the first phase.
            return "1";
        }
        /******************** FOR CALLBACK ********************/

    }
}
