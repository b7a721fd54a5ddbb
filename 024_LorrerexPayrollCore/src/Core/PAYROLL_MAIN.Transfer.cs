using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.Collections.Generic;
using System.Globalization;

using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollScript;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        /// <summary>
        /// Returns true when staging finishes and the following Process or ProcessBonus call raises
        /// no exception into the outer catch; any such exception is logged and makes the result
        /// false. iProcessed goes up by one for each _P_HTRX row saved. EMP_NO selects the staged
        /// rows, and in the turbo loop it also selects the employee record. UserID, when it is not
        /// empty, narrows the staging deletes to that user's rows, but only where rows are deleted
        /// by table, field and employee rather than by ID.
        /// </summary>
        public bool TransferStart(ref int iProcessed, ref int iNotProcessed, string EMP_NO, string UserID = null)
        {
            // Skip Transaction in process.
            if (!IsSkipTransactionInProcess)
            {
                // A new transaction is begun only when none is held or the held one has no
                // Connection. For an ADO.NET SqlTransaction, Connection becomes null once it is
                // committed or rolled back, so a finished transaction is replaced while a live one
                // passed in by the caller is reused. ReadUncommitted lets the reads below see rows
                // that other sessions have not yet committed.
                if (this.TRANSACTIONS == null || this.TRANSACTIONS.Connection == null)
                {
                    this.TRANSACTIONS = this.CONNECTIONS.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted); // Start Transaction.
                }
            }
            else
            { 
                // With IsSkipTransactionInProcess set, TRANSACTIONS is cleared before any data
                // object is built, so every object created below is handed a null transaction.
                this.TRANSACTIONS = null; 
            }
            // Becomes true only after both staging loops have finished, and is set back to false
            // when a later step throws into the outer catch; it is the method's return value.
            bool bnRet = false;
            // Per-row working values. sEmpNo and sCurrCode come from the employee record and are
            // emptied when the employee is unknown. sPaycode comes from the row's FIELD column and
            // may be remapped below.
            string sEmpNo = "";
            string sPaycode = "";
            string sCurrCode = "";
            // _TEMPTRANSFER changes three things downstream: the staging load gets the breakdown
            // flag, each consumed staging row is deleted by its ID, and the allowance branch skips
            // its lookup and deletion of existing allowance rows. _AUTOSPLIT makes the allowance
            // branch reuse the NO of the first existing allowance row instead.
            bool _TEMPTRANSFER = false;
            bool _AUTOSPLIT = false;

            // _TRANSTYPE holds the GetTransType result for the current code and selects the
            // branch. sCurrCodeEmp is the staged row's CURR_CODE, and _TEMPTYPE is its TEMPTYPE
            // column.
            string _TRANSTYPE = string.Empty;
            string sCurrCodeEmp = string.Empty;
            string _TEMPTYPE = string.Empty;

            // Both lists start empty on every call. bppList collects attendance entries mapped by
            // one site's rules, and otAlwList collects the OT allowance setups read before the
            // loop.
            bppList = new List<BackPayParameter>();
            otAlwList = new List<OTAllowance>();
            // objLib supplies the isNumeric and FltRound helpers used for every numeric cell
            // below.
            Library objLib = new Library();
            // Every data object is built after the transaction choice above and receives the same
            // CONNECTIONS and TRANSACTIONS, so they all work on one connection and one
            // transaction. objTempTable reads, deletes and annotates the staging rows.
            // objClearTempTable is a second handle for the date-based and OT allowance loads.
            _TABLE_REF objTempTable = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);
            _TABLE_REF objClearTempTable = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);
            // objPhtrx is the one cursor for final transaction rows. Each branch clears it, loads
            // or adds a row on it, fills that row and calls Save, so whichever row is current at
            // Save time is the one written.
            _P_HTRX objPhtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            _P_HTRX objPhtrx1 = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            // objEmp holds the employee record whose first row becomes drTable. The DR rate rule
            // and the PH rule also read pay type, formula codes and DOB from it.
            _EMPLOYEE objEmp = new _EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            // objEmpAl finds the employee's recurring allowance for a date. objAl reads allowance
            // setups for the period year: RATE, DESC and FACTOR_UNIT.
            _EMP_ALW objEmpAl = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE objAl = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            // objPdtrxaw reads and deletes _P_DTRXAW allowance rows, which are looked up by
            // period, cycle, employee, pay code and NO. It also gives the lowest existing NO,
            // which is used to number new allowance rows.
            _P_DTRXAW objPdtrxaw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            // objEx looks up exchange rates by from-currency, to-currency and period. objImportTrx
            // tells whether a pay code is mapped as a FREQUENCY import for ALLOWANCE.
            _EXRATE objEx = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            _IMPORTTRXDT objImportTrx = new _IMPORTTRXDT(CONNECTIONS, TRANSACTIONS);
            _CATEGORY objCategory = new _CATEGORY(CONNECTIONS, TRANSACTIONS);

            // Every row-level or outer failure in this method is logged through objMessageLog
            // under "PAYROLLMAIN.CS" with source "SYSTEM-TABLE_REF" and the period and cycle.
            MESSAGELOG objMessageLog = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
            // objppara reads shift setups by profile and code. objppara_dr gives DAILY_HOUR by
            // profile and pay type. objPgrpTrx gives the "STD" group calendar for the period.
            // objPPARA_OD tells whether a code is the profile's deduct code. objPPARA_OT gives OT
            // setups by rate and type.
            _PPARA_SF objppara = new _PPARA_SF(CONNECTIONS, TRANSACTIONS);
            _PPARA_DR objppara_dr = new _PPARA_DR(CONNECTIONS, TRANSACTIONS);
            _PGRP_TRX objPgrpTrx = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
            _PPARA_PR objPPARA_OD = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
            _PPARA_OT objPPARA_OT = new _PPARA_OT(CONNECTIONS, TRANSACTIONS);
            // Reads the employee's NUMERIC1 for the paytrans_usefreq rule in the allowance branch.
            _EMPMISC objGetEmpMiscucstoidposition = new _EMPMISC(CONNECTIONS, TRANSACTIONS);
            _E_SETUP0 objE_Setup0 = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
            DataTable dTable = null;
            DataRow drTable = null;
            bPROCESSTRANSFER = true; //always true in Transfer method
            // IS_ADJ_BASIC is reset to "F" at the start of each transfer. One site's BASIC
            // handling later sets the separate _IS_ADJ_BASIC field to "T".
            IS_ADJ_BASIC = "F";
            // Passes the run's COUNTRY to the employee loader before any employee is loaded below.
            objEmp.COUNTRY = COUNTRY;
            // dhourspayrate holds DAILY_HOUR for the employee's pay type. ph8hourrate and
            // ph4hourrate are the upper and lower bounds of the PH rate, at 8 and 4 times the
            // hourly career basic. They are declared once for the whole call, so a row whose
            // branch does not set them keeps the bounds left by an earlier row.
            double dhourspayrate = 0;
            double ph8hourrate = 0;
            double ph4hourrate = 0;
            objMessageLog.CONNECTIONS = CONNECTIONS;
            objMessageLog.TRANSACTIONS = TRANSACTIONS;
            
            // Later code calls LOCAL_CURR_CODE.Trim() and compares it with other codes, so a null
            // value is changed to an empty string here to keep those calls from throwing.
            if (LOCAL_CURR_CODE == null)
                LOCAL_CURR_CODE = string.Empty;
            // A single _E_SETUP0 reader is reused for a series of ePayroll keys. Its dataset is
            // cleared between loads so each LoadByKey reads one key's row, and the reader is
            // released once the settings have been copied into fields.
            _E_SETUP0 objE_Setup0_2 = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
            // TORMENEX mode must be known before the X-month check below, because X-month is only
            // enabled when both TORMENEX and _IS_XMONTH are on.
            if (objE_Setup0_2.LoadByKey("ePayroll", "PAYROLL_CUSTOM_TORMENEX") && objE_Setup0_2.VALUE != null && objE_Setup0_2.VALUE.Trim() == "1")
                _TORMENEX_ENABLED = true;
            else
                _TORMENEX_ENABLED = false;
            if (objE_Setup0_2 != null && objE_Setup0_2.RowCount > 0)
                objE_Setup0_2.ClearDataSet();
            // This only ever sets ComputeActualFundVol to "1"; a missing key or another value
            // leaves the field as it was. When the field is not "1", ACTUAL_FUND_LEVY is cleared
            // for each employee in the loop.
            if (objE_Setup0_2.LoadByKey("ePayroll", "compute_actualfund_vol"))
            {
                if (objE_Setup0_2.VALUE != null && objE_Setup0_2.VALUE.Trim() == "1")
                    ComputeActualFundVol = "1";
            }
            // _IS_XMONTH is not set in this method. With _TORMENEX_ENABLED false, X-month handling
            // stays off whatever _IS_XMONTH holds.
            if (_TORMENEX_ENABLED && _IS_XMONTH)
                _XMONTH_ENABLED = true;
            else
                _XMONTH_ENABLED = false;
            if (objE_Setup0_2 != null && objE_Setup0_2.RowCount > 0)
                objE_Setup0_2.ClearDataSet();

            // Both this line and the next read import_allow_breakdown, so the two flags cannot
            // both be true. Value "1" sets only _TEMPTRANSFER, "2" sets only _AUTOSPLIT, and any
            // other value or a missing key leaves both false.
            if (objE_Setup0_2.LoadByKey("ePayroll", "import_allow_breakdown") && objE_Setup0_2.VALUE != null && objE_Setup0_2.VALUE.Trim() == "1") { _TEMPTRANSFER = true; } else { _TEMPTRANSFER = false; }
            if (objE_Setup0_2.LoadByKey("ePayroll", "import_allow_breakdown") && objE_Setup0_2.VALUE != null && objE_Setup0_2.VALUE.Trim() == "2") { _AUTOSPLIT = true; } else { _AUTOSPLIT = false; }
            string paytransUseFrequecny = "";

            if (objE_Setup0_2 != null && objE_Setup0_2.RowCount > 0)
                objE_Setup0_2.ClearDataSet();
            // paytrans_usefreq is a comma list of pay codes. The pieces are split but not trimmed,
            // so "OTALLW, BONUS" gives "OTALLW" and " BONUS". Only an exact, case-sensitive match
            // with the trimmed pay code fires the EMPMISC amount rule in the allowance branch.
            if (objE_Setup0_2.LoadByKey("ePayroll", "paytrans_usefreq"))
            {
                if (objE_Setup0_2.VALUE != null && objE_Setup0_2.VALUE.Trim() != string.Empty)
                    paytransUseFrequecny = objE_Setup0_2.VALUE.Trim();
            }
            // An empty or missing setting leaves PayTransUseFrequecny null, and the allowance
            // branch tests for null before calling Contains.
            if (paytransUseFrequecny != string.Empty)
                this.PayTransUseFrequecny = paytransUseFrequecny.Split(',');
            else
                this.PayTransUseFrequecny = null;
            if (objE_Setup0_2 != null && objE_Setup0_2.RowCount > 0)
                objE_Setup0_2.ClearDataSet();
            // basic_compute holds a cycle code and is upper-cased because later tests compare it
            // with CYCLE, for example when ImportBasicFrequency is recorded for BASIC. An empty
            // value leaves IsComputeBasic as it was.
            if (objE_Setup0_2.LoadByKey("ePayroll", "basic_compute"))
                if (objE_Setup0_2.VALUE != null && objE_Setup0_2.VALUE.Trim() != string.Empty)
                    IsComputeBasic = objE_Setup0_2.VALUE.Trim().ToUpper();
            if (objE_Setup0_2 != null && objE_Setup0_2.RowCount > 0)
                objE_Setup0_2.ClearDataSet();
            // A CUSTOMID6 of "OTALLW" passes "OTALLW" as the staging-load flag in place of the
            // site code. It also turns on the OT allowance setup pass before the loop and the
            // fixed amount of 1 for OTALLW codes under the "AT" rule.
            if (objE_Setup0_2.LoadByKey("ePayroll", "customid6"))
                if (objE_Setup0_2.VALUE != null && objE_Setup0_2.VALUE.Trim() != string.Empty)
                    CUSTOMID6 = objE_Setup0_2.VALUE.Trim().ToUpper();
            // Stores the trimmed, upper-cased overwrite_recurring_allowance value. An empty value
            // leaves the field as it was.
            if (objE_Setup0_2.LoadByKey("ePayroll", "overwrite_recurring_allowance"))
                if (objE_Setup0_2.VALUE != null && objE_Setup0_2.VALUE.Trim() != string.Empty)
                    __IsOverwriteRecurringAllowance = objE_Setup0_2.VALUE.Trim().ToUpper();
            
            // importBreakDown keeps the breakdown flag in a field of the class after this method's
            // local copy goes out of scope.
            importBreakDown = _TEMPTRANSFER;
            objE_Setup0_2 = null;
            try
            {
                // Reset for each transfer. The wage branch sets it to the staged BASIC frequency
                // when basic_compute names the current cycle.
                ImportBasicFrequency = 0;
                string strPeriod_TransferByPeriodAndCycle = string.Empty;
                string strCycle_TransferByPeriodAndCycle = string.Empty;
                
                // Staged rows are filtered by the run's PERIOD and CYCLE only when
                // TransferByPeriodAndCycle is "1" or for one site code; otherwise both filters
                // reach the staging load as empty strings. With TransferByPeriodAndCycle "1",
                // every consumed staging row is also deleted by its ID.
                if (TransferByPeriodAndCycle == "1" || CUSTOMIZE_COMPANY == "LORREVEX")
                {
                    strPeriod_TransferByPeriodAndCycle = PERIOD;
                    strCycle_TransferByPeriodAndCycle = CYCLE;
                }
                // These timestamps and the marker appended to sb start this call's timing log;
                // SetLog adds entries after the staging load and after the loops.
                logMain = DateTime.Now;
                logSub = DateTime.Now;
                ProcessFrom = "TRANSFER";
                sb.Append("--Transfer Start--" + "\r\n");
                // Is_Import stays "T" on objPhtrx for the whole staging loop and is set back to
                // "F" just before the payroll run.
                objPhtrx.Is_Import = "T";
                // The current row's transaction date, used by one site's UNAUTHLATE/R rule to
                // choose NPL_RATE_TYPE. It keeps the last non-empty TRANS_DATE seen and is
                // DateTime.MinValue until one has been read.
                DateTime dTransDateForOTCheering;
                dTransDateForOTCheering = new DateTime();
                // Counts the UNAUTHLATE/R rows classified by the OT calendar. boolUnauthLateR and
                // boolOtherHol are never set to true in this method, so each classified row adds
                // one. After the loops, a count above 1 sets NPL_RATE_TYPE to "CL" and a count of
                // 0 clears it.
                int iCheeringUnauthCount = 0;
                bool boolUnauthLateR = false;
                bool boolOtherHol = false;
                // Holds the second staging result: the date-based rows merged in for one site, or
                // the OT allowance rows read when CUSTOMID6 is "OTALLW".
                DataTable dttemptrans = new DataTable();
                // Extra argument for LoadByKeySummation: "OTALLW" when CUSTOMID6 asks for it,
                // otherwise the CUSTOMIZE_COMPANY code.
                string ALLOWANCETRANSFLAG = string.Empty;
                if (CUSTOMID6 == "OTALLW")
                    ALLOWANCETRANSFLAG = "OTALLW";
                else
                    ALLOWANCETRANSFLAG = CUSTOMIZE_COMPANY;
                //eOF

                //Occupation Code For which PHCALCTYPE is Fixed
                List<string> occuPhCalc = new List<string>() { "NAFM", "TNFM", "GEL", "BINRDF", "BINRDP", "INRDF", "INRDP", "M-GEL", "EBIKER", "PRCR", "MBINRF", "CASUAL" };
                //WorkGroup Code For which PHCALCTYPE is Fixed
                List<string> workGroupPhCalc = new List<string>() { "HF", "MF", "ML" };
                //EmployeeType Code For which PHCALCTYPE is Fixed
                List<string> emptypePhCalc = new List<string>() { "MRGE", "HRGE", "HRFM" };
                // The employee's occupation, type and work group, read for one site and checked
                // against the three fixed lists above. A match in any list keeps the employee out
                // of the PH_ENCAS_NFT handling.
                string empOcc = string.Empty;
                string empWg = string.Empty;
                string empType = string.Empty;

                // Loads the staged rows for EMP_NO. Copy gives dTable its own rows, so the
                // in-place edits below (blank FREQUENCY and VALUE_EE set to 0, frequency rewrites)
                // do not reach objTempTable's dataset. When the load finds nothing, dTable stays
                // null.
                if (objTempTable.LoadByKeySummation(EMP_NO, strPeriod_TransferByPeriodAndCycle, strCycle_TransferByPeriodAndCycle, _TEMPTRANSFER, ALLOWANCETRANSFLAG))
                {
                    dTable = objTempTable.GetDataSet.Tables[0].Copy();
                    // One site reads a TRANS_DATE for every row, so the column is added empty to
                    // the main copy; rows from the main load keep it empty, and the date-based
                    // rows merged next fill it.
                    if (CUSTOMIZE_COMPANY == "CHEERS")
                    {
                        DataColumn dcTRANS_DATE = new DataColumn("TRANS_DATE", typeof(System.DateTime));
                        dTable.Columns.Add(dcTRANS_DATE);
                    }
                }
                if (CUSTOMIZE_COMPANY == "CHEERS")
                {
                    // When the main load found nothing, an empty table with only TRANS_DATE is
                    // created so the date-based rows can still be merged; DataTable.Merge adds
                    // their other columns by default.
                    if (dTable == null)
                    {
                        dTable = new DataTable();
                        DataColumn dcTRANS_DATE2 = new DataColumn("TRANS_DATE", typeof(System.DateTime));
                        dTable.Columns.Add(dcTRANS_DATE2);
                    }
                    // Loads this employee's staged rows split by transaction date. The breakdown
                    // flag is passed, but not the period and cycle filter.
                    if (objClearTempTable.LoadByKeySummationByTransDate(EMP_NO, _TEMPTRANSFER))
                        dttemptrans = objClearTempTable.GetDataSet.Tables[0].Copy();
                    if (dttemptrans != null && dttemptrans.Rows.Count > 0)
                    {
                        // The date rows are merged into dTable, which the loop walks, and also
                        // into objTempTable's own dataset.
                        dTable.Merge(dttemptrans);
                        objTempTable.GetDataSet.Tables[0].Merge(objClearTempTable.GetDataSet.Tables[0]);
                        for (int intPrRow = 0; intPrRow < dttemptrans.Rows.Count; intPrRow++)
                        {
                            if (dTable.Rows[intPrRow]["FIELD"].ToString().Trim().ToUpper() == "UNAUTHLATE/R")
                            {
                                // Deletes the existing final UNAUTHLATE/R row for this period,
                                // cycle and batch group. This matters because the allowance branch
                                // adds each staged UNAUTHLATE/R frequency onto the loaded row, and
                                // a leftover row would be counted again. The loop stops after the
                                // first delete that reports success.
                                if (objPhtrx.DeleteDirect(EMP_NO , CYCLE, PERIOD, BATCH_GROUP, "UNAUTHLATE/R"))
                                {
                                    break;
                                }
                            }
                        }
                    }
                    objClearTempTable = null;
                    dttemptrans = null;
                }
                // Builds otAlwList when CUSTOMID6 is "OTALLW" and breakdown import is off. Each
                // qualifying staged row is matched to the OT setup for its rate and types under
                // the "DEFAULT" profile, and that setup's OT_DESC becomes the pay code and its
                // OTTYPE the OT type.
                if (CUSTOMID6 == "OTALLW" && !_TEMPTRANSFER)
                {
                    if (objClearTempTable.LoadOTAllowance(EMP_NO))
                        dttemptrans = objClearTempTable.GetDataSet.Tables[0].Copy();

                    if (dttemptrans != null && dttemptrans.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dttemptrans.Rows)
                        {
                            string CLType = dr["LC"].ToString().Trim();
                            string CpfType = dr["AO"].ToString().Trim();
                            string RATE = dr["RATE"].ToString().Trim();
                            string AllowanceCode = dr["FIELD"].ToString().Trim();
                            string Frequency = dr["FREQUENCY"].ToString().Trim();

                            if ((CLType == "C" || CLType == "L") && (CpfType == "O" || CpfType == "A") && RATE != string.Empty && Frequency != string.Empty)
                            {
                                if (objPPARA_OT.LoadByKey(Convert.ToDouble(RATE), CLType, CpfType, "DEFAULT"))
                                {
                                    // Keeps the staged allowance code and its frequency next to
                                    // the OT setup, so each entry links an allowance code to an OT
                                    // pay code and rate.
                                    OTAllowance objOTAlw = new OTAllowance();
                                    objOTAlw.CLType = CLType;
                                    objOTAlw.CpfType = CpfType;
                                    objOTAlw.PayCode = objPPARA_OT.OT_DESC;
                                    objOTAlw.OTRate = Convert.ToDouble(RATE);
                                    objOTAlw.OTType = objPPARA_OT.OTTYPE;
                                    objOTAlw.AllowanceCode = AllowanceCode;
                                    objOTAlw.Frequency = Convert.ToDouble(Frequency);
                                    otAlwList.Add(objOTAlw);
                                }
                                else
                                {
                                    // Without an OT setup for the rate the transfer stops here:
                                    // the exception reaches the outer catch, is logged, and
                                    // Process is never called for this employee.
                                    throw new Exception(string.Format("Unable to locate OT Type!. OT Rate :{0,8:F2}  OT Status :{1}  IS_Fund : {2}",
                                    objPhtrx.RATE, CLType, CpfType));
                                }
                                // Cleared so the next row's OT lookup starts from an empty
                                // dataset.
                                if (objPPARA_OT != null && objPPARA_OT.RowCount > 0)
                                    objPPARA_OT.ClearDataSet();
                            }
                        }
                    }
                }
                sb.Append(SetLog("Get Transfer Employee"));
                logSub = DateTime.Now;

                // Reset on each call. While it is empty, one site scans the staged rows for
                // PH_ENCAS_NFT; once it is set, PH and &PHDAY1 rows are skipped and PH1.0C
                // frequency is set to zero.
                PhEncash = string.Empty;

                // Slice 4.1 - auto adjust basic 
                bool isBasicAdjusted = false;
                // auto_adjust_basic set to "1" turns on the BASIC rules inside the loop: staged
                // BASIC rows carrying the wrong kind of value for the pay type are skipped, and
                // accepted BASIC rows set _TRANSFERBASIC.
                if (objE_Setup0.LoadByKey("ePayroll", "auto_adjust_basic"))
                {
                    isBasicAdjusted = (objE_Setup0.VALUE.Trim() == "1");
                    objE_Setup0.ClearDataSet();
                }

                if (isBasicAdjusted)
                {
                    // adjust the basic to the latest user value
                    bool isAdjustingBasic = false;
                    // Slice 4.2 - adjust basic salary
                    if (objE_Setup0.LoadByKey("ePayroll", "adjust_basic"))
                    {
                        isAdjustingBasic = (objE_Setup0.VALUE.Trim() == "1");
                        objE_Setup0.ClearDataSet();
                    }
                    // Slice 4.3
                    bool isPassingRate = false;
                    if (objE_Setup0.LoadByKey("ePayroll", "basic_compute"))
                    {
                        // Trims and compares without regard to case, so basic_compute " e "
                        // matches CYCLE "E".
                        isPassingRate = (objE_Setup0.VALUE.Trim().ToUpper() == CYCLE.ToUpper().Trim());
                        objE_Setup0.ClearDataSet();
                    }

                    // _TRANSFERBASIC is first taken from the existing final BASIC/WAGES row's
                    // ADJ_BASIC flag, for cycles "E" and "M", when adjust_basic is "1", or when
                    // basic_compute names this cycle. Example: CYCLE "S" with adjust_basic "0" and
                    // basic_compute "E" leaves _TRANSFERBASIC as it was.
                    if ((CYCLE == "E" || CYCLE == "M") || isAdjustingBasic || isPassingRate)
                    {
                        objPhtrx.ClearDataSet();
                        // The 'F' argument selects final rows, the same TRIAL_RUN value the
                        // transfer saves. When no such BASIC row exists, _TRANSFERBASIC becomes
                        // false; otherwise it follows that row's ADJ_BASIC, with "T" meaning true.
                        if (!objPhtrx.LoadByKey(PERIOD, CYCLE, EMP_NO, "BASIC", "WAGES", 'F'))
                        {
                            _TRANSFERBASIC = false;
                        }
                        else
                        {
                            objPhtrx.Rewind();
                            _TRANSFERBASIC = (objPhtrx.ADJ_BASIC == "T");
                        }
                    }
                }
                // With no staged rows both loops are skipped, but the flags and the payroll run
                // below still run for the employee.
                if (dTable != null)
                {
                    // PayrollTransferTurbo set to "1" in AppSettings selects the second loop,
                    // which loads the employee once and matches existing _P_HTRX rows in memory. A
                    // missing key or any other value runs this loop, which reloads the employee
                    // and queries _P_HTRX for every staged row.
                    if (System.Configuration.ConfigurationManager.AppSettings["PayrollTransferTurbo"] == null || System.Configuration.ConfigurationManager.AppSettings["PayrollTransferTurbo"] != "1")
                    {

                        // Rows are handled in table order, and the order matters: PhEncash,
                        // _TRANSFERBASIC, NPL_RATE_TYPE, the bounds of the PH rate and
                        // EMPLOYER_CPF_REF all carry over from one row to the next.
                        for (int nRows = 0; nRows < dTable.Rows.Count; nRows++)
                        {
                            // _FREQUENCY keeps the staged frequency as a number for the
                            // paytrans_usefreq test, which fires only for a frequency of exactly
                            // 1. A blank or non-numeric value leaves it at 0.
                            double _FREQUENCY = 0.0;
                            if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                _FREQUENCY = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"]);
                            // Blank or DBNull FREQUENCY and VALUE_EE cells become 0 in the copy,
                            // since DBNull.ToString() is empty. Later isNumeric tests then pass
                            // and the amount falls back to zero instead of failing.
                            if (dTable.Rows[nRows]["FREQUENCY"].ToString().Trim() == "")
                                dTable.Rows[nRows]["FREQUENCY"] = 0;
                            if (dTable.Rows[nRows]["VALUE_EE"].ToString().Trim() == "")
                                dTable.Rows[nRows]["VALUE_EE"] = 0;
                            // An exception from any step for this row is caught at the bottom of
                            // the loop. Its text is written to the row's staging message and the
                            // log, the row's own staging delete does not run, and the loop moves
                            // on to the next row.
                            try //Global Try for Cant Transfer PAYTRANS
                            {
                                #region PH NFT
                                if (objEmp != null && objEmp.LoadOnlyOneEmpNo(EMP_NO))
                                    objEmp.ClearDataSet();

                                // The employee is looked up from the row's own EMP_NO, not the
                                // EMP_NO argument. Its first record becomes drTable, and its
                                // FCURR_CODE, when not empty, becomes sCurrCode; an empty
                                // FCURR_CODE leaves sCurrCode as the previous row set it.
                                if (dTable.Rows[nRows]["EMP_NO"] != null && objEmp.LoadByKey(dTable.Rows[nRows]["EMP_NO"].ToString().Trim()))
                                {
                                    sEmpNo = dTable.Rows[nRows]["EMP_NO"].ToString().Trim();
                                    if (!String.IsNullOrEmpty(objEmp.FCURR_CODE))
                                        sCurrCode = objEmp.FCURR_CODE.Trim();
                                    // drTable stays null for an unknown employee. Such rows fall
                                    // through every branch below, except for the LORREVEX column reads,
                                    // which need a non-null row.
                                    drTable = objEmp.GetDataSet.Tables[0].Rows[0];
                                }
                                else
                                {
                                    // An unknown employee clears all three values, so none of the
                                    // branches below writes anything for this row.
                                    sEmpNo = "";
                                    sCurrCode = "";
                                    drTable = null;
                                }

                                // A DataRow cell is never null (a missing value is DBNull), so
                                // sPaycode is the trimmed FIELD text, and DBNull gives an empty
                                // string.
                                if (dTable.Rows[nRows]["FIELD"] != null)
                                    sPaycode = dTable.Rows[nRows]["FIELD"].ToString().Trim();
                                else
                                    sPaycode = "";

                                #region LORREVEX Variables
                                if (CUSTOMIZE_COMPANY == "LORREVEX")
                                {
                                    empOcc = drTable["OCCUPATION_CODE"].ToString().Trim();
                                    empType = drTable["EMP_TYPE"].ToString().Trim();
                                    empWg = drTable["WORKGROUP"].ToString().Trim();
                                }
                                #endregion
                                // Runs only while PhEncash is empty, so the scan over all staged
                                // rows repeats until a match has been found. Example: a staged
                                // PH_ENCAS_NFT row with FREQUENCY 2, for an employee whose
                                // occupation, work group and type appear in none of the lists,
                                // sets PhEncash; a frequency of 0 or an occupation of "GEL" leaves
                                // it empty.
                                if (CUSTOMIZE_COMPANY == "LORREVEX" && PhEncash == string.Empty)
                                {
                                    foreach (DataRow dr in dTable.Rows)
                                    {
                                        if (dr["FIELD"].ToString().Trim().ToUpper() == "PH_ENCAS_NFT")
                                        {
                                            if (!occuPhCalc.Contains(empOcc) && !workGroupPhCalc.Contains(empWg) && !emptypePhCalc.Contains(empType))
                                            {
                                                double d = (dr["FREQUENCY"] == null || (dr["FREQUENCY"].ToString() == "") ? 0 : Convert.ToDouble(dr["FREQUENCY"]));
                                                if (d > 0)
                                                {
                                                    PhEncash = dr["FIELD"].ToString().Trim().ToUpper();
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (PhEncash != string.Empty)
                                {
                                    if (dTable.Rows[nRows]["FIELD"].ToString().Trim() == "PH" || dTable.Rows[nRows]["FIELD"].ToString().Trim() == "&PHDAY1")
                                    {
                                        // A skipped PH or &PHDAY1 row is not saved, not counted
                                        // and not deleted from staging.
                                        continue;
                                    }
                                    // PH1.0C still goes through its branch, but with frequency 0
                                    // in the copy.
                                    if (dTable.Rows[nRows]["FIELD"].ToString().Trim() == "PH1.0C")
                                    {
                                        dTable.Rows[nRows]["FREQUENCY"] = 0;
                                    }
                                }
                                // ANLV_BAL, MSO and their FIXED_ forms are all saved under
                                // FIXED_ANLV_BAL, and SET_FUNDS_WITH_TRANSFER is raised. The
                                // staging row is still deleted by its original FIELD value,
                                // because the field-based deletes read FIELD and not sPaycode.
                                if (sPaycode.Trim().ToUpper() == "ANLV_BAL" || sPaycode.Trim().ToUpper() == "FIXED_ANLV_BAL" || sPaycode.Trim().ToUpper() == "MSO" || sPaycode.Trim().ToUpper() == "FIXED_MSO")
                                {
                                    SET_FUNDS_WITH_TRANSFER = true;
                                    sPaycode = "FIXED_ANLV_BAL";
                                }
                                // FWL and FIXED_FWL are both saved as FIXED_FWL, with the same
                                // fund flag raised.
                                if (sPaycode.Trim().ToUpper() == "FWL" || sPaycode.Trim().ToUpper() == "FIXED_FWL")
                                {
                                    SET_FUNDS_WITH_TRANSFER = true;
                                    sPaycode = "FIXED_FWL";
                                }
                                // TEMPTYPE affects two things: "OVERTIME" stops the
                                // OT1.0C-to-BASIC rename, and "CASUAL_ALLOW" sets DESCR to
                                // CASUAL_TRANSFER_ALW.
                                _TEMPTYPE = dTable.Rows[nRows]["TEMPTYPE"].ToString().Trim();
                                // TRANS_DATE exists only in this site's copy of the table; an
                                // empty cell keeps the previous row's date.
                                if (CUSTOMIZE_COMPANY == "CHEERS")
                                {
                                    if (dTable.Rows[nRows]["TRANS_DATE"].ToString() != string.Empty)
                                    {
                                        dTransDateForOTCheering = Convert.ToDateTime(dTable.Rows[nRows]["TRANS_DATE"]);
                                    }
                                }
                                // Without an employee record nothing is written for this row and
                                // it stays staged with no message. Only the reimbursement status
                                // update after this block still runs.
                                if (drTable != null)
                                {
                                    // A fresh COMPUTATIONS for this employee, period and cycle is
                                    // created for each row. Its period dates and work figures feed
                                    // BASICSALARY, and its MultipliedPosNeg gives the sign under
                                    // _TORMENEX_ENABLED.
                                    Com = new COMPUTATIONS(sEmpNo, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
                                    //Fetch CPFREFERENCE from existing P_HTRX data, in Transfer mode to maintain CPFREFERNCE from Trialrun
                                    if (objPhtrx.GetCpfReference(PERIOD, sEmpNo, TRIAL_RAN))
                                    {
                                        EmployerCpfRefExisting = objPhtrx.CPFREFERENCE;
                                    }
                                    #region Disable LoadForeignandLocalCurrency
                                    // LORREVEX loads profile parameters only on the first row, while
                                    // every other site reloads them on each row.
                                    if (nRows == 0 && CUSTOMIZE_COMPANY == "LORREVEX")
                                        StoreProfileParams(drTable); 
                                    #endregion

                                    if (CUSTOMIZE_COMPANY != "LORREVEX")
                                        StoreProfileParams(drTable); // Change to Currency Param method
                                    // In multi-currency mode, the rate from FCURR_CODE to
                                    // LOCAL_CURR_CODE for the period becomes NEXRATE_LOCAL, which
                                    // is used later for CV_AMT_EE. A missing rate only adds a line
                                    // to ErrMsg, and the row goes on with the previous
                                    // NEXRATE_LOCAL.
                                    if (IS_MULTI_CURRENCY.Trim() == "MULTI")
                                    {
                                        if (LOCAL_CURR_CODE.Trim() != string.Empty)
                                        {
                                            objEx.ClearDataSet();
                                            if (objEx.LoadByKey(FCURR_CODE, LOCAL_CURR_CODE, PERIOD))
                                            {
                                                NEXRATE_LOCAL = objEx.EX_RATE;
                                            }
                                            else
                                            {
                                                ErrMsg.Add("EMPLOYEE# " + EMPCODE + " CURRENCY CODE " + LOCAL_CURR_CODE + " UNABLE TO LOCATE EXCHANGE RATE !"); //_11
                                            }
                                        }
                                    }
                                    // Passes the X-month and _TORMENEX_ENABLED switches into the
                                    // new COMPUTATIONS. The per-employee X-month flag needs an
                                    // active category with IS_XMONTH set, so an empty _CATEGORY
                                    // makes it false.
                                    Com.IS_XMONTH = _XMONTH_ENABLED;
                                    Com.TORMENEX_ENABLED = _TORMENEX_ENABLED;
                                    if (!String.IsNullOrEmpty(_CATEGORY) && objCategory.LoadByActiveKey(_CATEGORY.Trim()) && objCategory.IS_XMONTH)
                                        _XMONTH_EMPLOYEE = true;
                                    else
                                        _XMONTH_EMPLOYEE = false;
                                    Com.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
                                    if (ComputeActualFundVol != "1")
                                        ACTUAL_FUND_LEVY = "";
                                    // A null PROFILECODE becomes "DEFAULT" before any lookup keyed
                                    // on the profile: GetNO, the deduct-code check, shift setups
                                    // and DAILY_HOUR.
                                    if (PROFILECODE == null)
                                        PROFILECODE = "DEFAULT";

                                    // Every site except the one tested here applies the BASIC skip
                                    // rules below; that one only marks BASIC for transfer.
                                    if (CUSTOMIZE_COMPANY != "AMPL")
                                    {
                                        //Slice2 - remove basic code during auto adjust basic or when Basic Compute = 'T'
                                        if ((sPaycode.Trim().ToUpper() == "BASIC"
                                            && IsComputeBasic != CYCLE 
                                            && CTYPE != "CASUAL"
                                            ) && isBasicAdjusted
                                            )
                                        {
                                            // The first letter of _PAY_TYPE decides the rate kind.
                                            // "D" or "H" counts as hourly, which may not import an
                                            // amount for BASIC; anything else counts as monthly,
                                            // which may not import a frequency. Example: _PAY_TYPE
                                            // "H2" with VALUE_EE 1500 is skipped, while "M1" with
                                            // FREQUENCY 0 and VALUE_EE 3000 passes. A skipped row
                                            // only sets sEmpStatus and stays staged.
                                            if (_PAY_TYPE.Length > 0 && ((_PAY_TYPE.Substring(0, 1).Trim() == "D") || (_PAY_TYPE.Substring(0, 1).Trim() == "H")))  //HOURLY
                                            {
                                                if (dTable.Rows[nRows]["VALUE_EE"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                                {
                                                    if (Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim()) != 0)
                                                    {
                                                        sEmpStatus = "Employee Code[" + sEmpNo.Trim() + "] - Skip: Hourly rated employee cannot import amount for basic salary."; //_29
                                                        continue;
                                                    }
                                                }
                                            }
                                            else //Monthly
                                            {
                                                if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                                {
                                                    if (Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim()) != 0)
                                                    {
                                                        sEmpStatus = "Employee Code[" + sEmpNo.Trim() + "] - Skip: Monthly rated employee cannot import frequency for basic salary."; //_29
                                                        continue;
                                                    }
                                                }
                                            }
                                        }

                                        //Slice2 - auto adjust the transfer basic when its auto adjusting the basic or when Basic Compute = 'T'
                                        if ((sPaycode.Trim().ToUpper() == "BASIC")
                                            && ((_PAY_TYPE.Length <= 0) || ((_PAY_TYPE.Substring(0, 1).Trim() != "D") && (_PAY_TYPE.Substring(0, 1).Trim() != "H")))  // if emp type is hourly, do not import basic      
                                            && isBasicAdjusted)
                                            _TRANSFERBASIC = true;
                                    }
                                    else
                                    {
                                        // At this site, any staged BASIC row with auto adjust on
                                        // marks the basic for transfer and sets _IS_ADJ_BASIC to
                                        // "T", whatever the pay type, and no BASIC row is skipped.
                                        if ((sPaycode.Trim().ToUpper() == "BASIC") && isBasicAdjusted)
                                        {
                                            _TRANSFERBASIC = true;
                                            _IS_ADJ_BASIC = "T";
                                        }
                                    }
                                    #endregion
                                    // GetTransType maps the pay code to its transaction type. The
                                    // result is trimmed and upper-cased because the branch tests
                                    // below compare exact upper-case names.
                                    _TRANSTYPE = GetTransType(sPaycode.Trim()).Trim().ToUpper();
                                    // The staged currency. The allowance and shift branches save
                                    // it as SCURR_CODE, while the other branches save
                                    // LOCAL_CURR_CODE.
                                    sCurrCodeEmp = dTable.Rows[nRows]["CURR_CODE"].ToString().Trim();

                                    // Emptied so each branch starts from an empty dataset before
                                    // it loads or adds the row it will save.
                                    if (objPhtrx != null && objPhtrx.RowCount > 0)
                                        objPhtrx.ClearDataSet();
                                    // ppParam.EmpCode is filled only by the attendance mapping
                                    // below. The allowance branch forces nID to -722 only when
                                    // EmpCode has been filled.
                                    BackPayParameter ppParam = new BackPayParameter();
                                    // For this site, attendance rows (ACTFROM SHIFT, RESTDAY,
                                    // OVERTIME, NPL_DAY, NPL_HOUR or ABSENT) carry their count in
                                    // VALUE_EE, which is moved into FREQUENCY. A SHIFT row with a
                                    // non-zero RATE then gets VALUE_EE = RATE × count, rounded to
                                    // 2 places. Example: VALUE_EE 3 and RATE 12.5 give FREQUENCY 3
                                    // and VALUE_EE 37.5.
                                    if (CUSTOMIZE_COMPANY == "NIPPON")
                                    {
                                        string strPayCode = dTable.Rows[nRows]["TCMAP"].ToString().Trim();
                                        string strTransType = dTable.Rows[nRows]["ACTFROM"].ToString().Trim();
                                        string strClType = dTable.Rows[nRows]["LC"].ToString().Trim();
                                        string strIsDeduct = dTable.Rows[nRows]["AO"].ToString().Trim();

                                        if (strTransType != string.Empty
                                            && (strTransType == "SHIFT"
                                                || strTransType == "RESTDAY"
                                                || strTransType == "OVERTIME"
                                                || strTransType == "NPL_DAY"
                                                || strTransType == "NPL_HOUR"
                                                || strTransType == "ABSENT"
                                            )
                                           )
                                        {
                                            dTable.Rows[nRows]["FREQUENCY"] = dTable.Rows[nRows]["VALUE_EE"];
                                            if (strTransType == "SHIFT")
                                            {
                                                if (dTable.Rows[nRows]["RATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                                {
                                                    if (Convert.ToDouble(dTable.Rows[nRows]["RATE"]) != 0)
                                                        dTable.Rows[nRows]["VALUE_EE"] = objLib.FltRound(Convert.ToDouble(dTable.Rows[nRows]["RATE"]) * Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"]), 2);
                                                }
                                            }
                                            // Each mapped row is recorded in bppList with its
                                            // TCMAP pay code, LC and AO values, and IsBackPay
                                            // false.
                                            ppParam.EmpCode = sEmpNo;
                                            ppParam.AllowCode = sPaycode;
                                            ppParam.CL_Type = strClType;
                                            ppParam.IsDeduct = strIsDeduct;
                                            ppParam.PayCode = strPayCode;
                                            ppParam.TransType = strTransType;
                                            ppParam.IsBackPay = false;
                                            bppList.Add(ppParam);
                                        }
                                    }


                                    // The != tests are already implied by the list, so this branch
                                    // takes exactly the rest-day, overtime, NPL and absence types.
                                    if (_TRANSTYPE != "ALLOW" && _TRANSTYPE != "SHIFT"
                                        && (_TRANSTYPE == "RESTDAY"
                                            || _TRANSTYPE == "OVERTIME"
                                            || _TRANSTYPE == "NPL_DAY"
                                            || _TRANSTYPE == "NPL_HOUR"
                                            || _TRANSTYPE == "ABSENT"
                                        )
                                       )
                                    {
                                        // An OVERTIME row without a RATETYPE is saved as BASIC
                                        // when its FIELD is OT1.0C or BASIC, unless its TEMPTYPE
                                        // is OVERTIME. Because && binds tighter than ||, a FIELD
                                        // of BASIC qualifies even when the null test fails.
                                        if (_TRANSTYPE == "OVERTIME" && (dTable.Rows[nRows]["RATETYPE"] == null || (dTable.Rows[nRows]["RATETYPE"] != null && string.IsNullOrEmpty(dTable.Rows[nRows]["RATETYPE"].ToString()))))
                                        {
                                            if (_TEMPTYPE != "OVERTIME")
                                            {
                                                if (dTable.Rows[nRows]["FIELD"] != null && dTable.Rows[nRows]["FIELD"].ToString().Trim() == "OT1.0C" || dTable.Rows[nRows]["FIELD"].ToString().Trim().ToUpper() == "BASIC")
                                                    // if OT1.0C do not convert it to OT
                                                    sPaycode = "BASIC";
                                            }
                                        }

                                        // NPL and absence rows set IsTransfer and are always saved
                                        // with NO -9090, whether the row is new or already exists.
                                        // _TRANSTYPE is looked up again from the code, which may
                                        // have been renamed, and is not upper-cased this time.
                                        if (_TRANSTYPE == "NPL_DAY" || _TRANSTYPE == "NPL_HOUR" || _TRANSTYPE == "ABSENT")
                                        {
                                            IsTransfer = true;
                                            _TRANSTYPE = GetTransType(sPaycode.Trim());
                                            int nID = -9090;
                                            // An existing final row with the same period, cycle,
                                            // employee, code and type is updated in place, and its
                                            // CPF reference is copied into EMPLOYER_CPF_REF.
                                            if (!objPhtrx.LoadByKey(PERIOD, CYCLE, sEmpNo, sPaycode, _TRANSTYPE, 'F'))
                                            {
                                                objPhtrx.AddNew();
                                                objPhtrx.NO = nID;
                                            }
                                            else
                                            {
                                                objPhtrx.ID = objPhtrx.ID;
                                                objPhtrx.NO = -9090;
                                                EMPLOYER_CPF_REF = objPhtrx.CPFREFERENCE;
                                            }
                                        }
                                        else
                                        {
                                            // Rest-day and overtime rows get their NO from GetNO
                                            // for the code, profile and type, whether the row is
                                            // new or already exists.
                                            _TRANSTYPE = GetTransType(sPaycode.Trim());
                                            if (!objPhtrx.LoadByKey(PERIOD, CYCLE, sEmpNo, sPaycode, _TRANSTYPE, 'F'))
                                                objPhtrx.AddNew();
                                            else
                                            {
                                                objPhtrx.Rewind();
                                                objPhtrx.ID = objPhtrx.ID;
                                                EMPLOYER_CPF_REF = objPhtrx.CPFREFERENCE;
                                            }
                                            objPhtrx.NO = GetNO(sPaycode, PROFILECODE, _TRANSTYPE);
                                        }
                                        //BELOW CODE STRICTLY FOR PH NFT
                                        string strDocName = dTable.Rows[nRows]["DOCNAME"].ToString().ToUpper();
                                        // _oldFreq holds the staged FREQUENCY, but only for rows
                                        // whose DOCNAME starts with "A$-" or "O$-". DOCNAME was
                                        // upper-cased, so "a$-" matches too.
                                        double _oldFreq = 0;
                                        if (strDocName.Trim() != string.Empty && (strDocName.StartsWith("A$-") || strDocName.StartsWith("O$-")))
                                        {
                                            if (strDocName.StartsWith("A$-"))
                                            {
                                                if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                                {
                                                    _oldFreq = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"]);
                                                }
                                            }
                                            if (strDocName.StartsWith("O$-"))
                                            {
                                                if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                                {
                                                    _oldFreq = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"]);
                                                }
                                            }
                                        }
                                        // Identity fields come from this row and the cost fields
                                        // from the class fields DEPARTMENT, COSTCENTER, CATEGORY
                                        // and COMPANY. CPFREFERENCE is taken from
                                        // _EMPLOYER_CPF_REF and SCURR_CODE from LOCAL_CURR_CODE.
                                        objPhtrx.PERIOD = PERIOD;
                                        objPhtrx.CYCLE = CYCLE;
                                        objPhtrx.EMPCODE = sEmpNo;
                                        objPhtrx.PAYCODE = sPaycode;
                                        objPhtrx.SCURR_CODE = LOCAL_CURR_CODE;
                                        objPhtrx.DEPARTMENT = DEPARTMENT;
                                        objPhtrx.COSTCENTER = COSTCENTER;
                                        objPhtrx.CATEGORY = CATEGORY;
                                        objPhtrx.COMPANY = COMPANY;
                                        objPhtrx.TRANSTYPE = _TRANSTYPE;
                                        objPhtrx.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                        objPhtrx.CPFTYPE = objPhtrx.CPFTYPE;
                                        objPhtrx.FCURR_CODE = sCurrCode;

                                        // The exchange rate is chosen in this order: 1 when
                                        // FCURR_CODE is set and equals sCurrCode, then the staged
                                        // EXRATE if numeric, then the rate table from sCurrCode to
                                        // the staged CURR_CODE, then the loaded value. FCURR_CODE
                                        // was just set from sCurrCode, so the first test holds
                                        // whenever the employee has a currency code, and the later
                                        // steps are reached only when sCurrCode is empty.
                                        if (objEx != null && objEx.RowCount > 0)
                                            objEx.ClearDataSet();

                                        if (!String.IsNullOrEmpty(objPhtrx.FCURR_CODE) && sCurrCode == objPhtrx.FCURR_CODE)
                                            objPhtrx.EXCHANGE_RATE = 1; // BASECURR
                                        else if (dTable.Rows[nRows]["EXRATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.EXCHANGE_RATE = Convert.ToDouble(dTable.Rows[nRows]["EXRATE"].ToString().Trim());
                                            }
                                            catch (Exception ex5)
                                            {
                                                throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11013). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["EXRATE"] != null) ? dTable.Rows[nRows]["EXRATE"].ToString() : " null") + " " + ex5.Message);
                                            }
                                        }
                                        else if (dTable.Rows[nRows]["CURR_CODE"] != null && objEx.LoadByKey(sCurrCode, dTable.Rows[nRows]["CURR_CODE"].ToString(), PERIOD))
                                            objPhtrx.EXCHANGE_RATE = objEx.EX_RATE;
                                        else
                                            objPhtrx.EXCHANGE_RATE = objPhtrx.EXCHANGE_RATE;

                                        objPhtrx.FAMOUNT_EE = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_EE;
                                        objPhtrx.FAMOUNT_ER = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_ER;
                                        // The conversion works as a check. A RATE cell that is
                                        // DBNull, empty or not a number throws here, and the
                                        // message, which names the pay code and raw value, reaches
                                        // the staging row through the per-row catch.
                                        double rate;
                                        try //Global Try for RATE
                                        {
                                            rate = Convert.ToDouble(dTable.Rows[nRows]["RATE"]);
                                        }
                                        catch (Exception ex1)
                                        {
                                            throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11031). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["RATE"] != null) ? dTable.Rows[nRows]["RATE"].ToString() : " null") + " " + ex1.Message);
                                        }
                                        // A zero or non-numeric staged RATE keeps the RATE of the
                                        // loaded row, or the default of a new one.
                                        if (dTable.Rows[nRows]["RATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float) && Convert.ToDouble(dTable.Rows[nRows]["RATE"]) != 0)
                                        {
                                            try
                                            {
                                                objPhtrx.RATE = Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString().Trim());
                                            }
                                            catch (Exception ex1)
                                            {
                                                throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11042). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["RATE"] != null) ? dTable.Rows[nRows]["RATE"].ToString() : " null") + " " + ex1.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.RATE = objPhtrx.RATE;
                                        // A non-numeric FREQUENCY gives 0. Blank cells were
                                        // already set to 0 at the top of the loop.
                                        if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                // Example: a loaded frequency of 2 and a staged 3
                                                // give 5 for an "A$-" document and 3 for an "O$-"
                                                // one. Rows without these prefixes take the staged
                                                // value as it is.
                                                if (strDocName.Trim() != string.Empty && (strDocName.StartsWith("A$-") || strDocName.StartsWith("O$-")))
                                                {
                                                    if (strDocName.StartsWith("A$-")) // SUM UP EXISTING FREQUENCY IN P_HTRX WITH FREQUENCY IN TABLE_REF
                                                    {
                                                        objPhtrx.FREQUENCY = objPhtrx.FREQUENCY + _oldFreq;
                                                    }
                                                    if (strDocName.StartsWith("O$-"))
                                                    {
                                                        objPhtrx.FREQUENCY = _oldFreq;
                                                    }
                                                }
                                                else
                                                {
                                                    objPhtrx.FREQUENCY = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim());
                                                }
                                            }
                                            catch (Exception ex2)
                                            {
                                                throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11055). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.FREQUENCY = 0;

                                        // Amount rule for these types: FREQUENCY × RATE when both
                                        // are non-zero, else the staged VALUE_EE, else 0. Example:
                                        // FREQUENCY 4 and RATE 12.5 give 50, and FREQUENCY 0 with
                                        // VALUE_EE 80 gives 80.
                                        if (objPhtrx.FREQUENCY != 0 && objPhtrx.RATE != 0)
                                            objPhtrx.AMT_EE = objPhtrx.FREQUENCY * objPhtrx.RATE;
                                        else if (dTable.Rows[nRows]["VALUE_EE"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                            }
                                            catch (Exception ex3)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11070). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_EE"] != null) ? dTable.Rows[nRows]["VALUE_EE"].ToString() : " null") + " " + ex3.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.AMT_EE = 0;
                                        // AMT_ER comes only from VALUE_ER and is 0 when that value
                                        // is not numeric.
                                        if (dTable.Rows[nRows]["VALUE_ER"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_ER = Convert.ToDouble(dTable.Rows[nRows]["VALUE_ER"].ToString());
                                            }
                                            catch (Exception ex4)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11083). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_ER"] != null) ? dTable.Rows[nRows]["VALUE_ER"].ToString() : " null") + " " + ex4.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.AMT_ER = 0;
                                        objLib = new Library();
                                        // Indonesian amounts are rounded to whole units with
                                        // halves away from zero, so 1234.5 becomes 1235. Elsewhere
                                        // FltRound rounds to 8 places and then to 2.
                                        if (COUNTRY == "INDONESIA")
                                        {
                                            objPhtrx.AMT_EE = Math.Round(objPhtrx.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                        }
                                        else
                                        {
                                            objPhtrx.AMT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.AMT_EE, 8), 2);
                                        }
                                        // Casual allowance rows get the fixed description
                                        // CASUAL_TRANSFER_ALW.
                                        if (_TEMPTYPE == "CASUAL_ALLOW")
                                        {
                                            objPhtrx.DESCR = "CASUAL_TRANSFER_ALW";
                                        }

                                        objPhtrx.FACTOR = objPhtrx.FACTOR;
                                        objPhtrx.OT_TYPE = objPhtrx.OT_TYPE;
                                        objPhtrx.DESCR = objPhtrx.DESCR;
                                        objPhtrx.DAY = objPhtrx.DAY;
                                        objPhtrx.HOUR = objPhtrx.HOUR;
                                        objPhtrx.HOURLYRATE = objPhtrx.HOURLYRATE;
                                        objPhtrx.DAILYRATE = objPhtrx.DAILYRATE;
                                        objPhtrx.DAILYAMT = objPhtrx.DAILYAMT;
                                        objPhtrx.HOURLYAMT = objPhtrx.HOURLYAMT;
                                        objPhtrx.CV_AMT_EE = objPhtrx.CV_AMT_EE;
                                        objPhtrx.CV_AMT_ER = objPhtrx.CV_AMT_ER;
                                        objPhtrx.BATCH_GROUP = BATCH_GROUP;
                                        // Every row saved by a transfer is a final row, TRIAL_RUN
                                        // "F", tagged with the current BATCH_GROUP.
                                        objPhtrx.TRIAL_RUN = "F";
                                        objPhtrx.Save();
                                        // The counter goes up only after Save returns, so a row
                                        // that throws earlier is not counted.
                                        iProcessed = iProcessed + 1;
                                        // Choice of staging delete: by ID in breakdown import, for
                                        // UNAUTHLATE/R, or when TransferByPeriodAndCycle is "1";
                                        // otherwise by table, FIELD and employee. A non-empty
                                        // UserID narrows that delete to the user, except at one
                                        // site, which always deletes by table, FIELD and employee.
                                        if (_TEMPTRANSFER || sPaycode.Trim().ToUpper() == "UNAUTHLATE/R" || TransferByPeriodAndCycle == "1")
                                            objTempTable.DeletePerID(dTable.Rows[nRows]["ID"]);
                                        else
                                            if (CUSTOMIZE_COMPANY == "LORREVEX")
                                                objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                            else
                                                if (UserID != null && UserID.ToString() != string.Empty)
                                                    objTempTable.DeletePerTabFieldEmpNoAndUserID(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo, UserID);
                                                else
                                                    objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                    }

                                    else if (_TRANSTYPE == "ALLOW")
                                    {
                                        // nID becomes the NO of the allowance row. It stays 0, the
                                        // registered-allowance number, unless a recurring number,
                                        // the deduct-code marker or a new negative number is
                                        // chosen below.
                                        int nID = 0; //Registered Allowance
                                        // _PM keeps this row's AMT_EE after all the amount rules.
                                        // A zero _PM lets the cleanup after Save delete the
                                        // matching _P_DTRXAW row.
                                        double _PM = 0.0;
                                        bool isRecuringNoExist = false;
                                        // Outside breakdown import, existing allowance rows for
                                        // the code are examined first. One site's UNAUTHLATE/R
                                        // rows are left alone here.
                                        if (!_TEMPTRANSFER)
                                        {
                                            //TO get RECURING NO
                                            if (CUSTOMIZE_COMPANY == "CHEERS" && sPaycode.Trim() == "UNAUTHLATE/R")
                                            {

                                            }
                                            else
                                            {
                                                if (objPdtrxaw.RowCount > 0)
                                                    objPdtrxaw.ClearDataSet();
                                                // With auto split, the NO of the first existing
                                                // allowance row, in NO order, is kept as RecuringNo
                                                // and reused for this row.
                                                if (_AUTOSPLIT)
                                                {
                                                    if (objPdtrxaw.LoadByKeyAndOrderByNo(PERIOD, CYCLE, sEmpNo, sPaycode, 'F'))
                                                    {
                                                        RecuringNo = objPdtrxaw.NO;
                                                        isRecuringNoExist = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // Without auto split, existing allowance rows for
                                                    // the code with a negative NO are deleted, except
                                                    // those with NO -993 and NO -772022; rows numbered
                                                    // zero or above stay. Example: rows numbered 4, -994
                                                    // and -993 leave 4 and -993.
                                                    if (objPdtrxaw.LoadByKey(PERIOD, CYCLE, sEmpNo, sPaycode, 'F'))
                                                    {
                                                        objPdtrxaw.Rewind();
                                                        for (int intRow = 0; intRow < objPdtrxaw.RowCount; intRow++)
                                                        {
                                                            if (objPdtrxaw.NO < 0)
                                                            {
                                                                if (objPdtrxaw.NO != -993)
                                                                {
                                                                    if (objPdtrxaw.NO != -772022)
                                                                    {
                                                                        objPdtrxaw.ID = objPdtrxaw.ID;
                                                                        objPdtrxaw.DeleteCurrentRow();
                                                                        objPdtrxaw.Save();
                                                                    }

                                                                }
                                                            }
                                                            objPdtrxaw.MoveNext();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (objPdtrxaw.RowCount > 0)
                                            objPdtrxaw.ClearDataSet();
                                        // nID is chosen as follows: a reused recurring number
                                        // first; else -772022 when the code is the profile's
                                        // deduct code; else, for codes with no such setup, one
                                        // below the lowest existing NO, but never above -994.
                                        // Example: a lowest NO of -1000 gives -1001, and a lowest
                                        // NO of -5 gives -994. If the setup exists but names
                                        // another code, or LoadMinNo finds nothing, nID stays 0.
                                        if (isRecuringNoExist)
                                        {
                                            nID = RecuringNo;
                                        }
                                        else
                                        {
                                            if (objPPARA_OD.LoadByKey2(sPaycode, PROFILECODE))
                                            {
                                                if (objPPARA_OD.DeductCode.Trim().ToUpper() == sPaycode.Trim().ToUpper())
                                                {
                                                    nID = -772022;
                                                }
                                            }
                                            else
                                            {
                                                if (objPdtrxaw.LoadMinNo(PERIOD, CYCLE, sEmpNo, 'F'))
                                                {
                                                    if (objPdtrxaw.NO >= -993)
                                                        nID = -994;
                                                    else
                                                        nID = objPdtrxaw.NO - 1;
                                                }
                                            }
                                        }
                                        // At this site, rows mapped into bppList always use NO
                                        // -722, which overrides the choice above.
                                        if (CUSTOMIZE_COMPANY == "NIPPON" && ppParam.EmpCode != null)
                                            nID = -722;

                                        // For UNAUTHLATE/R at this site, the "STD" group's
                                        // calendar for the period sets NPL_RATE_TYPE. When both OT
                                        // dates are set (year after 1900), a transaction date from
                                        // START_DATE to OT_END_DATE gives "C" and any other date
                                        // gives "L"; unset dates or no calendar give an empty
                                        // type. Example: START_DATE 1 Mar, OT_END_DATE 20 Mar and
                                        // a date of 25 Mar give "L".
                                        if (CUSTOMIZE_COMPANY == "CHEERS" && sPaycode.Trim() == "UNAUTHLATE/R")
                                        {
                                            if (objPgrpTrx != null && objPgrpTrx.RowCount > 0)
                                                objPgrpTrx.ClearDataSet();
                                            if (objPgrpTrx.LoadByKey("STD", PERIOD))
                                            {
                                                if (objPgrpTrx.OT_START_DATE.Year > 1900 && objPgrpTrx.OT_END_DATE.Year > 1900)
                                                {
                                                    if (dTransDateForOTCheering >= objPgrpTrx.START_DATE && dTransDateForOTCheering <= objPgrpTrx.OT_END_DATE)
                                                    {
                                                        if (!boolOtherHol)
                                                            iCheeringUnauthCount++;
                                                        NPL_RATE_TYPE = "C";
                                                    }
                                                    else
                                                    {
                                                        if(!boolUnauthLateR)
                                                            iCheeringUnauthCount++;
                                        
                                                        NPL_RATE_TYPE = "L";
                                                    }
                                                }
                                                else
                                                {
                                                    NPL_RATE_TYPE = string.Empty;
                                                }
                                            }
                                            else
                                            {
                                                NPL_RATE_TYPE = string.Empty;
                                            }
                                            // The row is matched on its OT type, so "C" and "L"
                                            // entries for the same code are kept as separate rows;
                                            // a new row takes nID as its NO.
                                            if (!objPhtrx.LoadByKeyOT_Type(PERIOD, CYCLE, sEmpNo, sPaycode, NPL_RATE_TYPE, 'F'))
                                            {
                                                objPhtrx.AddNew();
                                                objPhtrx.NO = nID;
                                            }
                                            else
                                            {
                                                objPhtrx.ID = objPhtrx.ID;
                                                objPhtrx.NO = objPhtrx.NO;
                                            }
                                            objPhtrx.OT_TYPE = NPL_RATE_TYPE;
                                        }
                                        else
                                        {
                                            // Other allowances are matched on period, cycle,
                                            // employee, code, type and nID, so each NO is a row of
                                            // its own.
                                            if (!objPhtrx.LoadByKey(PERIOD, CYCLE, sEmpNo, sPaycode, _TRANSTYPE, 'F', nID))
                                            {
                                                objPhtrx.AddNew();
                                                objPhtrx.NO = nID;
                                            }
                                            else
                                            {
                                                objPhtrx.ID = objPhtrx.ID;
                                                objPhtrx.NO = objPhtrx.NO;
                                                EMPLOYER_CPF_REF = objPhtrx.CPFREFERENCE;        
                                            }
                                        }

                                        objPhtrx.PERIOD = PERIOD;
                                        objPhtrx.CYCLE = CYCLE;
                                        objPhtrx.EMPCODE = sEmpNo;
                                        objPhtrx.PAYCODE = sPaycode;
                                        // Allowance rows save the staged currency as SCURR_CODE.
                                        objPhtrx.SCURR_CODE = sCurrCodeEmp;
                                        objPhtrx.DEPARTMENT = DEPARTMENT;
                                        objPhtrx.COSTCENTER = COSTCENTER;
                                        objPhtrx.CATEGORY = CATEGORY;
                                        objPhtrx.COMPANY = COMPANY;
                                        objPhtrx.TRANSTYPE = _TRANSTYPE;
                                        objPhtrx.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                        objPhtrx.CPFTYPE = objPhtrx.CPFTYPE;
                                        objPhtrx.FCURR_CODE = sCurrCode;
                                        // Unlike the overtime branch, any numeric staged RATE,
                                        // zero included, replaces the loaded one.
                                        if (dTable.Rows[nRows]["RATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.RATE = Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString().Trim());
                                            }
                                            catch (Exception ex1)
                                            {
                                                throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11198). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["RATE"] != null) ? dTable.Rows[nRows]["RATE"].ToString() : " null") + " " + ex1.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.RATE = objPhtrx.RATE;

                                        if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                // At that site, UNAUTHLATE/R frequencies add up,
                                                // because the row saved for a given OT type is found
                                                // again by the next staged row of the same type.
                                                // Other codes take the staged value. Example: two
                                                // staged rows of 1 and 2 days, both "L", end with 3.
                                                if (CUSTOMIZE_COMPANY == "CHEERS" && sPaycode.Trim() == "UNAUTHLATE/R")
                                                    objPhtrx.FREQUENCY = objPhtrx.FREQUENCY + Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim());
                                                else
                                                objPhtrx.FREQUENCY = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim());
                                            }
                                            catch (Exception ex2)
                                            {
                                                throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11213). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.FREQUENCY = objPhtrx.FREQUENCY;

                                        // BASIC skips these rules and goes to the plain VALUE_EE
                                        // branch further down, which also sets AMT_ER to 0.
                                        if (sPaycode.Trim().ToUpper() != "BASIC")
                                        {
                                            if (dTable.Rows[nRows]["VALUE_ER"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                            {
                                                try
                                                {
                                                    objPhtrx.AMT_ER = Convert.ToDouble(dTable.Rows[nRows]["VALUE_ER"].ToString());
                                                }
                                                catch (Exception ex3)
                                                {
                                                    throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11229). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_ER"] != null) ? dTable.Rows[nRows]["VALUE_ER"].ToString() : " null") + " " + ex3.Message);
                                                }
                                            }
                                            else
                                                objPhtrx.AMT_ER = 0;
                                            // Under the deduct-code marker -772022, the staged
                                            // amount is added to the loaded AMT_EE; otherwise it
                                            // replaces it. Example: a loaded 100 and a staged 50
                                            // give 150 under -772022, and 50 otherwise.
                                            if (dTable.Rows[nRows]["VALUE_EE"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                            {
                                                try
                                                {
                                                    if (nID == -772022)
                                                        objPhtrx.AMT_EE = objPhtrx.AMT_EE + Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                                    else
                                                        objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                                }
                                                catch (Exception ex4)
                                                {
                                                    throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11247). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_EE"] != null) ? dTable.Rows[nRows]["VALUE_EE"].ToString() : " null") + " " + ex4.Message);
                                                }
                                            }
                                            else
                                                objPhtrx.AMT_EE = 0;

                                            // A frequency that cannot be converted counts as 0
                                            // instead of failing, so the rate-type rules below are
                                            // skipped for it.
                                            double frequency;
                                            try
                                            {
                                                frequency = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString());
                                            }
                                            catch (Exception)
                                            {
                                                frequency = 0;
                                            }

                                            // The rate-type rules apply only to rows with a
                                            // non-zero frequency. They may replace the RATE, NO
                                            // and AMT_EE set above.
                                            if (dTable.Rows[nRows]["FREQUENCY"] != null && !string.IsNullOrEmpty(dTable.Rows[nRows]["FREQUENCY"].ToString())
                                                && frequency != 0)
                                            {
                                                string rateType = string.Empty;
                                                string allwType = string.Empty;
                                                // RATETYPE picks the rule. "FR" uses the career
                                                // basic and the recurring allowance, "DR" a daily or
                                                // hourly rate, and "AT" the allowance table rate; an
                                                // empty type goes to the import-frequency mapping or
                                                // the paytrans_usefreq rule.
                                                if (dTable.Rows[nRows]["RATETYPE"] != null && !string.IsNullOrEmpty(dTable.Rows[nRows]["RATETYPE"].ToString()))
                                                    rateType = dTable.Rows[nRows]["RATETYPE"].ToString().Trim();

                                                allwType = rateType;
                                                if (rateType == "FR")
                                                {
                                                    // For "FR", RATE is first set to the "NEW" basic
                                                    // salary from the employee's career, worked out with
                                                    // Com's period figures and the employee's DOB;
                                                    // BASICSALARY is released right after.
                                                    Basic = new BASICSALARY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                                                    Basic.HRSWORKPERYEAR = Com.HRSWORKPERYEAR;
                                                    Basic.NYEAR = Com.NYEAR;
                                                    Basic.WKDAYVALUE = Com.WKDAYVALUE;
                                                    Basic.NWKMONTH = Com.NWKMONTH;
                                                    Basic.PERIODSTARTDATE = Com.PERIODSTARTDATE;
                                                    Basic.PERIODMIDDATE = Com.PERIODMIDDATE;
                                                    Basic.PERIODENDDATE = Com.PERIODENDDATE;
                                                    Basic.DOB = objEmp.DOB;

                                                    // DAILY_HOUR for this profile and pay type is kept
                                                    // in dhourspayrate.
                                                    objppara_dr.LoadByKey(PROFILECODE, objEmp.PAY_TYPE);
                                                    dhourspayrate = objppara_dr.DAILY_HOUR; // store daily hour dari ppara_day for condition calculation payrate
                                                    ORIGINALBASESALARY = Basic.GetBasicSalaryFromCareer("NEW");
                                                    Basic = null;
                                                    objPhtrx.RATE = ORIGINALBASESALARY;

                                                }
                                                // At this site, "AT" rows try the import-frequency
                                                // mapping first, because allwType is cleared while
                                                // rateType stays "AT". Without a mapping they still
                                                // reach the "AT" rule below.
                                                if (rateType == "AT" && CUSTOMIZE_COMPANY == "CHEERS")
                                                {
                                                    allwType = string.Empty;
                                                }
                                                if (objImportTrx.RowCount > 0)
                                                    objImportTrx.ClearDataSet();
                                                // When the code is mapped as a FREQUENCY import for
                                                // ALLOWANCE, the amount is the frequency times the
                                                // employee's recurring ("R") allowance looked up for
                                                // the last day of the period month, with PERIOD read
                                                // as yyyyMM. Example: PERIOD 202402 gives 29 Feb
                                                // 2024, and an allowance of 50 with frequency 3
                                                // gives 150. When no allowance is found, AMT_EE
                                                // becomes 0 and RATE is left as it was.
                                                if (string.IsNullOrEmpty(allwType) && objImportTrx.LoadByKey("FREQUENCY", sPaycode, "ALLOWANCE"))
                                                {
                                                    int intPeriodMonth;
                                                    int intPeriodYear;
                                                    int intDaysInMonth;
                                                    DateTime dtLastMonth;
                                                    try //Global Try for Calculation
                                                    {
                                                        // A PERIOD shorter than six characters or not
                                                        // numeric throws with a message naming PERIOD, and
                                                        // the row fails.
                                                        intPeriodMonth = Convert.ToInt32(PERIOD.Substring(4, 2));
                                                        intPeriodYear = Convert.ToInt32(PERIOD.Substring(0, 4));
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:11282). Code: " + sPaycode + " Value: " + ((PERIOD != null) ? PERIOD : " null") + " " + ex.Message);
                                                    }
                                                    intDaysInMonth = DateTime.DaysInMonth(intPeriodYear, intPeriodMonth);
                                                    dtLastMonth = objLib.ResetDateTime(intPeriodMonth.ToString(), intDaysInMonth.ToString(), intPeriodYear.ToString());
                                                    if (objEmpAl != null && objEmpAl.RowCount > 0)
                                                        objEmpAl.ClearDataSet();
                                                    if (objEmpAl.LoadByKey(EMPCODE, sPaycode, dtLastMonth, "R"))
                                                    {
                                                        objPhtrx.RATE = objEmpAl.AMT;
                                                        // At this site the row takes the allowance's
                                                        // ALLOWANCEID as its NO, and outside breakdown
                                                        // import, existing allowance rows under that NO with
                                                        // a positive NO are deleted before the amount is
                                                        // set.
                                                        if (CUSTOMIZE_COMPANY == "CHEERS")
                                                        {
                                                            objPhtrx.NO = objEmpAl.ALLOWANCEID;
                                                            if (!_TEMPTRANSFER)
                                                            {
                                                                if (objPdtrxaw.RowCount > 0)
                                                                    objPdtrxaw.ClearDataSet();
                                                                if (objPdtrxaw.LoadByKey(PERIOD, CYCLE, sEmpNo, sPaycode, objPhtrx.NO, 'F'))
                                                                {
                                                                    objPdtrxaw.Rewind();
                                                                    for (int intRow = 0; intRow < objPdtrxaw.RowCount; intRow++)
                                                                    {
                                                                        if (objPdtrxaw.NO > 0)
                                                                        {
                                                                            objPdtrxaw.ID = objPdtrxaw.ID;
                                                                            objPdtrxaw.DeleteCurrentRow();
                                                                            objPdtrxaw.Save();
                                                                        }
                                                                        objPdtrxaw.MoveNext();
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        try //Global Try for Calculation
                                                        {
                                                            objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim()) * objEmpAl.AMT;
                                                        }
                                                        catch (Exception ex2)
                                                        {
                                                            throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11298). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                                        }
                                                    }
                                                    else
                                                        objPhtrx.AMT_EE = 0;
                                                } 
                                                else if (rateType == "FR")
                                                {
                                                    // The same lookup is done for "FR" rows, narrowed by
                                                    // CYCLE, and at every site the row takes ALLOWANCEID
                                                    // as its NO. Without a recurring allowance the
                                                    // amount falls back to FREQUENCY × the career-basic
                                                    // RATE set above; for example, a basic of 20 and
                                                    // frequency 8 give 160.
                                                    if (objImportTrx.RowCount > 0)
                                                        objImportTrx.ClearDataSet();
                                                    int intPeriodMonth;
                                                    int intPeriodYear;
                                                    int intDaysInMonth;
                                                    DateTime dtLastMonth;
                                                    try //Global Try for Calculation
                                                    {
                                                        intPeriodMonth = Convert.ToInt32(PERIOD.Substring(4, 2));
                                                        intPeriodYear = Convert.ToInt32(PERIOD.Substring(0, 4));
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:11282). Code: " + sPaycode + " Value: " + ((PERIOD != null) ? PERIOD : " null") + " " + ex.Message);
                                                    }
                                                    intDaysInMonth = DateTime.DaysInMonth(intPeriodYear, intPeriodMonth);
                                                    dtLastMonth = objLib.ResetDateTime(intPeriodMonth.ToString(), intDaysInMonth.ToString(), intPeriodYear.ToString());
                                                    if (objEmpAl != null && objEmpAl.RowCount > 0)
                                                        objEmpAl.ClearDataSet();
                                                    if (objEmpAl.LoadByKey(EMPCODE, sPaycode, dtLastMonth, "R",CYCLE))
                                                    {
                                                        objPhtrx.RATE = objEmpAl.AMT;
                                                        objPhtrx.NO = objEmpAl.ALLOWANCEID;
                                                        if (!_TEMPTRANSFER)
                                                        {
                                                            if (objPdtrxaw.RowCount > 0)
                                                                objPdtrxaw.ClearDataSet();
                                                            if (objPdtrxaw.LoadByKey(PERIOD, CYCLE, sEmpNo, sPaycode, objPhtrx.NO, 'F'))
                                                            {
                                                                objPdtrxaw.Rewind();
                                                                for (int intRow = 0; intRow < objPdtrxaw.RowCount; intRow++)
                                                                {
                                                                    if (objPdtrxaw.NO > 0)
                                                                    {
                                                                        objPdtrxaw.ID = objPdtrxaw.ID;
                                                                        objPdtrxaw.DeleteCurrentRow();
                                                                        objPdtrxaw.Save();
                                                                    }
                                                                    objPdtrxaw.MoveNext();
                                                                }
                                                            }
                                                        }
                                                        try //Global Try for Calculation
                                                        {
                                                            objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim()) * objEmpAl.AMT;

                                                        }
                                                        catch (Exception ex2)
                                                        {
                                                            throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11298). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                                        }
                                                    }
                                                    else if (rateType == "FR")
                                                    {
                                                        objPhtrx.AMT_EE = objPhtrx.FREQUENCY * objPhtrx.RATE;
                                                    }
                                                    else
                                                        objPhtrx.AMT_EE = 0;
                                                }
                                                else if (PayTransUseFrequecny != null && PayTransUseFrequecny.Length > 0
                                                    && PayTransUseFrequecny.Contains(sPaycode) && _FREQUENCY == 1)
                                                {
                                                    // When the code is listed in paytrans_usefreq and
                                                    // the staged frequency is exactly 1, the amount is
                                                    // the employee's NUMERIC1 from EMPMISC, with
                                                    // FREQUENCY 0. If that value is missing or not a
                                                    // number, the amount is 0. Either way, the code is
                                                    // added once to SkipRecurringPorcess.
                                                    objPhtrx.AMT_EE = 0;
                                                    if (objGetEmpMiscucstoidposition.LoadByKey(EMPCODE))
                                                    {
                                                        if (!string.IsNullOrEmpty(objGetEmpMiscucstoidposition.NUMERIC1.ToString().Trim())
                                                            && objLib.isNumeric(objGetEmpMiscucstoidposition.NUMERIC1.ToString().Trim(), NumberStyles.AllowDecimalPoint))
                                                        {
                                                            objPhtrx.AMT_EE = Convert.ToDouble(objGetEmpMiscucstoidposition.NUMERIC1);
                                                            objPhtrx.FREQUENCY = 0;
                                                        }
                                                    }
                                                    if(!SkipRecurringPorcess.Contains(sPaycode.Trim().ToUpper()))
                                                        SkipRecurringPorcess.Add(sPaycode.Trim().ToUpper());
                                                }

                                                else if (!string.IsNullOrEmpty(rateType) && rateType.Trim().ToUpper() == "DR")
                                                {
                                                    // For "DR", the allowance's FACTOR_UNIT for the
                                                    // period year chooses an hourly rate ("H" or "O") or
                                                    // a daily rate from EmployeeDAL. The rate is stored
                                                    // in DAILYRATE and RATE, and the amount is frequency
                                                    // × rate; for example, 2.5 days at 80 give 200. A
                                                    // rate of 0 or less gives an amount of 0.
                                                    string U_OT = string.Empty;
                                                    //Get Unit_OT
                                                    if (objAl != null && objAl.RowCount > 0)
                                                        objAl.ClearDataSet();
                                                    if (objAl.LoadByKey(sPaycode, PERIOD.Substring(0, 4)))
                                                    {
                                                        U_OT = objAl.FACTOR_UNIT;
                                                    }

                                                    EmployeeDAL objHRM = new EmployeeDAL();
                                                    Employee objEmployee = new Employee();
                                                    objEmployee.PayGroup.DailyRateFormula = objEmp.DAYRATE_FMLR_CODE.Trim();
                                                    objEmployee.PayGroup.NplFormula = objEmp.NPLRATE_FMLR_CODE.Trim();
                                                    objEmployee.PayType.Code = objEmp.PAY_TYPE.Trim();
                                                    // Blank work-hours and work-days figures on the
                                                    // employee are passed as 0 to the rate calculation.
                                                    objEmployee.PayGroup.HourWorkPerYear = objEmp.HRS_WORK_PERYEAR.ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(objEmp.HRS_WORK_PERYEAR);
                                                    objEmployee.PayGroup.DayWorkPerWeek = objEmp.DAY_WORK_PERWEEK.ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(objEmp.DAY_WORK_PERWEEK);
                                                    objEmployee.FundInitial = objEmp.FUND_INITIAL.Trim();
                                                    objEmployee.IsCP22A_old = objEmp.IS_CP22A_OLD.Trim();
                                                    objEmployee.WorkType = objEmp.WP_TYPE.Trim();
                                                    objEmployee.PayGroup.Code = objEmp.PAY_GROUP.Trim();
                                                    objEmployee.Period.Value = PERIOD;
                                                    objEmployee.Period.Year = PERIOD.Substring(0, 4);
                                                    objEmployee.No = EMPCODE;
                                                    if (U_OT == "H" || U_OT == "O")
                                                        objPhtrx.DAILYRATE = objHRM.GetHoulyRate(objEmployee, COUNTRY, PROFILECODE, CONNECTIONS, TRANSACTIONS);
                                                    else
                                                        objPhtrx.DAILYRATE = objHRM.GetDailyRate(objEmployee, COUNTRY, PROFILECODE, CONNECTIONS, TRANSACTIONS);

                                                    if (objPhtrx.DAILYRATE > 0)
                                                    {
                                                        try //Global Try for Calculation
                                                        {
                                                            objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim()) * objPhtrx.DAILYRATE;
                                                            objPhtrx.RATE = objPhtrx.DAILYRATE;
                                                        }
                                                        catch (Exception ex2)
                                                        {
                                                            throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11316). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                                        }
                                                    }
                                                    else
                                                        objPhtrx.AMT_EE = 0;
                                                }
                                                else if (!string.IsNullOrEmpty(rateType) && rateType.Trim().ToUpper() == "AT")
                                                {
                                                    // valuee and freq read the staged cells directly,
                                                    // and blank cells count as 0.
                                                    double valuee = (dTable.Rows[nRows]["VALUE_EE"] != null && dTable.Rows[nRows]["VALUE_EE"].ToString() != "") ? Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"]) : 0;
                                                    double freq = (dTable.Rows[nRows]["FREQUENCY"] != null && dTable.Rows[nRows]["FREQUENCY"].ToString() != "") ? Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"]) : 0;

                                                    // LORREVEX PK_ and _SUB_NFT codes keep the staged amount
                                                    // and frequency as given, with RATE set to 0 so that
                                                    // later steps do not rebuild the amount.
                                                    if (CUSTOMIZE_COMPANY == "LORREVEX" && valuee != 0 && freq != 0 && sPaycode.Length > 2 && (sPaycode.Substring(0, 3).ToUpper() == "PK_" || sPaycode.ToUpper().Contains("_SUB_NFT")))
                                                    {
                                                        objPhtrx.AMT_EE = valuee;
                                                        objPhtrx.RATE = 0;
                                                        objPhtrx.FREQUENCY = freq;
                                                    }
                                                    else if ((sPaycode == "OTALLW" || sPaycode == "OTALLW_L") && CUSTOMID6 == "OTALLW" && _PM == 0)
                                                    {
                                                        // OT allowance codes under CUSTOMID6 "OTALLW" are
                                                        // saved with AMT_EE 1 instead of a table-based
                                                        // amount.
                                                        objPhtrx.AMT_EE = 1;
                                                    }
                                                    else
                                                    {
                                                        //Get Amount Based on Flag-FREQUENCY
                                                        if (objAl.RowCount > 0)
                                                            objAl.ClearDataSet();
                                                        // Otherwise the amount is the staged frequency times
                                                        // the allowance table RATE for the period year; for
                                                        // example, 4 at 15 give 60. Without a table row the
                                                        // amount is 0.
                                                        if (objAl.LoadByKey(sPaycode, PERIOD.Substring(0, 4)))
                                                        {
                                                            objPhtrx.RATE = objAl.RATE;
                                                            try //Global Try for Calculation
                                                            {
                                                                objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim()) * objAl.RATE;
                                                            }
                                                            catch (Exception ex2)
                                                            {
                                                                throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11336). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                                            }
                                                        }
                                                        else
                                                            objPhtrx.AMT_EE = 0;
                                                    }
                                                }

                                            }

                                        }
                                        else if (objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float)) //Native Recurring And Non Recurring Payrollitems
                                        {
                                            try
                                            {
                                                // Only BASIC reaches this else branch; it takes the
                                                // staged VALUE_EE with no employer part, and a
                                                // non-numeric value gives zeros.
                                                objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                            }
                                            catch (Exception ex3)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11355). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_EE"] != null) ? dTable.Rows[nRows]["VALUE_EE"].ToString() : " null") + " " + ex3.Message);
                                            }
                                            objPhtrx.AMT_ER = 0;
                                        }
                                        else
                                        {
                                            objPhtrx.AMT_EE = 0;
                                            objPhtrx.AMT_ER = 0;
                                        }

                                        // capped discount reimbursement for Employee.
                                        if (CUSTOMIZE_COMPANY == "CHEERS" && IsStaffDiscount)
                                        {

                                            // Staff discount at this site: the reimbursed amount
                                            // is DIS_REIMBUST percent of the smaller of the staged
                                            // amount and the remaining cap. The record is written
                                            // through PHtrxDAL on the same connection and
                                            // transaction.
                                            Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL objphtrxDAL = new Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL();
                                            Lorrerex.DbUtil.DbConnect dbConnect = new Lorrerex.DbUtil.DbConnect();

                                            dbConnect.dbConn = CONNECTIONS;
                                            dbConnect.dbTrans = TRANSACTIONS;

                                            decimal deAmt_EE = Convert.ToDecimal(objPhtrx.AMT_EE);
                                            decimal deTotal_Amt_Used = 0;
                                            // The cap starts as DIS_CAPP. Only in February (period
                                            // month "02") is the amount already used, from
                                            // dtStaffDis, taken off, with a floor of 0. Example: a
                                            // cap of 500, 200 used and a staged 350 give min(350,
                                            // 300) = 300, and at 50 percent AMT_EE is 150.
                                            decimal deAmt_New = DIS_CAPP;

                                            // Check if payroll monthly februari
                                            if (PERIOD.Substring(4, 2) == "02")
                                            {
                                                if (dtStaffDis != null && dtStaffDis.Rows.Count > 0)
                                                {
                                                    //Get Total Amount Used for discount card feb
                                                    DataRow[] drs = dtStaffDis.Select("EMP_NO = '" + sEmpNo.Replace("'", "''") + "'");

                                                    // The employee number is placed in the DataTable
                                                    // filter with single quotes doubled, so a number
                                                    // that contains an apostrophe still gives a valid
                                                    // expression. Only the first matching row is used.
                                                    if (drs != null && drs.Length > 0)
                                                    {
                                                        deTotal_Amt_Used = Convert.ToDecimal(drs[0]["PURCHASE_AMT"]);
                                                    }
                                                }

                                                // Minus from yearly benefits only for February
                                                deAmt_New = DIS_CAPP - deTotal_Amt_Used;

                                                if (deAmt_New < 0)
                                                    deAmt_New = 0;
                                            }

                                            // A cap that is used up reimburses nothing.
                                            if (deAmt_New > 0)
                                            {
                                                if (deAmt_EE >= deAmt_New)
                                                    objPhtrx.AMT_EE = Convert.ToDouble(deAmt_New) * (Convert.ToDouble(DIS_REIMBUST) / 100);
                                                else
                                                    objPhtrx.AMT_EE = Convert.ToDouble(deAmt_EE) * (Convert.ToDouble(DIS_REIMBUST) / 100);

                                            }
                                            else
                                            {
                                                objPhtrx.AMT_EE = 0;
                                            }

                                            // A set termination date that is not the last day of
                                            // its month clears the reimbursement. Example: a
                                            // termination on 15 Mar gives 0, while one on 31 Mar
                                            // keeps the amount.
                                            if (TERMINATION_DATE.Year > 1900)
                                            {
                                                int intYear = TERMINATION_DATE.Year; 
                                                int intMonth = TERMINATION_DATE.Month;
                                                DateTime FirstDate = new DateTime(intYear, intMonth, 1);
                                                DateTime LastDate = FirstDate.AddMonths(1).AddDays(-1);
                                                int TAT = LastDate.Day;

                                                if (TERMINATION_DATE.Day != TAT) // not last transaction of the month.
                                                    objPhtrx.AMT_EE = 0;
                                            }

                                            // Records the staged amount and the final
                                            // reimbursement for the period.
                                            objphtrxDAL.InsertStartDiscount(sEmpNo, deAmt_EE, Convert.ToDecimal(objPhtrx.AMT_EE), PERIOD, dbConnect);
                                        }

                                        // Multiply by -1 depends on paytype
                                        if (_TORMENEX_ENABLED)
                                        {
                                            // In TORMENEX mode the sign comes from the pay code setup,
                                            // and any sign on the staged value is dropped.
                                            objPhtrx.AMT_EE = Math.Abs(objPhtrx.AMT_EE) * Com.MultipliedPosNeg(sPaycode, PERIOD, CONNECTIONS, TRANSACTIONS);
                                        }
                                        // _4Months_amount is the sum of the pay rows used for the
                                        // PH day rate below.
                                        double _4Months_amount = 0;
                                        #region LORREVEX PH COMPUTATION
                                        if (CUSTOMIZE_COMPANY == "LORREVEX" && sPaycode.Trim().ToUpper() == "PH")
                                        {
                                            // For hourly pay types HR1 to HR5, the career basic is
                                            // used as the hour rate, and the PH rate is bounded
                                            // between 4 and 8 times it. For other pay types,
                                            // ph4hourrate and ph8hourrate keep what an earlier row
                                            // set, or 0.
                                            if ((objEmp.PAY_TYPE.Trim() == "HR1") || (objEmp.PAY_TYPE.Trim() == "HR2")
                                                || (objEmp.PAY_TYPE.Trim() == "HR3") || (objEmp.PAY_TYPE.Trim() == "HR4") || (objEmp.PAY_TYPE.Trim() == "HR5"))  //HOURLY
                                            {
                                                Basic = new BASICSALARY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                                                Basic.HRSWORKPERYEAR = Com.HRSWORKPERYEAR;
                                                Basic.NYEAR = Com.NYEAR;
                                                Basic.WKDAYVALUE = Com.WKDAYVALUE;
                                                Basic.NWKMONTH = Com.NWKMONTH;
                                                Basic.PERIODSTARTDATE = Com.PERIODSTARTDATE;
                                                Basic.PERIODMIDDATE = Com.PERIODMIDDATE;
                                                Basic.PERIODENDDATE = Com.PERIODENDDATE;
                                                Basic.DOB = objEmp.DOB;

                                                objppara_dr.LoadByKey(PROFILECODE, objEmp.PAY_TYPE);
                                                dhourspayrate = objppara_dr.DAILY_HOUR; // store daily hour dari ppara_day for condition calculation payrate
                                                ORIGINALBASESALARY = Basic.GetBasicSalaryFromCareer("NEW");
                                                ph8hourrate = ORIGINALBASESALARY * 8; //retrieve amount for 8hourrate 1day
                                                ph4hourrate = ORIGINALBASESALARY * 4; //retrieve hour pay rate bahan timbang
                                                Basic = null;
                                            }
                                            //Get basic pay 3 Bln Terakhir.
                                            DateTime dtCurrPeriod = DateTime.ParseExact(PERIOD + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                                            // strPeriod3MonthAgo is the period six months before
                                            // PERIOD, written as yyyyMM; for example, PERIOD
                                            // 202403 gives 202309. A PERIOD that is not yyyyMM
                                            // makes ParseExact throw, and the row fails.
                                            string strPeriod3MonthAgo = dtCurrPeriod.AddMonths(-6).Year.ToString() + dtCurrPeriod.AddMonths(-6).Month.ToString().PadLeft(2, '0');

                                            // The code and type lists are passed to LoadByPeriod
                                            // as written, with the quote-comma separators already
                                            // in place.
                                            string payCodeList = "BASIC','20','LEAVEAMT','14','BACK";
                                            string payTypeList = "WAGES','ALLOW";

                                            DataTable dtbasic = new DataTable();
                                            _P_HTRX objGetPhtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                                            double dPhHourRate = 0;
                                            int count = 0;
                                            objGetPhtrx.ClearDataSet();
                                            if (objGetPhtrx.LoadByPeriod(strPeriod3MonthAgo, PERIOD, EMPCODE, payCodeList, payTypeList, TRIAL_RAN))
                                            {
                                                DataTable dt = objGetPhtrx.GetDataSet.Tables[0];
                                                if (dt != null && dt.Rows.Count > 0)
                                                {
                                                    // dt.Rows[0].Table is dt itself, so dtbasic is the
                                                    // whole loaded table.
                                                    dtbasic = dt.Rows[0].Table;
                                                }
                                                if (dtbasic != null && dtbasic.Rows.Count > 0)
                                                {
                                                    for (int intRow = 0; intRow < dtbasic.Rows.Count; intRow++)
                                                    {
                                                        int payPeriod = Convert.ToInt32(dtbasic.Rows[intRow]["PERIOD"]);
                                                        string strCycle = dtbasic.Rows[intRow]["CYCLE"].ToString().Trim();
                                                        double amt = Convert.ToDouble(dtbasic.Rows[intRow]["AMT_EE"]);

                                                        // Rows from the starting period's "M" cycle and from
                                                        // the current period and cycle are left out, and the
                                                        // first 12 remaining rows are summed in load order.
                                                        if (payPeriod == Convert.ToInt32(strPeriod3MonthAgo) && strCycle == "M")
                                                        {
                                                            //skip if bsic terakhir is monthly.
                                                        }
                                                        else
                                                        {
                                                            if (payPeriod == Convert.ToInt32(PERIOD) && CYCLE == strCycle)
                                                            {
                                                                //skip
                                                            }
                                                            else
                                                            {
                                                                count++;
                                                                _4Months_amount = _4Months_amount + amt;

                                                                if (count == 12)
                                                                {
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // copy payrate max 1 hari ke 8 hour
                                            objPhtrx.AMT_EE = 0;
                                            // Day rate = sum / 6 / 11, held between the 4-times
                                            // and 8-times bounds; with no rows, the lower bound is
                                            // used. Example: a sum of 13200 gives 200; with an
                                            // hour rate of 30 the bounds are 120 and 240, so 200
                                            // stands, and 2 PH days give AMT_EE 400. When the
                                            // upper bound is 0, any rate of 0 or more becomes 0.
                                            if (_4Months_amount > 0)
                                            {
                                                if (_4Months_amount > 0)
                                                    dPhHourRate = (_4Months_amount / 6) / 11;  //dailyhour.
                                            }
                                            if (_4Months_amount == 0) // basic through init - take basic dari original 8 jam
                                                dPhHourRate = ph4hourrate;

                                            if (dPhHourRate >= ph8hourrate)
                                                dPhHourRate = ph8hourrate; //8 jam x max daily pay rate
                                            else if (dPhHourRate > 0 && dPhHourRate < ph4hourrate)
                                                dPhHourRate = ph4hourrate; //4 jam x min daily pay rate

                                            // CODE6 gives the number of decimal places for the
                                            // rate, "2" when empty. A non-numeric CODE6 makes
                                            // Convert.ToInt16 throw, and the row fails.
                                            if (CODE6 == string.Empty)
                                                CODE6 = "2";
                                            dPhHourRate = objLib.FltRound(objLib.FltRound(dPhHourRate, 8), Convert.ToInt16(CODE6));

                                            objPhtrx.RATE = dPhHourRate;
                                            objPhtrx.AMT_EE = objLib.FltRound((dPhHourRate * objPhtrx.FREQUENCY), 2);
                                            // copy payrate max 1 hari ke 8 hour ****END****
                                        }
                                        #endregion LORREVEX PH COMPUTATION

                                        #region LORREVEX PH ENCAS COMPUTATION
                                        else if (CUSTOMIZE_COMPANY == "LORREVEX" && sPaycode.Trim().ToUpper() == "PH_ENCAS_NFT")
                                        {
                                            // Eligible employees get RATE 1, AMT_EE 1 and the
                                            // staged frequency, and PhEncash is set so that later
                                            // PH rows are skipped. Excluded employees keep the
                                            // amounts from the generic rules.
                                            if (!occuPhCalc.Contains(empOcc) && !workGroupPhCalc.Contains(empWg) && !emptypePhCalc.Contains(empType))
                                            {
                                                objPhtrx.AMT_EE = 1;
                                                objPhtrx.RATE = 1;
                                                double freq = (dTable.Rows[nRows]["FREQUENCY"] != null && dTable.Rows[nRows]["FREQUENCY"].ToString() != "") ? Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"]) : 0;
                                                objPhtrx.FREQUENCY = freq;
                                                PhEncash = sPaycode;
                                            }
                                        }
                                        #endregion
                                        // _PM is taken here, before currency conversion and
                                        // rounding, and decides the zero-amount cleanup after
                                        // Save.
                                        _PM = objPhtrx.AMT_EE;                                            

                                        // Allowance exchange rate: a numeric staged EXRATE is
                                        // applied first. If the rate is still zero in
                                        // multi-currency mode, the rate from the staged currency
                                        // to the employee's currency is looked up into NEXRATE.
                                        if (objEx != null && objEx.RowCount > 0)
                                            objEx.ClearDataSet();
                                        if (dTable.Rows[nRows]["EXRATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.EXCHANGE_RATE = Convert.ToDouble(dTable.Rows[nRows]["EXRATE"].ToString().Trim());
                                            }
                                            catch (Exception ex5)
                                            {
                                                throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11391). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["EXRATE"] != null) ? dTable.Rows[nRows]["EXRATE"].ToString() : " null") + " " + ex5.Message);
                                            }
                                        }
                                        if (objPhtrx.EXCHANGE_RATE == 0 && IS_MULTI_CURRENCY == "MULTI")
                                        {
                                            if (sCurrCodeEmp.ToString() != string.Empty && objEx.LoadByKey(sCurrCodeEmp, sCurrCode, PERIOD))
                                                NEXRATE = objEx.EX_RATE;
                                            else
                                                objPhtrx.EXCHANGE_RATE = objPhtrx.EXCHANGE_RATE;
                                        }
                                        // When the staged, employee and local currencies are all
                                        // known, the final rate is NEXRATE if IsCurrencyPO is "1";
                                        // otherwise it is 1 for the same currency and NEXRATE for
                                        // a different one. Unless RELOADBASIC is set, NEXRATE is
                                        // first taken from the current rate. A missing code gives
                                        // 1. Example: staged USD, employee SGD, EXRATE 1.35 and
                                        // RELOADBASIC false give 1.35.
                                        if (sCurrCodeEmp.Trim() != string.Empty && sCurrCode.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                        {
                                            if (!RELOADBASIC)
                                            {
                                                NEXRATE = objPhtrx.EXCHANGE_RATE;
                                            }

                                            if (string.IsNullOrEmpty(sCurrCode))
                                                objPhtrx.EXCHANGE_RATE = 1;
                                            if (IsCurrencyPO == "1")
                                                objPhtrx.EXCHANGE_RATE = NEXRATE;
                                            else
                                            {
                                                if (objPhtrx.SCURR_CODE.Trim() == sCurrCode.Trim())
                                                    objPhtrx.EXCHANGE_RATE = 1;
                                                else
                                                    objPhtrx.EXCHANGE_RATE = NEXRATE;
                                            }
                                        }
                                        else
                                        {
                                            objPhtrx.EXCHANGE_RATE = 1;
                                        }
                                        // A rate that is still 0 at this point becomes 1, so the
                                        // foreign amount never collapses to zero.
                                        if (objPhtrx.EXCHANGE_RATE == 0)
                                            objPhtrx.EXCHANGE_RATE = 1;

                                        // With RELOADBASIC set, the foreign currency is set again
                                        // from the employee's code.
                                        if (!RELOADBASIC)
                                        {
                                            objPhtrx.FCURR_CODE = objPhtrx.FCURR_CODE;
                                        }
                                        else
                                        {
                                            objPhtrx.FCURR_CODE = sCurrCode;
                                        }

                                        // added base currency compare foreign currency
                                        if(sCurrCodeEmp.Trim() == sCurrCode.Trim()) // use currency code from the transfer
                                            objPhtrx.FAMOUNT_EE = objPhtrx.AMT_EE;
                                        else
                                        objPhtrx.FAMOUNT_EE = objPhtrx.AMT_EE * objPhtrx.EXCHANGE_RATE;
                                        // FAMOUNT_ER is not converted here and keeps its loaded
                                        // value, unlike FAMOUNT_EE just above, which equals AMT_EE
                                        // for a matching currency and AMT_EE × rate otherwise.
                                        objPhtrx.FAMOUNT_ER = objPhtrx.FAMOUNT_ER;

                                        // CV_AMT_EE is the amount in local currency: FAMOUNT_EE ×
                                        // NEXRATE_LOCAL when the employee's currency differs from
                                        // LOCAL_CURR_CODE, otherwise the plain AMT_EE. Example:
                                        // FAMOUNT_EE 135 and NEXRATE_LOCAL 0.74 give 99.9.
                                        if (LOCAL_CURR_CODE != sCurrCode) // use currency code from transfer
                                            objPhtrx.CV_AMT_EE = objPhtrx.FAMOUNT_EE * NEXRATE_LOCAL;
                                        else
                                            objPhtrx.CV_AMT_EE = objPhtrx.AMT_EE;

                                        // With IsCurrencyPO "1" and RELOADBASIC set, AMT_EE itself
                                        // is converted after CV_AMT_EE was taken; for example, 100
                                        // at a rate of 1.35 becomes 135.
                                        if (IsCurrencyPO == "1" && RELOADBASIC)
                                            objPhtrx.AMT_EE = objPhtrx.AMT_EE * objPhtrx.EXCHANGE_RATE;

                                        objLib = new Library();
                                        // Outside Indonesia, AMT_EE, CV_AMT_EE and FAMOUNT_EE are
                                        // all rounded to 2 places; in Indonesia only AMT_EE is
                                        // rounded, to whole units.
                                        if (COUNTRY == "INDONESIA")
                                        {
                                            objPhtrx.AMT_EE = Math.Round(objPhtrx.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                        }
                                        else
                                        {
                                            objPhtrx.AMT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.AMT_EE, 8), 2);
                                            objPhtrx.CV_AMT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.CV_AMT_EE, 8), 2);
                                            objPhtrx.FAMOUNT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.FAMOUNT_EE, 8), 2);
                                        }

                                        objPhtrx.FACTOR = objPhtrx.FACTOR;
                                        objPhtrx.OT_TYPE = objPhtrx.OT_TYPE;
                                        // DESCR: a loaded description is kept; otherwise casual
                                        // rows get CASUAL_TRANSFER_ALW; otherwise the allowance
                                        // DESC for the period year is used, or an empty string.
                                        if (!string.IsNullOrEmpty(objPhtrx.DESCR))
                                            objPhtrx.DESCR = objPhtrx.DESCR;
                                        else if (_TEMPTYPE == "CASUAL_ALLOW")
                                        {
                                            objPhtrx.DESCR = "CASUAL_TRANSFER_ALW";
                                        }
                                        else
                                        {
                                            if(objAl.RowCount > 0)
                                                objAl.ClearDataSet();
                                            if (objAl.LoadByKey(sPaycode, PERIOD.Substring(0, 4)))
                                                objPhtrx.DESCR = objAl.DESC;
                                            else
                                                objPhtrx.DESCR = "";
                                        }

                                        // The deduct-code marker is also written into OT_TYPE as
                                        // the text "-772022".
                                        if (nID == -772022)
                                            objPhtrx.OT_TYPE = "-772022";

                                        objPhtrx.DAY = objPhtrx.DAY;
                                        objPhtrx.HOUR = objPhtrx.HOUR;
                                        objPhtrx.HOURLYRATE = objPhtrx.HOURLYRATE;
                                        objPhtrx.DAILYRATE = objPhtrx.DAILYRATE;
                                        objPhtrx.DAILYAMT = objPhtrx.DAILYAMT;
                                        objPhtrx.HOURLYAMT = objPhtrx.HOURLYAMT;
                                        objPhtrx.CV_AMT_EE = objPhtrx.CV_AMT_EE;
                                        objPhtrx.CV_AMT_ER = objPhtrx.CV_AMT_ER;
                                        objPhtrx.BATCH_GROUP = BATCH_GROUP;
                                        objPhtrx.TRIAL_RUN = "F";
                                        // When overwrite mode is "1", rows whose staged MESSAGE is
                                        // exactly "Overwrite recurring allowance" are not saved
                                        // now; a Clone of the filled record is added to
                                        // overwriteRecurringAllowanceList. All other rows are
                                        // saved at once.
                                        if (IsOverwriteRecurringAllowance != "1")
                                        {
                                            objPhtrx.Save();
                                        }
                                        if (IsOverwriteRecurringAllowance == "1")
                                        {
                                            if (dTable.Rows[nRows]["MESSAGE"].ToString().Trim() == "Overwrite recurring allowance")
                                            {
                                                overwriteRecurringAllowanceList.Add(objPhtrx.Clone());
                                            }
                                            else
                                            {
                                                objPhtrx.Save();
                                            }
                                        }
                                        //To Check and Delete Recurring Non-Recurring Allowance with Status PROCESS
                                        if (objPdtrxaw.RowCount > 0)
                                            objPdtrxaw.ClearDataSet();

                                        // After saving, a zero result deletes the _P_DTRXAW row
                                        // with the same code and NO, looked up by EMPCODE. Sites
                                        // differ: this one also needs FREQUENCY 0 and spares codes
                                        // starting with "&", the next one needs only FREQUENCY 0,
                                        // and the rest spare "&" codes without checking FREQUENCY.
                                        if (CUSTOMIZE_COMPANY == "CHEERS")
                                        {
                                            if (objPhtrx.FREQUENCY == 0 && _PM == 0 && objPdtrxaw.LoadByKey(PERIOD, CYCLE, EMPCODE, sPaycode, objPhtrx.NO, 'F') && !sPaycode.StartsWith("&"))
                                            {
                                                objPdtrxaw.ID = objPdtrxaw.ID;
                                                objPdtrxaw.DeleteCurrentRow();
                                                objPdtrxaw.Save();
                                            }
                                        }
                                        else if (CUSTOMIZE_COMPANY == "RES")
                                        {
                                            if (objPhtrx.FREQUENCY == 0 && _PM == 0 && objPdtrxaw.LoadByKey(PERIOD, CYCLE, EMPCODE, sPaycode, objPhtrx.NO, 'F'))
                                            {
                                                objPdtrxaw.ID = objPdtrxaw.ID;
                                                objPdtrxaw.DeleteCurrentRow();
                                                objPdtrxaw.Save();
                                            }

                                        }
                                        else
                                        {
                                            if (_PM == 0 && objPdtrxaw.LoadByKey(PERIOD, CYCLE, EMPCODE, sPaycode, objPhtrx.NO, 'F') && !sPaycode.StartsWith("&"))
                                            {
                                                objPdtrxaw.ID = objPdtrxaw.ID;
                                                objPdtrxaw.DeleteCurrentRow();
                                                objPdtrxaw.Save();
                                            }
                                        }

                                        // Allowance rows are counted and removed from staging by
                                        // the same rule as the other branches.
                                        iProcessed = iProcessed + 1;
                                        if (_TEMPTRANSFER || sPaycode.Trim().ToUpper() == "UNAUTHLATE/R" || TransferByPeriodAndCycle == "1")
                                            objTempTable.DeletePerID(dTable.Rows[nRows]["ID"]);
                                        else
                                            if (CUSTOMIZE_COMPANY == "LORREVEX")
                                                objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                            else
                                                if (UserID != null && UserID.ToString() != string.Empty)
                                                    objTempTable.DeletePerTabFieldEmpNoAndUserID(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo, UserID);
                                                else
                                                    objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                    }//eOF Allowance
                                    else if (_TRANSTYPE == "SHIFT" && !string.IsNullOrEmpty(sPaycode) && objppara.LoadByKeyByProfileCode(PROFILECODE, sPaycode.Trim()))
                                    {
                                        #region SHIFT
                                        // A shift row reaches this point only when a shift setup
                                        // exists for the profile and code. The row is stored with
                                        // the setup's SHIFT_DESC as PAYCODE and its SHIFT_STATUS
                                        // as NO, so the staged code is replaced by the setup's
                                        // description.
                                        int nID = 0;
                                        try
                                        {
                                            nID = objppara.SHIFT_STATUS;
                                        }
                                        catch (Exception ex2)
                                        {
                                            throw new Exception("P_HTRX.NO variable data error. Payrollmain.cs(ln:11461). Code: " + sPaycode + " Value: " + ((objppara.SHIFT_STATUS == 0) ? " 0" : objppara.SHIFT_STATUS.ToString()) + " " + ex2.Message);
                                        }
                                        // Existing rows are matched on SHIFT_DESC, type and
                                        // SHIFT_STATUS; a match keeps its ID and copies its CPF
                                        // reference.
                                        if (!objPhtrx.LoadByKey(PERIOD, CYCLE, sEmpNo, objppara.SHIFT_DESC.Trim(), _TRANSTYPE, 'F', objppara.SHIFT_STATUS))
                                            objPhtrx.AddNew();
                                        else
                                        {
                                            objPhtrx.Rewind();
                                            objPhtrx.ID = objPhtrx.ID;
                                            EMPLOYER_CPF_REF = objPhtrx.CPFREFERENCE;
                                        }

                                        objPhtrx.PERIOD = PERIOD;
                                        objPhtrx.CYCLE = CYCLE;
                                        objPhtrx.EMPCODE = sEmpNo;
                                        objPhtrx.PAYCODE = objppara.SHIFT_DESC;
                                        objPhtrx.NO = objppara.SHIFT_STATUS;
                                        // Like allowances, shifts save the staged currency as
                                        // SCURR_CODE.
                                        objPhtrx.SCURR_CODE = sCurrCodeEmp;
                                        objPhtrx.DEPARTMENT = DEPARTMENT;
                                        objPhtrx.COSTCENTER = COSTCENTER;
                                        objPhtrx.CATEGORY = CATEGORY;
                                        objPhtrx.COMPANY = COMPANY;
                                        objPhtrx.TRANSTYPE = _TRANSTYPE;
                                        objPhtrx.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                        objPhtrx.CPFTYPE = objPhtrx.CPFTYPE;
                                        objPhtrx.FCURR_CODE = sCurrCode;

                                        if (objEx != null && objEx.RowCount > 0)
                                            objEx.ClearDataSet();

                                        // Same exchange-rate order as the overtime branch.
                                        // FCURR_CODE was just set from sCurrCode, so a known
                                        // employee currency gives a rate of 1.
                                        if (!String.IsNullOrEmpty(objPhtrx.FCURR_CODE) && sCurrCode == objPhtrx.FCURR_CODE)
                                            objPhtrx.EXCHANGE_RATE = 1; // BASECURR
                                        else if (dTable.Rows[nRows]["EXRATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.EXCHANGE_RATE = Convert.ToDouble(dTable.Rows[nRows]["EXRATE"].ToString().Trim());
                                            }
                                            catch (Exception ex5)
                                            {
                                                throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11503). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["EXRATE"] != null) ? dTable.Rows[nRows]["EXRATE"].ToString() : " null") + " " + ex5.Message);
                                            }
                                        }
                                        else if (dTable.Rows[nRows]["CURR_CODE"] != null && objEx.LoadByKey(sCurrCode, dTable.Rows[nRows]["CURR_CODE"].ToString(), PERIOD))
                                            objPhtrx.EXCHANGE_RATE = objEx.EX_RATE;
                                        else
                                            objPhtrx.EXCHANGE_RATE = objPhtrx.EXCHANGE_RATE;
                                        objPhtrx.FAMOUNT_EE = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_EE;
                                        objPhtrx.FAMOUNT_ER = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_ER;

                                        // A DBNull, empty or non-numeric RATE fails the row here,
                                        // and only a non-zero staged RATE replaces the loaded one.
                                        double rate;
                                        try //Global Try for RATE
                                        {
                                            rate = Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString());
                                        }
                                        catch (Exception ex1)
                                        {
                                            throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11521). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["RATE"] != null) ? dTable.Rows[nRows]["RATE"].ToString() : " null") + " " + ex1.Message);
                                        }
                                        if (dTable.Rows[nRows]["RATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float) && Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString()) != 0)
                                            objPhtrx.RATE = Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString().Trim());
                                        else
                                            objPhtrx.RATE = objPhtrx.RATE;
                                        if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.FREQUENCY = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim());
                                            }
                                            catch (Exception ex2)
                                            {
                                                throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11536). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.FREQUENCY = 0;

                                        // BASIC never uses frequency × rate here; BASIC and any
                                        // row missing either factor take VALUE_EE. Example:
                                        // FREQUENCY 3 and RATE 40 give 120 for a shift code.
                                        if (sPaycode.Trim().ToUpper() != "BASIC" && objPhtrx.FREQUENCY != 0 && objPhtrx.RATE != 0)
                                            objPhtrx.AMT_EE = objPhtrx.FREQUENCY * objPhtrx.RATE;
                                        else if (dTable.Rows[nRows]["VALUE_EE"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                            }
                                            catch (Exception ex3)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11551). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_EE"] != null) ? dTable.Rows[nRows]["VALUE_EE"].ToString() : " null") + " " + ex3.Message);
                                            }
                                        }
                                        else objPhtrx.AMT_EE = 0;

                                        if (dTable.Rows[nRows]["VALUE_ER"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_ER = Convert.ToDouble(dTable.Rows[nRows]["VALUE_ER"].ToString());
                                            }
                                            catch (Exception ex4)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11564). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_ER"] != null) ? dTable.Rows[nRows]["VALUE_ER"].ToString() : " null") + " " + ex4.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.AMT_ER = 0;
                                        objLib = new Library();

                                        if (COUNTRY == "INDONESIA")
                                        {
                                            objPhtrx.AMT_EE = Math.Round(objPhtrx.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                        }
                                        else
                                        {
                                            objPhtrx.AMT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.AMT_EE, 8), 2);
                                        }

                                        objPhtrx.FACTOR = objPhtrx.FACTOR;
                                        objPhtrx.OT_TYPE = objPhtrx.OT_TYPE;
                                        objPhtrx.DESCR = objPhtrx.DESCR;
                                        objPhtrx.DAY = objPhtrx.DAY;
                                        objPhtrx.HOUR = objPhtrx.HOUR;
                                        objPhtrx.HOURLYRATE = objPhtrx.HOURLYRATE;
                                        objPhtrx.DAILYRATE = objPhtrx.DAILYRATE;
                                        objPhtrx.DAILYAMT = objPhtrx.DAILYAMT;
                                        objPhtrx.HOURLYAMT = objPhtrx.HOURLYAMT;
                                        objPhtrx.CV_AMT_EE = objPhtrx.CV_AMT_EE;
                                        objPhtrx.CV_AMT_ER = objPhtrx.CV_AMT_ER;
                                        objPhtrx.BATCH_GROUP = BATCH_GROUP;
                                        objPhtrx.TRIAL_RUN = "F";
                                        objPhtrx.Save();
                                        iProcessed = iProcessed + 1;
                                        if (_TEMPTRANSFER || sPaycode.Trim().ToUpper() == "UNAUTHLATE/R" || TransferByPeriodAndCycle == "1")
                                            objTempTable.DeletePerID(dTable.Rows[nRows]["ID"]);
                                        else
                                            if (CUSTOMIZE_COMPANY == "LORREVEX")
                                                objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                            else
                                                if (UserID != null && UserID.ToString() != string.Empty)
                                                    objTempTable.DeletePerTabFieldEmpNoAndUserID(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo, UserID);
                                                else
                                                    objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                        // Clears the shift setup so the next row's
                                        // LoadByKeyByProfileCode starts from an empty dataset.
                                        if (objppara.RowCount > 0)
                                            objppara.ClearDataSet();
                                        #endregion //eOF shift
                                    }//eOF shift
                                    else if (CodeInWages(sPaycode.Trim().ToUpper()))
                                    {
                                        // Wage codes accepted by CodeInWages are matched on
                                        // period, cycle, employee, code and type, using the
                                        // upper-cased type from GetTransType.
                                        if (!objPhtrx.LoadByKey(PERIOD, CYCLE, sEmpNo, sPaycode, _TRANSTYPE, 'F'))
                                            objPhtrx.AddNew();
                                        else
                                        {
                                            objPhtrx.Rewind();
                                            objPhtrx.ID = objPhtrx.ID;
                                            EMPLOYER_CPF_REF = objPhtrx.CPFREFERENCE;
                                        }
                                        objPhtrx.PERIOD = PERIOD;
                                        objPhtrx.CYCLE = CYCLE;
                                        objPhtrx.EMPCODE = sEmpNo;
                                        objPhtrx.PAYCODE = sPaycode;
                                        // A wage code whose type is ALLOW is saved with NO -69;
                                        // all others take GetNO.
                                        if (_TRANSTYPE == "ALLOW")
                                            objPhtrx.NO = -69; //For conversion
                                        else
                                            objPhtrx.NO = GetNO(sPaycode, PROFILECODE, _TRANSTYPE);

                                        objPhtrx.SCURR_CODE = LOCAL_CURR_CODE;
                                        objPhtrx.DEPARTMENT = DEPARTMENT;
                                        objPhtrx.COSTCENTER = COSTCENTER;
                                        objPhtrx.CATEGORY = CATEGORY;
                                        objPhtrx.COMPANY = COMPANY;
                                        objPhtrx.TRANSTYPE = _TRANSTYPE;
                                        objPhtrx.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                        objPhtrx.CPFTYPE = objPhtrx.CPFTYPE;
                                        // FCURR_CODE comes from the staged CURR_CODE here. A
                                        // DataRow cell is never null, so a DBNull currency becomes
                                        // an empty string.
                                        if (dTable.Rows[nRows]["CURR_CODE"] != null)
                                            objPhtrx.FCURR_CODE = dTable.Rows[nRows]["CURR_CODE"].ToString().Trim();
                                        else
                                            objPhtrx.FCURR_CODE = objPhtrx.FCURR_CODE;

                                        if (objEx != null && objEx.RowCount > 0)
                                            objEx.ClearDataSet();

                                        // Here FCURR_CODE is the staged currency, so the rate is 1
                                        // only when it matches the employee's currency; otherwise
                                        // the staged EXRATE is used, then the rate table, then the
                                        // loaded value. Example: employee SGD, staged USD, a blank
                                        // EXRATE and a table rate of 1.35 give 1.35.
                                        if (!String.IsNullOrEmpty(objPhtrx.FCURR_CODE) && sCurrCode == objPhtrx.FCURR_CODE)
                                            objPhtrx.EXCHANGE_RATE = 1; // BASECURR
                                        else if (dTable.Rows[nRows]["EXRATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.EXCHANGE_RATE = Convert.ToDouble(dTable.Rows[nRows]["EXRATE"].ToString().Trim());
                                            }
                                            catch (Exception ex5)
                                            {
                                                throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11650). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["EXRATE"] != null) ? dTable.Rows[nRows]["EXRATE"].ToString() : " null") + " " + ex5.Message);
                                            }
                                        }
                                        else if (dTable.Rows[nRows]["CURR_CODE"] != null && objEx.LoadByKey(sCurrCode, dTable.Rows[nRows]["CURR_CODE"].ToString(), PERIOD))
                                            objPhtrx.EXCHANGE_RATE = objEx.EX_RATE;
                                        else
                                            objPhtrx.EXCHANGE_RATE = objPhtrx.EXCHANGE_RATE;

                                        objPhtrx.FAMOUNT_EE = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_EE;
                                        objPhtrx.FAMOUNT_ER = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_ER;
                                        // A non-numeric staged RATE gives 0 here, instead of
                                        // keeping the loaded rate as the other branches do.
                                        if (dTable.Rows[nRows]["RATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.RATE = Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString().Trim());
                                            }
                                            catch (Exception ex1)
                                            {
                                                throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11668). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["RATE"] != null) ? dTable.Rows[nRows]["RATE"].ToString() : " null") + " " + ex1.Message);
                                            }
                                        }
                                        else objPhtrx.RATE = 0;


                                        if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.FREQUENCY = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim());
                                                // ImportBasicFrequency records the staged BASIC
                                                // frequency when basic_compute names this cycle. The
                                                // code comparison is case-sensitive.
                                                if (IsComputeBasic == CYCLE && sPaycode == "BASIC")
                                                {
                                                    // store basic frequency based on table_ref entry
                                                    ImportBasicFrequency = objPhtrx.FREQUENCY;
                                                }
                                            }
                                            catch (Exception ex2)
                                            {
                                                throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11681). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.FREQUENCY = 0;
                                        // Same amount rule as shifts: BASIC always takes VALUE_EE,
                                        // and other codes take frequency × rate when both are
                                        // non-zero.
                                        if (sPaycode.Trim().ToUpper() != "BASIC" && objPhtrx.FREQUENCY != 0 && objPhtrx.RATE != 0)
                                            objPhtrx.AMT_EE = objPhtrx.FREQUENCY * objPhtrx.RATE;
                                        else if (dTable.Rows[nRows]["VALUE_EE"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                            }
                                            catch (Exception ex3)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11696). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_EE"] != null) ? dTable.Rows[nRows]["VALUE_EE"].ToString() : " null") + " " + ex3.Message);
                                            }
                                        }
                                        else objPhtrx.AMT_EE = 0;

                                        if (dTable.Rows[nRows]["VALUE_ER"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_ER = Convert.ToDouble(dTable.Rows[nRows]["VALUE_ER"].ToString());
                                            }
                                            catch (Exception ex4)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11709). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_ER"] != null) ? dTable.Rows[nRows]["VALUE_ER"].ToString() : " null") + " " + ex4.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.AMT_ER = 0;

                                        objLib = new Library();
                                        // Wage amounts are rounded to 2 places for every country,
                                        // with no whole-unit rounding for Indonesia.
                                        objPhtrx.AMT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.AMT_EE, 8), 2);
                                        if (_TEMPTYPE == "CASUAL_ALLOW")
                                        {
                                            objPhtrx.DESCR = "CASUAL_TRANSFER_ALW";
                                        }
                                        objPhtrx.FACTOR = objPhtrx.FACTOR;
                                        objPhtrx.OT_TYPE = objPhtrx.OT_TYPE;
                                        objPhtrx.DESCR = objPhtrx.DESCR;
                                        objPhtrx.DAY = objPhtrx.DAY;
                                        objPhtrx.HOUR = objPhtrx.HOUR;
                                        objPhtrx.HOURLYRATE = objPhtrx.HOURLYRATE;
                                        objPhtrx.DAILYRATE = objPhtrx.DAILYRATE;
                                        objPhtrx.DAILYAMT = objPhtrx.DAILYAMT;
                                        objPhtrx.HOURLYAMT = objPhtrx.HOURLYAMT;
                                        objPhtrx.CV_AMT_EE = objPhtrx.CV_AMT_EE;
                                        objPhtrx.CV_AMT_ER = objPhtrx.CV_AMT_ER;
                                        objPhtrx.BATCH_GROUP = BATCH_GROUP;
                                        objPhtrx.TRIAL_RUN = "F";
                                        objPhtrx.Save();
                                        iProcessed = iProcessed + 1;
                                        if (_TEMPTRANSFER || sPaycode.Trim().ToUpper() == "UNAUTHLATE/R" || TransferByPeriodAndCycle == "1")
                                            objTempTable.DeletePerID(dTable.Rows[nRows]["ID"]);
                                        else
                                            if (CUSTOMIZE_COMPANY == "LORREVEX")
                                                objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                            else
                                                if (UserID != null && UserID.ToString() != string.Empty)
                                                    objTempTable.DeletePerTabFieldEmpNoAndUserID(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo, UserID);
                                                else
                                                    objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                    }//eOF Wages
                                    else if (!string.IsNullOrEmpty(sPaycode) && sPaycode.Trim().ToUpper() == "PAYCODE")
                                    {
                                        // The "PAYCODE" entry writes nothing to _P_HTRX and is not
                                        // counted; only its staging row is removed.
                                        if (_TEMPTRANSFER || sPaycode.Trim().ToUpper() == "UNAUTHLATE/R" || TransferByPeriodAndCycle == "1")
                                            objTempTable.DeletePerID(dTable.Rows[nRows]["ID"]);
                                        else
                                            if (CUSTOMIZE_COMPANY == "LORREVEX")
                                                objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                            else
                                                if (UserID != null && UserID.ToString() != string.Empty)
                                                    objTempTable.DeletePerTabFieldEmpNoAndUserID(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo, UserID);
                                                else
                                                    objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                    }
                                    else
                                    {
                                        // An unknown code stays staged with the message "CODE TYPE
                                        // DOESN'T EXIST.", raises _INOTPROCESSED and is logged
                                        // with the employee number.
                                        objTempTable.UpdateMessagePerID(dTable.Rows[nRows]["ID"], "CODE TYPE DOESN'T EXIST.");
                                        this._INOTPROCESSED++;
                                        objMessageLog.LogThis("ERROR: '" + sPaycode + "' CODE TYPE INVALID! EMPCODE=" + sEmpNo, 0, "PAYROLLMAIN.CS",
                                            PERIOD, CYCLE, "SYSTEM-TABLE_REF", "PROCESS");
                                    }
                                }
                                // For reimbursement runs, the status becomes "Paid" with
                                // ResponderComment for EMP_NO and the current code, after any row
                                // that got this far, whatever its branch. Rows left by continue or
                                // by an exception are not updated.
                                if (CTYPE == "REIMB") // update transfer status for Reimbursement
                                {
                                    objTempTable.UpdateReimbursementStatus(PERIOD, CYCLE, "Paid", ResponderComment, EMP_NO, sPaycode);
                                }
                            }
                            catch (Exception ex5)
                            {
                                // The row's own ID receives the exception text, so the failure
                                // shows on the staging row, which this path does not delete.
                                objTempTable.UpdateMessagePerID(dTable.Rows[nRows]["ID"], ex5.Message.ToString());//Native ID
                                objMessageLog.LogThis(ex5.Message + " EMPCODE: " + sEmpNo, 0, "PAYROLLMAIN.CS",
                                PERIOD, CYCLE, "SYSTEM-TABLE_REF", "PROCESS");
                            }
                        }
                    }
                    else
                    {
                        // The turbo loop loads the employee once from the EMP_NO argument, and
                        // drTable and sCurrCode stay the same for all staged rows.
                        objEmp.ClearDataSet();
                        if (objEmp.LoadByKey(EMP_NO))
                        {
                            sEmpNo = EMP_NO;
                            if (!String.IsNullOrEmpty(objEmp.FCURR_CODE))
                                sCurrCode = objEmp.FCURR_CODE.Trim();
                            drTable = objEmp.GetDataSet.Tables[0].Rows[0];
                        }
                        else
                        {
                            sEmpNo = "";
                            sCurrCode = "";
                            drTable = null;
                        }
                        // need to compute dependent-code BASIC
                        Com = new COMPUTATIONS(sEmpNo, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);

                        // The turbo loop sets EmployerCpfRefExisting to a fixed literal instead of
                        // reading it from _P_HTRX for each row.
                        EmployerCpfRefExisting = "200000000XPTE01";


                        // Same per-row preparation as the default loop, without the per-row
                        // employee load.
                        for (int nRows = 0; nRows < dTable.Rows.Count; nRows++)
                        {
                            double _FREQUENCY = 0.0;
                            if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                _FREQUENCY = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"]);
                            if (dTable.Rows[nRows]["FREQUENCY"].ToString().Trim() == "")
                                dTable.Rows[nRows]["FREQUENCY"] = 0;
                            if (dTable.Rows[nRows]["VALUE_EE"].ToString().Trim() == "")
                                dTable.Rows[nRows]["VALUE_EE"] = 0;
                            try //Global Try for Cant Transfer PAYTRANS
                            {
                                if (dTable.Rows[nRows]["FIELD"] != null)
                                    sPaycode = dTable.Rows[nRows]["FIELD"].ToString().Trim();
                                else
                                    sPaycode = "";

                                #region LORREVEX Variables
                                // drTable is the one employee loaded above. If none was found,
                                // these reads throw, and every row at this site fails into the
                                // catch.
                                if (CUSTOMIZE_COMPANY == "LORREVEX")
                                {
                                    empOcc = drTable["OCCUPATION_CODE"].ToString().Trim();
                                    empType = drTable["EMP_TYPE"].ToString().Trim();
                                    empWg = drTable["WORKGROUP"].ToString().Trim();
                                }
                                #endregion
                                if (CUSTOMIZE_COMPANY == "LORREVEX" && PhEncash == string.Empty)
                                {
                                    foreach (DataRow dr in dTable.Rows)
                                    {
                                        if (dr["FIELD"].ToString().Trim().ToUpper() == "PH_ENCAS_NFT")
                                        {
                                            if (!occuPhCalc.Contains(empOcc) && !workGroupPhCalc.Contains(empWg) && !emptypePhCalc.Contains(empType))
                                            {
                                                double d = (dr["FREQUENCY"] == null || (dr["FREQUENCY"].ToString() == "") ? 0 : Convert.ToDouble(dr["FREQUENCY"]));
                                                if (d > 0)
                                                {
                                                    PhEncash = dr["FIELD"].ToString().Trim().ToUpper();
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (PhEncash != string.Empty)
                                {
                                    if (dTable.Rows[nRows]["FIELD"].ToString().Trim() == "PH" || dTable.Rows[nRows]["FIELD"].ToString().Trim() == "&PHDAY1")
                                    {
                                        continue;
                                    }
                                    if (dTable.Rows[nRows]["FIELD"].ToString().Trim() == "PH1.0C")
                                    {
                                        dTable.Rows[nRows]["FREQUENCY"] = 0;
                                    }
                                }
                                if (sPaycode.Trim().ToUpper() == "ANLV_BAL" || sPaycode.Trim().ToUpper() == "FIXED_ANLV_BAL" || sPaycode.Trim().ToUpper() == "MSO" || sPaycode.Trim().ToUpper() == "FIXED_MSO")
                                {
                                    SET_FUNDS_WITH_TRANSFER = true;
                                    sPaycode = "FIXED_ANLV_BAL";
                                }
                                if (sPaycode.Trim().ToUpper() == "FWL" || sPaycode.Trim().ToUpper() == "FIXED_FWL")
                                {
                                    SET_FUNDS_WITH_TRANSFER = true;
                                    sPaycode = "FIXED_FWL";
                                }
                                _TEMPTYPE = dTable.Rows[nRows]["TEMPTYPE"].ToString().Trim();
                                if (CUSTOMIZE_COMPANY == "CHEERS")
                                {
                                    if (dTable.Rows[nRows]["TRANS_DATE"].ToString() != string.Empty)
                                    {
                                        dTransDateForOTCheering = Convert.ToDateTime(dTable.Rows[nRows]["TRANS_DATE"]);
                                    }
                                }
                                // Without an employee record, every row skips the writes and stays
                                // staged.
                                if (drTable != null)
                                {
                                    #region Disable LoadForeignandLocalCurrency
                                    if (nRows == 0 && CUSTOMIZE_COMPANY == "LORREVEX")
                                    {
                                        StoreProfileParams(drTable);
                                        objPhtrx.ClearDataSet();

                                        // LORREVEX loads every final P_HTRX row for the employee once.
                                        // The matching loops below then search this in-memory set,
                                        // instead of querying the database for each row.
                                        objPhtrx.LoadByKey(PERIOD, CYCLE, sEmpNo, 'F');
                                        objPhtrx.Rewind();


                                    }
                                    #endregion
                                    // Other sites still call StoreProfileParams for each row, even
                                    // though the employee does not change.
                                    if (CUSTOMIZE_COMPANY != "LORREVEX")
                                        StoreProfileParams(drTable); // Change to Currency Param method
                                    if (IS_MULTI_CURRENCY.Trim() == "MULTI")
                                    {
                                        if (LOCAL_CURR_CODE.Trim() != string.Empty)
                                        {
                                            objEx.ClearDataSet();
                                            if (objEx.LoadByKey(FCURR_CODE, LOCAL_CURR_CODE, PERIOD))
                                            {
                                                NEXRATE_LOCAL = objEx.EX_RATE;
                                            }
                                            else
                                            {
                                                ErrMsg.Add("EMPLOYEE# " + EMPCODE + " CURRENCY CODE " + LOCAL_CURR_CODE + " UNABLE TO LOCATE EXCHANGE RATE !"); //_11
                                            }
                                        }
                                    }
                                    // Com is shared by all rows, so its X-month and
                                    // _TORMENEX_ENABLED switches and the ACTUAL_FUND_LEVY clearing
                                    // are done only when the first staged row gets this far.
                                    if (nRows == 0)
                                    {
                                        Com.IS_XMONTH = _XMONTH_ENABLED;
                                        Com.TORMENEX_ENABLED = _TORMENEX_ENABLED;
                                        if (!String.IsNullOrEmpty(_CATEGORY) && objCategory.LoadByActiveKey(_CATEGORY.Trim()) && objCategory.IS_XMONTH)
                                            _XMONTH_EMPLOYEE = true;
                                        else
                                            _XMONTH_EMPLOYEE = false;
                                        Com.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
                                        if (ComputeActualFundVol != "1")
                                            ACTUAL_FUND_LEVY = "";
                                    }
                                    // Unlike the default loop, the BASIC skip rules and the
                                    // _TRANSFERBASIC flag apply to every site here, with no site
                                    // exempt.
                                    if ((sPaycode.Trim().ToUpper() == "BASIC"
                                        && IsComputeBasic != CYCLE
                                        && CTYPE != "CASUAL"
                                        ) && isBasicAdjusted
                                        )
                                    {
                                        if (_PAY_TYPE.Length > 0 && ((_PAY_TYPE.Substring(0, 1).Trim() == "D") || (_PAY_TYPE.Substring(0, 1).Trim() == "H")))  //HOURLY
                                        {
                                            if (dTable.Rows[nRows]["VALUE_EE"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                            {
                                                if (Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim()) != 0)
                                                {
                                                    sEmpStatus = "Employee Code[" + sEmpNo.Trim() + "] - Skip: Hourly rated employee cannot import amount for basic salary."; //_29
                                                    continue;
                                                }
                                            }
                                        }
                                        else //Monthly
                                        {
                                            if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                            {
                                                if (Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim()) != 0)
                                                {
                                                    sEmpStatus = "Employee Code[" + sEmpNo.Trim() + "] - Skip: Monthly rated employee cannot import frequency for basic salary."; //_29
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    if ((sPaycode.Trim().ToUpper() == "BASIC")
                                        && ((_PAY_TYPE.Length <= 0) || ((_PAY_TYPE.Substring(0, 1).Trim() != "D") && (_PAY_TYPE.Substring(0, 1).Trim() != "H")))  // if emp type is hourly, do not import basic
                                        && isBasicAdjusted)
                                        _TRANSFERBASIC = true;
                                    _TRANSTYPE = GetTransType(sPaycode.Trim()).Trim().ToUpper();
                                    sCurrCodeEmp = dTable.Rows[nRows]["CURR_CODE"].ToString().Trim();
                                    BackPayParameter ppParam = new BackPayParameter();
                                    // Same attendance mapping into FREQUENCY, VALUE_EE and bppList
                                    // as in the default loop.
                                    if (CUSTOMIZE_COMPANY == "NIPPON")
                                    {
                                        string strPayCode = dTable.Rows[nRows]["TCMAP"].ToString().Trim();
                                        string strTransType = dTable.Rows[nRows]["ACTFROM"].ToString().Trim();
                                        string strClType = dTable.Rows[nRows]["LC"].ToString().Trim();
                                        string strIsDeduct = dTable.Rows[nRows]["AO"].ToString().Trim();

                                        if (strTransType != string.Empty
                                            && (strTransType == "SHIFT"
                                                || strTransType == "RESTDAY"
                                                || strTransType == "OVERTIME"
                                                || strTransType == "NPL_DAY"
                                                || strTransType == "NPL_HOUR"
                                                || strTransType == "ABSENT"
                                            )
                                           )
                                        {
                                            dTable.Rows[nRows]["FREQUENCY"] = dTable.Rows[nRows]["VALUE_EE"];
                                            if (strTransType == "SHIFT")
                                            {
                                                if (dTable.Rows[nRows]["RATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                                {
                                                    if (Convert.ToDouble(dTable.Rows[nRows]["RATE"]) != 0)
                                                        dTable.Rows[nRows]["VALUE_EE"] = objLib.FltRound(Convert.ToDouble(dTable.Rows[nRows]["RATE"]) * Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"]), 2);
                                                }
                                            }
                                            ppParam.EmpCode = sEmpNo;
                                            ppParam.AllowCode = sPaycode;
                                            ppParam.CL_Type = strClType;
                                            ppParam.IsDeduct = strIsDeduct;
                                            ppParam.PayCode = strPayCode;
                                            ppParam.TransType = strTransType;
                                            ppParam.IsBackPay = false;
                                            bppList.Add(ppParam);
                                        }
                                    }


                                    if (_TRANSTYPE != "ALLOW" && _TRANSTYPE != "SHIFT"
                                        && (_TRANSTYPE == "RESTDAY"
                                            || _TRANSTYPE == "OVERTIME"
                                            || _TRANSTYPE == "NPL_DAY"
                                            || _TRANSTYPE == "NPL_HOUR"
                                            || _TRANSTYPE == "ABSENT"
                                        )
                                       )
                                    {
                                        // In this loop, _TRANSTYPE is not looked up again after an
                                        // OT1.0C row is renamed BASIC, so that row is saved as
                                        // BASIC with type OVERTIME.
                                        if (_TRANSTYPE == "OVERTIME" && (dTable.Rows[nRows]["RATETYPE"] == null || (dTable.Rows[nRows]["RATETYPE"] != null && string.IsNullOrEmpty(dTable.Rows[nRows]["RATETYPE"].ToString()))))
                                        {
                                            if (_TEMPTYPE != "OVERTIME")
                                            {
                                                if (dTable.Rows[nRows]["FIELD"] != null && dTable.Rows[nRows]["FIELD"].ToString().Trim() == "OT1.0C" || dTable.Rows[nRows]["FIELD"].ToString().Trim().ToUpper() == "BASIC")
                                                    // if OT1.0C do not convert it to OT
                                                    sPaycode = "BASIC";
                                            }
                                        }

                                        if (_TRANSTYPE == "NPL_DAY" || _TRANSTYPE == "NPL_HOUR" || _TRANSTYPE == "ABSENT")
                                        {
                                            IsTransfer = true;
                                            int nID = -9090;
                                            bool isPaycodeTransType = false;
                                            // Walks the in-memory set for a row with the same code
                                            // and type, comparing trimmed upper-case text. break
                                            // leaves the cursor on the match, which is then
                                            // updated.
                                            for (int i = 0; i < objPhtrx.RowCount; i++, objPhtrx.MoveNext())
                                            {
                                                if (objPhtrx.PAYCODE.Trim().ToUpper() == sPaycode.Trim().ToUpper() && objPhtrx.TRANSTYPE.Trim().ToUpper() == _TRANSTYPE)
                                                {
                                                    isPaycodeTransType = true;
                                                    break;
                                                }
                                            }
                                            // Matched or new, NPL and absence rows carry NO -9090.
                                            if (isPaycodeTransType)
                                            {
                                                objPhtrx.ID = objPhtrx.ID;
                                                objPhtrx.NO = -9090;
                                                EMPLOYER_CPF_REF = objPhtrx.CPFREFERENCE;
                                            }
                                            else
                                            {
                                                // In the turbo path, only LORREVEX's first row loads the
                                                // P_HTRX set, so for other sites RowCount stays 0
                                                // and every row is added as new.
                                                objPhtrx.AddNew();
                                                objPhtrx.NO = nID;
                                            }
                                        }
                                        else
                                        {
                                            // Rest-day and overtime rows are matched the same way,
                                            // then numbered by GetNO.
                                            bool isPaycodeTransType = false;
                                            for (int i = 0; i < objPhtrx.RowCount; i++, objPhtrx.MoveNext())
                                            {
                                                if (objPhtrx.PAYCODE.Trim().ToUpper() == sPaycode.Trim().ToUpper() && objPhtrx.TRANSTYPE.Trim().ToUpper() == _TRANSTYPE)
                                                {
                                                    isPaycodeTransType = true;
                                                    break;
                                                }
                                            }
                                            if (isPaycodeTransType)
                                            {
                                                objPhtrx.ID = objPhtrx.ID;
                                                objPhtrx.NO = objPhtrx.NO;
                                                EMPLOYER_CPF_REF = objPhtrx.CPFREFERENCE;
                                            }
                                            else
                                            {
                                                objPhtrx.AddNew();
                                            }
                                            objPhtrx.NO = GetNO(sPaycode, PROFILECODE, _TRANSTYPE);
                                        }

                                        objPhtrx.PERIOD = PERIOD;
                                        objPhtrx.CYCLE = CYCLE;
                                        objPhtrx.EMPCODE = sEmpNo;
                                        objPhtrx.PAYCODE = sPaycode;
                                        objPhtrx.SCURR_CODE = LOCAL_CURR_CODE;
                                        objPhtrx.DEPARTMENT = DEPARTMENT;
                                        objPhtrx.COSTCENTER = COSTCENTER;
                                        objPhtrx.CATEGORY = CATEGORY;
                                        objPhtrx.COMPANY = COMPANY;
                                        objPhtrx.TRANSTYPE = _TRANSTYPE;
                                        objPhtrx.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                        objPhtrx.CPFTYPE = objPhtrx.CPFTYPE;
                                        objPhtrx.FCURR_CODE = sCurrCode;
                                        if (objEx != null && objEx.RowCount > 0)
                                            objEx.ClearDataSet();

                                        // Exchange rate in the same order as the default loop; a
                                        // known employee currency gives 1.
                                        if (!String.IsNullOrEmpty(objPhtrx.FCURR_CODE) && sCurrCode == objPhtrx.FCURR_CODE)
                                            objPhtrx.EXCHANGE_RATE = 1; // BASECURR
                                        else if (dTable.Rows[nRows]["EXRATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.EXCHANGE_RATE = Convert.ToDouble(dTable.Rows[nRows]["EXRATE"].ToString().Trim());
                                            }
                                            catch (Exception ex5)
                                            {
                                                throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11013). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["EXRATE"] != null) ? dTable.Rows[nRows]["EXRATE"].ToString() : " null") + " " + ex5.Message);
                                            }
                                        }
                                        else if (dTable.Rows[nRows]["CURR_CODE"] != null && objEx.LoadByKey(sCurrCode, dTable.Rows[nRows]["CURR_CODE"].ToString(), PERIOD))
                                            objPhtrx.EXCHANGE_RATE = objEx.EX_RATE;
                                        else
                                            objPhtrx.EXCHANGE_RATE = objPhtrx.EXCHANGE_RATE;

                                        objPhtrx.FAMOUNT_EE = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_EE;
                                        objPhtrx.FAMOUNT_ER = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_ER;
                                        // As in the default loop, a DBNull, empty or non-numeric
                                        // RATE throws here and fails the row.
                                        double rate;
                                        try //Global Try for RATE
                                        {
                                            rate = Convert.ToDouble(dTable.Rows[nRows]["RATE"]);
                                        }
                                        catch (Exception ex1)
                                        {
                                            throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11031). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["RATE"] != null) ? dTable.Rows[nRows]["RATE"].ToString() : " null") + " " + ex1.Message);
                                        }
                                        if (dTable.Rows[nRows]["RATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float) && Convert.ToDouble(dTable.Rows[nRows]["RATE"]) != 0)
                                        {
                                            try
                                            {
                                                objPhtrx.RATE = Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString().Trim());
                                            }
                                            catch (Exception ex1)
                                            {
                                                throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11042). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["RATE"] != null) ? dTable.Rows[nRows]["RATE"].ToString() : " null") + " " + ex1.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.RATE = objPhtrx.RATE;
                                        if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.FREQUENCY = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim());
                                            }
                                            catch (Exception ex2)
                                            {
                                                throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11055). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.FREQUENCY = 0;

                                        // Example: FREQUENCY 1.5 and RATE 20 give 30, and a zero
                                        // factor falls back to VALUE_EE.
                                        if (objPhtrx.FREQUENCY != 0 && objPhtrx.RATE != 0)
                                            objPhtrx.AMT_EE = objPhtrx.FREQUENCY * objPhtrx.RATE;
                                        else if (dTable.Rows[nRows]["VALUE_EE"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                            }
                                            catch (Exception ex3)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11070). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_EE"] != null) ? dTable.Rows[nRows]["VALUE_EE"].ToString() : " null") + " " + ex3.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.AMT_EE = 0;
                                        if (dTable.Rows[nRows]["VALUE_ER"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_ER = Convert.ToDouble(dTable.Rows[nRows]["VALUE_ER"].ToString());
                                            }
                                            catch (Exception ex4)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11083). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_ER"] != null) ? dTable.Rows[nRows]["VALUE_ER"].ToString() : " null") + " " + ex4.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.AMT_ER = 0;
                                        objLib = new Library();
                                        if (COUNTRY == "INDONESIA")
                                        {
                                            objPhtrx.AMT_EE = Math.Round(objPhtrx.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                        }
                                        else
                                        {
                                            objPhtrx.AMT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.AMT_EE, 8), 2);
                                        }

                                        objPhtrx.FACTOR = objPhtrx.FACTOR;
                                        objPhtrx.OT_TYPE = objPhtrx.OT_TYPE;
                                        objPhtrx.DESCR = objPhtrx.DESCR;
                                        objPhtrx.DAY = objPhtrx.DAY;
                                        objPhtrx.HOUR = objPhtrx.HOUR;
                                        objPhtrx.HOURLYRATE = objPhtrx.HOURLYRATE;
                                        objPhtrx.DAILYRATE = objPhtrx.DAILYRATE;
                                        objPhtrx.DAILYAMT = objPhtrx.DAILYAMT;
                                        objPhtrx.HOURLYAMT = objPhtrx.HOURLYAMT;
                                        objPhtrx.CV_AMT_EE = objPhtrx.CV_AMT_EE;
                                        objPhtrx.CV_AMT_ER = objPhtrx.CV_AMT_ER;
                                        objPhtrx.BATCH_GROUP = BATCH_GROUP;
                                        objPhtrx.TRIAL_RUN = "F";
                                        objPhtrx.Save();
                                        iProcessed = iProcessed + 1;
                                        if (_TEMPTRANSFER || sPaycode.Trim().ToUpper() == "UNAUTHLATE/R" || TransferByPeriodAndCycle == "1")
                                            objTempTable.DeletePerID(dTable.Rows[nRows]["ID"]);
                                        else
                                            if (CUSTOMIZE_COMPANY == "LORREVEX")
                                                objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                            else
                                                if (UserID != null && UserID.ToString() != string.Empty)
                                                    objTempTable.DeletePerTabFieldEmpNoAndUserID(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo, UserID);
                                                else
                                                    objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                    }
                                    else if (_TRANSTYPE == "ALLOW")
                                    {
                                        // nID is chosen as in the default loop: a recurring
                                        // number, the deduct-code marker -772022, or a new
                                        // negative number below the lowest existing NO.
                                        int nID = 0; //Registered Allowance
                                        double _PM = 0.0;
                                        bool isRecuringNoExist = false;
                                        if (!_TEMPTRANSFER)
                                        {
                                            //TO get RECURING NO
                                            if (CUSTOMIZE_COMPANY == "CHEERS" && sPaycode.Trim() == "UNAUTHLATE/R")
                                            {

                                            }
                                            else
                                            {
                                                if (objPdtrxaw.RowCount > 0)
                                                    objPdtrxaw.ClearDataSet();
                                                if (_AUTOSPLIT)
                                                {
                                                    if (objPdtrxaw.LoadByKeyAndOrderByNo(PERIOD, CYCLE, sEmpNo, sPaycode, 'F'))
                                                    {
                                                        RecuringNo = objPdtrxaw.NO;
                                                        isRecuringNoExist = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // Negative-NO allowance rows other than -993 and
                                                    // -772022 are deleted before the new number is
                                                    // chosen, so LoadMinNo below sees only the rows that
                                                    // remain.
                                                    if (objPdtrxaw.LoadByKey(PERIOD, CYCLE, sEmpNo, sPaycode, 'F'))
                                                    {
                                                        objPdtrxaw.Rewind();
                                                        for (int intRow = 0; intRow < objPdtrxaw.RowCount; intRow++)
                                                        {
                                                            if (objPdtrxaw.NO < 0)
                                                            {
                                                                if (objPdtrxaw.NO != -993)
                                                                {
                                                                    if (objPdtrxaw.NO != -772022)
                                                                    {
                                                                        objPdtrxaw.ID = objPdtrxaw.ID;
                                                                        objPdtrxaw.DeleteCurrentRow();
                                                                        objPdtrxaw.Save();
                                                                    }

                                                                }
                                                            }
                                                            objPdtrxaw.MoveNext();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (objPdtrxaw.RowCount > 0)
                                            objPdtrxaw.ClearDataSet();
                                        if (isRecuringNoExist)
                                        {
                                            nID = RecuringNo;
                                        }
                                        else
                                        {
                                            if (objPPARA_OD.LoadByKey2(sPaycode, PROFILECODE))
                                            {
                                                if (objPPARA_OD.DeductCode.Trim().ToUpper() == sPaycode.Trim().ToUpper())
                                                {
                                                    nID = -772022;
                                                }
                                            }
                                            else
                                            {
                                                if (objPdtrxaw.LoadMinNo(PERIOD, CYCLE, sEmpNo, 'F'))
                                                {
                                                    // Example: with rows numbered -2 and -994 left, the
                                                    // lowest is -994, which is below -993, so nID is
                                                    // -995.
                                                    if (objPdtrxaw.NO >= -993)
                                                        nID = -994;
                                                    else
                                                        nID = objPdtrxaw.NO - 1;
                                                }
                                            }
                                        }

                                        // At this site, rows recorded in bppList take NO -722 here
                                        // as well.
                                        if (CUSTOMIZE_COMPANY == "NIPPON" && ppParam.EmpCode != null)
                                            nID = -722;

                                        // update OT type NORMAL based on transdate at OT calender
                                        if (CUSTOMIZE_COMPANY == "CHEERS" && sPaycode.Trim() == "UNAUTHLATE/R")
                                        {
                                            if (objPgrpTrx != null && objPgrpTrx.RowCount > 0)
                                                objPgrpTrx.ClearDataSet();
                                            // Same calendar rule for NPL_RATE_TYPE as in the
                                            // default loop: "C" inside the window, "L" outside it,
                                            // empty without usable dates.
                                            if (objPgrpTrx.LoadByKey("STD", PERIOD))
                                            {
                                                if (objPgrpTrx.OT_START_DATE.Year > 1900 && objPgrpTrx.OT_END_DATE.Year > 1900)
                                                {
                                                    if (dTransDateForOTCheering >= objPgrpTrx.START_DATE && dTransDateForOTCheering <= objPgrpTrx.OT_END_DATE)
                                                    {
                                                        if (!boolOtherHol)
                                                            iCheeringUnauthCount++;
                                                        NPL_RATE_TYPE = "C";
                                                    }
                                                    else
                                                    {
                                                        if(!boolUnauthLateR)
                                                            iCheeringUnauthCount++;
                                        
                                                        NPL_RATE_TYPE = "L";
                                                    }
                                                }
                                                else
                                                {
                                                    NPL_RATE_TYPE = string.Empty;
                                                }
                                            }
                                            else
                                            {
                                                NPL_RATE_TYPE = string.Empty;
                                            }
                                            // The in-memory match also requires OT_TYPE to equal
                                            // the chosen NPL_RATE_TYPE, which keeps "C" and "L"
                                            // rows apart.
                                            bool isPaycodeTransType = false;
                                            for (int i = 0; i < objPhtrx.RowCount; i++, objPhtrx.MoveNext())
                                            {
                                                if (objPhtrx.PAYCODE.Trim().ToUpper() == sPaycode.Trim().ToUpper() && objPhtrx.TRANSTYPE.Trim().ToUpper() == _TRANSTYPE && objPhtrx.OT_TYPE == NPL_RATE_TYPE)
                                                {
                                                    isPaycodeTransType = true;
                                                    break;
                                                }
                                            }
                                            if (isPaycodeTransType)
                                            {
                                                objPhtrx.ID = objPhtrx.ID;
                                                objPhtrx.NO = objPhtrx.NO;
                                            }
                                            else
                                            {
                                                objPhtrx.AddNew();
                                                objPhtrx.NO = nID;
                                            }
                                            // OT_TYPE is assigned only when LoadByKeyOT_Type finds
                                            // no row for that type.
                                            if (!objPhtrx.LoadByKeyOT_Type(PERIOD, CYCLE, sEmpNo, sPaycode, NPL_RATE_TYPE, 'F'))
                                                objPhtrx.OT_TYPE = NPL_RATE_TYPE;
                                        }
                                        else
                                        {
                                            // The in-memory match for other allowances uses only
                                            // code and type, not nID as the default loop's keyed
                                            // load does; the first match is updated and keeps its
                                            // NO.
                                            bool isPaycodeTransType = false;
                                            for (int i = 0; i < objPhtrx.RowCount; i++, objPhtrx.MoveNext())
                                            {
                                                if (objPhtrx.PAYCODE.Trim().ToUpper() == sPaycode.Trim().ToUpper() && objPhtrx.TRANSTYPE.Trim().ToUpper() == _TRANSTYPE)
                                                {
                                                    isPaycodeTransType = true;
                                                    break;
                                                }
                                            }
                                            if (isPaycodeTransType)
                                            {
                                                objPhtrx.ID = objPhtrx.ID;
                                                objPhtrx.NO = objPhtrx.NO;
                                                EMPLOYER_CPF_REF = objPhtrx.CPFREFERENCE;
                                            }
                                            else
                                            {
                                                objPhtrx.AddNew();
                                                objPhtrx.NO = nID;
                                            }
                                        }
                                        objPhtrx.PERIOD = PERIOD;
                                        objPhtrx.CYCLE = CYCLE;
                                        objPhtrx.EMPCODE = sEmpNo;
                                        objPhtrx.PAYCODE = sPaycode;
                                        objPhtrx.SCURR_CODE = sCurrCodeEmp;
                                        objPhtrx.DEPARTMENT = DEPARTMENT;
                                        objPhtrx.COSTCENTER = COSTCENTER;
                                        objPhtrx.CATEGORY = CATEGORY;
                                        objPhtrx.COMPANY = COMPANY;
                                        objPhtrx.TRANSTYPE = _TRANSTYPE;
                                        objPhtrx.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                        objPhtrx.CPFTYPE = objPhtrx.CPFTYPE;
                                        objPhtrx.FCURR_CODE = sCurrCode;
                                        // Any numeric staged RATE, zero included, replaces the
                                        // loaded rate.
                                        if (dTable.Rows[nRows]["RATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.RATE = Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString().Trim());
                                            }
                                            catch (Exception ex1)
                                            {
                                                throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11198). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["RATE"] != null) ? dTable.Rows[nRows]["RATE"].ToString() : " null") + " " + ex1.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.RATE = objPhtrx.RATE;
                                        // For UNAUTHLATE/R at that site, the staged frequency is
                                        // added to the matched row's, for example 1 + 2 = 3 days.
                                        if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                // import STAT holiday frequency as benefit balance
                                                if (CUSTOMIZE_COMPANY == "CHEERS" && sPaycode.Trim() == "UNAUTHLATE/R")
                                                objPhtrx.FREQUENCY = objPhtrx.FREQUENCY + Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim());
                                                else
                                                    objPhtrx.FREQUENCY = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim());
                                            }
                                            catch (Exception ex2)
                                            {
                                                throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11213). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.FREQUENCY = objPhtrx.FREQUENCY;
                                        // BASIC bypasses the rate-type rules and takes VALUE_EE
                                        // further down.
                                        if (sPaycode.Trim().ToUpper() != "BASIC")
                                        {
                                            if (dTable.Rows[nRows]["VALUE_ER"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                            {
                                                try
                                                {
                                                    objPhtrx.AMT_ER = Convert.ToDouble(dTable.Rows[nRows]["VALUE_ER"].ToString());
                                                }
                                                catch (Exception ex3)
                                                {
                                                    throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11229). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_ER"] != null) ? dTable.Rows[nRows]["VALUE_ER"].ToString() : " null") + " " + ex3.Message);
                                                }
                                            }
                                            else
                                                objPhtrx.AMT_ER = 0;
                                            if (dTable.Rows[nRows]["VALUE_EE"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                            {
                                                try
                                                {
                                                    // Under -772022, a loaded 200 and a staged -30 give
                                                    // 170.
                                                    if (nID == -772022)
                                                        objPhtrx.AMT_EE = objPhtrx.AMT_EE + Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                                    else
                                                        objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                                }
                                                catch (Exception ex4)
                                                {
                                                    throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11247). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_EE"] != null) ? dTable.Rows[nRows]["VALUE_EE"].ToString() : " null") + " " + ex4.Message);
                                                }
                                            }
                                            else
                                                objPhtrx.AMT_EE = 0;

                                            double frequency;
                                            try
                                            {
                                                frequency = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString());
                                            }
                                            catch (Exception)
                                            {
                                                frequency = 0;
                                            }

                                            // The rate-type rules again need a non-zero frequency.
                                            if (dTable.Rows[nRows]["FREQUENCY"] != null && !string.IsNullOrEmpty(dTable.Rows[nRows]["FREQUENCY"].ToString())
                                                && frequency != 0)
                                            {
                                                string rateType = string.Empty;
                                                string allwType = string.Empty;
                                                if (dTable.Rows[nRows]["RATETYPE"] != null && !string.IsNullOrEmpty(dTable.Rows[nRows]["RATETYPE"].ToString()))
                                                    rateType = dTable.Rows[nRows]["RATETYPE"].ToString().Trim();

                                                allwType = rateType;
                                                // This loop has no career-basic RATE step for "FR";
                                                // only the "AT" clearing for one site comes before
                                                // the rules.
                                                if (rateType == "AT" && CUSTOMIZE_COMPANY == "CHEERS")
                                                {
                                                    allwType = string.Empty;
                                                }
                                                if (objImportTrx.RowCount > 0)
                                                    objImportTrx.ClearDataSet();
                                                // Import-frequency mapping as in the default loop.
                                                // Example: PERIOD 202306 gives 30 Jun 2023, and 2 ×
                                                // 75 = 150.
                                                if (string.IsNullOrEmpty(allwType) && objImportTrx.LoadByKey("FREQUENCY", sPaycode, "ALLOWANCE"))
                                                {
                                                    int intPeriodMonth;
                                                    int intPeriodYear;
                                                    int intDaysInMonth;
                                                    DateTime dtLastMonth;
                                                    try //Global Try for Calculation
                                                    {
                                                        intPeriodMonth = Convert.ToInt32(PERIOD.Substring(4, 2));
                                                        intPeriodYear = Convert.ToInt32(PERIOD.Substring(0, 4));
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:11282). Code: " + sPaycode + " Value: " + ((PERIOD != null) ? PERIOD : " null") + " " + ex.Message);
                                                    }
                                                    intDaysInMonth = DateTime.DaysInMonth(intPeriodYear, intPeriodMonth);
                                                    dtLastMonth = objLib.ResetDateTime(intPeriodMonth.ToString(), intDaysInMonth.ToString(), intPeriodYear.ToString());
                                                    if (objEmpAl != null && objEmpAl.RowCount > 0)
                                                        objEmpAl.ClearDataSet();
                                                    if (objEmpAl.LoadByKey(EMPCODE, sPaycode, dtLastMonth, "R"))
                                                    {
                                                        objPhtrx.RATE = objEmpAl.AMT;
                                                        if (CUSTOMIZE_COMPANY == "CHEERS")
                                                        {
                                                            objPhtrx.NO = objEmpAl.ALLOWANCEID;
                                                            if (!_TEMPTRANSFER)
                                                            {
                                                                if (objPdtrxaw.RowCount > 0)
                                                                    objPdtrxaw.ClearDataSet();
                                                                if (objPdtrxaw.LoadByKey(PERIOD, CYCLE, sEmpNo, sPaycode, objPhtrx.NO, 'F'))
                                                                {
                                                                    objPdtrxaw.Rewind();
                                                                    for (int intRow = 0; intRow < objPdtrxaw.RowCount; intRow++)
                                                                    {
                                                                        if (objPdtrxaw.NO > 0)
                                                                        {
                                                                            objPdtrxaw.ID = objPdtrxaw.ID;
                                                                            objPdtrxaw.DeleteCurrentRow();
                                                                            objPdtrxaw.Save();
                                                                        }
                                                                        objPdtrxaw.MoveNext();
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        try //Global Try for Calculation
                                                        {
                                                            objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim()) * objEmpAl.AMT;
                                                        }
                                                        catch (Exception ex2)
                                                        {
                                                            throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11298). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                                        }
                                                    }
                                                    else
                                                        objPhtrx.AMT_EE = 0;
                                                }
                                                else if (rateType == "FR")
                                                {
                                                    // For "FR", the recurring allowance narrowed by
                                                    // CYCLE gives RATE, NO and the amount. Without it
                                                    // the amount is 0, because this loop has no
                                                    // career-basic fallback.
                                                    if (objImportTrx.RowCount > 0)
                                                        objImportTrx.ClearDataSet();
                                                    int intPeriodMonth;
                                                    int intPeriodYear;
                                                    int intDaysInMonth;
                                                    DateTime dtLastMonth;
                                                    try //Global Try for Calculation
                                                    {
                                                        intPeriodMonth = Convert.ToInt32(PERIOD.Substring(4, 2));
                                                        intPeriodYear = Convert.ToInt32(PERIOD.Substring(0, 4));
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:11282). Code: " + sPaycode + " Value: " + ((PERIOD != null) ? PERIOD : " null") + " " + ex.Message);
                                                    }
                                                    intDaysInMonth = DateTime.DaysInMonth(intPeriodYear, intPeriodMonth);
                                                    dtLastMonth = objLib.ResetDateTime(intPeriodMonth.ToString(), intDaysInMonth.ToString(), intPeriodYear.ToString());
                                                    if (objEmpAl != null && objEmpAl.RowCount > 0)
                                                        objEmpAl.ClearDataSet();
                                                    if (objEmpAl.LoadByKey(EMPCODE, sPaycode, dtLastMonth, "R", CYCLE))
                                                    {
                                                        objPhtrx.RATE = objEmpAl.AMT;
                                                        objPhtrx.NO = objEmpAl.ALLOWANCEID;
                                                        if (!_TEMPTRANSFER)
                                                        {
                                                            if (objPdtrxaw.RowCount > 0)
                                                                objPdtrxaw.ClearDataSet();
                                                            if (objPdtrxaw.LoadByKey(PERIOD, CYCLE, sEmpNo, sPaycode, objPhtrx.NO, 'F'))
                                                            {
                                                                objPdtrxaw.Rewind();
                                                                for (int intRow = 0; intRow < objPdtrxaw.RowCount; intRow++)
                                                                {
                                                                    if (objPdtrxaw.NO > 0)
                                                                    {
                                                                        objPdtrxaw.ID = objPdtrxaw.ID;
                                                                        objPdtrxaw.DeleteCurrentRow();
                                                                        objPdtrxaw.Save();
                                                                    }
                                                                    objPdtrxaw.MoveNext();
                                                                }
                                                            }
                                                        }
                                                        try //Global Try for Calculation
                                                        {
                                                            objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim()) * objEmpAl.AMT;

                                                        }
                                                        catch (Exception ex2)
                                                        {
                                                            throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11298). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                                        }

                                                    }
                                                    else
                                                        objPhtrx.AMT_EE = 0;
                                                }
                                                else if (PayTransUseFrequecny != null && PayTransUseFrequecny.Length > 0
                                                    && PayTransUseFrequecny.Contains(sPaycode) && _FREQUENCY == 1)
                                                {
                                                    // paytrans_usefreq rule: a staged frequency of
                                                    // exactly 1 takes the EMPMISC NUMERIC1 amount with
                                                    // frequency 0, and the code is listed in
                                                    // SkipRecurringPorcess.
                                                    objPhtrx.AMT_EE = 0;
                                                    if (objGetEmpMiscucstoidposition.LoadByKey(EMPCODE))
                                                    {
                                                        if (!string.IsNullOrEmpty(objGetEmpMiscucstoidposition.NUMERIC1.ToString().Trim())
                                                            && objLib.isNumeric(objGetEmpMiscucstoidposition.NUMERIC1.ToString().Trim(), NumberStyles.AllowDecimalPoint))
                                                        {
                                                            objPhtrx.AMT_EE = Convert.ToDouble(objGetEmpMiscucstoidposition.NUMERIC1);
                                                            objPhtrx.FREQUENCY = 0;
                                                        }
                                                    }
                                                    if (!SkipRecurringPorcess.Contains(sPaycode.Trim().ToUpper()))
                                                        SkipRecurringPorcess.Add(sPaycode.Trim().ToUpper());
                                                }

                                                else if (!string.IsNullOrEmpty(rateType) && rateType.Trim().ToUpper() == "DR")
                                                {
                                                    // DR rule: an hourly rate for factor unit "H" or
                                                    // "O", a daily rate otherwise; for example, 6 hours
                                                    // at 12.5 give 75.
                                                    string U_OT = string.Empty;
                                                    //Get Unit_OT
                                                    if (objAl != null && objAl.RowCount > 0)
                                                        objAl.ClearDataSet();
                                                    if (objAl.LoadByKey(sPaycode, PERIOD.Substring(0, 4)))
                                                    {
                                                        U_OT = objAl.FACTOR_UNIT;
                                                    }

                                                    EmployeeDAL objHRM = new EmployeeDAL();
                                                    Employee objEmployee = new Employee();
                                                    objEmployee.PayGroup.DailyRateFormula = objEmp.DAYRATE_FMLR_CODE.Trim();
                                                    objEmployee.PayGroup.NplFormula = objEmp.NPLRATE_FMLR_CODE.Trim();
                                                    objEmployee.PayType.Code = objEmp.PAY_TYPE.Trim();
                                                    objEmployee.PayGroup.HourWorkPerYear = objEmp.HRS_WORK_PERYEAR.ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(objEmp.HRS_WORK_PERYEAR);
                                                    objEmployee.PayGroup.DayWorkPerWeek = objEmp.DAY_WORK_PERWEEK.ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(objEmp.DAY_WORK_PERWEEK);
                                                    objEmployee.FundInitial = objEmp.FUND_INITIAL.Trim();
                                                    objEmployee.IsCP22A_old = objEmp.IS_CP22A_OLD.Trim();
                                                    objEmployee.WorkType = objEmp.WP_TYPE.Trim();
                                                    objEmployee.PayGroup.Code = objEmp.PAY_GROUP.Trim();
                                                    objEmployee.Period.Value = PERIOD;
                                                    objEmployee.Period.Year = PERIOD.Substring(0, 4);
                                                    objEmployee.No = EMPCODE;
                                                    if (U_OT == "H" || U_OT == "O")
                                                        objPhtrx.DAILYRATE = objHRM.GetHoulyRate(objEmployee, COUNTRY, PROFILECODE, CONNECTIONS, TRANSACTIONS);
                                                    else
                                                        objPhtrx.DAILYRATE = objHRM.GetDailyRate(objEmployee, COUNTRY, PROFILECODE, CONNECTIONS, TRANSACTIONS);

                                                    if (objPhtrx.DAILYRATE > 0)
                                                    {
                                                        try //Global Try for Calculation
                                                        {
                                                            objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim()) * objPhtrx.DAILYRATE;
                                                            objPhtrx.RATE = objPhtrx.DAILYRATE;
                                                        }
                                                        catch (Exception ex2)
                                                        {
                                                            throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11316). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                                        }
                                                    }
                                                    else
                                                        objPhtrx.AMT_EE = 0;
                                                }
                                                else if (!string.IsNullOrEmpty(rateType) && rateType.Trim().ToUpper() == "AT")
                                                {
                                                    // The AT rule here has no OTALLW case; PK_ and
                                                    // _SUB_NFT codes at one site keep their staged
                                                    // amount and frequency with RATE 0.
                                                    double valuee = (dTable.Rows[nRows]["VALUE_EE"] != null && dTable.Rows[nRows]["VALUE_EE"].ToString() != "") ? Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"]) : 0;
                                                    double freq = (dTable.Rows[nRows]["FREQUENCY"] != null && dTable.Rows[nRows]["FREQUENCY"].ToString() != "") ? Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"]) : 0;

                                                    if (CUSTOMIZE_COMPANY == "LORREVEX" && valuee != 0 && freq != 0 && sPaycode.Length > 2 && (sPaycode.Substring(0, 3).ToUpper() == "PK_" || sPaycode.ToUpper().Contains("_SUB_NFT")))
                                                    {
                                                        objPhtrx.AMT_EE = valuee;
                                                        objPhtrx.RATE = 0;
                                                        objPhtrx.FREQUENCY = freq;
                                                    }
                                                    else
                                                    {
                                                        //Get Amount Based on Flag-FREQUENCY
                                                        if (objAl.RowCount > 0)
                                                            objAl.ClearDataSet();
                                                        if (objAl.LoadByKey(sPaycode, PERIOD.Substring(0, 4)))
                                                        {
                                                            objPhtrx.RATE = objAl.RATE;
                                                            try //Global Try for Calculation
                                                            {
                                                                objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim()) * objAl.RATE;
                                                            }
                                                            catch (Exception ex2)
                                                            {
                                                                throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11336). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                                            }
                                                        }
                                                        else
                                                            objPhtrx.AMT_EE = 0;
                                                    }
                                                }

                                            }

                                        }
                                        else if (objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float)) //Native Recurring And Non Recurring Payrollitems
                                        {
                                            // BASIC again takes the staged VALUE_EE with AMT_ER 0,
                                            // or zeros when the value is not numeric.
                                            try
                                            {
                                                objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                            }
                                            catch (Exception ex3)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11355). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_EE"] != null) ? dTable.Rows[nRows]["VALUE_EE"].ToString() : " null") + " " + ex3.Message);
                                            }
                                            objPhtrx.AMT_ER = 0;
                                        }
                                        else
                                        {
                                            objPhtrx.AMT_EE = 0;
                                            objPhtrx.AMT_ER = 0;
                                        }

                                        // capped discount reimbursement for Employee.
                                        if (CUSTOMIZE_COMPANY == "CHEERS" && IsStaffDiscount)
                                        {

                                            Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL objphtrxDAL = new Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL();
                                            Lorrerex.DbUtil.DbConnect dbConnect = new Lorrerex.DbUtil.DbConnect();

                                            dbConnect.dbConn = CONNECTIONS;
                                            dbConnect.dbTrans = TRANSACTIONS;

                                            // Same staff discount cap as the default loop.
                                            // Example: in February, a cap of 400 with 450 used
                                            // leaves a negative remainder, which is floored to 0,
                                            // so nothing is reimbursed.
                                            decimal deAmt_EE = Convert.ToDecimal(objPhtrx.AMT_EE);
                                            decimal deTotal_Amt_Used = 0;
                                            decimal deAmt_New = DIS_CAPP;

                                            // Check if payroll monthly februari
                                            if (PERIOD.Substring(4, 2) == "02")
                                            {
                                                if (dtStaffDis != null && dtStaffDis.Rows.Count > 0)
                                                {
                                                    //Get Total Amount Used for discount card feb
                                                    DataRow[] drs = dtStaffDis.Select("EMP_NO = '" + sEmpNo.Replace("'", "''") + "'");

                                                    if (drs != null && drs.Length > 0)
                                                    {
                                                        deTotal_Amt_Used = Convert.ToDecimal(drs[0]["PURCHASE_AMT"]);
                                                    }
                                                }

                                                // Minus from yearly benefits only for February
                                                deAmt_New = DIS_CAPP - deTotal_Amt_Used;

                                                if (deAmt_New < 0)
                                                    deAmt_New = 0;
                                            }

                                            if (deAmt_New > 0)
                                            {
                                                if (deAmt_EE >= deAmt_New)
                                                    objPhtrx.AMT_EE = Convert.ToDouble(deAmt_New) * (Convert.ToDouble(DIS_REIMBUST) / 100);
                                                else
                                                    objPhtrx.AMT_EE = Convert.ToDouble(deAmt_EE) * (Convert.ToDouble(DIS_REIMBUST) / 100);

                                            }
                                            else
                                            {
                                                objPhtrx.AMT_EE = 0;
                                            }

                                            // Example: a termination on 28 Feb 2023 falls on the
                                            // last day of that month, so the reimbursement stands.
                                            if (TERMINATION_DATE.Year > 1900)
                                            {
                                                int intYear = TERMINATION_DATE.Year; 
                                                int intMonth = TERMINATION_DATE.Month;
                                                DateTime FirstDate = new DateTime(intYear, intMonth, 1);
                                                DateTime LastDate = FirstDate.AddMonths(1).AddDays(-1);
                                                int TAT = LastDate.Day;

                                                if (TERMINATION_DATE.Day != TAT) // not last transaction of the month.
                                                    objPhtrx.AMT_EE = 0;
                                            }

                                            objphtrxDAL.InsertStartDiscount(sEmpNo, deAmt_EE, Convert.ToDecimal(objPhtrx.AMT_EE), PERIOD, dbConnect);
                                        }

                                        // Multiply by -1 depends on paytype
                                        if (_TORMENEX_ENABLED)
                                        {
                                            // The sign comes from MultipliedPosNeg applied to the
                                            // absolute amount, so a staged -80 with a multiplier
                                            // of 1 becomes 80.
                                            objPhtrx.AMT_EE = Math.Abs(objPhtrx.AMT_EE) * Com.MultipliedPosNeg(sPaycode, PERIOD, CONNECTIONS, TRANSACTIONS);
                                        }
                                        double _4Months_amount = 0;
                                        #region LORREVEX PH COMPUTATION
                                        if (CUSTOMIZE_COMPANY == "LORREVEX" && sPaycode.Trim().ToUpper() == "PH")
                                        {
                                            // PH computation as in the default loop, with the same
                                            // bounds and six-month sum.
                                            if ((objEmp.PAY_TYPE.Trim() == "HR1") || (objEmp.PAY_TYPE.Trim() == "HR2")
                                                || (objEmp.PAY_TYPE.Trim() == "HR3") || (objEmp.PAY_TYPE.Trim() == "HR4") || (objEmp.PAY_TYPE.Trim() == "HR5"))  //HOURLY
                                            {
                                                Basic = new BASICSALARY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                                                Basic.HRSWORKPERYEAR = Com.HRSWORKPERYEAR;
                                                Basic.NYEAR = Com.NYEAR;
                                                Basic.WKDAYVALUE = Com.WKDAYVALUE;
                                                Basic.NWKMONTH = Com.NWKMONTH;
                                                Basic.PERIODSTARTDATE = Com.PERIODSTARTDATE;
                                                Basic.PERIODMIDDATE = Com.PERIODMIDDATE;
                                                Basic.PERIODENDDATE = Com.PERIODENDDATE;
                                                Basic.DOB = objEmp.DOB;

                                                objppara_dr.LoadByKey(PROFILECODE, objEmp.PAY_TYPE);
                                                dhourspayrate = objppara_dr.DAILY_HOUR; // store daily hour dari ppara_day for condition calculation payrate
                                                ORIGINALBASESALARY = Basic.GetBasicSalaryFromCareer("NEW");
                                                ph8hourrate = ORIGINALBASESALARY * 8; //retrieve amount for 8hourrate 1day
                                                ph4hourrate = ORIGINALBASESALARY * 4; //retrieve hour pay rate bahan timbang
                                                Basic = null;
                                            }
                                            //Get basic pay 3 Bln Terakhir.
                                            DateTime dtCurrPeriod = DateTime.ParseExact(PERIOD + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                                            // Example: PERIOD 202401 gives 202307.
                                            string strPeriod3MonthAgo = dtCurrPeriod.AddMonths(-6).Year.ToString() + dtCurrPeriod.AddMonths(-6).Month.ToString().PadLeft(2, '0');

                                            string payCodeList = "BASIC','20','LEAVEAMT','14','BACK";
                                            string payTypeList = "WAGES','ALLOW";

                                            DataTable dtbasic = new DataTable();
                                            _P_HTRX objGetPhtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                                            double dPhHourRate = 0;
                                            int count = 0;
                                            objGetPhtrx.ClearDataSet();
                                            if (objGetPhtrx.LoadByPeriod(strPeriod3MonthAgo, PERIOD, EMPCODE, payCodeList, payTypeList, TRIAL_RAN))
                                            {
                                                DataTable dt = objGetPhtrx.GetDataSet.Tables[0];
                                                if (dt != null && dt.Rows.Count > 0)
                                                {
                                                    dtbasic = dt.Rows[0].Table;
                                                }
                                                if (dtbasic != null && dtbasic.Rows.Count > 0)
                                                {
                                                    for (int intRow = 0; intRow < dtbasic.Rows.Count; intRow++)
                                                    {
                                                        int payPeriod = Convert.ToInt32(dtbasic.Rows[intRow]["PERIOD"]);
                                                        string strCycle = dtbasic.Rows[intRow]["CYCLE"].ToString().Trim();
                                                        double amt = Convert.ToDouble(dtbasic.Rows[intRow]["AMT_EE"]);

                                                        if (payPeriod == Convert.ToInt32(strPeriod3MonthAgo) && strCycle == "M")
                                                        {
                                                            //skip if bsic terakhir is monthly.
                                                        }
                                                        else
                                                        {
                                                            if (payPeriod == Convert.ToInt32(PERIOD) && CYCLE == strCycle)
                                                            {
                                                                //skip
                                                            }
                                                            else
                                                            {
                                                                count++;
                                                                _4Months_amount = _4Months_amount + amt;

                                                                // Summing stops after 12 counted rows.
                                                                if (count == 12)
                                                                {
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // copy payrate max 1 hari ke 8 hour
                                            objPhtrx.AMT_EE = 0;
                                            // Example: a sum of 3300 gives 50; with an hour rate
                                            // of 20 the bounds are 80 and 160, so the rate is
                                            // raised to 80.
                                            if (_4Months_amount > 0)
                                            {
                                                if (_4Months_amount > 0)
                                                    dPhHourRate = (_4Months_amount / 6) / 11;  //dailyhour.
                                            }
                                            if (_4Months_amount == 0) // basic through init - take basic dari original 8 jam
                                                dPhHourRate = ph4hourrate;

                                            if (dPhHourRate >= ph8hourrate)
                                                dPhHourRate = ph8hourrate; //8 jam x max daily pay rate
                                            else if (dPhHourRate > 0 && dPhHourRate < ph4hourrate)
                                                dPhHourRate = ph4hourrate; //4 jam x min daily pay rate

                                            if (CODE6 == string.Empty)
                                                CODE6 = "2";
                                            // Rounded to CODE6 places, which defaults to 2.
                                            dPhHourRate = objLib.FltRound(objLib.FltRound(dPhHourRate, 8), Convert.ToInt16(CODE6));

                                            objPhtrx.RATE = dPhHourRate;
                                            objPhtrx.AMT_EE = objLib.FltRound((dPhHourRate * objPhtrx.FREQUENCY), 2);
                                            // copy payrate max 1 hari ke 8 hour ****END****
                                        }
                                        #endregion LORREVEX PH COMPUTATION

                                        #region LORREVEX PH ENCAS COMPUTATION
                                        else if (CUSTOMIZE_COMPANY == "LORREVEX" && sPaycode.Trim().ToUpper() == "PH_ENCAS_NFT")
                                        {
                                            // Same PH_ENCAS_NFT rule: eligible employees get rate
                                            // and amount 1 with the staged frequency.
                                            if (!occuPhCalc.Contains(empOcc) && !workGroupPhCalc.Contains(empWg) && !emptypePhCalc.Contains(empType))
                                            {
                                                objPhtrx.AMT_EE = 1;
                                                objPhtrx.RATE = 1;
                                                double freq = (dTable.Rows[nRows]["FREQUENCY"] != null && dTable.Rows[nRows]["FREQUENCY"].ToString() != "") ? Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"]) : 0;
                                                objPhtrx.FREQUENCY = freq;
                                                PhEncash = sPaycode;
                                            }
                                        }
                                        #endregion
                                        _PM = objPhtrx.AMT_EE;

                                        if (objEx != null && objEx.RowCount > 0)
                                            objEx.ClearDataSet();
                                        // Same currency steps as the default loop: staged EXRATE,
                                        // a NEXRATE lookup when the rate is zero, then the final
                                        // choice.
                                        if (dTable.Rows[nRows]["EXRATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.EXCHANGE_RATE = Convert.ToDouble(dTable.Rows[nRows]["EXRATE"].ToString().Trim());
                                            }
                                            catch (Exception ex5)
                                            {
                                                throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11391). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["EXRATE"] != null) ? dTable.Rows[nRows]["EXRATE"].ToString() : " null") + " " + ex5.Message);
                                            }
                                        }
                                        if (objPhtrx.EXCHANGE_RATE == 0 && IS_MULTI_CURRENCY == "MULTI")
                                        {
                                            if (sCurrCodeEmp.ToString() != string.Empty && objEx.LoadByKey(sCurrCodeEmp, sCurrCode, PERIOD))
                                                NEXRATE = objEx.EX_RATE;
                                            else
                                                objPhtrx.EXCHANGE_RATE = objPhtrx.EXCHANGE_RATE;
                                        }
                                        if (sCurrCodeEmp.Trim() != string.Empty && sCurrCode.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                        {
                                            if (!RELOADBASIC)
                                            {
                                                NEXRATE = objPhtrx.EXCHANGE_RATE;
                                            }

                                            if (string.IsNullOrEmpty(sCurrCode))
                                                objPhtrx.EXCHANGE_RATE = 1;
                                            if (IsCurrencyPO == "1")
                                                objPhtrx.EXCHANGE_RATE = NEXRATE;
                                            else
                                            {
                                                if (objPhtrx.SCURR_CODE.Trim() == sCurrCode.Trim())
                                                    objPhtrx.EXCHANGE_RATE = 1;
                                                else
                                                    objPhtrx.EXCHANGE_RATE = NEXRATE;
                                            }
                                        }
                                        else
                                        {
                                            objPhtrx.EXCHANGE_RATE = 1;
                                        }
                                        if (objPhtrx.EXCHANGE_RATE == 0)
                                            objPhtrx.EXCHANGE_RATE = 1;

                                        if (!RELOADBASIC)
                                        {
                                            objPhtrx.FCURR_CODE = objPhtrx.FCURR_CODE;
                                        }
                                        else
                                        {
                                            objPhtrx.FCURR_CODE = sCurrCode;
                                        }

                                        // added base currency compare foreign currency
                                        if(sCurrCodeEmp.Trim() == sCurrCode.Trim()) // use currency code from the transfer
                                            objPhtrx.FAMOUNT_EE = objPhtrx.AMT_EE;
                                        else
                                        objPhtrx.FAMOUNT_EE = objPhtrx.AMT_EE * objPhtrx.EXCHANGE_RATE;
                                        objPhtrx.FAMOUNT_ER = objPhtrx.FAMOUNT_ER;

                                        // Example: an employee currency that differs from the
                                        // local one, FAMOUNT_EE 200 and NEXRATE_LOCAL 1.1 give
                                        // CV_AMT_EE 220.
                                        if (LOCAL_CURR_CODE != sCurrCode) // use currency code from transfer
                                            objPhtrx.CV_AMT_EE = objPhtrx.FAMOUNT_EE * NEXRATE_LOCAL;
                                        else
                                            objPhtrx.CV_AMT_EE = objPhtrx.AMT_EE;

                                        if (IsCurrencyPO == "1" && RELOADBASIC)
                                            objPhtrx.AMT_EE = objPhtrx.AMT_EE * objPhtrx.EXCHANGE_RATE;

                                        objLib = new Library();
                                        if (COUNTRY == "INDONESIA")
                                        {
                                            objPhtrx.AMT_EE = Math.Round(objPhtrx.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                        }
                                        else
                                        {
                                            objPhtrx.AMT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.AMT_EE, 8), 2);
                                            objPhtrx.CV_AMT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.CV_AMT_EE, 8), 2);
                                            objPhtrx.FAMOUNT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.FAMOUNT_EE, 8), 2);
                                        }

                                        objPhtrx.FACTOR = objPhtrx.FACTOR;
                                        objPhtrx.OT_TYPE = objPhtrx.OT_TYPE;
                                        // This loop has no CASUAL_ALLOW case: an empty DESCR takes
                                        // the allowance DESC or stays empty.
                                        if (!string.IsNullOrEmpty(objPhtrx.DESCR))
                                            objPhtrx.DESCR = objPhtrx.DESCR;
                                        else
                                        {
                                            if (objAl.RowCount > 0)
                                                objAl.ClearDataSet();
                                            if (objAl.LoadByKey(sPaycode, PERIOD.Substring(0, 4)))
                                                objPhtrx.DESCR = objAl.DESC;
                                            else
                                                objPhtrx.DESCR = "";
                                        }

                                        if (nID == -772022)
                                            objPhtrx.OT_TYPE = "-772022";

                                        objPhtrx.DAY = objPhtrx.DAY;
                                        objPhtrx.HOUR = objPhtrx.HOUR;
                                        objPhtrx.HOURLYRATE = objPhtrx.HOURLYRATE;
                                        objPhtrx.DAILYRATE = objPhtrx.DAILYRATE;
                                        objPhtrx.DAILYAMT = objPhtrx.DAILYAMT;
                                        objPhtrx.HOURLYAMT = objPhtrx.HOURLYAMT;
                                        objPhtrx.CV_AMT_EE = objPhtrx.CV_AMT_EE;
                                        objPhtrx.CV_AMT_ER = objPhtrx.CV_AMT_ER;
                                        objPhtrx.BATCH_GROUP = BATCH_GROUP;
                                        objPhtrx.TRIAL_RUN = "F";
                                        // Every allowance row is saved here; the
                                        // overwrite-recurring-allowance list is not used in this
                                        // loop.
                                        objPhtrx.Save();
                                        //To Check and Delete Recurring Non-Recurring Allowance with Status PROCESS
                                        if (objPdtrxaw.RowCount > 0)
                                            objPdtrxaw.ClearDataSet();

                                        // Same zero-amount cleanup of the matching _P_DTRXAW row
                                        // as in the default loop.
                                        if (CUSTOMIZE_COMPANY == "CHEERS")
                                        {
                                            if (objPhtrx.FREQUENCY == 0 && _PM == 0 && objPdtrxaw.LoadByKey(PERIOD, CYCLE, EMPCODE, sPaycode, objPhtrx.NO, 'F') && !sPaycode.StartsWith("&"))
                                            {
                                                objPdtrxaw.ID = objPdtrxaw.ID;
                                                objPdtrxaw.DeleteCurrentRow();
                                                objPdtrxaw.Save();
                                            }
                                        }
                                        else if (CUSTOMIZE_COMPANY == "RES")
                                        {
                                            if (objPhtrx.FREQUENCY == 0 && _PM == 0 && objPdtrxaw.LoadByKey(PERIOD, CYCLE, EMPCODE, sPaycode, objPhtrx.NO, 'F'))
                                            {
                                                objPdtrxaw.ID = objPdtrxaw.ID;
                                                objPdtrxaw.DeleteCurrentRow();
                                                objPdtrxaw.Save();
                                            }
                                        }
                                        else
                                        {
                                            if (_PM == 0 && objPdtrxaw.LoadByKey(PERIOD, CYCLE, EMPCODE, sPaycode, objPhtrx.NO, 'F') && !sPaycode.StartsWith("&"))
                                            {
                                                objPdtrxaw.ID = objPdtrxaw.ID;
                                                objPdtrxaw.DeleteCurrentRow();
                                                objPdtrxaw.Save();
                                            }
                                        }

                                        iProcessed = iProcessed + 1;
                                        if (_TEMPTRANSFER || sPaycode.Trim().ToUpper() == "UNAUTHLATE/R" || TransferByPeriodAndCycle == "1")
                                            objTempTable.DeletePerID(dTable.Rows[nRows]["ID"]);
                                        else
                                            if (CUSTOMIZE_COMPANY == "LORREVEX")
                                                objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                            else
                                                if (UserID != null && UserID.ToString() != string.Empty)
                                                    objTempTable.DeletePerTabFieldEmpNoAndUserID(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo, UserID);
                                                else
                                                    objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                    }//eOF Allowance
                                    else if (_TRANSTYPE == "SHIFT" && !string.IsNullOrEmpty(sPaycode) && objppara.LoadByKeyByProfileCode(PROFILECODE, sPaycode.Trim()))
                                    {
                                        #region SHIFT
                                        int nID = 0;
                                        try
                                        {
                                            nID = objppara.SHIFT_STATUS;
                                        }
                                        catch (Exception ex2)
                                        {
                                            throw new Exception("P_HTRX.NO variable data error. Payrollmain.cs(ln:11461). Code: " + sPaycode + " Value: " + ((objppara.SHIFT_STATUS == 0) ? " 0" : objppara.SHIFT_STATUS.ToString()) + " " + ex2.Message);
                                        }

                                        // The in-memory shift match requires the same code and
                                        // type, and a NO equal to SHIFT_STATUS.
                                        bool isPaycodeTransType = false;
                                        for (int i = 0; i < objPhtrx.RowCount; i++, objPhtrx.MoveNext())
                                        {
                                            if (objPhtrx.PAYCODE.Trim().ToUpper() == sPaycode.Trim().ToUpper() && objPhtrx.TRANSTYPE.Trim().ToUpper() == _TRANSTYPE && objPhtrx.NO == objppara.SHIFT_STATUS)
                                            {
                                                isPaycodeTransType = true;
                                                break;
                                            }
                                        }
                                        // A matched shift keeps its ID and CPF reference; NO is
                                        // set from SHIFT_STATUS below in either case.
                                        if (isPaycodeTransType)
                                        {
                                            objPhtrx.ID = objPhtrx.ID;
                                            EMPLOYER_CPF_REF = objPhtrx.CPFREFERENCE;
                                        }
                                        else
                                        {
                                            objPhtrx.AddNew();
                                        }

                                        objPhtrx.PERIOD = PERIOD;
                                        objPhtrx.CYCLE = CYCLE;
                                        objPhtrx.EMPCODE = sEmpNo;
                                        objPhtrx.PAYCODE = objppara.SHIFT_DESC;
                                        objPhtrx.NO = objppara.SHIFT_STATUS;
                                        objPhtrx.SCURR_CODE = sCurrCodeEmp;
                                        objPhtrx.DEPARTMENT = DEPARTMENT;
                                        objPhtrx.COSTCENTER = COSTCENTER;
                                        objPhtrx.CATEGORY = CATEGORY;
                                        objPhtrx.COMPANY = COMPANY;
                                        objPhtrx.TRANSTYPE = _TRANSTYPE;
                                        objPhtrx.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                        objPhtrx.CPFTYPE = objPhtrx.CPFTYPE;
                                        objPhtrx.FCURR_CODE = sCurrCode;

                                        if (objEx != null && objEx.RowCount > 0)
                                            objEx.ClearDataSet();

                                        if (!String.IsNullOrEmpty(objPhtrx.FCURR_CODE) && sCurrCode == objPhtrx.FCURR_CODE)
                                            objPhtrx.EXCHANGE_RATE = 1; // BASECURR
                                        else if (dTable.Rows[nRows]["EXRATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.EXCHANGE_RATE = Convert.ToDouble(dTable.Rows[nRows]["EXRATE"].ToString().Trim());
                                            }
                                            catch (Exception ex5)
                                            {
                                                throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11503). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["EXRATE"] != null) ? dTable.Rows[nRows]["EXRATE"].ToString() : " null") + " " + ex5.Message);
                                            }
                                        }
                                        else if (dTable.Rows[nRows]["CURR_CODE"] != null && objEx.LoadByKey(sCurrCode, dTable.Rows[nRows]["CURR_CODE"].ToString(), PERIOD))
                                            objPhtrx.EXCHANGE_RATE = objEx.EX_RATE;
                                        else
                                            objPhtrx.EXCHANGE_RATE = objPhtrx.EXCHANGE_RATE;
                                        objPhtrx.FAMOUNT_EE = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_EE;
                                        objPhtrx.FAMOUNT_ER = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_ER;

                                        double rate;
                                        try //Global Try for RATE
                                        {
                                            rate = Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString());
                                        }
                                        catch (Exception ex1)
                                        {
                                            throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11521). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["RATE"] != null) ? dTable.Rows[nRows]["RATE"].ToString() : " null") + " " + ex1.Message);
                                        }
                                        if (dTable.Rows[nRows]["RATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float) && Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString()) != 0)
                                            objPhtrx.RATE = Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString().Trim());
                                        else
                                            objPhtrx.RATE = objPhtrx.RATE;
                                        if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.FREQUENCY = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim());
                                            }
                                            catch (Exception ex2)
                                            {
                                                throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11536). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.FREQUENCY = 0;

                                        // Example: 2 shifts at 25 give 50; BASIC takes VALUE_EE
                                        // instead.
                                        if (sPaycode.Trim().ToUpper() != "BASIC" && objPhtrx.FREQUENCY != 0 && objPhtrx.RATE != 0)
                                            objPhtrx.AMT_EE = objPhtrx.FREQUENCY * objPhtrx.RATE;
                                        else if (dTable.Rows[nRows]["VALUE_EE"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                            }
                                            catch (Exception ex3)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11551). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_EE"] != null) ? dTable.Rows[nRows]["VALUE_EE"].ToString() : " null") + " " + ex3.Message);
                                            }
                                        }
                                        else objPhtrx.AMT_EE = 0;

                                        if (dTable.Rows[nRows]["VALUE_ER"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_ER = Convert.ToDouble(dTable.Rows[nRows]["VALUE_ER"].ToString());
                                            }
                                            catch (Exception ex4)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11564). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_ER"] != null) ? dTable.Rows[nRows]["VALUE_ER"].ToString() : " null") + " " + ex4.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.AMT_ER = 0;
                                        objLib = new Library();

                                        if (COUNTRY == "INDONESIA")
                                        {
                                            objPhtrx.AMT_EE = Math.Round(objPhtrx.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                        }
                                        else
                                        {
                                            objPhtrx.AMT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.AMT_EE, 8), 2);
                                        }

                                        objPhtrx.FACTOR = objPhtrx.FACTOR;
                                        objPhtrx.OT_TYPE = objPhtrx.OT_TYPE;
                                        objPhtrx.DESCR = objPhtrx.DESCR;
                                        objPhtrx.DAY = objPhtrx.DAY;
                                        objPhtrx.HOUR = objPhtrx.HOUR;
                                        objPhtrx.HOURLYRATE = objPhtrx.HOURLYRATE;
                                        objPhtrx.DAILYRATE = objPhtrx.DAILYRATE;
                                        objPhtrx.DAILYAMT = objPhtrx.DAILYAMT;
                                        objPhtrx.HOURLYAMT = objPhtrx.HOURLYAMT;
                                        objPhtrx.CV_AMT_EE = objPhtrx.CV_AMT_EE;
                                        objPhtrx.CV_AMT_ER = objPhtrx.CV_AMT_ER;
                                        objPhtrx.BATCH_GROUP = BATCH_GROUP;
                                        objPhtrx.TRIAL_RUN = "F";
                                        objPhtrx.Save();
                                        iProcessed = iProcessed + 1;
                                        if (_TEMPTRANSFER || sPaycode.Trim().ToUpper() == "UNAUTHLATE/R" || TransferByPeriodAndCycle == "1")
                                            objTempTable.DeletePerID(dTable.Rows[nRows]["ID"]);
                                        else
                                            if (CUSTOMIZE_COMPANY == "LORREVEX")
                                                objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                            else
                                                if (UserID != null && UserID.ToString() != string.Empty)
                                                    objTempTable.DeletePerTabFieldEmpNoAndUserID(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo, UserID);
                                                else
                                                    objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                        if (objppara.RowCount > 0)
                                            objppara.ClearDataSet();
                                        #endregion //eOF shift
                                    }//eOF shift
                                    else if (CodeInWages(sPaycode.Trim().ToUpper()))
                                    {
                                        #region WAGES
                                        // Wage codes are matched in memory on code and type only.
                                        bool isPaycodeTransType = false;
                                        for (int i = 0; i < objPhtrx.RowCount; i++, objPhtrx.MoveNext())
                                        {
                                            if (objPhtrx.PAYCODE.Trim().ToUpper() == sPaycode.Trim().ToUpper() && objPhtrx.TRANSTYPE.Trim().ToUpper() == _TRANSTYPE)
                                            {
                                                isPaycodeTransType = true;
                                                break;
                                            }
                                        }
                                        if (isPaycodeTransType)
                                        {
                                            objPhtrx.ID = objPhtrx.ID;
                                            EMPLOYER_CPF_REF = objPhtrx.CPFREFERENCE;
                                        }
                                        else
                                        {
                                            objPhtrx.AddNew();
                                        }
                                        objPhtrx.PERIOD = PERIOD;
                                        objPhtrx.CYCLE = CYCLE;
                                        objPhtrx.EMPCODE = sEmpNo;
                                        objPhtrx.PAYCODE = sPaycode;
                                        // NO is -69 for ALLOW-type wage codes and comes from GetNO
                                        // otherwise.
                                        if (_TRANSTYPE == "ALLOW")
                                            objPhtrx.NO = -69; //For conversion
                                        else
                                            objPhtrx.NO = GetNO(sPaycode, PROFILECODE, _TRANSTYPE);

                                        objPhtrx.SCURR_CODE = LOCAL_CURR_CODE;
                                        objPhtrx.DEPARTMENT = DEPARTMENT;
                                        objPhtrx.COSTCENTER = COSTCENTER;
                                        objPhtrx.CATEGORY = CATEGORY;
                                        objPhtrx.COMPANY = COMPANY;
                                        objPhtrx.TRANSTYPE = _TRANSTYPE;
                                        objPhtrx.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                        objPhtrx.CPFTYPE = objPhtrx.CPFTYPE;
                                        if (dTable.Rows[nRows]["CURR_CODE"] != null)
                                            objPhtrx.FCURR_CODE = dTable.Rows[nRows]["CURR_CODE"].ToString().Trim();
                                        else
                                            objPhtrx.FCURR_CODE = objPhtrx.FCURR_CODE;

                                        if (objEx != null && objEx.RowCount > 0)
                                            objEx.ClearDataSet();

                                        // Exchange rate from the staged currency, as in the
                                        // default wage branch.
                                        if (!String.IsNullOrEmpty(objPhtrx.FCURR_CODE) && sCurrCode == objPhtrx.FCURR_CODE)
                                            objPhtrx.EXCHANGE_RATE = 1; // BASECURR
                                        else if (dTable.Rows[nRows]["EXRATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.EXCHANGE_RATE = Convert.ToDouble(dTable.Rows[nRows]["EXRATE"].ToString().Trim());
                                            }
                                            catch (Exception ex5)
                                            {
                                                throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11650). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["EXRATE"] != null) ? dTable.Rows[nRows]["EXRATE"].ToString() : " null") + " " + ex5.Message);
                                            }
                                        }
                                        else if (dTable.Rows[nRows]["CURR_CODE"] != null && objEx.LoadByKey(sCurrCode, dTable.Rows[nRows]["CURR_CODE"].ToString(), PERIOD))
                                            objPhtrx.EXCHANGE_RATE = objEx.EX_RATE;
                                        else
                                            objPhtrx.EXCHANGE_RATE = objPhtrx.EXCHANGE_RATE;

                                        objPhtrx.FAMOUNT_EE = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_EE;
                                        objPhtrx.FAMOUNT_ER = objPhtrx.EXCHANGE_RATE * objPhtrx.AMT_ER;
                                        if (dTable.Rows[nRows]["RATE"] != null && objLib.isNumeric(dTable.Rows[nRows]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.RATE = Convert.ToDouble(dTable.Rows[nRows]["RATE"].ToString().Trim());
                                            }
                                            catch (Exception ex1)
                                            {
                                                throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11668). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["RATE"] != null) ? dTable.Rows[nRows]["RATE"].ToString() : " null") + " " + ex1.Message);
                                            }
                                        }
                                        else objPhtrx.RATE = 0;

                                        if (dTable.Rows[nRows]["FREQUENCY"] != null && objLib.isNumeric(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.FREQUENCY = Convert.ToDouble(dTable.Rows[nRows]["FREQUENCY"].ToString().Trim());
                                                // ImportBasicFrequency is recorded the same way as
                                                // in the default loop.
                                                if (IsComputeBasic == CYCLE && sPaycode == "BASIC")
                                                {
                                                    // store basic frequency based on table_ref entry
                                                    ImportBasicFrequency = objPhtrx.FREQUENCY;
                                                }
                                            }
                                            catch (Exception ex2)
                                            {
                                                throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11681). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["FREQUENCY"] != null) ? dTable.Rows[nRows]["FREQUENCY"].ToString() : " null") + " " + ex2.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.FREQUENCY = 0;

                                        if (sPaycode.Trim().ToUpper() != "BASIC" && objPhtrx.FREQUENCY != 0 && objPhtrx.RATE != 0)
                                            objPhtrx.AMT_EE = objPhtrx.FREQUENCY * objPhtrx.RATE;
                                        else if (dTable.Rows[nRows]["VALUE_EE"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_EE = Convert.ToDouble(dTable.Rows[nRows]["VALUE_EE"].ToString());
                                            }
                                            catch (Exception ex3)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11696). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_EE"] != null) ? dTable.Rows[nRows]["VALUE_EE"].ToString() : " null") + " " + ex3.Message);
                                            }
                                        }
                                        else objPhtrx.AMT_EE = 0;

                                        if (dTable.Rows[nRows]["VALUE_ER"] != null && objLib.isNumeric(dTable.Rows[nRows]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objPhtrx.AMT_ER = Convert.ToDouble(dTable.Rows[nRows]["VALUE_ER"].ToString());
                                            }
                                            catch (Exception ex4)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11709). Code: " + sPaycode + " Value: " + ((dTable.Rows[nRows]["VALUE_ER"] != null) ? dTable.Rows[nRows]["VALUE_ER"].ToString() : " null") + " " + ex4.Message);
                                            }
                                        }
                                        else
                                            objPhtrx.AMT_ER = 0;

                                        objLib = new Library();
                                        // Wage amounts are rounded to 2 places for every country.
                                        objPhtrx.AMT_EE = objLib.FltRound(objLib.FltRound(objPhtrx.AMT_EE, 8), 2);
                                        objPhtrx.FACTOR = objPhtrx.FACTOR;
                                        objPhtrx.OT_TYPE = objPhtrx.OT_TYPE;
                                        objPhtrx.DESCR = objPhtrx.DESCR;
                                        objPhtrx.DAY = objPhtrx.DAY;
                                        objPhtrx.HOUR = objPhtrx.HOUR;
                                        objPhtrx.HOURLYRATE = objPhtrx.HOURLYRATE;
                                        objPhtrx.DAILYRATE = objPhtrx.DAILYRATE;
                                        objPhtrx.DAILYAMT = objPhtrx.DAILYAMT;
                                        objPhtrx.HOURLYAMT = objPhtrx.HOURLYAMT;
                                        objPhtrx.CV_AMT_EE = objPhtrx.CV_AMT_EE;
                                        objPhtrx.CV_AMT_ER = objPhtrx.CV_AMT_ER;
                                        objPhtrx.BATCH_GROUP = BATCH_GROUP;
                                        objPhtrx.TRIAL_RUN = "F";
                                        objPhtrx.Save();
                                        iProcessed = iProcessed + 1;
                                        if (_TEMPTRANSFER || sPaycode.Trim().ToUpper() == "UNAUTHLATE/R" || TransferByPeriodAndCycle == "1")
                                            objTempTable.DeletePerID(dTable.Rows[nRows]["ID"]);
                                        else
                                            if (CUSTOMIZE_COMPANY == "LORREVEX")
                                                objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                            else
                                                if (UserID != null && UserID.ToString() != string.Empty)
                                                    objTempTable.DeletePerTabFieldEmpNoAndUserID(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo, UserID);
                                                else
                                                    objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                        #endregion //eOF Wages
                                    }//eOF Wages
                                    else if (!string.IsNullOrEmpty(sPaycode) && sPaycode.Trim().ToUpper() == "PAYCODE")
                                    {
                                        // The "PAYCODE" entry is only removed from staging.
                                        if (_TEMPTRANSFER || sPaycode.Trim().ToUpper() == "UNAUTHLATE/R" || TransferByPeriodAndCycle == "1")
                                            objTempTable.DeletePerID(dTable.Rows[nRows]["ID"]);
                                        else
                                            if (CUSTOMIZE_COMPANY == "LORREVEX")
                                                objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                            else
                                                if (UserID != null && UserID.ToString() != string.Empty)
                                                    objTempTable.DeletePerTabFieldEmpNoAndUserID(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo, UserID);
                                                else
                                                    objTempTable.DeletePerTabFieldEmpNo(dTable.Rows[nRows]["TABLE_NAME"].ToString().Trim(), dTable.Rows[nRows]["FIELD"].ToString().Trim(), sEmpNo);
                                    }
                                    else
                                    {
                                        // Unknown codes stay staged with a message, raise
                                        // _INOTPROCESSED and are logged.
                                        objTempTable.UpdateMessagePerID(dTable.Rows[nRows]["ID"], "CODE TYPE DOESN'T EXIST.");
                                        this._INOTPROCESSED++;
                                        objMessageLog.LogThis("ERROR: '" + sPaycode + "' CODE TYPE INVALID! EMPCODE=" + sEmpNo, 0, "PAYROLLMAIN.CS",
                                            PERIOD, CYCLE, "SYSTEM-TABLE_REF", "PROCESS");
                                    }
                                }
                                // Reimbursement status update, the same as in the default loop.
                                if (CTYPE == "REIMB") // update transfer status for Reimbursement
                                {
                                    objTempTable.UpdateReimbursementStatus(PERIOD, CYCLE, "Paid", ResponderComment, EMP_NO, sPaycode);
                                }
                            }
                            catch (Exception ex5)
                            {
                                // Records the failure on the row's staging entry and in the log,
                                // then goes on to the next row.
                                objTempTable.UpdateMessagePerID(dTable.Rows[nRows]["ID"], ex5.Message.ToString());//Native ID
                                objMessageLog.LogThis(ex5.Message + " EMPCODE: " + sEmpNo, 0, "PAYROLLMAIN.CS",
                                PERIOD, CYCLE, "SYSTEM-TABLE_REF", "PROCESS");
                            }
                        }

                        
                    }
                    
                }

                // update NPL return to original
                if (iCheeringUnauthCount > 1)
                    NPL_RATE_TYPE = "CL";

                // After the loops, NPL_RATE_TYPE follows the count: more than one classified
                // UNAUTHLATE/R row gives "CL", none clears it, and exactly one keeps the "C" or
                // "L" set for that row.
                if (iCheeringUnauthCount == 0)
                    NPL_RATE_TYPE = "";

                // bnRet becomes true once staging is done; an exception from the payroll run below
                // sets it back to false in the outer catch.
                bnRet = true;
                sb.Append(SetLog("Transfer"));
                // ProcessedEmployees is saved and restored around the payroll run, so any change
                // the run makes to that counter does not survive this call.
                int iProcessNo = this.ProcessedEmployees;
                // _RECALNETTWAGE is set before every payroll run started by a transfer.
                _RECALNETTWAGE = true;
                _E_SETUP0 objE_Setup02 = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
                // import_only_no_reprocess set to "1" clears _RELOADBASIC; a missing key or any
                // other value sets it.
                bool bo = objE_Setup02.LoadByKey("ePayroll", "import_only_no_reprocess");
                if (bo && objE_Setup02.VALUE != null && objE_Setup02.VALUE.Trim() == "1")
                    _RELOADBASIC = false;
                else
                    _RELOADBASIC = true;
                // Import mode is switched off on objPhtrx before the payroll run.
                objPhtrx.Is_Import = "F";
                // Casual runs clear both _RELOADBASIC and _TRANSFERBASIC, whatever the settings
                // above chose.
                if (CTYPE == "CASUAL")
                {
                    _RELOADBASIC = false;
                    _TRANSFERBASIC = false;
                }
                // Cycle "B" runs ProcessBonus with CTYPE "BONUS", cycle "S" runs Process with
                // CTYPE "SPECIAL", and any other cycle runs Process with CTYPE unchanged. CYCLE is
                // trimmed but not upper-cased, so "b" goes to Process.
                if (CYCLE.Trim() == "B")
                {
                    CTYPE = "BONUS";
                    this.ProcessBonus(EMP_NO);
                }
                else if (CYCLE.Trim() == "S")
                {
                    CTYPE = "SPECIAL";
                    this.Process(EMP_NO);
                }
                else this.Process(EMP_NO);
                this.ProcessedEmployees = iProcessNo;
                // When the run set _bSkipProcess and an employee record is held, Clear_Modify is
                // called with that record; a failure there is only logged and does not change the
                // result.
                if (this._bSkipProcess && drTable != null)
                {
                    try
                    {
                        this.Clear_Modify(drTable);
                    }
                    catch (Exception ex5)
                    {
                        objMessageLog.LogThis(ex5.Message + " EMPCODE: " + sEmpNo, 0, "PAYROLLMAIN.CS",
                        PERIOD, CYCLE, "SYSTEM-TABLE_REF", "PROCESS");
                    }
                }
                // The normal OT counters are cleared after each transfer.
                this._NORMAL_OT10C = 0;
                this._NORMAL_OT15C = 0;
                this._NORMAL_OT20C = 0;
                // EmployerCpfRefExisting is cleared at the end of each pass that reaches this
                // point.
                EmployerCpfRefExisting = "";
                
            }
            catch (Exception ex5)
            {
                // Any exception not caught per row ends up here: a missing OT setup, a failing
                // setting or staging load, or a payroll run error. It is logged with the last
                // employee number and the result is false. This method neither commits nor rolls
                // back the transaction.
                string sErrorMsg = ex5.Message.ToString();
                bnRet = false;
                objMessageLog.LogThis(sErrorMsg + " EMPCODE: " + sEmpNo, 0, "PAYROLLMAIN.CS",
                PERIOD, CYCLE, "SYSTEM-TABLE_REF", "PROCESS");
            }
            objCategory = null;
            return bnRet;
        }
    }
}
