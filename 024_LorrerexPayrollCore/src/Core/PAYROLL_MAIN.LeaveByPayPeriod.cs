/*
 * Prepares one employee's leave transactions for the pay run in PERIOD and CYCLE. It works out a
 * reference window and progression date, releases leave rows inside that window by blanking their
 * pay period and cycle, and then tags the rows not yet processed with a C_L_TYPE code. The helpers
 * read period boundaries through Com.CalculateCrossPeriods and then call it again with PERIOD, so
 * Com ends on the current period. The other methods recompute the lieu balance in a termination
 * month, run the OT ceiling check, build a table of processed NPL rows with their period dates,
 * and delete an employee's P_HTRX, YTDEMPL and BANKTRX rows before bulk-copying a supplied DataSet
 * in. State is shared through fields of the partial class: Com holds period dates, GRP and
 * AllLeaves hold allowance mappings, and the _RELOADBASIC and _RECALC flags gate every release
 * step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.Engine.Leave;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {

        /// <summary>
        /// Connection whose dbConn and dbTrans are used by DeleteTransactionTableWhenErrorCatch, so
        /// its deletes and bulk copies share one transaction.
        /// </summary>
        private myDBConnect DBCONNECT;


        /// <summary>
        /// Only the value "1" is tested; it selects the branch that releases processed NPL rows and
        /// removes the matching leave entries through _P_HTRX, except for HIP.
        /// </summary>
        public string ReprocessWithLeavTrx { get; set; }


        /// <summary>
        /// Passed to ExecuteOTMax and not used otherwise in this file.
        /// </summary>
        private string _EMPLOYER_CPF_REF;

        /// <summary>
        /// Its AllowanceLeaveMapped dictionary is keyed by allowance code, with the same code as
        /// the value; ProcessLeaveByPayPeriod fills it and may clear it.
        /// </summary>
        private GROSSRATEPAY GRP;
        /// <summary>
        /// Supplies period start, mid and end dates, the pay group and cross-period calculations;
        /// CalculateCrossPeriods changes its period, so the helpers point it back at PERIOD
        /// afterwards.
        /// </summary>
        private COMPUTATIONS Com;




        /// <summary>
        /// Runs three phases in a fixed order: find the reference dates, release rows in the
        /// window, then tag the unprocessed rows. The tagging load uses the NplRefDateE worked out
        /// by the earlier phases as its bound, so the order cannot be changed.
        /// </summary>
        public void ProcessLeaveByPayPeriod()
        {
            // Becomes true only when a pay-effective row with a positive INCREMENT_AMT is found;
            // it decides between "C" and "N" and enables "O" in the tagging loop.
            Boolean isInsertIntoIncrUpdateDate = false;
            DateTime NplRefDateS = DEFAULT_DATE;
            DateTime NplRefDateE = DEFAULT_DATE;
            // The defaults come from the run's PROGRESSIONDATE and PAYMENTDATE and are replaced
            // only when pay-effective rows load.
            DateTime NplRefProgDate = PROGRESSIONDATE;
            DateTime NplRefPayDateMat = PAYMENTDATE;
            #region Get PaymentDate Reference Date For NPL 
            _EMP_PROS PROL = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            // When rows load, the first row's PROGRESSION_DATE serves as a fallback, and the scan
            // then takes the progression and pay-effective dates of the first row with a positive
            // increment, stepping over rows with zero increment.
            if (PROL.LoadNearestFilterPayEffectiveWithNoResignedCode(EMPCODE, Com.PERIODENDDATE))
                #region For Company that have Month Cycle only - Normal Logic
            {
                NplRefProgDate = PROL.PROGRESSION_DATE;
                PROL.Rewind();
                for (int c = 0; c < PROL.RowCount; c++)
                    if (PROL.INCREMENT_AMT > 0D) // just check the amount, not considering begin end of the date that had been paid
                    {
                        NplRefProgDate = PROL.PROGRESSION_DATE;
                        NplRefPayDateMat = PROL.PAY_EFFECTIVE_DATE;
                        isInsertIntoIncrUpdateDate = true;
                        break;
                    }
                    else
                        PROL.MoveNext();   //case where last pay effective date is the same as current (eg. this pay have same salary coz no ot was worked)
            }
            #endregion
            #region For Company CYCLE BI-MONTH - NPL Deduct At LAST Pay Period
            else
            if (NplRefPayDateMat < DEFAULT_DATE)
            {
                NplRefPayDateMat = DEFAULT_DATE;
                NplRefProgDate = DEFAULT_DATE;
            }
            #endregion
            PROL = null;
            #endregion

            #region Get Exact Dates From The Transaction Log By Period

            _PGRP_TRX PGRP = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
            // "AC" and "NH" employees read their period dates from the "LEAVE" pay group; any
            // other status uses Com.PAY_GROUP.
            string PAY_GROUP = "LEAVE";
            if (EMPSTATUS != "AC" && EMPSTATUS != "NH") PAY_GROUP = Com.PAY_GROUP; //why should get cycle date from leave, isit it bend or effected the cycle date

            // The stored pay-group row is used when one exists for the period. Otherwise the
            // computed Com dates are used. In both cases a semi-monthly "M" cycle ends the window
            // at the mid date, except for "LORREVEX".
            if (PGRP.LoadByKey(PAY_GROUP, PERIOD))
            {
                NplRefDateS = PGRP.START_DATE;
                NplRefDateE = PGRP.END_DATE;
                if (CYCLE == "M" && IS_SEMI_MTH == "T" && this.CUSTOMIZE_COMPANY != "LORREVEX")
                    NplRefDateE = PGRP.MID_DATE;
            }
            else
            {
                NplRefDateS = Com.PERIODSTARTDATE;
                NplRefDateE = Com.PERIODENDDATE;
                if (CYCLE == "M" && IS_SEMI_MTH == "T" && this.CUSTOMIZE_COMPANY != "LORREVEX")
                    NplRefDateE = Com.PERIODMIDDATE;
            }
            PGRP = null;
            #endregion
            #region Reset Transaction
            _LEAV_TRX LEAV = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            // Branch order matters: the LORREVEX employment-type list is tested first, then
            // LORREVEX semi-monthly, and only other companies reach the ReprocessWithLeavTrx and
            // _KEEP_USER_NPL rules.
            if (CUSTOMIZE_COMPANY == "LORREVEX" && (EmploymentType == "HRRT" || EmploymentType == "HRCO" || EmploymentType == "HRNC" || EmploymentType == "HRFM" || EmploymentType == "HRGE"))
            {
                // For these employment types under "LORREVEX", a monthly cycle always ends the release
                // window at the mid date, even when IS_SEMI_MTH is not "T".
                if (CYCLE == "M") NplRefDateE = Com.PERIODMIDDATE;

                // The codes are joined with quote-comma-quote and have no outer quotes, the same
                // shape in which AllowCode is built below.
                string LeaveCodeStr = "ANNU','HOSP','SICK','COMP','MATE','EMATE','CHILDLVE','ACHILD','PATE','SPATE','ECHILD','LOAQ";
                // Releasing a row means blanking PAY_PERIOD and PAY_CYCLE and saving it with
                // Save(1); only rows dated on or before NplRefDateE are released, and later rows
                // keep their assignment.
                if (this._RELOADBASIC && !this._RECALC && LEAV.LoadByKeyAndLeaveCode(EMPCODE, LeaveCodeStr, PERIOD, CYCLE))
                {
                    LEAV.Rewind();

                    for (Int32 p = 0; p < LEAV.RowCount; p++)
                    {
                        if (LEAV.DATE <= NplRefDateE)
                        {
                            LEAV.AUTOID = LEAV.AUTOID;
                            LEAV.PAY_PERIOD = "";
                            LEAV.PAY_CYCLE = "";
                            LEAV.Save(1);
                        }
                        LEAV.MoveNext();
                    }
                    _P_HTRX HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                    // After the release, the employee's leave entries for this cycle, period and
                    // batch group are removed through _P_HTRX.
                    HTRX.DeleteLeavesDirect1(EMPCODE, CYCLE, PERIOD, BATCH_GROUP);
                }
            }
            else if (CUSTOMIZE_COMPANY == "LORREVEX" && IS_SEMI_MTH == "T")
            {
                // Same release as the branch above, but over rows loaded by LoadByKeyNPLProcessed
                // instead of a fixed code list.
                if (this._RELOADBASIC && !this._RECALC && LEAV.LoadByKeyNPLProcessed(EMPCODE, PERIOD, CYCLE))
                {
                    LEAV.Rewind();

                    for (Int32 p = 0; p < LEAV.RowCount; p++)
                    {
                        if (LEAV.DATE <= NplRefDateE)
                        {
                            LEAV.AUTOID = LEAV.AUTOID;
                            LEAV.PAY_PERIOD = "";
                            LEAV.PAY_CYCLE = "";
                            LEAV.Save(1);
                        }
                        LEAV.MoveNext();
                    }
                    _P_HTRX HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                    HTRX.DeleteLeavesDirect1(EMPCODE, CYCLE, PERIOD, BATCH_GROUP);
                }
            }
            else
            {
                //deleting the Leave Transaction which are Calculating NPL
                if (this.ReprocessWithLeavTrx == "1")
                {
                    if (CUSTOMIZE_COMPANY == "DXESG")
                    {
                        if (this._RELOADBASIC && !this._RECALC && LEAV.LoadByKeyNPLProcessed(EMPCODE, PERIOD, CYCLE))
                        {
                            // The flags record which of NPL, NPLHOUR and ABSENT appeared among the
                            // released rows, so only those leave types are deleted from P_HTRX; if
                            // none appeared, no P_HTRX delete runs.
                            bool bNPLDay, bNPLHour, bNegativeLeave;
                            bNPLDay = false; bNPLHour = false; bNegativeLeave = false;

                            LEAV.Rewind();

                            for (Int32 p = 0; p < LEAV.RowCount; p++)
                            {
                                if (LEAV.DATE <= NplRefDateE)
                                {
                                    LEAV.AUTOID = LEAV.AUTOID;
                                    LEAV.PAY_PERIOD = "";
                                    LEAV.PAY_CYCLE = "";
                                    LEAV.Save(1);

                                    if (LEAV.LEAVE_CODE == "NPL") bNPLDay = true;
                                    else if (LEAV.LEAVE_CODE == "NPLHOUR") bNPLHour = true;
                                    else if (LEAV.LEAVE_CODE == "ABSENT") bNegativeLeave = true;
                                }
                                LEAV.MoveNext();
                            }
                            _P_HTRX HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                            if (bNPLDay) HTRX.DeleteLeavesDirect1(EMPCODE, CYCLE, PERIOD, BATCH_GROUP, "NPL_DAY");
                            if (bNPLHour) HTRX.DeleteLeavesDirect1(EMPCODE, CYCLE, PERIOD, BATCH_GROUP, "NPL_HOUR");
                            if (bNegativeLeave) HTRX.DeleteLeavesDirect1(EMPCODE, CYCLE, PERIOD, BATCH_GROUP,"ABSENT"); 
                        }
                    }
                    else
                    {
                        if (this._RELOADBASIC && !this._RECALC && LEAV.LoadByKeyNPLProcessed(EMPCODE, PERIOD, CYCLE))
                        {
                            LEAV.Rewind();

                            for (Int32 p = 0; p < LEAV.RowCount; p++)
                            {
                                if (LEAV.DATE <= NplRefDateE)
                                {
                                    // For HIP, NPL and ABSENT rows are not released; calling
                                    // MoveNext before continue keeps the cursor in step with p,
                                    // because the loop's own MoveNext is skipped.
                                    if ((LEAV.LEAVE_CODE.Trim() == "NPL" || LEAV.LEAVE_CODE.Trim() == "ABSENT") && CUSTOMIZE_COMPANY == "HIP")
                                    {
                                        LEAV.MoveNext();
                                        continue; // skip code don't delete base on frequency
                                    }
                                    LEAV.AUTOID = LEAV.AUTOID;
                                    LEAV.PAY_PERIOD = "";
                                    LEAV.PAY_CYCLE = "";
                                    LEAV.Save(1);
                                }
                                LEAV.MoveNext();
                            }
                            //update source
                            if (CUSTOMIZE_COMPANY != "HIP")
                            {
                                // HIP keeps its P_HTRX leave entries; every other company in this
                                // branch has them deleted.
                                _P_HTRX HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                                HTRX.DeleteLeavesDirect1(EMPCODE, CYCLE, PERIOD, BATCH_GROUP);
                            }
                        }
                    }
                }
                else if (!this._KEEP_USER_NPL)
                {
                    // When user NPL is not kept and reprocessing is not requested, other leave
                    // rows are released, but NPL, NPLHOUR and ABSENT rows stay assigned and P_HTRX
                    // is not touched.
                    if (this._RELOADBASIC && !this._RECALC && LEAV.LoadByKeyNPLProcessed(EMPCODE, PERIOD, CYCLE))
                    {
                        LEAV.Rewind();

                        for (Int32 p = 0; p < LEAV.RowCount; p++)
                        {
                            if (LEAV.DATE <= NplRefDateE)
                            {
                                if (LEAV.LEAVE_CODE.Trim() == "NPL" || LEAV.LEAVE_CODE.Trim() == "NPLHOUR" || LEAV.LEAVE_CODE.Trim() == "ABSENT")
                                {
                                    LEAV.MoveNext();
                                    continue; // skip code don't delete base on frequency
                                }
                                LEAV.AUTOID = LEAV.AUTOID;
                                LEAV.PAY_PERIOD = "";
                                LEAV.PAY_CYCLE = "";
                                LEAV.Save(1);
                            }
                            LEAV.MoveNext();
                        }
                    }
                }
            }
            //Only reset Allowance Transaction for Allowance Code with Leave Category - ALLOWANCE
            _CODETABLE CT = new _CODETABLE(CONNECTIONS, TRANSACTIONS);
            // Codes are collected as "A','B','" and the trailing three characters are dropped
            // later; for example, codes ALW1 and ALW2 give "ALW1','ALW2','" and then
            // "ALW1','ALW2".
            String AllowCode = "";
            if (CT.LoadAllowanceCodeFromLeaveCategory())
            {
                CT.Rewind();
                for (Int32 p = 0; p < CT.RowCount; p++)
                {
                    AllowCode = AllowCode + CT.CODE + "','";

                    if (AllLeaves.AllowanceLeaveMapped.Count > 0)
                    {
                        String strAllowMappedTemp = string.Empty;
                        // A key that is absent reads as empty, so the entry is set for a new key. It also
                        // is set when the stored value differs from ALLOW_CODE. When the stored
                        // value already equals ALLOW_CODE, nothing is changed.
                        if (AllLeaves.AllowanceLeaveMapped.ContainsKey(CT.CODE.ToUpper().Trim()))
                            strAllowMappedTemp = AllLeaves.AllowanceLeaveMapped[CT.CODE.ToUpper().Trim()].ToString();
                        if (strAllowMappedTemp.ToUpper().Trim() != CT.ALLOW_CODE.ToUpper().Trim())
                            AllLeaves.AllowanceLeaveMapped[CT.CODE.ToUpper().Trim()] = CT.ALLOW_CODE.ToUpper().Trim();
                    }
                    else
                    {
                        // When the map is empty, Add is called directly, so the first code seeds
                        // it.
                        AllLeaves.AllowanceLeaveMapped.Add(CT.CODE.ToUpper().Trim(), CT.ALLOW_CODE.ToUpper().Trim());
                    }

                    // A code already present maps to itself, so the comparison finds it equal and
                    // it is not added again.
                    if (GRP.AllowanceLeaveMapped.Count > 0)
                    {
                        String strAllowCodeTemp = string.Empty;
                        if (GRP.AllowanceLeaveMapped.ContainsKey(CT.ALLOW_CODE.ToUpper().Trim()))
                            strAllowCodeTemp = GRP.AllowanceLeaveMapped[CT.ALLOW_CODE.ToUpper().Trim()].ToString();
                        if (strAllowCodeTemp.ToUpper().Trim() != CT.ALLOW_CODE.ToUpper().Trim())
                            GRP.AllowanceLeaveMapped.Add(CT.ALLOW_CODE.ToUpper().Trim(), CT.ALLOW_CODE.ToUpper().Trim());
                    }
                    else
                    {
                        GRP.AllowanceLeaveMapped.Add(CT.ALLOW_CODE.ToUpper().Trim(), CT.ALLOW_CODE.ToUpper().Trim());
                    }
                    CT.MoveNext();
                }
            }
            // If no codes were collected, AllowCode stays empty and the allowance release below is
            // skipped.
            AllowCode = ((AllowCode.Length > 0) ? AllowCode.Substring(0, AllowCode.Length - 3) : "");
            if (this._RELOADBASIC && !this._RECALC && AllowCode != string.Empty)
            {
                // Clearing the earlier load keeps rows from the NPL release out of this reload.
                if (LEAV.RowCount > 0) LEAV.ClearDataSet();
                if (LEAV.LoadByKeyAndLeaveCode(EMPCODE, AllowCode, PERIOD, CYCLE))
                {
                    LEAV.Rewind();
                    for (Int32 p = 0; p < LEAV.RowCount; p++)
                    {
                        if (LEAV.DATE <= NplRefDateE)
                        {
                            LEAV.AUTOID = LEAV.AUTOID;
                            LEAV.PAY_PERIOD = "";
                            LEAV.PAY_CYCLE = "";
                            LEAV.Save(1);
                        }
                        LEAV.MoveNext();
                    }
                }
                // LeaveCodeMapped is set to the joined codes whether or not any leave rows were
                // found.
                AllLeaves.LeaveCodeMapped = AllowCode;
            }

            if (LEAV.RowCount > 0) LEAV.ClearDataSet();
            // Loads the rows not yet processed up to NplRefDateE; the window is then reset to
            // Com's period dates for tagging, and a semi-monthly "M" cycle ends at the mid date
            // for every company.
            if (LEAV.LoadByKeyNPLNotProcessWithWithoutType(EMPCODE, AllowCode, NplRefDateE))
            {
                NplRefDateS = Com.PERIODSTARTDATE;
                NplRefDateE = Com.PERIODENDDATE;
                if (CYCLE == "M" && IS_SEMI_MTH == "T") NplRefDateE = Com.PERIODMIDDATE;
                // Becomes true once any row has a code other than NPL, NPLHOUR, ABSENT or NSP.
                Boolean isNPLAlreadyProcessed = false;
                for (int p = 0; p < LEAV.RowCount; p++)
                {
                    // Rows inside the period get "C" unless they fall before the progression date
                    // after an increment was found, which gives "N". Example: with the period
                    // starting on the 1st and a progression on the 15th after an increment, leave
                    // on the 10th is "N" and leave on the 20th is "C".
                    if (LEAV.DATE >= NplRefDateS)
                    {
                        if (LEAV.DATE >= NplRefProgDate)
                            LEAV.C_L_TYPE = "C";   //current period pay
                        else
                            if (isInsertIntoIncrUpdateDate == false)
                            LEAV.C_L_TYPE = "C";     //cycle that no increment or increment pay start at 1st of the month               
                        else
                            LEAV.C_L_TYPE = "N";   //current pay period NPL with increment pay.
                    }
                    else
                    {
                        Dictionary<String, DateTime> temp_dic = new Dictionary<String, DateTime>();
                        // Rows before the period are compared with LASTPERIOD's start, fetched
                        // again for each row; a conversion failure is rethrown with the inner
                        // message appended.
                        temp_dic = Com.GetDatePeriods(EMPCODE, LASTPERIOD);
                        DateTime? PERIODSTARTX = null;
                        try
                        {
                            PERIODSTARTX = Convert.ToDateTime(temp_dic["PERIODSTART"].ToString());
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Com.PERIODSTART variable data error. Payrollmain.cs(ln:13689). " + ex.Message);
                        }

                        // Rows older than the last period get a blank type, or "X" for a
                        // semi-monthly "M" cycle or when CYCLE equals NplCycle. Rows within the
                        // last period get "O" only when an increment exists, the row is on or
                        // after the progression date, and the pay-effective date falls in the
                        // current period; otherwise they get "L".
                        if (LEAV.DATE < PERIODSTARTX)
                        {
                            LEAV.C_L_TYPE = "";
                            if (CYCLE == "M" && IS_SEMI_MTH == "T") LEAV.C_L_TYPE = "X";
                            else if (CYCLE == NplCycle) LEAV.C_L_TYPE = "X";
                        }
                        else if (LEAV.DATE >= NplRefProgDate && NplRefPayDateMat >= NplRefDateS && isInsertIntoIncrUpdateDate) //for amount that pay by other cycle, in the middle of the month
                            LEAV.C_L_TYPE = "O";
                        else
                            LEAV.C_L_TYPE = "L"; //for others pay from the leave opening module or in the middle of the month
                    }
                    // The empty then-branch leaves the flag unchanged for these codes.
                    if (LEAV.LEAVE_CODE == "NPL" || LEAV.LEAVE_CODE == "NPLHOUR" || LEAV.LEAVE_CODE == "ABSENT" || LEAV.LEAVE_CODE == "NSP")
                    {
                    }
                    else
                    {
                        if (!isNPLAlreadyProcessed)
                            isNPLAlreadyProcessed = true;
                    }
                    LEAV.AUTOID = LEAV.AUTOID;
                    // Every loaded row is saved with Save(3) after tagging, whatever type it
                    // received.
                    LEAV.Save(3);
                    LEAV.MoveNext();
                }
                // If only NPL-type codes were loaded, both allowance maps and LeaveCodeMapped are
                // emptied, undoing the mapping built above.
                if (!isNPLAlreadyProcessed)
                {
                    GRP.AllowanceLeaveMapped.Clear(); //if npl not processed, there is no leave code processed, clear the list
                    AllLeaves.AllowanceLeaveMapped.Clear();
                    AllLeaves.LeaveCodeMapped = string.Empty;
                }
            }
            #endregion
        }

        /// <summary>
        /// For employees that was terminated with remaining lieu and did Encashment through leave opening module, it will compute the off in lieu tag and reset the records
        /// for better assurance that after reprocess, the balance lieu are correct
        /// </summary>
        private void ComputeOffInLiueAndResetRecords()
        {
            // Runs only for employment types outside the listed codes, and only when PERIOD equals
            // the termination month in yyyyMM form; the month is zero-padded, so month 3 gives the
            // suffix "03".
            if (EmploymentType != "HRRT" && EmploymentType != "HRCO" && EmploymentType != "HRNC" && EmploymentType != "HRCA" && EmploymentType != "HRIC" && EmploymentType != "HRGE")
            {
                if (PERIOD == TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0'))
                {
                    _EMPLIEU EL = new _EMPLIEU(CONNECTIONS, TRANSACTIONS);
                    Dictionary<String, object> ParamList = new Dictionary<String, object>();
                    ParamList.Add("EMP_NO", EMPCODE);
                    ParamList.Add("LEAVE_DATE", Com.TERMINATION_DATE.Year.ToString() + Com.TERMINATION_DATE.Month.ToString().PadLeft(2, '0'));
                    ParamList.Add("LEAVE_CODE", "LIEU");
                    ParamList.Add("REMARKS", "LIEU ENCASHMENT ADJUSTMENT");
                    // The SQL rebuilds yyyyMM from LEAVE_DATE: style 120 starts with the
                    // four-digit year and style 101 starts with the two-digit month. Only that
                    // month's LIEU rows with this exact remark are deleted, and a failed delete
                    // throws with EL.ErrMsg.
                    String sSQL = @"DELETE FROM EMPLIEU WHERE EMP_NO=@EMP_NO AND (CONVERT(CHAR(4), LEAVE_DATE, 120) + CONVERT(CHAR(2), LEAVE_DATE, 101))=@LEAVE_DATE AND LEAVE_CODE=@LEAVE_CODE AND REMARKS = @REMARKS ";
                    if (!EL.ExecutePreparedStatement(sSQL, ParamList))
                    {
                        throw new Exception(EL.ErrMsg);
                    }

                    Leave_Handler LH = new Leave_Handler();
                    // After the delete, EmpLieuBalance is recomputed for the year taken from the
                    // first four characters of PERIOD.
                    EmpLieuBalance = LH.GetLieuBalanceOnTermination(EMPCODE, LoginCompany, PERIOD.Substring(0, 4), DeptMapField);
                }
            }
        }

        protected void ComputeOTMaxEmployee()
        {
            _P_DTRXOT DTRXOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            // Any return value other than "-1" or "-2" is accepted; those two values abort the run
            // with an exception.
            string ret = DTRXOT.ExecuteOTMax(_EMPCODE, _PERIOD, _CYCLE, Convert.ToDecimal(_OT_HRS_CEILING), _DEPARTMENT, _COSTCENTER, _CATEGORY, _COMPANY, _EMPLOYER_CPF_REF, _BATCH_GROUP);
            if (ret == "-1") 
                throw new Exception("Invalid other ot frequency in another cycle! Reprocess other cycle first");
            else if (ret == "-2")
                throw new Exception("Undefined error.");
        }

        /// <summary>
        /// Returns the table with all twelve string columns and no rows when no processed NPL rows
        /// load.
        /// </summary>
        public DataTable GetNplTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("LEAVE_CODE", System.Type.GetType("System.String"));
            dt.Columns.Add("LEAVE_DAYS", System.Type.GetType("System.String"));
            dt.Columns.Add("LEAVE_HOUR", System.Type.GetType("System.String"));
            dt.Columns.Add("PERIOD", System.Type.GetType("System.String"));
            dt.Columns.Add("STARTDATE", System.Type.GetType("System.String"));
            dt.Columns.Add("ENDDATE", System.Type.GetType("System.String"));
            dt.Columns.Add("MIDDATE", System.Type.GetType("System.String"));
            dt.Columns.Add("FIRSTHALFX", System.Type.GetType("System.String"));
            dt.Columns.Add("SECONDHALFX", System.Type.GetType("System.String"));
            dt.Columns.Add("NPLDATE", System.Type.GetType("System.String"));
            dt.Columns.Add("ALLOW_START", System.Type.GetType("System.String"));
            dt.Columns.Add("ALLOW_END", System.Type.GetType("System.String"));
            DataRow dr;

            _LEAV_TRX Leav = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);

            if (Leav.LoadByKeyNPLProcessed(EMPCODE, PERIOD, CYCLE))
            {
                for (int p = 0; p < Leav.RowCount; p++)
                {
                    dr = dt.NewRow();
                    // A null or empty leave code is shown as "NONE".
                    dr["LEAVE_CODE"] = (!string.IsNullOrEmpty(Leav.LEAVE_CODE)) ? Leav.LEAVE_CODE : "NONE";
                    dr["LEAVE_DAYS"] = Leav.DAY.ToString();
                    dr["LEAVE_HOUR"] = Leav.HOUR.ToString();
                    // The row's period is the one whose cross-period range contains the leave
                    // date, searched from the leave's year and month; its boundary dates then come
                    // from a second CalculateCrossPeriods call.
                    dr["PERIOD"] = GetAllowancePeriod((Leav.YEAR.ToString() + Leav.MONTH.ToString().PadLeft(2, '0')), Leav.DATE);
                    Dictionary<String, Object> temp_dic = new Dictionary<String, Object>();
                    temp_dic = Com.CalculateCrossPeriods(dr["PERIOD"].ToString());
                    dr["STARTDATE"] = temp_dic["PERIODSTARTX"].ToString();
                    dr["MIDDATE"] = temp_dic["PERIODMIDX"].ToString();
                    dr["ENDDATE"] = temp_dic["PERIODENDX"].ToString();
                    dr["FIRSTHALFX"] = temp_dic["FIRSTHALFX"].ToString();
                    dr["SECONDHALFX"] = temp_dic["SECONDHALFX"].ToString();
                    dr["NPLDATE"] = Leav.DATE.ToString();
                    // The allowance start and end columns are always left empty here.
                    dr["ALLOW_START"] = "";
                    dr["ALLOW_END"] = "";
                    dt.Rows.Add(dr);
                    Leav.MoveNext();
                }
                Com.CalculateCrossPeriods(PERIOD);  //RESET BACK AGAIN
            }
            return dt;
        }

        /// <summary>
        /// Tries five periods in order: the next month, the date's own month, and the three months
        /// before it. It returns the first period whose PERIODSTARTX to PERIODENDX range contains
        /// the date, bounds included, or sPeriod if none matches; a date in January of year Y tries
        /// Y02, Y01, (Y-1)12, (Y-1)11 and (Y-1)10.
        /// </summary>
        protected string GetAllowancePeriod(String sPeriod, DateTime dAllowanceDate)
        {
            String sPeriodX = sPeriod;
            Dictionary<String, Object> temp_dic = new Dictionary<String, Object>();
            List<String> PeriodList = new List<String>();
            int next_month_year = dAllowanceDate.Year;
            int next_month = (dAllowanceDate.Month + 1);
            // Month arithmetic wraps across year ends, so month 12 plus one becomes month 1 of the
            // following year, and the same holds going backwards.
            if (next_month > 12) { next_month = 1; next_month_year++; }
            int current_year = dAllowanceDate.Year; ;
            int current_month = (dAllowanceDate.Month - 1);
            if (current_month < 1) { current_month = 12; current_year--; }
            int last_year = current_year;
            int last_month = (current_month - 1);
            if (last_month < 1) { last_month = 12; last_year--; }
            int last_year_2 = last_year;
            int last_month_2 = (last_month - 1);
            if (last_month_2 < 1) { last_month_2 = 12; last_year_2--; }

            PeriodList.Add(next_month_year.ToString() + next_month.ToString().PadLeft(2, '0'));
            PeriodList.Add(dAllowanceDate.Year.ToString() + dAllowanceDate.Month.ToString().PadLeft(2, '0'));
            PeriodList.Add(current_year.ToString() + current_month.ToString().PadLeft(2, '0'));
            PeriodList.Add(last_year.ToString() + last_month.ToString().PadLeft(2, '0'));
            PeriodList.Add(last_year_2.ToString() + last_month_2.ToString().PadLeft(2, '0'));

            for (Int32 p = 0; p < PeriodList.Count; p++)
            {
                temp_dic = Com.CalculateCrossPeriods(PeriodList[p]);
                if (dAllowanceDate >= DateTime.Parse(temp_dic["PERIODSTARTX"].ToString()) && dAllowanceDate <= DateTime.Parse(temp_dic["PERIODENDX"].ToString()))
                {
                    sPeriodX = PeriodList[p];
                    break;
                }
            }
            // Com is left pointing at PERIOD again after the candidate checks.
            Com.CalculateCrossPeriods(PERIOD);//break the rule
            return sPeriodX;
        }

        /// <summary>
        /// Deletes this employee's P_HTRX rows for PERIOD and CYCLE, limited to trial or non-trial
        /// rows by TRIAL_RUN, and deletes the YTDEMPL and BANKTRX rows with no trial filter. It
        /// then bulk-copies every table in ds into the database table of the same name.
        /// </summary>
        public void DeleteTransactionTableWhenErrorCatch(DataSet ds)
        {
            string sqlstatement_0 = @" DELETE FROM P_HTRX WHERE EMPCODE = @EMPCODE AND PERIOD =@PERIOD AND CYCLE = @CYCLE ";
            // A null TRIAL_RUN counts as a non-trial row.
            if (TRIAL_RUN) sqlstatement_0 += " AND TRIAL_RUN='T';";
            else sqlstatement_0 += " AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            string sqlstatement_2 = @"
 DELETE FROM YTDEMPL WHERE EMP_CODE = @EMPCODE AND PERIOD=@PERIOD AND CYCLE = @CYCLE 
 DELETE FROM BANKTRX WHERE EMP_NO = @EMPCODE AND PERIOD =@PERIOD AND CYCLE = @CYCLE ";

            Dictionary<String, Object> setOfInputParameters = new Dictionary<String, Object>();
            setOfInputParameters.Add("PERIOD", PERIOD);
            setOfInputParameters.Add("CYCLE", CYCLE);
            setOfInputParameters.Add("EMPCODE", EMPCODE);

            try
            {
                DBCONNECT.ExecuteNonQuery(sqlstatement_0, false, setOfInputParameters);
                DBCONNECT.ExecuteNonQuery(sqlstatement_2, false, setOfInputParameters);

                // With a null or empty ds, only the deletes run.
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int p = 0; p < ds.Tables.Count; p++)
                    {
                        string tbl_name = ds.Tables[p].TableName;
                        DataTable dtTable = ds.Tables[p];

                        // The bulk copy runs in the connection's open transaction, checks
                        // constraints and fires triggers; columns are mapped by identical name, so
                        // each DataTable's column names must match its destination table.
                        System.Data.SqlClient.SqlBulkCopy sqlBC = new System.Data.SqlClient.SqlBulkCopy((System.Data.SqlClient.SqlConnection)DBCONNECT.dbConn, System.Data.SqlClient.SqlBulkCopyOptions.CheckConstraints | System.Data.SqlClient.SqlBulkCopyOptions.FireTriggers, (System.Data.SqlClient.SqlTransaction)DBCONNECT.dbTrans);
                        sqlBC.DestinationTableName = tbl_name;

                        // Add your column mappings here
                        foreach (System.Data.DataColumn c in dtTable.Columns)
                            sqlBC.ColumnMappings.Add(c.ToString(), c.ToString());


                        // Finally write to server
                        sqlBC.WriteToServer(dtTable);
                        sqlBC.Close();
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions propagate unchanged to the caller.
                throw;
            }
        }

    }
}
