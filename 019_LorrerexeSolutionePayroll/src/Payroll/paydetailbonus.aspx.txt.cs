/*
 * Saves one employee's edited pay lines for a period and cycle, then recalculates that employee
 * and reloads the page. The grid DataTables in Session go through three stages. First, allowance
 * changes are audited. Next, matching stored records are updated, allowance rows are rebuilt and
 * BASIC is updated in one transaction. Last, an INDO_MAIN run reprocesses the employee. A second
 * connection then reloads data, writes basic-salary and save audits, and appends new process-log
 * messages to sSaveMessage, which ends in a message box. Each stage's elapsed time is appended to
 * dTimedResults.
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

using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.WebCtrl.BaseControl;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

using Lorrerex.PayrollCore.BusinessLogic;

using Lorrerex.eSolution.ePayroll.Core;


using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

using Lorrerex.PayrollCore.Core;
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Needs EMPCODE, PERIOD, CYCLE and TRIALMODE set, and DataTables under the Session keys
        /// tblAllowance, tbldeletedallow, tblNPL, tblOT, tblRD and tblShift. A missing key casts to
        /// null, and the first access to its Rows throws. The stages must keep this order: the grid
        /// transaction commits and its connection ends before INDO_MAIN recalculates, and the page
        /// reloads only after that run.
        /// </summary>
        protected void SaveIndonesia()
        {
            // One helper instance serves every isNumeric and FormatString check below. Grid text
            // is checked with NumberStyles.Float before conversion, so that bad input falls back
            // to a default instead of throwing.
            Library lib = new Library();
            // Holds the success text for now. The two catch blocks and the BASIC update's catch
            // replace it outright with an error message. Process-log messages are later appended
            // to it with +=.
            sSaveMessage = "Data Saved Successfully! ...";

            // STARTTIME is reset after every timed group. Each dTimedResults line therefore
            // measures only the stage since the previous reset, not the time since the method
            // began.
            STARTTIME = System.DateTime.Now;

            // Everything up to EndConnection below uses the CONNECTIONS and TRANSACTIONS this call
            // sets up. That includes the audits, the record adapters and the commit or rollback.
            NewConnection(true);

            // RunObj is created only if it does not exist yet. It is bound at both adapter and
            // DB-helper level to the current connection and transaction, so its log query runs on
            // the same connection as the rest of this stage.
            if (RunObj == null) RunObj = new PayrollRunAdapter();
            RunObj.CONNECTIONS = this.CONNECTIONS;
            RunObj.TRANSACTIONS = this.TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = this.TRANSACTIONS;
            // Records the last message-log ID before anything is reprocessed. It is compared near
            // the end with a fresh ID, so that only messages written during this save are shown.
            iMessageLogID = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);

            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("FIRST TIMED GROUP (INITIALIZE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = System.DateTime.Now;
            // The setting must equal the string "1" exactly. A missing or different value skips
            // this step, and it also skips the matching SetDataToP_Htrx call after reprocessing.
            if (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                RunObj.SetDataToP_HtrxTrax(PERIOD, EMPCODE, true, true);

            }

            // If anything fails in this block, the error text is shown, the transaction is rolled
            // back, the connection opened above is ended and the method returns, so none of the
            // grid tables below get saved.
            try
            {
                // These two tables are the Session copies of the allowance grid and of the
                // allowances the user deleted. If either is missing, the loops below throw, and
                // the catch rolls back and returns.
                DataTable tbldeletedallow = (DataTable)Session["tbldeletedallow"];
                DataTable tblAllowance = (DataTable)Session["tblAllowance"];

                // Runs before any audit rows are written. Any exception it raises is caught below,
                // which rolls back this transaction and ends the save early.
                SaveAllowance();

                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (SAVE ALLOWANCE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = System.DateTime.Now;
                // Holds the parsed grid amount for the current row. It is reassigned on each pass,
                // so only the last row's value remains after the loop.
                double rateNewVal = 0;
                string lastop = "";
                for (int loopCnt = 0; loopCnt < tblAllowance.Rows.Count; loopCnt++)
                {
                    // A blank or non-numeric OLDVALUE counts as 0. AMT_EE below gets the same
                    // treatment, so the comparison always works on two doubles.
                    double rateOldVal = tblAllowance.Rows[loopCnt]["OLDVALUE"] != null
                        && !string.IsNullOrEmpty(tblAllowance.Rows[loopCnt]["OLDVALUE"].ToString())
                        && lib.isNumeric(tblAllowance.Rows[loopCnt]["OLDVALUE"].ToString(), System.Globalization.NumberStyles.Float)
                         ? Convert.ToDouble(tblAllowance.Rows[loopCnt]["OLDVALUE"].ToString()) : 0;
                    rateNewVal = tblAllowance.Rows[loopCnt]["AMT_EE"] != null
                        && !string.IsNullOrEmpty(tblAllowance.Rows[loopCnt]["AMT_EE"].ToString())
                        && lib.isNumeric(tblAllowance.Rows[loopCnt]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float)
                        ? Convert.ToDouble(tblAllowance.Rows[loopCnt]["AMT_EE"].ToString()) : 0;
                    // A blank LASTOP is treated as "NORMAL". Only the exact text INSERT (any case,
                    // after trimming) blocks the audit below.
                    lastop = tblAllowance.Rows[loopCnt]["LASTOP"] != null && !string.IsNullOrEmpty(tblAllowance.Rows[loopCnt]["LASTOP"].ToString())
                        ? tblAllowance.Rows[loopCnt]["LASTOP"].ToString() : "NORMAL";

                    // Audits only a changed amount on a row the user did not just insert. For
                    // example, OLDVALUE "100" with AMT_EE "" parses to 100 against 0 and is
                    // logged, while the same values with LASTOP "insert" are not.
                    if ((rateOldVal != rateNewVal) && lastop.ToUpper().Trim() != "INSERT")
                    {

                        // A new AUDIT object is built for each changed row and bound to the open
                        // connection and transaction. Its Generate entries therefore vanish if the
                        // rollback below runs.
                        auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(this.CONNECTIONS, this.TRANSACTIONS);
                        auditmain.Generate("P_HTRX", tblAllowance.Rows[loopCnt]["PAYCODE"].ToString(), tblAllowance.Rows[loopCnt]["OLDVALUE"].ToString(),
                                     tblAllowance.Rows[loopCnt]["AMT_EE"].ToString(), UserID, DateTime.Now, EMPCODE, "UPDATE", "UPDATE ALLOWANCE ON P_HTRX",
                                     "MODIFY PAY UPDATE",PERIOD,CYCLE);
                        auditmain = null;
                    }

                }
                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (UPDATE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = System.DateTime.Now;
                // Every row in the deleted-allowance table is logged as a DELETE, whatever its
                // values, with its old and current amounts as the old and new values.
                for (int loopCnt = 0; loopCnt < tbldeletedallow.Rows.Count; loopCnt++)
                {
                    auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(this.CONNECTIONS, this.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", tbldeletedallow.Rows[loopCnt]["PAYCODE"].ToString(), tbldeletedallow.Rows[loopCnt]["OLDVALUE"].ToString(),
                                tbldeletedallow.Rows[loopCnt]["AMT_EE"].ToString(), UserID, DateTime.Now, EMPCODE, "DELETE", "DELETE ALLOWANCE ON P_HTRX",
                                "MODIFY PAY DELETE",PERIOD,CYCLE);

                    auditmain = null;


                }


                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (DELETE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = System.DateTime.Now;

            }
            catch (System.Exception exAllow)
            {
                // Replaces the success text with the exception message, with line breaks removed,
                // so that the label shows it on one line.
                sSaveMessage = exAllow.Message.ToString().Replace("\n", "") + "; ";
                lblMessages.Text = sSaveMessage;
                // Rolls back and ends the connection before returning. Nothing from the later
                // stages runs, and no success message box is shown.
                TRANSACTIONS.Rollback();
                EndConnection();
                return;
            }




            // Clears any earlier message from the label before the grid write-back.
            lblMessages.Text = "";
            string basic_compcode = "";
            string basic_catcode = "";
            string basic_deptcode = "";
            string basic_cc = "";

            Session["bRowEditing"] = false;
            // These are the same Session DataTable objects used above. The LASTOP values cleared
            // below are therefore made on the objects Session holds, and any later read of those
            // keys sees them.
            DataTable tblNPL = (System.Data.DataTable)Session["tblNPL"];
            DataTable tblOT = (System.Data.DataTable)Session["tblOT"];
            DataTable tblAllow = (System.Data.DataTable)Session["tblAllowance"];
            DataTable tbldelallow = (System.Data.DataTable)Session["tbldeletedallow"];
            DataTable tblRD = (System.Data.DataTable)Session["tblRD"];
            DataTable tblShift = (System.Data.DataTable)Session["tblShift"];
            
			


            // A single _AUDIT instance serves every per-row audit in the write-back. It is cleared
            // before each AddNew, so that Save only ever sees the one new row.
            audit = new _AUDIT(CONNECTIONS, TRANSACTIONS);

            // Every adapter shares one connection and transaction. The commit or rollback at the
            // end of the try block therefore applies to all of their saves together.
            _P_DTRXAS ta = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            _P_DTRXND tnpld = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
            _P_DTRXNH tnplh = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            _P_DTRXOT ot = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW wage = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _P_DTRXRD rd = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            _P_DTRXSF shift = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);

          


            // Here the COMPUTATIONS object serves only to supply PERIODSTARTDATE for the employee
            // lookup below.
            COMPUTATIONS calculate = new
                COMPUTATIONS(EMPCODE.Trim(),
                CYCLE,
                PERIOD,
                CONNECTIONS, TRANSACTIONS);

            _EMP_PROS empPros = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            // Takes company, cost centre, department and category from the employee record that
            // LoadNearestAsc finds for the period start. If it returns false, all four stay empty
            // strings.
            if (empPros.LoadNearestAsc(EMPCODE, calculate.PERIODSTARTDATE))
            {
                basic_compcode = empPros.COMPANYCODE;
                basic_cc = empPros.COST_CENTRE;
                basic_deptcode = empPros.DEPARTMENT;
                basic_catcode = empPros.CATEGORY;
            }

            // Any exception from here to the commit rolls back every record change and audit row
            // in this block. Unlike the earlier catch, this one does not return.
            try
            {
                // Loads the stored records for this period, cycle, employee and trial flag. Rewind
                // puts the cursor on the first record, and RowCount with MoveNext then walks each
                // record once.
                if (tnpld.LoadByKey(PERIOD, CYCLE, EMPCODE,TRIALMODE))
                {
                    tnpld.Rewind();


                    for (int i = 0; i < tnpld.RowCount; i++)
                    {
                        // Finds the first tblNPL row whose TABLETYPE is NPLDAILY and whose trimmed
                        // PAYCODE equals the record's. A result of -1 leaves that stored record
                        // untouched and unsaved, and later rows with the same paycode are never
                        // read.
                        int iRowNPLD = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY")
                                if (tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == tnpld.PAYCODE.Trim())
                                {
                                    iRowNPLD = j;
                                    break;
                                }
                        }


                        if (iRowNPLD >= 0)
                        {
                            // These self-assignments leave the key and grouping fields at their
                            // stored values. Only RATE, TRIAL_RUN, FREQUENCY and AMT_EE take new
                            // values from this branch.
                            tnpld.ID = tnpld.ID; 
                            tnpld.PERIOD = tnpld.PERIOD;
                            tnpld.CYCLE = tnpld.CYCLE;
                            tnpld.EMPCODE = tnpld.EMPCODE;
                            tnpld.PAYCODE = tnpld.PAYCODE;
                            // A numeric grid RATE replaces the stored rate. Anything else,
                            // including blank text, keeps the stored RATE.
                            tnpld.RATE = lib.isNumeric(tblNPL.Rows[iRowNPLD]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Convert.ToDouble(tblNPL.Rows[iRowNPLD]["RATE"]) : tnpld.RATE;
                            tnpld.BATCH_GROUP = tnpld.BATCH_GROUP;
                            // TRIALMODE is a char, so TRIAL_RUN becomes a one-character string
                            // such as "T".
                            tnpld.TRIAL_RUN = TRIALMODE.ToString();

                            // The comparison is textual. The stored amount, run through
                            // FormatString with "0.00", must match the trimmed grid text character
                            // for character, and any difference writes an audit row, even if the
                            // two values are numerically equal.
                            if (tblNPL.Rows[iRowNPLD]["AMT_EE"] != null && !string.IsNullOrEmpty(tblNPL.Rows[iRowNPLD]["AMT_EE"].ToString()) &&
                                lib.FormatString(tnpld.AMT_EE, "0.00").Trim() != tblNPL.Rows[iRowNPLD]["AMT_EE"].ToString().Trim())
                            {
                                if (audit != null && audit.RowCount > 0)
                                    audit.ClearDataSet();
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "NPL DAILY";
                                // This entry records the stored FREQUENCY as the old value and the
                                // grid FREQUENCY as the new value, with the grid RATE added in
                                // OTHER_DESC.
                                audit.OLD_VALUE = lib.FormatString(tnpld.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[iRowNPLD]["FREQUENCY"].ToString();
                                audit.USERID = this.UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = tnpld.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE NPL DAILY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[iRowNPLD]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();

                            }

                            // Clears the pending-operation marker on the Session row once the
                            // record has been processed.
                            tblNPL.Rows[iRowNPLD]["LASTOP"] = "";

                            // FREQUENCY is converted without a numeric check. Blank or non-numeric
                            // grid text throws here, which reaches the outer catch and rolls back
                            // every change in the block.
                            tnpld.FREQUENCY = Convert.ToDouble(tblNPL.Rows[iRowNPLD]["FREQUENCY"]);
                            // Rounds twice: first to three decimals with midpoints away from zero,
                            // then to two decimals with midpoints to even. For example, 10.1256
                            // becomes 10.126 and then 10.13. Non-numeric text keeps the stored
                            // amount.
                            tnpld.AMT_EE = lib.isNumeric(tblNPL.Rows[iRowNPLD]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Math.Round( Math.Round(Convert.ToDouble(tblNPL.Rows[iRowNPLD]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : tnpld.AMT_EE;
                            tnpld.Save(1);


                        }
                        // The cursor moves on whether or not the record matched. Without this
                        // step, the loop would revisit the same record RowCount times.
                        tnpld.MoveNext();
                    }
                }


                // Follows the same pattern as the daily block, but matches only tblNPL rows with
                // TABLETYPE NPLHOUR, so daily and hourly lines with the same paycode stay
                // separate.
                if (tnplh.LoadByKey(PERIOD, CYCLE, EMPCODE,TRIALMODE))
                {
                    tnplh.Rewind();

                    for (int i = 0; i < tnplh.RowCount; i++)
                    {
                        int iRowNPLH = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR")
                                if (tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == tnplh.PAYCODE.Trim())
                                {
                                    iRowNPLH = j;
                                    break;
                                }
                        }


                        if (iRowNPLH >= 0)
                        {
                            tnplh.ID = tnplh.ID;
                            tnplh.PERIOD = tnplh.PERIOD;
                            tnplh.CYCLE = tnplh.CYCLE;
                            tnplh.EMPCODE = tnplh.EMPCODE;
                            tnplh.PAYCODE = tnplh.PAYCODE;
                            tnplh.RATE = lib.isNumeric(tblNPL.Rows[iRowNPLH]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Convert.ToDouble(tblNPL.Rows[iRowNPLH]["RATE"]) : tnplh.RATE;
                            tnplh.BATCH_GROUP = tnplh.BATCH_GROUP;
                            tnplh.TRIAL_RUN = TRIALMODE.ToString();
                            if (tblNPL.Rows[iRowNPLH]["AMT_EE"] != null && !string.IsNullOrEmpty(tblNPL.Rows[iRowNPLH]["AMT_EE"].ToString()) &&
                                lib.FormatString(tnplh.AMT_EE, "0.00").Trim() != tblNPL.Rows[iRowNPLH]["AMT_EE"].ToString().Trim())
                            {
                                if (audit != null && audit.RowCount > 0)
                                    audit.ClearDataSet();
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "NPL HOURLY";
                                audit.OLD_VALUE = lib.FormatString(tnplh.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[iRowNPLH]["FREQUENCY"].ToString();
                                audit.USERID = this.UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = tnplh.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE NPL HOURLY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[iRowNPLH]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();

                            }

                            tblNPL.Rows[iRowNPLH]["LASTOP"] = "";

                            tnplh.AMT_EE = lib.isNumeric(tblNPL.Rows[iRowNPLH]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                               Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[iRowNPLH]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : tnplh.AMT_EE;
                            tnplh.FREQUENCY = Convert.ToDouble(tblNPL.Rows[iRowNPLH]["FREQUENCY"]);
                            tnplh.Save(1);
                        }
                        tnplh.MoveNext();
                    }
                }

                // Absence records are also matched against tblNPL, here on rows whose TABLETYPE is
                // ABSENT.
                if (ta.LoadByKey(PERIOD, CYCLE, EMPCODE,TRIALMODE))
                {
                    ta.Rewind();

                    for (int i = 0; i < ta.RowCount; i++)
                    {
                        int iRowAbsent = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT")
                                if (tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == ta.PAYCODE.Trim())
                                {
                                    iRowAbsent = j;
                                    break;
                                }
                        }


                        if (iRowAbsent >= 0)
                        {
                            ta.ID = ta.ID;
                            ta.PERIOD = ta.PERIOD;
                            ta.CYCLE = ta.CYCLE;
                            ta.EMPCODE = ta.EMPCODE;
                            ta.PAYCODE = ta.PAYCODE;
                            ta.RATE = lib.isNumeric(tblNPL.Rows[iRowAbsent]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Convert.ToDouble(tblNPL.Rows[iRowAbsent]["RATE"]) : ta.RATE;
                            ta.BATCH_GROUP = ta.BATCH_GROUP;
                            ta.TRIAL_RUN = TRIALMODE.ToString();
                            if (tblNPL.Rows[iRowAbsent]["AMT_EE"] != null && !string.IsNullOrEmpty(tblNPL.Rows[iRowAbsent]["AMT_EE"].ToString()) &&
                                lib.FormatString(ta.AMT_EE, "0.00").Trim() != tblNPL.Rows[iRowAbsent]["AMT_EE"].ToString().Trim())
                            {
                                if (audit != null && audit.RowCount > 0)
                                    audit.ClearDataSet();
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "ABSENT";
                                audit.OLD_VALUE = lib.FormatString(ta.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblNPL.Rows[iRowAbsent]["FREQUENCY"].ToString();
                                audit.USERID = this.UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = ta.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE ABSENT ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblNPL.Rows[iRowAbsent]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();


                            }

                            tblNPL.Rows[iRowAbsent]["LASTOP"] = "";

                            ta.AMT_EE = lib.isNumeric(tblNPL.Rows[iRowAbsent]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[iRowAbsent]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : ta.AMT_EE;
                            ta.FREQUENCY = Convert.ToDouble(tblNPL.Rows[iRowAbsent]["FREQUENCY"]);
                            ta.Save(1);
                        }
                        ta.MoveNext();
                    }
                }

                

                // Overtime records are matched on PAYCODE alone, with no TABLETYPE filter, so the
                // first tblOT row with that paycode supplies the values.
                if (ot.LoadByKey(PERIOD, CYCLE, EMPCODE,TRIALMODE))
                {
                    ot.Rewind();

                    for (int i = 0; i < ot.RowCount; i++)
                    {
                        int iRowOT = -1;
                        for (int j = 0; j < tblOT.Rows.Count; j++)
                        {

                            if (tblOT.Rows[j]["PAYCODE"].ToString().Trim() == ot.PAYCODE.Trim())
                            {
                                iRowOT = j;
                                break;
                            }
                        }


                        if (iRowOT >= 0)
                        {
                            ot.ID = ot.ID;
                            ot.PERIOD = ot.PERIOD;
                            ot.CYCLE = ot.CYCLE;
                            ot.EMPCODE = ot.EMPCODE;
                            ot.NO = ot.NO;
                            ot.PAYCODE = ot.PAYCODE;
                            ot.RATE = lib.isNumeric(tblOT.Rows[iRowOT]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Convert.ToDouble(tblOT.Rows[iRowOT]["RATE"]) : ot.RATE;
                            // FACTOR, OT_TYPE and DESCR keep their stored values. Only RATE,
                            // TRIAL_RUN, FREQUENCY and AMT_EE come from the grid.
                            ot.FACTOR = ot.FACTOR;
                            ot.OT_TYPE = ot.OT_TYPE;
                            ot.DESCR = ot.DESCR;
                            ot.BATCH_GROUP = ot.BATCH_GROUP;
                            ot.TRIAL_RUN = TRIALMODE.ToString();
                            if (tblOT.Rows[iRowOT]["AMT_EE"] != null && !string.IsNullOrEmpty(tblOT.Rows[iRowOT]["AMT_EE"].ToString()) &&
                                lib.FormatString(ot.AMT_EE, "0.00").Trim() != tblOT.Rows[iRowOT]["AMT_EE"].ToString().Trim())
                            {
                                if (audit != null && audit.RowCount > 0)
                                    audit.ClearDataSet();
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "OVERTIME";
                                audit.OLD_VALUE = lib.FormatString(ot.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblOT.Rows[iRowOT]["FREQUENCY"].ToString();
                                audit.USERID = this.UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = ot.EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE OVERTIME ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblOT.Rows[iRowOT]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();


                            }

                            tblOT.Rows[iRowOT]["LASTOP"] = "";

                            ot.AMT_EE = lib.isNumeric(tblOT.Rows[iRowOT]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                               Math.Round(Math.Round(Convert.ToDouble(tblOT.Rows[iRowOT]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : ot.AMT_EE;
                            ot.FREQUENCY = Convert.ToDouble(tblOT.Rows[iRowOT]["FREQUENCY"]);
                            ot.Save(1);
                        }


                        ot.MoveNext();
                    }
                }

               // Empties any rows the wage adapter already holds before loading, so that the
               // delete loop below walks only this employee's current rows.
               if (wage != null && wage.RowCount > 0)
                    wage.ClearDataSet();

                // Every stored allowance row for the key is deleted here. The rows are then
                // rebuilt from the grid, so the grid becomes the full list of allowances, with
                // BASIC as the one exception.
                if (wage.LoadByKey(PERIOD, CYCLE, EMPCODE,TRIALMODE))
                {
                    wage.Rewind();

                    // i captures RowCount once before any deletion. The loop runs exactly that
                    // many times even if deleting a row changes the adapter's count.
                    for (int i = wage.RowCount, loopCnt = 0; loopCnt < i; loopCnt++)
                    {
                        wage.ID = wage.ID;
                        // Each row is deleted and saved one at a time, inside the shared
                        // transaction, before the cursor moves on.
                        wage.DeleteCurrentRow();
                        wage.Save(0);

                        wage.MoveNext();
                    }
                }

                // Rebuilds allowance rows from the Session grid. BASIC is not inserted as a new
                // row; its existing stored row is updated by SQL instead.
                for (int loopCnt = 0; loopCnt < tblAllow.Rows.Count; loopCnt++)
                {


                    if (tblAllow.Rows[loopCnt]["PAYCODE"].ToString().Trim() != "BASIC")
                    {
                            wage.AddNew();
                            wage.PERIOD = PERIOD;
                            wage.CYCLE = CYCLE;
                            wage.EMPCODE = EMPCODE;
                            // NO takes the grid value when it is numeric and otherwise 0.
                            wage.NO = tblAllow.Rows[loopCnt]["NO"] != null && !string.IsNullOrEmpty(tblAllow.Rows[loopCnt]["NO"].ToString()) &&
                                lib.isNumeric(tblAllow.Rows[loopCnt]["NO"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Convert.ToInt32(tblAllow.Rows[loopCnt]["NO"]) : 0;
                            wage.PAYCODE = tblAllow.Rows[loopCnt]["PAYCODE"].ToString().Trim();
                            wage.SCURR_CODE = wage.SCURR_CODE;
                            // A blank AMT_EE saves as 0.00. Non-blank but non-numeric text leaves
                            // whatever AMT_EE the new row already holds after AddNew.
                            if (tblAllow.Rows[loopCnt]["AMT_EE"] != null && tblAllow.Rows[loopCnt]["AMT_EE"].ToString().Trim() != "")
                            {
                                wage.AMT_EE = lib.isNumeric(tblAllow.Rows[loopCnt]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                    Convert.ToDouble(tblAllow.Rows[loopCnt]["AMT_EE"]) : wage.AMT_EE;
                            }
                            else
                            {
                                wage.AMT_EE = 0.00;
                            }
                            wage.AMT_ER = wage.AMT_ER;

                            // A new row whose DEPARTMENT is empty takes the department from the
                            // employee record found above. COSTCENTER, CATEGORY and COMPANY follow
                            // the same rule with their own fields.
                            if (wage.DEPARTMENT != null && wage.DEPARTMENT.Trim() != "")
                            { wage.DEPARTMENT = wage.DEPARTMENT; }
                            else{wage.DEPARTMENT = basic_deptcode;}

                            if (wage.COSTCENTER != null && wage.COSTCENTER.Trim() != "")
                            { wage.COSTCENTER = wage.COSTCENTER; }
                            else { wage.COSTCENTER = basic_cc; }

                            if (wage.CATEGORY != null && wage.CATEGORY.Trim() != "")
                            { wage.CATEGORY = wage.CATEGORY; }
                            else { wage.CATEGORY = basic_catcode; }


                            if (wage.COMPANY != null && wage.COMPANY.Trim() != "")
                            { wage.COMPANY = wage.COMPANY; }
                            else{wage.COMPANY = basic_compcode;}
                            // The page's CPFREFERENCE is used when it is non-empty. Otherwise the
                            // row keeps its own value.
                            wage.CPFREFERENCE = !string.IsNullOrEmpty(CPFREFERENCE) ? CPFREFERENCE : wage.CPFREFERENCE;
                            wage.CPFTYPE = wage.CPFTYPE;
                            wage.FCURR_CODE = tblAllow.Rows[loopCnt]["FCURR_CODE"].ToString().Trim();
                            // A blank EXCHANGE_RATE saves as 0.0. Non-blank text is converted
                            // without a numeric check, so bad text throws and rolls back the whole
                            // block, as FREQUENCY does below.
                            if (tblAllow.Rows[loopCnt]["EXCHANGE_RATE"] != null && tblAllow.Rows[loopCnt]["EXCHANGE_RATE"].ToString().Trim() != "")
                            {
                                wage.EXCHANGE_RATE = Convert.ToDouble(tblAllow.Rows[loopCnt]["EXCHANGE_RATE"]);
                            }
                            else
                            {
                                wage.EXCHANGE_RATE = 0.0;
                            }
                            if (tblAllow.Rows[loopCnt]["FAMOUNT_EE"] != null && tblAllow.Rows[loopCnt]["FAMOUNT_EE"].ToString().Trim() != "")
                            {
                                wage.FAMOUNT_EE = lib.isNumeric(tblAllow.Rows[loopCnt]["FAMOUNT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                    Convert.ToDouble(tblAllow.Rows[loopCnt]["FAMOUNT_EE"]) : wage.FAMOUNT_EE;
                            }
                            else
                            {
                                wage.FAMOUNT_EE = 0.0;
                            }
                            wage.FAMOUNT_ER = wage.FAMOUNT_ER;
                            if (tblAllow.Rows[loopCnt]["FREQUENCY"] != null && tblAllow.Rows[loopCnt]["FREQUENCY"].ToString().Trim() != "")
                            {
                                wage.FREQUENCY = Convert.ToDouble(tblAllow.Rows[loopCnt]["FREQUENCY"]);
                            }
                            else
                            {
                                wage.FREQUENCY = 0.0;
                            }
                            if (tblAllow.Rows[loopCnt]["RATE"] != null && tblAllow.Rows[loopCnt]["RATE"].ToString().Trim() != "")
                            {
                                wage.RATE = lib.isNumeric(tblAllow.Rows[loopCnt]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                    Convert.ToDouble(tblAllow.Rows[loopCnt]["RATE"]) : wage.RATE;

                            }
                            else
                            {
                                wage.RATE = 0.0;
                            }
                            wage.FACTOR = wage.FACTOR;
                            wage.OT_TYPE = tblAllow.Rows[loopCnt]["OT_TYPE"] != null ? tblAllow.Rows[loopCnt]["OT_TYPE"].ToString().Trim() : "";
                            wage.DESCR = tblAllow.Rows[loopCnt]["DESC"].ToString().Trim();
                            wage.SPLIT_AMT = tblAllow.Rows[loopCnt]["SPLIT_AMT"].ToString().Trim();
                            wage.DAY = wage.DAY;
                            wage.HOUR = wage.HOUR;
                            wage.HOURLYRATE = wage.HOURLYRATE;
                            wage.DAILYRATE = wage.DAILYRATE;
                            wage.DAILYAMT = wage.DAILYAMT;
                            wage.HOURLYAMT = wage.HOURLYAMT;
                            // Both converted amounts default to 0.0 first. Numeric grid text then
                            // overwrites them, and non-numeric text keeps the zero.
                            wage.CV_AMT_EE = 0.0;
                            wage.CV_AMT_ER = 0.0;
                            if (tblAllow.Rows[loopCnt]["CV_AMT_EE"] != null && tblAllow.Rows[loopCnt]["CV_AMT_EE"].ToString().Trim() != "")
                            {
                                wage.CV_AMT_EE = lib.isNumeric(tblAllow.Rows[loopCnt]["CV_AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                    Convert.ToDouble(tblAllow.Rows[loopCnt]["CV_AMT_EE"]) : wage.CV_AMT_EE;
                            }
                            if (tblAllow.Rows[loopCnt]["CV_AMT_ER"] != null && tblAllow.Rows[loopCnt]["CV_AMT_ER"].ToString().Trim() != "")
                            {
                                wage.CV_AMT_ER = lib.isNumeric(tblAllow.Rows[loopCnt]["CV_AMT_ER"].ToString(), System.Globalization.NumberStyles.Float) ?
                                    Convert.ToDouble(tblAllow.Rows[loopCnt]["CV_AMT_ER"]) : wage.CV_AMT_ER;
                            }                  

                            // Rebuilt allowance rows take the batch group typed on the page, while
                            // the updated NPL, overtime, rest-day and shift records keep their
                            // stored batch group.
                            wage.BATCH_GROUP = txtBatch.Text.Trim();
                            wage.TRIAL_RUN = TRIALMODE.ToString();
                            // An audit row is written only when the grid row carries a LASTOP
                            // marker. Its OP is that marker, so "INSERT" produces OP_DESC "INSERT
                            // operation applied to P_HTRX table with Allowance transaction.".
                            if (tblAllow.Rows[loopCnt]["LASTOP"] != null && tblAllow.Rows[loopCnt]["LASTOP"].ToString().Trim() != "")
                            {
                                if (audit != null && audit.RowCount > 0)
                                    audit.ClearDataSet();
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = wage.PAYCODE.ToString();

                                audit.OLD_VALUE = tblAllow.Rows[loopCnt]["OLDVALUE"].ToString();
                                // A numeric AMT_EE is formatted as the new value. Non-numeric text
                                // is logged as the formatted "0.00", so "abc" is recorded as a
                                // change to zero.
                                audit.NEW_VALUE = lib.FormatString(Convert.ToDouble(lib.isNumeric(tblAllow.Rows[loopCnt]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                    tblAllow.Rows[loopCnt]["AMT_EE"].ToString() : "0.00"), "0.00");
                                audit.USERID = this.UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = this.EMPCODE;
                                audit.OP = tblAllow.Rows[loopCnt]["LASTOP"].ToString();
                                audit.OP_DESC = tblAllow.Rows[loopCnt]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                                audit.OTHER_DESC ="";
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();


                            }
                            // Clears the marker on the Session row, as the other sections do,
                            // before the row is saved.
                            tblAllow.Rows[loopCnt]["LASTOP"] = "";

                            wage.Save(0);
                    }
                    else if (tblAllow.Rows[loopCnt]["PAYCODE"].ToString().Trim() == "BASIC")
                    {
                        // Non-numeric amount or frequency text becomes 0 here, so the BASIC update
                        // never fails on conversion.
                        double ldAMT_EE = lib.isNumeric(tblAllow.Rows[loopCnt]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                            Convert.ToDouble(tblAllow.Rows[loopCnt]["AMT_EE"]) : 0;
                        double ldFREQUENCY = lib.isNumeric(tblAllow.Rows[loopCnt]["FREQUENCY"].ToString(), System.Globalization.NumberStyles.Float) ?
                            Convert.ToDouble(tblAllow.Rows[loopCnt]["FREQUENCY"]) : 0;

                        // The dictionary keys match the parameter names that follow GetParamSyntax
                        // in the statement below. AMT_EE is in the dictionary but is also written
                        // into the statement text itself.
                        Dictionary<string, object> parms = new Dictionary<string, object>();
                        parms.Add("EMPCODE",EMPCODE.Trim());
                        parms.Add("PERIOD",PERIOD.Trim());
                        parms.Add("CYCLE",CYCLE.Trim());
                        parms.Add("AMT_EE",ldAMT_EE);
                        parms.Add("FREQUENCY",ldFREQUENCY);
                        parms.Add("TRIAL_RUN",TRIALMODE);

                        if (tblAllow.Rows[loopCnt]["LASTOP"] != null && tblAllow.Rows[loopCnt]["LASTOP"].ToString().Trim() != "")
                        {
                            if (audit != null && audit.RowCount > 0)
                                audit.ClearDataSet();
                            audit.AddNew();
                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = "BASIC";
                            audit.OLD_VALUE = tblAllow.Rows[loopCnt]["OLDVALUE"].ToString();
                            audit.NEW_VALUE = lib.FormatString(Convert.ToDouble(lib.isNumeric(tblAllow.Rows[loopCnt]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                tblAllow.Rows[loopCnt]["AMT_EE"].ToString() : "0.00"), "0.00");
                            audit.USERID = this.UserID;
                            audit.TRANSTAMP = System.DateTime.Now;
                            audit.EMP_NO = this.EMPCODE;
                            audit.OP = tblAllow.Rows[loopCnt]["LASTOP"].ToString();
                            audit.OP_DESC = tblAllow.Rows[loopCnt]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                            audit.OTHER_DESC = "";
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();


                        }
                        tblAllow.Rows[loopCnt]["LASTOP"] = "";

                        // This DbConnect is bound to the page's connection and transaction, so the
                        // BASIC update commits or rolls back together with all the adapter saves.
                        DbConnect conn = new DbConnect();
                        conn.dbConn = CONNECTIONS;
                        conn.dbTrans = TRANSACTIONS;
                        conn.DbSource = 1;

                        // A failure here only replaces sSaveMessage with the error text. The loop,
                        // the remaining sections and the commit still go ahead.
                        try
                        {
                        // Updates only the WAGES row with paycode BASIC for this period, cycle,
                        // employee and trial flag. AMT_EE goes into the SQL as the text
                        // DoEncryptDecrypt returns for false; the other values are bound
                        // parameters.
                        conn.ExecuteNonQuery("UPDATE P_HTRX SET "+
                                                " AMT_EE =" + DoEncryptDecrypt(parms["AMT_EE"].ToString(), false) + "," +
                                                "  FREQUENCY = " + conn.GetParamSyntax() + "FREQUENCY" +
                                                " WHERE PERIOD = " + conn.GetParamSyntax() + "PERIOD " +
                                                "  AND CYCLE = " + conn.GetParamSyntax() + "CYCLE" +
                                                " AND EMPCODE=" + conn.GetParamSyntax() + "EMPCODE" +
                                                " AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' AND TRIAL_RUN=" + conn.GetParamSyntax() + "TRIAL_RUN;", true, parms);
                        }
                        catch(Exception err)
                        {
                            this.sSaveMessage = err.Message.ToString().Replace("\n", "") + "; ";
                        }
                    }
                  }
                 
                // Rest-day records follow the overtime pattern, matching on PAYCODE alone against
                // tblRD. This section does not clear LASTOP on the grid row.
                if (rd.LoadByKey(PERIOD, CYCLE, EMPCODE,TRIALMODE))
                {
                    rd.Rewind();


                    for (int i = 0; i < rd.RowCount; i++)
                    {
                        int iRowRD = -1;
                        for (int j = 0; j < tblRD.Rows.Count; j++)
                        {

                            if (tblRD.Rows[j]["PAYCODE"].ToString().Trim() == rd.PAYCODE.Trim())
                            {
                                iRowRD = j;
                                break;
                            }
                        }


                        if (iRowRD >= 0)
                        {
                            rd.ID = rd.ID;
                            rd.PERIOD = rd.PERIOD;
                            rd.CYCLE = rd.CYCLE;
                            rd.EMPCODE = rd.EMPCODE;
                            rd.NO = rd.NO;
                            rd.PAYCODE = rd.PAYCODE;
                            rd.RATE = lib.isNumeric(tblRD.Rows[iRowRD]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Convert.ToDouble(tblRD.Rows[iRowRD]["RATE"]) : rd.RATE;
                            rd.FACTOR = rd.FACTOR;
                            rd.OT_TYPE = rd.OT_TYPE;
                            rd.DESCR = rd.DESCR;
                            // CATEGORY, COMPANY, COSTCENTER, DEPARTMENT and CPFREFERENCE keep the
                            // stored record's values. The employee-record fallback is applied only
                            // to rebuilt allowance rows.
                            rd.CATEGORY = rd.CATEGORY;
                            rd.COMPANY = rd.COMPANY;
                            rd.COSTCENTER = rd.COSTCENTER;
                            rd.DEPARTMENT = rd.DEPARTMENT;
                            rd.BATCH_GROUP = rd.BATCH_GROUP;
                            rd.TRIAL_RUN = TRIALMODE.ToString();
                            rd.CPFREFERENCE = rd.CPFREFERENCE;
                            if (tblRD.Rows[iRowRD]["AMT_EE"] != null && !string.IsNullOrEmpty(tblRD.Rows[iRowRD]["AMT_EE"].ToString()) &&
                                lib.FormatString(rd.AMT_EE, "0.00").Trim() != tblRD.Rows[iRowRD]["AMT_EE"].ToString().Trim())
                            {
                                if (audit != null && audit.RowCount > 0)
                                    audit.ClearDataSet();
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = rd.PAYCODE;
                                audit.OLD_VALUE = lib.FormatString(rd.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblRD.Rows[iRowRD]["FREQUENCY"].ToString();
                                audit.USERID = this.UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE RESTDAY ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblRD.Rows[iRowRD]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();


                            }
                            rd.AMT_EE = lib.isNumeric(tblRD.Rows[iRowRD]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Math.Round(Math.Round(Convert.ToDouble(tblRD.Rows[iRowRD]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : rd.AMT_EE;
                            rd.FREQUENCY = Convert.ToDouble(tblRD.Rows[iRowRD]["FREQUENCY"]);
                            rd.Save(1);
                        }
                        rd.MoveNext();
                    }
                }
                 
                // Shift records also match on PAYCODE alone, against tblShift. Currency, exchange
                // rate and employer amount all stay as stored.
                if (shift.LoadByKey(PERIOD, CYCLE, EMPCODE,TRIALMODE))
                {
                    shift.Rewind();


                    for (int i = 0; i < shift.RowCount; i++)
                    {
                        int iRowShift = -1;
                        for (int j = 0; j < tblShift.Rows.Count; j++)
                        {

                            if (tblShift.Rows[j]["PAYCODE"].ToString().Trim() == shift.PAYCODE.Trim())
                            {
                                iRowShift = j;
                                break;
                            }
                        }


                        if (iRowShift >= 0)
                        {
                            shift.ID = shift.ID;
                            shift.PERIOD = shift.PERIOD;
                            shift.CYCLE = shift.CYCLE;
                            shift.EMPCODE = shift.EMPCODE;
                            shift.NO = shift.NO;
                            shift.PAYCODE = shift.PAYCODE;
                            shift.RATE = lib.isNumeric(tblShift.Rows[iRowShift]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Convert.ToDouble(tblShift.Rows[iRowShift]["RATE"]) : shift.RATE;
                            shift.FACTOR = shift.FACTOR;
                            shift.OT_TYPE = shift.OT_TYPE;
                            shift.DESCR = shift.DESCR;
                            shift.CATEGORY = shift.CATEGORY;
                            shift.COMPANY = shift.COMPANY;
                            shift.COSTCENTER = shift.COSTCENTER;
                            shift.DEPARTMENT = shift.DEPARTMENT;
                            shift.SCURR_CODE = shift.SCURR_CODE;
                            shift.AMT_ER = shift.AMT_ER;
                            shift.FCURR_CODE = shift.FCURR_CODE;
                            shift.EXCHANGE_RATE = shift.EXCHANGE_RATE;
                            shift.BATCH_GROUP = shift.BATCH_GROUP;
                            shift.ID = shift.ID;
                            shift.TRIAL_RUN = TRIALMODE.ToString();
                            shift.CPFREFERENCE = shift.CPFREFERENCE;
                            if (tblShift.Rows[iRowShift]["AMT_EE"] != null && !string.IsNullOrEmpty(tblShift.Rows[iRowShift]["AMT_EE"].ToString()) &&
                                lib.FormatString(shift.AMT_EE, "0.00").Trim() != tblShift.Rows[iRowShift]["AMT_EE"].ToString().Trim())
                            {
                                if (audit != null && audit.RowCount > 0)
                                    audit.ClearDataSet();
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = shift.PAYCODE;
                                audit.OLD_VALUE = lib.FormatString(shift.FREQUENCY, "0.00");
                                audit.NEW_VALUE = tblShift.Rows[iRowShift]["FREQUENCY"].ToString();
                                audit.USERID = this.UserID;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = EMPCODE;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE SHIFT ON P_HTRX";
                                audit.OTHER_DESC = "RATE: " + tblShift.Rows[iRowShift]["RATE"].ToString();
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();


                            }
                            shift.AMT_EE = lib.isNumeric(tblShift.Rows[iRowShift]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Math.Round(Math.Round(Convert.ToDouble(tblShift.Rows[iRowShift]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : shift.AMT_EE;
                            shift.FREQUENCY = Convert.ToDouble(tblShift.Rows[iRowShift]["FREQUENCY"]);
                            shift.Save(1);
                        }
                        shift.MoveNext();
                    }
                }
                // The commit is reached only when every section above finishes without an uncaught
                // exception. The BASIC update's caught error does not stop it.
                TRANSACTIONS.Commit();

            }

            catch (System.Exception ex)
            {
                // After the rollback, execution continues: reprocessing, reload and the success
                // message box all still run, with sSaveMessage holding this error.
                sSaveMessage = ex.Message.ToString().Replace("\n", "") + "; ";
                TRANSACTIONS.Rollback();
            }

            tnpld = null; tnplh = null; ta = null;
            ot = null; wage = null;
            rd = null; shift = null; 

            // Ends the grid connection before recalculation. INDO_MAIN is built from database,
            // user and server values rather than from this connection, so it works on the
            // committed data.
            EndConnection();

            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("THIRD TIMED GROUP (UPDATE ALL FROM GRID DATA): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = System.DateTime.Now;
            Lorrerex.PayrollCore.Core.INDO_MAIN process = new Lorrerex.PayrollCore.Core.INDO_MAIN(this.PERIOD, this.CYCLE, this._sDBName, this._sUser, this._sUserId, this._sServer);

            // Runs without reloading basic, recalculating or trial mode, and with IS_PROCESS
            // false. The batch group comes from the page text, and the encryption, multi-currency
            // and NPL hourly-rate settings come from EPayrollSession.
            process.RELOADBASIC = false;
            process.RECALC = false;
            process.CTYPE = "";
            process.TRIAL_RUN = false;

            process.ISENCRYPT = EPayrollSession.IsEncrypt;
            process.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            process.BATCH_GROUP = txtBatch.Text;
            process.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = Lorrerex.eSolution.ePayroll.EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            process.IS_PROCESS = false;
            // Uses the token's Country when the token exists and the country is neither null nor
            // empty. Otherwise it falls back to "SINGAPORE".
            if (System.Web.HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != ""
                && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != null)
            {
                process.COUNTRY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
            }
            else
            {
                process.COUNTRY = "SINGAPORE";
            }
            // Picks the run from the cycle code: "B" with TRIALMODE 'T' runs ProcessBonus as
            // BONUSTRIAL, "B" otherwise runs it as BONUS, "S" runs Process as SPECIAL, and any
            // other cycle runs Process with an empty CTYPE.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                process.CTYPE = "BONUSTRIAL";
                process.ProcessBonus(EMPCODE);
            }

            else if (CYCLE.Trim() == "B")
            {
                process.CTYPE = "BONUS";
                process.ProcessBonus(EMPCODE);
            }

            else if (CYCLE.Trim() == "S")
            {
                process.CTYPE = "SPECIAL";
                process.Process(EMPCODE);
            }
            else
            {
                process.Process(EMPCODE);
            }
            // Runs the same cycle-based dispatch a second time only when both the process and the
            // page report a script run.
            if (process.SCRIPT_RUN && this.SCRIPT_EMP_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    process.CTYPE = "BONUSTRIAL";
                    process.ProcessBonus(EMPCODE);
                }

                else if (CYCLE.Trim() == "B")
                {
                    process.CTYPE = "BONUS";
                    process.ProcessBonus(EMPCODE);
                }

                else if (CYCLE.Trim() == "S")
                {
                    process.CTYPE = "SPECIAL";
                    process.Process(EMPCODE);
                }
                else
                {
                    process.Process(EMPCODE);
                }
            }

            // Closes the connection INDO_MAIN used, once both possible runs have finished.
            process.CONNECTIONS.Close();

            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("FOURTH TIMED GROUP (RE-PROCESS COMPLETE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = System.DateTime.Now;
            Library lb = new Library();
            // After InitializeGrid, the old basic is read from the first row of the Session
            // allowance table. It counts only when that row's PAYCODE is exactly BASIC and its
            // AMT_EE is numeric; otherwise it is 0.
            InitializeGrid();
            double dOldBasic = (Session["tblAllowance"] != null && ((DataTable)Session["tblAllowance"]).Rows.Count > 0
                                && ((DataTable)Session["tblAllowance"]).Rows[0]["PAYCODE"] != null && ((DataTable)Session["tblAllowance"]).Rows[0]["PAYCODE"].ToString() == "BASIC"
                                && ((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"] != null
                                && !string.IsNullOrEmpty(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) &&
                                lb.isNumeric(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ?
                                Convert.ToDouble(((DataTable)Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) : 0);


            // Opens a fresh connection for the reload and the final audits. Everything from here
            // on uses the new CONNECTIONS and TRANSACTIONS.
            NewConnection(false);
            if (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                // Rebinds RunObj's DB helper to the new connection before the post-process step,
                // because its earlier binding belongs to the connection that was already ended.
                RunObj.DB.dbConn = CONNECTIONS;
                RunObj.DB.dbTrans = TRANSACTIONS;
                RunObj.DB.TRANSACTIONS = this.TRANSACTIONS;

                RunObj.SetDataToP_Htrx(EMPCODE, PERIOD, true, true);
            }

            Refresh();


            // The new basic comes from GetBasicSalary after Refresh, so it reflects the
            // recalculated data.
            double dNewBasic = GetBasicSalary();




            // A difference writes a basic-salary audit using double.ToString, so 3000 against
            // 3250.5 is logged as "3000" and "3250.5".
            if (dOldBasic != dNewBasic)
            {

                auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(this.CONNECTIONS, this.TRANSACTIONS);
                auditmain.Generate("P_HTRX", "BASIC", dOldBasic.ToString(),
                            dNewBasic.ToString(), UserID, DateTime.Now, EMPCODE, "UPDATE", "UPDATE BASIC SALARY ON P_HTRX",
                            "MODIFY PAY UPDATE",PERIOD,CYCLE);


                auditmain = null;


            }

            // A SAVE audit entry is written on every save that reaches this point, whether or not
            // anything changed.
            auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(this.CONNECTIONS, this.TRANSACTIONS);
            auditmain.Generate("P_HTRX", "SAVE MODIFY PAY BONUS", "", "", UserID, System.DateTime.Now,
                EMPCODE, "SAVE", "SAVE OPERATION PERFORMED ON P_HTRX", "MODIFY PAY BONUS",PERIOD,CYCLE);
            auditmain = null;


            RefreshDisplay();

            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("FIFTH TIMED GROUP (REFRESH COMPLETE): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = System.DateTime.Now;


            btnNewAllow.Enabled = true;

            // RunObj is bound again to the connection opened after reprocessing, so the log query
            // below runs on it rather than on the one ended earlier.
            if (RunObj == null) RunObj = new PayrollRunAdapter();
            RunObj.CONNECTIONS = this.CONNECTIONS;
            RunObj.TRANSACTIONS = this.TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = this.TRANSACTIONS;
            iNewMessageLogID = RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            // Only a log ID above the one recorded at the start means that reprocessing wrote new
            // messages. Equal or lower values leave sSaveMessage as it is.
            if (iNewMessageLogID > iMessageLogID)
            {
                // Reads the process-log rows for this period and cycle, starting from the ID
                // recorded before the save.
                DataTable dt = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS",iMessageLogID, false);
                string sMessage = string.Empty;
                string sTemp = string.Empty;
                // A null table skips the loop. Each message is followed by "; ", and an empty MSG
                // still adds the separator.
                for (int loopCnt = 0; dt != null && loopCnt < dt.Rows.Count; loopCnt++)
                {
                    sTemp = dt.Rows[loopCnt]["MSG"] != null && !string.IsNullOrEmpty(dt.Rows[loopCnt]["MSG"].ToString())
                        ? dt.Rows[loopCnt]["MSG"].ToString() : "";

                    // For example, messages "A" and "B" build "A; B; ", which is appended to
                    // sSaveMessage, giving "Data Saved Successfully! ...A; B; " when no error
                    // occurred.
                    sMessage = sMessage + sTemp + "; ";
                }

                if (!string.IsNullOrEmpty(sMessage))
                {
                    sSaveMessage += sMessage;
                }
            }

            EndConnection();

            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("SIXTH TIMED GROUP (ENDING): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = System.DateTime.Now;

            process = null;

            // Shows the success box with the Save message type whenever the method gets this far.
            // That includes runs where the outer catch or the BASIC update stored an error; only
            // the first catch's early return skips it.
            MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, MsgBoxMessageType.Save);
        }

    }
}
