/*
 * Saves an employee's edited pay lines for one period and cycle, then reprocesses that employee's
 * payroll, as the server side of an ASP.NET client callback. GetCallbackResult first saves and
 * audits allowance changes. Then, on one shared connection and transaction, it writes grid values
 * held in Session tables back onto the stored NPL daily, NPL hourly, absent, overtime, allowance,
 * rest day and shift rows, replaces the stored allowance rows and updates the BASIC wage row with
 * direct SQL, committing once at the end. Next it runs PAYROLL_MAIN for the employee, reloads the
 * page on a new connection, audits a changed basic salary and the save itself, and appends process
 * log messages raised since the start to sSaveMessage. Elapsed time for each stage is appended to
 * dTimedResults, and the reply is "-1" only when the first allowance step fails.
 */
using System; 
using System.Data; 
using System.Web;
using System.Web.Security; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Web.UI.WebControls.WebParts; 
using System.Web.UI.HtmlControls; 
using System.Data.SqlClient; 
using RestSharp;
using System.Collections.Generic; 
using Lorrerex.PayrollCore.Core; 
using Lorrerex.PayrollCore.Lib; 
using Lorrerex.PayrollCore.DataAccess; 
using Lorrerex.eSolution.ePayroll.Core; 
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.SqlClient;
using System.Data.OleDb;
using Infragistics.WebUI.UltraWebGrid; 
using Lorrerex.eSolution.Adapter; 
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// ASP.NET calls this to get the reply string for a client callback. It returns "-1" when
        /// the first block, which saves and audits allowances, throws, after rolling back. In every
        /// other case it returns "1", even when the main save block rolls back; sSaveMessage then
        /// carries the exception text instead of the success text. The stages must run in this
        /// order: save on one transaction and commit, end the connection, reprocess, then open a
        /// new connection to refresh the page and read the process log.
        /// </summary>
        public string GetCallbackResult()
        {
            // Helper used below for isNumeric checks with NumberStyles.Float and for FormatString
            // with a "0.00" pattern. A fresh instance replaces it before the refresh stage.
            Library l = new Library();
            // Default reply text. The catch blocks below overwrite it with an exception message,
            // and the log step near the end appends process messages to it.
            sSaveMessage = "Data Saved Successfully! ...";

            // Each timed group measures from the latest reset of STARTTIME to the moment its line
            // is appended to dTimedResults, so each label covers only the work since the previous
            // reset.
            STARTTIME = DateTime.Now;
            // variable declaration 
            NewConnection(true);

            // Reuses the page's existing PayrollRunAdapter when there is one. Either way, it is
            // bound here to the same connection and transaction as the rest of the save, both on
            // its own properties and on its DB helper.
            RunObj = (RunObj == null ? new PayrollRunAdapter() : RunObj);
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            // Log id taken before anything is saved. After reprocessing, a second id is read, and
            // if it is larger, the messages logged since this one are appended to the reply. That
            // only works if this read comes before the save and reprocess stages.
            this.iMessageLogID = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);
            // TIMING is a TimeSpan, and Minutes, Seconds and Milliseconds are its components, not
            // totals. A stage of 65.2 seconds prints as 1 min(s) 5 sec(s) 200 milli(s), and whole
            // hours are not shown.
            TIMING = DateTime.Now - STARTTIME;
            dTimedResults.Append("FIRST TIMED GROUP (INITIALIZE): " + TIMING.Minutes.ToString() + " min(s) "
                + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = DateTime.Now;
            //*********************************************
            // SAVING ON SALARY RECORD    
            //*********************************************
            string sCompanyCode;
            // The organisation fields are filled from the employee's nearest profile record and
            // serve only as fallbacks for new allowance rows.
            string sDepartment;
            string sCategory;
            string sCostCenter;
            DataTable tbl;
            DataTable tblOT;
            DataTable tblAllow;
            DataTable tbldeletedallow;
            DataTable tblrd;
            DataTable tblshift;
            // One adapter per stored transaction kind. Each one is built on the shared connection
            // and transaction, so the single Commit or Rollback at the end of the main block
            // covers all of them.
            _P_DTRXAS DAS;
            _P_DTRXND DND;
            _P_DTRXNH DNH;
            _P_DTRXOT DOT;
            _P_DTRXAW DAW;
            _P_DTRXRD DRD;
            _P_DTRXSF DSF;
            COMPUTATIONS objCompu;
            _EMP_PROS emppros;
            PAYROLL_MAIN epay;
            // currentbasic is the BASIC amount taken from the grid, and basic is the amount read
            // back after reprocessing. A difference between the two produces a basic salary audit
            // entry.
            double currentbasic = 0;
            double basic = 0;

            try
            {
                // Both grid tables come from Session. If either key is missing, the cast yields
                // null and the loops below throw, which reaches this block's catch and ends the
                // callback with "-1".
                tbldeletedallow = (DataTable)Session["tbldeletedallow"];
                tblAllow = (DataTable)Session["tblAllowance"];
                // If SaveAllowance throws, neither audit loop runs, and the catch below rolls back
                // and returns "-1".
                SaveAllowance();
                TIMING = DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (SAVE ALLOWANCE): " + TIMING.Minutes.ToString() + " min(s) "
                    + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = DateTime.Now;

                double oldValue = 0;
                double newValue = 0;
                string lastOp = "";
                // Writes an UPDATE audit for each allowance row whose amount changed. A missing,
                // empty or non-numeric OLDVALUE or AMT_EE counts as 0, and a blank LASTOP counts
                // as "NORMAL". Example: OLDVALUE "100", AMT_EE "120.5" and LASTOP "" give 100 !=
                // 120.5 with a non-INSERT op, so one entry is written. OLDVALUE "" with AMT_EE "0"
                // gives 0 == 0, so nothing is written.
                for (int i = 0; i < tblAllow.Rows.Count; i++)
                {
                    oldValue = ((tblAllow.Rows[i]["OLDVALUE"] != null && !string.IsNullOrEmpty(
                        tblAllow.Rows[i]["OLDVALUE"].ToString()) && l.isNumeric(tblAllow.Rows[i]["OLDVALUE"].ToString(),
                        System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblAllow.Rows[i]["OLDVALUE"].ToString()) : 0);
                    newValue = ((tblAllow.Rows[i]["AMT_EE"] != null && !string.IsNullOrEmpty(
                        tblAllow.Rows[i]["AMT_EE"].ToString()) && l.isNumeric(tblAllow.Rows[i]["AMT_EE"].ToString(),
                        System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(tblAllow.Rows[i]["AMT_EE"].ToString()) : 0);
                    lastOp = (tblAllow.Rows[i]["LASTOP"] != null && !string.IsNullOrEmpty(
                        tblAllow.Rows[i]["LASTOP"].ToString()) ? tblAllow.Rows[i]["LASTOP"].ToString() : "NORMAL");

                    // LASTOP is upper-cased and trimmed before the test, so " insert" is skipped
                    // too. The entry itself records the raw OLDVALUE and AMT_EE text, not the
                    // parsed numbers.
                    if (oldValue != newValue && lastOp.ToUpper().Trim() != "INSERT")
                    {
                        //INSERT AUDIT
                        auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
                        auditmain.Generate("P_HTRX"
                        , tblAllow.Rows[i]["PAYCODE"].ToString()
                        , tblAllow.Rows[i]["OLDVALUE"].ToString()
                        , tblAllow.Rows[i]["AMT_EE"].ToString()
                        , UserID.ToString()
                        , DateTime.Now
                        , EMPCODE
                        , "UPDATE"
                        , "UPDATE ALLOWANCE ON P_HTRX"
                        , "MODIFY PAY UPDATE"
                        , PERIOD
                        , CYCLE);
                        auditmain = null;
                    }
                }

                TIMING = DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (UPDATE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) "
                    + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = DateTime.Now;

                
                // Every row in the deleted-allowance table gets a DELETE audit, with no check on
                // its values. An empty table writes nothing.
                for (int i = 0; i < tbldeletedallow.Rows.Count; i++)
                {
                    //INSERT AUDIT
                    auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
                    auditmain.Generate("P_HTRX"
                    , tbldeletedallow.Rows[i]["PAYCODE"].ToString()
                    , tbldeletedallow.Rows[i]["OLDVALUE"].ToString()
                    , tbldeletedallow.Rows[i]["AMT_EE"].ToString()
                    , UserID.ToString()
                    , DateTime.Now
                    , EMPCODE
                    , "DELETE"
                    , "DELETE ALLOWANCE ON P_HTRX"
                    , "MODIFY PAY DELETE"
                    , PERIOD
                    , CYCLE);
                    auditmain = null;
                }

                TIMING = DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (DELETE AUDIT TRAIL): " + TIMING.Minutes.ToString() + " min(s) "
                    + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
                STARTTIME = DateTime.Now;
            }
            catch (Exception)
            {
                // Any failure while saving or auditing allowances undoes the transaction, ends the
                // connection and answers "-1". The grid save, the reprocess and the refresh below
                // do not run.
                TRANSACTIONS.Rollback();
                EndConnection();
                return "-1";
            }

            //*********************************************

            this.lblMessages.Text = "";

            // These must be definitely assigned before use below. When LoadNearestAsc finds no
            // profile they stay empty, and that empty text becomes the fallback for new allowance
            // rows.
            sCompanyCode = "";
            sDepartment = "";
            sCategory = "";
            sCostCenter = "";

            // The grid tables are read from Session again here. tblAllow is re-read after
            // SaveAllowance, so it is whatever table that key holds now. Later steps clear LASTOP
            // directly on rows of these table objects.
            Session["bRowEditing"] = false;
            tbl = (DataTable)Session["tblNPL"];
            tblOT = (DataTable)Session["tblOT"];
            tblAllow = (DataTable)Session["tblAllowance"];
            tbldeletedallow = (DataTable)Session["tbldeletedallow"];
            tblrd = (DataTable)Session["tblRD"];
            tblshift = (DataTable)Session["tblShift"];
            // One _AUDIT object is reused for every grid audit entry. Before each entry it is
            // cleared if it holds rows, and then AddNew, the field assignments and Save write
            // exactly one row.
            this.audit = new _AUDIT(CONNECTIONS, this.TRANSACTIONS);

            DAS = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            DND = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
            DNH = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            DOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            DAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            DRD = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            DSF = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);

            // COMPUTATIONS is built here only to supply PERIODSTARTDATE for this employee, period
            // and cycle. The profile LoadNearestAsc picks for that date supplies company, cost
            // centre, department and category.
            objCompu = new COMPUTATIONS(this.EMPCODE.Trim(), this.CYCLE, this.PERIOD, this.CONNECTIONS, this.TRANSACTIONS);
            emppros = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            if (emppros.LoadNearestAsc(EMPCODE, objCompu.PERIODSTARTDATE))
            {
                sCompanyCode = emppros.COMPANYCODE;
                sCostCenter = emppros.COST_CENTRE;
                sDepartment = emppros.DEPARTMENT;
                sCategory = emppros.CATEGORY;
            }

            try
            {
                //AS IS
                if (DND.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    // Stored NPL daily rows for this period, cycle, employee and trial mode are
                    // walked with Rewind and MoveNext. Rows are only updated, never added or
                    // removed, and a stored row with no matching grid row is left unchanged.
                    DND.Rewind();
                    for (int i = 0; i < DND.RowCount; i++)
                    {
                        int iRowToEdit = -1;
                        // Linear search for the first grid row of type NPLDAILY whose trimmed pay
                        // code equals the stored one; later duplicates in the grid are ignored.
                        // Example: stored code "NPL1 " matches grid code "NPL1" after trimming.
                        for (int j = 0; j < tbl.Rows.Count; j++)
                        {
                            if (tbl.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY"
                                && tbl.Rows[j]["PAYCODE"].ToString().Trim() == DND.PAYCODE.Trim())
                            {
                                iRowToEdit = j;
                                break;
                            }
                        }
                        if (iRowToEdit >= 0)
                        {
                            DND.ID = DND.ID;
                            DND.PERIOD = DND.PERIOD;
                            DND.CYCLE = DND.CYCLE;
                            DND.EMPCODE = DND.EMPCODE;
                            DND.PAYCODE = DND.PAYCODE;
                            // A numeric grid RATE replaces the stored rate; an empty or
                            // non-numeric one keeps it.
                            DND.RATE = (l.isNumeric(tbl.Rows[iRowToEdit]["RATE"].ToString(),
                                System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tbl.Rows[iRowToEdit]["RATE"]) : DND.RATE);
                            DND.BATCH_GROUP = DND.BATCH_GROUP;
                            // TRIAL_RUN stores the page's TRIALMODE character as a one-character
                            // string, the same mode the rows were loaded with.
                            DND.TRIAL_RUN = this.TRIALMODE.ToString();

                            //INS AUDIT HERE
                            if (tbl.Rows[iRowToEdit]["AMT_EE"] != null
                            && !string.IsNullOrEmpty(tbl.Rows[iRowToEdit]["AMT_EE"].ToString())
                            && l.FormatString(DND.AMT_EE, "0.00").Trim() != tbl.Rows[iRowToEdit]["AMT_EE"].ToString().Trim())
                            {

                                // An entry is written only when the grid's AMT_EE text differs
                                // from the stored amount passed through FormatString with "0.00",
                                // compared as trimmed strings. For a stored 150 formatted as
                                // "150.00", a grid value "150" counts as different but "150.00"
                                // does not. Any row left from a previous entry is cleared first.
                                if (this.audit != null && this.audit.RowCount > 0)
                                {
                                    this.audit.ClearDataSet();
                                }
                                // The entry records FREQUENCY as old and new values, with the grid
                                // rate in OTHER_DESC. It is saved before the stored pay row itself
                                // is saved.
                                this.audit.AddNew();
                                this.audit.TABLENAME = "P_HTRX";
                                this.audit.FIELDNAME = "NPL DAILY";
                                this.audit.OLD_VALUE = l.FormatString(DND.FREQUENCY, "0.00");
                                this.audit.NEW_VALUE = tbl.Rows[iRowToEdit]["FREQUENCY"].ToString();
                                this.audit.USERID = this.UserID.ToString();
                                this.audit.TRANSTAMP = DateTime.Now;
                                this.audit.EMP_NO = DND.EMPCODE;
                                this.audit.OP = "UPDATE";
                                this.audit.OP_DESC = "UPDATE NPL DAILY ON P_HTRX";
                                this.audit.OTHER_DESC = "RATE: " + tbl.Rows[iRowToEdit]["RATE"].ToString();
                                this.audit.PERIOD = this.PERIOD;
                                this.audit.CYCLE = this.CYCLE;
                                this.audit.Save();
                            }
                            // Clears LASTOP on the grid row in the session table once its values
                            // have been applied.
                            tbl.Rows[iRowToEdit]["LASTOP"] = "";
                            // FREQUENCY has no numeric check, so an empty or non-numeric value
                            // throws here and rolls back the whole block.
                            DND.FREQUENCY = Convert.ToDouble(tbl.Rows[iRowToEdit]["FREQUENCY"]);

                            // AMT_EE is rounded twice: first to three places away from zero, then
                            // to two places with banker's rounding. Example: 12.3456 becomes
                            // 12.346 and then 12.35. A non-numeric grid amount keeps the stored
                            // value.
                            DND.AMT_EE = (l.isNumeric(tbl.Rows[iRowToEdit]["AMT_EE"].ToString(), 
                                System.Globalization.NumberStyles.Float) ? 
                                Math.Round(Math.Round(Convert.ToDouble(tbl.Rows[iRowToEdit]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : 
                                DND.AMT_EE);

                            // Writes the updated row through the shared transaction; nothing is
                            // final until the Commit at the end of the block.
                            DND.Save(1);
                        }
                        DND.MoveNext();
                    }
                }
                if (DNH.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    // Same matching, audit and update steps as the daily rows, against grid rows
                    // of type NPLHOUR and with the NPL HOURLY audit field.
                    DNH.Rewind();
                    for (int i = 0; i < DNH.RowCount; i++)
                    {
                        int iRowToEdit = -1;
                        for (int j = 0; j < tbl.Rows.Count; j++)
                        {
                            if (tbl.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR"
                                && tbl.Rows[j]["PAYCODE"].ToString().Trim() == DNH.PAYCODE.Trim())
                            {
                                iRowToEdit = j;
                                break;
                            }
                        }
                        if (iRowToEdit >= 0)
                        {
                            DNH.ID = DNH.ID;
                            DNH.PERIOD = DNH.PERIOD;
                            DNH.CYCLE = DNH.CYCLE;
                            DNH.EMPCODE = DNH.EMPCODE;
                            DNH.PAYCODE = DNH.PAYCODE;
                            DNH.RATE = (l.isNumeric(tbl.Rows[iRowToEdit]["RATE"].ToString(),
                                System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tbl.Rows[iRowToEdit]["RATE"]) : DNH.RATE);
                            DNH.BATCH_GROUP = DNH.BATCH_GROUP;
                            DNH.TRIAL_RUN = this.TRIALMODE.ToString();

                            //INS AUDIT HERE
                            if (tbl.Rows[iRowToEdit]["AMT_EE"] != null
                            && !string.IsNullOrEmpty(tbl.Rows[iRowToEdit]["AMT_EE"].ToString())
                            && l.FormatString(DNH.AMT_EE, "0.00").Trim() != tbl.Rows[iRowToEdit]["AMT_EE"].ToString().Trim())
                            {

                                if (this.audit != null && this.audit.RowCount > 0)
                                {
                                    this.audit.ClearDataSet();
                                }
                                this.audit.AddNew();
                                this.audit.TABLENAME = "P_HTRX";
                                this.audit.FIELDNAME = "NPL HOURLY";
                                this.audit.OLD_VALUE = l.FormatString(DNH.FREQUENCY, "0.00");
                                this.audit.NEW_VALUE = tbl.Rows[iRowToEdit]["FREQUENCY"].ToString();
                                this.audit.USERID = this.UserID.ToString();
                                this.audit.TRANSTAMP = DateTime.Now;
                                this.audit.EMP_NO = DNH.EMPCODE;
                                this.audit.OP = "UPDATE";
                                this.audit.OP_DESC = "UPDATE NPL HOURLY ON P_HTRX";
                                this.audit.OTHER_DESC = "RATE: " + tbl.Rows[iRowToEdit]["RATE"].ToString();
                                this.audit.PERIOD = this.PERIOD;
                                this.audit.CYCLE = this.CYCLE;
                                this.audit.Save();
                            }
                            tbl.Rows[iRowToEdit]["LASTOP"] = "";
                            DNH.AMT_EE = (l.isNumeric(tbl.Rows[iRowToEdit]["AMT_EE"].ToString(), 
                                System.Globalization.NumberStyles.Float) ? 
                                Math.Round(Math.Round(Convert.ToDouble(tbl.Rows[iRowToEdit]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : 
                                DNH.AMT_EE);
                            DNH.FREQUENCY = Convert.ToDouble(tbl.Rows[iRowToEdit]["FREQUENCY"]);
                            DNH.Save(1);
                        }
                        DNH.MoveNext();
                    }
                }
                if (DAS.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    // Same matching, audit and update steps again, against grid rows of type
                    // ABSENT.
                    DAS.Rewind();
                    for (int i = 0; i < DAS.RowCount; i++)
                    {
                        int iRowToEdit = -1;
                        for (int j = 0; j < tbl.Rows.Count; j++)
                        {
                            if (tbl.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT"
                                && tbl.Rows[j]["PAYCODE"].ToString().Trim() == DAS.PAYCODE.Trim())
                            {
                                iRowToEdit = j;
                                break;
                            }
                        }
                        if (iRowToEdit >= 0)
                        {
                            DAS.ID = DAS.ID;
                            DAS.PERIOD = DAS.PERIOD;
                            DAS.CYCLE = DAS.CYCLE;
                            DAS.EMPCODE = DAS.EMPCODE;
                            DAS.PAYCODE = DAS.PAYCODE;
                            DAS.RATE = (l.isNumeric(tbl.Rows[iRowToEdit]["RATE"].ToString(),
                                System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tbl.Rows[iRowToEdit]["RATE"]) : DAS.RATE);
                            DAS.BATCH_GROUP = DAS.BATCH_GROUP;
                            DAS.TRIAL_RUN = this.TRIALMODE.ToString();

                            //INS AUDIT HERE
                            if (tbl.Rows[iRowToEdit]["AMT_EE"] != null
                            && !string.IsNullOrEmpty(tbl.Rows[iRowToEdit]["AMT_EE"].ToString())
                            && l.FormatString(DAS.AMT_EE, "0.00").Trim() != tbl.Rows[iRowToEdit]["AMT_EE"].ToString().Trim())
                            {

                                if (this.audit != null && this.audit.RowCount > 0)
                                {
                                    this.audit.ClearDataSet();
                                }
                                this.audit.AddNew();
                                this.audit.TABLENAME = "P_HTRX";
                                this.audit.FIELDNAME = "ABSENT";
                                this.audit.OLD_VALUE = l.FormatString(DAS.FREQUENCY, "0.00");
                                this.audit.NEW_VALUE = tbl.Rows[iRowToEdit]["FREQUENCY"].ToString();
                                this.audit.USERID = this.UserID.ToString();
                                this.audit.TRANSTAMP = DateTime.Now;
                                this.audit.EMP_NO = DAS.EMPCODE;
                                this.audit.OP = "UPDATE";
                                this.audit.OP_DESC = "UPDATE ABSENT ON P_HTRX";
                                this.audit.OTHER_DESC = "RATE: " + tbl.Rows[iRowToEdit]["RATE"].ToString();
                                this.audit.PERIOD = this.PERIOD;
                                this.audit.CYCLE = this.CYCLE;
                                this.audit.Save();
                            }
                            tbl.Rows[iRowToEdit]["LASTOP"] = "";
                            DAS.AMT_EE = (l.isNumeric(tbl.Rows[iRowToEdit]["AMT_EE"].ToString(), 
                                System.Globalization.NumberStyles.Float) ? 
                                Math.Round(Math.Round(Convert.ToDouble(tbl.Rows[iRowToEdit]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : 
                                DAS.AMT_EE);
                            DAS.FREQUENCY = Convert.ToDouble(tbl.Rows[iRowToEdit]["FREQUENCY"]);
                            DAS.Save(1);
                        }
                        DAS.MoveNext();
                    }
                }
                if (DOT.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    // Overtime rows are matched against tblOT by trimmed pay code alone, with no
                    // TABLETYPE test, so the first overtime grid row with that code is used.
                    DOT.Rewind();
                    for (int i = 0; i < DOT.RowCount; i++)
                    {
                        int iRowToEdit = -1;
                        for (int j = 0; j < tblOT.Rows.Count; j++)
                        {
                            if (tblOT.Rows[j]["PAYCODE"].ToString().Trim() == DOT.PAYCODE.Trim())
                            {
                                iRowToEdit = j;
                                break;
                            }
                        }
                        if (iRowToEdit >= 0)
                        {
                            DOT.ID = DOT.ID;
                            DOT.PERIOD = DOT.PERIOD;
                            DOT.CYCLE = DOT.CYCLE;
                            DOT.EMPCODE = DOT.EMPCODE;
                            DOT.NO = DOT.NO;
                            DOT.PAYCODE = DOT.PAYCODE;
                            // Only RATE, AMT_EE, FREQUENCY and TRIAL_RUN take new values from the
                            // grid; the other fields are written back with their stored values.
                            DOT.RATE = (l.isNumeric(tblOT.Rows[iRowToEdit]["RATE"].ToString(),
                                System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblOT.Rows[iRowToEdit]["RATE"]) : DOT.RATE);
                            DOT.FACTOR = DOT.FACTOR;
                            DOT.OT_TYPE = DOT.OT_TYPE;
                            DOT.DESCR = DOT.DESCR;
                            DOT.BATCH_GROUP = DOT.BATCH_GROUP;
                            DOT.TRIAL_RUN = this.TRIALMODE.ToString();

                            //INS AUDIT HERE
                            if (tblOT.Rows[iRowToEdit]["AMT_EE"] != null
                            && !string.IsNullOrEmpty(tblOT.Rows[iRowToEdit]["AMT_EE"].ToString())
                            && l.FormatString(DOT.AMT_EE, "0.00").Trim() != tblOT.Rows[iRowToEdit]["AMT_EE"].ToString().Trim())
                            {

                                if (this.audit != null && this.audit.RowCount > 0)
                                {
                                    this.audit.ClearDataSet();
                                }
                                this.audit.AddNew();
                                this.audit.TABLENAME = "P_HTRX";
                                this.audit.FIELDNAME = "OVERTIME";
                                this.audit.OLD_VALUE = l.FormatString(DOT.FREQUENCY, "0.00");
                                this.audit.NEW_VALUE = tblOT.Rows[iRowToEdit]["FREQUENCY"].ToString();
                                this.audit.USERID = this.UserID.ToString();
                                this.audit.TRANSTAMP = DateTime.Now;
                                this.audit.EMP_NO = DOT.EMPCODE;
                                this.audit.OP = "UPDATE";
                                this.audit.OP_DESC = "UPDATE OVERTIME ON P_HTRX";
                                this.audit.OTHER_DESC = "RATE: " + tblOT.Rows[iRowToEdit]["RATE"].ToString();
                                this.audit.PERIOD = this.PERIOD;
                                this.audit.CYCLE = this.CYCLE;
                                this.audit.Save();
                            }
                            tblOT.Rows[iRowToEdit]["LASTOP"] = "";
                            DOT.AMT_EE = (l.isNumeric(tblOT.Rows[iRowToEdit]["AMT_EE"].ToString(),
                                System.Globalization.NumberStyles.Float) ? 
                                Math.Round(Math.Round(Convert.ToDouble(tblOT.Rows[iRowToEdit]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : 
                                DOT.AMT_EE);
                            DOT.FREQUENCY = Convert.ToDouble(tblOT.Rows[iRowToEdit]["FREQUENCY"]);
                            DOT.Save(1);
                        }
                        DOT.MoveNext();
                    }
                }
                //AS IS

                //NEW ALLOWANCE - DELETE EXISTING RECORDS
                if (DAW != null && DAW.RowCount > 0)
                {
                    // Empties any rows already held by the allowance adapter, so the load below
                    // starts from a clean set.
                    DAW.ClearDataSet();
                }
                // Allowances are replaced, not updated. Every stored allowance row for this key is
                // deleted here, and the grid rows are inserted again below, all inside the same
                // transaction.
                if (DAW.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    DAW.Rewind();
                    // The count is taken once before deleting, so the loop runs once per loaded
                    // row whatever RowCount reports afterwards. Each deletion is saved with
                    // Save(0) before moving on.
                    int iRows = DAW.RowCount;
                    for (int i = 0; i < iRows; i++)
                    {
                        DAW.ID = DAW.ID;
                        DAW.DeleteCurrentRow();
                        DAW.Save(0);
                        DAW.MoveNext();
                    }
                }

                //ALLOWANCE HEREAS IS
                for (int i = 0; i < tblAllow.Rows.Count; i++)
                {
                    // Every grid allowance row except BASIC becomes a new stored row. BASIC goes
                    // to the existing wage record in the branch below.
                    if (tblAllow.Rows[i]["PAYCODE"].ToString().Trim() != "BASIC")
                    {
                        DAW.AddNew();
                        DAW.PERIOD = PERIOD;
                        DAW.CYCLE = CYCLE;
                        DAW.EMPCODE = EMPCODE;
                        // NO falls back to 0 when it is missing, empty or non-numeric.
                        DAW.NO = tblAllow.Rows[i]["NO"] != null && !string.IsNullOrEmpty(tblAllow.Rows[i]["NO"].ToString()) && l.isNumeric(tblAllow.Rows[i]["NO"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToInt32(tblAllow.Rows[i]["NO"]) : 0;
                        DAW.PAYCODE = tblAllow.Rows[i]["PAYCODE"].ToString().Trim();
                        DAW.SCURR_CODE = DAW.SCURR_CODE;

                        // A blank AMT_EE stores 0. A non-empty but non-numeric one leaves whatever
                        // AMT_EE the new row already holds after AddNew.
                        if (tblAllow.Rows[i]["AMT_EE"] != null && tblAllow.Rows[i]["AMT_EE"].ToString().Trim() != "")
                        {
                            DAW.AMT_EE = (l.isNumeric(tblAllow.Rows[i]["AMT_EE"].ToString(), 
                                System.Globalization.NumberStyles.Float) ? 
                                Convert.ToDouble(tblAllow.Rows[i]["AMT_EE"]) : 
                                DAW.AMT_EE);
                        }
                        else
                        {
                            DAW.AMT_EE = 0;
                        }
                        DAW.AMT_ER = DAW.AMT_ER;
                        // Department, cost centre, category and company keep any value the new row
                        // already carries. Otherwise they take the profile values looked up
                        // earlier, which are empty when no profile was found.
                        if (DAW.DEPARTMENT != null && DAW.DEPARTMENT.Trim() != "")
                        {
                            DAW.DEPARTMENT = DAW.DEPARTMENT;
                        }
                        else
                        {
                            DAW.DEPARTMENT = sDepartment;
                        }
                        if (DAW.COSTCENTER != null && DAW.COSTCENTER.Trim() != "")
                        {
                            DAW.COSTCENTER = DAW.COSTCENTER;
                        }
                        else
                        {
                            DAW.COSTCENTER = sCostCenter;
                        }
                        if (DAW.CATEGORY != null && DAW.CATEGORY.Trim() != "")
                        {
                            DAW.CATEGORY = DAW.CATEGORY;
                        }
                        else
                        {
                            DAW.CATEGORY = sCategory;
                        }
                        if (DAW.COMPANY != null && DAW.COMPANY.Trim() != "")
                        {
                            DAW.COMPANY = DAW.COMPANY;
                        }
                        else
                        {
                            DAW.COMPANY = sCompanyCode;
                        }
                        // The page's CPFREFERENCE wins when set; otherwise the row keeps its own.
                        DAW.CPFREFERENCE = (!String.IsNullOrEmpty(this.CPFREFERENCE) ? this.CPFREFERENCE : DAW.CPFREFERENCE);
                        DAW.CPFTYPE = DAW.CPFTYPE;
                        DAW.FCURR_CODE = tblAllow.Rows[i]["FCURR_CODE"].ToString().Trim();
                        // EXCHANGE_RATE, like FREQUENCY below, is converted without a numeric
                        // check. A blank value gives 0, and a non-numeric one throws and rolls
                        // back the block.
                        if (tblAllow.Rows[i]["EXCHANGE_RATE"] != null && tblAllow.Rows[i]["EXCHANGE_RATE"].ToString().Trim() != "")
                        {
                            DAW.EXCHANGE_RATE = Convert.ToDouble(tblAllow.Rows[i]["EXCHANGE_RATE"]);
                        }
                        else
                        {
                            DAW.EXCHANGE_RATE = 0;
                        }
                        // FAMOUNT_EE follows the AMT_EE rule: blank stores 0, and non-numeric
                        // keeps the row's current value.
                        if (tblAllow.Rows[i]["FAMOUNT_EE"] != null && tblAllow.Rows[i]["FAMOUNT_EE"].ToString().Trim() != "")
                        {
                            DAW.FAMOUNT_EE = (l.isNumeric(tblAllow.Rows[i]["FAMOUNT_EE"].ToString(), 
                                System.Globalization.NumberStyles.Float) ? 
                                Convert.ToDouble(tblAllow.Rows[i]["FAMOUNT_EE"]) : 
                                DAW.FAMOUNT_EE);
                        }
                        else
                        {
                            DAW.FAMOUNT_EE = 0;
                        }
                        DAW.FAMOUNT_ER = DAW.FAMOUNT_ER;
                        if (tblAllow.Rows[i]["FREQUENCY"] != null
                            && tblAllow.Rows[i]["FREQUENCY"].ToString().Trim() != "")
                        {
                            DAW.FREQUENCY = Convert.ToDouble(tblAllow.Rows[i]["FREQUENCY"]);
                        }
                        else
                        {
                            DAW.FREQUENCY = 0;
                        }
                        // RATE follows the same rule: blank stores 0, and non-numeric keeps the
                        // new row's current rate.
                        if (tblAllow.Rows[i]["RATE"] != null
                            && tblAllow.Rows[i]["RATE"].ToString().Trim() != "")
                        {
                            DAW.RATE = (l.isNumeric(tblAllow.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ? 
                                Convert.ToDouble(tblAllow.Rows[i]["RATE"]) : DAW.RATE);
                        }
                        else
                        {
                            DAW.RATE = 0;
                        }
                        DAW.FACTOR = DAW.FACTOR;
                        // OT_TYPE, DESC and SPLIT_AMT are copied as trimmed text; a DBNull cell
                        // becomes an empty string.
                        DAW.OT_TYPE = (tblAllow.Rows[i]["OT_TYPE"] != null ? tblAllow.Rows[i]["OT_TYPE"].ToString().Trim() : "");
                        DAW.DESCR = tblAllow.Rows[i]["DESC"].ToString().Trim();
                        DAW.SPLIT_AMT = tblAllow.Rows[i]["SPLIT_AMT"].ToString().Trim();

                        DAW.DAY = DAW.DAY;
                        DAW.HOUR = DAW.HOUR;
                        DAW.HOURLYRATE = DAW.HOURLYRATE;
                        DAW.DAILYRATE = DAW.DAILYRATE;
                        DAW.DAILYAMT = DAW.DAILYAMT;
                        DAW.HOURLYAMT = DAW.HOURLYAMT;
                        DAW.CV_AMT_EE = DAW.CV_AMT_EE;
                        DAW.CV_AMT_ER = DAW.CV_AMT_ER;
                        // New allowance rows take their batch group from the batch text box, while
                        // the rows updated above keep their stored one.
                        DAW.BATCH_GROUP = txtBatch.Text.Trim();
                        DAW.TRIAL_RUN = this.TRIALMODE.ToString();

                        // An audit entry is written only for rows with a non-blank LASTOP, and
                        // that LASTOP text becomes the entry's OP. NEW_VALUE is AMT_EE formatted
                        // as "0.00", with non-numeric input shown as "0.00"; for example, "12.5"
                        // becomes "12.50".
                        if (tblAllow.Rows[i]["LASTOP"] != null
                            && tblAllow.Rows[i]["LASTOP"].ToString().Trim() != "")
                        {
                            //INSERT AUDIT
                            if (this.audit != null && this.audit.RowCount > 0)
                            {
                                this.audit.ClearDataSet();
                            }
                            this.audit.AddNew();
                            this.audit.TABLENAME = "P_HTRX";
                            this.audit.FIELDNAME = DAW.PAYCODE.ToString();
                            this.audit.OLD_VALUE = tblAllow.Rows[i]["OLDVALUE"].ToString();
                            this.audit.NEW_VALUE = l.FormatString(Convert.ToDouble(l.isNumeric(tblAllow.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? tblAllow.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
                            this.audit.USERID = this.UserID.ToString();
                            this.audit.TRANSTAMP = DateTime.Now;
                            this.audit.EMP_NO = EMPCODE;
                            this.audit.OP = tblAllow.Rows[i]["LASTOP"].ToString();
                            this.audit.OP_DESC = tblAllow.Rows[i]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                            this.audit.OTHER_DESC = "";
                            this.audit.PERIOD = this.PERIOD;
                            this.audit.CYCLE = this.CYCLE;
                            this.audit.Save();
                        }
                        // LASTOP is cleared in the session table before the new row is saved with
                        // Save(0).
                        tblAllow.Rows[i]["LASTOP"] = "";
                        DAW.Save(0);
                    }
                    else if (tblAllow.Rows[i]["PAYCODE"].ToString().Trim() == "BASIC")
                    {
                        //BASIC GOES TO TRANSTYPE - WAGES

                        double amteedouble = (l.isNumeric(tblAllow.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblAllow.Rows[i]["AMT_EE"]) : 0);
                        // The BASIC amount and frequency fall back to 0 when non-numeric. Unlike
                        // the allowance rows, a bad BASIC entry therefore writes zeros rather than
                        // throwing.
                        double frequencydouble = (l.isNumeric(tblAllow.Rows[i]["FREQUENCY"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblAllow.Rows[i]["FREQUENCY"]) : 0);

                        // Values for the statement below, keyed by the names written after
                        // GetParamSyntax(). EMPCODE, PERIOD and CYCLE are trimmed, and TRIAL_RUN
                        // is the TRIALMODE character.
                        Dictionary<string, Object> htrx = new Dictionary<string, object>();
                        htrx.Add("EMPCODE", EMPCODE.Trim());
                        htrx.Add("PERIOD", PERIOD.Trim());
                        htrx.Add("CYCLE", CYCLE.Trim());
                        htrx.Add("AMT_EE", amteedouble);
                        htrx.Add("FREQUENCY", frequencydouble);
                        htrx.Add("TRIAL_RUN", TRIALMODE);

                        // Same audit rule as the other allowances, with the field fixed to BASIC.
                        if (tblAllow.Rows[i]["LASTOP"] != null
                            && tblAllow.Rows[i]["LASTOP"].ToString().Trim() != "")
                        {
                            //INSERT AUDIT
                            if (this.audit != null && this.audit.RowCount > 0)
                            {
                                this.audit.ClearDataSet();
                            }
                            this.audit.AddNew();
                            this.audit.TABLENAME = "P_HTRX";
                            this.audit.FIELDNAME = "BASIC";
                            this.audit.OLD_VALUE = tblAllow.Rows[i]["OLDVALUE"].ToString();
                            this.audit.NEW_VALUE = l.FormatString(Convert.ToDouble(l.isNumeric(tblAllow.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float) ? tblAllow.Rows[i]["AMT_EE"].ToString() : "0.00"), "0.00");
                            this.audit.USERID = this.UserID.ToString();
                            this.audit.TRANSTAMP = DateTime.Now;
                            this.audit.EMP_NO = EMPCODE;
                            this.audit.OP = tblAllow.Rows[i]["LASTOP"].ToString();
                            this.audit.OP_DESC = tblAllow.Rows[i]["LASTOP"].ToString() + " operation applied to P_HTRX table with Allowance transaction.";
                            this.audit.OTHER_DESC = "";
                            this.audit.PERIOD = this.PERIOD;
                            this.audit.CYCLE = this.CYCLE;
                            this.audit.Save();
                        }
                        tblAllow.Rows[i]["LASTOP"] = "";
                        // A separate DbConnect is pointed at the same connection and transaction,
                        // so this update commits or rolls back with the rest of the block.
                        // DbSource is set to 1 before use.
                        DbConnect p = new DbConnect();
                        p.dbConn = CONNECTIONS;
                        p.dbTrans = TRANSACTIONS;
                        p.DbSource = 1;
                        try
                        {
                            // Updates the existing BASIC row of TRANSTYPE WAGES for this employee,
                            // period, cycle and trial flag. An UPDATE never inserts, so nothing
                            // changes when no such row exists. AMT_EE goes into the statement text
                            // as the DoEncryptDecrypt(..., false) result for the amount, while the
                            // other values come from htrx.
                            p.ExecuteNonQuery("UPDATE P_HTRX" +
                                " SET " +
                                " AMT_EE =" + DoEncryptDecrypt(htrx["AMT_EE"].ToString(), false) + ", " +
                                " FREQUENCY = " + p.GetParamSyntax() + "FREQUENCY" +
                                " WHERE PERIOD = " + p.GetParamSyntax() + "PERIOD  " +
                                " AND CYCLE = " + p.GetParamSyntax() + "CYCLE " +
                                "AND EMPCODE=" + p.GetParamSyntax() + "EMPCODE" +
                                " AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' AND TRIAL_RUN=" + p.GetParamSyntax() + "TRIAL_RUN;", true, htrx);
                        }
                        catch (Exception E)
                        {
                            // A failure here is handled locally. Its text replaces sSaveMessage,
                            // discarding earlier text, the loop continues, and the transaction is
                            // not rolled back for it.
                            sSaveMessage = E.Message.ToString().Replace("\n", "") + "; ";
                        }
                    }
                }
                //ALLOWANCE HERE

                //REST DAY
                if (DRD.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    // Rest day rows use the same update steps, matched against tblRD by trimmed
                    // pay code only. The audit field is the pay code itself.
                    DRD.Rewind();
                    for (int i = 0; i < DRD.RowCount; i++)
                    {
                        int iRowToEdit = -1;
                        for (int j = 0; j < tblrd.Rows.Count; j++)
                        {
                            if (tblrd.Rows[j]["PAYCODE"].ToString().Trim() == DRD.PAYCODE.Trim())
                            {
                                iRowToEdit = j;
                                break;
                            }
                        }

                        if (iRowToEdit >= 0)
                        {
                            DRD.ID = DRD.ID;
                            DRD.PERIOD = DRD.PERIOD;
                            DRD.CYCLE = DRD.CYCLE;
                            DRD.EMPCODE = DRD.EMPCODE;
                            DRD.NO = DRD.NO;
                            DRD.PAYCODE = DRD.PAYCODE;
                            DRD.RATE = (l.isNumeric(tblrd.Rows[iRowToEdit]["RATE"].ToString(),
                                System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblrd.Rows[iRowToEdit]["RATE"]) : DRD.RATE);
                            DRD.FACTOR = DRD.FACTOR;
                            DRD.OT_TYPE = DRD.OT_TYPE;
                            DRD.DESCR = DRD.DESCR;
                            DRD.CATEGORY = DRD.CATEGORY;
                            DRD.COMPANY = DRD.COMPANY;
                            DRD.COSTCENTER = DRD.COSTCENTER;
                            DRD.DEPARTMENT = DRD.DEPARTMENT;
                            DRD.BATCH_GROUP = DRD.BATCH_GROUP;
                            DRD.TRIAL_RUN = this.TRIALMODE.ToString();
                            DRD.CPFREFERENCE = DRD.CPFREFERENCE;

                            //INS AUDIT HERE
                            if (tblrd.Rows[iRowToEdit]["AMT_EE"] != null
                            && !string.IsNullOrEmpty(tblrd.Rows[iRowToEdit]["AMT_EE"].ToString())
                            && l.FormatString(DRD.AMT_EE, "0.00").Trim() != tblrd.Rows[iRowToEdit]["AMT_EE"].ToString().Trim())
                            {

                                if (this.audit != null && this.audit.RowCount > 0)
                                {
                                    this.audit.ClearDataSet();
                                }
                                this.audit.AddNew();
                                this.audit.TABLENAME = "P_HTRX";
                                this.audit.FIELDNAME = DRD.PAYCODE;
                                this.audit.OLD_VALUE = l.FormatString(DRD.FREQUENCY, "0.00");
                                this.audit.NEW_VALUE = tblrd.Rows[iRowToEdit]["FREQUENCY"].ToString();
                                this.audit.USERID = this.UserID.ToString();
                                this.audit.TRANSTAMP = DateTime.Now;
                                this.audit.EMP_NO = EMPCODE;
                                this.audit.OP = "UPDATE";
                                this.audit.OP_DESC = "UPDATE RESTDAY ON P_HTRX";
                                this.audit.OTHER_DESC = "RATE: " + tblrd.Rows[iRowToEdit]["RATE"].ToString();
                                this.audit.PERIOD = this.PERIOD;
                                this.audit.CYCLE = this.CYCLE;
                                this.audit.Save();
                            }
                            DRD.AMT_EE = (l.isNumeric(tblrd.Rows[iRowToEdit]["AMT_EE"].ToString(), 
                                System.Globalization.NumberStyles.Float) ? 
                                Math.Round(Math.Round(Convert.ToDouble(tblrd.Rows[iRowToEdit]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : 
                                DRD.AMT_EE);
                            // Like the other kinds, a blank or non-numeric FREQUENCY throws here
                            // and rolls back the whole block.
                            DRD.FREQUENCY = Convert.ToDouble(tblrd.Rows[iRowToEdit]["FREQUENCY"]);
                            DRD.Save(1);
                        }
                        DRD.MoveNext();
                    }
                }
                //REST DAY

                //SHIFT
                if (DSF.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIALMODE))
                {
                    // Shift rows use the same update steps, matched against tblShift by trimmed
                    // pay code only, with the pay code as the audit field.
                    DSF.Rewind();
                    for (int i = 0; i < DSF.RowCount; i++)
                    {
                        int iRowToEdit = -1;
                        for (int j = 0; j < tblshift.Rows.Count; j++)
                        {
                            if (tblshift.Rows[j]["PAYCODE"].ToString().Trim() == DSF.PAYCODE.Trim())
                            {
                                iRowToEdit = j;
                                break;
                            }
                        }

                        if (iRowToEdit >= 0)
                        {
                            DSF.ID = DSF.ID;
                            DSF.PERIOD = DSF.PERIOD;
                            DSF.CYCLE = DSF.CYCLE;
                            DSF.EMPCODE = DSF.EMPCODE;
                            DSF.NO = DSF.NO;
                            DSF.PAYCODE = DSF.PAYCODE;
                            DSF.RATE = (l.isNumeric(tblshift.Rows[iRowToEdit]["RATE"].ToString(),
                                System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblshift.Rows[iRowToEdit]["RATE"]) : DSF.RATE);
                            DSF.FACTOR = DSF.FACTOR;
                            DSF.OT_TYPE = DSF.OT_TYPE;
                            DSF.DESCR = DSF.DESCR;
                            DSF.CATEGORY = DSF.CATEGORY;
                            DSF.COMPANY = DSF.COMPANY;
                            DSF.COSTCENTER = DSF.COSTCENTER;
                            DSF.DEPARTMENT = DSF.DEPARTMENT;
                            DSF.SCURR_CODE = DSF.SCURR_CODE;
                            DSF.AMT_ER = DSF.AMT_ER;
                            DSF.FCURR_CODE = DSF.FCURR_CODE;
                            DSF.EXCHANGE_RATE = DSF.EXCHANGE_RATE;
                            DSF.BATCH_GROUP = DSF.BATCH_GROUP;
                            DSF.ID = DSF.ID;
                            DSF.TRIAL_RUN = this.TRIALMODE.ToString();
                            DSF.CPFREFERENCE = DSF.CPFREFERENCE;

                            //INS AUDIT HERE
                            if (tblshift.Rows[iRowToEdit]["AMT_EE"] != null
                            && !string.IsNullOrEmpty(tblshift.Rows[iRowToEdit]["AMT_EE"].ToString())
                            && l.FormatString(DSF.AMT_EE, "0.00").Trim() != tblshift.Rows[iRowToEdit]["AMT_EE"].ToString().Trim())
                            {

                                if (this.audit != null && this.audit.RowCount > 0)
                                {
                                    this.audit.ClearDataSet();
                                }
                                this.audit.AddNew();
                                this.audit.TABLENAME = "P_HTRX";
                                this.audit.FIELDNAME = DSF.PAYCODE;
                                this.audit.OLD_VALUE = l.FormatString(DSF.FREQUENCY, "0.00");
                                this.audit.NEW_VALUE = tblshift.Rows[iRowToEdit]["FREQUENCY"].ToString();
                                this.audit.USERID = this.UserID.ToString();
                                this.audit.TRANSTAMP = DateTime.Now;
                                this.audit.EMP_NO = EMPCODE;
                                this.audit.OP = "UPDATE";
                                this.audit.OP_DESC = "UPDATE SHIFT ON P_HTRX";
                                this.audit.OTHER_DESC = "RATE: " + tblshift.Rows[iRowToEdit]["RATE"].ToString();
                                this.audit.PERIOD = this.PERIOD;
                                this.audit.CYCLE = this.CYCLE;
                                this.audit.Save();
                            }
                            DSF.AMT_EE = (l.isNumeric(tblshift.Rows[iRowToEdit]["AMT_EE"].ToString(), 
                                System.Globalization.NumberStyles.Float) ? 
                                Math.Round(Math.Round(Convert.ToDouble(tblshift.Rows[iRowToEdit]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven) : 
                                DSF.AMT_EE);
                            DSF.FREQUENCY = Convert.ToDouble(tblshift.Rows[iRowToEdit]["FREQUENCY"]);
                            DSF.Save(1);
                        }
                        DSF.MoveNext();
                    }
                }
                //SHIFT

                this.TRANSACTIONS.Commit();
            }
            catch (Exception Ex)
            {
                // The exception text, with newlines removed, replaces sSaveMessage, and every grid
                // change in the block is rolled back. Execution still continues to reprocess, and
                // the method still returns "1".
                sSaveMessage = Ex.Message.ToString().Replace("\n", "") + "; ";
                this.TRANSACTIONS.Rollback();
            }

            // The adapters are released before EndConnection ends the save connection; nothing
            // below uses them.
            DND = null;
            DNH = null;
            DAS = null;
            DOT = null;
            DAW = null;
            DRD = null;
            DSF = null;
            EndConnection();

            TIMING = DateTime.Now - STARTTIME;
            dTimedResults.Append("THIRD TIMED GROUP (UPDATE ALL FROM GRID DATA): " + TIMING.Minutes.ToString() + " min(s) "
                + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = DateTime.Now;

            #region REPROCESS
            // PAYROLL_MAIN is not handed CONNECTIONS or TRANSACTIONS. It is built from the
            // database name, user and server, and its own CONNECTIONS is closed at the end of this
            // region.
            epay = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            // Reprocess options: no basic reload, no recalc, not marked as a process run, and the
            // batch group taken from the batch box. The encryption and currency flags come from
            // EPayrollSession.
            epay.RELOADBASIC = false;
            epay.RECALC = false;
            epay.CTYPE = "";
            epay.TRIAL_RUN = false;
            epay.ISENCRYPT = EPayrollSession.IsEncrypt;
            epay.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            epay.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            epay.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            epay.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            epay.BATCH_GROUP = this.txtBatch.Text;
            epay.IS_PROCESS = false;

            // Country comes from the session token when the token exists and its Country is
            // non-empty; otherwise "SINGAPORE" is used.
            if (HttpContext.Current.Session["EPayrollToken"] != null
                        &&
                        ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" &&
                        ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
            {
                epay.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
            }
            else
            {
                epay.COUNTRY = "SINGAPORE";
            }

            // Dispatch by trimmed cycle. "B" with TRIALMODE 'T' runs ProcessBonus as BONUSTRIAL,
            // any other "B" runs it as BONUS, "S" runs Process as SPECIAL, and any other cycle
            // runs Process with CTYPE left empty. Example: cycle " B " trims to "B", so with
            // TRIALMODE 'T' the first branch is taken.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                epay.CTYPE = "BONUSTRIAL";
                epay.ProcessBonus(this.EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                epay.CTYPE = "BONUS";
                epay.ProcessBonus(this.EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                epay.CTYPE = "SPECIAL";
                epay.Process(this.EMPCODE);
            }
            else
            {
                epay.Process(this.EMPCODE);
            }

            // If the first pass leaves SCRIPT_RUN true, the same dispatch runs once more. The flag
            // is not checked again, so there are at most two passes.
            if (epay.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    epay.CTYPE = "BONUSTRIAL";
                    epay.ProcessBonus(this.EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    epay.CTYPE = "BONUS";
                    epay.ProcessBonus(this.EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {

                    epay.CTYPE = "SPECIAL";
                    epay.Process(this.EMPCODE);
                }
                else
                {
                    epay.Process(this.EMPCODE);
                }
            }

            epay.CONNECTIONS.Close();

            TIMING = DateTime.Now - STARTTIME;
            dTimedResults.Append("FOURTH TIMED GROUP (RE-PROCESS COMPLETE): " + TIMING.Minutes.ToString() + " min(s) "
                + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = DateTime.Now;
            #endregion

            // Rebuilds page state after reprocessing. The grid is initialised, the grid's BASIC
            // amount is read, a new connection is opened and the page refreshed, and then the
            // stored basic is read back for comparison.
            l = new Library();
            InitializeGrid();
            // currentbasic is the first allowance row's AMT_EE, but only when that row's PAYCODE
            // is exactly "BASIC" (untrimmed) and its amount is numeric; otherwise it is 0. It is
            // read after InitializeGrid, from whatever table the session holds at that point.
            currentbasic = (this.Session["tblAllowance"] != null &&
                            ((DataTable)this.Session["tblAllowance"]).Rows.Count > 0 &&
                            ((DataTable)this.Session["tblAllowance"]).Rows[0]["PAYCODE"] != null &&
                            ((DataTable)this.Session["tblAllowance"]).Rows[0]["PAYCODE"].ToString() == "BASIC" ?
                            (((DataTable)this.Session["tblAllowance"]).Rows[0]["AMT_EE"] != null &&
                            !string.IsNullOrEmpty(((DataTable)this.Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString())
                            && l.isNumeric(((DataTable)this.Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString(),
                            System.Globalization.NumberStyles.Float) ? Convert.ToDouble(((DataTable)this.Session["tblAllowance"]).Rows[0]["AMT_EE"].ToString()) : 0) : 0);
            // Refresh, GetBasicSalary, the audits and the log reads below all run on the
            // connection and transaction set up by this call.
            NewConnection(false);
            this.Refresh();
            basic = this.GetBasicSalary();


            // Exact comparison of doubles. A grid 3000 against a stored 3200 writes an UPDATE
            // entry with old "3000" and new "3200". If the first allowance row was not BASIC,
            // currentbasic is 0 and any non-zero basic is logged as a change.
            if (currentbasic != basic)
            {
                //INSERT AUDIT
                auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
                auditmain.Generate("P_HTRX"
                , "BASIC"
                , (currentbasic).ToString()
                , (basic).ToString()
                , UserID.ToString()
                , DateTime.Now
                , EMPCODE
                , "UPDATE"
                , "UPDATE BASIC SALARY ON P_HTRX"
                , "MODIFY PAY UPDATE"
                , PERIOD
                , CYCLE);
                auditmain = null;
            }

            //INSTER AUDIT OF MODIFIED OPERATION
            auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
            // A SAVE audit entry is written on every call that reaches this point, whether or not
            // the earlier save committed.
            auditmain.Generate("P_HTRX"
            , "SAVE MODIFY PAY RECORD"
            , ""
            , ""
            , UserID.ToString()
            , DateTime.Now
            , EMPCODE
            , "SAVE"
            , "SAVE OPERATION PERFORMED ON P_HTRX"
            , "MODIFY PAY RECORD"
            , PERIOD
            , CYCLE);
            auditmain = null;


            RefreshDisplay();

            TIMING = DateTime.Now - STARTTIME;
            dTimedResults.Append("FIFTH TIMED GROUP (REFRESH COMPLETE): " + TIMING.Minutes.ToString() + " min(s) "
                + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = DateTime.Now;

            // Re-enables the new-allowance button after the save.
            btnNewAllow.Enabled = true;

            // RunObj is rebound because the save connection was ended; it now uses the connection
            // opened for the refresh.
            RunObj = (RunObj == null ? new PayrollRunAdapter() : RunObj);
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            //Log from start process
            this.iNewMessageLogID = RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            // Messages are read only when the process log id advanced during this call, starting
            // from the id captured at the start.
            if (iNewMessageLogID > this.iMessageLogID)
            {
                DataTable dt2 = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
                string logMessages2 = string.Empty;
                string logMessage2 = string.Empty;
                // A null log table skips the loop. Each MSG is joined with "; ", empty ones
                // included, so rows "Done" and blank give "Done; ; ".
                for (int iMessageLog = 0; dt2 != null && iMessageLog < dt2.Rows.Count; iMessageLog++)
                {
                    logMessage2 = ((dt2.Rows[iMessageLog]["MSG"] != null
                        && !String.IsNullOrEmpty(dt2.Rows[iMessageLog]["MSG"].ToString()))
                        ? dt2.Rows[iMessageLog]["MSG"].ToString() : "");
                    logMessages2 = logMessages2 + logMessage2 + "; ";
                }
                // The joined text is appended after the existing reply text, so an earlier error
                // message stays in front of it.
                if (!String.IsNullOrEmpty(logMessages2))
                {
                    this.sSaveMessage += logMessages2;
                }
            }

            // Ends the connection opened for the refresh stage.
            EndConnection();

            TIMING = DateTime.Now - STARTTIME;
            dTimedResults.Append("SIXTH TIMED GROUP (ENDING): " + TIMING.Minutes.ToString() + " min(s) "
                + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n");
            STARTTIME = DateTime.Now;

            epay = null;

            // Shows the success message box and answers "1", even when sSaveMessage holds an error
            // from the save block or the BASIC update.
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            return "1";

        }
    }
}
