/*
 * Saves one employee's edited pay details for the current period and cycle, then recomputes the
 * payroll and refreshes the page. The Save handler reads the grid tables kept in session, writes
 * audit entries for allowance changes and deletions, and matches each stored detail row (NPL
 * daily, NPL hourly, absent, overtime, rest day, shift) to a grid row by pay code, updating rate,
 * amount and frequency. Allowances are replaced outright, and the BASIC row is updated with a
 * direct SQL statement. All grid writes share the CONNECTIONS/TRANSACTIONS pair and are committed
 * or rolled back together. After that, the country payroll run, grid refresh, closing audit
 * entries and collection of new process log messages use a second connection, with each stage's
 * duration appended to dTimedResults.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared.Base;
using Lorrerex.PayrollCore.Lib;

using Lorrerex.eSolution.ePayroll.Core;

using Lorrerex.eSolution.ePayroll.Adapter;
using System.Collections.Generic;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;

using System.Globalization;
using System.Linq;


using System.IO.Compression;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage, ICallbackEventHandler
    {
        /// <summary>
        /// Uses two connections in turn. The first, opened by NewConnection(true), carries every
        /// grid write and ends in one Commit or Rollback. The second, opened by
        /// NewConnection(false) after the country re-run, carries the turbo copy-back, the refresh,
        /// the closing audit entries and the message-log read. STARTTIME is reset after each of six
        /// stages, so each TIMING value covers only its own stage.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
           // When RestrictedUser returns false, the handler exits before any connection is opened.
           // Nothing is written, no message is shown and no timing is recorded.
           if (!RestrictedUser()) 
           {
                return;
            }

        Library oLib = new Library();
        // The success text is only the default. A failure in any of the three catch blocks below
        // replaces it with the exception text plus "; ", and new process log messages are appended
        // to it near the end.
        sSaveMessage = "Data Saved Successfully! ...";

        // Each timed group subtracts STARTTIME from the current time and then resets STARTTIME.
        // Every block measures its own stage, not the time since the click.
        STARTTIME = DateTime.Now;

        // Opens the connection and transaction stored in CONNECTIONS and TRANSACTIONS. Every data
        // object, audit object and DbConnect created below is bound to this pair, so their writes
        // belong to the unit that ends in Commit or Rollback.
        NewConnection(true);

        // RunObj is created only when it is null. Either way, its connection and transaction
        // references are then replaced with the pair just opened, so its reads and writes run
        // inside this transaction rather than one held from earlier.
        RunObj = RunObj == null ? new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter() : RunObj;
        RunObj.CONNECTIONS = CONNECTIONS;
        RunObj.TRANSACTIONS=TRANSACTIONS;
        RunObj.DB.dbConn = CONNECTIONS;
        RunObj.DB.dbTrans = TRANSACTIONS;
        RunObj.DB.TRANSACTIONS = TRANSACTIONS;

        // Records the newest "PROCESS" message log ID for this period and cycle before anything is
        // saved. Near the end the ID is read again, and the log is fetched only when the new ID is
        // greater. For example, 120 now and 123 after the re-run means messages are collected from
        // 120 on.
        iMessageLogID = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);

        TIMING = DateTime.Now - STARTTIME;
        // Minutes, Seconds and Milliseconds are the TimeSpan's component parts, not totals. A span
        // of 1 h 2 min 5 s prints as "2 min(s) 5 sec(s)" with the hour left out.
        dTimedResults.Append("FIRST TIMED GROUP (INITIALIZE): " + TIMING.Minutes + " min(s) " + TIMING.Seconds + " sec(s) " + TIMING.Milliseconds + " milli(s) \n");

        STARTTIME = DateTime.Now;


        // The setting must be present and exactly "1"; a missing key or any other value counts as
        // off. When it is on, the employee's period data is passed to SetDataToP_HtrxTrax first.
        // The BASIC update then targets P_HTRX_TRAX, and SetDataToP_Htrx is called after the
        // re-run under the same check.
        if (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
        {
            RunObj.SetDataToP_HtrxTrax(this.PERIOD, this.EMPCODE, true);
        }
        
        // This audit pass can fail, for example when a session table is missing and the loop
        // dereferences null. In that case the error text is shown, the transaction is rolled back,
        // the connection is ended and the handler returns, skipping the grid save and the re-run.
        try
        {
            // Both tables are the session objects that tblPayDetailDeleted and
            // tblPayDetailAllowance read again below. The audit loops here and the grid save later
            // see the same rows.
            DataTable tblDataDeleted = (DataTable)Session["tbldeletedallow"];

            DataTable tblDataAllow = (DataTable)Session["tblAllowance"];

            // SaveAllowance runs before either audit loop. The loops then write one audit entry
            // per changed or deleted allowance row, using OLDVALUE, AMT_EE and LASTOP as they
            // stand in session.
            SaveAllowance();

            TIMING = DateTime.Now - STARTTIME;
            dTimedResults.Append("SECOND TIMED GROUP (SAVE ALLOWANCE): " + TIMING.Minutes + " min(s) " + TIMING.Seconds + " sec(s) " + TIMING.Milliseconds + " milli(s) \n");
            
            STARTTIME = DateTime.Now;

            // dAmount and sLastOp are declared outside the loop but fully reassigned for each row,
            // so no value carries over from one row to the next.
            double dAmount = 0;
            string sLastOp = "";
            for (int i = 0; i < tblDataAllow.Rows.Count; i++)
            {
                // A cell counts as 0.00 when it is null, empty (a DBNull cell converts to "") or
                // not numeric under NumberStyles.Float. A blank OLDVALUE and a blank AMT_EE
                // therefore compare equal and produce no audit entry.
                double dOldAmount = tblDataAllow.Rows[i]["OLDVALUE"] != null && !String.IsNullOrEmpty(tblDataAllow.Rows[i]["OLDVALUE"].ToString()) && oLib.isNumeric(tblDataAllow.Rows[i]["OLDVALUE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblDataAllow.Rows[i]["OLDVALUE"].ToString()) : 0.00;
                dAmount = tblDataAllow.Rows[i]["AMT_EE"] != null && !String.IsNullOrEmpty(tblDataAllow.Rows[i]["AMT_EE"].ToString()) && oLib.isNumeric(tblDataAllow.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblDataAllow.Rows[i]["AMT_EE"].ToString()) : 0.00;
                // A null or empty LASTOP is treated as "NORMAL", which lets the row through the
                // INSERT check below whenever its amount changed.
                sLastOp = tblDataAllow.Rows[i]["LASTOP"] != null && !String.IsNullOrEmpty(tblDataAllow.Rows[i]["LASTOP"].ToString()) ? tblDataAllow.Rows[i]["LASTOP"].ToString() : "NORMAL";

                // Writes an UPDATE audit entry only when the amount changed and the row was not
                // just inserted; an inserted row has no earlier value to report. For example,
                // OLDVALUE "100", AMT_EE "120.5" and an empty LASTOP give 100 ≠ 120.5 and
                // "NORMAL", so an entry is written. The same amounts with LASTOP "insert " are
                // trimmed and uppercased to "INSERT" and skipped.
                if (dOldAmount != dAmount && sLastOp.ToUpper().Trim()!="INSERT")
                {
                    // Creates a new AUDIT object for each entry, bound to the same connection and
                    // transaction as the save. Generate records the raw OLDVALUE and AMT_EE cell
                    // text, not the parsed numbers used in the comparison.
                    auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS); 
                    auditmain.Generate("P_HTRX", tblDataAllow.Rows[i]["PAYCODE"].ToString(), tblDataAllow.Rows[i]["OLDVALUE"].ToString(), tblDataAllow.Rows[i]["AMT_EE"].ToString(), UserID, DateTime.Now, EMPCODE, "UPDATE", "UPDATE ALLOWANCE ON P_HTRX", "MODIFY PAY UPDATE", PERIOD, CYCLE);
                    auditmain = null;
                }
            }

            TIMING = DateTime.Now - STARTTIME;
            dTimedResults.Append("SECOND TIMED GROUP (UPDATE AUDIT TRAIL): " + TIMING.Minutes + " min(s) " + TIMING.Seconds + " sec(s) " + TIMING.Milliseconds + " milli(s) \n");
            
            STARTTIME = DateTime.Now;
            
            // Every row of the deleted-allowance table gets a DELETE audit entry, with no
            // comparison. The row's AMT_EE text is passed as the new value, next to OLDVALUE.
            for (int i = 0; i < tblDataDeleted.Rows.Count; i++)
            {
                auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS); 
                auditmain.Generate("P_HTRX", tblDataDeleted.Rows[i]["PAYCODE"].ToString(), tblDataDeleted.Rows[i]["OLDVALUE"].ToString(), tblDataDeleted.Rows[i]["AMT_EE"].ToString(), UserID, DateTime.Now, EMPCODE, "DELETE", "DELETE ALLOWANCE ON P_HTRX", "MODIFY PAY DELETE", PERIOD, CYCLE);
                auditmain = null;
            }

            
            TIMING = DateTime.Now - STARTTIME;
            dTimedResults.Append("SECOND TIMED GROUP (DELETE AUDIT TRAIL): " + TIMING.Minutes + " min(s) " + TIMING.Seconds + " sec(s) " + TIMING.Milliseconds + " milli(s) \n");
            
            STARTTIME = DateTime.Now;
            
        }
        catch (Exception ex)
        {
            // Newlines are removed from the exception text so the message shows on one line in
            // lblMessages.
            sSaveMessage = ex.Message.ToString().Replace("\n", "")+"; ";
            lblMessages.Text = sSaveMessage;
            TRANSACTIONS.Rollback();
            EndConnection();
            return;
        }


        // Reaching this line means both audit loops finished, so any error text from an earlier
        // save is cleared from the label.
        lblMessages.Text = "";

        string sCompany = "";
        string sDept = "";
        string sGrade = "";
        string sCategory = "";

        ((Page)this).Session["bRowEditing"] = false;

        // Reads the six grid tables from session. tblNPL holds three kinds of rows told apart by
        // TABLETYPE ("NPLDAILY", "NPLHOUR", "ABSENT"). Overtime, rest day and shift rows each have
        // their own table and are matched on PAYCODE alone.
        DataTable tblPayDetailNPL = (DataTable)Session["tblNPL"];
        DataTable tblPayDetailOvertime = (DataTable)Session["tblOT"];
        DataTable tblPayDetailAllowance = (DataTable)Session["tblAllowance"];
        DataTable tblPayDetailDeleted = (DataTable)Session["tbldeletedallow"];
        DataTable tblPayDetailRestday = (DataTable)Session["tblRD"];
        DataTable tblPayDetailShift = (DataTable)Session["tblShift"];

        // One _AUDIT object is reused for every grid audit entry below. Before each AddNew, its
        // data set is cleared if it still holds rows, so the previous entry's row is not carried
        // into the next Save.
        audit = new _AUDIT(CONNECTIONS, TRANSACTIONS);

        // Each _P_DTRX* object wraps one kind of pay detail row and shares the open connection and
        // transaction. LoadByKey fills it with the stored rows for this period, cycle, employee
        // and trial mode. It is walked with Rewind, RowCount and MoveNext, and the current row is
        // written with Save.
        _P_DTRXAS oDtrxPayDetailAS = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
        _P_DTRXND oDtrxPayDetailND = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
        _P_DTRXNH oDtrxPayDetailNH = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
        _P_DTRXOT oDtrxPayDetailOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
        _P_DTRXAW oDtrxPayDetailAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
        _P_DTRXRD oDtrxPayDetailRD = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
        _P_DTRXSF oDtrxPayDetailSF = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);

        // COMPUTATIONS is built only to provide PERIODSTARTDATE for the organisation lookup below.
        // The trimmed EMPCODE is passed here, while the lookup uses EMPCODE as it stands.
        COMPUTATIONS oComputation = new COMPUTATIONS(EMPCODE.Trim(), CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);

        _EMP_PROS oEmpPros = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);


        // Loads the employee's organisation record nearest the period start. When none is found,
        // the four strings stay empty and new allowance rows get empty values for those fields.
        // sDept carries COST_CENTRE and sGrade carries DEPARTMENT; they are later written to
        // COSTCENTER and DEPARTMENT respectively.
        if (oEmpPros.LoadNearestAsc(EMPCODE, oComputation.PERIODSTARTDATE))
        {
            sCompany = oEmpPros.COMPANYCODE;
            sDept = oEmpPros.COST_CENTRE;
            sGrade = oEmpPros.DEPARTMENT;
            sCategory = oEmpPros.CATEGORY;
        }

        try
        {
            // Updates only stored rows that have a match. A stored NPL daily row with no grid row
            // of the same pay code is left as it is, and a grid row with no stored row is never
            // inserted by this loop.
            if (oDtrxPayDetailND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                oDtrxPayDetailND.Rewind();
                for (int i = 0; i < oDtrxPayDetailND.RowCount; i++)
                {
                    int iFind = -1;

                    // The match is the first grid row with TABLETYPE "NPLDAILY" and the same
                    // trimmed PAYCODE. If two stored rows share a pay code, both take their values
                    // from that same first grid row.
                    for (int j = 0; j < tblPayDetailNPL.Rows.Count; j++)
                    {
                        if (tblPayDetailNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY")
                        {
                            if (tblPayDetailNPL.Rows[j]["PAYCODE"].ToString().Trim() == oDtrxPayDetailND.PAYCODE.Trim())
                            {
                                iFind = j;
                                break;
                            }
                        }
                    }

                    if (iFind >= 0)
                    {
                        // The key, batch and identity fields are assigned from their own current
                        // values, so the stored row keeps them when saved. Only RATE, TRIAL_RUN,
                        // FREQUENCY and AMT_EE take new values here.
                        oDtrxPayDetailND.ID = oDtrxPayDetailND.ID;
                        oDtrxPayDetailND.PERIOD = oDtrxPayDetailND.PERIOD;
                        oDtrxPayDetailND.CYCLE = oDtrxPayDetailND.CYCLE;
                        oDtrxPayDetailND.EMPCODE = oDtrxPayDetailND.EMPCODE;
                        oDtrxPayDetailND.PAYCODE = oDtrxPayDetailND.PAYCODE; 
                        // RATE takes the grid value when it parses under NumberStyles.Float and
                        // otherwise keeps the stored rate, so a blank grid rate never wipes a
                        // stored one.
                        oDtrxPayDetailND.RATE = oLib.isNumeric(tblPayDetailNPL.Rows[iFind]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailNPL.Rows[iFind]["RATE"]) : oDtrxPayDetailND.RATE; ;
                        oDtrxPayDetailND.BATCH_GROUP = oDtrxPayDetailND.BATCH_GROUP;
                        oDtrxPayDetailND.TRIAL_RUN = TRIALMODE.ToString();


                        // The audit entry is triggered by comparing amounts as text: the trimmed
                        // grid AMT_EE against the stored AMT_EE passed through FormatString with
                        // "0.00". If the stored 100 renders as "100.00", a grid value of "100"
                        // still counts as a change. The entry records FREQUENCY as old and new
                        // values and puts the rate in OTHER_DESC.
                        if (tblPayDetailNPL.Rows[iFind]["AMT_EE"] != null && !String.IsNullOrEmpty(tblPayDetailNPL.Rows[iFind]["AMT_EE"].ToString()) && oLib.FormatString(oDtrxPayDetailND.AMT_EE, "0.00").Trim() != tblPayDetailNPL.Rows[iFind]["AMT_EE"].ToString().Trim())
                        {
                            if (audit != null && audit.RowCount > 0)
                            {
                                audit.ClearDataSet();
                            }

                            audit.AddNew();
                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = "NPL DAILY";
                            audit.OLD_VALUE = oLib.FormatString(oDtrxPayDetailND.FREQUENCY, "0.00");
                            audit.NEW_VALUE = tblPayDetailNPL.Rows[iFind]["FREQUENCY"].ToString();
                            audit.USERID = UserID;
                            audit.TRANSTAMP = DateTime.Now;
                            audit.EMP_NO = oDtrxPayDetailND.EMPCODE;
                            audit.OP = "UPDATE";
                            audit.OP_DESC = "UPDATE NPL DAILY ON P_HTRX";
                            audit.OTHER_DESC = "RATE: " + tblPayDetailNPL.Rows[iFind]["RATE"].ToString();
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();
                        }

                        // Clears LASTOP on the session row so that a later save through this
                        // handler does not treat the row as changed again.
                        tblPayDetailNPL.Rows[iFind]["LASTOP"] = "";

                        // FREQUENCY is converted without a numeric check. A blank or non-numeric
                        // grid frequency throws, and the outer catch rolls back the whole save.
                        oDtrxPayDetailND.FREQUENCY = Convert.ToDouble(tblPayDetailNPL.Rows[iFind]["FREQUENCY"]);

                        // Rounds twice: to 3 decimals away from zero, then to 2 decimals to even.
                        // For example, 2.1251 becomes 2.125 and then 2.12, because the midpoint
                        // goes to the even digit. A non-numeric grid amount keeps the stored
                        // amount.
                        oDtrxPayDetailND.AMT_EE = oLib.isNumeric(tblPayDetailNPL.Rows[iFind]["AMT_EE"].ToString(), NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblPayDetailNPL.Rows[iFind]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : oDtrxPayDetailND.AMT_EE; ;

                        // Save(1) is used for every matched-row update in this handler. The
                        // allowance rows below use Save(0) for both deletes and inserts.
                        oDtrxPayDetailND.Save(1);
                    }
                    // The cursor advances whether or not a match was found, so each stored row is
                    // visited exactly once.
                    oDtrxPayDetailND.MoveNext();
                }
            }

            // NPL hourly rows follow the same match-and-update steps as NPL daily, but only grid
            // rows with TABLETYPE "NPLHOUR" are considered.
            if (oDtrxPayDetailNH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                oDtrxPayDetailNH.Rewind();
                for (int i = 0; i < oDtrxPayDetailNH.RowCount; i++)
                {
                    // As in the daily loop, -1 means no grid row matched, and the stored hourly
                    // row is then saved unchanged only by not being touched at all.
                    int iFindNPL1H = -1;
                    for (int j = 0; j < tblPayDetailNPL.Rows.Count; j++)
                    {
                        if (tblPayDetailNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR")
                        {
                            if (tblPayDetailNPL.Rows[j]["PAYCODE"].ToString().Trim() == oDtrxPayDetailNH.PAYCODE.Trim())
                            {
                                iFindNPL1H = j;
                                break;
                            }
                        }
                    }

                    if (iFindNPL1H >= 0)
                    {
                        oDtrxPayDetailNH.ID = oDtrxPayDetailNH.ID;
                        oDtrxPayDetailNH.PERIOD = oDtrxPayDetailNH.PERIOD;
                        oDtrxPayDetailNH.CYCLE = oDtrxPayDetailNH.CYCLE;
                        oDtrxPayDetailNH.EMPCODE = oDtrxPayDetailNH.EMPCODE;
                        oDtrxPayDetailNH.PAYCODE = oDtrxPayDetailNH.PAYCODE;
                        oDtrxPayDetailNH.RATE = oLib.isNumeric(tblPayDetailNPL.Rows[iFindNPL1H]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailNPL.Rows[iFindNPL1H]["RATE"]) : oDtrxPayDetailNH.RATE; ;
                        oDtrxPayDetailNH.BATCH_GROUP = oDtrxPayDetailNH.BATCH_GROUP;
                        oDtrxPayDetailNH.TRIAL_RUN = TRIALMODE.ToString();


                        if (tblPayDetailNPL.Rows[iFindNPL1H]["AMT_EE"] != null && !String.IsNullOrEmpty(tblPayDetailNPL.Rows[iFindNPL1H]["AMT_EE"].ToString()) && oLib.FormatString(oDtrxPayDetailNH.AMT_EE, "0.00").Trim() != tblPayDetailNPL.Rows[iFindNPL1H]["AMT_EE"].ToString().Trim())
                        {
                            if (audit != null && audit.RowCount > 0)
                            {
                                audit.ClearDataSet();
                            }

                            audit.AddNew();

                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = "NPL HOURLY";
                            audit.OLD_VALUE = oLib.FormatString(oDtrxPayDetailNH.FREQUENCY, "0.00");
                            audit.NEW_VALUE = tblPayDetailNPL.Rows[iFindNPL1H]["FREQUENCY"].ToString();
                            audit.USERID = UserID;
                            audit.TRANSTAMP = DateTime.Now;
                            audit.EMP_NO = oDtrxPayDetailNH.EMPCODE;
                            audit.OP = "UPDATE";
                            audit.OP_DESC = "UPDATE NPL HOURLY ON P_HTRX";
                            audit.OTHER_DESC = "RATE: " + tblPayDetailNPL.Rows[iFindNPL1H]["RATE"].ToString();
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();
                        }

                        tblPayDetailNPL.Rows[iFindNPL1H]["LASTOP"] = "";

                        // Amount is set before frequency here, the reverse of the daily loop. Both
                        // read only from the grid row, so the order does not change the result.
                        oDtrxPayDetailNH.AMT_EE = oLib.isNumeric(tblPayDetailNPL.Rows[iFindNPL1H]["AMT_EE"].ToString(), NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblPayDetailNPL.Rows[iFindNPL1H]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : oDtrxPayDetailNH.AMT_EE; ;

                        oDtrxPayDetailNH.FREQUENCY = Convert.ToDouble(tblPayDetailNPL.Rows[iFindNPL1H]["FREQUENCY"]);

                        oDtrxPayDetailNH.Save(1);
                    }
                    oDtrxPayDetailNH.MoveNext();
                }
            }

            // Absent rows are matched against the same tblNPL table, restricted to TABLETYPE
            // "ABSENT", and audited under the field name "ABSENT".
            if (oDtrxPayDetailAS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                oDtrxPayDetailAS.Rewind();
                for (int i = 0; i < oDtrxPayDetailAS.RowCount; i++)
                {
                    int iFind = -1;

                    for (int j = 0; j < tblPayDetailNPL.Rows.Count; j++)
                    {
                        if (tblPayDetailNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT")
                        {
                            if (tblPayDetailNPL.Rows[j]["PAYCODE"].ToString().Trim() == oDtrxPayDetailAS.PAYCODE.Trim())
                            {
                                iFind = j;
                                break;
                            }
                        }
                    }

                    if (iFind >= 0)
                    {
                        oDtrxPayDetailAS.ID = oDtrxPayDetailAS.ID;
                        oDtrxPayDetailAS.PERIOD = oDtrxPayDetailAS.PERIOD;
                        oDtrxPayDetailAS.CYCLE = oDtrxPayDetailAS.CYCLE;
                        oDtrxPayDetailAS.EMPCODE = oDtrxPayDetailAS.EMPCODE;
                        oDtrxPayDetailAS.PAYCODE = oDtrxPayDetailAS.PAYCODE;
                        oDtrxPayDetailAS.RATE = oLib.isNumeric(tblPayDetailNPL.Rows[iFind]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailNPL.Rows[iFind]["RATE"]) : oDtrxPayDetailAS.RATE;
                        oDtrxPayDetailAS.BATCH_GROUP = oDtrxPayDetailAS.BATCH_GROUP;
                        oDtrxPayDetailAS.TRIAL_RUN = TRIALMODE.ToString();

                        // Same text comparison as the NPL loops. An empty grid amount never
                        // produces an audit entry, but the row is still saved with any new rate
                        // and frequency.
                        if (tblPayDetailNPL.Rows[iFind]["AMT_EE"] != null && !String.IsNullOrEmpty(tblPayDetailNPL.Rows[iFind]["AMT_EE"].ToString()) && oLib.FormatString(oDtrxPayDetailAS.AMT_EE, "0.00").Trim() != tblPayDetailNPL.Rows[iFind]["AMT_EE"].ToString().Trim())
                        {
                            if (audit != null && audit.RowCount > 0)
                            {
                                audit.ClearDataSet();
                            }

                            audit.AddNew();

                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = "ABSENT";
                            audit.OLD_VALUE = oLib.FormatString(oDtrxPayDetailAS.FREQUENCY, "0.00");
                            audit.NEW_VALUE = tblPayDetailNPL.Rows[iFind]["FREQUENCY"].ToString();
                            audit.USERID = UserID;
                            audit.TRANSTAMP = DateTime.Now;
                            audit.EMP_NO = oDtrxPayDetailAS.EMPCODE;
                            audit.OP = "UPDATE";
                            audit.OP_DESC = "UPDATE ABSENT ON P_HTRX";
                            audit.OTHER_DESC = "RATE: " + tblPayDetailNPL.Rows[iFind]["RATE"].ToString();
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();
                        }

                        tblPayDetailNPL.Rows[iFind]["LASTOP"] = "";

                        oDtrxPayDetailAS.AMT_EE = oLib.isNumeric(tblPayDetailNPL.Rows[iFind]["AMT_EE"].ToString(), NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblPayDetailNPL.Rows[iFind]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : oDtrxPayDetailAS.AMT_EE; ;

                        oDtrxPayDetailAS.FREQUENCY = Convert.ToDouble(tblPayDetailNPL.Rows[iFind]["FREQUENCY"]);  ;

                        oDtrxPayDetailAS.Save(1);
                    }
                    oDtrxPayDetailAS.MoveNext();
                }
            }

            // Overtime rows are matched on PAYCODE alone against the overtime grid table, with no
            // TABLETYPE filter.
            if (oDtrxPayDetailOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                oDtrxPayDetailOT.Rewind();

                for (int i = 0; i < oDtrxPayDetailOT.RowCount; i++)
                {
                    int iFind = -1;

                    for (int j = 0; j < tblPayDetailOvertime.Rows.Count; j++)
                    {
                        if (tblPayDetailOvertime.Rows[j]["PAYCODE"].ToString().Trim() == oDtrxPayDetailOT.PAYCODE.Trim()) 
                        {
                            iFind = j;
                            break;
                        }
                    }

                    if (iFind >= 0)
                    {
                        oDtrxPayDetailOT.ID = oDtrxPayDetailOT.ID;
                        oDtrxPayDetailOT.PERIOD = oDtrxPayDetailOT.PERIOD;
                        oDtrxPayDetailOT.CYCLE = oDtrxPayDetailOT.CYCLE;
                        oDtrxPayDetailOT.EMPCODE = oDtrxPayDetailOT.EMPCODE;
                        // NO, FACTOR, OT_TYPE and DESCR keep their stored values. For overtime,
                        // only rate, amount, frequency and trial mode come from the grid.
                        oDtrxPayDetailOT.NO = oDtrxPayDetailOT.NO;
                        oDtrxPayDetailOT.PAYCODE = oDtrxPayDetailOT.PAYCODE;
                        oDtrxPayDetailOT.RATE = oLib.isNumeric(tblPayDetailOvertime.Rows[iFind]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailOvertime.Rows[iFind]["RATE"]) : oDtrxPayDetailOT.RATE; 
                        oDtrxPayDetailOT.FACTOR = oDtrxPayDetailOT.FACTOR; 
                        oDtrxPayDetailOT.OT_TYPE = oDtrxPayDetailOT.OT_TYPE;  
                        oDtrxPayDetailOT.DESCR = oDtrxPayDetailOT.DESCR; 
                        oDtrxPayDetailOT.BATCH_GROUP = oDtrxPayDetailOT.BATCH_GROUP;
                        oDtrxPayDetailOT.TRIAL_RUN = TRIALMODE.ToString();


                        if (tblPayDetailOvertime.Rows[iFind]["AMT_EE"] != null && !String.IsNullOrEmpty(tblPayDetailOvertime.Rows[iFind]["AMT_EE"].ToString()) && oLib.FormatString(oDtrxPayDetailOT.AMT_EE,"0.00").Trim() != tblPayDetailOvertime.Rows[iFind]["AMT_EE"].ToString().Trim())
                        {
                            if (audit != null && audit.RowCount > 0)
                            {
                                audit.ClearDataSet();
                            }

                            audit.AddNew();

                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = "OVERTIME";
                            audit.OLD_VALUE = oLib.FormatString(oDtrxPayDetailOT.FREQUENCY, "0.00");
                            audit.NEW_VALUE = tblPayDetailOvertime.Rows[iFind]["FREQUENCY"].ToString();
                            audit.USERID = UserID;
                            audit.TRANSTAMP = DateTime.Now;
                            audit.EMP_NO = oDtrxPayDetailOT.EMPCODE;
                            audit.OP = "UPDATE";
                            audit.OP_DESC = "UPDATE OVERTIME ON P_HTRX";
                            audit.OTHER_DESC = "RATE: " + tblPayDetailOvertime.Rows[iFind]["RATE"].ToString();
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();
                        }

                        // Clears LASTOP on the overtime grid row, as the NPL loops do, before the
                        // stored row is saved.
                        tblPayDetailOvertime.Rows[iFind]["LASTOP"] = "";

                        oDtrxPayDetailOT.AMT_EE = oLib.isNumeric(tblPayDetailOvertime.Rows[iFind]["AMT_EE"].ToString(), NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblPayDetailOvertime.Rows[iFind]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : oDtrxPayDetailOT.AMT_EE; ;

                        oDtrxPayDetailOT.FREQUENCY = Convert.ToDouble(tblPayDetailOvertime.Rows[iFind]["FREQUENCY"]); ;

                        oDtrxPayDetailOT.Save(1);
                    }

                    oDtrxPayDetailOT.MoveNext();
                }
            }

            // Makes sure the allowance object holds no rows before LoadByKey fills it with the
            // stored allowances.
            if (oDtrxPayDetailAW != null && oDtrxPayDetailAW.RowCount > 0)
            {
                oDtrxPayDetailAW.ClearDataSet();
            }
            
            // Allowances are replaced, not matched. Each stored allowance row for this key is
            // deleted and saved, counting down from RowCount, and every non-BASIC grid row is then
            // added as a new record. A row removed from the grid is simply not added back.
            if (oDtrxPayDetailAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                oDtrxPayDetailAW.Rewind();
                for (int i = oDtrxPayDetailAW.RowCount; i > 0; i--)
                {
                    oDtrxPayDetailAW.ID = oDtrxPayDetailAW.ID;
                    oDtrxPayDetailAW.DeleteCurrentRow();

                    oDtrxPayDetailAW.Save(0);

                    oDtrxPayDetailAW.MoveNext();
                }
            }

            // Walks the allowance grid in order. Non-BASIC rows become new records through
            // oDtrxPayDetailAW; the BASIC row is never added that way, and its stored row is
            // updated by the SQL statement further down.
            for (int i = 0; i < tblPayDetailAllowance.Rows.Count; i++)
            {
                if (tblPayDetailAllowance.Rows[i]["PAYCODE"].ToString().Trim() != "BASIC")
                {
                    oDtrxPayDetailAW.AddNew();

                    oDtrxPayDetailAW.PERIOD = this.PERIOD;
                    oDtrxPayDetailAW.CYCLE = this.CYCLE;
                    oDtrxPayDetailAW.EMPCODE = this.EMPCODE;
                    // NO becomes 0 when the cell is null, empty or not numeric. Otherwise it is
                    // converted with Convert.ToInt32.
                    oDtrxPayDetailAW.NO = tblPayDetailAllowance.Rows[i]["NO"] != null && !String.IsNullOrEmpty(tblPayDetailAllowance.Rows[i]["NO"].ToString()) && oLib.isNumeric(tblPayDetailAllowance.Rows[i]["NO"].ToString(), NumberStyles.Float) ? Convert.ToInt32(tblPayDetailAllowance.Rows[i]["NO"]) : 0;

                    oDtrxPayDetailAW.PAYCODE = tblPayDetailAllowance.Rows[i]["PAYCODE"].ToString().Trim();

                    oDtrxPayDetailAW.SCURR_CODE = tblPayDetailAllowance.Rows[i]["SCURR_CODE"].ToString().Trim();

                    // A blank grid amount gives 0.00. A non-blank value that does not parse keeps
                    // whatever the newly added record already holds, not an earlier stored value.
                    if (tblPayDetailAllowance.Rows[i]["AMT_EE"] != null && tblPayDetailAllowance.Rows[i]["AMT_EE"].ToString().Trim() != "")
                    {
                        oDtrxPayDetailAW.AMT_EE = oLib.isNumeric(tblPayDetailAllowance.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailAllowance.Rows[i]["AMT_EE"]) : oDtrxPayDetailAW.AMT_EE;
                    }
                    else
                    {
                        oDtrxPayDetailAW.AMT_EE = 0.00;
                    }

                    // Fields assigned from themselves keep whatever value AddNew gave the new
                    // record.
                    oDtrxPayDetailAW.AMT_ER = oDtrxPayDetailAW.AMT_ER;

                    // Each of the four organisation fields keeps a non-blank value already on the
                    // new record. Otherwise it is filled from the lookup above, and stays empty if
                    // that lookup found nothing.
                    if (oDtrxPayDetailAW.DEPARTMENT != null && oDtrxPayDetailAW.DEPARTMENT.Trim() != "")
                    { oDtrxPayDetailAW.DEPARTMENT = oDtrxPayDetailAW.DEPARTMENT; }
                    else { oDtrxPayDetailAW.DEPARTMENT = sGrade; }

                    if (oDtrxPayDetailAW.COSTCENTER != null && oDtrxPayDetailAW.COSTCENTER.Trim() != "")
                    { oDtrxPayDetailAW.COSTCENTER = oDtrxPayDetailAW.COSTCENTER; }
                    else { oDtrxPayDetailAW.COSTCENTER = sDept; }

                    if (oDtrxPayDetailAW.CATEGORY != null && oDtrxPayDetailAW.CATEGORY.Trim() != "")
                    { oDtrxPayDetailAW.CATEGORY = oDtrxPayDetailAW.CATEGORY; }
                    else { oDtrxPayDetailAW.CATEGORY = sCategory; }

                    if (oDtrxPayDetailAW.COMPANY != null && oDtrxPayDetailAW.COMPANY.Trim() != "")
                    { oDtrxPayDetailAW.COMPANY = oDtrxPayDetailAW.COMPANY; }
                    else { oDtrxPayDetailAW.COMPANY = sCompany; }


                    // The page-level CPFREFERENCE is used when it is non-empty; otherwise the
                    // record keeps its own value.
                    oDtrxPayDetailAW.CPFREFERENCE = !string.IsNullOrEmpty(this.CPFREFERENCE) ? CPFREFERENCE : oDtrxPayDetailAW.CPFREFERENCE;

                    oDtrxPayDetailAW.CPFTYPE = oDtrxPayDetailAW.CPFTYPE;

                    oDtrxPayDetailAW.FCURR_CODE = tblPayDetailAllowance.Rows[i]["FCURR_CODE"].ToString().Trim();

                    // EXCHANGE_RATE and FREQUENCY are converted without a numeric check. Blank
                    // gives 0.00, and text that does not parse throws and rolls back the whole
                    // save.
                    if (tblPayDetailAllowance.Rows[i]["EXCHANGE_RATE"] != null && tblPayDetailAllowance.Rows[i]["EXCHANGE_RATE"].ToString().Trim() != "")
                    {
                        oDtrxPayDetailAW.EXCHANGE_RATE = Convert.ToDouble(tblPayDetailAllowance.Rows[i]["EXCHANGE_RATE"]);
                    }
                    else
                    {
                        oDtrxPayDetailAW.EXCHANGE_RATE = 0.00;
                    }

                    if (tblPayDetailAllowance.Rows[i]["FAMOUNT_EE"] != null && tblPayDetailAllowance.Rows[i]["FAMOUNT_EE"].ToString().Trim() != "")
                    {
                        oDtrxPayDetailAW.FAMOUNT_EE = oLib.isNumeric(tblPayDetailAllowance.Rows[i]["FAMOUNT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailAllowance.Rows[i]["FAMOUNT_EE"]) : oDtrxPayDetailAW.FAMOUNT_EE;
                    }
                    else
                    {
                        oDtrxPayDetailAW.FAMOUNT_EE = 0.00;
                    }
                    
                    oDtrxPayDetailAW.FAMOUNT_ER = oDtrxPayDetailAW.FAMOUNT_ER;

                    if (tblPayDetailAllowance.Rows[i]["FREQUENCY"] != null && tblPayDetailAllowance.Rows[i]["FREQUENCY"].ToString().Trim() != "")
                    {
                        oDtrxPayDetailAW.FREQUENCY = Convert.ToDouble(tblPayDetailAllowance.Rows[i]["FREQUENCY"]);
                    }
                    else
                    {
                        oDtrxPayDetailAW.FREQUENCY = 0.00;
                    }

                    if (tblPayDetailAllowance.Rows[i]["RATE"] != null && tblPayDetailAllowance.Rows[i]["RATE"].ToString().Trim() != "")
                    {
                        oDtrxPayDetailAW.RATE = oLib.isNumeric(tblPayDetailAllowance.Rows[i]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailAllowance.Rows[i]["RATE"]) : oDtrxPayDetailAW.RATE;
                    }
                    else
                    {
                        oDtrxPayDetailAW.RATE = 0.00;
                    }


                    oDtrxPayDetailAW.FACTOR = oDtrxPayDetailAW.FACTOR;
                    // A null OT_TYPE cell becomes an empty string. DBNull is not null, so that
                    // case goes through ToString and also yields an empty string.
                    oDtrxPayDetailAW.OT_TYPE = tblPayDetailAllowance.Rows[i]["OT_TYPE"] != null ? tblPayDetailAllowance.Rows[i]["OT_TYPE"].ToString().Trim() : ""; ;
                    oDtrxPayDetailAW.DESCR = tblPayDetailAllowance.Rows[i]["DESC"].ToString().Trim();
                    oDtrxPayDetailAW.SPLIT_AMT = tblPayDetailAllowance.Rows[i]["SPLIT_AMT"].ToString().Trim();
                    oDtrxPayDetailAW.DAY = oDtrxPayDetailAW.DAY;
                    oDtrxPayDetailAW.HOUR = oDtrxPayDetailAW.HOUR;
                    oDtrxPayDetailAW.HOURLYRATE = oDtrxPayDetailAW.HOURLYRATE;
                    oDtrxPayDetailAW.DAILYRATE = oDtrxPayDetailAW.DAILYRATE;
                    oDtrxPayDetailAW.DAILYAMT = oDtrxPayDetailAW.DAILYAMT;
                    oDtrxPayDetailAW.HOURLYAMT = oDtrxPayDetailAW.HOURLYAMT;

                    if (tblPayDetailAllowance.Rows[i]["CV_AMT_EE"] != null && tblPayDetailAllowance.Rows[i]["CV_AMT_EE"].ToString().Trim() != "")
                    {
                        oDtrxPayDetailAW.CV_AMT_EE = oLib.isNumeric(tblPayDetailAllowance.Rows[i]["CV_AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailAllowance.Rows[i]["CV_AMT_EE"]) : oDtrxPayDetailAW.CV_AMT_EE;
                    }
                    else
                    {
                        oDtrxPayDetailAW.CV_AMT_EE = 0.00;
                    }

                    if (tblPayDetailAllowance.Rows[i]["CV_AMT_ER"] != null && tblPayDetailAllowance.Rows[i]["CV_AMT_ER"].ToString().Trim() != "")
                    {
                        oDtrxPayDetailAW.CV_AMT_ER = oLib.isNumeric(tblPayDetailAllowance.Rows[i]["CV_AMT_ER"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailAllowance.Rows[i]["CV_AMT_ER"]) : oDtrxPayDetailAW.CV_AMT_ER;
                    }
                    else
                    {
                        oDtrxPayDetailAW.CV_AMT_ER = 0.00;
                    }

                    // New allowance rows take BATCH_GROUP from the txtBatch text box, while
                    // matched detail rows keep their stored batch.
                    oDtrxPayDetailAW.BATCH_GROUP = txtBatch.Text.Trim();

                    oDtrxPayDetailAW.TRIAL_RUN = TRIALMODE.ToString();


                    // Writes an allowance audit entry only when LASTOP is non-empty. OP and
                    // OP_DESC use the raw LASTOP text. NEW_VALUE is the grid amount formatted
                    // "0.00", or "0.00" when that amount does not parse.
                    if (tblPayDetailAllowance.Rows[i]["LASTOP"] != null && tblPayDetailAllowance.Rows[i]["LASTOP"].ToString().Trim() != "")
                    {
                        if (audit != null && audit.RowCount > 0)
                        {
                            audit.ClearDataSet();
                        }

                        audit.AddNew();
                        audit.TABLENAME = "P_HTRX";
                        audit.FIELDNAME = oDtrxPayDetailAW.PAYCODE.ToString();
                        audit.OLD_VALUE = tblPayDetailAllowance.Rows[i]["OLDVALUE"].ToString();
                       
                        audit.NEW_VALUE = oLib.FormatString(Convert.ToDouble(oLib.isNumeric(tblPayDetailAllowance.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ? tblPayDetailAllowance.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
                        audit.USERID = UserID;
                        audit.TRANSTAMP = DateTime.Now;
                        audit.EMP_NO = this.EMPCODE;
                        audit.OP = tblPayDetailAllowance.Rows[i]["LASTOP"].ToString();
                        audit.OP_DESC = tblPayDetailAllowance.Rows[i]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                        audit.OTHER_DESC = "";
                        audit.PERIOD = PERIOD;
                        audit.CYCLE = CYCLE;
                        audit.Save();
                    }

                    // LASTOP is cleared before Save(0), so the session row no longer marks a
                    // pending operation once it has been written.
                    tblPayDetailAllowance.Rows[i]["LASTOP"] = "";

                    oDtrxPayDetailAW.Save(0);

                }
                // For BASIC Salary Amt_Ee
                else if (tblPayDetailAllowance.Rows[i]["PAYCODE"].ToString().Trim() == "BASIC")
                {
                    // The BASIC amount and quantity parse to 0.00 when the grid cells are not
                    // numeric.
                    double dAmount = oLib.isNumeric(tblPayDetailAllowance.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailAllowance.Rows[i]["AMT_EE"]) : 0.00;
                    double dAmtQty = oLib.isNumeric(tblPayDetailAllowance.Rows[i]["FREQUENCY"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailAllowance.Rows[i]["FREQUENCY"]) : 0.00;


                    // When CasualLabourSystem is "1", the BASIC amount written is OLDVALUE, not
                    // the grid AMT_EE, so a grid edit to the BASIC amount is not stored. FREQUENCY
                    // from the grid is still written.
                    if (EPayrollSession.CasualLabourSystem == "1")
                    {
                        dAmount = oLib.isNumeric(tblPayDetailAllowance.Rows[i]["OLDVALUE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailAllowance.Rows[i]["OLDVALUE"]) : 0.00;
                    }
                   

                    // Each key matches, by name, a placeholder built from GetParamSyntax in the
                    // statement below. PERIOD, CYCLE and EMPCODE are trimmed first, and TRIAL_RUN
                    // is passed as TRIALMODE.
                    Dictionary<string, object> oParam = new Dictionary<string, object>();
                    oParam.Add("EMPCODE", EMPCODE.Trim());
                    oParam.Add("PERIOD", PERIOD.Trim());
                    oParam.Add("CYCLE", CYCLE.Trim());
                    oParam.Add("AMT_EE", dAmount);
                    oParam.Add("FREQUENCY", dAmtQty);
                    oParam.Add("TRIAL_RUN", TRIALMODE);

                    // The BASIC audit entry follows the same rule as other allowances: written
                    // only when LASTOP is non-empty, with FIELDNAME fixed to "BASIC".
                    if (tblPayDetailAllowance.Rows[i]["LASTOP"] != null && tblPayDetailAllowance.Rows[i]["LASTOP"].ToString().Trim() != "")
                    {
                        if (audit != null && audit.RowCount > 0)
                        {
                            audit.ClearDataSet();
                        }

                        audit.AddNew();

                        audit.TABLENAME = "P_HTRX";
                        audit.FIELDNAME = "BASIC";

                        audit.OLD_VALUE = tblPayDetailAllowance.Rows[i]["OLDVALUE"].ToString();
                       

                        audit.NEW_VALUE = oLib.FormatString(Convert.ToDouble(oLib.isNumeric(tblPayDetailAllowance.Rows[i]["AMT_EE"].ToString(), NumberStyles.Float) ? tblPayDetailAllowance.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
                        audit.USERID = UserID;
                        audit.TRANSTAMP = DateTime.Now;
                        audit.EMP_NO = this.EMPCODE;
                        audit.OP = tblPayDetailAllowance.Rows[i]["LASTOP"].ToString();
                        audit.OP_DESC = tblPayDetailAllowance.Rows[i]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                        audit.OTHER_DESC = "";
                        audit.PERIOD = PERIOD;
                        audit.CYCLE = CYCLE;
                        audit.Save();
                    }

                    // LASTOP on the BASIC session row is cleared whether or not the update below
                    // succeeds.
                    tblPayDetailAllowance.Rows[i]["LASTOP"] = "";

                   
                        // A separate DbConnect wrapped around the already open connection and
                        // transaction, so the BASIC update commits or rolls back with the rest of
                        // the grid save.
                        DbConnect _connection = new DbConnect();
                        _connection.dbConn = CONNECTIONS;
                        _connection.dbTrans = TRANSACTIONS;
                        _connection.DbSource = 1;

                        // A failure here is caught locally. It only overwrites sSaveMessage, does
                        // not stop the allowance loop, and leaves the outer transaction to commit.
                        try
                        {
                            // Uses the same turbo check as the start of the handler, so BASIC is
                            // updated in P_HTRX_TRAX whenever the data was passed to
                            // SetDataToP_HtrxTrax, and in P_HTRX otherwise.
                            string syear = "P_HTRX";

                            if (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
                            {
                                syear = "P_HTRX_TRAX";
                            }
                            string _strSql = "";
                            // The statement changes only rows whose PAYCODE is 'BASIC' and
                            // TRANSTYPE is 'WAGES' for this period, cycle, employee and trial
                            // mode. If no row matches, nothing is updated.
                            _strSql = " UPDATE " + syear + " SET " 
                                + " AMT_EE =" + DoEncryptDecrypt(oParam["AMT_EE"].ToString(), false) + ", " 
                                + " FREQUENCY = " + _connection.GetParamSyntax() + "FREQUENCY" 
                                + " WHERE PERIOD = " + _connection.GetParamSyntax() + "PERIOD"
                                + "   AND CYCLE = " + _connection.GetParamSyntax() + "CYCLE"
                                + " AND EMPCODE=" + _connection.GetParamSyntax() + "EMPCODE"
                                + " AND PAYCODE='BASIC'"
                             + " AND TRANSTYPE='WAGES'"
                                + " AND TRIAL_RUN=" + _connection.GetParamSyntax() + "TRIAL_RUN;";

                            _connection.ExecuteNonQuery(_strSql, true, oParam); 
                        }
                        catch (Exception ex)
                        {
                            sSaveMessage = ex.Message.ToString().Replace("\n", "")+"; ";
                        }
                }
            }// End of Allowance

            // Rest day rows are matched on PAYCODE alone against the rest day grid table, like
            // overtime.
            if (oDtrxPayDetailRD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                oDtrxPayDetailRD.Rewind();

                for (int i = 0; i < oDtrxPayDetailRD.RowCount; i++)
                {
                    int iFind = -1;

                    for (int j = 0; j < tblPayDetailRestday.Rows.Count; j++)
                    {
                        if (tblPayDetailRestday.Rows[j]["PAYCODE"].ToString().Trim() == oDtrxPayDetailRD.PAYCODE.Trim())
                        {
                            iFind = j;
                            break;
                        }
                    }

                    if (iFind >= 0)
                    {
                        oDtrxPayDetailRD.ID = oDtrxPayDetailRD.ID;
                        oDtrxPayDetailRD.PERIOD = oDtrxPayDetailRD.PERIOD;
                        oDtrxPayDetailRD.CYCLE = oDtrxPayDetailRD.CYCLE;
                        oDtrxPayDetailRD.EMPCODE = oDtrxPayDetailRD.EMPCODE;
                        oDtrxPayDetailRD.NO = oDtrxPayDetailRD.NO;
                        oDtrxPayDetailRD.PAYCODE = oDtrxPayDetailRD.PAYCODE;
                        

                        // When Customize_Company equals that literal, the rate is rounded to 2
                        // decimals away from zero; for example, 0.125 becomes 0.13. The second
                        // round to 2 decimals then changes nothing. Every other company stores the
                        // parsed rate unrounded.
                        if (EPayrollSession.Customize_Company == "TPL")
                        {
                            oDtrxPayDetailRD.RATE = oLib.isNumeric(tblPayDetailRestday.Rows[iFind]["RATE"].ToString(), NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblPayDetailRestday.Rows[iFind]["RATE"]), 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : oDtrxPayDetailRD.RATE;
                        }
                        else
                        {
                            oDtrxPayDetailRD.RATE = oLib.isNumeric(tblPayDetailRestday.Rows[iFind]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailRestday.Rows[iFind]["RATE"]) : oDtrxPayDetailRD.RATE;
                        }
                        
                        oDtrxPayDetailRD.FACTOR = oDtrxPayDetailRD.FACTOR;
                        oDtrxPayDetailRD.OT_TYPE = oDtrxPayDetailRD.OT_TYPE;
                        oDtrxPayDetailRD.DESCR = oDtrxPayDetailRD.DESCR;
                        oDtrxPayDetailRD.CATEGORY = oDtrxPayDetailRD.CATEGORY;
                        oDtrxPayDetailRD.COMPANY = oDtrxPayDetailRD.COMPANY;
                        oDtrxPayDetailRD.COSTCENTER = oDtrxPayDetailRD.COSTCENTER;
                        oDtrxPayDetailRD.DEPARTMENT = oDtrxPayDetailRD.DEPARTMENT;                        
                        oDtrxPayDetailRD.BATCH_GROUP = oDtrxPayDetailRD.BATCH_GROUP;
                        oDtrxPayDetailRD.TRIAL_RUN = TRIALMODE.ToString();
                        oDtrxPayDetailRD.CPFREFERENCE = oDtrxPayDetailRD.CPFREFERENCE;
                        oDtrxPayDetailRD.FCURR_CODE = oDtrxPayDetailRD.FCURR_CODE;                        
                        oDtrxPayDetailRD.EXCHANGE_RATE = oDtrxPayDetailRD.EXCHANGE_RATE;

                        // The rest day audit entry uses the pay code as FIELDNAME and the page
                        // EMPCODE as EMP_NO. Unlike the NPL and overtime loops, LASTOP on rest day
                        // and shift grid rows is not cleared.
                        if (tblPayDetailRestday.Rows[iFind]["AMT_EE"] != null && !String.IsNullOrEmpty(tblPayDetailRestday.Rows[iFind]["AMT_EE"].ToString()) && oLib.FormatString(oDtrxPayDetailRD.AMT_EE, "0.00").Trim() != tblPayDetailRestday.Rows[iFind]["AMT_EE"].ToString().Trim())
                        {
                            if (audit != null && audit.RowCount > 0)
                            {
                                audit.ClearDataSet();
                            }

                            audit.AddNew();

                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = oDtrxPayDetailRD.PAYCODE;
                            audit.OLD_VALUE = oLib.FormatString(oDtrxPayDetailRD.FREQUENCY, "0.00");

                            audit.NEW_VALUE = tblPayDetailRestday.Rows[iFind]["FREQUENCY"].ToString();
                            audit.USERID = UserID;
                            audit.TRANSTAMP = DateTime.Now;
                            audit.EMP_NO = EMPCODE;
                            audit.OP = "UPDATE";
                            audit.OP_DESC = "UPDATE RESTDAY ON P_HTRX";
                            audit.OTHER_DESC = "RATE: " + tblPayDetailRestday.Rows[iFind]["RATE"].ToString();
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();
                        }


                        // Same double rounding as the other detail tables. Frequency is converted
                        // without a numeric check, so an unreadable value rolls back the save.
                        oDtrxPayDetailRD.AMT_EE = oLib.isNumeric(tblPayDetailRestday.Rows[iFind]["AMT_EE"].ToString(), NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblPayDetailRestday.Rows[iFind]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : oDtrxPayDetailRD.AMT_EE; ;
                        oDtrxPayDetailRD.FREQUENCY = Convert.ToDouble(tblPayDetailRestday.Rows[iFind]["FREQUENCY"]);

                        oDtrxPayDetailRD.Save(1);
                    }

                    oDtrxPayDetailRD.MoveNext();
                }
            }

            // Shift rows follow the rest day steps, matched on PAYCODE against the shift grid
            // table, with the rate taken without extra rounding.
            if (oDtrxPayDetailSF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                oDtrxPayDetailSF.Rewind();

                for (int i = 0; i < oDtrxPayDetailSF.RowCount; i++)
                {
                    int iFind = -1;

                    for (int j = 0; j < tblPayDetailShift.Rows.Count; j++)
                    {
                        if (tblPayDetailShift.Rows[j]["PAYCODE"].ToString().Trim() == oDtrxPayDetailSF.PAYCODE.Trim())
                        {
                            iFind = j;
                            break;
                        }
                    }

                    if (iFind >= 0)
                    {
                        oDtrxPayDetailSF.ID = oDtrxPayDetailSF.ID;
                        oDtrxPayDetailSF.PERIOD = oDtrxPayDetailSF.PERIOD;
                        oDtrxPayDetailSF.CYCLE = oDtrxPayDetailSF.CYCLE;
                        oDtrxPayDetailSF.EMPCODE = oDtrxPayDetailSF.EMPCODE;
                        oDtrxPayDetailSF.NO = oDtrxPayDetailSF.NO;
                        oDtrxPayDetailSF.PAYCODE = oDtrxPayDetailSF.PAYCODE;

                        oDtrxPayDetailSF.RATE = oLib.isNumeric(tblPayDetailShift.Rows[iFind]["RATE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(tblPayDetailShift.Rows[iFind]["RATE"]) : oDtrxPayDetailSF.RATE;

                        oDtrxPayDetailSF.FACTOR = oDtrxPayDetailSF.FACTOR;
                        oDtrxPayDetailSF.OT_TYPE = oDtrxPayDetailSF.OT_TYPE;
                        oDtrxPayDetailSF.DESCR = oDtrxPayDetailSF.DESCR;
                        oDtrxPayDetailSF.CATEGORY = oDtrxPayDetailSF.CATEGORY;
                        oDtrxPayDetailSF.COMPANY = oDtrxPayDetailSF.COMPANY;
                        oDtrxPayDetailSF.COSTCENTER = oDtrxPayDetailSF.COSTCENTER;
                        oDtrxPayDetailSF.DEPARTMENT = oDtrxPayDetailSF.DEPARTMENT;
                        oDtrxPayDetailSF.SCURR_CODE = oDtrxPayDetailSF.SCURR_CODE;
                        oDtrxPayDetailSF.AMT_ER = oDtrxPayDetailSF.AMT_ER;
                        oDtrxPayDetailSF.FCURR_CODE = oDtrxPayDetailSF.FCURR_CODE;
                        oDtrxPayDetailSF.EXCHANGE_RATE = oDtrxPayDetailSF.EXCHANGE_RATE;
                        oDtrxPayDetailSF.BATCH_GROUP = oDtrxPayDetailSF.BATCH_GROUP;
                        oDtrxPayDetailSF.ID = oDtrxPayDetailSF.ID;
                        oDtrxPayDetailSF.TRIAL_RUN = TRIALMODE.ToString();
                        oDtrxPayDetailSF.CPFREFERENCE = oDtrxPayDetailSF.CPFREFERENCE;

                        if (tblPayDetailShift.Rows[iFind]["AMT_EE"] != null && !String.IsNullOrEmpty(tblPayDetailShift.Rows[iFind]["AMT_EE"].ToString()) && oLib.FormatString(oDtrxPayDetailSF.AMT_EE, "0.00").Trim() != tblPayDetailShift.Rows[iFind]["AMT_EE"].ToString().Trim())
                        {
                            if (audit != null && audit.RowCount > 0)
                            {
                                audit.ClearDataSet();
                            }

                            audit.AddNew();

                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = oDtrxPayDetailSF.PAYCODE;
                            audit.OLD_VALUE = oLib.FormatString(oDtrxPayDetailSF.FREQUENCY, "0.00");

                            audit.NEW_VALUE = tblPayDetailShift.Rows[iFind]["FREQUENCY"].ToString();
                            audit.USERID = UserID;
                            audit.TRANSTAMP = DateTime.Now;
                            audit.EMP_NO = EMPCODE;
                            audit.OP = "UPDATE";
                            audit.OP_DESC = "UPDATE SHIFT ON P_HTRX";
                            audit.OTHER_DESC = "RATE: " + tblPayDetailShift.Rows[iFind]["RATE"].ToString();
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();
                        }


                        oDtrxPayDetailSF.AMT_EE = oLib.isNumeric(tblPayDetailShift.Rows[iFind]["AMT_EE"].ToString(), NumberStyles.Float) ? Math.Round(Math.Round(Convert.ToDouble(tblPayDetailShift.Rows[iFind]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : oDtrxPayDetailSF.AMT_EE; ;
                        oDtrxPayDetailSF.FREQUENCY = Convert.ToDouble(tblPayDetailShift.Rows[iFind]["FREQUENCY"]);

                        oDtrxPayDetailSF.Save(1);
                    }
                    oDtrxPayDetailSF.MoveNext();
                }
            }

            // Commit is reached only when nothing in the block threw. A failed BASIC update does
            // not prevent it, because that error is caught inside the loop.
            TRANSACTIONS.Commit();
        }
        catch (Exception ex)
        {
            // The error text replaces any earlier message. After Rollback, none of the grid writes
            // or transaction-bound audit entries remain, yet the handler goes on to the re-run and
            // refresh below.
            sSaveMessage = ex.Message.ToString().Replace("\n", "")+"; ";

            TRANSACTIONS.Rollback();
        }

        // Drops the references to the detail objects once their transaction has ended.
        oDtrxPayDetailND = null;
        oDtrxPayDetailNH = null;

        oDtrxPayDetailAS = null;
        oDtrxPayDetailOT = null;
        oDtrxPayDetailAW = null;
        oDtrxPayDetailRD = null;
        oDtrxPayDetailSF = null;

        // Ends the first connection before the country payroll run, so the run does not take place
        // inside the save transaction.
        EndConnection();

        TIMING = DateTime.Now - STARTTIME;
        dTimedResults.Append("THIRD TIMED GROUP (UPDATE ALL FROM GRID DATA): " + TIMING.Minutes + " min(s) " + TIMING.Seconds + " sec(s) " + TIMING.Milliseconds + " milli(s) \n");

        STARTTIME = DateTime.Now;

        // Only "SINGAPORE" and "INDONESIA" trigger a payroll re-run; any other country value
        // leaves the saved data uncomputed. The check runs whether the save committed or rolled
        // back.
        if (_sCountry == "SINGAPORE")
        {
            SingaporePayrollMain();
        }

        if (_sCountry == "INDONESIA")
        {
            IndonesiaPayrollMain();
        }

        TIMING = DateTime.Now - STARTTIME;
        dTimedResults.Append("FOURTH TIMED GROUP (RE-PROCESS COMPLETE): " + TIMING.Minutes + " min(s) " + TIMING.Seconds + " sec(s) " + TIMING.Milliseconds + " milli(s) \n");

        STARTTIME = DateTime.Now;

        oLib = new Library();
        // InitializeGrid runs before the old BASIC amount is read from session.
        InitializeGrid();

        // The "old" BASIC amount is the grid AMT_EE of the first session allowance row, and only
        // when that row's PAYCODE is exactly "BASIC" with no trimming. In every other case,
        // including a non-numeric amount, it is 0.00. For example, a first row of BASIC / "3000"
        // gives 3000.
        double oldBasicSalAmount = ((Page)this).Session["tblAllowance"] != null && ((DataTable)((Page)this).Session["tblAllowance"]).Rows.Count > 0 &&
            ((DataTable)((Page)this).Session["tblAllowance"]).Rows[0]["PAYCODE"] != null && ((DataTable)((Page)this).Session["tblAllowance"]).Rows[0]["PAYCODE"].ToString() == "BASIC" ?
            ((DataTable)((Page)this).Session["tblAllowance"]).Rows[0]["AMT_EE"] != null && !String.IsNullOrEmpty(((DataTable)((Page)this).Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) && oLib.isNumeric(((DataTable)((Page)this).Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(((DataTable)((Page)this).Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) : 0.00 : 0.00;
        // Opens the second connection. Everything from the turbo copy-back to the message-log read
        // runs on it.
        NewConnection(false);

        // Under the turbo setting, RunObj is rebound to the new connection and SetDataToP_Htrx is
        // called, pairing with the SetDataToP_HtrxTrax call at the start of the handler.
        if (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
        {
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            RunObj.SetDataToP_Htrx(EMPCODE, PERIOD, true);
        }

        Refresh();
        // The new BASIC amount is read after Refresh, so it reflects the state following the
        // re-run and the turbo copy-back.
        double newBasicSalAmount = GetBasicSalary();

        // An exact comparison of doubles. For example, 3000 before and 3200 after writes an UPDATE
        // entry with "3000" and "3200"; equal values write nothing.
        if (oldBasicSalAmount != newBasicSalAmount)
        {
            auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
            auditmain.Generate("P_HTRX", "BASIC", oldBasicSalAmount.ToString(), newBasicSalAmount.ToString(), UserID, DateTime.Now, EMPCODE, "UPDATE", "UPDATE BASIC SALARY ON P_HTRX", "MODIFY PAY UPDATE", PERIOD, CYCLE);
            auditmain = null;
        }


        // This SAVE audit entry is written on every path that reaches this line, with empty old
        // and new values, whether the grid save committed or rolled back.
        auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
        auditmain.Generate("P_HTRX", "SAVE MODIFY PAY SPECIAL", "", "", UserID, DateTime.Now, EMPCODE, "SAVE", "SAVE OPERATION PERFORMED ON P_HTRX", "MODIFY PAY SPECIAL", PERIOD, CYCLE);
        auditmain = null;

        // RefreshDisplay runs after both closing audit entries have been generated.
        RefreshDisplay();

        TIMING = DateTime.Now - STARTTIME;
        dTimedResults.Append("FIFTH TIMED GROUP (REFRESH COMPLETE): " + TIMING.Minutes + " min(s) " + TIMING.Seconds + " sec(s) " + TIMING.Milliseconds + " milli(s) \n");

        STARTTIME = DateTime.Now;

        // Re-enables the new-allowance button for the refreshed grid.
        btnNewAllow.Enabled = true;

        // RunObj is rebound to the second connection before the log is read, because its
        // references still point at the first connection, which has already ended.
        RunObj = RunObj == null ? new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter() : RunObj;
        RunObj.CONNECTIONS = CONNECTIONS;
        RunObj.TRANSACTIONS = TRANSACTIONS;
        RunObj.DB.dbConn = CONNECTIONS;
        RunObj.DB.dbTrans = TRANSACTIONS;
        RunObj.DB.TRANSACTIONS = TRANSACTIONS;

        iNewMessageLogID = RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);

        // Collects log messages only when a newer "PROCESS" entry exists than the one recorded at
        // the start of the handler.
        if (iNewMessageLogID > iMessageLogID)
        {
            DataTable tblMsg = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
            string sAllMsg = string.Empty;
            string sMsg = string.Empty;
            // A null table is treated as having no rows. Each MSG is followed by "; ", so messages
            // "A" and "B" give "A; B; ", and an empty MSG still adds "; ".
            for (int m = 0; tblMsg != null && m < tblMsg.Rows.Count; m++)
            {
                sMsg = tblMsg.Rows[m]["MSG"] != null && !String.IsNullOrEmpty(tblMsg.Rows[m]["MSG"].ToString()) ? tblMsg.Rows[m]["MSG"].ToString() : "";
                sAllMsg += sMsg + "; ";
            }

            // Any collected messages are appended after whatever sSaveMessage already holds, which
            // is either the success text or the last error text.
            if (!String.IsNullOrEmpty(sAllMsg))
            {
                sSaveMessage += sAllMsg;
            }

        }

        // Ends the second connection once the log has been read.
        EndConnection();

        TIMING = DateTime.Now - STARTTIME;
        // The sixth group measures only the message-log stage, from the reset after the refresh to
        // here.
        dTimedResults.Append("SIXTH TIMED GROUP (ENDING): " + TIMING.Minutes + " min(s) " + TIMING.Seconds + " sec(s) " + TIMING.Milliseconds + " milli(s) \n");

        STARTTIME = DateTime.Now;

        // Shows the payroll message box with the Success icon and Save message type once every
        // earlier stage has finished.
        MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
        }
    }
}
